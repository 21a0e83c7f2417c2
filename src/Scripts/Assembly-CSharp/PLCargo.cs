/*
 * Declares a slot item subclass that adds no members of its own.
 */
using UnityEngine;

public class PLCargo : PLSlotItem
{
}
