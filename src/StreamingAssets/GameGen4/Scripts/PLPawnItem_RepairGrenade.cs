/*
 * Configures a grenade launcher whose projectiles repair ship systems: 3 shots, grenade power 10,
 * and a network prefab path for the spawned grenade. The tooltip adds a "Repair Power" row whose
 * value comes from CalcGrenadePower.
 */
using UnityEngine;

public class PLPawnItem_RepairGrenade : PLPawnItem_LauncherBase
{
  public PLPawnItem_RepairGrenade()
    : base(EPawnItemType.E_REPAIR_GRENADE)
  {
    this.Name = "Repair Grenade";
    m_MarketPrice = 1500;
    this.AmmoMax = 3;
    this.AmmoCurrent = 3;
    this.UsesAmmo = true;
    this.Desc = "Launches special grenades that can repair nearby ship systems. It can save a lot of time when your ship is in a pinch.";
    this.MyAltUtilityType = EItemUtilityType.E_REPAIR;
    this.GrenadePower = 10f;
    this.GrenadePrefabName = "NetworkPrefabs/SpecialObjects/RepairGrenade";
    this.m_AnimID = 4;
    this.invCameraFOVMultipler = 1.6f;
  }

  protected override GameObject GetGunPrefab()
  {
    return PLGlobal.Instance.RepairGrenadeLauncherPrefab;
  }

  public override string GetItemName(bool skipLocalization)
  {
    return PLLocalize.Localize("Repair Grenade Launcher", skipLocalization) + this.GetItemEnd();
  }

  public override string GetExtraLineLeft()
  {
    return base.GetExtraLineLeft() + PLLocalize.Localize("Repair Power", false) + "\n";
  }

  /// <summary>
  /// The value is rounded to a whole number. It is appended after the base lines, in the same
  /// position as the label added by GetExtraLineLeft, so each label and value share a row.
  /// </summary>
  public override string GetExtraLineRight()
  {
    return base.GetExtraLineRight() + this.CalcGrenadePower().ToString("0") + "\n";
  }
}
