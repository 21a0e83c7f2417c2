/*
 * Screen with a single white panel holding one button labelled with dashes, and a click handler
 * that does nothing. Every frame it switches its renderer and light to follow mouse capture.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLShipSecretScreen : PLUIScreen
{
	private UISprite MyPanel;

	private List<UISprite> MyAwakeButtons = new List<UISprite>();

	protected override void Start()
	{
		base.Start();
		ScreenID = 2;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		MyPanel = CreatePanel("Ship Diagnostic", new Vector3(0f, 0f, 0f), new Vector2(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		MyAwakeButtons.Add(CreateButton("Toggle_ShipInertiaDampeners", "---", new Vector3(10f, -50f, 0f), new Vector2(450f, 60f), Color.white, MyPanel.cachedTransform, UIWidget.Pivot.TopLeft));
	}

	public override void OnButtonClick(UIWidget inButton)
	{
	}

	public override void Update()
	{
		Vector2 lhs = screenPointToUI(new Vector3(MouseLoc.x * 512f, MouseLoc.y * 512f, 0f));
		base.Update();
		// Renderer and light are tied to mouse capture, so both turn off as soon as capture is
		// lost.
		GetComponent<Renderer>().enabled = IsCapturingMouse;
		GetComponent<Light>().enabled = IsCapturingMouse;
	}
}
