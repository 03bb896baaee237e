/*
 * Runs a twelve-hour cooldown for a free bonus and switches between an "available" object and a
 * "not available" object with a countdown text. Start reads the saved start second and remaining
 * counter from ModelLevel and subtracts the wall-clock seconds that have passed. It then either
 * resumes the countdown or shows the bonus as available. FixedUpdate lowers the remaining time and
 * flips back to available at zero. FreeRewardRestart saves the current second with a fresh
 * twelve-hour counter, starts the countdown and passes those seconds to ModelNotification.Send.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PanelBonus : MonoBehaviour
{
	[Header("GAMEOBJECT")]
	public GameObject objActive;
	public GameObject objNotActive;
	public Text txtTimer;
	private bool freeRewardTimerWork = false;
	private float freeRewardTime;
	private ModelLevel modelLevel;
	private ModelNotification modelNotification;

	void Start()
	{
		modelLevel = GameObject.Find("model_level").GetComponent<ModelLevel>();
		modelNotification = GameObject.Find("model_notification").GetComponent<ModelNotification>();

		double savedTimeSecond = modelLevel.GetValue("bonus", "second", (double)0);
		double savedCounterSecond = modelLevel.GetValue("bonus", "counter", (double)0);
		// DateTime ticks are 100 ns units, so dividing by 10 * 1000 * 1000 gives whole seconds
		// since the DateTime epoch.
		double currentTimeSecond = DateTime.Now.Ticks / (long)(Math.Pow(10, 1) * 1000 * 1000);
		// Example: counter 43200 saved at second 1000, now second 4600, gives 43200 - 3600 = 39600
		// seconds still to wait.
		double difference = savedCounterSecond - (currentTimeSecond - savedTimeSecond);

		if (difference > 0)
		{
			FreeRewarSetAvailable(false);
			// Re-saves the current second with the reduced remainder, so the next Start measures
			// elapsed time from this launch.
			FreeRewardUpdateSaves (currentTimeSecond, difference);
			this.freeRewardTime = (float)difference;
			this.freeRewardTimerWork = true;
		} else {
			this.FreeRewarSetAvailable (true);
		}
	}

	void FixedUpdate()
	{
		if(freeRewardTimerWork)
		{
			freeRewardTime -= Time.deltaTime ;

			int intValue = Mathf.FloorToInt (freeRewardTime);
			// Redraws the text only when the remaining time is within 0.1 of its floor, about once
			// per whole second.
			if(Math.Abs(intValue - freeRewardTime) < 0.1f)
			{
				SetTextCounter (freeRewardTime);
			}

			if (freeRewardTime <= 0) {
				
				freeRewardTime = 0;
				freeRewardTimerWork = false;

				FreeRewarSetAvailable (true);
			}
		}
	}

	void FreeRewarSetAvailable(bool available)
	{
		objActive.SetActive (available);
		objNotActive.SetActive (!available);		
	}

	double FreeRewardGetCounterTime()
	{
		return new TimeSpan (12, 0, 0).TotalSeconds;
	}

	public void FreeRewardRestart()
	{
		DateTime currentTime = DateTime.Now;
		double currentTimeSecond = currentTime.Ticks / (long)(Math.Pow (10, 1) * 1000 * 1000);
		double newCounterSecond = FreeRewardGetCounterTime ();

		FreeRewardUpdateSaves (currentTimeSecond, newCounterSecond);
		SetTextCounter ((float)newCounterSecond);
		FreeRewarSetAvailable (false);

		this.freeRewardTime = (float)newCounterSecond;
		this.freeRewardTimerWork = true;

		modelNotification.Send ("str_notification_daily_bonus", (int)newCounterSecond);
	}

	public void SetTextCounter(float seconds)
	{
		// Seconds are turned back into ticks and read through DateTime fields. For example, 3725
		// gives 01:02:05 and 43200 gives 12:00:00.
		DateTime time = new DateTime ((long)seconds * (long)(Math.Pow (10, 1) * 1000 * 1000));
		string hours   = time.Hour.ToString();
		string minutes = time.Minute.ToString();
		string seconds2   = time.Second.ToString();
		if (time.Hour < 10)		{ hours   = "0" + hours;   }
		if (time.Minute < 10)	{ minutes = "0" + minutes; }
		if (time.Second < 10)	{ seconds2   = "0" + seconds2;   }
		txtTimer.text = hours + ":" + minutes + ":" + seconds2;
	}

	void FreeRewardUpdateSaves(double second, double counter)
	{
		// Both values are stored as strings, and Start reads them back as doubles.
		modelLevel.UpdateValue ("bonus", "second", second.ToString());
		modelLevel.UpdateValue ("bonus", "counter", counter.ToString());
	}
}
