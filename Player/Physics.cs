// Ships as bodies in space and what their turrets shoot at: a ship's exterior is a rigidbody that gravity doesn't pull
// (space has none to fall by), with its hull's collider, and the shield bubble around it is a collider of its own on the
// shield layer, which the turrets' shots test besides the default layer (PLMegaTurret and PLTurret cast on 524289:
// layers 0 and 19); a turret fires from its barrel; the training ship's drones come out ahead of it.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        // The layer of the ships' shield bubbles; the layer of the ships' interiors (PLShipInfo.SetupInteriorPosition puts
        // them on it), where the crew's pawns walk and the pawns' weapons aim (PLPawn.GetCurrentRaycastCollisionMask, 2050).
        const int ShieldLayer = 19, InteriorLayer = 11;

        // The exterior's hull (a mesh collider, taken by its mesh's bounds) and the shield bubble around it, moving with it:
        // a crew's ship is some 80 m long, a drone a tenth of that.
        static void Body(PLShipInfoBase ship)
        {
            ship.Exterior.GetComponent<Rigidbody>().useGravity = false;
            Vector3 size = ship is PLShipInfo ? new Vector3(30f, 14f, 80f) : new Vector3(8f, 4f, 8f);
            var hull = (Mesh)Placeholders.Make(typeof(Mesh), ship.Exterior.name);
            hull.bounds = new Bounds(Vector3.zero, size);
            Add(ship.Exterior, typeof(MeshCollider));
            ship.Exterior.GetComponent<MeshCollider>().sharedMesh = hull;
            ship.Shield.transform.SetParent(ship.Exterior.transform, false);
            ship.Shield.layer = ShieldLayer;
            Add(ship.Shield, typeof(SphereCollider));
            ship.Shield.GetComponent<SphereCollider>().radius = size.magnitude * 0.5f + 2f;
        }

        // Where a shot strikes: a main turret's blast, by the turret's kind (PLMegaTurret 0, the Colonial Union's 1), and the
        // light a hit flashes on a ship's shield.
        static void ShotEffects(PLGlobal global)
        {
            global.MegaTurretExplosionPrefabs = new[] { Prefab("MegaTurretExplosion0"), Prefab("MegaTurretExplosion1") };
            global.ShieldEffectLightPrefab = Prefab("ShieldEffectLight", typeof(Light), typeof(PLShieldEffectLight));
        }

        // A turret's barrel: its firing point sits on the joint the gunner turns, so a shot leaves where the turret points.
        static void Barrel(PLTurretInstance turret) => turret.FiringLoc.SetParent(turret.RefJoint, false);

        // The training ship in flight: the academy's drones come out ahead of it, a few hundred metres off, within its main
        // turret's reach; its pilot sees the piloting HUD (off until someone flies).
        static void TrainingShipInFlight(PLAcademy academy)
        {
            for (int i = 0; i < academy.DroneSpawnTransforms.Length; i++)
                academy.DroneSpawnTransforms[i].position = academy.Ship.transform.position + new Vector3(80f * (i - 1), 20f * (1 - i), 300f + 40f * i);
            var ship = academy.Ship;
            ship.PilotingHUD = Child(ship.gameObject, "PilotingHUD", typeof(PLPilotingHUD)).GetComponent<PLPilotingHUD>();
            ship.PilotingHUD.MyShipInfo = ship;
            ship.PilotingHUD.enabled = false;
        }
    }
}
