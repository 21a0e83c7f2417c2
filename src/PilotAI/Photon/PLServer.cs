/*
 * Applies Photon RPCs that change the state of a ship, or of an encounter object, found by its
 * network ID: reactor cooling, startup switches, boot and warp-prime timing, crew control, active
 * scans, system damage, turret IDs, nuclear launches, missile targets, scrap spawning, mines and
 * level objectives. Most handlers look up the ship with PLEncounterManager.Instance.GetShipFromID
 * and do nothing if it isn't found. Handlers whose target may not be registered yet start
 * coroutines that poll for it at fixed intervals and give up after a set number of tries. On the
 * master client, some actions by a human player on team 0 send a notification RPC to the cached
 * friendly player of class 0, unless that player is the one who acted.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class PLServer : PLServerBase
{
	/// <summary>
	/// Waits for both ships and for the virus under sendQueueID in the sender's send queue, then
	/// records the infection on the enemy ship. If the enemy's virus slot has room, the virus is
	/// installed there; if not, the enemy's startup switch 0 is turned off. In both cases the
	/// sender is made hostile to the enemy. One totalLoops counter is shared by all three waits, so
	/// the limits apply to the total. For example, if the ship lookups take 350 polls, the virus
	/// wait can run for up to 850 more. Each poll yields 0.05 s, even right after a lookup
	/// succeeds.
	/// </summary>
	private IEnumerator LateVirusSuccess(int shipID, int enemyShipID, int sendQueueID, int inNetID)
	{
		PLShipInfoBase shipinfoBase = null;
		int totalLoops = 0;
		while (shipinfoBase == null)
		{
			shipinfoBase = PLEncounterManager.Instance.GetShipFromID(shipID);
			yield return new WaitForSeconds(0.05f);
			int previousLoops = totalLoops;
			totalLoops = previousLoops + 1;
			// The limit of 400 covers both ship waits together, which is about 20 s of polling
			// before the coroutine gives up.
			if (totalLoops > 400)
			{
				yield break;
			}
		}
		PLShipInfoBase enemyShip = null;
		while (enemyShip == null)
		{
			enemyShip = PLEncounterManager.Instance.GetShipFromID(enemyShipID);
			yield return new WaitForSeconds(0.05f);
			int previousLoops = totalLoops;
			totalLoops = previousLoops + 1;
			if (totalLoops > 400)
			{
				yield break;
			}
		}
		PLVirus plvirus = null;
		while (plvirus == null)
		{
			// ContainsKey is checked before the indexer, so a virus that hasn't been queued yet
			// just leads to another poll instead of an exception.
			if (shipinfoBase.VirusSendQueue.Forward.ContainsKey(sendQueueID))
			{
				plvirus = shipinfoBase.VirusSendQueue.Forward[sendQueueID];
			}
			yield return new WaitForSeconds(0.05f);
			int previousLoops = totalLoops;
			totalLoops = previousLoops + 1;
			// The virus wait allows up to 1200 polls in total, counting those already used by the
			// two ship waits, which is about 60 s overall.
			if (totalLoops > 1200)
			{
				yield break;
			}
		}
		// The sender and the infected ship ID are set before the slot check, so they are recorded
		// even when the virus can't be installed.
		plvirus.Sender = shipinfoBase;
		plvirus.InfectionCompletedOnShips.Add(enemyShip.ShipID);
		PLSlot slot = enemyShip.MyStats.GetSlot(ESlotType.E_COMP_VIRUS);
		// A null slot counts as full, so the ship goes through the shutdown branch.
		if (slot != null && slot.Count < slot.MaxItems)
		{
			enemyShip.MyStats.AddShipComponent(plvirus, inNetID, plvirus.ActualSlotType);
		}
		else
		{
			// The overload message is shown only on a client whose local player has class ID 0,
			// and only when the infected ship is the player ship.
			if (enemyShip != null && enemyShip.GetIsPlayerShip() && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
			{
				AddNotification("Ship has automatically shutdown due to active virus overload", -1, Instance.GetEstimatedServerMs() + 6000, false);
			}
			PLShipInfo plshipInfo = enemyShip as PLShipInfo;
			if (plshipInfo != null && plshipInfo.StartupSwitchBoard != null)
			{
				// Turning off switch 0 is the same change that SetStartupSwitchStatus reports as
				// the ship being "shut down".
				plshipInfo.StartupSwitchBoard.SetStatus(0, false);
			}
		}
		// Runs after either branch, so the enemy always marks the sender as hostile once both
		// ships and the virus are found.
		enemyShip.AddHostileShip(shipinfoBase);
		yield break;
	}

	/// <summary>
	/// Every client that receives this sets the flag, whether it is the master or not. Only the
	/// master sends the notification, and only when the value actually changes on the player ship.
	/// </summary>
	[PunRPC]
	public void SetReactorCoolingStatus(int shipID, bool status, PhotonMessageInfo pmi)
	{
		PLShipInfo plshipInfo = null;
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(shipID) as PLShipInfo);
		if (plshipInfo != null && plshipInfo.StartupSwitchBoard != null)
		{
			// The old value is compared before the assignment at the end of the method, so sending
			// the same status twice produces no notification.
			if (PhotonNetwork.isMasterClient && status != plshipInfo.ReactorCoolingEnabled && plshipInfo.GetIsPlayerShip())
			{
				PLPlayer playerForPhotonPlayer = GetPlayerForPhotonPlayer(pmi.sender);
				if (playerForPhotonPlayer != null && playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot)
				{
					// The notification goes to the cached friendly player of class 0 and is
					// skipped when that player made the change.
					PLPlayer cachedFriendlyPlayerOfClass = GetCachedFriendlyPlayerOfClass(0);
					if (cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass)
					{
						if (status)
						{
							// The arguments are the message, the acting player's ID, a time 6000
							// ms past the estimated server time, and a true flag.
							PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
							{
								"[PL] has enabled reactor safety",
								playerForPhotonPlayer.GetPlayerID(),
								GetEstimatedServerMs() + 6000,
								true
							});
						}
						else
						{
							PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
							{
								"[PL] has disabled reactor safety",
								playerForPhotonPlayer.GetPlayerID(),
								GetEstimatedServerMs() + 6000,
								true
							});
						}
					}
				}
			}
			plshipInfo.ReactorCoolingEnabled = status;
		}
	}

	/// <summary>
	/// Accepts any caller and passes the call to the ship if it exists.
	/// </summary>
	[PunRPC]
	public void ActivateCloakingSystem(int shipID)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (shipFromID != null)
		{
			shipFromID.ActivateCloakingSystem();
		}
	}

	/// <summary>
	/// A call with no sender is accepted only when this client is the master.
	/// </summary>
	[PunRPC]
	public void SetStartupSwitchStatus(int shipID, int switchID, bool status, PhotonMessageInfo pmi)
	{
		if (pmi.sender != null || PhotonNetwork.isMasterClient)
		{
			PLShipInfo plshipInfo = null;
			plshipInfo = (PLEncounterManager.Instance.GetShipFromID(shipID) as PLShipInfo);
			if (plshipInfo != null)
			{
				// For a drone, turning off switch 0 becomes ClientShipOverheat, and the method
				// returns before the switch board is touched.
				if (plshipInfo.IsDrone && switchID == 0 && !status)
				{
					this.ClientShipOverheat(plshipInfo.ShipID);
					return;
				}
				if (plshipInfo.StartupSwitchBoard != null)
				{
					// The current switch state is read before SetStatus runs below, so a
					// notification is sent only when the state really changes.
					if (PhotonNetwork.isMasterClient && status != plshipInfo.StartupSwitchBoard.GetStatus(switchID) && plshipInfo.GetIsPlayerShip())
					{
						PLPlayer playerForPhotonPlayer = GetPlayerForPhotonPlayer(pmi.sender);
						if (playerForPhotonPlayer != null && playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot)
						{
							PLPlayer cachedFriendlyPlayerOfClass = GetCachedFriendlyPlayerOfClass(0);
							if (cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass)
							{
								// actionText is "shut down" unless status is true. It is sent as
								// the fifth argument, after the message, player ID, time and flag.
								string actionText = "shut down";
								if (status)
								{
									actionText = "started up";
								}
								// Switch IDs other than 0, 1 and 2 send no notification but are
								// still applied below.
								switch (switchID)
								{
								case 0:
									PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
									{
										"[PL] [STR0] the ship",
										playerForPhotonPlayer.GetPlayerID(),
										GetEstimatedServerMs() + 6000,
										true,
										actionText
									});
									break;
								case 1:
									PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
									{
										"[PL] [STR0] the warp core",
										playerForPhotonPlayer.GetPlayerID(),
										GetEstimatedServerMs() + 6000,
										true,
										actionText
									});
									break;
								case 2:
									PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
									{
										"[PL] [STR0] the shields",
										playerForPhotonPlayer.GetPlayerID(),
										GetEstimatedServerMs() + 6000,
										true,
										actionText
									});
									break;
								}
							}
						}
					}
					plshipInfo.StartupSwitchBoard.SetStatus(switchID, status);
					// Stores Time.time on the network manager as the moment the last startup
					// status update was received. This happens only when a switch board exists.
					PLNetworkManager.Instance.LastFixedTime_RecievedStartupStatusUpdate = Time.time;
					return;
				}
			}
		}
		else
		{
			Debug.Log("SetStartupSwitchStatus blocked!");
		}
	}

	/// <summary>
	/// Accepted when the sender is the master or local, or when this client is the master.
	/// Otherwise the call is only logged. On acceptance the ship is marked as priming and the start
	/// time is stored unchanged.
	/// </summary>
	[PunRPC]
	public void SetLastStartWarpPrimeTime(int shipID, int startTime, PhotonMessageInfo pmi)
	{
		if ((pmi.sender != null && (pmi.sender.isMasterClient || pmi.sender.isLocal)) || PhotonNetwork.isMasterClient)
		{
			PLShipInfo plshipInfo = null;
			plshipInfo = (PLEncounterManager.Instance.GetShipFromID(shipID) as PLShipInfo);
			if (plshipInfo != null)
			{
				plshipInfo.IsPrimingWarpDrive = true;
				plshipInfo.LastStartWarpPrime = startTime;
				return;
			}
		}
		else
		{
			Debug.Log("SetLastStartWarpPrimeTime blocked!");
		}
	}

	/// <summary>
	/// Uses the same sender check as SetLastStartWarpPrimeTime. It marks the ship OS as booting and
	/// stores the start time that was passed in.
	/// </summary>
	[PunRPC]
	public void SetLastStartBootTime(int shipID, int startTime, PhotonMessageInfo pmi)
	{
		if ((pmi.sender != null && (pmi.sender.isMasterClient || pmi.sender.isLocal)) || PhotonNetwork.isMasterClient)
		{
			PLShipInfo plshipInfo = null;
			plshipInfo = (PLEncounterManager.Instance.GetShipFromID(shipID) as PLShipInfo);
			if (plshipInfo != null)
			{
				plshipInfo.IsShipOSBootingUp = true;
				plshipInfo.LastStartBootTime = startTime;
				return;
			}
		}
		else
		{
			Debug.Log("SetLastStartBootTime blocked!");
		}
	}

	/// <summary>
	/// Uses the same sender check. It copies status to CrewControlEnabled on the ship.
	/// </summary>
	[PunRPC]
	public void SetCrewControlStatus(int shipID, bool status, PhotonMessageInfo pmi)
	{
		if ((pmi.sender != null && (pmi.sender.isMasterClient || pmi.sender.isLocal)) || PhotonNetwork.isMasterClient)
		{
			PLShipInfo plshipInfo = null;
			plshipInfo = (PLEncounterManager.Instance.GetShipFromID(shipID) as PLShipInfo);
			if (plshipInfo != null)
			{
				plshipInfo.CrewControlEnabled = status;
				return;
			}
		}
		else
		{
			Debug.Log("SetCrewControlStatus blocked!");
		}
	}

	/// <summary>
	/// Clears at most the first four scan sensors. For example, a progress array of length 3 clears
	/// indices 0 to 2, and one of length 6 clears only 0 to 3. ActiveScanSensorCurrentStatus must
	/// be at least as long as the progress array.
	/// </summary>
	[PunRPC]
	public void CancelActiveScan(int shipID)
	{
		PLShipInfoBase shipinfoBase = null;
		shipinfoBase = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (shipinfoBase != null)
		{
			int count = Mathf.Min(4, shipinfoBase.ActiveScanSensorCurrentProgress.Length);
			for (int i = 0; i < count; i++)
			{
				shipinfoBase.ActiveScanSensorCurrentStatus[i] = false;
				shipinfoBase.ActiveScanSensorCurrentProgress[i] = 0f;
			}
		}
	}

	/// <summary>
	/// Damage is applied on every client that receives this. The friendly-fire notification that
	/// follows returns early on non-master clients.
	/// </summary>
	[PunRPC]
	public void SystemTakeBoltDamage(float inDmg, int shipID, int systemID, int gunNetID, int inBoltID, PhotonMessageInfo pmi)
	{
		PLShipInfo plshipInfo = null;
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(shipID) as PLShipInfo);
		if (plshipInfo != null && plshipInfo.GetSystemFromID(systemID) != null)
		{
			plshipInfo.GetSystemFromID(systemID).TakeBoltDamage(inDmg, gunNetID, inBoltID);
			if (plshipInfo.GetIsPlayerShip())
			{
				this.SendSystemDmgNotification(GetPlayerForPhotonPlayer(pmi.sender), systemID, plshipInfo);
			}
		}
	}

	/// <summary>
	/// Does nothing off the master client. It only reports damage done by a human on team 0 who
	/// isn't the cached class-0 player.
	/// </summary>
	public void SendSystemDmgNotification(PLPlayer playerSentDamageMsg, int systemID, PLShipInfo ship)
	{
		if (!PhotonNetwork.isMasterClient)
		{
			return;
		}
		if (playerSentDamageMsg != null && playerSentDamageMsg.TeamID == 0 && !playerSentDamageMsg.IsBot)
		{
			PLPlayer cachedFriendlyPlayerOfClass = GetCachedFriendlyPlayerOfClass(0);
			if (cachedFriendlyPlayerOfClass != null && playerSentDamageMsg != cachedFriendlyPlayerOfClass)
			{
				// Switches on the resolved system's own SystemID, not on the systemID argument.
				// Values 0 to 3 match the Engineering, Weapons, Life Support and Computer Sys
				// messages, and any other value sends nothing.
				switch (ship.GetSystemFromID(systemID).SystemID)
				{
				case 0:
					PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
					{
						"[PL] has attacked a friendly ship system: Engineering",
						playerSentDamageMsg.GetPlayerID(),
						GetEstimatedServerMs() + 6000,
						true
					});
					return;
				case 1:
					PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
					{
						"[PL] has attacked a friendly ship system: Weapons",
						playerSentDamageMsg.GetPlayerID(),
						GetEstimatedServerMs() + 6000,
						true
					});
					return;
				case 2:
					PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
					{
						"[PL] has attacked a friendly ship system: Life Support",
						playerSentDamageMsg.GetPlayerID(),
						GetEstimatedServerMs() + 6000,
						true
					});
					return;
				case 3:
					PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
					{
						"[PL] has attacked a friendly ship system: Computer Sys",
						playerSentDamageMsg.GetPlayerID(),
						GetEstimatedServerMs() + 6000,
						true
					});
					return;
				default:
					return;
				}
			}
		}
	}

	/// <summary>
	/// Marks one sensor as active and resets its progress to 0. An index outside the progress array
	/// is ignored.
	/// </summary>
	[PunRPC]
	public void StartActiveScan(int shipID, int inScanID)
	{
		PLShipInfoBase shipinfoBase = null;
		shipinfoBase = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (shipinfoBase != null && inScanID >= 0 && inScanID < shipinfoBase.ActiveScanSensorCurrentProgress.Length)
		{
			shipinfoBase.ActiveScanSensorCurrentStatus[inScanID] = true;
			shipinfoBase.ActiveScanSensorCurrentProgress[inScanID] = 0f;
		}
	}

	/// <summary>
	/// Both ships must exist. The target is assigned after StartActiveScan is called, even if that
	/// call ignored an out-of-range scan index.
	/// </summary>
	[PunRPC]
	public void StartTargetedActiveScan_Ship(int shipID, int inScanID, int targetShipID)
	{
		PLShipInfoBase shipinfoBase = null;
		shipinfoBase = PLEncounterManager.Instance.GetShipFromID(shipID);
		PLShipInfoBase targetShip = null;
		targetShip = PLEncounterManager.Instance.GetShipFromID(targetShipID);
		if (shipinfoBase != null && targetShip != null)
		{
			this.StartActiveScan(shipID, inScanID);
			shipinfoBase.ActiveScanTargetObject = targetShip.MySensorObjectShip;
		}
	}

	/// <summary>
	/// Uses the first sensor object that is a planet. If there is none, no scan starts and the
	/// target stays as it was.
	/// </summary>
	[PunRPC]
	public void StartTargetedActiveScan_Planet(int shipID, int inScanID)
	{
		PLShipInfoBase shipinfoBase = null;
		shipinfoBase = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (shipinfoBase != null)
		{
			foreach (PLSensorObject plsensorObject in shipinfoBase.GetAllSensorObjects())
			{
				if (plsensorObject.IsPlanet())
				{
					this.StartActiveScan(shipID, inScanID);
					shipinfoBase.ActiveScanTargetObject = plsensorObject;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Answers only the caller with the turret's TurretID, and ClientGetTurretID stores it there.
	/// The component under inNetID is cast straight to PLTurret, so the ID has to name a turret.
	/// </summary>
	[PunRPC]
	private void ServerSendTurretID(int inShipID, int inNetID, PhotonMessageInfo pmi)
	{
		PLShipInfoBase shipinfoBase = null;
		shipinfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipinfoBase != null && shipinfoBase.MyStats != null && shipinfoBase.MyStats.ComponentIDMap.ContainsKey(inNetID))
		{
			PLTurret plturret = (PLTurret)shipinfoBase.MyStats.ComponentIDMap[inNetID];
			if (plturret != null)
			{
				base.photonView.RPC("ClientGetTurretID", pmi.sender, new object[]
				{
					inShipID,
					inNetID,
					plturret.TurretID
				});
			}
		}
	}

	/// <summary>
	/// Works like ServerSendTurretID but replies with AutoTurretID, which ClientGetAutoTurretID
	/// receives.
	/// </summary>
	[PunRPC]
	private void ServerSendAutoTurretID(int inShipID, int inNetID, PhotonMessageInfo pmi)
	{
		PLShipInfoBase shipinfoBase = null;
		shipinfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipinfoBase != null && shipinfoBase.MyStats != null && shipinfoBase.MyStats.ComponentIDMap.ContainsKey(inNetID))
		{
			PLTurret plturret = (PLTurret)shipinfoBase.MyStats.ComponentIDMap[inNetID];
			if (plturret != null)
			{
				base.photonView.RPC("ClientGetAutoTurretID", pmi.sender, new object[]
				{
					inShipID,
					inNetID,
					plturret.AutoTurretID
				});
			}
		}
	}

	/// <summary>
	/// Stores the auto-turret ID from the server reply on the matching local turret.
	/// </summary>
	[PunRPC]
	private void ClientGetAutoTurretID(int inShipID, int inNetID, int inTurretID)
	{
		PLShipInfoBase shipinfoBase = null;
		shipinfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipinfoBase != null && shipinfoBase.MyStats != null && shipinfoBase.MyStats.ComponentIDMap.ContainsKey(inNetID))
		{
			PLTurret plturret = (PLTurret)shipinfoBase.MyStats.ComponentIDMap[inNetID];
			if (plturret != null)
			{
				plturret.AutoTurretID = inTurretID;
			}
		}
	}

	/// <summary>
	/// Stores the turret ID from the server reply on the matching local turret.
	/// </summary>
	[PunRPC]
	private void ClientGetTurretID(int inShipID, int inNetID, int inTurretID)
	{
		PLShipInfoBase shipinfoBase = null;
		shipinfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipinfoBase != null && shipinfoBase.MyStats != null && shipinfoBase.MyStats.ComponentIDMap.ContainsKey(inNetID))
		{
			PLTurret plturret = (PLTurret)shipinfoBase.MyStats.ComponentIDMap[inNetID];
			if (plturret != null)
			{
				plturret.TurretID = inTurretID;
			}
		}
	}

	/// <summary>
	/// A net ID of -1 unloads the device. An ID that doesn't resolve to a PLNuclearDevice leaves
	/// the previous selection in place.
	/// </summary>
	[PunRPC]
	private void NuclearStage_SelectDevice(int inShipID, int inNetID)
	{
		PLShipInfoBase shipinfoBase = null;
		shipinfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipinfoBase != null && shipinfoBase.MyStats != null)
		{
			if (inNetID != -1)
			{
				PLNuclearDevice plnuclearDevice = shipinfoBase.MyStats.GetComponentFromNetID(inNetID) as PLNuclearDevice;
				if (plnuclearDevice != null)
				{
					shipinfoBase.LoadedNuclearDevice = plnuclearDevice;
				}
			}
			else
			{
				shipinfoBase.LoadedNuclearDevice = null;
			}
		}
	}

	/// <summary>
	/// Stores the stage number as given. Nuclear_Launch runs only when the stage is 2.
	/// </summary>
	[PunRPC]
	private void NuclearStage_Change(int inShipID, int newNuclearStage)
	{
		PLShipInfoBase shipinfoBase = null;
		shipinfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipinfoBase != null)
		{
			shipinfoBase.NuclearLaunchStage = newNuclearStage;
		}
	}

	/// <summary>
	/// A launch needs stage 2, a loaded device and no nuke already active.
	/// </summary>
	[PunRPC]
	private void Nuclear_Launch(int inShipID, int inTargetShipID, PhotonMessageInfo pmi)
	{
		PLShipInfo plshipInfo = null;
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
		if (plshipInfo != null && plshipInfo.NuclearLaunchStage == 2 && plshipInfo.LoadedNuclearDevice != null && plshipInfo.ActiveNuke == null)
		{
			plshipInfo.DoNukeLaunch(inTargetShipID, plshipInfo.LoadedNuclearDevice);
			// The cloak is dropped unless it was turned on within the last 2 s. For example, a
			// cloak activated at 10.0 s is kept at 11.5 s but dropped at 12.5 s.
			if (Time.time - plshipInfo.LastCloakingSystemActivatedTime > 2f)
			{
				plshipInfo.SetIsCloakingSystemActive(false);
			}
			if (PhotonNetwork.isMasterClient && plshipInfo.GetIsPlayerShip())
			{
				PLPlayer playerForPhotonPlayer = GetPlayerForPhotonPlayer(pmi.sender);
				if (playerForPhotonPlayer != null && playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot)
				{
					PLPlayer cachedFriendlyPlayerOfClass = GetCachedFriendlyPlayerOfClass(0);
					if (cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass)
					{
						// This notification uses a 3000 ms offset and passes the device's
						// untranslated name as the string argument.
						PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
						{
							"[PL] has launched the nuclear device: [STR0]",
							playerForPhotonPlayer.GetPlayerID(),
							GetEstimatedServerMs() + 3000,
							true,
							plshipInfo.LoadedNuclearDevice.Name_NoTranslation
						});
					}
				}
			}
		}
	}

	/// <summary>
	/// The mega turret fires only when both net IDs resolve to a component of the expected type on
	/// that ship.
	/// </summary>
	[PunRPC]
	private void MegaTurret_MissileLaunch(int inShipID, int inMegaTurretNetID, int inMissleLauncherNetID, int inTargetShipID)
	{
		PLShipInfoBase shipinfoBase = null;
		shipinfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipinfoBase != null)
		{
			PLTurret megaTurret = shipinfoBase.MyStats.GetComponentFromNetID<PLTurret>(inMegaTurretNetID);
			PLTrackerMissile missileLauncher = shipinfoBase.MyStats.GetComponentFromNetID<PLTrackerMissile>(inMissleLauncherNetID);
			if (megaTurret != null && missileLauncher != null)
			{
				megaTurret.ServerFireMissile(missileLauncher, inTargetShipID);
			}
		}
	}

	/// <summary>
	/// Uses the same sender check as the other restricted setters. It stores inTargetID as the
	/// launcher's targeted system.
	/// </summary>
	[PunRPC]
	private void SetShipMissileLauncherTarget(int inShipID, int inMissileNetID, int inTargetID, PhotonMessageInfo pmi)
	{
		if ((pmi.sender != null && (pmi.sender.isMasterClient || pmi.sender.isLocal)) || PhotonNetwork.isMasterClient)
		{
			PLShipInfoBase shipinfoBase = null;
			shipinfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
			if (shipinfoBase != null && shipinfoBase.MyStats != null)
			{
				PLTrackerMissile missileLauncher = shipinfoBase.MyStats.GetComponentFromNetID<PLTrackerMissile>(inMissileNetID);
				if (missileLauncher != null)
				{
					missileLauncher.TargetedSystemID = inTargetID;
				}
			}
		}
		else
		{
			Debug.Log("SetShipMissileLauncherTarget blocked!");
		}
	}

	/// <summary>
	/// Spawns scrap only while GetCPEI returns an encounter, which the new object is registered
	/// with. The rotation is random. The scrap is pushed with magnitude 2 along the direction from
	/// inShipLoc to inLocation, with the force applied at inShipLoc.
	/// </summary>
	[PunRPC]
	private void CreateSpecificShipScrapAtLocation(Vector3 inLocation, Vector3 inShipLoc, int inHash, bool forceComp)
	{
		if (PLEncounterManager.Instance.GetCPEI() != null)
		{
			PLSpaceScrap component = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.ScrapPrefab, inLocation, PLGlobal.SafeLookRotation(UnityEngine.Random.onUnitSphere)).GetComponent<PLSpaceScrap>();
			if (component != null)
			{
				// A specific component is used only when forceComp is set and the hash isn't -1.
				// The hash is stored either way.
				component.IsSpecificComponentScrap = (forceComp && inHash != -1);
				component.SpecificComponent_CompHash = inHash;
				component.GetComponent<Rigidbody>().AddForceAtPosition((inLocation - inShipLoc).normalized * 2f, inShipLoc);
				component.CanGiveComponent = true;
				PLSpecialEncounterNetObject.InitNewObject(component, PLEncounterManager.Instance.GetCPEI());
			}
		}
	}

	/// <summary>
	/// Works like CreateSpecificShipScrapAtLocation but pushes away from the ship's exterior
	/// position, can't give a component, and is scaled to 0.8 when smallSize is set.
	/// </summary>
	[PunRPC]
	private void CreateSpaceScrapAtLocation(Vector3 inLocation, int shipID, bool smallSize)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (PLEncounterManager.Instance.GetCPEI() != null && shipFromID != null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.ScrapPrefab, inLocation, PLGlobal.SafeLookRotation(UnityEngine.Random.onUnitSphere));
			if (smallSize)
			{
				gameObject.transform.localScale *= 0.8f;
			}
			PLSpaceScrap component = gameObject.GetComponent<PLSpaceScrap>();
			if (component != null)
			{
				component.IsSpecificComponentScrap = false;
				component.CanGiveComponent = false;
				component.GetComponent<Rigidbody>().AddForceAtPosition((inLocation - shipFromID.Exterior.transform.position).normalized * 2f, shipFromID.Exterior.transform.position);
				PLSpecialEncounterNetObject.InitNewObject(component, PLEncounterManager.Instance.GetCPEI());
			}
		}
	}

	/// <summary>
	/// Runs only while an unexploded nuke is active and a device is loaded. The explosion RPC goes
	/// to the other clients first and is then run locally by a direct call, because
	/// PhotonTargets.Others leaves out this client.
	/// </summary>
	[PunRPC]
	private void Nuclear_DetonateDevice(int inShipID, PhotonMessageInfo pmi)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID != null && shipFromID.ActiveNuke != null && shipFromID.LoadedNuclearDevice != null && !shipFromID.ActiveNuke.IsExploded())
		{
			if (PhotonNetwork.isMasterClient && shipFromID.GetIsPlayerShip())
			{
				PLPlayer playerForPhotonPlayer = GetPlayerForPhotonPlayer(pmi.sender);
				if (playerForPhotonPlayer != null && playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot)
				{
					PLPlayer cachedFriendlyPlayerOfClass = GetCachedFriendlyPlayerOfClass(0);
					if (cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass)
					{
						PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
						{
							"[PL] has detonated the nuclear device: [STR0]",
							playerForPhotonPlayer.GetPlayerID(),
							GetEstimatedServerMs() + 3000,
							true,
							shipFromID.LoadedNuclearDevice.Name_NoTranslation
						});
					}
				}
			}
			base.photonView.RPC("Nuclear_ClientDetonateDevice", PhotonTargets.Others, new object[]
			{
				inShipID,
				shipFromID.LoadedNuclearDevice.NetID
			});
			this.Nuclear_ClientDetonateDevice(inShipID, shipFromID.LoadedNuclearDevice.NetID);
		}
	}

	/// <summary>
	/// Creates the explosion prefab at pos, using this object's rotation, and plays the given sound
	/// event on it.
	/// </summary>
	[PunRPC]
	private void Nuclear_Explosion(Vector3 pos, string explosionSFX)
	{
		GameObject explosion = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.NukeExplosion, pos, base.transform.rotation);
		PLMusic.PostEvent(explosionSFX, explosion);
	}

	/// <summary>
	/// Explodes the ship's active nuke where it is, passing null and a zero vector.
	/// </summary>
	[PunRPC]
	private void Nuclear_ClientDetonateDevice(int inShipID, int inLoadedDeviceNetID)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		Debug.Log("Nuclear_ClientDetonateDevice");
		if (shipFromID != null && shipFromID.ActiveNuke != null)
		{
			shipFromID.ActiveNuke.Explode(null, shipFromID.ActiveNuke.transform.position, Vector3.zero);
		}
	}

	/// <summary>
	/// Passes the switch index to the activator without checking it.
	/// </summary>
	[PunRPC]
	private void NuclearStage_SwitchOpen(int inShipID, int inSwitchIndex)
	{
		PLShipInfo plshipInfo = null;
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
		if (plshipInfo != null && plshipInfo.NukeActivator != null)
		{
			plshipInfo.NukeActivator.OpenSwitch(inSwitchIndex);
		}
	}

	/// <summary>
	/// Calls Explode if the ID resolves to a planet mine.
	/// </summary>
	[PunRPC]
	private void PlanetMineExplode(int inSpecialEncounterNetID)
	{
		PLPlanetMine plplanetMine = PLSpecialEncounterNetObject.GetObjectAtID(inSpecialEncounterNetID) as PLPlanetMine;
		if (plplanetMine != null)
		{
			plplanetMine.Explode();
		}
	}

	[PunRPC]
	private void FlagObj_PSBeenInVolume(int objID)
	{
		base.StartCoroutine(this.LateFlagObj_PSBeenInVolume(objID));
	}

	/// <summary>
	/// Checks every 0.5 s. The limit is tested before the counter is increased, so it waits up to
	/// 102 times, about 51 s, before giving up quietly.
	/// </summary>
	private IEnumerator LateFlagObj_PSBeenInVolume(int objID)
	{
		PLSpaceLevelObjective plspaceLevelObjective = PLSpaceLevelObjective.GetObjectiveFromObjID(objID);
		int loops = 0;
		while (plspaceLevelObjective == null)
		{
			yield return new WaitForSeconds(0.5f);
			plspaceLevelObjective = PLSpaceLevelObjective.GetObjectiveFromObjID(objID);
			if (loops > 100)
			{
				break;
			}
			int previousLoops = loops;
			loops = previousLoops + 1;
		}
		if (plspaceLevelObjective != null)
		{
			plspaceLevelObjective.FlagPSHasBeenInVolume();
		}
		yield break;
	}

	[PunRPC]
	private void FlagObj_HasStarted(int objID)
	{
		base.StartCoroutine(this.LateFlagObj_HasStarted(objID));
	}

	/// <summary>
	/// Polls the same way as LateFlagObj_PSBeenInVolume, but flags that the objective has started.
	/// </summary>
	private IEnumerator LateFlagObj_HasStarted(int objID)
	{
		PLSpaceLevelObjective plspaceLevelObjective = PLSpaceLevelObjective.GetObjectiveFromObjID(objID);
		int loops = 0;
		while (plspaceLevelObjective == null)
		{
			yield return new WaitForSeconds(0.5f);
			plspaceLevelObjective = PLSpaceLevelObjective.GetObjectiveFromObjID(objID);
			if (loops > 100)
			{
				break;
			}
			int previousLoops = loops;
			loops = previousLoops + 1;
		}
		if (plspaceLevelObjective != null)
		{
			plspaceLevelObjective.FlagPSHasStarted();
		}
		yield break;
	}

	[PunRPC]
	private void AssociateShipWithSpawner(int shipID, int spawnerID)
	{
		base.StartCoroutine(this.LateAssociateShipWithSpawner(shipID, spawnerID));
	}

	/// <summary>
	/// Waits 1 s first, then polls every 0.5 s until the ship and the spawner both resolve. Like
	/// the objective coroutines, it stops after 102 waits and does nothing if either one is still
	/// missing.
	/// </summary>
	private IEnumerator LateAssociateShipWithSpawner(int shipID, int spawnerID)
	{
		yield return new WaitForSeconds(1f);
		PLShipInfoBase shipinfoBase = PLEncounterManager.Instance.GetShipFromID(shipID);
		PLShipSpawner spawner = PLShipSpawner.GetSpawnerOfID(spawnerID);
		int loops = 0;
		while (shipinfoBase == null || spawner == null)
		{
			yield return new WaitForSeconds(0.5f);
			shipinfoBase = PLEncounterManager.Instance.GetShipFromID(shipID);
			spawner = PLShipSpawner.GetSpawnerOfID(spawnerID);
			if (loops > 100)
			{
				break;
			}
			int previousLoops = loops;
			loops = previousLoops + 1;
		}
		if (spawner != null && shipinfoBase != null)
		{
			spawner.SetMySpawnedShip(shipinfoBase);
		}
		yield break;
	}

	/// <summary>
	/// Skips mines that are already exploded, so this RPC calls Explode at most once per mine.
	/// </summary>
	[PunRPC]
	private void ProximityMineExplode(int inSpecialEncounterNetID)
	{
		PLProximityMine plproximityMine = PLSpecialEncounterNetObject.GetObjectAtID(inSpecialEncounterNetID) as PLProximityMine;
		if (plproximityMine != null && !plproximityMine.Exploded)
		{
			plproximityMine.Explode();
		}
	}

	/// <summary>
	/// Calls Explode if the ID resolves to an infected mine.
	/// </summary>
	[PunRPC]
	private void InfectedMineExplode(int inSpecialEncounterNetID)
	{
		PLInfectedMine plinfectedMine = PLSpecialEncounterNetObject.GetObjectAtID(inSpecialEncounterNetID) as PLInfectedMine;
		if (plinfectedMine != null)
		{
			plinfectedMine.Explode();
		}
	}

	[PunRPC]
	private void InfectedMineLateExplode(int inSpecialEncounterNetID)
	{
		base.StartCoroutine(this.SafeInfectedMineLateExplode(inSpecialEncounterNetID));
	}

	/// <summary>
	/// Looks the mine up again up to 100 times, once every 0.2 s, which is about 20 s. If found, it
	/// only sets the Exploded flag and doesn't call Explode.
	/// </summary>
	private IEnumerator SafeInfectedMineLateExplode(int inSpecialEncounterNetID)
	{
		PLInfectedMine mine = PLSpecialEncounterNetObject.GetObjectAtID(inSpecialEncounterNetID) as PLInfectedMine;
		for (int loops = 0; mine == null && loops < 100; loops++)
		{
			mine = (PLSpecialEncounterNetObject.GetObjectAtID(inSpecialEncounterNetID) as PLInfectedMine);
			yield return new WaitForSeconds(0.2f);
		}
		if (mine != null)
		{
			mine.Exploded = true;
		}
		yield break;
	}

	[PunRPC]
	private void ScrapLateCollected(int inSpecialEncounterNetID)
	{
		base.StartCoroutine(this.SafeScrapLateCollected(inSpecialEncounterNetID));
	}

	/// <summary>
	/// Polls the same way as SafeInfectedMineLateExplode, and marks the scrap as collected if it is
	/// found.
	/// </summary>
	private IEnumerator SafeScrapLateCollected(int inSpecialEncounterNetID)
	{
		PLSpaceScrap scrap = PLSpecialEncounterNetObject.GetObjectAtID(inSpecialEncounterNetID) as PLSpaceScrap;
		for (int loops = 0; scrap == null && loops < 100; loops++)
		{
			scrap = (PLSpecialEncounterNetObject.GetObjectAtID(inSpecialEncounterNetID) as PLSpaceScrap);
			yield return new WaitForSeconds(0.2f);
		}
		if (scrap != null)
		{
			scrap.Collected = true;
		}
		yield break;
	}

	[PunRPC]
	private void ProximityMineLateExplode(int inSpecialEncounterNetID)
	{
		base.StartCoroutine(this.SafeProximityMineLateExplode(inSpecialEncounterNetID));
	}

	/// <summary>
	/// Polls the same way for a proximity mine and only sets its Exploded flag.
	/// </summary>
	private IEnumerator SafeProximityMineLateExplode(int inSpecialEncounterNetID)
	{
		PLProximityMine mine = PLSpecialEncounterNetObject.GetObjectAtID(inSpecialEncounterNetID) as PLProximityMine;
		for (int loops = 0; mine == null && loops < 100; loops++)
		{
			mine = (PLSpecialEncounterNetObject.GetObjectAtID(inSpecialEncounterNetID) as PLProximityMine);
			yield return new WaitForSeconds(0.2f);
		}
		if (mine != null)
		{
			mine.Exploded = true;
		}
		yield break;
	}
}
