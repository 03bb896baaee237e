/*
 * Times the current level and fills three bar images in order against three star thresholds read
 * from ModelLogic. It also hides star objects once their thresholds pass. Start finds the sibling
 * named with "_active", hides it for levels below 2 and leaves the timer off; otherwise it loads
 * the thresholds and resets the bars and text. Time counts only after SetTimerActive(true).
 * GetTime and GetPlayerStarsCount report the result, rounded to whole seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelStars : MonoBehaviour
{
	[Header("STAR1")]
	public Image barFill1;

	[Header("STAR2")]
	public Image barFill2;

	[Header("STAR3")]
	public Image barFill3;

	[Header("GAMEOBJECT")]
	public GameObject objStar1;
	public GameObject objStar2;
	public GameObject objStar3;
	public Text timerValue;

	private GameObject objActive;
	private GameController objController;
	private ModelLogic modelLogic;
	private int currentLevel;
	/// <summary>
	/// Defaults that SetDefault replaces. timeStars3 is the tightest limit: rounded times at or
	/// under it earn three stars.
	/// </summary>
	private float timeStars3 = 1.0f;
	private float timeStars2 = 2.0f;
	private float timeStars1 = 3.0f;
	private bool isTimerWork;
	private float currentTime;
	private int currentRoundTime;
	private int levelActive = 2;

	void Start()
	{
		this.objController   = GameObject.Find ("obj_common").GetComponent<GameController> ();
		this.modelLogic  = GameObject.Find ("model_logic").GetComponent<ModelLogic> ();
		this.currentLevel    = this.objController.currentLevel;
		this.objActive = GameObject.Find (gameObject.name + "_active");
		bool active_state = CheckActivePanel ();
		if(active_state)
		{
			SetDefault ();
		}
	}

	void Update()
	{
		TimerTick ();
	}
	public void SetTimerActive(bool active)
	{
		this.isTimerWork = active;
	}

	public int GetLevelActive()
	{
		return levelActive;
	}

	public int GetTime()
	{
		return currentRoundTime;
	}

	public int GetTargetTime()
	{
		return Mathf.RoundToInt (timeStars3);
	}

	public int GetPlayerStarsCount()
	{
		// Uses the last rounded time saved by TimerTick, not the live float.
		if(currentRoundTime <= timeStars3) { return 3; }
		if(currentRoundTime <= timeStars2) { return 2; }
		return 1;
	}

	bool CheckActivePanel()
	{
		if(currentLevel < levelActive)
		{
			SetTimerActive (false);
			objActive.SetActive (false);
			return false;
		}
		else
		{
			return true;
		}
	}

	void SetDefault()
	{
		string section = "level" + currentLevel;
		this.modelLogic.GetParameter (section, "time_stars_3", out this.timeStars3);
		this.modelLogic.GetParameter (section, "time_stars_2", out this.timeStars2);
		this.modelLogic.GetParameter (section, "time_stars_1", out this.timeStars1);
		barFill1.fillAmount = 0;
		barFill2.fillAmount = 0;
		barFill3.fillAmount = 0;
		timerValue.text = this.objController.TimeFormat (0);
	}

	void TimerTick()
	{
		if(currentLevel < levelActive) { return; }
		if(isTimerWork)
		{
			int currentTimeInt = Mathf.RoundToInt(currentTime);
			// Redraws only when the time is within 0.04 of a whole second. With frame steps under
			// 0.08 s, at least one frame lands in each window.
			if (Mathf.Abs (currentTime - currentTimeInt) < 0.04)
			{
				currentRoundTime = currentTimeInt;
				UpdateTime ();
			}
			// Time is added after the check, so the first active frame draws 0.
			currentTime += Time.deltaTime;
		}
	}

	void UpdateTime()
	{
		float timer = this.currentTime;
		int timeInt = Mathf.RoundToInt (this.currentTime);
		if(timer <= timeStars3)
		{
			barFill1.fillAmount = timer / timeStars3;
			barFill2.fillAmount = 0;
			barFill3.fillAmount = 0;
		}
		else if(timer <= timeStars2)
		{
			barFill1.fillAmount = 1;
			// Example: thresholds 30, 60 and 90 with time 45 give a second bar of (45 - 30) / (60
			// - 30) = 0.5.
			barFill2.fillAmount = (timer - timeStars3) / (timeStars2 - timeStars3);
			barFill3.fillAmount = 0;
		}
		else if(timer <= timeStars1)
		{
			barFill1.fillAmount = 1;
			barFill2.fillAmount = 1;
			barFill3.fillAmount = (timer - timeStars2) / (timeStars1 - timeStars2);
		}
		else if(timer > timeStars1) 
		{
			barFill1.fillAmount = 1;
			barFill2.fillAmount = 1;
			barFill3.fillAmount = 1;
		}

		// Star objects are only ever hidden, never shown again, once the rounded time passes their
		// threshold.
		if(timeInt > timeStars3)
		{
			this.objStar3.SetActive (false);
		}

		if(timeInt > timeStars2)
		{
			this.objStar2.SetActive (false);
		}
				
		this.timerValue.text = this.objController.TimeFormat (this.currentRoundTime);
	}

}
