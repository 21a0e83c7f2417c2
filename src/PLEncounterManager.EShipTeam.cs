public partial class PLEncounterManager
{
	/// <summary>
	/// Holds only E_PLAYER, the team number zero.
	/// </summary>
	public static class EShipTeam
	{
		public const int E_PLAYER = 0;
	}
}
