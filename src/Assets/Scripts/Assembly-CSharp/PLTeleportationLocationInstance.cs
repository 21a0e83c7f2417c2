using UnityEngine;

public class PLTeleportationLocationInstance : PLMonoBehaviour
{
}
