// Where pawns walk: the floor under a ship's deck, under the colonial hub's station and under the Lost Colony's lab, a
// solid slab whose top is the ground the pawns' character controllers stand on.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        // A floor under parent, its top at the level of min and max (the ground's height) and reaching across from one to
        // the other.
        static void Floor(GameObject parent, Vector3 min, Vector3 max)
        {
            var floor = Child(parent, "Floor", typeof(BoxCollider));
            floor.layer = InteriorLayer;
            floor.transform.position = new Vector3((min.x + max.x) / 2f, min.y - 0.25f, (min.z + max.z) / 2f);
            floor.GetComponent<BoxCollider>().size = new Vector3(max.x - min.x, 0.5f, max.z - min.z);
        }
    }
}
