using UnityEngine;

// Desc: Heat/acid shimmer of the view; PLCameraSubSystem sets DistortAmt from the temperature and acid where the viewed pawn stands.
public class PLPostProcessDistort : PLPostEffectsBase
{
	public Shader postProcessShader;

	public Material postProcessMaterial;

	public float DistortAmt;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (!CheckResources())
		{
			Graphics.Blit(source, destination);
			return;
		}
		postProcessMaterial.SetFloat("distortAmt", DistortAmt);
		Graphics.Blit(source, destination, postProcessMaterial);
	}

	public override bool CheckResources()
	{
		CheckSupport(needDepth: false);
		postProcessMaterial = CreateMaterial(postProcessShader, postProcessMaterial);
		return isSupported && postProcessMaterial != null;
	}
}
