using System.Linq;
using System.Threading;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;
using static Tests.OfflineGameTests;

namespace Tests
{
    public class ShipTypesTests
    {
        // A new crew of the ship the new-crew menu offers at index, started with the player as its captain.
        static PLShipInfo StartNewCrewOf(int index)
        {
            // Every call boots again, so each crew starts on its own.
            BootReturning();
            var menu = OpenNewCrewMenu();
            // The index is a position in the new-crew menu's ship list. The test below relies on 3
            // being the Roland and 13 Fluffy Two.
            menu.ChooseShip(index);
            menu.ShipNameField.text = "Tester's Ship";
            menu.ClickEngage();
            ChooseClass(0);
            CaptainReady();
            return (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
        }

        static PLShipInfo Ship => (PLShipInfo)PLEncounterManager.Instance.PlayerShip;

        // Whether a sector is within the ship's warp range of another (PLSectorInfo.IsThisSectorWithinPlayerWarpRange's rule).
        static bool InRange(PLSectorInfo from, PLSectorInfo to)
        {
            var d = to.Position - from.Position;
            // Only x and y count, so height differences between sectors never put a sector out of
            // range.
            d.z = 0f;
            // Squared lengths are compared, and the test is strict: with a range of 10, a sector
            // at (6, 8) is at distance 10 and is out of range.
            return d.sqrMagnitude < Ship.MyStats.WarpRange * Ship.MyStats.WarpRange;
        }
        // The ship types the sector's ships are of (as the galaxy's generation put them there).
        static EShipType[] ShipTypesIn(PLSectorInfo sector) => PLServer.Instance.AllPSIs.Where(p => p.MyCurrentSector == sector).Select(p => p.Type).ToArray();

        // The crew warps to a sector in range: the pilot points the ship at it, the charged drive is engaged with the jump
        // button, after eight seconds of the server's clock the jump button ends the warp. Returns the ships met there.
        static PLShipInfoBase[] WarpTo(PLSectorInfo sector)
        {
            TravelTests.PointShipAt(sector);
            Assert.Equal(sector.ID, Ship.WarpTargetID);
            Ship.WarpChargeStage = EWarpChargeStage.E_WCS_READY;   // charged as the jump button charges it
            int jumps = PLNetworkManager.Instance.NumJumps;
            TravelTests.ClickJump();
            Until(() => PLNetworkManager.Instance.NumJumps == jumps + 1, "the target sector's level");
            // Real time, as the server's clock needs; Frames would not pass it.
            Thread.Sleep(8100);
            TravelTests.ClickJump();
            Until(() => !Ship.InWarp, "the end of the warp");
            Assert.Same(sector, CurrentSector);
            // The sector's ship list is taken once, and then each ship in it is awaited until it
            // is spawned.
            var psis = PLServer.Instance.AllPSIs.Where(p => p.MyCurrentSector == sector).ToList();
            Until(() => psis.All(p => p.ShipInstance != null), "the sector's ships");
            return psis.Select(p => p.ShipInstance).ToArray();
        }

        [Fact]
        public void TheSectorsPatrolsAreMetWithTheirDronesAndShips()
        {
            // A galaxy where a neighbour of the colonial hub holds a W.D. patrol with a drone 2, and a sector in range of it a
            // patrol with a drone 3 and a Fluffy Biscuit ship: new crews start in the galaxies of seeds in turn until one has
            // them (which galaxy a seed gives depends on the random draws of all that ran before in the process).
            PLSectorInfo first = null, second = null;
            for (int seed = 1; second == null; seed++)
            {
                // Stops the search instead of looping forever if no seed up to 400 gives the
                // layout.
                Assert.True(seed <= 400, "no galaxy of seeds 1-400 with the patrols");
                BootReturning();
                // The seed is set after the boot and before the crew starts, so the crew's galaxy
                // is generated from it.
                UnityEngine.StandIn.Settings.SeedRandom(seed);
                StartNewCrew("Endeavour");
                // The first sector must both border the hub and be in the game's own warp range.
                first = CurrentSector.Neighbors.FirstOrDefault(n => n.IsThisSectorWithinPlayerWarpRange() && ShipTypesIn(n).Contains(EShipType.E_WDDRONE2));
                second = first == null ? null : PLGlobal.Instance.Galaxy.AllSectorInfos.Values.FirstOrDefault(s => s != first && InRange(first, s)
                    && ShipTypesIn(s).Contains(EShipType.E_WDDRONE3) && ShipTypesIn(s).Contains(EShipType.E_FLUFFY_RIVAL_GENERIC));
            }
            ScreenTests.PowerUp();
            var met = WarpTo(first);
            Assert.IsType<PLWDDroneInfo02>(met.Single(s => s.ShipTypeID == EShipType.E_WDDRONE2));
            // Checks that the game's range rule agrees with InRange now that the ship starts from
            // the first sector.
            Assert.True(second.IsThisSectorWithinPlayerWarpRange());
            met = WarpTo(second);
            var drone3 = Assert.IsType<PLWDDroneInfo03>(met.Single(s => s.ShipTypeID == EShipType.E_WDDRONE3));
            var fluffy = Assert.IsType<PLFluffyShipInfo>(met.Single(s => s.ShipTypeID == EShipType.E_FLUFFY_RIVAL_GENERIC));
            // A hundred frames let the spawned ships take their controls.
            Frames(100);
            // Nobody aboard, the drones fly themselves (their flight AI has the controls); the Fluffy ship has its crew.
            Assert.True(drone3.AIControlled && drone3.FlightAIEnabled);
            Assert.False(fluffy.AIControlled);
        }

        [Fact]
        public void TheStartingShipsThatStartAtTheColonialHubFlyTheirFirstSeconds()
        {
            // The Roland.
            var roland = Assert.IsType<PLRolandInfo>(StartNewCrewOf(3));
            // Two hundred frames of flight, which must pass without an exception.
            Frames(200);
            Assert.Equal(EShipType.E_ROLAND, roland.ShipTypeID);
            // Fluffy Two: it carries a biscuit bomb, shown at its attach point.
            var fluffy = Assert.IsType<PLFluffyShipInfo2>(StartNewCrewOf(13));
            Frames(200);
            Assert.True(fluffy.MyVisibleBomb != null);
            Assert.Equal(fluffy.ShipID, fluffy.MyVisibleBomb.OwnerShipID);
        }
    }
}
