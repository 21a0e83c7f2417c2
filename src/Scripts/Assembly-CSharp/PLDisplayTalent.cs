/*
 * Empty component with no fields or logic of its own.
 */
using UnityEngine;

public class PLDisplayTalent : MonoBehaviour
{
}
