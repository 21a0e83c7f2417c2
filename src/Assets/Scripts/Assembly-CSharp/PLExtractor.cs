/*
 * Salvage extractor ship component. The constructor sets a stability factor and price per type;
 * AddStats adds the level-scaled stability to the ship's salvage stability, and the stat lines
 * display the same value as a percentage.
 */
using UnityEngine;

public class PLExtractor : PLShipComponent
{
	/// <summary>
	/// Base stability before level scaling, from 1.0 for the basic model up to 1.5 for the E900.
	/// </summary>
	public float Stability;

	public PLExtractor(EExtractorType inType, int inLevel = 0, int inSubTypeData = 0) : base(ESlotType.E_COMP_SALVAGE_SYSTEM)
	{
		this.SubType = (int)inType;
		this.Level = inLevel;
		this.SubTypeData = (short)inSubTypeData;
		this.CargoVisualPrefabID = 22;
		// Unknown types fall back to the basic StarSalvage E40 values.
		switch (inType)
		{
		case EExtractorType.E_STARSALVAGE_E70:
			this.Name = "StarSalvage E70";
			this.Desc = "An improved extractor from StarSalvage. It keeps salvaged components more stable.";
			this.Stability = 1.2f;
			this.m_MarketPrice = 2600;
			break;
		case EExtractorType.E_AOG_REMOVER:
			this.Name = "A.O.G. Remover";
			this.Desc = "An extractor used by the Alliance of Gentlemen to remove components from other ships.";
			this.Stability = 1.1f;
			this.m_MarketPrice = 2200;
			break;
		case EExtractorType.E_STARSALVAGE_E900:
			this.Name = "StarSalvage E900";
			this.Desc = "StarSalvage's top of the line extractor.";
			this.Stability = 1.5f;
			this.m_MarketPrice = 7800;
			break;
		case EExtractorType.E_PT_EXTRACTOR:
			this.Name = "Polytech Extractor";
			this.Desc = "An extractor built by the Polytech Federation.";
			this.Stability = 1.3f;
			this.m_MarketPrice = 4200;
			break;
		default:
			this.Name = "StarSalvage E40";
			this.Desc = "A basic extractor from StarSalvage used to salvage components from disabled ships.";
			this.Stability = 1f;
			this.m_MarketPrice = 1200;
			break;
		}
	}

	public override void AddStats(PLShipStats inStats)
	{
		inStats.SalvageStabilityPercent += this.Stability * this.LevelMultiplier(0.2f, 1f);
	}

	public override string GetStatLineLeft()
	{
		return PLLocalize.Localize("Stability", false);
	}

	public override string GetStatLineRight()
	{
		// Shows the same product AddStats uses, times 100 with no decimals; a product of 1.2
		// displays as "120%".
		return (this.Stability * this.LevelMultiplier(0.2f, 1f) * 100f).ToString("0") + "%";
	}

	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		// Same level formula as the captain's chair: round(pow(draw, rarity) * 2.7), so levels run
		// from 0 to 3.
		return new PLExtractor((EExtractorType)(plrand.Next() % (int)EExtractorType.E_MAX), Mathf.RoundToInt(Mathf.Pow((float)plrand.NextDouble(), inRarity) * 2.7f), 0);
	}

	public static PLShipComponent CreateExtractorFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLExtractor((EExtractorType)inSubType, inLevel, inSubTypeData);
	}
}
