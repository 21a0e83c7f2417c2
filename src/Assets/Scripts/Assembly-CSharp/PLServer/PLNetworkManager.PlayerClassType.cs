public partial class PLNetworkManager
{
	public static class PlayerClassType
	{
		/// <summary>
		/// Named integer for the pilot class, for comparing against integer class values.
		/// </summary>
		public const int Pilot = 1;
	}
}
