// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip, AudioListener, Microphone — settings and play state held, no sound.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; } = 1;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        bool m_Playing;
        float m_StartTime;
        public bool isPlaying => m_Playing && clip != null && (loop || (Time.time - m_StartTime) * Mathf.Abs(pitch) < clip.length);
        public float time
        {
            get => isPlaying && clip.length > 0f ? (Time.time - m_StartTime) * Mathf.Abs(pitch) % clip.length : 0f;
            set => m_StartTime = Time.time - value / Mathf.Max(Mathf.Abs(pitch), 1e-6f);
        }

        public void Play() { m_Playing = true; m_StartTime = Time.time; }
        public void Stop() => m_Playing = false;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public static class Microphone
    {
        public static string[] devices => new string[0];
    }
}
