/*
 * Infected faction (ID 4): seeds locked, very strong starts away from the galaxy centre,
 * recomputes its strength before each spread pass, from the chaos level when a server exists, and
 * strips each acquired sector of markers, ships and mission before adding infected carriers. Rival
 * spread never takes its sectors.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class PLFactionInfo_Infected : PLFactionInfo
{
	public override void Setup(PLGalaxy inGalaxy)
	{
		base.Setup(inGalaxy);
		m_FactionAI_Initial_GalaxySpreadFactor = 0.01f * inGalaxy.GenerationSettings.InfectionInitialStrength;
		m_FactionAI_Initial_GalaxySpreadLimit = 0.02f * inGalaxy.GenerationSettings.InfectionInitialStrength;
		FactionAI_Continuous_GalaxySpreadFactor = 0.15f * inGalaxy.GenerationSettings.InfectionStrength;
		m_FactionAI_Continuous_GalaxySpreadLimit = 0.2f * inGalaxy.GenerationSettings.InfectionStrength;
		FactionID = 4;
	}

	public override void CreateStartingPoints(int inSeed)
	{
		int startCount = Mathf.RoundToInt(8f * m_Galaxy.GenGalaxyScale * m_Galaxy.GenerationSettings.InfectionInitialStrength);
		for (int i = 0; i < startCount; i++)
		{
			for (int j = 0; j < 1200; j++)
			{
				PLSectorInfo randomFreeSectorInfo = GetRandomFreeSectorInfo(inSeed + j);
				if (randomFreeSectorInfo == null)
				{
					continue;
				}
				// The first 1001 tries need squared distance from the origin above 0.2 × scale
				// times a fresh random 1–2; later tries accept any free sector.
				if (j <= 1000 && !((float)Vector2.SqrMagnitude(randomFreeSectorInfo.Position) > 0.2f * m_Galaxy.GenGalaxyScale * Random.Range(1f, 2f)))
				{
					continue;
				}
				randomFreeSectorInfo.MySPI.Faction = FactionID;
				randomFreeSectorInfo.LockedToFaction = true;
				// Far above the 5 × scalar and 30 used by other factions' seeds.
				randomFreeSectorInfo.FactionStrength = 200f * m_Galaxy.GenerationSettings.InfectionInitialStrength;
				// Start sectors get the acquisition clean-up too.
				OnSectorAcquired(randomFreeSectorInfo);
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

	public override IEnumerator LateSetFactionStartingPoint()
	{
		yield break;
	}

	public override IEnumerator IterateGalaxy(PLFactionInfo iterationPartner, bool InitialSetup)
	{
		if (PLServer.Instance != null)
		{
			// E.g. processed chaos 2 gives 3201, then scaled by the mode's strength setting below.
			FactionStrength = 1f + (float)PLServer.Instance.GetProcessedChaosLevel() * 1600f;
		}
		FactionStrength = ((!InitialSetup) ? (FactionStrength * m_Galaxy.GenerationSettings.InfectionStrength) : (FactionStrength * m_Galaxy.GenerationSettings.InfectionInitialStrength));
		// Runs the base spread as a nested enumerator after the strength update.
		yield return base.IterateGalaxy(iterationPartner, InitialSetup);
	}

	protected override void OnSectorAcquired(PLSectorInfo inSector)
	{
		base.OnSectorAcquired(inSector);
		inSector.VisualIndication = ESectorVisualIndication.NONE;
		inSector.IsPartOfLongRangeWarpNetwork = false;
		inSector.ClearAndRemovePSIs();
		inSector.ServerSetChanged();
		inSector.MissionSpecificID = -1;
		// 1 to 4 carriers; a product of three random values skews low, so 4 needs a product of at
		// least 2.5/3.
		int shipCount = 1 + Mathf.RoundToInt(Random.Range(0f, 1f) * Random.Range(0f, 1f) * Random.Range(0f, 1f) * 3f);
		if (PLServer.Instance != null)
		{
			for (int i = 0; i < shipCount; i++)
			{
				PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INFECTED_CARRIER, 4, inSector, 0, false, false, false, -1, -1));
			}
		}
	}
}
