/*
 * Handles unlocking a world from the menu. Show reads that world's gold key and star prices from
 * the logic parameters and shows the player's totals against each. It also borrows the shared gold
 * key panel and looks up a store price for fast unlocking. TryOpenWorld checks stars first, then
 * keys, and sends any shortfall to the info or deficit dialog. A successful unlock, paid with keys
 * or bought in the store, goes through OpenWorld, which marks the world unlocked and hides the
 * dialog. HideEnd then returns the panel and asks the menu to play the unlock animation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Диалог разблокировка мира
/// </summary>
public class DialogOpening : MonoBehaviour {

	public Text txtGoldkeyCount;
	public Text txtStarsCount;
    public Text txtFastUnlockPrice;
	GameObject objActive;
	Animator mainAnimator;
	GameObject pnlGoldKey;
	DialogDeficit dlgDeficit;
	DialogInfo dlgInfo;
    ModelLevel modelLevel;
	ModelLogic modelLogic;
	ModelGoldkey modelGoldkey;
	ModelAnalytics modelAnalytics;
	ModelConnection modelConnection;
	Menu objMenu;
	QueueController queueController;
    Purchaser modelPurchasing;
	
	Transform ParentPnlGoldKey;
	int currentWorld;
	int priceUnlock;
	int priceStarsUnlock;
	int allStarsPlayer;
	bool needShowUnlocking;
	bool isShown;
    string currentId = string.Empty;

	void Start() {
		mainAnimator = gameObject.GetComponent<Animator>();
		pnlGoldKey = GameObject.Find("int_panel_goldkey");
		dlgDeficit = GameObject.Find("dlg_deficit").GetComponent<DialogDeficit>();
		dlgInfo = GameObject.Find("dlg_info").GetComponent<DialogInfo>();
		objMenu = GameObject.Find("obj_common").GetComponent<Menu>();
		queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
        modelLevel = GameObject.Find("model_level").GetComponent<ModelLevel>();
		modelLogic = GameObject.Find("model_logic").GetComponent<ModelLogic>();
		modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
		modelAnalytics = GameObject.Find("model_analytics").GetComponent<ModelAnalytics>();
		modelConnection = GameObject.Find("model_connection").GetComponent<ModelConnection>();
        modelPurchasing = GameObject.Find("model_purchasing").GetComponent<Purchaser>();

		// Stored once at Start and not refreshed anywhere in this class.
		allStarsPlayer = objMenu.GetAllStarsPlayer();
		gameObject.GetComponent<RectTransform>().localPosition = new Vector2 (gameObject.GetComponent<RectTransform>().localPosition.x, 0);
		objActive = GameObject.Find(this.name + "_active");
		Activate(false);
	}

	/// <summary>
	/// Вызывается с аниматора на показ
	/// </summary>
	/// <param name="number_world">Номер мира</param>
	public void Show(int number_world) {
		if (!isShown) {
			Activate(true);
			queueController.AddDialog(gameObject, Hide);
			currentWorld = number_world;

			int unlockPrice = 0;
			int starsUnlockPrice = 0;
			// Prices come from a section named "world" plus the number, for example "world3".
			modelLogic.GetParameter("world" + currentWorld, "price_unlock", out unlockPrice);
			modelLogic.GetParameter("world" + currentWorld, "price_stars_unlock", out starsUnlockPrice);
			priceUnlock = unlockPrice;
			priceStarsUnlock = starsUnlockPrice;

			txtGoldkeyCount.text = modelGoldkey.GetCount() + "/" + unlockPrice;
			txtStarsCount.text = allStarsPlayer + "/" + starsUnlockPrice;
			ParentPnlGoldKey = pnlGoldKey.transform.parent;
			pnlGoldKey.transform.SetParent(this.gameObject.transform, false);

            // The price list is refreshed before the label is fetched for the product
            // "unlock_world_" plus the world number.
            modelPurchasing.UpdatePriceList();
            txtFastUnlockPrice.text = modelPurchasing.TryGetPriceById("unlock_world_" + currentWorld);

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
		Activate(false);
		pnlGoldKey.transform.SetParent(ParentPnlGoldKey, false);
        if (needShowUnlocking) {
            needShowUnlocking = false;
			GameObject.Find("obj_common").GetComponent<Menu>().UnlockWorldAnim(currentWorld);
		}
	}
	
	/// <summary>
	/// OnClick по кнопке Unlock
	/// </summary>
	public void TryOpenWorld() {
		int goldkeyCount = modelGoldkey.GetCount();
		// Stars are checked before keys, so a player short of both sees only the star message.
		if (allStarsPlayer < priceStarsUnlock) {
			dlgInfo.Show("str_info_deficit_stars");
		}
		else if (goldkeyCount < priceUnlock) {
			// With a price of 10 and 7 keys, the deficit dialog asks for 3. If that dialog reports
			// success, UpdateGoldkey refreshes the key label.
			int diff = priceUnlock - goldkeyCount;
			dlgDeficit.Show(diff, UpdateGoldkey);
		}
		else {
			goldkeyCount = modelGoldkey.ChangeCount(-priceUnlock);
			pnlGoldKey.GetComponent<PanelGoldkey>().UpdateCount(goldkeyCount);
			OpenWorld();
		}
	}

	// Открытие раздела
	void OpenWorld() {
		modelLevel.UpdateValue("world" + currentWorld, "world_unlock", true);
		// Read in HideEnd, so the unlock animation plays only after the hide animation finishes.
		needShowUnlocking = true;
		modelAnalytics.SendEvent("Expend gold keys", "Open New Section", priceUnlock.ToString ());
		Hide();
	}

	/// <summary>
	/// OnClick по кнопке Fast unlock
	/// </summary>
	public void TryFastUnlockWorld() {
        if (modelConnection.IsNetworkAvailable()) {
            // The info dialog opens without a close button and only stores TryBuy for its ShowEnd.
            // The id assigned on the next line is therefore set before TryBuy runs.
            dlgInfo.Show("str_info_purchasing_wait", true, TryBuy);
            currentId = "unlock_world_" + currentWorld;
        }
        else {
            dlgInfo.Show("str_info_internet_disconnect");
        }
	}

    private void TryBuy() {
        modelPurchasing.BuyMethod(currentId, FuncBuySucces, FuncBuyFail);
    }

    private void FuncBuySucces() {
        // Hiding with OpenWorld as the callback takes the info dialog off the queue. The world is
        // unlocked only after the info dialog has finished hiding.
        dlgInfo.Hide(OpenWorld);
    }

    private void FuncBuyFail() {
        // Hides the info dialog with no callback, so the world stays locked.
        dlgInfo.Hide();
    }

	/// <summary>
	/// Включение объекта диалога
	/// </summary>
	/// <param name="active">Включен или выключен</param>
	void Activate(bool active) {
		objActive.SetActive(active);
		isShown = active;
	}

	/// <summary>
	/// Обновление взятого ключа
	/// </summary>
	void UpdateGoldkey() {
		// Shows the current key count against the unlock price, for example "7/10".
		txtGoldkeyCount.text = modelGoldkey.GetCount() + "/" + priceUnlock;
	}
}
