/*
 * Before each camera culls, runs the chair UI singleton's post-orientation late update when one
 * exists, whether or not XR is enabled.
 */
using UnityEngine;

public class PLVRPositionOverride : MonoBehaviour
{
	public PLCameraSystem MyCameraSystem;

	public bool TEMP_LockPosition;

	private void OnPreCull()
	{
		if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
		{
			if (PLLCChairUI.Instance != null)
			{
				PLLCChairUI.Instance.LateUpdateAfterCameraOrientation();
			}
		}
		else if (PLLCChairUI.Instance != null)
		{
			PLLCChairUI.Instance.LateUpdateAfterCameraOrientation();
		}
	}
}
