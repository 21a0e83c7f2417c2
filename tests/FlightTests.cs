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
        public void ThePilotTakesTheSeatAndTheThrustKeyFliesTheShipForward()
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

            // Holding the thrust key (full throttle) drives it forward, faster and faster.
            InputState.Press(keyboard[Key.R]);
            Frames(100);
            var moved = ship.Exterior.transform.position - start;
            Assert.True(Vector3.Dot(moved, ship.Exterior.transform.forward) > 5f, "moved " + moved);
            Assert.True(Vector3.Dot(ship.ExteriorRigidbody.velocity, ship.Exterior.transform.forward) > 5f);
            // Let go, the ship's drag slows it down.
            InputState.Release(keyboard[Key.R]);
            float speed = ship.ExteriorRigidbody.velocity.magnitude;
            Frames(50);
            Assert.True(ship.ExteriorRigidbody.velocity.magnitude < speed);
        }
    }
}
