/*
 * Damages ships that fly into a swarm enemy's sphere and plays the swarm's sounds. While the
 * owning swarm commander is free, Update checks every ship at random intervals of 0.15 to 0.3
 * seconds and deals heavier physical damage in the inner part of the sphere. Each hit also calls
 * AttemptToCreateHitEffect, which places shield or hull impact effects by raycasting along a ray
 * from GetRandomRayAtShip. On full hits, that method damages the swarm itself by 1 energy against
 * shields or heals its hull against bare hulls. FindLineSphereIntersections is a standalone
 * geometry helper.
 */
using System;
using UnityEngine;

public class PLSwarmCollider : MonoBehaviour
{
	public float ColliderRadius = 50f;

	public PLShipInfoBase MyShipInfo;

	private PLSwarmCommanderInfo SwarmCommanderInfo;

	private bool playedSFX;

	private float LastDamageCheckTime;

	private float LastShieldEffectCreatedTime;

	private void Start()
	{
		this.MyShipInfo = base.GetComponentInParent<PLShipInfoBase>();
		PLMusic.RegisterAkGameObjForExternalSpaceListener(base.gameObject);
		PLMusic.PostEvent("play_sx_ship_enemy_swarm_flying", base.gameObject);
		this.playedSFX = false;
		// Falls back to the ship held by a parent PLShipConnection when no PLShipInfoBase is found
		// among the parents.
		if (this.MyShipInfo == null)
		{
			this.MyShipInfo = base.GetComponentInParent<PLShipConnection>().MyShip;
		}
	}

	private Ray GetRandomRayAtShip(PLShipInfoBase target)
	{
		// Picks a random point in the swarm sphere and aims from it at the target centre. The ray
		// starts 2500 units back along that line so it begins outside the target, and the 3000
		// unit raycast can still reach the hull.
		Vector3 position = base.transform.position + UnityEngine.Random.insideUnitSphere * this.ColliderRadius;
		Vector3 normalized = (target.Exterior.transform.position - position).normalized;
		return new Ray(target.Exterior.transform.position - normalized * 2500f, normalized);
	}

	private void AttemptToCreateHitEffect(PLShipInfoBase target, bool enableFull)
	{
		// Visual effects appear only when QualityLevel is above 0, while the damage and healing on
		// full hits apply at any quality level.
		bool showEffects = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel") > 0;
		if (target != null)
		{
			if (target.ShieldIsActive)
			{
				Ray randomRayAtShip = this.GetRandomRayAtShip(target);
				RaycastHit raycastHit;
				if (showEffects && target.GetExteriorMeshCollider().Raycast(randomRayAtShip, out raycastHit, 3000f))
				{
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.SwarmCommanderInfo.SwarmColliderShieldHitPrefab, raycastHit.point, Quaternion.identity);
					gameObject.SetActive(true);
					// Parenting keeps the world position, so the effect travels with the swarm.
					gameObject.transform.SetParent(base.transform, true);
				}
				if (showEffects)
				{
					PLGlobal.Instance.CreateShieldEffectLight(target.ExteriorRigidbody.transform.position + UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(2f, 8f), target.Exterior.transform, 1f, target).Lifetime = 0.2f;
				}
				if (enableFull)
				{
					this.MyShipInfo.TakeDamage(1f, true, EDamageType.E_ENERGY, UnityEngine.Random.value, -1, null, -1);
				}
			}
			else
			{
				Ray randomRayAtShip2 = this.GetRandomRayAtShip(target);
				RaycastHit raycastHit2;
				if (showEffects && target.GetExteriorMeshCollider().Raycast(randomRayAtShip2, out raycastHit2, 3000f))
				{
					GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this.SwarmCommanderInfo.SwarmColliderHullHitPrefab, raycastHit2.point, Quaternion.identity);
					gameObject2.SetActive(true);
					gameObject2.transform.SetParent(base.transform, true);
				}
				if (enableFull)
				{
					PLHull shipComponent = this.MyShipInfo.MyStats.GetShipComponent<PLHull>(ESlotType.E_COMP_HULL, false);
					shipComponent.Current += 35f;
					// Healing adds 35 and clamps the hull to between 0 and Max times
					// LevelMultiplier(0.2, 1).
					shipComponent.Current = Mathf.Clamp(shipComponent.Current, 0f, shipComponent.Max * shipComponent.LevelMultiplier(0.2f, 1f));
				}
			}
		}
		this.LastShieldEffectCreatedTime = Time.time;
	}

	private void Update()
	{
		int num = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel");
		if (this.SwarmCommanderInfo == null)
		{
			this.SwarmCommanderInfo = (this.MyShipInfo as PLSwarmCommanderInfo);
		}
		if (Time.time - this.LastDamageCheckTime > UnityEngine.Random.Range(0.15f, 0.3f) && this.SwarmCommanderInfo != null && this.SwarmCommanderInfo.IsFree)
		{
			this.LastDamageCheckTime = Time.time;
			float num2 = 1f;
			if (PLServer.Instance != null)
			{
				// The damage multiplier grows by 0.1 per ChaosLevel and is clamped from 1 to 2, so
				// ChaosLevel 3 gives 1.3 and 10 or more gives 2.
				num2 = Mathf.Clamp(1f + (float)PLServer.Instance.ChaosLevel * 0.1f, 1f, 2f);
			}
			foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
			{
				if (plshipInfoBase != null && plshipInfoBase != this.MyShipInfo && !plshipInfoBase.InWarp)
				{
					float num3 = Vector3.SqrMagnitude(plshipInfoBase.Exterior.transform.position - base.transform.position);
					// The inner zone uses 0.66 of the squared radius, under about 81 percent of
					// the radius, or about 40.6 units for radius 50. Ships there take 280 times
					// the multiplier per check, and QualityLevel above 1 and above 2 each add an
					// extra effect-only hit.
					if (num3 < this.ColliderRadius * this.ColliderRadius * 0.66f)
					{
						this.AttemptToCreateHitEffect(plshipInfoBase, true);
						if (num > 0)
						{
							if (num > 1)
							{
								this.AttemptToCreateHitEffect(plshipInfoBase, false);
							}
							if (num > 2)
							{
								this.AttemptToCreateHitEffect(plshipInfoBase, false);
							}
						}
						plshipInfoBase.TakeDamage(280f * num2, false, EDamageType.E_PHYSICAL, UnityEngine.Random.Range(0f, 1f), -1, this.MyShipInfo, -1);
						PLMusic.PostEvent("play_sx_ship_enemy_swarm_impact", base.gameObject);
					}
					else if (num3 < this.ColliderRadius * this.ColliderRadius)
					{
						this.AttemptToCreateHitEffect(plshipInfoBase, true);
						if (num > 0)
						{
							if (num > 1)
							{
								this.AttemptToCreateHitEffect(plshipInfoBase, false);
							}
						}
						plshipInfoBase.TakeDamage(120f * num2, false, EDamageType.E_PHYSICAL, UnityEngine.Random.Range(0f, 1f), -1, this.MyShipInfo, -1);
						PLMusic.PostEvent("play_sx_ship_enemy_swarm_impact", base.gameObject);
					}
				}
			}
		}
		// playedSFX makes the death sound play once after the commander is doomed.
		if (this.SwarmCommanderInfo != null && this.SwarmCommanderInfo.Doomed && !this.playedSFX)
		{
			PLMusic.PostEvent("play_sx_ship_enemy_swarm_death", base.gameObject);
			this.playedSFX = true;
		}
	}

	private void OnDestroy()
	{
		PLMusic.PostEvent("stop_sx_ship_enemy_swarm_flying", base.gameObject);
	}

	/// <summary>
	/// Solves a t squared + b t + c = 0 for points linePoint0 + t (linePoint1 - linePoint0) on the
	/// infinite line. Here a is the squared segment length, b is twice the dot product of the
	/// direction with linePoint0 minus the centre, and c is the squared distance from linePoint0 to
	/// the centre minus the squared radius. Returns no points, one tangent point, or two points
	/// with the one whose t is nearer 0.5 first. Example: (-2,0,0) to (2,0,0) with a unit sphere at
	/// the origin gives a 16, b -16, c 3, discriminant 64, and t 0.25 and 0.75; that tie returns
	/// (1,0,0) then (-1,0,0).
	/// </summary>
	public static Vector3[] FindLineSphereIntersections(Vector3 linePoint0, Vector3 linePoint1, Vector3 circleCenter, float circleRadius)
	{
		float x = circleCenter.x;
		float y = circleCenter.y;
		float z = circleCenter.z;
		float x2 = linePoint0.x;
		float y2 = linePoint0.y;
		float z2 = linePoint0.z;
		float num = linePoint1.x - x2;
		float num2 = linePoint1.y - y2;
		float num3 = linePoint1.z - z2;
		float num4 = num * num + num2 * num2 + num3 * num3;
		float num5 = 2f * (x2 * num + y2 * num2 + z2 * num3 - num * x - num2 * y - num3 * z);
		float num6 = x2 * x2 - 2f * x2 * x + x * x + y2 * y2 - 2f * y2 * y + y * y + z2 * z2 - 2f * z2 * z + z * z - circleRadius * circleRadius;
		float num7 = num5 * num5 - 4f * num4 * num6;
		if (num7 < 0f)
		{
			return new Vector3[0];
		}
		float num8 = (-num5 - Mathf.Sqrt(num7)) / (2f * num4);
		Vector3 vector = new Vector3(linePoint0.x * (1f - num8) + num8 * linePoint1.x, linePoint0.y * (1f - num8) + num8 * linePoint1.y, linePoint0.z * (1f - num8) + num8 * linePoint1.z);
		if (num7 == 0f)
		{
			return new Vector3[]
			{
				vector
			};
		}
		float num9 = (-num5 + Mathf.Sqrt(num7)) / (2f * num4);
		Vector3 vector2 = new Vector3(linePoint0.x * (1f - num9) + num9 * linePoint1.x, linePoint0.y * (1f - num9) + num9 * linePoint1.y, linePoint0.z * (1f - num9) + num9 * linePoint1.z);
		if (Mathf.Abs(num8 - 0.5f) < Mathf.Abs(num9 - 0.5f))
		{
			return new Vector3[]
			{
				vector,
				vector2
			};
		}
		return new Vector3[]
		{
			vector2,
			vector
		};
	}
}
