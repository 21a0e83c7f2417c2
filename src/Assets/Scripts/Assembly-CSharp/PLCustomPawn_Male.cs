/*
 * Each frame, reads the facial hair choice from the pawn's custom data and clears it when the
 * cosmetic's unlock info disables it in an exosuit. It rebuilds the facial hair object when that
 * choice changes, when the baked face changes, or before first setup. A rebuilt object is parented
 * to the head accessory transform, given a custom-lighting material that keeps its texture, and
 * registered with the pawn. After that, the hair object and the robot neck copy the head's layer
 * and the chosen shadow mode each frame. The hair is tinted with HairColor, and the neck gets a
 * skin ID from the data.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class PLCustomPawn_Male : PLCustomPawn
{
	/// <summary>
	/// One prefab list per baked face, indexed first by BakedFaceID and then by FacialHairID; both
	/// indices are range-checked before anything is instantiated.
	/// </summary>
	public GameObjectArray[] FacialHairPrefabsPerFace;

	private GameObject CurrentFacialHairObj;

	[HideInInspector]
	public Renderer CurrentFacialHairObjRenderer;

	/// <summary>
	/// The hair ID and face ID the current object was built for; comparing them with the live
	/// values makes the rebuild happen only on a change.
	/// </summary>
	private int CurrentFacialHairID;

	private int CurrentFacialHairID_FaceID;

	public int FacialHairID;

	public GameObject RobotNeck;

	private MeshRenderer RobotNeckRenderer;

	protected override void Start()
	{
		base.Start();
		// -1 means no facial hair; any ID outside a face's prefab list also ends up showing none.
		CurrentFacialHairID = -1;
		FacialHairID = -1;
		if (RobotNeck != null)
		{
			RobotNeckRenderer = RobotNeck.GetComponent<MeshRenderer>();
			MyPawn.AddCustomLightingMaterial(RobotNeckRenderer);
		}
	}

	public override MeshRenderer GetNeckRenderer()
	{
		return RobotNeckRenderer;
	}

	protected override void BeforeUpdate()
	{
		base.BeforeUpdate();
		// The locally viewed pawn in first person keeps only its shadow, so its own beard does not
		// block the view; every other pawn, or any pawn in exterior view, renders normally.
		ShadowCastingMode shadowCastingMode = ((MyPawn != PLNetworkManager.Instance.ViewedPawn || MyPawn.ExteriorViewActive()) ? ShadowCastingMode.On : ShadowCastingMode.ShadowsOnly);
		if (MyCustomPawnData != null)
		{
			// Data slot 15 is read as the facial hair ID on every frame, so changes to the custom
			// data show up without any extra call.
			FacialHairID = MyCustomPawnData.GetData(15);
			if (FacialHairID != -1)
			{
				UnlockInfo_Internal unlockInfoForCosmetic = PLUIPawnAppearanceMenu.Instance.UnlockCosmeticManager.GetUnlockInfoForCosmetic(MyPawn.GetPlayer().GetPawnCosmeticType(), 1, FacialHairID);
				if (unlockInfoForCosmetic != null && unlockInfoForCosmetic.DisableInExosuit)
				{
					FacialHairID = -1;
				}
			}
		}
		else
		{
			FacialHairID = -1;
		}
		if (MyPawn != null && RobotNeck != null && RobotNeckRenderer != null && RobotNeck.activeSelf)
		{
			RobotNeck.layer = HeadRenderer.gameObject.layer;
			RobotNeckRenderer.shadowCastingMode = shadowCastingMode;
			CustomLightingMaterial_Info cLMIForRenderer = MyPawn.GetCLMIForRenderer(RobotNeckRenderer);
			if (cLMIForRenderer != null && cLMIForRenderer.MyCachedMaterials != null && MyCustomPawnData != null)
			{
				cLMIForRenderer.MyCachedMaterials[0].SetFloat("_SkinID", MyCustomPawnData.GetData(27));
			}
		}
		// Before HasDoneFirstSetup is true the object is rebuilt even if the IDs match, so the
		// first frame always builds its initial state.
		if (CurrentFacialHairID != FacialHairID || CurrentFacialHairID_FaceID != BakedFaceID || !HasDoneFirstSetup)
		{
			CurrentFacialHairID = FacialHairID;
			CurrentFacialHairID_FaceID = BakedFaceID;
			if (CurrentFacialHairObj != null)
			{
				UnityEngine.Object.Destroy(CurrentFacialHairObj);
				CurrentFacialHairObj = null;
			}
			// Example: with 3 faces and BakedFaceID 2, a FacialHairID of 4 against a 4-item list
			// fails the check, so the old object is destroyed and nothing replaces it.
			if (BakedFaceID >= 0 && BakedFaceID < FacialHairPrefabsPerFace.Length && FacialHairID >= 0 && FacialHairID < FacialHairPrefabsPerFace[BakedFaceID].Items.Length)
			{
				CurrentFacialHairObj = UnityEngine.Object.Instantiate(FacialHairPrefabsPerFace[BakedFaceID].Items[FacialHairID]);
				CurrentFacialHairObj.transform.parent = HeadAccessoryTransform;
				CurrentFacialHairObj.transform.localPosition = Vector3.zero;
				CurrentFacialHairObj.transform.localRotation = Quaternion.identity;
				CurrentFacialHairObj.transform.localScale = Vector3.one;
				CurrentFacialHairObjRenderer = CurrentFacialHairObj.GetComponent<Renderer>();
				CurrentFacialHairObjRenderer.receiveShadows = false;
				// The texture is read before the material swap so the new custom-lighting material
				// shows the prefab's own image.
				Texture mainTexture = CurrentFacialHairObjRenderer.material.mainTexture;
				CurrentFacialHairObjRenderer.material = new Material(Shader.Find("Custom/CustomLightingShader"));
				CurrentFacialHairObjRenderer.material.mainTexture = mainTexture;
				MyPawn.AddCustomLightingMaterial(CurrentFacialHairObjRenderer);
			}
		}
		if (CurrentFacialHairObj != null)
		{
			CurrentFacialHairObj.layer = HeadRenderer.gameObject.layer;
			CustomLightingMaterial_Info cLMIForRenderer2 = MyPawn.GetCLMIForRenderer(CurrentFacialHairObjRenderer);
			if (cLMIForRenderer2 != null && cLMIForRenderer2.MyCachedMaterials != null)
			{
				// The colour goes on the pawn's cached lighting material for this renderer, which
				// is the material the pawn's lighting system manages.
				cLMIForRenderer2.MyCachedMaterials[0].SetColor("_Color", HairColor);
			}
			CurrentFacialHairObjRenderer.shadowCastingMode = shadowCastingMode;
		}
	}
}
