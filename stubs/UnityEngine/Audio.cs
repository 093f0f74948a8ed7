// Stand-in for Unity's UnityEngine.AudioSource and AudioClip (headless, for this game's scripts): nothing is heard; play state is kept.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; a blank placeholder clip lasts one second.
        public float length { get; set; } = 1f;
    }

    // Play() plays the clip for clip.length seconds of real time (until Stop when looping); with no clip it does nothing, as in Unity.
    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && (clip == null || Time.realtimeSinceStartup - startTime >= clip.length)) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startTime = Time.realtimeSinceStartup;
        }

        public void Stop() { playing = false; }
    }
}
