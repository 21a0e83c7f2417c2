/*
 * Dialogue actor for a ship: the constructor sets ShipActor, and the extra fields hold the ship
 * name, an action flag and a list of line IDs.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
public class PLPersistantDialogueActorShip : PLPersistantDialogueActor
{
	public PLPersistantDialogueActorShip()
	{
		this.ShipActor = true;
	}
	public ObscuredString ShipName = "";
	public ObscuredBool SpecialActionCompleted = false;
	public List<ObscuredInt> LinesToShowPercent = new List<ObscuredInt>();
}
