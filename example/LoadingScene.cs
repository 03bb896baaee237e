using UnityEngine;

namespace Host
{
    /// <summary>
    /// The first scene: the progress bar that loads GlobalManager.sceneLoad, and the objects kept across scenes.
    /// </summary>
    public static class LoadingScene
    {
        const int SkinsCount = 32;          // one per name in ChangeSkin
        const int SkinSprites = 13;         // slots 0..12 of each skin's sprite list
        const int FxCount = 4;              // trail effects
        const int CollectionParts = 75;     // 15 items of 5 parts
        const int CollectionItems = 15;

        public static void Build()
        {
            // The kept objects come once: a copy would destroy itself only at the end of the frame, after the
            // scene's Start methods may have found it instead of the kept one.
            if (GameObject.Find("obj_global") == null)
                AddKept();

            var canvas = Make.Ui("obj_canvas_loading").transform;
            var loading = Make.Ui("obj_loading", canvas).AddComponent<Loading>();
            loading.progressFill = Make.Image("spr_progress_fill", canvas);
            loading.progressPercent = Make.Text("txt_progress_percent", canvas);
            loading.mainAnimator = Make.Add<Animator>("obj_loading_bones", canvas);
        }

        static void AddKept()
        {
            // obj_global first: its LevelXmlParser loads the save and the logic in Awake, before any Start.
            var global = Make.Obj("obj_global");
            global.AddComponent<LevelXmlParser>().tutorialList = new string[0];
            global.AddComponent<GlobalManager>();
            AddSkins(global.AddComponent<ChangeSkin>());

            var analytics = Make.Add<ModelAnalytics>("model_analytics");
            analytics.googleAnalytics = analytics.gameObject.AddComponent<GoogleAnalyticsV4>();
            Make.Add<ModelQuest>("model_quest");
            var collection = Make.Add<ModelCollection>("model_collection");
            collection.allItemIcon = Art.Sprites("spr_collection_part", CollectionParts);
            collection.allCraftedIcon = Art.Sprites("spr_collection_crafted", CollectionItems);
            Make.Add<FBHandler>("model_fb");
            Make.Add<DebugBones>("model_debug");
            // The SDK keeps its "Chartboost" object across scenes; the in-play ads model sits on it.
            Object.DontDestroyOnLoad(Make.Add<ModelChartboost>("Chartboost"));
        }

        static void AddSkins(ChangeSkin skins)
        {
            skins.skinsCount = SkinsCount;
            skins.allReviewIcons = Art.Sprites("spr_skin_icon", SkinsCount);
            foreach (var field in typeof(ChangeSkin).GetFields())
            {
                if (field.Name.StartsWith("allSpr"))
                    field.SetValue(skins, Art.Sprites(field.Name.Substring(3), SkinSprites));
            }
            skins.fxCount = FxCount;
            skins.matFx = Art.Material("mat_player_train");
            skins.allTexturesFx = Art.Textures("tex_fx", FxCount);
        }
    }
}
