/// <summary>
/// Armor item whose protection rises with level: CalcArmor returns 8 plus 3 per level, so Level 2
/// gives 14, shown rounded in the extra stat row. It also lowers the pawn's walk speed from the
/// default 4 to 3.5.
/// </summary>
public class PLPawnItem_Armor : PLPawnItem
{
	public PLPawnItem_Armor() : base(EPawnItemType.E_ARMOR)
	{
		this.Desc = "";
		this.m_MarketPrice = 2000;
		this.PawnWalkSpeed = 3.5f;
	}

	public float CalcArmor()
	{
		return 8f + (float)((float)this.Level * 3f);
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("Armor", skipLocalization) + this.GetItemEnd();
	}

	public override string GetTypeString()
	{
		return PLLocalize.Localize("Armor", false);
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + PLLocalize.Localize("Armor", false) + "\n";
	}

	public override string GetExtraLineRight()
	{
		return base.GetExtraLineRight() + this.CalcArmor().ToString("0") + "\n";
	}

	public float ArmorValue = 5f;
}
