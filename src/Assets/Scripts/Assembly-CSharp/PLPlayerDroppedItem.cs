/*
 * A dropped item record: item hash, world position and drop ID, stored as obscured values.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLPlayerDroppedItem
{
	public ObscuredUInt ItemHash;

	public ObscuredVector3 Position;

	public ObscuredInt DroppedItemID;

	public PLPlayerDroppedItem(uint inItemHash, Vector3 inPosition, int inDroppedItemID)
	{
		ItemHash = inItemHash;
		Position = inPosition;
		DroppedItemID = inDroppedItemID;
	}
}
