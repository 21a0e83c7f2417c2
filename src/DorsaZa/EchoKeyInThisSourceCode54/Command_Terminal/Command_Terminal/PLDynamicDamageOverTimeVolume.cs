using UnityEngine;

public class PLDynamicDamageOverTimeVolume : MonoBehaviour
{
}
