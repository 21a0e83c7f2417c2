// Stand-in for the Behave library generated for the game's crew AI (namespace BLCrewAILibrary, as src/ imports it):
// the crew priority ids and the agent blueprint BACrewAILibrary_CrewBlueprint whose action handlers PLBot overrides.
using Behave.Runtime;
using UnityEngine;

namespace BLCrewAILibrary
{
    public enum PriorityType
    {
        ManTurret, ManStation, FirePatrol, RepairSystem, RepelInvaders, StartupShip, CloseToCaptain, GoToEnemyShip,
        HealSelf, FindAndCaptureScreens, LowerShieldsForRepair, Atrium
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
