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
        public void ThePilotWalksToHisSeatAndFliesTheShipFromItTillHeGetsUp()
        {
            // A new crew from the new-crew menu, its ship powered up by the startup screen and levers.
            TravelTests.StartCrewAboardARunningShip();
            var keyboard = Keyboard.current;
            var ship = PLEncounterManager.Instance.PlayerShip;
            var pawn = PLNetworkManager.Instance.MyLocalPawn;
            var seat = ship.PilotingSystem.ActivationPoint;
            // The crewman walks by the keys from his spawn aft out of the ring of the bridge's screens to the captain's chair,
            // on to the pilot's seat four paces to port of it, and takes it with the use key: he flies the ship.
            InPersonTests.WalkUpTo(((PLShipInfo)ship).CaptainsChairPivot, 0.25f);
            InPersonTests.WalkUpTo(seat, 0.5f);
            // The prompt proves the seat is within use reach before the key is pressed.
            Assert.Equal("Pilot the ship", PLGlobal.Instance.BottomInfoLabelStringTop);
            Press(keyboard[Key.E]);
            Assert.Equal(PLNetworkManager.Instance.LocalPlayer.GetPlayerID(), ship.GetCurrentShipControllerPlayerID());
            Assert.Equal("Pilot", PLCameraSystem.Instance.GetModeString());
            var start = ship.Exterior.transform.position;
            Frames(50);
            // Exact equality: an idle ship must not drift at all over 50 frames.
            Assert.Equal(start, ship.Exterior.transform.position);   // idle, it stays put

            // Holding a turn key turns it, visibly within three seconds: W (flight_forward), which PLShipControl reads as its
            // torque about the ship's up axis, swings its heading round (A and D roll it about its nose).
            var heading = ship.Exterior.transform.forward;
            InputState.Press(keyboard[Key.W]);
            // 150 frames are 3 s at the 50 frames a second that Until's 1500 frames for 30 s
            // imply.
            Frames(150);
            InputState.Release(keyboard[Key.W]);
            Assert.True(Vector3.Angle(heading, ship.Exterior.transform.forward) > 5f, "turned " + Vector3.Angle(heading, ship.Exterior.transform.forward));

            // Holding the thrust key (full throttle) drives it forward, faster and faster, off its first heading.
            InputState.Press(keyboard[Key.R]);
            // 75 frames, 1.5 s of thrust.
            Frames(75);
            var moved = ship.Exterior.transform.position - start;
            // It must have moved over 5 units along its current nose, and its path must lie more
            // than 5 degrees off the heading it had before the turn.
            Assert.True(Vector3.Dot(moved, ship.Exterior.transform.forward) > 5f, "moved " + moved);
            Assert.True(Vector3.Angle(heading, moved) > 5f, "moved " + moved + " along its first heading " + heading);
            // Let go, the ship's drag slows it down.
            InputState.Release(keyboard[Key.R]);
            // Speed is sampled at release and again 25 frames (0.5 s) later.
            float speed = ship.ExteriorRigidbody.velocity.magnitude;
            Frames(25);
            Assert.True(ship.ExteriorRigidbody.velocity.magnitude < speed);

            // 15 s on he is still in the seat, alive, flying the ship.
            Frames(750);
            Assert.False(pawn.IsDead);
            Assert.True(Vector3.Distance(seat.position, pawn.transform.position) < 0.5f, "the pilot at " + pawn.transform.position);
            Assert.Equal(PLNetworkManager.Instance.LocalPlayer.GetPlayerID(), ship.GetCurrentShipControllerPlayerID());
            Assert.Equal("Pilot", PLCameraSystem.Instance.GetModeString());

            // The use key lets him go: the turn key held now walks him back over the deck and turns nothing (S, flight_back).
            Press(keyboard[Key.E]);
            // -1 means nobody controls the ship.
            Assert.Equal(-1, ship.GetCurrentShipControllerPlayerID());
            Assert.Equal("LocalPawn", PLCameraSystem.Instance.GetModeString());
            heading = ship.Exterior.transform.forward;
            InputState.Press(keyboard[Key.S]);
            Frames(60);
            InputState.Release(keyboard[Key.S]);
            // Under half a degree of turn: off the seat, S must not steer the ship.
            Assert.True(Vector3.Angle(heading, ship.Exterior.transform.forward) < 0.5f, "turned " + Vector3.Angle(heading, ship.Exterior.transform.forward));
            // The pawn is taken into the seat's local space. More than 2 units behind it at the
            // same height means he walked back over the deck.
            var at = seat.InverseTransformPoint(pawn.transform.position);
            Assert.True(at.z < -2f && Mathf.Abs(at.y) < 0.1f, "the crewman at " + at + " from the seat");
        }
    }
}
