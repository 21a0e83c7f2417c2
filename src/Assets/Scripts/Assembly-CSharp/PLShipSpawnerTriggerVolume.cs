/*
 * Box volume that, on the master client, fires its linked spawners once the player ship enters it
 * and remembers which spawners' ships were destroyed. After 12 seconds it loads its triggered flag
 * and each spawner's destroyed flag from the encounter instance's persistent data, creating any
 * missing entries; later frames write state back at random. Once triggered, every spawner not
 * marked destroyed is force-spawned a single time. Keys are built from positions converted to
 * strings, so moving the volume or a spawner changes the key its state is saved under.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PLShipSpawnerTriggerVolume : PLAABB
{
	/// <summary>
	/// Persistence record for one spawner. Destroyed is stored as the text of a bool and parsed
	/// back with bool.Parse.
	/// </summary>
	private class ShipSpawnerInfo
	{
		public bool LoadedFromPEI;

		public bool Destroyed;

		public PLShipSpawner Spawner;

		private string cachedKey;

		public string GetPersistantStringKey(int spawnerID)
		{
			if (cachedKey == null)
			{
				// The key is the spawner's position text followed by its index. It is cached on
				// first use, so index values passed on later calls are ignored.
				cachedKey = Spawner.transform.position.ToString() + spawnerID;
			}
			return cachedKey;
		}

		public ShipSpawnerInfo(PLShipSpawner spawner)
		{
			Spawner = spawner;
			Destroyed = false;
		}

		public string GetDataAsString()
		{
			return Destroyed.ToString(CultureInfo.InvariantCulture);
		}

		public void SetFromString(string inData)
		{
			Destroyed = bool.Parse(inData);
		}
	}

	public int XP = 5;

	public PLShipSpawner[] SpawnersToTrigger;

	private Dictionary<PLShipSpawner, ShipSpawnerInfo> SpawnerInfos = new Dictionary<PLShipSpawner, ShipSpawnerInfo>();

	private bool HasBeenTriggered;

	private bool HasSpawnedShips;

	private bool LoadedFromPEI;

	private string cachedKey;

	private float Lifetime;

	protected virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(base.transform.position, Dimensions);
		PLShipSpawner[] spawnersToTrigger = SpawnersToTrigger;
		foreach (PLShipSpawner spawner in spawnersToTrigger)
		{
			Gizmos.DrawLine(base.transform.position, spawner.transform.position);
		}
	}

	public string GetPersistantStringKey()
	{
		if (cachedKey == null)
		{
			cachedKey = base.transform.position.ToString();
		}
		return cachedKey;
	}

	/// <summary>
	/// Returns false during the first 3 seconds; after that, true only when no linked spawner holds
	/// a ship.
	/// </summary>
	private bool AllSpawnsHaveBeenKilled()
	{
		if (Lifetime < 3f)
		{
			return false;
		}
		PLShipSpawner[] spawnersToTrigger = SpawnersToTrigger;
		foreach (PLShipSpawner spawner in spawnersToTrigger)
		{
			if (spawner.GetMySpawnedShip() != null)
			{
				return false;
			}
		}
		return true;
	}

	private ShipSpawnerInfo GetSpawnerInfo(PLShipSpawner spawner)
	{
		if (SpawnerInfos.ContainsKey(spawner))
		{
			return SpawnerInfos[spawner];
		}
		ShipSpawnerInfo shipSpawnerInfo = new ShipSpawnerInfo(spawner);
		shipSpawnerInfo.Destroyed = false;
		SpawnerInfos.Add(spawner, shipSpawnerInfo);
		return shipSpawnerInfo;
	}

	protected override void Update()
	{
		base.Update();
		Lifetime += Time.deltaTime;
		// Does nothing until 12 seconds have passed and this is the master client with a current
		// encounter instance and a player ship.
		if (!PhotonNetwork.isMasterClient || !(Lifetime > 12f) || PLEncounterManager.Instance.GetCPEI() == null || PLEncounterManager.Instance.PlayerShip == null)
		{
			return;
		}
		if (!LoadedFromPEI)
		{
			// On the first pass the key is created as False if missing and then read back, so
			// HasBeenTriggered always starts from stored data.
			if (!PLEncounterManager.Instance.GetCPEI().MyPersistantData.MiscPersistantData.ContainsKey(GetPersistantStringKey()))
			{
				PLEncounterManager.Instance.GetCPEI().MyPersistantData.SetMiscDataEntry(GetPersistantStringKey(), false.ToString());
			}
			HasBeenTriggered = bool.Parse(PLEncounterManager.Instance.GetCPEI().MyPersistantData.MiscPersistantData[GetPersistantStringKey()].ToString());
			LoadedFromPEI = true;
		}
		else if (Random.value < 0.05f)
		{
			// On later frames the triggered flag is saved with about a 5% chance per frame, so a
			// new trigger reaches storage after a short random delay.
			PLEncounterManager.Instance.GetCPEI().MyPersistantData.SetMiscDataEntry(GetPersistantStringKey(), HasBeenTriggered.ToString());
		}
		// The index follows the SpawnersToTrigger order and becomes part of each spawner's key.
		int spawnerIndex = 0;
		PLShipSpawner[] spawnersToTrigger = SpawnersToTrigger;
		foreach (PLShipSpawner spawner in spawnersToTrigger)
		{
			ShipSpawnerInfo spawnerInfo = GetSpawnerInfo(spawner);
			if (spawnerInfo != null)
			{
				if (!spawnerInfo.LoadedFromPEI)
				{
					if (!PLEncounterManager.Instance.GetCPEI().MyPersistantData.MiscPersistantData.ContainsKey(spawnerInfo.GetPersistantStringKey(spawnerIndex)))
					{
						PLEncounterManager.Instance.GetCPEI().MyPersistantData.SetMiscDataEntry(spawnerInfo.GetPersistantStringKey(spawnerIndex), spawnerInfo.GetDataAsString());
					}
					spawnerInfo.SetFromString(PLEncounterManager.Instance.GetCPEI().MyPersistantData.MiscPersistantData[spawnerInfo.GetPersistantStringKey(spawnerIndex)].ToString());
					spawnerInfo.LoadedFromPEI = true;
				}
				else if (Random.value < 0.01f && HasBeenTriggered && !spawnerInfo.Destroyed && spawnerInfo.Spawner.GetMySpawnedShip() == null && spawnerInfo.Spawner.TimeSinceSpawnedShipExisted() > 1f)
				{
					// At about a 1% chance per frame after triggering, a spawner whose ship has
					// been gone for over a second is marked destroyed and saved, so later visits
					// skip it.
					spawnerInfo.Destroyed = true;
					PLEncounterManager.Instance.GetCPEI().MyPersistantData.SetMiscDataEntry(spawnerInfo.GetPersistantStringKey(spawnerIndex), spawnerInfo.GetDataAsString());
				}
			}
			spawnerIndex++;
		}
		if (!HasBeenTriggered && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.Exterior != null && Contains(PLEncounterManager.Instance.PlayerShip.Exterior.transform.position))
		{
			HasBeenTriggered = true;
		}
		// Runs once per volume lifetime. The loop above has already loaded every spawner's flag,
		// so a volume saved as triggered spawns only the spawners not stored as destroyed.
		if (HasBeenTriggered && !HasSpawnedShips)
		{
			HasSpawnedShips = true;
			foreach (ShipSpawnerInfo value in SpawnerInfos.Values)
			{
				if (!value.Destroyed)
				{
					value.Spawner.SpawnNow(true);
				}
			}
		}
	}
}
