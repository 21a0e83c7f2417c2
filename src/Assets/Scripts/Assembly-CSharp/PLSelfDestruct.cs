/*
 * Destroys its own GameObject once the summed frame time exceeds MaxLifetime. With the default of
 * zero, this happens on the first Update.
 */
using System;
using UnityEngine;

public class PLSelfDestruct : MonoBehaviour
{
	public float MaxLifetime;

	private float LifeTime;

	private void Start()
	{
	}

	private void Update()
	{
		LifeTime += Time.deltaTime;
		if (LifeTime > MaxLifetime)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
