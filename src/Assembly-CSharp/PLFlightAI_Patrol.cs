/*
 * Steers the ship along the scripted patrol chain, easing its rotation and throttle toward the
 * front waypoint and dropping waypoints as they come within range. The path is rebuilt when it is
 * empty or when it is over 120 s old and the ship has moved more than 100 units from its start, at
 * most once per 5 s.
 */
using Behave.Runtime;
using UnityEngine;

public class PLFlightAI_Patrol : PLFlightAI_Retreat
{
	private Quaternion targetRotSmoothed;
	private float LastPatrolPathCreatedTime;
	public void CreatePatrolPath() {
		if (Time.time-LastPatrolPathCreatedTime < 5f)
		{
			return;
		}
		LastPatrolPathCreatedTime = Time.time;
		// In the academy sector the waypoints are closer together and the arrival radius grows to
		// 500 units; that radius stays set on this instance.
		if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.ACADEMY)
		{
			pathNodeRangeLock = 250000f;
			CreatePatrolPath(90f, 30f, 5);
		}
		else
		{
			CreatePatrolPath(800f, 300f, 5);
		}
	}
	
		/// <summary>
		/// Squared distance: 160000 means a waypoint counts as reached within 400 units.
		/// </summary>
		private float pathNodeRangeLock = 160000f;
		public override BehaveResult TickFlyToNewLocationAction(Tree sender)
		{
			if (this.ScriptedPatrolPath.Count == 0 || (Time.time - this.ScriptedPatrolPathStartTime > 120f && Vector3.SqrMagnitude(this.ScriptedPatrolPathStartPos - this.MyShipInfo.Exterior.transform.position) > 10000f))
			{
				CreatePatrolPath();
			}
			if (this.ScriptedPatrolPath.Count > 0)
			{
				// The direction is taken before the arrival check, so on the tick a point is
				// removed the ship still steers toward it.
				Vector3 normalized = (this.ScriptedPatrolPath[0] - this.MyShipInfo.Exterior.transform.position).normalized;
				if ((this.ScriptedPatrolPath[0] - this.MyShipInfo.Exterior.transform.position).sqrMagnitude < pathNodeRangeLock)
				{
					this.ScriptedPatrolPath.RemoveAt(0);
					this.TimeStamp("ArrivedAtPoint");
				}
				Quaternion b = PLGlobal.SafeLookRotation(normalized);
				// Rotation is smoothed twice: into targetRotSmoothed, then from the control's
				// current target.
				this.targetRotSmoothed = Quaternion.Lerp(this.targetRotSmoothed, b, Time.deltaTime*0.5f);
				this.SetTargetVel(normalized);
				if (this.MyShipInfo.MyShipControl != null)
				{
					this.SetTargetRot(Quaternion.Lerp(this.MyShipInfo.MyShipControl.AI_TargetRot, this.targetRotSmoothed, Time.deltaTime));
				}
				else
				{
					this.SetTargetRot(this.targetRotSmoothed);
				}
				this.SetTargetManueverVel(Vector3.zero);
				float num = Quaternion.Angle(this.targetRotSmoothed, this.MyShipInfo.Exterior.transform.rotation) * 0.017453292f;
				// Throttle is clamp01(0.8-(4θ)²) with θ in radians: 0.1 rad gives 0.64, and about
				// 0.224 rad or more gives 0.
				float inThrottle = Mathf.Clamp01(0.8f - Mathf.Clamp01(Mathf.Pow(num * 4f, 2f)));
				this.SetTargetThrottle(inThrottle);
			}
			// Returns Success even when no patrol path could be built.
			return BehaveResult.Success;
		}
		public override void ResetFlyToNewLocationAction(Tree sender)
		{
			
		}



}
