public partial class PLEncounterManager
{
	/// <summary>
	/// Holds one team constant, Team0, equal to zero.
	/// </summary>
	public static class ETeamType
	{
		public const int Team0 = 0;
	}
}
