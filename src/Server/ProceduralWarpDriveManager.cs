/*
 * Orders warp drive programs by ascending SortID for list sorting.
 */
using System.Collections.Generic;

internal class WarpDriveProgramIndexComparer : IComparer<PLWarpDriveProgram>
{
    public int Compare(PLWarpDriveProgram x, PLWarpDriveProgram y)
    {
        return x.SortID.CompareTo(y.SortID);
    }
}
