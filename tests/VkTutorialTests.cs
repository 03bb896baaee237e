using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// VK from the settings (invite, group join, logout, the reopened friends list, the expired token) and the level
/// tutorials (level 1 events, the hint and retry tutorials and the repassing tutorial of level 2), played through the host.
/// </summary>
public class VkTutorialTests
{
    static void Ok(string command)
    {
        Assert.Equal("ok", Play.Run(command));
        Play.Frames(10);
    }

    static string Label(string name) => Play.Find(name).GetComponent<Text>().text;

    static string Row(string id) => Play.Find("obj_common").GetComponent<GameXmlParser>().GetRowText(id);

    static bool Active(string name) => Play.Find(name).activeInHierarchy;

    static List<string> Saved() => Play.Find("obj_global").GetComponent<LevelXmlParser>().GetListFromSave("tutorials", "tutorial");

    static List<string> Capture()
    {
        var log = new List<string>();
        EngineHost.Log = log.Add;
        return log;
    }

    static void WaitFor(string scene)
    {
        for (int i = 0; i < 120 && SceneManager.GetActiveScene().name != scene; i++)
            Play.Frames(1);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Play.Frames(2);
    }

    static void Touch(string other)
    {
        string shape = Play.Find("player_colliders").GetComponentsInChildren<PlayerCollision>().First().name;
        Ok("touch " + shape + " " + other);
    }

    // A player who has reached level 2 closes the menu's tutorial and starts level 2, with its free-hint tutorial up.
    static void StartLevelTwo()
    {
        Play.Start();
        Play.Find("obj_global").GetComponent<LevelXmlParser>().UpdateValueSave("player_info", "max_level", "2");
        Host.Launcher.Start(Play.DataPath);
        Play.Frames(40);
        Ok("key escape");
        Ok("click btn_lvl_2");
        WaitFor("level");
    }

    static void OpenVk()
    {
        Play.Start();
        Ok("click btn_settings");
        Ok("click btn_settings_vk");
    }

    // A joining asked while logged out logs in first; the invite asks VK for the friend picked with the
    // invite text; joining asks the group and tells the result; logging out clears the profile.
    [Fact]
    public void VkInvitesJoinsTheGroupsAndLogsOut()
    {
        OpenVk();
        var log = Capture();
        Ok("click btn_vksetting_join_game");
        Assert.Equal(Row("str_vksetting_logout"), Label("txt_vksetting_log_state"));
        Assert.False(Active("dlg_info_active"));

        Ok("click btn_vksetting_friends");
        Play.Find("obj_dialog_friend_number_1").transform.Find("btn_dialog_friends_invite").GetComponent<Button>().onClick.Invoke();
        Assert.Contains(log, line => line.Contains("apps.sendRequest") && line.Contains("\"user_id\":\"210003\"")
            && line.Contains(Row("str_vksetting_invate_text")));
        Ok("click btn_vksetting_friends_back");

        foreach (var (button, group) in new[] { ("btn_vksetting_join_game", "117890607"), ("btn_vksetting_join_vk", "78616012") })
        {
            Assert.Equal("ok", Play.Run("click " + button));
            Play.Frames(30);
            Assert.Contains(log, line => line.Contains("groups.join") && line.Contains(group));
            Assert.Equal(Row("str_vksetting_join_succes"), Label("txt_info_message"));
            Ok("click btn_info_close");
            Play.Frames(20);
        }

        Ok("click btn_vksetting_login");
        Assert.Equal(Row("str_vksetting_login"), Label("txt_vksetting_log_state"));
        Assert.Equal("", Label("txt_vksetting_first_name"));
        Assert.False(Active("btn_vksetting_friends"));
    }

    // A friends list opened again holds each friend once, each with the picture VK gave (100x100).
    [Fact]
    public void ReopenedFriendsListHoldsEachFriendOnceWithItsPicture()
    {
        OpenVk();
        Ok("click btn_vksetting_login");
        Ok("click btn_vksetting_friends");
        Ok("click btn_vksetting_friends_back");
        Ok("click btn_vksetting_friends");

        Transform content = Play.Find("obj_vksetting_friends_content").transform;
        Assert.Equal(3, content.childCount);
        for (int i = 0; i < content.childCount; i++)
            Assert.Equal(100, content.GetChild(i).Find("spr_dialog_icon_user").GetComponent<Image>().sprite.texture.width);
    }

    // The token runs out (the account's token_expires_in, ten minutes of game time), so VK leaves the friends
    // list unanswered; the next scene logs out, shows it in the settings and tells it once.
    [Fact]
    public void ExpiredVkTokenLogsOutAndTellsOnceOnTheNextScene()
    {
        OpenVk();
        Ok("click btn_vksetting_login");
        Play.Frames(36000);
        Ok("click btn_vksetting_friends");
        Assert.True(Active("txt_vksetting_friends_loading"));
        Ok("click btn_vksetting_friends_back");
        Ok("click btn_vksetting_close");
        Ok("click btn_settings_close");

        Ok("click btn_lvl_1");
        WaitFor("level");
        Assert.True(Active("dlg_info_active"));
        Assert.Equal(Row("str_vksetting_response"), Label("txt_info_message"));
        Ok("click btn_info_close");
        Ok("click btn_settings");
        Assert.True(Active("btn_settings_fb"));
        Ok("click btn_settings_vk");
        Assert.Equal(Row("str_vksetting_login"), Label("txt_vksetting_log_state"));
        Assert.Equal("", Label("txt_vksetting_first_name"));
        Ok("click btn_vksetting_close");
        Ok("click btn_settings_close");

        Touch("element_8_0");
        Ok("click btn_win_next");
        WaitFor("menu");
        Assert.False(Active("dlg_info_active"));
    }

    // Level 1's tutorial steps are sent and saved once, also when replayed after a restart.
    [Fact]
    public void LevelOneTutorialEventsAreSavedOnce()
    {
        string[] steps = { "dev_start_tutorial_level", "dev_jump", "dev_get_body", "dev_get_hands", "dev_get_legs", "dev_complete_tutorial_level" };
        for (int run = 0; run < 2; run++)
        {
            if (run == 0) Play.Start(); else Host.Launcher.Start(Play.DataPath);
            var log = Capture();
            Ok("click btn_lvl_1");
            WaitFor("level");
            Ok("send obj_common PlayerJump");
            foreach (int x in new[] { 2, 4, 6 })
            {
                Touch("element_" + x + "_0");
                Ok("click button_use");
            }
            Touch("element_8_0");

            Assert.Equal(run == 0 ? steps.Length : 0, log.Count(line => line.Contains("category=Tutorial")));
            Assert.Equal(steps, Saved());
        }
    }

    // Picking a part up while the free-hint tutorial is up adds no second action; one tap is the free hint only.
    [Fact]
    public void OneTapOnTheHintTutorialGivesOnlyTheFreeHint()
    {
        StartLevelTwo();
        var goldkey = Play.Find("model_goldkey").GetComponent<ModelGoldkey>();
        goldkey.ChangeCount(4);

        Touch("element_2_3");
        Ok("click button_use");
        Ok("click spr_tutorial_frame");

        Assert.Equal(4, goldkey.GetCount());
        Assert.True(Active("obj_panel_hint_arrow"));
        Assert.False(Active("dlg_deficit_active"));
    }

    // Level 2 points at the free hint, then at the retry button; its first win points at the stars.
    [Fact]
    public void LevelTwoShowsTheHintAndRetryTutorialsThenTheRepassingOneOnItsFirstWin()
    {
        StartLevelTwo();

        Assert.Equal(Row("str_tutorial_hint_free"), Label("txt_tutorial_dialog_message"));
        Assert.False(Active("obj_canvas_tutorial_clk"));
        Ok("click spr_tutorial_frame");
        Assert.True(Active("obj_panel_hint_arrow"));
        Assert.True(Play.Find("model_level").GetComponent<ModelLevel>().GetValue("player_info", "hint_free_done", false));
        Assert.False(Active("dlg_deficit_active"));

        Assert.Equal(Row("str_tutorial_button_retry"), Label("txt_tutorial_dialog_message"));
        Ok("click obj_canvas_tutorial_clk");
        Assert.False(Active("dlg_tutorial_active"));

        Touch("element_22_3");
        Play.Frames(5);
        Assert.True(Active("dlg_tutorial_active"));
        Assert.Equal(Row("str_tutorial_repassing_level"), Label("txt_tutorial_dialog_message"));
        Ok("click obj_canvas_tutorial_clk");
        Assert.Equal(new[] { "quest_button", "hint_free", "button_retry", "repassing_level" }, Saved());

        Ok("click btn_win_retry");
        WaitFor("level");
        Touch("element_22_3");
        Play.Frames(5);
        Assert.False(Active("dlg_tutorial_active"));
    }
}
