/*
 * Draws a magenta wire sphere of Radius around the object in the Scene view, then restores the
 * gizmo color.
 */
using UnityEngine;

public class PLRadiusArea : MonoBehaviour
{
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(base.transform.position, this.Radius);
		Gizmos.color = Color.white;
	}

	public float Radius = 10f;
}
