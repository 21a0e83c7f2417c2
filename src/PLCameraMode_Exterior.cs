/*
 * Drives the exterior camera: each Tick eases a random position and rotation jitter toward a
 * target set by the local pawn's CameraShake and the player's CameraShake option. Entering the
 * mode fixes bloom intensity, and each camera update sets a long shadow distance.
 */
using UnityEngine;

public class PLCameraMode_Exterior : PLCameraMode_GameBase {
    protected Vector3 shakeOffset;

    protected Quaternion shakeOffsetRot;

    public override int GetLocalPawnCameraCullingMask() {
        return 0;
    }

    public override Camera GetACamera(PLCameraSystem inSys) {
        return inSys.CurrentSubSystem.MainCameras[0];
    }

    public override void BeginMode(PLCameraSystem inSys) {
        base.BeginMode(inSys);
        foreach (SENaturalBloomAndDirtyLens myBloom in inSys.CurrentSubSystem.MyBlooms) {
            if (myBloom != null) {
                myBloom.bloomIntensity = 0.2f;
            }
        }
    }

    public override void Tick(PLCameraSystem inSys) {
        base.Tick(inSys);
        float num = 0f;
        if (PLNetworkManager.Instance.MyLocalPawn != null) {
            num = PLNetworkManager.Instance.MyLocalPawn.CameraShake;
        }

        float floatValue = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("CameraShake");
        // One random point inside the unit sphere feeds both offsets. With shake 5 and option 1,
        // position amplitude 5*5*0.04 = 1.0 clamps to 0.35, and rotation 25 clamps to 5 degrees.
        Vector3 onUnitSphere = Random.insideUnitSphere;
        shakeOffset = Vector3.Lerp(shakeOffset,
            onUnitSphere * Mathf.Clamp(num * num * 0.04f * floatValue, 0f, 0.35f),
            Mathf.Clamp01(Time.deltaTime * 16f));
        shakeOffsetRot = Quaternion.Lerp(shakeOffsetRot,
            Quaternion.Euler(onUnitSphere * Mathf.Clamp(num * num * floatValue, 0f, 5f)),
            Mathf.Clamp01(Time.deltaTime * 6f));
    }

    public override void UpdateCameraSystem(PLCameraSystem inSys) {
        base.UpdateCameraSystem(inSys);
        QualitySettings.shadowDistance = 2500f;
    }
}
