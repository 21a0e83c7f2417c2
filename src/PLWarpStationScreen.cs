/*
 * Warp-station console that lists every warp-network station sector as a button and sends the
 * chosen sector ID to the master client by RPC. Update only acts once UIIsSetup reports the panel
 * built by SetupUI. While MyWarpStation is null, clicks and status updates do nothing. Each frame,
 * Update derives the paid, aligned and ready labels from the station's state and tints the
 * targeted sector's button blue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PLWarpStationScreen : PLUIScreen
{
	/// <summary>
	/// Pairs a warp-network sector with the button created for it, so a click can be mapped back to
	/// the sector ID.
	/// </summary>
	private class WarpTargetInfo
	{
		public PLSectorInfo Sector;

		public UISprite Button;
	}

	public PLWarpStation MyWarpStation;

	private UISprite WarpPanel;

	private List<WarpTargetInfo> WarpTargetButtons = new List<WarpTargetInfo>();

	public UISprite CancelButton;

	public UILabel PaidStatus;

	public UILabel AlignStatus;

	public UILabel ReadyStatus;

	protected override void SetupUI()
	{
		base.SetupUI();
		WarpPanel = CreatePanel("Long Range Warp Controls", Vector3.zero, new Vector2(512f, 512f), UI_White);
		// num is the current row's y and num2 the current column's x. Starting at -45 and stepping
		// down 42, seven buttons fit (down to -297) before y drops below -300 and a new column
		// starts 160 units to the right.
		float num = -45f;
		float num2 = 20f;
		foreach (PLSectorInfo value2 in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
		{
			if (value2 != null && value2.VisualIndication == ESectorVisualIndication.WARP_NETWORK_STATION)
			{
				WarpTargetInfo warpTargetInfo = new WarpTargetInfo();
				warpTargetInfo.Sector = value2;
				warpTargetInfo.Button = CreateButton("WTI_" + value2.ID, "SE " + value2.ID, new Vector3(num2, num), new Vector2(140f, 40f), Color.white, WarpPanel.transform);
				num -= 42f;
				if (num < -300f)
				{
					num2 += 160f;
					num = -45f;
				}
				WarpTargetButtons.Add(warpTargetInfo);
			}
		}
		// Cancel takes the next free slot after the last sector button, so after a wrap it begins
		// a new column.
		CancelButton = CreateButton("Cancel", "Cancel", new Vector3(num2, num), new Vector2(140f, 40f), Color.white, WarpPanel.transform);
		PaidStatus = CreateLabel("", new Vector3(20f, -360f), 18, Color.white, WarpPanel.transform);
		AlignStatus = CreateLabel("", new Vector3(20f, -400f), 18, Color.white, WarpPanel.transform);
		ReadyStatus = CreateLabel("", new Vector3(20f, -440f), 18, Color.white, WarpPanel.transform);
	}

	public override void OnButtonClick(UIWidget inButton)
	{
		base.OnButtonClick(inButton);
		if (MyWarpStation != null)
		{
			if (inButton == CancelButton)
			{
				// Sector ID -1 clears the target; Update treats -1 as no target, which shows PAID
				// NO and leaves every button white.
				MyWarpStation.photonView.RPC("SetTargetedSectorID", PhotonTargets.MasterClient, -1, false);
				return;
			}
			foreach (WarpTargetInfo warpTargetButton in WarpTargetButtons)
			{
				if (warpTargetButton != null && warpTargetButton.Button == inButton)
				{
					MyWarpStation.photonView.RPC("SetTargetedSectorID", PhotonTargets.MasterClient, warpTargetButton.Sector.ID, false);
				}
			}
		}
	}

	public override void OnButtonHover(UIWidget inButton)
	{
		base.OnButtonHover(inButton);
		inButton.alpha = 1f;
	}

	public override void OnButtonMouseAway(UIWidget inButton)
	{
		base.OnButtonMouseAway(inButton);
		// Idle buttons sit at 0.6 alpha and hover raises them to 1. Update keeps this alpha when
		// it recolours buttons.
		inButton.alpha = 0.600000024f;
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && WarpPanel != null;
	}

	public override void Update()
	{
		base.Update();
		if (MyWarpStation != null && UIIsSetup())
		{
			// An available refund reads as paid in full. Otherwise any set target shows OVERRIDE,
			// and no target shows unpaid.
			if (MyWarpStation.RefundAvailable)
			{
				PaidStatus.text = "PAID: [00ff00]IN FULL[-]";
			}
			else if (MyWarpStation.TargetedWarpSectorID == -1)
			{
				PaidStatus.text = "PAID: [ff0000]NO[-]";
			}
			else
			{
				PaidStatus.text = "PAID: [00ff00]OVERRIDE[-]";
			}
			if (MyWarpStation.IsAligned)
			{
				AlignStatus.text = "ALIGNED: [00ff00]YES[-]";
			}
			else
			{
				AlignStatus.text = "ALIGNED: [ff0000]NO[-]";
			}
			// Ready requires alignment plus one of the two paid states: a refund available or a
			// target set.
			if (MyWarpStation.IsAligned && (MyWarpStation.RefundAvailable || MyWarpStation.TargetedWarpSectorID != -1))
			{
				ReadyStatus.text = "READY FOR WARP: [00ff00]YES[-]";
			}
			else
			{
				ReadyStatus.text = "READY FOR WARP: [ff0000]NO[-]";
			}
			foreach (WarpTargetInfo warpTargetButton in WarpTargetButtons)
			{
				if (warpTargetButton != null)
				{
					// Color.blue and Color.white carry alpha 1, so the hover/away alpha is saved
					// here and restored after the tint.
					float alpha = warpTargetButton.Button.alpha;
					if (warpTargetButton.Sector.ID == MyWarpStation.TargetedWarpSectorID)
					{
						warpTargetButton.Button.color = Color.blue;
					}
					else
					{
						warpTargetButton.Button.color = Color.white;
					}
					warpTargetButton.Button.alpha = alpha;
				}
			}
		}
	}
}
