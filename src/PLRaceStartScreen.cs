/*
 * Runs race registration for one PLRace and shows the crew's results on three races. PLServer's
 * RacesWonBitfield and RacesLostBitfield hold one bit per race ID. Update colors each race's check
 * box from those bits, dims the Enter button and shows a lock while the third race (ID 2) is
 * locked, and picks the button text from the race's ReadyToStart, InProgress and RaceEnded flags.
 * OnButtonClick applies the same lock and won-race rules. It then asks the master client to mark
 * the race ready.
 */
using System;
using UnityEngine;

public class PLRaceStartScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		this.ScreenID = 15;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.BG = base.CreatePanel("Race Registration", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		this.CreateLabel("REGISTRATION", new Vector3(256f, -90f), 26, Color.magenta, this.BG.transform, UIWidget.Pivot.Center).trueTypeFont = PLGlobal.Instance.AlienFont1;
		// num walks down the rows: -150, then -195, then -285, leaving a larger gap before the
		// third race.
		float num = -150f;
		this.CreateLabel("Dutain's Garage", new Vector3(50f, num), 18, this.UI_White, this.BG.transform, UIWidget.Pivot.TopLeft);
		this.Race1_Check = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(430f, num), new Vector3(32f, 32f), this.UI_White, this.BG.transform, UIWidget.Pivot.TopLeft);
		num -= 45f;
		this.CreateLabel("W.D. Mining Station 41X", new Vector3(50f, num), 18, this.UI_White, this.BG.transform, UIWidget.Pivot.TopLeft);
		this.Race2_Check = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(430f, num), new Vector3(32f, 32f), this.UI_White, this.BG.transform, UIWidget.Pivot.TopLeft);
		num -= 90f;
		this.CreateLabel("The Ion Port", new Vector3(50f, num), 18, this.UI_White, this.BG.transform, UIWidget.Pivot.TopLeft);
		this.Race3_Check = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(430f, num), new Vector3(32f, 32f), this.UI_White, this.BG.transform, UIWidget.Pivot.TopLeft);
		this.EnterRaceButton = base.CreateButtonEditable("Enter_Race", "Enter Race", new Vector3(56f, -390f), new Vector2(400f, 60f), Color.cyan, out this.RaceStartButtonLabel, this.BG.transform, UIWidget.Pivot.TopLeft);
		this.RaceStartButtonLabel.trueTypeFont = PLGlobal.Instance.AlienFont1;
		// The check box is 32x32 with a top-left pivot, so adding (16, -16) and using a center
		// pivot puts the lock on the box's middle.
		this.Race3_LockedIcon = base.CreateTexture(PLGlobal.Instance.BlindJumpLocked, this.Race3_Check.transform.localPosition + new Vector3(16f, -16f), new Vector2(25f, 25f), Color.black, this.BG.transform, UIWidget.Pivot.Center);
	}

	public override void Update()
	{
		base.Update();
		if (PLServer.Instance == null)
		{
			return;
		}
		if (this.MyRace.RaceID == 2)
		{
			// Race ID 2 unlocks only when bits 1 and 2 are both set, meaning races 0 and 1 have
			// been won. Until then the button is drawn at 30% alpha.
			if ((PLServer.Instance.RacesWonBitfield & 1) != 0 && (PLServer.Instance.RacesWonBitfield & 2) != 0)
			{
				this.EnterRaceButton.color = PLInGameUI.FromAlpha(this.EnterRaceButton.color, 1f);
			}
			else
			{
				this.EnterRaceButton.color = PLInGameUI.FromAlpha(this.EnterRaceButton.color, 0.3f);
			}
		}
		else
		{
			this.EnterRaceButton.color = PLInGameUI.FromAlpha(this.EnterRaceButton.color, 1f);
		}
		if (this.Race3_LockedIcon != null)
		{
			if ((PLServer.Instance.RacesWonBitfield & 1) != 0 && (PLServer.Instance.RacesWonBitfield & 2) != 0)
			{
				this.Race3_LockedIcon.enabled = false;
			}
			else
			{
				this.Race3_LockedIcon.enabled = true;
			}
		}
		// A won bit takes precedence over a lost bit. White means the race has not been decided.
		if ((PLServer.Instance.RacesWonBitfield & 1) != 0)
		{
			this.Race1_Check.color = Color.green;
		}
		else if ((PLServer.Instance.RacesLostBitfield & 1) != 0)
		{
			this.Race1_Check.color = Color.red;
		}
		else
		{
			this.Race1_Check.color = this.UI_White;
		}
		if ((PLServer.Instance.RacesWonBitfield & 2) != 0)
		{
			this.Race2_Check.color = Color.green;
		}
		else if ((PLServer.Instance.RacesLostBitfield & 2) != 0)
		{
			this.Race2_Check.color = Color.red;
		}
		else
		{
			this.Race2_Check.color = this.UI_White;
		}
		if ((PLServer.Instance.RacesWonBitfield & 4) != 0)
		{
			this.Race3_Check.color = Color.green;
		}
		else if ((PLServer.Instance.RacesLostBitfield & 4) != 0)
		{
			this.Race3_Check.color = Color.red;
		}
		else
		{
			this.Race3_Check.color = this.UI_White;
		}
		// Label order: a race that is neither ready nor in progress shows "Enter Race". A race
		// that is ready or running, but not yet ended, shows "Race In Progress". After the race
		// ends, the won bit decides between the retry text and "Race Ended".
		if (!this.MyRace.ReadyToStart && !this.MyRace.InProgress)
		{
			this.RaceStartButtonLabel.text = "Enter Race";
			return;
		}
		if (!this.MyRace.RaceEnded || this.MyRace.InProgress)
		{
			this.RaceStartButtonLabel.text = "Race In Progress";
			return;
		}
		// Shift binds tighter than &, so this tests only the current race's won bit. For RaceID 2
		// the mask is 4.
		if ((PLServer.Instance.RacesWonBitfield & 1 << this.MyRace.RaceID) == 0)
		{
			this.RaceStartButtonLabel.text = "Visit again to retry!";
			return;
		}
		this.RaceStartButtonLabel.text = "Race Ended";
	}

	public override void OnButtonClick(UIWidget inButton)
	{
		base.OnButtonClick(inButton);
		if (PLServer.Instance == null)
		{
			return;
		}
		// A click fails this test when there is no race, no local player, or the local player's
		// class ID is not 0. Any such click shows the not-captain error.
		if (this.MyRace != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			// A captain's click counts only on the Enter button, and only while the race is idle
			// and not already won. Race ID 2 also needs the same two-win unlock as Update.
			if (!this.MyRace.ReadyToStart && inButton.name == "Enter_Race" && !this.MyRace.InProgress && (PLServer.Instance.RacesWonBitfield & 1 << this.MyRace.RaceID) == 0)
			{
				if (this.MyRace.RaceID == 2)
				{
					if ((PLServer.Instance.RacesWonBitfield & 1) != 0 && (PLServer.Instance.RacesWonBitfield & 2) != 0)
					{
						this.MyRace.photonView.RPC("SetAsReadyToStart", PhotonTargets.MasterClient, Array.Empty<object>());
						return;
					}
					return;
				}
				else
				{
					this.MyRace.photonView.RPC("SetAsReadyToStart", PhotonTargets.MasterClient, Array.Empty<object>());
				}
			}
			return;
		}
		PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't start race. Not the Captain!", false);
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.BG != null;
	}

	public PLRace MyRace;

	private UISprite BG;

	private UILabel RaceStartButtonLabel;

	private UITexture Race1_Check;

	private UITexture Race2_Check;

	private UITexture Race3_Check;

	private UISprite EnterRaceButton;

	private UITexture Race3_LockedIcon;
}
