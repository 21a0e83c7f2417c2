using UnityEngine;

// Desc: Drunk double vision; PLCameraSystem sets Amount from the local player's BAC, a swaying Multiplier and Flip for reflections.
public class PLPostProcessDoubleVision : PLPostEffectsBase
{
	public Shader postProcessShader;

	public Material postProcessMaterial;

	public float Amount;

	public float Multiplier;

	public bool Flip;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (!CheckResources())
		{
			Graphics.Blit(source, destination);
			return;
		}
		postProcessMaterial.SetFloat("amount", Amount);
		postProcessMaterial.SetFloat("multiplier", Multiplier);
		postProcessMaterial.SetFloat("FlipUV_X", Flip ? 1 : 0);
		Graphics.Blit(source, destination, postProcessMaterial);
	}

	public override bool CheckResources()
	{
		CheckSupport(needDepth: false);
		postProcessMaterial = CreateMaterial(postProcessShader, postProcessMaterial);
		return isSupported && postProcessMaterial != null;
	}
}
