/*
 * Marks a spherical temperature zone with an inner and an outer range. On Start it caches its
 * parent interior and whether any parent has a ship connection. It also adds itself once to the
 * shared m_TempRadius list. The editor draws the inner range in red and the outer range in white.
 */
using UnityEngine;

public class PLTempRadius : MonoBehaviour
{
	public float MinRange = 600f;

	public float MaxRange = 1000f;

	public float Temperature = 1f;

	[HideInInspector]
	public PLInterior MyInterior;

	[HideInInspector]
	public bool IsOnShip;

	private void Start()
	{
		MyInterior = GetComponentInParent<PLInterior>();
		IsOnShip = (bool)GetComponentInParent<PLShipConnection>();
		if (!PLGameStatic.Instance.m_TempRadius.Contains(this))
		{
			PLGameStatic.Instance.m_TempRadius.Add(this);
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(base.transform.position, MinRange);
		Gizmos.color = Color.white;
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(base.transform.position, MaxRange);
		Gizmos.color = Color.white;
	}
}
