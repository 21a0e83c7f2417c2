/*
 * Rotates the object by Rotation degrees per second while Active, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorCameraControl : MonoBehaviour
{
	public bool Active;

	public Vector3 Rotation;

	private void Update()
	{
		if (Active)
		{
			transform.Rotate(Rotation * Time.deltaTime);
		}
	}
}
