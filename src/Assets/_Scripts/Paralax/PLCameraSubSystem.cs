/*
 * Per-frame driver for one set of scene cameras and their post-process effects. Each Update adds,
 * animates or removes the UI-camera vignette and noise used while the local player sits in the
 * PLLCChair. It then configures the volumetric-light, main, warp and local-pawn cameras from the
 * active PLCameraSystem camera mode, and drives distortion from the atmosphere at the viewed pawn.
 * Last, it blends the vignette and exposure effects toward targets built from the mode, options,
 * blind warp, VR motion, cloaking and chair state. The current offset pose is stored at the end of
 * each Update, so VR motion is measured between consecutive frames.
 */
using UnityEngine;
using UnityEngine.XR;
using UnityStandardAssets.CinematicEffects;
using UnityStandardAssets.ImageEffects;

public class PLCameraSubSystem : MonoBehaviour
{
	public SENaturalBloomAndDirtyLens[] MyBlooms;

	public SunShafts[] MySunShafts;

	public SunShafts[] MyLateSunShafts;

	public AntiAliasing[] MyAntiAliasingEffects;

	public PLPostProcessFog[] MyFogEffects;

	public PLPostProcessFog[] MyLateFogEffects;

	public PLPostProcessDoubleVision MyDoubleVisionEffect;

	public PLPostProcessFog MyWarpCameraFogEffect;

	public Skybox[] Skyboxes;

	public Camera[] LocalPawnCameras;

	public Transform LocalPawnCameraOffset;

	public Transform MainCameraOffset;

	public Component[] LocalPawnFlareLayers;

	public Camera[] MainCameras;

	public Camera[] WarpCameras;

	public Camera VolLightLayerCamera;

	public Camera OutsideWorldUI_Camera;

	public Component[] MainCameraFlareLayers;

	public PLPostProcessVignette[] PostProcessVignette;

	public Bloom[] MyUnityBlooms;

	public SSAOPro[] MySSAOEffects;

	public SSAOPro[] MyEarlySSAOEffects;

	public PLPostProcessDistort[] PostProcessDistort;

	public PLPostProcessFluffyBiscuit FBPostProcess;

	public PLPostProcessFluffyBiscuit LateFBPostProcess;

	public PLPostProcessReflection ReflectionPostProcess;

	/// <summary>
	/// Chair effects created at runtime on the UI camera; they are null whenever the chair
	/// conditions fail.
	/// </summary>
	private VignetteAndChromaticAberration LCChair_VigAndChroma;

	private NoiseAndGrain LCChair_NoiseAndGrain;

	/// <summary>
	/// Base values captured right after creation; the per-frame animation oscillates around them
	/// instead of drifting from its own output.
	/// </summary>
	private float LCChair_VigAndChroma_original_intensity;

	private float LCChair_VigAndChroma_original_blur;

	private float LCChair_VigAndChroma_original_blurDistance;

	private float LCChair_VigAndChroma_original_chroma;

	private float LCChair_NoiseAndGrain_original_intensityMultiplier;

	public Texture2D LCChair_NoiseTexture;

	private bool bloomFromFinalCameraHasBeenSetup;

	/// <summary>
	/// When false, main and local-pawn cameras keep their own FOV outside the menu case; derived
	/// sub-systems can change it.
	/// </summary>
	protected bool OverrideFOV = true;

	private float LastEditedCameraScaleTime;

	private float CurrentAutoRenderScaleSmoothed = 1f;

	/// <summary>
	/// Local-pawn camera offset pose from the end of the previous Update, used for VR
	/// motion-vignette speed.
	/// </summary>
	private Vector3 lastCameraPosition = Vector3.zero;

	private Quaternion lastCameraRotation = Quaternion.identity;

	public virtual void SetupPostProcessFromFinalCamera()
	{
	}

	public virtual void Update()
	{
		if ((bool)PLEncounterManager.Instance.PlayerShip)
		{
			_ = PLEncounterManager.Instance.PlayerShip.InWarp;
		}
		// Chair effects exist only while the chair, its UI and the camera system exist and XR is
		// off; otherwise the else branch destroys them and nulls the fields.
		if ((bool)PLLCChair.Instance && (bool)PLLCChairUI.Instance && (bool)PLCameraSystem.Instance && !PLSteamVR_AllPlatforms.XRSettingsenabled)
		{
			if (LCChair_VigAndChroma == null)
			{
				LCChair_VigAndChroma = PLCameraSystem.Instance.UICamera.gameObject.AddComponent<VignetteAndChromaticAberration>();
				LCChair_VigAndChroma.intensity = -8f;
				LCChair_VigAndChroma.blur = 0.83f;
				LCChair_VigAndChroma.blurDistance = 0.58f;
				LCChair_VigAndChroma.chromaticAberration = 7.5f;
				LCChair_VigAndChroma_original_intensity = LCChair_VigAndChroma.intensity;
				LCChair_VigAndChroma_original_blur = LCChair_VigAndChroma.blur;
				LCChair_VigAndChroma_original_blurDistance = LCChair_VigAndChroma.blurDistance;
				LCChair_VigAndChroma_original_chroma = LCChair_VigAndChroma.chromaticAberration;
				LCChair_VigAndChroma.chromAberrationShader = Shader.Find("Hidden/ChromaticAberration");
				LCChair_VigAndChroma.separableBlurShader = Shader.Find("Hidden/SeparableBlur");
				LCChair_VigAndChroma.vignetteShader = Shader.Find("Hidden/Vignetting");
				LCChair_VigAndChroma.CheckResources();
			}
			if (LCChair_NoiseAndGrain == null)
			{
				LCChair_NoiseAndGrain = PLCameraSystem.Instance.UICamera.gameObject.AddComponent<NoiseAndGrain>();
				LCChair_NoiseAndGrain.intensityMultiplier = 1.4f;
				LCChair_NoiseAndGrain.generalIntensity = 0.7f;
				LCChair_NoiseAndGrain.noiseTexture = LCChair_NoiseTexture;
				LCChair_NoiseAndGrain_original_intensityMultiplier = LCChair_NoiseAndGrain.intensityMultiplier;
				LCChair_NoiseAndGrain.noiseShader = Shader.Find("Hidden/NoiseAndGrain");
				LCChair_NoiseAndGrain.CheckResources();
			}
			// The effects stay attached but render only for the player whose ID is in the chair.
			LCChair_VigAndChroma.enabled = PLLCChair.Instance.PlayerIDInChair == PLNetworkManager.Instance.LocalPlayerID;
			LCChair_NoiseAndGrain.enabled = LCChair_VigAndChroma.enabled;
			if (LCChair_VigAndChroma.enabled)
			{
				// Each value eases at rate deltaTime*6 toward its base plus a sine wobble plus a
				// boost term. For example, with PostProcessEffectsBoost 0.5 the aberration target
				// is 7.5 + 0.25*80 = 27.5, give or take 2.
				LCChair_VigAndChroma.chromaticAberration = Mathf.Lerp(LCChair_VigAndChroma.chromaticAberration, LCChair_VigAndChroma_original_chroma + Mathf.Sin(Time.time) * 2f + PLLCChairUI.Instance.PostProcessEffectsBoost * PLLCChairUI.Instance.PostProcessEffectsBoost * 80f, Time.deltaTime * 6f);
				LCChair_VigAndChroma.blur = Mathf.Lerp(LCChair_VigAndChroma.blur, LCChair_VigAndChroma_original_blur + Mathf.Sin(Time.time) * 0.2f + PLLCChairUI.Instance.PostProcessEffectsBoost * 2f, Time.deltaTime * 6f);
				LCChair_NoiseAndGrain.intensityMultiplier = Mathf.Lerp(LCChair_NoiseAndGrain.intensityMultiplier, LCChair_NoiseAndGrain_original_intensityMultiplier + Mathf.Sin(Time.time) * 0.2f + PLLCChairUI.Instance.PostProcessEffectsBoost * 3f, Time.deltaTime * 6f);
			}
		}
		else
		{
			if (LCChair_VigAndChroma != null)
			{
				Object.Destroy(LCChair_VigAndChroma);
				LCChair_VigAndChroma = null;
			}
			if (LCChair_NoiseAndGrain != null)
			{
				Object.Destroy(LCChair_NoiseAndGrain);
				LCChair_NoiseAndGrain = null;
			}
		}
		bool flag = false;
		// While the loader fade is at least 0.999, the main and local-pawn layer branches below
		// fall through to a zero culling mask.
		if ((bool)PLLoader.Instance && PLLoader.Instance.GetFadeAmt() >= 0.999f)
		{
			flag = true;
		}
		// Set before the main-camera loop because GetMainCameraLayerCullingMask reads the current
		// sub-system's VolLightLayerCamera.enabled. The volumetric camera then copies lens
		// settings from MainCameras[0], so that array must be non-empty.
		VolLightLayerCamera.enabled = PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().UseVolLightCamera();
		if (VolLightLayerCamera.enabled)
		{
			if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				VolLightLayerCamera.fieldOfView = MainCameras[0].fieldOfView;
			}
			VolLightLayerCamera.nearClipPlane = MainCameras[0].nearClipPlane;
			VolLightLayerCamera.farClipPlane = MainCameras[0].farClipPlane;
		}
		int num = PLTabMenu.Instance.CurrentFramerate();
		int num2 = 90;
		// Target render scale is the XR eye scale times framerate/90, clamped to 0.5..1. At 45 fps
		// with scale 1 this gives 0.5; at 90 fps or above it gives 1. A framerate of 0 divides to
		// infinity, giving 0 and so 0.5 after the clamp.
		float num3 = Mathf.Clamp(XRSettings.eyeTextureResolutionScale / ((float)num2 / (float)num), 0.5f, 1f);
		CurrentAutoRenderScaleSmoothed = Mathf.Lerp(CurrentAutoRenderScaleSmoothed, num3, Mathf.Clamp01(Time.deltaTime * 0.2f));
		// Everything below needs the camera system singleton.
		if (!PLCameraSystem.Instance)
		{
			return;
		}
		// Hook for derived sub-systems, run before the camera loops each frame.
		SetupPostProcessFromFinalCamera();
		Camera[] mainCameras = MainCameras;
		float nearPlane;
		float farPlane;
		foreach (Camera camera in mainCameras)
		{
			if (!camera)
			{
				continue;
			}
			// A main camera stays active only while the starmap is open or the camera system asks
			// for full-resolution main rendering.
			PLGlobal.SafeGameObjectSetActive(camera.gameObject, PLStarmap.Instance.IsActive || PLCameraSystem.Instance.ShouldRenderMainCameraAtFullRes());
			// Written only when the value differs, so occlusion culling ends up on outside XR and
			// off in XR without assigning it every frame.
			if (camera.useOcclusionCulling == PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				camera.useOcclusionCulling = !PLSteamVR_AllPlatforms.XRSettingsenabled;
			}
			if (!PLSteamVR_AllPlatforms.XRSettingsenabled && OverrideFOV)
			{
				camera.fieldOfView = PLCameraSystem.Instance.CurrentCameraMode.GetFOV(isMainCamera: true);
			}
			camera.layerCullSpherical = PLCameraSystem.Instance.CurrentCameraMode.GetLayerCullSpherical(isMainCamera: true);
			// Mask priority: video player, abyss map, starmap, then the mode's own mask if its
			// layer is enabled and the loader is not faded out; otherwise nothing is rendered.
			if (PLCameraSystem.Instance.IsVideoPlayer_Playing())
			{
				camera.cullingMask = 8;
			}
			else if ((bool)PLAbyssShipInfo.Instance && PLAbyssShipInfo.Instance.Map != null && PLAbyssShipInfo.Instance.Map.ShowOnScreen)
			{
				camera.cullingMask = 0;
			}
			else if ((bool)PLTabMenu.Instance.Starmap && PLTabMenu.Instance.Starmap.IsActive)
			{
				camera.cullingMask = 262144;
			}
			else if (PLCameraSystem.Instance.CurrentCameraMode.IsMainCameraLayerEnabled() && !flag)
			{
				camera.cullingMask = PLCameraSystem.Instance.CurrentCameraMode.GetMainCameraLayerCullingMask();
			}
			else
			{
				camera.cullingMask = 0;
			}
			// Applied after the chain, so a fully faded-in warp object (alpha 0.999 or more)
			// blanks the main cameras unless the starmap is open.
			if (!PLTabMenu.Instance.Starmap.IsActive && (bool)PLEncounterManager.Instance.PlayerShip && PLEncounterManager.Instance.PlayerShip.WarpObjectAlpha >= 0.999f)
			{
				camera.cullingMask = 0;
			}
			// The mode's ranges are fetched even when the starmap then replaces them with the
			// fixed 0.02..200 range.
			PLCameraSystem.Instance.CurrentCameraMode.GetMainCameraLayerClipRanges(out nearPlane, out farPlane);
			if (PLTabMenu.Instance.Starmap.IsActive)
			{
				camera.nearClipPlane = 0.02f;
				camera.farClipPlane = 200f;
			}
			else
			{
				camera.nearClipPlane = nearPlane;
				camera.farClipPlane = farPlane;
			}
		}
		Camera[] warpCameras = WarpCameras;
		foreach (Camera camera2 in warpCameras)
		{
			// Warp cameras render only while the player ship is in warp and the starmap is closed.
			camera2.enabled = PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp && !PLStarmap.Instance.IsActive;
			if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				camera2.fieldOfView = PLCameraSystem.Instance.CurrentCameraMode.GetFOV(isMainCamera: true);
			}
			camera2.layerCullSpherical = PLCameraSystem.Instance.CurrentCameraMode.GetLayerCullSpherical(isMainCamera: true);
		}
		// Checked at most once every 5 seconds; the "VRRenderScale" option is applied only when it
		// differs from the current scale by more than 0.001.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled && Time.time - LastEditedCameraScaleTime > 5f)
		{
			LastEditedCameraScaleTime = Time.time;
			if (Mathf.Abs(XRSettings.eyeTextureResolutionScale - PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VRRenderScale")) > 0.001f)
			{
				XRSettings.eyeTextureResolutionScale = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VRRenderScale");
			}
		}
		Camera[] localPawnCameras = LocalPawnCameras;
		foreach (Camera camera3 in localPawnCameras)
		{
			if ((bool)camera3)
			{
				camera3.layerCullSpherical = PLCameraSystem.Instance.CurrentCameraMode.GetLayerCullSpherical(isMainCamera: false);
				if (camera3.useOcclusionCulling == PLSteamVR_AllPlatforms.XRSettingsenabled)
				{
					camera3.useOcclusionCulling = !PLSteamVR_AllPlatforms.XRSettingsenabled;
				}
				// Same priority order as the main cameras. In the mode branch, 8 is OR'd onto the
				// mode's mask, and in the starmap branch the mask depends on XR.
				if (PLCameraSystem.Instance.IsVideoPlayer_Playing())
				{
					camera3.cullingMask = 0;
				}
				else if ((bool)PLAbyssShipInfo.Instance && PLAbyssShipInfo.Instance.Map != null && PLAbyssShipInfo.Instance.Map.ShowOnScreen)
				{
					camera3.cullingMask = 64;
				}
				else if (PLTabMenu.Instance.Starmap.IsActive)
				{
					if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
					{
						camera3.cullingMask = 8;
					}
					else
					{
						camera3.cullingMask = 16777224;
					}
				}
				else if (PLCameraSystem.Instance.CurrentCameraMode.IsLocalPawnLayerEnabled() && !flag)
				{
					camera3.cullingMask = PLCameraSystem.Instance.CurrentCameraMode.GetLocalPawnCameraCullingMask() | 8;
				}
				else
				{
					camera3.cullingMask = 0;
				}
				// While the pawn appearance or class selection menu is shown, the extra bits are
				// OR'd in and, outside XR, the FOV comes from the menu regardless of OverrideFOV.
				if (PLUIPawnAppearanceMenu.Instance.Visuals.activeSelf || PLUIClassSelectionMenu.Instance.Visuals.activeSelf)
				{
					camera3.cullingMask |= 8388608;
					if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
					{
						camera3.fieldOfView = PLUIPawnAppearanceMenu.Instance.GetTargetFOVForMenu();
					}
				}
				else if (!PLSteamVR_AllPlatforms.XRSettingsenabled && OverrideFOV)
				{
					camera3.fieldOfView = PLCameraSystem.Instance.CurrentCameraMode.GetFOV(isMainCamera: false);
				}
				PLCameraSystem.Instance.CurrentCameraMode.GetLocalPawnLayerClipRanges(out nearPlane, out farPlane);
				camera3.nearClipPlane = nearPlane;
				camera3.farClipPlane = farPlane;
			}
		}
		AtmoSettings atmoSettings = null;
		// The player's current interior atmosphere is preferred; the pawn's MyCurrentTLI
		// atmosphere is used only when there is no interior.
		if (PLNetworkManager.Instance.ViewedPawn != null)
		{
			if (PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior != null)
			{
				atmoSettings = PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior.AtmoSettings;
			}
			else if (PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI != null)
			{
				atmoSettings = PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI.AtmoSettings;
			}
		}
		PLPostProcessDistort[] postProcessDistort = PostProcessDistort;
		foreach (PLPostProcessDistort pLPostProcessDistort in postProcessDistort)
		{
			if (!pLPostProcessDistort)
			{
				continue;
			}
			// Temperature starts at 1 and acid at false, so with no atmosphere or in XR the effect
			// is disabled.
			float num4 = 1f;
			bool flag2 = false;
			if ((bool)PLNetworkManager.Instance.ViewedPawn && atmoSettings != null && (bool)PLNetworkManager.Instance.ViewedPawn.GetPlayer() && !PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				num4 = atmoSettings.CalculateTempAtPosition(PLNetworkManager.Instance.ViewedPawn.transform.position, PLNetworkManager.Instance.ViewedPawn.GetPlayer());
				flag2 = atmoSettings.CalculateAcidAtPosition(PLNetworkManager.Instance.ViewedPawn.transform.position, PLNetworkManager.Instance.ViewedPawn.GetPlayer());
				// Only the last three fog volumes in PLAbyssFogVolume.All are sampled: with 5
				// volumes j runs from 2 to 4, and with 2 from 0. Each adds Temp_Boost * strength *
				// 1.5.
				for (int j = Mathf.Clamp(PLAbyssFogVolume.All.Count - 3, 0, int.MaxValue); j < PLAbyssFogVolume.All.Count; j++)
				{
					float num5 = PLAbyssFogVolume.All[j].CalculateStrengthAtPosition(pLPostProcessDistort.transform.position);
					if (num5 > 0f)
					{
						num4 += PLAbyssFogVolume.All[j].Temp_Boost * num5 * 1.5f;
					}
				}
			}
			// Distortion starts above temperature 1.5 and grows by 0.1 per degree, so 4 gives
			// 0.25. Acid alone enables it and adds 0.025 on top.
			pLPostProcessDistort.enabled = flag2 || num4 > 1.5f;
			pLPostProcessDistort.DistortAmt = Mathf.Clamp01((num4 - 1.5f) * 0.100000001f);
			if (flag2)
			{
				pLPostProcessDistort.DistortAmt += 0.025f;
			}
		}
		PLPostProcessVignette[] postProcessVignette = PostProcessVignette;
		foreach (PLPostProcessVignette obj in postProcessVignette)
		{
			if (!obj)
			{
				continue;
			}
			obj.VignetteSaturation = PLCameraSystem.Instance.CurrentCameraMode.GetVignetteSaturation();
			// Brightness adds half the option value, capped to 0..0.5, on top of the mode's
			// exposure boost.
			float value = PLCameraSystem.Instance.CurrentCameraMode.GetExposureBoost() + Mathf.Clamp(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("Brightness") * 0.5f, 0f, 0.5f);
			float value2 = PLCameraSystem.Instance.CurrentCameraMode.GetVignetteAmount();
			Color value3 = PLCameraSystem.Instance.CurrentCameraMode.GetVignetteColor();
			float value4 = PLCameraSystem.Instance.CurrentCameraMode.GetVignetteSize();
			if ((bool)PLEncounterManager.Instance.PlayerShip && PLServer.Instance != null)
			{
				// Seconds since the last blind-warp start, from estimated server time. The
				// exposure drop is -5*(1-clamp01(1.2s))^2: -5 at 0 s, -0.8 at 0.5 s, and 0 from
				// about 0.83 s on.
				float num6 = ((long)PLServer.Instance.GetEstimatedServerMs() - (long)PLEncounterManager.Instance.PlayerShip.LastBeginBlindWarpServerTime) * 0.001f;
				value += -5f * Mathf.Pow(1f - Mathf.Clamp01(num6 * 1.2f), 2f);
			}
			if (PLSteamVR_AllPlatforms.XRSettingsenabled && (bool)PLNetworkManager.Instance.MyLocalPawn && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("MotionVignette") == "1")
			{
				// Linear speed (units/s) and angular speed (degrees/s) of the pawn camera offset
				// since the previous frame; both are 0 when smoothDeltaTime is not positive.
				float num7 = (Time.smoothDeltaTime > 0f) ? ((PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameraOffset.position - lastCameraPosition).magnitude / Time.smoothDeltaTime) : 0f;
				float num8 = (Time.smoothDeltaTime > 0f) ? (Quaternion.Angle(PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameraOffset.rotation, lastCameraRotation) / Time.smoothDeltaTime) : 0f;
				// Motion weight, for example 2 units/s and 1 degree/s giving 0.6 + 0.1 = 0.7. It
				// darkens exposure (floored at 0), widens and strengthens the vignette, and pulls
				// its colour toward black.
				float num9 = Mathf.Clamp01(num7 * 0.3f + num8 * 0.100000001f);
				value -= num9;
				value4 += num9;
				value2 += num9 * 1.5f;
				value3 = Color.Lerp(value3, Color.black, num9);
				if (value < 0f)
				{
					value = 0f;
				}
			}
			bool flag3 = (bool)PLNetworkManager.Instance.MyLocalPawn && (bool)PLNetworkManager.Instance.MyLocalPawn.CurrentShip && PLNetworkManager.Instance.MyLocalPawn.CurrentShip.GetIsCloakingSystemActive();
			flag3 |= (bool)PLNetworkManager.Instance.MyLocalPawn && PLNetworkManager.Instance.MyLocalPawn.Cloaked;
			// Only one adjustment applies: XR quadruples the size, or cloaking turns a near-black
			// vignette (RGB sum below 0.02) blue, or the chair sets amount and size from its
			// layer.
			if (PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				value4 *= 4f;
			}
			else if (flag3)
			{
				if (value3.r + value3.g + value3.b < 0.02f)
				{
					value3 = Color.blue;
					value4 = 0.8f;
					value2 = Mathf.Max(value2, 0.8f);
				}
			}
			else if ((bool)PLLCChair.Instance && PLLCChair.Instance.PlayerIDInChair == PLNetworkManager.Instance.LocalPlayerID && (bool)PLLCChairUI.Instance)
			{
				// Chair vignette weakens with depth: CurrentLayer 5 gives amount 8 - 3 = 5 and
				// size 3 - 1 = 2.
				value2 = 8f - PLLCChairUI.Instance.CurrentLayer * 0.6f;
				value4 = 3f - PLLCChairUI.Instance.CurrentLayer * 0.2f;
				value3 = Color.black;
			}
			// A paused game (timeScale 0) darkens exposure by 1. The blends below use deltaTime,
			// which is 0 while paused, so this offset only shows once time resumes.
			if (Time.timeScale == 0f)
			{
				value -= 1f;
			}
			// Each value moves a fraction deltaTime*11 toward its target, about 0.18 per frame at
			// 60 fps, clamped so a long frame snaps to the target.
			obj.ExposureBoost = Mathf.Lerp(obj.ExposureBoost, value, Mathf.Clamp01(Time.deltaTime * 11f));
			obj.VignetteAmount = Mathf.Lerp(obj.VignetteAmount, value2, Mathf.Clamp01(Time.deltaTime * 11f));
			obj.VignetteColor = Color.Lerp(obj.VignetteColor, value3, Mathf.Clamp01(Time.deltaTime * 11f));
			obj.VignetteSize = Mathf.Lerp(obj.VignetteSize, value4, Mathf.Clamp01(Time.deltaTime * 11f));
			// The effect stays enabled while exposure differs from 0 or the amount exceeds 0.001,
			// and is disabled once both settle near zero.
			if (Mathf.Abs(obj.ExposureBoost) > 0.001f || !(obj.VignetteAmount <= 0.001f))
			{
				if (!obj.enabled)
				{
					obj.enabled = true;
				}
			}
			else if ((bool)obj && obj.enabled)
			{
				obj.enabled = false;
			}
		}
		// Stored after the vignette loop so the next frame's motion is measured from this pose.
		lastCameraPosition = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameraOffset.position;
		lastCameraRotation = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameraOffset.rotation;
	}
}
