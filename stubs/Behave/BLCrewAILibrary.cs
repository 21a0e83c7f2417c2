// Stand-in for the Behave library generated for the game's crew AI (namespace BLCrewAILibrary, as src/ imports it):
// the crew priority ids, the crew tree (BLCrewAI) and the agent blueprint BACrewAILibrary_CrewBlueprint whose action
// handlers PLBot overrides. The tree is a priority selector (Behave.Runtime.Tree) over the crew priorities, each with
// the action its name and its handlers' bodies say it is (PLBot; PLPlayer.UpdateAIPriorities runs the same handlers for
// the displayed priorities: MAN_STATION the station's, HEAL_SELF the atrium's, REPEL_INVADERS finding invaders).
// PLBot itself builds no tree: its priorities are run by PLPlayer.UpdateAIPriorities.
using System.Collections.Generic;
using Behave.Runtime;
using UnityEngine;

namespace BLCrewAILibrary
{
    public enum PriorityType
    {
        ManTurret, ManStation, FirePatrol, RepairSystem, RepelInvaders, StartupShip, CloseToCaptain, GoToEnemyShip,
        HealSelf, FindAndCaptureScreens, LowerShieldsForRepair, Atrium
    }

    public static class BLCrewAI
    {
        public enum TreeType { CrewAI }

        public static Tree InstantiateTree(TreeType treeType, IAgent agent)
        {
            var a = (BACrewAILibrary_CrewBlueprint)agent;
            return new Tree(agent, new Dictionary<int, TreeAction>
            {
                // Walk to a free turret station and take its turret.
                { (int)PriorityType.ManTurret, new TreeAction(a.InitManTurretAction, a.TickManTurretAction) },
                // Walk to the class's station and work its screens.
                { (int)PriorityType.ManStation, new TreeAction(null, a.TickOptimizeStationAction) },
                // Walk to the nearest fire and put it out.
                { (int)PriorityType.FirePatrol, new TreeAction(a.InitGoToFireAction, a.TickGoToFireAction) },
                // Walk to the nearest damaged system and repair it.
                { (int)PriorityType.RepairSystem, new TreeAction(a.InitRepairNearbySystemAction, a.TickRepairNearbySystemAction, a.ResetRepairNearbySystemAction) },
                // Find the invaders aboard and fight them.
                { (int)PriorityType.RepelInvaders, new TreeAction(a.InitFindInvaderAction, a.TickFindInvaderAction) },
                // Walk to the startup switchboard and work the screens by it.
                { (int)PriorityType.StartupShip, new TreeAction(null, a.TickStartupShipAction) },
                // Keep near the captain.
                { (int)PriorityType.CloseToCaptain, new TreeAction(null, a.TickGoCloseToCaptainAction) },
                // Go over to the ship to board.
                { (int)PriorityType.GoToEnemyShip, new TreeAction(a.InitGoToEnemyShipAction, a.TickGoToEnemyShipAction) },
                // Heal at the atrium.
                { (int)PriorityType.HealSelf, new TreeAction(a.InitFindAtriumAction, a.TickFindAtriumAction) },
                // Walk to the screens the crew doesn't hold and capture them.
                { (int)PriorityType.FindAndCaptureScreens, new TreeAction(null, a.TickFindAndCaptureScreensAction) },
                // Walk to the switchboard to lower the shields for a repair depot.
                { (int)PriorityType.LowerShieldsForRepair, new TreeAction(null, a.TickLowerShieldsForRepairAction) },
                // Nothing else to do: wait at the atrium.
                { (int)PriorityType.Atrium, new TreeAction(a.InitFindAtriumAction, a.TickFindAtriumAction) },
            });
        }
    }

    public abstract class BACrewAILibrary_CrewBlueprint : MonoBehaviour, IAgent
    {
        public virtual int SelectTopPriority(Tree sender, params int[] IDs) => IDs[0];
        public virtual BehaveResult InitFightInvaderAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult TickFightEnemyAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult InitFindAtriumAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult TickFindAtriumAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult InitFindInvaderAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult TickFindInvaderAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult InitGoToEnemyShipAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult TickGoToEnemyShipAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult InitGoToFireAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult TickGoToFireAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult InitManTurretAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult TickManTurretAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult InitRepairNearbySystemAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult TickRepairNearbySystemAction(Tree sender) => BehaveResult.Success;
        public virtual void ResetRepairNearbySystemAction(Tree sender) { }
        public virtual BehaveResult TickFindAndCaptureScreensAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult TickGoCloseToCaptainAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult TickLowerShieldsForRepairAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult TickOptimizeStationAction(Tree sender) => BehaveResult.Success;
        public virtual BehaveResult TickStartupShipAction(Tree sender) => BehaveResult.Success;
    }
}
