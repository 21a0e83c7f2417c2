/*
 * Start and Update have empty bodies, so this component adds no behaviour at runtime.
 */
using UnityEngine;

public class PLDelayedSpawn : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
