/*
 * Declares a MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;
public class PLPickupContainer : MonoBehaviour
{
	private void Start()
	{
	}
	private void Update()
	{
	}
}
