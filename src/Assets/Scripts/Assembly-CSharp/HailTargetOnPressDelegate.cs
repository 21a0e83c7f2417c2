// Desc: What a PLHailTargetButton runs when pressed.
public delegate void HailTargetOnPressDelegate(PLHailTarget inHailTarget);
