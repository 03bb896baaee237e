/*
 * Drives a support panel whose content sits in a child found by the name "<object>_active". Start
 * hides it; Show makes it visible, registers it with the queue controller with Hide as the close
 * callback, and sets the animator's "show" flag. Hide clears the flag and leaves the queue, but
 * the child stays visible and isShown stays true until HideEnd runs.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DialogSupport : MonoBehaviour
{
	GameObject objActive;
	Animator mainAnimator;
	bool isShown;
	DialogCredits dlgCredits;
	QueueController queueController;

	void Start ()
	{
		mainAnimator = gameObject.GetComponent<Animator>();
		dlgCredits = GameObject.Find("dlg_credits").GetComponent<DialogCredits>();
		queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();

		// Only the vertical local position is reset to 0; x keeps its scene value.
		gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 0f);
		objActive = GameObject.Find(gameObject.name + "_active");

		Activate(false);
	}

	public void Show()
	{
		// Stops a second Show from adding the dialog to the queue twice while it is open or still
		// animating out.
		if (!isShown) {
			Activate(true);
			queueController.AddDialog(gameObject, Hide);
			mainAnimator.SetBool("show", true);
		}
	}

	public void Hide()
	{
		mainAnimator.SetBool("show", false);
		queueController.RemoveCurrentDialog();
	}

	public void HideEnd()
	{
		Activate(false);
	}

	public void ShowCredits()
	{
		dlgCredits.Show();
	}

	public void OpenEmailWindow()
	{
		Application.OpenURL("http://studio.example/game-support/");
	}

	public void OpenTermsOfUse()
	{
		Application.OpenURL("http://studio.example/terms-of-use/");
	}

	public void OpenPrivacyPolicy()
	{
		Application.OpenURL("http://studio.example/privacy-policy/");
	}

	string EscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	void Activate(bool active)
	{
		objActive.SetActive(active);
		isShown = active;
	}
}
