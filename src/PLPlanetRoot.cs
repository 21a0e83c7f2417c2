using UnityEngine;

public class PLPlanetRoot : MonoBehaviour
{
}
