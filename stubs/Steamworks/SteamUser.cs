// Stand-in for Steamworks.NET (Steamworks): SteamUser. No user is logged on: the id is Nil, no ticket is issued.
namespace Steamworks
{
	public static class SteamUser
	{
		public static bool BLoggedOn() => false;
		public static CSteamID GetSteamID() => CSteamID.Nil;

		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			pcbTicket = 0;
			return HAuthTicket.Invalid;
		}

		public static EBeginAuthSessionResult BeginAuthSession(byte[] pAuthTicket, int cbAuthTicket, CSteamID steamID) =>
			EBeginAuthSessionResult.k_EBeginAuthSessionResultInvalidTicket;

		public static void EndAuthSession(CSteamID steamID) { }
	}
}
