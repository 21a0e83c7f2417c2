/*
 * Moves an on-screen cursor image from gamepad axes when the virtual cursor option, or recent
 * controller cursor use, calls for it. Otherwise it hides the image and recentres.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLVirtualCursor : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so the last instance started wins.
	/// </summary>
	public static PLVirtualCursor Instance;

	public Image CursorImage;

	public Vector2 ScreenPos;

	private void Start()
	{
		Instance = this;
	}

	private void Update()
	{
		// The option alone is not enough: the mouse cursor must also be in free mode.
		bool flag = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("UseVirtualCursor") == "true" && UnityEngine.EventSystems.PLStandaloneInputModule.MouseCursorInFreeMode;
		if (((PLInputBase)PLInput.Instance).GetButton(PLInputBase.EInputActionName.GAMEPAD_OVERRIDE_CURSOR_USED))
		{
			flag = true;
		}
		// Turns on automatically in free mode when a cursor-override key is bound and the
		// controller cursor axes were used at least as recently as the mouse.
		if (UnityEngine.EventSystems.PLStandaloneInputModule.MouseCursorInFreeMode && PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.GAMEPAD_OVERRIDE_CURSOR_USED) != "" && PLInput.Instance.LastTime_ControllerVirtualCursorAxisesUsed >= PLInput.Instance.LastTime_MouseUsed)
		{
			flag = true;
		}
		if (flag)
		{
			float floatValue = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("JoystickSensitivityVirtualCursor");
			float num = 0.65f;
			// UI navigation axes move at 0.65 * 4 = 2.6 pixels per frame at full tilt. Aim axes
			// use joystick sensitivity times the virtual-cursor sensitivity option.
			Vector2 vector = new Vector2(PLInput.Instance.GetAxis(PLInputBase.EInputActionName.UI_NAV_X) * num * 4f + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.AIM_FLIGHT_X) * PLInput.Instance.JoystickSensitivity() * 4f * floatValue, PLInput.Instance.GetAxis(PLInputBase.EInputActionName.UI_NAV_Y) * num * 4f + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.AIM_FLIGHT_Y) * PLInput.Instance.JoystickSensitivity() * 4f * floatValue);
			ScreenPos += vector;
			if (((PLInputBase)PLInput.Instance).GetButton(PLInputBase.EInputActionName.GAMEPAD_VIRTUAL_CURSOR))
			{
				// While this button is held, the cursor takes absolute axis values instead of
				// accumulated motion.
				ScreenPos.x = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.GAMEPAD_VIRTUAL_CURSOR_X);
				ScreenPos.y = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.GAMEPAD_VIRTUAL_CURSOR_Y);
			}
			float num2 = (float)Screen.width * 0.5f;
			float num3 = (float)Screen.height * 0.5f;
			// Coordinates are centred on the screen, so at 1920x1080 the cursor is clamped to ±960
			// by ±540.
			ScreenPos = new Vector2(Mathf.Clamp(ScreenPos.x, 0f - num2, num2), Mathf.Clamp(ScreenPos.y, 0f - num3, num3));
			CursorImage.transform.localPosition = ScreenPos;
		}
		else
		{
			// Resetting here means the next activation starts at screen centre.
			ScreenPos = Vector2.zero;
		}
		CursorImage.enabled = flag;
	}
}
