/*
 * Unity component that only exposes an IsStarted flag; its Start and Update do nothing.
 */
using UnityEngine;

public class PLGenerator : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public bool IsStarted;
}
