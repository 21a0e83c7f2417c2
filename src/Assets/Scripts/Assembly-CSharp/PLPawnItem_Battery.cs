/*
 * Defines a battery priced at 2000 with a fixed, unlocalized name. CalcArmor starts at 8 and adds
 * 3 per level, so level 2 gives 14.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PLPawnItem_Battery : PLPawnItem
{
	public PLPawnItem_Battery() : base(EPawnItemType.E_BATTERY)
	{
		this.Desc = "";
		this.m_MarketPrice = 2000;
	}

	public float CalcArmor()
	{
		return 8f + (float)(this.Level * 3);
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return "Battery";
	}

	public override string GetTypeString()
	{
		return "Battery";
	}

	public float ArmorValue = 5f;
}
