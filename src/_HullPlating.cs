/*
 * Defines a hull plating component whose armor and bottom bonus armor are fixed at 3, so only its
 * level varies. Both factories create the CCGE type. The random factory rounds a seeded roll,
 * raised to inRarity, times 2.7.
 */
using System.Linq;
using UnityEngine;

public class PLHullPlating : PLShipComponent
{
	public PLHullPlating(EHullPlatingType inType, int inLevel = 0) : base(ESlotType.E_COMP_HULLPLATING)
	{
		this.SubType = (int)inType;
		this.Level = inLevel;
		this.Name = "Hull Plating (CCGE)";
		this.Desc = "An extra layer of reinforced hull plating that prevents system damage from attacks under the ship and reduces hull damage.";
		this.m_Armor = 3f;
		this.m_BottomBonusArmor = 3f;
		this.m_MarketPrice = 2000;
	}

	public static PLShipComponent CreateHullPlatingFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, inLevel);
	}

	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		// Any integer modulo 1 is 0, so this cast always gives the enum's zero value.
		return new PLHullPlating((EHullPlatingType)(plrand.Next() % 1), Mathf.RoundToInt(Mathf.Pow((float)plrand.NextDouble(), inRarity) * 2.7f));
	}

	public float m_Armor;

	public float m_BottomBonusArmor;
}
