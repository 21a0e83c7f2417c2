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

        // A veteran's progress.data, as the game's PLGameProgressManager wrote it after an earlier play: an ending reached,
        // 23 levels earned aligned with the Colonial Union and 21 with the W.D. Corp. It unlocks the Outrider (CU), the
        // Annihilator (W.D.), the civilian ship and the two Old Wars ships (any ending) in the new-crew menu.
        static void VeteranProgress(string data) =>
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "progress.data"), Path.Combine(data, "progress.data"));

        // A new crew of the ship of the new-crew menu's button, with the player as its captain.
        static void StartCrewOf(int shipButton)
        {
            var menu = OpenNewCrewMenu();
            menu.ChooseShip(shipButton);
            menu.ShipNameField.text = "Endeavour";
            menu.ClickEngage();
            ChooseClass(0);
            CaptainReady();
        }

        // The Intrepid (button 0) starts at the colonial hub (OfflineGameTests); the abyss ship (14) in the abyss.
        [Theory]
        [InlineData(1, typeof(PLCruiserInfo), ESectorVisualIndication.WD_START, 10)]
        [InlineData(2, typeof(PLStarGazerInfo), ESectorVisualIndication.AOG_HUB, 67)]
        [InlineData(3, typeof(PLRolandInfo), ESectorVisualIndication.COLONIAL_HUB, 3)]
        [InlineData(4, typeof(PLWDDestroyerInfo), ESectorVisualIndication.WD_START, 10)]
        [InlineData(5, typeof(PLCarrierInfo), ESectorVisualIndication.AOG_HUB, 67)]
        [InlineData(6, typeof(PLOutriderInfo), ESectorVisualIndication.COLONIAL_HUB, 3)]
        [InlineData(7, typeof(PLFluffyShipInfo), ESectorVisualIndication.FLUFFY_FACTORY_01, 99)]
        [InlineData(8, typeof(PLWDAnnihilatorInfo), ESectorVisualIndication.WD_START, 10)]
        [InlineData(9, typeof(PLCivilianStartingShipInfo), ESectorVisualIndication.COLONIAL_HUB, 3)]
        [InlineData(10, typeof(PLOldWarsShip_Human), ESectorVisualIndication.COLONIAL_HUB, 3)]
        [InlineData(11, typeof(PLOldWarsShip_Sylvassi), ESectorVisualIndication.AOG_HUB, 67)]
        [InlineData(12, typeof(PLPolytechShipInfo), ESectorVisualIndication.PT_HUB, 132)]
        [InlineData(13, typeof(PLFluffyShipInfo2), ESectorVisualIndication.COLONIAL_HUB, 3)]
        public void AStartingShipTheMenuUnlocksStartsItsCrewInItsStartLevel(int shipButton, Type shipClass, ESectorVisualIndication start, int level)
        {
            BootReturning(VeteranProgress);
            StartCrewOf(shipButton);
            Frames(50);

            Assert.IsType(shipClass, Ship);
            Assert.Equal(start, CurrentSector.VisualIndication);
            Assert.Equal(level, SceneManager.GetActiveScene().buildIndex);
            Assert.Same(Ship, PLNetworkManager.Instance.MyLocalPawn.CurrentShip);
        }

        // Sectors by kind: a nebula, a mine field, a planet's level and an infected sector (any sector the infection holds).
        static bool Nebula(PLSectorInfo s) => s.VisualIndication == ESectorVisualIndication.NEBULA && s.MySPI.Faction != 4;
        static bool MineField(PLSectorInfo s) => s.VisualIndication == ESectorVisualIndication.MINE_FIELD && s.MySPI.Faction != 4;
        static bool Planet(PLSectorInfo s) => s.VisualIndication.ToString().Contains("PLANET") && s.MySPI.Faction != 4;
        static bool Infected(PLSectorInfo s) => s.MySPI.Faction == 4;

        // A course through sectors of the kinds in turn, each a neighbour in the ship's warp range of the one before (as the
        // starmap shows them once it has found every sector's neighbours; PLSectorInfo.IsThisSectorWithinPlayerWarpRange
        // measures from the current sector only).
        static List<PLSectorInfo> Course(PLSectorInfo from, params Func<PLSectorInfo, bool>[] kinds)
        {
            if (kinds.Length == 0) return new List<PLSectorInfo>();
            float range = Ship.MyStats.WarpRange;
            foreach (var next in from.Neighbors.Where(kinds[0]))
            {
                var d = next.Position - from.Position;
                d.z = 0f;
                if (next == from || d.sqrMagnitude >= range * range) continue;
                var rest = Course(next, kinds.Skip(1).ToArray());
                if (rest == null) continue;
                rest.Insert(0, next);
                return rest;
            }
            return null;
        }

        // The pilot points the ship at the sector, the charged drive is engaged, the sector's level loads in warp and, after
        // eight seconds of the server's clock, the jump button skips the rest of the warp.
        static void WarpTo(PLSectorInfo sector)
        {
            PointShipAt(sector);
            Assert.Equal(sector.ID, Ship.WarpTargetID);
            Ship.WarpChargeStage = EWarpChargeStage.E_WCS_READY;   // charged as the jump button charges it
            int jumps = PLNetworkManager.Instance.NumJumps;
            ClickJump();
            Assert.True(Ship.InWarp);
            Until(() => PLNetworkManager.Instance.NumJumps == jumps + 1, "the level of sector " + sector.ID);
            Thread.Sleep(8100);
            ClickJump();
            Until(() => !Ship.InWarp, "the end of the warp to sector " + sector.ID);
            Assert.Same(sector, CurrentSector);
        }

        [Fact]
        public void AShipWarpsIntoANebulaAMineFieldAPlanetAndAnInfectedSectorAndArrivesInEach()
        {
            // A W.D. crew of the Destroyer, whose galaxy (of one random seed) has such a course from the W.D. start.
            BootReturning();
            Settings.SeedRandom(17);
            StartCrewOf(4);
            Ship.StartupStepIndex = 5;
            Until(() => CurrentSector.Neighbors.Count > 0 && !PLServer.Instance.GalaxyPathing_InProgress, "the sectors' neighbours");
            var course = Course(CurrentSector, Nebula, MineField, Planet, Infected);
            Assert.NotNull(course);

            WarpTo(course[0]);
            Assert.Equal(32, SceneManager.GetActiveScene().buildIndex);
            Assert.IsType<PLNebulaEncounter>(PLEncounterManager.Instance.GetCPEI());

            // The mine field's level lays a mine at each of its mine points.
            WarpTo(course[1]);
            Assert.Equal(35, SceneManager.GetActiveScene().buildIndex);
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<PLProximityMine>());

            // The planet's level: its surface a teleporter location the crew can beam down to.
            WarpTo(course[2]);
            var planet = Assert.IsAssignableFrom<PLPersistantPlanetEncounterInstance>(PLEncounterManager.Instance.GetCPEI());
            Assert.Equal((int)planet.LevelID, SceneManager.GetActiveScene().buildIndex);
            var game = Assert.IsType<PLGamePlanet>(PLNetworkManager.Instance.CurrentGame);
            Assert.Equal(9001, game.GetComponent<PLTeleportationLocationInstance>().SubHubID);

            WarpTo(course[3]);
            Assert.Equal(22, SceneManager.GetActiveScene().buildIndex);
            Assert.IsType<PLInfectedEncounter>(PLEncounterManager.Instance.GetCPEI());
        }
    }
}
