/*
 * Declares PLPierceBeamBolt as a PLBolt subclass that adds no members of its own.
 */
using UnityEngine;

public class PLPierceBeamBolt : PLBolt
{
}
