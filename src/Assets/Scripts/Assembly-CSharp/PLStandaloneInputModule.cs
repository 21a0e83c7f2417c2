namespace UnityEngine.EventSystems
{
	// Desc: The game's standalone input module: the pointer position the game aims with (mouse, virtual cursor,
	// or the screen centre while the cursor is locked) and what the pointer is over.
	public class PLStandaloneInputModule : StandaloneInputModule
	{
		public static PLStandaloneInputModule Instance;

		// set by PLLevelSync when the cursor is unlocked (menus, tab menu) or locked (looking around)
		public static bool MouseCursorInFreeMode;

		private void Awake()
		{
			Instance = this;
		}

		// inCenterWhenLocked: world aiming (levers, panels) goes through the screen centre while the cursor is locked
		public Vector3 GetUpdatedMousePosition(bool inCenterWhenLocked = false)
		{
			Vector3 center = new Vector3((float)Screen.width * 0.5f, (float)Screen.height * 0.5f, 0f);
			if (inCenterWhenLocked && !MouseCursorInFreeMode)
			{
				return center;
			}
			if (PLVirtualCursor.Instance != null && PLVirtualCursor.Instance.CursorImage != null && PLVirtualCursor.Instance.CursorImage.enabled)
			{
				return center + (Vector3)PLVirtualCursor.Instance.ScreenPos;
			}
			return Input.mousePosition;
		}

		public GameObject GameObjectUnderPointer()
		{
			PointerEventData data = GetLastPointerEventData(kMouseLeftId);
			if (data != null)
			{
				return data.pointerCurrentRaycast.gameObject;
			}
			return null;
		}

		// true when pointer data for the id exists (or was made)
		public new bool GetPointerData(int id, out PointerEventData data, bool create)
		{
			base.GetPointerData(id, out data, create);
			return data != null;
		}
	}
}
