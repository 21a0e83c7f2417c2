/*
 * Runs a repair depot contact. Update recomputes the greeting and the deal availability every
 * frame from MyRepairDepot's target ship. The two repair choices tell every peer to play the
 * repair and ask the master to repair the hull and charge credits. All choices share one 0.5 s
 * throttle.
 */
using UnityEngine;

public class PLHailTarget_CustomRepairDepot : PLHailTarget
{
	public override string GetCurrentDialogueText()
	{
		return this.CurrentDialogueText;
	}

	public override void Start()
	{
		base.Start();
		this.AutoDealChoice = new PLHailChoice_SimpleCustom("AutoDeal", new PLHailChoiceDelegate(this.OnSelectAutoDeal));
		this.FixedDealChoice = new PLHailChoice_SimpleCustom(PLLocalize.Localize("Repair 50 HULL for 100 Cr", false), new PLHailChoiceDelegate(this.OnSelectFixedDeal));
		this.m_AllChoices.Add(this.AutoDealChoice);
		this.m_AllChoices.Add(this.FixedDealChoice);
		this.m_AllChoices.Add(new PLHailChoice_SimpleCustom(PLLocalize.Localize("Install Ship Components", false), new PLHailChoiceDelegate(this.OnSelectInstallComp)));
	}

	private void OnSelectAutoDeal(bool authority, bool local)
	{
		// LastSelectOptionTime is shared by every choice, so any selection blocks the others for
		// 0.5 s. Only the authority call acts on it.
		if (Time.time - this.LastSelectOptionTime > 0.5f && authority)
		{
			this.LastSelectOptionTime = Time.time;
			if (this.MyRepairDepot != null && this.MyRepairDepot.TargetShip != null)
			{
				int num = 0;
				int num2 = 0;
				// GetAutoPurchaseInfo fills num2 with the hull amount and num with the price.
				// These feed both the visual RPC and ServerRepairHull, and nothing is sent when
				// num2 is 0.
				PLRepairDepot.GetAutoPurchaseInfo(this.MyRepairDepot.TargetShip, out num2, out num, 2);
				if (num2 > 0)
				{
					this.MyRepairDepot.photonView.RPC("OnRepairTargetShip", PhotonTargets.All, new object[]
					{
						num2
					});
					PLServer.Instance.photonView.RPC("ServerRepairHull", PhotonTargets.MasterClient, new object[]
					{
						this.MyRepairDepot.TargetShip.ShipID,
						num2,
						num
					});
				}
			}
		}
	}

	private void OnSelectFixedDeal(bool authority, bool local)
	{
		if (Time.time - this.LastSelectOptionTime > 0.5f && authority)
		{
			this.LastSelectOptionTime = Time.time;
			// The fixed deal needs at least 100 crew credits and always requests 50 hull for 100
			// Cr.
			if (this.MyRepairDepot != null && this.MyRepairDepot.TargetShip != null && PLServer.Instance.CurrentCrewCredits >= 100)
			{
				this.MyRepairDepot.photonView.RPC("OnRepairTargetShip", PhotonTargets.All, new object[]
				{
					50
				});
				PLServer.Instance.photonView.RPC("ServerRepairHull", PhotonTargets.MasterClient, new object[]
				{
					this.MyRepairDepot.TargetShip.ShipID,
					50,
					100
				});
			}
		}
	}

	private void OnSelectInstallComp(bool authority, bool local)
	{
		if (Time.time - this.LastSelectOptionTime > 0.5f && local)
		{
			this.LastSelectOptionTime = Time.time;
			PLTabMenu.Instance.TabMenuActive = true;
			PLTabMenu.Instance.CurrentTabIndex = 1;
		}
	}

	public override void Update()
	{
		base.Update();
		// Both deals start hidden each frame and are shown again only on the repair branch.
		this.AutoDealChoice.IsAvailable = false;
		this.FixedDealChoice.IsAvailable = false;
		string text = "";
		if (this.MyRepairDepot != null && this.MyRepairDepot.TargetShip != null)
		{
			// Example: HullMax 500 and HullCurrent 449.6 give 50.4 missing, which rounds up to 51
			// and offers repair. A gap of 0.3 rounds up to 1 but fails the 0.5 check, so it gets
			// the no-repair text.
			float num2 = this.MyRepairDepot.TargetShip.MyStats.HullMax - this.MyRepairDepot.TargetShip.MyStats.HullCurrent;
			int num3 = Mathf.CeilToInt(num2);
			if (this.MyRepairDepot.TargetShip.ShieldIsActive)
			{
				text = PLLocalize.Localize("We can’t repair your ship while your shields are up.", false);
			}
			else if (num3 > 0 && num2 >= 0.5f)
			{
				text = PLLocalize.Localize("Welcome to our humble automated repair service! We offer many services!", false);
				this.AutoDealChoice.IsAvailable = true;
				this.FixedDealChoice.IsAvailable = true;
			}
			else
			{
				text = PLLocalize.Localize("Your hull doesn’t need repair. However, we can install ship components for you.", false);
			}
			int num6 = 0;
			int num7 = 0;
			PLRepairDepot.GetAutoPurchaseInfo(this.MyRepairDepot.TargetShip, out num7, out num6, 2);
			// If the affordable amount equals the full missing hull, the label offers a full
			// repair; otherwise it states the partial amount.
			if (num7 == num3)
			{
				this.AutoDealChoice.LeftText = "Fully Repair Hull for " + num6.ToString() + " Cr";
			}
			else
			{
				this.AutoDealChoice.LeftText = PLLocalize.Localize("Repair", false) + " " + num7.ToString() + " " + PLLocalize.Localize("HULL for", false) + " " + num6.ToString() + " " + PLLocalize.Localize("Cr", false);
			}
		}
		else
		{
			text = PLLocalize.Localize("We offer ship repair for reasonable prices, although you are not currently in range of our repair lasers.", false);
		}
		this.CurrentDialogueText = PLDialogueActorInstance.AddNewLinesToText(text, false, 70, true);
	}

	public PLRepairDepot MyRepairDepot;

	private PLHailChoice_SimpleCustom AutoDealChoice;

	private PLHailChoice_SimpleCustom FixedDealChoice;

	private string CurrentDialogueText = "";

	private float LastSelectOptionTime;
}
