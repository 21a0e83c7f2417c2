using UnityEngine;

public class PLPlayerDroppedItem
{
}
