/*
 * A networked hovering enemy: on the master client it wanders a pathfinding area by flying toward
 * unvisited nearby graph nodes, turns toward pawns, powered ship systems or nearby system objects,
 * and fires bolts, while other clients only ease toward the pose received in NetworkUpdate.
 * MainPathRoutine picks a destination about once a second and asks the Seeker for a path.
 * OnPathComplete stores that path, and Update flies along it waypoint by waypoint. Update also
 * fills nodesInArea_Cached and visitedNodes, which the coroutine reads, so no destination is
 * chosen until that cache has been filled. Shots are fired locally by Server_FireShot and replayed
 * on other clients through an RPC that carries the same bolt ID.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class PLBoardingBot : PLCombatTarget
{
	/// <summary>
	/// Destination node of the current wander leg. While it is non-null MainPathRoutine picks no
	/// new destination, and it is cleared there once the followed path is used up.
	/// </summary>
	private GraphNode NextMainPathPos;

	private Seeker seeker;

	private Path currentPath;

	/// <summary>
	/// Waypoint in currentPath.vectorPath being flown toward. OnPathComplete resets it to 0.
	/// </summary>
	public int currentPathIndex;

	/// <summary>
	/// Set just before Seeker.StartPath and cleared in OnPathComplete, even for a failed path, so
	/// only one request is pending at a time.
	/// </summary>
	private bool pathRequestInProgress;

	public Vector3 targetPos;

	/// <summary>
	/// Node positions the bot has passed within 5 units of. MainPathRoutine never picks these as
	/// destinations.
	/// </summary>
	private List<Int3> visitedNodes = new List<Int3>();

	/// <summary>
	/// System objects already looked at, skipped as investigation targets until the list is
	/// randomly cleared.
	/// </summary>
	private List<GameObject> investigatedGOs = new List<GameObject>();

	private List<Component> ComponentsToCasuallyInvestigate = new List<Component>();

	private float lastInvestigateActionCompletedTime;

	/// <summary>
	/// Layer last applied (10 outside a ship, 11 inside), so the renderers are only relayered when
	/// this changes.
	/// </summary>
	private int visualLastSetLayer;

	private Transform currentInvestigationTarget;

	private float LastTimeSentNetUpdate;

	private Vector3 LastNetPos;

	private Quaternion LastNetRot;

	/// <summary>
	/// Point being scanned, or Vector3.zero when there is none. It is written only on the master
	/// client.
	/// </summary>
	public Vector3 LastNetScanPos;

	/// <summary>
	/// Area of the node nearest below the bot. Only nodes in this area are cached, drawn and chosen
	/// as destinations.
	/// </summary>
	private uint AreaIndexForSearching;

	private Vector3 prevSpd;

	private float currentVel;

	private Light[] MyLights;

	private Color[] MyLights_DefaultColors;

	private Renderer[] MyRenderers;

	private float LastShotFiredTime;

	private bool nodesCountInArea_cache_IsFirstFrame = true;

	private uint nodesCountInArea_cachedAreaIndexForSearching;

	private int nodesCountInArea;

	private List<GraphNode> nodesInArea_Cached = new List<GraphNode>();

	[Header("Sound")]
	public bool IsPlayingScanSFX;

	private PLPawn TargetPawn;

	private PLSystemInstance TargetSystemInstance;

	private bool firstVisualFrame = true;

	protected override void Start()
	{
		base.Start();
		// Keeps the bot alive across scene loads.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		// The coroutine first waits 0.8 to 1 seconds, so seeker, assigned on the next line, is set
		// before the coroutine uses it.
		StartCoroutine(MainPathRoutine());
		seeker = GetComponent<Seeker>();
		MyLights = GetComponentsInChildren<Light>();
		MyRenderers = GetComponentsInChildren<Renderer>();
		MyLights_DefaultColors = new Color[MyLights.Length];
		for (int i = 0; i < MyLights.Length; i++)
		{
			MyLights_DefaultColors[i] = MyLights[i].color;
		}
		// Inside a ship, every PLSystemInstance under its dynamic and static interiors becomes a
		// candidate for investigation.
		if (CurrentShip != null && CurrentShip.InteriorDynamic != null)
		{
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorDynamic.GetComponentsInChildren<PLSystemInstance>());
		}
		if (CurrentShip != null && CurrentShip.InteriorStatic != null)
		{
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorStatic.GetComponentsInChildren<PLSystemInstance>());
		}
		firstVisualFrame = true;
	}

	public override void NetworkUpdate(Vector3 pos, Quaternion rot)
	{
		// Only stored here. Non-master clients ease toward these values in Update.
		LastNetPos = pos;
		LastNetRot = rot;
	}

	public void OnDrawGizmos()
	{
		PLPathfinderGraphEntity graphEntity = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(MyCurrentTLI, base.transform);
		if (graphEntity != null)
		{
			// Editor view of wander coverage: nodes in the search area are drawn green if visited
			// and red otherwise.
			graphEntity.Graph.GetNodes(delegate(GraphNode node)
			{
				if (node.Area == AreaIndexForSearching)
				{
					if (visitedNodes.Contains(node.position))
					{
						Gizmos.color = Color.green;
					}
					else
					{
						Gizmos.color = Color.red;
					}
					Gizmos.DrawSphere((Vector3)node.position, 0.5f);
				}
				return true;
			});
		}
		Gizmos.color = Color.white;
	}

	private void OnDestroy()
	{
		PLMusic.PostEvent("stop_sx_npc_investigator_idle", base.gameObject);
		PLMusic.PostEvent("play_sx_npc_investigator_death", base.gameObject);
	}

	private GameObject CreateBoltGO()
	{
		return UnityEngine.Object.Instantiate(PLGlobal.Instance.LaserPistolBoltPrefab);
	}

	[PunRPC]
	private void FireShot_Network(Vector3 aimAtPoint, Vector3 destNormal, int newBoltID)
	{
		FireShot(aimAtPoint, destNormal, newBoltID, null);
	}

	public override bool IgnoreIsFriendlyTargetingForDamageCalculations()
	{
		return true;
	}

	private void FireShot(Vector3 aimAtPoint, Vector3 destNormal, int newBoltID, Collider hitCollider)
	{
		GameObject boltGO = CreateBoltGO();
		PLBolt bolt = boltGO.GetComponent<PLBolt>();
		// 30 damage plus 6 per chaos level, so chaos 3 gives 48.
		bolt.DamageDone = 30f;
		if (PLServer.Instance != null)
		{
			bolt.DamageDone += (float)PLServer.Instance.ChaosLevel * 6f;
		}
		bolt.ProjSpeed = 50f;
		bolt.Setup(base.transform.position, aimAtPoint, destNormal, Vector3.zero, null, this, newBoltID, hitCollider);
		// The bolt and all its children are moved onto the bot's current layer.
		Transform[] childTransforms = boltGO.GetComponentsInChildren<Transform>();
		foreach (Transform transform in childTransforms)
		{
			transform.gameObject.layer = base.gameObject.layer;
		}
		PLMusic.PostEvent("play_sx_npc_investigator_shoot", base.gameObject);
		// CombatRoutine measures its fire interval from this time.
		LastShotFiredTime = Time.time;
	}

	private void Server_FireShot()
	{
		Ray ray = new Ray(base.transform.position, base.transform.forward);
		RaycastHit hitInfo = default(RaycastHit);
		Vector3 aimAtPoint = default(Vector3);
		Vector3 destNormal = default(Vector3);
		Collider hitCollider = null;
		// If nothing is hit, the bolt aims 100 units straight ahead, with a normal facing back
		// along the ray.
		if (Physics.Raycast(ray, out hitInfo, 5000f, 2 | GetCurrentRaycastCollisionMask() | 0x8000))
		{
			aimAtPoint = hitInfo.point;
			destNormal = hitInfo.normal;
			hitCollider = hitInfo.collider;
		}
		else
		{
			aimAtPoint = ray.origin + ray.direction * 100f;
			destNormal = -ray.direction;
		}
		// The same bolt ID is used locally and sent to the other clients, so every copy of the
		// shot shares one ID.
		int newBoltID = BoltIDCounter++;
		FireShot(aimAtPoint, destNormal, newBoltID, hitCollider);
		// Other clients replay the shot. The master has already fired its own copy above.
		photonView.RPC("FireShot_Network", PhotonTargets.Others, aimAtPoint, destNormal, newBoltID);
	}

	private void CombatRoutine()
	{
		// Targets are re-picked on about 2 frames in 20. Otherwise the previous choices stay.
		if (Random.Range(0, 20) < 2)
		{
			TargetPawn = null;
			float bestScore = float.MaxValue;
			foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
			{
				if (!(pawn != null) || (bool)pawn.Cloaked || pawn.PreviewPawn || (bool)pawn.IsDead || !HadRecentLOSSuccessToTarget(pawn))
				{
					continue;
				}
				Vector3 direction = (pawn.transform.position - base.transform.position).normalized;
				float distance = (pawn.transform.position - base.transform.position).magnitude;
				float facing = Vector3.Dot(direction, base.transform.forward);
				// A lower score is better. A pawn dead ahead (facing 1) scores 0 at any distance,
				// while a pawn 10 units directly to the side scores 10 and one 10 units behind
				// scores 20.
				float score = distance * (1f - facing);
				if (score < bestScore)
				{
					bestScore = score;
					TargetPawn = pawn;
				}
			}
			TargetSystemInstance = null;
			// 81 is 9 squared, so only systems within 9 units count, and the nearest unobstructed
			// one wins.
			float closestSystemDistSq = 81f;
			if (CurrentShip != null)
			{
				foreach (PLSystemInstance repairableSystemInstance in CurrentShip.RepairableSystemInstances)
				{
					if (!(repairableSystemInstance != null) || !(repairableSystemInstance.MySystem != null) || !((float)repairableSystemInstance.MySystem.Health > 0.5f))
					{
						continue;
					}
					float distSq = Vector3.SqrMagnitude(base.transform.position - repairableSystemInstance.transform.position);
					if (!(distSq < closestSystemDistSq))
					{
						continue;
					}
					// Line of sight is cast from 1 unit above the system toward the bot, using the
					// mask for the bot's layer (11 gives 2048, any other gives 1024). Any hit
					// other than the system or the bot blocks it.
					Vector3 origin = repairableSystemInstance.transform.position + Vector3.up;
					Ray ray = new Ray(origin, (base.transform.position - origin).normalized);
					RaycastHit[] hits;
					if (base.gameObject.layer == 11)
					{
						hits = Physics.RaycastAll(ray, (base.transform.position - origin).magnitude, 2048);
					}
					else
					{
						hits = Physics.RaycastAll(ray, (base.transform.position - origin).magnitude, 1024);
					}
					bool blocked = false;
					foreach (RaycastHit raycastHit in hits)
					{
						if (raycastHit.transform != repairableSystemInstance.transform && raycastHit.transform != base.transform)
						{
							blocked = true;
							break;
						}
					}
					if (!blocked)
					{
						closestSystemDistSq = distSq;
						TargetSystemInstance = repairableSystemInstance;
					}
				}
			}
		}
		// Chaos shortens the interval by 0.1 s per level, so chaos 5 gives 1.0 s.
		float fireInterval = 1.5f;
		if (PLServer.Instance != null)
		{
			fireInterval -= (float)PLServer.Instance.ChaosLevel * 0.1f;
		}
		if (!(Time.time - LastShotFiredTime > fireInterval) || IsWeaponStunned())
		{
			return;
		}
		if ((bool)TargetPawn)
		{
			// A pawn takes priority over a system. A shot needs the target within about 25 degrees
			// of forward (dot > 0.9), and then has a 9 in 25 chance each frame.
			if (Vector3.Dot((TargetPawn.transform.position - base.transform.position).normalized, base.transform.forward) > 0.9f && Random.Range(0, 25) < 9)
			{
				Server_FireShot();
			}
		}
		else if ((bool)TargetSystemInstance && Vector3.Dot((TargetSystemInstance.transform.position + Vector3.up - base.transform.position).normalized, base.transform.forward) > 0.9f && Random.Range(0, 25) < 9)
		{
			Server_FireShot();
		}
	}

	protected override void Update()
	{
		base.Update();
		// Speed is the distance moved since the previous frame's position, stored in prevSpd,
		// divided by the unscaled frame time. It drives an audio parameter.
		currentVel = (base.transform.position - prevSpd).magnitude / Time.unscaledDeltaTime;
		prevSpd = base.transform.position;
		PLMusic.SetRTPCValue("investigator_speed", currentVel);
		if (CurrentShip == null)
		{
			// firstVisualFrame is only cleared once a non-null renderer has been relayered, so the
			// relayering repeats until one exists.
			if (visualLastSetLayer != 10 || firstVisualFrame)
			{
				visualLastSetLayer = 10;
				base.gameObject.layer = 10;
				Renderer[] myRenderers = MyRenderers;
				foreach (Renderer renderer in myRenderers)
				{
					if (renderer != null)
					{
						renderer.gameObject.layer = 10;
						firstVisualFrame = false;
					}
				}
			}
		}
		else if (CurrentShip != null && (visualLastSetLayer != 11 || firstVisualFrame))
		{
			visualLastSetLayer = 11;
			base.gameObject.layer = 11;
			Renderer[] myRenderers = MyRenderers;
			foreach (Renderer renderer2 in myRenderers)
			{
				if (renderer2 != null)
				{
					renderer2.gameObject.layer = 11;
					firstVisualFrame = false;
				}
			}
		}
		if (PhotonNetwork.isMasterClient)
		{
			CombatRoutine();
			if (Health <= 0f)
			{
				PhotonNetwork.Destroy(base.gameObject);
			}
			PLPathfinderGraphEntity graphEntity = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(MyCurrentTLI, base.transform);
			if (graphEntity != null)
			{
				// The area node cache is rebuilt on the first frame, on an area change, or with a
				// 2 in 4000 chance per frame.
				if (nodesCountInArea_cache_IsFirstFrame || nodesCountInArea_cachedAreaIndexForSearching != AreaIndexForSearching || Random.Range(0, 4000) < 2)
				{
					nodesCountInArea_cache_IsFirstFrame = false;
					nodesCountInArea_cachedAreaIndexForSearching = AreaIndexForSearching;
					nodesCountInArea = 0;
					nodesInArea_Cached.Clear();
					graphEntity.Graph.GetNodes(delegate(GraphNode node)
					{
						if (node.Area == AreaIndexForSearching)
						{
							nodesInArea_Cached.Add(node);
							nodesCountInArea++;
						}
						return true;
					});
				}
				// On about 2 frames in 8, cached nodes within 5 units (25 squared) are marked
				// visited.
				if (Random.Range(0, 8) < 2)
				{
					foreach (GraphNode node in nodesInArea_Cached)
					{
						if (Vector3.SqrMagnitude((Vector3)node.position - base.transform.position) < 25f && !visitedNodes.Contains(node.position))
						{
							visitedNodes.Add(node.position);
						}
					}
				}
				// With 50 nodes in the area, the list resets once 40 are visited, but only after 5
				// s of lifetime. After 120 s it is cleared on every frame that reaches this point.
				if ((visitedNodes.Count >= Mathf.RoundToInt((float)nodesCountInArea * 0.8f) && Lifetime > 5f) || Lifetime > 120f)
				{
					visitedNodes.Clear();
				}
				bool canMove = true;
				// Each frame the target is re-chosen as the nearest system object within 5 units
				// that has not been investigated.
				float closestDistSq = 25f;
				currentInvestigationTarget = null;
				if (currentInvestigationTarget == null)
				{
					foreach (Component candidate in ComponentsToCasuallyInvestigate)
					{
						if (!(candidate != null) || investigatedGOs.Contains(candidate.gameObject))
						{
							continue;
						}
						float distSq = Vector3.SqrMagnitude(candidate.transform.position - base.transform.position);
						if (distSq < closestDistSq)
						{
							closestDistSq = distSq;
							currentInvestigationTarget = candidate.transform;
						}
					}
					// With no candidate nearby, there is a 2% chance per frame to forget which
					// objects were investigated.
					if (Random.Range(0, 100) < 2 && currentInvestigationTarget == null)
					{
						investigatedGOs.Clear();
					}
				}
				Vector3 moveDir = Vector3.zero;
				// The bot flies toward a point 1.5 units above the waypoint and advances to the
				// next waypoint within about 1.41 units (squared distance 2). It moves by a lerp
				// scaled by frame time, with a 0.4 unit sine bob.
				if (canMove && !IsStunned() && currentPath != null && currentPath.vectorPath.Count > currentPathIndex)
				{
					targetPos = currentPath.vectorPath[currentPathIndex] + Vector3.up * 1.5f;
					if (Vector3.SqrMagnitude(targetPos - base.transform.position) < 2f)
					{
						currentPathIndex++;
					}
					moveDir = (targetPos - base.transform.position).normalized;
					base.transform.position = Vector3.Lerp(base.transform.position, targetPos + new Vector3(0f, Mathf.Sin(Time.time) * 0.4f, 0f), Mathf.Clamp01(Time.deltaTime));
				}
				// Facing priority is the pawn, then the system, then the investigation target,
				// then the move direction.
				if ((bool)TargetPawn)
				{
					base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(TargetPawn.transform.position - base.transform.position), Mathf.Clamp01(Time.deltaTime * 9f));
				}
				else if ((bool)TargetSystemInstance)
				{
					Vector3 aimPoint = TargetSystemInstance.transform.position + Vector3.up;
					base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(aimPoint - base.transform.position), Mathf.Clamp01(Time.deltaTime * 9f));
				}
				else if (currentInvestigationTarget != null)
				{
					// A 1 in 1300 chance per frame marks the target as investigated, so the next
					// frame's search skips it.
					if (Random.Range(0, 1300) == 0 && !investigatedGOs.Contains(currentInvestigationTarget.gameObject))
					{
						investigatedGOs.Add(currentInvestigationTarget.gameObject);
					}
					base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(currentInvestigationTarget.position - base.transform.position), Mathf.Clamp01(Time.deltaTime * 9f));
				}
				else if (moveDir != Vector3.zero)
				{
					base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(moveDir), Mathf.Clamp01(Time.deltaTime * 2f));
				}
			}
			if (currentInvestigationTarget != null)
			{
				LastNetScanPos = currentInvestigationTarget.position;
			}
			else
			{
				LastNetScanPos = Vector3.zero;
			}
		}
		else
		{
			// Non-master clients smooth toward the last received network pose.
			base.transform.position = Vector3.Lerp(base.transform.position, LastNetPos, Mathf.Clamp01(Time.deltaTime * 5f));
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, LastNetRot, Mathf.Clamp01(Time.deltaTime * 8f));
		}
		// The master client broadcasts its pose at most every 0.1 s.
		if (PhotonNetwork.isMasterClient && Time.time - LastTimeSentNetUpdate > 0.1f)
		{
			LastTimeSentNetUpdate = Time.time;
			PLServer.Instance.SendUnreliableCombatTargetUpdateToOthers(CombatTargetID, base.transform.position, base.transform.rotation);
		}
	}

	public void OnPathComplete(Path p)
	{
		// A failed path leaves the previous path and index in place.
		if (!p.error)
		{
			currentPath = p;
			currentPathIndex = 0;
		}
		pathRequestInProgress = false;
	}

	private IEnumerator MainPathRoutine()
	{
		bool setupAreaIndex = false;
		int endOfFrame = 0;
		while (Application.isPlaying)
		{
			// Runs every 0.8 to 1 seconds, doing work only on the master client.
			yield return new WaitForSeconds(Random.Range(0.8f, 1f));
			if (!PhotonNetwork.isMasterClient)
			{
				continue;
			}
			PLPathfinderGraphEntity ownerPGE = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(MyCurrentTLI, base.transform);
			if (ownerPGE == null)
			{
				continue;
			}
			// The area is set on the first success and then refreshed with a 1 in 10 chance, using
			// the node nearest a point 1 unit below the bot.
			if (!setupAreaIndex || Random.Range(0, 10) == 0)
			{
				NNInfoInternal nearestInfo = ownerPGE.Graph.GetNearest(base.transform.position - Vector3.up);
				if (nearestInfo.node != null)
				{
					AreaIndexForSearching = nearestInfo.node.Area;
					setupAreaIndex = true;
				}
			}
			// Yielding 0 waits one frame before the destination is chosen.
			yield return endOfFrame;
			if (!setupAreaIndex)
			{
				continue;
			}
			if (NextMainPathPos == null)
			{
				GraphNode closestNode = null;
				float closestDistSq = float.MaxValue;
				foreach (GraphNode node in nodesInArea_Cached)
				{
					// Each unvisited node is considered with a 1 in 3 chance, and the nearest
					// considered node is picked. If none is picked, the choice is retried on the
					// next tick.
					if (NextMainPathPos == null && Random.Range(0, 3) == 0 && !visitedNodes.Contains(node.position))
					{
						float distSq = Vector3.SqrMagnitude((Vector3)node.position - base.transform.position);
						if (distSq < closestDistSq)
						{
							closestDistSq = distSq;
							closestNode = node;
						}
					}
				}
				NextMainPathPos = closestNode;
				// If a request is already pending, the destination is kept but no new path is
				// requested for it.
				if (NextMainPathPos != null && !pathRequestInProgress)
				{
					pathRequestInProgress = true;
					seeker.StartPath(base.transform.position, (Vector3)NextMainPathPos.position, OnPathComplete);
				}
			}
			else if (currentPath == null || currentPath.vectorPath == null || currentPath.vectorPath.Count == 0 || currentPathIndex >= currentPath.vectorPath.Count)
			{
				NextMainPathPos = null;
			}
		}
	}
}
