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
    }
}
