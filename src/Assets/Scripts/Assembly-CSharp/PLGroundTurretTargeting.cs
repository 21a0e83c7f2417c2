/*
 * Base targeting policy for ground turrets. Both hooks do nothing; subclasses override them.
 */
using UnityEngine;

public class PLGroundTurretTargeting : MonoBehaviour
{
	public bool OnlyTargetPlayers;

	public virtual void UpdateTurretTargeting(PLGroundTurret groundTurret)
	{
	}

	public virtual void OnSuccessfulBoltDamage(int combatTargetID)
	{
	}
}
