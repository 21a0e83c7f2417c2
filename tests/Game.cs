// Test helper: boots the Player's game the way `build/play.sh` does, each time into a new data folder.
using System;
using System.IO;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Game
    {
        // Clears the engine and the offline room of a previous boot, writes the files prepare puts in the new data
        // folder, boots to the main menu and returns the folder.
        public static string Boot(Action<string> prepare = null)
        {
            PlayerLoop.Reset();
            if (PhotonNetwork.offlineMode) PhotonNetwork.Disconnect();
            PhotonNetwork.isMessageQueueRunning = true;   // a level load pauses it until the game resumes it a second later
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
        }
    }
}
