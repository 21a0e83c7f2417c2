// The settings side of the main menu: region, player name, options, controls, language and the first-launch dialogs.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;

namespace Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ChosenRegionIsSavedAndItsFailedConnectionOffersReconnectOrOffline()
        {
            var data = Boot();
            Assert.IsType<PLPhotonReconnectMenu>(Top);
            Click("Go Offline");
            Assert.True(PhotonNetwork.offlineMode);
            Assert.IsType<PLRegionSelect>(Top);

            Click("Europe");
            Assert.Equal("eu", Options.GetStringValue("PhotonRegion"));
            Until(() => Top is PLPhotonReconnectMenu);
            Assert.False(PhotonNetwork.connected);
            Until(() => Saved(data, "PhotonRegion") == "eu");

            Frames(160);
            Click("Try To Reconnect");
            Frames(10);
            Assert.IsType<PLPhotonReconnectMenu>(Top);
            Assert.False(PhotonNetwork.connected);
            Click("Go Offline");
            Assert.IsType<PLOptInStatCollectionMenu>(Top);

            Boot(d => Copy(data, d, "settings.xml"));
            Assert.DoesNotContain(Menus.ActiveMenus, m => m is PLRegionSelect);
            Assert.Equal("eu", Options.GetStringValue("PhotonRegion"));
            Assert.IsType<PLPhotonReconnectMenu>(Top);
        }

        static PLMainMenu Menus => PLNetworkManager.Instance.MainMenu;
        static PLMenu Top => Menus.GetTopActiveMenu();
        static PLOptionsData Options => PLXMLOptionsIO.Instance.CurrentOptions;

        // Clicks the button of the dynamic dialog that shows this label.
        static void Click(string label)
        {
            Frames(2);
            var button = PLUIDynamicBasicMenu.Instance.Visuals.GetComponentsInChildren<Button>()
                .FirstOrDefault(b => b.GetComponentInChildren<Text>().text == label);
            Assert.True(button != null, "no button " + label + " on " + Top);
            button.OnPointerClick(null);
            Frames(2);
        }

        // Runs frames until the condition holds (at most 30 s of game time).
        static void Until(Func<bool> condition)
        {
            for (int i = 0; i < 1500 && !condition(); i++) Frames(1);
            Assert.True(condition());
        }

        // A value of settings.xml in the data folder ("" if the file or the value isn't there).
        static string Saved(string data, string name)
        {
            var file = Path.Combine(data, "settings.xml");
            if (!File.Exists(file)) return "";
            var doc = new XmlDocument();
            doc.Load(file);
            return doc.DocumentElement.SelectSingleNode("*/" + name)?.InnerText ?? "";
        }

        static void Copy(string from, string to, params string[] files)
        {
            foreach (var f in files) File.Copy(Path.Combine(from, f), Path.Combine(to, f));
        }
    }
}
