/// <summary>
/// Represents a crew by faction number, player flag and a server-assigned ID; two crews are hostile
/// exactly when their factions differ.
/// </summary>
public class PLCrew
{
	public PLCrew(int inFaction, bool isPlayerCrew = false)
	{
		this.m_Faction = inFaction;
		this.m_PlayerCrew = isPlayerCrew;
	}

	public void SetupWithServer(PLServer inServer)
	{
		// The counter is post-incremented: a server counter of 7 gives this crew ID 7 and leaves
		// the counter at 8.
		this.m_CrewID = inServer.CrewIDCounter++;
	}

	public virtual bool IsHostileTowards(PLCrew otherCrew)
	{
		// The shared Player and Neutral crews both use faction -1, so neither is hostile to the
		// other.
		return otherCrew.Faction != this.Faction;
	}

	public int CrewID
	{
		get
		{
			return this.m_CrewID;
		}
		set
		{
			this.m_CrewID = value;
		}
	}

	public bool PlayerCrew
	{
		get
		{
			return this.m_PlayerCrew;
		}
		set
		{
			this.m_PlayerCrew = value;
		}
	}

	public int Faction
	{
		get
		{
			return this.m_Faction;
		}
		set
		{
			this.m_Faction = value;
		}
	}

	private int m_Faction;

	private bool m_PlayerCrew;

	private int m_CrewID = -1;

	public static PLCrew Player = new PLCrew(-1, true);

	public static PLCrew Neutral = new PLCrew(-1, false);
}
