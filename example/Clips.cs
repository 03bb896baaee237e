using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The animation clips' events: one frame after a script sets the parameter that starts a clip, the clip's
    /// event method is sent to the animator's object (or to the object the table names).
    /// </summary>
    public static class Clips
    {
        struct Clip
        {
            public string parameter;
            public bool? value;     // the bool that starts the clip; null for a trigger or a played state
            public string method;
            public string target;   // object that receives the event when it is not the animator's own

            public Clip(string parameter, bool? value, string method, string target = null)
            {
                this.parameter = parameter;
                this.value = value;
                this.method = method;
                this.target = target;
            }
        }

        struct Pending
        {
            public Animator animator;
            public Clip clip;
            public float time;
        }

        static readonly Clip[] table =
        {
            new Clip("show", true, "ShowEnd"),                        // every dialog
            new Clip("show", false, "HideEnd"),
            new Clip("show_continue", true, "ShowContinueEnd"),       // DialogFail
            new Clip("show_continue", false, "HideContinueEnd"),
            new Clip("hide", true, "Stop"),                           // BlackoutManager
            new Clip("bite", true, "EndBite"),                        // DogHeadAction
            new Clip("bite", false, "EndDrop"),
            new Clip("damage", null, "SetDamage"),                    // VikingAction
            new Clip("get_item", null, "GetItem"),                    // WallActions
            new Clip("set_down", null, "SetFly"),                     // PlyPlatformDownCollision
            new Clip("show_shake1", true, "AnimValueChange"),         // GroundCoverManager
            new Clip("jump_state", true, "PlayerJumpStartCheck", "obj_common"), // PlayerController
        };

        static readonly List<Pending> pending = new List<Pending>();

        /// <summary>Keeps the object that plays the events each frame; called after EngineHost.Reset.</summary>
        public static void Start()
        {
            pending.Clear();
            var player = new GameObject("host_clips");
            player.AddComponent<ClipPlayer>();
            Object.DontDestroyOnLoad(player);
        }

        /// <summary>EngineHost.AnimatorChanged: a script set a parameter or played a state.</summary>
        public static void Changed(Animator animator, string name)
        {
            foreach (var clip in table)
            {
                if (clip.parameter == name && (clip.value == null || animator.GetBool(name) == clip.value)
                    && !pending.Exists(p => p.animator == animator && p.clip.method == clip.method))
                    pending.Add(new Pending { animator = animator, clip = clip, time = Time.time });
            }
        }

        /// <summary>Plays the events of clips started in an earlier frame, when their value still holds.</summary>
        internal static void Play()
        {
            var due = pending.FindAll(p => p.time < Time.time);
            pending.RemoveAll(p => p.time < Time.time);
            foreach (var p in due)
            {
                if (p.animator == null || !p.animator.gameObject.activeInHierarchy)
                    continue;
                if (p.clip.value != null && p.animator.GetBool(p.clip.parameter) != p.clip.value)
                    continue;
                var target = p.clip.target == null ? p.animator.gameObject : GameObject.Find(p.clip.target);
                if (p.clip.value == null)
                    p.animator.ResetTrigger(p.clip.parameter);
                if (target != null && Commands.Method(target, p.clip.method, 0) != null)
                    target.SendMessage(p.clip.method);
            }
        }
    }

    /// <summary>Plays the pending clip events at the start of each frame's Update.</summary>
    public class ClipPlayer : MonoBehaviour
    {
        void Update()
        {
            Clips.Play();
        }
    }
}
