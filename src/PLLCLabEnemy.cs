/*
 * A lab creature that chases player pawns only while nobody is looking at it, and vanishes when
 * watched too long. Update runs on every client: it tracks how long players have or have not seen
 * the enemy, and uses the vanish window to drive lights, particles and the damage volume. On the
 * master client, AIUpdate picks a target and moves the character controller. The MainPathRoutine
 * coroutine requests A* paths toward the last target inside the enemy's own graph area, and
 * OnPathComplete stores them for AIUpdate to follow. The static All list lets enemies avoid piling
 * onto the same pawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class PLLCLabEnemy : PLCreature
{
	public override void OnDestroy()
	{
		base.OnDestroy();
		// Dropping out of the shared list keeps the target-scoring loop of the other enemies from
		// reading this destroyed instance.
		PLLCLabEnemy.All.Remove(this);
	}

	public void OnMeleeAttack()
	{
	}

	/// <summary>
	/// True only while a path exists and the index points at one of its waypoints. AIUpdate sets
	/// the index to int.MaxValue to invalidate the path without clearing it.
	/// </summary>
	public bool HasValidPathWithStepsToFollow()
	{
		return this.currentPath != null && this.currentPathIndex < this.currentPath.vectorPath.Count && this.currentPathIndex >= 0;
	}

	/// <summary>
	/// After a 3 second delay this loops once per frame. It finds the nearest walkable node to
	/// learn the enemy's graph area and updates the run-away state from visibility. It requests a
	/// new path to the last target when the previous request is over 4 seconds old or the current
	/// path is used up. Only one request is in flight at a time, and OnPathComplete clears the
	/// flag.
	/// </summary>
	private IEnumerator MainPathRoutine()
	{
		// Once any area has been found this stays true, so frames without a graph entity keep
		// using the last known AreaIndex.
		bool flag = false;
		yield return new WaitForSeconds(3f);
		while (Application.isPlaying)
		{
			yield return null;
			PLPathfinderGraphEntity pgefortliAndTransform = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(this.MyCurrentTLI, base.transform);
			if (pgefortliAndTransform != null)
			{
				this.myPGEConstraint.constrainWalkability = true;
				this.myPGEConstraint.walkable = true;
				this.myPGEConstraint.graphMask = PLBot.GetContraintForPGE(ref this.myPGEConstraint, pgefortliAndTransform).graphMask;
				NNInfoInternal nearest = pgefortliAndTransform.Graph.GetNearest(base.transform.position, this.myPGEConstraint);
				if (nearest.node != null)
				{
					this.AreaIndex = nearest.node.Area;
					flag = true;
				}
			}
			if (flag && this.lastTarget != null)
			{
				if (this.inRunAwayState)
				{
					// Run-away starts the moment a player can see the enemy and ends only after 6
					// seconds unseen.
					if (this.Time_NoPlayerCanSeeMe > 6f)
					{
						this.inRunAwayState = false;
					}
				}
				else if (this.CanPlayersCurrentlySeeMe())
				{
					this.inRunAwayState = true;
				}
				if (!this.pathRequestInProgress && pgefortliAndTransform != null && (Time.time - this.LastTime_StartCalculatingAttackPath > 4f || !this.HasValidPathWithStepsToFollow()))
				{
					this.myPGEConstraint.constrainArea = true;
					this.myPGEConstraint.area = (int)this.AreaIndex;
					NNInfoInternal nearest2 = pgefortliAndTransform.Graph.GetNearest(this.lastTarget.transform.position, this.myPGEConstraint);
					// Switched off right after this lookup because the same constraint object is
					// reused for the walkability query at the top of the loop.
					this.myPGEConstraint.constrainArea = false;
					// A target whose nearest node is in a different connected area is not chased,
					// since no path joins two areas.
					if (nearest2.node != null && nearest2.node.Area == this.AreaIndex)
					{
						GraphNode node = nearest2.node;
						this.AreaIndex = node.Area;
						this.pathRequestInProgress = true;
						this.LastTime_StartCalculatingAttackPath = Time.time;
						this.seeker.StartPath(base.transform.position, (Vector3)node.position, new OnPathDelegate(this.OnPathComplete), this.myPGEConstraint.graphMask);
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Returns to, moved back toward from when the two are closer than minDist. Example: distance
	/// 0.5 and minDist 2 give Mathf.Clamp(1.5, 2, 0.5). Unity's Clamp checks the lower bound first,
	/// so this returns 2 and the point moves 2 units. If from equals to, the normalized direction
	/// is zero and to is returned unchanged.
	/// </summary>
	public static Vector3 EnsureMinDist(Vector3 from, Vector3 to, float minDist)
	{
		Vector3 result = to;
		float magnitude = (to - from).magnitude;
		if (magnitude < minDist)
		{
			result += (from - to).normalized * Mathf.Clamp(minDist - magnitude, minDist, magnitude);
		}
		return result;
	}

	/// <summary>
	/// A failed path keeps the previous one. Either way the in-flight flag is cleared so
	/// MainPathRoutine may request again.
	/// </summary>
	public void OnPathComplete(Path p)
	{
		if (!p.error)
		{
			this.currentPath = p;
			this.currentPathIndex = 0;
		}
		this.pathRequestInProgress = false;
	}

	public PLPawn GetCurrentTarget()
	{
		return this.target;
	}

	public PLPawn GetLastTarget()
	{
		return this.lastTarget;
	}

	protected override void Start()
	{
		base.Start();
		// The coroutine starts before seeker is assigned, but its first step waits 3 seconds, so
		// seeker is set by the time a path is requested.
		base.StartCoroutine(this.MainPathRoutine());
		this.seeker = base.GetComponent<Seeker>();
		PLLCLabEnemy.All.Add(this);
		this.myPGEConstraint = new NNConstraint();
		this.myPGEConstraint.constrainWalkability = true;
		this.myPGEConstraint.walkable = true;
		this.MyDmgVolume = base.GetComponent<PLDynamicDamageOverTimeVolume>();
		this.PawnType = EPawnType.E_STALKER;
		this.AmbientSFX = base.gameObject.AddComponent<PLAmbientSFXControl>();
		this.AmbientSFX.Event = "sx_npc_lclabenemy_idle_loop";
		this.AmbientSFX.SFXEnabled = false;
		if (this.MyAnim != null)
		{
			// A random animator offset keeps several enemies out of step with each other.
			this.MyAnim.SetFloat("Offset", UnityEngine.Random.value);
		}
		this.randOffset = UnityEngine.Random.Range(0f, 10f);
		this.myLights = base.GetComponentsInChildren<Light>();
		this.myLightIntensities = new float[this.myLights.Length];
		for (int i = 0; i < this.myLightIntensities.Length; i++)
		{
			// Initial intensities are saved so Update can fade each light back to its own level.
			this.myLightIntensities[i] = this.myLights[i].intensity;
		}
		this.myFlickerLights = base.GetComponentsInChildren<PLFlickerLight>();
		this.myPSs = base.GetComponentsInChildren<ParticleSystem>();
		this.myPSEmms = new ParticleSystem.EmissionModule[this.myPSs.Length];
		for (int j = 0; j < this.myPSs.Length; j++)
		{
			// EmissionModule is a struct handle that writes through to its particle system, so
			// enabling an array element later changes the live system.
			this.myPSEmms[j] = this.myPSs[j].emission;
		}
		// Needs at least one child ParticleSystem; the first one's noise module carries the
		// distortion effect.
		this.PSNoise = this.myPSs[0].noise;
	}

	public override bool ShouldShowInHUD()
	{
		return false;
	}

	public override bool ShouldTakeDamage()
	{
		return false;
	}

	private bool InVanishWindow()
	{
		// True for 10 seconds after VanishNow runs. LastVanishTime starts at -100, so a new enemy
		// begins outside the window.
		return Time.time - this.LastVanishTime < 10f;
	}

	private bool PlayerNearby(Vector3 pos)
	{
		foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
		{
			// 49 is 7 squared, so any pawn of a player with a class within 7 units counts as
			// nearby.
			if (!(plplayer == null) && !(plplayer.GetPawn() == null) && plplayer.GetClassID() != -1 && Vector3.SqrMagnitude(plplayer.GetPawn().transform.position - pos) < 49f)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Tries up to 50 random points inside the graph bounds and snaps each to the nearest node in
	/// the enemy's area. It teleports one unit above the first such node that has no player within
	/// 7 units. If every try fails, the enemy stays where it is. constrainArea is left switched on
	/// in the shared constraint.
	/// </summary>
	private void MoveToRandomPosNow()
	{
		if (this.MyPGE == null)
		{
			return;
		}
		for (int i = 0; i < 50; i++)
		{
			Vector3 position = new Vector3(UnityEngine.Random.Range(this.MyPGE.GraphBounds.min.x, this.MyPGE.GraphBounds.max.x), UnityEngine.Random.Range(this.MyPGE.GraphBounds.min.y, this.MyPGE.GraphBounds.max.y), UnityEngine.Random.Range(this.MyPGE.GraphBounds.min.z, this.MyPGE.GraphBounds.max.z));
			this.myPGEConstraint.area = (int)this.AreaIndex;
			this.myPGEConstraint.constrainArea = true;
			NNInfoInternal nearest = this.MyPGE.Graph.GetNearest(position, this.myPGEConstraint);
			if (nearest.node == null)
			{
				continue;
			}
			Vector3 vector = (Vector3)nearest.node.position;
			if (nearest.node.Area == this.AreaIndex && !this.PlayerNearby(vector))
			{
				base.transform.position = vector + Vector3.up;
				return;
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		// After the first second of life, the graph entity is refreshed on about 1% of frames (5
		// of 500 values), or at once when none is cached.
		if (this.Lifetime > 1f && this.MyCurrentTLI != null && (global::UnityEngine.Random.Range(0, 500) < 5 || this.MyPGE == null))
		{
			this.MyPGE = PLPathfinder.GetInstance().GetPGEforTLIAndPosition(this.MyCurrentTLI, base.transform.position);
		}
		// Being seen does not count during the vanish window, so the unseen timer keeps growing
		// while vanished.
		if (this.CanPlayersCurrentlySeeMe() && !this.InVanishWindow())
		{
			this.Time_NoPlayerCanSeeMe = 0f;
			this.Time_APlayerCanSeeMe += Time.deltaTime;
		}
		else
		{
			this.Time_NoPlayerCanSeeMe += Time.deltaTime;
			this.Time_APlayerCanSeeMe = 0f;
		}
		// Edge detection: the vanish sound, the idle-loop silence and the teleport happen once,
		// when the window opens, not on every frame.
		if (this.InVanishWindow() != this.InVanishWindow_CachedForSFX)
		{
			this.InVanishWindow_CachedForSFX = this.InVanishWindow();
			if (this.InVanishWindow_CachedForSFX)
			{
				PLMusic.PostEvent("play_sx_npc_lclabenemy_vanish", base.gameObject);
				this.AmbientSFX.IsPlaying = false;
				// Only the master client teleports, in line with AIUpdate running only there.
				if (PhotonNetwork.isMasterClient)
				{
					this.MoveToRandomPosNow();
				}
			}
		}
		for (int i = 0; i < this.myLights.Length; i++)
		{
			Light light = this.myLights[i];
			if (light != null)
			{
				// Lights fade out while vanished or when seen within the last 3 seconds, and fade
				// back to their saved level only after 3 seconds unseen. With a factor of
				// deltaTime*6, about 95% of the gap closes in half a second.
				if (this.InVanishWindow())
				{
					light.intensity = Mathf.Lerp(light.intensity, 0f, Time.deltaTime * 6f);
				}
				else if (this.Time_NoPlayerCanSeeMe > 3f)
				{
					light.intensity = Mathf.Lerp(light.intensity, this.myLightIntensities[i], Time.deltaTime * 6f);
				}
				else
				{
					light.intensity = Mathf.Lerp(light.intensity, 0f, Time.deltaTime * 6f);
				}
			}
		}
		if (this.InVanishWindow())
		{
			this.MyDmgVolume.DamageEnabled = false;
			for (int j = 0; j < this.myPSEmms.Length; j++)
			{
				this.myPSEmms[j].enabled = false;
			}
			this.PSNoise.enabled = true;
			this.PSNoise.strength = Mathf.Lerp(this.PSNoise.strength.constant, 1f, Time.deltaTime);
		}
		else
		{
			this.MyDmgVolume.DamageEnabled = true;
			for (int k = 0; k < this.myPSEmms.Length; k++)
			{
				this.myPSEmms[k].enabled = true;
			}
			this.PSNoise.enabled = true;
			// The noise target grows by 0.03 per second of being watched. Example: 5 seconds
			// watched gives 0.15, which is when AIUpdate triggers the vanish. While vanished the
			// target is 1 instead.
			this.PSNoise.strength = Mathf.Lerp(this.PSNoise.strength.constant, this.Time_APlayerCanSeeMe * 0.03f, Time.deltaTime);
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
		// Health at or below 0.01 counts as dead. HasPlayedDeathSFX makes sure the death and
		// stop-loop sounds are posted only once.
		if (this.Health <= 0.01f)
		{
			if (!this.HasPlayedDeathSFX)
			{
				AkSoundEngine.PostEvent("play_sx_enemy_stalker_death", base.gameObject);
				AkSoundEngine.PostEvent("stop_sx_npc_lcLabEnemy_idle_loop", base.gameObject);
				this.HasPlayedDeathSFX = true;
			}
			this.IsDead = true;
		}
		this.MyAnim.SetBool("IsDead", this.IsDead);
		// Only the owning client destroys the networked object, ten seconds after death.
		if (this.timeDead > 10f && base.photonView.isMine)
		{
			PhotonNetwork.Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// Cached per frame because Update, AIUpdate and MainPathRoutine can each call it in the same
	/// frame. A team-0 player with a class sees the enemy when it lies in front of their horizontal
	/// look direction (dot above 0.35, about 70 degrees off forward) and both linecasts against
	/// layer mask 1024 are clear.
	/// </summary>
	private bool CanPlayersCurrentlySeeMe()
	{
		if (Time.frameCount <= this.cachedFrame_CanPlayersCurrentlySeeMe)
		{
			return this.cachedValue_CanPlayersCurrentlySeeMe;
		}
		this.cachedFrame_CanPlayersCurrentlySeeMe = Time.frameCount;
		foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
		{
			if (!(plplayer == null) && plplayer.TeamID == 0 && plplayer.GetClassID() != -1 && (!(plplayer.GetPawn() == null)))
			{
				Vector3 normalized = (base.transform.position - plplayer.GetPawn().transform.position).normalized;
				// One linecast runs from the enemy's centre to a quarter unit below the pawn, the
				// other from one unit above the enemy to the pawn.
				if (Vector3.Dot(plplayer.GetPawn().HorizontalMouseLook.transform.forward, normalized) > 0.35f && !Physics.Linecast(base.transform.position, plplayer.GetPawn().transform.position - Vector3.up * 0.25f, 1024) && !Physics.Linecast(base.transform.position + Vector3.up * 1f, plplayer.GetPawn().transform.position, 1024))
				{
					this.cachedValue_CanPlayersCurrentlySeeMe = true;
					return true;
				}
			}
		}
		this.cachedValue_CanPlayersCurrentlySeeMe = false;
		return false;
	}

	/// <summary>
	/// Called on every client through AIUpdate's RPC, so each client opens the vanish window by its
	/// own clock.
	/// </summary>
	[PunRPC]
	private void VanishNow()
	{
		this.LastVanishTime = Time.time;
	}

	/// <summary>
	/// Rejects positions within 60 units of the first AllTTIs transform, with vertical offset
	/// weighted by a quarter, and positions within 30 units of the chair. Example: 40 units away
	/// horizontally and 80 above scales to (40, 20), squared 2000 &lt; 3600, so that position is
	/// rejected.
	/// </summary>
	private bool PawnInValidTrackingPos(Vector3 pos)
	{
		if (this.MyCurrentTLI != null && this.MyCurrentTLI.AllTTIs[0] != null)
		{
			Vector3 vector = this.MyCurrentTLI.AllTTIs[0].transform.position - pos;
			vector.y *= 0.25f;
			if (Vector3.SqrMagnitude(vector) < 3600f)
			{
				return false;
			}
		}
		return !(PLLCChair.Instance != null) || Vector3.SqrMagnitude(PLLCChair.Instance.transform.position - pos) >= 900f;
	}

	/// <summary>
	/// Runs only on the master client. After 5 seconds of being watched, it broadcasts a vanish and
	/// stops for that frame. While seen it returns early and does not move. Otherwise it adds a
	/// push away from nearby creatures, scores pawns to pick a target, then steers along the path
	/// or straight at lastTarget with gravity and smoothing.
	/// </summary>
	private void AIUpdate()
	{
		// target is rebuilt on each call, while lastTarget persists and is what movement and
		// pathing follow.
		this.target = null;
		if (this.Time_APlayerCanSeeMe > 5f)
		{
			base.photonView.RPC("VanishNow", PhotonTargets.All, new object[0]);
			return;
		}
		if (this.CanPlayersCurrentlySeeMe())
		{
			return;
		}
		float num = float.MaxValue;
		Vector3 vector = this.AddedVel;
		foreach (PLCreature plcreature in PLGameStatic.Instance.AllCreatures)
		{
			if (!(plcreature == null) && plcreature != this)
			{
				float num2 = Vector3.SqrMagnitude(base.transform.position - plcreature.transform.position);
				if (num2 < 4f)
				{
					// Creatures closer than 2 units (squared distance under 4) push horizontally
					// with 7 × (4 − sqrDist). Example: at 1 unit the push is 7 × 3 = 21.
					vector += Vector3.ProjectOnPlane(base.transform.position - plcreature.transform.position, Vector3.up).normalized * 7f * Mathf.Clamp(4f - num2, 0f, 4f);
				}
			}
		}
		foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
		{
			if (!(plpawn == null) && !plpawn.IsDead && !plpawn.PreviewPawn && !plpawn.Cloaked && !(plpawn.MyCurrentTLI != this.MyCurrentTLI) && this.PawnInValidTrackingPos(plpawn.transform.position))
			{
				float num3 = Vector3.SqrMagnitude(base.transform.position - plpawn.transform.position);
				foreach (PLLCLabEnemy plllclabEnemy in PLLCLabEnemy.All)
				{
					if (plllclabEnemy != null && plllclabEnemy != this && plllclabEnemy.GetLastTarget() == plpawn)
					{
						// Each other enemy already following this pawn adds 490000 (700 squared)
						// to its score, so enemies spread across pawns when more than one is
						// eligible.
						num3 += 490000f;
					}
				}
				if (this.HadRecentLOSSuccessToTarget(plpawn))
				{
					// Recent line of sight quarters the squared score, which halves the effective
					// distance.
					num3 *= 0.25f;
				}
				if (num3 < num)
				{
					num = num3;
					this.target = plpawn;
				}
			}
		}
		Vector3 b = Vector3.zero;
		Quaternion quaternion = Quaternion.identity;
		if (this.lastTarget != null)
		{
			Vector3 to = PLLCLabEnemy.EnsureMinDist(base.transform.position, this.lastTarget.transform.position, 2f);
			b = (to - base.transform.position).normalized;
			quaternion = PLGlobal.SafeLookRotation((this.lastTarget.transform.position - base.transform.position).normalized, Vector3.up);
		}
		// Speed is 3 within 3 seconds of being seen and 9 after that. It drops to 1 when not
		// running away and any player recently had line of sight to the enemy.
		this.moveSpeed = ((this.Time_NoPlayerCanSeeMe <= 3f) ? 3f : 9f);
		if (!this.inRunAwayState && PLServer.Instance != null)
		{
			bool flag = false;
			foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
			{
				if (!(plplayer == null) && !(plplayer.GetPawn() == null) && plplayer.GetPawn().HadRecentLOSSuccessToTarget(this))
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				this.moveSpeed = 1f;
			}
		}
		if (this.HasValidPathWithStepsToFollow() && this.Time_NoPlayerCanSeeMe > 3f)
		{
			Vector3 vector2 = Vector3.zero;
			Vector3 a = this.currentPath.vectorPath[this.currentPathIndex] + Vector3.up * 0.5f;
			// A waypoint, raised half a unit, counts as reached within 2 units (squared distance
			// 4), and the index moves on.
			if (Vector3.SqrMagnitude(a - base.transform.position) < 4f)
			{
				this.currentPathIndex++;
			}
			// Steers horizontally toward a waypoint still over 1 unit away. Closer than that, it
			// uses the direction to lastTarget, but only when a current target exists.
			if ((a - base.transform.position).sqrMagnitude > 1f)
			{
				vector2 = Vector3.ProjectOnPlane((a - base.transform.position).normalized, Vector3.up);
			}
			else if (this.target != null)
			{
				vector2 = b;
			}
			vector += vector2 * this.moveSpeed;
		}
		else if (this.lastTarget != null)
		{
			vector += Vector3.ProjectOnPlane(b, Vector3.up) * this.moveSpeed;
		}
		// Yaw comes from the look rotation minus the animator child's local yaw, so the root
		// rotation makes up for the model's own offset.
		base.transform.rotation = Quaternion.Euler(new Vector3(0f, quaternion.eulerAngles.y - this.MyAnim.transform.localRotation.eulerAngles.y, 0f));
		// Gravity of 16 units/s² builds up in yVel, which resets to -1 when grounded, so a small
		// downward push stays on.
		this.yVel -= 16f * Time.deltaTime;
		vector.y += this.yVel;
		this.moveVecLastFrame = vector;
		// Velocity moves toward the desired vector by 5 × deltaTime per frame, and AddedVel decays
		// by 4 × deltaTime, so external pushes fade within about a quarter second.
		this.smoothMoveVel = Vector3.Lerp(this.smoothMoveVel, vector, Mathf.Clamp01(Time.deltaTime * 5f));
		this.MyCharacterController.Move(this.smoothMoveVel * Time.deltaTime);
		if (this.MyCharacterController.isGrounded)
		{
			this.yVel = -1f;
		}
		this.AddedVel = Vector3.Lerp(this.AddedVel, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 4f));
		if (this.target != null)
		{
			this.lastTarget = this.target;
		}
		// When lastTarget moves into a rejected area it is dropped, and the index becomes
		// int.MaxValue so the path counts as used up.
		if (this.lastTarget != null && !this.PawnInValidTrackingPos(this.lastTarget.transform.position))
		{
			this.lastTarget = null;
			this.currentPathIndex = int.MaxValue;
		}
	}

	/// <summary>
	/// Every started enemy, added in Start and removed in OnDestroy; AIUpdate reads it to penalize
	/// pawns that another enemy already follows.
	/// </summary>
	public static List<PLLCLabEnemy> All = new List<PLLCLabEnemy>();

	protected Vector3 AddedVel = Vector3.zero;

	protected Vector3 moveVecLastFrame = Vector3.zero;

	protected float moveSpeed = 4f;

	private PLAmbientSFXControl AmbientSFX;

	private PLPathfinderGraphEntity MyPGE;

	private NNConstraint myPGEConstraint;

	private PLDynamicDamageOverTimeVolume MyDmgVolume;

	private float LastAttackTime;

	private bool HasPlayedDeathSFX;

	private Vector3 smoothMoveVel = Vector3.zero;

	private float randOffset;

	private float yVel;

	private float Time_NoPlayerCanSeeMe;

	private float Time_APlayerCanSeeMe;

	private float LastVanishTime = -100f;

	private PLPawn lastTarget;

	private PLPawn target;

	private Seeker seeker;

	private Path currentPath;

	/// <summary>
	/// Index of the next waypoint in currentPath; int.MaxValue marks the path as used up.
	/// </summary>
	public int currentPathIndex;

	private bool pathRequestInProgress;

	/// <summary>
	/// Connected-area id of the node under the enemy; path goals and random teleports are limited
	/// to this area.
	/// </summary>
	private uint AreaIndex;

	private bool inRunAwayState;

	private float LastTime_StartCalculatingFleePath;

	private float LastTime_StartCalculatingAttackPath;

	private Light[] myLights;

	private PLFlickerLight[] myFlickerLights;

	private float[] myLightIntensities;

	private ParticleSystem[] myPSs;

	private ParticleSystem.EmissionModule[] myPSEmms;

	private ParticleSystem.NoiseModule PSNoise;

	private bool InVanishWindow_CachedForSFX;

	/// <summary>
	/// Frame number of the last visibility check; calls in the same frame reuse
	/// cachedValue_CanPlayersCurrentlySeeMe.
	/// </summary>
	private int cachedFrame_CanPlayersCurrentlySeeMe;

	private bool cachedValue_CanPlayersCurrentlySeeMe;
}
