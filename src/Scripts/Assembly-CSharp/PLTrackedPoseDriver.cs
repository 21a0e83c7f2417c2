/*
 * Extends Unity's TrackedPoseDriver for XR. Each instance is in the static list while enabled.
 * After the base class applies the tracked pose, and while the server's local reflection flip is
 * active, it mirrors that pose left to right. It also swaps the two eyes' matrices on its own
 * camera and on OtherCamerasToUpdate. When the flip ends, every camera's matrices are reset once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SpatialTracking;

public class PLTrackedPoseDriver : TrackedPoseDriver
{
    protected override void OnEnable()
    {
        base.OnEnable();
        // The camera may be null. HandleSwapStereoMatrices skips a null camera.
        this.m_Camera = base.GetComponent<Camera>();
        PLTrackedPoseDriver.AllPLTrackedPoseDrivers.Add(this);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        PLTrackedPoseDriver.AllPLTrackedPoseDrivers.Remove(this);
    }

    protected override void PerformUpdate()
    {
        base.PerformUpdate();
        if (PLSteamVR_AllPlatforms.XRSettingsenabled)
        {
            if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
            {
                // The base update rewrites the pose each frame, so the mirror never builds up.
                // Position (0.2, 1.6, 0) becomes (−0.2, 1.6, 0) and yaw 30° becomes −30°.
                base.gameObject.transform.localEulerAngles = Vector3.Scale(base.gameObject.transform.localEulerAngles, new Vector3(1f, -1f, -1f));
                base.gameObject.transform.localPosition = Vector3.Scale(base.gameObject.transform.localPosition, new Vector3(-1f, 1f, 1f));
            }
            else
            {
                this.firstFrameFlipHandled = false;
            }
            this.HandleSwapStereoMatrices(this.m_Camera);
            foreach (Camera camera in this.OtherCamerasToUpdate)
            {
                // The extra cameras copy the pose after mirroring, so they follow the flipped
                // view.
                camera.transform.localRotation = base.gameObject.transform.localRotation;
                camera.transform.localPosition = base.gameObject.transform.localPosition;
                this.HandleSwapStereoMatrices(camera);
            }
            if (PLServer.Instance == null || !PLServer.Instance.IsReflection_FlipIsActiveLocal)
            {
                // Cleared only after the loop, so on the first frame without the flip the main
                // camera and each extra camera all get their reset.
                this.stereoViewMatricesOveridden = false;
            }
        }
    }

    private void SwapLeftRightStereoCameraMatrices(Camera camera)
    {
        // Resetting first makes each frame swap Unity's computed matrices. Swapping the overridden
        // ones again would switch the eyes back every other frame.
        camera.ResetStereoViewMatrices();
        camera.ResetStereoProjectionMatrices();
        // The left eye's matrices are saved before they are overwritten by the right eye's.
        Matrix4x4 stereoViewMatrix = camera.GetStereoViewMatrix(Camera.StereoscopicEye.Left);
        Matrix4x4 stereoProjectionMatrix = camera.GetStereoProjectionMatrix(Camera.StereoscopicEye.Left);
        camera.SetStereoViewMatrix(Camera.StereoscopicEye.Left, camera.GetStereoViewMatrix(Camera.StereoscopicEye.Right));
        camera.SetStereoViewMatrix(Camera.StereoscopicEye.Right, stereoViewMatrix);
        camera.SetStereoProjectionMatrix(Camera.StereoscopicEye.Left, camera.GetStereoProjectionMatrix(Camera.StereoscopicEye.Right));
        camera.SetStereoProjectionMatrix(Camera.StereoscopicEye.Right, stereoProjectionMatrix);
    }

    private void UndoSwapLeftRightStereoCameraMatrices(Camera camera)
    {
        // Returns the camera to the view and projection matrices Unity computes for each eye.
        camera.ResetStereoViewMatrices();
        camera.ResetStereoProjectionMatrices();
    }

    private void HandleSwapStereoMatrices(Camera camera)
    {
        if (camera == null)
        {
            return;
        }
        if (PLSteamVR_AllPlatforms.XRSettingsenabled && PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
        {
            this.SwapLeftRightStereoCameraMatrices(camera);
            this.stereoViewMatricesOveridden = true;
            return;
        }
        if (this.stereoViewMatricesOveridden)
        {
            this.UndoSwapLeftRightStereoCameraMatrices(camera);
        }
    }

    public static List<PLTrackedPoseDriver> AllPLTrackedPoseDrivers = new List<PLTrackedPoseDriver>();

    public Camera[] OtherCamerasToUpdate;

    public PLTrackedPoseDriver_Camera CameraType;

    private Camera m_Camera;

    private bool stereoViewMatricesOveridden;

    private bool firstFrameFlipHandled;

    private Quaternion flipLocalRotationOffset;

    private Vector3 flipLocalPositionOffset;

    private Vector3 lastHeadPos;

    private Quaternion lastHeadRot;
}
