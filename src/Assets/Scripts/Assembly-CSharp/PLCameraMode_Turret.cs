/*
 * Camera mode that views from the turret with a given ID on a given ship. Tick checks the server's
 * record of who controls the turret, reads zoom input and clamps ZoomLevel. GetFOV narrows the
 * base field of view as zoom rises. UpdateCameraSystem activates the cameras and turret HUD and
 * attaches the camera to the turret, building the transform by hand under XR. EndMode turns the
 * HUD off again.
 */
using UnityEngine;

public class PLCameraMode_Turret : PLCameraMode_Exterior
{
	public PLShipInfoBase ShipInfo
	{
		get
		{
			return this.m_ShipInfo;
		}
		set
		{
			this.m_ShipInfo = value;
		}
	}

	public PLTurret GetTurret()
	{
		if (this.ShipInfo != null)
		{
			return this.ShipInfo.GetTurretAtID(this.m_TurretID);
		}
		return null;
	}

	public PLCameraMode_Turret(int turretID, PLShipInfoBase shipInfo)
	{
		this.m_TurretID = turretID;
		this.m_ShipInfo = shipInfo;
		// Reads Exterior from the ship, so shipInfo must not be null.
		this.LookRotation = this.m_ShipInfo.Exterior.transform.rotation;
	}

	public override void BeginMode(PLCameraSystem inSys)
	{
		base.BeginMode(inSys);
		Debug.Log("CameraModeTurret BeginMode");
	}

	public override void Tick(PLCameraSystem inSys)
	{
		base.Tick(inSys);
		if (!PLServer.Instance || this.m_ShipInfo == null)
		{
			return;
		}
		int currentTurretControllerPlayerID = this.m_ShipInfo.GetCurrentTurretControllerPlayerID(this.m_TurretID);
		// On a non-master client, the turret is deactivated once the server has not listed the
		// local player as controller for 4 seconds in a row. The timer resets whenever the player
		// is confirmed, and the master client never counts.
		if (!PhotonNetwork.isMasterClient && currentTurretControllerPlayerID != (int)PLNetworkManager.Instance.LocalPlayerID)
		{
			this.LocalPlayer_InTurret_TimeWithoutVerificationByServer += Time.deltaTime;
			if (this.LocalPlayer_InTurret_TimeWithoutVerificationByServer > 4f)
			{
				this.LocalPlayer_InTurret_TimeWithoutVerificationByServer = 0f;
				if (this.m_ShipInfo.GetTurretAtID(this.m_TurretID) != null)
				{
					this.m_ShipInfo.GetTurretAtID(this.m_TurretID).DeActivate();
				}
			}
		}
		else
		{
			this.LocalPlayer_InTurret_TimeWithoutVerificationByServer = 0f;
		}
		// Zoom reacts only while a controlling player resolves. Sounds play on that player's
		// object: zoom-in once per press, and zoom-out only if there was zoom to undo.
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.m_ShipInfo.GetCurrentTurretControllerPlayerID(this.m_TurretID));
		if (playerFromPlayerID != null)
		{
			GameObject gameObject = playerFromPlayerID.gameObject;
			if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.zoom))
			{
				if (!this.ZoomSFX && gameObject != null)
				{
					PLMusic.PostEvent("play_sx_ship_turret_zoom_in", gameObject);
					this.ZoomSFX = true;
				}
				// Zoom changes at 2 units per second in either direction.
				this.ZoomLevel += Time.deltaTime * 2f;
			}
			else
			{
				if (this.ZoomSFX && gameObject != null && this.ZoomLevel > 0f)
				{
					PLMusic.PostEvent("play_sx_ship_turret_zoom_out", gameObject);
					this.ZoomSFX = false;
				}
				this.ZoomLevel -= Time.deltaTime * 2f;
			}
		}
		float num = 1f;
		if (this.m_ShipInfo != null && playerFromPlayerID != null && playerFromPlayerID.Talents != null)
		{
			// Talent 30 raises the maximum zoom by 0.15 per rank, so rank 2 allows up to 1.3.
			num = 1f + (int)playerFromPlayerID.Talents[30] * 0.15f;
		}
		if (PLUITurretUI.Instance != null)
		{
			PLUITurretUI.Instance.Activate();
		}
		this.ZoomLevel = Mathf.Clamp(this.ZoomLevel, 0f, num);
	}

	public override void EndMode(PLCameraSystem inSys)
	{
		Debug.Log("CameraModeTurret EndMode");
		base.EndMode(inSys);
		if (this.m_ShipInfo != null)
		{
			PLTurret turretAtID = this.m_ShipInfo.GetTurretAtID(this.m_TurretID);
			if (turretAtID != null && turretAtID.TurretInstance != null)
			{
				turretAtID.TurretInstance.TurretHUD.enabled = false;
			}
		}
	}

	public override float GetFOV(bool isMainCamera)
	{
		// Zoom 1 leaves 45% of the base FOV, and zoom 1.3 leaves 28.5%.
		return base.GetFOV(isMainCamera) * (1f - this.ZoomLevel * 0.55f);
	}

	public override string GetModeString()
	{
		return "Turret";
	}

	public override bool ShouldShowLateFog()
	{
		return false;
	}

	public override bool ShouldShowLateSunShafts()
	{
		return true;
	}

	public override int GetMainCameraLayerCullingMask()
	{
		// Adds layer 25 (1 << 25) to the base mask.
		return base.GetMainCameraLayerCullingMask() | 33554432;
	}

	public override int GetLocalPawnCameraCullingMask()
	{
		// Renders only layer 24 (1 << 24).
		return 16777216;
	}

	public override void UpdateCameraSystem(PLCameraSystem inSys)
	{
		base.UpdateCameraSystem(inSys);
		if (inSys.CurrentCameraMode != null)
		{
			foreach (Camera camera in inSys.CurrentSubSystem.MainCameras)
			{
				if (!camera.gameObject.activeSelf)
				{
					camera.gameObject.SetActive(true);
				}
			}
			foreach (Camera camera2 in inSys.CurrentSubSystem.LocalPawnCameras)
			{
				if (!camera2.gameObject.activeSelf)
				{
					camera2.gameObject.SetActive(true);
				}
			}
		}
		if (this.m_ShipInfo != null)
		{
			PLTurret turretAtID = this.m_ShipInfo.GetTurretAtID(this.m_TurretID);
			if (turretAtID != null && turretAtID.TurretInstance != null)
			{
				turretAtID.TurretInstance.TurretHUD.enabled = true;
				// The HUD is given the encounter manager's player ship, not m_ShipInfo.
				turretAtID.TurretInstance.TurretHUD.MyShipInfo = PLEncounterManager.Instance.PlayerShip;
				turretAtID.TurretInstance.TurretHUD.MyTurret = turretAtID;
				// Under XR the camera is detached and placed by hand. It sits 1.4 units above the
				// turret's parent plus shake, rotated by the parent's rotation times
				// VRViewRotationOffset. When ApplyCameraOffset is true it moves 0.781126 toward
				// the parent's left. Near and far are set to the same pose.
				if (PLSteamVR_AllPlatforms.XRSettingsenabled)
				{
					inSys.SetCurrentTransformBoth(null);
					inSys.CurrentTransformPositionOffsetNear = turretAtID.TurretInstance.transform.parent.position + turretAtID.fastLerpCameraShakeRot * turretAtID.fastLerpCameraShake + turretAtID.TurretInstance.transform.parent.up * 1.4f;
					inSys.CurrentTransformRotationOffsetNear = turretAtID.TurretInstance.transform.parent.rotation * turretAtID.VRViewRotationOffset;
					if (turretAtID.ApplyCameraOffset())
					{
						inSys.CurrentTransformPositionOffsetNear -= turretAtID.TurretInstance.transform.parent.right * 0.781126f;
					}
					inSys.CurrentTransformPositionOffsetFar = inSys.CurrentTransformPositionOffsetNear;
					inSys.CurrentTransformRotationOffsetFar = inSys.CurrentTransformRotationOffsetNear;
					return;
				}
				// Outside XR the camera follows the turret's camera transform, offset by a tenth
				// of the turret shake plus a fifth of the mode's shake.
				inSys.SetCurrentTransformBoth(turretAtID.TurretInstance.MyCameraTransform);
				inSys.SetCurrentTransformPositionOffsetBoth(0.1f * (turretAtID.fastLerpCameraShakeRot * turretAtID.fastLerpCameraShake + base.shakeOffset * 0.2f));
				inSys.SetCurrentTransformRotationOffsetBoth(base.shakeOffsetRot);
			}
		}
	}

	private int m_TurretID;

	private PLShipInfoBase m_ShipInfo;

	public float ZoomLevel;

	private float smoothDistance;

	private Quaternion LookRotation;

	private bool ZoomSFX;

	private float vrRotationX;

	private float LocalPlayer_InTurret_TimeWithoutVerificationByServer;

	private float yMinLimit = -80f;

	private float yMaxLimit = 80f;
}
