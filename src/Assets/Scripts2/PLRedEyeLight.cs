/*
 * Once Lifetime passes ActivationTime, sets the renderer's material _Color to bright red every
 * frame.
 */
using UnityEngine;

public class PLRedEyeLight : MonoBehaviour
{
	public float ActivationTime;

	private float Lifetime;

	private void Start()
	{
	}

	private void Update()
	{
		Lifetime += Time.deltaTime;
		if (Lifetime > ActivationTime)
		{
			// Renderer.material gives this object its own material instance, so other objects
			// sharing the material are not recoloured.
			GetComponent<Renderer>().material.SetColor("_Color", new Color(5f, 0f, 0f, 5f));
		}
	}
}
