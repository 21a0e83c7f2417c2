using System.Linq;
using UnityEngine.UI;
using Xunit;
using static Tests.MainMenuUser;

namespace Tests
{
    public class OnlineTests
    {
        [Fact]
        public void JoiningACrewFindsNoPhotonServerAndOffersToGoOffline()
        {
            Boot();
            PLUIMainMenu.Instance.ClickPlay();
            Game.Frames(3);
            Assert.IsType<PLJoinGameMenu>(Top);
            var list = PLUIPlayMenu.Instance;
            Assert.True(list.Visuals.activeSelf);
            Assert.Equal("Found 0 crews - Europe", list.MenuTopText.text);
            Assert.True(list.OfflineModeMsgRoot.activeSelf);

            list.GoOnline();
            Game.Frames(60);                                       // the queue resumes a second after the menu level loaded
            Assert.IsType<PLPhotonReconnectMenu>(Top);
            Assert.False(PhotonNetwork.connected);
            Assert.Contains("Connection failure to Photon Cloud!", Texts());
            Assert.Contains("Current Connection State: Disconnected", Texts());

            Click("Try To Reconnect");
            Game.Frames(10);
            Assert.IsType<PLPhotonReconnectMenu>(Top);
            Assert.DoesNotContain("Try To Reconnect", Buttons().Select(b => b.GetComponentInChildren<Text>().text));   // hidden while it retries

            Click("Go Offline");
            Game.Frames(3);
            Assert.IsType<PLJoinGameMenu>(Top);
            Assert.True(PhotonNetwork.offlineMode);
            Assert.Equal(1, Menu.GetActiveMenuCount());
        }

        [Fact]
        public void PlayAsksForAPlayerNameFirstAndWontGoOnWithoutOne()
        {
            Boot(null, "PlayerName=");
            PLUIMainMenu.Instance.ClickPlay();
            Game.Frames(3);
            Assert.IsType<PLInputPlayerNameMenu>(Top);
            Click("Continue");
            Game.Frames(2);
            Assert.IsType<PLInputPlayerNameMenu>(Top);
            PLUIMainMenu.Instance.ClickPlay();                     // the main menu's buttons are held off meanwhile
            Assert.Equal(1, Menu.GetActiveMenuCount());

            PLUIDynamicBasicMenu.Instance.Visuals.GetComponentInChildren<InputField>().text = "Nova";
            Game.Frames(2);
            Click("Continue");
            Game.Frames(3);
            Assert.IsType<PLJoinGameMenu>(Top);
            Assert.Equal("Nova", PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName"));
        }
    }
}
