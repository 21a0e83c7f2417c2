using UnityEngine;

public class PLTeleportationTargetInstance : MonoBehaviour
{
}
