/*
 * Syncs files with Steam Remote Storage and hosts console debug tools. Local paths are made
 * relative to the working directory to form cloud names. Reads and writes queue asynchronous Steam
 * calls and keep their CallResults in a list. The keep-latest sync compares whole-second
 * timestamps to choose a download, an upload or nothing. The debug helpers fuzzy-match typed names
 * to ship types or components by Levenshtein distance, dump the component list to a CSV, and
 * record ten seconds of the player ship's motion so that server and client logs can be compared on
 * screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Steamworks;
using UnityEngine;

public partial class PLNetworkManager : MonoBehaviour
{
	/// <summary>
	/// Holds every CallResult made by the read and write methods, so each stays referenced until
	/// Steam dispatches its completion to the callback.
	/// </summary>
	private List<object> m_SteamCloudCallResults = new List<object>();

	/// <summary>
	/// Classic edit distance: the minimum number of single-character inserts, deletes and
	/// substitutions between s and t, with row 0 and column 0 seeded as distances from the empty
	/// string. For example, "kitten" against "sitting" gives 3. Case matters, so callers lowercase
	/// both sides first.
	/// </summary>
	public static int ComputeLevenshteinDistance(string s, string t)
	{
		int[,] array = new int[s.Length + 1, t.Length + 1];
		for (int i = 0; i <= s.Length; i++)
		{
			array[i, 0] = i;
		}
		for (int j = 0; j <= t.Length; j++)
		{
			array[0, j] = j;
		}
		for (int i = 1; i <= s.Length; i++)
		{
			for (int j = 1; j <= t.Length; j++)
			{
				int num = (t[j - 1] == s[i - 1]) ? 0 : 1;
				// Each cell is the cheapest of a deletion, an insertion, or a match/substitution
				// on the diagonal, which costs 0 when the characters are equal and 1 otherwise.
				array[i, j] = Math.Min(Math.Min(array[i - 1, j] + 1, array[i, j - 1] + 1), array[i - 1, j - 1] + num);
			}
		}
		return array[s.Length, t.Length];
	}

	/// <summary>
	/// Forms the cloud file name. Backslashes become slashes, and the working-directory prefix
	/// (given a trailing slash) is stripped, so "C:\Game\saves\a.sav" run from "C:\Game" becomes
	/// "saves/a.sav". The prefix test is case-sensitive, and a path outside the working directory
	/// keeps its full form with forward slashes.
	/// </summary>
	public string FileNameToRelative(string inFileName)
	{
		string text = inFileName.Replace('\\', '/');
		string text2 = Environment.CurrentDirectory.Replace('\\', '/');
		if (!text2.EndsWith("/"))
		{
			text2 += "/";
		}
		if (text.StartsWith(text2))
		{
			text = text.Substring(text2.Length);
		}
		return text;
	}

	/// <summary>
	/// Whole seconds since the Unix epoch, with fractions dropped, so that a local write time
	/// compares directly with Steam's file timestamps. The input must already be UTC.
	/// </summary>
	private static long FileTimeToSteamTimestamp(DateTime inTimeUtc)
	{
		return (long)(inTimeUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	/// <summary>
	/// Stamps the local file with the cloud copy's timestamp, at whole-second precision. A later
	/// keep-latest sync then finds the two equal and transfers nothing. Does nothing unless Steam
	/// is ready and both copies exist.
	/// </summary>
	public static void SyncTimestampOnLocalFileToRemote(string inFileName)
	{
		if (PLNetworkManager.Instance == null || !PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
		{
			return;
		}
		string text = PLNetworkManager.Instance.FileNameToRelative(inFileName);
		if (File.Exists(inFileName) && SteamRemoteStorage.FileExists(text))
		{
			File.SetLastWriteTimeUtc(inFileName, new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds((double)SteamRemoteStorage.GetFileTimestamp(text)));
		}
	}

	/// <summary>
	/// Queues a read of the whole cloud file from offset 0. True means only that the request was
	/// queued, and the data arrives in inCallback. False means Steam isn't ready, there is no cloud
	/// file, or the call handle was invalid.
	/// </summary>
	public bool SteamCloud_ReadFileName(string inFileName, CallResult<RemoteStorageFileReadAsyncComplete_t>.APIDispatchDelegate inCallback)
	{
		if (!this.IsLoggedIntoSteam_And_SteamworksIsSetup())
		{
			return false;
		}
		string text = this.FileNameToRelative(inFileName);
		if (!SteamRemoteStorage.FileExists(text))
		{
			return false;
		}
		SteamAPICall_t hAPICall = SteamRemoteStorage.FileReadAsync(text, 0U, (uint)SteamRemoteStorage.GetFileSize(text));
		if (hAPICall == SteamAPICall_t.Invalid)
		{
			return false;
		}
		CallResult<RemoteStorageFileReadAsyncComplete_t> callResult = CallResult<RemoteStorageFileReadAsyncComplete_t>.Create(inCallback);
		callResult.Set(hAPICall, null);
		this.m_SteamCloudCallResults.Add(callResult);
		return true;
	}

	/// <summary>
	/// Loads the entire local file into memory and queues its upload under the relative name. The
	/// result has the same meaning as in the read method: true means queued, not written.
	/// </summary>
	public bool SteamCloud_WriteFileName(string inFileName, CallResult<RemoteStorageFileWriteAsyncComplete_t>.APIDispatchDelegate inCallback)
	{
		if (!this.IsLoggedIntoSteam_And_SteamworksIsSetup() || !File.Exists(inFileName))
		{
			return false;
		}
		byte[] array = File.ReadAllBytes(inFileName);
		SteamAPICall_t hAPICall = SteamRemoteStorage.FileWriteAsync(this.FileNameToRelative(inFileName), array, (uint)array.Length);
		if (hAPICall == SteamAPICall_t.Invalid)
		{
			return false;
		}
		CallResult<RemoteStorageFileWriteAsyncComplete_t> callResult = CallResult<RemoteStorageFileWriteAsyncComplete_t>.Create(inCallback);
		callResult.Set(hAPICall, null);
		this.m_SteamCloudCallResults.Add(callResult);
		return true;
	}

	/// <summary>
	/// The case is chosen by existence and whole-second timestamps. Cloud only, or a newer cloud
	/// copy (for example, cloud 1000 against local 990), triggers a read; local only, or a newer
	/// local copy, triggers a write. Equal stamps, or neither file present, return true with
	/// nothing done. inWriteOverride, when given, replaces the upload step and receives the same
	/// file name and callback.
	/// </summary>
	public bool SteamCloud_SyncFileName_KeepLatest(string inFileName, CallResult<RemoteStorageFileReadAsyncComplete_t>.APIDispatchDelegate inReadCallback, CallResult<RemoteStorageFileWriteAsyncComplete_t>.APIDispatchDelegate inWriteCallback, Func<string, CallResult<RemoteStorageFileWriteAsyncComplete_t>.APIDispatchDelegate, bool> inWriteOverride = null)
	{
		if (!this.IsLoggedIntoSteam_And_SteamworksIsSetup())
		{
			return false;
		}
		string text = this.FileNameToRelative(inFileName);
		bool flag = SteamRemoteStorage.FileExists(text);
		bool flag2 = File.Exists(inFileName);
		// A missing side counts as 0, but the existence flags are checked as well, so a zero never
		// selects a transfer on its own.
		long num = flag ? SteamRemoteStorage.GetFileTimestamp(text) : 0L;
		long num2 = flag2 ? PLNetworkManager.FileTimeToSteamTimestamp(File.GetLastWriteTimeUtc(inFileName)) : 0L;
		if (flag && (!flag2 || num > num2))
		{
			return this.SteamCloud_ReadFileName(inFileName, inReadCallback);
		}
		if (flag2 && (!flag || num2 > num))
		{
			if (inWriteOverride != null)
			{
				return inWriteOverride(inFileName, inWriteCallback);
			}
			return this.SteamCloud_WriteFileName(inFileName, inWriteCallback);
		}
		return true;
	}

	/// <summary>
	/// Stats are marked valid only on success; a failed callback leaves the flag as it was.
	/// </summary>
	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (pCallback.m_eResult == EResult.k_EResultOK)
		{
			this.m_bStatsValid = true;
		}
	}

	private void OnValidateAuthTicketResponse(ValidateAuthTicketResponse_t pCallback)
	{
		Debug.Log("OnValidateAuthTicketResponse");
	}

	/// <summary>
	/// Picks the ship type whose lowercased name, with every "e_" removed, is closest to id. E_NONE
	/// is never chosen, and on a tie the first type in enum order wins, because the comparison is
	/// strict.
	/// </summary>
	private void SpawnTestShipOfID(string id)
	{
		EShipType eshipType = EShipType.E_NONE;
		int num = int.MaxValue;
		foreach (object obj in Enum.GetValues(typeof(EShipType)))
		{
			EShipType eshipType2 = (EShipType)obj;
			int num2 = PLNetworkManager.ComputeLevenshteinDistance(eshipType2.ToString().ToLowerInvariant().Replace("e_", ""), id.ToLowerInvariant());
			if (eshipType2 != EShipType.E_NONE && num2 < num)
			{
				num = num2;
				eshipType = eshipType2;
			}
		}
		// Stops when nothing matched, when there is no server, or when there is no current
		// encounter instance to spawn into.
		if (eshipType == EShipType.E_NONE || PLServer.Instance == null || PLEncounterManager.Instance.GetCPEI() == null)
		{
			return;
		}
		PLPersistantShipInfo plpersistantShipInfo = new PLPersistantShipInfo(eshipType, 6, PLServer.GetCurrentSector(), 0, false, false, false, -1, -1);
		PLServer.Instance.AllPSIs.Add(plpersistantShipInfo);
		plpersistantShipInfo.CreateShipInstance(PLEncounterManager.Instance.GetCPEI());
		// "dpstest" is itself fuzzy-matched to a ship type first; the type it lands on is then
		// flagged as a test ship.
		if (id == "dpstest" && plpersistantShipInfo.ShipInstance != null)
		{
			plpersistantShipInfo.ShipInstance.IsTestShip = true;
		}
		this.ConsoleText.Insert(0, "Spawned ship: " + eshipType.ToString());
	}

	/// <summary>
	/// Scans slot types 1 to 63 and subtypes 0 to 63, building each component from its hash and
	/// keeping the name closest to id, where ties go to the earliest. The best match is added to
	/// the player ship's cargo.
	/// </summary>
	private void SpawnCompOfName(string id)
	{
		PLShipComponent plshipComponent = null;
		int num = int.MaxValue;
		for (int i = 1; i < 64; i++)
		{
			int num2 = 0;
			List<string> list = new List<string>();
			// Seeding the list with "" makes components with an empty name count as misses.
			list.Add("");
			for (int j = 0; j < 64; j++)
			{
				PLShipComponent plshipComponent2 = PLShipComponent.CreateShipComponentFromHash((int)PLShipComponent.createHashFromInfo(i, j, 0, 0, i), null);
				if (plshipComponent2 == null || list.Contains(plshipComponent2.Name))
				{
					num2++;
					// Misses accumulate within a slot type and are not reset by a hit, so the
					// fourth null or duplicate name ends that type's scan.
					if (num2 > 3)
					{
						break;
					}
				}
				else
				{
					list.Add(plshipComponent2.Name);
					int num3 = PLNetworkManager.ComputeLevenshteinDistance(plshipComponent2.Name.ToLowerInvariant(), id.ToLowerInvariant());
					if (num3 < num)
					{
						num = num3;
						plshipComponent = plshipComponent2;
					}
				}
			}
		}
		if (plshipComponent != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(plshipComponent, -1, ESlotType.E_COMP_CARGO);
			this.ConsoleText.Insert(0, "Spawned component: " + plshipComponent.Name);
		}
	}

	/// <summary>
	/// Uses the same scan as SpawnCompOfName, but without the "" seed, so components with empty
	/// names still get rows. Writes SlotType, SubType (the inner index), Name and Desc to
	/// ComponentSpreadsheet.csv in the working directory, replacing any earlier file.
	/// </summary>
	private void OutputComponentSpreadsheetFile()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendLine("SlotType,SubType,Name,Desc");
		for (int i = 1; i < 64; i++)
		{
			int num = 0;
			List<string> list = new List<string>();
			for (int j = 0; j < 64; j++)
			{
				PLShipComponent plshipComponent = PLShipComponent.CreateShipComponentFromHash((int)PLShipComponent.createHashFromInfo(i, j, 0, 0, i), null);
				if (plshipComponent == null || list.Contains(plshipComponent.Name))
				{
					num++;
					if (num > 3)
					{
						break;
					}
				}
				else
				{
					list.Add(plshipComponent.Name);
					stringBuilder.AppendLine(string.Concat(new string[]
					{
						plshipComponent.ActualSlotType.ToString(),
						",",
						j.ToString(),
						",\"",
						plshipComponent.Name,
						"\",\"",
						plshipComponent.Desc,
						"\""
					}));
				}
			}
		}
		File.WriteAllText("ComponentSpreadsheet.csv", stringBuilder.ToString());
		this.ConsoleText.Insert(0, "Component spreadsheet written to ComponentSpreadsheet.csv");
	}

	/// <summary>
	/// Coroutine that samples once per frame, for at most 10 seconds, the estimated server time and
	/// the player ship exterior's position and rotation. It stops early if the ship, its exterior
	/// or the server goes away.
	/// </summary>
	private IEnumerator OutputPlayershipSyncLog()
	{
		PLNetworkManager.SyncLogEntry_Client entry = new PLNetworkManager.SyncLogEntry_Client();
		entry.Server = PhotonNetwork.isMasterClient;
		entry.FileName = "SyncLog_" + (entry.Server ? "Server" : "Client") + ".txt";
		float endTime = Time.time + 10f;
		this.ConsoleText.Insert(0, "Recording playership sync log...");
		while (Time.time < endTime && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.Exterior != null && PLServer.Instance != null)
		{
			entry.ms.Add(PLServer.Instance.GetEstimatedServerMs());
			entry.pos.Add(PLEncounterManager.Instance.PlayerShip.Exterior.transform.position);
			entry.rot.Add(PLEncounterManager.Instance.PlayerShip.Exterior.transform.rotation);
			yield return null;
		}
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < entry.ms.Count; i++)
		{
			// Invariant culture keeps '.' as the decimal mark, and ';' separates the fields: ms,
			// position x/y/z, then rotation x/y/z/w.
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4};{5};{6};{7}", new object[]
			{
				entry.ms[i],
				entry.pos[i].x,
				entry.pos[i].y,
				entry.pos[i].z,
				entry.rot[i].x,
				entry.rot[i].y,
				entry.rot[i].z,
				entry.rot[i].w
			}));
		}
		File.WriteAllText(entry.FileName, stringBuilder.ToString());
		// Replaces any earlier entry with the same file name, so the list holds at most one server
		// log and one client log.
		this.clientEntries.RemoveAll((PLNetworkManager.SyncLogEntry_Client e) => e.FileName == entry.FileName);
		this.clientEntries.Add(entry);
		this.ShowResultsOfSyncTest = true;
		yield break;
	}

	/// <summary>
	/// Finds the server entry and, for each other entry, averages the distance between its
	/// positions and the server's time-corrected position at the same server ms. For example,
	/// errors of 0.1, 0.2 and 0.3 show "avg pos error: 0.200". The error is shown only when the
	/// server log has at least 2 frames and the other log has at least 1. As IMGUI, this must run
	/// inside OnGUI; lines are stacked 20 px apart starting at y=20.
	/// </summary>
	private void ShowResultsOfSyncTestUI()
	{
		PLNetworkManager.SyncLogEntry_Client syncLogEntry_Client = this.clientEntries.Find((PLNetworkManager.SyncLogEntry_Client e) => e.Server);
		float num = 20f;
		foreach (PLNetworkManager.SyncLogEntry_Client syncLogEntry_Client2 in this.clientEntries)
		{
			string text = syncLogEntry_Client2.FileName + ": " + syncLogEntry_Client2.ms.Count.ToString() + " frames";
			if (syncLogEntry_Client != null && syncLogEntry_Client2 != syncLogEntry_Client && syncLogEntry_Client.ms.Count > 1 && syncLogEntry_Client2.ms.Count > 0)
			{
				float num2 = 0f;
				for (int i = 0; i < syncLogEntry_Client2.ms.Count; i++)
				{
					num2 += Vector3.Distance(syncLogEntry_Client2.pos[i], syncLogEntry_Client.GetTimeCorrectedPosAtMs(syncLogEntry_Client2.ms[i]));
				}
				text = text + "   avg pos error: " + (num2 / (float)syncLogEntry_Client2.ms.Count).ToString("0.000");
			}
			GUI.Label(new Rect(20f, num, 800f, 20f), text);
			num += 20f;
		}
	}
}
