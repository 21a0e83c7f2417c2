/*
 * Caches its Renderer at start; Update does nothing with it.
 */
using UnityEngine;

public class PLFerroObject : MonoBehaviour
{
	private void Start()
	{
		this.MyRenderer = base.GetComponent<Renderer>();
	}

	private void Update()
	{
	}

	private Renderer MyRenderer;
}
