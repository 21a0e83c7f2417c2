// A crew's ship as its crew uses it in person: the bridge's levers and the startup screen that power the ship up, and
// the screens aboard (the engineer's, pilot's, scientist's, captain's and comms screens) used by pointing the pawn at
// them (moving the mouse) and clicking.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class ScreenTests
    {
        static PLShipInfo Ship => (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
        // A screen of the ship's screen hub; a lever of its switchboard.
        internal static T Screen<T>() where T : PLUIScreen => Ship.MyScreenBase.AllScreens.OfType<T>().First();
        static PLStartupSwitch Lever(int id) => UnityEngine.Object.FindObjectsOfType<PLStartupSwitch>().Single(s => s.OptionalShipInfo == Ship && s.SwitchID == id);

        // A new crew aboard the Endeavour at the colonial hub, the player its captain.
        internal static void NewCrew()
        {
            BootReturning();
            OfflineGameTests.StartNewCrew("Endeavour");
        }

        // What the crewman sees through: the local pawn's camera.
        static Transform Eye => PLCameraSystem.GetACamera().transform;

        // The crewman moves the mouse by (x, y) for a frame (his look turns right and up) and takes a frame to see where
        // he looks.
        static void MoveMouse(Vector2 by)
        {
            InputState.SetValue(Mouse.current.delta.x, by.x);
            InputState.SetValue(Mouse.current.delta.y, by.y);
            Frames(1);
            InputState.SetValue(Mouse.current.delta.x, 0f);
            InputState.SetValue(Mouse.current.delta.y, 0f);
            Frames(1);
        }
        // A small mouse movement (the look turns no faster than the game turns it).
        static Vector2 Small(Vector2 by) => Vector2.Max(Vector2.Min(by, new Vector2(0.2f, 0.2f)), new Vector2(-0.2f, -0.2f));

        // He turns until he looks straight at the point: a sweep of the mouse while he is far off, then small moves.
        internal static void Face(Vector3 point)
        {
            for (int i = 0; i < 1000; i++)
            {
                var to = Eye.InverseTransformDirection(point - Eye.position);
                var off = new Vector2(Mathf.Atan2(to.x, to.z), Mathf.Atan2(to.y, new Vector2(to.x, to.z).magnitude)) * Mathf.Rad2Deg;
                if (off.magnitude < 0.2f) return;
                if (off.magnitude > 3f)
                {
                    InputState.SetValue(Mouse.current.delta.x, Mathf.Clamp(off.x, -1f, 1f));
                    InputState.SetValue(Mouse.current.delta.y, Mathf.Clamp(off.y, -1f, 1f));
                    Frames(1);
                }
                else MoveMouse(Small(off * 0.2f));
            }
            Assert.True(false, "could not turn to " + point);
        }

        // He turns to the screen, then follows its pointer (the hair cross it draws where he looks) to the point of it
        // (0-1 across, 0-1 down).
        internal static void Point(PLUIScreen screen, Vector2 at)
        {
            Face(screen.transform.position);
            for (int i = 0; i < 200 && screen.IsCapturingMouse && (screen.MouseLoc - at).magnitude > 0.003f; i++)
                MoveMouse(Small(new Vector2(at.x - screen.MouseLoc.x, screen.MouseLoc.y - at.y) * 3f));
            Assert.True(screen.IsCapturingMouse && (screen.MouseLoc - at).magnitude < 0.01f, "the pointer at " + at + " on " + screen.name + ", not " + screen.MouseLoc);
        }

        // Where the widget is on its screen, at fraction x across it, half way down (the screen is 512 units square
        // around its panel).
        internal static Vector2 On(PLUIScreen screen, UIWidget widget, float x = 0.5f)
        {
            var rect = screen.GetUIRectOfWidget(widget);
            var panel = screen.MyRootPanel.cachedTransform.localPosition;
            return new Vector2((rect.x + rect.width * x - panel.x + 256f) / 512f, (256f - (rect.y - rect.height * 0.5f - panel.y)) / 512f);
        }

        // Where the widget stands on its screen (its pivot: a caption's middle).
        static Vector2 At(PLUIScreen screen, UIWidget widget) => On(screen, widget, 0f) + new Vector2(0f, -screen.GetUIRectOfWidget(widget).height * 0.5f / 512f);

        // The texts the screen shows.
        static string[] Captions(PLUIScreen screen) => screen.MyRootPanel.GetComponentsInChildren<UILabel>(true).Where(l => l.isVisible).Select(l => l.text).ToArray();

        // He points at the screen's switch (a caption) and presses the mouse button on it.
        static void Press(PLUIScreen screen, UIWidget widget)
        {
            Point(screen, At(screen, widget));
            Click();
        }

        // He points at the caption of the screen (the label with the text, once the screen shows it) and clicks.
        static void ClickCaption(PLUIScreen screen, string text)
        {
            UILabel Caption() => screen.MyRootPanel.GetComponentsInChildren<UILabel>(true).FirstOrDefault(l => l.text == text);
            Until(() => Caption() != null, "the caption " + text + " on " + screen.name);
            Point(screen, At(screen, Caption()));
            Click();
        }

        // A click: the mouse button pressed and released.
        internal static void Click()
        {
            InputState.PressMouse(0);
            Frames(1);
            InputState.ReleaseMouse(0);
            Frames(3);
        }

        // He points at the screen's widget (at the part of it on the screen) and clicks.
        internal static void Click(PLUIScreen screen, UIWidget widget)
        {
            var at = On(screen, widget);
            Point(screen, new Vector2(Mathf.Clamp(at.x, 0.03f, 0.97f), Mathf.Clamp(at.y, 0.03f, 0.97f)));
            Click();
        }
        internal static void Click(PLUIScreen screen, string widget) => Click(screen, Widget(screen, widget));
        internal static UIWidget Widget(PLUIScreen screen, string name) => screen.MyRootPanel.GetComponentsInChildren<UIWidget>(true).First(w => w.name == name);

        // He looks at the lever and pulls it (the click): one of the startup switchboard's (0: ship power, 1: warp core,
        // 2: shields) or another.
        internal static void PullLever(int id) => Pull(Lever(id));
        internal static void Pull(Component lever)
        {
            Face(lever.transform.position);
            Click();
            Frames(20);
        }

        // The captain hails the target from the comms screen: he clicks its row (a button captioned with its name) once
        // the screen lists it.
        internal static void Hail(PLHailTarget target)
        {
            var comms = Screen<PLCommsScreen>();
            UIWidget Row() => comms.MyRootPanel.GetComponentsInChildren<UIWidget>(true).FirstOrDefault(w => w.name == "Button" && w.GetComponentInChildren<UILabel>().text == PLLocalize.Localize(target.GetName(), false));
            Until(() => Row() != null, "the comms screen's row of " + target.GetName());
            Click(comms, Row());
            Frames(12);
        }

        // Runs frames until done holds, for at most 20 s of real time (the ship's OS boots and its warp core primes on
        // the server's clock, which is the machine's).
        internal static void UntilRealTime(Func<bool> done, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 20)
            {
                Frames(1);
                Thread.Sleep(5);
            }
            Assert.True(done(), "waited in vain for " + what);
        }

        // The startup screen's instruction (its step's text).
        static string StartupStep => Screen<PLStartupScreen>().MyRootPanel.GetComponentsInChildren<UILabel>(true).Select(l => l.text)
            .First(t => t.StartsWith("Pull") || t.StartsWith("Boot") || t.StartsWith("Prime") || t.StartsWith("Enable") || t.StartsWith("System"));

        // The crew powers its ship up as its startup screen tells: the levers pulled, the ship's OS booted and the warp
        // core primed from the screen's buttons, until the screen shows the system active.
        internal static void PowerUp()
        {
            for (int i = 0; i < 10 && StartupStep != "System Is Active"; i++)
            {
                var step = StartupStep;
                Frames(10);   // a step already done passes on its own
                if (step != StartupStep) continue;
                if (step.Contains("Lever")) Pull(Lever(step.Last() - '1'));
                else Click(Screen<PLStartupScreen>(), step.StartsWith("Boot") ? "BootShipOS_Btn" : "PrimeWarpCore_Btn");
                UntilRealTime(() => StartupStep != step, "the step after " + step);
            }
            Assert.Equal("System Is Active", StartupStep);
            // With the warp core restarted, the scientist's computer hands the ship's systems back to the crew (its
            // manual override).
            if (!Ship.CrewControlEnabled)
            {
                Click(Screen<PLScientistComputerScreen>(), "EnableCrewControl_Btn");
                Until(() => Ship.CrewControlEnabled, "the crew's control of the ship");
            }
        }

        [Fact]
        public void TheScientistRunsAWarpProgramFromHisComputer()
        {
            NewCrew();
            var computer = Screen<PLScientistComputerScreen>();
            var booster = Ship.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false).OfType<PLWarpDriveProgram>().Single(p => p.Name == "Thrust Booster");
            float thrust = Ship.MyStats.ThrustOutputMax;

            // The computer's Programs tab, the program's icon (its short name), its Execute button.
            ClickCaption(computer, "Programs");
            ClickCaption(computer, booster.ShortName);
            Until(() => Captions(computer).Contains(booster.Name), "the program's page");
            Click(computer, "Programs_SelectedProgramExecuteButton");
            Until(() => Ship.MyStats.ThrustOutputMax > thrust, "the boosted thrust");
            Assert.Equal(0, booster.Level);
        }

        [Fact]
        public void ThePilotsScreenSwitchesTheThrustModeAndTheSectorsShown()
        {
            NewCrew();
            var piloting = Screen<PLUIPilotingScreen>();
            Assert.Equal(0, Ship.FlightThrustMode);

            Click(piloting, "PreciseThrust");
            Assert.Equal(1, Ship.FlightThrustMode);
            Assert.False(Ship.MyShipControl.ShowSectorsPilot);
            Click(piloting, "Sectors_Enabled");
            Assert.True(Ship.MyShipControl.ShowSectorsPilot);

            // Seated in his chair, the captain has the outside view: a marker on each sector in warp range (and, the hub being
            // a station of the long-range warp network, on the network's others), labelled with its name; the one the ship
            // points at (its warp target) stands out by its background, pulsing from black toward the first class's colour
            // (never all the way back to black), where every other marker's is black.
            var chair = Ship.MyStats.GetShipComponent<PLCaptainsChair>(ESlotType.E_COMP_CAPTAINS_CHAIR, false);
            InPersonTests.WalkUpTo(chair.MyInstance.transform, 1f);
            Game.Press(Keyboard.current[Key.E]);
            Assert.True(PLNetworkManager.Instance.LocalPlayer.IsSittingInCaptainsChair());
            var here = PLServer.GetCurrentSector();
            var shown = PLGlobal.Instance.Galaxy.AllSectorInfos.Values.Where(s => s != here && PLStarmap.ShouldShowSectorBG(s)
                && (s.IsThisSectorWithinPlayerWarpRange() || here.IsPartOfLongRangeWarpNetwork && s.IsPartOfLongRangeWarpNetwork)).ToArray();
            var target = shown.First(s => here.Neighbors.Contains(s) && s.IsThisSectorWithinPlayerWarpRange());
            TravelTests.PointShipAt(target);
            Assert.Equal(target.ID, Ship.WarpTargetID);
            var outside = PLUIOutsideWorldUI.Instance;
            var labels = outside.SectorsRoot.GetComponentsInChildren<UnityEngine.UI.Text>().Where(l => l.name == "Label").ToArray();
            Assert.Equal(shown.Select(s => s.Name).OrderBy(n => n), labels.Select(l => l.text).OrderBy(n => n));
            var coloured = labels.Where(l => PLInGameUI.FromAlpha(l.transform.parent.Find("BG").GetComponent<UnityEngine.UI.Image>().color, 1f) != Color.black);
            Assert.Equal(new[] { target.Name }, coloured.Select(l => l.text));

            // The sectors key (N) in the chair turns them off: the markers go.
            Game.Press(Keyboard.current[Key.N]);
            Assert.False(Ship.MyShipControl.ShowSectorsPilot);
            Frames(2);
            Assert.Equal(0, outside.SectorsRoot.transform.childCount);
        }

        [Fact]
        public void TheCaptainsScreenShowsTheShipsSystemsAndSetsTheAlertLevel()
        {
            NewCrew();
            var captain = Screen<PLCaptainScreen>();
            // The ship's status: its name, its four systems' health, hull and shields.
            Until(() => Captions(captain).Contains(Ship.ShipNameValue), "the ship's status");
            for (int i = 0; i < 4; i++)
                Assert.Contains(Mathf.RoundToInt((float)Ship.GetSystemFromID(i).Health).ToString(), Captions(captain));
            Assert.Contains(Mathf.RoundToInt(Ship.MyStats.HullCurrent) + " / " + Mathf.RoundToInt(Ship.MyStats.HullMax), Captions(captain));

            Click(captain, "RedAlertBtn");
            Assert.Equal(2, Ship.AlertLevel);
        }

        [Fact]
        public void TheAuxiliaryReactorSendsPowerToASystem()
        {
            NewCrew();
            var aux = Screen<PLEngineerAuxReactorScreen>();
            Until(() => Captions(aux).Contains("Oxygen Generation"), "the auxiliary systems");
            // The switches on the line of the life support's oxygen generation (aux system 1), which has power.
            var labels = aux.MyRootPanel.GetComponentsInChildren<UILabel>(true);
            var line = labels.First(l => l.text == "Oxygen Generation").transform.localPosition.y;
            UILabel Switch(string text) => labels.First(l => l.text == text && Mathf.Abs(l.transform.localPosition.y - line) < 1f);
            Assert.True(Ship.IsAuxSystemActive(1));

            // Off cuts its power; on sends the aux reactor's power to it again.
            Press(aux, Switch("OFF"));
            Assert.False(Ship.IsAuxSystemActive(1));
            Press(aux, Switch("ON"));
            Assert.True(Ship.IsAuxSystemActive(1));
        }

        [Fact]
        public void TheSensorScreenRunsAnEMSweep()
        {
            NewCrew();
            var sensor = Screen<PLScientistSensorScreen>();
            Until(() => Captions(sensor).Contains("Active Scans"), "the sensor screen");
            Frames(50);   // its pages slide into place
            // The Active Scans drawer (along the foot of the screen) opens on a click; its EM sweep runs for its seconds.
            var drawer = sensor.MyRootPanel.GetComponentsInChildren<UILabel>(true).First(l => l.text == "Active Scans").transform.parent.GetComponentsInChildren<UISprite>(true).First();
            Click(sensor, drawer);
            Frames(50);
            Click(sensor, "MS_ActiveScanButton0");
            Assert.True(Ship.IsActiveScanInProgress());
            Frames(2);
            Assert.Contains("ACTIVE SCAN IN PROGRESS", Captions(sensor));
            Until(() => !Ship.IsActiveScanInProgress(), "the end of the sweep");
        }

        // The Tab key (the tab menu opens or closes).
        internal static void PressTab()
        {
            InputState.Press(KeyCode.Tab);
            Frames(1);
            InputState.Release(KeyCode.Tab);
            Frames(2);
        }

        [Fact]
        public void AVirusProgramRunFromTheScientistsComputerReachesADetectedEnemyShip()
        {
            // The crew needs a galaxy whose colonial hub trades virus programs and with a neighbouring contested sector in warp
            // range where a drone patrols: new crews start in the galaxies of seeds in turn until one has both (which galaxy
            // a seed gives depends on the random draws of all that ran before in the process, so no one seed is sure to).
            // It buys the program at the trading station hailed from the comms and installs it from the cargo on the tab
            // menu's ship page.
            PLSectorInfo goal = null;
            PLItemShopMenu shop = null;
            Func<PLShopItemDisplay_Ware, bool> virusWare = w => w.MyWare.GetItemName(true) == "Phalanx [VIRUS]";
            for (int seed = 1; goal == null; seed++)
            {
                Assert.True(seed <= 60, "no galaxy of seeds 1-60 with a virus for sale and a drone's contested sector near");
                BootReturning();
                Settings.SeedRandom(seed);
                OfflineGameTests.StartNewCrew("Endeavour");
                goal = OfflineGameTests.CurrentSector.Neighbors.FirstOrDefault(n => n.IsThisSectorWithinPlayerWarpRange() && n.MySPI.Faction == 2
                    && PLServer.Instance.AllPSIs.Any(p => p.MyCurrentSector == n && p.Type == EShipType.E_WDDRONE1));
                if (goal == null) continue;
                Hail(UnityEngine.Object.FindObjectOfType<PLHailTarget_CustomGeneralShop>());
                EconomyTests.ChooseOnComms("Browse Goods");
                shop = PLTabMenu.Instance.ItemShopMenu;
                for (int i = 0; i < 100 && !shop.AllSIDs.OfType<PLShopItemDisplay_Ware>().Any(virusWare); i++) Frames(1);
                if (!shop.AllSIDs.OfType<PLShopItemDisplay_Ware>().Any(virusWare)) goal = null;
            }
            shop.AllSIDs.OfType<PLShopItemDisplay_Ware>().First(w => !w.IsSellView && virusWare(w)).BuySellButton.onClick.Invoke();
            Frames(60);
            var virus = Ship.MyStats.GetCargo().OfType<PLWarpDriveProgram>().Single(p => p.IsVirus);
            PressTab();   // the tab menu closes the shop
            PLTabMenu.Instance.SelectTab(1);
            Frames(3);
            PLTabMenu.Instance.allSCDs.Single(d => d.Component == virus).Button.Select();
            Frames(2);
            PLTabMenu.Instance.SHIP_EquipButton.OnPointerClick(null);
            Frames(3);
            PressTab();
            Assert.Equal(ESlotType.E_COMP_PROGRAM, virus.VisualSlotType);

            // The crew warps (the ship's nose on the sector, the charged drive engaged by the jump button; after eight
            // seconds of the server's clock the button ends the warp) to a neighbouring contested sector where a drone
            // patrols; the game spawns the drone there and the ship's sensors detect it.
            TravelTests.PointShipAt(goal);
            Ship.WarpChargeStage = EWarpChargeStage.E_WCS_READY;   // charged as the jump button charges it (25 s; TravelTests)
            int jumps = PLNetworkManager.Instance.NumJumps;
            TravelTests.ClickJump();
            Until(() => PLNetworkManager.Instance.NumJumps == jumps + 1, "the target sector's level");
            Thread.Sleep(8100);
            TravelTests.ClickJump();
            Until(() => !Ship.InWarp && OfflineGameTests.CurrentSector == goal, "the arrival");
            PLShipInfoBase drone = null;
            Until(() => (drone = PLEncounterManager.Instance.AllShips.Values.FirstOrDefault(s => s.ShipTypeID == EShipType.E_WDDRONE1)) != null, "the sector's drone");

            // The scientist runs the Detector program (tripled sensors) until the drone is detected, then the virus
            // program: the virus goes out to the drone, and the virus screen shows it attempting the drone.
            var computer = Screen<PLScientistComputerScreen>();
            ClickCaption(computer, "Programs");
            Run(computer, Ship.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false).OfType<PLWarpDriveProgram>().Single(p => p.Name == "Detector"));
            // The drone may be far yet: the scientist watches for up to the program's minute.
            for (int i = 0; i < 3000 && !drone.MySensorObjectShip.IsDetectedBy(Ship); i++) Frames(1);
            Assert.True(drone.MySensorObjectShip.IsDetectedBy(Ship), "the drone undetected");
            Run(computer, virus);
            Until(() => Ship.VirusSendQueue.ForwardDictionary.Values.Any(v => v.AttemptCounterMap.ContainsKey(drone.ShipID)), "the virus sent at the drone");
            // The virus screen lists the drone among its targets, attempted or infected.
            Until(() => Captions(Screen<PLScientistVirusScreen>()).Any(c => c.StartsWith("ATTEMPT") || c.StartsWith("ACTIVE")), "the drone's status on the virus screen");
            Assert.Contains(Captions(Screen<PLScientistVirusScreen>()), c => c.Contains(drone.ShipNameValue));
        }

        // The scientist runs the program from his computer's Programs page: its icon (its short name), its Execute button.
        static void Run(PLScientistComputerScreen computer, PLWarpDriveProgram program)
        {
            ClickCaption(computer, program.ShortName);
            Until(() => Captions(computer).Contains(program.Name), "the program's page");
            Click(computer, "Programs_SelectedProgramExecuteButton");
            Frames(5);
        }

        [Fact]
        public void TheCrewPowersItsShipUpByTheLeversAndTheStartupScreen()
        {
            NewCrew();
            // The first lever shuts the ship down: its reactor powers nothing, its screens show no signal.
            Pull(Lever(0));
            Until(() => Ship.StartupStepIndex == 0, "the ship shut down");
            Frames(10);
            Assert.Equal("Pull Lever 1", StartupStep);
            Assert.Equal(0f, Ship.MyStats.ReactorTotalOutput);
            Assert.False(Ship.ShipOSIsBooted);

            // Lever 1 powers the reactor again, the screen boots the ship's OS, lever 2 starts the warp core, the screen
            // primes it and lever 3 raises the shields.
            Pull(Lever(0));
            Until(() => Ship.MyStats.ReactorTotalOutput > 0f, "the reactor's power");
            Assert.Equal("Boot ShipOS", StartupStep);
            PowerUp();
            Assert.Equal(5, Ship.StartupStepIndex);
            Assert.True(Ship.ShipOSIsBooted && Ship.WarpDriveIsPrimed && Ship.CrewControlEnabled);
            Until(() => Ship.ShieldIsActive, "the shields up");

            // The reactor safety lever beside them switches the reactor's safety off and on.
            var safety = UnityEngine.Object.FindObjectsOfType<PLReactorSafetyPanel>().Single(p => p.MyShipInfo == Ship);
            Pull(safety);
            Assert.False(Ship.ReactorCoolingEnabled);
            Frames(60);
            Pull(safety);
            Assert.True(Ship.ReactorCoolingEnabled);
        }
    }
}
