// The start: does Unity's part — fills the engine stand-in's scene registry with the objects each scene holds,
// loads the first scene and runs the engine's frames — and no more.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = 0;
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pulsar-player");
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
                if (args[i] == "--data") data = args[i + 1];
            }
            Directory.CreateDirectory(data);
            Settings.DataPath = data;
            PlayerLoop.RunFrames(frames);
            return PlayerLoop.ExceptionCount == 0 ? 0 : 1;
        }
    }
}
