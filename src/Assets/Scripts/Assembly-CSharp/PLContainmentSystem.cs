using UnityEngine;

public class PLContainmentSystem : MonoBehaviour
{
}
