/*
 * Looks up and keeps this object's Renderer when the component starts.
 */
using UnityEngine;
public class PLWBBoundary : MonoBehaviour
{
	private Renderer MyRenderer;
	private void Start()
	{
		this.MyRenderer = base.GetComponent<Renderer>();
	}
	private void Update()
	{
	}
}
