// Stand-in for the Behave library generated for the game's pilot AI: BLPilotAI (tree and priority ids) and the
// agent blueprint BAPilotAI_PilotAI_Blueprint whose action handlers the flight AI overrides. The tree is a priority
// selector (Behave.Runtime.Tree) over the priorities the flight AI weighs in SelectTopPriority, each with the action its
// name and its handlers' bodies say it is (PLFlightAI, PLFlightAI_Attack/_Retreat/_Patrol/_Assist).
using System.Collections.Generic;
using Behave.Runtime;
using UnityEngine;

public static class BLPilotAI
{
    public enum TreeType { PilotAI_Full }

    public enum PriorityType
    {
        PT_AVOID_BLACK_HOLE, PT_COLLECT_SCRAP, PT_REPAIR_SHIP, PT_TICK_USE_WARP_STATION, PT_SHOULD_FLEE, PT_LINE_UP,
        PT_SHOULD_ATTACK, PT_DEFENSIVE_MODE, PT_AVOID_DETECTION, PT_REPAIR_DRONE, PT_PATROL_AREA, PT_RACE,
        FLAG_FLY_TO_OBJECT, PT_COUNT, Guard, Attack, GatherTreasureThenEscape,
        Field21 = 21, Field24 = 24, Field25 = 25, Field29 = 29
    }

    public static Tree InstantiateTree(TreeType treeType, IAgent agent)
    {
        var a = (BAPilotAI_PilotAI_Blueprint)agent;
        return new Tree(agent, new Dictionary<int, TreeAction>
        {
            // Turn away from a black hole.
            { (int)PriorityType.PT_AVOID_BLACK_HOLE, new TreeAction(null, a.TickAvoidBlackHoleAction) },
            // Fly to the nearest space scrap.
            { (int)PriorityType.PT_COLLECT_SCRAP, new TreeAction(null, a.TickCollectScrapAction) },
            // Fly into the nearest repair depot.
            { (int)PriorityType.PT_REPAIR_SHIP, new TreeAction(null, a.TickRepairShipAction) },
            // Fly through the nearest warp station.
            { (int)PriorityType.PT_TICK_USE_WARP_STATION, new TreeAction(null, a.TickTickUseWarpStationAction) },
            // Fly away from the target ship.
            { (int)PriorityType.PT_SHOULD_FLEE, new TreeAction(a.InitDefaultRetreatAction, a.TickDefaultRetreatAction, a.ResetDefaultRetreatAction) },
            // Face the next sector of the plotted course.
            { (int)PriorityType.PT_LINE_UP, new TreeAction(null, a.TickLineUpAction) },
            // Close in on the target ship and circle it.
            { (int)PriorityType.PT_SHOULD_ATTACK, new TreeAction(a.InitDefaultAttackAction, a.TickDefaultAttackAction, a.ResetDefaultAttackAction) },
            // Attack, keeping further off.
            { (int)PriorityType.PT_DEFENSIVE_MODE, new TreeAction(null, a.TickDefensiveAction) },
            // Fly away from the nearest ship that detects this one.
            { (int)PriorityType.PT_AVOID_DETECTION, new TreeAction(null, a.TickAvoidDetectionAction) },
            // A repair drone flies to the ship it repairs (its repair target, else the nearest ally).
            { (int)PriorityType.PT_REPAIR_DRONE, new TreeAction(null, a.TickDefaultAssistAction) },
            // Fly the patrol path.
            { (int)PriorityType.PT_PATROL_AREA, new TreeAction(null, a.TickFlyToNewLocationAction, a.ResetFlyToNewLocationAction) },
            // Fly the race's course.
            { (int)PriorityType.PT_RACE, new TreeAction(null, a.TickRaceAction) },
            // Fly to the object the ship is flagged to fly to.
            { (int)PriorityType.FLAG_FLY_TO_OBJECT, new TreeAction(null, a.TickGoToTargetObjectAction) },
        });
    }
}

public abstract class BAPilotAI_PilotAI_Blueprint : MonoBehaviour, IAgent
{
    public virtual int SelectTopPriority(Tree sender, params int[] IDs) => IDs[0];
    public virtual BehaveResult InitDefaultAttackAction(Tree sender) => BehaveResult.Success;
    public virtual BehaveResult TickDefaultAttackAction(Tree sender) => BehaveResult.Success;
    public virtual void ResetDefaultAttackAction(Tree sender) { }
    public virtual BehaveResult InitDefaultRetreatAction(Tree sender) => BehaveResult.Success;
    public virtual BehaveResult TickDefaultRetreatAction(Tree sender) => BehaveResult.Success;
    public virtual void ResetDefaultRetreatAction(Tree sender) { }
    public virtual BehaveResult TickFlyToNewLocationAction(Tree sender) => BehaveResult.Success;
    public virtual void ResetFlyToNewLocationAction(Tree sender) { }
    public virtual BehaveResult TickDefaultAssistAction(Tree sender) => BehaveResult.Success;
    public virtual BehaveResult TickAvoidBlackHoleAction(Tree sender) => BehaveResult.Success;
    public virtual BehaveResult TickAvoidDetectionAction(Tree sender) => BehaveResult.Success;
    public virtual BehaveResult TickCollectScrapAction(Tree sender) => BehaveResult.Success;
    public virtual BehaveResult TickDefensiveAction(Tree sender) => BehaveResult.Success;
    public virtual BehaveResult TickGoToTargetObjectAction(Tree sender) => BehaveResult.Success;
    public virtual BehaveResult TickLineUpAction(Tree sender) => BehaveResult.Success;
    public virtual BehaveResult TickRaceAction(Tree sender) => BehaveResult.Success;
    public virtual BehaveResult TickRepairShipAction(Tree sender) => BehaveResult.Success;
    public virtual BehaveResult TickTickUseWarpStationAction(Tree sender) => BehaveResult.Success;
}
