using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    /// <summary>
    /// Crew tests: crew XP and level, talents, bot crewmen from the crew list, the inventory page,
    /// the class menu, captain's orders and chat. Every test except the class-menu one starts as
    /// captain of a new offline crew.
    /// </summary>
    public class CrewTests
    {
        /// <summary>
        /// A property, so it is read on each use and follows the local player of the current
        /// session, not one captured earlier.
        /// </summary>
        static PLPlayer Me => PLNetworkManager.Instance.LocalPlayer;
        static PLTabMenu Tab => PLTabMenu.Instance;

        // The captain of a new crew aboard.
        static void StartAsCaptain()
        {
            BootReturning();
            OfflineGameTests.StartNewCrew("Endeavour");
        }

        // Tab (released) opens the tab menu.
        internal static void OpenTabMenu()
        {
            Press(KeyCode.Tab);
            Assert.True(Tab.TabMenuActive);
        }

        [Fact]
        public void CrewXPRaisesTheCrewLevelAndGivesEachCrewmanTwoTalentPoints()
        {
            StartAsCaptain();
            Assert.Equal(1, PLServer.Instance.CurrentCrewLevel);
            Assert.Equal(0, (int)Me.TalentPointsAvailable);
            // XP comes one at a time (as for a newly visited sector); a level takes one more XP than the level the crew is at.
            PLServer.Instance.AddOneCrewXP();
            // Level 1 takes two XP. The tab menu's "0 / 3" at level 2 shows that level 3 takes
            // three.
            Frames(30);
            Assert.Equal(1, PLServer.Instance.CurrentCrewLevel);
            PLServer.Instance.AddOneCrewXP();
            Frames(30);
            Assert.Equal(2, PLServer.Instance.CurrentCrewLevel);
            Assert.Equal(0, PLServer.Instance.CurrentCrewXP);
            // Each level-up gives two talent points, so two here from a start of zero.
            Assert.Equal(2, (int)Me.TalentPointsAvailable);
            Assert.Contains("CREW IS NOW LEVEL 2!", PLNetworkManager.Instance.ShipLogText);
            OpenTabMenu();
            Assert.Equal("2", Tab.Crew_CrewLevel.text);
            Assert.Equal("0 / 3", Tab.Crew_CrewXP.text);
        }

        // The crew levels up (two XP), so each crewman has two talent points.
        internal static void LevelUp()
        {
            // This only works from level 1: two XP at level 2 would not reach level 3, and Until
            // would time out. The level changes after the XP does, which is why it waits.
            PLServer.Instance.CurrentCrewXP += 2;
            Until(() => PLServer.Instance.CurrentCrewLevel == 2, "the crew's level-up");
        }

        // The talent row the talents page shows for name.
        internal static Button TalentRow(string name) =>
            Tab.TalentGrid.GetComponentsInChildren<Button>().First(b => b.GetComponentInChildren<Text>().text == name);

        [Fact]
        public void ATalentPointIsSpentOnATalentOnTheTalentsPage()
        {
            StartAsCaptain();
            LevelUp();
            OpenTabMenu();
            Tab.SetCrewPage(1);
            Frames(2);
            Assert.Equal("CAPTAIN", Tab.TalentPlayerName.text);
            Assert.Equal("2 talent points available", Tab.TalentPointsAvailable.text);
            // The handler gets null event data, so it must not read the event.
            TalentRow("Health Boost").OnPointerClick(null);
            Frames(2);
            Assert.Equal(1, (int)Me.Talents[(int)ETalents.HEALTH_BOOST]);
            Assert.Equal(1, (int)Me.TalentPointsAvailable);
            Assert.Equal("1 talent point available", Tab.TalentPointsAvailable.text);
        }

        // The crew list's buttons showing label.
        static PLUnityUIHoverButton[] CrewListButtons(string label) => Tab.PlayerInfoDisplays.SelectMany(r => r.Buttons)
            .Where(b => b.m_Label.gameObject.activeSelf && b.m_Label.text == label).Select(b => b.GetComponent<PLUnityUIHoverButton>()).ToArray();

        [Fact]
        public void TheCrewListShowsTheCrewAndOffersTheCaptainABotForEachOpenRole()
        {
            StartAsCaptain();
            OpenTabMenu();
            var rows = Tab.PlayerInfoDisplays;
            Assert.Equal("Tester", rows[0].PlayerName.text);
            Assert.Equal("THE CAPTAIN", rows[0].ClassName.text);
            // The captain's row offers no buttons at all.
            Assert.All(rows[0].Buttons, b => Assert.False(b.m_Label.gameObject.activeSelf));
            foreach (var row in rows.Skip(1))
            {
                Assert.Equal("Role Available", row.PlayerName.text);
                Assert.Equal(new[] { "Add PiBot", "Add SciBot", "Add WeapBot", "Add EngBot" }, row.Buttons.Select(b => b.m_Label.text));
            }
        }

        [Fact]
        public void TheCaptainAddsABotCrewmanOfAClassFromTheCrewListAndRemovesIt()
        {
            StartAsCaptain();
            OpenTabMenu();
            CrewListButtons("Add SciBot").First().OnPointerClick(null);
            Frames(5);
            // Entries are filtered for null because a destroyed Unity object compares equal to
            // null.
            var bot = Assert.Single(PLServer.Instance.AllPlayers, p => p != null && p.IsBot);
            Assert.Equal(2, bot.GetClassID());
            Assert.Equal("SciBot", bot.GetPlayerName(false));
            Assert.Same(PLEncounterManager.Instance.PlayerShip, bot.GetPawn().CurrentShip);
            Assert.Contains("SciBot has joined the crew!", PLServer.Instance.ShipLogRight);
            // The list shows it in its class's place, and no longer offers a scientist bot.
            var row = Tab.PlayerInfoDisplays[1];
            Until(() => row.PlayerName.text == "SciBot", "the bot in the crew list");
            Assert.Equal("THE SCIENTIST", row.ClassName.text);
            Until(() => CrewListButtons("Add SciBot").Length == 0, "no more scientist bots offered");
            // Three roles are still open, and each offers a PiBot.
            Assert.Equal(3, CrewListButtons("Add PiBot").Length);
            CrewListButtons("Remove Bot").Single().OnPointerClick(null);
            Frames(5);
            Assert.DoesNotContain(PLServer.Instance.AllPlayers, p => p != null && p.IsBot);
            // Unity's overloaded == makes a destroyed object equal null; Assert.Null would not see
            // that.
            Assert.True(bot == null);
            // Four because every non-captain row is open again and each offers a SciBot.
            Until(() => row.PlayerName.text == "Role Available" && CrewListButtons("Add SciBot").Length == 4, "the scientist's role open again");
        }

        [Fact]
        public void TheTalentsPageRefusesATalentWithoutPointsUnresearchedOrBeforeTheTalentItExtends()
        {
            StartAsCaptain();
            OpenTabMenu();
            Tab.SetCrewPage(1);
            Frames(2);
            // Without talent points nothing is ranked.
            TalentRow("Health Boost").OnPointerClick(null);
            Frames(2);
            Assert.Equal(0, (int)Me.Talents[(int)ETalents.HEALTH_BOOST]);
            // (Offline, the game pauses while the tab menu is open.)
            Press(KeyCode.Escape);
            // The tab menu was closed first, because the level-up has to happen while the game
            // runs.
            LevelUp();
            OpenTabMenu();
            Tab.SetCrewPage(1);
            Frames(2);
            // A talent still to be researched, and one extending a talent not fully ranked, are refused with a message.
            TalentRow("Crew Heavy Armor Training").OnPointerClick(null);
            // The message is read with no frames in between, so the click sets it at once.
            Assert.Equal("Can't upgrade Talent. It needs to be researched!", Tab.TimedErrorMsg);
            TalentRow("Quick Reload II").OnPointerClick(null);
            Assert.Equal("Can't upgrade Talent. It requires Quick Reload I to be fully upgraded!", Tab.TimedErrorMsg);
            Frames(2);
            Assert.Equal(0, (int)Me.Talents[(int)ETalents.CAP_ARMOR_BOOST]);
            Assert.Equal(0, (int)Me.Talents[(int)ETalents.WPNS_RELOAD_SPEED_2]);
            // Neither refused click spent a point.
            Assert.Equal(2, (int)Me.TalentPointsAvailable);
        }

        // The inventory page's row of an item (a button showing its name) in grid.
        internal static Button ItemRow(Transform grid, string name) =>
            grid.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>().text == name);

        [Fact]
        public void TheCaptainRanksAndResetsABotsTalents()
        {
            StartAsCaptain();
            OpenTabMenu();
            CrewListButtons("Add SciBot").First().OnPointerClick(null);
            Press(KeyCode.Escape);
            var bot = Assert.Single(PLServer.Instance.AllPlayers, p => p != null && p.IsBot);
            LevelUp();
            // Bots get the same two points per level as the captain.
            Assert.Equal(2, (int)bot.TalentPointsAvailable);
            OpenTabMenu();
            Tab.SetCrewPage(1);
            Frames(2);
            // The arrow turns the page to the next crewman, the bot, whose talents the captain may rank and reset.
            Tab.Talents_ClassSelectArrowRelease(true);
            Frames(2);
            Assert.Equal("SCIENTIST", Tab.TalentPlayerName.text);
            Assert.True(Tab.ResetBotTalentsBtn.activeSelf);
            TalentRow("Health Boost").OnPointerClick(null);
            Frames(2);
            Assert.Equal(1, (int)bot.Talents[(int)ETalents.HEALTH_BOOST]);
            Assert.Equal(1, (int)bot.TalentPointsAvailable);
            // Ranking the bot spends the bot's points, never the captain's.
            Assert.Equal(2, (int)Me.TalentPointsAvailable);
            Click(Tab.ResetBotTalentsBtn.GetComponent<Button>());
            Frames(2);
            Assert.Equal(0, (int)bot.Talents[(int)ETalents.HEALTH_BOOST]);
            Assert.Equal(2, (int)bot.TalentPointsAvailable);
            Assert.False(Tab.ResetBotTalentsBtn.activeSelf);
        }

        // The crewman's phase pistol, once he has his class's items (his pawn takes them from the class locker, equipped).
        internal static PLPawnItem StartingPistol()
        {
            // Single throws unless exactly one phase pistol is held once the locker move has been
            // tried.
            Until(() => Me.AttemptedToMoveDefaultItemsFromLocker, "the crewman's items from his class locker");
            return Me.MyInventory.AllItems.Single(i => i.PawnItemType == EPawnItemType.E_PHASEPISTOL);
        }

        [Fact]
        public void AnItemIsUnequippedEquippedToAnotherSlotAndHeldByItsKey()
        {
            StartAsCaptain();
            var pistol = StartingPistol();
            // EquipID is the slot number less one: slot 2 is 1, slot 5 is Slots[4] and EquipID 4,
            // slot 1 (the hands) is 0.
            Assert.Equal(1, pistol.EquipID);
            OpenTabMenu();
            Tab.SelectTab(2);
            Frames(2);
            ItemRow(Tab.EquipmentGrid, "Phase Pistol").Select();
            Frames(2);
            Assert.Equal("Change Slot", Tab.UseItemText.text);
            Assert.Equal("Unequip", Tab.DiscardItemText.text);
            Click(Tab.DiscardItemButton);
            Frames(2);
            // -1 means unequipped, so the row moves from EquipmentGrid to InventoryGrid.
            Assert.Equal(-1, pistol.EquipID);
            ItemRow(Tab.InventoryGrid, "Phase Pistol").Select();
            Frames(2);
            Assert.Equal("Equip", Tab.UseItemText.text);
            Assert.Equal("Drop", Tab.DiscardItemText.text);
            // Equip opens the slot menu; slot 5 takes it.
            Click(Tab.UseItemButton);
            Frames(2);
            Assert.True(Tab.EquipItemMenu.activeSelf);
            Assert.Equal("[5]  (EMPTY)", Tab.Slots[4].text);
            Click(Tab.Slots[4].GetComponent<Button>());
            Frames(2);
            Assert.Equal(4, pistol.EquipID);
            Assert.NotNull(ItemRow(Tab.EquipmentGrid, "Phase Pistol"));
            // Out of the tab menu (escape), its key (5) puts it in hand.
            Press(KeyCode.Escape);
            Assert.False(Tab.TabMenuActive);
            // This check comes first so the key press is shown to be what puts the pistol in hand.
            Assert.NotSame(pistol, Me.MyInventory.ActiveItem);
            Press(KeyCode.Alpha5);
            Assert.Same(pistol, Me.MyInventory.ActiveItem);
        }

        [Fact]
        public void AnItemIsSentFromTheInventoryPageToABotCrewman()
        {
            StartAsCaptain();
            var pistol = StartingPistol();
            OpenTabMenu();
            CrewListButtons("Add SciBot").First().OnPointerClick(null);
            Press(KeyCode.Escape);
            var bot = Assert.Single(PLServer.Instance.AllPlayers, p => p != null && p.IsBot);
            Frames(60);   // (a crewman receives items once he has been aboard a second)
            OpenTabMenu();
            Tab.SelectTab(2);
            Frames(2);
            ItemRow(Tab.EquipmentGrid, "Phase Pistol").Select();
            Frames(2);
            // Send lists the crewmen to send it to.
            Click(Tab.UseItemButton.transform.parent.gameObject, "Send");
            Frames(2);
            Assert.True(Tab.SendItemMenu.activeSelf);
            // Four target places; the empty ones show "-".
            Assert.Equal(new[] { "SciBot", "-", "-", "-" }, Tab.SendItem_Targets.Select(t => t.text));
            Click(Tab.SendItem_Targets[0].GetComponent<Button>());
            Frames(5);
            Assert.DoesNotContain(pistol, Me.MyInventory.AllItems);
            Assert.Contains(pistol, bot.MyInventory.AllItems);
            Assert.False(Tab.SendItemMenu.activeSelf);
        }

        // In the class menu shown once a new crew's game is loaded.
        [Fact]
        public void InTheClassMenuOfANewCrewTheCaptainBecomesThePilotWhoCannotStartTheGame()
        {
            BootReturning();
            var menu = OfflineGameTests.OpenNewCrewMenu();
            Click(menu.ShipSelectionButtons[0]);
            menu.ShipNameField.text = "Endeavour";
            Click(menu.Visuals, "Engage");
            OfflineGameTests.ChooseClass(0);
            var classMenu = PLUIClassSelectionMenu.Instance;
            Assert.True(classMenu.ReadyButton.interactable);
            Click(classMenu.ClassButtons[1]);
            Frames(12);   // (the names follow the server's crew by class, cached every 0.2 s)
            Assert.Equal(1, Me.GetClassID());
            Assert.Contains("Tester is now The Pilot", PLServer.Instance.ShipLogRight);
            Assert.Equal("Tester", classMenu.Class_PlayerName[1].text);
            // The captain's place is empty once Tester has left it.
            Assert.Equal("-", classMenu.Class_PlayerName[0].text);
            // Only the captain starts the game.
            Assert.False(classMenu.ReadyButton.interactable);
            Click(classMenu.ReadyButton);
            Frames(30);
            Assert.False(PLServer.Instance.GameHasStarted);
            // No local pawn means the game was not entered.
            Assert.True(PLNetworkManager.Instance.MyLocalPawn == null);
            // Back to the captain's class, since only the captain can start the game.
            Click(classMenu.ClassButtons[0]);
            Frames(3);
            OfflineGameTests.CaptainReady();
            Assert.True(PLServer.Instance.GameHasStarted);
            Assert.Equal(0, Me.GetClassID());
        }

        [Fact]
        public void TheCaptainGivesTheCrewAnOrderFromTheOrderMenu()
        {
            StartAsCaptain();
            Assert.Equal(0, (int)PLServer.Instance.CaptainsOrdersID);
            // The order menu shows while the order key (O) is held.
            InputState.Press(KeyCode.O);
            Frames(2);
            Assert.True(Tab.OrderDisplayRoot.gameObject.activeSelf);
            Assert.Equal("Offensive Attack", Tab.CaptainOrderGridLabels[4].text);
            Tab.CaptainOrderGridButtons[4].OnPointerClick(null);
            InputState.Release(KeyCode.O);
            Frames(5);
            Assert.False(Tab.OrderDisplayRoot.gameObject.activeSelf);
            // The order ID is the grid index clicked.
            Assert.Equal(4, (int)PLServer.Instance.CaptainsOrdersID);
            // The menu shows the order given lit.
            InputState.Press(KeyCode.O);
            Frames(2);
            // White marks the order given; the others stay grey.
            Assert.Equal(Color.white, Tab.CaptainOrderGridButtons[4].colors.normalColor);
            Assert.Equal(Color.grey, Tab.CaptainOrderGridButtons[0].colors.normalColor);
            InputState.Release(KeyCode.O);
        }

        [Fact]
        public void ALineTypedInTheChatShowsOnTheHUDsChat()
        {
            StartAsCaptain();
            // The chat key opens the chat line, the keys type it and the chat key again sends it (once it has been open 0.3 s).
            Press(KeyCode.Return);
            InputState.Type("Warp in 3, all hands to stations!");
            Frames(20);
            // EndsWith because the label can hold earlier text. TrimEnd drops the trailing '|'
            // characters drawn after the typed line.
            Assert.EndsWith("Say: Warp in 3, all hands to stations!", PLInGameUI.Instance.ChatLabel.text.TrimEnd('|'));
            Press(KeyCode.Return);
            Assert.True(PLInGameUI.Instance.isActiveAndEnabled);
            // The sender's name is followed by his class.
            Assert.Contains("Tester <Captain> </color>: Warp in 3, all hands to stations!", PLInGameUI.Instance.ChatLabel.text);
        }

        [Fact]
        public void TheHandsKeepTheFirstSlotNoItemTakesItAndTheyMoveToNoOther()
        {
            StartAsCaptain();
            var pistol = StartingPistol();
            var hands = Me.MyInventory.AllItems.Single(i => i.PawnItemType == EPawnItemType.E_HANDS);
            // The item in slot 3 (EquipID 2), used below to show that the hands never displace it.
            var repairGun = Me.MyInventory.GetItemAtEquipID(2);
            OpenTabMenu();
            Tab.SelectTab(2);
            Frames(2);
            // Slot 1 is the hands': the pistol doesn't go there, nor do the hands go to slot 3.
            ItemRow(Tab.EquipmentGrid, "Phase Pistol").Select();
            Frames(2);
            Click(Tab.UseItemButton);
            Frames(2);
            Assert.Equal("[1]  Hands", Tab.Slots[0].text);
            Click(Tab.Slots[0].GetComponent<Button>());
            Frames(2);
            // The pistol stays in slot 2: slot 1 refused it.
            Assert.Equal(1, pistol.EquipID);
            ItemRow(Tab.EquipmentGrid, "Hands").Select();
            Frames(2);
            Click(Tab.UseItemButton);
            Frames(2);
            Click(Tab.Slots[2].GetComponent<Button>());
            Frames(2);
            Assert.Equal(0, hands.EquipID);
            // Neither the hands nor slot 3's item moved.
            Assert.Equal(2, repairGun.EquipID);
            // Equipped in slot 1, the hands' other button reads Unequip, not Drop: they are not dropped and keep their slot.
            ItemRow(Tab.EquipmentGrid, "Hands").Select();
            Frames(2);
            Assert.Equal("Unequip", Tab.DiscardItemText.text);
            Click(Tab.DiscardItemButton);
            Frames(5);
            Assert.Contains(hands, Me.MyInventory.AllItems);
            Assert.Equal(0, hands.EquipID);
        }
    }
}
