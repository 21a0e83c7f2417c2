/*
 * Adds a lip color to the base pawn: when data exists, values 17–19 become a color that is written
 * to the head's cached material on each pass.
 */
using UnityEngine;

public class PLCustomPawn_Female : PLCustomPawn
{
	public Color LipColor;

	private Color CurrentLipColor;

	public Texture2D[] LipTextures;

	protected override void BeforeUpdate()
	{
		// The base runs first, so all base steps finish before the lip color is set.
		base.BeforeUpdate();
		if (this.MyCustomPawnData != null)
		{
			this.LipColor = new Color(Mathf.Clamp01((float)this.MyCustomPawnData.GetData(17) / 255f), Mathf.Clamp01((float)this.MyCustomPawnData.GetData(18) / 255f), Mathf.Clamp01((float)this.MyCustomPawnData.GetData(19) / 255f));
			CustomLightingMaterial_Info cLMIForRenderer = this.MyPawn.GetCLMIForRenderer(this.HeadRenderer);
			if (cLMIForRenderer != null && cLMIForRenderer.MyCachedMaterials != null)
			{
				cLMIForRenderer.MyCachedMaterials[0].SetColor("_LipColor", this.LipColor);
			}
		}
	}
}
