using UnityEngine;

public class PLPawn_Conrad : PLPawn
{
}
