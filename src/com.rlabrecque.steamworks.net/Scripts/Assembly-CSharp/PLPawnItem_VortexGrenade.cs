/*
 * Short-range knockback weapon built on the phase pistol. InternalFireShot does not fire locally;
 * it sends a ForceGunPushback_FireShot RPC to all clients with the player ID and item NetID.
 * FireShot spends ammo, plays effects and damages and pushes hostile targets inside a 7-unit
 * forward cone. Each push runs as a coroutine on the pawn that slides the target over 0.45
 * seconds. The slide is shortened for high-health targets and redirected to the nearest allowed
 * graph node when the path is blocked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using Pathfinding;
using UnityEngine;

public class PLPawnItem_VortexGrenade : PLPawnItem_PhasePistol
{
	public PLPawnItem_VortexGrenade()
	{
		this.Name = "I.M.P.A.C.T. Prototype";
		this.SubType = 28;
		this.m_MarketPrice = 3500;
		this.AmmoMax = 22;
		this.AmmoCurrent = this.AmmoMax;
		this.UsesAmmo = true;
		this.Desc = "Fires a short-range blast that bludgeons enemies and propels them backward. Also known as the \"Inter-Manifold Projector Arc / Combatant Thrower\".";
		this.MyUtilityType = EItemUtilityType.E_DAMAGE;
		this.AIEffectiveRange = 30f;
		this.m_AnimID = 4;
		this.MinAutoFireDelay = 0.3f;
		this.Unstable = true;
		this.invCameraFOVMultipler = 1.6f;
		// These settings make the nearest-node search in MoveCombatTargetOverTime keep to the
		// target's area and to walkable nodes.
		this.mySearchContraint.constrainArea = true;
		this.mySearchContraint.constrainWalkability = true;
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.VortexPrefab;
	}

	protected override GameObject CreateBoltGO()
	{
		return global::UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.ShotgunPistolBoltPrefab, this.GetBoltSpawnPos(), Quaternion.identity);
	}

	protected override float CalcDamageDone()
	{
		// 32 plus 8 per level, so level 2 deals 48.
		return 32f + 8f * (float)this.Level;
	}

	protected override void InternalFireShot()
	{
		// Needs ammo and an owning player; the shot itself is carried out through the RPC, not
		// here.
		if (this.AmmoCurrent > 0 && this.MySetupPawn.GetPlayer() != null)
		{
			PLServer.Instance.photonView.RPC("ForceGunPushback_FireShot", PhotonTargets.All, new object[]
			{
				this.MySetupPawn.GetPlayer().GetPlayerID(),
				this.NetID
			});
		}
	}

	public void FireShot()
	{
		if (this.AmmoCurrent > 0)
		{
			this.AmmoCurrent--;
			this.LastFireTime = Time.time;
			this.MyGunInstance.AltPS.Play();
			PLMusic.PostEvent("play_sx_player_item_weapon_vortexgrenade_explode", this.MyGunInstance.gameObject);
			this.Heat += 0.65f;
			this.MySetupPawn.VerticalMouseLook.RotationY_AddOverTime += 12f;
			this.MySetupPawn.VerticalMouseLook.RotationY += 2f;
			// The push distance is 2 plus the level, and the reach radius is 7 units.
			float num = 2f;
			num += (float)this.Level;
			float num2 = 7f;
			using (List<PLCombatTarget>.Enumerator enumerator = PLGameStatic.Instance.AllCombatTargets.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLCombatTarget plcombatTarget = enumerator.Current;
					// A target must exist, be alive, share the shooter's TLI, be hostile (its
					// friendliness differs from whether the shooter is on team 0) and lie within 7
					// units, compared as squared distances.
					if (!(plcombatTarget == null) && !plcombatTarget.IsDead && !(plcombatTarget.MyCurrentTLI != this.MySetupPawn.MyCurrentTLI) && plcombatTarget.GetIsFriendly() != (this.MySetupPawn.TeamID == 0) && Vector3.SqrMagnitude(plcombatTarget.transform.position - this.MySetupPawn.transform.position) < num2 * num2)
					{
						Vector3 normalized = (plcombatTarget.transform.position - this.MySetupPawn.transform.position).normalized;
						// A dot product above 0.1 with the camera's forward direction means the
						// target lies within about 84 degrees of where the pawn is looking.
						if (Vector3.Dot(normalized, this.MySetupPawn.PawnCamera.forward) > 0.1f)
						{
							// The push direction is flattened onto the horizontal plane, so the
							// target slides along the ground and is not lifted or pushed down.
							this.MySetupPawn.StartCoroutine(this.MoveCombatTargetOverTime(plcombatTarget, plcombatTarget.transform.position, plcombatTarget.transform.position + Vector3.ProjectOnPlane(normalized, Vector3.up).normalized * num));
							plcombatTarget.TakeDamage(this.CalcDamageDone(), true, this.MySetupPawn.CombatTargetID);
						}
					}
				}
			}
			// Firing breaks the shooter's cloak.
			this.MySetupPawn.Cloaked = false;
		}
	}

	private IEnumerator MoveCombatTargetOverTime(PLCombatTarget ct, Vector3 startPos, Vector3 endPos)
	{
		float duration = 0.45f;
		// The start time is set 1 ms earlier so that alpha is already above zero on the first
		// step.
		float startTime = Time.time - 0.001f;
		float timeSinceStarted = 0f;
		float alpha = 0f;
		float distMoved = 0f;
		float maxDistToMove = 2f;
		maxDistToMove += (float)this.Level;
		// Heavier targets move less: above 10000 max health they move 10% of the distance, above
		// 5000 they move 50%, and above 2000 they move 75%. For example, at level 1 the base
		// distance of 3 becomes 1.5 for a target with 6000 health.
		if ((float)ct.MaxHealth > 10000f)
		{
			maxDistToMove *= 0.1f;
		}
		else if ((float)ct.MaxHealth > 5000f)
		{
			maxDistToMove *= 0.5f;
		}
		else if ((float)ct.MaxHealth > 2000f)
		{
			maxDistToMove *= 0.75f;
		}
		Vector3 normalized = (endPos - startPos).normalized;
		// The probe point is taken along the push direction from the target's current position,
		// using the scaled distance rather than endPos.
		Vector3 vector = ct.transform.position + normalized * maxDistToMove;
		PLPathfinderGraphEntity pgeforTLIAndTransform = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(ct.MyCurrentTLI, ct.transform);
		// When the graph's linecast to the probe point reports a hit, endPos becomes the nearest
		// node position to the probe point within the target's area.
		if (pgeforTLIAndTransform != null && pgeforTLIAndTransform.Graph.Linecast(ct.transform.position, vector))
		{
			this.mySearchContraint.area = (int)ct.AreaIndex;
			endPos = pgeforTLIAndTransform.Graph.GetNearest(vector, this.mySearchContraint).clampedPosition;
		}
		for (;;)
		{
			// The slide stops when the target is gone, when it dies, or when alpha reaches 1.
			if (!(ct != null) || ct.IsDead || alpha >= 1f)
			{
				break;
			}
			timeSinceStarted = Time.time - startTime;
			alpha = timeSinceStarted / duration;
			Vector3 position = ct.transform.position;
			// Alpha can pass 1 on the last frame, and Vector3.Lerp clamps it so the target stops
			// at endPos.
			ct.transform.position = Vector3.Lerp(startPos, endPos, alpha);
			distMoved += Vector3.Distance(ct.transform.position, position);
			// The distance actually travelled is added up each frame, so the slide ends once
			// maxDistToMove is exceeded even if endPos lies farther away; this happens for heavy
			// targets whose distance was scaled down.
			if (distMoved > maxDistToMove)
			{
				break;
			}
			// The stun is set back to 2 on every frame of the slide.
			ct.StunnedAmount = 2f;
			yield return 0;
		}
		yield break;
	}

	public override string GetItemName(bool skipLocalization)
	{
		return PLLocalize.Localize("I.M.P.A.C.T. Prototype", skipLocalization) + base.GetItemEnd();
	}

	/// <summary>
	/// One constraint object is shared by all pushes, and its area is reassigned before each
	/// search.
	/// </summary>
	private Pathfinding.NNConstraint mySearchContraint = new Pathfinding.NNConstraint();
}
