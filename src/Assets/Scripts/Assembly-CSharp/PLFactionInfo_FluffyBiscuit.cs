/*
 * Fluffy Biscuit faction (ID 3): with both spread factors zero, IterateGalaxy never grows it; it
 * only holds 15 locked seeds per unit of galaxy scale, each at strength 30, on random free
 * sectors.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class PLFactionInfo_FluffyBiscuit : PLFactionInfo
{
	public override void Setup(PLGalaxy inGalaxy)
	{
		base.Setup(inGalaxy);
		m_FactionAI_Initial_GalaxySpreadFactor = 0f;
		m_FactionAI_Initial_GalaxySpreadLimit = 0.02f;
		factionAI_Continuous_GalaxySpreadFactor = 0f;
		FactionID = 3;
	}

	public override IEnumerator LateSetFactionStartingPoint()
	{
		yield break;
	}

	public override void CreateStartingPoints(int inSeed)
	{
		int startCount = Mathf.RoundToInt(15f * m_Galaxy.GenGalaxyScale);
		for (int i = 0; i < startCount; i++)
		{
			for (int j = 0; j < 300; j++)
			{
				PLSectorInfo randomFreeSectorInfo = GetRandomFreeSectorInfo(inSeed + j);
				if (randomFreeSectorInfo != null)
				{
					randomFreeSectorInfo.MySPI.Faction = FactionID;
					randomFreeSectorInfo.FactionStrength = 30f;
					// Locked, so rival spread can't take them.
					randomFreeSectorInfo.LockedToFaction = true;
					StartingPoints.Add(randomFreeSectorInfo);
					break;
				}
			}
		}
	}
}
