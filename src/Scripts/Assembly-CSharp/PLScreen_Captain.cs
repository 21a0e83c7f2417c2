/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

public class PLScreen_Captain : MonoBehaviour
{
	public PLScreen_Captain()
	{
	}
}
