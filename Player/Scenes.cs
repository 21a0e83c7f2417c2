// The scenes the game loads, as the objects each holds: the real game classes with placeholders in their
// inspector fields. Scene 0 boots the managers and plays the intro; scene 1 (PLGlobal.MainMenuLevelID) is the main menu.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace Player
{
    public static class Scenes
    {
        public static void Register()
        {
            SceneRegistry.Register(0, "Intro", BuildIntro);
            SceneRegistry.Register(PLGlobal.MainMenuLevelID, "MainMenu", BuildMainMenu);
        }

        // An inactive object carrying the components, filled; activated (Awake, OnEnable) once the scene is built.
        static readonly List<GameObject> s_Built = new List<GameObject>();
        static GameObject Obj(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var t in components) Placeholders.Fill(go.AddComponent(t));
            s_Built.Add(go);
            return go;
        }
        static void ActivateBuilt()
        {
            foreach (var go in s_Built) go.SetActive(true);
            s_Built.Clear();
        }

        static void BuildIntro()
        {
            Obj("PLXMLOptionsIO", typeof(PLXMLOptionsIO));
            Obj("PLInput", typeof(PLInput));
            Obj("PLLocalize", typeof(PLLocalize));
            Obj("PLGlobal", typeof(PLGlobal), typeof(PLGameStatic));
            Obj("PLNetworkManager", typeof(PLNetworkManager), typeof(PLMainMenu));
            Obj("PLLoader", typeof(PLLoader));
            Obj("PLEncounterManager", typeof(PLEncounterManager));
            Obj("PLCameraSystem", typeof(PLCameraSystem));
            Obj("PLMusic", typeof(PLMusic));
            Obj("EventSystem", typeof(EventSystem), typeof(PLStandaloneInputModule));
            Obj("TopLevelUI", typeof(TopLevelUI));
            Obj("PLIntro", typeof(PLIntro));
            ActivateBuilt();
        }

        static void BuildMainMenu()
        {
            Obj("PLPreGame", typeof(PLPreGame));
            Obj("PLUIMainMenu", typeof(PLUIMainMenu));
            ActivateBuilt();
        }
    }
}
