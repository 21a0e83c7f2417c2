/*
 * Builds and refreshes several in-game HUD overlays: server notifications, subtitles for the
 * camera system's video, arrows toward hostile ships and the current objective, control-hint
 * lines, and the placement of the unscaled UI root in world-space VR. UpdateNotifications,
 * UpdateSubtitles and UpdateShipIndicators each reconcile a list of displays against a source
 * collection in the same order. They first destroy displays whose source is gone or no longer
 * qualifies, then create displays for new sources, then position and restyle the remaining ones.
 * Labels come from CreateHUDLabel and arrows from ArrowRootPrefab. Removing a display means
 * destroying its root GameObject and dropping it from its list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class PLInGameUI : MonoBehaviour
{
	/// <summary>
	/// Keeps the colour's RGB and replaces only its alpha; FromAlpha(Color.white, 0.25f) gives (1,
	/// 1, 1, 0.25).
	/// </summary>
	public static Color FromAlpha(Color inColor, float inAlpha)
	{
		return new Color(inColor.r, inColor.g, inColor.b, inAlpha);
	}

	public void ClearCrewWarnings()
	{
		this.CrewWarning_TimingInfos.Clear();
	}

	/// <summary>
	/// Stores a frame number rather than a bool, so the flag counts as current only for the frame
	/// in which it was most recently set.
	/// </summary>
	public void FlagOutOfMissionArea()
	{
		this.LastFrame_OutOfMissionArea = Time.frameCount;
	}

	/// <summary>
	/// Acts only when the unscaled root is a world-space canvas and UIAttach exists. It then puts
	/// the root half of the VRUIDepth option in front of UIAttach and copies its rotation; for
	/// example, a VRUIDepth of 2 gives 1 unit ahead.
	/// </summary>
	public void LastMinuteVRPositioning()
	{
		if (this.NonScaledUIRoot == null || this.NonScaledUIRoot.renderMode != RenderMode.WorldSpace || this.UIAttach == null)
		{
			return;
		}
		this.NonScaledUIRoot.transform.position = this.UIAttach.position + this.UIAttach.forward * PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VRUIDepth") * 0.5f;
		this.NonScaledUIRoot.transform.rotation = this.UIAttach.rotation;
	}

	/// <summary>
	/// Makes a white, size-18 Text object 800 by 24, using the global main font, under inParent;
	/// callers restyle it as needed.
	/// </summary>
	private Text CreateHUDLabel(string inName, Transform inParent, TextAnchor inAlignment)
	{
		GameObject gameObject = new GameObject(inName, new Type[]
		{
			typeof(Text)
		});
		// Passing false keeps the new object's local transform, so it is laid out in the parent's
		// space rather than keeping a world position.
		gameObject.transform.SetParent(inParent, false);
		gameObject.layer = 5;
		Text component = gameObject.GetComponent<Text>();
		component.font = PLGlobal.Instance.MainFont;
		component.fontSize = 18;
		component.alignment = inAlignment;
		// The label does not receive pointer raycasts, so it never blocks clicks on UI beneath it.
		component.raycastTarget = false;
		component.color = Color.white;
		component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 800f);
		component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 24f);
		return component;
	}

	/// <summary>
	/// Lines are keyed by description: a repeated inDesc reuses the existing label and only rebinds
	/// it to the newly given action. New labels copy ControlsText's font, size and colour and sit
	/// under the same parent.
	/// </summary>
	private void CreateLineForInput(PLInputBase.EInputActionName inAction, string inDesc)
	{
		PLInGameUI.ControlsLine controlsLine;
		if (!this.AllControlLines.TryGetValue(inDesc, out controlsLine))
		{
			controlsLine = new PLInGameUI.ControlsLine();
			controlsLine.Desc = inDesc;
			controlsLine.Label = this.CreateHUDLabel("ControlsLine", this.ControlsText.transform.parent, TextAnchor.MiddleRight);
			controlsLine.Label.font = this.ControlsText.font;
			controlsLine.Label.fontSize = this.ControlsText.fontSize;
			controlsLine.Label.color = this.ControlsText.color;
			controlsLine.Label.text = inDesc;
			controlsLine.Root = controlsLine.Label.gameObject;
			controlsLine.VIS = controlsLine.Root.AddComponent<PLVisualInputLabel>();
			controlsLine.VIS.TargetLabel = controlsLine.Label;
			this.AllControlLines.Add(inDesc, controlsLine);
		}
		controlsLine.InputAction = inAction.ToString();
		controlsLine.VIS.InputActionName = controlsLine.InputAction;
		// Records the frame of the latest request for this line, on both new and reused lines.
		controlsLine.LastProcessedFrame = Time.frameCount;
	}

	/// <summary>
	/// Without a server the source list is empty, so every display is removed before the layout
	/// pass reads PLServer.Instance, and that pass then has nothing to iterate.
	/// </summary>
	private void UpdateNotifications()
	{
		List<NotificationInfo> list = (PLServer.Instance != null) ? PLServer.Instance.m_Notifications : new List<NotificationInfo>();
		// Iterates backwards so RemoveAt does not shift an unvisited display into the current
		// index.
		for (int i = this.NotificationDisplays.Count - 1; i >= 0; i--)
		{
			NotificationDisplay notificationDisplay = this.NotificationDisplays[i];
			if (notificationDisplay.Info == null || notificationDisplay.Info.ShouldDelete || !list.Contains(notificationDisplay.Info))
			{
				UnityEngine.Object.Destroy(notificationDisplay.Root);
				this.NotificationDisplays.RemoveAt(i);
			}
		}
		foreach (NotificationInfo notificationInfo in list)
		{
			// A display is created only for a notification that has none yet, so each notification
			// has at most one label.
			if (notificationInfo != null && !this.NotificationDisplays.Exists((NotificationDisplay d) => d.Info == notificationInfo))
			{
				NotificationDisplay notificationDisplay2 = new NotificationDisplay(notificationInfo);
				notificationDisplay2.Label = this.CreateHUDLabel("Notification", this.VRRoot_Center, TextAnchor.MiddleCenter);
				notificationDisplay2.Root = notificationDisplay2.Label.gameObject;
				notificationDisplay2.RectTransform = notificationDisplay2.Label.rectTransform;
				notificationDisplay2.Activate();
				this.NotificationDisplays.Add(notificationDisplay2);
			}
		}
		// Stacks labels downward from y = 200 in 24-unit steps, matching the label height; three
		// notifications sit at 200, 176 and 152.
		float num = 200f;
		foreach (NotificationDisplay notificationDisplay3 in this.NotificationDisplays)
		{
			// Milliseconds left become seconds clamped to 0..1, so text stays opaque until its
			// last second and then fades; 500 ms left gives alpha 0.5.
			float num2 = Mathf.Clamp01((float)(notificationDisplay3.Info.EndTimeMs - PLServer.Instance.GetEstimatedServerMs()) * 0.001f);
			notificationDisplay3.Label.text = notificationDisplay3.Info.GetFormattedText(num2);
			notificationDisplay3.Label.color = PLInGameUI.FromAlpha(Color.white, num2);
			// Hiding the UI deactivates labels without destroying them.
			notificationDisplay3.Root.SetActive(!this.UIIsHidden);
			notificationDisplay3.RectTransform.anchoredPosition3D = new Vector3(0f, num, 0f);
			num -= 24f;
		}
	}

	private void UpdateSubtitles()
	{
		bool flag = PLCameraSystem.Instance != null && PLCameraSystem.Instance.VideoPlayer != null && PLCameraSystem.Instance.VideoPlayer.isPlaying;
		float num = flag ? ((float)PLCameraSystem.Instance.VideoPlayer.time) : -1f;
		// When no video is playing, every subtitle fails the check and is removed before the early
		// return.
		for (int i = this.AllSubtitleDisplays.Count - 1; i >= 0; i--)
		{
			PLInGameUI.SubtitleDisplay subtitleDisplay = this.AllSubtitleDisplays[i];
			if (!flag || !PLCameraSystem.Instance.CurrentlyLoadedLines.Contains(subtitleDisplay.Line) || num < subtitleDisplay.Line.TimeStart || num > subtitleDisplay.Line.TimeStart + subtitleDisplay.Line.Duration)
			{
				UnityEngine.Object.Destroy(subtitleDisplay.Root);
				this.AllSubtitleDisplays.RemoveAt(i);
			}
		}
		if (!flag)
		{
			return;
		}
		foreach (PLCameraSystem.SubtitleLine subtitleLine in PLCameraSystem.Instance.CurrentlyLoadedLines)
		{
			// The time window is inclusive: TimeStart 3 and Duration 2 show the line for playback
			// times 3 through 5.
			if (subtitleLine != null && num >= subtitleLine.TimeStart && num <= subtitleLine.TimeStart + subtitleLine.Duration && !this.AllSubtitleDisplays.Exists((PLInGameUI.SubtitleDisplay d) => d.Line == subtitleLine))
			{
				PLInGameUI.SubtitleDisplay subtitleDisplay2 = new PLInGameUI.SubtitleDisplay();
				subtitleDisplay2.Line = subtitleLine;
				subtitleDisplay2.Text = this.CreateHUDLabel("Subtitle", this.VRRoot_Center, TextAnchor.MiddleCenter);
				subtitleDisplay2.Text.text = PLLocalize.Localize(subtitleLine.Line, false);
				subtitleDisplay2.Root = subtitleDisplay2.Text.gameObject;
				this.AllSubtitleDisplays.Add(subtitleDisplay2);
			}
		}
		// Stacks upward from y = -300 in 26-unit steps in list order, so two lines sit at -300 and
		// -274.
		float num2 = -300f;
		foreach (PLInGameUI.SubtitleDisplay subtitleDisplay3 in this.AllSubtitleDisplays)
		{
			subtitleDisplay3.Text.rectTransform.anchoredPosition3D = new Vector3(0f, num2, 0f);
			num2 += 26f;
		}
	}

	/// <summary>
	/// Shows a ship other than the player's that has an exterior, is neither warping nor destroyed,
	/// is detected by the player's ship, and is hostile in either direction. inPlayerShip is
	/// dereferenced, so it must be non-null; the caller checks this first.
	/// </summary>
	private bool ShouldShowShipIndicator(PLShipInfoBase inShip, PLShipInfoBase inPlayerShip)
	{
		return inShip != null && inShip != inPlayerShip && inShip.Exterior != null && !inShip.InWarp && !inShip.HasBeenDestroyed && inShip.MySensorObjectShip != null && inShip.MySensorObjectShip.IsDetectedBy(inPlayerShip) && (inShip.HostileShips.Contains(inPlayerShip.ShipID) || inPlayerShip.HostileShips.Contains(inShip.ShipID));
	}

	private void UpdateShipIndicators()
	{
		PLShipInfoBase playerShip = PLEncounterManager.Instance.PlayerShip;
		// If this is false, the removal pass drops every arrow and the method returns before
		// creating any; the "LocalPawn" camera mode counts as false.
		bool flag = !this.UIIsHidden && playerShip != null && !playerShip.InWarp && PLCameraSystem.Instance != null && PLCameraSystem.Instance.CurrentCameraMode != null && PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "LocalPawn";
		foreach (PLInGameUI.ShipIndicatorArrow shipIndicatorArrow in this.CurrentShipIndicatorArrows)
		{
			// An arrow tracks either a ship or an objective. An objective arrow survives only
			// while its objective is still current and still wants its location shown.
			bool flag2 = flag && ((shipIndicatorArrow.Ship != null) ? this.ShouldShowShipIndicator(shipIndicatorArrow.Ship, playerShip) : (shipIndicatorArrow.Objective != null && shipIndicatorArrow.Objective == PLSpaceLevelObjective.CurrentObjective && shipIndicatorArrow.Objective.ShowObjectiveLocation()));
			if (!flag2)
			{
				// Doomed arrows are gathered and removed after the loop, since removing from the
				// list during the foreach would invalidate the enumerator.
				this.SIAsToDelete.Add(shipIndicatorArrow);
			}
		}
		foreach (PLInGameUI.ShipIndicatorArrow shipIndicatorArrow2 in this.SIAsToDelete)
		{
			UnityEngine.Object.Destroy(shipIndicatorArrow2.RotationRoot.gameObject);
			this.CurrentShipIndicatorArrows.Remove(shipIndicatorArrow2);
		}
		this.SIAsToDelete.Clear();
		if (!flag)
		{
			return;
		}
		foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
		{
			// A ship gets a new arrow only when IsDisplayingShipInfoIndicator returns false for
			// it.
			if (this.ShouldShowShipIndicator(plshipInfoBase, playerShip) && !this.IsDisplayingShipInfoIndicator(plshipInfoBase))
			{
				this.CreateShipIndicatorArrow().Ship = plshipInfoBase;
			}
		}
		if (PLSpaceLevelObjective.CurrentObjective != null && PLSpaceLevelObjective.CurrentObjective.ShowObjectiveLocation() && !this.IsDisplayingShipInfoIndicator(PLSpaceLevelObjective.CurrentObjective))
		{
			this.CreateShipIndicatorArrow().Objective = PLSpaceLevelObjective.CurrentObjective;
		}
		Transform centerEyeAnchor = PLCameraSystem.GetCenterEyeAnchor();
		foreach (PLInGameUI.ShipIndicatorArrow shipIndicatorArrow3 in this.CurrentShipIndicatorArrows)
		{
			Vector3 vector = (shipIndicatorArrow3.Ship != null) ? shipIndicatorArrow3.Ship.Exterior.transform.position : shipIndicatorArrow3.Objective.GetObjectiveVisualLocation().position;
			Vector3 vector2 = centerEyeAnchor.InverseTransformDirection(vector - centerEyeAnchor.position);
			// Converts to degrees (57.29578 is 180/π) and subtracts 90, so a target straight up in
			// eye space gives 0 and one to the right gives -90.
			float b = Mathf.Atan2(vector2.y, vector2.x) * 57.29578f - 90f;
			// LerpAngle takes the short way around at wraparound; at 60 fps the blend factor is
			// about 0.13 per frame.
			shipIndicatorArrow3.SmoothedAngle = Mathf.LerpAngle(shipIndicatorArrow3.SmoothedAngle, b, Mathf.Clamp01(Time.deltaTime * 8f));
			shipIndicatorArrow3.RotationRoot.localRotation = Quaternion.Euler(0f, 0f, shipIndicatorArrow3.SmoothedAngle);
			// Arrow and label are hidden while the target is within 25 degrees of the eye's
			// forward direction.
			bool flag3 = Vector3.Angle(Vector3.forward, vector2) > 25f;
			if (shipIndicatorArrow3.ArrowTexture != null)
			{
				shipIndicatorArrow3.ArrowTexture.enabled = flag3;
			}
			if (shipIndicatorArrow3.Label != null)
			{
				shipIndicatorArrow3.Label.enabled = flag3;
				shipIndicatorArrow3.Label.text = (shipIndicatorArrow3.Ship != null) ? shipIndicatorArrow3.Ship.ShipNameValue : shipIndicatorArrow3.Objective.GetObjectiveText();
				// Undoes the rotation of the RotationRoot the label inherits, keeping the label
				// aligned with the ShipIndicators container.
				shipIndicatorArrow3.Label.transform.rotation = this.ShipIndicators.rotation;
			}
		}
	}

	/// <summary>
	/// ArrowTexture or Label stays null if the prefab lacks that component, which the update loop
	/// checks. The caller must set Ship or Objective immediately, since the loop reads Objective
	/// whenever Ship is null.
	/// </summary>
	private PLInGameUI.ShipIndicatorArrow CreateShipIndicatorArrow()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.ArrowRootPrefab);
		gameObject.transform.SetParent(this.ShipIndicators, false);
		PLInGameUI.ShipIndicatorArrow shipIndicatorArrow = new PLInGameUI.ShipIndicatorArrow();
		shipIndicatorArrow.RotationRoot = gameObject.transform;
		shipIndicatorArrow.ArrowTexture = gameObject.GetComponentInChildren<Image>();
		shipIndicatorArrow.Label = gameObject.GetComponentInChildren<Text>();
		this.CurrentShipIndicatorArrows.Add(shipIndicatorArrow);
		return shipIndicatorArrow;
	}
}
