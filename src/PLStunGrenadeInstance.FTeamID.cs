public partial class PLStunGrenadeInstance
{
	/// <summary>
	/// One team constant, E_ALLY, equal to zero.
	/// </summary>
	public static class FTeamID
	{
		public const int E_ALLY = 0;
	}
}
