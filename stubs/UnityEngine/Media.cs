// Stand-in for the Unity engine's ParticleSystem, AudioSource, AudioClip and AudioListener (UnityEngine): they keep whether they play, no sound or particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true) { Set(true, withChildren); }
        public void Stop(bool withChildren = true) { Set(false, withChildren); }

        void Set(bool playing, bool withChildren)
        {
            if (!withChildren) isPlaying = playing;
            else foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = playing;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only the flag changes: nothing is heard, and unlike Unity, isPlaying stays true after
        /// the clip's length has passed.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
    }
}
