public partial class PLPawnItem
{
	/// <summary>
	/// Single syringe type, implicitly 0.
	/// </summary>
	public enum ESyringeType
	{
		HEAL_HEALTH_BONUS
	}
}
