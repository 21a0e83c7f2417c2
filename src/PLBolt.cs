/*
 * Moves a projectile from its origin to a destination over a set flight time. Each frame it sweeps
 * the distance travelled against combat targets' collision spheres and against doors. Setup places
 * and orients the bolt and derives Dist, DestPosition and the flight time. Update advances the
 * bolt along CalcPosition and damages the first qualifying target through RPCs; if nothing is hit
 * before the flight time ends, it applies surface effects at the destination. EndBoltAtPosition
 * spawns the hit effect and marks the bolt exploded, which stops further hits and endings. It also
 * schedules the bolt's destruction one second later. Subclasses override CalcPosition,
 * CreateBoltHitGO and EndBoltAtPosition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLBolt : MonoBehaviour
{
	public GameObject[] QuadGOs;

	public GameObject LightGO;

	protected DS_Decals m_DecalsInstance;

	public float Dist = 100f;

	/// <summary>
	/// Flight time in seconds, recomputed in Setup.
	/// </summary>
	protected float totalTime = 0.2f;

	/// <summary>
	/// Texture repeats per unit of bolt length, used both for the quad tiling and for the
	/// _ShotAlpha scroll.
	/// </summary>
	protected float scaleFactor = 0.2f;

	protected float MinDistToAnyDamageableObject = 3.4028235E+38f;

	public float MaxTime = 0.5f;

	/// <summary>
	/// Seconds after which Update destroys the bolt whatever its state.
	/// </summary>
	public float MaxLifeTime = 10f;

	public float DamageDoneMultiplier = 1f;

	public float DamageDone = 40f;

	public float ProjSpeed = 100f;

	private string SFXLoop = "";

	private string SFXHit = "";

	protected float startTime;

	protected Vector3 DestPosition;

	protected Vector3 DestNormal;

	protected Vector3 StartPosition;

	protected Vector3 Dir;

	protected Collider HitCollider;

	protected PLCombatTarget MyOwner;

	protected int BoltID;

	private float LifeTime;

	protected Material[] ShotMaterials;

	public ParticleSystem[] OnFirePSs;

	private bool IsExploded;

	/// <summary>
	/// World position reached in the previous frame; the hit sweep runs from here to the current
	/// position.
	/// </summary>
	public Vector3 LastFrameEnd;

	public GameObject BoltHitPrefab;

	public void SetSFX(string inSFX)
	{
		this.SFXLoop = inSFX;
	}

	public void SetSFXHit(string inSFX)
	{
		this.SFXHit = inSFX;
	}

	protected virtual void Start()
	{
		this.startTime = Time.time;
		// ShotMaterials is filled in the same order as QuadGOs. Reading Renderer.material gives
		// each quad its own material instance, so setting _ShotAlpha does not change other
		// renderers that share the asset.
		this.ShotMaterials = new Material[this.QuadGOs.Length];
		int num = 0;
		GameObject[] quadGOs = this.QuadGOs;
		for (int i = 0; i < quadGOs.Length; i++)
		{
			GameObject gameObject = quadGOs[i];
			this.ShotMaterials[num] = gameObject.GetComponent<Renderer>().material;
			num++;
		}
	}

	public virtual void Setup(Vector3 origin, Vector3 dest, Vector3 destNormal, Vector3 accuracyOffsetNormal, Transform inParent, PLCombatTarget owner, int inBoltID, Collider hitCollider)
	{
		base.gameObject.transform.position = origin;
		// The accuracy offset bends the direction. DestPosition is then rebuilt along that bent
		// direction at the original distance, so it can differ from dest.
		Quaternion rotation = PLGlobal.SafeLookRotation((dest - origin).normalized + accuracyOffsetNormal);
		base.gameObject.transform.rotation = rotation;
		PLBolt distBolt = this;
		Vector3 lhs = dest - origin;
		distBolt.Dist = lhs.magnitude;
		this.StartPosition = origin;
		this.DestPosition = this.StartPosition + rotation * new Vector3(0f, 0f, this.Dist);
		this.DestNormal = destNormal;
		this.HitCollider = hitCollider;
		// Flight time is distance over speed, capped at MaxTime. Dist 30 with ProjSpeed 100 gives
		// 0.3 s, while Dist 80 gives 0.8 s, capped to the default 0.5 s.
		this.totalTime = Mathf.Clamp(this.Dist * (1f / this.ProjSpeed), 0f, this.MaxTime);
		this.MyOwner = owner;
		this.BoltID = inBoltID;
		PLBolt dirBolt = this;
		lhs = this.DestPosition - this.StartPosition;
		dirBolt.Dir = lhs.normalized;
		if (this.SFXLoop != "")
		{
			PLMusic.PostEvent("play_" + this.SFXLoop, this.LightGO);
		}
		GameObject[] quadGOs = this.QuadGOs;
		for (int i = 0; i < quadGOs.Length; i++)
		{
			GameObject gameObject = quadGOs[i];
			// Each quad is stretched to Dist and centered at half of it so that it spans origin to
			// destination. Tiling by Dist × scaleFactor keeps the texture density the same at any
			// length.
			gameObject.transform.localScale = new Vector3(0.02f, this.Dist, 0.02f);
			gameObject.transform.localPosition = new Vector3(0f, 0f, this.Dist * 0.5f);
			gameObject.GetComponent<Renderer>().material.mainTextureScale = new Vector2(0f, this.Dist * this.scaleFactor);
		}
		// worldPositionStays is true, so the placement set above is kept when the bolt is
		// parented.
		base.gameObject.transform.SetParent(inParent, true);
		// The first sweep starts at the origin.
		this.LastFrameEnd = this.StartPosition;
		ParticleSystem[] onFirePSs = this.OnFirePSs;
		for (int j = 0; j < onFirePSs.Length; j++)
		{
			ParticleSystem particleSystem = onFirePSs[j];
			particleSystem.Play();
		}
		TrailRenderer[] componentsInChildren = base.GetComponentsInChildren<TrailRenderer>();
		for (int k = 0; k < componentsInChildren.Length; k++)
		{
			TrailRenderer trailRenderer = componentsInChildren[k];
			// Clearing trails stops a streak being drawn from wherever the object was before Setup
			// moved it.
			trailRenderer.Clear();
		}
	}

	protected virtual Vector3 CalcPosition(float alpha)
	{
		return Vector3.Lerp(this.StartPosition, this.DestPosition, alpha);
	}

	protected virtual void Update()
	{
		if (PLServer.Instance == null)
		{
			return;
		}
		// alpha is the fraction of flight time elapsed, clamped to 0..1.
		float alpha = Mathf.Clamp01((Time.time - this.startTime) / this.totalTime);
		this.LifeTime += Time.deltaTime;
		if (this.LifeTime > this.MaxLifeTime)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		Material[] shotMaterials = this.ShotMaterials;
		for (int i = 0; i < shotMaterials.Length; i++)
		{
			Material material = shotMaterials[i];
			if (material != null)
			{
				// The scroll grows with the tiling. With Dist 50 and scaleFactor 0.2 the texture
				// tiles 10 times, so at alpha 0.5 _ShotAlpha is -5.
				material.SetFloat("_ShotAlpha", -alpha * this.Dist * this.scaleFactor);
			}
		}
		Vector3 vector = this.CalcPosition(alpha);
		if (this.LightGO != null)
		{
			this.LightGO.transform.position = vector;
			if (this.IsExploded)
			{
				Light component = this.LightGO.GetComponent<Light>();
				if (component != null)
				{
					// Each frame the light moves 5 × deltaTime of the way toward zero intensity.
					component.intensity = Mathf.Lerp(component.intensity, 0f, Time.deltaTime * 5f);
				}
			}
		}
		// True once the flight time has passed. It is handled after the sweep, so a target hit in
		// this frame sets IsExploded first and the destination impact is skipped.
		bool flag = Time.time - this.startTime > this.totalTime && !this.IsExploded;
		if (!this.IsExploded && this.MyOwner != null && Time.timeScale != 0f)
		{
			PLCombatTarget plcombatTarget = null;
			float num = float.MaxValue;
			bool isHead = false;
			Vector3 lastFrameEnd = this.LastFrameEnd;
			Vector3 vector2 = vector;
			Vector3 normalized = (vector - this.LastFrameEnd).normalized;
			if (normalized.sqrMagnitude > 0.01f && this.LightGO != null)
			{
				this.LightGO.transform.rotation = Quaternion.LookRotation(normalized);
			}
			foreach (PLCombatTarget current in PLGameStatic.Instance.AllCombatTargets)
			{
				if (current != null && current != this.MyOwner && current.gameObject != null && current.ShouldTakeDamage())
				{
					bool flag2 = false;
					// Friendliness filter: an owner that ignores friendly targeting hits only
					// targets that do not ignore it. Otherwise a target qualifies if the owner can
					// hit friendlies or if their friendliness differs.
					if (this.MyOwner.IgnoreIsFriendlyTargetingForDamageCalculations())
					{
						flag2 = !current.IgnoreIsFriendlyTargetingForDamageCalculations();
					}
					else
					{
						flag2 |= this.MyOwner.CanHitFriendlyTargets;
						flag2 |= (current.GetIsFriendly() != this.MyOwner.GetIsFriendly());
					}
					if (flag2 && current.MyCollisionSpheres != null)
					{
						PLPawnCollisionSphere[] myCollisionSpheres = current.MyCollisionSpheres;
						for (int j = 0; j < myCollisionSpheres.Length; j++)
						{
							PLPawnCollisionSphere pLPawnCollisionSphere = myCollisionSpheres[j];
							if (pLPawnCollisionSphere != null)
							{
								float num2 = PLGlobal.ClosestSqDistBetweenSegmentAndPoint(lastFrameEnd, vector2, pLPawnCollisionSphere.transform.position);
								float num3 = Vector3.SqrMagnitude(this.StartPosition - pLPawnCollisionSphere.transform.position);
								// A sphere counts if the swept segment passes within its radius,
								// using squared distances. Among all such spheres, the one closest
								// to StartPosition wins, and its IsHead flag is kept.
								if (num2 < pLPawnCollisionSphere.Radius * pLPawnCollisionSphere.Radius && num3 < num)
								{
									num = num3;
									plcombatTarget = current;
									isHead = pLPawnCollisionSphere.IsHead;
								}
							}
						}
					}
				}
			}
			Vector3 point;
			// Door test on the same segment; a door matters only when no target was hit.
			PLDoor hitDoor = PLGlobal.GetHitDoor(new Ray(lastFrameEnd, normalized), lastFrameEnd, vector2, false, (vector2 - lastFrameEnd).magnitude, out point, true);
			PLPawnBase plpawnBase = plcombatTarget as PLPawnBase;
			if (plpawnBase != null)
			{
				plpawnBase.LastBoltHit_Pos = vector;
				plpawnBase.LastBoltHit_Time = Time.time;
				// Pawns with a photonView receive the damage on every client by RPC; other pawns
				// take it locally.
				if (plpawnBase.photonView != null)
				{
					plpawnBase.photonView.RPC("TakeBoltDamage", PhotonTargets.All, new object[]
					{
						this.DamageDoneMultiplier * this.DamageDone,
						this.BoltID,
						this.MyOwner.CombatTargetID,
						isHead
					});
				}
				else
				{
					plpawnBase.TakeBoltDamage(this.DamageDoneMultiplier * this.DamageDone, this.BoltID, this.MyOwner.CombatTargetID, isHead);
				}
				if (this.MyOwner == PLNetworkManager.Instance.MyLocalPawn)
				{
					plpawnBase.LastShouldForceShowInHUDTime = Time.time;
				}
				// A target hit ends the bolt at the current position, with the effect facing back
				// along Dir.
				this.EndBoltAtPosition(vector, PLGlobal.SafeLookRotation(-this.Dir), true);
			}
			else if (plcombatTarget != null)
			{
				// Non-pawn targets are damaged through the server's RPC, addressed by the target's
				// CombatTargetID.
				PLServer.Instance.photonView.RPC("CombatTargetGeneric_TakeBoltDamage", PhotonTargets.All, new object[]
				{
					plcombatTarget.CombatTargetID,
					this.DamageDoneMultiplier * this.DamageDone,
					this.BoltID,
					this.MyOwner.CombatTargetID,
					isHead
				});
				if (this.MyOwner == PLNetworkManager.Instance.MyLocalPawn)
				{
					plcombatTarget.LastShouldForceShowInHUDTime = Time.time;
				}
				this.EndBoltAtPosition(vector, PLGlobal.SafeLookRotation(-this.Dir), true);
			}
			else if (hitDoor != null)
			{
				// Backs off 0.05 along Dir so the effect sits just in front of the door. Door hits
				// deal no damage.
				this.EndBoltAtPosition(point - this.Dir * 0.05f, PLGlobal.SafeLookRotation(-this.Dir), false);
			}
			// Advances every frame the sweep runs, so consecutive sweeps join without gaps.
			this.LastFrameEnd = vector2;
		}
		if (flag && !this.IsExploded)
		{
			// Decal rays start 0.05 above the surface and point into it.
			Vector3 vector3 = this.DestPosition + this.DestNormal * 0.05f;
			Vector3 dir = -this.DestNormal;
			this.EndBoltAtPosition(this.DestPosition, PLGlobal.SafeLookRotation(-this.DestNormal), false);
			if (this.HitCollider != null)
			{
				PLSystemInstance component2 = this.HitCollider.GetComponent<PLSystemInstance>();
				if (component2 != null && component2.MySystem != null)
				{
					// Systems take 5% of the damage, sent only to the master client; DamageDone 40
					// with multiplier 1 gives 2.
					PLServer.Instance.photonView.RPC("SystemTakeBoltDamage", PhotonTargets.MasterClient, new object[]
					{
						this.DamageDoneMultiplier * this.DamageDone * 0.05f,
						this.MyOwner.CurrentShip.ShipID,
						component2.MySystem.SystemID,
						this.MyOwner.CombatTargetID,
						this.BoltID
					});
				}
				PLDamageablePlanetObject_Collider component3 = this.HitCollider.GetComponent<PLDamageablePlanetObject_Collider>();
				if (component3 != null && component3.GetDPO() != null)
				{
					PLServer.Instance.photonView.RPC("CombatTargetGeneric_TakeBoltDamage", PhotonTargets.All, new object[]
					{
						component3.GetDPO().CombatTargetID,
						this.DamageDoneMultiplier * this.DamageDone,
						this.BoltID,
						this.MyOwner.CombatTargetID,
						false
					});
				}
				Rigidbody component4 = this.HitCollider.GetComponent<Rigidbody>();
				if (component4 != null)
				{
					// The impulse into the surface is DamageDone × 0.15, for example 6 for 40;
					// DamageDoneMultiplier is not applied here.
					component4.AddForceAtPosition(-this.DestNormal * this.DamageDone * 0.15f, this.DestPosition, ForceMode.Impulse);
				}
			}
			PLCameraSystem.Instance.BulletDecals.CreateDecal(new Ray(vector3, dir));
			PLCameraSystem.Instance.SkinnedBulletDecals.CreateDecal(new Ray(vector3, dir));
		}
	}

	protected virtual GameObject CreateBoltHitGO(Vector3 inPos, Quaternion hitRot)
	{
		// Uses the shared laser pistol hit effect when no prefab is set.
		if (this.BoltHitPrefab != null)
		{
			return UnityEngine.Object.Instantiate<GameObject>(this.BoltHitPrefab, inPos, hitRot);
		}
		return UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.LaserPistolBoltHit, inPos, hitRot);
	}

	protected virtual void EndBoltAtPosition(Vector3 inPos, Quaternion hitRot, bool hitPawn = false)
	{
		// The IsExploded guard makes the body run at most once per bolt.
		if (!this.IsExploded)
		{
			GameObject gameObject = this.CreateBoltHitGO(inPos, hitRot);
			// The effect is parented to the bolt's parent rather than to the bolt, so it outlives
			// the bolt's delayed destroy.
			gameObject.transform.parent = base.gameObject.transform.parent;
			this.LightGO.gameObject.SetActive(false);
			ParticleSystem component = gameObject.GetComponent<ParticleSystem>();
			if (component != null)
			{
				ParticleSystem.CollisionModule collision = component.collision;
				if (collision.enabled)
				{
					// Collision stays on only if it is already enabled on the effect, the bolt has
					// an owner and the QualityLevel option is at least 2. The collision mask then
					// comes from the owner.
					collision.enabled = (this.MyOwner != null && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel") >= 2);
				}
				if (collision.enabled)
				{
					collision.collidesWith = this.MyOwner.GetCurrentRaycastCollisionMask();
				}
			}
			if (this.SFXHit != "")
			{
				PLMusic.PostEvent(this.SFXHit, gameObject);
			}
			else
			{
				PLMusic.PostEvent("play_player_item_blaster_bullet_hit_generic", gameObject);
			}
			if (this.MyOwner != null)
			{
				Transform[] componentsInChildren = gameObject.GetComponentsInChildren<Transform>();
				foreach (Transform transform in componentsInChildren)
				{
					// Every child of the effect takes the owner's layer through
					// GetLayerFromCombatTarget.
					transform.gameObject.layer = this.GetLayerFromCombatTarget(this.MyOwner);
				}
			}
			this.IsExploded = true;
			if (this.SFXLoop != "")
			{
				PLMusic.PostEvent("stop_" + this.SFXLoop, this.LightGO);
			}
			base.StartCoroutine(this.DestroyInTime(1f));
		}
	}

	/// <summary>
	/// Returns the target's layer, mapping 24 to 10 and leaving every other value unchanged.
	/// </summary>
	public int GetLayerFromCombatTarget(PLCombatTarget target)
	{
		int num = target.gameObject.layer;
		if (num == 24)
		{
			num = 10;
		}
		return num;
	}

	private IEnumerator DestroyInTime(float inTime)
	{
		yield return new WaitForSeconds(inTime);
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}
}
