public partial class PLPickupRandomComponent
{
	/// <summary>
	/// Rarity levels start at 1; no member has the value 0.
	/// </summary>
	public enum PickupRandomCompRarity
	{
		E_UNCOMMON = 1,
		E_RARE = 2,
		E_ULTRA_RARE = 3
	}
}
