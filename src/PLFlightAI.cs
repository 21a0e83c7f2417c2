/*
 * Chooses what an AI-flown ship should do and turns that choice into steering targets on each
 * behaviour-tree tick. SelectTopPriority writes a weight for each priority type into m_Ratios and
 * picks the highest positive one. It stores the pick in CurrentPriorityType, which then drives the
 * drone power split in SetupPowerConsumption and a debug draw in Update. Each Tick…Action method
 * turns its goal (scrap, depot, warp station, race line, black hole, threat or object) into calls
 * to SetTargetVel, SetTargetRot, SetTargetThrottle and SetTargetManueverVel. Update rebuilds the
 * scrap, repair depot and warp station caches every five seconds, and the tick actions read from
 * those caches.
 */
using Behave.Runtime;
using System;
using System.Collections.Generic;
using UnityEngine;
using Tree = Behave.Runtime.Tree;

public class PLFlightAI : PLFlightAI_Assist
{
    /// <summary>
    /// Rebuilt by Update every five seconds, for any ship, with uncollected scrap that is close or
    /// has a clear path. Entries can be destroyed between refreshes, so readers skip null items.
    /// </summary>
    public List<PLSpaceScrap> cachedSpaceScrapList = new List<PLSpaceScrap>();

    /// <summary>
    /// Refilled by Update only when the ship is a player ship. For any other ship, Update never
    /// touches it, so GetClosestRepairDepot sees whatever it already holds.
    /// </summary>
    public List<PLRepairDepot> cachedRepairDepotList = new List<PLRepairDepot>();

    public List<PLWarpStation> cachedWarpStationList = new List<PLWarpStation>();

    /// <summary>
    /// These times are in Time.time seconds and start at zero, so the first refresh of each cache
    /// happens once the game clock passes five seconds.
    /// </summary>
    private float LastSpaceScrapListTime;

    private float LastRepairDepotListTime;

    private float LastWarpStationListTime;

    /// <summary>
    /// When set and far enough away, this gives FLAG_FLY_TO_OBJECT a weight of 8, and
    /// TickGoToTargetObjectAction then steers toward its transform.
    /// </summary>
    public GameObject TargetObjectToFlyTo;

    /// <summary>
    /// Refilled on every SelectTopPriority call. Its key enumeration order decides which type wins
    /// when two share the top weight.
    /// </summary>
    private Dictionary<BLPilotAI.PriorityType, float> m_Ratios = new Dictionary<BLPilotAI.PriorityType, float>();

    /// <summary>
    /// Update picks a new random point on the unit sphere for this every five seconds, and
    /// FlightAI_RandomOffsetSmoothed drifts toward it.
    /// </summary>
    private Vector3 FlightAI_RandomOffsetSmoothed_TARGET = Vector3.forward;

    private float FlightAI_RandomOffsetSmoothedLastTargetChangeTime;

    /// <summary>
    /// Inside this radius TickGoToTargetObjectAction cuts throttle to zero. It is compared squared,
    /// so the default 100 means 10000.
    /// </summary>
    public float GoToTargetObject_MinDistToFly = 100f;

    /// <summary>
    /// Recomputed on each race tick as the closest point to the ship on any segment of the closed
    /// race loop. It is left at Vector3.zero when no segment exists.
    /// </summary>
    public Vector3 NearestPosOnLineToShip;

    /// <summary>
    /// Returns the next sector on the starmap path. If the path's first entry is the current hub,
    /// it returns the second entry instead. Example: path [12, 40] while at hub 12 gives sector 40,
    /// and path [12] alone gives null. It also returns null when the galaxy, server or starmap is
    /// missing, when the hub ID is -1, or when the path is empty.
    /// </summary>
    private PLSectorInfo GetNextWaypoint()
    {
        PLSectorInfo pLSectorInfo = null;
        if (PLGlobal.Instance.Galaxy != null && PLServer.Instance != null && PLServer.Instance.GetCurrentHubID() != -1 && PLStarmap.Instance != null && PLStarmap.Instance.CurrentShipPath != null && PLStarmap.Instance.CurrentShipPath.Count > 0)
        {
            if (PLStarmap.Instance.CurrentShipPath[0].ID != PLServer.Instance.GetCurrentHubID())
            {
                pLSectorInfo = PLStarmap.Instance.CurrentShipPath[0];
            }
            else if (PLStarmap.Instance.CurrentShipPath.Count > 1)
            {
                pLSectorInfo = PLStarmap.Instance.CurrentShipPath[1];
            }
        }
        return pLSectorInfo;
    }

    private float AIPriorityMultiplier(int inPriorityAmt)
    {
        // Scales a priority amount linearly, so 5 becomes 1.0 and 0 becomes 0.
        return (float)inPriorityAmt * 0.2f;
    }

    /// <summary>
    /// Weights every priority type and returns the winner as an int. Rules run in order, and later
    /// assignments overwrite earlier ones. Example: a bot-controlled drone with
    /// PIL_AGGRESSIVE_ATTACK has its attack weight from GetShouldAttackRatio replaced by 5. If it
    /// is also in a race, race wins at 20. If every weight is zero, the result is PT_COUNT.
    /// </summary>
    public override int SelectTopPriority(Tree sender, params int[] IDs)
    {
        // Every key is reset first so that weights from the previous call cannot carry over into
        // this one.
        m_Ratios[BLPilotAI.PriorityType.PT_AVOID_BLACK_HOLE] = 0f;
        m_Ratios[BLPilotAI.PriorityType.PT_COLLECT_SCRAP] = 0f;
        m_Ratios[BLPilotAI.PriorityType.PT_REPAIR_SHIP] = 0f;
        m_Ratios[BLPilotAI.PriorityType.PT_TICK_USE_WARP_STATION] = 0f;
        m_Ratios[BLPilotAI.PriorityType.PT_SHOULD_FLEE] = 0f;
        m_Ratios[BLPilotAI.PriorityType.PT_LINE_UP] = 0f;
        m_Ratios[BLPilotAI.PriorityType.PT_SHOULD_ATTACK] = 0f;
        m_Ratios[BLPilotAI.PriorityType.PT_DEFENSIVE_MODE] = 0f;
        m_Ratios[BLPilotAI.PriorityType.PT_AVOID_DETECTION] = 0f;
        m_Ratios[BLPilotAI.PriorityType.PT_REPAIR_DRONE] = 0f;
        m_Ratios[BLPilotAI.PriorityType.PT_PATROL_AREA] = 0f;
        m_Ratios[BLPilotAI.PriorityType.PT_SHOULD_FLEE] = 0f;
        m_Ratios[BLPilotAI.PriorityType.PT_RACE] = 0f;
        m_Ratios[BLPilotAI.PriorityType.FLAG_FLY_TO_OBJECT] = 0f;
        // Sets baseline drone weights. Patrol at 0.1 wins only while the attack ratio and 0.2
        // times the retreat ratio both stay at or below 0.1.
        if (base.MyShipInfo.IsDrone)
        {
            m_Ratios[BLPilotAI.PriorityType.PT_SHOULD_ATTACK] = GetShouldAttackRatio();
            m_Ratios[BLPilotAI.PriorityType.PT_PATROL_AREA] = 0.1f;
            m_Ratios[BLPilotAI.PriorityType.PT_SHOULD_FLEE] = 0.2f * GetShouldRetreatRatio();
        }
        // Clears the drone patrol baseline for this ship type. A bot sub-priority set below can
        // still raise patrol again.
        if (base.MyShipInfo.ShipTypeID == EShipType.E_UNSEEN_FIGHTER)
        {
            m_Ratios[BLPilotAI.PriorityType.PT_PATROL_AREA] = 0f;
        }
        // Only a bot controller with an active sub-priority adds a weight. Each listed
        // sub-priority maps to one type at weight 5, and any other value falls back to patrol at
        // 1.
        PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(base.MyShipInfo.GetCurrentShipControllerPlayerID());
        if (playerFromPlayerID != null && playerFromPlayerID.IsBot && playerFromPlayerID.ActiveSubPriority != null)
        {
            switch ((EAIPriorityListDisplayed)playerFromPlayerID.ActiveSubPriority.TypeData)
            {
                case EAIPriorityListDisplayed.PIL_AVOID_BLACK_HOLE:
                    m_Ratios[BLPilotAI.PriorityType.PT_AVOID_BLACK_HOLE] = 5f;
                    break;
                case EAIPriorityListDisplayed.PIL_COLLECT_SCRAP:
                    m_Ratios[BLPilotAI.PriorityType.PT_COLLECT_SCRAP] = 5f;
                    break;
                case EAIPriorityListDisplayed.PIL_REPAIR_HULL:
                    m_Ratios[BLPilotAI.PriorityType.PT_REPAIR_SHIP] = 5f;
                    break;
                case EAIPriorityListDisplayed.PIL_USE_WARP_STATION:
                    m_Ratios[BLPilotAI.PriorityType.PT_TICK_USE_WARP_STATION] = 5f;
                    break;
                case EAIPriorityListDisplayed.PIL_AVOID_DETECTION:
                    m_Ratios[BLPilotAI.PriorityType.PT_AVOID_DETECTION] = 5f;
                    break;
                case EAIPriorityListDisplayed.PIL_EVADE_ENEMY_SHIPS:
                    m_Ratios[BLPilotAI.PriorityType.PT_SHOULD_FLEE] = 5f;
                    break;
                case EAIPriorityListDisplayed.PIL_LINE_UP:
                    m_Ratios[BLPilotAI.PriorityType.PT_LINE_UP] = 5f;
                    break;
                case EAIPriorityListDisplayed.PIL_DEFENSIVE:
                    m_Ratios[BLPilotAI.PriorityType.PT_DEFENSIVE_MODE] = 5f;
                    break;
                case EAIPriorityListDisplayed.PIL_AGGRESSIVE_ATTACK:
                    m_Ratios[BLPilotAI.PriorityType.PT_SHOULD_ATTACK] = 5f;
                    break;
                case EAIPriorityListDisplayed.PIL_PATROL:
                    m_Ratios[BLPilotAI.PriorityType.PT_PATROL_AREA] = 5f;
                    break;
                default:
                    m_Ratios[BLPilotAI.PriorityType.PT_PATROL_AREA] = 1f;
                    break;
            }
        }
        // At 900, this weight beats every other weight set here, including the objective's 150.
        // Only the Academy override below can change the result for these drones.
        if (base.MyShipInfo.ShipTypeID == EShipType.E_DEATHSEEKER_DRONE || base.MyShipInfo.ShipTypeID == EShipType.E_DEATHSEEKER_DRONE_SC)
        {
            m_Ratios[BLPilotAI.PriorityType.PT_SHOULD_ATTACK] = 900f;
        }
        if (base.MyShipInfo.ShipTypeID == EShipType.E_REPAIR_DRONE)
        {
            // At 6, the repair-drone weight beats bot sub-priorities at 5 but loses to
            // fly-to-object at 8 and race at 20. It applies only while GetRepairTarget with 8000
            // finds a target.
            PLRepairDroneInfo pLRepairDroneInfo = base.MyShipInfo as PLRepairDroneInfo;
            if (pLRepairDroneInfo != null && pLRepairDroneInfo.GetRepairTarget(8000f) != null)
            {
                m_Ratios[BLPilotAI.PriorityType.PT_REPAIR_DRONE] = 6f;
            }
        }
        if (base.MyShipInfo.CurrentRace != null)
        {
            m_Ratios[BLPilotAI.PriorityType.PT_RACE] = 20f;
        }
        // The fly-to weight needs a target object, and the ship must be free of combat. That means
        // the combat flag is set, there is no target ship, or the target ship's sensor object is
        // not detected by this ship. The object must also be beyond
        // MinDistToActivate_FlyToObjectPriority, compared squared. Example: a minimum of 300
        // compares against 90000, so an object 250 away does not qualify.
        if (TargetObjectToFlyTo != null && (base.MyShipInfo.Flag_FlyToObjectPriorityInCombat || base.MyShipInfo.TargetShip == null || (base.MyShipInfo.TargetShip.MySensorObjectShip != null && !base.MyShipInfo.TargetShip.MySensorObjectShip.IsDetectedBy(base.MyShipInfo))) && Vector3.SqrMagnitude(TargetObjectToFlyTo.transform.position - base.MyShipInfo.Exterior.transform.position) > base.MyShipInfo.MinDistToActivate_FlyToObjectPriority * base.MyShipInfo.MinDistToActivate_FlyToObjectPriority)
        {
            m_Ratios[BLPilotAI.PriorityType.FLAG_FLY_TO_OBJECT] = 8f;
        }
        // For a player ship with a current objective that shows its location or ignores enemies,
        // the weight becomes 150 even when TargetObjectToFlyTo is null. The go-to tick then holds
        // the ship still.
        if (base.MyShipInfo.GetIsPlayerShip() && PLSpaceLevelObjective.CurrentObjective != null && (PLSpaceLevelObjective.CurrentObjective.ShowObjectiveLocation() || PLSpaceLevelObjective.CurrentObjective.IgnoreEnemiesToReachThisObjective))
        {
            m_Ratios[BLPilotAI.PriorityType.FLAG_FLY_TO_OBJECT] = 150f;
        }
        // The previous type is kept so that entering patrol can be detected after the new pick.
        BLPilotAI.PriorityType currentPriorityType = CurrentPriorityType;
        CurrentPriorityType = BLPilotAI.PriorityType.PT_COUNT;
        float num = float.MinValue;
        foreach (BLPilotAI.PriorityType key in m_Ratios.Keys)
        {
            float num2 = m_Ratios[key];
            // The strict comparison keeps the first key seen on a tie. The positive check means
            // zero weights are never chosen.
            if (num2 > num && num2 > 0f)
            {
                CurrentPriorityType = key;
                num = num2;
            }
        }
        // In an Academy sector, patrol replaces whatever won above.
        if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.ACADEMY)
        {
            CurrentPriorityType = BLPilotAI.PriorityType.PT_PATROL_AREA;
        }
        // Power is set after the final pick so that the split matches the new priority.
        SetupPowerConsumption();
        // A patrol path is built only when patrol is newly entered, so repeated patrol picks keep
        // the existing path.
        if (currentPriorityType != CurrentPriorityType && CurrentPriorityType == BLPilotAI.PriorityType.PT_PATROL_AREA)
        {
            CreatePatrolPath();
        }
        return (int)CurrentPriorityType;
    }

    /// <summary>
    /// Flees from a threat at one-third throttle. If no threat exists, it zeroes velocity, throttle
    /// and maneuver targets.
    /// </summary>
    public override BehaveResult TickAvoidDetectionAction(Tree sender)
    {
        // Uses the current target ship if there is one. Otherwise it falls back to the nearest
        // other ship that this ship detects, ranked by squared distance.
        PLShipInfoBase pLShipInfoBase = base.MyShipInfo.TargetShip;
        if (pLShipInfoBase == null && base.MyShipInfo != null)
        {
            float num = float.MaxValue;
            foreach (PLShipInfoBase value in PLEncounterManager.Instance.AllShips.Values)
            {
                if (value != null && value != base.MyShipInfo && value.MySensorObjectShip.IsDetectedBy(base.MyShipInfo))
                {
                    float num2 = Vector3.SqrMagnitude(value.Exterior.transform.position - base.MyShipInfo.Exterior.transform.position);
                    if (num2 < num)
                    {
                        num = num2;
                        pLShipInfoBase = value;
                    }
                }
            }
        }
        if (base.MyShipInfo != null && pLShipInfoBase != null)
        {
            // Negating the direction from the ship to the threat gives the heading straight away
            // from it, and the ship both faces and moves along it.
            Vector3 vector = -(pLShipInfoBase.Exterior.transform.position - base.MyShipInfo.Exterior.transform.position).normalized;
            SetTargetVel(vector);
            SetTargetRot(PLGlobal.SafeLookRotation(vector));
            SetTargetThrottle(0.33f);
            SetTargetManueverVel(Vector3.zero);
        }
        else
        {
            SetTargetVel(Vector3.zero);
            SetTargetThrottle(0f);
            SetTargetManueverVel(Vector3.zero);
        }
        return BehaveResult.Success;
    }

    /// <summary>
    /// Flies toward TargetObjectToFlyTo. With no object it zeroes velocity, throttle and maneuver
    /// targets, and leaves the rotation target as it was.
    /// </summary>
    public override BehaveResult TickGoToTargetObjectAction(Tree sender)
    {
        if (TargetObjectToFlyTo != null)
        {
            Vector3 normalized = (TargetObjectToFlyTo.transform.position - base.MyShipInfo.Exterior.transform.position).normalized;
            float num = (TargetObjectToFlyTo.transform.position - base.MyShipInfo.Exterior.transform.position).sqrMagnitude;
            SetTargetVel(normalized);
            // When the ship is flagged to face its space target, it keeps facing that target while
            // strafing toward the object through the maneuver velocity.
            if (base.MyShipInfo.FlagFlightAIToFaceTarget && base.MyShipInfo.TargetSpaceTarget != null)
            {
                Vector3 normalized2 = (base.MyShipInfo.TargetSpaceTarget.GetSpaceLoc() - base.MyShipInfo.Exterior.transform.position).normalized;
                SetTargetRot(PLGlobal.SafeLookRotation(normalized2, Vector3.up));
                SetTargetManueverVel(normalized);
            }
            else
            {
                SetTargetRot(PLGlobal.SafeLookRotation(normalized, Vector3.up));
                SetTargetManueverVel(Vector3.zero);
            }
            if (num < GoToTargetObject_MinDistToFly * GoToTargetObject_MinDistToFly)
            {
                SetTargetThrottle(0f);
            }
            else
            {
                // Throttle is the cosine between the heading to the object and the ship's nose.
                // Facing it gives 1, sixty degrees off gives 0.5, and pointing away goes negative,
                // which slows or reverses the ship until it turns.
                SetTargetThrottle(Vector3.Dot(normalized, base.MyShipInfo.Exterior.transform.forward));
            }
        }
        else
        {
            SetTargetVel(Vector3.zero);
            SetTargetThrottle(0f);
            SetTargetManueverVel(Vector3.zero);
        }
        return BehaveResult.Success;
    }

    /// <summary>
    /// Steers a racing ship along its course. The caller must set CurrentRace, since it is read
    /// without a null check, and SelectTopPriority picks race only in that case. Outside an
    /// in-progress or ended race, all targets are zeroed and the rotation target is set to
    /// identity.
    /// </summary>
    public override BehaveResult TickRaceAction(Tree sender)
    {
        if (base.MyShipInfo.CurrentRace.InProgress || base.MyShipInfo.CurrentRace.RaceEnded)
        {
            NearestPosOnLineToShip = Vector3.zero;
            float num = float.MaxValue;
            int num2 = 0;
            int num3 = 1;
            // Walks the segments as a closed loop, wrapping the indices. With three locations it
            // checks (0,1), (1,2) and (2,0). With one location no pair is in range, so nothing is
            // checked.
            for (int i = 0; i < base.MyShipInfo.CurrentRace.Locations.Count; i++)
            {
                if (num2 < base.MyShipInfo.CurrentRace.Locations.Count && num3 < base.MyShipInfo.CurrentRace.Locations.Count)
                {
                    Vector3 location = base.MyShipInfo.CurrentRace.GetLocation(num2);
                    Vector3 location2 = base.MyShipInfo.CurrentRace.GetLocation(num3);
                    Vector3 vector = PLGlobal.ClosestPointOnLine(location, location2, base.MyShipInfo.Exterior.transform.position);
                    float num4 = (vector - base.MyShipInfo.Exterior.transform.position).sqrMagnitude;
                    if (num4 < num)
                    {
                        num = num4;
                        NearestPosOnLineToShip = vector;
                    }
                }
                num2++;
                num3++;
                if (num3 >= base.MyShipInfo.CurrentRace.Locations.Count)
                {
                    num3 = 0;
                }
                if (num2 >= base.MyShipInfo.CurrentRace.Locations.Count)
                {
                    num2 = 0;
                }
            }
            Vector3 location3 = base.MyShipInfo.CurrentRace.GetLocation(base.MyShipInfo.GetNextRaceLocationIndex());
            int num5 = base.MyShipInfo.GetNextRaceLocationIndex() + 1;
            if (num5 >= base.MyShipInfo.CurrentRace.Locations.Count)
            {
                num5 = 0;
            }
            Vector3 location4 = base.MyShipInfo.CurrentRace.GetLocation(num5);
            float num6 = Vector3.Distance(location3, base.MyShipInfo.Exterior.transform.position);
            float magnitude = base.MyShipInfo.ExteriorRigidbody.velocity.magnitude;
            // The lookahead grows with speed. Example: at speed 50 it is 225. With the next
            // location 100 away, the aim slides (225-100)/225 ≈ 0.56 of the way toward the
            // location after it.
            float num7 = 125f + magnitude * 2f;
            float magnitude2 = (NearestPosOnLineToShip - base.MyShipInfo.Exterior.transform.position).magnitude;
            // The aim is then pulled toward the nearest point on the racing line by 0.04 per unit
            // of drift, capped at 0.6. A ship 10 units off the line is pulled 0.4, and one 15 or
            // more units off is pulled 0.6.
            Vector3 position = Vector3.Lerp(Vector3.Lerp(location3, location4, Mathf.Clamp01((num7 - num6) / num7)), NearestPosOnLineToShip, Mathf.Clamp(magnitude2 * 0.04f, 0f, 0.6f));
            // Angular velocity is in radians per second, so it is turned into degrees before
            // building the Euler rotation. The result rotates the nose by 0.3 of one second's
            // turn, which predicts where the ship will point.
            Vector3 vector2 = Quaternion.Euler(base.MyShipInfo.ExteriorRigidbody.angularVelocity * 57.29578f * 0.3f) * base.MyShipInfo.Exterior.transform.forward;
            // Steering starts from a predicted position, half a second along the current velocity
            // plus the predicted nose times 0.3 of the speed. This makes a fast or turning ship
            // correct early.
            Vector3 from = base.MyShipInfo.Exterior.transform.position + base.MyShipInfo.ExteriorRigidbody.velocity * 0.5f;
            from += vector2 * magnitude * 0.3f;
            Vector3 normalized = (position - from).normalized;
            Vector3 manuevervel = normalized;
            Debug.DrawLine(base.MyShipInfo.Exterior.transform.position, base.MyShipInfo.Exterior.transform.position + normalized * 100f, Color.green);
            Debug.DrawLine(base.MyShipInfo.Exterior.transform.position, base.MyShipInfo.Exterior.transform.position + manuevervel * 100f, Color.cyan);
            SetTargetVel(normalized);
            SetTargetRot(PLGlobal.SafeLookRotation(normalized, Vector3.up));
            SetTargetThrottle(Mathf.Clamp(Vector3.Dot(base.MyShipInfo.Exterior.transform.forward, normalized), -1f, 1f));
            SetTargetManueverVel(manuevervel);
        }
        else
        {
            SetTargetVel(Vector3.zero);
            SetTargetRot(Quaternion.identity);
            SetTargetThrottle(0f);
            SetTargetManueverVel(Vector3.zero);
        }
        return BehaveResult.Success;
    }

    /// <summary>
    /// FindObjectOfType scans the scene on every tick and takes whichever active PLBlackHole it
    /// finds first. The ship then turns away from it, with throttle set by how well it already
    /// faces away.
    /// </summary>
    public override BehaveResult TickAvoidBlackHoleAction(Tree sender)
    {
        if (UnityEngine.Object.FindObjectOfType(typeof(PLBlackHole)) is PLBlackHole pLBlackHole)
        {
            Vector3 normalized = (base.MyShipInfo.Exterior.transform.position - pLBlackHole.transform.position).normalized;
            SetTargetRot(PLGlobal.SafeLookRotation(normalized));
            SetTargetVel(normalized);
            SetTargetThrottle(Vector3.Dot(normalized, base.MyShipInfo.Exterior.transform.forward));
            SetTargetManueverVel(Vector3.zero);
        }
        else
        {
            SetTargetVel(Vector3.zero);
            SetTargetManueverVel(Vector3.zero);
            SetTargetThrottle(0f);
        }
        return BehaveResult.Success;
    }

    /// <summary>
    /// Points the ship at the next starmap waypoint and holds it still. The direction comes from
    /// the next sector's position relative to the current hub's sector. Velocity, throttle and
    /// maneuver are zeroed even when no waypoint exists, and in that case the rotation target is
    /// left unchanged.
    /// </summary>
    public override BehaveResult TickLineUpAction(Tree sender)
    {
        PLSectorInfo nextWaypoint = GetNextWaypoint();
        if (PLGlobal.Instance.Galaxy != null && PLServer.Instance != null && PLServer.Instance.GetCurrentHubID() != -1 && nextWaypoint != null)
        {
            PLSectorInfo pLSectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.GetCurrentHubID()];
            if (pLSectorInfo != null && nextWaypoint != null)
            {
                Vector3 normalized = PLGlobal.GetRelPos_PlayerToSector(nextWaypoint, pLSectorInfo).normalized;
                Quaternion rot = PLGlobal.SafeLookRotation(normalized);
                SetTargetRot(rot);
            }
        }
        SetTargetVel(Vector3.zero);
        SetTargetThrottle(0f);
        SetTargetManueverVel(Vector3.zero);
        return BehaveResult.Success;
    }

    /// <summary>
    /// Runs the ordinary attack tick with DefensiveMode_TickAttack raised, then lowers the flag so
    /// that a later non-defensive attack tick does not see it.
    /// </summary>
    public override BehaveResult TickDefensiveAction(Tree sender)
    {
        DefensiveMode_TickAttack = true;
        BehaveResult result = TickDefaultAttackAction(sender);
        DefensiveMode_TickAttack = false;
        return result;
    }

    /// <summary>
    /// Heads for the nearest uncollected scrap in the cache, then always defers to the base tick.
    /// If no scrap is found, no targets are set here, and the previous targets remain.
    /// </summary>
    public override BehaveResult TickCollectScrapAction(Tree sender)
    {
        PLSpaceScrap pLSpaceScrap = null;
        float num = float.MaxValue;
        foreach (PLSpaceScrap cachedSpaceScrap in cachedSpaceScrapList)
        {
            if (cachedSpaceScrap != null && !cachedSpaceScrap.Collected)
            {
                float sqrMagnitude = (base.MyShipInfo.Exterior.transform.position - cachedSpaceScrap.transform.position).sqrMagnitude;
                if (sqrMagnitude < num)
                {
                    pLSpaceScrap = cachedSpaceScrap;
                    num = sqrMagnitude;
                }
            }
        }
        if (pLSpaceScrap != null)
        {
            Vector3 normalized = (pLSpaceScrap.transform.position - base.MyShipInfo.Exterior.transform.position).normalized;
            SetTargetRot(PLGlobal.SafeLookRotation(normalized));
            SetTargetVel(normalized);
            float num2 = Vector3.Dot(normalized, base.MyShipInfo.Exterior.transform.forward);
            // Squaring the alignment while keeping its sign softens throttle when the ship is
            // off-axis. An alignment of 0.5 gives 0.25, and -0.5 gives -0.25.
            SetTargetThrottle(Mathf.Pow(num2, 2f) * Mathf.Sign(num2));
            SetTargetManueverVel(normalized);
        }
        return base.TickCollectScrapAction(sender);
    }

    /// <summary>
    /// Returns the cached depot nearest by squared distance, skipping destroyed entries. It returns
    /// null for an empty cache.
    /// </summary>
    private PLRepairDepot GetClosestRepairDepot()
    {
        PLRepairDepot result = null;
        float num = float.MaxValue;
        foreach (PLRepairDepot cachedRepairDepot in cachedRepairDepotList)
        {
            if (cachedRepairDepot != null)
            {
                float sqrMagnitude = (base.MyShipInfo.Exterior.transform.position - cachedRepairDepot.transform.position).sqrMagnitude;
                if (sqrMagnitude < num)
                {
                    result = cachedRepairDepot;
                    num = sqrMagnitude;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the cached warp station nearest by squared distance, skipping destroyed entries. It
    /// returns null for an empty cache.
    /// </summary>
    private PLWarpStation GetClosestWarpStation()
    {
        PLWarpStation result = null;
        float num = float.MaxValue;
        foreach (PLWarpStation cachedWarpStation in cachedWarpStationList)
        {
            if (cachedWarpStation != null)
            {
                float sqrMagnitude = (base.MyShipInfo.Exterior.transform.position - cachedWarpStation.transform.position).sqrMagnitude;
                if (sqrMagnitude < num)
                {
                    result = cachedWarpStation;
                    num = sqrMagnitude;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Flies through the nearest warp station in three stages. First, when the ship is lined up and
    /// the way is clear, it flies straight at the exit. Otherwise it flies to the entrance behind
    /// the station. If that way is also blocked, it flies to the nearest of four go-around points.
    /// With no station, it zeroes velocity, throttle and maneuver targets, and it always calls the
    /// base tick.
    /// </summary>
    public override BehaveResult TickTickUseWarpStationAction(Tree sender)
    {
        PLWarpStation closestWarpStation = GetClosestWarpStation();
        if (closestWarpStation != null)
        {
            Vector3 vector = closestWarpStation.transform.position;
            if (closestWarpStation.ExitForAI_Optional != null)
            {
                vector = closestWarpStation.ExitForAI_Optional.position;
            }
            Vector3 normalized = (vector - base.MyShipInfo.Exterior.transform.position).normalized;
            // The first dot product is positive when the aim point lies ahead along the station's
            // forward axis. The second measures how closely the ship's nose matches that axis.
            float num = Vector3.Dot(closestWarpStation.transform.forward, normalized);
            float num2 = Vector3.Dot(closestWarpStation.transform.forward, base.MyShipInfo.Exterior.transform.forward);
            // This factor cancels the station's x scale inside TransformPoint. With uniform scale,
            // the entrance lands 1200 × 0.04 = 48 units behind the station at any size.
            float num3 = 0.04f / closestWarpStation.transform.localScale.x;
            // The straight run needs the aim point ahead, the nose within about 78 degrees of the
            // station axis (dot above 0.2), and a clear sphere cast of radius 6. The layer mask 1
            // limits the cast to layer 0.
            if (num > 0f && num2 > 0.2f && !Physics.SphereCast(new Ray(base.MyShipInfo.Exterior.transform.position, (vector - base.MyShipInfo.Exterior.transform.position).normalized), 6f, (vector - base.MyShipInfo.Exterior.transform.position).magnitude, 1))
            {
                Vector3 normalized2 = (vector - base.MyShipInfo.Exterior.transform.position).normalized;
                SetTargetRot(PLGlobal.SafeLookRotation(normalized2));
                SetTargetVel(normalized2);
                float num4 = Vector3.Dot(normalized2, base.MyShipInfo.Exterior.transform.forward);
                SetTargetThrottle(Mathf.Pow(num4, 2f) * Mathf.Sign(num4));
                SetTargetManueverVel(normalized2);
            }
            else
            {
                Vector3 vector3 = closestWarpStation.transform.TransformPoint(Vector3.forward * -1200f * num3);
                if (closestWarpStation.EntranceForAI_Optional != null)
                {
                    vector3 = closestWarpStation.EntranceForAI_Optional.position;
                }
                if (num > -0.2f && !Physics.SphereCast(new Ray(base.MyShipInfo.Exterior.transform.position, (vector3 - base.MyShipInfo.Exterior.transform.position).normalized), 2f, (vector3 - base.MyShipInfo.Exterior.transform.position).magnitude, 1))
                {
                    Vector3 normalized3 = (vector3 - base.MyShipInfo.Exterior.transform.position).normalized;
                    // Quaternion.Lerp clamps its factor to 1. From 200 units out the ship faces
                    // the entrance fully, at 100 units it is halfway, and close in it takes on the
                    // station's own rotation so that it arrives aligned.
                    Quaternion rot = Quaternion.Lerp(closestWarpStation.transform.rotation, PLGlobal.SafeLookRotation(normalized3), (vector3 - base.MyShipInfo.Exterior.transform.position).magnitude * 0.005f);
                    SetTargetRot(rot);
                    SetTargetVel(normalized3);
                    float num5 = Vector3.Dot(normalized3, base.MyShipInfo.Exterior.transform.forward);
                    SetTargetThrottle(Mathf.Clamp(num5 * 1.25f, -1f, 1f));
                    SetTargetManueverVel(normalized3);
                }
                else
                {
                    Vector3[] array = new Vector3[4];
                    float num6 = float.MaxValue;
                    // The go-around points sit 800 × 0.04 = 32 units times GoAroundScale to the
                    // left, right, below and above the station. The closest one is chosen as a
                    // detour.
                    array[0] = closestWarpStation.transform.TransformPoint(Vector3.right * -800f * num3 * closestWarpStation.GoAroundScale);
                    array[1] = closestWarpStation.transform.TransformPoint(Vector3.right * 800f * num3 * closestWarpStation.GoAroundScale);
                    array[2] = closestWarpStation.transform.TransformPoint(Vector3.up * -800f * num3 * closestWarpStation.GoAroundScale);
                    array[3] = closestWarpStation.transform.TransformPoint(Vector3.up * 800f * num3 * closestWarpStation.GoAroundScale);
                    Vector3[] array2 = array;
                    foreach (Vector3 vector2 in array2)
                    {
                        float sqrMagnitude = (vector2 - base.MyShipInfo.Exterior.transform.position).sqrMagnitude;
                        if (sqrMagnitude < num6)
                        {
                            num6 = sqrMagnitude;
                            vector3 = vector2;
                        }
                    }
                    Vector3 normalized4 = Vector3.Normalize(vector3 - base.MyShipInfo.Exterior.transform.position);
                    SetTargetRot(PLGlobal.SafeLookRotation(normalized4));
                    SetTargetVel(normalized4);
                    float num8 = Vector3.Dot(normalized4, base.MyShipInfo.Exterior.transform.forward);
                    // A gain of 1.5, clamped to ±1, reaches full throttle once the alignment is
                    // about 0.67 or more. The entrance leg uses 1.25 instead.
                    SetTargetThrottle(Mathf.Clamp(num8 * 1.5f, -1f, 1f));
                    SetTargetManueverVel(normalized4);
                }
            }
        }
        else
        {
            SetTargetVel(Vector3.zero);
            SetTargetThrottle(0f);
            SetTargetManueverVel(Vector3.zero);
        }
        return base.TickTickUseWarpStationAction(sender);
    }

    /// <summary>
    /// Brings the ship to the nearest cached repair depot, then always calls the base tick. If no
    /// depot is cached, or no path is found, nothing is set here.
    /// </summary>
    public override BehaveResult TickRepairShipAction(Tree sender)
    {
        PLRepairDepot closestRepairDepot = GetClosestRepairDepot();
        if (closestRepairDepot != null)
        {
            // Once the depot has taken this ship as its target, the ship stops and drifts toward
            // the depot centre without changing rotation. The drift is distance × 0.001, clamped
            // to 0.1–1, then halved. Example: at 500 units it is 0.25, and at 50 units it is 0.05.
            if (closestRepairDepot.TargetShip == base.MyShipInfo)
            {
                SetTargetVel(Vector3.zero);
                SetTargetThrottle(0f);
                float magnitude = (closestRepairDepot.transform.position - base.MyShipInfo.Exterior.transform.position).magnitude;
                Vector3 normalized = (closestRepairDepot.transform.position - base.MyShipInfo.Exterior.transform.position).normalized;
                SetTargetManueverVel(normalized * Mathf.Clamp(magnitude * 0.001f, 0.1f, 1f) * 0.5f);
            }
            else if (!Physics.SphereCast(new Ray(base.MyShipInfo.Exterior.transform.position, (closestRepairDepot.transform.position - base.MyShipInfo.Exterior.transform.position).normalized), 6f, (closestRepairDepot.transform.position - base.MyShipInfo.Exterior.transform.position).magnitude, 1))
            {
                Vector3 normalized2 = (closestRepairDepot.transform.position - base.MyShipInfo.Exterior.transform.position).normalized;
                SetTargetRot(PLGlobal.SafeLookRotation(normalized2));
                SetTargetVel(normalized2);
                float num = Vector3.Dot(normalized2, base.MyShipInfo.Exterior.transform.forward);
                // Cubing the alignment and halving it keeps the approach gentle. An alignment of
                // 0.8 gives 0.512 × 0.5 ≈ 0.26 throttle.
                SetTargetThrottle(Mathf.Pow(num, 3f) * Mathf.Sign(num) * 0.5f);
                SetTargetManueverVel(normalized2 * 0.5f);
            }
            else
            {
                Transform transform = null;
                float num2 = float.MaxValue;
                Transform[] repairDepot_Entrances = closestRepairDepot.RepairDepot_Entrances;
                // When the direct path is blocked, it picks the nearest entrance that a radius-2
                // cast can reach. If no entrance qualifies, no targets are set on this tick.
                foreach (Transform transform2 in repairDepot_Entrances)
                {
                    if (!Physics.SphereCast(new Ray(base.MyShipInfo.Exterior.transform.position, (transform2.position - base.MyShipInfo.Exterior.transform.position).normalized), 2f, (transform2.position - base.MyShipInfo.Exterior.transform.position).magnitude, 1))
                    {
                        float magnitude2 = (transform2.position - base.MyShipInfo.Exterior.transform.position).magnitude;
                        if (magnitude2 < num2)
                        {
                            transform = transform2;
                            num2 = magnitude2;
                        }
                    }
                }
                if (transform != null)
                {
                    float magnitude3 = (transform.position - base.MyShipInfo.Exterior.transform.position).magnitude;
                    Vector3 normalized3 = (transform.position - base.MyShipInfo.Exterior.transform.position).normalized;
                    SetTargetRot(PLGlobal.SafeLookRotation(normalized3));
                    SetTargetVel(normalized3);
                    float num3 = Vector3.Dot(normalized3, base.MyShipInfo.Exterior.transform.forward);
                    // Throttle fades with distance to the entrance as distance × 0.002, clamped to
                    // 0.1–1. Example: 250 units gives 0.5 times the cubed alignment.
                    SetTargetThrottle(Mathf.Pow(num3, 3f) * Mathf.Sign(num3) * Mathf.Clamp(magnitude3 * 0.002f, 0.1f, 1f));
                    SetTargetManueverVel(normalized3 * Mathf.Clamp(magnitude3 * 0.002f, 0.25f, 1f));
                }
            }
        }
        return base.TickRepairShipAction(sender);
    }

    /// <summary>
    /// Splits drone power across four system slots according to CurrentPriorityType, then scales
    /// them by reactor heat. Ships that are not drones, or have no stats, are untouched.
    /// </summary>
    public void SetupPowerConsumption()
    {
        if (base.MyShipInfo.MyStats != null && base.MyShipInfo.IsDrone)
        {
            float[] array = new float[4];
            switch (CurrentPriorityType)
            {
                case BLPilotAI.PriorityType.PT_REPAIR_DRONE:
                    array[0] = 0.7f;
                    array[1] = 1f;
                    array[2] = 0.7f;
                    array[3] = 0.2f;
                    break;
                case BLPilotAI.PriorityType.PT_SHOULD_ATTACK:
                    array[0] = 0.9f;
                    array[1] = 1f;
                    array[2] = 0.5f;
                    array[3] = 1f;
                    // Random.Range with int bounds excludes the upper bound, so this fires on
                    // roughly one call in 80 and sets the inertia generator state for this
                    // priority.
                    if (UnityEngine.Random.Range(0, 80) == 2)
                    {
                        base.MyShipInfo.InertiaGeneratorState = 2;
                    }
                    break;
                case BLPilotAI.PriorityType.PT_SHOULD_FLEE:
                    array[0] = 1f;
                    array[1] = 0.5f;
                    array[2] = 1f;
                    array[3] = 0f;
                    if (UnityEngine.Random.Range(0, 80) == 2)
                    {
                        base.MyShipInfo.InertiaGeneratorState = 0;
                    }
                    break;
                case BLPilotAI.PriorityType.PT_PATROL_AREA:
                    if (base.MyShipInfo.AlertLevel >= 1)
                    {
                        array[0] = 1f;
                        array[1] = 0.5f;
                        array[2] = 0.2f;
                        array[3] = 1f;
                    }
                    else
                    {
                        array[0] = 0.5f;
                        array[1] = 0.2f;
                        array[2] = 0.2f;
                        array[3] = 0.2f;
                    }
                    if (UnityEngine.Random.Range(0, 80) == 2)
                    {
                        base.MyShipInfo.InertiaGeneratorState = 1;
                    }
                    break;
                case BLPilotAI.PriorityType.PT_RACE:
                    array[0] = 1f;
                    array[1] = 1f;
                    array[2] = 1f;
                    array[3] = 1f;
                    break;
                case BLPilotAI.PriorityType.PT_AVOID_DETECTION:
                    array[0] = 0.2f;
                    array[1] = 0f;
                    array[2] = 0f;
                    array[3] = 0f;
                    break;
                default:
                    array[0] = 1f;
                    array[1] = 0.65f;
                    array[2] = 0.2f;
                    array[3] = 1f;
                    break;
            }
            if (base.MyShipInfo.IsInfected)
            {
                // An infected drone always gets zero power in slot 2, whatever the priority.
                array[2] = 0f;
            }
            float num = base.MyShipInfo.MyStats.ReactorTempCurrent / base.MyShipInfo.MyStats.ReactorTempMax;
            // Power falls steeply as the reactor heats. The scale is 1 − (temp/max)^0.4, so a cold
            // reactor gives 1, a quarter of max gives about 0.43, half gives about 0.24, and max
            // gives 0.
            float num2 = 1f - Mathf.Pow(num, 0.4f);
            for (int i = 0; i < 4; i++)
            {
                array[i] *= num2;
                base.MyShipInfo.SystemPowerLevels[i] = array[i];
            }
        }
    }

    /// <summary>
    /// In the editor, draws the scripted patrol path as a connected line that starts at the ship.
    /// </summary>
    private void OnDrawGizmos()
    {
        Vector3 position = base.MyShipInfo.Exterior.transform.position;
        Vector3[] scriptedPatrolPath = ScriptedPatrolPath.ToArray();
        foreach (Vector3 vector in scriptedPatrolPath)
        {
            Gizmos.DrawLine(position, vector);
            position = vector;
        }
    }

    /// <summary>
    /// Every frame, advances the random offset and draws the attack path while attacking. On
    /// five-second intervals it refreshes the depot, warp station and scrap caches. The early
    /// returns at the scrap step mean any code added at the end runs only on scrap refresh frames
    /// that have a current encounter.
    /// </summary>
    protected virtual void Update()
    {
        if (base.MyShipInfo == null)
        {
            return;
        }
        if (Time.time - FlightAI_RandomOffsetSmoothedLastTargetChangeTime > 5f)
        {
            FlightAI_RandomOffsetSmoothedLastTargetChangeTime = Time.time;
            FlightAI_RandomOffsetSmoothed_TARGET = UnityEngine.Random.onUnitSphere;
        }
        if (base.MyShipInfo != null && CurrentPriorityType == BLPilotAI.PriorityType.PT_SHOULD_ATTACK)
        {
            for (int i = 0; i < Attack_FlightPath.Count - 1; i++)
            {
                Debug.DrawLine(Attack_FlightPath[i].Position, Attack_FlightPath[i + 1].Position, Color.yellow);
            }
        }
        // Moves a fraction 0.2 × deltaTime of the remaining gap each frame. That is about a fifth
        // of the gap per second, so the offset changes slowly even when its target jumps.
        FlightAI_RandomOffsetSmoothed = Vector3.Lerp(FlightAI_RandomOffsetSmoothed, FlightAI_RandomOffsetSmoothed_TARGET, Time.deltaTime * 0.2f);
        if (Time.time - LastRepairDepotListTime > 5f && base.MyShipInfo.GetIsPlayerShip())
        {
            LastRepairDepotListTime = Time.time;
            cachedRepairDepotList.Clear();
            List<PLSensorObject> allSensorObjects = base.MyShipInfo.GetAllSensorObjects();
            foreach (PLSensorObject item in allSensorObjects)
            {
                if (item != null)
                {
                    // A depot is looked for on the sensor object's children, then its parents,
                    // then the object itself. The first one found is cached.
                    PLRepairDepot componentInChildren = item.GetComponentInChildren<PLRepairDepot>();
                    if (componentInChildren == null)
                    {
                        componentInChildren = item.GetComponentInParent<PLRepairDepot>();
                    }
                    if (componentInChildren == null)
                    {
                        componentInChildren = item.GetComponent<PLRepairDepot>();
                    }
                    if (componentInChildren != null)
                    {
                        cachedRepairDepotList.Add(componentInChildren);
                    }
                }
            }
        }
        if (Time.time - LastWarpStationListTime > 5f && base.MyShipInfo.GetIsPlayerShip())
        {
            LastWarpStationListTime = Time.time;
            cachedWarpStationList.Clear();
            List<PLSensorObject> allSensorObjects2 = base.MyShipInfo.GetAllSensorObjects();
            foreach (PLSensorObject item2 in allSensorObjects2)
            {
                if (item2 != null)
                {
                    PLWarpStation componentInChildren2 = item2.GetComponentInChildren<PLWarpStation>();
                    if (componentInChildren2 == null)
                    {
                        componentInChildren2 = item2.GetComponentInParent<PLWarpStation>();
                    }
                    if (componentInChildren2 == null)
                    {
                        componentInChildren2 = item2.GetComponent<PLWarpStation>();
                    }
                    if (componentInChildren2 != null)
                    {
                        cachedWarpStationList.Add(componentInChildren2);
                    }
                }
            }
        }
        if (!(Time.time - LastSpaceScrapListTime > 5f))
        {
            return;
        }
        LastSpaceScrapListTime = Time.time;
        cachedSpaceScrapList.Clear();
        // The cache is cleared before this check, so with no current encounter the scrap list
        // stays empty until a later refresh.
        if (PLEncounterManager.Instance.GetCPEI() == null)
        {
            return;
        }
        int countOfSpecialNetObjects = PLSpecialEncounterNetObject.GetCountOfSpecialNetObjects();
        for (int i = 0; i < countOfSpecialNetObjects; i++)
        {
            PLSpecialEncounterNetObject objectAtID = PLSpecialEncounterNetObject.GetObjectAtID(i);
            if (objectAtID == null || !(objectAtID is PLSpaceScrap pLSpaceScrap) || pLSpaceScrap.Collected)
            {
                continue;
            }
            float magnitude = (pLSpaceScrap.transform.position - base.MyShipInfo.Exterior.transform.position).magnitude;
            // Scrap closer than 15 units is taken without a cast. Farther scrap needs a clear
            // radius-6 cast that stops 15 units short, so scrap 100 units away is checked over 85
            // units.
            if (pLSpaceScrap != null && (magnitude < 15f || !Physics.SphereCast(new Ray(base.MyShipInfo.Exterior.transform.position, (pLSpaceScrap.transform.position - base.MyShipInfo.Exterior.transform.position).normalized), 6f, magnitude - 15f, 1)))
            {
                cachedSpaceScrapList.Add(pLSpaceScrap);
            }
        }
    }
}
