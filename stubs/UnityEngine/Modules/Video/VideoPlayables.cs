// Stand-in for the Unity engine (UnityEngine.Video, UnityEngine.Playables): VideoPlayer, VideoClip, PlayableDirector.
// Video play state and time follow Time; nothing is decoded or shown. The end-of-clip event fires when the player is next looked at.
namespace UnityEngine.Video
{
    /// <summary>
    /// Unity also has RenderTexture = 2 and APIOnly = 4; this stub lacks both.
    /// </summary>
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, MaterialOverride = 3 }

    public sealed class VideoClip : Object
    {
        public double length { get; internal set; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;
        public VideoClip clip { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public Renderer targetMaterialRenderer { get; set; }
        public double length => clip != null ? clip.length : 0.0;

        readonly float[] m_Volumes = new float[8];
        public VideoPlayer() { for (int i = 0; i < m_Volumes.Length; i++) m_Volumes[i] = 1f; }
        public void SetDirectAudioVolume(ushort trackIndex, float volume) => m_Volumes[trackIndex] = volume;

        bool m_Playing;
        double m_Time, m_StartTime;

        void Advance()
        {
            if (!m_Playing) return;
            if (m_Time + (Time.time - m_StartTime) < length) return;
            m_Playing = false; m_Time = 0.0;
            loopPointReached?.Invoke(this);
        }

        public bool isPlaying { get { Advance(); return m_Playing; } }
        public double time
        {
            get { Advance(); return m_Playing ? m_Time + (Time.time - m_StartTime) : m_Time; }
            set { m_Time = value; m_StartTime = Time.time; }
        }
        public void Play() { if (!m_Playing) { m_Playing = true; m_StartTime = Time.time; } }
        public void Stop() { m_Playing = false; m_Time = 0.0; }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    // No timeline asset exists in the stand-in, and a director without one has nothing to play: it stays paused.
    public class PlayableDirector : Behaviour
    {
        public PlayState state => PlayState.Paused;
        public void Play() { }
        public void Stop() { }
    }
}
