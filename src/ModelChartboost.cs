using UnityEngine;
using ChartboostSDK;

public class ModelChartboost : MonoBehaviour {

	//Start chartboost sdk ads test mode playing count
	private const float throwCounterMax = 60f;

	private static CBInPlay inPlayAd;
	private static Texture2D appIcon;

	//flag for show ads test mode
	private static bool throwShow = true;

	public void DebugLog(string message)
	{
	}

	// Use this for initialization
	void Start () {
		//From chartboost in panel Manage In-Playk Ads
		CBLocation location = CBLocation.Default;;
		Chartboost.cacheInPlay (location);
	}

	//ask chartboost - in-play ad setting is Auto
	public bool Show()
	{
		DebugLog ("model Show begin");
		if (throwShow)
		{
			throwShow = false;
			// Show fetches a new ad at most once per 60 seconds. Until SetThrowShow runs, calls
			// reuse the last ad. throwShow is static, so every instance shares this throttle.
			Invoke ("SetThrowShow", throwCounterMax);

			CBLocation location = CBLocation.Default;

			CBInPlay chartInPlayAd = Chartboost.getInPlay(location);

			if (chartInPlayAd != null)
			{
				inPlayAd = chartInPlayAd;
				appIcon = chartInPlayAd.appIcon;

				chartInPlayAd.show();

				DebugLog ("Show  NEW Ad");
				return true;
			}
			else
			{
				// If nothing is cached, fall back to the ad shown earlier, if there is one.
				return GetCurrentAd ();
			}
		}
		else
		{
			return GetCurrentAd ();
		}
	}

	public void Click()
	{
		DebugLog ("Click");
		if (inPlayAd != null)
		{
			inPlayAd.click();
		}
	}

	public Texture2D GetIcon()
	{
		return appIcon;
	}

	private bool GetCurrentAd()
	{
		if (inPlayAd != null)
		{
			DebugLog ("Show  OLD Ad");
			return true;
		}
		else
		{
			DebugLog ("NO Ad");
			return false;
		}
	}

	private void SetThrowShow()
	{
		throwShow = true;
	}
}
