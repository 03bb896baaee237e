/*
 * Drives the menu scene through the Play host to check how gold keys reach the player: a rewarded
 * video in the bank, a key pack bought in the store, and the ad-removal package. Each result is
 * read from the key model, from the panel text and, after Launcher.Start on the same data path,
 * from the save. A purchase goes through only on the click after UnityPurchasing.PayNext is set to
 * true; any other click leaves the count untouched. Log lines are captured by swapping
 * EngineHost.Log for a list writer, which is how the payment report and the interstitials are
 * counted. The last tests check the in-play ad and the VK profile with its invite slots.
 */
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The bank's keys by rewarded video and by purchase, the ad removal, and VK login with the invite list, played in
/// the menu scene; the in-play ad, on a level.
/// </summary>
public class AdsPurchaseVkTests
{
    /// <summary>
    /// The count held by the ModelGoldkey on model_goldkey, which the asserts compare with the
    /// panel label and with the save.
    /// </summary>
    static int Keys() => Play.Find("model_goldkey").GetComponent<ModelGoldkey>().GetCount();

    static string Text(string name) => Play.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// The host must answer every click with "ok". Ten frames then run so that what the click
    /// starts has time to reach the scene before the asserts read it.
    /// </summary>
    static void Click(string name)
    {
        Assert.Equal("ok", Play.Run("click " + name));
        Play.Frames(10);
    }

    [Fact]
    public void EarnInTheBankAddsTheKeysAndSavesThem()
    {
        Play.Start();
        Click("int_panel_goldkey");
        // The bank label holds the reward as a plain integer, and int.Parse throws on anything
        // else, so the test stops right there.
        int earn = int.Parse(Text("txt_bank_earn_goldkey"));
        Assert.True(earn > 0);

        Click("btn_bank_earn");
        // Sixty more frames let the reward reach both the model and the panel counter.
        Play.Frames(60);

        Assert.Equal(earn, Keys());
        Assert.Equal(earn.ToString(), Text("txt_panel_goldkey_count"));
        // Started again on the same data, the save still holds them.
        Launcher.Start(Play.DataPath);
        Assert.Equal(earn, Keys());
    }

    [Fact]
    public void KeyPackFailsOnTheUnpaidStoreAndArrivesOnlyWhenPaid()
    {
        Play.Start();
        Click("int_panel_goldkey");
        // The label shows the store's price as "$0.99", and the logged report below carries the
        // same amount as revenue=0.99 with currency USD.
        Assert.Equal("$0.99", Text("txt_bank_package_1_price"));
        int pack = int.Parse(Text("txt_bank_package_1_goldkey"));

        // PayNext is not set yet, so the purchase is declined and the count and the label both
        // stay at zero.
        Click("btn_bank_package_1");
        Assert.Equal(0, Keys());
        Assert.Equal("0", Text("txt_panel_goldkey_count"));

        var lines = new System.Collections.Generic.List<string>();
        // The log is captured only around the paid click, so Assert.Single sees the report of that
        // one purchase.
        EngineHost.Log = lines.Add;
        UnityPurchasing.PayNext = true;
        Click("btn_bank_package_1");
        // Console output comes back before the asserts, so the log lines that follow are printed
        // again.
        EngineHost.Log = System.Console.WriteLine;
        Assert.Equal(pack, Keys());
        Assert.Equal(pack.ToString(), Text("txt_panel_goldkey_count"));
        // The payment is reported once, with the store's price.
        Assert.Single(lines, line => line.Contains("transaction id=bank_package_1") && line.Contains("revenue=0.99") && line.Contains("currency=USD"));

        // Paid once only: the next purchase is declined again.
        Click("btn_bank_package_1");
        Assert.Equal(pack, Keys());
    }

    [Fact]
    public void AdRemovalIsKeptInTheSave()
    {
        Play.Start();
        var ads = Play.Find("model_ads").GetComponent<RewardsAds>();
        Click("int_panel_goldkey");
        // The package is not paid for yet, so the removal flag stays false and its bank entry
        // stays visible.
        Click("btn_bank_package_3");
        Assert.False(ads.IsRemoveInterstitialAndBanner());
        Assert.True(Play.Find("obj_bank_package_3").activeSelf);

        // Once paid, the removal flag is set and the obj_bank_package_3 entry is hidden; the
        // restart below reads both states back from the save.
        UnityPurchasing.PayNext = true;
        Click("btn_bank_package_3");
        Assert.True(ads.IsRemoveInterstitialAndBanner());
        Assert.False(Play.Find("obj_bank_package_3").activeSelf);

        Launcher.Start(Play.DataPath);
        Assert.True(Play.Find("model_ads").GetComponent<RewardsAds>().IsRemoveInterstitialAndBanner());
        Assert.False(Play.Find("obj_bank_package_3").activeSelf);
    }

    [Fact]
    public void InterstitialNotInTutorialLevelsNorTooSoonNorOnceAdsAreRemoved()
    {
        Play.Start();
        var printed = new System.Collections.Generic.List<string>();
        // The current writer is kept here, and the finally block puts it back even when an assert
        // throws.
        System.Action<string> log = EngineHost.Log;
        EngineHost.Log = printed.Add;
        try
        {
            var ads = Play.Find("model_ads").GetComponent<RewardsAds>();
            var global = Play.Find("obj_global").GetComponent<GlobalManager>();
            // An interstitial is seen only through the log lines that contain "interstitial
            // shown", so the count of those lines is the number shown.
            int Shown() => printed.FindAll(line => line.Contains("interstitial shown")).Count;

            // Level 5, with the tutorial levels not yet marked completed, shows nothing.
            global.selectLevel = 5;
            ads.ShowInterstitial();
            Assert.Equal(0, Shown());

            global.isTutorialLevelsCompleted = true;
            // With the tutorials done, at numberLevelShowAds the first call shows an ad. The call
            // right after it is refused because the redisplay interval has not passed.
            global.selectLevel = MainConsts.Consts.numberLevelShowAds;
            ads.ShowInterstitial();
            Assert.Equal(1, Shown());
            ads.ShowInterstitial();
            Assert.Equal(1, Shown());

            // The interval is divided by EngineHost.FrameStep to get a frame count, and the (int)
            // cast truncates. Adding two frames makes sure the interval has passed: an interval of
            // 30 with a step of 0.02 gives 1500 + 2 frames.
            Play.Frames((int)(MainConsts.Consts.timeRedisplayInterstitial / EngineHost.FrameStep) + 2);
            ads.ShowInterstitial();
            Assert.Equal(2, Shown());

            // The interval has passed again, so only the removal keeps the count at 2.
            Play.Frames((int)(MainConsts.Consts.timeRedisplayInterstitial / EngineHost.FrameStep) + 2);
            ads.RemoveInterstitialAndBanner();
            ads.ShowInterstitial();
            Assert.Equal(2, Shown());
        }
        finally
        {
            EngineHost.Log = log;
        }
    }

    // The in-play ads model stays across scenes, so a level started a minute later shows a new ad.
    [Fact]
    public void ALevelAMinuteLaterShowsANewInPlayAd()
    {
        Play.Start();
        // max_level 2 is written to the save and the game restarts, so the menu opens level 2.
        Play.Find("obj_global").GetComponent<LevelXmlParser>().UpdateValueSave("player_info", "max_level", "2");
        Launcher.Start(Play.DataPath);
        // The host's "show" command returns a description of the icon with its sprite. Two reads
        // are equal only if nothing changed.
        string Icon() => Play.Run("show element_second_plan_9_0/second_banner_1_icon");

        Click("btn_lvl_2");
        Play.Frames(60);
        string first = Icon();
        // 3600 frames stand for the minute between the two plays before the retry starts the level
        // again.
        Play.Frames(3600);
        Click("obj_canvas_button_retry");
        Play.Frames(60);

        Assert.Contains("sprite=", first);
        Assert.NotEqual(first, Icon());
    }

    [Fact]
    public void VkLoginThenInviteListFillsTheSlots()
    {
        Play.Start();
        Click("btn_settings");
        Click("btn_settings_vk");

        Click("btn_vksetting_login");
        var global = Play.Find("obj_global").GetComponent<GlobalManager>();
        Assert.Equal("210001", global.ownUserVKData.userId);
        Assert.Equal("Alex", Text("txt_vksetting_first_name"));
        Assert.Equal("Player", Text("txt_vksetting_last_name"));
        // The picture came through PicLoader: 100x100 from the blank file.
        Assert.Equal(100, Play.Find("spr_vksetting_user_icon").GetComponent<Image>().sprite.texture.width);

        // The friend list fills friendList with three entries. Slot obj_dialog_friend_number_i
        // shows friend i in list order, with a picture 100 pixels wide.
        Click("btn_vksetting_friends");
        Assert.Equal(3, global.friendList.Length);
        string[] names = { "Maria Friend", "Ivan Friend", "Olga Friend" };
        for (int i = 0; i < names.Length; i++)
        {
            Transform slot = Play.Find("obj_dialog_friend_number_" + i).transform;
            Assert.Equal(names[i], slot.Find("txt_dialog_friends_invite_name").GetComponent<Text>().text);
            Assert.Equal(100, slot.Find("spr_dialog_icon_user").GetComponent<Image>().sprite.texture.width);
        }
    }
}
