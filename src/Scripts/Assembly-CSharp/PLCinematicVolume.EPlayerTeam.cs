public partial class PLCinematicVolume
{
	/// <summary>
	/// Plain int constants rather than an enum, usable wherever an int is expected.
	/// </summary>
	public static class EPlayerTeam
	{
		public const int Team0 = 0;
	}
}
