// Ship management: the tab menu's ship page (the ship's components by slot, the component being dragged between
// slots), the engineer's screens aboard the crews' ships and, at the colonial hub, a repair depot whose sensor object
// lets the captain install and uninstall components.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        // The repair depot's scene view id in the colonial hub level.
        const int RepairDepotViewID = 2;
        // The cargo visuals by id, the cargo bases of a ship's hold.
        const int CargoVisuals = 59, CargoBases = 8;

        // The tab menu's ship page: the dragged component's picture with its name and descriptions; its equip and discard
        // buttons run the tab menu's handlers (as their click events are set in the scene).
        static void BuildShip(PLTabMenu tab)
        {
            Child(tab.gameObject, "DraggedShipComp", typeof(RawImage), typeof(PLDraggedShipCompUI));
            tab.SHIP_EquipButton.onClick.AddListener(tab.EquipUnEquipComponent);
            tab.SHIP_DiscardButton.onClick.AddListener(tab.DiscardComponent);
            // The icon a ship component shows (PLWare.IconTexture).
            ResourceRegistry.Register("defaultShipCompIcon", (Texture2D)Placeholders.Make(typeof(Texture2D), "defaultShipCompIcon"));

            // The cargo a ship's hold shows (by PLShipComponent.CargoVisualPrefabID, 1 to 59) and the ammo refill's gauge
            // (PLUIInsideWorldUI finds its parts by name).
            Built<PLGlobal>().CargoVisualPrefabs = Placeholders.Many<GameObject>(CargoVisuals, "CargoVisualPrefab");
            var gauge = Built<PLUIInsideWorldUI>().AmmoRefillUIPrefab;
            Child(gauge, "Text", typeof(RectTransform), typeof(Text));
            Child(gauge, "Fill", typeof(RectTransform), typeof(Image));

            foreach (var type in StartingShipClasses.Keys)
            {
                var ship = ((GameObject)Resources.Load("NetworkPrefabs/" + PLPersistantEncounterInstance.GetPrefabNameForShipType(type))).GetComponent<PLShipInfo>();
                EngineerScreens(ship);
                Hold(ship);
            }
        }

        // A crew's ship's hold, aft of the bridge on the deck's floor (where the crew walks from the bridge through the
        // opening aft in its ring of screens, and out of reach of the captain's chair): the cargo bases its cargo shows on,
        // two abreast to starboard; the ammo refill and behind it the weapons upgrade station to port; outboard of them the
        // hull-heal switch on the Interceptor, the hull repair module and the missile refill module (its missiles' bay's) on
        // the abyss submersible.
        static void Hold(PLShipInfo ship)
        {
            var interior = ship.InteriorStatic;
            ship.CargoBases = Enumerable.Range(0, CargoBases).Select(i => At(Child(interior, "CargoBase" + i), 1f + 1.5f * (i % 2), -8f - 1.5f * (i / 2))).ToArray();
            var refill = At(Child(interior, "AmmoRefill", typeof(PLAmmoRefill)), -2.5f, -8f).GetComponent<PLAmmoRefill>();
            refill.ClipVisual = null;   // the clip it shows is the refill's own to make
            ship.WeapUpgradeUIWorldRoot = At(Child(interior, "WeapUpgradeUIWorldRoot"), -2.5f, -12f).transform;
            // The research locker's atomizer panel stands at the locker (Physics.cs), in the systems' room: drawn on the ship's
            // canvas (a fiftieth) at fifty times its root's scale, a root of a hundredth makes it 1.6 m across, its button 0.3 m
            // under the locker's middle.
            ship.ResearchLockerWorldRoot = At(Child(interior, "ResearchLockerWorldRoot"), -6f, 12f).transform;
            ship.ResearchLockerWorldRoot.localScale = Vector3.one * 0.01f;
            if (ship is PLOldWarsShip_Human || ship is PLAbyssShipInfo)
            {
                var heal = Child(interior, "HullHealSwitch", ship is PLAbyssShipInfo ? typeof(PLAbyssHullRepairModule) : typeof(PLHullHealSwitch));
                At(heal, -4f, -10.5f).GetComponent<PLHullHealSwitch>().OptionalShipInfo = ship;
            }
            if (ship is PLAbyssShipInfo abyss)
            {
                abyss.MissileRefillModule.transform.SetParent(interior.transform, false);
                At(abyss.MissileRefillModule.gameObject, -4f, -13f);
                abyss.MissileRefillModule.OptionalShipInfo = abyss;
            }
        }

        // The part, placed on the deck at (x, z) of its parent.
        static GameObject At(GameObject part, float x, float z)
        {
            part.transform.localPosition = new Vector3(x, 0f, z);
            return part;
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
