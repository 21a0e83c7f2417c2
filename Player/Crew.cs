// What a crewman does with his character and crew in game: his inventory and pawn holding items (the crewman and pawn
// prefabs' links, the held items' prefabs), the tab menu's pages (the crew list with its row buttons, the inventory
// page's slot and send menus, the container menu a locker opens) and the order menu.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        // The held items' prefabs (PLPawnItem_Gun.GetGunPrefab of each gun kind, the scanner's visual prefab).
        static readonly string[] HeldItems = { "ScannerPrefab", "AntiFireGrenadeLauncherPrefab", "BurstRiflePrefab", "FBSellToolPrefab", "FireGunPrefab",
            "HealGrenadeLauncherPrefab", "HeavyPiercingBeamPistolPrefab", "HeavyPistolPrefab", "HeldBeamHealingPistolPrefab", "HeldBeamPistolPrefab",
            "IceSpikesPrefab", "LaserPistolPrefab", "MiniGrenadeLauncherPrefab", "PhasePistolPrefab", "PiercingBeamPistolPrefab",
            "PulseGrenadeLauncherPrefab", "RepairGrenadeLauncherPrefab", "RepairGunPrefab", "ShotgunPrefab", "SmugglersPistolPrefab",
            "StunGrenadeLauncherPrefab", "VortexPrefab", "WDHeavyPrefab" };
        // Buttons on a row of the crew list (PLOverviewPlayerInfoDisplay.UpdateButtons fills up to four); the equipment slots
        // an item is equipped to and the crewmen an item is sent to (PLTabMenu.UpdatePIDs).
        const int CrewRowButtons = 4, EquipmentSlots = 6, SendTargets = 4;
        // The captain's orders on the order menu (PLInGameUI.GetTextOfCaptainOrderID: at ease ... repel invaders).
        const int CaptainsOrders = 8;

        static void BuildCrew(PLTabMenu tab)
        {
            // A crewman's inventory belongs to him (the crewman prefab's inspector link).
            var crewman = ((GameObject)Resources.Load("NetworkPrefabs/PLPlayer")).GetComponent<PLPlayer>();
            crewman.MyInventory.MyPlayer = crewman;
            // A pawn holds its active item by its inverse kinematics.
            foreach (var race in new[] { "PLPawnHuman", "PLPawnSylvassi", "PLPawnAndroid" })
            {
                var pawn = ((GameObject)Resources.Load("NetworkPrefabs/" + race)).GetComponent<PLPawn>();
                pawn.MyIK = Child(pawn.gameObject, "IK", typeof(PLPawnIK)).GetComponent<PLPawnIK>();
                pawn.MyIK.MyPawn = pawn;
                // Its full-body IK moves the hands' effector targets from the right hand.
                var body = pawn.MyIK.MyFBBIK;
                body.references.rightHand = Placeholders.Part("RightHand", body.transform).transform;
                body.solver.rightHandEffector.target = Placeholders.Part("RightHandTarget", body.transform).transform;
                body.solver.leftHandEffector.target = Placeholders.Part("LeftHandTarget", body.transform).transform;
                Walker(pawn);
            }
            // The label a crewmate's pawn shows over its head (PLUIInsideWorldUI.CreateUIElementForTransform): its name, damage,
            // health bars and voice chat icon.
            var target = Built<PLUIInsideWorldUI>().TargetUIPrefab;
            Child(target, "Label", typeof(RectTransform), typeof(Text), typeof(Shadow));
            Child(target, "DamageLabel", typeof(RectTransform), typeof(Text));
            foreach (var part in new[] { "LabelBG", "HP", "HPBG", "HPSlow", "VoiceChat" }) Child(target, part, typeof(RectTransform), typeof(Image));
            // A held item is an instance of its prefab, drawn.
            var global = Built<PLGlobal>();
            foreach (var item in HeldItems)
                Add(Drawn((GameObject)typeof(PLGlobal).GetField(item).GetValue(global)), typeof(PLPawnItemInstance));
            // The inventory page's menus: to equip an item to a slot, to send it to a crewman.
            tab.Slots = Placeholders.Many<Text>(EquipmentSlots, "Slot", tab);
            tab.SendItem_Targets = Placeholders.Many<Text>(SendTargets, "SendItem_Target", tab);
            // The container menu (PLTabMenu.UpdateContainerMenu, while a locker is open): the crewman's items and the
            // container's, each a grid of buttons under its label, shown and hidden with it.
            foreach (var part in new Component[] { tab.MyInvLabel, tab.MyInventoryGrid.transform, tab.ContainerLabel, tab.ContainerGrid.transform })
                part.transform.SetParent(tab.ContainerMenu.transform, false);
            // The order menu (the order key held): a button (with its label) per equipment slot to take an item in hand, and a
            // button per captain's order, giving its order when clicked.
            tab.OrderDisplay_EquipmentButtons = Placeholders.Many<Button>(EquipmentSlots, "OrderDisplay_EquipmentButton", tab);
            foreach (var button in tab.OrderDisplay_EquipmentButtons) Child(button.gameObject, "Label", typeof(Text));
            tab.CaptainOrderGridButtons = Placeholders.Many<Button>(CaptainsOrders, "CaptainOrderGridButton", tab);
            tab.CaptainOrderGridLabels = Placeholders.Many<Text>(CaptainsOrders, "CaptainOrderGridLabel", tab);
            for (int i = 0; i < CaptainsOrders; i++)
            {
                Add(tab.CaptainOrderGridButtons[i].gameObject, typeof(PLOverview_CaptainsOrderButton));
                var order = tab.CaptainOrderGridButtons[i].GetComponent<PLOverview_CaptainsOrderButton>();
                order.CaptainsOrderIDTarget = i;
                tab.CaptainOrderGridButtons[i].onClick.AddListener(order.OnRelease);
            }
            // The crew list: a row per class, each with its buttons (a hover button with its label).
            tab.PlayerInfoDisplays = Enumerable.Range(0, Classes).Select(i =>
            {
                var row = Child(tab.gameObject, "PlayerInfoDisplay" + i, typeof(PLOverviewPlayerInfoDisplay)).GetComponent<PLOverviewPlayerInfoDisplay>();
                row.Buttons = Enumerable.Range(0, CrewRowButtons).Select(j => Child(row.gameObject, "Button" + j, typeof(Image),
                    typeof(PLUnityUIHoverButton), typeof(PLTabMenuPlayerInfoButton)).GetComponent<PLTabMenuPlayerInfoButton>()).ToArray();
                return row;
            }).ToArray();
        }
    }
}
