/*
 * Builds, under a given canvas, the object tree of the shared dialogs and of the panels that open
 * them. Every object is named as the scripts look it up, and the scripts' fields are filled with
 * the parts they use. Each dialog comes from Dialog<T>, which adds the dialog's Animator, its
 * "_active" child and its script. The builder then fills that child with texts, images and buttons
 * whose clicks call the script's methods. AddCommon runs the builders in a fixed order and keeps
 * the dialogs the panels open, so each panel button is wired straight to its dialog's Show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The dialogs and panels that the menu and the level scene both hold, as the editor laid them out.
    /// Each dialog "dlg_x" carries its Animator and script; its visible part is the child "dlg_x_active",
    /// which the script finds by name at its Start and then hides.
    /// </summary>
    public static class Dialogs
    {
        /// <summary>
        /// This is the number of quest icon sprites, spr_quest_icon_1 through spr_quest_icon_20,
        /// that AddQuest appends to the quest dialog.
        /// </summary>
        const int QuestIconCount = 20;

        // The dialogs come before the panels: a panel hides itself at its Start while locked, and the dialogs
        // find it by name at theirs. The info dialog comes first and the settings before the VK settings:
        // both are used by the Start of those after them.
        public static void AddCommon(Transform canvas)
        {
            // The key and click sounds these scripts find by name, under the scene's sounds so the sound switch mutes them.
            Transform sounds = GameObject.Find("obj_sounds").transform;
            // obj_sounds must already exist and be active, or GameObject.Find returns null and
            // .transform throws. Both new sources get the sound category's tag.
            Make.Add<AudioSource>("aud_get_key", sounds).gameObject.tag = ModelSettings.soundName;
            Make.Add<AudioSource>("aud_fx", sounds).gameObject.tag = ModelSettings.soundName;

            AddInfo(canvas);
            AddTutorial(canvas);
            // Only the dialogs that a panel or button below opens are kept in locals.
            DialogBank bank = AddBank(canvas);
            AddDeficit(canvas);
            DialogQuest quest = AddQuest(canvas);
            DialogCollection collection = AddCollection(canvas);
            DialogSkins skins = AddSkins(canvas);
            AddCredits(canvas);
            AddSupport(canvas);
            DialogSettings settings = AddSettings(canvas);
            AddAuthentication(canvas);
            AddUniversal(canvas);
            // The advertisements dialog is a bare object with its script; it gets no Animator and
            // no _active child.
            Make.Ui("dlg_advertisements", canvas).AddComponent<DialogAdvertisements>();
            DialogBonus bonus = AddBonus(canvas);

            // The key panel is a button with an Animator. Its click goes through the panel
            // script's ShowDialogBank, not directly to the bank dialog kept above.
            Button goldkey = Make.Button("int_panel_goldkey", canvas);
            goldkey.gameObject.AddComponent<Animator>();
            PanelGoldkey pnlGoldkey = goldkey.gameObject.AddComponent<PanelGoldkey>();
            goldkey.onClick.AddListener(pnlGoldkey.ShowDialogBank);
            pnlGoldkey.goldkeyCount = Make.Text("txt_panel_goldkey_count", goldkey.transform);

            // The bonus panel gets two children: the get button, which opens the bonus dialog and
            // becomes objActive, and a waiting image, which becomes objNotActive and holds the
            // timer text.
            PanelBonus pnlBonus = Make.Ui("int_panel_bonus", canvas).AddComponent<PanelBonus>();
            Button get = Make.Button("btn_panel_bonus_get", pnlBonus.transform, bonus.Show);
            Make.Text("txt_panel_bonus_get", get.transform, "str_panel_bonus_get");
            pnlBonus.objActive = get.gameObject;
            pnlBonus.objNotActive = Make.Image("spr_panel_bonus_wait", pnlBonus.transform).gameObject;
            pnlBonus.txtTimer = Make.Text("txt_panel_bonus_timer", pnlBonus.objNotActive.transform);

            // The quest and collection panels are buttons that open their dialogs. Each panel gets
            // a sign image, which is passed to its panel script as objSing.
            Button pnlQuest = Make.Button("int_panel_quest", canvas, quest.Show);
            pnlQuest.gameObject.AddComponent<PanelQuest>().objSing = Make.Image("spr_panel_quest_sign", pnlQuest.transform).gameObject;
            Button pnlCollection = Make.Button("int_panel_collection", canvas, collection.Show);
            pnlCollection.gameObject.AddComponent<PanelCollection>().objSing = Make.Image("spr_panel_collection_sign", pnlCollection.transform).gameObject;
            // The skins panel and the settings button only open their dialogs; no fields are
            // filled for them.
            Make.Button("int_panel_skins", canvas, skins.Show).gameObject.AddComponent<PanelSkins>();
            Make.Button("btn_settings", canvas, settings.Show);
        }

        static T Dialog<T>(string name, Transform canvas, out Transform active) where T : MonoBehaviour
        {
            // The object comes first, then the Animator, then the _active child, and the script is
            // added last. Unity runs Awake as the component is added to an active object, so Awake
            // already finds the Animator and the child. The child is handed back through out for
            // the builder to fill.
            GameObject dialog = Make.Ui(name, canvas);
            dialog.AddComponent<Animator>();
            active = Make.Ui(name + "_active", dialog.transform).transform;
            return dialog.AddComponent<T>();
        }

        // A button with its caption, "btn_x" holding "txt_x" (a label id).
        static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick, string label)
        {
            Button button = Make.Button(name, parent, onClick);
            // Substring(4) drops a four-character prefix, so "btn_bank_earn" gets the caption
            // object "txt_bank_earn". Every caller passes a btn_ name; a name shorter than four
            // characters would throw.
            Make.Text("txt_" + name.Substring(4), button.transform, label);
            return button;
        }

        // dlg_info: a message; the close button is hidden while the caller waits on a store or network answer.
        static void AddInfo(Transform canvas)
        {
            DialogInfo info = Dialog<DialogInfo>("dlg_info", canvas, out Transform active);
            Make.Text("txt_info_message", active);
            // The close button is kept as a GameObject so that it can be shown or hidden as a
            // whole.
            info.btnClose = Make.Button("btn_info_close", active, info.Hide).gameObject;
        }

        // dlg_tutorial: a full-screen tap closes the hint; where the player must press the framed button instead,
        // the caller hides the full-screen tap and adds the frame's click.
        static void AddTutorial(Transform canvas)
        {
            DialogTutorial tutorial = Dialog<DialogTutorial>("dlg_tutorial", canvas, out Transform active);
            // The full-screen tap is made before the dialog image, so it comes earlier in sibling
            // order and draws behind it. The frame button below gets no click action here.
            Make.Button("obj_canvas_tutorial_clk", active, tutorial.Hide);
            Image dialog = Make.Image("spr_tutorial_dialog", active);
            Make.Text("txt_tutorial_dialog_message", dialog.transform);
            Make.Button("spr_tutorial_frame", active);
        }

        // dlg_bank: two key packs, the ad-removal pack, keys for a rewarded video, restore (the script hides it).
        static DialogBank AddBank(Transform canvas)
        {
            DialogBank bank = Dialog<DialogBank>("dlg_bank", canvas, out Transform active);
            Make.Text("txt_bank_title", active, "str_bank_title");
            // There are three packages, numbered from 1. Packages 1 and 2 show a key count,
            // package 3 shows the ad-removal caption, and all three show a price.
            for (int i = 1; i <= 3; i++)
            {
                GameObject package = Make.Ui("obj_bank_package_" + i, active);
                Button buy = Make.Button("btn_bank_package_" + i, package.transform);
                if (i < 3)
                    Make.Text("txt_bank_package_" + i + "_goldkey", buy.transform);
                else
                    Make.Text("txt_bank_package_3_remove_ads", buy.transform, "str_bank_remove_ads");
                Make.Text("txt_bank_package_" + i + "_price", buy.transform);
                // objPackage3 is assigned on every pass, so after the loop it holds the third
                // package, obj_bank_package_3.
                bank.objPackage3 = package;
            }
            // trEarn keeps the earn button's parent, not the button itself; the earn key count is
            // a text inside the button.
            bank.trEarn = Make.Ui("obj_bank_earn", active).transform;
            Button earn = Button("btn_bank_earn", bank.trEarn, bank.Earn, "str_bank_earn");
            bank.txtEarnCount = Make.Text("txt_bank_earn_goldkey", earn.transform);
            // Restore is kept as a GameObject. Close needs no field because it only calls Hide.
            bank.objBtnRestore = Button("btn_bank_restore", active, bank.ClkRestore, "str_bank_restore").gameObject;
            Make.Button("btn_bank_close", active, bank.Hide);
            return bank;
        }

        // dlg_deficit: how many keys are missing; buy the first pack or earn keys by a video.
        static void AddDeficit(Transform canvas)
        {
            DialogDeficit deficit = Dialog<DialogDeficit>("dlg_deficit", canvas, out Transform active);
            Make.Text("txt_deficit_title", active, "str_deficit_title");
            Make.Text("txt_deficit_dialog_goldkey", active);
            // Each button's key count text is nested in the button that the Button helper returns,
            // beside the button's caption.
            Make.Text("txt_deficit_buy_goldkey", Button("btn_deficit_buy", active, deficit.Buy, "str_deficit_buy").transform);
            Make.Text("txt_deficit_earn_goldkey", Button("btn_deficit_earn", active, deficit.Earn, "str_deficit_earn").transform);
            Make.Button("btn_deficit_close", active, deficit.Hide);
        }

        // dlg_quest: the slot and "tomorrow" samples sit active in the scroll content; the script clones them there.
        static DialogQuest AddQuest(Transform canvas)
        {
            DialogQuest quest = Dialog<DialogQuest>("dlg_quest", canvas, out Transform active);
            quest.objActive = active.gameObject;
            Make.Text("txt_quest_title", active, "str_quest_title");
            // The content sits under a scroll object. The slot sample and the tomorrow sample are
            // made as its first two children, in that order.
            quest.trContent = Make.Ui("obj_quest_content", Make.Ui("obj_quest_scroll", active).transform).transform;

            Transform slot = Make.Image("quest_slot_sample", quest.trContent).transform;
            Make.Image("spr_slot_icon", slot);
            Make.Text("txt_slot_description", slot);
            Make.Text("txt_slot_reward_count", slot);
            Make.Image("spr_slot_progress_fill", slot);
            Make.Text("txt_slot_progress_count", slot);
            // The get button in the slot sample gets a caption but no click action here.
            Button("btn_slot_get", slot, null, "str_quest_get");
            quest.objSlotSample = slot.gameObject;

            Transform tomorrow = Make.Image("quest_tomorrow_sample", quest.trContent).transform;
            Make.Text("txt_quest_tomorrow", tomorrow, "str_quest_tomorrow");
            quest.objTomorrowSample = tomorrow.gameObject;

            // Icons are appended in order, so appended entry k holds spr_quest_icon_(k+1). For
            // example, the first appended entry is spr_quest_icon_1.
            for (int i = 1; i <= QuestIconCount; i++)
                quest.allIcon.Add(Art.Sprite("spr_quest_icon_" + i));
            Make.Button("btn_quest_close", active, quest.Hide);
            return quest;
        }

        // dlg_collection: the crafted row on top, the uncrafted items with their parts and craft button below,
        // the megacraft button once all are crafted.
        static DialogCollection AddCollection(Transform canvas)
        {
            DialogCollection collection = Dialog<DialogCollection>("dlg_collection", canvas, out Transform active);
            collection.objActive = active.gameObject;
            Make.Text("txt_collection_title", active, "str_collection_title");
            collection.txtCounterCraftedItem = Make.Text("txt_collection_counter", active);

            // The crafted content sits two levels down, under obj_collection_crafted. It holds one
            // crafted slot sample that shows an item icon.
            collection.trContentCrafted = Make.Ui("obj_collection_crafted_content", Make.Ui("obj_collection_crafted", active).transform).transform;
            Transform crafted = Make.Ui("items_craft_slot_sample", collection.trContentCrafted).transform;
            Make.Image("spr_slot_item_icon", crafted);
            collection.objSlotCraftedSample = crafted.gameObject;

            collection.objItems = Make.Ui("obj_collection_items", active);
            collection.trContentItems = Make.Ui("obj_collection_items_content", collection.objItems.transform).transform;
            Transform item = Make.Image("items_slot_sample", collection.trContentItems).transform;
            // Each uncrafted item row has five part icons, spr_slot_icon_1 to spr_slot_icon_5,
            // followed by the craft button.
            for (int j = 1; j <= 5; j++)
                Make.Image("spr_slot_icon_" + j, item);
            Button craft = Make.Button("btn_slot_craft", item);
            // The craft button's Animator starts disabled.
            craft.gameObject.AddComponent<Animator>().enabled = false;
            Make.Image("spr_slot_craft_goal_icon", craft.transform);
            Make.Text("txt_slot_craft", craft.transform, "str_collection_craft");
            Make.Image("spr_slot_craft_key_icon", craft.transform);
            Make.Text("txt_slot_craft_price", craft.transform);
            collection.objSlotItemsSample = item.gameObject;

            collection.objBtnMegacraft = Button("btn_collection_megacraft", active, collection.MegaCraft, "str_collection_megacraft").gameObject;
            // The megacraft button starts hidden. The video-soon object is made with Make.Ui's
            // third argument set to false.
            collection.objBtnMegacraft.SetActive(false);
            collection.objVideoSommingSoon = Make.Ui("obj_collection_video_soon", active, false);
            Make.Text("txt_collection_video_soon", collection.objVideoSommingSoon.transform, "str_collection_video_soon");
            Make.Button("btn_collection_close", active, collection.Hide);
            return collection;
        }

        // dlg_skins: two tabs (skins, trail effects), each a strip of slots cloned from the active sample beside
        // the "equipped" marker.
        static DialogSkins AddSkins(Transform canvas)
        {
            DialogSkins skins = Dialog<DialogSkins>("dlg_skins", canvas, out Transform active);
            skins.objActive = active.gameObject;
            Make.Text("txt_skins_title", active, "str_skins_title");

            // allTabs lists the skins tab then the fx tab, which matches the indexes 0 and 1 that
            // the tab buttons below pass to SetActiveTab.
            skins.allTabs = new List<GameObject>();
            GameObject tabSkins = Make.Ui("obj_skins_tab_skins", active);
            skins.trContent = Make.Ui("obj_skins_content", tabSkins.transform).transform;
            skins.objSlotSample = SkinSlot("skin_slot_sample", skins.trContent);
            // The equipped marker is a sibling of the slot sample in the same content, made after
            // it; the fx tab repeats this layout.
            skins.objEquiped = Make.Text("txt_skins_equiped", skins.trContent, "str_skins_equiped").gameObject;
            skins.allTabs.Add(tabSkins);

            GameObject tabFx = Make.Ui("obj_skins_tab_fx", active);
            // The cast works only if Make.Ui gives the object a RectTransform; otherwise it throws
            // InvalidCastException.
            skins.recViewFx = (RectTransform)Make.Ui("obj_skins_view_fx", tabFx.transform).transform;
            skins.trContentFx = Make.Ui("obj_skins_content_fx", skins.recViewFx).transform;
            skins.objSlotSampleFx = SkinSlot("skin_slot_fx_sample", skins.trContentFx);
            skins.objEquipedFx = Make.Text("txt_skins_equiped_fx", skins.trContentFx, "str_skins_equiped").gameObject;
            skins.allTabs.Add(tabFx);

            // The layout starts with the skins tab button under the active-tab holder and the fx
            // tab button under the inactive one.
            skins.trTabsNotActive = Make.Ui("obj_skins_tabs_not_active", active).transform;
            skins.trTabsActive = Make.Ui("obj_skins_tabs_active", active).transform;
            // Each lambda captures the dialog and a fixed index, so each tab button calls
            // SetActiveTab with its own tab.
            skins.allButtonTabs = new List<GameObject>
            {
                Button("btn_skins_tab_skins", skins.trTabsActive, () => skins.SetActiveTab(0), "str_skins_tab_skins").gameObject,
                Button("btn_skins_tab_fx", skins.trTabsNotActive, () => skins.SetActiveTab(1), "str_skins_tab_fx").gameObject,
            };
            Make.Button("btn_skins_close", active, skins.Hide);
            return skins;
        }

        static GameObject SkinSlot(string name, Transform content)
        {
            // Both skin strips use this layout, so their samples have children with the same
            // names.
            Transform slot = Make.Image(name, content).transform;
            Make.Image("spr_skin_icon", slot);
            Make.Text("txt_slot_number", slot);
            Make.Text("txt_slot_description", slot);
            // The buy button holds the price text txt_slot_reward_count. The equip button gets
            // only its caption and no click action.
            Make.Text("txt_slot_reward_count", Make.Button("btn_slot_buy", slot).transform);
            Button("btn_slot_equip", slot, null, "str_skins_equip");
            return slot.gameObject;
        }

        // dlg_credits: rows cloned from the active sample under the moving rows holder.
        static void AddCredits(Transform canvas)
        {
            DialogCredits credits = Dialog<DialogCredits>("dlg_credits", canvas, out Transform active);
            // The row sample is the first child of obj_credits_rows, the holder kept as allRows.
            credits.allRows = Make.Ui("obj_credits_rows", active).transform;
            credits.rowSample = Make.Text("txt_credits_row_sample", credits.allRows).gameObject;
            Make.Button("btn_credits_close", active, credits.Hide);
        }

        // dlg_support: the support, terms and privacy pages, and the credits.
        static void AddSupport(Transform canvas)
        {
            DialogSupport support = Dialog<DialogSupport>("dlg_support", canvas, out Transform active);
            Make.Text("txt_support_title", active, "str_support_title");
            // Each button calls a different method of the support dialog, and each gets a caption
            // whose text object is named after it.
            Button("btn_support_email", active, support.OpenEmailWindow, "str_support_email");
            Button("btn_support_terms", active, support.OpenTermsOfUse, "str_support_terms");
            Button("btn_support_privacy", active, support.OpenPrivacyPolicy, "str_support_privacy");
            Button("btn_support_credits", active, support.ShowCredits, "str_support_credits");
            Make.Button("btn_support_close", active, support.Hide);
        }

        // dlg_settings: music, sound and replica toggles, the VK and Facebook buttons, support; and dlg_vksetting,
        // which its VK button opens.
        static DialogSettings AddSettings(Transform canvas)
        {
            DialogSettings settings = Dialog<DialogSettings>("dlg_settings", canvas, out Transform active);
            Make.Text("txt_settings_title", active, "str_settings_title");
            // The object names come from each category string; for example, the toggle is
            // chk_settings_toggle_ followed by the category, and its caption uses str_settings_
            // followed by the category.
            foreach (string category in new[] { ModelSettings.musikName, ModelSettings.soundName, ModelSettings.replicaName })
            {
                Toggle toggle = Make.Toggle("chk_settings_toggle_" + category, active, true);
                // The foreach variable is fresh on each pass, so each toggle's lambda passes its
                // own category. The new value is ignored; ChangeToggle receives only the category.
                toggle.onValueChanged.AddListener(on => settings.ChangeToggle(category));
                Make.Text("txt_settings_toggle_" + category, toggle.transform, "str_settings_" + category);
            }
            DialogVKSettings vk = null;
            // vk is still null here. The lambda reads it only when clicked, after AddVKSettings
            // below has set it, so the VK dialog can be built after settings without a second
            // wiring pass.
            settings.btnVKAuth = Make.Button("btn_settings_vk", active, () => vk.Show()).gameObject;
            settings.btnFBAuth = Make.Button("btn_settings_fb", active, settings.FBAuthShow).gameObject;
            // Logout is a text kept as a GameObject, not a button.
            settings.txtLogout = Make.Text("txt_settings_logout", active, "str_settings_logout").gameObject;
            Button("btn_settings_support", active, settings.SupportShow, "str_settings_support");
            Make.Button("btn_settings_steam", active, settings.SteamShow);
            Make.Button("btn_settings_close", active, settings.Hide);
            // Building the VK dialog here places dlg_vksetting right after dlg_settings among the
            // canvas children.
            vk = AddVKSettings(canvas);
            return settings;
        }

        // dlg_vksetting: login state and profile, the friends to invite (slots cloned from the sample beside the
        // content), joining the game's and the studio's groups.
        static DialogVKSettings AddVKSettings(Transform canvas)
        {
            DialogVKSettings vk = Dialog<DialogVKSettings>("dlg_vksetting", canvas, out Transform active);
            vk.objActive = active.gameObject;
            Make.Text("txt_vksetting_title", active, "str_vksetting_title");

            // objMain holds the login state and profile, and objFriend, made below, holds the
            // friends list. Both sit under the same _active child.
            vk.objMain = Make.Ui("obj_vksetting_main", active);
            Transform main = vk.objMain.transform;
            vk.imgUserIcon = Make.Image("spr_vksetting_user_icon", main);
            vk.txtUserFirstName = Make.Text("txt_vksetting_first_name", main);
            vk.txtUserLastName = Make.Text("txt_vksetting_last_name", main);
            // The login button's caption is kept as txtLogState; the button itself is not kept.
            vk.txtLogState = Make.Text("txt_vksetting_log_state", Make.Button("btn_vksetting_login", main, vk.LogIn).transform);
            Button friends = Make.Button("btn_vksetting_friends", main, vk.ShowFrendsList);
            vk.txtBtnInvite = Make.Text("txt_vksetting_invite", friends.transform);
            vk.objBtnFriend = friends.gameObject;
            Button("btn_vksetting_join_game", main, vk.JoinGame, "str_vksetting_join_game_button");
            Button("btn_vksetting_join_vk", main, vk.JoinVK, "str_vksetting_join_vk_button");

            // Inside the friends view, the slot sample is a sibling of the content holder, not
            // inside it. The loading text and the back button sit beside them.
            vk.objFriend = Make.Ui("obj_vksetting_friends", active);
            Transform friendsView = vk.objFriend.transform;
            vk.objContent = Make.Ui("obj_vksetting_friends_content", friendsView);
            Transform slot = Make.Image("obj_dialog_friend_sample", friendsView).transform;
            Make.Image("spr_dialog_icon_user", slot);
            Make.Text("txt_dialog_friends_invite_name", slot);
            Button("btn_dialog_friends_invite", slot, null, "str_vksetting_invite");
            vk.objSlotSample = slot.gameObject;
            vk.objFriendsLoading = Make.Text("txt_vksetting_friends_loading", friendsView, "str_vksetting_loading").gameObject;
            Make.Button("btn_vksetting_friends_back", friendsView, vk.HideFrendsList);

            Make.Button("btn_vksetting_close", active, vk.Hide);
            return vk;
        }

        // dlg_authentication: log in to share a win.
        static void AddAuthentication(Transform canvas)
        {
            DialogAuthentication authentication = Dialog<DialogAuthentication>("dlg_authentication", canvas, out Transform active);
            Make.Text("txt_authentication_message", active, "str_authentication_message");
            // The VK button, the Facebook button and the close button each call a method of the
            // authentication dialog.
            Make.Button("btn_authentication_vk", active, authentication.ShowVKLogin);
            Make.Button("btn_authentication_fb", active, authentication.ShowFBLogin);
            Make.Button("btn_authentication_close", active, authentication.Hide);
        }

        // dlg_universal: a message with an optional left button; the script wires the right (close) button.
        static void AddUniversal(Transform canvas)
        {
            DialogUniversal universal = Dialog<DialogUniversal>("dlg_universal", canvas, out Transform active);
            // Neither button gets a click action here. The left and right buttons and their
            // captions are all kept as fields.
            universal.txtMessage = Make.Text("txt_universal_message", active);
            universal.btnLeft = Make.Button("btn_universal_left", active).gameObject;
            universal.txtLeft = Make.Text("txt_universal_left", universal.btnLeft.transform);
            universal.btnRight = Make.Button("btn_universal_right", active).gameObject;
            universal.txtRight = Make.Text("txt_universal_right", universal.btnRight.transform);
        }

        // dlg_bonus: three closed gifts to choose from, then the key count won.
        static DialogBonus AddBonus(Transform canvas)
        {
            DialogBonus bonus = Dialog<DialogBonus>("dlg_bonus", canvas, out Transform active);
            // dlg_bonus is the only dialog here that also gets a Locking component.
            bonus.gameObject.AddComponent<Locking>();
            bonus.objActive = active.gameObject;
            Make.Text("txt_bonus_title", active, "str_bonus_title");
            bonus.objAllBonus = Make.Ui("obj_bonus_all", active);
            // All three gift buttons call the same ChoiseBonus method.
            for (int i = 1; i <= 3; i++)
                Make.Button("btn_bonus_" + i, bonus.objAllBonus.transform, bonus.ChoiseBonus);
            // objKey holds the count text and is kept apart from objAllBonus, which holds the gift
            // buttons.
            bonus.objKey = Make.Ui("obj_bonus_key", active);
            bonus.txtCount = Make.Text("txt_bonus_count", bonus.objKey.transform);
            Make.Button("btn_bonus_close", active, bonus.Hide);
            return bonus;
        }
    }
}
