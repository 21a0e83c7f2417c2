/*
 * Two tests take a returning player through the main menu's Play entry. One goes online with no
 * Photon server reached, lands on the reconnect menu and chooses to go offline. The other sets the
 * crew list's filters and sort mode, and checks that they reach the options and the saved
 * settings. It then boots again with that settings file and checks that the filters come back.
 */
using System.IO;
using System.Linq;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class OnlineTests
    {
        [Fact]
        public void JoiningACrewFindsNoPhotonServerAndOffersToGoOffline()
        {
            BootReturning();
            ClickMainMenu("Play");
            Frames(3);
            Assert.IsType<PLJoinGameMenu>(Top);
            var list = PLUIPlayMenu.Instance;
            Assert.True(list.Visuals.activeSelf);
            // With no server reached the list counts no crews, and the offline-mode message is
            // shown.
            Assert.Equal("Found 0 crews - Europe", list.MenuTopText.text);
            Assert.True(list.OfflineModeMsgRoot.activeSelf);

            list.GoOnline();
            Frames(60);                                            // the queue resumes a second after the menu level loaded
            Assert.IsType<PLPhotonReconnectMenu>(Top);
            Assert.False(PhotonNetwork.connected);
            Assert.Contains("Connection failure to Photon Cloud!", Texts());
            Assert.Contains("Current Connection State: Disconnected", Texts());

            Click("Go Offline");
            Frames(3);
            Assert.IsType<PLJoinGameMenu>(Top);
            Assert.True(PhotonNetwork.offlineMode);
            // The reconnect menu is gone, and the join menu is the only one open.
            Assert.Equal(1, Menu.GetActiveMenuCount());
        }

        [Fact]
        public void TheCrewListsFiltersAndSortingAreShownAndTheFiltersKeptInTheSettings()
        {
            var data = BootReturning();
            ClickMainMenu("Play");
            Frames(3);
            var list = PLUIPlayMenu.Instance;
            Assert.False(list.ShowFullGamesToggle.isOn);        // the defaults: full crews hidden, private ones shown
            Assert.True(list.ShowPrivateGamesToggle.isOn);
            list.ShowPrivateGamesToggle.isOn = false;
            list.SetSortMode(2);
            Frames(2);
            Assert.Equal("false", Options.GetStringValue("ShowPrivateGames"));
            // SetSortMode(2) picks the third button, so the multipliers read 0.75, 0.75, 1.
            Assert.Equal(new[] { 0.75f, 0.75f, 1f }, list.SortModeButtons.Select(b => b.colors.colorMultiplier));   // the chosen one stands out
            list.ShowFullGamesToggle.isOn = true;
            Frames(2);
            // The option changes at once, but the file on disk is written later, so the test polls
            // it until the saved value matches.
            Until(() => Saved(data, "ShowPrivateGames") == "false", "the saved filter");

            // The second boot starts with the first run's settings.xml copied into its data.
            BootReturning(d => Copy(data, d, "settings.xml"));
            ClickMainMenu("Play");
            Frames(3);
            // The menu is read again because it belongs to the new boot.
            list = PLUIPlayMenu.Instance;
            Assert.True(list.ShowFullGamesToggle.isOn);
            Assert.False(list.ShowPrivateGamesToggle.isOn);
            list.ClearFilters();                                   // shows every crew again
            Frames(2);
            Assert.True(list.ShowPrivateGamesToggle.isOn);
            Assert.Equal("true", Options.GetStringValue("ShowPrivateGames"));
        }
    }
}
