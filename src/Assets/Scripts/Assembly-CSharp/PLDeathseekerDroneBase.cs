/*
 * Shared base for Deathseeker drones: gives each blade its own spark effect when the ship has an
 * exterior, and removes those effects when the ship is destroyed.
 */
using System;
using UnityEngine;

public class PLDeathseekerDroneBase : PLShipInfoBase
{
	public PLDeathseekerBlade[] MyBlades;

	protected override void Start()
	{
		base.Start();
		if (this.Exterior != null)
		{
			foreach (PLDeathseekerBlade blade in this.MyBlades)
			{
				GameObject sparks = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.BladeSparks);
				// Kept across scene loads, so AboutToBeDestroyed destroys it explicitly.
				UnityEngine.Object.DontDestroyOnLoad(sparks);
				blade.MyPS = sparks.GetComponent<ParticleSystem>();
				blade.MyLight = sparks.GetComponent<Light>();
				blade.MyCollider = blade.GetComponent<Collider>();
			}
		}
	}

	public override void AboutToBeDestroyed()
	{
		base.AboutToBeDestroyed();
		foreach (PLDeathseekerBlade blade in this.MyBlades)
		{
			UnityEngine.Object.Destroy(blade.MyPS.gameObject);
		}
	}
}
