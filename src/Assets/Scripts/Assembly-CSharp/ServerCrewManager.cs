/// <summary>
/// Holds a single crew faction constant, FLUFFY_BISCUIT, equal to 3.
/// </summary>
public class ServerCrewManager
{
	public static class ECrewFactionID
	{
		public const int FLUFFY_BISCUIT = 3;
	}
}
