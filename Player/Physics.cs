// Ships as bodies in space and what their turrets shoot at: a ship's exterior is a rigidbody that gravity doesn't pull
// (space has none to fall by), with its hull's collider and the shield bubble around it, both on the exterior layer, which
// the turrets' shots test besides the default layer (PLMegaTurret and PLTurret cast on 524289: layers 0 and 19); its
// turrets stand on its hull and fire from their barrels, their shots flying bodies; the grenades the crewmen's launchers fire;
// the training ship's drones come out ahead of it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
    public static partial class Scenes
    {
        // The layer of the ships' exteriors' colliders, hull and shield bubble (PLShipInfo.UpdateWarpMode takes a ship in warp
        // off it; the default layer, 0, is the level's: PLTurret, PLShipSpawner, PLMatrixDroneInfo take a line on it from
        // one ship to another as clear unless something of the level stands between); the layer of the ships' interiors (PLShipInfo.SetupInteriorPosition puts
        // them on it), where the crew's pawns walk and the pawns' weapons aim (PLPawn.GetCurrentRaycastCollisionMask, 2050).
        const int ExteriorLayer = 19, InteriorLayer = 11;

        // The exterior's hull (a mesh collider, taken by its mesh's bounds) and the shield bubble around it, moving with it,
        // both solid (ships strike one another on the bubble: PLShipControl.OnCollisionEnter lights the shield where they
        // meet; PLShipControl.NetworkedShipMovement sets every exterior collider back to solid), so both weigh in the body's
        // inertia. At the exterior's scale a crew's ship is some 20 m long, its nose 10 m out from its centre: its flight looks
        // that far out for what it would strike (PLShipControl.UpdateCollisionAvoidanceSphere), the sensor dish's mark stands
        // 0.16 of its nearest camera distance, 60 m, out (PLShipInfo.UpdateSensorDish), its ways are swept with a sphere of
        // 5 to 6 m, its breadth (PLShipControl, PLFlightAI); a drone's bubble is some 10 m round (the same mark's distance).
        static void Body(PLShipInfoBase ship)
        {
            ship.Exterior.GetComponent<Rigidbody>().useGravity = false;
            Vector3 size = ship is PLShipInfo ? new Vector3(8f, 5f, 20f) : new Vector3(10f, 5f, 12f);
            var hull = (Mesh)Placeholders.Make(typeof(Mesh), ship.Exterior.name);
            hull.bounds = new Bounds(Vector3.zero, size);
            // The exterior is drawn with the hull's mesh, from which the ship builds its virtual hull (PLShipInfoBase.Start):
            // the prefab holds none of its own.
            Drawn(ship.Exterior).GetComponent<MeshFilter>().sharedMesh = hull;
            Object.Destroy(ship.Hull_Virtual_MeshCollider.gameObject);
            ship.Hull_Virtual_MeshCollider = null;
            Add(ship.Exterior, typeof(MeshCollider));
            ship.Exterior.GetComponent<MeshCollider>().sharedMesh = hull;
            ship.Exterior.layer = ExteriorLayer;
            ship.Shield.transform.SetParent(ship.Exterior.transform, false);
            ship.Shield.layer = ExteriorLayer;
            Add(ship.Shield, typeof(SphereCollider));
            ship.Shield.GetComponent<SphereCollider>().radius = size.magnitude * 0.5f + 2f;
            TurretMounts(ship, size);
            // A crew's research locker stands in its interior, on the deck of the systems' room, left of their terminals.
            if (ship is PLShipInfo crewShip)
            {
                crewShip.ResearchLockerCollider.transform.SetParent(crewShip.InteriorStatic.transform, false);
                crewShip.ResearchLockerCollider.transform.localPosition = new Vector3(-6f, 0f, 12f);
            }
        }

        // The hulls that carry more turrets than the two most carry besides the main one (what their classes add).
        static readonly Dictionary<Type, int> TurretHulls = new Dictionary<Type, int>
        {
            { typeof(PLCorruptedDroneShipInfo), 17 }, { typeof(PLAbyssArmoredWarden), 4 }, { typeof(PLSwarmKeeperShipInfo), 3 },
            { typeof(PLRacingLevelShipInfo), 3 },
        };

        // Where a ship's turrets sit (PLTurret.Tick puts each turret's instance on its point): on its hull's back, facing up
        // (a turret turns and fires over the side it stands on; a flight AI attacking rolls its ship's back to the target),
        // the main turret at the fore, the others in pairs left and right behind it; all move with the hull.
        static void TurretMounts(PLShipInfoBase ship, Vector3 hull)
        {
            ship.MainTurretPoint.SetParent(ship.Exterior.transform, false);
            ship.MainTurretPoint.localPosition = new Vector3(0f, hull.y / 2f, hull.z / 4f);
            TurretHulls.TryGetValue(ship.GetType(), out int turrets);
            ship.RegularTurretPoints = Enumerable.Range(0, Math.Max(turrets, 2)).Select(i =>
            {
                var point = Child(ship.Exterior, "TurretPoint" + (i + 1)).transform;
                point.localPosition = new Vector3((i % 2 == 0 ? -1f : 1f) * hull.x / 4f, hull.y / 2f, -(i / 2) * 2f);
                return point;
            }).ToArray();
        }

        // Where a shot strikes: a main turret's blast, by the turret's kind (PLMegaTurret 0, the Colonial Union's 1), and the
        // light a hit flashes on a ship's shield.
        static void ShotEffects(PLGlobal global)
        {
            global.MegaTurretExplosionPrefabs = new[] { Prefab("MegaTurretExplosion0"), Prefab("MegaTurretExplosion1") };
            global.ShieldEffectLightPrefab = Prefab("ShieldEffectLight", typeof(Light), typeof(PLShieldEffectLight));
        }

        // A turret's barrel: its firing point sits on the joint the gunner turns, so a shot leaves where the turret points;
        // its animation plays on it, its firing among its clips (PLTurret.Fire plays it, PLBasicTurret.Fire speeds it up);
        // the shot a turret firing projectiles fires (PLTurret.Fire sets its rigidbody's velocity, its projectile's damage
        // and ignores its collider for the firing ship's hull) is a prefab of its own, a body flying untouched by gravity, tagged
        // as a projectile (what it strikes tells it from a ship: PLProjectile and PLShipControl.OnCollisionEnter).
        static void Barrel(PLTurretInstance turret)
        {
            turret.FiringLoc.SetParent(turret.RefJoint, false);
            Object.Destroy(turret.TurretAnimation.gameObject);
            Add(turret.gameObject, typeof(Animation));
            turret.TurretAnimation = turret.GetComponent<Animation>();
            turret.FireAnimationName = "Fire";
            turret.TurretAnimation.AddClip(new AnimationClip { name = "Fire" }, "Fire");
            Object.Destroy(turret.Proj);
            turret.Proj = Prefab(turret.name + "Proj", typeof(Rigidbody), typeof(SphereCollider), typeof(PLProjectile));
            turret.Proj.GetComponent<Rigidbody>().useGravity = false;
            turret.Proj.tag = "Projectile";
        }

        // The grenade a heal grenade launcher fires (PLPawnItem_LauncherBase.OnActive instantiates it over the network and throws
        // it by its rigidbody): a small ball with its rigidbody and collider, which sticks where it lands, and the burst it
        // leaves where it bursts.
        static void Grenades()
        {
            var grenade = NetworkPrefab("NetworkPrefabs/SpecialObjects/HealGrenade", typeof(Rigidbody), typeof(SphereCollider), typeof(PLHealGrenadeInstance));
            grenade.GetComponent<SphereCollider>().radius = 0.1f;
            grenade.GetComponent<PLHealGrenadeInstance>().ExplosionPrefab = Prefab("HealGrenadeBurst");
        }

        // The training ship in flight: its exterior flies clear of the academy's halls, where its crew walks (the academy's
        // ship keeps its interior where the scene puts it, PLShipInfo.SetupInteriorPosition), so its hull and bubble never
        // sweep through a crewman; the academy's drones come out ahead of it and above, a few hundred metres off, within its
        // main turret's reach and arc (it stands on the hull's back and looks no more than 10 degrees below the hull's plane;
        // a drone in the academy wanders about where it came out, PLFlightAI_Patrol); its pilot sees the piloting HUD (off
        // until someone flies).
        static void TrainingShipInFlight(PLAcademy academy)
        {
            var exterior = academy.Ship.Exterior.transform;
            exterior.position = new Vector3(0f, 200f, 0f);
            for (int i = 0; i < academy.DroneSpawnTransforms.Length; i++)
                academy.DroneSpawnTransforms[i].position = exterior.position + new Vector3(80f * (i - 1), 120f - 20f * i, 300f + 40f * i);
            var ship = academy.Ship;
            ship.PilotingHUD = Child(ship.gameObject, "PilotingHUD", typeof(PLPilotingHUD)).GetComponent<PLPilotingHUD>();
            ship.PilotingHUD.MyShipInfo = ship;
            ship.PilotingHUD.enabled = false;
        }
    }
}
