/*
 * Saved state of one PDA conversation: type, hostility, actor and names, a special-action flag,
 * and two lists of line indices.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class PDADataBlock
{
	public ObscuredInt Type;

	public bool Hostile;

	public string ActorID;

	public string NPCName;

	public string ShipName;

	public bool SpecialActionCompleted;

	public List<ObscuredInt> LinesToShowPercent = new List<ObscuredInt>();

	public List<ObscuredInt> LinesAlreadyDisplayed = new List<ObscuredInt>();
}
