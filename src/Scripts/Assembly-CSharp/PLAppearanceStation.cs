/*
 * A MonoBehaviour with no members; PLGameStatic holds a list typed for it.
 */
using UnityEngine;

public class PLAppearanceStation : MonoBehaviour
{
}
