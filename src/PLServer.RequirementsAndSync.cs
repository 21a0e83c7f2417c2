/*
 * Checks data-driven requirement lists against the live crew, ship and galaxy state, and keeps
 * server state in sync over the network. DoesRequirementListPass reads the same fields that
 * OnPhotonSerializeView writes on the sending side and fills in on receiving clients, such as crew
 * level, reputation, chaos and crew faction. OnPhotonSerializeView sends one of three rotating
 * groups of fields per call, so the write order and the read order in each group must match
 * exactly. The remaining helpers look up players by ID or class, track which class slots are
 * filled, check whether everyone has loaded the warp target, and publish room properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon;
using UnityEngine;

public partial class PLServer : PLServerBase
{
	/// <summary>
	/// Each RequirementData is picked by its numeric ReqType, and its threshold is parsed from
	/// string entries in Data (floats use the invariant culture). With AllMustBeTrue, a single
	/// failure keeps result false for the rest of the loop. Otherwise result is reset to true
	/// before each entry, and the first entry that passes returns true at once. An empty list
	/// returns true. A missing key, a bad number or an out-of-range index lands in the catch, which
	/// logs the error and returns result as it stood at that point.
	/// </summary>
	public bool DoesRequirementListPass(List<RequirementData> inReqList, bool AllMustBeTrue = true)
	{
		bool result = true;
		try
		{
			foreach (RequirementData inReq in inReqList)
			{
				// In any-of mode each requirement is judged alone, so an earlier failure must not
				// carry over into this one.
				if (!AllMustBeTrue)
				{
					result = true;
				}
				switch (inReq.ReqType)
				{
				case 1:
					if ((int)m_CurrentCrewLevel >= int.Parse(inReq.Data["CrewLevelMin_Level"]))
					{
						break;
					}
					result = false;
					break;
				case 2:
					if ((int)m_CurrentCrewLevel <= int.Parse(inReq.Data["CrewLevelMax_Level"]))
					{
						break;
					}
					result = false;
					break;
				case 3:
					// Written as a negated less-than, so a chaos level equal to the minimum
					// passes.
					if (!(ChaosLevel < float.Parse(inReq.Data["ChaosLevelMin_Level"], CultureInfo.InvariantCulture)))
					{
						break;
					}
					result = false;
					break;
				case 4:
					if (!(ChaosLevel > float.Parse(inReq.Data["ChaosLevelMax_Level"], CultureInfo.InvariantCulture)))
					{
						break;
					}
					result = false;
					break;
				case 5:
					if (HasCompletedMissionWithID(int.Parse(inReq.Data["MissionIDCompleted_ID"])))
					{
						break;
					}
					result = false;
					break;
				case 6:
					if (!HasCompletedMissionWithID(int.Parse(inReq.Data["MissionIDNotCompleted_ID"])))
					{
						break;
					}
					result = false;
					break;
				case 7:
					break;
				case 8:
				{
					// With no player ship the requirement counts as met, because the loop breaks
					// before result can be set to false.
					if (!(PLEncounterManager.Instance.PlayerShip != null))
					{
						break;
					}
					bool hasComponent = false;
					// Only components in the slot type named by HasComp_Type are searched, and a
					// match needs the same SubType.
					foreach (PLShipComponent component in PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType((ESlotType)int.Parse(inReq.Data["HasComp_Type"]), false))
					{
						if (component.SubType == int.Parse(inReq.Data["HasComp_SubType"]))
						{
							hasComponent = true;
							break;
						}
					}
					if (hasComponent)
					{
						break;
					}
					result = false;
					break;
				}
				case 9:
				{
					bool hasItem = false;
					EPawnItemType itemType = (EPawnItemType)int.Parse(inReq.Data["HasItem_Type"]);
					int itemSubType = int.Parse(inReq.Data["HasItem_SubType"]);
					// Only team 0 players' inventories count. Once one item matches, hasItem makes
					// the remaining players be skipped.
					foreach (PLPlayer player in AllPlayers)
					{
						if (!(player != null) || player.TeamID != 0 || hasItem)
						{
							continue;
						}
						foreach (PLPawnItem item in player.MyInventory.AllItems)
						{
							if (item.PawnItemType == itemType && item.SubType == itemSubType)
							{
								hasItem = true;
								break;
							}
						}
					}
					if (hasItem)
					{
						break;
					}
					result = false;
					break;
				}
				case 10:
				{
					int minRep = int.Parse(inReq.Data["RepMin_Value"]);
					int repID = int.Parse(inReq.Data["RepMin_ID"]);
					// RepLevels holds six obscured ints, so RepMin_ID must be 0 to 5. Any other
					// value throws and ends in the catch below.
					if ((int)RepLevels[repID] >= minRep)
					{
						break;
					}
					result = false;
					break;
				}
				case 11:
				{
					int maxRep = int.Parse(inReq.Data["RepMax_Value"]);
					int repID = int.Parse(inReq.Data["RepMax_ID"]);
					if ((int)RepLevels[repID] <= maxRep)
					{
						break;
					}
					result = false;
					break;
				}
				case 12:
					if ((int)Instance.CrewFactionID == int.Parse(inReq.Data["CrewFactionEquals_Value"]))
					{
						break;
					}
					result = false;
					break;
				case 13:
					if ((int)Instance.CrewFactionID != int.Parse(inReq.Data["CrewFactionNOTEquals_Value"]))
					{
						break;
					}
					result = false;
					break;
				case 14:
					// A missing player ship fails both the equals and the not-equals faction
					// check.
					if (!(PLEncounterManager.Instance.PlayerShip == null) && PLEncounterManager.Instance.PlayerShip.FactionID == int.Parse(inReq.Data["PlayerShipRegEquals_Value"]))
					{
						break;
					}
					result = false;
					break;
				case 15:
					if (!(PLEncounterManager.Instance.PlayerShip == null) && PLEncounterManager.Instance.PlayerShip.FactionID != int.Parse(inReq.Data["PlayerShipRegNOTEquals_Value"]))
					{
						break;
					}
					result = false;
					break;
				case 16:
				{
					int factionID = int.Parse(inReq.Data["PercentSectorsFaction_ID"]);
					// Campaign-editor distances are scaled into galaxy units before they are
					// compared with sector positions.
					float range = float.Parse(inReq.Data["PercentSectorsFaction_Range"], CultureInfo.InvariantCulture) * CampaignEditorDistanceToGalaxyDistance;
					float percent = float.Parse(inReq.Data["PercentSectorsFaction_Percent"], CultureInfo.InvariantCulture);
					int sectorsInRange = 0;
					int factionSectors = 0;
					PLSectorInfo originSector = GetCurrentSector();
					// While the ship is warping to a known sector, the range is measured from the
					// warp target and not from the sector the ship is leaving.
					if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp && PLEncounterManager.Instance.PlayerShip.WarpTargetID != -1 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLEncounterManager.Instance.PlayerShip.WarpTargetID))
					{
						originSector = PLGlobal.Instance.Galaxy.AllSectorInfos[PLEncounterManager.Instance.PlayerShip.WarpTargetID];
					}
					if (originSector != null)
					{
						IEnumerator<PLSectorInfo> sectorEnumerator = PLGlobal.Instance.Galaxy.AllSectorInfos.Values.GetEnumerator();
						while (sectorEnumerator.MoveNext())
						{
							if (sectorEnumerator.Current == null)
							{
								continue;
							}
							Vector3 offset = originSector.Position - sectorEnumerator.Current.Position;
							// Squared magnitude is compared with range squared, which avoids a
							// square root. Sectors exactly at the range are left out.
							if (!(offset.sqrMagnitude < range * range))
							{
								continue;
							}
							if (sectorEnumerator.Current.MySPI.Faction == factionID)
							{
								factionSectors++;
							}
							sectorsInRange++;
						}
					}
					// If no sectors fall within range, the requirement passes rather than dividing
					// by zero.
					if (sectorsInRange <= 0)
					{
						break;
					}
					// Example: 3 faction sectors out of 12 in range gives 0.25. With
					// PercentSectorsFaction_Percent at 30 the bar is 0.30, so the check fails.
					// This branch also fails when there is no player ship.
					float ratio = (float)factionSectors / (float)sectorsInRange;
					if (PLEncounterManager.Instance.PlayerShip != null && !(ratio < percent * 0.01f))
					{
						break;
					}
					result = false;
					break;
				}
				case 17:
				{
					ESectorVisualIndication sectorTypeNeeded = (ESectorVisualIndication)int.Parse(inReq.Data["SectorTypeInRange_Type"]);
					float range = float.Parse(inReq.Data["SectorTypeInRange_Range"], CultureInfo.InvariantCulture) * CampaignEditorDistanceToGalaxyDistance;
					bool found = false;
					// The same origin-sector rule as case 16 applies. The scan stops at the first
					// sector within range whose VisualIndication matches the wanted type.
					IEnumerator<PLSectorInfo> sectorEnumerator = PLGlobal.Instance.Galaxy.AllSectorInfos.Values.GetEnumerator();
					PLSectorInfo originSector = GetCurrentSector();
					if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp && PLEncounterManager.Instance.PlayerShip.WarpTargetID != -1 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLEncounterManager.Instance.PlayerShip.WarpTargetID))
					{
						originSector = PLGlobal.Instance.Galaxy.AllSectorInfos[PLEncounterManager.Instance.PlayerShip.WarpTargetID];
					}
					if (originSector != null)
					{
						while (sectorEnumerator.MoveNext())
						{
							Vector3 offset = originSector.Position - sectorEnumerator.Current.Position;
							if (offset.sqrMagnitude < range * range && sectorEnumerator.Current.VisualIndication == sectorTypeNeeded)
							{
								found = true;
								break;
							}
						}
					}
					if (found)
					{
						break;
					}
					result = false;
					break;
				}
				case 18:
					if (HasActiveMissionWithID(int.Parse(inReq.Data["MissionIDInProgress_ID"])))
					{
						break;
					}
					result = false;
					break;
				case 25:
					result = false;
					break;
				default:
					result = false;
					break;
				}
				if (result && !AllMustBeTrue)
				{
					return true;
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("DoesRequirementListPass exception: " + ex.Message);
		}
		return result;
	}

	/// <summary>
	/// When writing, m_Mode is sent first, then that mode's fields, and then m_Mode moves on as 0,
	/// 1, 2, 0. A full state refresh therefore takes three serialize calls. When reading, the first
	/// value is unboxed as a byte, so m_Mode must be sent as a byte. m_RecievedUpdate is set on
	/// both the sending and the receiving side.
	/// </summary>
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		m_RecievedUpdate = true;
		if (stream.isWriting)
		{
			stream.SendNext(m_Mode);
			switch (m_Mode)
			{
			case 0:
				stream.SendNext((int)CurrentHubID);
				stream.SendNext(CurrentCrewXP);
				stream.SendNext((int)CaptainsOrdersID);
				stream.SendNext((bool)GameHasStarted);
				stream.SendNext((int)m_CurrentCrewCredits);
				stream.SendNext((int)m_CurrentCrewCreditsAvailableToCrew);
				stream.SendNext((int)m_CurrentCrewLevel);
				stream.SendNext((bool)PlayerShipIsDestroyed);
				stream.SendNext((float)ChaosLevel);
				stream.SendNext(ActiveChaosEvents);
				stream.SendNext((int)RepLevels[0]);
				stream.SendNext((int)RepLevels[1]);
				stream.SendNext((int)RepLevels[2]);
				stream.SendNext((int)RepLevels[3]);
				stream.SendNext((int)RepLevels[4]);
				stream.SendNext((int)RepLevels[5]);
				// Sends -1 when there are no level objectives, so the receiver still reads exactly
				// one value in this slot.
				if (PLSpaceLevelObjective.All.Count == 0)
				{
					stream.SendNext(-1);
				}
				else
				{
					stream.SendNext(PLSpaceLevelObjective.GetCurrentLevelObjID());
				}
				// The countdown time and jump-count flag are sent only when the countdown is
				// armed, and the receiver reads them only after reading the same flag.
				if ((bool)PTCountdownArmed)
				{
					stream.SendNext(true);
					// ObscuredTypes fields are decrypted to plain values before they are sent. The
					// receiver assigns them back into the obscured fields.
					stream.SendNext(PTCountdownTime.GetDecrypted());
					stream.SendNext(PTCountdown_JumpCountMode.GetDecrypted());
				}
				else
				{
					stream.SendNext(false);
				}
				break;
			case 1:
				stream.SendNext(FactionStrengthLevels[0]);
				stream.SendNext(FactionStrengthLevels[1]);
				stream.SendNext(FactionStrengthLevels[2]);
				stream.SendNext(FactionStrengthLevels[3]);
				stream.SendNext(FactionStrengthLevels[4]);
				stream.SendNext((bool)IronmanModeIsActive);
				stream.SendNext((int)TotalSectorCount);
				stream.SendNext((long)TalentLockedStatus);
				stream.SendNext((int)ResearchMaterials[0]);
				stream.SendNext((int)ResearchMaterials[1]);
				stream.SendNext((int)ResearchMaterials[2]);
				stream.SendNext((int)ResearchMaterials[3]);
				stream.SendNext((int)ResearchMaterials[4]);
				stream.SendNext((int)ResearchMaterials[5]);
				stream.SendNext((int)TalentToResearch);
				stream.SendNext((int)JumpsNeededToResearchTalent);
				break;
			case 2:
			{
				stream.SendNext((int)CrewFactionID);
				stream.SendNext((bool)IsCrewRepRevealed);
				stream.SendNext((bool)LongRangeCommsDisabled);
				stream.SendNext((int)PlayerCrew_BiscuitsSold);
				stream.SendNext((int)PlayerCrew_BiscuitsSold_WhenContestEnded);
				stream.SendNext((bool)PlayerCrew_WonFBContest);
				stream.SendNext((bool)BiscuitBombAvailable);
				stream.SendNext(PLGlobal.Instance.Galaxy.StormPosition);
				stream.SendNext((int)CurrentUpgradeMats);
				stream.SendNext(RacesStartedBitfield);
				stream.SendNext(RacesWonBitfield);
				stream.SendNext(RacesLostBitfield);
				// The keeper count is written before the sector IDs so the receiver knows how many
				// IDs to read. Both loops use the same filter, so the count and the number of IDs
				// stay equal.
				int keeperCount = 0;
				foreach (PLPersistantShipInfo psi in AllPSIs)
				{
					if (psi != null && psi.Type == EShipType.E_SWARM_KEEPER && !psi.IsShipDestroyed && psi.MyCurrentSector != null)
					{
						keeperCount++;
					}
				}
				stream.SendNext(keeperCount);
				foreach (PLPersistantShipInfo psi in AllPSIs)
				{
					if (psi != null && psi.Type == EShipType.E_SWARM_KEEPER && !psi.IsShipDestroyed && psi.MyCurrentSector != null)
					{
						stream.SendNext(psi.MyCurrentSector.ID);
					}
				}
				stream.SendNext((int)CreditsSpent_InRun);
				stream.SendNext((int)BlindJumpCount);
				stream.SendNext((int)FragmentsCollected);
				stream.SendNext((bool)CrewPurchaseLimitsEnabled);
				stream.SendNext(ActiveBountyHunter_SectorID);
				stream.SendNext(ActiveBountyHunter_TypeID);
				stream.SendNext((bool)IsReflection);
				break;
			}
			}
			// The modulo keeps the mode inside the three groups handled by the switch above and by
			// the reading switch below.
			m_Mode++;
			m_Mode %= 3;
			return;
		}
		try
		{
			// The casts below must match the types sent on the writing side. A wrong type or a
			// short stream throws and ends in the empty catch, which drops the rest of this group
			// without notice.
			byte mode = (byte)stream.ReceiveNext();
			switch (mode)
			{
			case 0:
			{
				SetCurrentHubID((int)stream.ReceiveNext());
				CurrentCrewXP = (int)stream.ReceiveNext();
				int ordersID = (int)stream.ReceiveNext();
				// A captain's order set locally in the last 5 seconds is not overwritten by
				// network values. Players whose class ID is 0 never take the networked order.
				// Others take it only when it differs from the current one, which also notifies
				// the in-game UI and stamps the network time.
				if (Time.time - LastCaptainOrderLocalSetTime > 5f)
				{
					if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() != 0 && (int)CaptainsOrdersID != ordersID)
					{
						LastCaptainOrderNetworkSetTime = Time.time;
						PLInGameUI.OnNewCaptainOrderID();
						CaptainsOrdersID = ordersID;
					}
				}
				GameHasStarted = (bool)stream.ReceiveNext();
				m_CurrentCrewCredits = (int)stream.ReceiveNext();
				m_CurrentCrewCreditsAvailableToCrew = (int)stream.ReceiveNext();
				m_CurrentCrewLevel = (int)stream.ReceiveNext();
				bool shipDestroyed = (bool)stream.ReceiveNext();
				// The game-over menu opens only on the change from alive to destroyed, and only
				// once lifetime has passed 2 seconds. An update that arrives already destroyed
				// right after spawning does not open it.
				if (shipDestroyed && !PlayerShipIsDestroyed && lifetime > 2f)
				{
					PLNetworkManager.Instance.Stats_GameEndTime = Time.realtimeSinceStartup - PLNetworkManager.Instance.Stats_GameStartTime;
					PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLGameOverScreen());
				}
				PlayerShipIsDestroyed = shipDestroyed;
				ChaosLevel = (float)stream.ReceiveNext();
				ActiveChaosEvents = (long)stream.ReceiveNext();
				RepLevels[0] = (int)stream.ReceiveNext();
				RepLevels[1] = (int)stream.ReceiveNext();
				RepLevels[2] = (int)stream.ReceiveNext();
				RepLevels[3] = (int)stream.ReceiveNext();
				RepLevels[4] = (int)stream.ReceiveNext();
				RepLevels[5] = (int)stream.ReceiveNext();
				// Fed the -1 sent when no objectives exist, GetObjectiveFromObjID decides what the
				// current objective becomes.
				PLSpaceLevelObjective.CurrentObjective = PLSpaceLevelObjective.GetObjectiveFromObjID((int)stream.ReceiveNext());
				PTCountdownArmed = (bool)stream.ReceiveNext();
				if ((bool)PTCountdownArmed)
				{
					PTCountdownTime = (float)stream.ReceiveNext();
					PTCountdown_JumpCountMode = (bool)stream.ReceiveNext();
				}
				break;
			}
			case 1:
				FactionStrengthLevels[0] = (float)stream.ReceiveNext();
				FactionStrengthLevels[1] = (float)stream.ReceiveNext();
				FactionStrengthLevels[2] = (float)stream.ReceiveNext();
				FactionStrengthLevels[3] = (float)stream.ReceiveNext();
				FactionStrengthLevels[4] = (float)stream.ReceiveNext();
				IronmanModeIsActive = (bool)stream.ReceiveNext();
				TotalSectorCount = (int)stream.ReceiveNext();
				TalentLockedStatus = (long)stream.ReceiveNext();
				ResearchMaterials[0] = (int)stream.ReceiveNext();
				ResearchMaterials[1] = (int)stream.ReceiveNext();
				ResearchMaterials[2] = (int)stream.ReceiveNext();
				ResearchMaterials[3] = (int)stream.ReceiveNext();
				ResearchMaterials[4] = (int)stream.ReceiveNext();
				ResearchMaterials[5] = (int)stream.ReceiveNext();
				TalentToResearch = (ETalents)(int)stream.ReceiveNext();
				JumpsNeededToResearchTalent = (int)stream.ReceiveNext();
				break;
			case 2:
			{
				CrewFactionID = (int)stream.ReceiveNext();
				IsCrewRepRevealed = (bool)stream.ReceiveNext();
				LongRangeCommsDisabled = (bool)stream.ReceiveNext();
				PlayerCrew_BiscuitsSold = (int)stream.ReceiveNext();
				PlayerCrew_BiscuitsSold_WhenContestEnded = (int)stream.ReceiveNext();
				PlayerCrew_WonFBContest = (bool)stream.ReceiveNext();
				BiscuitBombAvailable = (bool)stream.ReceiveNext();
				PLGlobal.Instance.Galaxy.StormPosition = (Vector3)stream.ReceiveNext();
				CurrentUpgradeMats = (int)stream.ReceiveNext();
				RacesStartedBitfield = (int)stream.ReceiveNext();
				RacesWonBitfield = (int)stream.ReceiveNext();
				RacesLostBitfield = (int)stream.ReceiveNext();
				int keeperCount = (int)stream.ReceiveNext();
				// The array is reallocated only when the keeper count changes. Otherwise the
				// existing array is overwritten in place.
				if (Client_SectorsWithKeepers.Length != keeperCount)
				{
					Client_SectorsWithKeepers = new int[keeperCount];
				}
				for (int i = 0; i < keeperCount; i++)
				{
					Client_SectorsWithKeepers[i] = (int)stream.ReceiveNext();
				}
				CreditsSpent_InRun = (int)stream.ReceiveNext();
				BlindJumpCount = (int)stream.ReceiveNext();
				FragmentsCollected = (int)stream.ReceiveNext();
				CrewPurchaseLimitsEnabled = (bool)stream.ReceiveNext();
				ActiveBountyHunter_SectorID = (int)stream.ReceiveNext();
				ActiveBountyHunter_TypeID = (int)stream.ReceiveNext();
				IsReflection = (bool)stream.ReceiveNext();
				break;
			}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Linear scan of AllPlayers that returns the first non-null player with the matching ID, or
	/// null if none matches.
	/// </summary>
	public PLPlayer GetPlayerFromPlayerID(int inPlayerID)
	{
		for (int i = 0; i < AllPlayers.Count; i++)
		{
			PLPlayer player = AllPlayers[i];
			if (player != null && player.GetPlayerID() == inPlayerID)
			{
				return player;
			}
		}
		return null;
	}

	/// <summary>
	/// Registers this object as the static Instance and keeps it alive across scene loads. The
	/// array sizes set the valid indices: 5 faction strengths, 6 research materials and 6
	/// reputation levels, which match the indices serialized above.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		UnityEngine.Object.DontDestroyOnLoad(this);
		Instance = this;
		m_CUShipNameGenerator = new PLMarkovStringGenerator(PLMarkovStringGenerator.LoadFromResource("cu_ship_name_seed"), 3, 6);
		m_WDShipNameGenerator = new PLMarkovStringGenerator(PLMarkovStringGenerator.LoadFromResource("wd_ship_name_seed"), 3, 6);
		m_AOGShipNameGenerator = new PLMarkovStringGenerator(PLMarkovStringGenerator.LoadFromResource("aog_ship_name_seed"), 3, 6);
		FactionStrengthLevels = new float[5];
		ResearchMaterials = new ObscuredInt[6];
		RepLevels = new ObscuredInt[6];
	}

	/// <summary>
	/// Only the z axis is kept, scaled by 0.85. For example, a sector at z = 100 gives (0, 0, 85).
	/// A null sector gives the origin.
	/// </summary>
	public static Vector3 GetGalaxyCorePos(PLSectorInfo curSector)
	{
		if (curSector != null)
		{
			return new Vector3(0f, 0f, curSector.Position.z * 0.85f);
		}
		return Vector3.zero;
	}

	/// <summary>
	/// For the player ship, the answer comes from the per-class cache. For any other non-drone
	/// ship, it is the first player whose StartingShip is that ship and whose class matches. Drones
	/// and a null ship yield null.
	/// </summary>
	public PLPlayer GetCachedFriendlyPlayerOfClass(int inClass, PLShipInfoBase shipContext)
	{
		if (shipContext == PLEncounterManager.Instance.PlayerShip)
		{
			return GetCachedFriendlyPlayerOfClass(inClass);
		}
		if (shipContext != null && !shipContext.IsDrone)
		{
			foreach (PLPlayer player in AllPlayers)
			{
				if (!(player == null) && player.StartingShip == shipContext && player.GetClassID() == inClass)
				{
					return player;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first player on the same team as the given player with the requested class. That
	/// can be the given player itself.
	/// </summary>
	public PLPlayer GetCachedFriendlyPlayerOfClass(int inClass, PLPlayer player)
	{
		foreach (PLPlayer otherPlayer in AllPlayers)
		{
			if (!(otherPlayer == null) && otherPlayer.TeamID == player.TeamID && otherPlayer.GetClassID() == inClass)
			{
				return otherPlayer;
			}
		}
		return null;
	}

	/// <summary>
	/// Reads the cache built by UpdateCachedValues. Indices outside the cache, or a cache that has
	/// not been created, return null instead of throwing.
	/// </summary>
	public PLPlayer GetCachedFriendlyPlayerOfClass(int inClass)
	{
		if (LocalCachedPlayerByClass != null && inClass >= 0 && inClass < LocalCachedPlayerByClass.Count)
		{
			return LocalCachedPlayerByClass[inClass];
		}
		return null;
	}

	/// <summary>
	/// Only the master client, with a player ship and a current sector, can return true. Each human
	/// player who is either the master or verified with more than one local warp must have
	/// LoadedHubID equal to the ship's warp target. Bots and players not yet past their first warps
	/// are not waited for.
	/// </summary>
	public bool AllPlayersLoaded()
	{
		if (PhotonNetwork.isMasterClient && PLEncounterManager.Instance.PlayerShip != null && GetCurrentSector() != null)
		{
			for (int i = 0; i < AllPlayers.Count; i++)
			{
				PLPlayer player = AllPlayers[i];
				if (!(player == null) && !player.IsBot && player.GetPhotonPlayer() != null && ((player.GetPhotonPlayer().Verified && player.LocalWarpsCompleted > 1) || player.GetPhotonPlayer().isMasterClient) && player.LoadedHubID != PLEncounterManager.Instance.PlayerShip.WarpTargetID)
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Recounts team 0 bots so the lobby player total includes them. The game is marked private
	/// whenever the password hash is not empty. The ship type and name are copied from the current
	/// room properties. Optional keys are copied only if present, and generation settings only when
	/// the galaxy has them.
	/// </summary>
	[PunRPC]
	private void EditGameSettings(string inPasswordHash)
	{
		LobbyPropertiesUpdateLastTime = Time.time;
		int botCount = 0;
		for (int i = 0; i < AllPlayers.Count; i++)
		{
			PLPlayer player = AllPlayers[i];
			if (player != null && player.IsBot && player.TeamID == 0)
			{
				botCount++;
			}
		}
		Hashtable properties = new Hashtable();
		properties.Add("CurrentPlayersPlusBots", PhotonNetwork.room.playerCount + botCount);
		properties.Add("Private", inPasswordHash != "");
		properties.Add("Ship_Type", PhotonNetwork.room.customProperties["Ship_Type"]);
		properties.Add("Ship_Name", PhotonNetwork.room.customProperties["Ship_Name"]);
		if (PhotonNetwork.room.customProperties.ContainsKey("SteamServerID"))
		{
			properties.Add("SteamServerID", PhotonNetwork.room.customProperties["SteamServerID"]);
		}
		if (PhotonNetwork.room.customProperties.ContainsKey("PlayerSteamIDs"))
		{
			properties.Add("PlayerSteamIDs", PhotonNetwork.room.customProperties["PlayerSteamIDs"]);
		}
		PLNetworkManager.Instance.IsPrivateGame = inPasswordHash != "";
		PLNetworkManager.Instance.PrivateGameHash = inPasswordHash;
		if (PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.GenerationSettings != null)
		{
			properties.Add("GenSettings", PLGlobal.Instance.Galaxy.GenerationSettings.CreateDataString());
		}
		PhotonNetwork.room.SetCustomProperties(properties, null, false);
	}

	/// <summary>
	/// Rebuilds five class slots, 0 to 4, for team 0 players. If two such players share a class,
	/// the later one in AllPlayers takes the slot. The list starts as nulls, so every qualifying
	/// player counts as a change and refreshes the timestamp.
	/// </summary>
	private void UpdateCachedValues()
	{
		LocalCachedPlayerByClass.Clear();
		LocalCachedPlayerByClass.Add(null);
		LocalCachedPlayerByClass.Add(null);
		LocalCachedPlayerByClass.Add(null);
		LocalCachedPlayerByClass.Add(null);
		LocalCachedPlayerByClass.Add(null);
		foreach (PLPlayer player in AllPlayers)
		{
			if (player != null && player.GetClassID() >= 0 && player.GetClassID() <= 4 && player.TeamID == 0 && LocalCachedPlayerByClass[player.GetClassID()] != player)
			{
				LocalCachedPlayerByClass[player.GetClassID()] = player;
				LocalCachedPlayerByClass_LastChangedTime = Time.unscaledTime;
			}
		}
	}

	/// <summary>
	/// Returns the lowest class from 0 to 4 that no player holds, counting every team and bots. For
	/// example, with classes 0, 1 and 3 taken it returns 2. If all five are taken it returns -1.
	/// </summary>
	private int GetNextClassAvailableClassID()
	{
		for (int i = 0; i < 5; i++)
		{
			bool classTaken = false;
			for (int j = 0; j < AllPlayers.Count; j++)
			{
				PLPlayer player = AllPlayers[j];
				if (!(player == null) && player.GetClassID() == i)
				{
					classTaken = true;
				}
			}
			if (!classTaken)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Ignores indices out of range and values equal to the current text. The dirty flag marks only
	/// the changed index, so only that entry is flagged for sending.
	/// </summary>
	public void SetCustomCaptainOrderText(int index, string value, bool flagDirtyOnChange = true)
	{
		if (index >= 0 && index < CustomCaptainOrders.Length && CustomCaptainOrders[index] != value)
		{
			CustomCaptainOrders[index] = value;
			if (flagDirtyOnChange)
			{
				CustomCaptainOrders_NetDirty[index] = true;
			}
		}
	}
}
