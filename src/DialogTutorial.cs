/*
 * Shows one-off tutorial hints, each keyed by an id, and remembers which ids are done. Start
 * copies the saved ids into GlobalManager, so Show returns false for any id already listed. The
 * three Show overloads chain down to the full one, filling in a default dialog layout and frame.
 * Hide records the id in memory and in the save, animates out and leaves the queue. HideEnd clears
 * the frame listeners and state, then runs the callback given to Show.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class DialogTutorial : MonoBehaviour
{
	GameObject objActive;
	Animator mainAnimator;
	GameObject objController;
	GlobalManager objGlobal;
	LevelXmlParser levelData;
	QueueController queueController;
	bool isShown;
	Action funcAfterHide;
	GameObject objMessage;
	GameObject objDialog;
	GameObject objFrame;
	GameObject objFullScreenClk;

	string currentId = String.Empty;


	void Start ()
	{
		objGlobal = GameObject.Find("obj_global").GetComponent<GlobalManager>();
		objActive = GameObject.Find(gameObject.name + "_active");
		mainAnimator = gameObject.GetComponent<Animator>();
		objController = GameObject.Find("obj_common");
		queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
		levelData = GameObject.Find("obj_global").GetComponent<LevelXmlParser>();

		// Restores completed tutorials from the save so TutorialIsDone skips them in this session.
		List<string> tutorials_list = levelData.GetListFromSave("tutorials", "tutorial");
		for(int i = 0; i < tutorials_list.Count; i++) {
			objGlobal.TutorialAdd(tutorials_list[i]);
		}

		objMessage = GameObject.Find("txt_tutorial_dialog_message");
		objDialog = GameObject.Find("spr_tutorial_dialog");
		objFrame = GameObject.Find("spr_tutorial_frame");
		objFullScreenClk = GameObject.Find("obj_canvas_tutorial_clk");

		gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 0f);
		
		Activate(false);
		SetActiveFullScreenClk(true);
	}
	
	public bool Show(string id, Vector2 dlg_pos, Vector2 dlg_size, Vector2 frm_pos, Vector2 frm_size, Action func_end = null)
	{
		// When this fails, func_end is not stored, so it will not run for this call.
		if (!isShown && !objGlobal.TutorialIsDone(id)) {

			Activate(true);
			queueController.AddDialog(gameObject, Hide);

			currentId = id;
			funcAfterHide = func_end;

			// The lookup key "str_tutorial_<id>" must be in the Text before UpdateText is given
			// the object.
			objMessage.GetComponent<Text>().text = "str_tutorial_" + id;
			objController.GetComponent<GameXmlParser>().UpdateText(objMessage);

			objDialog.transform.localPosition = dlg_pos;
			objDialog.GetComponent<RectTransform>().sizeDelta = dlg_size;
			// The frame is placed by world position, unlike the dialog, which uses local position.
			objFrame.GetComponent<RectTransform>().position = frm_pos;
			objFrame.GetComponent<RectTransform>().sizeDelta = frm_size;

			mainAnimator.SetBool("show", true);

			return true;
		}
		return false;
	}

	public void Show(string id, Vector2 dlg_pos, Vector2 dlg_size, Action func_end = null)
	{
		// Default frame for callers with no frame: 1 by 1 at world position (-5, -5).
		Vector2 frm_pos = new Vector2(-5f, -5f);
		Vector2 frm_size = new Vector2(1f, 1f);
		Show(id, dlg_pos, dlg_size, frm_pos, frm_size, func_end);
	}
	
	public void Show(string id, Action func_end = null)
	{
		Vector2 dlg_pos = new Vector2(0f, 0f);
		Vector2 dlg_size = new Vector2(600f, 255f);
		Show(id, dlg_pos, dlg_size, func_end);
	}
	
	public void Hide()
	{
		// Marking the id before the hide animation means a later Show of the same id returns false
		// even if HideEnd never runs.
		objGlobal.TutorialAdd(currentId);
		levelData.AddData("tutorials", "tutorial", currentId);
		mainAnimator.SetBool("show", false);
		queueController.RemoveCurrentDialog();
	}
	
	public void HideEnd()
	{
		SetActiveFullScreenClk(true);
		// Drops listeners added by AddFuncOnClickFrame so they do not build up across tutorials.
		objFrame.GetComponent<Button>().onClick.RemoveAllListeners();

		Activate(false);
		// State is reset before the callback, so the callback can Show another tutorial at once.
		currentId = string.Empty;
		if (funcAfterHide != null)
			funcAfterHide();
	}

	public void SetActiveFullScreenClk(bool active)
	{
		objFullScreenClk.SetActive(active);
	}

	public void AddFuncOnClickFrame(Action func_click)
	{
		// A frame click first runs Hide, which marks the tutorial done, and then func_click. Both
		// listeners stay until HideEnd.
		objFrame.GetComponent<Button>().onClick.AddListener(() => Hide());
		objFrame.GetComponent<Button>().onClick.AddListener(() => func_click());
	}

	void Activate(bool active)
	{
		objActive.SetActive(active);
		isShown = active;
	}
}
