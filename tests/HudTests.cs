// The HUD in a new crew's game, read from its own labels: the use prompt by a station, the captain's order, the crewman's
// health as a fire burns him, and the item in his hand.
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class HudTests
    {
        static PLInGameUI Hud => PLInGameUI.Instance;
        /// <summary>
        /// The part before '/' of the label, e.g. "87/100" gives 87. A non-numeric label throws
        /// FormatException.
        /// </summary>
        static int Health => int.Parse(Hud.HealthValueLabel.text.Split('/')[0]);

        [Fact]
        public void TheHudShowsTheUsePromptTheCaptainsOrderTheCrewmansHealthAndTheItemInHisHand()
        {
            BootReturning();
            var keyboard = new Keyboard();
            // The keyboard is added before the crew starts, so the game sees it from the first
            // frame.
            InputState.AddDevice(keyboard);
            OfflineGameTests.StartNewCrew("Endeavour");
            var me = PLNetworkManager.Instance.LocalPlayer;
            var ship = (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
            var chair = ship.MyStats.GetShipComponent<PLCaptainsChair>(ESlotType.E_COMP_CAPTAINS_CHAIR, false);
            // The chair's instance is spawned over frames after the crew starts.
            Until(() => chair.MyInstance != null, "the captain's chair");

            // By his chair the HUD prompts its use; he sits down and stands up by the use key.
            InPersonTests.WalkUpTo(chair.MyInstance.transform, 1f);
            Assert.Equal("use <" + chair.GetItemName(false) + ">", Hud.BottomInfoLabelTop.text);
            Press(keyboard[Key.E]);
            Assert.True(me.IsSittingInCaptainsChair());
            Press(keyboard[Key.E]);
            Assert.False(me.IsSittingInCaptainsChair());

            // The order he gives from the order menu (shown while its key is held) shows as the crew's current orders.
            Assert.Equal("At Ease", Hud.CurrentOrdersLabel.text);
            // The order menu shows only while O is held, so its button is clicked between the
            // press and the release.
            InputState.Press(KeyCode.O);
            Frames(2);
            // The fifth order button. The label checked below names the order it gives.
            PLTabMenu.Instance.CaptainOrderGridButtons[4].OnPointerClick(null);
            InputState.Release(KeyCode.O);
            Frames(5);
            Assert.Equal("Offensive Attack", Hud.CurrentOrdersLabel.text);

            // A drone's heavy hit on the engineering system sets its terminal's deck on fire (the turret's
            // ClientShipTakeDamage RPC, as its hit reports it). He walks there round the ring of screens (past its left,
            // out of the chair's reach: the prompt goes), and the fire burns him.
            var drone = PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_WDDRONE1, null);
            Frames(5);
            PLServer.Instance.photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, ship.ShipID, 1500f, false, (int)EDamageType.E_BEAM, 0.5f, ship.EngineeringSystem.SystemID, drone.ShipID, 0);
            // The hit must start exactly one fire.
            var fire = Assert.Single(ship.AllFires.Values);
            int health = Health;
            // The HUD label must match the pawn's health rounded, e.g. 86.6 shows 87.
            Assert.Equal(health, Mathf.RoundToInt(PLNetworkManager.Instance.MyLocalPawn.Health));
            // A point 6.5 units to the interior's left and 2 back, out of the chair's reach, so
            // that its prompt clears.
            InPersonTests.WalkUpTo(ship.InteriorStatic.transform.TransformPoint(new Vector3(-6.5f, 0f, -2f)), 1f, "the ring's left");
            Frames(12);
            // Twelve frames let PLGlobal clear a prompt not set for ten.
            Assert.Equal("", Hud.BottomInfoLabelTop.text);
            InPersonTests.WalkUpTo(fire.transform, 1f);
            Until(() => Health < health, "the fire's burn on the HUD");

            // He takes his pistol in hand by its key: the HUD's item list shows it as the one in hand.
            var pistol = CrewTests.StartingPistol();
            Assert.DoesNotContain("<size=20> Phase Pistol ", Hud.ActiveItemLabel.text);
            // Key 1 is EquipID 0, and the label counts from 1, e.g. EquipID 2 is key 3 and shows
            // "3".
            Press(KeyCode.Alpha1 + pistol.EquipID);
            Assert.Contains("<size=20> Phase Pistol  " + (pistol.EquipID + 1) + "</size>", Hud.ActiveItemLabel.text);
        }
    }
}
