/// <summary>
/// Flamelance-based turret that sets its own stats and biohazard damage type, and shows the damage
/// type as physical acid.
/// </summary>
public class PLBioHazardTurret : PLFlamelanceTurret
{
	public PLBioHazardTurret(int inLevel = 0, int inSubTypeData = 0)
		: base()
	{
		Name = "Bio-Hazard Turret";
		Desc = "Fires an acidic stream that poisons onboard crew and reduces a ship’s armor effectiveness for a short time.";
		m_Damage = 70f;
		SubType = 15;
		m_MarketPrice = 32800;
		m_MaxPowerUsage_Watts = 8300f;
		m_ProjSpeed = 180f;
		FireDelay = 4f;
		TurretRange = 2200f;
		CargoVisualPrefabID = 3;
		Level = inLevel;
		// The damage type enum and the label shown to players are set separately;
		// GetDamageTypeString supplies the label.
		MyDamageType = EDamageType.E_BIOHAZARD;
	}

	protected override string GetDamageTypeString()
	{
		return "PHYSICAL (ACID)";
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/BioHazardTurret";
	}
}
