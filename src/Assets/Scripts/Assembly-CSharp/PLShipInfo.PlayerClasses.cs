public partial class PLShipInfo
{
	/// <summary>
	/// Player class numbers as int constants; Captain is class 0.
	/// </summary>
	public static class PlayerClasses
	{
		public const int Captain = 0;
	}
}
