// Desc: Called by PLDialogueActorInstance whenever it moves on to a new dialogue line.
public delegate void PLNewLineCallback();
