/*
 * Runs the play menu's crew browser: every frame while visible it reads the server room list,
 * filters and sorts it, and keeps one reusable row per shown room. Rows are made from a prefab,
 * and their parts are found by child name. Their click handlers send public rooms straight to
 * ActuallyJoinRoom, and send private rooms through a password window that Update shows while a
 * pending row is set. Filter toggles are loaded from saved options in Enter and written back each
 * visible frame. ActuallyJoinRoom also serves joins by Steam server ID, which may switch region
 * and then retry the lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PLUIPlayMenu : PLUIMenu
{
	/// <summary>
	/// Set in Awake, so the static join helpers reach the last-awakened menu; these helpers use it
	/// to run their coroutine.
	/// </summary>
	public static PLUIPlayMenu Instance;

	public Transform JoinGameGrid;

	public RectTransform JoinGameScrollContent;

	public GameObject JoinGameElementPrefab;

	public GameObject PrivateGameWindow;

	public InputField PrivateGamePassword;

	public Text PrivateGameName;

	public UnityEngine.UI.Text MenuTopText;

	public UnityEngine.UI.Toggle ShowFullGamesToggle;

	public UnityEngine.UI.Toggle ShowPrivateGamesToggle;

	public UnityEngine.UI.Button[] SortModeButtons;

	public UnityEngine.GameObject OfflineModeMsgRoot;

	/// <summary>
	/// Rows currently on screen; Update removes and destroys any row not stamped during the current
	/// frame.
	/// </summary>
	private List<UIJoinGameElement> m_JoinGameElements = new List<UIJoinGameElement>();

	/// <summary>
	/// Row whose private room awaits a password; non-null keeps PrivateGameWindow active in Update.
	/// </summary>
	private UIJoinGameElement PrivateGameTryingToJoinElement;

	/// <summary>
	/// 0 sorts by name, 1 by ship type, 2 by player count; other values fall back to name order.
	/// </summary>
	private int SortMode;

	private void Awake()
	{
		PLUIPlayMenu.Instance = this;
	}

	public override void Enter()
	{
		base.Enter();
		// Accepts both "True" (bool.TrueString) and the lowercase "true" that Update writes, so
		// either saved spelling turns the toggle on.
		this.ShowFullGamesToggle.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("ShowFullGames") == bool.TrueString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("ShowFullGames") == "true");
		this.ShowPrivateGamesToggle.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("ShowPrivateGames") == bool.TrueString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("ShowPrivateGames") == "true");
	}

	public void ClearFilters()
	{
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ShowFullGames", "true");
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ShowPrivateGames", "true");
		this.ShowFullGamesToggle.isOn = true;
		this.ShowPrivateGamesToggle.isOn = true;
	}

	/// <summary>
	/// Depth-first search: each child's name is checked before its own subtree is searched, and the
	/// first match wins; returns null if nothing matches.
	/// </summary>
	private GameObject GetGOOfNameThatIsChildOfGameObject(string name, GameObject parent)
	{
		foreach (Transform child in parent.transform)
		{
			if (child.name == name)
			{
				return child.gameObject;
			}
			GameObject found = this.GetGOOfNameThatIsChildOfGameObject(name, child.gameObject);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public void StartSingleplayer()
	{
		// Leave any live online session before switching to offline mode, so the new game is
		// created locally.
		if (!PhotonNetwork.offlineMode && PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		}
		PhotonNetwork.offlineMode = true;
		PLMusic.PostEvent("play_sx_playermenu_click_major", this.gameObject);
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLCreateGameMenu(false));
	}

	public void StartCrew()
	{
		if (PhotonNetwork.offlineMode)
		{
			// Only reconnects when coming from offline mode; an existing online connection is kept
			// as is.
			PhotonNetwork.offlineMode = false;
			PLGlobal.ConnectToPhotonUsingSavedRegion();
		}
		PLMusic.PostEvent("play_sx_playermenu_click_major", this.gameObject);
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLCreateGameMenu(false));
	}

	public void OnClickJGE(UIJoinGameElement jge)
	{
		// Private rooms do not join here: storing the row opens the password window on the next
		// Update, with the password cleared and the room name shown.
		if (jge.Room.customProperties.ContainsKey("Private") && (bool)jge.Room.customProperties["Private"])
		{
			this.PrivateGameTryingToJoinElement = jge;
			this.PrivateGamePassword.text = "";
			this.PrivateGameName.text = PLReadableStringManager.Instance.GetFormattedResultFromInputString(jge.Room.name);
			return;
		}
		// Public joins reset the private flag and hash so values from an earlier private attempt
		// do not carry over.
		PLNetworkManager.Instance.IsPrivateGame = false;
		PLNetworkManager.Instance.PrivateGameHash = "";
		PLUIPlayMenu.ActuallyJoinRoom(jge.Room);
	}

	public void OnClickJGE_ViewGalaxy(UIJoinGameElement jge)
	{
		if (jge.Room.CustomProperties.ContainsKey("GenSettings"))
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLViewGalaxySettingsMenu(new PLGalaxy_GenerationSettings((string)jge.Room.CustomProperties["GenSettings"])));
		}
	}

	public void ClosePrivateWindow()
	{
		// Clearing the pending row is enough; Update then hides the window.
		this.PrivateGameTryingToJoinElement = null;
	}

	public void AttemptJoinPrivateGame()
	{
		if (this.PrivateGameTryingToJoinElement == null)
		{
			return;
		}
		PLNetworkManager.Instance.IsPrivateGame = true;
		// The password is lowercased before hashing, so passwords that differ only in letter case
		// give the same MD5 hash.
		PLNetworkManager.Instance.PrivateGameHash = PLGlobal.GetMd5Hash(this.PrivateGamePassword.text.ToLower());
		PLUIPlayMenu.ActuallyJoinRoom(this.PrivateGameTryingToJoinElement.Room);
		this.ClosePrivateWindow();
	}

	public void SetSortMode(int sortMode)
	{
		this.SortMode = sortMode;
	}

	public void GoOnline()
	{
		PhotonNetwork.offlineMode = false;
		PLGlobal.ConnectToPhotonUsingSavedRegion();
	}

	protected override void Update()
	{
		base.Update();
		// All work below is skipped while the menu is hidden, including saving the toggles.
		if (!this.Visuals.activeSelf)
		{
			return;
		}
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ShowFullGames", this.ShowFullGamesToggle.isOn ? "true" : "false");
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ShowPrivateGames", this.ShowPrivateGamesToggle.isOn ? "true" : "false");
		PLGlobal.SafeGameObjectSetActive(this.OfflineModeMsgRoot, PhotonNetwork.offlineMode);
		bool showFullGames = this.ShowFullGamesToggle.isOn;
		bool showPrivateGames = this.ShowPrivateGamesToggle.isOn;
		List<RoomInfo> rooms = new List<RoomInfo>();
		RoomInfo[] roomList = PhotonNetwork.GetRoomList();
		string regionName;
		switch (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PhotonRegion"))
		{
		case "eu":
			regionName = PLLocalize.Localize("Europe", false);
			break;
		case "au":
			regionName = PLLocalize.Localize("Australia", false);
			break;
		case "asia":
			regionName = PLLocalize.Localize("Asia (Singapore)", false);
			break;
		case "us":
			regionName = PLLocalize.Localize("United States", false);
			break;
		case "jp":
			regionName = PLLocalize.Localize("Japan", false);
			break;
		default:
			regionName = PLLocalize.Localize("N/A", false);
			break;
		}
		// The count uses the unfiltered list, so it includes rooms hidden by the filters.
		this.MenuTopText.text = PLLocalize.Localize("Found ", false) + roomList.Length.ToString() + PLLocalize.Localize(" crews - ", false) + regionName;
		foreach (RoomInfo roomInfo in roomList)
		{
			if (roomInfo != null)
			{
				int maxPlayers = roomInfo.MaxPlayers;
				// A room without the player-count property is treated as full. With MaxPlayers 5
				// it gets count 5, so 5 < 5 fails and it only shows when full games are shown.
				int currentPlayers = maxPlayers;
				bool isPrivate = false;
				if (roomInfo.CustomProperties.ContainsKey("CurrentPlayersPlusBots"))
				{
					currentPlayers = (int)roomInfo.CustomProperties["CurrentPlayersPlusBots"];
				}
				if (roomInfo.CustomProperties.ContainsKey("Private"))
				{
					isPrivate = (bool)roomInfo.CustomProperties["Private"];
				}
				if ((showFullGames || currentPlayers < maxPlayers) && (showPrivateGames || !isPrivate))
				{
					rooms.Add(roomInfo);
				}
			}
		}
		PLGlobal.SafeGameObjectSetActive(this.PrivateGameWindow, this.PrivateGameTryingToJoinElement != null);
		// Highlights the active sort button among the first three; SortModeButtons must hold at
		// least three entries.
		for (int i = 0; i < 3; i++)
		{
			if (this.SortMode == i)
			{
				this.SortModeButtons[i].colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock;
			}
			else
			{
				this.SortModeButtons[i].colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock_Muted;
			}
		}
		switch (this.SortMode)
		{
		case 1:
			rooms.Sort(delegate(RoomInfo p1, RoomInfo p2)
			{
				// Falls back to name order unless both rooms carry the property.
				if (p1.customProperties.ContainsKey("Ship_Type") && p2.customProperties.ContainsKey("Ship_Type"))
				{
					return p1.customProperties["Ship_Type"].ToString().CompareTo(p2.customProperties["Ship_Type"].ToString());
				}
				return p1.name.CompareTo(p2.name);
			});
			break;
		case 2:
			rooms.Sort(delegate(RoomInfo p1, RoomInfo p2)
			{
				if (p1.customProperties.ContainsKey("CurrentPlayersPlusBots") && p2.customProperties.ContainsKey("CurrentPlayersPlusBots"))
				{
					return p1.customProperties["CurrentPlayersPlusBots"].ToString().CompareTo(p2.customProperties["CurrentPlayersPlusBots"].ToString());
				}
				return p1.name.CompareTo(p2.name);
			});
			break;
		default:
			rooms.Sort((RoomInfo p1, RoomInfo p2) => p1.name.CompareTo(p2.name));
			break;
		}
		float yPos = 0f;
		foreach (RoomInfo room in rooms)
		{
			// Reuses a row whose Room == this room; otherwise builds a new row from the prefab.
			UIJoinGameElement jge = this.GetJoinGameElementFromRoomInfo(room);
			if (jge == null)
			{
				jge = new UIJoinGameElement();
				jge.Room = room;
				GameObject elementObject = UnityEngine.Object.Instantiate<GameObject>(this.JoinGameElementPrefab, this.JoinGameGrid);
				jge.Root = elementObject;
				jge.RootTransform = jge.Root.GetComponent<RectTransform>();
				jge.RootTransform.anchoredPosition3D = Vector3.zero;
				// The row object is deactivated and then reactivated right after it is created.
				elementObject.SetActive(false);
				elementObject.SetActive(true);
				jge.GameName = this.GetGOOfNameThatIsChildOfGameObject("GameName", elementObject).GetComponent<UnityEngine.UI.Text>();
				jge.ShipType = this.GetGOOfNameThatIsChildOfGameObject("ShipType", elementObject).GetComponent<UnityEngine.UI.Text>();
				jge.Players = this.GetGOOfNameThatIsChildOfGameObject("Players", elementObject).GetComponent<UnityEngine.UI.Text>();
				jge.LockedIcon = this.GetGOOfNameThatIsChildOfGameObject("LockedIcon", elementObject).GetComponent<Image>();
				jge.SteamIcon = this.GetGOOfNameThatIsChildOfGameObject("SteamIcon", elementObject).GetComponent<Image>();
				jge.EnemyCount = this.GetGOOfNameThatIsChildOfGameObject("EnemyCount", elementObject);
				// "Text" is searched under EnemyCount, not the whole row, because several parts
				// have a child named "Text"; the same holds for the two lookups below.
				jge.EnemyCountText = this.GetGOOfNameThatIsChildOfGameObject("Text", jge.EnemyCount).GetComponent<UnityEngine.UI.Text>();
				jge.FriendsCount = this.GetGOOfNameThatIsChildOfGameObject("FriendCount", elementObject);
				jge.FriendsCountText = this.GetGOOfNameThatIsChildOfGameObject("Text", jge.FriendsCount).GetComponent<UnityEngine.UI.Text>();
				jge.ViewGalaxySettings = this.GetGOOfNameThatIsChildOfGameObject("ViewGalaxySettings", elementObject).GetComponent<UnityEngine.UI.Button>();
				jge.GalaxySettingsLabel = this.GetGOOfNameThatIsChildOfGameObject("Text", jge.ViewGalaxySettings.gameObject).GetComponent<UnityEngine.UI.Text>();
				jge.Button = elementObject.GetComponent<UnityEngine.UI.Button>();
				// The closures capture this row, so clicks act on its Room as last stored.
				jge.Button.onClick.AddListener(delegate()
				{
					this.OnClickJGE(jge);
				});
				jge.ViewGalaxySettings.onClick.AddListener(delegate()
				{
					this.OnClickJGE_ViewGalaxy(jge);
				});
				this.m_JoinGameElements.Add(jge);
			}
			// Stamps the row as shown this frame; the cleanup after the loop keeps only stamped
			// rows.
			jge.LastProcessedFrame = Time.frameCount;
			string shipTypeName = "N/A";
			if (room.customProperties.ContainsKey("Ship_Type"))
			{
				string shipTypeString = (string)room.customProperties["Ship_Type"];
				if (shipTypeString != "N/A")
				{
					try
					{
						// The stored string is parsed as an EShipType name. A parse failure is
						// swallowed by the catch, and enum values not listed below keep "N/A".
						EShipType shipType = (EShipType)Enum.Parse(typeof(EShipType), shipTypeString);
						switch (shipType)
						{
						case EShipType.E_INTREPID:
							shipTypeName = "Intrepid";
							break;
						case EShipType.E_INTREPID_SC:
							shipTypeName = "Intrepid SC";
							break;
						case EShipType.E_ROLAND:
							shipTypeName = "Roland";
							break;
						case EShipType.E_DESTROYER:
							shipTypeName = "W.D. Destroyer";
							break;
						case EShipType.E_ANNIHILATOR:
							shipTypeName = "W.D. Annihilator";
							break;
						case EShipType.E_CARRIER:
							shipTypeName = "Carrier";
							break;
						case EShipType.E_WDCRUISER:
							shipTypeName = "W.D. Cruiser";
							break;
						case EShipType.E_STARGAZER:
							shipTypeName = "Stargazer";
							break;
						case EShipType.E_OUTRIDER:
							shipTypeName = "Outrider";
							break;
						case EShipType.E_ALCHEMIST:
							shipTypeName = "Alchemist";
							break;
						case EShipType.E_FLUFFY_DELIVERY:
							shipTypeName = "Fluffy One";
							break;
						case EShipType.E_FLUFFY_TWO:
							shipTypeName = "Fluffy Two";
							break;
						case EShipType.E_ABYSS_PLAYERSHIP:
							shipTypeName = "URV-500";
							break;
						case EShipType.E_CIVILIAN_STARTING_SHIP:
							shipTypeName = "SunCircler Nomad 5";
							break;
						case EShipType.OLDWARS_HUMAN:
							shipTypeName = "Interceptor";
							break;
						case EShipType.OLDWARS_SYLVASSI:
							shipTypeName = "Sylvassi Swordship";
							break;
						case EShipType.E_POLYTECH_SHIP:
							shipTypeName = "Paladin";
							break;
						}
					}
					catch
					{
					}
				}
			}
			jge.GameName.text = PLReadableStringManager.Instance.GetFormattedResultFromInputString(room.Name);
			jge.ShipType.text = PLLocalize.Localize(shipTypeName, false);
			if (room.CustomProperties.ContainsKey("CurrentPlayersPlusBots"))
			{
				int playerCount = (int)room.CustomProperties["CurrentPlayersPlusBots"];
				jge.Players.text = playerCount.ToString() + " / " + room.MaxPlayers.ToString();
			}
			else
			{
				// Without a player count the row shows "- / max", for example "- / 5".
				jge.Players.text = "- / " + room.MaxPlayers.ToString();
			}
			if (room.CustomProperties.ContainsKey("Private") && (bool)room.CustomProperties["Private"])
			{
				jge.LockedIcon.enabled = true;
			}
			else
			{
				jge.LockedIcon.enabled = false;
			}
			jge.SteamIcon.enabled = room.CustomProperties.ContainsKey("SteamServerID");
			if (room.CustomProperties.ContainsKey("GenSettings"))
			{
				string genSettings = (string)room.CustomProperties["GenSettings"];
				if (!string.IsNullOrEmpty(genSettings))
				{
					// The label is only worked out while the button is hidden or the label is
					// empty. This spares building two settings strings every frame once the label
					// is set.
					if (!jge.ViewGalaxySettings.gameObject.activeSelf || string.IsNullOrEmpty(jge.GalaxySettingsLabel.text))
					{
						string defaultSettings = PLGlobal.Instance.Galaxy.DefaultGenSettings.CreateDataString();
						string veteranSettings = PLGlobal.Instance.Galaxy.VeteranGenSettings.CreateDataString();
						// Exact match with the default settings string gives "Standard", with the
						// veteran one "Expert", and anything else "Custom".
						if (genSettings == defaultSettings)
						{
							jge.GalaxySettingsLabel.text = PLLocalize.Localize("Standard", false);
						}
						else if (genSettings == veteranSettings)
						{
							jge.GalaxySettingsLabel.text = PLLocalize.Localize("Expert", false);
						}
						else
						{
							jge.GalaxySettingsLabel.text = PLLocalize.Localize("Custom", false);
						}
					}
					jge.ViewGalaxySettings.gameObject.SetActive(true);
				}
				else
				{
					jge.ViewGalaxySettings.gameObject.SetActive(false);
				}
			}
			else
			{
				jge.ViewGalaxySettings.gameObject.SetActive(false);
			}
			if (SteamManager.Initialized && room.customProperties.ContainsKey("PlayerSteamIDs"))
			{
				// Throttled to once per second per row. The initial -100 makes the first check
				// pass at once, since Time.time + 100 > 1.
				if (Time.time - jge.LastFriendAndEnemyUpdateTime > 1f)
				{
					jge.LastFriendAndEnemyUpdateTime = Time.time;
					int friendCount = 0;
					int enemyCount = 0;
					string[] steamIDs = ((string)room.customProperties["PlayerSteamIDs"]).Split(new char[]
					{
						','
					});
					for (int i = 0; i < steamIDs.Length; i++)
					{
						string steamIDString = steamIDs[i];
						// Empty entries, such as the one left by a trailing comma, are skipped,
						// and so are entries that fail ulong parsing.
						if (!(steamIDString == ""))
						{
							ulong steamID;
							if (ulong.TryParse(steamIDString, out steamID))
							{
								Steamworks.EFriendRelationship friendRelationship = Steamworks.SteamFriends.GetFriendRelationship(new Steamworks.CSteamID(steamID));
								// Ignored players, or IDs blocked in the past, count as enemies
								// before the friend check, so an ignored friend counts only as an
								// enemy.
								if (friendRelationship == Steamworks.EFriendRelationship.k_EFriendRelationshipIgnored || friendRelationship == Steamworks.EFriendRelationship.k_EFriendRelationshipIgnoredFriend || PLXMLOptionsIO.Instance.CurrentOptions.IsSteamIDBlockedInPast(steamID))
								{
									enemyCount++;
								}
								else if (friendRelationship == Steamworks.EFriendRelationship.k_EFriendRelationshipFriend)
								{
									friendCount++;
								}
							}
						}
					}
					PLGlobal.SafeGameObjectSetActive(jge.FriendsCount, friendCount > 0);
					if (jge.FriendsCount.activeSelf)
					{
						jge.FriendsCountText.text = friendCount.ToString();
					}
					PLGlobal.SafeGameObjectSetActive(jge.EnemyCount, enemyCount > 0);
					if (jge.EnemyCount.activeSelf)
					{
						jge.EnemyCountText.text = enemyCount.ToString();
					}
				}
			}
			else
			{
				// Without Steam or the ID list, both indicators are hidden.
				PLGlobal.SafeGameObjectSetActive(jge.FriendsCount, false);
				PLGlobal.SafeGameObjectSetActive(jge.EnemyCount, false);
			}
			// Rows stack downward 47 units apart at x -400; the third row sits at y -94.
			jge.RootTransform.anchoredPosition3D = new Vector3(-400f, yPos, 0f);
			yPos -= 47f;
		}
		// Content height is 55 per row plus 50; 4 rows give 270.
		this.JoinGameScrollContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)this.m_JoinGameElements.Count * 55f + 50f);
		foreach (UIJoinGameElement element in this.m_JoinGameElements)
		{
			if (Time.frameCount - element.LastProcessedFrame > 0)
			{
				UnityEngine.Object.Destroy(element.Root);
			}
		}
		// Removes the rows just destroyed, using the same frame test, so the list and the scene
		// stay in step.
		this.m_JoinGameElements.RemoveAll((UIJoinGameElement item) => Time.frameCount - item.LastProcessedFrame > 0);
	}

	private UIJoinGameElement GetJoinGameElementFromRoomInfo(RoomInfo roomInfo)
	{
		foreach (UIJoinGameElement element in this.m_JoinGameElements)
		{
			if (element.Room == roomInfo)
			{
				return element;
			}
		}
		return null;
	}

	/// <summary>
	/// Runs on the menu Instance because the lookup has to wait across frames.
	/// </summary>
	public static void ActuallyJoinRoomWithSteamServerIDOf(uint SteamServerID, CloudRegionCode region)
	{
		PLUIPlayMenu.Instance.StartCoroutine(PLUIPlayMenu.Instance.Timed_ActuallyJoinRoomWithSteamServerIDOf(SteamServerID, region));
	}

	private IEnumerator Timed_ActuallyJoinRoomWithSteamServerIDOf(uint SteamServerID, CloudRegionCode region)
	{
		// On a region mismatch the new region is saved and reconnected first. The extra second
		// gives the room list time to fill before searching.
		if (region != PLRegionSelect.GetRegionCode(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PhotonRegion")))
		{
			PLNetworkManager.Instance.LastRequestedRegionChangeTime = Time.time;
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PhotonRegion", region.ToString());
			yield return PLGlobal.Instance.Controlled_ConnectToPhotonUsingSavedRegion();
			yield return new WaitForSeconds(1f);
		}
		// Up to five lookups one second apart, stopping early if play ends or the room is found;
		// if none matches, nothing further happens.
		for (int loops = 0; Application.isPlaying && loops < 5; loops++)
		{
			RoomInfo[] roomList = PhotonNetwork.GetRoomList();
			RoomInfo foundRoom = null;
			foreach (RoomInfo candidate in roomList)
			{
				// The ID property is unboxed as long and then narrowed to uint for comparison.
				if (candidate.customProperties.ContainsKey("SteamServerID") && (uint)((long)candidate.customProperties["SteamServerID"]) == SteamServerID)
				{
					foundRoom = candidate;
					break;
				}
			}
			if (foundRoom != null)
			{
				PLUIPlayMenu.ActuallyJoinRoom(foundRoom);
				break;
			}
			yield return new WaitForSeconds(1f);
		}
	}

	public static void ActuallyJoinRoom(RoomInfo room)
	{
		// Rooms without the player-count property are refused with only a log line.
		if (!room.CustomProperties.ContainsKey("CurrentPlayersPlusBots"))
		{
			Debug.Log("ActuallyJoinRoom: !(room.customProperties.ContainsKey(\"CurrentPlayersPlusBots\")");
			return;
		}
		int currentPlayers = (int)room.CustomProperties["CurrentPlayersPlusBots"];
		int maxPlayers = room.MaxPlayers;
		// Full rooms are refused before any Steam or network work; for example, 5 of 5 players
		// sets the timed error message.
		if (currentPlayers >= maxPlayers)
		{
			Debug.Log("ActuallyJoinRoom: Couldn't join crew! It is full! (" + currentPlayers.ToString() + "/" + maxPlayers.ToString() + " players in-game)");
			PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Couldn't join crew! It is full!", false);
			return;
		}
		if (room.CustomProperties.ContainsKey("SteamServerID"))
		{
			if (!SteamManager.Initialized)
			{
				PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLErrorMessageMenu(PLLocalize.Localize("Failed to join crew! Can't join Secured game when not logged in to Steam!", false)));
				return;
			}
			uint steamServerID = (uint)((long)room.CustomProperties["SteamServerID"]);
			// For rooms with a Steam server ID, the auth session for that server is cleared before
			// a new ticket is set.
			PLNetworkManager.Instance.ClearSteamAuthSession(steamServerID);
			PLNetworkManager.Instance.SetSteamAuthTicket(steamServerID);
		}
		PLNetworkManager.Instance.JoinRoom(room);
		// After the join request, the network manager's wait coroutine is started by name and the
		// loader is flagged as waiting on the network.
		PLNetworkManager.Instance.StartCoroutine("ServerWaitForNetwork");
		PLLoader.Instance.IsWaitingOnNetwork = true;
	}

	/// <summary>
	/// Per-row state: the UI parts found in the prefab instance, the room it shows, and timing used
	/// for cleanup and throttling.
	/// </summary>
	public class UIJoinGameElement
	{
		public GameObject Root;

		public RectTransform RootTransform;

		public UnityEngine.UI.Button Button;

		public UnityEngine.UI.Text GameName;

		public UnityEngine.UI.Text Players;

		public UnityEngine.UI.Text ShipType;

		public RoomInfo Room;

		public UnityEngine.UI.Image LockedIcon;

		public UnityEngine.UI.Button ViewGalaxySettings;

		public UnityEngine.UI.Text GalaxySettingsLabel;

		public UnityEngine.UI.Image SteamIcon;

		public GameObject FriendsCount;

		public UnityEngine.UI.Text FriendsCountText;

		public GameObject EnemyCount;

		public UnityEngine.UI.Text EnemyCountText;

		/// <summary>
		/// Frame number of the last Update that showed this row; a row left unstamped for a frame
		/// is destroyed.
		/// </summary>
		public int LastProcessedFrame;

		/// <summary>
		/// Starts at -100 so the first friend/enemy scan runs on the first frame.
		/// </summary>
		public float LastFriendAndEnemyUpdateTime = -100f;
	}
}
