using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;
using static Tests.OfflineGameTests;

namespace Tests
{
    public class ShipTypesTests
    {
        // A new crew of the ship the new-crew menu offers at index, started with the player as its captain.
        static PLShipInfo StartNewCrewOf(int index)
        {
            BootReturning();
            var menu = OpenNewCrewMenu();
            menu.ChooseShip(index);
            menu.ShipNameField.text = "Tester's Ship";
            menu.ClickEngage();
            ChooseClass(0);
            CaptainReady();
            return (PLShipInfo)PLEncounterManager.Instance.PlayerShip;
        }

        [Fact]
        public void TheStartingShipsThatStartAtTheColonialHubFlyTheirFirstSeconds()
        {
            // The Roland.
            var roland = Assert.IsType<PLRolandInfo>(StartNewCrewOf(3));
            Frames(200);
            Assert.Equal(EShipType.E_ROLAND, roland.ShipTypeID);
            // Fluffy Two: it carries a biscuit bomb, shown at its attach point.
            var fluffy = Assert.IsType<PLFluffyShipInfo2>(StartNewCrewOf(13));
            Frames(200);
            Assert.True(fluffy.MyVisibleBomb != null);
            Assert.Equal(fluffy.ShipID, fluffy.MyVisibleBomb.OwnerShipID);
        }
    }
}
