/*
 * Scrolls the texture offset of one material on the attached Renderer at a fixed rate per second,
 * so the texture appears to slide.
 */
using UnityEngine;

public class PLScrollUV : MonoBehaviour
{
	public int materialIndex;

	public Vector2 uvAnimationRate = new Vector2(1f, 0f);

	public string textureName = "_MainTex";

	private Vector2 uvOffset = Vector2.zero;

	private Renderer MyRenderer;

	private void Start()
	{
		MyRenderer = base.GetComponent<Renderer>();
	}

	private void LateUpdate()
	{
		// The offset keeps growing while the renderer is disabled, so scrolling resumes at its
		// time-correct position.
		uvOffset += uvAnimationRate * Time.deltaTime;
		if (MyRenderer.enabled)
		{
			MyRenderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
		}
	}
}
