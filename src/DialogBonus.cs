/*
 * Shows the bonus dialog, where picking a reward grants 1, 2 or 3 gold keys at random and animates
 * the shared gold-key panel. The dialog closes itself once the animation time has passed. Show
 * resets the choice view and reparents the gold-key panel under this dialog, and HideEnd restores
 * the panel's parent. The Locking component stays locked from ChoiseBonus until ChoiseBonusEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DialogBonus : MonoBehaviour {
    /// <summary>
    /// Possible key rewards, filled with 1, 2 and 3 in Start.
    /// </summary>
    List<int> packages = new List<int>();
    public GameObject objActive;
    public GameObject objAllBonus;
    public GameObject objKey;
    public Text txtCount;
    Animator mainAnimator;
    bool isShown;
    ModelGoldkey modelGoldkey;
    PanelGoldkey pnlGoldKey;
    PanelBonus pnlBonus;
    Locking objLock;
    ModelAnalytics modelAnalytics;
    QueueController queueController;
    Transform ParentPnlGoldKey;
    #region UNITY
    // Use this for initialization
    void Start() {
        modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
        pnlGoldKey = GameObject.Find("int_panel_goldkey").GetComponent<PanelGoldkey>();
        pnlBonus = GameObject.Find("int_panel_bonus").GetComponent<PanelBonus>();
        objLock = gameObject.GetComponent<Locking>();
        modelAnalytics = GameObject.Find("model_analytics").GetComponent<ModelAnalytics>();
        queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
        mainAnimator = gameObject.GetComponent<Animator>();
        gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 0);
        packages.Add(1);
        packages.Add(2);
        packages.Add(3);
        Activate(false);
    }
    #endregion
    #region NEW_FUNCTIONS
    public void Show() {
        if (!isShown) {
            Activate(true);
            queueController.AddDialog(gameObject, Hide);
            // Every show starts with the choice buttons visible and the key result hidden.
            objAllBonus.SetActive(true);
            objKey.SetActive(false);
            ParentPnlGoldKey = pnlGoldKey.transform.parent;
            pnlGoldKey.transform.SetParent(gameObject.transform,false);
            mainAnimator.SetBool("show", true);
        }
    }

    public void Hide() {
        mainAnimator.SetBool("show", false);
        queueController.RemoveCurrentDialog();
    }

    public void HideEnd() {
        pnlGoldKey.transform.SetParent(ParentPnlGoldKey, false);
        Activate(false);
    }
    #endregion
    #region OLD_FUNCTIONS
    void Activate(bool active) {
        objActive.SetActive(active);
        isShown = active;
    }

    public void ChoiseBonus() {
        float sec_open = 0.5f;
        float one_coin_anim_sec = 0.3f;
        // Integer Random.Range leaves out the upper bound, so the index is 0, 1 or 2.
        int random = Random.Range(0, 3);
        int coins = packages[random];
        // The close delay covers the opening delay plus one step per key; for example, 3 keys give
        // 0.5 + 0.3 × 3 = 1.4 seconds.
        float end_anim_sec = sec_open + one_coin_anim_sec * coins;
        objLock.Lock();
        objAllBonus.SetActive(false);
        objKey.SetActive(true);
        txtCount.text = coins.ToString();
        // The stored count changes at once, while the panel animates the increase.
        modelGoldkey.ChangeCount(coins);
        pnlGoldKey.UpdateCountAnimated(coins,null,one_coin_anim_sec, sec_open);
        modelAnalytics.SendEvent("Add gold keys", "Bonus", coins.ToString());
        // Invoke finds the method by its name string, so this text must match ChoiseBonusEnd.
        Invoke("ChoiseBonusEnd", end_anim_sec);
    }

    public void ChoiseBonusEnd()
    {
        objLock.Unlock();
        Hide();
        // After closing, the bonus panel restarts its free-reward cycle.
        pnlBonus.FreeRewardRestart();
    }
    #endregion

}
