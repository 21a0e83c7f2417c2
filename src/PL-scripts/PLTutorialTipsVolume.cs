/*
 * Marks an axis-aligned region that, while the local pawn is inside, requests its tutorial tip
 * every frame. It passes itself along so the tip can read its door and targets. It also advances
 * the academy respawn point, and draws its box in the editor.
 */
using System;
using UnityEngine;

public class PLTutorialTipsVolume : PLAABB
{
	public ETipType TipType;

	public PLLockedSeamlessDoor_Academy Door;

	public int RespawnTransformID;

	public PLDamageablePlanetObject[] ReferencedObjects_DPOs;

	protected override void Update()
	{
		base.Update();
		if (PLNetworkManager.Instance.MyLocalPawn != null && base.Contains(PLNetworkManager.Instance.MyLocalPawn.transform.position, 1f))
		{
			PLTutorialTipsManager.RequestTipOfType(this.TipType, this);
			if (PLAcademy.Instance != null)
			{
				// The respawn ID only ever increases. For example, a current ID of 3 and a volume
				// ID of 2 leave it at 3, so walking back does not move the respawn point
				// backwards.
				PLAcademy.Instance.RespawnTransformID = Mathf.Max(PLAcademy.Instance.RespawnTransformID, this.RespawnTransformID);
			}
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(base.transform.position, this.Dimensions);
		Gizmos.color = Color.white;
	}
}
