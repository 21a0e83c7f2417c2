/*
 * A pierce beam bolt whose hit effect is the global heavy beam pistol hit prefab, spawned at the
 * hit position and rotation.
 */
using System;
using UnityEngine;

public class PLHeavyBeamBolt : PLPierceBeamBolt
{
	protected override GameObject CreateBoltHitGO(Vector3 inPos, Quaternion hitRot)
	{
		return UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.HeavyBeamPistolBoltHit, inPos, hitRot);
	}
}
