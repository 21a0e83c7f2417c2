using UnityEngine;

public class PLRailgunTurretAncient : PLRailgunTurret
{
	public PLRailgunTurretAncient(int inLevel = 0, int inSubTypeData = 0) : base(inLevel, inSubTypeData)
	{
	}
}
