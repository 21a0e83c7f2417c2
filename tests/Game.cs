// Test helper: boots the Player's game the way `build/play.sh` does, each time into a new data folder, and runs its frames.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem.Controls;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Game
    {
        // Ends a game the previous boot left running the way a player leaving it for the main menu does (the game then
        // clears what it keeps across games, such as PLServer.GetCurrentSector's cached sector), clears the engine and
        // the network state of a previous boot (its pending network events, a paused message queue, the offline room),
        // writes the files prepare puts in the new data folder, boots to the main menu and returns the folder. With no
        // files prepared this is a first launch.
        public static string Boot(Action<string> prepare = null)
        {
            clock = null;
            if (PLServer.Instance != null) PLNetworkManager.Instance.GameOver(true);
            PlayerLoop.Reset();
            PhotonNetwork.isMessageQueueRunning = true;
            while (PhotonNetwork.networkingPeer.DispatchIncomingCommands()) { }
            if (PhotonNetwork.offlineMode) PhotonNetwork.Disconnect();
            var data = Path.Combine(Path.GetTempPath(), "pulsar-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            prepare?.Invoke(data);
            Assert.True(Player.Program.Boot(data), "the main menu did not open");
            Assert.Equal(0, PlayerLoop.ExceptionCount);
            return data;
        }

        // Runs n frames; no game code may throw.
        public static void Frames(int n)
        {
            PlayerLoop.RunFrames(n);
            Assert.Equal(0, PlayerLoop.ExceptionCount);
            if (clock != null) WaitForTheClock(clock, clockStart);
        }

        // Sleeps while the game's time since the given moment runs ahead of the machine's on the watch.
        internal static void WaitForTheClock(System.Diagnostics.Stopwatch watch, float since)
        {
            var ahead = TimeSpan.FromSeconds(Time.time - since) - watch.Elapsed;
            if (ahead > TimeSpan.Zero) System.Threading.Thread.Sleep(ahead);
        }

        // From now on till the next boot each frame takes its time on the machine's clock, as an engine's frames do: for a
        // run that rests on the server clock, which in an offline game is the machine's (PLServer.GetEstimatedServerMs).
        public static void KeepToTheClock()
        {
            clock = System.Diagnostics.Stopwatch.StartNew();
            clockStart = Time.time;
        }
        static System.Diagnostics.Stopwatch clock;
        static float clockStart;

        // Runs frames until done holds (at most 30 s of game time); fails naming what it waited for.
        public static void Until(Func<bool> done, string what = "the condition")
        {
            for (int i = 0; i < 1500 && !done(); i++) Frames(1);
            Assert.True(done(), "waited in vain for " + what);
        }

        // A key pressed for a frame and released (a legacy key code or a control of an input device).
        public static void Press(KeyCode key)
        {
            InputState.Press(key);
            Frames(1);
            InputState.Release(key);
            Frames(2);
        }
        public static void Press(ButtonControl key)
        {
            InputState.Press(key);
            Frames(1);
            InputState.Release(key);
            Frames(2);
        }

        // Copies files of one data folder into another (replacing what is there).
        public static void Copy(string from, string to, params string[] files)
        {
            foreach (var f in files) File.Copy(Path.Combine(from, f), Path.Combine(to, f), true);
        }
    }
}
