// Stand-in for Steamworks.NET (Steamworks): SteamRemoteStorage. No client: the cloud is off and holds no files.
namespace Steamworks
{
	/// <summary>
	/// Steamworks.NET throws InvalidOperationException here while Steam is uninitialised; this stub
	/// returns false, zero, empty names or SteamAPICall_t.Invalid instead.
	/// </summary>
	public static class SteamRemoteStorage
	{
		public static bool IsCloudEnabledForAccount() => false;
		public static bool IsCloudEnabledForApp() => false;
		public static int GetFileCount() => 0;

		public static string GetFileNameAndSize(int iFile, out int pnFileSizeInBytes)
		{
			pnFileSizeInBytes = 0;
			return "";
		}

		public static bool FileExists(string pchFile) => false;
		public static bool FilePersisted(string pchFile) => false;
		public static long GetFileTimestamp(string pchFile) => 0;
		public static bool FileForget(string pchFile) => false;
		public static bool FileDelete(string pchFile) => false;
		public static int GetFileSize(string pchFile) => 0;
		public static SteamAPICall_t FileReadAsync(string pchFile, uint nOffset, uint cubToRead) => SteamAPICall_t.Invalid;
		public static SteamAPICall_t FileWriteAsync(string pchFile, byte[] pvData, uint cubData) => SteamAPICall_t.Invalid;
		public static bool FileReadAsyncComplete(SteamAPICall_t hReadCall, byte[] pvBuffer, uint cubToRead) => false;
		public static SteamAPICall_t UGCDownload(UGCHandle_t hContent, uint unPriority) => SteamAPICall_t.Invalid;
		public static int UGCRead(UGCHandle_t hContent, byte[] pvData, int cubDataToRead, uint cOffset, EUGCReadAction eAction) => 0;
	}
}
