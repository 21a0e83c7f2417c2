/*
 * Decides and records whether a ship treats another as hostile, runs a ship's one-time teardown,
 * and keeps reactor, missile and nuke state in sync with equipped parts. ShouldBeHostileToShip
 * combines faction, reputation, forced flags, drone types, sector rules and beacon types into one
 * verdict, and by default stores a positive result in HostileShips through AddHostileShip.
 * AboutToBeDestroyed is guarded by HasBeenDestroyed, so OnDisable and the WaitToDestroy coroutine
 * can both call it and the work runs once. When the ship dies with hull at or below zero, that
 * teardown also pays out reputation, credit, XP and chaos changes and sends analytics and
 * achievement calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using CodeStage.AntiCheat.ObscuredTypes;


public partial class PLShipInfoBase : PLSpaceTarget
{
    /// <summary>
    /// Disabling the object runs the full teardown, including kill rewards if hull is already at or
    /// below zero; the HasBeenDestroyed guard makes later calls no-ops.
    /// </summary>
    public virtual void OnDisable()
    {
        this.AboutToBeDestroyed();
    }

    /// <summary>
    /// Extrapolates in a straight line from the rigidbody's current velocity, e.g. position (0,0,0)
    /// and velocity (10,0,0) over 2 seconds gives (20,0,0); without a rigidbody the base estimate
    /// is used.
    /// </summary>
    public override Vector3 GetEstimatedSpaceLocInXSeconds(float seconds)
    {
        if (this.ExteriorRigidbody == null)
        {
            return base.GetEstimatedSpaceLocInXSeconds(seconds);
        }
        return this.ExteriorRigidbody.position + this.ExteriorRigidbody.velocity * seconds;
    }

    /// <summary>
    /// Does nothing here; overrides can add parts to the list passed by ref.
    /// </summary>
    public virtual void LeaveExtraScrap(ref List<PLShipComponent> droppedShipComponents)
    {
    }

    public int GetLastReachedRaceLocationIndex()
    {
        return this.m_LastReachedRaceLocationIndex;
    }

    public float GetDistanceToNextRaceLocation()
    {
        return this.DistanceToNextRaceLocation;
    }

    /// <summary>
    /// Destroys the object once it has lived longer than one second with no PLServer instance,
    /// unless its stats are marked as a preview.
    /// </summary>
    private void CheckForDeathWithNoServer()
    {
        if (PLServer.Instance == null && this.Lifetime > 1f)
        {
            if ((this.MyStats == null || !this.MyStats.isPreview) && this.gameObject != null)
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// With the flag set, removes only ships whose SelectedActorID is empty; IDs that resolve to no
    /// ship are kept. Without the flag the whole set is cleared.
    /// </summary>
    public void ClearHostileShips(bool onlyClearShipsWithoutDialogue)
    {
        if (onlyClearShipsWithoutDialogue)
        {
            // IDs are collected first and removed in a second loop so HostileShips is not changed
            // while it is being enumerated.
            List<int> shipsToRemove = new List<int>();
            foreach (int shipID in this.HostileShips)
            {
                PLShipInfoBase ship = PLEncounterManager.Instance.GetShipFromID(shipID);
                if (ship != null && ship.SelectedActorID == "")
                {
                    shipsToRemove.Add(shipID);
                }
            }
            foreach (int shipID in shipsToRemove)
            {
                this.HostileShips.Remove(shipID);
            }
        }
        else
        {
            this.HostileShips.Clear();
        }
    }

    /// <summary>
    /// Ignores null and already-listed ships, so each ship ID appears at most once and the
    /// targeting-reset flag is raised only for a new entry.
    /// </summary>
    public void AddHostileShip(PLShipInfoBase inShip)
    {
        if (inShip != null && !this.HostileShips.Contains(inShip.ShipID))
        {
            this.HostileShips.Add(inShip.ShipID);
            this.HostileShipAdded_NeedsResetForTargeting = true;
        }
    }

    /// <summary>
    /// Read-only query: dialogue and warp checks are skipped and a positive result is not stored in
    /// HostileShips, but the CORRUPTED branch can still set IsFlagged.
    /// </summary>
    public bool WillBeHostileToShip(PLShipInfoBase inShip)
    {
        return this.ShouldBeHostileToShip(inShip, false, false, false);
    }

    /// <summary>
    /// isHostile is only ever set to true, never reset, so noConflict and isAbandoned block only
    /// the final faction-difference rule. Example: factions 2 and 4 with no other flags are hostile
    /// in a sector of faction 2, but not in a sector of faction 1, where noConflict is forced on.
    /// </summary>
    public bool ShouldBeHostileToShip(PLShipInfoBase inShip, bool enforceDialogueNotHostile = true, bool makeHostileIfTrue = true, bool enforceWarp = true)
    {
        // A ship is never hostile to itself.
        if (inShip == this)
        {
            return false;
        }
        if (inShip != null && inShip.ShipID != -1)
        {
            // An already-recorded hostility returns true at once, before any warp, dialogue or
            // sector rule is checked.
            if (this.HostileShips.Contains(inShip.ShipID))
            {
                return true;
            }
            if (PLEncounterManager.Instance.PlayerShip != null)
            {
                // With enforceWarp set, hostility is evaluated only after the player ship has been
                // out of warp for more than 5 frames; otherwise the method falls through to false.
                if (!enforceWarp || (!PLEncounterManager.Instance.PlayerShip.InWarp && PLEncounterManager.Instance.PlayerShip.outOfWarpFrameCounter > 5))
                {
                    bool isHostile = false;
                    int myFaction = this.FactionID;
                    int otherFaction = inShip.FactionID;
                    // Once crew reputation is revealed, the player ship's faction is derived from
                    // RepLevels instead of its FactionID, for whichever side is the player ship.
                    if (PLServer.Instance.IsCrewRepRevealed)
                    {
                        if (this.GetIsPlayerShip())
                        {
                            myFaction = PLPersistantEncounterInstance.CreateFactionFromRep(PLServer.Instance.RepLevels);
                        }
                        if (inShip.GetIsPlayerShip())
                        {
                            otherFaction = PLPersistantEncounterInstance.CreateFactionFromRep(PLServer.Instance.RepLevels);
                        }
                    }
                    // A non-player ship turns hostile to the player ship when the player's
                    // reputation with its faction is negative; the bounds checks keep the
                    // RepLevels index valid.
                    if (PLServer.Instance.IsCrewRepRevealed && !this.GetIsPlayerShip() && inShip.GetIsPlayerShip() && PLServer.Instance.RepLevels.Length > myFaction && myFaction >= 0 && PLServer.Instance.RepLevels[myFaction] < 0)
                    {
                        isHostile = true;
                    }
                    bool forcedHostile = false;
                    // Only the first matching forced rule in this else-if chain applies, but any
                    // of them makes the result hostile.
                    if (this.PersistantShipInfo != null)
                    {
                        if (this.PersistantShipInfo.ForcedHostileAll)
                        {
                            isHostile = true;
                        }
                        else if (this.PersistantShipInfo.ForcedHostileName != "" && inShip != null && this.PersistantShipInfo.ForcedHostileName == inShip.ShipNameValue)
                        {
                            isHostile = true;
                        }
                        else if (this.PersistantShipInfo.ForcedHostile && inShip != null && inShip.GetIsPlayerShip())
                        {
                            isHostile = true;
                        }
                        else if (this.PersistantShipInfo.ForcedHostileToFactionID != -1 && this.PersistantShipInfo.ForcedHostileToFactionID == inShip.FactionID)
                        {
                            isHostile = true;
                        }
                        else if (this.PersistantShipInfo.ForcedHostileToShipID != -1 && this.PersistantShipInfo.ForcedHostileToShipID == inShip.ShipID)
                        {
                            isHostile = true;
                        }
                    }
                    // When either ship has a selected actor, the result is non-hostile unless both
                    // ships have a hail target with actor type data whose HailOnStart is false.
                    // This check is skipped once an earlier rule has already made the result
                    // hostile.
                    if (enforceDialogueNotHostile && !isHostile)
                    {
                        if (inShip.SelectedActorID != "" || this.SelectedActorID != "")
                        {
                            if (inShip.HailTargetShip == null || inShip.HailTargetShip.GetDAI() == null || inShip.HailTargetShip.GetDAI().ActorTypeData == null || inShip.HailTargetShip.GetDAI().ActorTypeData.HailOnStart)
                            {
                                return false;
                            }
                            if (this.HailTargetShip == null || this.HailTargetShip.GetDAI() == null || this.HailTargetShip.GetDAI().ActorTypeData == null || this.HailTargetShip.GetDAI().ActorTypeData.HailOnStart)
                            {
                                return false;
                            }
                        }
                    }
                    bool isAbandoned = false;
                    bool noConflict = false;
                    bool involvesInfectedFaction = false;
                    bool bothInfectedFaction = false;
                    // The abandoned check needs the PLShipInfo subtype; base-only ships never
                    // count as abandoned.
                    PLShipInfo otherShipInfo = inShip as PLShipInfo;
                    PLShipInfo thisShipInfo = this as PLShipInfo;
                    if (otherShipInfo != null && otherShipInfo.Abandoned)
                    {
                        isAbandoned = true;
                    }
                    else if (thisShipInfo != null && thisShipInfo.Abandoned)
                    {
                        isAbandoned = true;
                    }
                    // Faction 1 or 3 on either side suppresses the faction-difference rule below.
                    if (myFaction == 1 || otherFaction == 1)
                    {
                        noConflict = true;
                    }
                    if (myFaction == 3 || otherFaction == 3)
                    {
                        noConflict = true;
                    }
                    if (myFaction == 6 || otherFaction == 6)
                    {
                        involvesInfectedFaction = true;
                    }
                    if (myFaction == 6 && otherFaction == 6)
                    {
                        bothInfectedFaction = true;
                    }
                    // For these drone types, or when faction 6 is involved, hostility is forced
                    // toward any ship that is not one of the drone types, unless both sides are
                    // faction 6. A player ship is forced hostile whenever faction 6 is involved.
                    if (this.ShipTypeID == EShipType.E_DEATHSEEKER_DRONE || this.ShipTypeID == EShipType.E_DEATHSEEKER_DRONE_SC || this.ShipTypeID == EShipType.E_SHOCK_DRONE || this.ShipTypeID == EShipType.E_PHASE_DRONE || this.ShipTypeID == EShipType.E_CORRUPTED_DRONE || involvesInfectedFaction)
                    {
                        if (inShip != null && inShip.ShipTypeID != EShipType.E_DEATHSEEKER_DRONE && inShip.ShipTypeID != EShipType.E_DEATHSEEKER_DRONE_SC && inShip.ShipTypeID != EShipType.E_SHOCK_DRONE && inShip.ShipTypeID != EShipType.E_CORRUPTED_DRONE && inShip.ShipTypeID != EShipType.E_PHASE_DRONE && !bothInfectedFaction)
                        {
                            forcedHostile = true;
                        }
                        if (this.GetIsPlayerShip() && involvesInfectedFaction)
                        {
                            forcedHostile = true;
                        }
                    }
                    // The CORRUPTED modifier forces hostility and also flags this ship, which
                    // later affects the same-faction rule and the kill-reward checks.
                    if (this.HasModifier(EShipModifierType.CORRUPTED))
                    {
                        forcedHostile = true;
                        this.IsFlagged = true;
                    }
                    // The current sector's faction can override noConflict while the player ship
                    // is out of warp. Faction 0 sets it unless the other ship is flagged, faction
                    // 1 always sets it, and faction 2 clears it even if factions 1 or 3 had set
                    // it.
                    if (PLServer.GetCurrentSector() != null && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
                    {
                        if (PLServer.GetCurrentSector().MySPI.Faction == 0 && !inShip.IsFlagged)
                        {
                            noConflict = true;
                        }
                        else if (PLServer.GetCurrentSector().MySPI.Faction == 1)
                        {
                            noConflict = true;
                        }
                        else if (PLServer.GetCurrentSector().MySPI.Faction == 2)
                        {
                            noConflict = false;
                        }
                    }
                    // A mismatch in infection state alone makes the ships hostile.
                    if (this.IsInfected != inShip.IsInfected)
                    {
                        isHostile = true;
                    }
                    // A beacon with a nonzero type never triggers the faction rule. It is forced
                    // hostile only for E_VIRUS_BOOSTER, and any earlier forced hostility from the
                    // drone or CORRUPTED rules is cancelled.
                    if (inShip.ShipTypeID == EShipType.E_BEACON)
                    {
                        PLBeaconInfo beacon = inShip as PLBeaconInfo;
                        if (beacon != null && beacon.BeaconType != 0)
                        {
                            noConflict = true;
                            if (beacon.BeaconType == EBeaconType.E_VIRUS_BOOSTER)
                            {
                                forcedHostile = true;
                            }
                            else
                            {
                                forcedHostile = false;
                            }
                        }
                    }
                    if (forcedHostile)
                    {
                        isHostile = true;
                    }
                    // Different factions, or the same faction (other than 1) against a flagged
                    // ship, are hostile unless a ship is abandoned or noConflict is set.
                    if (myFaction != otherFaction || (myFaction == otherFaction && inShip.IsFlagged && myFaction != 1))
                    {
                        if (!isAbandoned && !noConflict)
                        {
                            isHostile = true;
                        }
                    }
                    // Storing the result makes later calls return true early at the HostileShips
                    // check.
                    if (isHostile && makeHostileIfTrue)
                    {
                        this.AddHostileShip(inShip);
                    }
                    return isHostile;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Only the master client picks a launcher, but every client drops the cached one once it is
    /// unequipped or its visual and actual slots differ.
    /// </summary>
    public void UpdateMissileLauncher()
    {
        if (this.SelectedMissileLauncher == null && PhotonNetwork.isMasterClient)
        {
            this.SelectedMissileLauncher = this.MyStats.GetShipComponent<PLTrackerMissile>(ESlotType.E_COMP_TRACKERMISSILE, false);
        }
        if (this.SelectedMissileLauncher != null && (this.SelectedMissileLauncher.VisualSlotType != this.SelectedMissileLauncher.ActualSlotType || !this.SelectedMissileLauncher.IsEquipped))
        {
            this.SelectedMissileLauncher = null;
        }
    }

    /// <summary>
    /// Critical means the current temperature is within 0.01 of ReactorTempMax; MyStats is read
    /// without a null check, so only MyReactor guards the call.
    /// </summary>
    public bool IsReactorTempCritical()
    {
        return this.MyReactor != null && this.MyStats.ReactorTempMax - this.MyStats.ReactorTempCurrent < 0.01f;
    }

    /// <summary>
    /// Meltdown status comes from PLGlobal.WithinTimeLimit applied to the estimated server time,
    /// LastReactorMeltdownBeginTime and a limit of 60000; with no server it is false.
    /// </summary>
    public bool IsReactorInMeltdown()
    {
        return PLServer.Instance != null && PLGlobal.WithinTimeLimit(PLServer.Instance.GetEstimatedServerMs(), this.LastReactorMeltdownBeginTime, 60000);
    }

    public bool ShouldEjectReactorCore()
    {
        return this.IsReactorInMeltdown() && this.MyReactor != null;
    }

    /// <summary>
    /// Launch stages form a small state machine. 0 becomes 1 once a valid device is loaded, 2
    /// becomes 3 once a nuke exists, and 3 returns to 0 on the master client after the nuke is gone
    /// or has exploded. This method never moves a ship into stage 2.
    /// </summary>
    private void UpdateNuclearLaunchProcess()
    {
        if (this.NuclearLaunchStage == 0 && this.LoadedNuclearDevice != null && this.LoadedNuclearDevice.VisualSlotType == this.LoadedNuclearDevice.ActualSlotType && this.LoadedNuclearDevice.IsEquipped)
        {
            this.NuclearLaunchStage = 1;
        }
        // An invalid or missing device resets any stage to 0 and pushes LastFireNukeTime to
        // float.MaxValue.
        if (this.LoadedNuclearDevice == null || this.LoadedNuclearDevice.VisualSlotType != this.LoadedNuclearDevice.ActualSlotType || !this.LoadedNuclearDevice.IsEquipped)
        {
            this.NuclearLaunchStage = 0;
            this.LoadedNuclearDevice = null;
            this.LastFireNukeTime = float.MaxValue;
        }
        if (this.NuclearLaunchStage == 2 && this.ActiveNuke != null && this.LoadedNuclearDevice != null)
        {
            this.NuclearLaunchStage = 3;
        }
        if (PhotonNetwork.isMasterClient && this.NuclearLaunchStage == 3 && (this.ActiveNuke == null || this.ActiveNuke.IsExploded()))
        {
            this.NuclearLaunchStage = 0;
            this.LoadedNuclearDevice = null;
            this.ActiveNuke = null;
        }
    }

    /// <summary>
    /// Teardown is staggered: the ship's own cleanup and the server notice come after 1.5 seconds,
    /// pawns aboard are destroyed, and the network object is removed 0.5 seconds later.
    /// </summary>
    private System.Collections.IEnumerator WaitToDestroy()
    {
        yield return new WaitForSeconds(1.5f);
        this.AboutToBeDestroyed();
        PLServer.Instance.OnPlayerShipDestroyed(this);
        // Pawns are removed only for ships that are not IsShipInfoBase and only while a game is
        // running.
        if (!this.IsShipInfoBase && PLNetworkManager.Instance.CurrentGame != null)
        {
            foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
            {
                if (pawn != null && pawn.CurrentShip == this)
                {
                    PhotonNetwork.Destroy(pawn.gameObject);
                }
            }
        }
        yield return new WaitForSeconds(0.5f);
        PhotonNetwork.Destroy(this.ShipRoot);
        yield break;
    }

    public virtual void AboutToBeDestroyed()
    {
        // The flag is set before any other work so that re-entry, for example from OnDisable
        // during destruction, returns immediately.
        if (!this.HasBeenDestroyed)
        {
            UnityEngine.Debug.Log("PLShipInfoBase.AboutToBeDestroyed " + this.gameObject.name);
            this.HasBeenDestroyed = true;
            this.SetShipControllerID(-1);
            // Each thruster group's stop event is sent only if that group is marked as playing,
            // using the same event name with a stop_ prefix.
            if (this.IsPlayingThrusterSFX[0])
            {
                PLMusic.PostEventArray("stop_" + this.ThrusterSFXEventName, this.Thrusters);
            }
            if (this.IsPlayingThrusterSFX[1])
            {
                PLMusic.PostEventArray("stop_" + this.ThrusterSFXEventName, this.ReverseThrusters);
            }
            this.UpdateHailTargetShip();
            // Everything in this block runs only for a ship that died, not one removed with hull
            // remaining.
            if (this.MyStats != null && this.MyStats.HullCurrent <= 0f)
            {
                if (PLServer.Instance != null)
                {
                    // Every persistent record that points at this instance is marked destroyed.
                    foreach (PLPersistantShipInfo shipInfo in PLServer.Instance.AllPSIs)
                    {
                        if (shipInfo != null && shipInfo.ShipInstance == this)
                        {
                            shipInfo.IsShipDestroyed = true;
                        }
                    }
                }
                if (this.OnShipKilled != null)
                {
                    this.OnShipKilled.Invoke();
                }
                if (!this.GetIsPlayerShip())
                {
                    if (PhotonNetwork.isMasterClient && PLEncounterManager.Instance.PlayerShip != null && PLServer.Instance != null)
                    {
                        // About 30% of enemy deaths are reported to analytics, with -1 written
                        // when there is no target ship or player ship.
                        if (UnityEngine.Random.value < 0.3f)
                        {
                            Dictionary<string, object> eventData = new Dictionary<string, object>();
                            eventData.Add("ship_type", this.ShipTypeID.ToString());
                            if (this.TargetShip != null)
                            {
                                eventData.Add("target_ship_type", this.TargetShip.ShipTypeID.ToString());
                            }
                            else
                            {
                                eventData.Add("target_ship_type", "-1");
                            }
                            if (PLEncounterManager.Instance.PlayerShip != null)
                            {
                                eventData.Add("player_ship_type", PLEncounterManager.Instance.PlayerShip.ShipTypeID.ToString());
                            }
                            else
                            {
                                eventData.Add("player_ship_type", "-1");
                            }
                            AnalyticsEvent.Custom("enemy_ship_destroyed", eventData);
                        }
                        // Rewards need a hostile, non-abandoned ship on a team that took damage
                        // from the player ship. That player must be the last attacker or have
                        // dealt more than 30% of HullMax plus ShieldsMax, e.g. 700 hull and 300
                        // shields gives a threshold of 300.
                        if (!this.IsAbandoned() && this.TeamID != -1 && this.HostileShips.Contains(PLEncounterManager.Instance.PlayerShip.ShipID) && this.IncomingDmg_ByShipID.ContainsKey(PLEncounterManager.Instance.PlayerShip.ShipID) && (this.LastValue_TakeDamage_attackingShip == PLEncounterManager.Instance.PlayerShip || this.IncomingDmg_ByShipID[PLEncounterManager.Instance.PlayerShip.ShipID] > (this.MyStats.HullMax + this.MyStats.ShieldsMax) * 0.3f))
                        {
                            // Reputation is lost only for faction IDs 0 to 5 and only for
                            // unflagged, uninfected, non-beacon ships that allow rep loss.
                            if (this.FactionID != -1 && this.FactionID < 6 && !this.IsFlagged && !this.NoRepLossOnKilled && !this.IsInfected && this.ShipTypeID != EShipType.E_BEACON)
                            {
                                bool hasSubspaceComms = this.HasModifier(EShipModifierType.SUBSPACE_COMMS);
                                bool isReputable = this.HasModifier(EShipModifierType.REPUTABLE);
                                // Disabled long range comms block the reputation loss unless the
                                // ship has SUBSPACE_COMMS. A REPUTABLE ship doubles the loss to 4.
                                if (!PLServer.Instance.LongRangeCommsDisabled || hasSubspaceComms)
                                {
                                    if (PLServer.Instance.LongRangeCommsDisabled && hasSubspaceComms)
                                    {
                                        PLServer.Instance.AddToShipLog_OneString("INFO", "[STR0] was somehow able to still report with blocked long range comms!", Color.white, false, PLReadableStringManager.Instance.GetFormattedResultFromInputString(this.ShipNameValue), null, null, -1, 0);
                                    }
                                    PLServer.Instance.RepLevels[this.FactionID] -= 2;
                                    PLServer.Instance.AddToShipLog_OneStringLocalized("REP", "-2 Rep for [STR0] (due to destroying ship)", Color.white, false, PLGlobal.GetFactionTextForFactionID(this.FactionID), null, null, -1, 0);
                                    if (isReputable)
                                    {
                                        PLServer.Instance.AddToShipLog_OneString("INFO", "[STR0] appears to have been important!", Color.white, false, PLReadableStringManager.Instance.GetFormattedResultFromInputString(this.ShipNameValue), null, null, -1, 0);
                                        PLServer.Instance.RepLevels[this.FactionID] -= 2;
                                        PLServer.Instance.AddToShipLog_OneStringLocalized("REP", "Additional -2 Rep for [STR0] (due to destroying ship)", Color.white, false, PLGlobal.GetFactionTextForFactionID(this.FactionID), null, null, -1, 0);
                                    }
                                }
                                else
                                {
                                    PLServer.Instance.AddToShipLog("REP", "Long range transmission blocked (prevented Reputation loss)", Color.white, false, null, null, -1, 0);
                                }
                            }
                            PLPlayer friendlyPlayer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
                            // Credits are paid whenever the reward check passes, even if the
                            // reputation step was skipped.
                            PLServer.Instance.CurrentCrewCredits += this.CreditsLeftBehind;
                            PLServer.Instance.AddToShipLog_OneString("CR", "+[STR0] Credits (from enemy ship kill)", Color.white, false, this.CreditsLeftBehind.ToString(), null, null, -1, 0);
                            if (friendlyPlayer != null)
                            {
                                // The bonus is the talent at index 6 times 10% of the credits,
                                // rounded. With a value of 2 and 1000 credits it is 200, and with
                                // a value of 0 nothing is logged.
                                int scavengerBonus = Mathf.RoundToInt((float)friendlyPlayer.Talents[6] * 0.1f * (float)this.CreditsLeftBehind);
                                PLServer.Instance.CurrentCrewCredits += scavengerBonus;
                                if (scavengerBonus > 0)
                                {
                                    PLServer.Instance.AddToShipLog_OneString("CR", "+[STR0] Credits (from Scavenger bonus)", Color.white, false, scavengerBonus.ToString(), null, null, -1, 0);
                                }
                            }
                            PLServer.Instance.AddToShipLog("XP", "You earned 1 XP (from enemy ship kill)", Color.white, false, null, null, -1, 0);
                            PLServer.Instance.AddOneCrewXP();
                            if (!this.IsFlagged)
                            {
                                // Chaos gain is 0.25 × clamp01(0.0003 × credits) × ChaosScalar.
                                // 1000 credits give 0.075 × scalar, and from about 3334 credits on
                                // it caps at 0.25 × scalar.
                                float chaosGain = 0.25f * Mathf.Clamp01(0.0003f * (float)this.CreditsLeftBehind) * PLGlobal.Instance.Galaxy.GenerationSettings.ChaosScalar;
                                // Only the log line depends on MaxChaosLevel; the gain below is
                                // added either way.
                                if (PLServer.Instance.ChaosLevel < PLGlobal.Instance.Galaxy.GenerationSettings.MaxChaosLevel)
                                {
                                    PLServer.Instance.AddToShipLog_OneString("CHAOS", "+[STR0] Chaos (from enemy ship kill)", Color.white, false, chaosGain.ToString("0.00"), null, null, -1, 0);
                                }
                                PLServer.Instance.ChaosLevel = PLServer.Instance.ChaosLevel + chaosGain;
                            }
                        }
                    }
                }
                else if (UnityEngine.Random.value < 0.5f)
                {
                    Dictionary<string, object> eventData = new Dictionary<string, object>();
                    eventData.Add("ship_type", this.ShipTypeID.ToString());
                    if (this.TargetShip != null)
                    {
                        eventData.Add("target_ship_type", this.TargetShip.ShipTypeID.ToString());
                    }
                    else
                    {
                        eventData.Add("target_ship_type", "-1");
                    }
                    AnalyticsEvent.Custom("player_ship_destroyed", eventData);
                }
            }
            // Objects tagged SMP anywhere in the scene are detached from their parents so they no
            // longer sit under a hierarchy that is about to be destroyed.
            GameObject[] smpObjects = GameObject.FindGameObjectsWithTag("SMP");
            for (int i = 0; i < smpObjects.Length; i++)
            {
                smpObjects[i].transform.parent = null;
            }
            if (this.MyStats != null)
            {
                // Every equipped part is unequipped on any teardown, whether the ship died or not.
                foreach (PLShipComponent component in this.MyStats.AllComponents)
                {
                    if (component != null && component.IsEquipped)
                    {
                        component.Unequip();
                    }
                }
                // Mission objective hooks run on every client for an enemy death. Achievement RPCs
                // are sent by the master client to all clients for these five ship types only.
                if (!this.GetIsPlayerShip() && this.MyStats.HullCurrent <= 0f)
                {
                    PLMissionObjective_KillShipOfType.OnShipDeath(this);
                    PLMissionObjective_KillShipOfName.OnShipDeath(this);
                    if (PhotonNetwork.isMasterClient && PLServer.Instance != null)
                    {
                        switch (this.ShipTypeID)
                        {
                            case EShipType.E_CORRUPTED_DRONE:
                                PLServer.Instance.photonView.RPC("ClientUnlockAchievement", PhotonTargets.All, new object[] { 17 });
                                break;
                            case EShipType.E_INTREPID_SC:
                                PLServer.Instance.photonView.RPC("ClientUnlockAchievement", PhotonTargets.All, new object[] { 16 });
                                break;
                            case EShipType.E_DEATHSEEKER_DRONE:
                                PLServer.Instance.photonView.RPC("ClientUnlockAchievement", PhotonTargets.All, new object[] { 12 });
                                break;
                            case EShipType.E_SWARM_CMDR:
                                PLServer.Instance.photonView.RPC("ClientUnlockAchievement", PhotonTargets.All, new object[] { 15 });
                                break;
                            case EShipType.E_ALCHEMIST:
                                PLServer.Instance.photonView.RPC("ClientUnlockAchievement", PhotonTargets.All, new object[] { 14 });
                                break;
                        }
                    }
                }
            }
        }
    }

    public virtual Vector3 GetShipSoundEffectLocation()
    {
        return this.Exterior.transform.position;
    }

    /// <summary>
    /// Nine damage types count as physical; every other type returns false.
    /// </summary>
    public static bool IsDamageTypePhysical(EDamageType dmgType)
    {
        switch (dmgType)
        {
            case EDamageType.E_PHYSICAL:
            case EDamageType.E_SEEKERBLADE:
            case EDamageType.E_COLLISION:
            case EDamageType.E_REACTOR_TARGETED_PHYS:
            case EDamageType.E_SHIELD_PIERCE_PHYS:
            case EDamageType.E_FIRE:
            case EDamageType.E_BIOHAZARD:
            case EDamageType.E_ARMOR_PIERCE_PHYS:
            case EDamageType.E_SYSTEM_DAMAGE:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Scales stats in place by faction, e.g. faction 0 turns a ShieldsChargeRate of 10 into 11.5.
    /// Factions 0, 2 and 6 each get their own changes, and any other faction is left unchanged.
    /// </summary>
    protected void DefaultDrone_StatsBasedOnFaction(ref PLShipStats inStats)
    {
        switch (this.FactionID)
        {
            case 0:
                inStats.ShieldsChargeRate *= 1.15f;
                inStats.ShieldsChargeRateMax *= 1.15f;
                return;
            case 2:
                inStats.TurretDamageFactor *= 1.15f;
                return;
            case 6:
                inStats.EMDetection *= 1.15f;
                inStats.EMSignature *= 0.85f;
                inStats.ThrustOutputCurrent *= 1.15f;
                inStats.ThrustOutputMax *= 1.15f;
                return;
            default:
                return;
        }
    }
}
