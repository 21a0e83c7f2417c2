/*
 * Plain keys for unlocks: a pawn cosmetic given by three ints, and a ship variant given by two.
 */
using UnityEngine;

public partial class PLGameProgressManager : MonoBehaviour
{
	public struct UnlockID
	{
		public int pawnType;

		public int cosmeticType;

		public int cosmeticID;
	}

	public struct ShipUnlockID
	{
		public int shipType;

		public int variant;
	}
}
