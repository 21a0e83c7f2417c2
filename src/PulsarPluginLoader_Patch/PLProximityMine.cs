/*
 * Networked space mine that blows up when the player ship comes within range, pushing and damaging
 * the ships around it. The exploded flag is read from the encounter's persistent state at
 * initialisation and written back every frame, so a spent mine stays spent. SendLateMessage tells
 * other clients to explode a mine that has already gone off. The master client detects the trigger
 * and broadcasts an explode RPC keyed by the mine's encounter net ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLProximityMine : PLSpecialEncounterNetObject
{
	public override void OnPersistantDataInit()
	{
		base.OnPersistantDataInit();
		// The persistent state must hold a boxed bool; otherwise this cast throws.
		this.Exploded = (bool)this.m_MySpecialEncounterNetObjectPersistantData.PersistantState;
	}

	public override void Start()
	{
		base.Start();
		// The mine's distance from the world origin shifts the phase of its idle pulse, so mines
		// at different distances blink out of step.
		this.DistFromOrigin = base.transform.position.magnitude;
		Renderer renderer = base.GetComponent<Renderer>();
		if (renderer != null)
		{
			// The third material slot is used as the emissive one, so the renderer needs at least
			// three materials.
			this.EmissiveMaterial = renderer.materials[2];
		}
		PLMusic.PostEvent("play_space_mine_idle", base.gameObject);
	}

	public override void SendLateMessage()
	{
		if (this.Exploded)
		{
			PLServer.Instance.photonView.RPC("ProximityMineLateExplode", PhotonTargets.Others, new object[]
			{
				this.EncounterNetID
			});
		}
	}

	public void Explode()
	{
		GameObject explosion = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.ProximityMineExplosionPrefab, base.transform.position, base.transform.rotation);
		explosion.transform.localScale = new Vector3(1f, 1f, 1f);
		// The ship collection is copied into a list before the loop, and the loop iterates over
		// that copy.
		List<PLShipInfoBase> ships = new List<PLShipInfoBase>(PLEncounterManager.Instance.AllShips.Values);
		foreach (PLShipInfoBase plshipInfoBase in ships)
		{
			if (plshipInfoBase == null || plshipInfoBase.Exterior == null)
			{
				continue;
			}
			Rigidbody body = plshipInfoBase.Exterior.GetComponent<Rigidbody>();
			if (body == null)
			{
				continue;
			}
			// Force is applied on every client to each ship within 300 units of the blast,
			// whatever the damage falloff below works out to.
			body.AddExplosionForce(1200f, base.transform.position, 300f);
			// Distance is multiplied by 5 before the falloff over 300, so damage reaches only 60
			// units. For example, a ship at 30 units gets a scaled distance of 150 and a falloff
			// of 0.5, so it takes 1200 × 0.25 = 300 damage.
			float scaledDist = (plshipInfoBase.ExteriorTransformCached.position - base.transform.position).magnitude * 5f;
			float falloff = 1f - Mathf.Clamp01(scaledDist / 300f);
			if (PhotonNetwork.isMasterClient)
			{
				// Only the master client applies the damage. Falloff is squared, so damage drops
				// quickly with distance.
				plshipInfoBase.TakeDamage(1200f * falloff * falloff, false, EDamageType.E_PHYSICAL, UnityEngine.Random.Range(0f, 1f), -1, null, -1);
			}
		}
		this.Exploded = true;
		PLMusic.PostEvent("stop_space_mine_idle", base.gameObject);
		PLMusic.PostEvent("play_space_mine_explosion", base.gameObject);
	}

	private void Update()
	{
		// The renderer and collider are switched off while the mine has exploded. This also
		// applies when the exploded flag was restored from persistent data.
		base.GetComponent<Renderer>().enabled = !this.Exploded;
		base.GetComponent<Collider>().enabled = !this.Exploded;
		this.m_MySpecialEncounterNetObjectPersistantData.PersistantState = this.Exploded;
		PLShipInfoBase playerShip = PLEncounterManager.Instance.PlayerShip;
		if (playerShip == null)
		{
			return;
		}
		float dist = (playerShip.ExteriorTransformCached.position - base.transform.position).magnitude;
		if (!this.Exploded && this.EmissiveMaterial != null)
		{
			this.EmissiveMaterial.EnableKeyword("_EMISSION");
			if (dist < this.Range * 2f)
			{
				// Within twice the range, the red emission value is Time.time*360 mod 80. This is
				// a sawtooth from 0 to 80 that repeats about every 0.22 seconds.
				this.EmissiveMaterial.SetColor("_EmissionColor", new Color(Time.time * 360f % 80f, 0f, 0f));
			}
			else
			{
				// Outside that distance, the red value pulses slowly between 0 and 2.
				float pulse = Mathf.Abs(Mathf.Sin(Time.time + this.DistFromOrigin * 0.02f) * 2f);
				this.EmissiveMaterial.SetColor("_EmissionColor", new Color(pulse, 0f, 0f));
			}
		}
		// Only the master client triggers the explosion. The same check also runs on other
		// clients, but there it does nothing.
		if (dist < this.Range && !this.Exploded && PhotonNetwork.isMasterClient)
		{
			PLServer.Instance.photonView.RPC("ProximityMineExplode", PhotonTargets.All, new object[]
			{
				this.EncounterNetID
			});
		}
	}

	public bool Exploded;

	public float Range = 25f;

	private float DistFromOrigin;

	private Material EmissiveMaterial;

	private Renderer MyRenderer;
}
