/*
 * Shows a speech bubble with a random phrase near the player at randomized intervals, when the
 * "replica" setting is on. StartDelay schedules Show, and Show picks a phrase, sizes the frame to
 * it, registers with the queue and schedules Hide after showTime. Hide schedules the next Show
 * until phraseCountInLevel phrases have been shown. Update keeps the bubble at a fixed offset from
 * the player while it is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DialogReplica : MonoBehaviour
{
    /// <summary>
    /// Frame sizing assumes a fixed width and height per character, with charInStr characters per
    /// line.
    /// </summary>
    const float characterLenght = 16f;
    const float characterSizeY = 20f;
    const float frameBorderSize = 28f;
    const int charInStr = 30;

    public GameObject ownActive;
    public Text txtMessage;
    public RectTransform recFrame;
    public float offsetX;
    public float offsetY;
    public int countInStrings;
    public float delayTime;
    public float delayDelta;
    public float showTime;
    public int phraseCountInLevel;

    GameObject objPlayer;
    GameXmlParser allTexts;
    QueueController queueController;

    bool isShown;
    int curCountReplica;

    void Start()
    {
        bool isOn = GameObject.Find("model_settings").GetComponent<ModelSettings>().IsOn("replica");

        if (isOn)
        {
            objPlayer = GameObject.Find("player");
            allTexts = GameObject.Find("obj_common").GetComponent<GameXmlParser>();
            queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();

            Activate(false);
            StartDelay();
        }
        else
        {
            // With the setting off, the object is disabled and no Show is ever scheduled.
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (isShown)
        {
            var x = objPlayer.transform.position.x + offsetX;
            var y = objPlayer.transform.position.y + offsetY;
            transform.position = new Vector3(x, y, transform.position.z);
        }
    }

    void Activate(bool active)
    {
        isShown = active;
        ownActive.SetActive(active);
    }

    public void Show()
    {
        if (!isShown)
        {
            Activate(true);
            queueController.AddDialog(gameObject, () => Hide());

            // The count is raised on each Show and checked in Hide to stop scheduling after
            // phraseCountInLevel phrases.
            curCountReplica++;
            // The integer Random.Range excludes its upper bound, so the phrase number runs from 1
            // to countInStrings.
            var phrase = allTexts.GetRowText("int_replica_phrase_" + UnityEngine.Random.Range(1, countInStrings + 1));
            // For a 45-character phrase this gives 2 lines, a width of 30*16+28=508 and a height
            // of 2*20+28=68. A 10-character phrase gives 1 line and a width of 188.
            var strLines = Mathf.CeilToInt((float)(phrase.Length) / charInStr);
            var numChars = charInStr;
            if (phrase.Length < charInStr)
            {
                numChars = phrase.Length;
            }
            recFrame.sizeDelta = new Vector2(numChars * characterLenght + frameBorderSize,
                                             strLines * characterSizeY + frameBorderSize);
            txtMessage.text = phrase;

            Invoke("Hide", showTime);
        }
    }

    public void Hide()
    {
        Activate(false);

        if (curCountReplica < phraseCountInLevel)
        {
            StartDelay();
        }

        queueController.RemoveCurrentDialog();
    }

    public void StartDelay()
    {
        // The delay is delayTime shifted by a random amount between -delayDelta and delayDelta.
        Invoke("Show", delayTime + UnityEngine.Random.Range(-delayDelta, delayDelta));
    }
}
