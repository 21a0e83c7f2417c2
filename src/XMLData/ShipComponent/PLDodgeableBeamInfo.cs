/*
 * Keeps one shared, process-wide list of beam settings, one entry per firing Transform.
 * RegisterInfo adds an entry the first time a Transform is seen and afterwards overwrites that
 * entry's fields.
 */
using System.Collections.Generic;

public class PLDodgeableBeamInfo
{
	public UnityEngine.Transform FireLoc;
	public float Radius;
	public float Distance;
	public int Team;
	public float DPS;
	public bool Active;

	public static List<PLDodgeableBeamInfo> All = new List<PLDodgeableBeamInfo>();

	public static void RegisterInfo(UnityEngine.Transform fireLoc, float radius, float distance, int teamID, float dps, bool active)
	{
		// Entries are matched by Transform reference, so a beam that registers again updates its
		// existing entry instead of adding a second one.
		var exist = GetBeamInfoFromFireLoc(fireLoc);
		if (exist == null)
		{
			exist = new PLDodgeableBeamInfo() { FireLoc = fireLoc };
			All.Add(exist);
		}

		exist.Radius = radius;
		exist.Distance = distance;
		exist.Team = teamID;
		exist.DPS = dps;
		exist.Active = active;
	}

	public static PLDodgeableBeamInfo GetBeamInfoFromFireLoc(UnityEngine.Transform fireLoc)
	{
		foreach(var info in All)
		{
			// Null entries in the list are skipped rather than treated as a match.
			if (info == null)
				continue;

			if (info.FireLoc == fireLoc)
				return info;
		}

		return null;
	}
}
