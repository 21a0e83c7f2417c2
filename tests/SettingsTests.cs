// The settings side of the main menu: region, player name, options, controls, language and the first-launch dialogs.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    /// <summary>
    /// Each test drives the game only through its menus, input and option calls, then checks the
    /// live values and the settings file on disk; a second boot, seeded with files copied from the
    /// first data directory, checks that the values survive a restart.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void ChosenRegionIsSavedAndItsFailedConnectionOffersReconnectOrOffline()
        {
            // Booting with no seeded files acts as a first launch: the reconnect menu is on top,
            // and going offline uncovers the region choice beneath it.
            var data = Boot();
            Assert.IsType<PLPhotonReconnectMenu>(Top);
            Click("Go Offline");
            Assert.True(PhotonNetwork.offlineMode);
            Assert.IsType<PLRegionSelect>(Top);

            // The region code is stored in the options at once, and Until then polls until "eu"
            // also appears in the saved file; the connection attempt still ends on the reconnect
            // menu.
            Click("Europe");
            Assert.Equal("eu", Options.GetStringValue("PhotonRegion"));
            Until(() => Top is PLPhotonReconnectMenu);
            Assert.False(PhotonNetwork.connected);
            Until(() => Saved(data, "PhotonRegion") == "eu");

            // 15 s after the start a first launch asks about voice chat, over the failed connection's menu.
            Until(() => Top is PLVoiceChatActivationMenu, "the voice chat question");
            // Declining voice chat closes only that question, so the failed connection's menu is
            // on top again.
            Click("DISABLE\nIn-Game Voice Chat");
            Assert.IsType<PLPhotonReconnectMenu>(Top);
            // After ten frames of reconnecting, the same menu is still up with no connection, so
            // going offline moves on to the next first-launch dialog, the analytics question.
            Click("Try To Reconnect");
            Frames(10);
            Assert.IsType<PLPhotonReconnectMenu>(Top);
            Assert.False(PhotonNetwork.connected);
            Click("Go Offline");
            Assert.IsType<PLOptInStatCollectionMenu>(Top);

            // Only settings.xml is copied into the new data directory, so the saved region skips
            // region selection, while the reconnect menu still opens first.
            Boot(d => Copy(data, d, "settings.xml"));
            Assert.DoesNotContain(Menu.ActiveMenus, m => m is PLRegionSelect);
            Assert.Equal("eu", Options.GetStringValue("PhotonRegion"));
            Assert.IsType<PLPhotonReconnectMenu>(Top);
        }

        [Fact]
        public void PlayWithoutANameAsksForOneAndSavesIt()
        {
            var data = BootReturning(null, "PlayerName=");   // a returning user who never gave a name
            ClickMainMenu("Play");
            Assert.IsType<PLInputPlayerNameMenu>(Top);
            // With the name field still empty, Continue keeps the prompt open, so a blank name is
            // not accepted.
            Click("Continue");
            Assert.IsType<PLInputPlayerNameMenu>(Top);

            Type("Nova");
            Click("Continue");
            Assert.IsType<PLJoinGameMenu>(Top);
            Assert.DoesNotContain(Menu.ActiveMenus, m => m is PLInputPlayerNameMenu);
            Until(() => Saved(data, "PlayerName") == "Nova");
        }

        [Fact]
        public void ValuesChangedInTheSettingsScreensAreWrittenAndReadBackByTheNextBoot()
        {
            var data = BootReturning();
            ClickMainMenu("Options");
            Assert.IsType<PLVideoSettingsMenu>(Top);
            var video = PLUIVideoSettingsMenu.Instance;
            Frames(30);
            // Quality preset 4 sets PixelLightCount to "8" as soon as the dropdown changes; the
            // quality level is checked only after Apply, which also commits the 95 field of view.
            video.GraphicsDropdown.value = 4;
            Assert.Equal("8", Options.GetStringValue("PixelLightCount"));
            video.FOVSlider.value = 95f;
            Click(video.Visuals, "Apply");
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            // Each page switch is followed by a few frames before that page's controls are set.
            Click(PLUISettingsTopBar.Instance.AudioSettings);
            Assert.IsType<PLAudioSettingsMenu>(Top);
            Frames(2);
            PLUIAudioSettingsMenu.Instance.MusicSlider.value = 0.8f;
            Frames(2);
            Click(PLUISettingsTopBar.Instance.GameSettings);
            PLUIGameSettingsMenu.Instance.GameNameInput.text = "Nova";
            PLUIGameSettingsMenu.Instance.AutoSave.isOn = false;
            Frames(2);
            Click(PLUISettingsTopBar.Instance.VRSettings);
            Assert.IsType<PLVRSettings>(Top);
            Frames(2);
            PLUIVRSettings.Instance.SnapTurnAngle.value = 30f;
            Frames(2);
            // The snap-turn angle is saved with three decimals, so 30 is written as "30.000".
            Until(() => Saved(data, "VRSnapTurnAngle") == "30.000");

            BootReturning(d => Copy(data, d, "settings.xml"));
            Assert.Equal("95", Options.GetStringValue("FieldOfView"));
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            Assert.Equal(0.8f, Options.GetFloatValue("VolumeMusic"));
            // The value typed into the game settings' GameNameInput reads back under PlayerName.
            Assert.Equal("Nova", Options.GetStringValue("PlayerName"));
            Assert.Equal("false", Options.GetStringValue("Autosave"));
            Assert.Equal(30f, Options.GetFloatValue("VRSnapTurnAngle"));
            ClickMainMenu("Options");
            // Reopening the options checks that the slider itself shows the reloaded 95, not only
            // the stored option.
            Assert.Equal(95f, PLUIVideoSettingsMenu.Instance.FOVSlider.value);
        }

        [Fact]
        public void OutOfRangeOptionsAreResetAndAnUnreadableSettingsFileFallsBackToDefaults()
        {
            // The seeded file mixes out-of-range values with valid ones: anti-aliasing 7 comes
            // back as "0", pixel lights 12 as "8" and screen tilt -1 as 0.5, while field of view
            // 100 is kept.
            Boot(d => File.WriteAllText(Path.Combine(d, "settings.xml"),
                "<playerInfo><StringOptions><PostProcessAntiAliasingType>7</PostProcessAntiAliasingType><PixelLightCount>12</PixelLightCount>"
                + "<FieldOfView>100</FieldOfView><ResX>1024</ResX><ResY>768</ResY><RefreshRate>60</RefreshRate></StringOptions>"
                + "<FloatOptions><ScreenTilt>-1.000</ScreenTilt></FloatOptions></playerInfo>"));
            Assert.Equal("0", Options.GetStringValue("PostProcessAntiAliasingType"));
            Assert.Equal("8", Options.GetStringValue("PixelLightCount"));
            Assert.Equal(0.5f, Options.GetFloatValue("ScreenTilt"));
            Assert.Equal("100", Options.GetStringValue("FieldOfView"));

            // An unterminated file yields no values at all: field of view falls back to "80", the
            // region choice shows as on a first launch, and the default is written back to disk.
            var data = Boot(d => File.WriteAllText(Path.Combine(d, "settings.xml"), "<playerInfo><StringOptions><FieldOfView>100"));
            Assert.Equal("80", Options.GetStringValue("FieldOfView"));
            Assert.Contains(Menu.ActiveMenus, m => m is PLRegionSelect);
            Until(() => Saved(data, "FieldOfView") == "80");
        }

        [Fact]
        public void ARebindingIsUsedSavedAsAProfileAndLoadedBack()
        {
            var data = BootReturning();
            ClickMainMenu("Options");
            Click(PLUISettingsTopBar.Instance.ControlsSettings);
            Assert.IsType<PLControlsMenu>(Top);
            var controls = PLUIControlsMenu.Instance;
            // The rebind writes default.bindings immediately, with the new key stored as id "j".
            RebindFlashlight(KeyCode.J);
            Assert.Contains("id=\"j\"", File.ReadAllText(Path.Combine(data, "default.bindings")));
            // The press counts as the flashlight's button-down before any frame passes; the key is
            // released after one frame so that later steps see no held key.
            InputState.Press(KeyCode.J);
            Assert.True(PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.flashlight));
            Frames(1);
            InputState.Release(KeyCode.J);

            // The typed profile name gains the .bindings extension in InputBindingsFilename.
            Click(controls.Visuals, "Save Profile");
            Assert.IsType<PLSaveInputBindingsMenu>(Top);
            Type("mine");
            Click("SAVE");
            Assert.IsType<PLControlsMenu>(Top);
            Assert.Equal("mine.bindings", Options.GetStringValue("InputBindingsFilename"));

            // Reset restores the flashlight's default key "f"; picking "mine" from the list fills
            // the name field, and LOAD brings back "j".
            Click(controls.Visuals, "Reset Bindings");
            Assert.Equal("f", PLInput.Instance.FindActionsByID("flashlight")[0].Keys[0].ID);
            Click(controls.Visuals, "Load Profile");
            Assert.IsType<PLInputSelectBindingsFileMenu>(Top);
            Click("mine");
            Assert.Equal("mine", Field().text);
            Click("LOAD");
            Assert.IsType<PLControlsMenu>(Top);
            Assert.Equal("j", PLInput.Instance.FindActionsByID("flashlight")[0].Keys[0].ID);
            Until(() => Saved(data, "InputBindingsFilename") == "mine.bindings");
        }

        [Fact]
        public void ABindingsFileThatDoesNotParseIsNotLoadedAndAnOldOneOffersTheDefaults()
        {
            // The seeded profile claims version 27, the version a recreated default file carries,
            // but is cut off mid-element.
            var data = BootReturning(d => File.WriteAllText(Path.Combine(d, "broken.bindings"), "<bindings version=\"27\"><controller"));
            ClickMainMenu("Options");
            Click(PLUISettingsTopBar.Instance.ControlsSettings);
            Click(PLUIControlsMenu.Instance.Visuals, "Load Profile");
            Type("broken");
            Click("LOAD");
            // The unparseable file changes no binding, yet the filename setting is still saved as
            // broken.bindings.
            Assert.Equal("f", PLInput.Instance.FindActionsByID("flashlight")[0].Keys[0].ID);
            Until(() => Saved(data, "InputBindingsFilename") == "broken.bindings");

            // On the next boot the named file fails again, so the setting falls back to
            // default.bindings.
            BootReturning(d => Copy(data, d, "settings.xml", "broken.bindings"));
            Assert.Equal("default.bindings", Options.GetStringValue("InputBindingsFilename"));
            Assert.Equal("f", PLInput.Instance.FindActionsByID("flashlight")[0].Keys[0].ID);

            // An older file is made from the current default one: its version is lowered to 20 and
            // the flashlight key changed from "f" to "k".
            var old = File.ReadAllText(Path.Combine(data, "default.bindings")).Replace("version=\"27\"", "version=\"20\"").Replace("id=\"f\"", "id=\"k\"");
            data = Boot(d => { WriteSettings(d); File.WriteAllText(Path.Combine(d, "default.bindings"), old); });
            Assert.Contains(Menu.ActiveMenus, m => m is PLInputBindingOldVersionMenu);
            // The old file's bindings are in use ("k") while the old-version menu asks what to do;
            // Go Offline answers the reconnect menu first.
            Assert.Equal("k", PLInput.Instance.FindActionsByID("flashlight")[0].Keys[0].ID);
            Click("Go Offline");
            // Recreating empties the menus, returns the flashlight to "f" and writes a version-27
            // file.
            Click("Recreate Default File (Latest Version)");
            Assert.Empty(Menu.ActiveMenus);
            Assert.Equal("f", PLInput.Instance.FindActionsByID("flashlight")[0].Keys[0].ID);
            Assert.Contains("version=\"27\"", File.ReadAllText(Path.Combine(data, "default.bindings")));
        }

        [Fact]
        public void TheBuiltInOrALocalLanguageIsChosenAndKeptWithoutWorkshopLanguages()
        {
            // An empty folder under translations is enough for its name to be listed beside
            // English; no other language appears between them and the fixed buttons.
            var data = BootReturning(d => Directory.CreateDirectory(Path.Combine(d, "translations", "Klingon")));
            OpenLanguages();
            Assert.Equal(new[] { "English", "Klingon", "Edit", "Cancel", "Create New Translation" }, Labels());
            Click("Klingon");
            // The chosen language's ID is read back rather than assumed, and only has to differ
            // from "en"; the choice returns to the game settings.
            var klingon = PLLocalize.Instance.CurrentLanguage.ID;
            Assert.NotEqual("en", klingon);
            Assert.IsType<PLGameSettingsMenu>(Top);
            Until(() => Saved(data, "Language") == klingon);

            // The folder is created again because only settings.xml is copied into the new data
            // directory.
            BootReturning(d => { Copy(data, d, "settings.xml"); Directory.CreateDirectory(Path.Combine(d, "translations", "Klingon")); });
            // The saved language is applied some time after boot, so the test waits for it.
            Until(() => PLLocalize.Instance.CurrentLanguage.ID == klingon);
            OpenLanguages();
            Click("English");
            Assert.Equal("en", PLLocalize.Instance.CurrentLanguage.ID);
            Assert.Equal("en", Options.GetStringValue("Language"));
        }

        [Fact]
        public void TheAnalyticsChoiceIsAskedOnceAndApplied()
        {
            // A settings file holding only a region skips the region choice, but the analytics
            // question still follows the reconnect menu.
            var data = Boot(d => File.WriteAllText(Path.Combine(d, "settings.xml"),
                "<playerInfo><StringOptions><PhotonRegion>us</PhotonRegion></StringOptions></playerInfo>"));
            Click("Go Offline");
            Assert.IsType<PLOptInStatCollectionMenu>(Top);
            Click("Continue With Analytics ON");
            Assert.Empty(Menu.ActiveMenus);
            // Analytics is checked only after a frame has passed since the choice.
            Frames(1);
            Assert.True(UnityEngine.Analytics.Analytics.enabled);
            Until(() => Saved(data, "AnalyticsOptInShown") == "true");

            // The enabled state survives the restart, and the game settings toggle turns it off
            // within two frames.
            BootReturning(d => Copy(data, d, "settings.xml"));
            Assert.True(UnityEngine.Analytics.Analytics.enabled);
            ClickMainMenu("Options");
            Click(PLUISettingsTopBar.Instance.GameSettings);
            PLUIGameSettingsMenu.Instance.Analytics.isOn = false;
            Frames(2);
            Assert.False(UnityEngine.Analytics.Analytics.enabled);
        }

        [Fact]
        public void AIPriorityDataIsWrittenOnFirstLaunchAndAnOutdatedOrBrokenFileIsReset()
        {
            var data = Boot();
            Assert.DoesNotContain(Menu.ActiveMenus, m => m is PLAIDataVersionMenu);
            var file = Path.Combine(data, "stored.aidata");
            // The file's first four bytes hold its version as an Int32.
            Assert.Equal(PLAIIO.CurrentAIFileVersion, BitConverter.ToInt32(File.ReadAllBytes(file), 0));

            var outdated = File.ReadAllBytes(file);
            // Only that header is overwritten, with 40; the rest of the file is left as it was,
            // and the game treats the file as outdated.
            BitConverter.GetBytes(40).CopyTo(outdated, 0);
            data = Boot(d => { WriteSettings(d); File.WriteAllBytes(Path.Combine(d, "stored.aidata"), outdated); });
            Assert.Contains(Menu.ActiveMenus, m => m is PLAIDataVersionMenu);
            // The reset rewrites the file with the current version before the reconnect menu is
            // answered.
            Click("Reset AI Priorities (Latest Version)");
            Click("Go Offline");
            Assert.Empty(Menu.ActiveMenus);
            Assert.Equal(PLAIIO.CurrentAIFileVersion, BitConverter.ToInt32(File.ReadAllBytes(Path.Combine(data, "stored.aidata")), 0));

            // A file that is not AI data raises no version menu: it is replaced with current data,
            // whose first class has priorities loaded, and the current version is written to disk.
            data = Boot(d => { WriteSettings(d); File.WriteAllText(Path.Combine(d, "stored.aidata"), "not ai data"); });
            Assert.DoesNotContain(Menu.ActiveMenus, m => m is PLAIDataVersionMenu);
            Assert.NotEmpty(PLGlobal.Instance.LoadedAIData.ClassData[0].Priorities);
            Assert.Equal(PLAIIO.CurrentAIFileVersion, BitConverter.ToInt32(File.ReadAllBytes(Path.Combine(data, "stored.aidata")), 0));
        }

        // Options > Game > Change Language lists the languages.
        internal static void OpenLanguages()
        {
            ClickMainMenu("Options");
            Click(PLUISettingsTopBar.Instance.GameSettings);
            Click(PLUIGameSettingsMenu.Instance.Visuals, "Change Language");
            Assert.IsType<PLLanguageSelectMenu>(Top);
            // The language buttons are filled in after the menu opens, so the wait ends once a
            // Cancel label is present.
            Until(() => Labels().Contains("Cancel"), "the list of languages");
        }

        // In the controls screen the player rebinds the flashlight's first key on the keyboard to key: the keyboard's
        // bindings, the flashlight's key, the key pressed; Done ends the edit and writes the bindings file.
        internal static void RebindFlashlight(KeyCode key)
        {
            var controls = PLUIControlsMenu.Instance;
            Frames(2);
            // Choosing the keyboard-and-mouse controller first makes the flashlight's buttons show
            // that device's keys.
            Click(controls.DisplayedControllerElements.First(e => e.Controller.m_Name == "Keyboard + Mouse").Button);
            Click(controls.DisplayedActionUIElements.First(e => e.Action.ID == "flashlight").Buttons[0].Button);
            Assert.Equal("flashlight", controls.ActionToEdit.ID);
            // The first key slot listens for input; one frame of pressing is enough to capture the
            // key, whose ID is the lowercased KeyCode name, so KeyCode.J gives "j".
            Click(controls.DisplayedEditActionUIElementButtons_Keys[0].Button);
            InputState.Press(key);
            Frames(1);
            InputState.Release(key);
            Assert.Equal(key.ToString().ToLower(), controls.ActionToEdit.Keys[0].ID);
            // Done ends the edit, so ActionToEdit returns to null.
            Click(controls.ActionVisuals, "Done");
            Assert.Null(controls.ActionToEdit);
        }
    }
}
