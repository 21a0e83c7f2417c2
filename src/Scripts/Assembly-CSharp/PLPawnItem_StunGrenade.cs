/*
 * Stun grenade launcher built on the launcher base. The constructor sets five rounds, a power of
 * 30 and the network prefab path of the grenade to launch. The tooltip pairs a Damage label with
 * the launcher's power and a Stun Amt. label with half of that power.
 */
using System.Runtime;
using UnityEngine;

public class PLPawnItem_StunGrenade : PLPawnItem_LauncherBase
{
	public PLPawnItem_StunGrenade() : base(EPawnItemType.E_STUN_GRENADE)
	{
		this.Name = "Stun Grenade";
		this.m_MarketPrice = 1500;
		this.AmmoMax = 5;
		this.AmmoCurrent = 5;
		this.UsesAmmo = true;
		this.Desc = "Launches special grenades that can stun nearby enemies.";
		this.MyUtilityType = EItemUtilityType.E_DAMAGE;
		this.AIEffectiveRange = 30f;
		this.GrenadeLauncherShootEvent = "play_sx_player_item_weapon_stungrenade_shoot";
		this.GrenadePower = 30f;
		this.GrenadePrefabName = "NetworkPrefabs/SpecialObjects/StunGrenade";
		this.m_AnimID = 4;
		this.invCameraFOVMultipler = 1.6f;
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.StunGrenadeLauncherPrefab;
	}

	public override string GetItemName(bool skipLocalization)
	{
		return PLLocalize.Localize("Stun Grenade Launcher", skipLocalization) + base.GetItemEnd();
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + PLLocalize.Localize("Damage", false) + "\n" + PLLocalize.Localize("Stun Amt.", false) + "\n";
	}

	private float CalcGrenadePower_Stun()
	{
		// The stun amount is half the grenade power; for example, a power of 30 shows a stun of
		// 15.
		return this.CalcGrenadePower() * 0.5f;
	}

	public override string GetExtraLineRight()
	{
		// Both values are printed with no decimals and each ends with a newline, so they line up
		// row for row with the Damage and Stun Amt. labels.
		return base.GetExtraLineLeft() + this.CalcGrenadePower().ToString("0") + "\n" + this.CalcGrenadePower_Stun().ToString("0") + "\n";
	}
}
