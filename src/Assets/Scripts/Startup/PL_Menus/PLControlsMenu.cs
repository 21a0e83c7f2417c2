/*
 * Hosts the key binding screen: drawing goes to the controls UI singleton, while the helpers draw
 * action rows, start key scans and record whether any binding changed. A scan started from a row
 * button calls KeyCodeHandler with the pressed key, and ControlsChanged makes closing open a save
 * prompt instead.
 */
using System;



using TeamUtility.IO;

using UnityEngine;

public class PLControlsMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		PLUIControlsMenu.Instance.Enter();
	}

	/// <summary>
	/// Shows the first input controller and the first category that belongs to it; with no
	/// controllers the previous choice stays.
	/// </summary>
	private void ResetActiveCategory()
	{
		if (PLInput.Instance.AllInputControllers.Count > 0)
		{
			this.CurrentDisplayedController = PLInput.Instance.AllInputControllers[0];
		}
		if (this.CurrentDisplayedController != null)
		{
			foreach (PLInputCategory plinputCategory in PLInput.Instance.AllInputCategories)
			{
				if (plinputCategory.m_Controller == this.CurrentDisplayedController)
				{
					this.CurrentDisplayedCategory = plinputCategory;
					break;
				}
			}
		}
	}

	public override void Update()
	{
		base.Update();
	}

	public override void OnClose()
	{
		base.OnClose();
	}

	public override bool AttemptCloseMenu()
	{
		if (this.ControlsChanged)
		{
			// Returning false keeps this menu open; the pushed prompt closes it after saving or
			// reloading.
			base.MainMenu.AddActiveMenu(new PLControlsConfirmCloseMenu(this));
			return false;
		}
		return base.AttemptCloseMenu();
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIControlsMenu.Instance.Activate();
		PLUISettingsTopBar.Instance.Activate();
	}

	/// <summary>
	/// Callback for InputManager.StartKeyScan: args[0] is the PLInputKey passed when the scan
	/// began. Returns true once the key is rebound, false if args[0] is not a PLInputKey.
	/// </summary>
	public bool KeyCodeHandler(KeyCode key, params object[] args)
	{
		PLInputKey plinputKey = args[0] as PLInputKey;
		if (plinputKey != null)
		{
			// Only a real change sets ControlsChanged; IDs compare in lower case, so Space gives
			// ID "space" and ID_Upper "SPACE".
			if (plinputKey.ID != key.ToString().ToLower())
			{
				this.ControlsChanged = true;
			}
			plinputKey.ID = key.ToString().ToLower();
			plinputKey.ID_Upper = key.ToString().ToUpper();
			plinputKey.ID_StartsWithJoystick = plinputKey.ID.StartsWith("joystick");
			// Cached key and button controls are cleared so they are looked up again for the new
			// ID.
			plinputKey.AttemptedToFindKeyControl = false;
			plinputKey.OptionalKeyControl = null;
			plinputKey.AttemptedToFindButtonControl = false;
			plinputKey.OptionalButtonControl = null;
			plinputKey.IsScanning = false;
			plinputKey.ResetAxisBasedKeyState();
			PLInput.Instance.IsScanning = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the row height when the action has keys, else 0, so an empty action takes no space.
	/// </summary>
	private float DrawInputActionKeys(Rect inRect, PLInputAction inAction)
	{
		if (inAction.Keys != null && inAction.Keys.Count > 0)
		{
			GUI.Label(new Rect(inRect.x + 20f, inRect.y, inRect.width, inRect.height), inAction.Name, PLGlobal.Instance.guiStyleControlMenu_ControlName);
			float num = 0f;
			// Keys are placed from the right edge leftward in 150-unit steps: the last key sits at
			// xMax - 140 - borderMargin, the one before it 150 further left.
			for (int i = inAction.Keys.Count - 1; i >= 0; i--)
			{
				PLInputKey plinputKey = inAction.Keys[i];
				if (!plinputKey.IsScanning)
				{
					if (GUI.Button(new Rect(inRect.xMax - 140f - this.borderMargin - num, inRect.y, 140f, 25f), plinputKey.ID_Upper, PLGlobal.Instance.guiStyleControlMenu_ControlDesc))
					{
						// The global and per-key scanning flags are set together; KeyCodeHandler
						// clears both.
						PLInput.Instance.IsScanning = true;
						plinputKey.IsScanning = true;
						InputManager.StartKeyScan(new KeyScanHandler(this.KeyCodeHandler), 2.5f, "", new object[]
						{
							plinputKey
						});
					}
				}
				else
				{
					GUI.Button(new Rect(inRect.xMax - 140f - this.borderMargin - num, inRect.y, 140f, 25f), "<Press any key>", PLGlobal.Instance.guiStyleControlMenu_ControlDesc);
				}
				num += 150f;
			}
			return inRect.height;
		}
		return 0f;
	}

	private float DrawInputActionAxis(Rect inRect, PLInputAction inAction)
	{
		if (inAction.Axis != null && inAction.Axis.Count > 0)
		{
			GUI.Label(new Rect(inRect.x + 20f, inRect.y, inRect.width, inRect.height), inAction.Name, PLGlobal.Instance.guiStyleControlMenu_ControlName);
			foreach (PLInputAxis plinputAxis in inAction.Axis)
			{
				string value;
				// Only joystick axes get a button; an ID of "-1" is shown as None.
				if (plinputAxis.Type == "joystick")
				{
					value = "Joystick " + plinputAxis.JoystickID.ToString() + " Axis " + plinputAxis.ID;
					if (plinputAxis.ID == "-1")
					{
						value = "None";
					}
					if (GUI.Button(new Rect(inRect.xMax - 140f - this.borderMargin, inRect.y, 140f, 25f), value, PLGlobal.Instance.guiStyleControlMenu_ControlDesc))
					{
						// Marked as changed before opening the axis setup menu, which edits this
						// axis object directly.
						this.ControlsChanged = true;
						PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLSetupJoystickAxisMenu(inAction, plinputAxis));
					}
				}
			}
			return inRect.height;
		}
		return 0f;
	}

	private Vector2 m_ScrollPosition;

	private Rect m_ControlsContentRect;

	private PLInputController CurrentDisplayedController;

	private PLInputCategory CurrentDisplayedCategory;

	private PLInputKey KeyToReassign;

	public bool ControlsChanged;

	public static GUIStyle ToggleStyle = new GUIStyle();
}
