// Stand-in for the Behave library generated for the game's pilot AI: BLPilotAI (tree and priority ids) and the
// agent blueprint BAPilotAI_PilotAI_Blueprint whose action handlers the flight AI overrides.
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

    public static Tree InstantiateTree(TreeType treeType, IAgent agent) => new Tree();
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
