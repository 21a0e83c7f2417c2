public partial class PLLCDynamicAsset
{
	/// <summary>
	/// Three asset kinds; the unnumbered members take the values 0, 1 and 2.
	/// </summary>
	public enum LCDynamicAssetType
	{
		E_VENT1,
		E_VENT2,
		E_PUMP1
	}
}
