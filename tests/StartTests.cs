using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    // The first start writes the save and opens the menu at level 1.
    [Fact]
    public void FirstStartWritesTheSaveAndOpensTheMenuAtLevelOne()
    {
        Play.Start();

        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        // Play.Start copies only StreamingAssets, so a config.data under Data can only come from
        // the game's own first start.
        Assert.True(File.Exists(Path.Combine(Play.DataPath, "Data", "config.data")));
        Assert.Equal(1, Play.Find("obj_global").GetComponent<LevelXmlParser>().playerMaxLevel);
        Assert.True(Play.Find("btn_lvl_1").GetComponent<Button>().interactable);
        Assert.False(Play.Find("btn_lvl_2").GetComponent<Button>().interactable);
    }

    /// <summary>
    /// The save is changed in place and the host restarted on the same folder, so level 3 can only
    /// come from reading that save back.
    /// </summary>
    [Fact]
    public void ASecondStartReadsTheSaveItWroteAndKeepsOneGlobalObject()
    {
        Play.Start();
        Play.Find("obj_global").GetComponent<LevelXmlParser>().UpdateValueSave("player_info", "max_level", "3");
        // This restarts without Play.Start, which would delete the folder and copy fresh data,
        // losing the saved max_level.
        Launcher(Play.DataPath);

        Assert.Equal(3, Play.Find("obj_global").GetComponent<LevelXmlParser>().playerMaxLevel);
        Assert.True(Play.Find("btn_lvl_3").GetComponent<Button>().interactable);
    }

    [Fact]
    public void TheMenuAgainThroughLoadingKeepsOneOfEachKeptObject()
    {
        Play.Start();
        SceneManager.LoadScene("loading");
        // Three frames are enough for the loading scene to hand over to the menu; the menu then
        // must not add a second copy of any object kept across scenes.
        Play.Frames(3);

        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        foreach (var type in new[] { typeof(GlobalManager), typeof(ModelAnalytics), typeof(ModelQuest), typeof(ModelCollection), typeof(FBHandler) })
            Assert.Single(UnityEngine.Object.FindObjectsOfType(type));
    }

    // Labels that hold a row id show the row's text of strings_en.xml.
    [Fact]
    public void LabelsShowTheirTextsInTheSystemLanguage()
    {
        Play.Start();

        // The expected text is read from the copied XML, so the test follows whatever
        // strings_en.xml holds rather than a fixed string.
        string expected = XDocument.Load(Path.Combine(Play.DataPath, "StreamingAssets", "strings_en.xml")).Descendants("row")
            .First(row => (string)row.Element("id") == "str_settings_title").Element("text").Value;
        Assert.Equal(expected, Play.Find("txt_settings_title").GetComponent<Text>().text);
    }

    // The back key closes the top dialog through its hide callback.
    [Fact]
    public void BackKeyClosesTheTopDialogAndEmptiesTheQueue()
    {
        Play.Start();
        Assert.Equal("ok", Play.Run("click btn_settings"));
        Play.Frames(2);
        Assert.True(Play.Find("dlg_settings_active").activeSelf);
        // The settings dialog is the only queued entry, so one back key should empty the queue.
        Assert.Single(Queue());

        Assert.Equal("ok", Play.Run("key escape"));
        Play.Frames(2);

        Assert.False(Play.Find("dlg_settings_active").activeSelf);
        Assert.Empty(Queue());
    }

    // A wait message is queued without a close callback: the back key leaves it, and once it is hidden the
    // back key closes the dialog below again.
    [Fact]
    public void BackKeyWaitsOutAMessageQueuedWithoutCallback()
    {
        Play.Start();
        Play.Run("click int_panel_goldkey");
        Play.Frames(2);
        var info = Play.Find("dlg_info").GetComponent<DialogInfo>();
        info.Show("str_info_purchasing_wait", true);
        Play.Frames(2);

        Play.Run("key escape");
        Play.Frames(2);
        Assert.True(Play.Find("dlg_info_active").activeSelf);
        // Both the bank and the info message are still queued, because the message without a
        // callback blocks the back key.
        Assert.Equal(2, Queue().Count);

        info.Hide(null);
        Play.Frames(2);
        Play.Run("key escape");
        Play.Frames(2);
        // The bank was opened by the goldkey panel click; once the message is hidden, the back key
        // reaches it.
        Assert.False(Play.Find("dlg_bank_active").activeSelf);
        Assert.Empty(Queue());
    }

    // On the VK friends list the back key only goes back to VK's main view; the next closes VK, the one
    // after that the settings.
    [Fact]
    public void BackKeyFromTheFriendsListGoesBackThenClosesVkThenTheSettings()
    {
        Play.Start();
        foreach (string command in new[] { "click btn_settings", "click btn_settings_vk", "click btn_vksetting_login", "click btn_vksetting_friends", "key escape" })
            Step(command);
        Assert.True(Play.Find("obj_vksetting_main").activeInHierarchy);
        Assert.False(Play.Find("obj_vksetting_friends").activeSelf);

        Step("key escape");
        Assert.False(Play.Find("dlg_vksetting_active").activeSelf);
        Assert.True(Play.Find("dlg_settings_active").activeSelf);

        Step("key escape");
        Assert.False(Play.Find("dlg_settings_active").activeSelf);
        Assert.Empty(Queue());
    }

    // A replica bubble that hides on its timer under the bank leaves the bank on top of the queue.
    [Fact]
    public void ABubbleHidingUnderTheBankLeavesTheBankToTheBackKey()
    {
        Play.Start();
        Step("click btn_lvl_1");
        // The 1200-frame cap keeps the wait from hanging; if the bubble never shows, the assertion
        // below fails instead.
        for (int i = 0; i < 1200 && !Play.Find("dlg_replica_active").activeSelf; i++)
            Play.Frames(1);
        Step("click int_panel_goldkey");
        Assert.True(Play.Find("dlg_bank_active").activeSelf && Play.Find("dlg_replica_active").activeSelf);
        // This waits for the bubble's own timer to hide it while the bank stays open above it.
        for (int i = 0; i < 1200 && Play.Find("dlg_replica_active").activeSelf; i++)
            Play.Frames(1);

        Step("key escape");

        Assert.False(Play.Find("dlg_bank_active").activeSelf);
        Assert.Empty(Queue());
    }

    // Analytics hits and notifications reach their stand-ins' output.
    [Fact]
    public void BonusSendsAnAnalyticsEventAndANotification()
    {
        var lines = new List<string>();
        // EngineHost.Log is static and shared by every test, so the finally block restores
        // Console.WriteLine even when a step throws.
        EngineHost.Log = lines.Add;
        try
        {
            Play.Start();
            Assert.Equal("ok", Play.Run("click btn_panel_bonus_get"));
            Assert.Equal("ok", Play.Run("send dlg_bonus ChoiseBonus"));
            // The 120 frames let the delayed analytics and notification output reach the log
            // before it is restored.
            Play.Frames(120);
        }
        finally
        {
            EngineHost.Log = Console.WriteLine;
        }

        Assert.Contains(lines, line => line.StartsWith("[GoogleAnalytics] event") && line.Contains("Add gold keys"));
        Assert.Contains(lines, line => line.StartsWith("[LocalNotification]") && line.Contains("Your daily bonus is ready!"));
    }

    [Fact]
    public void UnknownCommandsAndNamesAnswerAnErrorAndTheHostGoesOn()
    {
        Play.Start();

        Assert.StartsWith("error:", Play.Run("fly away"));
        Assert.StartsWith("error:", Play.Run("click no_such_object"));
        // btn_lvl_2 exists but is locked at level 1, so clicking it must fail like an unknown
        // name.
        Assert.StartsWith("error:", Play.Run("click btn_lvl_2"));
        Assert.StartsWith("error:", Play.Run("send obj_common NoSuchMethod"));
        // A later "ok" shows that the host keeps answering after the errors.
        Assert.Equal("ok", Play.Run("frames 2"));
        Assert.Contains("btn_lvl_1", Play.Run("show btn_lvl_1"));
    }

    static IList Queue()
    {
        var queue = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
        // If the field "dialogs" is renamed, GetField returns null and this line throws.
        return (IList)typeof(QueueController).GetField("dialogs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(queue);
    }

    static void Step(string command)
    {
        Assert.Equal("ok", Play.Run(command));
        Play.Frames(10);
    }

    /// <summary>
    /// Host.Launcher is named in full because inside this class the simple name Launcher means this
    /// method.
    /// </summary>
    static void Launcher(string dataPath) => Host.Launcher.Start(dataPath);
}
