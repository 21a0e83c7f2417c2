/*
 * A homing infection projectile. Until it attaches, FixedUpdate turns it and pushes it toward the
 * nearest eligible ship. Explode either detonates normally against a charged shield or joins it to
 * the hit ship. While attached, the master client deals periodic infected damage and sometimes
 * spawns up to five spiders on the ship's walkable graph. The attached particle emission follows
 * the Attached flag.
 */
using System.Collections.Generic;
using UnityEngine;
public class PLInfectedSporeProj : PLProjectile
{
	private float LastShipDamageTime = float.MinValue;
	private bool Attached;
	public ParticleSystem AttachedPS;
	public PLShipInfo ShipAttachedTo;
	private int SpawnedSpiders;
	protected override void Start()
	{
		base.Start();
		PLMusic.PostEvent("play_sx_ship_enemy_infectedcarrier_weapon_launch", base.gameObject);
		PLMusic.PostEvent("play_sx_ship_enemy_infectedcarrier_weapon_projectile", base.gameObject);
	}
	public override void FixedUpdate()
	{
		base.FixedUpdate();
		if (MyRigidbody != null && !Attached)
		{
			float num = 1f;
			PLShipInfoBase pLShipInfoBase = null;
			float num2 = float.MaxValue;
			// Picks the closest ship by squared distance and skips infected, cloaked or warping
			// ships. If no ship qualifies, the thrust stays at 1.
			foreach (KeyValuePair<int, PLShipInfoBase> allShip in PLEncounterManager.Instance.AllShips)
			{
				if (allShip.Value != null && allShip.Value.Exterior != null && !allShip.Value.IsInfected && !allShip.Value.GetIsCloakingSystemActive() && !allShip.Value.InWarp)
				{
					float num3 = Vector3.SqrMagnitude(allShip.Value.Exterior.transform.position - MyRigidbody.position);
					if (num3 < num2)
					{
						pLShipInfoBase = allShip.Value;
						num2 = num3;
					}
				}
			}
			if (pLShipInfoBase != null)
			{
				Vector3 normalized = (pLShipInfoBase.Exterior.transform.position - base.transform.position).normalized;
				Quaternion b = Quaternion.LookRotation(normalized);
				MyRigidbody.MoveRotation(Quaternion.Lerp(MyRigidbody.rotation, b, Time.fixedDeltaTime * 3f));
				// Thrust scales with half the distance and, against a ship with a rigidbody, with
				// how closely the velocity points at the ship (clamped to 0.5 to 1, or 0.5 when
				// nearly still). For example, at 2000 units: 1000 * 0.005 * 1 = 5, which is raised
				// to 8 or to 1.1 times the target's speed. Without a rigidbody, 1000 * 0.01 = 10
				// is raised to 60.
				float magnitude = (pLShipInfoBase.Exterior.transform.position - base.transform.position).magnitude * 0.5f;
				float angle = 0.5f;
				if (MyRigidbody.velocity.sqrMagnitude > 1f)
				{
					angle = Vector3.Dot(MyRigidbody.velocity.normalized, normalized);
				}
				if (pLShipInfoBase.ExteriorRigidbody != null)
				{
					float min = Mathf.Max(8f, pLShipInfoBase.ExteriorRigidbody.velocity.magnitude * 1.1f);
					num = Mathf.Clamp(magnitude * 0.005f * Mathf.Clamp(angle, 0.5f, 1f), min, 600f);
				}
				else
				{
					num = Mathf.Clamp(magnitude * 0.01f, 60f, 450f);
				}
			}
			MyRigidbody.AddRelativeForce(Vector3.forward * num);
		}
		if (AttachedPS != null)
		{
			AttachedPS.enableEmission = Attached;
		}
		// Roughly one chance in 350 per physics step. Runs on the master client only, never on
		// destroyers, and only while the ship's MyTLI is set.
		if (ShipAttachedTo != null && Attached && Random.Range(0, 350) == 0 && PhotonNetwork.isMasterClient && SpawnedSpiders < 5 && ShipAttachedTo.ShipTypeID != EShipType.E_DESTROYER && ShipAttachedTo.MyTLI != null)
		{
			PLPathfinderGraphEntity pGEforShip = PLPathfinder.GetInstance().GetPGEforShip(ShipAttachedTo);
			if (pGEforShip != null)
			{
				Pathfinding.NNConstraint cs = new Pathfinding.NNConstraint();
				cs.constrainWalkability = true;
				cs.walkable = true;
				cs.graphMask = PLBot.GetContraintForPGE(ref cs, pGEforShip).graphMask;
				cs.area = (int)pGEforShip.LargestAreaIndex;
				cs.constrainArea = true;
				// Picks a random point inside the ship graph's bounds and snaps it to the nearest
				// walkable node in the graph's largest area.
				Vector3 position = new Vector3(Random.Range(pGEforShip.Graph.forcedBounds.min.x, pGEforShip.Graph.forcedBounds.max.x), Random.Range(pGEforShip.Graph.forcedBounds.min.y, pGEforShip.Graph.forcedBounds.max.y), Random.Range(pGEforShip.Graph.forcedBounds.min.z, pGEforShip.Graph.forcedBounds.max.z));
				Pathfinding.NNInfoInternal nearest = pGEforShip.Graph.GetNearest(position, cs);
				if (nearest.node != null && nearest.node.Area == pGEforShip.LargestAreaIndex)
				{
					Ray ray = new Ray((Vector3)nearest.node.position, Vector3.up);
					// Casts upward up to 15 units on mask 2048 and accepts only a surface that
					// faces downward. The spider spawns one unit above the hit, and the count
					// grows only on that path.
					if (Physics.Raycast(ray, out var hitInfo, 15f, 2048) && Vector3.Dot(hitInfo.normal, Vector3.up) < 0f)
					{
						PLInfectedSpider component = PhotonNetwork.Instantiate("NetworkPrefabs/Infected_Spider_01", hitInfo.point + Vector3.up, Quaternion.identity, 0, null).GetComponent<PLInfectedSpider>();
						if (component != null)
						{
							component.MyCurrentTLI = ShipAttachedTo.MyTLI;
						}
						SpawnedSpiders++;
					}
				}
			}
		}
		// Every four seconds while attached, the master applies 50 infected damage, credited to
		// the firing ship and turret.
		if (Attached && ShipAttachedTo != null && PhotonNetwork.isMasterClient && Time.time - LastShipDamageTime > 4f)
		{
			LastShipDamageTime = Time.time;
			ShipAttachedTo.TakeDamage(50f, true, EDamageType.E_INFECTED, 1f, -1, PLEncounterManager.Instance.GetShipFromID(OwnerShipID), TurretID);
		}
	}
	public override void EmitExplostionParticleSystem(Vector3 pos, PLShipInfoBase ship = null)
	{
		GameObject gameObject = Object.Instantiate(ExplosionPrefab, pos, _transform.rotation);
		PLMusic.PostEvent("play_sx_ship_enemy_infectedcarrier_weapon_impact", gameObject);
	}
	public override void Explode(PLSpaceTarget target, Vector3 pos, Vector3 norm)
	{
		Exploded = true;
		PLMusic.PostEvent("stop_sx_ship_enemy_infectedcarrier_weapon_projectile", base.gameObject);
		PLShipInfoBase pLShipInfoBase = target as PLShipInfoBase;
		if (pLShipInfoBase != null)
		{
			// A shield with charge left prevents attaching, and the normal projectile explosion
			// runs instead.
			if (pLShipInfoBase.ShieldIsActive && pLShipInfoBase.MyShieldGenerator != null && pLShipInfoBase.MyStats.ShieldsCurrent > 0f)
			{
				base.Explode(pLShipInfoBase, pos, norm);
				return;
			}
			ShipAttachedTo = pLShipInfoBase as PLShipInfo;
			Attached = true;
			// Attaching disables the sphere collider and sets the mass to 5% of the ship's mass.
			// It also moves the spore 4 units toward the ship's centre and joins it to the ship's
			// rigidbody.
			GetComponent<SphereCollider>().enabled = false;
			MyRigidbody.mass = pLShipInfoBase.ExteriorRigidbody.mass * 0.05f;
			base.transform.position += (pLShipInfoBase.Exterior.transform.position - base.transform.position).normalized * 4f;
			base.gameObject.AddComponent<FixedJoint>().connectedBody = pLShipInfoBase.ExteriorRigidbody;
			PLMusic.PostEvent("play_sx_ship_enemy_infectedcarrier_weapon_attach", base.gameObject);
		}
	}
}
