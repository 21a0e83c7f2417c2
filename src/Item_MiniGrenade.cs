/*
 * Configures the launcher base as a fast, high-capacity grenade launcher with 30 rounds, 0.2
 * seconds between shots, and its own grenade prefab and gun model. Its extra info lines add a
 * Damage label on the left and the current CalcGrenadePower value on the right.
 */
using UnityEngine;

public class PLPawnItem_MiniGrenade : PLPawnItem_LauncherBase
{
	public PLPawnItem_MiniGrenade()
		: base(EPawnItemType.E_MINI_GRENADE)
	{
		Name = "Mini Grenades";
		m_MarketPrice = 1500;
		AmmoMax = 30;
		AmmoCurrent = 30;
		UsesAmmo = true;
		Desc = "A fast-firing launcher that spits out small explosives. Though it doesn’t do as much damage as a pulse grenade launcher, it can hold much more ammunition.";
		// Replaces the base default of 40; CalcGrenadePower then scales it by effects and level.
		GrenadePower = 80f;
		GrenadePrefabName = "NetworkPrefabs/SpecialObjects/MiniGrenade";
		FireDelay = 0.2f;
		m_AnimID = 4;
		invCameraFOVMultipler = 1.6f;
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.MiniGrenadeLauncherPrefab;
	}

	public override string GetItemName(bool skipLocalization)
	{
		return PLLocalize.Localize("Mini Grenade Launcher", skipLocalization) + GetItemEnd();
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + PLLocalize.Localize("Damage", false) + "\n";
	}

	public override string GetExtraLineRight()
	{
		// The "0" format rounds the power to a whole number.
		return base.GetExtraLineRight() + CalcGrenadePower().ToString("0") + "\n";
	}
}
