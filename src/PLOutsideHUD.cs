/*
 * Base behaviour for views of the world outside the ship. Start loads two HUD textures from
 * Resources. OnGUI activates the outside-world UI on repaint events, but only while an encounter
 * is current and no tab menu, hidden UI or starmap is in the way. Subclasses extend the virtual
 * Update and OnGUI.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLOutsideHUD : MonoBehaviour
{
	private void Start()
	{
		this.TargetCorner = (Texture2D)Resources.Load("targetingCorner");
		this.WarpDestIcon = (Texture2D)Resources.Load("warp_dest");
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnGUI()
	{
		// Only the Repaint event is handled, so the activation runs once per frame rather than
		// once for every GUI event.
		if (Event.current.type == EventType.Repaint && PLEncounterManager.Instance.GetCPEI() != null && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive && !PLInGameUI.Instance.UIIsHidden && !PLStarmap.Instance.IsActive)
		{
			PLUIOutsideWorldUI.Instance.Activate();
		}
	}

	protected Dictionary<int, float> TimeSinceTargetRenderBegin = new Dictionary<int, float>();

	public PLShipInfoBase MyShipInfo;

	protected Texture2D TargetCorner;

	protected Texture2D WarpDestIcon;

	protected Rect[] CornerOffsetRects;
}
