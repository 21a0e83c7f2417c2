/*
 * In LateUpdate, applies 1000 kill-volume damage to each living pawn that lies strictly inside a
 * world-axis-aligned box centred on this transform and sized by Dimensions. A pawn is only hit if
 * its player's OnPlanet matches and its CurrentShip is the ship found in Start. Start searches the
 * parents for PLShipInfo, then falls back to a parent PLShipConnection's MyShip. The box is drawn
 * as a red wire cube when selected.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PLKillVolume : MonoBehaviour
{
	public Vector3 Dimensions;

	public bool OnPlanet = true;

	private PLShipInfo MyShip;

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(base.transform.position, this.Dimensions);
	}

	private void Start()
	{
		// If both lookups fail, MyShip stays null, and only pawns whose CurrentShip is also null
		// pass the ship check.
		this.MyShip = base.GetComponentInParent<PLShipInfo>();
		if (this.MyShip == null)
		{
			PLShipConnection componentInParent = base.GetComponentInParent<PLShipConnection>();
			if (componentInParent != null)
			{
				this.MyShip = componentInParent.MyShip;
			}
		}
	}

	private void LateUpdate()
	{
		if (PLNetworkManager.Instance && 
            PLNetworkManager.Instance.CurrentGame && 
            PLGameStatic.Instance.AllPawnBases != null)
		{
			foreach (PLPawnBase plpawnBase in PLGameStatic.Instance.AllPawnBases)
			{
				if (plpawnBase && 
                    !plpawnBase.IsDead && 
                    plpawnBase.GetPlayer() && 
                    plpawnBase.GetPlayer().OnPlanet == this.OnPlanet && 
                    plpawnBase.CurrentShip == this.MyShip)
				{
					// Dimensions is used as set. A negative component swaps these corners, and
					// then no pawn can be inside.
					Vector3 vector = base.transform.position + this.Dimensions * 0.5f;
					Vector3 vector2 = base.transform.position - this.Dimensions * 0.5f;
					Vector3 position = plpawnBase.transform.position;
					if (position.x > vector2.x && 
                        position.x < vector.x && 
                        position.y > vector2.y && 
                        position.y < vector.y && 
                        position.z > vector2.z && 
                        position.z < vector.z)
					{
						// Damage repeats every LateUpdate for as long as the pawn is inside and
						// not dead.
						plpawnBase.TakeKillVolumeDamage(1000f);
					}
				}
			}
		}
	}
}
