public partial class PLNetworkManager
{
	/// <summary>
	/// Integer team constants; Blue is 0.
	/// </summary>
	public static class ETeamID
	{
		public const int Blue = 0;
	}
}
