/*
 * Runs the master-side game loop for the starmap, chaos escalation and missions. Two long-running
 * coroutines do the periodic work: one streams changed sector data to a single client, and one
 * steps ProcessedChaosLevel towards ChaosLevel, letting factions spread across the galaxy on each
 * 0.05 step. Mission RPCs look up PLMissionBase entries in AllMissions by MissionTypeID and then
 * start, complete, force-end or abandon them. When a force-end succeeds it also shifts reputation,
 * faction strength, chaos, crew XP and credits. Pickup missions go through SafeStartPickupMission,
 * which records the attempt and can defer the start to a long-range dialogue; StartPickupMission
 * then builds the mission's sectors and ships and mirrors each new sector to the other clients.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

// Token: 0x02000257 RID: 599
public partial class PLServer : PLServerBase
{
    // Token: 0x060023A8 RID: 9128 RVA: 0x002FBFC3 File Offset: 0x0030B116
    private IEnumerator StarmapNetworkUpdatePlayer(PhotonPlayer inPlayer, Dictionary<int, float> LastMsgTime)
	{
		// Nothing is sent until the galaxy exists and has at least one sector. Until then the
		// coroutine yields once per frame.
		while (Application.isPlaying && (PLGlobal.Instance.Galaxy == null || PLGlobal.Instance.Galaxy.AllSectorInfos.Count == 0))
		{
			yield return 0;
		}
		// msgCount is kept across passes and across sectors, so the 5-message throttle below
		// counts every message sent to this player, not each pass separately.
		int msgCount = 0;
		Debug.Log("StarmapNetworkUpdatePlayer");
		for (int i = 0; Application.isPlaying; i++)
		{
			// Passes i = 0..10 send nothing and only wait 1 second each, so the first sector data
			// goes out roughly 11 seconds after the galaxy becomes ready.
			if (i > 10)
			{
				// The sector list is copied because the loop yields in the middle of enumerating
				// it. Other code, such as StartPickupMission, can add to AllSectorInfos during
				// that pause, and enumerating the live dictionary would then throw.
				List<PLSectorInfo> infosCopyList = new List<PLSectorInfo>(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
				foreach (PLSectorInfo plsectorInfo in infosCopyList)
				{
					if (plsectorInfo != null)
					{
						bool flag = false;
                        // LastMsgTime is the caller's per-player record of when each sector was
                        // last sent. The first time a sector is seen, only the current time is
                        // stored and nothing is queued. After that, a sector is sent only when the
                        // server changed it after the stored time.
                        if (LastMsgTime.ContainsKey(plsectorInfo.ID))
                        {
                            float num = LastMsgTime[plsectorInfo.ID];
                            if (plsectorInfo.LastChangedOnServerTime > num)
                            {
                                LastMsgTime[plsectorInfo.ID] = Time.time;
                                flag = true;
                            }
                        }
                        else
                        {
                            LastMsgTime.Add(plsectorInfo.ID, Time.time);
                        }

                        // Random.Range with int bounds excludes the upper bound, so each sector
                        // also has a 1-in-4000 chance on every pass of being re-sent even though
                        // it has not changed.
                        if (flag || UnityEngine.Random.Range(0, 4000) == 0)
						{
							this.photonView.RPC("ClientUpdateSectorData", inPlayer, new object[]
							{
							StarmapDataFromSector(plsectorInfo)
							});
							int num2 = msgCount;
							msgCount = num2 + 1;
						}
						// After every 5 messages the coroutine pauses for 0.5 s plus the network
						// instability value, which spreads large updates out over time.
						if (msgCount >= 5)
						{
							msgCount = 0;
							yield return new WaitForSeconds(0.5f + PLNetworkManager.Instance.Instability);
						}
					}
				}
			}
			yield return new WaitForSeconds(1f);
		}
		yield break;
	}

	// Token: 0x0600248E RID: 9358 RVA: 0x00305568 File Offset: 0x00303768
	private int GetActiveChaosEventCount()
	{
		// Counts how many of the first 10 EChaosEvent values (0 to 9) are active, by asking
		// IsChaosEventActive about each one in turn.
		int num = 0;
		for (int i = 0; i < 10; i++)
		{
			if (this.IsChaosEventActive((EChaosEvent)i))
			{
				num++;
			}
		}
		return num;
	}

	// Token: 0x0600248F RID: 9359 RVA: 0x00305590 File Offset: 0x00303790
	private bool CanActivateChaosEvent(EChaosEvent inEvent)
	{
		// Once ProcessedChaosLevel is above 6, no event can start, whatever its threshold.
		if ((float)this.ProcessedChaosLevel > 6f)
		{
			return false;
		}
		float num;
		// Each listed event needs ChaosLevel to be at least its threshold. For example, a fuel
		// shortage needs ChaosLevel >= 1.2. Any event not listed here may always activate, as long
		// as the cap above has not been hit.
		switch (inEvent)
		{
		case EChaosEvent.E_FUEL_SHORTAGE:
			num = 1.2f;
			break;
		case EChaosEvent.E_COOLANT_SHORTAGE:
			num = 2f;
			break;
		case EChaosEvent.E_WD_OFFENSIVE:
			num = 3.2f;
			break;
		case EChaosEvent.E_INFECTION_BOOST:
			num = 4f;
			break;
		case EChaosEvent.E_DEATHSEEKER_DRONE_INVASION:
			num = 2f;
			break;
		case EChaosEvent.E_PHASE_DRONE_INVASION:
			num = 1f;
			break;
		case EChaosEvent.E_SHOCK_DRONE_INVASION:
			num = 2f;
			break;
		case EChaosEvent.E_LONG_RANGE_PRICE_HIKE:
			num = 1f;
			break;
		case EChaosEvent.E_CALM:
			num = 1.5f;
			break;
		default:
			return true;
		}
		return (float)this.ChaosLevel >= num;
	}

    public int GetCoolantBasePrice()
    {
        // Only the whole part of ChaosLevel counts. For example, ChaosLevel 2.7 floors to 2,
        // giving 50 + 20 = 70.
        return Mathf.RoundToInt(50f + Mathf.Floor((float)this.ChaosLevel) * 10f);
    }

    public int GetFuelBasePrice()
    {
        // Same flooring as the coolant price. For example, ChaosLevel 2.7 gives 125 + 2 * 25 =
        // 175.
        return Mathf.RoundToInt(125f + Mathf.Floor((float)this.ChaosLevel) * 25f);
    }

    public void OnChaosEventActivate(EChaosEvent chaosEvent)
    {
        // Only two events change state here; every other event does nothing. The multiplications
        // compound, so activating the same event twice quadruples the strength twice over.
        if (chaosEvent != EChaosEvent.E_WD_OFFENSIVE)
        {
            if (chaosEvent == EChaosEvent.E_INFECTION_BOOST)
            {
                // Infection boost quadruples strength slot 4. For each faction whose FactionID is
                // 4, it also multiplies the spread limit by 1.5 and the spread factor by 1.85.
                this.FactionStrengthLevels[4] *= 4f;
                using (List<PLFactionInfo>.Enumerator enumerator = PLGlobal.Instance.Galaxy.AllFactions.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        PLFactionInfo plfactionInfo = enumerator.Current;
                        if (plfactionInfo != null && plfactionInfo.FactionID == 4)
                        {
                            plfactionInfo.FactionAI_Continuous_GalaxySpreadLimit *= 1.5f;
                            plfactionInfo.FactionAI_Continuous_GalaxySpreadFactor *= 1.85f;
                        }
                    }
                    return;
                }
            }
        }
        else
        {
            // This branch runs for E_WD_OFFENSIVE. It quadruples strength slot 2, and for each
            // faction whose FactionID is 2 it doubles the spread limit and multiplies the spread
            // factor by 6.
            this.FactionStrengthLevels[2] *= 4f;
            foreach (PLFactionInfo plfactionInfo2 in PLGlobal.Instance.Galaxy.AllFactions)
            {
                if (plfactionInfo2 != null && plfactionInfo2.FactionID == 2)
                {
                    plfactionInfo2.FactionAI_Continuous_GalaxySpreadLimit *= 2f;
                    plfactionInfo2.FactionAI_Continuous_GalaxySpreadFactor *= 6f;
                }
            }
        }
    }

	// Token: 0x06002484 RID: 9348 RVA: 0x002FC04C File Offset: 0x002FA24C
	private IEnumerator ChaosUpdate()
	{
		// Only the master client does the chaos work, and only after the galaxy is fully set up.
		// Every waiting case yields a frame, so the loop never spins inside one frame.
		while (Application.isPlaying)
		{
			if (PLGlobal.Instance != null && PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.GenerationSettings != null)
			{
				if (PhotonNetwork.isMasterClient && PLGlobal.Instance.Galaxy.IsFullySetup)
				{
					// When there is nothing to process, the coroutine yields one frame. The while
					// below then fails its condition straight away, and the outer loop comes round
					// again.
					if ((float)this.ProcessedChaosLevel >= (float)this.ChaosLevel || (float)this.ProcessedChaosLevel >= PLGlobal.Instance.Galaxy.GenerationSettings.MaxChaosLevel)
					{
						yield return 0;
					}
					// Processing moves in 0.05 steps until ProcessedChaosLevel reaches ChaosLevel
					// or the galaxy's MaxChaosLevel. For example, a rise from 1.0 to 1.2 runs this
					// body about 4 times.
					while ((float)this.ProcessedChaosLevel < (float)this.ChaosLevel && (float)this.ProcessedChaosLevel < PLGlobal.Instance.Galaxy.GenerationSettings.MaxChaosLevel)
					{
						foreach (PLPersistantShipInfo plpersistantShipInfo in this.m_AllPSIs)
						{
							if (plpersistantShipInfo != null)
							{
								plpersistantShipInfo.ChaosTick();
							}
						}
						foreach (PLSectorInfo plsectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
						{
							if (plsectorInfo != null)
							{
                                // On each chaos step, every sector's BiscuitsSoldCounter goes down
                                // by 20.
                                plsectorInfo.BiscuitsSoldCounter -= 20;
                            }
						}
						int m_NumberOfSectors = PLGlobal.Instance.Galaxy.AllSectorInfos.Count;
						// The faction list is copied because the loop yields while running
						// IterateGalaxy, and the live list could change during that time.
						List<PLFactionInfo> factionInfos = new List<PLFactionInfo>(PLGlobal.Instance.Galaxy.AllFactions);
						// The number of spread rounds grows with GenGalaxyScale^1.5, never going
						// below 0.8 before rounding. For example, scale 1 gives 1 round, scale 2
						// gives 2.83, which rounds to 3, and scale 0.5 gives 0.35, which is
						// clamped to 0.8 and rounds to 1.
						int iterCount = Mathf.RoundToInt(Mathf.Clamp(Mathf.Pow(PLGlobal.Instance.Galaxy.GenGalaxyScale, 1.5f), 0.8f, float.MaxValue));
						for (int i = 0; i < iterCount; i++)
						{
							foreach (PLFactionInfo plfactionInfo in factionInfos)
							{
								int leftNumSecs = plfactionInfo.GetNumSectors();
								foreach (PLFactionInfo plfactionInfo2 in factionInfos)
								{
									// A faction tries to spread against each other faction only
									// while it owns fewer sectors than its spread limit times the
									// galaxy's sector count. For example, limit 0.3 with 100
									// sectors stops it at 30. Each attempt runs to the end before
									// the next one starts.
									if (plfactionInfo != plfactionInfo2 && plfactionInfo.Faction_ShouldAttemptToSpread() && plfactionInfo.FactionAI_Continuous_GalaxySpreadLimit * (float)m_NumberOfSectors > (float)leftNumSecs)
									{
										yield return base.StartCoroutine(plfactionInfo.IterateGalaxy(plfactionInfo2, false));
									}
								}
							}
						}
						this.ProcessedChaosLevel = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)((float)this.ProcessedChaosLevel + 0.05f);
                    }
				}
				else
				{
					yield return 0;
				}
			}
			else
			{
				yield return 0;
			}
		}
		yield break;
	}


    // Token: 0x060024A7 RID: 9383 RVA: 0x00305A94 File Offset: 0x00303C94
    [PunRPC]
    public void MissionCompletedClient(int inMissionTypeID)
    {
        // Runs on every client. It finds the first active mission of this type and marks it
        // finished locally. Only the master then sends the crew warning and the progress RPCs.
        MissionData missionOfTypeID = PLCampaignIO.Instance.GetMissionOfTypeID(inMissionTypeID);
        bool flag = false;
        PLMissionBase plmissionBase = null;
        foreach (PLMissionBase plmissionBase2 in this.AllMissions)
        {
            if (plmissionBase2 != null && plmissionBase2.MissionTypeID == inMissionTypeID)
            {
                flag = true;
                plmissionBase = plmissionBase2;
                break;
            }
        }
        // An ended mission is skipped, so a repeated call does not fire the objectives'
        // OnMissionCompleted callbacks a second time.
        if (missionOfTypeID != null && flag && plmissionBase != null && !plmissionBase.Ended)
        {
            foreach (PLMissionObjective plmissionObjective in plmissionBase.Objectives)
            {
                if (plmissionObjective != null)
                {
                    plmissionObjective.OnMissionCompleted();
                }
            }
            plmissionBase.Ended = true;
        }
        if (PhotonNetwork.isMasterClient)
        {
            // Sent to all players, with the caption "MSN". The 2 is passed through to
            // AddCrewWarning unchanged.
            this.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
            {
                "MISSION COMPLETED",
                Color.yellow,
                2,
                "MSN"
            });
            this.photonView.RPC("RegisterMissionProgress_Completed", PhotonTargets.All, new object[]
            {
                missionOfTypeID.MissionID
            });
        }
    }

    // Token: 0x060024B5 RID: 9397 RVA: 0x00305CAC File Offset: 0x00303EAC
    [PunRPC]
    public void AttemptForceEndMissionOfTypeID(int inMissionTypeID)
    {
        MissionData missionOfTypeID = PLCampaignIO.Instance.GetMissionOfTypeID(inMissionTypeID);
        bool flag = false;
        PLMissionBase plmissionBase = null;
        foreach (PLMissionBase plmissionBase2 in this.AllMissions)
        {
            if (plmissionBase2 != null && plmissionBase2.MissionTypeID == inMissionTypeID)
            {
                flag = true;
                plmissionBase = plmissionBase2;
                break;
            }
        }
        // Rewards are given only if the mission exists and has not ended. Completion is broadcast
        // before the rewards are applied, and MissionCompletedClient sets Ended on every client
        // that runs it.
        if (missionOfTypeID != null && flag && plmissionBase != null && !plmissionBase.Ended)
        {
            this.photonView.RPC("MissionCompletedClient", PhotonTargets.All, new object[]
            {
                inMissionTypeID
            });
            // The reputation slots do not line up one-to-one with the modifier array. Slot 2 takes
            // FactionRepModifier[3] and slot 3 takes FactionRepModifier[2], while the other slots
            // match by index. Keep this mapping when editing.
            this.RepLevels[0] = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)((int)this.RepLevels[0] + missionOfTypeID.FactionRepModifier[0]);
            this.RepLevels[1] = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)((int)this.RepLevels[1] + missionOfTypeID.FactionRepModifier[1]);
            this.RepLevels[2] = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)((int)this.RepLevels[2] + missionOfTypeID.FactionRepModifier[3]);
            this.RepLevels[3] = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)((int)this.RepLevels[3] + missionOfTypeID.FactionRepModifier[2]);
            this.RepLevels[4] = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)((int)this.RepLevels[4] + missionOfTypeID.FactionRepModifier[4]);
            // Strength modifiers are scaled by 100. For example, a modifier of 0.25 adds 25 to
            // that faction's strength.
            this.FactionStrengthLevels[0] += missionOfTypeID.FactionStrModifier[0] * 100f;
            this.FactionStrengthLevels[1] += missionOfTypeID.FactionStrModifier[1] * 100f;
            this.FactionStrengthLevels[2] += missionOfTypeID.FactionStrModifier[2] * 100f;
            this.FactionStrengthLevels[3] += missionOfTypeID.FactionStrModifier[3] * 100f;
            this.FactionStrengthLevels[4] += missionOfTypeID.FactionStrModifier[4] * 100f;
            // Chaos rises by 0.1 × the mission's ChaosModifier × the galaxy's ChaosScalar. For
            // example, a modifier of 2 with a scalar of 1.5 adds 0.3.
            this.ChaosLevel = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)((float)this.ChaosLevel + 0.1f * missionOfTypeID.ChaosModifier * PLGlobal.Instance.Galaxy.GenerationSettings.ChaosScalar);
            // Each point of Reward_XP is one AddOneCrewXP call, so a value of zero or less gives
            // no XP.
            for (int i = 0; i < missionOfTypeID.Reward_XP; i++)
            {
                this.AddOneCrewXP();
            }
            this.CurrentCrewCredits += missionOfTypeID.Reward_Credits;
        }
    }

    // Token: 0x060024B8 RID: 9400 RVA: 0x00305FD6 File Offset: 0x003041D6
    [PunRPC]
    public void AttemptCompleteObjective(string inObjName)
    {
        // Forwards the objective name to the custom-objective handler and applies no checks of its
        // own.
        PLMissionObjective_Custom.OnCustomObjEvent(inObjName);
    }

    // Token: 0x060024B7 RID: 9399 RVA: 0x00305F14 File Offset: 0x00304114
    [PunRPC]
    public void AttemptEndMissionOfTypeID(int inMissionTypeID, PhotonMessageInfo pmi)
    {
        MissionData missionOfTypeID = PLCampaignIO.Instance.GetMissionOfTypeID(inMissionTypeID);
        PLMissionBase plmissionBase = null;
        foreach (PLMissionBase plmissionBase2 in this.AllMissions)
        {
            if (plmissionBase2 != null && plmissionBase2.MissionTypeID == inMissionTypeID)
            {
                plmissionBase = plmissionBase2;
                break;
            }
        }
        // A mission is only ended here once its objectives report completion. The reward and
        // broadcast path then runs through AttemptForceEndMissionOfTypeID.
        if (plmissionBase != null && plmissionBase.m_ObjectivesAreCompleted)
		{
			this.AttemptForceEndMissionOfTypeID(inMissionTypeID);
		}
    }

    // Token: 0x060024B6 RID: 9398 RVA: 0x00305ED4 File Offset: 0x003040D4
    [PunRPC]
    public void AttemptAbandonMissionOfTypeID(int inMissionTypeID)
    {
        MissionData missionOfTypeID = PLCampaignIO.Instance.GetMissionOfTypeID(inMissionTypeID);
        PLMissionBase plmissionBase = null;
        foreach (PLMissionBase plmissionBase2 in this.AllMissions)
        {
            if (plmissionBase2 != null && plmissionBase2.MissionTypeID == inMissionTypeID)
            {
                plmissionBase = plmissionBase2;
                break;
            }
        }
        // An abandoned mission is flagged and sent through OnMissionFailure. Unlike the end paths,
        // this does not check Ended.
        if (plmissionBase != null)
        {
            plmissionBase.Abandoned = true;
            plmissionBase.OnMissionFailure();
        }
    }

    // Token: 0x060024A9 RID: 9385 RVA: 0x00305B30 File Offset: 0x00303D30
    [PunRPC]
    public void AttemptStartMissionOfTypeID(int inMissionTypeID, bool showNotification, PhotonMessageInfo pmi)
    {
        MissionData missionOfTypeID = PLCampaignIO.Instance.GetMissionOfTypeID(inMissionTypeID);
        bool flag = false;
        // Any mission of this type already in AllMissions blocks a new start, even if that mission
        // has ended or been abandoned.
        foreach (PLMissionBase plmissionBase in this.AllMissions)
        {
            if (plmissionBase != null && plmissionBase.MissionTypeID == inMissionTypeID)
            {
                flag = true;
                break;
            }
        }
        if (missionOfTypeID != null && !flag)
        {
            bool flag2 = false;
            PickupMissionData pickupMissionData = null;
            foreach (PickupMissionData pickupMissionData2 in PLCampaignIO.Instance.GetAllPickupMissionData())
            {
                if (pickupMissionData2.MissionID == missionOfTypeID.MissionID)
                {
                    flag2 = true;
                    pickupMissionData = pickupMissionData2;
                    break;
                }
            }
            // A mission type with no matching pickup data is created as a basic mission prefab
            // over the network. Any pickup data is handed to SafeStartPickupMission instead.
            if (!flag2)
            {
                GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/Missions/BasicMission", Vector3.zero, Quaternion.identity, 0, null);
                PLMissionBase component = gameObject.GetComponent<PLMissionBase>();
                if (PhotonNetwork.isMasterClient)
                {
                    PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
                    {
                        "NEW MISSION ACCEPTED",
                        Color.yellow,
                        0,
                        "MSN"
                    });
                }
                component.MissionTypeID = inMissionTypeID;
                // Keeps the mission object alive across scene loads.
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
            }
            else if (pickupMissionData != null)
            {
                StartCoroutine(SafeStartPickupMission(pickupMissionData, false));
            }
            // The notification is sent only on the master, only when showNotification is set and
            // the pickup (if any) is not hidden, and only when a real sender exists. It goes to
            // the cached friendly player of class 0, and only if that player is not the team-0,
            // non-bot human who started the mission.
            if (PhotonNetwork.isMasterClient && showNotification && (pickupMissionData == null || !pickupMissionData.Hidden) && pmi.sender != null)
            {
                PLPlayer plplayer = GetPlayerForPhotonPlayer(pmi.sender);
                if (plplayer != null && (int)plplayer.TeamID == 0 && !plplayer.IsBot)
                {
                    PLPlayer cachedFriendlyPlayerOfClass = this.GetCachedFriendlyPlayerOfClass(0);
                    if (cachedFriendlyPlayerOfClass != null && plplayer != cachedFriendlyPlayerOfClass)
                    {
                        // The third argument is the estimated server time plus 3000 ms.
                        PLServer.Instance.photonView.RPC("AddNotification_OneString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
                        {
                            "[PL] has started mission: [STR0]",
                            plplayer.GetPlayerID(),
                            this.GetEstimatedServerMs() + 3000,
                            true,
                            missionOfTypeID.Name
                        });
                    }
                }
            }
        }
    }

    // Token: 0x060024AA RID: 9386 RVA: 0x00305DC0 File Offset: 0x00303FC0
    [PunRPC]
    public void TalkToNPCOfActorType(string inActorType)
    {
        PLMissionObjective_TalkToNPC.OnTalkToNPC(inActorType);
    }

    // Token: 0x060024B9 RID: 9401 RVA: 0x00306020 File Offset: 0x00304220
    public void StartPickupMission(int pickupMissionID, bool forceStart = false)
    {
        // Only the master builds pickup missions; on every other client this does nothing.
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        // Unless forceStart is set, an existing mission with this ID blocks the start. A
        // non-repeatable pickup blocks once it has been created at all. A repeatable one blocks
        // only while it is neither abandoned nor ended.
        if (!forceStart)
        {
            foreach (PLMissionBase plmissionBase in this.AllMissions)
            {
                if (plmissionBase != null && plmissionBase.MissionTypeID == pickupMissionID)
                {
                    bool flag = !plmissionBase.Abandoned && !plmissionBase.Ended;
                    PickupMissionData pickupMissionData = plmissionBase.MyMissionData as PickupMissionData;
                    if (pickupMissionData != null && (!pickupMissionData.IsRepeatable || flag))
                    {
                        return;
                    }
                }
            }
        }
        // Only the first pickup data entry whose MissionID matches is used, and the method returns
        // after building it. If no entry matches, nothing is created.
        foreach (PickupMissionData pickupMissionData2 in PLCampaignIO.Instance.GetAllPickupMissionData())
        {
            if (pickupMissionData2.MissionID == pickupMissionID)
            {
                GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/Missions/PickupMission", Vector3.zero, Quaternion.identity, 0, null);
                PLPickupMissionBase plpickupMissionBase = gameObject.GetComponent<PLMissionBase>() as PLPickupMissionBase;
                plpickupMissionBase.RanStartRewards = false;
                if (PhotonNetwork.isMasterClient && !pickupMissionData2.Hidden)
                {
                    PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
                    {
                        "NEW MISSION ACCEPTED",
                        Color.yellow,
                        0,
                        "MSN"
                    });
                }
                plpickupMissionBase.MissionTypeID = pickupMissionData2.MissionID;
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
                foreach (PickupSectorData pickupSectorData in pickupMissionData2.Sectors)
                {
                    bool flag2 = false;
                    // A UniqueType sector is skipped if any sector with the same VisualIndication
                    // already exists. Otherwise a new sector is made, provided a free sector
                    // number is available.
                    if (pickupSectorData.UniqueType)
                    {
                        foreach (PLSectorInfo plsectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
                        {
                            if (plsectorInfo != null && (int)plsectorInfo.VisualIndication == pickupSectorData.SectorType)
                            {
                                flag2 = true;
                                break;
                            }
                        }
                    }
                    if (!flag2)
                    {
                        int minimumFreeSectorNumber = PLGlobal.Instance.Galaxy.GetMinimumFreeSectorNumber();
                        // A free number of -1 means none is left, so this sector and its ships are
                        // not created, but the mission itself is still created.
                        if (minimumFreeSectorNumber != -1)
                        {
                            PLSectorInfo plsectorInfo = new PLSectorInfo();
                            plsectorInfo.Discovered = false;
                            plsectorInfo.Visited = false;
                            // The sector is added under its free number before its procedural info
                            // is generated. SectorProceduralInfo.Create receives the info by ref
                            // together with the same ID.
                            PLGlobal.Instance.Galaxy.AllSectorInfos.Add(minimumFreeSectorNumber, plsectorInfo);
                            plsectorInfo.ID = minimumFreeSectorNumber;
                            plsectorInfo.MySPI = SectorProceduralInfo.Create(PLGlobal.Instance.Galaxy, ref plsectorInfo, plsectorInfo.ID);
                            plsectorInfo.FactionStrength = 0.5f;
                            plsectorInfo.VisualIndication = (ESectorVisualIndication)pickupSectorData.SectorType;
                            foreach (PickupShipData pickupShipData in pickupSectorData.Ships)
                            {
                                // Each listed ship becomes a persistent ship placed in the new
                                // sector. Its name, component overrides, starting hull and shield,
                                // and hostility settings are copied from the pickup data.
                                PLPersistantShipInfo plpersistantShipInfo = new PLPersistantShipInfo((EShipType)pickupShipData.ShipType, pickupShipData.FactionID, plsectorInfo, 0, false, false, false, -1, -1);
                                plpersistantShipInfo.ShipName = pickupShipData.Name;
                                plpersistantShipInfo.CompOverrides.AddRange(pickupShipData.AllComponentOverrides);
                                plpersistantShipInfo.HullPercent = pickupShipData.StartingHullPercent;
                                plpersistantShipInfo.ShldPercent = pickupShipData.StartingShldPercent;
                                plpersistantShipInfo.IsFlagged = pickupShipData.Flagged;
                                plpersistantShipInfo.ForcedHostile = pickupShipData.ForceHostileAgainstPlayerShip;
                                plpersistantShipInfo.ForcedHostileAll = pickupShipData.ForceHostileAgainstAll;
                                plpersistantShipInfo.ForcedHostileName = pickupShipData.ForceHostileAgainstName;
                                plpersistantShipInfo.SelectedActorID = pickupShipData.DialogueActorID;
                                if (pickupShipData.DialogueActorID == "")
                                {
                                    pickupShipData.DialogueActorID = "NONE";
                                }
                                this.AllPSIs.Add(plpersistantShipInfo);
                            }
                            plsectorInfo.Position = PLServer.GetSectorPositionAtDistance(pickupSectorData.Distance);
                            // Mission ID 102403 leaves MissionSpecificID unset on its sectors;
                            // every other pickup mission tags its sectors with its own ID.
                            if (pickupMissionData2.MissionID != 102403)
                            {
                                plsectorInfo.MissionSpecificID = pickupMissionData2.MissionID;
                            }
                            plsectorInfo.MySPI.Faction = pickupSectorData.FactionID;
                            if (pickupSectorData.Name != "")
                            {
                                // A named sector gets its free number appended. For example, the
                                // name "X" with free number 57 becomes "X (57)", and an unnamed
                                // sector is simply called "57".
                                plsectorInfo.Name = pickupSectorData.Name + " (" + minimumFreeSectorNumber.ToString() + ")";
                            }
                            else
                            {
                                plsectorInfo.Name = minimumFreeSectorNumber.ToString();
                            }
                            // Only the other clients receive these RPCs. The master already holds
                            // the new sector, while the others need its data, position, name and
                            // mission ID to copy it.
                            this.photonView.RPC("ClientInitialGetSectorData", PhotonTargets.Others, new object[]
                            {
                                StarmapDataFromSector(plsectorInfo),
                                plsectorInfo.Position
                            });
                            this.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
                            {
                                plsectorInfo.ID,
                                plsectorInfo.Name
                            });
                            this.photonView.RPC("ClientUpdateMissionID", PhotonTargets.Others, new object[]
                            {
                                plsectorInfo.ID,
                                plsectorInfo.MissionSpecificID
                            });
                        }
                    }
                }
                // The mission is added to AllMissions only after all its sectors exist, so the
                // duplicate check at the top of this method sees it on later calls.
                this.AllMissions.Add(plpickupMissionBase as PLMissionBase);
                return;
            }
        }
    }

    // Token: 0x060024AB RID: 9387 RVA: 0x00306424 File Offset: 0x00304624
    public void AttemptToAddPickupMission()
    {
        // Starts of new pickup missions are blocked if an active pickup mission blocks them. A
        // pending start dialogue whose mission data blocks them has the same effect.
        bool flag2 = false;
        foreach (PLMissionBase mission in PLServer.Instance.AllMissions)
        {
            if (mission != null && !mission.Ended && !mission.Abandoned && mission.IsPickupMission && mission.MyMissionData != null)
            {
                PickupMissionData pickupMissionData = mission.MyMissionData as PickupMissionData;
                if (pickupMissionData != null && pickupMissionData.BlocksOtherPickupMissionStarts)
                {
                    flag2 = true;
                    break;
                }
            }
        }
        foreach (PLHailTarget plhailTarget in PLHailTarget.AllHailTargets)
        {
            if (plhailTarget != null)
            {
                PLHailTarget_StartPickupMission plhailTarget_StartPickupMission = plhailTarget as PLHailTarget_StartPickupMission;
                if (plhailTarget_StartPickupMission != null)
                {
                    MissionData missionOfTypeID = PLCampaignIO.Instance.GetMissionOfTypeID(plhailTarget_StartPickupMission.PickupMissionID);
                    if (missionOfTypeID != null)
                    {
                        PickupMissionData pickupMissionData2 = missionOfTypeID as PickupMissionData;
                        if (pickupMissionData2 != null && pickupMissionData2.BlocksOtherPickupMissionStarts)
                        {
                            flag2 = true;
                            break;
                        }
                    }
                }
            }
        }
        List<PickupMissionData> allPickupMissionData = PLCampaignIO.Instance.GetAllPickupMissionData();
        using (List<PickupMissionData>.Enumerator enumerator4 = allPickupMissionData.GetEnumerator())
        {
            while (enumerator4.MoveNext())
            {
                PickupMissionData pickupMissionData3 = enumerator4.Current;
                // A mission is a candidate if it was never attempted or is repeatable, and if the
                // block does not apply to it. Missions that cannot be blocked by others are still
                // allowed while a block is in place.
                if ((!this.AlreadyAttemptedToStartPickupMissionID.Contains(pickupMissionData3.MissionID) || pickupMissionData3.IsRepeatable) && (!flag2 || !pickupMissionData3.CanBeBlockedByOtherPickupMissions))
                {
                    // Each candidate that meets its requirements gets a separate roll against its
                    // Rarity, in list order. The first roll that succeeds starts that mission and
                    // ends the search, so at most one mission starts per call. A Rarity of 0 never
                    // starts, and a Rarity of 1 or more always starts once reached.
                    if (this.DoesRequirementListPass(pickupMissionData3.StartingRequirements, pickupMissionData3.StartingRequirements_ALLMUSTMATCH) && UnityEngine.Random.Range(0f, 1f) < pickupMissionData3.Rarity)
                    {
                        base.StartCoroutine(this.SafeStartPickupMission(pickupMissionData3, false));
                        break;
                    }
                }
            }
        }
    }

    // Token: 0x060024AF RID: 9391 RVA: 0x003063B0 File Offset: 0x003045B0
    private void HandlePTModuleMissions()
    {
        this.LastPTModuleUpdateTime = Time.time;
        List<PickupMissionData> allPickupMissionData = PLCampaignIO.Instance.GetAllPickupMissionData();
        // The countdown logic runs if it is armed, or if the player ship has no polytech module.
        // It also needs the player ship to belong to faction 5 and to have existed for more than 8
        // seconds.
        bool flag = this.PTCountdownArmed;
        if (PLEncounterManager.Instance.PlayerShip != null)
        {
            flag |= (PLEncounterManager.Instance.PlayerShip.MyStats.GetShipComponent<PLPolytechModule>(ESlotType.E_COMP_POLYTECH_MODULE, true) == null);
        }
        if (flag && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.FactionID == 5 && PLEncounterManager.Instance.PlayerShip.GetLifetime() > 8f)
        {
            bool flag2 = false;
            PLSlot slot = PLEncounterManager.Instance.PlayerShip.MyStats.GetSlot(ESlotType.E_COMP_CARGO);
            // At least one free cargo slot is required; if cargo is full, no mission is offered.
            if (slot != null && slot.Count < slot.MaxItems)
            {
                flag2 = true;
            }
            if (flag2)
            {
                // The number of allowed missions grows as PTCountdownTime falls, clamped to 1..3.
                // For example, 7200 gives ceil(0) = 0, clamped to 1; 5000 gives ceil(1.22) = 2;
                // and 0 gives 4, clamped to 3.
                int num = Mathf.Clamp(Mathf.CeilToInt((7200f - this.PTCountdownTime.GetDecrypted()) / 1800f), 1, 3);
                int num2 = 0;
                List<PickupMissionData> list = new List<PickupMissionData>();
                foreach (PickupMissionData pickupMissionData in allPickupMissionData)
                {
                    bool flag3 = false;
                    using (List<RequirementData>.Enumerator enumerator2 = pickupMissionData.StartingRequirements.GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            // A mission belongs to this pool only if it has a starting requirement
                            // of type 25. Pool missions that were already attempted count towards
                            // the allowance, and the rest become candidates.
                            if (enumerator2.Current.ReqType == 25)
                            {
                                flag3 = true;
                                break;
                            }
                        }
                    }
                    if (flag3)
                    {
                        if (this.AlreadyAttemptedToStartPickupMissionID.Contains(pickupMissionData.MissionID))
                        {
                            num2++;
                        }
                        else
                        {
                            list.Add(pickupMissionData);
                        }
                    }
                }
                // One random candidate is started with forceStart when the allowance is above the
                // attempted count. For example, an allowance of 2 with 1 already attempted starts
                // one more. Nothing starts while a video is playing.
                if (num > num2 && list.Count > 0 && !PLCameraSystem.Instance.IsVideoPlayer_Playing())
                {
                    PickupMissionData pickupMissionData2 = list[UnityEngine.Random.Range(0, list.Count)];
                    base.StartCoroutine(this.SafeStartPickupMission(pickupMissionData2, true));
                }
            }
        }
    }
    public static PLHailTarget_BasicLongRangeActor CreateBasicLongRangeDialogueActor(string actorID, string displayName)
    {
        PLHailTarget_BasicLongRangeActor plhailTarget_BasicLongRangeActor = null;
        // An empty actor ID creates nothing and returns null. Otherwise the actor is spawned over
        // the network, named, and has its dialogue reset on all clients.
        if (actorID != "")
        {
            GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/BasicLongRangeDialogueActor", Vector3.zero, Quaternion.identity, 0, null);
            plhailTarget_BasicLongRangeActor = gameObject.GetComponent<PLHailTarget_BasicLongRangeActor>();
            plhailTarget_BasicLongRangeActor.ActorID = actorID;
            plhailTarget_BasicLongRangeActor.DisplayName = displayName;
            PhotonView component = gameObject.GetComponent<PhotonView>();
            component.RPC("ResetDialogue", PhotonTargets.All, new object[0]);
        }
        return plhailTarget_BasicLongRangeActor;
    }

    // Token: 0x060024AE RID: 9390 RVA: 0x0030644C File Offset: 0x0030464C
    public static PLHailTarget_StartPickupMission CreatePickupMissionDialogueIfNecessary(string actorID, int missionID)
    {
        PLHailTarget_StartPickupMission plhailTarget_StartPickupMission = null;
        // Returns null for an empty actor ID. Otherwise it reuses the first existing start
        // dialogue for this mission ID, so each mission has at most one, and spawns a new dialogue
        // only when none exists.
        if (actorID != "")
        {
            foreach (PLHailTarget plhailTarget in PLHailTarget.AllHailTargets)
            {
                if (plhailTarget != null)
                {
                    PLHailTarget_StartPickupMission plhailTarget_StartPickupMission2 = plhailTarget as PLHailTarget_StartPickupMission;
                    if (plhailTarget_StartPickupMission2 != null && plhailTarget_StartPickupMission2.PickupMissionID == missionID)
                    {
                        return plhailTarget_StartPickupMission2;
                    }
                }
            }
            GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/Missions/PickupMission_StartDialogue", Vector3.zero, Quaternion.identity, 0, null);
            plhailTarget_StartPickupMission = gameObject.GetComponent<PLHailTarget_StartPickupMission>();
            plhailTarget_StartPickupMission.PickupMissionID = missionID;
        }
        return plhailTarget_StartPickupMission;
    }

    // Token: 0x060024AD RID: 9389 RVA: 0x00306514 File Offset: 0x00304714
    public IEnumerator SafeStartPickupMission(PickupMissionData pickupMissionData, bool forceStart = false)
    {
        // A retry of an already-attempted CallOnStart mission that has no active instance starts
        // the mission straight away and skips the dialogue setup below.
        bool flag = this.AlreadyAttemptedToStartPickupMissionID.Contains(pickupMissionData.MissionID);
        if (flag && !this.HasActiveMissionWithID(pickupMissionData.MissionID) && pickupMissionData.CallOnStart)
        {
            StartPickupMission(pickupMissionData.MissionID, forceStart);
            yield break;
        }
        // The attempt is recorded before the start, so AttemptToAddPickupMission treats this
        // mission as already tried.
        AlreadyAttemptedToStartPickupMissionID.Add(pickupMissionData.MissionID);
        // The mission starts at once unless it is a CallOnStart mission with a long-range dialogue
        // actor. In that case only the dialogue is set up here.
        if (!pickupMissionData.CallOnStart || !(pickupMissionData.LongRangeDialogueActorID != ""))
        {
            StartPickupMission(pickupMissionData.MissionID, forceStart);
        }
        // The wait until the end of the frame plus 0.5 s comes before the dialogue is looked up or
        // spawned.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);
        // A dialogue is created for any non-empty actor ID, even when the mission has already
        // started above. Its dialogue is reset on all clients only for CallOnStart missions.
        PLHailTarget_StartPickupMission plhailTarget_StartPickupMission = CreatePickupMissionDialogueIfNecessary(pickupMissionData.LongRangeDialogueActorID, pickupMissionData.MissionID);
        if (pickupMissionData.CallOnStart && plhailTarget_StartPickupMission != null)
        {
            PhotonView.Get(plhailTarget_StartPickupMission).RPC("ResetDialogue", PhotonTargets.All, Array.Empty<object>());
        }
        yield break;
    }

    // Token: 0x0600248D RID: 9357 RVA: 0x002FC05C File Offset: 0x002FA25C
    public static Vector3 GetSectorPositionAtDistance(float inDist)
    {
        // The search is centred on the player ship's warp target when that target is a known
        // sector. Otherwise it uses the current sector.
        PLSectorInfo plsectorInfo = PLServer.GetCurrentSector();
        if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.WarpTargetID != -1 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLEncounterManager.Instance.PlayerShip.WarpTargetID))
        {
            plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[PLEncounterManager.Instance.PlayerShip.WarpTargetID];
        }
        if (plsectorInfo != null)
        {
            // Makes up to 1500 random tries. Each offsets x and y by up to ±inDist, scaled by the
            // campaign-to-galaxy distance factor and GenGalaxyScale; z stays at the base sector's
            // z.
            for (int i = 0; i < 1500; i++)
            {
                Vector3 vector = plsectorInfo.Position + new Vector3(UnityEngine.Random.Range(-inDist, inDist), UnityEngine.Random.Range(-inDist, inDist)) * PLServer.CampaignEditorDistanceToGalaxyDistance * PLGlobal.Instance.Galaxy.GenGalaxyScale;
                // A try is accepted if it lies near the origin (squared magnitude below 0.5 ×
                // GenGalaxyScale) or closer to the origin than the base sector. It must also be a
                // spot where IsSectorWithinRange2D returns false for radius 0.016.
                if ((vector.sqrMagnitude < 0.5f * PLGlobal.Instance.Galaxy.GenGalaxyScale || vector.sqrMagnitude < plsectorInfo.Position.sqrMagnitude) && !PLGlobal.Instance.Galaxy.IsSectorWithinRange2D(new Vector2(vector.x, vector.y), 0.016f))
                {
                    return vector;
                }
            }
        }
        // Vector3.zero is returned when no base sector exists or all 1500 tries fail, so callers
        // can receive the origin as a position.
        return UnityEngine.Vector3.zero;
    }
}
