/*
 * Defines the base camera mode that the camera sub-system asks each frame for layer switches, clip
 * planes, culling masks, field of view, skybox and vignette or exposure values. Most queries first
 * ask the current encounter's GetCPEI() object when PLEncounterManager.Instance and that object
 * exist, and otherwise return built-in defaults. Vignette, saturation and exposure values come
 * from the viewed pawn's smoothed (Lerped) fields. Derived modes override the virtual hooks:
 * BeginMode and EndMode around a mode switch, Tick and LastMinuteCameraUpdate for per-frame work,
 * and GetModeString to identify themselves.
 */
using UnityEngine;

public class PLCameraMode
{
	/// <summary>
	/// Per-mode switches that all start on; this class only declares them.
	/// </summary>
	public bool BloomEnabledInThisMode = true;

	public bool OutlinesEnabledInThisMode = true;

	public bool SunShaftsEnabledInThisMode = true;

	public bool ShouldInheritRotation = true;

	public virtual void BeginMode(PLCameraSystem inSys)
	{
	}

	public virtual void EndMode(PLCameraSystem inSys)
	{
	}

	public virtual bool ShouldShowInterior()
	{
		return false;
	}

	/// <summary>
	/// Flares are occluded on the exterior raycast layer exactly when the interior is hidden, so
	/// with the base ShouldShowInterior returning false they are occluded.
	/// </summary>
	public virtual bool ShouldOccludeFlaresOnExteriorRaycastLayer()
	{
		return !ShouldShowInterior();
	}

	public virtual void LastMinuteCameraUpdate()
	{
	}

	public virtual bool IsMainCameraLayerEnabled()
	{
		if ((bool)PLEncounterManager.Instance && PLEncounterManager.Instance.GetCPEI() != null)
		{
			return PLEncounterManager.Instance.GetCPEI().IsMainCameraLayerEnabled();
		}
		return true;
	}

	public virtual bool IsLocalPawnLayerEnabled()
	{
		if ((bool)PLEncounterManager.Instance && PLEncounterManager.Instance.GetCPEI() != null)
		{
			return PLEncounterManager.Instance.GetCPEI().IsLocalPawnLayerEnabled();
		}
		return true;
	}

	public virtual void GetMainCameraLayerClipRanges(out float outNearPlane, out float outFarPlane)
	{
		if ((bool)PLEncounterManager.Instance && PLEncounterManager.Instance.GetCPEI() != null)
		{
			PLEncounterManager.Instance.GetCPEI().GetMainCameraLayerClipRanges(out var nearClipPlane, out var farClipPlane);
			outNearPlane = nearClipPlane;
			outFarPlane = farClipPlane;
		}
		else
		{
			// Fallback main-layer range when no encounter supplies one: a far plane of 35000
			// covers distant exterior scenery.
			outNearPlane = 0.5f;
			outFarPlane = 35000f;
		}
	}

	public virtual void GetLocalPawnLayerClipRanges(out float outNearPlane, out float outFarPlane)
	{
		if ((bool)PLEncounterManager.Instance && PLEncounterManager.Instance.GetCPEI() != null)
		{
			PLEncounterManager.Instance.GetCPEI().GetLocalPawnLayerClipRanges(out var nearClipPlane, out var farClipPlane);
			outNearPlane = nearClipPlane;
			outFarPlane = farClipPlane;
		}
		else
		{
			// Fallback local-pawn range: a near plane of 0.02 keeps close first-person geometry
			// from being clipped, and 200 bounds it.
			outNearPlane = 0.02f;
			outFarPlane = 200f;
		}
	}

	/// <summary>
	/// Picks a mask in priority order: the encounter's override, then a planet mask, then a warp
	/// mask, then the default mask. "On planet" comes from the cutscene camera while a cutscene
	/// drives the view, otherwise from the viewed pawn's player.
	/// </summary>
	public virtual int GetMainCameraLayerCullingMask()
	{
		if ((bool)PLEncounterManager.Instance && PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().ShouldOverrideMainCameraCullingLayer())
		{
			return PLEncounterManager.Instance.GetCPEI().MainCameraCullingLayerOverride();
		}
		bool flag = false;
		if (PLCameraSystem.Instance.IsCameraControlledByCutscene())
		{
			flag = PLCameraSystem.Instance.IsCutsceneCameraShowingPlanet();
		}
		else
		{
			flag = (bool)PLNetworkManager.Instance && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet;
			// In an ACADEMY sector the planet mask is used only when this mode reports
			// "LocalPawn". The base mode reports "None", so it gets false here.
			if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.ACADEMY)
			{
				flag = GetModeString() == "LocalPawn";
			}
		}
		if (flag)
		{
			return -2147466240;
		}
		// Warp mask applies once the player ship's WarpObjectAlpha reaches 0.99, which is slightly
		// below the 0.999 threshold at which the sub-system clears the mask entirely.
		if ((bool)PLEncounterManager.Instance.PlayerShip && PLEncounterManager.Instance.PlayerShip.WarpObjectAlpha >= 0.99f)
		{
			return 38277248;
		}
		// The 132 bits are OR'd onto the default mask only while the volumetric-light camera is
		// off.
		int num = 132;
		if (PLCameraSystem.Instance.CurrentSubSystem.VolLightLayerCamera.enabled)
		{
			num = 0;
		}
		return 38277121 | num;
	}

	/// <summary>
	/// Same override-then-planet choice as the main mask, but with no ACADEMY sector check and no
	/// warp case.
	/// </summary>
	public virtual int GetLocalPawnCameraCullingMask()
	{
		if ((bool)PLEncounterManager.Instance && PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().ShouldOverrideLocalPawnCameraCullingLayer())
		{
			return PLEncounterManager.Instance.GetCPEI().LocalPawnCameraCullingLayerOverride();
		}
		bool flag = false;
		if (PLCameraSystem.Instance.IsCameraControlledByCutscene())
		{
			flag = PLCameraSystem.Instance.IsCutsceneCameraShowingPlanet();
		}
		else
		{
			flag = (bool)PLNetworkManager.Instance && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet;
		}
		if (flag)
		{
			return 16777472;
		}
		return 16787778;
	}

	public virtual float GetFOV(bool isMainCamera)
	{
		// The "FieldOfView" option is read as an int and widened to float. The base mode uses it
		// for both cameras, ignoring isMainCamera.
		return PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("FieldOfView");
	}

	public virtual bool GetLayerCullSpherical(bool isMainCamera)
	{
		return true;
	}

	public virtual Material GetSkyboxMaterial()
	{
		if ((bool)PLEncounterManager.Instance && PLEncounterManager.Instance.GetCPEI() != null)
		{
			return PLEncounterManager.Instance.GetCPEI().GetSkyboxMaterial();
		}
		// Without an encounter object, the main-menu skybox is used.
		return PLGlobal.Instance.MainMenuSkyboxMaterial;
	}

	public float GetVignetteAmount()
	{
		if (PLNetworkManager.Instance.ViewedPawn != null)
		{
			// Scaled to 60%, so a pawn value of 1 gives 0.6. With no viewed pawn there is no
			// vignette (0).
			return PLNetworkManager.Instance.ViewedPawn.LerpedVignetteAmount * 0.6f;
		}
		return 0f;
	}

	public float GetVignetteSize()
	{
		if (PLNetworkManager.Instance.ViewedPawn != null)
		{
			return PLNetworkManager.Instance.ViewedPawn.LerpedVignetteSize;
		}
		// Neutral defaults with no viewed pawn: size 1 and, below, black colour and saturation 1.
		return 1f;
	}

	public Color GetVignetteColor()
	{
		if (PLNetworkManager.Instance.ViewedPawn != null)
		{
			return PLNetworkManager.Instance.ViewedPawn.LerpedVignetteColor;
		}
		return Color.black;
	}

	public float GetVignetteSaturation()
	{
		if (PLNetworkManager.Instance.ViewedPawn != null)
		{
			return PLNetworkManager.Instance.ViewedPawn.LerpedSaturationAmount;
		}
		return 1f;
	}

	/// <summary>
	/// An encounter override takes precedence over the pawn's smoothed boost; with neither
	/// available the boost is 0.
	/// </summary>
	public float GetExposureBoost()
	{
		if (PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().ShouldOverrideExposureBoost())
		{
			return PLEncounterManager.Instance.GetCPEI().OverrideExposureBoost();
		}
		if (PLNetworkManager.Instance.ViewedPawn != null)
		{
			return PLNetworkManager.Instance.ViewedPawn.LerpedExposureBoost;
		}
		return 0f;
	}

	public virtual void UpdateCameraSystem(PLCameraSystem inSys)
	{
		// Clears the camera system's current transform through SetCurrentTransformBoth(null).
		inSys.SetCurrentTransformBoth(null);
		if (inSys.CurrentSubSystem != null)
		{
			Camera[] mainCameras = inSys.CurrentSubSystem.MainCameras;
			foreach (Camera camera in mainCameras)
			{
			}
			mainCameras = inSys.CurrentSubSystem.LocalPawnCameras;
			foreach (Camera camera2 in mainCameras)
			{
			}
		}
	}

	public virtual Camera GetACamera(PLCameraSystem inSys)
	{
		// Returns element 0, so the current sub-system must hold at least one local-pawn camera.
		return inSys.CurrentSubSystem.LocalPawnCameras[0];
	}

	public virtual void Tick(PLCameraSystem inSys)
	{
	}

	public virtual bool ShouldShowLateFog()
	{
		return true;
	}

	public virtual bool ShouldShowLateSunShafts()
	{
		return false;
	}

	public virtual string GetModeString()
	{
		// Compared by GetMainCameraLayerCullingMask against "LocalPawn" in ACADEMY sectors.
		return "None";
	}
}
