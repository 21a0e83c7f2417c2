/*
 * Draws HUD markers in world space over the 3D scene. These include labels for enemy and neutral
 * ships, labels for sectors within warp range, generic markers for space objects, nukes,
 * objectives, mines, scrap, projectiles and probes, the sensor-dish and tractor-beam overlays, and
 * a predicted arc for gravity-affected turret shots. Update runs every frame: it refreshes the
 * crosshairs, runs the sector, marker and sensor-dish passes, then builds the ship markers and the
 * attack corners. Marker objects are kept in three lists and found by ship reference, sector ID or
 * tracked transform. Each pass stamps LastProcessedFrame on the elements it still wants, and
 * elements left unstamped are destroyed afterwards. Other components turn the piloting, crosshair
 * and turret HUDs on by calling the Activate methods every frame; once a frame passes without a
 * call, those HUDs switch off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the marker lists, the frame stamps for HUD activation and the lazily created
/// turret-trajectory visuals. Everything is rebuilt or refreshed from game state in Update, so
/// almost no marker state lasts beyond a frame or two.
/// </summary>
public class PLUIOutsideWorldUI : PLUIMenu
{
	/// <summary>
	/// Set in Awake, so it refers to the instance that ran Awake most recently.
	/// </summary>
	public static PLUIOutsideWorldUI Instance;

	public GameObject ShipsRoot;

	public GameObject SectorsRoot;

	public GameObject OtherRoot;

	public GameObject KeenEyesRoot;

	public GameObject SensorDishUIRoot;

	public GameObject SensorDishCircles;

	public GameObject TractorBeamUIRoot;

	public Transform TractorBeamUIOffset;

	public Text SensorDish_CapacitorValue;

	public RawImage SensorDish_CapacitorFill;

	public Image LockOnCircle;

	public Image LockOnCircleFill;

	public Image TargetingCircle;

	public Image AttackCorners;

	public GameObject CollectingScrapRoot;

	public RawImage CollectingScrap_Fill;

	public GameObject ShipUIElement_Prefab;

	public GameObject SectorUIElement_Prefab;

	public GameObject KeenUIElement_Prefab;

	public Image Crosshair_Forward;

	public Image Crosshair_Back;

	public Image NextWaypointSector;

	public Sprite TurretHUD_LeadingTargetImage;

	public Canvas MyCanvas;

	private int TurretHUDActiveFrame;

	private PLTurret LastTurretHUDActive;

	private PLShipInfoBase MyShipInfo;

	private int LastPilotingHUDActivateFrame;

	private int LastCrosshairHUDActivateFrame;

	private bool pilotingHUDActive;

	private int LastRequestWaypointSectorUIFrame;

	public Sprite TurretProjTargetingImage;

	public Sprite TurretProjHitImage;

	public Material TurretLineRendererMaterial;

	private Image[] AbyssTurretTargetingImages;

	private Image AbyssHitLocationImage;

	private LineRenderer AbyssTurretLineRenderer;

	private const int numAbyssTargetingImages = 16;

	private const int numAbyssLineSegments = 100;

	private const float targetImagesOffsetBetweenSecs = 0.22f;

	private void Awake()
	{
		PLUIOutsideWorldUI.Instance = this;
		// The three prefabs sit in the scene as templates and are switched off so they never show
		// themselves. Each clone is switched back on right after it is instantiated.
		this.SectorUIElement_Prefab.SetActive(false);
		this.ShipUIElement_Prefab.SetActive(false);
		this.KeenUIElement_Prefab.SetActive(false);
	}

	public override void Start()
	{
		base.Start();
		// The canvas is bound to the first local pawn camera, so the camera system must already
		// have a current subsystem with at least one camera when Start runs.
		if (this.MyCanvas != null)
		{
			this.MyCanvas.worldCamera = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0];
		}
	}

	/// <summary>
	/// Call this every frame that the piloting HUD should show. Update treats a stamp from this
	/// frame or the previous one as active, so a call in frame 100 keeps the HUD on through frame
	/// 101.
	/// </summary>
	public void ActivatePilotingHUD()
	{
		this.LastPilotingHUDActivateFrame = Time.frameCount;
	}

	/// <summary>
	/// Uses the same one-frame window as ActivatePilotingHUD. Either flag enables both crosshairs.
	/// </summary>
	public void ActivateShipCrosshairHUD()
	{
		this.LastCrosshairHUDActivateFrame = Time.frameCount;
	}

	/// <summary>
	/// Returns the existing marker for a ship by comparing references, or, when asked, clones the
	/// ship prefab and binds its parts by child name. A child whose name matches none of the cases
	/// leaves its field null. Update later indexes SysIcon and SysText 0 to 3, so the prefab needs
	/// children named SystemLockOnIcon0 through SystemLockOnIcon3.
	/// </summary>
	private PLUIOutsideWorldUI.ShipUIElement GetShipUIElementForShip(PLShipInfoBase inShip, bool createIfDoesntExist = false)
	{
		foreach (PLUIOutsideWorldUI.ShipUIElement element in this.DisplayedShipUIElements)
		{
			if (element.Ship == inShip)
			{
				return element;
			}
		}
		if (createIfDoesntExist)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.ShipUIElement_Prefab);
			gameObject.SetActive(true);
			// SetParent with false keeps the prefab's local values, so the next three lines reset
			// position, scale and rotation explicitly.
			gameObject.transform.SetParent(this.ShipsRoot.transform, false);
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localRotation = Quaternion.identity;
			PLUIOutsideWorldUI.ShipUIElement newElement = new PLUIOutsideWorldUI.ShipUIElement();
			newElement.Ship = inShip;
			newElement.Root = gameObject;
			// Always four slots, filled below from the four numbered SystemLockOnIcon children.
			// The text for each slot is taken from that child's own children.
			newElement.SysIcon = new Image[4];
			newElement.SysText = new Text[4];
			foreach (Transform child in gameObject.transform)
			{
				if (child.name == "ShipName")
				{
					newElement.ShipName = child.GetComponent<Text>();
				}
				else if (child.name == "Corners")
				{
					newElement.Corners = child.GetComponent<Image>();
				}
				else if (child.name == "HullValue")
				{
					newElement.HullValue = child.GetComponent<Image>();
				}
				else if (child.name == "ShldValue")
				{
					newElement.ShldValue = child.GetComponent<Image>();
				}
				else if (child.name == "LockIcon")
				{
					newElement.LockIcon = child.GetComponent<RawImage>();
				}
				else if (child.name == "Shld")
				{
					newElement.Shld = child.GetComponent<Image>();
				}
				else if (child.name == "Hull")
				{
					newElement.Hull = child.GetComponent<Image>();
				}
				else if (child.name == "WarpCharge")
				{
					newElement.WarpCharge = child.GetComponent<Text>();
				}
				else if (child.name == "Distress1")
				{
					newElement.Distress1 = child.GetComponent<RawImage>();
				}
				else if (child.name == "Distress2")
				{
					newElement.Distress2 = child.GetComponent<RawImage>();
				}
				else if (child.name == "Distress3")
				{
					newElement.Distress3 = child.GetComponent<RawImage>();
				}
				else if (child.name == "WarpIcon")
				{
					newElement.WarpIcon = child.GetComponent<RawImage>();
				}
				else if (child.name == "SystemLockOnIcon0")
				{
					newElement.SysIcon[0] = child.GetComponent<Image>();
					newElement.SysText[0] = child.GetComponentInChildren<Text>();
				}
				else if (child.name == "SystemLockOnIcon1")
				{
					newElement.SysIcon[1] = child.GetComponent<Image>();
					newElement.SysText[1] = child.GetComponentInChildren<Text>();
				}
				else if (child.name == "SystemLockOnIcon2")
				{
					newElement.SysIcon[2] = child.GetComponent<Image>();
					newElement.SysText[2] = child.GetComponentInChildren<Text>();
				}
				else if (child.name == "SystemLockOnIcon3")
				{
					newElement.SysIcon[3] = child.GetComponent<Image>();
					newElement.SysText[3] = child.GetComponentInChildren<Text>();
				}
			}
			// Registered in the list so later lookups in the same frame return this instance
			// instead of cloning again.
			this.DisplayedShipUIElements.Add(newElement);
			return newElement;
		}
		return null;
	}

	/// <summary>
	/// Looks up sector markers by sector ID rather than by reference, so a sector info object that
	/// has been replaced but keeps its ID still maps to the same marker. Any other child names in
	/// the prefab are ignored.
	/// </summary>
	private PLUIOutsideWorldUI.SectorUIElement GetSectorUIElementForSector(PLSectorInfo inSector, bool createIfDoesntExist = false)
	{
		foreach (PLUIOutsideWorldUI.SectorUIElement element in this.DisplayedSectorUIElements)
		{
			if (element.SectorID == inSector.ID)
			{
				return element;
			}
		}
		if (createIfDoesntExist)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.SectorUIElement_Prefab);
			gameObject.SetActive(true);
			gameObject.transform.SetParent(this.SectorsRoot.transform, false);
			gameObject.transform.localPosition = Vector3.zero;
			// New sector markers start at zero scale. UpdateSectorUIs lerps the scale upward each
			// frame, so a label grows into view instead of popping in.
			gameObject.transform.localScale = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			PLUIOutsideWorldUI.SectorUIElement newElement = new PLUIOutsideWorldUI.SectorUIElement();
			newElement.SectorID = inSector.ID;
			newElement.Root = gameObject;
			foreach (Transform child in gameObject.transform)
			{
				if (child.name == "Label")
				{
					newElement.Label = child.GetComponent<Text>();
				}
				else if (child.name == "Image")
				{
					newElement.Image = child.GetComponent<Image>();
				}
				else if (child.name == "BG")
				{
					newElement.BG = child.GetComponent<Image>();
				}
			}
			this.DisplayedSectorUIElements.Add(newElement);
			return newElement;
		}
		return null;
	}

	/// <summary>
	/// Finds or creates the marker for a transform, then refreshes its name, label text and frame
	/// stamp on every call. Nuke, MyDSO and MyObj are read only when the marker is created, so a
	/// later request for the same transform with another objective leaves MyObj unchanged. If
	/// several requests hit one transform in a frame, the last one sets the label. The prefab's
	/// ShipName child must hold a Text, or the label assignment fails.
	/// </summary>
	private void RequestKeenUIElement(Transform transform, string name, PLSpaceLevelObjective optionalObj = null)
	{
		PLUIOutsideWorldUI.KeenUIElement element = this.GetKeenUIElementFromTransform(transform);
		if (element == null)
		{
			element = new PLUIOutsideWorldUI.KeenUIElement();
			// This Instantiate overload parents the clone under KeenEyesRoot at creation.
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.KeenUIElement_Prefab, this.KeenEyesRoot.transform);
			gameObject.SetActive(true);
			element.Root = gameObject;
			gameObject.transform.localScale = Vector3.one;
			element.Transform = transform;
			foreach (Transform child in element.Root.transform)
			{
				if (child.gameObject.name == "Corners")
				{
					element.Corners = child.GetComponentInChildren<Image>();
				}
				else if (child.gameObject.name == "ShipName")
				{
					element.Label = child.GetComponentInChildren<Text>();
				}
				else if (child.gameObject.name == "NukeHP")
				{
					element.NukeHealth = child.GetComponentInChildren<Image>();
				}
				else if (child.gameObject.name == "NukeHPSlow")
				{
					element.NukeHealthSlow = child.GetComponentInChildren<Image>();
				}
				else if (child.gameObject.name == "NukeHPBG")
				{
					element.NukeHealthBG = child.GetComponentInChildren<Image>();
				}
			}
			// These stay null for objects that are neither nukes nor damageable objects.
			// UpdateKeenUIElements chooses the label colour from whichever of these is set.
			element.Nuke = transform.GetComponent<PLNuke>();
			element.MyDSO = transform.GetComponent<PLDamageableSpaceObject>();
			element.MyObj = optionalObj;
			this.DisplayedKeenUIElements.Add(element);
		}
		element.Name = name;
		element.Label.text = element.Name;
		element.LastProcessedFrame = Time.frameCount;
	}

	/// <summary>
	/// Matches by transform reference. A tracked object that has been destroyed compares equal to
	/// null under Unity's overloaded equality, and the cleanup pass relies on that.
	/// </summary>
	private PLUIOutsideWorldUI.KeenUIElement GetKeenUIElementFromTransform(Transform inTransform)
	{
		foreach (PLUIOutsideWorldUI.KeenUIElement element in this.DisplayedKeenUIElements)
		{
			if (element.Transform == inTransform)
			{
				return element;
			}
		}
		return null;
	}

	/// <summary>
	/// Places one label for each sector that can be reached from the ship's current or interpolated
	/// starmap position. It uses the MyShipInfo chosen in the previous frame, because Update calls
	/// this before reassigning that field.
	/// </summary>
	private void UpdateSectorUIs()
	{
		if (this.MyShipInfo == null)
		{
			return;
		}
		// Sector labels appear only while warping, or when the ship control asks to show sectors
		// to the pilot.
		if (this.MyShipInfo.InWarp || (this.MyShipInfo.MyShipControl != null && this.MyShipInfo.MyShipControl.ShowSectorsPilot))
		{
			// Also needs the piloting HUD to have been activated this frame or the last one, and
			// needs the current hub ID to be a known, non-negative sector.
			if (this.pilotingHUDActive && PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLServer.Instance.GetCurrentHubID()) && PLServer.Instance.GetCurrentHubID() >= 0)
			{
				PLSectorInfo currentSector = PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.GetCurrentHubID()];
				if (currentSector != null)
				{
					PLSectorInfo nextWaypoint = null;
					// The path may still start with the sector the ship is in. For a path of 12,
					// 15, 20 with current sector 12, the next waypoint is 15. For a path of 15, 20
					// it is also 15. A path holding only 12 gives no waypoint.
					if (PLStarmap.Instance != null && PLStarmap.Instance.CurrentShipPath != null && PLStarmap.Instance.CurrentShipPath.Count > 0)
					{
						if (PLStarmap.Instance.CurrentShipPath[0].ID != PLServer.Instance.GetCurrentHubID())
						{
							nextWaypoint = PLStarmap.Instance.CurrentShipPath[0];
						}
						else if (PLStarmap.Instance.CurrentShipPath.Count > 1)
						{
							nextWaypoint = PLStarmap.Instance.CurrentShipPath[1];
						}
					}
					PLSectorInfo warpTarget = null;
					if (this.MyShipInfo.WarpTargetID >= 0 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(this.MyShipInfo.WarpTargetID))
					{
						warpTarget = PLGlobal.Instance.Galaxy.AllSectorInfos[this.MyShipInfo.WarpTargetID];
					}
					Vector3 shipPosition = currentSector.Position;
					if (this.MyShipInfo.InWarp && warpTarget != null)
					{
						// While warping, the reference point slides along the warp line. At
						// WarpTravelPercent 0.25 it sits a quarter of the way from the current
						// sector to the target.
						shipPosition = Vector3.Lerp(currentSector.Position, warpTarget.Position, this.MyShipInfo.WarpTravelPercent);
					}
					// Larger fields of view enlarge the labels. A field of view of 60 gives -2,
					// clamped to -0.4. A field of view of 90 gives 1, and 110 gives 3, clamped to
					// 2.
					float fovScaleOffset = Mathf.Clamp((PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].fieldOfView - 80f) * 0.1f, -0.4f, 2f);
					foreach (PLSectorInfo sector in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
					{
						// The sector the ship is in is skipped, except during warp, when the
						// sector being left is labelled too.
						if (sector != currentSector || this.MyShipInfo.InWarp)
						{
							// Comets are shown only when they are the warp target, unless the
							// starmap already chooses to show their background.
							if (PLStarmap.ShouldShowSectorBG(sector) || (sector.VisualIndication == ESectorVisualIndication.COMET && this.MyShipInfo.WarpTargetID == sector.ID))
							{
								bool bothInLongRangeNetwork = currentSector.IsPartOfLongRangeWarpNetwork && sector.IsPartOfLongRangeWarpNetwork;
								// Distance is measured on the starmap's X and Y only and kept
								// squared, so it is compared against WarpRange squared without a
								// square root. Two sectors that are both on the long-range network
								// skip the range test.
								float sqrDistance = Vector3.SqrMagnitude(new Vector2(sector.Position.x, sector.Position.y) - new Vector2(shipPosition.x, shipPosition.y));
								if (bothInLongRangeNetwork || sqrDistance < this.MyShipInfo.MyStats.WarpRange * this.MyShipInfo.MyStats.WarpRange)
								{
									PLUIOutsideWorldUI.SectorUIElement sectorUI = this.GetSectorUIElementForSector(sector, true);
									if (sectorUI != null)
									{
										sectorUI.LastProcessedFrame = Time.frameCount;
										Vector3 relPos = PLGlobal.GetRelPos_PlayerToPosition(sector, shipPosition);
										// The label is placed at the main camera plus an offset
										// from the helper, so labels keep their position relative
										// to the camera as it moves.
										sectorUI.Root.transform.position = PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position + PLGlobal.GetRelPosOffset_PlayerToSector(relPos);
										sectorUI.Root.transform.rotation = PLGlobal.SafeLookRotation(relPos.normalized, PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.up);
										if (sector.ID == this.MyShipInfo.WarpTargetID)
										{
											sectorUI.Label.color = Color.white;
											// The warp target's background pulses. The lerp factor
											// swings between 0.05 and 0.55 at 9 radians per second
											// before alpha is set to 0.4.
											sectorUI.BG.color = PLInGameUI.FromAlpha(Color.Lerp(Color.black, PLGlobal.Instance.ClassColors[0], Mathf.Sin(Time.time * 9f) * 0.25f + 0.3f), 0.4f);
										}
										else if (bothInLongRangeNetwork)
										{
											sectorUI.Label.color = Color.grey;
											sectorUI.BG.color = PLInGameUI.FromAlpha(Color.black, 0.6f);
										}
										else
										{
											sectorUI.Label.color = Color.white;
											sectorUI.BG.color = PLInGameUI.FromAlpha(Color.black, 0.4f);
										}
										// Raising to the ninth power keeps the sign, so labels
										// behind the camera stay negative and collapse to zero
										// scale below. A dot of 0.9 becomes about 0.39.
										float cameraFacing = Mathf.Clamp(Vector3.Dot(relPos.normalized, PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.forward), -1f, 1f);
										cameraFacing = Mathf.Pow(cameraFacing, 9f);
										float shipFacing = Mathf.Clamp(Vector3.Dot(relPos.normalized, this.MyShipInfo.Exterior.transform.forward), 0f, 1f);
										// Five squarings raise the clamped value to the 32nd
										// power, so only sectors almost straight ahead of the
										// ship's nose get the extra size. A dot of 0.95 gives
										// about 0.19.
										shipFacing *= shipFacing;
										shipFacing *= shipFacing;
										shipFacing *= shipFacing;
										shipFacing *= shipFacing;
										shipFacing *= shipFacing;
										if (cameraFacing > 0f)
										{
											// The target scale is 3, plus up to 3 for the ship
											// facing the sector, plus the field-of-view offset. A
											// sector dead ahead at field of view 80 aims for 6.
											// The lerp rate grows with cameraFacing, so centred
											// labels settle faster.
											sectorUI.Root.transform.localScale = Vector3.Lerp(sectorUI.Root.transform.localScale, Vector3.one * (3f + shipFacing * 3f + fovScaleOffset), cameraFacing * 18f * Time.deltaTime);
										}
										else
										{
											sectorUI.Root.transform.localScale = Vector3.zero;
										}
										if (nextWaypoint != null && sector.ID == nextWaypoint.ID)
										{
											// The frame stamp keeps the waypoint marker visible.
											// The marker takes this label's position and turns to
											// face the camera.
											this.LastRequestWaypointSectorUIFrame = Time.frameCount;
											this.NextWaypointSector.transform.position = sectorUI.Root.transform.position;
											this.NextWaypointSector.transform.LookAt(PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform);
										}
										// The icon takes the label colour that was just chosen for
										// the three cases.
										sectorUI.Image.color = sectorUI.Label.color;
										PLGlobal.SafeLabelSetText(sectorUI.Label, sector.Name);
									}
								}
							}
						}
					}
				}
			}
		}
		// Elements must be destroyed before RemoveAll drops them, or their GameObjects would be
		// orphaned in the scene. Both steps use the same predicate, so only elements stamped in
		// this frame survive.
		foreach (PLUIOutsideWorldUI.SectorUIElement element in this.DisplayedSectorUIElements)
		{
			if (Time.frameCount - element.LastProcessedFrame > 0)
			{
				UnityEngine.Object.Destroy(element.Root);
			}
		}
		this.DisplayedSectorUIElements.RemoveAll((PLUIOutsideWorldUI.SectorUIElement item) => Time.frameCount - item.LastProcessedFrame > 0);
		// The waypoint marker stays on while it was requested this frame or the previous one.
		PLGlobal.SafeGameObjectSetActive(this.NextWaypointSector.gameObject, Time.frameCount - this.LastRequestWaypointSectorUIFrame < 2);
		// A slow breathing pulse between 0.9 and 1.1 times normal size.
		this.NextWaypointSector.transform.localScale = Vector3.one * (1f + Mathf.Sin(Time.time) * 0.1f);
	}

	/// <summary>
	/// Call this every frame the turret HUD is in use. Update shows leading-target markers for this
	/// turret only while the stamp is at most one frame old.
	/// </summary>
	public void ActivateTurretHUD(PLTurret turret)
	{
		this.TurretHUDActiveFrame = Time.frameCount;
		this.LastTurretHUDActive = turret;
	}

	/// <summary>
	/// Requests markers for every object that should be labelled this frame, then destroys markers
	/// that are stale, then places and colours the rest. The two request groups overlap, and a
	/// later request for the same transform replaces the name set by an earlier one.
	/// </summary>
	private void UpdateKeenUIElements()
	{
		if (PLServer.Instance != null)
		{
			if (this.MyShipInfo != null)
			{
				PLPlayer controllerPlayer = PLServer.Instance.GetPlayerFromPlayerID(this.MyShipInfo.GetCurrentShipControllerPlayerID());
				bool inSensorDishMode = PLCameraSystem.Instance.GetModeString() == "SensorDish";
				// The first group, which covers damageable objects, nukes and the objective, runs
				// only when there is no player ship or it is not in warp.
				if (PLEncounterManager.Instance.PlayerShip == null || !PLEncounterManager.Instance.PlayerShip.InWarp)
				{
					foreach (PLDamageableSpaceObject dso in PLDamageableSpaceObject.All)
					{
						if (dso != null)
						{
							// The health threshold skips destroyed objects. The object itself
							// decides through SpaceTarget_ShowOnRightSide whether it wants a
							// marker.
							if (dso.Health > 0.0001f && dso.SpaceTarget_ShowOnRightSide())
							{
								float sqrDistance = Vector3.SqrMagnitude(dso.transform.position - this.MyShipInfo.Exterior.transform.position);
								// On the academy ship the distance is forced to zero, so any
								// object with non-zero MaxHealth passes the range test.
								if (this.MyShipInfo.ShipTypeID == EShipType.E_ACADEMY)
								{
									sqrDistance = 0f;
								}
								// The visible range scales with toughness. With MaxHealth 500 the
								// range is 1000 units, compared against a squared distance of
								// 1,000,000.
								float showRange = dso.MaxHealth * 2f;
								if (sqrDistance < showRange * showRange)
								{
									this.RequestKeenUIElement(dso.transform, PLLocalize.Localize(dso.DisplayName, false), null);
								}
							}
						}
					}
					foreach (PLProjectile projectile in PLServer.Instance.m_ActiveProjectiles)
					{
						if (projectile != null && projectile.ProjID != -1 && !projectile.IsExploded() && projectile.gameObject != null)
						{
							// Only nukes are labelled in this loop. Other projectiles get a marker
							// only in the second group below.
							PLNuke nuke = projectile as PLNuke;
							if (nuke != null)
							{
								this.RequestKeenUIElement(projectile.transform, "NUKE", null);
							}
						}
					}
					if (PLSpaceLevelObjective.CurrentObjective != null && PLSpaceLevelObjective.CurrentObjective.ShowObjectiveLocation())
					{
						this.RequestKeenUIElement(PLSpaceLevelObjective.CurrentObjective.GetObjectiveVisualLocation(), "Objective", PLSpaceLevelObjective.CurrentObjective);
					}
				}
				// The second group needs the ship controller's talent check or sensor-dish camera
				// mode, plus a player ship that is not in warp.
				if (((controllerPlayer != null && controllerPlayer.Talents[10] > 0) || inSensorDishMode) && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
				{
					// Scrap discovery walks every special net object, so the list is rebuilt at
					// most once every 5 seconds. LastSpaceScrapListTime starts at float.MinValue,
					// so the first pass always rebuilds.
					if (Time.time - this.LastSpaceScrapListTime > 5f)
					{
						this.LastSpaceScrapListTime = Time.time;
						this.cachedSpaceScrapList.Clear();
						// If GetCPEI returns null, the list stays empty until the next rebuild.
						if (PLEncounterManager.Instance.GetCPEI() != null)
						{
							int objectCount = PLSpecialEncounterNetObject.GetCountOfSpecialNetObjects();
							for (int i = 0; i < objectCount; i++)
							{
								PLSpecialEncounterNetObject netObject = PLSpecialEncounterNetObject.GetObjectAtID(i);
								if (netObject != null)
								{
									PLSpaceScrap scrap = netObject as PLSpaceScrap;
									if (scrap != null)
									{
										this.cachedSpaceScrapList.Add(scrap);
									}
								}
							}
						}
					}
					// Mines and scrap are labelled only while the ship has no TargetShip.
					if (this.MyShipInfo.TargetShip == null)
					{
						foreach (PLProximityMine mine in this.MyShipInfo.MyShipControl.ProximityMines)
						{
							if (mine != null && !mine.Exploded)
							{
								this.RequestKeenUIElement(mine.transform, "Mine", null);
							}
						}
						foreach (PLSpaceScrap scrap in this.cachedSpaceScrapList)
						{
							if (scrap != null && !scrap.Collected)
							{
								float sqrDistance = Vector3.SqrMagnitude(scrap.transform.position - this.MyShipInfo.Exterior.transform.position);
								// The default range is 400 units. In sensor-dish mode the ship's
								// scrap-collecting range is used instead. Both are compared as
								// squares.
								float scrapRange = 400f;
								if (inSensorDishMode)
								{
									scrapRange = this.MyShipInfo.SensorDishCollectingScrapRange;
								}
								if (sqrDistance < scrapRange * scrapRange)
								{
									if (scrap.IsSpecificComponentScrap && scrap.SpecificComponent_CompHash != -1)
									{
										// A component is built from the hash only to read its name
										// for the label. When the hash does not resolve, the label
										// is plain "Scrap".
										PLShipComponent component = PLShipComponent.CreateShipComponentFromHash(scrap.SpecificComponent_CompHash, null);
										if (component != null)
										{
											this.RequestKeenUIElement(scrap.transform, "Scrap (" + component.Name + ")", null);
										}
										else
										{
											this.RequestKeenUIElement(scrap.transform, "Scrap", null);
										}
									}
									else
									{
										this.RequestKeenUIElement(scrap.transform, "Scrap", null);
									}
								}
							}
						}
					}
					// Every live projectile gets a "!" label here, including nukes, which
					// overwrites the "NUKE" name given earlier in the same frame.
					foreach (PLProjectile projectile in PLServer.Instance.m_ActiveProjectiles)
					{
						if (projectile != null && projectile.ProjID != -1 && !projectile.IsExploded() && projectile.gameObject != null)
						{
							this.RequestKeenUIElement(projectile.transform, "!", null);
						}
					}
					foreach (PLProbeInstance probe in this.MyShipInfo.GetLaunchedProbes())
					{
						if (probe != null)
						{
							this.RequestKeenUIElement(probe.transform, "!", null);
						}
					}
				}
			}
		}
		// Markers survive two frames without a request. One stamped in frame 100 is destroyed in
		// frame 103. Markers whose tracked transform is gone are destroyed straight away. Setting
		// Root to null marks the element for the RemoveAll that follows.
		foreach (PLUIOutsideWorldUI.KeenUIElement element in this.DisplayedKeenUIElements)
		{
			if (Time.frameCount > element.LastProcessedFrame + 2 || element.Transform == null)
			{
				UnityEngine.Object.Destroy(element.Root);
				element.Root = null;
			}
		}
		this.DisplayedKeenUIElements.RemoveAll((PLUIOutsideWorldUI.KeenUIElement item) => item.Root == null);
		foreach (PLUIOutsideWorldUI.KeenUIElement element in this.DisplayedKeenUIElements)
		{
			element.Root.transform.position = element.Transform.position;
			element.Root.transform.LookAt(PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform, PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.up);
			// The marker's scale grows with distance from the camera, so its size on screen stays
			// roughly even. At 1000 units the scale is 0.3. At 5000 units it is 1.5, clamped to 1.
			Vector3 toCamera = element.Root.transform.position - PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position;
			float scale = Mathf.Clamp(toCamera.magnitude * 0.0003f, 0.01f, 1f);
			// The renderer is searched for only once. NoRendererFound stops the search from
			// repeating every frame for objects without one.
			if (element.Renderer == null && !element.NoRendererFound)
			{
				if (element.Transform != null)
				{
					element.Renderer = element.Transform.GetComponentInChildren<Renderer>();
				}
				if (element.Renderer == null)
				{
					element.NoRendererFound = true;
				}
			}
			if (element.Renderer != null)
			{
				// The corners frame the object's projected screen rectangle, enlarged 2.8 times,
				// and take the world-UI camera's rotation.
				Rect bounds = PLUIOutsideWorldUI.GetBoundsRectForUIElement(element.Renderer, element);
				element.Corners.transform.rotation = PLCameraSystem.Instance.CurrentSubSystem.OutsideWorldUI_Camera.transform.rotation;
				element.Corners.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, bounds.width * 2.8f);
				element.Corners.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, bounds.height * 2.8f);
			}
			// LookAt points the root's forward at the camera. The negative X scale mirrors the
			// element back so it reads correctly from the camera's side.
			element.Root.transform.localScale = new Vector3(-1f, 1f, 1f) * scale;
			if (element.Nuke != null)
			{
				// Both bars run 320 units wide at full health. A nuke with Health 50 and MaxHealth
				// 200 shows an 80-unit bar. The slow bar follows SlowHealth.
				element.NukeHealth.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 320f * (element.Nuke.Health / element.Nuke.MaxHealth));
				element.NukeHealthSlow.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 320f * (element.Nuke.SlowHealth / element.Nuke.MaxHealth));
				// Nukes blink red and white on a 0.5-second cycle, red for the first half.
				float blink = Time.time % 0.5f;
				element.Label.color = ((blink < 0.25f) ? Color.red : Color.white);
				element.Corners.color = element.Label.color;
			}
			else if (element.MyDSO != null)
			{
				if (element.MyDSO.SpaceTarget_HighlightNow())
				{
					// Highlighted objects blink on a shorter 0.4-second cycle.
					float blink = Time.time % 0.4f;
					element.Label.color = ((blink < 0.2f) ? Color.red : Color.white);
					element.Corners.color = element.Label.color;
				}
				else
				{
					element.Label.color = Color.white;
					element.Corners.color = element.Label.color;
				}
			}
			else if (element.MyObj != null)
			{
				// Objective markers are yellow. A marker with no nuke, object or objective keeps
				// its previous colours.
				element.Label.color = Color.yellow;
				element.Corners.color = element.Label.color;
			}
			// The health bars show only on nuke markers. The slow bar and the background follow
			// the main bar.
			element.NukeHealth.enabled = (element.Nuke != null);
			element.NukeHealthSlow.enabled = element.NukeHealth.enabled;
			element.NukeHealthBG.enabled = element.NukeHealth.enabled;
		}
	}

	/// <summary>
	/// Drives the sensor-dish reticle and the tractor-beam readouts from the local player's ship.
	/// The academy ship takes priority when it exists.
	/// </summary>
	private void UpdateSensorDishUI()
	{
		PLShipInfo ship = null;
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI != null)
		{
			ship = PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI.MyShipInfo;
		}
		if (PLAcademyShipInfo.Instance != null)
		{
			ship = PLAcademyShipInfo.Instance;
		}
		// The dish reticle needs sensor-dish mode and a known ship. It hides while a lock is in
		// progress and no dish target is set. The tractor root needs only the mode and the local
		// player.
		PLGlobal.SafeGameObjectSetActive(this.SensorDishUIRoot, PLCameraSystem.Instance.GetModeString() == "SensorDish" && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI != null && ship != null && (ship.SensorDishTargetShipID != -1 || !ship.SensorLockInProgress));
		PLGlobal.SafeGameObjectSetActive(this.TractorBeamUIRoot, PLCameraSystem.Instance.GetModeString() == "SensorDish" && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI != null);
		// Narrower fields of view push the overlays farther out. Field of view 60 gives 300, field
		// of view 90 gives 0, and 150 gives -600, clamped to -400.
		float depthOffset = Mathf.Clamp((90f - PLCameraSystem.GetACamera().fieldOfView) * 10f, -400f, 2000f);
		if (this.SensorDishUIRoot.activeSelf)
		{
			float idleFactor = 1f;
			// With a dish target the circles spin at 20 degrees per second and slide 500 units
			// farther forward. Without one, idleFactor stays 1 and they rest at depthOffset.
			if (ship != null && ship.SensorDishTargetShipID != -1)
			{
				idleFactor = 0f;
				this.SensorDishCircles.transform.Rotate(0f, 0f, Time.deltaTime * 20f, Space.Self);
			}
			this.SensorDishCircles.transform.localPosition = Vector3.Lerp(this.SensorDishCircles.transform.localPosition, Vector3.forward * ((1f - idleFactor) * 500f + depthOffset), Mathf.Clamp01(Time.deltaTime * 4f));
		}
		if (this.TractorBeamUIRoot.activeSelf && ship != null)
		{
			this.TractorBeamUIOffset.localPosition = new Vector3(0f, 0f, Mathf.Lerp(this.TractorBeamUIOffset.localPosition.z, depthOffset, Mathf.Clamp01(Time.deltaTime * 4f)));
			this.SensorDish_CapacitorValue.text = Mathf.RoundToInt(ship.SensorDishCapacitorCharge * 100f).ToString() + "%";
			// The lock circle moves out from 600 to 1100 units as SensorLockProgress rises from 0
			// to 1. Its direction turns from the tractor beam's forward toward the target by the
			// same progress.
			float lockRemaining = 1f - Mathf.Clamp01(ship.SensorLockProgress);
			if (ship.SensorLockInProgressTarget != null)
			{
				Vector3 lockDirection = Vector3.Lerp((ship.TractorBeamRotation * Vector3.forward).normalized, (ship.SensorLockInProgressTarget.Exterior.transform.position - ship.GetSensorDishPosition()).normalized, ship.SensorLockProgress);
				this.LockOnCircle.transform.position = ship.GetSensorDishPosition() + lockDirection * (600f + (1f - lockRemaining) * 500f);
				this.LockOnCircle.transform.rotation = Quaternion.LookRotation(lockDirection);
			}
			this.LockOnCircleFill.fillAmount = ship.SensorLockProgress;
			// The circle is shown only while a lock is in progress. It is moved only when a target
			// object exists.
			PLGlobal.SafeGameObjectSetActive(this.LockOnCircle.gameObject, ship.SensorLockInProgress);
			// The capacitor bar is 180 units wide at full charge. A charge of 0.5 gives 90 units
			// and the text "50%".
			this.SensorDish_CapacitorFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 180f * ship.SensorDishCapacitorCharge);
			// Scrap collection shows only while the timer runs and a scrap target is set. The
			// timer ratio is clamped, so a timer past its maximum draws a full bar.
			bool collectingScrap = ship.CollectingScrapTimer > 0f && ship.SensorDishCurrentSecondaryTarget_Scrap != null;
			PLGlobal.SafeGameObjectSetActive(this.CollectingScrapRoot, collectingScrap);
			if (collectingScrap)
			{
				float scrapProgress = Mathf.Clamp01(ship.CollectingScrapTimer / ship.CollectingScrapTimerMax);
				this.CollectingScrap_Fill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 180f * scrapProgress);
			}
			bool hasTarget = false;
			Vector3 targetPosition = Vector3.zero;
			// A sensor-lock target takes precedence over scrap for the targeting circle.
			if (ship.SensorLockInProgressTarget != null)
			{
				targetPosition = ship.SensorLockInProgressTarget.Exterior.transform.position;
				hasTarget = true;
			}
			else if (collectingScrap)
			{
				targetPosition = ship.SensorDishCurrentSecondaryTarget_Scrap.transform.position;
				hasTarget = true;
			}
			PLGlobal.SafeGameObjectSetActive(this.TargetingCircle.gameObject, hasTarget);
			if (hasTarget)
			{
				Vector3 targetDirection = (targetPosition - ship.GetSensorDishPosition()).normalized;
				// The circle floats 1200 units out from the dish toward the target and bobs 100
				// units in and out.
				this.TargetingCircle.transform.position = ship.GetSensorDishPosition() + targetDirection * (1200f + Mathf.Sin(Time.time * 2f) * 100f);
				this.TargetingCircle.transform.rotation = Quaternion.LookRotation(targetDirection);
			}
		}
	}

	/// <summary>
	/// Caches the mesh vertices on the first call. A renderer without a MeshFilter caches an empty
	/// array, so that element uses the coarser renderer-bounds rectangle from then on. The cache is
	/// never refreshed, so a later mesh swap keeps the old vertices.
	/// </summary>
	public static Rect GetBoundsRectForUIElement(Renderer inRend, PLUIOutsideWorldUI.ShipUIElement ui)
	{
		if (ui.CachedVertices == null)
		{
			MeshFilter component = inRend.GetComponent<MeshFilter>();
			if (component != null)
			{
				ui.CachedVertices = component.sharedMesh.vertices;
			}
			else
			{
				ui.CachedVertices = new Vector3[0];
			}
		}
		if (ui.CachedVertices == null || ui.CachedVertices.Length == 0)
		{
			return PLUIOutsideWorldUI.GetFromRenderer(inRend);
		}
		return PLUIOutsideWorldUI.CalcBoundsFromVertices(inRend.transform, ref ui.CachedVertices);
	}

	/// <summary>
	/// Same caching and fallback as the ship overload, stored on the generic marker.
	/// </summary>
	public static Rect GetBoundsRectForUIElement(Renderer inRend, PLUIOutsideWorldUI.KeenUIElement ui)
	{
		if (ui.CachedVertices == null)
		{
			MeshFilter component = inRend.GetComponent<MeshFilter>();
			if (component != null)
			{
				ui.CachedVertices = component.sharedMesh.vertices;
			}
			else
			{
				ui.CachedVertices = new Vector3[0];
			}
		}
		if (ui.CachedVertices == null || ui.CachedVertices.Length == 0)
		{
			return PLUIOutsideWorldUI.GetFromRenderer(inRend);
		}
		return PLUIOutsideWorldUI.CalcBoundsFromVertices(inRend.transform, ref ui.CachedVertices);
	}

	/// <summary>
	/// Projects all eight corners of the renderer's world-space bounding box into GUI coordinates
	/// and returns their min/max rectangle. This box can be looser than the mesh outline,
	/// especially for rotated objects.
	/// </summary>
	public static Rect GetFromRenderer(Renderer inRenderer)
	{
		Vector3 center = inRenderer.bounds.center;
		Vector3 extents = inRenderer.bounds.extents;
		Vector2[] corners = new Vector2[]
		{
			PLUIOutsideWorldUI.WorldToGUIPoint(new Vector3(center.x - extents.x, center.y - extents.y, center.z - extents.z)),
			PLUIOutsideWorldUI.WorldToGUIPoint(new Vector3(center.x + extents.x, center.y - extents.y, center.z - extents.z)),
			PLUIOutsideWorldUI.WorldToGUIPoint(new Vector3(center.x - extents.x, center.y - extents.y, center.z + extents.z)),
			PLUIOutsideWorldUI.WorldToGUIPoint(new Vector3(center.x + extents.x, center.y - extents.y, center.z + extents.z)),
			PLUIOutsideWorldUI.WorldToGUIPoint(new Vector3(center.x - extents.x, center.y + extents.y, center.z - extents.z)),
			PLUIOutsideWorldUI.WorldToGUIPoint(new Vector3(center.x + extents.x, center.y + extents.y, center.z - extents.z)),
			PLUIOutsideWorldUI.WorldToGUIPoint(new Vector3(center.x - extents.x, center.y + extents.y, center.z + extents.z)),
			PLUIOutsideWorldUI.WorldToGUIPoint(new Vector3(center.x + extents.x, center.y + extents.y, center.z + extents.z))
		};
		Vector2 min = corners[0];
		Vector2 max = corners[0];
		foreach (Vector2 point in corners)
		{
			min = Vector2.Min(min, point);
			max = Vector2.Max(max, point);
		}
		return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
	}

	/// <summary>
	/// Projects mesh vertices into GUI coordinates and takes the extremes. Large meshes are
	/// sampled: above 200 vertices every second vertex is used, and above 1000 every third, so 1500
	/// vertices need about 500 projections.
	/// </summary>
	public static Rect CalcBoundsFromVertices(Transform root, ref Vector3[] vertices)
	{
		float minX = float.MaxValue;
		float minY = float.MaxValue;
		float maxX = 0f;
		float maxY = 0f;
		for (int i = 0; i < vertices.Length; i++)
		{
			Vector2 point = PLUIOutsideWorldUI.WorldToGUIPoint(root.TransformPoint(vertices[i]));
			if (point.x < minX)
			{
				minX = point.x;
			}
			if (point.x > maxX)
			{
				maxX = point.x;
			}
			if (point.y < minY)
			{
				minY = point.y;
			}
			if (point.y > maxY)
			{
				maxY = point.y;
			}
			if (vertices.Length > 200)
			{
				i++;
			}
			if (vertices.Length > 1000)
			{
				i++;
			}
		}
		return new Rect(minX, minY, maxX - minX, maxY - minY);
	}

	/// <summary>
	/// Screen coordinates have their origin at the bottom left. Flipping Y gives GUI coordinates
	/// with the origin at the top left. Depth is dropped when the point is converted to Vector2.
	/// </summary>
	public static Vector2 WorldToGUIPoint(Vector3 world)
	{
		Vector2 screenPoint = PLCameraSystem.Instance.CurrentSubSystem.OutsideWorldUI_Camera.WorldToScreenPoint(world);
		screenPoint.y = (float)Screen.height - screenPoint.y;
		return screenPoint;
	}

	/// <summary>
	/// Shows the predicted arc of a gravity-affected shot from the first of turret slots 0 to 2
	/// that the local player controls. It uses sixteen dot images, a hit marker and a line. Nothing
	/// is drawn, and no visuals are created, while Visuals is inactive.
	/// </summary>
	public void UpdateAbyssElements()
	{
		if (!this.Visuals.activeSelf)
		{
			return;
		}
		// The images, the hit marker and the line renderer are created on first use and then
		// reused every frame. They are parented under Visuals so they hide with it.
		if (this.AbyssTurretTargetingImages == null)
		{
			this.AbyssTurretTargetingImages = new Image[16];
			for (int i = 0; i < 16; i++)
			{
				GameObject imageObject = new GameObject("AbyssTargeting", new Type[]
				{
					typeof(Image)
				});
				imageObject.transform.SetParent(this.Visuals.transform, false);
				this.AbyssTurretTargetingImages[i] = imageObject.GetComponent<Image>();
				this.AbyssTurretTargetingImages[i].sprite = this.TurretProjTargetingImage;
				this.AbyssTurretTargetingImages[i].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 2f);
				this.AbyssTurretTargetingImages[i].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 2f);
				this.AbyssTurretTargetingImages[i].gameObject.layer = 2;
			}
			GameObject hitObject = new GameObject("AbyssHitLocationImage", new Type[]
			{
				typeof(Image)
			});
			hitObject.transform.SetParent(this.Visuals.transform, false);
			this.AbyssHitLocationImage = hitObject.GetComponent<Image>();
			this.AbyssHitLocationImage.sprite = this.TurretProjHitImage;
			this.AbyssHitLocationImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 4f);
			this.AbyssHitLocationImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 4f);
			this.AbyssHitLocationImage.gameObject.layer = 2;
		}
		if (this.AbyssTurretLineRenderer == null)
		{
			GameObject lineObject = new GameObject("AbyssTurretLineRenderer", new Type[]
			{
				typeof(LineRenderer)
			});
			lineObject.transform.SetParent(this.Visuals.transform, false);
			this.AbyssTurretLineRenderer = lineObject.GetComponent<LineRenderer>();
			this.AbyssTurretLineRenderer.sharedMaterial = this.TurretLineRendererMaterial;
			this.AbyssTurretLineRenderer.widthCurve = AnimationCurve.Constant(0f, 1f, 0.1f);
			this.AbyssTurretLineRenderer.positionCount = 100;
			this.AbyssTurretLineRenderer.gameObject.layer = 2;
		}
		bool showTrajectory = false;
		// Needs a local pawn on a ship and a valid local player ID. Otherwise showTrajectory stays
		// false and everything is hidden below.
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.CurrentShip != null && (int)PLNetworkManager.Instance.LocalPlayerID != -1)
		{
			for (int turretIndex = 0; turretIndex < 3; turretIndex++)
			{
				if (PLNetworkManager.Instance.MyLocalPawn.CurrentShip.GetCurrentTurretControllerPlayerID(turretIndex) == (int)PLNetworkManager.Instance.LocalPlayerID)
				{
					PLTurret turret = PLNetworkManager.Instance.MyLocalPawn.CurrentShip.GetTurretAtID(turretIndex);
					if (turret != null && turret.TurretInstance != null && turret.TurretInstance.Proj != null)
					{
						// Only projectiles with a PLGravityProj are previewed. The loop breaks
						// after the first one drawn.
						PLGravityProj gravityProj = turret.TurretInstance.Proj.GetComponent<PLGravityProj>();
						if (gravityProj != null)
						{
							Vector3 previousPosition = Vector3.zero;
							bool hitFound = false;
							// Dot spacing in time scales inversely with projectile speed. With
							// ProjSpeed 140 the spacing is 0.11 seconds, and dots sit at 0.11,
							// 0.22 and so on up to 1.76 seconds.
							float secondsBetweenImages = 0.22f / (turret.ProjSpeed / 70f);
							int visibleImageCount = 0;
							for (int k = 0; k < 16; k++)
							{
								this.AbyssTurretTargetingImages[k].transform.rotation = PLCameraSystem.GetCenterEyeAnchor().rotation;
								float imageSeconds = secondsBetweenImages + (float)k * secondsBetweenImages;
								this.AbyssTurretTargetingImages[k].transform.position = this.GetFuturePosAtSecondsOffset(turret, turret.TurretInstance, gravityProj.Gravity, imageSeconds);
								RaycastHit hit;
								// Each segment between consecutive dots is line-cast, starting
								// from the second dot, so the stretch from the muzzle to the first
								// dot is not tested. The first hit places the hit marker, and
								// every later dot is hidden.
								if (k > 0 && !hitFound && Physics.Linecast(previousPosition, this.AbyssTurretTargetingImages[k].transform.position, out hit, 524289))
								{
									hitFound = true;
									this.AbyssHitLocationImage.transform.rotation = PLCameraSystem.GetCenterEyeAnchor().rotation * Quaternion.Euler(0f, 0f, 45f);
									this.AbyssHitLocationImage.transform.position = hit.point;
									this.AbyssHitLocationImage.enabled = true;
								}
								if (!hitFound)
								{
									previousPosition = this.AbyssTurretTargetingImages[k].transform.position;
									// A highlight travels along the dots once per sixteen
									// spacings. A dot turns fully blue when the cycle time reaches
									// its own time and fades over a third of a second either side.
									float pulse = 1f - Mathf.Clamp01(Mathf.Abs(imageSeconds - Time.time % (secondsBetweenImages * 16f)) * 3f);
									this.AbyssTurretTargetingImages[k].enabled = true;
									this.AbyssTurretTargetingImages[k].color = Color.Lerp(Color.white, Color.blue, pulse);
									visibleImageCount++;
								}
								else
								{
									this.AbyssTurretTargetingImages[k].enabled = false;
								}
							}
							if (!hitFound)
							{
								this.AbyssHitLocationImage.enabled = false;
							}
							this.AbyssTurretLineRenderer.SetPosition(0, this.GetFuturePosAtSecondsOffset(turret, turret.TurretInstance, gravityProj.Gravity, 0f));
							// Line points are spaced at 0.16 of the dot spacing, and 6.25 points
							// per visible dot make the line span the same time as the visible
							// dots. Sixteen visible dots give 101, capped at 100.
							float secondsBetweenLinePoints = secondsBetweenImages * 0.16f;
							this.AbyssTurretLineRenderer.positionCount = Mathf.Min(100, Mathf.FloorToInt((float)visibleImageCount * 6.25f) + 1);
							// Point 0 was set to the muzzle above. Point l+1 sits at time (l+1)
							// times the line spacing.
							for (int l = 0; l < this.AbyssTurretLineRenderer.positionCount - 1; l++)
							{
								if (l < this.AbyssTurretLineRenderer.positionCount)
								{
									float lineSeconds = secondsBetweenLinePoints + (float)l * secondsBetweenLinePoints;
									Vector3 linePoint = this.GetFuturePosAtSecondsOffset(turret, turret.TurretInstance, gravityProj.Gravity, lineSeconds);
									this.AbyssTurretLineRenderer.SetPosition(l + 1, linePoint);
								}
								else if (this.AbyssHitLocationImage.enabled && l == this.AbyssTurretLineRenderer.positionCount)
								{
									this.AbyssTurretLineRenderer.SetPosition(l + 1, this.AbyssHitLocationImage.transform.position);
								}
							}
							showTrajectory = true;
							break;
						}
					}
				}
			}
		}
		// The dots, the line and the hit marker are switched together, so all of them hide when no
		// turret qualifies.
		for (int m = 0; m < 16; m++)
		{
			PLGlobal.SafeGameObjectSetActive(this.AbyssTurretTargetingImages[m].gameObject, showTrajectory);
		}
		PLGlobal.SafeGameObjectSetActive(this.AbyssTurretLineRenderer.gameObject, showTrajectory);
		PLGlobal.SafeGameObjectSetActive(this.AbyssHitLocationImage.gameObject, showTrajectory);
	}

	/// <summary>
	/// Steps the projectile with Unity's fixed timestep, changing velocity before position, under a
	/// constant downward world gravity. The step count is the time divided by fixedDeltaTime,
	/// rounded up. With a timestep of 0.02, 0.11 seconds takes 6 steps, which covers 0.12 seconds.
	/// The cost grows with the time asked for, and this runs once per dot and once per line point
	/// every frame.
	/// </summary>
	private Vector3 GetFuturePosAtSecondsOffset(PLTurret turret, PLTurretInstance turretInstance, float gravity, float inSecs)
	{
		Vector3 position = turretInstance.FiringLoc.position;
		Vector3 velocity = turretInstance.FiringLoc.forward * turret.ProjSpeed;
		for (int i = 0; i < inSecs / Time.fixedDeltaTime; i++)
		{
			velocity += gravity * -Vector3.up * Time.fixedDeltaTime;
			position += velocity * Time.fixedDeltaTime;
		}
		return position;
	}

	protected override void Update()
	{
		base.Update();
		// Flips the canvas horizontally while the reflection flip is active. Taking the absolute
		// value first keeps the magnitude stable when the flip is applied in many frames in a row.
		float scaleX = Mathf.Abs(this.MyCanvas.transform.localScale.x) * Mathf.Sign((PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal) ? -1f : 1f);
		this.MyCanvas.transform.localScale = new Vector3(scaleX, this.MyCanvas.transform.localScale.y, this.MyCanvas.transform.localScale.z);
		this.pilotingHUDActive = (Time.frameCount - this.LastPilotingHUDActivateFrame <= 1);
		bool crosshairHUDActive = Time.frameCount - this.LastCrosshairHUDActivateFrame <= 1;
		this.Crosshair_Forward.enabled = (this.pilotingHUDActive || crosshairHUDActive);
		this.Crosshair_Back.enabled = (this.pilotingHUDActive || crosshairHUDActive);
		// The crosshair flags are updated even while hidden. The passes below run only when
		// Visuals is active.
		if (!this.Visuals.activeSelf)
		{
			return;
		}
		// A leading-target marker is shown only when a turret reported this frame or the previous
		// one, applies leading to auto-aim, and its ship has that aux system active.
		bool showLeadingTarget = this.LastTurretHUDActive != null && Time.frameCount - this.TurretHUDActiveFrame <= 1 && this.LastTurretHUDActive.ApplyLeadingToAutoAimShot() && this.LastTurretHUDActive.ShipStats != null && this.LastTurretHUDActive.ShipStats.Ship != null && this.LastTurretHUDActive.ShipStats.Ship.IsAuxSystemActive(4);
		// These passes read MyShipInfo before it is reassigned below, so they work with the ship
		// chosen in the previous frame.
		this.UpdateSectorUIs();
		this.UpdateKeenUIElements();
		this.UpdateSensorDishUI();
		if (PLNetworkManager.Instance.MyLocalPawn != null)
		{
			// Priority goes from the pawn's ship, to the academy ship, to the ship owned by the
			// pilot or turret camera mode. The last assignment wins.
			this.MyShipInfo = PLNetworkManager.Instance.MyLocalPawn.CurrentShip;
			if (PLAcademyShipInfo.Instance != null)
			{
				this.MyShipInfo = PLAcademyShipInfo.Instance;
			}
			if (PLCameraSystem.Instance.CurrentCameraMode.GetModeString() == "Pilot")
			{
				PLCameraMode_Pilot pilotMode = PLCameraSystem.Instance.CurrentCameraMode as PLCameraMode_Pilot;
				this.MyShipInfo = pilotMode.MyShipInfo;
			}
			else if (PLCameraSystem.Instance.CurrentCameraMode.GetModeString() == "Turret")
			{
				PLCameraMode_Turret turretMode = PLCameraSystem.Instance.CurrentCameraMode as PLCameraMode_Turret;
				this.MyShipInfo = turretMode.ShipInfo;
			}
			if (this.MyShipInfo != null)
			{
				if (this.MyShipInfo.ExteriorTransformCached != null)
				{
					// The crosshairs float 2500 units ahead of and behind the ship, turned with
					// its exterior.
					this.Crosshair_Forward.transform.position = this.MyShipInfo.ExteriorTransformCached.position + this.MyShipInfo.ExteriorTransformCached.forward * 2500f;
					this.Crosshair_Forward.transform.rotation = this.MyShipInfo.ExteriorTransformCached.rotation;
					this.Crosshair_Back.transform.position = this.MyShipInfo.ExteriorTransformCached.position - this.MyShipInfo.ExteriorTransformCached.forward * 2500f;
					this.Crosshair_Back.transform.rotation = this.MyShipInfo.ExteriorTransformCached.rotation;
				}
				foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
				{
					// The player's own ship, ships without a sensor object and guardian ships get
					// no marker.
					if (ship != null && ship != this.MyShipInfo && ship.MySensorObjectShip != null && ship.ShipTypeID != EShipType.E_GUARDIAN)
					{
						PLSensorObjectCacheData cacheData = ship.MySensorObjectShip.IsDetectedBy_CachedInfo(this.MyShipInfo, false);
						// A ship stays marked for 60 seconds after it was last detected.
						// IsDetected separates live contact from a last-known position.
						if (cacheData != null && Time.time - cacheData.LastDetectedTime < 60f)
						{
							PLUIOutsideWorldUI.ShipUIElement shipUI = this.GetShipUIElementForShip(ship, true);
							if (shipUI != null)
							{
								shipUI.LastProcessedFrame = Time.frameCount;
								Vector3 lastDetectedPosition = cacheData.LastDetectedPosition;
								// The label shows distance times 0.005 as km. 3000 units reads
								// "15.0". Live contacts get grey brackets around the tag. Stale
								// ones are greyed out entirely.
								Vector3 offset = lastDetectedPosition - this.MyShipInfo.GetCurrentSensorPosition();
								float distance = offset.magnitude;
								char tagChar = PLGlobal.getTagChar(ship.TagID);
								if (cacheData.IsDetected)
								{
									PLGlobal.SafeLabelSetText(shipUI.ShipName, string.Concat(new object[]
									{
										"<color=#333333>(</color> ",
										tagChar,
										" <color=#333333>)</color>  ",
										(distance * 0.001f * 5f).ToString("0.0"),
										" ",
										PLLocalize.Localize("km", false)
									}));
								}
								else
								{
									PLGlobal.SafeLabelSetText(shipUI.ShipName, string.Concat(new object[]
									{
										"<color=#555555>( ",
										tagChar,
										" )  ",
										(distance * 0.001f * 5f).ToString("0.0"),
										" ",
										PLLocalize.Localize("km", false),
										"</color>"
									}));
								}
								// The offset is recomputed from the camera only to orient the
								// marker. The scale and the label keep the distance from the
								// sensor.
								offset = lastDetectedPosition - PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position;
								Vector3 direction = offset.normalized;
								shipUI.Root.transform.position = lastDetectedPosition;
								shipUI.Root.transform.rotation = Quaternion.LookRotation(direction, PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.up);
								// Scale grows with sensor distance: 500 units gives 0.4, with
								// limits of 0.04 and 1. Stale contacts are drawn at half that
								// scale.
								float scale = Mathf.Clamp(distance * 0.0008f, 0.04f, 1f);
								if (!cacheData.IsDetected)
								{
									scale *= 0.5f;
								}
								if (cacheData.IsDetected && ship.ShouldShowWarpChargeUI())
								{
									shipUI.WarpCharge.enabled = true;
									shipUI.WarpIcon.enabled = true;
									// Warp charge is shown as a whole percentage beside an icon
									// that spins at 180 degrees per second.
									shipUI.WarpCharge.text = Mathf.RoundToInt(100f * ship.GetWarpChargePercentTotal()).ToString();
									shipUI.WarpIcon.transform.localEulerAngles = Vector3.forward * Time.time * 180f;
								}
								else
								{
									shipUI.WarpCharge.enabled = false;
									shipUI.WarpIcon.enabled = false;
								}
								for (int i = 0; i < 4; i++)
								{
									PLMainSystem system = ship.GetSystemFromID(i);
									// Each system icon shows only for a live, uninfected contact
									// whose system took damage in the last 3 seconds, and only
									// when the local player has the required talent. The Talents
									// length check guards that index.
									PLGlobal.SafeGameObjectSetActive(shipUI.SysIcon[i].gameObject, cacheData.IsDetected && ship != null && !ship.IsInfected && system != null && Time.time - system.LastDmgTime < 3f && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.Talents.Length > 4 && (int)PLNetworkManager.Instance.LocalPlayer.Talents[4] > 0);
									if (shipUI.SysIcon[i].gameObject.activeSelf)
									{
										// Health is rounded up, so a ratio of 0.421 shows 43.
										shipUI.SysText[i].text = Mathf.CeilToInt(system.GetHealthRatio() * 100f).ToString();
									}
								}
								if (ship.DistressSignalActive)
								{
									// Cycles the three distress icons twice a second, each lit for
									// about a third of the cycle.
									float distressPhase = Time.time * 2f % 1f;
									if (distressPhase < 0.33f)
									{
										shipUI.Distress1.enabled = true;
										shipUI.Distress2.enabled = false;
										shipUI.Distress3.enabled = false;
									}
									else if (distressPhase < 0.66f)
									{
										shipUI.Distress1.enabled = false;
										shipUI.Distress2.enabled = true;
										shipUI.Distress3.enabled = false;
									}
									else
									{
										shipUI.Distress1.enabled = false;
										shipUI.Distress2.enabled = false;
										shipUI.Distress3.enabled = true;
									}
								}
								else
								{
									shipUI.Distress1.enabled = false;
									shipUI.Distress2.enabled = false;
									shipUI.Distress3.enabled = false;
								}
								shipUI.Root.transform.localScale = Vector3.one * scale;
								if (ship.MyStats.HullMax != 0f && cacheData.IsDetected)
								{
									// The hull bar is 220 units wide at full hull. Its alpha is
									// seven times the ratio, so it fades only below about 14%: a
									// ratio of 0.1 gives alpha 0.7. A zero HullMax skips the
									// division.
									float hullRatio = Mathf.Clamp01(ship.MyStats.HullCurrent / ship.MyStats.HullMax);
									shipUI.HullValue.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 220f * hullRatio);
									shipUI.HullValue.color = PLInGameUI.FromAlpha(shipUI.HullValue.color, Mathf.Clamp01(7f * hullRatio));
									shipUI.Hull.enabled = true;
								}
								else
								{
									shipUI.HullValue.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
									shipUI.HullValue.color = PLInGameUI.FromAlpha(shipUI.HullValue.color, 0f);
									shipUI.Hull.enabled = false;
								}
								if (ship.MyStats.ShieldsMax != 0f && cacheData.IsDetected)
								{
									float shieldRatio = Mathf.Clamp01(ship.MyStats.ShieldsCurrent / ship.MyStats.ShieldsMax);
									float shieldAlpha = 1f;
									// Shields that are down halve the bar's alpha, and the shield
									// icon shows only while shields are up.
									if (!ship.ShieldIsActive)
									{
										shieldAlpha = 0.5f;
									}
									shipUI.ShldValue.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 220f * shieldRatio);
									shipUI.ShldValue.color = PLInGameUI.FromAlpha(shipUI.ShldValue.color, Mathf.Clamp01(7f * shieldRatio) * shieldAlpha);
									shipUI.Shld.enabled = ship.ShieldIsActive;
								}
								else
								{
									shipUI.ShldValue.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
									shipUI.ShldValue.color = PLInGameUI.FromAlpha(shipUI.ShldValue.color, 0f);
									shipUI.Shld.enabled = false;
								}
								// The corners keep a fixed 0.33 local scale. Their size follows
								// the marker scale, clamped between 0.5 and 1, so a scale of 0.2
								// gives 128 units.
								float cornerScale = Mathf.Clamp(scale, 0.5f, 1f);
								shipUI.Corners.transform.localScale = Vector3.one * 0.33f;
								shipUI.Corners.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 256f * cornerScale);
								shipUI.Corners.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 256f * cornerScale);
								// Colour priority: stale contacts are half grey, the captain's
								// target flashes from red to white every second, hostile ships are
								// dim red, and all others are white. The name label copies this
								// colour at the end.
								if (!cacheData.IsDetected)
								{
									shipUI.Corners.color = Color.white * 0.5f;
								}
								else if (ship.ShipID == this.MyShipInfo.CaptainTargetedSpaceTargetID)
								{
									shipUI.Corners.color = Color.Lerp(Color.red, Color.white, Time.time % 1f);
								}
								else if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.ShouldBeHostileToShip(ship, true, true, true))
								{
									shipUI.Corners.color = Color.red * 0.7f;
								}
								else
								{
									shipUI.Corners.color = Color.white;
								}
								shipUI.LockIcon.enabled = (cacheData.IsDetected && this.MyShipInfo.SensorDishTargetShipID == ship.ShipID);
								// The signal readout is created the first time a live contact is
								// seen in sensor-dish mode, sits 100 units to the left, and is
								// destroyed in any other mode.
								if (cacheData.IsDetected && PLCameraSystem.Instance.GetModeString() == "SensorDish")
								{
									if (shipUI.SignalReadout == null)
									{
										GameObject readoutObject = new GameObject("SignalReadout", new Type[]
										{
											typeof(Text)
										});
										Text readout = readoutObject.GetComponent<Text>();
										readout.font = PLGlobal.Instance.MainFontBold;
										readout.fontSize = 35;
										readout.alignment = TextAnchor.MiddleCenter;
										readout.verticalOverflow = VerticalWrapMode.Overflow;
										readout.horizontalOverflow = HorizontalWrapMode.Overflow;
										readout.color = PLGlobal.Instance.ClassColors[0];
										readout.material = PLGlobal.Instance.TextZTestOffMaterial;
										readoutObject.transform.SetParent(shipUI.Root.transform);
										readoutObject.transform.localScale = Vector3.one;
										readoutObject.transform.localRotation = Quaternion.identity;
										readoutObject.transform.localPosition = new Vector3(-100f, 0f);
										shipUI.SignalReadout = readout;
									}
									float signal = 0f;
									if (this.MyShipInfo != null)
									{
										// The signal strength uses the squared distance from the
										// ship's exterior to this ship's sensor position, together
										// with both ships' EM stats.
										signal = ship.MySensorObjectShip.GetDetectionSignal(Vector3.SqrMagnitude(ship.Exterior.transform.position - this.MyShipInfo.GetCurrentSensorPosition()), ship.MyStats.EMSignature, this.MyShipInfo.MyStats.EMDetection, this.MyShipInfo, ship.MySensorObjectShip);
									}
									string signalText = signal.ToString("0.0");
									shipUI.SignalReadout.text = signalText;
								}
								else if (shipUI.SignalReadout != null)
								{
									UnityEngine.Object.Destroy(shipUI.SignalReadout.gameObject);
								}
								// Damage numbers need the ShowDamageNumbers option set to 1. The
								// text dims from full red toward half over 2.5 seconds after the
								// last hit. Its scale is 0.4 plus up to 1.5 more, so 300 damage
								// gives 1.0.
								if (cacheData.IsDetected && ship.VisibleDamage > 0.1f && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ShowDamageNumbers") == 1)
								{
									if (shipUI.DamageText == null)
									{
										GameObject damageObject = new GameObject("Damage", new Type[]
										{
											typeof(Text)
										});
										Text damageText = damageObject.GetComponent<Text>();
										damageText.font = PLGlobal.Instance.MainFontBold;
										damageText.fontSize = 35;
										damageText.alignment = TextAnchor.MiddleLeft;
										damageText.verticalOverflow = VerticalWrapMode.Overflow;
										damageText.horizontalOverflow = HorizontalWrapMode.Overflow;
										damageText.material = PLGlobal.Instance.TextZTestOffMaterial;
										damageObject.transform.SetParent(shipUI.Root.transform);
										damageObject.transform.localScale = Vector3.one;
										damageObject.transform.localRotation = Quaternion.identity;
										damageObject.transform.localPosition = new Vector3(100f, 0f);
										shipUI.DamageText = damageText;
									}
									string damageString = ship.VisibleDamage.ToString("0");
									shipUI.DamageText.text = damageString;
									shipUI.DamageText.color = Color.red * (1f - Mathf.Clamp((Time.time - ship.LastDamageRecievedTime) * 0.2f, 0f, 0.5f));
									shipUI.DamageText.transform.localScale = Vector3.one * (0.4f + Mathf.Clamp(ship.VisibleDamage * 0.002f, 0f, 1.5f));
								}
								else if (shipUI.DamageText != null)
								{
									// Without fresh damage the text loses alpha at 2 per second
									// and is destroyed once nearly transparent, about half a
									// second from full opacity.
									shipUI.DamageText.color = PLInGameUI.FromAlpha(shipUI.DamageText.color, Mathf.Clamp01(shipUI.DamageText.color.a - 2f * Time.deltaTime));
									if (shipUI.DamageText.color.a < 0.002f)
									{
										UnityEngine.Object.Destroy(shipUI.DamageText.gameObject);
									}
								}
								// The leading marker is created once per ship and moved every
								// frame to the prediction from the turret given to
								// ActivateTurretHUD. Any other time it is destroyed.
								if (cacheData.IsDetected && showLeadingTarget && ship.ExteriorRigidbody != null)
								{
									if (shipUI.LeadingTarget == null)
									{
										GameObject leadingObject = new GameObject("LeadingTarget", new Type[]
										{
											typeof(Image)
										});
										Image leadingImage = leadingObject.GetComponent<Image>();
										leadingImage.sprite = this.TurretHUD_LeadingTargetImage;
										leadingImage.color = Color.white * 0.7f;
										leadingImage.material = PLGlobal.Instance.SpriteZTestOffMaterial;
										leadingObject.transform.SetParent(shipUI.Root.transform);
										leadingObject.transform.localScale = Vector3.one * 0.7f;
										leadingObject.transform.localRotation = Quaternion.identity;
										leadingImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 32f);
										leadingImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 32f);
										shipUI.LeadingTarget = leadingImage;
									}
									Vector3 predictedPosition = this.LastTurretHUDActive.CalculateTargetPredictionPosition(ship, out _, out _, true, default(Vector3));
									shipUI.LeadingTarget.transform.position = predictedPosition;
								}
								else if (shipUI.LeadingTarget != null)
								{
									UnityEngine.Object.Destroy(shipUI.LeadingTarget.gameObject);
								}
								shipUI.ShipName.color = shipUI.Corners.color;
							}
						}
					}
				}
			}
		}
		// Ships not stamped in this frame are dropped, including those that left the 60-second
		// detection window. Each is destroyed before removal so no GameObject is orphaned.
		foreach (PLUIOutsideWorldUI.ShipUIElement element in this.DisplayedShipUIElements)
		{
			if (Time.frameCount - element.LastProcessedFrame > 0)
			{
				UnityEngine.Object.Destroy(element.Root);
			}
		}
		this.DisplayedShipUIElements.RemoveAll((PLUIOutsideWorldUI.ShipUIElement item) => Time.frameCount - item.LastProcessedFrame > 0);
		Quaternion targetRotation = Quaternion.identity;
		// These defaults are used only when the attack corners end up disabled.
		float targetDistance = 1000f;
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			// The captain's target is first looked up as a ship and then as a generic space
			// target. The attack corners follow that target's ship marker or generic marker.
			PLShipInfoBase targetShip = PLEncounterManager.Instance.GetShipFromID(PLEncounterManager.Instance.PlayerShip.CaptainTargetedSpaceTargetID);
			PLSpaceTarget spaceTarget = PLEncounterManager.Instance.GetSpaceTargetFromID(PLEncounterManager.Instance.PlayerShip.CaptainTargetedSpaceTargetID);
			if (targetShip != null)
			{
				PLUIOutsideWorldUI.ShipUIElement targetShipUI = this.GetShipUIElementForShip(targetShip, false);
				this.AttackCorners.enabled = (targetShipUI != null);
				if (this.AttackCorners.enabled)
				{
					targetRotation = targetShipUI.Root.transform.rotation;
					// The corners glide toward the marker at a rate of 9 per second instead of
					// snapping to it.
					this.AttackCorners.transform.position = Vector3.Lerp(this.AttackCorners.transform.position, targetShipUI.Root.transform.position, Mathf.Clamp01(Time.deltaTime * 9f));
					targetDistance = Vector3.Distance(PLEncounterManager.Instance.PlayerShip.GetCurrentSensorPosition(), targetShip.GetCurrentSensorPosition());
				}
			}
			else if (spaceTarget != null)
			{
				PLUIOutsideWorldUI.KeenUIElement targetKeenUI = this.GetKeenUIElementFromTransform(spaceTarget.transform);
				this.AttackCorners.enabled = (targetKeenUI != null);
				if (this.AttackCorners.enabled)
				{
					targetRotation = targetKeenUI.Root.transform.rotation;
					this.AttackCorners.transform.position = Vector3.Lerp(this.AttackCorners.transform.position, targetKeenUI.Root.transform.position, Mathf.Clamp01(Time.deltaTime * 9f));
					targetDistance = Vector3.Distance(PLEncounterManager.Instance.PlayerShip.GetCurrentSensorPosition(), spaceTarget.GetCurrentSensorPosition());
				}
			}
			else
			{
				this.AttackCorners.enabled = false;
			}
		}
		else
		{
			this.AttackCorners.enabled = false;
		}
		if (this.AttackCorners.enabled)
		{
			float baseSize = 300f;
			float pulseSize = 50f;
			float sizeScale = 0.5f;
			// Pulses once per second. The size swings from 125 to 175 units while the corners spin
			// at 90 degrees per second on top of the target marker's rotation.
			float pulse = Mathf.Sin(Time.time * 3.1415927f * 2f);
			this.AttackCorners.transform.rotation = targetRotation * Quaternion.Euler(new Vector3(0f, 0f, Time.time * 90f));
			this.AttackCorners.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (baseSize + pulse * pulseSize) * sizeScale);
			this.AttackCorners.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (baseSize + pulse * pulseSize) * sizeScale);
			// Scale grows with distance so the corners stay readable far away. At 2000 units the
			// scale is 2.05.
			this.AttackCorners.transform.localScale = Vector3.one * (0.05f + targetDistance * 0.001f);
		}
	}

	protected Dictionary<int, float> TimeSinceProjRenderBegin = new Dictionary<int, float>();

	/// <summary>
	/// Starting at float.MinValue forces the first scrap scan to run at once.
	/// </summary>
	private float LastSpaceScrapListTime = float.MinValue;

	/// <summary>
	/// Refilled at most every 5 seconds. It can hold scrap that has since been collected or
	/// destroyed, so users check for null and Collected.
	/// </summary>
	private List<PLSpaceScrap> cachedSpaceScrapList = new List<PLSpaceScrap>();

	/// <summary>
	/// Only the methods above add or remove entries. Each entry's Root is destroyed before it is
	/// removed.
	/// </summary>
	private List<PLUIOutsideWorldUI.ShipUIElement> DisplayedShipUIElements = new List<PLUIOutsideWorldUI.ShipUIElement>();

	private List<PLUIOutsideWorldUI.SectorUIElement> DisplayedSectorUIElements = new List<PLUIOutsideWorldUI.SectorUIElement>();

	private List<PLUIOutsideWorldUI.KeenUIElement> DisplayedKeenUIElements = new List<PLUIOutsideWorldUI.KeenUIElement>();

	/// <summary>
	/// Per-ship marker. The UI fields are bound by child name when the marker is created, apart
	/// from the readouts, which are made and destroyed lazily in Update.
	/// </summary>
	public class ShipUIElement
	{
		public PLShipInfoBase Ship;

		public GameObject Root;

		public Image Corners;

		public Text ShipName;

		public Image HullValue;

		public Image ShldValue;

		public Image Shld;

		public Image Hull;

		public Text WarpCharge;

		public RawImage WarpIcon;

		public RawImage Distress1;

		public RawImage Distress2;

		public RawImage Distress3;

		/// <summary>
		/// Null until the first bounds query. An empty array means the renderer-bounds fallback is
		/// used.
		/// </summary>
		public Vector3[] CachedVertices;

		/// <summary>
		/// LeadingTarget, DamageText and SignalReadout are null until Update first needs them and
		/// are destroyed again when no longer shown.
		/// </summary>
		public Image LeadingTarget;

		public Text DamageText;

		public Text SignalReadout;

		public RawImage LockIcon;

		public Image[] SysIcon;

		public Text[] SysText;

		/// <summary>
		/// Set to the frame in which the ship was last shown. Any earlier frame means the marker is
		/// destroyed in that frame's cleanup.
		/// </summary>
		public int LastProcessedFrame;
	}

	/// <summary>
	/// Marker for an arbitrary transform. It is removed once its transform is gone or it goes
	/// unrequested for more than two frames.
	/// </summary>
	public class KeenUIElement
	{
		public GameObject Root;

		public string Name;

		public Transform Transform;

		public Text Label;

		public Image Corners;

		public Renderer Renderer;

		/// <summary>
		/// Set once no renderer is found, so the search is not repeated.
		/// </summary>
		public bool NoRendererFound;

		public Vector3[] CachedVertices;

		public PLNuke Nuke;

		public Image NukeHealth;

		public Image NukeHealthSlow;

		public Image NukeHealthBG;

		public PLDamageableSpaceObject MyDSO;

		public PLSpaceLevelObjective MyObj;

		/// <summary>
		/// Allows a two-frame grace period, unlike ship and sector markers, which must be stamped
		/// every frame.
		/// </summary>
		public int LastProcessedFrame;
	}

	/// <summary>
	/// Sector marker keyed by sector ID. Its colour and scale are recomputed each frame in
	/// UpdateSectorUIs.
	/// </summary>
	public class SectorUIElement
	{
		public int SectorID;

		public GameObject Root;

		public Image Image;

		public Text Label;

		public Image BG;

		public int LastProcessedFrame;
	}
}
