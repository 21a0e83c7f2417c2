/*
 * Steps Data by StepSize, clamped to Min..Max, through SetData; with Data 9.5, StepSize 1 and Max
 * 10, increasing gives 10.
 */
using UnityEngine;

public partial class PLPriorityMetadata_FloatRange : PLPriorityMetadata
{
	public void ModifyData(bool increase)
	{
		this.SetData(Mathf.Clamp(this.Data + (increase ? this.StepSize : (-this.StepSize)), this.Min, this.Max));
	}
}
