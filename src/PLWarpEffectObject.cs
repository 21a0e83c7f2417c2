/*
 * Plays a short warp streak. Start may fill an empty mesh filter with MainMeshData and give each
 * submesh its own copy of MeshMaterial. Update then slides and stretches MainMesh along local z on
 * a squared progress curve, and destroys the object once MaxLifetime has passed.
 */
using System;
using UnityEngine;

public class PLWarpEffectObject : MonoBehaviour
{
	private void Start()
	{
		this.MainMeshRenderer = this.MainMesh.GetComponent<MeshRenderer>();
		this.MainMeshFilter = this.MainMesh.GetComponent<MeshFilter>();
		// The mesh is only replaced when there is none or it has no triangles, so a mesh already
		// assigned in the scene is kept.
		if (this.MainMeshData != null && (this.MainMeshFilter.mesh == null || this.MainMeshFilter.mesh.triangles.Length == 0))
		{
			this.MainMeshFilter.mesh = this.MainMeshData;
			Material[] array = new Material[this.MainMeshFilter.mesh.subMeshCount];
			for (int i = 0; i < this.MainMeshFilter.mesh.subMeshCount; i++)
			{
				array[i] = new Material(this.MeshMaterial);
			}
			this.MainMeshRenderer.materials = array;
			this.MainMeshRenderer.enabled = true;
		}
	}

	private void Update()
	{
		this.Lifetime += Time.deltaTime;
		// Progress runs from 0 to 1 over MaxLifetime. Reaching 1 destroys the object before any
		// further movement is applied.
		float num = Mathf.Clamp01(this.Lifetime / this.MaxLifetime);
		if (num >= 1f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (!this.WarpInEffect)
		{
			// For warp-out, progress 0.5 gives 0.25, which moves the mesh to z = 10,000 and
			// stretches z scale to 13.5.
			this.MainMesh.localPosition = new Vector3(0f, 0f, Mathf.Pow(num, 2f) * 40000f);
			this.MainMesh.localScale = Vector3.one + new Vector3(0f, 0f, Mathf.Pow(num, 2f) * 50f);
			return;
		}
		// Warp-in runs the curve in reverse. It starts at z = −40,000 with a z scale of 51 and
		// ends at 0 with a z scale of 1; at progress 0.5 the values are −30,000 and 38.5.
		this.MainMesh.localPosition = new Vector3(0f, 0f, (1f - Mathf.Pow(num, 2f)) * -40000f);
		this.MainMesh.localScale = Vector3.one + new Vector3(0f, 0f, (1f - Mathf.Pow(num, 2f)) * 50f);
	}

	public Mesh MainMeshData;

	public Material MeshMaterial;

	public Transform MainMesh;

	public bool WarpInEffect = true;

	public float MaxLifetime = 1f;

	private float Lifetime;

	private MeshRenderer MainMeshRenderer;

	private MeshFilter MainMeshFilter;
}
