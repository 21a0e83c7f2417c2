// Teleporters: a crewman beams from his ship's teleporter screen to the colonial hub's station and back aboard from the
// station's own teleporter screen, down to a planet's surface, and, with a class teleport processor installed, to a
// crewman of a class; a click on a class no target is listed for moves nobody.
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class TeleportTests
    {
        static PLPlayer Me => PLNetworkManager.Instance.LocalPlayer;
        static PLPawn MyPawn => PLNetworkManager.Instance.MyLocalPawn;
        static PLShipInfo Ship => (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
        static PLTeleportationLocationInstance Station => PLTeleportationLocationInstance.GetTLIWIthSubHubID(9001);

        // A new crew at the colonial hub, the player its captain, with a keyboard to walk by.
        static void StartCrew()
        {
            BootReturning();
            InputState.AddDevice(new Keyboard());
            OfflineGameTests.StartNewCrew("Endeavour");
        }

        // The teleporter screen of where the crewman is (his ship's or the place's).
        static PLTeleportationScreen ScreenHere => Object.FindObjectsOfType<PLTeleportationScreen>().Single(s => s.MyScreenHubBase.OptionalTLI == Me.MyCurrentTLI);

        // The select button of the target the screen lists under its name, once the screen lists it.
        static UIWidget SelectButton(PLUIScreen screen, string target)
        {
            // Re-queried on every poll, because the screen adds its target labels later; inactive
            // children count too.
            UILabel Name() => screen.MyRootPanel.GetComponentsInChildren<UILabel>(true).FirstOrDefault(l => l.text == target);
            Until(() => Name() != null, target + " listed on " + screen.name);
            // The select button is looked up among the label's siblings under one parent, so the
            // two must share that parent. First throws if none is named so.
            return Name().transform.parent.GetComponentsInChildren<UIWidget>(true).First(w => w.name == "Target_Select_Btn");
        }

        // The crewman walks up to the teleporter screen where he is, clicks the location's target on it and is beamed there.
        internal static void Beam(PLTeleportationLocationInstance to)
        {
            var screen = ScreenHere;
            InPersonTests.WalkUpTo(screen.transform, 2.5f);
            // Only the location's first target is clicked, so a location with no targets throws
            // here.
            ScreenTests.Click(screen, SelectButton(screen, to.AllTTIs[0].TeleporterTargetName));
            Until(() => Me.MyCurrentTLI == to, "the crewman at " + to.name);
        }

        // The class's target on the teleporter screen (its icon).
        static UITexture ClassTarget(PLUIScreen screen, int classID) =>
            screen.MyRootPanel.GetComponentsInChildren<UITexture>(true).Single(t => t.mainTexture == PLGlobal.Instance.ClassIcons[classID]);

        // How far under the point the first solid below is (but the crewman's own body): a floor.
        static float Below(Vector3 point)
        {
            // A 2 m ray, skipping triggers and his own pawn. With no hit, FirstOrDefault gives a
            // hit with a null collider, so the assert below fails on null rather than throwing.
            var floor = Physics.RaycastAll(new Ray(point, Vector3.down), 2f).Where(h => !h.collider.isTrigger && h.collider.gameObject != MyPawn.gameObject)
                .OrderBy(h => h.distance).FirstOrDefault();
            Assert.Equal("Floor", floor.collider?.name);
            return floor.distance;
        }

        // He stands at the target, over the floor a pawn's height under it (the target is where his origin stands; he comes
        // 0.2 m over it), clear of every solid but his own body.
        static void StandsOn(PLTeleportationTargetInstance target)
        {
            // Thirty frames let the pawn settle after arrival before it is measured.
            Frames(30);
            var at = target.transform.position;
            // He arrives 0.2 m over the target point, give or take 0.3 m.
            Assert.InRange(Vector3.Distance(MyPawn.transform.position, at + Vector3.up * 0.2f), 0f, 0.3f);
            // The floor must lie 0.95–1.05 m under the target point: about a pawn's height.
            Assert.InRange(Below(at), 0.95f, 1.05f);
            // Nothing solid but his own body within 0.5 m of the target point.
            Assert.Empty(Physics.OverlapSphere(at, 0.5f).Where(c => !c.isTrigger && c.gameObject != MyPawn.gameObject));
        }

        [Fact]
        public void TheCrewmanBeamsFromHisShipsTeleporterScreenToTheHubStationAndBackFromTheStationsScreen()
        {
            StartCrew();
            var ship = Ship;
            // His ship's teleporter screen lists the station; he clicks its target and stands on the station's floor.
            var aboard = ScreenTests.Screen<PLTeleportationScreen>();
            // The screen found must belong to his ship, or the click below would beam him from
            // somewhere else.
            Assert.Same(ship.MyScreenBase, aboard.MyScreenHubBase);
            ScreenTests.Click(aboard, SelectButton(aboard, "Colonial Hub Station Teleporter"));
            Until(() => Me.MyCurrentTLI == Station, "the crewman at the station");
            Assert.True(Me.OnPlanet);
            Assert.Null(MyPawn.CurrentShip);
            StandsOn(Station.AllTTIs[0]);
            Assert.Same(Station.AllTTIs[0].MyInterior, Me.CurrentInterior);

            // He walks to the station's teleporter screen, which lists his ship, and clicks it: he stands aboard on the deck
            // and walks to his startup screen.
            Beam(ship.MyTLI);
            Assert.Same(ship, MyPawn.CurrentShip);
            Assert.False(Me.OnPlanet);
            StandsOn(ship.MyTLI.AllTTIs[0]);
            InPersonTests.WalkUpTo(ScreenTests.Screen<PLStartupScreen>().transform, 1.5f);
        }

        [Fact]
        public void TheCrewmanBeamsDownToAPlanetsSurfaceFromHisShipsTeleporterScreen()
        {
            // A W.D. crew of the Destroyer, which starts on the W.D. start's planet (LevelTests).
            BootReturning();
            InputState.AddDevice(new Keyboard());
            LevelTests.StartCrewOf(4);
            var surface = Assert.IsType<PLGamePlanet>(PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            Beam(surface);
            Assert.True(Me.OnPlanet);
            StandsOn(surface.AllTTIs[0]);
        }

        [Fact]
        public void WithAClassTeleportProcessorTheCrewmanBeamsToTheCrewmanOfItsClassAndToNoOtherClass()
        {
            StartCrew();
            var ship = Ship;
            // The captain adds a pilot bot from the crew list, which stays aboard.
            Press(KeyCode.Tab);
            // Only buttons whose label is active count, so hidden buttons carrying the same text
            // are skipped.
            PLTabMenu.Instance.PlayerInfoDisplays.SelectMany(r => r.Buttons).First(b => b.m_Label.gameObject.activeSelf && b.m_Label.text == "Add PiBot")
                .GetComponent<PLUnityUIHoverButton>().OnPointerClick(null);
            Frames(5);
            // Exactly one bot must exist; null slots in the player list are skipped.
            var pilot = Assert.Single(PLServer.Instance.AllPlayers, p => p != null && p.IsBot);
            Until(() => pilot.GetPawn() != null, "the pilot's pawn");
            // The pilot's teleport processor arrives in the ship's cargo (as a component bought into cargo arrives) and the
            // captain equips it on the tab menu's ship page.
            var cpu = new PLCPU(ECPUClass.E_CLASS_TELEPORT_PIL);
            ship.MyStats.AddShipComponent(cpu, -1, ESlotType.E_COMP_CARGO);
            PLTabMenu.Instance.SelectTab(1);
            Frames(3);
            PLTabMenu.Instance.allSCDs.Single(d => d.Component == cpu).Button.Select();
            Frames(2);
            PLTabMenu.Instance.SHIP_EquipButton.OnPointerClick(null);
            Frames(3);
            // Equipping shows as the processor leaving its cargo slot.
            Assert.False(cpu.InCargoSlot());
            // Tab again closes the menu opened above, before he walks.
            Press(KeyCode.Tab);

            // At the station, its teleporter screen offers the classes' targets: the scientist's (no processor, no crewman)
            // moves nobody; the pilot's beams him aboard beside the pilot.
            Beam(Station);
            var screen = ScreenHere;
            InPersonTests.WalkUpTo(screen.transform, 2f);
            ScreenTests.Click(screen, ClassTarget(screen, 2));
            // Moving nobody gives nothing to wait for, so a fixed thirty frames pass before he is
            // checked as still at the station.
            Frames(30);
            Assert.Same(Station, Me.MyCurrentTLI);
            ScreenTests.Click(screen, ClassTarget(screen, 1));
            Until(() => Me.MyCurrentTLI == ship.MyTLI, "the captain aboard");
            Frames(30);
            Assert.Same(ship, MyPawn.CurrentShip);
            // Aboard means within 5 m of the pilot's pawn.
            Assert.InRange(Vector3.Distance(MyPawn.transform.position, pilot.GetPawn().transform.position), 0f, 5f);
            // Three seconds on, and after a step forward, he stands on the deck (his feet a pawn's height under him) and lives.
            Frames(150);
            var landed = MyPawn.transform.position;
            InputState.Press(KeyCode.W);
            Frames(25);
            InputState.Release(KeyCode.W);
            Frames(10);
            // Only horizontal travel counts (0.3–5 m), so a fall cannot pass as the step.
            Assert.InRange(Vector3.ProjectOnPlane(MyPawn.transform.position - landed, Vector3.up).magnitude, 0.3f, 5f);
            Assert.True(MyPawn.MyCharacterController.isGrounded);
            // A wider band than on arrival (up to 2 m), since he is measured after walking.
            Assert.InRange(Below(MyPawn.transform.position), 0.95f, 2f);
            Assert.False(MyPawn.IsDead);
        }
    }
}
