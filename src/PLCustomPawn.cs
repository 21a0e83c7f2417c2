/*
 * Drives a pawn's customizable look from a CustomPawnData record. Update throttles calls to
 * BeforeUpdate, which reads numbered values from the record into ID and color fields. It compares
 * them with the Current* fields that hold what is already applied, and rebuilds only the changed
 * attachments: face mesh, hair, tech accessory and faction badge. Start must run first, because it
 * registers each renderer with the pawn's custom lighting so that BeforeUpdate can find the cached
 * materials it recolors. Every pass also copies the head's layer and a shared shadow mode onto all
 * attachments, while VRLastMinuteUpdate separately places the exosuit's interior helmet at the
 * first local pawn camera.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class PLCustomPawn : MonoBehaviour
{
	public PLPawn MyPawn;

	public CustomPawnData MyCustomPawnData;

	/// <summary>
	/// Last record reference seen by BeforeUpdate; a mismatch with MyCustomPawnData marks a swap of
	/// the whole record.
	/// </summary>
	private CustomPawnData MyCurrentCustomPawnData;

	public SkinnedMeshRenderer HeadRenderer;

	public MeshFilter EyebrowRendererMeshFilter;

	[HideInInspector]
	public MeshRenderer EyebrowRenderer;

	public SkinnedMeshRenderer BodyRenderer;

	public Transform HeadTransform;

	public Transform HeadAccessoryTransform;

	public Mesh SpecialUniformMeshes_AncientSylvassiHelmet;

	public Mesh SpecialUniformMeshes_AncientSylvassiPack;

	/// <summary>
	/// Mesh the Sylvassi helmet filter had at Start, restored whenever the special uniform is not
	/// selected; it is captured only if the matching special mesh is assigned.
	/// </summary>
	private Mesh DefaultUniformMeshes_SyvlassiHelmet;

	private Mesh DefaultUniformMeshes_SyvlassiPack;

	public MeshRenderer SlyvassiHelmetRenderer;

	private MeshFilter SlyvassiHelmetRenderer_MeshFilter;

	public MeshRenderer SlyvassiHelmetGlassRenderer;

	public MeshRenderer SlyvassiPackRenderer;

	private MeshFilter SlyvassiPackRenderer_MeshFilter;

	/// <summary>
	/// Indexed first by BakedFaceID, then by TechAccessoryID, so each face has its own set of
	/// accessory prefabs.
	/// </summary>
	public GameObjectArray[] TechAccessoryPrefabsPerFace;

	public GameObject[] HairPrefabs;

	public Material[] CUUniforms;

	public Material[] WDUniforms;

	public Material[] AOGUniforms;

	public Material[] FBUniforms;

	public Mesh[] UniformMeshes;

	private GameObject FactionBadge;

	public GameObject FactionBadge_CU;

	public GameObject FactionBadge_WD;

	public GameObject FactionBadge_FB;

	public Transform FactionBadge_ParentTransform;

	public Mesh[] FaceMeshes;

	public Mesh[] FaceEyebrowMeshes;

	public Material[] BakedFaceMaterials;

	public Texture2D[] ScarTextures;

	public Texture2D[] TattooTextures;

	public Texture2D[] EyeBrowTextures;

	public Texture2D[] DiffuseTextures;

	public Texture2D[] EyeColorTextures;

	public Texture2D[] BaldnessTextures;

	public int SelectedUniformID;

	/// <summary>
	/// Stays false on the first BeforeUpdate pass and becomes true from the second pass on while
	/// data is present; until then the head stays hidden and ShouldShowBody returns false.
	/// </summary>
	private bool HasCompleteDataSetSetup;

	private bool shouldResetHeadObjectNextFrame;

	private bool initialHeadResetCompleted;

	public int CurrentBadge_FactionID = -1;

	private int CurrentFactionUniformID = -1;

	private int CurrentClassUniformID = -1;

	/// <summary>
	/// -1 means no face applied; it is reset when the data is removed so that a face is reapplied
	/// once data returns.
	/// </summary>
	private int CurrentBakedFaceID = -1;

	private float CurrentBaldness = -1f;

	public int FactionUniformID;

	public int TattooID;

	public int MaxTattooID;

	private int CurrentTattooIID;

	public Color TattooColor;

	public Color CurrentTattooColor;

	public int ScarID;

	public int MaxScarID;

	private int CurrentScarID;

	public int EyeColor;

	public int MaxEyeColor;

	private int CurrentEyeID;

	public Color SkinColor;

	private Color CurrentSkinColor;

	public Color HairColor;

	public float HairPercent;

	public Color BodyColor;

	public Color AltBodyColor;

	public Color TechColor;

	private float Lifetime;

	private GameObject CurrentHairObj;

	private Renderer CurrentHairObjRenderer;

	private int CurrentHairID;

	public int HairID;

	private GameObject CurrentGlassesObj;

	private int CurrentGlassesID;

	public int GlassesID;

	private GameObject CurrentTechObj;

	private Renderer CurrentTechObjRenderer;

	private int CurrentTechAccessoryID;

	/// <summary>
	/// Face ID the current tech accessory was built for; a face change forces a rebuild because the
	/// prefabs are stored per face.
	/// </summary>
	private int CurrentTechAccessoryID_FaceID;

	public int TechAccessoryID;

	public PLExosuit MyExosuit;

	public int BakedFaceID;

	/// <summary>
	/// Unscaled time of the last BeforeUpdate, used by the 0.1 second throttle in Update.
	/// </summary>
	private float LastUpdatePawnTime;

	protected bool DirtyProceduralMaterial = true;

	private Material InvisibleShadowCasterMat;

	public bool HasDoneFirstSetup;

	public bool HasDoneFirstProceduralSetup;

	private bool CurrentUsingProceduralMaterial;

	private bool cachedInExosuitForHeadReset;



	public Renderer GetHairRenderer()
	{
		return this.CurrentHairObjRenderer;
	}

	/// <summary>
	/// Sets the applied-state IDs to -1 so the first BeforeUpdate sees a difference and builds
	/// everything. It registers renderers with the pawn's custom lighting, which BeforeUpdate later
	/// queries through GetCLMIForRenderer. MyPawn is used without a null check from the eyebrow
	/// step on, so it must be assigned before Start runs.
	/// </summary>
	protected virtual void Start()
	{
		this.CurrentHairID = -1;
		this.HairID = -1;
		this.CurrentGlassesID = -1;
		this.GlassesID = -1;
		this.CurrentTechAccessoryID = -1;
		this.TechAccessoryID = -1;
		this.CurrentSkinColor = Color.black;
		this.CurrentScarID = -1;
		this.CurrentTattooIID = -1;
		this.CurrentEyeID = -1;
		this.InvisibleShadowCasterMat = (Resources.Load("InvisibleShadowCaster") as Material);
		this.MyExosuit = base.GetComponent<PLExosuit>();
		if (this.MyPawn != null)
		{
			this.cachedInExosuitForHeadReset = this.MyPawn.GetExosuitIsActive();
		}
		if (this.EyebrowRendererMeshFilter != null)
		{
			this.EyebrowRenderer = this.EyebrowRendererMeshFilter.GetComponent<MeshRenderer>();
			if (this.EyebrowRenderer != null)
			{
				// The eyebrow starts on a grey pixel texture; its actual color comes later from
				// HairColor through its cached material.
				this.EyebrowRenderer.material.mainTexture = PLGlobal.Instance.GreyPixel;
				this.MyPawn.AddCustomLightingMaterial(this.EyebrowRenderer);
			}
		}
		if (this.SlyvassiHelmetRenderer != null)
		{
			this.MyPawn.AddCustomLightingMaterial(this.SlyvassiHelmetRenderer);
			this.SlyvassiHelmetRenderer_MeshFilter = this.SlyvassiHelmetRenderer.GetComponent<MeshFilter>();
			if (this.SpecialUniformMeshes_AncientSylvassiHelmet != null)
			{
				// Read before BeforeUpdate ever swaps meshes, so this is the mesh the prefab came
				// with.
				this.DefaultUniformMeshes_SyvlassiHelmet = this.SlyvassiHelmetRenderer_MeshFilter.sharedMesh;
			}
		}
		if (this.SlyvassiHelmetGlassRenderer != null)
		{
			this.MyPawn.AddCustomLightingMaterial(this.SlyvassiHelmetGlassRenderer);
		}
		if (this.SlyvassiPackRenderer != null)
		{
			this.MyPawn.AddCustomLightingMaterial(this.SlyvassiPackRenderer);
			this.SlyvassiPackRenderer_MeshFilter = this.SlyvassiPackRenderer.GetComponent<MeshFilter>();
			if (this.SpecialUniformMeshes_AncientSylvassiPack != null)
			{
				this.DefaultUniformMeshes_SyvlassiPack = this.SlyvassiPackRenderer_MeshFilter.sharedMesh;
			}
		}
		this.MyPawn.AddCustomLightingMaterial(this.HeadRenderer);
		this.MyPawn.AddCustomLightingMaterial(this.MyPawn.MySkinnedMeshRenderer);
		if (this.MyExosuit != null)
		{
			this.MyPawn.AddCustomLightingMaterial(this.MyExosuit.ExteriorHelmet);
			this.MyPawn.AddCustomLightingMaterial(this.MyExosuit.ExteriorPack);
			this.MyPawn.AddCustomLightingMaterial(this.MyExosuit.InteriorHelmet);
		}
	}

	/// <summary>
	/// Clearing the record makes the next BeforeUpdate see a change. Hair and tech IDs drop to -1
	/// and their objects are destroyed, and the face cache resets so the face is reapplied if data
	/// returns.
	/// </summary>
	public virtual void DisableCustomPawn()
	{
		this.MyCustomPawnData = null;
	}

	/// <summary>
	/// Acts only while the exosuit is active, and it reads LocalPawnCameras[0], so at least one
	/// local pawn camera must exist.
	/// </summary>
	public void VRLastMinuteUpdate()
	{
		if (this.MyPawn != null && this.MyPawn.GetExosuitIsActive() && this.MyExosuit != null)
		{
			// A value of -1 from the options store is treated as unset, so the scale defaults to
			// 1.2 and is saved back.
			if (PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("Exosuit_Scale") == -1f)
			{
				PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("Exosuit_Scale", 1.2f);
			}
			if (this.MyExosuit.InteriorHelmet != null)
			{
				// The offset built from the three position options is added to the helmet's local
				// position on each call. The holder transform is then snapped to the camera's pose
				// and scaled uniformly; for example, a scale of 1.2 gives a localScale of (1.2,
				// 1.2, 1.2).
				Vector3 b = new Vector3(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("Exosuit_PosX"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("Exosuit_PosY"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("Exosuit_PosZ"));
				this.MyExosuit.InteriorHelmet.transform.localPosition += b;
				this.MyExosuit.InteriorHelmetTransform.position = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0].transform.position;
				this.MyExosuit.InteriorHelmetTransform.rotation = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0].transform.rotation;
				this.MyExosuit.InteriorHelmetTransform.localScale = Vector3.one * PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("Exosuit_Scale");
			}
		}
	}

	public virtual MeshRenderer GetNeckRenderer()
	{
		return null;
	}

	public Renderer GetCurrentTechObjRenderer()
	{
		return this.CurrentTechObjRenderer;
	}

	public bool ShouldShowBody()
	{
		return this.HasCompleteDataSetSetup;
	}

	/// <summary>
	/// The steps run in this order: handle a record swap, decode values, refresh the face, recolor
	/// materials, rebuild hair, badge and tech accessory, then sync layer and shadow mode on every
	/// attachment.
	/// </summary>
	protected virtual void BeforeUpdate()
	{
		if (this.MyCustomPawnData != this.MyCurrentCustomPawnData)
		{
			this.MyCurrentCustomPawnData = this.MyCustomPawnData;
			// On a swap to non-null data, or on the very first pass, the head's parent is moved
			// under HeadTransform with an identity local transform; a swap to null after setup
			// leaves it in place.
			if (this.MyCurrentCustomPawnData != null || !this.HasDoneFirstSetup)
			{
				if (this.BodyRenderer != null)
				{
					this.MyPawn.MySkinnedMeshRenderer = this.BodyRenderer;
				}
				this.HeadRenderer.transform.parent.parent = this.HeadTransform;
				this.HeadRenderer.transform.parent.localPosition = Vector3.zero;
				this.HeadRenderer.transform.parent.localRotation = Quaternion.identity;
				this.HeadRenderer.transform.parent.localScale = Vector3.one;
			}
		}
		// The viewed pawn seen from inside, with no exterior view, gets ShadowsOnly, so its own
		// head attachments cast shadows without blocking the camera; all other cases use On.
		ShadowCastingMode shadowCastingMode = (!(this.MyPawn != PLNetworkManager.Instance.ViewedPawn) && !this.MyPawn.ExteriorViewActive()) ? ShadowCastingMode.ShadowsOnly : ShadowCastingMode.On;
		if (this.MyCustomPawnData != null)
		{
			// Each GetData index feeds one field. Colors are three consecutive values read as
			// 0–255 bytes: 128 gives 0.502, and values above 255 or below 0 clamp to 1 or 0.
			this.TattooID = this.MyCustomPawnData.GetData(2);
			this.ScarID = this.MyCustomPawnData.GetData(4);
			this.EyeColor = this.MyCustomPawnData.GetData(5);
			this.HairID = this.MyCustomPawnData.GetData(13);
			this.TechAccessoryID = this.MyCustomPawnData.GetData(16);
			this.BakedFaceID = this.MyCustomPawnData.GetData(26);
			this.TattooColor = new Color(Mathf.Clamp01((float)this.MyCustomPawnData.GetData(20) / 255f), Mathf.Clamp01((float)this.MyCustomPawnData.GetData(21) / 255f), Mathf.Clamp01((float)this.MyCustomPawnData.GetData(22) / 255f));
			this.TechColor = new Color(Mathf.Clamp01((float)this.MyCustomPawnData.GetData(23) / 255f), Mathf.Clamp01((float)this.MyCustomPawnData.GetData(24) / 255f), Mathf.Clamp01((float)this.MyCustomPawnData.GetData(25) / 255f));
			this.HairColor = new Color(Mathf.Clamp01((float)this.MyCustomPawnData.GetData(9) / 255f), Mathf.Clamp01((float)this.MyCustomPawnData.GetData(10) / 255f), Mathf.Clamp01((float)this.MyCustomPawnData.GetData(11) / 255f));
			this.BodyColor = new Color(Mathf.Clamp01((float)this.MyCustomPawnData.GetData(29) / 255f), Mathf.Clamp01((float)this.MyCustomPawnData.GetData(30) / 255f), Mathf.Clamp01((float)this.MyCustomPawnData.GetData(31) / 255f));
			this.AltBodyColor = new Color(Mathf.Clamp01((float)this.MyCustomPawnData.GetData(32) / 255f), Mathf.Clamp01((float)this.MyCustomPawnData.GetData(33) / 255f), Mathf.Clamp01((float)this.MyCustomPawnData.GetData(34) / 255f));
			this.SelectedUniformID = this.MyCustomPawnData.GetData(28);
			// HasCompleteDataSetSetup trails HasDoneFirstSetup by one pass, because Update sets
			// that flag only after this call returns.
			if (PhotonNetwork.isMasterClient || PhotonNetwork.room == null)
			{
				this.HasCompleteDataSetSetup = this.HasDoneFirstSetup;
			}
			else
			{
				this.HasCompleteDataSetSetup = this.HasDoneFirstSetup;
			}
			// In an exosuit, hair or tech accessories whose unlock info has DisableInExosuit drop
			// to -1 for this pass only. They return once the exosuit is off, because the IDs are
			// reread from the record every pass.
			if (this.MyPawn.GetExosuitIsActive())
			{
				if (this.HairID != -1)
				{
					UnlockInfo_Internal unlockInfoForCosmetic = PLUIPawnAppearanceMenu.Instance.UnlockCosmeticManager.GetUnlockInfoForCosmetic(this.MyPawn.GetPlayer().GetPawnCosmeticType(), 2, this.HairID);
					if (unlockInfoForCosmetic != null && unlockInfoForCosmetic.DisableInExosuit)
					{
						this.HairID = -1;
					}
				}
				if (this.TechAccessoryID != -1)
				{
					UnlockInfo_Internal unlockInfoForCosmetic2 = PLUIPawnAppearanceMenu.Instance.UnlockCosmeticManager.GetUnlockInfoForCosmetic(this.MyPawn.GetPlayer().GetPawnCosmeticType(), 3, this.TechAccessoryID);
					if (unlockInfoForCosmetic2 != null && unlockInfoForCosmetic2.DisableInExosuit)
					{
						this.TechAccessoryID = -1;
					}
				}
			}
			// Each skin channel maps into 0.15–1.0, then the color moves 85% toward its own
			// average grey. Data (255, 0, 0) gives (1.0, 0.15, 0.15), an average of 1.3 × 0.333 =
			// 0.433, and a result of about (0.518, 0.390, 0.390).
			Vector3 vector = new Vector3(Mathf.Clamp01((float)this.MyCustomPawnData.GetData(6) / 255f) * 0.85f + 0.15f, Mathf.Clamp01((float)this.MyCustomPawnData.GetData(7) / 255f) * 0.85f + 0.15f, Mathf.Clamp01((float)this.MyCustomPawnData.GetData(8) / 255f) * 0.85f + 0.15f);
			float num = (vector.x + vector.y + vector.z) * 0.333f;
			this.SkinColor = Color.Lerp(new Color(vector.x, vector.y, vector.z), new Color(num, num, num), 0.85f);
			if (this.MyPawn.GetPlayer() != null)
			{
				this.FactionUniformID = (int)this.MyPawn.GetPlayer().FactionID;
			}
			// The head hides until setup completes, and for the local pawn in first person while
			// XR is enabled.
			this.HeadRenderer.enabled = (this.HasCompleteDataSetSetup && (this.MyPawn.ExteriorViewActive() || this.MyPawn != PLNetworkManager.Instance.MyLocalPawn || !PLSteamVR_AllPlatforms.XRSettingsenabled));
			// Attachments copy the body renderer's enabled state, and stay off when there is no
			// body renderer.
			bool flag = false;
			if (this.MyPawn != null && this.MyPawn.MySkinnedMeshRenderer != null)
			{
				flag = this.MyPawn.MySkinnedMeshRenderer.enabled;
			}
			if (this.CurrentHairObjRenderer != null)
			{
				this.CurrentHairObjRenderer.enabled = flag;
			}
			if (this.CurrentTechObjRenderer != null)
			{
				this.CurrentTechObjRenderer.enabled = flag;
			}
			if (this.EyebrowRenderer != null)
			{
				this.EyebrowRenderer.enabled = flag;
			}
			if (this.SlyvassiPackRenderer != null)
			{
				this.SlyvassiPackRenderer.enabled = flag;
			}
			if (this.SlyvassiHelmetRenderer != null)
			{
				this.SlyvassiHelmetRenderer.enabled = flag;
			}
			if (this.SlyvassiHelmetGlassRenderer != null)
			{
				this.SlyvassiHelmetGlassRenderer.enabled = flag;
			}
			PLGlobal.SafeGameObjectSetActive(this.FactionBadge, flag);
		}
		else
		{
			// Without data, hair and tech IDs become -1, so their change blocks below destroy the
			// objects.
			this.TechAccessoryID = -1;
			this.HairID = -1;
			this.CurrentBakedFaceID = -1;
		}
		if (this.MyCustomPawnData != null)
		{
			// This also runs on the first pass even when BakedFaceID is -1. An ID outside
			// FaceMeshes is still cached but changes nothing, so it is not retried until the ID
			// changes. FaceEyebrowMeshes must be at least as long as FaceMeshes.
			if ((this.BakedFaceID != -1 && this.CurrentBakedFaceID != this.BakedFaceID) || !this.HasDoneFirstSetup)
			{
				this.CurrentBakedFaceID = this.BakedFaceID;
				if (this.CurrentBakedFaceID >= 0 && this.CurrentBakedFaceID < this.FaceMeshes.Length)
				{
					this.HeadRenderer.sharedMesh = this.FaceMeshes[this.CurrentBakedFaceID];
					if (this.EyebrowRendererMeshFilter != null)
					{
						this.EyebrowRendererMeshFilter.sharedMesh = this.FaceEyebrowMeshes[this.CurrentBakedFaceID];
					}
				}
			}
		}
		if (this.MyCurrentCustomPawnData != null)
		{
			this.MyPawn.MySkinnedMeshRenderer.receiveShadows = false;
			this.HeadRenderer.receiveShadows = false;
			// Eye color is the tech color moved halfway toward a grey of equal brightness.
			Color value = Color.Lerp(this.TechColor, Color.white * this.TechColor.grayscale, 0.5f);
			int data = this.MyCustomPawnData.GetData(27);
			// Slot 0 of the materials cached for the head is edited; a null info, meaning the
			// renderer was not registered, skips the whole block.
			CustomLightingMaterial_Info cLMIForRenderer = this.MyPawn.GetCLMIForRenderer(this.HeadRenderer);
			if (cLMIForRenderer != null && cLMIForRenderer.MyCachedMaterials != null)
			{
				if (this.MyPawn.GetPlayer() != null && (int)this.MyPawn.GetPlayer().RaceID == 2)
				{
					// Glow is 60 when the PostProcessBloom option is 1, and 1 otherwise.
					cLMIForRenderer.MyCachedMaterials[0].SetFloat("_GlowAmt", (float)((PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessBloom") != 1) ? 1 : 60));
				}
				cLMIForRenderer.MyCachedMaterials[0].SetColor("_EyeColor", value);
				cLMIForRenderer.MyCachedMaterials[0].SetFloat("_SkinID", (float)data);
			}
			CustomLightingMaterial_Info cLMIForRenderer2 = this.MyPawn.GetCLMIForRenderer(this.MyPawn.MySkinnedMeshRenderer);
			if (cLMIForRenderer2 != null && cLMIForRenderer2.MyCachedMaterials != null)
			{
				cLMIForRenderer2.MyCachedMaterials[0].SetFloat("_SkinID", (float)data);
				if (this.EyebrowRenderer != null)
				{
					this.EyebrowRenderer.receiveShadows = false;
				}
				if (this.MyPawn.GetPlayer() != null && this.MyPawn.GetPlayer().GetClassID() != -1)
				{
					// ClassColors is indexed by class ID, so it must cover every class ID a player
					// can have.
					cLMIForRenderer2.MyCachedMaterials[0].SetColor("_ClassColor", PLGlobal.Instance.ClassColors[this.MyPawn.GetPlayer().GetClassID()]);
				}
				cLMIForRenderer2.MyCachedMaterials[0].SetColor("_BodyColor1", this.BodyColor);
				cLMIForRenderer2.MyCachedMaterials[0].SetColor("_BodyColor2", this.AltBodyColor);
			}
		}
		// Any hair change destroys the old object before building the new one; IDs outside
		// HairPrefabs, including -1, leave the pawn with no hair.
		if (this.CurrentHairID != this.HairID || !this.HasDoneFirstSetup)
		{
			this.CurrentHairID = this.HairID;
			if (this.CurrentHairObj != null)
			{
				UnityEngine.Object.Destroy(this.CurrentHairObj);
				this.CurrentHairObj = null;
			}
			if (this.HairID >= 0 && this.HairID < this.HairPrefabs.Length)
			{
				this.CurrentHairObj = UnityEngine.Object.Instantiate<GameObject>(this.HairPrefabs[this.HairID]);
				this.CurrentHairObj.transform.parent = this.HeadAccessoryTransform;
				this.CurrentHairObj.transform.localPosition = Vector3.zero;
				this.CurrentHairObj.transform.localRotation = Quaternion.identity;
				this.CurrentHairObj.transform.localScale = Vector3.one;
				this.CurrentHairObjRenderer = this.CurrentHairObj.GetComponent<Renderer>();
				if (this.CurrentHairObjRenderer != null)
				{
					this.CurrentHairObjRenderer.receiveShadows = false;
					this.MyPawn.AddCustomLightingMaterial(this.CurrentHairObjRenderer);
				}
			}
		}
		// CurrentBadge_FactionID starts at -1, so the first pass with a player builds a badge.
		// Factions 0, 2 and 3 map to badges; any other ID destroys the old badge and leaves none.
		if (this.MyPawn.GetPlayer() != null && this.FactionBadge_ParentTransform != null && this.CurrentBadge_FactionID != (int)this.MyPawn.GetPlayer().FactionID)
		{
			this.CurrentBadge_FactionID = (int)this.MyPawn.GetPlayer().FactionID;
			GameObject gameObject = null;
			switch (this.CurrentBadge_FactionID)
			{
			case 0:
				gameObject = this.FactionBadge_CU;
				break;
			case 2:
				gameObject = this.FactionBadge_WD;
				break;
			case 3:
				gameObject = this.FactionBadge_FB;
				break;
			}
			if (this.FactionBadge != null)
			{
				UnityEngine.Object.Destroy(this.FactionBadge);
			}
			if (gameObject != null)
			{
				this.FactionBadge = UnityEngine.Object.Instantiate<GameObject>(gameObject);
				this.FactionBadge.transform.parent = this.FactionBadge_ParentTransform;
				this.FactionBadge.transform.localPosition = Vector3.zero;
				this.FactionBadge.transform.localRotation = Quaternion.identity;
				this.FactionBadge.transform.localScale = Vector3.one;
				Renderer component = this.FactionBadge.GetComponent<Renderer>();
				this.MyPawn.AddCustomLightingMaterial(component);
			}
		}
		// Also rebuilds on a face change, since the prefabs are stored per face.
		if (this.CurrentTechAccessoryID != this.TechAccessoryID || this.CurrentTechAccessoryID_FaceID != this.BakedFaceID || !this.HasDoneFirstSetup)
		{
			this.CurrentTechAccessoryID = this.TechAccessoryID;
			this.CurrentTechAccessoryID_FaceID = this.BakedFaceID;
			if (this.CurrentTechObj != null)
			{
				UnityEngine.Object.Destroy(this.CurrentTechObj);
				this.CurrentTechObj = null;
			}
			if (this.TechAccessoryID != -1)
			{
				// Both indices must be in range. Otherwise TechAccessoryID falls back to 0 and
				// SetData is called on the record with 0 and 16, the index the ID is read from.
				// The record is non-null here, because a null record forces the ID to -1.
				if (this.BakedFaceID >= 0 && this.TechAccessoryPrefabsPerFace.Length > this.BakedFaceID && this.TechAccessoryPrefabsPerFace[this.BakedFaceID].Items.Length > this.TechAccessoryID)
				{
					this.CurrentTechObj = UnityEngine.Object.Instantiate<GameObject>(this.TechAccessoryPrefabsPerFace[this.BakedFaceID].Items[this.TechAccessoryID]);
					this.CurrentTechObj.transform.parent = this.HeadAccessoryTransform;
					this.CurrentTechObj.transform.localPosition = Vector3.zero;
					this.CurrentTechObj.transform.localRotation = Quaternion.identity;
					this.CurrentTechObj.transform.localScale = Vector3.one;
					this.CurrentTechObjRenderer = this.CurrentTechObj.GetComponent<Renderer>();
					if (this.CurrentTechObjRenderer != null)
					{
						this.CurrentTechObjRenderer.receiveShadows = false;
						// The prefab's material is replaced by a new one on the custom lighting
						// shader that keeps only the main texture; this happens before
						// AddCustomLightingMaterial sees the renderer.
						Texture mainTexture = this.CurrentTechObjRenderer.material.mainTexture;
						this.CurrentTechObjRenderer.material = new Material(Shader.Find("Custom/CustomLightingShader"));
						this.CurrentTechObjRenderer.material.mainTexture = mainTexture;
						this.MyPawn.AddCustomLightingMaterial(this.CurrentTechObjRenderer);
					}
				}
				else
				{
					this.TechAccessoryID = 0;
					this.MyCustomPawnData.SetData(0, 16, true);
				}
			}
		}
		// Runs on every pass: attachments take the head's layer and the shadow mode chosen above.
		if (this.MyCustomPawnData != null)
		{
			if (this.CurrentHairObj != null)
			{
				this.CurrentHairObj.layer = this.HeadRenderer.gameObject.layer;
				CustomLightingMaterial_Info cLMIForRenderer3 = this.MyPawn.GetCLMIForRenderer(this.CurrentHairObjRenderer);
				if (cLMIForRenderer3 != null && cLMIForRenderer3.MyCachedMaterials != null)
				{
					cLMIForRenderer3.MyCachedMaterials[0].SetColor("_Color", this.HairColor);
				}
				this.CurrentHairObjRenderer.shadowCastingMode = shadowCastingMode;
			}
			if (this.EyebrowRenderer != null)
			{
				CustomLightingMaterial_Info cLMIForRenderer4 = this.MyPawn.GetCLMIForRenderer(this.EyebrowRenderer);
				if (cLMIForRenderer4 != null && cLMIForRenderer4.MyCachedMaterials != null)
				{
					cLMIForRenderer4.MyCachedMaterials[0].SetColor("_Color", this.HairColor);
				}
				this.EyebrowRenderer.gameObject.layer = this.HeadRenderer.gameObject.layer;
				this.EyebrowRenderer.shadowCastingMode = shadowCastingMode;
			}
			if (this.SlyvassiHelmetRenderer != null)
			{
				if (this.SlyvassiHelmetRenderer_MeshFilter != null)
				{
					// The helmet uses the special mesh only for race 1 with uniform 1, and any
					// other case restores the mesh captured in Start. The equality checks avoid
					// reassigning an unchanged mesh.
					if (this.MyPawn.GetPlayer() != null && (int)this.MyPawn.GetPlayer().RaceID == 1 && this.SelectedUniformID == 1)
					{
						if (this.SlyvassiHelmetRenderer_MeshFilter.sharedMesh != this.SpecialUniformMeshes_AncientSylvassiHelmet)
						{
							this.SlyvassiHelmetRenderer_MeshFilter.sharedMesh = this.SpecialUniformMeshes_AncientSylvassiHelmet;
						}
					}
					else if (this.SlyvassiHelmetRenderer_MeshFilter.sharedMesh != this.DefaultUniformMeshes_SyvlassiHelmet)
					{
						this.SlyvassiHelmetRenderer_MeshFilter.sharedMesh = this.DefaultUniformMeshes_SyvlassiHelmet;
					}
				}
				this.SlyvassiHelmetRenderer.gameObject.layer = this.HeadRenderer.gameObject.layer;
				this.SlyvassiHelmetRenderer.shadowCastingMode = shadowCastingMode;
			}
			if (this.SlyvassiHelmetGlassRenderer != null)
			{
				this.SlyvassiHelmetGlassRenderer.gameObject.layer = this.HeadRenderer.gameObject.layer;
				this.SlyvassiHelmetGlassRenderer.shadowCastingMode = shadowCastingMode;
			}
			if (this.SlyvassiPackRenderer != null)
			{
				if (this.SlyvassiPackRenderer_MeshFilter != null)
				{
					// The pack swaps on uniform 5 alone, with no race check.
					if (this.SelectedUniformID == 5)
					{
						if (this.SlyvassiPackRenderer_MeshFilter.sharedMesh != this.SpecialUniformMeshes_AncientSylvassiPack)
						{
							this.SlyvassiPackRenderer_MeshFilter.sharedMesh = this.SpecialUniformMeshes_AncientSylvassiPack;
						}
					}
					else if (this.SlyvassiPackRenderer_MeshFilter.sharedMesh != this.DefaultUniformMeshes_SyvlassiPack)
					{
						this.SlyvassiPackRenderer_MeshFilter.sharedMesh = this.DefaultUniformMeshes_SyvlassiPack;
					}
				}
				this.SlyvassiPackRenderer.gameObject.layer = this.HeadRenderer.gameObject.layer;
				this.SlyvassiPackRenderer.shadowCastingMode = shadowCastingMode;
			}
			if (this.MyPawn.PawnLightMeshRenderer != null)
			{
				this.MyPawn.PawnLightMeshRenderer.gameObject.layer = this.HeadRenderer.gameObject.layer;
				this.MyPawn.PawnLightMeshRenderer.shadowCastingMode = shadowCastingMode;
			}
			if (this.FactionBadge != null)
			{
				this.FactionBadge.layer = this.HeadRenderer.gameObject.layer;
			}
			if (this.CurrentTechObj != null)
			{
				this.CurrentTechObj.layer = this.HeadRenderer.gameObject.layer;
				if (this.CurrentTechObjRenderer != null)
				{
					this.CurrentTechObjRenderer.shadowCastingMode = shadowCastingMode;
				}
			}
		}
	}

	/// <summary>
	/// Lifetime accumulates scaled time, but the throttle uses unscaled time, so rebuilds continue
	/// while the time scale is 0.
	/// </summary>
	protected virtual void Update()
	{
		this.Lifetime += Time.deltaTime;
		if (this.MyPawn != null)
		{
			// Preview pawns update every frame, and so does any pawn until setup completes; others
			// update at most once per 0.1 s. HasDoneFirstSetup is set after the first pass, which
			// is why the !HasDoneFirstSetup checks in BeforeUpdate force one full build.
			if (this.MyPawn.PreviewPawn || Time.unscaledTime - this.LastUpdatePawnTime > 0.1f || !this.HasCompleteDataSetSetup)
			{
				this.LastUpdatePawnTime = Time.unscaledTime;
				this.BeforeUpdate();
				this.AfterUpdate();
				this.HasDoneFirstSetup = true;
			}
		}
	}

	private void AfterUpdate()
	{
	}
}
