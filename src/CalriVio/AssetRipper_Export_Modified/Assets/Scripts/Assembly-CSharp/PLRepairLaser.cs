using UnityEngine;

public class PLRepairLaser : MonoBehaviour
{
}
