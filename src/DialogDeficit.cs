/*
 * Offers two ways to cover missing gold keys: buying the first bank package or earning a reward
 * through ads. The amounts for both come from the logic parameters at Start. Show displays the
 * missing amount, moves the shared gold key panel under this dialog and registers Hide with the
 * dialog queue. HideEnd returns the panel to its stored parent. The optional callback given to
 * Show is passed on to the bank or ads call, which is how the caller learns that the shortfall was
 * covered.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Диалог Не хватает Gold Key
/// </summary>
public class DialogDeficit : MonoBehaviour {

	const string firstPackageName = "bank_package_1";
	GameObject objActive;
	Animator mainAnimator;
	GameObject pnlGoldKey;
	DialogBank dlgBank;
	DialogInfo dlgInfo;
	Transform ParentPnlGoldKey;
	ModelLogic modelLogic;
	ModelConnection modelConnection;
	RewardsAds modelAds;
	QueueController queueController;

	int buyCount;
	int earnCount;

	Text txtGoldkeyDiff;
	Text txtGoldkeyBuy;
	Text txtGoldkeyEarn;

	System.Action funcSuccesClose;

	bool isShown;

	void Start() {
		mainAnimator = gameObject.GetComponent<Animator>();
		pnlGoldKey = GameObject.Find("int_panel_goldkey");
		dlgBank = GameObject.Find("dlg_bank").GetComponent<DialogBank>();
		dlgInfo = GameObject.Find("dlg_info").GetComponent<DialogInfo>();
		modelLogic = GameObject.Find("model_logic").GetComponent<ModelLogic>();
		modelAds = GameObject.Find("model_ads").GetComponent<RewardsAds>();
		modelConnection = GameObject.Find("model_connection").GetComponent<ModelConnection>();
		queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
		txtGoldkeyDiff = GameObject.Find("txt_deficit_dialog_goldkey").GetComponent<Text>();
		txtGoldkeyBuy = GameObject.Find("txt_deficit_buy_goldkey").GetComponent<Text>();
		txtGoldkeyEarn = GameObject.Find("txt_deficit_earn_goldkey").GetComponent<Text>();
		// Init runs before objActive is looked up. It uses only the logic model and the text
		// labels found above.
		Init();
		gameObject.GetComponent<RectTransform>().localPosition = new Vector2 (gameObject.GetComponent<RectTransform>().localPosition.x, 0);
		objActive = GameObject.Find(this.name + "_active");
		Activate(false);
	}

	/// <summary>
	/// Init
	/// </summary>
	public void Init() {
		modelLogic.GetParameter("common", "one_earn_count", out earnCount);
		modelLogic.GetParameter(firstPackageName, "count", out buyCount);

		txtGoldkeyEarn.text = earnCount.ToString();
		txtGoldkeyBuy.text = buyCount.ToString();
	}

	/// <summary>
	/// Вызывается с аниматора на показ
	/// </summary>
	/// <param name="goldkeys_diff">Не хватающее количество goldkey</param>
	public void Show(int goldkeys_diff, System.Action func_succes_close = null) {
		if (!isShown) {
			Activate(true);
			queueController.AddDialog(gameObject, Hide);
			txtGoldkeyDiff.text = goldkeys_diff.ToString();
			// The parent is saved before the panel is moved so that HideEnd can put it back where
			// it came from.
			ParentPnlGoldKey = pnlGoldKey.transform.parent;
			pnlGoldKey.transform.SetParent(this.gameObject.transform, false);
			funcSuccesClose = func_succes_close;

			mainAnimator.SetBool("show", true);
		}
	}

	/// <summary>
	/// Вызывается с аниматора на скрытие
	/// </summary>
	public void Hide() {
		mainAnimator.SetBool("show", false);
		queueController.RemoveCurrentDialog();
	}

	/// <summary>
	/// Вызывается с аниматора после скрытия
	/// </summary>
	public void HideEnd() {
		pnlGoldKey.transform.SetParent(ParentPnlGoldKey, false);
		Activate(false);
	}

	/// <summary>
	/// OnClick по кнопке Buy
	/// </summary>
	public void Buy() {
		// Without a network connection neither action runs, and the dialog stays open behind an
		// info message.
		if (modelConnection.IsNetworkAvailable()) {
			// This dialog is hidden first, then the bank opens a purchase with the same package
			// name and count shown on the button.
			Hide();
			dlgBank.ClkPack(firstPackageName, buyCount, funcSuccesClose);
		} else {
			dlgInfo.Show("str_info_internet_disconnect");
		}
	}

	/// <summary>
	/// OnClick по кнопке Earn
	/// </summary>
	public void Earn() {
		if (modelConnection.IsNetworkAvailable()) {
			// Here the ad reward is requested before this dialog is hidden.
			modelAds.Earn(earnCount, null, funcSuccesClose);
			Hide();
		} else {
			dlgInfo.Show("str_info_internet_disconnect");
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
