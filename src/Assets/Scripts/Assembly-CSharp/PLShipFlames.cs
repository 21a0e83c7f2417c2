/*
 * Destroys its own GameObject after MaxLifetime seconds of summed frame time, 8 by default.
 */
using System;
using UnityEngine;

public class PLShipFlames : MonoBehaviour
{
	public float MaxLifetime = 8f;

	private float Lifetime;

	private void Start()
	{
	}

	private void Update()
	{
		Lifetime += Time.deltaTime;
		if (Lifetime > MaxLifetime)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
