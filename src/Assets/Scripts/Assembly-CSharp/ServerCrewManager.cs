public class ServerCrewManager
{
	public static class ECrewFactionID
	{
		public const int FRIENDLY = 3;
	}
}
