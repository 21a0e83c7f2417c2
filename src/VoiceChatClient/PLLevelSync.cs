/*
 * Keeps a scenario clock and a dialogue flag, and each frame decides whether the mouse steers the
 * camera or acts as a free pointer. Start keeps the component alive across scene loads and zeroes
 * the clock, which Update then advances every frame. LateUpdate reads state from network, input,
 * menu, loader and keyboard singletons, then either locks and hides the cursor and hands
 * mouse-look to the local pawn, or frees the cursor and turns the pawn's mouse-look off.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class PLLevelSync : MonoBehaviour
{
	public int ScenarioID;

	public int PlayerShipTypeID;

	public int LoadedShipTypeID;

	public UnityEngine.Object[] ShipPrefabs;

	public UnityEngine.Object[] ShipExteriors;

	public UserReportingScript BugReportingScript;

	protected bool InDialogue;

	public float ScenarioTime;

	public PLShipInfo PlayerShip;

	public PLShipInfo PlayerShip_WhenEnteredSector;

	protected PLPersistantEncounterInstance CurrentPersistantEncounterInstance;

	protected PLEncounterInstance CurrentEncounterInstance;

	public bool IsInPreGame = true;

	protected virtual void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
		ResetScenario();
	}

	public void SetDialogue(bool isInDialogue)
	{
		InDialogue = isInDialogue;
	}

	public bool IsInDialogue()
	{
		return InDialogue;
	}

	public void ResetScenario()
	{
		ScenarioTime = 0f;
	}

	public void UpdateShips()
	{
	}

	protected virtual void Update()
	{
		// Time.deltaTime is scaled time, so the clock stops while the time scale is zero.
		ScenarioTime += Time.deltaTime;
	}

	private float LocalPawnTimeWithActiveScreen;

	protected virtual void LateUpdate()
	{
		// Nothing here sets this to true, so its check below always passes.
		bool isBlocked = false;
		bool showClassSelection = false;
		if (PLNetworkManager.Instance.CurrentGame != null)
		{
			showClassSelection = PLNetworkManager.Instance.CurrentGame.ShouldShowClassSelectionScreen();
		}
		bool virtualCursorShown = false;
		if (PLVirtualCursor.Instance.CursorImage != null && PLVirtualCursor.Instance.CursorImage.enabled)
		{
			virtualCursorShown = true;
		}
		// Holding look-behind or cockpit2 counts as not looking forward, unless the local pawn's
		// jetpack is active.
		bool lookingForward = (!PLInput.Instance.GetButton(PLInputBase.EInputActionName.look_behind) && !PLInput.Instance.GetButton(PLInputBase.EInputActionName.cockpit2)) || (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.MyController != null && PLNetworkManager.Instance.MyLocalPawn.MyController.JetpackActive);
		bool strafeHeld = PLInput.Instance.GetButton(PLInputBase.EInputActionName.strafe);
		bool orderMenuShown = PLTabMenu.Instance.IsDisplayingOrderMenu();
		// Every condition must hold for mouse-look mode. Any open menu, dialogue actor, container,
		// trader, order menu or bug report, any unfinished load, or the local player sitting in
		// the chair frees the cursor. A null DialogueMenu also frees it.
		if (lookingForward && !strafeHeld && !showClassSelection && !isBlocked && !IsInPreGame && !PLNetworkManager.Instance.IsPickingShip && !PLNetworkManager.Instance.MainMenu.IsActive() && !PLTabMenu.Instance.TabMenuActive && PLTabMenu.Instance.DialogueMenu != null && PLTabMenu.Instance.DialogueMenu.CurrentActorInstance == null && PLTabMenu.Instance.TargetContainer == null && PLTabMenu.Instance.ItemShopMenu.GetTraderInfo() == null && !orderMenuShown && BugReportingScript.CurrentUserReport == null && PLLoader.Instance.IsLoaded && !PLLoader.Instance.IsWaitingOnNetwork && !PLVirtualKeyboard.Instance.Visuals.activeSelf && (PLLCChair.Instance == null || PLLCChair.Instance.PlayerIDInChair != (int)PLNetworkManager.Instance.LocalPlayerID))
		{
			PLStandaloneInputModule.MouseCursorInFreeMode = false;
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
			bool mouseLookEnabled = true;
			// In camera modes other than "LocalPawn", the cursor stays locked but the pawn does
			// not turn with the mouse.
			if (PLCameraSystem.Instance != null && PLCameraSystem.Instance.GetModeString() != "LocalPawn")
			{
				mouseLookEnabled = false;
			}
			if (PLNetworkManager.Instance.MyLocalPawn != null)
			{
				PLMouseLook[] myMouseLooks = PLNetworkManager.Instance.MyLocalPawn.MyMouseLooks;
				foreach (PLMouseLook mouseLook in myMouseLooks)
				{
					mouseLook.LocalInputEnabled = mouseLookEnabled;
				}
			}
		}
		else
		{
			PLStandaloneInputModule.MouseCursorInFreeMode = true;
			// When the virtual cursor image is showing, the system cursor is hidden and locked, so
			// only the virtual one is visible.
			Cursor.visible = !virtualCursorShown;
			if (virtualCursorShown)
			{
				Cursor.lockState = CursorLockMode.Locked;
			}
			else
			{
				Cursor.lockState = CursorLockMode.None;
			}
			// Unity's bool conversion is false for destroyed objects as well as null ones.
			if ((bool)PLNetworkManager.Instance.MyLocalPawn)
			{
				PLMouseLook[] myMouseLooks2 = PLNetworkManager.Instance.MyLocalPawn.MyMouseLooks;
				foreach (PLMouseLook mouseLook2 in myMouseLooks2)
				{
					mouseLook2.LocalInputEnabled = false;
				}
			}
		}
	}
}
