/*
 * Component whose start and per-frame hooks are empty.
 */
using UnityEngine;

public class PLUnseenMothershipEncounter : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
