using UnityEngine;

public class PLGunBeam : MonoBehaviour
{
}
