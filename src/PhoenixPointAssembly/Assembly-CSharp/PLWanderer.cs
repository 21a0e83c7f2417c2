/*
 * Drives a networked character that switches between standing still at its spawn pose and walking
 * along A* paths, and stops wandering while its dialogue actor is in use. On the master client,
 * Update chooses a destination and asks the Seeker for a path. OnPathComplete stores the result,
 * and Update then walks its waypoints by index through CharacterController.SimpleMove. A repeating
 * cycle of Time.time × CycleTimeFactor modulo 100, compared with PercentTimeAtHome, decides home
 * versus away. Other clients receive position, target and flags through OnPhotonSerializeView and
 * the ForcePosRotUpdate RPC. Non-master clients report an active dialogue through the
 * InformMasterClientOfChat RPC.
 */
using System;
using System.Collections;
using Pathfinding;
using UnityEngine;
public class PLWanderer : PLMonoBehaviour
{
	public PLTeleportationLocationInstance MyCurrentTLI;
	public PLShipInfo CurrentShip;
	public RuntimeAnimatorController HomeAnimControllerOverride;
	public RuntimeAnimatorController WalkAnimControllerOverride;
	/// <summary>
	/// Percentage of each 100-unit cycle spent at home; with CycleTimeFactor 1 and the value 50,
	/// the first 50 s of every 100 s are home time.
	/// </summary>
	public float PercentTimeAtHome = 50f;
	public float CycleTimeFactor = 1f;
	public float CenterToFloor = 0.7f;
	private PLPathfinderGraphEntity MyPGE;
	private PLAnimatePawnByVelocity PawnByVelocity;
	private RuntimeAnimatorController defaultAnimController;
	private RuntimeAnimatorController currentAnimController;
	private Animator MyAnim;
	/// <summary>
	/// Starting at -10 means the 3 s gap between path requests is already met on the first request.
	/// </summary>
	private float LastRequestPathTime = -10f;
	private float LastAttemptPathTime = float.MinValue;
	private float LastSuccessfulPathTime = float.MinValue;
	private bool WaitingForPathReturn;
	private Path Path;
	public Seeker Seeker;
	public CharacterController CharacterController;
	private bool Init;
	private int CurrentPathIndex;
	private float Lifetime;
	private bool ShouldWander;
	private bool AtHome = true;
	private PLPawn NearestPawn;
	private Vector3 HomePos;
	private Quaternion HomeRot;
	private float yVel;
	private float LastClientNotifiedMasterClientOfDialogue = float.MinValue;
	public float Speed = 0.66f;
	public float RotationSpeed = 1f;
	public float DistanceToNodeActivationRange = 1.6f;
	public PLDialogueActorInstance DialogueActorInstance;
	public PLRadiusArea[] StayWithinAreas;
	public PLRadiusArea[] StayOutOfAreas;
	public float GravityScale = 1f;
	public bool ConstantlyMakeNewPaths;
	/// <summary>
	/// Kept between 0 and 1; it rises while close to HomePos and falls fast when far, so a wanderer
	/// lingering nearby eventually counts as near home.
	/// </summary>
	private float nearHomePosScore;
	private bool lastShouldBeAtHome;
	private Vector3 TargetPos = Vector3.zero;
	private NNConstraint myPGEConstraint = new NNConstraint();
	private bool firstAtHomeAttempt = true;
	private float lifetime;

	protected override void Start()
	{
		base.Start();
		MyAnim = GetComponent<Animator>();
		if (MyAnim != null)
		{
			defaultAnimController = GetComponent<Animator>().runtimeAnimatorController;
			currentAnimController = defaultAnimController;
			MyAnim.applyRootMotion = false;
		}
		PawnByVelocity = GetComponent<PLAnimatePawnByVelocity>();
		Seeker = GetComponent<Seeker>();
		// The home pose is whatever transform the object has when Start runs.
		HomePos = base.transform.position;
		HomeRot = base.transform.rotation;
		PLTeleportationLocationInstance tli = GetComponentInParent<PLTeleportationLocationInstance>();
		if (tli == null)
		{
			tli = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();
		}
		MyCurrentTLI = tli;
		PLShipConnection shipConnection = GetComponentInParent<PLShipConnection>();
		if (shipConnection == null)
		{
			CurrentShip = null;
		}
		else
		{
			CurrentShip = shipConnection.MyShip;
			// A ship connection in the parents overrides the TLI found above with that ship's TLI.
			MyCurrentTLI = shipConnection.MyShip.MyTLI;
		}
		if (ConstantlyMakeNewPaths)
		{
			LastSuccessfulPathTime = float.MinValue;
		}
		else
		{
			// Placing the last success 240–300 s in the past means the 60 s replanning gate in
			// Update is already open on the first frames.
			LastSuccessfulPathTime = Time.time - UnityEngine.Random.Range(240f, 300f);
		}
	}

	/// <summary>
	/// Waits two end-of-frame yields before assigning the controller; any exception from the
	/// assignment is swallowed and the animator is re-enabled either way.
	/// </summary>
	private IEnumerator DelayedRuntimeControllerSwitch(RuntimeAnimatorController runtimeAnim)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		try
		{
			MyAnim.runtimeAnimatorController = runtimeAnim;
		}
		catch
		{
		}
		MyAnim.enabled = true;
	}

	protected override void Update()
	{
		base.Update();
		if (myPGEConstraint == null)
		{
			myPGEConstraint = new NNConstraint();
		}
		lifetime += Time.deltaTime;
		if (DialogueActorInstance != null)
		{
			// About one frame in 80 rescans every pawn for the closest one within 5 units (25
			// squared).
			if (UnityEngine.Random.Range(0, 80) == 8)
			{
				NearestPawn = null;
				float closestSqrDist = 25f;
				for (int i = 0; i < PLGameStatic.Instance.AllPawns.Count; i++)
				{
					PLPawn pawn = PLGameStatic.Instance.AllPawns[i];
					if (pawn != null)
					{
						float sqrDist = Vector3.SqrMagnitude(base.transform.position - pawn.transform.position);
						if (sqrDist < closestSqrDist)
						{
							NearestPawn = pawn;
							closestSqrDist = sqrDist;
						}
					}
				}
			}
			// The dialogue counts as idle 3 s after its last activity; only the master writes
			// ShouldWander, while clients send an RPC at most once per second to keep the master's
			// timestamp fresh.
			if (Time.time - DialogueActorInstance.LastDialogueActorIsActiveTime > 3f)
			{
				if (PhotonNetwork.isMasterClient)
				{
					ShouldWander = true;
				}
			}
			else
			{
				if (PhotonNetwork.isMasterClient)
				{
					ShouldWander = false;
				}
				else if (Time.time - LastClientNotifiedMasterClientOfDialogue > 1f)
				{
					LastClientNotifiedMasterClientOfDialogue = Time.time;
					photonView.RPC("InformMasterClientOfChat", PhotonTargets.MasterClient);
				}
				if (NearestPawn != null && !AtHome)
				{
					// The look target is flattened to this object's height so only yaw changes;
					// the lerp factor of deltaTime × 0.5 turns it slowly.
					Vector3 lookTarget = Vector3.ProjectOnPlane(NearestPawn.transform.position, Vector3.up) + new Vector3(0f, base.transform.position.y, 0f);
					base.transform.rotation = Quaternion.Lerp(base.transform.rotation, PLGlobal.SafeLookRotation((lookTarget - base.transform.position).normalized), Time.deltaTime * 0.5f);
				}
			}
		}
		// Runs once, after the encounter reports its hub ID, and enables the CharacterController
		// that movement below relies on.
		if (!Init && PLEncounterManager.Instance != null && PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().IsGameInitWithHubID())
		{
			Init = true;
			if (CharacterController != null && !CharacterController.enabled)
			{
				CharacterController.enabled = true;
			}
		}
		bool shouldBeAtHome = false;
		// Example: factor 1, PercentTimeAtHome 50, Time.time 130 gives 130 % 100 = 30 < 50, so
		// home. On entering the home phase the path and success time are cleared so a path to
		// HomePos is requested at once.
		if (Time.time * CycleTimeFactor % 100f < PercentTimeAtHome)
		{
			shouldBeAtHome = true;
			if (lastShouldBeAtHome != shouldBeAtHome)
			{
				LastSuccessfulPathTime = float.MinValue;
				Path = null;
			}
		}
		bool nearHome = false;
		// Within 4 units the score grows 0.4/s, within 5 units 0.2/s, otherwise it drops 2/s; from
		// 0 it takes about 2.5 s inside 4 units to pass 0.99.
		float sqrDistToHome = Vector3.SqrMagnitude(HomePos - base.transform.position);
		if (sqrDistToHome < 16f)
		{
			nearHomePosScore += Time.deltaTime * 0.4f;
		}
		else if (sqrDistToHome < 25f)
		{
			nearHomePosScore += Time.deltaTime * 0.2f;
		}
		else
		{
			nearHomePosScore -= Time.deltaTime * 2f;
		}
		nearHomePosScore = Mathf.Clamp01(nearHomePosScore);
		// Squared thresholds are 6 (about 2.45 units) during home time and 4 (2 units) otherwise;
		// a saturated score also counts as near.
		if (sqrDistToHome < ((!shouldBeAtHome) ? 4f : 6f) || nearHomePosScore > 0.99f)
		{
			nearHome = true;
		}
		if (AtHome)
		{
			ShouldWander = false;
		}
		// MyPGE is looked up again about one frame in 200, or whenever it is missing.
		if (UnityEngine.Random.Range(0, 200) == 1 || MyPGE == null)
		{
			MyPGE = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(MyCurrentTLI, base.transform);
		}
		// Replanning needs all of the following: master client, an empty path or a 1-in-6 roll,
		// 1–2 s since the last attempt, and 60 s since the last success unless
		// ConstantlyMakeNewPaths.
		if (MyPGE != null && PhotonNetwork.isMasterClient && (Path == null || Path.path == null || Path.path.Count == 0 || UnityEngine.Random.Range(0, 6) == 0) && Time.time - LastAttemptPathTime > UnityEngine.Random.Range(1f, 2f) && (Time.time - LastSuccessfulPathTime > 60f || ConstantlyMakeNewPaths))
		{
			LastAttemptPathTime = Time.time;
			Vector3 destination = Vector3.zero;
			if (shouldBeAtHome)
			{
				destination = HomePos;
			}
			else if (StayWithinAreas != null && StayWithinAreas.Length > 0)
			{
				// Chooses a random area and a random point on its rim, then snaps it to the
				// nearest node in the same graph area as the wanderer's own nearest node, so the
				// destination is connected to the start.
				PLRadiusArea area = StayWithinAreas[UnityEngine.Random.Range(0, StayWithinAreas.Length)];
				if (area != null)
				{
					for (int j = 0; j < 10; j++)
					{
						float angle = UnityEngine.Random.Range(0f, (float)Math.PI * 2f);
						Vector3 candidate = area.transform.position + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * area.Radius;
						GraphNode startNode = AstarPath.active.GetNearest(base.transform.position, PLBot.GetContraintForPGE(ref myPGEConstraint, MyPGE)).node;
						if (startNode != null)
						{
							NNConstraint areaConstraint = NNConstraint.Default;
							areaConstraint.constrainArea = true;
							areaConstraint.area = (int)startNode.Area;
							destination = AstarPath.active.GetNearest(candidate, areaConstraint).clampedPosition;
							break;
						}
					}
				}
			}
			else
			{
				GraphNode startNode = AstarPath.active.GetNearest(base.transform.position, PLBot.GetContraintForPGE(ref myPGEConstraint, MyPGE)).node;
				if (startNode != null)
				{
					// Without areas, the destination is one random point on any node reachable
					// from the current node.
					destination = PathUtilities.GetPointsOnNodes(PathUtilities.GetReachableNodes(startNode), 1)[0];
				}
			}
			// Vector3.zero marks "no destination", so a destination exactly at the world origin is
			// never requested.
			if (destination != Vector3.zero)
			{
				bool destinationAllowed = true;
				if (destinationAllowed && StayOutOfAreas != null)
				{
					foreach (PLRadiusArea outArea in StayOutOfAreas)
					{
						// A destination strictly inside any non-null StayOutOfAreas circle
						// (squared distance below radius squared) is rejected.
						if (!(outArea != null) || !((outArea.transform.position - destination).sqrMagnitude < outArea.Radius * outArea.Radius))
						{
							continue;
						}
						destinationAllowed = false;
						break;
					}
				}
				// Only one request may be in flight, and requests are at least 3 s apart;
				// OnPathComplete clears WaitingForPathReturn.
				if (destinationAllowed && Time.time - LastRequestPathTime > 3f && !WaitingForPathReturn)
				{
					LastRequestPathTime = Time.time;
					WaitingForPathReturn = true;
					Seeker.StartPath(base.transform.position, destination, OnPathComplete, PLBot.GetContraintForPGE(ref myPGEConstraint, MyPGE).graphMask);
				}
			}
		}
		if (lifetime > 0.5f)
		{
			if (PhotonNetwork.isMasterClient && MyPGE != null)
			{
				bool atHomeNow = nearHome && shouldBeAtHome;
				// firstAtHomeAttempt forces one pass through this block even when AtHome already
				// matches.
				if (AtHome != atHomeNow || firstAtHomeAttempt)
				{
					firstAtHomeAttempt = false;
					// On leaving home, the wanderer snaps onto the nearest graph node so path
					// following starts on the graph. On arriving home, it snaps to the home pose
					// and broadcasts that pose to the other clients.
					if (AtHome)
					{
						GraphNode nearestNode = AstarPath.active.GetNearest(base.transform.position, PLBot.GetContraintForPGE(ref myPGEConstraint, MyPGE)).node;
						if (nearestNode != null)
						{
							base.transform.position = (Vector3)nearestNode.position;
						}
					}
					else
					{
						base.transform.position = HomePos;
						base.transform.rotation = HomeRot;
						photonView.RPC("ForcePosRotUpdate", PhotonTargets.Others, HomePos, HomeRot);
					}
					AtHome = atHomeNow;
				}
			}
			if (AtHome)
			{
				if (PawnByVelocity.enabled)
				{
					PawnByVelocity.enabled = false;
				}
				// The animator is disabled around the controller swap and re-enabled right after.
				if (HomeAnimControllerOverride != null && MyAnim != null && MyAnim.runtimeAnimatorController != HomeAnimControllerOverride && MyAnim.enabled)
				{
					MyAnim.enabled = false;
					MyAnim.runtimeAnimatorController = HomeAnimControllerOverride;
					MyAnim.enabled = true;
				}
			}
			else
			{
				if (!PawnByVelocity.enabled)
				{
					PawnByVelocity.enabled = true;
				}
				if (WalkAnimControllerOverride != null && MyAnim != null && MyAnim.runtimeAnimatorController != WalkAnimControllerOverride && MyAnim.enabled)
				{
					MyAnim.enabled = false;
					MyAnim.runtimeAnimatorController = WalkAnimControllerOverride;
					MyAnim.enabled = true;
				}
			}
		}
		// Gravity lowers yVel by 16 × GravityScale per second until a grounded frame resets it.
		yVel -= 16f * Time.deltaTime * GravityScale;
		Vector3 moveVelocity = Vector3.zero;
		if (PhotonNetwork.isMasterClient && PLEncounterManager.Instance != null && PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().IsGameInitWithHubID())
		{
			Lifetime += Time.deltaTime;
			if (Lifetime > 0.5f && Path != null)
			{
				if (ShouldWander)
				{
					// When the index runs past the end of the path, the target becomes the current
					// position and the replanning gate reopens.
					if (Path.path.Count > CurrentPathIndex && Path.vectorPath.Count > CurrentPathIndex)
					{
						_ = Path.path[CurrentPathIndex];
						Vector3 waypoint = Path.vectorPath[CurrentPathIndex];
						TargetPos = waypoint;
					}
					else
					{
						TargetPos = base.transform.position;
						if (PhotonNetwork.isMasterClient)
						{
							LastSuccessfulPathTime = float.MinValue;
						}
					}
				}
				else
				{
					TargetPos = base.transform.position;
				}
			}
		}
		// A zero TargetPos is treated as no target.
		if (TargetPos != Vector3.zero && ShouldWander)
		{
			float distToTarget = (base.transform.position - TargetPos).magnitude;
			Vector3 flatTarget = Vector3.ProjectOnPlane(TargetPos, Vector3.up) + new Vector3(0f, base.transform.position.y, 0f);
			Vector3 toTarget = Vector3.ProjectOnPlane(TargetPos - base.transform.position, Vector3.up).normalized;
			distToTarget = Mathf.Min((base.transform.position - flatTarget).magnitude, distToTarget);
			// Movement goes along the flat forward vector, scaled by how well it faces the target
			// (0–1) and by distance clamped to 0.8–1.3, then capped at the distance. Example:
			// Speed 0.66, facing 1, distance 2 gives 0.858; distance 0.5 gives 0.528, capped to
			// 0.5.
			float facingFactor = Mathf.Clamp(Vector3.Dot(Vector3.ProjectOnPlane(base.transform.forward, Vector3.up).normalized, toTarget), 0f, 1f);
			moveVelocity = Vector3.ProjectOnPlane(base.transform.forward, Vector3.up) * Speed * facingFactor * Mathf.Clamp(distToTarget, 0.8f, 1.3f);
			moveVelocity = moveVelocity.normalized * Mathf.Clamp(moveVelocity.magnitude, 0f, distToTarget);
			// Roughly one frame in 80, rotation snaps to face the target, but only when it is more
			// than about 0.55 units away horizontally (0.3 squared).
			if (UnityEngine.Random.Range(0, 80) == 0 && (flatTarget - base.transform.position).sqrMagnitude > 0.3f)
			{
				base.transform.rotation = Quaternion.LookRotation((flatTarget - base.transform.position).normalized);
			}
			// The waypoint counts as reached within DistanceToNodeActivationRange, and only the
			// master advances the index.
			if (distToTarget < DistanceToNodeActivationRange && PhotonNetwork.isMasterClient)
			{
				CurrentPathIndex++;
			}
		}
		moveVelocity.y += yVel;
		if (!AtHome)
		{
			CharacterController.SimpleMove(moveVelocity);
		}
		else
		{
			// While at home, the pose is pinned every frame instead of moving.
			base.transform.position = HomePos;
			base.transform.rotation = HomeRot;
		}
		if (CharacterController.isGrounded)
		{
			yVel = -1f;
		}
		lastShouldBeAtHome = shouldBeAtHome;
	}

	public void OnPathComplete(Path p)
	{
		// Only error-free paths replace the current one, restart at waypoint 0 and record the
		// success time; the wait flag is cleared on failure too, so a new request can follow.
		if (!p.error)
		{
			_ = Path;
			Path = p;
			CurrentPathIndex = 0;
			LastSuccessfulPathTime = Time.time;
		}
		WaitingForPathReturn = false;
	}

	private void Footstep()
	{
	}

	[PunRPC]
	private void InformMasterClientOfChat()
	{
		if (DialogueActorInstance != null)
		{
			DialogueActorInstance.LastDialogueActorIsActiveTime = Time.time;
		}
	}

	[PunRPC]
	private void ForcePosRotUpdate(Vector3 pos, Quaternion rot)
	{
		base.transform.position = pos;
		base.transform.rotation = rot;
		// Resetting TargetPos stops the client from walking back toward a stale target.
		TargetPos = pos;
	}

	/// <summary>
	/// Read order must match write order exactly. A received position is applied only when it
	/// differs by more than about 2.45 units (6 squared) or the wanderer is at home, so small drift
	/// is left to local movement.
	/// </summary>
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(base.transform.position);
			stream.SendNext(TargetPos);
			stream.SendNext(ShouldWander);
			stream.SendNext(AtHome);
			stream.SendNext(HomePos);
			stream.SendNext(HomeRot);
			return;
		}
		try
		{
			Vector3 receivedPos = (Vector3)stream.ReceiveNext();
			TargetPos = (Vector3)stream.ReceiveNext();
			ShouldWander = (bool)stream.ReceiveNext();
			AtHome = (bool)stream.ReceiveNext();
			if (Vector3.SqrMagnitude(base.transform.position - receivedPos) > 6f || AtHome)
			{
				base.transform.position = receivedPos;
			}
			HomePos = (Vector3)stream.ReceiveNext();
			HomeRot = (Quaternion)stream.ReceiveNext();
		}
		catch (InvalidCastException)
		{
		}
	}
}
