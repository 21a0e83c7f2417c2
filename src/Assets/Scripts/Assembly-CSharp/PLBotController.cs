/*
 * Runs the movement, aiming and flashlight logic for an AI-driven pawn. Each frame on the master
 * client, HandleMovement picks a goal in priority order: an exosuit swap, a teleport point to
 * reach another location, an interior door, a movement order from the class-0 friendly player, or
 * the bot's own target. It then asks the Seeker for a path, and the Seeker hands the result back
 * through OnPathComplete. The method steps through that path's waypoints, smooths aim, and finally
 * calls WalkToTargetPos. Jetpack arcs bypass pathing entirely, and a stuck bot that no human is
 * watching may be warped close to its target. Path, currentWaypoint, PathRequestInProgress and
 * Assigned_AI_TargetPos carry state between frames.
 */
using System;
using UnityEngine;

public class PLBotController : PLController
{
	/// <summary>
	/// Adds a new Seeker on every start, while the funnel modifier is only added if the object
	/// lacks one; HandleMovement uses mySeeker to request paths.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		IsPlayer = false;
		Range = 0.3f;
		mySeeker = gameObject.AddComponent<Pathfinding.Seeker>();
		myFunnelModifier = NGUITools.AddMissingComponent<Pathfinding.FunnelModifier>(gameObject);
	}

	private void GenerateNewShipRandomPath()
	{
	}

	/// <summary>
	/// After the base teleport handling, clears the bot's exploration destination when a bot is
	/// attached.
	/// </summary>
	public override void OnTeleport()
	{
		base.OnTeleport();
		GenerateNewShipRandomPath();
		if (MyBot != null)
		{
			MyBot.ExploreDest = null;
		}
	}

	/// <summary>
	/// Only players with TeamID 0 count as fire targets here; subclasses can override the rule.
	/// </summary>
	protected virtual bool ShouldFireOnPlayer(PLPlayer inPlayer)
	{
		return inPlayer.TeamID == 0;
	}
	
	/// <summary>
	/// Makes no range or line-of-sight check; any targeted pawn allows firing.
	/// </summary>
	public bool CanFireOnTarget()
	{
		return TargetEnemyPawn != null;
	}

	public bool CanFireOnEnemySystem()
	{
		return this.TargetEnemySystemInstance != null;
	}

	/// <summary>
	/// A fresh random threshold between 8 and 120 s is drawn on every call, so the check never runs
	/// within 8 s of the last one and becomes more likely each frame after that.
	/// </summary>
	protected override void HandleFlashlight()
	{
		if (Time.time - LastConsideredFlashlightStatusTime > UnityEngine.Random.Range(8f, 120f) && MyPawn != null && MyPawn.GetPlayer() != null) {
			LastConsideredFlashlightStatusTime = Time.time;
			// Scores the lights of players sharing this bot's location and interior: a lit human
			// adds 1, a lit bot adds 0.25, and the sum is divided by everyone counted. Example:
			// one lit human, one lit bot and one dark player give (1 + 0.25) / 3 ≈ 0.417, which is
			// above 0.4, so the light turns on.
			float num = 0f;
			int num2 = 0;
			foreach (PLPlayer myPlayer in PLServer.Instance.AllPlayers) {
				if (myPlayer != null && myPlayer.GetPawn() != null && myPlayer.MyCurrentTLI == MyPawn.GetPlayer().MyCurrentTLI && myPlayer.CurrentInterior == MyPawn.GetPlayer().CurrentInterior) {
					if (myPlayer.GetPawn().Flashlight != null && myPlayer.GetPawn().Flashlight.enabled) {
						num += (!myPlayer.IsBot) ? 1f : 0.25f;
					}
					num2++;
				}
			}
			// A count of zero would divide by zero, so the score is set to 0 instead, which keeps
			// the light off.
			if (num2 > 0) {
				num /= (float)num2;
			} else {
				num = 0f;
			}
			bool flag = num > 0.4f;
			// The sound and the RPC to other clients are sent only when the state actually
			// changes, so an unchanged light sends no network traffic.
			if (flag != MyPawn.Flashlight.enabled) {
				MyPawn.Flashlight.enabled = flag;
				if (flag) {
					PLMusic.PostEvent("play_player_item_flashlight_on", gameObject);
				} else {
					PLMusic.PostEvent("play_player_item_flashlight_off", gameObject);
				}
				photonView.RPC("SetFlashlightStatus", PhotonTargets.Others, MyPawn.Flashlight.enabled);
			}
		}
	}

	public bool CanHealFriendlySystem()
	{
		return TargetFriendlySystemInstance != null;
	}

	/// <summary>
	/// True once the bot is within about 1.41 units of the goal node (squared distance below 2);
	/// false when there is no goal node.
	/// </summary>
	public bool ShouldPatrol()
	{
		return PathingGoalNode != null && (transform.position - PathingGoalNode.transform.position).sqrMagnitude < 2f;
	}

	[PunRPC]
	public override void SetFlashlightStatus(bool enabled)
	{
		base.SetFlashlightStatus(enabled);
	}

	/// <summary>
	/// Sprints only while pathing, when the raw AI target is more than 5 units away (squared 25)
	/// and nothing is held as the active item.
	/// </summary>
	protected override bool IsSprinting()
	{
		return MyBot != null && MyBot.EnablePathing && ((MyBot.AI_TargetPos_Raw - transform.position).sqrMagnitude > 25f && MyPawn != null && MyPawn.MyPlayer != null) && MyPawn.MyPlayer.MyInventory.ActiveItem == null;
	}

	/// <summary>
	/// Returns the index in tli.AllTTIs of the unlocked teleport target nearest targetPos. The
	/// counter also advances over null and locked entries, so the index addresses AllTTIs directly.
	/// Returns -1 when tli is null or nothing is unlocked; HandleMovement turns -1 into 0.
	/// </summary>
	public static int GetTargetTTIIDFromTargetPos(PLTeleportationLocationInstance tli, Vector3 targetPos)
	{
		if (tli == null)
		{
			return -1;
		}
		float num = float.MaxValue;
		int result = -1;
		int num2 = 0;
		foreach (PLTeleportationTargetInstance plteleportationTargetInstance in tli.AllTTIs)
		{
			if (plteleportationTargetInstance != null && plteleportationTargetInstance.Unlocked)
			{
				float num3 = Vector3.SqrMagnitude(plteleportationTargetInstance.transform.position - targetPos);
				if (num3 < num)
				{
					num = num3;
					result = num2;
				}
			}
			num2++;
		}
		return result;
	}

	/// <summary>
	/// Seeker callback for the request made in HandleMovement. A failed path leaves the previous
	/// Path in place, but the in-progress flag is always cleared so a new request can be made.
	/// </summary>
	public void OnPathComplete(Pathfinding.Path p)
	{
		if (!p.error)
		{
			Path = p;
			currentWaypoint = 0;
			timeSinceReachedWaypoint = 0f;
			LastPathCompleteTime = Time.time;
		}
		PathRequestInProgress = false;
	}

	/// <summary>
	/// Finds where the bot must walk to leave its current location for targetTLI, returning false
	/// when the target is null or already current. A quantum-shielded target ship blocks travel,
	/// except for a team-0 bot heading to a player ship. The source depends on where the bot is: on
	/// a ship the bot's nearest ship TTI, elsewhere the nearest unlocked TTI, and with no TTIs the
	/// BSO's TTI or one on the current game object.
	/// </summary>
	private bool GetCurrentTLISwitchPoint(PLTeleportationLocationInstance targetTLI, out Vector3 switchPoint)
	{
		if (targetTLI != null && targetTLI.MyShipInfo != null)
		{
			bool flag = MyPawn != null && MyPawn.GetTeamID() == 0 && targetTLI.MyShipInfo.GetIsPlayerShip();
			if (targetTLI.MyShipInfo.IsQuantumShieldActive && !flag)
			{
				switchPoint = Vector3.zero;
				return false;
			}
		}
		// If the pawn has no current location, or targetTLI is null, this falls through to the
		// false result.
		if (targetTLI != null && MyPawn.MyPlayer.MyCurrentTLI != null && MyPawn.MyPlayer.MyCurrentTLI != targetTLI)
		{
			if (MyPawn.MyPlayer.MyCurrentTLI.MyShipInfo != null)
			{
				PLTeleportationTargetInstance plteleportationTargetInstance = MyBot.GetNearestTTIOnCurrentShip();
				if (plteleportationTargetInstance != null)
				{
					switchPoint = plteleportationTargetInstance.transform.position;
				}
				else
				{
					switchPoint = Vector3.zero;
					return false;
				}
				return true;
			}
			// An empty AllTTIs array sends the search to the fallbacks in the else branch; a
			// non-empty array with nothing unlocked just returns false.
			if (MyPawn.MyPlayer.MyCurrentTLI.AllTTIs.Length != 0)
			{
				PLTeleportationTargetInstance plteleportationTargetInstance2 = null;
				float num = float.MaxValue;
				PLTeleportationTargetInstance[] allTTIs = MyPawn.MyPlayer.MyCurrentTLI.AllTTIs;
				foreach (PLTeleportationTargetInstance plteleportationTargetInstance3 in allTTIs)
				{
					if (plteleportationTargetInstance3 != null && plteleportationTargetInstance3.Unlocked)
					{
						float num2 = Vector3.SqrMagnitude(plteleportationTargetInstance3.transform.position - transform.position);
						if (num2 < num)
						{
							num = num2;
							plteleportationTargetInstance2 = plteleportationTargetInstance3;
						}
					}
				}
				if (plteleportationTargetInstance2 != null)
				{
					switchPoint = plteleportationTargetInstance2.transform.position;
					return true;
				}
			}
			else
			{
				if (MyPawn.MyPlayer.MyCurrentTLI.MyBSO != null && MyPawn.MyPlayer.MyCurrentTLI.MyBSO.MyTTI != null)
				{
					switchPoint = MyPawn.MyPlayer.MyCurrentTLI.MyBSO.MyTTI.transform.position;
					return true;
				}
				if (PLNetworkManager.Instance.CurrentGame != null && PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationTargetInstance>() != null)
				{
					switchPoint = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationTargetInstance>().transform.position;
					return true;
				}
			}
		}
		switchPoint = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Used only when the interiors differ. Entering a named interior picks the nearest entrance
	/// door of that interior. Leaving to the outside (target null) picks the nearest non-entrance
	/// door that belongs to, or leads into, the current interior. The door is returned so
	/// HandleMovement can move the pawn to its TargetDoor.
	/// </summary>
	private bool GetCurrentInteriorSwitchPoint(PLInterior targetInterior, out Vector3 switchPoint, out PLInteriorDoor switchDoor)
	{
		if (MyPawn.MyPlayer.CurrentInterior != targetInterior)
		{
			if (targetInterior != null)
			{
				PLInteriorDoor plinteriorDoor = null;
				float num = float.MaxValue;
				foreach (PLInteriorDoor plinteriorDoor2 in PLInteriorDoor.AllInteriorDoors)
				{
					if (plinteriorDoor2 != null && plinteriorDoor2.MyInterior == targetInterior && plinteriorDoor2.IsEntrance)
					{
						float sqrMagnitude = (plinteriorDoor2.transform.position - transform.position).sqrMagnitude;
						if (sqrMagnitude < num)
						{
							plinteriorDoor = plinteriorDoor2;
							num = sqrMagnitude;
						}
					}
				}
				if (plinteriorDoor != null)
				{
					switchPoint = plinteriorDoor.transform.position;
					switchDoor = plinteriorDoor;
					return true;
				}
			}
			else
			{
				PLInteriorDoor plinteriorDoor3 = null;
				float num2 = float.MaxValue;
				foreach (PLInteriorDoor plinteriorDoor4 in PLInteriorDoor.AllInteriorDoors)
				{
					if (plinteriorDoor4 != null && !plinteriorDoor4.IsEntrance && (plinteriorDoor4.MyInterior == MyPawn.MyPlayer.CurrentInterior || (plinteriorDoor4.TargetDoor != null && plinteriorDoor4.TargetDoor.MyInterior == MyPawn.MyPlayer.CurrentInterior)))
					{
						float sqrMagnitude2 = (plinteriorDoor4.transform.position - transform.position).sqrMagnitude;
						if (sqrMagnitude2 < num2)
						{
							plinteriorDoor3 = plinteriorDoor4;
							num2 = sqrMagnitude2;
						}
					}
				}
				if (plinteriorDoor3 != null)
				{
					switchPoint = plinteriorDoor3.transform.position;
					switchDoor = plinteriorDoor3;
					return true;
				}
			}
		}
		switchPoint = Vector3.zero;
		switchDoor = null;
		return false;
	}

	/// <summary>
	/// The movement-order getters below serve only team-0 bots and read from the cached class-0
	/// friendly player; otherwise they return 0, Vector3.zero or null.
	/// </summary>
	private float GetMovementOrder_Time()
	{
		if (MyPawn != null && MyPawn.GetPlayer() != null && MyPawn.GetPlayer().TeamID == 0)
		{
			PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
			if (cachedFriendlyPlayerOfClass != null)
			{
				return cachedFriendlyPlayerOfClass.MovementOrder_Time;
			}
		}
		return 0f;
	}

	private Vector3 GetMovementOrder_Loc()
	{
		if (MyPawn != null && MyPawn.GetPlayer() != null && MyPawn.GetPlayer().TeamID == 0)
		{
			PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
			if (cachedFriendlyPlayerOfClass != null)
			{
				return cachedFriendlyPlayerOfClass.MovementOrderLoc;
			}
		}
		return Vector3.zero;
	}

	private PLTeleportationLocationInstance GetMovementOrder_TLI()
	{
		if (MyPawn != null && MyPawn.GetPlayer() != null && MyPawn.GetPlayer().TeamID == 0)
		{
			PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
			if (cachedFriendlyPlayerOfClass != null)
			{
				return cachedFriendlyPlayerOfClass.MovementOrderTLI;
			}
		}
		return null;
	}

	private PLInterior GetMovementOrder_Interior()
	{
		if (MyPawn != null && MyPawn.GetPlayer() != null && MyPawn.GetPlayer().TeamID == 0)
		{
			PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
			if (cachedFriendlyPlayerOfClass != null)
			{
				return cachedFriendlyPlayerOfClass.MovementOrderInterior;
			}
		}
		return null;
	}

	private PLPlayer GetMovementOrder_Captain()
	{
		if (MyPawn != null && MyPawn.GetPlayer() != null && MyPawn.GetPlayer().TeamID == 0)
		{
			return PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
		}
		return null;
	}

	/// <summary>
	/// An order counts for 20 s after the class-0 player's MovementOrder_Time.
	/// </summary>
	private bool MovementOrderActive()
	{
		return Time.time - GetMovementOrder_Time() < 20f;
	}

	public Vector3 GetAssignedAITargetPos()
	{
		return Assigned_AI_TargetPos;
	}

	/// <summary>
	/// Full AI runs only on the master client when the pawn has a player and a current location. A
	/// master client with no bot falls back to the base movement. Every other case only eases the
	/// aim toward TargetRot.
	/// </summary>
	protected override void HandleMovement()
	{
		// The offsets drift toward new random values in [-1, 1] at a slow rate; they feed the aim
		// wobble of hostile bots further down.
		RandomSmoothOffset_X = Mathf.Lerp(RandomSmoothOffset_X, UnityEngine.Random.Range(-1f, 1f), Time.deltaTime * 0.33f);
		RandomSmoothOffset_Y = Mathf.Lerp(RandomSmoothOffset_Y, UnityEngine.Random.Range(-1f, 1f), Time.deltaTime * 0.33f);
		// The waypoint timer only advances while movement hasn't been suppressed in the last
		// second; a larger value widens the waypoint acceptance radius.
		if (Time.time - LastNoMovementRequestTime > 1f)
		{
			timeSinceReachedWaypoint += Time.deltaTime;
		}
		if (MyBot == null && MyPawn.MyPlayer != null)
		{
			MyBot = MyPawn.MyPlayer.MyBot;
		}
		if (MyPawn != null && MyPawn.MyPlayer != null && MyPawn.MyPlayer.MyCurrentTLI != null && PhotonNetwork.isMasterClient)
		{
			if (PhotonNetwork.isMasterClient && MyBot != null)
			{
				// Samples the distance moved once every 5 s; a low value marks the bot as stuck
				// for the warp check.
				if (Time.time - LastCheck_DistMovedInLast5s > 5f)
				{
					LastCheck_DistMovedInLast5s = Time.time;
					DistMovedInLast5s = Vector3.Magnitude(transform.position - lastPos_5sAgo);
					lastPos_5sAgo = transform.position;
				}
				// 2500 is 50 units squared; staying outside that range feeds the 30 s and 60 s
				// warp timeouts.
				if (Vector3.SqrMagnitude(MyBot.AI_TargetPos_Raw - transform.position) < 2500f)
				{
					LastCloseToTargetTime = Time.time;
				}
				// A target that jumps more than about 7.07 units (squared 50) resets progress
				// tracking and stores the new baseline distance.
				if (Vector3.SqrMagnitude(Assigned_AI_TargetPos - lastTargetPos) > 50f)
				{
					successRateSeekingTarget = 1f;
					successRateSeekingTarget_10s = 1f;
					timeSeekingTarget = 0f;
					lastTargetDist = Vector3.SqrMagnitude(Assigned_AI_TargetPos - transform.position);
					lastTargetPos = Assigned_AI_TargetPos;
				}
				else
				{
					// lastTargetDist is updated only on reset, so progress is measured against the
					// distance at that time. Example: baseline 100, now 81, gives (100 - 81) / 81
					// ≈ 0.235 added to the 10 s rate. That rate also decays by 0.1 per second, and
					// both rates are clamped to [0, 1].
					float num = Vector3.SqrMagnitude(Assigned_AI_TargetPos - transform.position);
					if (num > 1f)
					{
						float num2 = (lastTargetDist - num) / num;
						if (num < lastTargetDist)
						{
							successRateSeekingTarget += num2;
						}
						else
						{
							successRateSeekingTarget -= num2;
						}
						successRateSeekingTarget_10s += num2;
						timeSeekingTarget += Time.deltaTime;
					}
					else
					{
						successRateSeekingTarget = 1f;
						successRateSeekingTarget_10s = 1f;
					}
					successRateSeekingTarget_10s -= Time.deltaTime * 0.1f;
					successRateSeekingTarget = Mathf.Clamp01(successRateSeekingTarget);
					successRateSeekingTarget_10s = Mathf.Clamp01(successRateSeekingTarget_10s);
				}
				// While movement is suppressed, seeking time is held at zero, which keeps the
				// stuck warp from triggering.
				if (Time.time - LastNoMovementRequestTime < 1f)
				{
					timeSeekingTarget = 0f;
				}
				// Warp when stuck: seeking for more than 7 s, under 1 unit moved in the last 5 s
				// sample, and over about 17.3 units from the goal (squared 300). Alternatively,
				// not within 50 units of the raw target for 60 s on a planet, or 30 s elsewhere,
				// after 6 s of seeking.
				bool flag = false;
				if (timeSeekingTarget > 7f && DistMovedInLast5s < 1f && Vector3.SqrMagnitude(transform.position - Assigned_AI_TargetPos) > 300f)
				{
					flag = true;
				}
				if (MyPawn.GetPlayer().OnPlanet && Time.time - LastCloseToTargetTime > 60f && timeSeekingTarget > 6f)
				{
					flag = true;
				}
				else if (!MyPawn.GetPlayer().OnPlanet && Time.time - LastCloseToTargetTime > 30f && timeSeekingTarget > 6f)
				{
					flag = true;
				}
				if (flag && MyPawn.TimeSinceLastTeleport() < 1f)
				{
					flag = false;
				}
				// Only non-arena team-0 bots with a nonzero goal warp. The area constraint is
				// turned off, and a graph point 3 to 8 units from the goal is sought; a zero
				// vector means none was found.
				if (flag && MyPawn != null && MyPawn.GetPlayer() != null && MyBot != null && Assigned_AI_TargetPos != Vector3.zero && !MyPawn.SpawnedInArena && MyPawn.GetTeamID() == 0)
				{
					MyBot.myPGEConstraint.constrainArea = false;
					Pathfinding.GraphNode graphNode;
					Vector3 vector = MyBot.GetPositionOnGraphWithinRange(Assigned_AI_TargetPos, UnityEngine.Random.Range(3f, 8f), out graphNode);
					if (vector != Vector3.zero)
					{
						// num3 becomes the highest dot product between a human's look direction
						// and the direction to the landing point or to the bot. It counts only
						// humans in the same location and interior, within 80 units (squared
						// 6400), who recently had line of sight to the bot.
						float num3 = float.MinValue;
						foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
						{
							if (plplayer != null && plplayer.GetPawn() != null && !plplayer.IsBot && plplayer.MyCurrentTLI == MyPawn.MyCurrentTLI && plplayer.CurrentInterior == MyPawn.MyInterior && Vector3.SqrMagnitude(plplayer.GetPawn().transform.position - vector) < 6400f && plplayer.GetPawn().HadRecentLOSSuccessToTarget(MyPawn))
							{
								float num4 = Vector3.Dot(plplayer.GetPawn().HorizontalMouseLook.transform.forward, (vector - plplayer.GetPawn().PawnCamera.transform.position).normalized);
								if (num4 > num3)
								{
									num3 = num4;
								}
							}
						}
						foreach (PLPlayer plplayer2 in PLServer.Instance.AllPlayers)
						{
							if (plplayer2 != null && plplayer2.GetPawn() != null && !plplayer2.IsBot && plplayer2.MyCurrentTLI == MyPawn.MyCurrentTLI && plplayer2.CurrentInterior == MyPawn.MyInterior && Vector3.SqrMagnitude(plplayer2.GetPawn().transform.position - MyPawn.transform.position) < 6400f && plplayer2.GetPawn().HadRecentLOSSuccessToTarget(MyPawn))
							{
								float num5 = Vector3.Dot(plplayer2.GetPawn().HorizontalMouseLook.transform.forward, (MyPawn.transform.position - plplayer2.GetPawn().PawnCamera.transform.position).normalized);
								if (num5 > num3)
								{
									num3 = num5;
								}
							}
						}
						// With no such human, or one looking away (negative dot), the warp always
						// happens. Otherwise the chance is 2 in clamp(num3 × 1600, 20, 1600): a
						// dot of 0.5 gives 2/800 per frame, and 0.01 clamps to 2/20.
						if (num3 < 0f || UnityEngine.Random.Range(0, (int)Mathf.Clamp(num3 * 1600f, 20f, 1600f)) < 2)
						{
							// The warp drops the path, switches location if needed, copies the
							// target interior to both pawn and player, and places the pawn 0.5
							// units above the graph point.
							Path = null;
							if (MyBot.AI_TargetTLI != null && MyBot.AI_TargetTLI != MyPawn.GetPlayer().MyCurrentTLI)
							{
								MyPawn.GetPlayer().SetSubHubAndTTIID(MyBot.AI_TargetTLI.SubHubID, 0);
							}
							MyPawn.MyInterior = MyBot.AI_TargetInterior;
							MyPawn.GetPlayer().CurrentInterior = MyBot.AI_TargetInterior;
							transform.position = vector + Vector3.up * 0.5f;
							MyPawn.OnTeleport();
						}
					}
				}
				// Death or suppressed movement cancels any jetpack action and its visuals.
				if (Time.time - LastNoMovementRequestTime < 1f || MyPawn.IsDead)
				{
					MyBot.JetpackAction_IsActive = false;
					MyPawn.ShowJetpackVisuals = false;
				}
				// Jetpack flights need 0.5 s since the jetpack was last disabled, and either a
				// class or the jet-bandit pawn type.
				if (MyBot.JetpackAction_IsActive && Time.time - MyPawn.LastJetpackDisabledTime > 0.5f && MyPawn.GetPlayer() != null && (MyPawn.GetPlayer().GetClassID() != -1 || MyPawn.PawnType == EPawnType.JET_BANDIT) && Time.time - LastNoMovementRequestTime > 1f)
				{
					float num6 = Time.time - MyBot.JetpackAction_StartTime;
					float jetpackAction_TargetTime = MyBot.JetpackAction_TargetTime;
					// Progress runs twelve times faster than the target time: with
					// JetpackAction_TargetTime 6 s the arc ends after 0.5 s. Values above 1 end
					// the action, and visuals show only in the first half.
					float num7 = 12f * (num6 / jetpackAction_TargetTime);
					if (num7 > 1f)
					{
						MyBot.JetpackAction_IsActive = false;
						MyPawn.ShowJetpackVisuals = false;
					}
					else
					{
						float t = num7;
						// Places the pawn on the quadratic curve from start through midpoint to
						// end, 0.6 units up.
						transform.position = PLBot.CalculatePositionOnQuadraticCurve(MyBot.JetpackAction_Start, MyBot.JetpackAction_End, MyBot.JetpackAction_Midpoint, t) + Vector3.up * 0.6f;
						MyPawn.ShowJetpackVisuals = (num7 < 0.5f);
						Vector3 vector2 = Vector3.ProjectOnPlane(MyBot.JetpackAction_End - transform.position, Vector3.up);
						// Facing is updated only while more than 2 units from the landing point
						// horizontally.
						if (vector2.magnitude > 2f)
						{
							TargetRot = PLGlobal.SafeLookRotation(vector2.normalized);
						}
						float num8 = 500f;
						// Team-0 bots snap their aim to an item target, while others damp toward
						// it over about 1 s. With no target, aim eases back to the heading and
						// level pitch.
						if (AI_Item_Target != null)
						{
							if (MyPawn.TeamID == 0)
							{
								StoredXRot = Quaternion.LookRotation(AI_Item_Target.position - transform.position).eulerAngles.y;
							}
							else
							{
								StoredXRot = Mathf.SmoothDampAngle(StoredXRot, Quaternion.LookRotation(AI_Item_Target.position - transform.position).eulerAngles.y, ref relXVel, 1f, num8, Time.deltaTime);
							}
						}
						else
						{
							StoredXRot = Mathf.SmoothDampAngle(StoredXRot, TargetRot.eulerAngles.y, ref relXVel, 0.4f, num8, Mathf.Clamp01(Time.deltaTime * 20f));
						}
						if (AI_Item_Target != null)
						{
							if (MyPawn.TeamID == 0)
							{
								StoredYRot = Quaternion.LookRotation(AI_Item_Target.position - transform.position).eulerAngles.x;
							}
							else
							{
								StoredYRot = Mathf.SmoothDampAngle(StoredYRot, Quaternion.LookRotation(AI_Item_Target.position - transform.position).eulerAngles.x, ref relYVel, 1f, num8, Time.deltaTime);
							}
						}
						else
						{
							StoredYRot = Mathf.SmoothDampAngle(StoredYRot, 0f, ref relYVel, 0.3f, num8, Mathf.Clamp01(Time.deltaTime * 20f));
						}
					}
					// During a flight the transform is moved directly, so the path is dropped and
					// the method returns before WalkToTargetPos.
					TargetPos = transform.position;
					Path = null;
					Assigned_AI_TargetPos = TargetPos;
					return;
				}
				MyPawn.ShowJetpackVisuals = false;
				// Goal priority: exosuit swap, then leaving the location, then changing interior,
				// then a movement order, else the bot's own AI_TargetPos. Arena pawns and simple
				// combat bots skip all overrides.
				if (MyBot.EnablePathing && Time.time - LastNoMovementRequestTime > 1f)
				{
					Vector3 vector3 = MyBot.AI_TargetPos;
					if (!MyPawn.SpawnedInArena && !MyBot.GetIsSimpleCombatBot())
					{
						// When the exosuit state doesn't match the target's needs on a player
						// ship, the bot walks to the first exosuit asset. Within about 2.45 units
						// (squared 6) it toggles the suit and stops for this frame.
						if (TLIRequiresExosuit(MyBot.AI_TargetTLI) != MyPawn.GetExosuitIsActive() && MyPawn.CurrentShip != null && MyPawn.CurrentShip.GetIsPlayerShip() && MyPawn.CurrentShip.ExosuitVisualAssets.Length != 0)
						{
							vector3 = MyPawn.CurrentShip.ExosuitVisualAssets[0].transform.position;
							MyBot.EnablePathing = true;
							if (Vector3.SqrMagnitude(transform.position - vector3) < 6f)
							{
								MyPawn.SetExosuitIsActive(TLIRequiresExosuit(MyBot.AI_TargetTLI));
								Path = null;
								return;
							}
						}
						else
						{
							Vector3 vector4;
							PLInteriorDoor plinteriorDoor;
							if (GetCurrentTLISwitchPoint(MyBot.AI_TargetTLI, out vector4))
							{
								int num9 = PLBotController.GetTargetTTIIDFromTargetPos(MyBot.AI_TargetTLI, vector3);
								if (num9 == -1)
								{
									num9 = 0;
								}
								// Teleports only after more than 1 s since the last one, within
								// about 2.45 units of the switch point, and never while the
								// current ship is in warp.
								if (Time.time - MyPawn.LastTeleportTime > 1f && Vector3.SqrMagnitude(transform.position - vector4) < 6f && (MyPawn.CurrentShip == null || !MyPawn.CurrentShip.InWarp))
								{
									if (MyBot.AI_TargetTLI.AllTTIs.Length > num9)
									{
										Vector3 a = MyBot.AI_TargetTLI.AllTTIs[num9].transform.position;
										// Each teleport-class CPU on the owner's starting ship
										// maps to a friendly player of classes 0 to 4. The one in
										// the target location who is nearest the raw target wins.
										// num10 only drops below float.MaxValue once plplayer3 is
										// assigned, so the branch below always has a player.
										if (MyBot.PlayerOwner != null && MyBot.PlayerOwner.StartingShip != null)
										{
											PLPlayer plplayer3 = null;
											float num10 = float.MaxValue;
											foreach (PLShipComponent plshipComponent in MyBot.PlayerOwner.StartingShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_CPU, false))
											{
												PLPlayer plplayer4 = null;
												if (plshipComponent != null)
												{
													switch ((ECPUClass)plshipComponent.SubType)
													{
													case ECPUClass.E_CLASS_TELEPORT_CAP:
														plplayer4 = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0, MyBot.PlayerOwner);
														break;
													case ECPUClass.E_CLASS_TELEPORT_PIL:
														plplayer4 = PLServer.Instance.GetCachedFriendlyPlayerOfClass(1, MyBot.PlayerOwner);
														break;
													case ECPUClass.E_CLASS_TELEPORT_SCI:
														plplayer4 = PLServer.Instance.GetCachedFriendlyPlayerOfClass(2, MyBot.PlayerOwner);
														break;
													case ECPUClass.E_CLASS_TELEPORT_WPN:
														plplayer4 = PLServer.Instance.GetCachedFriendlyPlayerOfClass(3, MyBot.PlayerOwner);
														break;
													case ECPUClass.E_CLASS_TELEPORT_ENG:
														plplayer4 = PLServer.Instance.GetCachedFriendlyPlayerOfClass(4, MyBot.PlayerOwner);
														break;
													}
												}
												if (plplayer4 != null && plplayer4.GetPawn() != null && plplayer4.MyCurrentTLI == MyBot.AI_TargetTLI && (!plplayer4.GetPawn().SpawnedInArena || !plplayer4.GetPawn().IsDead))
												{
													float num11 = Vector3.SqrMagnitude(plplayer4.GetPawn().transform.position - MyBot.AI_TargetPos_Raw);
													if (num11 < num10)
													{
														plplayer3 = plplayer4;
														num10 = num11;
													}
												}
											}
											// If that player stands nearer the raw target than the
											// chosen TTI, the bot lands on the player, copying
											// their interior, ship and arena flag.
											if (num10 < Vector3.SqrMagnitude(a - MyBot.AI_TargetPos_Raw))
											{
												MyPawn.MyInterior = plplayer3.CurrentInterior;
												MyPawn.MyPlayer.CurrentInterior = plplayer3.CurrentInterior;
												MyPawn.MyPlayer.SetSubHubAndTTIID(MyBot.AI_TargetTLI.SubHubID, num9);
												Path = null;
												MyPawn.transform.position = plplayer3.GetPawn().transform.position;
												// Pushes the moved transform into the physics scene
												// at once, before OnTeleport runs.
												Physics.SyncTransforms();
												MyPawn.CurrentShip = plplayer3.GetPawn().CurrentShip;
												MyPawn.SpawnedInArena = plplayer3.GetPawn().SpawnedInArena;
												MyPawn.OnTeleport();
												if (MyPawn != null)
												{
													// The bot's target becomes the landing spot and its
													// location state is reset, so it doesn't keep
													// steering toward the old goal.
													MyBot.AI_TargetPos = MyPawn.transform.position;
													MyBot.AI_TargetPos_Raw = MyBot.AI_TargetPos;
													MyBot.ResetTLI();
												}
												return;
											}
										}
										// Otherwise the bot lands on the chosen TTI and takes that
										// TTI's interior.
										MyPawn.transform.position = MyBot.AI_TargetTLI.AllTTIs[num9].transform.position;
										Physics.SyncTransforms();
										MyPawn.MyInterior = MyBot.AI_TargetTLI.AllTTIs[num9].MyInterior;
										MyPawn.MyPlayer.CurrentInterior = MyBot.AI_TargetTLI.AllTTIs[num9].MyInterior;
										MyPawn.MyPlayer.SetSubHubAndTTIID(MyBot.AI_TargetTLI.SubHubID, num9);
										Path = null;
										if (MyPawn != null)
										{
											MyPawn.OnTeleport();
											MyBot.AI_TargetPos = MyPawn.transform.position;
											MyBot.AI_TargetPos_Raw = MyBot.AI_TargetPos;
											MyBot.ResetTLI();
										}
										return;
									}
								}
								// Not yet close enough: the switch point becomes the walking goal.
								vector3 = vector4;
								MyBot.EnablePathing = true;
							}
							else if (GetCurrentInteriorSwitchPoint(MyBot.AI_TargetInterior, out vector4, out plinteriorDoor) && MyPawn.TimeSinceLastTeleport() > 1f)
							{
								if (Vector3.SqrMagnitude(transform.position - vector4) < 6f)
								{
									MyPawn.MyPlayer.CurrentInterior = MyBot.AI_TargetInterior;
									MyPawn.MyInterior = MyBot.AI_TargetInterior;
									MyPawn.transform.position = plinteriorDoor.TargetDoor.transform.position;
									Physics.SyncTransforms();
									Path = null;
									timeSeekingTarget = 0f;
									MyPawn.OnTeleport();
									return;
								}
								vector3 = vector4;
								MyBot.EnablePathing = true;
							}
							else if (MovementOrderActive() && GetMovementOrder_TLI() == MyPawn.MyPlayer.MyCurrentTLI && GetMovementOrder_Interior() == MyPawn.MyPlayer.CurrentInterior && GetMovementOrder_Captain().GetPawn() != null && GetMovementOrder_Captain().GetPawn().SpawnedInArena == MyPawn.SpawnedInArena)
							{
								Vector3 movementOrder_Loc = GetMovementOrder_Loc();
								if (movementOrder_Loc != Vector3.zero)
								{
									vector3 = movementOrder_Loc;
								}
								MyBot.EnablePathing = true;
							}
						}
					}
					// Stored every frame so next frame's progress tracker can tell whether the
					// goal moved.
					Assigned_AI_TargetPos = vector3;
					if (vector3 != Vector3.zero && Vector3.SqrMagnitude(vector3 - transform.position) > 1f)
					{
						PLPathfinderGraphEntity pathfinderGraphEntity = PLPathfinder.GetInstance().GetPGEforPlayer(MyPawn.MyPlayer, false);
						if (pathfinderGraphEntity != null && pathfinderGraphEntity.Graph != null)
						{
							TEMP_PGEIndex = (int)pathfinderGraphEntity.Graph.graphIndex;
							TEMP_PGENodes = pathfinderGraphEntity.Graph.CountNodes();
							// A request pending more than 25 s is abandoned, and the attempt time
							// is backdated 5 s, beyond the 1 to 3 s wait, so the next attempt is
							// allowed at once.
							if (PathRequestInProgress && Time.time - LastAttemptPathTime > 25f)
							{
								PathRequestInProgress = false;
								LastAttemptPathTime = Time.time - 5f;
							}
							// A new request needs no pending request and 1 to 3 s since the last
							// attempt. The path must also be missing or empty, or a random refresh
							// must hit (about deltaTime / 0.3, roughly 5.6% a frame at 60 fps), or
							// waypoints must remain. A followed path is therefore re-requested
							// every few seconds.
							if (!PathRequestInProgress && (Path == null || Path.path == null || Path.path.Count == 0 || UnityEngine.Random.Range(0f, 0.3f) < Time.deltaTime || Path.vectorPath.Count > currentWaypoint) && Time.time - LastAttemptPathTime > UnityEngine.Random.Range(1f, 3f))
							{
								LastAttemptPathTime = Time.time;
								// Start and end are lowered (start by 1, goal by 0.5). The search
								// is limited to the bot's graph mask and, by nnConstraint, to the
								// pawn's AreaIndex.
								Vector3 vector5 = vector3 - Vector3.up * 0.5f;
								Vector3 a2 = transform.position - Vector3.up * 1f;
								PathRequestInProgress = true;
								Pathfinding.OnPathDelegate callback = new Pathfinding.OnPathDelegate(OnPathComplete);
								Pathfinding.Path path = mySeeker.StartPath(a2, vector5, callback, PLBot.GetContraintForPGE(ref MyBot.myPGEConstraint, pathfinderGraphEntity).graphMask);
								path.nnConstraint = new Pathfinding.PathNNConstraint();
								path.nnConstraint.constrainArea = true;
								path.nnConstraint.area = (int)MyPawn.AreaIndex;
							}
						}
						if (Path != null && Path.vectorPath.Count > currentWaypoint)
						{
							// The acceptance radius grows from 0.5 up to 1.5 the longer no
							// waypoint is reached. After 10 s it is 0.5 + 0.5 × 0.6 + 0.5 × 0.1 =
							// 0.85.
							float num12 = nextWaypointDist + Mathf.Clamp01(timeSinceReachedWaypoint * 0.06f) * 0.5f + Mathf.Clamp01(timeSinceReachedWaypoint * 0.01f) * 0.5f;
							Vector3 vector6 = transform.position - Vector3.up * 0.9f - Path.vectorPath[currentWaypoint];
							// Height differences under 0.35 to 0.55 units (2 in terrain mode) are
							// ignored, so the check uses only horizontal distance.
							float num13 = 0.35f + Mathf.Clamp01(timeSinceReachedWaypoint * 0.1f) * 0.2f;
							if (pathfinderGraphEntity != null && pathfinderGraphEntity.TerrainMode)
							{
								num13 = 2f;
							}
							if (Mathf.Abs(vector6.y) < num13)
							{
								vector6.y = 0f;
							}
							if (Vector3.SqrMagnitude(vector6) < num12 * num12)
							{
								currentWaypoint++;
								timeSinceReachedWaypoint = 0f;
								// If the next waypoint's node has a penalty and a fire on the ship
								// is within 3 units, the path is dropped and the bot doesn't walk
								// this frame.
								if (Path != null && Path.vectorPath.Count > currentWaypoint && currentWaypoint >= 0 && ((Pathfinding.NavGraph)pathfinderGraphEntity.Graph).GetNearest(Path.vectorPath[currentWaypoint], Pathfinding.NNConstraint.Default).node.Penalty > 0U && MyPawn != null && MyPawn.CurrentShip != null)
								{
									foreach (PLFire plfire in MyPawn.CurrentShip.AllFires.Values)
									{
										if (plfire != null && Vector3.SqrMagnitude(MyPawn.transform.position - plfire.transform.position) < 9f)
										{
											Path = null;
											return;
										}
									}
								}
							}
						}
					}
					// When already within about 0.32 units of the waypoint horizontally (squared
					// 0.1), the bot faces the following waypoint instead, keeping the look
					// direction defined.
					if (Path != null && Path.vectorPath.Count > currentWaypoint && currentWaypoint >= 0)
					{
						TargetPos = Path.vectorPath[currentWaypoint];
						Vector3 vector7 = Vector3.ProjectOnPlane(TargetPos - transform.position, Vector3.up);
						if (vector7.sqrMagnitude < 0.1f)
						{
							if (Path.vectorPath.Count > currentWaypoint + 1)
							{
								TargetPos = Path.vectorPath[currentWaypoint + 1];
							}
							else
							{
								TargetPos = Path.vectorPath[currentWaypoint];
							}
							vector7 = Vector3.ProjectOnPlane(TargetPos - transform.position, Vector3.up);
							TargetRot = PLGlobal.SafeLookRotation(vector7.normalized);
						}
						else
						{
							TargetRot = PLGlobal.SafeLookRotation(vector7.normalized);
						}
					}
					else
					{
						TargetPos = transform.position;
					}
				}
				else
				{
					// With pathing off or movement suppressed, the goal is the current position,
					// so the bot stands still.
					TargetPos = transform.position;
					Assigned_AI_TargetPos = TargetPos;
				}
				if (MyPawn != null && !MyPawn.IsDead)
				{
					Bot_TargetXRot = 0f;
					Bot_TargetYRot = 0f;
					float num14 = 0f;
					float num15 = 1f;
					float num16 = 1f;
					// The aim target defaults to the item target. When a lab chair exists, the
					// nearest visible lab enemy within 8 units (squared 64) replaces it.
					Transform transform = AI_Item_Target;
					if (PLLCChair.Instance != null)
					{
						float num17 = 64f;
						foreach (PLLCLabEnemy plllabEnemy in PLLCLabEnemy.All)
						{
							if (plllabEnemy != null && MyPawn.HadRecentLOSSuccessToTarget(plllabEnemy))
							{
								float num18 = Vector3.SqrMagnitude(plllabEnemy.transform.position - MyPawn.transform.position);
								if (num18 < num17)
								{
									num17 = num18;
									transform = plllabEnemy.transform;
								}
							}
						}
					}
					if (transform != null)
					{
						num14 = Vector3.SqrMagnitude(transform.position - base.transform.position);
					}
					float num19 = float.MaxValue;
					// The squared effective range of the active item; with no item the range is
					// unlimited.
					if (MyPawn.GetPlayer() != null && MyPawn.GetPlayer().MyInventory != null && MyPawn.GetPlayer().MyInventory.ActiveItem != null)
					{
						num19 = MyPawn.GetPlayer().MyInventory.ActiveItem.AIEffectiveRange * MyPawn.GetPlayer().MyInventory.ActiveItem.AIEffectiveRange;
					}
					// Aims at the target when it is in range or item use is forced. Turning slows
					// to 0.33 within 2 units and 0.75 within 4 units; otherwise the bot faces its
					// movement direction.
					if (transform != null && (num14 < num19 || AI_ShouldUseActiveItem))
					{
						if (num14 < 4f)
						{
							num15 = 0.33f;
						}
						else if (num14 < 16f)
						{
							num15 = 0.75f;
						}
						Bot_TargetXRot = Quaternion.LookRotation(transform.position - base.transform.position).eulerAngles.y;
					}
					else
					{
						Bot_TargetXRot = TargetRot.eulerAngles.y;
					}
					// Hostile bots in damage mode add random wobble of up to 10° to yaw and 15° to
					// pitch, scaled by the smooth offsets.
					if (MyPawn.TeamID != 0 && AI_ItemUtilityRequest == EItemUtilityType.E_DAMAGE)
					{
						Bot_TargetXRot += RandomSmoothOffset_X * 10f * UnityEngine.Random.value;
					}
					StoredXRot = Mathf.LerpAngle(StoredXRot, Bot_TargetXRot, Time.deltaTime * 5f * num15);
					if (transform != null && (num14 < num19 || AI_ShouldUseActiveItem))
					{
						if (num14 < 4f)
						{
							num16 = 0.33f;
						}
						else if (num14 < 16f)
						{
							num16 = 0.75f;
						}
						Bot_TargetYRot = -Quaternion.LookRotation(transform.position - base.transform.position).eulerAngles.x;
					}
					else
					{
						Bot_TargetYRot = TargetRot.eulerAngles.x;
					}
					if (MyPawn.TeamID != 0 && AI_ItemUtilityRequest == EItemUtilityType.E_DAMAGE)
					{
						Bot_TargetYRot += RandomSmoothOffset_Y * 15f * UnityEngine.Random.value;
					}
					StoredYRot = Mathf.LerpAngle(StoredYRot, Bot_TargetYRot, Time.deltaTime * 5f * num16);
				}
				WalkToTargetPos(true);
				return;
			}
			else
			{
				base.HandleMovement();
			}
			return;
		}
		// Non-authoritative or incomplete pawns only ease their aim toward TargetRot.
		Bot_TargetXRot = TargetRot.eulerAngles.y;
		Bot_TargetYRot = TargetRot.eulerAngles.x;
		StoredXRot = Mathf.LerpAngle(StoredXRot, Bot_TargetXRot, Time.deltaTime * 5f);
		StoredYRot = Mathf.LerpAngle(StoredYRot, Bot_TargetYRot, Time.deltaTime * 5f);
	}

	/// <summary>
	/// Clears the item target at the start of each AI priority tick, so it stays null unless set
	/// again that tick.
	/// </summary>
	public override void PreAIPriorityTick()
	{
		AI_Item_Target = null;
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawRay(transform.position, (TargetRot * Vector3.forward).normalized);
		if (MyBot != null)
		{
			Gizmos.DrawWireSphere(MyBot.AI_TargetPos, 1f);
		}
	}

	/// <summary>
	/// Race 2 never needs a suit, and race 1 is exempt from the cold and no-oxygen checks. A suit
	/// is needed for acid, radiation above 0.1, temperature above 1.4 or below -0.8, or no oxygen.
	/// On ships it is also needed for acid boost above 1.3 or oxygen below 0.1.
	/// </summary>
	private bool TLIRequiresExosuit(PLTeleportationLocationInstance tli)
	{
		if (MyPawn == null || MyPawn.MyPlayer == null)
		{
			return false;
		}
		if (MyPawn.MyPlayer.RaceID == 2)
		{
			return false;
		}
		if (tli != null && tli.AtmoSettings != null)
		{
			if (tli.AtmoSettings.Acidic)
			{
				return true;
			}
			if (tli.AtmoSettings.Radiation > 0.1f)
			{
				return true;
			}
			if (tli.AtmoSettings.Temperature > 1.4f)
			{
				return true;
			}
			if (tli.AtmoSettings.Temperature < -0.8f && MyPawn.MyPlayer.RaceID != 1)
			{
				return true;
			}
			if (!tli.AtmoSettings.Oxygen && MyPawn.MyPlayer.RaceID != 1)
			{
				return true;
			}
		}
		if (tli != null && tli.MyShipInfo != null)
		{
			if (tli.MyShipInfo.AcidicAtmoBoostAlpha > 1.3f)
			{
				return true;
			}
			if (tli.MyShipInfo.MyStats.OxygenLevel < 0.1f && MyPawn.MyPlayer.RaceID != 1)
			{
				return true;
			}
		}
		return false;
	}

	public float LastHostileTime = float.MinValue;
	/// <summary>
	/// Starts at float.MinValue so the first path request isn't delayed.
	/// </summary>
	private float LastAttemptPathTime = float.MinValue;
	public Vector3 lastTargetPos = Vector3.zero;
	public Vector3 lastPos_5sAgo = Vector3.zero;

	public PLBot MyBot;

	public PLPawn TargetEnemyPawn;

	public PLSystemInstance TargetEnemySystemInstance;

	public PLSystemInstance TargetFriendlySystemInstance;

	/// <summary>
	/// Base waypoint acceptance radius, before the growth added in HandleMovement.
	/// </summary>
	private float nextWaypointDist = 0.5f;

	private PLPathNode PathingGoalNode;

	private PLShipInfo LastPathShip;

	/// <summary>
	/// The goal chosen by the last HandleMovement pass; it drives progress tracking and the warp
	/// destination.
	/// </summary>
	private Vector3 Assigned_AI_TargetPos = Vector3.zero;

	public EItemUtilityType AI_ItemUtilityRequest;

	public bool AI_ShouldUseActiveItem;

	private float relYVel;

	private float relXVel;

	private Pathfinding.Seeker mySeeker;

	private Pathfinding.FunnelModifier myFunnelModifier;

	/// <summary>
	/// Progress rate toward the goal, clamped to [0, 1] and reset to 1 when the goal jumps.
	/// </summary>
	public float successRateSeekingTarget;

	public float successRateSeekingTarget_10s;

	public float timeSeekingTarget;

	public float lastTargetDist;

	public float DistMovedInLast5s;

	public float LastCheck_DistMovedInLast5s;

	private float RandomSmoothOffset_X;

	private float RandomSmoothOffset_Y;

	private float LastConsideredFlashlightStatusTime;

	/// <summary>
	/// Index into Path.vectorPath; reset to 0 whenever OnPathComplete accepts a path.
	/// </summary>
	private int currentWaypoint;

	private float timeSinceReachedWaypoint;

	/// <summary>
	/// Set when a path is requested, and cleared by OnPathComplete or by the 25 s timeout.
	/// </summary>
	private bool PathRequestInProgress;

	public float LastPathCompleteTime;

	private float LastCloseToTargetTime;

	public int TEMP_PGEIndex;

	public int TEMP_PGENodes;

	public bool AIPaused;
}
