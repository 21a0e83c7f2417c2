using UnityEngine;

public class PLRuinsLava : MonoBehaviour
{
}
