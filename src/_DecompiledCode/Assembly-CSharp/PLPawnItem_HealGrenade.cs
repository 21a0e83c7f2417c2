/*
 * A grenade launcher whose grenades come from the heal grenade network prefab path. It holds five
 * rounds, has grenade power 40, and offers healing as its alternate utility for the AI.
 */
using UnityEngine;

public class PLPawnItem_HealGrenade : PLPawnItem_LauncherBase
{
	public PLPawnItem_HealGrenade()
		: base(EPawnItemType.E_HEAL_GRENADE)
	{
		Name = "Heal Grenade";
		m_MarketPrice = 1500;
		AmmoMax = 5;
		AmmoCurrent = 5;
		UsesAmmo = true;
		Desc = "Launches special grenades that provide gradual healing in an area of effect. The heal grenades can be detonated early for a quicker burst of healing.";
		MyAltUtilityType = EItemUtilityType.E_HEALING;
		GrenadePrefabName = "NetworkPrefabs/SpecialObjects/HealGrenade";
		GrenadePower = 40f;
		m_AnimID = 4;
		invCameraFOVMultipler = 1.6f;
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.HealGrenadeLauncherPrefab;
	}

	public override string GetItemName(bool skipLocalization)
	{
		return PLLocalize.Localize("Heal Grenade Launcher", skipLocalization) + GetItemEnd();
	}

	public override string GetExtraLineLeft()
	{
		// The left column adds a "Healing Power" label on its own row; GetExtraLineRight adds the
		// matching value on the same row.
		return base.GetExtraLineLeft() + PLLocalize.Localize("Healing Power", skipLocalization: false) + "\n";
	}

	public override string GetExtraLineRight()
	{
		// The grenade power is shown with no decimals, so 40.4 appears as "40".
		return base.GetExtraLineRight() + CalcGrenadePower().ToString("0") + "\n";
	}
}
