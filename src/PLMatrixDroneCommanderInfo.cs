/*
 * Drives a sphere-shaped drone boss that stays inert until MyActivatorVolume is triggered; before
 * that it takes no damage, shows zero EM signature and has its ship control switched off. Once
 * active, Update makes at most one attack decision per quarter second, sends single outer points
 * or groups of them at the target ship, and mirrors each choice to other clients by RPC. The
 * master client also calls Recharge as hull falls past 75, 50 and 25 percent. DestroySelf only
 * raises HasBeenDestroyed, which is serialized to peers, and Update spawns explosions for 12
 * seconds before the base destruction runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLMatrixDroneCommanderInfo : PLMatrixDroneInfo
{
	public override string GetShipShortDesc()
	{
		return "Spheriod Sentinel";
	}

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// The base setup runs with ShouldCreateDefaultComponents cleared. The saved value is
		// restored afterwards and decides whether the block below adds this drone's own loadout.
		bool shouldCreateDefaultComponents = this.ShouldCreateDefaultComponents;
		this.ShouldCreateDefaultComponents = false;
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShouldCreateDefaultComponents = shouldCreateDefaultComponents;
		this.ShipNameValue = "The Harvester";
		this.FireRateScalar = 3f;
		PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
		// Components are added only on the master client. Only the sensor level takes a random
		// draw; the other parts have fixed levels.
		if (PhotonNetwork.isMasterClient && this.ShouldCreateDefaultComponents)
		{
			base.MyStats.AddShipComponent(new PLSensor_EM(2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, 11), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B, 2), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_MINI, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0), -1, ESlotType.E_COMP_NONE);
		}
	}

	public override float TakeDamage(float dmg, bool bottomHit, EDamageType dmgType, float randomNum, int SystemTargetID, PLShipInfoBase attackingShip, int turretID)
	{
		// Damage is ignored while there is no activator volume or it has not been triggered, so
		// the drone cannot be worn down before activation.
		if (this.MyActivatorVolume == null || !this.MyActivatorVolume.GetHasBeenTriggered())
		{
			return 0f;
		}
		return base.TakeDamage(dmg, bottomHit, dmgType, randomNum, SystemTargetID, attackingShip, turretID);
	}

	protected override void CreateSpheres()
	{
		// Creates 32 inner points and 110 outer points; only the outer ones are also collected in
		// OuterPoints, which Update draws attackers from.
		this.CreateSphereOfPoints(32, 0.25f, this.MatrixPointPrefab, null);
		this.CreateSphereOfPoints(110, 0.12f, this.MatrixPointPrefabOuter, this.OuterPoints);
		foreach (PLMatrixPoint matrixPoint in this.MatrixPoints)
		{
			matrixPoint.OnHit(null);
		}
	}

	public override void OnCalculateStatsFinal(PLShipStats inStats)
	{
		base.OnCalculateStatsFinal(inStats);
		// An untriggered drone reports an EM signature of 0 and skips the scaling. Once triggered,
		// or with no activator volume, EM is cut to a tenth (50 becomes 5) and all four thrust
		// figures are halved.
		if (this.MyActivatorVolume != null && !this.MyActivatorVolume.GetHasBeenTriggered())
		{
			inStats.EMSignature = 0f;
			return;
		}
		inStats.EMSignature *= 0.1f;
		inStats.ManeuverThrustOutputCurrent *= 0.5f;
		inStats.ManeuverThrustOutputMax *= 0.5f;
		inStats.ThrustOutputCurrent *= 0.5f;
		inStats.ThrustOutputMax *= 0.5f;
	}

	protected override bool ShouldShowBossUI()
	{
		return this.MyShipControl.enabled && this.TargetShip == PLEncounterManager.Instance.PlayerShip;
	}

	[PunRPC]
	public void Recharge()
	{
		PLMusic.PostEvent("play_ship_generic_external_weapon_biohazard_impact", this.Exterior);
		using (List<PLMatrixPoint>.Enumerator enumerator = this.MatrixPoints.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLMatrixPoint matrixPoint = enumerator.Current;
				if (matrixPoint.TargetShipToAttack == null)
				{
					matrixPoint.ResetPoint();
				}
			}
		}
	}

	private void SpawnExplosionPart()
	{
		// Makes up to ten attempts, each starting from a random point on a sphere whose radius is
		// the collider's largest bounds dimension and casting back toward the collider's position.
		// The first hit spawns one explosion, parented to the collider at 1 to 2.5 times the
		// prefab scale, and returns.
		for (int i = 0; i < 10; i++)
		{
			if (!this.ExteriorCollider.enabled)
			{
				break;
			}
			Vector3 origin = this.ExteriorCollider.transform.position + Mathf.Max(new float[]
			{
				this.ExteriorCollider.bounds.size.x,
				this.ExteriorCollider.bounds.size.y,
				this.ExteriorCollider.bounds.size.z
			}) * UnityEngine.Random.onUnitSphere;
			if (this.ExteriorCollider != null)
			{
				RaycastHit raycastHit;
				if (this.ExteriorCollider.Raycast(new Ray(origin, (this.ExteriorCollider.transform.position - origin).normalized), out raycastHit, 2000f))
				{
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.Placeable_SmallExplosion, raycastHit.point, UnityEngine.Random.rotation);
					gameObject.transform.SetParent(this.ExteriorCollider.transform, true);
					gameObject.transform.localScale = this.Placeable_SmallExplosion.transform.localScale * UnityEngine.Random.Range(1f, 2.5f);
					gameObject.SetActive(true);
					return;
				}
			}
		}
	}

	public override void DestroySelf(PLShipInfoBase attackingShip)
	{
		this.HasBeenDestroyed = true;
	}

	public override void Update()
	{
		base.Update();
		this.MyShipControl.enabled = (!this.HasBeenDestroyed && (this.MyActivatorVolume != null && this.MyActivatorVolume.GetHasBeenTriggered()));
		if (this.HasBeenDestroyed)
		{
			if (Time.time - this.LastExplosionSpawnTime > 0.25f)
			{
				// Storing a time slightly ahead spaces explosions 0.25 to 0.30 seconds apart. With
				// a random value of 0.6 the stored time is now + 0.03, so the next spawn waits at
				// least 0.28 seconds.
				this.LastExplosionSpawnTime = Time.time + UnityEngine.Random.value * 0.05f;
				this.SpawnExplosionPart();
			}
			this.TimeHasBeenDestroyed += Time.deltaTime;
			this.ExteriorRigidbody.useGravity = true;
			// After 12 seconds with gravity on and explosions spawning, the flag is cleared and
			// the base destruction runs; the DestroySelf override above never calls it itself.
			if (this.TimeHasBeenDestroyed > 12f)
			{
				this.HasBeenDestroyed = false;
				base.DestroySelf(null);
				return;
			}
		}
		if (this.MyActivatorVolume == null || !this.MyActivatorVolume.GetHasBeenTriggered())
		{
			return;
		}
		if (this.MyStats.HullMax > 0f && !this.HasBeenDestroyed)
		{
			float healthAlpha = this.MyStats.HullCurrent / this.MyStats.HullMax;
			// A threshold fires when health drops from at or above it, as last processed, to below
			// it. A drop from 0.8 to 0.2 in one frame therefore sends three Recharge calls, and
			// healing back above a threshold lets it fire again.
			if (this.HealthAlpha_ProcessedForRecharges != healthAlpha)
			{
				if (PhotonNetwork.isMasterClient && healthAlpha < 0.75f && this.HealthAlpha_ProcessedForRecharges >= 0.75f)
				{
					this.photonView.RPC("Recharge", PhotonTargets.All, new object[0]);
				}
				if (PhotonNetwork.isMasterClient && healthAlpha < 0.5f && this.HealthAlpha_ProcessedForRecharges >= 0.5f)
				{
					this.photonView.RPC("Recharge", PhotonTargets.All, new object[0]);
				}
				if (PhotonNetwork.isMasterClient && healthAlpha < 0.25f && this.HealthAlpha_ProcessedForRecharges >= 0.25f)
				{
					this.photonView.RPC("Recharge", PhotonTargets.All, new object[0]);
				}
				this.HealthAlpha_ProcessedForRecharges = healthAlpha;
			}
		}
		if (this.TargetShip == null || PLAbyssShipInfo.EMPIsActive() || Time.timeScale <= 0f || this.HasBeenDestroyed || Time.time - this.LastConsiderAttackTime <= 0.25f)
		{
			return;
		}
		this.LastConsiderAttackTime = Time.time;
		// In 5% of decisions one random outer point without a target is picked. It is sent only if
		// it lies on the target's side of the drone, meaning the dot product of the two offsets is
		// positive.
		if (UnityEngine.Random.value < 0.05f && this.OuterPoints.Count > 0)
		{
			PLMatrixPoint matrixPoint = this.OuterPoints[UnityEngine.Random.Range(0, this.OuterPoints.Count)];
			if (matrixPoint != null && matrixPoint.TargetShipToAttack == null)
			{
				Vector3 pointOffset = matrixPoint.transform.position - this.Exterior.transform.position;
				Vector3 targetOffset = this.TargetShip.Exterior.transform.position - this.Exterior.transform.position;
				if (Vector3.Dot(pointOffset, targetOffset) > 0f)
				{
					matrixPoint.TargetShipToAttack = this.TargetShip;
					// The local point is already assigned, so the RPC goes to other clients only.
					// The index is sent as a byte and must stay below 256; receivers ignore
					// indexes at or above MatrixPoints.Count.
					this.photonView.RPC("SetPointTargetShip", PhotonTargets.Others, new object[]
					{
						(byte)this.MatrixPoints.IndexOf(matrixPoint),
						this.TargetShip.ShipID
					});
					PLMusic.PostEvent("play_abyss_spheriod_single", base.gameObject);
				}
			}
		}
		// In 2.5% of decisions, the outer points that are not active and blocking are counted.
		// More than 50 resets every untargeted point on all clients. More than 20 sends every
		// active outer point facing the target at once.
		if (UnityEngine.Random.value < 0.025f && this.OuterPoints.Count > 0)
		{
			int inactiveCount = 0;
			using (List<PLMatrixPoint>.Enumerator enumerator = this.OuterPoints.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					if (!enumerator.Current.IsActiveAndBlocking())
					{
						inactiveCount++;
					}
				}
			}
			if (inactiveCount > 50)
			{
				this.photonView.RPC("ResetAllPoints", PhotonTargets.All, new object[0]);
				return;
			}
			if (inactiveCount > 20)
			{
				PLMusic.PostEvent("play_abyss_spheriod_multi", base.gameObject);
				using (List<PLMatrixPoint>.Enumerator enumerator = this.OuterPoints.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PLMatrixPoint outerPoint = enumerator.Current;
						if (outerPoint.IsActiveAndBlocking())
						{
							Vector3 outerOffset = outerPoint.transform.position - this.Exterior.transform.position;
							Vector3 outerTargetOffset = this.TargetShip.Exterior.transform.position - this.Exterior.transform.position;
							if (Vector3.Dot(outerOffset, outerTargetOffset) > 0f)
							{
								outerPoint.TargetShipToAttack = this.TargetShip;
								this.photonView.RPC("SetPointTargetShip", PhotonTargets.Others, new object[]
								{
									(byte)this.MatrixPoints.IndexOf(outerPoint),
									this.TargetShip.ShipID
								});
							}
						}
					}
				}
			}
		}
	}

	[PunRPC]
	public void ResetAllPoints()
	{
		PLMusic.PostEvent("play_ship_generic_external_weapon_biohazard_impact", this.Exterior);
		using (List<PLMatrixPoint>.Enumerator enumerator = this.MatrixPoints.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLMatrixPoint matrixPoint = enumerator.Current;
				if (matrixPoint.TargetShipToAttack == null)
				{
					matrixPoint.ResetPoint();
				}
			}
		}
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		// The base data is written and read first, and this one bool must follow in the same
		// position on both sides.
		if (stream.isWriting)
		{
			stream.SendNext(this.HasBeenDestroyed);
			return;
		}
		this.HasBeenDestroyed = (bool)stream.ReceiveNext();
	}

	[PunRPC]
	public void SetPointTargetShip(byte pointIndex, int shipId)
	{
		if ((int)pointIndex >= this.MatrixPoints.Count || this.MatrixPoints[(int)pointIndex] == null)
		{
			return;
		}
		this.MatrixPoints[(int)pointIndex].TargetShipToAttack = PLEncounterManager.Instance.GetShipFromID(shipId);
	}

	public PLGameObjectActivatorVolume MyActivatorVolume;

	public GameObject MatrixPointPrefabOuter;

	public GameObject Placeable_SmallExplosion;

	private List<PLMatrixPoint> OuterPoints = new List<PLMatrixPoint>();

	/// <summary>
	/// Health fraction last checked against the recharge thresholds; starting at 1 lets the first
	/// drop below 0.75 trigger a recharge.
	/// </summary>
	private float HealthAlpha_ProcessedForRecharges = 1f;

	private float LastConsiderAttackTime;

	private float LastExplosionSpawnTime;

	private float TimeHasBeenDestroyed;
}
