/*
 * Runs a factory contact that combines hull repair through the factory's repair depot, biscuit
 * bomb and crate refills, a recipe shop and component installing. Update rebuilds the dialogue
 * text every frame and decides which choices show. Every handler shares one 0.5 s throttle, and
 * the repair and refill actions run only on the authority call.
 */
using UnityEngine;

public class PLHailTarget_FBFactory : PLHailTarget
{
	public override string GetCurrentDialogueText()
	{
		return this.CurrentDialogueText;
	}

	public override void Start()
	{
		base.Start();
		this.AutoDealChoice = new PLHailChoice_SimpleCustom("AutoDeal", new PLHailChoiceDelegate(this.OnSelectAutoDeal));
		this.FixedDealChoice = new PLHailChoice_SimpleCustom(PLLocalize.Localize("Repair 100 HULL for 100 Cr", false), new PLHailChoiceDelegate(this.OnSelectFixedDeal));
		this.RefillBiscuitBomb = new PLHailChoice_SimpleCustom(PLLocalize.Localize("Request Biscuit Bomb refill", false), new PLHailChoiceDelegate(this.OnSelectRefillBiscuitBomb));
		this.RefillCrates = new PLHailChoice_SimpleCustom(PLLocalize.Localize("Request Biscuit Crate refill", false), new PLHailChoiceDelegate(this.OnSelectRefillCrates));
		this.BuyModules = new PLHailChoice_SimpleCustom(PLLocalize.Localize("Buy New Recipe Modules", false), new PLHailChoiceDelegate(this.OnBuyRecipes));
		this.m_AllChoices.Add(this.AutoDealChoice);
		this.m_AllChoices.Add(this.FixedDealChoice);
		this.m_AllChoices.Add(this.RefillBiscuitBomb);
		this.m_AllChoices.Add(this.RefillCrates);
		this.m_AllChoices.Add(this.BuyModules);
		this.m_AllChoices.Add(new PLHailChoice_SimpleCustom(PLLocalize.Localize("Install Ship Components", false), new PLHailChoiceDelegate(this.OnSelectInstallComp)));
	}

	/// <summary>
	/// This is true only when the player ship is a PLFluffyShipInfo whose biscuit bomb slot holds
	/// at least one item and is currently empty.
	/// </summary>
	public static bool DoesPlayerShipHaveBBSlotEmpty()
	{
		PLFluffyShipInfo plfluffyShipInfo = PLEncounterManager.Instance.PlayerShip as PLFluffyShipInfo;
		if (plfluffyShipInfo != null)
		{
			PLSlot slot = plfluffyShipInfo.MyStats.GetSlot(ESlotType.E_COMP_BISCUIT_BOMB);
			if (slot.MaxItems > 0 && slot.Count == 0)
			{
				return true;
			}
		}
		return false;
	}

	private void OnSelectRefillBiscuitBomb(bool authority, bool local)
	{
		// The server must report a biscuit bomb as available, and the slot is checked again before
		// the master is asked to hand one over.
		if (Time.time - this.LastSelectOptionTime > 0.5f && authority && PLServer.Instance != null && PLServer.Instance.BiscuitBombAvailable)
		{
			this.LastSelectOptionTime = Time.time;
			if (PLHailTarget_FBFactory.DoesPlayerShipHaveBBSlotEmpty())
			{
				this.MyFactory.photonView.RPC("GiveBiscuitBombToPlayerShip", PhotonTargets.MasterClient, new object[0]);
			}
		}
	}

	private void OnBuyRecipes(bool authority, bool local)
	{
		if (Time.time - this.LastSelectOptionTime > 0.5f && local)
		{
			this.LastSelectOptionTime = Time.time;
			PLTabMenu.Instance.ItemShopMenu.SetTraderInfo(this.MyShop);
		}
	}

	private void OnSelectRefillCrates(bool authority, bool local)
	{
		if (Time.time - this.LastSelectOptionTime > 0.5f && authority)
		{
			this.LastSelectOptionTime = Time.time;
			PLFluffyShipInfo plfluffyShipInfo = PLEncounterManager.Instance.PlayerShip as PLFluffyShipInfo;
			if (plfluffyShipInfo != null)
			{
				// The crate supply is set straight to its maximum on this peer, without an RPC.
				plfluffyShipInfo.FBCrateSupply = plfluffyShipInfo.FBCrateSupplyMax;
			}
		}
	}

	private void OnSelectAutoDeal(bool authority, bool local)
	{
		if (Time.time - this.LastSelectOptionTime > 0.5f && authority)
		{
			this.LastSelectOptionTime = Time.time;
			if (this.MyFactory.MyRepairDepot != null && this.MyFactory.MyRepairDepot.TargetShip != null)
			{
				int num = 0;
				int num2 = 0;
				// This passes 1 as the last argument where the repair depot passes 2. num2 is the
				// hull amount and num is the price.
				PLRepairDepot.GetAutoPurchaseInfo(this.MyFactory.MyRepairDepot.TargetShip, out num2, out num, 1);
				if (num2 > 0)
				{
					this.MyFactory.MyRepairDepot.photonView.RPC("OnRepairTargetShip", PhotonTargets.All, new object[]
					{
						num2
					});
					PLServer.Instance.photonView.RPC("ServerRepairHull", PhotonTargets.MasterClient, new object[]
					{
						this.MyFactory.MyRepairDepot.TargetShip.ShipID,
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
			// With at least 100 crew credits, this requests 100 hull for 100 Cr and plays the
			// repair on every peer.
			if (this.MyFactory.MyRepairDepot != null && this.MyFactory.MyRepairDepot.TargetShip != null && PLServer.Instance.CurrentCrewCredits >= 100)
			{
				this.MyFactory.MyRepairDepot.photonView.RPC("OnRepairTargetShip", PhotonTargets.All, new object[]
				{
					100
				});
				PLServer.Instance.photonView.RPC("ServerRepairHull", PhotonTargets.MasterClient, new object[]
				{
					this.MyFactory.MyRepairDepot.TargetShip.ShipID,
					100,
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
		this.AutoDealChoice.IsAvailable = false;
		this.FixedDealChoice.IsAvailable = false;
		PLFluffyShipInfo plfluffyShipInfo = PLEncounterManager.Instance.PlayerShip as PLFluffyShipInfo;
		// Crate refill shows only when the supply is below its maximum. Bomb refill also needs the
		// server flag and an empty slot.
		this.RefillCrates.IsAvailable = (plfluffyShipInfo != null && plfluffyShipInfo.FBCrateSupply < plfluffyShipInfo.FBCrateSupplyMax);
		this.RefillBiscuitBomb.IsAvailable = (plfluffyShipInfo != null && PLServer.Instance.BiscuitBombAvailable && PLHailTarget_FBFactory.DoesPlayerShipHaveBBSlotEmpty());
		string text = "";
		if (this.MyFactory.MyRepairDepot != null && this.MyFactory.MyRepairDepot.TargetShip != null)
		{
			float num2 = this.MyFactory.MyRepairDepot.TargetShip.MyStats.HullMax - this.MyFactory.MyRepairDepot.TargetShip.MyStats.HullCurrent;
			// Example: a 100.2 hull gap rounds up to 101. The label then reads "Fully Repair Hull"
			// only if GetAutoPurchaseInfo also returns 101.
			int num3 = Mathf.CeilToInt(num2);
			// The checks run in order: a FactionID other than 3, then active shields, then missing
			// hull. Only a ship that passes all of them gets the repair deals.
			if (this.MyFactory.MyRepairDepot.TargetShip.FactionID != 3)
			{
				text = PLLocalize.Localize("We can only repair ships registered to the FB Company", false);
			}
			else if (this.MyFactory.MyRepairDepot.TargetShip.ShieldIsActive)
			{
				text = PLLocalize.Localize("We can’t repair your ship while your shields are up.", false);
			}
			else if (num3 > 0 && num2 >= 0.5f)
			{
				text = PLLocalize.Localize("Welcome to FB ship services! We can refill your biscuit bomb and biscuit crates!", false);
				this.AutoDealChoice.IsAvailable = true;
				this.FixedDealChoice.IsAvailable = true;
			}
			else
			{
				text = PLLocalize.Localize("Your hull doesn’t need repair. However, we can install ship components for you.", false);
			}
			int num6 = 0;
			int num7 = 0;
			PLRepairDepot.GetAutoPurchaseInfo(this.MyFactory.MyRepairDepot.TargetShip, out num7, out num6, 1);
			if (num7 == num3)
			{
				this.AutoDealChoice.LeftText = PLLocalize.Localize("Fully Repair Hull for", false) + " " + num6.ToString() + " " + PLLocalize.Localize("Cr", false);
			}
			else
			{
				this.AutoDealChoice.LeftText = PLLocalize.Localize("Repair", false) + " " + num7.ToString() + " " + PLLocalize.Localize("HULL for", false) + " " + num6.ToString() + " " + PLLocalize.Localize("Cr", false);
			}
		}
		else
		{
			text = PLLocalize.Localize("We offer ship repair to FB ships for reasonable prices, although you are not currently in range of our repair lasers.", false);
		}
		this.CurrentDialogueText = PLDialogueActorInstance.AddNewLinesToText(text, false, 70, true);
	}

	public PLFluffyFactory MyFactory;

	public PLShop MyShop;

	private PLHailChoice_SimpleCustom AutoDealChoice;

	private PLHailChoice_SimpleCustom FixedDealChoice;

	private PLHailChoice_SimpleCustom RefillBiscuitBomb;

	private PLHailChoice_SimpleCustom RefillCrates;

	private PLHailChoice_SimpleCustom BuyModules;

	private string CurrentDialogueText = "";

	private float LastSelectOptionTime;
}
