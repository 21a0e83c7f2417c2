/*
 * Server-side handlers for a networked ship game, mostly Photon RPCs that apply a change to a ship
 * looked up by ID and quietly ignore unknown IDs. Several handlers also send a short notification
 * to the cached friendly player of class 0 when a different human team-0 player changes a system.
 * The periodic Heartbeat streams ship state to other clients through SendHeartbeatForShip and
 * converts crew XP into levels. SendQueuedRPCCalls drops repeated queued calls before sending the
 * rest. A warp runs through the SafeNetworkBeginWarp coroutine, which waits for the ship objects
 * to exist and then starts DelayedSetWarpTravelDist. Players, ships and the AuxConfig bitmask are
 * the state these methods share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Photon;
using UnityEngine;

public partial class PLServer : PLServerBase
{
	/// <summary>
	/// Sets one bit of the ship's AuxConfig byte, with switchID as the bit index; for example,
	/// switchID 5 ORs in 1 &lt;&lt; 5 = 32. The "on" sound plays on the aux reactor screen and on
	/// every cloned screen whose MyTargetScreen is that screen, so each mirrored copy clicks too.
	/// </summary>
	[PunRPC]
	public void SetAuxReactorConfigOn(int inShipID, int switchID)
	{
		PLShipInfo plshipInfo = null;
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
		if (plshipInfo != null)
		{
			plshipInfo.AuxConfig |= (byte)(1 << switchID);
			PLEngineerAuxReactorScreen componentInChildren = plshipInfo.InteriorDynamic.GetComponentInChildren<PLEngineerAuxReactorScreen>();
			if (componentInChildren != null)
			{
				PLMusic.PostEvent("play_ship_generic_internal_computer_ui_on", componentInChildren.gameObject);
				foreach (PLClonedScreen plclonedScreen in PLClonedScreen.AllClonedScreens)
				{
					if (plclonedScreen != null && plclonedScreen.MyTargetScreen == componentInChildren)
					{
						PLMusic.PostEvent("play_ship_generic_internal_computer_ui_on", plclonedScreen.gameObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears one AuxConfig bit, but the notification block runs first, so its active-system check
	/// still sees the state from before this call.
	/// </summary>
	[PunRPC]
	public void SetAuxReactorConfigOff(int inShipID, int switchID, PhotonMessageInfo pmi)
	{
		PLShipInfo plshipInfo = null;
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
		if (plshipInfo != null)
		{
			if (pmi.sender != null && plshipInfo.IsAuxSystemActive(switchID) && plshipInfo != null && plshipInfo.GetIsPlayerShip())
			{
				PLPlayer playerForPhotonPlayer = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
				if (playerForPhotonPlayer != null && playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot)
				{
					PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
					if (cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass)
					{
						// Only switches 1 and 5 produce a message; turning off any other aux
						// system sends nothing.
						switch (switchID)
						{
						case 1:
							// "[PL]" is filled from the sender's player ID. The notification's
							// time value is the estimated server time plus 6000 ms.
							PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
							{
								"[PL] turned off the Oxygen Gen. aux system",
								playerForPhotonPlayer.GetPlayerID(),
								PLServer.Instance.GetEstimatedServerMs() + 6000,
								true
							});
							break;
						case 5:
							PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
							{
								"[PL] turned off the Cyberdefense aux system",
								playerForPhotonPlayer.GetPlayerID(),
								PLServer.Instance.GetEstimatedServerMs() + 6000,
								true
							});
							break;
						}
					}
				}
			}
			// Clears the bit with an inverted mask; for switchID 1 the mask is ~2 = 0xFD, so
			// 0b00100010 becomes 0b00100000.
			plshipInfo.AuxConfig &= (byte)(~(byte)(1 << switchID));
			PLEngineerAuxReactorScreen componentInChildren = plshipInfo.InteriorDynamic.GetComponentInChildren<PLEngineerAuxReactorScreen>();
			if (componentInChildren != null)
			{
				PLMusic.PostEvent("play_ship_generic_internal_computer_ui_off", componentInChildren.gameObject);
				foreach (PLClonedScreen plclonedScreen in PLClonedScreen.AllClonedScreens)
				{
					if (plclonedScreen != null && plclonedScreen.MyTargetScreen == componentInChildren)
					{
						PLMusic.PostEvent("play_ship_generic_internal_computer_ui_off", plclonedScreen.gameObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Packs the ship's state into two unreliable updates. Part one carries the health of system
	/// IDs 0 to 3, using 0 for any that is not a PLMainSystem, plus oxygen, reactor, coolant, aux
	/// bits, selected launcher and cloak flags. Part two carries hull, shields and power levels.
	/// Startup switches and tracker missile targets are resent only at random, to spread that
	/// traffic out.
	/// </summary>
	public void SendHeartbeatForShip(PLShipInfoBase inInfo)
	{
		if (inInfo != null && inInfo.MyStats != null)
		{
			float[] array = new float[4];
			for (int i = 0; i < 4; i++)
			{
				PLMainSystem pLMainSystem = inInfo.GetSystemFromID(i) as PLMainSystem;
				if (pLMainSystem)
				{
					array[i] = (float)pLMainSystem.Health;
				}
				else
				{
					array[i] = 0f;
				}
			}
			// With no shield generator fitted, the minimum integrity sent is 0.
			PLShieldGenerator shipComponent = inInfo.MyStats.GetShipComponent<PLShieldGenerator>(ESlotType.E_COMP_SHLD, false);
			int num = 0;
			if (shipComponent != null)
			{
				num = shipComponent.MinIntegrityToCreateBubble;
			}
			// When no missile launcher is selected, its NetID is sent as -1.
			PLServer.Instance.SendUnreliableShipHeartbeatPartOneUpdateToOthers(inInfo.ShipID, array[0], array[1], array[2], array[3], inInfo.MyStats.OxygenLevel, inInfo.MyStats.ReactorTempCurrent, inInfo.ReactorCoolantLevelPercent, inInfo.ReactorCoolingPumpState, inInfo.AuxConfig, (inInfo.SelectedMissileLauncher != null) ? inInfo.SelectedMissileLauncher.NetID : -1, num, inInfo.GetIsCloakingSystemActive(), inInfo.GetIsCloakingSystemBeingPrimed(), inInfo.Reactor_OCActive, inInfo.MyStats.ReactorTempVel);
			// Part two is skipped when SystemPowerLevels is empty; otherwise it reads indices 0 to
			// 3.
			if (inInfo.SystemPowerLevels.Length != 0)
			{
				PLServer.Instance.SendUnreliableShipHeartbeatPartTwoUpdateToOthers(inInfo.ShipID, inInfo.MyStats.HullCurrent, inInfo.MyStats.ShieldsCurrent, inInfo.SystemPowerLevels[0], inInfo.SystemPowerLevels[1], inInfo.SystemPowerLevels[2], inInfo.SystemPowerLevels[3], inInfo.ReactorTotalPowerLimitPercent);
			}
			PLShipInfo plshipInfo = inInfo as PLShipInfo;
			if (plshipInfo != null && plshipInfo.StartupSwitchBoard != null)
			{
				// Random.Range with ints excludes its upper bound, so this matches 1 of 25 values
				// and each switch is resent about once every 25 heartbeats.
				if (UnityEngine.Random.Range(0, 25) == 1)
				{
					this.photonView.RPC("SetStartupSwitchStatus", PhotonTargets.Others, new object[]
					{
						inInfo.ShipID,
						0,
						plshipInfo.StartupSwitchBoard.GetStatus(0)
					});
				}
				if (UnityEngine.Random.Range(0, 25) == 1)
				{
					this.photonView.RPC("SetStartupSwitchStatus", PhotonTargets.Others, new object[]
					{
						inInfo.ShipID,
						1,
						plshipInfo.StartupSwitchBoard.GetStatus(1)
					});
				}
				if (UnityEngine.Random.Range(0, 25) == 1)
				{
					this.photonView.RPC("SetStartupSwitchStatus", PhotonTargets.Others, new object[]
					{
						inInfo.ShipID,
						2,
						plshipInfo.StartupSwitchBoard.GetStatus(2)
					});
				}
				// This loop sits inside the switchboard check, so missile targets are resent only
				// for PLShipInfo ships that have a StartupSwitchBoard, each with a 1-in-50 chance
				// per heartbeat.
				foreach (PLShipComponent plshipComponent in inInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_TRACKERMISSILE, false))
				{
					if (UnityEngine.Random.Range(0, 50) == 1)
					{
						PLTrackerMissile pltrackerMissile = plshipComponent as PLTrackerMissile;
						if (pltrackerMissile != null)
						{
							PLServer.Instance.photonView.RPC("SetShipMissileLauncherTarget", PhotonTargets.Others, new object[]
							{
								inInfo.ShipID,
								pltrackerMissile.NetID,
								pltrackerMissile.TargetedSystemID
							});
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Changes the selection only when the NetID resolves to a tracker missile on that ship;
	/// otherwise the previous selection stays.
	/// </summary>
	[PunRPC]
	private void SetShipMissileLauncher(int inShipID, int missileNetID)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID != null)
		{
			PLShipComponent componentFromNetID = shipFromID.MyStats.GetComponentFromNetID<PLTrackerMissile>(missileNetID);
			if (componentFromNetID != null)
			{
				shipFromID.SelectedMissileLauncher = (PLTrackerMissile)componentFromNetID;
			}
		}
	}

	/// <summary>
	/// The notification is sent only on the master client, only when the pump state actually
	/// changes, and only for state 2. The new state is assigned on every receiver, whatever the
	/// notification outcome.
	/// </summary>
	[PunRPC]
	private void ServerSetCoolantPumpState(int inShipID, int inCoolantPumpState, PhotonMessageInfo pmi)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID != null)
		{
			if (PhotonNetwork.isMasterClient && pmi.sender != null && shipFromID.ReactorCoolingPumpState != inCoolantPumpState && shipFromID != null && shipFromID.GetIsPlayerShip())
			{
				PLPlayer playerForPhotonPlayer = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
				if (playerForPhotonPlayer != null && playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot)
				{
					PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
					if (cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass && inCoolantPumpState == 2)
					{
						PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
						{
							"[PL] has set the reactor coolant pump to highest setting",
							playerForPhotonPlayer.GetPlayerID(),
							PLServer.Instance.GetEstimatedServerMs() + 6000,
							true
						});
					}
				}
			}
			shipFromID.ReactorCoolingPumpState = inCoolantPumpState;
		}
	}

	/// <summary>
	/// Tile IDs at or beyond AllTilesOrdered.Count are ignored.
	/// </summary>
	[PunRPC]
	private void ArtifactTileOpen(int tileID)
	{
		if (PLArtifactTile.AllTilesOrdered.Count > tileID)
		{
			PLArtifactTile.AllTilesOrdered[tileID].OnOpen();
		}
	}

	/// <summary>
	/// Assigns the inertia generator state; an unknown ship ID is ignored.
	/// </summary>
	[PunRPC]
	private void ServerSetInertiaGenState(int inShipID, int inGenState)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID != null)
		{
			shipFromID.InertiaGeneratorState = inGenState;
		}
	}

	/// <summary>
	/// Assigns the shield frequency mode; an unknown ship ID is ignored.
	/// </summary>
	[PunRPC]
	private void ServerSetShieldFreq(int inShipID, int inFreq)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID != null)
		{
			shipFromID.ShieldFreqMode = inFreq;
		}
	}

	/// <summary>
	/// Heartbeat sends this to all clients. Each client inserts the log line at index 0, so the
	/// newest entry comes first. Only the master broadcasts the crew warning, so it goes out once
	/// rather than once per client.
	/// </summary>
	[PunRPC]
	private void OnCrewLevelUp(int newLevel)
	{
		PLNetworkManager.Instance.ShipLogText.Insert(0, "CREW IS NOW LEVEL " + newLevel.ToString() + "!");
		if (PhotonNetwork.isMasterClient)
		{
			this.photonView.RPC("AddCrewWarning_OneString", PhotonTargets.All, new object[]
			{
				"Crew level has increased to [STR0]",
				new Color(0.4f, 0.4f, 1f),
				0,
				"LVL",
				newLevel.ToString()
			});
		}
		PLMusic.PostEvent("play_sx_ui_levelup", base.gameObject);
		PLGameProgressManager.Instance.OnCrewLevelUp();
	}

	/// <summary>
	/// Spawns the pickup effect prefab at the given position with no rotation; nothing here parents
	/// or removes it.
	/// </summary>
	[PunRPC]
	private void ScrapCollectedEffect(Vector3 inPos)
	{
		UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.ScrapPickupEffect, inPos, Quaternion.identity);
	}

	/// <summary>
	/// Stores whether the warp capsule is loaded; an unknown ship ID is ignored.
	/// </summary>
	[PunRPC]
	private void ServerSetWarpCapsuleIsLoadedState(int inShipID, bool inLoaded)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID != null)
		{
			shipFromID.WarpCapsuleIsLoaded = inLoaded;
		}
	}

	/// <summary>
	/// Runs only while the encounter manager has a CPEI. Player ships send a heartbeat on every
	/// call. Other ships send at random, less often the farther they are from the player ship.
	/// </summary>
	private void Heartbeat()
	{
		if (PLEncounterManager.Instance.GetCPEI() != null)
		{
			foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
			{
				if (plshipInfoBase != null)
				{
					// 1000 is the distance used when there is no player ship or this ship has no
					// exterior.
					float num = 1000f;
					if (PLEncounterManager.Instance.PlayerShip != null && plshipInfoBase.Exterior != null)
					{
						num = Vector3.Magnitude(plshipInfoBase.Exterior.transform.position - PLEncounterManager.Instance.PlayerShip.Exterior.transform.position);
					}
					// Gives a 1-in-3 to 1-in-6 chance. At distance 400, round(1.0) = 1, so num2 =
					// 4. At distance 2000, round(5.0) = 5 is clamped to 3, so num2 = 6. At
					// distance 0, num2 = 3.
					int num2 = 3 + Mathf.Clamp(Mathf.RoundToInt(num * 0.0025f), 0, 3);
					if (plshipInfoBase.GetIsPlayerShip() || UnityEngine.Random.Range(0, num2) == 0)
					{
						this.SendHeartbeatForShip(plshipInfoBase);
					}
				}
			}
		}
		// Reaching the next level costs the current level + 1 XP. For example, at level 3 with 5
		// XP, 4 is spent, leaving 1 XP at level 4. At most one level is gained per call, and
		// leftover XP carries into later calls.
		if (this.CurrentCrewXP >= (int)this.m_CurrentCrewLevel + 1)
		{
			this.CurrentCrewXP -= (int)this.m_CurrentCrewLevel + 1;
			this.m_CurrentCrewLevel += 1;
			this.photonView.RPC("OnCrewLevelUp", PhotonTargets.All, new object[]
			{
				(int)this.m_CurrentCrewLevel
			});
			foreach (PLPlayer plplayer in this.AllPlayers)
			{
				// Every player with a class ID of 0 or more gets 2 talent points per crew level.
				if (plplayer != null && plplayer.GetClassID() >= 0)
				{
					plplayer.TalentPointsAvailable = (int)plplayer.TalentPointsAvailable + 2;
				}
			}
		}
	}

	/// <summary>
	/// Builds a send list in queue order. A queued call is dropped when an earlier accepted call
	/// has the same name and target and QueuedRPCParametersAreEqual returns true for the pair. The
	/// survivors are then sent with their parameters spread into the RPC argument array. The queue
	/// itself is not cleared here.
	/// </summary>
	private void SendQueuedRPCCalls()
	{
		List<QueuedRPCCall> list = new List<QueuedRPCCall>();
		foreach (QueuedRPCCall queuedRPCCall in this.m_QueuedRPCCalls)
		{
			// Only already-accepted calls are compared, so the first of a set of matching calls is
			// the one that gets sent.
			List<QueuedRPCCall> queuedRPCCallsFromListWithName = this.GetQueuedRPCCallsFromListWithName(list, queuedRPCCall.Name);
			if (queuedRPCCallsFromListWithName.Count > 0)
			{
				bool flag = false;
				using (List<QueuedRPCCall>.Enumerator enumerator2 = queuedRPCCallsFromListWithName.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						QueuedRPCCall b = enumerator2.Current;
						if (queuedRPCCall != b && queuedRPCCall.Target == b.Target && this.QueuedRPCParametersAreEqual(queuedRPCCall, b))
						{
							flag = true;
							break;
						}
					}
				}
				if (!flag)
				{
					list.Add(queuedRPCCall);
				}
			}
			else
			{
				list.Add(queuedRPCCall);
			}
		}
		foreach (QueuedRPCCall queuedRPCCall2 in list)
		{
			// Up to 8 parameters are supported. A call with more is not sent; Debug.Break pauses
			// the editor instead.
			switch (queuedRPCCall2.Parameters.Count)
			{
			case 0:
				this.photonView.RPC(queuedRPCCall2.Name, queuedRPCCall2.Target, Array.Empty<object>());
				break;
			case 1:
				this.photonView.RPC(queuedRPCCall2.Name, queuedRPCCall2.Target, new object[]
				{
					queuedRPCCall2.Parameters[0]
				});
				break;
			case 2:
				this.photonView.RPC(queuedRPCCall2.Name, queuedRPCCall2.Target, new object[]
				{
					queuedRPCCall2.Parameters[0],
					queuedRPCCall2.Parameters[1]
				});
				break;
			case 3:
				this.photonView.RPC(queuedRPCCall2.Name, queuedRPCCall2.Target, new object[]
				{
					queuedRPCCall2.Parameters[0],
					queuedRPCCall2.Parameters[1],
					queuedRPCCall2.Parameters[2]
				});
				break;
			case 4:
				this.photonView.RPC(queuedRPCCall2.Name, queuedRPCCall2.Target, new object[]
				{
					queuedRPCCall2.Parameters[0],
					queuedRPCCall2.Parameters[1],
					queuedRPCCall2.Parameters[2],
					queuedRPCCall2.Parameters[3]
				});
				break;
			case 5:
				this.photonView.RPC(queuedRPCCall2.Name, queuedRPCCall2.Target, new object[]
				{
					queuedRPCCall2.Parameters[0],
					queuedRPCCall2.Parameters[1],
					queuedRPCCall2.Parameters[2],
					queuedRPCCall2.Parameters[3],
					queuedRPCCall2.Parameters[4]
				});
				break;
			case 6:
				this.photonView.RPC(queuedRPCCall2.Name, queuedRPCCall2.Target, new object[]
				{
					queuedRPCCall2.Parameters[0],
					queuedRPCCall2.Parameters[1],
					queuedRPCCall2.Parameters[2],
					queuedRPCCall2.Parameters[3],
					queuedRPCCall2.Parameters[4],
					queuedRPCCall2.Parameters[5]
				});
				break;
			case 7:
				this.photonView.RPC(queuedRPCCall2.Name, queuedRPCCall2.Target, new object[]
				{
					queuedRPCCall2.Parameters[0],
					queuedRPCCall2.Parameters[1],
					queuedRPCCall2.Parameters[2],
					queuedRPCCall2.Parameters[3],
					queuedRPCCall2.Parameters[4],
					queuedRPCCall2.Parameters[5],
					queuedRPCCall2.Parameters[6]
				});
				break;
			case 8:
				this.photonView.RPC(queuedRPCCall2.Name, queuedRPCCall2.Target, new object[]
				{
					queuedRPCCall2.Parameters[0],
					queuedRPCCall2.Parameters[1],
					queuedRPCCall2.Parameters[2],
					queuedRPCCall2.Parameters[3],
					queuedRPCCall2.Parameters[4],
					queuedRPCCall2.Parameters[5],
					queuedRPCCall2.Parameters[6],
					queuedRPCCall2.Parameters[7]
				});
				break;
			default:
				UnityEngine.Debug.Break();
				break;
			}
		}
	}

	/// <summary>
	/// Compares each parameter of a against each parameter of b, not position by position. The !=
	/// on object values compares references, so boxed values match only when they are the same box.
	/// If either list is empty, the loops never run and the result is true.
	/// </summary>
	private bool QueuedRPCParametersAreEqual(QueuedRPCCall a, QueuedRPCCall b)
	{
		foreach (object obj in a.Parameters)
		{
			using (List<object>.Enumerator enumerator2 = b.Parameters.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					if (obj != enumerator2.Current)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Returns a new list of calls whose name equals inName with ordinary string equality; the
	/// input list is left unchanged.
	/// </summary>
	private List<QueuedRPCCall> GetQueuedRPCCallsFromListWithName(List<QueuedRPCCall> inCalls, string inName)
	{
		List<QueuedRPCCall> list = new List<QueuedRPCCall>();
		foreach (QueuedRPCCall queuedRPCCall in inCalls)
		{
			if (queuedRPCCall.Name == inName)
			{
				list.Add(queuedRPCCall);
			}
		}
		return list;
	}

	/// <summary>
	/// Sets the turret's firing flag; an unknown ship or turret ID is ignored.
	/// </summary>
	[PunRPC]
	public void UpdateTurretStatus(int inShipID, int TurretID, bool IsFiring)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID != null)
		{
			PLTurret turretAtID = shipFromID.GetTurretAtID(TurretID);
			if (turretAtID != null)
			{
				turretAtID.IsFiring = IsFiring;
			}
		}
	}

	/// <summary>
	/// Same as UpdateTurretStatus, but for auto turrets.
	/// </summary>
	[PunRPC]
	public void UpdateAutoTurretStatus(int inShipID, int TurretID, bool IsFiring)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID == null)
		{
			return;
		}
		PLTurret autoTurretAtID = shipFromID.GetAutoTurretAtID(TurretID);
		if (autoTurretAtID != null)
		{
			autoTurretAtID.IsFiring = IsFiring;
		}
	}

	/// <summary>
	/// The int is cast straight to EWarpChargeStage. The notification is sent only on the master
	/// client, only for a real change on a player ship, and only for PREPPING ("started") or PAUSED
	/// ("paused"). The stage is assigned on every receiver regardless.
	/// </summary>
	[PunRPC]
	private void NetworkToggleWarpCharge(int inShipID, int inWarpCharge, PhotonMessageInfo pmi)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID != null)
		{
			EWarpChargeStage warpChargeStage = (EWarpChargeStage)inWarpCharge;
			if (PhotonNetwork.isMasterClient && pmi.sender != null && shipFromID.WarpChargeStage != warpChargeStage && shipFromID != null && shipFromID.GetIsPlayerShip())
			{
				PLPlayer playerForPhotonPlayer = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
				if (playerForPhotonPlayer != null && playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot)
				{
					PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
					if (cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass)
					{
						if (warpChargeStage != EWarpChargeStage.E_WCS_PREPPING)
						{
							if (warpChargeStage == EWarpChargeStage.E_WCS_PAUSED)
							{
								PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
								{
									"[PL] has paused the jump prep",
									playerForPhotonPlayer.GetPlayerID(),
									PLServer.Instance.GetEstimatedServerMs() + 6000,
									true
								});
							}
						}
						else
						{
							PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
							{
								"[PL] has started jump prep",
								playerForPhotonPlayer.GetPlayerID(),
								PLServer.Instance.GetEstimatedServerMs() + 6000,
								true
							});
						}
					}
				}
			}
			shipFromID.WarpChargeStage = warpChargeStage;
		}
	}

	/// <summary>
	/// Every receiver executes the program. Only the master client sends the notification, passing
	/// the program's untranslated name as [STR0].
	/// </summary>
	[PunRPC]
	private void ExecuteProgram(int inShipID, int inNetID, PhotonMessageInfo pmi)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID != null)
		{
			PLWarpDriveProgram componentFromNetID = shipFromID.MyStats.GetComponentFromNetID<PLWarpDriveProgram>(inNetID);
			if (componentFromNetID != null)
			{
				componentFromNetID.Execute();
				if (PhotonNetwork.isMasterClient && pmi.sender != null && shipFromID != null && shipFromID.GetIsPlayerShip())
				{
					PLPlayer playerForPhotonPlayer = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
					if (playerForPhotonPlayer != null && playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot)
					{
						PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
						if (cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass)
						{
							PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
							{
								"[PL] has executed a program: [STR0]",
								playerForPhotonPlayer.GetPlayerID(),
								PLServer.Instance.GetEstimatedServerMs() + 6000,
								true,
								componentFromNetID.Name_NoTranslation
							});
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Polls every 0.2 s, with no time limit, until sector infos exist for both the current hub and
	/// the target hub. The wait comes after the lookups, so the distance is set at least 0.2 s
	/// after the start. CurrentHubID is reread on each pass.
	/// </summary>
	private IEnumerator DelayedSetWarpTravelDist(int inShipID, int HubID)
	{
		PLShipInfoBase ship = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (ship != null)
		{
			PLSectorInfo sectorA = null;
			PLSectorInfo sectorB = null;
			while (sectorA == null || sectorB == null)
			{
				if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLServer.Instance.CurrentHubID))
				{
					sectorA = PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.CurrentHubID];
				}
				if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(HubID))
				{
					sectorB = PLGlobal.Instance.Galaxy.AllSectorInfos[HubID];
				}
				yield return new WaitForSeconds(0.2f);
			}
			// Sets the travel distance from the straight-line distance between the two sectors. A
			// blind warp, marked by LastBeginBlindWarpServerTime not being int.MinValue, always
			// gets 0.1. Otherwise a distance of 10 gives 1.5 when both sectors are in the
			// long-range network, and 30 when they are not.
			float num = (sectorB.Position - sectorA.Position).magnitude;
			PLShipInfo plshipInfo = ship as PLShipInfo;
			if (plshipInfo != null && plshipInfo.LastBeginBlindWarpServerTime != -2147483648)
			{
				ship.WarpTravelDist = 0.1f;
			}
			else if (sectorA.IsPartOfLongRangeWarpNetwork && sectorB.IsPartOfLongRangeWarpNetwork)
			{
				ship.WarpTravelDist = num * 0.15f;
			}
			else
			{
				ship.WarpTravelDist = num * 3f;
			}
		}
		yield break;
	}

	/// <summary>
	/// Waits for the ship, then for the player ship. Each wait polls every 0.1 s, at most 301
	/// times, and logs an error if it gives up. If the ship was never found, nothing else happens.
	/// If only the player ship is missing, the player moves and removals are skipped but the rest
	/// of the warp still runs.
	/// </summary>
	private IEnumerator SafeNetworkBeginWarp(int inShipID, int HubID, int inBeginWarpServerTime, bool canGivePickupMission)
	{
		PLShipInfoBase ship = null;
		int loops = 0;
		while (ship == null)
		{
			yield return new WaitForSeconds(0.1f);
			ship = PLEncounterManager.Instance.GetShipFromID(inShipID);
			loops++;
			if (loops > 300)
			{
				int estimatedServerMs = this.GetEstimatedServerMs();
				Debug.Log(estimatedServerMs.ToString() + " - SafeNetworkBeginWarp - ERROR: Couldn't get shipinfo for warp!");
				break;
			}
		}
		loops = 0;
		while (PLEncounterManager.Instance.PlayerShip == null)
		{
			yield return new WaitForSeconds(0.1f);
			loops++;
			if (loops > 300)
			{
				int estimatedServerMs = this.GetEstimatedServerMs();
				Debug.Log(estimatedServerMs.ToString() + " - SafeNetworkBeginWarp - ERROR: Couldn't get PlayerShip for warp!");
				break;
			}
		}
		if (ship != null)
		{
			// 1 is a placeholder travel distance until DelayedSetWarpTravelDist has computed the
			// real one.
			ship.WarpTravelDist = 1f;
			base.StartCoroutine(this.DelayedSetWarpTravelDist(inShipID, HubID));
			ship.WarpTargetID = HubID;
			PLServer.Instance.TraderIDCounter = 0;
			ship.WarpTravelPercent = 0f;
			if (PLCameraSystem.Instance.CurrentPlayingDirector != null)
			{
				PLCameraSystem.Instance.CurrentPlayingDirector.Stop();
			}
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				// Non-team-0 players who are not in the player ship's sub-hub, or who have no
				// pawn, are gathered here and removed after the loop, so AllPlayers is not changed
				// while it is being enumerated.
				List<PLPlayer> list = new List<PLPlayer>();
				foreach (PLPlayer plplayer in this.AllPlayers)
				{
					if (plplayer != null)
					{
						plplayer.LocalWarpsCompleted++;
						// Team-0 players not on a player ship are moved to the player ship's
						// sub-hub, taken off any planet and out of any dice game.
						if (plplayer.TeamID == 0 && plplayer.MyCurrentTLI != null && (plplayer.MyCurrentTLI.MyShipInfo == null || !plplayer.MyCurrentTLI.MyShipInfo.GetIsPlayerShip()))
						{
							plplayer.SetSubHubAndTTIID(PLEncounterManager.Instance.PlayerShip.MyTLI.SubHubID, 0);
							plplayer.OnPlanet = false;
							plplayer.CurrentlyInLiarsDiceGame = null;
						}
						plplayer.ScrapProcessingAttemptsLeft = plplayer.GetMaxScrapProcessingAttempts();
					}
					if (plplayer != null && plplayer.TeamID != 0 && (plplayer.SubHubID != PLEncounterManager.Instance.PlayerShip.MyTLI.SubHubID || plplayer.GetPawn() == null))
					{
						list.Add(plplayer);
					}
				}
				foreach (PLPlayer plplayer2 in list)
				{
					this.AllPlayers.Remove(plplayer2);
					// Every client drops these players from its own list, but only the master
					// destroys their networked objects.
					if (PhotonNetwork.isMasterClient && plplayer2.photonView != null)
					{
						PhotonNetwork.Destroy(plplayer2.gameObject);
					}
				}
				list.Clear();
			}
			if (PhotonNetwork.isMasterClient)
			{
				// Only the master raises chaos; with a ChaosScalar of 1, each warp adds 0.025.
				PLServer.Instance.ChaosLevel = (float)PLServer.Instance.ChaosLevel + 0.025f * PLGlobal.Instance.Galaxy.GenerationSettings.ChaosScalar;
			}
			this.IsCrewRepRevealed = false;
			this.LongRangeCommsDisabled = false;
			PLShipInfo plshipInfo = ship as PLShipInfo;
			if (plshipInfo != null)
			{
				plshipInfo.BlindJumpUnlocked = false;
			}
			ship.SetInWarp(true);
			ship.LastBeginWarpServerTime = inBeginWarpServerTime;
			ship.WarpChargeStage = EWarpChargeStage.E_WCS_ACTIVE;
			ship.OnWarp(HubID);
			// Clears the per-player biscuit totals that ClientSoldBiscuits keeps, so they count
			// sales since this warp.
			this.PlayersToBiscuitsSoldSinceWarp.Clear();
			foreach (PLPersistantShipInfo plpersistantShipInfo in this.m_AllPSIs)
			{
				if (plpersistantShipInfo != null)
				{
					plpersistantShipInfo.OnWarp();
				}
			}
			foreach (PLFluffyOven plfluffyOven in PLGameStatic.Instance.AllOvens)
			{
				if (plfluffyOven != null)
				{
					plfluffyOven.OnWarp();
				}
			}
			foreach (PLPlayer plplayer3 in this.AllPlayers)
			{
				if (plplayer3 != null)
				{
					plplayer3.OnWarp();
				}
			}
			foreach (PLServerClassInfo plserverClassInfo in this.ClassInfos)
			{
				// Each class's survival counter rises by 1 per warp and stays within -5 to 20, so
				// it stops rising at 20.
				plserverClassInfo.SurvivalBonusCounter = plserverClassInfo.SurvivalBonusCounter + 1;
				plserverClassInfo.SurvivalBonusCounter = Mathf.Clamp(plserverClassInfo.SurvivalBonusCounter, -5, 20);
			}
			// The load request runs last, after every OnWarp hook has seen the new state.
			this.DelayedNetworkBeginWarp_LoadRequestCustomFunction(inShipID, HubID, canGivePickupMission);
		}
		yield break;
	}

	/// <summary>
	/// Each biscuit earns 5 credits, doubled once fragment 6 is collected. For example, 4 biscuits
	/// with the fragment add 40 to both credit totals. The sector counter rises by round(0.45 × 4)
	/// = 2. Unknown player IDs are ignored.
	/// </summary>
	[PunRPC]
	public void ClientSoldBiscuits(int playerID, int biscuitsSold)
	{
		if (this.GetPlayerAtID(playerID) != null)
		{
			this.PlayerCrew_BiscuitsSold = (int)this.PlayerCrew_BiscuitsSold + biscuitsSold;
			int d = this.IsFragmentCollected(6) ? 2 : 1;
			this.m_CurrentCrewCredits = (int)this.m_CurrentCrewCredits + biscuitsSold * d * 5;
			this.m_CurrentCrewCreditsAvailableToCrew = (int)this.m_CurrentCrewCreditsAvailableToCrew + biscuitsSold * d * 5;
			if (GetCurrentSector() != null)
			{
				GetCurrentSector().BiscuitsSoldCounter += Mathf.RoundToInt(0.45f * (float)biscuitsSold);
			}
			// Starts or adds to the seller's running total since the last warp.
			if (!this.PlayersToBiscuitsSoldSinceWarp.ContainsKey(playerID))
			{
				this.PlayersToBiscuitsSoldSinceWarp.Add(playerID, biscuitsSold);
				return;
			}
			this.PlayersToBiscuitsSoldSinceWarp[playerID] += biscuitsSold;
		}
	}

	/// <summary>
	/// Removes sold crates from the player ship's supply and clamps it to 0..FBCrateSupplyMax; a
	/// supply of 3 with 5 sold ends at 0.
	/// </summary>
	[PunRPC]
	public void ClientSoldCrate(int playerID, int cratesSold)
	{
		if (this.GetPlayerAtID(playerID) != null)
		{
			PLEncounterManager.Instance.PlayerShip.FBCrateSupply -= cratesSold;
			PLEncounterManager.Instance.PlayerShip.FBCrateSupply = Mathf.Clamp(PLEncounterManager.Instance.PlayerShip.FBCrateSupply, 0, PLEncounterManager.Instance.PlayerShip.FBCrateSupplyMax);
		}
	}

	/// <summary>
	/// Scans AllPlayers in a straight line and returns the first player bound to this Photon player
	/// who is on team 0 and not a bot. A bot or another team's player therefore maps to null, as
	/// does a missing server instance.
	/// </summary>
	public static PLPlayer GetPlayerForPhotonPlayer(PhotonPlayer inPhotonPlayer)
	{
		if (PLServer.Instance != null)
		{
			foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
			{
				if (plplayer != null && plplayer.GetPhotonPlayer() == inPhotonPlayer && plplayer.TeamID == 0 && !plplayer.IsBot)
				{
					return plplayer;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Unlocks blind jump only when the sender maps to a player with class ID 0 and the ship is a
	/// PLShipInfo.
	/// </summary>
	[PunRPC]
	public void UnlockBlindJump(int inShipID, PhotonMessageInfo pmi)
	{
		if (pmi.sender != null)
		{
			PLPlayer playerForPhotonPlayer = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
			if (playerForPhotonPlayer != null && playerForPhotonPlayer.GetClassID() == 0)
			{
				PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
				if (shipFromID != null)
				{
					PLShipInfo plshipInfo = shipFromID as PLShipInfo;
					if (plshipInfo != null)
					{
						plshipInfo.BlindJumpUnlocked = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// When a CPEI exists, the request is handed to it and nothing else happens. Otherwise, if
	/// there is a local player, NetworkBeginWarp is broadcast to all clients with the current
	/// estimated server time as the warp start. With neither, the request is dropped.
	/// </summary>
	[PunRPC]
	public void CPEI_HandleActivateWarpDrive(int shipID, int warpTargetID, int playerID)
	{
		if (PLEncounterManager.Instance.GetCPEI() != null)
		{
			PLEncounterManager.Instance.GetCPEI().HandleActivateWarpDrive(shipID, warpTargetID, playerID);
			return;
		}
		if (PLNetworkManager.Instance.LocalPlayer != null)
		{
			this.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, new object[]
			{
				shipID,
				warpTargetID,
				this.GetEstimatedServerMs(),
				playerID
			});
		}
	}
}
