/*
 * Stores the most recently awakened instance in a static Instance field.
 */
using UnityEngine;

public class PLSubHubManager : MonoBehaviour
{
	public static PLSubHubManager Instance;

	private void Awake()
	{
		PLSubHubManager.Instance = this;
	}

	private void Update()
	{
	}
}
