/*
 * Shows a native ad banner in every level after the first. Start asks ModelChartboost for an
 * in-play ad, sets the icon sprite when one is available, and moves the banner under the in-game
 * canvas. Clicks are passed on to the ad.
 */
using UnityEngine;

public class NativeAdsAction : MonoBehaviour {

	public GameObject btnBanner;
	public SpriteRenderer imgIcon;


	private ModelChartboost modelChartboost;

	GameObject objLog;
	DebugBones Log;

	int curLevel;

	public void DebugLog(string message)
	{
		objLog = GameObject.Find("model_debug");
		if (objLog != null) 
		{
			objLog.GetComponent<DebugBones>().Trace ("Native " + message);
		}
	}

	// Use this for initialization
	void Start () {

		//из GameController
		curLevel = GameObject.Find("obj_common").GetComponent<GameController>().currentLevel;

		//Destroy nativeAds first level
		if(curLevel == 1)
		{
			Destroy(btnBanner);
			Destroy(this);
		}
		else
		{
			modelChartboost = GameObject.Find("Chartboost").GetComponent<ModelChartboost>();
			
			// Show also returns true for an ad kept from an earlier call, and in that case the
			// stored icon is used.
			if(modelChartboost.Show())
			{
				ShowIcon();
			}
			
			//set banner to parent Canvas
			btnBanner.transform.SetParent(GameObject.Find("obj_canvas_ingame").transform);
		}
	}

	void ShowIcon()
	{
		// The rect takes the 256 by 256 region from the texture's lower-left corner, with the
		// pivot centred.
		imgIcon.sprite = Sprite.Create(modelChartboost.GetIcon(), new Rect(0f, 0f, 256f, 256f), new Vector2(0.5f, 0.5f));
	}

	//ask chartboost - detail about ads application
	public void AdsClick()
	{
		modelChartboost.Click();
	}
}
