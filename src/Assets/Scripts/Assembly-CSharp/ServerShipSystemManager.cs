/// <summary>
/// Holds int constants numbering four ship systems, from 0 to 3.
/// </summary>
public class ServerShipSystemManager
{
	public static class EShipSystemID
	{
		public const int ENGINES = 0;

		public const int WEAPONS = 1;

		public const int LIFE_SUPPORT = 2;

		public const int SCANNERS = 3;
	}
}
