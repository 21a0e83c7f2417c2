/*
 * Component holding a single ShadowDistance value.
 */
using UnityEngine;

public class PLCustomShadowCamera : MonoBehaviour
{
	public float ShadowDistance;

	private void OnPreRender()
	{
	}
}
