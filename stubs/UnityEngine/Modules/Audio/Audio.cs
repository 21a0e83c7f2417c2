// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip, AudioListener, Microphone — settings held, no sound.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
    }

    public class AudioListener : Behaviour
    {
    }

    public static class Microphone
    {
        public static string[] devices => new string[0];
    }
}
