/*
 * Flies the area-damage bolt along a curve. CalcPosition passes StartPosition, DestPosition and
 * MidPoint with alpha to PLBot.CalculatePositionOnQuadraticCurve, so the hit sweep follows that
 * path.
 */
using UnityEngine;

public class PLBolt_MissileCurve : PLBolt_AreaDamage
{
	public Vector3 MidPoint;

	public override void Setup(Vector3 origin, Vector3 dest, Vector3 destNormal, Vector3 accuracyOffsetNormal, Transform inParent, PLCombatTarget owner, int inBoltID, Collider hitCollider)
	{
		base.Setup(origin, dest, destNormal, accuracyOffsetNormal, inParent, owner, inBoltID, hitCollider);
	}

	protected override Vector3 CalcPosition(float alpha)
	{
		return PLBot.CalculatePositionOnQuadraticCurve(this.StartPosition, this.DestPosition, this.MidPoint, alpha);
	}
}
