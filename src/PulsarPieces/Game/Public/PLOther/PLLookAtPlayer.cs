/*
 * Turns a character's head toward the nearest player in front of it, within MaxRange, using a
 * FinalIK LookAtIK solver. A player scan runs about every 0.8 seconds. Every frame, the target
 * point and IK weight are eased toward that player's eyes, or back to straight ahead. The IK
 * component is switched off when its weight is near zero or no local camera can see this layer.
 */
using System;
using System.Collections.Generic;
using RootMotion.FinalIK;
using UnityEngine;

public class PLLookAtPlayer : MonoBehaviour
{
	public LookAtIK LookAtIK;

	public Animator HeadAnimator;
	public float MaxRange = 2f;
	public bool ShouldBeActivelyLooking = true;

	private PLPlayer PlayerLookingAt;

	private Animator MyAnimator;
	/// <summary>
	/// MinValue makes the first Update scan at once.
	/// </summary>
	private float LastCheckForNearPlayerTime = float.MinValue;

	private void Start()
	{
		this.LookAtIK = base.GetComponent<LookAtIK>();
		if (this.LookAtIK != null && this.LookAtIK.solver != null && this.LookAtIK.solver.target == null)
		{
			// When no target is assigned, a child transform is created to move around, starting
			// with zero weight so the head does not snap.
			this.LookAtIK.solver.target = new GameObject("LookAtTarget").transform;
			this.LookAtIK.solver.target.parent = this.LookAtIK.transform;
			this.LookAtIK.solver.IKPositionWeight = 0f;
		}
	}

	private void OnDisable()
	{
		// Zeroing the weight and disabling the solver stops a pose from being kept while this
		// component is off.
		if (this.LookAtIK != null && this.LookAtIK.solver != null)
		{
			this.LookAtIK.solver.IKPositionWeight = 0f;
			this.LookAtIK.enabled = false;
		}
	}

	private void Update()
	{
		if (Time.time - this.LastCheckForNearPlayerTime > 0.8f)
		{
			// A random offset of up to 0.1 s staggers scans across instances, giving gaps of about
			// 0.7 to 0.9 s.
			this.LastCheckForNearPlayerTime = Time.time + UnityEngine.Random.Range(-0.1f, 0.1f);
			this.PlayerLookingAt = null;
			if (this.ShouldBeActivelyLooking)
			{
				// Squared distances avoid square roots. Each closer match lowers the bar, so the
				// nearest pawn wins. A dot product above 0.4 means within about 66 degrees of
				// forward.
				float num = this.MaxRange * this.MaxRange;
				using (List<PLPlayer>.Enumerator enumerator = PLServer.Instance.AllPlayers.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PLPlayer plplayer = enumerator.Current;
						if (plplayer != null && plplayer.GetPawn() != null)
						{
							float num2 = Vector3.SqrMagnitude(base.transform.position - plplayer.GetPawn().transform.position);
							if (num2 < num && Vector3.Dot((plplayer.GetPawn().transform.position - base.transform.position).normalized, base.transform.forward) > 0.4f)
							{
								this.PlayerLookingAt = plplayer;
								num = num2;
							}
						}
					}
				}
			}
		}
		if (this.HeadAnimator != null)
		{
			// The head animator is told "IsDead" whenever active looking is off.
			this.HeadAnimator.SetBool("IsDead", !this.ShouldBeActivelyLooking);
		}
		if (this.LookAtIK != null)
		{
			if (this.LookAtIK.solver != null)
			{
				bool flag = false;
				// Tracking also needs the pawn's first head renderer and a looser cone (dot above
				// 0.2, about 78 degrees), so a chosen player can drift a little without losing the
				// gaze.
				if (this.ShouldBeActivelyLooking && this.PlayerLookingAt != null && this.PlayerLookingAt.GetPawn() != null && this.PlayerLookingAt.GetPawn().HeadRenderers != null && this.PlayerLookingAt.GetPawn().HeadRenderers.Length != 0 && this.PlayerLookingAt.GetPawn().HeadRenderers[0] != null && Vector3.Dot((this.PlayerLookingAt.GetPawn().transform.position - base.transform.position).normalized, base.transform.forward) > 0.2f)
				{
					flag = true;
				}
				if (flag)
				{
					// The local player is looked at through the camera's eye anchor, and other
					// players through their pawn camera.
					if (this.PlayerLookingAt == PLNetworkManager.Instance.LocalPlayer)
					{
						this.LookAtIK.solver.target.position = Vector3.Lerp(this.LookAtIK.solver.target.position, PLCameraSystem.GetCenterEyeAnchor().position, Mathf.Clamp01(Time.deltaTime * 4f));
					}
					else
					{
						this.LookAtIK.solver.target.position = Vector3.Lerp(this.LookAtIK.solver.target.position, this.PlayerLookingAt.GetPawn().PawnCamera.position, Mathf.Clamp01(Time.deltaTime * 4f));
					}
					this.LookAtIK.solver.IKPositionWeight = Mathf.Lerp(this.LookAtIK.solver.IKPositionWeight, 1f, Mathf.Clamp01(Time.deltaTime * 1.5f));
				}
				else
				{
					// With nobody to look at, the target drifts to one unit in front of this
					// transform and the weight eases down to 0.
					this.LookAtIK.solver.target.position = Vector3.Lerp(this.LookAtIK.solver.target.position, base.transform.TransformPoint(Vector3.forward), Mathf.Clamp01(Time.deltaTime * 2f));
					this.LookAtIK.solver.IKPositionWeight = Mathf.Lerp(this.LookAtIK.solver.IKPositionWeight, 0f, Mathf.Clamp01(Time.deltaTime * 1.5f));
				}
				// The solver stays disabled once the weight falls under 0.001, or when local
				// cameras cannot render this object's layer.
				this.LookAtIK.enabled = (this.LookAtIK.solver.IKPositionWeight >= 0.001f && PLCameraSystem.Instance.LocalCamerasCanSeeLayer(base.gameObject.layer));
				return;
			}
			this.LookAtIK.enabled = false;
		}
	}
}
