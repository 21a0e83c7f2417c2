// Stand-in control surface (not Unity API): settings of the stand-in engine (paths, random seed).
using System.IO;

namespace UnityEngine.StandIn
{
    public static class Settings
    {
        // Application.dataPath (default: <system temp>/UnityStandIn/Data; the Player points it at the game's data folder).
        public static string DataPath { get; set; } = Path.Combine(Path.GetTempPath(), "UnityStandIn", "Data");
        // Seed Random is reset to by PlayerLoop.Reset and SeedRandom (default 0).
        public static int RandomSeed { get; set; }
        // Re-seeds UnityEngine.Random now.
        public static void SeedRandom(int seed) { RandomSeed = seed; Random.s_Rng = new System.Random(seed); }
    }
}
