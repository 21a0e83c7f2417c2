/*
 * Configures a laser-turret variant whose beam deals lightning damage, setting its stats, sounds
 * and prefab path, and on each tick drives the beam visual. Tick runs the base tick first, then,
 * once a turret instance exists, shows the object at index 1 of its optional objects only while
 * the beam is active, stretching and scrolling its material to match the beam length.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLLightningTurret : PLLaserTurret
{
    public PLLightningTurret(int inLevel = 0, int inSubTypeData = 0) : base(inLevel, inSubTypeData)
    {
        this.Name = "Lightning Turret";
        this.Desc = "Fires a concentrated beam of electricity that deals great damage to shields. It does not have as much of an effect against a ship’s hull, but there is a small chance that hitting the hull will force the target ship to shut down.";
        this.SubType = 9;
        this.FireDelay = 6f;
        this.laserTurretExplosionID = 1;
        this.m_MarketPrice = 10500;
        this.m_Damage = 80f;
        this.PlayShootSFX = "play_ship_generic_external_weapon_lightningturret_shoot";
        this.StopShootSFX = "stop_ship_generic_external_weapon_lightningturret_shoot";
        this.PlayProjSFX = "play_ship_generic_external_weapon_lightningturret_projectile";
        this.StopProjSFX = "stop_ship_generic_external_weapon_lightningturret_projectile";
        this.LaserDamageType = EDamageType.E_LIGHTNING;
    }

    /// <summary>
    /// Power draw scales from a 7500 W base by the level multiplier with the given arguments.
    /// </summary>
    public override void UpdateMaxPowerUsageWatts()
    {
        this.CalculatedMaxPowerUsage_Watts = 7500f * this.LevelMultiplier(0.2f, 1f);
    }

    protected override string GetDamageTypeString()
    {
        return "ENERGY (LTNG)";
    }

    protected override string GetTurretPrefabPath()
    {
        return "NetworkPrefabs/Component_Prefabs/LightningTurret";
    }

    public override void Equip()
    {
        base.Equip();
    }

    public override void Tick()
    {
        base.Tick();
        if (this.TurretInstance != null)
        {
            if (this.lightningMat == null)
            {
                // Fetched once and cached, so later ticks reuse the same material.
                this.lightningMat = this.TurretInstance.OptionalGameObjects[1].GetComponent<Renderer>().material;
            }
            this.TurretInstance.OptionalGameObjects[1].SetActive(this.IsBeamActive);
            if (this.IsBeamActive)
            {
                // Length follows LaserDist: at 300 the z scale is 99 and the texture repeats 1.05
                // times along y, keeping the pattern density steady as the beam stretches.
                this.TurretInstance.OptionalGameObjects[1].transform.localScale = new Vector3(14f, 14f, this.LaserDist * 0.33f);
                this.lightningMat.mainTextureScale = new Vector2(1f, this.LaserDist * 0.0035f);
                // Scaling by deltaTime scrolls the texture 5 units per second regardless of frame
                // rate.
                this.lightningMat.mainTextureOffset += new Vector2(0f, -Time.deltaTime * 5f);
            }
        }
    }

    private Material lightningMat;
}
