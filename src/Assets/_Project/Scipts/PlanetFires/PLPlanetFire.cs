/*
 * Drives one burning spot on a planet: its intensity grows each frame up to 7 and sets particle
 * emission and light strength. On the master client it also rolls to spread through its manager.
 * Once a second it sends a 15-point TakeFireDamage RPC to each pawn standing close by in the same
 * teleport location. InitFire must be called to attach the manager and to register the fire in the
 * static All list, which caps spreading; OnDestroy removes the fire from that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLPlanetFire : PLMonoBehaviour
{
	public float Intensity;

	public ParticleSystem FirePS;

	public ParticleSystem FloorPS;

	public ParticleSystem EmbersPS;

	public ParticleSystem SmokePS;

	public PLTeleportationLocationInstance MyTLI;

	public int FireID = -1;

	public bool HasSpread;

	public static List<PLPlanetFire> All = new List<PLPlanetFire>();

	private IPlanetFireManager Manager;

	/// <summary>
	/// Equals float.MinValue, so the first once-per-second damage check passes at once.
	/// </summary>
	private float LastDoneDamageTime = -3.4028235E+38f;

	private bool FlamesActive = true;

	public Light MyLight;

	public bool GetFlamesActive()
	{
		return this.FlamesActive;
	}

	public void SetFlamesActive(bool inFlamesActive)
	{
		this.FlamesActive = inFlamesActive;
	}

	protected override void Start()
	{
		base.Start();
		// Pawns take damage only when their MyCurrentTLI matches this component of the current
		// game.
		this.MyTLI = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();
	}

	protected override void Update()
	{
		if (this.FlamesActive)
		{
			if (PhotonNetwork.isMasterClient)
			{
				float num = this.Intensity;
				// The chance per frame is 0.005 × Intensity, so at the maximum of 7 it is 3.5% per
				// frame. There is no spread once HasSpread is set or once 12 fires exist.
				if (UnityEngine.Random.value < 0.005f * num && !this.HasSpread && PLPlanetFire.All.Count < 12)
				{
					this.Spread();
				}
			}
			// Growth of 0.2 per second takes a fire from 0 to the cap of 7 in 35 seconds.
			this.Intensity += Time.deltaTime * 0.2f;
			this.Intensity = Mathf.Clamp(this.Intensity, 0f, 7f);
			if (PhotonNetwork.isMasterClient && Time.time - this.LastDoneDamageTime > 1f && PLNetworkManager.Instance.CurrentGame != null)
			{
				this.LastDoneDamageTime = Time.time;
				foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
				{
					// A sqrMagnitude below 3 means a radius of about 1.73 units. PhotonTargets.All
					// sends the RPC to every client.
					if (plpawn != null && plpawn.ShouldTakeDamage() && plpawn.MyCurrentTLI == this.MyTLI && (plpawn.transform.position - base.transform.position).sqrMagnitude < 3f)
					{
						plpawn.photonView.RPC("TakeFireDamage", PhotonTargets.All, new object[]
						{
							15f
						});
					}
				}
			}
			// Because growth runs first, this fires only if outside code set Intensity low enough
			// that the clamp returns 0.
			if (this.Intensity <= 0f && PhotonNetwork.isMasterClient)
			{
				this.Manager.OnDestroyed(this);
			}
		}
		else
		{
			// Inactive flames zero the intensity every frame, which drives all emission and the
			// light to zero below.
			this.Intensity = 0f;
		}
		if (this.FirePS != null)
		{
			// At Intensity 4: fire lifetime 1.1, speed 3 and emission 20; floor emission of 32
			// clamps to 20; embers get lifetime 2.9 and emission 12; the light gets 8.
			this.FirePS.startLifetime = 0.7f + 0.1f * this.Intensity;
			this.FirePS.startSpeed = 1f + 0.5f * this.Intensity;
			this.FirePS.emissionRate = 5f * this.Intensity;
		}
		if (this.FloorPS != null)
		{
			this.FloorPS.emissionRate = Mathf.Clamp(8f * this.Intensity, 0f, 20f);
		}
		if (this.EmbersPS != null)
		{
			this.EmbersPS.startLifetime = 2.5f + 0.1f * this.Intensity;
			this.EmbersPS.emissionRate = Mathf.Clamp(3f * this.Intensity, 0f, 20f);
		}
		if (this.MyLight != null)
		{
			this.MyLight.intensity = this.Intensity * 2f;
		}
	}

	public IEnumerator DestroyInTime(float inSec)
	{
		yield return new WaitForSeconds(inSec);
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	private void OnDestroy()
	{
		// Keeps All in step with live fires so that the spread cap counts only fires that still
		// exist.
		PLPlanetFire.All.Remove(this);
		if (PLNetworkManager.Instance != null && !PLNetworkManager.Instance.IsShuttingDown)
		{
			PLMusic.PostEvent("stop_ship_generic_internal_fire_burning", base.gameObject);
		}
	}

	public void InitFire(int inFireID, IPlanetFireManager manager)
	{
		this.FireID = inFireID;
		this.Manager = manager;
		PLPlanetFire.All.Add(this);
	}

	private void Spread()
	{
		if (this.Manager != null)
		{
			this.Manager.CreateFireAtOffset(this);
		}
	}
}
