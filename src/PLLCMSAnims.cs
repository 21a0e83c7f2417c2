/*
 * Feeds an animator a fresh random Chance value once per second, and hides the skinned mesh while
 * XR is on and the local player sits in the chair. Camera_Shake adds shake to the local pawn when
 * it is within 50 units.
 */
using System;
using UnityEngine;

public class PLLCMSAnims : MonoBehaviour
{
	private void Start()
	{
		this.m_Anims = base.GetComponent<Animator>();
		this.skinnedMesh = base.GetComponentInChildren<SkinnedMeshRenderer>();
	}

	private void Update()
	{
		if (this.m_Anims != null && Time.time - this.LastChanceUpdatedTime > 1f)
		{
			this.LastChanceUpdatedTime = Time.time;
			this.m_Anims.SetFloat("Chance", global::UnityEngine.Random.value);
		}
		bool enabled = true;
		// Only the local player whose ID matches the chair occupant has the mesh hidden; every
		// other client keeps drawing it.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled && PLLCChair.Instance != null && PLLCChair.Instance.PlayerIDInChair == (int)PLNetworkManager.Instance.LocalPlayerID)
		{
			enabled = false;
		}
		this.skinnedMesh.enabled = enabled;
	}

	public void Camera_Shake()
	{
		if (PLNetworkManager.Instance.MyLocalPawn != null)
		{
			float num = (PLNetworkManager.Instance.MyLocalPawn.transform.position - base.transform.position).sqrMagnitude;
			float num2 = 50f;
			num2 *= num2;
			if (num < num2)
			{
				PLNetworkManager.Instance.MyLocalPawn.CameraShake += 4f;
			}
		}
	}

	private Animator m_Anims;

	private float LastChanceUpdatedTime;

	private SkinnedMeshRenderer skinnedMesh;
}
