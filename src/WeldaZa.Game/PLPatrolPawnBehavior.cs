using UnityEngine;

public class PLPatrolPawnBehavior : MonoBehaviour
{
}
