/*
 * Unity component whose Start and Update hooks are both empty, so attaching it adds no per-frame
 * behavior.
 */
using UnityEngine;

public class PLUISensorScreen : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
