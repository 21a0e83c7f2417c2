using UnityEngine;

// Desc: First-person camera of the viewed pawn: the near cameras sit at the pawn's camera, the far cameras at the same
// place relative to the ship exterior while the pawn is aboard a ship (as the pilot's first-person view does).
public class PLCameraMode_LocalPawn : PLCameraMode_GameBase
{
	public override bool ShouldShowInterior()
	{
		return true;
	}

	public override void UpdateCameraSystem(PLCameraSystem inSys)
	{
		base.UpdateCameraSystem(inSys);
		PLPawn pawn = PLNetworkManager.Instance.ViewedPawn;
		if (pawn == null || pawn.PawnCamera == null)
		{
			return;
		}
		inSys.CurrentTransformPositionOffsetNear = pawn.PawnCamera.position;
		inSys.CurrentTransformRotationOffsetNear = pawn.PawnCamera.rotation;
		if (pawn.CurrentShip != null && pawn.CurrentShip.Exterior != null && pawn.CurrentShip.InteriorDynamic != null)
		{
			Transform interior = pawn.CurrentShip.InteriorDynamic.transform;
			inSys.CurrentTransformFar = pawn.CurrentShip.Exterior.transform;
			inSys.CurrentTransformPositionOffsetFar = interior.InverseTransformPoint(pawn.PawnCamera.position);
			inSys.CurrentTransformRotationOffsetFar = Quaternion.Inverse(interior.rotation) * pawn.PawnCamera.rotation;
		}
		else
		{
			inSys.CurrentTransformPositionOffsetFar = pawn.PawnCamera.position;
			inSys.CurrentTransformRotationOffsetFar = pawn.PawnCamera.rotation;
		}
	}

	public override string GetModeString()
	{
		return "LocalPawn";
	}
}
