public partial class PLCombatTarget
{
	/// <summary>
	/// Team id constants; only team 0 is defined here.
	/// </summary>
	public static class PLTDTeamID
	{
		public const int Team0 = 0;
	}
}
