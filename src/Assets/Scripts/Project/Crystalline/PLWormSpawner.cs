/*
 * Editor only: when the object is selected, draws a red wire sphere showing Range around it.
 */
using System;
using UnityEngine;

public class PLWormSpawner : MonoBehaviour
{
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(base.transform.position, this.Range);
	}

	public float Range;
}
