/*
 * Mirrors pointer input horizontally for UI raycasts while a reflection flip is active. Raycast
 * flips the pointer position and delta, runs the normal graphic raycast, then flips them back.
 * Other handlers still see the unmirrored event data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PLGraphicRaycaster : GraphicRaycaster
{
	/// <summary>
	/// Exposes the base raycaster's blocking mask so other code can read and set it.
	/// </summary>
	public LayerMask BlockingMask
	{
		get
		{
			return m_BlockingMask;
		}
		set
		{
			m_BlockingMask = value;
		}
	}

	public bool MouseInputFlipInReflection;

	private Canvas canvas;

	protected override void Start()
	{
		base.Start();
		canvas = GetComponent<Canvas>();
	}

	public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
	{
		bool flag = false;
		if (MouseInputFlipInReflection && PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
		{
			// Mirrors x about the screen width: on a 1920-wide screen, x = 100 becomes 1820.
			eventData.position = new Vector2((float)Screen.width - eventData.position.x, eventData.position.y);
			eventData.delta = new Vector2(eventData.delta.x * -1f, eventData.delta.y);
			flag = true;
		}
		base.Raycast(eventData, resultAppendList);
		// Restores the event data, since the same PointerEventData is passed on to later
		// raycasters and handlers.
		if (flag)
		{
			eventData.position = new Vector2((float)Screen.width - eventData.position.x, eventData.position.y);
			eventData.delta = new Vector2(eventData.delta.x * -1f, eventData.delta.y);
		}
	}
}
