/*
 * Drives a stalker enemy that hunts player pawns inside its stalker volumes. On every client,
 * Update turns it toward the nearest uncloaked pawn within 6 units and melees when facing it
 * within 2 units. Update also handles death and removes the object later. Only the master client
 * runs AIUpdate. Every 5 seconds, with even odds, it broadcasts StartTeleportSequence with random
 * delays, so all clients run FlashlightTeleport with the same timing. That coroutine flickers and
 * cuts the flashlights of pawns in the volumes, jumps to a walkable point in front of a target,
 * strikes, and then moves to a hiding place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class PLStalkerPawn : PLPawnBase
{
	/// <summary>
	/// Rebuilds the list from scratch: live team-0 pawns that have a player whose class ID isn't
	/// -1; the break adds a pawn only once even if several volumes contain it.
	/// </summary>
	private void UpdatePawnsInVolumes()
	{
		this.PawnsInVolumes.Clear();
		foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
		{
			if (!(plpawn == null) && !(plpawn.GetPlayer() == null) && plpawn.TeamID == 0 && plpawn.GetPlayer().GetClassID() != -1 && !plpawn.IsDead)
			{
				foreach (PLAABB plaabb in this.MyStalkerVolumes)
				{
					if (plaabb.Contains(plpawn.transform.position, 1f))
					{
						this.PawnsInVolumes.Add(plpawn);
						break;
					}
				}
			}
		}
	}

	public void OnMeleeAttack()
	{
	}

	protected override void Start()
	{
		base.Start();
		this.MyConstraint = new NNConstraint();
		this.MyConstraint.constrainWalkability = true;
		this.MyConstraint.walkable = true;
		this.PawnType = EPawnType.E_STALKER;
		if (this.DeathPS != null)
		{
			this.DeathPSEmm = this.DeathPS.emission;
		}
		this.AmbientSFX = base.gameObject.AddComponent<PLAmbientSFXControl>();
		this.AmbientSFX.Event = "sx_enemy_stalker_amb_loop";
		this.AmbientSFX.SFXEnabled = true;
	}

	protected override void Update()
	{
		base.Update();
		// After the first second, refreshes the graph entity with a 1% chance per frame (5 in
		// 500), or at once when none is cached.
		if (this.Lifetime > 1f && this.MyCurrentTLI != null && (UnityEngine.Random.Range(0, 500) < 5 || this.MyPGE == null))
		{
			this.MyPGE = PLPathfinder.GetInstance().GetPGEforTLIAndPosition(this.MyCurrentTLI, base.transform.position);
		}
		if (this.AmbientSFX != null)
		{
			this.AmbientSFX.IsOnShip = (this.CurrentShip != null);
			this.AmbientSFX.Interior = this.MyInterior;
		}
		if (PhotonNetwork.isMasterClient)
		{
			this.AIUpdate();
		}
		// 36 is a squared distance, so only pawns within 6 units count; the loop keeps the
		// closest.
		float num = 36f;
		PLPawn plpawn = null;
		foreach (PLPawn plpawn2 in PLGameStatic.Instance.AllPawns)
		{
			if (!(plpawn2 == null) && !plpawn2.IsDead && !plpawn2.Cloaked)
			{
				float sqrMagnitude = (plpawn2.transform.position - base.transform.position).sqrMagnitude;
				if (sqrMagnitude < num)
				{
					num = sqrMagnitude;
					plpawn = plpawn2;
				}
			}
		}
		Vector3 vector = Vector3.zero;
		// Without a target, the stalker keeps its heading and vector stays at zero, so magnitude2
		// becomes the distance to the world origin.
		Vector3 normalized = base.transform.forward;
		if (plpawn != null)
		{
			vector = plpawn.transform.position;
			normalized = vector - base.transform.position;
			normalized.y = 0f;
			normalized.Normalize();
		}
		Quaternion quaternion = Quaternion.LookRotation(normalized);
		// Dot of forward with the flattened direction; above 0.5 means within about 60 degrees,
		// which the attack check requires.
		float num2 = Vector3.Dot(base.transform.forward, normalized);
		float magnitude2 = (vector - base.transform.position).magnitude;
		// Within 0.3 units the direction is unstable, so the current rotation is kept.
		if (magnitude2 < 0.3f)
		{
			quaternion = base.transform.rotation;
		}
		if (Health <= 0.01f)
		{
			if (!this.HasPlayedDeathSFX)
			{
				AkSoundEngine.PostEvent("play_sx_enemy_stalker_death", base.gameObject);
				this.HasPlayedDeathSFX = true;
			}
			IsDead = true;
		}
		this.MyAnim.SetBool("IsDead", IsDead);
		if (!IsDead)
		{
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, quaternion, Mathf.Clamp01(Time.deltaTime * 9f));
		}
		// Melee needs a target ahead, within 2 units, at least 3 seconds since the last attack,
		// and a living stalker; it deals 20 damage.
		if (plpawn != null && num2 > 0.5f && magnitude2 < 2f && Time.time - this.LastAttackTime > 3f && !IsDead)
		{
			if (UnityEngine.Random.value < 0.5f)
			{
				this.MyAnim.SetTrigger("Attack1");
			}
			else
			{
				this.MyAnim.SetTrigger("Attack2");
			}
			this.LastAttackTime = Time.time;
			plpawn.TakeDamage(20f, true, this.CombatTargetID);
		}
		if (this.DeathPS != null)
		{
			this.DeathPSEmm.enabled = (IsDead && this.timeDead < 8f);
		}
		// Only the owning client destroys the networked object, once it has been dead for more
		// than 10 seconds.
		if (this.timeDead > 10f && this.photonView.isMine)
		{
			PhotonNetwork.Destroy(base.gameObject);
		}
	}

	private void OnDrawGizmos()
	{
		foreach (GraphNode graphNode in this.PossibleNodesList)
		{
			Gizmos.DrawWireSphere((Vector3)graphNode.position, 1f);
		}
		Gizmos.DrawWireSphere(Vector3.zero, 2f);
	}

	/// <summary>
	/// True when any team-0 pawn is within 2 units, or within 40 units with the stalker in front of
	/// its horizontal look direction (dot above 0).
	/// </summary>
	private bool CanPlayersCurrentlySeeMe()
	{
		foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
		{
			if (!(plplayer == null) && plplayer.TeamID == 0 && plplayer.GetClassID() != -1 && !(plplayer.GetPawn() == null))
			{
				Vector3 vector = (base.transform.position - plplayer.GetPawn().transform.position).normalized;
				float num = Vector3.Dot(plplayer.GetPawn().HorizontalMouseLook.transform.forward, vector);
				float magnitude = (plplayer.GetPawn().transform.position - base.transform.position).magnitude;
				if ((magnitude < 40f && num > 0f) || magnitude < 2f)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// seed1 and seed2 are delays in seconds picked by the master in AIUpdate (0.8–1.5 and
	/// 1.2–2.4), so every client waits the same amounts.
	/// </summary>
	private IEnumerator FlashlightTeleport(float seed1, float seed2)
	{
		using (List<PLPawn>.Enumerator enumerator = this.PawnsInVolumes.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPawn plpawn = enumerator.Current;
				if (plpawn != null)
				{
					plpawn.FlashlightShouldFlickerRequest();
				}
			}
		}
		yield return new WaitForSeconds(seed1);
		// Refreshed after the flicker so pawns that entered or left the volumes during the wait
		// are counted.
		this.UpdatePawnsInVolumes();
		bool pointIsVerified = false;
		PLPawn targetedPawn;
		Vector3 randomPoint = this.GetRandomPointInStalkerVolumes(out targetedPawn);
		int loops = 0;
		NNConstraint constraint = new NNConstraint();
		constraint.walkable = true;
		constraint.constrainDistance = true;
		constraint.constrainWalkability = true;
		// Up to 100 tries, one frame apart on failure, to snap the point onto a walkable node; if
		// all fail, the last unverified point is still used.
		while (!pointIsVerified && loops < 100 && !this.IsDead)
		{
			if (this.MyPGE == null)
			{
				this.MyPGE = PLPathfinder.GetInstance().GetPGEforPlayer(this.MyPlayer, false);
			}
			if (this.MyPGE != null && this.MyPGE.Graph != null)
			{
				NNInfoInternal nninfoInternal = this.MyPGE.Graph.GetNearest(randomPoint, constraint);
				if (nninfoInternal.node != null)
				{
					pointIsVerified = true;
					// The clamped node position is raised 1.6 units.
					randomPoint = nninfoInternal.clampedPosition + Vector3.up * 1.6f;
				}
			}
			if (!pointIsVerified)
			{
				randomPoint = this.GetRandomPointInStalkerVolumes(out targetedPawn);
				yield return new WaitForEndOfFrame();
			}
			int num = loops;
			loops = num + 1;
		}
		if (!this.IsDead)
		{
			foreach (PLPawn plpawn2 in this.PawnsInVolumes)
			{
				if (plpawn2 != null)
				{
					plpawn2.FlashlightShouldDisableRequest();
				}
			}
			this.TeleportPS.Play();
			yield return new WaitForEndOfFrame();
			base.transform.position = randomPoint;
			// The 40-damage hit lands only if the target is still within 3 units (9 squared) of
			// the landing point.
			if (targetedPawn != null && (targetedPawn.transform.position - base.transform.position).sqrMagnitude < 9f)
			{
				targetedPawn.TakeDamage(40f, true, this.CombatTargetID);
			}
			if (UnityEngine.Random.value < 0.5f)
			{
				this.MyAnim.SetTrigger("Attack1");
			}
			else
			{
				this.MyAnim.SetTrigger("Attack2");
			}
			this.LastAttackTime = Time.time;
			// After seed2 seconds, flashlights flicker again for seed1 seconds and are cut before
			// the stalker leaves.
			yield return new WaitForSeconds(seed2);
			if (!this.IsDead)
			{
				foreach (PLPawn plpawn3 in this.PawnsInVolumes)
				{
					if (plpawn3 != null)
					{
						plpawn3.FlashlightShouldFlickerRequest();
					}
				}
				yield return new WaitForSeconds(seed1);
				foreach (PLPawn plpawn4 in this.PawnsInVolumes)
				{
					if (plpawn4 != null)
					{
						plpawn4.FlashlightShouldDisableRequest();
					}
				}
			}
			if (!this.IsDead)
			{
				this.TeleportPS.Play();
				yield return new WaitForEndOfFrame();
				base.transform.position = this.GetRandomHidingPosition() + Vector3.up * 1f;
			}
		}
		if (this.timeDead > 20f && this.photonView.isMine)
		{
			PhotonNetwork.Destroy(base.gameObject);
		}
		yield break;
	}

	private Vector3 GetRandomHidingPosition()
	{
		// With no hiding places, the stalker stays where it is.
		if (this.HidingPlaces.Length == 0)
		{
			return base.transform.position;
		}
		return this.HidingPlaces[UnityEngine.Random.Range(0, this.HidingPlaces.Length)].position;
	}

	private void AIUpdate()
	{
		// LastAIUpdateTime starts at float.MinValue, so the first call passes this 5-second check.
		if (Time.time - this.LastAIUpdateTime > 5f)
		{
			this.LastAIUpdateTime = Time.time;
			if (UnityEngine.Random.value < 0.5f && !this.IsDead)
			{
				this.photonView.RPC("StartTeleportSequence", PhotonTargets.All, new object[]
				{
					UnityEngine.Random.Range(0.8f, 1.5f),
					UnityEngine.Random.Range(1.2f, 2.4f)
				});
			}
		}
	}

	[PunRPC]
	private void StartTeleportSequence(float seed1, float seed2)
	{
		base.StartCoroutine(this.FlashlightTeleport(seed1, seed2));
	}

	private float GetAmtLightAtPos(Light flashlight, Vector3 pos)
	{
		Vector3 forward = flashlight.transform.forward;
		Vector3 vector = pos;
		Vector3 position = flashlight.transform.position;
		// Half the spot cone angle in radians (0.017453292 is pi/180); a 60-degree spot gives
		// about 0.524. The method returns 1 inside range and cone, otherwise 0.
		float num = flashlight.spotAngle * 0.017453292f * 0.5f;
		if ((flashlight.transform.position - vector).sqrMagnitude < flashlight.range * flashlight.range)
		{
			Vector3 normalized = (vector - position).normalized;
			if (Vector3.Dot(normalized, forward) > 0f && Mathf.Acos(Vector3.Dot(normalized, forward)) <= num)
			{
				return 1f;
			}
		}
		return 0f;
	}

	private Vector3 GetRandomPointInStalkerVolumes(out PLPawn targetedPawn)
	{
		if (this.PawnsInVolumes.Count > 0)
		{
			// Up to 8 random picks from PawnsInVolumes, repeats allowed, before falling back to a
			// random point in a volume.
			for (int i = 0; i < 8; i++)
			{
				PLPawn plpawn = this.PawnsInVolumes[UnityEngine.Random.Range(0, this.PawnsInVolumes.Count)];
				if (!(plpawn == null) && !plpawn.IsDead && !plpawn.PreviewPawn && !plpawn.Cloaked)
				{
					Vector3 normalized = Vector3.ProjectOnPlane(UnityEngine.Random.onUnitSphere, Vector3.up).normalized;
					// 1.8 units ahead along the pawn's horizontal look direction, plus a random
					// horizontal offset of 0.3 units.
					Vector3 vector = plpawn.transform.position + plpawn.HorizontalMouseLook.transform.forward * 1.8f + normalized * 0.3f;
					targetedPawn = plpawn;
					return vector;
				}
			}
		}
		if (this.MyStalkerVolumes.Length == 0)
		{
			targetedPawn = null;
			return Vector3.zero;
		}
		// Fallback: picks a volume at random, then a uniform point inside its bounds, with no
		// targeted pawn.
		int num = UnityEngine.Random.Range(0, this.MyStalkerVolumes.Length);
		Vector3 max = this.MyStalkerVolumes[num].GetMax(1f);
		Vector3 min = this.MyStalkerVolumes[num].GetMin(1f);
		float x = UnityEngine.Random.Range(min.x, max.x);
		float y = UnityEngine.Random.Range(min.y, max.y);
		float z = UnityEngine.Random.Range(min.z, max.z);
		targetedPawn = null;
		return new Vector3(x, y, z);
	}

	public PLAABB[] MyStalkerVolumes;

	public Transform[] HidingPlaces;

	public ParticleSystem TeleportPS;

	public ParticleSystem DeathPS;

	private ParticleSystem.EmissionModule DeathPSEmm;

	private PLAmbientSFXControl AmbientSFX;

	private PLPathfinderGraphEntity MyPGE;

	private NNConstraint MyConstraint;

	private List<GraphNode> PossibleNodesList = new List<GraphNode>();

	private float LastAttackTime;

	private List<PLPawn> PawnsInVolumes = new List<PLPawn>();

	private bool HasPlayedDeathSFX;

	private GraphNode TargetNode;

	private float LastAIUpdateTime = float.MinValue;
}
