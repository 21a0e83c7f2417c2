// Stand-in for Steamworks.NET (Steamworks): SteamUGC (Workshop). No client: queries and updates get invalid
// handles, nothing is subscribed or installed.
using System.Collections.Generic;

namespace Steamworks
{
	/// <summary>
	/// Steamworks.NET throws InvalidOperationException from these calls while Steam is not
	/// initialised; this stub returns false, zero, null, no item state or the Invalid handles
	/// instead.
	/// </summary>
	public static class SteamUGC
	{
		public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType,
			AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage) => UGCQueryHandle_t.Invalid;

		public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType,
			EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage) => UGCQueryHandle_t.Invalid;

		public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle) => SteamAPICall_t.Invalid;

		public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
		{
			pDetails = default;
			return false;
		}

		public static uint GetItemState(PublishedFileId_t nPublishedFileID) => (uint)EItemState.k_EItemStateNone;

		public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder,
			uint cchFolderSize, out uint punTimeStamp)
		{
			punSizeOnDisk = 0;
			pchFolder = null;
			punTimeStamp = 0;
			return false;
		}

		public static bool DownloadItem(PublishedFileId_t nPublishedFileID, bool bHighPriority) => false;
		public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID) => SteamAPICall_t.Invalid;
		public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t nPublishedFileID) => SteamAPICall_t.Invalid;
		public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType) => SteamAPICall_t.Invalid;
		public static SteamAPICall_t DeleteItem(PublishedFileId_t nPublishedFileID) => SteamAPICall_t.Invalid;
		public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID) => UGCUpdateHandle_t.Invalid;
		public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) => false;
		public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) => false;
		public static bool SetItemMetadata(UGCUpdateHandle_t handle, string pchMetaData) => false;
		public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) => false;
		public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) => false;
		public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) => false;
		public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) => false;
		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote) => SteamAPICall_t.Invalid;
	}
}
