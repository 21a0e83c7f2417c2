using UnityEngine;

public class PLLCWorkstation : MonoBehaviour
{
}
