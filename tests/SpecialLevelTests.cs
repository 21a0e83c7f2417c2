using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;
using static Tests.OfflineGameTests;

namespace Tests
{
    public class SpecialLevelTests
    {
        // A galaxy (its seed) whose Grand Warp Gate, and beside it the Lost Colony's sector, comes some fifteen seconds after
        // the crew starts (the galaxy rolls for the gate each frame): a crew in a galaxy of another seed may wait for it long.
        // Without a seed chosen, a new crew's galaxy seed is a random draw, and which one depends on what the game did before.
        const int LostColonySeed = 49769879;

        static Keyboard Keyboard()
        {
            var keyboard = new Keyboard();
            InputState.AddDevice(keyboard);
            return keyboard;
        }

        // Runs frames until done holds as a long wait does, the game running at two frames a second (at most ten minutes of
        // game time); fails naming what it waited for.
        internal static void Slowly(Func<bool> done, string what, Action eachFrame = null)
        {
            PlayerLoop.FrameStep = 0.5f;
            try
            {
                for (int i = 0; i < 1200 && !done(); i++)
                {
                    Frames(1);
                    eachFrame?.Invoke();
                }
            }
            finally { PlayerLoop.FrameStep = 0.02f; }
            Assert.True(done(), "waited in vain for " + what);
        }

        // The crewman comes up to the thing and faces it from a pace or two away: placed there, not walked (the special
        // levels' floors are laid only where their encounters need them; InPersonTests.WalkUpTo walks aboard and on the hub).
        static void WalkUpTo(Transform thing, float paces = 2f)
        {
            var pawn = PLNetworkManager.Instance.MyLocalPawn;
            pawn.transform.position = thing.position - pawn.HorizontalMouseLook.transform.forward * paces;
            Frames(5);
        }

        // A new crew comes to the sector of a special level (and its captain goes down to the planet's surface). The way there
        // is jumps across the galaxy (for the Lost Colony, a campaign of its own: four fragments, the Grand Warp Gate, the warp
        // guardian), not played here: once the galaxy has the sector, the crew is sent on the warp the game begins for a jump
        // (NetworkBeginWarp, as the warp guardian's defeat sends it to the Lost Colony) and the warp is skipped
        // (PLShipInfo.SkipWarp); the captain beams down by the ship's teleporter screen. What the crew does aboard before the
        // warp, beforeTheWarp does.
        static void ComeToTheSectorOf(ESectorVisualIndication kind, int levelID, int seed = -1, Action beforeTheWarp = null)
        {
            BootReturning();
            var menu = OpenNewCrewMenu();
            if (seed != -1)
            {
                // The crew's galaxy is the one of the seed the captain types in the new-crew menu's custom galaxy settings.
                Click(menu.CustomGalaxyButton);
                var settings = PLUIEditGalaxySettingsMenu.Instance;
                Assert.True(settings.Visuals.activeSelf);
                settings.CustomGalaxySettings_CustomSeed.text = seed.ToString();
                Click(settings.Visuals, "Apply");
                Assert.IsType<PLCreateGameMenu>(Top);
            }
            Click(menu.ShipSelectionButtons[0]);
            menu.ShipNameField.text = "Endeavour";
            Click(menu.Visuals, "Engage");
            ChooseClass(0);
            CaptainReady();
            var galaxy = PLGlobal.Instance.Galaxy;
            Until(() => galaxy.GetSectorOfVisualIndication(kind) != null, "the sector " + kind);
            beforeTheWarp?.Invoke();
            var ship = PLEncounterManager.Instance.PlayerShip;
            PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, ship.ShipID, galaxy.GetSectorOfVisualIndication(kind).ID,
                PLServer.Instance.GetEstimatedServerMs(), PLNetworkManager.Instance.LocalPlayer.GetPlayerID());
            Until(() => SceneManager.GetActiveScene().buildIndex == levelID, "the level " + levelID);
            Frames(30);
            ship.photonView.RPC("SkipWarp", PhotonTargets.All);
            Until(() => !ship.InWarp, "the end of the warp");
        }

        static void ComeToThePlanetOf(ESectorVisualIndication kind, int levelID, int seed = -1)
        {
            ComeToTheSectorOf(kind, levelID, seed);
            TeleportTests.Beam(PLTeleportationLocationInstance.GetTLIWIthSubHubID(9001));
            Until(() => PLNetworkManager.Instance.LocalPlayer.OnPlanet, "the captain on the planet");
        }

        // The captain clicks a button of an in-world screen: he walks up to the screen, looks at it, points at the button
        // and clicks.
        static void ClickOnScreen(PLUIScreen screen, string button)
        {
            InPersonTests.WalkUpTo(screen.transform, 1.5f);
            Until(() => screen.MyRootPanel.gameObject.activeInHierarchy, "the screen lit");
            ScreenTests.Click(screen, button);
        }

        // A node of the chair's puzzle screen the captain can click whose address shows twice (the match of the layer).
        static Button MatchingNode() => PLLCChairUI.Instance.MyCanvas.GetComponentsInChildren<Button>()
            .Select(b => (button: b, label: b.GetComponentInChildren<Text>()))
            .Where(n => n.button.enabled && n.label != null && n.label.enabled && n.label.text.Length == 4)
            .GroupBy(n => n.label.text).Where(g => g.Count() == 2).Select(g => g.First().button).FirstOrDefault();

        [Fact]
        public void AnEndingChosenInTheLostColonysChairShowsTheVictoryScreenThenTheCreditsAndLeaveReturnsToTheMainMenu()
        {
            ComeToThePlanetOf(ESectorVisualIndication.TOPSEC, 121, LostColonySeed);
            var keyboard = Keyboard();
            var chair = PLLCChair.Instance;
            var me = PLNetworkManager.Instance.LocalPlayer;
            var gun = me.MyInventory.AllItems.Single(i => i.PawnItemType == EPawnItemType.E_REPAIRGUN);
            Press(KeyCode.Alpha1 + gun.EquipID);

            // The door to the chair stays shut while its workstations show errors; one of them is broken. The captain repairs
            // it with the repair gun (holding fire at it), then holds the activate key at each until its error clears.
            var door = chair.GetAllWorkstations().Where(ws => ws.PrePhase).ToArray();
            Until(() => door.Any(ws => ws.HasError), "the errors on the door's workstations");
            Assert.Contains(door, ws => (float)ws.Health < (float)ws.MaxHealth);
            Assert.False(chair.AccessDoor.IsOpen());
            foreach (var ws in door.Where(ws => ws.HasError))
            {
                WalkUpTo(ws.transform);
                InputState.Press(KeyCode.Mouse0);
                Slowly(() => (float)ws.Health >= (float)ws.MaxHealth, "the workstation repaired");
                InputState.Release(KeyCode.Mouse0);
                InputState.Press(keyboard[Key.E]);
                Until(() => !ws.HasError, "the workstation's error cleared");
                InputState.Release(keyboard[Key.E]);
                Frames(2);
            }
            Until(() => chair.AccessDoor.IsOpen(), "the open door");

            // Beside the chair, the activate key seats the captain: its puzzle screen shows and the colony's last phase begins.
            WalkUpTo(chair.transform, 1f);
            Assert.True(chair.Triggered);
            Press(keyboard[Key.E]);
            Assert.Equal(me.GetPlayerID(), chair.PlayerIDInChair);
            Assert.True(chair.Triggered_LevelTwo);
            Assert.True(PLLCChairUI.Instance.MyCanvas.enabled);

            // Layer by layer the captain clicks the address showing twice (looking a moment at what it did before the next),
            // while the colony's progress fills; at the top of it the endings are offered. He keeps the Infected for himself.
            float lastClick = 0f;
            Slowly(() => chair.Triggered_LevelThree, "the chair's last phase", () =>
            {
                var node = MatchingNode();
                if (node != null && PLLCChairUI.Instance.CurrentLayer < 8 && Time.time - lastClick > 2f)
                {
                    node.OnPointerClick(null);
                    lastClick = Time.time;
                }
            });
            Assert.Equal(8, PLLCChairUI.Instance.CurrentLayer);
            Frames(2);
            Assert.True(PLLCChairUI.Instance.KeepItEndingButton.IsActive());
            PLLCChairUI.Instance.KeepItEndingButton.OnPointerClick(null);

            // The ending plays (its video: the placeholder clip is over at once), the victory screen shows with the credits
            // over it, and the crew is left in the level after the game. Back on the credits shows the victory screen; its Leave returns to the main menu.
            Until(() => Top is PLCreditsMenu, "the credits");
            Until(() => SceneManager.GetActiveScene().buildIndex == PLGlobal.PostGameLevelID, "the level after the game");
            Assert.Equal(new[] { typeof(PLCreditsMenu), typeof(PLGameVictoryScreen) }, Menu.ActiveMenus.Select(m => m.GetType()));
            Assert.True(PLGameProgressManager.Instance.AnyEndingCompleted);
            Click("Back");
            Assert.IsType<PLGameVictoryScreen>(Top);
            Assert.Contains("Victory!", Texts());
            Click("Leave");
            Until(Player.Program.MainMenuOpen, "the main menu");
            Assert.Null(PhotonNetwork.room);
        }

        [Fact]
        public void TheCaptainSignsUpForTheBurrowArenaAndTheFirstWaveComes()
        {
            ComeToThePlanetOf(ESectorVisualIndication.DESERT_HUB, 95);
            var arena = UnityEngine.Object.FindObjectOfType<PLBurrowArena>();
            var signup = UnityEngine.Object.FindObjectOfType<PLBurrowArenaSignupScreen>();
            var pawn = PLNetworkManager.Instance.MyLocalPawn;
            int credits = PLServer.Instance.CurrentCrewCredits;
            // The captain takes a few seconds to come over to the arena (its ground's graph is loaded by then).
            Frames(200);
            Assert.True(signup.UIIsSetup());

            // Where he arrives, 5 m before the signup screen, his look doesn't reach it: a click there starts nothing.
            Assert.InRange(Vector3.Distance(pawn.transform.position, signup.transform.position), 4.8f, 5.2f);
            ScreenTests.Face(signup.transform.position);
            ScreenTests.Click();
            Assert.False(signup.IsCapturingMouse);
            Assert.Equal(0, signup.StepID);

            // Up at the screen, Enter Tournament asks to confirm the payment; CONFIRM pays 100 credits and the arena takes the
            // crew in: the captain stands at its start, held still for the first seconds.
            ClickOnScreen(signup, "Enter_Tournament");
            Assert.Equal(1, signup.StepID);
            Assert.False(arena.ArenaIsActive);
            ClickOnScreen(signup, "Enter_Tournament_Actual");
            Assert.True(arena.ArenaIsActive);
            Assert.Equal(credits - 100, (int)PLServer.Instance.CurrentCrewCredits);
            Assert.True(pawn.SpawnedInArena);
            Until(() => Vector3.Distance(pawn.transform.position, arena.PlayerSpawnLoc.position) < 5f, "the captain at the arena's start");
            Assert.Contains(PLNetworkManager.Instance.LocalPlayer, arena.ParticipantsSortedByScore);

            // The first wave: out of a spawn point come the arena's bandits, crewmen of the other team with their pawns.
            Slowly(() => arena.WaveID == 0 && arena.SpawnedPawns.Count > 0, "the first wave");
            var bandit = Assert.Single(arena.SpawnedPlayers);
            Assert.Equal("Arena Bandit", bandit.GetPlayerName(false));
            Assert.Equal(1, (int)bandit.TeamID);
            Assert.Same(bandit.GetPawn(), Assert.Single(arena.SpawnedPawns));
            Assert.Contains(arena.SpawnLocs, spawn => Vector3.Distance(spawn.position, bandit.GetPawn().transform.position) < 5f);
            // He stands on the arena's ground, as the captain does.
            var target = bandit.GetPawn();
            Until(() => target.MyCharacterController.isGrounded, "the bandit on the ground");
            Frames(20);
            Assert.True(target.MyCharacterController.isGrounded);
            Assert.InRange(target.transform.position.y - pawn.transform.position.y, -0.2f, 0.2f);

            // The captain takes his phase pistol in hand by its key, walks up to the bandit, aims at him and shoots him down,
            // turning with him as he moves (the pistol fires while the "Item 2" key, 2, is held: PLPawnItem_PhasePistol.OnActive).
            // With the wave's bandits down, the next wave comes.
            var pistol = PLNetworkManager.Instance.LocalPlayer.MyInventory.AllItems.Single(i => i.PawnItemType == EPawnItemType.E_PHASEPISTOL);
            Press(KeyCode.Alpha1 + pistol.EquipID);
            InPersonTests.WalkUpTo(target.transform, 10f);
            ScreenTests.Face(target.transform.position);
            InputState.Press(KeyCode.Alpha2);
            Until(() => { InPersonTests.TurnTowards(target.transform.position); return target.IsDead; }, "the bandit shot down");
            InputState.Release(KeyCode.Alpha2);
            InputState.SetValue(Mouse.current.delta.x, 0f);
            Slowly(() => arena.WaveID == 1 && arena.SpawnedPawns.Count > 0, "the next wave");
            Assert.DoesNotContain(target, arena.SpawnedPawns);
        }

        [Fact]
        public void TheCaptainEntersARaceOnTheGaragesStartScreenAndTheRacersFlyItToTheirWinOverTheShipLeftAtTheStart()
        {
            ComeToTheSectorOf(ESectorVisualIndication.RACING_SECTOR, 104);
            var race = UnityEngine.Object.FindObjectOfType<PLRace>();
            var ship = PLEncounterManager.Instance.PlayerShip;
            Assert.Same(race, ship.CurrentRace);
            Assert.False(race.ReadyToStart);
            // The captain beams over to the garage by the ship's teleporter screen and clicks Enter Race on its start screen.
            TeleportTests.Beam(PLTeleportationLocationInstance.GetTLIWIthSubHubID(9100));
            var screen = UnityEngine.Object.FindObjectOfType<PLRaceStartScreen>();
            Until(() => screen.UIIsSetup(), "the start screen");
            ClickOnScreen(screen, "Enter_Race");
            Assert.True(race.ReadyToStart);
            Assert.Equal(1, PLServer.Instance.RacesStartedBitfield);

            // Six racers line up behind the start, the crew's ship last; after thirty seconds the race is on.
            Frames(10);
            var racers = PLEncounterManager.Instance.AllShips.Values.Where(s => s != ship).Distinct().ToArray();
            Assert.Equal(new[] { "Yellow Bolt", "Upshot", "Clean Getaway", "Misdirection", "Driftmaster", "Slipstream" }, racers.Select(r => r.ShipNameValue));
            Assert.All(racers, r => Assert.Same(race, r.CurrentRace));
            Assert.All(racers, r => Assert.True(Vector3.Distance(r.Exterior.transform.position, race.GetLocation(0)) < Vector3.Distance(ship.Exterior.transform.position, race.GetLocation(0))));
            Assert.False(race.InProgress);
            Slowly(() => race.InProgress, "the start of the race");
            Assert.Equal(0, ship.CompletedLaps);
            Assert.False(race.RaceEnded);

            // The captain stays in the garage: the racers fly the loop by their pilots' AI, checkpoint after checkpoint, and
            // the first to finish its third lap ends the race; the crew's ship, still at the start, has lost it. (The frames
            // come unevenly, as an engine's do: a ship keeps its laps' times in a two-way map, each lap's first frame
            // length a key, PLShipInfoBase.UpdateRaceInfo.)
            Slowly(() => race.RaceEnded, "the end of the race", () => PlayerLoop.FrameStep = 0.45f + 0.0001f * (Time.frameCount % 1000));
            Assert.False(race.InProgress);
            Assert.Contains(racers, r => r.CompletedLaps >= race.Laps);
            Assert.Equal(0, ship.CompletedLaps);
            Assert.Equal(1, PLServer.Instance.RacesLostBitfield);
            Assert.Equal(0, PLServer.Instance.RacesWonBitfield);
        }

        // A key held until done holds (at most 30 s).
        static void Hold(ButtonControl key, Func<bool> done, string what)
        {
            InputState.Press(key);
            Until(done, what);
            InputState.Release(key);
        }

        [Fact]
        public void ThePilotBanksTheShipsBackToTheWarpGuardianTheGunnerShootsOffItsBottomArmorAndItsWeaponsStrikeTheShipNotItself()
        {
            // The captain of a Lost Colony crew stands by the pilot's seat (walked there from his spawn, by the captain's
            // chair, as FlightTests walks) as the crew warps to the warp guardian's sector (the warp is begun and skipped by the
            // server's RPCs, as above; the guardian skips a long one itself). The guardian comes in from ahead, its battle begun.
            ComeToTheSectorOf(ESectorVisualIndication.LCWBATTLE, 126, LostColonySeed, () =>
            {
                var aboard = (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
                InPersonTests.WalkUpTo(aboard.CaptainsChairPivot, 0.25f);
                InPersonTests.WalkUpTo(aboard.PilotingSystem.ActivationPoint, 0.5f);
                // From the warp on, the frames keep to the machine's clock: the warp's end (on the server clock) sets how near
                // the guardian has come, and the gunner's shots fire on it.
                KeepToTheClock();
            });
            var guardian = PLWarpGuardian.Instance;
            Assert.Equal(1, guardian.GetCurrentPhase());
            var ship = (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
            var hull = ship.Exterior.transform;
            var keyboard = Keyboard();
            var armor = guardian.BottomArmor;
            // How far (degrees) the guardian stands over the hull's plane, on the side of the ship's back, where the main
            // turret stands and reaches.
            Func<float> overHull = () => 90f - Vector3.Angle(hull.up, guardian.Exterior.transform.position - hull.position);

            // He takes the seat. The guardian comes on along the ship's heading, level with its hull, at the edge of the
            // turret's reach: the pilot swings the nose off it (W) and rolls the ship's back toward it (A) until it stands
            // over the hull.
            Press(keyboard[Key.E]);
            Assert.Equal(PLNetworkManager.Instance.LocalPlayer.GetPlayerID(), ship.GetCurrentShipControllerPlayerID());
            Assert.InRange(overHull(), -3f, 3f);
            Hold(keyboard[Key.W], () => Vector3.Angle(hull.forward, guardian.Exterior.transform.position - hull.position) > 15f, "the nose off the guardian");
            Hold(keyboard[Key.A], () => overHull() > 6f, "the ship's back to the guardian");

            // He gets up and takes the main turret at its station (placed there, as CombatTests.ComeToTurret places him). Walked
            // by keys (port of the ring of screens, between the terminals) he takes it 11 s later, and the turret, which draws
            // no power while nobody mans it (PLTurret.UpdatePowerUsage), charges 6 s more: his first shot comes as the guardian
            // runs into the ship (its own steering, toward its spot on the ship's far side), the blow alone knocking 500 off the
            // armor (PLDamageableSpaceObject.OnCollisionEnter; a shot does at most 350); then, slid under the hull, it makes
            // for that spot, behind the ship and over 10 degrees below its hull's plane, lower than the turret reaches
            // (PLTurret.maximumY), till its weapons end the ship. He fires at the bottom armor until it breaks: its health
            // drops in the frame each shot of his fires. A shot can be spent on the way: the ship's unmanned turret fires at
            // the guardian by itself (PLTurret's auto aim) from beside the main one, and the beam ends on the first thing it
            // meets, one of those projectiles too (PLMegaTurret.ChargeComplete: the ship's own, left whole). A shot's hit is
            // the armor's damage in its frame: its health also drops as the guardian spreads what its hull takes over its
            // modules (PLWarpGuardian.Update, which leaves their time of damage as it was) and as other fire meets it.
            Press(keyboard[Key.E]);
            PLNetworkManager.Instance.MyLocalPawn.transform.position = ship.WeaponsSystem.MainTurretStationTransform.position;
            Frames(2);
            CombatTests.PressActivate(keyboard);
            var turret = (PLMegaTurret)ship.MyStats.GetMainTurret();
            Assert.True(turret.IsCurrentlyControlledByHuman());
            Assert.False(guardian.Core.Damageable);
            for (int shot = 0; shot < 4 && !armor.Destroyed; shot++)
            {
                float health = armor.Health;
                CombatTests.FireMainTurret(turret, armor.transform);
                var barrel = turret.TurretInstance.FiringLoc;
                if (Time.time - armor.LastDamageTakenTime > 0.1f && UnityEngine.Object.FindObjectsOfType<PLProjectile>().Any(p => p.OwnerShipID == ship.ShipID
                    && Vector3.Distance(p.transform.position, barrel.position) < 150f && Vector3.Cross(barrel.forward, p.transform.position - barrel.position).magnitude < 10f))
                    continue;
                Assert.InRange(health - armor.Health, 1f, 400f);
                Assert.InRange(Time.time - armor.LastDamageTakenTime, 0f, 0.1f);
            }
            Assert.True(armor.Destroyed);
            Frames(2);
            Assert.True(guardian.Core.Damageable);

            // The guardian's routine turns its energy projectiles and its face beam on the ship (its lightning is its third
            // phase's, which comes only after all its modules but one are down and a reflection: not reached here; on its way to its spot on the ship's far side, toward the bubble's middle, it runs into the ship, its own
            // steering): they strike the ship and never the guardian. What its beam meets first is the sphere cast its Update
            // makes from its fire point; a projectile gone met what it last flew by, the guardian if within a frame's flight
            // of one of its colliders and off the ship.
            // (The broken-off armor drifts off ahead of it, PLWGVisualPart: not its body any more.)
            var colliders = guardian.GetComponentsInChildren<Collider>().Where(c => c.GetComponentInParent<PLDamageableSpaceObject>() != armor).ToArray();
            Func<Vector3, bool> metTheGuardian = at => Vector3.Distance(at, hull.position) > 30f
                && colliders.Any(c => new Bounds(c.bounds.center, c.bounds.size + Vector3.one * 20f).Contains(at));
            bool struckByProjectile = false, struckByBeam = false;
            var projectiles = new (PLProjectile shot, Vector3 at)[0];
            for (int frame = 0; frame < 2500 && !(struckByProjectile && struckByBeam) && ship.MyStats.HullCurrent > 0f; frame++)
            {
                float ship0 = ship.MyStats.ShieldsCurrent + ship.MyStats.HullCurrent;
                Frames(1);
                bool lost = ship.MyStats.ShieldsCurrent + ship.MyStats.HullCurrent < ship0;
                var gone = projectiles.Where(p => p.shot == null).Select(p => p.at).ToArray();
                Assert.DoesNotContain(gone, at => metTheGuardian(at));
                struckByProjectile |= lost && gone.Any(at => Vector3.Distance(at, hull.position) < 50f);
                if (guardian.FaceBeamActiveGO.activeSelf && Physics.SphereCast(new Ray(guardian.BeamFireLoc.position, guardian.BeamFireLoc.forward), 7f, out var hit, 10000f, 524289))
                {
                    Assert.DoesNotContain(hit.collider, colliders);
                    struckByBeam |= lost && hit.collider.GetComponentInParent<PLShipInfoBase>() == ship;
                }
                projectiles = UnityEngine.Object.FindObjectsOfType<PLProjectile>().Where(p => p.OwnerShipID == guardian.ShipID).Select(p => (p, p.transform.position)).ToArray();
            }
            // Which of them comes first is the roll of its beats; a new crew's ship lasts a second in its face beam.
            Assert.True(struckByProjectile || struckByBeam, "the ship struck by the guardian's weapons");
            Assert.True(ship.MyStats.HullCurrent <= 0f || struckByProjectile, "the ship struck by the guardian's projectiles");
            Assert.True(ship.MyStats.HullCurrent <= 0f || struckByBeam, "the ship struck by the guardian's beam");
        }

        [Fact]
        public void EachPointOfTheWarpGuardiansLightningTakesItsDamageOffTheShipItStrikes()
        {
            BootReturning();
            StartNewCrew("Endeavour");
            var ship = PLEncounterManager.Instance.PlayerShip;
            var hull = ship.Exterior.transform;
            // Set-up in the guardian's stead (its lightning is its third phase's, not reached in play): a point is sent as its
            // Update sends one, from over its back (here 300 m off the ship's nose) with the force that flings it off its body
            // (here upward), and drifts to the ship; the first two each take their damage off it.
            for (int point = 0; point < 2; point++)
            {
                float health = ship.MyStats.ShieldsCurrent + ship.MyStats.HullCurrent;
                var sent = PhotonNetwork.Instantiate("NetworkPrefabs/LightningPoint", hull.position + hull.forward * 300f, Quaternion.identity, 0,
                    new object[] { Vector3.up * 60000f });
                Until(() => sent == null, "the point's strike");
                Assert.True(ship.MyStats.ShieldsCurrent + ship.MyStats.HullCurrent < health, "point " + point + " took nothing off the ship");
            }
        }

        [Fact]
        public void AnAbyssCrewStartsInTheAbyss()
        {
            BootReturning();
            var menu = OpenNewCrewMenu();
            menu.ChooseShip(14);   // the abyss submersible: the abyss campaign
            menu.ShipNameField.text = "Deep";
            menu.ClickEngage();
            ChooseClass(0);
            CaptainReady();

            Assert.Equal(136, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(ESectorVisualIndication.ABYSS, CurrentSector.VisualIndication);
            Assert.IsType<PLAbyssEncounter>(PLEncounterManager.Instance.GetCPEI());
            Assert.NotNull(PLAbyssLevelManager.Instance);
            var ship = Assert.IsType<PLAbyssShipInfo>(PLEncounterManager.Instance.PlayerShip);
            Assert.Same(ship, PLNetworkManager.Instance.MyLocalPawn.CurrentShip);
            // Some seconds in, the level's spawners bring out its four bosses, waiting to be woken.
            var manager = PLAbyssLevelManager.Instance;
            Until(() => manager.BossSpawner.GetMySpawnedShip() != null, "the abyss's bosses");
            Assert.IsType<PLAbyssLavaBoss>(manager.LavaBossSpawner.GetMySpawnedShip());
            Assert.IsType<PLAbyssArmoredWarden>(manager.WardenBossSpawner.GetMySpawnedShip());
            Assert.IsType<PLMatrixDroneCommanderInfo>(manager.MatrixBossSpawner.GetMySpawnedShip());
            Assert.IsType<PLAbyssBoss>(manager.BossSpawner.GetMySpawnedShip());
            Assert.False(ship.DefeatedBoss);
        }
    }
}
