using UnityEngine;

public class PLPlanetMine : PLSpecialEncounterNetObject
{
}
