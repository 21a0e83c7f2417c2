/*
 * Tests of the translation tools reached from the options menu. Each test boots the game through
 * BootReturning, which returns the data folder, then drives the language menus by clicks. It
 * checks both which menu is on top and what lies under the data folder's "translations" folder.
 * StartNewTranslation leads into the editor menu that most tests then read. InFileDialog answers a
 * modal file dialog from the Windows Forms idle loop while the editor's handler waits in it, and
 * CopyFolder carries the new translation into a second boot.
 */
using System.IO;
using System.Linq;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using Forms = System.Windows.Forms;
using static Tests.MainMenuUser;

namespace Tests
{
    public class TranslationTests
    {
        // Options > Game > Change Language > Create New Translation opens the start menu; a title and Submit start one.
        static void StartNewTranslation(string title)
        {
            SettingsTests.OpenLanguages();
            Click("Create New Translation");
            Assert.IsType<PLCreateNewLanguageStartMenu>(Top);
            Type(title);
            Click("Submit");
            Frames(3);
        }

        [Fact]
        public void ANewTranslationStartsAsACopyOfTheBuiltInLanguageAndLoadsOnTheNextBoot()
        {
            var data = BootReturning();
            StartNewTranslation("Pirate/Speak");
            var folder = Path.Combine(data, "translations", "Pirate_Speak");    // the file name's invalid characters are replaced
            // The new folder must hold the same file names as the built-in LanguageDataFiles
            // folder, compared in the order Directory.GetFiles lists each.
            Assert.Equal(Directory.GetFiles(Path.Combine(UnityEngine.Application.dataPath, "StreamingAssets", "LanguageDataFiles")).Select(Path.GetFileName),
                Directory.GetFiles(folder).Select(Path.GetFileName));

            // Steam isn't running, so it is a local language: the editor opens on it and submitting just closes it.
            Assert.IsType<PLCreateOrEditLanguageMenu>(Top);
            var editor = PLUICreateOrEditLanguageMenu.Instance;
            Assert.True(editor.Visuals.activeSelf);
            Assert.Equal("Pirate_Speak", editor.Title.text);
            Assert.Equal("Local language", editor.ContentInfo.text.Trim());
            Assert.False(editor.UpgradeLanguageFilesBtn.activeSelf);
            Click(editor.Visuals, "Submit");
            Assert.IsType<PLGameSettingsMenu>(Top);

            // Chosen, it is the language of the next boot, another translation's folder added meanwhile.
            Click(PLUIGameSettingsMenu.Instance.Visuals, "Change Language");
            Until(() => Labels().Contains("Pirate_Speak"), "the new translation in the list");
            Click("Pirate_Speak");
            // The ID is read after the click; the next line proves it differs from "en", so the
            // reboot check below can only pass if the translation really loaded.
            var chosen = PLLocalize.Instance.CurrentLanguage.ID;
            Assert.NotEqual("en", chosen);
            // Waiting for the saved value matters: settings.xml is copied into the next boot right
            // after, and a copy taken earlier could still name the old language.
            Until(() => Saved(data, "Language") == chosen, "the chosen language saved");
            BootReturning(d =>
            {
                Copy(data, d, "settings.xml");
                CopyFolder(folder, Path.Combine(d, "translations", "Pirate_Speak"));
                // An empty "Aardvark" folder stands for another translation, so the chosen one
                // must still load with a second folder present.
                Directory.CreateDirectory(Path.Combine(d, "translations", "Aardvark"));
            });
            Until(() => PLLocalize.Instance.CurrentLanguage.ID == chosen, "the chosen translation");
            // Single fails unless exactly one cached item has this title; its published file ID,
            // as text, must equal the language ID chosen before the reboot.
            var loaded = PLLocalize.Instance.AllInstalledWorkshopItemCache.Values.Single(l => l.m_rgchTitle == "Pirate_Speak");
            Assert.True(loaded.Local);
            Assert.Equal(chosen, loaded.m_nPublishedFileId.m_PublishedFileId.ToString());
        }

        // A translation of the player's own is reopened in its editor from the list of languages (Edit).
        [Fact]
        public void DeletingALocalTranslationReopenedInItsEditorAsksFirstAndRemovesItsFolder()
        {
            // Its folder holds what a new translation copies from the built-in language (src/StreamingAssets/LanguageDataFiles).
            var data = BootReturning(d =>
            {
                Directory.CreateDirectory(Path.Combine(d, "translations", "Doomed"));
                File.WriteAllText(Path.Combine(d, "translations", "Doomed", "version.xml"), "<language version=\"0\" ltr=\"True\" />");
            });
            var folder = Path.Combine(data, "translations", "Doomed");
            SettingsTests.OpenLanguages();
            Click("Edit");
            Assert.IsType<PLCreateOrEditLanguageMenu>(Top);
            var editor = PLUICreateOrEditLanguageMenu.Instance;
            Frames(1);
            Assert.Equal("Doomed", editor.Title.text);
            Assert.Equal("Local language", editor.ContentInfo.text.Trim());

            // A first Delete is cancelled and must keep both the folder and the editor; the second
            // is confirmed and must remove the folder and return to the settings menu.
            Click(editor.Visuals, "Delete");
            Click("Cancel");
            Frames(3);
            Assert.True(Directory.Exists(folder));
            Assert.IsType<PLCreateOrEditLanguageMenu>(Top);

            Click(editor.Visuals, "Delete");
            Click("Confirm");
            Frames(3);
            Assert.False(Directory.Exists(folder));
            Assert.IsType<PLGameSettingsMenu>(Top);
        }

        [Fact]
        public void ChoosingAThumbnailTakesTheFilePickedInTheFileDialog()
        {
            var data = BootReturning();
            StartNewTranslation("Thumbs");
            // Only this file's path is checked below, never its contents.
            File.WriteAllBytes(Path.Combine(data, "thumb.jpg"), new byte[16]);
            var editor = PLUICreateOrEditLanguageMenu.Instance;

            // Its button shows on Windows only (the stand-in's platform is Linux): the handler is called as the button would.
            InFileDialog(dialog => Button(dialog, "Cancel").PerformClick(), editor.SelectThumbnailFile);
            // A cancelled dialog leaves the thumbnail path empty.
            Assert.Equal("", editor.ThumbnailPath.text);

            InFileDialog(dialog =>
            {
                // The file name box is the drop-down combo box whose type name does not start with
                // "Dir", which rules out the folder chooser.
                dialog.Controls.OfType<Forms.ComboBox>().Single(c => c.DropDownStyle == Forms.ComboBoxStyle.DropDown && !c.GetType().Name.StartsWith("Dir")).Text = Path.Combine(data, "thumb.jpg");
                Button(dialog, "Open").PerformClick();
            }, editor.SelectThumbnailFile);
            Assert.Equal(Path.Combine(data, "thumb.jpg"), editor.ThumbnailPath.text);
        }

        // Runs open (which shows a modal file dialog) and, once the dialog is up, answers it as the user would.
        static void InFileDialog(System.Action<Forms.Form> answer, System.Action open)
        {
            // Idle fires again and again while the modal dialog runs, so this flag lets only the
            // first idle with a form open answer it.
            bool answered = false;
            System.EventHandler idle = (s, e) =>
            {
                var dialog = Forms.Application.OpenForms.Cast<Forms.Form>().FirstOrDefault();
                if (dialog == null || answered) return;
                answered = true;
                answer(dialog);
            };
            // The handler is removed in finally, so it cannot answer a later dialog even when open
            // throws.
            Forms.Application.Idle += idle;
            try { open(); }
            finally { Forms.Application.Idle -= idle; }
            // If open returned without any form ever being open, the flag is still false and the
            // test fails.
            Assert.True(answered, "no file dialog opened");
        }

        static Forms.Button Button(Forms.Form dialog, string text) => dialog.Controls.OfType<Forms.Button>().Single(b => b.Text == text);

        [Fact]
        public void CancellingTheStartMenuCreatesNothing()
        {
            var data = BootReturning();
            SettingsTests.OpenLanguages();
            Click("Create New Translation");
            Click("Cancel");
            Frames(3);
            Assert.IsType<PLGameSettingsMenu>(Top);
            // The translations folder must exist and be empty; GetFileSystemEntries throws if it
            // is missing.
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(data, "translations")));
        }

        /// <summary>
        /// Only top-level files are copied, not subfolders, and File.Copy here throws if a target
        /// file already exists.
        /// </summary>
        static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        }
    }
}
