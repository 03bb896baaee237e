/*
 * Builds and runs the level-select screen. Start looks up shared scene objects by name and creates
 * one scroll page per screen. It fills each page with a grid of level buttons whose stars, key
 * icons, locks and interactivity come from saved progress in LevelXmlParser, then jumps to the
 * player's furthest screen. Update eases the page strip toward the current page; drag and arrow
 * handlers only change the page index and a dirty flag that ScrollUpdate consumes. Half a second
 * after Start, CheckUnlockAnim plays an unlock effect and may pick one tutorial to show after a
 * delay, holding objLock until ShowTutorial runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

using System;
using System.Collections.Generic;
using System.Linq;

using JsonFx.Json;
using MainConsts;

public class Menu : MonoBehaviour
{
    #region [Scroll const]
    private const int scrColumnCount        = 1;    // Variable for columns count on each screen
    private const int scrRowsCount          = 1;    // Variable for rows count on each screen
    private const int lvlColumnCount        = 5;    // Variable for columns count on each screen
    private const int lvlRowsCount          = 3;    // Variable for rows count on each screen
    /// <summary>
    /// Tutorial thresholds: CheckTutorial compares the first two with maxPlayerLevel - 1 for
    /// equality, the next two as lower bounds, and tutorialKeyInsideLevel with the unlocked level
    /// number minus one.
    /// </summary>
    private const int tutorialQuestAfterLevel = 1;
    private const int tutorialCollectionAfterLevel = 2;
    private const int tutorialSkins          = 4;
    private const int tutorialCollectionCraft = 5;
    private const int tutorialKeyInsideLevel = 10;
    private const float scrDeltaX           = 3.5f; // Variable for offset button on each screen
    private const float scrOffsetX          = 1.8f; // Variable for offset start dot
    private const float scrDeltaY           = 1.7f; // Variable for offset button on each screen
    private const float lvlDeltaX           = 1.85f; // Variable for offset button on each screen
    private const float lvlDeltaY           = 1.7f; // Variable for offset button on each screen
    /// <summary>
    /// Target width/height ratio; when the screen ratio is within 0.01 of it, level buttons are
    /// scaled down to 90%.
    /// </summary>
    private const float extraScreenProportional = 1.7786459f;
    #endregion

    #region [Components]
    /// <summary>
    /// Scene references assigned in the inspector; the *Sample objects are templates that are
    /// cloned and then hidden together with the Samples root.
    /// </summary>
    public GameObject objCanvas;
    public GameObject screenSample;
    public GameObject lastScreenSample;
    public GameObject pnlPageSample;
    public GameObject buttonLevelSample;
    public GameObject buttonsScreen;
    public GameObject txtPagesCount;
    public GameObject txtPagesCaption;
    public GameObject btnArrowLeft;
    public GameObject btnArrowRight;
    public BlackoutManager objBlackout;
    #endregion

    #region [Prepared Components]
    /// <summary>
    /// Indexed by screen number minus one to pick each screen's button background; screens past the
    /// end of the list reuse the first sprite.
    /// </summary>
    public List<Sprite> sprWorldButtons;
    public Sprite sprStarActive;
    public GameObject panelPages;
    public GameObject panelScroll;
    public GameObject fxFanfare;
    public GameObject fxOpenWorld;
    public GameObject fxUnlockWorld;
    public RectTransform centerPages;
    public LevelXmlParser levelData;
    /// <summary>
    /// Only its runtimeAnimatorController is used, copied onto the button of the player's current
    /// maximum level.
    /// </summary>
    public Animator buttonsAnims;
    #endregion

    #region [Support components]
    /// <summary>
    /// Lock/Unlock calls are paired around each delayed tutorial step; Start resets its counter
    /// before anything can lock it.
    /// </summary>
    [SerializeField]    private Locking objLock;
    #endregion

    #region [Support objects]
    /// <summary>
    /// Found by object name in Start, so these objects must exist in the scene when the menu
    /// starts.
    /// </summary>
    private GlobalManager objGlobal;
    private DialogOpening dlgOpening;
    private DialogTutorial dlgTutorial;
    private ModelLevel modelLevel;
    private RewardsAds modelAds;
    private ModelCollection modelCollection;
    #endregion

    #region [Support]
    private int numCurrentScreen = 1;
    /// <summary>
    /// Subtracted from the white text color of disabled buttons: (1,1,1,1) - (0.7,0.7,0.7,0) gives
    /// (0.3,0.3,0.3,1), a grey that stays opaque.
    /// </summary>
    private Color notActiveColorDelta = new Color(0.7f, 0.7f, 0.7f, 0);

    private float mouseScrollX1;
    private float mouseScrollX2;

    /// <summary>
    /// Derived once in Start: 5 columns x 3 rows gives 15 levels per screen; scrCount and
    /// scrPageCount follow from it.
    /// </summary>
    private int oneScreenLevelCount;
    private int scrCount;
    private int scrOnePageCount;
    private int scrPageCount;
    /// <summary>
    /// maxPlayerLevel comes from LevelXmlParser.playerMaxLevel; maxPlayerScreen is the 1-based
    /// screen holding it; allStarsCountPlayer is summed while the buttons are built.
    /// </summary>
    private int maxPlayerLevel;
    private int maxPlayerScreen;
    private int allStarsCountPlayer;

    /// <summary>
    /// Pending tutorial chosen by CheckTutorial and consumed by the delayed ShowTutorial, which
    /// resets both to these defaults.
    /// </summary>
    private int tutorialLevel          = -1;
    private string tutorialCurName     = String.Empty;

    // For Scroll Update content

    // Dinamically changed
    private GameObject[] imagesPages;
    /// <summary>
    /// Pointer X at drag start and end; their difference decides whether ScrollEndDrag changes
    /// page.
    /// </summary>
    private float    PageCursorPossX1;
    private float    PageCursorPossX2;
    private float    distanceBetweenPages;   // ширина полосы для одной страницы
    private float    distanceCenter;         // Distance between pages (gap)
    private int      currentPageNumber;      // Current page number

    // States
    private bool draggingScroll;
    /// <summary>
    /// Set whenever currentPageNumber changes, so ScrollUpdate refreshes the page texts and arrows
    /// once instead of every frame.
    /// </summary>
    private bool scrollPageChanged;

    // References
    private RectTransform panelPagesRectTr;
    #endregion

    #region [System event functions]
    /// <summary>
    /// The call order is required. ScrollInit creates the page_N objects that LeveLButtonsInit
    /// parents screens to. LeveLButtonsInit sets maxPlayerScreen before CurrentScreenShow uses it.
    /// HideSamples can only find the Samples root before it is deactivated.
    /// </summary>
    void Start ()
    {
        levelData = GameObject.Find("obj_global").GetComponent<LevelXmlParser>();
        objGlobal = GameObject.Find("obj_global").GetComponent<GlobalManager>();
        modelLevel = GameObject.Find("model_level").GetComponent<ModelLevel>();
        modelAds = GameObject.Find("model_ads").GetComponent<RewardsAds>();
        modelCollection = GameObject.Find("model_collection").GetComponent<ModelCollection>();
        dlgOpening = GameObject.Find("dlg_opening").GetComponent<DialogOpening>();
        dlgTutorial = GameObject.Find("dlg_tutorial").GetComponent<DialogTutorial>();

        // Clears any lock count left over, so a tutorial scheduled later starts from a known
        // state.
        objLock.ResetCounter();

        // Init support change
        oneScreenLevelCount = lvlColumnCount * lvlRowsCount;
        // With 15 levels per screen this gives 75 / 15 + 1 = 6 screens; the last one uses
        // lastScreenSample instead of a level grid.
        scrCount            = (75 / (oneScreenLevelCount)) + 1;
        scrOnePageCount     = 1;
        // With one screen per page this equals scrCount: (6 - 1) / 1 + 1 = 6 pages.
        scrPageCount        = (scrCount - 1) / scrOnePageCount + 1;

        ScrollInit();
        LeveLButtonsInit();

        // Forces the first ScrollUpdate to fill the page counter, caption and arrows for the
        // screen chosen next.
        scrollPageChanged = true;
        CurrentScreenShow();
        HideSamples();
        CheckActiveWorldLock();

        // Delays the unlock effects and tutorial check so they start after the menu has had time
        // to appear.
        Invoke("AfterShowAnim", 0.5f);

        objBlackout.Show();

        modelAds.ShowBanner();
    }

    /// <summary>
    /// Target of the delayed Invoke in Start, which calls methods by name, so renaming it breaks
    /// the call silently.
    /// </summary>
    void AfterShowAnim()
    {
        CheckUnlockAnim();
    }

    void Update()
    {
        ScrollUpdate();
    }
    #endregion

    #region [Drawing]
    /// <summary>
    /// Creates every screen and its level buttons. It names each clone after its screen or level
    /// number; SetActiveLevelButton, CheckActiveWorldLock, UnlockWorldAnim, CheckTutorial and
    /// CheckUnlockAnim later find them by those names.
    /// </summary>
    private void LeveLButtonsInit()
    {
        string txt_text_name        = "txt_btn_level_Sample";
        string img_star_name        = "btn_level_star_";
        string img_gold_key_name    = "btn_level_goldkey_Sample";
        string img_collect_key_name = "btn_level_collect_Sample";
        string img_screen_lock_name = "screen_lock_Sample";
        string img_screen_all_levels_name = "screen_levels_Sample";

        Transform   lvl_btn_tr          = buttonLevelSample.transform;
        // Star counts and collected keys come from the save and key requirements from level logic,
        // all keyed as "level" + number; missing entries count as 0, and a non-numeric entry makes
        // Int32.Parse throw.
        Dictionary<string, string> save_stars   = levelData.GetCoupleFromSave("stars_count");
        Dictionary<string, string> logic_goldkey    = levelData.GetCoupleFromLogic("goldkey_inside");
        Dictionary<string, string> save_collectkey = levelData.GetCoupleFromSave("collected_keys");
        // Deactivating the templates keeps GameObject.Find, which only sees active objects, from
        // matching them instead of the fresh clones below.
        buttonLevelSample.SetActive(false);
        screenSample.SetActive(false);

        buttonLevelSample.transform.localScale = objCanvas.transform.localScale;

        maxPlayerLevel = levelData.playerMaxLevel;
        // 1-based screen of the furthest level: level 15 gives (14 / 15) + 1 = 1, level 16 gives
        // (15 / 15) + 1 = 2.
        maxPlayerScreen = (maxPlayerLevel - 1) / oneScreenLevelCount + 1;
        allStarsCountPlayer = 0;

        for (int i = 1; i <= scrCount; i++) // screens
        {
            // The last screen gets no level buttons and no lock, and the loop ends here.
            if (i == scrCount)
            {
                GameObject sc = Instantiate(lastScreenSample) as GameObject;
                sc.SetActive(true);
                sc.name = "scr_" + i;
                sc.transform.SetParent(GameObject.Find("page_" + i).transform, false);
                break;
            }

            GameObject scr = Instantiate(screenSample) as GameObject;
            scr.SetActive(true);
            scr.name = "scr_" + i;
            scr.transform.SetParent(GameObject.Find("page_" + i).transform, false);

            // Finds the child of the clone just activated, then renames it so the next screen's
            // Find cannot return this one again; the lock image below uses the same trick.
            GameObject pnlAllLvl = GameObject.Find(img_screen_all_levels_name);
            pnlAllLvl.name = scr.name + "_all_levels";

            // Lock
            GameObject imgLock = GameObject.Find(img_screen_lock_name);
            imgLock.transform.SetParent(scr.transform);
            imgLock.name = scr.name + "_lock";
            // A for-loop variable is shared across iterations, so the lambda captures this
            // per-iteration copy; capturing i would hand every lock the final value.
            int scr_number = i; // Cashing
            imgLock.GetComponent<Button>().onClick.AddListener( () => { TryScreenShow(scr_number); } );

            // Reached screens hide their lock; later screens keep it visible but not clickable.
            // CheckActiveWorldLock may show a reached screen's lock again.
            if (i <= maxPlayerScreen)
            {
                imgLock.SetActive(false);
            }
            else if (i > maxPlayerScreen)
            {
                imgLock.GetComponent<Button>().interactable = false;
            }


            for (int j = 1; j <= oneScreenLevelCount; j++)  // levels by screen
            {
                // Global level number: screen 2, slot 1 gives (2 - 1) * 15 + 1 = 16.
                int level_number = (i - 1) * oneScreenLevelCount + j;
                // Levels beyond Consts.maxLevel are not created, leaving the rest of that screen
                // empty.
                if (level_number > Consts.maxLevel)
                    break;

                // By matrix
                float canv_scale    = objCanvas.transform.localScale.x;
                float k_screen_prp  = 1.0f;

                // Grid layout, five columns: slot j = 7 sits in column (6 % 5) = 1 and row 6 / 5 =
                // 1, so x = -3.7 + 1.85 = -1.85 and y = 1.7 - 1.7 = 0, both then divided by the
                // canvas scale.
                float start_x       = -lvlDeltaX * 2;
                float start_y       = lvlDeltaY;
                float offset_x      = ((j - 1) % lvlColumnCount) * lvlDeltaX;
                float offset_y      = -((j - 1) / lvlColumnCount) * lvlDeltaY;

                Vector3      btn_poss    = new Vector3((start_x + offset_x) / canv_scale, (start_y + offset_y) / canv_scale);

                // Not rotated
                Quaternion   btn_quat    = lvl_btn_tr.rotation;
                if (IsScreenProportional(extraScreenProportional))
                {
                    k_screen_prp = 0.9f;
                }

                GameObject lbtn = Instantiate(buttonLevelSample, btn_poss, btn_quat) as GameObject;
                lbtn.SetActive(true);
                lbtn.name = "btn_lvl_" + level_number;
                lbtn.transform.SetParent(pnlAllLvl.transform, false);

                // The template's scale is divided by the canvas scale because the button is
                // attached without keeping world values, then reduced to 90% on matching screen
                // ratios.
                lbtn.transform.localScale = new Vector3(lvl_btn_tr.localScale.x / canv_scale * k_screen_prp, lvl_btn_tr.localScale.y / canv_scale * k_screen_prp); // set up

                lbtn.GetComponent<Button>().onClick.AddListener( () => { StartLevel(level_number); } );

                lbtn.GetComponent<Image>().sprite = GetButtonBack(i);

                // txt
                GameObject lbtn_txt = lbtn.transform.Find(txt_text_name).gameObject;
                lbtn_txt.GetComponent<Text>().text = level_number.ToString();
                lbtn_txt.GetComponent<Text>().color = GetButtonTextCollor(i);
                lbtn_txt.name = "txt_btn_lvl_" + level_number;

                // stars
                string value_stars = string.Empty;
                bool tryvlstar = save_stars.TryGetValue("level" + level_number, out value_stars);
                int lvl_star_count = 0;
                if (tryvlstar)
                {
                    lvl_star_count = Int32.Parse(value_stars);
                }
                allStarsCountPlayer += lvl_star_count;
                

                // A level with 2 stars gets the active sprite on stars 1 and 2 while star 3 keeps
                // the template sprite; a level with 0 stars hides all three.
                for (int k = 1; k <= 3; k++)
                {
                    GameObject imgStarSample = lbtn.transform.Find(img_star_name + k + "_Sample").gameObject;
                    imgStarSample.name = "btn_lvl_" + level_number + "_star_" + k;
                    if (k <= lvl_star_count)
                    {
                        imgStarSample.GetComponent<Image>().sprite = sprStarActive;
                        imgStarSample.GetComponent<Image>().SetNativeSize();
                    }
                    if (lvl_star_count == 0)
                    {
                        imgStarSample.SetActive(false);
                    }
                }


                // goldkey
                GameObject imgGoldkeySample = lbtn.transform.Find(img_gold_key_name).gameObject;
                imgGoldkeySample.name = "btn_lvl_key_" + level_number;

                string value_goldkey = String.Empty;
                bool try_get_gk = logic_goldkey.TryGetValue("level" + level_number, out value_goldkey);
                int lvl_goldkey = 0;
                if (try_get_gk)
                {
                    lvl_goldkey = Int32.Parse(value_goldkey);
                }

                string value_player_keys = String.Empty;
                bool try_get_ck = save_collectkey.TryGetValue("level" + level_number, out value_player_keys);
                int lvl_player_keys = 0;
                if (try_get_ck)
                {
                    lvl_player_keys = Int32.Parse(value_player_keys);
                }

                // The gold key icon is hidden when the level needs no keys, when the player has
                // collected at least the required number, or on the player's current level.
                if ((lvl_goldkey == 0) || (lvl_player_keys >= lvl_goldkey) || (level_number == maxPlayerLevel))
                {
                    imgGoldkeySample.SetActive(false);
                }


                // Collect
                GameObject imgCollectKeySample = lbtn.transform.Find(img_collect_key_name).gameObject;
                imgCollectKeySample.name = "btn_lvl_collect_" + level_number;
                // The collect icon is shown only on completed levels (below maxPlayerLevel) whose
                // collection part is not taken yet.
                if ((modelCollection.IsPartTaked(level_number)) || (level_number >= maxPlayerLevel))
                    imgCollectKeySample.SetActive(false);



                // Levels beyond the player's progress are locked
                if (level_number > maxPlayerLevel)
                {
                    lbtn.GetComponent<Button>().interactable = false;
                    lbtn_txt.GetComponent<Text>().color = GetButtonTextCollor(i) - notActiveColorDelta;
                    imgGoldkeySample.SetActive(false);
                }
                else if (level_number == maxPlayerLevel)
                {
                    // Only the current furthest level gets an Animator, so only that button plays
                    // the controller taken from buttonsAnims.
                    Animator anim_level_max = lbtn.AddComponent<Animator>();
                    anim_level_max.runtimeAnimatorController = buttonsAnims.runtimeAnimatorController;
                }
            }
        }
    }
    #endregion

    #region [Logic]
    /// <summary>
    /// Passes the chosen level and target scene to GlobalManager before loading the loading scene.
    /// Clearing unlockLevel stops CheckUnlockAnim from replaying an unlock effect the next time
    /// this menu starts with that value.
    /// </summary>
    private void StartLevel(int number_level)
    {
        objGlobal.selectLevel = number_level;
        objGlobal.unlockLevel = 0;
        objGlobal.sceneLoad = "level";
        SceneManager.LoadScene("loading");
        return;
    }

    /// <summary>
    /// Jumps to the furthest screen without easing; afterwards ScrollUpdate only eases relative to
    /// this position.
    /// </summary>
    private void CurrentScreenShow()
    {
        ScrollSetPages(maxPlayerScreen);
    }

    /// <summary>
    /// Clicking a lock opens the opening dialog only for worlds not flagged world_unlock; screen 1
    /// and unlocked worlds do nothing.
    /// </summary>
    private void TryScreenShow(int number_screen)
    {
        bool world_unlock = modelLevel.GetValue("world" + number_screen, "world_unlock", false);
        if ((!world_unlock)&&(number_screen != 1))
        {
            dlgOpening.Show(number_screen);
            return;
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Looks buttons up by the names set in LeveLButtonsInit; an inactive or missing button is
    /// found as null and left alone.
    /// </summary>
    private void SetActiveLevelButton(int number_level, int number_screen, bool active)
    {
        GameObject lbtn = GameObject.Find("btn_lvl_" + number_level);
        if (lbtn != null)
        {
            // Set active
            Color textColor = GetButtonTextCollor(number_screen);
            if (!active)
                textColor = GetButtonTextCollor(number_screen) - notActiveColorDelta;

            lbtn.GetComponent<Button>().interactable = active;
            GameObject.Find("txt_btn_lvl_" + number_level).GetComponent<Text>().color = textColor;
        }
    }

    /// <summary>
    /// When the furthest level is the first on a screen, such as 16 or 31, and that world is not
    /// flagged unlocked, the screen's lock is shown again and that level's button disabled. Level 1
    /// is exempt.
    /// </summary>
    private void CheckActiveWorldLock()
    {
        bool world_unlock = modelLevel.GetValue("world" + maxPlayerScreen, "world_unlock", false);

        if ((maxPlayerLevel % oneScreenLevelCount == 1) && (!world_unlock) && (maxPlayerLevel != 1))
        {
            // The lock was deactivated in LeveLButtonsInit, and GameObject.Find cannot see
            // inactive objects, so the search walks all children including inactive ones.
            Transform[] trns = panelScroll.GetComponentsInChildren<Transform>(true);
            foreach (Transform trn in trns)
            {
                if (trn.name == "scr_" + maxPlayerScreen + "_lock")
                {
                    trn.gameObject.SetActive(true);
                    break;
                }
            }
            SetActiveLevelButton(maxPlayerLevel, maxPlayerScreen, false);
        }
    }

    /// <summary>
    /// Undoes CheckActiveWorldLock: re-enables the furthest level's button, hides the screen lock,
    /// and plays an effect at the lock's position with the aud_revert sound. The lock is found only
    /// while it is active.
    /// </summary>
    public void UnlockWorldAnim(int number_world)
    {
        SetActiveLevelButton(maxPlayerLevel, maxPlayerScreen, true);

        GameObject obj = GameObject.Find("scr_" + number_world + "_lock");
        if (obj != null)
        {
            obj.SetActive(false);
            Vector3 obj_poss = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z);
            Quaternion  obj_quat = obj.transform.rotation;
            GameObject fx = Instantiate(fxOpenWorld, obj_poss, obj_quat) as GameObject;
            fx.name = "fx_unlock_world";
            // The effect destroys itself after 5 seconds; unlike the unlock effects it is not
            // named fx_unlock_level, so page changes do not remove it.
            Destroy(fx, 5.0f);

            AudioSource audio = GameObject.Find("aud_revert").GetComponent<AudioSource>();
            audio.Play();
        }
    }

    /// <summary>
    /// Screen numbers start at 1, so screen 1 uses index 0; numbers past the list size fall back to
    /// the first sprite.
    /// </summary>
    private Sprite GetButtonBack(int number)
    {
        if (number <= sprWorldButtons.Count)
            return sprWorldButtons[number - 1];
        else
            return sprWorldButtons[0];
    }

    private Color GetButtonTextCollor(int number)  // this will be for buttons level
    {
        return Color.white;
    }

    /// <summary>
    /// Filled while LeveLButtonsInit runs, so it stays 0 until Start has finished building the
    /// buttons.
    /// </summary>
    public int GetAllStarsPlayer()
    {
        return allStarsCountPlayer;
    }
    #endregion

    #region [Scroll]        
    /// <summary>
    /// One page slot per screen, spaced by the panel's width. distanceCenter is that width in the
    /// panel's own units, used for anchoredPosition; distanceBetweenPages scales it by the canvas
    /// to place pages in world space. For example, width 1080 at canvas scale 0.01 puts pages 10.8
    /// units apart.
    /// </summary>
    private void ScrollInit()
    {
        imagesPages = new GameObject[scrPageCount];
        // Get components
        panelPagesRectTr    = panelPages.GetComponent<RectTransform>();
        
        distanceCenter = panelPages.GetComponent<RectTransform>().rect.width;
        distanceBetweenPages = distanceCenter * objCanvas.transform.localScale.x;
        pnlPageSample.transform.localScale = objCanvas.transform.localScale; // set up

        for (int i = 1; i <= scrPageCount; i++)
        {
            // these images are for scroll automatic moving and background management
            float distance = ((i - 1) * distanceBetweenPages);

            Transform iP = screenSample.transform;
            Vector3 sc_poss = new Vector3(iP.position.x + distance, iP.position.y, iP.position.z);

                // Not rotate
            Quaternion sc_quat = iP.rotation;
            GameObject sc = Instantiate(pnlPageSample, sc_poss, sc_quat) as GameObject;
            sc.name = "page_" + i;
            // The page_N names are how LeveLButtonsInit finds the parent for screen N.
            sc.transform.SetParent(panelScroll.transform);

            imagesPages[i - 1] = sc;
        }
    }

    /// <summary>
    /// Pairs with ScrollEndDrag; while dragging is set, ScrollUpdate stops easing so the drag alone
    /// moves the strip.
    /// </summary>
    public void ScrollStartDrag()
    {
        draggingScroll = true;

        PageCursorPossX1 = Input.mousePosition.x;
    }

    public void ScrollEndDrag()
    {
        draggingScroll = false;

        PageCursorPossX2 = Input.mousePosition.x;

        float mouseDelta = PageCursorPossX2 - PageCursorPossX1;

        // Drags of 25 pixels or less only snap back to the current page; a leftward drag (negative
        // delta) goes to the next page, a rightward one to the previous page.
        if (Mathf.Abs(mouseDelta) > 25)
        {
            if (mouseDelta < 0)
            {
                ScrollMoveRight();
            }
            else if (mouseDelta > 0)
            {
                ScrollMoveLeft();
            }
        }
    }

    /// <summary>
    /// Runs each frame from Update. Text and arrow updates happen only on the frame after a page
    /// change, because the flag is cleared here.
    /// </summary>
    private void ScrollUpdate()
    {
        if (!draggingScroll)
        {
            ScrollLerpToPages(-distanceCenter * currentPageNumber);

            if (scrollPageChanged)
            {
                txtPagesCount.GetComponent<Text>().text = "- " + (currentPageNumber + 1) + " -";

                // The caption is first set to a key such as str_screen_2 and then passed to
                // GameXmlParser.UpdateText, so that key format must match what the parser expects.
                txtPagesCaption.GetComponent<Text>().text = "str_screen_" + (currentPageNumber + 1);
                GameObject.Find("obj_common").GetComponent<GameXmlParser>().UpdateText(txtPagesCaption);
                CheckButtonLeftRight();

                scrollPageChanged = false;
            }
        }
    }

    /// <summary>
    /// Mathf.Lerp clamps its factor to 0-1, so at 60 fps (factor about 0.083) each frame covers
    /// about 8% of the remaining distance, easing in rather than reaching the target exactly; a
    /// frame longer than 0.2 s snaps straight there.
    /// </summary>
    private void ScrollLerpToPages(float position)
    {
        // This function do auto scroll ptogress
        float newX = Mathf.Lerp(panelPagesRectTr.anchoredPosition.x, position, Time.deltaTime * 5.0f);
        Vector2 newPosition = new Vector2(newX, panelPagesRectTr.anchoredPosition.y);
        panelPagesRectTr.anchoredPosition = newPosition;
    }

    /// <summary>
    /// Takes a 1-based page and stores it 0-based: page 3 moves x to -2 * distanceCenter and sets
    /// currentPageNumber to 2.
    /// </summary>
    private void ScrollSetPages(int number_page)
    {
        Vector2 newPosition = new Vector2(-distanceCenter * (number_page - 1), panelPagesRectTr.anchoredPosition.y);
        panelPagesRectTr.anchoredPosition = newPosition;

        currentPageNumber = number_page - 1; // Current page is setted
    }

    /// <summary>
    /// Stops at the first page; each real page change removes any running unlock effect so it does
    /// not linger over another screen.
    /// </summary>
    public void ScrollMoveLeft()
    {
        if (currentPageNumber > 0)
        {
            currentPageNumber--;
            scrollPageChanged = true;

            TryDestroyUnlockAnim();
        }
    }

    public void ScrollMoveRight()
    {
        if (currentPageNumber < scrPageCount - 1)
        {
            currentPageNumber++;
            scrollPageChanged = true;

            TryDestroyUnlockAnim();
        }
    }

    /// <summary>
    /// Left arrow hidden on page 0, right arrow hidden on the last page (index scrPageCount - 1).
    /// </summary>
    public void CheckButtonLeftRight()
    {
        if (currentPageNumber > 0)
            btnArrowLeft.SetActive(true);
        else
            btnArrowLeft.SetActive(false);

        if (currentPageNumber < scrPageCount - 1)
            btnArrowRight.SetActive(true);
        else
            btnArrowRight.SetActive(false);
    }

    /// <summary>
    /// Must run while Samples is still active, since GameObject.Find returns only active objects.
    /// </summary>
    private void HideSamples()
    {
        GameObject.Find("Samples").SetActive(false);
    }

    /// <summary>
    /// With tolerance 0.01, a 1920x1080 screen (ratio 1.7778) matches a target of 1.7786.
    /// </summary>
    private bool IsScreenProportional(float proportion)
    {
        float curProportion = (float)Screen.width/(float)Screen.height;

        if (Mathf.Abs(curProportion - proportion) < 0.01)
            return true;
        return false;
    }
    #endregion

    /// <summary>
    /// Picks at most one tutorial, checked in this order, and schedules ShowTutorial after
    /// time_delay while objLock is held. In the collection_button branch, when no full item exists
    /// nothing is scheduled and the later key check is skipped. The key check uses number_level, so
    /// the call with 0 from CheckUnlockAnim never reaches it.
    /// </summary>
    private void CheckTutorial(int number_level, float time_delay)
    {
        if ((maxPlayerLevel - 1 == tutorialQuestAfterLevel) && (!objGlobal.TutorialIsDone("quest_button")))
        {
            objLock.Lock();

            tutorialCurName = "quest_button";
            this.Invoke("ShowTutorial", time_delay);
        }
        else if ((maxPlayerLevel - 1 == tutorialCollectionAfterLevel) && (!objGlobal.TutorialIsDone("collection_first")))
        {
            objLock.Lock();

            tutorialCurName = "collection_first";
            this.Invoke("ShowTutorial", time_delay);
        }
        else if ((maxPlayerLevel - 1 >= tutorialSkins) && (!objGlobal.TutorialIsDone("skins_button")))
        {
            objLock.Lock();

            tutorialCurName = "skins_button";
            this.Invoke("ShowTutorial", time_delay);
        }
        else if ((maxPlayerLevel - 1 >= tutorialCollectionCraft) && (!objGlobal.TutorialIsDone("collection_button")))
        {
            if (modelCollection.IsHaveFullItem())
            {
                objLock.Lock();

                tutorialCurName = "collection_button";
                this.Invoke("ShowTutorial", time_delay);
            }

        }
        else if ((number_level - 1 >= tutorialKeyInsideLevel) && (!objGlobal.TutorialIsDone("key_inside_level")
            && (GameObject.Find("btn_lvl_key_" + (number_level - 1)) != null)))
        {
            objLock.Lock();

            tutorialCurName = "key_inside_level";
            this.tutorialLevel = number_level;
            this.Invoke("ShowTutorial", time_delay);
        }
    }

    #region [Tutorial logic]
    /// <summary>
    /// Invoked by name after the delay; releases the lock taken in CheckTutorial, points the
    /// tutorial dialog at the matching panel, then clears the pending state so a repeated call
    /// shows nothing.
    /// </summary>
    private void ShowTutorial()
    {
        objLock.Unlock();

        if (tutorialCurName == "quest_button")
        {
            RectTransform tr = GameObject.Find("int_panel_quest").GetComponent<RectTransform>();

            dlgTutorial.SetActiveFullScreenClk(false);
            dlgTutorial.AddFuncOnClickFrame( GameObject.Find("dlg_quest").GetComponent<DialogQuest>().Show );

            dlgTutorial.Show(
                "quest_button", 
                new Vector2(50, 200), 
                new Vector2(600, 255), 
                new Vector2(tr.position.x, tr.position.y), 
                new Vector2(tr.sizeDelta.x, tr.sizeDelta.y),
                null);
        }
        else if (tutorialCurName == "collection_first")
        {
            RectTransform tr = GameObject.Find("int_panel_collection").GetComponent<RectTransform>();

            dlgTutorial.SetActiveFullScreenClk(false);
            dlgTutorial.AddFuncOnClickFrame(GameObject.Find("dlg_collection").GetComponent<DialogCollection>().Show);

            dlgTutorial.Show(
                "collection_first",
                new Vector2(50, 0),
                new Vector2(600, 255),
                new Vector2(tr.position.x, tr.position.y),
                new Vector2(tr.sizeDelta.x, tr.sizeDelta.y),
                null);
        }
        else if (tutorialCurName == "skins_button")
        {
            RectTransform tr = GameObject.Find("int_panel_skins").GetComponent<RectTransform>();

            dlgTutorial.SetActiveFullScreenClk(false);
            dlgTutorial.AddFuncOnClickFrame(GameObject.Find("dlg_skins").GetComponent<DialogSkins>().Show);

            dlgTutorial.Show(
                "skins_button",
                new Vector2(50, 200),
                new Vector2(600, 255),
                new Vector2(tr.position.x, tr.position.y),
                new Vector2(tr.sizeDelta.x, tr.sizeDelta.y),
                ShowSkinBuyTutorial);
        }
        else if (tutorialCurName == "collection_button")
        {
            RectTransform tr = GameObject.Find("int_panel_collection").GetComponent<RectTransform>();

            dlgTutorial.SetActiveFullScreenClk(false);
            dlgTutorial.AddFuncOnClickFrame(GameObject.Find("dlg_collection").GetComponent<DialogCollection>().Show);

            dlgTutorial.Show(
                "collection_button",
                new Vector2(50, 200),
                new Vector2(600, 255),
                new Vector2(tr.position.x, tr.position.y),
                new Vector2(tr.sizeDelta.x, tr.sizeDelta.y),
                ShowCollectTutorial);
        }
        else if (tutorialCurName == "key_inside_level")
        {
            // Uses the level stored by CheckTutorial; if that key icon has gone, no dialog is
            // shown but the state is still cleared.
            GameObject obj = GameObject.Find("btn_lvl_key_" + (tutorialLevel - 1));
            if (obj != null)
            {
                RectTransform tr = obj.GetComponent<RectTransform>();

                dlgTutorial.Show(
                    "key_inside_level",
                    new Vector2(50, 200),
                    new Vector2(600, 255),
                    new Vector2(tr.position.x, tr.position.y),
                    new Vector2(tr.sizeDelta.x, tr.sizeDelta.y),
                    null);
            }
        }

        tutorialLevel = -1;
        tutorialCurName = String.Empty;
    }

    /// <summary>
    /// Waits 0.2 s under lock before pointing at the craft button, leaving time for the collection
    /// dialog opened by the previous step to appear.
    /// </summary>
    private void ShowCollectTutorial()
    {
        objLock.Lock();
        Invoke("ShowCollectTutorialInvoke", 0.2f);
    }

    private void ShowCollectTutorialInvoke()
    {
        objLock.Unlock();

        int numberFull = modelCollection.GetFullItemNumber();
        GameObject.Find("dlg_collection").GetComponent<DialogCollection>().SetFocusSlot(numberFull);
        Debug.Log("Craft full number = " + numberFull);

        // Relies on the slot being named items_slot_ plus the same number passed to SetFocusSlot.
        GameObject btnCraft = GameObject.Find("items_slot_" + numberFull).transform.Find("btn_slot_craft").gameObject;
        RectTransform tr = btnCraft.GetComponent<RectTransform>();

        dlgTutorial.Show(
            "collection_craft",
            new Vector2(0, -196),
            new Vector2(900, 128),
            new Vector2(tr.position.x, tr.position.y),
            new Vector2(tr.sizeDelta.x, tr.sizeDelta.y),
            null);
    }

    /// <summary>
    /// Same 0.2 s locked delay as ShowCollectTutorial, then highlights the buy button of
    /// skin_slot_1.
    /// </summary>
    private void ShowSkinBuyTutorial()
    {
        objLock.Lock();
        Invoke("ShowSkinBuyTutorialInvoke", 0.2f);
    }

    private void ShowSkinBuyTutorialInvoke()
    {
        objLock.Unlock();

        GameObject btnBuy = GameObject.Find("skin_slot_1").transform.Find("btn_slot_buy").gameObject;
        RectTransform tr = btnBuy.GetComponent<RectTransform>();

        dlgTutorial.Show(
            "skins_buy",
            new Vector2(0, 196),
            new Vector2(900, 128),
            new Vector2(tr.position.x, tr.position.y),
            new Vector2(tr.sizeDelta.x, tr.sizeDelta.y),
            null);
    }
    #endregion

    #region [Unlock Anim]
    /// <summary>
    /// Runs 0.5 s after Start. A nonzero unlockLevel that is first on its screen plays the world
    /// effect on that screen; any other nonzero level plays a fanfare on its button and checks
    /// tutorials after the 2.5 s effect. With no unlock, tutorials are checked almost at once.
    /// </summary>
    private void CheckUnlockAnim()
    {
        int unlock_level = objGlobal.unlockLevel;
        float anim_delay = 2.5f;

        if (unlock_level != 0)
        {
            if (unlock_level % oneScreenLevelCount == 1) // unlock new world
            {
                // The screen that holds the unlocked level, e.g. level 16 gives scr_2.
                GameObject obj = GameObject.Find("scr_" + ((unlock_level - 1) / oneScreenLevelCount + 1));
                if (obj != null)
                {
                    Vector3 obj_poss = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z);
                    Quaternion  obj_quat = obj.transform.rotation;
                    GameObject fx = Instantiate(fxUnlockWorld, obj_poss, obj_quat) as GameObject;
                    fx.name = "fx_unlock_level";
                    Invoke("TryDestroyUnlockAnim", (anim_delay));                    
                }
            }
            else // unlock new level
            {   
                GameObject obj = GameObject.Find("btn_lvl_" + unlock_level);
                Vector3 obj_poss = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z);
                Quaternion  obj_quat = obj.transform.rotation;
                GameObject fx = Instantiate(fxFanfare, obj_poss, obj_quat) as GameObject;
                // Both effects share this name so TryDestroyUnlockAnim can remove whichever
                // exists, either after the delay or on a page change.
                fx.name = "fx_unlock_level";
                Invoke("TryDestroyUnlockAnim", (anim_delay));

                CheckTutorial(unlock_level, anim_delay);
            }
        }
        else
        {
            CheckTutorial(unlock_level, 0.01f);
        }
    }

    /// <summary>
    /// Finds the effect by name only, so if several share the name just one found object is
    /// destroyed per call.
    /// </summary>
    private void TryDestroyUnlockAnim()
    {
        GameObject fx = GameObject.Find("fx_unlock_level");
        if (fx != null)
        {
            Destroy(fx);
        }
    }
    #endregion
}
