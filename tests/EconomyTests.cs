// Trading and talking in a new crew's game: the colonial hub's trading station hailed from the ship's comms and its
// shop menu (browse, buy, sell, fuel, trade, the refusal when credits are short); the transmission that hails a new
// crew, its dialogue on the comms and the mission it offers (accepted, its objective, completion, reward).
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class EconomyTests
    {
        static PLShipInfo Ship => (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
        static PLItemShopMenu ShopMenu => PLTabMenu.Instance.ItemShopMenu;
        static int Credits => PLServer.Instance.CurrentCrewCredits;
        // The ship's cargo slot.
        static PLSlot Cargo => Ship.MyStats.GetSlot(ESlotType.E_COMP_CARGO);

        // The dialogue choices the ship's comms show (the buttons of its dialogue panel, by their captions).
        internal static Button[] CommsChoices() => Object.FindObjectsOfType<Button>().Where(b => b.name == "DHTC").ToArray();
        internal static string[] CommsChoiceTexts() => CommsChoices().Select(b => b.GetComponentInChildren<Text>().text).ToArray();

        // Clicks the comms' choice with the caption, once it shows, and runs the frames its actions take.
        internal static void ChooseOnComms(string caption)
        {
            Until(() => CommsChoiceTexts().Contains(caption), "the choice " + caption);
            CommsChoices().First(b => b.GetComponentInChildren<Text>().text == caption).onClick.Invoke();
            Frames(60);
        }

        // A new crew at the colonial hub hails the hub's trading station from the comms (the station's row on the comms
        // screen) and picks "Browse Goods": the item shop menu opens on the station's wares.
        static PLShop BrowseTradingStation()
        {
            BootReturning();
            OfflineGameTests.StartNewCrew("Endeavour");
            var station = Object.FindObjectOfType<PLHailTarget_CustomGeneralShop>();
            ScreenTests.Hail(station);
            ChooseOnComms("Browse Goods");
            Until(() => Wares(false).Length == station.MyShop.MyPDE.Wares.Count, "the station's wares on the shop menu");
            return station.MyShop;
        }

        // The shop menu's rows for wares, in its buy view or its sell view.
        static PLShopItemDisplay_Ware[] Wares(bool sellView) => ShopMenu.AllSIDs.OfType<PLShopItemDisplay_Ware>().Where(s => s.IsSellView == sellView).ToArray();

        // Clicks the row's BUY (or SELL) button.
        static void ClickBuySell(PLShopItemDisplay row)
        {
            row.BuySellButton.onClick.Invoke();
            Frames(60);
        }

        [Fact]
        public void HailingTheColonialHubsTradingStationOpensItsGoodsInTheShopMenu()
        {
            var shop = BrowseTradingStation();

            Assert.Same(shop, ShopMenu.GetTraderInfo());
            Assert.True(ShopMenu.RootWidget.gameObject.activeSelf);
            Assert.Equal("Automated Trading Station", ShopMenu.ShopTitle.text);
            // A general shop stocks at least 40 random components, all shown for sale with their prices.
            Assert.True(Wares(false).Length >= 40);
            var row = Wares(false)[0];
            Assert.Equal(shop.GetWarePrice(false, row.MyWare).ToString("N0") + " CR", row.PriceLabel.text);
        }

        [Fact]
        public void BuyingAComponentPutsItInTheCargoForTheCrewsCredits()
        {
            var shop = BrowseTradingStation();
            var row = Wares(false).OrderBy(w => w.GetPrice(false)).First();
            int price = row.GetPrice(false), credits = Credits;
            string name = row.MyWare.GetItemName(true);

            ClickBuySell(row);

            Assert.Equal(credits - price, Credits);
            Assert.Equal(name, ((PLShipComponent)Assert.Single(Cargo)).GetItemName(true));
            Assert.DoesNotContain(row.MyWare, shop.MyPDE.Wares.Values);
            Until(() => !ShopMenu.AllSIDs.Contains(row), "the bought ware gone from the shop menu");
        }

        [Fact]
        public void SellingACargoComponentPaysItsSellPrice()
        {
            var shop = BrowseTradingStation();
            ClickBuySell(Wares(false).OrderBy(w => w.GetPrice(false)).First());
            int wares = shop.MyPDE.Wares.Count;
            ShopMenu.OnClickSELL();
            Until(() => Wares(true).Length == 1, "the cargo on the sell view");
            var row = Wares(true)[0];
            int price = row.GetPrice(true), credits = Credits;

            ClickBuySell(row);

            Assert.Equal(credits + price, Credits);
            Assert.Empty(Cargo);
            // The station buys it into its wares.
            Assert.Equal(wares + 1, shop.MyPDE.Wares.Count);
        }

        [Fact]
        public void TheShopRefusesAComponentTheCrewCannotAfford()
        {
            var shop = BrowseTradingStation();
            var row = Wares(false).OrderBy(w => w.GetPrice(false)).Last();
            int credits = Credits, wares = shop.MyPDE.Wares.Count;
            Assert.True(row.GetPrice(false) > credits);

            ClickBuySell(row);

            Assert.Equal("Not enough credits to complete transaction!", PLTabMenu.Instance.TimedErrorMsg);
            Assert.Equal(credits, Credits);
            Assert.Empty(Cargo);
            Assert.Equal(wares, shop.MyPDE.Wares.Count);
        }

        [Fact]
        public void BuyingFuelAtTheStationAddsACapsuleForItsPrice()
        {
            BrowseTradingStation();
            PLShopItemDisplay_Custom Fuel() => ShopMenu.AllSIDs.OfType<PLShopItemDisplay_Custom>().SingleOrDefault(s => s.GetItemName().StartsWith("Fuel Capsules"));
            Until(() => Fuel()?.NameLabel.text.Length > 0, "fuel on the shop menu");
            var fuel = Fuel();
            int capsules = Ship.NumberOfFuelCapsules, price = fuel.GetPrice(false), credits = Credits;
            Assert.Equal("Fuel Capsules (" + capsules + " / 200)", fuel.NameLabel.text);

            ClickBuySell(fuel);

            Assert.Equal(capsules + 1, Ship.NumberOfFuelCapsules);
            Assert.Equal(credits - price, Credits);
            Assert.Equal("Fuel Capsules (" + (capsules + 1) + " / 200)", fuel.NameLabel.text);
        }

        [Fact]
        public void TradingAnInstalledComponentForAShopOneEquipsItAndPaysTheDifference()
        {
            var shop = BrowseTradingStation();
            // A component for a slot that holds one installed component, affordable with that one traded in.
            PLShipComponent Installed(PLShopItemDisplay_Ware w)
            {
                var installed = Ship.MyStats.GetComponentsOfType(((PLShipComponent)w.MyWare).ActualSlotType, false);
                return installed.Count == 1 ? installed[0] : null;
            }
            var row = Wares(false).First(w => w.MyWare is PLShipComponent && Installed(w) != null && w.GetPrice(false) - shop.GetWarePrice(true, Installed(w)) <= Credits);
            var old = Installed(row);
            var bought = (PLShipComponent)row.MyWare;
            int credits = Credits, cost = row.GetPrice(false) - shop.GetWarePrice(true, old);

            // TRADE opens the trade menu: the shop's component against the installed one.
            row.TradeButton.onClick.Invoke();
            Frames(5);
            Assert.True(ShopMenu.TradeMenu.activeSelf);
            Assert.Same(old, ShopMenu.SelectedRightDisplay.Ware);
            ShopMenu.OnConfirmTrade();
            Frames(60);

            Assert.Equal(credits - cost, Credits);
            Assert.Equal(bought.GetItemName(true), Assert.Single(Ship.MyStats.GetComponentsOfType(bought.ActualSlotType, false)).GetItemName(true));
            Assert.DoesNotContain(old, Ship.MyStats.AllComponents);
            Assert.Contains(shop.MyPDE.Wares.Values, w => w.GetItemName(true) == old.GetItemName(true));
            Assert.Empty(Cargo);
        }

        // A campaign as the game reads it from its working folder in place of the built-in one: the transmission that hails
        // a new crew asks for a courier; accepting starts mission 7001 (its one objective completed by a dialogue event),
        // "Pay us." ends it for its reward of 1500 credits and 2 XP; refusing ends the conversation.
        const string Campaign = @"<campaign>
<actorType name=""TheTransmission"">
 <line><option>Can you hear us? We need a courier.</option>
  <line><option>We'll do it.</option><action type=""3"" param=""7001""/><action type=""0""/>
   <line><option>Good. Load the cargo and report back.</option>
    <line><option>The cargo is aboard.</option><action type=""5"" param=""LoadCargo""/></line>
    <line><option>Pay us.</option><action type=""4"" param=""7001""/></line>
   </line>
  </line>
  <line><option>Not interested.</option><action type=""10""/></line>
 </line>
</actorType>
<mission id=""7001"" name=""The Courier"" Reward_Credits=""1500"" Reward_XP=""2""><objective type=""0""><data key=""ScriptName"" value=""LoadCargo""/></objective></mission>
</campaign>";

        // A new crew started with that campaign; the transmission's hail is on the comms.
        static PLHailTarget StartCrewHailedByTheTransmission()
        {
            BootReturning(data => File.WriteAllText(Path.Combine(data, "default_campaign.xml"), Campaign));
            OfflineGameTests.StartNewCrew("Endeavour");
            Until(() => CommsChoices().Length > 0, "the transmission's hail");
            return Ship.CurrentHailTargetSelection;
        }

        static PLMissionBase Mission(int id) => PLServer.Instance.AllMissions.SingleOrDefault(m => m.MissionTypeID == id);

        [Fact]
        public void TheTransmissionHailsTheNewCrewAndRefusingOnTheCommsEndsTheConversation()
        {
            var transmission = StartCrewHailedByTheTransmission();

            Assert.Equal("Unknown (LONG RANGE)", transmission.GetName());
            Assert.Equal("Can you hear us? We need a courier.", transmission.GetCurrentDialogueText());
            Assert.Equal(new[] { "We'll do it.", "Not interested." }, CommsChoiceTexts());
            ChooseOnComms("Not interested.");
            Assert.Empty(transmission.GetAvailableChoices());
            Until(() => Ship.CurrentHailTargetSelection == null, "the comms closing");
            Assert.Null(Mission(7001));
        }

        [Fact]
        public void AMissionAcceptedInDialogueIsCompletedAndPaysItsReward()
        {
            var transmission = StartCrewHailedByTheTransmission();
            int credits = Credits, level = PLServer.Instance.CurrentCrewLevel;

            ChooseOnComms("We'll do it.");
            var objective = Assert.Single(Mission(7001).Objectives);
            Assert.False(objective.IsCompleted);
            Assert.EndsWith("Good. Load the cargo and report back.", transmission.GetCurrentDialogueText());
            // The bridge's dialogue shows the transmission's two lines in order, each on its own line: a blank line
            // between them, none above the first.
            Text left = Ship.InteriorStatic.GetComponentsInChildren<Text>().Single(t => t.name == "DialogueText");
            Until(() => left.text.Contains("Good. Load the cargo and report back."), "the reply on the bridge's dialogue");
            Assert.Equal(new[] { "Can you hear us? We need a courier.", "", "Good. Load the cargo and report back.", "" }, left.text.Split('\n'));
            ChooseOnComms("The cargo is aboard.");
            Assert.True(objective.IsCompleted);
            ChooseOnComms("Pay us.");

            Assert.True(Mission(7001).Ended);
            Assert.Equal(credits + 1500, Credits);
            // Two XP take a level 1 crew to level 2.
            Until(() => PLServer.Instance.CurrentCrewLevel == level + 1, "the crew's level up");
        }

        [Fact]
        public void AMissionPaysNothingBeforeItsObjectivesAreCompleted()
        {
            StartCrewHailedByTheTransmission();
            int credits = Credits;

            ChooseOnComms("We'll do it.");
            ChooseOnComms("Pay us.");

            Assert.False(Mission(7001).Ended);
            Assert.Equal(credits, Credits);
        }
    }
}
