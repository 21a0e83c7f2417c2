/*
 * Adds one private Vector3 field to the partial PLCrystalEntity pawn class.
 */
using UnityEngine;

public partial class PLCrystalEntity : PLPawnBase
{
	private Vector3 zk;
}
