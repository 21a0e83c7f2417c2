/*
 * Crew bots fire on any player whose team ID is not 0.
 */
using Pathfinding;
using UnityEngine;


public class PLCrewBotController : PLBotController
{
	protected override bool ShouldFireOnPlayer(PLPlayer inPlayer)
	{
		return (int)inPlayer.TeamID != 0;
	}
}
