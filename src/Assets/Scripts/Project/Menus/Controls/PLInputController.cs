/*
 * Describes one input device profile and links it to the current gamepad and joystick from Unity's
 * Input System. UpdateRelevantGamepadAndJoystick refreshes those devices and empties the axis
 * cache, and GetAxisControlOfID then refills the cache on demand through PLInput.
 */
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using System.Collections.Generic;

public class PLInputCategory
{
	public string m_Name;

	public PLInputController m_Controller;
}

public class PLInputController
{
	public bool IsCustomControllerType()
	{
		return this.m_Name == "Custom HOTAS" || this.RelevantJoystick != null;
	}

	public bool IsActiveVRController()
	{
		string name = this.m_Name;
		return name != null && name == "SteamVR" && PLSteamVR_AllPlatforms.enabled && PLSteamVR_AllPlatforms.active && PLSteamVR_AllPlatforms.XRSettingsenabled;
	}

	public AxisControl GetAxisControlOfID(int subAxisID, ref bool isUsingNewSystem)
	{
		// Null results are cached too, so a missing axis is looked up only once until the next
		// device refresh.
		if (!this.AllCachedAxisControls.ContainsKey(subAxisID))
		{
			this.AllCachedAxisControls.Add(subAxisID, PLInput.Instance.GetAxisControlFromNewUnityInput(subAxisID, this, ref isUsingNewSystem));
		}
		// Only ever sets the flag and never clears it, so callers can OR results across several
		// axes.
		isUsingNewSystem |= (this.AllCachedAxisControls[subAxisID] != null);
		return this.AllCachedAxisControls[subAxisID];
	}

	public void UpdateRelevantGamepadAndJoystick()
	{
		// Cached controls belong to the old devices, so they are dropped before the devices are
		// reassigned; a disabled profile gets no devices.
		this.AllCachedAxisControls.Clear();
		if (this.m_Enabled)
		{
			Gamepad gamepad;
			Joystick joystick;
			PLInput.Instance.GetTargetGamepadAndJoystick(this, out gamepad, out joystick);
			this.RelevantGamepad = gamepad;
			this.RelevantJoystick = joystick;
			return;
		}
		this.RelevantJoystick = null;
		this.RelevantGamepad = null;
	}

	public string m_Name;

	public bool m_Enabled;

	public bool SteamInput;

	public Steamworks.InputHandle_t InputHandle;

	public Gamepad RelevantGamepad;

	public Joystick RelevantJoystick;

	public Dictionary<int, AxisControl> AllCachedAxisControls = new Dictionary<int, AxisControl>();
}
