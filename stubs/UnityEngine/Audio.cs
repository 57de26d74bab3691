// Stand-in for Unity's UnityEngine audio and particles: AudioSource, AudioClip, ParticleSystem. A source plays for its clip's length; nothing sounds or shows.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        float m_Volume = 1f;

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public float pitch { get; set; } = 1f;
        double playingUntil;

        // Playing from Play or PlayOneShot until the clip's length has passed, while the source is enabled and active.
        public bool isPlaying => clip != null && isActiveAndEnabled && Engine.time < playingUntil;

        public void Play() => playingUntil = clip == null ? 0 : Engine.time + clip.length;

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
                playingUntil = System.Math.Max(playingUntil, Engine.time + clip.length);
        }
    }

    public class ParticleSystem : Component
    {
        public void Play(bool withChildren = true) { }
    }
}
