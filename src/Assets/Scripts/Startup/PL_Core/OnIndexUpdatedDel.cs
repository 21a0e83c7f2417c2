// Desc: Called by a PLLeftRightSelector when its index changes.
public delegate void OnIndexUpdatedDel();
