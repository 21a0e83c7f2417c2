/*
 * Drives the title-screen canvas. Button handlers either push submenus onto the network manager's
 * main menu or start an offline single-player room. Update switches the canvas between screen
 * overlay and world space as XR turns on or off. It mirrors the canvas while a reflection flip is
 * active, and shows the main visuals only in pre-game when no covering submenu is on top.
 * SetupPositionVR places the canvas in front of the UI attach point and has the top menu and each
 * showing PLUIMenu reposition too. Awake publishes Instance and wires the cloud button, while
 * Start caches the Canvas and CanvasScaler that Update and SetupPositionVR use without null
 * checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PLUIMainMenu : MonoBehaviour
{
	private void Awake()
	{
		PLUIMainMenu.Instance = this;
		this.SteamCloud.onClick.AddListener(new UnityAction(this.OnClickSteamCloud));
	}

	public void ClickPlay()
	{
		// Every handler except stats, quit and the cloud button does nothing while
		// InMenuThatCannotBeClosed reports true.
		if (!PLNetworkManager.Instance.MainMenu.InMenuThatCannotBeClosed())
		{
			// An empty stored player name opens name entry first instead of the join menu.
			if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName") == "")
			{
				PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLInputPlayerNameMenu());
			}
			else
			{
				PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLJoinGameMenu());
			}
			PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		}
	}

	public void ClickAcademy()
	{
		if (!PLNetworkManager.Instance.MainMenu.InMenuThatCannotBeClosed())
		{
			PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
			// Any live connection is dropped and offline mode set before CreateRoom, so the room
			// is created locally; the options make it closed, hidden and capped at one player.
			if (PhotonNetwork.connected)
			{
				PhotonNetwork.Disconnect();
			}
			PhotonNetwork.offlineMode = true;
			ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
			RoomOptions roomOptions = new RoomOptions();
			roomOptions.isOpen = false;
			roomOptions.isVisible = false;
			roomOptions.maxPlayers = 1;
			string[] customRoomPropertiesForLobby = new string[0];
			roomOptions.customRoomPropertiesForLobby = customRoomPropertiesForLobby;
			roomOptions.customRoomProperties = hashtable;
			PhotonNetwork.CreateRoom("The Academy", roomOptions, new TypedLobby());
			// The coroutine is started by name on the network manager, so it runs there and not on
			// this menu.
			PLNetworkManager.Instance.StartCoroutine("ServerWaitForNetwork");
			PLNetworkManager.Instance.OnServerCreatedRoomForAcademy();
			PLLoader.Instance.IsWaitingOnNetwork = true;
		}
	}

	/// <summary>
	/// Runs the same offline single-player room sequence as ClickAcademy, differing only in room
	/// name and setup hook.
	/// </summary>
	public void ClickCombatTraining()
	{
		if (!PLNetworkManager.Instance.MainMenu.InMenuThatCannotBeClosed())
		{
			PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
			if (PhotonNetwork.connected)
			{
				PhotonNetwork.Disconnect();
			}
			PhotonNetwork.offlineMode = true;
			ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
			RoomOptions roomOptions = new RoomOptions();
			roomOptions.isOpen = false;
			roomOptions.isVisible = false;
			roomOptions.maxPlayers = 1;
			string[] customRoomPropertiesForLobby = new string[0];
			roomOptions.customRoomPropertiesForLobby = customRoomPropertiesForLobby;
			roomOptions.customRoomProperties = hashtable;
			PhotonNetwork.CreateRoom("Combat Training", roomOptions, new TypedLobby());
			PLNetworkManager.Instance.StartCoroutine("ServerWaitForNetwork");
			PLNetworkManager.Instance.OnServerCreatedRoomForCombatTraining();
			PLLoader.Instance.IsWaitingOnNetwork = true;
		}
	}

	public void OnClickSteamCloud()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLSteamCloudInfoMenu());
	}

	public void ClickStats()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLUIGameStatisticsMenu());
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
	}

	public void ClickOptions()
	{
		if (!PLNetworkManager.Instance.MainMenu.InMenuThatCannotBeClosed())
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLVideoSettingsMenu());
			PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		}
	}

	public void ClickLoadGame()
	{
		if (!PLNetworkManager.Instance.MainMenu.InMenuThatCannotBeClosed())
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLLoadGameMenu());
			PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		}
	}

	public void ClickManual()
	{
		if (!PLNetworkManager.Instance.MainMenu.InMenuThatCannotBeClosed())
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLManualMenu());
			PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		}
	}

	public void ClickCustomize()
	{
		if (!PLNetworkManager.Instance.MainMenu.InMenuThatCannotBeClosed())
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLCustomPawnMenu(null));
			PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		}
	}

	public void ClickCredits()
	{
		if (!PLNetworkManager.Instance.MainMenu.InMenuThatCannotBeClosed())
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLCreditsMenu());
			PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
		}
	}

	public void ClickQuit()
	{
		Application.Quit();
	}

	private void Start()
	{
		this.MyCanvas = base.GetComponent<Canvas>();
		this.MyCanvasScaler = base.GetComponent<CanvasScaler>();
		// The new-cosmetic badge stays hidden until Update finds new items.
		PLGlobal.SafeGameObjectSetActive(this.NewCosmeticItemVisual, false);
	}

	public void SetupPositionVR()
	{
		// Does nothing outside world space. The canvas is placed half of VRUIDepth along
		// UIAttach's forward, so a depth of 2 puts it 1 unit ahead, and only the attach point's
		// yaw is kept so the canvas stays upright.
		if (this.MyCanvas.renderMode == RenderMode.WorldSpace)
		{
			if (PLNetworkManager.Instance.MainMenu.GetTopActiveMenu() != null)
			{
				PLNetworkManager.Instance.MainMenu.GetTopActiveMenu().OnSetupPositionVR();
			}
			foreach (PLUIMenu plMenu in PLUIMenu.All)
			{
				if (plMenu != null && plMenu.IsShowing())
				{
					plMenu.OnSetupPositionVR();
				}
			}
			base.transform.position = PLInGameUI.Instance.UIAttach.position + PLInGameUI.Instance.UIAttach.forward * PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VRUIDepth") * 0.5f;
			base.transform.rotation = Quaternion.Euler(0f, PLInGameUI.Instance.UIAttach.rotation.eulerAngles.y, 0f);
			// At 0.0005 a 1000-pixel-wide canvas becomes 0.5 world units wide.
			this.MyCanvas.transform.localScale = Vector3.one * 0.0005f;
		}
	}

	/// <summary>
	/// Turns the canvas off at one frame's end and back on at the next.
	/// </summary>
	private IEnumerator LateSetupCanvas()
	{
		yield return new WaitForEndOfFrame();
		this.MyCanvas.enabled = false;
		yield return new WaitForEndOfFrame();
		this.MyCanvas.enabled = true;
		yield return new WaitForEndOfFrame();
		yield break;
	}

	private void Update()
	{
		bool flag = PLSteamVR_AllPlatforms.XRSettingsenabled;
		// Switches the render mode only when the XR state disagrees with it. World space needs the
		// first local pawn camera, and returning to overlay clears it.
		if (flag != (this.MyCanvas.renderMode == RenderMode.WorldSpace))
		{
			if (flag)
			{
				this.MyCanvas.renderMode = RenderMode.WorldSpace;
				this.MyCanvasScaler.dynamicPixelsPerUnit = 1.7f;
				this.MyCanvas.worldCamera = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0];
				this.SetupPositionVR();
			}
			else
			{
				this.MyCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
				this.MyCanvas.worldCamera = null;
			}
		}
		// A squared distance above 0.7, about 0.84 units, from UIAttach triggers repositioning;
		// outside world space SetupPositionVR returns without changes.
		if (Vector3.SqrMagnitude(base.transform.position - PLInGameUI.Instance.UIAttach.position) > 0.7f)
		{
			this.SetupPositionVR();
		}

		// The sign checks flip x only when it has the wrong sign, so the mirror is applied once
		// rather than toggling every frame.
		if (flag && PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
        {
			if (this.MyCanvas.transform.localScale.x > 0f)
			{
				Vector3 localScale = this.MyCanvas.transform.localScale;
				localScale.x *= -1f;
				this.MyCanvas.transform.localScale = localScale;
			}
        }
		else
        {
			if (this.MyCanvas.transform.localScale.x < 0f)
			{
				Vector3 localScale2 = this.MyCanvas.transform.localScale;
				localScale2.x *= -1f;
				this.MyCanvas.transform.localScale = localScale2;
			}
		}

		bool flag2 = false;
		if (PLNetworkManager.Instance.MainMenu.MainMenuEnabled)
		{
			if (PLEncounterManager.Instance.IsInPreGame && !PLCameraSystem.Instance.IsVideoPlayer_Playing())
			{
				// Visuals stay hidden when the top menu is credits, manual, pawn customization or
				// statistics.
				if (PLNetworkManager.Instance.MainMenu.GetTopActiveMenu() == null || 
					(PLNetworkManager.Instance.MainMenu.GetTopActiveMenu().GetType() != typeof(PLCreditsMenu) && 
					PLNetworkManager.Instance.MainMenu.GetTopActiveMenu().GetType() != typeof(PLManualMenu) && 
					PLNetworkManager.Instance.MainMenu.GetTopActiveMenu().GetType() != typeof(PLCustomPawnMenu) && 
					PLNetworkManager.Instance.MainMenu.GetTopActiveMenu().GetType() != typeof(PLUIGameStatisticsMenu)))
				{
					flag2 = true;
				}
			}
		}
		// The cloud button shows only on internal builds that are logged into Steam.
		PLGlobal.SafeGameObjectSetActive(SteamCloud.gameObject, PLNetworkManager.Instance.IsInternalBuild && (PLNetworkManager.Instance.IsLoggedIntoSteam()));
		PLGlobal.SafeGameObjectSetActive(this.MainMenuVisuals, flag2);
		if (this.MainMenuVisuals.activeSelf)
		{
			// When nothing valid is selected, focus falls back to DefaultSelectedGO so controller
			// navigation has a target.
			if (!PLInput.Instance.ValidSelectedGameObject(null))
			{
				PLInput.Instance.SetSelectedGameObject(this.DefaultSelectedGO, 5f);
			}
			bool flag3 = false;
			// Checks appearance types 0 to 3 and stops at the first with new items.
			for (int i = 0; i < 4; i++)
			{
				flag3 |= PLUIPawnAppearanceMenu.Instance.AreNewItemsAvailableForType(i);
				if (flag3)
				{
					break;
				}
			}
			PLGlobal.SafeGameObjectSetActive(this.NewCosmeticItemVisual, flag3);
		}
	}

	/// <summary>
	/// Set in Awake; if several instances exist, the last to wake wins.
	/// </summary>
	public static PLUIMainMenu Instance;

	private Canvas MyCanvas;

	private CanvasScaler MyCanvasScaler;

	public GameObject MainMenuVisuals;

	public GameObject DefaultSelectedGO;

	public Text OnlineStatus;

	public Text OnlineName;

	public Button SteamCloud;

	public GameObject NewCosmeticItemVisual;

	public Text PercentSectorsDiscovered;
}
