using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    // The crew manages its ship: the captain its components on the tab menu's ship page (at the colonial hub's repair
    // depot) and its name, the engineer its reactor, coolant, fuel and distress signal on the ship's screens.
    public class ShipTests
    {
        /// <summary>
        /// Read afresh on each use, so a test that starts a new crew always gets that crew's ship
        /// and stats, never those of a crew started earlier.
        /// </summary>
        static PLShipInfoBase Ship => PLEncounterManager.Instance.PlayerShip;
        static PLShipStats Stats => Ship.MyStats;
        static PLTabMenu Tab => PLTabMenu.Instance;
        /// <summary>
        /// The cast throws if the player ship is some other kind of PLShipInfoBase. Only a
        /// PLShipInfo has the screen hub the engineer's screens live on.
        /// </summary>
        static PLScreenHubBase Hub => ((PLShipInfo)Ship).MyScreenBase;

        // The captain of a new crew opens the tab menu (Tab key) on its ship page (the page's tab button).
        static void OpenShipPage()
        {
            ScreenTests.NewCrew();
            ShowShipPage();
        }
        static void ShowShipPage()
        {
            // The key stays down for a whole frame before it is released, so the frame's update
            // sees the press. The frame after the release lets the next press start from a
            // released key.
            InputState.Press(KeyCode.Tab);
            Frames(1);
            InputState.Release(KeyCode.Tab);
            Frames(1);
            // Tab index 1 is the ship page. The three frames let the page fill its slots before
            // Display looks them up.
            Tab.SelectTab(1);
            Frames(3);
            Assert.True(Tab.TabMenuActive);
        }

        // The ship page's slot showing component c.
        static PLTabMenu.ShipComponentDisplay Display(PLShipComponent c) => Tab.allSCDs.Single(d => d.Component == c);

        // Clicking a slot selects it: the page shows its component.
        static void Select(PLShipComponent c)
        {
            Display(c).Button.Select();
            Frames(2);
            // The page's name label shows the selected component, so this confirms the click took
            // effect before any button acts on it.
            Assert.Equal(c.Name, Tab.SHIP_CompName.text);
        }

        // A component in the cargo hold, as one bought into cargo arrives.
        static T InCargo<T>(T c) where T : PLShipComponent
        {
            // Returns c itself, so the caller can later find the same object on the page, in the
            // slots and in Stats.AllComponents.
            Stats.AddShipComponent(c, -1, ESlotType.E_COMP_CARGO);
            Frames(2);
            // Fails here if the component didn't land in cargo, for example because every cargo
            // slot is taken. Callers that fill the hold stop at MaxItems.
            Assert.True(c.InCargoSlot());
            return c;
        }

        /// <summary>
        /// Read on each use. After a swap it returns whichever generator is installed now, and null
        /// once the shield slot is empty.
        /// </summary>
        static PLShieldGenerator Shield => Stats.GetShipComponent<PLShieldGenerator>(ESlotType.E_COMP_SHLD);
        /// <summary>
        /// Same subtype as like, at the given level. Level 0 makes the spares; level 5 makes the
        /// stronger one the swap test installs, whose ShieldsMax must exceed the starting one's.
        /// </summary>
        static PLShieldGenerator ShieldLike(PLShieldGenerator like, int level) => (PLShieldGenerator)PLShipComponent.CreateShipComponentFromHash(
            (int)PLShipComponent.createHashFromInfo((int)ESlotType.E_COMP_SHLD, like.SubType, level, 0, (int)ESlotType.E_COMP_CARGO));

        // An engineer's screen aboard the ship, once its UI is set up; its widgets and texts.
        static T Screen<T>() where T : PLUIScreen
        {
            // Waits until the screen's UI is set up. Single then requires exactly one screen of
            // type T in the hub and throws if there are two.
            Until(() => Hub.AllScreens.OfType<T>().Any(s => s.UIIsSetup()), typeof(T).Name);
            return Hub.AllScreens.OfType<T>().Single();
        }
        /// <summary>
        /// Passing true to GetComponentsInChildren also searches inactive children, so a widget on
        /// a hidden panel can match. The first one by name in hierarchy order wins.
        /// </summary>
        static UIWidget ScreenWidget(string name) => Hub.ScreenRootPanel.GetComponentsInChildren<UIWidget>(true).First(w => w.name == name);
        static string[] ScreenTexts() => Hub.ScreenRootPanel.GetComponentsInChildren<UILabel>(true).Select(l => l.text).ToArray();

        // The engineer points at the screen's widget and clicks.
        static void ClickOn(PLUIScreen screen, string button)
        {
            ScreenTests.Click(screen, ScreenWidget(button));
            Frames(2);
        }
        static void ClickOn(PLUIScreen screen, UIWidget widget)
        {
            ScreenTests.Click(screen, widget);
            Frames(2);
        }

        // The engineer points at fraction x along the screen's bar labelled label and holds the mouse button a moment.
        static void PressOnBar(PLUIScreen screen, string label, float x)
        {
            // The bar is the widget on the label's parent. First throws if no label in the hub
            // shows exactly that text.
            var bar = Hub.ScreenRootPanel.GetComponentsInChildren<UILabel>(true).First(l => l.text == label).transform.parent.GetComponent<UIWidget>();
            // x is a fraction of the bar's width: pressing at 0.2 on the shields bar sets that
            // system's power level to 0.2.
            ScreenTests.Point(screen, ScreenTests.On(screen, bar, x));
            InputState.PressMouse(0);
            Frames(1);
            InputState.ReleaseMouse(0);
            Frames(2);
        }

        [Fact]
        public void TheRepairDepotHailedFromTheCommsRepairsTheHullForTheCrewsCredits()
        {
            ScreenTests.NewCrew();
            // A new crew's hull starts full, so after this hit it reads HullMax - 100.
            Ship.MyHull.Current -= 100f;   // the hull hit
            Until(() => Stats.HullCurrent == Stats.HullMax - 100f, "the hit on the ship's stats");
            // 150 credits cover one 100 Cr repair and leave 50, too few for a second one.
            PLServer.Instance.CurrentCrewCredits = 150;
            // The crew pulls the bridge's shields lever (the startup switchboard's third switch): the shields go down, as
            // the depot's repair lasers need.
            ScreenTests.PullLever(2);
            Until(() => !Ship.ShieldIsActive, "the shields down");
            ScreenTests.Hail(Object.FindObjectOfType<PLHailTarget_CustomRepairDepot>());
            EconomyTests.ChooseOnComms("Repair 50 HULL for 100 Cr");

            // 150 - 100 = 50.
            Assert.Equal(50, PLServer.Instance.CurrentCrewCredits);
            Until(() => Stats.HullCurrent == Stats.HullMax - 50f, "the repaired hull on the ship's stats");
            // Short of the price, the fixed deal repairs nothing; the depot's other deal offers what the credits pay for (the
            // comms relabel a shown choice only now and then: the captain closes the transmission and hails the depot again).
            EconomyTests.ChooseOnComms("Repair 50 HULL for 100 Cr");
            // Neither credits nor hull moved: the refused deal is free and repairs nothing.
            Assert.Equal(50, PLServer.Instance.CurrentCrewCredits);
            Assert.Equal(Stats.HullMax - 50f, Stats.HullCurrent);
            ScreenTests.Click(ScreenTests.Screen<PLCommsScreen>(), "CloseTransmission");
            // Waits for both the cleared selection and the emptied choice list, so the next hail
            // builds its choices afresh and old labels aren't read.
            Until(() => ((PLShipInfo)Ship).CurrentHailTargetSelection == null && !EconomyTests.CommsChoices().Any(), "the transmission closed");
            ScreenTests.Hail(Object.FindObjectOfType<PLHailTarget_CustomRepairDepot>());
            // Same rate as the fixed deal, 2 Cr per hull point: 50 Cr buys 25 hull.
            Until(() => EconomyTests.CommsChoiceTexts().Contains("Repair 25 HULL for 50 Cr"), "the deal the credits pay for");
        }

        [Fact]
        public void AwayFromTheDepotTheShipPageRefusesToMoveComponents()
        {
            // The crew warps to a quiet neighbouring sector (its charged drive engaged; after eight seconds of the server's
            // clock the jump button ends the warp).
            TravelTests.StartCrewAboardARunningShip();
            var goal = TravelTests.QuietNeighbourInRange();
            TravelTests.PointShipAt(goal);
            // Set directly instead of charging the drive, so the jump starts at once.
            Ship.WarpChargeStage = EWarpChargeStage.E_WCS_READY;
            int jumps = PLNetworkManager.Instance.NumJumps;
            TravelTests.ClickJump();
            Until(() => PLNetworkManager.Instance.NumJumps == jumps + 1, "the target sector's level");
            // 8100 ms is the eight seconds with 100 ms to spare. Thread.Sleep passes real time,
            // not frames.
            Thread.Sleep(8100);
            TravelTests.ClickJump();
            Until(() => !Ship.InWarp, "the end of the warp");
            Assert.Same(goal, OfflineGameTests.CurrentSector);

            ShowShipPage();
            var shield = Shield;
            Select(shield);
            Tab.SHIP_EquipButton.OnPointerClick(null);
            Frames(3);
            // Compared verbatim: any change to the message text breaks this test.
            Assert.Equal("Can't install/uninstall components without depot or shop", Tab.TimedErrorMsg);
            // The same generator object is still installed.
            Assert.Same(shield, Shield);
        }

        [Fact]
        public void TheEscapeMenusShipComponentsButtonShowsTheShipsStatusAndComponents()
        {
            ScreenTests.NewCrew();
            OfflineGameTests.OpenEscapeMenu();
            PLUIEscapeMenu.Instance.OnClick_ShipComponents();
            Frames(3);

            Assert.True(Tab.TabMenuActive && Tab.ExpandedComponentView);
            // The escape menu has closed; the tab menu shows with no menu on top.
            Assert.Null(Top);
            Assert.StartsWith("Intrepid Attributes", Tab.SHIP_Stats1.text);
            // The "0" format rounds to whole points, so a HullMax of 750.4 shows as "/750 Hull".
            Assert.Contains($"/{Stats.HullMax:0} Hull", Tab.SHIP_Stats2.text);
            Assert.Contains($"/{Stats.ShieldsMax:0} Shields", Tab.SHIP_Stats2.text);
            Assert.Contains("Reactor Output", Tab.SHIP_Stats3.text);
            // Every slot of the ship shows, its components in them: the shield generator among the basics.
            Assert.Same(Tab.ShipComponentsGrid_Basics, Display(Shield).Button.transform.parent);
            // This counts cargo slots, not components: a new crew's hold is empty (the discard
            // test leaves it at 0), yet twelve cargo displays show.
            Assert.Equal(12, Tab.allSCDs.Count(d => d.Slot.Type == ESlotType.E_COMP_CARGO));
        }

        [Fact]
        public void MovingAComponentToCargoUninstallsIt()
        {
            OpenShipPage();
            var shield = Shield;
            Assert.True(Stats.ShieldsMax > 0);
            Select(shield);
            Assert.Equal("Move to Cargo", Tab.SHIP_EquipButtonLabel.text);
            Tab.SHIP_EquipButton.OnPointerClick(null);
            Frames(3);

            Assert.True(shield.InCargoSlot());
            Assert.Null(Stats.GetShipComponent<PLShieldGenerator>(ESlotType.E_COMP_SHLD));
            // With no generator installed the ship has no shield capacity.
            Assert.Equal(0f, Stats.ShieldsMax);
            Assert.Equal(ESlotType.E_COMP_CARGO, Display(shield).Slot.Type);
        }

        [Fact]
        public void EquippingAComponentFromCargoInstallsItInAFreeSlot()
        {
            OpenShipPage();
            // A warp range CPU, so installing it shows up as a rise in WarpRange.
            var cpu = InCargo(new PLCPU(ECPUClass.E_WARP_RANGE_EXTENTION));
            float range = Stats.WarpRange;
            int cpus = Stats.GetSlot(ESlotType.E_COMP_CPU).Count;
            Select(cpu);
            Assert.Equal("Equip Component", Tab.SHIP_EquipButtonLabel.text);
            Tab.SHIP_EquipButton.OnPointerClick(null);
            Frames(3);

            Assert.False(cpu.InCargoSlot());
            // One more CPU in the slot shows the part went into a free slot rather than replacing
            // one.
            Assert.Equal(cpus + 1, Stats.GetSlot(ESlotType.E_COMP_CPU).Count);
            Assert.True(Stats.WarpRange > range);
        }

        [Fact]
        public void DraggingACargoComponentOntoAnInstalledOneSwapsThem()
        {
            OpenShipPage();
            var installed = Shield;
            var better = InCargo(ShieldLike(installed, 5));
            float shields = Stats.ShieldsMax;
            // The captain holds the mouse button on the cargo slot, drags it over the shield slot and lets go.
            InputState.PressMouse(0);
            Frames(1);
            Display(better).Button.GetComponent<EventTrigger>().OnBeginDrag(null);
            Frames(1);
            Assert.Same(better, PLDraggedShipCompUI.Instance.DraggedComponent);
            Display(installed).Button.GetComponent<EventTrigger>().OnPointerEnter(null);
            InputState.ReleaseMouse(0);
            Frames(3);

            // The dragged component is cleared once it is dropped.
            Assert.Null(PLDraggedShipCompUI.Instance.DraggedComponent);
            Assert.Same(better, Shield);
            Assert.True(installed.InCargoSlot());
            Assert.True(Stats.ShieldsMax > shields);
        }

        [Fact]
        public void DiscardingAComponentFlushesItOutOfTheAirlock()
        {
            OpenShipPage();
            var spare = InCargo(ShieldLike(Shield, 0));
            Select(spare);
            Assert.True(Tab.SHIP_DiscardButton.gameObject.activeInHierarchy);
            Tab.SHIP_DiscardButton.OnPointerClick(null);
            Frames(3);

            Assert.DoesNotContain(spare, Stats.AllComponents);
            // The spare was the hold's only content.
            Assert.Equal(0, Stats.GetSlot(ESlotType.E_COMP_CARGO).Count);
        }

        [Fact]
        public void TheCaptainRenamesTheShipInTheGameSettings()
        {
            ScreenTests.NewCrew();
            OfflineGameTests.OpenEscapeMenu();
            PLUIEscapeMenu.Instance.OnClick_EditGameSettings();
            Frames(3);
            Assert.IsType<PLEditGameSettingsMenu>(Top);
            Assert.Equal("Endeavour", Field().text);
            Type("Nostromo");
            Click("Apply");

            Assert.Equal("Nostromo", Ship.ShipNameValue);
        }

        [Fact]
        public void TheReactorScreenOverclocksTheReactor()
        {
            ScreenTests.NewCrew();
            var screen = Screen<PLEngineerReactorScreen>();
            Assert.Contains(Ship.MyReactor.Name, ScreenTexts());
            float output = Stats.ReactorBoostedOutputMax;
            ClickOn(screen, "OC");

            Assert.True(Ship.Reactor_OCActive);
            // Compared to one decimal place, e.g. an output of 100 must read 150.0 after the
            // overclock.
            Assert.Equal(output * 1.5f, Stats.ReactorBoostedOutputMax, 1);
        }

        [Fact]
        public void TheReactorScreensShieldsBarSetsTheShieldsPowerLevel()
        {
            ScreenTests.NewCrew();
            var screen = Screen<PLEngineerReactorScreen>();
            // All four systems start at half power.
            Assert.Equal(new[] { 0.5f, 0.5f, 0.5f, 0.5f }, Ship.SystemPowerLevels);
            PressOnBar(screen, "Shields", 0.2f);

            // Engineering, science, shields, weapons.
            Assert.Equal(new[] { 0.5f, 0.5f, 0.2f, 0.5f }, Ship.SystemPowerLevels);
        }

        [Fact]
        public void TheCoolantScreensPumpDrawsOnTheCoolantReserves()
        {
            ScreenTests.NewCrew();
            var screen = Screen<PLEngineerCoolantScreen>();
            Assert.Equal(1f, Ship.ReactorCoolantLevelPercent);
            ClickOn(screen, "CoolantPumpBtn_High");
            // Fifty frames give the pump time to draw the level below full.
            Frames(50);

            // The High button sets the pump state to 2.
            Assert.Equal(2, Ship.ReactorCoolingPumpState);
            Assert.True(Ship.ReactorCoolantLevelPercent < 1f);
        }

        [Fact]
        public void TheCoolantScreenLoadsAFuelCapsuleIntoTheJumpDrive()
        {
            ScreenTests.NewCrew();
            var screen = Screen<PLEngineerCoolantScreen>();
            Assert.False(Ship.WarpCapsuleIsLoaded);
            Assert.Contains("Load Fuel", ScreenTexts());
            ClickOn(screen, "LoadFuel");

            Assert.True(Ship.WarpCapsuleIsLoaded);
            Assert.Contains("Unload Fuel", ScreenTexts());
            // Capsules not yet loaded: with 5 aboard, "4" shows once one is in the drive.
            Assert.Contains((Ship.NumberOfFuelCapsules - 1).ToString(), ScreenTexts());
        }

        [Fact]
        public void TheCoolantScreenSendsAChosenDistressSignal()
        {
            ScreenTests.NewCrew();
            var screen = Screen<PLEngineerCoolantScreen>();
            // Switched on with no signal chosen, it goes off again.
            ClickOn(screen, "DistressSignal_On");
            Assert.False(Ship.DistressSignalActive);
            // The up arrow picks the first of the ship's distress signals.
            var arrow = Hub.ScreenRootPanel.GetComponentsInChildren<UITexture>(true).First(t => t.mainTexture == PLGlobal.Instance.VerticalArrow_256);
            ClickOn(screen, arrow);
            ClickOn(screen, "DistressSignal_On");

            // The selected net ID must resolve to a distress signal component of the ship.
            Assert.IsType<PLDistressSignal>(Stats.GetComponentFromNetID(Ship.SelectedDistressSignalNetID));
            Assert.True(Ship.DistressSignalActive);
        }

        [Fact]
        public void WithoutFuelCapsulesNothingIsLoaded()
        {
            ScreenTests.NewCrew();
            var screen = Screen<PLEngineerCoolantScreen>();
            // Set directly, so the Load Fuel click meets an empty stock.
            Ship.NumberOfFuelCapsules = 0;
            ClickOn(screen, "LoadFuel");

            Assert.False(Ship.WarpCapsuleIsLoaded);
            Assert.Contains("Load Fuel", ScreenTexts());
        }

        [Fact]
        public void TheShipPageRefusesToEquipIntoAFullSlotAndToUnequipIntoAFullHold()
        {
            OpenShipPage();
            // The one shield slot is taken: a second shield stays in cargo.
            var spare = InCargo(ShieldLike(Shield, 0));
            Select(spare);
            Tab.SHIP_EquipButton.OnPointerClick(null);
            Frames(3);
            Assert.Equal("No room for component in destination slot", Tab.TimedErrorMsg);
            Assert.True(spare.InCargoSlot());

            // With the hold full, the installed shield can't be moved to cargo.
            while (Stats.GetSlot(ESlotType.E_COMP_CARGO).Count < Stats.GetSlot(ESlotType.E_COMP_CARGO).MaxItems) InCargo(ShieldLike(Shield, 0));
            // Cleared so the next assertion sees a fresh refusal, not the message left over from
            // the first one.
            Tab.TimedErrorMsg = "";
            var shield = Shield;
            Select(shield);
            Tab.SHIP_EquipButton.OnPointerClick(null);
            Frames(3);
            Assert.Equal("No room for component in destination slot", Tab.TimedErrorMsg);
            Assert.False(shield.InCargoSlot());
        }

        [Fact]
        public void OnlyTheCaptainMovesAndDiscardsComponentsAndRenamesTheShip()
        {
            OpenShipPage();
            // The player takes the engineer's post (the class menu's button).
            PLUIClassSelectionMenu.Instance.SelectClassID(4);
            Frames(3);
            Assert.Equal(4, PLNetworkManager.Instance.LocalPlayer.GetClassID());
            var shield = Shield;
            Select(shield);
            Tab.SHIP_EquipButton.OnPointerClick(null);
            Frames(3);
            Assert.Equal("You need to be the Captain to move components", Tab.TimedErrorMsg);
            // Its refusal is checked below: the shield is still among the ship's components.
            Tab.SHIP_DiscardButton.OnPointerClick(null);
            InputState.PressMouse(0);
            Frames(1);
            Display(shield).Button.GetComponent<EventTrigger>().OnBeginDrag(null);
            // The drag is refused at its start, so nothing is held when the button is released.
            Assert.Null(PLDraggedShipCompUI.Instance.DraggedComponent);
            InputState.ReleaseMouse(0);
            Frames(3);

            Assert.Same(shield, Shield);
            Assert.Contains(shield, Stats.AllComponents);
            // Nor can the engineer rename the ship: the game settings only show him the galaxy's settings.
            OfflineGameTests.OpenEscapeMenu();
            PLUIEscapeMenu.Instance.OnClick_EditGameSettings();
            Frames(3);
            // An engineer gets the view-only galaxy settings instead of the edit menu.
            Assert.IsType<PLViewGalaxySettingsMenu>(Top);
        }
    }
}
