/*
 * Gentlemen faction (ID 1): spreads only during initial setup, since its continuous spread factor
 * is zero. It seeds 5 starts per unit of galaxy scale anywhere in the galaxy, each claiming
 * unowned sectors close by, and its chosen start is marked and named but not locked.
 */
using Pathfinding;
using UnityEngine;

public class PLFactionInfo_Gentlemen : PLFactionInfo
{
	public override void Setup(PLGalaxy inGalaxy)
	{
		base.Setup(inGalaxy);
		m_FactionAI_Initial_GalaxySpreadFactor = 0.15f;
		m_FactionAI_Initial_GalaxySpreadLimit = 0.15f;
		FactionAI_Continuous_GalaxySpreadFactor = 0f;
		FactionID = 1;
	}

	/// <summary>
	/// Unlike the base, leaves LockedToFaction unset, so rival spread can still take this start.
	/// </summary>
	public override void SetupStartingPoint(PLSectorInfo inSectorInfo)
	{
		inSectorInfo.VisualIndication = ESectorVisualIndication.GENTLEMEN_START;
		inSectorInfo.Name = "A.O.G. Hideout";
		StartingPoints.Add(inSectorInfo);
	}

	public override void CreateStartingPoints(int inSeed)
	{
		int startCount = Mathf.RoundToInt(5f * m_Galaxy.GenGalaxyScale);
		for (int i = 0; i < startCount; i++)
		{
			for (int j = 0; j < 250; j++)
			{
				PLSectorInfo randomFreeSectorInfo = GetRandomFreeSectorInfo(inSeed + j);
				if (randomFreeSectorInfo != null)
				{
					randomFreeSectorInfo.MySPI.Faction = FactionID;
					StartingPoints.Add(randomFreeSectorInfo);
					{
						foreach (PLSectorInfo nearbySector in m_Galaxy.GridSearch_FindSectorsWithinRange(randomFreeSectorInfo.Position, 0.0016f, randomFreeSectorInfo))
						{
							if (nearbySector != null && nearbySector.MySPI.Faction == -1)
							{
								nearbySector.MySPI.Faction = FactionID;
							}
						}
						break;
					}
				}
			}
		}
	}
}
