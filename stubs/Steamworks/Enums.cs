// Stand-in for Steamworks.NET (Steamworks): the enums src/ uses (the members it names, with Steam's values).
namespace Steamworks
{
	public enum EResult { k_EResultNone = 0, k_EResultOK = 1, k_EResultFail = 2 }

	public enum EUniverse { k_EUniverseInvalid = 0, k_EUniversePublic = 1, k_EUniverseMax = 5 }

	public enum EAccountType
	{
		k_EAccountTypeInvalid = 0, k_EAccountTypeIndividual = 1, k_EAccountTypeGameServer = 3,
		k_EAccountTypeAnonGameServer = 4, k_EAccountTypeClan = 7, k_EAccountTypeMax = 11
	}

	public enum EBeginAuthSessionResult { k_EBeginAuthSessionResultOK = 0, k_EBeginAuthSessionResultInvalidTicket = 1 }

	public enum EFriendRelationship
	{
		k_EFriendRelationshipNone = 0, k_EFriendRelationshipFriend = 3,
		k_EFriendRelationshipIgnored = 5, k_EFriendRelationshipIgnoredFriend = 6
	}

	public enum EActivateGameOverlayToWebPageMode { k_EActivateGameOverlayToWebPageMode_Default = 0 }

	public enum EFloatingGamepadTextInputMode { k_EFloatingGamepadTextInputModeModeSingleLine = 0 }

	/// <summary>
	/// Steam's flag values, but Subscribed (1), Downloading (16) and the other flags are missing
	/// here, so a state such as 5 prints as "5" rather than by name.
	/// </summary>
	[System.Flags]
	public enum EItemState { k_EItemStateNone = 0, k_EItemStateInstalled = 4, k_EItemStateNeedsUpdate = 8 }

	public enum EUGCQuery { k_EUGCQuery_RankedByVote = 0 }

	public enum EUGCMatchingUGCType { k_EUGCMatchingUGCType_UsableInGame = 10 }

	public enum EUserUGCList { k_EUserUGCList_Published = 0, k_EUserUGCList_Subscribed = 6 }

	public enum EUserUGCListSortOrder { k_EUserUGCListSortOrder_TitleAsc = 2 }

	public enum EWorkshopFileType { k_EWorkshopFileTypeFirst = 0 }

	public enum ERemoteStoragePublishedFileVisibility
	{
		k_ERemoteStoragePublishedFileVisibilityPublic = 0, k_ERemoteStoragePublishedFileVisibilityFriendsOnly = 1,
		k_ERemoteStoragePublishedFileVisibilityPrivate = 2, k_ERemoteStoragePublishedFileVisibilityUnlisted = 3
	}

	public enum EUGCReadAction { k_EUGCRead_ContinueReadingUntilFinished = 0 }

	public enum ESteamInputType
	{
		k_ESteamInputType_Unknown = 0, k_ESteamInputType_SteamController = 1, k_ESteamInputType_XBox360Controller = 2,
		k_ESteamInputType_XBoxOneController = 3, k_ESteamInputType_PS4Controller = 5, k_ESteamInputType_PS3Controller = 12,
		k_ESteamInputType_PS5Controller = 13, k_ESteamInputType_SteamDeckController = 14
	}

	public enum EInputSourceMode { k_EInputSourceMode_None = 0 }

	/// <summary>
	/// The only member is named None in this stub, where Steamworks.NET names it
	/// k_EInputActionOrigin_None (also 0).
	/// </summary>
	public enum EInputActionOrigin { None = 0 }
}
