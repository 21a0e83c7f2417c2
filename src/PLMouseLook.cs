/*
 * Turns mouse and joystick input into first-person look angles and writes them to this transform
 * every frame, as pitch when IsVerticalMouseLook is set and as yaw otherwise. Update first checks
 * that looking is allowed (no menu, free cursor, cutscene, starmap or trade screen), then scales,
 * inverts, masks and accelerates the input into rotationX and rotationY. Pending offsets set
 * through the AddOverTime properties are then eased in at a capped rate. In XR with local input
 * the headset's centre-eye angle is used instead, and while Active is false the local rotation is
 * zeroed.
 */
using UnityEngine;
public class PLMouseLook : MonoBehaviour
{
	public enum RotationAxes
	{
		MouseXAndY,
		MouseX,
		MouseY
	}
	public float RotationX
	{
		get
		{
			return this.rotationX;
		}
		set
		{
			this.rotationX = value;
		}
	}
	public float RotationY
	{
		get
		{
			return this.rotationY;
		}
		set
		{
			this.rotationY = value;
		}
	}
	public float RotationY_AddOverTime
	{
		get
		{
			return this.rotationY_AddOverTime;
		}
		set
		{
			this.rotationY_AddOverTime = value;
		}
	}
	public float RotationX_AddOverTime
	{
		get
		{
			return this.rotationX_AddOverTime;
		}
		set
		{
			this.rotationX_AddOverTime = value;
		}
	}
	private void Update()
	{
		// Because && binds tighter than ||, looking is allowed when neither unlock-mouse button is
		// held, or, whatever those buttons are doing, when the local pawn's jetpack is active.
		bool canLook = (!PLInput.Instance.GetButton(PLInputBase.EInputActionName.unlock_mouse) && !PLInput.Instance.GetButton(PLInputBase.EInputActionName.unlock_mouse_gamepad)) || PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.MyController != null && PLNetworkManager.Instance.MyLocalPawn.MyController.JetpackActive;
		if (this.LocalInputEnabled && this.Active && PLCameraSystem.Instance != null && !PLCameraSystem.Instance.IsCameraControlledByCutscene())
		{
			if (canLook && PLInput.Instance != null && !PLInput.Instance.GetButton(PLInputBase.EInputActionName.hold_free_cursor) && !PLInput.Instance.GetButton(PLInputBase.EInputActionName.show_crew_status) && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLCameraSystem.Instance != null && PLCameraSystem.Instance.CurrentCameraMode != null && PLCameraSystem.Instance.CurrentCameraMode.ShouldShowInterior() && !PLTabMenu.Instance.Starmap.IsActive && PLTabMenu.Instance.TargetContainer == null && PLTabMenu.Instance.ItemShopMenu.GetTraderInfo() == null && !PLTabMenu.Instance.IsDisplayingOrderMenu() && (PLAbyssShipInfo.Instance == null || PLAbyssShipInfo.Instance.Map == null || !PLAbyssShipInfo.Instance.Map.ShowOnScreen))
			{
				// With the option at 0.5, Lerp gives 2.55 and the mouse sensitivity is 1.02;
				// joystick axes are scaled by their own sensitivity instead.
				float sensitivity = 0.4f * Mathf.Lerp(0.1f, 5f, PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("MouseSensitivity_Foot"));
				float deltaX = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.mouse_x_foot, false) * sensitivity + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.joystick_x_foot, false) * PLInput.Instance.JoystickSensitivity(true);
				float deltaY = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.mouse_y_foot, false) * sensitivity + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.joystick_y_foot, false) * PLInput.Instance.JoystickSensitivity(true);
				// Rift mode drops pitch input, leaving only yaw.
				if (PLCameraSystem.Instance != null && PLCameraSystem.Instance.RiftModeIsEnabled())
				{
					deltaY = 0f;
				}
				// The option is read as a string and counts as set when it is either
				// bool.TrueString ("True") or lower-case "true".
				if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Foot") == bool.TrueString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Foot") == "true")
				{
					deltaY *= -1f;
				}
				// A flipped reflection mirrors horizontal look.
				if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
				{
					deltaX *= -1f;
				}
				if (this.axes == PLMouseLook.RotationAxes.MouseX)
				{
					deltaY = 0f;
				}
				if (this.axes == PLMouseLook.RotationAxes.MouseY)
				{
					deltaX = 0f;
				}
				// While the virtual keyboard is shown in gamepad mode, the sticks drive the
				// keyboard, so look input is zeroed.
				if (PLVirtualKeyboard.Instance.Visuals.activeSelf && PLInput.Instance.InGamepadMode)
				{
					deltaX = 0f;
					deltaY = 0f;
				}
				// Pitch is only changed outside XR. Unless RawMouseInput is on, an extra
				// Clamp(d*0.1,-1,1)*|d| is added: d=5 adds 2.5 for a total of 7.5, and any |d| of
				// 10 or more adds d again, doubling it. The result is then held between minimumY
				// and maximumY.
				if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
				{
					float accelY = Mathf.Clamp(deltaY * 0.1f, -1f, 1f) * Mathf.Abs(deltaY);
					this.rotationY += deltaY;
					if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("RawMouseInput") == 0)
					{
						this.rotationY += accelY;
					}
					this.rotationY = Mathf.Clamp(this.rotationY, this.minimumY, this.maximumY);
				}
				if (PLSteamVR_AllPlatforms.XRSettingsenabled && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("VRSnapTurning") == bool.TrueString)
				{
					// Snap turning fires once the stick passes 0.55 and at most every 0.4 s; with
					// a 45-degree option and deltaX = -0.8, yaw drops by 45.
					if (Mathf.Abs(deltaX) > 0.55f)
					{
						if (Time.time - this.LastSnapTurnTime > 0.4f)
						{
							this.LastSnapTurnTime = Time.time;
							this.rotationX += PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VRSnapTurnAngle") * Mathf.Sign(deltaX);
							this.rotationX %= 360f;
						}
					}
					else
					{
						// Letting the stick fall back under the threshold clears the cooldown, so
						// the next push turns at once.
						this.LastSnapTurnTime = 0f;
					}
				}
				else
				{
					float accelX = Mathf.Clamp(deltaX * 0.1f, -1f, 1f) * Mathf.Abs(deltaX);
					this.rotationX += deltaX;
					if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("RawMouseInput") == 0)
					{
						this.rotationX += accelX;
					}
					// C# % keeps the sign, so yaw stays inside (-360, 360) rather than being made
					// positive.
					this.rotationX %= 360f;
				}
			}
		}
		// A NaN angle would spread through every later addition and into the transform, so it is
		// reset to 0 here.
		if (float.IsNaN(this.rotationX))
		{
			this.rotationX = 0f;
			Debug.Log("rotationX is NaN!");
		}
		if (float.IsNaN(this.rotationY))
		{
			this.rotationY = 0f;
			Debug.Log("rotationY is NaN!");
		}
		if (this.Active)
		{
			// Each step is capped at 35 * deltaTime * Clamp(pending, 0.2, 1). With deltaTime 0.02
			// and 10 degrees pending, the cap is 0.7 per frame; with 0.1 pending, the cap is 0.14,
			// so the last 0.1 is applied in one step. The lower bound of 0 means only positive
			// pending amounts are applied.
			float addX = Mathf.Clamp(this.rotationX_AddOverTime, 0f, 35f * Time.deltaTime * Mathf.Clamp(this.rotationX_AddOverTime, 0.2f, 1f));
			this.rotationX_AddOverTime -= addX;
			this.rotationX += addX;
			float addY = Mathf.Clamp(this.rotationY_AddOverTime, 0f, 35f * Time.deltaTime * Mathf.Clamp(this.rotationY_AddOverTime, 0.2f, 1f));
			this.rotationY_AddOverTime -= addY;
			this.rotationY += addY;
			if (this.IsVerticalMouseLook)
			{
				if (PLSteamVR_AllPlatforms.XRSettingsenabled && this.LocalInputEnabled)
				{
					// In XR the headset's pitch is copied rather than the stored angle, so
					// rotationY is ignored here.
					base.transform.localEulerAngles = new Vector3(PLCameraSystem.GetCenterEyeAnchor().eulerAngles.x, 0f, 0f);
					return;
				}
				// Pitch is negated so that positive rotationY looks up.
				base.transform.localEulerAngles = new Vector3(-this.rotationY, 0f, 0f);
				return;
			}
			else
			{
				if (PLSteamVR_AllPlatforms.XRSettingsenabled && this.LocalInputEnabled)
				{
					base.transform.localEulerAngles = new Vector3(0f, PLCameraSystem.GetCenterEyeAnchor().eulerAngles.y, 0f);
					return;
				}
				base.transform.localEulerAngles = new Vector3(0f, this.rotationX, 0f);
				return;
			}
		}
		else
		{
			// An inactive look component leaves its transform at zero local rotation.
			base.transform.localEulerAngles = Vector3.zero;
		}
	}
	private void Start()
	{
		// Freezing a Rigidbody's rotation keeps physics from turning the body against the angles
		// set in Update.
		if (base.GetComponent<Rigidbody>())
		{
			base.GetComponent<Rigidbody>().freezeRotation = true;
		}
		// These limits replace whatever minimumY and maximumY the inspector holds, so pitch is
		// always clamped to ±80 at runtime.
		this.minimumY = -80f;
		this.maximumY = 80f;
	}

	public PLMouseLook.RotationAxes axes;
	public float minimumX = -360f;
	public float maximumX = 360f;
	public float minimumY = -60f;
	public float maximumY = 60f;
	public bool Active = true;
	private float rotationY;
	private float rotationX;
	private float rotationY_AddOverTime;
	private float rotationX_AddOverTime;
	private float LastSnapTurnTime;
	/// <summary>
	/// Enables input reading and the XR headset copy; without it, only the eased offsets change the
	/// angles.
	/// </summary>
	public bool LocalInputEnabled;
	public bool IsVerticalMouseLook;
}
