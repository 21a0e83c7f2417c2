/*
 * Drives the vault-cutting laser event: the master client starts the teleport cinematic, turns the
 * laser on once the mission's "StartLaser" objective is done, and then runs a countdown during
 * which the vault mesh steps through damage states. While the laser runs, guards spawn at random,
 * enemy bots focus on Conrad, and Conrad's death fails the missions. When the countdown ends, the
 * "VaultOpen" objective advances. Every client derives visuals from the four synced fields
 * (LaserInPosition, LaserActive, SecondsLeft_Countdown, DamageState): colliders, the countdown
 * text, glow, sparks and the current mesh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PLVaultDoorMadmansMansion : MonoBehaviour
{
	/// <summary>
	/// Full countdown length in seconds. It is also the divisor that maps time elapsed to a damage
	/// state.
	/// </summary>
	private float SecondsLeft_Countdown_TotalTime = 180f;

	public Mesh[] DamageStateMeshes;

	public Light DamageLight;

	public ParticleSystem Sparks;

	public Canvas MyCanvas;

	public Text MyText;

	public GameObject LaserRoot;

	public GameObject CuttingHeadRoot;

	public GameObject WwiseLaserObject;

	public GameObject WwwiseDoorObject;

	public GameObject BeforeLaserInPositionBlocker;

	public PLPawn_Conrad Conrad;

	public PLPINUnlock TeleporterLock;

	public Transform[] SpawnPositions;

	public MeshRenderer VaultEmmisiveRenderer;

	public GameObject MadManNPC_Root;

	public MeshCollider Vault_Collider_DoneDrilling;

	public PLAmbientSFXControl LaserSFX;

	public PLAmbientSFXControl SizzleSFX;

	public PLCinematicVolume TeleportLaserInSequence;

	/// <summary>
	/// Renderer.material returns a per-renderer material instance, so glow changes here affect only
	/// this vault.
	/// </summary>
	private Material VaultEmmisiveRendererMaterial;

	private Color VaultEmmisive_Default_MainColor;

	private Mesh CurrentDamageStateMesh;

	private MeshFilter Filter;

	private Collider MyBoxCollider;

	private int DamageState;

	private float LastDamageStateTransitionTime;

	private float glowAlpha;

	public bool LaserActive;

	public bool LaserInPosition;

	private float SecondsLeft_Countdown;

	private float LastGuardSpawnedTime;

	private PLSpawner MySpawner;

	private void Start()
	{
		Filter = GetComponent<MeshFilter>();
		MyBoxCollider = GetComponent<Collider>();
		VaultEmmisiveRendererMaterial = VaultEmmisiveRenderer.material;
		VaultEmmisive_Default_MainColor = VaultEmmisiveRendererMaterial.GetColor("_Color");
		SecondsLeft_Countdown = SecondsLeft_Countdown_TotalTime;
	}

	/// <summary>
	/// Besides the network read, this is the only place that sets LaserInPosition to true.
	/// </summary>
	public void SetLaserInPosition()
	{
		LaserInPosition = true;
	}

	private void Update()
	{
		// Damage state at which the emissive glow starts showing. Glow alpha is scaled over the
		// states from here up to the mesh count.
		int num = 5;
		if (PhotonNetwork.isMasterClient)
		{
			if (!LaserInPosition && Conrad != null && TeleporterLock.IsUnlocked() && !TeleportLaserInSequence.GetIsTriggered())
			{
				TeleportLaserInSequence.photonView.RPC("OnTriggered", PhotonTargets.All);
			}
			if (LaserInPosition && !LaserActive && Conrad != null && !Conrad.IsDead && SecondsLeft_Countdown > 0f && PLServer.Instance != null)
			{
				PLMissionBase missionWithID = PLServer.Instance.GetMissionWithID(65521);
				if (missionWithID != null)
				{
					foreach (PLMissionObjective objective in missionWithID.Objectives)
					{
						// Any completed objective scripted "StartLaser" turns the laser on. It
						// stays on until Conrad dies or time runs out.
						if (objective != null && !(objective.ScriptName != "StartLaser") && objective.IsCompleted)
						{
							LaserActive = true;
						}
					}
				}
			}
		}
		// Target damage state from the share of time elapsed. With 10 meshes and 90 of 180 seconds
		// left, (1 - 0.5) * 10 gives 5.
		int num2 = Mathf.RoundToInt((1f - SecondsLeft_Countdown / SecondsLeft_Countdown_TotalTime) * (float)DamageStateMeshes.Length);
		// DamageState climbs toward the target by at most one step every two seconds, so a late
		// sync or a frame spike can't skip meshes.
		if (LaserActive && DamageState < num2 && Time.time - LastDamageStateTransitionTime > 2f)
		{
			LastDamageStateTransitionTime = Time.time;
			if (Sparks != null)
			{
				Sparks.Play();
			}
			if (DamageLight != null)
			{
				DamageLight.intensity = 8f;
			}
			// Caps the index at the last mesh, because DamageStateMeshes[DamageState] is read
			// every frame below.
			if (DamageState < DamageStateMeshes.Length - 1)
			{
				DamageState++;
			}
		}
		// Gives Conrad a disabled, team-0 PLPlayer on this object, so code that needs the pawn's
		// player finds one.
		if (Conrad != null && Conrad.MyPlayer == null)
		{
			Conrad.MyPlayer = base.gameObject.AddComponent<PLPlayer>();
			Conrad.MyPlayer.enabled = false;
			Conrad.MyPlayer.TeamID = 0;
		}
		if (LaserActive && PLServer.Instance != null)
		{
			// Runs on every client so the displayed timer moves smoothly between serialized
			// updates from the master.
			SecondsLeft_Countdown -= Time.deltaTime;
			if (PhotonNetwork.isMasterClient)
			{
				if (Conrad == null || Conrad.IsDead)
				{
					// Clearing LaserActive first stops this failure branch from running again on
					// later frames.
					LaserActive = false;
					PLMissionBase missionWithID2 = PLServer.Instance.GetMissionWithID(65521);
					if (missionWithID2 != null && !missionWithID2.Abandoned)
					{
						missionWithID2.FailMission();
					}
					PLMissionBase missionWithID3 = PLServer.Instance.GetMissionWithID(74660);
					if (missionWithID3 != null && !missionWithID3.Abandoned)
					{
						missionWithID3.FailMission();
					}
				}
				// After a 5-second cooldown there is a 0.5% chance per frame of spawning a guard
				// at a random spawn point.
				if (Time.time - LastGuardSpawnedTime > 5f && UnityEngine.Random.value < 0.005f)
				{
					LastGuardSpawnedTime = Time.time;
					// The spawner is created and configured once, then kept disabled, so it serves
					// only as the template passed to DoSpawnStatic.
					if (MySpawner == null)
					{
						MySpawner = NGUITools.AddMissingComponent<PLSpawner>(base.gameObject);
						MySpawner.Spawn = "Bandit";
						MySpawner.VisibleName_Override = "Guard";
						MySpawner.ShouldRespawnEnemy = false;
						MySpawner.Parameters.Add(new SpawnParameter
						{
							Name = "Elite"
						});
						MySpawner.enabled = false;
					}
					PLSpawner.DoSpawnStatic(PLEncounterManager.Instance.GetCPEI(), "Bandit", SpawnPositions[UnityEngine.Random.Range(0, SpawnPositions.Length)], MySpawner);
				}
			}
			if (PLServer.Instance != null)
			{
				foreach (PLPlayer allPlayer in PLServer.Instance.AllPlayers)
				{
					// Team 1 bots with a live pawn are pointed at Conrad every frame while the
					// laser runs.
					if (allPlayer != null && allPlayer.TeamID == 1 && allPlayer.MyBot != null && allPlayer.GetPawn() != null)
					{
						allPlayer.MyBot.HighPriorityTarget = Conrad;
					}
				}
			}
			if (Conrad != null && !Conrad.IsDead)
			{
				PLInGameUI.Instance.BossUI_Target = Conrad;
				if (PLMusic.Instance.CurrentPlayingMusicEventString != "mx_AllGent_Commander")
				{
					PLMusic.Instance.PlayMusic("mx_AllGent_Commander");
				}
			}
			else
			{
				PLInGameUI.Instance.BossUI_Target = null;
			}
			if (SecondsLeft_Countdown < 0f)
			{
				// LaserActive is cleared before the increment, so each client runs this block at
				// most once per countdown expiry.
				LaserActive = false;
				PLMissionBase missionWithID4 = PLServer.Instance.GetMissionWithID(65521);
				if (missionWithID4 != null)
				{
					foreach (PLMissionObjective objective2 in missionWithID4.Objectives)
					{
						if (objective2 != null && !(objective2.ScriptName != "VaultOpen"))
						{
							objective2.AmountCompleted++;
						}
					}
				}
			}
		}
		LaserSFX.SFXEnabled = LaserActive;
		if (SizzleSFX != null)
		{
			SizzleSFX.SFXEnabled = DamageState > 0;
		}
		CuttingHeadRoot.SetActive(LaserInPosition);
		BeforeLaserInPositionBlocker.SetActive(!LaserInPosition);
		LaserRoot.SetActive(LaserActive);
		// Only when the laser has stopped and the final damage mesh is reached does the "done
		// drilling" collider replace the box collider and the NPC appear.
		Vault_Collider_DoneDrilling.enabled = !LaserActive && DamageState >= DamageStateMeshes.Length - 1;
		MyBoxCollider.enabled = !Vault_Collider_DoneDrilling.enabled;
		MadManNPC_Root.SetActive(Vault_Collider_DoneDrilling.enabled);
		if (SecondsLeft_Countdown > 0f)
		{
			// Adding the seconds to DateTime.MinValue lets the countdown format as minutes,
			// seconds and hundredths. For example, 125.5 seconds shows as "02:05:50".
			DateTime minValue = DateTime.MinValue;
			minValue = minValue.AddSeconds(SecondsLeft_Countdown);
			MyText.text = minValue.ToString("mm:ss:ff");
		}
		else
		{
			MyText.text = "--:--:--";
		}
		VaultEmmisiveRenderer.enabled = DamageState >= num;
		if (VaultEmmisiveRenderer.enabled)
		{
			int num3 = DamageState - num;
			int num4 = DamageStateMeshes.Length - num;
			// Eases toward the target alpha. With 10 meshes and state 7, the target is (7 - 5) /
			// (10 - 5) = 0.4.
			glowAlpha = Mathf.Lerp(glowAlpha, (float)num3 / (float)num4, Mathf.Clamp01(Time.deltaTime));
			VaultEmmisiveRendererMaterial.SetColor("_Color", PLInGameUI.FromAlpha(VaultEmmisive_Default_MainColor, glowAlpha));
		}
		else
		{
			glowAlpha = 0f;
		}
		// Sets off an ambient spark burst on about 1% of frames, independent of damage
		// transitions.
		if (UnityEngine.Random.value < 0.01f)
		{
			Sparks.Play();
			DamageLight.intensity = 8f;
		}
		// The light flickers by easing toward a random intensity between 0 and 4, so the 8 set by
		// bursts fades back down.
		DamageLight.intensity = Mathf.Lerp(DamageLight.intensity, 4f * UnityEngine.Random.value, Mathf.Clamp01(Time.deltaTime * 8f));
		// Reassigns the mesh only on change, so the filter is not written every frame.
		if (CurrentDamageStateMesh != DamageStateMeshes[DamageState])
		{
			CurrentDamageStateMesh = DamageStateMeshes[DamageState];
			Filter.sharedMesh = CurrentDamageStateMesh;
		}
	}

	/// <summary>
	/// Write and read order must match exactly. The master sends, and the other clients overwrite
	/// their local values.
	/// </summary>
	protected void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(LaserInPosition);
			stream.SendNext(LaserActive);
			stream.SendNext(SecondsLeft_Countdown);
			stream.SendNext(DamageState);
		}
		else
		{
			LaserInPosition = (bool)stream.ReceiveNext();
			LaserActive = (bool)stream.ReceiveNext();
			SecondsLeft_Countdown = (float)stream.ReceiveNext();
			DamageState = (int)stream.ReceiveNext();
		}
	}
}
