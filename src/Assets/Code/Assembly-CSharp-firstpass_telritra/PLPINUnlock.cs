using UnityEngine;

public class PLPINUnlock : MonoBehaviour
{
}
