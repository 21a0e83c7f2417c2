/*
 * Holds attack flight behaviour, which on each tick sets velocity, rotation, maneuver velocity and
 * throttle targets through the inherited setters. Swarm commanders and keepers move with maneuver
 * thrust relative to the player ship. Other ships circle or close on their AI target's last sensed
 * position, keeping to an engage range tuned by their own type and the target's type. Helper
 * methods rate how keen a ship is to attack, find a nuke aimed at this ship, and follow a waypoint
 * path that drops each point once reached.
 */
using System;
using Behave.Runtime;
using UnityEngine;

public class PLFlightAI_Attack : PLFlightAI_Patrol
{
	/// <summary>
	/// Swarm keepers and commanders return float.MaxValue. An alerted or infected ship that has an
	/// AI target returns 0.75, and every other case returns 0.
	/// </summary>
	protected float GetShouldAttackRatio()
	{
		if (this.MyShipInfo.ShipTypeID == EShipType.E_SWARM_KEEPER || this.MyShipInfo.ShipTypeID == EShipType.E_SWARM_CMDR)
		{
			return float.MaxValue;
		}
		if (this.MyShipInfo.AlertLevel > 0 || this.MyShipInfo.IsInfected)
		{
			if (this.MyShipInfo.TargetShip_ForAI != null)
			{
				return 0.75f;
			}
		}
		return 0f;
	}

	public override BehaveResult InitDefaultAttackAction(Tree sender)
	{
		return BehaveResult.Success;
	}

	/// <summary>
	/// Projects P onto the line through A and B using only x and y, and the result has z = 0. The
	/// projection factor is not clamped, so a factor of 2 lands one segment length past B.
	/// </summary>
	private static Vector3 ClosestPointToSegment(Vector3 P, Vector3 A, Vector3 B)
	{
		Vector3 pointOffset = default(Vector3);
		Vector3 segment = default(Vector3);
		pointOffset.x = P.x - A.x;
		pointOffset.y = P.y - A.y;
		segment.x = B.x - A.x;
		segment.y = B.y - A.y;
		float segmentLengthSqr = segment.x * segment.x + segment.y * segment.y;
		float projection = (pointOffset.x * segment.x + pointOffset.y * segment.y) / segmentLengthSqr;
		return new Vector3(A.x + segment.x * projection, A.y + segment.y * projection);
	}

	/// <summary>
	/// Returns the active nuke of the first ship found whose nuke targets this ship, or null if
	/// there is none.
	/// </summary>
	private PLNuke GetNukeTargetingMe()
	{
		foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
		{
			if (!(ship.ActiveNuke == null) && !(ship.ActiveNuke.TargetShip != this.MyShipInfo))
			{
				return ship.ActiveNuke;
			}
		}
		return null;
	}

	/// <summary>
	/// Works only with at least two waypoints and does nothing otherwise. It steers at a point
	/// between the next two waypoints, measured from where the ship is predicted to be.
	/// </summary>
	public void FollowAttackPath(PLSensorObjectCacheData sensorCache)
	{
		if (this.Attack_FlightPath.Count >= 2)
		{
			Vector3 nextPoint = this.Attack_FlightPath[0].Position;
			Vector3 followingPoint = this.Attack_FlightPath[1].Position;
			float distToNext = Vector3.Distance(nextPoint, this.MyShipInfo.Exterior.transform.position);
			float speed = this.MyShipInfo.ExteriorRigidbody.velocity.magnitude;
			// Look-ahead grows with speed. At speed 50 it is 225, so being 100 units from the next
			// point aims about 56% of the way toward the following point, and 225 units or more
			// aims at the next point itself.
			float lookAhead = 125f + speed * 2f;
			Vector3 aimPoint = Vector3.Lerp(nextPoint, followingPoint, Mathf.Clamp01((lookAhead - distToNext) / lookAhead));
			// Angular velocity in radians per second is turned into degrees and scaled by 0.3 s to
			// predict the facing. The position is predicted 0.5 s ahead and then pushed further
			// along that facing.
			Vector3 predictedForward = Quaternion.Euler(this.MyShipInfo.ExteriorRigidbody.angularVelocity * 57.29578f * 0.3f) * this.MyShipInfo.Exterior.transform.forward;
			Vector3 predictedPos = this.MyShipInfo.Exterior.transform.position + this.MyShipInfo.ExteriorRigidbody.velocity * 0.5f;
			predictedPos += predictedForward * speed * 0.3f;
			Vector3 steerDir = (aimPoint - predictedPos).normalized;
			Vector3 maneuverDir = steerDir;
			Debug.DrawLine(this.MyShipInfo.Exterior.transform.position, this.MyShipInfo.Exterior.transform.position + steerDir * 100f, Color.green);
			Debug.DrawLine(this.MyShipInfo.Exterior.transform.position, this.MyShipInfo.Exterior.transform.position + maneuverDir * 100f, Color.cyan);
			Vector3 dirToTarget = (sensorCache.LastDetectedPosition - this.MyShipInfo.Exterior.transform.position).normalized;
			base.SetTargetVel(steerDir);
			base.SetTargetRot(PLGlobal.SafeLookRotation(steerDir, dirToTarget));
			// A facing dot of 0.67 or more, about 48 degrees or less off the steer direction,
			// gives full throttle. Facing away gives reverse throttle.
			base.SetTargetThrottle(Mathf.Clamp(Vector3.Dot(this.MyShipInfo.Exterior.transform.forward, steerDir) * 1.5f, -1f, 1f));
			base.SetTargetManueverVel(maneuverDir);
			// The waypoint is dropped within 160 units (160² = 25600), after steering, so this
			// tick still uses it.
			if (Vector3.SqrMagnitude(this.Attack_FlightPath[0].Position - this.MyShipInfo.Exterior.transform.position) < 25600f)
			{
				this.Attack_FlightPath.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Branches on ship type first: swarm commander, then swarm keeper, then any ship with a sensed
	/// AI target. It always returns Success.
	/// </summary>
	public override BehaveResult TickDefaultAttackAction(Tree sender)
	{
		if (this.MyShipInfo != null)
		{
			if (this.MyShipInfo.ShipTypeID == EShipType.E_SWARM_CMDR)
			{
				PLSwarmCommanderInfo swarmCommander = this.MyShipInfo as PLSwarmCommanderInfo;
				// If the player ship is missing or in warp, the commander sets no targets this
				// tick.
				if (PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp && swarmCommander != null)
				{
					if (swarmCommander.IsFree)
					{
						PLNuke incomingNuke = this.GetNukeTargetingMe();
						if (incomingNuke != null)
						{
							Vector3 awayFromNuke = (this.MyShipInfo.Exterior.transform.position - incomingNuke.transform.position).normalized;
							base.SetTargetVel(Vector3.zero);
							base.SetTargetManueverVel(awayFromNuke * 1f);
						}
						else
						{
							Vector3 playerPos = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
							base.SetTargetVel(Vector3.zero);
							float distToPlayer = (playerPos - this.MyShipInfo.Exterior.transform.position).magnitude;
							Vector3 dirToPlayer = (playerPos - this.MyShipInfo.Exterior.transform.position).normalized;
							// Maneuver speed is 0.00425 per unit of distance, clamped to 0.05..1.
							// For example, 100 units gives 0.425, and about 235 units or more
							// gives full speed.
							base.SetTargetManueverVel(dirToPlayer * Mathf.Clamp(distToPlayer * 0.00425f, 0.05f, 1f));
						}
					}
					else
					{
						base.SetTargetVel(Vector3.zero);
						base.SetTargetManueverVel(Vector3.zero);
					}
				}
			}
			else if (this.MyShipInfo.ShipTypeID == EShipType.E_SWARM_KEEPER)
			{
				if (PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
				{
					// The keeper aims at a point 500 units from the player ship, opposite the
					// keeper's own forward axis. Its speed is 0.01 per unit of distance, clamped
					// to 0.1..2, so 150 units gives 1.5.
					Vector3 keeperTarget = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - this.MyShipInfo.Exterior.transform.forward * 500f;
					base.SetTargetVel(Vector3.zero);
					float distToKeeperTarget = (keeperTarget - this.MyShipInfo.Exterior.transform.position).magnitude;
					Vector3 dirToKeeperTarget = (keeperTarget - this.MyShipInfo.Exterior.transform.position).normalized;
					base.SetTargetManueverVel(dirToKeeperTarget * Mathf.Clamp(distToKeeperTarget * 0.01f, 0.1f, 2f));
				}
			}
			else if (this.MyShipInfo.TargetShip_ForAI != null && this.MyShipInfo.TargetShip_ForAI.MySensorObjectShip != null)
			{
				PLSensorObjectCacheData sensorCache = this.MyShipInfo.TargetShip_ForAI.MySensorObjectShip.IsDetectedBy_CachedInfo(this.MyShipInfo, false);
				if (sensorCache != null && Time.time - sensorCache.LastDetectedTime < 10f)
				{
					float distToTarget = (sensorCache.LastDetectedPosition - this.MyShipInfo.Exterior.transform.position).magnitude;
					Vector3 dirToTarget = (sensorCache.LastDetectedPosition - this.MyShipInfo.Exterior.transform.position).normalized;
					// The aim leans toward the smoothed random offset, by 20% for the player's
					// ship and 40% for others, which spreads attackers apart.
					Vector3 aimDir = Vector3.Lerp(dirToTarget, this.FlightAI_RandomOffsetSmoothed.normalized, this.MyShipInfo.GetIsPlayerShip() ? 0.2f : 0.4f);
					Vector3 orbitDir = Vector3.Cross(-aimDir, this.MyShipInfo.Exterior.transform.right).normalized;
					orbitDir = Quaternion.AngleAxis(this.FlightAI_RandomOffsetSmoothed.x * 30f, aimDir) * orbitDir;
					orbitDir.Normalize();
					// Engage range is computed in steps, and their order matters. The EM terms
					// give, for example, (2 + 5 × 0.1) × 500 = 1250, which is clamped to 300..3000
					// and then capped at 16% of the minimum turret range. Abyss types then force
					// 100, unseen fighters halve it, close-range combat caps it at 200, an
					// unseen-eye target raises it to at least 1120, matrix drones cap it at 250
					// afterwards, and the last line keeps it at 100 or more.
					float engageRange = Mathf.Clamp((this.MyShipInfo.TargetShip_ForAI.MyStats.EMSignatureSlow + this.MyShipInfo.MyStats.EMDetectionSlow * 0.1f) * 500f, 300f, 3000f);
					engageRange = Mathf.Min(this.MyShipInfo.MyStats.TurretRange_Min * 0.2f * 0.8f, engageRange);
					if (this.MyShipInfo.TargetShip_ForAI.ShipTypeID == EShipType.E_GUARDIAN)
					{
						engageRange = Mathf.Min(engageRange, 320f);
					}
					if (this.MyShipInfo.ShipTypeID == EShipType.E_ABYSS_FIGHTER || this.MyShipInfo.ShipTypeID == EShipType.E_ABYSS_HEAVY_FIGHTER)
					{
						engageRange = 100f;
					}
					else if (this.MyShipInfo.ShipTypeID == EShipType.E_ABYSS_WARDEN_BOSS || this.MyShipInfo.ShipTypeID == EShipType.E_ABYSS_SPHERE_BOSS)
					{
						engageRange = 100f;
					}
					if (this.MyShipInfo.ShipTypeID == EShipType.E_UNSEEN_FIGHTER)
					{
						engageRange *= 0.5f;
					}
					if (this.MyShipInfo.IsFlaggedForCloseRangeCombat())
					{
						engageRange = Mathf.Min(engageRange, 200f);
					}
					if (this.MyShipInfo.TargetShip_ForAI.ShipTypeID == EShipType.E_UNSEEN_EYE)
					{
						engageRange = Mathf.Max(engageRange, 1120f);
					}
					if (this.MyShipInfo.ShipTypeID == EShipType.E_MATRIX_DRONE)
					{
						engageRange = Mathf.Min(engageRange, 250f);
					}
					engageRange = Mathf.Max(engageRange, 100f);
					float rangeRatio = distToTarget / engageRange;
					if (this.DefensiveMode_TickAttack)
					{
						rangeRatio *= 0.5f;
					}
					// At exactly engage range the blend is 0.65. It reaches the 0.85 cap at about
					// 1.31 times the range and stays at least 0.2, so the ship always keeps some
					// approach.
					float approachBlend = Mathf.Clamp(rangeRatio * 0.65f, 0.2f, 0.85f);
					if (this.MyShipInfo.ShipTypeID == EShipType.E_DEATHSEEKER_DRONE || this.MyShipInfo.ShipTypeID == EShipType.E_DEATHSEEKER_DRONE_SC)
					{
						aimDir = dirToTarget;
						approachBlend = 1f;
					}
					if (this.MyShipInfo.ShipTypeID == EShipType.E_ABYSS_FIGHTER || this.MyShipInfo.ShipTypeID == EShipType.E_ABYSS_HEAVY_FIGHTER)
					{
						aimDir = dirToTarget;
						approachBlend = 1f;
					}
					if (this.MyShipInfo.ShipTypeID == EShipType.E_UNSEEN_FIGHTER)
					{
						aimDir = Vector3.Lerp(aimDir, dirToTarget, 0.6f);
						approachBlend = Mathf.Lerp(approachBlend, 1f, 0.6f);
					}
					if (this.MyShipInfo.TargetShip_ForAI.ShipTypeID == EShipType.E_UNSEEN_EYE)
					{
						// Against an unseen eye, the aim is the space target's sensor position
						// with a 700-unit scale. The orbit is rebuilt beyond 500 units (250000 =
						// 500²).
						Vector3 toEye = this.MyShipInfo.TargetSpaceTarget.GetCurrentSensorPosition() - this.MyShipInfo.Exterior.transform.position;
						aimDir = toEye.normalized;
						approachBlend = Mathf.Clamp(toEye.magnitude / 700f, 0.2f, 0.85f);
						if (toEye.sqrMagnitude > 250000f)
						{
							orbitDir = Vector3.Cross(-aimDir, this.MyShipInfo.Exterior.transform.right).normalized;
						}
					}
					if (this.MyShipInfo.FlagFlightAIToFaceTarget)
					{
						Vector3 toSpaceTarget = this.MyShipInfo.TargetSpaceTarget.GetCurrentSensorPosition() - this.MyShipInfo.Exterior.transform.position;
						aimDir = toSpaceTarget.normalized;
						approachBlend = 1f;
						// Beyond 50 units (2500 = 50²), the orbit direction also points at the
						// space target, so the blended move goes straight in.
						if (toSpaceTarget.sqrMagnitude > 2500f)
						{
							orbitDir = toSpaceTarget.normalized;
						}
					}
					Vector3 moveDir = Vector3.Lerp(orbitDir, aimDir, approachBlend);
					base.SetTargetVel(moveDir);
					if (this.MyShipInfo.ShipTypeID == EShipType.E_ABYSS_LAVA_BOSS)
					{
						// The lava boss keeps its nose on the target's direction while moving
						// along the blended path, and other ships face their movement.
						base.SetTargetRot(PLGlobal.SafeLookRotation(dirToTarget, aimDir));
					}
					else
					{
						base.SetTargetRot(PLGlobal.SafeLookRotation(moveDir, aimDir));
					}
					float alignment = Vector3.Dot(moveDir, this.MyShipInfo.Exterior.transform.forward);
					float upAlignment = Vector3.Dot(aimDir, this.MyShipInfo.Exterior.transform.up);
					// Takes whichever is larger of the forward-to-move match and the up-to-aim
					// match, keeping the sign of the forward match.
					alignment = Mathf.Max(Mathf.Abs(alignment), Mathf.Abs(upAlignment)) * Mathf.Sign(alignment);
					float maneuverScale = 1f;
					if (this.MyShipInfo.GetIsPlayerShip())
					{
						if (PLWarpGuardian.Instance != null)
						{
							maneuverScale = 5f;
						}
						else
						{
							maneuverScale = 2f;
						}
					}
					// The maneuver pulls toward the target when the ship is beyond engage range
					// and pushes away when it is inside, ramping linearly over 100 units, so 50
					// units beyond gives 0.5. The player's ship is scaled by 2, or by 5 while a
					// warp guardian instance exists.
					base.SetTargetManueverVel(dirToTarget * maneuverScale * Mathf.Clamp((distToTarget - engageRange) / 100f, -1f, 1f));
					if (this.MyShipInfo.ShipTypeID == EShipType.E_DEATHSEEKER_DRONE || this.MyShipInfo.ShipTypeID == EShipType.E_DEATHSEEKER_DRONE_SC)
					{
						base.SetTargetManueverVel(dirToTarget);
						if (alignment > 0.85f)
						{
							base.SetTargetThrottle(1f);
						}
						else if (alignment > 0.7f)
						{
							base.SetTargetThrottle(0.5f);
						}
						else
						{
							base.SetTargetThrottle(0f);
						}
					}
					else
					{
						// Full throttle above an alignment of about 0.33, and reverse throttle
						// when the ship faces away from its path.
						base.SetTargetThrottle(Mathf.Clamp(alignment * 3f, -1f, 1f));
					}
				}
				else
				{
					// Stale or missing sensor data stops the ship instead of steering at an old
					// position.
					base.SetTargetVel(Vector3.zero);
					base.SetTargetThrottle(0f);
				}
			}
			else
			{
				base.SetTargetVel(Vector3.zero);
				base.SetTargetThrottle(0f);
			}
		}
		return BehaveResult.Success;
	}

	public override void ResetDefaultAttackAction(Tree sender)
	{
	}
}
