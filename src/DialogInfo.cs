using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Диалог Информации
/// </summary>
public class DialogInfo : MonoBehaviour {
	public GameObject btnClose;
	GameObject objActive;
	Animator mainAnimator;
	bool isShown;
    GameXmlParser allTexts;
	QueueController queueController;
	Text txtMessage;
	System.Action funcAfterHide;
	System.Action funcAfterShow;
	bool isHideClose;
	
	void Start() {
		mainAnimator = gameObject.GetComponent<Animator>();
		queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
		txtMessage = GameObject.Find("txt_info_message").GetComponent<Text>();
		allTexts = GameObject.Find("obj_common").GetComponent<GameXmlParser>();

		gameObject.GetComponent<RectTransform>().localPosition = new Vector2 (gameObject.GetComponent<RectTransform>().localPosition.x, 0);
		objActive = GameObject.Find(this.name + "_active");
		Activate(false);
	}

	/// <summary>
	/// Вызывается с аниматора на показ
	/// </summary>
	public void Show(string id, bool hide_close = false, System.Action func_after_show = null) {
		if (!isShown) {
			Activate(true);
			isHideClose = hide_close;
			if (hide_close) {
				// With hide_close there is no close button and no queue callback, so the caller
				// must close the dialog through Hide(action).
				queueController.AddDialog(gameObject, null);
			}
			else {
				queueController.AddDialog(gameObject, Hide);
			}
			txtMessage.text = allTexts.GetRowText(id);
			
			btnClose.SetActive(!hide_close);
			funcAfterShow = func_after_show;
			mainAnimator.SetBool("show", true);
		}
	}

	/// <summary>
	/// Вызывается при остановке аниматора
	/// </summary>
	public void ShowEnd() {
		// The callback runs once and is then cleared, so a later Show without a callback does not
		// run it again.
		if (funcAfterShow != null) {
			funcAfterShow();
			funcAfterShow = null;
		}
	}

	/// <summary>
	/// Вызывается с аниматора на скрытие
	/// </summary>
	public void Hide(System.Action func_after_hide) {
		funcAfterHide = func_after_hide;
		Hide();
		// A dialog shown with hide_close has no close button, so it leaves the queue here.
		if (isHideClose) {
			queueController.RemoveCurrentDialog();
		}
	}

	/// <summary>
	/// Only plays the hide animation and leaves the queue untouched.
	/// </summary>
	public void Hide() {
		mainAnimator.SetBool("show", false);
	}

	/// <summary>
	/// Вызывается с аниматора после скрытия
	/// </summary>
	public void HideEnd() {
		// Deactivated before the callback runs, so the callback may call Show again while isShown
		// is false.
		Activate(false);
		if (funcAfterHide != null) {
			funcAfterHide();
			funcAfterHide = null;
		}
	}

	/// <summary>
	/// Включение объекта диалога
	/// </summary>
	/// <param name="active">Включен или выключен</param>
	void Activate(bool active) {
		objActive.SetActive(active);
		isShown = active;
	}
}
