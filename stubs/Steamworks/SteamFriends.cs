// Stand-in for Steamworks.NET (Steamworks): SteamFriends. No user, no friends list, no overlay.
namespace Steamworks
{
	/// <summary>
	/// Steamworks.NET throws here while Steam is uninitialised; these return empty or failing
	/// values.
	/// </summary>
	public static class SteamFriends
	{
		public static string GetPersonaName() => "";
		public static string GetFriendPersonaName(CSteamID steamIDFriend) => "";
		public static EFriendRelationship GetFriendRelationship(CSteamID steamIDFriend) => EFriendRelationship.k_EFriendRelationshipNone;
		public static bool RequestUserInformation(CSteamID steamIDUser, bool bRequireNameOnly) => false;
		public static bool SetRichPresence(string pchKey, string pchValue) => false;
		public static void ActivateGameOverlayToUser(string pchDialog, CSteamID steamID) { }

		public static void ActivateGameOverlayToWebPage(string pchURL,
			EActivateGameOverlayToWebPageMode eMode = EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default) { }
	}
}
