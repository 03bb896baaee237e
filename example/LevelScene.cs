/*
 * Builds the level scene by hand and wires each component's fields to the objects it creates.
 * Build runs in a fixed order. Make.Holder supplies the prefab parent, models come next, then the
 * canvas, the blackout, obj_common with GameController, the field, the hero, the camera and every
 * prefab GameController clones. After those come the canvas panels and dialogs, and
 * PlayerController is added last. Player lays out the hero's hierarchy, and PlayerParts later
 * finds its pieces by slash paths, so names in the two methods must match. Fx keeps one effect
 * object per name under the holder, so many scripts share it. Several private fields are set by
 * name through Make.Set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The "level" scene as the editor laid it out: obj_common with the game controller, the field,
    /// the hero with his parts, colliders and ground checks, the camera and sky, the in-game canvas
    /// with the controls, hint and star panels, the win, fail and replica dialogs, and the prefabs
    /// GameController clones from the level data.
    /// </summary>
    public static class LevelScene
    {
        /// <summary>
        /// Parent of every prefab and effect made here; Build sets it first, and Prefab,
        /// Sprite-based prefabs and Fx all rely on it, so none of them may run before Build. Each
        /// Build replaces it with a fresh holder, so Fx sharing only spans one build.
        /// </summary>
        static Transform prefabs;

        public static void Build()
        {
            // Models first: GameController and the dialogs find them at their Start.
            prefabs = Make.Holder();
            Models.Add();

            var root = Make.Obj("obj_game_root").transform;
            var canvas = Make.Ui("obj_canvas_ingame", root).transform;

            // The blackout and its lock come alive before obj_common: GameController's Start shows it.
            Make.Image("Lock", canvas);
            var blackout = Make.Image("obj_blackout", canvas).gameObject;
            blackout.AddComponent<Animator>();
            var locking = blackout.AddComponent<Locking>();
            var blackoutManager = blackout.AddComponent<BlackoutManager>();

            var common = Make.Obj("obj_common");
            var game = common.AddComponent<GameController>();
            common.AddComponent<GameXmlParser>();
            // objLock goes through Make.Set by name, so the string must match GameController's
            // field exactly; a rename there is not caught at compile time.
            Make.Set(game, "objLock", locking);
            game.objBlackout = blackoutManager;

            var field = Make.Obj("obj_field_game").transform;
            game.objStartPlace = Make.Obj("obj_start_place", field);
            // The bottom kill zone is a trigger tagged "Die"; the two borders get no tag and solid
            // (non-trigger) boxes, so they physically stop the hero.
            game.dieDown = Collider<BoxCollider2D>(Make.Obj("obj_die_down"), "Die", true);
            game.borderLeft = Collider<BoxCollider2D>(Make.Obj("obj_border_left"), null, false);
            game.borderRight = Collider<BoxCollider2D>(Make.Obj("obj_border_right"), null, false);

            // The hero must exist before the camera so CameraController2 and GameController can
            // both be handed the same object.
            var player = Player();
            game.objPlayer = player;

            var camera = Make.Obj("obj_camera");
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>().orthographicSize = 4;
            var cameraController = camera.AddComponent<CameraController2>();
            cameraController.gameController = game;
            cameraController.player = player;
            game.objCamera = camera;
            cameraController.objPlane1 = Background().transform;

            // Runs after Player, which has already created fx_portal_win, fx_get_key and
            // fx_respawn under the holder; Fx calls made here find and reuse any effect of the
            // same name.
            Prefabs(game);

            var controls = Controls(canvas, common, game);
            PanelHint(canvas);
            PanelStars(canvas);
            Replica(root);
            DialogWin(canvas);
            DialogFail(canvas);
            game.objInterfaceAnim = Make.Ui("obj_interface_anim", canvas);
            Dialogs.AddCommon(canvas);
            MenuScene.AddCharacter(canvas);
            MenuScene.AddCheater(canvas);

            // PlayerController comes alive after the tutorial dialog it shows on level 2.
            var playerController = common.AddComponent<PlayerController>();
            // gameController here receives the obj_common GameObject, not the GameController
            // component that GameCamera code received.
            playerController.gameController = common;
            playerController.objPlayer = player;
            // Looks up the parts built by Player through fixed paths; it must follow Player() and
            // needs its names unchanged.
            PlayerParts(playerController, player);
            playerController.button_jump = controls[0];
            playerController.button_use = controls[1];
            playerController.button_side = controls[2];
        }

        /// <summary>
        /// Adds a 2D collider of type T, sets its trigger flag and returns the same object so calls
        /// can nest. A null tag leaves the object's tag as it was.
        /// </summary>
        static GameObject Collider<T>(GameObject obj, string tag, bool trigger) where T : Collider2D
        {
            if (tag != null)
                obj.tag = tag;
            obj.AddComponent<T>().isTrigger = trigger;
            return obj;
        }

        /// <summary>
        /// The object's name is also the art key: Art.Sprite(name) supplies its sprite, so renaming
        /// an object changes which sprite it shows. Passing active = false creates it switched off.
        /// </summary>
        static GameObject Sprite(string name, Transform parent, bool active = true)
        {
            var obj = Make.Obj(name, parent, active);
            obj.AddComponent<SpriteRenderer>().sprite = Art.Sprite(name);
            return obj;
        }

        /// <summary>
        /// Same as Sprite but always parented to the prefab holder, so the result is a template for
        /// GameController to clone rather than part of the live scene.
        /// </summary>
        static GameObject Prefab(string name, string tag = null)
        {
            var obj = Sprite(name, prefabs);
            if (tag != null)
                obj.tag = tag;
            return obj;
        }

        // Effects are one prefab each, however many scripts point at them.
        static GameObject Fx(string name)
        {
            // Transform.Find without a slash only checks direct children, which is where Fx puts
            // each effect. For example, HandItem asks for fx_ground_crash twice; the second call
            // returns the first object. A new effect carries only a ParticleSystem, no sprite.
            var found = prefabs.Find(name);
            if (found != null)
                return found.gameObject;
            var obj = Make.Obj(name, prefabs);
            obj.AddComponent<ParticleSystem>();
            return obj;
        }

        // ----------------------------------------------------------------------------------------
        // The hero

        static GameObject Player()
        {
            // The root carries the "Player" tag and the Rigidbody2D; the visible parts hang below
            // player_center in the chain skull, spine, ribs, then bodys, hands, foots and wings.
            var player = Make.Obj("player");
            player.tag = "Player";
            player.AddComponent<Rigidbody2D>();

            var center = Make.Obj("player_center", player.transform);
            center.AddComponent<Animator>();
            var skull = Make.Obj("skull", center.transform);
            skull.AddComponent<Animator>();
            // The head sprite is the only part created active; every other part group below is
            // made inactive, so a fresh hero shows only his head.
            Sprite("head", skull.transform);
            var ribs = Make.Obj("ribs", Make.Obj("spine", center.transform).transform).transform;
            var bodys = Make.Obj("bodys", ribs).transform;
            // Each part group (body, both hands, both feet) is an inactive holder with three
            // sprites; PlayerParts hands these holders, not the sprites, to PlayerController.
            var part = Make.Obj("part_body", bodys, false).transform;
            foreach (var name in new[] { "body_1", "body_2", "body_3" })
                Sprite(name, part);
            var hands = Make.Obj("hands", ribs);
            hands.AddComponent<Animator>();
            part = Make.Obj("part_body_hand_1", hands.transform, false).transform;
            foreach (var name in new[] { "hand_1_2", "hand_1_3", "hand_1_4" })
                Sprite(name, part);
            part = Make.Obj("part_body_hand_2", hands.transform, false).transform;
            foreach (var name in new[] { "hand_2_2", "hand_2_3", "hand_2" })
                Sprite(name, part);
            // player_item is an empty, inactive slot under the hands; PlayerParts gives it to
            // PlayerController as part_body_hand_2_item.
            Make.Obj("player_item", hands.transform, false);
            var foots = Make.Obj("foots", ribs).transform;
            part = Make.Obj("part_body_foot_1", foots, false).transform;
            foreach (var name in new[] { "foot_1_1", "foot_1_2", "foot_1_3" })
                Sprite(name, part);
            part = Make.Obj("part_body_foot_2", foots, false).transform;
            foreach (var name in new[] { "foot_2_1", "foot_2_2", "foot_2_3" })
                Sprite(name, part);
            var wings = Make.Obj("wings", ribs);
            wings.AddComponent<Animator>();
            // The wings are sprites directly under the wings Animator object rather than groups,
            // and both start inactive.
            Sprite("part_body_wing_1", wings.transform, false);
            Sprite("part_body_wing_2", wings.transform, false);

            // One collider shape per set of parts; PlayerController keeps exactly one of them on.
            var colliders = Make.Obj("player_colliders", player.transform).transform;
            // shapes and heights are parallel arrays: index i of one belongs to index i of the
            // other, so both must keep the same length and order.
            var shapes = new[] { "player_collider_head", "player_collider_head_body", "player_collider_head_body_hand",
                "player_collider_head_body_foot", "player_collider_head_body_hand_foot" };
            var heights = new[] { 1.1f, 1.7f, 1.7f, 2.3f, 2.3f };
            for (int i = 0; i < shapes.Length; i++)
            {
                var shape = Make.Obj(shapes[i], colliders);
                shape.tag = "Player";
                // Every shape shares its top edge at 0.55 and grows downward. For height 1.1 the
                // centre is at 0, spanning -0.55 to 0.55; for 2.3 the centre is at 0.55 - 1.15 =
                // -0.6, spanning -1.75 to 0.55.
                shape.transform.localPosition = new Vector3(0, 0.55f - heights[i] / 2);
                shape.AddComponent<BoxCollider2D>().size = new Vector2(1f, heights[i]);
                var collision = shape.AddComponent<PlayerCollision>();
                collision.objPlayer = player;
                // All five shapes receive the same three effect objects: the first pass creates
                // them under the holder, and later passes find them there.
                collision.PrfFxPortalWin = Fx("fx_portal_win");
                collision.PrfFxGetkey = Fx("fx_get_key");
                collision.PrfFxRespown = Fx("fx_respawn");
            }

            // The ground probes sit under the lowest part of each shape: the head alone rests on the
            // ground at the centre of its cell, each part picked up lifts the hero by 0.3.
            var checks = Make.Obj("player_check_ground", player.transform).transform;
            // probes and lows are parallel arrays in the same order as shapes above, from head
            // alone to head, body, hand and foot.
            var probes = new[] { "check_ground_head", "check_ground_trunk", "check_ground_hand", "check_ground_foot", "check_ground_hand_foot" };
            var lows = new[] { -0.64f, -0.94f, -0.94f, -1.24f, -1.24f };
            for (int i = 0; i < probes.Length; i++)
            {
                var probe = Make.Obj(probes[i], checks);
                // The lows step down by 0.3 per set of parts: -0.64, -0.94, -1.24. For the head, a
                // 0.2-high probe centred at -0.64 spans -0.74 to -0.54, just overlapping the head
                // shape's bottom edge at -0.55.
                probe.transform.localPosition = new Vector3(0, lows[i]);
                var box = probe.AddComponent<BoxCollider2D>();
                box.size = new Vector2(0.6f, 0.2f);
                box.isTrigger = true;
                probe.AddComponent<CheckGround>();
            }

            // The foot-fit check starts inactive, as an untagged trigger box of default size on
            // the player root.
            var notFit = Collider<BoxCollider2D>(Make.Obj("check_not_fit_foot", player.transform, false), null, true);
            notFit.AddComponent<CheckNotFitFoot>();
            // The trail is drawn with the skins' trail material: a bought effect sets its texture.
            var trail = Make.Obj("fx_player_train", player.transform);
            trail.AddComponent<ParticleSystem>();
            // GameObject.Find only sees active objects, so an active obj_global carrying
            // ChangeSkin must already exist when the level is built. Otherwise Find returns null
            // and this line throws.
            trail.AddComponent<ParticleSystemRenderer>().sharedMaterial = GameObject.Find("obj_global").GetComponent<ChangeSkin>().matFx;
            return player;
        }

        /// <summary>
        /// Transform.Find with a slash path walks down child by child and finds inactive children
        /// too, which the part groups are. A path that no longer matches Player() makes Find return
        /// null and the following .gameObject throw.
        /// </summary>
        static void PlayerParts(PlayerController controller, GameObject player)
        {
            var t = player.transform;
            controller.part_body = t.Find("player_center/spine/ribs/bodys/part_body").gameObject;
            controller.part_body_hand_1 = t.Find("player_center/spine/ribs/hands/part_body_hand_1").gameObject;
            controller.part_body_hand_2 = t.Find("player_center/spine/ribs/hands/part_body_hand_2").gameObject;
            controller.part_body_hand_2_item = t.Find("player_center/spine/ribs/hands/player_item").gameObject;
            controller.part_body_foot_1 = t.Find("player_center/spine/ribs/foots/part_body_foot_1").gameObject;
            controller.part_body_foot_2 = t.Find("player_center/spine/ribs/foots/part_body_foot_2").gameObject;
            controller.part_body_wing_1 = t.Find("player_center/spine/ribs/wings/part_body_wing_1").gameObject;
            controller.part_body_wing_2 = t.Find("player_center/spine/ribs/wings/part_body_wing_2").gameObject;
            controller.animatorPlayer = t.Find("player_center").GetComponent<Animator>();
            controller.animatorPlayerHead = t.Find("player_center/skull").GetComponent<Animator>();
            controller.animatorPlayerHands = t.Find("player_center/spine/ribs/hands").GetComponent<Animator>();
            controller.animatorPlayerWings = t.Find("player_center/spine/ribs/wings").GetComponent<Animator>();
            controller.colliderHead = t.Find("player_colliders/player_collider_head").gameObject;
            controller.colliderHeadBody = t.Find("player_colliders/player_collider_head_body").gameObject;
            controller.colliderHeadBodyHand = t.Find("player_colliders/player_collider_head_body_hand").gameObject;
            controller.colliderHeadBodyFoot = t.Find("player_colliders/player_collider_head_body_foot").gameObject;
            controller.colliderHeadBodyHandFoot = t.Find("player_colliders/player_collider_head_body_hand_foot").gameObject;
            controller.groundCheckHead = t.Find("player_check_ground/check_ground_head").gameObject;
            controller.groundCheckTrunk = t.Find("player_check_ground/check_ground_trunk").gameObject;
            controller.groundCheckHand = t.Find("player_check_ground/check_ground_hand").gameObject;
            controller.groundCheckFoot = t.Find("player_check_ground/check_ground_foot").gameObject;
            controller.groundCheckHandFoot = t.Find("player_check_ground/check_ground_hand_foot").gameObject;
            controller.colliderCheckNotFitFoot = t.Find("check_not_fit_foot").gameObject;
            // The two hand tools are not part of the hero's hierarchy; each HandItem call builds a
            // separate prefab under the holder.
            controller.hand_items_4 = HandItem("item_4_hand");
            controller.hand_items_5 = HandItem("item_5_hand");
        }

        // The tool held in the hand: its box breaks the blocks it touches.
        static GameObject HandItem(string name)
        {
            // An untagged trigger box on the tool sprite; both crash effects come from Fx, so
            // tools 4 and 5 share the same two effect objects.
            var item = Collider<BoxCollider2D>(Prefab(name), null, true);
            var collision = item.AddComponent<ItemCollision>();
            collision.groundCrash = Fx("fx_ground_crash");
            collision.groundCrash2 = Fx("fx_ground_crash_2");
            return item;
        }

        // ----------------------------------------------------------------------------------------
        // Sky

        static GameObject Background()
        {
            // The star and moon templates live under the prefab holder; only the plane itself is a
            // live scene object, and it is what the camera receives as objPlane1.
            var plane = Make.Obj("obj_background_plane");
            var sky = plane.AddComponent<BackgroundGenerate>();
            sky.prfSkyStar = Prefab("sky_star");
            sky.prfSkyStar2 = Prefab("sky_star_2");
            sky.moonList = new List<GameObject> { Prefab("sky_moon_1"), Prefab("sky_moon_2") };
            return plane;
        }

        // ----------------------------------------------------------------------------------------
        // What GameController clones

        static GameObject Ground(string name, bool cover = false, string tag = null)
        {
            // Adds the four edge sprites, plus a _cover sprite when cover is true. For example,
            // Ground("ground_6", false, "Destructible3") gets ground_6_left, _right, _up and _down
            // plus a 1.28 by 1.28 box. An untagged ground gets no collider at all.
            var ground = Prefab(name, tag);
            foreach (var side in cover ? new[] { "_left", "_right", "_up", "_down", "_cover" } : new[] { "_left", "_right", "_up", "_down" })
                Sprite(name + side, ground.transform);
            if (tag != null)
                ground.AddComponent<BoxCollider2D>().size = new Vector2(1.28f, 1.28f);
            return ground;
        }

        // A tuft on top of a ground cell; the grass shakes when the hero walks out of it.
        static GameObject Cover(string name, int count, bool shake = false)
        {
            // The cover's variant sprites come from Art.Sprites(name, count) and are held by
            // GroundCoverManager, while a child named name + "_sprite" is the renderer. Only a
            // shaking cover gets the shake1 animation name and a trigger box; in Prefabs only
            // ground_1_cover_extra is built that way.
            var cover = Prefab(name);
            cover.AddComponent<Animator>();
            var manager = cover.AddComponent<GroundCoverManager>();
            manager.sprites = Art.Sprites(name, count).ToArray();
            Sprite(name + "_sprite", cover.transform);
            if (shake)
            {
                manager.NameAnimation = GroundCoverManager.AnimNames.shake1;
                cover.AddComponent<BoxCollider2D>().isTrigger = true;
            }
            return cover;
        }

        static GameObject Extra(string name, int count)
        {
            // An Extra is a decoration with count sprite variants for GroundExtraManager and no
            // collider.
            var extra = Prefab(name);
            extra.AddComponent<GroundExtraManager>().sprites = Art.Sprites(name, count).ToArray();
            return extra;
        }

        static GameObject Item(int number)
        {
            // Each item is tagged "Item" + number, for example Item(3) gives item_3 tagged
            // "Item3", which is what the drop hints below target. It carries both a box and a
            // polygon collider.
            var item = Prefab("item_" + number, "Item" + number);
            item.AddComponent<Rigidbody2D>();
            item.AddComponent<BoxCollider2D>();
            item.AddComponent<PolygonCollider2D>();
            item.AddComponent<ItemInteraction>().fxItemDie = Fx("fx_item_die");
            // Items 1 to 3 carry the same sprite names as the hero's body, hand and foot parts;
            // items 4 to 6 get no part sprites.
            string[] parts = number == 1 ? new[] { "body_1", "body_2", "body_3" }
                : number == 2 ? new[] { "hand_1_2", "hand_1_3", "hand_1_4", "hand_2_2", "hand_2_3", "hand_2" }
                : number == 3 ? new[] { "foot_1_1", "foot_1_2", "foot_1_3", "foot_2_1", "foot_2_2", "foot_2_3" }
                : new string[0];
            foreach (var part in parts)
                Sprite(part, item.transform);
            return item;
        }

        static GameObject Pickup(string name, string tag)
        {
            // A pickup is a tagged circle trigger with a child particle system named name +
            // "_shine".
            var pickup = Collider<CircleCollider2D>(Prefab(name, tag), null, true);
            Make.Obj(name + "_shine", pickup.transform).AddComponent<ParticleSystem>();
            return pickup;
        }

        static GameObject Wall(int number)
        {
            // The wall is a trigger box; "anmimatorCommon" is set by name and must match
            // WallActions's field spelling as written.
            var wall = Collider<BoxCollider2D>(Prefab("wall_" + number), null, true);
            var actions = wall.AddComponent<WallActions>();
            Make.Set(actions, "anmimatorCommon", wall.AddComponent<Animator>());
            actions.numberWish = number;
            actions.sprWish = Art.Sprite("wall_wish_" + number);
            // The wall's wish sprite is kept only as a Sprite reference, while the _need sprite is
            // a child renderer WallActions can change.
            actions.sprRendNeed = Sprite("wall_" + number + "_need", wall.transform).GetComponent<SpriteRenderer>();
            return wall;
        }

        static GameObject Hint(string name, string eventName = null, string target = null)
        {
            // Only a hint with an event name becomes interactive: it gets a trigger box and a
            // HintEvent. Hints without one are just a sprite and an arrow. The target strings
            // passed below ("Player", "Item1", "Box1"...) equal tags set elsewhere in this file.
            var hint = Prefab(name);
            Sprite(name + "_arrow", hint.transform);
            if (eventName != null)
            {
                Collider<BoxCollider2D>(hint, null, true);
                var hintEvent = hint.AddComponent<HintEvent>();
                hintEvent.nameHint = eventName;
                hintEvent.target = target;
            }
            return hint;
        }

        static GameObject Banner(string name)
        {
            // The icon's SpriteRenderer and a button under it are handed to NativeAdsAction; the
            // button calls AdsClick on that same component.
            var banner = Prefab(name);
            var icon = Sprite(name + "_icon", banner.transform);
            var ads = icon.AddComponent<NativeAdsAction>();
            ads.imgIcon = icon.GetComponent<SpriteRenderer>();
            ads.btnBanner = Make.Button("btn_native_ads", icon.transform, ads.AdsClick).gameObject;
            return banner;
        }

        static void Prefabs(GameController game)
        {
            // The polygon line is a bare object with no sprite, tagged GroundCollider, and it too
            // sits under the prefab holder.
            var line = Make.Obj("ground_line", prefabs);
            line.tag = "GroundCollider";
            line.AddComponent<PolygonCollider2D>();
            game.prfGroundPolygon = line;
            game.sprTutorialList = new List<Sprite> { Art.Sprite("tutorial_banner_1"), Art.Sprite("tutorial_banner_2"), Art.Sprite("tutorial_banner_3") };

            game.prfGround1 = Ground("ground_1", true);
            // ground_2 is a single sprite with a solid default-size box tagged Destructible, with
            // none of the edge sprites Ground adds.
            game.prfGround2 = Collider<BoxCollider2D>(Prefab("ground_2", "Destructible"), null, false);
            game.prfGround4 = Ground("ground_4", true);
            game.prfGround5 = Ground("ground_5");
            // The lava is a "Die" trigger child inside the ground_5 template, so every cloned
            // ground_5 carries its own kill zone.
            Collider<BoxCollider2D>(Make.Obj("ground_5_lava", game.prfGround5.transform), "Die", true);
            game.prfGround6 = Ground("ground_6", false, "Destructible3");
            game.prfGround7 = Ground("ground_7", true);
            game.prfGround8 = Ground("ground_8");
            // The swamp and the leaf ground below follow the same pattern: a tagged trigger child
            // ("Viscous", "NotDispersal") inside an otherwise untagged ground.
            Collider<BoxCollider2D>(Make.Obj("ground_8_swamp", game.prfGround8.transform), "Viscous", true);
            game.prfGround10 = Ground("ground_10");
            game.prfGround11 = Ground("ground_11", false, "Destructible2");
            game.prfGround12 = Ground("ground_12");
            game.prfGround15 = Ground("ground_15");
            game.prfGroundLeaf = Ground("ground_leaf");
            Collider<BoxCollider2D>(Make.Obj("ground_leaf_soft", game.prfGroundLeaf.transform), "NotDispersal", true);
            game.prfGroundBrick = Ground("ground_brick");

            game.prfTorch = Extra("ground_torch", 2);
            Make.Obj("ground_torch_fire", game.prfTorch.transform).AddComponent<ParticleSystem>();
            game.prfGroundRespawn = Prefab("ground_respawn");
            // The spawn point sits 1.28 up, one ground cell (the size of a Ground box) above the
            // respawn block.
            Collider<BoxCollider2D>(Make.Obj("respawn_place", game.prfGroundRespawn.transform), "SpawnPlace", true)
                .transform.localPosition = new Vector3(0, 1.28f);
            game.prfToxicDrop = Prefab("ground_toxic_drop");
            // The toxic drop's hazard is its sprite child, a circle trigger tagged DieOnlyPlayer.
            Collider<CircleCollider2D>(Sprite("toxic_drop", game.prfToxicDrop.transform), "DieOnlyPlayer", true);
            game.prfGround1CoverExtra = Cover("ground_1_cover_extra", 3, true);
            game.prfGround4Fossil = Extra("ground_4_fossil", 3);
            game.prfGround4CoverExtra = Cover("ground_4_cover_extra", 3);
            game.prfGround7CoverExtra = Cover("ground_7_cover_extra", 3);
            game.prfGround8Stuck = Prefab("ground_8_stuck");
            game.prfGround10Extra = Extra("ground_10_extra", 3);

            // All five doors are trigger boxes tagged EndLevel, differing only in their sprite.
            game.prfDoor1 = Collider<BoxCollider2D>(Prefab("door_1", "EndLevel"), null, true);
            game.prfDoor2 = Collider<BoxCollider2D>(Prefab("door_2", "EndLevel"), null, true);
            game.prfDoor3 = Collider<BoxCollider2D>(Prefab("door_3", "EndLevel"), null, true);
            game.prfDoor4 = Collider<BoxCollider2D>(Prefab("door_4", "EndLevel"), null, true);
            game.prfDoor5 = Collider<BoxCollider2D>(Prefab("door_5", "EndLevel"), null, true);

            // box_1 is solid and has a Rigidbody2D so it can be pushed; its tag Box1 is the target
            // of the move-box hint.
            game.prfBox1 = Collider<BoxCollider2D>(Prefab("box_1", "Box1"), null, false);
            game.prfBox1.AddComponent<Rigidbody2D>();

            // Thorns: the hint target of a scatter is the grandparent of the thorn collider.
            game.prfHazard1 = Prefab("hazard_1");
            // The chain is hazard_1, then hazard_1_body, then hazard_1_thorns, so the thorns'
            // grandparent is the cloned hazard_1 root.
            Collider<PolygonCollider2D>(Make.Obj("hazard_1_thorns", Make.Obj("hazard_1_body", game.prfHazard1.transform).transform), "Scatter", true);

            game.prfItem1 = Item(1);
            game.prfItem2 = Item(2);
            game.prfItem3 = Item(3);
            game.prfItem4 = Item(4);
            game.prfItem5 = Item(5);
            game.prfItem6 = Item(6);

            game.prfKey1 = Pickup("key_1", "Goldkey");
            game.prfCollection1 = Pickup("collection_1", "Collection");
            Sprite("collection_center", game.prfCollection1.transform);
            game.prfAlmanac = Pickup("almanac", "Almanac");

            game.prfWall1 = Wall(1);
            game.prfWall2 = Wall(2);
            game.prfWall3 = Wall(3);
            game.prfWall4 = Wall(4);
            game.prfWall5 = Wall(5);

            // The viking's own trigger covers its body; its separate damage area sits 0.9 to the
            // left as a 1.2 by 1.5 trigger, and ownAnimator is set by name.
            var viking = Collider<BoxCollider2D>(Prefab("viking"), null, true);
            var vikingAction = viking.AddComponent<VikingAction>();
            Make.Set(vikingAction, "ownAnimator", viking.AddComponent<Animator>());
            vikingAction.objDamagePlace = Make.Obj("viking_damage_place", viking.transform);
            vikingAction.objDamagePlace.transform.localPosition = new Vector3(-0.9f, 0);
            vikingAction.objDamagePlace.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.5f);
            vikingAction.objDamagePlace.GetComponent<BoxCollider2D>().isTrigger = true;
            game.prfViking = viking;

            var dog = Collider<BoxCollider2D>(Prefab("dog"), null, true);
            var dogAction = dog.AddComponent<DogAction>();
            // dog_active holds the head and legs, so hiding trActive hides both; DogCollision and
            // DogHeadAction point at each other through dogCol and the head Animator.
            dogAction.trActive = Make.Obj("dog_active", dog.transform).transform;
            var dogCollision = dog.AddComponent<DogCollision>();
            dogCollision.dogAction = dogAction;
            var dogHead = Sprite("dog_head", dogAction.trActive);
            dogCollision.anmimatorHead = dogHead.AddComponent<Animator>();
            dogHead.AddComponent<DogHeadAction>().dogCol = dogCollision;
            dogCollision.anmimatorLegs = Sprite("dog_legs", dogAction.trActive).AddComponent<Animator>();
            game.prfDog = dog;

            // The sand platform hangs kinematic until the hero touches it, then falls and breaks.
            var fly = Collider<PolygonCollider2D>(Prefab("fly_platform_1"), null, false);
            var flyAction = fly.AddComponent<FlyPlatformAction>();
            flyAction.anmimatorCommon = fly.AddComponent<Animator>();
            flyAction.ownBody = fly.AddComponent<Rigidbody2D>();
            flyAction.ownBody.isKinematic = true;
            // The circle trigger starts disabled; PlyPlatformDownCollision gets both colliders by
            // name, and the polygon found on the next lines is the one Collider added at the top.
            var circle = fly.AddComponent<CircleCollider2D>();
            circle.isTrigger = true;
            circle.enabled = false;
            var flyDown = fly.AddComponent<PlyPlatformDownCollision>();
            flyDown.flAction = flyAction;
            flyDown.groundCrash = Fx("fx_sand_crash");
            Make.Set(flyDown, "colPoly", fly.GetComponent<PolygonCollider2D>());
            Make.Set(flyDown, "colCircle", circle);
            game.prfFly1 = fly;

            // Backdrop pieces: Ground calls here pass no tag, so they get edge sprites but no
            // collider, and the rest are single sprites.
            game.prfSecond_1 = Ground("second_1");
            game.prfSecond_4 = Ground("second_4");
            game.prfSecond_5 = Ground("second_5");
            game.prfSecond_7 = Ground("second_7");
            game.prfSecond_10 = Ground("second_10");
            game.prfSecond_10_2 = Prefab("second_10_2");
            game.prfSecond_10_3 = Prefab("second_10_3");
            game.prfSecondBanner1 = Banner("second_banner_1");
            game.prfSecondBanner2 = Banner("second_banner_2");
            game.prfSecondBanner3 = Banner("second_banner_3");
            game.prfSecondBanner4 = Banner("second_banner_4");
            game.prfSecondTree = Prefab("second_tree");
            game.prfSecondTree2 = Prefab("second_tree_2");
            game.prfSecondRockpaint = Extra("second_rockpaint", 3);
            game.prfSecondCrystal = Prefab("second_crystal");
            game.prfSecondSwampTree = Prefab("second_swamp_tree");
            game.prfSecondSwampTree2 = Prefab("second_swamp_tree_2");
            game.prfSecondHouseWall = Prefab("second_house_wall");
            game.prfSecondHouseWall_2 = Prefab("second_house_wall_2");
            game.prfSecondHouseWallPick = Prefab("second_house_wall_pick");
            game.prfSecondHouseWallCross = Prefab("second_house_wall_cross");
            game.prfSecondHouseWindow = Prefab("second_house_window");
            game.prfSecondForestRoot = Prefab("second_forest_root");
            game.prfSecondForestTrunk = Prefab("second_forest_trunk");
            game.prfSecondForestFoliage = Prefab("second_forest_foliage");
            game.prfSecondForestBranch_1 = Prefab("second_forest_branch_1");
            game.prfSecondForestBranch_2 = Prefab("second_forest_branch_2");
            game.prfSecondForestBranch_3 = Prefab("second_forest_branch_3");
            game.prfSecondForestBranch_1_left = Prefab("second_forest_branch_1_left");
            game.prfSecondForestBranch_2_left = Prefab("second_forest_branch_2_left");
            game.prfSecondForestBranch_3_left = Prefab("second_forest_branch_3_left");
            // The dog fence is the only backdrop piece with a collider: a trigger tagged DogFence.
            game.prfSecondDogFence = Collider<BoxCollider2D>(Prefab("second_dog_fence", "DogFence"), null, true);
            game.prfSecondBrick = Ground("second_brick");

            game.prfHintGetItem1 = Hint("hint_get_item_1");
            game.prfHintGetItem2 = Hint("hint_get_item_2");
            game.prfHintGetItem3 = Hint("hint_get_item_3");
            game.prfHintGetItem4 = Hint("hint_get_item_4");
            game.prfHintGetItem5 = Hint("hint_get_item_5");
            game.prfHintGetItem6 = Hint("hint_get_item_6");
            game.prfHintUseItem4 = Hint("hint_use_item_4");
            game.prfHintUseItem5 = Hint("hint_use_item_5");
            // Only the jump, throw, drop and move-box hints carry an event; each event name pairs
            // with the tag of the object it concerns.
            game.prfHintJump = Hint("hint_jump", "JUMP", "Player");
            game.prfHintThrowItems = Hint("hint_throw_items", "THROW_ITEMS", "Player");
            game.prfHintThrowItems2 = Hint("hint_throw_items_2");
            game.prfHintDropItem1 = Hint("hint_drop_item_1", "DROP_ITEM_1", "Item1");
            game.prfHintDropItem2 = Hint("hint_drop_item_2", "DROP_ITEM_2", "Item2");
            game.prfHintDropItem3 = Hint("hint_drop_item_3", "DROP_ITEM_3", "Item3");
            game.prfHintDropItem4 = Hint("hint_drop_item_4", "DROP_ITEM_4", "Item4");
            game.prfHintDropItem5 = Hint("hint_drop_item_5", "DROP_ITEM_5", "Item5");
            game.prfHintMoveBox1 = Hint("hint_move_box_1", "MOVE_BOX_1", "Box1");
            game.prfHintStuckSwamp1 = Hint("hint_stuck_swamp_1");
            game.prfHintStuckSwamp2 = Hint("hint_stuck_swamp_2");
            game.prfHintMummy1 = Hint("hint_mummy_1");
            game.prfHintMummy2 = Hint("hint_mummy_2");
            game.prfHintMummy3 = Hint("hint_mummy_3");
            game.prfHintMummy4 = Hint("hint_mummy_4");
            game.prfHintMummy5 = Hint("hint_mummy_5");
        }

        // ----------------------------------------------------------------------------------------
        // The in-game canvas

        static GameObject[] Controls(Transform canvas, GameObject common, GameController game)
        {
            // The retry button calls GameController.RestartLevel directly, since the controller
            // already exists.
            var retry = Make.Button("obj_canvas_button_retry", canvas, game.RestartLevel);
            retry.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
            // The jump and use handlers look up PlayerController at click time because it is added
            // to obj_common only at the end of Build, after Controls has run.
            var jump = Make.Button("button_jump", canvas, () => common.GetComponent<PlayerController>().PlayerJump());
            var use = Make.Button("button_use", canvas, () => common.GetComponent<PlayerController>().PlayerUse());
            // The side stick is pressed, dragged and released (PlayerSideDown, PlayerSideNavigation,
            // PlayerSideUp), which the host does with send.
            var side = Make.Image("button_side", canvas);
            return new[] { jump.gameObject, use.gameObject, side.gameObject };
        }

        static void PanelHint(Transform canvas)
        {
            // The hint button calls TryShowCurrent on the panel's own PanelHint; its price text
            // starts at "0".
            var panel = Make.Ui("int_panel_hint", canvas);
            panel.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
            var hint = panel.AddComponent<PanelHint>();
            var button = Make.Button("btn_panel_hint", panel.transform, hint.TryShowCurrent);
            Make.Image("spr_panel_hint_key", button.transform);
            Make.Text("txt_panel_price", button.transform, "0");
            hint.btnUse = button.gameObject;
            hint.objArrowPanel = Make.Ui("obj_panel_hint_arrow", panel.transform);
            hint.objArrow = Make.Image("spr_panel_hint_arrow", hint.objArrowPanel.transform).gameObject;
        }

        static void PanelStars(Transform canvas)
        {
            // The three bars, three stars and the timer all sit under int_panel_stars_active, with
            // the timer starting at "0:00".
            var panel = Make.Ui("int_panel_stars", canvas);
            var stars = panel.AddComponent<PanelStars>();
            var active = Make.Ui("int_panel_stars_active", panel.transform).transform;
            stars.barFill1 = Make.Image("spr_panel_stars_bar_1", active);
            stars.barFill2 = Make.Image("spr_panel_stars_bar_2", active);
            stars.barFill3 = Make.Image("spr_panel_stars_bar_3", active);
            stars.objStar1 = Make.Image("spr_panel_stars_star_1", active).gameObject;
            stars.objStar2 = Make.Image("spr_panel_stars_star_2", active).gameObject;
            stars.objStar3 = Make.Image("spr_panel_stars_star_3", active).gameObject;
            stars.timerValue = Make.Text("txt_panel_stars_timer", active, "0:00");
        }

        // The hero's speech bubble, in the world beside him.
        static void Replica(Transform root)
        {
            // Parented to the game root instead of the canvas; its timing and placement values are
            // set here in code rather than left at defaults.
            var replica = Make.Ui("dlg_replica", root);
            var dialog = replica.AddComponent<DialogReplica>();
            dialog.ownActive = Make.Ui("dlg_replica_active", replica.transform);
            dialog.recFrame = Make.Image("spr_replica_frame", dialog.ownActive.transform).GetComponent<RectTransform>();
            dialog.txtMessage = Make.Text("txt_replica_message", dialog.recFrame);
            dialog.offsetX = 0.6f;
            dialog.offsetY = 1.6f;
            dialog.countInStrings = 5;
            dialog.delayTime = 12f;
            dialog.delayDelta = 4f;
            dialog.showTime = 4f;
            dialog.phraseCountInLevel = 3;
        }

        static void DialogWin(Transform canvas)
        {
            var dlg = Make.Ui("dlg_win", canvas);
            dlg.AddComponent<Animator>();
            // The win dialog has an Animator on its root and its content under dlg_win_active.
            var win = dlg.AddComponent<DialogWin>();
            var active = Make.Ui("dlg_win_active", dlg.transform).transform;
            win.objDialogBack = Make.Image("spr_win_back", active).GetComponent<RectTransform>();
            Make.Text("txt_win_title", active, "str_win_title");
            var frame = Make.Ui("obj_win star_frame_tutorial", active);
            frame.GetComponent<RectTransform>().sizeDelta = new Vector2(420, 140);
            for (int i = 1; i <= 3; i++)
            {
                Make.Image("spr_win_star_" + i, frame.transform);
                // Each star has an outline image and a fill image; the fills start fully
                // transparent (alpha 0).
                Make.Image("spr_win_star_" + i + "_fill", frame.transform).color = new Color(1, 1, 1, 0);
            }
            win.objInfo = Make.Ui("obj_win_info", active);
            Make.Text("txt_win_time", win.objInfo.transform, "str_win_time");
            win.txtTimeCurrent = Make.Text("txt_win_time_current", win.objInfo.transform);
            Make.Text("txt_win_target", win.objInfo.transform, "str_win_target");
            win.txtTimeTarget = Make.Text("txt_win_time_target", win.objInfo.transform);
            Make.Text("txt_win_reward", active, "str_win_reward");
            win.txtRewardCount = Make.Text("txt_win_reward_count", active, "0");
            // Next and retry are plain buttons on DialogWin methods, while the share and social
            // buttons are also stored so the dialog can show or hide them.
            Make.Button("btn_win_next", active, win.GoNextLevel);
            Make.Button("btn_win_retry", active, win.GoRetry);
            win.btnShareVK = Make.Button("btn_win_share_vk", active, win.SendPostVK).gameObject;
            win.btnShareFB = Make.Button("btn_win_share_fb", active, win.SendPostFB).gameObject;
            win.btnSocial = Make.Button("btn_win_social", active, win.ShowDialogAuth).gameObject;
        }

        static void DialogFail(Transform canvas)
        {
            // The fail dialog has two content groups: dlg_fail_continue_active for continuing with
            // a key or an earned reward, and dlg_fail_active for the final menu and retry choices.
            var dlg = Make.Ui("dlg_fail", canvas);
            dlg.AddComponent<Animator>();
            var fail = dlg.AddComponent<DialogFail>();

            var cont = Make.Ui("dlg_fail_continue_active", dlg.transform).transform;
            Make.Text("txt_fail_continue_title", cont, "str_fail_continue_title");
            // The continue button's key count text is its child and starts at "0".
            var key = Make.Button("btn_fail_continue_key", cont, fail.TryContinueKey).transform;
            Make.Text("txt_fail_continue_key_count", key, "0");
            Make.Button("btn_fail_continue_earn", cont, fail.TryContinueEarn);
            Make.Button("btn_fail_continue_close", cont, fail.HideContinue);

            var active = Make.Ui("dlg_fail_active", dlg.transform).transform;
            Make.Text("txt_fail_title", active, "str_fail_title");
            var earn = Make.Ui("obj_fail_earn", active).transform;
            Make.Text("txt_fail_earn", earn, "str_fail_earn");
            Make.Button("btn_fail_earn", earn, fail.Earn);
            var time = Make.Ui("obj_fail_reward_time", active).transform;
            Make.Text("txt_fail_reward_time_label", time, "str_fail_reward_time");
            Make.Text("txt_fail_reward_time", time);
            var get = Make.Ui("obj_fail_get", active).transform;
            Make.Image("spr_fail_get_key", get);
            Make.Text("txt_fail_get_count", get, "0");
            Make.Button("btn_fail_menu", active, fail.GoMenu);
            Make.Button("btn_fail_retry", active, fail.GoRetry);
        }
    }
}
