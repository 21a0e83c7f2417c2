/*
 * Holds one input binding: its string ID, optional Input System controls, VR button mappings, axis
 * tuning and per-frame up and down state.
 */
using UnityEngine;
using Steamworks;
using Valve.VR;
using System.Linq;
using System;
using UnityEngine.XR;
using UnityEngine.InputSystem;
using UnityEngine.SpatialTracking;
using UnityEngine.InputSystem.Controls;

public class PLInputKey
{
	public bool HasNoNewInputControls()
	{
		return this.OptionalButtonControl == null && this.OptionalKeyControl == null;
	}

	public bool IsAxisBasedKey()
	{
		// Recomputes at most every 10 s; a key counts as axis-based when its ID contains both
		// "axis" and "joy".
		if (Time.time - this.cachedAxisBasedKeyTime > 10f)
		{
			this.cachedAxisBasedKeyTime = Time.time;
			this.cachedAxisBasedKeyState = (this.ID.Contains("axis") && this.ID.Contains("joy"));
		}
		return this.cachedAxisBasedKeyState;
	}

	public void ResetAxisBasedKeyState()
	{
		// Zeroing the stamp makes the next call recompute once Time.time is past 10 s, instead of
		// waiting out the current window.
		this.cachedAxisBasedKeyTime = 0f;
	}

	public string ID;

	public string ID_Upper;

	public bool AllJoysticks;

	public bool ID_StartsWithJoystick;

	public KeyControl OptionalKeyControl;

	public bool AttemptedToFindKeyControl;

	public ButtonControl OptionalButtonControl;

	public bool AttemptedToFindButtonControl;

	public string Type;

	public EVRButtonId ID_SteamVR;

	public SteamVR_Input_Sources DEVICE_SteamVR;

	public OVRInput.Button ID_OculusVR;

	public OVRInput.Controller DEVICE_OculusVR;

	public bool IsScanning;

	public float Sensitivity;

	public float Deadzone;

	public bool ClampResult;

	public bool Invert;

	public float Offset;

	public bool State;

	public bool StateUpFrame;

	public bool StateDownFrame;

	public string KeyboardLayout = "";

	private float cachedAxisBasedKeyTime;

	private bool cachedAxisBasedKeyState;
}
