using UnityEngine;

public class PLSpaceHeatVolume : MonoBehaviour
{
}
