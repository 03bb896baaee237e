/*
 * Tests drive the game's menu scene through the Play harness. Play starts the game, finds objects
 * by name, runs text commands ("click", "mouse", "send", "network off") and advances frames. Most
 * tests first edit the save through LevelXmlParser or ModelLevel, then relaunch with
 * Host.Launcher.Start(Play.DataPath) so the menu rebuilds from the edited save. They then check
 * which objects are active, which buttons are interactable, sprite names, and label texts against
 * localized rows. After a relaunch, components are found again instead of reusing earlier
 * references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    // The menu has 5 screens of 15 level buttons and a last screen; locked levels and worlds; paging by arrows and swipes.
    [Fact]
    public void LevelSelectLocksLevelsAndPagesByArrowsAndSwipes()
    {
        // With the save Play.Start gives, the asserts expect only level 1 to be playable and world
        // 2's lock to be closed.
        Play.Start();

        Assert.True(Play.Find("btn_lvl_1").GetComponent<Button>().interactable);
        Assert.False(Play.Find("btn_lvl_2").GetComponent<Button>().interactable);
        // Five screens of 15 buttons give the last level id 75; scr_6 is the extra last screen.
        Assert.NotNull(Play.Find("btn_lvl_75"));
        Assert.NotNull(Play.Find("scr_6"));
        Assert.False(Play.Find("scr_2_lock").GetComponent<Button>().interactable);
        Assert.Equal(Row("str_screen_1"), Label("txt_pages_caption"));
        // On the first page there is nothing to go back to, so the left arrow is hidden.
        Assert.False(Play.Find("btn_arrow_left").activeSelf);

        // Play.Run answers "ok" when the command found its target and ran.
        Assert.Equal("ok", Play.Run("click btn_arrow_right"));
        Assert.Equal("- 2 -", Label("txt_pages_count"));
        Assert.Equal(Row("str_screen_2"), Label("txt_pages_caption"));
        Assert.True(Play.Find("btn_arrow_left").activeSelf);

        // Dragging 200 pixels from x 600 to x 400 pulls the content left, which moves forward from
        // page 2 to page 3.
        Swipe(600, 400);
        Assert.Equal("- 3 -", Label("txt_pages_count"));
        // A 20-pixel drag is too short to turn the page, so the count stays at 3.
        Swipe(400, 380);
        Assert.Equal("- 3 -", Label("txt_pages_count"));
        // A 200-pixel drag to the right goes back a page.
        Swipe(400, 600);
        Assert.Equal("- 2 -", Label("txt_pages_count"));

        // Four arrow clicks from page 2 reach page 6, the last one, where the right arrow hides.
        for (int i = 0; i < 4; i++)
            Play.Run("click btn_arrow_right");
        Assert.Equal("- 6 -", Label("txt_pages_count"));
        Assert.False(Play.Find("btn_arrow_right").activeSelf);
    }

    // Menu markers: stars won, a key still inside a passed level, a collection part not yet taken; the top level pulses.
    [Fact]
    public void LevelButtonsMarkStarsKeysAndPartsFromTheSave()
    {
        Play.Start();
        var data = Play.Find("obj_global").GetComponent<LevelXmlParser>();
        // A max_level of 3 makes levels 1 and 2 passed and level 3 the top. Save edits only show
        // after the relaunch below.
        data.UpdateValueSave("player_info", "max_level", "3");
        data.UpdateValueSave("level1", "stars_count", "2");
        Host.Launcher.Start(Play.DataPath);

        // With stars_count 2, stars 1 and 2 use the active sprite and star 3 does not.
        Assert.Equal("spr_star_active", Play.Find("btn_lvl_1_star_2").GetComponent<Image>().sprite.name);
        Assert.NotEqual("spr_star_active", Play.Find("btn_lvl_1_star_3").GetComponent<Image>().sprite.name);
        // Level 2 has no stars_count in this save, so its star markers stay hidden.
        Assert.False(Play.Find("btn_lvl_2_star_1").activeSelf);
        // The save has no collected key for level 2, so its key marker shows; level 1 shows none.
        Assert.False(Play.Find("btn_lvl_key_1").activeSelf);
        Assert.True(Play.Find("btn_lvl_key_2").activeSelf);
        Assert.True(Play.Find("btn_lvl_collect_1").activeSelf);
        Assert.False(Play.Find("btn_lvl_collect_3").activeSelf);
        // Only the top level's button is expected to carry the pulsing Animator.
        Assert.NotNull(Play.Find("btn_lvl_3").GetComponent<Animator>());

        data = Play.Find("obj_global").GetComponent<LevelXmlParser>();
        // Marking the key of level 2 as collected and taking collection item 1 should hide both
        // markers after the relaunch.
        data.UpdateValueSave("level2", "collected_keys", "1");
        Play.Find("model_collection").GetComponent<ModelCollection>().TakeItem(1);
        Host.Launcher.Start(Play.DataPath);

        Assert.False(Play.Find("btn_lvl_key_2").activeSelf);
        Assert.False(Play.Find("btn_lvl_collect_1").activeSelf);
    }

    // Unlock effect: back from a win the new level gets a fanfare, removed when the page changes.
    [Fact]
    public void UnlockedLevelGetsAFanfareUntilThePageChanges()
    {
        Play.Start();
        Play.Find("obj_global").GetComponent<LevelXmlParser>().UpdateValueSave("player_info", "max_level", "3");
        Host.Launcher.Start(Play.DataPath);
        // The unlock target is set after the launch and survives the trip through the loading
        // scene, so the menu rebuilt by Menu() sees it.
        Play.Find("obj_global").GetComponent<GlobalManager>().unlockLevel = 3;
        SceneManager.LoadScene("loading");
        Menu();
        // The fanfare object is given 31 frames to appear.
        Play.Frames(31);

        Assert.NotNull(GameObject.Find("fx_unlock_level"));
        // Any page change removes the fanfare.
        Play.Run("click btn_arrow_right");
        Assert.Null(GameObject.Find("fx_unlock_level"));
    }

    // With the stars a world asks for, its lock opens it for keys.
    [Fact]
    public void AWorldOpensForKeysWhenTheStarsSuffice()
    {
        // Three stars on each of the 15 levels of world 1 make 45, the count the opening dialog
        // shows below.
        StartAtWorldLock(stars: 3, keys: 25);
        // The price comes from model_logic, so the test does not hard-code it.
        int price = Logic("world2", "price_unlock");

        Assert.Equal("ok", Play.Run("click scr_2_lock"));
        Assert.True(Play.Find("dlg_opening_active").activeSelf);
        Assert.Equal("45/" + Logic("world2", "price_stars_unlock"), Label("txt_opening_stars_count"));
        Assert.Equal("ok", Play.Run("click btn_opening_unlock"));
        // The two frames let the dialog close and the lock update before the checks.
        Play.Frames(2);

        Assert.Equal(25 - price, Play.Find("model_goldkey").GetComponent<ModelGoldkey>().GetCount());
        Assert.True(Play.Find("model_level").GetComponent<ModelLevel>().GetValue("world2", "world_unlock", false));
        Assert.False(Play.Find("dlg_opening_active").activeSelf);
        Assert.False(Play.Find("scr_2_lock").activeSelf);
        Assert.True(Play.Find("btn_lvl_16").GetComponent<Button>().interactable);
        Assert.NotNull(GameObject.Find("fx_unlock_world"));
    }

    // World lock, the other ends: keys short, stars short, the unpaid store, no network; the world stays locked.
    [Fact]
    public void AWorldStaysLockedOnDeficitsTheUnpaidStoreAndNoNetwork()
    {
        // Five keys are fewer than the price, so the unlock opens the deficit dialog, which shows
        // the missing count: price minus 5.
        StartAtWorldLock(stars: 3, keys: 5);
        Play.Run("click scr_2_lock");
        Play.Run("click btn_opening_unlock");
        Assert.True(Play.Find("dlg_deficit_active").activeSelf);
        Assert.Equal((Logic("world2", "price_unlock") - 5).ToString(), Label("txt_deficit_dialog_goldkey"));
        Play.Run("click btn_deficit_close");
        Play.Frames(2);

        // The paid fast unlock is clicked without a purchase: no info dialog opens, the opening
        // dialog stays, and world 2 stays locked.
        Assert.Equal("ok", Play.Run("click btn_opening_fast_unlock"));
        Play.Frames(4);
        Assert.False(Play.Find("dlg_info_active").activeSelf);
        Assert.True(Play.Find("dlg_opening_active").activeSelf);
        Assert.False(Play.Find("model_level").GetComponent<ModelLevel>().GetValue("world2", "world_unlock", false));

        // With the network off, the same button shows the disconnect message instead.
        Assert.Equal("ok", Play.Run("network off"));
        Play.Run("click btn_opening_fast_unlock");
        Assert.Equal(Row("str_info_internet_disconnect"), Label("txt_info_message"));

        // One star per level gives 15, below the star price. The keys stay at 25 and the lock
        // stays.
        StartAtWorldLock(stars: 1, keys: 25);
        Play.Run("click scr_2_lock");
        Play.Run("click btn_opening_unlock");
        Assert.Equal(Row("str_info_deficit_stars"), Label("txt_info_message"));
        Assert.Equal(25, Play.Find("model_goldkey").GetComponent<ModelGoldkey>().GetCount());
        Assert.True(Play.Find("scr_2_lock").activeSelf);
    }

    // The panel counts down from the saved start; the chosen bonus adds 1-3 keys and restarts it.
    [Fact]
    public void DailyBonusCountsDownFromTheSaveAndGivesOneToThreeKeys()
    {
        Play.Start();
        var level = Play.Find("model_level").GetComponent<ModelLevel>();
        // The timer started 1000 seconds ago with a 43200-second period, so 42200 seconds remain.
        // That is 11 h 43 min 20 s, hence the "11:43:" prefix checked below.
        level.UpdateValue("bonus", "second", (Now() - 1000).ToString());
        level.UpdateValue("bonus", "counter", "43200");
        Host.Launcher.Start(Play.DataPath);
        Play.Frames(60);

        Assert.False(Play.Find("btn_panel_bonus_get").activeSelf);
        Assert.StartsWith("11:43:", Label("txt_panel_bonus_timer"));

        level = Play.Find("model_level").GetComponent<ModelLevel>();
        // A counter of 0 makes the bonus due at once, so the get button shows after the relaunch.
        level.UpdateValue("bonus", "counter", "0");
        Host.Launcher.Start(Play.DataPath);
        Assert.Equal("ok", Play.Run("click btn_panel_bonus_get"));
        Assert.Equal("ok", Play.Run("click btn_bonus_2"));
        Play.Frames(120);

        int keys = Play.Find("model_goldkey").GetComponent<ModelGoldkey>().GetCount();
        // The save starts with no keys, so the key count equals the bonus, which must be 1 to 3.
        Assert.InRange(keys, 1, 3);
        Assert.Equal(keys.ToString(), Label("txt_bonus_count"));
        Assert.False(Play.Find("dlg_bonus_active").activeSelf);
        Assert.False(Play.Find("btn_panel_bonus_get").activeSelf);
        // Taking the bonus resets the saved counter to 43200 seconds.
        Assert.Equal(43200, Play.Find("model_level").GetComponent<ModelLevel>().GetValue("bonus", "counter", (double)0));
    }

    // A later menu start shows the daily phrase once its saved time is due; closing it sets the next.
    [Fact]
    public void ASecondMenuStartShowsTheCharacterPhraseOnceDue()
    {
        var lines = new List<string>();
        // Log lines are captured so the start can be checked for a scheduled local notification.
        // The finally block puts Console.WriteLine back for later tests.
        EngineHost.Log = lines.Add;
        try
        {
            Play.Start();
            Assert.False(Play.Find("dlg_character_active").activeSelf);
            Assert.Contains(lines, line => line.StartsWith("[LocalNotification]"));
            var level = Play.Find("model_level").GetComponent<ModelLevel>();
            // The phrase became due 50 seconds ago: started 100 seconds back with a 50-second
            // counter.
            level.UpdateValue("character_phrase", "second", (Now() - 100).ToString());
            level.UpdateValue("character_phrase", "counter", "50");

            Host.Launcher.Start(Play.DataPath);
            Assert.True(Play.Find("dlg_character_active").activeSelf);
            // The shown phrase must be one of the five localized phrase rows.
            Assert.Contains(Label("txt_character_phrase"), Enumerable.Range(1, 5).Select(i => Row("int_dlg_character_phrase_" + i)));
            Assert.Equal("ok", Play.Run("click btn_character_close"));
            Play.Frames(2);
            Assert.False(Play.Find("dlg_character_active").activeSelf);

            // Closing the phrase saves a new due time, so the next start does not show it.
            Host.Launcher.Start(Play.DataPath);
            Assert.False(Play.Find("dlg_character_active").activeSelf);
        }
        finally
        {
            EngineHost.Log = Console.WriteLine;
        }
    }

    // After level 2 the menu points at the quest panel; its click opens the quests, and the hint is saved as done.
    [Fact]
    public void MenuTutorialAfterLevelTwoShowsOnceAndOpensTheQuests()
    {
        Play.Start();
        Play.Find("obj_global").GetComponent<LevelXmlParser>().UpdateValueSave("player_info", "max_level", "2");
        Host.Launcher.Start(Play.DataPath);
        // The tutorial dialog is given 40 frames to appear after the menu starts.
        Play.Frames(40);

        Assert.True(Play.Find("dlg_tutorial_active").activeSelf);
        Assert.Equal(Row("str_tutorial_quest_button"), Label("txt_tutorial_dialog_message"));
        // Clicking the highlighted frame closes the hint and opens the quest dialog.
        Assert.Equal("ok", Play.Run("click spr_tutorial_frame"));
        Play.Frames(2);
        Assert.False(Play.Find("dlg_tutorial_active").activeSelf);
        Assert.True(Play.Find("dlg_quest_active").activeSelf);

        // The hint is saved as done, so a relaunch does not show it again.
        Host.Launcher.Start(Play.DataPath);
        Play.Frames(40);
        Assert.False(Play.Find("dlg_tutorial_active").activeSelf);
    }

    // Which menu tutorial comes first for the level reached.
    [Fact]
    public void MenuTutorialFollowsTheLevelReached()
    {
        // Each pair is a max level and the id of the tutorial text expected first. Each pass
        // starts the game again.
        foreach (var (maxLevel, id) in new[] { (3, "collection_first"), (5, "skins_button") })
        {
            Play.Start();
            Play.Find("obj_global").GetComponent<LevelXmlParser>().UpdateValueSave("player_info", "max_level", maxLevel.ToString());
            Host.Launcher.Start(Play.DataPath);
            Play.Frames(40);

            Assert.Equal(Row("str_tutorial_" + id), Label("txt_tutorial_dialog_message"));
        }
    }

    // The cheat panel toggles, adds keys and moves the player's top level (with or without its world).
    [Fact]
    public void CheatPanelAddsKeysAndUnlocksLevels()
    {
        Play.Start();
        // The cheat buttons stay hidden until btn_cheat_show is clicked; the wins group stays
        // hidden even then.
        Assert.False(Play.Find("obj_cheat_buttons").activeSelf);
        Assert.Equal("ok", Play.Run("click btn_cheat_show"));
        Assert.False(Play.Find("obj_cheat_buttons_wins").activeSelf);

        // From an empty key count, the 10-key cheat makes both the panel label and the model read
        // 10.
        Assert.Equal("ok", Play.Run("click btn_cheat_goldkey_10"));
        Assert.Equal("10", Label("txt_panel_goldkey_count"));
        Assert.Equal(10, Play.Find("model_goldkey").GetComponent<ModelGoldkey>().GetCount());

        // The level cheat reloads through the loading scene; Menu() waits for the menu. Level 16
        // is the top level, yet world 2 stays locked, so its button is not playable.
        Assert.Equal("ok", Play.Run("click btn_cheat_level_16"));
        Menu();
        Assert.Equal(16, Play.Find("obj_global").GetComponent<LevelXmlParser>().playerMaxLevel);
        Assert.True(Play.Find("scr_2_lock").activeSelf);
        Assert.False(Play.Find("btn_lvl_16").GetComponent<Button>().interactable);

        // The panel is opened again on the reloaded menu before the section cheat is clicked.
        Play.Run("click btn_cheat_show");
        // The section cheat moves the top level to 31 and opens world 3's lock, making level 31
        // playable.
        Assert.Equal("ok", Play.Run("click btn_cheat_unlock_section"));
        Menu();
        Assert.Equal(31, Play.Find("obj_global").GetComponent<LevelXmlParser>().playerMaxLevel);
        Assert.False(Play.Find("scr_3_lock").activeSelf);
        Assert.True(Play.Find("btn_lvl_31").GetComponent<Button>().interactable);
    }

    // A save with the player at level 16 (world 2 closed), stars on each level of world 1 and keys; then a start.
    static void StartAtWorldLock(int stars, int keys)
    {
        // Levels 1 to 15 form world 1, so the star total is stars × 15; for example, stars 3 gives
        // 45.
        Play.Start();
        var data = Play.Find("obj_global").GetComponent<LevelXmlParser>();
        data.UpdateValueSave("player_info", "max_level", "16");
        data.UpdateValueSave("player_info", "goldkey_count", keys.ToString());
        for (int i = 1; i <= 15; i++)
            data.UpdateValueSave("level" + i, "stars_count", stars.ToString());
        Host.Launcher.Start(Play.DataPath);
    }

    // Back to the menu through the loading scene, as the cheats do.
    static void Menu()
    {
        // One frame lets the scene change begin. Up to 10 more wait for "menu" to become active,
        // and a last frame lets the menu start. It does not fail on timeout; the later asserts do.
        Play.Frames(1);
        for (int i = 0; i < 10 && SceneManager.GetActiveScene().name != "menu"; i++)
            Play.Frames(1);
        Play.Frames(1);
    }

    static void Swipe(float from, float to)
    {
        // The pointer stays at y 300. A start x greater than the end x drags left, which pages
        // forward.
        Play.Run("mouse " + from + " 300");
        Play.Run("send obj_common ScrollStartDrag");
        Play.Run("mouse " + to + " 300");
        Play.Run("send obj_common ScrollEndDrag");
    }

    static string Label(string name) => Play.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Localized text for a row id, read from the GameXmlParser on obj_common.
    /// </summary>
    static string Row(string id) => Play.Find("obj_common").GetComponent<GameXmlParser>().GetRowText(id);

    static int Logic(string group, string variable)
    {
        // Only the out value is used; the call's return value is ignored.
        Play.Find("model_logic").GetComponent<ModelLogic>().GetParameter(group, variable, out int value);
        return value;
    }

    /// <summary>
    /// Both operands are long, so the division keeps whole seconds of local time. These are the
    /// units the tests write into the saved "second" fields.
    /// </summary>
    static double Now() => DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
}
