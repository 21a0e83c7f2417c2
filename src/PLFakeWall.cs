/*
 * Makes a wall's first material glitch while something is in its trigger. The trigger callbacks
 * record the last contact time, and Update eases a glitch amount toward 3 during contact and back
 * toward 0 once half a second passes without one. It feeds that amount, plus a random direction,
 * to the shader.
 */
using System;
using UnityEngine;

public class PLFakeWall : MonoBehaviour
{
	private void Start()
	{
		this.GlitchMat = this.MeshRenderer.materials[0];
	}

	private void Update()
	{
		if(Time.time - this.LastCollisionTime < 0.5f)
		{
			this.GlitchPercentSmooth = Mathf.Lerp(this.GlitchPercentSmooth, 3f, Time.deltaTime * 8f);
		}
		else
		{
			this.GlitchPercentSmooth = Mathf.Lerp(this.GlitchPercentSmooth, 0f, Time.deltaTime * 8f);
		}
		// Lerp never reaches 0 exactly, so values under 0.1 are snapped to zero.
		if(this.GlitchPercentSmooth < 0.1f)
		{
			this.GlitchPercentSmooth = 0f;
		}
		this.GlitchMat.SetFloat("_GlitchPercent", this.GlitchPercentSmooth);
		// Above 0.5 the shader gets a new random direction every frame.
		if(this.GlitchPercentSmooth > 0.5f)
		{
			Vector3 onUnitSphere = UnityEngine.Random.onUnitSphere;
			this.GlitchMat.SetVector("_GlitchVector", new Vector4(onUnitSphere.x, onUnitSphere.y, onUnitSphere.z, 0f));
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
		this.LastCollisionTime = Time.time;
	}

	private void OnTriggerStay(Collider collider)
	{
		this.LastCollisionTime = Time.time;
	}

	private float LastCollisionTime = -3.40282347E+38f;

	private float GlitchPercentSmooth;

	public MeshRenderer MeshRenderer;

	private Material GlitchMat;
}
