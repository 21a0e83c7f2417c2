/*
 * Drives a ship reactor's light, particles, ambient sound and radiation from the owning ship's
 * reactor stats. Start adds an ambient sound component, choosing its event by ship type, and
 * either reuses a radiation point already on the object or adds one with range 25. Each Update
 * smooths a usage value toward the ship's reactor usage, or toward zero when there is no reactor
 * or during the first five seconds after a core ejection in meltdown. The light position and
 * intensity, the particle rates, colors and sizes, and the radiation scale are all derived from
 * that value. Start must run before Update, because Update uses the radiation point without a null
 * check.
 */
using System;
using UnityEngine;

public class PLReactorInstance : MonoBehaviour
{
	private void Start()
	{
		this.AmbientSFX = base.gameObject.AddComponent<PLAmbientSFXControl>();

		// With no ship info, the generic engineering event is used, which is the same one the
		// default case picks.
		if (this.MyShipInfo != null)

		{
			switch (this.MyShipInfo.ShipTypeID)
			{
			case EShipType.E_STARGAZER:
				this.AmbientSFX.Event = "ship_stargazer_interior_ambience_reactor";
				break;

			default:
				this.AmbientSFX.Event = "ship_generic_internal_ambience_engineering_reactor";
				break;
			}
		}

		else

		{
			this.AmbientSFX.Event = "ship_generic_internal_ambience_engineering_reactor";
		}

		// An existing radiation point keeps its own range, and only a newly added one gets 25,
		// because the return skips that step.
		if (base.gameObject.GetComponent<PLRadiationPoint>() != null)
		{
			this.RadPoint = base.gameObject.GetComponent<PLRadiationPoint>();
			return;
		}
		PLRadiationPoint plradiationPoint = base.gameObject.AddComponent<PLRadiationPoint>();
		this.RadPoint = plradiationPoint;
		this.RadPoint.RaditationRange = 25f;
	}

	private void Update()
	{
		// The target is redrawn in [-2, 2] every frame, but the lerp runs at half of deltaTime, so
		// the offset drifts slowly. Its later 0.05 factor limits the wobble in usage to about
		// ±0.1.
		this.SmoothRandomOffset = Mathf.Lerp(this.SmoothRandomOffset, UnityEngine.Random.Range(-2f, 2f), Time.deltaTime * 0.5f);
		// This is the temperature fraction, clamped to 0..1. It stays 0 with no ship or a zero
		// maximum, which avoids a division by zero, and it only feeds the red of the center
		// particles.
		float num = 0f;
		if (this.MyShipInfo != null && this.MyShipInfo.MyStats.ReactorTempMax != 0f)
		{
			num = Mathf.Clamp01(this.MyShipInfo.MyStats.ReactorTempCurrent / this.MyShipInfo.MyStats.ReactorTempMax);
		}
		this.RadPoint.SetIsOnShip(true);
		// The scale is reset every frame, so only the normal-reactor branch below raises it, and
		// the meltdown and no-reactor branches leave it at 0.
		this.RadPoint.RadScale = 0f;
		if (this.MyShipInfo != null && PLServer.Instance != null)
		{
			if (this.MyLight != null)
			{
				PLReactor myReactor = this.MyShipInfo.MyReactor;
				// The meltdown look lasts for 5000 ms of estimated server time after the last core
				// ejection.
				if (this.MyShipInfo.IsReactorInMeltdown() && PLGlobal.WithinTimeLimit(PLServer.Instance.GetEstimatedServerMs(), this.MyShipInfo.ReactorLastCoreEjectServerTime, 5000))
				{
					// The light slides from start to end over 3 seconds: for example, 1500 ms
					// elapsed gives 1.5 / 3 = 0.5, which is halfway. A jitter of 0.01 per point of
					// core instability is added on top.
					this.MyLight.transform.localPosition = Vector3.Lerp(this.LightMeltdownStart, this.LightMeltdownEnd, Mathf.Clamp01((float)(PLServer.Instance.GetEstimatedServerMs() - this.MyShipInfo.ReactorLastCoreEjectServerTime) * 0.001f / 3f)) + UnityEngine.Random.onUnitSphere * 0.01f * (float)this.MyShipInfo.CoreInstability;
					this.SmoothTotalUsagePercent = Mathf.Lerp(this.SmoothTotalUsagePercent, 0f, Time.deltaTime * 0.5f);
				}
				else if (myReactor != null)
				{
					this.MyLight.transform.localPosition = this.LightMeltdownStart + UnityEngine.Random.onUnitSphere * 0.01f * (float)this.MyShipInfo.CoreInstability;
					// Only the heat above the maximum counts, scaled by 0.001 and capped at 0.075.
					// For example, 1050 against a maximum of 1000 gives 0.05, and 75 or more over
					// gives 0.075.
					this.RadPoint.RadScale = Mathf.Clamp(Mathf.Clamp(this.MyShipInfo.MyStats.ReactorTempCurrent - this.MyShipInfo.MyStats.ReactorTempMax, 0f, 3.40282347E+38f) * 0.001f, 0f, 0.075f);
					if (myReactor.SubType == 13) {
						// The seed is whole server minutes plus the reactor's NetID, so it only
						// changes once a minute for a given reactor.
						PLRand plrand = new PLRand(PhotonNetwork.networkingPeer.ServerTimeInMilliSeconds / 1000 / 60 + myReactor.NetID);
						// A draw under 0.1 counts as a leak and adds 0.1 to the radiation scale.
						// Any other draw adds 0.02 and re-arms the notification.
						if (plrand.NextFloat() < 0.1f) {


							// The flag lets the notification fire once per leak stretch, until a
							// non-leak draw re-arms it.
							if (this.CanSendReactorLeakMsg) {
								if (this.MyShipInfo.GetIsPlayerShip() && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0) {
									PLServer.Instance.AddNotificationLocalize("Radiation leak detected in reactor!", PLNetworkManager.Instance.LocalPlayer.GetPlayerID(), PLServer.Instance.GetEstimatedServerMs() + 60000, true);
								}
								this.CanSendReactorLeakMsg = false;
							}
							this.RadPoint.RadScale += 0.1f;
						} else {
							this.RadPoint.RadScale += 0.02f;
							this.CanSendReactorLeakMsg = true;
						}
					}
					// The value follows the ship's usage quickly, at four times deltaTime, and the
					// jitter can push it slightly outside 0..1.
					this.SmoothTotalUsagePercent = Mathf.Lerp(this.SmoothTotalUsagePercent, this.MyShipInfo.MyStats.ReactorTotalUsagePercent, Time.deltaTime * 4f) + this.SmoothRandomOffset * 0.05f;
				}

				else
				{
					// With no reactor, the light drifts toward its meltdown end position and the
					// usage decays toward zero.
					this.MyLight.transform.localPosition = Vector3.Lerp(this.MyLight.transform.localPosition, this.LightMeltdownEnd, Time.deltaTime);
					this.SmoothTotalUsagePercent = Mathf.Lerp(this.SmoothTotalUsagePercent, 0f, Time.deltaTime * 4f) + this.SmoothRandomOffset * 0.05f;
				}
				// The intensity is the clamped usage to the power 1.2, times 8. For example, usage
				// 0.5 gives about 0.435 × 8 ≈ 3.5.
				this.MyLight.intensity = Mathf.Pow(Mathf.Clamp01(this.SmoothTotalUsagePercent), 1.2f) * 8f;
			}
			if (this.WhiteParticles != null)
			{
				// Green and blue fall as instability rises, so an instability of 1 or more gives
				// pure red.
				float num2 = 1f - Mathf.Clamp01((float)this.MyShipInfo.CoreInstability);
				this.WhiteParticles.startColor = new Color(1f, num2, num2);
				this.WhiteParticles.emissionRate = Mathf.Clamp01(this.SmoothTotalUsagePercent) * 150f;
			}
			if (this.FlareParticles != null)
			{
				// Flares only grow once usage passes 0.2, above a base rate of 5. For example,
				// usage 0.7 gives a rate of 9, an alpha of 0.1 and a size of 7.
				this.FlareParticles.emissionRate = 5f + Mathf.Clamp01(this.SmoothTotalUsagePercent - 0.2f) * 8f;
				this.FlareParticles.startColor = new Color(1f, 1f, 1f, Mathf.Clamp01(this.SmoothTotalUsagePercent - 0.2f) * 0.2f);
				this.FlareParticles.startSize = Mathf.Clamp01(this.SmoothTotalUsagePercent - 0.2f) * 14f;
			}
			if (this.FlareAltParticles != null)
			{
				this.FlareAltParticles.emissionRate = 5f + Mathf.Clamp01(this.SmoothTotalUsagePercent - 0.2f) * 4f;
				this.FlareAltParticles.startColor = new Color(1f, 1f, 1f, Mathf.Clamp01(this.SmoothTotalUsagePercent - 0.2f) * 0.35f);
				this.FlareAltParticles.startSize = Mathf.Clamp01(this.SmoothTotalUsagePercent - 0.2f) * 18f;
			}
			if (this.VerticalFlareParticles != null)
			{
				// Vertical flares start growing only above 0.5 usage.
				this.VerticalFlareParticles.emissionRate = 5f + Mathf.Clamp01(this.SmoothTotalUsagePercent - 0.5f) * 12f;
				this.VerticalFlareParticles.startColor = new Color(1f, 1f, 1f, Mathf.Clamp01(this.SmoothTotalUsagePercent - 0.5f) * 0.3f);
				this.VerticalFlareParticles.startSize = Mathf.Clamp01(this.SmoothTotalUsagePercent - 0.5f) * 12f;
			}
			
				
			if (this.CenterParticles != null)
			{
				// The red channel is the squared temperature fraction, and this is the only place
				// that value is used. The usage here is not clamped.
				this.CenterParticles.startColor = new Color(Mathf.Pow(num, 2f), 0f, 0f, this.SmoothTotalUsagePercent + 0.2f);
				this.CenterParticles.emissionRate = 50f + Mathf.Clamp01(this.SmoothTotalUsagePercent - 0.2f) * 150f;
				this.CenterParticles.startSize = 0.15f + this.SmoothTotalUsagePercent * 0.2f; 
			}
		}
	}

	/// <summary>
	/// When this is null, the ambient event stays generic and Update skips every visual.
	/// </summary>
	public PLShipInfo MyShipInfo;

	public Light MyLight;

	public float RadiusForFireExtinguisherEffect = 1f;

	public ParticleSystem CenterParticles;

	public ParticleSystem WhiteParticles;

	public ParticleSystem FlareParticles;

	public ParticleSystem FlareAltParticles;

	public ParticleSystem VerticalFlareParticles;

	private float SmoothTotalUsagePercent;

	private float SmoothRandomOffset;

	/// <summary>
	/// This is the light's resting local position. LightMeltdownEnd is where the light sinks to
	/// during meltdown or when the reactor is absent.
	/// </summary>
	public Vector3 LightMeltdownStart;

	public Vector3 LightMeltdownEnd;

	private bool CanSendReactorLeakMsg = true;

	private PLAmbientSFXControl AmbientSFX;

    private PLRadiationPoint RadPoint;

}
