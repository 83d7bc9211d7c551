// Stand-in for Unity's audio (no sound here): sources, clips and the listener hold their values;
// Play/Stop/PlayOneShot only change isPlaying and are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Stand-in only: settable length in seconds (0 for blank placeholders).
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public float dopplerLevel { get; set; } = 1f;

        bool playing, oneShot;
        float startedAt;
        AudioClip sounding;
        // Stand-in only: clips handed to PlayOneShot, in order.
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        // A clip of known length that does not loop stops by itself after length / |pitch| real seconds;
        // with no clip or no length it plays until Stop.
        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if ((loop && !oneShot) || sounding == null || sounding.length <= 0f) return true;
                return (Time.realtimeSinceStartup - startedAt) * Mathf.Max(Mathf.Abs(pitch), 0.01f) < sounding.length;
            }
        }

        public void Play() { Begin(clip, false); }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { oneShots.Add(clip); Begin(clip, true); }
        void Begin(AudioClip c, bool once) { playing = true; oneShot = once; sounding = c; startedAt = Time.realtimeSinceStartup; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        static AudioListener() { FrameLoop.resetting += () => { volume = 1f; pause = false; }; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : UnityEngine.Object { }
}
