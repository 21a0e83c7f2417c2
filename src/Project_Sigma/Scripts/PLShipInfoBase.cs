/*
 * Drives a ship's thruster visuals, its warp transitions, the supershield timing window, captain
 * RPCs and network sync of ship state. UpdateThrusters fills its thruster caches from the
 * configured GameObjects when they are empty. Each call then scales particle emission, light
 * intensity and material emission by throttle, current thrust output and engineering health;
 * reverse thrusters use negated throttle. SetInWarp updates InWarp before calling BeginWarp or
 * EndWarp. OnPhotonSerializeView sends one of three field groups per call, led by a mode byte. On
 * receipt, a value the local client edited within the last couple of seconds is read and
 * discarded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PLShipInfoBase : PLSpaceTarget {
    private void UpdateThrusters()
	{
		PLShipControl myShipControl = this.MyShipControl;
		if (myShipControl != null)
		{
			_ = myShipControl.Throttle;
		}
		// Decides whether any thruster effect is shown. If the local pawn is aboard this ship,
		// effects show only while the camera is in "Pilot" mode. For any other ship, they show
		// whenever a local pawn exists.
		bool flag = false;
		if (PLNetworkManager.Instance.MyLocalPawn != null && this == PLNetworkManager.Instance.MyLocalPawn.CurrentShip)
		{
			flag = (PLCameraSystem.Instance.GetModeString() == "Pilot");
		}
		else
		{
			flag = (PLNetworkManager.Instance.MyLocalPawn != null);
		}
		// The cache is filled only while it is empty. If no entry in ReverseThrusters is non-null,
		// the list stays empty and the scan runs again on the next call.
		if (this.AllReverseThrusterInfos.Count == 0)
		{
			foreach (GameObject gameObject in this.ReverseThrusters)
			{
				if (gameObject != null)
				{
					ThrusterInfo thrusterInfo = new ThrusterInfo();
					thrusterInfo.PS = gameObject.GetComponent<ParticleSystem>();
					thrusterInfo.Light = gameObject.GetComponent<Light>();
					// OrigColor takes the particle gradient only when color-over-lifetime is
					// enabled and in gradient mode. Otherwise it falls back to the light's color;
					// with neither present it keeps its default.
					if (thrusterInfo.PS != null && thrusterInfo.PS.colorOverLifetime.enabled && thrusterInfo.PS.colorOverLifetime.color.mode == ParticleSystemGradientMode.Gradient)
					{
						thrusterInfo.OrigColor = thrusterInfo.PS.colorOverLifetime.color;
					}
					else if (thrusterInfo.Light != null)
					{
						thrusterInfo.OrigColor = thrusterInfo.Light.color;
					}
					this.AllReverseThrusterInfos.Add(thrusterInfo);
				}
			}
		}
		// Same lazy fill as the reverse list, for forward thrusters.
		if (this.AllThrusterInfos.Count == 0)
		{
			foreach (GameObject gameObject2 in this.Thrusters)
			{
				if (gameObject2 != null)
				{
					ThrusterInfo thrusterInfo2 = new ThrusterInfo();
					thrusterInfo2.PS = gameObject2.GetComponent<ParticleSystem>();
					thrusterInfo2.Light = gameObject2.GetComponent<Light>();
					if (thrusterInfo2.PS != null && thrusterInfo2.PS.colorOverLifetime.enabled && thrusterInfo2.PS.colorOverLifetime.color.mode == ParticleSystemGradientMode.Gradient)
					{
						thrusterInfo2.OrigColor = thrusterInfo2.PS.colorOverLifetime.color;
					}
					else if (thrusterInfo2.Light != null)
					{
						thrusterInfo2.OrigColor = thrusterInfo2.Light.color;
					}
					this.AllThrusterInfos.Add(thrusterInfo2);
				}
			}
		}
		using (List<global::ThrusterMatInfo>.Enumerator enumerator2 = this.ReverseThrusterRendererMaterials.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				global::ThrusterMatInfo thrusterMatInfo = enumerator2.Current;
				// Negated throttle means only throttle below zero lights reverse materials.
				// Example: thrust 1, throttle -1, health 1 gives 0.25. The color then lerps a
				// quarter of the way toward 2x white and is scaled by Clamp01(0.75) * 12 = 9.
				float num = Mathf.Clamp01(0.25f * this.MyStats.ThrustOutputCurrent * -this.MyShipControl.Throttle * EngineeringSystem.GetHealthRatio());
				Color color = Color.Lerp(thrusterMatInfo.OrigColor, Color.white * 2f, Mathf.Clamp01(num)) * Mathf.Clamp01(num * 3f) * 12f;
				thrusterMatInfo.Mat.color = color;
				thrusterMatInfo.Mat.SetColor("_EmissionColor", color);
			}
		}
		foreach (ThrusterInfo thrusterInfo3 in this.AllReverseThrusterInfos)
		{
			// The clamped value is scaled by ThrustBrightnessMultiplier and, while boosting, by 5,
			// with no second clamp. Example: 0.25 * 1 * 5 = 1.25, so the unclamped lerps below can
			// push colors past 2x white.
			float num2 = Mathf.Clamp01(0.25f * this.MyStats.ThrustOutputCurrent * -this.MyShipControl.Throttle * EngineeringSystem.GetHealthRatio()) * this.ThrustBrightnessMultiplier;
			if (this.MyShipControl.IsBoosting)
			{
				num2 *= 5f;
			}
			// Works on a local copy of the stored MinMaxGradient, so OrigColor itself is not
			// rewritten by the lerps.
			ParticleSystem.MinMaxGradient origColor = thrusterInfo3.OrigColor;
			if (origColor.mode == ParticleSystemGradientMode.Gradient)
			{
				GradientColorKey[] colorKeys = origColor.gradient.colorKeys;
				int i = 0;
				while (i < colorKeys.Length)
				{
					colorKeys[i].color = Color.LerpUnclamped(colorKeys[i].color, Color.white * 2f, num2);
					i++;
				}
			}
			else
			{
				origColor.color = Color.LerpUnclamped(origColor.color, Color.white * 2f, num2);
			}
			// Effects run only outside warp and when the visibility test above passed. Otherwise
			// light intensity and emission are forced to zero.
			if (!this.InWarp && flag)
			{
				if (thrusterInfo3.Light != null)
				{
					if (origColor.mode == ParticleSystemGradientMode.Gradient)
					{
						// A light has a single color, so in gradient mode it takes the gradient's
						// value at time 0.
						thrusterInfo3.Light.color = origColor.gradient.Evaluate(0f);
					}
					else
					{
						thrusterInfo3.Light.color = origColor.color;
					}
					// Light intensity is linear in brightness. Example: 1.25 gives 55.
					thrusterInfo3.Light.intensity = num2 * 44f;
				}
				if (thrusterInfo3.PS != null)
				{
					ParticleSystem.ColorOverLifetimeModule colorOverLifetime = thrusterInfo3.PS.colorOverLifetime;
					ParticleSystem.EmissionModule emission = thrusterInfo3.PS.emission;
					ParticleSystem.MainModule main = thrusterInfo3.PS.main;
					if (colorOverLifetime.enabled)
					{
						colorOverLifetime.color = origColor;
					}
					else
					{
						main.startColor = origColor;
					}
					// At zero brightness emission stops entirely. Any positive value gets at least
					// 100 particles per second. Example: 0.25 gives 100 + 100 = 200.
					if (num2 == 0f)
					{
						emission.rateOverTime = 0f;
						continue;
					}
					emission.rateOverTime = 100f + num2 * 400f;
					continue;
				}
			}
			else
			{
				if (thrusterInfo3.Light != null)
				{
					thrusterInfo3.Light.intensity = 0f;
				}
				if (thrusterInfo3.PS != null)
				{
					thrusterInfo3.PS.emissionRate = 0f;
				}
			}
		}
		using (List<global::ThrusterMatInfo>.Enumerator enumerator2 = this.ThrusterRendererMaterials.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				global::ThrusterMatInfo thrusterMatInfo2 = enumerator2.Current;
				// Forward materials use positive throttle and a steeper curve: lerp amount num3*2,
				// brightness Clamp01(num3*4). Example: thrust 1, throttle 1, health 1 gives num3
				// 0.25, a half lerp toward 2x white, then a full 12x scale.
				float num3 = Mathf.Clamp01(0.25f * this.MyStats.ThrustOutputCurrent * this.MyShipControl.Throttle * EngineeringSystem.GetHealthRatio());
				Color color2 = Color.Lerp(thrusterMatInfo2.OrigColor, Color.white * 2f, Mathf.Clamp01(num3 * 2f)) * Mathf.Clamp01(num3 * 4f) * 12f;
				thrusterMatInfo2.Mat.color = color2;
				thrusterMatInfo2.Mat.SetColor("_EmissionColor", color2);
			}
		}
		foreach (ThrusterInfo thrusterInfo4 in this.AllThrusterInfos)
		{
			// Same brightness formula as the reverse loop, with positive throttle. Light, color
			// and emission are handled exactly as above.
			float num4 = Mathf.Clamp01(0.25f * this.MyStats.ThrustOutputCurrent * this.MyShipControl.Throttle * EngineeringSystem.GetHealthRatio()) * this.ThrustBrightnessMultiplier;
			if (this.MyShipControl.IsBoosting)
			{
				num4 *= 5f;
			}
			ParticleSystem.MinMaxGradient origColor2 = thrusterInfo4.OrigColor;
			if (origColor2.mode == ParticleSystemGradientMode.Gradient)
			{
				int j = 0;
				while (j < origColor2.gradient.colorKeys.Length)
				{
					origColor2.gradient.colorKeys[j].color = Color.LerpUnclamped(origColor2.gradient.colorKeys[j].color, Color.white * 2f, num4);
					j++;
				}
			}
			else
			{
				origColor2.color = Color.LerpUnclamped(origColor2.color, Color.white * 2f, num4);
			}
			if (!this.InWarp && flag)
			{
				if (thrusterInfo4.Light != null)
				{
					if (origColor2.mode == ParticleSystemGradientMode.Gradient)
					{
						thrusterInfo4.Light.color = origColor2.gradient.Evaluate(0f);
					}
					else
					{
						thrusterInfo4.Light.color = origColor2.color;
					}
					thrusterInfo4.Light.intensity = num4 * 44f;
				}
				if (thrusterInfo4.PS != null)
				{
					ParticleSystem.ColorOverLifetimeModule colorOverLifetime2 = thrusterInfo4.PS.colorOverLifetime;
					ParticleSystem.EmissionModule emission2 = thrusterInfo4.PS.emission;
					ParticleSystem.MainModule main2 = thrusterInfo4.PS.main;
					if (colorOverLifetime2.enabled)
					{
						colorOverLifetime2.color = origColor2;
					}
					else
					{
						main2.startColor = origColor2;
					}
					if (num4 == 0f)
					{
						emission2.rateOverTime = 0f;
						continue;
					}
					emission2.rateOverTime = 100f + num4 * 400f;
					continue;
				}
			}
			else
			{
				if (thrusterInfo4.Light != null)
				{
					thrusterInfo4.Light.intensity = 0f;
				}
				if (thrusterInfo4.PS != null)
				{
					thrusterInfo4.PS.emissionRate = 0f;
				}
			}
		}
		// The light cache is rebuilt when missing or when AmbientThrusters changed length, keeping
		// indices aligned between the two arrays.
		if (this.AmbientThrusters_Lights == null || this.AmbientThrusters.Length != this.AmbientThrusters_Lights.Length)
		{
			this.AmbientThrusters_Lights = new Light[this.AmbientThrusters.Length];
			for (int k = 0; k < this.AmbientThrusters.Length; k++)
			{
				this.AmbientThrusters_Lights[k] = this.AmbientThrusters[k].GetComponent<Light>();
			}
		}
		Light[] ambientThrusters_Lights = this.AmbientThrusters_Lights;
		for (int l = 0; l < ambientThrusters_Lights.Length; l++)
		{
			Light light = ambientThrusters_Lights[l];
			if (!this.InWarp && flag)
			{
				// Intensity follows thrust output, doubled and clamped to 0..1, plus a fresh
				// random jitter of up to ±0.05 each call, so it flickers.
				light.intensity = Mathf.Clamp01(this.MyStats.ThrustOutputCurrent * 2f) + UnityEngine.Random.Range(-0.05f, 0.05f);
			}
			else
			{
				light.intensity = 0f;
			}
		}
		// Directional thrusters are skipped while chat typing is active or when the exterior
		// transform or ship control is missing. Their previous emission then stays as it was.
		if (!PLNetworkManager.Instance.IsTyping && this.ExteriorTransformCached != null && this.MyShipControl != null)
		{
			// Same length-checked rebuild as the ambient light cache.
			if (this.DirectionalThrusters_PS == null || this.DirectionalThrusters.Length != this.DirectionalThrusters_PS.Length)
			{
				this.DirectionalThrusters_PS = new ParticleSystem[this.DirectionalThrusters.Length];
				for (int m = 0; m < this.DirectionalThrusters.Length; m++)
				{
					this.DirectionalThrusters_PS[m] = this.DirectionalThrusters[m].GetComponent<ParticleSystem>();
				}
			}
			// Adds 0.1 per thruster firing this frame. It drives the small-thruster sound below.
			float num5 = 0f;
			// Converts the world-space torque input into the ship's local axes, so x, y and z
			// below are ship-relative.
			Vector3 vector = Quaternion.Inverse(this.ExteriorTransformCached.rotation) * this.MyShipControl.InputTorque;
			for (int num6 = 0; num6 < this.DirectionalThrusters_PS.Length; num6++)
			{
				ParticleSystem particleSystem = this.DirectionalThrusters_PS[num6];
				if (!(particleSystem != null))
				{
					continue;
				}
				// When effects are hidden, each directional thruster is zeroed and its GameObject
				// deactivated. The next visible frame reactivates it.
				if (!flag)
				{
					particleSystem.emissionRate = 0f;
					PLGlobal.SafeGameObjectSetActive(particleSystem.gameObject, false);
					continue;
				}
				PLGlobal.SafeGameObjectSetActive(particleSystem.gameObject, true);
				float num7 = 0f;
				Vector3 vector2 = -particleSystem.transform.forward;
				// Translation contribution: the thruster's backward axis dotted with the
				// normalized translation input, clamped to 0..1, cubed, times 5. Example: fully
				// aligned gives 5; at 60 degrees the dot is 0.5, giving 0.125 * 5 = 0.625. A zero
				// input normalizes to zero and contributes nothing.
				num7 = Mathf.Pow(Mathf.Clamp01(Vector3.Dot(vector2, this.MyShipControl.InputManueverTranslation.normalized)), 3f) * 5f;
				if (this.MyShipControl.IsBoosting)
				{
					num7 *= 5f;
				}
				// Z-torque contribution, used only for thrusters whose backward axis is more than
				// 0.2 along ship up. Once the negations cancel, both branches reduce to one rule.
				// With A = (local x > 0), B = (num8 < 0) and C = (z >= 0), |z| is added when (A ==
				// B) != C. Example: a thruster at positive x pointing up (A true, B false) fires
				// for negative z torque.
				if (Mathf.Abs(vector.z) > 0.001f)
				{
					float num8 = Vector3.Dot(vector2, this.ExteriorTransformCached.up);
					if (Mathf.Abs(num8) > 0.2f)
					{
						bool flag4 = particleSystem.transform.localPosition.x > 0f;
						bool flag5 = num8 < 0f;
						bool flag6 = vector.z >= 0f;
						flag4 = !flag4;
						flag5 = !flag5;
						flag6 = !flag6;
						if ((flag4 == flag6 && flag5 == flag6 && flag6) || (flag4 != flag6 && flag5 != flag6 && flag6))
						{
							num7 += Mathf.Abs(vector.z);
						}
						else if ((flag4 != flag6 && flag5 == flag6 && !flag6) || (flag4 == flag6 && flag5 != flag6 && !flag6))
						{
							num7 += Mathf.Abs(vector.z);
						}
					}
				}
				// X-torque contribution, with the same reduction. With A = (local z < 0), B =
				// (num9 > 0) and C = (x <= 0), |x| is added when (A == B) != C. This too needs a
				// backward axis more than 0.2 along ship up.
				if (Mathf.Abs(vector.x) > 0.001f)
				{
					float num9 = Vector3.Dot(vector2, this.ExteriorTransformCached.up);
					if (Mathf.Abs(num9) > 0.2f)
					{
						bool flag7 = particleSystem.transform.localPosition.z < 0f;
						bool flag8 = num9 > 0f;
						bool flag9 = vector.x <= 0f;
						flag7 = !flag7;
						flag8 = !flag8;
						flag9 = !flag9;
						if ((flag7 == flag9 && flag8 == flag9 && flag9) || (flag7 != flag9 && flag8 != flag9 && flag9))
						{
							num7 += Mathf.Abs(vector.x);
						}
						else if ((flag7 != flag9 && flag8 == flag9 && !flag9) || (flag7 == flag9 && flag8 != flag9 && !flag9))
						{
							num7 += Mathf.Abs(vector.x);
						}
					}
				}
				// Y-torque contribution, tested against ship right instead of up. With A = (local
				// z > 0), B = (num10 > 0) and C = (y <= 0), |y| is added when (A == B) != C.
				if (Mathf.Abs(vector.y) > 0.001f)
				{
					float num10 = Vector3.Dot(vector2, this.ExteriorTransformCached.right);
					if (Mathf.Abs(num10) > 0.2f)
					{
						bool flag10 = particleSystem.transform.localPosition.z > 0f;
						bool flag11 = num10 > 0f;
						bool flag12 = vector.y <= 0f;
						flag10 = !flag10;
						flag11 = !flag11;
						flag12 = !flag12;
						if ((flag10 == flag12 && flag11 == flag12 && flag12) || (flag10 != flag12 && flag11 != flag12 && flag12))
						{
							num7 += Mathf.Abs(vector.y);
						}
						else if ((flag10 != flag12 && flag11 == flag12 && !flag12) || (flag10 == flag12 && flag11 != flag12 && !flag12))
						{
							num7 += Mathf.Abs(vector.y);
						}
					}
				}
				// Thrusters below 0.2 total emit nothing. Those above emit at a fixed 300 and
				// count toward the sound threshold.
				if (num7 > 0.2f)
				{
					particleSystem.emissionRate = 300f;
					if (this.ShipTypeID != EShipType.E_GUARDIAN)
					{
						// Alpha is Clamp01(num7 * 0.5), and the whole color is scaled by a random
						// 0..1 and by 1 + 0.05*num7. Example: num7 2 gives alpha 1, then a random
						// factor times 1.1.
						particleSystem.startColor = new Color(1f, 1f, 1f, Mathf.Clamp01(num7 * 0.5f)) * UnityEngine.Random.value * (1f + num7 * 0.05f);
						// Size is 0.22 times a random value clamped to 0.5..1, giving 0.11 to 0.22
						// before the small growth factor.
						particleSystem.startSize = 0.22f * Mathf.Clamp(UnityEngine.Random.value, 0.5f, 1f) * (1f + num7 * 0.05f);
					}
					else
					{
						// Guardian ships skip the random color and size their particles by
						// translation input magnitude times the thruster amount.
						particleSystem.startSize = this.MyShipControl.InputManueverTranslation.magnitude * num7;
					}
					num5 += 0.1f;
					continue;
				}
				particleSystem.emissionRate = 0f;
			}
			bool flag13 = false;
			// Each firing thruster adds 0.1, so three or more (0.3) are needed to pass 0.25. Two
			// (0.2) are not enough.
			if (num5 > 0.25f)
			{
				flag13 = true;
			}
			// Sound events are posted only when the state flips, not every frame.
			if (flag13 != this.playingSmallThrusterSFX)
			{
				this.playingSmallThrusterSFX = flag13;
				if (this.playingSmallThrusterSFX)
				{
					PLMusic.PostEvent("play_ship_stargazer_external_thruster_small", this.Exterior);
					return;
				}
				PLMusic.PostEvent("stop_ship_stargazer_external_thruster_small", this.Exterior);
			}
		}
	}

	/// <summary>
	/// Does nothing when the state is unchanged. Otherwise it resets WarpCharge and calls BeginWarp
	/// or EndWarp only after InWarp holds the new value.
	/// </summary>
	public void SetInWarp(bool inWarp)
	{
		if (this.InWarp != inWarp)
		{
			this.InWarp = inWarp;
			this.WarpCharge = 0f;
			if (this.InWarp)
			{
				this.BeginWarp();
				return;
			}
			this.EndWarp();
		}
	}

	private void BeginWarp()
	{
		PLMusic.Instance.StopCurrentMusic();
	}

	/// <summary>
	/// Acts on the encounter manager's player ship, which need not be this instance. Its start
	/// position is the current encounter's player start, or the world origin when there is none.
	/// </summary>
	private void EndWarp()
	{
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			Vector3 vector = Vector3.zero;
			if (PLEncounterManager.Instance.GetCPEI() != null)
			{
				vector = PLEncounterManager.Instance.GetCPEI().GetPlayerStartLoc();
			}
			// An abyss player ship restored from save data with a non-zero saved position uses
			// that position and its saved rotation instead.
			if (PLEncounterManager.Instance.PlayerShip.ShipTypeID == EShipType.E_ABYSS_PLAYERSHIP && PLEncounterManager.Instance.PlayerShip.CreatedFromSaveData != null && PLEncounterManager.Instance.PlayerShip.CreatedFromSaveData.ShipPosition != Vector3.zero)
			{
				vector = PLEncounterManager.Instance.PlayerShip.CreatedFromSaveData.ShipPosition;
				PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.MoveRotation(Quaternion.Euler(PLEncounterManager.Instance.PlayerShip.CreatedFromSaveData.ShipDirection));
			}
			PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.MovePosition(vector);
			// Exit velocity is applied only when the encounter asks for it. A TOPSEC sector sends
			// the ship along world forward at 20000; any other sector uses the ship's own forward
			// at 25.
			if (PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().ShouldEndWarpWithVelocity)
			{
				if (PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.TOPSEC)
				{
					Debug.Log("ShipInfoBase.EndWarp()    TOPSEC");
					PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.velocity = Vector3.forward * 20000f;
				}
				else
				{
					PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.velocity = PLEncounterManager.Instance.PlayerShip.Exterior.transform.forward * 25f;
				}
			}
			// If the player ship was still in warp, this call runs its own EndWarp, which repeats
			// the repositioning once. That inner call to SetInWarp(false) then does nothing,
			// because InWarp is already false.
			PLEncounterManager.Instance.PlayerShip.SetInWarp(false);
			PLEncounterManager.Instance.PlayerShip.MyShipControl.ResetTargetValues();
		}
		if (PLEncounterManager.Instance.GetCPEI() != null)
		{
			PLEncounterManager.Instance.GetCPEI().OnEndWarp();
		}
	}

	[PunRPC]
	public void ActivateSupershield(int time)
	{
		// All three times are server milliseconds offset from the given start: the active window
		// ends after 5000 and the charge is ready again after 30000. IsSupershieldActive uses a
		// narrower window.
		this.SuperShieldChargeReadyTime = time + 30000;
		this.SuperShieldActivateStartTime = time;
		this.SuperShieldActivateEndTime = time + 5000;
	}

	[PunRPC]
	public virtual void Captain_SetTargetShip(int inShipID)
	{
		this.CaptainTargetedSpaceTargetID = inShipID;
	}

	[PunRPC]
	public virtual void Captain_SetAutoMode(bool inAutoMode)
	{
	}

	[PunRPC]
	public virtual void Captain_NameShip(string inName)
	{
		this.ShipNameValue = inName;
	}

	/// <summary>
	/// Out-of-range turret indices are ignored. The stored time lets the serializer's reader hold
	/// off server updates for that turret for 2.75 seconds.
	/// </summary>
	public void SetLocalRequestedChangeTime_Turret(int turretID)
	{
		if (turretID >= 0 && turretID < this.LocalRequestedChangeTime_Turret.Length)
		{
			this.LocalRequestedChangeTime_Turret[turretID] = Time.time;
		}
	}

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Set on both the writing and the reading side.
		this.HasSerializedView = true;
		if (stream.isWriting)
		{
			// The reader unboxes this first value as a byte, so m_Mode must be sent as a byte.
			// Each case must send values in exactly the order its reader case receives them.
			stream.SendNext(this.m_Mode);
			switch (this.m_Mode)
			{
			case 0:
				stream.SendNext(this.TeamID);
				stream.SendNext(this.InWarp);
				stream.SendNext(this.LastBeginWarpServerTime);
				stream.SendNext(this.ShipNameValue);
				stream.SendNext(this.WarpTargetID);
				stream.SendNext(this.CaptainTargetedSpaceTargetID);
				// WarpChargeState_Levels needs at least three entries here and on the reader.
				stream.SendNext(this.WarpChargeState_Levels[0]);
				stream.SendNext(this.WarpChargeState_Levels[1]);
				stream.SendNext(this.WarpChargeState_Levels[2]);
				// The enum travels as an int and is cast back on receipt.
				stream.SendNext((int)this.WarpChargeStage);
				stream.SendNext(this.ShipID);
				// Sent as an array snapshot. The reader clears its list and refills it, so
				// removals propagate.
				stream.SendNext(this.HostileShips.ToArray());
				stream.SendNext(this.TagID);
				break;
			case 1:
				stream.SendNext(this.AlertLevel);
				stream.SendNext(this.NuclearLaunchStage);
				stream.SendNext(this.NumberOfFuelCapsules);
				stream.SendNext(this.ReactorCoolingEnabled);
				stream.SendNext(this.LastReactorMeltdownBeginTime);
				stream.SendNext(this.ReactorLastCoreEjectServerTime);
				stream.SendNext(this.WarpCapsuleIsLoaded);
				stream.SendNext(this.IsFlagged);
				stream.SendNext(this.FactionID);
				stream.SendNext(this.SelectedActorID);
				stream.SendNext(this.ModifierBitField);
				stream.SendNext(this.CoreInstability);
				stream.SendNext(this.IsRelicHunter);
				stream.SendNext(this.IsBountyHunter);
				// A 0 placeholder is still sent without a sensor object, keeping the reader's
				// value sequence aligned.
				if (this.MySensorObjectShip != null)
				{
					stream.SendNext(this.MySensorObjectShip.EMSignature);
				}
				else
				{
					stream.SendNext(0f);
				}
				stream.SendNext(this.SelectedDistressSignalNetID);
				break;
			case 2:
				stream.SendNext(this.DistressSignalActive);
				stream.SendNext(this.InertiaGeneratorState);
				stream.SendNext(this.ShieldFreqMode);
				stream.SendNext(this.CurrentShipControllerPlayerID);
				stream.SendNext(this.CurrentTurretControllerPlayerID[0]);
				stream.SendNext(this.CurrentTurretControllerPlayerID[1]);
				stream.SendNext(this.CurrentTurretControllerPlayerID[2]);
				stream.SendNext(this.CurrentTurretControllerPlayerID[3]);
				stream.SendNext(this.CurrentTurretControllerPlayerID[4]);
				stream.SendNext(this.AcidicAtmoBoostAlpha);
				stream.SendNext(this.SensorDishCapacitorCharge);
				// Sends -1 when there is no race or view; the reader's lookup then finds nothing.
				if (this.CurrentRace != null && this.CurrentRace.photonView != null)
				{
					stream.SendNext(this.CurrentRace.photonView.viewID);
				}
				else
				{
					stream.SendNext(-1);
				}
				stream.SendNext(this.DischargeAmount);
				stream.SendNext(this.AngDragMultiplier);
				stream.SendNext(this.DragMultiplier);
				stream.SendNext((this.MyStats != null) ? this.MyStats.Mass : 0f);
				stream.SendNext(this.ShouldUseExteriorRendererMeshAsHullMesh);
				if (this.TargetSpaceTarget != null)
				{
					stream.SendNext(this.TargetSpaceTarget.SpaceTargetID);
				}
				else
				{
					stream.SendNext(-1);
				}
				break;
			}
			// Cycles through 0, 1, 2, so each field group goes out once every three serialization
			// calls.
			this.m_Mode++;
			this.m_Mode %= 3;
			return;
		}
		byte b = (byte)stream.ReceiveNext();
		switch (b)
		{
		case 0:
			this.TeamID = (int)stream.ReceiveNext();
			// Goes through SetInWarp, so a remote client also runs BeginWarp or EndWarp when the
			// flag changes.
			this.SetInWarp((bool)stream.ReceiveNext());
			this.LastBeginWarpServerTime = (int)stream.ReceiveNext();
			this.ShipNameValue = (string)stream.ReceiveNext();
			this.WarpTargetID = (int)stream.ReceiveNext();
			{
				// The value is always read to keep the stream aligned. It is applied only if the
				// local change is more than 2 seconds old, so a server update still in flight
				// cannot revert a recent local edit.
				int captainTargetedSpaceTargetID = (int)stream.ReceiveNext();
				if (Time.time - this.LastCaptainTargetedShipIDLocallyChangedTime > 2f)
				{
					this.CaptainTargetedSpaceTargetID = captainTargetedSpaceTargetID;
				}
			}
			this.WarpChargeState_Levels[0] = (float)stream.ReceiveNext();
			this.WarpChargeState_Levels[1] = (float)stream.ReceiveNext();
			this.WarpChargeState_Levels[2] = (float)stream.ReceiveNext();
			this.WarpChargeStage = (EWarpChargeStage)(int)stream.ReceiveNext();
			// SetShipID ignores -1 and registers the ship only when the id actually changes.
			this.SetShipID((int)stream.ReceiveNext());
			this.HostileShips.Clear();
			this.HostileShips.AddRange((int[])stream.ReceiveNext());
			this.TagID = (int)stream.ReceiveNext();
			break;
		case 1:
			this.AlertLevel = (int)stream.ReceiveNext();
			this.NuclearLaunchStage = (int)stream.ReceiveNext();
			this.NumberOfFuelCapsules = (int)stream.ReceiveNext();
			{
				bool reactorCoolingEnabled = (bool)stream.ReceiveNext();
				if (Time.time - this.LastReactorCoolingToggleTime > 2f)
				{
					this.ReactorCoolingEnabled = reactorCoolingEnabled;
				}
			}
			this.LastReactorMeltdownBeginTime = (int)stream.ReceiveNext();
			{
				int reactorLastCoreEjectServerTime = (int)stream.ReceiveNext();
				if (Time.time - this.ReactorLastCoreEjectServerTimeEditTime > 2f)
				{
					this.ReactorLastCoreEjectServerTime = reactorLastCoreEjectServerTime;
				}
			}
			{
				bool warpCapsuleIsLoaded = (bool)stream.ReceiveNext();
				if (Time.time - this.WarpCapsuleIsLoadedEditTime > 2f)
				{
					this.WarpCapsuleIsLoaded = warpCapsuleIsLoaded;
				}
			}
			this.IsFlagged = (bool)stream.ReceiveNext();
			this.FactionID = (int)stream.ReceiveNext();
			this.SelectedActorID = (string)stream.ReceiveNext();
			this.ModifierBitField = (int)stream.ReceiveNext();
			this.CoreInstability = (float)stream.ReceiveNext();
			this.IsRelicHunter = (bool)stream.ReceiveNext();
			this.IsBountyHunter = (bool)stream.ReceiveNext();
			{
				float eMSignature = (float)stream.ReceiveNext();
				if (this.MySensorObjectShip != null)
				{
					this.MySensorObjectShip.EMSignature = eMSignature;
				}
				int selectedDistressSignalNetID = (int)stream.ReceiveNext();
				if (Time.time - this.SelectedDistressSignalNetIDEditTime > 2f)
				{
					this.SelectedDistressSignalNetID = selectedDistressSignalNetID;
				}
			}
			break;
		case 2:
		{
			bool distressSignalActive = (bool)stream.ReceiveNext();
			if (Time.time - this.DistressSignalActiveEditTime > 2f)
			{
				this.DistressSignalActive = distressSignalActive;
			}
			int inertiaGeneratorState = (int)stream.ReceiveNext();
			if (Time.time - this.InertiaGenEditTime > 2f)
			{
				this.InertiaGeneratorState = inertiaGeneratorState;
			}
			int shieldFreqMode = (int)stream.ReceiveNext();
			if (Time.time - this.LastShieldFreqModeSetTime > 2f)
			{
				this.ShieldFreqMode = shieldFreqMode;
			}
			this.SetShipControllerID((int)stream.ReceiveNext());
			int[] array = new int[]
			{
				(int)stream.ReceiveNext(),
				(int)stream.ReceiveNext(),
				(int)stream.ReceiveNext(),
				(int)stream.ReceiveNext(),
				(int)stream.ReceiveNext()
			};
			// Turret controller ids use a 2.75-second hold-off, tracked per turret through
			// SetLocalRequestedChangeTime_Turret.
			for (int i = 0; i < 5; i++)
			{
				if (Time.time - this.LocalRequestedChangeTime_Turret[i] > 2.75f)
				{
					this.SetTurretControllerID(i, array[i]);
				}
			}
			this.AcidicAtmoBoostAlpha = (float)stream.ReceiveNext();
			this.SensorDishCapacitorCharge = (float)stream.ReceiveNext();
			int num = (int)stream.ReceiveNext();
			// The race is resolved from its view id only while none is assigned. Later ids are
			// read but ignored.
			if (this.CurrentRace == null)
			{
				PhotonView photonView = PhotonView.Find(num);
				if (photonView != null)
				{
					this.CurrentRace = photonView.GetComponent<PLRace>();
				}
			}
			this.DischargeAmount = (float)stream.ReceiveNext();
			this.AngDragMultiplier = (float)stream.ReceiveNext();
			this.DragMultiplier = (float)stream.ReceiveNext();
			float mass = (float)stream.ReceiveNext();
			if (this.MyStats != null)
			{
				this.MyStats.Mass = mass;
			}
			this.ShouldUseExteriorRendererMeshAsHullMesh = (bool)stream.ReceiveNext();
			// The server's target id is kept in a separate field; TargetSpaceTarget is not changed
			// here.
			this.m_TargetSpaceTargetIDFromServer = (int)stream.ReceiveNext();
			break;
		}
		// An unknown mode reads nothing further from the stream.
		default:
			break;
		}
	}
	
	public virtual string GetShipTypeName()
	{
		return "N/A";
	}

    public void SetShipID(int inID)
    {
        if (inID != -1 && this.ShipID != inID)
        {
            this.ShipID = inID;
            PLEncounterManager.Instance.RegisterShipInfo(this.ShipID, this);
        }
    }

    public void DrawOverviewTab(Rect inRect)
    {
        Graphics.DrawTexture(inRect, PLGlobal.Instance.WhitePixel);
        GUI.Label(new Rect(inRect.x + 15f, inRect.y + 20f, 150f, 30f), this.GetShipTypeName(), PLGlobal.Instance.guiStyleShipOverviewBarLarge);
        // Stat labels start 265 pixels from the right edge, with values in a column 100 pixels to
        // their right.
        float x = inRect.xMax - 265f;
        float num = inRect.y + 25f;
        float num2 = 100f;
        string text = "";
        string text2 = "";
        // Without stats, only the background and the ship type name are drawn.
        if (this.MyStats != null)
        {
            text += "Hull\n";
            text2 += this.MyStats.HullMax.ToString("0") + "\n";
            text += "Shields\n";
            text2 += this.MyStats.ShieldsMax.ToString("0") + "\n";
            GUI.Label(new Rect(x, num, 100f, 20f), text, PLGlobal.Instance.guiStyleShipOverviewBarStatsLeft);
            GUI.Label(new Rect(x + num2, num, 100f, 20f), text2, PLGlobal.Instance.guiStyleShipOverviewBarStatsRight);
        }
    }
    
    public bool GetIsPlayerShip()
	{
		return PLEncounterManager.Instance.PlayerShip == this;
	}

	public virtual bool IsSupershieldActive()
	{
		if (PLServer.Instance == null)
		{
			return false;
		}
		// Active only strictly between 1500 and 4500 ms after activation. Example: a start of
		// 100000 is active from 101501 to 104499 server ms, and false when there is no server.
		int elapsed = PLServer.Instance.GetEstimatedServerMs() - this.SuperShieldActivateStartTime;
		return elapsed < 4500 && elapsed > 1500;
	}

	public PLShipInfoBase TargetShip
	{
		get
		{
			// Returns null when the current target is not a ship, although TargetSpaceTarget still
			// holds it.
			return this.m_TargetSpaceObject as PLShipInfoBase;
		}
		set
		{
			this.m_TargetSpaceObject = value;
		}
	}

	public PLShipInfoBase TargetShip_ForAI
	{
		get
		{
			// Unlike TargetShip, a non-ship target is mapped to a ship through
			// GetRelativeShipForAI. Null comes back only when nothing is targeted.
			PLShipInfoBase plshipInfoBase = this.m_TargetSpaceObject as PLShipInfoBase;
			if (plshipInfoBase == null)
			{
				if (this.m_TargetSpaceObject != null)
				{
					return this.m_TargetSpaceObject.GetRelativeShipForAI();
				}
				return null;
			}
			else
			{
				return plshipInfoBase;
			}
		}
		set
		{
			this.m_TargetSpaceObject = value;
		}
	}

	public PLSpaceTarget TargetSpaceTarget
	{
		get
		{
			return this.m_TargetSpaceObject;
		}
		set
		{
			this.m_TargetSpaceObject = value;
		}
	}

	public int MainTurretActivationTimeServerMilliseconds
	{
		get
		{
			return this.m_MainTurretActivationTimeServerMilliseconds;
		}
		set
		{
			this.m_MainTurretActivationTimeServerMilliseconds = value;
		}
	}

	public bool BroadcastingTradingChannel
	{
		get
		{
			return this.IsBroadcastingTradingChannel;
		}
		set
		{
			this.IsBroadcastingTradingChannel = value;
		}
	}
}
