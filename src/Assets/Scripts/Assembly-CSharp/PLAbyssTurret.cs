/// <summary>
/// Plasma turret with two firing modes, Normal (slow, heavy shots) and Fast (quick, light shots),
/// switched by FiringMode_Normal. TickFiringMode copies the matching speed, damage and delay into
/// the base turret fields, both on construction and on every Tick. A local controlling player
/// toggles the mode with a quick tap. For a turret nobody controls, the master client picks the
/// mode from the distance to the target. Changes are broadcast unreliably and resent after each
/// second without a send. Target prediction raises the aim point to make up for projectile gravity.
/// </summary>
public class PLAbyssTurret : PLTurret
{
	/// <summary>
	/// A value of -1 means gravity has not yet been read from the projectile's PLGravityProj.
	/// </summary>
	private float projGravity = -1f;

	protected float fireDelay_Fast = 0.4f;

	protected float fireDelay_Normal = 0.8f;

	protected float projSpeed_Fast = 240f;

	protected float projSpeed_Normal = 60f;

	protected float damage_Fast = 70f;

	protected float damage_Normal = 460f;

	/// <summary>
	/// Time of the last mode broadcast, which drives the one-second resend below.
	/// </summary>
	private float LastSentFiringModeTime;

	private bool FiringMode_Normal = true;

	public PLAbyssTurret(int inLevel)
		: base(ESlotType.E_COMP_TURRET)
	{
		Level = inLevel;
		SubType = 19;
		Name = "URV Turret";
		Desc = "Fires plasma projectiles. Has two modes of fire";
		HeatGeneratedOnFire *= 0.5f;
		UseShipVelocityWhenFiringProj = false;
		HasPulseLaser = false;
		TickFiringMode();
		m_MarketPrice = 3000;
		AbyssProjDisplay = true;
	}

	protected void TickFiringMode()
	{
		m_ProjSpeed = (FiringMode_Normal ? projSpeed_Normal : projSpeed_Fast);
		m_Damage = (FiringMode_Normal ? damage_Normal : damage_Fast);
		TurretRange = 3000f;
		FireDelay = (FiringMode_Normal ? fireDelay_Normal : fireDelay_Fast);
	}

	public void SetFiringMode(bool inFiringMode)
	{
		FiringMode_Normal = inFiringMode;
	}

	public override void Tick()
	{
		base.Tick();
		bool flag = false;
		if (IsEquipped)
		{
			if (ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID) == (int)PLNetworkManager.Instance.LocalPlayerID)
			{
				// A press counts as a tap only if the button was held for less than 0.15 s plus
				// one frame.
				if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.astro_use_item) && PLInput.Instance.GetHeldDownTime(PLInputBase.EInputActionName.astro_use_item) < 0.15f + UnityEngine.Time.deltaTime)
				{
					FiringMode_Normal = !FiringMode_Normal;
					LastSentFiringModeTime = UnityEngine.Time.time;
					PLServer.Instance.SendUnreliableAbyssTurretUpdateToOthers(ShipStats.Ship.ShipID, TurretID, FiringMode_Normal);
				}
				flag = true;
			}
			else if (ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID) == -1 && PhotonNetwork.isMasterClient)
			{
				// 30625 is 175 squared. With no target, or a target farther than 175 units, the
				// turret uses Fast mode; a closer target gets Normal mode.
				if (ShipStats.Ship.TargetShip == null || UnityEngine.Vector3.SqrMagnitude(ShipStats.Ship.Exterior.transform.position - ShipStats.Ship.TargetShip.Exterior.transform.position) > 30625f)
				{
					if (FiringMode_Normal)
					{
						FiringMode_Normal = false;
						LastSentFiringModeTime = UnityEngine.Time.time;
						PLServer.Instance.SendUnreliableAbyssTurretUpdateToOthers(ShipStats.Ship.ShipID, TurretID, FiringMode_Normal);
					}
				}
				else if (!FiringMode_Normal)
				{
					FiringMode_Normal = true;
					LastSentFiringModeTime = UnityEngine.Time.time;
					PLServer.Instance.SendUnreliableAbyssTurretUpdateToOthers(ShipStats.Ship.ShipID, TurretID, FiringMode_Normal);
				}
				flag = true;
			}
			// Unreliable sends can be lost, so the side that owns the mode sends it again once a
			// second has passed since the last send.
			if (flag && UnityEngine.Time.time - LastSentFiringModeTime > 1f)
			{
				LastSentFiringModeTime = UnityEngine.Time.time;
				PLServer.Instance.SendUnreliableAbyssTurretUpdateToOthers(ShipStats.Ship.ShipID, TurretID, FiringMode_Normal);
			}
		}
		if (TurretInstance != null && TurretInstance.VLB != null)
		{
			// The light beam is hidden only while the camera is in sensor dish mode.
			TurretInstance.VLB.enabled = PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "SensorDish";
		}
		TickFiringMode();
	}

	public override bool ApplyCameraOffset()
	{
		return true;
	}

	public override UnityEngine.Vector3 CalculateTargetPredictionPosition(PLShipInfoBase targetShip, out float distToTarget, out float timeToTarget, bool useRelativeVel, UnityEngine.Vector3 shipPosOffset = default(UnityEngine.Vector3))
	{
		// Gravity is read once, after the turret instance exists; until then no offset is added.
		if (projGravity == -1f && TurretInstance != null)
		{
			projGravity = TurretInstance.Proj.GetComponent<PLGravityProj>().Gravity;
		}
		if (projGravity != -1f && targetShip != null)
		{
			float num = UnityEngine.Vector3.Distance(targetShip.GetCurrentSensorPosition(), TurretInstance.FiringLoc.transform.position);
			// The offset grows with the square of the flight time (distance / speed), times
			// gravity, times a factor that grows with distance. For example, at 600 units and
			// speed 60 the flight time is 10, giving 100 × gravity × 1.45.
			shipPosOffset += UnityEngine.Mathf.Pow(num / ProjSpeed, 2f) * projGravity * UnityEngine.Vector3.up * (0.85f + num * 0.001f);
		}
		return base.CalculateTargetPredictionPosition(targetShip, out distToTarget, out timeToTarget, useRelativeVel, shipPosOffset);
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/AbyssTurret";
	}
}
