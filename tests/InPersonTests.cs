// In person, in a new crew's game: talking to a resident of the colonial hub's station (the talk key beside him, his
// lines and the crewman's choices in the dialogue menu), picking up a component lying there, a grenade thrown there, the
// station lift's trigger volume, the captain's chair, and liar's dice at the ship's table with a bot (sitting down by
// the use key, a round dealt, a raise by the table's buttons, the bot's answer, leaving by the key); each key pressed
// out of reach does nothing.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class InPersonTests
    {
        static PLPlayer Me => PLNetworkManager.Instance.LocalPlayer;
        static PLPawn MyPawn => PLNetworkManager.Instance.MyLocalPawn;
        static PLDialogueMenu DialogueMenu => PLTabMenu.Instance.DialogueMenu;
        // The prompt at the bottom of the screen, with the action whose key it names (a prompt set each frame shows within
        // three: PLGlobal.SetBottomInfo takes a new one every other frame).
        static string Prompt => PLGlobal.Instance.BottomInfoLabelStringTop;
        static string PromptAction => PLGlobal.Instance.BottomInfoLabelStringTop_InputAction;

        // A campaign as the game reads it from its working folder: what the hub's resident says, and what the crewman may
        // answer (a question he asks aloud, which the resident answers, or goodbye).
        const string Campaign = @"<campaign>
<actorType name=""TheTransmission"" />
<actorType name=""ColonialHubResident"">
 <line><option>Welcome to the hub, spacer.</option>
  <line><option>What is there to see?</option><action type=""1""/><action type=""0""/>
   <line><option>The trading station, mostly.</option></line>
  </line>
  <line><option>Goodbye.</option><action type=""10""/></line>
 </line>
</actorType>
</campaign>";

        // A new crew with that campaign, at the colonial hub, with a keyboard to play with.
        static Keyboard StartCrew()
        {
            BootReturning(data => File.WriteAllText(Path.Combine(data, "default_campaign.xml"), Campaign));
            var keyboard = new Keyboard();
            InputState.AddDevice(keyboard);
            OfflineGameTests.StartNewCrew("Endeavour");
            return keyboard;
        }

        // The crewman teleports from his ship to the hub's station as the ship's teleporter screen sends him (its
        // LoadingScreenExecute: the sub-hub, then the pawn onto the target); the screen itself isn't aboard the Player's
        // ships yet, so its click is not made here.
        static PLDialogueActorInstance TeleportToTheHubStation()
        {
            var station = PLTeleportationLocationInstance.GetTLIWIthSubHubID(9001);
            Me.photonView.RPC("NetworkTeleportToSubHub", PhotonTargets.All, station.SubHubID, 0);
            MyPawn.transform.position = station.AllTTIs[0].transform.position + Vector3.up * 0.2f;
            Frames(5);
            Assert.Same(station, Me.MyCurrentTLI);
            var resident = UnityEngine.Object.FindObjectOfType<PLDialogueActorInstance>();
            Until(() => resident.ActorTypeData != null, "the resident's lines");
            return resident;
        }

        // The crewman turns to face the place with the mouse and holds the forward key until he stands that near it.
        internal static void WalkUpTo(Transform place, float near)
        {
            float Bearing()
            {
                var to = MyPawn.transform.InverseTransformDirection(place.position - MyPawn.transform.position);
                return Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg;
            }
            for (int i = 0; i < 720 && Mathf.Abs(Bearing()) > 1f; i++)
            {
                InputState.SetValue(Mouse.current.delta.x, Mathf.Clamp(Bearing() * 0.2f, -5f, 5f));
                Frames(1);
            }
            InputState.SetValue(Mouse.current.delta.x, 0f);
            InputState.Press(KeyCode.W);
            Until(() => Vector3.ProjectOnPlane(place.position - MyPawn.transform.position, Vector3.up).magnitude < near, "the crewman near " + place.name);
            InputState.Release(KeyCode.W);
            Frames(3);
        }

        [Fact]
        public void TheCrewmanTalksToAResidentOfTheHubAndTheConversationGoesOnByHisChoice()
        {
            var keyboard = StartCrew();
            var resident = TeleportToTheHubStation();
            // He walks up to the resident: within reach, the prompt names the talk key.
            WalkUpTo(resident.transform, 1.5f);
            Assert.Equal("Talk to <Hub Resident>", Prompt);
            Assert.Equal("talk_to_npc", PromptAction);

            Press(keyboard[Key.E]);
            Assert.Same(resident, DialogueMenu.CurrentActorInstance);
            Frames(5);
            Assert.True(DialogueMenu.RootWidget.gameObject.activeSelf);
            Assert.Equal("Hub Resident", DialogueMenu.ActorNameLabel.text);
            Assert.Equal("Welcome to the hub, spacer.", DialogueMenu.DialogueTextLabel.text.Trim());
            var choices = DialogueMenu.AllDisplayedDialogueChoiceActors;
            Assert.Equal(new[] { "What is there to see?", "Goodbye.", "[End Conversation]" }, choices.Select(c => c.ChoiceLeft.text));

            // He picks his question: he asks it, the resident answers, and the menu offers what follows.
            choices.First(c => c.ChoiceLeft.text == "What is there to see?").GetComponent<Button>().OnPointerClick(null);
            Frames(60);
            Assert.Contains("What is there to see?", DialogueMenu.DialogueTextRightLabel.text);
            Assert.Equal(new[] { "Welcome to the hub, spacer.", "The trading station, mostly." },
                DialogueMenu.DialogueTextLabel.text.Split('\n').Select(l => l.Trim()).Where(l => l != ""));
            Assert.Equal(new[] { "[End Conversation]" }, DialogueMenu.AllDisplayedDialogueChoiceActors.Select(c => c.ChoiceLeft.text));
            Assert.Same(resident, DialogueMenu.CurrentActorInstance);
        }

        [Fact]
        public void TheTalkKeyWithNobodyWithinReachStartsNoConversation()
        {
            var keyboard = StartCrew();
            var resident = TeleportToTheHubStation();
            // The resident stands five paces from where the teleport lands, farther than he hears.
            Assert.True(Vector3.Distance(resident.transform.position, MyPawn.transform.position) > resident.MaxRange);
            Assert.Equal("", Prompt);

            Press(keyboard[Key.E]);
            Frames(5);
            Assert.Null(DialogueMenu.CurrentActorInstance);
            Assert.False(DialogueMenu.RootWidget.gameObject.activeSelf);
        }

        [Fact]
        public void TheCrewmanPicksUpAComponentLyingOnTheStationIntoHisShipsCargo()
        {
            var keyboard = StartCrew();
            TeleportToTheHubStation();
            var pickup = UnityEngine.Object.FindObjectOfType<PLPickupComponent>();
            var cargo = PLEncounterManager.Instance.PlayerShip.MyStats.GetSlot(ESlotType.E_COMP_CARGO);
            Assert.Empty(cargo);
            WalkUpTo(pickup.transform, 1f);
            Assert.Equal("pick up <" + pickup.GetCompName() + ">", Prompt);
            Assert.Equal("pickup_item", PromptAction);

            Press(keyboard[Key.E]);
            Assert.True(pickup.PickedUp);
            Assert.False(pickup.VisibleObject.activeSelf);
            Assert.Equal(pickup.GetCompName(), Assert.Single(cargo).GetItemName(false));
            // Nothing is left to pick up: the prompt goes (PLGlobal clears one not set for ten frames).
            Frames(12);
            Assert.Equal("", Prompt);
        }

        [Fact]
        public void AGrenadeTheCrewmanThrowsSticksWhereItLandsAndBurstsThereAtHisCommand()
        {
            var keyboard = StartCrew();
            var resident = TeleportToTheHubStation();
            // He picks up the heal grenade launcher lying on the station, equips it to a free slot on the tab menu's inventory
            // page and takes it in hand by its key.
            WalkUpTo(UnityEngine.Object.FindObjectOfType<PLPickupObject>().transform, 1f);
            Assert.Equal("pick up <Heal Grenade Launcher>", Prompt);
            Press(keyboard[Key.E]);
            var launcher = Assert.Single(Me.MyInventory.AllItems.OfType<PLPawnItem_HealGrenade>());
            var tab = PLTabMenu.Instance;
            Press(KeyCode.Tab);
            tab.SelectTab(2);
            Frames(2);
            CrewTests.ItemRow(tab.InventoryGrid, launcher.GetItemName(false)).Select();
            Frames(2);
            Click(tab.UseItemButton);
            Frames(2);
            Click(tab.Slots.First(s => s.text.EndsWith("(EMPTY)")).GetComponent<Button>());
            Frames(2);
            Press(KeyCode.Escape);
            Press(KeyCode.Alpha1 + launcher.EquipID);
            Assert.Same(launcher, Me.MyInventory.ActiveItem);

            // He turns back to the resident, a step towards him, and fires: the grenade flies, falls to the station's floor and
            // sticks where it lands.
            WalkUpTo(resident.transform, 8f);
            Press(KeyCode.Mouse0);
            var grenade = UnityEngine.Object.FindObjectOfType<PLHealGrenadeInstance>();
            Assert.True(grenade != null, "the thrown grenade");
            var body = grenade.GetComponent<Rigidbody>();
            Until(() => body.isKinematic, "the grenade stuck");
            var landed = grenade.transform.position;
            float floor = MyPawn.transform.position.y - 1f;
            Assert.InRange(landed.y, floor, floor + 0.2f);
            Frames(10);
            Assert.Equal(landed, grenade.transform.position);
            // His alternate fire bursts it there.
            Press(KeyCode.Mouse1);
            Assert.True(grenade == null);
            Assert.Equal(landed, GameObject.Find("HealGrenadeBurst(Clone)").transform.position);
        }

        [Fact]
        public void TheStationsLiftVolumeTakesTheCrewmanWalkingIntoItAndLetsHimGo()
        {
            var keyboard = StartCrew();
            var resident = TeleportToTheHubStation();
            var lift = UnityEngine.Object.FindObjectOfType<PLBaseTransformVolume>();
            Assert.NotSame(lift.Base, MyPawn.AltBase);
            // Walking into the lift's volume makes the lift his base; walking out of it again, none.
            WalkUpTo(lift.transform, 0.5f);
            Assert.Same(lift.Base, MyPawn.AltBase);
            WalkUpTo(resident.transform, 1.5f);
            Assert.Null(MyPawn.AltBase);
        }

        [Fact]
        public void TheCaptainSitsInHisChairAndStandsUpByTheUseKey()
        {
            var keyboard = StartCrew();
            var ship = (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
            var chair = ship.MyStats.GetShipComponent<PLCaptainsChair>(ESlotType.E_COMP_CAPTAINS_CHAIR, false);
            Until(() => chair.MyInstance != null, "the captain's chair");
            WalkUpTo(chair.MyInstance.transform, 1f);
            Assert.Equal("use <" + chair.GetItemName(false) + ">", Prompt);

            Press(keyboard[Key.E]);
            Assert.True(Me.IsSittingInCaptainsChair());
            Assert.Equal(chair.MyInstance.MalePawnPivot.position, MyPawn.transform.position);
            Frames(3);
            Assert.Equal("stand up", Prompt);
            Press(keyboard[Key.E]);
            Assert.False(Me.IsSittingInCaptainsChair());
            Assert.Equal(-1, ship.CaptainsChairPlayerID);
        }

        // Runs frames until done holds, for at most 20 s of real time: the table's turns run on the server clock, which an
        // offline game takes from the machine (PLServer.GetEstimatedServerMs).
        static void UntilRealTime(Func<bool> done, string what)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 20)
            {
                Frames(1);
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(done(), "waited in vain for " + what);
        }

        // The captain adds a pilot bot from the crew list; at ease (the new crew's standing order), the bot sits down at
        // the ship's dice table once a game is on.
        static PLPlayer AddBot(Keyboard keyboard)
        {
            Press(keyboard[Key.Tab]);
            PLTabMenu.Instance.PlayerInfoDisplays.SelectMany(r => r.Buttons).First(b => b.m_Label.gameObject.activeSelf && b.m_Label.text == "Add PiBot")
                .GetComponent<PLUnityUIHoverButton>().OnPointerClick(null);
            Frames(5);
            Press(keyboard[Key.Tab]);
            var bot = Assert.Single(PLServer.Instance.AllPlayers, p => p != null && p.IsBot);
            Until(() => bot.GetPawn() != null, "the bot's pawn");
            return bot;
        }

        // A table's button, clicked.
        static void ClickOn(Image button)
        {
            button.GetComponent<Button>().OnPointerClick(null);
            Frames(2);
        }

        [Fact]
        public void ACrewmanPlaysARoundOfLiarsDiceWithABotAndLeavesTheTableByTheKey()
        {
            var keyboard = StartCrew();
            var bot = AddBot(keyboard);
            var ship = (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
            Until(() => ship.GetLiarsDice() != null, "the ship's dice table");
            var dice = ship.GetLiarsDice();
            // The crew's spawn is within reach of the table: the prompt names the use key.
            Frames(3);
            Assert.Equal("use <Liar's Dice>", Prompt);
            Assert.Equal("activate_station", PromptAction);

            Press(keyboard[Key.E]);
            Assert.Same(dice, Me.CurrentlyInLiarsDiceGame);
            Assert.Equal(ship.GetSitRefForPlayer(Me, dice).position + Vector3.up, MyPawn.transform.position);
            // A first game shows its rules; he confirms them. The bot joins him and a round is dealt: five dice each.
            Assert.IsType<PLLiarsDiceRulesMenu>(Top);
            Click("Confirm");
            Until(() => bot.CurrentlyInLiarsDiceGame == dice, "the bot at the table");
            Until(() => Me.DiceGame_DealtIn && bot.DiceGame_DealtIn, "the round dealt");
            Assert.Equal(5, Me.LocalGame_MyDice.Count);
            Assert.Equal(5, bot.LocalGame_MyDice.Count);

            // On his turn (the bot may bid first) he raises the count of the bid by one and bids it.
            UntilRealTime(() => dice.GetCurrentTurn_PlayerID() == Me.GetPlayerID() && dice.States[1].activeSelf, "his turn");
            int count = int.Parse(dice.CurrentBetCount.text);
            ClickOn(dice.PreviewCountButtonImage_Up);
            Assert.Equal((count + 1).ToString(), dice.CurrentBetCount.text);
            ClickOn(dice.RaiseButtonImage);
            Assert.Contains("Tester </color> has raised the bid to " + (count + 1) + " x ", dice.TitleText.text);
            Assert.Equal(bot.GetPlayerID(), dice.GetCurrentTurn_PlayerID());
            // The bot answers: it raises on or challenges his bid.
            UntilRealTime(() => dice.TitleText.text.Contains("PiBot </color> has"), "the bot's answer");

            // The cancel key takes him from the table back to where he stood.
            Press(keyboard[Key.Escape]);
            Assert.Null(Me.CurrentlyInLiarsDiceGame);
            Assert.Equal(MyPawn.LastPositionOutOfLiarsDiceGame, MyPawn.transform.position);
        }

        [Fact]
        public void TheUseKeyOutOfReachOfTheDiceTableSeatsNobody()
        {
            var keyboard = StartCrew();
            var ship = (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
            Until(() => ship.GetLiarsDice() != null, "the ship's dice table");
            var dice = ship.GetLiarsDice();
            // He steps back from the table (holding the back key), out of its reach.
            InputState.Press(KeyCode.S);
            Until(() => Vector3.ProjectOnPlane(dice.transform.position - MyPawn.transform.position, Vector3.up).magnitude > 4f, "the crewman away from the table");
            InputState.Release(KeyCode.S);
            // The table's prompt goes (PLGlobal clears one not set for ten frames).
            Frames(12);
            Assert.Equal("", Prompt);

            Press(keyboard[Key.E]);
            Assert.Null(Me.CurrentlyInLiarsDiceGame);
            Assert.Empty(PLNetworkManager.Instance.MainMenu.ActiveMenus);
        }
    }
}
