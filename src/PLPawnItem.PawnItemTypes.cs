public partial class PLPawnItem
{
	public static class PawnItemTypes
	{
		/// <summary>
		/// Items is an alias for EPawnItemType.E_HANDS.
		/// </summary>
		public const EPawnItemType Items = EPawnItemType.E_HANDS;
	}
}
