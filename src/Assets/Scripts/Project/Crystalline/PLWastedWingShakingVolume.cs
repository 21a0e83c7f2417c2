/*
 * Shakes the Wasted Wing interior at random intervals and flickers its lights. The master client
 * picks the timing, shortening the wait as the closest human prospector nears the boss, and sends
 * DoShake to everyone. Each client then shakes the cameras of players inside Volume, plays
 * particles and a creak, and dims the cached planet lights; on the master it also starts a signal
 * burst on InfoBox. Update eases each dimmed light back to its starting intensity and flickers it
 * while it is far off.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLWastedWingShakingVolume : PLMonoBehaviour
{
	protected override void Start()
	{
		base.Start();
		// Manages only lights that are lit and active at Start and have no PLSpecialLight; the
		// four arrays stay index-aligned with planetLights.
		Light[] componentsInChildren = base.transform.parent.GetComponentsInChildren<Light>();
		List<Light> list = new List<Light>();
		foreach (Light light in componentsInChildren)
		{
			if (light.enabled && light.gameObject.activeSelf && light.gameObject.activeInHierarchy && light.GetComponent<PLSpecialLight>() == null)
			{
				list.Add(light);
			}
		}
		this.planetLights = list.ToArray();
		this.planetLights_InitialIntensity = new float[this.planetLights.Length];
		this.planetLights_CurrentIntensity = new float[this.planetLights.Length];
		this.planetLights_FlickerActive = new bool[this.planetLights.Length];
		for (int i = 0; i < this.planetLights.Length; i++)
		{
			this.planetLights_InitialIntensity[i] = this.planetLights[i].intensity;
			this.planetLights_CurrentIntensity[i] = this.planetLights[i].intensity;
			this.planetLights_FlickerActive[i] = false;
		}
	}

	protected override void Update()
	{
		base.Update();
		if (PhotonNetwork.isMasterClient && this.InfoBox != null && this.InfoBox.Boss != null)
		{
			float num = float.MaxValue;
			foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
			{
				if (plplayer != null && plplayer.GetPawn() != null && !plplayer.IsBot && plplayer.OnPlanet && plplayer.TeamID == (int)PLNetDiscovery.ETeam.Prospector && plplayer.GetClassID() != -1)
				{
					float num2 = Vector3.SqrMagnitude(plplayer.GetPawn().transform.position - this.InfoBox.Boss.transform.position);
					if (num2 < num)
					{
						num = num2;
					}
				}
			}
			// Distances are squared. Under 25000 (about 158 units) the wait is a third of
			// RandomDelay, under 145000 half, under 550000 three quarters, so RandomDelay 30 with
			// a player 100 units away gives about 9.9 s. With no qualifying player the full delay
			// applies.
			float num3 = 1f;
			if (num < 25000f)
			{
				num3 = 0.33f;
			}
			else if (num < 145000f)
			{
				num3 = 0.5f;
			}
			else if (num < 550000f)
			{
				num3 = 0.75f;
			}
			// LastShakeTime is updated only in DoShake; PhotonTargets.All also runs the RPC on the
			// master, which resets this wait.
			if (Time.time > this.LastShakeTime + this.RandomDelay * num3)
			{
				this.RandomDelay = UnityEngine.Random.Range(12f, 45f);
				this.photonView.RPC("DoShake", PhotonTargets.All, new object[]
				{
					UnityEngine.Random.Range(25f, 50f)
				});
			}
		}
		// For 1.5 s after a shake, pawns inside the volume keep gaining camera shake at 3.5 per
		// second on top of the initial kick.
		if (Time.time - this.LastShakeTime < 1.5f && this.Volume != null)
		{
			foreach (PLPlayer plplayer2 in PLServer.Instance.AllPlayers)
			{
				if (plplayer2 != null && plplayer2.GetPawn() != null && !plplayer2.IsBot && plplayer2.OnPlanet && this.Volume.Contains(plplayer2.GetPawn().transform.position, 1f))
				{
					plplayer2.GetPawn().CameraShake += Time.deltaTime * 3.5f;
				}
			}
		}
		for (int i = 0; i < this.planetLights.Length; i++)
		{
			if (this.planetLights[i] != null)
			{
				this.planetLights_CurrentIntensity[i] = Mathf.Lerp(this.planetLights_CurrentIntensity[i], this.planetLights_InitialIntensity[i], Mathf.Clamp01(Time.deltaTime * 0.5f));
				float num4 = Mathf.Abs(this.planetLights_CurrentIntensity[i] - this.planetLights_InitialIntensity[i]);
				// While a light is more than 0.5 off its starting intensity, it toggles flicker
				// with a chance of about 1/(30 × deviation) per frame, e.g. 1/30 at deviation 1.
				// Flicker shows half the eased intensity.
				if (num4 > 0.5f)
				{
					if (UnityEngine.Random.Range(0f, 30f * num4) < 1f)
					{
						this.planetLights_FlickerActive[i] = !this.planetLights_FlickerActive[i];
					}
				}
				else
				{
					this.planetLights_FlickerActive[i] = false;
				}
				if (this.planetLights_FlickerActive[i])
				{
					this.planetLights[i].intensity = this.planetLights_CurrentIntensity[i] * 0.5f;
				}
				else
				{
					this.planetLights[i].intensity = this.planetLights_CurrentIntensity[i];
				}
			}
		}
	}

	[PunRPC]
	private void DoShake(float amt)
	{
		// Stamped even when Volume is null, which still restarts the master's delay.
		this.LastShakeTime = Time.time;
		if (this.Volume != null)
		{
			PLMusic.PostEvent("play_sx_wastedwing_metal_creak", base.gameObject);
			foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
			{
				if (plplayer != null && plplayer.GetPawn() != null && !plplayer.IsBot && plplayer.OnPlanet && this.Volume.Contains(plplayer.GetPawn().transform.position, 1f))
				{
					plplayer.GetPawn().CameraShake += amt;
				}
			}
			foreach (ParticleSystem particleSystem in this.EmitOnShake_ParticleSystems)
			{
				if (particleSystem != null)
				{
					particleSystem.Play();
				}
			}
			if (PhotonNetwork.isMasterClient && this.InfoBox != null)
			{
				// The coroutine runs on InfoBox, so it belongs to that object rather than this
				// one.
				this.InfoBox.StartCoroutine(this.InfoBox.ServerActiveSignal_Combination());
			}
			for (int j = 0; j < this.planetLights.Length; j++)
			{
				if (this.planetLights[j] != null)
				{
					// Dim factor is 1 - amt·r1·r2·0.008 clamped to 0.2–1, e.g. amt 50 with both
					// randoms at 1 gives 0.6. Dimming compounds with earlier shakes that are still
					// recovering.
					float num = Mathf.Clamp(1f - amt * UnityEngine.Random.value * UnityEngine.Random.value * 0.008f, 0.2f, 1f);
					this.planetLights_CurrentIntensity[j] *= num;
					// Sparks appear only for lights dimmed below 0.9 and within 10 units (100
					// squared) of the main camera.
					if (num < 0.9f && Vector3.SqrMagnitude(PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position - this.planetLights[j].transform.position) < 100f)
					{
						PLGameStatic.Instance.PlayPlanetSparksAtLoc(this.planetLights[j].transform.position);
						PLMusic.PostEvent("play_sx_wastedwing_spark_explosion", this.planetLights[j].gameObject);
					}
				}
			}
		}
	}

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}

	public PLWastedWingInfoBox InfoBox;

	public PLAABB Volume;

	public ParticleSystem[] EmitOnShake_ParticleSystems;

	private float LastShakeTime;

	private float RandomDelay = 30f;

	private Light[] planetLights;

	private float[] planetLights_InitialIntensity;

	private float[] planetLights_CurrentIntensity;

	private bool[] planetLights_FlickerActive;
}
