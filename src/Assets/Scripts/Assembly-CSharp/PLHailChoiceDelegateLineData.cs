// Desc: What a PLHailChoice_LineData runs when selected, with the dialogue line it stands for.
public delegate void PLHailChoiceDelegateLineData(LineData inLineData, bool authority, bool local);
