/*
 * Runs the abyss level. It keeps the three main-door locks and their glow in step with which of
 * the lava, matrix and warden bosses the player ship has defeated. It widens the main door's
 * trigger range once all three locks have turned, and picks boss music from the boss shown in the
 * UI. The master client spawns the undefeated bosses six seconds in, marks defeats as their ships
 * vanish, and fires the ending RPC once the final boss also falls. Other clients only mirror the
 * defeat flags into objectives.
 */
using System.Collections;
using UnityEngine;

public class PLAbyssLevelManager : MonoBehaviour
{
	private void Start()
	{
		// Static singleton; the last manager to start overwrites it.
		PLAbyssLevelManager.Instance = this;
		this.LockLocalRotation = Quaternion.Euler(0f, 180f, 0f);
		// Arrays are sized by MainDoorLocks, but Update indexes locks 0 to 2 directly, so at least
		// three are needed: 0 for lava, 1 for matrix and 2 for warden.
		this.MainDoorLock_Materials = new Material[this.MainDoorLocks.Length];
		this.MainDoorLock_Materials_InitialEmissionColor = new Color[this.MainDoorLocks.Length];
		this.MainDoorSFX = new PLSpaceSimpleFXControl[this.MainDoorLocks.Length];
		for (int num = 0; num < this.MainDoorLocks.Length; num++)
		{
			// Renderer.materials returns instanced copies. The first copy is cached and written
			// back into slot 0, so later SetColor calls on the cached material change what is
			// drawn.
			this.MainDoorLock_Materials[num] = this.MainDoorLocks[num].GetComponent<Renderer>().materials[0];
			Material[] materials = this.MainDoorLocks[num].GetComponent<Renderer>().materials;
			materials[0] = this.MainDoorLock_Materials[num];
			this.MainDoorLocks[num].GetComponent<Renderer>().materials = materials;
			// Saves the original glow so it can be restored on defeat, then darkens the lock until
			// then.
			this.MainDoorLock_Materials_InitialEmissionColor[num] = this.MainDoorLock_Materials[num].GetColor("_EmissionColor");
			this.MainDoorLock_Materials[num].SetColor("_EmissionColor", Color.black);
			this.MainDoorSFX[num] = this.MainDoorLocks[num].gameObject.AddComponent<PLSpaceSimpleFXControl>();
			this.MainDoorSFX[num].Event = "abyss_maingate_lock_moving";
		}
	}

	private void BlankLoadRoutine(int a, int b)
	{
	}

	private void OnClipCompleted()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLGameVictoryScreen());
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLCreditsMenu());
	}

	private void CheckForIronManEnding()
	{
		if (PLServer.Instance.IronmanModeIsActive)
		{
			PLServer.Instance.ClientUnlockAchievement(38);
		}
	}

	public IEnumerator Routine_CutsceneLoadRequest(PLAbyssLevelManager.EndingFlagFunction flagEndingFunction)
	{
		// Ten blank load requests go out, one every 0.1 s, before the ending steps are queued.
		for (int Loop = 0; Loop < 10; Loop++)
		{
			yield return new WaitForSeconds(0.1f);
			PLLoader.Instance.LoadThis(new PLLoadRequest(new CustomRequestExecuteFuntion(this.BlankLoadRoutine), 0, 0));
		}
		PLCameraSystem.Instance.SetCurrentlyPlayingVideoClip(PLGlobal.Instance.AbyssEndingVideo, PLGlobal.Instance.AbyssEndingVideo_VP8, false, "AbyssEnding", true, new PLCameraSystem.ClipCompletedEvent(this.OnClipCompleted));
		// The video starts before the post-game level is requested; when the clip ends,
		// OnClipCompleted adds the victory and credits menus.
		PLLoader.Instance.LoadThis(new PLLoadRequest(PLGlobal.PostGameLevelID));
		// Queued after the level load. It sends game over and the achievement when a server
		// exists, flags that an ending was completed, then invokes the caller's callback.
		PLLoader.Instance.LoadThis(new PLLoadRequest(new CustomRequestExecuteFuntion(delegate(int a, int b)
		{
			if (PLServer.Instance != null)
			{
				PLServer.Instance.SendGameOver(false);
				PLServer.Instance.ClientUnlockAchievement(40);
			}
			PLGameProgressManager.Instance.Flag_AnyEndingCompleted();
			flagEndingFunction();
		}), 0, 0));
		yield break;
	}

	private void Update()
	{
		this.Lifetime += Time.deltaTime;
		// Retried every frame until all four spawners have a spawned ship. Each existing ship gets
		// its activator volume, and the main boss also gets the fog volume.
		if (!this.HasSetupActivators)
		{
			bool flag = true;
			if (this.MatrixBossSpawner.GetMySpawnedShip() != null)
			{
				(this.MatrixBossSpawner.GetMySpawnedShip() as PLMatrixDroneCommanderInfo).MyActivatorVolume = this.MatrixActivatorVolume;
			}
			else
			{
				flag = false;
			}
			if (this.LavaBossSpawner.GetMySpawnedShip() != null)
			{
				(this.LavaBossSpawner.GetMySpawnedShip() as PLAbyssLavaBoss).MyActivatorVolume = this.LavaActivatorVolume;
			}
			else
			{
				flag = false;
			}
			if (this.WardenBossSpawner.GetMySpawnedShip() != null)
			{
				(this.WardenBossSpawner.GetMySpawnedShip() as PLAbyssArmoredWarden).MyActivatorVolume = this.WardenActivatorVolume;
			}
			else
			{
				flag = false;
			}
			if (this.BossSpawner.GetMySpawnedShip() != null)
			{
				PLAbyssBoss plabyssBoss = this.BossSpawner.GetMySpawnedShip() as PLAbyssBoss;
				plabyssBoss.MyActivatorVolume = this.BossActivatorVolume;
				plabyssBoss.MyVolume = this.BossFogVolume;
			}
			else
			{
				flag = false;
			}
			if (flag)
			{
				this.HasSetupActivators = true;
			}
		}
		if (this.PlayerShip == null)
		{
			// Looked up lazily because the ship may not exist yet when the level starts.
			this.PlayerShip = (PLAbyssShipInfo.Instance as PLAbyssShipInfo);
		}
		// For the first four seconds, locks of already defeated bosses snap straight to the open
		// rotation and full glow. This happens before the angles are sampled below, so the snap
		// does not count as movement for the lock sounds.
		if (this.PlayerShip != null && this.Lifetime < 4f)
		{
			if (this.PlayerShip.DefeatedLava)
			{
				this.MainDoorLocks[0].localRotation = this.LockLocalRotation;
				this.MainDoorLock_Materials[0].SetColor("_EmissionColor", this.MainDoorLock_Materials_InitialEmissionColor[0]);
			}
			if (this.PlayerShip.DefeatedMatrix)
			{
				this.MainDoorLocks[1].localRotation = this.LockLocalRotation;
				this.MainDoorLock_Materials[1].SetColor("_EmissionColor", this.MainDoorLock_Materials_InitialEmissionColor[1]);
			}
			if (this.PlayerShip.DefeatedWarden)
			{
				this.MainDoorLocks[2].localRotation = this.LockLocalRotation;
				this.MainDoorLock_Materials[2].SetColor("_EmissionColor", this.MainDoorLock_Materials_InitialEmissionColor[2]);
			}
		}
		// Records angles before this frame's animation; they are compared afterwards to decide
		// whether each lock is moving.
		this.lock0YAngleLast = this.MainDoorLocks[0].localEulerAngles.y;
		this.lock1YAngleLast = this.MainDoorLocks[1].localEulerAngles.y;
		this.lock2YAngleLast = this.MainDoorLocks[2].localEulerAngles.y;
		// Lock animation only runs while the player ship is within 300 units (90000 squared) of
		// the first lock.
		if (this.PlayerShip != null && this.PlayerShip.Exterior != null && Vector3.SqrMagnitude(this.PlayerShip.Exterior.transform.position - this.MainDoorLocks[0].position) < 90000f)
		{
			if (this.PlayerShip.DefeatedLava)
			{
				// Lerping by 0.4 of deltaTime eases toward the target, about 0.7% of the remaining
				// rotation per frame at 60 fps. The glow pulses between 1.5 and 10.5 times the
				// original emission.
				this.MainDoorLocks[0].localRotation = Quaternion.Lerp(this.MainDoorLocks[0].localRotation, this.LockLocalRotation, Time.deltaTime * 0.4f);
				this.MainDoorLock_Materials[0].SetColor("_EmissionColor", this.MainDoorLock_Materials_InitialEmissionColor[0] * 3f * (2f + Mathf.Sin(Time.time * 5f) * 1.5f));
			}
			if (this.PlayerShip.DefeatedMatrix)
			{
				this.MainDoorLocks[1].localRotation = Quaternion.Lerp(this.MainDoorLocks[1].localRotation, this.LockLocalRotation, Time.deltaTime * 0.4f);
				this.MainDoorLock_Materials[1].SetColor("_EmissionColor", this.MainDoorLock_Materials_InitialEmissionColor[1] * 3f * (2f + Mathf.Sin(Time.time * 5f) * 1.5f));
			}
			if (this.PlayerShip.DefeatedWarden)
			{
				this.MainDoorLocks[2].localRotation = Quaternion.Lerp(this.MainDoorLocks[2].localRotation, this.LockLocalRotation, Time.deltaTime * 0.4f);
				this.MainDoorLock_Materials[2].SetColor("_EmissionColor", this.MainDoorLock_Materials_InitialEmissionColor[2] * 3f * (2f + Mathf.Sin(Time.time * 5f) * 1.5f));
			}
			// A lock counts as turned when its yaw is within 2 degrees of 180.
			bool flag2 = Mathf.Abs(this.MainDoorLocks[0].localRotation.eulerAngles.y - 180f) < 2f;
			bool flag3 = Mathf.Abs(this.MainDoorLocks[1].localRotation.eulerAngles.y - 180f) < 2f;
			bool flag4 = Mathf.Abs(this.MainDoorLocks[2].localRotation.eulerAngles.y - 180f) < 2f;
			// Each lock's sound plays once for the lifetime of this manager.
			if (flag2 && !this.playedLock0Sound)
			{
				this.playedLock0Sound = true;
				PLMusic.PostEvent("play_abyss_spacedoor_locked", this.MainDoorLocks[0].gameObject);
			}
			if (flag3 && !this.playedLock1Sound)
			{
				this.playedLock1Sound = true;
				PLMusic.PostEvent("play_abyss_spacedoor_locked", this.MainDoorLocks[1].gameObject);
			}
			if (flag4 && !this.playedLock2Sound)
			{
				this.playedLock2Sound = true;
				PLMusic.PostEvent("play_abyss_spacedoor_locked", this.MainDoorLocks[2].gameObject);
			}
			if (flag2 && flag3 && flag4)
			{
				// With all three locks turned, the door's trigger range widens to 300.
				this.MainDoor.TriggerRange = 300f;
			}
			if (this.MainDoor.IsCurrentlyOpen() && !this.playedMainDoorSound)
			{
				this.playedMainDoorSound = true;
				PLMusic.PostEvent("play_abyss_spacedoor_mainopen", this.MainDoor.gameObject);
			}
		}
		// The loop SFX plays while a lock's yaw changed by more than deltaTime degrees this frame,
		// e.g. more than 0.0167 at 60 fps.
		this.MainDoorSFX[0].SFXEnabled = (Mathf.Abs(this.lock0YAngleLast - this.MainDoorLocks[0].localEulerAngles.y) > Time.deltaTime);
		this.MainDoorSFX[1].SFXEnabled = (Mathf.Abs(this.lock1YAngleLast - this.MainDoorLocks[1].localEulerAngles.y) > Time.deltaTime);
		this.MainDoorSFX[2].SFXEnabled = (Mathf.Abs(this.lock2YAngleLast - this.MainDoorLocks[2].localEulerAngles.y) > Time.deltaTime);
		// Music starts once per boss shown. A ship type missing from the switch still sets the
		// flag but plays nothing.
		if (PLInGameUI.Instance.BossUI_SpaceTarget != null && !this.playingBossMusic)
		{
			this.playingBossMusic = true;
			switch (PLInGameUI.Instance.BossUI_SpaceTarget.ShipTypeID)
			{
			case EShipType.E_ABYSS_BOSS:
				PLMusic.Instance.PlayMusic("mx_corrupteddrone_lp2", true, false, true, true);
				break;
			case EShipType.E_ABYSS_SPHERE_BOSS:
				PLMusic.Instance.PlayMusic("mx_boarders", true, false, true, true);
				break;
			case EShipType.E_ABYSS_LAVA_BOSS:
				PLMusic.Instance.PlayMusic("mx_finalstand", true, false, true, true);
				break;
			case EShipType.E_ABYSS_WARDEN_BOSS:
				PLMusic.Instance.PlayMusic("mx_lasttogo", true, false, true, true);
				break;
			}
		}
		// When the boss UI target clears or is destroyed, the music stops and the flag resets so
		// the next boss can start its track.
		if ((PLInGameUI.Instance.BossUI_SpaceTarget == null || PLInGameUI.Instance.BossUI_SpaceTarget.HasBeenDestroyed) && this.playingBossMusic)
		{
			this.playingBossMusic = false;
			PLMusic.Instance.StopCurrentMusic();
		}
		// Non-master clients set objectives only from the defeat flags on the player ship.
		if (!PhotonNetwork.isMasterClient)
		{
			if (this.PlayerShip == null)
			{
				return;
			}
			if (this.PlayerShip.DefeatedLava)
			{
				this.KillLavaBoss.FlagPSHasStarted();
			}
			if (this.PlayerShip.DefeatedMatrix)
			{
				this.KillMatrixBoss.FlagPSHasStarted();
			}
			if (this.PlayerShip.DefeatedWarden)
			{
				this.KillWardenBoss.FlagPSHasStarted();
			}
			if (this.PlayerShip.DefeatedLava && this.PlayerShip.DefeatedMatrix && this.PlayerShip.DefeatedWarden)
			{
				this.KillAllThreeBosses.FlagPSHasStarted();
			}
		}
		else if (this.Lifetime > 6f && this.PlayerShip != null)
		{
			// After six seconds on the master, the first pass spawns each undefeated boss. Later
			// passes treat a missing or destroyed spawned ship as a defeat.
			if (!this.HasSpawnedShips)
			{
				this.HasSpawnedShips = true;
				if (!this.PlayerShip.DefeatedLava)
				{
					this.LavaBossSpawner.SpawnNow(true);
				}
				if (!this.PlayerShip.DefeatedWarden)
				{
					this.WardenBossSpawner.SpawnNow(true);
				}
				if (!this.PlayerShip.DefeatedMatrix)
				{
					this.MatrixBossSpawner.SpawnNow(true);
				}
				if (!this.PlayerShip.DefeatedBoss)
				{
					this.BossSpawner.SpawnNow(true);
					// Ends this frame; the defeat checks begin on the next one.
					return;
				}
			}
			else
			{
				// A spawner with no ship also counts as defeated, which covers bosses already
				// beaten and so never spawned.
				if (this.LavaBossSpawner.GetMySpawnedShip() == null || this.LavaBossSpawner.GetMySpawnedShip().HasBeenDestroyed)
				{
					this.KillLavaBoss.FlagPSHasStarted();
					this.PlayerShip.DefeatedLava = true;
				}
				if (this.WardenBossSpawner.GetMySpawnedShip() == null || this.WardenBossSpawner.GetMySpawnedShip().HasBeenDestroyed)
				{
					this.KillWardenBoss.FlagPSHasStarted();
					this.PlayerShip.DefeatedWarden = true;
				}
				if (this.MatrixBossSpawner.GetMySpawnedShip() == null || this.MatrixBossSpawner.GetMySpawnedShip().HasBeenDestroyed)
				{
					this.KillMatrixBoss.FlagPSHasStarted();
					this.PlayerShip.DefeatedMatrix = true;
				}
				if (this.PlayerShip.DefeatedLava && this.PlayerShip.DefeatedMatrix && this.PlayerShip.DefeatedWarden)
				{
					this.KillAllThreeBosses.FlagPSHasStarted();
					// The main boss is checked only after the other three are down.
					if (this.BossSpawner.GetMySpawnedShip() == null || this.BossSpawner.GetMySpawnedShip().HasBeenDestroyed)
					{
						// DefeatedBoss guards the RPC, so TriggerEnding is sent to all clients a
						// single time.
						if (!this.PlayerShip.DefeatedBoss)
						{
							this.PlayerShip.DefeatedBoss = true;
							if (PhotonNetwork.isMasterClient && PLAbyssShipInfo.Instance != null)
							{
								PLAbyssShipInfo.Instance.photonView.RPC("TriggerEnding", PhotonTargets.All, new object[0]);
							}
						}
					}
				}
			}
		}
	}

	public static PLAbyssLevelManager Instance;

	public PLSpaceLevelObjective KillMatrixBoss;

	public PLSpaceLevelObjective KillWardenBoss;

	public PLSpaceLevelObjective KillLavaBoss;

	public PLSpaceLevelObjective KillAllThreeBosses;

	public PLGameObjectActivatorVolume MatrixActivatorVolume;

	public PLGameObjectActivatorVolume LavaActivatorVolume;

	public PLGameObjectActivatorVolume WardenActivatorVolume;

	public PLGameObjectActivatorVolume BossActivatorVolume;

	public PLAbyssFogVolume BossFogVolume;

	public PLSpaceShipDoor MainDoor;

	public PLShipSpawner LavaBossSpawner;

	public PLShipSpawner WardenBossSpawner;

	public PLShipSpawner MatrixBossSpawner;

	public PLShipSpawner BossSpawner;

	public Transform AbyssBossSubSpawnTransform;

	public Transform[] MainDoorLocks;

	private PLSpaceSimpleFXControl[] MainDoorSFX;

	private Material[] MainDoorLock_Materials;

	private Color[] MainDoorLock_Materials_InitialEmissionColor;

	private Quaternion LockLocalRotation;

	/// <summary>
	/// The player ship as abyss ship info, which holds the defeat flags read and written here.
	/// </summary>
	private PLAbyssShipInfo PlayerShip;

	private bool HasSpawnedShips;

	private bool HasSetupActivators;

	private bool playedLock0Sound;

	private bool playedLock1Sound;

	private bool playedLock2Sound;

	private bool playedMainDoorSound;

	private float lock0YAngleLast;

	private float lock1YAngleLast;

	private float lock2YAngleLast;

	/// <summary>
	/// Seconds since this manager began updating; gates the four-second lock snap and the
	/// six-second spawn.
	/// </summary>
	private float Lifetime;

	private bool playingBossMusic;

	/// <summary>
	/// Callback run by the last step that Routine_CutsceneLoadRequest queues.
	/// </summary>
	public delegate void EndingFlagFunction();
}
