public partial class PLPriorityMetadata_Float : PLPriorityMetadata
{
	/// <summary>
	/// Adds or subtracts StepSize and passes the result to SetData; StepSize 0.5 moves 2 to 2.5 or
	/// 1.5.
	/// </summary>
	public void ModifyData(bool increase)
	{
		this.SetData(this.Data + (increase ? this.StepSize : (-this.StepSize)));
	}
}
