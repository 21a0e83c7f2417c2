/*
 * Holds the state of one galaxy sector: position, neighbours, faction data, UI elements and search
 * bookkeeping. The networked properties stamp LastChangedOnServerTime only when their value
 * actually changes. IsThisSectorWithinPlayerWarpRange measures the planar distance from the
 * current sector against the player ship's warp range.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLSectorInfo
{
	public int ID;

	public SectorProceduralInfo MySPI;

	public float IconSize;

	public int Type;

	public string Name;

	public int BiscuitsSoldCounter;

	public UILabel Label;

	public UITexture Texture;

	public UITexture FactionRing;

	public bool Hidden;

	public bool LockedToFaction;

	public float LastCalculatedSectorStength;

	public bool HadAllFriendlyNeighborsLastCheck;

	public int MissionSpecificID = -1;

	public float FactionStrength = 1f;

	private Vector3 m_Position;

	public PLSectorInfo ParentSector;

	public PLGalaxy.GalaxyGridCell GridCell;

	public List<PLSectorInfo> Neighbors = new List<PLSectorInfo>();

	public List<PLSectorInfo> Cached_NearbyCells_FactionSpread;

	public List<PLSectorInfo> Cached_NearbyCells_Frontlines;

	public bool DistressSignalActive;

	/// <summary>
	/// Set from Time.time by the setters below and by ServerSetChanged. It marks when this sector
	/// last changed.
	/// </summary>
	public float LastChangedOnServerTime;

	public bool m_IsPartOfLongRangeWarpNetwork;

	public bool Discovered;

	public ESectorVisualIndication m_VisualIndication;

	public bool m_Visited;

	public float FCost;

	public float GCost;

	public float HCost;

	public NodeCategory Category;

	public NodeDestType DestType;

	public PLSectorInfo SearchParentNode;

	public Vector3 Position
	{
		get
		{
			return m_Position;
		}
		set
		{
			m_Position = value;
		}
	}

	public bool IsPartOfLongRangeWarpNetwork
	{
		get
		{
			return m_IsPartOfLongRangeWarpNetwork;
		}
		set
		{
			// Assigning the same value leaves the timestamp untouched, so only real changes are
			// stamped.
			if (m_IsPartOfLongRangeWarpNetwork != value)
			{
				LastChangedOnServerTime = Time.time;
				m_IsPartOfLongRangeWarpNetwork = value;
			}
		}
	}

	public ESectorVisualIndication VisualIndication
	{
		get
		{
			return m_VisualIndication;
		}
		set
		{
			if (m_VisualIndication != value)
			{
				LastChangedOnServerTime = Time.time;
				m_VisualIndication = value;
			}
		}
	}

	public bool Visited
	{
		get
		{
			return m_Visited;
		}
		set
		{
			if (m_Visited != value)
			{
				LastChangedOnServerTime = Time.time;
				m_Visited = value;
			}
		}
	}

	/// <summary>
	/// Stamps a change for edits that bypass the property setters.
	/// </summary>
	public void ServerSetChanged()
	{
		LastChangedOnServerTime = Time.time;
	}

	public void ClearAndRemovePSIs()
	{
		PLPersistantEncounterInstance.ClearPSIs(this);
	}

	public bool IsThisSectorWithinPlayerWarpRange()
	{
		// Falls back to the academy ship when no player ship exists. The method returns false if
		// neither ship exists or there is no current sector.
		PLShipInfo playerShip = PLEncounterManager.Instance.PlayerShip;
		if (playerShip == null)
		{
			playerShip = PLAcademyShipInfo.Instance;
		}
		if (playerShip == null || PLServer.GetCurrentSector() == null)
		{
			return false;
		}
		Vector3 vector = Position - PLServer.GetCurrentSector().Position;
		// The Z axis is ignored, so only the XY-plane distance counts.
		vector.z = 0f;
		// The comparison is strict and squared. For example, with warp range 10 and an offset of
		// (6, 8, 5), Z is dropped, giving 100, and 100 is not less than 100, so the result is
		// false.
		if (Vector3.SqrMagnitude(vector) < playerShip.MyStats.WarpRange * playerShip.MyStats.WarpRange)
		{
			return true;
		}
		return false;
	}
}
