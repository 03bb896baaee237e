/*
 * Runs the two-stage losing screen. ShowContinue opens the continue panel: it pauses the level
 * theme, plays the fail sound, stops the star timer, shows an ad banner, reports the level to
 * analytics and finds the player's collision component. The player can pay gold keys or watch an
 * ad, and either way ends in RespawnPlayer, which continues the level and sets needResume before
 * HideContinue. When the hide animation ends, HideContinueEnd either resumes gameplay or, if no
 * respawn happened, opens the final fail panel with menu, retry and free-reward options. Both
 * panels borrow the shared gold key panel and return it to its stored parent.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Диалог проигрыша
/// </summary>
public class DialogFail : MonoBehaviour {
	GameObject objActive;
	Animator mainAnimator;
	GameController objController;
	GameObject objGoldKey;
	PanelGoldkey pnlGoldKey;
	PanelStars pnlStars;
	ModelLogic modelLogic;
	ModelGoldkey modelGoldkey;
	ModelNotification modelNotification;
	RewardsAds modelAds;
	ModelAnalytics modelAnalytics;
	QueueController queueController;
	DialogDeficit dlgDeficit;

	Transform ParentPnlGoldKey;
	int currentLevel;
	bool isShown;
	bool needResume;

    GameObject objActiveCont;
	bool isShownCont;

    string analitics_event_name = "Fail";

	GameObject objEarn;
	GameObject objRewardTime;
	GameObject objRewardGet;
	PlayerCollision playerCollision;

	Text txtRewardTime;
	Text txtRespawnCount;
	Text txtGetCount;
	GameObject btnEarn;
	AudioSource soundTheme;
	AudioSource soundFail;
	int respawnPriceCount;
	int oneEarnCount;

	public void DebugLog(string message) {
	}
	/// <summary>
	/// Инициализация
	/// </summary>
	void Start() {
		mainAnimator = gameObject.GetComponent<Animator>();
		objGoldKey = GameObject.Find("int_panel_goldkey");
		pnlGoldKey = GameObject.Find("int_panel_goldkey").GetComponent<PanelGoldkey>();
		pnlStars = GameObject.Find("int_panel_stars").GetComponent<PanelStars>();
		objController = GameObject.Find("obj_common").GetComponent<GameController>();
		queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
		modelLogic = GameObject.Find("model_logic").GetComponent<ModelLogic>();
		modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
		modelNotification = GameObject.Find("model_notification").GetComponent<ModelNotification>();
		modelAds = GameObject.Find("model_ads").GetComponent<RewardsAds>();
		modelAnalytics = GameObject.Find("model_analytics").GetComponent<ModelAnalytics>();
		dlgDeficit = GameObject.Find("dlg_deficit").GetComponent<DialogDeficit>();
		soundTheme = GameObject.Find("aud_level_theme").GetComponent< AudioSource >();
		soundFail = GameObject.Find("aud_level_fail").GetComponent< AudioSource >();
		// Read once at Start; the continue panel reports this number to analytics.
		currentLevel = objController.currentLevel;

		Init();
		gameObject.GetComponent<RectTransform>().localPosition = new Vector2 (gameObject.GetComponent<RectTransform>().localPosition.x, 0);
		objActive = GameObject.Find(this.name + "_active");
        objActiveCont = GameObject.Find(this.name + "_continue_active");
		Activate(false);
		ActivateCont(false);
	}

	void Init() {
		objEarn = GameObject.Find("obj_fail_earn");
		objRewardTime = GameObject.Find("obj_fail_reward_time");
		objRewardGet = GameObject.Find("obj_fail_get");

		txtRewardTime = GameObject.Find("txt_fail_reward_time").GetComponent<Text>();
		txtGetCount = GameObject.Find("txt_fail_get_count").GetComponent<Text>();
		txtRespawnCount = GameObject.Find("txt_fail_continue_key_count").GetComponent<Text>();

		btnEarn = GameObject.Find("btn_fail_earn");

		// respawn_price is the gold key cost of one continue and is shown on the continue button.
		// one_earn_count is the amount shown after the free reward is claimed.
		modelLogic.GetParameter("common", "respawn_price", out respawnPriceCount);
		modelLogic.GetParameter("common", "one_earn_count", out oneEarnCount);

		txtRespawnCount.text = respawnPriceCount.ToString();
	}

	/// <summary>
	/// Вызывается с аниматора на показ
	/// </summary>
	public void Show() {
		if (!isShown) {
			DebugLog("Show");
			Activate(true);
			// Registered with a null close action, so the queue has nothing to call to close this
			// panel.
			queueController.AddDialog(gameObject, null);
			ParentPnlGoldKey = objGoldKey.transform.parent;
			objGoldKey.transform.SetParent(this.gameObject.transform, false);

			// Refreshes the countdown label before choosing which block to show.
			UpdateRewardTimer(1);

			objRewardTime.SetActive(false);
			objEarn.SetActive(false);
			objRewardGet.SetActive(false);
			// Exactly one of the earn block and the countdown block is switched on, depending on
			// whether a free reward can be taken now.
			if (objController.FreeRewardGetAvailable()) {
				objEarn.SetActive(true);
			}
			else {
				objRewardTime.SetActive(true);
			}
			mainAnimator.SetBool("show", true);
		}
	}

	/// <summary>
	/// Вызывается при остановке аниматора
	/// </summary>
	public void ShowEnd() {
		
	}

	/// <summary>
	/// Вызывается с аниматора на скрытие
	/// </summary>
	public void Hide() {
	}

	/// <summary>
	/// Вызывается с аниматора после скрытия
	/// </summary>
	public void HideEnd() {
	}


	/// <summary>
	/// Вызывается с аниматора на показ continue диалога
	/// </summary>
	public void ShowContinue() {
        if (!isShownCont) {
			DebugLog("ShowContinue");
			ActivateCont(true);
            mainAnimator.SetBool("show_continue", true);
			// The panel's current parent is saved here and restored in HideContinueEnd, before
			// Show saves it again.
			ParentPnlGoldKey = objGoldKey.transform.parent;
			objGoldKey.transform.SetParent(this.gameObject.transform, false);
			modelAnalytics.SendEvent(analitics_event_name, currentLevel.ToString(), "-");
			pnlStars.SetTimerActive(false);
			// Must run before any respawn, because RespawnPlayer calls into the component found
			// here.
			playerCollision = GetPlayerCol();
			soundTheme.Pause();
			soundFail.Play();
			// Cleared each time the panel opens, so closing it without a respawn leads to the
			// final fail panel.
			needResume = false;

			modelAds.ShowBanner();
			modelAds.SetGamePlay(false);
        }
	}

	public void ShowContinueEnd() {
		DebugLog("ShowContinueEnd");
	}

	/// <summary>
	/// Вызывается с аниматора на скрытие continue диалога
	/// </summary>
	public void HideContinue() {
        mainAnimator.SetBool("show_continue", false);
	}

	/// <summary>
	/// Вызывается с аниматора после скрытия continue диалога
	/// </summary>
	public void HideContinueEnd() {
		ActivateCont(false);
		objGoldKey.transform.SetParent(ParentPnlGoldKey, false);

		// Only RespawnPlayer sets needResume, so this branch separates a revived player from one
		// who did not continue.
		if (needResume) {
			modelAds.SetGamePlay(true);
			modelAds.HideBanner();
		}
		else {
			Show();
		}
	}

	/// <summary>
	/// Попытка возрождения игрока за key
	/// </summary>
	public void TryContinueKey() {
		DebugLog("TryContinue Key");
		int goldkeyCount = modelGoldkey.GetCount();
		// With a price of 5 and only 2 keys, the deficit dialog opens asking for 3. With 5 or more
		// keys, 5 are spent and the panel shows the returned balance.
		if (goldkeyCount >= respawnPriceCount) {
			// Затрата gold key
			goldkeyCount = modelGoldkey.ChangeCount(-respawnPriceCount);
			pnlGoldKey.UpdateCount(goldkeyCount);
			// Вызов возрождения игрока
			RespawnPlayer();
			modelAnalytics.SendEvent("Expend gold keys", "Respawn", respawnPriceCount.ToString ());
		}
		else {
			int diff = respawnPriceCount - goldkeyCount;
			dlgDeficit.Show(diff);
		}
	}

	/// <summary>
	/// Попытка возрождения игрока за рекламу
	/// </summary>
	public void TryContinueEarn() {
		DebugLog("TryContinue Earn");
		// This ad reward grants no keys; RespawnPlayer is passed as the success callback.
		modelAds.Earn(0, null, RespawnPlayer);
	}

	/// <summary>
	/// Возрождение игрока
	/// </summary>
	public void RespawnPlayer() {
		DebugLog("RespawnPlayer");
		// The player train is switched off while the level is continued and switched back on
		// afterwards.
		objController.SetActivePlayerTrain(false);
		playerCollision.ContinueLevel();
		DebugLog("ContinueLevel end");
		objController.SetActivePlayerTrain(true);
		needResume = true;

		pnlStars.SetTimerActive(true);
		DebugLog("SetTimerActive end");
		HideContinue();
		DebugLog("HideContinue");
		soundTheme.UnPause();
		soundFail.Stop();
		DebugLog("soundTheme end");
	}

	void ActivateCont(bool active) {
		objActiveCont.SetActive(active);
		isShownCont = active;
	}

	/// <summary>
	/// OnClick по кнопке Earn тогда когда время вышло
	/// </summary>
	public void Earn() {
		// The free reward is taken, and the button is replaced by a block showing oneEarnCount
		// before the ad call. EarnEnd runs as the callback.
		UpdateRewardTimer(1);
		objController.FreeRewardTake(0, null);
		btnEarn.SetActive(false);
		objRewardGet.SetActive(true);
		txtGetCount.text = oneEarnCount.ToString();
		modelAds.Earn(oneEarnCount, null, EarnEnd);
	}

	public void EarnEnd() {
		float allSeconds = UpdateRewardTimer(0);
		// Schedules a notification for the remaining wait, cut down to whole seconds.
		modelNotification.Send("str_notification_get_free_reward", (int)allSeconds);
	}

	/// <summary>
	/// Вход в меню
	/// </summary>
	public void GoMenu() {
		objController.LoadMenu();
	}

	public void GoRetry() {
		objController.RestartLevel();
	}

	/// <summary>
	/// Включение объекта диалога
	/// </summary>
	/// <param name="active">Включен или выключен</param>
	void Activate(bool active) {
		objActive.SetActive(active);
		isShown = active;
	}

	/// <summary>
	/// Уменьшает таймер
	/// </summary>
	float UpdateRewardTimer(int delta=1) {
		// Reads the remaining seconds from the controller and formats them as hours and minutes,
		// adding delta to the minutes. Show and Earn pass 1; EarnEnd passes 0 and also uses the
		// returned seconds.
		float allSeconds = objController.FreeRewardGetTime();
		DateTime dtTime = new DateTime((long)allSeconds);
		dtTime = dtTime.AddSeconds(allSeconds);
		txtRewardTime.text = dtTime.Hour + "h " + (dtTime.Minute + delta) + "m";

		return allSeconds;
	}

	PlayerCollision GetPlayerCol() {
		
		GameObject go;
		// Tries five collider names in order and uses the first object found.
		go = GameObject.Find("player_collider_head");
		if (go == null) go = GameObject.Find("player_collider_head_body");
		if (go == null) go = GameObject.Find("player_collider_head_body_hand");
		if (go == null) go = GameObject.Find("player_collider_head_body_foot");
		if (go == null) go = GameObject.Find("player_collider_head_body_hand_foot");
		DebugLog (" PlayerCollision Script = " + go.GetComponent<PlayerCollision>());
		return go.GetComponent<PlayerCollision>();
	}

	public bool isActive() {
		return isShown;
	}
}
