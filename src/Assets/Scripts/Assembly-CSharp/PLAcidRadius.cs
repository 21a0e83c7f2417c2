/*
 * Marks a sphere of radius Range around this object, records the enclosing PLInterior and whether
 * it sits under a PLShipConnection, and draws that sphere in the editor.
 */
using System;
using UnityEngine;
public class PLAcidRadius : MonoBehaviour {
	[HideInInspector]
	public PLInterior MyInterior;
	public float Range = 600f;
	public bool Acidic = true;
	[HideInInspector]
	public bool IsOnShip;
	private void Start () {
		this.MyInterior = base.GetComponentInParent<PLInterior>();
		this.IsOnShip = (base.GetComponentInParent<PLShipConnection>() != null);
	}
	private void OnDrawGizmos () {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(base.transform.position, this.Range);
		Gizmos.color = Color.white;
	}
}
