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
        // Nothing in the game's code opens the start menu (its button lived in a scene), so the test opens it as that button would.
        static void StartNewTranslation(string title)
        {
            Menu.AddActiveMenu(new PLCreateNewLanguageStartMenu());
            Frames(3);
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
            Assert.Equal(Directory.GetFiles(Path.Combine(UnityEngine.Application.dataPath, "StreamingAssets", "LanguageDataFiles")).Select(Path.GetFileName),
                Directory.GetFiles(folder).Select(Path.GetFileName));

            // Steam isn't running, so it is a local language: the editor opens on it and submitting just closes it.
            Assert.IsType<PLCreateOrEditLanguageMenu>(Top);
            var editor = PLUICreateOrEditLanguageMenu.Instance;
            Assert.True(editor.Visuals.activeSelf);
            Assert.Equal("Pirate_Speak", editor.Title.text);
            Assert.Equal("Local language", editor.ContentInfo.text.Trim());
            Assert.False(editor.UpgradeLanguageFilesBtn.activeSelf);
            editor.SubmitChanges();
            Frames(3);
            Assert.Equal(0, Menu.GetActiveMenuCount());

            BootReturning(d => CopyFolder(folder, Path.Combine(d, "translations", "Pirate_Speak")));
            var loaded = PLLocalize.Instance.AllInstalledWorkshopItemCache.Values.Single();
            Assert.Equal("Pirate_Speak", loaded.m_rgchTitle);
            Assert.True(loaded.Local);
            Assert.True(PLLocalize.Instance.IsLanguageLoaded(loaded.m_nPublishedFileId.m_PublishedFileId.ToString()));
        }

        [Fact]
        public void DeletingATranslationAsksFirstAndRemovesItsFolder()
        {
            var data = BootReturning();
            StartNewTranslation("Doomed");
            var folder = Path.Combine(data, "translations", "Doomed");
            var editor = PLUICreateOrEditLanguageMenu.Instance;

            editor.Delete();
            Frames(3);
            Click("Cancel");
            Frames(3);
            Assert.True(Directory.Exists(folder));
            Assert.IsType<PLCreateOrEditLanguageMenu>(Top);

            editor.Delete();
            Frames(3);
            Click("Confirm");
            Frames(3);
            Assert.False(Directory.Exists(folder));
            Assert.Equal(0, Menu.GetActiveMenuCount());
        }

        [Fact]
        public void ChoosingAThumbnailTakesTheFilePickedInTheFileDialog()
        {
            var data = BootReturning();
            StartNewTranslation("Thumbs");
            File.WriteAllBytes(Path.Combine(data, "thumb.jpg"), new byte[16]);
            var editor = PLUICreateOrEditLanguageMenu.Instance;

            InFileDialog(dialog => Button(dialog, "Cancel").PerformClick(), editor.SelectThumbnailFile);
            Assert.Equal("", editor.ThumbnailPath.text);

            InFileDialog(dialog =>
            {
                dialog.Controls.OfType<Forms.ComboBox>().Single(c => c.DropDownStyle == Forms.ComboBoxStyle.DropDown && !c.GetType().Name.StartsWith("Dir")).Text = Path.Combine(data, "thumb.jpg");
                Button(dialog, "Open").PerformClick();
            }, editor.SelectThumbnailFile);
            Assert.Equal(Path.Combine(data, "thumb.jpg"), editor.ThumbnailPath.text);
        }

        // Runs open (which shows a modal file dialog) and, once the dialog is up, answers it as the user would.
        static void InFileDialog(System.Action<Forms.Form> answer, System.Action open)
        {
            bool answered = false;
            System.EventHandler idle = (s, e) =>
            {
                var dialog = Forms.Application.OpenForms.Cast<Forms.Form>().FirstOrDefault();
                if (dialog == null || answered) return;
                answered = true;
                answer(dialog);
            };
            Forms.Application.Idle += idle;
            try { open(); }
            finally { Forms.Application.Idle -= idle; }
            Assert.True(answered, "no file dialog opened");
        }

        static Forms.Button Button(Forms.Form dialog, string text) => dialog.Controls.OfType<Forms.Button>().Single(b => b.Text == text);

        [Fact]
        public void CancellingTheStartMenuCreatesNothing()
        {
            var data = BootReturning();
            Menu.AddActiveMenu(new PLCreateNewLanguageStartMenu());
            Frames(3);
            Click("Cancel");
            Frames(3);
            Assert.Equal(0, Menu.GetActiveMenuCount());
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(data, "translations")));
        }

        static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        }
    }
}
