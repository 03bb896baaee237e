/*
 * Shows a character speaking one or more phrases and, in the menu scene, schedules a daily
 * reminder notification. Start reads the saved timer (the second it was saved plus the seconds
 * remaining): on first run it starts the timer, and once the time is up it shows a random phrase.
 * Show takes the first entry from the phrase list, and HideEnd shows the rest one after another.
 * The timer restarts only after a show that was not flagged as just-show. The timer and
 * notification models are looked up only in the menu scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogCharacter : MonoBehaviour {
    public GameObject objActive;
    public Text txtPhrase;
    public int phraseCount;
    public List<GameObject> allObjCharacters;
    Animator mainAnimator;
    bool isShown;
    bool justShow;
    ModelLevel modelLevel;
    ModelNotification modelNotification;
    GameXmlParser allTexts;
    QueueController queueController;
    List<CharacterData> currentPhraseData;
    #region UNITY
    // Use this for initialization
    void Start() {
        DebugTrace("Start ");
        allTexts = GameObject.Find("obj_common").GetComponent<GameXmlParser>();
        queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
        mainAnimator = gameObject.GetComponent<Animator>();
        gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 0);
        Activate(false);
        if (SceneManager.GetActiveScene().name == "menu") {
            modelLevel = GameObject.Find("model_level").GetComponent<ModelLevel>();
            modelNotification = GameObject.Find("model_notification").GetComponent<ModelNotification>();
            // Saved as strings by UpdateSaves and read back as doubles, with 0 as the default.
            double save_second = modelLevel.GetValue("character_phrase", "second", (double)0);
            double save_counter = modelLevel.GetValue("character_phrase", "counter", (double)0);
            double now_second = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
            // Remaining seconds equal the saved countdown minus the time elapsed since saving; for
            // example, 3600 saved with 4000 seconds passed gives -400, which triggers the phrase.
            double counter = (save_counter - (now_second - save_second));
            // Both values at 0 means nothing has been saved yet, so a fresh timer starts instead
            // of a phrase.
            if ((save_second == 0) && (save_counter == 0)) {
                RestartTimer();
            } else {
                if (counter <= 0) {
                    List<CharacterData> just_show = new List<CharacterData>();
                    just_show.Add(new CharacterData(1, string.Empty));
                    // Character 1 with an empty text id gets a random phrase; is_just_show false
                    // makes HideEnd restart the timer afterwards.
                    Show(just_show, false);
                }
            }
        }
    }
    #endregion
    #region NEW_FUNCTIONS
    /// <summary>
    /// Schedules the next alarm for today, or for tomorrow if today's has passed. For example,
    /// Wednesday 17:00 gives 18:30, 5400 seconds away; Friday 19:00 moves to Saturday 11:30, 59400
    /// seconds away.
    /// </summary>
    void RestartTimer() {
        DateTime date_now = DateTime.Now;
        DateTime date_alarm = GetDateAlarm(date_now);
        double now_second = date_now.Ticks / TimeSpan.TicksPerSecond;

        double counter = (date_alarm.Ticks / TimeSpan.TicksPerSecond) - now_second;
        if (counter <= 0) {
            date_alarm = GetDateAlarm(date_now.AddDays(1));
            double second_next = date_alarm.Ticks / TimeSpan.TicksPerSecond;
            counter = second_next - now_second;
        }
        DebugTrace("Restart. New Date = " + date_alarm);
        UpdateSaves(now_second, counter);
        // The notification uses a random phrase key from 1 to phraseCount and fires after the
        // counter, in whole seconds.
        modelNotification.Send("str_notification_character_phrase_" + UnityEngine.Random.Range(1, phraseCount + 1), Convert.ToInt32(counter));
    }

    DateTime GetDateAlarm(DateTime now_time) {
        DebugTrace("DayOfWeek = " + now_time.DayOfWeek);
        // Weekends get an 11:30 alarm and weekdays 18:30, in local time.
        if ((now_time.DayOfWeek == DayOfWeek.Saturday) || (now_time.DayOfWeek == DayOfWeek.Sunday)) {
            return new DateTime(now_time.Year, now_time.Month, now_time.Day, 11, 30, 0);
        } else {
            return new DateTime(now_time.Year, now_time.Month, now_time.Day, 18, 30, 0);
        }
    }

    void UpdateSaves(double second, double counter) {
        DebugTrace("counter = " + counter);
        modelLevel.UpdateValue("character_phrase", "second", second.ToString());
        modelLevel.UpdateValue("character_phrase", "counter", counter.ToString());
    }

    public void Show(List<CharacterData> all_phrase, bool is_just_show = false) {
        DebugTrace("Show");
        if (!isShown) {
            Activate(true);
            queueController.AddDialog(gameObject, Hide);
            justShow = is_just_show;
            currentPhraseData = all_phrase;
            // The first entry is removed from the caller's own list, so that list carries the
            // remaining phrases into HideEnd.
            CharacterData data = currentPhraseData[0];
            currentPhraseData.RemoveAt(0);
            for (int i = 0; i < allObjCharacters.Count; i++) {
                // numberCharacter counts from 1: the value 1 turns on the first object and turns
                // off all the others.
                if (i == data.numberCharacter - 1) {
                    allObjCharacters[i].SetActive(true);
                } else {
                    allObjCharacters[i].SetActive(false);
                }
            }
            string text = string.Empty;
            // An empty text id picks a random generic phrase; any other id selects its own text
            // row.
            if (data.textId == string.Empty) {
                text = allTexts.GetRowText("int_dlg_character_phrase_" + UnityEngine.Random.Range(1, phraseCount + 1));
            } else {
                text = allTexts.GetRowText("int_dlg_character_" + data.textId);
            }
            txtPhrase.text = text;
            mainAnimator.SetBool("show", true);
        }
    }

    public void Hide() {
        mainAnimator.SetBool("show", false);
        queueController.RemoveCurrentDialog();
    }

    public void HideEnd() {
        Activate(false);
        // Only the first show restarts the timer, because chained phrases are shown with
        // is_just_show true.
        if (!justShow) {
            RestartTimer();
        }
        // Shows the next queued phrase once this one has finished hiding, until the list is empty.
        if (currentPhraseData.Count > 0) {
            Show(currentPhraseData, true);
        }
    }
    #endregion
    #region OLD_FUNCTIONS
    void Activate(bool active) {
        objActive.SetActive(active);
        isShown = active;
    }
    #endregion
    public void DebugTrace(string message) {
    }
}
