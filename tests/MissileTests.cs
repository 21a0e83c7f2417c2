// A crew's missiles: the gunner at the main turret locks a drone with the missile picked on the launcher screen and
// launches it.
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Game;

namespace Tests
{
    public class MissileTests
    {
        [Fact]
        public void TheGunnersMissileLockOnADroneLaunchesTheMissileHePickedAndItStrikesTheDrone()
        {
            var (ship, drone) = CombatTests.DroneAhead(60f);
            // On the bridge he picks the next missile by the launcher screen's right arrow.
            var launcher = ScreenTests.Screen<PLMissileLauncherScreen>();
            var first = ship.SelectedMissileLauncher;
            var arrows = launcher.MyRootPanel.GetComponentsInChildren<UITexture>(true).Where(t => t.mainTexture == PLGlobal.Instance.TriangleIcon)
                .OrderBy(t => t.transform.localPosition.x).ToArray();
            // (the pointer on the arrow's middle: its pivot)
            ScreenTests.Point(launcher, ScreenTests.On(launcher, arrows[1], 0f) - new Vector2(0f, arrows[1].height * 0.5f / 512f));
            ScreenTests.Click();
            var missile = ship.SelectedMissileLauncher;
            Assert.NotNull(missile);
            Assert.NotSame(first, missile);
            int ammo = missile.SubTypeData;

            CombatTests.ComeToTurret(ship.WeaponsSystem.MainTurretStationTransform);
            CombatTests.PressActivate(Keyboard.current);
            var turret = ship.MyStats.GetMainTurret();
            // He takes the main turret and aims it at the drone: holding the fire-missile input (the right mouse button) builds
            // the lock (the HUD showing it) until the missile leaves.
            CombatTests.AimAt(turret, drone);
            float shields = drone.MyStats.ShieldsCurrent, hull = drone.MyStats.HullCurrent;
            InputState.PressMouse(1);
            PLMissle shot = null;
            for (int i = 0; i < 1500 && shot == null; i++) { CombatTests.AimStep(turret, drone); shot = Object.FindObjectOfType<PLMissle>(); }
            InputState.ReleaseMouse(1);
            Assert.True(shot != null, "the missile launched");
            Assert.Equal(ammo - 1, (int)missile.SubTypeData);
            Assert.Equal(drone.ShipID, shot.TargetShipID);
            // It flies to the drone and strikes it.
            Until(() => shot == null, "the missile's end");
            Assert.True(drone.MyStats.ShieldsCurrent + drone.MyStats.HullCurrent < shields + hull - 100f, "the drone hit");

            // Once the launcher has reloaded, he turns the turret away from the drone by the mouse and holds the input there
            // longer than a lock takes: nothing locks, nothing leaves.
            Frames(600);
            float Facing() => Vector3.Dot(turret.TurretInstance.FiringLoc.forward, (drone.Exterior.transform.position - turret.TurretInstance.FiringLoc.position).normalized);
            for (int i = 0; i < 600 && Facing() > 0.8f; i++) { InputState.SetValue(Mouse.current.delta.x, 5f); Frames(1); }
            InputState.SetValue(Mouse.current.delta.x, 0f);
            Assert.True(Facing() < 0.8f, "the turret turned away");
            InputState.PressMouse(1);
            Frames(600);
            InputState.ReleaseMouse(1);
            Assert.Equal(0f, turret.LockedOnAmount);
            Assert.Equal(ammo - 1, (int)missile.SubTypeData);
            Assert.True(Object.FindObjectOfType<PLMissle>() == null);
        }

        [Fact]
        public void TheCrewLoadsTheNuclearDeviceItBoughtArmsItAtTheStationsLeversAndLaunchesItAtTheDrone()
        {
            // The crew (the galaxy of one random seed, whose colonial hub sells a Tactical Nuke) buys it at the trading station
            // hailed from the comms and installs it from the cargo on the tab menu's ship page.
            MainMenuUser.BootReturning();
            Settings.SeedRandom(1);
            OfflineGameTests.StartNewCrew("Endeavour");
            var keyboard = Keyboard.current;
            var ship = (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
            ScreenTests.Hail(Object.FindObjectOfType<PLHailTarget_CustomGeneralShop>());
            EconomyTests.ChooseOnComms("Browse Goods");
            var shop = PLTabMenu.Instance.ItemShopMenu;
            Until(() => shop.AllSIDs.OfType<PLShopItemDisplay_Ware>().Any(w => w.MyWare is PLNuclearDevice), "the nuclear device for sale");
            shop.AllSIDs.OfType<PLShopItemDisplay_Ware>().First(w => !w.IsSellView && w.MyWare is PLNuclearDevice).BuySellButton.onClick.Invoke();
            Frames(60);
            var device = ship.MyStats.GetCargo().OfType<PLNuclearDevice>().Single();
            ScreenTests.PressTab();   // the tab menu closes the shop
            PLTabMenu.Instance.SelectTab(1);
            Frames(3);
            PLTabMenu.Instance.allSCDs.Single(d => d.Component == device).Button.Select();
            Frames(2);
            PLTabMenu.Instance.SHIP_EquipButton.OnPointerClick(null);
            Frames(3);
            ScreenTests.PressTab();
            ScreenTests.PowerUp();
            // The target is the heavy security drone (a hull of 1760, not the light drone's 400): all the time the gunner walks,
            // the ship's unmanned turret fires at the captain's target by itself (PLTurret's auto-aim) and ended the light
            // drone before the launch about one run in six; the heavy one kept over 1400 of its hull in every run measured.
            var drone = PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_WDDRONE3, null, ship.Exterior.transform.TransformPoint(new Vector3(-60f, 150f, 400f)));

            // On the nuke screen he clicks the device: the chamber loaded.
            var screen = ScreenTests.Screen<PLWeaponsNukeScreen>();
            UISprite Entry() => screen.MyRootPanel.GetComponentsInChildren<UISprite>(true).FirstOrDefault(s => s.spriteName == "small_button" && s.transform.parent.name == "RootPanel_NuclearDevice");
            Until(() => Entry() != null, "the device on the nuke screen");
            ScreenTests.Click(screen, Entry());
            Until(() => ship.NuclearLaunchStage == 1, "the chamber loaded");

            // The gunner takes the main turret (set at its station as the combat tests set him) and hits the drone: the captain's
            // automatic target picks it.
            CombatTests.ComeToTurret(ship.WeaponsSystem.MainTurretStationTransform);
            CombatTests.PressActivate(keyboard);
            CombatTests.FireMainTurret((PLMegaTurret)ship.MyStats.GetMainTurret(), drone);
            CombatTests.PressActivate(keyboard);
            Until(() => ship.TargetShip_ForAI == drone, "the drone targeted");

            // He walks to the arming station and pulls its two levers one after the other: the device armed.
            LockerTests.Walk((6f, 14f, 0.5f));
            foreach (var lever in ship.NukeActivator.SwitchColliders) ScreenTests.Pull(lever);
            Until(() => ship.NuclearLaunchStage == 2, "the device armed");

            // Back on the bridge he launches it from the nuke screen: the nuke leaves the ship for the drone.
            LockerTests.Walk((10f, 6f, 0.5f), (5.5f, -5f, 0.5f), (-0.5f, -4.6f, 0.5f), (0f, 0f, 0.5f));
            // (alive: a destroyed drone compares equal to the lost target of a ship, null)
            Until(() => drone != null && !drone.HasBeenDestroyed && ship.TargetShip_ForAI == drone, "the drone alive and still targeted");
            ScreenTests.Click(screen, "BeginLaunchSequence");
            PLNuke nuke = null;
            Until(() => (nuke = Object.FindObjectOfType<PLNuke>()) != null, "the nuke launched");
            Assert.Equal(3, ship.NuclearLaunchStage);
            Assert.Equal(drone.ShipID, nuke.TargetShipID);
            float away = Vector3.Distance(nuke.transform.position, drone.Exterior.transform.position);
            Frames(30);
            Assert.True(Vector3.Distance(nuke.transform.position, drone.Exterior.transform.position) < away - 10f, "the nuke flying at the drone");
            // Closing on it from afar, it thrusts the less the faster it gains on it (PLMissle.FixedUpdate): it has its cruising
            // speed a second out and holds it two seconds more, not gathering speed all the way.
            var body = nuke.GetComponent<Rigidbody>();
            Frames(20);
            float cruise = body.velocity.magnitude;
            Frames(100);
            Assert.True(Vector3.Distance(nuke.transform.position, drone.Exterior.transform.position) > 80f, "the nuke still far off");
            Assert.InRange(body.velocity.magnitude, cruise * 0.9f, cruise * 1.1f);
            // Three seconds out he detonates it from the screen (PLNuke.Explode): the device spent leaves the ship.
            Frames(30);
            ScreenTests.Click(screen, "DetonateDevice");
            Until(() => !ship.MyStats.AllComponents.Contains(device), "the device spent");
        }
    }
}
