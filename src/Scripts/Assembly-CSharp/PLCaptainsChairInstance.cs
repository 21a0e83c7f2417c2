/*
 * Holds three transform references set from outside, with empty Start and Update methods.
 */
using UnityEngine;

public class PLCaptainsChairInstance : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public Transform MalePawnPivot;

	public Transform Visual;

	public Transform Rot;
}
