/*
 * A repair-gun variant whose main utility is selling, with repair as the alternate. It uses no
 * heat and has its own model. It repairs at 1 plus 0.5 per level, so level 2 repairs at 2.0.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLPawnItem_FBSellTool : PLPawnItem_RepairGun
{
	public PLPawnItem_FBSellTool()
	{
		this.PawnItemType = EPawnItemType.E_FB_SELL_TOOL;
		this.Desc = "A unique tool for Fluffy Biscuit Company employees. Fixes damage caused to the main ship systems and allows you to sell biscuits in person.";
		this.m_MarketPrice = 1500;
		this.UsesHeat = false;
		this.MyUtilityType = EItemUtilityType.E_SELLING;
		this.MyAltUtilityType = EItemUtilityType.E_REPAIR;
		this.AIEffectiveRange = 9f;
	}

	public override string GetTypeString()
	{
		return "FB MultiTool";
	}

	protected override float GetHealAmount()
	{
		return 1f + 0.5f * (float)this.Level;
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.FBSellToolPrefab;
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("FB MultiTool", skipLocalization) + this.GetItemEnd();
	}

	/// <summary>
	/// The left and right extra lines each append their label and value at the same position, so
	/// the two columns stay aligned. Changing one means changing the other.
	/// </summary>
	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + PLLocalize.Localize("Repair Speed", false) + "\n";
	}

	public override string GetExtraLineRight()
	{
		return base.GetExtraLineRight() + this.GetHealAmount().ToString("0.0") + "\n";
	}
}
