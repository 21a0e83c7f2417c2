/*
 * Spawns and restores the player ship and handles many of the server's Photon RPCs: crew warnings,
 * player start, class selection, Steam ticket checks, ammo use, turret shots and ship fires.
 * SpawnPlayerShip builds a new ship and sets starting reputation and resources by faction and ship
 * type. SpawnPlayerShipFromSaveData rebuilds the ship and the run state from saved values. Both
 * take IDs from ServerSpaceTargetIDCounter and store the ship in
 * PLEncounterManager.Instance.PlayerShip. CreateFireAtSystem and CreateFireAtOffset pick a
 * walkable position and broadcast an RPC to all clients, and each client's handler instantiates
 * the fire object.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Pathfinding;

public partial class PLServer : PLServerBase
{
	/// <summary>
	/// Instantiates the selected ship's network prefab and registers it as the encounter's player
	/// ship. It then sets up stats and derives reputation and starting resources, first from the
	/// ship's faction and then from its ship type.
	/// </summary>
	public void SpawnPlayerShip()
	{
		// Falls back to the world origin when GetCPEI returns null, so there is no encounter
		// instance to supply a start location.
		Vector3 vector = Vector3.zero;
		if (PLEncounterManager.Instance.GetCPEI() != null)
		{
			vector = PLEncounterManager.Instance.GetCPEI().GetPlayerStartLoc();
		}
		// The prefab name is looked up by SelectedShipTypeID in PlayerShipNetworkPrefabNames.
		// PhotonNetwork.Instantiate creates the object for every client in the room, using group 0
		// and no instantiation data.
		GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/" + PLGlobal.Instance.PlayerShipNetworkPrefabNames[PLNetworkManager.Instance.SelectedShipTypeID], vector, Quaternion.identity, 0, null) as GameObject;
		PLEncounterManager.Instance.PlayerShip = gameObject.GetComponent<PLShipInfo>();
		// The post-increment gives this ship the current counter value and advances the counter,
		// so the next space target gets a different ID.
		PLEncounterManager.Instance.PlayerShip.SetShipID(ServerSpaceTargetIDCounter++);
		PLEncounterManager.Instance.PlayerShip.TeamID = 0;
		PLEncounterManager.Instance.PlayerShip.OnIsNewStartingShip();
		// Online, the name comes from the room's "Ship_Name" custom property. Offline, it comes
		// from the saved option "LastCreatedShipName".
		if (!PhotonNetwork.offlineMode)
		{
			PLEncounterManager.Instance.PlayerShip.ShipNameValue = (string)PhotonNetwork.room.customProperties["Ship_Name"];
		}
        else
        {
            PLEncounterManager.Instance.PlayerShip.ShipNameValue = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("LastCreatedShipName");
        }
		
		PLEncounterManager.Instance.PlayerShip.SetupShipStats(false, true);
		// This copies the ship's faction before the ship-type checks below, which may reset
		// CrewFactionID to -1.
		this.CrewFactionID = PLEncounterManager.Instance.PlayerShip.FactionID;
		// The ship's own faction gets reputation 5 and the others get 0. Faction 3 also gets -5
		// with faction 2. Faction 5 gets 1 with faction 0, -5 with faction 2 and 5 with itself,
		// and sets PTCountdownTime to 7200. Only the faction 5 branch writes RepLevels[5]; every
		// other branch leaves index 5 and above as they were.
		if (PLEncounterManager.Instance.PlayerShip.FactionID == 0)
		{
			this.RepLevels[0] = 5;
			this.RepLevels[1] = 0;
			this.RepLevels[2] = 0;
			this.RepLevels[3] = 0;
			this.RepLevels[4] = 0;
		}
		else if (PLEncounterManager.Instance.PlayerShip.FactionID == 1)
		{
			this.RepLevels[0] = 0;
			this.RepLevels[1] = 5;
			this.RepLevels[2] = 0;
			this.RepLevels[3] = 0;
			this.RepLevels[4] = 0;
		}
		else if (PLEncounterManager.Instance.PlayerShip.FactionID == 2)
		{
			this.RepLevels[0] = 0;
			this.RepLevels[1] = 0;
			this.RepLevels[2] = 5;
			this.RepLevels[3] = 0;
			this.RepLevels[4] = 0;
		}
		else if (PLEncounterManager.Instance.PlayerShip.FactionID == 3)
		{
			this.RepLevels[0] = 0;
			this.RepLevels[1] = 0;
			this.RepLevels[2] = -5;
			this.RepLevels[3] = 5;
			this.RepLevels[4] = 0;
		}
		else if (PLEncounterManager.Instance.PlayerShip.FactionID == 5)
		{
			this.RepLevels[0] = 1;
			this.RepLevels[1] = 0;
			this.RepLevels[2] = -5;
			this.RepLevels[3] = 0;
			this.RepLevels[4] = 0;
			this.RepLevels[5] = 5;
			this.PTCountdownTime = 7200f;
		}
		else
		{
			this.RepLevels[0] = 0;
			this.RepLevels[1] = 0;
			this.RepLevels[2] = 0;
			this.RepLevels[3] = 0;
			this.RepLevels[4] = 0;
		}
		// These checks run after reputation is set, so changing FactionID to 1 here does not
		// recompute RepLevels. The civilian and OLDWARS_HUMAN ships get chaos 3 and no crew
		// faction (-1).
		if (PLEncounterManager.Instance.PlayerShip.ShipTypeID == EShipType.E_CIVILIAN_STARTING_SHIP)
		{
			this.ChaosLevel = 3f;
			this.CrewFactionID = -1;
			PLEncounterManager.Instance.PlayerShip.FactionID = 1;
		}
		if (PLEncounterManager.Instance.PlayerShip.ShipTypeID == EShipType.OLDWARS_HUMAN)
		{
			this.ChaosLevel = 3f;
			this.CrewFactionID = -1;
			PLEncounterManager.Instance.PlayerShip.FactionID = 1;
		}
		if (PLEncounterManager.Instance.PlayerShip.ShipTypeID == EShipType.OLDWARS_SYLVASSI)
		{
			this.ChaosLevel = 3f;
		}
		// E_FLUFFY_TWO starts at chaos 2 with no credits. E_ANNIHILATOR starts with 20 upgrade
		// materials and no credits.
		if (PLEncounterManager.Instance.PlayerShip.ShipTypeID == EShipType.E_FLUFFY_TWO)
		{
			this.ChaosLevel = 2f;
			this.CurrentCrewCredits = 0;
		}
		if (PLEncounterManager.Instance.PlayerShip.ShipTypeID == EShipType.E_ANNIHILATOR)
		{
			this.CurrentUpgradeMats = 20;
			this.CurrentCrewCredits = 0;
		}
		if (PLEncounterManager.Instance.PlayerShip.ShipTypeID == EShipType.E_ABYSS_PLAYERSHIP)
		{
			this.CurrentCrewCredits = 0;
			// Starts mission 120113 by calling the RPC method directly, with a default
			// PhotonMessageInfo in place of a real sender.
			Instance.AttemptStartMissionOfTypeID(120113, false, default(PhotonMessageInfo));
		}
		Quaternion quaternion = Quaternion.identity;
		// Selected ship type ID 15 is turned 180 degrees about the Y axis. Every other type keeps
		// the identity rotation. The rotation is applied to the Exterior transform.
		if (PLNetworkManager.Instance.SelectedShipTypeID == 15)
		{
			quaternion = Quaternion.Euler(0f, 180f, 0f);
		}
		PLEncounterManager.Instance.PlayerShip.Exterior.transform.rotation = quaternion;
		Debug.Log("SpawnPlayerShip");
	}

	/// <summary>
	/// Returns the stored ProcessedChaosLevel field, which is separate from ChaosLevel.
	/// </summary>
	public float GetProcessedChaosLevel()
	{
		return ProcessedChaosLevel;
	}

	/// <summary>
	/// Localizes the inserted string first. AddCrewWarning_OneString then localizes the template
	/// and substitutes that string into it.
	/// </summary>
	[PunRPC]
	public void AddCrewWarning_OneString_Localized(string inWarning, Color inColor, int inType, string inStrType, string inString0)
	{
		AddCrewWarning_OneString(inWarning, inColor, inType, inStrType, PLLocalize.Localize(inString0, false));
	}

	[PunRPC]
	public void AddCrewWarning_OneString(string inWarning, Color inColor, int inType, string inStrType, string inString0)
	{
		// Localizing happens before substitution, so the localized template must still contain
		// "[STR0]". For example, a template "FIRE IN [STR0]" with "Engineering" gives "FIRE IN
		// Engineering".
		inWarning = PLLocalize.Localize(inWarning, false).Replace("[STR0]", inString0);
		// The on-screen banner shows the text uppercased, while the ship log below keeps the
		// original case. The meta value passed here is -1.
		PLInGameUI.Instance.CrewWarning_TimingInfos.Add(new CrewWarningTimingInfo(inWarning.ToUpper(), inColor, (EWarningType)inType, -1));
		this.AddToShipLog(inStrType, inWarning, inColor, true, null, null, -1, 0);
	}

	[PunRPC]
	public void AddCrewWarning(string inWarning, Color inColor, int inType, string inStrType)
	{
		inWarning = PLLocalize.Localize(inWarning, false);
		PLInGameUI.Instance.CrewWarning_TimingInfos.Add(new CrewWarningTimingInfo(inWarning.ToUpper(), inColor, (EWarningType)inType, -1));
		this.AddToShipLog(inStrType, inWarning, inColor, true, null, null, -1, 0);
	}

	/// <summary>
	/// Works the same as AddCrewWarning, except the caller's inMeta goes into the timing info
	/// instead of -1.
	/// </summary>
	[PunRPC]
	public void AddCrewWarningMeta(string inWarning, Color inColor, int inType, string inStrType, int inMeta)
	{
		inWarning = PLLocalize.Localize(inWarning, false);
		PLInGameUI.Instance.CrewWarning_TimingInfos.Add(new CrewWarningTimingInfo(inWarning.ToUpper(), inColor, (EWarningType)inType, inMeta));
		this.AddToShipLog(inStrType, inWarning, inColor, true, null, null, -1, 0);
	}

	[PunRPC]
	public void RegisterMissionProgress_Completed(int inMissionID)
	{
		PLGameProgressManager.Instance.OnMissionCompleted(inMissionID);
	}

	/// <summary>
	/// Rebuilds the player ship from a save: it spawns the saved ship type's prefab, restores
	/// server run state, then builds the ship's stats and re-adds the saved components, dropped
	/// items, fuel, coolant and hull. ShouldCreateDefaultComponents is turned off before
	/// SetupShipStats, and the saved component list is added after it.
	/// </summary>
	public void SpawnPlayerShipFromSaveData(SaveGameData inData)
	{
		Vector3 vector = Vector3.zero;
		if (PLEncounterManager.Instance.GetCPEI() != null)
		{
			vector = PLEncounterManager.Instance.GetCPEI().GetPlayerStartLoc();
		}
		// The saved ship type is an obscured value. It is decrypted, cast to EShipType and mapped
		// to a prefab name.
		string prefabNameForShipType = PLPersistantEncounterInstance.GetPrefabNameForShipType((EShipType)inData.PS_ShipType.GetDecrypted());
		GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/" + prefabNameForShipType, vector, Quaternion.identity, 0, null) as GameObject;
		PLEncounterManager.Instance.PlayerShip = gameObject.GetComponent<PLShipInfo>();
		PLEncounterManager.Instance.PlayerShip.SetShipID(ServerSpaceTargetIDCounter++);
		PLEncounterManager.Instance.PlayerShip.TeamID = 0;
		PLEncounterManager.Instance.PlayerShip.CreatedFromSaveData = inData;
		this.CrewFactionID = inData.CrewFactionID;
		this.PlayerCrew_BiscuitsSold = inData.PS_BiscuitsSold;
		this.PlayerCrew_BiscuitsSold_WhenContestEnded = inData.PS_BiscuitsSold_WhenContestEnded;
		this.PlayerCrew_WonFBContest = inData.PS_BiscuitsSold_WonFBContest;
		this.BiscuitBombAvailable = inData.PS_BBAvailable;
		this.ActiveBountyHunter_SectorID = (int)inData.ActiveBountyHunter_SectorID;
		this.ActiveBountyHunter_SecondsSinceWarp = inData.ActiveBountyHunter_SecondsSinceWarp;
		this.ActiveBountyHunter_TypeID = (int)inData.ActiveBountyHunter_TypeID;
		this.ActiveBountyHunter_ProcessedChaosLevel = inData.ActiveBountyHunter_ProcessedChaosLevel;
		this.PacifistRun = inData.PacifistRun;
		this.CreditsSpent_InRun = inData.CreditsSpent_InRun;
		this.BlindJumpCount = inData.BlindJumpCount;
		this.PerfectBiscuitStreak = inData.PerfectBiscuitStreak;
		this.CrewPurchaseLimitsEnabled = inData.PurchaseLimitsEnabled;
		this.FragmentsCollected = inData.DataFragmentsCollected;
		this.BountyHuntersSpawned = (int)inData.BountyHuntersSpawned;
		this.PTCountdownTime = inData.PTCountdown;
		this.PTCountdownArmed = inData.PTCountdownArmed;
		this.PTCountdown_JumpCountMode = inData.PTCountdownDisabledTimer;
		// The bounty hunter is rebuilt only when the save marks it as present. Otherwise the field
		// is set to null so no earlier value stays behind.
		if (inData.BHI_Exists)
		{
			this.BountyHunterInfo = new PLPersistantShipInfo((EShipType)inData.BHI_ShipType.GetDecrypted(), 6, null, 0, false, false, false, -1, -1)
			{
				HullPercent = inData.BHI_HullPercent,
				ShipName = inData.BHI_ShipName
			};
		}
		else
		{
			this.BountyHunterInfo = null;
		}
		if (inData.BHL_Exists)
		{
			// The layout string is the saved data and crew joined with a comma.
			this.BountyHunterLayout = new PLEncounterManager.ShipLayout((string)inData.BHL_Data + "," + (string)inData.BHL_Crew);
		}
		else
		{
			this.BountyHunterLayout = null;
		}
		this.IsCrewRepRevealed = inData.PlayerShipIsRevealed;
		PLNetworkManager.Instance.SelectedShipTypeID = (int)inData.SelectedShipTypeID;
		this.LongRangeCommsDisabled = inData.LongRangeCommsDisabled;
		PLEncounterManager.Instance.PlayerShip.IsFlagged = inData.PlayerShipIsFlagged;
		Instance.CurrentUpgradeMats = inData.PS_CurrentUpgradeMats;
		PLEncounterManager.Instance.PlayerShip.WeapUpgrade_PawnItemInLockerHash = (uint)inData.PS_CurrentItemUpgradeHash.GetDecrypted();
		// Copies the shorter of the two lengths, so a save with a different faction count cannot
		// index out of range. If RepLevels has 6 entries and the save has 5, RepLevels[5] keeps
		// its current value.
		for (int i = 0; i < Mathf.Min(this.RepLevels.Length, inData.FactionRepInfo.Length); i++)
		{
			this.RepLevels[i] = inData.FactionRepInfo[i];
		}
		this.BiscuitContestIsOver = inData.BiscuitContestIsOver;
		// A zero vector is treated as no saved storm position. The galaxy must also exist before
		// the position is applied.
		if (PLGlobal.Instance.Galaxy != null && inData.StormPosition != Vector3.zero)
		{
			PLGlobal.Instance.Galaxy.StormPosition = inData.StormPosition;
		}
		this.RacesWonBitfield = (int)inData.RacesWonBitfield;
		this.RacesLostBitfield = (int)inData.RacesLostBitfield;
		this.RacesStartedBitfield = (int)inData.RacesStartedBitfield;
		PLEncounterManager.Instance.PlayerShip.ShipNameValue = inData.PS_ShipName;
		PLEncounterManager.Instance.PlayerShip.ShouldCreateDefaultComponents = false;
		PLEncounterManager.Instance.PlayerShip.SetupShipStats(false, false);
		// Extra ship data is converted from obscured bytes and read only after SetupShipStats has
		// built the stats.
		PLEncounterManager.Instance.PlayerShip.ReadAdditionalDataFromSaveIO(ObscuredByteArrayToByteArray(inData.PS_AdditionalShipData));
		// PS_ComponentHash, PS_ComponentSortID and PS_SubTypeData are parallel lists indexed by j.
		// A component that cannot be rebuilt, or that is a virus, is skipped.
		for (int j = 0; j < inData.PS_ComponentHash.Count; j++)
		{
			PLShipComponent plshipComponent = PLShipComponent.CreateShipComponentFromHash((int)inData.PS_ComponentHash[j].GetDecrypted(), inData);
			if (plshipComponent != null && plshipComponent.ActualSlotType != ESlotType.E_COMP_VIRUS)
			{
				plshipComponent.SortID = (int)inData.PS_ComponentSortID[j];
				plshipComponent.SubTypeData = inData.PS_SubTypeData[j];
				PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(plshipComponent, -1, plshipComponent.VisualSlotType);
				PLSlot slot = PLEncounterManager.Instance.PlayerShip.MyStats.GetSlot(plshipComponent.VisualSlotType);
				// After the component is added, the saved sort ID is reapplied only if it fits
				// within the slot's MaxItems.
				if (slot != null && (int)inData.PS_ComponentSortID[j] < slot.MaxItems)
				{
					plshipComponent.SortID = (int)inData.PS_ComponentSortID[j];
				}
			}
		}
		// For saves with SaveVerID below 35, a default sensor dish and cloaking system are added
		// when the slot has room but is empty.
		if (inData.SaveVerID < 35)
		{
			PLSlot slot2 = PLEncounterManager.Instance.PlayerShip.MyStats.GetSlot(ESlotType.E_COMP_SENSORDISH);
			if (slot2 != null && slot2.MaxItems > 0 && slot2.Count == 0)
			{
				PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_SENSORDISH);
			}
			PLSlot slot3 = PLEncounterManager.Instance.PlayerShip.MyStats.GetSlot(ESlotType.E_COMP_CLOAKING_SYS);
			if (slot3 != null && slot3.MaxItems > 0 && slot3.Count == 0)
			{
				PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLCloakingSystem(ECloakingSystemType.E_NORMAL, 0), -1, ESlotType.E_COMP_CLOAKING_SYS);
			}
		}
		for (int k = 0; k < inData.PS_DroppedItems.Count; k++)
		{
			// Dropped items get fresh IDs from droppedPlayerItemIDCounter; only their hash and
			// position come from the save.
			PLPlayerDroppedItem item = new PLPlayerDroppedItem((uint)inData.PS_DroppedItems[k].ItemHash, inData.PS_DroppedItems[k].Position, Instance.droppedPlayerItemIDCounter++);
			PLEncounterManager.Instance.PlayerShip.AllPlayerDroppedItems.Add(item);
		}
		PLEncounterManager.Instance.PlayerShip.NumberOfFuelCapsules = (int)inData.PS_Fuel;
		PLEncounterManager.Instance.PlayerShip.ReactorCoolantLevelPercent = inData.PS_CoolantLevel;
		PLEncounterManager.Instance.PlayerShip.EndGameSequenceActive = inData.PS_EndGameSequenceActive;
		this.IsReflection = inData.PS_IsReflection;
		// Hull points are restored only if the ship has a hull component.
		PLHull shipComponent = PLEncounterManager.Instance.PlayerShip.MyStats.GetShipComponent<PLHull>(ESlotType.E_COMP_HULL, false);
		if (shipComponent != null)
		{
			shipComponent.Current = inData.PS_Hull;
		}
		PLEncounterManager.Instance.PlayerShip.FBCrateSupply = (int)inData.PS_FBCrateSupply;
		// Only the abyss ship restores its saved position and facing. Other types stay where they
		// were spawned.
		if (PLEncounterManager.Instance.PlayerShip.ShipTypeID == EShipType.E_ABYSS_PLAYERSHIP)
		{
			PLEncounterManager.Instance.PlayerShip.Exterior.transform.position = inData.ShipPosition;
			PLEncounterManager.Instance.PlayerShip.Exterior.transform.forward = inData.ShipDirection;
		}
		Debug.Log("SpawnPlayerShip");
	}

	/// <summary>
	/// Marks the player as started if the ID matches a player. GameHasStarted is set to true either
	/// way.
	/// </summary>
	[PunRPC]
	public void StartPlayer(int inID)
	{
		PLPlayer playerAtID = this.GetPlayerAtID(inID);
		if (playerAtID != null)
		{
			playerAtID.SetHasStarted(true);
		}
		this.GameHasStarted = true;
	}

	[PunRPC]
	public void ServerCaptainStartGame(int inPlayerID)
	{
		// Sets the flag and then calls StartPlayer locally, not as an RPC.
		Instance.GameHasStarted = true;
		this.StartPlayer(inPlayerID);
	}

	/// <summary>
	/// Runs only on the master client, with Steam initialized and a room that has a "SteamServerID"
	/// property. Otherwise it returns silently. A previously blocked Steam ID, or a
	/// BeginAuthSession result other than OK, closes the sender's connection.
	/// </summary>
	[PunRPC]
	public void SendServerAuthTicket(byte[] ticketData, int ticketLen, long steamID, PhotonMessageInfo pmi)
	{
		if (!PhotonNetwork.isMasterClient)
		{
			return;
		}
		if (!SteamManager.Initialized)
		{
			return;
		}
		if (PhotonNetwork.room == null || !PhotonNetwork.room.customProperties.ContainsKey("SteamServerID"))
		{
			return;
		}
		if (PLXMLOptionsIO.Instance.CurrentOptions.IsSteamIDBlockedInPast((ulong)steamID))
		{
			PhotonNetwork.CloseConnection(pmi.sender);
			return;
		}
		CSteamID csteamID = new CSteamID((ulong)steamID);
		EBeginAuthSessionResult ebeginAuthSessionResult = SteamUser.BeginAuthSession(ticketData, ticketLen, csteamID);
		Debug.Log("BeginAuthSession: result: " + ebeginAuthSessionResult.ToString());
		if (ebeginAuthSessionResult != EBeginAuthSessionResult.k_EBeginAuthSessionResultOK)
		{
			PhotonNetwork.CloseConnection(pmi.sender);
			return;
		}
		// The SteamID is stored before the friendship check, which reads it from the sender.
		pmi.sender.SteamID = csteamID;
		// Only a host's Steam friend is verified here. The Verified flag stops the VerifyClient
		// broadcast from repeating for the same sender. Non-friends with a valid ticket only get
		// their SteamID recorded.
		if (SteamFriends.GetFriendRelationship(pmi.sender.SteamID) == EFriendRelationship.k_EFriendRelationshipFriend && !pmi.sender.Verified)
		{
			pmi.sender.Verified = true;
			this.photonView.RpcSecure("VerifyClient", PhotonTargets.Others, true, new object[]
			{
				pmi.sender
			});
			this.ServerOnClientVerified(pmi.sender);
		}
	}

	/// <summary>
	/// Each receiver subtracts amt from the chosen supply after checking the index range. The
	/// master also adds up how much each player has taken, creating a zero entry first. Two calls
	/// of 5 and 3 leave 8 for that player.
	/// </summary>
	[PunRPC]
	public void RemoveAmmoSupply(int inShipID, int inAmmoSupplyID, float amt, int playerIdTakingAmmo)
	{
		PLShipInfo plshipInfo = null;
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
		if (plshipInfo != null && plshipInfo.MyAmmoRefills.Length > inAmmoSupplyID && inAmmoSupplyID >= 0)
		{
			plshipInfo.MyAmmoRefills[inAmmoSupplyID].SupplyAmount -= amt;
			if (PhotonNetwork.isMasterClient)
			{
				if (!this.m_PlayerIDToAmmoTakenSinceWarpMap.ContainsKey(playerIdTakingAmmo))
				{
					this.m_PlayerIDToAmmoTakenSinceWarpMap.Add(playerIdTakingAmmo, 0f);
				}
				this.m_PlayerIDToAmmoTakenSinceWarpMap[playerIdTakingAmmo] += amt;
			}
		}
	}

	/// <summary>
	/// Accepts only class IDs 0 to 4. If the sender has a player, it may only change that player's
	/// class. A sender with no player passes this check.
	/// </summary>
	[PunRPC]
	private void SetPlayerAsClassID(int playerID, int classID, PhotonMessageInfo pmi)
	{
		if (classID < 0 || classID > 4)
		{
			return;
		}
		PLPlayer playerForPhotonPlayer = GetPlayerForPhotonPlayer(pmi.sender);
		if (playerForPhotonPlayer != null && playerForPhotonPlayer.GetPlayerID() != playerID)
		{
			return;
		}
		PLPlayer playerAtID = this.GetPlayerAtID(playerID);
		if (playerAtID != null)
		{
			bool flag = false;
			// Only team 0 players count. The target player is excluded, so picking a class they
			// already hold succeeds and sends the message again.
			using (List<PLPlayer>.Enumerator enumerator = this.AllPlayers.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLPlayer plplayer = enumerator.Current;
					if (plplayer != null && plplayer.TeamID == 0 && plplayer.GetClassID() == classID && plplayer != playerAtID)
					{
						flag = true;
						break;
					}
				}
			}
			if (!flag)
			{
				playerAtID.SetClassID(classID);
				this.ClassChangeMessage(playerAtID.GetPlayerName(false), classID);
			}
		}
	}

	/// <summary>
	/// Fires along RefJoint.forward plus the offset chosen by the sender, normalized so every
	/// client uses the same direction. For example, forward (0,0,1) with offset (0.1,0,0) gives
	/// about (0.0995,0,0.995).
	/// </summary>
	[PunRPC]
	private void TurretFire(int inShipID, int turretID, int projID, Vector3 randomOffset)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (plshipInfoBase != null)
		{
			PLTurret turretAtID = plshipInfoBase.GetTurretAtID(turretID);
			if (turretAtID != null)
			{
				turretAtID.Fire(projID, (turretAtID.TurretInstance.RefJoint.forward + randomOffset).normalized);
			}
		}
	}

	/// <summary>
	/// Same as TurretFire, but looks up the turret among the auto turrets.
	/// </summary>
	[PunRPC]
	private void AutoTurretFire(int inShipID, int turretID, int projID, Vector3 randomOffset)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (plshipInfoBase != null)
		{
			PLTurret autoTurretAtID = plshipInfoBase.GetAutoTurretAtID(turretID);
			if (autoTurretAtID != null)
			{
				autoTurretAtID.Fire(projID, (autoTurretAtID.TurretInstance.RefJoint.forward + randomOffset).normalized);
			}
		}
	}

	/// <summary>
	/// Skips a null system, one already on fire, a ShipInfoBase ship, or a system with no fire
	/// spawn point. It looks for the nearest walkable node in the graph's largest area and
	/// broadcasts a fire RPC only if that node is found. green chooses the green fire RPC.
	/// </summary>
	public void CreateFireAtSystem(PLMainSystem inSys, bool green = false)
	{
		if (PLNetworkManager.Instance.IsInternalBuild)
		{
			Debug.Log("entering CreateFireAtSystem(inSys)");
		}
		if (inSys != null && !inSys.IsOnFire() && !inSys.MyShipInfo.IsShipInfoBase && inSys.MyInstance != null && inSys.MyInstance.FireSpawnLoc != null)
		{
			PLPathfinderGraphEntity pgefortliAndPosition = PLPathfinder.GetInstance().GetPGEforTLIAndPosition(inSys.MyShipInfo.MyTLI, inSys.MyInstance.FireSpawnLoc.position);
			if (pgefortliAndPosition != null)
			{
				NNConstraint nnconstraint = new NNConstraint();
				nnconstraint.area = (int)pgefortliAndPosition.LargestAreaIndex;
				nnconstraint.constrainArea = true;
				nnconstraint.walkable = true;
				nnconstraint.constrainWalkability = true;
				// Sets the mask bit for this graph only. For example, graph index 2 gives mask 4.
				nnconstraint.graphMask = 1 << pgefortliAndPosition.GetGraphIndex();
				NNInfoInternal nn = ((NavGraph)pgefortliAndPosition.Graph).GetNearest(inSys.MyInstance.FireSpawnLoc.position, nnconstraint);
				if (PLNetworkManager.Instance.IsInternalBuild)
				{
					Debug.Log("entering CreateFireAtSystem(inSys) - pge.Graph.GetNearest");
				}
				// If no matching node is found, no RPC is sent and ServerFireIDCounter does not
				// advance.
				if (nn.node != null && nn.node.Area == pgefortliAndPosition.LargestAreaIndex)
				{
					if (PLNetworkManager.Instance.IsInternalBuild)
					{
						Debug.Log("calling RPC: ClientCreateFireAtSystem");
					}
					if (!green)
					{
						this.photonView.RPC("ClientCreateFireAtSystem", PhotonTargets.All, new object[]
						{
							inSys.MyShipInfo.ShipID,
							inSys.SystemID,
							this.ServerFireIDCounter++,
							nn.clampedPosition
						});
						// Returns here so the green RPC below is not also sent for a normal fire.
						return;
					}
					this.photonView.RPC("ClientCreateGREENFireAtSystem", PhotonTargets.All, new object[]
					{
						inSys.MyShipInfo.ShipID,
						inSys.SystemID,
						this.ServerFireIDCounter++,
						nn.clampedPosition
					});
				}
			}
		}
	}

	/// <summary>
	/// Spreads a fire that has not spread yet to the walkable point nearest its position plus
	/// inOffset. The new spot is dropped if any fire on that ship is within 1 unit of it. The RPC
	/// carries the offset from the source fire, not an absolute position.
	/// </summary>
	public void CreateFireAtOffset(PLFire inFire, Vector3 inOffset)
	{
		if (inFire != null && !inFire.HasSpread)
		{
			PLPathfinderGraphEntity pgefortliAndPosition = PLPathfinder.GetInstance().GetPGEforTLIAndPosition(inFire.MyShip.MyTLI, inFire.transform.position);
			NNConstraint nnconstraint = new NNConstraint();
			nnconstraint.area = (int)pgefortliAndPosition.LargestAreaIndex;
			nnconstraint.constrainArea = true;
			nnconstraint.walkable = true;
			nnconstraint.constrainWalkability = true;
			nnconstraint.graphMask = 1 << pgefortliAndPosition.GetGraphIndex();
			NNInfoInternal nn = ((NavGraph)pgefortliAndPosition.Graph).GetNearest(inFire.transform.position + inOffset, nnconstraint);
			if (nn.node != null && nn.node.Area == pgefortliAndPosition.LargestAreaIndex)
			{
				using (Dictionary<int, PLFire>.ValueCollection.Enumerator enumerator = inFire.MyShip.AllFires.Values.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PLFire plfire = enumerator.Current;
						// A squared distance below 1 means a distance below 1 unit. A fire 0.8
						// away gives 0.64 and blocks the spread.
						if (plfire != null && Vector3.SqrMagnitude(nn.clampedPosition - plfire.transform.position) < 1f)
						{
							return;
						}
					}
				}
				Vector3 vector = nn.clampedPosition - inFire.transform.position;
				this.photonView.RPC("ClientCreateFireAtOffset", PhotonTargets.All, new object[]
				{
					inFire.MyShip.ShipID,
					inFire.FireID,
					this.ServerFireIDCounter++,
					vector
				});
			}
		}
	}

	[PunRPC]
	private void FlagRaceOfIDAsCompleted(int inRaceID)
	{
		if (PLGameProgressManager.Instance != null)
		{
			// Sets bit inRaceID on the progress manager's field, not on this server's
			// RacesWonBitfield. Race 3 sets bit value 8.
			PLGameProgressManager.Instance.RacesWonBitfield |= 1 << inRaceID;
		}
	}

	[PunRPC]
	private void ShipScreenSpark(int inShipID, int inScreenID, float recentDamage)
	{
		PLShipInfo plshipInfo = null;
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
		if (plshipInfo != null && plshipInfo.MyScreenBase != null)
		{
			// Every screen whose target ID matches gets the spark, so several screens can spark at
			// once.
			foreach (PLUIScreen plUiscreen in plshipInfo.MyScreenBase.AllScreens)
			{
				if (!(plUiscreen == null) && inScreenID == plUiscreen.GetTargetScreenID())
				{
					plUiscreen.Spark(recentDamage);
				}
			}
		}
	}

	/// <summary>
	/// Same as ClientCreateFireAtSystem, but instantiates GreenFireObject.
	/// </summary>
	[PunRPC]
	private void ClientCreateGREENFireAtSystem(int inShipID, int inID, int inFireID, Vector3 inPos)
	{
		PLShipInfo plshipInfo = null;
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
		if (plshipInfo != null)
		{
			PLMainSystem systemFromID = plshipInfo.GetSystemFromID(inID);
			if (systemFromID != null && !plshipInfo.IsShipInfoBase && systemFromID.MyInstance != null && systemFromID.MyInstance.FireSpawnLoc != null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.GreenFireObject, inPos, Quaternion.identity);
				gameObject.GetComponent<PLFire>().InitFire(plshipInfo, inFireID);
				gameObject.transform.parent = plshipInfo.InteriorDynamic.transform;
				systemFromID.MyFire = gameObject.GetComponent<PLFire>();
				systemFromID.OnFire = true;
			}
		}
	}

	[PunRPC]
	private void ClientCreateFireAtSystem(int inShipID, int inID, int inFireID, Vector3 inPos)
	{
		PLShipInfo plshipInfo = null;
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
		if (plshipInfo != null)
		{
			PLMainSystem systemFromID = plshipInfo.GetSystemFromID(inID);
			// Each receiver repeats the sender's checks. It then places the fire at the broadcast
			// position, parents it under InteriorDynamic and links it to the system as its fire.
			if (systemFromID != null && !plshipInfo.IsShipInfoBase && systemFromID.MyInstance != null && systemFromID.MyInstance.FireSpawnLoc != null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.FireObject, inPos, Quaternion.identity);
				gameObject.GetComponent<PLFire>().InitFire(plshipInfo, inFireID);
				gameObject.transform.parent = plshipInfo.InteriorDynamic.transform;
				systemFromID.MyFire = gameObject.GetComponent<PLFire>();
				systemFromID.OnFire = true;
			}
		}
	}

	/// <summary>
	/// Creates a fire at a position without linking it to any system, so no system's OnFire flag
	/// changes.
	/// </summary>
	[PunRPC]
	private void ClientCreateFireAtLoc(int inShipID, Vector3 pos, int inFireID)
	{
		PLShipInfo plshipInfo = null;
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
		if (plshipInfo != null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.FireObject, pos, Quaternion.identity);
			gameObject.GetComponent<PLFire>().InitFire(plshipInfo, inFireID);
			gameObject.transform.parent = plshipInfo.InteriorDynamic.transform;
		}
	}

	[PunRPC]
	private void ClientCreateFireAtLoc_WithIntensity(int inShipID, Vector3 pos, int inFireID, float inIntensity, int sysID)
	{
		// The work is passed to the coroutine Safe_ClientCreateFireAtLoc_WithIntensity, started on
		// this component.
		base.StartCoroutine(Safe_ClientCreateFireAtLoc_WithIntensity(inShipID, pos, inFireID, inIntensity, sysID));
	}

}
