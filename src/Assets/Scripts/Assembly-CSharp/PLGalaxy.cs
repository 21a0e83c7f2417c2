/*
 * Builds and maintains a procedurally generated starmap of sectors keyed by integer ID, and
 * answers spatial and route queries over it. Setup seeds a shared PLRand and starts the
 * CreateSectors coroutine; it is gated to the master client unless told otherwise. That coroutine
 * places star positions along spiral arms and indexes each sector in a 0.2-unit spatial grid, then
 * chains the warp network, faction spreading and a long series of tagging passes, advancing
 * PercentSetupCompleted and finally setting IsFullySetup. Every tagging pass draws from the same
 * random sequence and claims only sectors still tagged NONE, so for a given seed the order of
 * passes and the exact number of draws decide which sector gets which tag. Grid searches back the
 * spacing rules, and two A* searches find warp routes over each sector's Neighbors. Once setup is
 * done, Update on the master client occasionally adds or retags sectors and sends each change to
 * the other clients by RPC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PLGalaxy : PLMonoBehaviour
{
	/// <summary>
	/// Master table of sectors keyed by ID. Generation fills IDs 0 to NumberOfSectors-1, leaving
	/// gaps where no position was accepted, and later additions take the lowest free ID. Replacing
	/// the dictionary through this setter leaves GalaxyGridCells untouched, so grid queries keep
	/// answering for the sectors that were registered before.
	/// </summary>
	public Dictionary<int, PLSectorInfo> AllSectorInfos
	{
		get
		{
			return this.m_AllSectorInfos;
		}
		set
		{
			this.m_AllSectorInfos = value;
		}
	}

	/// <summary>
	/// Seed the galaxy was generated from. Name lookups use seed plus sector ID as their key, so
	/// the same seed and ID always ask the name generator for the same name.
	/// </summary>
	public int Seed
	{
		get
		{
			return (int)this.m_Seed;
		}
		set
		{
			this.m_Seed = value;
		}
	}

	/// <summary>
	/// Ratio of the requested sector count to 2000. It is set at the start of CreateSectors and
	/// refreshed every Update while a server and settings exist. Most distances, spacings and
	/// counts in the placement passes are multiplied by it.
	/// </summary>
	public float GenGalaxyScale
	{
		get
		{
			return this.m_GenGalaxyScale;
		}
		set
		{
			this.m_GenGalaxyScale = value;
		}
	}

	/// <summary>
	/// Clamps the circle centre onto the rectangle on each axis, then compares the squared gap with
	/// radiusSq. A centre inside the rectangle clamps to itself and gives a gap of zero. Example:
	/// centre (0.5, 0.1) against a rect spanning x 0.2 to 0.4 and y 0 to 0.2 clamps to (0.4, 0.1),
	/// a squared gap of 0.01, so it intersects only when radiusSq exceeds 0.01. z is ignored and
	/// the comparison is strict.
	/// </summary>
	private bool CircleRectIntersect(Vector3 circlePos, float radiusSq, Rect rect)
	{
		float num = circlePos.x;
		float num2 = circlePos.y;
		if (circlePos.x < rect.x)
		{
			num = rect.x;
		}
		else if (circlePos.x > rect.x + rect.width)
		{
			num = rect.x + rect.width;
		}
		if (circlePos.y < rect.y)
		{
			num2 = rect.y;
		}
		else if (circlePos.y > rect.y + rect.height)
		{
			num2 = rect.y + rect.height;
		}
		float num3 = circlePos.x - num;
		float num4 = circlePos.y - num2;
		return num3 * num3 + num4 * num4 < radiusSq;
	}

	/// <summary>
	/// Returns the sector's cached cell when it has one, so a sector that moves after registration
	/// still reports its old cell. Without allowSetup the method only looks up and returns null for
	/// a position with no cell yet. With allowSetup it creates the cell on demand, lists the sector
	/// in it once, and stores the cell on the sector.
	/// </summary>
	public PLGalaxy.GalaxyGridCell GetGridCellForSector(PLSectorInfo sector, bool allowSetup)
	{
		if (sector.GridCell != null)
		{
			return sector.GridCell;
		}
		// Only reached for sectors with no cached cell, which are located by their current
		// position.
		uint cellIDForPos = this.GetCellIDForPos(sector.Position);
		if (!this.GalaxyGridCells.ContainsKey(cellIDForPos))
		{
			if (allowSetup)
			{
				PLGalaxy.GalaxyGridCell galaxyGridCell = new PLGalaxy.GalaxyGridCell();
				galaxyGridCell.SectorsInGridCell.Add(sector);
				this.GalaxyGridCells.Add(cellIDForPos, galaxyGridCell);
				// The rect is the 0.2 by 0.2 square that GetCellIDForPos keys by, found with the
				// same floor of position times 5. Example: position (0.33, -0.07) gives floors 1
				// and -1, so the rect starts at (0.2, -0.2).
				galaxyGridCell.Rect = new Rect(Mathf.Floor(sector.Position.x * 5f) * 0.2f, Mathf.Floor(sector.Position.y * 5f) * 0.2f, 0.2f, 0.2f);
				sector.GridCell = galaxyGridCell;
			}
			else
			{
				return null;
			}
		}
		// This also runs right after a fresh cell is created. There the Contains check finds the
		// sector already listed and does not add it a second time.
		if (allowSetup)
		{
			if (!this.GalaxyGridCells[cellIDForPos].SectorsInGridCell.Contains(sector))
			{
				this.GalaxyGridCells[cellIDForPos].SectorsInGridCell.Add(sector);
			}
			sector.GridCell = this.GalaxyGridCells[cellIDForPos];
		}
		return this.GalaxyGridCells[cellIDForPos];
	}

	/// <summary>
	/// Walks every grid cell in the index and skips cells the query circle cannot reach. In the
	/// remaining cells it tests each sector of the wanted tag by exact planar squared distance and
	/// returns on the first hit. Only sectors registered through GetGridCellForSector are seen.
	/// Every call visits every cell, so the cost grows with the number of occupied cells.
	/// </summary>
	public bool GridSearch_Is_SectorType_SectorWithinRange2D(Vector3 pos, float rangeSq, ESectorVisualIndication sectorType)
	{
		foreach (PLGalaxy.GalaxyGridCell galaxyGridCell in this.GalaxyGridCells.Values)
		{
			if (this.CircleRectIntersect(pos, rangeSq, galaxyGridCell.Rect))
			{
				using (List<PLSectorInfo>.Enumerator enumerator2 = galaxyGridCell.SectorsInGridCell.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						PLSectorInfo plsectorInfo = enumerator2.Current;
						if (plsectorInfo != null && plsectorInfo.VisualIndication == sectorType)
						{
							// Zeroing z makes the distance planar, matching the circle-rect
							// pre-test, which also ignores depth.
							Vector3 vector = plsectorInfo.Position - pos;
							vector.z = 0f;
							if (Vector3.SqrMagnitude(vector) < rangeSq)
							{
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Same scan as the typed search, but it matches any sector whose tag is not NONE, NEBULA or
	/// WARP_NETWORK_STATION. Planet placement uses it to keep landmarks apart while still allowing
	/// them beside nebulae and warp stations.
	/// </summary>
	public bool GridSearch_Is_NonDefault_SectorWithinRange2D(Vector3 pos, float rangeSq)
	{
		foreach (PLGalaxy.GalaxyGridCell galaxyGridCell in this.GalaxyGridCells.Values)
		{
			if (this.CircleRectIntersect(pos, rangeSq, galaxyGridCell.Rect))
			{
				using (List<PLSectorInfo>.Enumerator enumerator2 = galaxyGridCell.SectorsInGridCell.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						PLSectorInfo plsectorInfo = enumerator2.Current;
						if (plsectorInfo != null && plsectorInfo.VisualIndication != ESectorVisualIndication.NONE && plsectorInfo.VisualIndication != ESectorVisualIndication.NEBULA && plsectorInfo.VisualIndication != ESectorVisualIndication.WARP_NETWORK_STATION)
						{
							Vector3 vector = plsectorInfo.Position - pos;
							vector.z = 0f;
							if (Vector3.SqrMagnitude(vector) < rangeSq)
							{
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Untyped variant that is true when any registered sector of any tag lies strictly inside the
	/// planar range. Sector generation and late placements use it to enforce minimum spacing.
	/// </summary>
	public bool GridSearch_IsSectorWithinRange2D(Vector3 pos, float rangeSq)
	{
		foreach (PLGalaxy.GalaxyGridCell galaxyGridCell in this.GalaxyGridCells.Values)
		{
			if (this.CircleRectIntersect(pos, rangeSq, galaxyGridCell.Rect))
			{
				using (List<PLSectorInfo>.Enumerator enumerator2 = galaxyGridCell.SectorsInGridCell.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						PLSectorInfo plsectorInfo = enumerator2.Current;
						if (plsectorInfo != null)
						{
							Vector3 vector = plsectorInfo.Position - pos;
							vector.z = 0f;
							if (Vector3.SqrMagnitude(vector) < rangeSq)
							{
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Collects every registered sector strictly inside the planar range, leaving out
	/// sector_DontInclude. With the default null nothing is left out, so a query centred on a
	/// sector returns that sector too. The list is new on every call, and its order follows cell
	/// and list enumeration order.
	/// </summary>
	public List<PLSectorInfo> GridSearch_FindSectorsWithinRange(Vector3 pos, float rangeSq, PLSectorInfo sector_DontInclude = null)
	{
		List<PLSectorInfo> result = new List<PLSectorInfo>();
		foreach (PLGalaxy.GalaxyGridCell galaxyGridCell in this.GalaxyGridCells.Values)
		{
			if (this.CircleRectIntersect(pos, rangeSq, galaxyGridCell.Rect))
			{
				using (List<PLSectorInfo>.Enumerator enumerator2 = galaxyGridCell.SectorsInGridCell.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						PLSectorInfo plsectorInfo = enumerator2.Current;
						if (plsectorInfo != null && plsectorInfo != sector_DontInclude)
						{
							Vector3 vector = plsectorInfo.Position - pos;
							vector.z = 0f;
							if (Vector3.SqrMagnitude(vector) < rangeSq)
							{
								result.Add(plsectorInfo);
							}
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Packs the floors of x*5 and y*5 into one key: x in the high 16 bits and y in the low 16,
	/// each as a 16-bit two's-complement value. Example: (0.33, -0.07) gives 1 and -1, so the key
	/// is 0x0001FFFF. Floors outside the short range wrap, so positions beyond about 6553 units on
	/// an axis share keys with other positions.
	/// </summary>
	private uint GetCellIDForPos(Vector3 pos)
	{
		short num = (short)Mathf.FloorToInt(pos.x * 5f);
		short num2 = (short)Mathf.FloorToInt(pos.y * 5f);
		return (uint)(ushort)num << 16 | (uint)(ushort)num2;
	}

	/// <summary>
	/// Linear scan for the lowest unused ID from 0 up to 19999; it returns -1 when all 20000 are
	/// taken. The late sector creation in Update and in the scrapyard coroutine checks for -1
	/// before adding.
	/// </summary>
	public int GetMinimumFreeSectorNumber()
	{
		for (int i = 0; i < 20000; i++)
		{
			if (!this.m_AllSectorInfos.ContainsKey(i))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Name generator rebuilt by every Setup from the "exo_names" resource. The placement passes
	/// ask it for names keyed by seed plus sector ID.
	/// </summary>
	public PLMarkovStringGenerator StarNameGenerator
	{
		get
		{
			return this.m_StarNameGenerator;
		}
		set
		{
			this.m_StarNameGenerator = value;
		}
	}

	/// <summary>
	/// Faction list in the fixed order Reset adds the factions. SetupFactionsAndContinueSetup walks
	/// it for starting points, spreading and late setup, so this order decides both who spreads
	/// first and which random draws each faction consumes.
	/// </summary>
	public List<PLFactionInfo> AllFactions
	{
		get
		{
			return this.m_AllFactions;
		}
		set
		{
			this.m_AllFactions = value;
		}
	}

	/// <summary>
	/// Clears sectors and grid together and then stores the seed. Clearing the distress flag makes
	/// Update redo its encounter scan. The five factions are rebuilt, each passing through
	/// AddFaction, which calls Setup(this) before listing it.
	/// </summary>
	public void Reset(int inSeed)
	{
		this.ClearSectors();
		this.Seed = inSeed;
		this.completedDistressSignalSetup = false;
		this.m_AllFactions.Clear();
		this.AddFaction(new PLFactionInfo_ColonialUnion());
		this.AddFaction(new PLFactionInfo_Gentlemen());
		this.AddFaction(new PLFactionInfo_WD());
		this.AddFaction(new PLFactionInfo_FluffyBiscuit());
		this.AddFaction(new PLFactionInfo_Infected());
	}

	/// <summary>
	/// Linear search that returns the first sector with the tag in dictionary enumeration order, or
	/// null. Update treats null as "not yet created" for its one-of-a-kind late sectors.
	/// </summary>
	public PLSectorInfo GetSectorOfVisualIndication(ESectorVisualIndication type)
	{
		foreach (PLSectorInfo plsectorInfo in this.AllSectorInfos.Values)
		{
			if (plsectorInfo.VisualIndication == type)
			{
				return plsectorInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Every instance generates a galaxy straight away with a seed from Unity's global random in 0
	/// to 9999, bypassing the master-client gate. It then switches the veteran settings to hard
	/// mode.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		this.Setup(UnityEngine.Random.Range(0, 10000), false, null);
		this.VeteranGenSettings.SetToHardModeSettings();
	}

	/// <summary>
	/// Entry point for generation. When requireMasterClient is true, only the master client
	/// proceeds. The order is: mark not set up, rebuild the name generator, adopt the given
	/// settings or fresh defaults, let a CustomSeed other than -1 replace inSeed, seed
	/// m_RandomGenerator, Reset, then start CreateSectors. Ship type 15 skips generation and
	/// reports completion with an empty sector table.
	/// </summary>
	public void Setup(int inSeed, bool requireMasterClient = true, PLGalaxy_GenerationSettings settings = null)
	{
		if (!PhotonNetwork.isMasterClient && requireMasterClient)
		{
			return;
		}
		this.IsFullySetup = false;

		this.m_StarNameGenerator = new PLMarkovStringGenerator(PLMarkovStringGenerator.LoadFromResource("exo_names"), 3, 4);
		this.GenerationSettings = settings;
		if (this.GenerationSettings == null)
		{
			this.GenerationSettings = new PLGalaxy_GenerationSettings();
		}
		if (this.GenerationSettings.CustomSeed != -1)
		{
			// Writes the override back to the server, so the seed the server reports matches the
			// galaxy actually generated.
			inSeed = this.GenerationSettings.CustomSeed;
			if (PLServer.Instance != null)
			{
				PLServer.Instance.GalaxySeed = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)inSeed;
			}
		}
		this.Seed = inSeed;
		// Every later draw from m_RandomGenerator derives from this seed. The sector layout
		// therefore repeats for the same seed only while the sequence and number of draws stay
		// unchanged.
		this.m_RandomGenerator = new PLRand((int)this.m_Seed);
		this.Reset((int)this.m_Seed);
		// Any other ship type runs the coroutine, which sets IsFullySetup itself at its very end.
		if (PLNetworkManager.Instance.SelectedShipTypeID != 15)
		{
			base.StartCoroutine(this.CreateSectors());
		}
		else
		{
			this.PercentSetupCompleted = 1f;
			this.IsFullySetup = true;
		}
	}

	/// <summary>
	/// Empties the sector table and the spatial index together, so the grid never keeps sectors the
	/// table no longer holds.
	/// </summary>
	public void ClearSectors()
	{
		this.m_AllSectorInfos.Clear();
		this.GalaxyGridCells.Clear();
	}

	/// <summary>
	/// Draws a number bounded by the current sector count from a fresh PLRand seeded with inSeed,
	/// and uses it directly as a dictionary key. It retries up to 100 times when the key is
	/// missing. The same inSeed against an unchanged table always gives the same sector. Only
	/// sectors whose IDs fall within what the draw can produce are reachable, and the method
	/// returns null on an empty table or when every try hits a gap.
	/// </summary>
	public PLSectorInfo GetRandomSectorInfo(int inSeed)
	{
		if (this.m_AllSectorInfos.Values.Count == 0)
		{
			return null;
		}
		// The local PLRand keeps this call from drawing from m_RandomGenerator. Callers pass
		// m_RandomGenerator.Next() as the seed, which advances the shared sequence by exactly one
		// per pick.
		PLRand plrand = new PLRand(inSeed);
		for (int i = 0; i < 100; i++)
		{
			int index = plrand.Next(this.m_AllSectorInfos.Values.Count);
			if (this.m_AllSectorInfos.ContainsKey(index))
			{
				return this.m_AllSectorInfos[index];
			}
		}
		return null;
	}

	/// <summary>
	/// Same key-drawing approach as GetRandomSectorInfo, but it keeps trying, up to 2000 times,
	/// until the sector's faction matches. It returns null when no try hits, and it has no early
	/// exit for an empty table.
	/// </summary>
	public PLSectorInfo GetRandomSectorInfoOfFaction(int inSeed, int inFaction)
	{
		PLRand plrand = new PLRand(inSeed);
		for (int i = 0; i < 2000; i++)
		{
			int index = plrand.Next(this.m_AllSectorInfos.Values.Count);
			if (this.m_AllSectorInfos.ContainsKey(index) && this.m_AllSectorInfos[index].MySPI.Faction == inFaction)
			{
				return this.m_AllSectorInfos[index];
			}
		}
		return null;
	}

	/// <summary>
	/// Straight-line distance between two sectors in the xy plane. The path searches use it both as
	/// edge cost and as the estimate of the remaining distance.
	/// </summary>
	private float Heuristic(PLSectorInfo a, PLSectorInfo b)
	{
		Vector3 vector = a.Position - b.Position;
		vector.z = 0f;
		return vector.magnitude;
	}

	/// <summary>
	/// A* search over each sector's Neighbors with a caller-supplied warp range. With
	/// onlyUseEmptySectors, the target is swapped for the NONE-tagged sector nearest the requested
	/// end, and only NONE sectors may be stepped through. It returns the route from start to end
	/// with both ends included, or an empty list when the open list runs dry. Search state lives on
	/// the sector objects themselves (Category, costs and parent), so two searches must not run
	/// interleaved.
	/// </summary>
	public List<PLSectorInfo> GetPathToSector_CustomRangeAndLimits(PLSectorInfo inStartSector, PLSectorInfo inEndSector, float customWarpRange, bool onlyUseEmptySectors)
	{
		bool flag = false;
		List<PLSectorInfo> list = new List<PLSectorInfo>();
		List<PLSectorInfo> result = new List<PLSectorInfo>();
		PLSectorInfo plsectorInfo = null;
		float num = float.MaxValue;
		// Resetting every sector to NODE_DEF first is what lets this run reuse the fields left
		// over from the previous search.
		foreach (PLSectorInfo plsectorInfo2 in this.AllSectorInfos.Values)
		{
			plsectorInfo2.Category = NodeCategory.NODE_DEF;
			if (onlyUseEmptySectors && plsectorInfo2.VisualIndication == ESectorVisualIndication.NONE)
			{
				// The nearest-empty pick uses full 3D squared distance, unlike the planar costs
				// used during the search itself.
				float num2 = Vector3.SqrMagnitude(inEndSector.Position - plsectorInfo2.Position);
				if (num2 < num)
				{
					num = num2;
					plsectorInfo = plsectorInfo2;
				}
			}
		}
		if (onlyUseEmptySectors)
		{
			inEndSector = plsectorInfo;
		}
		// The open list is a 1-based binary min-heap on FCost. Slot 0 holds null, so a node at i
		// has its children at 2i and 2i+1 and its parent at i/2.
		list.Clear();
		list.Add(null);
		list.Add(inStartSector);
		// A zero FCost makes the start the first node popped. A null parent is what ends the
		// PrepareSolution walk.
		inStartSector.FCost = 0f;
		inStartSector.SearchParentNode = null;
		PLSectorInfo plsectorInfo3 = null;
		// The loop stops when only the null placeholder remains, meaning every reachable node has
		// been closed.
		while (list.Count > 1 && !flag)
		{
			// Pop: take the root, close it, move the last entry into the root slot and drop the
			// tail.
			plsectorInfo3 = list[1];
			plsectorInfo3.Category = NodeCategory.NODE_CLOSED;
			list[1] = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			// Sift-down: at each level it picks whichever of the node and its children has the
			// lowest FCost, with ties going to the child, and swaps. It stops when the node itself
			// is lowest or has no children.
			int num3 = 1;
			for (;;)
			{
				int num4 = num3;
				// Both children exist; the second comparison runs against whichever of node and
				// left child won the first.
				if (2 * num4 + 1 <= list.Count - 1)
				{
					if (list[num4].FCost >= list[2 * num4].FCost)
					{
						num3 = 2 * num4;
					}
					if (list[num3].FCost >= list[2 * num4 + 1].FCost)
					{
						num3 = 2 * num4 + 1;
					}
				}
				else if (2 * num4 <= list.Count - 1 && list[num4].FCost >= list[2 * num4].FCost)
				{
					num3 = 2 * num4;
				}
				if (num4 == num3)
				{
					break;
				}
				PLSectorInfo value = list[num4];
				list[num4] = list[num3];
				list[num3] = value;
			}
			// The target is tested when popped, not when pushed, so the route is read only once
			// the target has the lowest FCost in the heap.
			if (plsectorInfo3 == inEndSector)
			{
				flag = true;
				break;
			}
			foreach (PLSectorInfo plsectorInfo4 in plsectorInfo3.Neighbors)
			{
				// A neighbour is usable when it is not closed, passes PLStarmap.ShouldShowSectorBG
				// and, in empty-only mode, is tagged NONE. A closed node is never reopened.
				if ((!onlyUseEmptySectors || plsectorInfo4.VisualIndication == ESectorVisualIndication.NONE) && plsectorInfo4.Category != NodeCategory.NODE_CLOSED && PLStarmap.ShouldShowSectorBG(plsectorInfo4))
				{
					Vector2 a = new Vector2(plsectorInfo3.Position.x, plsectorInfo3.Position.y);
					Vector2 b = new Vector2(plsectorInfo4.Position.x, plsectorInfo4.Position.y);
					// Comparing squares avoids a square root. A neighbour exactly at the range
					// limit still counts as reachable.
					if ((a - b).sqrMagnitude <= customWarpRange * customWarpRange)
					{
						float num5 = this.Heuristic(plsectorInfo4, plsectorInfo3);
						// First visit: push the neighbour, link its parent, compute costs, then
						// sift the new tail up. G adds each edge times HWeight, H is the remaining
						// distance times HWeight, and F adds H times HWeight again. Example with
						// HWeight 0.01: an edge of 0.1 adds 0.001 to G, and a remaining 0.5 gives
						// H 0.005, which adds 0.00005 to F.
						if (plsectorInfo4.Category == NodeCategory.NODE_DEF)
						{
							// Guards against a second heap entry for the same sector.
							if (!list.Contains(plsectorInfo4))
							{
								list.Add(plsectorInfo4);
							}
							plsectorInfo4.Category = NodeCategory.NODE_OPEN;
							plsectorInfo4.SearchParentNode = plsectorInfo3;
							float num6 = this.Heuristic(plsectorInfo4, inEndSector);
							plsectorInfo4.GCost = plsectorInfo3.GCost + num5 * this.HWeight;
							plsectorInfo4.HCost = num6 * this.HWeight;
							plsectorInfo4.FCost = plsectorInfo4.GCost + plsectorInfo4.HCost * this.HWeight;
							this.SortOpenList(ref list);
						}
						else if (plsectorInfo4.GCost > plsectorInfo3.GCost + num5)
						{
							plsectorInfo4.GCost = plsectorInfo3.GCost + num5 * this.HWeight;
							plsectorInfo4.FCost = plsectorInfo4.GCost + plsectorInfo4.HCost * this.HWeight;
							plsectorInfo4.SearchParentNode = plsectorInfo3;
							this.SortOpenList(ref list);
						}
					}
				}
			}
		}
		// PrepareSolution produces the route end-first, so it is reversed to run start-first.
		if (flag)
		{
			this.PrepareSolution(ref result, plsectorInfo3);
			result.Reverse();
		}
		return result;
	}

	/// <summary>
	/// Same A* as the custom-range variant, without the empty-sector rule and without retargeting
	/// the end. The warp range comes from the live ships.
	/// </summary>
	public List<PLSectorInfo> GetPathToSector(PLSectorInfo inStartSector, PLSectorInfo inEndSector)
	{
		bool flag = false;
		List<PLSectorInfo> list = new List<PLSectorInfo>();
		List<PLSectorInfo> result = new List<PLSectorInfo>();
		foreach (PLSectorInfo plsectorInfo in this.AllSectorInfos.Values)
		{
			plsectorInfo.Category = NodeCategory.NODE_DEF;
		}
		list.Clear();
		list.Add(null);
		list.Add(inStartSector);
		inStartSector.FCost = 0f;
		inStartSector.SearchParentNode = null;
		PLSectorInfo plsectorInfo2 = null;
		while (list.Count > 1 && !flag)
		{
			plsectorInfo2 = list[1];
			plsectorInfo2.Category = NodeCategory.NODE_CLOSED;
			list[1] = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			int num = 1;
			for (;;)
			{
				int num2 = num;
				if (2 * num2 + 1 <= list.Count - 1)
				{
					if (list[num2].FCost >= list[2 * num2].FCost)
					{
						num = 2 * num2;
					}
					if (list[num].FCost >= list[2 * num2 + 1].FCost)
					{
						num = 2 * num2 + 1;
					}
				}
				else if (2 * num2 <= list.Count - 1 && list[num2].FCost >= list[2 * num2].FCost)
				{
					num = 2 * num2;
				}
				if (num2 == num)
				{
					break;
				}
				PLSectorInfo value = list[num2];
				list[num2] = list[num];
				list[num] = value;
			}
			if (plsectorInfo2 == inEndSector)
			{
				flag = true;
				break;
			}
			// The fallback range of 0.05 applies when neither a player ship nor an academy ship
			// instance exists. The player ship takes precedence when both do.
			float num3 = 0.05f;
			if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
			{
				num3 = PLEncounterManager.Instance.PlayerShip.MyStats.WarpRange;
			}
			else if (PLAcademyShipInfo.Instance != null)
			{
				num3 = PLAcademyShipInfo.Instance.MyStats.WarpRange;
			}
			foreach (PLSectorInfo plsectorInfo3 in plsectorInfo2.Neighbors)
			{
				if (plsectorInfo3.Category != NodeCategory.NODE_CLOSED && PLStarmap.ShouldShowSectorBG(plsectorInfo3))
				{
					Vector2 a = new Vector2(plsectorInfo2.Position.x, plsectorInfo2.Position.y);
					Vector2 b = new Vector2(plsectorInfo3.Position.x, plsectorInfo3.Position.y);
					if ((a - b).sqrMagnitude <= num3 * num3)
					{
						float num4 = this.Heuristic(plsectorInfo3, plsectorInfo2);
						if (plsectorInfo3.Category == NodeCategory.NODE_DEF)
						{
							if (!list.Contains(plsectorInfo3))
							{
								list.Add(plsectorInfo3);
							}
							plsectorInfo3.Category = NodeCategory.NODE_OPEN;
							plsectorInfo3.SearchParentNode = plsectorInfo2;
							float num5 = this.Heuristic(plsectorInfo3, inEndSector);
							plsectorInfo3.GCost = plsectorInfo2.GCost + num4 * this.HWeight;
							plsectorInfo3.HCost = num5 * this.HWeight;
							plsectorInfo3.FCost = plsectorInfo3.GCost + plsectorInfo3.HCost * this.HWeight;
							this.SortOpenList(ref list);
						}
						else if (plsectorInfo3.GCost > plsectorInfo2.GCost + num4)
						{
							plsectorInfo3.GCost = plsectorInfo2.GCost + num4 * this.HWeight;
							plsectorInfo3.FCost = plsectorInfo3.GCost + plsectorInfo3.HCost * this.HWeight;
							plsectorInfo3.SearchParentNode = plsectorInfo2;
							this.SortOpenList(ref list);
						}
					}
				}
			}
		}
		if (flag)
		{
			this.PrepareSolution(ref result, plsectorInfo2);
			result.Reverse();
		}
		return result;
	}

	/// <summary>
	/// Follows SearchParentNode links from FromNode until it reaches a sector with no parent,
	/// adding each sector on the way. The result runs from the end back to the start with both
	/// included, and a null FromNode leaves it empty. The start's parent is cleared before each
	/// search, which is what stops the walk.
	/// </summary>
	private void PrepareSolution(ref List<PLSectorInfo> ReturnSolution, PLSectorInfo FromNode)
	{
		PLSectorInfo plsectorInfo = FromNode;
		ReturnSolution.Clear();
		if (plsectorInfo == null)
		{
			return;
		}
		while (plsectorInfo.SearchParentNode != null)
		{
			ReturnSolution.Add(plsectorInfo);
			plsectorInfo = plsectorInfo.SearchParentNode;
		}
		// The loop stops before adding the parentless start, so it is appended here.
		ReturnSolution.Add(plsectorInfo);
	}

	/// <summary>
	/// Sift-up for the entry just added at the tail. The entry swaps with its parent while its
	/// FCost is not greater and stops at the root slot 1. With a single real entry the loop body
	/// never runs.
	/// </summary>
	private void SortOpenList(ref List<PLSectorInfo> OpenList)
	{
		for (int i = OpenList.Count - 1; i != 1; i /= 2)
		{
			if (OpenList[i].FCost > OpenList[i / 2].FCost)
			{
				return;
			}
			PLSectorInfo value = OpenList[i];
			OpenList[i] = OpenList[i / 2];
			OpenList[i / 2] = value;
		}
	}

	/// <summary>
	/// Returns a candidate star position in unscaled galaxy space. The clustered route keeps a
	/// point 0.05 to 0.1 from a random existing sector on each axis. It is used only when that
	/// point lies inside the ±0.9 box and Next() is a multiple of 8. Otherwise the method builds a
	/// spiral-arm point: a radius from a draw, an angle snapped to one of numArms arms, plus
	/// spread, plus a twist of radius times rotationFactor, plus positive jitter. The returned z is
	/// a small random depth scaled by 0.0225.
	/// </summary>
	private Vector3 GenerateStarPosition(int numArms, float rotationFactor)
	{
		// Needs at least one sector to exist, which is why CreateSectors creates sector 0 before
		// the first call.
		PLSectorInfo randomSectorInfo = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
		// With draws in [0, 1), each offset magnitude lies in [0.05, 0.1); a separate draw chooses
		// its sign on each axis.
		float num = 0.5f + this.m_RandomGenerator.NextFloat() * 0.5f;
		float num2 = 0.5f + this.m_RandomGenerator.NextFloat() * 0.5f;
		float num3 = randomSectorInfo.Position.x + num * 0.1f * Mathf.Sign(this.m_RandomGenerator.NextFloat() - 0.5f);
		float num4 = randomSectorInfo.Position.y + num2 * 0.1f * Mathf.Sign(this.m_RandomGenerator.NextFloat() - 0.5f);
		// Angular width of one arm: with 4 arms it is about 1.571 radians.
		float num5 = 6.2831855f / (float)numArms;
		float num6 = 0.7f;
		float num7 = 0.06f;
		bool flag = true;
		// A clustered point outside the ±0.9 box always falls through to the spiral route.
		if (num3 > 0.9f || num3 < -0.9f || num4 > 0.9f || num4 < -0.9f)
		{
			flag = false;
		}
		if (!flag || this.m_RandomGenerator.Next() % 8 != 0)
		{
			float num8 = (float)this.m_RandomGenerator.NextDouble();
			// With u in [0, 1), the radius (u + 0.01) * 0.9 lies between 0.009 and about 0.909.
			num8 = (num8 + 0.01f) * 0.9f;
			float num9 = (float)this.m_RandomGenerator.NextDouble() * 2f * 3.1415927f;
			// Spread starts in [-0.35, 0.35) and is divided by the radius, so arms fan out more
			// near the centre. Example: at radius 0.1 a spread of 0.2 becomes 2 radians.
			float num10 = (float)this.m_RandomGenerator.NextDouble() * num6;
			num10 -= num6 / 2f;
			num10 *= 1f / num8;
			float num11 = Mathf.Pow(num10, 1.2f);
			if (num10 < 0f)
			{
				num11 *= -1f;
			}
			num10 = num11;
			float num12 = num8 * rotationFactor;
			// Snaps the random angle down to the start of its arm, then adds spread and twist.
			// Example with 4 arms: an angle of 2.0 floors to the arm at 1.571, and radius 0.5 with
			// rotationFactor 4 adds a twist of 2.0 radians.
			float num13 = (float)((int)(num9 / num5)) * num5 + num10 + num12;
			num3 = Mathf.Cos(-num13) * num8;
			num4 = Mathf.Sin(num13) * num8;
			// Jitter draws are scaled by 0.06 and only ever added, so points shift toward positive
			// x and y.
			float num14 = (float)this.m_RandomGenerator.NextDouble() * num7;
			float num15 = (float)this.m_RandomGenerator.NextDouble() * num7;
			num3 += num14;
			num4 += num15;
		}
		// Every path ends with this extra draw. Any draw added or removed inside the method shifts
		// every later sector for the same seed.
		return new Vector3(num3, num4, (float)this.m_RandomGenerator.NextDouble() * 0.0225f);
	}

	/// <summary>
	/// Builds sector 0, the fixed starting hub: discovered, locked to faction 0, on the warp
	/// network, with strength 7800. Its offsets are 0.04 to 0.06 on x and y and up to 0.02 on z,
	/// all multiplied by the galaxy scale, z included. Mathf.Sign of a non-negative draw is 1, so
	/// all three offsets stay positive. The table entry and ID are set before MySPI is created.
	/// This sector is not registered in the spatial grid.
	/// </summary>
	private void CreateDefaultSector()
	{
		PLSectorInfo plsectorInfo = new PLSectorInfo();
		plsectorInfo.Discovered = true;
		plsectorInfo.Visited = false;
		float num = 0.04f + (float)this.m_RandomGenerator.NextDouble() * 0.02f;
		float num2 = 0.04f + (float)this.m_RandomGenerator.NextDouble() * 0.02f;
		float num3 = (float)this.m_RandomGenerator.NextDouble() * 0.02f;
		num *= Mathf.Sign((float)this.m_RandomGenerator.NextDouble());
		num2 *= Mathf.Sign((float)this.m_RandomGenerator.NextDouble());
		num3 *= Mathf.Sign((float)this.m_RandomGenerator.NextDouble());
		// Example at scale 1: offsets 0.05, 0.045 and 0.01 give position (0.05, 0.045, 0.01).
		plsectorInfo.Position = new Vector3(num, num2, num3) * this.m_GenGalaxyScale;
		this.m_AllSectorInfos.Add(0, plsectorInfo);
		plsectorInfo.ID = 0;
		plsectorInfo.MySPI = SectorProceduralInfo.Create(this, ref plsectorInfo, 0);
		plsectorInfo.MySPI.Faction = 0;
		plsectorInfo.FactionStrength = 7800f;
		plsectorInfo.LockedToFaction = true;
		plsectorInfo.IsPartOfLongRangeWarpNetwork = true;
		plsectorInfo.Name = "Outpost 448 (0)";
		plsectorInfo.VisualIndication = ESectorVisualIndication.COLONIAL_HUB;
	}

	/// <summary>
	/// Looks for three eligible sectors in a near-straight line to host the swarm. The line needs a
	/// start, a middle within 0.07 of it, and a third sector. The third's distance from the middle
	/// must match start-to-middle within 0.02, and its direction from the start must have a dot
	/// product above 0.98 (about 11.5 degrees) with the start-to-middle direction. Eligible means
	/// tag NONE, mission ID -1 and faction below 4. The two ends become SWARM_KEEPER and the middle
	/// SWARM_CMDR; at most one swarm is placed.
	/// </summary>
	private IEnumerator CreateSpecialSectors()
	{
		bool swarmSpawned = false;
		int swarmLineTries = 0;
		// Up to 1000 start picks, each with up to 250 middle picks, and every pick consumes a
		// shared draw. If nothing is found, no swarm exists.
		while (swarmLineTries < 1000 && !swarmSpawned)
		{
			PLSectorInfo startSector = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (startSector.VisualIndication == ESectorVisualIndication.NONE && startSector.MissionSpecificID == -1 && startSector.MySPI.Faction < 4)
			{
				for (int midSearchTries = 0; midSearchTries < 250 && !swarmSpawned; midSearchTries++)
				{
					PLSectorInfo midSector = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
					if (midSector.VisualIndication == ESectorVisualIndication.NONE && midSector.MissionSpecificID == -1 && midSector.MySPI.Faction < 4 && midSector != startSector)
					{
						float num = Vector3.Distance(startSector.Position, midSector.Position);
						if (num < 0.07f)
						{
							Vector3 normalized = (midSector.Position - startSector.Position).normalized;
							int counter = 0;
							using (Dictionary<int, PLSectorInfo>.ValueCollection.Enumerator enumerator = this.AllSectorInfos.Values.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									PLSectorInfo seclis = enumerator.Current;
									// Example: start (0, 0), middle (0.05, 0) and third (0.1,
									// 0.005). The third is about 0.0502 from the middle, within
									// 0.02 of 0.05, and its direction (0.9988, 0.0499) gives a dot
									// of 0.9988, so both tests pass.
									if (seclis.VisualIndication == ESectorVisualIndication.NONE && seclis.MissionSpecificID == -1 && seclis.MySPI.Faction < 4 && seclis != startSector && seclis != midSector && !swarmSpawned && Mathf.Abs(Vector3.Distance(midSector.Position, seclis.Position) - num) < 0.02f)
									{
										Vector3 inLhs = (seclis.Position - startSector.Position).normalized;
										if (Vector3.Dot(normalized, inLhs) > 0.98f)
										{
											swarmSpawned = true;
											startSector.VisualIndication = ESectorVisualIndication.SWARM_KEEPER;
											midSector.VisualIndication = ESectorVisualIndication.SWARM_CMDR;
											seclis.VisualIndication = ESectorVisualIndication.SWARM_KEEPER;
										}
									}
									counter++;
								}
							}
							// Yields one frame after each close pair is examined, whether or not a
							// line was found, because every examination scans the whole table.
							yield return 0;
						}
					}
				}
			}
			int num2 = swarmLineTries;
			swarmLineTries = num2 + 1;
		}
		yield break;
	}

	/// <summary>
	/// Example: 2000 sectors gives scale 1 and 3000 gives 1.5.
	/// </summary>
	public float CalculateGenGalaxyScaleFromGenSettings()
	{
		return (float)this.GenerationSettings.NumberOfSectors / 2000f;
	}

	/// <summary>
	/// Main generation coroutine. It creates sector 0, then tries IDs 1 to N-1, giving each up to
	/// 30 position attempts and skipping the ID when none is accepted, so IDs can have gaps.
	/// Accepted sectors get MySPI, strength 0.5 and a grid cell. CreateWarpNetwork and
	/// SetupFactionsAndContinueSetup then run in that order, because the store placement reached
	/// from the latter needs warp stations within range.
	/// </summary>
	private IEnumerator CreateSectors()
	{
		this.m_NumberOfSectors = (int)this.GenerationSettings.NumberOfSectors;
		this.m_GenGalaxyScale = this.CalculateGenGalaxyScaleFromGenSettings();
		this.CreateDefaultSector();
		// These two draws fix the arm count and the twist for the whole galaxy. They come right
		// after sector 0's draws, so they depend only on the seed.
		int numArms = this.m_RandomGenerator.Next(4, 5);
		float rotationFactor = this.m_RandomGenerator.Next(3f, 6f);
		int sectorsThisFrame = 0;
		this.PercentSetupCompleted = 0f;
		for (int i = 1; i < this.m_NumberOfSectors; i++)
		{
			PLSectorInfo plsectorInfo = new PLSectorInfo();
			int num = 0;
			int num2 = 30;
			bool flag = false;
			new WaitForEndOfFrame();
			do
			{
				// Only x and y are scaled, so depth stays within the small unscaled range
				// GenerateStarPosition gives.
				plsectorInfo.Position = Vector3.Scale(this.GenerateStarPosition(numArms, rotationFactor), new Vector3(this.m_GenGalaxyScale, this.m_GenGalaxyScale, 1f));
				// Acceptance requires three things: a valid vector, a squared distance from the
				// origin above 0.0045 * scale plus a random 0 to 0.01, and no registered sector
				// within 0.016 in the plane. The second rule leaves a hole at the centre. Example
				// at scale 1: radius 0.05 (squared 0.0025) always fails, and radius 0.13 (squared
				// 0.0169) always clears the hole test. && short-circuits, so the random draw is
				// made only for valid vectors.
				flag = (PLGlobal.IsVector3Valid(plsectorInfo.Position) && Vector3.SqrMagnitude(plsectorInfo.Position) > 0.0045f * this.m_GenGalaxyScale + (float)this.m_RandomGenerator.NextDouble() * 0.01f && (this.m_AllSectorInfos.Count < 1 || !this.IsSectorWithinRange2D(new Vector2(plsectorInfo.Position.x, plsectorInfo.Position.y), 0.016f)));
				num++;
			}
			while (!flag && num < num2);
			if (flag)
			{
				plsectorInfo.Discovered = false;
				plsectorInfo.Visited = false;
				// The loop index is both dictionary key and ID, so keys never collide during
				// generation.
				this.m_AllSectorInfos.Add(i, plsectorInfo);
				plsectorInfo.ID = i;
				plsectorInfo.MySPI = SectorProceduralInfo.Create(this, ref plsectorInfo, plsectorInfo.ID);
				plsectorInfo.FactionStrength = 0.5f;
				int num3 = sectorsThisFrame;
				sectorsThisFrame = num3 + 1;
				// Each accepted sector adds 0.2/N, so this stage contributes up to 0.2 of total
				// progress; skipped IDs leave it slightly short.
				this.PercentSetupCompleted += 0.2f / (float)(this.m_NumberOfSectors);
				// Registering the sector in the grid here is what lets later spacing checks in
				// this loop see it.
				this.GetGridCellForSector(plsectorInfo, true);
				// Yields after every 201 accepted sectors to keep frames responsive during a large
				// generation.
				if (sectorsThisFrame > 200)
				{
					sectorsThisFrame = 0;
					yield return 0;
				}
			}
		}
		// Yielding an IEnumerator runs it as a nested coroutine to completion before the next line
		// continues.
		yield return this.CreateWarpNetwork();
		yield return this.SetupFactionsAndContinueSetup();
		yield break;
	}

	/// <summary>
	/// Places six named rival ships on random NONE sectors outside faction 4. Six more follow, with
	/// names taken from a list shuffled by an unseeded System.Random. The ships' starting values
	/// come from Unity's global random, so names and values change between runs with the same seed,
	/// while sector choice still follows m_RandomGenerator. A placement that finds no sector in
	/// 2500 tries adds no ship.
	/// </summary>
	private void CreateFBRivals()
	{
		for (int i = 0; i < 2500; i++)
		{
			PLSectorInfo randomSectorInfo = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo.MySPI.Faction != 4)
			{
				PLPersistantShipInfo item = new PLPersistantShipInfo_FBRival(EShipType.E_FLUFFY_RIVAL1, 3, randomSectorInfo, "Tea Timers", UnityEngine.Random.Range(400, 1000), 0, false, false);
				PLServer.Instance.AllPSIs.Add(item);
				break;
			}
		}
		for (int j = 0; j < 2500; j++)
		{
			PLSectorInfo randomSectorInfo2 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo2.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo2.MySPI.Faction != 4)
			{
				PLPersistantShipInfo item2 = new PLPersistantShipInfo_FBRival(EShipType.E_FLUFFY_RIVAL2, 3, randomSectorInfo2, "Flavor’s Fury", UnityEngine.Random.Range(200, 700), 0, false, false);
				PLServer.Instance.AllPSIs.Add(item2);
				break;
			}
		}
		for (int k = 0; k < 2500; k++)
		{
			PLSectorInfo randomSectorInfo3 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo3.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo3.MySPI.Faction != 4)
			{
				PLPersistantShipInfo item3 = new PLPersistantShipInfo_FBRival(EShipType.E_FLUFFY_RIVAL3, 3, randomSectorInfo3, "Hungry Hucksters", UnityEngine.Random.Range(400, 1200), 0, false, false);
				PLServer.Instance.AllPSIs.Add(item3);
				break;
			}
		}
		for (int l = 0; l < 2500; l++)
		{
			PLSectorInfo randomSectorInfo4 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo4.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo4.MySPI.Faction != 4)
			{
				PLPersistantShipInfo item4 = new PLPersistantShipInfo_FBRival(EShipType.E_FLUFFY_RIVAL4, 3, randomSectorInfo4, "Necessary Nutritions", UnityEngine.Random.Range(0, 1000), 0, false, false);
				PLServer.Instance.AllPSIs.Add(item4);
				break;
			}
		}
		for (int m = 0; m < 2500; m++)
		{
			PLSectorInfo randomSectorInfo5 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo5.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo5.MySPI.Faction != 4)
			{
				PLPersistantShipInfo item5 = new PLPersistantShipInfo_FBRival(EShipType.E_FLUFFY_RIVAL5, 3, randomSectorInfo5, "Biscuit Boys", UnityEngine.Random.Range(0, 1000), 0, false, false);
				PLServer.Instance.AllPSIs.Add(item5);
				break;
			}
		}
		for (int num = 0; num < 2500; num++)
		{
			PLSectorInfo randomSectorInfo6 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo6.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo6.MySPI.Faction != 4)
			{
				PLPersistantShipInfo item6 = new PLPersistantShipInfo_FBRival(EShipType.E_FLUFFY_RIVAL6, 3, randomSectorInfo6, "Wandering Wafer", UnityEngine.Random.Range(200, 1400), 0, false, false);
				PLServer.Instance.AllPSIs.Add(item6);
				break;
			}
		}
		string[] array = new string[]
		{
			"Muffin Mashers",
			"Crispy Cruiser",
			"Tasty Toasters",
			"Delivery Dogs",
			"Hunger Hinderers",
			"Bombastic Bites",
			"Goodstuff Foodstuff",
			"Merry Meals",
			"Fasting Foodies",
			"Sugar Speeders",
			"Generic Grillers",
			"Ham Hoarders",
			"Ration Replacers",
			"Rapid Responders",
			"Mad Merchants",
			"Voracious Vendors",
			"Palatable Peddlers"
		};
		// Fisher-Yates shuffle from the end of the array; only the first six shuffled names are
		// used below.
		System.Random random = new System.Random();
		int num2 = array.Length;
		while (num2 > 1)
		{
			int num3 = random.Next(num2);
			num2--;
			string text = array[num2];
			array[num2] = array[num3];
			array[num3] = text;
		}
		for (int n = 0; n < 6; n++)
		{
			for (int num4 = 0; num4 < 2500; num4++)
			{
				PLSectorInfo randomSectorInfo7 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (randomSectorInfo7.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo7.MySPI.Faction != 4)
				{
					PLPersistantShipInfo item7 = new PLPersistantShipInfo_FBRival(EShipType.E_FLUFFY_RIVAL_GENERIC, 3, randomSectorInfo7, array[n], UnityEngine.Random.Range(40, 500), 0, false, false);
					PLServer.Instance.AllPSIs.Add(item7);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Gives each NONE, NEBULA or ASTEROID_FIELD sector a starting fleet chosen by one roll and the
	/// sector's faction. Factions 0, 1 and 2 each have their own cumulative threshold table, and
	/// sectors of other factions get nothing. Some outcomes spawn ships under faction 6 instead of
	/// the sector's own. Returns at once without a server instance.
	/// </summary>
	private void CreateStartingShips()
	{
		if (PLServer.Instance == null)
		{
			return;
		}
		foreach (PLSectorInfo plsectorInfo in this.m_AllSectorInfos.Values)
		{
			if (plsectorInfo != null && (plsectorInfo.VisualIndication == ESectorVisualIndication.NONE || plsectorInfo.VisualIndication == ESectorVisualIndication.NEBULA || plsectorInfo.VisualIndication == ESectorVisualIndication.ASTEROID_FIELD))
			{
				// The roll's seed comes from the server's galaxy seed and the sector ID, so it
				// does not depend on how many draws m_RandomGenerator has made. The arithmetic is
				// integer. Example: seed 1000 and ID 5 give 1000 % 5222 = 1000, 1000 / (3 + 5 + 5)
				// = 76 and 1000 % (31 + 1) = 8, so the seed is 1000 + 76 * (3 + 8) = 1836.
				PLRand plrand = new PLRand((int)PLServer.Instance.GalaxySeed % 5222 + (int)PLServer.Instance.GalaxySeed / (3 + plsectorInfo.ID + plsectorInfo.ID % 14) * (3 + (int)PLServer.Instance.GalaxySeed % (31 + plsectorInfo.ID % 4)));
				float num = (float)plrand.NextDouble();
				if (plsectorInfo.MySPI.Faction == 0)
				{
					// Thresholds are cumulative, and each branch is taken only when earlier ones
					// fail. Example: a roll of 0.5 is past 0.45 and under 0.7, giving two drones
					// of the sector's faction.
					if (num < 0.15f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INTREPID, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.3f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_OUTRIDER, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.45f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_ROLAND, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.7f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE2, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.75f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE2, 6, plsectorInfo, 0, false, false, false, -1, -1));
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, 6, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
					}
				}
				else if (plsectorInfo.MySPI.Faction == 1)
				{
					// Faction 1 keeps its own faction only below 0.15; every higher roll spawns
					// one to three ships under faction 6.
					if (num < 0.05f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_CARRIER, 1, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.15f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_STARGAZER, 1, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.22f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_CARRIER, 6, plsectorInfo, 0, false, true, false, -1, -1));
					}
					else if (num < 0.3f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_STARGAZER, 6, plsectorInfo, 0, false, true, false, -1, -1));
					}
					else if (num < 0.5f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE3, 6, plsectorInfo, 0, false, false, false, -1, -1));
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, 6, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.6f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE2, 6, plsectorInfo, 0, false, false, false, -1, -1));
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, 6, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.7f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, 6, plsectorInfo, 0, false, false, false, -1, -1));
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, 6, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.9f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, 6, plsectorInfo, 0, false, false, false, -1, -1));
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE2, 6, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, 6, plsectorInfo, 0, false, false, false, -1, -1));
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, 6, plsectorInfo, 0, false, false, false, -1, -1));
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, 6, plsectorInfo, 0, false, false, false, -1, -1));
					}
				}
				else if (plsectorInfo.MySPI.Faction == 2)
				{
					// Faction 2 example: a roll of 0.92 gives two faction 6 drones, while 0.97
					// gives a single drone of faction 2.
					if (num < 0.2f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDCRUISER, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.26f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_ANNIHILATOR, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.4f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_DESTROYER, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.5f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE3, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.6f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE2, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.9f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE2, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else if (num < 0.95f)
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE2, 6, plsectorInfo, 0, false, false, false, -1, -1));
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, 6, plsectorInfo, 0, false, false, false, -1, -1));
					}
					else
					{
						PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, plsectorInfo.MySPI.Faction, plsectorInfo, 0, false, false, false, -1, -1));
					}
				}
			}
		}
	}

	/// <summary>
	/// Tags seven sectors for fixed missions. Each pass takes the first of up to 1500 random picks
	/// that is NONE and outside faction 4. It sets a name, a MissionSpecificID (except the last
	/// pass) and HasPlanet. A pass that finds no candidate leaves its mission unplaced and the next
	/// pass continues.
	/// </summary>
	private void CreateMissionSpecificSectors()
	{
		for (int i = 0; i < 1500; i++)
		{
			PLSectorInfo randomSectorInfo = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo.MySPI.Faction != 4)
			{
				randomSectorInfo.VisualIndication = ESectorVisualIndication.MS_MEDICAL_SUPPLY_MISSION_CU;
				// A fixed name with the ID in parentheses. The other passes build "<generated
				// name> Sys (<ID>)" from the name generator keyed by seed plus ID.
				randomSectorInfo.Name = "Meuva 7 (" + randomSectorInfo.ID + ")";
				randomSectorInfo.MissionSpecificID = 0;
				if (randomSectorInfo.MySPI == null)
				{
					break;
				}
				randomSectorInfo.MySPI.HasPlanet = true;
				break;
			}
		}
		for (int j = 0; j < 1500; j++)
		{
			PLSectorInfo randomSectorInfo2 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo2.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo2.MySPI.Faction != 4)
			{
				randomSectorInfo2.VisualIndication = ESectorVisualIndication.BANDIT_MISSION_1;
				randomSectorInfo2.Name = this.StarNameGenerator.GetName(this.m_Seed + randomSectorInfo2.ID) + " Sys (" + randomSectorInfo2.ID + ")";
				randomSectorInfo2.MissionSpecificID = 25;
				if (randomSectorInfo2.MySPI == null)
				{
					break;
				}
				randomSectorInfo2.MySPI.HasPlanet = true;
				break;
			}
		}
		for (int k = 0; k < 1500; k++)
		{
			PLSectorInfo randomSectorInfo3 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo3.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo3.MySPI.Faction != 4)
			{
				randomSectorInfo3.VisualIndication = ESectorVisualIndication.BANDIT_SHIP;
				// This sector's name is only its ID.
				randomSectorInfo3.Name = randomSectorInfo3.ID.ToString();
				randomSectorInfo3.MissionSpecificID = 69;
				if (randomSectorInfo3.MySPI == null)
				{
					break;
				}
				randomSectorInfo3.MySPI.HasPlanet = true;
				break;
			}
		}
		for (int l = 0; l < 1500; l++)
		{
			PLSectorInfo randomSectorInfo4 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo4.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo4.MySPI.Faction != 4)
			{
				randomSectorInfo4.VisualIndication = ESectorVisualIndication.ANT_COLONY_1;
				randomSectorInfo4.Name = this.StarNameGenerator.GetName(this.m_Seed + randomSectorInfo4.ID) + " Sys (" + randomSectorInfo4.ID + ")";
				randomSectorInfo4.MissionSpecificID = 71;
				if (randomSectorInfo4.MySPI == null)
				{
					break;
				}
				randomSectorInfo4.MySPI.HasPlanet = true;
				break;
			}
		}
		for (int m = 0; m < 1500; m++)
		{
			PLSectorInfo randomSectorInfo5 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo5.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo5.MySPI.Faction != 4)
			{
				randomSectorInfo5.VisualIndication = ESectorVisualIndication.ARTIFACT_PLANET;
				randomSectorInfo5.Name = this.StarNameGenerator.GetName(this.m_Seed + randomSectorInfo5.ID) + " Sys (" + randomSectorInfo5.ID + ")";
				randomSectorInfo5.MissionSpecificID = 72;
				if (randomSectorInfo5.MySPI == null)
				{
					break;
				}
				randomSectorInfo5.MySPI.HasPlanet = true;
				break;
			}
		}
		for (int n = 0; n < 1500; n++)
		{
			PLSectorInfo randomSectorInfo6 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo6.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo6.MySPI.Faction != 4)
			{
				randomSectorInfo6.VisualIndication = ESectorVisualIndication.ARTIFACT_PLANET_2;
				randomSectorInfo6.Name = this.StarNameGenerator.GetName(this.m_Seed + randomSectorInfo6.ID) + " Sys (" + randomSectorInfo6.ID + ")";
				randomSectorInfo6.MissionSpecificID = 780;
				if (randomSectorInfo6.MySPI == null)
				{
					break;
				}
				randomSectorInfo6.MySPI.HasPlanet = true;
				break;
			}
		}
		for (int num = 0; num < 1500; num++)
		{
			PLSectorInfo randomSectorInfo7 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo7.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo7.MySPI.Faction != 4)
			{
				randomSectorInfo7.VisualIndication = ESectorVisualIndication.MISSION_FROZEN1;
				randomSectorInfo7.Name = this.StarNameGenerator.GetName(this.m_Seed + randomSectorInfo7.ID) + " Sys (" + randomSectorInfo7.ID + ")";
				if (randomSectorInfo7.MySPI == null)
				{
					break;
				}
				randomSectorInfo7.MySPI.HasPlanet = true;
				break;
			}
		}
	}

	/// <summary>
	/// Places one sector of each landmark type in sequence. Each pass takes the first random pick
	/// that is NONE, outside faction 4, and clear of non-default sectors within planetSpacing in
	/// the plane. Every success removes a NONE sector and adds a spacing constraint, so earlier
	/// passes narrow the choices of later ones. Yields between groups of passes spread the work
	/// across frames. Most passes allow 16000 attempts; the later group allows 1500.
	/// </summary>
	private IEnumerator CreatePlanets()
	{
		int attempts = 16000;
		// Example: at scale 1.5 landmarks stay at least 0.0675 apart.
		float planetSpacing = 0.045f * this.m_GenGalaxyScale;
		for (int i = 0; i < attempts; i++)
		{
			PLSectorInfo baseSector = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());

			// Cornelia is also forced to faction 1 after tagging.
			if (baseSector.VisualIndication == ESectorVisualIndication.NONE && (baseSector.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)baseSector.Position, planetSpacing))
			{
				baseSector.VisualIndication = ESectorVisualIndication.CORNELIA_HUB;
				baseSector.MySPI.Faction = 1;
				baseSector.Name = "Cornelia Station";
				break;
			}
		}
		// Each outer loop runs once; its inner loop breaks on the first success.
		for (int j = 0; j < 1; j++)
		{
			for (int k = 0; k < attempts; k++)
			{
				PLSectorInfo plsectorInfo = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo.Position, planetSpacing))
				{
					plsectorInfo.VisualIndication = ESectorVisualIndication.SNOW_TRAIN;
					plsectorInfo.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo.ID) + " Sys (" + plsectorInfo.ID + ")";
					if (plsectorInfo.MySPI == null)
					{
						break;
					}
					plsectorInfo.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int l = 0; l < 1; l++)
		{
			for (int m = 0; m < attempts; m++)
			{
				PLSectorInfo plsectorInfo2 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo2.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo2.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo2.Position, planetSpacing))
				{
					plsectorInfo2.VisualIndication = ESectorVisualIndication.CYPHER_LAB;
					plsectorInfo2.Name = "Sylvassi Cypher Lab";
					plsectorInfo2.MySPI.Faction = 1;
					if (plsectorInfo2.MySPI == null)
					{
						break;
					}
					plsectorInfo2.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int n = 0; n < 1; n++)
		{
			for (int num = 0; num < attempts; num++)
			{
				PLSectorInfo plsectorInfo3 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo3.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo3.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo3.Position, planetSpacing))
				{
					plsectorInfo3.VisualIndication = ESectorVisualIndication.POISON_STATION_02;
					plsectorInfo3.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo3.ID) + " Sys (" + plsectorInfo3.ID + ")";
					if (plsectorInfo3.MySPI == null)
					{
						break;
					}
					plsectorInfo3.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int num2 = 0; num2 < 1; num2++)
		{
			for (int num3 = 0; num3 < attempts; num3++)
			{
				PLSectorInfo plsectorInfo4 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo4.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo4.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo4.Position, planetSpacing))
				{
					plsectorInfo4.VisualIndication = ESectorVisualIndication.CRASH_03;
					plsectorInfo4.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo4.ID) + " Sys (" + plsectorInfo4.ID + ")";
					if (plsectorInfo4.MySPI == null)
					{
						break;
					}
					plsectorInfo4.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int num4 = 0; num4 < 1; num4++)
		{
			for (int num5 = 0; num5 < attempts; num5++)
			{
				PLSectorInfo plsectorInfo5 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				// This pass requires faction 1 rather than only excluding faction 4.
				if (plsectorInfo5.VisualIndication == ESectorVisualIndication.NONE && plsectorInfo5.MySPI.Faction == 1 && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo5.Position, planetSpacing))
				{
					plsectorInfo5.VisualIndication = ESectorVisualIndication.GREY_HUNTSMAN_HQ;
					plsectorInfo5.Name = "GH Bounty Agency";
					break;
				}
			}
		}
		yield return 0;
		for (int num6 = 0; num6 < 1; num6++)
		{
			for (int num7 = 0; num7 < attempts; num7++)
			{
				PLSectorInfo plsectorInfo6 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo6.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo6.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo6.Position, planetSpacing))
				{
					plsectorInfo6.VisualIndication = ESectorVisualIndication.CRASH_04;
					plsectorInfo6.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo6.ID) + " Sys (" + plsectorInfo6.ID + ")";
					if (plsectorInfo6.MySPI == null)
					{
						break;
					}
					plsectorInfo6.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int num8 = 0; num8 < 1; num8++)
		{
			for (int num9 = 0; num9 < attempts; num9++)
			{
				PLSectorInfo plsectorInfo7 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo7.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo7.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo7.Position, planetSpacing))
				{
					plsectorInfo7.VisualIndication = ESectorVisualIndication.PURPLE_STORM_01;
					plsectorInfo7.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo7.ID) + " Sys (" + plsectorInfo7.ID + ")";
					if (plsectorInfo7.MySPI == null)
					{
						break;
					}
					plsectorInfo7.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int num10 = 0; num10 < 1; num10++)
		{
			for (int num11 = 0; num11 < attempts; num11++)
			{
				PLSectorInfo plsectorInfo8 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo8.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo8.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo8.Position, planetSpacing))
				{
					plsectorInfo8.VisualIndication = ESectorVisualIndication.DIMENSION_STATION;
					plsectorInfo8.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo8.ID) + " Sys (" + plsectorInfo8.ID + ")";
					break;
				}
			}
		}
		for (int num12 = 0; num12 < 1; num12++)
		{
			for (int num13 = 0; num13 < attempts; num13++)
			{
				PLSectorInfo plsectorInfo9 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo9.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo9.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo9.Position, planetSpacing))
				{
					plsectorInfo9.VisualIndication = ESectorVisualIndication.DESERT_HUB;
					plsectorInfo9.Name = "The Burrow";
					if (plsectorInfo9.MySPI == null)
					{
						break;
					}
					plsectorInfo9.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int num14 = 0; num14 < 1; num14++)
		{
			for (int num15 = 0; num15 < attempts; num15++)
			{
				PLSectorInfo plsectorInfo10 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo10.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo10.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo10.Position, planetSpacing))
				{
					// The fluffy factories join faction 3 and the long-range warp network under
					// fixed numbered names.
					plsectorInfo10.VisualIndication = ESectorVisualIndication.FLUFFY_FACTORY_01;
					plsectorInfo10.Name = "Fluffy Factory 1 (" + plsectorInfo10.ID + ")";
					plsectorInfo10.MySPI.Faction = 3;
					plsectorInfo10.IsPartOfLongRangeWarpNetwork = true;
					break;
				}
			}
		}
		for (int num16 = 0; num16 < 1; num16++)
		{
			for (int num17 = 0; num17 < attempts; num17++)
			{
				PLSectorInfo plsectorInfo11 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo11.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo11.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo11.Position, planetSpacing))
				{
					plsectorInfo11.VisualIndication = ESectorVisualIndication.FLUFFY_FACTORY_02;
					plsectorInfo11.Name = "Fluffy Factory 2 (" + plsectorInfo11.ID + ")";
					plsectorInfo11.MySPI.Faction = 3;
					plsectorInfo11.IsPartOfLongRangeWarpNetwork = true;
					break;
				}
			}
		}
		for (int num18 = 0; num18 < 1; num18++)
		{
			for (int num19 = 0; num19 < attempts; num19++)
			{
				PLSectorInfo plsectorInfo12 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo12.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo12.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo12.Position, planetSpacing))
				{
					plsectorInfo12.VisualIndication = ESectorVisualIndication.FLUFFY_FACTORY_03;
					plsectorInfo12.Name = "Fluffy Factory 3 (" + plsectorInfo12.ID + ")";
					plsectorInfo12.MySPI.Faction = 3;
					plsectorInfo12.IsPartOfLongRangeWarpNetwork = true;
					break;
				}
			}
		}
		yield return 0;
		for (int num20 = 0; num20 < 1; num20++)
		{
			for (int num21 = 0; num21 < attempts; num21++)
			{
				PLSectorInfo plsectorInfo13 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo13.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo13.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo13.Position, planetSpacing))
				{
					plsectorInfo13.VisualIndication = ESectorVisualIndication.TOXIC_CRATERS_1;
					plsectorInfo13.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo13.ID) + " Sys (" + plsectorInfo13.ID + ")";
					break;
				}
			}
		}
		for (int num22 = 0; num22 < 1; num22++)
		{
			for (int num23 = 0; num23 < attempts; num23++)
			{
				PLSectorInfo plsectorInfo14 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo14.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo14.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo14.Position, planetSpacing))
				{
					plsectorInfo14.VisualIndication = ESectorVisualIndication.TOXIC1;
					plsectorInfo14.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo14.ID) + " Sys (" + plsectorInfo14.ID + ")";
					break;
				}
			}
		}
		for (int num24 = 0; num24 < 1; num24++)
		{
			for (int num25 = 0; num25 < attempts; num25++)
			{
				PLSectorInfo plsectorInfo15 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo15.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo15.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo15.Position, planetSpacing))
				{
					plsectorInfo15.VisualIndication = ESectorVisualIndication.DESERT_ALIEN_RUINS_01;
					plsectorInfo15.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo15.ID) + " Sys (" + plsectorInfo15.ID + ")";
					break;
				}
			}
		}
		for (int num26 = 0; num26 < 1; num26++)
		{
			for (int num27 = 0; num27 < attempts; num27++)
			{
				PLSectorInfo plsectorInfo16 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo16.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo16.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo16.Position, planetSpacing))
				{
					plsectorInfo16.VisualIndication = ESectorVisualIndication.PLANET_CAVES_02;
					plsectorInfo16.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo16.ID) + " Sys (" + plsectorInfo16.ID + ")";
					break;
				}
			}
		}
		for (int num28 = 0; num28 < 1; num28++)
		{
			for (int num29 = 0; num29 < attempts; num29++)
			{
				PLSectorInfo plsectorInfo17 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo17.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo17.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo17.Position, planetSpacing))
				{
					plsectorInfo17.VisualIndication = ESectorVisualIndication.PLANET_CAVES_03;
					plsectorInfo17.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo17.ID) + " Sys (" + plsectorInfo17.ID + ")";
					break;
				}
			}
		}
		for (int num30 = 0; num30 < 1; num30++)
		{
			for (int num31 = 0; num31 < attempts; num31++)
			{
				PLSectorInfo plsectorInfo18 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo18.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo18.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo18.Position, planetSpacing))
				{
					plsectorInfo18.VisualIndication = ESectorVisualIndication.SANDSHARK_STATION;
					plsectorInfo18.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo18.ID) + " Sys (" + plsectorInfo18.ID + ")";
					break;
				}
			}
		}
		for (int num32 = 0; num32 < 1; num32++)
		{
			for (int num33 = 0; num33 < attempts; num33++)
			{
				PLSectorInfo plsectorInfo19 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo19.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo19.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo19.Position, planetSpacing))
				{
					plsectorInfo19.VisualIndication = ESectorVisualIndication.SNOWY_TUNDRA_2;
					plsectorInfo19.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo19.ID) + " Sys (" + plsectorInfo19.ID + ")";
					break;
				}
			}
		}
		yield return 0;
		for (int num34 = 0; num34 < 1; num34++)
		{
			for (int num35 = 0; num35 < attempts; num35++)
			{
				PLSectorInfo plsectorInfo20 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo20.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo20.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo20.Position, planetSpacing))
				{
					plsectorInfo20.VisualIndication = ESectorVisualIndication.ICE_PLANES;
					plsectorInfo20.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo20.ID) + " Sys (" + plsectorInfo20.ID + ")";
					break;
				}
			}
		}
		for (int num36 = 0; num36 < 1; num36++)
		{
			for (int num37 = 0; num37 < attempts; num37++)
			{
				PLSectorInfo plsectorInfo21 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo21.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo21.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo21.Position, planetSpacing))
				{
					plsectorInfo21.VisualIndication = ESectorVisualIndication.SPACE_ALIENPUZZLE;
					break;
				}
			}
		}
		for (int num38 = 0; num38 < 1; num38++)
		{
			for (int num39 = 0; num39 < attempts; num39++)
			{
				PLSectorInfo plsectorInfo22 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo22.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo22.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo22.Position, planetSpacing))
				{
					plsectorInfo22.VisualIndication = ESectorVisualIndication.TOXIC2;
					plsectorInfo22.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo22.ID) + " Sys (" + plsectorInfo22.ID + ")";
					break;
				}
			}
		}
		for (int num40 = 0; num40 < 1; num40++)
		{
			for (int num41 = 0; num41 < attempts; num41++)
			{
				PLSectorInfo plsectorInfo23 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo23.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo23.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo23.Position, planetSpacing))
				{
					plsectorInfo23.VisualIndication = ESectorVisualIndication.TOXIC3;
					plsectorInfo23.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo23.ID) + " Sys (" + plsectorInfo23.ID + ")";
					break;
				}
			}
		}
		for (int num42 = 0; num42 < 1; num42++)
		{
			for (int num43 = 0; num43 < attempts; num43++)
			{
				PLSectorInfo plsectorInfo24 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo24.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo24.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo24.Position, planetSpacing))
				{
					plsectorInfo24.VisualIndication = ESectorVisualIndication.CUBECAVES;
					plsectorInfo24.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo24.ID) + " Sys (" + plsectorInfo24.ID + ")";
					break;
				}
			}
		}
		for (int num44 = 0; num44 < 1; num44++)
		{
			for (int num45 = 0; num45 < attempts; num45++)
			{
				PLSectorInfo plsectorInfo25 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo25.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo25.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo25.Position, planetSpacing))
				{
					plsectorInfo25.VisualIndication = ESectorVisualIndication.STORMPLANET;
					plsectorInfo25.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo25.ID) + " Sys (" + plsectorInfo25.ID + ")";
					break;
				}
			}
		}
		// The test sector is placed only in internal builds, and its attempts consume draws, so
		// every later placement differs between internal and other builds for the same seed.
		if (PLNetworkManager.Instance.IsInternalBuild)
		{
			for (int num46 = 0; num46 < 1; num46++)
			{
				for (int num47 = 0; num47 < attempts; num47++)
				{
					PLSectorInfo plsectorInfo26 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
					if (plsectorInfo26.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo26.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo26.Position, planetSpacing))
					{
						plsectorInfo26.VisualIndication = ESectorVisualIndication.TEST_CYPHER;
						break;
					}
				}
			}
		}
		for (int num48 = 0; num48 < 1; num48++)
		{
			for (int num49 = 0; num49 < attempts; num49++)
			{
				PLSectorInfo plsectorInfo27 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo27.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo27.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo27.Position, planetSpacing))
				{
					plsectorInfo27.VisualIndication = ESectorVisualIndication.TALLROCK;
					plsectorInfo27.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo27.ID) + " Sys (" + plsectorInfo27.ID + ")";
					break;
				}
			}
		}
		for (int num50 = 0; num50 < 1; num50++)
		{
			for (int num51 = 0; num51 < attempts; num51++)
			{
				PLSectorInfo plsectorInfo28 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo28.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo28.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo28.Position, planetSpacing))
				{
					plsectorInfo28.VisualIndication = ESectorVisualIndication.WASTE3;
					plsectorInfo28.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo28.ID) + " Sys (" + plsectorInfo28.ID + ")";
					break;
				}
			}
		}
		for (int num52 = 0; num52 < 1; num52++)
		{
			for (int num53 = 0; num53 < attempts; num53++)
			{
				PLSectorInfo plsectorInfo29 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				// This pass skips the spacing check, so it can land right beside another landmark.
				if (plsectorInfo29.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo29.MySPI.Faction != 4))
				{
					plsectorInfo29.VisualIndication = ESectorVisualIndication.PLANETCRASH2;
					plsectorInfo29.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo29.ID) + " Sys (" + plsectorInfo29.ID + ")";
					break;
				}
			}
		}
		for (int num54 = 0; num54 < 1; num54++)
		{
			for (int num55 = 0; num55 < attempts; num55++)
			{
				PLSectorInfo plsectorInfo30 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo30.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo30.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo30.Position, planetSpacing))
				{
					plsectorInfo30.VisualIndication = ESectorVisualIndication.THE_HARBOR;
					plsectorInfo30.Name = "The Harbor";
					plsectorInfo30.MySPI.Faction = 1;
					break;
				}
			}
		}
		for (int num56 = 0; num56 < 1; num56++)
		{
			for (int num57 = 0; num57 < attempts; num57++)
			{
				PLSectorInfo plsectorInfo31 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo31.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo31.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo31.Position, planetSpacing))
				{
					plsectorInfo31.VisualIndication = ESectorVisualIndication.SNOWY_TUNDRA_RUINS;
					plsectorInfo31.MissionSpecificID = 2580;
					break;
				}
			}
		}
		for (int num58 = 0; num58 < 1; num58++)
		{
			for (int num59 = 0; num59 < attempts; num59++)
			{
				PLSectorInfo plsectorInfo32 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo32.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo32.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo32.Position, planetSpacing))
				{
					plsectorInfo32.VisualIndication = ESectorVisualIndication.AOG_HIDEOUT_PLANET;
					plsectorInfo32.Name = "Karattis (" + plsectorInfo32.ID + ")";
					break;
				}
			}
		}
		for (int num60 = 0; num60 < 1; num60++)
		{
			for (int num61 = 0; num61 < attempts; num61++)
			{
				PLSectorInfo plsectorInfo33 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo33.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo33.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo33.Position, planetSpacing))
				{
					plsectorInfo33.VisualIndication = ESectorVisualIndication.CU_FARM;
					plsectorInfo33.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo33.ID) + " Sys (" + plsectorInfo33.ID + ")";
					break;
				}
			}
		}
		for (int num62 = 0; num62 < 1; num62++)
		{
			for (int num63 = 0; num63 < attempts; num63++)
			{
				PLSectorInfo plsectorInfo34 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo34.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo34.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo34.Position, planetSpacing))
				{
					plsectorInfo34.VisualIndication = ESectorVisualIndication.WASTE1;
					plsectorInfo34.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo34.ID) + " Sys (" + plsectorInfo34.ID + ")";
					break;
				}
			}
		}
		yield return 0;
		for (int num64 = 0; num64 < 1; num64++)
		{
			for (int num65 = 0; num65 < attempts; num65++)
			{
				PLSectorInfo plsectorInfo35 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo35.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo35.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo35.Position, planetSpacing))
				{
					plsectorInfo35.VisualIndication = ESectorVisualIndication.WASTE2;
					plsectorInfo35.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo35.ID) + " Sys (" + plsectorInfo35.ID + ")";
					break;
				}
			}
		}
		for (int num66 = 0; num66 < 1; num66++)
		{
			for (int num67 = 0; num67 < attempts; num67++)
			{
				PLSectorInfo plsectorInfo36 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo36.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo36.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo36.Position, planetSpacing))
				{
					plsectorInfo36.VisualIndication = ESectorVisualIndication.BARREN1;
					plsectorInfo36.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo36.ID) + " Sys (" + plsectorInfo36.ID + ")";
					break;
				}
			}
		}
		for (int num68 = 0; num68 < 1; num68++)
		{
			for (int num69 = 0; num69 < attempts; num69++)
			{
				PLSectorInfo plsectorInfo37 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo37.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo37.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo37.Position, planetSpacing))
				{
					plsectorInfo37.VisualIndication = ESectorVisualIndication.ELDER_ORE_CAVE;
					plsectorInfo37.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo37.ID) + " Sys (" + plsectorInfo37.ID + ")";
					break;
				}
			}
		}
		// From here on, the passes give up after 1500 tries instead of 16000.
		for (int num70 = 0; num70 < 1; num70++)
		{
			for (int num71 = 0; num71 < 1500; num71++)
			{
				PLSectorInfo plsectorInfo38 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo38.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo38.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo38.Position, planetSpacing))
				{
					plsectorInfo38.VisualIndication = ESectorVisualIndication.LAVA2;
					plsectorInfo38.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo38.ID) + " Sys (" + plsectorInfo38.ID + ")";
					break;
				}
			}
		}
		for (int num72 = 0; num72 < 1; num72++)
		{
			for (int num73 = 0; num73 < 1500; num73++)
			{
				PLSectorInfo plsectorInfo39 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo39.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo39.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo39.Position, planetSpacing))
				{
					plsectorInfo39.VisualIndication = ESectorVisualIndication.LAVA1;
					plsectorInfo39.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo39.ID) + " Sys (" + plsectorInfo39.ID + ")";
					break;
				}
			}
		}
		for (int num74 = 0; num74 < 1; num74++)
		{
			for (int num75 = 0; num75 < 1500; num75++)
			{
				PLSectorInfo plsectorInfo40 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo40.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo40.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo40.Position, planetSpacing))
				{
					plsectorInfo40.VisualIndication = ESectorVisualIndication.DESERT_PLANET;
					plsectorInfo40.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo40.ID) + " Sys (" + plsectorInfo40.ID + ")";
					if (plsectorInfo40.MySPI == null)
					{
						break;
					}
					plsectorInfo40.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int num76 = 0; num76 < 1; num76++)
		{
			for (int num77 = 0; num77 < 1500; num77++)
			{
				PLSectorInfo plsectorInfo41 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo41.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo41.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo41.Position, planetSpacing))
				{
					plsectorInfo41.VisualIndication = ESectorVisualIndication.CRASHED_SHIP;
					plsectorInfo41.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo41.ID) + " Sys (" + plsectorInfo41.ID + ")";
					if (plsectorInfo41.MySPI == null)
					{
						break;
					}
					plsectorInfo41.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int num78 = 0; num78 < 1; num78++)
		{
			for (int num79 = 0; num79 < 1500; num79++)
			{
				PLSectorInfo plsectorInfo42 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo42.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo42.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo42.Position, planetSpacing))
				{
					plsectorInfo42.VisualIndication = ESectorVisualIndication.SANDY_RUINS;
					plsectorInfo42.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo42.ID) + " Sys (" + plsectorInfo42.ID + ")";
					if (plsectorInfo42.MySPI == null)
					{
						break;
					}
					plsectorInfo42.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int num80 = 0; num80 < 1; num80++)
		{
			for (int num81 = 0; num81 < 1500; num81++)
			{
				PLSectorInfo plsectorInfo43 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo43.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo43.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo43.Position, planetSpacing))
				{
					plsectorInfo43.VisualIndication = ESectorVisualIndication.TERRAFORMING_PLANET;
					plsectorInfo43.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo43.ID) + " Sys (" + plsectorInfo43.ID + ")";
					if (plsectorInfo43.MySPI == null)
					{
						break;
					}
					plsectorInfo43.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int num82 = 0; num82 < 1; num82++)
		{
			for (int num83 = 0; num83 < 1500; num83++)
			{
				PLSectorInfo plsectorInfo44 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo44.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo44.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo44.Position, planetSpacing))
				{
					plsectorInfo44.VisualIndication = ESectorVisualIndication.CAVE_PLANET;
					plsectorInfo44.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo44.ID) + " Sys (" + plsectorInfo44.ID + ")";
					if (plsectorInfo44.MySPI == null)
					{
						break;
					}
					plsectorInfo44.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int num84 = 0; num84 < 1; num84++)
		{
			for (int num85 = 0; num85 < 1500; num85++)
			{
				PLSectorInfo plsectorInfo45 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo45.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo45.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo45.Position, planetSpacing))
				{
					plsectorInfo45.VisualIndication = ESectorVisualIndication.SNOWY_MOUNTAIN;
					plsectorInfo45.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo45.ID) + " Sys (" + plsectorInfo45.ID + ")";
					if (plsectorInfo45.MySPI == null)
					{
						break;
					}
					plsectorInfo45.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		for (int num86 = 0; num86 < 1; num86++)
		{
			for (int num87 = 0; num87 < 1500; num87++)
			{
				PLSectorInfo plsectorInfo46 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo46.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo46.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo46.Position, planetSpacing))
				{
					plsectorInfo46.VisualIndication = ESectorVisualIndication.TOO_CLOSE_TO_STAR;
					break;
				}
			}
		}
		yield return 0;
		for (int num88 = 0; num88 < 1; num88++)
		{
			for (int num89 = 0; num89 < 1500; num89++)
			{
				PLSectorInfo plsectorInfo47 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo47.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo47.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo47.Position, planetSpacing))
				{
					plsectorInfo47.VisualIndication = ESectorVisualIndication.SNOWY_MOUNTAIN_TERRA;
					plsectorInfo47.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo47.ID) + " Sys (" + plsectorInfo47.ID + ")";
					if (plsectorInfo47.MySPI == null)
					{
						break;
					}
					plsectorInfo47.MySPI.HasPlanet = true;
					break;
				}
			}
		}
		// Estate placement allows three times the usual attempts. Besides the planet spacing rule,
		// it requires no tagged sector within 0.06 (squared 0.0036) of the candidate and some
		// sector within 0.04 (squared 0.0016). Both checks use full 3D distance over the whole
		// table.
		for (int num90 = 0; num90 < 1; num90++)
		{
			for (int num91 = 0; num91 < attempts * 3; num91++)
			{
				PLSectorInfo plsectorInfo48 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo48.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo48.MySPI.Faction != 4) && this.IsNonDefaultSectorNOTWithinRange2D((Vector2)plsectorInfo48.Position, planetSpacing))
				{
					bool flag2 = false;
					bool flag3 = false;
					float excluRadiusSq = 0.0036f;
					float borderRadiusSq = 0.0016f;
					foreach (PLSectorInfo plsectorInfo49 in this.AllSectorInfos.Values)
					{
						if (plsectorInfo49 != null)
						{
							float num92 = (plsectorInfo49.Position - plsectorInfo48.Position).sqrMagnitude;
							if (num92 < excluRadiusSq)
							{
								flag2 |= (plsectorInfo49.VisualIndication != ESectorVisualIndication.NONE);
								if (num92 < borderRadiusSq)
								{
									flag3 = true;
								}
								// Stops scanning once a tagged sector is in the exclusion radius,
								// since the candidate is already rejected.
								if (flag2)
								{
									break;
								}
							}
						}
					}
					if (!flag2 && flag3)
					{
						using (Dictionary<int, PLSectorInfo>.ValueCollection.Enumerator enumerator2 = this.AllSectorInfos.Values.GetEnumerator())
						{
							while (enumerator2.MoveNext())
							{
								PLSectorInfo plsectorInfo50 = enumerator2.Current;
								// Every sector within 0.06 becomes a faction 1 GREEN_NEBULA, the
								// candidate included, and the next step then retags the candidate.
								if (plsectorInfo50 != null && (plsectorInfo50.Position - plsectorInfo48.Position).sqrMagnitude < excluRadiusSq)
								{
									plsectorInfo50.VisualIndication = ESectorVisualIndication.GREEN_NEBULA;
									plsectorInfo50.MySPI.Faction = 1;
								}
							}
						}
						// The candidate becomes AOG_HUB in faction 1, surrounded by the nebula
						// ring just made.
						plsectorInfo48.VisualIndication = ESectorVisualIndication.AOG_HUB;
						plsectorInfo48.Name = "The Estate";
						plsectorInfo48.MySPI.Faction = 1;
						break;
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Spreads long-range warp stations. The target count is 13 + Next(5), scaled by (0.7 + 0.4 *
	/// scale) and the long-range-warp scalar, then rounded. Example: scale 1, scalar 1 and a draw
	/// of 2 give 15 * 1.1 = 16.5, and Mathf.RoundToInt rounds the half to even, so 16. Each station
	/// gets up to 700 tries, and the coroutine yields once per station.
	/// </summary>
	private IEnumerator CreateWarpNetwork()
	{
		int maxNodeCount = 13 + this.m_RandomGenerator.Next(5);
		maxNodeCount = Mathf.RoundToInt((float)maxNodeCount * (0.7f + this.m_GenGalaxyScale * 0.4f) * this.GenerationSettings.SecTypeScalar_LongRangeWarp);
		// This value is used as a squared distance. At scale 1 and scalar 1 it is 0.15, a radius
		// of about 0.387; a larger scalar lets stations sit closer.
		float maxDistSq = 0.15f * (this.m_GenGalaxyScale / this.GenerationSettings.SecTypeScalar_LongRangeWarp);
		for (int i = 0; i < maxNodeCount; i++)
		{
			for (int j = 0; j < 700; j++)
			{
				// This draw's result is discarded, but it still advances the sequence, so every
				// later placement depends on it.
				this.m_RandomGenerator.Next();
				PLSectorInfo randomSectorInfo = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (!randomSectorInfo.IsPartOfLongRangeWarpNetwork && randomSectorInfo.VisualIndication == ESectorVisualIndication.NONE)
				{
					bool flag = false;
					int num = 0;
					// A candidate fails if any network sector is within maxDistSq. It needs more
					// than four results within squared 0.05; the candidate itself is in the
					// results at distance 0 and counts toward that.
					using (List<PLSectorInfo>.Enumerator enumerator = this.GridSearch_FindSectorsWithinRange(randomSectorInfo.Position, maxDistSq, null).GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							PLSectorInfo plsectorInfo = enumerator.Current;
							float num2 = Vector3.SqrMagnitude(randomSectorInfo.Position - plsectorInfo.Position);
							if (num2 < 0.05f)
							{
								num++;
							}
							if (num2 < maxDistSq && plsectorInfo.IsPartOfLongRangeWarpNetwork)
							{
								flag = true;
								break;
							}
						}
					}
					if (!flag && num > 4)
					{
						this.SetupLongRangeWarpNetworkSector(randomSectorInfo);
						break;
					}
				}
			}
			// Each station slot adds 0.1/maxNodeCount whether or not it succeeded, so this stage
			// contributes 0.1.
			this.PercentSetupCompleted += 0.1f / (float)maxNodeCount;
			yield return 0;
		}
		yield break;
	}

	/// <summary>
	/// Tags a sector as a warp station, puts it on the network, and assigns it to faction 0 with
	/// strength 50.
	/// </summary>
	private void SetupLongRangeWarpNetworkSector(PLSectorInfo inSector)
	{
		inSector.IsPartOfLongRangeWarpNetwork = true;
		inSector.VisualIndication = ESectorVisualIndication.WARP_NETWORK_STATION;
		inSector.MySPI.Faction = 0;
		inSector.FactionStrength = 50f;
	}

	/// <summary>
	/// Places general stores, then one each of three exotic shops, an ancient sentry, an Intrepid
	/// commander and an alchemist. The store target is NumberOfSectors / 80 (integer division)
	/// times the store scalar, rounded; example: 2000 sectors and scalar 1 give 25. A store needs a
	/// warp station within 0.17 * scale and no store within 0.08 * scale, both measured in the
	/// plane.
	/// </summary>
	private IEnumerator CreateExoticShops()
	{
		int numShopsToCreate = this.m_NumberOfSectors / 80;
		int numShopsCreated = 0;
		numShopsToCreate = Mathf.RoundToInt((float)numShopsToCreate * this.GenerationSettings.SecTypeScalar_GenStore);
		for (int i = 0; i < 5500; i++)
		{
			PLSectorInfo randomSectorInfo = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			float num = (float)this.m_RandomGenerator.NextDouble() * 0.65f;
			if (randomSectorInfo.VisualIndication == ESectorVisualIndication.NONE && (randomSectorInfo.MySPI.Faction != 4) && this.IsSectorOfTypeWithinRange2D((Vector2)randomSectorInfo.Position, 0.17f * this.m_GenGalaxyScale, ESectorVisualIndication.WARP_NETWORK_STATION) && !this.IsSectorOfTypeWithinRange2D((Vector2)randomSectorInfo.Position, 0.08f * this.m_GenGalaxyScale, ESectorVisualIndication.GENERAL_STORE))
			{
				randomSectorInfo.VisualIndication = ESectorVisualIndication.GENERAL_STORE;
				int num2 = numShopsCreated;
				numShopsCreated = num2 + 1;
				if (numShopsCreated >= numShopsToCreate)
				{
					break;
				}
			}
			// Yields on try 0 and on every 250th try after it.
			if (i % 250 == 0)
			{
				yield return 0;
			}
		}
		for (int j = 0; j < 2500; j++)
		{
			PLSectorInfo randomSectorInfo2 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			float num3 = (float)this.m_RandomGenerator.NextDouble() * 0.65f;
			float num4 = 0.1f + num3;
			num4 *= this.m_GenGalaxyScale;
			// An exotic shop needs faction 1, tag NONE, no store within 0.05 * scale, and a 3D
			// distance from the origin beyond a random threshold. At scale 1 the threshold spans
			// 0.1 to 0.75 here, 0.2 to 0.85 for EXOTIC2 and 0.35 to 1.0 for EXOTIC3, so the later
			// shops tend to sit farther out.
			if (randomSectorInfo2.Position.sqrMagnitude > num4 * num4 && randomSectorInfo2.MySPI.Faction == 1 && randomSectorInfo2.VisualIndication == ESectorVisualIndication.NONE && !this.IsSectorOfTypeWithinRange2D((Vector2)randomSectorInfo2.Position, 0.05f * this.m_GenGalaxyScale, ESectorVisualIndication.GENERAL_STORE))
			{
				randomSectorInfo2.VisualIndication = ESectorVisualIndication.EXOTIC1;
				break;
			}
		}
		yield return 0;
		for (int k = 0; k < 2500; k++)
		{
			PLSectorInfo randomSectorInfo3 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			float num5 = (float)this.m_RandomGenerator.NextDouble() * 0.65f;
			float num6 = 0.2f + num5;
			num6 *= this.m_GenGalaxyScale;
			if (randomSectorInfo3.Position.sqrMagnitude > num6 * num6 && randomSectorInfo3.MySPI.Faction == 1 && randomSectorInfo3.VisualIndication == ESectorVisualIndication.NONE && !this.IsSectorOfTypeWithinRange2D((Vector2)randomSectorInfo3.Position, 0.05f * this.m_GenGalaxyScale, ESectorVisualIndication.GENERAL_STORE))
			{
				randomSectorInfo3.VisualIndication = ESectorVisualIndication.EXOTIC2;
				break;
			}
		}
		yield return 0;
		for (int l = 0; l < 2500; l++)
		{
			PLSectorInfo randomSectorInfo4 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			float num7 = (float)this.m_RandomGenerator.NextDouble() * 0.65f;
			float num8 = 0.35f + num7;
			num8 *= this.m_GenGalaxyScale;
			if (randomSectorInfo4.Position.sqrMagnitude > num8 * num8 && randomSectorInfo4.MySPI.Faction == 1 && randomSectorInfo4.VisualIndication == ESectorVisualIndication.NONE && !this.IsSectorOfTypeWithinRange2D((Vector2)randomSectorInfo4.Position, 0.05f * this.m_GenGalaxyScale, ESectorVisualIndication.GENERAL_STORE))
			{
				randomSectorInfo4.VisualIndication = ESectorVisualIndication.EXOTIC3;
				break;
			}
		}
		int num9 = 0;
		while (num9 < 2500)
		{
			PLSectorInfo randomSectorInfo5 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			float num10 = 0.4f;
			num10 *= this.m_GenGalaxyScale;
			// The sentry band is a squared distance above a fixed, unscaled 0.02 (radius about
			// 0.141) and below (0.4 * scale) squared; at scale 1 that is a radius of 0.141 to 0.4.
			if (randomSectorInfo5.Position.sqrMagnitude > 0.02f)
			{
				if (randomSectorInfo5.Position.sqrMagnitude < num10 * num10 && randomSectorInfo5.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo5.MySPI.Faction == 1)
				{
					randomSectorInfo5.VisualIndication = ESectorVisualIndication.ANCIENT_SENTRY;
					randomSectorInfo5.MySPI.Faction = 1;
					break;
				}
			}
			int num2 = num9;
			num9 = num2 + 1;
		}
		int num11 = 0;
		while (num11 < 2500)
		{
			PLSectorInfo randomSectorInfo6 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			// The commander takes the first NONE sector in faction 0, and the alchemist below
			// takes one in faction 1, each within 2500 picks.
			if (randomSectorInfo6.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo6.MySPI.Faction == 0)
			{
				randomSectorInfo6.VisualIndication = ESectorVisualIndication.INTREPID_SECTOR_CMDR;
				break;
			}
			int num2 = num11;
			num11 = num2 + 1;
		}
		int num12 = 0;
		while (num12 < 2500)
		{
			PLSectorInfo randomSectorInfo7 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (randomSectorInfo7.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo7.MySPI.Faction == 1)
			{
				randomSectorInfo7.VisualIndication = ESectorVisualIndication.ALCHEMIST;
				break;
			}
			int num2 = num12;
			num12 = num2 + 1;
		}
		yield break;
	}

	/// <summary>
	/// Axis-aligned overlap test with strict edges, so rectangles that only touch do not overlap.
	/// </summary>
	private bool RectIntersection(Rect rect1, Rect rect2)
	{
		return rect1.x < rect2.x + rect2.width && rect1.x + rect1.width > rect2.x && rect1.y < rect2.y + rect2.height && rect1.height + rect1.y > rect2.y;
	}

	/// <summary>
	/// These wrappers square the distance so the grid searches can compare squared values.
	/// </summary>
	public bool IsSectorOfTypeWithinRange2D(Vector2 inPosition, float inDist, ESectorVisualIndication inSectorType)
	{
		return this.GridSearch_Is_SectorType_SectorWithinRange2D(inPosition, inDist * inDist, inSectorType);
	}

	/// <summary>
	/// True when the spot is clear of non-default sectors, the condition the planet passes need.
	/// </summary>
	public bool IsNonDefaultSectorNOTWithinRange2D(Vector2 inPosition, float inDist)
	{
		return !this.GridSearch_Is_NonDefault_SectorWithinRange2D(inPosition, inDist * inDist);
	}

	public bool IsSectorWithinRange2D(Vector2 inPosition, float inDist)
	{
		return this.GridSearch_IsSectorWithinRange2D(inPosition, inDist * inDist);
	}

	/// <summary>
	/// Planar like the others: the grid search ignores inPosition's z.
	/// </summary>
	private bool IsSectorWithinRange(Vector3 inPosition, float inDist, bool randomOrder = false)
	{
		return this.GridSearch_IsSectorWithinRange2D(inPosition, inDist * inDist);
	}

	/// <summary>
	/// Maps a sector ID onto one of numSide * numSide panels by remainder. With numSide 13 that is
	/// 169 panels, so ID 200 maps to panel 31.
	/// </summary>
	private int GetPanelIDForSectorID(int inSectorID)
	{
		return inSectorID % (this.numSide * this.numSide);
	}

	/// <summary>
	/// Setup runs before the faction is added, so during its own setup the list does not yet
	/// contain it.
	/// </summary>
	private void AddFaction(PLFactionInfo inFactionInfo)
	{
		inFactionInfo.Setup(this);
		this.m_AllFactions.Add(inFactionInfo);
	}

	/// <summary>
	/// Second half of generation. Each faction picks starting points, each made its own parent
	/// sector, then the factions spread over the galaxy in rounds. Unowned sectors fall to faction
	/// 1, and each faction finishes its starting point. After that come the special, mission, shop
	/// and planet passes, black holes, nebula clusters, caves, minefields and graveyards, then
	/// ships when a server exists, and biscuit counters, before IsFullySetup is set. Each tagging
	/// pass takes only NONE sectors, so this order sets priority.
	/// </summary>
	private IEnumerator SetupFactionsAndContinueSetup()
	{
		// The number of spreading rounds grows with scale to the power 2.5, with scale floored at
		// 0.9. Example: scale 1 gives 2 rounds, scale 1.5 gives round(5.51) = 6, and scale 0.5 is
		// treated as 0.9, giving 2.
		int NumberOfGalaxyIterations = Mathf.RoundToInt(2f * Mathf.Pow(Mathf.Clamp(this.GenGalaxyScale, 0.9f, float.MaxValue), 2.5f));

		foreach (PLFactionInfo plfactionInfo in this.m_AllFactions)
		{
			// Each faction receives one draw from the shared sequence as its own seed, in list
			// order.
			plfactionInfo.CreateStartingPoints(this.m_RandomGenerator.Next());
			yield return 0;
		}
		foreach (PLFactionInfo plfactionInfo2 in this.m_AllFactions)
		{
			foreach (PLSectorInfo plsectorInfo in plfactionInfo2.StartingPoints)
			{
				// A starting point is its own parent sector.
				plsectorInfo.ParentSector = plsectorInfo;
			}
		}
		// The progress divisor counts every ordered faction pair, a faction with itself included,
		// because progress is added on every inner iteration. Five factions and 2 rounds give 50
		// steps of 0.4/50.
		int totalIterCount = Mathf.FloorToInt((float)NumberOfGalaxyIterations * Mathf.Pow((float)this.m_AllFactions.Count, 2f));
		int i = 0;
		while (i < NumberOfGalaxyIterations)
		{
			foreach (PLFactionInfo plfactionInfo3 in this.m_AllFactions)
			{
				foreach (PLFactionInfo plfactionInfo4 in this.m_AllFactions)
				{
					// A faction spreads toward another only while Faction_ShouldAttemptToSpread
					// allows it and it owns fewer sectors than its initial spread limit times the
					// sector count.
					if (plfactionInfo3 != plfactionInfo4 && plfactionInfo3.Faction_ShouldAttemptToSpread() && (float)this.m_NumberOfSectors * plfactionInfo3.FactionAI_Initial_GalaxySpreadLimit > (float)plfactionInfo3.GetNumSectors())
					{
						// Waits for the faction's iteration enumerator as a nested coroutine.
						yield return plfactionInfo3.IterateGalaxy(plfactionInfo4, true);
					}
					this.PercentSetupCompleted += 0.4f / (float)totalIterCount;
				}
			}
			// An extra frame yield on rounds 0, 3, 6 and so on.
			if (i % 3 == 0)
			{
				yield return 0;
			}
			int num = i;
			i = num + 1;
		}
		foreach (PLSectorInfo plsectorInfo2 in this.m_AllSectorInfos.Values)
		{
			// Faction -1 marks a sector no faction claimed. Giving those to faction 1 means the
			// later passes see an owner on every generated sector.
			if (plsectorInfo2.MySPI.Faction == -1)
			{
				plsectorInfo2.MySPI.Faction = 1;
			}
		}
		foreach (PLFactionInfo plfactionInfo5 in this.m_AllFactions)
		{
			// Each faction's late setup runs as its own coroutine; with five factions these add
			// 0.1 to progress.
			yield return base.StartCoroutine(plfactionInfo5.LateSetFactionStartingPoint());
			this.PercentSetupCompleted += 0.02f;
		}
		// The swarm search comes right after faction setup, since its eligibility reads faction
		// (below 4) and it claims NONE sectors before the mission passes.
		yield return base.StartCoroutine(this.CreateSpecialSectors());
		this.CreateMissionSpecificSectors();
		yield return base.StartCoroutine(this.CreateExoticShops());
		yield return 0;
		yield return base.StartCoroutine(this.CreatePlanets());
		this.PercentSetupCompleted += 0.05f;

		// Black holes: round(8 * scale), each from up to 1500 picks.
		int numFlareJunctions = Mathf.RoundToInt(8f * this.GenGalaxyScale);
		for (int j = 0; j < numFlareJunctions; j++)
		{
			for (int k = 0; k < 1500; k++)
			{
				PLSectorInfo plsectorInfo3 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo3.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo3.MySPI.Faction != 4))
				{
					plsectorInfo3.VisualIndication = ESectorVisualIndication.BLACKHOLE;
					break;
				}
			}
		}
		// Nebula seeds: round(8 * scale * scalar) sectors that are NONE, outside faction 4 and at
		// a squared distance from the origin above 0.05 * scale (radius about 0.224 at scale 1).
		int nebulasToCreateInit = Mathf.RoundToInt(8f * this.GenGalaxyScale * this.GenerationSettings.SecTypeScalar_Nebula);
		List<PLSectorInfo> initNebulas = new List<PLSectorInfo>();
		i = 0;
		while (i < nebulasToCreateInit)
		{
			for (int l = 0; l < 1500; l++)
			{
				PLSectorInfo plsectorInfo4 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo4.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo4.MySPI.Faction != 4) && Vector3.SqrMagnitude(plsectorInfo4.Position) > 0.05f * this.m_GenGalaxyScale)
				{
					plsectorInfo4.VisualIndication = ESectorVisualIndication.NEBULA;
					initNebulas.Add(plsectorInfo4);
					break;
				}
			}
			if (i % 10 == 0)
			{
				yield return 0;
			}
			int num = i;
			i = num + 1;
		}
		// Growth stage: round(150 * scale * scalar) attempts, each adding a sector within 0.065 of
		// any nebula so far (squared 0.004225, measured in 3D). New members join the list, so
		// clusters can chain outward; an attempt whose 1500 picks find nothing adds nothing.
		int nebulasToCreateSecondStage = Mathf.RoundToInt(150f * this.GenGalaxyScale * this.GenerationSettings.SecTypeScalar_Nebula);
		i = 0;
		while (i < nebulasToCreateSecondStage)
		{
			for (int m = 0; m < 1500; m++)
			{
				PLSectorInfo plsectorInfo5 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo5.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo5.MySPI.Faction != 4))
				{
					float num2 = float.MaxValue;
					foreach (PLSectorInfo plsectorInfo6 in initNebulas)
					{
						if (plsectorInfo6 != null)
						{
							float num3 = Vector3.SqrMagnitude(plsectorInfo6.Position - plsectorInfo5.Position);
							if (num3 < num2)
							{
								num2 = num3;
							}
						}
					}
					if (num2 < 0.004225f)
					{
						plsectorInfo5.VisualIndication = ESectorVisualIndication.NEBULA;
						initNebulas.Add(plsectorInfo5);
						break;
					}
				}
			}
			// Yields on growth attempt 0 and every 25th after it.
			if (i % 25 == 0)
			{
				yield return 0;
			}
			int num = i;
			i = num + 1;
		}
		this.PercentSetupCompleted += 0.05f;
		yield return 0;

		// Space caves: round(15 * scale), plus one SPACE_CAVE_2 below.
		int numSpaceCaves = Mathf.RoundToInt(15f * this.GenGalaxyScale);
		for (int n = 0; n < numSpaceCaves; n++)
		{
			for (int num4 = 0; num4 < 1500; num4++)
			{
				PLSectorInfo plsectorInfo7 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo7.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo7.MySPI.Faction != 4))
				{
					plsectorInfo7.VisualIndication = ESectorVisualIndication.SPACE_CAVE;
					break;
				}
			}
		}
		for (int num5 = 0; num5 < 2500; num5++)
		{
			PLSectorInfo plsectorInfo8 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
			if (plsectorInfo8.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo8.MySPI.Faction != 4))
			{
				plsectorInfo8.VisualIndication = ESectorVisualIndication.SPACE_CAVE_2;
				break;
			}
		}
		// Minefields: round(80 * scale * scalar). Graveyards below follow the same pattern with
		// 160.
		int num6 = Mathf.RoundToInt(80f * this.GenGalaxyScale * this.GenerationSettings.SecTypeScalar_Minefield);
		for (int num7 = 0; num7 < num6; num7++)
		{
			for (int num8 = 0; num8 < 1500; num8++)
			{
				PLSectorInfo plsectorInfo9 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo9.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo9.MySPI.Faction != 4))
				{
					plsectorInfo9.VisualIndication = ESectorVisualIndication.MINE_FIELD;
					break;
				}
			}
		}
		yield return 0;
		int numGraveyards = Mathf.RoundToInt(160f * this.GenGalaxyScale * this.GenerationSettings.SecTypeScalar_Graveyard);
		for (int num9 = 0; num9 < numGraveyards; num9++)
		{
			for (int num10 = 0; num10 < 1500; num10++)
			{
				PLSectorInfo plsectorInfo10 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
				if (plsectorInfo10.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo10.MySPI.Faction != 4))
				{
					plsectorInfo10.VisualIndication = ESectorVisualIndication.GRAVEYARD;
					break;
				}
			}
		}
		this.PercentSetupCompleted += 0.05f;
		yield return 0;
		// Starting ships and rivals need the server's ship list. Without a server they are
		// skipped, and progress stays 0.05 short of 1.0.
		if (PLServer.Instance != null)
		{
			this.CreateStartingShips();
			this.PercentSetupCompleted += 0.05f;
			yield return 0;
			this.CreateFBRivals();
		}
		foreach (PLSectorInfo plsectorInfo11 in this.AllSectorInfos.Values)
		{
			if (plsectorInfo11 != null)
			{
				// Faction 3 sectors get 32767, the largest short value; others get 25 to 199 from
				// Unity's global random, which the seed does not fix.
				if (plsectorInfo11.MySPI.Faction == 3)
				{
					plsectorInfo11.BiscuitsSoldCounter = 32767;
				}
				else
				{
					plsectorInfo11.BiscuitsSoldCounter = UnityEngine.Random.Range(25, 200);
				}
			}
		}
		// With five factions and a server, the progress stages add up to 1.0, less any share lost
		// to sectors rejected during creation.
		this.IsFullySetup = true;
		yield break;
	}

	/// <summary>
	/// Maps a faction ID to its colour. IDs past the array end and -1 log and return white. Faction
	/// 4 ramps from red toward 80% red (alpha scaled too) over each second of game time, then jumps
	/// back.
	/// </summary>
	public Color GetFactionColorForID(int inID)
	{
		if (inID >= this.FactionColors.Length)
		{
			Debug.Log("invalid id: GetFactionColorForID " + inID.ToString());
			return Color.white;
		}
		if (inID == -1)
		{
			Debug.Log("invalid id: GetFactionColorForID " + inID.ToString());
			return Color.white;
		}
		if (inID == 4)
		{
			return Color.Lerp(Color.red, Color.red * 0.8f, Time.time % 1f);
		}
		return this.FactionColors[inID];
	}

	/// <summary>
	/// Per-frame work. While a server and settings exist, the galaxy scale is recomputed. On the
	/// master client, with no abyss ship, a finished galaxy, sector 0 present and more than one
	/// sector, it first makes sure encounters exist for frozen, storm-planet and swarm-keeper
	/// sectors. It then runs at most one rare late-placement event. Race sectors are updated
	/// whenever no abyss ship exists.
	/// </summary>
	private void Update()
	{
		if (PLServer.Instance != null && this.GenerationSettings != null)
		{
			this.m_GenGalaxyScale = this.CalculateGenGalaxyScaleFromGenSettings();
		}
		bool flag = true;
		// flag is true exactly when no abyss ship instance exists; it gates both the block below
		// and the race sector update.
		flag = (PLAbyssShipInfo.Instance == null);
		if (flag && PhotonNetwork.isMasterClient && PLServer.Instance != null && this.m_RandomGenerator != null && this.AllSectorInfos.Count > 1 && this.AllSectorInfos.ContainsKey(0) && this.IsFullySetup)
		{
			if (!this.completedDistressSignalSetup)
			{
				// The flag is set only when this scan has to create an encounter, so until that
				// happens the scan repeats every frame. Swarm keeper encounters get EnforceShip on
				// every pass.
				foreach (PLSectorInfo plsectorInfo in this.m_AllSectorInfos.Values)
				{
					if (plsectorInfo != null && (plsectorInfo.VisualIndication == ESectorVisualIndication.MISSION_FROZEN1 || plsectorInfo.VisualIndication == ESectorVisualIndication.STORMPLANET || plsectorInfo.VisualIndication == ESectorVisualIndication.SWARM_KEEPER))
					{
						PLPersistantEncounterInstance plpersistantEncounterInstance = PLEncounterManager.Instance.GetPersistantEncounterInstanceAtID(plsectorInfo.ID);
						if (plpersistantEncounterInstance == null)
						{
							plpersistantEncounterInstance = PLEncounterManager.Instance.CreatePersistantEncounterInstanceOfID(plsectorInfo.ID, true);
							this.completedDistressSignalSetup = true;
						}
						PLSwarmKeeperEncounter plswarmKeeperEncounter = (object)plpersistantEncounterInstance as PLSwarmKeeperEncounter;
						if (plswarmKeeperEncounter != null)
						{
							plswarmKeeperEncounter.EnforceShip();
						}
					}
				}
			}
			// The else-if chain makes a fresh draw per branch and moves on only when that draw
			// fails. In most branches, a winning draw whose target already exists still ends the
			// chain for that frame.
			if (this.m_RandomGenerator.Next(0, 1000) < 2)
			{
				if (this.GetSectorOfVisualIndication(ESectorVisualIndication.WASTEDWING) == null)
				{
					// Lowest free ID, so IDs left empty by rejected positions during generation
					// get reused.
					int minimumFreeSectorNumber = this.GetMinimumFreeSectorNumber();
					if (minimumFreeSectorNumber != -1)
					{
						PLSectorInfo plsectorInfo2 = new PLSectorInfo();
						plsectorInfo2.Discovered = false;
						plsectorInfo2.Visited = false;
						this.AllSectorInfos.Add(minimumFreeSectorNumber, plsectorInfo2);
						plsectorInfo2.ID = minimumFreeSectorNumber;
						plsectorInfo2.MySPI = SectorProceduralInfo.Create(this, ref plsectorInfo2, plsectorInfo2.ID);
						plsectorInfo2.FactionStrength = 0.5f;
						// Placed at a fixed offset from sector 0's position, so it always appears
						// beside the starting hub.
						plsectorInfo2.Position = this.AllSectorInfos[0].Position + new Vector3(-0.01f, -0.01f, 0.0075f);
						plsectorInfo2.VisualIndication = ESectorVisualIndication.WASTEDWING;
						plsectorInfo2.Name = "The Wasted Wing";
						plsectorInfo2.MissionSpecificID = 48141;
						plsectorInfo2.MySPI.Faction = 0;
						// The sector is fully filled in before it is sent, since the other clients
						// build their copy from these three calls.
						PLServer.Instance.photonView.RPC("ClientInitialGetSectorData", PhotonTargets.Others, new object[]
						{
							PLServer.StarmapDataFromSector(plsectorInfo2),
							plsectorInfo2.Position
						});
						PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
						{
							plsectorInfo2.ID,
							plsectorInfo2.Name
						});
						PLServer.Instance.photonView.RPC("ClientUpdateMissionID", PhotonTargets.Others, new object[]
						{
							plsectorInfo2.ID,
							plsectorInfo2.MissionSpecificID
						});
					}
				}
			}
			else if (this.m_RandomGenerator.Next(0, 1000) < 2)
			{
				if (this.GetSectorOfVisualIndication(ESectorVisualIndication.EXOTIC4) == null)
				{
					for (int i = 0; i < 2500; i++)
					{
						PLSectorInfo randomSectorInfo = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
						float num = (float)this.m_RandomGenerator.NextDouble() * 0.65f;
						float num2 = 0.35f + num;
						// Same outer band as EXOTIC3, but unscaled: the squared distance must
						// exceed (0.35 + random 0 to 0.65) squared, and the store-clearance radius
						// 0.05 is not scaled either.
						if (randomSectorInfo.Position.sqrMagnitude > num2 * num2 && randomSectorInfo.MySPI.Faction == 1 && randomSectorInfo.VisualIndication == ESectorVisualIndication.NONE && !this.IsSectorOfTypeWithinRange2D((Vector2)randomSectorInfo.Position, 0.05f, ESectorVisualIndication.GENERAL_STORE))
						{
							randomSectorInfo.VisualIndication = ESectorVisualIndication.EXOTIC4;
							randomSectorInfo.Name = "Sylvassi Shop (" + randomSectorInfo.ID + ")";
							PLServer.Instance.photonView.RPC("ClientUpdateSectorData", PhotonTargets.Others, new object[]
							{
								PLServer.StarmapDataFromSector(randomSectorInfo)
							});
							PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
							{
								randomSectorInfo.ID,
								randomSectorInfo.Name
							});
							break;
						}
					}
				}
			}
			else if (this.m_RandomGenerator.Next(0, 1000) < 2)
			{
				if (this.GetSectorOfVisualIndication(ESectorVisualIndication.EXOTIC5) == null)
				{
					for (int j = 0; j < 2500; j++)
					{
						PLSectorInfo randomSectorInfo2 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
						float num3 = (float)this.m_RandomGenerator.NextDouble() * 0.65f;
						float num4 = 0.35f + num3;
						if (randomSectorInfo2.Position.sqrMagnitude > num4 * num4 && randomSectorInfo2.MySPI.Faction == 1 && randomSectorInfo2.VisualIndication == ESectorVisualIndication.NONE && !this.IsSectorOfTypeWithinRange2D((Vector2)randomSectorInfo2.Position, 0.05f, ESectorVisualIndication.GENERAL_STORE))
						{
							randomSectorInfo2.VisualIndication = ESectorVisualIndication.EXOTIC5;
							randomSectorInfo2.Name = "Processor Shop (" + randomSectorInfo2.ID + ")";
							PLServer.Instance.photonView.RPC("ClientUpdateSectorData", PhotonTargets.Others, new object[]
							{
								PLServer.StarmapDataFromSector(randomSectorInfo2)
							});
							PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
							{
								randomSectorInfo2.ID,
								randomSectorInfo2.Name
							});
							break;
						}
					}
				}
			}
			else if (this.m_RandomGenerator.Next(0, 1000) < 2)
			{
				if (this.GetSectorOfVisualIndication(ESectorVisualIndication.EXOTIC6) == null)
				{
					for (int k = 0; k < 2500; k++)
					{
						PLSectorInfo randomSectorInfo3 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
						float num5 = (float)this.m_RandomGenerator.NextDouble() * 0.65f;
						float num6 = 0.35f + num5;
						if (randomSectorInfo3.Position.sqrMagnitude > num6 * num6 && randomSectorInfo3.MySPI.Faction == 1 && randomSectorInfo3.VisualIndication == ESectorVisualIndication.NONE && !this.IsSectorOfTypeWithinRange2D((Vector2)randomSectorInfo3.Position, 0.05f, ESectorVisualIndication.GENERAL_STORE))
						{
							randomSectorInfo3.VisualIndication = ESectorVisualIndication.EXOTIC6;
							randomSectorInfo3.Name = "Virus Shop (" + randomSectorInfo3.ID + ")";
							PLServer.Instance.photonView.RPC("ClientUpdateSectorData", PhotonTargets.Others, new object[]
							{
								PLServer.StarmapDataFromSector(randomSectorInfo3)
							});
							PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
							{
								randomSectorInfo3.ID,
								randomSectorInfo3.Name
							});
							break;
						}
					}
				}
			}
			else if (this.m_RandomGenerator.Next(0, 1000) < 2)
			{
				if (this.GetSectorOfVisualIndication(ESectorVisualIndication.EXOTIC7) == null)
				{
					for (int l = 0; l < 2500; l++)
					{
						PLSectorInfo randomSectorInfo4 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
						float num7 = (float)this.m_RandomGenerator.NextDouble() * 0.65f;
						float num8 = 0.35f + num7;
						if (randomSectorInfo4.Position.sqrMagnitude > num8 * num8 && randomSectorInfo4.MySPI.Faction == 1 && randomSectorInfo4.VisualIndication == ESectorVisualIndication.NONE && !this.IsSectorOfTypeWithinRange2D((Vector2)randomSectorInfo4.Position, 0.05f, ESectorVisualIndication.GENERAL_STORE))
						{
							randomSectorInfo4.VisualIndication = ESectorVisualIndication.EXOTIC7;
							randomSectorInfo4.Name = "Programs Shop (" + randomSectorInfo4.ID + ")";
							PLServer.Instance.photonView.RPC("ClientUpdateSectorData", PhotonTargets.Others, new object[]
							{
								PLServer.StarmapDataFromSector(randomSectorInfo4)
							});
							PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
							{
								randomSectorInfo4.ID,
								randomSectorInfo4.Name
							});
							break;
						}
					}
				}
			}
			else if (this.m_RandomGenerator.Next(0, 1000) < 2)
			{
				if (this.GetSectorOfVisualIndication(ESectorVisualIndication.DEATHSEEKER_COMMANDER) == null)
				{
					for (int m = 0; m < 2500; m++)
					{
						PLSectorInfo randomSectorInfo5 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
						float num9 = (float)this.m_RandomGenerator.NextDouble() * 0.65f;
						float num10 = 0.35f + num9;
						// The commander requires a faction 2 sector; the other shops here require
						// faction 1.
						if (randomSectorInfo5.Position.sqrMagnitude > num10 * num10 && randomSectorInfo5.MySPI.Faction == 2 && randomSectorInfo5.VisualIndication == ESectorVisualIndication.NONE && !this.IsSectorOfTypeWithinRange2D((Vector2)randomSectorInfo5.Position, 0.05f, ESectorVisualIndication.GENERAL_STORE))
						{
							randomSectorInfo5.VisualIndication = ESectorVisualIndication.DEATHSEEKER_COMMANDER;
							PLServer.Instance.photonView.RPC("ClientUpdateSectorData", PhotonTargets.Others, new object[]
							{
								PLServer.StarmapDataFromSector(randomSectorInfo5)
							});
							PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
							{
								randomSectorInfo5.ID,
								randomSectorInfo5.Name
							});
							break;
						}
					}
				}
			}
			else if (this.m_RandomGenerator.Next(0, 1000) < 2)
			{
				if (this.GetSectorOfVisualIndication(ESectorVisualIndication.COMET) == null)
				{
					for (int n = 0; n < 2500; n++)
					{
						PLSectorInfo randomSectorInfo6 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
						float num11 = (float)this.m_RandomGenerator.NextDouble() * 0.65f;
						float num12 = 0.35f + num11;
						if (randomSectorInfo6.Position.sqrMagnitude > num12 * num12 && randomSectorInfo6.MySPI.Faction == 1 && randomSectorInfo6.VisualIndication == ESectorVisualIndication.NONE && !this.IsSectorOfTypeWithinRange2D((Vector2)randomSectorInfo6.Position, 0.05f, ESectorVisualIndication.GENERAL_STORE))
						{
							randomSectorInfo6.VisualIndication = ESectorVisualIndication.COMET;
							randomSectorInfo6.Name = "Comet";
							// Persistent ships are cleared from the sector before its new tag is
							// sent to the other clients.
							PLPersistantEncounterInstance.ClearPSIs(randomSectorInfo6);
							PLServer.Instance.photonView.RPC("ClientUpdateSectorData", PhotonTargets.Others, new object[]
							{
								PLServer.StarmapDataFromSector(randomSectorInfo6)
							});
							PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
							{
								randomSectorInfo6.ID,
								randomSectorInfo6.Name
							});
							break;
						}
					}
				}
			}
			else if (this.m_RandomGenerator.Next(0, 1000) < 2 && !(PLEncounterManager.Instance.PlayerShip == null) && PLEncounterManager.Instance.PlayerShip.FactionID != 5)
			{
				// Requires a player ship whose faction is not 5. If no GWG exists, the NONE,
				// non-faction-4, mission-free sector nearest (0, 5 * scale) becomes it. Two more
				// sectors are then moved to 0.4 and 0.8 above it in y. If one already exists, only
				// its mission ID is reset to -1.
				PLSectorInfo plsectorInfo3 = this.GetSectorOfVisualIndication(ESectorVisualIndication.GWG);
				if (plsectorInfo3 == null)
				{
					PLSectorInfo plsectorInfo4 = null;
					float num13 = float.MaxValue;
					Vector3 vector = new Vector3(0f, this.m_GenGalaxyScale * 5f);
					foreach (int key in this.m_AllSectorInfos.Keys)
					{
						PLSectorInfo plsectorInfo5 = this.m_AllSectorInfos[key];
						if (plsectorInfo5 != null && plsectorInfo5.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo5.MySPI.Faction != 4) && plsectorInfo5.MissionSpecificID == -1)
						{
							// Squared 3D distance to the far target point, computed for every
							// candidate sector over the whole table.
							float num14 = Vector3.SqrMagnitude(plsectorInfo5.Position - vector);
							if (num14 < num13)
							{
								num13 = num14;
								plsectorInfo4 = plsectorInfo5;
							}
						}
					}
					if (plsectorInfo4 != null)
					{
						plsectorInfo4.VisualIndication = ESectorVisualIndication.GWG;
						plsectorInfo4.MySPI.Faction = 1;
						plsectorInfo4.Name = "Grand Warp Gate";
						PLPersistantEncounterInstance.ClearPSIs(plsectorInfo4);
						PLServer.Instance.photonView.RPC("ClientUpdateSectorData", PhotonTargets.Others, new object[]
						{
							PLServer.StarmapDataFromSector(plsectorInfo4)
						});
						PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
						{
							plsectorInfo4.ID,
							plsectorInfo4.Name
						});
					}
					// Read back through the tag lookup, so the anchor is whichever sector holds
					// GWG at this point.
					PLSectorInfo sectorOfVisualIndication = this.GetSectorOfVisualIndication(ESectorVisualIndication.GWG);
					for (int num15 = 0; num15 < 1500; num15++)
					{
						PLSectorInfo plsectorInfo6 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
						if (plsectorInfo6.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo6.MySPI.Faction != 4))
						{
							plsectorInfo6.VisualIndication = ESectorVisualIndication.LCWBATTLE;
							plsectorInfo6.MySPI.Faction = 1;
							plsectorInfo6.Name = "";
							plsectorInfo6.Position = sectorOfVisualIndication.Position + new Vector3(0f, 0.4f);
							PLPersistantEncounterInstance.ClearPSIs(plsectorInfo6);
							PLServer.Instance.photonView.RPC("ClientUpdateSectorData", PhotonTargets.Others, new object[]
							{
								PLServer.StarmapDataFromSector(plsectorInfo6)
							});
							// Moved sectors need an explicit position update; the ID is sent as a
							// short.
							PLServer.Instance.photonView.RPC("ClientUpdateSectorPosition", PhotonTargets.Others, new object[]
							{
								(short)plsectorInfo6.ID,
								plsectorInfo6.Position
							});
							PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
							{
								plsectorInfo6.ID,
								plsectorInfo6.Name
							});
							break;
						}
					}
					for (int num16 = 0; num16 < 1500; num16++)
					{
						PLSectorInfo plsectorInfo7 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
						if (plsectorInfo7.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo7.MySPI.Faction != 4))
						{
							plsectorInfo7.VisualIndication = ESectorVisualIndication.TOPSEC;
							plsectorInfo7.MySPI.Faction = 1;
							plsectorInfo7.Name = "";
							plsectorInfo7.Position = sectorOfVisualIndication.Position + new Vector3(0f, 0.8f);
							PLPersistantEncounterInstance.ClearPSIs(plsectorInfo7);
							PLServer.Instance.photonView.RPC("ClientUpdateSectorData", PhotonTargets.Others, new object[]
							{
								PLServer.StarmapDataFromSector(plsectorInfo7)
							});
							PLServer.Instance.photonView.RPC("ClientUpdateSectorPosition", PhotonTargets.Others, new object[]
							{
								(short)plsectorInfo7.ID,
								plsectorInfo7.Position
							});
							PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
							{
								plsectorInfo7.ID,
								plsectorInfo7.Name
							});
							break;
						}
					}
				}
				else
				{
					plsectorInfo3.MissionSpecificID = -1;
				}
			}
			else if (this.m_RandomGenerator.Next(0, 1000) < 2 && !this.coroutineCreateSpaceScrapyards_inprogress)
			{
				if (this.GetSectorOfVisualIndication(ESectorVisualIndication.SPACE_SCRAPYARD) == null)
				{
					base.StartCoroutine(this.CreateSpaceScrapyards());
				}
			}
			else if (this.m_RandomGenerator.Next(0, 1000) < 2 && this.GetSectorOfVisualIndication(ESectorVisualIndication.BANDIT_BASE_1) == null)
			{
				// The bandit base takes the first NONE sector outside faction 4 within 1500 picks
				// and gets a generated name, mission ID 68 and HasPlanet.
				for (int num17 = 0; num17 < 1500; num17++)
				{
					PLSectorInfo plsectorInfo8 = this.GetRandomSectorInfo(this.m_RandomGenerator.Next());
					if (plsectorInfo8.VisualIndication == ESectorVisualIndication.NONE && (plsectorInfo8.MySPI.Faction != 4))
					{
						plsectorInfo8.VisualIndication = ESectorVisualIndication.BANDIT_BASE_1;
						plsectorInfo8.Name = this.StarNameGenerator.GetName(this.m_Seed + plsectorInfo8.ID) + " Sys (" + plsectorInfo8.ID + ")";
						plsectorInfo8.MissionSpecificID = 68;
						PLPersistantEncounterInstance.ClearPSIs(plsectorInfo8);
						if (plsectorInfo8.MySPI == null)
						{
							break;
						}
						plsectorInfo8.MySPI.HasPlanet = true;
						break;
					}
				}
			}
		}
		// This flag means only "no abyss ship", regardless of the master-client and setup checks
		// above, which UpdateRaceSectors performs itself.
		if (flag)
		{
			this.UpdateRaceSectors();
		}
	}

	/// <summary>
	/// Adds round(3 * scalar) scrapyard sectors at new IDs, each in faction 1 and sent to the other
	/// clients, one per frame. Vector3.zero from GetNewSpaceScrapyardPosition means no clear spot
	/// was found, and the coroutine retries once per frame. frames is shared by all yards and also
	/// counts each yard, so one 1000-frame budget covers the whole run.
	/// </summary>
	private IEnumerator CreateSpaceScrapyards()
	{
		this.coroutineCreateSpaceScrapyards_inprogress = true;
		int frames = 0;
		int numYardsToCreate = Mathf.RoundToInt(3f * this.GenerationSettings.SecTypeScalar_Scrapyard);
		for (int i = 0; i < numYardsToCreate; i++, frames++)
		{
			Vector3 vector = this.GetNewSpaceScrapyardPosition(5);
			while (vector == Vector3.zero && frames < 1000)
			{
				yield return 0;
				int num = frames;
				frames = num + 1;
				vector = this.GetNewSpaceScrapyardPosition(5);
			}
			// A -1 ID means the table is full, and this yard is skipped.
			int minimumFreeSectorNumber = this.GetMinimumFreeSectorNumber();
			if (minimumFreeSectorNumber != -1)
			{
				PLSectorInfo plsectorInfo = new PLSectorInfo();
				plsectorInfo.Discovered = false;
				plsectorInfo.Visited = false;
				this.AllSectorInfos.Add(minimumFreeSectorNumber, plsectorInfo);
				plsectorInfo.ID = minimumFreeSectorNumber;
				plsectorInfo.MySPI = SectorProceduralInfo.Create(this, ref plsectorInfo, plsectorInfo.ID);
				plsectorInfo.FactionStrength = 0.5f;
				plsectorInfo.Position = vector;
				plsectorInfo.VisualIndication = ESectorVisualIndication.SPACE_SCRAPYARD;
				plsectorInfo.Name = "Scrapyard";
				plsectorInfo.MySPI.Faction = 1;
				PLServer.Instance.photonView.RPC("ClientInitialGetSectorData", PhotonTargets.Others, new object[]
				{
					PLServer.StarmapDataFromSector(plsectorInfo),
					plsectorInfo.Position
				});
			}
			yield return 0;
		}
		// Cleared only after the last yard, so Update cannot start another run in between.
		this.coroutineCreateSpaceScrapyards_inprogress = false;
		yield break;
	}

	/// <summary>
	/// Picks a random faction 1 sector and offsets it along a random unit direction with y halved,
	/// at a length of 0.015 to 0.045. The first offset with no registered sector within 0.015 in
	/// the plane wins; after tries failures the method returns Vector3.zero as its failure marker.
	/// </summary>
	private Vector3 GetNewSpaceScrapyardPosition(int tries = 5)
	{
		for (int i = 0; i < tries; i++)
		{
			Vector3 b = this.GetRandomSectorInfoOfFaction(this.m_RandomGenerator.Next(), 1).Position + Vector3.Scale(this.m_RandomGenerator.OnUnitSphere(), new Vector3(1f, 0.5f, 1f)) * this.m_RandomGenerator.Next(0.015f, 0.045f);
			if (!this.IsSectorWithinRange2D(new Vector2(b.x, b.y), 0.015f))
			{
				return b;
			}
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Once the galaxy is set up on the master client, a rare draw checks whether a RACING_SECTOR
	/// exists. If not, and warp stations exist, it picks a storm centre 0.08 to 0.1 * scale from a
	/// random station, flattened to z = 0. It retries up to 400 times for a spot with no sector
	/// within a random 0.07 to 0.08. Three race sectors are then built around the centre, each
	/// retried up to 200 times for 0.03 clearance, given the lowest free ID, added to the table and
	/// sent to the other clients. When every retry fails, the last tried position is kept.
	/// </summary>
	private void UpdateRaceSectors()
	{
		if (PLServer.Instance == null)
		{
			return;
		}
		if (this.m_RandomGenerator.Next(0, 1000) < 2 && PhotonNetwork.isMasterClient && this.IsFullySetup)
		{
			PLSectorInfo plsectorInfo = null;
			List<PLSectorInfo> list = new List<PLSectorInfo>();
			foreach (PLSectorInfo plsectorInfo2 in this.m_AllSectorInfos.Values)
			{
				if (plsectorInfo2 != null)
				{
					if (plsectorInfo2.VisualIndication == ESectorVisualIndication.RACING_SECTOR)
					{
						plsectorInfo = plsectorInfo2;
					}
					else if (plsectorInfo2.VisualIndication == ESectorVisualIndication.WARP_NETWORK_STATION)
					{
						list.Add(plsectorInfo2);
					}
				}
			}
			if (plsectorInfo == null && list.Count > 0)
			{
				int num;
				for (num = 0; num < 400; num++)
				{
					// The offset is scaled by galaxy scale but includes z from the unit sphere,
					// which the next line then zeroes.
					this.StormPosition = list[this.m_RandomGenerator.Next(0, list.Count)].Position + this.m_RandomGenerator.OnUnitSphere() * this.m_RandomGenerator.Next(0.08f, 0.1f) * this.GenGalaxyScale;
					this.StormPosition.z = 0f;
					if (!this.IsSectorWithinRange2D(new Vector2(this.StormPosition.x, this.StormPosition.y), this.m_RandomGenerator.Next(0.07f, 0.08f)))
					{
						break;
					}
				}
				plsectorInfo = new PLSectorInfo();
				plsectorInfo.VisualIndication = ESectorVisualIndication.RACING_SECTOR;
				for (num = 0; num < 200; num++)
				{
					plsectorInfo.Position = this.StormPosition + this.m_RandomGenerator.OnUnitSphere() * 0.035f;
					if (!this.IsSectorWithinRange2D(new Vector2(plsectorInfo.Position.x, plsectorInfo.Position.y), 0.03f))
					{
						break;
					}
				}
				// The ID is taken right before each Add, so the three new sectors get three
				// different IDs.
				plsectorInfo.ID = this.GetMinimumFreeSectorNumber();
				plsectorInfo.MySPI = SectorProceduralInfo.Create(this, ref plsectorInfo, plsectorInfo.ID);
				plsectorInfo.MySPI.Faction = 1;
				plsectorInfo.Name = "Dutain's Garage";
				this.m_AllSectorInfos.Add(plsectorInfo.ID, plsectorInfo);
				PLServer.Instance.photonView.RPC("ClientInitialGetSectorData", PhotonTargets.Others, new object[]
				{
					PLServer.StarmapDataFromSector(plsectorInfo),
					plsectorInfo.Position
				});
				PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
				{
					plsectorInfo.ID,
					plsectorInfo.Name
				});
				PLSectorInfo plsectorInfo3 = new PLSectorInfo();
				plsectorInfo3.VisualIndication = ESectorVisualIndication.RACING_SECTOR_2;
				for (num = 0; num < 200; num++)
				{
					plsectorInfo3.Position = this.StormPosition + this.m_RandomGenerator.OnUnitSphere() * 0.035f;
					if (!this.IsSectorWithinRange2D(new Vector2(plsectorInfo3.Position.x, plsectorInfo3.Position.y), 0.03f))
					{
						break;
					}
				}
				plsectorInfo3.ID = this.GetMinimumFreeSectorNumber();
				plsectorInfo3.MySPI = SectorProceduralInfo.Create(this, ref plsectorInfo3, plsectorInfo3.ID);
				plsectorInfo3.MySPI.Faction = 1;
				plsectorInfo3.Name = "W.D. Station 41X";
				this.m_AllSectorInfos.Add(plsectorInfo3.ID, plsectorInfo3);
				PLServer.Instance.photonView.RPC("ClientInitialGetSectorData", PhotonTargets.Others, new object[]
				{
					PLServer.StarmapDataFromSector(plsectorInfo3),
					plsectorInfo3.Position
				});
				PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
				{
					plsectorInfo3.ID,
					plsectorInfo3.Name
				});
				PLSectorInfo plsectorInfo4 = new PLSectorInfo();
				plsectorInfo4.VisualIndication = ESectorVisualIndication.RACING_SECTOR_3;
				for (num = 0; num < 200; num++)
				{
					// The third sector sits much closer to the centre, at 0.01 rather than 0.035.
					plsectorInfo4.Position = this.StormPosition + this.m_RandomGenerator.OnUnitSphere() * 0.01f;
					if (!this.IsSectorWithinRange2D(new Vector2(plsectorInfo4.Position.x, plsectorInfo4.Position.y), 0.03f))
					{
						break;
					}
				}
				plsectorInfo4.ID = this.GetMinimumFreeSectorNumber();
				plsectorInfo4.MySPI = SectorProceduralInfo.Create(this, ref plsectorInfo4, plsectorInfo4.ID);
				plsectorInfo4.MySPI.Faction = 1;
				plsectorInfo4.Name = "The Ion Port";
				this.m_AllSectorInfos.Add(plsectorInfo4.ID, plsectorInfo4);
				PLServer.Instance.photonView.RPC("ClientInitialGetSectorData", PhotonTargets.Others, new object[]
				{
					PLServer.StarmapDataFromSector(plsectorInfo4),
					plsectorInfo4.Position
				});
				PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
				{
					plsectorInfo4.ID,
					plsectorInfo4.Name
				});
			}
		}
	}

	/// <summary>
	/// Applies a texture after two end-of-frame waits. It toggles the texture and its parent
	/// UIPanel off and on and rebuilds draw calls to force a refresh. The parent must carry a
	/// UIPanel. If the texture object is gone by then, nothing happens.
	/// </summary>
	public IEnumerator DelayedTextureUpdate(UITexture inUITexture, Texture2D inTexture2D)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		UITexture rt = inUITexture;
		if (rt != null)
		{
			rt.mainTexture = inTexture2D;
			rt.enabled = false;
			rt.enabled = true;
			rt.MarkAsChanged();
			UIPanel component = rt.transform.parent.GetComponent<UIPanel>();
			component.enabled = false;
			component.enabled = true;
			component.Refresh();
			component.RebuildAllDrawCalls();
		}
		yield break;
	}

	public GameObject WarpRangeCircleGO;

	public GameObject PlayerTriangleGO;

	public Texture2D Tex_Star_Far_Discovered;

	public Texture2D Tex_Star_Far_Close;

	public Texture2D Tex_Star_Far_Discovered_Visited;

	public Texture2D Tex_Star_Far_Close_Visited;

	public GameObject UIRoot;

	public UIPanel UIRootPanel;

	public GameObject SectorMarkerPrefab;

	public GameObject StarmapPanelPrefab;

	public PLStarmapCamera m_StarmapCamera;

	public Camera m_Camera;

	public float GalaxyScale = 25f;

	/// <summary>
	/// Generation progress from 0 up to about 1, added to by each stage; set straight to 1 for ship
	/// type 15.
	/// </summary>
	public float PercentSetupCompleted;

	/// <summary>
	/// Settings of the current generation; Setup replaces them with the settings passed in or fresh
	/// defaults.
	/// </summary>
	public PLGalaxy_GenerationSettings GenerationSettings = new PLGalaxy_GenerationSettings();

	public PLGalaxy_GenerationSettings DefaultGenSettings = new PLGalaxy_GenerationSettings();

	/// <summary>
	/// Switched to hard mode in Start.
	/// </summary>
	public PLGalaxy_GenerationSettings VeteranGenSettings = new PLGalaxy_GenerationSettings();

	public UILabel SectorInfoLabel;

	public Color[] FactionColors;

	private bool mouseUpFrame;

	private Vector3 mousePosition = default(Vector3);

	private int m_NumberOfSectors;

	private PLRand m_RandomGenerator;

	/// <summary>
	/// Set false at the start of Setup and true only at the end of generation, or at once for ship
	/// type 15. Update's late events wait for it.
	/// </summary>
	public bool IsFullySetup;

	/// <summary>
	/// Centre of the race sector cluster, kept after UpdateRaceSectors places it.
	/// </summary>
	public Vector3 StormPosition;

	private bool coroutineCreateSpaceScrapyards_inprogress;

	/// <summary>
	/// -1 until Setup assigns a seed.
	/// </summary>
	private int m_Seed = -1;

	private PLMarkovStringGenerator m_StarNameGenerator;

	private float m_GenGalaxyScale = 1f;

	/// <summary>
	/// Shared by all generation passes; it must be cleared together with GalaxyGridCells, as
	/// ClearSectors does.
	/// </summary>
	private Dictionary<int, PLSectorInfo> m_AllSectorInfos = new Dictionary<int, PLSectorInfo>();

	private List<UIPanel> m_AllStarmapPanels = new List<UIPanel>();

	private List<PLFactionInfo> m_AllFactions = new List<PLFactionInfo>();

	/// <summary>
	/// Side length of the panel grid used by GetPanelIDForSectorID.
	/// </summary>
	private int numSide = 13;

	/// <summary>
	/// Spatial index keyed by GetCellIDForPos. It holds only sectors passed through
	/// GetGridCellForSector, which generation does for each sector from ID 1 on.
	/// </summary>
	private Dictionary<uint, PLGalaxy.GalaxyGridCell> GalaxyGridCells = new Dictionary<uint, PLGalaxy.GalaxyGridCell>();

	/// <summary>
	/// Scales path costs; see the cost example in GetPathToSector_CustomRangeAndLimits.
	/// </summary>
	private float HWeight = 0.01f;

	private int DepthCounter;

	/// <summary>
	/// Cleared by Reset and set when Update has to create a missing encounter.
	/// </summary>
	public bool completedDistressSignalSetup;

	/// <summary>
	/// One 0.2 by 0.2 cell of the spatial index: the rect used for circle tests and the sectors
	/// registered in it.
	/// </summary>
	public class GalaxyGridCell
	{
		public Rect Rect;

		public List<PLSectorInfo> SectorsInGridCell = new List<PLSectorInfo>();

		public List<PLGalaxy.GalaxyGridCell> NeighboringGridCells = new List<PLGalaxy.GalaxyGridCell>();
	}
}
