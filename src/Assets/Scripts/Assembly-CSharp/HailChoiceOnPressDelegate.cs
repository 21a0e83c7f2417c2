// Desc: What a PLDialogueChoice runs when pressed.
public delegate void HailChoiceOnPressDelegate(PLHailChoice inHailChoice);
