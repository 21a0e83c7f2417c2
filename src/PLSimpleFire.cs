/*
 * Simulates a fire that slowly grows and drives its light and particle effects from one intensity
 * value. On the master client it damages nearby pawns about once a second through an RPC. Each
 * instance adds itself to a shared static list on Start and removes itself on destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLSimpleFire : MonoBehaviour
{
	private void Start()
	{
		// Intensity starts at 10, but the first Update clamps it to 4.
		this.Intensity = 10f;
		PLSimpleFire.AllSimpleFires.Add(this);
		this.ambSFX = base.GetComponent<PLAmbientSFXControl>();
		if (this.ambSFX != null)
		{
			this.ambSFX.IsOnShip = false;
			this.ambSFX.SFXEnabled = true;
		}
	}

	private void OnDestroy()
	{
		PLSimpleFire.AllSimpleFires.Remove(this);
	}

	private void Update()
	{
		if (this.MyLight != null)
		{
			this.MyLight.intensity = this.Intensity * 2f;
		}
		if (this.FloorPS != null)
		{
			this.FloorPS.emissionRate = Mathf.Clamp(8f * this.Intensity, 0f, 20f);
		}
		// Intensity rises by 0.1 per second. A fire that can be put out may fall to 0 and is
		// destroyed at 0.01 or below; any other fire never drops under 0.5.
		this.Intensity += Time.deltaTime * 0.1f;
		if (this.CanBePutOut)
		{
			this.Intensity = Mathf.Clamp(this.Intensity, 0f, 4f);
		}
		else
		{
			this.Intensity = Mathf.Clamp(this.Intensity, 0.5f, 4f);
		}
		if (this.CanBePutOut && this.Intensity <= 0.01f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.FirePS != null)
		{
			this.FirePS.startLifetime = 0.7f + 0.1f * this.Intensity;
			this.FirePS.startSpeed = 1f + 0.5f * this.Intensity;
			this.FirePS.emissionRate = 5f * this.Intensity;
		}
		if (PhotonNetwork.isMasterClient && Time.time - this.LastDoneDamageTime > 1f && PLNetworkManager.Instance.CurrentGame != null)
		{
			this.LastDoneDamageTime = Time.time;
			foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
			{
				// A squared distance under 3 means a pawn within about 1.73 units.
				if (plpawn != null && plpawn.ShouldTakeDamage() && (plpawn.transform.position - base.transform.position).sqrMagnitude < 3f)
				{
					plpawn.photonView.RPC("TakeFireDamage", PhotonTargets.All, new object[]{10f});
				}
			}
		}
	}


	public float Intensity;
	public ParticleSystem FirePS;
	public ParticleSystem FloorPS;
	public Light MyLight;
	public bool CanBePutOut;
	private PLAmbientSFXControl ambSFX;

	public static List<PLSimpleFire> AllSimpleFires = new List<PLSimpleFire>();

	/// <summary>
	/// Starting at the lowest float lets the first damage check pass at once.
	/// </summary>
	private float LastDoneDamageTime = -3.4028235E+38f;
}
