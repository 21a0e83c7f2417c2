using UnityEngine;

public class PLRoomArea : MonoBehaviour
{
}
