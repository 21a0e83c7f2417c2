/*
 * Stores bullet hits as decals: a ray cast up to MaxDecalDist keeps its hit unless the collider
 * sits under a skinned mesh renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLBulletDecals : MonoBehaviour
{
	public int MaxDecals = 100;

	public float MaxDecalDist = 0.5f;

	protected List<RaycastHit> Decals = new List<RaycastHit>();

	public virtual void CreateDecal(Ray inRay)
	{
		RaycastHit hitInfo;
		if (Physics.Raycast(inRay, out hitInfo, MaxDecalDist) && ShouldDecalCollider(hitInfo.collider))
		{
			Decals.Add(hitInfo);
			// Past MaxDecals, the oldest hit is dropped first.
			if (Decals.Count > MaxDecals)
			{
				Decals.RemoveAt(0);
			}
		}
	}

	protected virtual bool ShouldDecalCollider(Collider inCollider)
	{
		return inCollider.GetComponentInParent<SkinnedMeshRenderer>() == null;
	}
}
