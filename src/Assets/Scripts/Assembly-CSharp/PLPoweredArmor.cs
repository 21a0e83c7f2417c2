/*
 * Defines powered armor, which adds hull armor in proportion to the power it receives, as measured
 * by GetPowerPercentInput.
 */
using UnityEngine;

public class PLPoweredArmor : PLPoweredShipComponent
{
	private float ArmorBoost = 1f;

	public PLPoweredArmor(int inLevel)
		: base(ESlotType.E_POWERED_ARMOR)
	{
		Name = "Powered Armor";
		Desc = "Uses power to reinforce the hull with additional armor";
		Level = inLevel;
		base.IsPowerActive = true;
		m_RequestPowerUsage_Percent = 1f;
		m_IconTexture = (Texture2D)Resources.Load("Icons/71_Processer");
		base.Experimental = true;
		m_MaxPowerUsage_Watts = 6000f;
	}

	public override void AddStats(PLShipStats inStats)
	{
		base.AddStats(inStats);
		// At full power this adds ArmorBoost (1); when input is half the calculated maximum, it
		// adds 0.5.
		inStats.HullArmor += ArmorBoost * GetPowerPercentInput();
	}

	public override string GetStatLineLeft()
	{
		return PLLocalize.Localize("Max Armor Boost");
	}

	public override string GetStatLineRight()
	{
		return (ArmorBoost * 250f * LevelMultiplier(0.15f)).ToString("0");
	}
}
