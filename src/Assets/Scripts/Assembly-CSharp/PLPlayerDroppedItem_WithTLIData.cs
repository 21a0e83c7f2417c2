using UnityEngine;

public class PLPlayerDroppedItem_WithTLIData : PLPlayerDroppedItem
{
}
