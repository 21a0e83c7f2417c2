/*
 * Drives the main menu's extra screens after a returning-user boot: credits, manual, statistics
 * and Steam Cloud info. The tests open a screen by its main-menu caption or button, check the menu
 * on top by its type, then check the texts or sprites the dynamic menu shows. Where a test clicks
 * Back, it checks that no menu stays active. The statistics tests first set up progress.data,
 * either written by an earlier boot or unreadable, and then read the counts from the stats texts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class MenuExtrasTests
    {
        [Fact]
        public void CreditsRollThroughTheBackerListsAndBackReturnsToTheMainMenu()
        {
            BootReturning();
            ClickMainMenu("Credits");
            Frames(3);
            Assert.IsType<PLCreditsMenu>(Top);
            Assert.False(PLUIMainMenu.Instance.MainMenuVisuals.activeSelf);
            // The texts go into a set and keep growing over the frames, because a scrolling roll
            // shows only part of its lines at any moment.
            var seen = new HashSet<string>(Texts());
            Assert.Contains("PULSAR: LOST COLONY", seen);
            // Half-second frames give 200 × 0.5 = 100 s of game time, so the roll gets through
            // every list. The finally sets the step back to 0.02 even if a frame throws.
            PlayerLoop.FrameStep = 0.5f;
            try { for (int i = 0; i < 200; i++) { Frames(1); seen.UnionWith(Texts()); } }
            finally { PlayerLoop.FrameStep = 0.02f; }
            Assert.Contains("Jo Backer", seen);                 // src/Resources/alphabacker_names.txt
            Assert.Contains("Drew Sample", seen);               // backer_names.txt
            Assert.Contains("Quinn Placeholder", seen);         // supporter_names.txt
            Assert.Contains("Copyright 2016-2021 Brightfern Studio, LLC", seen);
            Click("Back");
            Frames(3);
            Assert.Equal(0, Menu.GetActiveMenuCount());
            Assert.True(PLUIMainMenu.Instance.MainMenuVisuals.activeSelf);
        }

        [Fact]
        public void ManualShowsThePagesOfTheChosenCategory()
        {
            BootReturning();
            ClickMainMenu("Manual");
            Frames(3);
            Assert.IsType<PLManualMenu>(Top);
            Assert.Equal(new[] { "Intro", "Captain", "Pilot", "Scientist", "Weapons Spec.", "Engineer", "Galaxy Info", "Crew AI" },
                Labels().Where(t => t != "Back"));
            Assert.Equal(PLGlobal.Instance.ManualPages_Images_Intro, Pages());
            Click("Pilot");
            Frames(5);
            Assert.Equal(PLGlobal.Instance.ManualPages_Images_Pilot, Pages());
            Click("Back");
            Frames(1);
            Assert.Equal(0, Menu.GetActiveMenuCount());
        }

        [Fact]
        public void StatsShowTheProgressTheGameSavedInProgressData()
        {
            // The first boot's data folder receives the progress.data that its manager saves. The
            // second boot copies that file in, so the stats shown come from the file and not from
            // memory.
            var first = BootReturning();
            var progress = PLGameProgressManager.Instance;
            // Two warps, one destroyed ship and 1500 credits become the expected total of 2 jumps,
            // "1,500" earned and 1 enemy ship below.
            progress.OnWarpCompleted();
            progress.OnWarpCompleted();
            progress.OnEnemyShipDestroyed();
            progress.OnCreditsEarned(1500);
            var file = Path.Combine(first, "progress.data");
            Until(() => File.Exists(file), "progress.data");   // saved once the game has run 20 s

            BootReturning(d => Copy(first, d, "progress.data"));
            ClickMainMenu("Stats");
            Frames(3);
            Assert.IsType<PLUIGameStatisticsMenu>(Top);
            var texts = Texts();
            Assert.Contains("\n0\n0\n0\n0\n0\n\n2", texts);                 // jumps: per class, total
            Assert.Contains("\n1,500\n0", texts);                               // credits earned, spent
            Assert.Contains(texts, t => t.StartsWith("\n0\n0\n1\n0\n"));       // system dmg fixed, footsteps, enemy ships, missions
            Click("Back");
            Frames(1);
            Assert.Equal(0, Menu.GetActiveMenuCount());
        }

        [Fact]
        public void AnUnreadableProgressFileIsReportedAndTheStatsStartFromZero()
        {
            var log = new StringWriter();
            var console = System.Console.Out;
            System.Console.SetOut(log);
            // Console output is captured during the boot so that the load error the game prints
            // can be checked afterwards.
            try { BootReturning(d => File.WriteAllBytes(Path.Combine(d, "progress.data"), System.BitConverter.GetBytes(-9854))); }
            finally { System.Console.SetOut(console); }
            Assert.Contains("GameProgressManager.Load() EXCEPTION", log.ToString());
            // With the load failed, the stats show zero jumps in total.
            Assert.False(PLGameProgressManager.Instance.LoadedFromFile);
            ClickMainMenu("Stats");
            Frames(3);
            Assert.Contains("\n0\n0\n0\n0\n0\n\n0", Texts());
        }

        [Fact]
        public void SteamCloudInfoIsHiddenWithoutSteamAndListsNoFiles()
        {
            BootReturning();
            // The button is hidden, so its onClick is invoked directly instead of being clicked.
            Assert.False(PLUIMainMenu.Instance.SteamCloud.gameObject.activeSelf);
            PLUIMainMenu.Instance.SteamCloud.onClick.Invoke();
            Frames(3);
            Assert.IsType<PLSteamCloudInfoMenu>(Top);
            Assert.Contains("0 files found in the Steam Cloud", Texts());
            Assert.Empty(Buttons());
        }

        /// <summary>
        /// The manual's page sprites are picked by their "Manual_" name prefix and sorted by name,
        /// giving a stable order to compare.
        /// </summary>
        static UnityEngine.Sprite[] Pages() =>
            PLUIDynamicBasicMenu.Instance.Visuals.GetComponentsInChildren<Image>().Select(i => i.sprite).Where(s => s != null && s.name.StartsWith("Manual_")).OrderBy(s => s.name).ToArray();
    }
}
