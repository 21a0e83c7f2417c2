/*
 * Retreat behaviour: flies straight away from the AI's target at full throttle and gives a small
 * retreat weight that grows with shield loss.
 */
using Behave.Runtime;
using UnityEngine;

public class PLFlightAI_Retreat : PLFlightAI_Base
{
	protected float GetShouldRetreatRatio()
	{
		// Ranges from 0 to 0.1, e.g. shields 25/100 give (1-0.25)*0.1 = 0.075; it is 0 below alert
		// level 1 or while infected.
		if (this.MyShipInfo.AlertLevel >= 1 && !this.MyShipInfo.IsInfected)
		{
			return (1f - Mathf.Clamp01(this.MyShipInfo.MyStats.ShieldsCurrent / this.MyShipInfo.MyStats.ShieldsMax)) * 0.1f;
		}
		return 0f;
	}
	public override BehaveResult InitDefaultRetreatAction(Tree sender)
	{
		return BehaveResult.Success;
	}
	public override BehaveResult TickDefaultRetreatAction(Tree sender)
	{
		if (this.MyShipInfo != null && this.MyShipInfo.TargetShip_ForAI != null)
		{
			// Points from the target toward us, so the ship heads directly away from it.
			Vector3 vector = -(this.MyShipInfo.TargetShip_ForAI.Exterior.transform.position - this.MyShipInfo.Exterior.transform.position).normalized;
			this.SetTargetVel(vector);
			this.SetTargetRot(PLGlobal.SafeLookRotation(vector));
			this.SetTargetThrottle(1f);
			this.SetTargetManueverVel(Vector3.zero);
		}
		// Reports Success even when there is no target and nothing was set.
		return BehaveResult.Success;
	}
	
	public override void ResetDefaultRetreatAction(Tree sender)
	{

	}
}
