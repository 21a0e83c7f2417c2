public partial class PLPawn
{
	/// <summary>
	/// Faction numbers as int constants; civilians use -1.
	/// </summary>
	public static class EPlayerFaction
	{
		public const int CIVILIANS = -1;
		public const int WHITEDEVILS = 2;
		public const int FREEBORN = 3;
	}
}
