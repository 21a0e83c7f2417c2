/*
 * Per-thumbnail state that the thumbnail renderer reads and writes: what to draw, frame stamps for
 * scheduling and eviction, and a pooled render texture.
 */
using UnityEngine;

public class PLCustomPawn_ThumbnailInfo
{
	public Mesh[] Meshes;

	public Material[][] Materials;

	public Vector3[] MeshOffsets;

	public bool[] UseBounds;

	public int Size;

	public int LastRequestedFrame = int.MinValue;

	public int LastRenderedFrame = int.MinValue;

	public bool ReadyToShow;

	public bool ForceRedraw;

	public int LastIsVisibleFrame = int.MinValue;

	public Rect TextureRect;

	public RenderTexture Texture;
}
