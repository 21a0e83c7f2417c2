/*
 * Enables this camera only while the local pawn exists and has free camera mode on. While enabled,
 * it flies the camera by input in its own rotated frame, and the zoom axis sets the speed within 5
 * to 150.
 */
using UnityEngine;

public class PLFixedCamera : MonoBehaviour
{
	private void Update()
	{
		if(PLNetworkManager.Instance.MyLocalPawn != null)
		{
			if(PLNetworkManager.Instance.MyLocalPawn.FreeCameraEnabled)
			{
				base.GetComponent<Camera>().enabled = true;
				this.FreeCameraSpeed = Mathf.Clamp(this.FreeCameraSpeed + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.CameraZoomIn, false), 5f, 150f);
				Vector3 vector = new Vector3(PLInput.GetVirtualAxis(PLInputBase.EInputActionName.CameraLookRight, PLInputBase.EInputActionName.CameraLookLeft, PLInputBase.EInputActionName.Unused90), PLInput.GetVirtualAxis(PLInputBase.EInputActionName.CameraMoveUp, PLInputBase.EInputActionName.CameraMoveDown, PLInputBase.EInputActionName.Unused90), PLInput.GetVirtualAxis(PLInputBase.EInputActionName.MoveForward, PLInputBase.EInputActionName.MoveBackward, PLInputBase.EInputActionName.Unused90));
				// Input is rotated by the camera's orientation, so forward input moves along the
				// view direction; at speed 20, a forward axis of 1 moves 20 units per second.
				base.transform.position += base.transform.rotation * vector * this.FreeCameraSpeed * Time.deltaTime;
				return;
			}
			base.GetComponent<Camera>().enabled = false;
		}
		else
		{
			base.GetComponent<Camera>().enabled = false;
		}
	}

	private float FreeCameraSpeed = 1f;
}
