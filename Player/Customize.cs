// The pawn appearance menu's parts (Customize): its tabs, the thumbnail button it copies per cosmetic, the thumbnail
// renderer, and the pawn prefabs it previews (the custom pawn parts a pawn wears).
using UnityEngine;
using UnityEngine.UI;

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
            Add(menu.FaceButton.gameObject, typeof(Image));
            menu.FaceButton.gameObject.SetActive(false);
            // The cosmetics' unlock table (the manager's serialized list): a human man's second hair style comes with
            // ten completed jumps; every cosmetic it doesn't name is available.
            menu.UnlockCosmeticManager.UnlockInfo.Add(new UnlockInfo_Internal
            {
                PawnType = 0, CosmeticType = (int)PLUIPawnAppearanceMenu.UnlockCosmeticType.E_HAIR, CosmeticID = 1,
                UnlockMethod = UnlockMethod.JUMPS_COMPLETED, UnlockMethodAmtRequired = 10, Description = "Complete 10 jumps",
                Data = new UnlockDataForCosmetic { CosmeticName = "Spiky Hair" },
            });
        }

        // The parts of a pawn the appearance menu previews (on the pawn prefabs of the races, see RegisterGame): the
        // custom pawn parts it wears; its mesh renderers draw their filter's mesh.
        static PLPawn Customizable(PLPawn pawn)
        {
            pawn.CustomPawnMale = CustomPawn<PLCustomPawn_Male>(pawn);
            pawn.CustomPawnFemale = CustomPawn<PLCustomPawn_Female>(pawn);
            foreach (var r in pawn.GetComponentsInChildren<MeshRenderer>(true)) Drawn(r.gameObject);
            return pawn;
        }

        // A custom pawn part of the pawn: its head mesh sits in a head object that the part moves to the head bone.
        static T CustomPawn<T>(PLPawn pawn) where T : PLCustomPawn
        {
            var go = Placeholders.Part(typeof(T).Name, pawn.transform);
            var head = Placeholders.Part("Head", go.transform);
            var custom = go.AddComponent<T>();
            custom.MyPawn = pawn;
            custom.HeadRenderer = (SkinnedMeshRenderer)Placeholders.Make(typeof(SkinnedMeshRenderer), "HeadRenderer", head.transform);
            Placeholders.Fill(custom);
            // The faces (head meshes, each with its eyebrows) and hair styles (hair prefabs) to choose from.
            custom.FaceMeshes = Placeholders.Many<Mesh>(3, "Face");
            custom.FaceEyebrowMeshes = Placeholders.Many<Mesh>(3, "Eyebrows");
            custom.HairPrefabs = new[] { Drawn(Prefab("Hair0")), Drawn(Prefab("Hair1")), Drawn(Prefab("Hair2")) };
            return custom;
        }
    }
}
