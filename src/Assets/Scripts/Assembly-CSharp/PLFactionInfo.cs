/*
 * Base galaxy faction: stores an ID, spread tuning and starting sectors, and grows territory by
 * claiming nearby sectors. Subclasses call Setup, place seeds in CreateStartingPoints, may pick a
 * start in LateSetFactionStartingPoint, and spread through the IterateGalaxy coroutine, where
 * ShouldTakeSector weighs local strength on both sides. Ownership lives on the galaxy's
 * PLSectorInfo objects, with faction -1 meaning unowned.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class PLFactionInfo
{
	private static int InternalFactionIDCounter;

	protected int m_FactionID;

	protected string m_FactionName;

	protected float m_FactionAI_Initial_GalaxySpreadFactor;

	protected float m_FactionAI_Initial_GalaxySpreadLimit;

	protected float factionAI_Continuous_GalaxySpreadFactor;

	protected float m_FactionAI_Continuous_GalaxySpreadLimit;

	private float m_FactionStrength;

	public float LastPercent;

	public float CurrentPercent;

	public float AvgSectorFactionStrength;

	public float PercentDelta;

	protected PLGalaxy m_Galaxy;

	public List<PLSectorInfo> StartingPoints = new List<PLSectorInfo>();

	/// <summary>
	/// Bumped on each IterateGalaxy call so every pass uses a new random sequence.
	/// </summary>
	private int InterationCounter;

	public float FactionStrength
	{
		get
		{
			return m_FactionStrength;
		}
		set
		{
			m_FactionStrength = value;
		}
	}

	/// <summary>
	/// True only for IDs 0, 2 and 4.
	/// </summary>
	public bool Faction_ShouldAttemptToSpread()
	{
		if (FactionID != 0 && FactionID != 2)
		{
			return FactionID == 4;
		}
		return true;
	}

	public int GetNumSectors()
	{
		int count = 0;
		foreach (PLSectorInfo sector in m_Galaxy.AllSectorInfos.Values)
		{
			if (sector != null && sector.MySPI.Faction == m_FactionID)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Defaults with ID -1; subclasses call this first and then overwrite, so their values win.
	/// </summary>
	public virtual void Setup(PLGalaxy inGalaxy)
	{
		m_FactionAI_Initial_GalaxySpreadFactor = 0.1f;
		m_FactionAI_Initial_GalaxySpreadLimit = 0.25f;
		FactionAI_Continuous_GalaxySpreadFactor = 0.1f;
		m_FactionAI_Continuous_GalaxySpreadLimit = 0.4f;
		m_FactionID = -1;
		m_Galaxy = inGalaxy;
	}

	/// <summary>
	/// Up to 200 random tries for an unowned sector with no visual marker; null if all miss. The
	/// seeded overload below uses seeds inSeed to inSeed+199.
	/// </summary>
	protected PLSectorInfo GetRandomFreeSectorInfo()
	{
		for (int i = 0; i < 200; i++)
		{
			PLSectorInfo randomSectorInfo = m_Galaxy.GetRandomSectorInfo(Random.Range(0, 500000));
			if (randomSectorInfo != null && randomSectorInfo.MySPI.Faction == -1 && randomSectorInfo.VisualIndication == ESectorVisualIndication.NONE)
			{
				return randomSectorInfo;
			}
		}
		return null;
	}

	protected PLSectorInfo GetRandomFreeSectorInfo(int inSeed)
	{
		for (int i = 0; i < 200; i++)
		{
			PLSectorInfo randomSectorInfo = m_Galaxy.GetRandomSectorInfo(inSeed + i);
			if (randomSectorInfo != null && randomSectorInfo.MySPI.Faction == -1 && randomSectorInfo.VisualIndication == ESectorVisualIndication.NONE)
			{
				return randomSectorInfo;
			}
		}
		return null;
	}

	public virtual void CreateStartingPoints(int inSeed)
	{
	}

	/// <summary>
	/// Scores each owned sector by same-faction neighbours times (1 + 0.1 × its strength), e.g. 8
	/// at strength 5 gives 12, and starts from the strictly best; ties keep the first, and no
	/// positive score means no start.
	/// </summary>
	public virtual IEnumerator LateSetFactionStartingPoint()
	{
		PLSectorInfo bestStartSector = null;
		int numCloseFactionSectorsMax = 0;
		int loops = 0;
		foreach (PLSectorInfo sector in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
		{
			if (sector != null && sector.MySPI != null && sector.MySPI.Faction == FactionID)
			{
				int closeCount = 0;
				List<PLSectorInfo> nearbySectors = PLGlobal.Instance.Galaxy.GridSearch_FindSectorsWithinRange(sector.Position, 0.004225f, sector);
				for (int i = 0; i < nearbySectors.Count; i++)
				{
					PLSectorInfo nearbySector = nearbySectors[i];
					if (nearbySector != null && nearbySector.MySPI != null && nearbySector.MySPI.Faction == FactionID)
					{
						closeCount++;
					}
				}
				closeCount = Mathf.RoundToInt((float)closeCount * (1f + sector.FactionStrength * 0.1f));
				if (closeCount > numCloseFactionSectorsMax)
				{
					bestStartSector = sector;
					numCloseFactionSectorsMax = closeCount;
				}
				if (++loops % 250 == 0)
				{
					yield return 0;
				}
			}
		}
		if (bestStartSector != null)
		{
			SetupStartingPoint(bestStartSector);
		}
	}

	public virtual void SetupStartingPoint(PLSectorInfo inSectorInfo)
	{
		inSectorInfo.LockedToFaction = true;
		StartingPoints.Add(inSectorInfo);
	}

	/// <summary>
	/// Seeded from faction ID, galaxy seed and call counter. Continuous passes visit a sparse
	/// random subset and yield; initial setup visits every sector without yielding.
	/// </summary>
	public virtual IEnumerator IterateGalaxy(PLFactionInfo iterationPartner, bool InitialSetup)
	{
		PLRand rand = new PLRand(FactionID * 100000 + m_Galaxy.Seed + InterationCounter++);
		_ = m_Galaxy.AllSectorInfos.Count;
		float spreadFactor = FactionAI_Continuous_GalaxySpreadFactor;
		if (InitialSetup)
		{
			spreadFactor = m_FactionAI_Initial_GalaxySpreadFactor;
		}
		// A zero spread factor disables this mode.
		if (spreadFactor == 0f)
		{
			yield break;
		}
		PLSectorInfo curSectorCached = PLServer.GetCurrentSector();
		float topLevelSpreadChanceThisLoop = 0.1f;
		float nearDist = 0.006f;
		int sectorsToSkip = 0;
		int subSectorsProcessedThisFrame = 0;
		foreach (PLSectorInfo mySector in m_Galaxy.AllSectorInfos.Values)
		{
			if (!InitialSetup)
			{
				if (sectorsToSkip > 0)
				{
					sectorsToSkip--;
					continue;
				}
				// Skips a random run of following sectors, bounds 0 and 200, after each one
				// examined.
				sectorsToSkip = rand.Next(0, 200);
			}
			// Spread roll chance is 0.1 + 0.4 × clamp01(spreadFactor), e.g. 0.11 at 0.025; sectors
			// flagged as surrounded by ShouldTakeSector are skipped.
			if (mySector == null || mySector.MySPI.Faction != m_FactionID || mySector.HadAllFriendlyNeighborsLastCheck || !(rand.NextFloat() < topLevelSpreadChanceThisLoop + Mathf.Clamp01(spreadFactor) * 0.4f))
			{
				continue;
			}
			// The neighbour list is cached and rebuilt on a 10% roll.
			if (mySector.Cached_NearbyCells_FactionSpread == null || rand.NextFloat() < 0.1f)
			{
				mySector.Cached_NearbyCells_FactionSpread = PLGlobal.Instance.Galaxy.GridSearch_FindSectorsWithinRange(mySector.Position, nearDist, mySector);
			}
			foreach (PLSectorInfo otherSector in mySector.Cached_NearbyCells_FactionSpread)
			{
				bool canTake;
				// Mission or marked sectors are off limits, except that faction 4 may take
				// graveyards, mine fields and nebulae.
				if (otherSector != null && otherSector.MissionSpecificID == -1)
				{
					canTake = otherSector.VisualIndication == ESectorVisualIndication.NONE;
					if (FactionID == 4)
					{
						canTake |= otherSector.VisualIndication == ESectorVisualIndication.GRAVEYARD;
						canTake |= otherSector.VisualIndication == ESectorVisualIndication.MINE_FIELD;
						canTake |= otherSector.VisualIndication == ESectorVisualIndication.NEBULA;
						canTake |= otherSector.VisualIndication == ESectorVisualIndication.GREEN_NEBULA;
					}
				}
				else
				{
					canTake = false;
				}
				// Never the current sector, locked sectors, its own sectors or faction 4's.
				if (otherSector != null && otherSector != curSectorCached && !otherSector.LockedToFaction && canTake && otherSector.MySPI.Faction != m_FactionID && otherSector.MySPI.Faction != 4 && ShouldTakeSector(mySector, otherSector, iterationPartner, spreadFactor, rand))
				{
					otherSector.MySPI.Faction = m_FactionID;
					otherSector.LastChangedOnServerTime = Time.time;
					OnSectorAcquired(otherSector);
					// A first capture makes mySector its own root and a starting point; captured
					// sectors inherit that root.
					if (mySector.ParentSector == null)
					{
						mySector.ParentSector = mySector;
						StartingPoints.Add(mySector);
					}
					otherSector.ParentSector = mySector.ParentSector;
				}
				// Counts neighbour checks, not captures.
				if (!InitialSetup && ++subSectorsProcessedThisFrame > 500)
				{
					subSectorsProcessedThisFrame = 0;
					yield return 0;
				}
			}
		}
	}

	protected virtual void OnSectorAcquired(PLSectorInfo inSector)
	{
		PLEncounterManager.Instance.ClearPersistantEncounterInstanceForSector(inSector.ID);
	}

	/// <summary>
	/// Each neighbour adds FactionStrength × clamp01(1 − 50 × d²) in the XY plane, measured from
	/// otherSector for the defender's side and from mySector for ours; d² 0.01 gives half weight,
	/// 0.02 or more none. Unowned targets are always taken.
	/// </summary>
	private bool ShouldTakeSector(PLSectorInfo mySector, PLSectorInfo otherSector, PLFactionInfo otherFaction, float spreadFactor, PLRand rand)
	{
		float otherStrength = 0f;
		float myStrength = 0f;
		float friendlyNeighborStrength = 0f;
		foreach (PLSectorInfo nearbySector in mySector.Cached_NearbyCells_FactionSpread)
		{
			// Clears the surrounded flag on differing neighbours so they get rolled again.
			if (mySector.MySPI.Faction != nearbySector.MySPI.Faction)
			{
				nearbySector.HadAllFriendlyNeighborsLastCheck = false;
			}
			if (nearbySector.MySPI.Faction == otherSector.MySPI.Faction)
			{
				Vector3 offset = nearbySector.Position - otherSector.Position;
				offset.z = 0f;
				float distSqr = Vector3.SqrMagnitude(offset);
				otherStrength += Mathf.Clamp01(1f - distSqr * 50f) * nearbySector.FactionStrength;
			}
			else if (nearbySector.MySPI.Faction == mySector.MySPI.Faction)
			{
				Vector3 myOffset = nearbySector.Position - mySector.Position;
				myOffset.z = 0f;
				float myDistSqr = Vector3.SqrMagnitude(myOffset);
				float strength = Mathf.Clamp01(1f - myDistSqr * 50f) * nearbySector.FactionStrength;
				myStrength += strength;
				if (nearbySector != mySector)
				{
					friendlyNeighborStrength += strength;
				}
			}
		}
		// Surrounded when friends outweigh rivals by over 20; IterateGalaxy then skips the sector.
		mySector.HadAllFriendlyNeighborsLastCheck = friendlyNeighborStrength - otherStrength > 20f;
		// Mission sectors count 25 times on either side.
		if (otherSector.MissionSpecificID != -1)
		{
			otherStrength *= 25f;
		}
		if (mySector.MissionSpecificID != -1)
		{
			myStrength *= 25f;
		}
		// Faction 4 gets 1.1 + 0.02 per processed chaos level, times 1.25 against faction 1;
		// others get 1.1 against faction 1.
		if (FactionID == 4)
		{
			if (PLServer.Instance != null)
			{
				myStrength *= 1.1f + (float)PLServer.Instance.GetProcessedChaosLevel() * 0.02f;
			}
			if (otherFaction.FactionID == 1)
			{
				myStrength *= 1.25f;
			}
		}
		else if (otherFaction.FactionID == 1)
		{
			myStrength *= 1.1f;
		}
		// Galaxy scale 2 gives × 1.06.
		myStrength *= 1f + (m_Galaxy.GenGalaxyScale - 1f) * 0.06f;
		otherSector.LastCalculatedSectorStength = otherStrength;
		mySector.LastCalculatedSectorStength = myStrength;
		// Fails when the defender's strength times a random factor between 1 and 1.75 beats ours
		// times (1 + spreadFactor).
		if (otherStrength * rand.Next(1f, 1.75f) > myStrength * (1f + spreadFactor) && otherSector.MySPI.Faction != -1)
		{
			return false;
		}
		return true;
	}

	public float FactionAI_Initial_GalaxySpreadLimit
	{
		get
		{
			return m_FactionAI_Initial_GalaxySpreadLimit;
		}
		set
		{
			m_FactionAI_Initial_GalaxySpreadLimit = value;
		}
	}

	public float FactionAI_Continuous_GalaxySpreadLimit
	{
		get
		{
			return m_FactionAI_Continuous_GalaxySpreadLimit;
		}
		set
		{
			m_FactionAI_Continuous_GalaxySpreadLimit = value;
		}
	}

	public int FactionID
	{
		get
		{
			return m_FactionID;
		}
		set
		{
			m_FactionID = value;
		}
	}

	public float FactionAI_Continuous_GalaxySpreadFactor
	{
		get
		{
			return factionAI_Continuous_GalaxySpreadFactor;
		}
		set
		{
			factionAI_Continuous_GalaxySpreadFactor = value;
		}
	}
}
