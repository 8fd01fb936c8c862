// Stand-in for Unity (UnityEngine, UnityEngine.Audio): audio sources keep their clip, volume and play state; no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; } = 1f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float started;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        // Playing from Play until the clip's length has passed (unscaled time), for ever when looping.
        public bool isPlaying
        {
            get { return playing && isActiveAndEnabled && clip != null && (loop || Time.unscaledTime - started < clip.length); }
        }

        public void Play()
        {
            playing = isActiveAndEnabled;
            started = Time.unscaledTime;
        }
    }
}

namespace UnityEngine.Audio
{
    // src only imports this namespace (SoundManager); no AudioMixerGroup member is used.
    public class AudioMixerGroup : Object
    {
    }
}
