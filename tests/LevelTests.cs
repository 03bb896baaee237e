/*
 * Plays the level scene through the host's text commands, then runs frames and reads objects,
 * components and the save. "click" presses a button, "send" passes a message with arguments to a
 * named object, and "touch", "hit" and "leave" fire contacts between two named objects. "place"
 * and "velocity" set the hero's position and speed. Helpers start a level from the menu after
 * writing max_level to the save, wait for a scene by name, and pick parts up by touching a level 2
 * cell and pressing use. Most positions are checked as whole cells of 1.28 units.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level scene played through the host: level 1 is the tutorial (body, hands, feet, door), level 2 holds one of
/// every element, levels 3 to 76 a start, ground and a door.
/// </summary>
public class LevelTests
{
    // A returning player whose save has reached the level starts it from the menu.
    static void StartLevel(int level)
    {
        // Level 1 is open on a fresh start. A higher level needs max_level in the save and a
        // restart, so the menu reads the new value.
        Play.Start();
        if (level > 1)
        {
            Play.Find("obj_global").GetComponent<LevelXmlParser>().UpdateValueSave("player_info", "max_level", level.ToString());
            Host.Launcher.Start(Play.DataPath);
        }
        Ok("click btn_lvl_" + level);
        WaitFor("level");
    }

    static void WaitFor(string scene)
    {
        // Waits at most 120 frames for the scene change. The assert then fails naming the scene
        // that is actually active, and two more frames let the new scene finish starting.
        for (int i = 0; i < 120 && SceneManager.GetActiveScene().name != scene; i++)
            Play.Frames(1);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Play.Frames(2);
    }

    static void Ok(string command) => Assert.Equal("ok", Play.Run(command));

    static GameController Game => Play.Find("obj_common").GetComponent<GameController>();
    static ModelGoldkey Goldkey => Play.Find("model_goldkey").GetComponent<ModelGoldkey>();
    static LevelXmlParser Data => Play.Find("obj_global").GetComponent<LevelXmlParser>();
    static GameObject Player => Play.Find("player");
    /// <summary>
    /// activeInHierarchy is false under a hidden parent, so a child counts as shown only if every
    /// parent is active too.
    /// </summary>
    static bool Active(string name) => Play.Find(name).activeInHierarchy;

    // The collider that matches the parts the hero has now.
    static string Shape => Play.Find("player_colliders").GetComponentsInChildren<PlayerCollision>().First().name;

    /// <summary>
    /// The contact comes from the hero's current collider, so Shape is read again on every touch as
    /// the parts change.
    /// </summary>
    static void Touch(string other) => Ok("touch " + Shape + " " + other);

    // Level 2: the body lies at (2, 3), the hands at (3, 3), the feet at (4, 3), the shovel at (5, 3).
    static void PickUp(params int[] cells)
    {
        // Each cell is touched and then the use button pressed, which is what takes the part in.
        foreach (int x in cells)
        {
            Touch("element_" + x + "_3");
            Ok("click button_use");
        }
    }

    /// <summary>
    /// Collects every object under obj_field_game that has the tag, obj_field_game included.
    /// Dropped parts show up here under the tags Item1 to Item6.
    /// </summary>
    static List<GameObject> Field(string tag) =>
        Play.Find("obj_field_game").GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(o => o.tag == tag).ToList();

    // The part of hint n shown on use.
    static bool Arrow(int n) => Play.Find("element_hint_" + n).transform.GetChild(0).gameObject.activeSelf;

    /// <summary>
    /// Replaces EngineHost.Log with a list writer and returns the list, so every line logged from
    /// then on lands in it.
    /// </summary>
    static List<string> Capture()
    {
        var log = new List<string>();
        EngineHost.Log = log.Add;
        return log;
    }

    /// <summary>
    /// Reads the English strings file in StreamingAssets directly. First throws if no row has the
    /// id.
    /// </summary>
    static string Row(string id) => XDocument.Load(Path.Combine(Play.DataPath, "StreamingAssets", "strings_en.xml"))
        .Descendants("row").First(row => (string)row.Element("id") == id).Element("text").Value;

    // ------------------------------------------------------------------------------------------------------------
    // Play a level

    [Fact]
    public void PlayingALevelBuildsItsGridAndCollectedKeysStayGone()
    {
        StartLevel(2);

        // Cell (x, y) is centred at (x * 1.28, -y * 1.28), so P001 at (0, 3) puts the hero at (0,
        // -3.84). The ground line of row 4 spans columns 0 to 26, so its centre is at 13 * 1.28.
        // The right border sits at the right edge of column 26: 26 * 1.28 + 0.64 = 33.92.
        Assert.Equal("Item1", GameObject.Find("element_2_3").tag);
        Assert.Equal("Goldkey", GameObject.Find("element_8_3").tag);
        Assert.False(Play.Find("element_1_4_left").activeSelf);      // ground beside ground: no edge
        Assert.True(Play.Find("element_0_4_left").activeSelf);
        Assert.NotNull(GameObject.Find("element_second_plan_0_0"));
        // Counts the hint objects numbered 0 to 29 that exist; there are 24, the count the parser
        // reads for level 2.
        Assert.Equal(24, Enumerable.Range(0, 30).Count(i => Play.Find("element_hint_" + i) != null));
        var line = GameObject.Find("ground_line_0_4");
        Assert.Equal("GroundCollider", line.tag);
        Assert.Equal(13 * 1.28f, line.transform.position.x, 3);
        Assert.Equal(new Vector3(0, -3 * 1.28f, 0), Player.transform.position);
        Assert.Equal(26 * 1.28f + 0.64f, Game.borderRight.transform.position.x, 3);
        Assert.Equal("SprDefault_8", Play.Find("head").GetComponent<SpriteRenderer>().sprite.name);

        // Taking the key destroys its object and raises the count to one.
        Touch("element_8_3");
        Play.Frames(1);
        Assert.Equal(1, Goldkey.GetCount());
        Assert.Null(GameObject.Find("element_8_3"));

        // After the retry the key is not rebuilt, while its neighbour at (9, 3) is, and the count
        // stays at one.
        Ok("click obj_canvas_button_retry");
        WaitFor("level");
        Assert.Null(GameObject.Find("element_8_3"));
        Assert.NotNull(GameObject.Find("element_9_3"));
        Assert.Equal(1, Goldkey.GetCount());
    }

    // ------------------------------------------------------------------------------------------------------------
    // Control the hero

    [Fact]
    public void TheHeroMovesFlipsJumpsFromTheGroundPicksUpPartsAndDigs()
    {
        StartLevel(2);
        var body = Player.GetComponent<Rigidbody2D>();

        // "-1" moves left, at -6.5 on x, and flips the hero by a negative x scale. Releasing the
        // button stops it.
        Ok("send obj_common PlayerSideDown -1");
        Assert.Equal(-6.5f, body.velocity.x);
        Assert.True(Player.transform.localScale.x < 0);
        Ok("send obj_common PlayerSideUp");
        Assert.Equal(0f, body.velocity.x);

        // On the ground at the start, the head alone can jump, and headJump keeps that speed for
        // comparison.
        Ok("send obj_common PlayerJump");
        float headJump = body.velocity.y;
        Assert.True(headJump > 0);
        Ok("velocity player 0 0");
        // At y -0.84, between the row centres at 0 and -1.28, the hero is in the air, so the jump
        // gives no lift. It is then placed back on row 3 at -3.84.
        Ok("place player 0 -0.84");
        Play.Frames(10);
        Ok("send obj_common PlayerJump");
        Assert.Equal(0f, body.velocity.y);
        Ok("place player 0 -3.84");

        // Each part taken changes the active collider, whose name lists the parts the hero has.
        PickUp(2);
        Assert.True(Active("part_body"));
        Assert.Null(GameObject.Find("element_2_3"));
        Assert.Equal("player_collider_head_body", Shape);
        PickUp(3, 4);
        Assert.Equal("player_collider_head_body_hand_foot", Shape);
        Play.Frames(10);
        Ok("send obj_common PlayerJump");
        // With feet the hero jumps faster than with the head alone.
        Assert.True(body.velocity.y > headJump);

        // The shovel from (5, 3) appears as item_4_hand, and use sets the hands animator's
        // use_item_4.
        PickUp(5);
        Assert.NotNull(GameObject.Find("player_item/item_4_hand"));
        Ok("click button_use");
        Assert.True(Play.Find("hands").GetComponent<Animator>().GetBool("use_item_4"));
        // Digging the cell at (13, 3) removes its object and its id in the parser. It also removes
        // the vertical ground line of row 3, while the one of row 4 stays.
        Ok("touch item_4_hand element_13_3");
        Play.Frames(1);
        Assert.Null(GameObject.Find("element_13_3"));
        Assert.Equal("", Data.GetElementId(13, 3));
        Assert.Null(GameObject.Find("ground_line_13_3_vertical"));
        Assert.NotNull(GameObject.Find("ground_line_13_4_vertical"));
    }

    [Fact]
    public void FeetThatLandOutsideTheirSocketsFallOff()
    {
        StartLevel(2);
        PickUp(2, 4);

        // A foot check touching the ground makes the feet fall off as one Item3 object in the
        // field. The body stays on, and the check object is switched off.
        Ok("touch check_not_fit_foot ground_line_0_4");

        Assert.False(Active("part_body_foot_1"));
        Assert.True(Active("part_body"));
        Assert.Single(Field("Item3"));
        Assert.False(Active("check_not_fit_foot"));
    }

    [Fact]
    public void WingsFlapTwiceInTheAir()
    {
        StartLevel(2);
        PickUp(2, 7);
        var body = Player.GetComponent<Rigidbody2D>();
        // The hero is placed in the air. Each round zeroes the speed before the jump, so each lift
        // is the jump's own.
        Ok("place player 0 -0.84");

        var lifts = new List<float>();
        for (int i = 0; i < 3; i++)
        {
            Ok("velocity player 0 0");
            Ok("send obj_common PlayerJump");
            lifts.Add(body.velocity.y);
            Play.Frames(10);
        }

        // The first two jumps in the air give lift and the third gives none.
        Assert.True(lifts[0] > 0 && lifts[1] > 0);
        Assert.Equal(0f, lifts[2]);
    }

    // Each part number names its prefab.
    [Fact]
    public void CloneInventarySpawnsThePrefabEachNumberNames()
    {
        StartLevel(1);

        for (int number = 1; number <= 6; number++)
        {
            // The numbers 1 to 6 give objects tagged Item1 to Item6, each parented to
            // obj_field_game.
            var item = Game.CloneInventary(number, 1f, -1f);
            Assert.Equal("Item" + number, item.tag);
            Assert.Same(Play.Find("obj_field_game").transform, item.transform.parent);
        }
        // Number 0 spawns nothing and returns null.
        Assert.Null(Game.CloneInventary(0, 1f, -1f));
    }

    // ------------------------------------------------------------------------------------------------------------
    // Hazards and creatures

    [Fact]
    public void ThornsScatterTheParts()
    {
        StartLevel(2);
        PickUp(2, 3);

        // The thorns drop the body and the hands as one Item1 and one Item2, and the collider goes
        // back to the head alone.
        Touch("hazard_1_thorns");

        Assert.False(Active("part_body"));
        Assert.Equal("player_collider_head", Shape);
        Assert.Single(Field("Item1"));
        Assert.Single(Field("Item2"));
    }

    [Fact]
    public void LavaAndDropsKill()
    {
        // Each killer gets a fresh level. A kill shows the continue dialog, switches the colliders
        // off and makes the body kinematic.
        foreach (string killer in new[] { "ground_5_lava", "toxic_drop" })
        {
            StartLevel(2);

            Touch(killer);
            Play.Frames(2);

            Assert.True(Active("dlg_fail_continue_active"));
            Assert.False(Active("player_colliders"));
            Assert.True(Player.GetComponent<Rigidbody2D>().isKinematic);
        }
    }

    [Fact]
    public void TheSwampTakesThePartsThenTheSkull()
    {
        StartLevel(2);
        PickUp(2);

        // The first swamp touch takes the body without a fail. The stuck copy is found as the
        // untagged field object whose name starts with element_27_5_, holding a ground_8_stuck
        // clone.
        Touch("ground_8_swamp");
        Assert.False(Active("part_body"));
        Assert.False(Active("dlg_fail_continue_active"));
        var stuck = Field("Untagged").Single(o => o.name.StartsWith("element_27_5_"));
        Assert.NotNull(stuck.transform.Find("ground_8_stuck(Clone)"));

        // With only the skull left, the next touch ends in the fail dialog.
        Touch("ground_8_swamp");
        Play.Frames(2);
        Assert.True(Active("dlg_fail_continue_active"));
    }

    // The swamp takes the wings with the trunk, and the next touch kills the skull.
    [Fact]
    public void TheSwampTakesTheWingsWithTheOtherParts()
    {
        StartLevel(2);
        PickUp(2, 7);

        // The wings go with the body on the first touch, and the second touch kills the skull.
        Touch("ground_8_swamp");
        Assert.False(Active("part_body_wing_1"));

        Touch("ground_8_swamp");
        Play.Frames(2);
        Assert.True(Active("dlg_fail_continue_active"));
    }

    [Fact]
    public void AHardFallBreaksTheHeroExceptOnSoftGround()
    {
        StartLevel(2);
        PickUp(2);

        // Both falls use -30 on y. While the soft leaf is touched the body stays on; after
        // "leave", the same fall drops it as one Item1.
        Touch("ground_leaf_soft");
        Ok("velocity player 0 -30");
        Ok("hit " + Shape + " ground_line_0_4");
        Assert.True(Active("part_body"));

        Ok("leave " + Shape + " ground_leaf_soft");
        Ok("velocity player 0 -30");
        Ok("hit " + Shape + " ground_line_0_4");
        Assert.False(Active("part_body"));
        Assert.Single(Field("Item1"));
    }

    [Fact]
    public void TheDogBitesAPartAndDropsItAtTheFence()
    {
        StartLevel(2);
        PickUp(2);

        // The contact comes from the dog's cell to the hero's collider, and the bite takes the
        // body.
        Ok("touch element_20_3 " + Shape);
        Play.Frames(2);
        Assert.False(Active("part_body"));

        // At the fence the dog drops the body within half a unit either side of its own x.
        Ok("touch element_20_3 second_dog_fence");
        Play.Frames(2);
        var dropped = Assert.Single(Field("Item1"));
        Assert.InRange(dropped.transform.position.x - Play.Find("element_20_3").transform.position.x, -0.5f, 0.5f);
    }

    [Fact]
    public void TheVikingKnocksTheHeroBack()
    {
        StartLevel(2);
        // The hero is placed left of the viking's cell, which is centred at 19 * 1.28 = 24.32, so
        // the knockback pushes it left and up.
        Ok("place player 23.42 -3.84");

        Ok("touch element_19_3 " + Shape);
        Play.Frames(1);

        var body = Player.GetComponent<Rigidbody2D>();
        Assert.True(body.velocity.x < 0);
        Assert.True(body.velocity.y > 0);
    }

    [Fact]
    public void TheMummyWallTakesOnlyItsWishedPart()
    {
        StartLevel(2);

        // Without the wished part, the wall only plays its wish animation.
        Ok("touch element_14_3 " + Shape);
        Assert.True(Play.Find("element_14_3").GetComponent<Animator>().GetBool("show_wish"));

        // With body, hands and shovel, the wall takes the body and hides hint 19.
        PickUp(2, 3, 5);
        Assert.True(Active("player_item"));
        Ok("touch element_14_3 " + Shape);
        Play.Frames(2);
        Assert.False(Active("part_body"));
        Assert.False(Active("element_hint_19"));
        // The tool and the hand holding it go with the body.
        Assert.False(Active("player_item"));
    }

    [Fact]
    public void TheSandPlatformFallsWhenTouchedAndBreaksOnLanding()
    {
        StartLevel(2);
        var platform = Play.Find("element_11_1");

        // The touch makes the platform's body non-kinematic, so it falls.
        Ok("touch element_11_1 " + Shape);
        Play.Frames(1);
        Assert.False(platform.GetComponent<Rigidbody2D>().isKinematic);

        // Its contact with the ground destroys it.
        Ok("touch element_11_1 ground_line_0_4");
        Assert.Null(GameObject.Find("element_11_1"));
    }

    [Fact]
    public void TheHeroRespawnsAtTheLastCheckpoint()
    {
        StartLevel(2);
        // A checkpoint is touched before the death. Five keys pay the continue, whose price is 5
        // as the fail test shows. The hero then reappears at the checkpoint to three decimals.
        Touch("respawn_place");
        Touch("ground_5_lava");
        Goldkey.ChangeCount(5);

        Ok("click btn_fail_continue_key");
        Play.Frames(2);

        var place = GameObject.Find("respawn_place").transform.position;
        Assert.Equal(place.x, Player.transform.position.x, 3);
        Assert.Equal(place.y, Player.transform.position.y, 3);
    }

    // A checkpoint of an earlier play is gone after a retry; the respawn is at the level start.
    [Fact]
    public void AfterARetryTheHeroRespawnsAtTheStart()
    {
        StartLevel(2);
        // The checkpoint is touched and then the level is retried before the death, so the
        // continue puts the hero back at the start place.
        Touch("respawn_place");
        Ok("click obj_canvas_button_retry");
        WaitFor("level");
        Touch("ground_5_lava");
        Goldkey.ChangeCount(5);

        Ok("click btn_fail_continue_key");
        Play.Frames(2);

        Assert.True(Active("player_colliders"));
        Assert.Equal(Game.GetStartPlace().transform.position, Player.transform.position);
    }

    // ------------------------------------------------------------------------------------------------------------
    // Pickups

    [Fact]
    public void KeysCollectionPartsAndTheAlmanacArePickedUp()
    {
        StartLevel(2);

        // The key taken is written to the level's removed_element list in the save, which is why a
        // retry does not rebuild it.
        Touch("element_8_3");
        Assert.Equal(1, Goldkey.GetCount());
        Assert.Contains("element_8_3", Data.GetListFromSave("level2", "removed_element"));

        // The cell at (9, 3) holds collection part 2, and the cell at (10, 3) holds the almanac,
        // which opens the character dialog with its phrase.
        Touch("element_9_3");
        Assert.True(Play.Find("model_collection").GetComponent<ModelCollection>().IsPartTaked(2));

        Touch("element_10_3");
        Play.Frames(1);
        Assert.Null(GameObject.Find("element_10_3"));
        Assert.True(Active("dlg_character_active"));
        Assert.Equal(Row("int_dlg_character_ghost_almanac_1"), Play.Find("txt_character_phrase").GetComponent<Text>().text);
    }

    // The menu's key marker goes only once the level's gold key is taken, not for a part or the almanac.
    [Fact]
    public void OnlyTheGoldKeyTakenClearsTheMenusKeyMarker()
    {
        Play.Start();
        // max_level 3 leaves level 2 replayable from the menu with its key marker.
        Data.UpdateValueSave("player_info", "max_level", "3");
        Host.Launcher.Start(Play.DataPath);
        Ok("click btn_lvl_2");
        WaitFor("level");
        Touch("element_9_3");
        Touch("element_10_3");

        // After the part and the almanac, the marker is still on. On the replay below the part is
        // gone, and only taking the key at (8, 3) turns the marker off.
        Host.Launcher.Start(Play.DataPath);
        Assert.True(Play.Find("btn_lvl_key_2").activeSelf);

        Ok("click btn_lvl_2");
        WaitFor("level");
        Assert.Null(GameObject.Find("element_9_3"));
        Touch("element_8_3");
        Host.Launcher.Start(Play.DataPath);
        Assert.False(Play.Find("btn_lvl_key_2").activeSelf);
    }

    // ------------------------------------------------------------------------------------------------------------
    // Win a level

    [Fact]
    public void WinningShowsTheStarsPaysTheRewardAndUnlocksTheNextLevel()
    {
        StartLevel(1);

        // The door of level 1 is at (8, 0).
        Touch("element_8_0");
        Play.Frames(2);

        // Three white stars and a reward of 4, equal to the keys gained from zero. The hero is
        // hidden.
        Assert.True(Active("dlg_win_active"));
        for (int i = 1; i <= 3; i++)
            Assert.Equal(Color.white, Play.Find("spr_win_star_" + i + "_fill").GetComponent<Image>().color);
        Assert.Equal("4", Play.Find("txt_win_reward_count").GetComponent<Text>().text);
        Assert.Equal(4, Goldkey.GetCount());
        Assert.False(Player.activeSelf);

        // After next, level 2 opens in the menu, and the restart reads playerMaxLevel 2 from the
        // save.
        Ok("click btn_win_next");
        WaitFor("menu");
        Assert.True(Play.Find("btn_lvl_2").GetComponent<Button>().interactable);
        Host.Launcher.Start(Play.DataPath);
        Assert.Equal(2, Data.playerMaxLevel);

        // A replay at the same stars pays nothing more.
        Ok("click btn_lvl_1");
        WaitFor("level");
        Touch("element_8_0");
        Play.Frames(2);
        // The replay gets the same three stars and shows 0, so the count stays at 4.
        Assert.Equal("0", Play.Find("txt_win_reward_count").GetComponent<Text>().text);
        Assert.Equal(4, Goldkey.GetCount());
    }

    [Fact]
    public void ShareButtonsFollowTheLoginsAndHideOnceShared()
    {
        // Before any login only the social button shows.
        StartLevel(1);
        Touch("element_8_0");
        Play.Frames(2);
        Assert.True(Active("btn_win_social"));
        Assert.False(Active("btn_win_share_vk"));

        Ok("click btn_win_social");
        // The VK login through the authentication dialog shows only the VK share. Sharing then
        // hides it.
        Ok("click btn_authentication_vk");
        Play.Frames(2);
        Assert.True(Active("btn_win_share_vk"));
        Assert.False(Active("btn_win_share_fb"));
        Assert.False(Active("btn_win_social"));

        Ok("click btn_win_share_vk");
        Play.Frames(2);
        Assert.False(Active("btn_win_share_vk"));
    }

    [Fact]
    public void StarsFollowTheTimeFromTheFirstMove()
    {
        StartLevel(2);
        // The first move starts the timer. After 25 * 60 frames the time shows as 0:25, past the
        // 0:20 target, so the win gives 2 stars and a reward of 2 and saves the stars as 2.
        Ok("send obj_common PlayerSideDown 1");
        Ok("send obj_common PlayerSideUp");
        Play.Frames(25 * 60);

        Touch("element_22_3");
        Play.Frames(1);

        Assert.Equal(Color.white, Play.Find("spr_win_star_2_fill").GetComponent<Image>().color);
        Assert.NotEqual(Color.white, Play.Find("spr_win_star_3_fill").GetComponent<Image>().color);
        Assert.Equal("0:25", Play.Find("txt_win_time_current").GetComponent<Text>().text);
        Assert.Equal("0:20", Play.Find("txt_win_time_target").GetComponent<Text>().text);
        Assert.Equal("2", Play.Find("txt_win_reward_count").GetComponent<Text>().text);
        Assert.Equal(2, Play.Find("model_level").GetComponent<ModelLevel>().GetValue("level2", "stars_count", 0));
    }

    // ------------------------------------------------------------------------------------------------------------
    // Fail and continue

    [Fact]
    public void AFailOffersARespawnForKeysThenTheFailScreen()
    {
        StartLevel(2);
        Touch("ground_5_lava");
        Play.Frames(1);
        // The continue costs 5 keys. With none, the click opens the deficit dialog instead.
        Assert.Equal("5", Play.Find("txt_fail_continue_key_count").GetComponent<Text>().text);

        Ok("click btn_fail_continue_key");
        Play.Frames(1);
        Assert.True(Active("dlg_deficit_active"));

        // With exactly 5 keys the continue leaves 0 and puts the hero back at the start.
        Goldkey.ChangeCount(5);
        Ok("click btn_fail_continue_key");
        Play.Frames(2);
        Assert.Equal(0, Goldkey.GetCount());
        Assert.False(Active("dlg_fail_continue_active"));
        Assert.True(Active("player_colliders"));
        Assert.Equal(Game.GetStartPlace().transform.position, Player.transform.position);

        // After the second death, closing the continue shows the fail dialog with the reward timer
        // and without the earn button. The retry then reloads the level.
        Touch("ground_5_lava");
        Play.Frames(1);
        Ok("click btn_fail_continue_close");
        Play.Frames(2);
        Assert.True(Active("dlg_fail_active"));
        Assert.True(Active("obj_fail_reward_time"));
        Assert.False(Active("obj_fail_earn"));

        Ok("click btn_fail_retry");
        WaitFor("level");
        Assert.True(Active("player_colliders"));
    }

    [Fact]
    public void ARewardedVideoAlsoRespawns()
    {
        StartLevel(2);
        Touch("ground_5_lava");
        Play.Frames(1);

        // The video continue respawns without spending keys.
        Ok("click btn_fail_continue_earn");
        Play.Frames(2);

        Assert.False(Active("dlg_fail_continue_active"));
        Assert.True(Active("player_colliders"));
        Assert.Equal(0, Goldkey.GetCount());
    }

    [Fact]
    public void TheFreeRewardOnceItsTimerIsOverEarnsKeysAndANotification()
    {
        StartLevel(2);
        // The reward counter is set to 0 before the retry, so the reloaded level offers the earn
        // button on the fail screen.
        Data.UpdateValueSave("reward", "counter", "0");
        Ok("click obj_canvas_button_retry");
        WaitFor("level");
        var log = Capture();
        Touch("ground_5_lava");
        Play.Frames(1);
        Ok("click btn_fail_continue_close");
        Play.Frames(2);
        Assert.True(Active("obj_fail_earn"));

        // Earning gives 3 keys, shows them in obj_fail_get and logs a line starting
        // "[LocalNotification]".
        Ok("click btn_fail_earn");
        Play.Frames(2);

        Assert.Equal(3, Goldkey.GetCount());
        Assert.True(Active("obj_fail_get"));
        Assert.Equal("3", Play.Find("txt_fail_get_count").GetComponent<Text>().text);
        Assert.Contains(log, line => line.StartsWith("[LocalNotification]"));
    }

    // ------------------------------------------------------------------------------------------------------------
    // Hints

    [Fact]
    public void TheFirstHintIsFreeTheNextCostKeysOrShowTheDeficit()
    {
        StartLevel(2);
        // The price label shows 0 before the free hint and 3 after it, and hint_free_done is
        // saved.
        Assert.Equal("0", Play.Find("txt_panel_price").GetComponent<Text>().text);

        Ok("click btn_panel_hint");
        Assert.True(Arrow(0));
        Assert.True(Active("obj_panel_hint_arrow"));
        Assert.Equal("3", Play.Find("txt_panel_price").GetComponent<Text>().text);
        Assert.True(Play.Find("model_level").GetComponent<ModelLevel>().GetValue("player_info", "hint_free_done", false));

        // Taking the body hides hint 0 and brings the hint button back.
        PickUp(2);
        Assert.False(Active("element_hint_0"));
        Assert.True(Active("btn_panel_hint"));

        // With no keys the next hint opens the deficit dialog and hint 1 stays hidden. With 3 keys
        // it shows and uses them all.
        Ok("click btn_panel_hint");
        Assert.True(Active("dlg_deficit_active"));
        Assert.False(Arrow(1));

        Goldkey.ChangeCount(3);
        Ok("click btn_panel_hint");
        Assert.True(Arrow(1));
        Assert.Equal(0, Goldkey.GetCount());
    }

    // ------------------------------------------------------------------------------------------------------------
    // Ads

    [Fact]
    public void LevelsShowTheNativeAdIconButTheTutorialLevelItsOwnPicture()
    {
        StartLevel(1);
        // Level 1 shows the sprite tutorial_banner_1. On level 2 the icon's texture is the very
        // object ModelChartboost.GetIcon returns, and btn_native_ads sits under obj_canvas_ingame.
        Assert.Equal("tutorial_banner_1", Play.Find("second_banner_1_icon").GetComponent<SpriteRenderer>().sprite.name);

        StartLevel(2);
        var icon = GameObject.Find("element_second_plan_9_0/second_banner_1_icon").GetComponent<SpriteRenderer>();
        Assert.Same(Play.Find("Chartboost").GetComponent<ModelChartboost>().GetIcon(), icon.sprite.texture);
        Assert.Same(Play.Find("obj_canvas_ingame").transform, GameObject.Find("btn_native_ads").transform.parent);
    }

    [Fact]
    public void NoBannerOrInterstitialOnceAdsAreRemoved()
    {
        // Two passes on level 6. The second buys the removal before the door is touched.
        foreach (bool removed in new[] { false, true })
        {
            StartLevel(6);
            if (removed)
            {
                Ok("click int_panel_goldkey");
                UnityEngine.Purchasing.UnityPurchasing.PayNext = true;
                Ok("click btn_bank_package_3");
                Ok("click btn_bank_close");
            }
            var log = Capture();
            var door = Field("EndLevel").First();

            Touch(door.name);
            Ok("click btn_win_next");

            // Contains matches whole log lines, so each ad counts only through its exact line.
            Assert.Equal(!removed, log.Contains("[Appodeal] banner shown"));
            Assert.Equal(!removed, log.Contains("[Appodeal] interstitial shown"));
        }
    }

    // ------------------------------------------------------------------------------------------------------------
    // Replica bubbles

    [Fact]
    public void ReplicaBubblesShowPhrasesBesideTheHeroUnlessSwitchedOff()
    {
        StartLevel(1);
        // Waits at most 1200 frames for the bubble. Its phrase must be one of the five rows, and
        // it sits 0.6 to the right of the hero.
        for (int i = 0; i < 1200 && !Active("dlg_replica_active"); i++)
            Play.Frames(1);
        Assert.True(Active("dlg_replica_active"));
        string phrase = Play.Find("txt_replica_message").GetComponent<Text>().text;
        Assert.Contains(phrase, Enumerable.Range(1, 5).Select(i => Row("int_replica_phrase_" + i)));
        Play.Frames(1);
        Assert.Equal(Player.transform.position.x + 0.6f, Play.Find("dlg_replica").transform.position.x, 3);

        // With the replica toggle off, level 1 starts with the bubble hidden.
        Play.Start();
        Ok("click btn_settings");
        Ok("toggle chk_settings_toggle_replica off");
        Ok("click btn_lvl_1");
        WaitFor("level");
        Assert.False(Play.Find("dlg_replica").activeSelf);
    }

    // ------------------------------------------------------------------------------------------------------------
    // Camera and background

    [Fact]
    public void TheCameraFollowsTheHeroWithinTheLevelAndTheSkyFollowsSlower()
    {
        StartLevel(2);
        var camera = Play.Find("obj_camera").transform;
        // Half the view width for a view 8 units high: the aspect ratio times 4. At 16:9 that is
        // 7.11.
        float halfWidth = (float)Screen.width / Screen.height * 4f;
        Assert.Equal(81, Play.Find("obj_background_plane").transform.childCount);
        var extras = Play.Find("obj_field_game").GetComponentsInChildren<GroundExtraManager>();
        Assert.NotEmpty(extras);   // the torch beside each GROUND003
        Assert.All(extras, extra => Assert.Matches(@"_\d+$", extra.GetComponent<SpriteRenderer>().sprite.name));
        Assert.All(Play.Find("obj_field_game").GetComponentsInChildren<GroundCoverManager>(),
            cover => Assert.Matches(@"_\d+$", cover.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name));

        Play.Frames(120);
        // The camera is clamped to the level. The left edge at -0.64 plus halfWidth gives x 6.47
        // at 16:9, and y sits 4 above the bottom edge at -5.76, which is -1.76.
        Assert.Equal(halfWidth - 0.64f, camera.position.x, 2);
        Assert.Equal(-5 * 1.28f + 4f + 0.64f, camera.position.y, 2);

        Ok("place player 16 -3.84");
        Play.Frames(120);
        Assert.Equal(16f, camera.position.x, 1);
        // At x 16 the camera follows the hero, and the sky moves at 0.8 of the camera's x.
        Assert.Equal(camera.position.x * 0.8f, Play.Find("obj_background_plane").transform.position.x, 2);

        Ok("place player 100 -3.84");
        Play.Frames(120);
        // At x 100 the camera stops at the right edge 27 * 1.28 - 0.64 = 33.92 minus halfWidth.
        Assert.Equal(27 * 1.28f - halfWidth - 0.64f, camera.position.x, 2);
    }
}
