/*
 * Shows a message dialog whose text comes from GameXmlParser by id. The right button always reads
 * the "close" text and calls Hide. The left button shows only when the button list has an entry
 * with Id "left". Show and Hide work with the queue controller and the animator's "show" flag, and
 * HideEnd hides the content at the end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class DialogUniversal : MonoBehaviour
{
	public Text txtMessage;
	public GameObject btnLeft;
	public GameObject btnRight;
	public Text txtLeft;
	public Text txtRight;

	QueueController queueController;
	GameXmlParser allTexts;
	GameObject objActive;
	Animator mainAnimator;
	bool isShown;
	
	void Start ()
	{
		mainAnimator = gameObject.GetComponent<Animator>();
		queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
		allTexts = GameObject.Find("obj_common").GetComponent<GameXmlParser>();
		
		gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 0f);
		objActive = GameObject.Find(gameObject.name + "_active");
		
		txtRight.text = allTexts.GetRowText("str_universal_close");
		btnRight.GetComponent<Button>().onClick.RemoveAllListeners();
		// Removing listeners first keeps exactly one Hide handler on the right button.
		btnRight.GetComponent<Button>().onClick.AddListener(() => Hide());
		
		Activate(false);
	}

	public void Show(string id, List<ButtonSettings> buttons_list)
	{
		if (!isShown) {
			Activate(true);
			queueController.AddDialog(gameObject, Hide);
			
			txtMessage.text = allTexts.GetRowText(id);
			
			// Hidden by default on each Show. If several entries say "left", the last one sets the
			// text and the only handler, because each match removes the previous listeners.
			btnLeft.SetActive(false);
			foreach(ButtonSettings btn in buttons_list) {
				if (btn.Id == "left") {
					btnLeft.SetActive(true);
					txtLeft.text = allTexts.GetRowText(btn.TextID);
					btnLeft.GetComponent<Button>().onClick.RemoveAllListeners();
					// Since C# 5, each foreach pass has its own btn, so the handler calls this
					// entry's Func.
					btnLeft.GetComponent<Button>().onClick.AddListener(() => btn.Func());
				}
			}
			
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
	
	void Activate(bool active)
	{
		objActive.SetActive(active);
		isShown = active;
	}
}
