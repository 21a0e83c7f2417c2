// The black hole sector's level (33, PLBlackHoleEncounter): the black hole at its centre, which the AI pilots steer clear
// of (PLFlightAI finds it by its type), throws the asteroids of PLGlobal.AsteroidPrefabs into itself and pulls the ships
// in, wearing them down the nearer they come.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void BlackHole() => Obj("BlackHole", typeof(PLBlackHole)).transform.position = Vector3.zero;
    }
}
