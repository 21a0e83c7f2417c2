using UnityEngine;

public class PLDefenderTurret : PLTurret
{
	public PLDefenderTurret(int inLevel = 0, int inSubTypeData = 0)
	{
	}
}
