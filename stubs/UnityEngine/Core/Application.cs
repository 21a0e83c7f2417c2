// Stand-in for the Unity engine (UnityEngine): Application — paths from UnityEngine.StandIn.Settings, platform, Quit.
namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath => StandIn.Settings.DataPath;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static void OpenURL(string url) { }
        // Sends OnApplicationQuit to the live scripts and tells the player loop to stop (the process is left running).
        public static void Quit()
        {
            foreach (var mb in Engine.Behaviours.ToArray()) if (!mb.m_Destroyed) Engine.Call(mb, "OnApplicationQuit");
            StandIn.PlayerLoop.QuitRequested = true;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
}
