// Test helper: a user at the main menu — boots past the first-run notices the way a user clears them, clicks the
// dynamic menu's buttons by their label and reads what it shows.
using System;
using System.IO;
using System.Linq;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public static class MainMenuUser
    {
        public static PLMainMenu Menu => PLNetworkManager.Instance.MainMenu;
        public static PLMenu Top => Menu.GetTopActiveMenu();

        // A settings.xml with the options a returning user has (plus extra "Key=Value" string options).
        public static void WriteSettings(string data, params string[] options)
        {
            var all = new[] { "PhotonRegion=eu", "AnalyticsOptInShown=true", "PlayerName=Tester" }.Concat(options)
                .Select(o => o.Split(new[] { '=' }, 2)).GroupBy(kv => kv[0]).Select(g => $"<{g.Key}>{g.Last()[1]}</{g.Key}>");
            File.WriteAllText(Path.Combine(data, "settings.xml"), "<Options><StringOptions>" + string.Concat(all) + "</StringOptions></Options>");
        }

        // Boots a returning user (settings as above, prepare adds files), skips the AI-data notice if it shows and answers the
        // failed Photon connection with "Go Offline": the main menu is free. Returns the data folder.
        public static string Boot(Action<string> prepare = null, params string[] options)
        {
            var data = Game.Boot(d => { WriteSettings(d, options); prepare?.Invoke(d); });
            Game.Frames(5);
            if (Top is PLAIDataVersionMenu)
            {
                Click("Skip (Not Recommended)");
                Game.Frames(5);
            }
            Assert.IsType<PLPhotonReconnectMenu>(Top);
            Click("Go Offline");
            Game.Frames(5);
            Assert.Equal(0, Menu.GetActiveMenuCount());
            return data;
        }

        // Clicks the button of the dynamic menu that shows label.
        public static void Click(string label)
        {
            var button = Buttons().FirstOrDefault(b => b.GetComponentInChildren<Text>().text == label);
            Assert.True(button != null, "no button " + label + " among: " + string.Join(", ", Buttons().Select(b => b.GetComponentInChildren<Text>().text)));
            button.onClick.Invoke();
        }

        public static Button[] Buttons() => PLUIDynamicBasicMenu.Instance.Visuals.GetComponentsInChildren<Button>();

        // The texts the dynamic menu shows (labels and button captions).
        public static string[] Texts() => PLUIDynamicBasicMenu.Instance.Visuals.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
    }
}
