using UnityEngine;

public class PLPawnCollisionSphere : MonoBehaviour
{
}
