/*
 * Lets a player change the running game's privacy, password and ship name from a menu built on
 * PLUIDynamicBasicMenu. Start records the current private flag and ship name, OnEnter lays out the
 * widgets, and Draw, called repeatedly, recolours the On/Off pair from m_IsPrivateRoom and hides
 * the password row while the game is public. Draw also does one-time setup of the input fields
 * once they exist. Apply sends the privacy change and, if the name changed, the new ship name to
 * the master client by RPC, then closes the menu. Back closes the menu without sending anything.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PLEditGameSettingsMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		MenuTitle = "Edit Game Settings";
		// Seeds the toggle from the live network state, so Draw shows the current setting before
		// the user clicks anything.
		this.m_IsPrivateRoom = PLNetworkManager.Instance.IsPrivateGame;
		// UpdateShipName compares the input against this value to decide whether a rename RPC is
		// needed; it is taken once here, not on each OnEnter.
		CachedShipName = PLEncounterManager.Instance.PlayerShip.ShipNameValue;
		this.borderMinHeight = 430f;
		this.borderMinWidth = 650f;
		this.borderWidth = 0.5f;
		this.borderHeight = 0.5f;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		// Starts from an empty command list before this menu's widgets are added.
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		// Vertical offset applied to every row; relative to it, the rows sit at y = 200, 100, 0,
		// -100 and -180.
		float num = 0f;
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(800f, 540f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		// The game-name row is added only while in a Photon room, since its text comes from the
		// room.
		if (PhotonNetwork.room != null)
		{
			PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(-200f, num + 200f), new Vector2(250f, 60f)), Color.white, PLLocalize.Localize("Game Name: ", false), 24, TextAnchor.MiddleLeft, false));
			PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(110f, num + 200f), new Vector2(350f, 60f)), Color.white, PhotonNetwork.room.name, 24, TextAnchor.MiddleRight, false));
		}
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(-200f, num + 100f), new Vector2(250f, 60f)), Color.white, PLLocalize.Localize("Ship Name: ", false), 24, TextAnchor.MiddleLeft, false));
		ShipNameInput = new DBM_InputField(new Rect(new Vector2(110f, num + 100f), new Vector2(350f, 60f)));
		PLUIDynamicBasicMenu.Instance.AddCommand(ShipNameInput);
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(-200f, num + 0f), new Vector2(250f, 60f)), Color.white, PLLocalize.Localize("Private Game: ", false), 24, TextAnchor.MiddleLeft, false));
		// The On and Off buttons only set m_IsPrivateRoom; nothing is sent until Apply, and Draw
		// shows which one is selected.
		this.PrivateGame_On = new DBM_Button(new Rect(new Vector2(60f, num + 0f), new Vector2(150f, 60f)), Color.white, PLLocalize.Localize("On", false), new ButtonClick(this.TurnOnPrivateGame), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.PrivateGame_On);
		this.PrivateGame_Off = new DBM_Button(new Rect(new Vector2(210f, num + 0f), new Vector2(150f, 60f)), Color.white, PLLocalize.Localize("Off", false), new ButtonClick(this.TurnOffPrivateGame), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.PrivateGame_Off);
		// Kept in fields so Draw can hide the password label and input while the game is not
		// private.
		this.passText = new DBM_Text(new Rect(new Vector2(-200f, num - 100f), new Vector2(150f, 60f)), Color.white, PLLocalize.Localize("Password: ", false), 24, TextAnchor.MiddleLeft, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.passText);
		this.PasswordInput = new DBM_InputField(new Rect(new Vector2(110f, num - 100f), new Vector2(350f, 60f)));
		PLUIDynamicBasicMenu.Instance.AddCommand(this.PasswordInput);
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(-200f, num - 180f), new Vector2(180f, 80f)), Color.white, PLLocalize.Localize("Back", false), new ButtonClick(this.Back), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(200f, num - 180f), new Vector2(180f, 80f)), Color.white, PLLocalize.Localize("Apply", false), new ButtonClick(this.Apply), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(0f, num - 180f), new Vector2(180f, 80f)), Color.white, PLLocalize.Localize("Galaxy Settings", false), new ButtonClick(this.OpenGenSettings), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	private void TurnOnPrivateGame()
	{
		this.m_IsPrivateRoom = true;
	}

	private void TurnOffPrivateGame()
	{
		this.m_IsPrivateRoom = false;
	}
	private void OpenGenSettings()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLViewGalaxySettingsMenu(PLGlobal.Instance.Galaxy.GenerationSettings));
	}

	private void Apply()
	{
		// A private game sends the typed password passed through PLGlobal.GetMd5Hash, and a public
		// one sends an empty string, so the same RPC covers both cases.
		if (this.m_IsPrivateRoom)
		{
			PLServer.Instance.photonView.RPC("EditGameSettings", PhotonTargets.MasterClient, new object[]
			{
				PLGlobal.GetMd5Hash(PasswordInput.Field.text)
			});
		}
		else
		{
			PLServer.Instance.photonView.RPC("EditGameSettings", PhotonTargets.MasterClient, new object[]
			{
				""
			});
		}
		// Runs after the settings RPC and before the menu closes, while ShipNameInput still holds
		// the typed text.
		UpdateShipName();
		MainMenu.CloseActiveMenu();
	}

	private void Back()
	{
		MainMenu.CloseActiveMenu();
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
		// The selected option gets the normal colour block and the other gets the muted one; the
		// null checks cover frames before the buttons' UI elements exist.
		if (m_IsPrivateRoom)
		{
			if (PrivateGame_On != null && PrivateGame_On.Button != null)
			{
				PrivateGame_On.Button.colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock;
			}
			if (PrivateGame_Off != null && PrivateGame_Off.Button != null)
			{
				PrivateGame_Off.Button.colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock_Muted;
			}
		}
		else
		{
			if (PrivateGame_On != null && PrivateGame_On.Button != null)
			{
				PrivateGame_On.Button.colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock_Muted;
			}
			if (PrivateGame_Off != null && PrivateGame_Off.Button != null)
			{
				PrivateGame_Off.Button.colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock;
			}
		}
		// Switches the field to masked entry once, on the first frame its Field exists;
		// setupPasswordField stops this from being redone each frame.
		if (PasswordInput != null && PasswordInput.Field != null && !setupPasswordField)
		{
			setupPasswordField = true;
			PasswordInput.Field.contentType = InputField.ContentType.Password;
		}
		// Fills the ship name field with the current name only once, because doing it every frame
		// would overwrite what the user types.
		if (ShipNameInput != null && ShipNameInput.Field != null && !setupShipNameField)
		{
			setupShipNameField = true;
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				ShipNameInput.Field.text = PLEncounterManager.Instance.PlayerShip.ShipNameValue;
			}
		}

		// Shows or hides the whole password row to match the toggle; for example, clicking Off
		// hides it on the next Draw.
		if (PasswordInput != null && PasswordInput.element != null)
		{
			PLGlobal.SafeGameObjectSetActive(PasswordInput.element.Root, m_IsPrivateRoom);
		}
		if (passText != null && passText.element != null)
		{
			PLGlobal.SafeGameObjectSetActive(passText.element.Root, m_IsPrivateRoom);
		}
	}

	/// <summary>
	/// Sends Captain_NameShip to the master client only when the field text differs from the name
	/// cached in Start, so an unchanged name produces no RPC; a null Field sends nothing.
	/// </summary>
	private void UpdateShipName()
    {
		if (ShipNameInput.Field != null)
		{
			if (CachedShipName != ShipNameInput.Field.text)
			{
				PLEncounterManager.Instance.PlayerShip.photonView.RPC("Captain_NameShip", PhotonTargets.MasterClient, new object[]
				{
					ShipNameInput.Field.text
				});
			}
		}
    }

	/// <summary>
	/// Ship name captured in Start and compared against the input on Apply.
	/// </summary>
	private string CachedShipName = "";
	private bool m_IsPrivateRoom;

	private bool m_ShowPassword;

	private DBM_InputField ShipNameInput;
	private DBM_Button PrivateGame_On;
	private DBM_Button PrivateGame_Off;
	private DBM_Text passText;
	private DBM_InputField PasswordInput;
	/// <summary>
	/// One-shot flags for the deferred field setup in Draw.
	/// </summary>
	private bool setupShipNameField;
	private bool setupPasswordField;
}
