// The black hole sector's level (33, PLBlackHoleEncounter): the black hole some way off where the ships come out of warp,
// which the AI pilots steer clear of (PLFlightAI finds it by its type), throws the asteroids of PLGlobal.AsteroidPrefabs
// into itself and pulls the ships in, wearing them down the nearer they come.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        // 6 km off the origin, where a ship arrives (PLPersistantEncounterInstance.GetPlayerStartLoc): within the 9 km its
        // damage reaches and the 7.1 km inside which a second's damage passes the 20 it leaves out, far from its 350 m core
        // (PLBlackHole.FixedUpdate), and inside the 8.6 km around the origin its asteroids come from (PLBlackHole.Update).
        // Its pull, growing with the time since the warp, brings an arriving ship in and wears it down over a minute or so.
        static void BlackHole() => Obj("BlackHole", typeof(PLBlackHole)).transform.position = new Vector3(0f, 0f, 6000f);
    }
}
