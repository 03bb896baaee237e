/*
 * Drives the end-of-level victory dialog. Start looks up scene objects by name, reads the level's
 * per-star rewards and its previously saved stars and reward totals, then hides the dialog. Show
 * picks the star count, saves any improved stars and reward totals, credits the gained gold keys,
 * fills the time texts, sends analytics, unlocks the next level and starts the show animation and
 * win sound. ShowEnd then animates the key counter and may open a tutorial. The Level, Stars and
 * Time values that Show stores in analiticsMetadata are later read back to build the share post
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MainConsts;

public class DialogWin : MonoBehaviour {
    /// <summary>
    /// Event name sent to analytics each time Show runs.
    /// </summary>
    private const string analyticsEventName = "Win";

    /// <summary>
    /// Child found in Start by appending "_active" to this object's name; Activate toggles it to
    /// show or hide the dialog content.
    /// </summary>
    private GameObject objActive;
    public Text txtTimeCurrent;
    public Text txtTimeTarget;
    public Text txtRewardCount;
    public RectTransform objDialogBack;
    public GameObject objInfo;
    public GameObject btnShareVK;
    public GameObject btnShareFB;
    /// <summary>
    /// Shown in place of both share buttons only when neither social handler reports a login.
    /// </summary>
    public GameObject btnSocial;

    private Animator mainAnimator;
    private GameObject objGoldKey;
    private GameController  objController;
    private GlobalManager   objGlobal;
    private LevelXmlParser  levelData;
    private PanelGoldkey    pnlGoldKey;
    private PanelStars      pnlStars;
    private ModelLevel      modelLevel;
    private ModelLogic      modelLogic;
    private ModelGoldkey    modelGoldkey;
    private VKHandler       vkHandler;    
    private FBHandler       fbHandler;
    private ModelConnection modelConnection;
    private RewardsAds      modelAds;
    private ModelAnalytics  modelAnalytics;
    private PlayerController    playerController;
    private QueueController     queueController;
    private DialogFail          dlgFail;
    private DialogTutorial      dlgTutorial;
    private DialogInfo          dlgInfo;
    private DialogAuthentication dlgAuthentication;

    /// <summary>
    /// Copied from GameController in Start; every stored value is keyed by "level" + this number.
    /// </summary>
    private int currentLevel;
    /// <summary>
    /// Set by Activate and at the end of Show; it guards Show against running twice.
    /// </summary>
    private bool isShown;
    /// <summary>
    /// Both flags are set by Show and read by ShowEnd, so ShowEnd acts only after a Show that
    /// granted keys or hit the tutorial case.
    /// </summary>
    private bool needUpdateKey;
    private bool needShowTutorial;
    private int diffKeysCount;
    /// <summary>
    /// Per-star key rewards read in Init; they are cumulative, so three stars earns the sum of all
    /// three.
    /// </summary>
    private int rewardStars3;
    private int rewardStars2;
    private int rewardStars1;
    /// <summary>
    /// Best stars and total reward saved for this level before this win; Show compares against them
    /// so repeat wins pay only the difference.
    /// </summary>
    private int oldStarsCount;
    private int oldRewardCount;

    private AudioSource soundTheme;
    private AudioSource soundWin;

	/// <summary>
	/// Filled by Show with Level, Stars and Time; both share methods read these keys back to build
	/// the post text.
	/// </summary>
	private  Dictionary<string,object> analiticsMetadata = new  Dictionary<string,object>();

    // For UI Item correct showing
    private float heigthSmall   = 400f;
    /// <summary>
    /// Back panel height applied in Show when the time info stays visible; heigthSmall is applied
    /// when that info is hidden.
    /// </summary>
    private float heigthBig     = 400f;

    public void DebugLog(string message) {
    }

    /// <summary>
    /// Order matters here: the lookups must finish before Init, which uses modelLogic, modelLevel
    /// and both social handlers, and objActive must be found before Activate(false) hides it.
    /// </summary>
    void Start() {
        objGoldKey      = GameObject.Find("int_panel_goldkey");
        mainAnimator    = gameObject.GetComponent<Animator>();
        pnlGoldKey      = GameObject.Find("int_panel_goldkey").GetComponent<PanelGoldkey>();
        objController   = GameObject.Find("obj_common").GetComponent<GameController>();
        objGlobal       = GameObject.Find("obj_global").GetComponent<GlobalManager>();
        levelData       = GameObject.Find("obj_global").GetComponent<LevelXmlParser>();        
        playerController = GameObject.Find("obj_common").GetComponent<PlayerController>();
        queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
        pnlStars        = GameObject.Find("int_panel_stars").GetComponent<PanelStars>();
        modelLevel      = GameObject.Find("model_level").GetComponent<ModelLevel>();
        modelLogic      = GameObject.Find("model_logic").GetComponent<ModelLogic>();
        modelGoldkey    = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();        
        vkHandler       = GameObject.Find("model_vk").GetComponent<VKHandler>();        
        fbHandler       = GameObject.Find("model_fb").GetComponent<FBHandler>();
        modelConnection = GameObject.Find("model_connection").GetComponent<ModelConnection>();
        modelAds        = GameObject.Find("model_ads").GetComponent<RewardsAds>();
        modelAnalytics  = GameObject.Find("model_analytics").GetComponent<ModelAnalytics>();
        dlgFail         = GameObject.Find("dlg_fail").GetComponent<DialogFail>();        
        dlgTutorial     = GameObject.Find("dlg_tutorial").GetComponent<DialogTutorial>();
        dlgInfo         = GameObject.Find("dlg_info").GetComponent<DialogInfo>();
        dlgAuthentication   = GameObject.Find("dlg_authentication").GetComponent<DialogAuthentication>();

        soundTheme      = GameObject.Find("aud_level_theme").GetComponent<AudioSource>();
        soundWin        = GameObject.Find("aud_level_win").GetComponent<AudioSource>();
        
        // Must be set before Init builds its level key.
        currentLevel = objController.currentLevel;        
        Init();
        
        // Move dialog to bottom
        gameObject.GetComponent<RectTransform>().localPosition = new Vector2( gameObject.GetComponent<RectTransform>().localPosition.x, 0 );
        
        // Renaming this dialog in the scene also requires renaming this child to match.
        objActive = GameObject.Find(this.gameObject.name + "_active");
        Activate(false);
        // Marks gameplay as running for the ads model; Show sets it back to false.
        modelAds.SetGamePlay(true);
    }
	
	/// <summary>
	/// Reads the three per-star rewards, then this level's saved stars_count and reward_count,
	/// which default to 0 when absent, and lays out the share buttons.
	/// </summary>
	private void Init() {
        string name_level = "level" + currentLevel;

        modelLogic.GetParameter(name_level, "reward_stars_3", out rewardStars3);
        modelLogic.GetParameter(name_level, "reward_stars_2", out rewardStars2);
        modelLogic.GetParameter(name_level, "reward_stars_1", out rewardStars1);
        oldStarsCount   = modelLevel.GetValue(name_level,"stars_count",0);
        oldRewardCount  = modelLevel.GetValue(name_level,"reward_count",0);

        UpdateSocialIcon();
    } 

    /// <summary>
    /// Lays out the share row 160 units apart: each logged-in network shows its share button, and
    /// the generic social button appears only when neither is logged in, so one or two buttons are
    /// visible.
    /// </summary>
    public void UpdateSocialIcon() {
        bool isLoginVK = vkHandler.IsLoggedIn();
        bool isLoginFB = fbHandler.IsLogin();
        
        // Caclculate aval to centring buttons
        float tmp_aval_count = 0;
        if (isLoginVK) {
            tmp_aval_count++;
        }
        if (isLoginFB) {
            tmp_aval_count++;
        }
        if (!isLoginVK && !isLoginFB) {
            tmp_aval_count++;
        }

        // Offset that centres the row: with two buttons center is 0.5, giving x = -80 and 80; with
        // one button it is 0, giving x = 0.
        float center = (tmp_aval_count - 1)/2;
        float aval = 0;

        // Build
        if (!isLoginVK) {
            btnShareVK.SetActive(false);
        } else {            
            btnShareVK.SetActive(true);
            btnShareVK.transform.localPosition = new Vector3((aval - center)*160,btnShareVK.transform.localPosition.y,btnShareVK.transform.localPosition.z);
            aval++;
        }

        if (!isLoginFB) {
            btnShareFB.SetActive(false);
        } else {
            btnShareFB.SetActive(true);
            btnShareFB.transform.localPosition = new Vector3((aval - center)*160,btnShareFB.transform.localPosition.y,btnShareFB.transform.localPosition.z);
            aval++;
        }

        if (isLoginVK || isLoginFB) {
            btnSocial.SetActive(false);
        } else {
            btnSocial.SetActive(true);
            btnSocial.transform.localPosition = new Vector3((aval - center)*160,btnSocial.transform.localPosition.y,btnSocial.transform.localPosition.z);
            aval++;
        }
    }

    /// <summary>
    /// A need_stars_count above zero overrides the computed star count; nothing happens if the
    /// dialog is already shown or the fail dialog is active.
    /// </summary>
    public void Show(int need_stars_count = 0) {
        if (!isShown && !dlgFail.isActive()) {
            Activate(true);
            queueController.AddDialog(this.gameObject);

            // Moves the gold key panel under this dialog, keeping its local position, rotation and
            // scale because worldPositionStays is false.
            objGoldKey.transform.SetParent (this.gameObject.transform, false);

			// Cleared so that the Add calls below never meet a key left from an earlier Show.
			analiticsMetadata.Clear();

            string name_level = "level" + currentLevel;
            // Defaults to true when the level has never stored first_play.
            bool firstPlay = modelLevel.GetValue(name_level, "first_play", true);
            analiticsMetadata.Add("Level", currentLevel);
            int star_count = 1;
            // An explicit count wins; a level below the active level (a replay) always gets 3;
            // otherwise the stars panel's count is used, and the first win of level 2 flags the
            // tutorial.
            if (need_stars_count > 0) {
                star_count = need_stars_count;
                modelLevel.UpdateValue(name_level, "first_play", false);

            } else if (currentLevel < pnlStars.GetLevelActive()) {
                star_count = 3;
            } else {
                star_count = pnlStars.GetPlayerStarsCount();
                if (firstPlay) {
                    modelLevel.UpdateValue(name_level,"first_play", false);

                    if (currentLevel == 2) {
                        needShowTutorial = true;
                    }
                }
            }
            analiticsMetadata.Add("Stars", star_count);

            // Stars show
            for (int i = 1; i <= star_count; i++) {
                Image imgStar = GameObject.Find("spr_win_star_" + i + "_fill").GetComponent<Image>();
                imgStar.color = Color.white;
            }

            // Update stars_count in local db
            if (star_count > oldStarsCount) {
                modelLevel.UpdateValue(name_level, "stars_count", star_count);

                if (star_count == 3) {
                    objController.QuestChangeProgress("win_levels_3_star");
                }
            }
         
            // Reward for go again / recalculate
            int curent_store_count = 0;
            // Rewards add up: with rewards 1, 2 and 3, two stars total 3 and three stars total 6;
            // any other star count leaves the total at 0.
            switch (star_count) {
                case 1: curent_store_count = rewardStars1;
                    break;
                case 2: curent_store_count = rewardStars1 + rewardStars2;
                    break;
                case 3: curent_store_count = rewardStars1 + rewardStars2 + rewardStars3;
                    break;
            }

            // Pays only the gain over what was already earned: a saved total of 3 and a new total
            // of 6 gives 3 keys, while no gain shows 0 and pays nothing.
            int diff = curent_store_count - oldRewardCount;
            if (diff > 0) {
                modelLevel.UpdateValue(name_level, "reward_count", curent_store_count);
                modelGoldkey.ChangeCount(diff);
                // ShowEnd reads these to animate the key counter.
                needUpdateKey = true;
                diffKeysCount = diff;
                txtRewardCount.text = diff.ToString();
            } else {
                txtRewardCount.text = "0";
            }

            // Timing
            string time_current = objController.TimeFormat(pnlStars.GetTime());
            
            // Current and target times show only when this is not a replay; replays hide the info
            // block, use the small back height and store "-" as the time.
            if (currentLevel >= pnlStars.GetLevelActive()) {
                txtTimeCurrent.text = time_current;
                txtTimeTarget.text = objController.TimeFormat(pnlStars.GetTargetTime());
                objDialogBack.sizeDelta = new Vector2( objDialogBack.sizeDelta.x, heigthBig );
				analiticsMetadata.Add("Time", time_current);

            } else {
                objInfo.SetActive(false);
                objDialogBack.sizeDelta = new Vector2( objDialogBack.sizeDelta.x, heigthSmall );
				analiticsMetadata.Add("Time", "-");
            }            
            pnlStars.SetTimerActive(false);
            // The analytics event carries the formatted time even on replays, while the metadata
            // holds "-".
            modelAnalytics.SendEvent(analyticsEventName, currentLevel.ToString(), time_current);

            if (diff > 0) {
                modelAnalytics.SendEvent("Add gold keys", "Win Level", diff.ToString());
            }
            
            // Tutorial
            if (currentLevel == 1) {
                // Completing level 1 reports tutorial step 7 to the player controller.
                playerController.CheckTutorialEvent(7, "dev_complete_tutorial_level", "Complete Tutorial Level");
            }

            // Unlocks the next level before the player can press next or retry.
            SaveDataNextLevel();
                        
            objController.QuestChangeProgressWithLevel("win_one_level", currentLevel);
            modelAds.ShowBanner();
            // Ends gameplay mode for ads, pairing with SetGamePlay(true) in Start.
            modelAds.SetGamePlay(false);
            
            mainAnimator.SetBool("show", true);

            // Sound
            soundTheme.Stop();
            soundWin.Play();            

            // Already set by Activate(true); it stays true until Activate(false).
            isShown = true;
        }
    }

    /// <summary>
    /// Finishes the win flow after Show: animates the gold key counter by the keys just earned and,
    /// in the first-win level 2 case, opens the repassing_level tutorial framed on the star frame's
    /// position and size.
    /// </summary>
    public void ShowEnd() {
        if (needUpdateKey) {
            pnlGoldKey.UpdateCountAnimated(diffKeysCount, null, 0.3f, 0.5f);
        }

        if (needShowTutorial) {
            RectTransform rctFrame = GameObject.Find("obj_win star_frame_tutorial").GetComponent<RectTransform>();
            dlgTutorial.Show( "repassing_level", new Vector2(0,-100), new Vector2(600,255), new Vector2(rctFrame.position.x, rctFrame.position.y), new Vector2( rctFrame.sizeDelta.x, rctFrame.sizeDelta.y ) );     
        }
    }

    /// <summary>
    /// Keeps isShown in step with the active child, so hiding the dialog lets Show run again.
    /// </summary>
    private void Activate(bool active) {
        objActive.SetActive(active);
        isShown = active;
    }

    /// <summary>
    /// Both navigation buttons request an interstitial ad before leaving the level.
    /// </summary>
    public void GoNextLevel () {
        // Show ad
        modelAds.ShowInterstitial();

        objController.LoadNextLevel();        
    }

    public void GoRetry () {
        // Show ad
        modelAds.ShowInterstitial();

        objController.RestartLevel();
    }

    /// <summary>
    /// Raises the max level to selectLevel + 1 when that is within Consts.maxLevel and above the
    /// stored max: finishing level 4 with max 4 sets 5, while replaying level 2 changes nothing.
    /// The parser, the saved player_info value and the global unlock level are updated together.
    /// </summary>
    public void SaveDataNextLevel() {
        int selectLevel = objGlobal.selectLevel;
        int nextLevel   = selectLevel + 1;

        if (nextLevel <= Consts.maxLevel) {
            int maxLevel = levelData.playerMaxLevel;
            if ( nextLevel > maxLevel ) {           
                levelData.playerMaxLevel = nextLevel;

                // For locked panel
                modelLevel.UpdateValue("player_info", "max_level", nextLevel);
                objGlobal.unlockLevel = nextLevel;
            }
        }        
    }    

    public void ShowDialogAuth () {
        dlgAuthentication.Show();
    }

    /// <summary>
    /// Builds "Win level L, stars S, time T" from the metadata Show filled, so Show must run first;
    /// without a network it shows an info message instead.
    /// </summary>
    public void SendPostVK () {
        if (modelConnection.IsNetworkAvailable()) {
			string level = "-";
			string stars = "-";
			string time  = "-";

			object tmp_val;
			analiticsMetadata.TryGetValue("Level",out tmp_val);
			level = tmp_val.ToString(); 

			analiticsMetadata.TryGetValue("Stars",out tmp_val);
			stars = tmp_val.ToString(); 

			analiticsMetadata.TryGetValue("Time",out tmp_val);
			time = tmp_val.ToString(); 

			string post_message = "Win level " + level + ", stars: " + stars + ", time: " + time;
			DebugLog("Post Begin");
			// The VK share button is hidden only from the success callback.
			vkHandler.SharePost(post_message, ()=> SendPostVKSucces());
            DebugLog("Post End");
        } else {
            dlgInfo.Show("str_info_vk_error");
        }
    }

    public void SendPostVKSucces() {
        btnShareVK.SetActive(false);
    }

    /// <summary>
    /// Sends the same message as SendPostVK, prefixed with the application product name; the FB
    /// button is hidden right after the request and again on success.
    /// </summary>
    public void SendPostFB () {
        if (modelConnection.IsNetworkAvailable()) {        

            string level = "-";
            string stars = "-";
            string time  = "-";

            object tmp_val;
            analiticsMetadata.TryGetValue("Level",out tmp_val);
            level = tmp_val.ToString(); 

            analiticsMetadata.TryGetValue("Stars",out tmp_val);
            stars = tmp_val.ToString(); 

            analiticsMetadata.TryGetValue("Time",out tmp_val);
            time = tmp_val.ToString(); 

            string post_message = "Win level " + level + ", stars: " + stars + ", time: " + time;

            fbHandler.SharePost(  Application.productName.ToString(), post_message, () => SendPostFBSucces() );

            btnShareFB.SetActive(false);

        } else {
            dlgInfo.Show("str_info_vk_error");
        }
    }

    public void SendPostFBSucces() {
        btnShareFB.SetActive(false);
    }
}
