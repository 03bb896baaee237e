using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using MainConsts;

/// <summary>
/// Ads on model_ads: banner, interstitial and the rewarded video that earns keys. The ad removal
/// is kept in the save, so it holds for good.
/// </summary>
public class RewardsAds : MonoBehaviour, IBannerAdListener, IPermissionGrantedListener, IRewardedVideoAdListener {
	GlobalManager objGlobal;
	ModelLevel modelLevel;
	ModelGoldkey modelGoldkey;
	ModelAnalytics modelAnalytics;

	bool isGamePlay;
	int earnCount;
	Text earnCounter;
	System.Action funcEarnEnd;

	public void DebugLog(string message) {
	}

	/// <summary>
	/// Looked up in Awake, since the menu and level scripts call in from their own Start.
	/// </summary>
	void Awake() {
		objGlobal = GameObject.Find("obj_global").GetComponent<GlobalManager>();
		modelLevel = GameObject.Find("model_level").GetComponent<ModelLevel>();
		modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
		modelAnalytics = GameObject.Find("model_analytics").GetComponent<ModelAnalytics>();

		Appodeal.setBannerCallbacks(this);
		Appodeal.setRewardedVideoCallbacks(this);
		Appodeal.requestAndroidMPermissions(this);
	}

	public void ShowBanner() {
		if (!IsRemoveInterstitialAndBanner()) {
			Appodeal.show(Appodeal.BANNER_BOTTOM);
		}
	}

	public void HideBanner() {
		Appodeal.hide(Appodeal.BANNER_BOTTOM);
	}

	/// <summary>
	/// True while a level is being played; an interstitial never covers the play.
	/// </summary>
	public void SetGamePlay(bool is_game_play) {
		isGamePlay = is_game_play;
	}

	/// <summary>
	/// None during the tutorial levels, none sooner than timeRedisplayInterstitial seconds after the
	/// last one, none once ads are removed.
	/// </summary>
	public void ShowInterstitial() {
		if (IsRemoveInterstitialAndBanner() || isGamePlay) {
			return;
		}
		if (!objGlobal.isTutorialLevelsCompleted || objGlobal.selectLevel < Consts.numberLevelShowAds) {
			DebugLog("Interstitial: tutorial level");
			return;
		}
		if (!objGlobal.allowShowInterstitial) {
			DebugLog("Interstitial: too soon");
			return;
		}
		Appodeal.show(Appodeal.INTERSTITIAL);
		objGlobal.allowShowInterstitial = false;
		// The wait runs on obj_global, which outlives the scene this is called from.
		objGlobal.StartCoroutine(AllowInterstitialLater(objGlobal, Time.time + Consts.timeRedisplayInterstitial));
	}

	static IEnumerator AllowInterstitialLater(GlobalManager global, float time_allow) {
		while (Time.time < time_allow) {
			yield return null;
		}
		global.allowShowInterstitial = true;
	}

	public bool IsRemoveInterstitialAndBanner() {
		return modelLevel.GetValue("player_info", "remove_ads", false);
	}

	public void RemoveInterstitialAndBanner() {
		modelLevel.UpdateValue("player_info", "remove_ads", true);
		HideBanner();
	}

	/// <summary>
	/// Shows a rewarded video; once it has played through, count keys are added (none for 0) and
	/// counted up on the key panel and in counter, then func_end runs.
	/// </summary>
	public void Earn(int count, Text counter, System.Action func_end) {
		earnCount = count;
		earnCounter = counter;
		funcEarnEnd = func_end;
		Appodeal.show(Appodeal.REWARDED_VIDEO);
	}

	public void onRewardedVideoFinished() {
		DebugLog("onRewardedVideoFinished " + earnCount);
		if (earnCount > 0) {
			modelGoldkey.ChangeCount(earnCount);
			GameObject.Find("int_panel_goldkey").GetComponent<PanelGoldkey>().UpdateCountAnimated(earnCount, earnCounter);
			modelAnalytics.SendEvent("Add gold keys", "Earn", earnCount.ToString());
		}
		System.Action func_end = funcEarnEnd;
		funcEarnEnd = null;
		if (func_end != null) {
			func_end();
		}
	}

	#region APPODEAL LISTENERS
	public void onBannerLoaded() {
		DebugLog("onBannerLoaded");
	}

	public void onBannerFailedToLoad() {
		DebugLog("onBannerFailedToLoad");
	}

	public void onBannerShown() {
		DebugLog("onBannerShown");
	}

	public void onBannerClicked() {
		DebugLog("onBannerClicked");
	}

	public void writeExternalStorageResponse(int result) {
		DebugLog("writeExternalStorageResponse " + result);
	}

	public void accessCoarseLocationResponse(int result) {
		DebugLog("accessCoarseLocationResponse " + result);
	}
	#endregion
}
