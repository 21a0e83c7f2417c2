/*
 * Aims the ship's sensor dish and tractor beam from the dish position using turret-style input.
 * Tick accumulates pitch and yaw in eRot and writes them to TractorBeamRotation, copying them to
 * SensorDishRotation while no target ship is set. UpdateCameraSystem places the far camera at the
 * dish, adds shake, and orients the camera and two UI roots from those rotations. Holding
 * ability_2 raises ZoomLevel, and GetFOV uses it to narrow the field of view.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PLCameraMode_SensorDish : PLCameraMode_Exterior
{
	public PLCameraMode_SensorDish(PLShipInfo inShip)
	{
		this.MyShipInfo = inShip;
	}

	public override void Tick(PLCameraSystem inSys)
	{
		base.Tick(inSys);
		if (this.MyShipInfo == null)
		{
			return;
		}
		// The sensitivity option, from 0 to 1, maps linearly to a factor from 0.025 to 0.8.
		float num = Mathf.Lerp(0.025f, 0.8f, PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("MouseSensitivity_Turret"));
		float num2 = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.turret_view_x, false) + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.turret_joystick_view_x, false) * PLInput.Instance.JoystickSensitivity(true);
		float num3 = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.turret_view_y, false) + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.turret_joystick_view_y, false) * PLInput.Instance.JoystickSensitivity(true);
		// Aim input is dropped while reload, ctrl or zoom-to-target is held, or while any menu is
		// open.
		if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.reload) || PLInput.Instance.GetButton(PLInputBase.EInputActionName.toggle_ctrl) || PLInput.Instance.GetButton(PLInputBase.EInputActionName.zoom_to_target) || PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() > 0 || PLTabMenu.Instance.TabMenuActive)
		{
			num2 = 0f;
			num3 = 0f;
		}
		float num4 = 1f;
		if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
		{
			num4 *= -1f;
		}
		num2 *= num * num4;
		num3 *= num;
		// Zoom rises or falls at 2 per second, so full zoom takes half a second; the result stays
		// within 0 to 1.
		if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.ability_2))
		{
			this.ZoomLevel += Time.deltaTime * 2f;
		}
		else
		{
			this.ZoomLevel -= Time.deltaTime * 2f;
		}
		this.ZoomLevel = Mathf.Clamp01(this.ZoomLevel);
		// Invalid rotations are replaced before use: the dish rotation with identity, and eRot
		// with the dish angles.
		if (!PLGlobal.IsQuaternionValid(this.MyShipInfo.SensorDishRotation))
		{
			this.MyShipInfo.SensorDishRotation = Quaternion.identity;
		}
		if (!PLGlobal.IsVector3Valid(this.eRot))
		{
			this.eRot = this.MyShipInfo.SensorDishRotation.eulerAngles;
		}
		// Target ID -1 means no target, and eRot then follows the dish. When a target is just
		// dropped, the dish is first turned to the last aim so aiming continues from there. While
		// a target is set, eRot keeps its own value.
		if (this.MyShipInfo.SensorDishTargetShipID == -1)
		{
			if (this.cachedHasTarget)
			{
				this.cachedHasTarget = false;
				this.MyShipInfo.SensorDishRotation.eulerAngles = this.eRot;
			}
			this.eRot = this.MyShipInfo.SensorDishRotation.eulerAngles;
		}
		else
		{
			this.cachedHasTarget = true;
		}
		this.eRot.y = this.eRot.y + num2;
		if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Turret") == bool.TrueString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Turret") == "true")
		{
			this.eRot.x = this.eRot.x + num3;
		}
		else
		{
			this.eRot.x = this.eRot.x - num3;
		}
		// Each angle is folded once into the range from -180 to 180; for example, a pitch of 350
		// becomes -10, so the ±88 pitch clamp works around zero.
		if (this.eRot.y < -180f)
		{
			this.eRot.y = this.eRot.y + 360f;
		}
		if (this.eRot.x < -180f)
		{
			this.eRot.x = this.eRot.x + 360f;
		}
		if (this.eRot.y > 180f)
		{
			this.eRot.y = this.eRot.y - 360f;
		}
		if (this.eRot.x > 180f)
		{
			this.eRot.x = this.eRot.x - 360f;
		}
		this.eRot.y = this.eRot.y % 360f;
		this.eRot.x = Mathf.Clamp(this.eRot.x, -88f, 88f);
		// The tractor beam always follows the aim, and the dish follows it only while no target is
		// set.
		this.MyShipInfo.TractorBeamRotation = Quaternion.Euler(this.eRot.x, this.eRot.y, 0f);
		if (this.MyShipInfo.SensorDishTargetShipID == -1)
		{
			this.MyShipInfo.SensorDishRotation = this.MyShipInfo.TractorBeamRotation;
		}
		// The outside-world UI and crosshair are activated unless the abyss map is on screen.
		if (PLAbyssShipInfo.Instance == null || !PLAbyssShipInfo.Instance.Map.ShowOnScreen)
		{
			PLUIOutsideWorldUI.Instance.Activate();
			PLUIOutsideWorldUI.Instance.ActivateShipCrosshairHUD();
		}
	}

	public override float GetFOV(bool isMainCamera)
	{
		// Full zoom keeps 45% of the base field of view; 60 degrees becomes 27.
		return base.GetFOV(isMainCamera) * (1f - this.ZoomLevel * 0.55f);
	}

	public override void BeginMode(PLCameraSystem inSys)
	{
		base.BeginMode(inSys);
		// Aiming starts from the tractor beam's current rotation.
		this.eRot = this.MyShipInfo.TractorBeamRotation.eulerAngles;
	}

	public override string GetModeString()
	{
		return "SensorDish";
	}

	public override bool ShouldOccludeFlaresOnExteriorRaycastLayer()
	{
		return false;
	}

	public override void UpdateCameraSystem(PLCameraSystem inSys)
	{
		base.UpdateCameraSystem(inSys);
		// With no transform to follow, the far offset is the dish position plus shake, used as it
		// is.
		inSys.CurrentTransformFar = null;
		inSys.CurrentTransformNear = null;
		if (this.MyShipInfo != null && !this.MyShipInfo.HasBeenDestroyed && this.MyShipInfo.Exterior != null)
		{
			inSys.CurrentTransformPositionOffsetFar = this.MyShipInfo.GetSensorDishPosition() + this.shakeOffset;
			// Without a target the camera looks along the dish, and with a target it looks along
			// the tractor beam aim.
			if (this.MyShipInfo.SensorDishTargetShipID == -1)
			{
				inSys.CurrentTransformRotationOffsetFar = this.MyShipInfo.SensorDishRotation * this.shakeOffsetRot;
			}
			else
			{
				inSys.CurrentTransformRotationOffsetFar = this.MyShipInfo.TractorBeamRotation * this.shakeOffsetRot;
			}
			PLUIOutsideWorldUI.Instance.SensorDishUIRoot.transform.position = this.MyShipInfo.GetSensorDishPosition();
			PLUIOutsideWorldUI.Instance.SensorDishUIRoot.transform.rotation = this.MyShipInfo.SensorDishRotation;
			PLUIOutsideWorldUI.Instance.TractorBeamUIRoot.transform.position = this.MyShipInfo.GetSensorDishPosition();
			PLUIOutsideWorldUI.Instance.TractorBeamUIRoot.transform.rotation = this.MyShipInfo.TractorBeamRotation;
		}
	}

	public PLShipInfo MyShipInfo;

	/// <summary>
	/// Aim angles in degrees, with x as pitch and y as yaw.
	/// </summary>
	private Vector3 eRot;

	/// <summary>
	/// Whether the previous Tick saw a target, used to detect the frame on which it is dropped.
	/// </summary>
	private bool cachedHasTarget;

	/// <summary>
	/// Runs from 0 to 1 and scales down the field of view in GetFOV.
	/// </summary>
	public float ZoomLevel;
}
