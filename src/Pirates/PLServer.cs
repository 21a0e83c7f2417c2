/*
 * Photon RPC handlers on the shared server object that keep ship fires, held-weapon states, hull
 * repairs, the current sector ID and ship component inventories in step across peers. Handlers
 * whose target may not exist yet start coroutines that poll PLEncounterManager by ship ID and give
 * up after a bounded wait. Item handlers find the PLPlayer in AllPlayers and then the item by
 * NetID. Component syncing runs as a loop: ClientReadyForShipComponents starts
 * KeepSendingClientUpdatedInventory for one player and ship, which sends ClientGetUpdatedComponent
 * for each component that is new, changed since its last send, or picked at random, then one
 * ClientOnShipStatsUpdated. The captain rearrange and visual-slot handlers stamp
 * ServerComponentUpdateTime with Time.time, which is what feeds their changes into that loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PLServer : PLServerBase
{
	/// <summary>
	/// Polls for the ship once per second, up to 20 tries, so a fire message that arrives before
	/// its ship is registered still spawns the fire. If the ID resolves to something that is not a
	/// PLShipInfo, the as cast yields null and the wait runs its full length.
	/// </summary>
	private IEnumerator Safe_ClientCreateFireAtLoc_WithIntensity(int inShipID, Vector3 pos, int inFireID, float inIntensity, int sysID)
	{
		int seconds = 0;
		PLShipInfo ship = PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo;
		while (ship == null && seconds < 20)
		{
			ship = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
			yield return new WaitForSeconds(1f);
			int num = seconds;
			seconds = num + 1;
		}
		// When the ship never resolves, the fire is dropped with no log or retry.
		if (ship != null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.FireObject, pos, Quaternion.identity);
			gameObject.GetComponent<PLFire>().InitFire(ship, inFireID);
			// Intensity is written after InitFire, so the networked value is the last write even
			// if InitFire sets its own.
			gameObject.GetComponent<PLFire>().Intensity = inIntensity;
			// Assigning transform.parent keeps the fire at world position pos, and from then on it
			// moves with the ship's InteriorDynamic.
			gameObject.transform.parent = ship.InteriorDynamic.transform;
			// A sysID of -1 means no system link; any other ID that does not resolve is skipped
			// without error.
			if (sysID != -1)
			{
				PLMainSystem systemFromID = ship.GetSystemFromID(sysID);
				if (systemFromID != null)
				{
					systemFromID.MyFire = gameObject.GetComponent<PLFire>();
				}
			}
		}
		yield break;
	}

	[PunRPC]
	private void RemoveFireWithID(int inShipID, int inFireID)
	{
		// Removal is deferred to a coroutine so that a remove message arriving before the ship or
		// the fire exists can still take effect.
		base.StartCoroutine(this.SafeRemoveFireWithID(inShipID, inFireID));
	}

	private IEnumerator SafeRemoveFireWithID(int inShipID, int inFireID)
	{
		int seconds = 0;
		PLShipInfo shipInfo = PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo;
		// First wait phase: for the ship to resolve, checked once per second.
		while (shipInfo == null && seconds < 20)
		{
			shipInfo = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
			yield return new WaitForSeconds(1f);
			int num = seconds;
			seconds = num + 1;
		}
		// Second phase reuses the same seconds counter, so both waits together are capped at 20
		// seconds. For example, a ship found after 5 seconds leaves 15 seconds for the fire ID to
		// appear in AllFires.
		while (shipInfo != null && !shipInfo.AllFires.ContainsKey(inFireID) && seconds < 20)
		{
			yield return new WaitForSeconds(1f);
			int num = seconds;
			seconds = num + 1;
		}
		if (shipInfo != null && shipInfo.AllFires.ContainsKey(inFireID))
		{
			PLFire fireWithID = shipInfo.AllFires[inFireID];
			// The entry is removed from AllFires before Destroy, so later lookups by this fire ID
			// no longer find the object being destroyed.
			shipInfo.AllFires.Remove(inFireID);
			UnityEngine.Object.Destroy(fireWithID.gameObject);
		}
		yield break;
	}

	[PunRPC]
	private void PlayerChangeActivePawnItem(int inPlayerID, int inEquipID)
	{
		// Linear search of AllPlayers for the first player with a matching ID; both the early
		// break and the return end the search at that player.
		using (List<PLPlayer>.Enumerator enumerator = this.AllPlayers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPlayer plplayer = enumerator.Current;
				if (plplayer != null && plplayer.GetPlayerID() == inPlayerID)
				{
					// When the item is already active, the loop ends without the equip sound, so
					// repeated messages for the same item are silent.
					if (plplayer.MyInventory.ActiveItemEquipID == inEquipID)
					{
						break;
					}
					// The sound needs the pawn's GameObject, but the active item ID is updated
					// even when the player has no pawn.
					if (plplayer.GetPawn() != null)
					{
						PLMusic.PostEvent("play_player_item_equip", plplayer.GetPawn().gameObject);
					}
					plplayer.MyInventory.ActiveItemEquipID = inEquipID;
					return;
				}
			}
		}
	}

	[PunRPC]
	private void FireGun_ChangeStatus(int inPlayerID, int inNetID, bool isPuttingOutFire)
	{
		// Unlike the equip handler, this search does not stop at the first match: every player
		// with the ID and every item with the NetID, across all lists from GetAllItems(false), is
		// visited.
		using (List<PLPlayer>.Enumerator enumerator = this.AllPlayers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPlayer plplayer = enumerator.Current;
				if (plplayer != null && plplayer.GetPlayerID() == inPlayerID)
				{
					foreach (List<PLPawnItem> list in plplayer.MyInventory.GetAllItems(false))
					{
						foreach (PLPawnItem plpawnItem in list)
						{
							if (plpawnItem.NetID == inNetID)
							{
								// The as cast skips an item with this NetID of any other type, and
								// the flag is written only when it differs.
								PLPawnItem_FireGun plpawnItem_FireGun = plpawnItem as PLPawnItem_FireGun;
								if (plpawnItem_FireGun != null && plpawnItem_FireGun.IsPuttingOutFire != isPuttingOutFire)
								{
									plpawnItem_FireGun.IsPuttingOutFire = isPuttingOutFire;
								}
							}
						}
					}
				}
			}
		}
	}

	[PunRPC]
	private void HeldBeamPistol_ChangeStatus(int inPlayerID, int inNetID, bool isFiring)
	{
		// Same search as FireGun_ChangeStatus, setting IsFiring on a PLPawnItem_HeldBeamPistol
		// with the given NetID.
		using (List<PLPlayer>.Enumerator enumerator = this.AllPlayers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPlayer plplayer = enumerator.Current;
				if (plplayer != null && plplayer.GetPlayerID() == inPlayerID)
				{
					foreach (List<PLPawnItem> list in plplayer.MyInventory.GetAllItems(false))
					{
						foreach (PLPawnItem plpawnItem in list)
						{
							if (plpawnItem.NetID == inNetID)
							{
								PLPawnItem_HeldBeamPistol plpawnItem_HeldBeamPistol = plpawnItem as PLPawnItem_HeldBeamPistol;
								if (plpawnItem_HeldBeamPistol != null && plpawnItem_HeldBeamPistol.IsFiring != isFiring)
								{
									plpawnItem_HeldBeamPistol.IsFiring = isFiring;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same search again, but the cast targets PLPawnItem_HeldBeamPistol_WithHealing, so only that
	/// item type has its IsFiring flag changed here.
	/// </summary>
	[PunRPC]
	private void HeldBeamPistolHealing_ChangeStatus(int inPlayerID, int inNetID, bool isFiring)
	{
		using (List<PLPlayer>.Enumerator enumerator = this.AllPlayers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPlayer plplayer = enumerator.Current;
				if (plplayer != null && plplayer.GetPlayerID() == inPlayerID)
				{
					foreach (List<PLPawnItem> list in plplayer.MyInventory.GetAllItems(false))
					{
						foreach (PLPawnItem plpawnItem in list)
						{
							if (plpawnItem.NetID == inNetID)
							{
								PLPawnItem_HeldBeamPistol_WithHealing plpawnItem_HeldBeamPistol_WithHealing = plpawnItem as PLPawnItem_HeldBeamPistol_WithHealing;
								if (plpawnItem_HeldBeamPistol_WithHealing != null && plpawnItem_HeldBeamPistol_WithHealing.IsFiring != isFiring)
								{
									plpawnItem_HeldBeamPistol_WithHealing.IsFiring = isFiring;
								}
							}
						}
					}
				}
			}
		}
	}

	[PunRPC]
	private void RepairGun_ChangeStatus(int inPlayerID, int inNetID, bool isRepairingSystem)
	{
		using (List<PLPlayer>.Enumerator enumerator = this.AllPlayers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPlayer plplayer = enumerator.Current;
				if (plplayer != null && plplayer.GetPlayerID() == inPlayerID)
				{
					foreach (List<PLPawnItem> list in plplayer.MyInventory.GetAllItems(false))
					{
						foreach (PLPawnItem plpawnItem in list)
						{
							if (plpawnItem.NetID == inNetID)
							{
								PLPawnItem_RepairGun plpawnItem_RepairGun = plpawnItem as PLPawnItem_RepairGun;
								// Unlike the other status handlers, IsRepairingSystem is assigned
								// without first comparing it to the current value.
								if (plpawnItem_RepairGun != null)
								{
									plpawnItem_RepairGun.IsRepairingSystem = isRepairingSystem;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The shot is replayed only when the owning player has a pawn, and the player ID, NetID and
	/// bolt ID are passed through unchanged to Activate.
	/// </summary>
	[PunRPC]
	private void IceSpikesRifle_Activate(int inPlayerID, int inNetID, Vector3 position, Vector3 destNormal, int inBoltID)
	{
		using (List<PLPlayer>.Enumerator enumerator = this.AllPlayers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPlayer plplayer = enumerator.Current;
				if (plplayer != null && plplayer.GetPlayerID() == inPlayerID)
				{
					foreach (List<PLPawnItem> list in plplayer.MyInventory.GetAllItems(false))
					{
						foreach (PLPawnItem plpawnItem in list)
						{
							if (plpawnItem.NetID == inNetID)
							{
								PLPawnItem_IceSpikes plpawnItem_IceSpikes = plpawnItem as PLPawnItem_IceSpikes;
								if (plpawnItem_IceSpikes != null && plplayer.GetPawn() != null)
								{
									plpawnItem_IceSpikes.Activate(inPlayerID, inNetID, position, destNormal, inBoltID);
								}
							}
						}
					}
				}
			}
		}
	}

	[PunRPC]
	public void ForceGunPushback_FireShot(int playerID, int netID)
	{
		// Uses direct lookups by player ID and item NetID instead of scanning AllPlayers and every
		// item list.
		PLPlayer playerAtID = this.GetPlayerAtID(playerID);
		if (playerAtID != null)
		{
			PLPawnItem_VortexGrenade plpawnItem_VortexGrenade = playerAtID.MyInventory.GetItemAtNetID(netID) as PLPawnItem_VortexGrenade;
			// FireShot runs only when the item at that NetID is a PLPawnItem_VortexGrenade; any
			// other type is ignored.
			if (plpawnItem_VortexGrenade != null)
			{
				plpawnItem_VortexGrenade.FireShot();
			}
		}
	}

	[PunRPC]
	private void PhasePistol_FireShot(int inPlayerID, int inNetID, Vector3 aimAtPointPawnParentLocal, Vector3 destNormal, int inBoltID)
	{
		using (List<PLPlayer>.Enumerator enumerator = this.AllPlayers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPlayer plplayer = enumerator.Current;
				if (plplayer != null && plplayer.GetPlayerID() == inPlayerID)
				{
					foreach (List<PLPawnItem> list in plplayer.MyInventory.GetAllItems(false))
					{
						foreach (PLPawnItem plpawnItem in list)
						{
							if (plpawnItem.NetID == inNetID)
							{
								PLPawnItem_PhasePistol plpawnItem_PhasePistol = plpawnItem as PLPawnItem_PhasePistol;
								// The aim point arrives in the pawn parent's local space and is
								// passed on unchanged, with null as the last FireShot argument.
								if (plpawnItem_PhasePistol != null && plplayer.GetPawn() != null)
								{
									Vector3 inPointInPawnParent = Vector3.zero;
									inPointInPawnParent = aimAtPointPawnParentLocal;
									plpawnItem_PhasePistol.FireShot(inPointInPawnParent, destNormal, inBoltID, null);
								}
							}
						}
					}
				}
			}
		}
	}

	[PunRPC]
	private void GrenadeLauncher_FireShot(int inPlayerID, int inNetID)
	{
		using (List<PLPlayer>.Enumerator enumerator = this.AllPlayers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPlayer plplayer = enumerator.Current;
				if (plplayer != null && plplayer.GetPlayerID() == inPlayerID)
				{
					foreach (List<PLPawnItem> list in plplayer.MyInventory.GetAllItems(false))
					{
						foreach (PLPawnItem plpawnItem in list)
						{
							if (plpawnItem.NetID == inNetID)
							{
								// Casting to PLPawnItem_LauncherBase lets any launcher subclass
								// fire through this one handler, provided the player has a pawn.
								PLPawnItem_LauncherBase plpawnItem_LauncherBase = plpawnItem as PLPawnItem_LauncherBase;
								if (plpawnItem_LauncherBase != null && plplayer.GetPawn() != null)
								{
									plpawnItem_LauncherBase.FireShot();
								}
							}
						}
					}
				}
			}
		}
	}

	[PunRPC]
	private void ClientCreateFireAtOffset(int inShipID, int inParentFireID, int inFireID, Vector3 offset)
	{
		PLShipInfo plshipInfo = null;
		// There is no retry here: if the ship or the parent fire is not known yet, no spread fire
		// is created. The direct cast throws when the ID maps to a ship that is not a PLShipInfo.
		plshipInfo = (PLShipInfo)PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (plshipInfo != null && plshipInfo.AllFires.ContainsKey(inParentFireID))
		{
			PLFire plfire = plshipInfo.AllFires[inParentFireID];
			if (plfire != null)
			{
				// The new fire's position is the parent's world position plus offset, e.g. parent
				// at (2,0,5) with offset (1,0,0) gives (3,0,5); its rotation is taken from this
				// server object's transform.
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.FireObject, plfire.transform.position + offset, base.transform.rotation);
				gameObject.transform.parent = plfire.transform.parent;
				gameObject.GetComponent<PLFire>().InitFire(plshipInfo, inFireID);
				// The new fire shares the parent's transform parent, and the source fire is
				// flagged as having spread.
				plfire.HasSpread = true;
			}
		}
	}

	[PunRPC]
	private void ClientOnShipStatsUpdated(int inShipID)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (plshipInfoBase != null && plshipInfoBase.MyStats != null)
		{
			// Set on a client when KeepSendingClientUpdatedInventory finishes its first pass for
			// this ship.
			plshipInfoBase.MyStats.HasUpdatedComponents = true;
		}
	}

	[PunRPC]
	private void ClientCheckInventoryHash(int inShipID, string inUniqueHash)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		// Compares the local inventory hash with the one received; only a mismatch on a known ship
		// asks the master client to resend, passing just the ship ID.
		if (plshipInfoBase != null && plshipInfoBase.MyStats != null && plshipInfoBase.MyStats.GetInventoryHash() != inUniqueHash)
		{
			this.photonView.RPC("ServerClientHasOutdatedInventory", PhotonTargets.MasterClient, new object[]
			{
				inShipID
			});
		}
	}

	[PunRPC]
	public void ServerRepairHull(int inShipID, int amount, int cost)
	{
		// Credits are checked and deducted once here, then ClientRepairHull is sent to the other
		// peers and run locally, so every peer applies the same hull math. For example, 500
		// credits with cost 200 leaves 300; with cost 600 nothing at all happens.
		if (PLServer.Instance.CurrentCrewCredits >= cost)
		{
			this.SpentCredits(cost);
			PLServer.Instance.CurrentCrewCredits -= cost;
			this.photonView.RPC("ClientRepairHull", PhotonTargets.Others, new object[]
			{
				inShipID,
				amount,
				cost
			});
			this.ClientRepairHull(inShipID, amount, cost);
		}
	}

	[PunRPC]
	public void ClientRepairHull(int inShipID, int amount, int cost)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (plshipInfoBase != null)
		{
			// Repair points are shared out across equipped hulls in list order, and any points a
			// full hull cannot take carry over to the next one.
			List<PLShipComponent> componentsOfType = plshipInfoBase.MyStats.GetComponentsOfType(ESlotType.E_COMP_HULL, false);
			int num = amount;
			using (List<PLShipComponent>.Enumerator enumerator = componentsOfType.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLShipComponent plshipComponent = enumerator.Current;
					if (plshipComponent.IsEquipped)
					{
						PLHull plhull = plshipComponent as PLHull;
						if (plhull != null)
						{
							// The cap is Max scaled by LevelMultiplier(0.2f, 1f). Example: a cap
							// of 150, Current 120.4 and amount 50 give min(150 - 120, 50) = 30,
							// leaving 20 points for the next hull.
							int num2 = (int)((float)plhull.Max * plhull.LevelMultiplier(0.2f, 1f));
							int num3 = Mathf.Min(num2 - (int)plhull.Current, num);
							num -= num3;
							plhull.Current += (float)num3;
							// Continuing the example, 120.4 + 30 = 150.4 rounds up to 151, and the
							// clamp then brings it back to the cap of 150; rounding up can pass
							// the cap, which is why the clamp comes last.
							plhull.Current = Mathf.Ceil(plhull.Current);
							plhull.Current = Mathf.Clamp(plhull.Current, 0f, (float)num2);
						}
					}
				}
			}
		}
	}

	[PunRPC]
	private void ServerSendClientCurrentSectorID(PhotonMessageInfo pmi)
	{
		// The reply goes only to the peer that asked, carrying this peer's current hub ID.
		this.photonView.RPC("ClientGetCurrentSectorID", pmi.sender, new object[]
		{
			this.GetCurrentHubID()
		});
	}

	[PunRPC]
	private void ClientGetCurrentSectorID(int inID, PhotonMessageInfo pmi)
	{
		// The ID is accepted only from the master client or the local peer, or when this peer is
		// itself the master; any other sender is logged and ignored.
		if ((pmi.sender != null && (pmi.sender.isMasterClient || pmi.sender.isLocal)) || PhotonNetwork.isMasterClient)
		{
			this.SetCurrentHubID(inID);
			return;
		}
		UnityEngine.Debug.Log("ClientGetCurrentSectorID blocked!");
	}
	
	/// <summary>
	/// Runs for one player and one ship. After a one-second delay it makes a pass every 1.2 seconds
	/// while the application is playing and the player is not null.
	/// </summary>
	private IEnumerator KeepSendingClientUpdatedInventory(PLPlayer inPlayer, PLShipInfoBase ship)
	{
		yield return new WaitForSeconds(1f);
		UnityEngine.Debug.Log("KeepSendingClientUpdatedInventory  inPlayer:" + inPlayer.GetPlayerName(false));
		int componentCount = 0;
		// Maps ship ID, then component NetID, to the Time.time of the last send; it is local to
		// this coroutine, so each player-and-ship loop keeps its own history.
		Dictionary<int, Dictionary<int, float>> netIDToLastUpdatedTime = new Dictionary<int, Dictionary<int, float>>();
		Dictionary<int, bool> hasSentInitialUpdate = new Dictionary<int, bool>();
		while (Application.isPlaying && inPlayer != null)
		{
			// A pass runs only for a ship with a valid ID, a player with a Photon player who is
			// not the master client, and a readiness flag set true for this ship.
			if (!(ship == null) && ship.ShipID != -1 && inPlayer.GetPhotonPlayer() != null && !inPlayer.GetPhotonPlayer().IsMasterClient && inPlayer.ReadyForShipComponentUpdates.ContainsKey(ship.ShipID) && inPlayer.ReadyForShipComponentUpdates[ship.ShipID])
			{
				// Iterates over a copy because the loop yields midway, so changes to AllComponents
				// while it is suspended do not disturb this foreach.
				List<PLShipComponent> components = new List<PLShipComponent>(ship.MyStats.AllComponents);
				foreach (PLShipComponent comp in components)
				{
					// Only components with an assigned NetID and a TickCount above 10 are
					// considered, and each one is rechecked in case the ship has been destroyed
					// during a yield.
					if (!(ship == null) && !ship.HasBeenDestroyed && comp != null && comp.NetID != -1 && comp.TickCount > 10)
					{
						// float.MinValue is the marker for a component never sent to this player.
						float num = -3.40282347E+38f;
						if (netIDToLastUpdatedTime.ContainsKey(ship.ShipID) && netIDToLastUpdatedTime[ship.ShipID].ContainsKey(comp.NetID))
						{
							num = netIDToLastUpdatedTime[ship.ShipID][comp.NetID];
						}
						// Components whose ActualSlotType is the virus slot are never sent by this
						// loop.
						if (comp.ActualSlotType != ESlotType.E_COMP_VIRUS)
						{
							// Random.Range with int bounds excludes 240, so each eligible
							// component has a 1-in-240 chance per pass of being resent even when
							// unchanged.
							bool flag = UnityEngine.Random.Range(0, 240) == 0;
							// Sends when the component was stamped after its last send. For
							// example, last sent at 30.0 and rearranged by the captain at 31.5:
							// 31.5 - 30.0 > 0, so it is resent and restamped with the current
							// time.
							if ((comp.ServerComponentUpdateTime - num > 0f || num == -3.40282347E+38f) || flag)
							{
								// The client rebuilds the component from the int hash and places
								// it by NetID and SortID in ClientGetUpdatedComponent.
								this.photonView.RPC("ClientGetUpdatedComponent", inPlayer.GetPhotonPlayer(), new object[]
								{
									ship.ShipID,
									(int)comp.getHash(),
									comp.NetID,
									comp.SortID
								});
								if (!netIDToLastUpdatedTime.ContainsKey(ship.ShipID))
								{
									netIDToLastUpdatedTime[ship.ShipID] = new Dictionary<int, float>();
								}
								netIDToLastUpdatedTime[ship.ShipID][comp.NetID] = Time.time;
								int num2 = componentCount;
								componentCount = num2 + 1;
								// Throttles sending: after every fourth send it waits 0.2 s for
								// the player ship or 0.4 s otherwise, plus the network Instability
								// value. componentCount persists across passes, so a partial batch
								// of sends counts toward the next pause.
								if (componentCount > 3)
								{
									componentCount = 0;
									float num3 = 0.2f;
									if (!ship.GetIsPlayerShip())
									{
										num3 = 0.4f;
									}
									yield return new WaitForSeconds(num3 + PLNetworkManager.Instance.Instability);
								}
							}
						}
					}
				}
				// After the first complete pass for this ship, the client is told once that its
				// ship stats are updated.
				if (!hasSentInitialUpdate.ContainsKey(ship.ShipID))
				{
					hasSentInitialUpdate[ship.ShipID] = true;
					this.photonView.RPC("ClientOnShipStatsUpdated", inPlayer.GetPhotonPlayer(), new object[]
					{
						ship.ShipID
					});
				}
			}
			// The 1.2-second wait also runs when the pass conditions fail, so the loop keeps
			// polling until the player becomes ready.
			yield return new WaitForSeconds(1.2f);
		}
		yield break;
	}

	[PunRPC]
	public void ClientReadyForShipComponents(int inPlayerID, int inShipID)
	{
		// Each call with a valid player and ship starts another sender coroutine, so repeated
		// calls for the same pair run several loops at once.
		PLPlayer playerAtID = this.GetPlayerAtID(inPlayerID);
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (playerAtID != null && shipFromID != null)
		{
			playerAtID.ReadyForShipComponentUpdates[inShipID] = true;
			base.StartCoroutine(this.KeepSendingClientUpdatedInventory(playerAtID, shipFromID));
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				"ClientReadyForShipComponents()   inPlayerID:",
				inPlayerID.ToString(),
				"    inShipID:",
				inShipID.ToString()
			}));
		}
	}

	[PunRPC]
	public void ResetItemSortID(int inShipID, int inNetID)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		// Does nothing unless the NetID is in ComponentIDMap; otherwise the SortID is cleared to
		// -1 before ReSortItem runs for the item's SlotType.
		if (plshipInfoBase != null && plshipInfoBase.MyStats != null && plshipInfoBase.MyStats.ComponentIDMap != null && plshipInfoBase.MyStats.ComponentIDMap.ContainsKey(inNetID))
		{
			plshipInfoBase.MyStats.ComponentIDMap[inNetID].SortID = -1;
			plshipInfoBase.MyStats.ReSortItem(plshipInfoBase.MyStats.ComponentIDMap[inNetID], plshipInfoBase.MyStats.ComponentIDMap[inNetID].SlotType);
		}
	}

	[PunRPC]
	public void CaptainRearrangeShipComponent(int inShipID, int inCompANetID, int inCompBNetID, int inToSlotType, int inFromSlotType, int inToSlotID)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (plshipInfoBase != null && plshipInfoBase.MyStats != null && plshipInfoBase.MyStats.ComponentIDMap != null)
		{
			// With a second component ID the two are swapped: A takes the to-slot type, B the
			// from-slot type, and their SortIDs are exchanged; inToSlotID is only used in the
			// single-component branch.
			PLShipComponent plshipComponent = plshipInfoBase.MyStats.ComponentIDMap[inCompANetID];
			if (plshipComponent != null)
			{
				if (inCompBNetID != -1)
				{
					PLShipComponent plshipComponent2 = plshipInfoBase.MyStats.ComponentIDMap[inCompBNetID];
					if (plshipComponent2 != null)
					{
						plshipComponent2.SlotType = (ESlotType)inFromSlotType;
						plshipComponent.SlotType = (ESlotType)inToSlotType;
						int sortID = plshipComponent2.SortID;
						plshipComponent2.SortID = plshipComponent.SortID;
						// Example: A with SortID 2 and B with SortID 5 end as A at 5 and B at 2.
						plshipComponent.SortID = sortID;
						plshipInfoBase.MyStats.ReSortItem(plshipComponent, plshipComponent.SlotType);
						plshipInfoBase.MyStats.ReSortItem(plshipComponent2, plshipComponent2.SlotType);
						// Stamping ServerComponentUpdateTime is what makes
						// KeepSendingClientUpdatedInventory resend both components to ready
						// clients.
						plshipComponent.ServerComponentUpdateTime = Time.time;
						plshipComponent2.ServerComponentUpdateTime = Time.time;
						// If B's entry is null, the method falls through and A is left untouched.
						return;
					}
				}
				else
				{
					plshipComponent.SlotType = (ESlotType)inToSlotType;
					plshipComponent.SortID = inToSlotID;
					plshipInfoBase.MyStats.ReSortItem(plshipComponent, plshipComponent.SlotType);
					plshipComponent.ServerComponentUpdateTime = Time.time;
				}
			}
		}
	}
	
	[PunRPC]
	public void CaptainChangeItemVisualSlot(int inShipID, int inNetID, int inVisualSlot)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (plshipInfoBase != null && plshipInfoBase.MyStats != null && plshipInfoBase.MyStats.ComponentIDMap != null && plshipInfoBase.MyStats.ComponentIDMap.ContainsKey(inNetID))
		{
			if ((int)plshipInfoBase.MyStats.ComponentIDMap[inNetID].VisualSlotType != inVisualSlot)
			{
				plshipInfoBase.MyStats.ComponentIDMap[inNetID].VisualSlotType = (ESlotType)inVisualSlot;
			}
			// A new sort ID is set up and the item is re-sorted under its visual slot type even
			// when the visual slot did not change; the timestamp then queues it for resending.
			plshipInfoBase.MyStats.SetupNewSortID(plshipInfoBase.MyStats.ComponentIDMap[inNetID]);
			plshipInfoBase.MyStats.ReSortItem(plshipInfoBase.MyStats.ComponentIDMap[inNetID], plshipInfoBase.MyStats.ComponentIDMap[inNetID].VisualSlotType);
			plshipInfoBase.MyStats.ComponentIDMap[inNetID].ServerComponentUpdateTime = Time.time;
		}
	}

	[PunRPC]
	public void CaptainChangeItemSortID(int inShipID, int inNetID, int inSortID)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (plshipInfoBase != null && plshipInfoBase.MyStats != null && plshipInfoBase.MyStats.ComponentIDMap != null && plshipInfoBase.MyStats.ComponentIDMap.ContainsKey(inNetID))
		{
			// The requested SortID is taken only when the item has a Slot and its current SortID
			// is no greater than Slot.MaxItems; otherwise the item is re-sorted by SlotType and
			// inSortID is ignored. No timestamp is set, so the sender loop does not pick up this
			// change on its own.
			if (plshipInfoBase.MyStats.ComponentIDMap[inNetID].Slot != null && plshipInfoBase.MyStats.ComponentIDMap[inNetID].SortID <= plshipInfoBase.MyStats.ComponentIDMap[inNetID].Slot.MaxItems)
			{
				plshipInfoBase.MyStats.ComponentIDMap[inNetID].SortID = inSortID;
				return;
			}
			plshipInfoBase.MyStats.ReSortItem(plshipInfoBase.MyStats.ComponentIDMap[inNetID], plshipInfoBase.MyStats.ComponentIDMap[inNetID].SlotType);
		}
	}
	
	[PunRPC]
	public void CaptainFlushAirlockComponent(int inShipID, int inNetID, PhotonMessageInfo pmi)
	{
		// The sender comes from the message info; an unknown sender, or a player whose class ID is
		// not 0, leaves the ship untouched.
		PLPlayer playerForPhotonPlayer = GetPlayerForPhotonPlayer(pmi.sender);
		if (playerForPhotonPlayer == null || playerForPhotonPlayer.GetClassID() != 0)
		{
			return;
		}
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (plshipInfoBase != null && plshipInfoBase.MyStats != null && plshipInfoBase.MyStats.ComponentIDMap != null && plshipInfoBase.MyStats.ComponentIDMap.ContainsKey(inNetID))
		{
			plshipInfoBase.MyStats.RemoveShipComponentByNetID(inNetID);
		}
	}

	[PunRPC]
	public void CaptainSetOrderID(int inOrdersID)
	{
		// Runs only on an actual change, and the UI hook fires before the new ID is assigned, so
		// anything reading CaptainsOrdersID during that call still sees the previous value.
		if ((int)this.CaptainsOrdersID != inOrdersID)
		{
			this.LastCaptainOrderNetworkSetTime = Time.time;
			PLInGameUI.OnNewCaptainOrderID();
			this.CaptainsOrdersID = inOrdersID;
		}
	}

	[PunRPC]
	private void RemoveShipComponentByNetID(int inShipID, int NetID)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (plshipInfoBase != null && plshipInfoBase.MyStats != null)
		{
			// Removal is deferred so that it works even when the message adding this component has
			// not yet been applied locally.
			base.StartCoroutine(this.SafeLateRemoveShipComponentByNetID(plshipInfoBase, NetID));
		}
	}

	private IEnumerator SafeLateRemoveShipComponentByNetID(PLShipInfoBase ship, int NetID)
	{
		bool foundComp = false;
		int loops = 0;
		// Checks every 0.1 s for up to 100 tries, about 10 seconds. Each check is followed by a
		// wait, so a component first found on the fifth check, at about 0.4 s, is removed at about
		// 0.5 s.
		while (!foundComp && loops < 100)
		{
			int num = loops;
			loops = num + 1;
			if (ship != null)
			{
				foundComp = ship.MyStats.ComponentIDMap.ContainsKey(NetID);
			}
			yield return new WaitForSeconds(0.1f);
		}
		// If the NetID never shows up, or the ship reference is null, nothing is removed.
		if (foundComp)
		{
			ship.MyStats.RemoveShipComponentByNetID(NetID);
		}
		yield break;
	}

	[PunRPC]
	private void ClientGetUpdatedComponent(int inShipID, int Hash, int NetID, int inSortID)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (plshipInfoBase != null && plshipInfoBase.MyStats != null && plshipInfoBase.MyStats.ComponentIDMap != null)
		{
			// A fresh component is built from the hash as a template; its fields are either copied
			// onto the existing entry or the template itself is added.
			PLShipComponent plshipComponent = PLShipComponent.CreateShipComponentFromHash(Hash, null);
			if (plshipComponent != null)
			{
				PLSlot slot = plshipComponent.Slot;
				if (slot != null)
				{
					// Widens the slot so the incoming SortID fits; for example, a MaxItems of 8
					// with inSortID 10 becomes 10.
					slot.MaxItems = Mathf.Max(slot.MaxItems, inSortID);
				}
				if (plshipInfoBase.MyStats.ComponentIDMap.ContainsKey(NetID))
				{
					PLShipComponent plshipComponent2 = plshipInfoBase.MyStats.ComponentIDMap[NetID];
					// With the same SubType the existing object is updated in place, so references
					// to it stay valid; with a different SubType it is replaced by the new object
					// under the same NetID.
					if (plshipComponent2.SubType == plshipComponent.SubType)
					{
						plshipComponent2.Level = plshipComponent.Level;
						plshipComponent2.SubTypeData = plshipComponent.SubTypeData;
						plshipComponent2.VisualSlotType = plshipComponent.VisualSlotType;
						plshipComponent2.SortID = inSortID;
						plshipInfoBase.MyStats.ReSortItem(plshipComponent2, plshipComponent2.SlotType);
						return;
					}
					plshipInfoBase.MyStats.RemoveShipComponent(plshipComponent2);
					plshipInfoBase.MyStats.AddShipComponent(plshipComponent, NetID, plshipComponent.VisualSlotType);
					plshipComponent.SortID = inSortID;
					return;
				}
				else
				{
					// Not yet known locally: the new component is added under the server's NetID
					// and given the server's SortID.
					plshipInfoBase.MyStats.AddShipComponent(plshipComponent, NetID, plshipComponent.VisualSlotType);
					plshipComponent.SortID = inSortID;
				}
			}
		}
	}

	[PunRPC]
	private void ClientMovedProgram(int shipID, int netID, int index)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (plshipInfoBase != null && plshipInfoBase.MyStats != null && plshipInfoBase.MyStats.ComponentIDMap != null && plshipInfoBase.MyStats.ComponentIDMap.ContainsKey(netID))
		{
			// Swaps positions: the first program found at the target index takes the moved
			// program's old SortID, then the moved program takes the index. Example: moving from 1
			// to an occupied 3 leaves the occupant at 1 and the moved program at 3; if no program
			// is at index, the moved one simply takes it.
			PLWarpDriveProgram plwarpDriveProgram = (PLWarpDriveProgram)plshipInfoBase.MyStats.ComponentIDMap[netID];
			List<PLShipComponent> componentsOfType = plshipInfoBase.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false);
			using (List<PLShipComponent>.Enumerator enumerator = componentsOfType.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLShipComponent plshipComponent = enumerator.Current;
					if (plshipComponent != null && plshipComponent.SortID == index)
					{
						plshipComponent.SortID = plwarpDriveProgram.SortID;
						break;
					}
				}
			}
			if (plwarpDriveProgram != null)
			{
				plwarpDriveProgram.SortID = index;
			}
		}
	}

	[PunRPC]
	private void ClientMovedShipComponent(int shipID, int netID, int index)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (plshipInfoBase != null && plshipInfoBase.MyStats != null && plshipInfoBase.MyStats.ComponentIDMap != null && plshipInfoBase.MyStats.ComponentIDMap.ContainsKey(netID))
		{
			PLShipComponent plshipComponent = plshipInfoBase.MyStats.ComponentIDMap[netID];
			// Same swap as ClientMovedProgram, but among components sharing the moved component's
			// ActualSlotType.
			List<PLShipComponent> componentsOfType = plshipInfoBase.MyStats.GetComponentsOfType(plshipComponent.ActualSlotType, false);
			using (List<PLShipComponent>.Enumerator enumerator = componentsOfType.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLShipComponent plshipComponent2 = enumerator.Current;
					if (plshipComponent2 != null && plshipComponent2.SortID == index)
					{
						plshipComponent2.SortID = plshipComponent.SortID;
						break;
					}
				}
			}
			if (plshipComponent != null)
			{
				plshipComponent.SortID = index;
			}
		}
	}

	[PunRPC]
	private void ServerSendClientStarmap(PhotonMessageInfo pmi)
	{
		// Forwards the caller's message info to the ServerSendClientEntireStarmap coroutine.
		base.StartCoroutine(this.ServerSendClientEntireStarmap(pmi));
	}	
}
