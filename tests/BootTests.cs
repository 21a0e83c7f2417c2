using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void FirstLaunchOpensTheMainMenuAndAsksForARegion()
        {
            Game.Boot();
            Assert.True(Player.Program.MainMenuOpen());
            Assert.Contains(PLNetworkManager.Instance.MainMenu.ActiveMenus, m => m is PLRegionSelect);
        }
    }
}
