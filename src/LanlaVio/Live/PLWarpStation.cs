using UnityEngine;

public class PLWarpStation : MonoBehaviour
{
}
