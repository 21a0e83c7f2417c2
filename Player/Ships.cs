// Ships: every ship type the game spawns besides the starting ships and W.D. drone 1 (PLPersistantEncounterInstance
// .SpawnEnemyShip instantiates them by their prefab names), and the parts of the ships' prefabs that their classes' code
// reads beyond what every ship has: the barrels and flames of the turrets, the auto-turret points of the hulls that
// carry auto turrets, the biscuit bomb a Fluffy ship carries, the research pickups of an Outrider, the flood, map and
// missile bay of the abyss submersible, the drones' repair lasers, blades and matrix points, the bosses' parts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Scenes
    {
        // The research material pickups the Outrider's lab holds (PLOutriderInfo.PickupResearchItems).
        const int ResearchPickups = 3;
        // The auto turrets a hull carries (its E_COMP_AUTO_TURRET slots: the Destroyer's two, the Roland's four).
        static readonly (EShipType type, int points)[] AutoTurretHulls = { (EShipType.E_DESTROYER, 2), (EShipType.E_ROLAND, 4),
            (EShipType.E_ABANDONED_SHIP_DESTROYER, 2) };

        // The ships met in space beyond the starting ships and W.D. drone 1 (each type a sector's, a mission's or a level's
        // encounter spawns, PLPersistantEncounterInstance.SpawnEnemyShip by its prefab name), by their classes: crews'
        // ships (a PLShipInfo, with an interior and a crew of bots) and ships without crew.
        static readonly Dictionary<EShipType, Type> MetShipClasses = new Dictionary<EShipType, Type>
        {
            { EShipType.E_INTREPID_SC, typeof(PLIntrepidCommanderInfo) }, { EShipType.E_ALCHEMIST, typeof(PLAlchemistShipInfo) },
            { EShipType.E_BOARDING_DRONE, typeof(PLBoardingDroneInfo) }, { EShipType.E_BEACON, typeof(PLBeaconInfo) },
            { EShipType.E_WDDRONE2, typeof(PLWDDroneInfo02) }, { EShipType.E_WDDRONE3, typeof(PLWDDroneInfo03) },
            { EShipType.E_REPAIR_DRONE, typeof(PLRepairDroneInfo) }, { EShipType.E_SELF_DESTRUCT_DRONE, typeof(PLSelfDestructDrone) },
            { EShipType.E_PHASE_DRONE, typeof(PLPhaseDroneInfo) }, { EShipType.E_SHOCK_DRONE, typeof(PLTriCorpShockDrone) },
            { EShipType.E_DEATHSEEKER_DRONE, typeof(PLDeathseekerDrone) }, { EShipType.E_DEATHSEEKER_DRONE_SC, typeof(PLDeathseekerCommanderDrone) },
            { EShipType.E_CORRUPTED_DRONE, typeof(PLCorruptedDroneShipInfo) }, { EShipType.E_MATRIX_DRONE, typeof(PLMatrixDroneInfo) },
            { EShipType.E_PTDRONE, typeof(PLPTDrone) }, { EShipType.E_SWARM_KEEPER, typeof(PLSwarmKeeperShipInfo) },
            { EShipType.E_SWARM_CMDR, typeof(PLSwarmCommanderInfo) }, { EShipType.E_INFECTED_FIGHTER, typeof(PLInfectedFighterInfo) },
            { EShipType.E_INFECTED_FIGHTER_HEAVY, typeof(PLInfectedHeavyFighterInfo) }, { EShipType.E_INFECTED_CARRIER, typeof(PLInfectedCarrier) },
            { EShipType.E_ALIEN_TENTACLE_EYE, typeof(PLAlienTentacleCreatureInfo) }, { EShipType.E_UNSEEN_FIGHTER, typeof(PLUnseenFighterShipInfo) },
            { EShipType.E_CIVILIAN_FUEL, typeof(PLCivilianFuelShipInfo) }, { EShipType.E_BOUNTY_HUNTER_01, typeof(PLBountyHunterShipInfo) },
            { EShipType.E_RACER_01, typeof(PLRacingLevelShipInfo) }, { EShipType.E_RACER_02, typeof(PLRacingLevelShipInfo) },
            { EShipType.E_RACER_03, typeof(PLRacingLevelShipInfo) }, { EShipType.E_RACER_04, typeof(PLRacingLevelShipInfo) },
            { EShipType.E_RACER_05, typeof(PLRacingLevelShipInfo) }, { EShipType.E_RACER_06, typeof(PLRacingLevelShipInfo) },
            { EShipType.E_ABANDONED_SHIP_DESTROYER, typeof(PLWDDestroyerInfo) }, { EShipType.E_ABANDONED_SHIP_CARRIER, typeof(PLCarrierInfo) },
            { EShipType.E_ABANDONED_SHIP_INTREPID, typeof(PLIntrepidInfo) }, { EShipType.E_ABYSS_FIGHTER, typeof(PLAbyssFighterInfo) },
            { EShipType.E_ABYSS_HEAVY_FIGHTER, typeof(PLAbyssHeavyFighterInfo) }, { EShipType.E_ABYSS_BOSS, typeof(PLAbyssBoss) },
            { EShipType.E_ABYSS_WARDEN_BOSS, typeof(PLAbyssArmoredWarden) }, { EShipType.E_ABYSS_LAVA_BOSS, typeof(PLAbyssLavaBoss) },
            { EShipType.E_ABYSS_SPHERE_BOSS, typeof(PLMatrixDroneCommanderInfo) },
        };

        static void RegisterShips()
        {
            foreach (var met in MetShipClasses)
            {
                var go = NetworkPrefab("NetworkPrefabs/" + PLPersistantEncounterInstance.GetPrefabNameForShipType(met.Key), met.Value);
                if (go.GetComponent<PLShipInfo>() != null) CrewShip(go);
                else Drone(go);
            }
            // An abandoned ship drifts with nobody aboard, for a crew to board; a beacon keeps its place.
            foreach (var type in new[] { EShipType.E_ABANDONED_SHIP_DESTROYER, EShipType.E_ABANDONED_SHIP_CARRIER, EShipType.E_ABANDONED_SHIP_INTREPID })
                ShipPrefab(type).GetComponent<PLShipInfo>().Abandoned = true;
            ShipPrefab(EShipType.E_BEACON).GetComponent<PLShipInfoBase>().AIControlled = false;
            MetShipParts();
            TurretParts();
            foreach (var (type, points) in AutoTurretHulls)
            {
                var ship = ShipPrefab(type).GetComponent<PLShipInfoBase>();
                ship.AutoTurretPoints = Enumerable.Range(1, points).Select(i => Child(ship.Exterior, "AutoTurretPoint" + i).transform).ToArray();
            }
            // The biscuit bomb a Fluffy ship shows at its attach point while it carries one (PLFluffyShipInfo.Update): a
            // missile.
            Missile("NetworkPrefabs/BiscuitBomb_01", typeof(PLBiscuitBomb));
            // The Outrider's lab: the research material pickups, in a row on the deck of its interior beside the research
            // locker, and the racks that rise as materials are collected.
            var outrider = ShipPrefab(EShipType.E_OUTRIDER).GetComponent<PLOutriderInfo>();
            outrider.ResearchItemPickups = Enumerable.Range(0, ResearchPickups).Select(i => At(Child(outrider.InteriorStatic, "ResearchItemPickup" + i, typeof(PLPickupObject)), -9f, 11f + 1.5f * i).GetComponent<PLPickupObject>()).ToArray();
            outrider.ResearchMaterialTransforms = Placeholders.Many<Transform>(ResearchMaterials, "ResearchMaterialRack", outrider);
            AbyssSubmersible(ShipPrefab(EShipType.E_ABYSS_PLAYERSHIP).GetComponent<PLAbyssShipInfo>());
        }

        // The parts of the ships met in space that their classes' code works through.
        static void MetShipParts()
        {
            // The overseer and engineer drones repair their side's ships with the lasers of a repair depot they carry.
            foreach (var type in new[] { EShipType.E_REPAIR_DRONE, EShipType.E_SELF_DESTRUCT_DRONE })
            {
                var ship = ShipPrefab(type).GetComponent<PLShipInfoBase>();
                Parts(ship, "MyDepot");
                var depot = (PLRepairDepot)ship.GetType().GetField("MyDepot").GetValue(ship);
                depot.AllRepairLasersTransforms = Placeholders.Many<Transform>(2, "RepairLaserMount", depot);
                depot.RepairLaserPrefab = Prefab("RepairLaserPrefab", typeof(PLRepairLaser));
                depot.RepairLaserPrefab.GetComponent<PLRepairLaser>().LaserRenderer = Drawn(Child(depot.RepairLaserPrefab, "Laser")).GetComponent<MeshRenderer>();
            }
            // The ancient sentry (the corrupted drone): its hull drawn (green when it wakes) with its collider, its green
            // lights, the two parts that can be shot off it (the regenerator and the missile bay) and the bay's launchers
            // with the missiles they fire.
            var corrupted = ShipPrefab(EShipType.E_CORRUPTED_DRONE).GetComponent<PLCorruptedDroneShipInfo>();
            Add(Drawn(corrupted.Exterior), typeof(MeshCollider));
            corrupted.GreenLights = Placeholders.Many<Light>(2, "GreenLight", corrupted);
            corrupted.MissleFireLocs = Placeholders.Many<Transform>(2, "MissleFireLoc", corrupted);
            Parts(corrupted, "Regen_DSO", "Missiles_DSO");
            foreach (var dso in new[] { corrupted.Regen_DSO, corrupted.Missiles_DSO })
            {
                dso.Ship = corrupted;
                dso.Visuals = new[] { Drawn(Child(dso.gameObject, "Visual")) };
            }
            Missile("NetworkPrefabs/AncientMissle", typeof(PLMissle));
            // The matrix drones: a sphere of matrix points (each a drawn ball that flies off at its target), the matrix
            // boss a second, outer one.
            var matrix = ShipPrefab(EShipType.E_MATRIX_DRONE).GetComponent<PLMatrixDroneInfo>();
            MatrixPoint(matrix.MatrixPointPrefab);
            var matrixBoss = ShipPrefab(EShipType.E_ABYSS_SPHERE_BOSS).GetComponent<PLMatrixDroneCommanderInfo>();
            MatrixPoint(matrixBoss.MatrixPointPrefab);
            MatrixPoint(matrixBoss.MatrixPointPrefabOuter);
            // The deathseeker drones' spinning blades.
            foreach (var type in new[] { EShipType.E_DEATHSEEKER_DRONE, EShipType.E_DEATHSEEKER_DRONE_SC })
            {
                var deathseeker = ShipPrefab(type).GetComponent<PLDeathseekerDroneBase>();
                deathseeker.MyBlades = Enumerable.Range(0, 2).Select(i => Child(deathseeker.Exterior, "Blade" + i, typeof(BoxCollider), typeof(PLDeathseekerBlade)).GetComponent<PLDeathseekerBlade>()).ToArray();
            }
            // The swarm keeper's thrusters, the beacon's antennas.
            var keeper = ShipPrefab(EShipType.E_SWARM_KEEPER).GetComponent<PLSwarmKeeperShipInfo>();
            keeper.KeeperThrusters = Placeholders.Many<GameObject>(4, "KeeperThruster", keeper);
            var beacon = ShipPrefab(EShipType.E_BEACON).GetComponent<PLBeaconInfo>();
            beacon.Antennas = Placeholders.Many<GameObject>(4, "Antenna", beacon);
            SwarmCommander(ShipPrefab(EShipType.E_SWARM_CMDR).GetComponent<PLSwarmCommanderInfo>());
            // The abyss's heavy fighter and its boss sound their beams; the boss is an eel of parts, each drawn with its
            // skin, glow and fire, jointed to the one before; the armored warden has a weak point.
            Parts(ShipPrefab(EShipType.E_ABYSS_HEAVY_FIGHTER).GetComponent<PLAbyssHeavyFighterInfo>(), "BeamSFX", "BeamSFXAlt", "BeamSFX3");
            AbyssBoss(ShipPrefab(EShipType.E_ABYSS_BOSS).GetComponent<PLAbyssBoss>());
            var warden = ShipPrefab(EShipType.E_ABYSS_WARDEN_BOSS).GetComponent<PLAbyssArmoredWarden>();
            Parts(warden, "WeakPoint");
            warden.WeakPoint.Ship = warden;
            warden.WeakPoint.Visuals = new[] { Drawn(Child(warden.WeakPoint.gameObject, "Visual")) };
        }

        // A matrix point: a drawn ball with its collider and rigidbody (in space, without gravity).
        static void MatrixPoint(GameObject point)
        {
            Add(Drawn(point), typeof(SphereCollider), typeof(Rigidbody), typeof(PLMatrixPoint));
            point.GetComponent<Rigidbody>().useGravity = false;
        }

        // A missile a ship launches over the network: a drawn body with its rigidbody (in space, without gravity) and collider.
        static void Missile(string path, Type missile) =>
            Drawn(NetworkPrefab(path, typeof(Rigidbody), typeof(BoxCollider), missile)).GetComponent<Rigidbody>().useGravity = false;

        // The swarm commander: its two beams (each with its sound and the hit effect at its end), the clouds of its inner
        // and outer swarm (drawn, each a swarm collider) and its prison.
        static void SwarmCommander(PLSwarmCommanderInfo swarm)
        {
            swarm.Beams = Enumerable.Range(0, 2).Select(i =>
            {
                var beam = Child(swarm.gameObject, "Beam" + i);
                Child(beam, "BeamSFX", typeof(PLBeamSFX));
                Child(Child(beam, "HitPS", typeof(ParticleSystem), typeof(Light)), "Flare", typeof(ProFlare));
                return beam.transform;
            }).ToArray();
            foreach (var cloud in new[] { swarm.CloudTemplateMain, swarm.CloudTemplateOuter })
            {
                Add(cloud, typeof(PLSwarmCollider));
                Drawn(Child(cloud, "Cloud"));
            }
            swarm.PrisonRenderers = Placeholders.Many<MeshRenderer>(2, "PrisonRenderer", swarm);
        }

        // The abyss's boss, an eel of fifteen parts: the head, then parts each jointed to the one before and drawn with
        // three materials (skin, glow, fire); its beams' sounds and its fire visuals.
        const int EelParts = 15;
        static void AbyssBoss(PLAbyssBoss boss)
        {
            boss.EelParts = Enumerable.Range(0, EelParts).Select(i =>
            {
                var part = Drawn(Child(boss.gameObject, "EelPart" + i, typeof(BoxCollider), typeof(Rigidbody)));
                part.GetComponent<Rigidbody>().useGravity = false;
                part.GetComponent<MeshRenderer>().sharedMaterials = Placeholders.Many<Material>(3, "EelPartMaterial");
                if (i > 0) Add(part, typeof(HingeJoint), typeof(PLAbyssBossPart));
                return part.transform;
            }).ToArray();
            Parts(boss, "BeamSFX", "BeamSFXAlt", "BeamSFX3");
            boss.FireModeVisuals = Enumerable.Range(0, 3).Select(i => Drawn(Child(boss.gameObject, "FireModeVisual" + i, typeof(ParticleSystem))).GetComponent<ParticleSystem>()).ToArray();
        }

        // Fills the named fields of owner that hold components of the game's own classes, each with a part of owner's
        // prefab carrying one.
        static void Parts(Component owner, params string[] fields)
        {
            foreach (var name in fields)
            {
                var field = owner.GetType().GetField(name);
                field.SetValue(owner, Child(owner.gameObject, name, field.FieldType).GetComponent(field.FieldType));
            }
        }

        // A crew's ship met in space, with the parts of a crew's ship: its bridge's startup switchboard, main turret station,
        // atrium, system terminals and engineer's screens (as the starting ships have them, Combat and Ship).
        static void CrewShip(GameObject go)
        {
            var ship = Ship(go);
            Switchboard(go);
            MainTurretStation(ship);
            var atrium = Child(go, "Atrium", typeof(PLAtrium));
            atrium.transform.localPosition = new Vector3(0f, 0f, -10f);
            atrium.GetComponent<PLAtrium>().MyShipInfo = ship;
            SystemTerminals(ship);
            EngineerScreens(ship);
        }

        // Scene 0's ship parts: the research materials as they show lying about (an Outrider's pickups), one a type, the
        // sparks and glow a deathseeker's blade throws.
        static void BuildShips(PLGlobal global)
        {
            global.ResearchMaterialsVisualPrefabs = Enumerable.Range(0, (int)EResearchMaterialType.MAX).Select(i => Drawn(Prefab("ResearchMaterialVisual" + i, typeof(BoxCollider)))).ToArray();
            Add(global.BladeSparks, typeof(ParticleSystem), typeof(Light));
        }

        // The registered prefab of a ship type.
        static GameObject ShipPrefab(EShipType type) => (GameObject)Resources.Load("NetworkPrefabs/" + PLPersistantEncounterInstance.GetPrefabNameForShipType(type));

        // The turrets' optional parts their code works through: the spreadshot's three glowing barrels, the lightning
        // turret's spark and drawn bolt, the phase turret's flares and beams; the flames of a flamelance (and of the
        // biohazard turret, a flamelance of spores), the scorch it leaves on a ship and its light.
        static void TurretParts()
        {
            Optional("SpreadshotTurret", (t, i) => Drawn(Child(t, "Barrel" + i)), 3);
            Optional("LightningTurret", (t, i) => i == 0 ? Child(t, "Spark", typeof(ParticleSystem)) : Drawn(Child(t, "Bolt")), 2);
            Optional("PhaseTurret", (t, i) => Child(t, "PhaseEffect" + i, typeof(ParticleSystem)), 5);
            foreach (var flamelance in new[] { "FlamelanceTurret", "BioHazardTurret" })
                Optional(flamelance, (t, i) => i < 5 ? Child(t, "Flame" + i, typeof(ParticleSystem)) : i == 5 ? Prefab("Scorch") : Child(t, "FlameLight", typeof(Light)), 7);
        }
        // The optional parts of a turret's prefab, each made by part from the turret and its index.
        static void Optional(string turret, Func<GameObject, int, GameObject> part, int n)
        {
            var instance = ((GameObject)Resources.Load("NetworkPrefabs/Component_Prefabs/" + turret)).GetComponent<PLTurretInstance>();
            instance.OptionalGameObjects = Enumerable.Range(0, n).Select(i => part(instance.gameObject, i)).ToArray();
        }

        // The abyss submersible: the flood water inside (a drawn plane under a holder, rising as the ship floods), the map
        // of the abyss on its bridge, its missile bay and its exterior drawn with its hull and its thrusters' glow.
        static void AbyssSubmersible(PLAbyssShipInfo ship)
        {
            Drawn(Child(ship.FloodObject, "FloodPlane"));
            Parts(ship, "Map", "MissileRefillModule");
            var mapPoints = ship.Map.MainPS.gameObject.AddComponent<ParticleSystemRenderer>();   // the mapped points, drawn
            mapPoints.sharedMaterial = (Material)Placeholders.Make(typeof(Material), "MapPoints");
            ship.ExteriorMeshRenderer.sharedMaterials = new[] { (Material)Placeholders.Make(typeof(Material), "Hull"), (Material)Placeholders.Make(typeof(Material), "ThrusterGlow") };
        }
    }
}
