using UnityEngine;

public class PLBulletDecals : MonoBehaviour
{
}
