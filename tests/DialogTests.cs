using System;
using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The dialogs shared by the menu and the level: bank, quests, collection, skins, settings and Facebook, played in the
/// menu scene as the player does.
/// </summary>
public class DialogTests
{
    static int Keys() => Play.Find("model_goldkey").GetComponent<ModelGoldkey>().GetCount();

    static string Text(string name) => Play.Find(name).GetComponent<Text>().text;

    static string Row(string id) => Play.Find("obj_common").GetComponent<GameXmlParser>().GetRowText(id);

    static bool Shown(string dialog) => Play.Find(dialog + "_active").activeSelf;

    static void Click(string name)
    {
        Assert.Equal("ok", Play.Run("click " + name));
        Play.Frames(2);
    }

    // A save with the player at this level and these keys, the given save values, then a start on it.
    static void StartWith(int maxLevel, int keys, params string[] variableGroupValue)
    {
        Play.Start();
        var data = Play.Find("obj_global").GetComponent<LevelXmlParser>();
        data.UpdateValueSave("player_info", "max_level", maxLevel.ToString());
        data.UpdateValueSave("player_info", "goldkey_count", keys.ToString());
        for (int i = 0; i < variableGroupValue.Length; i += 3)
            data.UpdateValueSave(variableGroupValue[i + 1], variableGroupValue[i], variableGroupValue[i + 2]);
        Launcher.Start(Play.DataPath);
    }

    // The counter shows the saved keys and moves into the bank; offline, the bank answers with the message.
    [Fact]
    public void BankShowsTheKeysAndTellsWhenOffline()
    {
        StartWith(1, 7);
        Assert.Equal("7", Text("txt_panel_goldkey_count"));

        Click("int_panel_goldkey");
        Assert.True(Shown("dlg_bank"));
        Assert.Equal("dlg_bank", Play.Find("int_panel_goldkey").transform.parent.name);

        Assert.Equal("ok", Play.Run("network off"));
        Click("btn_bank_earn");
        Assert.True(Shown("dlg_info"));
        Assert.Equal(Row("str_info_internet_disconnect"), Text("txt_info_message"));
        Assert.Equal(7, Keys());

        Click("btn_info_close");
        Click("btn_bank_close");
        Assert.False(Shown("dlg_bank"));
        Assert.Equal("obj_canvas", Play.Find("int_panel_goldkey").transform.parent.name);
    }

    // A quest completed by its game event gives its reward keys from the quest dialog; the slot waits for
    // tomorrow, and the panel's sign goes once all are seen and taken.
    [Fact]
    public void CompletedQuestGivesItsRewardKeys()
    {
        StartWith(2, 0);
        var quests = Play.Find("model_quest").GetComponent<ModelQuest>();
        int slot = quests.GetList().FindIndex(q => q.Category != ModelQuest.categoryWinOneLevel);
        var quest = quests.GetList()[slot];
        Assert.True(Play.Find("spr_panel_quest_sign").activeSelf);
        // Seen unfinished first, the slot shows its progress instead of the get button.
        Click("int_panel_quest");
        Assert.False(Play.Find("quest_slot_" + slot).transform.Find("btn_slot_get").gameObject.activeSelf);
        Click("btn_quest_close");
        quests.TryChangeProgress(quest.Category, -1, quest.ProgressMax);

        Click("int_panel_quest");
        Assert.True(Shown("dlg_quest"));
        Assert.Equal(quest.RewardCount.ToString(), Play.Find("quest_slot_" + slot + "/txt_slot_reward_count").GetComponent<Text>().text);
        Assert.True(Play.Find("quest_slot_" + slot + "/btn_slot_get").activeSelf);
        int other = slot == 0 ? 1 : 0;
        Assert.Equal("0/" + quests.GetList()[other].ProgressMax, Play.Find("quest_slot_" + other + "/txt_slot_progress_count").GetComponent<Text>().text);

        Click("quest_slot_" + slot + "/btn_slot_get");
        Assert.Equal(quest.RewardCount, Keys());
        Assert.True(Play.Find("quest_tomorrow_" + slot).activeSelf);
        Assert.Equal(ModelQuest.stateTaked, quests.GetStateSlot(slot));
        Play.Frames(60);
        Assert.Equal(quest.RewardCount.ToString(), Text("txt_panel_goldkey_count"));

        Click("btn_quest_close");
        Assert.False(Shown("dlg_quest"));
        Assert.False(Play.Find("spr_panel_quest_sign").activeSelf);
    }

    // An item with all its parts is crafted for keys (short of keys, the deficit dialog names the missing ones),
    // and the panel's sign for a full item goes.
    [Fact]
    public void FullItemIsCraftedForKeysAndAskedForWhenShort()
    {
        StartWith(4, 0, "collection_item_params", "collection_item_1", "crafted = False; parts = True,True,True,True,True");
        var collection = Play.Find("model_collection").GetComponent<ModelCollection>();
        int price = collection.GetPrice(0);
        Play.Find("model_goldkey").GetComponent<ModelGoldkey>().ChangeCount(price - 1);

        Assert.True(Play.Find("spr_panel_collection_sign").activeSelf);
        Click("int_panel_collection");
        Assert.True(Shown("dlg_collection"));
        Assert.Equal("0/15", Text("txt_collection_counter"));
        Click("items_slot_0/btn_slot_craft");
        Assert.True(Shown("dlg_deficit"));
        Assert.Equal("1", Text("txt_deficit_dialog_goldkey"));
        Assert.Equal(price - 1, Keys());

        Click("btn_deficit_close");
        Play.Find("model_goldkey").GetComponent<ModelGoldkey>().ChangeCount(1);
        Click("items_slot_0/btn_slot_craft");
        Assert.Equal(0, Keys());
        Assert.Equal("1/15", Text("txt_collection_counter"));
        Assert.Null(GameObject.Find("items_slot_0"));
        Click("btn_collection_close");
        Assert.False(Play.Find("spr_panel_collection_sign").activeSelf);

        Launcher.Start(Play.DataPath);
        Assert.True(Play.Find("model_collection").GetComponent<ModelCollection>().GetItemsList()[0].Crafted);
        Assert.Null(Play.Find("items_slot_0"));
    }

    // A skin is bought with keys (deficit when short), equipped, and both are kept in the save.
    [Fact]
    public void SkinIsBoughtEquippedAndSaved()
    {
        StartWith(5, 0);
        var skin = Play.Find("obj_global").GetComponent<ChangeSkin>();
        int price = skin.GetPrice(1);
        string name = skin.GetAllSkinsName()[1];

        Click("int_panel_skins");
        Assert.True(Shown("dlg_skins"));
        Assert.Equal(price.ToString(), Play.Find("skin_slot_1/btn_slot_buy/txt_slot_reward_count").GetComponent<Text>().text);
        Click("skin_slot_1/btn_slot_buy");
        Assert.True(Shown("dlg_deficit"));
        Assert.Equal(price.ToString(), Text("txt_deficit_dialog_goldkey"));
        Click("btn_deficit_close");

        Play.Find("model_goldkey").GetComponent<ModelGoldkey>().ChangeCount(price + 2);
        Click("skin_slot_1/btn_slot_buy");
        Assert.Equal(2, Keys());
        Assert.False(Play.Find("skin_slot_1").transform.Find("btn_slot_buy").gameObject.activeSelf);
        Click("skin_slot_1/btn_slot_equip");
        Assert.Equal(name, skin.GetCurSkinName());
        Assert.Equal("skin_slot_1", Play.Find("txt_skins_equiped").transform.parent.name);

        Launcher.Start(Play.DataPath);
        Assert.Equal(name, Play.Find("obj_global").GetComponent<ChangeSkin>().GetCurSkinName());
        Assert.True(Play.Find("obj_global").GetComponent<ChangeSkin>().GetAllUnlocked()[1]);
        Assert.Equal("skin_slot_1", Play.Find("txt_skins_equiped").transform.parent.name);
        Assert.False(Play.Find("skin_slot_1").transform.Find("btn_slot_buy").gameObject.activeSelf);
    }

    // Trail effects, on their own tab: bought with keys, equipped onto the trail material, kept in the save.
    [Fact]
    public void TrailEffectIsBoughtAndAppliedToTheTrail()
    {
        StartWith(5, 0);
        var skin = Play.Find("obj_global").GetComponent<ChangeSkin>();
        Play.Find("model_goldkey").GetComponent<ModelGoldkey>().ChangeCount(skin.GetPriceFx(1));

        Click("int_panel_skins");
        Click("btn_skins_tab_fx");
        Assert.True(Play.Find("obj_skins_tab_fx").activeSelf);
        Assert.False(Play.Find("obj_skins_tab_skins").activeSelf);
        Click("skin_slot_fx_1/btn_slot_buy");
        Assert.Equal(0, Keys());
        Click("skin_slot_fx_1/btn_slot_equip");
        Assert.Same(skin.GetFxList()[1], skin.matFx.mainTexture);

        Launcher.Start(Play.DataPath);
        skin = Play.Find("obj_global").GetComponent<ChangeSkin>();
        Assert.Equal(1, skin.GetCurFxIndex());
        Assert.True(skin.GetAllUnlockedFx()[1]);
    }

    // The music switch is saved and mutes the music, also after a restart; support opens its page; credits scroll.
    [Fact]
    public void SettingsSwitchesAreSavedAndSupportOpensItsPage()
    {
        var lines = new List<string>();
        EngineHost.Log = lines.Add;
        try
        {
            Play.Start();
            Click("btn_settings");
            Assert.True(Shown("dlg_settings"));
            Assert.Equal("ok", Play.Run("toggle chk_settings_toggle_musik off"));
            Assert.False(Play.Find("model_level").GetComponent<ModelLevel>().GetValue("settings", "musik", true));
            Assert.True(Play.Find("aud_menu_theme").GetComponent<AudioSource>().mute);
            Assert.False(Play.Find("aud_get_key").GetComponent<AudioSource>().mute);

            Click("btn_settings_support");
            Click("btn_support_email");
            Assert.Contains(lines, line => line.StartsWith("OpenURL: http"));
            Click("btn_support_credits");
            float y = Play.Find("obj_credits_rows").transform.localPosition.y;
            Play.Frames(10);
            Assert.True(Play.Find("obj_credits_rows").transform.localPosition.y > y);

            Launcher.Start(Play.DataPath);
            Assert.False(Play.Find("chk_settings_toggle_musik").GetComponent<Toggle>().isOn);
            Assert.True(Play.Find("aud_menu_theme").GetComponent<AudioSource>().mute);
            Assert.True(Play.Find("chk_settings_toggle_sound").GetComponent<Toggle>().isOn);
        }
        finally
        {
            EngineHost.Log = Console.WriteLine;
        }
    }

    // The settings' Facebook button logs in (only its button stays, with the logout hint) and out again;
    // the authentication dialog logs in and closes.
    [Fact]
    public void FacebookLogsInAndOutFromSettingsAndAuthentication()
    {
        Play.Start();
        var fb = Play.Find("model_fb").GetComponent<FBHandler>();
        Click("btn_settings");
        Click("btn_settings_fb");
        Assert.True(fb.IsLogin());
        Assert.False(Play.Find("btn_settings_vk").activeSelf);
        Assert.True(Play.Find("txt_settings_logout").activeSelf);

        Click("btn_settings_fb");
        Assert.False(fb.IsLogin());
        Assert.True(Play.Find("btn_settings_vk").activeSelf);
        Assert.False(Play.Find("txt_settings_logout").activeSelf);
        Click("btn_settings_close");

        Assert.Equal("ok", Play.Run("send dlg_authentication Show"));
        Assert.True(Shown("dlg_authentication"));
        Click("btn_authentication_fb");
        Assert.True(fb.IsLogin());
        Assert.False(Shown("dlg_authentication"));
    }
    // Offline, the deficit's buy and earn and the settings' Facebook button tell so and change nothing.
    [Fact]
    public void OfflineDeficitAndFacebookTellAndChangeNothing()
    {
        StartWith(5, 0);
        Click("int_panel_skins");
        Click("skin_slot_1/btn_slot_buy");
        Assert.Equal("ok", Play.Run("network off"));
        foreach (string button in new[] { "btn_deficit_buy", "btn_deficit_earn" })
        {
            Click(button);
            Assert.Equal(Row("str_info_internet_disconnect"), Text("txt_info_message"));
            Assert.True(Shown("dlg_deficit"));
            Click("btn_info_close");
        }
        Play.Frames(120);
        Assert.Equal(0, Keys());

        Click("btn_deficit_close");
        Click("btn_skins_close");
        Click("btn_settings");
        Click("btn_settings_fb");
        Assert.True(Shown("dlg_info"));
        Assert.False(Play.Find("model_fb").GetComponent<FBHandler>().IsLogin());
    }

    // Quests rotate daily: the next day a slot whose reward was taken gets a new quest; a completed one keeps waiting.
    [Fact]
    public void NextDayATakenQuestIsReplacedAndACompletedOneKept()
    {
        StartWith(2, 0);
        var quests = Play.Find("model_quest").GetComponent<ModelQuest>();
        var list = quests.GetList();
        int taken = list.FindIndex(q => q.Category != ModelQuest.categoryWinOneLevel);
        int kept = list.FindIndex(taken + 1, q => q.Category != ModelQuest.categoryWinOneLevel && q.Category != list[taken].Category);
        quests.TryChangeProgress(list[taken].Category, -1, list[taken].ProgressMax);
        quests.TryChangeProgress(list[kept].Category, -1, list[kept].ProgressMax);
        Click("int_panel_quest");
        Click("quest_slot_" + taken + "/btn_slot_get");

        Launcher.Start(Play.DataPath);
        quests = Play.Find("model_quest").GetComponent<ModelQuest>();
        Assert.Equal(ModelQuest.stateTaked, quests.GetStateSlot(taken));

        var data = Play.Find("obj_global").GetComponent<LevelXmlParser>();
        double yesterday = DateTime.Now.AddDays(-1).Ticks / TimeSpan.TicksPerSecond;
        data.UpdateValueSave("quest_common", "quest_complete_seconds", yesterday.ToString());
        Launcher.Start(Play.DataPath);
        quests = Play.Find("model_quest").GetComponent<ModelQuest>();
        Assert.Equal(ModelQuest.stateNew, quests.GetStateSlot(taken));
        Assert.Equal(0, quests.GetList()[taken].ProgressCurrent);
        Assert.Equal(ModelQuest.stateCompleted, quests.GetStateSlot(kept));
        Assert.True(Play.Find("spr_panel_quest_sign").activeSelf);
    }

    // The last item crafted replaces the list by the megacraft button, which answers "coming soon".
    [Fact]
    public void LastCraftedItemLeadsToTheMegacraft()
    {
        var save = new List<string>();
        for (int i = 1; i <= 15; i++)
            save.AddRange(new[] { "collection_item_params", "collection_item_" + i, "crafted = " + (i < 15) + "; parts = True,True,True,True,True" });
        StartWith(4, 100, save.ToArray());

        Click("int_panel_collection");
        Assert.Equal("14/15", Text("txt_collection_counter"));
        Assert.False(Play.Find("btn_collection_megacraft").activeSelf);
        Click("items_slot_14/btn_slot_craft");
        Assert.Equal("15/15", Text("txt_collection_counter"));
        Assert.False(Play.Find("obj_collection_items").activeSelf);
        Click("btn_collection_megacraft");
        Assert.True(Play.Find("obj_collection_video_soon").activeSelf);
    }
}
