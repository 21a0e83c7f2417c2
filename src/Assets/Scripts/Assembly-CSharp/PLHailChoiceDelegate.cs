// Desc: What a hail choice runs when selected (authority: the selecting side decides; local: selected on this machine).
public delegate void PLHailChoiceDelegate(bool authority, bool local);
