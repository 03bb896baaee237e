/*
 * Runs a shop dialog with two tabs of horizontally scrolling slots, one for skins and one for
 * effects, bought with gold keys and equipped one at a time. Init builds one slot per skin and per
 * effect from sample objects and shows either a buy or an equip button according to the unlocked
 * flags. It also moves an equipped marker into the slot of the current item. Buying spends keys
 * through ModelGoldkey, or opens the deficit dialog with the shortfall. Equipping moves the
 * marker, applies and saves the choice through ChangeSkin and sends an analytics event. Show
 * scrolls both lists to the equipped items and borrows the gold-key panel until HideEnd returns
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class DialogSkins : MonoBehaviour
{
    /// <summary>
    /// Slot i sits at x = 135 + 270*i and y = -192. The content width grows by 270 for each slot
    /// beyond three, so 5 skins give a width of 540.
    /// </summary>
    const float beginX = 135f;
    const float beginY = -192f;
    const float deltaX = 270f;
    const float countSkinsInScreen = 3f;

    /// <summary>
    /// The same layout values for the effects list.
    /// </summary>
    const float beginFxX = 135f;
    const float beginFxY = -192f;
    const float deltaFxX = 270f;
    const float countSkinsInScreenFx = 3f;

    public GameObject objActive;
    public Transform trTabsActive;
    public Transform trTabsNotActive;
    public List<GameObject> allTabs;
    public List<GameObject> allButtonTabs;

    public GameObject objSlotSample;
    public GameObject objEquiped;
    public Transform trContent;

    public GameObject objSlotSampleFx;
    public GameObject objEquipedFx;
    public Transform trContentFx;

    public RectTransform recViewFx;

    public void DebugTrace(string message)
    {
    }

    GameXmlParser allTexts;
    ModelGoldkey modelGoldkey;
    ChangeSkin modelChangeSkin;
    DialogDeficit dlgDeficit;
    ModelAnalytics modelAnalytics;
    QueueController queueController;

    Animator mainAnimator;
    bool isShown;
    /// <summary>
    /// Tint for the buttons of inactive tabs. The active tab's button is white.
    /// </summary>
    Color colorNotActive = new Color(0.5f, 0.5f, 0.7f, 1f);

    GameObject pnlGoldKey;
    Transform parentPnlGoldKey;

    /// <summary>
    /// Indices of the slots currently holding the equipped markers. They start at 0 and are updated
    /// by SetCurrentEquip and SetCurrentEquipFx.
    /// </summary>
    int CurIndex;
    int CurIndexFx;
    string[] allSkinsName;

    void Start()
    {
        pnlGoldKey = GameObject.Find("int_panel_goldkey");
        modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
        modelChangeSkin = GameObject.Find("obj_global").GetComponent<ChangeSkin>();
        dlgDeficit = GameObject.Find("dlg_deficit").GetComponent<DialogDeficit>();
        allTexts = GameObject.Find("obj_common").GetComponent<GameXmlParser>();
        modelAnalytics = GameObject.Find("model_analytics").GetComponent<ModelAnalytics>();
        queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
        allSkinsName = modelChangeSkin.GetAllSkinsName();

        mainAnimator = gameObject.GetComponent<Animator>();
        gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 0);

        Init();
        Activate(false);
    }

    void Init()
    {
        var rtrContent = trContent.gameObject.GetComponent<RectTransform>();
        // With fewer than three skins this product is negative.
        var sizeDeltaX = deltaX * (allSkinsName.Length - countSkinsInScreen);
        
        rtrContent.sizeDelta = new Vector2(sizeDeltaX, trContent.gameObject.GetComponent<RectTransform>().sizeDelta.y);

        var allFx = modelChangeSkin.GetFxList();

        var rtrContentFx = trContentFx.gameObject.GetComponent<RectTransform>();
        var sizeDeltaXFx = deltaFxX * (allFx.Count - countSkinsInScreenFx);

        rtrContentFx.sizeDelta = new Vector2(sizeDeltaXFx, trContentFx.gameObject.GetComponent<RectTransform>().sizeDelta.y);

        var curSkinName = modelChangeSkin.GetCurSkinName();
        var allUnlock = modelChangeSkin.GetAllUnlocked();

        for (int i = 0; i < allSkinsName.Length; i++)
        {
            var objNewSlot = Instantiate(objSlotSample);
            objNewSlot.name = "skin_slot_" + i;
            objNewSlot.transform.SetParent(trContent, false);
            objNewSlot.transform.localPosition = new Vector2(beginX + deltaX * i, beginY);

            // The model's current skin is switched to each skin in turn around SetImageIcon, then
            // restored to the saved curSkinName after both loops.
            modelChangeSkin.SetCurrentSkin(allSkinsName[i]);
            modelChangeSkin.SetImageIcon(i, objNewSlot.transform.Find("spr_skin_icon").gameObject);

            // Per-iteration copies are captured by the click listeners, so each button acts on its
            // own slot rather than the shared loop variable.
            var number = i + 1;
            var index_slot = i;
            objNewSlot.transform.Find("txt_slot_number").gameObject.GetComponent<Text>().text = number.ToString();

            // Description keys use the 1-based slot number.
            var description = allTexts.GetRowText("str_skin_description_" + number);
            objNewSlot.transform.Find("txt_slot_description").gameObject.GetComponent<Text>().text = description;

            var objBuyButton = objNewSlot.transform.Find("btn_slot_buy").gameObject;
            objBuyButton.GetComponent<Button>().onClick.AddListener(() => { TryBuySkin(index_slot); });

            var name_skin = allSkinsName[i];
            var objEquipButton = objNewSlot.transform.Find("btn_slot_equip").gameObject;
            objEquipButton.GetComponent<Button>().onClick.AddListener(() => { Equip(index_slot, name_skin); });

            var objPriceText = objNewSlot.transform.Find("btn_slot_buy/txt_slot_reward_count").gameObject;
            Text txtPrice = objPriceText.GetComponent<Text>();
            int price = modelChangeSkin.GetPrice(i);
            txtPrice.text = price.ToString();

            // An unlocked slot keeps only the equip button, and a locked slot keeps only the buy
            // button.
            if (allUnlock[i])
            {
                objBuyButton.SetActive(false);
            }
            else
            {
                objEquipButton.SetActive(false);
            }

            // Moves the marker into the current skin's slot and hides that slot's equip button.
            if (allSkinsName[i] == curSkinName)
            {
                SetCurrentEquip(i);
            }
        }

        allFx = modelChangeSkin.GetFxList();
        var curFxIndex = modelChangeSkin.GetCurFxIndex();
        var allUnlockFx = modelChangeSkin.GetAllUnlockedFx();

        for (int i = 0; i < allFx.Count; i++)
        {
            var objNewSlot = Instantiate(objSlotSampleFx);
            objNewSlot.name = "skin_slot_fx_" + i;
            objNewSlot.transform.SetParent(trContentFx, false);
            objNewSlot.transform.localPosition = new Vector2(beginFxX + deltaFxX * i, beginFxY);

            var number = i + 1;
            var index_slot = i;
            objNewSlot.transform.Find("txt_slot_number").gameObject.GetComponent<Text>().text = number.ToString();

            objNewSlot.transform.Find("spr_skin_icon").gameObject.GetComponent<Image>().sprite = Sprite.Create(allFx[i] as Texture2D, new Rect(0, 0, 7, 7), new Vector2(0.5f, 0.5f));

            var objBuyButton = objNewSlot.transform.Find("btn_slot_buy").gameObject;
            objBuyButton.GetComponent<Button>().onClick.AddListener(() => { TryBuyFx(index_slot); });

            var objEquipButton = objNewSlot.transform.Find("btn_slot_equip").gameObject;
            objEquipButton.GetComponent<Button>().onClick.AddListener(() => { EquipFx(index_slot); });

            var objPriceText = objNewSlot.transform.Find("btn_slot_buy/txt_slot_reward_count").gameObject;
            objPriceText.GetComponent<Text>().text = modelChangeSkin.GetPriceFx(i).ToString();

            if (allUnlockFx[i])
            {
                objBuyButton.SetActive(false);
            }
            else
            {
                objEquipButton.SetActive(false);
            }

            // The current effect is matched by index, whereas skins are matched by name.
            if (i == curFxIndex)
            {
                SetCurrentEquipFx(i);
            }
        }

        // Stretches the effects view to fill its parent.
        recViewFx.anchorMin = new Vector2(0, 0);
        recViewFx.anchorMax = new Vector2(1, 1);

        // The first tab starts out active.
        SetActiveTab(0);

        modelChangeSkin.SetCurrentSkin(curSkinName);

        // Only the slot samples are destroyed. The equipped markers are kept and reparented
        // between slots.
        Destroy(objSlotSample);
        Destroy(objSlotSampleFx);
    }

    /// <summary>
    /// With 100 keys and a price of 150, the deficit dialog opens with 50. Otherwise
    /// ChangeCount(-price) returns the new total, which the panel displays, the slot switches from
    /// buy to equip, the unlock is saved and the spend is reported.
    /// </summary>
    void TryBuySkin(int index_skin)
    {
        int curCount = modelGoldkey.GetCount();
        int price = modelChangeSkin.GetPrice(index_skin);
        if (curCount < price)
        {
            int delta = price - curCount;
            dlgDeficit.Show(delta);
        }
        else
        {
            curCount = modelGoldkey.ChangeCount(-price);
            pnlGoldKey.GetComponent<PanelGoldkey>().UpdateCount(curCount);

            var btnBuy = trContent.Find("skin_slot_" + index_skin + "/btn_slot_buy").gameObject;
            var btnEquip = trContent.Find("skin_slot_" + index_skin + "/btn_slot_equip").gameObject;
            btnBuy.SetActive(false);
            btnEquip.SetActive(true);
            modelChangeSkin.SaveUnlock(index_skin);

            modelAnalytics.SendEvent("Expend gold keys", "Buy Skin", price.ToString());
        }
    }

    /// <summary>
    /// Moves the marker, applies the skin, saves it as the current skin and reports the skin name.
    /// </summary>
    void Equip(int index, string name_skin)
    {
        SetCurrentEquip(index);
        modelChangeSkin.SetCurrentSkin(name_skin);
        modelChangeSkin.SaveCurSkinName(name_skin);
        modelAnalytics.SendEvent("Equip Skin", name_skin, string.Empty);
    }

    /// <summary>
    /// Re-enables the equip button in the previous slot, then hides it in the new one. When index
    /// equals CurIndex, the later SetActive(false) wins, so the button stays hidden.
    /// </summary>
    void SetCurrentEquip(int index)
    {
        var dstPanel = trContent.Find("skin_slot_" + index);
        var btnOld = trContent.Find("skin_slot_" + CurIndex + "/btn_slot_equip").gameObject;
        var btnNew = trContent.Find("skin_slot_" + index + "/btn_slot_equip").gameObject;
        objEquiped.transform.SetParent(dstPanel, false);
        btnOld.SetActive(true);
        btnNew.SetActive(false);
        CurIndex = index;
    }

    /// <summary>
    /// Same flow as TryBuySkin, using effect prices, effect slots and the effect unlock save.
    /// </summary>
    void TryBuyFx(int index)
    {
        int curCount = modelGoldkey.GetCount();
        int price = modelChangeSkin.GetPriceFx(index);
        if (curCount < price)
        {
            int delta = price - curCount;
            dlgDeficit.Show(delta);
        }
        else
        {
            curCount = modelGoldkey.ChangeCount(-price);
            pnlGoldKey.GetComponent<PanelGoldkey>().UpdateCount(curCount);

            var btnBuy = trContentFx.Find("skin_slot_fx_" + index + "/btn_slot_buy").gameObject;
            var btnEquip = trContentFx.Find("skin_slot_fx_" + index + "/btn_slot_equip").gameObject;
            btnBuy.SetActive(false);
            btnEquip.SetActive(true);
            modelChangeSkin.SaveUnlockFx(index);

            modelAnalytics.SendEvent("Expend gold keys", "Buy Fx", price.ToString());
        }
    }

    /// <summary>
    /// Applies the effect by index, saves that index and reports it.
    /// </summary>
    void EquipFx(int index)
    {
        SetCurrentEquipFx(index);
        modelChangeSkin.SetFX(index);
        modelChangeSkin.SaveCurFxNumber(index);
        modelAnalytics.SendEvent("Equip Effect", index.ToString(), string.Empty);
    }

    /// <summary>
    /// Same marker and button swap as SetCurrentEquip, for the effects list.
    /// </summary>
    void SetCurrentEquipFx(int index)
    {
        var dstPanel = trContentFx.Find("skin_slot_fx_" + index);
        var btnOld = trContentFx.Find("skin_slot_fx_" + CurIndexFx + "/btn_slot_equip").gameObject;
        var btnNew = trContentFx.Find("skin_slot_fx_" + index + "/btn_slot_equip").gameObject;
        objEquipedFx.transform.SetParent(dstPanel, false);
        btnOld.SetActive(true);
        btnNew.SetActive(false);
        CurIndexFx = index;
    }

    /// <summary>
    /// Shows only the tab page at the given index. Its button moves under trTabsActive and turns
    /// white, and every other button moves under trTabsNotActive with the inactive tint.
    /// </summary>
    public void SetActiveTab(int number)
    {
        for (int i = 0; i < allTabs.Count; i++)
        {
            if (i == number)
            {
                allTabs[i].SetActive(true);
                allButtonTabs[i].transform.SetParent(trTabsActive);
                allButtonTabs[i].GetComponent<Image>().color = Color.white;
            }
            else
            {
                allTabs[i].SetActive(false);
                allButtonTabs[i].transform.SetParent(trTabsNotActive);
                allButtonTabs[i].GetComponent<Image>().color = colorNotActive;
            }
        }
    }

    /// <summary>
    /// Moves the content so slot index-1 lands where slot 0 sits unscrolled, at x = 270 -
    /// 270*index. The first slot is treated as 1 and the slot at skinsCount-1 as one less, so index
    /// 0 gives x=0 and index 3 gives -540.
    /// </summary>
    public void SetFocusSlot(int index)
    {
        if (index == 0)
        {
            index = 1;
        }
        else if (index == modelChangeSkin.skinsCount - 1)
        {
            index--;
        }
        trContent.gameObject.GetComponent<RectTransform>().localPosition = new Vector2(deltaX - deltaX * index,
                                                                                       trContent.gameObject.GetComponent<RectTransform>().localPosition.y);
    }

    /// <summary>
    /// Same scrolling rule for effects, bounded by fxCount.
    /// </summary>
    public void SetFocusFxSlot(int index)
    {
        if (index == 0)
        {
            index = 1;
        }
        else if (index == modelChangeSkin.fxCount - 1)
        {
            index--;
        }
        trContentFx.gameObject.GetComponent<RectTransform>().localPosition = new Vector2(deltaFxX - deltaFxX * index,
                                                                                         trContentFx.gameObject.GetComponent<RectTransform>().localPosition.y);
    }

    public void Show()
    {
        DebugTrace("Show");
        if (!isShown)
        {
            Activate(true);
            queueController.AddDialog(gameObject, () => Hide());

            // Scrolls both lists to the equipped items each time the dialog opens.
            SetFocusSlot(CurIndex);
            SetFocusFxSlot(CurIndexFx);

            // The parent is saved before reparenting so HideEnd can restore the gold-key panel.
            parentPnlGoldKey = pnlGoldKey.transform.parent;
            pnlGoldKey.transform.SetParent(gameObject.transform, false);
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
        // Returns the borrowed gold-key panel to its saved parent before hiding the content.
        pnlGoldKey.transform.SetParent(parentPnlGoldKey, false);
        Activate(false);
    }

    void Activate(bool active)
    {
        objActive.SetActive(active);
        isShown = active;
    }
}
