// Test helper: a user at the main menu — boots as a returning user past the first-launch dialogs, clicks the menus' buttons
// (the dynamic menu's by their label), types into its input field, reads what it shows and what the game saved.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public static class MainMenuUser
    {
        public static PLMainMenu Menu => PLNetworkManager.Instance.MainMenu;
        public static PLMenu Top => Menu.GetTopActiveMenu();
        public static PLOptionsData Options => PLXMLOptionsIO.Instance.CurrentOptions;

        // A settings.xml as the game writes it, with the options a returning user has: a region chosen, the analytics
        // and voice chat questions answered, a player name (plus or instead "Key=Value" string options; "Key=" clears one).
        public static void WriteSettings(string data, params string[] options)
        {
            // Defaults come first and later entries win, since each key keeps its last value.
            // "PlayerName=Ann" replaces Tester, and GroupBy keeps Tester's place in the file. The
            // split stops at the first '=', so a value may contain '='. "Key=" writes an empty
            // element.
            var all = new[] { "PhotonRegion=eu", "AnalyticsOptInShown=true", "VoiceChatFirstTimeSetupCompleted=1", "PlayerName=Tester" }.Concat(options)
                .Select(o => o.Split(new[] { '=' }, 2)).GroupBy(kv => kv[0]).Select(g => $"<{g.Key}>{g.Last()[1]}</{g.Key}>");
            // Saved reads the options back as children of a child of the root, so they must stay
            // inside StringOptions.
            File.WriteAllText(Path.Combine(data, "settings.xml"), "<playerInfo><StringOptions>" + string.Concat(all) + "</StringOptions></playerInfo>");
        }

        // Boots a returning user (settings as above, then prepare adds or replaces files): only the failed Photon
        // connection asks something; the user goes offline and the main menu has no dialog open. Returns the data folder.
        public static string BootReturning(Action<string> prepare = null, params string[] options)
        {
            var data = Game.Boot(d => { WriteSettings(d, options); prepare?.Invoke(d); });
            // A returning user's boot always fails to reach Photon, so this question comes up
            // before the main menu is usable.
            Game.Until(() => Top is PLPhotonReconnectMenu, "the failed connection's question");
            Click("Go Offline");
            // After going offline no dialog may remain, or later clicks would land on the wrong
            // menu.
            Assert.Empty(Menu.ActiveMenus);
            return data;
        }

        // Clicks the button of the dynamic menu that shows label (once it shows it, within a few frames) and runs two frames.
        public static void Click(string label)
        {
            Button button = null;
            // Up to ten tries with a frame before each, so a menu opened by the last click has
            // time to build its buttons.
            for (int i = 0; i < 10 && button == null; i++)
            {
                Game.Frames(1);
                button = Buttons().FirstOrDefault(b => b.GetComponentInChildren<Text>().text == label);
            }
            Assert.True(button != null, "no button " + label + " on " + Top + " among: " + string.Join(", ", Labels()));
            // The pointer handler is called with no event data. The two frames let the handler's
            // effects show before the caller checks them.
            button.OnPointerClick(null);
            Game.Frames(2);
        }

        // Clicks a button of the menus (it runs its handler if it shows and is interactable) and runs two frames.
        public static void Click(Button button)
        {
            button.OnPointerClick(null);
            Game.Frames(2);
        }

        // Clicks the button captioned caption among those visuals shows (or named so: a caption shows in the chosen language).
        public static void Click(UnityEngine.GameObject visuals, string caption)
        {
            // Some buttons here have no Text, so the lookup tolerates null. The name match finds a
            // button whatever language its caption shows in.
            var button = visuals.GetComponentsInChildren<Button>().FirstOrDefault(b => b.GetComponentInChildren<Text>()?.text == caption || b.name == caption);
            Assert.True(button != null, "no button " + caption + " shown in " + visuals.name);
            Click(button);
        }

        // Clicks a button of the main menu by its caption.
        public static void ClickMainMenu(string caption) => Click(PLUIMainMenu.Instance.MainMenuVisuals, caption);

        public static Button[] Buttons() => PLUIDynamicBasicMenu.Instance.Visuals.GetComponentsInChildren<Button>();

        // The captions of the dynamic menu's buttons.
        public static string[] Labels() => Buttons().Select(b => b.GetComponentInChildren<Text>().text).ToArray();

        // The texts the dynamic menu shows (labels and button captions).
        public static string[] Texts() => PLUIDynamicBasicMenu.Instance.Visuals.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

        // The dynamic menu's input field.
        public static InputField Field() => PLUIDynamicBasicMenu.Instance.Visuals.GetComponentInChildren<InputField>();

        // Types into it once the menu shows it.
        public static void Type(string text)
        {
            Game.Until(() => Field() != null, "an input field");
            Field().text = text;
        }

        // An option as saved in the data folder's settings.xml ("" if the file or the option isn't there).
        public static string Saved(string data, string name)
        {
            var file = Path.Combine(data, "settings.xml");
            if (!File.Exists(file)) return "";
            var doc = new XmlDocument();
            doc.Load(file);
            return doc.DocumentElement.SelectSingleNode("*/" + name)?.InnerText ?? "";
        }
    }
}
