/// <summary>
/// Burst variant of PLBasicTurret whose constructor overrides the base stats: 80 damage, four shots
/// per burst spaced 0.3 apart, a fire delay of 5, 7000 range, and the caller's level.
/// </summary>
public class PLBurstTurret : PLBasicTurret
{
	public PLBurstTurret (int inLevel = 0, int inSubTypeData = 0) : base (inLevel, inSubTypeData)
	{

		Name = "Burst Turret";
		Desc = "As its name suggests, this turret fires a burst of shots at its target. Designed for medium range damage.";
		m_Damage = 80f;
		SubType = 6;
		m_MarketPrice = 9000;

		m_BurstShotCount = 4;



		m_MaxPowerUsage_Watts = 6500f;
		m_ProjSpeed = 500f;
		FireDelay = 5f;
		TurretRange = 7000f;

		m_BurstShotTiming = 0.3f;

		HeatGeneratedOnFire = 0.125f;
		CargoVisualPrefabID = 3;
		Level = inLevel;
	}

	



}
