/*
 * Runs a patrolling guard drone that raises an alarm and calls in guards. On the master client, a
 * coroutine records the nav area under the robot about once a second and requests a path to
 * targetPos whenever none is held. Update follows that path, swaps between two patrol points,
 * scans pawns for intruders and broadcasts the alarm by RPC. Three seconds into an alarm, guards
 * may spawn. Other clients only ease toward the pose the master sends every 0.1 s. While alarmed,
 * lights and flare pulse red.
 */
using System;
using System.Collections;
using Pathfinding;
using UnityEngine;

public class PLRoamingSecurityGuardRobot : PLCombatTarget
{
	protected override void Start()
	{
		base.Start();
		// The coroutine waits 0.8–1 s before its first use of seeker, so seeker is assigned in
		// time.
		base.StartCoroutine(this.MainPathRoutine());
		this.seeker = base.GetComponent<Seeker>();
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.MyLights = base.GetComponentsInChildren<Light>();
		this.MyFlare = base.GetComponentInChildren<ProFlare>();
		// The original light colours are saved so the lights can return to them when the alarm
		// ends.
		this.MyLights_DefaultColors = new Color[this.MyLights.Length];
		for (int i = 0; i < this.MyLights.Length; i++)
		{
			this.MyLights_DefaultColors[i] = this.MyLights[i].color;
		}
		AkSoundEngine.PostEvent("play_sx_npc_investigator_idle", base.gameObject);
		AkSoundEngine.PostEvent("play_sx_npc_investigator_emote", base.gameObject);
	}

	/// <summary>
	/// Only stores the pose; on non-master clients Update eases toward it.
	/// </summary>
	public override void NetworkUpdate(Vector3 pos, Quaternion rot)
	{
		this.LastNetPos = pos;
		this.LastNetRot = rot;
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(this.PositionToPatrolTo, 2f);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(this.PositionToPatrolFrom, 2f);
		Gizmos.color = Color.white;
	}

	private void OnDestroy()
	{
		PLMusic.PostEvent("stop_sx_npc_investigator_idle", base.gameObject);
	}

	/// <summary>
	/// Any damage makes the master raise the alarm on every client.
	/// </summary>
	public override void TakeDamage(float inDmg, bool combat, int attackerCombatTargetID)
	{
		base.TakeDamage(inDmg, combat, attackerCombatTargetID);
		if (PhotonNetwork.isMasterClient)
		{
			this.photonView.RPC("OnFoundIntruder", PhotonTargets.All, new object[0]);
		}
	}

	/// <summary>
	/// The flag keeps the alert sound to once per alarm. Update clears the flag after 3 s.
	/// </summary>
	[PunRPC]
	public void OnFoundIntruder()
	{
		if (!this.FoundIntruder)
		{
			this.FoundIntruder = true;
			AkSoundEngine.PostEvent("play_sx_enemy_guard_bot_alert", base.gameObject);
		}
	}

	/// <summary>
	/// The death effects play only on the first call, while IsDead is still false.
	/// </summary>
	protected override void OnDeath()
	{
		if (!this.IsDead)
		{
			if (this.DeathPS != null)
			{
				this.DeathPS.Play();
			}
			PLMusic.PostEvent("play_sx_ship_generic_screen_explode_start", base.gameObject);
		}
		base.OnDeath();
	}

	protected override void Update()
	{
		base.Update();
		if (this.IsDead)
		{
			this.timeDead += Time.deltaTime;
			// Three seconds after death, the master destroys the networked object for everyone.
			if (this.timeDead > 3f && PhotonNetwork.isMasterClient)
			{
				PhotonNetwork.Destroy(base.gameObject);
			}
		}
		else
		{
			this.timeDead = 0f;
		}
		// Speed is displacement per unscaled frame time. prevSpd holds last frame's position and
		// feeds the investigator_speed RTPC.
		this.currentVel = (base.transform.position - this.prevSpd).magnitude / Time.unscaledDeltaTime;
		this.prevSpd = base.transform.position;
		PLMusic.SetRTPCValue("investigator_speed", this.currentVel);
		for (int i = 0; i < this.MyLights.Length; i++)
		{
			if (!this.FoundIntruder)
			{
				this.MyLights[i].color = this.MyLights_DefaultColors[i];
			}
			else
			{
				// The multiplier swings between 0.4 and 1.0 at 40 radians per second.
				this.MyLights[i].color = Color.red * (0.7f + 0.3f * Mathf.Sin(Time.time * 40f));
			}
		}
		if (!this.FoundIntruder)
		{
			this.MyFlare.GlobalTintColor = Color.white;
		}
		else
		{
			this.MyFlare.GlobalTintColor = Color.red * (0.7f + 0.3f * Mathf.Sin(Time.time * 40f));
		}
		// Patrol endpoints are chosen once the area index is known. The target is the graph point
		// nearest a spot 50 units away in a random direction; the start is the point nearest the
		// robot, both within the same area. targetPos is set whenever both nodes share an area.
		// The setup only completes when the two points are more than 25 units apart; otherwise it
		// retries next frame.
		if (this.Lifetime > 5f && !this.HasSetupPatrolPosition && this.AreaIndex_Setup)
		{
			PLPathfinderGraphEntity plpathfinderGraphEntity = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(this.MyCurrentTLI, base.transform);
			if (plpathfinderGraphEntity != null)
			{
				NNConstraint constraint = new NNConstraint();
				constraint.area = (int)this.AreaIndex;
				constraint.constrainArea = true;
				NNInfoInternal nearest = plpathfinderGraphEntity.Graph.GetNearest(base.transform.position + UnityEngine.Random.onUnitSphere * 50f, constraint);
				NNInfoInternal nearest2 = plpathfinderGraphEntity.Graph.GetNearest(base.transform.position, constraint);
				this.PositionToPatrolTo = nearest.clampedPosition;
				this.PositionToPatrolFrom = nearest2.clampedPosition;
				if (nearest.node != null && nearest2.node != null && nearest.node.Area == nearest2.node.Area)
				{
					this.targetPos = this.PositionToPatrolTo;
					this.currentPath = null;
					if (Vector3.Magnitude(this.PositionToPatrolTo - this.PositionToPatrolFrom) > 25.0f)
					{
						this.HasSetupPatrolPosition = true;
					}
				}
			}
		}
		// Detection is skipped for 10 s after the last spawn. Only uncloaked team-0 pawns with
		// recent line of sight within 20 units (squared 400) are checked.
		if (PhotonNetwork.isMasterClient && !this.FoundIntruder && !this.IsDead && Time.time - this.LastSpawnedGuardsTime > 10f)
		{
			foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
			{
				if (plpawn != null && plpawn.TeamID == 0 && !plpawn.Cloaked && this.HadRecentLOSSuccessToTarget(plpawn))
				{
					float num = Vector3.SqrMagnitude(base.transform.position - plpawn.transform.position);
					if (num < 400f)
					{
						float num2 = Vector3.Dot(Vector3.Normalize(plpawn.transform.position - base.transform.position), base.transform.forward);
						// The tiers widen as pawns get closer: within 18 units inside about 18°,
						// within 11 inside about 34°, within 4 inside about 78°, within 2 at any
						// angle. For example, a pawn 10 units away (squared 100) at dot 0.9 fails
						// the first tier and passes the second.
						if (num < 324f && num2 > 0.95f)
						{
							this.photonView.RPC("OnFoundIntruder", PhotonTargets.All, new object[0]);
							break;
						}
						if (num < 121f && num2 > 0.825f)
						{
							this.photonView.RPC("OnFoundIntruder", PhotonTargets.All, new object[0]);
							break;
						}
						if (num < 16f && num2 > 0.2f)
						{
							this.photonView.RPC("OnFoundIntruder", PhotonTargets.All, new object[0]);
							break;
						}
						if (num < 4f)
						{
							this.photonView.RPC("OnFoundIntruder", PhotonTargets.All, new object[0]);
							break;
						}
					}
				}
			}
		}
		if (this.FoundIntruder)
		{
			this.FoundIntruder_TimeSince += Time.deltaTime;
			if (this.FoundIntruder_TimeSince > 3f && !this.IsDead)
			{
				// Each client runs this timer and clears its own alarm. Only the master spawns, at
				// most once per 15 s. GuardsSpawned grows by 2 per spawn, so the cap of 10 allows
				// five spawns.
				if (Time.time - this.LastSpawnedGuardsTime > 15f && this.GuardsSpawned < 10)
				{
					this.LastSpawnedGuardsTime = Time.time;
					if (PhotonNetwork.isMasterClient)
					{
						if (this.MySpawner == null)
						{
							// The spawner is created once on this object, kept disabled, and
							// passed to DoSpawnStatic for its settings.
							this.MySpawner = NGUITools.AddMissingComponent<PLSpawner>(base.gameObject);
							this.MySpawner.Spawn = "Bandit";
							this.MySpawner.VisibleName_Override = this.SpawnedGuard_VisibleName;
							this.MySpawner.ShouldRespawnEnemy = false;
							this.MySpawner.Parameters.Add(new SpawnParameter
							{
								Name = "Elite"
							});
							this.MySpawner.enabled = false;
						}
						PLSpawner.DoSpawnStatic(PLEncounterManager.Instance.GetCPEI(), this.MySpawner.Spawn, base.transform, this.MySpawner, this.MyCurrentTLI, this.MyInterior, this);
						this.GuardsSpawned += 2;
					}
				}
				this.FoundIntruder_TimeSince = 0f;
				this.FoundIntruder = false;
			}
		}
		else
		{
			this.FoundIntruder_TimeSince = 0f;
		}
		if (PhotonNetwork.isMasterClient)
		{
			// The robot does not move while the alarm is up or when no graph covers it.
			if (!this.FoundIntruder && PLPathfinder.GetInstance().GetPGEforTLIAndTransform(this.MyCurrentTLI, base.transform) != null)
			{
				int num3 = 1;
				// Within 3 units (squared 9) of an endpoint, the robot retargets the other
				// endpoint. Clearing the path makes the coroutine request a new one.
				if (Vector3.SqrMagnitude(base.transform.position - this.PositionToPatrolFrom) < 9f)
				{
					if (this.targetPos != this.PositionToPatrolTo)
					{
						this.targetPos = this.PositionToPatrolTo;
						this.currentPath = null;
					}
				}
				else if (Vector3.SqrMagnitude(base.transform.position - this.PositionToPatrolTo) < 9f && this.targetPos != this.PositionToPatrolFrom)
				{
					this.targetPos = this.PositionToPatrolFrom;
					this.currentPath = null;
				}
				Vector3 a = Vector3.zero;
				if (num3 != 0)
				{
					if (this.currentPath != null && this.currentPath.vectorPath.Count > this.currentPathIndex)
					{
						// Each waypoint is raised 0.5 units; the index advances once the robot is
						// within 1 unit of it. Movement eases in with a sine bob of ±0.4.
						this.targetPos_ShortTerm = this.currentPath.vectorPath[this.currentPathIndex] + Vector3.up * 0.5f;
						if (Vector3.SqrMagnitude(this.targetPos_ShortTerm - base.transform.position) < 1f)
						{
							this.currentPathIndex++;
						}
						a = (this.targetPos_ShortTerm - base.transform.position).normalized;
						base.transform.position = Vector3.Lerp(base.transform.position, this.targetPos_ShortTerm + new Vector3(0f, Mathf.Sin(Time.time) * 0.4f, 0f), Mathf.Clamp01(Time.deltaTime * 2f));
					}
					else
					{
						// Once the path is used up it is cleared, so the coroutine requests
						// another.
						this.currentPath = null;
					}
				}
				if (a != Vector3.zero)
				{
					base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(a), Mathf.Clamp01(Time.deltaTime * 0.65f));
				}
			}
		}
		else if (this.LastNetPos != Vector3.zero)
		{
			base.transform.position = Vector3.Lerp(base.transform.position, this.LastNetPos, Mathf.Clamp01(Time.deltaTime * 5f));
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, this.LastNetRot, Mathf.Clamp01(Time.deltaTime * 8f));
		}
		// Pose updates go out unreliably, at most once per 0.1 s.
		if (PhotonNetwork.isMasterClient && Time.time - this.LastTimeSentNetUpdate > 0.1f)
		{
			this.LastTimeSentNetUpdate = Time.time;
			PLServer.Instance.SendUnreliableCombatTargetUpdateToOthers(this.CombatTargetID, base.transform.position, base.transform.rotation);
		}
	}

	/// <summary>
	/// A failed path leaves the old path in place. The in-progress flag is cleared either way, so
	/// the coroutine can ask again.
	/// </summary>
	public void OnPathComplete(Path p)
	{
		if (!p.error)
		{
			this.currentPath = p;
			this.currentPathIndex = 0;
		}
		PLMusic.PostEvent("play_sx_npc_investigator_emote", base.gameObject);
		this.pathRequestInProgress = false;
	}

	private IEnumerator MainPathRoutine()
	{
		while (Application.isPlaying)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.8f, 1f));
			if (PhotonNetwork.isMasterClient)
			{
				if (this.AreaIndex_Setup)
				{
					PLPathfinderGraphEntity nearPGE = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(this.MyCurrentTLI, base.transform);
					if (nearPGE != null)
					{
						// The area is sampled one unit below the robot.
						NNInfoInternal nnInfoInternal = nearPGE.Graph.GetNearest(base.transform.position - Vector3.up);
						if (nnInfoInternal.node != null)
						{
							this.AreaIndex = nnInfoInternal.node.Area;
						}
						if (this.currentPath == null && !this.pathRequestInProgress)
						{
							this.pathRequestInProgress = true;
							this.seeker.StartPath(base.transform.position, this.targetPos, new OnPathDelegate(this.OnPathComplete));
						}
					}
				}
			}
		}
		yield break;
	}

	private Seeker seeker;

	private Path currentPath;

	public int currentPathIndex;

	private bool pathRequestInProgress;

	public Vector3 targetPos;

	public Vector3 targetPos_ShortTerm;

	public ParticleSystem DeathPS;

	private float LastSpawnedGuardsTime;

	private bool FoundIntruder;

	private float FoundIntruder_TimeSince;

	private float LastTimeSentNetUpdate;

	private float timeDead;

	private int GuardsSpawned;

	public string SpawnedGuard_VisibleName = "Guard";

	private bool HasSetupPatrolPosition;

	private Vector3 PositionToPatrolTo;

	private Vector3 PositionToPatrolFrom;

	private Vector3 LastNetPos;

	private Quaternion LastNetRot;

	private Vector3 prevSpd;

	private float currentVel;

	private Light[] MyLights;

	private ProFlare MyFlare;

	private Color[] MyLights_DefaultColors;

	private PLSpawner MySpawner;
}
