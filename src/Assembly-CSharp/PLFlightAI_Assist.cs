/*
 * Steers a ship toward an allied ship on each assist tick and then runs the inherited assist tick.
 * A repair drone first asks for its repair target within 10000 units, and any other ship, or a
 * drone without one, uses the closest allied ship. The ship blends between circling the ally's
 * last sensed position and heading straight at it, and it sets throttle by how well its facing
 * matches that path. Without an ally or fresh sensor data, velocity and throttle go to zero.
 */
using Behave.Runtime;
using UnityEngine;

public class PLFlightAI_Assist : PLFlightAI_Attack
{
	public override BehaveResult TickDefaultAssistAction(Tree sender)
	{
		PLShipInfoBase assistTarget = null;
		if (this.MyShipInfo != null)
		{
			if (this.MyShipInfo.ShipTypeID == EShipType.E_REPAIR_DRONE)
			{
				PLRepairDroneInfo repairDrone = this.MyShipInfo as PLRepairDroneInfo;
				if (repairDrone != null)
				{
					assistTarget = repairDrone.GetRepairTarget(10000f);
				}
			}
			if (assistTarget == null)
			{
				assistTarget = this.MyShipInfo.GetClosestAlliedShip();
			}
			if (assistTarget != null && assistTarget.MySensorObjectShip != null)
			{
				PLSensorObjectCacheData sensorCache = assistTarget.MySensorObjectShip.IsDetectedBy_CachedInfo(this.MyShipInfo, true);
				// Sensor data older than 10 seconds counts as lost, so the ship stops instead of
				// chasing an old position.
				if (sensorCache != null && Time.time - sensorCache.LastDetectedTime < 10f)
				{
					float distanceToTarget = (sensorCache.LastDetectedPosition - this.MyShipInfo.Exterior.transform.position).magnitude;
					Vector3 dirToTarget = (sensorCache.LastDetectedPosition - this.MyShipInfo.Exterior.transform.position).normalized;
					Vector3 orbitDir = Vector3.Cross(-dirToTarget, this.MyShipInfo.Exterior.transform.right).normalized;
					// The EM signature sets the orbit range: a signature of 1 gives 800, clamped
					// to 400..1200, and 400 units out at range 800 gives a blend of 0.5.
					float orbitRange = Mathf.Clamp(assistTarget.MyStats.EMSignature * 800f, 400f, 1200f);
					float approachBlend = Mathf.Clamp(distanceToTarget / orbitRange, 0f, 0.85f);
					if (this.MyShipInfo.ShipTypeID == EShipType.E_DEATHSEEKER_DRONE || this.MyShipInfo.ShipTypeID == EShipType.E_DEATHSEEKER_DRONE_SC)
					{
						approachBlend = 1f;
					}
					base.SetTargetVel(Vector3.Lerp(orbitDir, dirToTarget, approachBlend));
					base.SetTargetRot(PLGlobal.SafeLookRotation(Vector3.Lerp(orbitDir, dirToTarget, approachBlend)));
					// Alignment compares the blended path with a facing that shifts from the
					// ship's up axis toward its forward axis as the blend grows. Above 0.2 the
					// ship gets full throttle, above 0 it gets half, and otherwise none.
					float alignment = Vector3.Dot(Vector3.Lerp(orbitDir, dirToTarget, approachBlend), Vector3.Lerp(this.MyShipInfo.Exterior.transform.up, this.MyShipInfo.Exterior.transform.forward, approachBlend));
					base.SetTargetManueverVel(Vector3.zero);
					if (alignment > 0.2f)
					{
						base.SetTargetThrottle(1f);
					}
					else if (alignment > 0f)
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
		return base.TickDefaultAssistAction(sender);
	}
}
