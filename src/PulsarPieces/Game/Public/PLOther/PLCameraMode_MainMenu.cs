using UnityEngine;

// Desc: The main menu's camera: both camera layers sit at the scene's PLMainMenuCamera.
public class PLCameraMode_MainMenu : PLCameraMode
{
	private PLMainMenuCamera m_MenuCamera;

	public PLCameraMode_MainMenu(PLMainMenuCamera inMenuCamera)
	{
		m_MenuCamera = inMenuCamera;
	}

	public override void UpdateCameraSystem(PLCameraSystem inSys)
	{
		base.UpdateCameraSystem(inSys);
		if (m_MenuCamera != null)
		{
			inSys.SetCurrentTransformBoth(m_MenuCamera.transform);
			inSys.SetCurrentTransformPositionOffsetBoth(Vector3.zero);
			inSys.SetCurrentTransformRotationOffsetBoth(Quaternion.identity);
		}
	}

	public override string GetModeString()
	{
		return "MainMenu";
	}
}
