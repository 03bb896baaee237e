// Stand-in for the Unity engine: AudioSource (no sound: playing, pausing and stopping do nothing here).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool mute;

        public void Play() { }

        public void Pause() { }

        public void UnPause() { }

        public void Stop() { }
    }
}
