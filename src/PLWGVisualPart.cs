/*
 * Turns a warp guardian part into drifting debris once its PLDamageableSpaceObject reports
 * Destroyed. On the first such frame it reparents under the guardian, adds a gravity-free
 * Rigidbody and scatters explosion and smoke effects on its surface. For 5 seconds after that it
 * keeps adding explosions at short, jittered intervals. FixedUpdate pushes the loose part along
 * the guardian's forward direction and toggles a looping sound around a speed of 100.
 * ResetPartVisuals undoes all of this and restores the transform captured in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLWGVisualPart : MonoBehaviour
{
	public Rigidbody GetRB()
	{
		return this.rb;
	}

	private void Awake()
	{
		// The authored parent and local pose are captured in Awake, before any detach, so that
		// ResetPartVisuals can put the part back exactly.
		this.OriginalParent = base.transform.parent;
		this.OriginalLocalPos = base.transform.localPosition;
		this.OriginalLocalRot = base.transform.localRotation;
	}

	private void Start()
	{
		this.DSO = base.GetComponent<PLDamageableSpaceObject>();
	}

	private void Update()
	{
		// The Detached latch makes this setup run once per destruction; it is only cleared again
		// by ResetPartVisuals.
		if (this.DSO.Destroyed && !this.Detached)
		{
			this.Detached = true;
			// Passing worldPositionStays as true keeps the part exactly where it was when it
			// breaks off.
			base.transform.SetParent(PLWarpGuardian.Instance.transform, true);
			this.rb = base.gameObject.AddComponent<Rigidbody>();
			this.rb.useGravity = false;
			this.rb.mass = 200f;
			this.rb.angularDrag = 0f;
			this.rb.drag = 0.03f;
			// The collider is only searched for under the renderer. Without a MeshRenderer, both
			// stay null and the spawn methods do nothing.
			this.myRenderer = base.gameObject.GetComponentInChildren<MeshRenderer>();
			if (this.myRenderer != null)
			{
				this.myCollider = this.myRenderer.GetComponentInChildren<Collider>();
			}
			this.TimeBeginPlayExplosionEffects = Time.time;
			// This queues nine explosion attempts and five smoke attempts. Each attempt may place
			// nothing if all of its rays miss.
			this.SpawnExplosionPart();
			this.SpawnExplosionPart();
			this.SpawnExplosionPart();
			this.SpawnExplosionPart();
			this.SpawnExplosionPart();
			this.SpawnExplosionPart();
			this.SpawnExplosionPart();
			this.SpawnExplosionPart();
			this.SpawnExplosionPart();
			this.SpawnSmokePart();
			this.SpawnSmokePart();
			this.SpawnSmokePart();
			this.SpawnSmokePart();
			this.SpawnSmokePart();
			if (PLWarpGuardian.Instance != null)
			{
				this.forceDir = PLWarpGuardian.Instance.Exterior.transform.forward;
			}
			PLMusic.RegisterAkGameObjForExternalSpaceListener(base.gameObject);
			PLMusic.PostEvent("play_sx_ship_warpGuardian_partexplode", base.gameObject);
		}
		if (this.Detached && PLWarpGuardian.Instance != null && Time.time - this.TimeBeginPlayExplosionEffects < 5f && Time.time - this.Time_LastExplosionEffect > 0.1f)
		{
			// The random offset of ±0.05 on the timestamp makes the next spawn come 0.05 to 0.15 s
			// later, rather than a fixed 0.1 s.
			this.Time_LastExplosionEffect = Time.time + UnityEngine.Random.Range(-0.05f, 0.05f);
			this.SpawnExplosionPart();
		}
	}

	public void ResetPartVisuals()
	{
		this.Detached = false;
		if (this.rb != null)
		{
			// The Rigidbody is destroyed with Object.Destroy, which removes it at the end of the
			// frame rather than immediately.
			UnityEngine.Object.Destroy(this.rb);
		}
		if (this.myCollider != null)
		{
			this.myCollider.enabled = false;
		}
		// Spawned effects are children of the renderer, so they must be destroyed explicitly. The
		// list is then cleared so a later detach starts empty.
		using (List<GameObject>.Enumerator enumerator = this.CreatedParticleSystems.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GameObject obj = enumerator.Current;
				UnityEngine.Object.Destroy(obj);
			}
		}
		this.CreatedParticleSystems.Clear();
		// Reparenting with the default worldPositionStays, then reapplying the saved local pose,
		// returns the part to its original placement.
		base.transform.SetParent(this.OriginalParent);
		base.transform.localPosition = this.OriginalLocalPos;
		base.transform.localRotation = this.OriginalLocalRot;
		if (this.myCollider != null)
		{
			this.myCollider.enabled = true;
		}
	}

	private void SpawnSmokePart()
	{
		if (this.myRenderer != null)
		{
			for (int i = 0; i < 10; i++)
			{
				// A start point is chosen on a sphere around the pivot. Its radius is the largest
				// bounds axis, so bounds of 4×10×6 give a radius of 10.
				Vector3 b = base.transform.position + Mathf.Max(new float[]
				{
					this.myRenderer.bounds.size.x,
					this.myRenderer.bounds.size.y,
					this.myRenderer.bounds.size.z
				}) * UnityEngine.Random.onUnitSphere;
				if (this.myCollider != null)
				{
					Vector3 normalized = (base.transform.position - b).normalized;
					Ray ray = new Ray(b, normalized);
					RaycastHit raycastHit;
					// The ray is cast back toward the pivot against the part's own collider, so a
					// hit lands on its surface. After 10 misses, nothing is spawned.
					if (this.myCollider.Raycast(ray, out raycastHit, 200f))
					{
						GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLWarpGuardian.Instance.SmokePart, raycastHit.point, UnityEngine.Random.rotation);
						gameObject.transform.SetParent(this.myRenderer.transform);
						gameObject.SetActive(true);
						// Smoke is scaled to 7 × (0.8 to 1.2), which gives a size between 5.6 and
						// 8.4.
						gameObject.transform.localScale = Vector3.one * 7f * UnityEngine.Random.Range(0.8f, 1.2f);
						this.CreatedParticleSystems.Add(gameObject);
						return;
					}
				}
			}
		}
	}

	private void SpawnExplosionPart()
	{
		if (this.myRenderer != null)
		{
			for (int i = 0; i < 10; i++)
			{
				Vector3 b = base.transform.position + Mathf.Max(new float[]
				{
					this.myRenderer.bounds.size.x,
					this.myRenderer.bounds.size.y,
					this.myRenderer.bounds.size.z
				}) * UnityEngine.Random.onUnitSphere;
				if (this.myCollider != null)
				{
					Vector3 normalized = (base.transform.position - b).normalized;
					Ray ray = new Ray(b, normalized);
					RaycastHit raycastHit;
					if (this.myCollider.Raycast(ray, out raycastHit, 200f))
					{
						GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLWarpGuardian.Instance.ExplosionPart, raycastHit.point, UnityEngine.Random.rotation);
						gameObject.transform.SetParent(this.myRenderer.transform);
						gameObject.SetActive(true);
						// Explosions are scaled to 5.5 × (0.8 to 1.2), which gives a size between
						// 4.4 and 6.6.
						gameObject.transform.localScale = Vector3.one * 5.5f * UnityEngine.Random.Range(0.8f, 1.2f);
						this.CreatedParticleSystems.Add(gameObject);
						return;
					}
				}
			}
		}
	}

	private void FixedUpdate()
	{
		if (this.Detached && this.rb != null)
		{
			// The force is scaled by fixedDeltaTime. At a 0.02 s step, the part receives 3,500 per
			// step along the guardian's forward direction at the moment of detachment.
			this.rb.AddForce(this.forceDir * 175000f * Time.fixedDeltaTime);
			float num = 100f;
			// The loop sound starts at a speed of 100 or more and stops below it. The flag keeps
			// each event from being posted again on every step.
			if (!this.isLoopingSound && this.rb.velocity.magnitude >= num)
			{
				PLMusic.PostEvent("play_sx_ship_warpGuardian_partexplode_loop", base.gameObject);
				this.isLoopingSound = true;
			}
			if (this.isLoopingSound && this.rb.velocity.magnitude < num)
			{
				PLMusic.PostEvent("stop_sx_ship_warpGuardian_partexplode_loop", base.gameObject);
				this.isLoopingSound = false;
			}
		}
	}

	private PLDamageableSpaceObject DSO;

	private Rigidbody rb;

	private Renderer myRenderer;

	private Collider myCollider;

	private Transform OriginalParent;

	private Vector3 OriginalLocalPos;

	private Quaternion OriginalLocalRot;

	private Vector3 forceDir;

	private bool Detached;

	private float TimeBeginPlayExplosionEffects;

	private float Time_LastExplosionEffect;

	private bool isLoopingSound;

	private List<GameObject> CreatedParticleSystems = new List<GameObject>();
}
