/*
 * Tests of the main menu's quit choices. Quit requests the player loop's end and shuts the network
 * manager down, with no exceptions. CANCEL QUIT returns to the root choice and leaves the menu
 * open. CONFIRM QUIT must kill the process, so that case runs the same test again in a child
 * process.
 */
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class QuitTests
    {
        [Fact]
        public void QuitStopsThePlayer()
        {
            BootReturning();
            ClickMainMenu("Quit");
            Assert.True(PlayerLoop.QuitRequested);
            Assert.True(PLNetworkManager.Instance.IsShuttingDown);
            Assert.Equal(0, PlayerLoop.ExceptionCount);
        }

        [Fact]
        public void CancelQuitKeepsTheMainMenu()
        {
            BootReturning();
            var quit = Choice(Menu.RootMenuChoice, "QUIT");
            quit.OnActivate();
            // Activating QUIT makes it the current choice, with CONFIRM QUIT selected first.
            Assert.Same(quit, Menu.CurrentMenuChoice);
            Assert.Equal("CONFIRM QUIT", Menu.CurrentChoiceSelection.Name);
            Choice(quit, "CANCEL QUIT").OnActivate();
            Frames(2);
            Assert.Same(Menu.RootMenuChoice, Menu.CurrentMenuChoice);
            Assert.False(PlayerLoop.QuitRequested);
            Assert.True(Player.Program.MainMenuOpen());
        }

        // CONFIRM QUIT ends the game's process at once: run in a child test process, which must die by the kill.
        [Fact]
        public void ConfirmQuitEndsTheGameProcess()
        {
            // The child takes this branch. If it reaches Assert.Fail, the process survived the
            // confirm.
            if (Environment.GetEnvironmentVariable("PULSAR_TEST_CONFIRM_QUIT") == "1")
            {
                BootReturning();
                Console.WriteLine("CONFIRMING QUIT");
                var quit = Choice(Menu.RootMenuChoice, "QUIT");
                quit.OnActivate();
                Choice(quit, "CONFIRM QUIT").OnActivate();
                Assert.Fail("the game still runs after CONFIRM QUIT");
            }
            // The parent runs the test runner again under mono, on this assembly and on this one
            // method.
            var start = new ProcessStartInfo("mono", $"\"{Environment.GetCommandLineArgs()[0]}\" \"{typeof(QuitTests).Assembly.Location}\" -noshadow -method {typeof(QuitTests).FullName}.{nameof(ConfirmQuitEndsTheGameProcess)}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["PULSAR_TEST_CONFIRM_QUIT"] = "1";
            using (var child = Process.Start(start))
            {
                // Reading the output to its end before waiting keeps a full pipe from blocking the
                // child.
                var output = child.StandardOutput.ReadToEnd();
                Assert.True(child.WaitForExit(60000));
                Assert.Contains("CONFIRMING QUIT", output);
                // With no "Finished:" line, the runner never reached its summary.
                Assert.DoesNotContain("Finished:", output);
                Assert.Equal(128 + 9, child.ExitCode);   // SIGKILL
            }
        }

        /// <summary>
        /// Single throws when no sub-choice, or more than one, has the name.
        /// </summary>
        static PLMenuChoice Choice(PLMenuChoice parent, string name) => parent.SubChoices.Single(c => c.Name == name);
    }
}
