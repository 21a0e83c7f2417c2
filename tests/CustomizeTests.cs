/*
 * Tests of the Customize menu's hair tab across reboots of the game. The appearance test picks a
 * style and colour, then boots again with only its settings.xml carried over and checks the menu
 * restores them. The unlock test counts warps, waits for progress.data to be written, then boots
 * with that file to check the style unlocks and its opened state sticks. CustomizeHair must run
 * first, since HairButton and LockedIcon read the tab it opens.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class CustomizeTests
    {
        const int Hair = 2;   // the appearance menu's hair tab

        static PLUIPawnAppearanceMenu Appearance => PLUIPawnAppearanceMenu.Instance;
        static PLPlayer Preview => Appearance.GetPreviewPlayer();

        // Opens Customize as a human man on the hair tab.
        static void CustomizeHair()
        {
            ClickMainMenu("Customize");
            Frames(30);
            Assert.IsType<PLCustomPawnMenu>(Top);
            Assert.True(Appearance.Visuals.activeSelf);
            Click(Appearance.Visuals, "Human Male");
            Click(Appearance.TabButtons[Hair]);
            Frames(6);
        }

        // The hair tab's button of a hair style (the first button is "no hair").
        static HoverButton HairButton(int hairID) => Appearance.Tabs[Hair].GetComponentsInChildren<HoverButton>()[hairID + 1];
        /// <summary>
        /// The lock badge sits on the button's "Mask/LockedIcon" child, and its colour shows the
        /// state: red while locked, green once available but not yet opened.
        /// </summary>
        static RawImage LockedIcon(HoverButton button) => button.transform.Find("Mask/LockedIcon").GetComponent<RawImage>();

        // The game saves progress.data once it has run 20 s with something new to keep.
        static string WaitForProgressSave(string data)
        {
            var file = Path.Combine(data, "progress.data");
            // With no file yet, the default time stands in, so the first write of the file also
            // ends the wait.
            var written = File.Exists(file) ? File.GetLastWriteTimeUtc(file) : default;
            // A newer write time means a fresh save, e.g. last written at 10:00:00 and rewritten
            // at 10:00:20 ends the wait.
            Until(() => File.Exists(file) && File.GetLastWriteTimeUtc(file) != written, "progress.data to be saved");
            return file;
        }

        [Fact]
        public void TheAppearanceIsSavedInTheSettingsAndShownOnTheNextBoot()
        {
            var data = BootReturning();
            CustomizeHair();
            // Index 3 among the tab's buttons, because index 0 is the "no hair" button.
            HairButton(2).onClick.Invoke();
            Appearance.HairColorPicker.CurrentColor = new Color(1f, 0f, 0f);
            Frames(5);
            // Custom pawn data slot 13 holds the hair style ID, which is 2 after the click.
            Assert.Equal(2, Preview.GetCurrentCustomPawnData().GetData(13));
            Click(Appearance.Visuals, "Close");
            Assert.Equal(0, Menu.GetActiveMenuCount());
            Assert.True(PLUIMainMenu.Instance.MainMenuVisuals.activeSelf);

            // The settings are written some time after the menu closes, so this polls rather than
            // reading once.
            Until(() => Saved(data, "CPD_0_13") == "2", "the saved hair style");   // human man's hair
            // The 1.0 red channel is kept as the byte value 255.
            Assert.Equal("255", Saved(data, "CPD_0_9"));                             // hair colour, red
            Assert.Equal("Male", Saved(data, "Gender"));

            // Only settings.xml reaches the new data folder, so the restored look can only come
            // from the settings.
            BootReturning(d => Copy(data, d, "settings.xml"));
            ClickMainMenu("Customize");
            Frames(80);                                          // the menu reloads the saved data a second after opening
            Assert.True(Preview.Gender_IsMale);
            Assert.Equal(0, (int)Preview.RaceID);
            Assert.Equal(2, Preview.GetCurrentCustomPawnData().GetData(13));
            Assert.Equal(new Color(1f, 0f, 0f), Appearance.HairColorPicker.CurrentColor);
        }

        [Fact]
        public void ALockedHairStyleStaysLockedUntilItsJumpsAreDoneThenOpensBeforeItCanBeWorn()
        {
            var data = BootReturning();
            CustomizeHair();
            var spiky = HairButton(1);
            Assert.False(spiky.interactable);
            Assert.Equal(Color.red, LockedIcon(spiky).color);
            Assert.False(Appearance.UnlockCosmeticManager.GetUnlockDataForCosmetic(0, Hair, 1).IsAvailable);
            Assert.True(HairButton(2).interactable);
            // Thirty random looks never land on the locked style 1.
            for (int i = 0; i < 30; i++)
            {
                Click(Appearance.Visuals, "Randomize");
                Assert.NotEqual(1, Preview.GetCurrentCustomPawnData().GetData(13));
            }
            Assert.False(PLUIMainMenu.Instance.NewCosmeticItemVisual.activeSelf);

            // Ten jumps later (kept in progress.data) the style is available, marked new until it is opened.
            Click(Appearance.Visuals, "Close");
            for (int i = 0; i < 10; i++) PLGameProgressManager.Instance.OnWarpCompleted();
            var progress = WaitForProgressSave(data);
            // data now points at the new boot's folder, so the later wait watches the file this
            // boot writes.
            data = BootReturning(d => File.Copy(progress, Path.Combine(d, "progress.data")));
            Frames(5);
            Assert.True(PLUIMainMenu.Instance.NewCosmeticItemVisual.activeSelf);
            CustomizeHair();
            spiky = HairButton(1);
            Assert.True(spiky.interactable);
            Assert.True(LockedIcon(spiky).enabled);
            Assert.Equal(Color.green, LockedIcon(spiky).color);

            spiky.onClick.Invoke();                              // the first click opens it
            Frames(3);
            // Opening the style leaves the worn style unchanged; its badge goes away.
            Assert.NotEqual(1, Preview.GetCurrentCustomPawnData().GetData(13));
            Assert.False(LockedIcon(spiky).enabled);
            spiky.onClick.Invoke();                              // the second wears it
            Frames(3);
            Assert.Equal(1, Preview.GetCurrentCustomPawnData().GetData(13));

            Click(Appearance.Visuals, "Close");
            Frames(1);
            Assert.False(PLUIMainMenu.Instance.NewCosmeticItemVisual.activeSelf);
            progress = WaitForProgressSave(data);                // the opened item is kept too
            BootReturning(d => File.Copy(progress, Path.Combine(d, "progress.data")));
            // Only the copied progress.data carries the opened state into this boot.
            Assert.True(PLGameProgressManager.Instance.IsCosmeticItemOpened(0, Hair, 1));
        }
    }
}
