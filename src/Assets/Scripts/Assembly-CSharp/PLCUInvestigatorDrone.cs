/*
 * Runs a ship-inspection drone. On the master client, a coroutine picks unvisited pathfinding
 * nodes in the drone's graph area and requests paths to them. Update follows the waypoints, marks
 * nearby nodes visited, and each frame chooses the nearest unscanned object to scan. If a scan
 * finds contraband, the InvestigationFailed RPC runs on all clients, and five seconds later the
 * master flags the ship and destroys the drone. Visiting 80% of the area, or living 120 seconds,
 * ends the search instead. Other clients only ease toward the pose from NetworkUpdate and show the
 * scan at LastNetScanPos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Pathfinding;
using UnityEngine;

public class PLCUInvestigatorDrone : PLCombatTarget
{
	/// <summary>
	/// Ship fixtures gathered once in Start from both interior roots, used as the lowest-priority
	/// scan targets with no line-of-sight check.
	/// </summary>
	private List<Component> ComponentsToCasuallyInvestigate = new List<Component>();

	/// <summary>
	/// Graph node the coroutine is heading for; null means a new node is chosen on its next tick.
	/// </summary>
	private GraphNode NextMainPathPos;

	private Seeker seeker;

	private Path currentPath;

	/// <summary>
	/// Index of the next waypoint in currentPath.vectorPath; reset to 0 when a path arrives and
	/// advanced in Update once the drone is within 1 unit of it.
	/// </summary>
	public int currentPathIndex;

	/// <summary>
	/// Set while a Seeker request is pending so the coroutine never issues a second one;
	/// OnPathComplete clears it even for a failed path.
	/// </summary>
	private bool pathRequestInProgress;

	public Vector3 targetPos;

	public GameObject ScanGridRoot;

	public ParticleSystem GridScanX;

	public ParticleSystem GridScanY;

	public ParticleSystem GridScanZ;

	public ParticleSystem Scan;

	public ParticleSystem ScanOutline;

	/// <summary>
	/// Positions of nodes the drone has come within 4 units of (squared distance 16); drives both
	/// the completion check and the gizmo colours.
	/// </summary>
	private List<Int3> visitedNodes = new List<Int3>();

	private float lastInvestigateActionCompletedTime;

	/// <summary>
	/// Objects whose scan has finished; every target search skips them, so each object completes a
	/// scan at most once.
	/// </summary>
	private List<GameObject> investigatedGOs = new List<GameObject>();

	/// <summary>
	/// Set on the master just before the RPC and on every client by InvestigationFailed; starts the
	/// 5-second countdown in Update.
	/// </summary>
	private bool ContrabandFound;

	private float ContrabandFound_TimeSince;

	private Transform currentInvestigationTarget;

	private float LastTimeSentNetUpdate;

	private Vector3 LastNetPos;

	private Quaternion LastNetRot;

	/// <summary>
	/// Point being scanned, or Vector3.zero when there is none; on non-master clients a zero value
	/// hides the scan effects.
	/// </summary>
	public Vector3 LastNetScanPos;

	public bool IsPlayingScanSFX;

	/// <summary>
	/// Holds the drone's position from the previous frame; Update divides the distance moved since
	/// then by the unscaled frame time.
	/// </summary>
	private Vector3 prevSpd;

	private float currentVel;

	private Light[] MyLights;

	/// <summary>
	/// Light colours captured in Start and restored every frame while no contraband has been found.
	/// </summary>
	private Color[] MyLights_DefaultColors;

	protected override void Start()
	{
		base.Start();
		// The coroutine starts before seeker is assigned, but its first step waits 0.8 to 1
		// second, so seeker is set before any path request.
		StartCoroutine(MainPathRoutine());
		seeker = GetComponent<Seeker>();
		MyLights = GetComponentsInChildren<Light>();
		MyLights_DefaultColors = new Color[MyLights.Length];
		for (int i = 0; i < MyLights.Length; i++)
		{
			MyLights_DefaultColors[i] = MyLights[i].color;
		}
		// Each interior root is searched only if present; the list is built once here, so fixtures
		// added to the ship later are not scanned.
		if ((UnityEngine.Object)CurrentShip != (UnityEngine.Object)null && (UnityEngine.Object)CurrentShip.InteriorDynamic != (UnityEngine.Object)null)
		{
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorDynamic.GetComponentsInChildren<PLUIScreen>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorDynamic.GetComponentsInChildren<PLWarpFuelBoostLever>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorDynamic.GetComponentsInChildren<PLExosuitVisualAsset>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorDynamic.GetComponentsInChildren<PLSystemInstance>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorDynamic.GetComponentsInChildren<PLNukeActivator>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorDynamic.GetComponentsInChildren<PLStartupSwitch>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorDynamic.GetComponentsInChildren<PLReactorInstance>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorDynamic.GetComponentsInChildren<PLReactorCoreEjectStation>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorDynamic.GetComponentsInChildren<PLReactorSafetyPanel>());
		}
		if ((UnityEngine.Object)CurrentShip != (UnityEngine.Object)null && (UnityEngine.Object)CurrentShip.InteriorStatic != (UnityEngine.Object)null)
		{
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorStatic.GetComponentsInChildren<PLUIScreen>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorStatic.GetComponentsInChildren<PLWarpFuelBoostLever>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorStatic.GetComponentsInChildren<PLExosuitVisualAsset>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorStatic.GetComponentsInChildren<PLSystemInstance>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorStatic.GetComponentsInChildren<PLNukeActivator>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorStatic.GetComponentsInChildren<PLStartupSwitch>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorStatic.GetComponentsInChildren<PLReactorInstance>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorStatic.GetComponentsInChildren<PLReactorCoreEjectStation>());
			ComponentsToCasuallyInvestigate.AddRange(CurrentShip.InteriorStatic.GetComponentsInChildren<PLReactorSafetyPanel>());
		}
		// The idle loop is stopped in OnDestroy.
		PLMusic.PostEvent("play_sx_npc_investigator_idle", base.gameObject);
		PLMusic.PostEvent("play_sx_npc_investigator_emote", base.gameObject);
	}

	public override bool ShouldShowInHUD()
	{
		return false;
	}

	public override void NetworkUpdate(Vector3 pos, Quaternion rot)
	{
		LastNetPos = pos;
		LastNetRot = rot;
	}

	/// <summary>
	/// Seeker callback: a failed path keeps the previous path and index, yet the pending flag is
	/// still cleared so the coroutine can ask again.
	/// </summary>
	public void OnPathComplete(Path p)
	{
		if (!p.error)
		{
			currentPath = p;
			currentPathIndex = 0;
		}
		PLMusic.PostEvent("play_sx_npc_investigator_emote", base.gameObject);
		pathRequestInProgress = false;
	}

	/// <summary>
	/// Ticks every 0.8 to 1 seconds while the game runs; only the master client plans paths, other
	/// clients just keep waiting.
	/// </summary>
	private IEnumerator MainPathRoutine()
	{
		bool setupAreaIndex = false;
		while (Application.isPlaying)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.8f, 1f));
			if (!PhotonNetwork.isMasterClient)
			{
				continue;
			}
			PLPathfinderGraphEntity CurrentPathEntity = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(base.MyCurrentTLI, base.transform);
			if (CurrentPathEntity == null)
			{
				continue;
			}
			// The area index comes once from the node nearest the drone, and node choice, visiting
			// and the completion count only use nodes in that area.
			if (!setupAreaIndex)
			{
				NNInfoInternal ninfoint = CurrentPathEntity.Graph.GetNearest(base.transform.position);
				if ((object)ninfoint.node != null)
				{
					base.AreaIndex = ninfoint.node.Area;
					setupAreaIndex = true;
				}
			}
			if (!setupAreaIndex)
			{
				continue;
			}
			if ((object)NextMainPathPos == null)
			{
				GraphNode closestUnvisitedNode = null;
				float distClosestUnvisitedNode = float.MaxValue;
				// Each unvisited node must pass a 1-in-3 roll, so the result is the closest of a
				// random third of them, not the strictly closest; if no node passes,
				// NextMainPathPos stays null and the next tick tries again.
				CurrentPathEntity.Graph.GetNodes(delegate(GraphNode node)
				{
					if (node.Area == AreaIndex && (object)NextMainPathPos == null && UnityEngine.Random.Range(0, 3) == 0 && !visitedNodes.Contains(node.position))
					{
						float num = Vector3.SqrMagnitude((Vector3)node.position - base.transform.position);
						if (num < distClosestUnvisitedNode)
						{
							distClosestUnvisitedNode = num;
							closestUnvisitedNode = node;
						}
					}
					return true;
				});
				NextMainPathPos = closestUnvisitedNode;
				// With a request already pending, the node is still stored but no path is
				// requested; it is released once the current path runs out.
				if ((object)NextMainPathPos != null && !pathRequestInProgress)
				{
					pathRequestInProgress = true;
					seeker.StartPath(base.transform.position, (Vector3)NextMainPathPos.position, OnPathComplete);
				}
			}
			else if ((object)currentPath == null || (object)currentPath.vectorPath == null || currentPath.vectorPath.Count == 0 || currentPathIndex >= currentPath.vectorPath.Count)
			{
				// The destination is dropped when there is no usable path or every waypoint has
				// been passed, so the next tick chooses a new node.
				NextMainPathPos = null;
			}
		}
	}

	/// <summary>
	/// Editor gizmos: nodes in the drone's area are drawn green once visited and red otherwise.
	/// </summary>
	public void OnDrawGizmos()
	{
		PLPathfinderGraphEntity pGEforTLIAndTransform = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(base.MyCurrentTLI, base.transform);
		if (pGEforTLIAndTransform != null)
		{
			pGEforTLIAndTransform.Graph.GetNodes(delegate(GraphNode node)
			{
				if (node.Area == AreaIndex)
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

	/// <summary>
	/// Runs on every client: sets the contraband state, plays the alarm event and raises every
	/// light's intensity to 10, after which Update pulses them red.
	/// </summary>
	[PunRPC]
	public void InvestigationFailed()
	{
		ContrabandFound = true;
		PLMusic.PostEvent("play_sx_npc_investigator_contraband", base.gameObject);
		for (int i = 0; i < MyLights.Length; i++)
		{
			MyLights[i].intensity = 10f;
		}
	}

	/// <summary>
	/// The scan loop is stopped only if it was started, using the state Update keeps in
	/// IsPlayingScanSFX.
	/// </summary>
	private void OnDestroy()
	{
		if (IsPlayingScanSFX)
		{
			PLMusic.PostEvent("stop_sx_npc_investigator_scan", base.gameObject);
		}
		PLMusic.PostEvent("stop_sx_npc_investigator_idle", base.gameObject);
	}

	protected override void Update()
	{
		base.Update();
		// Speed in units per second, for example 0.1 units moved over 0.02 s gives 5, passed to
		// the audio parameter.
		currentVel = (base.transform.position - prevSpd).magnitude / Time.unscaledDeltaTime;
		prevSpd = base.transform.position;
		PLMusic.SetRTPCValue("investigator_speed", currentVel);
		for (int i = 0; i < MyLights.Length; i++)
		{
			if (!ContrabandFound)
			{
				MyLights[i].color = MyLights_DefaultColors[i];
			}
			else
			{
				// Red brightness swings between 0.4 and 1.0 (0.7 ± 0.3) at 40 radians per second.
				MyLights[i].color = Color.red * (0.7f + 0.3f * Mathf.Sin(Time.time * 40f));
			}
		}
		if (ContrabandFound)
		{
			ContrabandFound_TimeSince += Time.deltaTime;
			// After more than 5 seconds in the contraband state, only the master applies the
			// result: it flags the ship, logs and warns the crew, changes a crew faction ID of 0
			// to -1 and destroys the networked drone.
			if (ContrabandFound_TimeSince > 5f && PhotonNetwork.isMasterClient)
			{
				CurrentShip.IsFlagged = true;
				if ((UnityEngine.Object)PLServer.Instance != (UnityEngine.Object)null)
				{
					PLServer.Instance.AddToShipLog("CRW", "Your ship has been flagged due to a failed inspection!", Color.white, false, null, null, -1, 0);
				}
				PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, "Contraband Found!", Color.red, 0, "[SRCH]");
				if ((int)PLServer.Instance.CrewFactionID == 0)
				{
					PLServer.Instance.CrewFactionID = -1;
				}
				PhotonNetwork.Destroy(base.gameObject);
			}
		}
		else
		{
			// Held at zero so the countdown starts fresh whenever contraband is found.
			ContrabandFound_TimeSince = 0f;
		}
		if (PhotonNetwork.isMasterClient)
		{
			if (!ContrabandFound)
			{
				// Master-only search, skipped once contraband is found, so the drone then stops
				// moving and scanning.
				PLPathfinderGraphEntity pGEforTLIAndTransform = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(MyCurrentTLI, base.transform);
				if (pGEforTLIAndTransform != null)
				{
					int nodesCountInArea = 0;
					// One pass over the graph both marks nodes within 4 units as visited and
					// counts the nodes in the drone's area.
					pGEforTLIAndTransform.Graph.GetNodes(delegate(GraphNode node)
					{
						if (node.Area == AreaIndex)
						{
							if (Vector3.SqrMagnitude((Vector3)node.position - base.transform.position) < 16f && !visitedNodes.Contains(node.position))
							{
								visitedNodes.Add(node.position);
							}
							nodesCountInArea++;
						}
						return true;
					});
					// Ends when visited nodes reach 80% of the area, rounded, after 5 seconds of
					// life (37 nodes need RoundToInt(29.6) = 30), or in any case past 120 seconds.
					if ((visitedNodes.Count >= Mathf.RoundToInt((float)nodesCountInArea * 0.8f) && Lifetime > 5f) || Lifetime > 120f)
					{
						PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, "Search Complete!", Color.blue, 0, "[SRCH]");
						PhotonNetwork.Destroy(base.gameObject);
					}
					// Stays true unless a fake wall, poster, locker or cargo display is chosen;
					// pawns and fixtures leave it set, so the drone keeps travelling while
					// scanning them.
					bool ForceOnCurrentWaypoint = true;
					// Dist is the fixture limit alone, while dist carries over between the earlier
					// categories; both start at 25, a 5-unit radius.
					float Dist = 25f;
					float dist = 25f;
					currentInvestigationTarget = null;
					CargoObjectDisplay cobd = null;
					PLLocker lk = null;
					PLFakeWall fw = null;
					bool isSecretPoster = false;
					// Categories are tried in priority order, each only when no earlier one
					// matched. Fake walls and the poster must be within 5 units and lockers within
					// 3. Cargo displays and pawns inherit the 3-unit limit left by the locker
					// pass. Each needs a clear graph linecast to the drone.
					if ((UnityEngine.Object)currentInvestigationTarget == (UnityEngine.Object)null)
					{
						dist = 25f;
						foreach (PLFakeWall item in CurrentShip.GetFakeWalls())
						{
							if ((UnityEngine.Object)item != (UnityEngine.Object)null && !investigatedGOs.Contains(item.gameObject) && !pGEforTLIAndTransform.Graph.Linecast(item.transform.position, base.transform.position))
							{
								float num = Vector3.SqrMagnitude(item.transform.position - base.transform.position);
								if (num < dist)
								{
									dist = num;
									currentInvestigationTarget = item.transform;
									fw = item;
									ForceOnCurrentWaypoint = false;
								}
							}
						}
					}
					if ((UnityEngine.Object)currentInvestigationTarget == (UnityEngine.Object)null)
					{
						// Only the single secret poster is checked, against the 5-unit limit left
						// by the fake-wall pass.
						Transform transform = CurrentShip.GetSecretPoster();
						if ((UnityEngine.Object)transform != (UnityEngine.Object)null && !investigatedGOs.Contains(transform.gameObject) && !pGEforTLIAndTransform.Graph.Linecast(transform.position, base.transform.position))
						{
							float num2 = Vector3.SqrMagnitude(transform.position - base.transform.position);
							if (num2 < dist)
							{
								dist = num2;
								currentInvestigationTarget = transform;
								isSecretPoster = true;
								ForceOnCurrentWaypoint = false;
							}
						}
					}
					if ((UnityEngine.Object)currentInvestigationTarget == (UnityEngine.Object)null)
					{
						dist = 9f;
						foreach (PLLocker item2 in CurrentShip.GetLockers())
						{
							if ((UnityEngine.Object)item2 != (UnityEngine.Object)null && !investigatedGOs.Contains(item2.gameObject) && !pGEforTLIAndTransform.Graph.Linecast(item2.transform.position, base.transform.position))
							{
								float num3 = Vector3.SqrMagnitude(item2.transform.position - base.transform.position);
								if (num3 < dist)
								{
									dist = num3;
									currentInvestigationTarget = item2.transform;
									lk = item2;
									ForceOnCurrentWaypoint = false;
								}
							}
						}
					}
					if ((UnityEngine.Object)currentInvestigationTarget == (UnityEngine.Object)null)
					{
						// Displays that are hidden, hold no item or have no display object are
						// skipped; distance is measured to the display object.
						foreach (CargoObjectDisplay cOD in CurrentShip.GetCODs())
						{
							if (cOD != null && !cOD.Hidden && cOD.DisplayedItem != null && (UnityEngine.Object)cOD.DisplayObj != (UnityEngine.Object)null && !investigatedGOs.Contains(cOD.DisplayObj.gameObject) && !pGEforTLIAndTransform.Graph.Linecast(cOD.DisplayObj.transform.position, base.transform.position))
							{
								float num4 = Vector3.SqrMagnitude(cOD.DisplayObj.transform.position - base.transform.position);
								if (num4 < dist)
								{
									dist = num4;
									currentInvestigationTarget = cOD.DisplayObj.transform;
									cobd = cOD;
									ForceOnCurrentWaypoint = false;
								}
							}
						}
					}
					if ((UnityEngine.Object)currentInvestigationTarget == (UnityEngine.Object)null)
					{
						foreach (PLPawn allPawn in PLGameStatic.Instance.AllPawns)
						{
							// Only pawns whose MyCurrentTLI matches the drone's are considered.
							if ((UnityEngine.Object)allPawn != (UnityEngine.Object)null && (UnityEngine.Object)allPawn.MyCurrentTLI == (UnityEngine.Object)MyCurrentTLI && !investigatedGOs.Contains(allPawn.gameObject) && !pGEforTLIAndTransform.Graph.Linecast(allPawn.transform.position, base.transform.position))
							{
								float num5 = Vector3.SqrMagnitude(allPawn.transform.position - base.transform.position);
								if (num5 < dist)
								{
									dist = num5;
									currentInvestigationTarget = allPawn.transform;
								}
							}
						}
					}
					if ((UnityEngine.Object)currentInvestigationTarget == (UnityEngine.Object)null)
					{
						// Fixtures skip the linecast and use their own 5-unit limit.
						foreach (Component item3 in ComponentsToCasuallyInvestigate)
						{
							if ((UnityEngine.Object)item3 != (UnityEngine.Object)null && !investigatedGOs.Contains(item3.gameObject))
							{
								float num6 = Vector3.SqrMagnitude(item3.transform.position - base.transform.position);
								if (num6 < Dist)
								{
									Dist = num6;
									currentInvestigationTarget = item3.transform;
								}
							}
						}
					}
					Vector3 up = Vector3.zero;
					// Path following runs only when no higher-priority target holds the drone
					// still; the waypoint target sits 0.5 units above the node, and within 1 unit
					// the index moves on.
					if (ForceOnCurrentWaypoint && (object)currentPath != null && currentPath.vectorPath.Count > currentPathIndex)
					{
						targetPos = currentPath.vectorPath[currentPathIndex] + Vector3.up * 0.5f;
						if (Vector3.SqrMagnitude(targetPos - base.transform.position) < 1f)
						{
							currentPathIndex++;
						}
						up = (targetPos - base.transform.position).normalized;
						// A lerp factor of 5 per second gives a smooth approach, and the sine term
						// bobs the goal up and down by up to 0.4 units.
						base.transform.position = Vector3.Lerp(base.transform.position, targetPos + new Vector3(0f, Mathf.Sin(Time.time) * 0.4f, 0f), Mathf.Clamp01(Time.deltaTime * 5f));
					}
					PLGlobal.SafeGameObjectSetActive(ScanGridRoot, (UnityEngine.Object)currentInvestigationTarget != (UnityEngine.Object)null);
					PLGlobal.SafeGameObjectSetActive(Scan.gameObject, (UnityEngine.Object)currentInvestigationTarget != (UnityEngine.Object)null);
					PLGlobal.SafeGameObjectSetActive(ScanOutline.gameObject, Scan.gameObject.activeSelf);
					bool flag = false;
					if ((UnityEngine.Object)currentInvestigationTarget != (UnityEngine.Object)null)
					{
						// Beam particle lifetime grows 0.2 per unit of distance to the target, so
						// 10 units gives 2.
						Scan.startLifetime = Vector3.Distance(currentInvestigationTarget.position, base.transform.position) * 0.2f;
						ScanOutline.startLifetime = Scan.startLifetime;
						Renderer componentInChildren = currentInvestigationTarget.GetComponentInChildren<Renderer>();
						if ((UnityEngine.Object)componentInChildren != (UnityEngine.Object)null)
						{
							// Each grid axis gets a lifetime equal to the renderer's bounds size
							// on that axis and is offset along it; without a renderer a size of 1
							// is used.
							ScanGridRoot.transform.position = componentInChildren.bounds.center;
							ScanGridRoot.transform.rotation = Quaternion.identity;
							GridScanX.startLifetime = componentInChildren.bounds.size.x;
							GridScanY.startLifetime = componentInChildren.bounds.size.y;
							GridScanZ.startLifetime = componentInChildren.bounds.size.z;
						}
						else
						{
							ScanGridRoot.transform.position = currentInvestigationTarget.position;
							ScanGridRoot.transform.rotation = Quaternion.identity;
							GridScanX.startLifetime = 1f;
							GridScanY.startLifetime = 1f;
							GridScanZ.startLifetime = 1f;
						}
						GridScanX.transform.localPosition = new Vector3(GridScanX.startLifetime * -1f, 0f, 0f);
						GridScanY.transform.localPosition = new Vector3(0f, GridScanY.startLifetime + 0.5f, 0f);
						GridScanZ.transform.localPosition = new Vector3(0f, 0f, GridScanZ.startLifetime * -1f);
						// A scan completes on a per-frame random roll, gated by a 0.33 s cooldown
						// after any completed scan: 1 in 1500 for fake walls and the poster, 1 in
						// 120 for cargo, 1 in 130 for lockers, 1 in 40 otherwise. Only cargo and
						// lockers can set the contraband flag.
						if (isSecretPoster || (UnityEngine.Object)fw != (UnityEngine.Object)null)
						{
							if (Time.time - lastInvestigateActionCompletedTime > 0.33f && UnityEngine.Random.Range(0, 1500) == 0 && !investigatedGOs.Contains(currentInvestigationTarget.gameObject))
							{
								investigatedGOs.Add(currentInvestigationTarget.gameObject);
								lastInvestigateActionCompletedTime = Time.time;
							}
						}
						else if (cobd != null)
						{
							if (Time.time - lastInvestigateActionCompletedTime > 0.33f && UnityEngine.Random.Range(0, 120) == 0 && !investigatedGOs.Contains(currentInvestigationTarget.gameObject))
							{
								investigatedGOs.Add(currentInvestigationTarget.gameObject);
								lastInvestigateActionCompletedTime = Time.time;
								if (cobd.DisplayedItem != null && cobd.DisplayedItem.Contraband)
								{
									flag = true;
								}
							}
						}
						else if ((UnityEngine.Object)lk != (UnityEngine.Object)null)
						{
							if (Time.time - lastInvestigateActionCompletedTime > 0.33f)
							{
								lk.LastIsCursorOverTime = Time.frameCount;
								if (UnityEngine.Random.Range(0, 130) == 0 && !investigatedGOs.Contains(currentInvestigationTarget.gameObject))
								{
									investigatedGOs.Add(currentInvestigationTarget.gameObject);
									lastInvestigateActionCompletedTime = Time.time;
									// Every item list in the locker's class inventory is checked;
									// the break leaves only the inner list, so the remaining lists
									// are still walked.
									foreach (List<PLPawnItem> allItem in PLServer.Instance.ClassInfos[lk.ClassID].ClassLockerInventory.GetAllItems(true))
									{
										foreach (PLPawnItem item4 in allItem)
										{
											if (item4 != null && item4.Contraband)
											{
												flag = true;
												break;
											}
										}
									}
								}
							}
						}
						else if (Time.time - lastInvestigateActionCompletedTime > 0.33f && UnityEngine.Random.Range(0, 40) == 0 && !investigatedGOs.Contains(currentInvestigationTarget.gameObject))
						{
							investigatedGOs.Add(currentInvestigationTarget.gameObject);
							lastInvestigateActionCompletedTime = Time.time;
						}
						// Contraband is ignored on an already flagged ship; the local flag is set
						// before the RPC, so the RPC is sent once.
						if (flag && !CurrentShip.IsFlagged && !ContrabandFound)
						{
							ContrabandFound = true;
							photonView.RPC("InvestigationFailed", PhotonTargets.All);
						}
						// While scanning, the drone turns toward the target at rate 9; otherwise
						// it faces its travel direction at rate 2.
						base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(currentInvestigationTarget.position - base.transform.position), Mathf.Clamp01(Time.deltaTime * 9f));
					}
					else if (up != Vector3.zero)
					{
						base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(up), Mathf.Clamp01(Time.deltaTime * 2f));
					}
				}
				if ((UnityEngine.Object)currentInvestigationTarget != (UnityEngine.Object)null)
				{
					LastNetScanPos = currentInvestigationTarget.position;
				}
				else
				{
					LastNetScanPos = Vector3.zero;
				}
			}
		}
		else
		{
			// Non-master clients ease toward the last pose received through NetworkUpdate.
			base.transform.position = Vector3.Lerp(base.transform.position, LastNetPos, Mathf.Clamp01(Time.deltaTime * 5f));
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, LastNetRot, Mathf.Clamp01(Time.deltaTime * 8f));
		}
		// The master sends pose and scan point to others at most every 0.1 seconds.
		if (PhotonNetwork.isMasterClient && Time.time - LastTimeSentNetUpdate > 0.1f)
		{
			LastTimeSentNetUpdate = Time.time;
			PLServer.Instance.SendUnreliableInvestigatorUpdateToOthers(CombatTargetID, base.transform.position, base.transform.rotation, LastNetScanPos);
		}
		if (!PhotonNetwork.isMasterClient)
		{
			// Clients have no target bounds, so the grid sits 0.5 units above the scan point with
			// unit size.
			PLGlobal.SafeGameObjectSetActive(ScanGridRoot, LastNetScanPos != Vector3.zero);
			PLGlobal.SafeGameObjectSetActive(Scan.gameObject, ScanGridRoot.activeSelf);
			PLGlobal.SafeGameObjectSetActive(ScanOutline.gameObject, Scan.gameObject.activeSelf);
			if (LastNetScanPos != Vector3.zero)
			{
				Scan.startLifetime = Vector3.Distance(LastNetScanPos, base.transform.position) * 0.2f;
				ScanOutline.startLifetime = Scan.startLifetime;
				ScanGridRoot.transform.position = LastNetScanPos + Vector3.up * 0.5f;
				ScanGridRoot.transform.rotation = Quaternion.identity;
				GridScanX.startLifetime = 1f;
				GridScanY.startLifetime = 1f;
				GridScanZ.startLifetime = 1f;
			}
		}
		// The scan sound follows the grid's active state, posting events only on a change and
		// keeping IsPlayingScanSFX in step for OnDestroy.
		bool activeSelf = ScanGridRoot.activeSelf;
		if (activeSelf != IsPlayingScanSFX)
		{
			if (activeSelf)
			{
				PLMusic.PostEvent("play_sx_npc_investigator_scan", base.gameObject);
			}
			else
			{
				PLMusic.PostEvent("stop_sx_npc_investigator_scan", base.gameObject);
			}
			IsPlayingScanSFX = activeSelf;
		}
	}
}
