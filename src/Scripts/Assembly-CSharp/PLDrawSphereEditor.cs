/*
 * Draws a wire sphere of Radius in Color at this object's position in the editor.
 */
using UnityEngine;

public class PLDrawSphereEditor : MonoBehaviour
{
	private void OnDrawGizmos()
	{
		Gizmos.color = this.Color;
		Gizmos.DrawWireSphere(base.transform.position, this.Radius);
		Gizmos.color = Color.white;
	}

	public float Radius = 10f;

	public Color Color;
}
