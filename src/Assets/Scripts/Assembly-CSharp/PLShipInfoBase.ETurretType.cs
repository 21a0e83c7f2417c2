public partial class PLShipInfoBase
{
	/// <summary>
	/// The values are explicit and skip numbers: 0, 3, 6 and 15.
	/// </summary>
	public enum ETurretType
	{
		RAILGUN = 0,
		SPREAD = 3,
		BURST = 6,
		BIO = 15
	}
}
