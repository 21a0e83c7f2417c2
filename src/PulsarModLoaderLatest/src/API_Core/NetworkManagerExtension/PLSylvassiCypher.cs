using UnityEngine;

public class PLSylvassiCypher : MonoBehaviour
{
}
