/*
 * Builds a scrollable list of quest slots from the quest model and lets the player claim each
 * quest's reward in gold keys. Start resolves its collaborators by object name. Init then clones
 * one slot and one hidden "tomorrow" placeholder per quest, and destroys the two samples
 * afterwards. Show refreshes every slot from the model, registers with the queue controller and
 * borrows the gold-key panel by reparenting it under this dialog. Hide starts the closing
 * animation, and HideEnd finishes closing by returning the panel to its recorded parent and
 * deactivating the content.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class DialogQuest : MonoBehaviour
{
    /// <summary>
    /// Layout constants. The first slot sits beginY below the content top, each next slot is deltaY
    /// lower, and deltaSizeContent adjusts the total content height.
    /// </summary>
    const float beginY = 80f;
    const float deltaY = 160f;
    const float deltaSizeContent = -64f;

    public GameObject objActive;
    public GameObject objSlotSample;
    public GameObject objTomorrowSample;
    public Transform trContent;

    /// <summary>
    /// Indexed by a quest's IconNumber minus one, so IconNumber is 1-based: icon number 1 uses
    /// allIcon[0].
    /// </summary>
    public List<Sprite> allIcon = new List<Sprite>();

    ModelQuest modelQuest;
    GameXmlParser allTexts;
    ModelGoldkey modelGoldkey;
    QueueController queueController;
    PanelQuest pnlQuest;

    /// <summary>
    /// The body is empty, so the DebugTrace calls in this class have no effect.
    /// </summary>
    public void DebugTrace(string message)
    {
    }

    Animator mainAnimator;
    bool isShown;

    GameObject pnlGoldKey;
    Transform parentPnlGoldKey;

    void Start()
    {
        modelQuest = GameObject.Find("model_quest").GetComponent<ModelQuest>();
        allTexts = GameObject.Find("obj_common").GetComponent<GameXmlParser>();
        pnlGoldKey = GameObject.Find("int_panel_goldkey");
        modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
        pnlQuest = GameObject.Find("int_panel_quest").GetComponent<PanelQuest>();
        queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();

        mainAnimator = gameObject.GetComponent<Animator>();
        // Resets the dialog's vertical local position to 0 and keeps its x.
        gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 0);

        // Init runs before Activate(false), so the slots are built once at startup and the dialog
        // then starts hidden.
        Init();
        Activate(false);
    }

    void Init()
    {
        var list = modelQuest.GetList();

        var rtrContent = trContent.gameObject.GetComponent<RectTransform>();
        // Content height grows by deltaY per quest. For example, with 3 quests it is 80 + 160*3 -
        // 64 = 496.
        rtrContent.sizeDelta = new Vector2(trContent.gameObject.GetComponent<RectTransform>().sizeDelta.x,
            beginY + deltaY * list.Count + deltaSizeContent);

        for (int i = 0; i < list.Count; i++)
        {
            var objNewSlot = Instantiate(objSlotSample);
            objNewSlot.name = "quest_slot_" + i;
            objNewSlot.transform.SetParent(trContent, false);
            // Slot i is placed at y = -80 - 160*i, so slot 2 sits at -400.
            objNewSlot.transform.localPosition = new Vector2(objSlotSample.transform.localPosition.x, -beginY - deltaY * i);

            objNewSlot.transform.Find("spr_slot_icon").gameObject.GetComponent<Image>().sprite = allIcon[list[i].IconNumber - 1];

            // Copies the index and quest number into per-iteration locals so the click listener
            // below captures this slot's values, not the shared loop variable.
            var number_quest = modelQuest.GetNumber(i);
            var nunber_slot = i;
            var description = allTexts.GetRowText("str_quest_description_" + number_quest);
            // Only descriptions containing the "[param1]" placeholder get the slot's goal value
            // substituted in.
            if (description.Contains("[param1]"))
            {
                description = description.Replace("[param1]", modelQuest.GetGoal(i).ToString());
            }
            objNewSlot.transform.Find("txt_slot_description").gameObject.GetComponent<Text>().text = description;

            var objGetButton = objNewSlot.transform.Find("btn_slot_get").gameObject;
            objGetButton.GetComponent<Button>().onClick.AddListener(() => { ClickGetReward(nunber_slot, number_quest); });

            var objNewTomorrow = Instantiate(objTomorrowSample);
            objNewTomorrow.name = "quest_tomorrow_" + i;
            objNewTomorrow.transform.SetParent(trContent, false);
            // The placeholder takes the same y as its slot, so swapping their active states shows
            // one in place of the other.
            objNewTomorrow.transform.localPosition = new Vector2(objTomorrowSample.transform.localPosition.x, -beginY - deltaY * i);
            objNewTomorrow.SetActive(false);
        }

        // Later code can no longer clone the samples once they are destroyed, so Init must run
        // only once.
        Destroy(objTomorrowSample);
        Destroy(objSlotSample);
    }

    /// <summary>
    /// Finds the slot and its placeholder by the names given in Init. A reward_count of -1 leaves
    /// the reward text unchanged.
    /// </summary>
    public void UpdateSlotData(int index, int progress_current, int progress_max, string is_already_get, int reward_count = -1)
    {
        var slot = trContent.Find("quest_slot_" + index).gameObject;
        var tomorrow = trContent.Find("quest_tomorrow_" + index).gameObject;

        if (reward_count != -1)
        {
            slot.transform.Find("txt_slot_reward_count").gameObject.GetComponent<Text>().text = reward_count.ToString();
        }

        // There are three states. A completed and already taken quest shows the placeholder. A
        // completed quest that is not yet taken shows the get button and hides its progress.
        // Otherwise the slot shows progress, for example "3/5" with a fill of 0.6.
        if (progress_current == progress_max)
        {
            // Compared against the state string that Show passes in from modelQuest.GetStateSlot.
            if (is_already_get == "taked")
            {
                slot.SetActive(false);
                tomorrow.SetActive(true);
            }
            else
            {
                slot.transform.Find("btn_slot_get").gameObject.SetActive(true);
                slot.transform.Find("txt_slot_progress_count").gameObject.SetActive(false);
                slot.transform.Find("spr_slot_progress_fill").gameObject.SetActive(false);
            }
        }
        else
        {
            slot.transform.Find("btn_slot_get").gameObject.SetActive(false);
            slot.transform.Find("txt_slot_progress_count").gameObject.GetComponent<Text>().text =
                progress_current + "/" + progress_max;
            slot.transform.Find("spr_slot_progress_fill").gameObject.GetComponent<Image>().fillAmount =
                ((float)progress_current) / ((float)progress_max);
        }
    }

    /// <summary>
    /// number_slot is the slot position and number is the quest number used for the reward lookup.
    /// The slot is swapped to its placeholder at once, the reward count is added to the gold keys
    /// and animated on the panel, and only then is the reward recorded with TakeReward.
    /// </summary>
    public void ClickGetReward(int number_slot, int number)
    {
        var slot = trContent.Find("quest_slot_" + number_slot).gameObject;
        var tomorrow = trContent.Find("quest_tomorrow_" + number_slot).gameObject;

        slot.SetActive(false);
        tomorrow.SetActive(true);

        var count = modelQuest.GetRewardCount(number);
        modelGoldkey.ChangeCount(count);
        pnlGoldKey.GetComponent<PanelGoldkey>().UpdateCountAnimated(count, null, 0f, 0.3f);

        modelQuest.TakeReward(number_slot);
    }

    public void Show()
    {
        DebugTrace("Show");
        // The isShown guard keeps a repeated Show from registering the dialog with the queue
        // twice.
        if (!isShown)
        {
            Activate(true);
            queueController.AddDialog(gameObject, () => Hide());

            modelQuest.SetWatchAllSlots();

            // Resets the scroll content to its starting position each time the dialog opens.
            trContent.localPosition = Vector3.zero;

            var list = modelQuest.GetList();
            for (int i = 0; i < list.Count; i++)
            {
                UpdateSlotData(i, list[i].ProgressCurrent, list[i].ProgressMax, modelQuest.GetStateSlot(i), list[i].RewardCount);
            }

            // The original parent is saved here so HideEnd can put the gold-key panel back.
            parentPnlGoldKey = pnlGoldKey.transform.parent;
            pnlGoldKey.transform.SetParent(gameObject.transform, false);
            mainAnimator.SetBool("show", true);
        }
    }

    public void Hide()
    {
        mainAnimator.SetBool("show", false);
        // Besides starting the hide animation, this refreshes the quest panel and removes the
        // dialog from the queue.
        pnlQuest.UpdateState();
        queueController.RemoveCurrentDialog();
    }

    public void HideEnd()
    {
        pnlGoldKey.transform.SetParent(parentPnlGoldKey, false);
        Activate(false);
    }

    void Activate(bool active)
    {
        // objActive and isShown are always set together here.
        objActive.SetActive(active);
        isShown = active;
    }
}
