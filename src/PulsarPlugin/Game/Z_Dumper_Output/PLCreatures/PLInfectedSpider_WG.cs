/*
 * Runs a warp-guardian crawler that spends its first 120 seconds of estimated server time as a
 * portal. During that time its skin is hidden, pre-spawn particles and lights show, the inherited
 * spider behaviour is off and its health is at half. When the timer passes, it switches to the
 * post-spawn skin, refills health, stops the portal sound loop and turns the behaviour on. The
 * spawn start time is read in Start and synced through OnPhotonSerializeView, so all clients run
 * the same countdown. Separately, the master client damages repairable ship systems within 10
 * units every 2 seconds.
 */
using Pathfinding;
using UnityEngine;

public class PLInfectedSpider_WG : PLInfectedSpider_Medium
{
	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			// Written after the base fields, so the read below must stay in the same order and
			// cast to int.
			stream.SendNext(this.m_SpawnBeginTimeMs);
		}
		else
		{
			this.m_SpawnBeginTimeMs = (int)stream.ReceiveNext();
		}
	}

	protected override void Start()
	{
		base.Start();
		if (PLServer.Instance != null)
		{
			this.m_SpawnBeginTimeMs = PLServer.Instance.GetEstimatedServerMs();
		}
		// Keeps the prefab's assigned material as the post-spawn skin before switching to the
		// portal skin.
		this.SkinMaterial_Post = this.MySkinnedMeshRenderer.material;
		this.MySkinnedMeshRenderer.material = this.SkinMaterial_Pre;
		this.EnableSpiderBehavior = false;
		this.m_EnableAutoMaterialUpdatesAndCaching = false;
		this.Visuals_Pre_PSs = this.Visuals_Pre.GetComponentsInChildren<ParticleSystem>();
		this.Visuals_Pre_Lights = this.Visuals_Pre.GetComponentsInChildren<Light>();
		// Emission modules are cached once so Update can turn emission on and off each frame.
		this.Visuals_Pre_PS_Emms = new ParticleSystem.EmissionModule[this.Visuals_Pre_PSs.Length];
		for (int i = 0; i < this.Visuals_Pre_PSs.Length; i++)
		{
			this.Visuals_Pre_PS_Emms[i] = this.Visuals_Pre_PSs[i].emission;
		}
		if (this.Visuals_Pre && !this.portalSoundPlaying)
		{
			PLMusic.PostEvent("play_sx_ship_warpguardian_portalAmbient_loop", base.gameObject);
			this.portalSoundPlaying = true;
		}
		this.MeleeDamage = 80f * PLWarpGuardian.GetPlayerBasedDifficultyMultiplier();
		this.MeleeRange = 4.5f;
		this.MaxHealth = 600f * PLWarpGuardian.GetPlayerBasedDifficultyMultiplier();
		// Health starts at half; Update raises it to MaxHealth when the spawn time passes.
		this.Health = this.MaxHealth * 0.5f;
	}

	protected override void Update()
	{
		base.Update();
		if (PLServer.Instance != null)
		{
			int spawnDurationMs = 120000;
			long elapsedMs = PLServer.Instance.GetEstimatedServerMs() - this.m_SpawnBeginTimeMs;
			// Counts as spawned only after 120000 ms (two minutes) have passed and only while the
			// crawler is alive.
			bool spawnDone = elapsedMs > (long)spawnDurationMs && !this.IsDead;
			if (this.portalSoundPlaying)
			{
				// For example, 60 s after spawn start this drives the portal sound parameter to
				// 0.5.
				float portalProgress = (float)elapsedMs / (float)spawnDurationMs;
				AkSoundEngine.SetRTPCValue("wg_spider_portal", portalProgress, base.gameObject);
			}
			// Runs only when the flag changes, so the skin swap and health refill are not repeated
			// every frame.
			if (spawnDone != this.SpawnTimePassed)
			{
				this.SpawnTimePassed = spawnDone;
				this.MySkinnedMeshRenderer.material = this.SkinMaterial_Post;
				this.Health = this.MaxHealth;
			}
		}
		if (this.portalSoundPlaying && this.SpawnTimePassed)
		{
			PLMusic.PostEvent("stop_sx_ship_warpguardian_portalAmbient_loop", base.gameObject);
			this.portalSoundPlaying = false;
		}
		bool spawnTimePassed = this.SpawnTimePassed;
		if (this.MySkinnedMeshRenderer != null)
		{
			this.MySkinnedMeshRenderer.enabled = spawnTimePassed;
		}
		// Pre-spawn visuals show only before the spawn time passes and while the crawler is alive.
		bool showPreVisuals = !spawnTimePassed && !this.IsDead;
		for (int i = 0; i < this.Visuals_Pre_PS_Emms.Length; i++)
		{
			this.Visuals_Pre_PS_Emms[i].enabled = showPreVisuals;
		}
		for (int j = 0; j < this.Visuals_Pre_Lights.Length; j++)
		{
			// The lights fade toward 1 or 0 instead of switching, at a rate of 2 per second.
			this.Visuals_Pre_Lights[j].intensity = Mathf.Lerp(this.Visuals_Pre_Lights[j].intensity, showPreVisuals ? 1f : 0f, Time.deltaTime * 2f);
		}
		// Set after base.Update has already run, so the change takes effect from the next frame.
		this.EnableSpiderBehavior = spawnTimePassed;
		this.m_EnableAutoMaterialUpdatesAndCaching = spawnTimePassed;
		float damageRadius = 10f;
		float damageAmount = 2f;
		// Only the master client applies system damage, at most once every 2 seconds.
		if (PhotonNetwork.isMasterClient && Time.time - this.LastSystemDamageCausedTime > 2f)
		{
			this.LastSystemDamageCausedTime = Time.time;
			if (this.MyCurrentTLI != null && this.MyCurrentTLI.MyShipInfo != null)
			{
				foreach (PLSystemInstance plsystemInstance in this.MyCurrentTLI.MyShipInfo.RepairableSystemInstances)
				{
					if (plsystemInstance != null && plsystemInstance.MySystem != null)
					{
						float sqrDist = Vector3.SqrMagnitude(plsystemInstance.transform.position - base.transform.position);
						if (sqrDist < damageRadius * damageRadius)
						{
							float dist = Mathf.Sqrt(sqrDist);
							// Linear falloff over 10 units; the 0.2 threshold limits damage to
							// systems within 8 units. At 5 units, falloff 0.5 gives 0.2 × the
							// difficulty multiplier.
							float falloff = 1f - Mathf.Clamp01(dist / damageRadius);
							if (falloff > 0.2f)
							{
								plsystemInstance.MySystem.TakeDamage(falloff * damageAmount * 0.2f * PLWarpGuardian.GetPlayerBasedDifficultyMultiplier());
							}
						}
					}
				}
			}
		}
	}

	public GameObject Visuals_Pre;

	private Material SkinMaterial_Post;

	public Material SkinMaterial_Pre;

	private Light[] Visuals_Pre_Lights;

	private ParticleSystem[] Visuals_Pre_PSs;

	private ParticleSystem.EmissionModule[] Visuals_Pre_PS_Emms;

	private bool SpawnTimePassed;

	/// <summary>
	/// int.MinValue remains only if PLServer.Instance was null in Start and no synced value has
	/// arrived since.
	/// </summary>
	private int m_SpawnBeginTimeMs = int.MinValue;

	private float LastSystemDamageCausedTime;

	private bool portalSoundPlaying;
}
