// The scenes the game loads, as the objects each holds: the real game classes with placeholders in their
// inspector fields. Scene 0 boots the managers and the UI and plays the intro; scene 1 (PLGlobal.MainMenuLevelID) is
// the main menu. Scene 0's objects outlive it: they keep themselves (DontDestroyOnLoad in their own code), are kept by
// PLGlobal, or carry the game's PLDontDestroyOnLoad.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.StandIn;
using Valve.VR;

namespace Player
{
    public static partial class Scenes
    {
        // Player classes (captain, pilot, scientist, weapons, engineer): the length of the per-class inspector arrays.
        const int Classes = 5;

        public static void Register()
        {
            SceneRegistry.Register(0, "Intro", BuildIntro);
            SceneRegistry.Register(PLGlobal.MainMenuLevelID, "MainMenu", BuildMainMenu);
            RegisterGame();
        }

        static void BuildIntro()
        {
            Obj("PLXMLOptionsIO", typeof(PLXMLOptionsIO), typeof(PLDontDestroyOnLoad));
            Obj("PLInput", typeof(PLInput), typeof(PLDontDestroyOnLoad));
            Obj("PLLocalize", typeof(PLLocalize), typeof(PLDontDestroyOnLoad));
            Obj("PLGameProgressManager", typeof(PLGameProgressManager), typeof(PLDontDestroyOnLoad));

            // PLGlobal keeps its root objects itself (they are roots), the galaxy is the galaxy root's component,
            // and the per-class colours are indexed by class (src reads them as 0..4): plain colours, each its own and none black.
            var global = Obj("PLGlobal", typeof(PLGlobal)).GetComponent<PLGlobal>();
            global.ClassColors = new[] { Color.cyan, Color.yellow, Color.green, Color.red, Color.magenta };
            global.StarmapRootObject = Obj("StarmapRoot");
            global.ScannerRootObject = Obj("ScannerRoot");
            global.GalaxyRootObject = Obj("GalaxyRoot", typeof(PLGalaxy));
            global.Galaxy = global.GalaxyRootObject.GetComponent<PLGalaxy>();
            BuildMainMenuExtras(global);

            // The network manager's main menu is the PLMainMenu beside it (a serialized reference nothing assigns).
            var network = Obj("PLNetworkManager", typeof(PLNetworkManager), typeof(PLMainMenu)).GetComponent<PLNetworkManager>();
            network.MainMenu = network.GetComponent<PLMainMenu>();
            network.CursorsByClass = Placeholders.Many<Texture2D>(Classes, "Cursor");

            Obj("PLLoader", typeof(PLLoader));
            Obj("PLEncounterManager", typeof(PLEncounterManager));
            Obj("PLMusic", typeof(PLMusic));

            // The camera system works through its current sub-system's cameras (the local pawn's camera under the offset the
            // system moves to the viewed pawn's eyes); Start looks up the VR hands' render
            // models under the hand transforms; the video player shows on a renderer.
            var cameras = Obj("PLCameraSystem", typeof(PLCameraSystem)).GetComponent<PLCameraSystem>();
            var sub = Child(cameras.gameObject, "DefaultSubSystem", typeof(PLCameraSubSystem)).GetComponent<PLCameraSubSystem>();
            sub.LocalPawnCameras = Placeholders.Many<Camera>(1, "LocalPawnCamera", sub.LocalPawnCameraOffset);
            sub.MainCameras = Placeholders.Many<Camera>(1, "MainCamera", sub);
            cameras.CurrentSubSystem = cameras.DefaultSubSystem = sub;
            Child(cameras.LeftHandBaseTransform.gameObject, "Controller", typeof(SteamVR_RenderModel));
            Child(cameras.RightHandBaseTransform.gameObject, "Controller", typeof(SteamVR_RenderModel));
            cameras.VideoPlayer.targetMaterialRenderer = Child(cameras.VideoPlayer.gameObject, "Screen", typeof(MeshRenderer)).GetComponent<MeshRenderer>();

            // EventSystem.current, with the game's input module (the menu choices read the pointer through it) and
            // the VR gaze pointer the camera system aims every frame.
            var events = Obj("EventSystem", typeof(EventSystem), typeof(PLStandaloneInputModule), typeof(PLDontDestroyOnLoad));
            Child(events, "OVRGazePointer", typeof(OVRGazePointer));

            // The UI canvases (PLLocalize.SetupAllAutoComponents walks them in the first frames).
            var tab = Obj("PLTabMenu", typeof(Canvas), typeof(CanvasScaler), typeof(PLTabMenu)).GetComponent<PLTabMenu>();
            tab.Starmap = Child(tab.gameObject, "Starmap", typeof(PLStarmap)).GetComponent<PLStarmap>();
            tab.ComponentCategoryButtons = Placeholders.Many<Button>(5, "ComponentCategoryButton", tab);
            tab.ComponentCategoryLabels = Placeholders.Many<Text>(5, "ComponentCategoryLabel", tab);
            tab.FragmentCircleBGPrefab = Prefab("FragmentCircleBGPrefab", typeof(RectTransform), typeof(Image));
            Child(tab.FragmentCircleBGPrefab, "Inner", typeof(RectTransform), typeof(Image));

            // The HUD shows the scanner's image with its group, a part of the HUD of its own (PLInGameUI.Update).
            var hud = Menu<PLInGameUI>();
            hud.SystemIconSprites = Placeholders.Many<Sprite>(4, "SystemIconSprite");   // the missile lock's icons of the systems it targets
            hud.ScannerImage.transform.SetParent(Child(hud.gameObject, "Scanner").transform, false);
            BuildScanner(global);
            BuildHud(hud);
            Menu<PLUIMainMenu>();
            Menu<PLUIInsideWorldUI>();
            Menu<PLUIOutsideWorldUI>();

            var pawnMenu = Obj("PLUIPawnAppearanceMenu", typeof(Canvas), typeof(CanvasScaler), typeof(PLUIPawnAppearanceMenu)).GetComponent<PLUIPawnAppearanceMenu>();
            pawnMenu.NewItemVisuals = Placeholders.Many<GameObject>(5, "NewItemVisual", pawnMenu);
            pawnMenu.UnlockCosmeticManager = Child(pawnMenu.gameObject, "UnlockCosmeticManager", typeof(PLUnlockCosmeticManager)).GetComponent<PLUnlockCosmeticManager>();

            // The ship's properties the new-crew menu's Ship Info opens (its texts and component grids are placeholders).
            Menu<PLUIViewShipPropertiesMenu>();
            var classMenu = Menu<PLUIClassSelectionMenu>();
            classMenu.ClassButtons = Placeholders.Many<Button>(Classes, "ClassButton", classMenu);
            BuildCustomize(pawnMenu);

            // The dialogs of the main menu build their buttons and fields from these prefabs.
            var ui = Obj("UI", typeof(Canvas), typeof(CanvasScaler), typeof(PLDontDestroyOnLoad));
            var dbm = Child(ui, "PLUIDynamicBasicMenu", typeof(PLUIDynamicBasicMenu)).GetComponent<PLUIDynamicBasicMenu>();
            dbm.DBM_Button_Prefab = Prefab("DBM_Button_Prefab", typeof(RectTransform), typeof(Button));
            Child(dbm.DBM_Button_Prefab, "Text", typeof(RectTransform), typeof(Text));
            dbm.DBM_InputField_Prefab = Prefab("DBM_InputField_Prefab", typeof(RectTransform), typeof(InputField));
            Child(ui, "PLVirtualCursor", typeof(PLVirtualCursor));
            Child(ui, "PLVirtualKeyboard", typeof(PLVirtualKeyboard));

            BuildSettingsMenus();

            Obj("PLIntro", typeof(PLIntro));
            BuildIntroForGame();
            BuildButtons();
            ActivateBuilt();
        }

        // The handheld scanner's radar (PLScanner) under the root whose camera draws the HUD's scanner image: a blip from its
        // target prefab (a texture over a faint one) for each thing it finds.
        static void BuildScanner(PLGlobal global)
        {
            var scanner = Child(global.ScannerRootObject, "PLScanner", typeof(PLScanner)).GetComponent<PLScanner>();
            Add(scanner.Target_Scanner_Prefab, typeof(UITexture));
            Child(scanner.Target_Scanner_Prefab, "TargetBG", typeof(UITexture));
        }

        static void BuildMainMenu()
        {
            Obj("PLPreGame", typeof(PLPreGame));
            ActivateBuilt();
        }

        // An inactive root carrying the components, filled; activated (Awake, OnEnable) once the scene is built.
        static readonly List<GameObject> s_Built = new List<GameObject>();
        static GameObject Obj(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            Add(go, components);
            s_Built.Add(go);
            return go;
        }
        // A child of parent carrying the components, filled (activated with its root).
        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = Placeholders.Part(name, parent.transform);
            Add(go, components);
            return go;
        }
        // A UI canvas carrying T (a menu, a HUD), kept across scenes by the game's PLDontDestroyOnLoad.
        static T Menu<T>() where T : MonoBehaviour =>
            Obj(typeof(T).Name, typeof(Canvas), typeof(CanvasScaler), typeof(T), typeof(PLDontDestroyOnLoad)).GetComponent<T>();
        // A prefab asset (outside the scenes) carrying the components, as a prefab field of a scene object holds.
        static GameObject Prefab(string name, params Type[] components)
        {
            var go = ResourceRegistry.NewPrefab(name);
            Add(go, components);
            return go;
        }
        // A part that is drawn: a mesh renderer with its material, the mesh filter beside it with its mesh.
        static GameObject Drawn(GameObject go)
        {
            Add(go, typeof(MeshRenderer), typeof(MeshFilter));
            var renderer = go.GetComponent<MeshRenderer>();
            if (renderer.sharedMaterial == null) renderer.sharedMaterial = (Material)Placeholders.Make(typeof(Material), go.name);
            var filter = go.GetComponent<MeshFilter>();
            if (filter.sharedMesh == null) filter.sharedMesh = (Mesh)Placeholders.Make(typeof(Mesh), go.name);
            return go;
        }
        // Adds the components go lacks and fills them.
        static void Add(GameObject go, params Type[] components)
        {
            foreach (var t in components) Placeholders.Fill(go.GetComponent(t) ?? go.AddComponent(t));
        }
        static void ActivateBuilt()
        {
            foreach (var go in s_Built) go.SetActive(true);
            s_Built.Clear();
        }
    }
}
