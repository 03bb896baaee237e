/*
 * Shows the gold key count and can count it up one key at a time, with an animator trigger and a
 * sound on each step. UpdateCount sets the number at once. UpdateCountAnimated starts a chain of
 * delayed UpdateStep calls, and each call adds one key and can count a second text down.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelGoldkey : MonoBehaviour {

	[Header("GAMEOBJECT")]
	public Text goldkeyCount;

	private DialogBank dlgBank;

	private Animator mainAnimator;
	private int currentCount;
	private int diffCount;
	private Text alienCounter;
	private float timeStep;
	private bool isUpdatedState;
	private AudioSource soundFx;

	// Use this for initialization
	void Start () {

		int start_count = GameObject.Find ("model_goldkey").GetComponent<ModelGoldkey> ().GetCount ();
		mainAnimator = gameObject.GetComponent<Animator> ();
		dlgBank = GameObject.Find ("dlg_bank").GetComponent<DialogBank> ();
		soundFx = GameObject.Find ("aud_get_key").GetComponent<AudioSource> ();
		UpdateCount (start_count);
	}

	public void UpdateCount(int goldkey_count)
	{
		this.currentCount = goldkey_count;
		goldkeyCount.text = goldkey_count.ToString ();
	}

	public void UpdateCountAnimated(int diff, Text counter = null, float time_step = 0.30f, float delay = 0.5f)
	{
		if(isUpdatedState)
		{
			// A count-up is already running, so the pending keys move straight into currentCount.
			// Example: current 5, pending 3, new 2 gives 5 + 3 + 2 - 1 = 9 with one step left, so
			// the next step shows 10.
			currentCount = currentCount+diffCount+diff - 1;
			diffCount = 1;
			// The previous secondary counter is set to "0" before it is replaced.
			if(alienCounter != null) { alienCounter.text = "0"; }
			alienCounter = counter;
			timeStep     = time_step;
		}
		else
		{
			diffCount = diff;
			alienCounter = counter;
			timeStep = time_step;
			isUpdatedState = true;
			Invoke ("UpdateStep", delay);
		}
	}

	public void ShowDialogBank()
	{
		dlgBank.Show ();
	}

	void UpdateStep()
	{
		currentCount++;
		diffCount--;
		goldkeyCount.text = currentCount.ToString ();
		if(alienCounter != null) { alienCounter.text = diffCount.ToString (); }
		mainAnimator.Play("Static");
		mainAnimator.SetTrigger ("update");
		soundFx.Play ();
		// The chain repeats every timeStep seconds until diffCount reaches 0, and then it allows a
		// fresh start.
		if(diffCount > 0) Invoke ("UpdateStep", timeStep);
		else isUpdatedState = false;
	}

}
