// Desc: Holds the team numbers a player's TeamID takes; Prospector is the players' own crew (TeamID 0, as the
// server code checks "TeamID == 0" for the crew).
public class PLNetDiscovery
{
	public enum ETeam
	{
		Prospector = 0
	}
}
