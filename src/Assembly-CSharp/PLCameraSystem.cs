/*
 * Runs the game's cameras as a singleton that persists across scene loads. It places a near rig
 * (local pawn cameras) and a far rig (main cameras), plays full-screen video clips with XML
 * subtitles, and tracks a cutscene PlayableDirector. Camera modes write the Near/Far transform and
 * offset fields, which RepositionCameras turns into rig poses; cutscenes, the starmap and the
 * abyss map can override those poses. Update ticks the mode and handles video, VR pointer rays,
 * hand lasers and controller visuals. LateUpdate places the rigs, then sets audio listener
 * positions, flares, tracking origin and the post-process effects. Fog starts from
 * PLEncounterManager's GetCPEI values, is pushed by smoke, acid atmosphere and fog control
 * volumes, and is then written to the late and regular fog effects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.Video;
using UnityEngine.XR;
using UnityStandardAssets.CinematicEffects;
using UnityStandardAssets.ImageEffects;
using Valve.VR;

/// <summary>
/// Instance is set again in Awake, Start, Update and LateUpdate, so the copy that ran one of these
/// most recently is the one other code sees.
/// </summary>
public class PLCameraSystem : MonoBehaviour
{
	/// <summary>
	/// Hooked to VideoPlayer.loopPointReached in Start. It forwards to the callback from the most
	/// recent SetCurrentlyPlayingVideoClip call, and does nothing when that call passed none.
	/// </summary>
	private void ClipCompleted(VideoPlayer source)
	{
		if (this.OnCompletedClipEvent != null)
		{
			this.OnCompletedClipEvent();
		}
	}

	/// <summary>
	/// Starts the clip from time zero and places the player at UIAttach. It stores the skip and
	/// reflection flags and the completion callback, then rebuilds CurrentlyLoadedLines from an XML
	/// text asset under Resources/Subtitles. Each call replaces the previous callback and
	/// subtitles, including when the arguments are null.
	/// </summary>
	public void SetCurrentlyPlayingVideoClip(VideoClip clip, VideoClip clip_vp8, bool skipOnClick, string subtitleFile = null, bool reflectionEffect = false, PLCameraSystem.ClipCompletedEvent completedEvent = null)
	{
		this.CurrentlyPlayingVideoClip = clip;
		this.VideoPlayer.clip = this.CurrentlyPlayingVideoClip;
		this.VideoPlayer.time = 0.0;
		this.VideoPlayer.Play();
		this.VideoPlayer.gameObject.layer = 3;
		this.SkipOnClick_VideoClip = skipOnClick;
		this.ReflectionEffect_VideoClip = reflectionEffect;
		this.VideoPlayer.transform.position = this.UIAttach.position;
		this.VideoPlayer.transform.rotation = this.UIAttach.rotation;
		this.OnCompletedClipEvent = completedEvent;
		// The lines are cleared before parsing. With no subtitle file, a missing asset or empty
		// text, the list stays empty and the previous clip's lines do not carry over.
		this.CurrentlyLoadedLines.Clear();
		if (!string.IsNullOrEmpty(subtitleFile))
		{
			XmlDocument xmlDocument = new XmlDocument();
			TextAsset textAsset = Resources.Load("Subtitles/" + subtitleFile) as TextAsset;
			// If the asset is missing or empty, the document is never loaded, DocumentElement
			// stays null and the loop is skipped. Malformed XML makes LoadXml throw, and by then
			// the clip is already playing.
			if (textAsset != null && !string.IsNullOrEmpty(textAsset.text))
			{
				xmlDocument.LoadXml(textAsset.text);
			}
			if (xmlDocument.DocumentElement != null)
			{
				foreach (object obj in xmlDocument.DocumentElement.ChildNodes)
				{
					XmlNode xmlNode = (XmlNode)obj;
					// Only direct children of the root named line are read. For example, a line
					// element with start 2.5 and duration 3 gives TimeStart 2.5 and Duration 3,
					// and its inner text becomes Line. A missing attribute leaves that value at 0.
					if (xmlNode.Name == "line")
					{
						XmlNode namedItem = xmlNode.Attributes.GetNamedItem("start");
						XmlNode namedItem2 = xmlNode.Attributes.GetNamedItem("duration");
						PLCameraSystem.SubtitleLine subtitleLine = new PLCameraSystem.SubtitleLine();
						subtitleLine.Line = xmlNode.InnerText;
						PLLocalize.Instance.GetMappedStringID_FromEnglish(subtitleLine.Line, subtitleLine.Line, "", LocalizationStringType.E_INGAME);
						if (namedItem != null)
						{
							// Invariant culture always treats a dot as the decimal separator, so
							// 2.5 parses as 2.5 even under a locale that uses commas. A
							// non-numeric value throws FormatException.
							subtitleLine.TimeStart = float.Parse(namedItem.Value, CultureInfo.InvariantCulture);
						}
						if (namedItem2 != null)
						{
							subtitleLine.Duration = float.Parse(namedItem2.Value, CultureInfo.InvariantCulture);
						}
						this.CurrentlyLoadedLines.Add(subtitleLine);
					}
				}
			}
		}
	}

	/// <summary>
	/// Records the director and its optional camera context, and switches on the camera transform
	/// so RepositionCameras can follow it. RepositionCameras needs only the director to override
	/// the mode, while IsCameraControlledByCutscene also needs the camera transform.
	/// </summary>
	public void SetCurrentPlayingDirector(PlayableDirector director, Transform cameraTransform = null, PLTeleportationLocationInstance tli = null, PLInterior interior = null, PLCinematicVolume volume = null)
	{
		this.m_CurrentPlayingDirector = director;
		this.CurrentPlayingDirector_CameraTransform = cameraTransform;
		this.CurrentPlayingDirector_CameraTLI = tli;
		this.CurrentPlayingDirector_CameraInterior = interior;
		this.CurrentPlayingDirector_Volume = volume;
		if (this.CurrentPlayingDirector_CameraTransform != null)
		{
			this.CurrentPlayingDirector_CameraTransform.gameObject.SetActive(true);
		}
	}

	public bool IsVideoPlayer_Playing()
	{
		return this.VideoPlayer.isPlaying;
	}

	public bool IsVideoPlayer_Playing_And_Wants_Reflection()
	{
		return this.ReflectionEffect_VideoClip && this.IsVideoPlayer_Playing();
	}

	public bool IsCameraControlledByCutscene()
	{
		return this.m_CurrentPlayingDirector != null && this.CurrentPlayingDirector_CameraTransform != null;
	}

	/// <summary>
	/// True only when a teleportation location instance was passed with the cutscene and its
	/// MyShipInfo is null. It is false when no such instance was given.
	/// </summary>
	public bool IsCutsceneCameraShowingPlanet()
	{
		return this.CurrentPlayingDirector_CameraTLI != null && this.CurrentPlayingDirector_CameraTLI.MyShipInfo == null;
	}

	/// <summary>
	/// In RepositionCameras the Near values drive LocalPawnCameraOffset and the Far values drive
	/// MainCameraOffset. These three helpers give both rigs the same value.
	/// </summary>
	public void SetCurrentTransformBoth(Transform inTransform)
	{
		this.CurrentTransformNear = inTransform;
		this.CurrentTransformFar = inTransform;
	}

	public void SetCurrentTransformPositionOffsetBoth(Vector3 inCurrentTransformPositionOffset)
	{
		this.CurrentTransformPositionOffsetNear = inCurrentTransformPositionOffset;
		this.CurrentTransformPositionOffsetFar = inCurrentTransformPositionOffset;
	}

	public void SetCurrentTransformRotationOffsetBoth(Quaternion inCurrentTransformRotationOffset)
	{
		this.CurrentTransformRotationOffsetNear = inCurrentTransformRotationOffset;
		this.CurrentTransformRotationOffsetFar = inCurrentTransformRotationOffset;
	}

	private void Awake()
	{
		PLCameraSystem.Instance = this;
	}

	private void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		PLCameraSystem.Instance = this;
		this.VideoPlayer.loopPointReached += this.ClipCompleted;
		// Both first cameras are registered with the sound engine, and their IDs are kept in
		// LISTENER0 and LISTENER1. HandleAudioObjectWorldFlip compares against LISTENER1 to pick
		// the main camera. Index 0 requires each camera list to hold at least one camera.
		AkSoundEngine.RegisterGameObj(this.CurrentSubSystem.LocalPawnCameras[0].gameObject);
		AkSoundEngine.RegisterGameObj(this.CurrentSubSystem.MainCameras[0].gameObject);
		PLCameraSystem.LISTENER0 = AkSoundEngine.GetAkGameObjectID(this.CurrentSubSystem.LocalPawnCameras[0].gameObject);
		PLCameraSystem.LISTENER1 = AkSoundEngine.GetAkGameObjectID(this.CurrentSubSystem.MainCameras[0].gameObject);
		// LISTENER0 alone becomes the default listener here. Later in Start, both cameras of the
		// then-current subsystem are added as default listeners.
		AkSoundEngine.SetDefaultListeners(new ulong[]
		{
			PLCameraSystem.LISTENER0
		}, 1U);
		this.LeftHandLaserPS_emissionModule = this.LeftHandLaserPS.emission;
		this.RightHandLaserPS_emissionModule = this.RightHandLaserPS.emission;
		this.SetCurrentTransformPositionOffsetBoth(Vector3.zero);
		this.SetCurrentTransformRotationOffsetBoth(Quaternion.identity);
		// A base PLCameraMode is installed so CurrentCameraMode is non-null before the first
		// Update and LateUpdate. RepositionCameras reads CurrentCameraMode.ShouldInheritRotation
		// without a null check.
		this.ChangeCameraMode(new PLCameraMode());
		string[] commandLineArgs = Environment.GetCommandLineArgs();
		for (int i = 0; i < commandLineArgs.Length; i++)
		{
			UnityEngine.Debug.Log("CLA:" + commandLineArgs[i]);
			// The +ovr_on argument switches to the Rift subsystem: the current subsystem object is
			// deactivated, the Rift one is activated and CurrentSubSystem is repointed. The
			// listeners registered above still belong to the cameras active before the switch,
			// while the AddDefaultListener calls below use the new subsystem.
			if (commandLineArgs[i] == "+ovr_on" && this.CurrentSubSystem != this.RiftSubSystem)
			{
				if (this.CurrentSubSystem.gameObject.activeSelf)
				{
					this.CurrentSubSystem.gameObject.SetActive(false);
				}
				this.RiftSubSystem.gameObject.SetActive(true);
				this.CurrentSubSystem = this.RiftSubSystem;
			}
		}
		// Mesh renderers under both hand roots are gathered once, so renderers added under them
		// later are not in vrControllerVisuals.
		List<MeshRenderer> list = new List<MeshRenderer>();
		list.AddRange(this.LeftHandBaseTransform.GetComponentsInChildren<MeshRenderer>());
		list.AddRange(this.RightHandBaseTransform.GetComponentsInChildren<MeshRenderer>());
		this.vrControllerVisuals = list.ToArray();
		AkSoundEngine.AddDefaultListener(this.CurrentSubSystem.LocalPawnCameras[0].gameObject);
		AkSoundEngine.AddDefaultListener(this.CurrentSubSystem.MainCameras[0].gameObject);
		// Under XR, Update and LateUpdate call into these render models and pose behaviours
		// without always checking for null, so each hand root is expected to carry them.
		this.LeftController_SteamVR_RenderModel = this.LeftHandBaseTransform.GetComponentInChildren<SteamVR_RenderModel>();
		this.RightController_SteamVR_RenderModel = this.RightHandBaseTransform.GetComponentInChildren<SteamVR_RenderModel>();
		this.LeftHandPoser = this.LeftHandBaseTransform.GetComponent<SteamVR_Behaviour_Pose>();
		this.RightHandPoser = this.RightHandBaseTransform.GetComponent<SteamVR_Behaviour_Pose>();
	}

	public bool LocalCamerasCanSeeLayer(int layer)
	{
		// Tests one bit of each culling mask. For layer 5 the bit is 1<<5 = 32, and the result is
		// true if either the main camera or the local pawn camera has that bit set.
		return (this.CurrentSubSystem.MainCameras[0].cullingMask & 1 << layer) != 0 | (this.CurrentSubSystem.LocalPawnCameras[0].cullingMask & 1 << layer) != 0;
	}

	/// <summary>
	/// The old mode's EndMode runs before the new mode's BeginMode. Passing null ends the current
	/// mode and leaves none, after which GetModeString returns an empty string.
	/// </summary>
	public void ChangeCameraMode(PLCameraMode inMode)
	{
		if (this.CurrentCameraMode != null)
		{
			this.CurrentCameraMode.EndMode(this);
		}
		this.CurrentCameraMode = inMode;
		if (this.CurrentCameraMode != null)
		{
			this.CurrentCameraMode.BeginMode(this);
		}
	}

	public string GetModeString()
	{
		if (this.CurrentCameraMode != null)
		{
			return this.CurrentCameraMode.GetModeString();
		}
		return "";
	}

	public bool RiftModeIsEnabled()
	{
		return this.CurrentSubSystem == this.RiftSubSystem;
	}

	/// <summary>
	/// Static entry point. It returns null when there is no instance or no mode; otherwise it
	/// returns the camera the current mode chooses.
	/// </summary>
	public static Camera GetACamera()
	{
		if (PLCameraSystem.Instance != null && PLCameraSystem.Instance.CurrentCameraMode != null)
		{
			return PLCameraSystem.Instance.CurrentCameraMode.GetACamera(PLCameraSystem.Instance);
		}
		return null;
	}

	/// <summary>
	/// Builds the rig poses in stages, and each stage can override the one before. A held director
	/// pins both rigs to its camera with zero offsets; otherwise the mode fills the fields. During
	/// XR video, far copies near. The near transform then sets LocalPawnCameraOffset. The abyss map
	/// or the starmap overrides both rigs; if neither is showing, far sets MainCameraOffset.
	/// Finally, in some XR modes, yaw and floor height are applied again.
	/// </summary>
	public void RepositionCameras()
	{
		if (this.m_CurrentPlayingDirector != null)
		{
			this.CurrentTransformNear = this.CurrentPlayingDirector_CameraTransform;
			this.CurrentTransformFar = this.CurrentPlayingDirector_CameraTransform;
			this.CurrentTransformPositionOffsetNear = Vector3.zero;
			this.CurrentTransformPositionOffsetFar = Vector3.zero;
			this.CurrentTransformRotationOffsetFar = Quaternion.identity;
			this.CurrentTransformRotationOffsetNear = Quaternion.identity;
		}
		else if (this.CurrentCameraMode != null)
		{
			this.CurrentCameraMode.UpdateCameraSystem(this);
		}
		// While a video plays under XR, the far fields copy the near ones, so both rigs receive
		// the same pose below.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled && this.IsVideoPlayer_Playing())
		{
			this.CurrentTransformFar = this.CurrentTransformNear;
			this.CurrentTransformPositionOffsetFar = this.CurrentTransformPositionOffsetNear;
			this.CurrentTransformRotationOffsetFar = this.CurrentTransformRotationOffsetNear;
		}
		// With a transform, the position offset is local to it through TransformPoint. When the
		// mode inherits rotation, the rotation offset is composed after the transform's rotation.
		// Without a transform, the offsets are used directly as world position and rotation.
		if (this.CurrentTransformNear != null)
		{
			this.CurrentSubSystem.LocalPawnCameraOffset.position = this.CurrentTransformNear.TransformPoint(this.CurrentTransformPositionOffsetNear);
			if (this.CurrentCameraMode.ShouldInheritRotation)
			{
				this.CurrentSubSystem.LocalPawnCameraOffset.rotation = this.CurrentTransformNear.rotation * this.CurrentTransformRotationOffsetNear;
			}
			else
			{
				this.CurrentSubSystem.LocalPawnCameraOffset.rotation = this.CurrentTransformRotationOffsetNear;
			}
		}
		else
		{
			this.CurrentSubSystem.LocalPawnCameraOffset.position = this.CurrentTransformPositionOffsetNear;
			this.CurrentSubSystem.LocalPawnCameraOffset.rotation = this.CurrentTransformRotationOffsetNear;
		}
		if (PLAbyssShipInfo.Instance != null && PLAbyssShipInfo.Instance.Map != null && PLAbyssShipInfo.Instance.Map.ShowOnScreen)
		{
			// The camera sits one unit behind the map along its view direction. With
			// CameraRotation (0,0,0) the direction is forward, so the camera lands at the map
			// position minus (0,0,1). Both rigs get this same pose.
			Vector3 vector = Quaternion.Euler(PLAbyssShipInfo.Instance.Map.CameraRotation) * Vector3.forward;
			this.CurrentSubSystem.LocalPawnCameraOffset.position = PLAbyssShipInfo.Instance.Map.transform.position - vector;
			this.CurrentSubSystem.LocalPawnCameraOffset.rotation = Quaternion.Euler(PLAbyssShipInfo.Instance.Map.CameraRotation);
			this.CurrentSubSystem.MainCameraOffset.position = this.CurrentSubSystem.LocalPawnCameraOffset.position;
			this.CurrentSubSystem.MainCameraOffset.rotation = this.CurrentSubSystem.LocalPawnCameraOffset.rotation;
		}
		else if (PLTabMenu.Instance.Starmap.IsActive)
		{
			if (PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				// The starmap offset is divided by 5000, and under XR multiplied by 30. An offset
				// of (5000,0,0) puts the XR cameras at the starmap plus (-30,0,-5). The flat path
				// below gives the starmap plus (-1,0,-0.18).
				Vector3 b = PLStarmap.Instance.StarmapCameraOffset / 5000f * 30f;
				this.CurrentSubSystem.LocalPawnCameraOffset.position = PLStarmap.Instance.transform.position - b - new Vector3(0f, 0f, 5f);
				this.CurrentSubSystem.LocalPawnCameraOffset.rotation = PLStarmap.Instance.transform.rotation;
				this.CurrentSubSystem.MainCameraOffset.position = PLStarmap.Instance.transform.position - b - new Vector3(0f, 0f, 5f);
				this.CurrentSubSystem.MainCameraOffset.rotation = PLStarmap.Instance.transform.rotation;
			}
			else
			{
				this.CurrentSubSystem.LocalPawnCameraOffset.position = PLStarmap.Instance.transform.position - PLStarmap.Instance.StarmapCameraOffset / 5000f - new Vector3(0f, 0f, 0.18f);
				this.CurrentSubSystem.LocalPawnCameraOffset.rotation = PLStarmap.Instance.transform.rotation;
				this.CurrentSubSystem.MainCameraOffset.position = PLStarmap.Instance.transform.position - PLStarmap.Instance.StarmapCameraOffset / 5000f - new Vector3(0f, 0f, 0.18f);
				this.CurrentSubSystem.MainCameraOffset.rotation = PLStarmap.Instance.transform.rotation;
			}
		}
		else if (this.CurrentTransformFar != null)
		{
			this.CurrentSubSystem.MainCameraOffset.position = this.CurrentTransformFar.TransformPoint(this.CurrentTransformPositionOffsetFar);
			if (this.CurrentCameraMode.ShouldInheritRotation)
			{
				this.CurrentSubSystem.MainCameraOffset.rotation = this.CurrentTransformFar.rotation * this.CurrentTransformRotationOffsetFar;
			}
			else
			{
				this.CurrentSubSystem.MainCameraOffset.rotation = this.CurrentTransformRotationOffsetFar;
			}
		}
		else
		{
			this.CurrentSubSystem.MainCameraOffset.position = this.CurrentTransformPositionOffsetFar;
			this.CurrentSubSystem.MainCameraOffset.rotation = this.CurrentTransformRotationOffsetFar;
		}
		PLCameraMode_Pilot plcameraMode_Pilot = this.CurrentCameraMode as PLCameraMode_Pilot;
		// These XR adjustments, and the LastMinuteCameraUpdate call at the end, run only in
		// LocalPawn mode, GameOver mode, or pilot mode with CameraMode value 3.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled && (this.CurrentCameraMode.GetModeString() == "LocalPawn" || this.CurrentCameraMode.GetModeString() == "GameOver" || (plcameraMode_Pilot != null && plcameraMode_Pilot.CameraMode == 3)))
		{
			if (!PLStarmap.Instance.IsActive && !this.IsVideoPlayer_Playing())
			{
				// num is the viewed pawn's horizontal look yaw, or 0 without a pawn. It is applied
				// as a Y rotation after the near and far transform rotations.
				float num = 0f;
				if (PLNetworkManager.Instance.ViewedPawn != null)
				{
					num = PLNetworkManager.Instance.ViewedPawn.HorizontalMouseLook.RotationX;
				}
				// VRSetupType 1 is the value LateUpdate pairs with standing or floor-level
				// tracking. Inside the interior view, the local rig moves to the pawn's floor
				// position. In exterior view it keeps its X and Z and takes only the floor Y. The
				// main rig copies that local position only while the local player is on a planet.
				if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("VRSetupType") == 1)
				{
					if (PLNetworkManager.Instance.ViewedPawn != null)
					{
						if (!PLNetworkManager.Instance.ViewedPawn.ExteriorViewActive())
						{
							this.CurrentSubSystem.LocalPawnCameraOffset.localPosition = PLNetworkManager.Instance.ViewedPawn.GetFloorPos();
							if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.OnPlanet)
							{
								this.CurrentSubSystem.MainCameraOffset.localPosition = this.CurrentSubSystem.LocalPawnCameraOffset.localPosition;
							}
						}
						else
						{
							this.CurrentSubSystem.LocalPawnCameraOffset.localPosition = new Vector3(this.CurrentSubSystem.LocalPawnCameraOffset.position.x, PLNetworkManager.Instance.ViewedPawn.GetFloorPos().y, this.CurrentSubSystem.LocalPawnCameraOffset.position.z);
							if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.OnPlanet)
							{
								this.CurrentSubSystem.MainCameraOffset.localPosition = this.CurrentSubSystem.LocalPawnCameraOffset.localPosition;
							}
						}
					}
					if (this.CurrentTransformNear != null)
					{
						this.CurrentSubSystem.LocalPawnCameraOffset.rotation = this.CurrentTransformNear.rotation * Quaternion.Euler(0f, num, 0f);
					}
					else
					{
						this.CurrentSubSystem.LocalPawnCameraOffset.rotation = Quaternion.Euler(0f, num, 0f);
					}
					if (this.CurrentTransformFar != null)
					{
						this.CurrentSubSystem.MainCameraOffset.rotation = this.CurrentTransformFar.rotation * Quaternion.Euler(0f, num, 0f);
					}
					else
					{
						this.CurrentSubSystem.MainCameraOffset.rotation = Quaternion.Euler(0f, num, 0f);
					}
				}
				else
				{
					if (this.CurrentTransformNear != null)
					{
						this.CurrentSubSystem.LocalPawnCameraOffset.rotation = this.CurrentTransformNear.rotation * Quaternion.Euler(0f, num, 0f);
					}
					else
					{
						this.CurrentSubSystem.LocalPawnCameraOffset.rotation = Quaternion.Euler(0f, num, 0f);
					}
					// Outside setup type 1, the main rig composes the far rotation with the
					// already-yawed local rotation. When both transforms exist the result is Far ×
					// Near × yaw, whereas setup type 1 gives Far × yaw.
					if (this.CurrentTransformFar != null)
					{
						this.CurrentSubSystem.MainCameraOffset.rotation = this.CurrentTransformFar.rotation * this.CurrentSubSystem.LocalPawnCameraOffset.rotation;
					}
					else
					{
						this.CurrentSubSystem.MainCameraOffset.rotation = this.CurrentSubSystem.LocalPawnCameraOffset.rotation;
					}
				}
			}
			this.CurrentCameraMode.LastMinuteCameraUpdate();
		}
	}

	/// <summary>
	/// Late per-frame work shared by the flat and XR paths: tab menu and abyss map positioning, the
	/// outside-world UI abyss elements, flares, local pawn IK, and each liar's dice game's camera
	/// update. Both LateUpdate paths call it after RepositionCameras, so it runs with this frame's
	/// rig poses.
	/// </summary>
	public void SharedNonVRLateCameraUpdate()
	{
		PLTabMenu.Instance.LastMinutePositioning();
		if (PLAbyssShipInfo.Instance != null && PLAbyssShipInfo.Instance.Map != null)
		{
			PLAbyssShipInfo.Instance.Map.LastMinuteUpdate();
		}
		PLUIOutsideWorldUI.Instance.UpdateAbyssElements();
		this.ProFlaresBatch.UpdateFlares();
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.MyIK != null)
		{
			PLNetworkManager.Instance.MyLocalPawn.MyIK.IKUpdate();
		}
		foreach (PLLiarsDiceGame plliarsDiceGame in PLLiarsDiceGame.AllGames)
		{
			if (plliarsDiceGame != null)
			{
				plliarsDiceGame.CameraUpdate();
			}
		}
	}

	/// <summary>
	/// Each hand's position is its controller position minus the head position, rotated by the
	/// local rig's rotation, scaled by LocalPawnIPDScale and added to the local camera's world
	/// position. With an unrotated rig and scale 1, a hand 0.3 to the right of the head lands 0.3
	/// to the right of the camera.
	/// </summary>
	public void UpdateVRControllersNow()
	{
		Vector3 b = PLInput.Instance.GetLeftHandPositionVRMotion() - PLInput.Instance.GetPositionOfXRNode(XRNode.Head);
		Vector3 b2 = PLInput.Instance.GetRightHandPositionVRMotion() - PLInput.Instance.GetPositionOfXRNode(XRNode.Head);
		// When the reflection flip is active, the offsets are mirrored in X before rotation, and
		// each hand root's X scale is forced negative; otherwise it is forced positive. The sign
		// checks stop repeated frames from toggling the scale back and forth.
		if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
		{
			b.x *= -1f;
			b2.x *= -1f;
		}
		Vector3 b3 = this.CurrentSubSystem.LocalPawnCameraOffset.rotation * b;
		this.LeftHandBaseTransform.position = this.CurrentSubSystem.LocalPawnCameras[0].transform.position + b3 * PLVR.LocalPawnIPDScale;
		this.LeftHandBaseTransform.rotation = this.CurrentSubSystem.LocalPawnCameraOffset.rotation * PLInput.Instance.GetLeftHandRotationVRMotion();
		Vector3 b4 = this.CurrentSubSystem.LocalPawnCameraOffset.rotation * b2;
		this.RightHandBaseTransform.position = this.CurrentSubSystem.LocalPawnCameras[0].transform.position + b4 * PLVR.LocalPawnIPDScale;
		this.RightHandBaseTransform.rotation = this.CurrentSubSystem.LocalPawnCameraOffset.rotation * PLInput.Instance.GetRightHandRotationVRMotion();
		if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
		{
			if (this.LeftHandBaseTransform.localScale.x > 0f)
			{
				Vector3 localScale = this.LeftHandBaseTransform.localScale;
				localScale.x *= -1f;
				this.LeftHandBaseTransform.localScale = localScale;
			}
			if (this.RightHandBaseTransform.localScale.x > 0f)
			{
				Vector3 localScale2 = this.RightHandBaseTransform.localScale;
				localScale2.x *= -1f;
				this.RightHandBaseTransform.localScale = localScale2;
			}
		}
		else
		{
			if (this.LeftHandBaseTransform.localScale.x < 0f)
			{
				Vector3 localScale3 = this.LeftHandBaseTransform.localScale;
				localScale3.x *= -1f;
				this.LeftHandBaseTransform.localScale = localScale3;
			}
			if (this.RightHandBaseTransform.localScale.x < 0f)
			{
				Vector3 localScale4 = this.RightHandBaseTransform.localScale;
				localScale4.x *= -1f;
				this.RightHandBaseTransform.localScale = localScale4;
			}
		}
		// The UI, the viewed pawn and the active item are updated after the hand transforms are
		// set for this frame.
		this.LastMinuteUIPositioning();
		if (PLNetworkManager.Instance.ViewedPawn != null)
		{
			PLNetworkManager.Instance.ViewedPawn.VRLastMinuteUpdate();
		}
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.MyInventory != null && PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem != null)
		{
			PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem.VRPositionUpdate();
		}
	}

	public void LastMinuteUIPositioning()
	{
		PLInGameUI.Instance.LastMinuteVRPositioning();
		TopLevelUI.Instance.LastMinuteVRPositioning();
		PLBasicUICanvasSwitcher.Static_All_LastMinuteVRPositioning();
	}

	/// <summary>
	/// XR path of LateUpdate. It runs the same two calls as the flat path and then the VR hand
	/// update, which builds the hands from the local rig's pose. The warp fog effect is switched
	/// off on every call. A missing subsystem skips all of this.
	/// </summary>
	public void UpdateCameraOrientation()
	{
		if (this.CurrentSubSystem == null)
		{
			return;
		}
		this.RepositionCameras();
		this.SharedNonVRLateCameraUpdate();
		this.UpdateVRControllersNow();
		this.CurrentSubSystem.MyWarpCameraFogEffect.enabled = false;
	}

	/// <summary>
	/// Returns the viewed pawn's ship if it has one, or the encounter manager's player ship when no
	/// pawn is viewed. It returns null when a pawn is viewed but is not on a ship.
	/// </summary>
	public static PLShipInfo GetViewedShip()
	{
		PLShipInfo result = null;
		if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip != null)
		{
			result = PLNetworkManager.Instance.ViewedPawn.CurrentShip;
		}
		else if (PLNetworkManager.Instance.ViewedPawn == null)
		{
			result = PLEncounterManager.Instance.PlayerShip;
		}
		return result;
	}

	/// <summary>
	/// Queued through PLLoader by Update once the director has stopped playing. The reference is
	/// cleared when the loader runs the request, not at the moment it is queued.
	/// </summary>
	private void LoaderFunc_ClearCurrentPlayingDirector(int data0, int data1)
	{
		this.m_CurrentPlayingDirector = null;
	}

	public bool Enabled
	{
		get
		{
			return this.m_Enabled;
		}
		set
		{
			this.m_Enabled = value;
		}
	}

	public PlayableDirector CurrentPlayingDirector
	{
		get
		{
			return this.m_CurrentPlayingDirector;
		}
		set
		{
			this.m_CurrentPlayingDirector = value;
		}
	}

	public PLCinematicVolume CurrentPlayingDirector_Volume
	{
		get
		{
			return this.m_CurrentPlayingDirector_Volume;
		}
		set
		{
			this.m_CurrentPlayingDirector_Volume = value;
		}
	}

	/// <summary>
	/// True when the local player has an active item whose PawnItemType is not NONE and the
	/// LeftHandEquip option matches the requested hand. An option value of 1 matches the left hand;
	/// any other value matches the right. Update uses this to hide a controller model while that
	/// hand holds an item.
	/// </summary>
	private bool IsActiveItemEquipped(bool leftHand)
	{
		return !(PLNetworkManager.Instance.LocalPlayer == null) && !(PLNetworkManager.Instance.LocalPlayer.MyInventory == null) && PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem != null && PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem.PawnItemType != EPawnItemType.NONE && (PLNetworkManager.Instance.LocalPlayer == null || leftHand == (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("LeftHandEquip") == 1));
	}

	/// <summary>
	/// Sets the layer on the target and then, recursively, on each descendant.
	/// </summary>
	private void UpdateChildrenToLayer(Transform target, int layer)
	{
		target.gameObject.layer = layer;
		foreach (object obj in target.transform)
		{
			this.UpdateChildrenToLayer((Transform)obj, layer);
		}
	}

	/// <summary>
	/// True when LastScreenRayHitWindowOnShipTime is less than one unscaled second old. Update sets
	/// that field to the current unscaled time every frame.
	/// </summary>
	public bool ShouldRenderMainCameraAtFullRes()
	{
		return Time.unscaledTime - this.LastScreenRayHitWindowOnShipTime < 1f;
	}

	/// <summary>
	/// Per-frame order: queue director clearing, update the reflection flip flag, tick the camera
	/// mode, set clear flags or run video playback, choose the VR pointer hand, set camera scalers
	/// and UI masks, gather ship smoke, then update lasers and controller visuals.
	/// </summary>
	private void Update()
	{
		PLCameraSystem.Instance = this;
		// A director that is no longer playing, for any reason, is cleared through the loader. The
		// four-second gap limits this to one request per four seconds while the director is still
		// held.
		if (this.m_CurrentPlayingDirector != null && this.m_CurrentPlayingDirector.state != PlayState.Playing && Time.time - this.LastEndCutsceneLoaderSetTime > 4f)
		{
			this.LastEndCutsceneLoaderSetTime = Time.time;
			PLLoadRequest request = new PLLoadRequest(new CustomRequestExecuteFuntion(this.LoaderFunc_ClearCurrentPlayingDirector), 0, 0);
			PLLoader.Instance.LoadThis(request);
		}
		if (PLServer.Instance != null)
		{
			if (this.CurrentSubSystem != null && this.CurrentSubSystem.ReflectionPostProcess != null)
			{
				// The flag is true once the reflection post process reports a flip percent of 0.5
				// or more. The hand, audio and controller code in this class reads it.
				PLServer.Instance.IsReflection_FlipIsActiveLocal = (this.CurrentSubSystem.ReflectionPostProcess.GetReflection_ShaderFlipPercent() >= 0.5f);
			}
			else
			{
				PLServer.Instance.IsReflection_FlipIsActiveLocal = false;
			}
		}
		// The camera mode ticks only while no director is held and no video is playing.
		if (this.m_CurrentPlayingDirector == null && !this.VideoPlayer.isPlaying && this.CurrentCameraMode != null)
		{
			this.CurrentCameraMode.Tick(this);
		}
		this.LastScreenRayHitWindowOnShipTime = Time.unscaledTime;
		if (!this.VideoPlayer.isPlaying)
		{
			CameraClearFlags cameraClearFlags = CameraClearFlags.Nothing;
			// The main camera clears to the skybox when there is no local player, when the player
			// is on a planet, when there is no current game, or at QualityLevel 2 or more.
			// Otherwise it clears to a solid colour. Camera properties are written only when they
			// change.
			if (PLNetworkManager.Instance.LocalPlayer == null || PLNetworkManager.Instance.LocalPlayer.OnPlanet || PLNetworkManager.Instance.CurrentGame == null || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel") >= 2)
			{
				cameraClearFlags = CameraClearFlags.Skybox;
			}
			else
			{
				cameraClearFlags = CameraClearFlags.SolidColor;
			}
			if (cameraClearFlags != this.CurrentSubSystem.MainCameras[0].clearFlags)
			{
				this.CurrentSubSystem.MainCameras[0].clearFlags = cameraClearFlags;
			}
			if (cameraClearFlags == CameraClearFlags.SolidColor)
			{
				// The background colour is 10% of the way from black to the game's exterior light
				// colour, so an exterior colour of (1, 0.5, 0) gives (0.1, 0.05, 0).
				Color color = Color.Lerp(Color.black, PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor, 0.1f);
				if (this.CurrentSubSystem.MainCameras[0].backgroundColor != color)
				{
					this.CurrentSubSystem.MainCameras[0].backgroundColor = color;
				}
			}
			PLGlobal.SafeGameObjectSetActive(this.VideoPlayer.targetMaterialRenderer.gameObject, false);
		}
		else
		{
			this.CurrentSubSystem.MainCameras[0].clearFlags = CameraClearFlags.SolidColor;
			this.CurrentSubSystem.MainCameras[0].backgroundColor = Color.black;
			if (this.CurrentlyPlayingVideoClip != null)
			{
				if (this.CurrentlyPlayingVideoClip.name.StartsWith("Abyss_Intro") || this.CurrentlyPlayingVideoClip.name.StartsWith("Abyss_Outro"))
				{
					// Clips named with the Abyss_Intro or Abyss_Outro prefix play at 1.6 times the
					// music volume, so a setting of 0.5 gives 0.8. Other clips use the setting
					// directly.
					this.VideoPlayer.SetDirectAudioVolume(0, PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VolumeMusic") * 1.6f);
				}
				else
				{
					this.VideoPlayer.SetDirectAudioVolume(0, PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VolumeMusic"));
				}
			}
			// Skipping clears the clip reference at once, which turns off the volume, skip and end
			// checks for later frames. The player itself is stopped through a loader request.
			if (this.SkipOnClick_VideoClip && PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.Primary) && this.CurrentlyPlayingVideoClip != null)
			{
				this.CurrentlyPlayingVideoClip = null;
				PLLoadRequest request2 = new PLLoadRequest(delegate(int x, int y)
				{
					this.VideoPlayer.Stop();
				}, 0, 0);
				PLLoader.Instance.LoadThis(request2);
			}
			// Under XR the video is drawn through a material on a scene renderer. The player is
			// reparented under this object with its world pose kept, and the renderer's object is
			// put on layer 3 and shown.
			if (PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				if (this.VideoPlayer.renderMode != VideoRenderMode.MaterialOverride)
				{
					this.VideoPlayer.renderMode = VideoRenderMode.MaterialOverride;
					this.VideoPlayer.transform.SetParent(base.transform, true);
				}
				this.VideoPlayer.targetMaterialRenderer.gameObject.layer = 3;
				PLGlobal.SafeGameObjectSetActive(this.VideoPlayer.targetMaterialRenderer.gameObject, true);
			}
			else
			{
				if (this.VideoPlayer.renderMode != VideoRenderMode.MaterialOverride)
				{
					this.VideoPlayer.renderMode = VideoRenderMode.CameraNearPlane;
					this.VideoPlayer.transform.SetParent(this.UIAttach, true);
				}
				PLGlobal.SafeGameObjectSetActive(this.VideoPlayer.targetMaterialRenderer.gameObject, false);
			}
			// Inside the clip's last second, the reference is cleared and a loader request is
			// queued; for a 60 s clip this happens once playback passes 59 s.
			if (this.CurrentlyPlayingVideoClip != null && this.VideoPlayer.time > this.VideoPlayer.length - 1.0)
			{
				this.CurrentlyPlayingVideoClip = null;
				PLLoadRequest request3 = new PLLoadRequest(delegate(int x, int y)
				{
				}, 0, 0);
				PLLoader.Instance.LoadThis(request3);
			}
		}
		// LeftHandLastInput records which hand pressed last. The left reload/comms button or
		// zoom-out sets it true; the right reload/comms button or zoom-in sets it false. If both
		// are held in the same frame, the right-hand check runs second and wins.
		if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.ReloadOrComms_Left_Hand) || PLInput.Instance.GetButton(PLInputBase.EInputActionName.ZoomOut))
		{
			if (!this.LeftHandLastInput)
			{
				this.LeftHandLastInput = true;
			}
		}
		if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.ReloadOrComms_Right_Hand) || PLInput.Instance.GetButton(PLInputBase.EInputActionName.ZoomIn))
		{
			if (this.LeftHandLastInput)
			{
				this.LeftHandLastInput = false;
			}
		}
		// The pointer ray follows the last-used hand when that hand reports a non-zero tracked
		// position. Otherwise it falls back to the local pawn camera, which is also the only
		// choice outside XR.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled)
		{
			if (PLInput.Instance.GetLeftHandPositionVRMotion() != Vector3.zero && this.LeftHandLastInput)
			{
				PLInput.Instance.OVRInputModule.rayTransform = this.LeftHandItemTransform;
				OVRGazePointer.instance.rayTransform = this.LeftHandItemTransform;
			}
			else if (PLInput.Instance.GetRightHandPositionVRMotion() != Vector3.zero && !this.LeftHandLastInput)
			{
				PLInput.Instance.OVRInputModule.rayTransform = this.RightHandItemTransform;
				OVRGazePointer.instance.rayTransform = this.RightHandItemTransform;
			}
			else
			{
				PLInput.Instance.OVRInputModule.rayTransform = PLCameraSystem.GetCenterEyeAnchor();
				OVRGazePointer.instance.rayTransform = PLCameraSystem.GetCenterEyeAnchor();
			}
		}
		else
		{
			PLInput.Instance.OVRInputModule.rayTransform = PLCameraSystem.GetCenterEyeAnchor();
			OVRGazePointer.instance.rayTransform = PLCameraSystem.GetCenterEyeAnchor();
		}
		this.LocalCameraScaler.localScale = Vector3.one * PLVR.LocalPawnIPDScale;
		// num holds the layer for the controller visuals: 13 by default, and 14 on a planet in any
		// sector other than the snow train. The same branch chooses the main scaler: the local IPD
		// scale for the starmap and those planets, and the main camera IPD scale everywhere else.
		int num = 13;
		if (PLStarmap.Instance.IsActive)
		{
			this.MainCameraScaler.localScale = Vector3.one * PLVR.LocalPawnIPDScale;
		}
		else if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.OnPlanet && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.SNOW_TRAIN)
		{
			this.MainCameraScaler.localScale = Vector3.one * PLVR.LocalPawnIPDScale;
			num = 14;
		}
		else
		{
			this.MainCameraScaler.localScale = Vector3.one * PLVR.MainCameraIPDScale;
		}
		// The outside-world UI camera copies the main camera's clip planes, and also its field of
		// view when not in XR.
		if (this.CurrentSubSystem != null && this.CurrentSubSystem.OutsideWorldUI_Camera != null)
		{
			if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				this.CurrentSubSystem.OutsideWorldUI_Camera.fieldOfView = this.CurrentSubSystem.MainCameras[0].fieldOfView;
			}
			this.CurrentSubSystem.OutsideWorldUI_Camera.nearClipPlane = this.CurrentSubSystem.MainCameras[0].nearClipPlane;
			this.CurrentSubSystem.OutsideWorldUI_Camera.farClipPlane = this.CurrentSubSystem.MainCameras[0].farClipPlane;
		}
		if (this.UICamera != null)
		{
			if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				this.UICamera.fieldOfView = this.CurrentSubSystem.MainCameras[0].fieldOfView;
			}
			if (this.VideoPlayer.isPlaying)
			{
				// A culling mask of 0 draws nothing while a video plays. 48 sets the bits for
				// layers 4 and 5. 32 sets only layer 5 and is used when the tab menu is missing or
				// shows crew page index 3.
				this.UICamera.cullingMask = 0;
			}
			else if (PLTabMenu.Instance != null && PLTabMenu.Instance.GetCrewPageIndex() != 3)
			{
				this.UICamera.cullingMask = 48;
			}
			else
			{
				this.UICamera.cullingMask = 32;
			}
		}
		// The smoke target is an eighth of each fire's intensity plus the ship's camera smoke
		// addition. Two fires of intensity 4 and no extra smoke give 1.0; with no viewed ship it
		// is 0.
		float num2 = 0f;
		PLShipInfo viewedShip = PLCameraSystem.GetViewedShip();
		if (viewedShip != null)
		{
			foreach (PLFire plfire in viewedShip.AllFires.Values)
			{
				if (plfire != null)
				{
					num2 += plfire.Intensity * 0.125f;
				}
			}
			num2 += viewedShip.GetCameraSmokeAddition();
		}
		// A laser shows only under XR, for a tracked hand that matches LeftHandLastInput, so at
		// most one laser is on at a time.
		PLGlobal.SafeGameObjectSetActive(this.LeftHandLaser, PLSteamVR_AllPlatforms.XRSettingsenabled && PLInput.Instance.GetLeftHandPositionVRMotion() != Vector3.zero && this.LeftHandLastInput);
		PLGlobal.SafeGameObjectSetActive(this.RightHandLaser, PLSteamVR_AllPlatforms.XRSettingsenabled && PLInput.Instance.GetRightHandPositionVRMotion() != Vector3.zero && !this.LeftHandLastInput);
		// Under XR, a controller model is visible when its hand is tracked and holds no active
		// item.
		bool flag3 = PLSteamVR_AllPlatforms.XRSettingsenabled && PLInput.Instance.GetLeftHandPositionVRMotion() != Vector3.zero && !this.IsActiveItemEquipped(true);
		bool flag4 = PLSteamVR_AllPlatforms.XRSettingsenabled && PLInput.Instance.GetRightHandPositionVRMotion() != Vector3.zero && !this.IsActiveItemEquipped(false);
		// Visibility is pushed to the render model only when it changes, plus a 0.1% chance each
		// frame of a forced refresh, which is about once per thousand frames.
		if (flag3 != this.LeftController_LastUpdated_Visible || UnityEngine.Random.value < 0.001f)
		{
			this.LeftController_LastUpdated_Visible = flag3;
			this.LeftController_SteamVR_RenderModel.SetMeshRendererState(this.LeftController_LastUpdated_Visible);
		}
		if (flag4 != this.RightController_LastUpdated_Visible || UnityEngine.Random.value < 0.001f)
		{
			this.RightController_LastUpdated_Visible = flag4;
			this.RightController_SteamVR_RenderModel.SetMeshRendererState(this.RightController_LastUpdated_Visible);
		}
		// Hand item offsets come from the saved SteamVR options only when SteamVR_Left_PosX
		// exists; the other position and rotation keys are read on that basis.
		if (PLSteamVR_AllPlatforms.enabled && PLXMLOptionsIO.Instance.CurrentOptions.HasFloatValue("SteamVR_Left_PosX"))
		{
			this.LeftHandItemTransform.localPosition = new Vector3(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Left_PosX"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Left_PosY"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Left_PosZ"));
			this.RightHandItemTransform.localPosition = new Vector3(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Right_PosX"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Right_PosY"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Right_PosZ"));
			this.LeftHandItemTransform.localRotation = Quaternion.Euler(new Vector3(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Left_RotX"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Left_RotY"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Left_RotZ")));
			this.RightHandItemTransform.localRotation = Quaternion.Euler(new Vector3(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Right_RotX"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Right_RotY"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Right_RotZ")));
		}
		// currentVRControllerVisuals_layer starts at -1, so the first frame always relayers both
		// render models. After that, they are relayered only when num changes or on the rare
		// random refresh.
		if (num != this.currentVRControllerVisuals_layer || UnityEngine.Random.value < 0.001f)
		{
			this.currentVRControllerVisuals_layer = num;
			if (this.LeftController_SteamVR_RenderModel != null)
			{
				this.UpdateChildrenToLayer(this.LeftController_SteamVR_RenderModel.gameObject.transform, num);
			}
			if (this.RightController_SteamVR_RenderModel != null)
			{
				this.UpdateChildrenToLayer(this.RightController_SteamVR_RenderModel.gameObject.transform, num);
			}
		}
		// The smoke factor moves toward its target by a deltaTime fraction. At 60 fps about 1.7%
		// of the gap closes each frame, and a frame of one second or longer jumps straight to the
		// target.
		this.m_SmokeFactor = Mathf.Lerp(this.m_SmokeFactor, num2, Mathf.Clamp01(Time.deltaTime));
		// flag5 is true under XR either in Turret mode or when the local player sits in the
		// PLLCChair.
		bool flag5 = PLSteamVR_AllPlatforms.XRSettingsenabled && this.GetModeString() == "Turret";
		flag5 |= (PLSteamVR_AllPlatforms.XRSettingsenabled && PLNetworkManager.Instance.MyLocalPawn != null && PLLCChair.Instance != null && PLLCChair.Instance.PlayerIDInChair == (int)PLNetworkManager.Instance.LocalPlayerID);
		if (this.LeftHandLaserPS != null)
		{
			// Emission is 40 for the hand matching LeftHandLastInput and 0 for the other. While
			// the gaze pointer is hidden, emission is 0 unless flag5 holds. A laser target shows
			// only when flag5 holds and its emission is above 5.
			this.LeftHandLaserPS_emissionModule.rateOverTimeMultiplier = ((OVRGazePointer.instance.hidden && !flag5) || !this.LeftHandLastInput) ? 0f : 40f;
			PLGlobal.SafeGameObjectSetActive(this.LeftHandLaserTarget.gameObject, flag5 && this.LeftHandLaserPS_emissionModule.rateOverTimeMultiplier > 5f);
		}
		if (this.RightHandLaserPS != null)
		{
			this.RightHandLaserPS_emissionModule.rateOverTimeMultiplier = ((OVRGazePointer.instance.hidden && !flag5) || this.LeftHandLastInput) ? 0f : 40f;
			PLGlobal.SafeGameObjectSetActive(this.RightHandLaserTarget.gameObject, flag5 && this.RightHandLaserPS_emissionModule.rateOverTimeMultiplier > 5f);
		}
	}

	/// <summary>
	/// Returns the current subsystem's first local pawn camera. It requires Instance and that
	/// camera to exist.
	/// </summary>
	public static Transform GetCenterEyeAnchor()
	{
		return PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0].transform;
	}

	/// <summary>
	/// Blends the incoming fog values with each fog control volume the viewed pawn is in, as a
	/// weighted average. With n volumes, the input weighs baseLayerWeight/(n+1) and each volume
	/// weighs its alpha/(n+1). Example with one volume, weight 0.8, input max 0.2, volume max 1 and
	/// alpha 1: (0.08+0.5)/(0.4+0.5) ≈ 0.64. If every alpha is 0, the values come back unchanged.
	/// With no pawn or no volumes, nothing is touched.
	/// </summary>
	public void UpdateFogFromControlVolumes(ref float targetMaxAmt, ref Color targetFogColor, ref float targetFogMultiplier, ref float targetFogAmt, ref float targetFogMaxDepthValue, float baseLayerWeight = 0.25f)
	{
		if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.FogControlVolumes.Count > 0)
		{
			float num = (float)(PLNetworkManager.Instance.ViewedPawn.FogControlVolumes.Count + 1);
			float num2 = 1f / num;
			float num3 = targetMaxAmt * num2 * baseLayerWeight;
			Color b = targetFogColor * num2 * baseLayerWeight;
			float num4 = targetFogMultiplier * num2 * baseLayerWeight;
			float num5 = targetFogAmt * num2 * baseLayerWeight;
			float num6 = targetFogMaxDepthValue * num2 * baseLayerWeight;
			float num7 = num2 * baseLayerWeight;
			foreach (PLFogControlVolume plfogControlVolume in PLNetworkManager.Instance.ViewedPawn.FogControlVolumes)
			{
				if (plfogControlVolume != null)
				{
					float alphaFromPos = plfogControlVolume.GetAlphaFromPos(PLNetworkManager.Instance.ViewedPawn.transform.position);
					num3 += plfogControlVolume.FogMaxAmt * alphaFromPos * num2;
					b += plfogControlVolume.FogColor * alphaFromPos * num2;
					num4 += plfogControlVolume.FogMultiplier * alphaFromPos * num2;
					num5 += plfogControlVolume.FogAmt * alphaFromPos * num2;
					num6 += plfogControlVolume.FogMaxDepthValue * alphaFromPos * num2;
					num7 += alphaFromPos * num2;
				}
			}
			targetMaxAmt = num3 / num7;
			targetFogColor = b / num7;
			targetFogMultiplier = num4 / num7;
			targetFogAmt = num5 / num7;
			targetFogMaxDepthValue = num6 / num7;
		}
	}

	/// <summary>
	/// Recenters tracking only for setup types other than 1, which is the type LateUpdate pairs
	/// with standing or floor-level tracking.
	/// </summary>
	public void ResetVROrientation()
	{
		if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("VRSetupType") != 1)
		{
			InputTracking.Recenter();
		}
	}

	/// <summary>
	/// The flat path places the rigs and runs the shared late work; the XR path also updates the
	/// hands. After that, this method handles hand pose behaviours, audio positions, flares, the
	/// tracking origin, the VR reset keys and the post-process settings.
	/// </summary>
	private void LateUpdate()
	{
		PLCameraSystem.Instance = this;
		if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
		{
			this.RepositionCameras();
			this.SharedNonVRLateCameraUpdate();
		}
		else
		{
			this.UpdateCameraOrientation();
		}
		// Until a render model name appears, both pose behaviours and render models are kept
		// enabled every frame. Once either hand reports a name, the poses are disabled and this
		// block stops running.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled && !this.SetupHandPoseBehaviors)
		{
			if (!string.IsNullOrEmpty(this.LeftController_SteamVR_RenderModel.renderModelName) || !string.IsNullOrEmpty(this.RightController_SteamVR_RenderModel.renderModelName))
			{
				this.SetupHandPoseBehaviors = true;
				this.LeftHandPoser.enabled = false;
				this.RightHandPoser.enabled = false;
			}
			else
			{
				this.LeftHandPoser.enabled = true;
				this.RightHandPoser.enabled = true;
				this.LeftController_SteamVR_RenderModel.enabled = true;
				this.RightController_SteamVR_RenderModel.enabled = true;
			}
		}
		// With the starmap open, both listener objects go to the viewed pawn when the mode shows
		// the interior, or to the pawn's ship exterior otherwise. With no such target, they keep
		// their last position. Without the starmap, each listener follows its own camera.
		if (PLStarmap.Instance.IsActive)
		{
			Transform position = null;
			if (this.CurrentCameraMode.ShouldShowInterior())
			{
				if (PLNetworkManager.Instance.ViewedPawn != null)
				{
					position = PLNetworkManager.Instance.ViewedPawn.transform;
				}
			}
			else if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip != null)
			{
				position = PLNetworkManager.Instance.ViewedPawn.CurrentShip.Exterior.transform;
			}
			if (position != null)
			{
				AkSoundEngine.SetObjectPosition(this.CurrentSubSystem.LocalPawnCameras[0].gameObject, position);
				AkSoundEngine.SetObjectPosition(this.CurrentSubSystem.MainCameras[0].gameObject, position);
			}
		}
		else
		{
			AkSoundEngine.SetObjectPosition(this.CurrentSubSystem.LocalPawnCameras[0].gameObject, this.CurrentSubSystem.LocalPawnCameras[0].transform);
			AkSoundEngine.SetObjectPosition(this.CurrentSubSystem.MainCameras[0].gameObject, this.CurrentSubSystem.MainCameras[0].transform);
		}
		if (PLNetworkManager.Instance != null)
		{
			// While the player ship is in warp the flare field is cleared, so the lights below
			// receive null.
			if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp)
			{
				this.DirectionalLightFlare = null;
			}
			if (this.CurrentSubSystem != null)
			{
				PLGame currentGame = PLNetworkManager.Instance.CurrentGame;
				if (currentGame != null)
				{
					PLGameShip plgameShip = PLNetworkManager.Instance.CurrentGame as PLGameShip;
					// Only one directional light carries the flare. It is the interior light when
					// the mode shows the interior in a ship game; otherwise it is the game's
					// exterior light.
					if (this.CurrentCameraMode.ShouldShowInterior() && plgameShip != null)
					{
						if (plgameShip.DirectionalLight_Interior != null)
						{
							plgameShip.DirectionalLight_Interior.flare = this.DirectionalLightFlare;
						}
						if (plgameShip.DirectionalLight_Exterior != null)
						{
							plgameShip.DirectionalLight_Exterior.flare = null;
						}
					}
					else
					{
						if (plgameShip != null && plgameShip.DirectionalLight_Interior != null)
						{
							plgameShip.DirectionalLight_Interior.flare = null;
						}
						if (currentGame.DirectionalLight_Exterior != null)
						{
							currentGame.DirectionalLight_Exterior.flare = this.DirectionalLightFlare;
						}
					}
				}
			}
			if (this.CurrentSubSystem != null)
			{
				// Flare layers are disabled while the starmap is open. They are only touched in a
				// ship game that has the matching directional light; otherwise they keep their
				// current state.
				foreach (Behaviour behaviour in this.CurrentSubSystem.LocalPawnFlareLayers)
				{
					if (PLNetworkManager.Instance.CurrentGame != null)
					{
						PLGameShip plgameShip2 = PLNetworkManager.Instance.CurrentGame as PLGameShip;
						if (plgameShip2 != null && plgameShip2.DirectionalLight_Interior != null)
						{
							behaviour.enabled = !PLStarmap.Instance.IsActive;
						}
					}
				}
				foreach (Behaviour behaviour2 in this.CurrentSubSystem.MainCameraFlareLayers)
				{
					if (PLNetworkManager.Instance.CurrentGame != null)
					{
						PLGameShip plgameShip3 = PLNetworkManager.Instance.CurrentGame as PLGameShip;
						if (plgameShip3 != null && plgameShip3.DirectionalLight_Exterior != null)
						{
							behaviour2.enabled = !PLStarmap.Instance.IsActive;
						}
					}
				}
			}
			// The tracking origin follows VRSetupType. A value of 1 selects standing tracking
			// under OpenVR and a floor-level origin on Oculus; any other value selects seated or
			// eye-level. The Oculus origin is written only when it differs.
			string loadedDeviceName = XRSettings.loadedDeviceName;
			bool flag = loadedDeviceName == "OpenVR Display";
			if (flag && SteamVR_Settings.instance != null)
			{
				SteamVR_Settings.instance.trackingSpace = ((PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("VRSetupType") == 1) ? ETrackingUniverseOrigin.TrackingUniverseStanding : ETrackingUniverseOrigin.TrackingUniverseSeated);
			}
			bool flag2 = loadedDeviceName == "Oculus";
			if (flag2 && !PLInput.Instance.ovrPluginNotFound)
			{
				if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("VRSetupType") == 1)
				{
					if (OVRPlugin.GetTrackingOriginType() != OVRPlugin.TrackingOrigin.FloorLevel)
					{
						OVRPlugin.SetTrackingOriginType(OVRPlugin.TrackingOrigin.FloorLevel);
					}
				}
				else if (OVRPlugin.GetTrackingOriginType() != OVRPlugin.TrackingOrigin.EyeLevel)
				{
					OVRPlugin.SetTrackingOriginType(OVRPlugin.TrackingOrigin.EyeLevel);
				}
			}
			if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.VR_TrackResetCamera) && !PLNetworkManager.Instance.IsTyping)
			{
				this.ResetVROrientation();
			}
			// Ignored while typing. The overlay reset key toggles XRSettingsenabled and zeroes the
			// local pose of each main and local pawn camera, resetting its aspect, so the cameras
			// sit exactly on their offset parents.
			if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.VR_Overlay_Reset) && !PLNetworkManager.Instance.IsTyping)
			{
				PLSteamVR_AllPlatforms.XRSettingsenabled = !PLSteamVR_AllPlatforms.XRSettingsenabled;
				foreach (Camera camera in this.CurrentSubSystem.MainCameras)
				{
					camera.transform.localPosition = Vector3.zero;
					camera.transform.localRotation = Quaternion.identity;
					camera.ResetAspect();
				}
				foreach (Camera camera2 in this.CurrentSubSystem.LocalPawnCameras)
				{
					camera2.transform.localPosition = Vector3.zero;
					camera2.transform.localRotation = Quaternion.identity;
					camera2.ResetAspect();
				}
			}
			if (this.CurrentCameraMode != null && this.CurrentSubSystem != null)
			{
				// flag3 means the viewed pawn's player is on a planet. flag4 means the pawn's ship
				// has a WarpObjectAlpha of 0.99 or more.
				bool flag3 = false;
				bool flag4 = false;
				if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet)
				{
					flag3 = true;
				}
				if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip.WarpObjectAlpha >= 0.99f)
				{
					flag4 = true;
				}
				// On a planet the early SSAO set runs instead of the normal one. Both sets need
				// PostProcessSSAO set to 1 and are off in XR.
				foreach (SSAOPro ssaopro in this.CurrentSubSystem.MySSAOEffects)
				{
					if (ssaopro != null)
					{
						ssaopro.enabled = (!flag3 && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessSSAO") == 1 && !PLSteamVR_AllPlatforms.XRSettingsenabled);
					}
				}
				foreach (SSAOPro ssaopro2 in this.CurrentSubSystem.MyEarlySSAOEffects)
				{
					if (ssaopro2 != null)
					{
						ssaopro2.enabled = (flag3 && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessSSAO") == 1 && !PLSteamVR_AllPlatforms.XRSettingsenabled);
					}
				}
				// Both bloom types need PostProcessBloom set to 1 and the mode's
				// BloomEnabledInThisMode, and are off in XR.
				foreach (SENaturalBloomAndDirtyLens senaturalBloomAndDirtyLens in this.CurrentSubSystem.MyBlooms)
				{
					if (senaturalBloomAndDirtyLens != null)
					{
						senaturalBloomAndDirtyLens.enabled = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessBloom") == 1 && this.CurrentCameraMode.BloomEnabledInThisMode && !PLSteamVR_AllPlatforms.XRSettingsenabled);
					}
				}
				foreach (Bloom bloom in this.CurrentSubSystem.MyUnityBlooms)
				{
					if (bloom != null)
					{
						bloom.enabled = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessBloom") == 1 && this.CurrentCameraMode.BloomEnabledInThisMode && !PLSteamVR_AllPlatforms.XRSettingsenabled);
					}
				}
				// Early sun shafts run when the mode does not want late shafts. Their intensity is
				// five times one minus the fog amount, so a fog amount of 0.2 gives 4. Without a
				// GetCPEI result they are disabled.
				foreach (SunShafts sunShafts in this.CurrentSubSystem.MySunShafts)
				{
					if (sunShafts != null)
					{
						sunShafts.enabled = (!this.CurrentCameraMode.ShouldShowLateSunShafts() && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessSunShafts") == 1 && this.CurrentCameraMode.SunShaftsEnabledInThisMode && !PLSteamVR_AllPlatforms.XRSettingsenabled);
						if (PLEncounterManager.Instance.GetCPEI() != null)
						{
							sunShafts.sunColor = PLEncounterManager.Instance.GetCPEI().GetFogColor(true);
							sunShafts.sunShaftIntensity = (1f - PLEncounterManager.Instance.GetCPEI().GetFogAmt(true)) * 5f;
						}
						else
						{
							sunShafts.enabled = false;
						}
					}
				}
				foreach (Skybox skybox in this.CurrentSubSystem.Skyboxes)
				{
					if (skybox != null)
					{
						// The skybox is forced black when the starmap is open, when the abyss map
						// is on screen, or when ShouldRenderMainCameraAtFullRes is false.
						// Otherwise the mode's material gets the galaxy core's offset and distance
						// relative to the current sector.
						if (PLTabMenu.Instance.Starmap.IsActive || !this.ShouldRenderMainCameraAtFullRes() || (PLAbyssShipInfo.Instance != null && PLAbyssShipInfo.Instance.Map != null && PLAbyssShipInfo.Instance.Map.ShowOnScreen))
						{
							skybox.material = PLGlobal.Instance.BlackSkyMat;
						}
						else
						{
							skybox.material = this.CurrentCameraMode.GetSkyboxMaterial();
							if (PLServer.GetCurrentSector() != null && skybox.material != null)
							{
								Vector3 relPos_PlayerToPosition = PLGlobal.GetRelPos_PlayerToPosition(PLServer.GetGalaxyCorePos(PLServer.GetCurrentSector()), PLServer.GetCurrentSector().Position);
								Vector3 relPosOffset_PlayerToSector = PLGlobal.GetRelPosOffset_PlayerToSector(relPos_PlayerToPosition);
								Vector4 vector = relPosOffset_PlayerToSector;
								skybox.material.SetVector("_GalaxyCoreWorldPos", vector);
								skybox.material.SetFloat("_GalaxyCoreDist", relPos_PlayerToPosition.magnitude);
							}
						}
					}
				}
				// The ambient directional lights are off on planets. In warp they use white at
				// intensity 0.2; otherwise they use the fog colour at half the fog max amount, so
				// a max of 0.6 gives 0.3. They copy the exterior light's culling mask, or use 0
				// without one. They cast soft shadows only above QualityLevel 2.
				if (PLEncounterManager.Instance.GetCPEI() != null)
				{
					foreach (Light light in this.ExteriorAmbientDirLights)
					{
						light.enabled = !flag3;
						if (flag4)
						{
							light.color = Color.white;
							light.intensity = 0.2f;
						}
						else
						{
							light.color = PLEncounterManager.Instance.GetCPEI().GetFogColor(true);
							light.intensity = PLEncounterManager.Instance.GetCPEI().GetFogMaxAmt(true) * 0.5f;
						}
						if (PLNetworkManager.Instance.CurrentGame != null && PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior != null)
						{
							light.cullingMask = PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior.cullingMask;
						}
						else
						{
							light.cullingMask = 0;
						}
						if (PLXMLOptionsIO.Instance != null && PLXMLOptionsIO.Instance.CurrentOptions != null && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel") > 2)
						{
							light.shadows = LightShadows.Soft;
						}
						else
						{
							light.shadows = LightShadows.None;
						}
					}
				}
				else
				{
					foreach (Light light2 in this.ExteriorAmbientDirLights)
					{
						light2.enabled = false;
					}
				}
				foreach (SunShafts sunShafts2 in this.CurrentSubSystem.MyLateSunShafts)
				{
					if (sunShafts2 != null)
					{
						// Late sun shafts are the counterpart of the early ones and are also off
						// in warp. Their intensity is the fog max amount itself.
						sunShafts2.enabled = (!flag4 && this.CurrentCameraMode.ShouldShowLateSunShafts() && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessSunShafts") == 1 && this.CurrentCameraMode.SunShaftsEnabledInThisMode && !PLSteamVR_AllPlatforms.XRSettingsenabled);
						if (PLEncounterManager.Instance.GetCPEI() != null)
						{
							sunShafts2.sunColor = PLEncounterManager.Instance.GetCPEI().GetFogColor(true);
							sunShafts2.sunShaftIntensity = PLEncounterManager.Instance.GetCPEI().GetFogMaxAmt(true);
						}
						else
						{
							sunShafts2.enabled = false;
						}
					}
				}
				// The rendering path is set to deferred shading here and applied to the local
				// pawn, warp and main cameras, with each value written only when it changes. HDR
				// is on for any path except UsePlayerSettings. With deferred shading, flag5 and
				// flipFog both stay false.
				RenderingPath renderingPath = RenderingPath.DeferredShading;
				this.CurrentRenderingPath = renderingPath;
				bool allowHDR = this.CurrentRenderingPath != RenderingPath.UsePlayerSettings;
				bool flag5 = false;
				bool flipFog = false;
				if (this.CurrentRenderingPath == RenderingPath.DeferredShading)
				{
					flag5 = false;
				}
				else if (this.CurrentCameraMode.GetModeString() == "Pilot")
				{
					if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessSSAO") == 0 && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessBloom") == 1)
					{
						flipFog = !flipFog;
					}
				}
				else
				{
					flag5 = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessSSAO") == 0);
				}
				if (this.CurrentRenderingPath == RenderingPath.Forward)
				{
					flag5 = !flag5;
				}
				if (this.CurrentRenderingPath == RenderingPath.DeferredLighting)
				{
					flag5 = !flag5;
				}
				foreach (Camera camera3 in this.CurrentSubSystem.LocalPawnCameras)
				{
					if (camera3 != null)
					{
						if (camera3.renderingPath != renderingPath)
						{
							camera3.renderingPath = renderingPath;
						}
						if (camera3.allowHDR != allowHDR)
						{
							camera3.allowHDR = allowHDR;
						}
					}
				}
				foreach (Camera camera4 in this.CurrentSubSystem.WarpCameras)
				{
					if (camera4 != null)
					{
						if (camera4.renderingPath != renderingPath)
						{
							camera4.renderingPath = renderingPath;
						}
						if (camera4.allowHDR != allowHDR)
						{
							camera4.allowHDR = allowHDR;
						}
					}
				}
				foreach (Camera camera5 in this.CurrentSubSystem.MainCameras)
				{
					if (camera5 != null)
					{
						if (camera5.renderingPath != renderingPath)
						{
							camera5.renderingPath = renderingPath;
						}
						if (camera5.allowHDR != allowHDR)
						{
							camera5.allowHDR = allowHDR;
						}
					}
				}
				if (this.CurrentSubSystem.MyDoubleVisionEffect != null)
				{
					this.CurrentSubSystem.MyDoubleVisionEffect.Flip = flag5;
					if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.MyLocalPawn != null)
					{
						// Double vision follows the local player's BAC. The amount moves toward
						// BAC×0.015, more slowly as BAC rises, with the speed factor floored at
						// 0.05. At BAC 0.5 the target is 0.0075 and the rate is deltaTime×0.25.
						// The multiplier swings between -0.5 and 0.5 over about 21 s. The effect
						// is enabled only when the amount exceeds 0.00001 and not in XR.
						float bac = PLNetworkManager.Instance.LocalPlayer.BAC;
						float num = Mathf.Clamp(1f - bac, 0.05f, 1f);
						this.CurrentSubSystem.MyDoubleVisionEffect.Amount = Mathf.Lerp(this.CurrentSubSystem.MyDoubleVisionEffect.Amount, bac * 0.015f, Mathf.Clamp01(Time.deltaTime * 0.5f * num));
						this.CurrentSubSystem.MyDoubleVisionEffect.Multiplier = 0.5f * Mathf.Sin(Time.time * 0.3f);
					}
					else
					{
						this.CurrentSubSystem.MyDoubleVisionEffect.Amount = 0f;
					}
					this.CurrentSubSystem.MyDoubleVisionEffect.enabled = (this.CurrentSubSystem.MyDoubleVisionEffect.Amount > 0f + 1E-05f && !PLSteamVR_AllPlatforms.XRSettingsenabled);
				}
				// num2 is the viewed pawn's BiscuitMadnessAmt. flag6 means that pawn's player is
				// on a planet with a current game; flag7 means the mode shows the interior.
				float num2 = 0f;
				bool flag6 = false;
				bool flag7 = false;
				if (PLNetworkManager.Instance.ViewedPawn != null)
				{
					num2 = PLNetworkManager.Instance.ViewedPawn.BiscuitMadnessAmt;
					if (PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
					{
						flag6 = true;
					}
				}
				if (this.CurrentCameraMode.ShouldShowInterior())
				{
					flag7 = true;
				}
				if (this.CurrentSubSystem.LateFBPostProcess != null)
				{
					float b = 0.6f;
					// Both FB post processes move MaxAmt toward the madness value minus 0.25,
					// clamped to 0..0.75, at a rate of 0.6×deltaTime. Madness 0.6 targets 0.35,
					// and anything at or below 0.25 fades to 0. Each is enabled only above 0.001.
					this.CurrentSubSystem.LateFBPostProcess.MaxAmt = Mathf.Lerp(this.CurrentSubSystem.LateFBPostProcess.MaxAmt, Mathf.Clamp(num2 - 0.25f, 0f, 0.75f), Mathf.Clamp01(Time.deltaTime * b));
					if (PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().ShouldOverrideShowLateFog())
					{
						this.CurrentSubSystem.LateFBPostProcess.enabled = (PLEncounterManager.Instance.GetCPEI().OverrideShowLateFog() && this.CurrentSubSystem.LateFBPostProcess.MaxAmt > 0.001f);
					}
					else
					{
						// Unless GetCPEI overrides it, the late one shows only when the mode wants
						// late fog, the starmap is closed, and the pawn is either off-planet or
						// the interior is shown.
						this.CurrentSubSystem.LateFBPostProcess.enabled = (this.CurrentCameraMode.ShouldShowLateFog() && !PLStarmap.Instance.IsActive && (!flag6 || flag7) && this.CurrentSubSystem.LateFBPostProcess.MaxAmt > 0.001f);
					}
				}
				if (this.CurrentSubSystem.FBPostProcess != null)
				{
					float b2 = 0.6f;
					this.CurrentSubSystem.FBPostProcess.MaxAmt = Mathf.Lerp(this.CurrentSubSystem.FBPostProcess.MaxAmt, Mathf.Clamp(num2 - 0.25f, 0f, 0.75f), Mathf.Clamp01(Time.deltaTime * b2));
					this.CurrentSubSystem.FBPostProcess.enabled = (!PLStarmap.Instance.IsActive && this.CurrentSubSystem.FBPostProcess.MaxAmt > 0.001f);
				}
				// Late fog values are chosen in order: video (max 0), warp (a dark preset), the
				// GetCPEI values read with true, or a zeroed default. Unless a cutscene controls
				// the camera, smoke and acid atmosphere then push toward thick fog. Fog volumes
				// blend in last with base weight 0.8.
				foreach (PLPostProcessFog plpostProcessFog in this.CurrentSubSystem.MyLateFogEffects)
				{
					if (plpostProcessFog != null)
					{
						float amt = 0f;
						float maxAmt = 0f;
						Color fogColor = Color.white;
						float num3 = 0f;
						// num4 is the max depth value. It starts at 1, smoke or acid lowers it
						// toward 0.1, and the fog volumes blend it.
						float num4 = 1f;
						Color fogColor2 = Color.white;
						float dirFog1Scale = 1f;
						float dirFog2Scale = 1f;
						float dirFog1Pow = 1f;
						float fogColor2DepthMin = 1f;
						float fogColorAmbientBrightness = 1f;
						Vector4 vector = new Vector4(0f, 0f, 0f, 0f);
						bool flag8 = false;
						if (this.IsVideoPlayer_Playing())
						{
							maxAmt = 0f;
						}
						else if (flag4)
						{
							amt = 60f;
							maxAmt = 0f;
							fogColor = Color.black;
							num3 = 250f;
						}
						else if (PLEncounterManager.Instance.GetCPEI() != null)
						{
							amt = PLEncounterManager.Instance.GetCPEI().GetFogAmt(true);
							maxAmt = PLEncounterManager.Instance.GetCPEI().GetFogMaxAmt(true);
							fogColor = PLEncounterManager.Instance.GetCPEI().GetFogColor(true);
							num3 = PLEncounterManager.Instance.GetCPEI().GetFogMultiplier(true);
							flag8 = PLEncounterManager.Instance.GetCPEI().GetIsDirFogEnabled(true);
							if (flag8)
							{
								dirFog1Scale = PLEncounterManager.Instance.GetCPEI().GetDirFog1Scale(true);
								dirFog2Scale = PLEncounterManager.Instance.GetCPEI().GetDirFog2Scale(true);
								dirFog1Pow = PLEncounterManager.Instance.GetCPEI().GetDirFog1Pow(true);
								fogColor2DepthMin = PLEncounterManager.Instance.GetCPEI().GetFogColor2DepthMin(true);
								fogColorAmbientBrightness = PLEncounterManager.Instance.GetCPEI().GetFogColorAmbientBrightness(true);
								vector = PLEncounterManager.Instance.GetCPEI().GetFogColorDir(true);
								fogColor2 = PLEncounterManager.Instance.GetCPEI().GetFogColor2(true);
							}
						}
						else
						{
							amt = 0f;
							maxAmt = 0f;
							fogColor = Color.black;
							num3 = 250f;
						}
						if (!this.IsCameraControlledByCutscene())
						{
							if (this.m_SmokeFactor > 0.001f)
							{
								// The smoke weight t is m_SmokeFactor divided by 10, clamped to 1.
								// Smoke 5 gives t 0.5, which moves each value halfway toward gray,
								// multiplier 1, amount 5 and depth 0.1, and moves max toward
								// 0.95×0.5 = 0.475. At smoke 10 or more, the values reach those
								// targets.
								maxAmt = Mathf.Lerp(maxAmt, 0.95f * Mathf.Clamp01(this.m_SmokeFactor * 0.1f), Mathf.Clamp01(this.m_SmokeFactor * 0.1f));
								fogColor = Color.Lerp(fogColor, Color.gray, Mathf.Clamp01(this.m_SmokeFactor * 0.1f));
								num3 = Mathf.Lerp(num3, 1f, Mathf.Clamp01(this.m_SmokeFactor * 0.1f));
								amt = Mathf.Lerp(amt, 5f, Mathf.Clamp01(this.m_SmokeFactor * 0.1f));
								num4 = Mathf.Lerp(num4, 0.1f, Mathf.Clamp01(this.m_SmokeFactor * 0.1f));
							}
							if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip.AcidicAtmoBoostAlpha > 0.5f)
							{
								// Acid only acts above an alpha of 0.5. Alpha 1 gives num5 0.5 and
								// t 0.175, so max moves 17.5% of the way to 0.95 and the colour
								// moves the same share toward green.
								float num5 = PLNetworkManager.Instance.ViewedPawn.CurrentShip.AcidicAtmoBoostAlpha - 0.5f;
								maxAmt = Mathf.Lerp(maxAmt, 0.95f, Mathf.Clamp01(num5 * 0.35f));
								fogColor = Color.Lerp(fogColor, Color.green, Mathf.Clamp01(num5 * 0.35f));
								num3 = Mathf.Lerp(num3, 1f, Mathf.Clamp01(num5 * 0.35f));
								amt = Mathf.Lerp(amt, 5f, Mathf.Clamp01(num5 * 0.35f));
								num4 = Mathf.Lerp(num4, 0.1f, Mathf.Clamp01(num5 * 0.35f));
							}
						}
						this.UpdateFogFromControlVolumes(ref maxAmt, ref fogColor, ref num3, ref amt, ref num4, 0.8f);
						if (PLServer.Instance != null)
						{
							plpostProcessFog.Amt = amt;
							plpostProcessFog.MaxAmt = maxAmt;
							plpostProcessFog.FogColor = fogColor;
							plpostProcessFog.FogMultiplier = num3;
							plpostProcessFog.MaxDepthValue = num4;
						}
						else
						{
							plpostProcessFog.Amt = amt;
							plpostProcessFog.MaxAmt = maxAmt;
							plpostProcessFog.FogColor = fogColor;
							plpostProcessFog.FogMultiplier = num3;
							plpostProcessFog.MaxDepthValue = num4;
						}
						plpostProcessFog.DirFogEnabled = flag8;
						if (flag8)
						{
							plpostProcessFog.FogColor2 = fogColor2;
							plpostProcessFog.DirFog1Scale = dirFog1Scale;
							plpostProcessFog.DirFog2Scale = dirFog2Scale;
							plpostProcessFog.DirFog1Pow = dirFog1Pow;
							plpostProcessFog.FogColor2DepthMin = fogColor2DepthMin;
							plpostProcessFog.FogColorAmbientBrightness = fogColorAmbientBrightness;
							plpostProcessFog.LightDir = vector;
						}
						// The late fog is off during video. Otherwise it follows GetCPEI when that
						// override is requested, or else the mode's late fog flag with the starmap
						// closed. The override and mode cases also need MaxAmt above 0.0001.
						if (this.IsVideoPlayer_Playing())
						{
							plpostProcessFog.enabled = false;
						}
						else if (PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().ShouldOverrideShowLateFog())
						{
							plpostProcessFog.enabled = (PLEncounterManager.Instance.GetCPEI().OverrideShowLateFog() && plpostProcessFog.MaxAmt > 0.0001f);
						}
						else
						{
							plpostProcessFog.enabled = (this.CurrentCameraMode.ShouldShowLateFog() && !PLStarmap.Instance.IsActive && plpostProcessFog.MaxAmt > 0.0001f);
						}
						plpostProcessFog.Flip = flag5;
					}
				}
				// In the editor, DisableFogOverrideInEditor leaves the regular fog effects
				// untouched; outside the editor they are always updated.
				if (!this.DisableFogOverrideInEditor || !Application.isEditor)
				{
					foreach (PLPostProcessFog plpostProcessFog2 in this.CurrentSubSystem.MyFogEffects)
					{
						if (plpostProcessFog2 != null)
						{
							float amt2 = 0f;
							float maxAmt2 = 0f;
							Color fogColor3 = Color.white;
							float num6 = 0f;
							Color fogColor4 = Color.white;
							float dirFog1Scale2 = 1f;
							float dirFog2Scale2 = 1f;
							float dirFog1Pow2 = 1f;
							float fogColor2DepthMin2 = 1f;
							float fogColorAmbientBrightness2 = 1f;
							Vector4 vector2 = new Vector4(0f, 0f, 0f, 0f);
							bool flag9 = false;
							// Regular fog presets in order: video, open starmap, warp (amount 5,
							// max 1, black, multiplier 50), the GetCPEI values read with false
							// instead of true, and a zeroed default.
							if (this.IsVideoPlayer_Playing())
							{
								maxAmt2 = 0f;
							}
							else if (PLStarmap.Instance.IsActive)
							{
								amt2 = 0f;
								maxAmt2 = 0f;
								fogColor3 = Color.black;
								num6 = 250f;
							}
							else if (flag4)
							{
								amt2 = 5f;
								maxAmt2 = 1f;
								fogColor3 = Color.black;
								num6 = 50f;
							}
							else if (PLEncounterManager.Instance.GetCPEI() != null)
							{
								amt2 = PLEncounterManager.Instance.GetCPEI().GetFogAmt(false);
								maxAmt2 = PLEncounterManager.Instance.GetCPEI().GetFogMaxAmt(false);
								fogColor3 = PLEncounterManager.Instance.GetCPEI().GetFogColor(false);
								num6 = PLEncounterManager.Instance.GetCPEI().GetFogMultiplier(false);
								flag9 = PLEncounterManager.Instance.GetCPEI().GetIsDirFogEnabled(false);
								if (flag9)
								{
									dirFog1Scale2 = PLEncounterManager.Instance.GetCPEI().GetDirFog1Scale(false);
									dirFog2Scale2 = PLEncounterManager.Instance.GetCPEI().GetDirFog2Scale(false);
									dirFog1Pow2 = PLEncounterManager.Instance.GetCPEI().GetDirFog1Pow(false);
									fogColor2DepthMin2 = PLEncounterManager.Instance.GetCPEI().GetFogColor2DepthMin(false);
									fogColorAmbientBrightness2 = PLEncounterManager.Instance.GetCPEI().GetFogColorAmbientBrightness(false);
									vector2 = PLEncounterManager.Instance.GetCPEI().GetFogColorDir(false);
									fogColor4 = PLEncounterManager.Instance.GetCPEI().GetFogColor2(false);
								}
							}
							else
							{
								amt2 = 0f;
								maxAmt2 = 0f;
								fogColor3 = Color.black;
								num6 = 250f;
							}
							// The abyss sector uses the abyss fog shader and all other cases use
							// the directional-light shader. The name check limits Shader.Find and
							// the fogMaterial reset to frames where the shader actually changes.
							if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.ABYSS)
							{
								if (plpostProcessFog2.fogShader.name != "Custom/FogShader_Abyss")
								{
									plpostProcessFog2.fogShader = Shader.Find("Custom/FogShader_Abyss");
									plpostProcessFog2.fogMaterial = null;
								}
							}
							else if (plpostProcessFog2.fogShader.name != "Custom/FogShader_DirLight")
							{
								plpostProcessFog2.fogShader = Shader.Find("Custom/FogShader_DirLight");
								plpostProcessFog2.fogMaterial = null;
							}
							float num7 = 1f;
							// Fog volumes blend in here with base weight 0.4 instead of the late
							// fog's 0.8, so a volume at the same alpha moves these values further.
							this.UpdateFogFromControlVolumes(ref maxAmt2, ref fogColor3, ref num6, ref amt2, ref num7, 0.4f);
							plpostProcessFog2.Amt = amt2;
							plpostProcessFog2.MaxAmt = maxAmt2;
							plpostProcessFog2.FogColor = fogColor3;
							plpostProcessFog2.FogMultiplier = num6;
							plpostProcessFog2.DirFogEnabled = flag9;
							if (flag9)
							{
								plpostProcessFog2.FogColor2 = fogColor4;
								plpostProcessFog2.DirFog1Scale = dirFog1Scale2;
								plpostProcessFog2.DirFog2Scale = dirFog2Scale2;
								plpostProcessFog2.DirFog1Pow = dirFog1Pow2;
								plpostProcessFog2.FogColor2DepthMin = fogColor2DepthMin2;
								plpostProcessFog2.FogColorAmbientBrightness = fogColorAmbientBrightness2;
								plpostProcessFog2.LightDir = vector2;
							}
							// On about 10% of frames, the abyss fog volumes are sorted in
							// ascending order of strength at this effect's position. The last
							// three entries are therefore the strongest as of the most recent
							// sort, and only they are applied.
							if (PLAbyssFogVolume.All.Count > 0)
							{
								if (UnityEngine.Random.value < 0.1f)
								{
									PLAbyssFogVolume.All.Sort((PLAbyssFogVolume a, PLAbyssFogVolume b) => a.CalculateStrengthAtPosition(plpostProcessFog2.transform.position).CompareTo(b.CalculateStrengthAtPosition(plpostProcessFog2.transform.position)));
								}
								// The start index is count−3, clamped at 0. Five volumes read
								// indices 2 to 4; two volumes read indices 0 and 1.
								for (int j = Mathf.Clamp(PLAbyssFogVolume.All.Count - 3, 0, 2147483647); j < PLAbyssFogVolume.All.Count; j++)
								{
									float num8 = PLAbyssFogVolume.All[j].CalculateStrengthAtPosition(plpostProcessFog2.transform.position);
									if (num8 > 0f)
									{
										// For each volume with strength s, the top and bottom
										// colours are lerped by s, and max amount moves toward 1
										// and multiplier toward 12 by Density_Boost×s. A boost of
										// 0.5 at s 1 moves them halfway.
										plpostProcessFog2.FogColor = Color.Lerp(plpostProcessFog2.FogColor, PLAbyssFogVolume.All[j].TopColor, num8);
										plpostProcessFog2.FogColor2 = Color.Lerp(plpostProcessFog2.FogColor2, PLAbyssFogVolume.All[j].BottomColor, num8);
										plpostProcessFog2.MaxAmt = Mathf.Lerp(plpostProcessFog2.MaxAmt, 1f, PLAbyssFogVolume.All[j].Density_Boost * num8);
										plpostProcessFog2.FogMultiplier = Mathf.Lerp(plpostProcessFog2.FogMultiplier, 12f, PLAbyssFogVolume.All[j].Density_Boost * num8);
									}
								}
							}
							// Regular fog is switched off when the main camera's culling mask is 0
							// or a video is playing. Otherwise it is on when MaxAmt exceeds
							// 0.0001.
							if (this.CurrentSubSystem.MainCameras[0].cullingMask == 0 || this.IsVideoPlayer_Playing())
							{
								plpostProcessFog2.enabled = false;
							}
							else
							{
								plpostProcessFog2.enabled = (plpostProcessFog2.MaxAmt > 0.0001f);
							}
							plpostProcessFog2.Flip = flipFog;
						}
					}
				}
				foreach (AntiAliasing antiAliasing in this.CurrentSubSystem.MyAntiAliasingEffects)
				{
					if (antiAliasing != null)
					{
						// The anti-aliasing option selects the SMAA preset one below its value, so
						// option 2 uses preset 1. XR forces the option to 0. Values below 1
						// disable the effect, while preset 0 is still assigned.
						int num9 = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessAntiAliasingType");
						if (PLSteamVR_AllPlatforms.XRSettingsenabled)
						{
							num9 = 0;
						}
						antiAliasing.m_SMAA.quality = global::UnityStandardAssets.CinematicEffects.SMAA.QualitySettings.presetQualitySettings[Mathf.Clamp(num9 - 1, 0, global::UnityStandardAssets.CinematicEffects.SMAA.QualitySettings.presetQualitySettings.Length)];
						if (num9 < 1)
						{
							antiAliasing.enabled = false;
						}
						else
						{
							antiAliasing.enabled = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Under the reflection flip, mirrors an audio position in X in the local space of a listener
	/// camera: the main camera when the object's first listener is LISTENER1, and the local pawn
	/// camera otherwise. A point 2 units to the camera's right ends up 2 units to its left. Without
	/// the flip, the position is left as is.
	/// </summary>
	public void HandleAudioObjectWorldFlip(AkGameObj akObj, ref Vector3 positionResult)
	{
		if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
		{
			Transform transform;
			if (akObj.GetListeners() != null && akObj.GetListeners().GetListenerIdsList().Count > 0 && akObj.GetListeners().GetListenerIdsList()[0] == PLCameraSystem.LISTENER1)
			{
				transform = this.CurrentSubSystem.MainCameras[0].transform;
			}
			else
			{
				transform = PLCameraSystem.GetCenterEyeAnchor();
			}
			Vector3 vector = transform.InverseTransformPoint(positionResult);
			vector = new Vector3(-vector.x, vector.y, vector.z);
			positionResult = transform.TransformPoint(vector);
		}
	}

	/// <summary>
	/// Singleton reference, reassigned in Awake, Start, Update and LateUpdate.
	/// </summary>
	public static PLCameraSystem Instance;

	/// <summary>
	/// The subsystem whose cameras and effects are driven each frame. Start may switch it to
	/// RiftSubSystem.
	/// </summary>
	public PLCameraSubSystem CurrentSubSystem;

	public PLCameraSubSystem DefaultSubSystem;

	public PLRiftCameraSubSystem RiftSubSystem;

	public PLCameraMode CurrentCameraMode;

	public Transform SunShaftCasterTransform;

	/// <summary>
	/// The Near offsets feed LocalPawnCameraOffset and the Far offsets feed MainCameraOffset. They
	/// are local to the matching transform when one is set, and world values when it is not.
	/// </summary>
	public Vector3 CurrentTransformPositionOffsetNear;

	public Vector3 CurrentTransformPositionOffsetFar;

	public Quaternion CurrentTransformRotationOffsetNear;

	public Quaternion CurrentTransformRotationOffsetFar;

	public VideoPlayer VideoPlayer;

	/// <summary>
	/// Callback from the most recent video call, invoked at the clip's loop point.
	/// </summary>
	private PLCameraSystem.ClipCompletedEvent OnCompletedClipEvent;

	/// <summary>
	/// While set, this overrides the camera mode in RepositionCameras and stops mode ticks. It is
	/// cleared through the loader after the director stops playing.
	/// </summary>
	private PlayableDirector m_CurrentPlayingDirector;

	private Transform CurrentPlayingDirector_CameraTransform;

	private PLCinematicVolume m_CurrentPlayingDirector_Volume;

	private PLTeleportationLocationInstance CurrentPlayingDirector_CameraTLI;

	private PLInterior CurrentPlayingDirector_CameraInterior;

	/// <summary>
	/// Subtitles for the current clip, rebuilt on each SetCurrentlyPlayingVideoClip call.
	/// </summary>
	public List<PLCameraSystem.SubtitleLine> CurrentlyLoadedLines = new List<PLCameraSystem.SubtitleLine>();

	/// <summary>
	/// Time of the last director-clearing request, which keeps requests at least four seconds
	/// apart.
	/// </summary>
	private float LastEndCutsceneLoaderSetTime;

	private SteamVR_RenderModel LeftController_SteamVR_RenderModel;

	private SteamVR_RenderModel RightController_SteamVR_RenderModel;

	private int LeftController_LastUpdated_Layer;

	private int RightController_LastUpdated_Layer;

	/// <summary>
	/// The visibility last pushed to each render model, so SetMeshRendererState runs only on a
	/// change or a random refresh.
	/// </summary>
	private bool LeftController_LastUpdated_Visible;

	private bool RightController_LastUpdated_Visible;

	/// <summary>
	/// Becomes true once a render model name appears, after which LateUpdate stops changing the
	/// pose behaviours.
	/// </summary>
	private bool SetupHandPoseBehaviors;

	private SteamVR_Behaviour_Pose LeftHandPoser;

	private SteamVR_Behaviour_Pose RightHandPoser;

	/// <summary>
	/// Cleared on skip or near the clip's end, which turns off the volume, skip and end checks.
	/// </summary>
	private VideoClip CurrentlyPlayingVideoClip;

	private VideoClip CurrentlyPlayingVideoClip_VP8;

	private bool SkipOnClick_VideoClip;

	private bool ReflectionEffect_VideoClip;

	public Transform LeftHandBaseTransform;

	public Transform LeftHandItemTransform;

	public GameObject LeftHandLaser;

	public ParticleSystem LeftHandLaserPS;

	public ParticleSystem LeftHandLaserTarget;

	private ParticleSystem.EmissionModule LeftHandLaserPS_emissionModule;

	public Transform RightHandBaseTransform;

	public Transform RightHandItemTransform;

	public GameObject RightHandLaser;

	public ParticleSystem RightHandLaserPS;

	public ParticleSystem RightHandLaserTarget;

	private ParticleSystem.EmissionModule RightHandLaserPS_emissionModule;

	/// <summary>
	/// True when the left hand pressed last. It decides which laser, pointer ray and emission are
	/// active.
	/// </summary>
	public bool LeftHandLastInput = true;

	private MeshRenderer[] vrControllerVisuals;

	/// <summary>
	/// The layer last applied to the controller visuals. The initial -1 forces the first update.
	/// </summary>
	private int currentVRControllerVisuals_layer = -1;

	/// <summary>
	/// Far drives the main camera rig and Near drives the local pawn rig.
	/// </summary>
	public Transform CurrentTransformFar;

	public Transform CurrentTransformNear;

	public Camera UICamera;

	/// <summary>
	/// Smoothed smoke level from the viewed ship's fires, which the late fog reads.
	/// </summary>
	private float m_SmokeFactor;

	public Transform UIAttach;

	public PLBulletDecals BulletDecals;

	public PLSkinnedBulletDecals SkinnedBulletDecals;

	/// <summary>
	/// Flare handed to whichever directional light is active; it is cleared during warp.
	/// </summary>
	public Flare DirectionalLightFlare;

	private bool m_Enabled;

	public Light[] ExteriorAmbientDirLights;

	public bool DisableFogOverrideInEditor;

	private bool hasNotLoggedVRInfo = true;

	public RenderingPath CurrentRenderingPath = RenderingPath.DeferredShading;

	private Vector3 NearPos;

	private Vector3 NearFor;

	private Vector3 NearUp;

	private Vector3 FarPos;

	private Vector3 FarFor;

	private Vector3 FarUp;

	public GameObject OculusLeftControllerModel;

	public GameObject OculusRightControllerModel;

	public GameObject SteamVRLeftControllerModel;

	public GameObject SteamVRRightControllerModel;

	public ProFlareBatch ProFlaresBatch;

	public Transform LocalCameraScaler;

	public Transform MainCameraScaler;

	/// <summary>
	/// Sound-engine object IDs of the first local pawn camera and the first main camera, set in
	/// Start.
	/// </summary>
	public static ulong LISTENER0;

	public static ulong LISTENER1;

	/// <summary>
	/// Set to the unscaled time on every Update and read by ShouldRenderMainCameraAtFullRes.
	/// </summary>
	private float LastScreenRayHitWindowOnShipTime;

	public delegate void ClipCompletedEvent();

	/// <summary>
	/// One subtitle entry. Its start and duration are parsed as floats from the line element's
	/// attributes and default to 0 when an attribute is missing.
	/// </summary>
	public class SubtitleLine
	{
		public string Line;

		public float TimeStart;

		public float Duration;
	}
}
