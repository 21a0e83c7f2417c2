using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;
using static Tests.OfflineGameTests;
using static Tests.TravelTests;

namespace Tests
{
    public class LevelTests
    {
        static PLShipInfo Ship => PLEncounterManager.Instance.PlayerShip;
        // The random seed of a galaxy with a short course from the W.D. start through the kinds of sector below.
        const int CourseSeed = 1;

        // A veteran's progress.data, as the game's PLGameProgressManager wrote it after an earlier play: an ending reached,
        // 23 levels earned aligned with the Colonial Union and 21 with the W.D. Corp. It unlocks the Outrider (CU), the
        // Annihilator (W.D.), the civilian ship and the two Old Wars ships (any ending) in the new-crew menu.
        internal static void VeteranProgress(string data) =>
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "progress.data"), Path.Combine(data, "progress.data"));

        // A new crew of the ship of the new-crew menu's button, with the player as its captain.
        internal static void StartCrewOf(int shipButton)
        {
            var menu = OpenNewCrewMenu();
            menu.ChooseShip(shipButton);
            menu.ShipNameField.text = "Endeavour";
            menu.ClickEngage();
            ChooseClass(0);
            CaptainReady();
        }

        // The Intrepid (button 0) starts at the colonial hub (OfflineGameTests), the Roland (3) and Fluffy Two (13) too
        // (ShipTypesTests); the abyss ship (14) in the abyss (SpecialLevelTests).
        [Theory]
        [InlineData(1, typeof(PLCruiserInfo), ESectorVisualIndication.WD_START, 10)]
        [InlineData(2, typeof(PLStarGazerInfo), ESectorVisualIndication.AOG_HUB, 67)]
        [InlineData(4, typeof(PLWDDestroyerInfo), ESectorVisualIndication.WD_START, 10)]
        [InlineData(5, typeof(PLCarrierInfo), ESectorVisualIndication.AOG_HUB, 67)]
        [InlineData(6, typeof(PLOutriderInfo), ESectorVisualIndication.COLONIAL_HUB, 3)]
        [InlineData(7, typeof(PLFluffyShipInfo), ESectorVisualIndication.FLUFFY_FACTORY_01, 99)]
        [InlineData(8, typeof(PLWDAnnihilatorInfo), ESectorVisualIndication.WD_START, 10)]
        [InlineData(9, typeof(PLCivilianStartingShipInfo), ESectorVisualIndication.COLONIAL_HUB, 3)]
        [InlineData(10, typeof(PLOldWarsShip_Human), ESectorVisualIndication.COLONIAL_HUB, 3)]
        [InlineData(11, typeof(PLOldWarsShip_Sylvassi), ESectorVisualIndication.AOG_HUB, 67)]
        [InlineData(12, typeof(PLPolytechShipInfo), ESectorVisualIndication.PT_HUB, 132)]
        public void AStartingShipTheMenuUnlocksStartsItsCrewInItsStartLevel(int shipButton, Type shipClass, ESectorVisualIndication start, int level)
        {
            BootReturning(VeteranProgress);
            StartCrewOf(shipButton);
            // These frames let the start level load and the pawn board the ship.
            Frames(50);

            Assert.IsType(shipClass, Ship);
            Assert.Equal(start, CurrentSector.VisualIndication);
            Assert.Equal(level, SceneManager.GetActiveScene().buildIndex);
            Assert.Same(Ship, PLNetworkManager.Instance.MyLocalPawn.CurrentShip);
        }

        // Sectors by kind: a nebula, a mine field, a planet's level (the W.D. start's too) and an infected sector (any sector
        // the infection holds).
        static readonly Func<PLSectorInfo, bool>[] Kinds =
        {
            s => s.VisualIndication == ESectorVisualIndication.NEBULA && s.MySPI.Faction != 4,
            s => s.VisualIndication == ESectorVisualIndication.MINE_FIELD && s.MySPI.Faction != 4,
            s => (s.VisualIndication.ToString().Contains("PLANET") || s.VisualIndication == ESectorVisualIndication.WD_START) && s.MySPI.Faction != 4,
            s => s.MySPI.Faction == 4,
        };

        // The shortest course from the current sector through a sector of each kind, each sector a neighbour in the ship's
        // warp range of the one before (as the starmap shows them once it has found every sector's neighbours;
        // PLSectorInfo.IsThisSectorWithinPlayerWarpRange measures from the current sector only).
        static List<PLSectorInfo> Course()
        {
            float range = Ship.MyStats.WarpRange;
            // Each bit of the mask marks one kind of sector passed; with four kinds it is 15
            // (binary 1111) once all are passed.
            int all = (1 << Kinds.Length) - 1;
            // The search runs over states of (sector, kinds passed so far), so a sector may be
            // passed again with a different set of kinds. Each state maps to the state it was
            // reached from, and the start maps to (null, 0).
            var from = new Dictionary<(PLSectorInfo, int), (PLSectorInfo, int)> { { (CurrentSector, 0), (null, 0) } };
            var queue = new Queue<(PLSectorInfo sector, int kinds)>();
            queue.Enqueue((CurrentSector, 0));
            while (queue.Count > 0)
            {
                var at = queue.Dequeue();
                // The queue is breadth-first, so the first state holding every kind ends a course
                // of the fewest warps.
                if (at.kinds == all)
                {
                    var course = new List<PLSectorInfo>();
                    // The course is walked back to the start state. The current sector itself is
                    // not a leg, since the ship is already there.
                    for (var leg = at; leg.Item1 != CurrentSector || leg.Item2 != 0; leg = from[leg]) course.Insert(0, leg.Item1);
                    return course;
                }
                foreach (var next in at.sector.Neighbors)
                {
                    var d = next.Position - at.sector.Position;
                    // Distance is measured in the plane of x and y, with z ignored. Squares are
                    // compared, and a sector exactly at the range is out of reach.
                    d.z = 0f;
                    if (d.sqrMagnitude >= range * range || next.MissionSpecificID != -1) continue;
                    // The new state adds the bit of every kind the sector matches. For example, a
                    // mine field reached with 0001 gives 0011.
                    var reached = (next, at.kinds | Enumerable.Range(0, Kinds.Length).Where(k => Kinds[k](next)).Sum(k => 1 << k));
                    // A state reached once is never queued again, which bounds the search and
                    // keeps the first, shortest way to it.
                    if (from.ContainsKey(reached)) continue;
                    from[reached] = at;
                    queue.Enqueue(reached);
                }
            }
            // No course exists from here in this galaxy, and the caller's assertion then fails.
            return null;
        }

        // The pilot points the ship at the sector, the charged drive is engaged, the sector's level loads in warp and, after
        // eight seconds of the server's clock, the jump button skips the rest of the warp.
        internal static void WarpTo(PLSectorInfo sector)
        {
            PointShipAt(sector);
            Assert.Equal(sector.ID, Ship.WarpTargetID);
            Ship.WarpChargeStage = EWarpChargeStage.E_WCS_READY;   // charged as the jump button charges it
            int jumps = PLNetworkManager.Instance.NumJumps;
            ClickJump();
            Assert.True(Ship.InWarp);
            // The jump count rises once the target sector's level has loaded.
            Until(() => PLNetworkManager.Instance.NumJumps == jumps + 1, "the level of sector " + sector.ID);
            // This is a little over the eight seconds, so the second click falls after them.
            Thread.Sleep(8100);
            ClickJump();
            Until(() => !Ship.InWarp, "the end of the warp to sector " + sector.ID);
            Assert.Same(sector, CurrentSector);
        }

        [Fact]
        public void AShipWarpsIntoANebulaAMineFieldAPlanetAndAnInfectedSectorAndArrivesInEach()
        {
            // A W.D. crew of the Destroyer, in a galaxy (of one random seed) with such a course from the W.D. start.
            BootReturning();
            // The seed is set before the crew starts, so the galaxy is generated from it.
            Settings.SeedRandom(CourseSeed);
            StartCrewOf(4);
            ScreenTests.PowerUp();
            // Course reads each sector's neighbours, which are only complete once the galaxy's
            // pathing has finished.
            Until(() => CurrentSector.Neighbors.Count > 0 && !PLServer.Instance.GalaxyPathing_InProgress, "the sectors' neighbours");
            var course = Course();
            Assert.NotNull(course);

            foreach (var sector in course)
            {
                WarpTo(sector);
                // The sector's encounter's level is loaded (the level of an encounter of encounters.xml is its own).
                var encounter = PLEncounterManager.Instance.GetCPEI();
                // An encounter defined in encounters.xml gives the level; otherwise the
                // encounter's own level ID is used.
                Assert.Equal(encounter.MyEncounter?.LevelID ?? (int)encounter.LevelID, SceneManager.GetActiveScene().buildIndex);
                if (Kinds[0](sector)) Assert.IsType<PLNebulaEncounter>(encounter);
                // The mine field's level has mines laid at its mine points (two seconds after it is set up).
                if (Kinds[1](sector)) Until(() => UnityEngine.Object.FindObjectsOfType<PLProximityMine>().Any(), "the mine field's mines");
                // A planet's level: its surface a teleporter location the crew can beam down to.
                if (Kinds[2](sector)) Assert.Equal(9001, Assert.IsType<PLGamePlanet>(PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>().SubHubID);
                if (Kinds[3](sector)) Assert.IsType<PLInfectedEncounter>(encounter);
            }
        }
    }
}
