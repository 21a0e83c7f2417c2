/*
 * Runs the level-116 planet encounter, where the "Prison_SpawnDrones" timeline event sets an alarm
 * that turns the planet lights red, enables the alarm sound, raises the alert level of created
 * ships and lets the master client spawn guards from random spawners. InitGame caches the three
 * drone anchors, the alarm sound control and every PLSpawner, and the master client spawns one
 * drone there. SlightlyDelayedAlarm sets the alarm flag and has the master spawn three more
 * drones. GetEmptyLocationForEnemy places those drones near the anchors when the area is clear.
 * Update also has the master client fire the end cinematic once mission 78038 reports its
 * objectives completed.
 */
using System.Collections;
using UnityEngine;

public class PLAOGFactionMission_PrisonBreak : PLPersistantPlanetEncounterInstance
{
	/// <summary>
	/// Drone anchors are looked up by name in InitGame only while still null.
	/// GetEmptyLocationForEnemy tries them in the order 1, 2, 3.
	/// </summary>
	private GameObject Drone1Spawn;

	private GameObject Drone2Spawn;

	private GameObject Drone3Spawn;

	/// <summary>
	/// Set by SlightlyDelayedAlarm and never cleared here. It gates the red lights, the alarm
	/// sound, the alert raise and guard spawning in Update.
	/// </summary>
	private bool AlarmTriggered;

	/// <summary>
	/// Time.time of the last guard spawn. Update requires more than 5 seconds since this value
	/// before it spawns again.
	/// </summary>
	private float LastSpawnedGuardTime;

	/// <summary>
	/// Found lazily by name in Update, and only while a player is in the encounter.
	/// </summary>
	private PLCinematicVolume EndCinematic;

	private PLAmbientSFXControl AlarmAmbientSFX_PrisonBreak;

	/// <summary>
	/// Filled in InitGame and read by the guard-spawning step at the end of Update.
	/// </summary>
	private PLSpawner[] SpawnersInLevel;

	public PLAOGFactionMission_PrisonBreak(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 116;
	}

	public override void Update()
	{
		base.Update();
		// This runs before the PlayerInEncounter return. Only the master client sends the RPC, and
		// the GetIsTriggered check stops further sends once the volume reports it has fired.
		if (PhotonNetwork.isMasterClient && EndCinematic != null && !EndCinematic.GetIsTriggered())
		{
			PLMissionBase missionWithID = PLServer.Instance.GetMissionWithID(78038);
			if (missionWithID != null && missionWithID.m_ObjectivesAreCompleted && EndCinematic != null)
			{
				EndCinematic.photonView.RPC("OnTriggered", PhotonTargets.All);
			}
		}
		if (!PlayerInEncounter)
		{
			return;
		}
		if (AlarmAmbientSFX_PrisonBreak != null)
		{
			// The sound follows the flag every frame, so it stays on once the alarm is set.
			AlarmAmbientSFX_PrisonBreak.SFXEnabled = AlarmTriggered;
		}
		// GameObject.Find runs every frame until the volume is found, then the cached reference is
		// reused.
		if (EndCinematic == null)
		{
			GameObject gameObject = GameObject.Find("EndCinematic");
			if (gameObject != null)
			{
				EndCinematic = gameObject.GetComponent<PLCinematicVolume>();
			}
		}
		// On the master client, about 1 frame in 100 marks the player ship hostile for every live
		// created ship and, once the alarm is on, lifts any alert level below 1 up to 1.
		if (PhotonNetwork.isMasterClient && Random.value < 0.01f)
		{
			foreach (PLShipInfoBase myCreatedShipInfo in MyCreatedShipInfos)
			{
				if (myCreatedShipInfo != null && !myCreatedShipInfo.HasBeenDestroyed)
				{
					myCreatedShipInfo.AddHostileShip(PLEncounterManager.Instance.PlayerShip);
					if (AlarmTriggered && myCreatedShipInfo.AlertLevel < 1)
					{
						myCreatedShipInfo.AlertLevel = 1;
					}
				}
			}
		}
		if (!AlarmTriggered)
		{
			return;
		}
		// Every client in the encounter recolours all planet lights red each frame while the alarm
		// is on.
		PLGamePlanet pLGamePlanet = PLNetworkManager.Instance.CurrentGame as PLGamePlanet;
		if (pLGamePlanet != null && pLGamePlanet.GetPlanetLights() != null)
		{
			Light[] planetLights = pLGamePlanet.GetPlanetLights();
			foreach (Light light in planetLights)
			{
				light.color = Color.red;
			}
		}
		// A guard spawn needs all of: master client, more than 5 s since the last spawn, fewer
		// than 20 players in the CPEI's created list, a 1% roll, and at least one spawner.
		if (!PhotonNetwork.isMasterClient || !(Time.time - LastSpawnedGuardTime > 5f) || PLEncounterManager.Instance.GetCPEI().MyCreatedPlayers.Count >= 20 || !(Random.value < 0.01f) || SpawnersInLevel.Length <= 0)
		{
			return;
		}
		PLSpawner pLSpawner = SpawnersInLevel[Random.Range(0, SpawnersInLevel.Length)];
		if (pLSpawner != null)
		{
			// Finds the squared distance from the chosen spawner to the nearest pawn. A spawn
			// happens only when it exceeds 9, meaning no pawn is within 3 units. For example, a
			// pawn 2 units away gives 4, so the spawn is skipped.
			float num = float.MaxValue;
			foreach (PLPawnBase allPawnBase in PLGameStatic.Instance.AllPawnBases)
			{
				if (!(allPawnBase != null))
				{
					continue;
				}
				float num2 = Vector3.SqrMagnitude(allPawnBase.transform.position - pLSpawner.transform.position);
				if (num2 < num)
				{
					num = num2;
				}
			}
			if (num > 9f)
			{
				// The timestamp is updated only on an actual spawn, so a blocked attempt can be
				// retried on a later frame.
				LastSpawnedGuardTime = Time.time;
				pLSpawner.DoSpawn(PLEncounterManager.Instance.GetCPEI());
			}
		}
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		if (Drone1Spawn == null)
		{
			Drone1Spawn = GameObject.Find("DroneSpawn1");
		}
		if (Drone2Spawn == null)
		{
			Drone2Spawn = GameObject.Find("DroneSpawn2");
		}
		if (Drone3Spawn == null)
		{
			Drone3Spawn = GameObject.Find("DroneSpawn3");
		}
		// The alarm sound control is looked up by name and sets no null guard before GetComponent.
		// The inherited m_FogMaxAmt is then zeroed.
		AlarmAmbientSFX_PrisonBreak = GameObject.Find("AlarmAmbientSFX_PrisonBreak").GetComponent<PLAmbientSFXControl>();
		m_FogMaxAmt = 0f;
		SpawnersInLevel = Object.FindObjectsOfType<PLSpawner>();
		// Only the master client spawns the initial drone, placed through GetEmptyLocationForEnemy
		// below.
		if (PhotonNetwork.isMasterClient)
		{
			SpawnEnemyShip(EShipType.E_WDDRONE1, new PLPersistantShipInfo(EShipType.E_WDDRONE2, 0, PLServer.GetCurrentSector(), 64, false, false, false, -1, -1));
		}
	}

	public override void HandleBasicTimelineEvent(string eventName)
	{
		base.HandleBasicTimelineEvent(eventName);
		string text = eventName;
		if (text != null && text == "Prison_SpawnDrones")
		{
			// The coroutine is started on PLNetworkManager.Instance, so it runs on that object.
			PLNetworkManager.Instance.StartCoroutine(SlightlyDelayedAlarm());
		}
	}

	/// <summary>
	/// Every client that gets the event sets the flag at once. The master then spawns three drones
	/// at about 7, 8 and 9 seconds after the event.
	/// </summary>
	private IEnumerator SlightlyDelayedAlarm()
	{
		AlarmTriggered = true;
		yield return new WaitForSeconds(6f);
		if (PhotonNetwork.isMasterClient)
		{
			yield return new WaitForSeconds(1f);
			SpawnEnemyShip(EShipType.E_WDDRONE1, new PLPersistantShipInfo(EShipType.E_WDDRONE2, 0, PLServer.GetCurrentSector(), 64, false, false, false, -1, -1));
			yield return new WaitForSeconds(1f);
			SpawnEnemyShip(EShipType.E_WDDRONE1, new PLPersistantShipInfo(EShipType.E_WDDRONE2, 0, PLServer.GetCurrentSector(), 64, false, false, false, -1, -1));
			yield return new WaitForSeconds(1f);
			SpawnEnemyShip(EShipType.E_WDDRONE1, new PLPersistantShipInfo(EShipType.E_WDDRONE2, 0, PLServer.GetCurrentSector(), 64, false, false, false, -1, -1));
		}
	}

	/// <summary>
	/// Each anchor is tried once with a random point 25 units from it. The first point with no
	/// collider within 100 units wins. Otherwise the base is called with a fresh random seed
	/// instead of shipSeed.
	/// </summary>
	protected override Vector3 GetEmptyLocationForEnemy(EShipType inEnemyShipType, PLPersistantShipInfo inPSI, int shipSeed)
	{
		if (Drone1Spawn != null)
		{
			Vector3 vector = Drone1Spawn.transform.position + Random.onUnitSphere * 25f;
			if (IsValidSpawnLocation(vector))
			{
				return vector;
			}
		}
		if (Drone2Spawn != null)
		{
			Vector3 vector2 = Drone2Spawn.transform.position + Random.onUnitSphere * 25f;
			if (IsValidSpawnLocation(vector2))
			{
				return vector2;
			}
		}
		if (Drone3Spawn != null)
		{
			Vector3 vector3 = Drone3Spawn.transform.position + Random.onUnitSphere * 25f;
			if (IsValidSpawnLocation(vector3))
			{
				return vector3;
			}
		}
		return base.GetEmptyLocationForEnemy(inEnemyShipType, inPSI, Random.Range(0, 1000000));
	}

	private bool IsValidSpawnLocation(Vector3 pos)
	{
		// Any collider at all within the 100-unit sphere makes the location invalid.
		return Physics.OverlapSphere(pos, 100f).Length == 0;
	}

	public override Vector3 GetPlayerStartLoc()
	{
		// Fixed world position, used for every player start in this level.
		return new Vector3(-3644f, 954f, -1432f);
	}
}
