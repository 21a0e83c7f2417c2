/*
 * Draws a radar-style navigation overlay on a ship's world-space UI canvas: markers for the
 * current sector and nearby neighbors, a rotating sweep line, the player ship's heading icon and
 * an interest-level label. Update builds the UI objects on demand, then calls ShowNavUIForSector
 * for each sector in range; that call refreshes an existing marker's activation frame or creates
 * one through CreateNavUIElementForSector. Markers not refreshed for more than two frames fade out
 * and are destroyed, while live markers brighten when the sweep passes them. The master client
 * decides which sectors hold boardable ships, and OnPhotonSerializeView sends those sector IDs to
 * the other clients, who read them into ClientListPotentialCustomerSectorIDs. UpdateDWLs keeps one
 * line image per flagged sector, running from the root origin to that sector's marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PLFluffyNavigationUI : PLMonoBehaviour
{
	/// <summary>
	/// Per-sector marker state: the UI objects under Root plus the timers and opacity that Update
	/// reads and advances every frame.
	/// </summary>
	public class NavSectorUIElement
	{
		public PLSectorInfo Sector;

		public GameObject Root;

		public Text Name;

		public Text Desc;

		public Image Icon;

		public Image Signal;

		/// <summary>
		/// Opacity applied to the icon and name colors. Update clamps it to 0..1 for other sectors
		/// and forces it to 1 for the current sector. Once a marker stops being refreshed, the
		/// marker is destroyed when this reaches 0.
		/// </summary>
		public float Alpha;

		/// <summary>
		/// Time.frameCount at the last ShowNavUIForSector call. Update starts fading the marker
		/// once this is more than two frames old.
		/// </summary>
		public int LastActivationFrame;

		public bool InitCompleted;

		/// <summary>
		/// Jitter that drifts slowly toward random unit vectors. Update multiplies it by 20 and
		/// adds it to the marker position.
		/// </summary>
		public Vector3 SmoothRandomOffset;

		/// <summary>
		/// Throttles the potential-customer check. It runs at most once per second per marker, and
		/// then only on a 1-in-3 random frame.
		/// </summary>
		public float LastLargeUpdateTime;

		/// <summary>
		/// True when the sector holds a boardable ship. The master computes it, and clients copy it
		/// from the synced ID list. It selects the enlarged, named and pulsing marker style.
		/// </summary>
		public bool HasPotentialCustomer;

		/// <summary>
		/// Time.time when the sweep line last crossed this marker. It drives both the brighten/fade
		/// timing and the signal pulse.
		/// </summary>
		public float LastRadarAngleMatchTime;

		/// <summary>
		/// Sector whose name was last written to Name, so the label text is not reset every frame.
		/// </summary>
		public PLSectorInfo Name_LastDisplayedSector;
	}

	/// <summary>
	/// Live markers. Entries are dropped in Update once their Root has been destroyed.
	/// </summary>
	private List<NavSectorUIElement> DisplayedNavUIElements = new List<NavSectorUIElement>();

	/// <summary>
	/// Warp-line images keyed by their from/to sector IDs and looked up by GetDisplayWarpLine.
	/// </summary>
	private List<PLStarmap.DisplayWarpLine> AllDisplayLines = new List<PLStarmap.DisplayWarpLine>();

	/// <summary>
	/// Scratch lists cleared at the start of each UpdateDWLs call and reused, to avoid allocating
	/// per frame.
	/// </summary>
	private List<PLStarmap.DisplayWarpLine> processedDWLs = new List<PLStarmap.DisplayWarpLine>();

	private List<PLStarmap.DisplayWarpLine> DWLSToDelete = new List<PLStarmap.DisplayWarpLine>();

	/// <summary>
	/// Sector IDs flagged by the master, as last received in OnPhotonSerializeView. Non-master
	/// clients set HasPotentialCustomer from this list.
	/// </summary>
	private List<int> ClientListPotentialCustomerSectorIDs = new List<int>();

	/// <summary>
	/// Forces the next serialize write to include the full list. It starts true and is set again
	/// whenever a player connects.
	/// </summary>
	private bool SendNewPCSListToClients = true;

	/// <summary>
	/// Interest level last written to CurrentSector_Stats. The text is only rewritten when the
	/// computed level differs or on a rare random refresh.
	/// </summary>
	private int CurrentSector_Stats_DisplayedInterestLevel = -1;

	private PLShipInfo MyShipInfo;

	public GameObject MyShipUIRootTransform;

	public Transform DWLRootTransform;

	private Image PlayerShipIcon;

	private Image RadarLine;

	private List<EShipType> boardableTypes;

	private Text CurrentSector_Stats;

	/// <summary>
	/// Resolves the ship first from a parent PLShipInfo, then from a parent PLShipConnection's
	/// MyShip. If neither exists, MyShipInfo stays null and Update returns immediately every frame.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		// Fetched once with faction ID -1 and reused by every customer check in Update.
		boardableTypes = PLNetworkManager.GetBoardableShipTypesForFactionID(-1);
		MyShipInfo = GetComponentInParent<PLShipInfo>();
		if (MyShipInfo == null)
		{
			PLShipConnection componentInParent = GetComponentInParent<PLShipConnection>();
			if (componentInParent != null)
			{
				MyShipInfo = componentInParent.MyShip;
			}
		}
	}

	/// <summary>
	/// Linear search matching both endpoint IDs. Returns null when no line exists yet, which tells
	/// UpdateDWLs to create one.
	/// </summary>
	private PLStarmap.DisplayWarpLine GetDisplayWarpLine(int fromSectorID, int toSectorID)
	{
		for (int i = 0; i < AllDisplayLines.Count; i++)
		{
			PLStarmap.DisplayWarpLine displayWarpLine = AllDisplayLines[i];
			if (displayWarpLine != null && displayWarpLine.ToSectorID == toSectorID && displayWarpLine.FromSectorID == fromSectorID)
			{
				return displayWarpLine;
			}
		}
		return null;
	}

	/// <summary>
	/// Mark-and-sweep pass. Each flagged marker's line is found or created, re-aimed and recorded
	/// in processedDWLs. Afterwards every line not recorded is destroyed, so lines disappear as
	/// soon as a sector loses its flag or its marker.
	/// </summary>
	private void UpdateDWLs()
	{
		processedDWLs.Clear();
		DWLSToDelete.Clear();
		foreach (NavSectorUIElement displayedNavUIElement in DisplayedNavUIElements)
		{
			if (displayedNavUIElement != null && displayedNavUIElement.HasPotentialCustomer)
			{
				PLSectorInfo sector = displayedNavUIElement.Sector;
				// The current sector is skipped, because its marker sits at the origin and a line
				// to it would have no length.
				if (sector != null && sector != PLServer.GetCurrentSector())
				{
					PLStarmap.DisplayWarpLine displayWarpLine = GetDisplayWarpLine(PLServer.GetCurrentSector().ID, sector.ID);
					if (displayWarpLine == null)
					{
						displayWarpLine = new PLStarmap.DisplayWarpLine();
						displayWarpLine.FromSectorID = PLServer.GetCurrentSector().ID;
						displayWarpLine.ToSectorID = sector.ID;
						// Builds the line image under DWLRootTransform. A pivot of (0,1) puts the
						// pivot at the image's left edge, so the horizontal size set below
						// stretches the line out from that end.
						GameObject gameObject = new GameObject("dwl", typeof(Image));
						gameObject.transform.SetParent(DWLRootTransform);
						gameObject.transform.localPosition = Vector3.zero;
						gameObject.transform.localScale = Vector3.one;
						displayWarpLine.Line = gameObject.GetComponent<Image>();
						displayWarpLine.Line.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
						displayWarpLine.Line.GetComponent<RectTransform>().anchoredPosition3D = displayWarpLine.Line.transform.localPosition;
						displayWarpLine.Line.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 10f);
						displayWarpLine.Line.color = Color.white;
						AllDisplayLines.Add(displayWarpLine);
					}
					// Orients the line from the direction opposite the marker's offset. Its width
					// is set to the marker's distance from the origin, so the line spans that
					// distance, and its color takes the marker's Alpha.
					Vector3 vector = -displayedNavUIElement.Root.transform.localPosition.normalized;
					displayWarpLine.Line.transform.localRotation = Quaternion.LookRotation(vector) * Quaternion.Euler(0f, 90f, 0f);
					displayWarpLine.Line.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, displayedNavUIElement.Root.transform.localPosition.magnitude);
					displayWarpLine.Line.color = PLInGameUI.FromAlpha(Color.white, displayedNavUIElement.Alpha);
					processedDWLs.Add(displayWarpLine);
				}
			}
		}
		// Collected first and removed afterwards, so AllDisplayLines is not changed while it is
		// being scanned.
		for (int i = 0; i < AllDisplayLines.Count; i++)
		{
			PLStarmap.DisplayWarpLine displayWarpLine2 = AllDisplayLines[i];
			if (displayWarpLine2 != null && !processedDWLs.Contains(displayWarpLine2))
			{
				DWLSToDelete.Add(displayWarpLine2);
			}
		}
		foreach (PLStarmap.DisplayWarpLine item in DWLSToDelete)
		{
			UnityEngine.Object.Destroy(item.Line.gameObject);
			AllDisplayLines.Remove(item);
		}
	}

	/// <summary>
	/// A sector is in range when its squared distance from the current sector is under 0.013, a
	/// distance of about 0.114. For example, an offset of (0.1, 0.05) gives 0.0125 and is shown,
	/// while (0.1, 0.06) gives 0.0136 and is not. The z component counts here, even though marker
	/// placement ignores it.
	/// </summary>
	private bool ShouldShowSector(PLSectorInfo sector)
	{
		return Vector3.SqrMagnitude(sector.Position - PLServer.GetCurrentSector().Position) < 0.013f;
	}

	protected override void Update()
	{
		base.Update();
		if (MyShipInfo == null || PLServer.Instance == null)
		{
			return;
		}
		// The overlay is hidden unless the camera is in "LocalPawn" mode and the ship's startup
		// switchboard reports late status 0 as on.
		if (PLCameraSystem.Instance.CurrentCameraMode == null || PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "LocalPawn" || MyShipInfo.StartupSwitchBoard == null || !MyShipInfo.StartupSwitchBoard.GetLateStatus(0))
		{
			PLGlobal.SafeGameObjectSetActive(MyShipUIRootTransform, active: false);
			return;
		}
		PLGlobal.SafeGameObjectSetActive(MyShipUIRootTransform, active: true);
		// The root and its children are created on first need. The root's 0.1 scale shrinks all
		// the pixel sizes used below onto the world canvas.
		if (MyShipUIRootTransform == null)
		{
			MyShipUIRootTransform = new GameObject("FluffyNavUIRoot", typeof(RectTransform));
			MyShipUIRootTransform.transform.SetParent(MyShipInfo.worldUiCanvas.transform);
			MyShipUIRootTransform.transform.position = base.transform.position;
			MyShipUIRootTransform.transform.rotation = base.transform.rotation;
			MyShipUIRootTransform.transform.localScale = Vector3.one * 0.1f;
			MyShipUIRootTransform.GetComponent<RectTransform>().anchoredPosition3D = MyShipUIRootTransform.transform.localPosition;
		}
		if (PlayerShipIcon == null)
		{
			PlayerShipIcon = new GameObject("PlayerShipIcon", typeof(Image)).GetComponent<Image>();
			PlayerShipIcon.transform.SetParent(MyShipUIRootTransform.transform);
			PlayerShipIcon.transform.localPosition = Vector3.zero;
			PlayerShipIcon.transform.localRotation = Quaternion.identity;
			PlayerShipIcon.transform.localScale = Vector3.one;
			PlayerShipIcon.sprite = PLGlobal.Instance.PlayerShipViewSprite;
			PlayerShipIcon.rectTransform.anchoredPosition3D = PlayerShipIcon.transform.localPosition;
			PlayerShipIcon.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 50f);
			PlayerShipIcon.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100f);
		}
		if (RadarLine == null)
		{
			RadarLine = new GameObject("RadarLine", typeof(Image)).GetComponent<Image>();
			RadarLine.transform.SetParent(MyShipUIRootTransform.transform);
			RadarLine.transform.localPosition = Vector3.zero;
			RadarLine.transform.localRotation = Quaternion.identity;
			RadarLine.transform.localScale = new Vector3(1f, 1f, 1f);
			RadarLine.sprite = PLGlobal.Instance.RadarLineSprite;
			RadarLine.rectTransform.anchoredPosition3D = RadarLine.transform.localPosition;
			RadarLine.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1024f);
			RadarLine.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1024f);
		}
		if (DWLRootTransform == null)
		{
			DWLRootTransform = new GameObject("DWLRootTransform", typeof(RectTransform)).transform;
			DWLRootTransform.SetParent(MyShipUIRootTransform.transform);
			DWLRootTransform.position = base.transform.position;
			DWLRootTransform.localRotation = Quaternion.identity;
			DWLRootTransform.localScale = Vector3.one;
			DWLRootTransform.GetComponent<RectTransform>().anchoredPosition3D = DWLRootTransform.transform.localPosition;
		}
		if (CurrentSector_Stats == null)
		{
			GameObject gameObject = new GameObject("CurrentSector_Stats", typeof(Text));
			gameObject.transform.SetParent(MyShipUIRootTransform.transform);
			gameObject.transform.localPosition = new Vector3(0f, -400f, 0f);
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			CurrentSector_Stats = gameObject.GetComponent<Text>();
			CurrentSector_Stats.font = PLGlobal.Instance.MainFont;
			CurrentSector_Stats.fontSize = 20;
			CurrentSector_Stats.rectTransform.anchoredPosition3D = CurrentSector_Stats.transform.localPosition;
			CurrentSector_Stats.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400f);
			CurrentSector_Stats.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
			CurrentSector_Stats.alignment = TextAnchor.MiddleCenter;
		}
		// The icon spins about z by the negative of the ship's yaw, so it shows the ship's heading
		// on the flat display.
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			Transform transform = PlayerShipIcon.transform;
			float x = 0f;
			float y = 0f;
			Quaternion rotation = PLEncounterManager.Instance.PlayerShip.Exterior.transform.rotation;
			transform.localRotation = Quaternion.Euler(x, y, 0f - rotation.eulerAngles.y);
		}
		PLSectorInfo currentSector = PLServer.GetCurrentSector();
		if (currentSector != null && !MyShipInfo.InWarp)
		{
			// The current sector has zero distance from itself, so it always passes this test and
			// always gets a marker.
			if (ShouldShowSector(currentSector))
			{
				ShowNavUIForSector(currentSector);
			}
			foreach (PLSectorInfo neighbor in currentSector.Neighbors)
			{
				if (neighbor != null && ShouldShowSector(neighbor))
				{
					ShowNavUIForSector(neighbor);
				}
			}
			int num = 2;
			// Under 150 biscuits sold gives 2 (High), 150–299 gives 1 (Medium), 300–25000 gives 0
			// (Low), and above 25000 gives -1 (None). For example, 200 maps to 1.
			num = ((currentSector.BiscuitsSoldCounter < 150) ? 2 : ((currentSector.BiscuitsSoldCounter < 300) ? 1 : ((currentSector.BiscuitsSoldCounter > 25000) ? (-1) : 0)));
			// Besides changes of level, roughly one frame in a thousand re-applies the localized
			// text.
			if (CurrentSector_Stats_DisplayedInterestLevel != num || UnityEngine.Random.value < 0.001f)
			{
				CurrentSector_Stats_DisplayedInterestLevel = num;
				switch (num)
				{
				case 2:
					CurrentSector_Stats.text = PLLocalize.Localize("Interest Level: High");
					break;
				case 1:
					CurrentSector_Stats.text = PLLocalize.Localize("Interest Level: Medium");
					break;
				case 0:
					CurrentSector_Stats.text = PLLocalize.Localize("Interest Level: Low (perhaps return to this sector later)");
					break;
				default:
					CurrentSector_Stats.text = PLLocalize.Localize("Interest Level: None");
					break;
				}
			}
		}
		CurrentSector_Stats.enabled = !MyShipInfo.InWarp;
		// Sweep angle from server time. Milliseconds become seconds mod 360, times 10, mod 360,
		// then subtracted from 360, giving one full turn every 36 seconds with a falling angle.
		// For example, 12,345 ms gives 12.345, then 123.45, then 236.55 degrees.
		float num2 = (float)((uint)PLServer.Instance.GetEstimatedServerMs() * 0.001 % 360.0);
		num2 *= 10f;
		num2 %= 360f;
		num2 = 360f - num2;
		RadarLine.transform.localRotation = Quaternion.Euler(0f, 0f, num2);
		RadarLine.enabled = !MyShipInfo.InWarp;
		PlayerShipIcon.enabled = !MyShipInfo.InWarp;
		foreach (NavSectorUIElement displayedNavUIElement in DisplayedNavUIElements)
		{
			if (displayedNavUIElement != null)
			{
				// Not refreshed within two frames: the marker fades at 1 per second. At 0 its Root
				// is destroyed and nulled, so the RemoveAll below drops it.
				if (Time.frameCount - displayedNavUIElement.LastActivationFrame > 2)
				{
					displayedNavUIElement.Alpha -= Time.deltaTime;
					if (displayedNavUIElement.Alpha <= 0f)
					{
						UnityEngine.Object.Destroy(displayedNavUIElement.Root);
						displayedNavUIElement.Root = null;
					}
				}
				else if (displayedNavUIElement.Sector != currentSector)
				{
					Vector3 localPosition = displayedNavUIElement.Root.transform.localPosition;
					// Marker direction in degrees, normalized to 0..360 so it can be compared with
					// the sweep angle.
					float num3 = Mathf.Atan2(localPosition.y, localPosition.x) * 57.29578f;
					num3 = (num3 + 360f) % 360f;
					// The sweep is within 5 degrees of the marker. Recording is limited to once
					// per 5 seconds, so a single pass is not stamped repeatedly.
					if (Mathf.Abs(num2 - num3) < 5f && Time.time - displayedNavUIElement.LastRadarAngleMatchTime > 5f)
					{
						displayedNavUIElement.LastRadarAngleMatchTime = Time.time;
					}
					// For 2 seconds after a match the marker brightens at 1 per second. After that
					// it fades at 0.2 per second, so a full fade takes 5 seconds.
					if (Time.time - displayedNavUIElement.LastRadarAngleMatchTime > 2f)
					{
						displayedNavUIElement.Alpha -= Time.deltaTime * 0.2f;
					}
					else
					{
						displayedNavUIElement.Alpha += Time.deltaTime;
					}
					displayedNavUIElement.Alpha = Mathf.Clamp(displayedNavUIElement.Alpha, 0f, 1f);
				}
				else
				{
					// The current sector's marker is always fully opaque.
					displayedNavUIElement.Alpha = 1f;
				}
			}
		}
		DisplayedNavUIElements.RemoveAll((NavSectorUIElement item) => item == null || item.Root == null);
		PLSectorInfo currentSector2 = PLServer.GetCurrentSector();
		if (currentSector2 != null)
		{
			foreach (NavSectorUIElement displayedNavUIElement2 in DisplayedNavUIElements)
			{
				if (displayedNavUIElement2 != null && displayedNavUIElement2.Sector != null)
				{
					// Galaxy offset flattened onto the XY plane and scaled by 4000, plus up to 20
					// units of jitter. For example, an offset of (0.05, -0.02, 0.3) places the
					// marker near (200, -80, 0).
					Vector3 vector = displayedNavUIElement2.Sector.Position - currentSector2.Position;
					vector.Scale(new Vector3(1f, 1f, 0f));
					displayedNavUIElement2.Root.transform.localPosition = vector * 4000f + displayedNavUIElement2.SmoothRandomOffset * 20f;
					if (Time.time - displayedNavUIElement2.LastLargeUpdateTime > 1f && UnityEngine.Random.Range(0, 3) == 0)
					{
						displayedNavUIElement2.LastLargeUpdateTime = Time.time;
						// The master scans every persistent ship for a boardable type in this
						// sector. Other clients rely on the list synced in OnPhotonSerializeView.
						if (PhotonNetwork.isMasterClient)
						{
							bool flag = false;
							foreach (PLPersistantShipInfo allPSI in PLServer.Instance.AllPSIs)
							{
								if (allPSI != null && allPSI.MyCurrentSector == displayedNavUIElement2.Sector && boardableTypes.Contains(allPSI.Type))
								{
									flag = true;
									break;
								}
							}
							displayedNavUIElement2.HasPotentialCustomer = flag;
						}
						else
						{
							displayedNavUIElement2.HasPotentialCustomer = ClientListPotentialCustomerSectorIDs.Contains(displayedNavUIElement2.Sector.ID);
						}
					}
					// Three styles: the current sector is full size with its name and no signal; a
					// flagged sector is full size with its name and a pulsing signal; any other
					// sector is half size with no name.
					if (displayedNavUIElement2.Sector == currentSector)
					{
						displayedNavUIElement2.Icon.color = PLInGameUI.FromAlpha(displayedNavUIElement2.Icon.color, displayedNavUIElement2.Alpha);
						displayedNavUIElement2.Root.transform.localScale = Vector3.one;
						displayedNavUIElement2.Name.enabled = true;
						displayedNavUIElement2.Signal.enabled = false;
					}
					else if (displayedNavUIElement2.HasPotentialCustomer)
					{
						displayedNavUIElement2.Icon.color = PLInGameUI.FromAlpha(displayedNavUIElement2.Icon.color, displayedNavUIElement2.Alpha);
						displayedNavUIElement2.Root.transform.localScale = Vector3.one;
						displayedNavUIElement2.Name.enabled = true;
						displayedNavUIElement2.Signal.enabled = true;
						// t is the number of seconds since the sweep crossed the marker. Over the
						// first second the ring grows from 0.5 to 1.5 scale while fading from
						// white to fully transparent black, so each pass produces one ping.
						float t = Time.time - displayedNavUIElement2.LastRadarAngleMatchTime;
						displayedNavUIElement2.Signal.transform.localScale = Vector3.one * (0.5f + Mathf.Clamp01(t));
						displayedNavUIElement2.Signal.color = Color.Lerp(Color.white, Color.black * 0f, Mathf.Clamp01(t));
					}
					else
					{
						displayedNavUIElement2.Icon.color = PLInGameUI.FromAlpha(displayedNavUIElement2.Icon.color, displayedNavUIElement2.Alpha);
						displayedNavUIElement2.Root.transform.localScale = Vector3.one * 0.5f;
						displayedNavUIElement2.Name.enabled = false;
						displayedNavUIElement2.Signal.enabled = false;
					}
					displayedNavUIElement2.Name.color = PLInGameUI.FromAlpha(displayedNavUIElement2.Name.color, displayedNavUIElement2.Alpha);
					// The lerp factor is deltaTime × 0.1, about 0.0017 per frame at 60 fps, so the
					// jitter wanders slowly instead of jumping.
					displayedNavUIElement2.SmoothRandomOffset = Vector3.Lerp(displayedNavUIElement2.SmoothRandomOffset, UnityEngine.Random.onUnitSphere, Mathf.Clamp01(Time.deltaTime * 0.1f));
				}
			}
		}
	}

	/// <summary>
	/// Returns the first marker whose Sector matches, or null if there is none.
	/// </summary>
	public NavSectorUIElement GetNavUIElementForSector(PLSectorInfo sector)
	{
		foreach (NavSectorUIElement displayedNavUIElement in DisplayedNavUIElements)
		{
			if (displayedNavUIElement != null && displayedNavUIElement.Sector == sector)
			{
				return displayedNavUIElement;
			}
		}
		return null;
	}

	/// <summary>
	/// Must be called every frame for each visible sector, or the marker starts fading after two
	/// frames. The name text is rewritten only when the sector changes or on a rare random refresh.
	/// </summary>
	public void ShowNavUIForSector(PLSectorInfo sector)
	{
		NavSectorUIElement navSectorUIElement = GetNavUIElementForSector(sector);
		if (navSectorUIElement == null)
		{
			navSectorUIElement = CreateNavUIElementForSector(sector);
		}
		navSectorUIElement.LastActivationFrame = Time.frameCount;
		if (navSectorUIElement.Name_LastDisplayedSector != sector || UnityEngine.Random.value < 0.001f)
		{
			navSectorUIElement.Name_LastDisplayedSector = sector;
			PLGlobal.SafeLabelSetText(navSectorUIElement.Name, sector.Name);
		}
	}

	/// <summary>
	/// Builds Root with the children Signal, Icon, Desc and Name in that order. Unity UI draws
	/// later siblings on top, so the name renders over the icon and the icon over the signal ring.
	/// The method depends on MyShipUIRootTransform already existing, which Update creates before
	/// calling ShowNavUIForSector.
	/// </summary>
	public NavSectorUIElement CreateNavUIElementForSector(PLSectorInfo sector)
	{
		GameObject gameObject = new GameObject("NavUI", typeof(RectTransform));
		gameObject.transform.SetParent(MyShipUIRootTransform.transform);
		gameObject.transform.localPosition = new Vector3(0f, 0f);
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		GameObject gameObject2 = new GameObject("Signal", typeof(Image));
		Image component = gameObject2.GetComponent<Image>();
		gameObject2.transform.SetParent(gameObject.transform);
		gameObject2.transform.localPosition = new Vector3(0f, 0f);
		gameObject2.transform.localRotation = Quaternion.identity;
		gameObject2.transform.localScale = Vector3.one;
		component.sprite = PLGlobal.Instance.CircleSprite;
		component.rectTransform.anchoredPosition3D = component.transform.localPosition;
		component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150f);
		component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150f);
		component.color = Color.yellow;
		GameObject gameObject3 = new GameObject("Icon", typeof(Image));
		Image component2 = gameObject3.GetComponent<Image>();
		gameObject3.transform.SetParent(gameObject.transform);
		gameObject3.transform.localPosition = new Vector3(0f, 0f);
		gameObject3.transform.localRotation = Quaternion.identity;
		gameObject3.transform.localScale = Vector3.one;
		component2.sprite = PLGlobal.Instance.CircleSprite;
		component2.rectTransform.anchoredPosition3D = component2.transform.localPosition;
		component2.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 70f);
		component2.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);
		// Faction -1 keeps the default image color. Any other value indexes the galaxy's faction
		// color table.
		if (sector.MySPI.Faction != -1)
		{
			component2.color = PLGlobal.Instance.Galaxy.FactionColors[sector.MySPI.Faction];
		}
		GameObject gameObject4 = new GameObject("Desc", typeof(Text));
		Text component3 = gameObject4.GetComponent<Text>();
		gameObject4.transform.SetParent(gameObject.transform);
		gameObject4.transform.localPosition = new Vector3(0f, -50f);
		gameObject4.transform.localRotation = Quaternion.identity;
		gameObject4.transform.localScale = Vector3.one;
		component3.font = PLGlobal.Instance.MainFont;
		component3.fontSize = 60;
		component3.rectTransform.anchoredPosition3D = component3.transform.localPosition;
		component3.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150f);
		component3.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 30f);
		component3.resizeTextForBestFit = true;
		component3.resizeTextMinSize = 6;
		component3.resizeTextMaxSize = 30;
		component3.lineSpacing = 20f;
		component3.alignment = TextAnchor.MiddleCenter;
		GameObject gameObject5 = new GameObject("Name", typeof(Text));
		Text component4 = gameObject5.GetComponent<Text>();
		gameObject5.transform.SetParent(gameObject.transform);
		gameObject5.transform.localPosition = new Vector3(0f, 0f);
		gameObject5.transform.localRotation = Quaternion.identity;
		gameObject5.transform.localScale = Vector3.one;
		component4.font = PLGlobal.Instance.MainFont;
		component4.fontSize = 60;
		component4.rectTransform.anchoredPosition3D = component4.transform.localPosition;
		component4.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 48f);
		component4.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 48f);
		component4.resizeTextForBestFit = true;
		component4.resizeTextMinSize = 6;
		component4.resizeTextMaxSize = 30;
		component4.lineSpacing = 20f;
		component4.alignment = TextAnchor.MiddleCenter;
		NavSectorUIElement navSectorUIElement = new NavSectorUIElement();
		navSectorUIElement.Name = component4;
		navSectorUIElement.Desc = component3;
		navSectorUIElement.Root = gameObject;
		navSectorUIElement.Icon = component2;
		navSectorUIElement.Signal = component;
		navSectorUIElement.Sector = sector;
		// The name is drawn in black over the colored icon. Update later changes only its alpha.
		navSectorUIElement.Name.color = Color.black;
		DisplayedNavUIElements.Add(navSectorUIElement);
		return navSectorUIElement;
	}

	/// <summary>
	/// A newly joined player needs the full list, so the next write is forced to include it.
	/// </summary>
	private void OnPhotonPlayerConnected(PhotonPlayer connected)
	{
		SendNewPCSListToClients = true;
	}

	/// <summary>
	/// Wire format: a bool, and only if that bool is true, a count followed by that many sector
	/// IDs. The writer sends the list on about one write in five (Random.Range(0,5) yields 0..4) or
	/// whenever a send is forced; otherwise it sends false. The read order must mirror the write
	/// order exactly.
	/// </summary>
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			if (UnityEngine.Random.Range(0, 5) != 0 && !SendNewPCSListToClients)
			{
				stream.SendNext(obj: false);
				return;
			}
			SendNewPCSListToClients = false;
			stream.SendNext(obj: true);
			// The count is written first so the reader knows how many IDs follow. Both loops use
			// the same test, so the count matches the number of IDs written.
			int num = 0;
			foreach (NavSectorUIElement displayedNavUIElement in DisplayedNavUIElements)
			{
				if (displayedNavUIElement != null && displayedNavUIElement.HasPotentialCustomer)
				{
					num++;
				}
			}
			stream.SendNext(num);
			foreach (NavSectorUIElement displayedNavUIElement2 in DisplayedNavUIElements)
			{
				if (displayedNavUIElement2 != null && displayedNavUIElement2.HasPotentialCustomer)
				{
					stream.SendNext(displayedNavUIElement2.Sector.ID);
				}
			}
		}
		else if ((bool)stream.ReceiveNext())
		{
			// The list is replaced only when a full list arrives. A false flag leaves the previous
			// IDs in place.
			ClientListPotentialCustomerSectorIDs.Clear();
			int num2 = (int)stream.ReceiveNext();
			for (int i = 0; i < num2; i++)
			{
				int item = (int)stream.ReceiveNext();
				ClientListPotentialCustomerSectorIDs.Add(item);
			}
		}
	}
}
