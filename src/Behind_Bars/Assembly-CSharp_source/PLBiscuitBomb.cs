using UnityEngine;

public class PLBiscuitBomb : MonoBehaviour
{
}
