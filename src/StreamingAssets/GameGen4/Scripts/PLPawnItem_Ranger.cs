/*
 * Configures a heavier variant of the piercing laser pistol. It has its own item type, price,
 * 1-second minimum auto-fire delay, 20-shot ammo capacity, heavy bolt and gun model, and damage
 * that grows with Level.
 */
using System;
using UnityEngine;

public class PLPawnItem_Ranger : PLPawnItem_PierceLaserPistol
{
  public PLPawnItem_Ranger()
  {
    this.PawnItemType = EPawnItemType.E_RANGER;
    this.Desc = "A beam pistol designed for high damage at range.";
    m_MarketPrice = 2300;
    this.MinAutoFireDelay = 1f;
    this.Accuracy = 2f;
    this.AmmoMax = 20;
    this.AmmoCurrent = this.AmmoMax;
  }

  /// <summary>
  /// Damage is 40 at Level 0, 52 at Level 1 and 76 at Level 3.
  /// </summary>
  protected override float CalcDamageDone()
  {
    return 40f + 12f * this.Level;
  }

  protected override GameObject CreateBoltGO()
  {
    return UnityEngine.Object.Instantiate(PLGlobal.Instance.HeavyBeamPistolBoltPrefab, this.GetBoltSpawnPos(), Quaternion.identity);
  }

  /// <summary>
  /// Level = round(r^inRarity × 3) for one seeded draw r. For draws between 0 and 1 this gives
  /// Levels 0 to 3, and a larger inRarity pulls results toward 0.
  /// </summary>
  public static PLWare CreateRandom(float inRarity, int inSeed)
  {
    return new PLPawnItem_Ranger()
    {
      Level = Mathf.RoundToInt(Mathf.Pow((float) new PLRand(inSeed).NextDouble(), inRarity) * 3f)
    };
  }

  protected override GameObject GetGunPrefab()
  {
    return PLGlobal.Instance.HeavyPiercingBeamPistolPrefab;
  }

  public override string GetItemName(bool skipLocalization = false)
  {
    return PLLocalize.Localize("Heavy Beam Pistol", skipLocalization) + this.GetItemEnd();
  }
}
