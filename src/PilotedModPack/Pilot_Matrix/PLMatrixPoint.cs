/*
 * Drives one glowing point that hangs off a drone ship's exterior, blocks hits, and can be
 * launched as a physical projectile at another ship. Start caches the point's renderers, particle
 * systems, starting colours and local position. Update keeps the collider and visuals in step with
 * IsActiveAndBlocking, which turns false for 16 seconds after OnHit. While a target ship is set,
 * Update turns the particles red, detaches the point after half a second, and steers a smoothed
 * direction that FixedUpdate turns into force. OnCollisionEnter damages the ship that was struck
 * and calls OnHit. OnHit clears the target, so Update reparents the point and pins it back in
 * place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLMatrixPoint : MonoBehaviour
{
	private SphereCollider Collider;

	private Rigidbody Rigidbody;

	public ParticleSystem OuterCharged;

	public ParticleSystem.EmissionModule OuterCharged_Emm;

	private Vector3 StartingLocalPosition;

	/// <summary>
	/// The large negative start means Time.time minus this already exceeds 16, so the point is
	/// active from its first frame.
	/// </summary>
	private float LastHitTime = -9999f;

	public ParticleSystem ExplosionPS;

	private List<ParticleSystem> PSs = new List<ParticleSystem>();

	private List<ParticleSystem.MinMaxGradient> PSs_StartColor = new List<ParticleSystem.MinMaxGradient>();

	private List<ParticleSystem.MainModule> PSs_Main = new List<ParticleSystem.MainModule>();

	private List<Renderer> Renderers = new List<Renderer>();

	public PLMatrixDroneInfo Ship;

	public PLShipInfoBase TargetShipToAttack;

	private bool FirstFrame = true;

	/// <summary>
	/// These cached flags let Update touch the collider, particles and colours only when a state
	/// changes. FirstFrame forces both to be applied once.
	/// </summary>
	private bool CachedShouldBeActiveAndBlocking = true;

	private bool CachedTargetShipIsNotNull = true;

	private float TimeWithTargetShip;

	/// <summary>
	/// Normalized direction to the target, eased toward the current one each frame. Its length
	/// stays at most 1, so the force in FixedUpdate is at most 80.
	/// </summary>
	private Vector3 ToTargetShipSmooth;
	private bool TriedGetComponentCollider;

	/// <summary>
	/// Looks up the SphereCollider once and caches the result, null included, so callers can use it
	/// before Start has run.
	/// </summary>
	public Collider GetCollider()
	{
		if (!this.TriedGetComponentCollider)
		{
			this.TriedGetComponentCollider = true;
			this.Collider = base.GetComponent<SphereCollider>();
		}
		return this.Collider;
	}

	private void Start()
	{
		this.Renderers.AddRange(base.GetComponentsInChildren<Renderer>());
		this.PSs.AddRange(base.GetComponentsInChildren<ParticleSystem>());
		this.Collider = base.GetComponent<SphereCollider>();
		this.Rigidbody = base.GetComponent<Rigidbody>();
		// The explosion system is kept out of the toggled lists so it is not deactivated when a
		// hit hides the point. ExplosionPS must be assigned, or the next line throws.
		this.PSs.Remove(this.ExplosionPS);
		this.Renderers.Remove(this.ExplosionPS.GetComponent<Renderer>());
		this.StartingLocalPosition = base.transform.localPosition;
		foreach (ParticleSystem particleSystem in this.PSs)
		{
			// The start colours are stored in the same index order as PSs_Main, so the untargeted
			// branch can restore them by index.
			this.PSs_StartColor.Add(particleSystem.main.startColor);
			this.PSs_Main.Add(particleSystem.main);
		}
		if (this.OuterCharged != null)
		{
			this.OuterCharged_Emm = this.OuterCharged.emission;
		}
	}

	/// <summary>
	/// A hit at t=100 leaves the point inactive until t is over 116. A destroyed ship also keeps it
	/// inactive.
	/// </summary>
	public bool IsActiveAndBlocking()
	{
		return Time.time - this.LastHitTime > 16f && !this.Ship.HasBeenDestroyed;
	}

	private void Update()
	{
		// A point whose ship is gone removes itself.
		if (this.Ship == null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		bool flag = this.IsActiveAndBlocking();
		if (flag != this.CachedShouldBeActiveAndBlocking || this.FirstFrame)
		{
			this.CachedShouldBeActiveAndBlocking = flag;
			this.Collider.enabled = flag;
			using (List<ParticleSystem>.Enumerator enumerator = this.PSs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ParticleSystem particleSystem = enumerator.Current;
					PLGlobal.SafeGameObjectSetActive(particleSystem.gameObject, flag);
				}
			}
			using (List<Renderer>.Enumerator enumerator2 = this.Renderers.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					Renderer renderer = enumerator2.Current;
					renderer.enabled = flag;
				}
			}
		}
		bool flag2 = this.TargetShipToAttack != null;
		if (flag2 != this.CachedTargetShipIsNotNull || this.FirstFrame)
		{
			this.CachedTargetShipIsNotNull = flag2;
			if (flag2)
			{
				for (int i = 0; i < this.PSs_Main.Count; i++)
				{
					// MainModule is a struct handle onto the live particle system, so writing to
					// the copy still changes the system.
					ParticleSystem.MainModule main = this.PSs_Main[i];
					main.startColor = Color.red;
				}
				if (this.OuterCharged != null)
				{
					this.OuterCharged_Emm.enabled = true;
				}
			}
			else
			{
				for (int j = 0; j < this.PSs_Main.Count; j++)
				{
					ParticleSystem.MainModule main2 = this.PSs_Main[j];
					main2.startColor = this.PSs_StartColor[j];
				}
				if (this.OuterCharged != null)
				{
					this.OuterCharged_Emm.enabled = false;
				}
			}
		}
		if (this.TargetShipToAttack != null && this.IsActiveAndBlocking())
		{
			// TimeWithTargetShip is zero only on the first frame of an attack, because the else
			// branch resets it. The shoot sound therefore plays once per attack.
			if (this.TimeWithTargetShip == 0f)
			{
				PLMusic.PostEvent("play_ship_generic_external_weapon_phaseturret_shoot", base.gameObject);
			}
			this.TimeWithTargetShip += Time.deltaTime;
			if (this.TimeWithTargetShip > 0.5f)
			{
				// Detaching happens once per launch. The rigidbody goes dynamic on layer 7, and
				// SetParent keeps the world position.
				if (base.transform.parent != null)
				{
					Debug.Log(base.gameObject.name + ": gameObject.layer = 7");
					this.Rigidbody.isKinematic = false;
					base.gameObject.layer = 7;
					base.transform.SetParent(null, true);
				}
				Vector3 a = this.TargetShipToAttack.Exterior.transform.position - base.transform.position;
				// Lerp by deltaTime means that at 60 fps each frame moves about 1/60 of the way
				// toward the new direction, so the point curves toward the target.
				this.ToTargetShipSmooth = Vector3.Lerp(this.ToTargetShipSmooth, a.normalized, Time.deltaTime);
			}
		}
		else
		{
			// Without a target, or while inactive, the point returns to the ship exterior as a
			// kinematic body on layer 19 and is held at its starting local position every frame.
			this.TimeWithTargetShip = 0f;
			if (base.transform.parent == null)
			{
				Debug.Log(base.gameObject.name + ": gameObject.layer = 19");
				this.Rigidbody.isKinematic = true;
				base.gameObject.layer = 19;
				base.transform.SetParent(this.Ship.Exterior.transform, true);
			}
			base.transform.localPosition = this.StartingLocalPosition;
		}
		this.FirstFrame = false;
	}

	private void FixedUpdate()
	{
		if (this.TimeWithTargetShip > 0.5f && this.IsActiveAndBlocking())
		{
			// Force is applied only after the 0.5 s launch delay, matching the detach step in
			// Update.
			this.Rigidbody.AddForce(this.ToTargetShipSmooth * 80f);
		}
	}

	public void OnCollisionEnter(Collision collision)
	{
		PLShipInfoBase componentInParent = collision.collider.GetComponentInParent<PLShipInfoBase>();
		// Contacts with the point's own ship are ignored. Colliders with no ship above them still
		// count as a hit, with a null attacker.
		if (componentInParent == this.Ship)
		{
			return;
		}
		if (componentInParent != null)
		{
			componentInParent.TakeDamage(600f, false, EDamageType.E_PHYSICAL, 0f, -1, this.Ship, -1);
		}
		this.OnHit(componentInParent);
	}

	/// <summary>
	/// Sets the hit time far enough back that the point is active again at once, and drops any
	/// target.
	/// </summary>
	public void ResetPoint()
	{
		this.LastHitTime = -100f;
		this.TargetShipToAttack = null;
	}

	/// <summary>
	/// Hides the point for 16 seconds, emits 50 explosion particles, and stops any attack. It also
	/// costs the owning ship 1 damage credited to the attacking ship.
	/// </summary>
	public void OnHit(PLShipInfoBase attackingShip)
	{
		this.LastHitTime = Time.time;
		this.ExplosionPS.Emit(50);
		this.TargetShipToAttack = null;
		if (this.Ship != null)
		{
			this.Ship.TakeDamage(1f, false, EDamageType.E_PHYSICAL, 0f, -1, attackingShip, -1);
		}
	}
}
