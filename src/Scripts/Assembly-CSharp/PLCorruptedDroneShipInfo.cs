/*
 * Configures and runs an enemy drone ship. Start sets its faction and explosion ids, caches this
 * ship's copy of the glow material, and registers the ship with the current encounter.
 * SetupShipStats fixes the slot limits and, on the master client only, fills them with a fixed
 * loadout. Each frame, Update switches the green glow and lights on AlertLevel; on the master
 * client while alerted it may queue a virus RPC and starts the missile coroutine at most once per
 * 60 seconds. Hull regenerates while Regen_DSO has health, and CustomPowerAlloc then overwrites
 * the power levels. EMPBlast runs as an RPC on each client, with damage applied only on the
 * master.
 */
using System;
using System.Collections;
using UnityEngine;

public class PLCorruptedDroneShipInfo : PLShipInfoBase
{
	protected override void Start()
	{
		base.Start();
		this.ShipExplosionID = 5;
		this.FactionID = 6;
		this.IsDrone = true;
		// Renderer.materials returns this renderer's own material instances, so recoloring
		// CorruptedGreenMaterial in Update changes only this ship. CorruptedGreenMaterialIndex
		// must be a valid index into that array.
		this.CorruptedGreenMaterial = this.Exterior.GetComponent<Renderer>().materials[this.CorruptedGreenMaterialIndex];

		// Registering here lets the encounter reach this ship. When GetCPEI yields null, nothing
		// is stored.
		PLCorruptedDroneEncounter cpei = (PLCorruptedDroneEncounter)PLEncounterManager.Instance.GetCPEI();
		if (cpei != null)
		{
			cpei.CorruptedDroneShipInfo = this;
		}
	}

	public override void AddSensorStrings(ref System.Collections.Generic.List<PLSensorObjectString> inList, PLShipInfoBase inScanningShip)
	{
		base.AddSensorStrings(ref inList, inScanningShip);
	}

	/// <summary>
	/// Runs as a coroutine started from Update on the master. It spawns one networked missile per
	/// MissleFireLocs entry, aimed at the player ship, and waits 5 seconds after each, so three
	/// locations take 15 seconds in total.
	/// </summary>
	protected IEnumerator ServerLaunchMissle()
	{
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			foreach (Transform transform in this.MissleFireLocs)
			{
				GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/AncientMissle", transform.position, transform.rotation, 0);
				gameObject.transform.rotation = transform.rotation;
				gameObject.GetComponent<PLMissle>().TargetShipID = PLEncounterManager.Instance.PlayerShip.ShipID;
				gameObject.GetComponent<PLMissle>().OwnerShipID = this.ShipID;
				gameObject.GetComponent<PLMissle>().TurretID = -1;
				gameObject.GetComponent<PLMissle>().TargetShipSystemID = -1;
				// The post-increment gives this projectile the current counter value and advances
				// the server counter, so the next missile gets a different id.
				gameObject.GetComponent<PLMissle>().ProjID = PLServer.Instance.ServerProjIDCounter++;
				// The sync is sent only after target, owner, turret and id are set, so other
				// clients receive the finished values.
				gameObject.GetComponent<PLMissle>().SendFullSyncToOthers();
				yield return new WaitForSeconds(5f);
			}
		}
		yield break;
	}

	/// <summary>
	/// Runs on each client that receives the RPC. The visual effect and the explosion force happen
	/// on every one of them, while damage and the startup switch change only on the master client.
	/// </summary>
	[PunRPC]
	protected void EMPBlast()
	{
		UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.EMPExplosionPrefab, this.Exterior.transform.position, Quaternion.identity);
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			float sqrMagnitude = (PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - this.Exterior.transform.position).sqrMagnitude;
			float num = 500f;
			if (sqrMagnitude < num * num)
			{
				// Falloff uses squared distance. At 250 units, 62500 / 250000 = 0.25, so t = 0.75
				// and damage is 700 * 0.75 = 525. At 500 units or more, none of this block runs.
				float t = 1f - Mathf.Clamp01(sqrMagnitude / (num * num));
				if (PhotonNetwork.isMasterClient)
				{
					// Negligible damage is skipped when t <= 0.01, which is beyond about 497.5
					// units, but the startup switch below is still cleared.
					if (t > 0.01f)
					{
						PLEncounterManager.Instance.PlayerShip.TakeDamage(700f * t, false, EDamageType.E_ENERGY, UnityEngine.Random.Range(0f, 1f), -1, this, -1);
					}
					PLServer.Instance.SetStartupSwitchStatus(PLEncounterManager.Instance.PlayerShip.ShipID, 0, false, default(PhotonMessageInfo));
				}
				PLEncounterManager.Instance.PlayerShip.Exterior.GetComponent<Rigidbody>().AddExplosionForce(50000f, this.Exterior.transform.position, 40000f);
			}
		}
	}

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_CORRUPTED_DRONE;
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 20);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 12);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		// Components exist only on the master client. The 18 laser turrets below fit within the
		// 20-slot turret limit set above.
		if (PhotonNetwork.isMasterClient)
		{
			this.MyStats.AddShipComponent(new PLHull(EHullType.E_CORRUPTED_DRONE_HULL, 3), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLReactor(EReactorType.ANCIENT_REACTOR, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensor_EM(4), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCorruptedLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
		}
		// These lines run after base setup and component creation, so they override any system
		// health the base assigned. Systems that are null are skipped.
		if (this.EngineeringSystem != null)
		{
			this.EngineeringSystem.MaxHealth = 40f;
			this.EngineeringSystem.Health = 40f;
		}
		if (this.WeaponsSystem != null)
		{
			this.WeaponsSystem.MaxHealth = 80f;
			this.WeaponsSystem.Health = 80f;
		}
		if (this.ComputerSystem != null)
		{
			this.ComputerSystem.MaxHealth = 40f;
			this.ComputerSystem.Health = 40f;
		}
	}

	public override string GetShipTypeName()
	{
		return "Ancient Sentry";
	}

	public override void Update()
	{
		base.Update();
		// Zeroed every frame after base.Update, so the drone carries no discharge amount into the
		// rest of its update.
		this.DischargeAmount = 0f;
		// Runs once per ship: after more than 5 seconds of Lifetime, the collider's object is
		// moved 0.01 on each axis and the collider is toggled off and on. AttemptedCollisionFix
		// stops it from repeating.
		if (this.Lifetime > 5f && !this.AttemptedCollisionFix)
		{
			this.AttemptedCollisionFix = true;
			this.Exterior.GetComponent<Collider>().gameObject.transform.position += new Vector3(0.01f, 0.01f, 0.01f);
			this.Exterior.GetComponent<Collider>().enabled = false;
			this.Exterior.GetComponent<Collider>().enabled = true;
		}
		if (this.AlertLevel > 0)
		{
			// Master only, and only while no corruption virus is already pending in the send
			// queue. At 0.002 per frame and 60 frames per second, that is about 0.12 sends per
			// second.
			if (PhotonNetwork.isMasterClient && PLEncounterManager.Instance.PlayerShip != null && !this.SendQueueContainsVirusOfType(EVirusType.CORRUPTION) && UnityEngine.Random.value < 0.002f)
			{
				PhotonView photonView = PLServer.Instance.photonView;
				string methodName = "AddToSendQueue";
				PhotonTargets target = PhotonTargets.All;
				object[] rpcArgs = new object[4];
				rpcArgs[0] = this.ShipID;
				object[] queuedArgs = rpcArgs;
				int counterIndex = 1;
				PLCorruptedDroneShipInfo sender = this;
				// The counter's current value is sent and then advanced, so each entry this ship
				// queues carries its own index.
				queuedArgs[counterIndex] = sender.VirusSendQueueCounter;
				sender.VirusSendQueueCounter = sender.VirusSendQueueCounter + 1;
				rpcArgs[2] = 13;
				rpcArgs[3] = PLServer.Instance.GetEstimatedServerMs();
				photonView.RPC(methodName, target, rpcArgs);
			}
			// PlayedMusic is never cleared in this class, so the cue plays on the first alerted
			// frame only.
			if (!this.PlayedMusic)
			{
				this.PlayedMusic = true;
				PLMusic.PostEvent("play_sx_ship_enemy_ancientsentry_emote", this.Exterior.gameObject);
			}
			if (this.CorruptedGreenMaterial != null)
			{
				this.CorruptedGreenMaterial.SetColor("_Color", Color.green);
			}
			Light[] greenLights = this.GreenLights;
			for (int i = 0; i < greenLights.Length; i++)
			{
				greenLights[i].enabled = true;
			}
		}
		else
		{
			if (this.CorruptedGreenMaterial != null)
			{
				this.CorruptedGreenMaterial.SetColor("_Color", Color.black);
			}
			Light[] greenLights = this.GreenLights;
			for (int i = 0; i < greenLights.Length; i++)
			{
				greenLights[i].enabled = false;
			}
		}
		// Server_LastMissleFireTime starts at 0, so the first volley waits until Time.time passes
		// 60. After that, volleys start at least 60 seconds apart. Once Missiles_DSO loses all
		// health, no new volley starts.
		if (this.Missiles_DSO != null && this.Missiles_DSO.Health > 0f && this.AlertLevel > 0 && PhotonNetwork.isMasterClient && Time.time - this.Server_LastMissleFireTime > 60f)
		{
			this.Server_LastMissleFireTime = Time.time;
			base.StartCoroutine(this.ServerLaunchMissle());
		}
		if (this.Regen_DSO != null && this.Regen_DSO.Health > 0f && this.MyHull != null)
		{
			// Restores 90 hull per second while Regen_DSO has health, clamped to the range
			// 0..HullMax. For example, a 0.02 s frame adds 1.8 hull.
			this.MyHull.Current += Time.deltaTime * 90f;
			this.MyHull.Current = Mathf.Clamp(this.MyHull.Current, 0f, this.MyStats.HullMax);
		}
		// Called last, so its power levels replace any set earlier in this frame.
		this.CustomPowerAlloc();
	}

	/// <summary>
	/// Rewrites the first four SystemPowerLevels entries every frame. Indices 0 and 2 stay at 0 and
	/// index 1 at 0.5. Index 3 rises from 0.5 to 1 only when the ship is alerted and Missiles_DSO
	/// has no health left.
	/// </summary>
	private void CustomPowerAlloc()
	{
		float[] array = new float[4];
		if (this.AlertLevel > 0)
		{
			array[0] = 0f;
			array[1] = 0.5f;
			array[2] = 0f;
			array[3] = ((this.Missiles_DSO.Health > 0f) ? 0.5f : 1f);
		}
		else
		{
			array[0] = 0f;
			array[1] = 0.5f;
			array[2] = 0f;
			array[3] = 0.5f;
		}
		for (int i = 0; i < 4; i++)
		{
			this.SystemPowerLevels[i] = array[i];
		}
	}

	private bool PlayedMusic;

	public int CorruptedGreenMaterialIndex;

	private Material CorruptedGreenMaterial;

	public Light[] GreenLights;

	private float Server_LastMissleFireTime;

	private float Server_LastEMPBlastTime;

	public Transform[] MissleFireLocs;

	public AudioClip WakeUpSound;

	public PLDamageableSpaceObject Regen_DSO;

	public PLDamageableSpaceObject Missiles_DSO;

	private bool AttemptedCollisionFix;
}
