// In person, in a new crew's game: talking to a resident of the colonial hub's station (the talk key beside him, his
// lines and the crewman's choices in the dialogue menu), picking up a component lying there, a grenade thrown there, the
// station lift's trigger volume, the captain's chair, and liar's dice at the ship's table with a bot (sitting down by
// the use key, a round dealt, a raise by the table's buttons, the bot's answer, leaving by the key); each key pressed
// out of reach does nothing. The ship's hold and the station's fittings: scrap processed by its key and spent at the
// Interceptor's hull-heal switch, the ammo refill's supply and clip, a battery put in its input, the neural rewriter, the
// weapons upgrade station taking and giving back an item, a dropped item picked up again.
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
        /// <summary>
        /// The name of the input action whose key the prompt shows.
        /// </summary>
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
            // The campaign is written before the boot so the game reads it in place of the
            // built-in one.
            BootReturning(data => File.WriteAllText(Path.Combine(data, "default_campaign.xml"), Campaign));
            var keyboard = new Keyboard();
            // The keyboard is added before the crew starts, so the game reads it from the first
            // frame.
            InputState.AddDevice(keyboard);
            OfflineGameTests.StartNewCrew("Endeavour");
            return keyboard;
        }

        // The crewman beams from his ship to the hub's station by the ship's teleporter screen.
        static PLDialogueActorInstance TeleportToTheHubStation()
        {
            TeleportTo(PLTeleportationLocationInstance.GetTLIWIthSubHubID(9001));
            // Assumes the resident is the station's only dialogue actor.
            var resident = UnityEngine.Object.FindObjectOfType<PLDialogueActorInstance>();
            // The actor's lines load some frames after the crewman arrives.
            Until(() => resident.ActorTypeData != null, "the resident's lines");
            return resident;
        }

        // The beam to the location (a ship's interior or the hub's station), onto its target, by the teleporter screen where
        // the crewman is.
        static void TeleportTo(PLTeleportationLocationInstance location)
        {
            TeleportTests.Beam(location);
            Frames(5);
            // Same: the crewman's current location must be this very instance.
            Assert.Same(location, Me.MyCurrentTLI);
        }

        // The crewman turns to face the place with the mouse and holds the forward key until he stands that near it.
        internal static void WalkUpTo(Transform place, float near) => WalkUpTo(place.position, near, place.name);
        // The mouse's move this frame that turns him towards the place; true once he faces it.
        internal static bool TurnTowards(Vector3 place)
        {
            // The direction to the place in the pawn's own axes, x to his right and z ahead.
            var to = MyPawn.transform.InverseTransformDirection(place - MyPawn.transform.position);
            // Zero is dead ahead, positive to the right, e.g. to = (1, 0, 1) gives 45 degrees.
            float bearing = Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg;
            // The mouse moves 0.2 per degree, clamped to 5: 45 degrees give 5 (clamped from 9), 10
            // degrees give 2. Within a degree it stops, so he does not swing to and fro.
            InputState.SetValue(Mouse.current.delta.x, Mathf.Abs(bearing) > 1f ? Mathf.Clamp(bearing * 0.2f, -5f, 5f) : 0f);
            return Mathf.Abs(bearing) <= 1f;
        }
        internal static void WalkUpTo(Vector3 place, float near, string what)
        {
            // At most 720 frames of turning. After that he walks even if he does not yet face the
            // place.
            for (int i = 0; i < 720 && !TurnTowards(place); i++) Frames(1);
            // The mouse is stilled so he does not keep turning as he walks.
            InputState.SetValue(Mouse.current.delta.x, 0f);
            InputState.Press(KeyCode.W);
            // Only horizontal distance counts, so the height between his pivot and the place
            // cannot keep him walking.
            Until(() => Vector3.ProjectOnPlane(place - MyPawn.transform.position, Vector3.up).magnitude < near, "the crewman near " + what);
            InputState.Release(KeyCode.W);
            // Three frames after stopping, so a prompt set each frame shows before the caller
            // reads it.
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
            // The actor is set on the key press. The menu shows a few frames later.
            Assert.Same(resident, DialogueMenu.CurrentActorInstance);
            Frames(5);
            Assert.True(DialogueMenu.RootWidget.gameObject.activeSelf);
            Assert.Equal("Hub Resident", DialogueMenu.ActorNameLabel.text);
            Assert.Equal("Welcome to the hub, spacer.", DialogueMenu.DialogueTextLabel.text.Trim());
            var choices = DialogueMenu.AllDisplayedDialogueChoiceActors;
            // The menu adds "[End Conversation]" after the campaign's options.
            Assert.Equal(new[] { "What is there to see?", "Goodbye.", "[End Conversation]" }, choices.Select(c => c.ChoiceLeft.text));

            // He picks his question: he asks it, the resident answers, and the menu offers what follows.
            choices.First(c => c.ChoiceLeft.text == "What is there to see?").GetComponent<Button>().OnPointerClick(null);
            // The answer is written over frames.
            Frames(60);
            Assert.Contains("What is there to see?", DialogueMenu.DialogueTextRightLabel.text);
            // The resident's lines accumulate one per line. Blank lines are dropped before
            // comparing.
            Assert.Equal(new[] { "Welcome to the hub, spacer.", "The trading station, mostly." },
                DialogueMenu.DialogueTextLabel.text.Split('\n').Select(l => l.Trim()).Where(l => l != ""));
            // The answer has no follow-up lines, so only the menu's own end choice remains.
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
            // Single: exactly one shield component lies on the station.
            var pickup = UnityEngine.Object.FindObjectsOfType<PLPickupComponent>().Single(p => p.ItemType == ESlotType.E_COMP_SHLD);
            var cargo = PLEncounterManager.Instance.PlayerShip.MyStats.GetSlot(ESlotType.E_COMP_CARGO);
            // An empty cargo at the start makes the Single below the picked-up component.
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
            WalkUpTo(UnityEngine.Object.FindObjectsOfType<PLPickupObject>().Single(p => p.ItemType == EPawnItemType.E_HEAL_GRENADE).transform, 1f);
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
            // The first slot whose caption ends in "(EMPTY)". First throws if none is free.
            Click(tab.Slots.First(s => s.text.EndsWith("(EMPTY)")).GetComponent<Button>());
            Frames(2);
            // Escape closes the tab menu so the number key reaches the game.
            Press(KeyCode.Escape);
            Press(KeyCode.Alpha1 + launcher.EquipID);
            Assert.Same(launcher, Me.MyInventory.ActiveItem);

            // He turns back to the resident, some 8 m off, and fires: the grenade flies, falls to the station's floor and sticks
            // where it lands.
            WalkUpTo(resident.transform, 8f);
            Press(KeyCode.Mouse0);
            var grenade = UnityEngine.Object.FindObjectOfType<PLHealGrenadeInstance>();
            Assert.True(grenade != null, "the thrown grenade");
            var body = grenade.GetComponent<Rigidbody>();
            // A kinematic body means the grenade has stuck.
            Until(() => body.isKinematic, "the grenade stuck");
            var landed = grenade.transform.position;
            // The floor is taken as 1 unit below his pivot. The grenade must rest within 0.2 above
            // it.
            float floor = MyPawn.transform.position.y - 1f;
            Assert.InRange(landed.y, floor, floor + 0.2f);
            Frames(10);
            // Exact equality: a stuck grenade must not move at all.
            Assert.Equal(landed, grenade.transform.position);
            // His alternate fire bursts it there.
            Press(KeyCode.Mouse1);
            // Unity's == treats the destroyed grenade as null.
            Assert.True(grenade == null);
            // The burst must appear at the exact landing point.
            Assert.Equal(landed, GameObject.Find("HealGrenadeBurst(Clone)").transform.position);
        }

        [Fact]
        public void TheStationsLiftVolumeTakesTheCrewmanWalkingIntoItAndLetsHimGo()
        {
            var keyboard = StartCrew();
            var resident = TeleportToTheHubStation();
            var lift = UnityEngine.Object.FindObjectOfType<PLBaseTransformVolume>();
            // Before he enters the volume, the lift must not be his base.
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
            // Seated, he is placed exactly at the chair's pivot.
            Assert.Equal(chair.MyInstance.MalePawnPivot.position, MyPawn.transform.position);
            Frames(3);
            Assert.Equal("stand up", Prompt);
            Press(keyboard[Key.E]);
            Assert.False(Me.IsSittingInCaptainsChair());
            // -1 means nobody sits in the chair.
            Assert.Equal(-1, ship.CaptainsChairPlayerID);
        }

        // Runs frames until done holds, for at most 20 s of real time: the table's turns run on the server clock, which an
        // offline game takes from the machine (PLServer.GetEstimatedServerMs).
        static void UntilRealTime(Func<bool> done, string what)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // The sleep lets real time pass between frames. The wait is capped at 20 s.
            while (!done() && watch.Elapsed.TotalSeconds < 20)
            {
                Frames(1);
                System.Threading.Thread.Sleep(5);
            }
            // done is checked once more, so a condition met at the cap still passes.
            Assert.True(done(), "waited in vain for " + what);
        }

        // The captain adds a pilot bot from the crew list; at ease (the new crew's standing order), the bot sits down at
        // the ship's dice table once a game is on.
        static PLPlayer AddBot(Keyboard keyboard, string button = "Add PiBot")
        {
            // Tab opens the crew list, and the second Tab below closes it.
            Press(keyboard[Key.Tab]);
            // Only buttons whose label is shown count. First throws if no shown button has the
            // caption.
            PLTabMenu.Instance.PlayerInfoDisplays.SelectMany(r => r.Buttons).First(b => b.m_Label.gameObject.activeSelf && b.m_Label.text == button)
                .GetComponent<PLUnityUIHoverButton>().OnPointerClick(null);
            Frames(5);
            Press(keyboard[Key.Tab]);
            // Null entries of AllPlayers are skipped. Single requires exactly one bot.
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
            // He is seated one unit above the table's sit point for him.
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
            // The bid count as the table shows it, before the raise.
            int count = int.Parse(dice.CurrentBetCount.text);
            ClickOn(dice.PreviewCountButtonImage_Up);
            Assert.Equal((count + 1).ToString(), dice.CurrentBetCount.text);
            ClickOn(dice.RaiseButtonImage);
            // The title names him "Tester" after a closing colour tag.
            Assert.Contains("Tester </color> has raised the bid to " + (count + 1) + " x ", dice.TitleText.text);
            // After the raise, the turn passes to the bot.
            Assert.Equal(bot.GetPlayerID(), dice.GetCurrentTurn_PlayerID());
            // The bot answers: it raises on or challenges his bid.
            UntilRealTime(() => dice.TitleText.text.Contains("PiBot </color> has"), "the bot's answer");

            // The cancel key takes him from the table back to where he stood.
            Press(keyboard[Key.Escape]);
            Assert.Null(Me.CurrentlyInLiarsDiceGame);
            // Leaving restores the exact position he had before he sat down.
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
            // More than 4 units away horizontally takes him out of the table's reach.
            Until(() => Vector3.ProjectOnPlane(dice.transform.position - MyPawn.transform.position, Vector3.up).magnitude > 4f, "the crewman away from the table");
            InputState.Release(KeyCode.S);
            // The table's prompt goes (PLGlobal clears one not set for ten frames).
            Frames(12);
            Assert.Equal("", Prompt);

            Press(keyboard[Key.E]);
            Assert.Null(Me.CurrentlyInLiarsDiceGame);
            // The key must open no menu either.
            Assert.Empty(PLNetworkManager.Instance.MainMenu.ActiveMenus);
        }

        [Fact]
        public void ScrapFromTheStationIsProcessedInTheHoldAndTheInterceptorsHullHealSwitchSpendsIt()
        {
            // A veteran's crew of the Interceptor (an ending reached unlocks it), at the colonial hub.
            BootReturning(LevelTests.VeteranProgress);
            var keyboard = new Keyboard();
            InputState.AddDevice(keyboard);
            LevelTests.StartCrewOf(10);
            var ship = (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
            // He picks up the scrap lying on the station and, back aboard, walks up to it in the hold: the prompt names the
            // process scrap key, which turns it into processed scrap.
            TeleportTo(PLTeleportationLocationInstance.GetTLIWIthSubHubID(9001));
            WalkUpTo(UnityEngine.Object.FindObjectsOfType<PLPickupComponent>().Single(p => p.ItemType == ESlotType.E_COMP_SCRAP).transform, 1f);
            Press(keyboard[Key.E]);
            // Single: the scrap must be the only cargo.
            var scrap = Assert.IsType<PLScrapCargo>(Assert.Single(ship.MyStats.GetCargo()));
            TeleportTo(ship.MyTLI);
            // The hold's cargo bases are indexed by the cargo's SortID.
            WalkUpTo(ship.CargoBases[scrap.SortID].transform, 1f);
            Assert.Equal("process <Scrap>", Prompt);
            Assert.Equal("process_scrap", PromptAction);
            Press(keyboard[Key.R]);
            Assert.Empty(ship.MyStats.GetCargo());
            // One scrap processed gives one processed scrap.
            Assert.Equal(1, (int)PLServer.Instance.CurrentUpgradeMats);

            // The hull-heal switch spends it on a damaged hull only: pulled with the hull whole, its light flashes.
            var heal = ship.HullHealSwitch;
            WalkUpTo(heal.transform, 1f);
            Assert.Equal("use <Hull Heal Switch>", Prompt);
            Assert.Equal(Color.green, heal.MyLight.color);
            Press(keyboard[Key.E]);
            Assert.NotEqual(Color.green, heal.MyLight.color);
            // The pull on a whole hull spends nothing.
            Assert.Equal(1, (int)PLServer.Instance.CurrentUpgradeMats);
            // A drone's hit on the hull, as its turret reports it (the turret's ClientShipTakeDamage RPC); the switch heals it.
            var drone = PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_WDDRONE1, null);
            Frames(5);
            PLServer.Instance.photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, ship.ShipID, 400f, false, (int)EDamageType.E_BEAM, 0.5f, -1, drone.ShipID, 0);
            float hull = ship.MyHull.Current;
            Assert.True(hull < ship.MyStats.HullMax);
            Press(keyboard[Key.E]);
            // One pull heals 200, capped at the maximum, e.g. 600 of 1000 gives 800, and 950 gives
            // 1000.
            Assert.Equal(Mathf.Min(hull + 200f, ship.MyStats.HullMax), ship.MyHull.Current);
            // That pull spends the one processed scrap.
            Assert.Equal(0, (int)PLServer.Instance.CurrentUpgradeMats);
        }

        [Fact]
        public void TheCrewmanTakesAnAmmoClipFromTheAmmoRefillThatRefillsHisWeapon()
        {
            var keyboard = StartCrew();
            var ship = (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
            // The scientist's heal beam pistol fires ammo: the captain has a scientist bot send it to him from the
            // inventory page (the bot's inventory, the pistol's Send, the captain among those to send it to).
            var bot = AddBot(keyboard, "Add SciBot");
            // The bot's items arrive some frames after the bot.
            Until(() => bot.MyInventory.AllItems.Any(i => i.UsesAmmo), "the bot's items");
            // Single: the scientist bot carries exactly one item that uses ammo.
            var pistol = bot.MyInventory.AllItems.Single(i => i.UsesAmmo);
            CrewTests.OpenTabMenu();
            PLTabMenu.Instance.SelectTab(2);
            // The first bot button is the only bot's inventory.
            Click(PLTabMenu.Instance.BotInvBtns[0]);
            CrewTests.ItemRow(PLTabMenu.Instance.EquipmentGrid, pistol.GetItemName(false)).Select();
            Frames(2);
            // The Send button is found by its caption beside the use button.
            Click(PLTabMenu.Instance.UseItemButton.transform.parent.gameObject, "Send");
            Frames(2);
            // The first send target is the captain, the only other player.
            Click(PLTabMenu.Instance.SendItem_Targets[0].GetComponent<Button>());
            Frames(5);
            Assert.Contains(pistol, Me.MyInventory.AllItems);
            // He equips it to slot 5 (Equip, the slot), takes it in hand by its key and fires it (holding the fire button).
            Click(PLTabMenu.Instance.EditPlayerInvBtn_Reset);
            CrewTests.ItemRow(PLTabMenu.Instance.InventoryGrid, pistol.GetItemName(false)).Select();
            Frames(2);
            Click(PLTabMenu.Instance.UseItemButton);
            // Slots[4] is slot 5, the one the Digit5 key takes in hand.
            Click(PLTabMenu.Instance.Slots[4].GetComponent<Button>());
            Press(keyboard[Key.Tab]);
            Press(keyboard[Key.Digit5]);
            Assert.Same(pistol, Me.MyInventory.ActiveItem);
            InputState.PressMouse(0);
            Frames(60);
            InputState.ReleaseMouse(0);
            Frames(2);
            int fired = pistol.AmmoCurrent;
            // At least one shot was fired, so the refill has something to top up.
            Assert.True(fired < pistol.AmmoMax);

            // The engineer loads a fuel capsule from the coolant screen and the warp fuel boost lever recharges the programs
            // with it: the ammo refill has a clip again.
            var refill = ship.MyAmmoRefills.Single();
            // No clip before the fuel boost.
            Assert.False(refill.ClipAvailable);
            ScreenTests.Click(ScreenTests.Screen<PLEngineerCoolantScreen>(), "LoadFuel");
            Until(() => ship.WarpCapsuleIsLoaded, "the fuel capsule loaded");
            ScreenTests.Pull(ship.WarpFuelBoostLever);
            Assert.True(refill.ClipAvailable);
            // At the refill his pistol's ammo is topped up from its supply, and the prompt names the pickup key for the clip.
            WalkUpTo(refill.transform, 1f);
            // The refill tops up the pistol while he stands by it, drawing its supply below 1.
            Until(() => pistol.AmmoCurrent == pistol.AmmoMax, "the pistol refilled");
            Assert.True(refill.SupplyAmount < 1f);
            Assert.Equal("pick up <Ammo Clip>", Prompt);
            Press(keyboard[Key.E]);
            Assert.False(refill.ClipAvailable);
            Assert.Contains(Me.MyInventory.AllItems, i => i.PawnItemType == EPawnItemType.E_AMMO_CLIP);
        }

        [Fact]
        public void AtTheStationTheCrewmanPutsABatteryInItsInputAndTheNeuralRewriterResetsHisTalents()
        {
            var keyboard = StartCrew();
            // The crew has levelled up (as CrewTests levels it); he ranks a talent on the talents page.
            CrewTests.LevelUp();
            CrewTests.OpenTabMenu();
            PLTabMenu.Instance.SetCrewPage(1);
            Frames(2);
            CrewTests.TalentRow("Health Boost").OnPointerClick(null);
            Frames(2);
            Press(keyboard[Key.Tab]);
            Assert.Equal(1, (int)Me.Talents[(int)ETalents.HEALTH_BOOST]);
            TeleportToTheHubStation();
            // He picks up the battery lying there; at the battery input the prompt names the use key, which puts it in.
            WalkUpTo(UnityEngine.Object.FindObjectsOfType<PLPickupObject>().Single(p => p.ItemType == EPawnItemType.E_BATTERY).transform, 1f);
            Press(keyboard[Key.E]);
            var battery = Assert.IsType<PLPawnItem_Battery>(Me.MyInventory.AllItems.Single(i => i.PawnItemType == EPawnItemType.E_BATTERY));
            var input = UnityEngine.Object.FindObjectOfType<PLBatteryInput>();
            // Red before the battery, green after it.
            Assert.Equal(Color.red, input.StatusLight.color);
            WalkUpTo(input.transform, 1f);
            Assert.Equal("use <Battery>", Prompt);
            Assert.Equal("activate_station", PromptAction);
            Press(keyboard[Key.E]);
            Assert.True(input.CurrentStatus);
            Assert.Equal(Color.green, input.StatusLight.color);
            Assert.DoesNotContain(battery, Me.MyInventory.AllItems);
            // The neural rewriter beside it resets his talents: the point is his to spend again.
            WalkUpTo(UnityEngine.Object.FindObjectOfType<PLNeuralRewriter>().transform, 1f);
            Assert.Equal("use <Neural Rewriter>", Prompt);
            Press(keyboard[Key.E]);
            Assert.Equal(0, (int)Me.Talents[(int)ETalents.HEALTH_BOOST]);
            Assert.Equal(2, (int)Me.TalentPointsAvailable);
        }

        [Fact]
        public void AnItemIsPlacedInTheWeaponsUpgradeStationAndTakenBackAndADroppedItemIsPickedUpAgain()
        {
            var keyboard = StartCrew();
            var ship = (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
            // Another crewman's client in the room sees what the crewman does (through the network stand-in).
            var other = RemoteClients.Join("Other");
            var pistol = CrewTests.StartingPistol();
            Press(KeyCode.Alpha1 + pistol.EquipID);
            Assert.Same(pistol, Me.MyInventory.ActiveItem);
            // At the weapons upgrade station the prompt offers to place the item in his hand there, and then to take it back.
            WalkUpTo(ship.WeapUpgradeUIWorldRoot, 1f);
            Assert.Equal("place <Phase Pistol>", Prompt);
            Press(keyboard[Key.E]);
            Assert.DoesNotContain(pistol, Me.MyInventory.AllItems);
            // The locker records the item by its hash. 0 below means it is empty.
            Assert.Equal(pistol.getHash(), ship.WeapUpgrade_PawnItemInLockerHash);
            Frames(3);
            Assert.Equal("pick up <Phase Pistol>", Prompt);
            Press(keyboard[Key.E]);
            Assert.Equal(0u, ship.WeapUpgrade_PawnItemInLockerHash);
            // The pistol handed back is looked up again by type rather than assumed to be the same
            // object.
            pistol = Me.MyInventory.AllItems.Single(i => i.PawnItemType == EPawnItemType.E_PHASEPISTOL);

            // Unequipped and dropped from the inventory page, it lies on the deck; the pickup key takes it back, and the
            // other crewman sees him pick it up.
            CrewTests.OpenTabMenu();
            PLTabMenu.Instance.SelectTab(2);
            Frames(2);
            CrewTests.ItemRow(PLTabMenu.Instance.EquipmentGrid, "Phase Pistol").Select();
            Frames(2);
            // Discard is clicked twice: on the equipment grid, which takes the pistol off, then on
            // the inventory grid, which drops it.
            Click(PLTabMenu.Instance.DiscardItemButton);
            CrewTests.ItemRow(PLTabMenu.Instance.InventoryGrid, "Phase Pistol").Select();
            Frames(2);
            Click(PLTabMenu.Instance.DiscardItemButton);
            Press(keyboard[Key.Tab]);
            Assert.DoesNotContain(pistol, Me.MyInventory.AllItems);
            var dropped = Assert.Single(ship.AllPlayerDroppedItems);
            WalkUpTo(dropped.Position, 1f, "the dropped pistol");
            Assert.Equal("pick up <Phase Pistol>", Prompt);
            Press(keyboard[Key.E]);
            Assert.Empty(ship.AllPlayerDroppedItems);
            Assert.Contains(Me.MyInventory.AllItems, i => i.PawnItemType == EPawnItemType.E_PHASEPISTOL);
            // The other client must have received the pickup animation call for his pawn's view.
            Assert.Contains(RemoteClients.Received(other), r => r.MethodName == "Anim_Pickup" && r.ViewID == MyPawn.photonView.viewID);
        }
    }
}
