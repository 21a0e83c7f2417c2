// The start: does Unity's part — fills the engine stand-in's scene registry with the objects each scene holds,
// loads the first scene and runs the engine's frames until the main menu is open — and no more.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace Player
{
    public static class Program
    {
        // Frames the boot may take to reach the main menu (the intro plays 10 s of game time).
        public const int BootFrameLimit = 3000;

        public static int Main(string[] args)
        {
            int frames = 0;
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pulsar-player");
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
                if (args[i] == "--data") data = args[i + 1];
            }
            if (!Boot(data))
            {
                Console.Error.WriteLine("Player: the main menu did not open");
                return 1;
            }
            Console.WriteLine("Player: main menu open after " + Time.frameCount + " frames");
            for (int i = 0; i < frames && !PlayerLoop.QuitRequested; i++) PlayerLoop.RunFrame();
            Console.WriteLine("Player: stopped after " + Time.frameCount + " frames");
            if (PlayerLoop.ExceptionCount == 0) return 0;
            Console.Error.WriteLine("Player: " + PlayerLoop.ExceptionCount + " exception(s) from game code");
            return 1;
        }

        // Points the game at its files — Application.dataPath is src/ (StreamingAssets, Resources), the options file
        // and saves go to the working folder, data — connects the machine's mouse and keyboard, loads the first scene and runs frames
        // until the main menu is open; false if it isn't within the limit.
        public static bool Boot(string data)
        {
            Directory.CreateDirectory(data);
            Directory.SetCurrentDirectory(data);
            Settings.DataPath = SourceFolder();
            InputState.AddDevice(new UnityEngine.InputSystem.Mouse());
            InputState.AddDevice(new UnityEngine.InputSystem.Keyboard());
            foreach (var file in Directory.GetFiles(Path.Combine(Settings.DataPath, "Resources")))
                ResourceRegistry.Register(Path.GetFileNameWithoutExtension(file), new TextAsset(File.ReadAllText(file)));
            Scenes.Register();
            SceneManager.LoadScene(0);
            for (int i = 0; i < BootFrameLimit && !MainMenuOpen(); i++) PlayerLoop.RunFrame();
            return MainMenuOpen();
        }

        // The game's src/ folder, found upwards from the Player's own folder.
        static string SourceFolder()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "src", "StreamingAssets"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "src");
        }

        // The main menu scene is loaded, the menu controller is enabled and the main menu UI shows (PLUIMainMenu shows
        // its visuals once the menu is enabled, the game is in pre-game and no video plays).
        public static bool MainMenuOpen() =>
            SceneManager.GetActiveScene().buildIndex == PLGlobal.MainMenuLevelID && PLNetworkManager.Instance != null
            && PLNetworkManager.Instance.MainMenu.MainMenuEnabled && PLUIMainMenu.Instance != null && PLUIMainMenu.Instance.MainMenuVisuals.activeSelf;
    }
}
