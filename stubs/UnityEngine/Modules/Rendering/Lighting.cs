// Stand-in for the Unity engine (UnityEngine): Light, LensFlare, Flare, Skybox, RenderSettings, Graphics, GL, ScalableBufferManager — values held, nothing lit or drawn.
namespace UnityEngine
{
    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None = 0, Soft = 2 }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public float shadowBias { get; set; } = 0.05f;
        public float shadowNearPlane { get; set; } = 0.2f;
        public int cullingMask { get; set; } = -1;
        public Flare flare { get; set; }
    }

    public class Flare : Object
    {
    }

    public class LensFlare : Behaviour
    {
        public Flare flare { get; set; }
        public float brightness { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public class Skybox : Behaviour
    {
        public Material material { get; set; }
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
        public static float ambientIntensity { get; set; } = 1f;
        public static Light sun { get; set; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Blit leaves dest as it was in this stub, and the DrawTexture and DrawMesh calls draw
        /// nothing. In Unity, Blit copies source into dest, through the material's shader in the
        /// second form.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex) { }
    }

    public static class GL
    {
        // The stand-in's graphics device follows OpenGL conventions, for which Unity hands the projection back unchanged.
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
    }

    // Dynamic resolution scales rendering buffers; nothing is rendered, so there is nothing to resize.
    public static class ScalableBufferManager
    {
        public static void ResizeBuffers(float widthScale, float heightScale) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null = 4, Metal = 16, Direct3D12 = 18 }
}
