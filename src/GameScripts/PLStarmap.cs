using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Positions here use two spaces: galaxy coordinates as stored on each sector, and map units
/// obtained by multiplying by 2000, so a sector at galaxy (0.1, -0.2) sits at (200, -400) under the
/// map roots.
/// </summary>
public class PLStarmap : MonoBehaviour
{
	/// <summary>
	/// Display record for one sector that passes ShouldShowSector, kept in allSSDs under the sector
	/// ID; UpdateSectorDisplays creates and destroys it, and the label and icon live under RootGO.
	/// </summary>
	public class StarmapSectorDisplay
	{
		public PLSectorInfo Sector;

		public GameObject RootGO;

		public Image Icon;

		public Text Label;

		public Outline Outline;

		/// <summary>
		/// Set by UpdateSSDsOnScreen from IsSSDOnScreen; UpdateNearestSSD only adjusts labels of
		/// records where this is true, so it can lag the camera by up to one throttled pass.
		/// </summary>
		public bool OnScreen;

		/// <summary>
		/// Label scale for sectors without an icon, and the icon scale multiplier in Update;
		/// UpdateSectorDisplays resets it to 0.25 on every pass.
		/// </summary>
		public float Scale = 1f;
	}

	/// <summary>
	/// One cell of a faction's territory glow: a 10 by 10 vertex mesh whose vertex colours are the
	/// blurred presence of that faction's sectors around the cell.
	/// </summary>
	public class StarmapFactionAreaDisplay
	{
		public PLFactionInfo Faction;

		public GameObject FactionGO;

		public Mesh MeshData;

		/// <summary>
		/// Vertex positions relative to the cell's own transform, kept so later refreshes can
		/// recompute colours without reading the mesh back.
		/// </summary>
		public Vector3[] Verts;

		public MeshRenderer Renderer;

		public Material Material;

		/// <summary>
		/// Reused colour buffer; refreshes overwrite it in place and hand it to the mesh only when
		/// the cell is to be shown.
		/// </summary>
		public Color[] Colors;

		/// <summary>
		/// Packed grid key (gridX &lt;&lt; 16 | gridY) cast to int; together with Faction it
		/// identifies the cell for GetSFADForFaction.
		/// </summary>
		public int Index;

		public uint SectorsToConsiderKey;

		public Color LastSetColor;

		/// <summary>
		/// True when at least one vertex colour reached an alpha of 0.01; decides whether the
		/// renderer is enabled.
		/// </summary>
		public bool ShouldShow;
	}

	/// <summary>
	/// One mesh per faction holding a small diamond for every background-visible sector of that
	/// faction, rebuilt only when its sector list or visited count changes.
	/// </summary>
	public class StarmapFactionSectorDisplay
	{
		public PLFactionInfo Faction;

		public GameObject FactionGO;

		public Mesh MeshData;

		public MeshRenderer Renderer;

		/// <summary>
		/// Visited count at the last rebuild; a change forces a rebuild because visited and
		/// unvisited sectors use different shapes.
		/// </summary>
		public int VisitedSectorCount;

		/// <summary>
		/// Sector IDs at the last rebuild, compared element by element, in order, with a freshly
		/// gathered list to detect changes.
		/// </summary>
		public List<int> MySectorIDs = new List<int>();
	}

	/// <summary>
	/// A thin line from the ship's sector, or its warp target, to one neighbour; Update keeps these
	/// in AllDisplayLines.
	/// </summary>
	public class DisplayWarpLine
	{
		public int FromSectorID;

		public int ToSectorID;

		public Image Line;
	}

	/// <summary>
	/// A distress ring set for one sector: UpdateDistressSignals adds and marks records, while
	/// Update instantiates the three images, animates them and destroys them.
	/// </summary>
	public class DisplayDistressSignal
	{
		public PLSectorInfo MySectorInfo;

		public Image Texture;

		public Image Texture1;

		public Image Texture2;

		/// <summary>
		/// Cleared on the first animated frame, when the phase is anchored so the ring starts its
		/// cycle from zero.
		/// </summary>
		public bool FirstFrameShown = true;

		/// <summary>
		/// Set once the sector no longer carries a signal; Update removes the record only after the
		/// outer ring has faded almost to transparent.
		/// </summary>
		public bool MarkedForDel;

		/// <summary>
		/// Offset that cancels the phase on the first shown frame; see the pulse timing in Update.
		/// </summary>
		public float TimeOffsetFromInit;
	}

	/// <summary>
	/// Image stretched between two sectors, used both for course path segments in allDWLs and for
	/// swarm links in allSwarmDWLs. The ID pair is ordered, so A to B and B to A are different
	/// records.
	/// </summary>
	private class DisplayWaypointLine
	{
		public int sectorIDA;

		public int sectorIDB;

		public Image BG;
	}

	/// <summary>
	/// Square marker on one course goal sector; allDWSs holds one per goal ID.
	/// </summary>
	private class DisplayWaypointSector
	{
		public int sectorID;

		public Image BG;
	}

	/// <summary>
	/// Time of the last warp-neighbour line refresh in Update; starting at float.MinValue makes the
	/// first active frame refresh at once.
	/// </summary>
	private float Starmap_LastUpdateDistressSignal = float.MinValue;

	/// <summary>
	/// Distress ring records, written by the UpdateDistressSignals coroutine and read and pruned by
	/// Update, both on the main thread.
	/// </summary>
	public List<DisplayDistressSignal> AllDistressPrefabs = new List<DisplayDistressSignal>();

	/// <summary>
	/// Warp-neighbour lines, found by GetDisplayWarpLine through a linear search on the from and to
	/// IDs.
	/// </summary>
	public List<DisplayWarpLine> AllDisplayLines = new List<DisplayWarpLine>();

	/// <summary>
	/// Sector display records keyed by sector ID; coroutines copy its values before iterating,
	/// because other coroutines add and remove entries between their yields.
	/// </summary>
	private Dictionary<int, StarmapSectorDisplay> allSSDs = new Dictionary<int, StarmapSectorDisplay>();

	/// <summary>
	/// Territory glow cells of every faction; GetSFADForFaction scans this list linearly, so lookup
	/// cost grows with factions times grid cells.
	/// </summary>
	private List<StarmapFactionAreaDisplay> allSFADs = new List<StarmapFactionAreaDisplay>();

	private List<StarmapFactionSectorDisplay> allSFSDs = new List<StarmapFactionSectorDisplay>();

	private List<DisplayWaypointLine> allDWLs = new List<DisplayWaypointLine>();

	private List<DisplayWaypointSector> allDWSs = new List<DisplayWaypointSector>();

	/// <summary>
	/// Scratch lists for the once-per-second warp line refresh, cleared and refilled each time
	/// rather than allocated anew.
	/// </summary>
	private List<DisplayWarpLine> processedDWLs = new List<DisplayWarpLine>();

	private List<DisplayWarpLine> DWLSToDelete = new List<DisplayWarpLine>();

	/// <summary>
	/// Tuning factors for the visible rectangle in IsSSDOnScreen.
	/// </summary>
	public float WidthScale = 0.01f;

	public float HeightScale = 0.01f;

	public float Starmap_LastClickStartTime = float.MinValue;

	/// <summary>
	/// Time the right-click action went down; a release within 0.5 s counts as a click that edits
	/// course goals.
	/// </summary>
	public float Starmap_LastRightClickStartTime = float.MinValue;

	/// <summary>
	/// Flattened sector path through all course goals in order, rebuilt by
	/// UpdateWaypointLinesAndSectors and drawn as segments starting at currentSectorInfo.
	/// </summary>
	private List<PLSectorInfo> m_CurrentShipPath = new List<PLSectorInfo>();

	private List<DisplayWaypointLine> allSwarmDWLs = new List<DisplayWaypointLine>();

	/// <summary>
	/// Copy of the course goal IDs at the last path rebuild; any difference in count or order
	/// triggers the next rebuild.
	/// </summary>
	private List<int> cachedShipCourseGoals = new List<int>();

	/// <summary>
	/// Neighbour count of each cached goal at rebuild time, index-aligned with
	/// cachedShipCourseGoals, with 0 for a missing sector; a changed count means the route may
	/// differ.
	/// </summary>
	private List<int> cachedShipCourseGoalsNeighborCount = new List<int>();

	/// <summary>
	/// Scale and depth used to place particles at sector positions; particle positions use
	/// StarmapPSScale, not the 2000 used under the UI roots.
	/// </summary>
	public float StarmapPSScale = 2000f;

	public float StarmapPS_Offset = -700f;

	public float StarmapPSParticleSize = 1f;

	public GameObject StarmapDistressPrefab;

	/// <summary>
	/// True while zoomed in (camera z below 280); gates sector labels and changes icon tint and
	/// sector alpha.
	/// </summary>
	private bool ShowSectorNumbers;

	public Sprite GalaxyIcon_Store;

	public Sprite GalaxyIcon_ExoticStore;

	public Sprite GalaxyIcon_WarpNetwork;

	public Sprite GalaxyIcon_SectorCommander;

	public Sprite GalaxyIcon_Mission;

	public Sprite GalaxyIcon_Hub;

	public Sprite GalaxyIcon_Race;

	public Sprite GalaxyIcon_Scrapyard;

	public Canvas StarmapCanvas;

	public Sprite PlayerShipIcon_Regular;

	public Sprite PlayerShipIcon_InWarp;

	public Image HunterLocImage;

	public Image HunterWarpRange;

	public Image HunterLocBG;

	public MeshRenderer StormMapRenderer;

	/// <summary>
	/// Latched once any RACING_SECTOR exists, so Update stops scanning; ClearStarmap resets it. It
	/// drives the storm map renderer's visibility.
	/// </summary>
	private bool RacingSectorFound;

	/// <summary>
	/// Converts a ship's warp range into the local scale of the range circle images.
	/// </summary>
	public const float WarpRangeToStarmapRangeScalar = 20.15f;

	public Image Starmap_WarpRangeCircle;

	public Image Starmap_WarpLine;

	public Image StarmapCursor;

	public Image StarmapCursorLineVertical;

	public Image StarmapCursorLineHorizontal;

	public Transform WaypointInfoRoot;

	/// <summary>
	/// Display record of the prison-break sector, captured by UpdateSectorDisplays so Update can
	/// keep rewriting its name.
	/// </summary>
	private StarmapSectorDisplay PrisonBreakSSD;

	public RectTransform StarmapRoot;

	public RectTransform FactionDisplayRoot;

	public RectTransform SectorDisplayRoot;

	public RectTransform WarpLineRoot;

	public Material StarmapFactionMat;

	public Material StarmapSectorFactionMat;

	public Material GalaxyGlowMat;

	public Sprite StarmapSectorSprite;

	/// <summary>
	/// Negated cursor position in map units in x and y, with zoom in z; a larger z widens the
	/// visible area. Update clamps it on each active frame, with z no lower than -780.
	/// </summary>
	public Vector3 StarmapCameraOffset;

	public Image PlayerShipImage;

	public RectTransform SecretSector_PrisonRoot;

	public Text SecretSector_PrisonRoot_Name;

	public RectTransform SectorInfoRoot;

	public Text SectorInfoName;

	public Text SectorInfoDesc;

	/// <summary>
	/// Whether the map is open. Update forces it false while the tab menu is active or no pawn is
	/// viewed, and most coroutines idle while it is false.
	/// </summary>
	public bool IsActive;

	public Image SectorInfo;

	public Text SectorName;

	public Text SectorDescLeft;

	public Text SectorDescRight;

	/// <summary>
	/// Particle buffers reused across frames and regrown only when the particle system holds more
	/// particles than they can take.
	/// </summary>
	private ParticleSystem.Particle[] nebulaParticles;

	private ParticleSystem.Particle[] galaxyParticles;

	private ParticleSystem.Particle[] galaxyParticles2;

	private ParticleSystem.Particle[] galaxyParticles3;

	/// <summary>
	/// Extra z added before the aspect and scale factors in IsSSDOnScreen.
	/// </summary>
	public float WidthOffset;

	public float HeightOffset;

	/// <summary>
	/// Number of labels found active during the current UpdateNearestSSD pass; it resets at the
	/// start of each pass, so it is partial while a pass spans frames.
	/// </summary>
	public int DisplayedLabels;

	private ParticleSystem.Particle[] InfectedParticles;

	/// <summary>
	/// Base colour per nebula particle, index-aligned with the particles set in UpdateNebulas:
	/// green for GREEN_NEBULA, magenta otherwise.
	/// </summary>
	private Color[] defaultNebulaColors;

	/// <summary>
	/// Last instance to run Start or Update; code in this class also reaches its own state through
	/// it.
	/// </summary>
	public static PLStarmap Instance;

	/// <summary>
	/// Stops Update from starting the coroutine set more than once; ClearStarmap restarts the set
	/// on its own.
	/// </summary>
	private bool initCoroutinesCompleted;

	/// <summary>
	/// Ship's current sector, refreshed by Update and read by UpdateWaypointLinesAndSectors as the
	/// start of the drawn path.
	/// </summary>
	private PLSectorInfo currentSectorInfo;

	public ParticleSystem NebulaPS;

	public ParticleSystem InfectedPS;

	public ParticleSystem GalaxyPS;

	public ParticleSystem GalaxyPS2;

	public ParticleSystem GalaxyPS3;

	/// <summary>
	/// Being fields, these timers survive when ClearStarmap restarts UpdateNebulas; because they
	/// start at 0, the first particle setup waits until game time passes 5 s.
	/// </summary>
	private float NebulaPS_LastSetupTime;

	private float InfectedPS_LastSetupTime;

	/// <summary>
	/// Global throttle: at most one distress ring set is instantiated every 0.61 s, across all
	/// signals.
	/// </summary>
	private float LastDistressSignalDisplayCreateTime;

	/// <summary>
	/// Exposes the same list the waypoint coroutine clears and refills in place; assigning a new
	/// list replaces it for that coroutine as well.
	/// </summary>
	public List<PLSectorInfo> CurrentShipPath
	{
		get
		{
			return m_CurrentShipPath;
		}
		set
		{
			m_CurrentShipPath = value;
		}
	}

	/// <summary>
	/// Returns the display record for the sector's ID, or null when the sector has none; inSector
	/// must not be null.
	/// </summary>
	private StarmapSectorDisplay GetStarmapSectorDisplay(PLSectorInfo inSector)
	{
		if (allSSDs.ContainsKey(inSector.ID))
		{
			return allSSDs[inSector.ID];
		}
		return null;
	}

	/// <summary>
	/// Linear search by sector reference, skipping null entries.
	/// </summary>
	private bool DisplayingDistressSignal(PLSectorInfo inSector)
	{
		for (int i = 0; i < AllDistressPrefabs.Count; i++)
		{
			DisplayDistressSignal displayDistressSignal = AllDistressPrefabs[i];
			if (displayDistressSignal != null && displayDistressSignal.MySectorInfo == inSector)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Brightness of one faction's territory at a point in map units. Each sector of that faction
	/// in the list adds a falloff based on squared galaxy distance, and the faction colour, alpha
	/// included, is scaled by the sum.
	/// </summary>
	private Color GetBlurColorOfSector(Vector3 inPos, int faction, List<PLSectorInfo> sectors)
	{
		float num = 0f;
		foreach (PLSectorInfo sector in sectors)
		{
			if (sector.MySPI.Faction == faction)
			{
				// inPos is divided by 2000 to get back to galaxy coordinates before the difference
				// is taken.
				Vector3 val = sector.Position - inPos / 2000f;
				float num2 = val.sqrMagnitude * 450f;
				// A sector adds at most 0.025, at distance 0, and nothing once squared distance
				// times 450 reaches 1, about 0.047 galaxy units (94 map units). At distance 0.03:
				// 0.0009 x 450 = 0.405, then (1 - 0.405) x 0.05 x 0.5 = 0.0149.
				num += Mathf.Clamp01((1f - num2) * 0.05f) * 0.5f;
			}
		}
		return PLGlobal.Instance.Galaxy.GetFactionColorForID(faction) * num;
	}

	/// <summary>
	/// White glow from every sector in the galaxy with a wider falloff: the factor 50 moves the
	/// cut-off to about 0.141 galaxy units.
	/// </summary>
	private Color GetBlurColorOfSector(Vector3 inPos)
	{
		float num = 0f;
		Dictionary<int, PLSectorInfo>.ValueCollection.Enumerator enumerator = PLGlobal.Instance.Galaxy.AllSectorInfos.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Vector3 val = enumerator.Current.Position - inPos / 2000f;
			float num2 = val.sqrMagnitude * 50f;
			num += Mathf.Clamp01((1f - num2) * 0.05f) * 0.5f;
		}
		return Color.white * num;
	}

	/// <summary>
	/// Linear scan; returns null while the faction has no sector mesh yet.
	/// </summary>
	private StarmapFactionSectorDisplay GetSFSDForFaction(PLFactionInfo inFaction)
	{
		for (int i = 0; i < allSFSDs.Count; i++)
		{
			StarmapFactionSectorDisplay starmapFactionSectorDisplay = allSFSDs[i];
			if (starmapFactionSectorDisplay.Faction == inFaction)
			{
				return starmapFactionSectorDisplay;
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the cell with this packed grid index for the faction, or null until
	/// UpdateFactionAreaDisplays creates it.
	/// </summary>
	private StarmapFactionAreaDisplay GetSFADForFaction(PLFactionInfo inFaction, int index)
	{
		for (int i = 0; i < allSFADs.Count; i++)
		{
			StarmapFactionAreaDisplay starmapFactionAreaDisplay = allSFADs[i];
			if (starmapFactionAreaDisplay.Faction == inFaction && starmapFactionAreaDisplay.Index == index)
			{
				return starmapFactionAreaDisplay;
			}
		}
		return null;
	}

	/// <summary>
	/// Update also assigns Instance on every frame.
	/// </summary>
	private void Start()
	{
		Instance = this;
	}

	/// <summary>
	/// Opens the map centred on a sector. The camera offset is the negated map position at the
	/// default zoom, so Position (0.1, -0.2) gives (-200, 400, -700).
	/// </summary>
	public void OpenStarmapToSector(PLSectorInfo sectorInfo)
	{
		Vector3 inSectorInfo = sectorInfo.Position * -2000f;
		inSectorInfo.z = -700f;
		StartCoroutine(DelayedMoveCamera(inSectorInfo));
		// The tab menu must be switched off here, or the next Update would force IsActive back to
		// false.
		PLTabMenu.Instance.TabMenuActive = false;
		Instance.IsActive = true;
	}

	/// <summary>
	/// Waits for the end of the current frame, so the new offset is written after this frame's
	/// Update and is first read by the next one.
	/// </summary>
	private IEnumerator DelayedMoveCamera(Vector3 newOffset)
	{
		yield return new WaitForEndOfFrame();
		Instance.StarmapCameraOffset = newOffset;
	}

	/// <summary>
	/// Endless coroutine that refreshes OnScreen for every sector display while the map is shown.
	/// It checks 51 records per frame when zoomed in (z below 280) and 16 when zoomed out, and the
	/// counter carries over between passes.
	/// </summary>
	private IEnumerator UpdateSSDsOnScreen()
	{
		int count = 0;
		// An int yield resumes on the next frame; it does not wait the way WaitForEndOfFrame does.
		int endOfFrame = 0;
		List<StarmapSectorDisplay> ssds = new List<StarmapSectorDisplay>();
		while (true)
		{
			if (PLTabMenu.Instance.Starmap.IsActive)
			{
				ssds.Clear();
				// Copying the dictionary values lets the loop survive other coroutines adding or
				// removing entries during its yields, which would break a live dictionary
				// enumeration.
				ssds.AddRange(allSSDs.Values);
				for (int ssds_c = 0; ssds_c < ssds.Count; ssds_c++)
				{
					StarmapSectorDisplay ssd = ssds[ssds_c];
					// Abandons the pass as soon as the map closes; the outer loop then waits a
					// frame.
					if (!IsActive)
					{
						break;
					}
					if (ssd.RootGO != null)
					{
						ssd.OnScreen = IsSSDOnScreen(ssd);
						int num = count;
						count = num + 1;
						if (StarmapCameraOffset.z < 280f)
						{
							if (count > 50)
							{
								count = 0;
								yield return endOfFrame;
							}
						}
						else if (count > 15)
						{
							count = 0;
							yield return endOfFrame;
						}
					}
				}
			}
			yield return endOfFrame;
		}
	}

	/// <summary>
	/// Label upkeep for on-screen sector displays. Each pass sets label scale and mirroring, counts
	/// active labels, and turns a label on only when zoomed in and inside the visible rectangle,
	/// yielding after every 41 records.
	/// </summary>
	private IEnumerator UpdateNearestSSD()
	{
		int count = 0;
		int endOfFrame = 0;
		while (true)
		{
			if (PLTabMenu.Instance.Starmap.IsActive)
			{
				// A fresh copy on each pass, for the same reason as in UpdateSSDsOnScreen.
				List<StarmapSectorDisplay> ssds = new List<StarmapSectorDisplay>();
				ssds.AddRange(allSSDs.Values);
				DisplayedLabels = 0;
				for (int ssds_c = 0; ssds_c < ssds.Count; ssds_c++)
				{
					StarmapSectorDisplay cSSD = ssds[ssds_c];
					if (!IsActive)
					{
						break;
					}
					if (cSSD.OnScreen && cSSD.RootGO != null)
					{
						// Labels of sectors without an icon take the record's Scale (0.25 after
						// UpdateSectorDisplays), while labels beside an icon stay at full size.
						// This also replaces the zero scale each label is created with.
						if (cSSD.Icon == null)
						{
							cSSD.Label.transform.localScale = Vector3.one * cSSD.Scale;
						}
						else
						{
							cSSD.Label.transform.localScale = Vector3.one;
						}
						// In reflection mode labels are mirrored on x. The sign is flipped only
						// when it disagrees, because the scale was just reset to positive above.
						if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
						{
							if (cSSD.Label.transform.localScale.x > 0f)
							{
								Vector3 localScale = cSSD.Label.transform.localScale;
								localScale.x *= -1f;
								cSSD.Label.transform.localScale = localScale;
							}
						}
						else if (cSSD.Label.transform.localScale.x < 0f)
						{
							Vector3 localScale2 = cSSD.Label.transform.localScale;
							localScale2.x *= -1f;
							cSSD.Label.transform.localScale = localScale2;
						}
						// Counted before the activation change below, so it reflects the state at
						// the start of this record's update.
						if (cSSD.Label.gameObject.activeSelf)
						{
							DisplayedLabels++;
						}
						// IsSSDOnScreen runs again here instead of trusting OnScreen, which may be
						// a pass old.
						bool flag = StarmapCameraOffset.z < 280f && IsSSDOnScreen(cSSD) && ShowSectorNumbers;
						if (cSSD.Label.gameObject.activeSelf != flag)
						{
							cSSD.Label.gameObject.SetActive(flag);
						}
						int num = count;
						count = num + 1;
						if (count > 40)
						{
							count = 0;
							yield return endOfFrame;
						}
					}
				}
			}
			yield return endOfFrame;
		}
	}

	/// <summary>
	/// Builds, once while the map is shown, a 31 by 31 vertex mesh under StarmapRoot whose vertex
	/// colours are the white blur of all sectors, then idles; it builds again only if the object is
	/// destroyed.
	/// </summary>
	private IEnumerator UpdateGalaxyGlow()
	{
		GameObject galaxyGlow = null;
		int endOfFrame = 0;
		while (true)
		{
			if (PLTabMenu.Instance.Starmap.IsActive && galaxyGlow == null)
			{
				int num = 31;
				galaxyGlow = new GameObject("galaxyGlow", new Type[2]
				{
					typeof(MeshFilter),
					typeof(MeshRenderer)
				});
				galaxyGlow.transform.parent = StarmapRoot;
				galaxyGlow.transform.localPosition = Vector3.zero;
				galaxyGlow.transform.localRotation = Quaternion.identity;
				galaxyGlow.transform.localScale = Vector3.one;
				galaxyGlow.layer = 18;
				MeshFilter component = galaxyGlow.GetComponent<MeshFilter>();
				MeshRenderer component2 = galaxyGlow.GetComponent<MeshRenderer>();
				Mesh mesh = component.mesh;
				mesh.Clear();
				component2.material = new Material(GalaxyGlowMat);
				component2.material.SetColor("_Color", Color.white);
				// Grid spacing is 4000 / 31, about 129 map units, so vertices run from -2000 to
				// about 1871 on each axis.
				float num2 = 4000f / (float)num;
				Vector3[] vertices = new Vector3[num * num];
				Vector2[] uv = new Vector2[num * num];
				List<int> list = new List<int>();
				for (int i = 0; i < num; i++)
				{
					for (int j = 0; j < num; j++)
					{
						// Vertex index is j + i * num, with i along x and j along y.
						vertices[j + i * num] = new Vector3(((float)i + (float)num / -2f) * num2, ((float)j + (float)num / -2f) * num2, 0f);
						uv[j + i * num] = new Vector2(0f, 0f);
					}
				}
				for (int k = 0; k < num - 1; k++)
				{
					for (int l = 0; l < num - 1; l++)
					{
						// Two triangles per grid square from its four corner indices; a 31 grid
						// gives 30 x 30 squares and 5400 indices.
						list.Add(k + num * l);
						list.Add(k + 1 + num * l);
						list.Add(k + num + num * l);
						list.Add(k + 1 + num * l);
						list.Add(k + num + 1 + num * l);
						list.Add(k + num + num * l);
					}
				}
				Color[] array = new Color[num * num];
				for (int m = 0; m < num * num; m++)
				{
					Vector3 inPos = vertices[m];
					// Each vertex colour sums falloffs over the whole galaxy, so this step costs
					// vertices times sectors within a single frame.
					array[m] = GetBlurColorOfSector(inPos);
				}
				mesh.vertices = vertices;
				mesh.uv = uv;
				mesh.triangles = list.ToArray();
				mesh.colors = array;
			}
			yield return endOfFrame;
		}
	}

	/// <summary>
	/// Decides whether a sector gets a label display. The sector must be notable (renamed from its
	/// ID, of a listed visual type, a course goal, or mission-specific), any mission it belongs to
	/// must be active, and it must not be a comet. Null gives false.
	/// </summary>
	public static bool ShouldShowSector(PLSectorInfo sectorInfo)
	{
		if (sectorInfo != null)
		{
			bool flag = sectorInfo.VisualIndication == ESectorVisualIndication.GWG && PLServer.Instance != null;
			// A sector counts as renamed when Name differs from its ID as text. The mission check
			// is separate, so a mission sector stays hidden while its mission is inactive, even
			// when it is notable for another reason.
			if (((sectorInfo.Name != sectorInfo.ID.ToString() || sectorInfo.VisualIndication == ESectorVisualIndication.AOG_MISSIONCHAIN_PRISONBREAK) | flag || sectorInfo.VisualIndication == ESectorVisualIndication.RACING_SECTOR_3 || sectorInfo.VisualIndication == ESectorVisualIndication.RACING_SECTOR_2 || sectorInfo.VisualIndication == ESectorVisualIndication.RACING_SECTOR || sectorInfo.VisualIndication == ESectorVisualIndication.ALCHEMIST || sectorInfo.VisualIndication == ESectorVisualIndication.DESERT_HUB || sectorInfo.VisualIndication == ESectorVisualIndication.SWARM_CMDR || sectorInfo.VisualIndication == ESectorVisualIndication.DEATHSEEKER_COMMANDER || sectorInfo.VisualIndication == ESectorVisualIndication.INTREPID_SECTOR_CMDR || sectorInfo.VisualIndication == ESectorVisualIndication.SPACE_SCRAPYARD || sectorInfo.VisualIndication == ESectorVisualIndication.AOG_HUB || sectorInfo.VisualIndication == ESectorVisualIndication.ANCIENT_SENTRY || sectorInfo.VisualIndication == ESectorVisualIndication.GENERAL_STORE || sectorInfo.VisualIndication == ESectorVisualIndication.EXOTIC1 || sectorInfo.VisualIndication == ESectorVisualIndication.EXOTIC2 || sectorInfo.VisualIndication == ESectorVisualIndication.EXOTIC3 || sectorInfo.VisualIndication == ESectorVisualIndication.WARP_NETWORK_STATION || PLServer.Instance.m_ShipCourseGoals.Contains(sectorInfo.ID) || sectorInfo.MissionSpecificID != -1) && (sectorInfo.MissionSpecificID == -1 || PLServer.Instance.HasActiveMissionWithID(sectorInfo.MissionSpecificID)))
			{
				return sectorInfo.VisualIndication != ESectorVisualIndication.COMET;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Whether a sector counts for background layers, faction sector meshes and cursor picking.
	/// Comets, TOPSEC and LCWBATTLE sectors are excluded, and mission sectors count only while
	/// their mission is active.
	/// </summary>
	public static bool ShouldShowSectorBG(PLSectorInfo sectorInfo)
	{
		if (sectorInfo != null && sectorInfo.VisualIndication != ESectorVisualIndication.COMET && sectorInfo.VisualIndication != ESectorVisualIndication.TOPSEC && sectorInfo.VisualIndication != ESectorVisualIndication.LCWBATTLE)
		{
			if (sectorInfo.MissionSpecificID != -1)
			{
				return PLServer.Instance.HasActiveMissionWithID(sectorInfo.MissionSpecificID);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Walks all sectors in batches while the map is open. It creates a display for each sector
	/// that should show, destroys those that no longer should, and updates label text and the icon
	/// sprite chosen from the sector's visual type.
	/// </summary>
	private IEnumerator UpdateSectorDisplays()
	{
		int processSSDCount = 0;
		int endOfFrame = 0;
		while (true)
		{
			if (PLServer.Instance != null && PLGlobal.Instance.Galaxy.AllSectorInfos.Count > 0 && IsActive)
			{
				List<PLSectorInfo> allSectors = new List<PLSectorInfo>();
				// Snapshot of the sectors, so the walk can yield without breaking a dictionary
				// enumerator.
				allSectors.AddRange(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
				List<PLSectorInfo>.Enumerator enumerator = allSectors.GetEnumerator();
				while (enumerator.MoveNext())
				{
					PLSectorInfo current = enumerator.Current;
					// Checked again after every yield, in case the server or galaxy went away in
					// the meantime.
					if (PLServer.Instance == null || PLGlobal.Instance.Galaxy.AllSectorInfos.Count <= 0)
					{
						break;
					}
					if (current != null)
					{
						StarmapSectorDisplay ssd = GetStarmapSectorDisplay(current);
						// A new record gets a root at the sector's map position and a centred 320
						// by 90 label in the main font, coloured by the owning faction.
						if (ssd == null && ShouldShowSector(current))
						{
							ssd = new StarmapSectorDisplay();
							ssd.Sector = current;
							GameObject gameObject = new GameObject("SectorDisplay");
							ssd.RootGO = gameObject;
							gameObject.transform.SetParent(SectorDisplayRoot);
							gameObject.transform.localPosition = new Vector3(ssd.Sector.Position.x, ssd.Sector.Position.y, 0f) * 2000f;
							gameObject.transform.localRotation = Quaternion.identity;
							gameObject.transform.localScale = Vector3.one;
							GameObject val = new GameObject("Text", new Type[1]
							{
								typeof(Text)
							});
							val.layer = 5;
							Text component = val.GetComponent<Text>();
							ssd.Label = component;
							ssd.Label.raycastTarget = false;
							component.font = PLGlobal.Instance.MainFont;
							component.color = PLGlobal.Instance.Galaxy.GetFactionColorForID(current.MySPI.Faction);
							component.alignment = TextAnchor.MiddleCenter;
							component.horizontalOverflow = HorizontalWrapMode.Wrap;
							component.rectTransform.anchoredPosition3D = component.transform.localPosition;
							component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 320f);
							component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 90f);
							val.transform.SetParent(gameObject.transform);
							val.transform.localPosition = new Vector3(0f, 0f, 0f);
							val.transform.localRotation = Quaternion.identity;
							// The label starts at zero scale and stays invisible until
							// UpdateNearestSSD gives it a scale.
							val.transform.localScale = Vector3.zero;
							component.rectTransform.anchoredPosition3D = component.transform.localPosition;
							allSSDs.Add(current.ID, ssd);
							// One yield per created record, so a first pass over a large galaxy
							// spreads creation across as many frames as there are new sectors.
							yield return endOfFrame;
						}
						// Also reached right after creation, in case the sector's state changed
						// during the yield.
						if (ssd != null && !ShouldShowSector(current))
						{
							Object.Destroy(ssd.RootGO);
							allSSDs.Remove(current.ID);
							ssd = null;
						}
						if (ssd != null)
						{
							// Text is set only when it differs, which also picks up names
							// rewritten elsewhere, such as the prison-break sector's name in
							// Update.
							if (ssd.Label != null && ssd.Label.text != current.Name)
							{
								ssd.Label.text = current.Name;
								ssd.Label.fontSize = 30;
								if (ssd.Sector.VisualIndication == ESectorVisualIndication.AOG_MISSIONCHAIN_PRISONBREAK)
								{
									ssd.Label.font = PLGlobal.Instance.ComputerFont;
								}
							}
							// Visual types not listed leave the sprite null; that falls back to
							// the mission icon below, or else removes any existing icon.
							Sprite val2 = null;
							switch (ssd.Sector.VisualIndication)
							{
							case ESectorVisualIndication.COLONIAL_HUB:
							case ESectorVisualIndication.GENTLEMEN_START:
							case ESectorVisualIndication.WD_START:
							case ESectorVisualIndication.CORNELIA_HUB:
							case ESectorVisualIndication.THE_HARBOR:
							case ESectorVisualIndication.AOG_HUB:
							case ESectorVisualIndication.DESERT_HUB:
							case ESectorVisualIndication.FLUFFY_FACTORY_01:
							case ESectorVisualIndication.FLUFFY_FACTORY_02:
							case ESectorVisualIndication.FLUFFY_FACTORY_03:
							case ESectorVisualIndication.GREY_HUNTSMAN_HQ:
							case ESectorVisualIndication.CYPHER_LAB:
							case ESectorVisualIndication.HIGHROLLERS_STATION:
							case ESectorVisualIndication.PT_HUB:
								val2 = GalaxyIcon_Hub;
								break;
							case ESectorVisualIndication.GENERAL_STORE:
								val2 = GalaxyIcon_Store;
								break;
							case ESectorVisualIndication.RACING_SECTOR:
							case ESectorVisualIndication.RACING_SECTOR_2:
							case ESectorVisualIndication.RACING_SECTOR_3:
								val2 = GalaxyIcon_Race;
								break;
							case ESectorVisualIndication.SPACE_SCRAPYARD:
								val2 = GalaxyIcon_Scrapyard;
								break;
							case ESectorVisualIndication.EXOTIC1:
							case ESectorVisualIndication.EXOTIC2:
							case ESectorVisualIndication.EXOTIC3:
							case ESectorVisualIndication.EXOTIC4:
							case ESectorVisualIndication.EXOTIC5:
							case ESectorVisualIndication.EXOTIC6:
							case ESectorVisualIndication.EXOTIC7:
								val2 = GalaxyIcon_ExoticStore;
								break;
							case ESectorVisualIndication.ANCIENT_SENTRY:
							case ESectorVisualIndication.INTREPID_SECTOR_CMDR:
							case ESectorVisualIndication.SWARM_CMDR:
							case ESectorVisualIndication.ALCHEMIST:
							case ESectorVisualIndication.DEATHSEEKER_COMMANDER:
								val2 = GalaxyIcon_SectorCommander;
								break;
							case ESectorVisualIndication.WARP_NETWORK_STATION:
								val2 = GalaxyIcon_WarpNetwork;
								break;
							case ESectorVisualIndication.GWG:
								val2 = GalaxyIcon_WarpNetwork;
								break;
							}
							// Only the last prison-break sector seen is kept.
							if (ssd.Sector.VisualIndication == ESectorVisualIndication.AOG_MISSIONCHAIN_PRISONBREAK)
							{
								PrisonBreakSSD = ssd;
							}
							if (val2 == null && ssd.Sector.MissionSpecificID != -1)
							{
								val2 = GalaxyIcon_Mission;
							}
							if (val2 != null && ssd.RootGO != null)
							{
								Image val3 = ssd.Icon;
								if (val3 == null)
								{
									Image val4 = ssd.RootGO.AddComponent<Image>();
									ssd.Icon = val4;
									val3 = ssd.Icon;
								}
								if (val3.sprite != val2)
								{
									val3.sprite = val2;
								}
							}
							else if (ssd.Icon != null)
							{
								// Destroy takes effect at the end of the frame, and the reference
								// is cleared after the yield.
								Object.Destroy(ssd.Icon);
								yield return endOfFrame;
								ssd.Icon = null;
							}
							ssd.Scale = 0.25f;
						}
					}
					// Batch size. While the map is open, 50 sectors are counted before a yield, so
					// a yield falls after every 51 sectors; if the map closed mid-pass the limit
					// is 1, and a yield falls after every second sector.
					int num = ((!IsActive) ? 1 : 50);
					if (processSSDCount < num)
					{
						int num2 = processSSDCount;
						processSSDCount = num2 + 1;
						continue;
					}
					processSSDCount = 0;
					yield return endOfFrame;
				}
			}
			yield return endOfFrame;
		}
	}

	/// <summary>
	/// Returns a scale from the distance to the nearest other sector: that distance times 17,
	/// clamped to 0.07 to 0.7, or 0.05 when no other sector exists.
	/// </summary>
	private float GetScaleForSector(StarmapSectorDisplay inSSD)
	{
		float num = float.MaxValue;
		PLSectorInfo pLSectorInfo = null;
		Dictionary<int, PLSectorInfo>.ValueCollection.Enumerator enumerator = PLGlobal.Instance.Galaxy.AllSectorInfos.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PLSectorInfo current = enumerator.Current;
			if (current != inSSD.Sector)
			{
				Vector2 val = new Vector2(current.Position.x, current.Position.y) - new Vector2(inSSD.Sector.Position.x, inSSD.Sector.Position.y);
				float sqrMagnitude = val.sqrMagnitude;
				if (sqrMagnitude < num)
				{
					num = sqrMagnitude;
					pLSectorInfo = current;
				}
			}
		}
		if (pLSectorInfo != null)
		{
			Vector2 val = new Vector2(pLSectorInfo.Position.x, pLSectorInfo.Position.y) - new Vector2(inSSD.Sector.Position.x, inSSD.Sector.Position.y);
			// For a nearest neighbour 0.02 away, 0.02 x 17 = 0.34; at 0.002 the clamp gives 0.07,
			// and at 0.05 it gives 0.7.
			return Mathf.Clamp(val.magnitude * 17f, 0.07f, 0.7f);
		}
		return 0.05f;
	}

	/// <summary>
	/// Handles the factions one per frame, keeping a single mesh of sector markers for each: a
	/// solid diamond per visited sector and a hollow diamond ring per unvisited one. A mesh is
	/// rebuilt only when the faction's list of background-visible sectors or its visited count has
	/// changed.
	/// </summary>
	private IEnumerator UpdateFactionSectorDisplays()
	{
		int endOfFrame = 0;
		while (true)
		{
			if (PLServer.Instance != null && PLGlobal.Instance.Galaxy.AllSectorInfos.Count > 0 && IsActive)
			{
				int vc = 0;
				while (vc < PLGlobal.Instance.Galaxy.AllFactions.Count)
				{
					PLFactionInfo factionInfo = PLGlobal.Instance.Galaxy.AllFactions[vc];
					if (PLServer.Instance == null || PLGlobal.Instance.Galaxy.AllSectorInfos.Count <= 0)
					{
						break;
					}
					StarmapFactionSectorDisplay sfsd = GetSFSDForFaction(factionInfo);
					// Gathered before the mesh exists, so the comparison below can run on the same
					// pass.
					List<int> sectorIDSForFaction = GetSectorIDSForFaction(factionInfo);
					if (sfsd == null)
					{
						sfsd = new StarmapFactionSectorDisplay();
						sfsd.Faction = factionInfo;
						GameObject val = new GameObject("FactionSectorDisplay", new Type[2]
						{
							typeof(MeshFilter),
							typeof(MeshRenderer)
						});
						sfsd.FactionGO = val;
						val.transform.parent = StarmapRoot;
						val.transform.localPosition = Vector3.zero;
						val.transform.localRotation = Quaternion.identity;
						val.transform.localScale = Vector3.one;
						val.layer = 5;
						MeshFilter component = val.GetComponent<MeshFilter>();
						MeshRenderer component2 = val.GetComponent<MeshRenderer>();
						Mesh mesh = component.mesh;
						component2.material = new Material(StarmapSectorFactionMat);
						component2.material.SetColor("_Color", PLGlobal.Instance.Galaxy.GetFactionColorForID(factionInfo.FactionID));
						sfsd.Renderer = component2;
						sfsd.MeshData = mesh;
						allSFSDs.Add(sfsd);
					}
					// Visited count among this faction's sectors; each ID is checked against the
					// dictionary count before the lookup.
					int num = 0;
					foreach (int item in sectorIDSForFaction)
					{
						if (item >= 0 && PLGlobal.Instance.Galaxy.AllSectorInfos.Count > item && PLGlobal.Instance.Galaxy.AllSectorInfos[item].Visited)
						{
							num++;
						}
					}
					// Counts as unchanged only if the count, the visited count and every ID, in
					// order, all match the last rebuild.
					bool flag = sfsd.MySectorIDs.Count == sectorIDSForFaction.Count;
					flag &= sfsd.VisitedSectorCount == num;
					if (flag)
					{
						for (int i = 0; i < sectorIDSForFaction.Count; i++)
						{
							if (sfsd.MySectorIDs[i] != sectorIDSForFaction[i])
							{
								flag = false;
								break;
							}
						}
					}
					if (sfsd.MySectorIDs == null || !flag)
					{
						sfsd.MySectorIDs = sectorIDSForFaction;
						sfsd.VisitedSectorCount = num;
						List<Vector3> FactionVerts = new List<Vector3>();
						List<int> tris = new List<int>();
						// Sizes in map units from the centre to each corner: visited diamonds
						// reach 3.5, and unvisited rings run from 2.5 x 1.25 = 3.125 to 3.5 x 1.25
						// = 4.375.
						float diamondSize = 3.5f;
						float innerDiamondSize = 2.5f;
						float unvisitedDiamondScale = 1.25f;
						int sectorsProcessed = 0;
						foreach (int i2 in sectorIDSForFaction)
						{
							PLSectorInfo visitedSector = PLGlobal.Instance.Galaxy.AllSectorInfos[i2];
							Vector3 val2 = visitedSector.Position * 2000f;
							val2.z = 0f;
							// Four vertices (right, bottom, left, top) around the sector and two
							// triangles covering the diamond.
							if (visitedSector.Visited)
							{
								FactionVerts.Add(val2 - new Vector3(0f - diamondSize, 0f));
								FactionVerts.Add(val2 - new Vector3(0f, diamondSize));
								FactionVerts.Add(val2 - new Vector3(diamondSize, 0f));
								FactionVerts.Add(val2 - new Vector3(0f, 0f - diamondSize));
								tris.Add(FactionVerts.Count - 4);
								tris.Add(FactionVerts.Count - 3);
								tris.Add(FactionVerts.Count - 2);
								tris.Add(FactionVerts.Count - 4);
								tris.Add(FactionVerts.Count - 2);
								tris.Add(FactionVerts.Count - 1);
							}
							else
							{
								// Four inner vertices, then four outer ones, at the scaled sizes.
								FactionVerts.Add(val2 - new Vector3(0f - innerDiamondSize, 0f) * unvisitedDiamondScale);
								FactionVerts.Add(val2 - new Vector3(0f, innerDiamondSize) * unvisitedDiamondScale);
								FactionVerts.Add(val2 - new Vector3(innerDiamondSize, 0f) * unvisitedDiamondScale);
								FactionVerts.Add(val2 - new Vector3(0f, 0f - innerDiamondSize) * unvisitedDiamondScale);
								FactionVerts.Add(val2 - new Vector3(0f - diamondSize, 0f) * unvisitedDiamondScale);
								FactionVerts.Add(val2 - new Vector3(0f, diamondSize) * unvisitedDiamondScale);
								FactionVerts.Add(val2 - new Vector3(diamondSize, 0f) * unvisitedDiamondScale);
								FactionVerts.Add(val2 - new Vector3(0f, 0f - diamondSize) * unvisitedDiamondScale);
								// Eight triangles fill the band between the inner and outer
								// diamonds, two per side, leaving the centre empty.
								tris.Add(FactionVerts.Count - 2);
								tris.Add(FactionVerts.Count - 6);
								tris.Add(FactionVerts.Count - 1);
								tris.Add(FactionVerts.Count - 6);
								tris.Add(FactionVerts.Count - 5);
								tris.Add(FactionVerts.Count - 1);
								tris.Add(FactionVerts.Count - 2);
								tris.Add(FactionVerts.Count - 3);
								tris.Add(FactionVerts.Count - 6);
								tris.Add(FactionVerts.Count - 6);
								tris.Add(FactionVerts.Count - 3);
								tris.Add(FactionVerts.Count - 7);
								tris.Add(FactionVerts.Count - 3);
								tris.Add(FactionVerts.Count - 8);
								tris.Add(FactionVerts.Count - 7);
								tris.Add(FactionVerts.Count - 3);
								tris.Add(FactionVerts.Count - 4);
								tris.Add(FactionVerts.Count - 8);
								tris.Add(FactionVerts.Count - 1);
								tris.Add(FactionVerts.Count - 5);
								tris.Add(FactionVerts.Count - 8);
								tris.Add(FactionVerts.Count - 1);
								tris.Add(FactionVerts.Count - 8);
								tris.Add(FactionVerts.Count - 4);
							}
							int num2 = sectorsProcessed;
							sectorsProcessed = num2 + 1;
							// Yields after every 101 sectors, so large factions spread a rebuild
							// across frames.
							if (sectorsProcessed > 100)
							{
								sectorsProcessed = 0;
								yield return endOfFrame;
							}
						}
						sfsd.MeshData.Clear();
						// 32-bit indices lift the 65535-vertex limit of the default 16-bit format,
						// which a faction with many sectors can pass.
						sfsd.MeshData.indexFormat = IndexFormat.UInt32;
						sfsd.MeshData.vertices = FactionVerts.ToArray();
						sfsd.MeshData.triangles = tris.ToArray();
					}
					// One faction per frame, even when nothing was rebuilt.
					yield return endOfFrame;
					int num3 = vc;
					vc = num3 + 1;
				}
			}
			yield return endOfFrame;
		}
	}

	/// <summary>
	/// IDs of sectors that pass ShouldShowSectorBG and whose MySPI faction equals the faction's ID,
	/// in dictionary enumeration order.
	/// </summary>
	private List<int> GetSectorIDSForFaction(PLFactionInfo factionInfo)
	{
		List<int> list = new List<int>();
		Dictionary<int, PLSectorInfo>.ValueCollection.Enumerator enumerator = PLGlobal.Instance.Galaxy.AllSectorInfos.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PLSectorInfo current = enumerator.Current;
			if (current != null)
			{
				bool num = ShouldShowSectorBG(current);
				if (num && current.MySPI.Faction == factionInfo.FactionID)
				{
					list.Add(current.ID);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Resets the map. It destroys the sector displays, territory cells, faction meshes, waypoint
	/// markers and path and swarm lines, empties their collections, closes the map and restarts the
	/// coroutine set. Distress rings and warp-neighbour lines are left as they are.
	/// </summary>
	public void ClearStarmap()
	{
		RacingSectorFound = false;
		foreach (StarmapFactionAreaDisplay item in allSFADs)
		{
			Object.Destroy(item.FactionGO);
		}
		foreach (StarmapFactionSectorDisplay item2 in allSFSDs)
		{
			Object.Destroy(item2.FactionGO);
		}
		foreach (StarmapSectorDisplay value in allSSDs.Values)
		{
			Object.Destroy(value.RootGO);
		}
		foreach (DisplayWaypointLine allDWL in allDWLs)
		{
			Object.Destroy(allDWL.BG.gameObject);
		}
		foreach (DisplayWaypointLine allSwarmDWL in allSwarmDWLs)
		{
			Object.Destroy(allSwarmDWL.BG.gameObject);
		}
		foreach (DisplayWaypointSector allDWS in allDWSs)
		{
			Object.Destroy(allDWS.BG.gameObject);
		}
		allSFADs.Clear();
		allSFSDs.Clear();
		allSSDs.Clear();
		allDWLs.Clear();
		allSwarmDWLs.Clear();
		allDWSs.Clear();
		IsActive = false;
		// StopAllCoroutines stops every coroutine running on the galaxy object, not only those of
		// this class, before the fresh set starts; local caches such as the area-cell sector lists
		// start empty again.
		PLGlobal.Instance.Galaxy.StopAllCoroutines();
		PLGlobal.Instance.Galaxy.StartCoroutine(UpdateNearestSSD());
		PLGlobal.Instance.Galaxy.StartCoroutine(UpdateSSDsOnScreen());
		PLGlobal.Instance.Galaxy.StartCoroutine(UpdateFactionAreaDisplays());
		PLGlobal.Instance.Galaxy.StartCoroutine(UpdateFactionSectorDisplays());
		PLGlobal.Instance.Galaxy.StartCoroutine(UpdateSectorDisplays());
		PLGlobal.Instance.Galaxy.StartCoroutine(UpdateWaypointLinesAndSectors());
		PLGlobal.Instance.Galaxy.StartCoroutine(UpdateSwarmLines());
		PLGlobal.Instance.Galaxy.StartCoroutine(UpdateDistressSignals());
		PLGlobal.Instance.Galaxy.StartCoroutine(UpdateNebulas());
	}

	/// <summary>
	/// Keeps a grid of territory glow cells for every faction that attempts to spread. The grid has
	/// ceil(10 x GenGalaxyScale) cells per side, at least 6, each 450 map units wide. Each cell
	/// caches the sectors near it and colours its vertices with GetBlurColorOfSector. Cells are
	/// built once and recoloured on later passes, with a one-second wait between passes.
	/// </summary>
	private IEnumerator UpdateFactionAreaDisplays()
	{
		int endOfFrame = 0;
		WaitForSeconds waitShortTime = new WaitForSeconds(1f);
		// Sector lists per packed grid key and the time each was gathered; all factions share
		// them, because the key depends only on grid position.
		Dictionary<uint, List<PLSectorInfo>> SectorsToConsider = new Dictionary<uint, List<PLSectorInfo>>();
		Dictionary<uint, float> SectorsToConsider_SetupTime = new Dictionary<uint, float>();
		while (true)
		{
			// Waits for 10 s of server lifetime; unlike most coroutines here, it also runs while
			// the map is closed.
			if (PLServer.Instance != null && PLServer.Instance.lifetime > 10f && PLGlobal.Instance.Galaxy.AllSectorInfos.Count > 0)
			{
				int vc = 0;
				while (vc < PLGlobal.Instance.Galaxy.AllFactions.Count)
				{
					PLFactionInfo factionInfo = PLGlobal.Instance.Galaxy.AllFactions[vc];
					if (PLServer.Instance == null || PLGlobal.Instance.Galaxy.AllSectorInfos.Count <= 0)
					{
						break;
					}
					if (factionInfo.Faction_ShouldAttemptToSpread())
					{
						// GenGalaxyScale 1 gives 10 cells per side; 0.4 gives ceil(4) = 4, which
						// is raised to 6.
						int num = Mathf.CeilToInt(10f * PLGlobal.Instance.Galaxy.GenGalaxyScale);
						num = Mathf.Max(6, num);
						float num2 = 450f;
						int cellsProcessed = 0;
						int cellBlursProcessed = 0;
						for (int gridX = 0; gridX < num; gridX++)
						{
							for (int gridY = 0; gridY < num; gridY++)
							{
								// Packs the grid coordinates; for example, gridX 3 and gridY 5
								// give 3 x 65536 + 5 = 196613.
								uint num3 = ((uint)gridX << 16) | (ushort)gridY;
								StarmapFactionAreaDisplay sfad = GetSFADForFaction(factionInfo, (int)num3);
								int size = 10;
								if (sfad == null)
								{
									sfad = new StarmapFactionAreaDisplay();
									sfad.Faction = factionInfo;
									sfad.Index = (int)num3;
									GameObject val = new GameObject("FactionDisplay", new Type[2]
									{
										typeof(MeshFilter),
										typeof(MeshRenderer)
									});
									sfad.FactionGO = val;
									val.transform.parent = FactionDisplayRoot;
									// Cells are laid out around the centre, so with 10 per side
									// gridX 0 sits at x = -2250. z is minus the faction ID,
									// placing each faction at its own depth.
									val.transform.localPosition = new Vector3(((float)gridX + (float)num / -2f) * num2, ((float)gridY + (float)num / -2f) * num2, (float)factionInfo.FactionID * -1f);
									val.transform.localRotation = Quaternion.identity;
									val.transform.localScale = Vector3.one;
									val.layer = 18;
									MeshFilter component = val.GetComponent<MeshFilter>();
									MeshRenderer component2 = val.GetComponent<MeshRenderer>();
									Mesh val2 = component.mesh;
									val2.Clear();
									// Material keeps the renderer's material from before the
									// faction material below replaces it.
									sfad.Material = component2.material;
									sfad.MeshData = val2;
									sfad.Renderer = component2;
									component2.material = new Material(StarmapFactionMat);
									component2.material.SetColor("_Color", GetFactionColorForStarmap(factionInfo.FactionID));
									// Vertex spacing is 450 / 10 x (1 + 1/9) = 50, so 10 vertices
									// span 9 x 50 = 450 and neighbouring cells meet edge to edge.
									float num4 = num2 / (float)size * (1f + 1f / (float)(size - 1));
									Vector3[] array = new Vector3[size * size];
									Vector2[] uv = new Vector2[size * size];
									List<int> tris = new List<int>();
									for (int x = 0; x < size; x++)
									{
										for (int y = 0; y < size; y++)
										{
											array[y + x * size] = new Vector3(((float)x + (float)size / -2f) * num4, ((float)y + (float)size / -2f) * num4, 0f);
											uv[y + x * size] = new Vector2(0f, 0f);
										}
									}
									sfad.Verts = array;
									for (int xx = 0; xx < size - 1; xx++)
									{
										for (int yy = 0; yy < size - 1; yy++)
										{
											tris.Add(xx + size * yy);
											tris.Add(xx + 1 + size * yy);
											tris.Add(xx + size + size * yy);
											tris.Add(xx + 1 + size * yy);
											tris.Add(xx + size + 1 + size * yy);
											tris.Add(xx + size + size * yy);
										}
									}
									Color[] colors = new Color[size * size];
									sfad.SectorsToConsiderKey = num3;
									if (!SectorsToConsider.ContainsKey(sfad.SectorsToConsiderKey))
									{
										// Gathers sectors within 0.1225 galaxy units of the cell
										// centre, which is converted back from map units.
										SectorsToConsider[sfad.SectorsToConsiderKey] = PLGlobal.Instance.Galaxy.GridSearch_FindSectorsWithinRange(val.transform.localPosition / 2000f, 0.1225f, null);
										SectorsToConsider_SetupTime[sfad.SectorsToConsiderKey] = Time.time;
									}
									// A cell with no sectors nearby stays hidden, and its colours
									// keep their zero defaults.
									if (SectorsToConsider[sfad.SectorsToConsiderKey].Count == 0)
									{
										sfad.ShouldShow = false;
									}
									else
									{
										sfad.ShouldShow = false;
										for (int i = 0; i < size * size; i++)
										{
											Vector3 localPosition = val.transform.localPosition;
											Vector3 val3 = localPosition + array[i];
											Vector3 inPos = val3;
											colors[i] = GetBlurColorOfSector(inPos, factionInfo.FactionID, SectorsToConsider[sfad.SectorsToConsiderKey]);
											if (colors[i].a >= 0.01f)
											{
												sfad.ShouldShow = true;
											}
											// Work budget: each vertex costs ceil(nearby sectors x
											// 0.04). With 60 sectors that is 3, so at
											// GenGalaxyScale 1 (budget 100) a yield falls after 34
											// vertices.
											cellBlursProcessed += Mathf.CeilToInt((float)SectorsToConsider[sfad.SectorsToConsiderKey].Count * 0.04f);
											if (cellBlursProcessed > Mathf.CeilToInt(PLGlobal.Instance.Galaxy.GenGalaxyScale * 100f))
											{
												cellBlursProcessed = 0;
												yield return endOfFrame;
											}
										}
									}
									val2.vertices = array;
									val2.uv = uv;
									val2.triangles = tris.ToArray();
									val2.colors = colors;
									sfad.Colors = colors;
									// A hidden cell still keeps its mesh, so a later refresh only
									// has to enable the renderer again.
									sfad.Renderer.enabled = sfad.ShouldShow;
									allSFADs.Add(sfad);
									// While the map is closed, every new cell yields. While it is
									// open, a yield follows every ceil(GenGalaxyScale)-th cell
									// after the first, which at scale 1 means every cell but the
									// first.
									if (!IsActive || (cellsProcessed != 0 && cellsProcessed % Mathf.CeilToInt(PLGlobal.Instance.Galaxy.GenGalaxyScale) == 0))
									{
										yield return endOfFrame;
									}
								}
								else
								{
									// Sector lists older than 60 s are gathered again; the ±5 s
									// jitter on the stored time spreads the next refreshes of
									// different cells apart.
									if (Time.time - SectorsToConsider_SetupTime[sfad.SectorsToConsiderKey] > 60f)
									{
										SectorsToConsider_SetupTime[sfad.SectorsToConsiderKey] = Time.time + Random.Range(-5f, 5f);
										SectorsToConsider[sfad.SectorsToConsiderKey] = PLGlobal.Instance.Galaxy.GridSearch_FindSectorsWithinRange(sfad.FactionGO.transform.localPosition / 2000f, 0.1225f, null);
									}
									if (SectorsToConsider[sfad.SectorsToConsiderKey].Count == 0)
									{
										sfad.ShouldShow = false;
									}
									else
									{
										sfad.ShouldShow = false;
										for (int i2 = 0; i2 < size * size; i2++)
										{
											Vector3 localPosition2 = sfad.FactionGO.transform.localPosition;
											Vector3 val4 = localPosition2 + sfad.Verts[i2];
											Vector3 inPos2 = val4;
											sfad.Colors[i2] = GetBlurColorOfSector(inPos2, factionInfo.FactionID, SectorsToConsider[sfad.SectorsToConsiderKey]);
											if (sfad.Colors[i2].a >= 0.01f)
											{
												sfad.ShouldShow = true;
											}
											cellBlursProcessed += Mathf.CeilToInt((float)SectorsToConsider[sfad.SectorsToConsiderKey].Count * 0.04f);
											// Refresh passes use a budget of 80 per unit of
											// GenGalaxyScale instead of 100.
											if (cellBlursProcessed > Mathf.CeilToInt(PLGlobal.Instance.Galaxy.GenGalaxyScale * 80f))
											{
												cellBlursProcessed = 0;
												yield return endOfFrame;
											}
										}
									}
									// Colours reach the mesh only while the cell is shown, so a
									// hidden cell keeps its old mesh colours until it shows again.
									if (sfad.ShouldShow)
									{
										sfad.Renderer.enabled = true;
										sfad.MeshData.colors = sfad.Colors;
									}
									else
									{
										sfad.Renderer.enabled = false;
									}
									if (!IsActive || (cellsProcessed != 0 && cellsProcessed % Mathf.CeilToInt(PLGlobal.Instance.Galaxy.GenGalaxyScale) == 0))
									{
										yield return endOfFrame;
									}
								}
								int num5 = cellsProcessed;
								cellsProcessed = num5 + 1;
							}
						}
					}
					int num6 = vc;
					vc = num6 + 1;
				}
			}
			// One second between full passes over all factions.
			yield return waitShortTime;
		}
	}

	/// <summary>
	/// Faction 4 keeps its full colour; every other faction is dimmed to a third, alpha included,
	/// for the territory glow.
	/// </summary>
	private Color GetFactionColorForStarmap(int FactionID)
	{
		PLGlobal.Instance.Galaxy.GetFactionColorForID(FactionID);
		if (FactionID == 4)
		{
			return PLGlobal.Instance.Galaxy.GetFactionColorForID(FactionID);
		}
		return PLGlobal.Instance.Galaxy.GetFactionColorForID(FactionID) * 0.33f;
	}

	/// <summary>
	/// Tests the record's root against a rectangle centred on the cursor that grows with z. On a
	/// 16:9 screen at z 0, with zero offsets and both scales at 0.01, the width is 1.778 x 700 x
	/// 0.01, about 12.4, and the height 0.5625 x 700 x 0.01, about 3.9. RootGO must not be null.
	/// </summary>
	private bool IsSSDOnScreen(StarmapSectorDisplay ssd)
	{
		Rect val = default(Rect);
		float num = (float)Screen.width / (float)Screen.height * (StarmapCameraOffset.z + 700f + WidthOffset) * WidthScale;
		float num2 = (float)Screen.height / (float)Screen.width * (StarmapCameraOffset.z + 700f + HeightOffset) * HeightScale;
		val.x = (0f - StarmapCameraOffset.x) - num * 0.5f;
		val.y = (0f - StarmapCameraOffset.y) - num2 * 0.5f;
		val.width = num;
		val.height = num2;
		if (val.Contains(new Vector2(ssd.RootGO.transform.localPosition.x, ssd.RootGO.transform.localPosition.y)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Linear lookup of the waypoint marker for a goal sector ID; null when there is none.
	/// </summary>
	private DisplayWaypointSector GetDWSFromSectorID(int sectorID)
	{
		for (int i = 0; i < allDWSs.Count; i++)
		{
			DisplayWaypointSector displayWaypointSector = allDWSs[i];
			if (displayWaypointSector.sectorID == sectorID)
			{
				return displayWaypointSector;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches the ordered ID pair exactly, so a reversed segment is a different line.
	/// </summary>
	private DisplayWaypointLine GetDWLFromSectorIDs(int sectorIDA, int sectorIDB)
	{
		for (int i = 0; i < allDWLs.Count; i++)
		{
			DisplayWaypointLine displayWaypointLine = allDWLs[i];
			if (displayWaypointLine.sectorIDA == sectorIDA && displayWaypointLine.sectorIDB == sectorIDB)
			{
				return displayWaypointLine;
			}
		}
		return null;
	}

	private DisplayWaypointLine GetSwarmDWLFromSectorIDs(int sectorIDA, int sectorIDB)
	{
		for (int i = 0; i < allSwarmDWLs.Count; i++)
		{
			DisplayWaypointLine displayWaypointLine = allSwarmDWLs[i];
			if (displayWaypointLine.sectorIDA == sectorIDA && displayWaypointLine.sectorIDB == sectorIDB)
			{
				return displayWaypointLine;
			}
		}
		return null;
	}

	/// <summary>
	/// Once a second while the map is open, links every SWARM_KEEPER sector that holds a live
	/// keeper ship to the first SWARM_CMDR sector found. Missing lines are created, and lines whose
	/// keeper is gone are destroyed.
	/// </summary>
	private IEnumerator UpdateSwarmLines()
	{
		while (Application.isPlaying)
		{
			if (IsActive)
			{
				List<DisplayWaypointLine> processedSDWLs = new List<DisplayWaypointLine>();
				List<DisplayWaypointLine> DupesToDelete = new List<DisplayWaypointLine>();
				PLSectorInfo swarmSectorInfo = null;
				Dictionary<int, PLSectorInfo>.ValueCollection.Enumerator enumerator2;
				// Only the first commander sector in dictionary order is used.
				foreach (PLSectorInfo value in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
				{
					if (value != null && value.VisualIndication == ESectorVisualIndication.SWARM_CMDR)
					{
						swarmSectorInfo = value;
						break;
					}
				}
				// Without a commander sector nothing is updated or removed; existing lines stay
				// until a commander sector exists again.
				if (swarmSectorInfo == null)
				{
					yield return new WaitForSeconds(1f);
					continue;
				}
				enumerator2 = PLGlobal.Instance.Galaxy.AllSectorInfos.Values.GetEnumerator();
				while (enumerator2.MoveNext())
				{
					PLSectorInfo current2 = enumerator2.Current;
					if (current2 != null && current2.VisualIndication == ESectorVisualIndication.SWARM_KEEPER)
					{
						bool flag = false;
						// The master client checks its own persistent ship list for an undestroyed
						// keeper in the sector; other clients rely on the server's list of sector
						// IDs with keepers.
						if (PhotonNetwork.isMasterClient)
						{
							List<PLPersistantShipInfo>.Enumerator enumerator3 = PLServer.Instance.AllPSIs.GetEnumerator();
							while (enumerator3.MoveNext())
							{
								PLPersistantShipInfo current3 = enumerator3.Current;
								if (current3.MyCurrentSector == current2 && current3.Type == EShipType.E_SWARM_KEEPER && !current3.IsShipDestroyed)
								{
									flag = true;
								}
							}
						}
						else
						{
							flag = PLServer.Instance.Client_SectorsWithKeepers.Contains(current2.ID);
						}
						if (!flag)
						{
							continue;
						}
						DisplayWaypointLine dWLFromSectorIDs = GetSwarmDWLFromSectorIDs(current2.ID, swarmSectorInfo.ID);
						if (dWLFromSectorIDs == null)
						{
							dWLFromSectorIDs = new DisplayWaypointLine();
							dWLFromSectorIDs.sectorIDA = current2.ID;
							dWLFromSectorIDs.sectorIDB = swarmSectorInfo.ID;
							GameObject val = new GameObject("WaypointLine", new Type[1]
							{
								typeof(Image)
							});
							Image component = val.GetComponent<Image>();
							val.layer = 5;
							dWLFromSectorIDs.BG = component;
							component.transform.parent = WaypointInfoRoot;
							// Line images are centred on the midpoint and rotated to face the
							// commander.
							Vector3 val2 = Vector3.Lerp(current2.Position * 2000f, swarmSectorInfo.Position * 2000f, 0.5f);
							component.transform.localPosition = new Vector3(val2.x, val2.y, 0f);
							component.GetComponent<RectTransform>().anchoredPosition3D = component.transform.localPosition;
							// Width in unscaled units is 6 plus twice the map distance; at the 0.5
							// scale set below, the visible length is the map distance plus 3. Two
							// sectors 0.05 apart give 206, seen as 103.
							component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 6f + 2f * (new Vector2(current2.Position.x, current2.Position.y) - new Vector2(swarmSectorInfo.Position.x, swarmSectorInfo.Position.y)).magnitude * 2000f);
							component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 32f);
							component.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
							component.type = Image.Type.Sliced;
							component.sprite = PLGlobal.Instance.SwarmKeeperLineSprite;
							component.raycastTarget = false;
							component.color = Color.white;
							// 57.29578 converts radians to degrees.
							float num = 57.29578f * Mathf.Atan2(swarmSectorInfo.Position.y - current2.Position.y, swarmSectorInfo.Position.x - current2.Position.x);
							component.transform.localRotation = Quaternion.Euler(0f, 0f, num);
							allSwarmDWLs.Add(dWLFromSectorIDs);
						}
						processedSDWLs.Add(dWLFromSectorIDs);
					}
				}
				// Lines not confirmed on this pass, such as those of keepers that are gone, are
				// collected first and then destroyed.
				for (int i = 0; i < allSwarmDWLs.Count; i++)
				{
					DisplayWaypointLine dws = allSwarmDWLs[i];
					if (!processedSDWLs.Contains(dws))
					{
						DupesToDelete.Add(dws);
					}
				}
				foreach (DisplayWaypointLine item in DupesToDelete)
				{
					allSwarmDWLs.Remove(item);
					Object.Destroy(item.BG.gameObject);
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Keeps the course display: square markers on each goal sector and line segments along the
	/// path through them. The path is recomputed only when the goals, current hub, start sector,
	/// warp range or goal neighbour counts change, or on a small random chance. The segments are
	/// reconciled with m_CurrentShipPath on every frame.
	/// </summary>
	private IEnumerator UpdateWaypointLinesAndSectors()
	{
		// Values from the last rebuild, used to detect changes.
		int cachedCurrentSector = 0;
		int cachedPrevSector = 0;
		float cachedPSWarpRange = 0f;
		int endOfFrame = 0;
		while (Application.isPlaying)
		{
			// The yield sits at the top, so the continue paths below still wait a frame.
			yield return endOfFrame;
			if (PLServer.Instance == null)
			{
				continue;
			}
			PLSectorInfo fromSector2 = null;
			if (currentSectorInfo != null)
			{
				// While warping to a known sector, the path is planned from the warp target
				// instead of the current sector.
				if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp && PLEncounterManager.Instance.PlayerShip.WarpTargetID != -1 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLEncounterManager.Instance.PlayerShip.WarpTargetID))
				{
					fromSector2 = PLGlobal.Instance.Galaxy.AllSectorInfos[PLEncounterManager.Instance.PlayerShip.WarpTargetID];
				}
				else
				{
					fromSector2 = currentSectorInfo;
				}
				// Each check below runs only while no change has been found yet; the first
				// difference decides.
				bool flag = PLServer.Instance.m_ShipCourseGoals.Count != cachedShipCourseGoals.Count;
				float num = 0f;
				// Warp range comes from the player ship, or from the academy ship when there is no
				// player ship; otherwise it stays 0.
				if (PLEncounterManager.Instance.PlayerShip != null)
				{
					num = PLEncounterManager.Instance.PlayerShip.MyStats.WarpRange;
				}
				else if (PLAcademyShipInfo.Instance != null)
				{
					num = PLAcademyShipInfo.Instance.MyStats.WarpRange;
				}
				if (!flag && cachedCurrentSector != PLServer.Instance.GetCurrentHubID())
				{
					flag = true;
				}
				int num2 = -1;
				if (fromSector2 != null)
				{
					num2 = fromSector2.ID;
				}
				if (!flag)
				{
					flag = cachedPrevSector != num2;
				}
				if (!flag)
				{
					flag = cachedPSWarpRange != num;
				}
				// The counts are equal at this point, so both lists can be indexed together.
				if (!flag)
				{
					for (int i = 0; i < cachedShipCourseGoals.Count; i++)
					{
						if (PLServer.Instance.m_ShipCourseGoals[i] != cachedShipCourseGoals[i])
						{
							flag = true;
							break;
						}
					}
				}
				// A goal that has left the galaxy, or whose neighbour count changed, also forces a
				// rebuild; cachedShipCourseGoalsNeighborCount lines up by index because the counts
				// matched above.
				if (!flag)
				{
					int num3 = 0;
					while (num3 < PLServer.Instance.m_ShipCourseGoals.Count)
					{
						if (!PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLServer.Instance.m_ShipCourseGoals[num3]))
						{
							flag = true;
							break;
						}
						PLSectorInfo pLSectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.m_ShipCourseGoals[num3]];
						if (pLSectorInfo == null)
						{
							flag = true;
							break;
						}
						if (pLSectorInfo.Neighbors.Count != cachedShipCourseGoalsNeighborCount[num3])
						{
							flag = true;
							break;
						}
						int num4 = num3 + 1;
						num3 = num4;
					}
				}
				List<DisplayWaypointSector> processedDWSs = new List<DisplayWaypointSector>();
				List<DisplayWaypointSector> DWSsToDelete = new List<DisplayWaypointSector>();
				// Random.Range(0, 5000) < 3 forces a rebuild on about 3 frames in 5000 even when
				// no change was detected.
				if (flag || Random.Range(0, 5000) < 3)
				{
					// While server path-finding is in progress, the path is emptied and no goal is
					// processed, so the marker cleanup below removes every marker. The caches stay
					// as they were, so the next frames keep taking this branch until path-finding
					// ends.
					if (PLServer.Instance.GalaxyPathing_InProgress)
					{
						m_CurrentShipPath.Clear();
					}
					else
					{
						// Caches are refreshed before the path is built, so changes made during
						// the yields below are caught on a later frame.
						cachedCurrentSector = PLServer.Instance.GetCurrentHubID();
						cachedPrevSector = num2;
						cachedPSWarpRange = num;
						cachedShipCourseGoals.Clear();
						cachedShipCourseGoals.AddRange(PLServer.Instance.m_ShipCourseGoals);
						cachedShipCourseGoalsNeighborCount.Clear();
						foreach (int cachedShipCourseGoal in cachedShipCourseGoals)
						{
							if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(cachedShipCourseGoal))
							{
								PLSectorInfo sectorWithID = PLGlobal.Instance.Galaxy.AllSectorInfos[cachedShipCourseGoal];
								if (sectorWithID != null)
								{
									cachedShipCourseGoalsNeighborCount.Add(sectorWithID.Neighbors.Count);
								}
								else
								{
									cachedShipCourseGoalsNeighborCount.Add(0);
								}
							}
							else
							{
								cachedShipCourseGoalsNeighborCount.Add(0);
							}
						}
						m_CurrentShipPath.Clear();
						foreach (int cachedShipCourseGoal2 in cachedShipCourseGoals)
						{
							if (PLServer.Instance == null)
							{
								break;
							}
							if (!PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(cachedShipCourseGoal2))
							{
								continue;
							}
							PLSectorInfo goalSector = PLGlobal.Instance.Galaxy.AllSectorInfos[cachedShipCourseGoal2];
							DisplayWaypointSector dws = GetDWSFromSectorID(cachedShipCourseGoal2);
							if (goalSector == null)
							{
								continue;
							}
							if (dws == null)
							{
								dws = new DisplayWaypointSector();
								dws.sectorID = cachedShipCourseGoal2;
								Image component3 = new GameObject("Waypoint", new Type[1]
								{
									typeof(Image)
								}).GetComponent<Image>();
								component3.gameObject.layer = 5;
								component3.sprite = PLGlobal.Instance.TabFillSprite;
								component3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 32f);
								component3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 32f);
								component3.color = Color.white * 0.4f;
								component3.transform.parent = WaypointInfoRoot;
								dws.BG = component3;
								Vector3 val = goalSector.Position * 2000f;
								component3.transform.localPosition = new Vector3(val.x, val.y, 0f);
								component3.transform.localScale = Vector3.one;
								component3.transform.localRotation = Quaternion.identity;
								allDWSs.Add(dws);
							}
							// Each goal's path starts at the previous goal (at first, the start
							// sector), so the flattened list runs through every goal in order,
							// with one yield per goal.
							m_CurrentShipPath.AddRange(PLGlobal.Instance.Galaxy.GetPathToSector(fromSector2, goalSector));
							yield return endOfFrame;
							processedDWSs.Add(dws);
							fromSector2 = goalSector;
						}
					}
					// Markers of goals not processed in this rebuild are destroyed.
					for (int i2 = 0; i2 < allDWSs.Count; i2++)
					{
						DisplayWaypointSector dws3 = allDWSs[i2];
						if (!processedDWSs.Contains(dws3))
						{
							DWSsToDelete.Add(dws3);
						}
					}
					foreach (DisplayWaypointSector item in DWSsToDelete)
					{
						allDWSs.Remove(item);
						Object.Destroy(item.BG.gameObject);
					}
				}
				// Segments start at currentSectorInfo and follow the path with one line per
				// consecutive pair, reusing any existing line for the same ordered pair.
				List<DisplayWaypointLine> processedDWLs = new List<DisplayWaypointLine>();
				List<DisplayWaypointLine> DWLsToDelete = new List<DisplayWaypointLine>();
				fromSector2 = currentSectorInfo;
				for (int lineCount = 0; lineCount < m_CurrentShipPath.Count; lineCount++)
				{
					PLSectorInfo toSector2 = m_CurrentShipPath[lineCount];
					if (!IsActive)
					{
						break;
					}
					DisplayWaypointLine dWLFromSectorIDs = GetDWLFromSectorIDs(fromSector2.ID, toSector2.ID);
					if (dWLFromSectorIDs == null)
					{
						dWLFromSectorIDs = new DisplayWaypointLine();
						dWLFromSectorIDs.sectorIDA = fromSector2.ID;
						dWLFromSectorIDs.sectorIDB = toSector2.ID;
						GameObject val2 = new GameObject("WaypointLine", new Type[1]
						{
							typeof(Image)
						});
						Image component4 = val2.GetComponent<Image>();
						val2.layer = 5;
						dWLFromSectorIDs.BG = component4;
						component4.transform.parent = WaypointInfoRoot;
						Vector3 val4 = Vector3.Lerp(fromSector2.Position * 2000f, toSector2.Position * 2000f, 0.5f);
						component4.transform.localPosition = new Vector3(val4.x, val4.y, 0f);
						component4.GetComponent<RectTransform>().anchoredPosition3D = component4.transform.localPosition;
						// Sized like the swarm lines, so the visible length at the 0.5 scale is
						// the map distance plus 3.
						component4.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 6f + 2f * (new Vector2(fromSector2.Position.x, fromSector2.Position.y) - new Vector2(toSector2.Position.x, toSector2.Position.y)).magnitude * 2000f);
						component4.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 32f);
						component4.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						component4.type = Image.Type.Sliced;
						component4.sprite = PLGlobal.Instance.WaypointLineSprite;
						component4.raycastTarget = false;
						component4.color = Color.white * 0.4f;
						float num6 = 57.29578f * Mathf.Atan2(toSector2.Position.y - fromSector2.Position.y, toSector2.Position.x - fromSector2.Position.x);
						component4.transform.localRotation = Quaternion.Euler(0f, 0f, num6);
						allDWLs.Add(dWLFromSectorIDs);
					}
					processedDWLs.Add(dWLFromSectorIDs);
					fromSector2 = toSector2;
				}
				// Lines that are not part of the current path are destroyed; if the map closed
				// partway through the loop, the remaining segments are removed as well.
				for (int i3 = 0; i3 < allDWLs.Count; i3++)
				{
					DisplayWaypointLine dws4 = allDWLs[i3];
					if (!processedDWLs.Contains(dws4))
					{
						DWLsToDelete.Add(dws4);
					}
				}
				foreach (DisplayWaypointLine item2 in DWLsToDelete)
				{
					allDWLs.Remove(item2);
					Object.Destroy(item2.BG.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Linear search on the exact from and to IDs, skipping null entries.
	/// </summary>
	private DisplayWarpLine GetDisplayWarpLine(int fromSectorID, int toSectorID)
	{
		for (int i = 0; i < AllDisplayLines.Count; i++)
		{
			DisplayWarpLine displayWarpLine = AllDisplayLines[i];
			if (displayWarpLine != null && displayWarpLine.ToSectorID == toSectorID && displayWarpLine.FromSectorID == fromSectorID)
			{
				return displayWarpLine;
			}
		}
		return null;
	}

	/// <summary>
	/// Faction colour of the sector's owner, replaced by magenta for NEBULA sectors.
	/// </summary>
	private Color GetLabelColorForSector(PLSectorInfo inSector)
	{
		Color factionColorForID = PLGlobal.Instance.Galaxy.GetFactionColorForID(inSector.MySPI.Faction);
		if (inSector.VisualIndication == ESectorVisualIndication.NEBULA)
		{
			factionColorForID = Color.magenta;
		}
		return factionColorForID;
	}

	/// <summary>
	/// Places one particle per background-visible sector in GalaxyPS, and every 12th and every 13th
	/// of them also in GalaxyPS2 and GalaxyPS3, then restyles all of them on each frame while the
	/// map is open.
	/// </summary>
	private IEnumerator UpdateGalaxyPSs()
	{
		List<PLSectorInfo> allSectors = new List<PLSectorInfo>();
		float LastNebulaSectorSearchTime = 0f;
		float LastSetupTime = 0f;
		while (Application.isPlaying)
		{
			if (IsActive)
			{
				// The sector list is gathered again when empty or older than 10 s; particles are
				// placed again at most every 5 s.
				if (allSectors.Count == 0 || Time.time - LastNebulaSectorSearchTime > 10f)
				{
					LastNebulaSectorSearchTime = Time.time;
					allSectors.Clear();
					Dictionary<int, PLSectorInfo>.ValueCollection.Enumerator enumerator2 = PLGlobal.Instance.Galaxy.AllSectorInfos.Values.GetEnumerator();
					while (enumerator2.MoveNext())
					{
						PLSectorInfo current2 = enumerator2.Current;
						if (current2 != null && ShouldShowSectorBG(current2))
						{
							allSectors.Add(current2);
						}
					}
				}
				if (Time.time - LastSetupTime > 5f && PLGlobal.Instance.Galaxy != null)
				{
					LastSetupTime = Time.time;
					List<ParticleSystem.Particle> list = new List<ParticleSystem.Particle>();
					List<ParticleSystem.Particle> list2 = new List<ParticleSystem.Particle>();
					List<ParticleSystem.Particle> list3 = new List<ParticleSystem.Particle>();
					foreach (PLSectorInfo allSector in allSectors)
					{
						ParticleSystem.Particle item = default(ParticleSystem.Particle);
						item.color = Color.white * 0f;
						item.size = StarmapPSParticleSize;
						item.position = new Vector3(allSector.Position.x * StarmapPSScale, allSector.Position.y * StarmapPSScale, StarmapPS_Offset);
						item.remainingLifetime = 10f;
						list.Add(item);
						// Counts are taken after adding, so the 12th, 24th and so on go to
						// GalaxyPS2, and the 13th, 26th and so on to GalaxyPS3.
						if (list.Count % 12 == 0)
						{
							list2.Add(item);
						}
						if (list.Count % 13 == 0)
						{
							list3.Add(item);
						}
					}
					// Particles start transparent with 10 s of life; placing them again every 5 s
					// renews them before they expire.
					GalaxyPS.maxParticles = list.Count;
					GalaxyPS.SetParticles(list.ToArray(), list.Count);
					GalaxyPS2.maxParticles = list2.Count;
					GalaxyPS2.SetParticles(list2.ToArray(), list2.Count);
					GalaxyPS3.maxParticles = list3.Count;
					GalaxyPS3.SetParticles(list3.ToArray(), list3.Count);
				}
				// Buffers are regrown only when GalaxyPS outgrows the first one.
				if (galaxyParticles == null || galaxyParticles.Length < GalaxyPS.maxParticles)
				{
					galaxyParticles = new ParticleSystem.Particle[GalaxyPS.maxParticles];
					galaxyParticles2 = new ParticleSystem.Particle[GalaxyPS2.maxParticles];
					galaxyParticles3 = new ParticleSystem.Particle[GalaxyPS3.maxParticles];
				}
				int num = GalaxyPS.GetParticles(galaxyParticles);
				int num2 = GalaxyPS2.GetParticles(galaxyParticles2);
				int num3 = GalaxyPS3.GetParticles(galaxyParticles3);
				// Fixed seeds give each particle the same rotation, colour and size on every
				// frame, so the restyle stays steady instead of flickering.
				PLRand pLRand = new PLRand(0);
				for (int i = 0; i < num; i++)
				{
					galaxyParticles[i].rotation = pLRand.Next(0f, 360f);
					// LerpUnclamped with t from -1 to 1 moves the tint away from blue as well as
					// towards it; alpha is 0.4 to 0.8.
					galaxyParticles[i].color = PLInGameUI.FromAlpha(Color.LerpUnclamped(Color.white, Color.blue, pLRand.Next(-1f, 1f)), pLRand.Next(0.4f, 0.8f));
					galaxyParticles[i].size = StarmapPSParticleSize * pLRand.Next(0.66f, 1.4f);
				}
				pLRand = new PLRand(1);
				for (int i2 = 0; i2 < num2; i2++)
				{
					galaxyParticles2[i2].rotation = pLRand.Next(0f, 360f);
					galaxyParticles2[i2].color = PLInGameUI.FromAlpha(Color.LerpUnclamped(Color.white, Color.blue, pLRand.Next(-1f, 1f)), pLRand.Next(0.4f, 0.8f));
					galaxyParticles2[i2].size = StarmapPSParticleSize * pLRand.Next(0.66f, 1.4f);
				}
				pLRand = new PLRand(2);
				for (int i3 = 0; i3 < num3; i3++)
				{
					galaxyParticles3[i3].rotation = pLRand.Next(0f, 360f);
					galaxyParticles3[i3].color = PLInGameUI.FromAlpha(Color.LerpUnclamped(Color.white, Color.blue, pLRand.Next(-1f, 1f)), pLRand.Next(0.4f, 0.8f));
					galaxyParticles3[i3].size = StarmapPSParticleSize * pLRand.Next(0.66f, 1.4f);
				}
				GalaxyPS.SetParticles(galaxyParticles, num);
				GalaxyPS2.SetParticles(galaxyParticles2, num2);
				GalaxyPS3.SetParticles(galaxyParticles3, num3);
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Keeps two particle layers among background-visible sectors: one particle per NEBULA or
	/// GREEN_NEBULA sector, and one per sector of faction 4. The lists refresh every 10 s and the
	/// particles are placed again every 5 s. On each frame, every particle's rotation, colour and
	/// size follow slow sine waves phased by its index.
	/// </summary>
	private IEnumerator UpdateNebulas()
	{
		List<PLSectorInfo> allNebulaSectors = new List<PLSectorInfo>();
		List<PLSectorInfo> allInfectedSectors = new List<PLSectorInfo>();
		float LastNebulaSectorSearchTime = 0f;
		while (Application.isPlaying)
		{
			if (IsActive)
			{
				// The lists also refresh on every frame while no nebula sector exists, because an
				// empty list counts as stale.
				if (allNebulaSectors.Count == 0 || Time.time - LastNebulaSectorSearchTime > 10f)
				{
					LastNebulaSectorSearchTime = Time.time;
					allNebulaSectors.Clear();
					allInfectedSectors.Clear();
					Dictionary<int, PLSectorInfo>.ValueCollection.Enumerator enumerator = PLGlobal.Instance.Galaxy.AllSectorInfos.Values.GetEnumerator();
					while (enumerator.MoveNext())
					{
						PLSectorInfo current = enumerator.Current;
						if (current != null && ShouldShowSectorBG(current) && (current.VisualIndication == ESectorVisualIndication.NEBULA || current.VisualIndication == ESectorVisualIndication.GREEN_NEBULA))
						{
							allNebulaSectors.Add(current);
						}
						if (current != null && ShouldShowSectorBG(current) && current.MySPI.Faction == 4)
						{
							allInfectedSectors.Add(current);
						}
					}
				}
				if (Time.time - NebulaPS_LastSetupTime > 5f && PLGlobal.Instance.Galaxy != null)
				{
					NebulaPS_LastSetupTime = Time.time;
					List<ParticleSystem.Particle> list = new List<ParticleSystem.Particle>();
					foreach (PLSectorInfo allNebulaSector in allNebulaSectors)
					{
						ParticleSystem.Particle item = default(ParticleSystem.Particle);
						item.color = Color.white * 0f;
						item.size = StarmapPSParticleSize;
						item.position = new Vector3(allNebulaSector.Position.x * StarmapPSScale, allNebulaSector.Position.y * StarmapPSScale, StarmapPS_Offset);
						item.remainingLifetime = 10f;
						list.Add(item);
					}
					NebulaPS.maxParticles = list.Count;
					NebulaPS.SetParticles(list.ToArray(), list.Count);
					// Colours are built in the same order as the particles, so index k matches.
					defaultNebulaColors = new Color[list.Count];
					for (int i = 0; i < allNebulaSectors.Count; i++)
					{
						if (allNebulaSectors[i].VisualIndication == ESectorVisualIndication.GREEN_NEBULA)
						{
							defaultNebulaColors[i] = Color.green;
						}
						else
						{
							defaultNebulaColors[i] = Color.magenta;
						}
					}
				}
				// The buffer grows to NebulaPS.maxParticles, which was set above from the sector
				// count.
				if (nebulaParticles == null || nebulaParticles.Length < NebulaPS.maxParticles)
				{
					nebulaParticles = new ParticleSystem.Particle[NebulaPS.maxParticles];
				}
				int num3 = NebulaPS.GetParticles(nebulaParticles);
				for (int k = 0; k < num3; k++)
				{
					// k x 101 gives each particle its own phase; at a rate of 0.02 a full cycle
					// takes about 314 s.
					nebulaParticles[k].rotation = 360f * Mathf.Sin(Time.time * 0.02f + (float)k * 101f);
					// Brightness |sin| is clamped to 0.3..0.4, and the tint swings up to 40%
					// towards or away from blue; alpha is fixed at 0.55.
					nebulaParticles[k].color = PLInGameUI.FromAlpha(Color.Lerp(defaultNebulaColors[k], Color.blue, Mathf.Sin(Time.time * 0.02f + (float)k * 101f) * 0.4f) * Mathf.Clamp(Mathf.Abs(Mathf.Sin(Time.time * 0.35f + (float)k * 15f)), 0.3f, 0.4f), 0.55f);
					// When the rotation is within 1 degree of a multiple of 292, the particle has
					// an 8 in 30 chance per frame of a cyan flash.
					if (Mathf.Abs(nebulaParticles[k].rotation % 292f) < 1f && Random.Range(0, 30) < 8)
					{
						nebulaParticles[k].color = Color.Lerp(Color.cyan, defaultNebulaColors[k], Random.Range(0f, 1f)) * 0.6f;
					}
					// Size varies from 0.5 to 1 times 1.2 x StarmapPSParticleSize.
					nebulaParticles[k].size = StarmapPSParticleSize * 1.2f * Mathf.Clamp(Mathf.Abs(Mathf.Sin(Time.time * 0.1f + (float)k * 105f)), 0.5f, 1f);
				}
				NebulaPS.SetParticles(nebulaParticles, num3);
				if (Time.time - InfectedPS_LastSetupTime > 5f && PLGlobal.Instance.Galaxy != null && IsActive)
				{
					InfectedPS_LastSetupTime = Time.time;
					List<ParticleSystem.Particle> list2 = new List<ParticleSystem.Particle>();
					foreach (PLSectorInfo allInfectedSector in allInfectedSectors)
					{
						ParticleSystem.Particle item2 = default(ParticleSystem.Particle);
						item2.color = Color.white * 0f;
						item2.size = StarmapPSParticleSize;
						item2.position = new Vector3(allInfectedSector.Position.x * StarmapPSScale, allInfectedSector.Position.y * StarmapPSScale, StarmapPS_Offset);
						item2.remainingLifetime = 10f;
						list2.Add(item2);
					}
					InfectedPS.maxParticles = list2.Count;
					InfectedPS.SetParticles(list2.ToArray(), list2.Count);
				}
				if (InfectedParticles == null || InfectedParticles.Length < InfectedPS.maxParticles)
				{
					InfectedParticles = new ParticleSystem.Particle[InfectedPS.maxParticles];
				}
				int num = InfectedPS.GetParticles(InfectedParticles);
				for (int j = 0; j < num; j++)
				{
					InfectedParticles[j].rotation = 360f * Mathf.Sin(Time.time * 0.02f + (float)j * 101f);
					// Faction 4 particles pulse yellow at brightness 0.3..0.4 and alpha 0.4, at
					// twice the base size scaled by 0.3..1.
					InfectedParticles[j].color = PLInGameUI.FromAlpha(Color.yellow * Mathf.Clamp(Mathf.Abs(Mathf.Sin(Time.time * 0.35f + (float)j * 15f)), 0.3f, 0.4f), 0.4f);
					InfectedParticles[j].size = StarmapPSParticleSize * 2f * Mathf.Clamp(Mathf.Abs(Mathf.Sin(Time.time * 0.015f + (float)j * 105f)), 0.3f, 1f);
				}
				InfectedPS.SetParticles(InfectedParticles, num);
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Finds which sectors show a distress signal and keeps one record per such sector in
	/// AllDistressPrefabs. Records of sectors that stop showing are marked, and Update fades and
	/// removes them. A sector shows a signal when its own flag is set, or when a seeded per-sector
	/// roll under 0.2 passes and the sector is a frontline position.
	/// </summary>
	private IEnumerator UpdateDistressSignals()
	{
		List<PLSectorInfo> processedSectorsWithDistressSignals = new List<PLSectorInfo>();
		List<DisplayDistressSignal> ddsToDelete = new List<DisplayDistressSignal>();
		List<PLSectorInfo> sectorsCached = null;
		float lastSectorsCachedUpdateTime = 0f;
		while (Application.isPlaying)
		{
			if (IsActive)
			{
				// The sector list is copied again after about 20 s, or when empty; the ±1 s jitter
				// shifts each refresh to between 19 and 21 s.
				if (sectorsCached == null || sectorsCached.Count == 0 || Time.time - lastSectorsCachedUpdateTime > 20f)
				{
					lastSectorsCachedUpdateTime = Time.time + Random.Range(-1f, 1f);
					sectorsCached = new List<PLSectorInfo>(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
				}
				List<PLSectorInfo>.Enumerator enumerator = sectorsCached.GetEnumerator();
				processedSectorsWithDistressSignals.Clear();
				if (PLServer.Instance != null)
				{
					int sectorsProcessed = 0;
					while (enumerator.MoveNext())
					{
						PLSectorInfo current = enumerator.Current;
						if (current == null)
						{
							continue;
						}
						// The seed combines the galaxy seed, the current hub and the sector ID, so
						// a sector's roll repeats on every pass while the hub stays the same and
						// can change when the current hub changes.
						PLRand pLRand = new PLRand((int)PLServer.Instance.GalaxySeed + PLServer.Instance.GetCurrentHubID() + current.ID);
						int num = 0;
						int num2 = 0;
						// && short-circuits, so the frontline check runs only for sectors whose
						// roll is under 0.2.
						bool num3 = pLRand.NextFloat() < 0.2f && PLPersistantEncounterInstance.IsFrontlinesSectorPosition(current, out num, out num2, true);
						if (current.DistressSignalActive || num3)
						{
							processedSectorsWithDistressSignals.Add(current);
							// Only the record is created here; Update instantiates its images.
							if (!DisplayingDistressSignal(current))
							{
								DisplayDistressSignal displayDistressSignal = new DisplayDistressSignal();
								displayDistressSignal.MySectorInfo = current;
								AllDistressPrefabs.Add(displayDistressSignal);
							}
						}
						int num4 = sectorsProcessed;
						sectorsProcessed = num4 + 1;
						// Yields after every 101 sectors.
						if (sectorsProcessed <= 100)
						{
							continue;
						}
						sectorsProcessed = 0;
						yield return 0;
					}
				}
				ddsToDelete.Clear();
				for (int i = 0; i < AllDistressPrefabs.Count; i++)
				{
					DisplayDistressSignal displayDistressSignal2 = AllDistressPrefabs[i];
					// A record is marked when its sector is null or was not confirmed on this
					// pass. A mark is never cleared, so a sector that regains its signal gets a
					// new record only after Update has removed the old one.
					if (displayDistressSignal2 != null && (displayDistressSignal2.MySectorInfo == null || !processedSectorsWithDistressSignals.Contains(displayDistressSignal2.MySectorInfo)))
					{
						displayDistressSignal2.MarkedForDel = true;
					}
				}
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Per-frame driver. It sets visibility and canvas scale, starts the coroutines once, and
	/// redraws warp-neighbour lines each second. It also animates distress rings, tidies course
	/// goals, and picks the sector nearest the cursor for the info panel and right-click editing.
	/// While the map is open, it applies zoom-dependent alphas, the ship and hunter markers, and
	/// camera input.
	/// </summary>
	private void Update()
	{
		Instance = this;
		// Horizontal pan sign: -1 in reflection mode, so panning follows the mirrored view.
		float num = 1f;
		if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
		{
			num *= -1f;
		}
		// Cursor position in map units, which is the negated camera offset.
		Vector2 val = new Vector2(0f - StarmapCameraOffset.x, 0f - StarmapCameraOffset.y);
		if (PLTabMenu.Instance.TabMenuActive || PLNetworkManager.Instance.ViewedPawn == null)
		{
			IsActive = false;
		}
		StarmapCanvas.enabled = IsActive;
		if (IsActive)
		{
			// VR uses a much larger canvas scale than the flat screen: 0.006 against 0.0002.
			if (PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				StarmapCanvas.transform.localScale = 0.006f * Vector3.one;
			}
			else
			{
				StarmapCanvas.transform.localScale = 0.0002f * Vector3.one;
			}
		}
		// Started on the galaxy object once game time passes 5 s; ClearStarmap restarts the same
		// set.
		if (Time.time > 5f && !initCoroutinesCompleted)
		{
			initCoroutinesCompleted = true;
			PLGlobal.Instance.Galaxy.StartCoroutine(UpdateNearestSSD());
			PLGlobal.Instance.Galaxy.StartCoroutine(UpdateSSDsOnScreen());
			PLGlobal.Instance.Galaxy.StartCoroutine(UpdateFactionAreaDisplays());
			PLGlobal.Instance.Galaxy.StartCoroutine(UpdateFactionSectorDisplays());
			PLGlobal.Instance.Galaxy.StartCoroutine(UpdateSectorDisplays());
			PLGlobal.Instance.Galaxy.StartCoroutine(UpdateWaypointLinesAndSectors());
			PLGlobal.Instance.Galaxy.StartCoroutine(UpdateSwarmLines());
			PLGlobal.Instance.Galaxy.StartCoroutine(UpdateDistressSignals());
			PLGlobal.Instance.Galaxy.StartCoroutine(UpdateNebulas());
		}
		// Once a second while the map is open, the warp-neighbour lines are reconciled from the
		// current sector, or from the warp target during a warp.
		if (Time.time - Starmap_LastUpdateDistressSignal > 1f && IsActive)
		{
			Starmap_LastUpdateDistressSignal = Time.time;
			PLSectorInfo pLSectorInfo = PLServer.GetCurrentSector();
			float num2 = 0f;
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				if (PLEncounterManager.Instance.PlayerShip.WarpTargetID != -1 && PLEncounterManager.Instance.PlayerShip.InWarp && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLEncounterManager.Instance.PlayerShip.WarpTargetID))
				{
					pLSectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[PLEncounterManager.Instance.PlayerShip.WarpTargetID];
				}
				num2 = PLEncounterManager.Instance.PlayerShip.MyStats.WarpRange;
			}
			else if (PLAcademyShipInfo.Instance != null)
			{
				num2 = PLAcademyShipInfo.Instance.MyStats.WarpRange;
			}
			if (pLSectorInfo != null)
			{
				processedDWLs.Clear();
				DWLSToDelete.Clear();
				// Neighbour lines are drawn only when warp range is below 0.1; otherwise no line
				// is confirmed, and the loop below removes every existing one.
				if (num2 < 0.1f)
				{
					foreach (PLSectorInfo neighbor in pLSectorInfo.Neighbors)
					{
						if (neighbor != null && neighbor.IsThisSectorWithinPlayerWarpRange())
						{
							DisplayWarpLine displayWarpLine = GetDisplayWarpLine(pLSectorInfo.ID, neighbor.ID);
							if (displayWarpLine == null)
							{
								displayWarpLine = new DisplayWarpLine();
								displayWarpLine.FromSectorID = pLSectorInfo.ID;
								displayWarpLine.ToSectorID = neighbor.ID;
								GameObject val2 = new GameObject("dwl", new Type[1]
								{
									typeof(Image)
								});
								val2.transform.SetParent(WarpLineRoot.transform);
								// Each line starts at the source sector with its pivot on the
								// top-left corner, is 1 unit tall and is as wide as the map
								// distance to the neighbour.
								val2.transform.localPosition = new Vector3(pLSectorInfo.Position.x, pLSectorInfo.Position.y) * 2000f;
								val2.transform.localScale = Vector3.one;
								Vector3 val3 = pLSectorInfo.Position - neighbor.Position;
								val3.z = 0f;
								displayWarpLine.Line = val2.GetComponent<Image>();
								displayWarpLine.Line.GetComponent<RectTransform>().anchoredPosition3D = val2.transform.localPosition;
								displayWarpLine.Line.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
								displayWarpLine.Line.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1f);
								displayWarpLine.Line.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, val3.magnitude * 2000f);
								// val3 points from the neighbour back to the source, so 180
								// degrees is subtracted to aim the line at the neighbour.
								val2.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(val3.normalized.y, val3.normalized.x) * 57.29578f - 180f);
								displayWarpLine.Line.color = Color.white * 0.2f;
								AllDisplayLines.Add(displayWarpLine);
							}
							processedDWLs.Add(displayWarpLine);
						}
					}
				}
				for (int i = 0; i < AllDisplayLines.Count; i++)
				{
					DisplayWarpLine displayWarpLine2 = AllDisplayLines[i];
					if (displayWarpLine2 != null && !processedDWLs.Contains(displayWarpLine2))
					{
						DWLSToDelete.Add(displayWarpLine2);
					}
				}
				foreach (DisplayWarpLine item2 in DWLSToDelete)
				{
					Object.Destroy(item2.Line.gameObject);
					AllDisplayLines.Remove(item2);
				}
			}
		}
		PLSectorInfo pLSectorInfo2;
		// Scans all sectors on each frame until a racing sector turns up.
		if (!RacingSectorFound)
		{
			Dictionary<int, PLSectorInfo>.ValueCollection.Enumerator enumerator = PLGlobal.Instance.Galaxy.AllSectorInfos.Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				pLSectorInfo2 = enumerator.Current;
				if (pLSectorInfo2 != null && pLSectorInfo2.VisualIndication == ESectorVisualIndication.RACING_SECTOR)
				{
					RacingSectorFound = true;
					break;
				}
			}
		}
		if (IsActive)
		{
			for (int i2 = 0; i2 < AllDistressPrefabs.Count; i2++)
			{
				DisplayDistressSignal displayDistressSignal = AllDistressPrefabs[i2];
				if (displayDistressSignal == null)
				{
					continue;
				}
				// A record's images are created only when the global 0.61 s throttle allows, so
				// several new signals appear one after another.
				if (displayDistressSignal.Texture == null && Time.time - LastDistressSignalDisplayCreateTime > 0.61f)
				{
					LastDistressSignalDisplayCreateTime = Time.time;
					GameObject val4 = Object.Instantiate<GameObject>(StarmapDistressPrefab);
					GameObject val5 = Object.Instantiate<GameObject>(StarmapDistressPrefab);
					GameObject val6 = Object.Instantiate<GameObject>(StarmapDistressPrefab);
					displayDistressSignal.Texture = val4.GetComponent<Image>();
					displayDistressSignal.Texture1 = val5.GetComponent<Image>();
					displayDistressSignal.Texture2 = val6.GetComponent<Image>();
					displayDistressSignal.Texture2.sprite = StarmapSectorSprite;
					displayDistressSignal.Texture.transform.SetParent(StarmapRoot);
					displayDistressSignal.Texture1.transform.SetParent(StarmapRoot);
					displayDistressSignal.Texture2.transform.SetParent(StarmapRoot);
				}
				if (displayDistressSignal.Texture == null)
				{
					continue;
				}
				// All three rings sit on the sector, at map z 2.
				displayDistressSignal.Texture.transform.localPosition = new Vector3(displayDistressSignal.MySectorInfo.Position.x, displayDistressSignal.MySectorInfo.Position.y, 0.001f) * 2000f;
				displayDistressSignal.Texture1.transform.localPosition = new Vector3(displayDistressSignal.MySectorInfo.Position.x, displayDistressSignal.MySectorInfo.Position.y, 0.001f) * 2000f;
				displayDistressSignal.Texture2.transform.localPosition = new Vector3(displayDistressSignal.MySectorInfo.Position.x, displayDistressSignal.MySectorInfo.Position.y, 0.001f) * 2000f;
				// The phase adds the ring's x and a tenth of its y. The anchor below subtracts the
				// same sum, so the phase equals the time since the ring was first shown.
				float num3 = Time.time;
				num3 += displayDistressSignal.Texture.transform.localPosition.x;
				num3 += displayDistressSignal.Texture.transform.localPosition.y * 0.1f;
				if (displayDistressSignal.FirstFrameShown)
				{
					displayDistressSignal.FirstFrameShown = false;
					displayDistressSignal.TimeOffsetFromInit = 0f - num3;
				}
				num3 += displayDistressSignal.TimeOffsetFromInit;
				// Each ring runs a 5 s cycle with scale going from 0 to 1, the second lagging by 1
				// s and the third by 2 s. At phase 2.5 the first is at 0.5 with alpha 1, the
				// second at 0.3 with alpha 0.6, and the third at 0.1, drawn at scale 0.2 with
				// alpha 0.05.
				float num4 = num3 % 5f * 0.2f;
				float num5 = (num3 - 1f) % 5f * 0.2f;
				float num6 = (num3 - 2f) % 5f * 0.2f;
				displayDistressSignal.Texture.transform.localScale = Vector3.one * num4;
				displayDistressSignal.Texture1.transform.localScale = Vector3.one * num5;
				displayDistressSignal.Texture2.transform.localScale = Vector3.one * num6 * 2f;
				displayDistressSignal.Texture.color = Color.red;
				displayDistressSignal.Texture1.color = Color.red;
				displayDistressSignal.Texture2.color = Color.red;
				// Alpha rises to 1 at mid-cycle and falls back to 0, while the third ring peaks at
				// 0.25. FromAlpha replaces only the alpha, so all three stay red.
				displayDistressSignal.Texture.color = PLInGameUI.FromAlpha(displayDistressSignal.Texture.color, (0.5f - Mathf.Abs(num4 - 0.5f)) * 2f);
				displayDistressSignal.Texture1.color = PLInGameUI.FromAlpha(displayDistressSignal.Texture.color, (0.5f - Mathf.Abs(num5 - 0.5f)) * 2f);
				displayDistressSignal.Texture2.color = PLInGameUI.FromAlpha(displayDistressSignal.Texture.color, (0.5f - Mathf.Abs(num6 - 0.5f)) * 0.5f);
				// A marked record waits until the third ring's alpha is below 2 x Time.deltaTime,
				// so it does not vanish mid-pulse.
				if (displayDistressSignal.MarkedForDel && displayDistressSignal.Texture2.color.a < 2f * Time.deltaTime)
				{
					Object.Destroy(displayDistressSignal.Texture.gameObject);
					Object.Destroy(displayDistressSignal.Texture1.gameObject);
					Object.Destroy(displayDistressSignal.Texture2.gameObject);
					// Stepping the index back stops the next record from being skipped after the
					// removal.
					AllDistressPrefabs.RemoveAt(i2);
					i2--;
				}
			}
		}
		// StormMapRenderer is placed at the galaxy storm position, pushed 20 units along z.
		PLGlobal.SafeGameObjectSetActive(StormMapRenderer.gameObject, RacingSectorFound);
		if (PLGlobal.Instance.Galaxy != null && PLServer.Instance != null && PLServer.Instance.GetCurrentHubID() != -1)
		{
			Vector3 val7 = new Vector3(PLGlobal.Instance.Galaxy.StormPosition.x, PLGlobal.Instance.Galaxy.StormPosition.y, 0.001f) * 2000f;
			StormMapRenderer.transform.localPosition = val7 + Vector3.forward * 20f;
			currentSectorInfo = PLServer.GetCurrentSector();
			// Arriving at a course goal removes it. Only a local player with class ID 0 sends the
			// RPC, and it is sent again on each frame until the goal has left the list.
			if (currentSectorInfo != null && PLServer.Instance != null && PLServer.Instance.m_ShipCourseGoals.Contains(currentSectorInfo.ID) && PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
			{
				PLServer.Instance.photonView.RPC("RemoveCourseGoal", PhotonTargets.All, new object[1] { currentSectorInfo.ID });
			}
		}
		// The same player also removes goals whose sectors no longer pass ShouldShowSectorBG, for
		// example a mission sector whose mission is no longer active.
		if (PLServer.Instance != null && PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			foreach (int shipCourseGoal2 in PLServer.Instance.m_ShipCourseGoals)
			{
				PLSectorInfo sectorWithID = PLServer.GetSectorWithID(shipCourseGoal2);
				if (sectorWithID != null && !ShouldShowSectorBG(sectorWithID))
				{
					PLServer.Instance.photonView.RPC("RemoveCourseGoal", PhotonTargets.All, new object[1] { sectorWithID.ID });
				}
			}
		}
		PLSectorInfo pLSectorInfo3 = null;
		float num7 = float.MaxValue;
		// Finds the background-visible sector nearest the cursor by comparing squared map
		// distances.
		if (IsActive)
		{
			Dictionary<int, PLSectorInfo>.ValueCollection.Enumerator enumerator = PLGlobal.Instance.Galaxy.AllSectorInfos.Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				pLSectorInfo2 = enumerator.Current;
				if (pLSectorInfo2 != null && ShouldShowSectorBG(pLSectorInfo2))
				{
					float num8 = Vector2.SqrMagnitude(new Vector2(pLSectorInfo2.Position.x, pLSectorInfo2.Position.y) * 2000f - val);
					if (num8 < num7)
					{
						num7 = num8;
						pLSectorInfo3 = pLSectorInfo2;
					}
				}
			}
		}
		bool isDisplayingSectorInfo = false;
		// On about one frame in 20, the prison-break name is rewritten as its coordinates to three
		// decimals plus a fixed second line. About 15% of those rewrites also splice in random
		// characters with codes 33 to 239 and push the text to the label.
		if (IsActive && PrisonBreakSSD != null && PrisonBreakSSD.RootGO != null && Random.value < 0.05f)
		{
			PLSectorInfo sector = PrisonBreakSSD.Sector;
			sector.Name = "(" + PrisonBreakSSD.Sector.Position.x.ToString("0.000") + ", " + PrisonBreakSSD.Sector.Position.y.ToString("0.000") + ", " + PrisonBreakSSD.Sector.Position.z.ToString("0.000") + ")\n\"Hollow Rock\"";
			if (Random.value < 0.15f)
			{
				for (int num9 = 1; num9 < PrisonBreakSSD.Sector.Name.Length - 1; num9++)
				{
					if (Random.value < 0.07f)
					{
						PrisonBreakSSD.Sector.Name = PrisonBreakSSD.Sector.Name.Substring(0, num9 - 1) + ((char)Random.Range(33, 240)).ToString() + PrisonBreakSSD.Sector.Name.Substring(num9 + 1);
					}
				}
				// When this branch does not run, UpdateSectorDisplays refreshes the label later,
				// since it copies the name whenever it differs.
				PrisonBreakSSD.Label.text = PrisonBreakSSD.Sector.Name;
			}
		}
		// The info panel shows when zoomed in past z -200 and the nearest sector lies within the
		// square root of 220, about 14.8 map units, of the cursor.
		if (StarmapCameraOffset.z < -200f && pLSectorInfo3 != null && num7 < 220f && ShouldShowSectorBG(pLSectorInfo3))
		{
			isDisplayingSectorInfo = true;
			if (!SectorInfoRoot.gameObject.activeSelf)
			{
				SectorInfoRoot.gameObject.SetActive(true);
			}
			if (IsActive)
			{
				// Panel text and position change only when a different name comes up; text and
				// font come from the sector's display label when it has one.
				if (SectorInfoName.text != pLSectorInfo3.Name)
				{
					SectorInfoName.color = GetLabelColorForSector(pLSectorInfo3);
					SectorInfoRoot.transform.localPosition = new Vector3(pLSectorInfo3.Position.x * 2000f, pLSectorInfo3.Position.y * 2000f, 0f);
					StarmapSectorDisplay starmapSectorDisplay = GetStarmapSectorDisplay(pLSectorInfo3);
					if (starmapSectorDisplay != null)
					{
						SectorInfoName.text = starmapSectorDisplay.Label.text;
						SectorInfoName.font = starmapSectorDisplay.Label.font;
					}
					else
					{
						SectorInfoName.text = pLSectorInfo3.Name;
						SectorInfoName.font = PLGlobal.Instance.MainFont;
					}
				}
				// Mirrored in reflection mode, flipping only when the sign disagrees.
				if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
				{
					if (SectorInfoRoot.transform.localScale.x > 0f)
					{
						Vector3 localScale3 = SectorInfoRoot.transform.localScale;
						localScale3.x *= -1f;
						SectorInfoRoot.transform.localScale = localScale3;
					}
				}
				else if (SectorInfoRoot.transform.localScale.x < 0f)
				{
					Vector3 localScale4 = SectorInfoRoot.transform.localScale;
					localScale4.x *= -1f;
					SectorInfoRoot.transform.localScale = localScale4;
				}
			}
		}
		else if (SectorInfoRoot.gameObject.activeSelf)
		{
			SectorInfoRoot.gameObject.SetActive(false);
		}
		// Course editing is ignored while a main menu or the order menu is open.
		if (PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && !PLTabMenu.Instance.IsDisplayingOrderMenu())
		{
			if (PLInput.Instance.GetButtonDown((PLInputBase.EInputActionName)14))
			{
				Starmap_LastRightClickStartTime = Time.time;
			}
			// A right-click released within 0.5 s edits goals; only a class ID 0 player may do so,
			// or anyone while an academy exists.
			if (PLInput.Instance.GetButtonUp((PLInputBase.EInputActionName)14) && Time.time - Starmap_LastRightClickStartTime < 0.5f && PLNetworkManager.Instance.LocalPlayer != null)
			{
				bool flag = PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0;
				flag |= PLAcademy.Instance != null;
				if ((PLServer.Instance != null && PLNetworkManager.Instance != null) & flag && pLSectorInfo3 != null)
				{
					// Clicking a sector that is not yet a goal adds it, up to 5 goals, and
					// clicking the current sector clears all goals. Clicking an existing goal, or
					// any sector while the current sector is unknown, sends a removal for that
					// sector.
					if (!PLServer.Instance.m_ShipCourseGoals.Contains(pLSectorInfo3.ID) && currentSectorInfo != null)
					{
						if (pLSectorInfo3 != currentSectorInfo)
						{
							if (PLServer.Instance.m_ShipCourseGoals.Count < 5)
							{
								PLServer.Instance.photonView.RPC("AddCourseGoal", PhotonTargets.All, new object[1] { pLSectorInfo3.ID });
							}
						}
						else if (PLServer.Instance.m_ShipCourseGoals.Count > 0)
						{
							PLServer.Instance.photonView.RPC("ClearCourseGoals", PhotonTargets.All, Array.Empty<object>());
						}
					}
					else
					{
						PLServer.Instance.photonView.RPC("RemoveCourseGoal", PhotonTargets.All, new object[1] { pLSectorInfo3.ID });
					}
				}
			}
		}
		if (StarmapRoot.gameObject.activeSelf != IsActive)
		{
			StarmapRoot.gameObject.SetActive(IsActive);
		}
		// Labels show only below z 280.
		ShowSectorNumbers = StarmapCameraOffset.z < 280f;
		if (IsActive)
		{
			// Pan speed factor: (z + 700) x 0.001 clamped to 0.1..1, times 5, which gives 0.5 at z
			// -700 and 5 at z 300.
			float num10 = Mathf.Clamp((StarmapCameraOffset.z + 700f) * 0.001f, 0.1f, 1f) * 5f;
			// Sector alpha ranges from 0.3 to 0.6 with zoom and is fixed at 0.5 while labels show.
			float num11 = Mathf.Clamp((StarmapCameraOffset.z + 700f) * 0.001f, 0.3f, 0.6f);
			if (ShowSectorNumbers)
			{
				num11 = 0.5f;
			}
			Shader.SetGlobalFloat("_StarmapZoomLevelAlpha_Sectors", num11);
			// Territory alpha is (z + 780) x 0.0007 clamped to 0.01..1, giving 0.01 at the closest
			// zoom and about 0.55 at z 0.
			Shader.SetGlobalFloat("_StarmapZoomLevelAlpha_Area", Mathf.Clamp((StarmapCameraOffset.z + 780f) * 0.0007f, 0.01f, 1f));
			Dictionary<int, StarmapSectorDisplay>.ValueCollection.Enumerator enumerator2 = allSSDs.Values.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				StarmapSectorDisplay current2 = enumerator2.Current;
				Color labelColorForSector = GetLabelColorForSector(current2.Sector);
				if (current2.Icon != null)
				{
					// With Scale 0.25, the icon scale is 2 x ((z + 700) x 0.001 clamped to
					// 0.1..0.3), giving 0.2 to 0.6.
					current2.Icon.transform.localScale = Vector3.one * current2.Scale * 8f * Mathf.Clamp((StarmapCameraOffset.z + 700f) * 0.001f, 0.1f, 0.3f);
					Color val8 = labelColorForSector;
					// While labels show, icons darken to half the label colour at full alpha.
					if (StarmapCameraOffset.z < 280f && ShowSectorNumbers)
					{
						val8 = PLInGameUI.FromAlpha(labelColorForSector * 0.5f, 1f);
					}
					if (current2.Icon.color != val8)
					{
						current2.Icon.color = val8;
					}
				}
				if (current2.Label != null)
				{
					if (current2.Label.color != labelColorForSector)
					{
						current2.Label.color = labelColorForSector;
					}
					// The label of the sector under the info panel is hidden, so its name is not
					// shown twice.
					if (isDisplayingSectorInfo && pLSectorInfo3 == current2.Sector)
					{
						current2.Label.enabled = false;
					}
					else
					{
						current2.Label.enabled = true;
					}
				}
			}
			PLSectorInfo playerCurrentSector = null;
			if (PLGlobal.Instance.Galaxy != null && PLServer.Instance != null && PLServer.Instance.GetCurrentHubID() != -1 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLServer.Instance.GetCurrentHubID()))
			{
				playerCurrentSector = PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.GetCurrentHubID()];
			}
			// Falls back to the academy ship when there is no player ship.
			PLShipInfo pLShipInfoBase = PLEncounterManager.Instance.PlayerShip;
			if (pLShipInfoBase == null)
			{
				pLShipInfoBase = PLAcademyShipInfo.Instance;
			}
			if (PLEncounterManager.Instance != null && pLShipInfoBase != null && playerCurrentSector != null)
			{
				// The ship marker's z rotation is the negative of the exterior's world yaw.
				PlayerShipImage.transform.localRotation = Quaternion.Euler(0f, 0f, 0f - pLShipInfoBase.Exterior.transform.rotation.eulerAngles.y);
				if (pLShipInfoBase.InWarp)
				{
					if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(pLShipInfoBase.WarpTargetID) && pLShipInfoBase.WarpTargetID >= 0)
					{
						PLSectorInfo pLSectorInfo4 = PLGlobal.Instance.Galaxy.AllSectorInfos[pLShipInfoBase.WarpTargetID];
						if (pLSectorInfo4 != null)
						{
							// During a warp, the marker moves between the current and target
							// sectors by WarpTravelPercent, with z forced to 0.
							PlayerShipImage.transform.localPosition = Vector3.Lerp(playerCurrentSector.Position, pLSectorInfo4.Position, pLShipInfoBase.WarpTravelPercent) * 2000f;
							PlayerShipImage.transform.localPosition = new Vector3(PlayerShipImage.transform.localPosition.x, PlayerShipImage.transform.localPosition.y, 0f);
						}
					}
					if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(pLShipInfoBase.WarpTargetID) && pLShipInfoBase.WarpTargetID >= 0)
					{
						PLSectorInfo pLSectorInfo5 = PLGlobal.Instance.Galaxy.AllSectorInfos[pLShipInfoBase.WarpTargetID];
						if (pLSectorInfo5 != null)
						{
							if (!Starmap_WarpLine.gameObject.activeSelf)
							{
								Starmap_WarpLine.gameObject.SetActive(true);
							}
							Vector3 val9 = playerCurrentSector.Position * 2000f;
							Starmap_WarpLine.transform.localPosition = new Vector3(val9.x, val9.y, 0.2f);
							Starmap_WarpLine.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (new Vector2(playerCurrentSector.Position.x, playerCurrentSector.Position.y) - new Vector2(pLSectorInfo5.Position.x, pLSectorInfo5.Position.y)).magnitude * 2000f);
							// The warp line pulses between 0.4 and 1 brightness at 10 radians per
							// second.
							Starmap_WarpLine.color = Color.white * (0.7f + Mathf.Sin(Time.time * 10f) * 0.3f);
							float num12 = 57.29578f * Mathf.Atan2(pLSectorInfo5.Position.y - playerCurrentSector.Position.y, pLSectorInfo5.Position.x - playerCurrentSector.Position.x);
							Starmap_WarpLine.transform.localRotation = Quaternion.Euler(0f, 0f, num12);
						}
					}
				}
				else
				{
					if (Starmap_WarpLine.gameObject.activeSelf)
					{
						Starmap_WarpLine.gameObject.SetActive(false);
					}
					// Range circle scale is warp range times 20.15, and it is updated only while
					// not warping.
					float num13 = pLShipInfoBase.MyStats.WarpRange * WarpRangeToStarmapRangeScalar;
					Starmap_WarpRangeCircle.transform.localScale = new Vector3(num13, num13, 1f);
					if (playerCurrentSector != null)
					{
						PlayerShipImage.transform.localPosition = playerCurrentSector.Position * 2000f;
						PlayerShipImage.transform.localPosition = new Vector3(PlayerShipImage.transform.localPosition.x, PlayerShipImage.transform.localPosition.y, 0f);
					}
				}
			}
			else
			{
				// Without a ship, or without a current sector, the warp line image is disabled and
				// the range circle shrinks to zero.
				Starmap_WarpLine.enabled = false;
				Starmap_WarpRangeCircle.transform.localScale = Vector3.zero;
			}
			if (IsActive)
			{
				if (PLServer.Instance != null)
				{
					PLSectorInfo sectorWithID2 = PLServer.GetSectorWithID(PLServer.Instance.ActiveBountyHunter_SectorID);
					// The hunter marker shows only with an active hunter type and a known sector.
					// It sits 15 units below the sector, and its background alpha ramps from 0 to
					// 1 every second.
					PLGlobal.SafeGameObjectSetActive(HunterLocImage.gameObject, PLServer.Instance.ActiveBountyHunter_TypeID != -1 && sectorWithID2 != null);
					HunterWarpRange.enabled = HunterLocImage.gameObject.activeSelf;
					if (HunterLocImage.gameObject.activeSelf)
					{
						HunterLocImage.transform.localPosition = sectorWithID2.Position * 2000f + new Vector3(0f, -15f, 0f);
						HunterLocImage.transform.localPosition = new Vector3(HunterLocImage.transform.localPosition.x, HunterLocImage.transform.localPosition.y, 0f);
						HunterLocBG.color = PLInGameUI.FromAlpha(HunterLocBG.color, Time.time % 1f);
						HunterWarpRange.transform.localPosition = sectorWithID2.Position * 2000f;
						HunterWarpRange.transform.localPosition = new Vector3(HunterWarpRange.transform.localPosition.x, HunterWarpRange.transform.localPosition.y, 0f);
						// The hunter's range circle uses the same warp range to scale conversion
						// as the player's.
						float num14 = PLServer.Instance.GetCurrentHunterWarpRange() * WarpRangeToStarmapRangeScalar;
						HunterWarpRange.transform.localScale = new Vector3(num14, num14, 1f);
					}
				}
				else
				{
					PLGlobal.SafeGameObjectSetActive(HunterLocImage.gameObject, false);
					HunterWarpRange.enabled = false;
				}
			}
			// The warp icon is 16 by 16 during a warp; the regular icon is 50 by 100 otherwise, or
			// when there is no player ship.
			if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
			{
				if (PLEncounterManager.Instance.PlayerShip.InWarp)
				{
					PlayerShipImage.sprite = PlayerShipIcon_InWarp;
					PlayerShipImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 16f);
					PlayerShipImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 16f);
				}
				else
				{
					PlayerShipImage.sprite = PlayerShipIcon_Regular;
					PlayerShipImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 50f);
					PlayerShipImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100f);
				}
			}
			else
			{
				PlayerShipImage.sprite = PlayerShipIcon_Regular;
				PlayerShipImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 50f);
				PlayerShipImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100f);
			}
			if (PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0)
			{
				// Input action 20 recentres the map on the ship marker at the default zoom, z
				// -700.
				if (PLInput.Instance.GetButtonDown((PLInputBase.EInputActionName)20) && playerCurrentSector != null)
				{
					Vector3 localPosition = PlayerShipImage.transform.localPosition;
					StarmapCameraOffset = new Vector3(0f - localPosition.x, 0f - localPosition.y, -700f);
				}
				// Three axes adjust zoom; a positive z change zooms out.
				StarmapCameraOffset += new Vector3(0f, 0f, PLInput.Instance.GetAxis((PLInputBase.EInputActionName)44, false) * -10f);
				StarmapCameraOffset += new Vector3(0f, 0f, PLInput.Instance.GetAxis((PLInputBase.EInputActionName)78, false) * 20f);
				StarmapCameraOffset -= new Vector3(0f, 0f, PLInput.Instance.GetAxis((PLInputBase.EInputActionName)79, false) * 20f);
				float num15 = 1f;
				if (PLSteamVR_AllPlatforms.enabled && PLSteamVR_AllPlatforms.active)
				{
					num15 = 0.1f;
				}
				// Each pan axis sums the primary input with two joystick axes scaled by
				// sensitivity x 5. The sum is then scaled by pan speed and by 0.1 in active VR,
				// and the x axis alone also by the reflection sign.
				StarmapCameraOffset -= new Vector3(PLInput.Instance.GetAxis((PLInputBase.EInputActionName)42, false) + (PLInput.Instance.GetAxis((PLInputBase.EInputActionName)80, false) + PLInput.Instance.GetAxis((PLInputBase.EInputActionName)66, false)) * PLInput.Instance.JoystickSensitivity(true) * 5f, 0f, 0f) * num10 * num15 * num;
				StarmapCameraOffset -= new Vector3(0f, PLInput.Instance.GetAxis((PLInputBase.EInputActionName)43, false) + (PLInput.Instance.GetAxis((PLInputBase.EInputActionName)81, false) + PLInput.Instance.GetAxis((PLInputBase.EInputActionName)67, false)) * PLInput.Instance.JoystickSensitivity(true) * 5f, 0f) * num10 * num15;
			}
			// Pan bounds grow with galaxy size: at GenGalaxyScale 1 the limit is 1.15 x 2000 =
			// 2300 on x and y, and z may reach 2530.
			float num16 = 1f;
			if (PLGlobal.Instance.Galaxy != null)
			{
				num16 = Mathf.Max(1f, PLGlobal.Instance.Galaxy.GenGalaxyScale);
			}
			num16 *= 1.15f;
			StarmapCameraOffset = new Vector3(Mathf.Clamp(StarmapCameraOffset.x, (0f - 2000f) * num16, 2000f * num16), Mathf.Clamp(StarmapCameraOffset.y, (0f - 2000f) * num16, 2000f * num16), Mathf.Clamp(StarmapCameraOffset.z, -780f, 2200f * num16));
			StarmapCursor.transform.localPosition = new Vector3(0f - StarmapCameraOffset.x, 0f - StarmapCameraOffset.y);
			float num17 = 0.25f;
			if (PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				num17 *= 2.5f;
			}
			// The cursor is brightest when zoomed in and the cross lines when zoomed out. Both use
			// (z + 700) x 0.0005 clamped to 0..1, so at z -700 the cursor is at 0.25 and the lines
			// at 0, and at z 1300 the reverse. VR multiplies both by 2.5.
			StarmapCursor.color = Color.white * num17 * (1f - Mathf.Clamp01((StarmapCameraOffset.z + 700f) * 0.0005f));
			StarmapCursorLineVertical.color = Color.white * num17 * Mathf.Clamp01((StarmapCameraOffset.z + 700f) * 0.0005f);
			StarmapCursorLineHorizontal.color = StarmapCursorLineVertical.color;
		}
	}
}
