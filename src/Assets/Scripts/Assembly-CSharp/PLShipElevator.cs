/*
 * Component that declares floor offsets, a ship reference and floor state, with no methods that
 * use them.
 */
using UnityEngine;

public class PLShipElevator : MonoBehaviour
{
	public float[] OffsetY;

	public PLShipInfo MyShipInfo;

	private float StartOffsetY;

	private int CurrentFloor;

	private int TargetFloor;
}
