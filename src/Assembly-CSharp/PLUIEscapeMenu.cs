/*
 * Runs the in-game escape menu. Each frame while it is visible, it keeps a selection inside the
 * panel, shows or hides buttons, and relabels the settings, save and load buttons from host
 * status, warp state, academy presence and the player's class. Its click handlers open the
 * matching submenu through the main menu's AddActiveMenu. Save and load check host, CPEI, ship and
 * warp again on click instead of relying on the label. Disconnect and quit leave through the
 * network manager and Photon.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLUIEscapeMenu : PLUIMenu
{
	private void Awake()
	{
		PLUIEscapeMenu.Instance = this;
	}

	public override void Enter()
	{
		base.Enter();
		PLUIMainMenu.Instance.SetupPositionVR();
	}

	protected override void Update()
	{
		base.Update();
		if (this.Visuals.activeSelf)
		{
			if (!PLInput.Instance.ValidSelectedGameObject(this.Visuals.transform))
			{
				PLInput.Instance.SetSelectedGameObject(this.DefaultSelectedGO, 5f);
			}
			// The components button needs a player ship. Appearance editing needs a local pawn
			// with a custom pawn, a local player with custom pawn data, and no academy.
			PLGlobal.SafeGameObjectSetActive(this.ShipComponentsBtn.gameObject, PLEncounterManager.Instance.PlayerShip != null);
			PLGlobal.SafeGameObjectSetActive(this.CustomizeAppearanceBtn.gameObject, PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.CustomPawn != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetCurrentCustomPawnData() != null && PLAcademy.Instance == null);
			// Class ID 0 outside the academy gets the edit label; everyone else gets the view
			// label.
			if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 && PLAcademy.Instance == null)
			{
				this.EditGameSettingsBtn.text = PLLocalize.Localize("Edit Game Settings", false);
			}
			else
			{
				this.EditGameSettingsBtn.text = PLLocalize.Localize("View Galaxy Settings", false);
			}
			// Not being host or having no CPEI is checked first, then warp, academy and a missing
			// ship. The first case that applies names the reason, so a host in warp sees "Can't
			// Save (In Warp)".
			if (PhotonNetwork.isMasterClient && PLEncounterManager.Instance.GetCPEI() != null)
			{
				if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp)
				{
					this.SaveBtnText.text = PLLocalize.Localize("Can't Save (In Warp)", false);
				}
				else if (PLAcademy.Instance != null)
				{
					this.SaveBtnText.text = PLLocalize.Localize("Can't Save (In Academy)", false);
				}
				else if (PLEncounterManager.Instance.PlayerShip == null)
				{
					this.SaveBtnText.text = PLLocalize.Localize("Can't Save (No Playership)", false);
				}
				else
				{
					this.SaveBtnText.text = PLLocalize.Localize("Save Game", false);
				}
			}
			else
			{
				this.SaveBtnText.text = PLLocalize.Localize("Can't Save (Not Host)", false);
			}
			// Load has no academy or missing-ship case. These returns only end Update, since this
			// is its last step.
			if (PhotonNetwork.isMasterClient && PLEncounterManager.Instance.GetCPEI() != null)
			{
				if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp)
				{
					this.LoadBtnText.text = PLLocalize.Localize("Can't Load (In Warp)", false);
					return;
				}
				this.LoadBtnText.text = PLLocalize.Localize("Load Game", false);
				return;
			}
			this.LoadBtnText.text = PLLocalize.Localize("Can't Load (Not Host)", false);
		}
	}

	/// <summary>
	/// Opens the tab menu on tab 1 in expanded component view, then closes this menu.
	/// </summary>
	public void OnClick_ShipComponents()
	{
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		PLTabMenu.Instance.TabMenuActive = true;
		PLTabMenu.Instance.CurrentTabIndex = 1;
		PLTabMenu.Instance.ExpandedComponentView = true;
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	}

	public void OnClick_CustomAppearance()
	{
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		PLCustomPawnMenu plcustomPawnMenu = new PLCustomPawnMenu(PLNetworkManager.Instance.LocalPlayer);
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(plcustomPawnMenu);
	}

	/// <summary>
	/// Class ID 0 gets the editable settings menu; anyone else gets a read-only view of the current
	/// galaxy's generation settings.
	/// </summary>
	public void OnClick_EditGameSettings()
	{
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLEditGameSettingsMenu());
			return;
		}
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLViewGalaxySettingsMenu(PLGlobal.Instance.Galaxy.GenerationSettings));
	}

	public void OnClick_Stats()
	{
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLUIGameStatisticsMenu());
	}

	public void OnClick_VideoSettings()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLVideoSettingsMenu());
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
	}

	public void OnClick_AudioSettings()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLAudioSettingsMenu());
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
	}

	public void OnClick_GameSettings()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLGameSettingsMenu());
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
	}

	public void OnClick_ViewManual()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLManualMenu());
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
	}

	public void OnClick_ViewControls()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLControlsMenu());
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
	}

	/// <summary>
	/// Opens the save menu only for a host with a CPEI and a player ship that is not warping;
	/// otherwise the click only plays the sound.
	/// </summary>
	public void OnClick_Save()
	{
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		if (PhotonNetwork.isMasterClient && PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLSaveGameMenu());
		}
	}

	public void OnClick_VRSettings()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLVRSettings());
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
	}

	/// <summary>
	/// Opens the load menu under the same host, CPEI, ship and warp conditions as saving.
	/// </summary>
	public void OnClick_Load()
	{
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		if (PhotonNetwork.isMasterClient && PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLInGameLoadMenu());
		}
	}

	/// <summary>
	/// Marks the loader as waiting on the network, then starts the network manager's
	/// DelayedLeaveGame coroutine by name with 0.5 as its argument.
	/// </summary>
	public void OnClick_Disconnect()
	{
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		PLLoader.Instance.IsWaitingOnNetwork = true;
		PLNetworkManager.Instance.StartCoroutine("DelayedLeaveGame", 0.5f);
	}

	/// <summary>
	/// Sends a GameEnd stat with the seconds since startup to two decimals, so 123.456 becomes
	/// "123.46". A non-master client in a room leaves it before the application quits.
	/// </summary>
	public void OnClick_Quit()
	{
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		PLNetworkManager.Instance.SendStatEvent("GameEnd", Time.realtimeSinceStartup.ToString("0.00"), false);
		if (PhotonNetwork.isNonMasterClientInRoom)
		{
			PhotonNetwork.LeaveRoom(true);
		}
		Application.Quit();
	}

	public static PLUIEscapeMenu Instance;

	public GameObject DefaultSelectedGO;

	public Button ShipComponentsBtn;

	public Button CustomizeAppearanceBtn;

	public Text EditGameSettingsBtn;

	public Text SaveBtnText;

	public Text LoadBtnText;
}
