using UnityEngine;

public class PLLaserTurret : PLTurret
{
	public PLLaserTurret(int inLevel = 0, int inSubTypeData = 0)
	{
	}
}
