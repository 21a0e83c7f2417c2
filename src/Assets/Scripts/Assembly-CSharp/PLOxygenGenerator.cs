/*
 * Defines oxygen generator components whose only effect is adding a refill rate to the ship's
 * PLShipStats. AddStats and the stat line both scale the base rate by LevelMultiplier(0.5f), so
 * the value shown matches the value applied.
 */
using UnityEngine;

public class PLOxygenGenerator : PLShipComponent
{
	private float m_RefillRate;

	/// <summary>
	/// Takes the name, description and rate directly; unlike the enum constructor, it sets no
	/// level, subtype, icon, price or prefab.
	/// </summary>
	public PLOxygenGenerator(string inName, string inDesc, float inRefillRate)
		: base(inName, inDesc, ESlotType.E_COMP_O2)
	{
		m_RefillRate = inRefillRate;
	}

	public PLOxygenGenerator(EO2GeneratorType inType, int inLevel = 0)
		: base(ESlotType.E_COMP_O2)
	{
		base.SubType = (int)inType;
		Level = inLevel;
		m_IconTexture = (Texture2D)Resources.Load("Icons/35_Oxygen");
		// Unlisted enum values get the standard generator's stats (rate 2); the Calypso doubles
		// that to 4.
		switch (inType)
		{
		case EO2GeneratorType.E_O2_NORMAL:
		default:
			Name = "Standard O2 Generator";
			Desc = "Standard oxygen generator. Designed to support six passengers for several months.";
			m_RefillRate = 2f;
			m_MarketPrice = 400;
			CargoVisualPrefabID = 9;
			break;
		case EO2GeneratorType.E_O2_LARGE:
			Name = "\"Calypso\" O2 Generator";
			Desc = "Large oxygen generator. Uses very efficient filters and produces a higher yield of breathable air. It has stable performance under pressure and multiple backup systems in case of emergencies.";
			m_RefillRate = 4f;
			m_MarketPrice = 1500;
			CargoVisualPrefabID = 10;
			break;
		}
	}

	public override void AddStats(PLShipStats inStats)
	{
		inStats.OxygenRefillRate += RefillRate * LevelMultiplier(0.5f);
	}

	public override string GetStatLineLeft()
	{
		return PLLocalize.Localize("Refill Rate");
	}

	public override string GetStatLineRight()
	{
		return (m_RefillRate * LevelMultiplier(0.5f)).ToString("0");
	}

	public float RefillRate
	{
		get
		{
			return m_RefillRate;
		}
		set
		{
			m_RefillRate = value;
		}
	}

	/// <summary>
	/// inSubTypeData is unused; the subtype is cast to the generator enum.
	/// </summary>
	public static PLShipComponent CreateO2GeneratorFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLOxygenGenerator((EO2GeneratorType)inSubType, inLevel);
	}
}
