using UnityEngine;

public class PLCreature : PLPawnBase
{
}
