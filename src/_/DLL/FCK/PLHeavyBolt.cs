/*
 * A bolt whose hit effect is the global heavy pistol hit prefab, spawned at the hit position and
 * rotation.
 */
using System;
using UnityEngine;

public class PLHeavyBolt : PLBolt
{
	protected override GameObject CreateBoltHitGO(Vector3 inPos, Quaternion hitRot)
	{
		return UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.HeavyPistolBoltHit, inPos, hitRot);
	}
}
