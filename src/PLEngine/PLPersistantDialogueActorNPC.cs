/*
 * Dialogue actor for a character, marked as not a ship and given a name.
 */
using CodeStage.AntiCheat.ObscuredTypes;
public class PLPersistantDialogueActorNPC : PLPersistantDialogueActor
{
	public PLPersistantDialogueActorNPC()
	{
		this.ShipActor = false;
	}
	public ObscuredString NPCName = "";
}
