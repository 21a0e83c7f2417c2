/*
 * Lets the player host a new networked game from a saved game. It shows editable game and ship
 * names, a private toggle with a password, and a read-only summary of the save. The constructor
 * keeps the summary data passed in and loads the full save from its file into a second object.
 * When Continue passes its checks, it stores the names in the options, creates a Photon room whose
 * properties describe the ship, and gives the full save to the network manager. Otherwise it opens
 * a reconnect menu or an error menu saying the name is in use.
 */
using UnityEngine;

public class PLCreateGameFromFileMenu : PLMenu
{
	/// <summary>
	/// Only an MD5 hash of the lowercased password is passed on, so passwords that differ only in
	/// letter case give the same hash.
	/// </summary>
	private string m_Password = "";

	/// <summary>
	/// Summary data passed in. Its GameName and PS_ShipName are edited in place by the text fields,
	/// and those edited names are the ones used to create the room.
	/// </summary>
	private SaveGameData MyData;

	/// <summary>
	/// The full save, which is given to the network manager when the room is created.
	/// </summary>
	private SaveGameData MyFullData;

	private bool m_IsPrivateRoom;

	private bool m_IsOfflineRoom;

	private bool m_IsSecuredGame;

	/// <summary>
	/// Time of the last accepted Continue click, used to throttle repeated room creation.
	/// </summary>
	private float LastStartGameTime;

	public PLCreateGameFromFileMenu(SaveGameData inData)
	{
		MyData = inData;
		MyFullData = new SaveGameData();
		// The summary's HasGalaxyInfo flag is passed through to the load.
		PLSaveGameIO.Instance.LoadFromFile(inData.FileName, ref MyFullData, MyData.HasGalaxyInfo);
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		MenuTitle = "Start Crew";
	}

	public override void Draw(bool inputEnabled = true)
	{
		base.Draw(inputEnabled);
		DrawPage();
	}

	private void DrawPage()
	{
		MenuTitle = "Start Crew From Save";
		// Layout cursor. Each input row adds 50 and each info row adds 30, and fields are drawn
		// 17.5 pixels above the label line so they line up with it.
		float num = BorderRect.y + borderMargin + 150f;
		GUI.Label(new Rect(BorderRect.x + borderMargin, num, 350f, 35f), "Game Name", PLGlobal.Instance.guiStyleCreateGameOptionName);
		MyData.GameName = GUI.TextField(new Rect(BorderRect.x + borderMargin + 200f, num - 17.5f, 350f, 35f), MyData.GameName, 25, PLGlobal.Instance.guiStyleMenuTextField);
		num += 50f;
		GUI.Label(new Rect(BorderRect.x + borderMargin, num, 350f, 35f), "Enter Ship Name", PLGlobal.Instance.guiStyleCreateGameOptionName);
		MyData.PS_ShipName = GUI.TextField(new Rect(BorderRect.x + borderMargin + 200f, num - 17.5f, 350f, 35f), MyData.PS_ShipName, 25, PLGlobal.Instance.guiStyleMenuTextField);
		num += 50f;
		// Both branches draw the same toggle; only the style differs, so its look follows the
		// current state.
		if (m_IsPrivateRoom)
		{
			m_IsPrivateRoom = GUI.Toggle(new Rect(BorderRect.x + borderMargin + 200f, num - 17.5f, 35f, 35f), m_IsPrivateRoom, "", PLGlobal.Instance.guiStyleMenuToggleActive);
		}
		else
		{
			m_IsPrivateRoom = GUI.Toggle(new Rect(BorderRect.x + borderMargin + 200f, num - 17.5f, 35f, 35f), m_IsPrivateRoom, "", PLGlobal.Instance.guiStyleMenuToggle);
		}
		GUI.Label(new Rect(BorderRect.x + borderMargin, num, 200f, 35f), "Private Crew", PLGlobal.Instance.guiStyleCreateGameOptionName);
		num += 50f;
		if (m_IsPrivateRoom)
		{
			GUI.Label(new Rect(BorderRect.x + borderMargin, num, 200f, 35f), "Password", PLGlobal.Instance.guiStyleCreateGameOptionName);
			// This row, with its extra 40 pixels, appears only while the room is private. The
			// typed value is kept if the toggle is turned off.
			m_Password = GUI.PasswordField(new Rect(BorderRect.x + borderMargin + 200f, num - 17.5f, 350f, 35f), m_Password, '*', PLGlobal.Instance.guiStyleMenuTextField);
			num += 40f;
		}
		num += 20f;
		GUI.Label(new Rect(BorderRect.x + borderMargin, num, 200f, 35f), "--- GAME INFO ---", PLGlobal.Instance.guiStyleCreateGameOptionName);
		num += 30f;
		GUI.Label(new Rect(BorderRect.x + borderMargin, num, 200f, 35f), "Saved: " + MyData.SavedDateTime.ToString(), PLGlobal.Instance.guiStyleCreateGameOptionName);
		num += 30f;
		GUI.Label(new Rect(BorderRect.x + borderMargin, num, 200f, 35f), "Crew Level: " + MyData.CrewLevel.ToString() + " (" + MyData.CrewXP.ToString() + " XP)", PLGlobal.Instance.guiStyleCreateGameOptionName);
		num += 30f;
		GUI.Label(new Rect(BorderRect.x + borderMargin, num, 200f, 35f), "Crew Credits: " + MyData.CrewCredits.ToString(), PLGlobal.Instance.guiStyleCreateGameOptionName);
		num += 30f;
		GUI.Label(new Rect(BorderRect.x + borderMargin, num, 200f, 35f), "Fuel Capsules: " + MyData.PS_Fuel.ToString(), PLGlobal.Instance.guiStyleCreateGameOptionName);
		num += 30f;
		GUI.Label(new Rect(BorderRect.x + borderMargin, num, 200f, 35f), "Galaxy Seed: " + MyData.GalaxySeed.ToString(), PLGlobal.Instance.guiStyleCreateGameOptionName);
		num += 30f;
		string text = "";
		// The stored ship type is read through GetDecrypted and cast to EShipType. Each listed
		// type gets a display name and the number sent as Ship_Type; an unlisted type leaves an
		// empty name and 0.
		EShipType key = (EShipType)MyData.PS_ShipType.GetDecrypted();
		int inValue = 0;
		switch (key)
		{
		case EShipType.E_INTREPID:
			text = "Intrepid";
			inValue = 0;
			break;
		case EShipType.E_WDCRUISER:
			text = "W.D. Cruiser";
			inValue = 1;
			break;
		case EShipType.E_STARGAZER:
			text = "Stargazer";
			inValue = 2;
			break;
		case EShipType.E_INTREPID_SC:
			text = "Intrepid SC";
			inValue = 3;
			break;
		case EShipType.E_ROLAND:
			text = "Roland";
			inValue = 4;
			break;
		case EShipType.E_DESTROYER:
			text = "W.D. Destroyer";
			inValue = 5;
			break;
		case EShipType.E_CARRIER:
			text = "Carrier";
			inValue = 6;
			break;
		case EShipType.E_OUTRIDER:
			text = "Outrider";
			inValue = 7;
			break;
		}
		GUI.Label(new Rect(BorderRect.x + borderMargin, num, 200f, 35f), "Ship: " + text, PLGlobal.Instance.guiStyleCreateGameOptionName);
		num += 30f;
		GUI.Label(new Rect(BorderRect.x + borderMargin, num, 200f, 35f), "Ironman Mode: " + MyData.IronmanMode.ToString(), PLGlobal.Instance.guiStyleCreateGameOptionName);
		// Saves without galaxy info get an extra warning row.
		if (!MyData.HasGalaxyInfo)
		{
			num += 30f;
			GUI.Label(new Rect(BorderRect.x + borderMargin, num, 200f, 35f), "NOTE: Galaxy data will need to be recreated to add new content.", PLGlobal.Instance.guiStyleCreateGameOptionName);
		}
		num += 40f;
		// Continue proceeds only when it is clicked with input enabled and more than one second
		// has passed since the last accepted click.
		if (!GUI.Button(new Rect(BorderRect.xMax - 180f - borderMargin, BorderRect.yMax - 90f - borderMargin, 150f, 70f), "Continue", PLGlobal.Instance.guiStyleEngageMenuButton) || !m_InputEnabled || !(Time.time - LastStartGameTime > 0.2f) || !(Time.time - LastStartGameTime > 1f))
		{
			return;
		}

		LastStartGameTime = Time.time;
		// Without a ready Photon connection, a reconnect menu is pushed instead.
		if (!PhotonNetwork.connectedAndReady)
		{
			MainMenu.AddActiveMenu(new PLPhotonReconnectMenu());
		}
		else if (!PLGlobal.CheckIfRoomExists(MyData.GameName) && MyData.GameName != "" && MyData.PS_ShipName != "")
		{
			// Reached only when no room has this name and both names are non-empty. The names are
			// remembered in the options before the room is created.
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("LastCreatedShipName", MyData.PS_ShipName);
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("LastCreatedGameName", MyData.GameName);
			// Room properties: the ship name, the ship type number as a string, a player-plus-bot
			// count starting at 1, and the private flag.
			ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
			hashtable.Add("Ship_Name", MyData.PS_ShipName);
			hashtable.Add("Ship_Type", inValue.ToString());
			hashtable.Add("CurrentPlayersPlusBots", 1);
			hashtable.Add("Private", m_IsPrivateRoom);
			PLNetworkManager.Instance.IsPrivateGame = m_IsPrivateRoom;
			PLNetworkManager.Instance.PrivateGameHash = PLGlobal.GetMd5Hash(m_Password.ToLower());
			// These keys are the custom properties the lobby exposes for listed rooms.
			string[] customRoomPropertiesForLobby = new string[5] { "Ship_Name", "Private", "Ship_Type", "CurrentPlayersPlusBots", "GenSettings" };
			RoomOptions roomOptions = new RoomOptions();
			roomOptions.isOpen = true;
			roomOptions.isVisible = true;
			// Rooms are open and visible, with a cap of 5 players.
			roomOptions.maxPlayers = 5;
			roomOptions.customRoomPropertiesForLobby = customRoomPropertiesForLobby;
			roomOptions.customRoomProperties = hashtable;
			PhotonNetwork.CreateRoom(MyData.GameName, roomOptions, new TypedLobby());
			// After the create request, the network manager's wait coroutine starts, the manager
			// receives the full save, and the loader is told to wait on the network.
			PLNetworkManager.Instance.StartCoroutine("ServerWaitForNetwork");
			PLNetworkManager.Instance.OnServerCreatedRoomFromSaveInfo(MyFullData);
			PLLoader.Instance.IsWaitingOnNetwork = true;
		}
		else
		{
			// Reached when a room with this name exists or either name is empty.
			MainMenu.AddActiveMenu(new PLErrorMessageMenu(PLLocalize.Localize("The game name ") + "<color=blue>" + MyData.GameName + "</color> " + PLLocalize.Localize("is currently in use!")));
		}
	}
}
