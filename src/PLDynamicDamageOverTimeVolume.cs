/*
 * Each frame while enabled, damages every living pawn inside a sphere of Radius, at
 * DamagePerSecond scaled by frame time, and credits the owner's id or -1.
 */
using UnityEngine;

public class PLDynamicDamageOverTimeVolume : MonoBehaviour
{
	public PLCombatTarget Owner;

	public bool DamageEnabled = true;

	public float Radius = 2f;

	public float DamagePerSecond = 20f;

	private void Update()
	{
		if (!DamageEnabled)
		{
			return;
		}
		foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
		{
			// Only pawns this client owns are hit, and the squared distance comparison avoids a
			// square root.
			if (pawn != null && pawn != Owner && !pawn.IsDead && pawn.photonView != null && pawn.photonView.isMine && Vector3.SqrMagnitude(pawn.transform.position - base.transform.position) < Radius * Radius)
			{
				pawn.TakeDamage(DamagePerSecond * Time.deltaTime, true, (Owner != null) ? Owner.CombatTargetID : -1);
			}
		}
	}
}
