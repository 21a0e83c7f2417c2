// Desc: What a PLHailChoice_SimpleCustomData runs when selected, with the number the choice carries.
public delegate void PLHailChoiceDelegateData(int inData, bool authority, bool local);
