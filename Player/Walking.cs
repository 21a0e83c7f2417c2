// Where pawns walk: the floor under a ship's deck, under the colonial hub's station, the Lost Colony's lab, a planet's
// teleporter target and a race's garage, a solid slab whose top is the ground the pawns' character controllers stand on;
// and how a pawn not steered by its user walks: by its animator's root motion, which its locomotion controller gives.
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

        // A pawn's animator stands beside its character controller (root motion moves the object the animator is on), with
        // the locomotion controller the prefab and either gender's body hold (PLPawn.DefaultAnimatorController).
        static void Walker(PLPawn pawn)
        {
            Object.Destroy(pawn.MyAnim.gameObject);
            Add(pawn.gameObject, typeof(Animator));
            pawn.MyAnim = pawn.GetComponent<Animator>();
            pawn.MyAnim.runtimeAnimatorController = pawn.HumanMale_Anims = pawn.HumanFemale_Anims = new Locomotion { name = "PawnLocomotion" };
        }

        // The pawns' locomotion clips, which move the root forward at "Speed" and sideways at "Direction" (PLPawn feeds them
        // its controller's root motion target), in metres a second in the body's frame: the scale PLController.WalkToTargetPos
        // moves a pawn off the ground by for the same two values.
        class Locomotion : RuntimeAnimatorController
        {
            protected override Vector3 RootVelocity(Animator animator) => new Vector3(animator.GetFloat("Direction"), 0f, animator.GetFloat("Speed"));
        }
    }
}
