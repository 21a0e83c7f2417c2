using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;
using static Tests.OfflineGameTests;

namespace Tests
{
    public class TravelTests
    {
        static PLShipInfo Ship => (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
        static PLWarpDriveScreen WarpScreen => Ship.MyScreenBase.AllScreens.OfType<PLWarpDriveScreen>().First();

        // A new crew (in the galaxy of one random seed) whose ship has gone through its startup (its reactor powers the
        // systems).
        internal static void StartCrewAboardARunningShip()
        {
            BootReturning();
            // The fixed seed gives the same galaxy every run, so the First() lookups on neighbours
            // find a match; First() throws if none does.
            Settings.SeedRandom(1);
            StartNewCrew("Endeavour");
            ScreenTests.PowerUp();
        }

        // The pilot turns the ship's nose to the sector (what the ship's controls do in flight) and holds it there.
        internal static void PointShipAt(PLSectorInfo sector)
        {
            Ship.Exterior.transform.rotation = Quaternion.LookRotation(PLGlobal.GetRelPos_PlayerToSector(sector, CurrentSector));
            Frames(20);
        }

        // A click on the warp drive screen's jump button (the crewman points at it); the server sends its queued calls
        // five times a second.
        internal static void ClickJump()
        {
            ScreenTests.Click(WarpScreen, "Jump");
            Frames(12);
        }

        // A neighbouring sector the ship can reach with no ships in it: a ship graveyard (a sector in open space).
        internal static PLSectorInfo QuietNeighbourInRange() => CurrentSector.Neighbors.First(n => n.IsThisSectorWithinPlayerWarpRange()
            && n.VisualIndication == ESectorVisualIndication.GRAVEYARD && !PLServer.Instance.AllPSIs.Any(p => p.MyCurrentSector == n));

        // A right click (the mouse's second button pressed and released).
        static void RightClick()
        {
            InputState.PressMouse(1);
            Frames(1);
            InputState.ReleaseMouse(1);
            Frames(1);
        }

        [Fact]
        public void TheStarmapKeyOpensTheStarmapWhereTheCaptainsRightClickPlotsACourse()
        {
            StartCrewAboardARunningShip();
            var goal = QuietNeighbourInRange();

            Press(Keyboard.current[Key.M]);   // View Starmap
            Assert.True(PLStarmap.Instance.IsActive);
            PLStarmap.Instance.OpenStarmapToSector(goal);   // its cursor on the sector
            Frames(2);
            RightClick();
            Assert.Equal(new[] { goal.ID }, PLServer.Instance.m_ShipCourseGoals);
            // A right click on a sector of the course takes it off again.
            RightClick();
            Assert.Empty(PLServer.Instance.m_ShipCourseGoals);
        }

        [Fact]
        public void PointingTheShipAtASectorInWarpRangeMakesItTheWarpTarget()
        {
            StartCrewAboardARunningShip();
            var goal = QuietNeighbourInRange();
            // -1 stands for no warp target, as the ship has before the pilot points it anywhere.
            Assert.Equal(-1, Ship.WarpTargetID);

            PointShipAt(goal);
            Assert.Equal(goal.ID, Ship.WarpTargetID);
        }

        [Fact]
        public void TheJumpButtonChargesTheWarpDriveAndPausesTheCharge()
        {
            StartCrewAboardARunningShip();
            Assert.Equal(EWarpChargeStage.E_WCS_COLD_START, Ship.WarpChargeStage);

            ClickJump();
            Assert.Equal(EWarpChargeStage.E_WCS_PREPPING, Ship.WarpChargeStage);
            Frames(100);
            // This first reading only shows that the charge began; it is read again once the pause
            // holds.
            float calculated = Ship.WarpChargeState_Levels[0];
            Assert.True(calculated > 0f && Ship.WarpChargeState_Levels[1] > 0f);
            // A second click pauses the jump prep: the jump calculation holds.
            ClickJump();
            Assert.Equal(EWarpChargeStage.E_WCS_PAUSED, Ship.WarpChargeStage);
            calculated = Ship.WarpChargeState_Levels[0];
            Frames(100);
            // Compared to two decimal places, so drift under that rounding still counts as held.
            Assert.Equal(calculated, Ship.WarpChargeState_Levels[0], 2);
            // Resumed, the drive charges until it is ready.
            ClickJump();
            Until(() => Ship.WarpChargeStage == EWarpChargeStage.E_WCS_READY, "the charged warp drive");
            // Each level only has to pass 0.99, so a level that stops just short of 1 still
            // passes.
            Assert.All(Ship.WarpChargeState_Levels, level => Assert.True(level > 0.99f));
        }

        [Fact]
        public void EngagingTheChargedDriveWarpsTheShipToTheTargetSector()
        {
            StartCrewAboardARunningShip();
            var from = CurrentSector;
            var goal = QuietNeighbourInRange();
            PointShipAt(goal);
            // Setting the stage directly keeps this test apart from the charging one above.
            Ship.WarpChargeStage = EWarpChargeStage.E_WCS_READY;   // charged as the jump button charges it
            int fuel = Ship.NumberOfFuelCapsules, jumps = PLNetworkManager.Instance.NumJumps;

            ClickJump();
            Assert.True(Ship.InWarp);
            Assert.Equal(EWarpChargeStage.E_WCS_ACTIVE, Ship.WarpChargeStage);
            Assert.Equal(fuel - 1, Ship.NumberOfFuelCapsules);
            // The target sector's level loads while the ship is in warp.
            Until(() => PLNetworkManager.Instance.NumJumps == jumps + 1, "the target sector's level");
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
            // During the warp the current sector is still the start; it changes only on arrival.
            Assert.Same(from, CurrentSector);
            Assert.Same(Ship, PLNetworkManager.Instance.MyLocalPawn.CurrentShip);
            // After eight seconds (of the server's clock) the jump button skips the rest of the warp: the ship arrives.
            Thread.Sleep(8100);
            ClickJump();
            Until(() => !Ship.InWarp, "the end of the warp");
            Assert.Same(goal, CurrentSector);
            Assert.Equal(EWarpChargeStage.E_WCS_COLD_START, Ship.WarpChargeStage);
            Until(() => goal.Visited, "the new sector marked visited");
        }

        [Fact]
        public void TheDriveRefusesToJumpWithoutFuelOrWithoutATargetInRange()
        {
            StartCrewAboardARunningShip();
            var start = CurrentSector;
            Ship.WarpChargeStage = EWarpChargeStage.E_WCS_READY;
            // Pointed at a neighbour beyond the warp range, none in range within its nose's 5 degrees (where the ship takes a
            // sector in range as its target, PLShipInfo.Update), the ship has no target; the jump button does nothing.
            Vector3 Way(PLSectorInfo sector) => PLGlobal.GetRelPos_PlayerToSector(sector, CurrentSector);
            PointShipAt(CurrentSector.Neighbors.First(n => !n.IsThisSectorWithinPlayerWarpRange()
                && !CurrentSector.Neighbors.Any(o => o.IsThisSectorWithinPlayerWarpRange() && Vector3.Angle(Way(n), Way(o)) < 6f)));
            Assert.Equal(-1, Ship.WarpTargetID);
            ClickJump();
            Assert.False(Ship.InWarp);
            // With a target but no fuel, neither.
            PointShipAt(QuietNeighbourInRange());
            // Fuel goes only after a target is set, so the missing fuel is the one reason left for
            // the refusal.
            Ship.NumberOfFuelCapsules = 0;
            ClickJump();
            Assert.False(Ship.InWarp);
            // A refused jump keeps the charge: the stage stays READY.
            Assert.Equal(EWarpChargeStage.E_WCS_READY, Ship.WarpChargeStage);
            Assert.Same(start, CurrentSector);
        }

        [Fact]
        public void TheCaptainUnlocksTheBlindJumpWhichWarpsTheShipWithoutATargetAtACost()
        {
            StartCrewAboardARunningShip();
            var ann = NetworkTests.JoinCrewmate("Ann", 1);
            var button = WarpScreen.MyRootPanel.GetComponentsInChildren<UIWidget>(true).Single(w => w.name == "BlindJump");
            var label = button.GetComponentInChildren<UILabel>();
            // The button reads CLICK TO UNLOCK until the captain unlocks it.
            Assert.Equal("CLICK TO UNLOCK", label.text);
            ScreenTests.Click(WarpScreen, button);
            Frames(12);
            Assert.True(Ship.BlindJumpUnlocked);
            Assert.Equal("BLIND JUMP", label.text);

            Assert.Equal(-1, Ship.WarpTargetID);
            float hull = Ship.MyStats.HullCurrent;
            int fuel = Ship.NumberOfFuelCapsules;
            ScreenTests.Click(WarpScreen, button);
            Until(() => Ship.InWarp, "the blind jump");
            // With no target pointed at, the blind jump picks one itself.
            Assert.NotEqual(-1, Ship.WarpTargetID);
            Assert.True(Ship.MyStats.HullCurrent < hull);
            Assert.Equal(fuel - 1, Ship.NumberOfFuelCapsules);
            // One blind jump uses up the unlock.
            Assert.False(Ship.BlindJumpUnlocked);

            // Ann clicked BLIND JUMP too: her client hears of the warp a round trip late, so her screen still showed it
            // and her click (what her screen sends) reaches the captain's side with the ship in warp. It costs no hull.
            hull = Ship.MyStats.HullCurrent;
            // Ann's client sends the call straight to the master client, the same call her stale
            // screen sends. The ship is already in warp when it arrives.
            RemoteClients.Rpc(ann, PLServer.Instance.photonView.viewID, "AttemptBlindJump", PhotonTargets.MasterClient, Ship.ShipID, PLServer.GetPlayerForPhotonPlayer(ann).GetPlayerID());
            Frames(12);
            Assert.Equal(hull, Ship.MyStats.HullCurrent);
        }
    }
}
