// Stand-in for Steamworks.NET (Steamworks): the callback / call-result structs and data structs src/ reads.
namespace Steamworks
{
	public struct SteamUGCDetails_t
	{
		public PublishedFileId_t m_nPublishedFileId;
		public string m_rgchTitle;
		public string m_rgchDescription;
		public ERemoteStoragePublishedFileVisibility m_eVisibility;
		public string m_rgchTags;
		public ulong m_ulSteamIDOwner;
		public UGCHandle_t m_hPreviewFile;
		public uint m_unVotesUp;
		public uint m_unVotesDown;
	}

	public struct SteamUGCQueryCompleted_t
	{
		public UGCQueryHandle_t m_handle;
		public EResult m_eResult;
		public uint m_unNumResultsReturned;
		public uint m_unTotalMatchingResults;
	}

	/// <summary>
	/// Empty in this stub, unlike Steamworks.NET, where this call result carries the queried item's
	/// details.
	/// </summary>
	public struct SteamUGCRequestUGCDetailsResult_t { }

	public struct CreateItemResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
		public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
	}

	public struct SubmitItemUpdateResult_t { public EResult m_eResult; }

	public struct DownloadItemResult_t { public EResult m_eResult; }

	public struct ItemInstalled_t { public PublishedFileId_t m_nPublishedFileId; }

	public struct RemoteStoragePublishedFileSubscribed_t { public PublishedFileId_t m_nPublishedFileId; }

	public struct RemoteStoragePublishedFileUnsubscribed_t { public PublishedFileId_t m_nPublishedFileId; }

	public struct RemoteStorageDownloadUGCResult_t
	{
		public EResult m_eResult;
		public UGCHandle_t m_hFile;
		public int m_nSizeInBytes;
	}

	public struct RemoteStorageFileReadAsyncComplete_t
	{
		public SteamAPICall_t m_hFileReadAsync;
		public EResult m_eResult;
		public uint m_cubRead;
	}

	public struct RemoteStorageFileWriteAsyncComplete_t { public EResult m_eResult; }

	public struct NumberOfCurrentPlayers_t
	{
		public byte m_bSuccess;
		public int m_cPlayers;
	}

	public struct UserStatsReceived_t
	{
		public EResult m_eResult;
	}

	/// <summary>
	/// Empty here, while Steamworks.NET's callback carries the Steam IDs and the auth session
	/// response.
	/// </summary>
	public struct ValidateAuthTicketResponse_t { }

	public struct GetAuthSessionTicketResponse_t { public EResult m_eResult; }

	public struct GameRichPresenceJoinRequested_t { public string m_rgchConnect; }

	public struct JoinPartyCallback_t
	{
		public EResult m_eResult;
		public string m_rgchConnectString;
	}

	/// <summary>
	/// This struct and the next are empty in this stub, while Steamworks.NET's carry the beacon id
	/// and, for reservations, the joining user.
	/// </summary>
	public struct CreateBeaconCallback_t { }

	public struct ReservationNotificationCallback_t { }

	public struct InputAnalogActionData_t
	{
		public EInputSourceMode eMode;
		public float x;
		public float y;
		public byte bActive;
	}

	public struct InputDigitalActionData_t
	{
		public byte bState;
		public byte bActive;
	}
}
