using UnityEngine;

public class PLSkinnedBulletDecals : MonoBehaviour
{
}
