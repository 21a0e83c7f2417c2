// Desc: Called by PLDialogueActorInstance for a line's action (e.g. "Open_Trading_Window", "Extort_Credits") with its parameter.
public delegate void PLLineActionCallback(string inAction, string inParam, LineData inLine);
