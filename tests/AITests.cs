using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class AITests
    {
        static PLShipInfo Ship => (PLShipInfo)PLEncounterManager.Instance.PlayerShip;

        // The captain of a new crew aboard, once his ship has loaded its deck's navigation graph (a few seconds after it comes).
        static void StartAsCaptain()
        {
            BootReturning();
            OfflineGameTests.StartNewCrew("Endeavour");
            Until(() => PLPathfinder.GetInstance().GetPGEforShip(Ship) != null, "the deck's navigation graph");
        }

        [Fact]
        public void DronesTheGunnerHitsTurnOnTheCrewsShipCloseInAndTheirFireWearsDownTheShieldsThenTheHull()
        {
            // The crew's gunner, at the main turret of the running ship, faces drones some 1500 m ahead, come in numbers as an
            // encounter's drones come (two more spawned beside the first as it was): a lone drone can't outlast the shields'
            // recharge (some 11 a second), as the game has it: from where it keeps (0.16 of its lasers' 6000 m reach,
            // PLFlightAI_Attack) it leads the ship by its own speed, as if its beam flew (PLTurret.CalculateTargetPredictionPosition),
            // 13 to 21 m, and its beams pass beside the ship's bubble (13 m round, the beam's sweep 3 m) as often as not; hot, it
            // fires once in some 10 s. He hits each of them: each turns hostile.
            var (ship, drone, turret) = CombatTests.GunnerFacingADrone(1500f);
            // The two more stand a little higher (200 m up to the first's 150): each shot's kick tips the ship's nose up some
            // 3° (PLMegaTurret.ChargeComplete) and the turret aims no lower than its mount's horizon (PLTurret.ClampVector).
            var drones = new[] { drone }.Concat(new[] { 120f, -240f }.Select(x => PLEncounterManager.Instance.GetCPEI()
                .SpawnEnemyShip(EShipType.E_WDDRONE1, null, ship.Exterior.transform.TransformPoint(new Vector3(x, 200f, 1500f))))).ToArray();
            float far = Vector3.Distance(drone.Exterior.transform.position, ship.Exterior.transform.position);
            float shields = ship.MyStats.ShieldsCurrent, hull = ship.MyStats.HullCurrent;
            foreach (var hit in drones)
            {
                CombatTests.FireMainTurret(turret, hit);
                Assert.Contains(ship.ShipID, hit.HostileShips);
            }

            // Their flight AI's tree picks the attack on the ship they now target, and flies them in towards the ship, to
            // their turrets' reach.
            Until(() => drone.TargetShip_ForAI == ship && drone.MyFlightAI.CurrentPriorityType == BLPilotAI.PriorityType.PT_SHOULD_ATTACK, "the drone's attack");
            Until(() => Vector3.Distance(drone.Exterior.transform.position, ship.Exterior.transform.position) < far - 300f, "the drone closing in");
            // Their turrets turn on the ship and fire: the beams strike the shield bubble and the shields go down, the hull
            // whole; then, the shields spent, the beams strike the hull.
            Until(() => ship.MyStats.ShieldsCurrent < shields, "the drones' fire on the shields");
            Assert.Equal(hull, ship.MyStats.HullCurrent);
            // Three only just outpace the recharge: the shields last some 17 s of their fire on the mean, at times more than the
            // 30 s Until waits, so the wait is for 60 s.
            for (int i = 0; i < 3000 && ship.MyStats.HullCurrent >= hull; i++) Frames(1);
            Assert.True(ship.MyStats.HullCurrent < hull, "waited in vain for the drones' fire on the hull");
            Assert.True(ship.MyStats.ShieldsCurrent < shields * 0.5f);
        }

        // The captain adds a bot from the crew list (its row's button) and, holding the order key, gives the order of the
        // order menu's button.
        static PLPlayer BotOrdered(string add, int order, string label)
        {
            Press(KeyCode.Tab);
            PLTabMenu.Instance.PlayerInfoDisplays.SelectMany(r => r.Buttons).First(b => b.m_Label.gameObject.activeSelf && b.m_Label.text == add)
                .GetComponent<PLUnityUIHoverButton>().OnPointerClick(null);
            Press(KeyCode.Escape);
            var bot = Assert.Single(PLServer.Instance.AllPlayers, p => p != null && p.IsBot);
            // At ease (the crew's first order) it stays by the spawn.
            Until(() => bot.ActiveMainPriority?.TypeData == (int)EAIPriorityListDisplayed.AT_EASE, "the bot at ease");
            InputState.Press(KeyCode.O);
            Frames(2);
            Assert.Equal(label, PLTabMenu.Instance.CaptainOrderGridLabels[order].text);
            PLTabMenu.Instance.CaptainOrderGridButtons[order].OnPointerClick(null);
            InputState.Release(KeyCode.O);
            return bot;
        }

        // Runs frames until done holds, the pawn on its feet all the while: no step of a frame longer than a walk's, but for
        // the game's unstuck teleport (PLBotController: a bot that seems stuck far from its target, seen by no one, is put
        // down on the deck near that target).
        static void WalkingUntil(PLPawn pawn, Func<bool> done, string what)
        {
            var last = pawn.transform.position;
            Until(() =>
            {
                var target = ((PLBotController)pawn.MyController).GetAssignedAITargetPos();
                if (pawn.TimeSinceLastTeleport() == 0f)
                    Assert.True(Vector3.Distance(pawn.transform.position, target) < Vector3.Distance(last, target), "a teleport away from the target");
                else
                    Assert.InRange(Vector3.Distance(pawn.transform.position, last), 0f, 0.1f);
                last = pawn.transform.position;
                return done();
            }, what);
        }

        [Fact]
        public void ABotOrderedToAttentionWalksOverTheDeckToItsTurretStationAndTakesIt()
        {
            StartAsCaptain();
            var bot = BotOrdered("Add WeapBot", 1, "At Attention");

            // The bot makes for the main turret station: its way runs over the deck from where it stands to the station.
            var pawn = bot.GetPawn();
            var controller = (PLBotController)pawn.MyController;
            var station = Ship.WeaponsSystem.MainTurretStationTransform.position;
            Until(() => bot.ActiveMainPriority.TypeData == (int)EAIPriorityListDisplayed.MAN_TURRET && controller.Path != null
                && Vector3.Distance(controller.Path.vectorPath.Last(), station - Vector3.up) < 0.1f, "the bot's way to the station");
            var way = controller.Path.vectorPath;
            Assert.InRange(Vector3.Distance(way[0], pawn.transform.position - Vector3.up), 0f, 0.1f);
            // Each leg of it runs over the deck's walkable ground, through the doorways of the rooms between.
            var deck = PLPathfinder.GetInstance().GetPGEforShip(Ship).Graph;
            Assert.All(way.Zip(way.Skip(1), (a, b) => (a, b)), leg => Assert.False(deck.Linecast(leg.a, leg.b), "a leg off the deck: " + leg));
            // It walks it (out of the ring of screens round the spawn and round it, through the rooms fore of it) until the
            // station is in its reach, and the game gives it the main turret.
            var turret = Ship.MyStats.GetMainTurret();
            WalkingUntil(pawn, () => Ship.GetCurrentTurretControllerPlayerID(turret.TurretID) == bot.GetPlayerID(), "the bot at the turret");
            Assert.InRange(Vector3.Distance(pawn.transform.position, station), 0f, 4f);
        }

        [Fact]
        public void ABotOrderedToStayCloseToTheCaptainFollowsHimOverTheDeck()
        {
            StartAsCaptain();
            var bot = BotOrdered("Add SciBot", 3, "Stay Close To Captain");
            Until(() => bot.ActiveMainPriority.TypeData == (int)EAIPriorityListDisplayed.CLOSE_TO_CAPTAIN, "the bot's new task");
            // The captain walks back (holding the back key) out of the ring of screens round the spawn, some paces away; the
            // bot follows him out and comes up close to him.
            var me = PLNetworkManager.Instance.MyLocalPawn;
            var spawn = me.transform.position;
            InputState.Press(KeyCode.S);
            Until(() => Vector3.Distance(me.transform.position, spawn) > 10f, "the captain away from the spawn");
            InputState.Release(KeyCode.S);
            var pawn = bot.GetPawn();
            WalkingUntil(pawn, () => Vector3.Distance(pawn.transform.position, me.transform.position) < 5f && Vector3.Distance(pawn.transform.position, spawn) > 5f, "the bot close to the captain");
        }

        [Fact]
        public void ADamagedSystemCatchesFireTheFireSpreadsAndTheCrewmansExtinguisherPutsItOut()
        {
            StartAsCaptain();
            var me = PLNetworkManager.Instance.LocalPlayer;
            Until(() => me.AttemptedToMoveDefaultItemsFromLocker, "the crewman's items from his class locker");
            var extinguisher = Assert.IsType<PLPawnItem_FireGun>(me.MyInventory.AllItems.Single(i => i.PawnItemType == EPawnItemType.E_FIREGUN));
            // A drone's heavy hit aimed at the engineering system, as its turret reports it (the turret's ClientShipTakeDamage RPC).
            var drone = PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_WDDRONE1, null);
            Frames(5);
            var engineering = Ship.EngineeringSystem;
            PLServer.Instance.photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, Ship.ShipID, 1500f, false, (int)EDamageType.E_BEAM, 0.5f, engineering.SystemID, drone.ShipID, 0);
            Assert.True(engineering.GetHealthRatio() < 0.5f);
            // It catches fire on the deck by its terminal; the fire spreads.
            var fire = Assert.Single(Ship.AllFires.Values);
            Assert.True(engineering.IsOnFire());
            Assert.InRange(Vector3.Distance(fire.transform.position, engineering.MyInstance.transform.position), 0f, 1.5f);
            Until(() => Ship.CountNonNullFires() > 1, "the fire spreading");

            // The crewman takes his extinguisher in hand by its key and puts the fires out one by one, each from two paces
            // before it, holding the fire button (the test places him there: the bridge's screens ring the spawn closely,
            // and a straight walk to a fire meets them; the way round them is not walked here).
            Press(KeyCode.Alpha1 + extinguisher.EquipID);
            Assert.Same(extinguisher, me.MyInventory.ActiveItem);
            var pawn = PLNetworkManager.Instance.MyLocalPawn;
            while (Ship.CountNonNullFires() > 0)
            {
                var next = Ship.AllFires.Values.Where(f => f != null).OrderBy(f => f.FireID).First();
                pawn.transform.position = next.transform.position + Vector3.up - pawn.HorizontalMouseLook.transform.forward * 2f;
                InputState.Press(KeyCode.Mouse0);
                Frames(2);
                Assert.True(extinguisher.IsPuttingOutFire);
                Until(() => next == null || !next.GetFlamesActive(), "the fire put out");
                InputState.Release(KeyCode.Mouse0);
                Frames(2);
            }
            // The system is no longer on fire once the last of its fire has died down.
            Until(() => !engineering.IsOnFire(), "the engineering system no longer on fire");
            Assert.Equal(0, Ship.CountNonNullFires());
        }
    }
}
