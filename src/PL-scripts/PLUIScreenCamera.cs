/*
 * Throttles how often a UI-screen camera redraws, using a frame-rate option. On frames between
 * allowed renders it culls every layer and skips clearing.
 */
using UnityEngine;

public class PLUIScreenCamera : MonoBehaviour
{
	public UIPanel RootPanel;

	private float LastRenderScreenTextureTime;

	private int cameraCullingMask;

	private void Start()
	{
		// Caches the configured mask so that it can be restored after frames where the camera was
		// zeroed.
		this.cameraCullingMask = base.GetComponent<Camera>().cullingMask;
	}

	private void LateUpdate()
	{
		if (PLXMLOptionsIO.Instance != null && PLCameraSystem.Instance != null && PLCameraSystem.Instance.CurrentCameraMode != null)
		{
			// Redraws only when the interval has elapsed and the interior is shown. On other
			// frames, a mask of 0 with no clear draws nothing and leaves the previous image.
			if (Time.time - this.LastRenderScreenTextureTime >= PLUIScreenCamera.GetMinDelayRenderTime(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ScreensFrameRateLimitSelector")) && PLCameraSystem.Instance.CurrentCameraMode.ShouldShowInterior())
			{
				base.GetComponent<Camera>().cullingMask = this.cameraCullingMask;
				base.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
				this.LastRenderScreenTextureTime = Time.time;
				return;
			}
			base.GetComponent<Camera>().cullingMask = 0;
			base.GetComponent<Camera>().clearFlags = CameraClearFlags.Nothing;
		}
	}

	/// <summary>
	/// Maps the selector to seconds between renders. For example, 3 gives 0.0333 s, about 30
	/// renders per second. Any unlisted value returns -0.1, which the elapsed-time test always
	/// passes, so the camera renders every frame.
	/// </summary>
	public static float GetMinDelayRenderTime(int inFrameRate)
	{
		float result = 0.5f;
		switch (inFrameRate)
		{
		case 1:
			result = 0.008333334f;
			break;
		case 2:
			result = 0.016666668f;
			break;
		case 3:
			result = 0.033333335f;
			break;
		case 4:
			result = 0.06666667f;
			break;
		case -1:
		case 0:
		default:
			result = -0.1f;
			break;
		}
		return result;
	}
}
