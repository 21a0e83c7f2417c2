/*
 * Each frame, moves every pawn inside this box and in the same teleport location by the global
 * wind vector times frame time, using the pawn's character controller.
 */
using System;
using UnityEngine;

public class PLPushVolume : PLAABB
{
	private void Update()
	{
		foreach (PLPawnBase plpawnBase in PLGameStatic.Instance.AllPawnBases)
		{
			if (!(plpawnBase == null) && !(plpawnBase.MyCurrentTLI != this.MyTLI) && this.Contains(plpawnBase.transform.position, 1f) && !(plpawnBase.MyCharacterController == null))
			{
				plpawnBase.MyCharacterController.Move(this.WindForceGlobal * Time.deltaTime);
			}
		}
	}

	public Vector3 WindForceGlobal;

	public PLTeleportationLocationInstance MyTLI;
}
