/*
 * Pairs an encounter with a scenario number that picks which line is shown and fills placeholders
 * in that line.
 */
using System;
using UnityEngine;

public class PLEncounterInstance
{
	public PLEncounter MyEncounter;

	private int MyScenarioID;

	public PLEncounterInstance(PLEncounter inEncounter, int inScenarioID)
	{
		MyEncounter = inEncounter;
		MyScenarioID = inScenarioID;
	}

	public int GetSectorID()
	{
		return MyScenarioID;
	}

	/// <summary>
	/// If no non-null player has class ID 0, the player-captain placeholder stays in the text. The
	/// sector placeholder always gets the current hub ID in green rich text.
	/// </summary>
	public string ProcessLine(string inLine)
	{
		string finalLine = inLine;
		finalLine = finalLine.Replace("[[ENEMY_CAPTAIN_NAME]]", "Malcovich");
		string playerCaptainName = "";
		foreach (PLPlayer player in PLServer.Instance.AllPlayers)
		{
			if (player != null && player.GetClassID() == 0)
			{
				playerCaptainName = PLReadableStringManager.Instance.GetFormattedResultFromInputString(player.GetPlayerName(false));
				break;
			}
		}
		if (playerCaptainName != "")
		{
			finalLine = finalLine.Replace("[[PLAYER_CAPTAIN_NAME]]", "<color=green>" + playerCaptainName + "</color>");
		}
		finalLine = finalLine.Replace("[[SECTOR_NUMBER]]", "<color=green>" + PLServer.Instance.GetCurrentHubID().ToString() + "</color>");
		return finalLine;
	}

	public string GetLine()
	{
		// Needs at least one line and a non-negative scenario ID. Example: with 7 lines, scenario
		// 23 gives index 2.
		return this.ProcessLine(this.MyEncounter.GetLines()[this.MyScenarioID % this.MyEncounter.GetLines().Count]);
	}
}
