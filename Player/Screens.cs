// The screens of a crew's ship as its bridge holds them, in the ship's interior (which the ship moves to a place of its
// own, where its crew spawns): a ring of drawn screens around the crew's spawn, each a square panel facing the spawn that
// a crewman's look hits (its mesh collider), on the ship's screen hub; under the startup screen the startup switchboard's
// three levers, the reactor safety lever and the warp fuel boost lever, each with the box collider a look hits; on the
// deck fore of the bridge the nuke's arming station with its two switches; on the ships whose class carries a cloaking
// system, its panel of two switches on the deck fore of the systems' terminals.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        // The screens around the spawn, ScreenRange metres away at eye height, each ScreenSize metres square: the startup
        // screen ahead (the bow, the way a crewman faces on his spawn), then one every ScreenBearing degrees, in turn to
        // the right and to the left of it. A screen sparks as the hull takes a heavy hit and burns whoever stands within 2 m
        // of the spot 1.2 m before it (PLUIScreen.Spark): the ring leaves the spawn clear of those spots.
        static readonly Type[] ScreenRing =
        {
            typeof(PLStartupScreen), typeof(PLWarpDriveScreen), typeof(PLCommsScreen), typeof(PLEngineerReactorScreen), typeof(PLCaptainScreen),
            typeof(PLEngineerCoolantScreen), typeof(PLScientistComputerScreen), typeof(PLUIPilotingScreen), typeof(PLScientistVirusScreen),
            typeof(PLScientistSensorScreen), typeof(PLLogScreen), typeof(PLEngineerAuxReactorScreen), typeof(PLSmallStarMapScreen),
            typeof(PLMissileLauncherScreen), typeof(PLWeaponsNukeScreen), typeof(PLTeleportationScreen),
        };
        /// <summary>
        /// Sixteen screens 20° apart span −140° to 160° (place 14 at −140°, place 15 at 160°), so
        /// the ring never reaches 180° behind the spawn and no two bearings coincide.
        /// </summary>
        const float ScreenBearing = 20f, ScreenRange = 3.5f, ScreenSize = 1f;
        // The levers stand below the startup screen, LeverDrop metres under eye height, LeverBearing degrees apart.
        const float LeverDrop = 0.6f, LeverBearing = 6f;

        // A screen's panel: a unit square around its pivot, its front (+z) towards the crew.
        static Mesh s_ScreenMesh;
        /// <summary>
        /// The mesh is built once and shared by every screen and its collider. The triangles wind
        /// clockwise as seen from +z, so Unity draws the front towards the crew. Seen from +z, −x
        /// is the viewer's right, so u runs from 1 at x −0.5 to 0 at x 0.5 to keep a texture the
        /// right way round.
        /// </summary>
        static Mesh ScreenMesh => s_ScreenMesh ?? (s_ScreenMesh = new Mesh
        {
            name = "ScreenMesh",
            vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) },
            uv = new[] { new Vector2(1f, 0f), new Vector2(0f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) },
            triangles = new[] { 0, 1, 3, 0, 3, 2 },
        });

        // The screen of type on the ship's screen hub, at its place in the ring.
        static PLUIScreen Screen(PLShipInfo ship, Type type)
        {
            var go = Child(ship.InteriorStatic, type.Name, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), type);
            go.GetComponent<MeshFilter>().sharedMesh = go.GetComponent<MeshCollider>().sharedMesh = ScreenMesh;
            Drawn(go);
            // A type not in ScreenRing gives −1, which lands at bearing 0, on the startup screen's
            // spot.
            int place = Array.IndexOf(ScreenRing, type);
            // Odd places go right and even places go left, each pair one ScreenBearing wider:
            // place 0 at 0°, 1 at 20°, 2 at −20°, 3 at 40°.
            Place(go.transform, (place + 1) / 2 * (place % 2 == 1 ? ScreenBearing : -ScreenBearing), 0f);
            go.transform.localScale = Vector3.one * ScreenSize;
            var screen = (PLUIScreen)go.GetComponent(type);
            screen.MyScreenHubBase = ship.MyScreenBase;
            return screen;
        }
        static T Screen<T>(PLShipInfo ship) where T : PLUIScreen => (T)Screen(ship, typeof(T));

        // A part of the bridge at the bearing, height metres above eye height, facing the spawn.
        static void Place(Transform part, float bearing, float height)
        {
            var towards = Quaternion.Euler(0f, bearing, 0f) * Vector3.forward;
            part.localPosition = towards * ScreenRange + Vector3.up * height;
            // LookRotation(-towards) turns the part's +z front back to the spawn.
            part.localRotation = Quaternion.LookRotation(-towards);
        }

        // The ships whose classes give them no nuclear device slot (PLShipInfo's SetupShipStats overrides).
        static readonly Type[] NoNuclearDevice =
        {
            typeof(PLStarGazerInfo), typeof(PLPolytechShipInfo), typeof(PLFluffyShipInfo2), typeof(PLCivilianStartingShipInfo), typeof(PLFluffyShipInfo),
            typeof(PLWDAnnihilatorInfo), typeof(PLOldWarsShip_Sylvassi), typeof(PLAbyssShipInfo),
        };

        // The icons and names the screens show: the ship systems' icons (sensor and torpedo screens), the classes' icons
        // (nuke and teleporter screens), the auxiliary reactor's systems, each named after what its power does (PLAtrium,
        // PLLifeSupportSystem, PLShipInfoBase, PLShipInfo, PLTurret, PLShipStats, PLUIOutsideWorldUI), a geothermal
        // planet screen's circles; the open starmap's distress signal marker.
        static void BuildScreens(PLGlobal global)
        {
            global.SystemIcon = Placeholders.Many<Texture2D>(4, "SystemIcon");
            global.ClassIcons = Placeholders.Many<Texture2D>(Classes, "ClassIcon");
            global.AuxSystemNames = new[] { "Atrium Healing", "Oxygen Generation", "Hull Acid Cleaning", "Interior Lights", "Turret Aim Assist", "Cyber Defense", "Intruder Alarm", "Missile Lock-On" };
            global.GeothermalImages = Placeholders.Many<Texture2D>(3, "GeothermalImage");
            Add(Built<PLTabMenu>().Starmap.StarmapDistressPrefab, typeof(RectTransform), typeof(Image));
        }

        // A crew's ship's screens beside the pilot's warp drive screen and the engineer's reactor and coolant screens: the
        // bridge, the captain's, comms, log and small starmap screens, the pilot's, the auxiliary reactor, the scientist's
        // computer, virus and sensor screens, the torpedo launcher, the teleporter screen and, on ships that carry nuclear
        // devices, the nuke screen.
        static void CrewScreens(PLShipInfo ship)
        {
            Bridge(ship);
            foreach (var type in new[] { typeof(PLCaptainScreen), typeof(PLCommsScreen), typeof(PLLogScreen), typeof(PLSmallStarMapScreen), typeof(PLUIPilotingScreen),
                typeof(PLEngineerAuxReactorScreen), typeof(PLScientistComputerScreen), typeof(PLScientistVirusScreen), typeof(PLScientistSensorScreen), typeof(PLMissileLauncherScreen),
                typeof(PLTeleportationScreen) })
                Screen(ship, type);
            // This is the log screen the loop above just added.
            ship.GetComponentInChildren<PLLogScreen>().ScreenTitle = "Ship Log";
            // The match is on the exact class, so a subclass of a listed class still gets the nuke
            // screen.
            if (Array.IndexOf(NoNuclearDevice, ship.GetType()) < 0)
            {
                Screen<PLWeaponsNukeScreen>(ship);
                NukeArmingStation(ship);
            }
        }

        // The nuke's arming station (the ship's NukeActivator) on the deck fore of the bridge, starboard of the systems'
        // terminals: its drawn body (the light that flashes while a device is armed is its fourth material) and its two
        // switches, each with the box collider a look hits and its pull animation.
        static void NukeArmingStation(PLShipInfo ship)
        {
            var station = At(Child(ship.InteriorStatic, "NukeActivator", typeof(MeshRenderer), typeof(PLNukeActivator)), 6f, 12f).GetComponent<PLNukeActivator>();
            station.MainMesh = Drawn(station.gameObject).GetComponent<MeshRenderer>();
            station.MainMesh.sharedMaterials = Placeholders.Many<Material>(4, "NukeActivatorMaterial");
            station.AnimationName = "NukeSwitchPull";
            var switches = Enumerable.Range(0, 2).Select(i =>
            {
                var handle = Child(station.gameObject, "NukeSwitch" + i, typeof(BoxCollider), typeof(Animation));
                // The switches sit at x −0.3 and 0.3, 0.6 m apart.
                handle.transform.localPosition = new Vector3(i * 0.6f - 0.3f, 0f, 0f);
                handle.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.3f, 0.1f);
                // The clip is added under the station's AnimationName, the name the station plays
                // it by.
                handle.GetComponent<Animation>().AddClip(new AnimationClip { name = station.AnimationName }, station.AnimationName);
                return handle;
            }).ToArray();
            station.SwitchColliders = switches.Select(s => (Collider)s.GetComponent<BoxCollider>()).ToArray();
            station.SwitchAnimations = switches.Select(s => s.GetComponent<Animation>()).ToArray();
            station.MyShipInfo = ship;
            ship.NukeActivator = station;
        }

        // A crew's ship's bridge: the startup screen and, below it, the switchboard's three levers (ship power, warp core,
        // shields), the reactor safety lever and the warp fuel boost lever.
        static void Bridge(PLShipInfo ship)
        {
            Screen<PLStartupScreen>(ship);
            var board = ship.StartupSwitchBoard;
            var levers = new PLStartupSwitch[3];
            for (int i = 0; i < levers.Length; i++)
            {
                // Bearings are (i − 1.5) × 6: −9°, −3° and 3°. The safety lever at 9° and the fuel
                // lever at −15° keep the same 6° spacing, five levers in all.
                var lever = levers[i] = Lever(ship, "StartupSwitch" + i, (i - 1.5f) * LeverBearing, typeof(PLStartupSwitch)).GetComponent<PLStartupSwitch>();
                lever.SwitchID = i;
                lever.MyBoard = board;
                lever.OptionalShipInfo = ship;
                lever.BoxCollider = lever.GetComponent<BoxCollider>();
                // This is the clip Lever made, e.g. StartupSwitch0Pull.
                lever.AnimationName = lever.GetComponent<Animation>().clip.name;
            }
            board.SwitchOne = levers[0];
            board.SwitchTwo = levers[1];
            board.SwitchThree = levers[2];
            var safety = Lever(ship, "ReactorSafetyPanel", 1.5f * LeverBearing, typeof(PLReactorSafetyPanel)).GetComponent<PLReactorSafetyPanel>();
            safety.MyShipInfo = ship;
            safety.BoxCollider = safety.GetComponent<BoxCollider>();
            safety.AnimationName = safety.GetComponent<Animation>().clip.name;
            // Left of them the warp fuel boost lever, which recharges the programs with the fuel capsule the coolant screen
            // loads; its light model's second material glows while one is loaded.
            var fuel = Lever(ship, "WarpFuelBoostLever", -2.5f * LeverBearing, typeof(PLWarpFuelBoostLever)).GetComponent<PLWarpFuelBoostLever>();
            fuel.MyShipInfo = ship;
            fuel.BoxCollider = fuel.GetComponent<BoxCollider>();
            fuel.MyAnimation = fuel.GetComponent<Animation>();
            fuel.AnimationName = fuel.MyAnimation.clip.name;
            // The renderer's existing material stays first and the glow becomes the second.
            fuel.LightModelRenderer.sharedMaterials = new[] { fuel.LightModelRenderer.sharedMaterial, (Material)Placeholders.Make(typeof(Material), "FuelLoadedGlow") };
        }

        // A lever: its handle's box collider and its pull animation.
        static GameObject Lever(PLShipInfo ship, string name, float bearing, Type type)
        {
            var go = Child(ship.InteriorStatic, name, typeof(BoxCollider), typeof(Animation), type);
            go.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.3f, 0.1f);
            Place(go.transform, bearing, -LeverDrop);
            var animation = go.GetComponent<Animation>();
            animation.clip = new AnimationClip { name = name + "Pull" };
            // The clip is both the default and playable by its own name.
            animation.AddClip(animation.clip, animation.clip.name);
            return go;
        }

        // The classes whose ships carry a cloaking system (their SetupShipStats add one).
        static readonly Type[] CloakingShips = { typeof(PLStarGazerInfo), typeof(PLCarrierInfo), typeof(PLOldWarsShip_Sylvassi), typeof(PLAlchemistShipInfo) };

        // The crews' ships of those classes each have the cloaking system's panel on the deck fore of the middle terminal, its
        // two switches (each pulled by its look and the use input: its handle's box collider, drawn, and its pull animation)
        // side by side, its lights, gate and particles blank; the interior leaves the ship (PLShipInfo.SetupInteriorPosition),
        // so the panel finds its ship by the ship connection on it.
        static void CloakingPanels()
        {
            // This covers both starting ships and met ships; a prefab without a PLShipInfo is
            // skipped, and the class match is exact.
            foreach (var type in StartingShipClasses.Keys.Concat(MetShipClasses.Keys))
                if (ShipPrefab(type).GetComponent<PLShipInfo>() is PLShipInfo ship && Array.IndexOf(CloakingShips, ship.GetType()) >= 0)
                {
                    var panel = Child(ship.InteriorStatic, "CloakingSystemPanel", typeof(PLShipConnection)).transform;
                    panel.GetComponent<PLShipConnection>().MyShip = ship;
                    panel.localPosition = new Vector3(0f, 0f, 12f);
                    var switches = new Animation[2];
                    for (int i = 0; i < 2; i++)
                    {
                        var handle = Drawn(Child(panel.gameObject, "CloakingSwitch" + (i + 1), typeof(BoxCollider), typeof(Animation)));
                        // The switches sit at x −0.4 and 0.4.
                        handle.transform.localPosition = new Vector3(i == 0 ? -0.4f : 0.4f, 0f, 0f);
                        handle.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.3f, 0.1f);
                        switches[i] = handle.GetComponent<Animation>();
                        switches[i].clip = new AnimationClip { name = handle.name + "Pull" };
                        switches[i].AddClip(switches[i].clip, switches[i].clip.name);
                    }
                    // The component is added after the switches exist, so their animations can be
                    // handed to it.
                    var cloaking = panel.gameObject.AddComponent<PLCloakingSystemPanel>();
                    cloaking.Switch1Animation = switches[0];
                    cloaking.Switch2Animation = switches[1];
                    cloaking.CloakingLights = (Renderer)Placeholders.Make(typeof(MeshRenderer), "CloakingLights", panel);
                    cloaking.CoralRenderer = (Renderer)Placeholders.Make(typeof(MeshRenderer), "CoralRenderer", panel);
                    Placeholders.Fill(cloaking);
                }
        }
    }
}
