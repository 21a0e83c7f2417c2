/*
 * Keeps the camera system in main menu mode, clearing console and ship log text when switching
 * into it, and blanks the bottom info bar each frame.
 */
using UnityEngine;

public class PLMainMenuCamera : MonoBehaviour
{
	private void Update()
	{
		if (PLCameraSystem.Instance != null && PLCameraSystem.Instance.GetModeString() != "MainMenu")
		{
			PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_MainMenu(this));
			PLNetworkManager.Instance.ConsoleText.Clear();
			PLNetworkManager.Instance.ShipLogText.Clear();
		}
		PLGlobal.Instance.SetBottomInfo("", "", "", "");
	}
}
