/*
 * Grenade launcher variant that fires anti-fire grenades. The constructor sets five rounds of
 * ammo, the price, the AI range, the grenade power, the network prefab path, animation 4 and the
 * inventory camera FOV multiplier. The overrides supply the launcher prefab, a name with a level
 * suffix, and an extra stat row.
 */
using UnityEngine;

public class PLPawnItem_AntiFireGrenade : PLPawnItem_LauncherBase
{
	public PLPawnItem_AntiFireGrenade() : base(EPawnItemType.E_ANTIFIRE_GRENADE)
	{
		this.Name = "'Fire-Killer' Grenade";
		this.m_MarketPrice = 1500;
		this.AmmoMax = 5;
		this.AmmoCurrent = 5;
		this.UsesAmmo = true;
		this.Desc = "Launches special grenades that can extinguish nearby fires. The #1 solution for killing fires dead the quick and easy way.";
		this.MyUtilityType = EItemUtilityType.E_ANTIFIRE;
		this.AIEffectiveRange = 9f;
		this.GrenadePower = 10f;
		this.GrenadePrefabName = "NetworkPrefabs/SpecialObjects/AntiFireGrenade";
		this.m_AnimID = 4;
		this.invCameraFOVMultipler = 1.6f;
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.AntiFireGrenadeLauncherPrefab;
	}

	public override string GetItemName(bool skipLocalization)
	{
		return PLLocalize.Localize("Fire-Killer Grenade Launcher", skipLocalization) + this.GetItemEnd();
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + PLLocalize.Localize("Anti-Fire Power", false) + "\n";
	}

	public override string GetExtraLineRight()
	{
		// The shown power comes from the base class's CalcGrenadePower rather than straight from
		// the GrenadePower field, and is formatted with no decimals.
		return base.GetExtraLineRight() + this.CalcGrenadePower().ToString("0") + "\n";
	}
}
