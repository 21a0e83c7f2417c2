// Ship management: the tab menu's ship page (the ship's components by slot, the component being dragged between
// slots), the engineer's screens aboard the crews' ships and, at the colonial hub, a repair depot whose sensor object
// lets the captain install and uninstall components.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        // The repair depot's scene view id in the colonial hub level.
        const int RepairDepotViewID = 2;

        // The tab menu's ship page: the dragged component's picture with its name and descriptions; its equip and discard
        // buttons run the tab menu's handlers (as their click events are set in the scene).
        static void BuildShip(PLTabMenu tab)
        {
            Child(tab.gameObject, "DraggedShipComp", typeof(RawImage), typeof(PLDraggedShipCompUI));
            tab.SHIP_EquipButton.onClick.AddListener(tab.EquipUnEquipComponent);
            tab.SHIP_DiscardButton.onClick.AddListener(tab.DiscardComponent);
            // The icon a ship component shows (PLWare.IconTexture).
            ResourceRegistry.Register("defaultShipCompIcon", (Texture2D)Placeholders.Make(typeof(Texture2D), "defaultShipCompIcon"));

            foreach (var type in StartingShipClasses.Keys)
                EngineerScreens(((GameObject)Resources.Load("NetworkPrefabs/" + PLPersistantEncounterInstance.GetPrefabNameForShipType(type))).GetComponent<PLShipInfo>());
        }

        // The engineer's screens of a ship (reactor; coolant, fuel and distress signal), drawn, on its screen hub.
        static void EngineerScreens(PLShipInfo ship)
        {
            foreach (var type in new[] { typeof(PLEngineerReactorScreen), typeof(PLEngineerCoolantScreen) })
                Screen(ship, type);
            CrewScreens(ship);
        }

        // The colonial hub's repair depot: its sensor object, which the level's encounter lists, allows component editing;
        // the crew hails it from the comms (PLHailTarget_CustomRepairDepot: hull repair for credits).
        static void BuildShipHub()
        {
            var depot = Obj("RepairDepot", typeof(PhotonView), typeof(PLSensorObject), typeof(PLRepairDepot), typeof(PLHailTarget_CustomRepairDepot));
            depot.GetComponent<PhotonView>().viewID = RepairDepotViewID;
            var repair = depot.GetComponent<PLRepairDepot>();
            repair.MySensorObject = depot.GetComponent<PLSensorObject>();
            repair.MySensorObject.AllowsComponentEditing = true;
            var hail = depot.GetComponent<PLHailTarget_CustomRepairDepot>();
            hail.MyRepairDepot = repair;
            hail.SensorObject = repair.MySensorObject;
        }
    }
}
