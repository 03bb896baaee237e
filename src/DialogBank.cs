/*
 * Runs the bank dialog: at start it builds three package buttons, then sells gold-key packages and
 * an ad-removal package through Purchaser, offers a rewarded-ad earn, and restores purchases. Each
 * purchase click checks the network and shows a waiting DialogInfo whose callback starts the
 * purchase. The product id, key amount and optional success callback wait in fields that the later
 * success handler reads, so only one pending purchase is tracked at a time. Show borrows the
 * shared gold-key panel by reparenting it under this dialog, and HideEnd returns it; Hide only
 * starts the closing animation and pops the dialog queue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogBank : MonoBehaviour {
    /// <summary>
    /// Package numbers run from 1 to packageCount; the last one is the ad-removal product, and
    /// every earlier one grants keys.
    /// </summary>
    const int packageCount = 3;
    public Text txtEarnCount;
    public Transform trEarn;
    public GameObject objPackage3;
    public GameObject objBtnRestore;
    /// <summary>
    /// currentId, currentKeysAdd and funcSucces hold the pending purchase between the click and its
    /// success handler; a second click overwrites them.
    /// </summary>
    string currentId = string.Empty;
    GameObject objActive;
    Animator mainAnimator;
    GameObject pnlGoldKey;
    DialogInfo dlgInfo;
    QueueController queueController;
    Transform parentPnlGoldKey;
    ModelLogic modelLogic;
    ModelGoldkey modelGoldkey;
    Purchaser modelPurchasing;
    RewardsAds modelAds;
    ModelConnection modelConnection;
    ModelAnalytics modelAnalytics;
    bool isShown;
    /// <summary>
    /// Keys per rewarded ad, read from the "common" config in Init and shown in txtEarnCount.
    /// </summary>
    int oneEarnCount;
    int currentKeysAdd = 0;
    System.Action funcSucces;
    #region UNITY
    // Use this for initialization
    void Start() {
        mainAnimator = gameObject.GetComponent<Animator>();
        pnlGoldKey = GameObject.Find("int_panel_goldkey");
        queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
        dlgInfo = GameObject.Find("dlg_info").GetComponent<DialogInfo>();
        modelLogic = GameObject.Find("model_logic").GetComponent<ModelLogic>();
        modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
        modelPurchasing = GameObject.Find("model_purchasing").GetComponent<Purchaser>();
        modelAds = GameObject.Find("model_ads").GetComponent<RewardsAds>();
        modelConnection = GameObject.Find("model_connection").GetComponent<ModelConnection>();
        modelAnalytics = GameObject.Find("model_analytics").GetComponent<ModelAnalytics>();
        // Init reads config and prices through the models found above, so it has to run after
        // those lookups.
        Init();
        gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 0);
        // The visible part is a separate object found by name: for an object named X, it looks up
        // X_active, which starts hidden.
        objActive = GameObject.Find(gameObject.name + "_active");
        Activate(false);
    }
    #endregion

    void Init() {
        for (int i = 1; i <= packageCount; i++) {
            // Copied inside each iteration because the lambdas below capture it; capturing i
            // directly would make every button see the value it has after the loop (4).
            int copyI = i;
            if (i == packageCount) {
                var btn = GameObject.Find("btn_bank_package_" + copyI);
                btn.GetComponent<Button>().onClick.AddListener(() => ClkPackRemoveAds("bank_package_" + copyI));
            } else {
                int count = 0;
                // The key amount is read once from config and captured into the click handler.
                modelLogic.GetParameter("bank_package_" + copyI, "count", out count);
                var txtCount = GameObject.Find("txt_bank_package_" + copyI + "_goldkey").GetComponent<Text>();
                txtCount.text = count.ToString();
                var btn = GameObject.Find("btn_bank_package_" + copyI);
                btn.GetComponent<Button>().onClick.AddListener(() => ClkPack("bank_package_" + copyI, count));
            }
            var txtPrice = GameObject.Find("txt_bank_package_" + copyI + "_price").GetComponent<Text>();
            // The price text is whatever Purchaser returns for the product id when Init runs.
            txtPrice.text = modelPurchasing.TryGetPriceById("bank_package_" + copyI);
            DebugLog("price = " + txtPrice.text);
        }
        // Hides the ad-removal package at once if ads were already removed.
        TryDisablePackage3();
        objBtnRestore.SetActive(false);
        modelLogic.GetParameter("common", "one_earn_count", out oneEarnCount);
        txtEarnCount.text = oneEarnCount.ToString();
    }
	
    public void Show() {
        if (!isShown) {
            Activate(true);
            // Registers Hide as the close callback the queue controller uses.
            queueController.AddDialog(gameObject, Hide);
            // Remembers the panel's current parent so HideEnd can put it back; the isShown guard
            // stops a second Show from replacing it with this dialog.
            parentPnlGoldKey = pnlGoldKey.transform.parent;
            pnlGoldKey.transform.SetParent(gameObject.transform, false);
            mainAnimator.SetBool("show", true);
            // The banner is shown only in the "level" scene, and HideEnd hides it under the same
            // check.
            if (SceneManager.GetActiveScene().name == "level") {
                modelAds.ShowBanner();
            }
        }
    }

    public void Hide() {
        mainAnimator.SetBool("show", false);
        queueController.RemoveCurrentDialog();
    }

    public void HideEnd() {
        pnlGoldKey.transform.SetParent(parentPnlGoldKey, false);
        Activate(false);
        if (SceneManager.GetActiveScene().name == "level") {
            modelAds.HideBanner();
        }
    }

    public void TryDisablePackage3() {
        if (modelAds.IsRemoveInterstitialAndBanner()) {
            objPackage3.SetActive(false);
            // With package 3 gone, the earn block moves to x = 0 and keeps its y and z.
            trEarn.localPosition = new Vector3(0, trEarn.localPosition.y, trEarn.localPosition.z);
        }
    }

    public void ClkPack(string id, int count_key_add, System.Action func_succes = null) {
        if (modelConnection.IsNetworkAvailable()) {
            // Hands TryBuy to DialogInfo as the callback of the waiting message; TryBuy reads the
            // id stored below.
            dlgInfo.Show("str_info_purchasing_wait", true, TryBuy);
            currentKeysAdd = count_key_add;
            currentId = id;
            funcSucces = func_succes;
        } else {
            dlgInfo.Show("str_info_internet_disconnect", false, null);
        }
    }

    void TryBuy() {
        modelPurchasing.BuyMethod(currentId, FuncBuySucces, FuncBuyFail);
    }

    void FuncBuySucces() {
        // Keys are added only in the callback passed to dlgInfo.Hide, after the waiting message is
        // told to close.
        dlgInfo.Hide(FuncAddGoldKeys);
    }

    void FuncBuyFail() {
        dlgInfo.Hide();
    }

    void FuncAddGoldKeys() {
        // ChangeCount returns the new total, which the panel displays; for example, 40 keys plus a
        // 25-key package shows 65.
        int new_count = modelGoldkey.ChangeCount(currentKeysAdd);
        pnlGoldKey.GetComponent<PanelGoldkey>().UpdateCount(new_count);
        if (funcSucces != null) {
            funcSucces();
        }
        modelAnalytics.SendEvent("Add gold keys", "Bank", currentKeysAdd.ToString());
        AudioSource source_add_keys = GameObject.Find("aud_get_key").GetComponent<AudioSource>();
        source_add_keys.Play();
    }

    public void ClkPackRemoveAds(string id) {
        if (modelConnection.IsNetworkAvailable()) {
            dlgInfo.Show("str_info_purchasing_wait", true, TryBuyRemoveAds);
            // Only the id is stored here; currentKeysAdd and funcSucces keep whatever the last key
            // purchase left in them.
            currentId = id;
        } else {
            dlgInfo.Show("str_info_internet_disconnect", false, null);
        }
    }

    void TryBuyRemoveAds() {
        modelPurchasing.BuyMethod(currentId, FuncBuySuccesRemoveAds, FuncBuyFail);
    }

    void FuncBuySuccesRemoveAds() {
        dlgInfo.Hide(FuncRemoveAdsBunner);
    }

    void FuncRemoveAdsBunner() {
        // Turns ads off in RewardsAds, so TryDisablePackage3 then sees the new state and hides
        // this package.
        modelAds.RemoveInterstitialAndBanner();
        TryDisablePackage3();
        AudioSource source_add_keys = GameObject.Find("aud_get_key").GetComponent<AudioSource>();
        source_add_keys.Play();
    }

    public void Earn() {
        if (modelConnection.IsNetworkAvailable()) {
            // Requests a rewarded ad worth oneEarnCount keys and passes no callbacks.
            modelAds.Earn(oneEarnCount, null, null);
        } else {
            dlgInfo.Show("str_info_internet_disconnect", false, null);
        }
    }

    public void ClkRestore() {
        if (modelConnection.IsNetworkAvailable()) {
            // RestoreProduct is the waiting message's callback; on success package 3 is rechecked,
            // and on failure the wait message closes and a restore-failed message follows.
            dlgInfo.Show("str_bank_restore_products_process", true, RestoreProduct);
        } else {
            dlgInfo.Show("str_info_internet_disconnect", false, null);
        }
    }

    void RestoreProduct() {
        modelPurchasing.RestorePurchases(FuncRestoreProductSucces, FuncRestoreProductFail);
    }

    void FuncRestoreProductSucces() {
        TryDisablePackage3();
        dlgInfo.Hide();
    }

    void FuncRestoreProductFail() {
        dlgInfo.Hide(ShowInfoFailRestore);
    }

    void ShowInfoFailRestore() {
        dlgInfo.Show("str_bank_restore_fail", false, null);
    }

    /// <summary>
    /// isShown mirrors the active object's state and is the guard that Show checks.
    /// </summary>
    void Activate(bool active) {
        objActive.SetActive(active);
        isShown = active;
    }
    public void DebugLog(string message) {
    }
}
