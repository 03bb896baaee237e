// Stand-in for the Unity engine: AudioSource (keeps its play state; no sound).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        bool paused;

        public void Play() { isPlaying = true; paused = false; }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            if (paused) isPlaying = true;
            paused = false;
        }

        public void Stop() { isPlaying = false; paused = false; }
    }
}
