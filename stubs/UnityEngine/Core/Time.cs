// Stand-in for the Unity engine (UnityEngine): Time — simulated clock advanced by UnityEngine.StandIn.PlayerLoop.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_Fixed, s_LevelLoad;
        internal static float s_Delta, s_UnscaledDelta;
        internal static bool s_InFixedUpdate;

        public static float time => (float)s_Time;
        public static float deltaTime => s_InFixedUpdate ? fixedDeltaTime : s_Delta;
        /// <summary>
        /// Unlike Unity, smoothDeltaTime here is the raw scaled frame step with no smoothing.
        /// </summary>
        public static float smoothDeltaTime => s_Delta;
        public static float unscaledTime => (float)s_Unscaled;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        /// <summary>
        /// Unity measures real elapsed time here. This version follows the simulated unscaled
        /// clock, so it only moves when Advance is called.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_Unscaled;
        public static float fixedTime => (float)s_Fixed;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoad);
        public static int frameCount { get; internal set; }

        internal static void Advance(float step)
        {
            s_UnscaledDelta = step;
            s_Delta = step * timeScale;
            s_Time += s_Delta;
            s_Unscaled += step;
            frameCount++;
        }
        internal static void Reset()
        {
            s_Time = s_Unscaled = s_Fixed = s_LevelLoad = 0;
            s_Delta = s_UnscaledDelta = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
