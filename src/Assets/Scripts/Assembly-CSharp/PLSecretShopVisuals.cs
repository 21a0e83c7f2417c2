/*
 * Declares a component whose Start and Update do nothing.
 */
using UnityEngine;

public class PLSecretShopVisuals : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
