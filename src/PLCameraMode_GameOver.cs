/*
 * Game-over camera mode: every update it turns on all main and local-pawn cameras. It places the
 * camera 20 units up and 20 along x from the last recorded player ship position, looking back at
 * that point. Extra culling bits are ORed onto the exterior masks, and once a player ship exists
 * again it asks for the local pawn mode.
 */
using UnityEngine;

public class PLCameraMode_GameOver : PLCameraMode_Exterior {
    private Vector3 m_TargetPoint;

    public override void BeginMode(PLCameraSystem inSys) {
        base.BeginMode(inSys);
    }

    public override int GetMainCameraLayerCullingMask() {
        return base.GetMainCameraLayerCullingMask() | 0x2000000;
    }

    public override int GetLocalPawnCameraCullingMask() {
        return base.GetLocalPawnCameraCullingMask() | 0x1000000;
    }

    public override void UpdateCameraSystem(PLCameraSystem inSys) {
        base.UpdateCameraSystem(inSys);
        if (PLEncounterManager.Instance.PlayerShip != null) {
            // The mode change is only requested here; the rest of this update still runs.
            PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_LocalPawn());
        }

        inSys.SetCurrentTransformBoth(null);
        if (inSys.CurrentSubSystem != null) {
            Camera[] mainCameras = inSys.CurrentSubSystem.MainCameras;
            foreach (Camera camera in mainCameras) {
                if (!camera.gameObject.activeSelf) {
                    camera.gameObject.SetActive(true);
                }
            }

            mainCameras = inSys.CurrentSubSystem.LocalPawnCameras;
            foreach (Camera camera2 in mainCameras) {
                if (!camera2.gameObject.activeSelf) {
                    camera2.gameObject.SetActive(true);
                }
            }
        }

        if (PLServer.Instance != null) {
            m_TargetPoint = PLServer.Instance.LastPSPos;
        }

        // Example: target (0,0,0) puts the camera at (20,20,0), looking along about
        // (-0.71,-0.71,0). The target keeps its last value while PLServer.Instance is null.
        Vector3 vector = m_TargetPoint + new Vector3(20f, 20f, 0f);
        inSys.SetCurrentTransformPositionOffsetBoth(vector);
        inSys.SetCurrentTransformRotationOffsetBoth(
            PLGlobal.SafeLookRotation((m_TargetPoint - vector).normalized));
    }

    public override string GetModeString() {
        return "GameOver";
    }
}
