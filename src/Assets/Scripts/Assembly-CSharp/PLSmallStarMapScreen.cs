/*
 * Builds a 512-by-512 star map screen: a vertically flipped background panel and a clipping panel
 * holding an empty container that serves as a pannable, zoomable camera. Each frame, Update first
 * applies the stored offset and scale to that container, then reads the keypad to change them, so
 * a key press shows on the following frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLSmallStarMapScreen : PLUIScreen
{
	/// <summary>
	/// Starts offset by half the 512 panel size on each axis.
	/// </summary>
	private Vector2 cameraPosition = new Vector2(-256f, 256f);

	private float cameraScale = 1f;

	private UIPanel ClippingPanel;

	private GameObject GalaxyPanel;

	private UISprite StarmapPanel;

	private List<PLStarMapLocationDrawInfo> AllDrawInfos = new List<PLStarMapLocationDrawInfo>();

	protected override void Start()
	{
		base.Start();
		ScreenID = 6;
		MyRootPanel.cachedTransform.localScale = new Vector3(1f, 1f, 1f);
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		StarmapPanel = CreatePanel("Starmap", Vector3.zero, new Vector2(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		// A y scale of -1 flips the panel, and negating its y position mirrors its placement to
		// match.
		StarmapPanel.cachedTransform.localScale = new Vector3(1f, -1f, 1f);
		StarmapPanel.cachedTransform.localPosition = new Vector3(StarmapPanel.cachedTransform.localPosition.x, 0f - StarmapPanel.cachedTransform.localPosition.y, StarmapPanel.cachedTransform.localPosition.z);
		ClippingPanel = CreateClippingPanel("StarmapClipping", Vector3.zero, new Vector2(512f, 512f), null, UIWidget.Pivot.TopLeft);
		GalaxyPanel = new GameObject();
		GalaxyPanel.transform.parent = ClippingPanel.cachedTransform;
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && StarmapPanel != null;
	}

	public override void Update()
	{
		Vector2 vector = screenPointToUI(new Vector3(MouseLoc.x * 512f, MouseLoc.y * 512f, 0f));
		base.Update();
		GalaxyPanel.transform.localPosition = new Vector3(cameraPosition.x, cameraPosition.y, 0f);
		// The negated y scale flips the galaxy content the same way as the background panel.
		GalaxyPanel.transform.localScale = new Vector3(cameraScale, 0f - cameraScale, cameraScale);
		// Pan speed of 30 units per second is multiplied by the zoom scale. For example, at scale
		// 2, holding keypad 8 for 0.5 s moves the camera up 30 units.
		float num = 30f;
		if (Input.GetKey(KeyCode.Keypad8))
		{
			cameraPosition.y += Time.deltaTime * num * cameraScale;
		}
		if (Input.GetKey(KeyCode.Keypad2))
		{
			cameraPosition.y -= Time.deltaTime * num * cameraScale;
		}
		if (Input.GetKey(KeyCode.Keypad4))
		{
			cameraPosition.x += Time.deltaTime * num * cameraScale;
		}
		if (Input.GetKey(KeyCode.Keypad6))
		{
			cameraPosition.x -= Time.deltaTime * num * cameraScale;
		}
		if (Input.GetKey(KeyCode.Keypad9))
		{
			// Zoom changes linearly by 1.2 per second, whatever the current scale.
			cameraScale += Time.deltaTime * 1.2f;
		}
		if (Input.GetKey(KeyCode.Keypad3))
		{
			cameraScale -= Time.deltaTime * 1.2f;
		}
	}
}
