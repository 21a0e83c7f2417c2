/*
 * Spawns asteroids around a black hole and pulls both them and ships toward it. Update spawns one
 * asteroid every 0.75 s from a seeded PLRand and tracks its Rigidbody. FixedUpdate runs only while
 * PLEncounterManager.GetCPEI() is non-null. It pulls tracked asteroids inward and destroys those
 * within 200 units, then pulls and damages every ship that is not warping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLBlackHole : MonoBehaviour
{
	private float LastDamageTime = float.MinValue;

	private float LastAsteroidTime = float.MinValue;

	private List<Rigidbody> AsteroidRBs = new List<Rigidbody>();

	private PLRand rand;

	private void Start()
	{
		// The seed depends only on the galaxy seed and the current hub, so the same pair always
		// repeats the same spawn sequence.
		this.rand = new PLRand((int)PLServer.Instance.GalaxySeed * 10 + PLServer.Instance.GetCurrentHubID() * 50);
	}

	private void Update()
	{
		if (Time.time - this.LastAsteroidTime > 0.75f)
		{
			this.LastAsteroidTime = Time.time;
			float num = (float)(this.rand.NextDouble() * 2.0) - 1f;
			float num2 = (float)(this.rand.NextDouble() * 2.0) - 1f;
			float num3 = (float)(this.rand.NextDouble() * 2.0) - 1f;
			// Each component lies in [-1, 1). Normalizing and scaling by 8600 places the asteroid
			// on a sphere of that radius around world origin, and the same vector times 360 gives
			// its Euler rotation.
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.AsteroidPrefabs[this.rand.Next(PLGlobal.Instance.AsteroidPrefabs.Length)], new Vector3(num, num2, num3).normalized * 8600f, Quaternion.Euler(new Vector3(num, num2, num3) * 360f));
			Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();
			// A MeshCollider must be convex before it can sit on a non-kinematic Rigidbody.
			gameObject.GetComponent<MeshCollider>().convex = true;
			rigidbody.useGravity = false;
			rigidbody.mass = 500f;
			rigidbody.drag = 0.2f;
			rigidbody.angularDrag = 0.1f;
			this.AsteroidRBs.Add(rigidbody);
		}
	}

	private void FixedUpdate()
	{
		if (PLEncounterManager.Instance.GetCPEI() != null)
		{
			// Removal waits for a second pass so the list is not changed while it is being
			// indexed.
			List<Rigidbody> list = new List<Rigidbody>();
			for (int i = 0; i < this.AsteroidRBs.Count; i++)
			{
				if (this.AsteroidRBs[i] != null)
				{
					Vector3 normalized = (base.transform.position - this.AsteroidRBs[i].transform.position).normalized;
					this.AsteroidRBs[i].AddForce(normalized * 29550f);
					if ((base.transform.position - this.AsteroidRBs[i].transform.position).magnitude < 200f)
					{
						list.Add(this.AsteroidRBs[i]);
					}
				}
			}
			foreach (Rigidbody current in list)
			{
				this.AsteroidRBs.Remove(current);
				UnityEngine.Object.Destroy(current.gameObject);
			}
			// Sampled once before the loop, so every ship in range during this step takes damage,
			// and the 1 s cooldown then restarts.
			bool flag = Time.time - this.LastDamageTime > 1f;
			foreach (PLShipInfoBase current2 in PLEncounterManager.Instance.AllShips.Values)
			{
				if (current2 != null && !current2.InWarp && current2.ExteriorRigidbody != null)
				{
					Vector3 normalized = (base.transform.position - current2.Exterior.transform.position).normalized;
					// The pull grows with time since warp: 300 × TimeSinceWarp clamped to
					// 1000..30000. For example, 10 s gives 3000, and 100 s or more gives 30000.
					current2.ExteriorRigidbody.AddForce(normalized * Mathf.Clamp(300f * current2.MyShipControl.TimeSinceWarp, 1000f, 30000f));
					float num2 = (base.transform.position - current2.Exterior.transform.position).magnitude;
					float num3 = 9000f;
					if (num2 < num3 && flag)
					{
						this.LastDamageTime = Time.time;
						// Damage falls off with distance. At 4500 of 9000 units, 0.5^1.65 × 260 ≈
						// 83. Results of 20 or less, which occur beyond roughly 7100 units, are
						// not applied.
						float num4 = Mathf.Pow((num3 - num2) / num3, 1.65f) * 260f;
						if (num4 > 20f)
						{
							current2.TakeDamage(num4, true, EDamageType.E_BEAM, 0f, -1, null, -1);
						}
						// Within 350 units, an extra 1600 is applied on top of the falloff damage.
						if (num2 < 350f)
						{
							current2.TakeDamage(1600f, true, EDamageType.E_BEAM, 0f, -1, null, -1);
						}
					}
				}
			}
		}
	}
}
