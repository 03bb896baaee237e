/*
 * Builds and runs the collection dialog. Init creates one crafted-item slot per collection item in
 * a horizontal row and, for each uncrafted item, a recipe row with its parts and a craft button
 * priced in gold keys. Crafting spends keys, marks the item crafted in ModelCollection, removes
 * its row and slides later rows up; too few keys opens the deficit dialog instead. Once the
 * crafted count reaches its target, the recipe list is hidden and the mega-craft button shown. The
 * dialog borrows the gold-key panel between Show and HideEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogCollection : MonoBehaviour {
    #region EDITABLE_VARIABLES
    /// <summary>
    /// Layout in UI units: crafted slots sit at x = 56 + 100 × index and y = -56, and recipe rows
    /// step down by 120 from -60.
    /// </summary>
    const float beginCraftX = 56;
    const float beginCraftY = -56;
    const float deltaCraftX = 100;
    const float deltaCraftSizeContent = 20;
    const float beginY = 60;
    const float deltaY = 120;
    const float deltaSizeContent = -60;
    #endregion
    #region PUBLIC_VARIABLES
    public GameObject objActive;
    public GameObject objSlotItemsSample;
    public Transform trContentItems;
    public GameObject objSlotCraftedSample;
    public Transform trContentCrafted;
    public Text txtCounterCraftedItem;
    public GameObject objItems;
    public GameObject objBtnMegacraft;
    public GameObject objVideoSommingSoon;
    #endregion
    #region PRIVATE_VARIABLES
    Animator mainAnimator;
    bool isShown;
    ModelCollection modelCollection;
    ModelGoldkey modelGoldkey;
    DialogDeficit dlgDeficit;
    PanelCollection pnlCollection;
    QueueController queueController;
    GameObject pnlGoldKey;
    Transform parentPnlGoldKey;
    /// <summary>
    /// Crafted items counted in Init and raised by each craft; it drives the counter text and the
    /// all-crafted check.
    /// </summary>
    int itemCraftedCount;
    #endregion
    #region UNITY
    // Use this for initialization
    void Start() {
        pnlGoldKey = GameObject.Find("int_panel_goldkey");
        modelCollection = GameObject.Find("model_collection").GetComponent<ModelCollection>();
        modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
        dlgDeficit = GameObject.Find("dlg_deficit").GetComponent<DialogDeficit>();
        pnlCollection = GameObject.Find("int_panel_collection").GetComponent<PanelCollection>();
        queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
        mainAnimator = gameObject.GetComponent<Animator>();
        gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x,0);
        Init();
        Activate(false);
    }
    #endregion

    void Init() {
        System.Collections.Generic.List<ModelCollection.CollectionItemData> items_data = modelCollection.GetItemsList();
        // The first recipe row goes at y = -60, then -180, -300 and so on; y only steps for
        // uncrafted items, so crafted ones leave no gaps.
        float y = deltaSizeContent;
        int not_crafted_count = 0;
        for (int i = 0; i < items_data.Count; i++) {
            var item_craft = GameObject.Instantiate(objSlotCraftedSample) as GameObject;
            // The names carry the item index so that CraftItem can find both slots later.
            item_craft.name = "items_craft_slot_" + i;
            item_craft.transform.SetParent(trContentCrafted, false);
            item_craft.transform.localPosition = new Vector2(beginCraftX + deltaCraftX * i, beginCraftY);

            var img_craft = item_craft.transform.Find("spr_slot_item_icon").gameObject.GetComponent<Image>();
            img_craft.sprite = modelCollection.GetCraftSpriteByIndex(i);
            var data = items_data[i];
            if (data.Crafted) {
                // White marks a crafted item, and black shows an uncrafted one as a silhouette.
                img_craft.color = Color.white;
                itemCraftedCount++;
            } else {
                img_craft.color = Color.black;
                not_crafted_count++;
                var item = GameObject.Instantiate(objSlotItemsSample) as GameObject;
                item.name = "items_slot_" + i;
                item.transform.SetParent(trContentItems, false);
                item.transform.localPosition = new Vector2(objSlotItemsSample.transform.localPosition.x, y);
                y -= deltaY;

                int count_things = modelCollection.GetOneItemPartsCount();
                bool can_crafting = true;
                for (int j = 0; j < count_things; j++) {
                    var img = item.transform.Find("spr_slot_icon_" + (j + 1)).gameObject.GetComponent<Image>();
                    // Part sprites are stored item by item; for example, with 3 parts per item,
                    // item 2 uses sprites 6, 7 and 8.
                    img.sprite = modelCollection.GetSpriteByIndex(i * count_things + j);
                    var data_item = items_data[i];
                    if (data_item.Parts[j]) {
                        img.color = Color.white;
                    } else {
                        img.color = Color.black;
                        // Any missing part disables crafting for this item.
                        can_crafting = false;
                    }
                }
                var btn_craft_go = item.transform.Find("btn_slot_craft").gameObject;
                var btn_craft = btn_craft_go.GetComponent<Button>();
                var img_craft_goal = btn_craft_go.transform.Find("spr_slot_craft_goal_icon").gameObject.GetComponent<Image>();
                var txt_price = btn_craft_go.transform.Find("txt_slot_craft_price").gameObject.GetComponent<Text>();
                img_craft_goal.sprite = modelCollection.GetCraftSpriteByIndex(i);
                txt_price.text = modelCollection.GetPrice(i).ToString();
                if (can_crafting) {
                    // The index is copied for the listener, so each button crafts its own item.
                    int number_craft_item = i;
                    btn_craft.onClick.AddListener(() => CraftItem(number_craft_item));
                    btn_craft_go.GetComponent<Animator>().enabled = true;
                } else {
                    // Items with missing parts get a grayed, disabled button.
                    btn_craft.interactable = false;
                    btn_craft_go.transform.Find("spr_slot_craft_key_icon").gameObject.GetComponent<Image>().color = Color.gray;
                    btn_craft_go.transform.Find("txt_slot_craft").gameObject.GetComponent<Text>().color = Color.gray;
                    img_craft_goal.color = Color.black;
                    txt_price.color = Color.gray;
                }
            }
        }
        objItems.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
        objItems.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
        if (not_crafted_count == 0) {
            SetAllCrafted();
        } else {            
            // Content height is 60 + 120 × n - 60 = 120 × n for n uncrafted rows; for example, 360
            // for three rows.
            trContentItems.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(trContentItems.gameObject.GetComponent<RectTransform>().sizeDelta.x, beginY + deltaY * not_crafted_count + deltaSizeContent);
        }
        // Width is 100 × GetItemCraftedCount() / 2 + 20; for example, a return value of 8 gives
        // 420.
        trContentCrafted.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(deltaCraftX * modelCollection.GetItemCraftedCount() / 2f + deltaCraftSizeContent, trContentCrafted.gameObject.GetComponent<RectTransform>().sizeDelta.y);
        SetCounterCraftedItem(itemCraftedCount);
        
        // The templates are destroyed once every slot is cloned from them.
        Destroy(objSlotCraftedSample);
        Destroy(objSlotItemsSample);
    }

    public void CraftItem(int index_item) {
        int goldkeys = modelGoldkey.GetCount();
        int price = modelCollection.GetPrice(index_item);
        // Keys equal to the price are enough; for example, 10 keys buy a price-10 item and leave
        // 0.
        if (goldkeys >= price) {
            int new_count = modelGoldkey.ChangeCount(-price);
            pnlGoldKey.GetComponent<PanelGoldkey>().UpdateCount(new_count);
            modelCollection.CraftItem(index_item);
            // Removes the row by the name Init gave it, after ModelCollection has recorded the
            // craft.
            Destroy(trContentItems.Find("items_slot_" + index_item).gameObject);
            trContentCrafted.Find("items_craft_slot_" + index_item).Find("spr_slot_item_icon").gameObject.GetComponent<Image>().color = Color.white;
            // Rows after the crafted one move up one step; indices whose row is already gone
            // return null and are skipped.
            for (int i = index_item + 1; i < modelCollection.GetItemCraftedCount(); i++) {
                var item = trContentItems.Find("items_slot_" + i);
                if (item != null) {
                    item.localPosition = new Vector2(item.localPosition.x, item.localPosition.y + deltaY);
                }
            }
            // The content shrinks by one row height to match.
            trContentItems.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(trContentItems.gameObject.GetComponent<RectTransform>().sizeDelta.x, trContentItems.gameObject.GetComponent<RectTransform>().sizeDelta.y - deltaY);
            itemCraftedCount++;
            SetCounterCraftedItem(itemCraftedCount);
            // Reaching the value of GetItemCraftedCount switches to the mega-craft view.
            if (itemCraftedCount == modelCollection.GetItemCraftedCount()) {
                SetAllCrafted();
            }
        } else {
            // For example, a price of 10 with 7 keys opens the deficit dialog with 3.
            int deficit = price - goldkeys;
            dlgDeficit.Show(deficit);
        }
    }

    public void SetFocusSlot(int index) {
        // The scroll offset for slot n is 60 + 120 × n - 60 = 120 × n.
        trContentItems.gameObject.GetComponent<RectTransform>().localPosition = new Vector2(trContentItems.gameObject.GetComponent<RectTransform>().localPosition.x, beginY + deltaY * index + deltaSizeContent);
    }
    
    public void MegaCraft() {
        // Swaps the mega-craft button for the coming-soon video object.
        objBtnMegacraft.SetActive(false);
        objVideoSommingSoon.SetActive(true);
    }

    void SetCounterCraftedItem(int count) {
        // Shown as crafted/target, for example 3/8.
        txtCounterCraftedItem.text = count + "/" + modelCollection.GetItemCraftedCount();
    }

    void SetAllCrafted() {
        objItems.SetActive(false);
        objBtnMegacraft.SetActive(true);
    }

    public void Show() {
        DebugTrace("Show");
        if (!isShown) {
            Activate(true);
            queueController.AddDialog(gameObject, Hide);
            parentPnlGoldKey = pnlGoldKey.transform.parent;
            pnlGoldKey.transform.SetParent(gameObject.transform, false);
            // Both scroll areas go back to their origin on every show.
            trContentItems.localPosition = Vector3.zero;
            trContentCrafted.localPosition = Vector3.zero;
            mainAnimator.SetBool("show", true);
        }
    }

    public void Hide() {
        mainAnimator.SetBool("show", false);
        // The collection panel updates its state as the dialog starts closing.
        pnlCollection.UpdateState();
        queueController.RemoveCurrentDialog();
    }

    public void HideEnd() {
        pnlGoldKey.transform.SetParent(parentPnlGoldKey, false);
        Activate(false);
    }

    #region OLD_FUNCTIONS
    void Activate(bool active)
    {
        objActive.SetActive(active);
        isShown = active;
    }
    #endregion
    public void DebugTrace(string message)
    {
    }
}
