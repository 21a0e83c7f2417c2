/*
 * Keeps a master table that maps English source strings to integer IDs, loads translation tables
 * for installed languages, and swaps UI text when the current language changes. Awake builds the
 * master table from lang_id_db.tsv into the built-in English language. Start wires up the Steam
 * call results and loads the folders under the local translations directory. Update then polls the
 * workshop while in the pre-game and loads any installed language not yet in LoadedLanguages.
 * Workshop items pass through four caches keyed by published file ID, which query callbacks
 * refresh by adding, replacing and sweeping entries, and static Localize returns the current
 * language's text for a string's master ID.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

/// <summary>
/// One scene instance, reached through the static Instance set in Awake; all state below belongs to
/// the instance except Instance and LanguageVersionCurrent.
/// </summary>
public class PLLocalize : MonoBehaviour
{
	public static PLLocalize Instance;
	/// <summary>
	/// Becomes null when ChangeCurrentLanguage gets an ID that is not loaded;
	/// GetLocalizedStringForID then returns an empty string.
	/// </summary>
	public PLLang CurrentLanguage;
	public PLLang DefaultLanguage_BuiltIn;
	/// <summary>
	/// Every language LoadLangFile was asked to load, including ones whose file was missing, so
	/// IsLanguageLoaded keeps Update from retrying them each frame.
	/// </summary>
	private List<PLLang> LoadedLanguages = new List<PLLang>();

	/// <summary>
	/// Read from version.xml in Awake, and 0 when unreadable; written with invariant culture as the
	/// metadata of new workshop items.
	/// </summary>
	public static float LanguageVersionCurrent;

	/// <summary>
	/// Page count for the all-items workshop query, reset on each successful query.
	/// </summary>
	private uint m_MaxPageID = 1;
	public uint MaxPageID
	{
		get { return m_MaxPageID;}
		set { m_MaxPageID = value; }
	}
	/// <summary>
	/// Master table from a string entry to its ID. StringWithOriginal defines no equality, so keys
	/// compare by reference and lookups by text go through linear scans of Keys, with the three
	/// caches below remembering hits.
	/// </summary>
	private Dictionary<StringWithOriginal, int> EnglishToMappedStringIDs = new Dictionary<StringWithOriginal, int>();

	/// <summary>
	/// Filled lazily by the GetStringObj lookups and cleared only in LoadFromFile; misses are never
	/// cached.
	/// </summary>
	private Dictionary<string, StringWithOriginal> ValueToStringWithOriginal_CacheMap = new Dictionary<string, StringWithOriginal>();
	private Dictionary<string, StringWithOriginal> OriginalToStringWithOriginal_CacheMap = new Dictionary<string, StringWithOriginal>();
	private Dictionary<string, StringWithOriginal> ContextToStringWithOriginal_CacheMap = new Dictionary<string, StringWithOriginal>();

	private List<PLAutoComponent> AutoComponents = new List<PLAutoComponent>();

	/// <summary>
	/// Caches keyed by the raw published file ID. Found holds one page of the vote-ranked query.
	/// Subscribed, installed and published are refreshed by the user queries. Installed and
	/// published also hold local folder languages, keyed by a hash of the folder name.
	/// </summary>
	public Dictionary<ulong, UGCLanguage> AllFoundWorkshopItemCache = new Dictionary<ulong, UGCLanguage>();
	public Dictionary<ulong, UGCLanguage> AllSubscribedWorkshopItemCache = new Dictionary<ulong, UGCLanguage>();
	public Dictionary<ulong, UGCLanguage> AllInstalledWorkshopItemCache = new Dictionary<ulong, UGCLanguage>();
	public Dictionary<ulong, UGCLanguage> AllPublishedWorkshopItemCache = new Dictionary<ulong, UGCLanguage>();

	/// <summary>
	/// Starts at -500 so the first pre-game Update sees Time.time minus this above 300 and queries
	/// at once.
	/// </summary>
	private float LastRequestWorkshopItemsTime = -500;
	/// <summary>
	/// Set when a new master entry is created; cleared when the tables are written or reloaded.
	/// </summary>
	private bool AddedNewEntries = false;

	/// <summary>
	/// Linear scan of the installed cache by published file ID; returns null when the item is not
	/// installed.
	/// </summary>
	public UGCLanguage GetUGCLanguageFromSteamDetails(SteamUGCDetails_t details)
	{
		foreach (UGCLanguage item in AllInstalledWorkshopItemCache.Values)
		{
			if( item.m_nPublishedFileId.m_PublishedFileId == details.m_nPublishedFileId.m_PublishedFileId)
            {
				return item;
            }
		}

		return null;
	}

	/// <summary>
	/// Created in Start with no handler. Each Set binds one pending call and its handler, and in
	/// Steamworks.NET a new Set on the same field drops the call it was tracking.
	/// </summary>
	private CallResult<SteamUGCQueryCompleted_t> OnSteamUGCQueryCompletedCallResult;
	private CallResult<SteamUGCQueryCompleted_t> OnSteamUGCSubscribedQueryCompletedCallResult;
	private CallResult<SteamUGCQueryCompleted_t> OnSteamUGCPublishedQueryCompletedCallResult;
	private CallResult<SteamUGCRequestUGCDetailsResult_t> OnSteamUGCJustCreatedQueryCompletedCallResult;
	private CallResult<CreateItemResult_t> OnSteamCreateItemCompletedCallResult;
	private CallResult<SubmitItemUpdateResult_t> OnSteamSubmitItemCompletedCallResult;
	private CallResult<SubmitItemUpdateResult_t> OnSteamSubmitItemCompletedCallResultInitial;
	/// <summary>
	/// Unlike the call results, these two are global listeners that fire for any download or
	/// install, not for one request.
	/// </summary>
	private Callback<DownloadItemResult_t> OnSteamDownloadItemCompletedCallback;
	private Callback<ItemInstalled_t> OnSteamInstallItemCompletedCallback;
	private CallResult<RemoteStoragePublishedFileSubscribed_t> OnFileSubscribedCallResult;
	private CallResult<RemoteStoragePublishedFileUnsubscribed_t> OnFileUnSubscribedCallResult;

	/// <summary>
	/// Submits an edit to an existing item; on completion the subscribed and published lists are
	/// queried again.
	/// </summary>
	public void SubmitItemUpdates(UGCUpdateHandle_t updateHandle, string changeNotes)
	{
		SteamAPICall_t apiCall = SteamUGC.SubmitItemUpdate(updateHandle, changeNotes);

		OnSteamSubmitItemCompletedCallResult.Set(apiCall, OnSubmitItemUpdateCompleted);
	}

	/// <summary>
	/// Last step of creating a new item: the lambda carries pubFileId so the completion handler can
	/// subscribe to the item and remember it for opening once installed.
	/// </summary>
	public void SubmitItemUpdates_Initial(UGCUpdateHandle_t updateHandle, string changeNotes, PublishedFileId_t pubFileId)
	{
		SteamAPICall_t apiCall = SteamUGC.SubmitItemUpdate(updateHandle, changeNotes);

		OnSteamSubmitItemCompletedCallResultInitial.Set(apiCall, delegate (SubmitItemUpdateResult_t pCallback, bool bIoFailure) { OnSubmitItemUpdateInitialCompleted(pCallback, bIoFailure, pubFileId); });
	}

	/// <summary>
	/// Returns early without touching the found cache when Steam isn't ready. Otherwise the cache
	/// is cleared before the query so results from the previous page don't linger.
	/// </summary>
	public void GetWorkshopItemsFromSteam(uint page = 1)
	{
		if (!PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
			return;

		AllFoundWorkshopItemCache.Clear();

		var query = SteamUGC.CreateQueryAllUGCRequest(EUGCQuery.k_EUGCQuery_RankedByVote, EUGCMatchingUGCType.k_EUGCMatchingUGCType_UsableInGame, new AppId_t(252870), new AppId_t(252870), page);

		SteamAPICall_t apiCall = SteamUGC.SendQueryUGCRequest(query);

		OnSteamUGCQueryCompletedCallResult.Set(apiCall, OnSteamUGCQueryCompleted);
	}

	/// <summary>
	/// Sends two independent queries for the first page, sorted by title: the user's subscribed
	/// list and their published list. Their handlers run in whatever order Steam completes them.
	/// </summary>
	public void GetSubscribedAndInstalledItemsFromSteam()
	{
		if (!PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
			return;

		// Get Subscribed Items First

		var subscribedQuery = SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(), EUserUGCList.k_EUserUGCList_Subscribed, EUGCMatchingUGCType.k_EUGCMatchingUGCType_UsableInGame, EUserUGCListSortOrder.k_EUserUGCListSortOrder_TitleAsc, new AppId_t(252870), new AppId_t(252870), 1);

		SteamAPICall_t apiCall = SteamUGC.SendQueryUGCRequest(subscribedQuery);

		OnSteamUGCSubscribedQueryCompletedCallResult.Set(apiCall, OnSteamUGCQuerySubscribedCompleted);

		var publishedQuery = SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(), EUserUGCList.k_EUserUGCList_Published, EUGCMatchingUGCType.k_EUGCMatchingUGCType_UsableInGame, EUserUGCListSortOrder.k_EUserUGCListSortOrder_TitleAsc, new AppId_t(252870), new AppId_t(252870), 1);

		var apiCall2 = SteamUGC.SendQueryUGCRequest(publishedQuery);

		OnSteamUGCPublishedQueryCompletedCallResult.Set(apiCall2, OnSteamUGCQueryPublishedCompleted);
	}

	/// <summary>
	/// Result codes other than OK are only logged; the query runs again either way.
	/// </summary>
	private void OnSubmitItemUpdateCompleted(SubmitItemUpdateResult_t pCallback, bool bIOFailure)
	{
		Debug.Log("OnSubmitItemUpdateCompleted " + pCallback.m_eResult.ToString());

		GetSubscribedAndInstalledItemsFromSteam();

	}

	private System.Collections.IEnumerator DelayedUpdateSubscribedItems()
    {
		yield return new WaitForSeconds(1);
	}

	/// <summary>
	/// Subscribing leads to download and install. OnItemInstalled compares each install against
	/// NewlyCreatedLanguageToOpenWhenInstalled to open the editor for this item.
	/// </summary>
	private void OnSubmitItemUpdateInitialCompleted(SubmitItemUpdateResult_t pCallback, bool bIOFailure, PublishedFileId_t pubFileId)
	{
		Debug.Log("OnSubmitItemUpdateInitialCompleted "+ pCallback.m_eResult.ToString());

		SubcribeToItem(pubFileId);

		NewlyCreatedLanguageToOpenWhenInstalled = pubFileId;
	}

	private void OnDownloadCompleted(DownloadItemResult_t pCallback)
	{
		Debug.Log("OnDownloadCompleted " + pCallback.m_eResult.ToString());
		GetSubscribedAndInstalledItemsFromSteam();
	}

	/// <summary>
	/// Published ID of the item just created, zero until a creation completes; read only in
	/// OnItemInstalled.
	/// </summary>
	PublishedFileId_t NewlyCreatedLanguageToOpenWhenInstalled;

	private void OnItemInstalled(ItemInstalled_t pCallback)
    {
		Debug.Log("OnItemInstalled " + pCallback.m_nPublishedFileId.m_PublishedFileId.ToString());

		GetSubscribedAndInstalledItemsFromSteam();

		// The query above is asynchronous, so the item may not be in the installed cache yet; the
		// coroutine waits for it.
		if(NewlyCreatedLanguageToOpenWhenInstalled.m_PublishedFileId == pCallback.m_nPublishedFileId.m_PublishedFileId)
        {
			StartCoroutine(SafeOpenMenuToNewInstalledLanguageWithPubID(NewlyCreatedLanguageToOpenWhenInstalled));
        }
	}

	/// <summary>
	/// Polls once per frame until the installed cache holds a non-local entry with this ID, then
	/// opens the language editor with its details. It keeps polling for as long as no such entry
	/// appears.
	/// </summary>
	private System.Collections.IEnumerator SafeOpenMenuToNewInstalledLanguageWithPubID(PublishedFileId_t pubID)
    {
		bool continueLoop = true;
		while (continueLoop)
		{
			foreach (UGCLanguage item in AllInstalledWorkshopItemCache.Values)
			{
				if (item.m_nPublishedFileId == pubID && !item.Local)
				{
					PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLCreateOrEditLanguageMenu(item.details));
					continueLoop = false;
					break;
				}
			}
			yield return 0;
		}


	}

	/// <summary>
	/// Both subscription handlers only refresh the user lists, which adds the item to the caches or
	/// sweeps it out.
	/// </summary>
	private void OnFileSubscribed(RemoteStoragePublishedFileSubscribed_t pCallback, bool bIOFailure)
	{
		Debug.Log("OnFileSubscribed " + pCallback.m_nPublishedFileId.m_PublishedFileId.ToString());

		GetSubscribedAndInstalledItemsFromSteam();

	}

	private void OnFileUnSubscribed(RemoteStoragePublishedFileUnsubscribed_t pCallback, bool bIOFailure)
	{
		Debug.Log("OnFileUnSubscribed " + pCallback.m_nPublishedFileId.m_PublishedFileId.ToString());

		GetSubscribedAndInstalledItemsFromSteam();
	}

	private void OnSteamUGCQueryCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
	{

		// On success MaxPageID becomes the total match count divided by 25 and rounded up: 51
		// matches gives 2.04, so 3 pages. On failure it keeps its old value.
		Debug.Log("OnSteamUGCQueryCompleted " + pCallback.m_eResult.ToString() + "   " + pCallback.m_unNumResultsReturned.ToString() + " items found");

		//This is used for calculating how many pages of items we can preview.

		if (pCallback.m_eResult == EResult.k_EResultOK)
            MaxPageID = (uint)Mathf.CeilToInt((float)pCallback.m_unTotalMatchingResults / 25);
		
		// Rows that GetQueryUGCResult can't read are skipped; Add expects each ID at most once in
		// the cache that GetWorkshopItemsFromSteam cleared.
		for (uint i = 0; i < pCallback.m_unNumResultsReturned; i++)
		{

			SteamUGCDetails_t pDetails;
			if (SteamUGC.GetQueryUGCResult(pCallback.m_handle, i, out pDetails))
			{
				AllFoundWorkshopItemCache.Add(pDetails.m_nPublishedFileId.m_PublishedFileId, new UGCLanguage(pDetails));
            }
		}
	}

	/// <summary>
	/// Mark and sweep: every cached ID starts in a removal list, IDs the query returns are taken
	/// off it, and the rest are deleted at the end, so the caches match this result page.
	/// </summary>
	private void OnSteamUGCQuerySubscribedCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
	{

		Debug.Log("OnSteamUGCQuerySubscribedCompleted " + pCallback.m_eResult.ToString() + "   " + pCallback.m_unNumResultsReturned.ToString() + " items found");

		List<ulong> RemovedSubscribeCache = new List<ulong>();
		List<ulong> RemovedInstalledCache = new List<ulong>();

		foreach (ulong item in AllSubscribedWorkshopItemCache.Keys)
		{
			if (!RemovedSubscribeCache.Contains(item))
				RemovedSubscribeCache.Add(item);
		}

		// Local folder languages are left out of the removal list so they survive every refresh.
		foreach (ulong item in AllInstalledWorkshopItemCache.Keys)
		{
			if (!RemovedInstalledCache.Contains(item) && !AllInstalledWorkshopItemCache[item].Local)
				RemovedInstalledCache.Add(item);
		}

		for (uint i = 0; i < pCallback.m_unNumResultsReturned; i++)
		{

			SteamUGCDetails_t pDetails;
			if (SteamUGC.GetQueryUGCResult(pCallback.m_handle, i, out pDetails))
			{
				if(!AllSubscribedWorkshopItemCache.ContainsKey(pDetails.m_nPublishedFileId.m_PublishedFileId))
                {
					AllSubscribedWorkshopItemCache.Add(pDetails.m_nPublishedFileId.m_PublishedFileId, new UGCLanguage(pDetails));
				}
				else
                {
					AllSubscribedWorkshopItemCache[pDetails.m_nPublishedFileId.m_PublishedFileId] = new UGCLanguage(pDetails);
				}
					

				if(RemovedSubscribeCache.Contains(pDetails.m_nPublishedFileId.m_PublishedFileId))
                {
					RemovedSubscribeCache.Remove(pDetails.m_nPublishedFileId.m_PublishedFileId);
				}

				// The state is a bit set. An installed item is treated as installed even if it
				// also needs an update, because the else-if downloads only items that are not
				// installed.
				EItemState state = (EItemState)SteamUGC.GetItemState(pDetails.m_nPublishedFileId);

				if (state.HasFlag(EItemState.k_EItemStateInstalled))
                {
					if (!AllInstalledWorkshopItemCache.ContainsKey(pDetails.m_nPublishedFileId.m_PublishedFileId))
					{
						AllInstalledWorkshopItemCache.Add(pDetails.m_nPublishedFileId.m_PublishedFileId, new UGCLanguage(pDetails));
					}
					else
					{
						AllInstalledWorkshopItemCache[pDetails.m_nPublishedFileId.m_PublishedFileId] = new UGCLanguage(pDetails);
					}

					if (RemovedInstalledCache.Contains(pDetails.m_nPublishedFileId.m_PublishedFileId))
					{
						RemovedInstalledCache.Remove(pDetails.m_nPublishedFileId.m_PublishedFileId);
					}
				}
				else if (state.HasFlag(EItemState.k_EItemStateNeedsUpdate))
                {
					// The second argument asks for high priority. OnDownloadCompleted queries
					// again when the download finishes, and that query then lists the item as
					// installed.
					SteamUGC.DownloadItem(pDetails.m_nPublishedFileId, true);
                }
				else
                {
					Debug.Log(pDetails.m_rgchTitle+"   " + state.ToString());
                }
			}
		}

		// Only after every returned row has been processed is it known which cached IDs were
		// absent, so deletion waits until here.
		foreach (var item in RemovedSubscribeCache)
		{
			AllSubscribedWorkshopItemCache.Remove(item);
		}
		foreach (var item in RemovedInstalledCache)
		{
			AllInstalledWorkshopItemCache.Remove(item);
		}
	}


	/// <summary>
	/// Same mark and sweep as the subscribed handler, applied to the user's own items and again
	/// sparing local entries.
	/// </summary>
	private void OnSteamUGCQueryPublishedCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
	{

		Debug.Log("OnSteamUGCQueryPublishedCompleted " + pCallback.m_eResult.ToString() + "   " + pCallback.m_unNumResultsReturned.ToString() + " items found");

		List<ulong> RemovedCache = new List<ulong>();

		foreach (ulong item in AllPublishedWorkshopItemCache.Keys)
		{
			if (!RemovedCache.Contains(item) && !AllPublishedWorkshopItemCache[item].Local)
				RemovedCache.Add(item);
		}

		for (uint i = 0; i < pCallback.m_unNumResultsReturned; i++)
		{

			SteamUGCDetails_t pDetails;
			if (SteamUGC.GetQueryUGCResult(pCallback.m_handle, i, out pDetails))
			{
				if (!AllPublishedWorkshopItemCache.ContainsKey(pDetails.m_nPublishedFileId.m_PublishedFileId))
				{
					AllPublishedWorkshopItemCache.Add(pDetails.m_nPublishedFileId.m_PublishedFileId, new UGCLanguage(pDetails));
				}
				else
				{
					AllPublishedWorkshopItemCache[pDetails.m_nPublishedFileId.m_PublishedFileId] = new UGCLanguage(pDetails);
				}


				if (RemovedCache.Contains(pDetails.m_nPublishedFileId.m_PublishedFileId))
				{
					RemovedCache.Remove(pDetails.m_nPublishedFileId.m_PublishedFileId);
				}
			}
		}

		foreach (var item in RemovedCache)
		{
			AllPublishedWorkshopItemCache.Remove(item);
		}
	}

	/// <summary>
	/// Runs after CreateItem completes, with the title supplied by the lambda. Only on OK does it
	/// fill the new item with the built-in language data folder, mark it private with the Language
	/// tag, set the current data version as metadata, and submit it.
	/// </summary>
	private void OnSteamCreateItemCompleted(CreateItemResult_t pCallback, bool bIOFailure, string title)
	{
		Debug.Log("OnSteamCreateItemCompleted " + pCallback.m_eResult.ToString());

		if (pCallback.m_eResult == EResult.k_EResultOK)
		{
			if (pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement)
			{
				// When Steam reports that the user must accept the workshop agreement, the overlay
				// opens on the item page; setup continues either way.
				SteamFriends.ActivateGameOverlayToWebPage("steam://url/CommunityFilePage/" + pCallback.m_nPublishedFileId.m_PublishedFileId.ToString(), EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
			}

            PublishedFileId_t newItemID = pCallback.m_nPublishedFileId;

			Debug.Log("StartItemUpdate " + newItemID.m_PublishedFileId.ToString());

			UGCUpdateHandle_t itemHandle = SteamUGC.StartItemUpdate(new AppId_t(252870), newItemID);

			SteamUGC.SetItemTitle(itemHandle, title);
			SteamUGC.SetItemContent(itemHandle, Application.dataPath + "/StreamingAssets/LanguageDataFiles");
			SteamUGC.SetItemVisibility(itemHandle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate);

            List<string> tags = new List<string>();
			tags.Add("Language");

			SteamUGC.SetItemTags(itemHandle, tags);

			SteamUGC.SetItemMetadata(itemHandle, LanguageVersionCurrent.ToString(System.Globalization.CultureInfo.InvariantCulture));
			Instance.SubmitItemUpdates_Initial(itemHandle, "Change notes", newItemID);
		}
	}

    public UGCLanguage GetInstalledItemDetails(PublishedFileId_t fileId)
    {
		if (AllInstalledWorkshopItemCache.ContainsKey(fileId.m_PublishedFileId))
			return AllInstalledWorkshopItemCache[fileId.m_PublishedFileId];
		return null;
	}

	/// <summary>
	/// The subscription result arrives in OnFileSubscribed.
	/// </summary>
	public void SubcribeToItem(PublishedFileId_t fileId)
	{
		SteamAPICall_t apiCall = SteamUGC.SubscribeItem(fileId);

		OnFileSubscribedCallResult.Set(apiCall, OnFileSubscribed);

	}

	/// <summary>
	/// The loaded language for this item is removed at once rather than after the callback, along
	/// with any null entries; if CurrentLanguage is that language, it stays set.
	/// </summary>
	public void UnSubcribeToItem(PublishedFileId_t fileId)
	{
		SteamAPICall_t apiCall = SteamUGC.UnsubscribeItem(fileId);

		OnFileUnSubscribedCallResult.Set(apiCall, OnFileUnSubscribed);

		LoadedLanguages.RemoveAll(language => language == null || language.ID == fileId.m_PublishedFileId.ToString());
	}

	/// <summary>
	/// With Steam ready, this starts the workshop creation chain. Otherwise it creates a local
	/// folder language under translations, seeds it with copies of the built-in data files, and
	/// opens it in the editor.
	/// </summary>
	public void CreateItem(string title)
	{
		if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
        {
			SteamAPICall_t apiCall = SteamUGC.CreateItem(new AppId_t(252870), EWorkshopFileType.k_EWorkshopFileTypeFirst);
			OnSteamCreateItemCompletedCallResult.Set(apiCall, delegate (CreateItemResult_t pCallback, bool bIoFailure) { OnSteamCreateItemCompleted(pCallback, bIoFailure, title); });
        }
		else
        {
			string path = Application.dataPath + "/StreamingAssets/LanguageDataFiles";

			char[] invalids = System.IO.Path.GetInvalidFileNameChars();
			// Splits the title on characters that are invalid in file names, drops empty pieces,
			// rejoins with underscores and trims trailing dots: "My:Lang." becomes "My_Lang".
			string cleanFileName = string.Join("_", title.Split(invalids, System.StringSplitOptions.RemoveEmptyEntries)).TrimEnd('.');

			string newLangPath = System.IO.Directory.GetCurrentDirectory() + "/translations/"+ cleanFileName; 

			System.IO.Directory.CreateDirectory(newLangPath);

			//Copy Lang Files
			string[] files = System.IO.Directory.GetFiles(path);
			// File.Copy without overwrite throws if the target folder already has a file of that
			// name, so reusing a title fails here.
			for (int index = 0; index < files.Length; ++index)
			{
				string fle = files[index];
				System.IO.File.Copy(fle, newLangPath + "/" + Path.GetFileName(fle));
			}

			// The ID is the folder name's hash cast to ulong, so a negative hash wraps to a large
			// value (-1 becomes 18446744073709551615). LocalLocalLanguagesIfNotLoaded derives the
			// ID the same way, so both paths agree on a folder's ID.
			ulong fakeID = (ulong)cleanFileName.GetHashCode();

			LoadLangFile(newLangPath, new PLLang(fakeID.ToString()), false);

			UGCLanguage uGCLanguage = new UGCLanguage(Path.GetFileName(newLangPath), newLangPath, fakeID);
			// Dictionary.Add throws if this ID is already cached.
			AllInstalledWorkshopItemCache.Add(fakeID, uGCLanguage);

			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLCreateOrEditLanguageMenu(uGCLanguage));

		}


	}

	/// <summary>
	/// Each subfolder of translations becomes a local language keyed by its name's hash. It is
	/// added to both the installed and published caches, so it is listed among the user's own
	/// items; folders already loaded are skipped.
	/// </summary>
	private void LocalLocalLanguagesIfNotLoaded()
    {
		string[] files = System.IO.Directory.GetDirectories(System.IO.Directory.GetCurrentDirectory() + "/translations");

		for (int index = 0; index < files.Length; ++index)
		{
			string fle = files[index];
			ulong fakeID = (ulong)Path.GetFileName(fle).GetHashCode();
			if (!IsLanguageLoaded(fakeID.ToString()))
			{ 
				LoadLangFile(fle, new PLLang(fakeID.ToString()), false);
				UGCLanguage uGCLanguage = new UGCLanguage(Path.GetFileName(fle), fle, fakeID);
				AllInstalledWorkshopItemCache.Add(fakeID, uGCLanguage);
				AllPublishedWorkshopItemCache.Add(fakeID, uGCLanguage);
			}
		}
	}

	/// <summary>
	/// The call results must exist before any query is sent. The default-language coroutine starts
	/// before local folders load, but it yields a frame first, so a saved local language is already
	/// loaded when it checks.
	/// </summary>
	private void Start()
	{
		OnSteamUGCQueryCompletedCallResult = CallResult<SteamUGCQueryCompleted_t>.Create(null);
		OnSteamUGCSubscribedQueryCompletedCallResult = CallResult<SteamUGCQueryCompleted_t>.Create(null);
		OnSteamUGCPublishedQueryCompletedCallResult = CallResult<SteamUGCQueryCompleted_t>.Create(null);
		OnSteamUGCJustCreatedQueryCompletedCallResult = CallResult<SteamUGCRequestUGCDetailsResult_t>.Create(null);
		OnSteamDownloadItemCompletedCallback = Callback<DownloadItemResult_t>.Create(OnDownloadCompleted);
		OnSteamInstallItemCompletedCallback = Callback<ItemInstalled_t>.Create(OnItemInstalled);
		OnFileSubscribedCallResult = CallResult<RemoteStoragePublishedFileSubscribed_t>.Create(null);
		OnFileUnSubscribedCallResult = CallResult<RemoteStoragePublishedFileUnsubscribed_t>.Create(null);

		OnSteamCreateItemCompletedCallResult = CallResult<CreateItemResult_t>.Create(null);
		OnSteamSubmitItemCompletedCallResult = CallResult<SubmitItemUpdateResult_t>.Create(null);
		OnSteamSubmitItemCompletedCallResultInitial = CallResult<SubmitItemUpdateResult_t>.Create(null);

        StartCoroutine(DelayedStart_LoadDefaultWorkshopLanguageIfSet());

		string path = System.IO.Directory.GetCurrentDirectory() + "/translations";
		// If directory does not exist, create it. 
		if (System.IO.Directory.Exists(path))
		{
			LocalLocalLanguagesIfNotLoaded();
		}
		else
        {
			System.IO.Directory.CreateDirectory(path);
		}

	}

	/// <summary>
	/// Waits for the options to be read from disk, then for the saved language to be loaded,
	/// possibly by Update many frames later, before switching to it. With no saved value it leaves
	/// English in place.
	/// </summary>
	private System.Collections.IEnumerator DelayedStart_LoadDefaultWorkshopLanguageIfSet()
    {
		yield return 0;
		
		while(!PLXMLOptionsIO.Instance.HasLoadedFromFile)
        {
			yield return 0;
		}
		
		if(PLXMLOptionsIO.Instance.CurrentOptions.HasStringValue("Language"))
        {
			string targetLang = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("Language");

			while(!IsLanguageLoaded(targetLang))
            {
				yield return 0;
			}
			ChangeCurrentLanguage(targetLang);
		}


	}

	/// <summary>
	/// Spreads the component scan over frames: the intro canvas first if one exists, then after
	/// three frames each main UI root, one per frame.
	/// </summary>
	private System.Collections.IEnumerator SetupAllAutoComponents()
	{
        PLIntro intro = FindObjectOfType<PLIntro>();
        if(intro != null)
        {
			SetupAllAutoComponentsFromRoot(intro.CanvasRoot);
		}
		yield return 0;
		yield return 0;
		yield return 0;

		SetupAllAutoComponentsFromRoot(PLTabMenu.Instance.gameObject);
		yield return 0;
		SetupAllAutoComponentsFromRoot(PLInGameUI.Instance.NonScaledUIRoot.gameObject);
		yield return 0;
		SetupAllAutoComponentsFromRoot(PLUIMainMenu.Instance.gameObject);
		yield return 0;
		SetupAllAutoComponentsFromRoot(PLUIInsideWorldUI.Instance.gameObject);
		yield return 0;
		SetupAllAutoComponentsFromRoot(PLUIPawnAppearanceMenu.Instance.gameObject);
		yield return 0;
	}

	/// <summary>
	/// Order matters: the version, the default language and the master table must exist before the
	/// auto-component scan, which initialises each component with CurrentLanguage.
	/// </summary>
	private void Awake()
	{
		PLLocalize.Instance = this;

		if (!TryGetVersionFromFile(Application.dataPath + "/StreamingAssets/LanguageDataFiles/version.xml", out LanguageVersionCurrent))
			LanguageVersionCurrent = 0;

		Debug.Log("LanguageVersionCurrent: " + LanguageVersionCurrent.ToString("0.000"));

        DefaultLanguage_BuiltIn = new PLLang("en");
		CurrentLanguage = DefaultLanguage_BuiltIn;

		LoadFromFile();

		StartCoroutine(SetupAllAutoComponents());
	}

	/// <summary>
	/// Despite the list's name, only matching files are scanned. A path must contain one of the
	/// listed folder fragments or end with a listed script name; any other file returns before it
	/// is opened.
	/// </summary>
	private void AddHardCodedStringsInFileToLocalizationDB(string path, StreamWriter writer)
	{

		List<string> pathScriptExceptions = new List<string> 
		{
			"PLAIPriorityOverride.cs",
			"PLCUInvestigatorDrone.cs",
			"PLRoamingSecurityGuardRobot.cs",
			//CORE
			"PLEncounterManager.cs",
			"PLPersistantEncounterInstance.cs",
			"PLRaceEncounterBase.cs",
			"PLAtrium.cs",
			"PLContainmentSystem.cs",
			"PLGalaxy.cs",
			"PLGameShip.cs",
			"PLGameStatic.cs",
			// SAV
			"PLNetworkManager.cs",
			"PLPawn.cs",
			"PLPersistantShipInfo.cs",
			"PLPlayer.cs",
			"PLServer.cs",
			//SHIP
			"PLShipComponent.cs",
			"PLShipInfoBase.cs",
			"PLShipInfo.cs",
			"PLShipStats.cs",
			"PLShop.cs",
			"PLShop_Exotic1.cs",
			"PLShop_Exotic2.cs",
			"PLShop_Exotic3.cs",
			"PLShop_FBFactory.cs",
			"PLShop_FBSpace.cs",
			"PLShop_General.cs",
			"PLShop_Processors.cs",
			"PLShop_Programs.cs",
			"PLShop_Scrapyard.cs",
			"PLShop_Secret.cs",
			"PLShop_Sylvassi.cs",
			"PLShop_Virus.cs",
			//MenuBase
			"PLCameraMode_Pilot.cs",
			"PLAIDataOldVersionMenu.cs",
			"PLCreditsMenu.cs",
			"PLCustomPawnMenu.cs",
			"PLEditGameSettingsMenu.cs",
			"PLGameOverScreen.cs",
			"PLGameVictoryScreen.cs",
			"PLInGameLoadMenu.cs",
			"PLInputBindingOldVersionMenu.cs",
			"PLInputPlayerNameMenu.cs",
			"PLKickPlayerMenu.cs",
			"PLJoinPrivateGameMenu.cs",
			"PLLiarsDiceRulesMenu.cs",
			"PLManualMenu.cs",
			//Menu
			"PLOfflineModeMenu.cs",
			"PLOptInStatCollectionMenu.cs",
			"PLPauseMenu.cs",
			"PLPhotonReconnectMenu.cs",
			"PLRegionSelect.cs",
			"PLSaveAIDataMenu.cs",
			"PLStatsConsentMenu.cs",
			"PLSteamCloudInfoMenu.cs",
			"PLTradingMenu.cs",
			"PLTurretHUD.cs",
			"PLViewGalaxySettingsMenu.cs",
			"PLVoiceChatActivationMenu.cs",
			"PLPlayerDiedMenu.cs",
			"PLProgressDataCloudConflictMenu.cs",
			"PLUIControlsMenu.cs",
			"PLUICreateGameMenu.cs",
			"PLUIEscapeMenu.cs",
			"PLUIGameStatisticsMenu.cs",
			"PLUIInsideWorldUI.cs",
			"PLUILoadMenu.cs",
			"PLUIMainMenu.cs",
			"PLUIOutsideWorldUI.cs",
			"PLUIPlayMenu.cs",
			"PLUIViewShipPropertiesMenu.cs",
			//COMMON
			"PLInput.cs",
			"PLLoader.cs",
			"PLAIIO.cs",
			//Turrets
			"PLAutoTurret.cs",
			"PLBasicTurret.cs",
			"PLBurrowArena.cs",
			"PLBurstTurret.cs",
			"PLCampaignIO.cs",
			"PLContainmentSystem_BigScreen.cs",
			"PLCorruptedLaserTurret.cs",
			"PLDialogueActorInstance.cs",
			"PLDraggedShipCompUI.cs",
			"PLExosuit.cs",
			"PLFluffyFactory.cs",
			"PLFluffyNavigationUI.cs",
			"PLFluffyOven.cs",
			"PLFluffyRankingUI.cs",
			"PLFocusLaserTurret.cs",
			"PLGlobal.cs",

			"PLHailTarget_BasicLongRangeActor.cs",
			"PLHailTarget_CustomFuelTrader.cs",
			"PLHailTarget_CustomRepairDepot.cs",
			"PLHailTarget_CustomGeneralShop.cs",
			"PLHailTarget_ExoticShop.cs",
			"PLHailTarget_FBFactory.cs",
			"PLHailTarget_Ship.cs",
			"PLHailTarget_WarpStation.cs",
			"PLInertiaThruster.cs",
			"PLInfectedBoss_WDFlagship.cs",
			"PLInfectedCrewmember.cs",
			"PLInfectedHeart_WDFlagship.cs",
			"PLLaserTurret.cs",
			"PLLCChair.cs",
			"PLLCChairUI.cs",
			"PLLiarsDiceGame.cs",
			"PLLightningTurret.cs",
			"PLLockedSeamlessDoor.cs",
			"PLMegaTurret.cs",
			"PLMegaTurretCU.cs",
			"PLMegaTurretCU_2.cs",
			"PLMegaTurret_KeeperBeam.cs",
			"PLMegaTurret_Proj.cs",
			"PLMegaTurret_RapidFire.cs",
			"PLMegaTurret_WDExperiment.cs",
			"PLMissileTurret.cs",
			"PLPickupObject.cs",
			"PLPINUnlock.cs",
			"PLRace.cs",
			"PLRaceDisplay.cs",
			"PLReactorInstance.cs",
			"PLReactorSafetyPanel.cs",
			"PLRepairDepot.cs",
			"PLSaveGameIO.cs",
			"PLScanner.cs",
			"PLScrapperTurret.cs",
			"PLSensorObject.cs",
			"PLSensorObjectPlanet.cs",
			"PLSpaceLevelObjective.cs",
			"PLSporeTurret.cs",
			"PLSpreadshotTurret.cs",
			"PLTooltip.cs",
			"PLTrackerMissile.cs",
			"PLTraderInfo.cs",
			"PLTurret.cs",
			"PLTutorialTipsManager.cs",
			"PLUnlockCosmeticManager.cs",
			"PLUnseenMSTurret.cs",
			"PLWastedWingInfoBox.cs",

			"PLAcademy.cs",
			"PLEngineerPowerTest.cs",
			"PLAntArmored.cs",
			"PLAntHeavy.cs",
			"PLAntRavager.cs",
			"PLBanditLandDrone.cs",
			"PLRaptor.cs",
			"PLRat.cs",
			"PLRobotWalkerLarge.cs",
			"PLSpawner.cs",
			"PLSlime.cs",
			"PLSlimeBoss.cs",
			"PLSpider.cs",
			"PLWasteWasp.cs",
			//Universe
			"PLFactionInfo_Gentlemen.cs",
			"PLFactionInfo_WD.cs",
			"PLPickupMissionBase.cs",
			//--Dialogue--
			"PLDialogueMenu.cs",
			"PLInGameUI.cs",
			"PLItemShopMenu.cs",
			"PLMissionDisplay.cs",
			"PLOverviewPlayerInfoDisplay.cs",
			"PLShopItemDisplay_Custom.cs",
			"PLShopItemDisplay_Ware.cs",
			"PLTabMenu.cs",
			//--Minigame--
			"PLBurrowArenaPlayersScreen.cs",
			"PLRaceStartScreen.cs",
			"PLWeaponsTestSignupScreen.cs",
			//--Pilot--
			"PLSensor_EM.cs",
			"PLPilotingSystem.cs",
			"PLWeaponsSystem.cs",


			//Lang Stuff
			"PLLanguageSelectMenu.cs",
			"PLCreateNewLanguageStartMenu.cs",
			"PLCreateOrEditLanguageMenu.cs",
			"PLUICreateOrEditLanguageMenu.cs",
		};


		bool foundExcpetion = false;

		if(path.Contains("Ship Components") || path.Contains("PLMissionObjective") || path.Contains("PLPawnItem") || path.Contains("NGUI_Screens") || path.Contains("ShipInfos\\"))
        {
			foundExcpetion = true;
		}
        else
        {
			foreach (string pathScriptException in pathScriptExceptions)
			{
				if (path.EndsWith(pathScriptException))
				{
					foundExcpetion = true;
					break;
				}
			}
		}

		if(!foundExcpetion)
			return;

		using (StreamReader sr = new StreamReader(path))
		{
			string text = sr.ReadToEnd();

			// Matches double-quoted literals and allows backslash escapes inside them, so a
			// literal holding an escaped quote counts as one match.
			string pattern = "\"[^\"\\\\]*(?:\\\\.[^\"\\\\]*)*\"";
			Regex regex = new Regex(pattern);

			MatchCollection matches = regex.Matches(text);

			foreach (var item in matches)
			{
				string strResult = StripLoadedStringValue(item.ToString());

				if(!previousWrittenStrings.Contains(strResult))
				{ 
					// Skips text that is already mapped, blank, an input action name or a network
					// RPC shortcut name, or that starts with one of the listed prefixes.
					bool shouldIgnore =
					  IsStringMappedValue(strResult) ||
					  string.IsNullOrWhiteSpace(strResult) ||
					  PLInput.Instance.EInputActionNameToString.Contains(strResult) ||
					  PhotonNetwork.networkingPeer.RpcShortcuts.ContainsKey(strResult) ||
					  strResult.StartsWith("sx_") ||
					  strResult.StartsWith("play_") ||
					  strResult.StartsWith("stop_") ||
					  strResult.StartsWith("ship_") ||
					  strResult.StartsWith("mx_") ||
					  strResult.StartsWith("NetworkPrefabs/") ||
					  strResult.StartsWith("Icons/");


					if (!shouldIgnore)
					{
						// The two-character escape \n in the literal becomes a real newline before
						// the text is written and registered.
						strResult = strResult.Replace("\\n", "\n");
						// Each CSV row holds the source path and the text, both quoted and
						// separated by a semicolon. Registration adds an ID only in internal
						// builds.
						writer.WriteLine("\"" + path + "\";" + "\"" + strResult + "\"");
						GetMappedStringID_FromEnglish(strResult, strResult, "");
						// Only written strings are remembered; skipped ones are checked again each
						// time they recur.
						previousWrittenStrings.Add(strResult);
					}
				}
			}
		}
	}

	/// <summary>
	/// Depth-first walk: a folder's own files first, then each subfolder in turn.
	/// </summary>
	private void FindCSFilesInDir(string dirPath, StreamWriter writer)
    {
		foreach (var file in Directory.GetFiles(dirPath))
		{
			AddHardCodedStringsInFileToLocalizationDB(file, writer);
		}

		foreach (var subDir in Directory.GetDirectories(dirPath))
		{
			FindCSFilesInDir(subDir, writer);
		}
	}

	List<string> previousWrittenStrings = new List<string>();
	/// <summary>
	/// Rebuilds hardcodedstrings.csv from script literals. It then registers subtitle lines, aux
	/// system names, class descriptions, input controller and category names, visible action names
	/// and OVR controller enum names. Relative paths resolve against the process's current
	/// directory.
	/// </summary>
	void WriteFileForHardCodedStringsInCode()
    {
        previousWrittenStrings.Clear();

        using (StreamWriter writer = new StreamWriter("hardcodedstrings.csv"))
        {
			FindCSFilesInDir("Assets/PULSAR/Scripts", writer);
		}

		string baseSubtitlesPath = Directory.GetCurrentDirectory() + "/Assets/Resources/Subtitles";
        foreach (var file in Directory.GetFiles(baseSubtitlesPath))
        {
            if (file.EndsWith("xml"))
            {
                Debug.Log("");

                string text = File.ReadAllText(file);

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;

                // An empty file leaves the document without a root element, so the node loop is
                // skipped.
                if (text != null && !string.IsNullOrEmpty(text))
                {
                    xmlDoc.LoadXml(text);
                }

                if (xmlDoc.DocumentElement != null)
                {
                    foreach (XmlNode childNode in xmlDoc.DocumentElement.ChildNodes)
                    {
                        if(childNode.Name == "line")
						{
							GetMappedStringID_FromEnglish(childNode.InnerText, childNode.InnerText, "");
						}
                    }
                }
            }
        }

		foreach (var item in PLGlobal.Instance.AuxSystemNames)
		{
			GetMappedStringID_FromEnglish(item, item, "");
		}

		foreach (var item in PLGlobal.Instance.ClassDesc)
		{
			GetMappedStringID_FromEnglish(item, item, "");
		}

		//Controllers
		foreach (PLInputController controller in PLInput.Instance.AllInputControllers)
		{
			GetMappedStringID_FromEnglish(controller.m_Name, controller.m_Name, "");
		}

		//Categories
		foreach (PLInputCategory cat in PLInput.Instance.AllInputCategories)
		{
			GetMappedStringID_FromEnglish(cat.m_Name, cat.m_Name, "");
		}

		//Actions
		foreach (PLInputAction action in PLInput.Instance.AllInputActions)
		{
			if(!action.Hidden)
			GetMappedStringID_FromEnglish(action.Name, action.Name, "");
		}

		foreach (string item in Enum.GetNames(typeof(OVRInput.Controller)))
		{
			GetMappedStringID_FromEnglish(item, item, "");
		}
	}

	/// <summary>
	/// Linear match on ID strings; null entries are skipped.
	/// </summary>
	public bool IsLanguageLoaded(string id)
	{
		foreach (PLLang lang in LoadedLanguages)
		{
			if (lang != null && lang.ID == id)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Both blocks run only in the pre-game. The first limits workshop queries to one every 300
	/// seconds; the second loads each installed language whose ID isn't loaded yet, once.
	/// </summary>
	private void Update()
	{
		if (PLEncounterManager.Instance.IsInPreGame && PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup() && Time.time - LastRequestWorkshopItemsTime > 300)
		{
			LastRequestWorkshopItemsTime = Time.time;
			GetWorkshopItemsFromSteam();
			GetSubscribedAndInstalledItemsFromSteam();
		}

		if (PLEncounterManager.Instance.IsInPreGame)
		{
			foreach (UGCLanguage item in AllInstalledWorkshopItemCache.Values)
			{
				// For local entries this is the hash-derived ID, which matches the PLLang ID set
				// by LocalLocalLanguagesIfNotLoaded and CreateItem.
				string id = item.m_nPublishedFileId.m_PublishedFileId.ToString();
				if (!IsLanguageLoaded(id))
				{
					if (!item.Local)
					{
						if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
						{
							ulong sizeOnDisk;
							string folder;
							// Passed as the size of the folder string that GetItemInstallInfo
							// fills.
							uint size = 260;
							uint timestamp;
							// When install info isn't available, nothing is added to
							// LoadedLanguages, so the check repeats next frame.
							if (SteamUGC.GetItemInstallInfo(item.m_nPublishedFileId, out sizeOnDisk, out folder, size, out timestamp))
							{
								Debug.Log("LoadLangFile " + id + "   " + folder);
								LoadLangFile(folder, new PLLang(id));
							}
						}
					}
					else
					{
						LoadLangFile(item.Local_Path, new PLLang(id));
					}
				}
			}
		}
	}

	public void SetupAllAutoComponentsFromRoot(GameObject root)
	{
        StartCoroutine(SlowSetupAllAutoComponentsFromRoot(root));
	}

	/// <summary>
	/// Collects text components under the root, inactive children included, yielding between steps
	/// so large hierarchies are spread over frames. Each Text and UILabel gets a wrapper registered
	/// with the current language.
	/// </summary>
	private System.Collections.IEnumerator SlowSetupAllAutoComponentsFromRoot(GameObject root)
	{
		Text[] allText = root.GetComponentsInChildren<Text>(true);
		yield return 0;
		UILabel[] allLabels = root.GetComponentsInChildren<UILabel>(true);
		yield return 0;
		PLUI_Dropdown[] allDropdowns = root.GetComponentsInChildren<PLUI_Dropdown>(true);
		yield return 0;


		foreach (var item in allText)
		{
			RegisterAutoLocalize(item);

		}

		yield return 0;

		foreach (var item in allLabels)
		{
			RegisterAutoLocalize(item);
		}
		yield return 0;
	}

	/// <summary>
	/// Writes two tables from the master map. translation.tsv has a header and only in-game and
	/// dialogue rows, with the translated column starting as the English text. lang_id_db.tsv has
	/// every row as ID, type number, context, original and value with no header, the column order
	/// LoadSingleLangFile expects when source is set.
	/// </summary>
	private void WriteToFile()
	{
		// Empty, so fields are written without surrounding quotes; UnStripLoadedStringValue keeps
		// tabs and newlines in the text from breaking columns.
		string leftRightStrings = "";
		using (StreamWriter tsvWriter = new StreamWriter("translation.tsv"))
		{
			tsvWriter.Write(leftRightStrings + "ID" + leftRightStrings + "\t");
			tsvWriter.Write(leftRightStrings + "Original Text" + leftRightStrings + "\t");
			tsvWriter.Write(leftRightStrings + "Translated Text" + leftRightStrings + "\n");

			foreach (StringWithOriginal value in EnglishToMappedStringIDs.Keys)
			{
				//Skip if not one of the flagged ones
				if(value.StringType == LocalizationStringType.E_INGAME || value.StringType == LocalizationStringType.E_DIALOGUE)
                {
					string newCSVLine = "";
					newCSVLine += leftRightStrings + EnglishToMappedStringIDs[value].ToString() + leftRightStrings + "\t";
					newCSVLine += leftRightStrings + UnStripLoadedStringValue(value.Value) + leftRightStrings + "\t";
					newCSVLine += leftRightStrings + UnStripLoadedStringValue(value.Value) + leftRightStrings + "\n";
					tsvWriter.Write(newCSVLine);
				}
			}
		}

		using (StreamWriter tsvWriter = new StreamWriter("lang_id_db.tsv"))
		{
			foreach (StringWithOriginal value in EnglishToMappedStringIDs.Keys)
			{
				string newCSVLine = "";
				newCSVLine += leftRightStrings + EnglishToMappedStringIDs[value].ToString() + leftRightStrings + "\t";
				newCSVLine += leftRightStrings + ((int)value.StringType).ToString() + leftRightStrings + "\t";
				newCSVLine += leftRightStrings + value.Context + leftRightStrings + "\t";
				newCSVLine += leftRightStrings + UnStripLoadedStringValue(value.Original) + leftRightStrings + "\t";
				newCSVLine += leftRightStrings + UnStripLoadedStringValue(value.Value) + leftRightStrings + "\n";
				tsvWriter.Write(newCSVLine);
			}
		}

		AddedNewEntries = false;
	}

	/// <summary>
	/// The column LoadSingleLangFile expects next; TYPE and CONTEXT are visited only for source
	/// tables.
	/// </summary>
	private enum ReaderState
    {
		ID,
		TYPE,
		CONTEXT,
		ORIGINAL,
		VALUE
	}

	/// <summary>
	/// Splits the whole file on tabs only, so a row's last field still holds the newline and the
	/// next row's ID. Source tables have five columns and translation tables three. Trace:
	/// "5\tHello\tBonjour\n6\t..." gives fields "5", "Hello" and "Bonjour\n6". The third splits at
	/// the newline into the value "Bonjour" and the next ID "6", and the state returns to ORIGINAL.
	/// </summary>
	private void LoadSingleLangFile(string fileName, PLLang language, bool source, bool ltr)
    {
		char[] charSeparators = new char[] { '\t' };

		using (StreamReader sr = new StreamReader(fileName))
		{
			string[] results = sr.ReadToEnd().Split(charSeparators);

			List<string> ids = new List<string>();
			List<string> values = new List<string>();
			List<LocalizationStringType> types = new List<LocalizationStringType>();
			List<string> contexts = new List<string>();
			List<string> originals = new List<string>();

			ReaderState currentState = ReaderState.ID;

			for (int i = 0; i < results.Length; i++)
			{
				if (currentState == ReaderState.ID)
				{
					ids.Add(StripLoadedStringValue(results[i]));

					if (source)
					{
						currentState = ReaderState.TYPE;
					}
					else
					{ 
						currentState = ReaderState.ORIGINAL;
					}
				}
				else if (currentState == ReaderState.TYPE)
				{
					types.Add((LocalizationStringType)int.Parse(StripLoadedStringValue(results[i])));

					currentState = ReaderState.CONTEXT;
				}
				else if (currentState == ReaderState.CONTEXT)
				{
					contexts.Add(StripLoadedStringValue(results[i]));

					currentState = ReaderState.ORIGINAL;
				}
				else if (currentState == ReaderState.ORIGINAL)
				{
					originals.Add(StripLoadedStringValue(results[i]));

					currentState = ReaderState.VALUE;
				}
				else
				{


					// Windows endings are checked first so that "\r\n" is removed whole rather
					// than leaving a stray "\r" on the value.
					int lastNewLineIn = results[i].LastIndexOf('\n');
					int lastNewWindowsLineIn = results[i].LastIndexOf("\r\n");
					// A field that ends in a line break is the file's last value; the break is
					// dropped and no ID follows.
					if (results[i].Length > 1 && lastNewWindowsLineIn == results[i].Length - 2)
					{
						values.Add(StripLoadedStringValue(results[i].Substring(0, results[i].Length - 2)));
                    }
					else if (results[i].Length > 0 && lastNewLineIn == results[i].Length - 1)
					{
						values.Add(StripLoadedStringValue(results[i].Substring(0, results[i].Length - 1)));
                    }
					else if(lastNewWindowsLineIn != -1)
					{
						values.Add(StripLoadedStringValue(results[i].Substring(0, lastNewWindowsLineIn)));
                        ids.Add(StripLoadedStringValue(results[i].Substring(lastNewWindowsLineIn + 2)));

						if (source)
						{ 
							currentState = ReaderState.TYPE;
						}
						else
						{
							currentState = ReaderState.ORIGINAL;
						}
					}
					else if (lastNewLineIn != -1)
					{
						values.Add(StripLoadedStringValue(results[i].Substring(0, lastNewLineIn)));
						ids.Add(StripLoadedStringValue(results[i].Substring(lastNewLineIn + 1)));

						if (source)
						{
							currentState = ReaderState.TYPE;
						}
						else
						{
							currentState = ReaderState.ORIGINAL;
						}
					}
					else
					{
						// A value field with no line break is taken as it is and the state returns
						// to ID. For translation tables the value is also recorded as its
						// original, so the lists stay aligned.
						values.Add(StripLoadedStringValue(results[i]));
						if(!source)
							originals.Add(StripLoadedStringValue(values[values.Count - 1]));
						currentState = ReaderState.ID;
					}

				}
			}

			// Pairs entries by position up to the shorter list. Rows whose ID isn't an integer,
			// such as the "ID" header of translation.tsv, are dropped here.
			for (int v = 0; v < Mathf.Min(ids.Count, values.Count); v++)
			{
				string id = ids[v];
				string value = values[v];
				string original = originals[v];

				int idInt;
				if (int.TryParse(id, out idInt))
				{
					// Right-to-left tables have both value and original reversed by character
					// cluster as they load.
					if(!ltr)
                    {
						value = PLLocalizeStatic.ReverseStringByCluster(value);
						original = PLLocalizeStatic.ReverseStringByCluster(original);
					}


					// Only the source table feeds the master map, skipping empty values and text
					// already mapped. A repeated value keeps its first ID, though the language
					// still receives the string under the later ID.
					if (source)
					{
						if (!string.IsNullOrEmpty(value) && !IsStringMappedValue(value))
							EnglishToMappedStringIDs.Add(new StringWithOriginal(value, original, contexts[v], types[v]), idInt);

					}
					// A later row with the same ID overwrites the earlier one.
					if (!language.Strings.ContainsKey(idInt))
					{
						language.Strings.Add(idInt, value);
					}
					else
					{
						language.Strings[idInt] = value;
					}
				}
			}
		}
	}

	/// <summary>
	/// Rewrites the translation file in the folder so it lists every current in-game and dialogue
	/// entry: existing translations are kept by ID and missing ones are filled with the English
	/// value. The LTR flag comes from the built-in version.xml, not from the folder. Always returns
	/// true.
	/// </summary>
	public bool UpdateLangFile(string folder, string file, UGCLanguage details)
	{
		string base_path = Application.dataPath + "/StreamingAssets/LanguageDataFiles/";

		bool builtin_ltr;
		TryGetLTRFromFile(base_path + "version.xml", out builtin_ltr);

		PLLang newLang = new PLLang(folder);
		LoadSingleLangFile(folder + "/" + file, newLang, false, builtin_ltr);

		PLLang builtin = new PLLang("builtin");
		LoadSingleLangFile(base_path + file, builtin, false, builtin_ltr);

		string leftRightStrings = "";
		using (StreamWriter tsvWriter = new StreamWriter(folder + "/" + file))
		{
			tsvWriter.Write(leftRightStrings + "ID" + leftRightStrings + "\t");
			tsvWriter.Write(leftRightStrings + "Original Text" + leftRightStrings + "\t");
			tsvWriter.Write(leftRightStrings + "Translated Text" + leftRightStrings + "\n");

			foreach (StringWithOriginal value in EnglishToMappedStringIDs.Keys)
			{
				if(value.StringType == LocalizationStringType.E_DIALOGUE || value.StringType == LocalizationStringType.E_INGAME)
                {
					string newCSVLine = "";
					newCSVLine += leftRightStrings + EnglishToMappedStringIDs[value].ToString() + leftRightStrings + "\t";
					newCSVLine += leftRightStrings + UnStripLoadedStringValue(value.Value) + leftRightStrings + "\t";

					string newStringValue = value.Value;
					if (newLang.Strings.ContainsKey(EnglishToMappedStringIDs[value]))
						newStringValue = newLang.Strings[EnglishToMappedStringIDs[value]];

					newCSVLine += leftRightStrings + UnStripLoadedStringValue(newStringValue) + leftRightStrings + "\n";
					tsvWriter.Write(newCSVLine);
				}
			}
		}

		return true;
	}

	/// <summary>
	/// With source set, filePath plus ".tsv" is loaded as the master table; otherwise filePath is a
	/// language folder holding translation.tsv and version.xml. The language is listed as loaded
	/// before the file check, and its strings are cleared only when the file exists.
	/// </summary>
	public void LoadLangFile(string filePath, PLLang language, bool source = false)
	{
		LoadedLanguages.Add(language);

		string path = filePath;
		if(!source)
			path = filePath + "/translation";
		path += ".tsv";

		if (!File.Exists(path))
		{
			Debug.Log("File not found: "+ path);
		    return;
		}

		Debug.Log("LoadLangFile   filePath: " + filePath + "   langName" + language.ID);

		bool ltr = true;
		if(!source)
		{ 
			TryGetLTRFromFile(filePath + "/version.xml", out ltr);
		}

		language.Strings.Clear();


		LoadSingleLangFile(path, language, source, ltr);
	}

	/// <summary>
	/// Linear scan over every master entry, so each call costs time in proportion to the table
	/// size.
	/// </summary>
	private bool IsStringMappedValue(string value)
    {
        foreach (StringWithOriginal item in EnglishToMappedStringIDs.Keys)
        {
			if (item.Value == value)
				return true;
        }

		return false;
    }

	/// <summary>
	/// Returns the first entry with this original; later entries that share it are never found.
	/// </summary>
	private StringWithOriginal GetStringObjMappedOriginal(string original)
	{
		if (OriginalToStringWithOriginal_CacheMap.ContainsKey(original))
			return OriginalToStringWithOriginal_CacheMap[original];

		foreach (StringWithOriginal item in EnglishToMappedStringIDs.Keys)
		{
			if (item.Original == original)
			{
				OriginalToStringWithOriginal_CacheMap.Add(original, item);
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// Same first-match rule as the original lookup, keyed by context.
	/// </summary>
	private StringWithOriginal GetStringObjMappedContext(string context)
	{
		if (ContextToStringWithOriginal_CacheMap.ContainsKey(context))
			return ContextToStringWithOriginal_CacheMap[context];

		foreach (StringWithOriginal item in EnglishToMappedStringIDs.Keys)
		{
			if (item.Context == context)
			{
				ContextToStringWithOriginal_CacheMap.Add(context, item);
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// Resets all master state and caches, then reloads lang_id_db.tsv into the built-in English
	/// language, which leaves LoadedLanguages holding only that language.
	/// </summary>
	private void LoadFromFile()
	{
		EnglishToMappedStringIDs.Clear();
		ValueToStringWithOriginal_CacheMap.Clear();
		OriginalToStringWithOriginal_CacheMap.Clear();
		ContextToStringWithOriginal_CacheMap.Clear();
		LoadedLanguages.Clear();
		LoadLangFile(Application.dataPath + "/StreamingAssets/lang_id_db", DefaultLanguage_BuiltIn, true);
		AddedNewEntries = false;
	}

	/// <summary>
	/// Regex match evaluator: flags that new entries exist and escapes the matched text.
	/// </summary>
	private static string ProcessQuoteMatch(Match m)
	{
		Instance.AddedNewEntries = true;
		return UnStripLoadedStringValue(m.Value);
	}

	/// <summary>
	/// Inverse of StripLoadedStringValue: tab, LF, CR and double quote become | $ @ ^, so a value
	/// fits in one tab-separated field. These four characters therefore don't come back as
	/// themselves after a round trip: "A|B" is read back as A, tab, B.
	/// </summary>
	private static string UnStripLoadedStringValue(string value)
	{
		if (value == null)
			return null;

		return value.Replace('\t', '|').Replace('\n', '$').Replace('\r', '@').Replace('\"','^');
	}

	/// <summary>
	/// A value wrapped in double quotes loses them before the characters are mapped back: "a$b"
	/// with its quotes becomes a, newline, b.
	/// </summary>
	private static string StripLoadedStringValue(string value)
	{
		if (value.Length < 2 || value[0] != '"' || value[value.Length - 1] != '"')
			return value.Replace('|', '\t').Replace('$', '\n').Replace('@', '\r').Replace('^', '"');

		return value.Substring(1, value.Length - 2).Replace('|', '\t').Replace('$', '\n').Replace('@', '\r').Replace('^', '"');
	}

	/// <summary>
	/// Writes ltr on the root element as "True" or "False" and saves over the file.
	/// </summary>
	public static bool SetLTRInFile(string path, bool ltr)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(path);

		if (xmlDoc.DocumentElement != null)
		{
			xmlDoc.DocumentElement.GetAttribute("ltr");
			xmlDoc.DocumentElement.SetAttribute("ltr",ltr.ToString(CultureInfo.InvariantCulture));
		}
		xmlDoc.Save(path);
		return true;
	}

	/// <summary>
	/// A missing attribute reads as an empty string, which fails bool.TryParse, so the output
	/// defaults to true (left to right) and the method returns false.
	/// </summary>
	public static bool TryGetLTRFromFile(string path, out bool output)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(path);

		if (xmlDoc.DocumentElement != null)
		{
			string stringRead = xmlDoc.DocumentElement.GetAttribute("ltr");
			if (stringRead != null && bool.TryParse(stringRead,out output))
				return true;
		}

		output = true;

		return false;
	}

	/// <summary>
	/// Output is 0 when the attribute is absent or unparsable; float.TryParse here uses the current
	/// culture.
	/// </summary>
	public static bool TryGetVersionFromFile(string path, out float output)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(path);

		if (xmlDoc.DocumentElement != null)
		{
			string stringRead = xmlDoc.DocumentElement.GetAttribute("version");
			if (stringRead != null && float.TryParse(stringRead, out output))
				return true;
		}

		output = 0;

		return false;
	}

	/// <summary>
	/// One master entry. Value is the English text that Localize looks up, Original and Context are
	/// alternate lookup keys, and StringType decides which rows go into translation files.
	/// </summary>
	private class StringWithOriginal
	{
		public string Value;
		public string Original;
		public string Context;
		public LocalizationStringType StringType;

		/// <summary>
		/// Original equals value here; Context stays null in the first two constructors.
		/// </summary>
		public StringWithOriginal(string value, LocalizationStringType stringType)
		{
			Value = value;
			Original = value;
			StringType = stringType;
		}
		public StringWithOriginal(string value, string original, LocalizationStringType stringType)
		{
			Value = value;
			Original = original;
			StringType = stringType;
		}
		public StringWithOriginal(string value, string original, string context, LocalizationStringType stringType)
		{
			Value = value;
			Original = original;
			Context = context;
			StringType = stringType;
		}
	}


	/// <summary>
	/// The component is initialised with the current language and kept so ChangeCurrentLanguage can
	/// notify it; the list only grows.
	/// </summary>
	private void Internal_RegisterAutoComponent(PLAutoComponent autoComp)
	{
		autoComp.Init(CurrentLanguage);
		AutoComponents.Add(autoComp);
	}

	/// <summary>
	/// One past the largest ID: {3, 7} gives 8, and an empty map gives 0.
	/// </summary>
	public int GetNewID()
	{
		int highest = -1;
		foreach (var item in EnglishToMappedStringIDs.Values)
		{
			if (item > highest)
				highest = item;
		}
		return highest + 1;
	}

	/// <summary>
	/// Lookup order is exact Value, then Original, then Context. An unmatched string gets a new ID
	/// only in internal builds, where every loaded language is seeded with the English text under
	/// that ID; otherwise the result is -1.
	/// </summary>
	public int GetMappedStringID_FromEnglish(string value, string original, string context = "", LocalizationStringType stringType = LocalizationStringType.E_INGAME)
	{
		if (!IsStringMappedValue(value))
		{
			if (!string.IsNullOrEmpty(original))
			{
				StringWithOriginal getStringObj = GetStringObjMappedOriginal(original);
				if (getStringObj != null)
					return EnglishToMappedStringIDs[getStringObj];
			}
			if (!string.IsNullOrEmpty(context))
			{
				StringWithOriginal getStringObj = GetStringObjMappedContext(context);
				if (getStringObj != null)
					return EnglishToMappedStringIDs[getStringObj];
			}

			if (PLNetworkManager.Instance.IsInternalBuild)
			{
				AddedNewEntries = true;
				int newID = GetNewID();
				if (string.IsNullOrEmpty(original))
					original = value;
				EnglishToMappedStringIDs.Add(new StringWithOriginal(value, original, context, stringType), newID);

				foreach (PLLang item in LoadedLanguages)
				{
					if (!item.Strings.ContainsKey(newID))
					{
						item.Strings.Add(newID, value);
					}
					else
					{
						item.Strings[newID] = value;
					}
				}
			}
			else
				return -1;
		}

		// Reached both for strings already mapped and for ones just added; the value lookup finds
		// the entry by scan if it isn't cached yet.
		return EnglishToMappedStringIDs[GetStringObjFromValueString(value)];
	}

    private StringWithOriginal GetStringObjFromValueString(string value)
    {
		if(ValueToStringWithOriginal_CacheMap.ContainsKey(value))
			return ValueToStringWithOriginal_CacheMap[value];

		foreach (StringWithOriginal item in EnglishToMappedStringIDs.Keys)
		{
			if (item.Value == value)
			{
				ValueToStringWithOriginal_CacheMap.Add(value, item);
				return item;
			}
		}
		return null;
	}
    /// <summary>
    /// Same lookup as GetStringObjMappedOriginal, sharing its cache.
    /// </summary>
    private StringWithOriginal GetStringObjFromOriginalString(string value)
    {
		if (OriginalToStringWithOriginal_CacheMap.ContainsKey(value))
			return OriginalToStringWithOriginal_CacheMap[value];

		foreach (StringWithOriginal item in EnglishToMappedStringIDs.Keys)
		{
			if (item.Original == value)
			{
				OriginalToStringWithOriginal_CacheMap.Add(value, item);
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns an empty string when no current language is set.
	/// </summary>
	public string GetLocalizedStringForID(int stringID)
	{
		if (CurrentLanguage != null)
			return CurrentLanguage.GetMappedString(stringID);

		return string.Empty;
	}

	public PLLang GetLoadedLangOfID(string id)
	{
		foreach (PLLang lang in LoadedLanguages)
		{
			if (lang != null && lang.ID == id)
				return lang;
		}

		return null;
	}

	/// <summary>
	/// An unknown id sets CurrentLanguage to null and stores "en" in the options. With
	/// unloadCurrent, the outgoing language is removed from LoadedLanguages, so IsLanguageLoaded
	/// reports it as not loaded again. Nothing happens when the target is already current.
	/// </summary>
	public void ChangeCurrentLanguage(string id, bool unloadCurrent = false)
	{
		PLLang good = GetLoadedLangOfID(id);
		if (good != CurrentLanguage)
		{
			if(unloadCurrent && CurrentLanguage != null)
            {
				LoadedLanguages.Remove(CurrentLanguage);
			}

			CurrentLanguage = good;
			if (CurrentLanguage != null)
				PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("Language", CurrentLanguage.ID);
			else
            {
				PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("Language", "en");
			}

			foreach (var item in AutoComponents)
			{
				item.OnLangChange(CurrentLanguage);
			}
		}


	}

	public void RegisterAutoLocalize(Text inText)
	{

		PLAutoText autoText = new PLAutoText();
		autoText.text = inText;
		Internal_RegisterAutoComponent(autoText);
	}

	public void RegisterAutoLocalize(UILabel inLabel)
	{
		PLAutoUILabel autoLabel = new PLAutoUILabel();
		autoLabel.label = inLabel;
		Internal_RegisterAutoComponent(autoLabel);
	}

	/// <summary>
	/// Returns the input unchanged when skipping, before Awake has run, for null, and for text not
	/// in the master map.
	/// </summary>
	public static string Localize(string value, bool skipLocalization = false)
	{
		if (skipLocalization)
			return value;

		if (PLLocalize.Instance == null)
			return value;


		if (value == null)
			return value;

		StringWithOriginal  good = Instance.GetStringObjFromValueString(value);

		if (good != null)
			return Instance.GetLocalizedStringForID(Instance.EnglishToMappedStringIDs[good]);

		return value;
	}

    /// <summary>
    /// Unlike the one-argument form, this can register a new entry in internal builds, and it
    /// expects Instance to be set.
    /// </summary>
    public static string Localize(string value, string original, bool skipLocalization = false)
	{
        if (skipLocalization)
            return value;

        return Instance.GetLocalizedStringForID(Instance.GetMappedStringID_FromEnglish(value, original, ""));
	}
}
