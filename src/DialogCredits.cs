/*
 * Builds a scrolling credits list. At start it reads numbered credit strings, clones a row
 * template for each one and stacks the rows downward, then hides the panel. Show activates the
 * panel and registers Hide with the dialog queue. Once ShowEnd sets the move flag, Update scrolls
 * the row container upward and wraps it back below the screen. Hide starts a per-frame fade on
 * every row, and HideEnd stops both animations, restores positions and opacity and deactivates the
 * panel so the next Show starts fresh.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Диалог Создатели игры
/// </summary>
public class DialogCredits : MonoBehaviour {

	/// <summary>
	/// Caps how many credit strings are read, and is also added as extra height to the scroll limit
	/// in Init.
	/// </summary>
	const float maxCountRows = 50;
	public Transform allRows;
	public GameObject rowSample;
	public Vector2 beginPosition;
	public int titleSize = 30;
	public float titleDeltaY = 92;
	public Color titleColor = Color.white;
	public int Size = 26;
	public float deltaY = 64;
	public Color Color = Color.white;
	public float speedAnim = 100;
	GameXmlParser allTexts;
	List<string> textList = new List<string>();
	bool isShown;
	bool isMoved;
	bool isHideAlp;
	QueueController queueController;
	GameObject objActive;
	Animator mainAnimator;

	/// <summary>
	/// Only alpha is nonzero, so subtracting this each frame fades the rows without changing their
	/// RGB. From full opacity it takes 20 frames to reach zero.
	/// </summary>
	Color deltaAlp = new Color(0,0,0,0.05f);

	void Start() {
		mainAnimator = gameObject.GetComponent<Animator>();
		allTexts = GameObject.Find("obj_common").GetComponent<GameXmlParser>();
		queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
		gameObject.GetComponent<RectTransform>().localPosition = new Vector2 (gameObject.GetComponent<RectTransform>().localPosition.x, 0);
		// Resolved by name, so an object named after this one plus "_active" must be findable when
		// Start runs.
		objActive = GameObject.Find(this.name + "_active");

		Init();
		Activate(false);
	}

	void Update() {
		if (isMoved) ChangePositionTexts();
		if (isHideAlp) AnimHideAlp();
	}

	/// <summary>
	/// Показать диалог
	/// </summary>
	public void Show() {
		if (!isShown) {
			Activate(true);
			queueController.AddDialog(gameObject, Hide);
			mainAnimator.SetBool("show", true);
		}
	}

	/// <summary>
	/// Сработает в конце блокировки движения рек
	/// </summary>
	public void ShowEnd() {
		isMoved = true;
	}

	/// <summary>
	/// Скрыть диалог
	/// </summary>
	public void Hide() {
		isHideAlp = true;
		mainAnimator.SetBool("show", false);
		queueController.RemoveCurrentDialog();
	}

	/// <summary>
	/// Сработает, когда скрылся
	/// </summary>
	public void HideEnd() {
		isMoved = false;
		isHideAlp = false;
		SetDefaultTexts();
		Activate(false);
	}

	/// <summary>
	/// Проставляет тексты и позиции
	/// </summary>
	void Init() {
		GetAllTexts();
		float localY = beginPosition.y;
		// The offset is subtracted before each row is placed, so even the first row sits one step
		// below beginPosition.y. With y at 0 and the default spacing, a title row and then a plain
		// row land at -92 and -156.
		for (int i = 0; i < textList.Count; i ++) {
			GameObject row = (GameObject) Instantiate(rowSample);
			row.name = "txt_credits_row_" + i;
			row.transform.SetParent(allRows.transform, false);
			string txt = textList[i];
			Text thisText = row.GetComponent<Text>();
			// A "[Title]" marker anywhere in the string selects the title colour, size and
			// spacing, and the marker is removed from the displayed text.
			if (txt.Contains ("[Title]")) {
				txt = txt.Replace ("[Title]", string.Empty);
				thisText.color = titleColor;
				thisText.fontSize = titleSize;
				localY -= titleDeltaY;
			} else {
				thisText.color = Color;
				thisText.fontSize = Size;
				localY -= deltaY;
			}
			row.transform.localPosition = new Vector3(beginPosition.x, localY, 0);
			thisText.text = txt;
		}
		// The scroll limit is the stack's depth plus half the screen height plus 50. For a last
		// row at -156 on a 1080-pixel screen this is 156 + 540 + 50 = 746.
		maxHeight = Mathf.Abs(localY) + Screen.height/2 + maxCountRows;
		rowSample.SetActive(false);
	}

	void GetAllTexts() {
		// Keys are numbered from 1, and reading stops at the first empty string, so a gap ends the
		// list.
		for (int i = 0; i < maxCountRows; i++) {
			string thisRow = allTexts.GetRowText("str_credits_row_" + (i + 1));
			if (thisRow != string.Empty) textList.Add(thisRow);
			else break;
		}
	}

	float maxHeight;
	/// <summary>
	/// Перемещает тексты к верху
	/// </summary>
	void ChangePositionTexts() {
		// At speedAnim 100 and a 0.02 s frame, the container rises 20 units. Once it passes
		// maxHeight it jumps to minus half the screen height and scrolls again.
		float newY = allRows.transform.localPosition.y + speedAnim * Time.deltaTime * 10;
		if (newY >= maxHeight) {
			newY = -Screen.height/2;
		}
		allRows.transform.localPosition = new Vector3(allRows.transform.localPosition.x, newY, allRows.transform.localPosition.z);
	}

	/// <summary>
	/// Уменьшение альфы при скрытии диалога
	/// </summary>
	void AnimHideAlp() {
		for (int i = 0; i < textList.Count; i ++) {
			// Rows are found by the names given in Init, so renaming them there breaks this lookup
			// and the one in SetDefaultTexts.
			Text thisCol = GameObject.Find("txt_credits_row_" + i).GetComponent<Text>();
			thisCol.color -= deltaAlp;
		}
	}

	/// <summary>
	/// Возврат изначальных позиций текста и прозрачности
	/// </summary>
	void SetDefaultTexts() {
		allRows.transform.localPosition = new Vector3(allRows.transform.localPosition.x, -Screen.height / 2f, allRows.transform.localPosition.z);
		for (int i = 0; i < textList.Count; i ++) {
			Text thisCol = GameObject.Find("txt_credits_row_" + i).GetComponent<Text>();
			Color alp = thisCol.color;
			alp.a = 1;
			GameObject.Find("txt_credits_row_" + i).GetComponent<Text>().color = alp;
		}
	}

	void Activate(bool active) {
		objActive.SetActive(active);
		isShown = active;
	}
}
