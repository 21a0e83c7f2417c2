// The pawn appearance menu's parts (Customize): its tabs, the thumbnail button it copies per cosmetic, the thumbnail
// renderer, and the pawn prefabs it previews (the custom pawn parts a pawn wears).
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Scenes
    {
        // Tabs: general, face, hair, facial hair, accessories, uniform; races: human, sylvassi, android.
        const int AppearanceTabs = 6, Races = 3;

        static void BuildCustomize(PLUIPawnAppearanceMenu menu)
        {
            menu.Tabs = Placeholders.Many<GameObject>(AppearanceTabs, "Tab", menu);
            menu.TabButtons = Placeholders.Many<Button>(AppearanceTabs, "TabButton", menu);
            menu.RaceDescriptions = Placeholders.Many<GameObject>(Races, "RaceDescription", menu);
            menu.SkinColorButtons = Placeholders.Many<Button>(8, "SkinColorButton", menu);
            menu.ThumbnailRenderer = Child(menu.gameObject, "ThumbnailRenderer", typeof(PLCustomPawn_ThumbnailRenderer)).GetComponent<PLCustomPawn_ThumbnailRenderer>();
            // The cosmetic button: a highlight image, and under its mask the thumbnail and the locked icon.
            var mask = Child(menu.FaceButton.gameObject, "Mask", typeof(Image), typeof(Mask));
            Child(mask, "RawImage", typeof(RawImage));
            Child(mask, "LockedIcon", typeof(RawImage));
            Add(menu.FaceButton.gameObject, new[] { typeof(Image) });
            menu.FaceButton.gameObject.SetActive(false);
            // The cosmetics' unlock table (the manager's serialized list): a human man's second hair style comes with
            // ten completed jumps; every cosmetic it doesn't name is available.
            menu.UnlockCosmeticManager.UnlockInfo.Add(new UnlockInfo_Internal
            {
                PawnType = 0, CosmeticType = (int)PLUIPawnAppearanceMenu.UnlockCosmeticType.E_HAIR, CosmeticID = 1,
                UnlockMethod = UnlockMethod.JUMPS_COMPLETED, UnlockMethodAmtRequired = 10, Description = "Complete 10 jumps",
                Data = new UnlockDataForCosmetic { CosmeticName = "Spiky Hair" },
            });

            foreach (var race in new[] { "PLPawnHuman", "PLPawnSylvassi", "PLPawnAndroid" }) PawnPrefab(race);
        }

        // The parts the appearance menu previews, on the pawn prefab of a race (NetworkPrefabs/<race>, see RegisterGame).
        static PLPawn PawnPrefab(string race)
        {
            var go = Resources.Load<GameObject>("NetworkPrefabs/" + race);
            var pawn = go.GetComponent<PLPawn>();
            if (pawn.HorizontalMouseLook == null) pawn.HorizontalMouseLook = go.GetComponent<PLMouseLook>();
            if (pawn.VerticalMouseLook == null) pawn.VerticalMouseLook = Child(pawn.CameraRotationPoint.gameObject, "VerticalMouseLook", typeof(PLMouseLook)).GetComponent<PLMouseLook>();
            if (pawn.CustomPawnMale == null) pawn.CustomPawnMale = CustomPawn<PLCustomPawn_Male>(pawn);
            if (pawn.CustomPawnFemale == null) pawn.CustomPawnFemale = CustomPawn<PLCustomPawn_Female>(pawn);
            // Its renderers draw with a material, a mesh renderer the mesh of the filter beside it.
            foreach (var r in go.GetComponentsInChildren<Renderer>(true))
            {
                if (r.sharedMaterial == null) r.sharedMaterial = new Material((Shader)null) { name = r.name };
                if (r is MeshRenderer && r.GetComponent<MeshFilter>() == null) r.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = r.name };
            }
            return pawn;
        }

        static GameObject HairPrefab(string name)
        {
            var go = Prefab(name, typeof(MeshFilter), typeof(MeshRenderer));
            go.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
            go.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = name };
            return go;
        }

        // A custom pawn part of the pawn: its head mesh sits in a head object that the part moves to the head bone.
        static T CustomPawn<T>(PLPawn pawn) where T : PLCustomPawn
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(pawn.transform, false);
            var head = Placeholders.Part("Head", go.transform);
            var custom = go.AddComponent<T>();
            custom.MyPawn = pawn;
            custom.HeadRenderer = Placeholders.Part("HeadRenderer", head.transform).AddComponent<SkinnedMeshRenderer>();
            Placeholders.Fill(custom);
            // The faces (head meshes, each with its eyebrows) and hair styles (hair prefabs) to choose from.
            custom.FaceMeshes = new[] { new Mesh { name = "Face0" }, new Mesh { name = "Face1" }, new Mesh { name = "Face2" } };
            custom.FaceEyebrowMeshes = new[] { new Mesh { name = "Eyebrows0" }, new Mesh { name = "Eyebrows1" }, new Mesh { name = "Eyebrows2" } };
            custom.HairPrefabs = new[] { HairPrefab("Hair0"), HairPrefab("Hair1"), HairPrefab("Hair2") };
            return custom;
        }
    }
}
