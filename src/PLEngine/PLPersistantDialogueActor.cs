/*
 * Holds saved dialogue state for one actor in anti-cheat obscured types; HasDisplayedLineOfID
 * checks the list of line IDs already shown.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
public class PLPersistantDialogueActor
{
	public bool HasDisplayedLineOfID(int inID)
	{
		return this.LinesAleradyDisplayed.Contains(inID);
	}
	public ObscuredString DialogueActorID = "";
	public ObscuredBool InitialSetupComplete = false;
	public ObscuredBool Hostile = false;
	public List<ObscuredInt> LinesAleradyDisplayed = new List<ObscuredInt>();
	public ObscuredBool ShipActor = false;
}
