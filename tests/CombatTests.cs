using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class CombatTests
    {
        // Combat training started from the main menu; the machine's keyboard.
        internal static Keyboard StartCombatTraining()
        {
            BootReturning();
            var keyboard = Keyboard.current;
            PLUIMainMenu.Instance.ClickCombatTraining();
            Until(() => PLNetworkManager.Instance.MyLocalPawn != null && !PLLoader.Instance.IsWaitingOnNetwork, "combat training's start");
            return keyboard;
        }

        // The crewman walks by the keys from his spawn to combat training's main turret station.
        static void WalkToMainTurret() => InPersonTests.WalkUpTo(PLAcademy.Instance.Ship.WeaponsSystem.MainTurretStationTransform, 1f);

        // Aboard a crew's ship he comes to a turret station: placed there, not walked (the bridge's screens and switchboard
        // around the crew's spawn stand in the straight way, Player/Screens.cs).
        internal static void ComeToTurret(Transform station)
        {
            PLNetworkManager.Instance.MyLocalPawn.transform.position = station.position;
            Frames(2);
        }

        // He presses the activate key there (PLWeaponsSystem.Update claims the station's turret).
        internal static void PressActivate(Keyboard keyboard) => Press(keyboard[Key.E]);

        // Combat training's gunner: the crewman has taken the main turret and the training drone is out, its shields charged.
        static PLShipInfoBase TrainingDrone()
        {
            var keyboard = StartCombatTraining();
            WalkToMainTurret();
            PressActivate(keyboard);
            Until(() => PLAcademy.Instance.WeapTestDroneSpawn != null && PLAcademy.Instance.WeapTestDroneSpawn.ShieldIsActive, "the training drone, shields up");
            var drone = PLAcademy.Instance.WeapTestDroneSpawn;
            Until(() => drone.MyStats.ShieldsCurrent >= drone.MyStats.ShieldsMax, "the training drone's shields charged");
            return drone;
        }

        // A frame of the gunner's aim: he moves the mouse to turn the turret (the turret camera turns with it) toward the
        // target (a ship, a part of one); true if the turret pointed at it.
        internal static bool AimStep(PLTurret turret, PLShipInfoBase target) => AimStep(turret, target.Exterior.transform);
        static bool AimStep(PLTurret turret, Transform target)
        {
            var barrel = turret.TurretInstance.FiringLoc;
            var to = barrel.InverseTransformDirection((target.position - barrel.position).normalized);
            InputState.SetValue(Mouse.current.delta.x, Mathf.Clamp(to.x * 10f, -5f, 5f));
            InputState.SetValue(Mouse.current.delta.y, Mathf.Clamp(to.y * 10f, -5f, 5f));
            Frames(1);
            return to.z > 0.9999f;
        }

        // The gunner aims at the target until the turret holds on it; a ship flown out of the turret's reach (a drone hit
        // turns and flies off) he follows until it comes back into it.
        internal static void AimAt(PLTurret turret, PLShipInfoBase target) => AimAt(turret, target.Exterior.transform);
        static void AimAt(PLTurret turret, Transform target)
        {
            for (int i = 0, steady = 0; i < 6000 && steady < 10; i++) steady = AimStep(turret, target) ? steady + 1 : 0;
            Assert.True(AimStep(turret, target), "the turret aimed at " + target.name);
        }

        // A shot of the main turret at the target (a ship, a part of one), the gunner keeping his aim on it: once the turret
        // has charged (and cooled down from the last shot), he holds the fire button while the shot's charge bar fills and lets
        // go at its mark (the best-timed shot does the most damage); the beam fires when the shot has charged (on the server
        // clock, which is the machine's: real time). From his press on, each frame takes its time on that clock too, as an
        // engine's frames do: the beam fires as long after the press in the game as on the clock, the target where it has got
        // to by then (frames run as fast as the machine goes would bring it seconds further).
        internal static void FireMainTurret(PLMegaTurret turret, PLShipInfoBase target) => FireMainTurret(turret, target.Exterior.transform);
        internal static void FireMainTurret(PLMegaTurret turret, Transform target)
        {
            AimAt(turret, target);
            for (int i = 0; i < 3000 && (turret.ChargeAmount < 1f || turret.IsOverheated); i++) AimStep(turret, target);
            Assert.True(turret.ChargeAmount >= 1f && !turret.IsOverheated, "the main turret charged and cooled down");
            InputState.PressMouse(0);
            float pressed = Time.time;
            var watch = System.Diagnostics.Stopwatch.StartNew();
            void Step()
            {
                AimStep(turret, target);
                WaitForTheClock(watch, pressed);
            }
            for (int i = 0; i < 100 && !turret.IsCharging; i++) Step();
            Assert.True(turret.IsCharging, "the main turret's shot charging");
            while (turret.IsCharging && turret.VisibleChargeLevel < 0.96f) Step();
            InputState.ReleaseMouse(0);
            while (turret.IsCharging && watch.Elapsed.TotalSeconds < 20) Step();
            Assert.False(turret.IsCharging, "the shot fired");
            InputState.SetValue(Mouse.current.delta.x, 0f);
            InputState.SetValue(Mouse.current.delta.y, 0f);
            Frames(2);
        }

        // An enemy's hit on the training ship, as an enemy turret reports it to everyone (PLTurret's ClientShipTakeDamage
        // RPC): no drone ever targets the training ship (PLShipInfoBase's automatic targeting passes over E_ACADEMY), so no
        // enemy's fire brings it.
        static void EnemyHit(PLShipInfoBase target, float damage, PLShipInfoBase attacker, int turretID = 0) =>
            PLServer.Instance.photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, target.ShipID, damage, false, (int)EDamageType.E_BEAM, 0.5f, -1, attacker.ShipID, turretID);

        // Runs frames until done holds, for at most 20 s of real time: the server clock of an offline game is the
        // machine's (PLServer.GetEstimatedServerMs), the game-over check waits for 4 s of it, a main turret shot charges for seconds of it.
        static void UntilRealTime(Func<bool> done, string what)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 20)
            {
                Frames(1);
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(done(), "waited in vain for " + what);
        }

        [Fact]
        public void TakingTheMainTurretInCombatTrainingSpawnsAnEnemyDrone()
        {
            var keyboard = StartCombatTraining();
            var ship = PLAcademy.Instance.Ship;
            var pawn = PLNetworkManager.Instance.MyLocalPawn;
            var spawn = pawn.transform.position;
            WalkToMainTurret();
            // He walked there on the floor, from his spawn.
            Assert.True(pawn.MyCharacterController.isGrounded);
            Assert.Equal(spawn.y, pawn.transform.position.y, 1);
            Assert.True((pawn.transform.position - spawn).magnitude > 15f);
            Assert.Equal("use <Main Turret>", ship.WeaponsSystem.TurretActivateStringToDraw);
            Assert.True(PLAcademy.Instance.WeapTestDroneSpawn == null);

            PressActivate(keyboard);
            Assert.Equal(PLNetworkManager.Instance.LocalPlayer.GetPlayerID(), ship.GetCurrentTurretControllerPlayerID(0));
            Assert.Equal("Turret", PLCameraSystem.Instance.GetModeString());
            Frames(2);
            // The gunner looks through the turret's camera at its HUD.
            var hud = ship.MyStats.GetMainTurret().TurretInstance.TurretHUD;
            Assert.True(hud.enabled);
            Assert.Same(ship.MyStats.GetMainTurret(), hud.MyTurret);
            Until(() => PLAcademy.Instance.WeapTestDroneSpawn != null, "the training drone");
            var drone = Assert.IsType<PLWDDroneInfo>(PLAcademy.Instance.WeapTestDroneSpawn);
            Assert.Equal(1, drone.TeamID);
            Assert.Same(drone, PLEncounterManager.Instance.GetShipFromID(drone.ShipID));
            Assert.True(drone.MyStats.HullCurrent > 0 && drone.MyStats.ShieldsCurrent > 0);
        }

        [Fact]
        public void ATurretHitWearsDownTheShieldsFirstThenTheHull()
        {
            var drone = TrainingDrone();
            var ship = PLAcademy.Instance.Ship;
            var turret = (PLMegaTurret)ship.MyStats.GetMainTurret();
            float hull = drone.MyStats.HullMax, shields = drone.MyStats.ShieldsCurrent;

            // The gunner aims at the drone and fires: the beam strikes its shield bubble, the shields take the shot whole,
            // and the drone now counts the training ship as hostile.
            FireMainTurret(turret, drone);
            Assert.True(drone.MyStats.ShieldsCurrent < shields);
            Assert.Equal(hull, drone.MyStats.HullCurrent);
            Assert.Contains(ship.ShipID, drone.HostileShips);
            // The next shot breaks through the rest of the shields into the hull (the shields, spent, recharge from nothing at once).
            FireMainTurret(turret, drone);
            Assert.True(drone.MyStats.ShieldsCurrent < 1f);
            Assert.True(drone.MyStats.HullCurrent < hull);
            Frames(5);
            Assert.True(drone != null);   // damaged, it flies on
        }

        [Fact]
        public void ADestroyedDroneCountsForTheWeaponsTestAndTheNextOneComesOut()
        {
            var drone = TrainingDrone();
            var turret = (PLMegaTurret)PLAcademy.Instance.Ship.MyStats.GetMainTurret();
            for (int shot = 0; shot < 5 && drone != null; shot++)
            {
                FireMainTurret(turret, drone);
            }
            Assert.True(drone == null);
            Assert.Equal(1, PLAcademy.Instance.DronesKilledCount);
            Assert.Equal(1, (int)PLNetworkManager.Instance.NumEnemiesDestroyed);
            Until(() => PLAcademy.Instance.WeapTestDroneSpawn != null, "the next drone");
            Assert.NotSame(drone, PLAcademy.Instance.WeapTestDroneSpawn);
        }

        // A galaxy (its seed) with a black hole among the colonial hub's neighbours in the Intrepid's warp range.
        const int BlackHoleSeed = 108;

        // A crew of the Intrepid in the galaxy of the seed the captain types in the new-crew menu's custom galaxy settings;
        // its ship powered up, it warps to the black hole beside the colonial hub. Returns the ship, just out of the warp.
        static PLShipInfoBase WarpToTheBlackHole()
        {
            BootReturning();
            var menu = OfflineGameTests.OpenNewCrewMenu();
            Click(menu.CustomGalaxyButton);
            PLUIEditGalaxySettingsMenu.Instance.CustomGalaxySettings_CustomSeed.text = BlackHoleSeed.ToString();
            Click(PLUIEditGalaxySettingsMenu.Instance.Visuals, "Apply");
            Click(menu.ShipSelectionButtons[0]);
            menu.ShipNameField.text = "Endeavour";
            Click(menu.Visuals, "Engage");
            OfflineGameTests.ChooseClass(0);
            OfflineGameTests.CaptainReady();
            ScreenTests.PowerUp();
            Until(() => OfflineGameTests.CurrentSector.Neighbors.Count > 0 && !PLServer.Instance.GalaxyPathing_InProgress, "the sectors' neighbours");
            var blackHole = OfflineGameTests.CurrentSector.Neighbors.First(n => n.IsThisSectorWithinPlayerWarpRange() && n.VisualIndication == ESectorVisualIndication.BLACKHOLE);
            LevelTests.WarpTo(blackHole);
            return PLEncounterManager.Instance.PlayerShip;
        }

        [Fact]
        public void AShipWarpedToABlackHoleArrivesWholeIsPulledInAndWornDownAndWarpsOut()
        {
            var ship = WarpToTheBlackHole();
            var blackHole = UnityEngine.Object.FindObjectOfType<PLBlackHole>();
            float Distance() => (blackHole.transform.position - ship.Exterior.transform.position).magnitude;
            // The ship comes out of the warp whole, some way off the black hole.
            Assert.Equal(ship.MyStats.HullMax, ship.MyStats.HullCurrent);
            float arrived = Distance();
            Assert.InRange(arrived, 1000f, 9000f);

            // The black hole pulls it in, and its hits wear down the shields.
            float shields = ship.MyStats.ShieldsCurrent;
            Frames(500);
            Assert.True(Distance() < arrived - 50f);
            Assert.True(ship.MyStats.ShieldsCurrent < shields * 0.75f);
            Assert.Equal(ship.MyStats.HullMax, ship.MyStats.HullCurrent);

            // Before they reach the hull (a hit on it throws the warp drive's charge back, PLShipStats.TakeDamage), the crew
            // warps out to a neighbouring sector.
            var next = OfflineGameTests.CurrentSector.Neighbors.First(n => n.IsThisSectorWithinPlayerWarpRange() && n.VisualIndication != ESectorVisualIndication.BLACKHOLE);
            LevelTests.WarpTo(next);
            Assert.True(ship != null && !ship.HasBeenDestroyed);
            Assert.True(UnityEngine.Object.FindObjectOfType<PLBlackHole>() == null);
        }

        [Fact]
        public void ThePlayersShipPulledIntoABlackHoleEndsTheRunWithTheCrewPerished()
        {
            var ship = WarpToTheBlackHole();

            // Left there, the ship is pulled in and worn down until it is destroyed (a minute and more: the wait runs slowly).
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<PLBlackHole>());
            SpecialLevelTests.Slowly(() => ship == null, "the ship destroyed by the black hole");
            Assert.True(PLEncounterManager.Instance.PlayerShip == null);
            Assert.True(PLNetworkManager.Instance.MyLocalPawn == null);
            UntilRealTime(() => Top is PLGameOverScreen, "the game over screen");
            Assert.True(PLServer.Instance.PlayerShipIsDestroyed);
            Until(() => Texts().Contains("Your Crew Has Perished!"), "the game over screen's title");
            Assert.Equal(new[] { "Retry", "Load", "Leave" }, Labels());

            Click("Leave");
            Until(Player.Program.MainMenuOpen, "the main menu");
            Assert.Null(PhotonNetwork.room);
        }

        [Fact]
        public void APawnHitByAWeaponDiesAndRespawnsAtItsShipsAtrium()
        {
            BootReturning();
            OfflineGameTests.StartNewCrew("Endeavour");
            var ship = PLEncounterManager.Instance.PlayerShip;
            var pawn = PLNetworkManager.Instance.MyLocalPawn;
            Frames(100);

            // A weapon's hit as it reaches the pawn (its TakeDamage RPC, as the pawn items send it).
            pawn.photonView.RPC("TakeDamage", PhotonTargets.All, 30f, true, -1);
            Assert.True(pawn.Health < pawn.MaxHealth);
            Assert.False(pawn.IsDead);
            pawn.photonView.RPC("TakeDamage", PhotonTargets.All, 300f, true, -1);
            Frames(2);
            Assert.True(pawn.IsDead);
            Assert.IsType<PLPlayerDiedMenu>(Top);
            Until(() => Texts().Any(t => t.StartsWith("Respawning in")), "the respawn countdown");

            // The atrium brings the crewman back aboard after its processing time (30 s).
            Frames(1000);
            Until(() => PLNetworkManager.Instance.MyLocalPawn != null, "the respawned pawn");
            var respawned = PLNetworkManager.Instance.MyLocalPawn;
            Assert.False(respawned.IsDead);
            Assert.Equal(respawned.MaxHealth, respawned.Health);
            Assert.Same(ship, respawned.CurrentShip);
            Assert.Equal(ship.MyAtrium.transform.position, respawned.transform.position);
            Frames(2);
            Assert.Null(Top);
        }

        [Fact]
        public void TheGunnerFiresTheChargedMainTurret()
        {
            TrainingDrone();
            var ship = PLAcademy.Instance.Ship;
            var turret = (PLMegaTurret)ship.MyStats.GetMainTurret();
            // The started-up ship powers the turret, which charges up.
            Assert.True(ship.StartupStepIndex >= 1);
            Until(() => turret.ChargeAmount >= 1f, "the main turret charged");
            Assert.Equal(0, turret.Heat);

            // Holding the fire button spends the charge on a shot the turret charges up (on the server clock) and fires.
            InputState.PressMouse(0);
            Until(() => turret.IsCharging, "the main turret's shot charging");
            Assert.True(turret.ChargeAmount < 1f);
            InputState.ReleaseMouse(0);
            UntilRealTime(() => !turret.IsCharging, "the shot");
            Assert.True(turret.Heat > 0);
        }

        // A crew aboard its running ship (TravelTests.StartCrewAboardARunningShip) with a drone in the sector, as an
        // encounter spawns one, ahead of the crew's ship and above it (some way off, where its main turret reaches: the
        // turret stands on the hull's back and looks no more than 10 degrees below the hull's plane, and the drone, once
        // hostile, flies about the ship on the side it came from), and the crewman manning the main turret.
        internal static (PLShipInfoBase ship, PLShipInfoBase drone, PLMegaTurret turret) GunnerFacingADrone(float away = 400f)
        {
            var (ship, drone) = DroneAhead(away);
            ComeToTurret(ship.WeaponsSystem.MainTurretStationTransform);
            PressActivate(Keyboard.current);
            var turret = (PLMegaTurret)ship.MyStats.GetMainTurret();
            Assert.True(turret.IsCurrentlyControlledByHuman());
            return (ship, drone, turret);
        }

        // The crew and the drone, nobody at a turret yet.
        internal static (PLShipInfo ship, PLShipInfoBase drone) DroneAhead(float away)
        {
            TravelTests.StartCrewAboardARunningShip();
            var ship = (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
            var ahead = ship.Exterior.transform.TransformPoint(new Vector3(-60f, 150f, away));
            return (ship, PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_WDDRONE1, null, ahead));
        }

        [Fact]
        public void TheGunnersPlasmaTurretShotFliesToTheDroneAndStrikesItsShields()
        {
            // The Intrepid's second regular turret fires plasma shots (PLBasicTurret: bodies flying at the turret's speed). The
            // crewman takes it at its station and aims it at a drone ahead.
            var (ship, drone) = DroneAhead(400f);
            var turret = Assert.IsType<PLBasicTurret>(ship.MyStats.GetRegularTurretAtIndex(1));
            ComeToTurret(ship.WeaponsSystem.RegularTurretStationTransforms[1]);
            Assert.Equal("use <Plasma Turret>", ship.WeaponsSystem.TurretActivateStringToDraw);
            PressActivate(Keyboard.current);
            Assert.True(turret.IsCurrentlyControlledByHuman());
            AimAt(turret, drone);
            float shields = drone.MyStats.ShieldsCurrent, hull = drone.MyStats.HullCurrent;

            // He holds the fire button: the charged turret fires a shot, which flies until it meets the drone's shield bubble
            // (PLProjectile.OnCollisionEnter), bursts there and costs the drone shields, its hull whole.
            InputState.PressMouse(0);
            PLProjectile shot = null;
            for (int i = 0; i < 300 && shot == null; i++) { AimStep(turret, drone); shot = UnityEngine.Object.FindObjectOfType<PLProjectile>(); }
            InputState.ReleaseMouse(0);
            Assert.True(shot != null, "the turret's shot");
            Assert.Equal(shields, drone.MyStats.ShieldsCurrent);
            Until(() => shot == null, "the shot's end");
            Assert.True(drone.MyStats.ShieldsCurrent < shields);
            Assert.Equal(hull, drone.MyStats.HullCurrent);
            Assert.Contains(ship.ShipID, drone.HostileShips);
        }

        [Fact]
        public void ADestroyedEnemyLeavesScrapThatTheShipCollectsIntoItsCargo()
        {
            var (ship, drone, turret) = GunnerFacingADrone();
            Assert.Empty(ship.MyStats.GetCargo());

            for (int shot = 0; shot < 5 && drone != null; shot++)
            {
                FireMainTurret(turret, drone);
            }
            Assert.True(drone == null);
            var scrap = UnityEngine.Object.FindObjectsOfType<PLSpaceScrap>();
            Assert.InRange(scrap.Length, 2, 5);
            Assert.DoesNotContain(scrap, s => s.Collected);

            // The pilot flies to it (the flight tests fly the ship; steering it there is left out): the scrap is
            // collected into the cargo hold.
            ship.Exterior.transform.position = scrap[0].transform.position;
            Frames(5);
            Assert.All(scrap, s => Assert.True(s.Collected));
            Assert.Equal(scrap.Length, ship.MyStats.GetCargo().Count);
        }

        [Fact]
        public void ShootingAShipOfAFactionCostsTheCrewReputationWithItOnce()
        {
            var (ship, drone, turret) = GunnerFacingADrone();
            int rep = PLServer.Instance.RepLevels[drone.FactionID];

            // The gunner's hit costs a point of reputation with the drone's faction and makes the drone hostile.
            FireMainTurret(turret, drone);
            Assert.True(drone.MyStats.ShieldsCurrent < drone.MyStats.ShieldsMax);
            Assert.Equal(rep - 1, (int)PLServer.Instance.RepLevels[drone.FactionID]);
            Assert.Contains(ship.ShipID, drone.HostileShips);
            // Hitting it again costs nothing more.
            FireMainTurret(turret, drone);
            Assert.Equal(rep - 1, (int)PLServer.Instance.RepLevels[drone.FactionID]);
        }

        [Fact]
        public void TheTrainingShipIsNeverDestroyedItsHullIsRestored()
        {
            var drone = TrainingDrone();
            var ship = PLAcademy.Instance.Ship;
            EnemyHit(ship, 100000, drone);
            Frames(2);
            Assert.True(ship != null);
            Assert.False(ship.HasBeenDestroyed);
            Assert.Equal(ship.MyStats.HullMax, ship.MyHull.Current);
            Assert.Same(ship, PLEncounterManager.Instance.PlayerShip);
        }
    

        [Fact]
        public void ARepairGunHeldOnADamagedSystemsTerminalRepairsIt()
        {
            BootReturning();
            OfflineGameTests.StartNewCrew("Endeavour");
            var me = PLNetworkManager.Instance.LocalPlayer;
            // The crewman takes his items from his class locker, the repair gun among them, and puts it in hand by its key.
            Until(() => me.AttemptedToMoveDefaultItemsFromLocker, "the crewman's items from his class locker");
            var gun = Assert.IsType<PLPawnItem_RepairGun>(me.MyInventory.AllItems.Single(i => i.PawnItemType == EPawnItemType.E_REPAIRGUN));
            Press(KeyCode.Alpha1 + gun.EquipID);
            Assert.Same(gun, me.MyInventory.ActiveItem);
            // The ship's engineering system is damaged; the crewman stands two paces before its terminal, facing it.
            var ship = PLEncounterManager.Instance.PlayerShip;
            var engineering = ship.EngineeringSystem;
            engineering.TakeDamage(8f);
            var damaged = (float)engineering.Health;
            Assert.True(damaged < engineering.MaxHealth);
            var pawn = PLNetworkManager.Instance.MyLocalPawn;
            pawn.transform.position = engineering.MyInstance.transform.position - pawn.HorizontalMouseLook.transform.forward * 2f;
            Frames(5);
            Assert.False(gun.IsRepairingSystem);
            Assert.Equal(damaged, (float)engineering.Health);

            // He holds the fire button: the gun targets the terminal and the system's health rises.
            InputState.Press(KeyCode.Mouse0);
            Frames(30);
            Assert.True(gun.IsRepairingSystem);
            Assert.Same(engineering.MyInstance, gun.TargetedSysInst);
            Assert.True(engineering.Health > damaged);
            InputState.Release(KeyCode.Mouse0);
            Frames(2);
            Assert.False(gun.IsRepairingSystem);
        }
    }
}
