using UnityEngine;

namespace Host
{
    /// <summary>
    /// The models, the dialog queue and the sounds that the menu and the level scenes both hold. The models kept
    /// across scenes (analytics, quests, collection, Facebook, debug, Chartboost) live in the loading scene.
    /// </summary>
    public static class Models
    {
        // Sounds the scripts find by name; aud_get_key and aud_fx come with the shared dialogs.
        static readonly string[] sounds =
        {
            "aud_destroy_2", "aud_destructable", "aud_fell_down", "aud_get_item", "aud_jump", "aud_level_fail", "aud_level_win",
        };

        public static void Add()
        {
            Make.Add<ModelLevel>("model_level");
            Make.Add<ModelGoldkey>("model_goldkey");
            Make.Add<ModelLogic>("model_logic");
            Make.Add<ModelConnection>("model_connection");
            Make.Add<ModelNotification>("model_notification");
            Make.Add<ModelSettings>("model_settings");
            Make.Add<RewardsAds>("model_ads");
            Make.Add<Purchaser>("model_purchasing");
            var vk = Make.Obj("model_vk");
            vk.AddComponent<VKHandler>();
            vk.AddComponent<GameSerialization>();
            vk.AddComponent<PicLoader>();

            // The queue holds a Locking so it can see whether input is locked.
            var queue = Make.Add<QueueController>("obj_queue_controller");
            queue.gameObject.AddComponent<Locking>();

            var all = Make.Obj("obj_sounds").transform;
            Make.Add<AudioSource>("aud_level_theme", all).gameObject.tag = ModelSettings.musikName;
            foreach (var name in sounds)
                Make.Add<AudioSource>(name, all).gameObject.tag = ModelSettings.soundName;
        }
    }
}
