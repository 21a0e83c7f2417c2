/*
 * Spawns an enemy ship of a set type at its own transform through the current persistent encounter
 * instance, which the master client fetches after four seconds. Every enabled spawner is kept in a
 * static list sorted by x and then y position. Its index in that list is the ID sent over the
 * network, so other clients can link a spawned ship to the same spawner. Update runs only on the
 * master client and handles respawning 20 seconds after the last ship vanished, a one-shot spawn,
 * and an optional timed self-destruct of the spawned ship.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLShipSpawner : MonoBehaviour
{
	public EShipType ShipType;

	public bool AutoSpawn;

	public bool SpawnOnLOS = true;

	public bool TargetPlayer = true;

	/// <summary>
	/// Shared by all spawners; its order defines the spawner IDs, so clients' IDs match only while
	/// they hold the same spawners at the same positions.
	/// </summary>
	private static List<PLShipSpawner> All = new List<PLShipSpawner>();

	public bool AllowOneSpawn;

	private bool SelfDestructSpawnedShipOverTime;

	private float SelfDestructTimer;

	private float LastTimeMySpawnedShipExisted = -3.40282347E+38f;

	private PLShipInfoBase MySpawnedShip;

	private PLPersistantEncounterInstance pei;

	private float Lifetime;

	private void Start()
	{
	}

	public bool HasPEI()
	{
		return pei != null;
	}

	public void FlagSelfDestructSpawnedShipOverTime()
	{
		SelfDestructSpawnedShipOverTime = true;
	}

	private void OnEnable()
	{
		All.Add(this);
		// Destroyed spawners are pruned and the list is re-sorted on every enable. Nothing removes
		// an entry on disable, so a disabled spawner that still exists keeps its slot.
		All.RemoveAll((PLShipSpawner item) => item == null);
		All.Sort(delegate(PLShipSpawner a, PLShipSpawner b)
		{
			if (a.transform.position.x != b.transform.position.x)
			{
				return a.transform.position.x.CompareTo(b.transform.position.x);
			}
			return a.transform.position.y.CompareTo(b.transform.position.y);
		});
	}

	private void OnDisable()
	{
	}

	/// <summary>
	/// Requires the encounter instance. With SpawnOnLOS, it is ready only when a line from here to
	/// the player ship hits nothing on layer mask 1; otherwise it is ready unless the self-destruct
	/// flag is set.
	/// </summary>
	public bool ReadyToSpawn()
	{
		if (pei != null)
		{
			if (SpawnOnLOS)
			{
				if (PLEncounterManager.Instance.PlayerShip == null)
				{
					return false;
				}
				return !Physics.Linecast(base.transform.position, PLEncounterManager.Instance.PlayerShip.Exterior.transform.position, 1);
			}
			return !SelfDestructSpawnedShipOverTime;
		}
		return false;
	}

	public PLShipInfoBase GetMySpawnedShip()
	{
		return MySpawnedShip;
	}

	public void SetMySpawnedShip(PLShipInfoBase ship)
	{
		MySpawnedShip = ship;
	}

	private int GetSpawnerID()
	{
		return All.IndexOf(this);
	}

	public static PLShipSpawner GetSpawnerOfID(int id)
	{
		if (id < 0 || All.Count <= id)
		{
			return null;
		}
		return All[id];
	}

	public void SpawnNow(bool forceSpawn = false)
	{
		// forceSpawn skips the readiness check.
		if (forceSpawn || ReadyToSpawn())
		{
			MySpawnedShip = pei.SpawnEnemyShip(ShipType, null, base.transform.position, base.transform.rotation);
		}
		// The association RPC is also sent when nothing spawned on this call but a ship from an
		// earlier spawn still exists.
		if (MySpawnedShip != null && PLServer.Instance != null)
		{
			PLServer.Instance.photonView.RPC("AssociateShipWithSpawner", PhotonTargets.Others, MySpawnedShip.ShipID, GetSpawnerID());
		}
		if (TargetPlayer && MySpawnedShip != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			MySpawnedShip.TargetShip = PLEncounterManager.Instance.PlayerShip;
		}
	}

	/// <summary>
	/// The timestamp starts at the lowest float, so a spawner that has never had a ship reports a
	/// huge value and counts as long empty.
	/// </summary>
	public float TimeSinceSpawnedShipExisted()
	{
		return Time.time - LastTimeMySpawnedShipExisted;
	}

	/// <summary>
	/// Resends every spawner's association to all other clients, not only to the given player.
	/// </summary>
	public static void SendPlayerLateInfo(PhotonPlayer player)
	{
		foreach (PLShipSpawner item in All)
		{
			if (item.MySpawnedShip != null)
			{
				PLServer.Instance.photonView.RPC("AssociateShipWithSpawner", PhotonTargets.Others, item.MySpawnedShip.ShipID, item.GetSpawnerID());
			}
		}
	}

	private void Update()
	{
		if (!PhotonNetwork.isMasterClient)
		{
			return;
		}
		Lifetime += Time.deltaTime;
		if (SelfDestructSpawnedShipOverTime && MySpawnedShip != null)
		{
			SelfDestructTimer += Time.deltaTime;
		}
		// Once the timer passes 60 seconds, counted while the flagged ship exists, the ship is
		// destroyed and the timer restarts.
		if (SelfDestructTimer > 60f)
		{
			SelfDestructTimer = 0f;
			MySpawnedShip.DestroySelf();
		}
		if (Lifetime > 4f && pei == null)
		{
			pei = PLEncounterManager.Instance.GetCPEI();
		}
		if (AutoSpawn && MySpawnedShip == null && TimeSinceSpawnedShipExisted() > 20f)
		{
			SpawnNow();
		}
		if (AllowOneSpawn && MySpawnedShip == null && ReadyToSpawn())
		{
			AllowOneSpawn = false;
			SpawnNow();
		}
		// Stamped on every frame the ship exists, so the 20-second respawn delay counts from the
		// moment it disappears.
		if (MySpawnedShip != null)
		{
			LastTimeMySpawnedShipExisted = Time.time;
		}
	}
}
