/// <summary>
/// A cargo component of salvaged scrap with a fixed base price and a price level exponent of 1. Its
/// tooltip shows how much processed scrap it yields, derived from its level.
/// </summary>
public class PLScrapCargo : PLShipComponent
{
	public PLScrapCargo(int inLevel = 0) : base(ESlotType.E_COMP_SCRAP)
	{
		this.Level = inLevel;
		this.SubType = 0;
		this.m_MarketPrice = 500;
		this.Price_LevelMultiplierExponent = 1f;
		this.Name = "Scrap";
		this.Desc = "Pieces of broken hull and debris. If properly processed, it could be repurposed.";
	}

	public override string GetExtraLineLeft()
	{
		return "Processed Scrap";
	}

	public override string GetExtraLineRight()
	{
		// Level 0 shows "+1", level 2 shows "+3".
		return "+" + (this.Level + 1).ToString();
	}

	public static PLShipComponent CreateScrap(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLScrapCargo(inLevel);
	}
}
