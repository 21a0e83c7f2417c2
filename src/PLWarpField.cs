/*
 * Scrolls the renderer's main texture along V at Speed units per second, setting the offset from
 * absolute time each frame.
 */
using UnityEngine;

public class PLWarpField : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		base.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0f, Time.time * this.Speed));
	}

	public float Speed;
}
