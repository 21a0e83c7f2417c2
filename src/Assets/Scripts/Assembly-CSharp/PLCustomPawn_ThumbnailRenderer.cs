/*
 * Renders pawn thumbnails one at a time into pooled render textures with a single camera.
 * RequestThumbnail returns a registered info whose meshes and materials match element by element,
 * or registers a new one. Each Update frees the textures of infos not marked visible for over 250
 * frames and gives a texture to the others. It then picks the info with the lowest render score,
 * favouring those seen within 80 frames, and queues its meshes for the camera. OnPostRender marks
 * that info ready once the camera has rendered into its texture more than once.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLCustomPawn_ThumbnailRenderer : MonoBehaviour
{
	private class ThumbnailTexture
	{
		public Texture2D Texture;

		public List<PLCustomPawn_ThumbnailInfo> MyThumbnails = new List<PLCustomPawn_ThumbnailInfo>();
	}

	public Camera MyCamera;

	public List<RenderTexture> RenderTexturePool_InUse = new List<RenderTexture>();

	public List<RenderTexture> RenderTexturePool_Available = new List<RenderTexture>();

	private const int CustomPawnThumbnailLayer = 6;

	private int framesRendered;

	private List<PLCustomPawn_ThumbnailInfo> MyThumbnailInfos = new List<PLCustomPawn_ThumbnailInfo>();

	private PLCustomPawn_ThumbnailInfo CurrentRenderingThumbnailInfo;

	private void Start()
	{
		// 64 is 1 << 6, so the camera sees only CustomPawnThumbnailLayer, the layer the meshes are
		// drawn on.
		MyCamera.cullingMask = 64;
	}

	private void QueueRendering()
	{
		if (!(CurrentRenderingThumbnailInfo != null))
		{
			// With no thumbnail selected, the camera has no target texture.
			MyCamera.targetTexture = null;
		}
		else
		{
			if (CurrentRenderingThumbnailInfo.Meshes == null || CurrentRenderingThumbnailInfo.Materials == null || CurrentRenderingThumbnailInfo.MeshOffsets == null)
			{
				// Incomplete draw data leaves the camera target unchanged and queues nothing.
				return;
			}
			if (MyCamera.targetTexture != CurrentRenderingThumbnailInfo.Texture)
			{
				MyCamera.targetTexture = CurrentRenderingThumbnailInfo.Texture;
				// Restarting the count makes OnPostRender wait for more than one render into the
				// new target before it marks the thumbnail ready.
				framesRendered = 0;
			}
			// A default Bounds has its centre at the origin and zero size, so the combined bounds
			// always include the origin.
			Bounds bounds = default(Bounds);
			for (int i = 0; i < CurrentRenderingThumbnailInfo.Meshes.Length; i++)
			{
				if (CurrentRenderingThumbnailInfo.UseBounds[i])
				{
					bounds.Encapsulate(CurrentRenderingThumbnailInfo.Meshes[i].bounds);
				}
			}
			// The offset, in camera space, centres the bounds on the view axis and pushes them
			// back at least the bounds' diagonal. Example: centre (0,0.9,0) and size (0.6,1.8,0.4)
			// give a diagonal of about 1.94, so the offset is (0,-0.9,1.94).
			Vector3 vector = Vector3.forward - bounds.center;
			vector.z = Mathf.Max(vector.z, bounds.size.magnitude);
			for (int j = 0; j < CurrentRenderingThumbnailInfo.Meshes.Length; j++)
			{
				if (!(CurrentRenderingThumbnailInfo.Meshes[j] != null))
				{
					continue;
				}
				for (int k = 0; k < CurrentRenderingThumbnailInfo.Materials[j].Length; k++)
				{
					if (CurrentRenderingThumbnailInfo.Materials[j][k] != null && CurrentRenderingThumbnailInfo.Materials[j][k].shader != null)
					{
						// Materials using either custom lighting shader are switched to their
						// LIGHTING_OFF variant before drawing.
						if ((CurrentRenderingThumbnailInfo.Materials[j][k].shader.name == "Custom/CustomLightingShader" || CurrentRenderingThumbnailInfo.Materials[j][k].shader.name == "Custom/CustomLighting_Face") && !CurrentRenderingThumbnailInfo.Materials[j][k].IsKeywordEnabled("LIGHTING_OFF"))
						{
							CurrentRenderingThumbnailInfo.Materials[j][k].DisableKeyword("LIGHTING_ON");
							CurrentRenderingThumbnailInfo.Materials[j][k].EnableKeyword("LIGHTING_OFF");
						}
						// Each material k is drawn with submesh k, on layer 6, for this camera
						// only. The mesh is turned -170° about Y and lowered by 0.035.
						Graphics.DrawMesh(CurrentRenderingThumbnailInfo.Meshes[j], MyCamera.transform.TransformPoint(vector) + CurrentRenderingThumbnailInfo.MeshOffsets[j] - Vector3.up * 0.035f, Quaternion.Euler(0f, -170f, 0f), CurrentRenderingThumbnailInfo.Materials[j][k], 6, MyCamera, k);
					}
				}
			}
		}
	}

	private void OnPostRender()
	{
		framesRendered++;
		// framesRendered > 1 requires at least two renders into the current target texture before
		// the thumbnail counts as ready.
		if (MyCamera.enabled && framesRendered > 1 && CurrentRenderingThumbnailInfo != null && CurrentRenderingThumbnailInfo.Texture != null && CurrentRenderingThumbnailInfo.Texture.IsCreated() && MyCamera.targetTexture == CurrentRenderingThumbnailInfo.Texture)
		{
			CurrentRenderingThumbnailInfo.ReadyToShow = true;
			CurrentRenderingThumbnailInfo.ForceRedraw = false;
			CurrentRenderingThumbnailInfo.LastRenderedFrame = Time.frameCount;
		}
	}

	/// <summary>
	/// Removes the info from scheduling entirely; ReleaseThumbnailTexture only frees its texture,
	/// so the info can get a new one later.
	/// </summary>
	public void ReleaseThumbnail(PLCustomPawn_ThumbnailInfo info)
	{
		if (info != null)
		{
			ReleaseThumbnailTexture(info);
			MyThumbnailInfos.Remove(info);
		}
	}

	public void ReleaseThumbnailTexture(PLCustomPawn_ThumbnailInfo info)
	{
		if (info != null && info.Texture != null)
		{
			// The texture is not destroyed; it moves to the available pool, where GetRenderTexture
			// can reuse it.
			RenderTexturePool_InUse.Remove(info.Texture);
			RenderTexturePool_Available.Add(info.Texture);
			info.Texture = null;
		}
	}

	public PLCustomPawn_ThumbnailInfo RequestThumbnail(int inSize, Mesh[] meshes, Material[][] materials, Vector3[] meshOffsets, bool[] useBounds, bool forceRedraw = true)
	{
		// Only mesh and material identity are matched. A request with a different size reuses the
		// existing info at its original size.
		PLCustomPawn_ThumbnailInfo infoForMeshesAndMaterials = GetInfoForMeshesAndMaterials(meshes, materials);
		if (infoForMeshesAndMaterials == null)
		{
			infoForMeshesAndMaterials = new PLCustomPawn_ThumbnailInfo();
			infoForMeshesAndMaterials.ReadyToShow = false;
			infoForMeshesAndMaterials.Meshes = meshes;
			infoForMeshesAndMaterials.Materials = materials;
			infoForMeshesAndMaterials.Size = inSize;
			MyThumbnailInfos.Add(infoForMeshesAndMaterials);
		}
		// Offsets, bounds flags and the request frame are refreshed on every request, even for an
		// existing info.
		infoForMeshesAndMaterials.MeshOffsets = meshOffsets;
		infoForMeshesAndMaterials.UseBounds = useBounds;
		infoForMeshesAndMaterials.LastRequestedFrame = Time.frameCount;
		// Passing false never clears an earlier ForceRedraw; only OnPostRender clears it.
		if (forceRedraw)
		{
			infoForMeshesAndMaterials.ForceRedraw = true;
		}
		return infoForMeshesAndMaterials;
	}

	private PLCustomPawn_ThumbnailInfo GetInfoForMeshesAndMaterials(Mesh[] meshes, Material[][] materials)
	{
		foreach (PLCustomPawn_ThumbnailInfo myThumbnailInfo in MyThumbnailInfos)
		{
			// Infos whose mesh or material counts differ are skipped before any element is
			// compared.
			if (myThumbnailInfo == null || myThumbnailInfo.Meshes.Length != meshes.Length || myThumbnailInfo.Materials.Length != materials.Length)
			{
				continue;
			}
			bool flag = false;
			for (int i = 0; i < myThumbnailInfo.Meshes.Length; i++)
			{
				if (myThumbnailInfo.Meshes[i] != meshes[i])
				{
					flag = true;
					break;
				}
			}
			if (myThumbnailInfo.Materials.Length != materials.Length)
			{
				flag = true;
			}
			else
			{
				for (int j = 0; j < myThumbnailInfo.Materials.Length; j++)
				{
					if (myThumbnailInfo.Materials[j].Length != materials[j].Length)
					{
						flag = true;
						break;
					}
					for (int k = 0; k < myThumbnailInfo.Materials[j].Length; k++)
					{
						if (myThumbnailInfo.Materials[j][k] != materials[j][k])
						{
							flag = true;
							break;
						}
					}
				}
			}
			if (!flag)
			{
				return myThumbnailInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Every texture goes back to the pool and ReadyToShow is cleared. The next Update gives
	/// recently visible infos fresh textures, which are then rendered again.
	/// </summary>
	public void ResetAllThumbnails()
	{
		foreach (PLCustomPawn_ThumbnailInfo myThumbnailInfo in MyThumbnailInfos)
		{
			if (myThumbnailInfo != null)
			{
				ReleaseThumbnailTexture(myThumbnailInfo);
				myThumbnailInfo.ReadyToShow = false;
			}
		}
	}

	private void Update()
	{
		// Selection starts over every frame, so at most one thumbnail is drawn per frame.
		CurrentRenderingThumbnailInfo = null;
		int num = int.MaxValue;
		PLCustomPawn_ThumbnailInfo pLCustomPawn_ThumbnailInfo = null;
		foreach (PLCustomPawn_ThumbnailInfo myThumbnailInfo in MyThumbnailInfos)
		{
			if (myThumbnailInfo == null)
			{
				continue;
			}
			// Once an info has not been visible for more than 250 frames, it loses its texture and
			// drops out of selection until it is visible again.
			if (Time.frameCount - myThumbnailInfo.LastIsVisibleFrame > 250)
			{
				if (myThumbnailInfo.Texture != null)
				{
					ReleaseThumbnailTexture(myThumbnailInfo);
				}
			}
			else if (myThumbnailInfo.Texture == null)
			{
				myThumbnailInfo.Texture = GetRenderTexture(myThumbnailInfo.Size, myThumbnailInfo.Size, 16);
			}
			// Only infos that hold a created texture compete to be rendered.
			if (!(myThumbnailInfo.Texture != null) || !myThumbnailInfo.Texture.IsCreated())
			{
				continue;
			}
			int num2 = myThumbnailInfo.LastRenderedFrame;
			// Recently visible infos score 10000 lower, so they are rendered first. Example: a
			// visible info last rendered at frame 5000 scores -5000 and beats one last rendered at
			// frame 100. The guard is int.MinValue + 10000, which keeps the subtraction from
			// overflowing.
			if (Time.frameCount - myThumbnailInfo.LastIsVisibleFrame < 80 && num2 > -2147473648)
			{
				num2 -= 10000;
			}
			if (num2 < num)
			{
				num = num2;
				pLCustomPawn_ThumbnailInfo = myThumbnailInfo;
			}
		}
		CurrentRenderingThumbnailInfo = pLCustomPawn_ThumbnailInfo;
		// The camera is turned off when there is nothing to render.
		MyCamera.enabled = CurrentRenderingThumbnailInfo != null;
		QueueRendering();
	}

	/// <summary>
	/// Reuses a pooled texture only on an exact match of width, height and depth. Otherwise it
	/// creates a new one, in RGB565 when the platform supports it.
	/// </summary>
	private RenderTexture GetRenderTexture(int SizeX, int SizeY, int Depth)
	{
		RenderTexture renderTexture = null;
		foreach (RenderTexture item in RenderTexturePool_Available)
		{
			if (!(item != null) || item.width != SizeX || item.height != SizeY || item.depth != Depth)
			{
				continue;
			}
			renderTexture = item;
			break;
		}
		if (renderTexture != null)
		{
			RenderTexturePool_Available.Remove(renderTexture);
			RenderTexturePool_InUse.Add(renderTexture);
		}
		else
		{
			if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RGB565))
			{
				renderTexture = new RenderTexture(SizeX, SizeY, Depth, RenderTextureFormat.RGB565);
			}
			else
			{
				renderTexture = new RenderTexture(SizeX, SizeY, Depth, RenderTextureFormat.Default);
			}
			renderTexture.Create();
			RenderTexturePool_InUse.Add(renderTexture);
		}
		return renderTexture;
	}
}
