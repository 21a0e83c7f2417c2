/*
 * Runs the ship-piloting camera, which orbits the ship's exterior in view modes 0 to 2 and
 * switches to the viewed pawn's first-person view inside the ship in mode 3. BeginMode loads the
 * saved camera and control modes from the options and seeds the orbit angles from the current
 * camera, and EndMode writes both modes back. Each frame Tick turns input into yaw x, pitch y and
 * a smoothed distance, then eases the offset TargetPosSmooth and the rotation TargetRotSmooth
 * toward goals that depend on the mode. UpdateCameraSystem applies whatever Tick last stored to
 * the camera system, adding the base class's shake offsets.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;

public class PLCameraMode_Pilot : PLCameraMode_Exterior
{
	/// <summary>
	/// Only stores the ship; the orbit angles are seeded later, in BeginMode.
	/// </summary>
	public PLCameraMode_Pilot(PLShipInfoBase inShip)
	{
		this.MyShipInfo = inShip;
	}

	private static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
		{
			angle += 360f;
		}
		if (angle > 360f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}

	/// <summary>
	/// Mode 3 uses the base mask unchanged, while the other modes OR one extra layer bit into it,
	/// so the main camera also renders that layer.
	/// </summary>
	public override int GetMainCameraLayerCullingMask()
	{
		if (this.CameraMode == 3)
		{
			return base.GetMainCameraLayerCullingMask();
		}
		return base.GetMainCameraLayerCullingMask() | 33554432;
	}

	public override bool ShouldShowLateSunShafts()
	{
		return true;
	}

	public override bool ShouldShowLateFog()
	{
		return false;
	}

	/// <summary>
	/// Only first-person mode 3 shows the ship interior.
	/// </summary>
	public override bool ShouldShowInterior()
	{
		return this.CameraMode == 3;
	}

	/// <summary>
	/// First-person mode replaces the base mask with a fixed mask, and the other modes fall through
	/// to the base mask.
	/// </summary>
	public override int GetLocalPawnCameraCullingMask()
	{
		if (this.CameraMode == 3)
		{
			return 16787778;
		}
		if (PLSteamVR_AllPlatforms.XRSettingsenabled && this.ShouldShowInterior())
		{
			return base.GetLocalPawnCameraCullingMask() | 16777216;
		}
		return base.GetLocalPawnCameraCullingMask();
	}

	public override void BeginMode(PLCameraSystem inSys)
	{
		base.BeginMode(inSys);
		// Clears both follow transforms so the camera starts detached, then takes yaw and pitch
		// from the camera's current Euler angles, so the orbit continues from the view the
		// previous mode left.
		inSys.SetCurrentTransformBoth(null);
		Vector3 eulerAngles = inSys.transform.eulerAngles;
		this.x = eulerAngles.y;
		this.y = eulerAngles.x;
		// EndMode turns the HUD off again unless the local player is sitting in the captain's
		// chair.
		this.MyShipInfo.PilotingHUD.enabled = true;
		// Restores the mode that EndMode saved as a string option.
		this.CameraMode = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PilotCameraMode");
		if (this.MyShipInfo != null && this.MyShipInfo.MyShipControl != null)
		{
			// A stored value of 1 means manual control, and any other value turns it off.
			this.MyShipInfo.MyShipControl.m_ManualMode = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PilotControlMode") == 1);
		}
	}

	public override void EndMode(PLCameraSystem inSys)
	{
		base.EndMode(inSys);
		// Manual mode is saved as 1. Anything else, including a missing ship or ship control, is
		// saved as 0.
		int iValue = 0;
		if (this.MyShipInfo != null && this.MyShipInfo.MyShipControl != null && this.MyShipInfo.MyShipControl.m_ManualMode)
		{
			iValue = 1;
		}
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PilotCameraMode", this.CameraMode.ToString());
		// The control mode is written only when a ship control exists, so otherwise the stored
		// choice stays as it was.
		if (this.MyShipInfo != null && this.MyShipInfo.MyShipControl != null)
		{
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PilotControlMode", iValue.ToString());
		}
		// With no local player the HUD is turned off, and a local player seated in the captain's
		// chair keeps it on.
		if (this.MyShipInfo != null && this.MyShipInfo.PilotingHUD != null && (PLNetworkManager.Instance.LocalPlayer == null || !PLNetworkManager.Instance.LocalPlayer.IsSittingInCaptainsChair()))
		{
			this.MyShipInfo.PilotingHUD.enabled = false;
		}
		// The menu item is static and shared by every instance; leaving the mode hides it.
		if (PLCameraMode_Pilot.MyBottomMenuItem != null)
		{
			PLCameraMode_Pilot.MyBottomMenuItem.Visible = false;
		}
	}

	public override string GetModeString()
	{
		return "Pilot";
	}

	/// <summary>
	/// Sphere-casts with radius 3 from the ship toward the camera against layer mask 1. A hit 10
	/// units away returns 10 * 5 - 3.5 = 46.5, and the result never drops below 0. With no hit
	/// within curDist, curDist comes back unchanged.
	/// </summary>
	private float GetMaxLineOfSightDistanceFromPosToPos(Vector3 fromPos, Vector3 toPos, float curDist)
	{
		RaycastHit raycastHit;
		if (Physics.SphereCast(new Ray(fromPos, (toPos - fromPos).normalized), 3f, out raycastHit, curDist, 1))
		{
			return Mathf.Clamp((raycastHit.point - fromPos).magnitude * 5f - 3.5f, 0f, 3.40282347E+38f);
		}
		return curDist;
	}

	public override void Tick(PLCameraSystem inSys)
	{
		base.Tick(inSys);
		// The switch button cycles the modes 0, 1, 2, 3 and back to 0; from mode 3, 4 % 4 = 0.
		if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.switch_piloting_cameras))
		{
			this.CameraMode++;
			this.CameraMode %= 4;
		}
		// While an Academy instance exists, mode 3 is refused with a timed message and reset to 0
		// on every frame it is chosen.
		if (PLAcademy.Instance != null && this.CameraMode == 3)
		{
			PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("First person piloting not available in The Academy!", false);
			this.CameraMode = 0;
		}
		// The VR flight-camera lock forces mode 3 and manual control every frame. Because it runs
		// after the Academy check, it wins over that check.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("VRFlightCameraLocked") == bool.TrueString)
		{
			this.CameraMode = 3;
			if (this.MyShipInfo != null && this.MyShipInfo.MyShipControl != null)
			{
				this.MyShipInfo.MyShipControl.m_ManualMode = true;
			}
		}
		if (this.MyShipInfo != null && this.MyShipInfo.MyShipControl != null && PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.toggle_debug_pilot_sector_overlay))
		{
			this.MyShipInfo.MyShipControl.ShowSectorsPilot = !this.MyShipInfo.MyShipControl.ShowSectorsPilot;
		}
		// The rotation is built from the previous frame's angles, before this frame's input
		// changes x and y below.
		Quaternion quaternion = Quaternion.Euler(this.y, this.x, 0f);
		if (this.MyShipInfo != null)
		{
			_ = PLServer.Instance != null;
			this.target = this.MyShipInfo.Exterior.transform;
			// The zoom axis is scaled by -25, so a positive zoom shortens the distance; the result
			// is clamped to the ship's orbit range. smoothDistance eases toward it at a rate of 3
			// per second of frame time.
			this.distance += PLInput.Instance.GetAxis(PLInputBase.EInputActionName.camera_zoom, false) * -25f;
			this.distance = Mathf.Clamp(this.distance, this.MyShipInfo.OrbitCameraMinDistance, this.MyShipInfo.OrbitCameraMaxDistance);
			this.smoothDistance = Mathf.Lerp(this.smoothDistance, this.distance, Mathf.Clamp01(Time.deltaTime * 3f));
			// Outside first person, a line-of-sight test from the ship to the current main camera
			// caps the smoothed distance, so geometry between them pulls the camera in.
			if (this.CameraMode != 3)
			{
				this.smoothDistance = Mathf.Min(this.smoothDistance, this.GetMaxLineOfSightDistanceFromPosToPos(this.MyShipInfo.Exterior.transform.position, PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position, this.distance));
			}
			int num2 = 16;
			Mathf.RoundToInt(PLReactor.GetPowerLevelOfType(this.MyShipInfo.MyStats, 0) * num2);
			if (this.MyShipInfo.SystemPowerLevels != null && this.MyShipInfo.SystemPowerLevels.Length != 0)
			{
				Mathf.RoundToInt(this.MyShipInfo.SystemPowerLevels[0] * num2);
			}
			// The sensitivity option, from 0 to 1, maps linearly to a factor from 0.05 to 0.5; an
			// option of 0.5 gives 0.275.
			float num3 = Mathf.Lerp(0.05f, 0.5f, PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("MouseSensitivity_Piloting"));
			// The mouse and joystick axes are added together, and only the joystick part is scaled
			// by joystick sensitivity.
			float num4 = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.pilot_view_x, false) + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.pilot_joystick_view_x, false) * PLInput.Instance.JoystickSensitivity(true);
			float num5 = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.pilot_view_y, false) + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.pilot_joystick_view_y, false) * PLInput.Instance.JoystickSensitivity(true);
			if (PLNetworkManager.Instance.PilotDebug)
			{
				Debug.Log("pilot_view_x " + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.pilot_view_x, false).ToString());
				Debug.Log("pilot_view_y " + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.pilot_view_y, false).ToString());
				Debug.Log("pilot_joystick_view_x " + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.pilot_joystick_view_x, false).ToString());
				Debug.Log("pilot_joystick_view_y " + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.pilot_joystick_view_y, false).ToString());
			}
			// View input is zeroed while the cursor is free, zoom-to-target is held, any main menu
			// is open or the tab menu is active.
			if (PLStandaloneInputModule.MouseCursorInFreeMode || PLInput.Instance.GetButton(PLInputBase.EInputActionName.zoom_to_target) || PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() > 0 || PLTabMenu.Instance.TabMenuActive)
			{
				num4 = 0f;
				num5 = 0f;
			}
			// Mirrors horizontal input while the reflection flip is active locally.
			if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
			{
				num4 *= -1f;
			}
			// Any axis beyond 0.1 counts as view input; mode 2 starts recentring 0.4 seconds after
			// the last such input.
			if (Mathf.Abs(num4) > 0.1f || Mathf.Abs(num5) > 0.1f)
			{
				this.LastViewInputTime = Time.time;
			}
			if (this.target && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive)
			{
				// The yaw change flips sign when the camera's up points below the horizon, so
				// horizontal input still turns the view the same way on screen.
				this.x += num4 * this.xSpeed * num3 * Mathf.Sign(Vector3.Dot(inSys.transform.up, Vector3.up));
				// Both bool.TrueString and the lowercase "true" count as inverted.
				if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Piloting") == bool.TrueString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Piloting") == "true")
				{
					this.y -= num5 * -num3;
				}
				else
				{
					this.y -= num5 * num3;
				}
				// Yaw stays within ±360 degrees and pitch within ±80 degrees.
				this.x %= 360f;
				this.y = Mathf.Clamp(this.y, -80f, 80f);
				this.xSmooth = Mathf.LerpAngle(this.xSmooth, this.x, Time.deltaTime * 40f * num3);
				this.ySmooth = Mathf.LerpAngle(this.ySmooth, this.y, Time.deltaTime * 40f * num3);
				this.posSmooth = Vector3.Lerp(this.posSmooth, this.target.position, Time.deltaTime * 9f);
				if (this.FirstCameraPositionAssignment)
				{
					this.posSmooth = this.target.position;
				}
				this.xAxisSmooth = Mathf.Lerp(this.xAxisSmooth, num4, Time.deltaTime * 0.8f);
				this.yAxisSmooth = Mathf.Lerp(this.yAxisSmooth, num5, Time.deltaTime * 0.8f);
				Vector3 vector = Vector3.zero;
				Quaternion quaternion2 = Quaternion.identity;
				// Mode 2 uses a fixed offset behind and 20 units above that does not rotate with
				// the view, while the rotation follows yaw and pitch. After 0.4 seconds without
				// input, both angles ease back to 0.
				if (this.CameraMode == 2)
				{
					vector = Quaternion.identity * new Vector3(0f, 0f, -this.smoothDistance) + Vector3.up * 20f;
					quaternion2 = quaternion;
					if (Time.time - this.LastViewInputTime > 0.4f)
					{
						this.x = Mathf.LerpAngle(this.x, 0f, Time.deltaTime * 2f);
						this.y = Mathf.LerpAngle(this.y, 0f, Time.deltaTime * 2f);
					}
				}
				else if (this.CameraMode == 1)
				{
					// Mode 1 rotates the offset by the view rotation as it is.
					vector = quaternion * new Vector3(0f, 0f, -this.smoothDistance);
					quaternion2 = quaternion;
				}
				else
				{
					// Modes 0 and 3 pre-multiply by the inverse of the ship's rotation, which
					// expresses the world-space view rotation in the ship's local frame.
					vector = Quaternion.Inverse(this.target.rotation) * quaternion * new Vector3(0f, 0f, -this.smoothDistance);
					quaternion2 = Quaternion.Inverse(this.target.rotation) * quaternion;
				}
				// On the first frame both goals are taken as they are instead of easing from zero,
				// and Tick returns.
				if (this.FirstCameraPositionAssignment)
				{
					this.TargetPosSmooth = vector;
					this.TargetRotSmooth = quaternion2;
					this.FirstCameraPositionAssignment = false;
					return;
				}
				// Position eases at a rate of 11 and rotation at 8 per second of frame time. Both
				// factors are clamped to 1, so a long frame snaps to the goal instead of
				// overshooting.
				this.TargetPosSmooth = Vector3.Lerp(this.TargetPosSmooth, vector, Mathf.Clamp01(Time.deltaTime * 11f));
				this.TargetRotSmooth = Quaternion.Slerp(this.TargetRotSmooth, quaternion2, Mathf.Clamp01(Time.deltaTime * 8f));
			}
		}
	}

	/// <summary>
	/// First person reports the pawn camera; the other modes report the main camera.
	/// </summary>
	public override Camera GetACamera(PLCameraSystem inSys)
	{
		if (this.CameraMode == 3)
		{
			return inSys.CurrentSubSystem.LocalPawnCameras[0];
		}
		return inSys.CurrentSubSystem.MainCameras[0];
	}

	public override void UpdateCameraSystem(PLCameraSystem inSys)
	{
		base.UpdateCameraSystem(inSys);
		// The orbit path runs outside mode 3 or when no pawn is viewed; otherwise the camera
		// follows the viewed pawn.
		if (this.CameraMode != 3 || PLNetworkManager.Instance.ViewedPawn == null)
		{
			if (this.target == null)
			{
				inSys.CurrentTransformFar = null;
			}
			else
			{
				inSys.CurrentTransformFar = this.target;
			}
			if (inSys.CurrentTransformFar != null)
			{
				inSys.CurrentTransformPositionOffsetFar = this.TargetPosSmooth / inSys.CurrentTransformFar.lossyScale.x * 0.2f;
			}
			else
			{
				inSys.CurrentTransformPositionOffsetFar = this.TargetPosSmooth;
			}
			// The far offset is the smoothed orbit offset plus shake, and shake is applied after
			// the orbit rotation.
			inSys.CurrentTransformPositionOffsetFar = this.TargetPosSmooth + this.shakeOffset;
			inSys.CurrentTransformRotationOffsetFar = this.TargetRotSmooth * this.shakeOffsetRot;
			inSys.CurrentTransformNear = null;
			if (PLNetworkManager.Instance.MyLocalPawn != null)
			{
				// The near offset tracks the local pawn's world position when a local pawn exists.
				inSys.CurrentTransformPositionOffsetNear = PLNetworkManager.Instance.MyLocalPawn.transform.position;
				return;
			}
		}
		else
		{
			inSys.CurrentTransformNear = null;
			if (PLNetworkManager.Instance.ViewedPawn.CurrentShip != null)
			{
				inSys.CurrentTransformFar = PLNetworkManager.Instance.ViewedPawn.CurrentShip.Exterior.transform;
			}
			if (PLNetworkManager.Instance.ViewedPawn.CameraRotationPoint != null)
			{
				// Pitches the rotation point by the pawn's vertical look times its rotation scale,
				// then copies the pawn camera's world pose as the near offsets.
				PLNetworkManager.Instance.ViewedPawn.CameraRotationPoint.transform.localRotation = Quaternion.Euler(-1f * PLNetworkManager.Instance.ViewedPawn.CameraRotationScale * PLNetworkManager.Instance.ViewedPawn.VerticalMouseLook.RotationY, 0f, 0f);
				inSys.CurrentTransformPositionOffsetNear = PLNetworkManager.Instance.ViewedPawn.PawnCamera.position;
				inSys.CurrentTransformRotationOffsetNear = PLNetworkManager.Instance.ViewedPawn.PawnCamera.rotation;
			}
			if (PLNetworkManager.Instance.ViewedPawn.CurrentShip != null)
			{
				// Expresses the pawn's position in the local space of the ship's dynamic interior,
				// paired with the exterior transform set above.
				Vector3 currentTransformPositionOffsetFar = PLNetworkManager.Instance.ViewedPawn.CurrentShip.InteriorDynamic.transform.InverseTransformPoint(PLNetworkManager.Instance.ViewedPawn.transform.position);
				inSys.CurrentTransformPositionOffsetFar = currentTransformPositionOffsetFar;
				inSys.CurrentTransformRotationOffsetFar = PLNetworkManager.Instance.ViewedPawn.PawnCamera.rotation;
				return;
			}
			// Without a ship, the far offsets fall back to the origin and identity.
			inSys.CurrentTransformPositionOffsetFar = Vector3.zero;
			inSys.CurrentTransformRotationOffsetFar = Quaternion.identity;
		}
	}

	/// <summary>
	/// Reassigned in Tick to the ship exterior, which UpdateCameraSystem follows.
	/// </summary>
	public Transform target;

	public LayerMask CollisionLayers;

	public Bloom PostProcessBloom;

	public SunShafts PostProcessSunShafts;

	/// <summary>
	/// The requested orbit distance; smoothDistance eases toward it.
	/// </summary>
	private float distance = 100f;

	private float smoothDistance = 100f;

	/// <summary>
	/// Orbit yaw in degrees, kept within ±360.
	/// </summary>
	private float x;

	/// <summary>
	/// Orbit pitch in degrees, held within ±80.
	/// </summary>
	private float y;

	private float xSpeed = 2f;

	private float ySpeed = 2f;

	private float yMinLimit = -80f;

	private float yMaxLimit = 80f;

	private float xSmooth;

	private float ySmooth;

	private float xVelocity;

	private float yVelocity;

	private float smoothTime = 0.3f;

	private Vector3 posSmooth = Vector3.zero;

	/// <summary>
	/// Holds 0 to 3 once the switch button has been pressed; 3 is first person.
	/// </summary>
	public int CameraMode;

	public float xAxisSmooth;

	public float yAxisSmooth;

	/// <summary>
	/// Time of the last view input beyond the 0.1 dead zone.
	/// </summary>
	private float LastViewInputTime;

	/// <summary>
	/// True until the first Tick that reaches the smoothing step.
	/// </summary>
	private bool FirstCameraPositionAssignment = true;

	public PLShipInfoBase MyShipInfo;

	/// <summary>
	/// Static, so all pilot camera instances share it.
	/// </summary>
	private static PLBottomRightMenuItem MyBottomMenuItem;

	private static PLBottomRightMenuSubItemTwoLines SpeedSubMenuItem;

	private static PLBottomRightMenuSubItemTwoLines CameraModeSubMenuItem;

	private static PLBottomRightMenuSubItemTwoLines FlightModeSubMenuItem;

	/// <summary>
	/// The eased offset and rotation that UpdateCameraSystem hands to the camera system.
	/// </summary>
	private Vector3 TargetPosSmooth = Vector3.zero;

	private Quaternion TargetRotSmooth = Quaternion.identity;
}
