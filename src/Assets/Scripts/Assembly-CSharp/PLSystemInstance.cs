using UnityEngine;

public class PLSystemInstance : MonoBehaviour
{
}
