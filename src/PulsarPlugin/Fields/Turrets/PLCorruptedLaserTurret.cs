using UnityEngine;

public class PLCorruptedLaserTurret : PLLaserTurret
{
	public PLCorruptedLaserTurret(int inLevel = 0, int inSubTypeData = 0) : base(inLevel, inSubTypeData)
	{
	}
}
