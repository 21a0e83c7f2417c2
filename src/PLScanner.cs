/*
 * Drives a radar-style scanner display that tracks nearby objects with on-screen markers. Once per
 * second it walks several global registries (teleporter screens, pawns, pickups, research
 * materials, components, doors, planet mines and dialogue actors). For each newly eligible object
 * it spawns a marker from Target_Scanner_Prefab under RadarBG, and it destroys markers whose
 * target fails its type's check. Each marker is a TargetScannerInfo subclass whose static
 * CheckIfValid is used both to admit a target and, through the virtual IsStillValid, to cull it
 * later. Every frame it also finds the equipped scanner, refreshes the zoom and legend labels,
 * animates the ping circle and blip sound, and projects each tracked transform into the viewer's
 * local space to place and fade its marker.
 */
using UnityEngine;
using System.Collections.Generic;

public class PLScanner : MonoBehaviour
{
	/// <summary>
	/// Assigned only in Start, so it holds the most recently started scanner and is null before any
	/// Start has run.
	/// </summary>
	public static PLScanner Instance;
	/// <summary>
	/// Time the blip sound last played; starting at float.MinValue lets the first one-second gap
	/// check pass at once.
	/// </summary>
	public float LastBlipTime = float.MinValue;
	public GameObject Target_Scanner_Prefab;
	public UITexture RadarBG;
	public UITexture PingCircle;
	public UILabel ZoomText;
	public UILabel TargetInfoLabel;
	public Texture DAI_MissionStartTexture;
	public Texture DAI_MissionEndTexture;
	public PLPawnItem_Scanner ActiveScanner;
	/// <summary>
	/// Starts at float.MinValue so the very first Update runs the search and cull pass immediately.
	/// </summary>
	private float LastTrySearchTime = float.MinValue;
	/// <summary>
	/// One entry per tracked Transform; uniqueness is kept by checking IsDisplayingTransform before
	/// every Add.
	/// </summary>
	private List<TargetScannerInfo> m_AllTargetScannerInfos = new List<TargetScannerInfo>();
	/// <summary>
	/// Captured from the first dialogue-actor marker created, before any icon swap, and used to
	/// restore markers of actors with no mission available.
	/// </summary>
	private Texture DAI_DefaultTexture;

	/// <summary>
	/// Texture is the spawned marker, TextureBG the first child UITexture found under it, Transform
	/// the tracked object, and Color is reapplied to both textures every frame while in range.
	/// </summary>
	private class TargetScannerInfo
	{
		public UITexture Texture;
		public UITexture TextureBG;
		public Transform Transform;
		public Color Color;

		/// <summary>
		/// The base returns false, so a plain TargetScannerInfo would be removed at the next cull;
		/// subclasses forward to their own CheckIfValid.
		/// </summary>
		public virtual bool IsStillValid()
		{
			return false;
		}
	}

	private class TargetScannerInfo_PlanetMine : TargetScannerInfo
	{
		public PLPlanetMine MyMine;

		/// <summary>
		/// A mine counts only while it has not exploded, the viewed pawn's TLI has SubHubID 9001,
		/// and the player is outside every interior (CurrentInterior is null).
		/// </summary>
		public static bool CheckIfValid(PLPlanetMine inMine)
		{
			return inMine != null && !inMine.Exploded
				&& PLNetworkManager.Instance.ViewedPawn != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI.SubHubID == 9001
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior == null;
		}

		public override bool IsStillValid()
		{
			return CheckIfValid(MyMine);
		}
	}

	private class TargetScannerInfo_DialogueActor : TargetScannerInfo
	{
		public PLDialogueActorInstance MyDIA;

		/// <summary>
		/// Besides the shared SubHubID 9001 check, the actor must be enabled, active in the
		/// hierarchy, not ShipDialogue, and in the same interior as the player (both null also
		/// matches).
		/// </summary>
		public static bool CheckIfValid(PLDialogueActorInstance inDIA)
		{
			return inDIA != null && inDIA.enabled && !inDIA.ShipDialogue && inDIA.gameObject.activeInHierarchy
				&& PLNetworkManager.Instance.ViewedPawn != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI.SubHubID == 9001
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior == inDIA.MyInterior;
		}

		public override bool IsStillValid()
		{
			return CheckIfValid(MyDIA);
		}
	}

	private class TargetScannerInfo_Teleporter : TargetScannerInfo
	{
		public PLTeleportationScreen MyTeleporter;

		/// <summary>
		/// Valid only when the teleporter's hub OptionalTLI is exactly the viewed pawn's current
		/// TLI; unlike most types there is no SubHubID test.
		/// </summary>
		public static bool CheckIfValid(PLTeleportationScreen inTeleporter)
		{
			return inTeleporter != null && inTeleporter.MyScreenHubBase.OptionalTLI != null
				&& PLNetworkManager.Instance.ViewedPawn != null
				&& inTeleporter.MyScreenHubBase.OptionalTLI == PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI;
		}

		public override bool IsStillValid()
		{
			return CheckIfValid(MyTeleporter);
		}
	}

	private class TargetScannerInfo_PawnBase : TargetScannerInfo
	{
		public PLPawnBase MyPawn;

		/// <summary>
		/// Compares the pawn's MyInterior with the viewed pawn's MyInterior rather than the
		/// player's CurrentInterior, and excludes preview pawns.
		/// </summary>
		public static bool CheckIfValid(PLPawnBase inPawn)
		{
			return inPawn != null && inPawn.MyCurrentTLI != null
				&& PLNetworkManager.Instance.ViewedPawn != null
				&& inPawn.MyCurrentTLI == PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI
				&& inPawn.MyInterior == PLNetworkManager.Instance.ViewedPawn.MyInterior
				&& !inPawn.PreviewPawn;
		}

		public override bool IsStillValid()
		{
			return CheckIfValid(MyPawn);
		}
	}

	private class TargetScannerInfo_PickupObject : TargetScannerInfo
	{
		public PLPickupObject MyObj;

		/// <summary>
		/// Ordinary pickups: research materials are excluded here and handled by the next class;
		/// requires the TREASURE_HUNT talent above zero and a PickupID other than -1.
		/// </summary>
		public static bool CheckIfValid(PLPickupObject inObj)
		{
			return inObj != null && inObj.gameObject.activeInHierarchy && !inObj.PickedUp && inObj.PickupID != -1
				&& PLNetworkManager.Instance.ViewedPawn != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI.SubHubID == 9001
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior == inObj.MyInterior
				&& inObj.ItemType != EPawnItemType.E_RESEARCH_MAT
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().Talents[Talents.TREASURE_HUNT] > 0;
		}

		public override bool IsStillValid()
		{
			return CheckIfValid(MyObj);
		}
	}

	private class TargetScannerInfo_PickupResearchMat : TargetScannerInfo
	{
		public PLPickupObject MyObj;

		/// <summary>
		/// Mirror of the pickup check limited to research materials, gated on the TREASURE_HUNT_R
		/// talent instead.
		/// </summary>
		public static bool CheckIfValid(PLPickupObject inObj)
		{
			return inObj != null && inObj.gameObject.activeInHierarchy && !inObj.PickedUp && inObj.PickupID != -1
				&& PLNetworkManager.Instance.ViewedPawn != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI.SubHubID == 9001
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior == inObj.MyInterior
				&& inObj.ItemType == EPawnItemType.E_RESEARCH_MAT
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().Talents[Talents.TREASURE_HUNT_R] > 0;
		}

		public override bool IsStillValid()
		{
			return CheckIfValid(MyObj);
		}
	}

	private class TargetScannerInfo_PickupRandComp : TargetScannerInfo
	{
		public PLPickupRandomComponent MyComp;

		/// <summary>
		/// Also requires GetInternalComp to return non-null, so empty random-component pickups are
		/// skipped.
		/// </summary>
		public static bool CheckIfValid(PLPickupRandomComponent inComp)
		{
			return inComp != null && inComp.gameObject.activeInHierarchy && !inComp.PickedUp && inComp.GetInternalComp() != null && inComp.PickupID != -1
				&& PLNetworkManager.Instance.ViewedPawn != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI.SubHubID == 9001
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior == inComp.MyInterior
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().Talents[Talents.TREASURE_HUNT] > 0;
		}

		public override bool IsStillValid()
		{
			return CheckIfValid(MyComp);
		}
	}

	private class TargetScannerInfo_PickupComp : TargetScannerInfo
	{
		public PLPickupComponent MyComp;

		/// <summary>
		/// Same rules as the random-component check, applied to PLPickupComponent.
		/// </summary>
		public static bool CheckIfValid(PLPickupComponent inComp)
		{
			return inComp != null && inComp.gameObject.activeInHierarchy && !inComp.PickedUp && inComp.GetInternalComp() != null && inComp.PickupID != -1
				&& PLNetworkManager.Instance.ViewedPawn != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI.SubHubID == 9001
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior == inComp.MyInterior
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().Talents[Talents.TREASURE_HUNT] > 0;
		}

		public override bool IsStillValid()
		{
			return CheckIfValid(MyComp);
		}
	}

	private class TargetScannerInfo_Door : TargetScannerInfo
	{
		public PLInteriorDoor MyDoor;

		/// <summary>
		/// A door is shown when its ParentInterior equals the player's CurrentInterior, so with no
		/// interior only doors whose ParentInterior is null pass.
		/// </summary>
		public static bool CheckIfValid(PLInteriorDoor inDoor)
		{
			return inDoor != null
				&& PLNetworkManager.Instance.ViewedPawn != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI != null
				&& PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI.SubHubID == 9001
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null
				&& inDoor.ParentInterior == PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior;
		}

		public override bool IsStillValid()
		{
			return CheckIfValid(MyDoor);
		}
	}

	/// <summary>
	/// Linear scan of all markers; it runs once per candidate during each search, so cost grows
	/// with markers times candidates.
	/// </summary>
	private bool IsDisplayingTransform(Transform inTransform)
	{
		foreach (TargetScannerInfo tSI in m_AllTargetScannerInfos)
		{
			if (tSI.Transform == inTransform)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the first marker tracking this transform, or null when none exists.
	/// </summary>
	private TargetScannerInfo GetTSIForTransform(Transform inTransform)
	{
		foreach (TargetScannerInfo tSI in m_AllTargetScannerInfos)
		{
			if (tSI.Transform == inTransform)
			{
				return tSI;
			}
		}

		return null;
	}

	private void Start()
	{
		Instance = this;
	}

	/// <summary>
	/// Order per frame: resolve the equipped scanner, set labels, run the throttled search and
	/// cull, choose the zoom, then animate and place markers.
	/// </summary>
	private void Update()
	{
		// Active scanner!
		if (PLNetworkManager.Instance.ViewedPawn != null
			&& PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null
			&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyInventory != null)
		{
			// Reset every frame so unequipping clears it; the first inventory item with an EquipID
			// other than -1 and scanner type wins, and the as-cast yields null if it is not a
			// PLPawnItem_Scanner.
			ActiveScanner = null;
			foreach (PLPawnItem item in PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyInventory.AllItems)
			{
				if (item != null && item.EquipID != -1 && item.PawnItemType == EPawnItemType.E_SCANNER)
				{
					ActiveScanner = item as PLPawnItem_Scanner;
					break;
				}
			}
		}
		else
		{
			ActiveScanner = null;
		}

		// Gimme that zoom!
		if (ActiveScanner != null)
		{
			// ZoomLevel is zero-based and shown plus one, so ZoomLevel 0 with MaxZoomLevel 3 reads
			// "ZOOM LEVEL: 1 / 3".
			ZoomText.text = "ZOOM LEVEL: " + (ActiveScanner.ZoomLevel + 1) + " / " + ActiveScanner.MaxZoomLevel;
		}
		else
		{
			ZoomText.text = "";
		}

		// Target info :'D
		string str = "[ff0000](*) HOSTILE[-]\n[00ff00](*) CREW[-]\n[ffffff](*) NPC[-]\n[6666ff](*) DOOR[-]\n[ff00ff](*) TELEPORTER[-]";
		// The legend uses [rrggbb]...[-] color tags; the pickup and research lines are added only
		// when the same talents that gate those marker types are present.
		if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null)
		{
			if (PLNetworkManager.Instance.ViewedPawn.GetPlayer().Talents[Talents.TREASURE_HUNT] > 0)
			{
				str += "\n[FFFF00](*) PICKUPS[-]";
			}
			if (PLNetworkManager.Instance.ViewedPawn.GetPlayer().Talents[Talents.TREASURE_HUNT_R] > 0)
			{
				str += "\n[44FFFF](*) RESEARCH MATS[-]";
			}
		}
		PLGlobal.SafeLabelSetText(TargetInfoLabel, str);

		// Search and cull run at most once per second, while marker placement below still runs
		// every frame.
		if (Time.time - LastTrySearchTime > 1.0f)
		{
			LastTrySearchTime = Time.time;

			// TELEPORTERZZ
			if (PLNetworkManager.Instance.CurrentGame != null)
			{
				foreach (PLScreenHubBase hub in PLScreenHubBase.GetAllScreenHubs())
				{
					foreach (PLUIScreen screen in hub.AllScreens)
					{
						if (screen != null)
						{
							PLTeleportationScreen screenAsTeleporterScreen = screen as PLTeleportationScreen;
							// Screens may be null or non-teleporter screens; the cast plus
							// validity and duplicate checks admit each teleporter at most once.
							if (screenAsTeleporterScreen != null && TargetScannerInfo_Teleporter.CheckIfValid(screenAsTeleporterScreen) && !IsDisplayingTransform(screenAsTeleporterScreen.transform))
							{
								TargetScannerInfo_Teleporter tSI = new TargetScannerInfo_Teleporter();

								// The marker is parented to RadarBG with a reset local transform,
								// so the localPosition set later is in radar space; every type
								// below builds its marker the same way.
								GameObject TargetGO = Object.Instantiate(Target_Scanner_Prefab) as GameObject;
								TargetGO.transform.parent = RadarBG.transform;
								TargetGO.transform.localPosition = Vector3.zero;
								TargetGO.transform.localRotation = Quaternion.identity;
								TargetGO.transform.localScale = Vector3.one;
								tSI.MyTeleporter = screenAsTeleporterScreen;
								tSI.Texture = TargetGO.GetComponent<UITexture>();
								// Only the first child carrying a UITexture becomes TextureBG; if
								// there is none it stays null.
								foreach (Transform child in tSI.Texture.transform)
								{
									UITexture childTexture = child.GetComponent<UITexture>();
									if (childTexture != null)
									{
										tSI.TextureBG = childTexture;
										break;
									}
								}
								tSI.Transform = screenAsTeleporterScreen.transform;
								// Magenta, matching the TELEPORTER legend entry.
								tSI.Color = new Color(1.0f, 0.0f, 1.0f);
								m_AllTargetScannerInfos.Add(tSI);
							}
						}
					}
				}
			}

			// PAWNS!?!?!
			if (PLNetworkManager.Instance.CurrentGame != null)
			{
				foreach (PLPawnBase pawnBase in PLGameStatic.Instance.AllPawnBases)
				{
					if (TargetScannerInfo_PawnBase.CheckIfValid(pawnBase) && !IsDisplayingTransform(pawnBase.transform))
					{
						TargetScannerInfo_PawnBase tSI = new TargetScannerInfo_PawnBase();

						GameObject TargetGO = Object.Instantiate(Target_Scanner_Prefab) as GameObject;
						TargetGO.transform.parent = RadarBG.transform;
						TargetGO.transform.localPosition = Vector3.zero;
						TargetGO.transform.localRotation = Quaternion.identity;
						TargetGO.transform.localScale = Vector3.one;
						tSI.MyPawn = pawnBase;
						tSI.Texture = TargetGO.GetComponent<UITexture>();
						foreach (Transform child in tSI.Texture.transform)
						{
							UITexture childTexture = child.GetComponent<UITexture>();
							if (childTexture != null)
							{
								tSI.TextureBG = childTexture;
								break;
							}
						}
						tSI.Transform = pawnBase.transform;
						// Friendliness is read once when the marker is created; Color is not
						// recomputed later for this pawn.
						if (pawnBase.GetIsFriendly())
						{
							tSI.Color = Color.green;
						}
						else
						{
							tSI.Color = Color.red;
						}
						m_AllTargetScannerInfos.Add(tSI);
					}
				}
			}

			// PICKUPS!?!?!?!
			if (PLGameStatic.Instance != null)
			{
				// Items
				foreach (PLPickupObject obj in PLGameStatic.Instance.m_AllPickupObjects)
				{
					// The same pickup list is walked twice, once here for items and once for
					// research materials, with CheckIfValid splitting them by ItemType.
					if (TargetScannerInfo_PickupObject.CheckIfValid(obj) && !IsDisplayingTransform(obj.transform))
					{
						TargetScannerInfo_PickupObject tSI = new TargetScannerInfo_PickupObject();

						GameObject TargetGO = Object.Instantiate(Target_Scanner_Prefab) as GameObject;
						TargetGO.transform.parent = RadarBG.transform;
						TargetGO.transform.localPosition = Vector3.zero;
						TargetGO.transform.localRotation = Quaternion.identity;
						TargetGO.transform.localScale = Vector3.one;
						tSI.MyObj = obj;
						tSI.Color = Color.yellow;
						tSI.Transform = obj.transform;
						tSI.Texture = TargetGO.GetComponent<UITexture>();
						foreach (Transform child in tSI.Texture.transform)
						{
							UITexture childTexture = child.GetComponent<UITexture>();
							if (childTexture != null)
							{
								tSI.TextureBG = childTexture;
								break;
							}
						}
						m_AllTargetScannerInfos.Add(tSI);
					}
				}

				// Research Mats
				foreach (PLPickupObject obj in PLGameStatic.Instance.m_AllPickupObjects)
				{
					if (TargetScannerInfo_PickupResearchMat.CheckIfValid(obj) && !IsDisplayingTransform(obj.transform))
					{
						TargetScannerInfo_PickupResearchMat tSI = new TargetScannerInfo_PickupResearchMat();

						GameObject TargetGO = Object.Instantiate(Target_Scanner_Prefab) as GameObject;
						TargetGO.transform.parent = RadarBG.transform;
						TargetGO.transform.localPosition = Vector3.zero;
						TargetGO.transform.localRotation = Quaternion.identity;
						TargetGO.transform.localScale = Vector3.one;
						tSI.MyObj = obj;
						// Cyan tint for research materials, in line with the RESEARCH MATS legend
						// line.
						tSI.Color = new Color(0.2f, 1.0f, 1.0f);
						tSI.Transform = obj.transform;
						tSI.Texture = TargetGO.GetComponent<UITexture>();
						foreach (Transform child in tSI.Texture.transform)
						{
							UITexture childTexture = child.GetComponent<UITexture>();
							if (childTexture != null)
							{
								tSI.TextureBG = childTexture;
								break;
							}
						}
						m_AllTargetScannerInfos.Add(tSI);
					}
				}

				// Components
				foreach (PLPickupComponent comp in PLGameStatic.Instance.m_AllPickupComponents)
				{
					// Component pickups use yellow like ordinary pickups, under the same PICKUPS
					// legend entry.
					if (TargetScannerInfo_PickupComp.CheckIfValid(comp) && !IsDisplayingTransform(comp.transform))
					{
						TargetScannerInfo_PickupComp tSI = new TargetScannerInfo_PickupComp();

						GameObject TargetGO = Object.Instantiate(Target_Scanner_Prefab) as GameObject;
						TargetGO.transform.parent = RadarBG.transform;
						TargetGO.transform.localPosition = Vector3.zero;
						TargetGO.transform.localRotation = Quaternion.identity;
						TargetGO.transform.localScale = Vector3.one;
						tSI.MyComp = comp;
						tSI.Color = Color.yellow;
						tSI.Transform = comp.transform;
						tSI.Texture = TargetGO.GetComponent<UITexture>();
						foreach (Transform child in tSI.Texture.transform)
						{
							UITexture childTexture = child.GetComponent<UITexture>();
							if (childTexture != null)
							{
								tSI.TextureBG = childTexture;
								break;
							}
						}
						m_AllTargetScannerInfos.Add(tSI);
					}
				}

				// Random Components
				foreach (PLPickupRandomComponent comp in PLGameStatic.Instance.m_AllPickupRandomComponents)
				{
					if (TargetScannerInfo_PickupRandComp.CheckIfValid(comp) && !IsDisplayingTransform(comp.transform))
					{
						TargetScannerInfo_PickupRandComp tSI = new TargetScannerInfo_PickupRandComp();

						GameObject TargetGO = Object.Instantiate(Target_Scanner_Prefab) as GameObject;
						TargetGO.transform.parent = RadarBG.transform;
						TargetGO.transform.localPosition = Vector3.zero;
						TargetGO.transform.localRotation = Quaternion.identity;
						TargetGO.transform.localScale = Vector3.one;
						tSI.MyComp = comp;
						tSI.Color = Color.yellow;
						tSI.Transform = comp.transform;
						tSI.Texture = TargetGO.GetComponent<UITexture>();
						foreach (Transform child in tSI.Texture.transform)
						{
							UITexture childTexture = child.GetComponent<UITexture>();
							if (childTexture != null)
							{
								tSI.TextureBG = childTexture;
								break;
							}
						}
						m_AllTargetScannerInfos.Add(tSI);
					}
				}
			}

			// Doors <3<3<3<3<3<3<3<3<3
			foreach (PLInteriorDoor inDoor in PLInteriorDoor.AllInteriorDoors)
			{
				// Doors, mines and dialogue actors are scanned without the CurrentGame check used
				// for teleporters and pawns.
				if (TargetScannerInfo_Door.CheckIfValid(inDoor) && !IsDisplayingTransform(inDoor.transform))
				{
					TargetScannerInfo_Door tSI = new TargetScannerInfo_Door();

					GameObject TargetGO = Object.Instantiate(Target_Scanner_Prefab) as GameObject;
					TargetGO.transform.parent = RadarBG.transform;
					TargetGO.transform.localPosition = Vector3.zero;
					TargetGO.transform.localRotation = Quaternion.identity;
					TargetGO.transform.localScale = Vector3.one;
					tSI.MyDoor = inDoor;
					tSI.Color = Color.blue;
					tSI.Transform = inDoor.transform;
					tSI.Texture = TargetGO.GetComponent<UITexture>();
					foreach (Transform child in tSI.Texture.transform)
					{
						UITexture childTexture = child.GetComponent<UITexture>();
						if (childTexture != null)
						{
							tSI.TextureBG = childTexture;
							break;
						}
					}
					m_AllTargetScannerInfos.Add(tSI);
				}
			}

			// PlanetMines!!
			foreach (PLPlanetMine mine in PLPlanetMine.AllPlanetMines)
			{
				if (TargetScannerInfo_PlanetMine.CheckIfValid(mine) && !IsDisplayingTransform(mine.transform))
				{
					TargetScannerInfo_PlanetMine tSI = new TargetScannerInfo_PlanetMine();

					GameObject TargetGO = Object.Instantiate(Target_Scanner_Prefab) as GameObject;
					TargetGO.transform.parent = RadarBG.transform;
					TargetGO.transform.localPosition = Vector3.zero;
					TargetGO.transform.localRotation = Quaternion.identity;
					TargetGO.transform.localScale = Vector3.one;
					tSI.MyMine = mine;
					// Mines share red with hostile pawns.
					tSI.Color = Color.red;
					tSI.Transform = mine.transform;
					tSI.Texture = TargetGO.GetComponent<UITexture>();
					foreach (Transform child in tSI.Texture.transform)
					{
						UITexture childTexture = child.GetComponent<UITexture>();
						if (childTexture != null)
						{
							tSI.TextureBG = childTexture;
							break;
						}
					}
					m_AllTargetScannerInfos.Add(tSI);
				}
			}

			// Dialogue :'D
			foreach (PLDialogueActorInstance dAI in PLDialogueActorInstance.AllDialogueActorInstances)
			{
				// For a valid actor the marker is created if missing, then its icon is updated on
				// every search pass, whether the marker is new or old.
				if (TargetScannerInfo_DialogueActor.CheckIfValid(dAI))
				{
					// Add!
					if (!IsDisplayingTransform(dAI.transform))
					{
						TargetScannerInfo_DialogueActor tSI = new TargetScannerInfo_DialogueActor();

						GameObject TargetGO = Object.Instantiate(Target_Scanner_Prefab) as GameObject;
						TargetGO.transform.parent = RadarBG.transform;
						TargetGO.transform.localPosition = Vector3.zero;
						TargetGO.transform.localRotation = Quaternion.identity;
						TargetGO.transform.localScale = Vector3.one;
						tSI.MyDIA = dAI;
						tSI.Color = Color.white;
						tSI.Transform = dAI.transform;
						tSI.Texture = TargetGO.GetComponent<UITexture>();
						// Set only once, from a freshly instantiated marker, so it holds the
						// prefab's own texture rather than a mission icon.
						if (DAI_DefaultTexture == null)
							DAI_DefaultTexture = tSI.Texture.mainTexture;
						foreach (Transform child in tSI.Texture.transform)
						{
							UITexture childTexture = child.GetComponent<UITexture>();
							if (childTexture != null)
							{
								tSI.TextureBG = childTexture;
								break;
							}
						}
						m_AllTargetScannerInfos.Add(tSI);
					}

					// Dialogue Symbols
					{
						// Non-null here because the block above ensured a marker for this
						// transform exists.
						TargetScannerInfo tSI = GetTSIForTransform(dAI.transform);
						// Mission start takes priority over mission end; mission icons are 32 by
						// 32 and the default is 8 by 8, and the comparisons avoid reassigning the
						// texture each pass.
						if (dAI.HasMissionStartAvailable)
						{
							if (tSI.Texture.mainTexture != DAI_MissionStartTexture)
							{
								tSI.Texture.mainTexture = DAI_MissionStartTexture;
								tSI.Texture.width = 32;
								tSI.Texture.height = 32;
							}
						}
						else if (dAI.HasMissionEndAvailable)
						{
							if (tSI.Texture.mainTexture != DAI_MissionEndTexture)
							{
								tSI.Texture.mainTexture = DAI_MissionEndTexture;
								tSI.Texture.width = 32;
								tSI.Texture.height = 32;
							}
						}
						else if (tSI.Texture.mainTexture != DAI_DefaultTexture)
						{
							tSI.Texture.mainTexture = DAI_DefaultTexture;
							tSI.Texture.width = 8;
							tSI.Texture.height = 8;
						}
					}
				}
			}

			// KILL :'D
			List<TargetScannerInfo> allKills = new List<TargetScannerInfo>();
			// Invalid markers are gathered first and removed afterwards, because removing from
			// m_AllTargetScannerInfos inside this foreach would throw InvalidOperationException.
			foreach (TargetScannerInfo tSI in m_AllTargetScannerInfos)
			{
				if (!tSI.IsStillValid())
				{
					allKills.Add(tSI);
				}
			}

			foreach (TargetScannerInfo kill in allKills)
			{
				// Destroying the marker GameObject also removes its child background texture.
				Destroy(kill.Texture.gameObject);
				m_AllTargetScannerInfos.Remove(kill);
			}
		}
		
		// Falls back to 3 when the active item is not a scanner; ActiveScanner, by contrast, only
		// needs a scanner equipped, so markers can animate at zoom 3 while another item is held.
		int currZoom = 3;
		if (PLNetworkManager.Instance.ViewedPawn != null
			&& PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null
			&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyInventory != null
			&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyInventory.ActiveItem != null
			&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyInventory.ActiveItem.PawnItemType == EPawnItemType.E_SCANNER)
		{
			currZoom = (PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyInventory.ActiveItem as PLPawnItem_Scanner).ZoomLevel;
			// The legend is visible only while a scanner is the active item.
			TargetInfoLabel.enabled = true;
		}
		else
		{
			TargetInfoLabel.enabled = false;
		}

		if (PLNetworkManager.Instance.ViewedPawn != null && ActiveScanner != null)
		{
			// Tick tock
			float evenNum = (Time.time * 0.5f) % 1.0f;

			// The blip fires only in a short window at the start of each cycle, evenNum below
			// three frames' worth; at 60 fps that is about 0.05, and the one-second LastBlipTime
			// gap stops repeats inside that window.
			if (PLNetworkManager.Instance.ViewedPawn != null
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyInventory != null
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyInventory.ActiveItem != null
				&& PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyInventory.ActiveItem.PawnItemType == EPawnItemType.E_SCANNER
				&& Time.time - LastBlipTime > 1.0f
				&& evenNum < Time.deltaTime * 3.0f)
			{
				LastBlipTime = Time.time;

				PLMusic.PostEvent("play_sx_player_item_scanner_blip", PLNetworkManager.Instance.ViewedPawn.gameObject);
			}
			// The ping ring grows from 0 to zoom plus one each cycle; at currZoom 3 it ends at
			// scale 4.
			PingCircle.transform.localScale = Vector3.one * evenNum * (currZoom + 1);
			// Triangle fade: alpha is 0 at evenNum 0 and 1 and peaks at 0.25 when evenNum is 0.5.
			PingCircle.alpha = 0.5f * (0.5f - Mathf.Abs(0.5f - evenNum));

			// REACT!
			foreach (TargetScannerInfo tSI in m_AllTargetScannerInfos)
			{
				// Skips markers whose tracked object has been destroyed since the last cull.
				if (tSI.Transform != null)
				{
					Vector3 targetRealPos;

					// Switch types
					if (PLSteamVR_AllPlatforms.XRSettingsenabled && ActiveScanner.MyItemInstance != null)
					{
						targetRealPos = ActiveScanner.MyItemInstance.transform.InverseTransformPoint(tSI.Transform.position);
					}
					else
					{
						targetRealPos = PLNetworkManager.Instance.ViewedPawn.HorizontalMouseLook.transform.InverseTransformPoint(tSI.Transform.position);
					}

					if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
					{
						// Mirrors left and right while the local reflection flip is active.
						targetRealPos.x *= -1.0f;
					}
					// Height is dropped: local x stays x and local z becomes radar y.
					targetRealPos = new Vector3(targetRealPos.x, targetRealPos.z, 0.0f);

					// sqrMagnitude under 40000 means a planar distance below 200 units; farther
					// targets keep their marker but get zero alpha.
					if (targetRealPos.sqrMagnitude < 40000)
					{
						tSI.Texture.color = tSI.Color;
						tSI.TextureBG.color = tSI.Color;

						// Y-dist
						float yDiff = Mathf.Abs(PLNetworkManager.Instance.ViewedPawn.transform.position.y - tSI.Transform.position.y);
						// Height difference dims the marker: above 6 units alpha 0.33, above 3
						// units 0.66, otherwise full.
						if (yDiff > 6.0f)
						{
							tSI.Texture.alpha = 0.33f;
						}
						else if (yDiff > 3.0f)
						{
							tSI.Texture.alpha = 0.66f;
						}
						else
						{
							tSI.Texture.alpha = 1.0f;
						}
						
						// Scan blip size
						float outsideEffectMag = 1.0f - Mathf.Clamp01(Mathf.Abs(evenNum * 300.0f - targetRealPos.magnitude) * 0.005f);
						tSI.Texture.alpha *= Mathf.Clamp(outsideEffectMag, 0.85f, 1.0f);
						// The background glow is always a tenth of the marker's final alpha.
						tSI.TextureBG.alpha = 0.1f * tSI.Texture.alpha;
						
						// Local offset is multiplied by zoom plus one, so at currZoom 3 a target
						// 50 units straight ahead sits at radar y 200.
						tSI.Texture.transform.localPosition = targetRealPos * (currZoom + 1);
						tSI.Texture.transform.localScale = Vector3.one * 1.2f * Mathf.Clamp(outsideEffectMag, 0.75f, 1.0f);
					}
					else
					{
						tSI.Texture.alpha = 0.0f;
					}
				}
			}
		}
	}
}
