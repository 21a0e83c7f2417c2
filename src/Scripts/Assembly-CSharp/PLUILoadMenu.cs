/*
 * Shows saved games as a paged list and, once one is picked, a detail form that creates a hosted
 * room from that save. Update drives both views from DataToLoad. While it is null, Update builds,
 * places and prunes one row per save on the current page. Clicking a row runs LoadFromFile, which
 * fills DataToLoad and the form fields. The galaxy preset buttons rewrite DataToLoad's generation
 * settings string but keep values the save cannot change. ClickEngage then checks the network
 * state and the names, builds the room properties and passes DataToLoad to the network manager.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using Steamworks;
using UnityEngine.UI;

public class PLUILoadMenu : PLUIMenu
{
	/// <summary>
	/// One on-screen row for one save. It holds the save's basic data, the instantiated prefab and
	/// the child widgets found by name in CreateUIElementForData.
	/// </summary>
	public class LoadUIElement
	{
		public SaveGameDataBasic Data;

		public GameObject Root;

		public Text Label;

		public Text Time;

		public Button Button;

		public Image SteamCloudIcon;

		public Button DeleteSave;

		/// <summary>
		/// Frame in which Update last refreshed this row. Rows not refreshed for more than 2 frames
		/// are destroyed, which is how rows from other pages or deleted saves disappear.
		/// </summary>
		public int LastProcessedFrame;
	}

	public static PLUILoadMenu Instance;

	public GameObject LoadGamePrefab;

	public Transform LoadUIGrid;

	/// <summary>
	/// Rows currently instantiated. GetElementForData matches them to saves by FileName, so there
	/// is at most one row per file name.
	/// </summary>
	private List<LoadUIElement> DisplayedLoadUIElements = new List<LoadUIElement>();

	/// <summary>
	/// Null means the list view is shown. Non-null means a save was picked and the detail form is
	/// shown, so Update branches on this field.
	/// </summary>
	private SaveGameData DataToLoad;

	public GameObject GameInfo;

	public InputField GameNameField;

	public InputField ShipNameField;

	public InputField PasswordField;

	public Toggle IsPrivateGame;

	public Toggle IronManMode;

	public Toggle SecuredGame;

	public Toggle ResetAISettings;

	public Toggle OnlinePlay;

	public GameObject PassDrawer;

	public Button StandardGalaxyButton;

	public Button VeteranGalaxyButton;

	public Button CustomGalaxyButton;

	public Text GameInfoLabel;

	public Text PageInfo;

	public Text SteamCloudQuota;

	/// <summary>
	/// Time.time of the last accepted ClickEngage, used to ignore clicks less than one second
	/// apart.
	/// </summary>
	private float LastStartGameTime;

	/// <summary>
	/// Zero-based page index. NextPage and PrevPage change it freely, and Update wraps it into
	/// range each frame.
	/// </summary>
	private int Page;

	/// <summary>
	/// Generation settings string seen last frame, so the preset button colours are only recomputed
	/// when the string changes.
	/// </summary>
	private string curGSString = "";

	private void Awake()
	{
		// Static handle to the most recently woken instance.
		Instance = this;
	}

	public override void Enter()
	{
		base.Enter();
		// Clearing the picked save makes every entry into the menu start on the list view.
		DataToLoad = null;
		// Rescans the save folder so the list reflects files added or removed since the menu was
		// last open.
		PLSaveGameIO.Instance.UpdateFromSaveDir();
		GameNameField.characterLimit = 18;
	}

	public void EditGalaxySettings()
	{
		// The galaxy editor receives the picked save itself, so DataToLoad must already be set
		// when this is clicked.
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLEditGalaxyMenu(DataToLoad));
	}

	/// <summary>
	/// Replaces the picked save's galaxy settings with the default preset, except for twelve
	/// settings that a save cannot change.
	/// </summary>
	public void SetToStandardSettings()
	{
		// The save's current settings, used only as the source of locked values.
		PLGalaxy_GenerationSettings pLGalaxy_GenerationSettings = new PLGalaxy_GenerationSettings(DataToLoad.GalaxyGenerationSettingsData);
		// The default preset is serialised and parsed into a new object, so the overrides below
		// change this copy and not DefaultGenSettings.
		PLGalaxy_GenerationSettings pLGalaxy_GenerationSettings2 = new PLGalaxy_GenerationSettings(PLGlobal.Instance.Galaxy.DefaultGenSettings.CreateDataString());
		bool flag = false;
		List<string> list = new List<string>();
		// Each check follows the same pattern: if the save differs from the preset, its value wins
		// and the setting's name is listed. For example, if the save's NumberOfSectors differs
		// from the default, the result keeps the save's value and the message lists "Number Of
		// Sectors".
		if (pLGalaxy_GenerationSettings.NumberOfSectors != pLGalaxy_GenerationSettings2.NumberOfSectors)
		{
			flag = true;
			list.Add("Number Of Sectors");
			pLGalaxy_GenerationSettings2.NumberOfSectors = pLGalaxy_GenerationSettings.NumberOfSectors;
		}
		if (pLGalaxy_GenerationSettings.CustomSeed != pLGalaxy_GenerationSettings2.CustomSeed)
		{
			flag = true;
			list.Add("Custom Seed");
			pLGalaxy_GenerationSettings2.CustomSeed = pLGalaxy_GenerationSettings.CustomSeed;
		}
		if (pLGalaxy_GenerationSettings.MaxChaosLevel != pLGalaxy_GenerationSettings2.MaxChaosLevel)
		{
			flag = true;
			list.Add("Max Chaos Level");
			pLGalaxy_GenerationSettings2.MaxChaosLevel = pLGalaxy_GenerationSettings.MaxChaosLevel;
		}
		if (pLGalaxy_GenerationSettings.FactionInitialStrengthScalar_CU != pLGalaxy_GenerationSettings2.FactionInitialStrengthScalar_CU)
		{
			flag = true;
			list.Add("C.U. Initial Strength");
			pLGalaxy_GenerationSettings2.FactionInitialStrengthScalar_CU = pLGalaxy_GenerationSettings.FactionInitialStrengthScalar_CU;
		}
		if (pLGalaxy_GenerationSettings.FactionInitialStrengthScalar_WD != pLGalaxy_GenerationSettings2.FactionInitialStrengthScalar_WD)
		{
			flag = true;
			list.Add("W.D. Initial Strength");
			pLGalaxy_GenerationSettings2.FactionInitialStrengthScalar_WD = pLGalaxy_GenerationSettings.FactionInitialStrengthScalar_WD;
		}
		if (pLGalaxy_GenerationSettings.InfectionInitialStrength != pLGalaxy_GenerationSettings2.InfectionInitialStrength)
		{
			flag = true;
			list.Add("Infected Initial Strength");
			pLGalaxy_GenerationSettings2.InfectionInitialStrength = pLGalaxy_GenerationSettings.InfectionInitialStrength;
		}
		if (pLGalaxy_GenerationSettings.SecTypeScalar_GenStore != pLGalaxy_GenerationSettings2.SecTypeScalar_GenStore)
		{
			flag = true;
			list.Add("General Store Sectors - Multiplier");
			pLGalaxy_GenerationSettings2.SecTypeScalar_GenStore = pLGalaxy_GenerationSettings.SecTypeScalar_GenStore;
		}
		if (pLGalaxy_GenerationSettings.SecTypeScalar_LongRangeWarp != pLGalaxy_GenerationSettings2.SecTypeScalar_LongRangeWarp)
		{
			flag = true;
			list.Add("Long Range Warp Sectors - Multiplier");
			pLGalaxy_GenerationSettings2.SecTypeScalar_LongRangeWarp = pLGalaxy_GenerationSettings.SecTypeScalar_LongRangeWarp;
		}
		if (pLGalaxy_GenerationSettings.SecTypeScalar_Scrapyard != pLGalaxy_GenerationSettings2.SecTypeScalar_Scrapyard)
		{
			flag = true;
			list.Add("Scrapyard Sectors - Multiplier");
			pLGalaxy_GenerationSettings2.SecTypeScalar_Scrapyard = pLGalaxy_GenerationSettings.SecTypeScalar_Scrapyard;
		}
		if (pLGalaxy_GenerationSettings.SecTypeScalar_Nebula != pLGalaxy_GenerationSettings2.SecTypeScalar_Nebula)
		{
			flag = true;
			list.Add("Nebula Sectors - Multiplier");
			pLGalaxy_GenerationSettings2.SecTypeScalar_Nebula = pLGalaxy_GenerationSettings.SecTypeScalar_Nebula;
		}
		if (pLGalaxy_GenerationSettings.SecTypeScalar_Graveyard != pLGalaxy_GenerationSettings2.SecTypeScalar_Graveyard)
		{
			flag = true;
			list.Add("Graveyard Sectors - Multiplier");
			pLGalaxy_GenerationSettings2.SecTypeScalar_Graveyard = pLGalaxy_GenerationSettings.SecTypeScalar_Graveyard;
		}
		if (pLGalaxy_GenerationSettings.SecTypeScalar_Minefield != pLGalaxy_GenerationSettings2.SecTypeScalar_Minefield)
		{
			flag = true;
			list.Add("Minefield Sectors - Multiplier");
			pLGalaxy_GenerationSettings2.SecTypeScalar_Minefield = pLGalaxy_GenerationSettings.SecTypeScalar_Minefield;
		}
		// The message only appears when at least one locked value differed. The merged settings
		// are written back either way.
		if (flag)
		{
			string text2 = "Could not fully reset to Standard Settings, some settings cannot be changed. \n\nFollowing settings are locked:\n";
			foreach (string item in list)
			{
				text2 = text2 + item + "\n";
			}
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLErrorMessageMenu(text2));
		}
		// Update compares this string with the preset strings to choose which galaxy button to
		// highlight.
		DataToLoad.GalaxyGenerationSettingsData = pLGalaxy_GenerationSettings2.CreateDataString();
	}

	/// <summary>
	/// Same merge as SetToStandardSettings, but it starts from the veteran preset and its message
	/// calls it Expert.
	/// </summary>
	public void SetToHardSettings()
	{
		PLGalaxy_GenerationSettings pLGalaxy_GenerationSettings = new PLGalaxy_GenerationSettings(DataToLoad.GalaxyGenerationSettingsData);
		PLGalaxy_GenerationSettings pLGalaxy_GenerationSettings2 = new PLGalaxy_GenerationSettings(PLGlobal.Instance.Galaxy.VeteranGenSettings.CreateDataString());
		bool flag = false;
		List<string> list = new List<string>();
		if (pLGalaxy_GenerationSettings.NumberOfSectors != pLGalaxy_GenerationSettings2.NumberOfSectors)
		{
			flag = true;
			list.Add("Number Of Sectors");
			pLGalaxy_GenerationSettings2.NumberOfSectors = pLGalaxy_GenerationSettings.NumberOfSectors;
		}
		if (pLGalaxy_GenerationSettings.CustomSeed != pLGalaxy_GenerationSettings2.CustomSeed)
		{
			flag = true;
			list.Add("Custom Seed");
			pLGalaxy_GenerationSettings2.CustomSeed = pLGalaxy_GenerationSettings.CustomSeed;
		}
		if (pLGalaxy_GenerationSettings.MaxChaosLevel != pLGalaxy_GenerationSettings2.MaxChaosLevel)
		{
			flag = true;
			list.Add("Max Chaos Level");
			pLGalaxy_GenerationSettings2.MaxChaosLevel = pLGalaxy_GenerationSettings.MaxChaosLevel;
		}
		if (pLGalaxy_GenerationSettings.FactionInitialStrengthScalar_CU != pLGalaxy_GenerationSettings2.FactionInitialStrengthScalar_CU)
		{
			flag = true;
			list.Add("C.U. Initial Strength");
			pLGalaxy_GenerationSettings2.FactionInitialStrengthScalar_CU = pLGalaxy_GenerationSettings.FactionInitialStrengthScalar_CU;
		}
		if (pLGalaxy_GenerationSettings.FactionInitialStrengthScalar_WD != pLGalaxy_GenerationSettings2.FactionInitialStrengthScalar_WD)
		{
			flag = true;
			list.Add("W.D. Initial Strength");
			pLGalaxy_GenerationSettings2.FactionInitialStrengthScalar_WD = pLGalaxy_GenerationSettings.FactionInitialStrengthScalar_WD;
		}
		if (pLGalaxy_GenerationSettings.InfectionInitialStrength != pLGalaxy_GenerationSettings2.InfectionInitialStrength)
		{
			flag = true;
			list.Add("Infected Initial Strength");
			pLGalaxy_GenerationSettings2.InfectionInitialStrength = pLGalaxy_GenerationSettings.InfectionInitialStrength;
		}
		if (pLGalaxy_GenerationSettings.SecTypeScalar_GenStore != pLGalaxy_GenerationSettings2.SecTypeScalar_GenStore)
		{
			flag = true;
			list.Add("General Store Sectors - Multiplier");
			pLGalaxy_GenerationSettings2.SecTypeScalar_GenStore = pLGalaxy_GenerationSettings.SecTypeScalar_GenStore;
		}
		if (pLGalaxy_GenerationSettings.SecTypeScalar_LongRangeWarp != pLGalaxy_GenerationSettings2.SecTypeScalar_LongRangeWarp)
		{
			flag = true;
			list.Add("Long Range Warp Sectors - Multiplier");
			pLGalaxy_GenerationSettings2.SecTypeScalar_LongRangeWarp = pLGalaxy_GenerationSettings.SecTypeScalar_LongRangeWarp;
		}
		if (pLGalaxy_GenerationSettings.SecTypeScalar_Scrapyard != pLGalaxy_GenerationSettings2.SecTypeScalar_Scrapyard)
		{
			flag = true;
			list.Add("Scrapyard Sectors - Multiplier");
			pLGalaxy_GenerationSettings2.SecTypeScalar_Scrapyard = pLGalaxy_GenerationSettings.SecTypeScalar_Scrapyard;
		}
		if (pLGalaxy_GenerationSettings.SecTypeScalar_Nebula != pLGalaxy_GenerationSettings2.SecTypeScalar_Nebula)
		{
			flag = true;
			list.Add("Nebula Sectors - Multiplier");
			pLGalaxy_GenerationSettings2.SecTypeScalar_Nebula = pLGalaxy_GenerationSettings.SecTypeScalar_Nebula;
		}
		if (pLGalaxy_GenerationSettings.SecTypeScalar_Graveyard != pLGalaxy_GenerationSettings2.SecTypeScalar_Graveyard)
		{
			flag = true;
			list.Add("Graveyard Sectors - Multiplier");
			pLGalaxy_GenerationSettings2.SecTypeScalar_Graveyard = pLGalaxy_GenerationSettings.SecTypeScalar_Graveyard;
		}
		if (pLGalaxy_GenerationSettings.SecTypeScalar_Minefield != pLGalaxy_GenerationSettings2.SecTypeScalar_Minefield)
		{
			flag = true;
			list.Add("Minefield Sectors - Multiplier");
			pLGalaxy_GenerationSettings2.SecTypeScalar_Minefield = pLGalaxy_GenerationSettings.SecTypeScalar_Minefield;
		}
		if (flag)
		{
			string text2 = "Could not fully reset to Expert Settings, some settings cannot be changed. \n\nFollowing settings are locked:\n";
			foreach (string item in list)
			{
				text2 = text2 + item + "\n";
			}
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLErrorMessageMenu(text2));
		}
		DataToLoad.GalaxyGenerationSettingsData = pLGalaxy_GenerationSettings2.CreateDataString();
	}

	/// <summary>
	/// Reads a save chosen from the list and switches the menu to the detail form.
	/// </summary>
	private void LoadFromFile(string inFileName)
	{
		SaveGameData inLoadedData = new SaveGameData();
		// First read, with false as the last argument, is only used for the version check. If it
		// fails, the method returns without a message and the list view stays.
		if (!PLSaveGameIO.Instance.LoadFromFile(inFileName, ref inLoadedData, false))
		{
			return;
		}
		if (PLSaveGameIO.Instance != null && PLSaveGameIO.Instance.CheckVersionOfSaveData(inLoadedData))
		{
			DataToLoad = new SaveGameData();
			// Second read into a new object, passing the HasGalaxyInfo flag from the first read.
			PLSaveGameIO.Instance.LoadFromFile(inFileName, ref DataToLoad, inLoadedData.HasGalaxyInfo);
			GameNameField.text = DataToLoad.GameName;
			ShipNameField.text = DataToLoad.PS_ShipName;
			// Password and private flag always start cleared. Ironman and online come from the
			// save.
			PasswordField.text = "";
			IsPrivateGame.isOn = false;
			IronManMode.isOn = DataToLoad.IronmanMode;
			// Secured play defaults on only when Steam is logged in and set up. Update also forces
			// it off every frame when that stops being true.
			SecuredGame.isOn = PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup();
			ResetAISettings.isOn = false;
			// AI data older than version 41 pre-ticks the reset toggle. ClickEngage then replaces
			// it with default priorities.
			if (DataToLoad.AIData != null && DataToLoad.AIData.Version < 41)
			{
				ResetAISettings.isOn = true;
			}
			OnlinePlay.isOn = !DataToLoad.OfflineGame;
		}
		else
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLErrorMessageMenu(PLLocalize.Localize("Error loading save file! Save file format is not compatible with this version!", false)));
		}
	}

	/// <summary>
	/// Instantiates a row under LoadUIGrid and wires its buttons to this save's file name.
	/// </summary>
	private LoadUIElement CreateUIElementForData(SaveGameDataBasic data)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(LoadGamePrefab);
		gameObject.SetActive(value: true);
		// With worldPositionStays false and the transform reset, the row takes its layout from the
		// grid. Update sets the row's vertical position afterwards.
		gameObject.transform.SetParent(LoadUIGrid.transform, worldPositionStays: false);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localRotation = Quaternion.identity;
		LoadUIElement loadUIElement = new LoadUIElement();
		loadUIElement.Data = data;
		loadUIElement.Root = gameObject;
		// Child widgets are found by exact name. A prefab missing "Text", "Time" or
		// "SteamCloudIcon" leaves that field null, and Update writes to all three.
		foreach (Transform item in gameObject.transform)
		{
			if (item.name == "Text")
			{
				loadUIElement.Label = item.GetComponent<Text>();
			}
			else if (item.name == "Time")
			{
				loadUIElement.Time = item.GetComponent<Text>();
			}
			else if (item.name == "SteamCloudIcon")
			{
				loadUIElement.SteamCloudIcon = item.GetComponent<Image>();
			}
			else
			{
				if (!(item.name == "DeleteSave"))
				{
					continue;
				}
				loadUIElement.DeleteSave = item.GetComponent<Button>();
				if ((bool)loadUIElement.DeleteSave)
				{
					// The lambda captures this row's data, so each delete button removes its own
					// file.
					loadUIElement.DeleteSave.onClick.AddListener(delegate
					{
						OnClickDeleteSaveFile(data.FileName);
					});
				}
			}
		}
		// The prefab root must carry a Button. Clicking it loads this save.
		loadUIElement.Button = gameObject.GetComponent<Button>();
		loadUIElement.Button.onClick.AddListener(delegate
		{
			LoadFromFile(data.FileName);
		});
		// Registering the row lets GetElementForData reuse it on later frames instead of creating
		// another.
		DisplayedLoadUIElements.Add(loadUIElement);
		return loadUIElement;
	}

	private void OnClickDeleteSaveFile(string inFileName)
	{
		// Both deletions use the relative path, so the local File calls resolve against the
		// working directory.
		inFileName = PLNetworkManager.Instance.FileNameToRelative(inFileName);
		// The Steam cloud copy is only touched when Steam is set up and holds the file. The local
		// copy is removed independently.
		if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup() && SteamRemoteStorage.FileExists(inFileName))
		{
			SteamRemoteStorage.FileDelete(inFileName);
		}
		if (File.Exists(inFileName))
		{
			File.Delete(inFileName);
		}
		// Rescanning drops the save from SaveGamesBasic. Its row then stops being refreshed and is
		// destroyed by Update after 2 frames.
		PLSaveGameIO.Instance.UpdateFromSaveDir();
	}

	/// <summary>
	/// Linear search by file name. Returns null when no row exists yet.
	/// </summary>
	private LoadUIElement GetElementForData(SaveGameDataBasic data)
	{
		foreach (LoadUIElement displayedLoadUIElement in DisplayedLoadUIElements)
		{
			if (displayedLoadUIElement.Data.FileName == data.FileName)
			{
				return displayedLoadUIElement;
			}
		}
		return null;
	}

	public void ClickEngage()
	{
		// Debounce: clicks within one second of the last accepted one do nothing.
		if (!(Time.time - LastStartGameTime > 1f))
		{
			return;
		}
		LastStartGameTime = Time.time;
		// Equality means a mismatch between the wanted mode and Photon's mode: offline mode is on
		// while online play is wanted, or off while offline play is wanted.
		if (PhotonNetwork.offlineMode == OnlinePlay.isOn)
		{
			if (OnlinePlay.isOn)
			{
				// Offline to online is not switched here. A separate menu is shown and the room is
				// not created.
				PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLOfflineModeMenu());
				return;
			}
			// Online to offline: any live connection is closed before Photon is put into offline
			// mode.
			if (!PhotonNetwork.offlineMode && PhotonNetwork.connected)
			{
				PhotonNetwork.Disconnect();
			}
			PhotonNetwork.offlineMode = true;
		}
		// Even offline mode must report connectedAndReady here, or the reconnect menu is shown
		// instead.
		if (!PhotonNetwork.connectedAndReady)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLPhotonReconnectMenu());
			return;
		}
		// A taken room name, an empty game name or an empty ship name all stop here with the same
		// "in use" message.
		if (PLGlobal.CheckIfRoomExists(GameNameField.text) || !(GameNameField.text != "") || !(ShipNameField.text != ""))
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLErrorMessageMenu(PLLocalize.Localize("The game name ", false) + "<color=blue>" + GameNameField.text + "</color> " + PLLocalize.Localize("is currently in use!", false)));
			return;
		}
		// Remembers the names in the options for the next session.
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("LastCreatedShipName", ShipNameField.text);
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("LastCreatedGameName", GameNameField.text);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("Ship_Name", ShipNameField.text);
		hashtable.Add("Ship_Type", "N/A");
		hashtable.Add("CurrentPlayersPlusBots", 1);
		hashtable.Add("Private", IsPrivateGame.isOn);
		PLNetworkManager.Instance.IsPrivateGame = IsPrivateGame.isOn;
		// The password is lower-cased before hashing, so it is not case sensitive. An empty
		// password still produces a hash.
		PLNetworkManager.Instance.PrivateGameHash = PLGlobal.GetMd5Hash(PasswordField.text.ToLower());
		// Keys listed here are the room properties exposed to the lobby listing. The Steam branch
		// below replaces the list with a 7-key one.
		string[] lobbyProperties = new string[5] { "Ship_Name", "Private", "Ship_Type", "CurrentPlayersPlusBots", "GenSettings" };
		RoomOptions roomOptions = new RoomOptions();
		roomOptions.isOpen = true;
		roomOptions.isVisible = true;
		roomOptions.maxPlayers = 5;
		// Steam identity properties are only added when the secured toggle is on and Steam is set
		// up. The account ID goes in twice, once as a long and once as a string.
		if (SecuredGame.isOn && PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
		{
			lobbyProperties = new string[7] { "Ship_Name", "Private", "Ship_Type", "CurrentPlayersPlusBots", "SteamServerID", "PlayerSteamIDs", "GenSettings" };
			hashtable.Add("SteamServerID", (long)SteamUser.GetSteamID().GetAccountID().m_AccountID);
			hashtable.Add("PlayerSteamIDs", SteamUser.GetSteamID().GetAccountID().m_AccountID.ToString());
		}
		if (ResetAISettings.isOn)
		{
			// Overwrites the save's AI data before it is handed to the network manager below.
			DataToLoad.AIData = PLGlobal.Instance.GenerateDefaultPriorities();
		}
		roomOptions.customRoomPropertiesForLobby = lobbyProperties;
		roomOptions.customRoomProperties = hashtable;
		// The room is requested first. The coroutine, the save handoff and the loader flag then
		// let the rest of the start-up wait for the network.
		PhotonNetwork.CreateRoom(GameNameField.text, roomOptions, new TypedLobby());
		PLNetworkManager.Instance.StartCoroutine("ServerWaitForNetwork");
		PLNetworkManager.Instance.OnServerCreatedRoomFromSaveInfo(DataToLoad);
		PLLoader.Instance.IsWaitingOnNetwork = true;
	}

	/// <summary>
	/// Maps the obscured ship type to a display name and an index from 0 to 9. Unlisted types give
	/// an empty name and -1. Update only uses the name.
	/// </summary>
	private void getShipNameAndTypeFromData(SaveGameData data, out string shipName, out int shipTypeID)
	{
		// The value is stored encrypted, so it is decrypted before the int cast to the enum.
		switch ((EShipType)((int)data.PS_ShipType.GetDecrypted()))
		{
		case EShipType.E_INTREPID:
			shipName = "Intrepid";
			shipTypeID = 0;
			break;
		case EShipType.E_WDCRUISER:
			shipName = "W.D. Cruiser";
			shipTypeID = 1;
			break;
		case EShipType.E_STARGAZER:
			shipName = "Stargazer";
			shipTypeID = 2;
			break;
		case EShipType.E_INTREPID_SC:
			shipName = "Intrepid SC";
			shipTypeID = 3;
			break;
		case EShipType.E_ROLAND:
			shipName = "Roland";
			shipTypeID = 4;
			break;
		case EShipType.E_DESTROYER:
			shipName = "W.D. Destroyer";
			shipTypeID = 5;
			break;
		case EShipType.E_CARRIER:
			shipName = "Carrier";
			shipTypeID = 6;
			break;
		case EShipType.E_OUTRIDER:
			shipName = "Outrider";
			shipTypeID = 7;
			break;
		case EShipType.E_FLUFFY_DELIVERY:
			shipName = "Fluffy One";
			shipTypeID = 8;
			break;
		case EShipType.E_ANNIHILATOR:
			shipName = "W.D. Annihilator";
			shipTypeID = 9;
			break;
		default:
			shipName = "";
			shipTypeID = -1;
			break;
		}
	}

	/// <summary>
	/// No bounds check here. Update wraps the page on the next frame.
	/// </summary>
	public void NextPage()
	{
		Page++;
	}

	public void PrevPage()
	{
		Page--;
	}

	protected override void Update()
	{
		base.Update();
		// Y position of the first row. Each later row is 52 units lower: -20, -72, -124 and so on.
		float num = -20f;
		// Rows per page.
		int num2 = 12;
		// Index of the last page. For 25 saves, (25 - 1) / 12 = 2, so pages 0 to 2 show as "Page 1
		// / 3" to "Page 3 / 3". With no saves, C# integer division gives (-1) / 12 = 0.
		int num3 = (PLSaveGameIO.Instance.SaveGamesBasic.Count - 1) / num2;
		// Paging past either end wraps around: past the last page goes to 0, and before 0 goes to
		// the last page.
		if (Page > num3)
		{
			Page = 0;
		}
		else if (Page < 0)
		{
			Page = num3;
		}
		if (Visuals.activeSelf)
		{
			if (!PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
			{
				SecuredGame.isOn = false;
			}
			// The page counter only shows in the list view and only when there is more than one
			// page.
			PageInfo.enabled = DataToLoad == null && num3 > 0;
			PageInfo.text = "Page " + (Page + 1) + " / " + (num3 + 1);
			SteamCloudQuota.enabled = PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup();
			if (SteamCloudQuota.enabled)
			{
				SteamCloudQuota.text = "SteamCloud Saves Storage: " + PLNetworkManager.Instance.GetSteamCloudQuota_SaveFileCount() + " / " + PLNetworkManager.Instance.GetSteamCloudQuota_SaveFileMax();
			}
			if (DataToLoad == null)
			{
				PLGlobal.SafeGameObjectSetActive(GameInfo, false);
				int num4 = 0;
				foreach (SaveGameDataBasic item in PLSaveGameIO.Instance.SaveGamesBasic)
				{
					// Saves outside the current page's index range [Page*12, (Page+1)*12) are
					// skipped, and only the counter advances.
					if (num4 < Page * num2 || num4 >= (Page + 1) * num2)
					{
						num4++;
						continue;
					}
					LoadUIElement loadUIElement = GetElementForData(item);
					if (loadUIElement == null)
					{
						loadUIElement = CreateUIElementForData(item);
					}
					string text = PLNetworkManager.Instance.FileNameToRelative(item.FileName);
					// Drops the 6-character "Saves/" prefix so the label shows just the file's
					// path inside the save folder.
					if (text.StartsWith("Saves/"))
					{
						text = text.Remove(0, 6);
					}
					loadUIElement.Label.text = text;
					if (!PLSaveGameIO.Instance.CanLoadSaveFile(loadUIElement.Data))
					{
						loadUIElement.Label.text += "     (OUTDATED VERSION)";
					}
					loadUIElement.Time.text = item.SavedDateTime.ToString();
					loadUIElement.Root.transform.localPosition = new Vector3(0f, num, 0f);
					num -= 52f;
					// Marks this row as alive for the pruning pass below.
					loadUIElement.LastProcessedFrame = Time.frameCount;
					// The cloud icon appears for saves that are not local and not ironman, and
					// only while logged into Steam. It is grey when the file exists in Steam
					// remote storage and is persisted, and black otherwise.
					loadUIElement.SteamCloudIcon.enabled = PLNetworkManager.Instance.IsLoggedIntoSteam() && !loadUIElement.Data.LocalSave && !loadUIElement.Data.IronmanMode;
					if (loadUIElement.SteamCloudIcon.enabled)
					{
						string relativePath = PLNetworkManager.Instance.FileNameToRelative(loadUIElement.Data.FileName);
						if (SteamRemoteStorage.FileExists(relativePath) && SteamRemoteStorage.FilePersisted(relativePath))
						{
							loadUIElement.SteamCloudIcon.color = Color.grey;
						}
						else
						{
							loadUIElement.SteamCloudIcon.color = Color.black;
						}
					}
					num4++;
				}
				foreach (LoadUIElement displayedLoadUIElement in DisplayedLoadUIElements)
				{
					// Rows not refreshed within the last 2 frames belong to another page or a
					// deleted save. Their GameObjects are destroyed first, then the same test
					// removes them from the list.
					if (Time.frameCount - displayedLoadUIElement.LastProcessedFrame > 2)
					{
						UnityEngine.Object.Destroy(displayedLoadUIElement.Root);
					}
				}
				DisplayedLoadUIElements.RemoveAll((LoadUIElement item) => Time.frameCount - item.LastProcessedFrame > 2);
				// Focuses the first row when nothing valid inside this menu is selected.
				if (DisplayedLoadUIElements.Count > 0 && !PLInput.Instance.ValidSelectedGameObject(Visuals.transform))
				{
					PLInput.Instance.SetSelectedGameObject(DisplayedLoadUIElements[0].Root, 5f);
				}
				// The list view ends here. The code below runs only while a save is picked.
				return;
			}
			if (!PLInput.Instance.ValidSelectedGameObject(Visuals.transform))
			{
				PLInput.Instance.SetSelectedGameObject(IsPrivateGame.gameObject, 5f);
			}
			// Preset highlighting is recomputed only when the settings string changes. Starting
			// curGSString at "" forces the first check.
			if (DataToLoad.GalaxyGenerationSettingsData != curGSString)
			{
				curGSString = DataToLoad.GalaxyGenerationSettingsData;
				string dataString = PLGlobal.Instance.Galaxy.DefaultGenSettings.CreateDataString();
				string dataString2 = PLGlobal.Instance.Galaxy.VeteranGenSettings.CreateDataString();
				// An exact string match picks Standard or Veteran. Any other string, including a
				// preset with locked values kept, highlights Custom.
				if (curGSString == dataString)
				{
					StandardGalaxyButton.colors = PLUICreateGameMenu.Instance.GalaxyBtn_Sel;
					VeteranGalaxyButton.colors = PLUICreateGameMenu.Instance.GalaxyBtn_Orig;
					CustomGalaxyButton.colors = PLUICreateGameMenu.Instance.GalaxyBtn_Orig;
				}
				else if (curGSString == dataString2)
				{
					VeteranGalaxyButton.colors = PLUICreateGameMenu.Instance.GalaxyBtn_Sel;
					StandardGalaxyButton.colors = PLUICreateGameMenu.Instance.GalaxyBtn_Orig;
					CustomGalaxyButton.colors = PLUICreateGameMenu.Instance.GalaxyBtn_Orig;
				}
				else
				{
					CustomGalaxyButton.colors = PLUICreateGameMenu.Instance.GalaxyBtn_Sel;
					StandardGalaxyButton.colors = PLUICreateGameMenu.Instance.GalaxyBtn_Orig;
					VeteranGalaxyButton.colors = PLUICreateGameMenu.Instance.GalaxyBtn_Orig;
				}
			}
			PLGlobal.SafeGameObjectSetActive(GameInfo, true);
			// The password drawer is shown only while the private toggle is on.
			PLGlobal.SafeGameObjectSetActive(PassDrawer, IsPrivateGame.isOn);
			getShipNameAndTypeFromData(DataToLoad, out var shipName, out var _);
			string text2 = "";
			text2 = text2 + "Ship: " + shipName;
			text2 = text2 + "\nSaved: " + DataToLoad.SavedDateTime.ToString();
			text2 = text2 + "\nCrew Level: " + DataToLoad.CrewLevel + " (" + DataToLoad.CrewXP + " XP)";
			text2 = text2 + "\nCrew Credits: " + DataToLoad.CrewCredits;
			text2 = text2 + "\nFuel Capsules: " + DataToLoad.PS_Fuel;
			text2 = text2 + "\nGalaxy Seed: " + DataToLoad.GalaxySeed;
			text2 = text2 + "\nIronman Mode: " + DataToLoad.IronmanMode;
			if (!DataToLoad.HasGalaxyInfo)
			{
				// Shown for saves whose HasGalaxyInfo is false. LoadFromFile also passes this flag
				// to the second read.
				text2 += "\nNOTE: Galaxy data will need to be recreated to add new content.";
			}
			// Uses the same version 41 threshold as the reset toggle default in LoadFromFile.
			if (DataToLoad.AIData != null && DataToLoad.AIData.Version < 41)
			{
				text2 += "\nNOTE: AI Data is outdated. We recommened you reset them to the current defaults.";
			}
			GameInfoLabel.text = text2;
		}
		else
		{
			// When the menu visuals are hidden, the detail panel is hidden too.
			PLGlobal.SafeGameObjectSetActive(GameInfo, false);
		}
	}
}
