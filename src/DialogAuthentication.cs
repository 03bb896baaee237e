/*
 * Login dialog for the VK and FB handlers. Show activates a companion object, registers Hide with
 * the QueueController and starts the show animation. Hide reverses the animation, refreshes
 * dlg_win's social icon if that object exists and removes the dialog from the queue, and HideEnd
 * deactivates the companion.
 */
using UnityEngine;

public class DialogAuthentication : MonoBehaviour
{
	private GameObject objActive;
	private Animator mainAnimator;
	private bool isShown;

	private VKHandler vkHandler;
	private FBHandler fbHandler;

	private QueueController queueController;


	void Start ()
	{
		mainAnimator = gameObject.GetComponent<Animator> ();
		gameObject.GetComponent<RectTransform> ().localPosition = new Vector2 (gameObject.GetComponent<RectTransform> ().localPosition.x, 0);

		// Found by name, so the scene needs an object named after this one with an _active suffix;
		// Start deactivates it right away.
		objActive = GameObject.Find (gameObject.name + "_active");

		vkHandler = GameObject.Find ("model_vk").GetComponent<VKHandler> ();
		fbHandler = GameObject.Find ("model_fb").GetComponent<FBHandler> ();
		queueController = GameObject.Find ("obj_queue_controller").GetComponent<QueueController> ();

		Activate (false);
	}

	public void Show ()
	{
		// isShown blocks a second queue entry while the dialog is already open.
		if (!isShown) {
			Activate (true);
			queueController.AddDialog (gameObject, Hide);
			mainAnimator.SetBool ("show", true);
		}
	}

	public void Hide ()
	{
		mainAnimator.SetBool ("show", false);

		GameObject dlgWin = GameObject.Find ("dlg_win");
		if (dlgWin != null) {
			dlgWin.GetComponent<DialogWin> ().UpdateSocialIcon ();
		}

		queueController.RemoveCurrentDialog ();
	}

	public void HideEnd ()
	{
		Activate (false);
	}

	private void Activate (bool active)
	{
		objActive.SetActive (active);
		isShown = active;
	}

	public void ShowVKLogin ()
	{
		// Hide is passed to the login call as its callback.
		vkHandler.VKLoginManual (Hide);
	}

	public void ShowFBLogin ()
	{
		fbHandler.LoginManual (Hide);
	}

	public bool IsNotLogin ()
	{
		// True only when neither handler reports a login.
		return !vkHandler.IsLoggedIn () && !fbHandler.IsLogin ();
	}

}
