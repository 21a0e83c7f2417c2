using UnityEngine;

public class PLRailgunTurret : PLTurret
{
	public PLRailgunTurret(int inLevel = 0, int inSubTypeData = 0)
	{
	}
}
