/*
 * Places a UI element at the mouse position, measured from the center of the screen.
 */
using UnityEngine;

public class PLCursor : MonoBehaviour
{
	private void Start()
	{
		this.rectTransform = base.GetComponent<RectTransform>();
	}

	private void Update()
	{
		// With a 1920 x 1080 screen, a mouse at (960, 540) maps to local position (0, 0).
		this.rectTransform.localPosition = Input.mousePosition - new Vector3((float)Screen.width * 0.5f, (float)Screen.height * 0.5f, 0f);
	}

	private RectTransform rectTransform;
}
