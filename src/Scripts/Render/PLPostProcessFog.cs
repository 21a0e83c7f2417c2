/*
 * Applies full-screen fog by pushing color, amount and depth range to a material each frame and
 * blitting the camera image through it. Shader keywords for flip and directional fog are switched
 * only when their setting changes, or on the first frame after the material is made. internalFlip,
 * internalDirFogLevel and firstFrame track that state. Directional fog also needs frustum corners,
 * a light direction and a second color. The abyss sector adds view-projection matrices.
 */
using UnityEngine;

public class PLPostProcessFog : PLPostEffectsBase
{
	[HideInInspector]
	public Camera MyCamera;

	public Shader fogShader;

	public Material fogMaterial;

	public float FogMultiplier = 250f;

	public float MaxDepthValue = 1f;

	public Color FogColor;

	public float DirFog1Scale = 1f;

	public float DirFog1Pow = 1f;

	public float DirFog2Scale = 1f;

	public Color FogColor2;

	public float FogColor2DepthMin = 1f;

	public float FogColorAmbientBrightness = 1f;

	public float MaxAmt;

	public float Amt;

	public float MinDepthValue;

	public bool Flip;

	public bool DirFogEnabled;

	public Vector4 LightDir;

	private bool firstFrame = true;

	private bool internalFlip;

	private int internalDirFogLevel;

	private Vector4[] CameraFrustumCorners = new Vector4[4];

	private void Start()
	{
		MyCamera = GetComponent<Camera>();
		// Asks the camera to render depth and normals into a texture that the fog material can
		// sample.
		MyCamera.depthTextureMode = DepthTextureMode.DepthNormals;
		// Seeded from Flip; firstFrame still forces the keywords to be set on the first render.
		internalFlip = Flip;
	}

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (!CheckResources())
		{
			Graphics.Blit(source, destination);
			return;
		}
		// Without the options instance the quality level cannot be read, so the image passes
		// through without fog.
		if (PLXMLOptionsIO.Instance == null)
		{
			Graphics.Blit(source, destination);
			return;
		}
		int stringValueAsInt = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel");
		fogMaterial.SetColor("_FogColor", FogColor);
		fogMaterial.SetFloat("_FogMaxAmt", MaxAmt);
		fogMaterial.SetFloat("_FogAmt", Amt);
		fogMaterial.SetFloat("_FogMultiplier", FogMultiplier);
		fogMaterial.SetFloat("_MinDepthValue", MinDepthValue);
		fogMaterial.SetFloat("_MaxDepthValue", MaxDepthValue);
		if (internalFlip != Flip || firstFrame)
		{
			internalFlip = Flip;
			if (Flip)
			{
				fogMaterial.EnableKeyword("FLIP_ON");
				fogMaterial.DisableKeyword("FLIP_OFF");
			}
			else
			{
				fogMaterial.EnableKeyword("FLIP_OFF");
				fogMaterial.DisableKeyword("FLIP_ON");
			}
		}
		// The level is 0 for off, 1 for normal and 2 for high quality. It needs DirFogEnabled and
		// a QualityLevel above 0; quality 1 or 2 gives 1, and 3 or more gives 2. Example: quality
		// 3 with DirFogEnabled selects DIRFOG_ON_HQ.
		int num = 0;
		if (DirFogEnabled && stringValueAsInt > 0)
		{
			num = ((stringValueAsInt <= 2) ? 1 : 2);
		}
		// Afterward exactly one of the three DIRFOG keywords is enabled.
		if (internalDirFogLevel != num || firstFrame)
		{
			internalDirFogLevel = num;
			switch (num)
			{
			case 1:
				fogMaterial.EnableKeyword("DIRFOG_ON");
				fogMaterial.DisableKeyword("DIRFOG_OFF");
				fogMaterial.DisableKeyword("DIRFOG_ON_HQ");
				break;
			case 2:
				fogMaterial.EnableKeyword("DIRFOG_ON_HQ");
				fogMaterial.DisableKeyword("DIRFOG_ON");
				fogMaterial.DisableKeyword("DIRFOG_OFF");
				break;
			default:
				fogMaterial.EnableKeyword("DIRFOG_OFF");
				fogMaterial.DisableKeyword("DIRFOG_ON");
				fogMaterial.DisableKeyword("DIRFOG_ON_HQ");
				break;
			}
		}
		if (num > 0)
		{
			// The corners are world positions on the far plane, in viewport order bottom-left,
			// top-left, top-right, bottom-right.
			CameraFrustumCorners[0] = MyCamera.ViewportToWorldPoint(new Vector3(0f, 0f, MyCamera.farClipPlane));
			CameraFrustumCorners[1] = MyCamera.ViewportToWorldPoint(new Vector3(0f, 1f, MyCamera.farClipPlane));
			CameraFrustumCorners[2] = MyCamera.ViewportToWorldPoint(new Vector3(1f, 1f, MyCamera.farClipPlane));
			CameraFrustumCorners[3] = MyCamera.ViewportToWorldPoint(new Vector3(1f, 0f, MyCamera.farClipPlane));
			fogMaterial.SetVectorArray("_CameraFrustumCorners", CameraFrustumCorners);
			fogMaterial.SetVector("_LightDir", LightDir);
			fogMaterial.SetColor("_FogColor2", FogColor2);
			fogMaterial.SetFloat("_FogColor1Scale", DirFog1Scale);
			fogMaterial.SetFloat("_FogColor1Pow", DirFog1Pow);
			fogMaterial.SetFloat("_FogColor2Scale", DirFog2Scale);
			fogMaterial.SetFloat("_FogColor2DepthMin", FogColor2DepthMin);
			fogMaterial.SetFloat("_FogColorAmbientBrightness", FogColorAmbientBrightness);
		}
		if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.ABYSS)
		{
			Matrix4x4 worldToCameraMatrix = MyCamera.worldToCameraMatrix;
			// GetGPUProjectionMatrix adjusts the projection for the graphics API, and the inverse
			// of projection times view maps clip space back to world space.
			Matrix4x4 gPUProjectionMatrix = GL.GetGPUProjectionMatrix(MyCamera.projectionMatrix, renderIntoTexture: false);
			Matrix4x4 matrix4x = gPUProjectionMatrix * worldToCameraMatrix;
			fogMaterial.SetMatrix("_ViewProjInv", matrix4x.inverse);
			fogMaterial.SetMatrix("_CameraMV", MyCamera.cameraToWorldMatrix);
		}
		Graphics.Blit(source, destination, fogMaterial);
		// Cleared only after a full blit, so an early return keeps the forced keyword update
		// pending.
		firstFrame = false;
	}

	public override bool CheckResources()
	{
		CheckSupport(needDepth: false);
		if (fogMaterial == null)
		{
			fogMaterial = CreateMaterial(fogShader, fogMaterial);
			// A rebuilt material has none of the keywords set, so firstFrame is reset to apply
			// them again.
			firstFrame = true;
		}
		if (isSupported && fogMaterial != null)
		{
			return true;
		}
		return false;
	}
}
