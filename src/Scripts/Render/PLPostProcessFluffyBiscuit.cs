/*
 * Each frame, OnRenderImage reruns CheckResources, which keeps the material while it still uses
 * postProcessShader and otherwise makes a new one. With a material it sets "maxAmt" and blits
 * through it; without one it copies the image unchanged.
 */
using UnityEngine;

// Desc: Fluffy-biscuit madness haze; PLCameraSystem eases MaxAmt towards the viewed pawn's BiscuitMadnessAmt.
public class PLPostProcessFluffyBiscuit : PLPostEffectsBase
{
	public Shader postProcessShader;

	public Material postProcessMaterial;

	public float MaxAmt;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (!CheckResources())
		{
			Graphics.Blit(source, destination);
			return;
		}
		postProcessMaterial.SetFloat("maxAmt", MaxAmt);
		Graphics.Blit(source, destination, postProcessMaterial);
	}

	public override bool CheckResources()
	{
		CheckSupport(needDepth: false);
		postProcessMaterial = CreateMaterial(postProcessShader, postProcessMaterial);
		return isSupported && postProcessMaterial != null;
	}
}
