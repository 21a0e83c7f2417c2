public partial class PLUIScreen
{
	/// <summary>
	/// Integer screen IDs. The values run from 16 to 21 without gaps.
	/// </summary>
	public static class ScreenIDs
	{
		public const int CommsScreen = 16;
		public const int PLContainmentScreen_Computer = 17;
		public const int PLContainmentScreen_Coolant = 18;
		public const int PLContainmentScreen_LifeSupport = 19;
		public const int PLContainmentScreen_MaterialResearch = 20;
		public const int PLContainmentScreen_Power = 21;
	}
}
