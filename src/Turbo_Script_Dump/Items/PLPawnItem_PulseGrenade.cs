/*
 * Configures a pulse grenade launcher on the shared launcher base: eight rounds, grenade power 100
 * and a network prefab path, with its own gun prefab and localized name. The stats panel shows its
 * damage from CalcGrenadePower.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLPawnItem_PulseGrenade : PLPawnItem_LauncherBase
{
	public PLPawnItem_PulseGrenade() : base(EPawnItemType.E_PULSE_GRENADE)
	{
		this.Name = "Pulse Grenade";
		this.m_MarketPrice = 1500;
		this.AmmoMax = 8;
		this.AmmoCurrent = 8;
		this.UsesAmmo = true;
		this.Desc = "The standard explosive-launching device for decades.";
		this.MyUtilityType = EItemUtilityType.E_DAMAGE;
		this.AIEffectiveRange = 20f;
		this.GrenadePower = 100f;
		this.GrenadePrefabName = "NetworkPrefabs/SpecialObjects/PulseGrenade";
		this.m_AnimID = 4;
		this.invCameraFOVMultipler = 1.6f;
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.PulseGrenadeLauncherPrefab;
	}

	public override string GetItemName(bool skipLocalization)
	{
		return PLLocalize.Localize("Pulse Grenade Launcher", skipLocalization) + this.GetItemEnd();
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + PLLocalize.Localize("Damage", false) + "\n";
	}

	public override string GetExtraLineRight()
	{
		// Printed with no decimals, this value lines up with the Damage label added in
		// GetExtraLineLeft.
		return base.GetExtraLineRight() + this.CalcGrenadePower().ToString("0") + "\n";
	}
}
