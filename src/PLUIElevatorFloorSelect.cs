/*
 * Lists one button and one localized description per elevator floor, capped by the shorter of
 * FloorList and FloorDesc. While the elevator isn't moving, a click sends that floor's index to
 * the master client over an RPC. SetupUI creates the widgets at the origin, and Update places them
 * each frame. Update also dims the whole panel while the car moves and fades each label toward its
 * button's hover alpha.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLUIElevatorFloorSelect : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		this.ScreenID = 11;
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.MyPanel != null;
	}

	public override void Update()
	{
		base.Update();
		if (this.UIIsSetup() && this.MyElevator != null)
		{
			float yPos = -50f;
			if (this.MyElevator.isMoving)
			{
				this.MyPanel.alpha = 0.2f;
			}
			else
			{
				this.MyPanel.alpha = 1f;
			}
			// The loop runs backwards, so the last floor sits at the top (y = -50) and floor 0
			// lowest, with rows 100 units apart.
			for (int i = Mathf.Min(this.FloorSelectButtons.Count, this.FloorSelecLabels.Count) - 1; i >= 0; i--)
			{
				UISprite button = this.FloorSelectButtons[i];
				UILabel label = this.FloorSelecLabels[i];
				button.transform.localPosition = new Vector3(40f, yPos, 0f);
				label.transform.localPosition = new Vector3(140f, yPos - 40f, 0f);
				// Labels ease toward their button's alpha, which is 1 on hover and 0.2 away. The
				// current floor's label stays fully opaque.
				if (i != this.MyElevator.CurrentFloor)
				{
					label.alpha = Mathf.Lerp(label.alpha, button.alpha, Time.deltaTime);
				}
				else
				{
					label.alpha = 1f;
				}
				yPos -= 100f;
			}
		}
	}

	public override void OnButtonClick(UIWidget inButton)
	{
		PLMusic.PostEvent("play_ingamemenu_ui_click", base.gameObject);
		if (this.MyElevator != null && !this.MyElevator.isMoving && inButton.name.StartsWith("FloorSelectButton"))
		{
			// Only the last character of the name is parsed, so FloorSelectButton3 gives 3. A name
			// without a trailing digit sends nothing.
			string floorText = inButton.name.Substring(inButton.name.Length - 1, 1);
			int floorIndex = -1;
			if (int.TryParse(floorText, out floorIndex))
			{
				this.MyElevator.photonView.RPC("MasterClient_RequestFloor", PhotonTargets.MasterClient, new object[]
				{
					floorIndex
				});
			}
		}
	}

	public override void OnButtonHover(UIWidget inButton)
	{
		inButton.alpha = 1f;
		// The hover sound plays once for each newly hovered button, not on every frame the cursor
		// stays on it.
		if (this.LastHoverButton != inButton)
		{
			this.LastHoverButton = inButton;
			PLMusic.PostEvent("play_ship_generic_internal_computer_ui_hover", base.gameObject);
		}
	}

	public override void OnButtonMouseAway(UIWidget inButton)
	{
		inButton.alpha = 0.2f;
		if (inButton == this.LastHoverButton)
		{
			this.LastHoverButton = null;
			PLInGameUI.HidePersistantMiniTooltip();
		}
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.MyPanel = base.CreatePanel("Select Floor", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		if (this.MyElevator != null)
		{
			int floorCount = this.MyElevator.FloorList.Length;
			for (int i = 0; i < floorCount && i < this.FloorDesc.Length; i++)
			{
				UISprite button = base.CreateButton("FloorSelectButton" + i.ToString(), (i + 1).ToString(), Vector3.zero, new Vector2(80f, 80f), this.UI_White, this.MyPanel.transform, UIWidget.Pivot.TopLeft);
				UILabel label = base.CreateLabel(PLLocalize.Localize(this.FloorDesc[i], false), Vector3.zero, 18, this.UI_White, this.MyPanel.transform, UIWidget.Pivot.Left);
				this.FloorSelectButtons.Add(button);
				this.FloorSelecLabels.Add(label);
			}
		}
	}

	private List<UISprite> FloorSelectButtons = new List<UISprite>();

	private List<UILabel> FloorSelecLabels = new List<UILabel>();

	public PLElevator MyElevator;

	public string[] FloorDesc;

	private UISprite MyPanel;
}
