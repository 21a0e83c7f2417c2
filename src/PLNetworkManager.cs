/*
 * Runs the per-frame housekeeping of the network manager's MonoBehaviour. Update freezes
 * single-player time while a menu is open, tracks Photon connection health and link instability,
 * swaps the cursor per class, opens death, reconnect and hardware-warning menus, edits the chat
 * line, and routes the pause and ship-screen buttons through an ordered chain of close actions.
 * LateUpdate keeps a recently-typing flag alive briefly after typing ends, and OnGUI draws
 * sync-test results when toggled, while internal builds dump component, layout and player data to
 * the log on key presses. JoinRoom, LoadLevel and GetStartingPointForFaction cover room joining,
 * scene loading and choosing a faction's start sector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using Steamworks;
using UnityEngine;

public partial class PLNetworkManager : MonoBehaviour
{
	/// <summary>
	/// Photon's running total of resent reliable commands at the last ten-second sample;
	/// subtracting it from the current total gives the count resent in the latest window.
	/// </summary>
	private int prevResentReliableCommandsTotal;

	/// <summary>
	/// Running total of sent reliable commands at the last sample, the baseline for the sent count
	/// used as the divisor of Instability.
	/// </summary>
	private int prevSentReliableCommandsTotal;

	/// <summary>
	/// Logs, for each ship layout known to the encounter manager, its ship type, its CL to one
	/// decimal and every component's name and level. A single PLShipStats is reused, loaded from
	/// each layout's Data string before its AllComponents are listed.
	/// </summary>
	private void OutputShipLayoutInfos()
	{
		PLShipStats plshipStats = new PLShipStats(null);
		foreach (PLEncounterManager.ShipLayout shipLayout in PLEncounterManager.Instance.GetAllLayouts())
		{
			plshipStats.FormatToDataString(shipLayout.Data);
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(shipLayout.ShipType.ToString() + "   " + shipLayout.CL.ToString("0.0"));
			foreach (PLShipComponent plshipComponent in plshipStats.AllComponents)
			{
				stringBuilder.AppendLine(string.Concat(new object[]
				{
					"- ",
					plshipComponent.Name,
					"    Level ",
					plshipComponent.Level
				}));
			}
			Debug.Log(stringBuilder.ToString());
		}
	}

	/// <summary>
	/// Sections run in order each frame and are mostly independent; the pause and ship-screen
	/// handling at the end returns as soon as one action is taken, so each press does at most one
	/// thing.
	/// </summary>
	private void Update()
	{
		// Reassigned every frame so the static Instance always points at this live component.
		PLNetworkManager.Instance = this;
		// Reset each frame and recomputed only when online with reliable commands sent in the last
		// window, so offline it stays 0.
		this.Instability = 0f;
		this.TimeSincePlayerJoinedGame += Time.deltaTime;
		// After six seconds of play, an XR flag that is set while SteamVR is not active is
		// switched off.
		if (Time.time > 6f && PLSteamVR_AllPlatforms.XRSettingsenabled && !Valve.VR.SteamVR.active)
		{
			PLSteamVR_AllPlatforms.XRSettingsenabled = false;
		}
		this.ManageSteamworks();
		if (PLServer.Instance != null)
		{
			if (PhotonNetwork.offlineMode)
			{
				// Offline, time should freeze when the main menu or tab menu is open, the local
				// pawn exists and is alive, and the appearance menu is not showing.
				bool flag = this.MainMenu.IsActive() || PLTabMenu.Instance.TabMenuActive;
				flag &= (this.MyLocalPawn != null && !this.MyLocalPawn.IsDead);
				if (this.MyLocalPawn != null)
				{
					flag &= !PLUIPawnAppearanceMenu.Instance.Visuals.activeSelf;
				}
				// Toggles only when the wanted state differs from the current one: wanted frozen
				// with timeScale 1 sets 0, not wanted with timeScale 0 restores 1.
				if (flag != (Time.timeScale == 0f))
				{
					if (Time.timeScale > 0f)
					{
						Time.timeScale = 0f;
					}
					else
					{
						Time.timeScale = 1f;
					}
				}
				if (Time.timeScale == 0f)
				{
					// Paused time is subtracted in milliseconds from unscaled time, so a 16 ms
					// frame while frozen lowers MsOffsetDueToPause by 16.
					PLServer.Instance.MsOffsetDueToPause -= Mathf.RoundToInt(Time.unscaledDeltaTime * 1000f);
				}
			}
			else
			{
				// Online games cannot stay paused: time scale is forced back to 1 and the pause
				// offset cleared.
				if (Time.timeScale == 0f)
				{
					Time.timeScale = 1f;
				}
				PLServer.Instance.MsOffsetDueToPause = 0;
			}
		}
		// Runs once, and only after the options file has loaded, since the last-shown timestamp
		// comes from it.
		if (!this.checkedForHardwareIssues && PLXMLOptionsIO.Instance.HasLoadedFromFile)
		{
			this.checkedForHardwareIssues = true;
			// With no stored timestamp, MinValue makes the elapsed span huge so the device check
			// always proceeds.
			DateTime d = DateTime.MinValue;
			if (PLXMLOptionsIO.Instance.CurrentOptions.HasStringValue("HardwareIssueMenu_LastDisplayedAtDateTime"))
			{
				// The value is written with DateTime.Now.ToString() below and read back with
				// DateTime.Parse, both using the current culture.
				d = DateTime.Parse(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("HardwareIssueMenu_LastDisplayedAtDateTime"));
			}
			DateTime now = DateTime.Now;
			TimeSpan timeSpan = now.Subtract(d);
			// Limits the warning to at most once every two hours.
			if (timeSpan.TotalHours > 2.0)
			{
				foreach (string value in new List<string>
				{
					"Mobility Radeon HD 5500",
					"Mobility Radeon HD 5570",
					"Mobility Radeon HD 5600",
					"Mobility Radeon HD 5630",
					"Mobility Radeon HD 5650",
					"Mobility Radeon HD 5670",
					"Mobility Radeon HD 5690",
					"Mobility Radeon HD 5700",
					"Mobility Radeon HD 5730",
					"Mobility Radeon HD 5850",
					"Radeon HD 5500",
					"Radeon HD 5570",
					"Radeon HD 5600",
					"Radeon HD 5630",
					"Radeon HD 5650",
					"Radeon HD 5670",
					"Radeon HD 5690",
					"Radeon HD 5700",
					"Radeon HD 5730",
					"Radeon HD 5850",
					"AMD Radeon HD 5500",
					"AMD Radeon HD 5570",
					"AMD Radeon HD 5600",
					"AMD Radeon HD 5630",
					"AMD Radeon HD 5650",
					"AMD Radeon HD 5670",
					"AMD Radeon HD 5690",
					"AMD Radeon HD 5700",
					"AMD Radeon HD 5730",
					"AMD Radeon HD 5850",
					"Mobility Radeon HD 6390",
					"Mobility Radeon HD 6490",
					"Mobility Radeon HD 6500",
					"Mobility Radeon HD 6510",
					"Mobility Radeon HD 6540",
					"Mobility Radeon HD 6550",
					"Mobility Radeon HD 6600",
					"Mobility Radeon HD 6700",
					"Mobility Radeon HD 6750",
					"Mobility Radeon HD 6850",
					"Radeon HD 6390",
					"Radeon HD 6490",
					"Radeon HD 6500",
					"Radeon HD 6510",
					"Radeon HD 6540",
					"Radeon HD 6550",
					"Radeon HD 6600",
					"Radeon HD 6700",
					"Radeon HD 6750",
					"Radeon HD 6850",
					"AMD Radeon HD 6390",
					"AMD Radeon HD 6490",
					"AMD Radeon HD 6500",
					"AMD Radeon HD 6510",
					"AMD Radeon HD 6540",
					"AMD Radeon HD 6550",
					"AMD Radeon HD 6600",
					"AMD Radeon HD 6700",
					"AMD Radeon HD 6750",
					"AMD Radeon HD 6850"
				})
				{
					// Prefix match, so device names with extra trailing text also match; the first
					// match stores the current time, queues the warning menu and ends the loop.
					if (SystemInfo.graphicsDeviceName.StartsWith(value))
					{
						PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("HardwareIssueMenu_LastDisplayedAtDateTime", DateTime.Now.ToString());
						this.MainMenu.AddActiveMenu(new PLErrorMessageMenu(PLLocalize.Localize("Potential Hardware Compatibility Issue\n\nYour graphics device [", false) + SystemInfo.graphicsDeviceName + PLLocalize.Localize("] might be incompatible due to lack of modern/supported drivers. If you encounter crashes or other problems consider using OpenGL mode to play PULSAR using the startup argument:  -force-glcore", false)));
						break;
					}
				}
			}
		}
		// Records the last unscaled time any menu was open.
		if (IsActiveMenuOpenNow())
		{
			this.LastActiveMenuOpenTime = Time.unscaledTime;
		}
		// Cursor index falls back to 0 when there is no local player or its class ID is -1.
		int num = 0;
		if (this.LocalPlayer != null && this.LocalPlayer.GetClassID() != -1)
		{
			num = this.LocalPlayer.GetClassID();
		}
		// SetCursor is called only when the class's texture differs from the current one, not
		// every frame.
		if (this.CurrentCursorTexture != this.CursorsByClass[num])
		{
			this.CurrentCursorTexture = this.CursorsByClass[num];
			Cursor.SetCursor(this.CursorsByClass[num], new Vector2(0f, 0f), CursorMode.Auto);
		}
		// Peer settings are reapplied every frame; traffic stats must be enabled for the Longest*
		// values, which these fields keep as maxima seen so far.
		if (PhotonNetwork.networkingPeer != null)
		{
			PhotonNetwork.networkingPeer.QuickResendAttempts = 4;
			PhotonNetwork.networkingPeer.DisconnectTimeout = 60000;
			PhotonNetwork.networkingPeer.SentCountAllowance = 50;
			PhotonNetwork.networkingPeer.TrafficStatsEnabled = true;
			this.LongestDeltaBetweenDispatching = Mathf.Max(this.LongestDeltaBetweenDispatching, PhotonNetwork.networkingPeer.TrafficStatsGameLevel.LongestDeltaBetweenDispatching);
			this.LongestDeltaBetweenSending = Mathf.Max(this.LongestDeltaBetweenSending, PhotonNetwork.networkingPeer.TrafficStatsGameLevel.LongestDeltaBetweenSending);
			this.LongestOpResponseCallback = Mathf.Max(this.LongestOpResponseCallback, PhotonNetwork.networkingPeer.TrafficStatsGameLevel.LongestOpResponseCallback);
			// An opcode of 0 is skipped, so the last nonzero opcode is kept.
			if (PhotonNetwork.networkingPeer.TrafficStatsGameLevel.LongestOpResponseCallbackOpCode != 0)
			{
				this.LongestOpResponseCallbackOpCode = PhotonNetwork.networkingPeer.TrafficStatsGameLevel.LongestOpResponseCallbackOpCode;
			}
			// Every ten seconds, counts reliable commands resent and sent since the previous
			// sample and stores the current totals as the new baseline; totals of 120 and 2000
			// against baselines 100 and 1500 give 20 resent and 500 sent.
			if (Time.time - this.LastResentReliableCommandsCheckTime > 10f)
			{
				this.LastResentReliableCommandsCheckTime = Time.time;
				this.LastResentReliableCommands = PhotonNetwork.networkingPeer.ResentReliableCommands - this.prevResentReliableCommandsTotal;
				this.LastSentReliableCommands = PhotonNetwork.networkingPeer.TrafficStatsOutgoing.ReliableCommandCount - this.prevSentReliableCommandsTotal;
				this.prevResentReliableCommandsTotal = PhotonNetwork.networkingPeer.ResentReliableCommands;
				this.prevSentReliableCommandsTotal = PhotonNetwork.networkingPeer.TrafficStatsOutgoing.ReliableCommandCount;
			}
			if (!PhotonNetwork.offlineMode)
			{
				if (this.LastSentReliableCommands > 0)
				{
					// Instability is the resent fraction, 20 / 500 = 0.04 in that example; with
					// zero sent it stays 0 and no division happens.
					this.Instability = (float)this.LastResentReliableCommands / (float)this.LastSentReliableCommands;
				}
			}
		}
		// Once sentForUpdates is set this request block no longer runs; the WWW is handed to
		// WaitForUpdatesRequest to await the reply.
		if (!this.sentForUpdates && Time.time - this.LastTimeSentForUpdates > 60f)
		{
			this.LastTimeSentForUpdates = Time.time;
			this.sentForUpdates = true;
			WWW updatesForumRequest = new WWW("gameupdates.example/updates.xml");
			base.StartCoroutine(this.WaitForUpdatesRequest(updatesForumRequest));
		}
		// F6 in internal builds rereads campaign data and clears the cached actor-type data and
		// mission data on every live instance, so the old data is not kept on them.
		if (this.IsInternalBuild && Input.GetKeyDown(KeyCode.F6))
		{
			PLCampaignIO.Instance.ReadCampaign();
			PLTabMenu.Instance.TimedErrorMsg = "Reloading campaign data . . . ";
			foreach (PLDialogueActorInstance pldialogueActorInstance in PLDialogueActorInstance.AllDialogueActorInstances)
			{
				if (pldialogueActorInstance != null)
				{
					pldialogueActorInstance.ActorTypeData = null;
				}
			}
			foreach (PLMissionBase plmissionBase in PLServer.Instance.AllMissions)
			{
				if (plmissionBase != null)
				{
					plmissionBase.MyMissionData = null;
				}
			}
		}
		if (this.IsInternalBuild && Input.GetKeyDown(KeyCode.F9))
		{
			// F9 builds a name generator from the names file split into lines, with arguments 3
			// and 8, and logs 20 names from random seeds up to one million.
			PLMarkovStringGenerator plmarkovStringGenerator = new PLMarkovStringGenerator(this.NamesFile.text.Split(new char[]
			{
				'\n'
			}), 3, 8);
			for (int i = 0; i < 20; i++)
			{
				Debug.Log(plmarkovStringGenerator.GetName(Mathf.RoundToInt(UnityEngine.Random.value * 1000000f)));
			}
		}
		// Opens the death menu when the local player has a class and spawned its start pawn but
		// has no living pawn, unless that menu is already open, class selection is showing or the
		// player ship is destroyed; the open-menu check stops one being added every frame.
		if (this.LocalPlayer != null && this.LocalPlayer.GetClassID() != -1 && this.LocalPlayer.SpawnedStartPawn && (this.MyLocalPawn == null || this.MyLocalPawn.IsDead) && !this.MainMenu.ContainsActiveMenuOfType(typeof(PLPlayerDiedMenu)) && !PLUIClassSelectionMenu.Instance.Visuals.activeSelf && PLServer.Instance != null && !PLServer.Instance.PlayerShipIsDestroyed)
		{
			this.MainMenu.AddActiveMenu(new PLPlayerDiedMenu());
		}
		// Dead pawns are dropped from both the manager and the player, so later code sees null
		// rather than a dead pawn.
		if (this.MyLocalPawn != null && this.MyLocalPawn.IsDead)
		{
			this.MyLocalPawn = null;
		}
		if (this.LocalPlayer != null && this.LocalPlayer.GetPawn() != null && this.LocalPlayer.GetPawn().IsDead)
		{
			this.LocalPlayer.SetPawn(null);
		}
		// Internal debug keys are ignored while typing, so chat letters such as C, J and N do not
		// trigger them.
		if (this.IsInternalBuild && !this.IsTyping && Input.GetKeyDown(KeyCode.F12))
		{
			this.OutputComponentSpreadsheetFile();
		}
		if (this.IsInternalBuild && !this.IsTyping && Input.GetKeyDown(KeyCode.Home))
		{
			PLEncounterManager.Instance.PlayerShip.SendLayout();
			this.OutputShipLayoutInfos();
		}
		if (this.IsInternalBuild && !this.IsTyping && Input.GetKeyDown(KeyCode.Insert))
		{
			PLEncounterManager.Instance.PlayerShip.SendLayout();
			Debug.Log(PLEncounterManager.Instance.PlayerShip.MyStats.CreateDataString() + "," + PLEncounterManager.Instance.PlayerShip.MyStats.CreateCrewString());
		}
		if (this.IsInternalBuild && !this.IsTyping && Input.GetKeyDown(KeyCode.C))
		{
			Debug.Log("Component Listing");
			// C logs each slot type's components; the switch sets how many subtypes to create, and
			// slot types with no case, such as E_COMP_SENS and E_COMP_TRACKERMISSILE, keep 0 and
			// log only their header, as does the cloaking system.
			foreach (ESlotType eslotType in new ESlotType[]
			{
				ESlotType.E_COMP_AUTO_TURRET,
				ESlotType.E_COMP_CAPTAINS_CHAIR,
				ESlotType.E_COMP_CLOAKING_SYS,
				ESlotType.E_COMP_CPU,
				ESlotType.E_COMP_DISTRESS_SIGNAL,
				ESlotType.E_COMP_HULL,
				ESlotType.E_COMP_INERTIA_THRUSTER,
				ESlotType.E_COMP_MAINTURRET,
				ESlotType.E_COMP_MANEUVER_THRUSTER,
				ESlotType.E_COMP_NUCLEARDEVICE,
				ESlotType.E_COMP_O2,
				ESlotType.E_COMP_PROGRAM,
				ESlotType.E_COMP_REACTOR,
				ESlotType.E_COMP_SALVAGE_SYSTEM,
				ESlotType.E_COMP_SENS,
				ESlotType.E_COMP_SHLD,
				ESlotType.E_COMP_THRUSTER,
				ESlotType.E_COMP_TRACKERMISSILE,
				ESlotType.E_COMP_TURRET,
				ESlotType.E_COMP_WARP
			})
			{
				Debug.Log("ALL " + eslotType.ToString());
				int num2 = 0;
				switch (eslotType)
				{
				case ESlotType.E_COMP_HULL:
					num2 = 17;
					break;
				case ESlotType.E_COMP_MAINTURRET:
					num2 = 2;
					break;
				case ESlotType.E_COMP_PROGRAM:
					num2 = 8;
					break;
				case ESlotType.E_COMP_AUTO_TURRET:
					num2 = 1;
					break;
				case ESlotType.E_COMP_SHLD:
					num2 = 10;
					break;
				case ESlotType.E_COMP_WARP:
					num2 = 15;
					break;
				case ESlotType.E_COMP_CAPTAINS_CHAIR:
					num2 = 3;
					break;
				case ESlotType.E_COMP_INERTIA_THRUSTER:
					num2 = 1;
					break;
				case ESlotType.E_COMP_MANEUVER_THRUSTER:
					num2 = 3;
					break;
				case ESlotType.E_COMP_THRUSTER:
					num2 = 5;
					break;
				case ESlotType.E_COMP_TURRET:
					num2 = 5;
					break;
				case ESlotType.E_COMP_CLOAKING_SYS:
					num2 = 0;
					break;
				case ESlotType.E_COMP_NUCLEARDEVICE:
					num2 = 3;
					break;
				case ESlotType.E_COMP_SALVAGE_SYSTEM:
					num2 = 2;
					break;
				case ESlotType.E_COMP_DISTRESS_SIGNAL:
					num2 = 3;
					break;
				case ESlotType.E_COMP_REACTOR:
					num2 = 16;
					break;
				case ESlotType.E_COMP_CPU:
					num2 = 30;
					break;
				case ESlotType.E_COMP_O2:
					num2 = 2;
					break;
				}
				for (int i = 0; i < num2; i++)
				{
					// Each component is built from a hash of slot type, subtype i, two zeros and
					// the slot type again, then its name, description and stat lines are logged.
					PLShipComponent plshipComponent = PLShipComponent.CreateShipComponentFromHash((int)PLShipComponent.createHashFromInfo((int)eslotType, i, 0, 0, (int)eslotType), null);
					Debug.Log(string.Concat(new string[]
					{
						"- ",
						plshipComponent.Name,
						"    ",
						plshipComponent.Desc,
						"\n---  ",
						plshipComponent.GetStatLineLeft(),
						"    ",
						plshipComponent.GetStatLineRight(),
						"\n---  ",
						plshipComponent.GetExtraLineLeft(),
						"    ",
						plshipComponent.GetExtraLineRight()
					}));
				}
				Debug.Log("");
			}
		}
		if (this.IsInternalBuild && !this.IsTyping && Input.GetKeyDown(KeyCode.N))
		{
			// N starts the sync-log coroutine when a player ship and server exist; otherwise it
			// toggles the sync-test results drawn in OnGUI.
			base.StopCoroutine("OutputPlayershipSyncLog");
			if (PLEncounterManager.Instance.PlayerShip != null && PLServer.Instance != null)
			{
				base.StartCoroutine(this.OutputPlayershipSyncLog());
			}
			else
			{
				this.ShowResultsOfSyncTest = !this.ShowResultsOfSyncTest;
			}
		}
		if (this.IsInternalBuild && !this.IsTyping && Input.GetKeyDown(KeyCode.J))
		{
			// J adds 250 to biscuits sold and deals 400 beam damage to the player ship, then logs
			// local player, preview player and every player's inventory state.
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				PLServer plserver = PLServer.Instance;
				plserver.PlayerCrew_BiscuitsSold = plserver.PlayerCrew_BiscuitsSold + 250;
				PLEncounterManager.Instance.PlayerShip.TakeDamage(400f, false, EDamageType.E_BEAM, 0f, -1, null, -1);
			}
			Debug.Log("LocalPlayer.PlayerName: " + ((this.LocalPlayer != null) ? this.LocalPlayer.GetPlayerName(false) : "N/A"));
			Debug.Log("LocalPlayer.PlayerID: " + ((this.LocalPlayer != null) ? this.LocalPlayer.GetPlayerID().ToString() : "N/A"));
			Debug.Log("LocalPlayer.RaceID: " + ((this.LocalPlayer != null) ? this.LocalPlayer.RaceID.ToString() : "N/A"));
			Debug.Log("PLUIPawnAppearanceMenu.PreviewPlayer.PlayerName : " + ((PLUIPawnAppearanceMenu.Instance.GetPreviewPlayer() != null) ? PLUIPawnAppearanceMenu.Instance.GetPreviewPlayer().GetPlayerName(false) : "N/A"));
			Debug.Log("PLUIPawnAppearanceMenu.PreviewPlayer.PlayerID : " + ((PLUIPawnAppearanceMenu.Instance.GetPreviewPlayer() != null) ? PLUIPawnAppearanceMenu.Instance.GetPreviewPlayer().GetPlayerID().ToString() : "N/A"));
			Debug.Log("PLUIPawnAppearanceMenu.PreviewPlayer.RaceID : " + ((PLUIPawnAppearanceMenu.Instance.GetPreviewPlayer() != null) ? PLUIPawnAppearanceMenu.Instance.GetPreviewPlayer().RaceID.ToString() : "N/A"));
			if (PLServer.Instance != null)
			{
				Debug.Log("ALL PLAYERS Environment\nPlayerShip valid: " + (PLEncounterManager.Instance.PlayerShip != null).ToString());
				if (PLEncounterManager.Instance.PlayerShip != null)
				{
					Debug.Log("PlayerShip Name: " + PLEncounterManager.Instance.PlayerShip.ShipNameValue);
					if (PLEncounterManager.Instance.PlayerShip.MyTLI != null)
					{
						Debug.Log("PlayerShip TLI SubHubID: " + PLEncounterManager.Instance.PlayerShip.MyTLI.SubHubID.ToString());
					}
				}
				Debug.Log("--- ALL PLAYERS --- ");
				foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
				{
					if (plplayer != null)
					{
						Debug.Log(string.Concat(new string[]
						{
							"Name: ",
							plplayer.GetPlayerName(false),
							"\nID: ",
							plplayer.GetPlayerID().ToString(),
							"\nAIData valid: ",
							(plplayer.GetAIData() != null).ToString(),
							"\nMyPGE valid: ",
							(plplayer.MyPGE != null).ToString(),
							"\nTLI valid: ",
							(plplayer.MyCurrentTLI != null).ToString()
						}));
						if (plplayer.MyInventory != null)
						{
							Debug.Log("ActiveItemEquipID: " + plplayer.MyInventory.ActiveItemEquipID.ToString());
							Debug.Log("ActiveItem: " + ((plplayer.MyInventory.ActiveItem != null) ? plplayer.MyInventory.ActiveItem.GetItemName(false) : "null"));
							foreach (PLPawnItem plpawnItem in plplayer.MyInventory.AllItems)
							{
								if (plpawnItem != null)
								{
									string str = plpawnItem.GetItemName(false);
									string str2 = "    equipID: ";
									int num3 = plpawnItem.EquipID;
									Debug.Log(str + str2 + num3.ToString());
								}
							}
						}
					}
				}
			}
		}
		// Disconnected time accumulates in unscaled time, so a frozen time scale does not stop it.
		if (!PhotonNetwork.connectedAndReady)
		{
			this.TimeDisconnected += Time.unscaledDeltaTime;
			// Shows the reconnect menu after eight seconds of play and five seconds disconnected,
			// once per connection: the flag is cleared here and set again only when Photon is
			// connected and ready.
			if (Time.time > 8f && this.TimeDisconnected > 5f && this.ShouldShowReconnectMessageOnDisconnect && !this.MainMenu.ContainsActiveMenuOfType(typeof(PLPhotonReconnectMenu)))
			{
				this.TimeDisconnected = 0f;
				this.ShouldShowReconnectMessageOnDisconnect = false;
				this.MainMenu.AddActiveMenu(new PLPhotonReconnectMenu());
			}
		}
		else
		{
			this.TimeDisconnected = 0f;
		}
		if (PhotonNetwork.connectedAndReady)
		{
			this.ShouldShowReconnectMessageOnDisconnect = true;
		}
		// Chat text is built from this frame's typed characters: backspace removes the last
		// character if any, carriage return and the first character of the newline are dropped,
		// everything else is appended.
		if (this.IsTyping)
		{
			string inputString = Input.inputString;
			for (int j = 0; j < inputString.Length; j++)
			{
				char c = inputString[j];
				if (c == "\b"[0])
				{
					if (this.CurrentChatText.Length != 0)
					{
						this.CurrentChatText = this.CurrentChatText.Substring(0, this.CurrentChatText.Length - 1);
					}
				}
				else if (c != '\r' && c != Environment.NewLine[0])
				{
					this.CurrentChatText += c.ToString();
				}
			}
			// Submit presses within 0.3 seconds of opening chat are ignored.
			if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.chat_message) && Time.unscaledTime - this.FirstFrameTypingTime > 0.3f)
			{
				this.ProcessCurrentChatText();
			}
		}
		else if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.chat_message) && !this.IsTyping && !PLEncounterManager.Instance.IsInPreGame)
		{
			// Opening chat stamps the start time used by the 0.3 second guard and clears the last
			// key code and the current GUI event.
			this.IsTyping = true;
			this.RecentlyTyping = true;
			this.FirstFrameTypingTime = Time.unscaledTime;
			this.lastEventCode = KeyCode.None;
			Event.current = null;
		}
		// In game with no main menu active, the pause-menu flag is cleared so the next pause press
		// can open it again.
		if (PLEncounterManager.Instance != null && !PLEncounterManager.Instance.IsInPreGame && !this.MainMenu.IsActive())
		{
			this.PauseMenuActive = false;
		}
		// Pause takes the first applicable action: close the virtual keyboard, cancel typing,
		// close a closable top menu, hide the abyss map, close the tab menu, or finally open the
		// pause menu.
		if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.pause))
		{
			if (PLVirtualKeyboard.Instance.Visuals.activeSelf)
			{
				PLVirtualKeyboard.Instance.TargetedInputField = null;
				this.IsTyping = false;
				PLInGameUI.Instance.ForceChatTextAsDirty = true;
				this.CurrentChatText = "";
				return;
			}
			if (this.IsTyping)
			{
				this.IsTyping = false;
				PLInGameUI.Instance.ForceChatTextAsDirty = true;
				this.CurrentChatText = "";
				return;
			}
			if (this.MainMenu.GetActiveMenuCount() > 0 && this.MainMenu.GetTopActiveMenu().UserCanClose())
			{
				this.MainMenu.CloseActiveMenu();
				return;
			}
			if (PLAbyssShipInfo.Instance != null && PLAbyssShipInfo.Instance.Map != null && PLAbyssShipInfo.Instance.Map.ShowOnScreen)
			{
				PLAbyssShipInfo.Instance.Map.ShowOnScreen = false;
				return;
			}
			if (PLTabMenu.Instance != null && PLTabMenu.Instance.TabMenuActive)
			{
				PLTabMenu.Instance.TabMenuActive = false;
				return;
			}
			if (!PLEncounterManager.Instance.IsInPreGame && !this.PauseMenuActive)
			{
				this.MainMenu.AddActiveMenu(new PLPauseMenu());
				this.PauseMenuActive = true;
				return;
			}
		}
		else if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.switch_to_shipscreen))
		{
			// The ship-screen button follows its own chain: close the keyboard, leave a liar's
			// dice game, reset the crew page on tab 0, or otherwise hide the abyss map, the
			// starmap or a closable top menu.
			if (PLVirtualKeyboard.Instance.Visuals.activeSelf)
			{
				PLVirtualKeyboard.Instance.TargetedInputField = null;
				this.IsTyping = false;
				PLInGameUI.Instance.ForceChatTextAsDirty = true;
				this.CurrentChatText = "";
				return;
			}
			if (this.LocalPlayer != null && this.LocalPlayer.CurrentlyInLiarsDiceGame)
			{
				this.LocalPlayer.CurrentlyInLiarsDiceGame.MovePlayerToSafeSpot(this.LocalPlayer);
				// Leaving tells the master client -1, clears the local game reference and stamps
				// the edit time that the release check below compares against.
				this.LocalPlayer.photonView.RPC("TellServerIAmPlayingLiarsDiceGame", PhotonTargets.MasterClient, new object[]
				{
					-1
				});
				this.LocalPlayer.CurrentlyInLiarsDiceGame = null;
				this.LocalPlayer.LocalEditTime_CurrentlyInLiarsDiceGame = Time.time;
				return;
			}
			if (PLTabMenu.Instance != null && PLTabMenu.Instance.TabMenuActive)
			{
				if (PLTabMenu.Instance.CurrentTabIndex == 0)
				{
					PLTabMenu.Instance.SetCrewPage(0);
					return;
				}
			}
			else
			{
				if (PLAbyssShipInfo.Instance != null && PLAbyssShipInfo.Instance.Map != null && PLAbyssShipInfo.Instance.Map.ShowOnScreen)
				{
					PLAbyssShipInfo.Instance.Map.ShowOnScreen = false;
					return;
				}
				if (PLStarmap.Instance.IsActive)
				{
					PLStarmap.Instance.IsActive = false;
					return;
				}
				if (this.MainMenu.GetActiveMenuCount() > 0 && this.MainMenu.GetTopActiveMenu().UserCanClose())
				{
					this.MainMenu.CloseActiveMenu();
					return;
				}
			}
		}
		else if (this.LocalPlayer != null && PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.chat_reply_indicate) && Time.time - this.LocalPlayer.LocalEditTime_CurrentlyInLiarsDiceGame > 0.5f && this.LocalPlayer.CurrentlyInLiarsDiceGame)
		{
			// Releasing chat_reply_indicate also leaves the dice game, but only when more than 0.5
			// seconds have passed since that edit time was last stamped.
			this.LocalPlayer.CurrentlyInLiarsDiceGame.MovePlayerToSafeSpot(this.LocalPlayer);
			this.LocalPlayer.photonView.RPC("TellServerIAmPlayingLiarsDiceGame", PhotonTargets.MasterClient, new object[]
			{
				-1
			});
			this.LocalPlayer.CurrentlyInLiarsDiceGame = null;
			this.LocalPlayer.LocalEditTime_CurrentlyInLiarsDiceGame = Time.time;
		}
	}

	/// <summary>
	/// After typing stops, RecentlyTyping survives one more LateUpdate: the counter reaches 1, then
	/// 2 clears the flag; it resets to 0 while typing or once the flag is cleared.
	/// </summary>
	private void LateUpdate()
	{
		if (!this.IsTyping && this.RecentlyTyping)
		{
			this.lateInputFrameCount++;
			if (this.lateInputFrameCount > 1)
			{
				this.RecentlyTyping = false;
				return;
			}
		}
		else
		{
			this.lateInputFrameCount = 0;
		}
	}

	private void DrawChat()
	{
	}

	/// <summary>
	/// DrawChat draws nothing; the sync-test panel appears only while ShowResultsOfSyncTest is on.
	/// </summary>
	private void OnGUI()
	{
		this.DrawChat();
		if (this.ShowResultsOfSyncTest)
		{
			this.ShowResultsOfSyncTestUI();
		}
	}

	/// <summary>
	/// Joins by the room's name through JoinRoomByName.
	/// </summary>
	public void JoinRoom(RoomInfo room)
	{
		this.JoinRoomByName(room.name);
	}

	/// <summary>
	/// IsInPreGame is cleared right after the join request, before Photon reports whether the join
	/// succeeded.
	/// </summary>
	public void JoinRoomByName(string inName)
	{
		PhotonNetwork.JoinRoom(inName);
		this.MyEncounterManager.IsInPreGame = false;
	}

	/// <summary>
	/// Scenario 0 is ignored; otherwise the level loads and a coroutine turns Photon's message
	/// queue back on after a delay.
	/// </summary>
	public void LoadLevel(int scenarioID)
	{
		if (scenarioID == 0)
		{
			return;
		}
		PhotonNetwork.LoadLevel(scenarioID);
		base.StartCoroutine(this.ReEnableMessageQueueAfterLoad());
	}

	/// <summary>
	/// Waits three end-of-frames, then two half-second waits each followed by an end-of-frame,
	/// about one second plus a few frames, before setting isMessageQueueRunning.
	/// </summary>
	private IEnumerator ReEnableMessageQueueAfterLoad()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForEndOfFrame();
		PhotonNetwork.isMessageQueueRunning = true;
		yield break;
	}

	/// <summary>
	/// Picks, among sectors of the given visual type, the one with the most sectors of the faction
	/// within squared distance 0.065, counting itself if it belongs to the faction; if sector A has
	/// 3 nearby and B has 5, B's ID wins, and ties keep the first found. A candidate needs at least
	/// one such sector.
	/// </summary>
	public int GetStartingPointForFaction(int inFactionID, ESectorVisualIndication inSectorType)
	{
		int result = -1;
		int num = 0;
		foreach (PLSectorInfo sectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
		{
			if (sectorInfo != null && sectorInfo.VisualIndication == inSectorType)
			{
				int num2 = 0;
				foreach (PLSectorInfo otherSectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
				{
					if (otherSectorInfo != null && otherSectorInfo.MySPI.Faction == inFactionID && Vector3.SqrMagnitude(sectorInfo.Position - otherSectorInfo.Position) < 0.065f)
					{
						num2++;
					}
				}
				if (num2 > num)
				{
					result = sectorInfo.ID;
					num = num2;
				}
			}
		}
		// -1 means no candidate qualified, in which case sector ID 0 is returned.
		if (result != -1)
		{
			return result;
		}
		return 0;
	}
}
