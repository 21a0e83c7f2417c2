/*
 * Single-use syringe that cannot be equipped and is consumed through its Use action. For subtype
 * 0, Use sets the class's survival bonus counter to 20 and starts a coroutine on the pawn that
 * restores full health after two end-of-frame waits. Using a syringe of any subtype removes it
 * from the inventory.
 */
using System.Collections;
using System.Runtime;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLPawnItem_Syringe : PLPawnItem
{
	public PLPawnItem_Syringe(ESyringeType inType) : base(EPawnItemType.E_SYRINGE)
	{
		this.SubType = (int)inType;
		this.CanBeEquipped = false;
		this.Weight = 0.2f;
		if (this.SubType == 0)
		{
			this.Desc = "Fully heals self and restores full health bonus";
			this.m_MarketPrice = 300;
		}
		else
		{
			this.Desc = "";
		}
		base.AddAvailableAction("Use");
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		if (this.SubType == 0)
		{
			return PLLocalize.Localize("Revitalizing Syringe", skipLocalization);
		}
		return "";
	}

	public override string GetTypeString()
	{
		return "Syringe";
	}

	public override GameObject GetVisualPrefab()
	{
		return PLGlobal.Instance.SyringePrefabs[0];
	}

	public override bool OnAction(string inAction)
	{
		// Without a pawn or a server instance, the action passes straight to the base class.
		if (this.MySetupPawn == null || PLServer.Instance == null)
		{
			return base.OnAction(inAction);
		}
		if (inAction == "Use")
		{
			// Tells the tab menu to rebuild the local inventory, since the item is removed below.
			PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
			// Healing applies only to team 0 players whose class ID is between 0 and 4, the range
			// used to index ClassInfos.
			if (this.SubType == 0 && this.MySetupPawn.MyPlayer != null && this.MySetupPawn.MyPlayer.TeamID == 0 && this.MySetupPawn.MyPlayer.GetClassID() >= 0 && this.MySetupPawn.MyPlayer.GetClassID() < 5)
			{
				PLServerClassInfo plserverClassInfo = PLServer.Instance.ClassInfos[this.MySetupPawn.MyPlayer.GetClassID()];
				if (plserverClassInfo != null)
				{
					plserverClassInfo.SurvivalBonusCounter = 20;
				}
				this.MySetupPawn.StartCoroutine(this.LateHealToFull());
			}
			this.MyInventory.RemoveItem(this);
		}
		return base.OnAction(inAction);
	}

	private IEnumerator LateHealToFull()
	{
		// Healing waits for two end-of-frame points and is skipped if the pawn has been destroyed
		// or has died by then.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (this.MySetupPawn != null && !this.MySetupPawn.IsDead)
		{
			this.MySetupPawn.Health = this.MySetupPawn.MaxHealth;
		}
		yield break;
	}
}
