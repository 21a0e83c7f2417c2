/// <summary>
/// Single-mode plasma turret with fixed stats and a randomized fire delay. It aims with the same
/// gravity compensation as the URV turret and stops firing once its ship is destroyed.
/// </summary>
public class PLAbyssWardenTurret : PLTurret
{
	private float projGravity = -1f;

	public PLAbyssWardenTurret(int inLevel)
		: base(ESlotType.E_COMP_TURRET)
	{
		Level = inLevel;
		SubType = 20;
		Name = "Warden Turret";
		Desc = "-";
		HasPulseLaser = false;
		UseShipVelocityWhenFiringProj = false;
		m_ProjSpeed = 115f;
		m_Damage = 300f;
		TurretRange = 3000f;
		// Each instance gets a delay between 2.8 and 3.3 seconds.
		FireDelay = 2.8f + UnityEngine.Random.value * 0.5f;
		AbyssProjDisplay = true;
	}

	public override UnityEngine.Vector3 CalculateTargetPredictionPosition(PLShipInfoBase targetShip, out float distToTarget, out float timeToTarget, bool useRelativeVel, UnityEngine.Vector3 shipPosOffset = default(UnityEngine.Vector3))
	{
		if (projGravity == -1f && TurretInstance != null)
		{
			projGravity = TurretInstance.Proj.GetComponent<PLGravityProj>().Gravity;
		}
		if (projGravity != -1f)
		{
			// Same offset as in PLAbyssTurret: at speed 115 and 1150 units the flight time is 10,
			// giving 100 × gravity × 2.0.
			float num = UnityEngine.Vector3.Distance(targetShip.GetCurrentSensorPosition(), TurretInstance.FiringLoc.transform.position);
			shipPosOffset += UnityEngine.Mathf.Pow(num / ProjSpeed, 2f) * projGravity * UnityEngine.Vector3.up * (0.85f + num * 0.001f);
		}
		return base.CalculateTargetPredictionPosition(targetShip, out distToTarget, out timeToTarget, useRelativeVel, shipPosOffset);
	}

	protected override void CheckFire()
	{
		// The base firing check is skipped entirely once the ship has been destroyed.
		if (!ShipStats.Ship.HasBeenDestroyed)
		{
			base.CheckFire();
		}
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/AbyssWardenTurret";
	}
}
