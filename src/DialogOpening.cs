using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// –î–∏–∞–ª–æ–≥ —Ä–∞–∑–±–ª–æ–∫–∏—Ä–æ–≤–∫–∞ –º–∏—Ä–∞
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

		// The star total is assigned only here, at Start, and is not refreshed on later Show
		// calls.
		allStarsPlayer = objMenu.GetAllStarsPlayer();
		gameObject.GetComponent<RectTransform>().localPosition = new Vector2 (gameObject.GetComponent<RectTransform>().localPosition.x, 0);
		objActive = GameObject.Find(this.name + "_active");
		Activate(false);
	}

	/// <summary>
	/// –í—ã–∑—ã–≤–∞–µ—Ç—Å—è —Å –∞–Ω–∏–º–∞—Ç–æ—Ä–∞ –Ω–∞ –ø–æ–∫–∞–∑
	/// </summary>
	/// <param name="number_world">–ù–æ–º–µ—Ä –º–∏—Ä–∞</param>
	public void Show(int number_world) {
		if (!isShown) {
			Activate(true);
			queueController.AddDialog(gameObject, Hide);
			currentWorld = number_world;

			int unlockPrice = 0;
			int starsUnlockPrice = 0;
			modelLogic.GetParameter("world" + currentWorld, "price_unlock", out unlockPrice);
			modelLogic.GetParameter("world" + currentWorld, "price_stars_unlock", out starsUnlockPrice);
			priceUnlock = unlockPrice;
			priceStarsUnlock = starsUnlockPrice;

			// Shows held versus required counts, as in 3/10.
			txtGoldkeyCount.text = modelGoldkey.GetCount() + "/" + unlockPrice;
			txtStarsCount.text = allStarsPlayer + "/" + starsUnlockPrice;
			ParentPnlGoldKey = pnlGoldKey.transform.parent;
			pnlGoldKey.transform.SetParent(this.gameObject.transform, false);

            // Store prices are refreshed before reading the label for the unlock_world_N product.
            modelPurchasing.UpdatePriceList();
            txtFastUnlockPrice.text = modelPurchasing.TryGetPriceById("unlock_world_" + currentWorld);

            mainAnimator.SetBool("show", true);
		}
	}

	/// <summary>
	/// –í—ã–∑—ã–≤–∞–µ—Ç—Å—è —Å –∞–Ω–∏–º–∞—Ç–æ—Ä–∞ –Ω–∞ —Å–∫—Ä—ã—Ç–∏–µ
	/// </summary>
	public void Hide() {
		mainAnimator.SetBool("show", false);
		queueController.RemoveCurrentDialog();
	}

	/// <summary>
	/// –í—ã–∑—ã–≤–∞–µ—Ç—Å—è —Å –∞–Ω–∏–º–∞—Ç–æ—Ä–∞ –ø–æ—Å–ª–µ —Å–∫—Ä—ã—Ç–∏—è
	/// </summary>
	public void HideEnd() {
		Activate(false);
		pnlGoldKey.transform.SetParent(ParentPnlGoldKey, false);
        // The unlock animation waits until this dialog has fully hidden. The flag is set by
        // OpenWorld.
        if (needShowUnlocking) {
            needShowUnlocking = false;
			GameObject.Find("obj_common").GetComponent<Menu>().UnlockWorldAnim(currentWorld);
		}
	}
	
	/// <summary>
	/// OnClick –ø–æ –∫–Ω–æ–ø–∫–µ Unlock
	/// </summary>
	public void TryOpenWorld() {
		int goldkeyCount = modelGoldkey.GetCount();
		// Stars are checked first and are never spent; only keys are deducted.
		if (allStarsPlayer < priceStarsUnlock) {
			dlgInfo.Show("str_info_deficit_stars");
		}
		else if (goldkeyCount < priceUnlock) {
			int diff = priceUnlock - goldkeyCount;
			// UpdateGoldkey refreshes the key label after keys are bought or earned through the
			// deficit dialog.
			dlgDeficit.Show(diff, UpdateGoldkey);
		}
		else {
			goldkeyCount = modelGoldkey.ChangeCount(-priceUnlock);
			pnlGoldKey.GetComponent<PanelGoldkey>().UpdateCount(goldkeyCount);
			OpenWorld();
		}
	}

	// –û—Ç–∫—Ä—ã—Ç–∏–µ —Ä–∞–∑–¥–µ–ª–∞
	void OpenWorld() {
		modelLevel.UpdateValue("world" + currentWorld, "world_unlock", true);
		needShowUnlocking = true;
		modelAnalytics.SendEvent("Expend gold keys", "Open New Section", priceUnlock.ToString ());
		Hide();
	}

	/// <summary>
	/// OnClick –ø–æ –∫–Ω–æ–ø–∫–µ Fast unlock
	/// </summary>
	public void TryFastUnlockWorld() {
        if (modelConnection.IsNetworkAvailable()) {
            // The waiting message has no close button, and the purchase starts from its ShowEnd
            // through TryBuy. currentId is set right after this call, before the animator reaches
            // ShowEnd.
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
        // OpenWorld runs only after the info dialog has hidden, and OpenWorld then hides this
        // dialog as well.
        dlgInfo.Hide(OpenWorld);
    }

    private void FuncBuyFail() {
        dlgInfo.Hide();
    }

	/// <summary>
	/// –í–∫–ª—é—á–µ–Ω–∏–µ –æ–±—ä–µ–∫—Ç–∞ –¥–∏–∞–ª–æ–≥–∞
	/// </summary>
	/// <param name="active">–í–∫–ª—é—á–µ–Ω –∏–ª–∏ –≤—ã–∫–ª—é—á–µ–Ω</param>
	void Activate(bool active) {
		objActive.SetActive(active);
		isShown = active;
	}

	/// <summary>
	/// –û–±–Ω–æ–≤–ª–µ–Ω–∏–µ –≤–∑—è—Ç–æ–≥–æ –∫–ª—é—á–∞
	/// </summary>
	void UpdateGoldkey() {
		txtGoldkeyCount.text = modelGoldkey.GetCount() + "/" + priceUnlock;
	}
}
