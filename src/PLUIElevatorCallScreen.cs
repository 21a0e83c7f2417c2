/*
 * Shows one elevator's floors as a row of numbers with dash markers between them, lighting the
 * marker nearest the car each frame. A call button asks the master client over an RPC to send the
 * car to the floor closest to the local player. SetupUI adds the labels in row order, so Update
 * can find floor j at list index j × (numDotsBetween + 1). Nothing elevator-specific happens while
 * MyElevator is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLUIElevatorCallScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		this.ScreenID = 10;
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.MyPanel != null;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.MyPanel = base.CreatePanel("Call Elevator", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		this.CallElevatorButton = base.CreateButton("CallElevator", "CALL", new Vector3(166f, -320f), new Vector2(180f, 70f), this.UI_White, this.MyPanel.transform, UIWidget.Pivot.TopLeft);
		if (this.MyElevator != null)
		{
			int count = this.MyElevator.FloorList.Length;
			float floorSpacing = 25f;
			float dotSpacing = 15f;
			float firstWidth = floorSpacing;
			// This is the width of one run of dashes plus the next floor label; with 8 dashes it
			// is 8 × 15 + 25 = 145.
			float segmentWidth = dotSpacing * (float)this.numDotsBetween + floorSpacing;
			float totalWidth = firstWidth + segmentWidth * (float)(count - 1);
			// The row starts half its total width left of 256, the middle of the 512-wide panel.
			// For 3 floors the total is 25 + 2 × 145 = 315, so x starts at 98.5.
			float xPos = 256f - totalWidth * 0.5f;
			for (int j = 0; j < count; j++)
			{
				if (j != 0)
				{
					for (int i = 0; i < this.numDotsBetween; i++)
					{
						this.AllFloorLabelWidgets.Add(base.CreateLabel("-", new Vector3(xPos, -256f), 14, this.UI_White, this.MyPanel.transform, UIWidget.Pivot.Center));
						xPos += dotSpacing;
					}
				}
				this.AllFloorLabelWidgets.Add(base.CreateLabel((j + 1).ToString(), new Vector3(xPos, -256f), 28, this.UI_White, this.MyPanel.transform, UIWidget.Pivot.Center));
				xPos += floorSpacing;
			}
		}
	}

	public override void Update()
	{
		base.Update();
		if (this.MyElevator != null)
		{
			// This is the car's offset from its current floor's point. FloorList points are turned
			// into world space through the parent transform.
			Vector3 offset = this.MyElevator.transform.position - this.MyElevator.transform.parent.TransformPoint(this.MyElevator.FloorList[this.MyElevator.CurrentFloor]);
			int targetFloor = this.MyElevator.CurrentFloor;
			// More than 0.1 above the current floor means the car is heading toward the next
			// index, and more than 0.1 below means the previous one. Within that band the car
			// counts as at its floor.
			if (offset.y > 0.1f)
			{
				targetFloor = this.MyElevator.CurrentFloor + 1;
			}
			else if (offset.y < -0.1f)
			{
				targetFloor = this.MyElevator.CurrentFloor - 1;
			}
			targetFloor = Mathf.Clamp(targetFloor, 0, this.MyElevator.FloorList.Length - 1);
			int highlightIndex = 0;
			if (targetFloor == this.MyElevator.CurrentFloor)
			{
				highlightIndex = targetFloor * (this.numDotsBetween + 1);
			}
			else
			{
				// This is the fraction of the trip already done: 1 minus the remaining height
				// divided by the height between the two floors.
				float progress = 1f - Mathf.Clamp01(Mathf.Abs((this.MyElevator.transform.parent.TransformPoint(this.MyElevator.FloorList[targetFloor]) - this.MyElevator.transform.position).y) / Mathf.Abs((this.MyElevator.transform.parent.TransformPoint(this.MyElevator.FloorList[targetFloor]) - this.MyElevator.transform.parent.TransformPoint(this.MyElevator.FloorList[this.MyElevator.CurrentFloor])).y));
				// Lerps between the two floors' label indices. At 30% of the way from floor 0 to
				// floor 1 with 8 dashes, this gives round(2.7) = 3, the third dash.
				highlightIndex = Mathf.RoundToInt(Mathf.Lerp((float)(this.MyElevator.CurrentFloor * (this.numDotsBetween + 1)), (float)(targetFloor * (this.numDotsBetween + 1)), progress));
			}
			for (int i = 0; i < this.AllFloorLabelWidgets.Count; i++)
			{
				if (i == highlightIndex)
				{
					this.AllFloorLabelWidgets[i].alpha = 1f;
				}
				else
				{
					this.AllFloorLabelWidgets[i].alpha = 0.2f;
				}
			}
			// The call button is only dimmed while the car moves; OnButtonClick still sends the
			// request.
			if (this.MyElevator.isMoving)
			{
				this.CallElevatorButton.alpha = 0.2f;
				return;
			}
			this.CallElevatorButton.alpha = 1f;
		}
	}

	public override void OnButtonClick(UIWidget inButton)
	{
		PLMusic.PostEvent("play_ingamemenu_ui_click", base.gameObject);
		if (inButton.name == "CallElevator" && this.MyElevator != null && PLNetworkManager.Instance.MyLocalPawn != null)
		{
			int closestFloor = 0;
			float closestDistance = float.MaxValue;
			for (int i = 0; i < this.MyElevator.FloorList.Length; i++)
			{
				// Squared distance is enough to rank the floors and avoids a square root.
				float distance = Vector3.SqrMagnitude(this.MyElevator.transform.parent.TransformPoint(this.MyElevator.FloorList[i]) - PLNetworkManager.Instance.MyLocalPawn.transform.position);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closestFloor = i;
				}
			}
			this.MyElevator.photonView.RPC("MasterClient_RequestFloor", PhotonTargets.MasterClient, new object[]
			{
				closestFloor
			});
		}
	}

	private List<UIWidget> AllFloorLabelWidgets = new List<UIWidget>();

	public PLElevator MyElevator;

	private int numDotsBetween = 8;

	private UISprite CallElevatorButton;

	private UISprite MyPanel;
}
