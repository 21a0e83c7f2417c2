/*
 * Keeps only hits on colliders under a skinned mesh renderer, the base's complement.
 */
using UnityEngine;

public class PLSkinnedBulletDecals : PLBulletDecals
{
	protected override bool ShouldDecalCollider(Collider inCollider)
	{
		return inCollider.GetComponentInParent<SkinnedMeshRenderer>() != null;
	}
}
