/*
 * Component that holds only a public reference to a PLShipInfo.
 */
using UnityEngine;

public class PLShipConnection : MonoBehaviour
{
	public PLShipInfo MyShip;
}
