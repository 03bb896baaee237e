using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// –î–∏–∞–ª–æ–≥ –ò–Ω—Ñ–æ—Ä–º–∞—Ü–∏–∏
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
	/// –í—ã–∑—ã–≤–∞–µ—Ç—Å—è —Å –∞–Ω–∏–º–∞—Ç–æ—Ä–∞ –Ω–∞ –ø–æ–∫–∞–∑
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
	/// –í—ã–∑—ã–≤–∞–µ—Ç—Å—è –ø—Ä–∏ –æ—Å—Ç–∞–Ω–æ–≤–∫–µ –∞–Ω–∏–º–∞—Ç–æ—Ä–∞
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
	/// –í—ã–∑—ã–≤–∞–µ—Ç—Å—è —Å –∞–Ω–∏–º–∞—Ç–æ—Ä–∞ –Ω–∞ —Å–∫—Ä—ã—Ç–∏–µ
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
	/// –í—ã–∑—ã–≤–∞–µ—Ç—Å—è —Å –∞–Ω–∏–º–∞—Ç–æ—Ä–∞ –ø–æ—Å–ª–µ —Å–∫—Ä—ã—Ç–∏—è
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
	/// –í–∫–ª—é—á–µ–Ω–∏–µ –æ–±—ä–µ–∫—Ç–∞ –¥–∏–∞–ª–æ–≥–∞
	/// </summary>
	/// <param name="active">–í–∫–ª—é—á–µ–Ω –∏–ª–∏ –≤—ã–∫–ª—é—á–µ–Ω</param>
	void Activate(bool active) {
		objActive.SetActive(active);
		isShown = active;
	}
}
