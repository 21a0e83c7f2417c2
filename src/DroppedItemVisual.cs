/*
 * Pairs a dropped item with its scene object and two frame counters, and reports the dropped
 * item's name.
 */
using UnityEngine;

public class DroppedItemVisual
{
	public PLPlayerDroppedItem DroppedItem;
	public GameObject Visual;
	public int LastExistActivationFrame;
	public int LastDisplayActivationFrame;
	private PLPawnItem internalItem;
	public string GetPawnItemName()
	{
		if (internalItem == null)
		{
			// Built once from the decrypted item hash on first call, then reused by later calls.
			internalItem = PLPawnItem.CreatePawnItemFromHash((int)DroppedItem.ItemHash.GetDecrypted());
		}
		return internalItem.GetItemName(false);
	}
}
