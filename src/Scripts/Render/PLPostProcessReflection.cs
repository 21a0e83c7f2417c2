/*
 * Blends in a screen-flip shader while the server's reflection flag is set or a playing video
 * wants reflection. Two smoothed values are eased each frame. The flip percent is the cube of the
 * main value plus a small video offset, signed by the direction of change. Below 0.001 the image
 * passes through unchanged.
 */
using UnityEngine;

public class PLPostProcessReflection : PLPostEffectsBase
{
	public Shader postProcessShader;

	public Material postProcessMaterial;

	private float FlipDir = 1f;

	private float SmoothReflectionPercent;

	private float smoothReflectionForVideoOffset;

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
		// The value from before easing is kept so the sign of this frame's change can be found
		// afterward.
		float smoothReflectionPercent = SmoothReflectionPercent;
		bool flag = PLServer.Instance != null && PLServer.Instance.IsReflection;
		if (PLCameraSystem.Instance != null && PLCameraSystem.Instance.IsVideoPlayer_Playing_And_Wants_Reflection())
		{
			smoothReflectionForVideoOffset = Mathf.Lerp(smoothReflectionForVideoOffset, 1f, Time.deltaTime);
		}
		else
		{
			smoothReflectionForVideoOffset = Mathf.Lerp(smoothReflectionForVideoOffset, 0f, Time.deltaTime);
		}
		if (flag)
		{
			// Eases in with rate 0.2 and out with rate 0.05, so fading out takes about four times
			// longer than fading in.
			SmoothReflectionPercent = Mathf.Lerp(SmoothReflectionPercent, 1f, Time.deltaTime * 0.2f);
		}
		else
		{
			SmoothReflectionPercent = Mathf.Lerp(SmoothReflectionPercent, 0f, Time.deltaTime * 0.05f);
		}
		// The result is -1 while the value rises and +1 while it falls or holds, since
		// Mathf.Sign(0) returns 1.
		FlipDir = Mathf.Sign(smoothReflectionPercent - SmoothReflectionPercent);
		SmoothReflectionPercent = Mathf.Clamp01(SmoothReflectionPercent);
		if (GetReflection_ShaderFlipPercent() <= 0.001f)
		{
			Graphics.Blit(source, destination);
			return;
		}
		float reflection_ShaderFlipPercent = GetReflection_ShaderFlipPercent();
		postProcessMaterial.SetFloat("FlipPercent", reflection_ShaderFlipPercent);
		postProcessMaterial.SetFloat("FlipDir", FlipDir);
		if (PLSteamVR_AllPlatforms.enabled)
		{
			// In VR the black fade peaks at a flip percent of 0.5 and reaches 0 at 0.1 away from
			// it. Example: 0.45 gives 1 - 0.5 = 0.5.
			postProcessMaterial.SetFloat("BlackFadeInAlpha", 1f - Mathf.Clamp01(Mathf.Abs(0.5f - reflection_ShaderFlipPercent) * 10f));
		}
		else
		{
			postProcessMaterial.SetFloat("BlackFadeInAlpha", 0f);
		}
		Graphics.Blit(source, destination, postProcessMaterial);
	}

	public float GetReflection_ShaderFlipPercent()
	{
		// Cubing keeps early progress small, so 0.5 gives 0.125; the video term adds at most ±0.1.
		return SmoothReflectionPercent * SmoothReflectionPercent * SmoothReflectionPercent + FlipDir * smoothReflectionForVideoOffset * 0.1f;
	}

	public override bool CheckResources()
	{
		CheckSupport(needDepth: false);
		postProcessMaterial = CreateMaterial(postProcessShader, postProcessMaterial);
		if (postProcessMaterial == null)
		{
			return false;
		}
		if (isSupported && postProcessMaterial != null)
		{
			return true;
		}
		return false;
	}
}
