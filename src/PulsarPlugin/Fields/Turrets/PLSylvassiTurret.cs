using UnityEngine;

public class PLSylvassiTurret : PLTurret
{
	public PLSylvassiTurret(int inLevel = 0, int inSubTypeData = 0)
	{
	}
}
