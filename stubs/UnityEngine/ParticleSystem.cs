// Stand-in for Unity's UnityEngine.ParticleSystem (headless, for this game's scripts): no particles; play state is kept.
namespace UnityEngine
{
    // A played system is playing for one second of scaled time (the game's systems are one-shot effects).
    public class ParticleSystem : Component
    {
        private bool playing;
        private float startTime;
        private float duration = 1f;

        public bool isPlaying
        {
            get
            {
                if (playing && Time.time - startTime >= duration) playing = false;
                return playing;
            }
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.isPlaying) continue;
                system.playing = true;
                system.startTime = Time.time;
            }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren)) system.playing = false;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
