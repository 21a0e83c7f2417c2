/*
 * Extends a dropped item record with sub-hub and interior IDs, set alongside the base fields in
 * the constructor.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLPlayerDroppedItem_WithTLIData : PLPlayerDroppedItem
{
	public ObscuredInt SubHubID;

	public ObscuredInt InteriorID;

	public PLPlayerDroppedItem_WithTLIData(uint inItemHash, Vector3 inPosition, int inDroppedItemID, int inSubHubID, int inInteriorID)
		: base(inItemHash, inPosition, inDroppedItemID)
	{
		SubHubID = inSubHubID;
		InteriorID = inInteriorID;
	}
}
