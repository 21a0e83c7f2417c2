/*
 * Shows the player ship's hail targets as a list of buttons on a comms panel and sends the chosen
 * target to the master client. Each frame, Update adds a button for any new hail target while the
 * ship is out of warp and colours the selected target's button. It also refreshes the crew-rep
 * button, shows or hides the two fixed buttons, drops buttons whose targets are gone (all of them
 * during warp), and restacks the rest. OnButtonClick maps a clicked button back to its CommObject
 * and calls SelectHailTarget. The highlight follows the ship's CurrentHailTargetSelection, not the
 * click itself.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PLCommsScreen : PLUIScreen
{
	/// <summary>
	/// Compares by reference against every drawn entry, so each hail target gets at most one
	/// button; it runs once per target every frame.
	/// </summary>
	private bool IsDisplayingHailTarget(PLHailTarget inHailTarget)
	{
		foreach (CommObject commObject in AllCommDrawObjects)
		{
			if (commObject != null && commObject.HailTarget == inHailTarget)
			{
				return true;
			}
		}
		return false;
	}

	protected override void Start()
	{
		base.Start();
		ScreenID = ScreenIDs.CommsScreen;
	}

	public override bool UIIsSetup()
	{
		// Update's main body is skipped until SetupUI has created CommsPanel.
		return base.UIIsSetup() && this.CommsPanel != null;
	}

	public override void Update()
	{
		base.Update();
		// When the local player is elsewhere, the list is left as it was, with no adding,
		// colouring or removal, until they return.
		if (!base.LocalPlayerInSameLocation())
		{
			return;
		}
		base.UpdatePanelToTargetRootPanelColor(this.CommsPanel);
		if (this.UIIsSetup() && PLEncounterManager.Instance.PlayerShip != null)
		{
			// This one list, fetched once per frame, drives both the additions below and the
			// removal pass further down.
			List<PLHailTarget> allHailTargets = PLEncounterManager.Instance.PlayerShip.GetAllHailTargets();
			if (!PLEncounterManager.Instance.PlayerShip.InWarp)
			{
				foreach (PLHailTarget hailTarget in allHailTargets)
				{
					if (hailTarget != null && !this.IsDisplayingHailTarget(hailTarget))
					{
						CommObject commObject = new CommObject();
						commObject.HailTarget = hailTarget;
						// The button starts at Vector3.zero; the layout loop at the end of this
						// same Update moves it into place. NameLabel is filled through the out
						// parameter.
						commObject.BGSprite = this.CreateButtonEditable("Button", "", Vector3.zero, new Vector2(450f, 45f), this.UI_White, out commObject.NameLabel, this.CommsPanel.transform, UIWidget.Pivot.TopLeft);
						commObject.NameLabel.fontSize -= 4;
						commObject.NameLabel.text = PLLocalize.Localize(commObject.HailTarget.GetName(), false);
						this.AllCommDrawObjects.Add(commObject);
					}
				}
			}
			// The selected target is tinted (0.4, 0.4, 1) and all others white; the sprite's
			// current alpha is handed to FromAlpha, so hover (1) or away (0.7) alpha set elsewhere
			// is passed along.
			using (List<CommObject>.Enumerator commEnumerator = this.AllCommDrawObjects.GetEnumerator())
			{
				while (commEnumerator.MoveNext())
				{
					CommObject drawnComm = commEnumerator.Current;
					if (PLEncounterManager.Instance.PlayerShip != null && drawnComm.HailTarget == PLEncounterManager.Instance.PlayerShip.CurrentHailTargetSelection)
					{
						drawnComm.BGSprite.color = PLInGameUI.FromAlpha(new Color(0.4f, 0.4f, 1f), drawnComm.BGSprite.alpha);
						drawnComm.NameLabel.color = new Color(0.4f, 0.4f, 1f);
					}
					else
					{
						drawnComm.BGSprite.color = PLInGameUI.FromAlpha(Color.white, drawnComm.BGSprite.alpha);
						drawnComm.NameLabel.color = Color.white;
					}
				}
			}
			if (PLServer.Instance != null && PLServer.Instance.IsCrewRepRevealed)
			{
				// The label is rewritten on the first pass, when the revealed state flips, and
				// otherwise on about 1% of frames (Random.value < 0.01), which re-localizes the
				// text now and then.
				if (!this.CrewRepText_Init || !this.CrewRepText_IsRevealed || UnityEngine.Random.value < 0.01f)
				{
					this.CrewRepText_Init = true;
					this.CrewRepText_IsRevealed = true;
					this.RevealCrewRepText.text = PLLocalize.Localize("Crew Rep Is Revealed", false);
				}
				// Forced to 1 every frame while revealed, overriding the 0.7 set by
				// OnButtonMouseAway.
				this.RevealCrewRepBtn.alpha = 1f;
			}
			else if (!this.CrewRepText_Init || this.CrewRepText_IsRevealed || UnityEngine.Random.value < 0.01f)
			{
				this.CrewRepText_Init = true;
				this.CrewRepText_IsRevealed = false;
				this.RevealCrewRepText.text = PLLocalize.Localize("Reveal Crew Rep", false);
			}
			// This reads the hub's ship, not PlayerShip. Close Transmission shows only out of warp
			// with a target selected, and SetActive is called only when the state actually
			// changes.
			bool showCloseTransmission = !this.MyScreenHubBase.OptionalShipInfo.InWarp && this.MyScreenHubBase.OptionalShipInfo.CurrentHailTargetSelection != null;
			if (this.CloseTransmissionBtn.gameObject.activeSelf != showCloseTransmission)
			{
				this.CloseTransmissionBtn.gameObject.SetActive(showCloseTransmission);
			}
			// The reveal button should be active exactly when not in warp; equality here means
			// activeSelf disagrees with that.
			if (this.RevealCrewRepBtn.gameObject.activeSelf == this.MyScreenHubBase.OptionalShipInfo.InWarp)
			{
				this.RevealCrewRepBtn.gameObject.SetActive(!this.MyScreenHubBase.OptionalShipInfo.InWarp);
			}
			// Removals are gathered first and applied afterwards, because removing from a List
			// while enumerating it throws InvalidOperationException.
			List<CommObject> commsToRemove = new List<CommObject>();
			using (List<CommObject>.Enumerator commEnumerator = this.AllCommDrawObjects.GetEnumerator())
			{
				while (commEnumerator.MoveNext())
				{
					CommObject item = commEnumerator.Current;
					// In warp every button is removed; otherwise only those whose target is
					// missing from this frame's allHailTargets.
					if (PLEncounterManager.Instance.PlayerShip.InWarp || !allHailTargets.Contains(item.HailTarget))
					{
						commsToRemove.Add(item);
					}
				}
			}
			foreach (CommObject removedComm in commsToRemove)
			{
				this.AllCommDrawObjects.Remove(removedComm);
				UnityEngine.Object.Destroy(removedComm.BGSprite.gameObject);
			}
			// Buttons stack at x 30 from y -50 downward in steps of 50, in list order; three
			// entries sit at -50, -100 and -150, leaving 5 units between the 45-high buttons.
			float yPos = -50f;
			foreach (CommObject listedComm in this.AllCommDrawObjects)
			{
				// Each name is re-localized on about 0.1% of frames.
				if (UnityEngine.Random.value < 0.001f)
				{
					listedComm.NameLabel.text = PLLocalize.Localize(listedComm.HailTarget.GetName(), false);
				}
				listedComm.BGSprite.transform.localPosition = new Vector3(30f, yPos, 0f);
				yPos -= 50f;
			}
		}
	}

	/// <summary>
	/// Sends the target's hail ID to the master client through the ship's "OnHailTargetSelected"
	/// RPC; null sends -1, which is how Close Transmission clears the selection.
	/// </summary>
	public static void SelectHailTarget(PLHailTarget inHailTarget, PLShipInfo inShip)
	{
		if (inHailTarget == null)
		{
			Debug.Log("SelectHailTarget:    hti:-1");
			inShip.photonView.RPC("OnHailTargetSelected", PhotonTargets.MasterClient, new object[]
			{
				-1
			});
			return;
		}
		Debug.Log("SelectHailTarget:    hti:" + inHailTarget.GetHailTargetID().ToString());
		inShip.photonView.RPC("OnHailTargetSelected", PhotonTargets.MasterClient, new object[]
		{
			inHailTarget.GetHailTargetID()
		});
	}

	/// <summary>
	/// Dispatches on the widget name given in SetupUI. Nothing happens without a hub and ship.
	/// Reveal sends its RPC only while not yet revealed; any other button is matched against the
	/// hail buttons' sprites.
	/// </summary>
	public override void OnButtonClick(UIWidget inButton)
	{
		base.OnButtonClick(inButton);
		if (this.MyScreenHubBase != null && this.MyScreenHubBase.OptionalShipInfo != null)
		{
			if (inButton.name == "CloseTransmission")
			{
				PLCommsScreen.SelectHailTarget(null, this.MyScreenHubBase.OptionalShipInfo);
				return;
			}
			if (inButton.name == "RevealCrewRep")
			{
				if (!PLServer.Instance.IsCrewRepRevealed)
				{
					this.MyScreenHubBase.OptionalShipInfo.photonView.RPC("RevealCrewRepClicked", PhotonTargets.MasterClient, new object[0]);
					return;
				}
			}
			else
			{
				foreach (CommObject commObject in this.AllCommDrawObjects)
				{
					if (commObject.BGSprite == inButton)
					{
						PLCommsScreen.SelectHailTarget(commObject.HailTarget, this.MyScreenHubBase.OptionalShipInfo);
						break;
					}
				}
			}
		}
	}

	public override void OnButtonHover(UIWidget inButton)
	{
		base.OnButtonHover(inButton);
		inButton.alpha = 1f;
		// LastHoverButton makes the hover sound play once per newly hovered button rather than
		// every frame.
		if (this.LastHoverButton != inButton)
		{
			this.LastHoverButton = inButton;
			this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
		}
	}

	public override void OnButtonMouseAway(UIWidget inButton)
	{
		base.OnButtonMouseAway(inButton);
		inButton.alpha = 0.7f;
		// The tooltip is hidden and tracking reset only when leaving the button that is currently
		// tracked.
		if (inButton == this.LastHoverButton)
		{
			this.LastHoverButton = null;
			PLInGameUI.HidePersistantMiniTooltip();
		}
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		// A 512 by 512 top-left panel; the two fixed buttons sit at y -400 and -450, below the
		// hail list.
		this.CommsPanel = this.CreatePanelEditable("Comms", new Vector3(0f, 0f, 0f), new Vector2(512f, 512f), this.UI_White, out this.CommsPanel_TitleLabel, null, UIWidget.Pivot.TopLeft);
		this.CloseTransmissionBtn = this.CreateButton("CloseTransmission", "Close Transmission", new Vector3(31f, -400f, 0f), new Vector2(450f, 45f), this.UI_Red, this.CommsPanel.transform, UIWidget.Pivot.TopLeft);
		this.RevealCrewRepBtn = this.CreateButtonEditable("RevealCrewRep", "Reveal Crew Rep", new Vector3(31f, -450f, 0f), new Vector2(450f, 45f), this.UI_White, out this.RevealCrewRepText, this.CommsPanel.transform, UIWidget.Pivot.TopLeft);
	}

	private UISprite CommsPanel;
	private UILabel CommsPanel_TitleLabel;
	private UISprite CloseTransmissionBtn;
	private UISprite RevealCrewRepBtn;
	private UILabel RevealCrewRepText;
	/// <summary>
	/// These two flags remember the last crew-rep label written, so Update rewrites it only on
	/// change or at random.
	/// </summary>
	private bool CrewRepText_Init;
	private bool CrewRepText_IsRevealed;
	/// <summary>
	/// One entry per displayed hail target, kept in sync with the ship's target list by Update.
	/// </summary>
	private List<CommObject> AllCommDrawObjects = new List<CommObject>();
}
