// Stand-in for Steamworks.NET (Steamworks): SteamUserStats. Without a client no stats are loaded, so every call fails.
namespace Steamworks
{
	public static class SteamUserStats
	{
		public static bool RequestCurrentStats() => false;
		public static bool StoreStats() => false;
		public static bool ResetAllStats(bool bAchievementsToo) => false;
		public static bool SetStat(string pchName, int nData) => false;
		public static bool SetStat(string pchName, float fData) => false;
		public static bool SetAchievement(string pchName) => false;
		public static bool ClearAchievement(string pchName) => false;
		public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress) => false;
	}
}
