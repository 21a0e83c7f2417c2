public partial class PLNetworkManager
{
	public static class PlayerClassType
	{
		public const int EngineerCM = 1;
	}
}
