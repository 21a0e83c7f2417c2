using UnityEngine;

public class PLSimpleCreatureNetProjectile : MonoBehaviour
{
}
