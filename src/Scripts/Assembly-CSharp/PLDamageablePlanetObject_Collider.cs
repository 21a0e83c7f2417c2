/*
 * Lets a collider find its damageable planet object, looked up once in Awake from itself or its
 * parents.
 */
using UnityEngine;

public class PLDamageablePlanetObject_Collider : MonoBehaviour
{
	private PLDamageablePlanetObject MyDPO;

	private void Awake()
	{
		MyDPO = GetComponentInParent<PLDamageablePlanetObject>();
	}

	public PLDamageablePlanetObject GetDPO()
	{
		return MyDPO;
	}
}
