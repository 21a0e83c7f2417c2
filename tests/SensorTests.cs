// The ship's sensors in person: the sensor dish taken at the scientist's sensor screen by the use key (turned by the mouse
// to a ship, which becomes its target, left by the camera key; the key out of reach takes nothing).
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Game;

namespace Tests
{
    public class SensorTests
    {
        static PLPlayer Me => PLNetworkManager.Instance.LocalPlayer;
        static PLShipInfo Ship => (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
        static string CameraMode => PLCameraSystem.Instance.GetModeString();

        // A frame of the dish's turn: the mouse moves it toward the ship; true once it points at it.
        static bool TurnDishTowards(PLShipInfoBase target)
        {
            var to = Quaternion.Inverse(Ship.TractorBeamRotation) * (target.Exterior.transform.position - Ship.GetSensorDishPosition()).normalized;
            InputState.SetValue(Mouse.current.delta.x, Mathf.Clamp(to.x * 20f, -5f, 5f));
            InputState.SetValue(Mouse.current.delta.y, Mathf.Clamp(to.y * 20f, -5f, 5f));
            Frames(1);
            return to.z > 0.9995f;
        }

        [Fact]
        public void TheCaptainTakesTheSensorDishAtTheSensorScreenTurnsItToADroneAndLeavesIt()
        {
            // A crew aboard its running Intrepid (it carries a dish), a drone spawned ahead of it as an encounter spawns one.
            TravelTests.StartCrewAboardARunningShip();
            var keyboard = Keyboard.current;
            var drone = PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_WDDRONE1, null, Ship.Exterior.transform.TransformPoint(new Vector3(300f, 100f, 600f)));
            var sensorScreen = ScreenTests.Screen<PLScientistSensorScreen>();
            var far = ScreenTests.Screen<PLLogScreen>();

            // At the log screen, across the bridge, the use key takes no dish.
            InPersonTests.WalkUpTo(far.transform, 1.5f);
            Press(keyboard[Key.E]);
            Assert.Equal(-1, Ship.SensorDishControllerPlayerID);
            Assert.Equal("LocalPawn", CameraMode);

            InPersonTests.WalkUpTo(sensorScreen.transform, 1.5f);
            Assert.Equal("use <Sensor Dish>", PLGlobal.Instance.BottomInfoLabelStringTop);
            Press(keyboard[Key.E]);
            Assert.Equal(Me.GetPlayerID(), Ship.SensorDishControllerPlayerID);
            Assert.Equal("SensorDish", CameraMode);

            // He turns the dish by the mouse to the drone: it becomes the dish's (its tractor beam's) target. (Its lock and its
            // probes draw on the dish's capacitor, which the game charges on drones only, PLShipInfoBase.Update: not here.)
            for (int i = 0; i < 600 && !TurnDishTowards(drone); i++) { }
            InputState.SetValue(Mouse.current.delta.x, 0f);
            InputState.SetValue(Mouse.current.delta.y, 0f);
            Frames(2);
            Assert.Same(drone, Ship.SensorDishCurrentTarget);

            // The camera key gives the dish up.
            Press(keyboard[Key.C]);
            Assert.Equal(-1, Ship.SensorDishControllerPlayerID);
            Assert.Equal("LocalPawn", CameraMode);
        }
    }
}
