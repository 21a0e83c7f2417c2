public partial class PLUIScreen
{
	/// <summary>
	/// Integer screen type constants, 22 and 23.
	/// </summary>
	public static class ScreenType
	{
		public const int AbyssHull = 22;
		public const int AbyssMap = 23;
	}
}
