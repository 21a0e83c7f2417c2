/*
 * Adds area damage around the point where the bolt ends. After the base impact, every living pawn
 * within DamageRange takes damage that falls off linearly to zero at the edge of the range.
 */
using UnityEngine;

public class PLBolt_AreaDamage : PLBolt
{
	public float DamageRange = 8f;

	public float AreaDamage = 80f;

	protected override void EndBoltAtPosition(Vector3 inPos, Quaternion hitRot, bool hitPawn = false)
	{
		base.EndBoltAtPosition(inPos, hitRot, hitPawn);
		if (PLNetworkManager.Instance.CurrentGame != null)
		{
			foreach (PLPawnBase current in PLGameStatic.Instance.AllPawnBases)
			{
				if (current != null && !current.IsDead && Vector3.SqrMagnitude(current.transform.position - inPos) < this.DamageRange * this.DamageRange)
				{
					// Example: DamageRange 8, AreaDamage 80 and distance 2 give 80 × 6/8 = 60
					// before the multiplier. Pawns are not filtered by owner or friendliness, and
					// BoltID + 1 is sent as the bolt ID.
					float num = Vector3.Magnitude(current.transform.position - inPos);
					current.photonView.RPC("TakeBoltDamage", PhotonTargets.All, new object[]
					{
						this.DamageDoneMultiplier * this.AreaDamage * ((this.DamageRange - num) / this.DamageRange),
						this.BoltID + 1,
						this.MyOwner.CombatTargetID,
						false
					});
				}
			}
		}
	}
}
