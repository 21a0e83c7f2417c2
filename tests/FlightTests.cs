using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Game;

namespace Tests
{
    public class FlightTests
    {
        [Fact]
        public void ThePilotTakesTheSeatTurnsTheShipAndTheThrustKeyFliesItForward()
        {
            // In combat training the crew's ship is the academy's training ship, started up.
            var keyboard = CombatTests.StartCombatTraining();
            var ship = PLEncounterManager.Instance.PlayerShip;
            var start = ship.Exterior.transform.position;
            // The crewman walks to the pilot's seat and takes it with the activate key: he flies the ship.
            PLNetworkManager.Instance.MyLocalPawn.transform.position = ship.PilotingSystem.ActivationPoint.position;
            Frames(2);
            Press(keyboard[Key.E]);
            Assert.Equal(PLNetworkManager.Instance.LocalPlayer.GetPlayerID(), ship.GetCurrentShipControllerPlayerID());
            Assert.Equal("Pilot", PLCameraSystem.Instance.GetModeString());
            Frames(50);
            Assert.Equal(start, ship.Exterior.transform.position);   // idle, it stays put

            // Holding a turn key turns it, visibly within three seconds: W (flight_forward), which PLShipControl reads as its
            // torque about the ship's up axis, swings its heading round (A and D roll it about its nose).
            var heading = ship.Exterior.transform.forward;
            InputState.Press(keyboard[Key.W]);
            Frames(150);
            InputState.Release(keyboard[Key.W]);
            Assert.True(Vector3.Angle(heading, ship.Exterior.transform.forward) > 5f, "turned " + Vector3.Angle(heading, ship.Exterior.transform.forward));

            // Holding the thrust key (full throttle) drives it forward, faster and faster, off its first heading.
            InputState.Press(keyboard[Key.R]);
            Frames(75);
            var moved = ship.Exterior.transform.position - start;
            Assert.True(Vector3.Dot(moved, ship.Exterior.transform.forward) > 5f, "moved " + moved);
            Assert.True(Vector3.Angle(heading, moved) > 5f, "moved " + moved + " along its first heading " + heading);
            Assert.True(Vector3.Dot(ship.ExteriorRigidbody.velocity, ship.Exterior.transform.forward) > 5f);
            // Let go, the ship's drag slows it down.
            InputState.Release(keyboard[Key.R]);
            float speed = ship.ExteriorRigidbody.velocity.magnitude;
            Frames(25);
            Assert.True(ship.ExteriorRigidbody.velocity.magnitude < speed);
        }
    }
}
