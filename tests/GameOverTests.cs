// The end of a run: what the game over screen counts.
using System.Linq;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class GameOverTests
    {
        [Fact]
        public void TheCrewsOwnShipDestroyedIsNotCountedAsAnEnemyDestroyed()
        {
            BootReturning();
            OfflineGameTests.StartNewCrew("Endeavour");
            var ship = PLEncounterManager.Instance.PlayerShip;
            Frames(100);

            // A turret's hit reported to everyone (its ClientShipTakeDamage RPC; the stand-ins have no physical hits):
            // more energy damage than the ship has hull.
            PLServer.Instance.photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, ship.ShipID, 100000f, false, (int)EDamageType.E_BEAM, 0.5f, -1, ship.ShipID, -1);
            Frames(2);
            // Unity's == treats a destroyed object as null, which Assert.Null would not, hence the
            // comparison.
            Assert.True(ship == null);
            // The game over screen opens 4 s after on the server clock, which offline is the machine's (real time).
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // The wait is in real time, capped at 20 s. The sleep lets the clock advance without
            // running thousands of frames.
            while (!(Top is PLGameOverScreen) && watch.Elapsed.TotalSeconds < 20)
            {
                Frames(1);
                System.Threading.Thread.Sleep(5);
            }
            Until(() => Texts().Any(t => t.StartsWith("Number Of Jumps")), "the game over screen's counts");
            Assert.Equal(0, (int)PLNetworkManager.Instance.NumEnemiesDestroyed);
            // The label ending in " min\n\n" holds the counts one per line. Its second line is the
            // enemies destroyed.
            Assert.Equal("0 ", Texts().Single(t => t.EndsWith(" min\n\n")).Split('\n')[1]);   // jumps, enemies destroyed, game time
        }
    }
}
