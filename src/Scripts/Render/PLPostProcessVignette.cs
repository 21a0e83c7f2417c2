/*
 * Applies a vignette by setting size, strength, saturation, exposure and color on a material every
 * frame and blitting through it. The image is mirrored horizontally while the server reports
 * reflection.
 */
using UnityEngine;

public class PLPostProcessVignette : PLPostEffectsBase
{
	public Shader postProcessShader;

	public Material postProcessMaterial;

	public Color VignetteColor;

	public float VignetteSaturation = 1f;

	public float VignetteAmount = 0.5f;

	public float VignetteSize = 2f;

	public float ExposureBoost;

	public Texture2D VignetteDetailTex;

	private void Start()
	{
		base.GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
	}

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (!CheckResources())
		{
			Graphics.Blit(source, destination);
			return;
		}
		// Casting width to float avoids integer division; 1920×1080 gives about 1.78.
		postProcessMaterial.SetFloat("screenAspectRatio", (float)Screen.width / Screen.height);
		// With XR enabled the size is scaled to a quarter, so 2 becomes 0.5.
		float value = 1f;
		if (PLSteamVR_AllPlatforms.XRSettingsenabled)
		{
			value = 0.25f;
		}
		postProcessMaterial.SetFloat("vignetteIntensity", VignetteAmount);
		postProcessMaterial.SetFloat("vignetteSize", VignetteSize * value);
		postProcessMaterial.SetFloat("saturation", VignetteSaturation);
		postProcessMaterial.SetFloat("exposureBoost", ExposureBoost);
		postProcessMaterial.SetColor("vignetteColor", VignetteColor);
		postProcessMaterial.SetFloat("FlipUV_X", (PLServer.Instance != null && PLServer.Instance.IsReflection) ? 1 : 0);
		Graphics.Blit(source, destination, postProcessMaterial);
	}

	public override bool CheckResources()
	{
		CheckSupport(needDepth: false);
		postProcessMaterial = CreateMaterial(postProcessShader, postProcessMaterial);
		if (postProcessMaterial == null)
		{
			return false;
		}
		// Runs from every OnRenderImage, so the detail texture is reassigned on each rendered
		// frame.
		postProcessMaterial.SetTexture("DetailTex", VignetteDetailTex);
		if (isSupported && postProcessMaterial != null)
		{
			return true;
		}
		return false;
	}
}
