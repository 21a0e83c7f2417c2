/*
 * Provides a free-flying camera that records two poses and plays back a move between them. In free
 * mode Tick steers the camera with the turret view axes and the movement buttons, at a speed that
 * the zoom axis sets. Jump stores the start pose, crouch stores the end pose, and releasing the
 * pilot-seat switch starts playback, which interpolates from the start pose to the end pose.
 * UpdateCameraSystem places the camera at CurrentPos and CurrentRot, re-expressed relative to the
 * viewed pawn's ship when there is one.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PLCameraMode_Scripted : PLCameraMode_GameBase
{
	public override void BeginMode(PLCameraSystem inSys)
	{
		base.BeginMode(inSys);
		// With no viewed pawn, the previous pose is kept.
		if (PLNetworkManager.Instance.ViewedPawn != null)
		{
			this.CurrentPos = PLNetworkManager.Instance.ViewedPawn.PawnCamera.transform.position;
			this.CurrentRot = PLNetworkManager.Instance.ViewedPawn.PawnCamera.transform.rotation;
		}
	}

	public override string GetModeString()
	{
		if (!this.IsPlayingBack)
		{
			return "Scripted";
		}
		return "LocalPawn";
	}

	public override void Tick(PLCameraSystem inSys)
	{
		base.Tick(inSys);
		// Each unit of zoom axis changes Speed by 0.1, and Speed is held between 1 and 5.
		this.Speed += PLInput.Instance.GetAxis(PLInputBase.EInputActionName.camera_zoom, false) * 0.1f;
		this.Speed = Mathf.Clamp(this.Speed, 1f, 5f);
		if (!this.IsPlayingBack)
		{
			float axis = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.turret_view_x, false);
			float num = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.turret_view_y, false) * -1f;
			this.x += axis;
			this.y += num;
			this.CurrentRot = Quaternion.Euler(this.y, this.x, 0f);
			// At full axis the camera moves 5 * Speed units per second along its own forward,
			// right and up; at Speed 2, holding forward covers 10 units per second.
			this.CurrentPos += (this.CurrentRot * Vector3.forward).normalized * this.Speed * 5f * Time.deltaTime * PLInput.GetVirtualAxis(PLInputBase.EInputActionName.move_forward, PLInputBase.EInputActionName.move_back, PLInputBase.EInputActionName.walk);
			this.CurrentPos += (this.CurrentRot * Vector3.right).normalized * this.Speed * 5f * Time.deltaTime * PLInput.GetVirtualAxis(PLInputBase.EInputActionName.move_right, PLInputBase.EInputActionName.move_left, PLInputBase.EInputActionName.walk);
			this.CurrentPos += (this.CurrentRot * Vector3.up).normalized * this.Speed * 5f * Time.deltaTime * PLInput.GetVirtualAxis(PLInputBase.EInputActionName.move_up, PLInputBase.EInputActionName.move_down, PLInputBase.EInputActionName.walk);
			if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.jump))
			{
				this.Playback_StartPos = this.CurrentPos;
				this.Playback_StartRot = this.CurrentRot;
			}
			if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.crouch))
			{
				this.Playback_EndPos = this.CurrentPos;
				this.Playback_EndRot = this.CurrentRot;
			}
			// Enters playback with the progress reset to 0.
			if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.switch_pilots_seat))
			{
				this.IsPlayingBack = true;
				this.PlaybackAlpha = 0f;
				return;
			}
		}
		else
		{
			// Releasing the switch again cancels playback and returns control from the current
			// pose.
			if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.switch_pilots_seat))
			{
				this.IsPlayingBack = false;
			}
			// Progress grows by Speed * 0.1 per second, so reaching the end pose takes 10 / Speed
			// seconds (5 seconds at Speed 2). The camera then holds there until progress passes
			// 1.5 and free mode resumes.
			this.PlaybackAlpha += this.Speed * Time.deltaTime * 0.1f;
			if (this.PlaybackAlpha > 1.5f)
			{
				this.IsPlayingBack = false;
			}
			this.CurrentPos = Vector3.Lerp(this.Playback_StartPos, this.Playback_EndPos, Mathf.Clamp01(this.PlaybackAlpha));
			this.CurrentRot = Quaternion.Slerp(this.Playback_StartRot, this.Playback_EndRot, Mathf.Clamp01(this.PlaybackAlpha));
		}
	}

	public override bool ShouldShowInterior()
	{
		return true;
	}

	public override void UpdateCameraSystem(PLCameraSystem inSys)
	{
		inSys.CurrentTransformNear = null;
		// The spectating line is shown only for another player's pawn.
		if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn != PLNetworkManager.Instance.MyLocalPawn && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null)
		{
			PLGlobal.Instance.SetBottomInfo("spectating " + PLNetworkManager.Instance.ViewedPawn.GetPlayer().GetPlayerName(false), "", "", "");
		}
		inSys.SetCurrentTransformPositionOffsetBoth(this.CurrentPos);
		inSys.SetCurrentTransformRotationOffsetBoth(this.CurrentRot);
		// Inside a ship, the far camera follows the exterior and the position is converted into
		// the interior's local space. Otherwise both cameras are detached and use the pose
		// directly.
		if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip != null)
		{
			inSys.CurrentTransformFar = PLNetworkManager.Instance.ViewedPawn.CurrentShip.Exterior.transform;
			Vector3 currentTransformPositionOffsetFar = PLNetworkManager.Instance.ViewedPawn.CurrentShip.InteriorDynamic.transform.InverseTransformPoint(this.CurrentPos);
			inSys.CurrentTransformPositionOffsetFar = currentTransformPositionOffsetFar;
			inSys.CurrentTransformRotationOffsetFar = this.CurrentRot;
			return;
		}
		inSys.SetCurrentTransformBoth(null);
		inSys.SetCurrentTransformPositionOffsetBoth(this.CurrentPos);
		inSys.SetCurrentTransformRotationOffsetBoth(this.CurrentRot);
	}

	private float Speed = 1f;

	private Vector3 CurrentPos;

	private Quaternion CurrentRot;

	private float x;

	private float y;

	private bool IsPlayingBack;

	private float PlaybackAlpha;

	/// <summary>
	/// The poses set by jump (start) and crouch (end) are the playback endpoints.
	/// </summary>
	private Vector3 Playback_StartPos;

	private Quaternion Playback_StartRot;

	private Vector3 Playback_EndPos;

	private Quaternion Playback_EndRot;
}
