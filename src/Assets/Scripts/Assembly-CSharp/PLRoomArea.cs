/*
 * Marks a room region on a ship. Each instance registers in the static All list for its lifetime
 * and caches its child bounding boxes and renderers on Awake. Contains and GetClosestAABB query
 * those boxes, and Show and Hide toggle every cached renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLRoomArea : MonoBehaviour
{
	/// <summary>
	/// Instances add themselves in Awake and remove themselves in OnDestroy.
	/// </summary>
	public static List<PLRoomArea> All = new List<PLRoomArea>();

	public PLRoomArea[] RoomsToHide = new PLRoomArea[0];

	public PLShipConnection MyShipConnection;

	private PLAABB[] MyAABBs = new PLAABB[0];

	private Renderer[] MyRenderers = new Renderer[0];

	private bool m_IsVisible = true;

	private void Awake()
	{
		All.Add(this);
		// Passing true includes inactive children, so boxes and renderers under disabled objects
		// are cached too.
		MyAABBs = GetComponentsInChildren<PLAABB>(true);
		MyRenderers = GetComponentsInChildren<Renderer>(true);
		if (MyShipConnection == null)
		{
			MyShipConnection = GetComponentInParent<PLShipConnection>();
		}
	}

	private void OnDestroy()
	{
		All.Remove(this);
	}

	/// <summary>
	/// True if any cached box contains the point; a room with no boxes contains nothing.
	/// </summary>
	public bool Contains(Vector3 inPos, float scale = 1f)
	{
		foreach (PLAABB aabb in MyAABBs)
		{
			if (aabb != null && aabb.Contains(inPos, scale))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Compares squared distances to each box's transform position, not to its surface; returns
	/// null when no box exists.
	/// </summary>
	public PLAABB GetClosestAABB(Vector3 inPos)
	{
		PLAABB result = null;
		float closestDist = float.MaxValue;
		foreach (PLAABB aabb in MyAABBs)
		{
			if (aabb != null)
			{
				float dist = Vector3.SqrMagnitude(aabb.transform.position - inPos);
				if (dist < closestDist)
				{
					closestDist = dist;
					result = aabb;
				}
			}
		}
		return result;
	}

	public bool IsVisible()
	{
		return m_IsVisible;
	}

	public void Show()
	{
		SetVisible(true);
	}

	public void Hide()
	{
		SetVisible(false);
	}

	/// <summary>
	/// Renderers are touched only when the state changes; since the flag starts true, Show does
	/// nothing until Hide has been called.
	/// </summary>
	private void SetVisible(bool visible)
	{
		if (m_IsVisible != visible)
		{
			m_IsVisible = visible;
			foreach (Renderer renderer in MyRenderers)
			{
				if (renderer != null)
				{
					renderer.enabled = visible;
				}
			}
		}
	}
}
