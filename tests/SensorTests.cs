// The ship's sensors in person: the sensor dish taken at the scientist's sensor screen by the use key (turned by the mouse
// to a ship, which becomes its target, locked by the lock input, a probe fired by the fire input, left by the camera
// key; the key out of reach takes nothing), the Stargazer's cloak primed and set on at its panel's two switches by look
// and click, hiding the ship from a drone; the handheld scanner's radar, hidden from the HUD with no scanner, shown once the
// captain takes one from the scientist's locker and equips it, hidden again while he holds it in hand.
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;

namespace Tests
{
    public class SensorTests
    {
        static PLPlayer Me => PLNetworkManager.Instance.LocalPlayer;
        static PLShipInfo Ship => (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
        static string CameraMode => PLCameraSystem.Instance.GetModeString();

        // A frame of the dish's turn: the mouse moves it toward the ship; true once it points at it.
        static bool TurnDishTowards(PLShipInfoBase target)
        {
            var to = Quaternion.Inverse(Ship.TractorBeamRotation) * (target.Exterior.transform.position - Ship.GetSensorDishPosition()).normalized;
            InputState.SetValue(Mouse.current.delta.x, Mathf.Clamp(to.x * 20f, -5f, 5f));
            InputState.SetValue(Mouse.current.delta.y, Mathf.Clamp(to.y * 20f, -5f, 5f));
            Frames(1);
            return to.z > 0.9995f;
        }

        [Fact]
        public void TheCaptainTakesTheSensorDishAtTheSensorScreenTurnsItToADroneAndLeavesIt()
        {
            // A crew aboard its running Intrepid (it carries a dish), a drone spawned ahead of it as an encounter spawns one.
            TravelTests.StartCrewAboardARunningShip();
            var keyboard = Keyboard.current;
            var drone = PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_WDDRONE1, null, Ship.Exterior.transform.TransformPoint(new Vector3(300f, 100f, 600f)));
            var sensorScreen = ScreenTests.Screen<PLScientistSensorScreen>();
            var far = ScreenTests.Screen<PLLogScreen>();

            // At the log screen, across the bridge, the use key takes no dish.
            InPersonTests.WalkUpTo(far.transform, 1.5f);
            Press(keyboard[Key.E]);
            Assert.Equal(-1, Ship.SensorDishControllerPlayerID);
            Assert.Equal("LocalPawn", CameraMode);

            InPersonTests.WalkUpTo(sensorScreen.transform, 1.5f);
            Assert.Equal("use <Sensor Dish>", PLGlobal.Instance.BottomInfoLabelStringTop);
            Press(keyboard[Key.E]);
            Assert.Equal(Me.GetPlayerID(), Ship.SensorDishControllerPlayerID);
            Assert.Equal("SensorDish", CameraMode);

            // He turns the dish by the mouse to the drone: it becomes the dish's (its tractor beam's) target (the dish's code
            // sets it; the RPC SetTractorBeamCurrentTargetID is sent by nothing).
            for (int i = 0; i < 600 && !TurnDishTowards(drone); i++) { }
            InputState.SetValue(Mouse.current.delta.x, 0f);
            InputState.SetValue(Mouse.current.delta.y, 0f);
            Frames(2);
            Assert.Same(drone, Ship.SensorDishCurrentTarget);

            // He holds the lock input (the right mouse button) on it until the dish locks it, drawing on the dish's capacitor.
            InputState.PressMouse(1);
            Until(() => Ship.SensorDishTargetShipID == drone.ShipID, "the dish's lock on the drone");
            InputState.ReleaseMouse(1);
            // The fire input (a click) launches a probe along the dish, its cost taken from the capacitor.
            Assert.Empty(Ship.GetLaunchedProbes());
            float charge = Ship.SensorDishCapacitorCharge;
            ScreenTests.Click();
            var probe = Assert.Single(Ship.GetLaunchedProbes());
            // (it flies on the server's clock, which is the machine's)
            ScreenTests.UntilRealTime(() => Vector3.Dot(probe.transform.position - Ship.GetSensorDishPosition(), Ship.TractorBeamRotation * Vector3.forward) > 20f, "the probe flying out along the dish");
            Assert.True(Ship.SensorDishCapacitorCharge < charge - 0.2f, "the probe's cost off the capacitor");

            // The camera key gives the dish up.
            Press(keyboard[Key.C]);
            Assert.Equal(-1, Ship.SensorDishControllerPlayerID);
            Assert.Equal("LocalPawn", CameraMode);
        }

        [Fact]
        public void TheCaptainTakesTheScannerFromTheScientistsLockerAndTheHudShowsItsRadar()
        {
            // A new crew's captain (his class's locker gives him no scanner: the scientist's holds it) adds a bot to the crew.
            ScreenTests.NewCrew();
            CrewTests.OpenTabMenu();
            PLTabMenu.Instance.PlayerInfoDisplays.SelectMany(r => r.Buttons).First(b => b.m_Label.gameObject.activeSelf && b.m_Label.text == "Add PiBot")
                .GetComponent<PLUnityUIHoverButton>().OnPointerClick(null);
            Press(KeyCode.Escape);
            var bot = Assert.Single(PLServer.Instance.AllPlayers, p => p != null && p.IsBot);
            Until(() => bot.GetPawn() != null, "the bot's pawn");
            Until(() => Me.AttemptedToMoveDefaultItemsFromLocker, "the crewman's items from his class locker");
            Assert.DoesNotContain(Me.MyInventory.AllItems, i => i.PawnItemType == EPawnItemType.E_SCANNER);

            // The scanner's radar finds them both aboard and the ship's teleporter screen (a blip each); with no scanner held
            // the HUD's scanner group stays hidden.
            var group = PLInGameUI.Instance.ScannerImage.transform.parent.gameObject;
            Until(() => PLScanner.Instance.RadarBG.transform.childCount == 3, "the radar's blips");
            Assert.Null(PLScanner.Instance.ActiveScanner);
            Assert.False(group.activeSelf);

            // He walks out of the screens' ring aft, round it to port, up the systems' room's port side to the scientist's
            // locker and opens it by the use key; the captain may take from any class's locker: he clicks the scanner across.
            var locker = Ship.GetLockers().Single(l => l.ClassID == 2);
            LockerTests.Walk((0f, -3.2f, 0.5f), (-5.5f, -5f, 0.5f), (-10f, 6f, 0.5f), (-10.6f, 12f, 0.4f));
            var inventory = PLServer.Instance.ClassInfos[2].ClassLockerInventory;
            Press(KeyCode.E);
            Assert.Same(inventory, PLTabMenu.Instance.TargetContainer);
            var scanner = inventory.AllItems.Single(i => i.PawnItemType == EPawnItemType.E_SCANNER);
            MainMenuUser.Click(PLTabMenu.Instance.ContainerGrid.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>().text == scanner.GetItemName(false)));
            Frames(3);
            Assert.Contains(scanner, Me.MyInventory.AllItems);
            Press(KeyCode.E);
            Assert.Null(PLTabMenu.Instance.TargetContainer);

            // Taken, it lies unequipped: no scanner on the HUD yet. He equips it from the tab menu's inventory to an empty slot.
            Assert.Equal(-1, scanner.EquipID);
            Assert.False(group.activeSelf);
            CrewTests.OpenTabMenu();
            var tab = PLTabMenu.Instance;
            tab.SelectTab(2);
            Frames(2);
            CrewTests.ItemRow(tab.InventoryGrid, scanner.GetItemName(false)).Select();
            Frames(2);
            MainMenuUser.Click(tab.UseItemButton);
            Frames(2);
            MainMenuUser.Click(tab.Slots.First(t => t.text.EndsWith("(EMPTY)")).GetComponent<Button>());
            Frames(2);
            Assert.NotEqual(-1, scanner.EquipID);
            Press(KeyCode.Escape);

            // Equipped, the HUD's scanner group shows its radar, a blip for each of the three near him.
            Frames(2);
            Assert.Same(scanner, PLScanner.Instance.ActiveScanner);
            Assert.True(group.activeSelf);
            Assert.Equal(3, PLScanner.Instance.RadarBG.transform.childCount);
            // Held in hand by its item key, it shows on the scanner itself: the HUD hides its group (PLInGameUI.Update).
            Press(KeyCode.Alpha1 + scanner.EquipID);
            Assert.Same(scanner, Me.MyInventory.ActiveItem);
            Frames(2);
            Assert.False(group.activeSelf);
        }

        // He looks at a switch of the cloaking system's panel and pulls it (the use input: a click).
        static void Pull(PLCloakingSystemPanel panel, int switchNumber)
        {
            ScreenTests.Face(panel.transform.Find("CloakingSwitch" + switchNumber).position);
            ScreenTests.Click();
        }

        [Fact]
        public void ACrewmanCloaksTheStargazerAtItsPanelAndADroneThatDetectedItLosesIt()
        {
            // A Stargazer crew (its class carries a cloaking system): the captain walks from the bridge, out of its ring of
            // screens aft, round it to port and between the systems' terminals, to the panel fore of the middle one.
            MainMenuUser.BootReturning();
            LevelTests.StartCrewOf(2);
            var panel = Ship.CloakingPanel;
            Assert.NotNull(panel);
            Assert.Same(Ship, panel.GetMyShip());
            LockerTests.Walk((0f, -3.2f, 0.5f), (-5.5f, -5f, 0.5f), (-10f, 6f, 0.5f), (-2f, 10f, 0.5f));
            InPersonTests.WalkUpTo(panel.transform, 1.5f);

            // Switch two before switch one does nothing.
            Pull(panel, 2);
            Assert.False(Ship.GetIsCloakingSystemBeingPrimed());
            Assert.False(Ship.GetIsCloakingSystemActive());
            // Switch one primes the cloak; switch two early (the prime at most 0.8) cancels the priming.
            Pull(panel, 1);
            Assert.True(Ship.GetIsCloakingSystemBeingPrimed());
            Pull(panel, 2);
            Assert.False(Ship.GetIsCloakingSystemBeingPrimed());
            Assert.False(Ship.GetIsCloakingSystemActive());

            // A drone spawned 400 m ahead of the ship as an encounter spawns one detects it; the scientist's computer shows the
            // ship's EM signature.
            var drone = PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_WDDRONE1, null, Ship.Exterior.transform.TransformPoint(new Vector3(0f, 0f, 400f)));
            var labels = ScreenTests.Screen<PLScientistComputerScreen>().MyRootPanel.GetComponentsInChildren<UILabel>(true).ToList();
            var em = labels[labels.FindIndex(l => l.text == "EM Signature") + 1];
            Until(() => Ship.MySensorObjectShip.IsDetectedBy(drone), "the drone's detection of the ship");
            Assert.NotEqual("0.0", em.text);

            // Switch one primes it again (once the switch is 2 s past its last pull); the prime rises to 0.98 (about 20 s),
            // where switch two cloaks the ship: its EM signature drops to nothing and the drone loses it.
            Until(() => Time.time - Ship.LastCloakingSystemPriming_LocalTime > 2f, "the switch's rest");
            Pull(panel, 1);
            Until(() => Ship.CloakingSystemPrimeAmt >= 0.98f, "the primed cloak");
            Pull(panel, 2);
            Assert.True(Ship.GetIsCloakingSystemActive());
            Assert.False(Ship.GetIsCloakingSystemBeingPrimed());
            Until(() => em.text == "0.0", "the EM signature's drop");
            Until(() => !Ship.MySensorObjectShip.IsDetectedBy(drone), "the drone losing the ship");

            // The cloak ends as the game ends it: the ship's power short of three quarters of the cloak's need for 5 s
            // (PLCloakingSystem.Tick); the scientist's computer shows the EM signature again. The drone, no foe of the neutral
            // Stargazer, patrols off on random 800 m hops (PLFlightAI_Patrol); at the signature the ship keeps without the
            // cloak's draw (0.5) its sensors find the ship only within about 435 m (PLSensorObject.GetDetectionSignal), so
            // whether it finds the ship again rests on where its patrol has taken it, and no wait is made for that.
            Until(() => !Ship.GetIsCloakingSystemActive(), "the cloak's end");
            Assert.True(Ship.MyCloakingSystem.GetLowerPowerTime() >= PLCloakingSystem.LowPowerTime_Max);
            Until(() => em.text != "0.0", "the EM signature's return");
        }
    }
}
