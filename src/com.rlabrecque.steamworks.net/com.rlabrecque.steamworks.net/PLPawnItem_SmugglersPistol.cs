/*
 * Phase pistol variant that fires faster, with a 0.2 s minimum fire delay, its own prefab and a
 * lower damage curve. CreateRandom rolls its level as round(r^rarity * 3) from a seeded random
 * value.
 */
using System.Runtime;
using UnityEngine;

public class PLPawnItem_SmugglersPistol : PLPawnItem_PhasePistol
{
	public PLPawnItem_SmugglersPistol()
	{
		this.PawnItemType = EPawnItemType.E_SMUGGLERS_PISTOL;
		this.Desc = "Custom modified weapon with a higher fire rate than a normal phase pistol. Often used by raiders and smugglers.";
		this.m_MarketPrice = 1500;
		this.MinAutoFireDelay = 0.2f;
		this.Accuracy = 1.4f;
	}

	protected override float CalcDamageDone()
	{
		// 10 plus 5 per level, so level 2 deals 20.
		return 10f + 5f * (float)this.Level;
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.SmugglersPistolPrefab;
	}

	public static PLWare CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		return new PLPawnItem_SmugglersPistol
		{
			Level = Mathf.RoundToInt(Mathf.Pow((float)plrand.NextDouble(), inRarity) * 3f)
		};
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("Smuggler's Pistol", skipLocalization) + base.GetItemEnd();
	}
}
