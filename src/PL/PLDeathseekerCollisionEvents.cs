/*
 * Handles collisions on a drone's body for its blades. For each contact whose own collider is a
 * blade's collider, it sparks that blade and plays an impact sound. On the master client it also
 * damages the struck ship. Every hit pushes all ships with a Rigidbody away from the contact
 * point. It runs on collision enter and on every stay step, so sustained contact keeps dealing
 * damage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLDeathseekerCollisionEvents : MonoBehaviour
{
	private void HandleBladeCollision(Collision collisionInfo)
	{
		if (collisionInfo.contacts.Length == 0)
		{
			return;
		}
		ContactPoint[] contacts = collisionInfo.contacts;
		for (int i = 0; i < contacts.Length; i++)
		{
			ContactPoint contactPoint = contacts[i];
			foreach (PLDeathseekerBlade plDeathseekerBlade in this.MyShipInfo.MyBlades)
			{
				if (!(contactPoint.thisCollider != plDeathseekerBlade.MyCollider))
				{
					plDeathseekerBlade.SparkAmt = 1f;
					plDeathseekerBlade.MyPS.gameObject.transform.position = contactPoint.point;
					PLMusic.PostEvent("play_sx_ship_enemy_deathseeker_blade_impact", plDeathseekerBlade.gameObject);
					PLShipInfoBase componentInParent = contactPoint.otherCollider.GetComponentInParent<PLShipInfoBase>();
					if (componentInParent != null && PhotonNetwork.isMasterClient)
					{
						// Damage scales with fixedDeltaTime, so the rate per second stays steady:
						// with a 0.02 s step that is 160 times TurretDamageFactor per step.
						componentInParent.TakeDamage(8000f * Time.fixedDeltaTime * this.MyShipInfo.MyStats.TurretDamageFactor, false, EDamageType.E_SEEKERBLADE, UnityEngine.Random.Range(0f, 1f), -1, this.MyShipInfo, -1);
					}
					// Iterates a copy of the AllShips values rather than the live dictionary.
					List<PLShipInfoBase> list = new List<PLShipInfoBase>();
					list.AddRange(PLEncounterManager.Instance.AllShips.Values);
					foreach (PLShipInfoBase plshipInfoBase in list)
					{
						if (plshipInfoBase != null && plshipInfoBase.Exterior != null)
						{
							Rigidbody component = plshipInfoBase.Exterior.GetComponent<Rigidbody>();
							if (component != null)
							{
								// Applies to every ship, the drone included. Ships beyond a radius
								// of 30 receive no force.
								component.AddExplosionForce(9200f, contactPoint.point, 30f);
							}
						}
					}
				}
			}
		}
	}

	private void OnCollisionEnter(Collision collisionInfo)
	{
		this.HandleBladeCollision(collisionInfo);
	}

	private void OnCollisionStay(Collision collisionInfo)
	{
		this.HandleBladeCollision(collisionInfo);
	}

	public PLDeathseekerDroneBase MyShipInfo;
}
