/*
 * Planet encounter on level 82 that keeps a shared clock and uses it to drift a far camera layer.
 * Update syncs secondsOffset from the server's estimated time, advances it by frame time between
 * syncs and wraps it into 0 to 610 seconds. When the base reports that the local pawn culling
 * layer is overridden, the encounter supplies fixed culling masks and clip ranges. In that case it
 * also drives the camera itself: the far transform is anchored at TrainStart and offset by the
 * pawn's position relative to TrainRoot plus a sideways shift that grows with the clock. InitGame
 * must find both scene objects first.
 */
using UnityEngine;

public class PLSnowTrainEncounter : PLPersistantPlanetEncounterInstance
{
	private GameObject TrainStart;

	private GameObject TrainRoot;

	/// <summary>
	/// Seconds on the shared clock, wrapped into 0 to 610; they drive the far camera's sideways
	/// drift.
	/// </summary>
	private float secondsOffset;

	/// <summary>
	/// Clock value captured by F10 in internal builds. Subtracting it from secondsOffset restarts
	/// the drift from zero at that moment.
	/// </summary>
	private float secondaryOffset;

	/// <summary>
	/// Forces a server sync on the first Update after construction.
	/// </summary>
	private bool firstSync = true;

	public PLSnowTrainEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 82;
		firstSync = true;
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		// Both objects are looked up by name in the loaded scene. UpdateCameraSystemOverride uses
		// TrainRoot, so the scene needs an object with that name.
		TrainStart = GameObject.Find("TrainStart");
		TrainRoot = GameObject.Find("TrainRoot");
	}

	public override int LocalPawnCameraCullingLayerOverride()
	{
		return 16794880;
	}

	public override int MainCameraCullingLayerOverride()
	{
		return int.MinValue;
	}

	/// <summary>
	/// The camera override and both clip-range overrides below apply only while the base reports
	/// that the local pawn culling layer is overridden.
	/// </summary>
	public override bool ShouldOverrideUpdateCameraSystem()
	{
		return ShouldOverrideLocalPawnCameraCullingLayer();
	}

	public override bool ShouldSortPlanetLayers()
	{
		return false;
	}

	public override void GetLocalPawnLayerClipRanges(out float outNearPlane, out float outFarPlane)
	{
		if (ShouldOverrideLocalPawnCameraCullingLayer())
		{
			outNearPlane = 0.03f;
			outFarPlane = 1000f;
		}
		else
		{
			base.GetLocalPawnLayerClipRanges(out outNearPlane, out outFarPlane);
		}
	}

	public override void GetMainCameraLayerClipRanges(out float outNearPlane, out float outFarPlane)
	{
		if (ShouldOverrideLocalPawnCameraCullingLayer())
		{
			outNearPlane = 0.05f;
			outFarPlane = 2500f;
		}
		else
		{
			base.GetMainCameraLayerClipRanges(out outNearPlane, out outFarPlane);
		}
	}

	public override void Update()
	{
		base.Update();
		if ((bool)PlayerInEncounter)
		{
			if ((bool)PLNetworkManager.Instance.IsInternalBuild && Input.GetKeyDown(KeyCode.F10))
			{
				secondaryOffset = secondsOffset;
			}
			// Resyncs from the server on the first frame and with a 2-in-1000 chance on later
			// frames; otherwise the clock advances by frame time.
			if (UnityEngine.Random.Range(0, 1000) < 2 || firstSync)
			{
				firstSync = false;
				// Masks the estimated server milliseconds to a non-negative 31-bit value and
				// converts it to seconds. Example: 1,000,000 ms gives 1000 s, which the modulo
				// below wraps to 390.
				secondsOffset = (float)((PLServer.Instance.GetEstimatedServerMs() & 2147483647L) / 1000.0);
			}
			else
			{
				secondsOffset += Time.deltaTime;
			}
			secondsOffset %= 610f;
		}
	}

	public override void UpdateCameraSystemOverride(PLCameraSystem inSys)
	{
		Transform transform = null;
		if (PLNetworkManager.Instance.ViewedPawn != null)
		{
			transform = PLNetworkManager.Instance.ViewedPawn.PawnCamera;
		}
		if (transform == null || PLServer.Instance == null)
		{
			return;
		}
		// While the custom pawn menu is on top, the viewed pawn becomes that menu's player pawn.
		if (PLNetworkManager.Instance.MainMenu.ContainsActiveMenuOfType(typeof(PLCustomPawnMenu)))
		{
			PLCustomPawnMenu pLCustomPawnMenu = PLNetworkManager.Instance.MainMenu.GetTopActiveMenu() as PLCustomPawnMenu;
			if (pLCustomPawnMenu != null && pLCustomPawnMenu.MyPlayer != null && pLCustomPawnMenu.MyPlayer.GetPawn() != null)
			{
				PLNetworkManager.Instance.ViewedPawn = pLCustomPawnMenu.MyPlayer.GetPawn();
			}
		}
		// In exterior view, the camera uses the custom appearance camera of the last targeted
		// player, or of the local pawn if there is none.
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.ExteriorViewActive())
		{
			if (PLCustomPawnMenu.LastTargetedPlayer != null && PLCustomPawnMenu.LastTargetedPlayer.GetPawn() != null)
			{
				transform = PLCustomPawnMenu.LastTargetedPlayer.GetPawn().PawnCustomAppearanceCamera;
			}
			else
			{
				transform = PLNetworkManager.Instance.MyLocalPawn.PawnCustomAppearanceCamera;
			}
		}
		QualitySettings.shadowDistance = 800f;
		if (!(PLNetworkManager.Instance.ViewedPawn != null))
		{
			return;
		}
		// The near transform is cleared, and the far one is anchored at TrainStart only when that
		// object was found.
		inSys.CurrentTransformNear = null;
		if (TrainStart != null)
		{
			inSys.CurrentTransformFar = TrainStart.transform;
		}
		if (PLNetworkManager.Instance.ViewedPawn.MyController != null)
		{
			PLNetworkManager.Instance.ViewedPawn.MyController.LateCameraChildTransformUpdate();
		}
		if (PLNetworkManager.Instance.ViewedPawn.CameraRotationPoint != null)
		{
			PLNetworkManager.Instance.ViewedPawn.CameraRotationPoint.transform.localRotation = Quaternion.Euler(-1f * PLNetworkManager.Instance.ViewedPawn.CameraRotationScale * PLNetworkManager.Instance.ViewedPawn.VerticalMouseLook.RotationY, 0f, 0f);
			inSys.CurrentTransformPositionOffsetNear = transform.position;
			inSys.CurrentTransformRotationOffsetNear = transform.rotation;
		}
		// Example: a pawn 40 units along TrainRoot's x axis gives a far offset of 1 unit, and with
		// 10 seconds on the clock the far camera shifts a further 50 units in x.
		Vector3 a = TrainRoot.transform.InverseTransformPoint(PLNetworkManager.Instance.ViewedPawn.transform.position) * 0.025f;
		// num goes negative once secondsOffset wraps below a captured secondaryOffset.
		float num = secondsOffset - secondaryOffset;
		inSys.CurrentTransformPositionOffsetFar = a + new Vector3(num * 5f, 0f, 0f);
		inSys.CurrentTransformRotationOffsetFar = transform.rotation;
	}
}
