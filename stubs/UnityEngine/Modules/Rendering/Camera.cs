// Stand-in for the Unity engine (UnityEngine): Camera — settings held, projections computed from its transform and the Screen size; nothing is rendered.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Nothing = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

    public class Camera : Behaviour
    {
        public enum StereoscopicEye { Left, Right }
        public enum MonoOrStereoscopicEye { Left, Right, Mono }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public bool layerCullSpherical { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public DepthTextureMode depthTextureMode { get; set; }
        public bool allowHDR { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;
        /// <summary>
        /// Always Mono in this stub. Unity reports the eye being rendered while the camera renders
        /// in stereo.
        /// </summary>
        public MonoOrStereoscopicEye stereoActiveEye => MonoOrStereoscopicEye.Mono;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        // The aspect ratio follows the target's size, as nothing overrides it.
        float Aspect { get { var r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }
        /// <summary>
        /// Empty in this stub, as the aspect is never stored and follows the target's size. In
        /// Unity this call undoes an aspect a script has set.
        /// </summary>
        public void ResetAspect() { }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            depth = other.depth;
            cullingMask = other.cullingMask; layerCullSpherical = other.layerCullSpherical;
            clearFlags = other.clearFlags; backgroundColor = other.backgroundColor; targetTexture = other.targetTexture;
            renderingPath = other.renderingPath; depthTextureMode = other.depthTextureMode; allowHDR = other.allowHDR;
            useOcclusionCulling = other.useOcclusionCulling; rect = other.rect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        Matrix4x4 CamToWorld => Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
        public Matrix4x4 cameraToWorldMatrix => CamToWorld * Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f));
        public Matrix4x4 worldToCameraMatrix => cameraToWorldMatrix.inverse;
        public Matrix4x4 projectionMatrix => Matrix4x4.Perspective(fieldOfView, Aspect, nearClipPlane, farClipPlane);
        [NonSerialized] readonly Matrix4x4?[] m_StereoView = new Matrix4x4?[2], m_StereoProj = new Matrix4x4?[2];
        public Matrix4x4 GetStereoViewMatrix(StereoscopicEye eye) => m_StereoView[(int)eye] ?? worldToCameraMatrix;
        public Matrix4x4 GetStereoProjectionMatrix(StereoscopicEye eye) => m_StereoProj[(int)eye] ?? projectionMatrix;
        public void SetStereoViewMatrix(StereoscopicEye eye, Matrix4x4 matrix) => m_StereoView[(int)eye] = matrix;
        public void SetStereoProjectionMatrix(StereoscopicEye eye, Matrix4x4 matrix) => m_StereoProj[(int)eye] = matrix;
        public void ResetStereoViewMatrices() { m_StereoView[0] = m_StereoView[1] = null; }
        public void ResetStereoProjectionMatrices() { m_StereoProj[0] = m_StereoProj[1] = null; }

        // Half extents of the view at distance 1.
        Vector2 HalfExtent { get { float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); return new Vector2(t * Aspect, t); } }

        Vector3 ViewportToLocal(Vector3 v)
        {
            Vector2 e = HalfExtent;
            return new Vector3((v.x * 2f - 1f) * e.x * v.z, (v.y * 2f - 1f) * e.y * v.z, v.z);
        }

        Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 e = HalfExtent;
            return new Vector3(l.x / (l.z * e.x) * 0.5f + 0.5f, l.y / (l.z * e.y) * 0.5f + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + transform.rotation * ViewportToLocal(position);
        Vector3 ViewportToScreenPoint(Vector3 position) { var r = pixelRect; return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z); }
        Vector3 ScreenToViewportPoint(Vector3 position) { var r = pixelRect; return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z); }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        Ray ViewportPointToRay(Vector3 pos)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 pos) => ViewportPointToRay(ScreenToViewportPoint(pos));

        /// <summary>
        /// The eye argument is ignored in this stub, and the corners come from fieldOfView and the
        /// aspect alone. Unity uses the stereo projection of a Left or Right eye when the camera
        /// renders in stereo.
        /// </summary>
        public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] outCorners)
        {
            Vector2 e = HalfExtent;
            float x0 = (viewport.xMin * 2f - 1f) * e.x * z, x1 = (viewport.xMax * 2f - 1f) * e.x * z;
            float y0 = (viewport.yMin * 2f - 1f) * e.y * z, y1 = (viewport.yMax * 2f - 1f) * e.y * z;
            outCorners[0] = new Vector3(x0, y0, z);
            outCorners[1] = new Vector3(x0, y1, z);
            outCorners[2] = new Vector3(x1, y1, z);
            outCorners[3] = new Vector3(x1, y0, z);
        }
    }
}
