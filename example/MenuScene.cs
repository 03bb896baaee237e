using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The "menu" scene as the editor laid it out: the level select (Menu, its samples and effects), the world opening,
    /// the character phrases and the cheat panel, beside the models and the dialogs shared with the level scene.
    /// </summary>
    public static class MenuScene
    {
        // Character phrases in strings_en.xml (int_dlg_character_phrase_N, str_notification_character_phrase_N).
        const int PhraseCount = 5;

        public static void Build()
        {
            // Models first: ModelCollection reads the logic in its Start, before Menu asks it for the taken parts.
            Models.Add();

            Transform root = Make.Ui("obj_game_root").transform;
            Transform canvas = Make.Ui("obj_canvas", root).transform;

            Transform sounds = GameObject.Find("obj_sounds").transform;
            AudioSource theme = Sound("aud_menu_theme", sounds, ModelSettings.musikName);
            AudioSource logoSound = Sound("aud_logo", sounds, ModelSettings.soundName);
            Sound("aud_revert", sounds, ModelSettings.soundName);

            // Input lock overlay (Locking finds it active at its Start) and the blackout: both start before Menu,
            // which locks through the blackout at its own Start.
            Make.Image("Lock", canvas);
            Image blackoutImage = Make.Image("obj_blackout", canvas);
            blackoutImage.gameObject.AddComponent<Animator>();
            blackoutImage.gameObject.AddComponent<Locking>();
            BlackoutManager blackout = blackoutImage.gameObject.AddComponent<BlackoutManager>();

            // GameXmlParser before Menu and the dialogs: its Start loads the strings they ask for in theirs.
            GameObject common = Make.Obj("obj_common");
            common.AddComponent<GameXmlParser>();
            Locking locking = common.AddComponent<Locking>();
            Menu menu = common.AddComponent<Menu>();
            Make.Set(menu, "objLock", locking);

            // Level select: pages move inside pnl_pages (one page = its width), pnl_scroll holds them. A drag on pnl_pages
            // calls Menu.ScrollStartDrag and ScrollEndDrag (here: send obj_common ScrollStartDrag).
            GameObject pages = Make.Ui("pnl_pages", canvas);
            ((RectTransform)pages.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            GameObject scroll = Make.Ui("pnl_scroll", pages.transform);
            Text pagesCount = Make.Text("txt_pages_count", canvas, "- 1 -");
            Text pagesCaption = Make.Text("txt_pages_caption", canvas, "str_screen_1");
            Button arrowLeft = Make.Button("btn_arrow_left", canvas, menu.ScrollMoveLeft);
            Button arrowRight = Make.Button("btn_arrow_right", canvas, menu.ScrollMoveRight);

            // Samples stays active until Menu has cloned them, then Menu hides it.
            Transform samples = Make.Ui("Samples", canvas).transform;
            GameObject screen = Make.Ui("screen_Sample", samples);
            Make.Ui("screen_levels_Sample", screen.transform);
            Make.Button("screen_lock_Sample", screen.transform);
            GameObject lastScreen = Make.Image("last_screen_Sample", samples).gameObject;
            Make.Text("txt_last_screen", lastScreen.transform, "str_menu_last_screen");
            GameObject page = Make.Ui("page_Sample", samples);
            Button level = Make.Button("btn_level_Sample", samples);
            Make.Text("txt_btn_level_Sample", level.transform);
            for (int k = 1; k <= 3; k++)
                Make.Image("btn_level_star_" + k + "_Sample", level.transform);
            Make.Image("btn_level_goldkey_Sample", level.transform);
            Make.Image("btn_level_collect_Sample", level.transform);

            Transform prefabs = Make.Holder();
            Animator buttonsAnims = Make.Add<Animator>("anim_level_max", prefabs);
            buttonsAnims.runtimeAnimatorController = new RuntimeAnimatorController { name = "level_max" };

            menu.objCanvas = canvas.gameObject;
            menu.screenSample = screen;
            menu.lastScreenSample = lastScreen;
            menu.pnlPageSample = page;
            menu.buttonLevelSample = level.gameObject;
            menu.txtPagesCount = pagesCount.gameObject;
            menu.txtPagesCaption = pagesCaption.gameObject;
            menu.btnArrowLeft = arrowLeft.gameObject;
            menu.btnArrowRight = arrowRight.gameObject;
            menu.objBlackout = blackout;
            menu.sprWorldButtons = new List<Sprite>();
            for (int i = 1; i <= 5; i++)
                menu.sprWorldButtons.Add(Art.Sprite("spr_world_button_" + i));
            menu.sprStarActive = Art.Sprite("spr_star_active");
            menu.panelPages = pages;
            menu.panelScroll = scroll;
            menu.fxFanfare = Make.Obj("fx_fanfare", prefabs);
            menu.fxOpenWorld = Make.Obj("fx_open_world", prefabs);
            menu.fxUnlockWorld = Make.Obj("fx_unlock_world", prefabs);
            menu.buttonsAnims = buttonsAnims;

            GameObject logo = Make.Ui("obj_logo", canvas);
            logo.AddComponent<Animator>();
            LogoBonesAnims logoAnims = logo.AddComponent<LogoBonesAnims>();
            logoAnims.sound = logoSound;
            logoAnims.theme = theme;

            Button moreGames = Make.Button("int_panel_more_games", canvas);
            moreGames.onClick.AddListener(moreGames.gameObject.AddComponent<PanelMoreGames>().GoMoreGames);

            Dialogs.AddCommon(canvas);

            AddOpening(canvas);
            AddCharacter(canvas);
            AddCheater(canvas);
        }

        // dlg_opening: the world's key and star prices, unlock for keys, fast unlock by purchase.
        static void AddOpening(Transform canvas)
        {
            GameObject dialog = Make.Ui("dlg_opening", canvas);
            dialog.AddComponent<Animator>();
            DialogOpening opening = dialog.AddComponent<DialogOpening>();
            Transform active = Make.Ui("dlg_opening_active", dialog.transform).transform;
            Make.Image("spr_opening_back", active);
            Make.Text("txt_opening_caption", active, "str_opening_caption");
            opening.txtGoldkeyCount = Make.Text("txt_opening_goldkey_count", active);
            opening.txtStarsCount = Make.Text("txt_opening_stars_count", active);
            Button unlock = Make.Button("btn_opening_unlock", active, opening.TryOpenWorld);
            Make.Text("txt_opening_unlock", unlock.transform, "str_opening_unlock");
            Button fast = Make.Button("btn_opening_fast_unlock", active, opening.TryFastUnlockWorld);
            opening.txtFastUnlockPrice = Make.Text("txt_opening_fast_unlock_price", fast.transform);
            Make.Button("btn_opening_close", active, opening.Hide);
        }

        // dlg_character: one character shown with its phrase; a tap closes it.
        internal static void AddCharacter(Transform canvas)
        {
            GameObject dialog = Make.Ui("dlg_character", canvas);
            dialog.AddComponent<Animator>();
            DialogCharacter character = dialog.AddComponent<DialogCharacter>();
            Transform active = Make.Ui("dlg_character_active", dialog.transform).transform;
            character.objActive = active.gameObject;
            Make.Button("btn_character_close", active, character.Hide);
            character.allObjCharacters = new List<GameObject>();
            for (int i = 1; i <= 2; i++)
                character.allObjCharacters.Add(Make.Image("spr_character_" + i, active).gameObject);
            character.txtPhrase = Make.Text("txt_character_phrase", active);
            character.phraseCount = PhraseCount;
        }

        // pnl_cheater: the developer's cheat buttons (the win buttons are for the level scene, hidden here by Cheater).
        internal static void AddCheater(Transform canvas)
        {
            GameObject panel = Make.Ui("pnl_cheater", canvas);
            Cheater cheater = panel.AddComponent<Cheater>();
            Make.Button("btn_cheat_show", panel.transform, cheater.Show);
            Transform buttons = Make.Ui("obj_cheat_buttons", panel.transform).transform;
            cheater.objButtons = buttons.gameObject;
            foreach (int count in new[] { 10, 100 })
                Label(Make.Button("btn_cheat_goldkey_" + count, buttons, () => cheater.AddGoldKey(count)), "+" + count);

            Transform wins = Make.Ui("obj_cheat_buttons_wins", buttons).transform;
            cheater.objButtonsWins = wins.gameObject;
            for (int stars = 1; stars <= 3; stars++)
            {
                int count = stars;
                Label(Make.Button("btn_cheat_win_" + count, wins, () => cheater.WinLevel(count)), "win " + count);
            }

            Transform section = Make.Ui("obj_cheat_buttons_section", buttons).transform;
            cheater.objButtonsSection = section.gameObject;
            Label(Make.Button("btn_cheat_unlock_section", section, cheater.UnlockSection), "section");
            foreach (int number in new[] { 16, 31, 46, 61, 76 })
            {
                Label(Make.Button("btn_cheat_level_" + number, section, () => cheater.UnlockBeforeLevel(number)), "level " + number);
                Label(Make.Button("btn_cheat_level_world_" + number, section, () => cheater.UnlockBeforeLevelWithUnlockWorld(number)), "level " + number + " +world");
            }
        }

        static AudioSource Sound(string name, Transform parent, string tag)
        {
            AudioSource source = Make.Add<AudioSource>(name, parent);
            source.gameObject.tag = tag;
            return source;
        }

        static void Label(Button button, string text)
        {
            Make.Text("txt_" + button.name, button.transform, text);
        }
    }
}
