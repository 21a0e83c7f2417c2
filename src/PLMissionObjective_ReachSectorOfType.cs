/*
 * Completes after the crew has spent more than 15 seconds, out of warp, in a sector whose visual
 * type matches SectorType. When MustKillAllEnemies is set, it also requires no enemies to be left.
 * While the crew is in such a sector and enemies must be cleared, CustomPostString shows how many
 * remain. GetNumEnemiesLeft counts team-1 ships plus living pawns that have no player or a team-1
 * player.
 */
using UnityEngine;

public class PLMissionObjective_ReachSectorOfType : PLMissionObjective
{
	private ESectorVisualIndication SectorType;

	private bool MustKillAllEnemies;

	private string CustomName = "";

	public PLMissionObjective_ReachSectorOfType(ESectorVisualIndication inSectorType, string inCustomName, bool inMustKillAllEnemies)
	{
		this.SectorType = inSectorType;
		this.CustomName = inCustomName;
		this.m_ObjectiveText = PLLocalize.Localize("Find", false) + " " + this.CustomName;
		this.MustKillAllEnemies = inMustKillAllEnemies;
	}

	protected override string CustomPostString()
	{
		// The guard checks that the managers and lists exist and that the hub ID is non-negative
		// before that ID indexes AllSectorInfos. The remaining-count suffix appears only when
		// MustKillAllEnemies is set.
		if (PLServer.Instance != null && PLEncounterManager.Instance != null && PLNetworkManager.Instance.CurrentGame != null && PLGameStatic.Instance.AllPawnBases != null && PLGameStatic.Instance.AllPawnBases.Count > 0 && this.MustKillAllEnemies && PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.AllSectorInfos.Count > 0 && PLServer.Instance.GetCurrentHubID() >= 0)
		{
			PLSectorInfo sectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.GetCurrentHubID()];
			if (sectorInfo != null && sectorInfo.VisualIndication == this.SectorType)
			{
				return " (" + this.GetNumEnemiesLeft().ToString() + " left)";
			}
		}
		return "";
	}

	private int GetNumEnemiesLeft()
	{
		int count = 0;
		foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
		{
			// Ships are counted on TeamID alone, whereas pawns below must also not be dead.
			if (ship != null && ship.TeamID == 1)
			{
				count++;
			}
		}
		foreach (PLPawnBase pawn in PLGameStatic.Instance.AllPawnBases)
		{
			if (pawn != null && !pawn.IsDead && (pawn.MyPlayer == null || (int)pawn.MyPlayer.TeamID == 1))
			{
				count++;
			}
		}
		return count;
	}

	public override void CheckIfCompleted()
	{
		base.CheckIfCompleted();
		if (PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
		{
			if (PLServer.Instance != null && PLEncounterManager.Instance != null && PLNetworkManager.Instance.CurrentGame != null && PLGameStatic.Instance.AllPawnBases != null && PLGameStatic.Instance.AllPawnBases.Count > 0 && PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.AllSectorInfos.Count > 0 && PLServer.Instance.GetCurrentHubID() >= 0)
			{
				PLSectorInfo sectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.GetCurrentHubID()];
				// The 15-second dwell applies in both cases. Without the kill requirement, the
				// objective completes after 15 seconds; with it and 2 enemies left, it stays open
				// until the count reaches 0.
				if (sectorInfo != null && sectorInfo.VisualIndication == this.SectorType && PLEncounterManager.Instance.GetCPEI().GetTimePlayerInEncounter() > 15f)
				{
					bool canComplete = true;
					if (this.MustKillAllEnemies)
					{
						canComplete = (this.GetNumEnemiesLeft() == 0);
					}
					if (canComplete)
					{
						this.IsCompleted = true;
					}
				}
			}
		}
	}
}
