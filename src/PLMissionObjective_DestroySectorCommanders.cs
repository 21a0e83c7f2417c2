/*
 * Tracks how many sector-commander encounters the crew has dealt with, and marks the objective
 * complete once enough are counted. The constructor builds the display text from the required
 * amount. CheckIfCompleted recounts from scratch, but only on the master client and only on a
 * small random share of calls: each of five encounter types counts once if it exists, has been
 * visited, and its persistent ship is missing or destroyed. The count is then capped at
 * AmountNeeded, and the completion test runs on every call against whatever AmountCompleted
 * currently holds.
 */
using System;
using UnityEngine;

public class PLMissionObjective_DestroySectorCommanders : PLMissionObjective
{
	public PLMissionObjective_DestroySectorCommanders(int inAmountNeeded = 1)
	{
		this.AmountNeeded = inAmountNeeded;
		// With more than one needed, the count goes into the text (for example "Neutralize 3
		// Sector Commanders"); otherwise the singular phrase is used.
		if (this.AmountNeeded > 1)
		{
			this.m_ObjectiveText = PLLocalize.Localize("Neutralize", false) + " " + this.AmountNeeded.ToString() + " " + PLLocalize.Localize("Sector Commanders", false);
			return;
		}
		this.m_ObjectiveText = PLLocalize.Localize("Neutralize a Sector Commander", false);
	}

	public override void CheckIfCompleted()
	{
		base.CheckIfCompleted();
		// Random.value lies in [0,1], so roughly 1 call in 100 does the recount. Between recounts
		// AmountCompleted keeps its last value.
		if (PhotonNetwork.isMasterClient && UnityEngine.Random.value < 0.01f)
		{
			// Resetting to zero stops repeated recounts from piling up. If the server is missing
			// or has been alive 5 seconds or less, the count stays 0 for this pass.
			this.AmountCompleted = 0;
			if (PLServer.Instance != null && PLServer.Instance.lifetime > 5f)
			{
				PLPersistantShipInfo sentryInfo = PLServer.GetPSIWithShipType(EShipType.E_CORRUPTED_DRONE);
				PLPersistantShipInfo swarmCmdrInfo = PLServer.GetPSIWithShipType(EShipType.E_SWARM_CMDR);
				PLPersistantShipInfo intrepidCmdrInfo = PLServer.GetPSIWithShipType(EShipType.E_INTREPID_SC);
				PLPersistantShipInfo alchemistInfo = PLServer.GetPSIWithShipType(EShipType.E_ALCHEMIST);
				PLPersistantShipInfo deathseekerInfo = PLServer.GetPSIWithShipType(EShipType.E_DEATHSEEKER_DRONE_SC);
				// A visited encounter counts when its ship info is null or its ship is destroyed.
				// For example, a visited sentry whose info is null adds 1, while one whose ship is
				// still alive adds 0.
				if (PLServer.DoesPEIOfTypeExist_AndBeenVisited(ESectorVisualIndication.ANCIENT_SENTRY))
				{
					int current = this.AmountCompleted;
					int added;
					if (sentryInfo != null && !sentryInfo.IsShipDestroyed)
					{
						added = 0;
					}
					else
					{
						added = 1;
					}
					this.AmountCompleted = current + added;
				}
				if (PLServer.DoesPEIOfTypeExist_AndBeenVisited(ESectorVisualIndication.SWARM_CMDR))
				{
					int current = this.AmountCompleted;
					int added;
					if (swarmCmdrInfo != null && !swarmCmdrInfo.IsShipDestroyed)
					{
						added = 0;
					}
					else
					{
						added = 1;
					}
					this.AmountCompleted = current + added;
				}
				if (PLServer.DoesPEIOfTypeExist_AndBeenVisited(ESectorVisualIndication.INTREPID_SECTOR_CMDR))
				{
					int current = this.AmountCompleted;
					int added;
					if (intrepidCmdrInfo != null && !intrepidCmdrInfo.IsShipDestroyed)
					{
						added = 0;
					}
					else
					{
						added = 1;
					}
					this.AmountCompleted = current + added;
				}
				if (PLServer.DoesPEIOfTypeExist_AndBeenVisited(ESectorVisualIndication.ALCHEMIST))
				{
					int current = this.AmountCompleted;
					int added;
					if (alchemistInfo != null && !alchemistInfo.IsShipDestroyed)
					{
						added = 0;
					}
					else
					{
						added = 1;
					}
					this.AmountCompleted = current + added;
				}
				if (PLServer.DoesPEIOfTypeExist_AndBeenVisited(ESectorVisualIndication.DEATHSEEKER_COMMANDER))
				{
					int current = this.AmountCompleted;
					int added;
					if (deathseekerInfo != null && !deathseekerInfo.IsShipDestroyed)
					{
						added = 0;
					}
					else
					{
						added = 1;
					}
					this.AmountCompleted = current + added;
				}
			}
			// The cap keeps the display sane: with 3 counted and 2 needed, the value becomes 2 and
			// the text reads (2/2).
			this.AmountCompleted = Mathf.Min(this.AmountCompleted, this.AmountNeeded);
		}
		// IsCompleted is only ever set to true here. A later lower count does not clear it.
		if (this.AmountCompleted >= this.AmountNeeded)
		{
			this.IsCompleted = true;
		}
	}

	protected override string CustomPostString()
	{
		return " (" + this.AmountCompleted.ToString() + "/" + this.AmountNeeded.ToString() + ")";
	}
}
