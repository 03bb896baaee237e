// Stand-in for the Unity engine: Animator (keeps its parameters; no clips are played, the host plays their events).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        // The bool and trigger parameters that are set (a trigger stays set until the host resets it).
        List<string> set = new List<string>();

        public void SetBool(string name, bool value)
        {
            set.Remove(name);
            if (value)
                set.Add(name);
            EngineHost.AnimatorChanged?.Invoke(this, name);
        }

        public bool GetBool(string name) => set.Contains(name);

        public void SetTrigger(string name) => SetBool(name, true);

        public void ResetTrigger(string name) => set.Remove(name);

        public void Play(string stateName) => EngineHost.AnimatorChanged?.Invoke(this, stateName);
    }
}
