/*
 * Boots the game and checks that the main menu opens with a region selection among its active
 * menus.
 */
using Xunit;
using static Tests.Game;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void FirstLaunchOpensTheMainMenuAndAsksForARegion()
        {
            Boot();
            Assert.True(Player.Program.MainMenuOpen());
            Assert.Contains(PLNetworkManager.Instance.MainMenu.ActiveMenus, m => m is PLRegionSelect);
        }
    }
}
