// Stand-in for the Unity engine (UnityEngine): Screen, Resolution, Cursor, SystemInfo, QualitySettings — values held, nothing displayed.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        internal static Resolution s_Current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        public static int width => s_Current.width;
        public static int height => s_Current.height;
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution => s_Current;
        /// <summary>
        /// Unity lists every mode the display supports. Here there is only ever the current
        /// resolution.
        /// </summary>
        public static Resolution[] resolutions => new[] { s_Current };
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            s_Current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            fullScreen = fullscreen;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class SystemInfo
    {
        public static string graphicsDeviceName => "Null Device";
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => false;
    }

    public static class QualitySettings
    {
        static int s_Level;
        public static int vSyncCount { get; set; }
        public static float shadowDistance { get; set; }
        public static int shadowCascades { get; set; }
        public static int pixelLightCount { get; set; }
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static int GetQualityLevel() => s_Level;
        /// <summary>
        /// Unity applies the chosen level's preset to settings such as shadowDistance and
        /// pixelLightCount. Here only the index is stored, and those settings keep whatever values
        /// were last assigned.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => s_Level = index;
    }

    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
}
