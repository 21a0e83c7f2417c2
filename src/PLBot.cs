/*
 * Runs one AI crew member: on the master client a Behave tree is ticked, its SelectTopPriority
 * call scores 83 priority slots, and the matching Tick method for the winner runs. Each Tick
 * method writes a navigation goal (AI_TargetPos, AI_TargetTLI, AI_TargetInterior, EnablePathing)
 * and item-use requests onto the pawn's PLBotController. Update runs every frame beside the tree
 * and keeps turret, ship control, sensor dish, screen capture and liar's dice membership in line
 * with the owner's active main priority; on the master client it also tries biscuit sales. A
 * coroutine started in Start searches for jetpack arcs between navmesh points and publishes a
 * result through the JetpackAction_ fields. Scoring runs UpdateRequestPercents, then
 * UpdateResultImportances, then GetPriorityValue, which discounts slots that other bots on the
 * team already hold.
 */
using System;
using UnityEngine;
using Behave.Runtime;
using BLCrewAILibrary;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using Photon;
public class PLBot : BACrewAILibrary_CrewBlueprint
{
	/// <summary>
	/// Behave tree ticked by BeginTreeUpdates; it calls back into SelectTopPriority and the
	/// Init/Tick overrides below.
	/// </summary>
	protected Tree m_Tree;

	/// <summary>
	/// The player this bot acts for; nearly every method reads its pawn, class, team and priority
	/// settings.
	/// </summary>
	public PLPlayer PlayerOwner;

	/// <summary>
	/// Looked up lazily from the owner's pawn in Update, so it stays null until a pawn exists; the
	/// Tick methods write movement and item requests to it.
	/// </summary>
	private PLBotController MyBotController;

	/// <summary>
	/// Goal position the Tick methods write each tick; the bot controller moves toward it while
	/// EnablePathing is true.
	/// </summary>
	public Vector3 AI_TargetPos;

	/// <summary>
	/// Copy of the goal before any random offset; TickGoCloseToCaptainAction keeps the captain's
	/// position here while AI_TargetPos holds a random spot near it. TickLaunchNuke and
	/// TickManualProgramCharge write only AI_TargetPos.
	/// </summary>
	public Vector3 AI_TargetPos_Raw;

	public PLTeleportationLocationInstance AI_TargetTLI;

	public PLInterior AI_TargetInterior;

	/// <summary>
	/// Turret this bot is trying to hold; chosen in TickManTurretAction when within 4 units of a
	/// station, and released or dropped by Update when control no longer matches.
	/// </summary>
	private PLTurret MannedTurret;

	/// <summary>
	/// Ship whose control Update requests or releases according to the active main priority.
	/// </summary>
	public PLShipInfo MannedShip;

	/// <summary>
	/// Update treats the bot as in range of the sensor dish for 2 seconds after this time.
	/// </summary>
	public float LastInRangeForSensorDishTime;

	protected BLCrewAILibrary.PriorityType LastPriorityType;

	/// <summary>
	/// Tree priority chosen by the latest SelectTopPriority; compared with LastPriorityType so the
	/// controller's path is cleared when it changes.
	/// </summary>
	protected BLCrewAILibrary.PriorityType CurrentPriorityType;

	/// <summary>
	/// Slot index (0 to 82) of the winning priority; other bots on the same team read it to build
	/// their restOfCrewPriorities counts.
	/// </summary>
	protected EAIPriorityListDisplayed CurrentPriorityTypeDisplayed;

	/// <summary>
	/// Target favoured by GetNearestEnemyTargetTransform: its squared distance is scaled by 0.2, it
	/// skips the line-of-sight test, and it is returned as a fallback when nothing else is found.
	/// </summary>
	public PLCombatTarget HighPriorityTarget;

	/// <summary>
	/// Stamped by the Init*Action overrides; TickGoToFireAction and TickFindInvaderAction report
	/// Running for 2 seconds after it, TickFindAtriumAction for 15.
	/// </summary>
	private float LastInitTime;

	private float LastRepairDepotListTime;

	protected bool IsSimpleCombatBot;

	/// <summary>
	/// Per-slot count of other bots on the same team currently holding that slot, rebuilt on each
	/// SelectTopPriority call.
	/// </summary>
	private int[] restOfCrewPriorities;

	/// <summary>
	/// Counts consecutive revive ticks within 3 units of the patient; the third such tick (value 3,
	/// above 2) sends the revive and resets it.
	/// </summary>
	private float timeRevivingPawn;

	private float lastUsedCloakingSwitchTime;

	/// <summary>
	/// Set by the jetpack solver coroutines once a clear arc is found; while set, the solvers do
	/// not start a new search.
	/// </summary>
	public bool JetpackAction_IsActive;

	public Vector3 JetpackAction_Start;

	public Vector3 JetpackAction_End;

	public Vector3 JetpackAction_Midpoint;

	public float JetpackAction_StartTime;

	/// <summary>
	/// Receives the sampled arc length of the accepted curve, not a duration.
	/// </summary>
	public float JetpackAction_TargetTime;

	/// <summary>
	/// Refreshed every frame in Update while a jetpack action is active.
	/// </summary>
	public float JetpackAction_LastActiveTime;

	private Vector3 jetpackStart;

	private Vector3 jetpackEnd;

	private Vector3 jetpackMidpoint;

	/// <summary>
	/// Largest curve parameter t whose segment passed the sphere-cast test; the arc is accepted
	/// only when this reaches 1.
	/// </summary>
	private float tValid;

	private float LastTimeJetpackActionBeginCurveTest;

	/// <summary>
	/// Random standing spot near the captain; re-chosen after about 30 seconds or when the captain
	/// moves.
	/// </summary>
	private Vector3 RandomPosChoseForCTC;

	/// <summary>
	/// Captain position that RandomPosChoseForCTC was picked around; a move of more than about 2.45
	/// units (squared 6) triggers a re-pick.
	/// </summary>
	private Vector3 RandomPos_CapPos_ChoseForCTC;

	private float LastTimeRandomPosChoseForCTC;

	/// <summary>
	/// Workstation Update progresses every frame through Handle_LCWorkstation_Progress; set by
	/// Tick_HelpWithChairSyncMiniGame and cleared by ClearTargetedPawn.
	/// </summary>
	private PLLCWorkstation Targeted_LCWorkstation_ToProgressOn;

	/// <summary>
	/// Throttles chair-sync goal updates to one per 2 seconds, unless a fire forces an immediate
	/// retarget.
	/// </summary>
	private float ChairSyncTargetPos_LastChangedTime;

	/// <summary>
	/// Navmesh node used as a roaming goal; shared by TickFastExplore and TickFindCustomers, which
	/// each discard it when the graph changes.
	/// </summary>
	public GraphNode ExploreDest;

	/// <summary>
	/// Customer TickFindCustomers is walking to; kept between ticks so a new search runs only now
	/// and then.
	/// </summary>
	private PLDialogueActorInstance TickFindCustomers_ClosestCustomer;

	private float lastRandomSysTime;

	private float lastTargetSetTime;

	/// <summary>
	/// Ticks the tree only on the Photon master client, at a random 0.35 to 1 second interval so
	/// bots do not all tick in the same frame. Any result other than Running resets the tree so the
	/// next tick starts from the root; the loop ends when the application stops playing.
	/// </summary>
	private IEnumerator BeginTreeUpdates()
	{
		while (Application.isPlaying)
		{
			if (PhotonNetwork.isMasterClient)
			{
				if (this.m_Tree != null && this.m_Tree.Tick() != BehaveResult.Running)
				{
					this.m_Tree.Reset();
				}
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.35f, 1f));
		}
		yield break;
	}

	private void Awake()
	{
	}

	public bool GetIsSimpleCombatBot()
	{
		return this.IsSimpleCombatBot;
	}

	public BLCrewAILibrary.PriorityType GetCurrentPriority()
	{
		return this.CurrentPriorityType;
	}

	/// <summary>
	/// Also drops the workstation target so Update stops progressing it.
	/// </summary>
	public void ClearTargetedPawn()
	{
		if (this.MyBotController != null)
		{
			this.MyBotController.TargetEnemyPawn = null;
		}
		this.Targeted_LCWorkstation_ToProgressOn = null;
	}

	public EAIPriorityListDisplayed GetCurrentPriorityDisplayed()
	{
		return this.CurrentPriorityTypeDisplayed;
	}

	/// <summary>
	/// Forgets the turret reference only; no release request is sent for it.
	/// </summary>
	public void ResetOnGameOver()
	{
		this.MannedTurret = null;
	}

	/// <summary>
	/// Scans the depot list that Update refreshes every 5 seconds and returns the depot nearest the
	/// ship's exterior by squared distance, or null when the list is empty or holds only destroyed
	/// entries.
	/// </summary>
	private PLRepairDepot GetClosestRepairDepot(PLShipInfoBase inShip)
	{
		PLRepairDepot result = null;
		float closestSqrDist = float.MaxValue;
		foreach (PLRepairDepot plrepairDepot in this.cachedRepairDepotList)
		{
			if (plrepairDepot != null)
			{
				float sqrMagnitude = (inShip.Exterior.transform.position - plrepairDepot.transform.position).sqrMagnitude;
				if (sqrMagnitude < closestSqrDist)
				{
					result = plrepairDepot;
					closestSqrDist = sqrMagnitude;
				}
			}
		}
		return result;
	}

	private void RequestExitAllTurrets()
	{
	}

	private void Update()
	{
		// The controller lives on the pawn, so it can only be fetched once the pawn exists.
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.MyBotController == null)
		{
			this.MyBotController = this.PlayerOwner.GetPawn().GetComponent<PLBotController>();
		}
		// Only one of these three flags can end up true, because they are set by an else-if chain
		// over the active main priority.
		bool wantsTurret = false;
		bool wantsShipControl = false;
		bool wantsLiarsDice = false;
		if (this.JetpackAction_IsActive)
		{
			this.JetpackAction_LastActiveTime = Time.time;
		}
		// Rebuilds the depot cache at most every 5 seconds and only while aboard a player ship;
		// clearing first drops depots that are no longer sensor objects.
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && Time.time - this.LastRepairDepotListTime > 5f && this.PlayerOwner.GetPawn().CurrentShip.GetIsPlayerShip())
		{
			this.LastRepairDepotListTime = Time.time;
			this.cachedRepairDepotList.Clear();
			foreach (PLSensorObject plsensorObject in this.PlayerOwner.GetPawn().CurrentShip.GetAllSensorObjects())
			{
				if (plsensorObject != null)
				{
					PLRepairDepot plrepairDepot = plsensorObject.GetComponentInChildren<PLRepairDepot>();
					if (plrepairDepot != null)
					{
						this.cachedRepairDepotList.Add(plrepairDepot);
					}
				}
			}
		}
		// Each timing modifier eases toward 1 at rate 0.2 per second, a time constant of about 5
		// seconds. The arrays start at 0, so from 0 with a 0.02 s frame the first step is Lerp(0,
		// 1, 0.004) = 0.004, and after about 5 seconds a slot has reached roughly 0.63. These
		// modifiers scale every priority importance.
		for (int i = 0; i < this.PriorityTimingModifiers.Length; i++)
		{
			this.PriorityTimingModifiers[i] = Mathf.Lerp(this.PriorityTimingModifiers[i], 1f, Time.deltaTime * 0.2f);
		}
		// The main priority's Type and TypeData are matched against fixed numbers; the first
		// matching test wins.
		if (this.PlayerOwner.ActiveMainPriority != null && (this.PlayerOwner.ActiveMainPriority.Type == AIPriorityType.E_CLASS_AVAILABLE || this.PlayerOwner.ActiveMainPriority.Type == AIPriorityType.E_CLASS_MAIN) && this.PlayerOwner.ActiveMainPriority.TypeData == 4)
		{
			wantsTurret = true;
		}
		else if (this.PlayerOwner.ActiveMainPriority != null && this.PlayerOwner.ActiveMainPriority.Type == AIPriorityType.E_CLASS_MAIN && this.PlayerOwner.ActiveMainPriority.TypeData == 32)
		{
			wantsShipControl = true;
		}
		else if (this.PlayerOwner.ActiveMainPriority != null && this.PlayerOwner.ActiveMainPriority.Type == AIPriorityType.E_CLASS_AVAILABLE && this.PlayerOwner.ActiveMainPriority.TypeData == 65 && this.PlayerOwner.GetPawn() != null)
		{
			wantsLiarsDice = true;
		}
		// Leaving a game moves the player to the game's safe spot before the reference is cleared.
		if (this.PlayerOwner.CurrentlyInLiarsDiceGame != null && !wantsLiarsDice)
		{
			this.PlayerOwner.CurrentlyInLiarsDiceGame.MovePlayerToSafeSpot(this.PlayerOwner);
			this.PlayerOwner.CurrentlyInLiarsDiceGame = null;
		}
		else if (this.PlayerOwner.CurrentlyInLiarsDiceGame == null && wantsLiarsDice)
		{
			// Joins a game on a player ship whose squared offset, with the vertical part doubled,
			// is under 13. Offset (2, 1, 2) becomes (2, 2, 2), squared 12, and joins; offset (2,
			// 1.5, 2) becomes (2, 3, 2), squared 17, and does not. When several qualify, the last
			// one in AllGames wins, not the closest.
			PLLiarsDiceGame nearbyGame = null;
			float maxSqrDist = 13f;
			foreach (PLLiarsDiceGame plliarsDiceGame in PLLiarsDiceGame.AllGames)
			{
				if (plliarsDiceGame != null && plliarsDiceGame.MyShip != null)
				{
					if (plliarsDiceGame.MyShip.GetIsPlayerShip())
					{
						Vector3 offset = plliarsDiceGame.transform.position - this.PlayerOwner.GetPawn().transform.position;
						offset.y *= 2f;
						if (Vector3.SqrMagnitude(offset) < maxSqrDist)
						{
							nearbyGame = plliarsDiceGame;
						}
					}
				}
			}
			if (nearbyGame != null)
			{
				this.PlayerOwner.CurrentlyInLiarsDiceGame = nearbyGame;
			}
		}
		// Turret handshake in three steps. When the turret is wanted but held by someone else, any
		// of turret IDs 0 to 4 this player holds is released first, then control is requested.
		// When it is held but no longer wanted, it is released. If the ship still reports another
		// controller after that, the reference is dropped so TickManTurretAction has to pick a
		// turret again.
		if (this.MannedTurret != null)
		{
			if (this.MannedTurret.ShipStats.Ship.GetCurrentTurretControllerPlayerID(this.MannedTurret.TurretID) != this.PlayerOwner.GetPlayerID() && wantsTurret)
			{
				// A player ID of -1 skips the release scan, since -1 is the value used for an
				// unheld turret.
				if (this.PlayerOwner.GetPlayerID() != -1)
				{
					for (int j = 0; j < 5; j++)
					{
						if (this.MannedTurret.ShipStats.Ship.GetCurrentTurretControllerPlayerID(j) == this.PlayerOwner.GetPlayerID())
						{
							this.MannedTurret.ShipStats.Ship.RequestTurretControl(j, -1);
						}
					}
				}
				this.MannedTurret.ShipStats.Ship.RequestTurretControl(this.MannedTurret.TurretID, this.PlayerOwner.GetPlayerID());
			}
			if (this.MannedTurret.ShipStats.Ship.GetCurrentTurretControllerPlayerID(this.MannedTurret.TurretID) == this.PlayerOwner.GetPlayerID() && !wantsTurret)
			{
				this.MannedTurret.ShipStats.Ship.RequestTurretControl(this.MannedTurret.TurretID, -1);
				this.MannedTurret = null;
			}
			if (this.MannedTurret != null && this.MannedTurret.ShipStats.Ship.GetCurrentTurretControllerPlayerID(this.MannedTurret.TurretID) != this.PlayerOwner.GetPlayerID())
			{
				this.MannedTurret = null;
			}
		}
		// Same request, release and drop sequence as for the turret, but for piloting the ship.
		if (this.MannedShip != null)
		{
			if (this.MannedShip.GetCurrentShipControllerPlayerID() != this.PlayerOwner.GetPlayerID() && wantsShipControl)
			{
				this.MannedShip.RequestShipControl(this.PlayerOwner.GetPlayerID());
			}
			if (this.MannedShip.GetCurrentShipControllerPlayerID() == this.PlayerOwner.GetPlayerID() && !wantsShipControl)
			{
				this.MannedShip.RequestShipControl(-1);
				this.MannedShip = null;
			}
			if (this.MannedShip != null && this.MannedShip.GetCurrentShipControllerPlayerID() != this.PlayerOwner.GetPlayerID())
			{
				this.MannedShip = null;
			}
		}
		// Acts only when "in range" and "is controller" disagree. In range, it claims the dish
		// only if nobody holds it (-1); out of range, it gives up its own claim. The new value is
		// set locally and then sent to the master client.
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase != null && !this.PlayerOwner.GetPawn().IsDead)
		{
			bool inRange = Time.time - this.LastInRangeForSensorDishTime < 2f;
			bool isController = this.PlayerOwner.GetPawn().CurrentShip.SensorDishControllerPlayerID == this.PlayerOwner.GetPlayerID();
			if (inRange != isController)
			{
				if (inRange)
				{
					if (this.PlayerOwner.GetPawn().CurrentShip.SensorDishControllerPlayerID == -1)
					{
						this.PlayerOwner.GetPawn().CurrentShip.SensorDishControllerPlayerID = this.PlayerOwner.GetPlayerID();
						this.PlayerOwner.GetPawn().CurrentShip.photonView.RPC("RequestSensorDishController", PhotonTargets.MasterClient, new object[]
						{
							this.PlayerOwner.GetPlayerID()
						});
					}
				}
				else if (this.PlayerOwner.GetPawn().CurrentShip.SensorDishControllerPlayerID == this.PlayerOwner.GetPlayerID())
				{
					this.PlayerOwner.GetPawn().CurrentShip.SensorDishControllerPlayerID = -1;
					this.PlayerOwner.GetPawn().CurrentShip.photonView.RPC("RequestSensorDishController", PhotonTargets.MasterClient, new object[]
					{
						-1
					});
				}
			}
		}
		// Every 0.25 seconds, screens within 4 units (squared 16) that do not capture themselves
		// shift toward this bot's team; a cloned screen forwards the change to the screen it
		// mirrors.
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase != null && !this.PlayerOwner.GetPawn().IsDead)
		{
			float captureRange = 16f;
			// The timer is restamped only when a screen was in range, so a bot with no screen
			// nearby checks again on the next frame.
			if (Time.time - this.LastScreenCaptureTime > 0.25f)
			{
				PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0, this.PlayerOwner.GetPawn().CurrentShip);
				foreach (PLUIScreen pluiscreen in this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase.AllScreens)
				{
					if (pluiscreen != null && !pluiscreen.AutoPlayerCaptureScreen && (pluiscreen.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude < captureRange)
					{
						PLUIScreen targetScreen = pluiscreen;
						if (pluiscreen.IsClonedScreen)
						{
							targetScreen = (pluiscreen as PLClonedScreen).MyTargetScreen;
						}
						float previousAlpha = targetScreen.PlayerControlAlpha;
						// Team 0 raises control by 0.025 times (1 + 0.05 per point of talent 48):
						// 2 points gives 0.0275 per step. Other teams lower it by 0.025 times (1 −
						// 0.05 per point of talent 47 on the friendly class-0 player): 4 points
						// gives 0.02.
						if ((int)this.PlayerOwner.TeamID == 0)
						{
							targetScreen.PlayerControlAlpha += 0.025f * (1f + (float)this.PlayerOwner.Talents[48] * 0.05f);
							targetScreen.LocalPlayerControlAlphaDelta += 0.025f * (1f + (float)this.PlayerOwner.Talents[48] * 0.05f);
						}
						else if (cachedFriendlyPlayerOfClass != null)
						{
							targetScreen.PlayerControlAlpha -= 0.025f * (1f - (float)cachedFriendlyPlayerOfClass.Talents[47] * 0.05f);
							targetScreen.LocalPlayerControlAlphaDelta -= 0.025f * (1f - (float)cachedFriendlyPlayerOfClass.Talents[47] * 0.05f);
						}
						// Only PlayerControlAlpha is clamped to 0..1; LocalPlayerControlAlphaDelta
						// keeps accumulating.
						targetScreen.PlayerControlAlpha = Mathf.Clamp01(targetScreen.PlayerControlAlpha);
						// The master client marks the screen as changed only when the clamped
						// value moved by more than 0.001.
						if (PhotonNetwork.isMasterClient && Mathf.Abs(previousAlpha - targetScreen.PlayerControlAlpha) > 0.001f)
						{
							targetScreen.MarkAsRecentlyChangedLocally();
						}
						this.LastScreenCaptureTime = Time.time;
					}
				}
			}
		}
		// Progress is applied every frame while a chair exists; Handle_LCWorkstation_Progress
		// itself checks distance and facing.
		if (PLLCChair.Instance != null && this.Targeted_LCWorkstation_ToProgressOn != null)
		{
			this.Handle_LCWorkstation_Progress(this.Targeted_LCWorkstation_ToProgressOn);
		}
		// Sale attempts run at most once per second, on the master client, while the player ship
		// is out of warp and more than 1 second past its last warp.
		if (PhotonNetwork.isMasterClient && Time.time - this.LastAttemptBiscuitSellTime > 1f && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp && PLEncounterManager.Instance.PlayerShip.MyShipControl != null && PLEncounterManager.Instance.PlayerShip.MyShipControl.TimeSinceWarp > 1f)
		{
			this.LastAttemptBiscuitSellTime = Time.time;
			// Only a living team-0 bot with faction ID 3 and sell attempts left tries to sell.
			if (this.PlayerOwner != null && this.PlayerOwner.FBSellAttemptsLeft > 0 && this.PlayerOwner.GetPawn() != null && !this.PlayerOwner.GetPawn().IsDead && (int)this.PlayerOwner.TeamID == 0 && this.PlayerOwner.FactionID == 3)
			{
				foreach (PLDialogueActorInstance pldialogueActorInstance in PLDialogueActorInstance.AllDialogueActorInstances)
				{
					// A buyer qualifies when it is active, within 4 units (squared 16) and has not
					// been recorded for this bot in its SellHistoryToBots.
					if (pldialogueActorInstance != null && pldialogueActorInstance.WillBuyBiscuits && pldialogueActorInstance.enabled && pldialogueActorInstance.gameObject.activeInHierarchy && Vector3.SqrMagnitude(pldialogueActorInstance.transform.position - this.PlayerOwner.GetPawn().transform.position) < 16f && !pldialogueActorInstance.SellHistoryToBots.Contains(this))
					{
						// The roll is capped at 0.05 times the buyer's scaled desire. Desire 10
						// caps it at 0.5, so only the two lower tiers are reachable; desire 20 or
						// more lets it reach 1. Each tier ends in a break, so at most one buyer is
						// handled per attempt.
						float roll = UnityEngine.Random.value * Mathf.Clamp01((float)pldialogueActorInstance.BiscuitBuyerData.GetScaledBiscuitDesireCount(this.PlayerOwner) * 0.05f);
						// Above 0.975 with crates aboard, one crate and 100 biscuits are reported.
						// Without crates this tier falls through to the 25-biscuit tier.
						if (roll > 0.975f && PLEncounterManager.Instance.PlayerShip.FBCrateSupply > 0)
						{
							PLServer.Instance.photonView.RpcSecure("ClientSoldCrate", PhotonTargets.MasterClient, true, new object[]
							{
								this.PlayerOwner.GetPlayerID(),
								1
							});
							PLServer.Instance.photonView.RpcSecure("ClientSoldBiscuits", PhotonTargets.MasterClient, true, new object[]
							{
								this.PlayerOwner.GetPlayerID(),
								100
							});
							pldialogueActorInstance.SellHistoryToBots.Add(this);
							break;
						}
						if (roll > 0.8f)
						{
							PLServer.Instance.photonView.RpcSecure("ClientSoldBiscuits", PhotonTargets.MasterClient, true, new object[]
							{
								this.PlayerOwner.GetPlayerID(),
								25
							});
							pldialogueActorInstance.SellHistoryToBots.Add(this);
							break;
						}
						// Above 0.2, between 1 and 7 biscuits are reported (the integer
						// Random.Range excludes 8), and the buyer is recorded only 30% of the
						// time, so it can buy again later.
						if (roll > 0.2f)
						{
							PLServer.Instance.photonView.RpcSecure("ClientSoldBiscuits", PhotonTargets.MasterClient, true, new object[]
							{
								this.PlayerOwner.GetPlayerID(),
								UnityEngine.Random.Range(1, 8)
							});
							if (UnityEngine.Random.value < 0.3f)
							{
								pldialogueActorInstance.SellHistoryToBots.Add(this);
								break;
							}
							break;
						}
						else
						{
							// A roll of 0.2 or less uses up one of the owner's sell attempts and
							// records the buyer.
							this.PlayerOwner.FBSellAttemptsLeft--;
							pldialogueActorInstance.SellHistoryToBots.Add(this);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps a displayed slot index to the tree's priority type; any slot not listed maps to Atrium.
	/// </summary>
	private BLCrewAILibrary.PriorityType GetPriorityTypeFromID(int inID)
	{
		switch ((EAIPriorityListDisplayed)inID)
		{
		case EAIPriorityListDisplayed.MAN_TURRET:
			return BLCrewAILibrary.PriorityType.ManTurret;
		case EAIPriorityListDisplayed.MAN_STATION:
			return BLCrewAILibrary.PriorityType.ManStation;
		case EAIPriorityListDisplayed.FIRE_PATROL:
			return BLCrewAILibrary.PriorityType.FirePatrol;
		case EAIPriorityListDisplayed.REPAIR_SYSTEM:
			return BLCrewAILibrary.PriorityType.RepairSystem;
		case EAIPriorityListDisplayed.REPEL_INVADERS:
			return BLCrewAILibrary.PriorityType.RepelInvaders;
		case EAIPriorityListDisplayed.STARTUP_SHIP:
			return BLCrewAILibrary.PriorityType.StartupShip;
		case EAIPriorityListDisplayed.CLOSE_TO_CAPTAIN:
			return BLCrewAILibrary.PriorityType.CloseToCaptain;
		case EAIPriorityListDisplayed.BOARD_ENEMY_SHIP:
			return BLCrewAILibrary.PriorityType.GoToEnemyShip;
		case EAIPriorityListDisplayed.HEAL_SELF:
			return BLCrewAILibrary.PriorityType.HealSelf;
		case EAIPriorityListDisplayed.CAPTURE_SCREENS:
			return BLCrewAILibrary.PriorityType.FindAndCaptureScreens;
		case EAIPriorityListDisplayed.ENG_LOWER_SHIELDS_IN_DEPOT:
			return BLCrewAILibrary.PriorityType.LowerShieldsForRepair;
		default:
			return BLCrewAILibrary.PriorityType.Atrium;
		}
	}

	/// <summary>
	/// Discounts a slot by 20% for each other bot already on it: importance 2.0 with two other bots
	/// gives 2 × (1 − 0.4) = 1.2, and five bots give 0. Before the first SelectTopPriority call the
	/// counts array is null and every slot scores 0.
	/// </summary>
	public float GetPriorityValue(int priorityID)
	{
		if (this.restOfCrewPriorities != null && this.PriorityResultImportances.Length > priorityID)
		{
			return this.PriorityResultImportances[priorityID] * (1f - (float)this.restOfCrewPriorities[priorityID] * 0.2f);
		}
		return 0f;
	}

	/// <summary>
	/// Refreshes requests and importances, counts which slots teammates hold, then picks the
	/// highest-scoring slot.
	/// </summary>
	public override int SelectTopPriority(Tree sender, params int[] ids)
	{
		this.UpdateRequestPercents();
		this.UpdateResultImportances();
		if (this.PlayerOwner != null)
		{
			float bestValue = float.MinValue;
			// Reset to Atrium so the first slot in the loop is taken whatever its value.
			this.CurrentPriorityType = BLCrewAILibrary.PriorityType.Atrium;
			int priorityCount = 83;
			this.restOfCrewPriorities = new int[priorityCount];
			foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
			{
				if (plplayer != null)
				{
					if (plplayer.TeamID == this.PlayerOwner.TeamID)
					{
						if (plplayer.IsBot)
						{
							if (plplayer != this.PlayerOwner)
							{
								if (plplayer.MyBot != null)
								{
									this.restOfCrewPriorities[(int)plplayer.MyBot.CurrentPriorityTypeDisplayed]++;
								}
							}
						}
					}
				}
			}
			// The comparison is strict, so on ties the earlier slot keeps the win. While the
			// current pick maps to Atrium, the next slot replaces it regardless of value, so a
			// slot mapping to Atrium loses to the slot that follows it.
			for (int i = 0; i < priorityCount; i++)
			{
				float priorityValue = this.GetPriorityValue(i);
				if (priorityValue > bestValue || this.CurrentPriorityType == BLCrewAILibrary.PriorityType.Atrium)
				{
					this.CurrentPriorityTypeDisplayed = (EAIPriorityListDisplayed)i;
					this.CurrentPriorityType = this.GetPriorityTypeFromID(i);
					bestValue = priorityValue;
				}
			}
			// A change of priority clears the controller's path so movement restarts toward the
			// new goal.
			if (this.CurrentPriorityType != this.LastPriorityType && this.MyBotController != null)
			{
				this.MyBotController.Path = null;
			}
			this.LastPriorityType = this.CurrentPriorityType;
			return (int)this.CurrentPriorityType;
		}
		return base.SelectTopPriority(sender, ids);
	}

	/// <summary>
	/// Slots 0 to 6 and 10 to 12 plus ENG_LOWER_SHIELDS_IN_DEPOT have trees; UpdateRequestPercents
	/// gives every other slot a request of zero.
	/// </summary>
	public static bool DoesOrderHaveAITree(EAIPriorityListDisplayed inType)
	{
		int id = (int)inType;
		return (id >= 0 && id <= 6) || (id >= 10 && id <= 12) || inType == EAIPriorityListDisplayed.ENG_LOWER_SHIELDS_IN_DEPOT;
	}

	/// <summary>
	/// Captain's orders count only for team 0 bots, and only when the server's current order ID
	/// equals the one asked about.
	/// </summary>
	private bool ShouldRespondToCaptainsOrderID(int inID)
	{
		return this.PlayerOwner != null && (int)this.PlayerOwner.TeamID == 0 && PLServer.Instance != null && PLServer.Instance.CaptainsOrdersID == inID;
	}

	/// <summary>
	/// Walks to the startup switchboard and tunes suitable screens within about 11.2 units (squared
	/// 125). Item use is cleared, and the result is Success every tick.
	/// </summary>
	public override BehaveResult TickLowerShieldsForRepairAction(Tree sender)
	{
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip.StartupSwitchBoard != null)
		{
			this.AI_TargetPos = this.PlayerOwner.GetPawn().CurrentShip.StartupSwitchBoard.transform.position;
			this.AI_TargetPos_Raw = this.AI_TargetPos;
			this.EnablePathing = true;
		}
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase != null)
		{
			foreach (PLUIScreen pluiscreen in this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase.AllScreens)
			{
				if (pluiscreen != null && (pluiscreen.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude < 125f && this.IsScreenSuitableForMe(pluiscreen))
				{
					pluiscreen.OptimizeForBot(this);
				}
			}
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
		return BehaveResult.Success;
	}

	/// <summary>
	/// Finds the closest dead teammate in the same TLI and interior who can be revived, has been
	/// dead over 1 second and has race ID 0, then paths to the navmesh node nearest the body.
	/// </summary>
	public BehaveResult TickReviveCrewmate()
	{
		PLPawn plpawn = null;
		float closestSqrDist = float.MaxValue;
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null)
		{
			foreach (PLPawn plpawn2 in PLGameStatic.Instance.AllPawns)
			{
				if (plpawn2 != null)
				{
					if (plpawn2.MyCurrentTLI == this.PlayerOwner.GetPawn().MyCurrentTLI)
					{
						if (plpawn2.MyInterior == this.PlayerOwner.GetPawn().MyInterior)
						{
							if (plpawn2 != this.PlayerOwner.GetPawn())
							{
								if (plpawn2.IsDead)
								{
									if (plpawn2.GetPlayer() != null)
									{
										if (plpawn2.GetPlayer().CanBeRevived)
										{
											if (plpawn2.TimeDead > 1f)
											{
												if (plpawn2.TeamID == this.PlayerOwner.GetPawn().TeamID)
												{
													if ((int)plpawn2.GetPlayer().RaceID == 0)
													{
														float sqrDist = Vector3.SqrMagnitude(plpawn2.transform.position - this.PlayerOwner.GetPawn().transform.position);
														if (sqrDist < closestSqrDist)
														{
															closestSqrDist = sqrDist;
															plpawn = plpawn2;
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			if (plpawn != null)
			{
				PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
				if (pgeforPlayer != null)
				{
					NNInfoInternal nearest = pgeforPlayer.Graph.GetNearest(plpawn.transform.position);
					if (nearest.node != null)
					{
						this.AI_TargetPos = (Vector3)nearest.node.position;
						this.AI_TargetPos_Raw = this.AI_TargetPos;
						this.EnablePathing = true;
					}
					if (this.MyBotController != null)
					{
						this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
						this.MyBotController.AI_ShouldUseActiveItem = false;
						this.MyBotController.AI_Item_Target = plpawn.transform;
					}
				}
				// Reviving needs the bot within 3 units (squared 9) on consecutive ticks; moving
				// away resets the counter.
				if (closestSqrDist < 9f)
				{
					this.timeRevivingPawn += 1f;
					if (this.timeRevivingPawn > 2f)
					{
						// A bot patient is revived through the master client; a human patient is
						// sent the RPC directly on that player's client.
						if (plpawn.GetPlayer().IsBot)
						{
							plpawn.photonView.RPC("Revive", PhotonTargets.MasterClient, new object[]
							{
								this.PlayerOwner.GetPlayerID()
							});
						}
						else if (plpawn.GetPlayer().GetPhotonPlayer() != null)
						{
							plpawn.photonView.RPC("Revive", plpawn.GetPlayer().GetPhotonPlayer(), new object[]
							{
								this.PlayerOwner.GetPlayerID()
							});
						}
						this.timeRevivingPawn = 0f;
					}
				}
				else
				{
					this.timeRevivingPawn = 0f;
				}
				return BehaveResult.Success;
			}
			this.timeRevivingPawn = 0f;
		}
		else
		{
			this.timeRevivingPawn = 0f;
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
		return BehaveResult.Success;
	}

	/// <summary>
	/// Targets the nearest wounded teammate in the same TLI and interior and looks for a standing
	/// spot near them before using the healing item.
	/// </summary>
	public BehaveResult TickHealCrewmates()
	{
		PLPawn plpawn = null;
		float closestSqrDist = float.MaxValue;
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null)
		{
			foreach (PLPawn plpawn2 in PLGameStatic.Instance.AllPawns)
			{
				if (plpawn2 != null)
				{
					if (plpawn2.MyCurrentTLI == this.PlayerOwner.GetPawn().MyCurrentTLI)
					{
						if (plpawn2.MyInterior == this.PlayerOwner.GetPawn().MyInterior)
						{
							if (plpawn2 != this.PlayerOwner.GetPawn())
							{
								if ((float)plpawn2.Health < (float)plpawn2.MaxHealth)
								{
									if (plpawn2.TeamID == this.PlayerOwner.GetPawn().TeamID)
									{
										if (plpawn2.GetPlayer() != null)
										{
											float sqrDist = Vector3.SqrMagnitude(plpawn2.transform.position - this.PlayerOwner.GetPawn().transform.position);
											if (sqrDist < closestSqrDist)
											{
												closestSqrDist = sqrDist;
												plpawn = plpawn2;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			if (plpawn != null)
			{
				PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
				if (pgeforPlayer != null)
				{
					// Up to 8 tries on a flattened ring 3 to 6 units out, scaled by the patient's
					// CombatRangeModifier. A spot is kept when the navmesh linecast from the
					// patient is clear, it is more than 2 units from the patient (squared 4), and
					// it is closer to the bot than the patient is, or a 10% chance passes. With
					// the bot 10 units away, a spot 4 units from the patient on the bot's side
					// (about 6 from the bot) qualifies. If all 8 fail, the previous goal stays.
					for (int i = 0; i < 8; i++)
					{
						Vector3 candidate = plpawn.transform.position + Vector3.Scale(UnityEngine.Random.onUnitSphere, new Vector3(1f, 0.05f, 1f)).normalized * UnityEngine.Random.Range(3f, 6f) * plpawn.CombatRangeModifier;
						NNInfoInternal nearest = pgeforPlayer.Graph.GetNearest(candidate, PLBot.GetContraintForPGE(ref this.myPGEConstraint, pgeforPlayer));
						if (nearest.node != null && !pgeforPlayer.Graph.Linecast(plpawn.transform.position, nearest.clampedPosition))
						{
							float sqrMagnitude = Vector3.SqrMagnitude(nearest.clampedPosition - plpawn.transform.position);
							bool acceptable = UnityEngine.Random.value < 0.1f;
							acceptable |= (Vector3.SqrMagnitude(nearest.clampedPosition - this.PlayerOwner.GetPawn().transform.position) < Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - plpawn.transform.position));
							if (sqrMagnitude > 4f && acceptable)
							{
								this.AI_TargetPos = nearest.clampedPosition;
								this.AI_TargetPos_Raw = this.AI_TargetPos;
								this.EnablePathing = true;
								break;
							}
						}
					}
					if (this.MyBotController != null)
					{
						this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_HEALING;
						// The healing item fires only with line of sight between patient and bot;
						// the target is set either way so the bot keeps aiming.
						this.MyBotController.AI_ShouldUseActiveItem = PLGlobal.LineOfSight(plpawn.transform.position, this.MyBotController.transform.position, this.PlayerOwner.OnPlanet, false, 0.16f);
						this.MyBotController.AI_Item_Target = plpawn.transform;
					}
				}
				return BehaveResult.Success;
			}
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_HEALING;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
		return BehaveResult.Success;
	}

	/// <summary>
	/// Same search and placement as TickHealCrewmates, but only for race ID 2 teammates, with a 2
	/// to 6 unit ring and the repair item.
	/// </summary>
	public BehaveResult TickRepairCrewmates()
	{
		PLPawn plpawn = null;
		float closestSqrDist = float.MaxValue;
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null)
		{
			foreach (PLPawn plpawn2 in PLGameStatic.Instance.AllPawns)
			{
				if (plpawn2 != null)
				{
					if (plpawn2.MyCurrentTLI == this.PlayerOwner.GetPawn().MyCurrentTLI)
					{
						if (plpawn2.MyInterior == this.PlayerOwner.GetPawn().MyInterior)
						{
							if (plpawn2 != this.PlayerOwner.GetPawn())
							{
								if ((float)plpawn2.Health < (float)plpawn2.MaxHealth)
								{
									if (plpawn2.TeamID == this.PlayerOwner.GetPawn().TeamID)
									{
										if (plpawn2.GetPlayer() != null)
										{
											if ((int)plpawn2.GetPlayer().RaceID == 2)
											{
												float sqrDist = Vector3.SqrMagnitude(plpawn2.transform.position - this.PlayerOwner.GetPawn().transform.position);
												if (sqrDist < closestSqrDist)
												{
													closestSqrDist = sqrDist;
													plpawn = plpawn2;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			if (plpawn != null)
			{
				PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
				if (pgeforPlayer != null)
				{
					for (int i = 0; i < 8; i++)
					{
						Vector3 candidate = plpawn.transform.position + Vector3.Scale(UnityEngine.Random.onUnitSphere, new Vector3(1f, 0.05f, 1f)).normalized * UnityEngine.Random.Range(2f, 6f) * plpawn.CombatRangeModifier;
						NNInfoInternal nearest = pgeforPlayer.Graph.GetNearest(candidate, PLBot.GetContraintForPGE(ref this.myPGEConstraint, pgeforPlayer));
						if (nearest.node != null && !pgeforPlayer.Graph.Linecast(plpawn.transform.position, nearest.clampedPosition))
						{
							float sqrMagnitude = Vector3.SqrMagnitude(nearest.clampedPosition - plpawn.transform.position);
							bool acceptable = UnityEngine.Random.value < 0.1f;
							acceptable |= (Vector3.SqrMagnitude(nearest.clampedPosition - this.PlayerOwner.GetPawn().transform.position) < Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - plpawn.transform.position));
							if (sqrMagnitude > 4f && acceptable)
							{
								this.AI_TargetPos = nearest.clampedPosition;
								this.AI_TargetPos_Raw = this.AI_TargetPos;
								this.EnablePathing = true;
								break;
							}
						}
					}
					if (this.MyBotController != null)
					{
						this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_REPAIR;
						this.MyBotController.AI_ShouldUseActiveItem = PLGlobal.LineOfSight(plpawn.transform.position, this.MyBotController.transform.position, this.PlayerOwner.OnPlanet, false, 0.16f);
						this.MyBotController.AI_Item_Target = plpawn.transform;
					}
				}
				return BehaveResult.Success;
			}
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_REPAIR;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
		return BehaveResult.Success;
	}

	/// <summary>
	/// Works the cloaking panel in two steps, at most one pull per 5 seconds: switch one starts
	/// priming, and switch two is pulled once the prime amount reaches 0.994. Pathing stops within
	/// about 2.45 units (squared 6), and the switch is used within 3 units.
	/// </summary>
	public void TickManageCloakingSys()
	{
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
		if (this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && !this.PlayerOwner.GetPawn().CurrentShip.GetIsCloakingSystemActive() && this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.CloakingPanel != null)
		{
			this.AI_TargetPos = this.PlayerOwner.GetPawn().CurrentShip.CloakingPanel.transform.position;
			this.AI_TargetPos_Raw = this.AI_TargetPos;
			float sqrMagnitude = Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().CurrentShip.CloakingPanel.transform.position - this.PlayerOwner.GetPawn().transform.position);
			if (sqrMagnitude < 9f)
			{
				this.MyBotController.AI_Item_Target = this.PlayerOwner.GetPawn().CurrentShip.CloakingPanel.transform;
				if (Time.time - this.lastUsedCloakingSwitchTime > 5f)
				{
					if (!this.PlayerOwner.GetPawn().CurrentShip.GetIsCloakingSystemBeingPrimed())
					{
						this.lastUsedCloakingSwitchTime = Time.time;
						this.PlayerOwner.GetPawn().CurrentShip.CloakingPanel.PullSwitchOne(this.PlayerOwner.GetPlayerID());
						// The lever animation RPC is throttled to once per 5 seconds per pawn,
						// separately from the switch timer.
						if (this.PlayerOwner.GetPawn() != null && Time.time - this.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
						{
							this.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
							this.PlayerOwner.GetPawn().photonView.RPC("Anim_PullLever", PhotonTargets.All, new object[0]);
						}
					}
					if (this.PlayerOwner.GetPawn().CurrentShip.GetIsCloakingSystemBeingPrimed() && this.PlayerOwner.GetPawn().CurrentShip.CloakingSystemPrimeAmt >= 0.994f)
					{
						this.lastUsedCloakingSwitchTime = Time.time;
						this.PlayerOwner.GetPawn().CurrentShip.CloakingPanel.PullSwitchTwo(this.PlayerOwner.GetPlayerID());
						if (this.PlayerOwner.GetPawn() != null && Time.time - this.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
						{
							this.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
							this.PlayerOwner.GetPawn().photonView.RPC("Anim_PullLever", PhotonTargets.All, new object[0]);
						}
					}
				}
			}
			this.EnablePathing = (sqrMagnitude > 6f);
		}
	}

	/// <summary>
	/// Runs the nuke sequence one stage per tick against TargetShip_ForAI. It uses the screen with
	/// target ID 4 closest to the nuke activator, and that search includes cloned screens hubbed to
	/// this ship.
	/// </summary>
	public void TickLaunchNuke()
	{
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null)
		{
			PLNuclearDevice nuclearDevice = this.PlayerOwner.GetPawn().CurrentShip.MyStats.GetShipComponent<PLNuclearDevice>(ESlotType.E_COMP_NUCLEARDEVICE, false);
			PLNuclearDevice biscuitBomb = this.PlayerOwner.GetPawn().CurrentShip.MyStats.GetShipComponent<PLNuclearDevice>(ESlotType.E_COMP_BISCUIT_BOMB, false);
			if (this.PlayerOwner.GetPawn().CurrentShip.NukeActivator != null)
			{
				if (nuclearDevice != null || biscuitBomb != null)
				{
					if (this.PlayerOwner.GetPawn().CurrentShip.TargetShip_ForAI != null)
					{
						PLUIScreen pluiscreen = null;
						float closestSqrDist = float.MaxValue;
						List<PLUIScreen> list = new List<PLUIScreen>();
						list.AddRange(this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase.AllScreens);
						foreach (PLClonedScreen plclonedScreen in PLClonedScreen.AllClonedScreens)
						{
							if (plclonedScreen != null && plclonedScreen.MyScreenHubBase == this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase)
							{
								list.Add(plclonedScreen);
							}
						}
						foreach (PLUIScreen pluiscreen2 in list)
						{
							if (pluiscreen2 != null && pluiscreen2.GetTargetScreenID() == 4)
							{
								float sqrMagnitude = Vector3.SqrMagnitude(pluiscreen2.transform.position - this.PlayerOwner.GetPawn().CurrentShip.NukeActivator.transform.position);
								if (sqrMagnitude < closestSqrDist)
								{
									closestSqrDist = sqrMagnitude;
									pluiscreen = pluiscreen2;
								}
							}
						}
						// A nuke is in flight: from within about 2.45 units of the screen,
						// detonate once 3 seconds have passed since firing and the nuke is within
						// 200 units (squared 40000) of its target's exterior.
						if (this.PlayerOwner.GetPawn().CurrentShip.ActiveNuke != null)
						{
							if (pluiscreen != null)
							{
								this.AI_TargetPos = pluiscreen.transform.position;
								this.EnablePathing = true;
								if (Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - pluiscreen.transform.position) < 6f && this.PlayerOwner.GetPawn().CurrentShip.ActiveNuke.TargetShip != null)
								{
									float sqrMagnitude2 = Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().CurrentShip.ActiveNuke.transform.position - this.PlayerOwner.GetPawn().CurrentShip.ActiveNuke.TargetShip.Exterior.transform.position);
									if (Time.time - this.PlayerOwner.GetPawn().CurrentShip.LastFireNukeTime > 3f && sqrMagnitude2 < 40000f)
									{
										PLServer.Instance.photonView.RPC("Nuclear_DetonateDevice", PhotonTargets.MasterClient, new object[]
										{
											this.PlayerOwner.GetPawn().CurrentShip.ShipID
										});
									}
								}
							}
						}
						else if (this.PlayerOwner.GetPawn().CurrentShip.LoadedNuclearDevice == null)
						{
							if (pluiscreen != null)
							{
								this.AI_TargetPos = pluiscreen.transform.position;
								this.EnablePathing = true;
								if (Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - pluiscreen.transform.position) < 6f)
								{
									if (nuclearDevice != null)
									{
										PLServer.Instance.photonView.RPC("NuclearStage_SelectDevice", PhotonTargets.All, new object[]
										{
											this.PlayerOwner.GetPawn().CurrentShip.ShipID,
											nuclearDevice.NetID
										});
									}
									else if (biscuitBomb != null)
									{
										PLServer.Instance.photonView.RPC("NuclearStage_SelectDevice", PhotonTargets.All, new object[]
										{
											this.PlayerOwner.GetPawn().CurrentShip.ShipID,
											biscuitBomb.NetID
										});
									}
								}
							}
						}
						else if (this.PlayerOwner.GetPawn().CurrentShip.NuclearLaunchStage < 2)
						{
							this.AI_TargetPos = this.PlayerOwner.GetPawn().CurrentShip.NukeActivator.transform.position;
							this.EnablePathing = true;
							if (Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().CurrentShip.NukeActivator.transform.position - this.PlayerOwner.GetPawn().transform.position) < 6f)
							{
								if (!this.PlayerOwner.GetPawn().CurrentShip.NukeActivator.GetSwitchStatus(0))
								{
									this.PlayerOwner.GetPawn().CurrentShip.NukeActivator.OpenSwitch(0);
									PLServer.Instance.photonView.RPC("NuclearStage_SwitchOpen", PhotonTargets.Others, new object[]
									{
										this.PlayerOwner.GetPawn().CurrentShip.ShipID,
										0
									});
								}
								else if (!this.PlayerOwner.GetPawn().CurrentShip.NukeActivator.GetSwitchStatus(1))
								{
									this.PlayerOwner.GetPawn().CurrentShip.NukeActivator.OpenSwitch(1);
									PLServer.Instance.photonView.RPC("NuclearStage_SwitchOpen", PhotonTargets.Others, new object[]
									{
										this.PlayerOwner.GetPawn().CurrentShip.ShipID,
										1
									});
								}
							}
						}
						else if (pluiscreen != null)
						{
							this.AI_TargetPos = pluiscreen.transform.position;
							this.EnablePathing = true;
							PLServer.Instance.photonView.RPC("Nuclear_Launch", PhotonTargets.MasterClient, new object[]
							{
								this.PlayerOwner.GetPawn().CurrentShip.ShipID,
								this.PlayerOwner.GetPawn().CurrentShip.TargetShip_ForAI.ShipID
							});
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Loads a warp fuel capsule at the screen with target ID 6 closest to the boost lever, then
	/// pulls the lever.
	/// </summary>
	public void TickManualProgramCharge()
	{
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.WarpFuelBoostLever != null && this.PlayerOwner.GetPawn().CurrentShip.NumberOfFuelCapsules > 0)
		{
			if (!this.PlayerOwner.GetPawn().CurrentShip.WarpCapsuleIsLoaded)
			{
				PLUIScreen pluiscreen = null;
				float closestSqrDist = float.MaxValue;
				List<PLUIScreen> list = new List<PLUIScreen>();
				list.AddRange(this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase.AllScreens);
				foreach (PLClonedScreen plclonedScreen in PLClonedScreen.AllClonedScreens)
				{
					if (plclonedScreen != null && plclonedScreen.MyScreenHubBase == this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase)
					{
						list.Add(plclonedScreen);
					}
				}
				foreach (PLUIScreen pluiscreen2 in list)
				{
					if (pluiscreen2 != null && pluiscreen2.GetTargetScreenID() == 6)
					{
						float sqrMagnitude = Vector3.SqrMagnitude(pluiscreen2.transform.position - this.PlayerOwner.GetPawn().CurrentShip.WarpFuelBoostLever.transform.position);
						if (sqrMagnitude < closestSqrDist)
						{
							closestSqrDist = sqrMagnitude;
							pluiscreen = pluiscreen2;
							// The loaded flag is set during the scan when the bot is within about
							// 2.45 units of whichever screen is closest so far, so it can be set
							// by a screen that a later entry then replaces.
							if (Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - pluiscreen2.transform.position) < 6f)
							{
								this.PlayerOwner.GetPawn().CurrentShip.WarpCapsuleIsLoaded = true;
							}
						}
					}
				}
				if (pluiscreen != null)
				{
					this.AI_TargetPos = pluiscreen.transform.position;
					this.EnablePathing = true;
					return;
				}
			}
			else
			{
				this.AI_TargetPos = this.PlayerOwner.GetPawn().CurrentShip.WarpFuelBoostLever.transform.position;
				this.EnablePathing = true;
				// Pulls within 2 units (squared 4) and at most once per second after the lever's
				// last pull.
				if (Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - this.AI_TargetPos) < 4f && Time.time - this.PlayerOwner.GetPawn().CurrentShip.WarpFuelBoostLever.GetLastSwitchPulledTime() > 1f)
				{
					this.PlayerOwner.GetPawn().CurrentShip.WarpFuelBoostLever.Pull();
				}
			}
		}
	}

	/// <summary>
	/// Heads to the starting ship's core eject station and tunes screens within 8 units (squared
	/// 64).
	/// </summary>
	public void TickEjectReactor()
	{
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.StartingShip != null && this.PlayerOwner.StartingShip.CoreEjectStation != null && this.PlayerOwner.StartingShip.MyScreenBase != null)
		{
			this.AI_TargetPos = this.PlayerOwner.StartingShip.CoreEjectStation.transform.position;
			this.AI_TargetPos_Raw = this.AI_TargetPos;
			this.AI_TargetTLI = this.PlayerOwner.StartingShip.MyTLI;
			this.EnablePathing = true;
			foreach (PLUIScreen pluiscreen in this.PlayerOwner.StartingShip.MyScreenBase.AllScreens)
			{
				if (pluiscreen != null && (pluiscreen.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude < 64f && this.IsScreenSuitableForMe(pluiscreen))
				{
					pluiscreen.OptimizeForBot(this);
				}
			}
			float ejectSqrDist = Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - this.PlayerOwner.StartingShip.CoreEjectStation.transform.position);
			// Ejects only when the station is up, the bot is within 3 units, the reactor is
			// melting down and more than 30000 ms of estimated server time have passed since the
			// last eject. Local state is written before the RPC, so the following ticks fail the
			// test and do not send again.
			if (this.PlayerOwner.StartingShip.CoreEjectStation.GetShouldBeUp() && ejectSqrDist < 9f && this.PlayerOwner.StartingShip.IsReactorInMeltdown() && !PLGlobal.WithinTimeLimit(this.PlayerOwner.GetPawn().CurrentShip.ReactorLastCoreEjectServerTime, PLServer.Instance.GetEstimatedServerMs(), 30000))
			{
				this.PlayerOwner.StartingShip.CoreEjectStation.SetShouldBeUp(false);
				this.PlayerOwner.StartingShip.ReactorLastCoreEjectServerTime = PLServer.Instance.GetEstimatedServerMs();
				this.PlayerOwner.StartingShip.ReactorLastCoreEjectServerTimeEditTime = Time.time;
				PLServer.Instance.photonView.RPC("ServerEjectReactorCore", PhotonTargets.MasterClient, new object[]
				{
					this.PlayerOwner.StartingShip.ShipID,
					this.PlayerOwner.StartingShip.ReactorLastCoreEjectServerTime
				});
			}
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
	}

	/// <summary>
	/// Walks to the startup switchboard and tunes suitable screens within 8 units; returns Success
	/// every tick.
	/// </summary>
	public override BehaveResult TickStartupShipAction(Tree sender)
	{
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.StartupSwitchBoard != null)
		{
			this.AI_TargetPos = this.PlayerOwner.GetPawn().CurrentShip.StartupSwitchBoard.transform.position;
			this.AI_TargetPos_Raw = this.AI_TargetPos;
			this.EnablePathing = true;
		}
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase != null)
		{
			foreach (PLUIScreen pluiscreen in this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase.AllScreens)
			{
				if (pluiscreen != null && (pluiscreen.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude < 64f && this.IsScreenSuitableForMe(pluiscreen))
				{
					pluiscreen.OptimizeForBot(this);
				}
			}
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
		return BehaveResult.Success;
	}

	public override BehaveResult InitFindAtriumAction(Tree sender)
	{
		return base.InitFindAtriumAction(sender);
	}

	/// <summary>
	/// Goes to the atrium and reports Running while below 99% health (80/100 = 0.8 counts as not
	/// healed) and within 15 seconds of LastInitTime. InitFindAtriumAction does not stamp
	/// LastInitTime, so the time comes from whichever Init override ran last.
	/// </summary>
	public override BehaveResult TickFindAtriumAction(Tree sender)
	{
		bool fullyHealed = true;
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.MyAtrium != null)
		{
			if ((float)this.PlayerOwner.GetPawn().Health / (float)this.PlayerOwner.GetPawn().MaxHealth < 0.99f)
			{
				fullyHealed = false;
			}
			this.AI_TargetPos = this.PlayerOwner.GetPawn().CurrentShip.MyAtrium.transform.position;
			this.AI_TargetPos_Raw = this.AI_TargetPos;
			this.EnablePathing = true;
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
		if (Time.time - this.LastInitTime < 15f && !fullyHealed)
		{
			return BehaveResult.Running;
		}
		return BehaveResult.Success;
	}

	/// <summary>
	/// Fills PriorityRequestPercents for every slot from ship state, class ID and captain's orders.
	/// onOwnShip is 1 only while the bot's current ship belongs to its team, which zeroes the
	/// turret, station, fire and repair requests elsewhere.
	/// </summary>
	private void UpdateRequestPercents()
	{
		float onOwnShip = 0f;
		float hullRatio = 1f;
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null)
		{
			hullRatio = Mathf.Clamp01(this.PlayerOwner.GetPawn().CurrentShip.MyStats.HullCurrent / this.PlayerOwner.GetPawn().CurrentShip.MyStats.HullMax);
			if (this.PlayerOwner.GetPawn().CurrentShip.TeamID == this.PlayerOwner.GetPawn().TeamID)
			{
				onOwnShip = 1f;
			}
		}
		PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
		if (this.PlayerOwner != null)
		{
			int priorityCount = 83;
			for (int i = 0; i < priorityCount; i++)
			{
				EAIPriorityListDisplayed eaipriorityListDisplayed = (EAIPriorityListDisplayed)i;
				if (PLBot.DoesOrderHaveAITree(eaipriorityListDisplayed))
				{
					switch (eaipriorityListDisplayed)
					{
					case EAIPriorityListDisplayed.MAN_TURRET:
					{
						// 0.0075, multiplied by 25 for class ID 3 (0.1875).
						this.PriorityRequestPercents[i] = 0.0075f * onOwnShip;
						bool hasOwner = this.PlayerOwner != null;
						if (hasOwner)
						{
							if (this.PlayerOwner.GetClassID() == 3)
							{
								this.PriorityRequestPercents[i] *= 25f;
							}
						}
						break;
					}
					case EAIPriorityListDisplayed.MAN_STATION:
					{
						// 0.0125, multiplied by 40 for class ID 1 (0.5), and zeroed when another
						// player already controls the ship; multiplied by 4 for class IDs 2 and 4
						// (0.05).
						this.PriorityRequestPercents[i] = 0.0125f * onOwnShip;
						bool hasOwner = this.PlayerOwner != null;
						if (hasOwner)
						{
							if (this.PlayerOwner.GetClassID() == 1)
							{
								this.PriorityRequestPercents[i] *= 40f;
								if (!(this.PlayerOwner.GetPawn() == null) && !(this.PlayerOwner.GetPawn().CurrentShip == null))
								{
									if (this.PlayerOwner.GetPawn().CurrentShip.GetCurrentShipControllerPlayerID() != -1)
									{
										if (this.PlayerOwner.GetPawn().CurrentShip.GetCurrentShipControllerPlayerID() != this.PlayerOwner.GetPlayerID())
										{
											this.PriorityRequestPercents[i] *= 0f;
										}
									}
								}
							}
							else if (this.PlayerOwner.GetClassID() == 2)
							{
								this.PriorityRequestPercents[i] *= 4f;
							}
							else if (this.PlayerOwner.GetClassID() == 4)
							{
								this.PriorityRequestPercents[i] *= 4f;
							}
						}
						break;
					}
					case EAIPriorityListDisplayed.FIRE_PATROL:
					{
						bool hasShip = this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null;
						if (hasShip)
						{
							// Each fire adds intensity × (1 − min(0.001 × squared distance, 0.8))
							// × 0.3, plus 0.2 per fire. One intensity-1 fire 10 units away: factor
							// 0.9, so 0.27 + 0.2 = 0.47, clamped to 0..1, then ×20 for class ID 4
							// gives 9.4.
							float fireScore = 0f;
							foreach (PLFire plfire in this.PlayerOwner.GetPawn().CurrentShip.AllFires.Values)
							{
								if (plfire != null)
								{
									float distanceFactor = 1f - Mathf.Clamp(0.001f * (this.PlayerOwner.GetPawn().transform.position - plfire.transform.position).sqrMagnitude, 0f, 0.8f);
									fireScore += plfire.Intensity * distanceFactor * 0.3f;
								}
							}
							fireScore += (float)this.PlayerOwner.GetPawn().CurrentShip.AllFires.Count * 0.2f;
							this.PriorityRequestPercents[i] = Mathf.Clamp01(fireScore) * onOwnShip;
							bool hasOwner = this.PlayerOwner != null;
							if (hasOwner)
							{
								if (this.PlayerOwner.GetClassID() == 0)
								{
									this.PriorityRequestPercents[i] *= 10f;
								}
								else if (this.PlayerOwner.GetClassID() == 2)
								{
									this.PriorityRequestPercents[i] *= 10f;
								}
								else if (this.PlayerOwner.GetClassID() == 4)
								{
									this.PriorityRequestPercents[i] *= 20f;
								}
							}
						}
						else
						{
							this.PriorityRequestPercents[i] = 0f;
						}
						break;
					}
					case EAIPriorityListDisplayed.REPAIR_SYSTEM:
					{
						bool hasShip = this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null;
						if (hasShip)
						{
							// Worst-system importance clamped to 0..1 times 0.3, multiplied by 5
							// for class IDs 0 and 4 and by 2 for class ID 2.
							this.PriorityRequestPercents[i] = Mathf.Clamp01(this.GetRepairSystemImportance()) * 0.3f * onOwnShip;
							bool hasOwner = this.PlayerOwner != null;
							if (hasOwner)
							{
								if (this.PlayerOwner.GetClassID() == 0)
								{
									this.PriorityRequestPercents[i] *= 5f;
								}
								else if (this.PlayerOwner.GetClassID() == 2)
								{
									this.PriorityRequestPercents[i] *= 2f;
								}
								else if (this.PlayerOwner.GetClassID() == 4)
								{
									this.PriorityRequestPercents[i] *= 5f;
								}
							}
						}
						else
						{
							this.PriorityRequestPercents[i] = 0f;
						}
						break;
					}
					case EAIPriorityListDisplayed.REPEL_INVADERS:
					{
						// 60 when a combat target is found, 2 when only a transform is (a system
						// instance on an enemy ship). ×4 when the pawn took damage in the last 10
						// seconds and ×4 for captain order 6 or 9, so 60 can reach 960. Captain
						// order 4 with the enemy more than 6 units away overrides it to 0.5.
						PLCombatTarget plcombatTarget = null;
						Transform nearestEnemyTargetTransform = this.GetNearestEnemyTargetTransform(ref plcombatTarget, 1f);
						if (nearestEnemyTargetTransform != null)
						{
							if (plcombatTarget != null)
							{
								this.PriorityRequestPercents[i] = 60f;
							}
							else
							{
								this.PriorityRequestPercents[i] = 2f;
							}
							if (this.MyBotController != null && this.MyBotController.MyPawn != null && Mathf.Abs(Time.time - this.MyBotController.MyPawn.LastDamageTakenTime) < 10f)
							{
								this.PriorityRequestPercents[i] *= 4f;
							}
							if (this.ShouldRespondToCaptainsOrderID(6) || this.ShouldRespondToCaptainsOrderID(9))
							{
								this.PriorityRequestPercents[i] *= 4f;
							}
							if (this.MyBotController.MyPawn == null || (this.ShouldRespondToCaptainsOrderID(4) && Vector3.SqrMagnitude(nearestEnemyTargetTransform.transform.position - this.MyBotController.MyPawn.transform.position) > 36f))
							{
								this.PriorityRequestPercents[i] = 0.5f;
							}
						}
						else if (this.MyBotController != null && this.MyBotController.MyPawn != null && this.MyBotController.MyPawn.CurrentShip != null && this.MyBotController.MyPawn.CurrentShip.TeamID == (int)this.PlayerOwner.TeamID)
						{
							// With no target visible aboard the team's own ship, each reported
							// invader adds 0.2.
							this.PriorityRequestPercents[i] = (float)this.MyBotController.MyPawn.CurrentShip.InvadersOnboard * 0.2f;
						}
						else
						{
							this.PriorityRequestPercents[i] = 0f;
						}
						break;
					}
					case EAIPriorityListDisplayed.WEAPONS_USE:
					case EAIPriorityListDisplayed.VOCAL_SLASH_COMMS:
					case EAIPriorityListDisplayed.MISSILE_USAGE:
						this.PriorityRequestPercents[i] = 0f;
						break;
					case EAIPriorityListDisplayed.STARTUP_SHIP:
					{
						bool onTeamShip = this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.TeamID == (int)this.PlayerOwner.TeamID;
						if (onTeamShip)
						{
							if (this.PlayerOwner.GetPawn().CurrentShip.StartupSwitchBoard != null)
							{
								// The first startup switch not yet set decides the request: 1.5
								// for switch 0, 1 for switch 1, 0.5 for switch 2 only when
								// AlertLevel is above 1.
								if (!this.PlayerOwner.GetPawn().CurrentShip.StartupSwitchBoard.GetLateStatus(0))
								{
									this.PriorityRequestPercents[i] = 1.5f;
								}
								else if (!this.PlayerOwner.GetPawn().CurrentShip.StartupSwitchBoard.GetLateStatus(1))
								{
									this.PriorityRequestPercents[i] = 1f;
								}
								else if (!this.PlayerOwner.GetPawn().CurrentShip.StartupSwitchBoard.GetLateStatus(2) && this.PlayerOwner.GetPawn().CurrentShip.AlertLevel > 1)
								{
									this.PriorityRequestPercents[i] = 0.5f;
								}
								else
								{
									this.PriorityRequestPercents[i] = 0f;
								}
							}
							else
							{
								this.PriorityRequestPercents[i] = 0f;
							}
						}
						else
						{
							this.PriorityRequestPercents[i] = 0f;
						}
						break;
					}
					case EAIPriorityListDisplayed.CLOSE_TO_CAPTAIN:
						this.PriorityRequestPercents[i] = 0f;
						// 0.2 when the bot is off any ship, or for team 0 when the cached class-0
						// friendly is off ship; captain order 4 adds 0.3.
						if (this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip == null)
						{
							this.PriorityRequestPercents[i] = 0.2f;
						}
						else if ((int)this.PlayerOwner.TeamID == 0 && cachedFriendlyPlayerOfClass != null && cachedFriendlyPlayerOfClass.GetPawn() != null && cachedFriendlyPlayerOfClass.GetPawn().CurrentShip == null)
						{
							this.PriorityRequestPercents[i] = 0.2f;
						}
						else
						{
							this.PriorityRequestPercents[i] = 0f;
						}
						if (this.ShouldRespondToCaptainsOrderID(4))
						{
							this.PriorityRequestPercents[i] += 0.3f;
						}
						break;
					case EAIPriorityListDisplayed.BOARD_ENEMY_SHIP:
						this.PriorityRequestPercents[i] = 0f;
						break;
					case EAIPriorityListDisplayed.CAPTURE_SCREENS:
					{
						bool hasShip = this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null;
						if (hasShip)
						{
							// Averages control over non-cloned, non-auto-capture screens, flipped
							// for teams other than 0. An average of 0.6 for team 0 gives 5 × (1 −
							// 0.6) = 2.0.
							float alphaSum = 0f;
							int screenCount = 0;
							foreach (PLUIScreen pluiscreen in this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase.AllScreens)
							{
								if (pluiscreen != null && !pluiscreen.IsClonedScreen && !pluiscreen.AutoPlayerCaptureScreen)
								{
									alphaSum += pluiscreen.PlayerControlAlpha;
									screenCount++;
								}
							}
							alphaSum /= (float)screenCount;
							if ((int)this.PlayerOwner.TeamID != 0)
							{
								alphaSum = 1f - alphaSum;
							}
							this.PriorityRequestPercents[i] = 5f * (1f - alphaSum);
						}
						else
						{
							this.PriorityRequestPercents[i] = 0f;
						}
						break;
					}
					case EAIPriorityListDisplayed.HEAL_SELF:
					{
						bool hasAtrium = this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.MyAtrium != null;
						if (hasAtrium)
						{
							// At half health the request is 0.3 × 0.5 = 0.15.
							float healthRatio = (float)this.PlayerOwner.GetPawn().Health / (float)this.PlayerOwner.GetPawn().MaxHealth;
							this.PriorityRequestPercents[i] = 0.3f * (1f - healthRatio);
						}
						else
						{
							this.PriorityRequestPercents[i] = 0f;
						}
						break;
					}
					case EAIPriorityListDisplayed.ENG_LOWER_SHIELDS_IN_DEPOT:
					{
						// 1 only for a class ID 4 bot at alert level 0 whose hull is damaged,
						// whose nearest cached depot targets this ship, and whose startup switch 2
						// is set.
						bool isCalmEngineer = this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetClassID() == 4 && this.PlayerOwner.GetPawn().CurrentShip.AlertLevel == 0;
						if (isCalmEngineer)
						{
							PLRepairDepot closestRepairDepot = this.GetClosestRepairDepot(this.PlayerOwner.GetPawn().CurrentShip);
							bool needsRepair = closestRepairDepot != null && this.PlayerOwner.GetPawn().CurrentShip.MyStats != null && this.PlayerOwner.GetPawn().CurrentShip.MyStats.HullCurrent < this.PlayerOwner.GetPawn().CurrentShip.MyStats.HullMax;
							if (needsRepair)
							{
								if (closestRepairDepot.TargetShip == this.PlayerOwner.GetPawn().CurrentShip && this.PlayerOwner.GetPawn().CurrentShip.StartupSwitchBoard != null && this.PlayerOwner.GetPawn().CurrentShip.StartupSwitchBoard.GetLateStatus(2))
								{
									this.PriorityRequestPercents[i] = 1f;
								}
								else
								{
									this.PriorityRequestPercents[i] = 0f;
								}
							}
							else
							{
								this.PriorityRequestPercents[i] = 0f;
							}
						}
						else
						{
							this.PriorityRequestPercents[i] = 0f;
						}
						break;
					}
					default:
						this.PriorityRequestPercents[i] = 0f;
						break;
					}
				}
				else
				{
					this.PriorityRequestPercents[i] = 0f;
				}
			}
			// A request above 0.5 in slot 31 zeroes slot 10 for this round.
			if (this.PriorityRequestPercents[31] > 0.5f)
			{
				this.PriorityRequestPercents[10] = 0f;
			}
		}
	}

	/// <summary>
	/// Returns the current ship's target, or null if it has a quantum shield, is a ship-info base
	/// or is in warp; the cast also gives null for a target that is not a PLShipInfo.
	/// </summary>
	public PLShipInfo GetShipToBoard()
	{
		PLShipInfoBase plshipInfoBase = null;
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null)
		{
			plshipInfoBase = this.PlayerOwner.GetPawn().CurrentShip.TargetShip;
		}
		if (plshipInfoBase != null && (plshipInfoBase.IsQuantumShieldActive || plshipInfoBase.IsShipInfoBase || plshipInfoBase.InWarp))
		{
			plshipInfoBase = null;
		}
		if (plshipInfoBase != null)
		{
			return plshipInfoBase as PLShipInfo;
		}
		return null;
	}

	/// <summary>
	/// Looks at systems 0 to 3. Each system's damage is scaled up by its REPAIR_SYSTEM metadata
	/// (Data × 0.01, clamped, so at most ×2), and the weakest system decides the result. Health 0.7
	/// with Data 50: damage 0.3 × 1.5 = 0.45, health 0.55, importance 0.45.
	/// </summary>
	public float GetRepairSystemImportance()
	{
		int systemCount = 0;
		float lowestHealth = 1f;
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null)
		{
			for (int i = 0; i < 4; i++)
			{
				PLMainSystem systemFromID = this.PlayerOwner.GetPawn().CurrentShip.GetSystemFromID(i);
				if (systemFromID != null)
				{
					float damage = 1f - systemFromID.GetHealthRatio();
					PLPriorityMetadata_FloatRange priorityMetadata;
					if ((priorityMetadata = this.PlayerOwner.GetPriorityMetadata<PLPriorityMetadata_FloatRange>(EAIPriorityListDisplayed.REPAIR_SYSTEM, i)) != null)
					{
						damage *= 1f + Mathf.Clamp01(priorityMetadata.Data * 0.01f);
					}
					float health = Mathf.Clamp01(1f - damage);
					lowestHealth = Mathf.Min(lowestHealth, health);
					systemCount++;
				}
			}
		}
		return 1f - Mathf.Clamp01(lowestHealth);
	}

	/// <summary>
	/// Importance is request × the owner's per-slot level × the timing modifier, so a slot the
	/// owner set to level 0 can never win.
	/// </summary>
	private void UpdateResultImportances()
	{
		if (this.PlayerOwner != null)
		{
			int priorityCount = 83;
			for (int i = 0; i < priorityCount; i++)
			{
				EAIPriorityListDisplayed type = (EAIPriorityListDisplayed)i;
				this.PriorityResultImportances[i] = this.PriorityRequestPercents[i] * this.GetCustomPriorityLevel((int)type) * this.PriorityTimingModifiers[i];
			}
		}
	}

	public float GetCustomPriorityLevel(int type)
	{
		return this.PlayerOwner.GetPriorityLevel(type);
	}

	public override BehaveResult InitManTurretAction(Tree sender)
	{
		this.LastInitTime = Time.time;
		return base.InitManTurretAction(sender);
	}

	public override BehaveResult InitGoToFireAction(Tree sender)
	{
		this.LastInitTime = Time.time;
		return BehaveResult.Success;
	}

	public override BehaveResult InitRepairNearbySystemAction(Tree sender)
	{
		this.LastInitTime = Time.time;
		return BehaveResult.Success;
	}

	public override void ResetRepairNearbySystemAction(Tree sender)
	{
		base.ResetRepairNearbySystemAction(sender);
	}

	/// <summary>
	/// Chooses the closest damaged system or hull breach and moves to the navmesh node nearest it,
	/// using the repair item within 4 units.
	/// </summary>
	public override BehaveResult TickRepairNearbySystemAction(Tree sender)
	{
		Transform target = null;
		if (this.PlayerOwner != null && this.PlayerOwner.StartingShip != null)
		{
			this.AI_TargetInterior = null;
			this.AI_TargetTLI = this.PlayerOwner.StartingShip.MyTLI;
		}
		float closestSqrDist = float.MaxValue;
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null)
		{
			PLPriorityMetadata_FloatRange[] systemMetadata = new PLPriorityMetadata_FloatRange[4];
			systemMetadata[0] = this.PlayerOwner.GetPriorityMetadata<PLPriorityMetadata_FloatRange>(EAIPriorityListDisplayed.REPAIR_SYSTEM, 0);
			systemMetadata[1] = this.PlayerOwner.GetPriorityMetadata<PLPriorityMetadata_FloatRange>(EAIPriorityListDisplayed.REPAIR_SYSTEM, 1);
			systemMetadata[2] = this.PlayerOwner.GetPriorityMetadata<PLPriorityMetadata_FloatRange>(EAIPriorityListDisplayed.REPAIR_SYSTEM, 2);
			systemMetadata[3] = this.PlayerOwner.GetPriorityMetadata<PLPriorityMetadata_FloatRange>(EAIPriorityListDisplayed.REPAIR_SYSTEM, 3);
			if (this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.TeamID == (int)this.PlayerOwner.TeamID)
			{
				foreach (PLSystemInstance plsystemInstance in this.PlayerOwner.GetPawn().CurrentShip.RepairableSystemInstances)
				{
					if (plsystemInstance != null && plsystemInstance.MySystem != null && plsystemInstance.MySystem.GetHealthRatio() < 1f)
					{
						float sqrDist = (plsystemInstance.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude;
						if (plsystemInstance.MySystem.SystemID != -1 && systemMetadata.Length > plsystemInstance.MySystem.SystemID && systemMetadata[plsystemInstance.MySystem.SystemID] != null)
						{
							// Metadata shrinks a system's effective distance by (Data + 50)%: Data
							// 0 halves the squared distance, Data 50 makes it 0 so that system
							// beats any breach not exactly at the bot, and Data −50 leaves it
							// unchanged.
							sqrDist *= 1f - Mathf.Clamp01((systemMetadata[plsystemInstance.MySystem.SystemID].Data + 50f) * 0.01f);
						}
						if (sqrDist < closestSqrDist)
						{
							closestSqrDist = sqrDist;
							target = plsystemInstance.transform;
						}
					}
				}
				// Breaches come from the global list without a ship filter and are compared at
				// their plain distance.
				foreach (PLHullBreach plhullBreach in PLHullBreach.AllBreaches)
				{
					if (plhullBreach != null)
					{
						float sqrDist = (plhullBreach.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude;
						if (sqrDist < closestSqrDist)
						{
							closestSqrDist = sqrDist;
							target = plhullBreach.transform;
						}
					}
				}
			}
			if (target != null)
			{
				PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
				if (pgeforPlayer != null)
				{
					NNInfoInternal nearest = pgeforPlayer.Graph.GetNearest(target.position);
					if (nearest.node != null)
					{
						this.AI_TargetPos = (Vector3)nearest.node.position;
						this.AI_TargetPos_Raw = this.AI_TargetPos;
						this.EnablePathing = true;
					}
					if (this.MyBotController != null)
					{
						this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_REPAIR;
						this.MyBotController.AI_Item_Target = target.transform;
						this.MyBotController.AI_ShouldUseActiveItem = (Vector3.SqrMagnitude(target.position - this.PlayerOwner.GetPawn().transform.position) < 16f);
					}
				}
				return BehaveResult.Success;
			}
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_REPAIR;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
		return BehaveResult.Success;
	}

	/// <summary>
	/// Runs for the component's lifetime. Yielding 0 waits one frame in Unity coroutines, which
	/// spreads the search across frames. A search starts when the controller exists, no action is
	/// active, no movement halt has been requested for 3 seconds and the bot is not at a dice game.
	/// </summary>
	private IEnumerator SolveForJetpackAction()
	{
		int curveResolution = 7;
		int endOfFrame = 0;
		while (Application.isPlaying)
		{
			yield return endOfFrame;
			if (!(this.MyBotController == null) && !this.JetpackAction_IsActive && !(this.PlayerOwner.GetPawn() == null) && Time.time - this.MyBotController.GetLastNoMovementRequestTime() > 3f && PlayerOwner.CurrentlyInLiarsDiceGame == null)
			{
				Vector3 posA = MyBotController.transform.position;
				Vector3 posB = MyBotController.GetAssignedAITargetPos();
				GraphNode startNode;
				// Both ends are snapped to the navmesh near the bot and near its assigned goal;
				// GetPositionOnGraphWithinRange returns Vector3.zero and a null node on failure,
				// which the next test rejects.
				jetpackStart = GetPositionOnGraphWithinRange(posA, 1.5f, out startNode);
				GraphNode endNode;
				jetpackEnd = GetPositionOnGraphWithinRange(posB, 1f, out endNode);
				yield return endOfFrame;
				if (!(jetpackStart == Vector3.zero) && !(jetpackEnd == Vector3.zero) && !(startNode == null) && !(endNode == null))
				{
					float distLinear = Vector3.Magnitude(posA - posB);
					// Only ends in different navmesh areas are tried, since a walk cannot join
					// them.
					if (startNode.Area != endNode.Area)
					{
						// Control-point height is random 4 to 15 plus the climb (clamped 0 to 10)
						// plus a tenth of the distance (clamped 0 to 10), then scaled by 0.4 to
						// 1.2. Start (0,0,0) to end (20,2,0): about 2.01 from distance and 2 from
						// climb, with 8 rolled gives 12.01; ×0.8 puts the control point near
						// (10,10.6,0). The curve's peak at t = 0.5 is then only 0.5 × 10.6 + 0.25
						// × 2 = 5.8 high.
						float height = UnityEngine.Random.Range(4f, 15f) + Mathf.Clamp((jetpackEnd - jetpackStart).y, 0f, 10f) + Mathf.Clamp(distLinear * 0.1f, 0f, 10f);
						jetpackMidpoint = (jetpackStart + jetpackEnd) * 0.5f + Vector3.up * height * UnityEngine.Random.Range(0.4f, 1.2f);
						tValid = 0f;
						jetpackStart += Vector3.up * 0.2f;
						jetpackEnd += Vector3.up * 0.2f;
						jetpackMidpoint += Vector3.up * 0.2f;
						float totalLen = 0f;
						Vector3 lastPos = jetpackStart;
						Vector3 pos = jetpackStart;
						// Eight samples (t = 0, 1/7, ..., 1) are sphere-cast between neighbours.
						// The radius, 0.05 + (0.5 − |0.5 − t|), is 0.05 at the ends and about 0.48
						// near the middle; a hit stops the scan, so tValid reaches 1 only for a
						// fully clear arc.
						for (int i = 0; i <= curveResolution; i++)
						{
							float t = (float)i / (float)curveResolution;
							pos = PLBot.CalculatePositionOnQuadraticCurve(jetpackStart, jetpackEnd, jetpackMidpoint, t);
							float distDelta = (pos - lastPos).magnitude;
							totalLen += distDelta;
							float sphereRadius = 0.05f + (0.5f - Mathf.Abs(0.5f - t));
							if (Physics.SphereCast(new Ray(lastPos, (pos - lastPos).normalized), sphereRadius, distDelta, PlayerOwner.GetPawn().GetCurrentRaycastCollisionMask()))
							{
								break;
							}
							tValid = t;
							lastPos = pos;
							LastTimeJetpackActionBeginCurveTest = Time.time;
							yield return endOfFrame;
						}
						// The conditions are checked again because the scan took several frames.
						// The arc must be 15 to 55 long, and the jetpack must not have been
						// disabled within the last 2 seconds.
						if (tValid >= 1f && totalLen > 15f && totalLen < 55f && Time.time - MyBotController.GetLastNoMovementRequestTime() > 3f && PlayerOwner.CurrentlyInLiarsDiceGame == null)
						{
							if (Time.time - PlayerOwner.GetPawn().LastJetpackDisabledTime > 2f)
							{
								JetpackAction_IsActive = true;
								JetpackAction_Start = jetpackStart;
								JetpackAction_End = jetpackEnd;
								JetpackAction_Midpoint = jetpackMidpoint;
								JetpackAction_StartTime = Time.time;
								JetpackAction_TargetTime = totalLen;
							}
						}
						else if (distLinear > 12f)
						{
							yield return this.SolveForComplexJetpackAction(curveResolution);
						}
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Picks a landing spot within about 10 units of the bot (vertical halved), then tests an arc
	/// to it the same way as SolveForJetpackAction, accepting lengths of 15 to 65.
	/// </summary>
	private IEnumerator SolveForComplexJetpackAction(int curveResolution)
	{
		int endOfFrame = 0;
		if (this.MyBotController != null && !this.JetpackAction_IsActive && this.PlayerOwner.GetPawn() != null && Time.time - this.MyBotController.GetLastNoMovementRequestTime() > 3f && this.PlayerOwner.CurrentlyInLiarsDiceGame == null)
		{
			Vector3 posA = this.MyBotController.transform.position;
			PLPathfinderGraphEntity pge = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
			if (pge != null)
			{
				if (pge.Graph != null)
				{
					GraphNode transitionPathNode = null;
					Vector3 transitionPos = Vector3.zero;
					float transitionPathNode_bestScore = float.MinValue;
					float transition_JetpackRadius = 10f;
					// Team 0 samples 16 spots, others 8; a frame is yielded after every second
					// sample.
					int iterCount = 8;
					if (this.PlayerOwner != null && (int)this.PlayerOwner.TeamID == 0)
					{
						iterCount = 16;
					}
					int i = 0;
					float score;
					Vector3 samplePos;
					float d;
					while (i < iterCount)
					{
						if (this.MyBotController != null)
						{
							samplePos = this.MyBotController.transform.position + Vector3.Scale(UnityEngine.Random.onUnitSphere, new Vector3(1f, 0.5f, 1f)) * transition_JetpackRadius;
							NNInfoInternal info = pge.Graph.GetNearest(samplePos);
							if (info.node != null)
							{
								d = Vector3.Magnitude(info.clampedPosition - this.MyBotController.GetAssignedAITargetPos());
								// Score is minus the distance to the goal, plus 10000 with line of
								// sight to the goal, so any spot with sight beats every spot
								// without; among equals, the one closest to the goal wins.
								score = -d;
								if (PLGlobal.LineOfSight(info.clampedPosition + Vector3.up, this.MyBotController.GetAssignedAITargetPos() + Vector3.up, this.PlayerOwner.OnPlanet, false, 0.1f))
								{
									score += 10000f;
								}
								if (i % 2 == 0)
								{
									yield return endOfFrame;
								}
								if (score > transitionPathNode_bestScore)
								{
									transitionPathNode_bestScore = score;
									transitionPathNode = info.node;
									transitionPos = info.clampedPosition;
								}
							}
						}
						i++;
					}
					if (transitionPathNode != null)
					{
						Vector3 posB = transitionPos;
						GraphNode startNode;
						this.jetpackStart = this.GetPositionOnGraphWithinRange(posA, 1.5f, out startNode);
						GraphNode endNode;
						this.jetpackEnd = this.GetPositionOnGraphWithinRange(posB, 1f, out endNode);
						yield return endOfFrame;
						if (!(this.jetpackStart == Vector3.zero) && !(this.jetpackEnd == Vector3.zero) && !(startNode == null) && !(endNode == null))
						{
							float distLinear = Vector3.Magnitude(posA - posB);
							// Same-area spots may still be jumped to at random: Random.Range(0, 30
							// − min(distance, 28)) < 1. At distance 10 the range is 0..20, a 5%
							// chance; at 28 or more it is 0..2, 50%.
							if (startNode.Area != endNode.Area || UnityEngine.Random.Range(0f, 30f - Mathf.Clamp(distLinear, 0f, 28f)) < 1f)
							{
								float height = UnityEngine.Random.Range(4f, 15f) + Mathf.Clamp((this.jetpackEnd - this.jetpackStart).y, 0f, 10f) + Mathf.Clamp(distLinear * 0.1f, 0f, 10f);
								this.jetpackMidpoint = (this.jetpackStart + this.jetpackEnd) * 0.5f + Vector3.up * height * UnityEngine.Random.Range(0.4f, 1.2f);
								this.tValid = 0f;
								this.jetpackStart += Vector3.up * 0.2f;
								this.jetpackEnd += Vector3.up * 0.2f;
								this.jetpackMidpoint += Vector3.up * 0.2f;
								// score is reused here to sum the arc length.
								score = 0f;
								Vector3 lastPos = this.jetpackStart;
								Vector3 pos = this.jetpackStart;
								i = 0;
								while (i <= curveResolution)
								{
									float t = (float)i / (float)curveResolution;
									pos = PLBot.CalculatePositionOnQuadraticCurve(this.jetpackStart, this.jetpackEnd, this.jetpackMidpoint, t);
									float distDelta = (pos - lastPos).magnitude;
									score += distDelta;
									float sphereRadius = 0.05f + (0.5f - Mathf.Abs(0.5f - t));
									if (Physics.SphereCast(new Ray(lastPos, (pos - lastPos).normalized), sphereRadius, distDelta, this.PlayerOwner.GetPawn().GetCurrentRaycastCollisionMask()))
									{
										break;
									}
									this.tValid = t;
									lastPos = pos;
									this.LastTimeJetpackActionBeginCurveTest = Time.time;
									yield return endOfFrame;
									i++;
								}
								if (this.tValid >= 1f && score > 15f && score < 65f && Time.time - this.MyBotController.GetLastNoMovementRequestTime() > 3f && this.PlayerOwner.CurrentlyInLiarsDiceGame == null && Time.time - this.PlayerOwner.GetPawn().LastJetpackDisabledTime > 2f)
								{
									this.JetpackAction_IsActive = true;
									this.JetpackAction_Start = this.jetpackStart;
									this.JetpackAction_End = this.jetpackEnd;
									this.JetpackAction_Midpoint = this.jetpackMidpoint;
									this.JetpackAction_StartTime = Time.time;
									this.JetpackAction_TargetTime = score;
								}
							}
						}
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Draws a box of the given width stretched from a to b by setting the Gizmos matrix, then
	/// restores the identity matrix and white colour; Gizmos calls only draw inside Unity's gizmo
	/// callbacks.
	/// </summary>
	private void DrawCubeLine(Vector3 a, Vector3 b, Color color, float width = 0.2f, bool wire = true)
	{
		Gizmos.color = color;
		Gizmos.matrix = Matrix4x4.TRS((b + a) * 0.5f, Quaternion.LookRotation((b - a).normalized), Vector3.one);
		if (wire)
		{
			Gizmos.DrawWireCube(Vector3.zero, new Vector3(width, width, (b - a).magnitude));
		}
		else
		{
			Gizmos.DrawCube(Vector3.zero, new Vector3(width, width, (b - a).magnitude));
		}
		Gizmos.matrix = Matrix4x4.identity;
		Gizmos.color = Color.white;
	}

	/// <summary>
	/// Starts the jetpack search coroutine, which loops while the application plays.
	/// </summary>
	protected virtual void Start()
	{
		base.StartCoroutine(this.SolveForJetpackAction());
	}

	/// <summary>
	/// Quadratic Bezier with midpoint as the control point; t = 0.5 gives 0.25·start + 0.5·midpoint
	/// + 0.25·end, so the curve passes below the control point.
	/// </summary>
	public static Vector3 CalculatePositionOnQuadraticCurve(Vector3 start, Vector3 end, Vector3 midpoint, float t)
	{
		return Mathf.Pow(1f - t, 2f) * start + 2f * (1f - t) * t * midpoint + Mathf.Pow(t, 2f) * end;
	}

	/// <summary>
	/// Writes the graph's bit into the given constraint's mask (graph index 3 gives mask 8) and
	/// returns that same object, so a field passed by ref keeps the change.
	/// </summary>
	public static NNConstraint GetContraintForPGE(ref NNConstraint inMyPGEConstraint, PLPathfinderGraphEntity pge)
	{
		inMyPGEConstraint.graphMask = 1 << pge.GetGraphIndex();
		return inMyPGEConstraint;
	}

	/// <summary>
	/// Up to 8 tries around the target with a horizontal offset of at most 0.7 × range, snapped to
	/// the player's graph. It sets constrainArea false on the shared myPGEConstraint, and that
	/// setting stays after the call.
	/// </summary>
	public Vector3 GetPositionOnGraphWithinRange(Vector3 target, float range, out GraphNode node)
	{
		PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
		if (pgeforPlayer != null)
		{
			for (int i = 0; i < 8; i++)
			{
				Vector3 candidate = target + Vector3.ProjectOnPlane(UnityEngine.Random.onUnitSphere * range * UnityEngine.Random.Range(0.2f, 0.7f), Vector3.up);
				if (pgeforPlayer.Graph != null)
				{
					this.myPGEConstraint.constrainArea = false;
					NNInfoInternal nearest = pgeforPlayer.Graph.GetNearest(candidate, PLBot.GetContraintForPGE(ref this.myPGEConstraint, pgeforPlayer));
					if (nearest.node != null)
					{
						node = nearest.node;
						return nearest.clampedPosition;
					}
				}
			}
		}
		node = null;
		return Vector3.zero;
	}

	/// <summary>
	/// Follows the first class-0 player on the bot's team found in AllPlayers, keeping a random
	/// spot near them once the bot is farther than the CLOSE_TO_CAPTAIN metadata distance.
	/// </summary>
	public override BehaveResult TickGoCloseToCaptainAction(Tree sender)
	{
		PLPlayer captain = null;
		PLPriorityMetadata_Float priorityMetadata = this.PlayerOwner.GetPriorityMetadata<PLPriorityMetadata_Float>(EAIPriorityListDisplayed.CLOSE_TO_CAPTAIN, 0);
		foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
		{
			if (plplayer != null)
			{
				if (plplayer.GetClassID() == 0)
				{
					if (plplayer.TeamID == this.PlayerOwner.TeamID)
					{
						captain = plplayer;
						break;
					}
				}
			}
		}
		if (captain != null && captain.GetPawn() != null && captain.MyCurrentTLI != null && this.MyBotController != null && this.PlayerOwner.GetPawn() != null)
		{
			// Only acts when both pawns share the same SpawnedInArena value; otherwise item use is
			// cleared and nothing moves.
			if (captain.GetPawn().SpawnedInArena == this.PlayerOwner.GetPawn().SpawnedInArena)
			{
				this.AI_TargetTLI = captain.GetPawn().MyCurrentTLI;
				this.AI_TargetInterior = captain.GetPawn().MyInterior;
				if (captain.GetPawn().MyCurrentTLI == this.PlayerOwner.MyCurrentTLI)
				{
					float captainDist = (captain.GetPawn().transform.position - this.MyBotController.transform.position).magnitude;
					// Beyond the metadata distance the goal is the captain; inside it, or with no
					// metadata, the goal is the bot's own position and EnablePathing is left as it
					// was.
					if (priorityMetadata != null && captainDist > priorityMetadata.Data)
					{
						this.AI_TargetPos = captain.GetPawn().transform.position;
						this.EnablePathing = true;
					}
					else
					{
						this.AI_TargetPos = this.MyBotController.transform.position;
					}
					this.AI_TargetPos_Raw = this.AI_TargetPos;
					// A new spot 2 to 4 units from the goal is drawn after about 30 seconds (the
					// stamp is jittered ±2 s so bots do not sync) or once the goal has moved more
					// than about 2.45 units. It must be on the navmesh with a clear linecast, and
					// if all 8 tries fail the old spot stays.
					if (this.EnablePathing && (Time.time - this.LastTimeRandomPosChoseForCTC > 30f || Vector3.SqrMagnitude(this.RandomPos_CapPos_ChoseForCTC - this.AI_TargetPos) > 6f))
					{
						this.LastTimeRandomPosChoseForCTC = Time.time + UnityEngine.Random.Range(-2f, 2f);
						this.RandomPos_CapPos_ChoseForCTC = this.AI_TargetPos;
						PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
						if (pgeforPlayer != null)
						{
							for (int i = 0; i < 8; i++)
							{
								Vector3 candidate = this.AI_TargetPos + Vector3.ProjectOnPlane(UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(2f, 4f), Vector3.up);
								if (pgeforPlayer.Graph.PointOnNavmesh(candidate, PLBot.GetContraintForPGE(ref this.myPGEConstraint, pgeforPlayer)) != null && !pgeforPlayer.Graph.Linecast(this.AI_TargetPos, candidate))
								{
									this.RandomPosChoseForCTC = candidate;
									break;
								}
							}
						}
					}
					// The random spot replaces AI_TargetPos in both branches above;
					// AI_TargetPos_Raw keeps the unmodified goal.
					this.AI_TargetPos = this.RandomPosChoseForCTC;
					if (this.MyBotController != null)
					{
						this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
						this.MyBotController.AI_ShouldUseActiveItem = false;
						this.MyBotController.AI_Item_Target = captain.GetPawn().transform;
					}
				}
				else
				{
					this.AI_TargetPos = captain.GetPawn().transform.position;
					this.AI_TargetPos_Raw = this.AI_TargetPos;
					this.EnablePathing = true;
				}
				return BehaveResult.Success;
			}
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
		return BehaveResult.Success;
	}

	/// <summary>
	/// Heads to the nearest fire on the current ship and sprays it.
	/// </summary>
	public override BehaveResult TickGoToFireAction(Tree sender)
	{
		PLFire plfire = null;
		float closestSqrDist = float.MaxValue;
		if (this.PlayerOwner != null && this.PlayerOwner.StartingShip != null)
		{
			this.AI_TargetInterior = null;
			this.AI_TargetTLI = this.PlayerOwner.StartingShip.MyTLI;
		}
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && this.MyBotController != null)
		{
			foreach (PLFire plfire2 in this.PlayerOwner.GetPawn().CurrentShip.AllFires.Values)
			{
				if (plfire2 != null)
				{
					float sqrMagnitude = (plfire2.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude;
					// After 10 seconds without finishing a path, each later fire has a 1 in 5
					// chance to take the pick regardless of distance, which moves the bot on from
					// a fire it cannot reach.
					if (sqrMagnitude < closestSqrDist || (Time.time - this.MyBotController.LastPathCompleteTime > 10f && UnityEngine.Random.Range(0, 5) == 0))
					{
						closestSqrDist = sqrMagnitude;
						plfire = plfire2;
					}
				}
			}
		}
		if (plfire != null)
		{
			if (plfire != null)
			{
				this.AI_TargetPos = plfire.transform.position;
				this.AI_TargetPos_Raw = this.AI_TargetPos;
				this.EnablePathing = true;
			}
			if (this.MyBotController != null)
			{
				if (plfire != null)
				{
					Vector3 normalized = (plfire.transform.position - this.MyBotController.transform.position).normalized;
					// Within 5 units the bot stops moving and sprays only when facing the fire
					// within about 45° (dot > 0.7).
					if (Vector3.SqrMagnitude(plfire.transform.position - this.MyBotController.transform.position) < 25f)
					{
						float facing = Vector3.Dot(this.MyBotController.MyPawn.VerticalMouseLook.transform.forward, normalized);
						this.MyBotController.AI_ShouldUseActiveItem = (facing > 0.7f);
						this.EnablePathing = false;
					}
					else
					{
						this.MyBotController.AI_ShouldUseActiveItem = false;
					}
					this.MyBotController.AI_Item_Target = plfire.transform;
				}
				else
				{
					this.MyBotController.AI_Item_Target = null;
					this.MyBotController.AI_ShouldUseActiveItem = false;
				}
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_ANTIFIRE;
			}
			// Reports Running for 2 seconds after init, then Success; with no fire at all it
			// reports Failure.
			if (Time.time - this.LastInitTime > 2f || plfire == null)
			{
				return BehaveResult.Success;
			}
			return BehaveResult.Running;
		}
		else
		{
			if (this.MyBotController != null)
			{
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_ANTIFIRE;
				this.MyBotController.AI_ShouldUseActiveItem = false;
				this.MyBotController.AI_Item_Target = null;
			}
			return BehaveResult.Failure;
		}
	}

	public void TickFormHuntingParty()
	{
	}

	/// <summary>
	/// Progresses the workstation only within 5 units and facing it within about 41° (dot &gt;
	/// 0.75), using the bot's class ID.
	/// </summary>
	private void Handle_LCWorkstation_Progress(PLLCWorkstation ws)
	{
		if (this.PlayerOwner.GetPawn() == null)
		{
			return;
		}
		if (ws == null)
		{
			return;
		}
		Vector3 toWorkstation = ws.transform.position - this.PlayerOwner.GetPawn().transform.position;
		if (toWorkstation.sqrMagnitude < 25f && this.PlayerOwner.GetPawn().VerticalMouseLook != null)
		{
			Vector3 forward = this.PlayerOwner.GetPawn().VerticalMouseLook.transform.forward;
			Vector3 normalized = toWorkstation.normalized;
			if (Vector3.Dot(forward, normalized) > 0.75f)
			{
				ws.ProgressNow(this.PlayerOwner.GetClassID());
			}
		}
	}

	/// <summary>
	/// Picks one job per tick near the chair mini-game: the closest flaming fire within 6 units,
	/// the closest damaged repairable object within 5, and workstations with an error in the given
	/// phase at over 99% health.
	/// </summary>
	public void Tick_HelpWithChairSyncMiniGame(bool inPrePhase)
	{
		if (this.PlayerOwner == null || this.PlayerOwner.GetPawn() == null || PLNetworkManager.Instance.CurrentGame == null)
		{
			return;
		}
		this.AI_TargetTLI = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();
		this.AI_TargetInterior = null;
		PLPlanetFire nearestFire = null;
		float fireSqrDist = 36f;
		foreach (PLPlanetFire plplanetFire in PLPlanetFire.All)
		{
			if (plplanetFire != null && plplanetFire.GetFlamesActive())
			{
				float sqrDist = Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - plplanetFire.transform.position);
				if (sqrDist < fireSqrDist)
				{
					nearestFire = plplanetFire;
					fireSqrDist = sqrDist;
				}
			}
		}
		PLDamageablePlanetObject damagedObject = null;
		float damagedSqrDist = 25f;
		foreach (PLDamageablePlanetObject pldamageablePlanetObject in PLDamageablePlanetObject.All)
		{
			if (pldamageablePlanetObject != null && pldamageablePlanetObject.Repairable && (float)pldamageablePlanetObject.Health < (float)pldamageablePlanetObject.MaxHealth)
			{
				float sqrDist = Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - pldamageablePlanetObject.transform.position);
				if (sqrDist < damagedSqrDist)
				{
					damagedObject = pldamageablePlanetObject;
					damagedSqrDist = sqrDist;
				}
			}
		}
		PLLCWorkstation classWorkstation = null;
		float classWorkstationSqrDist = float.MaxValue;
		PLLCWorkstation anyWorkstation = null;
		float anyWorkstationSqrDist = float.MaxValue;
		if (PLLCChair.Instance != null)
		{
			foreach (PLLCWorkstation pllcworkstation in PLLCChair.Instance.GetAllWorkstations())
			{
				if (pllcworkstation != null && pllcworkstation.HasError && (float)pllcworkstation.Health > (float)pllcworkstation.MaxHealth * 0.99f && pllcworkstation.PrePhase == inPrePhase)
				{
					float sqrDist = Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - pllcworkstation.transform.position);
					// A workstation with ErrorClassID −1 can be fixed by any class; one matching
					// the bot's class ID is tracked separately.
					if (pllcworkstation.ErrorClassID == -1 && sqrDist < anyWorkstationSqrDist)
					{
						anyWorkstation = pllcworkstation;
						anyWorkstationSqrDist = sqrDist;
					}
					if (pllcworkstation.ErrorClassID == this.PlayerOwner.GetClassID() && sqrDist < classWorkstationSqrDist)
					{
						classWorkstation = pllcworkstation;
						classWorkstationSqrDist = sqrDist;
					}
				}
			}
		}
		this.EnablePathing = true;
		this.MyBotController.AI_Item_Target = null;
		bool retargetNow = false;
		// Order of choice: a fire of intensity over 1 or within 2 units; an any-class workstation
		// within 2; a damaged object within 2; a class workstation at any distance; a damaged
		// object within 5; an any-class workstation at any distance. Fire and repair choices leave
		// Targeted_LCWorkstation_ToProgressOn as it was.
		if (this.MyBotController != null)
		{
			if (nearestFire != null && (nearestFire.Intensity > 1f || fireSqrDist < 4f))
			{
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_ANTIFIRE;
				this.MyBotController.AI_ShouldUseActiveItem = true;
				this.MyBotController.AI_Item_Target = nearestFire.transform;
				retargetNow = true;
			}
			else if (anyWorkstation != null && anyWorkstationSqrDist < 4f)
			{
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
				this.MyBotController.AI_ShouldUseActiveItem = false;
				this.MyBotController.AI_Item_Target = anyWorkstation.transform;
				this.Targeted_LCWorkstation_ToProgressOn = anyWorkstation;
			}
			else if (damagedObject != null && damagedSqrDist < 4f)
			{
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_REPAIR;
				this.MyBotController.AI_ShouldUseActiveItem = true;
				this.MyBotController.AI_Item_Target = damagedObject.transform;
			}
			else if (classWorkstation != null)
			{
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
				this.MyBotController.AI_ShouldUseActiveItem = false;
				this.MyBotController.AI_Item_Target = classWorkstation.transform;
				this.Targeted_LCWorkstation_ToProgressOn = classWorkstation;
			}
			else if (damagedObject != null)
			{
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_REPAIR;
				this.MyBotController.AI_ShouldUseActiveItem = true;
				this.MyBotController.AI_Item_Target = damagedObject.transform;
			}
			else if (anyWorkstation != null)
			{
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
				this.MyBotController.AI_ShouldUseActiveItem = false;
				this.MyBotController.AI_Item_Target = anyWorkstation.transform;
				this.Targeted_LCWorkstation_ToProgressOn = anyWorkstation;
			}
			else
			{
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
				this.MyBotController.AI_ShouldUseActiveItem = false;
			}
			// The navmesh goal is refreshed at most every 2 seconds, or at once for a fire,
			// constrained to the chair's area so the bot stays in the play space.
			if (this.MyBotController.AI_Item_Target != null)
			{
				if (Time.time - this.ChairSyncTargetPos_LastChangedTime > 2f || retargetNow)
				{
					this.ChairSyncTargetPos_LastChangedTime = Time.time;
					PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
					if (pgeforPlayer != null)
					{
						this.myPGEConstraint_LCChair.area = PLLCChair.Instance.AI_AppropriateAreaID;
						this.myPGEConstraint_LCChair.constrainArea = true;
						this.myPGEConstraint_LCChair.constrainWalkability = true;
						NNInfoInternal nearest = pgeforPlayer.Graph.GetNearest(this.MyBotController.AI_Item_Target.transform.position, this.myPGEConstraint_LCChair);
						this.AI_TargetPos = nearest.clampedPosition;
						this.AI_TargetPos_Raw = this.AI_TargetPos;
						return;
					}
				}
			}
			else
			{
				this.AI_TargetPos = this.PlayerOwner.GetPawn().transform.position;
				this.AI_TargetPos_Raw = this.AI_TargetPos;
			}
		}
	}

	/// <summary>
	/// Only a real combat target counts; a bare transform result such as a system instance leads to
	/// exploring the bot's current navmesh area.
	/// </summary>
	public void TickHuntEnemies()
	{
		PLCombatTarget plcombatTarget = null;
		this.GetNearestEnemyTargetTransform(ref plcombatTarget, 1f);
		if (plcombatTarget == null)
		{
			PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
			if (pgeforPlayer != null && this.PlayerOwner.GetPawn() != null)
			{
				this.AI_TargetTLI = pgeforPlayer.TLI;
				NNInfoInternal nearest = pgeforPlayer.Graph.GetNearest(this.PlayerOwner.GetPawn().transform.position, null);
				if (nearest.node != null)
				{
					this.TickFastExplore((int)nearest.node.Area);
					return;
				}
			}
		}
		else
		{
			this.TickFindInvaderAction(null);
		}
	}

	/// <summary>
	/// Roams to random nodes within one navmesh area.
	/// </summary>
	public void TickFastExplore(int areaID)
	{
		if (this.PlayerOwner.GetPawn() != null)
		{
			PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
			// The stored destination is dropped when there is no graph, or when it belongs to
			// another graph or area.
			if (pgeforPlayer == null)
			{
				this.ExploreDest = null;
			}
			else if (this.ExploreDest != null && this.ExploreDest.GraphIndex != pgeforPlayer.Graph.graphIndex)
			{
				this.ExploreDest = null;
			}
			else if (this.ExploreDest != null && (int)this.ExploreDest.Area != areaID)
			{
				this.ExploreDest = null;
			}
			float destSqrDist = float.MaxValue;
			if (this.ExploreDest != null)
			{
				destSqrDist = Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - (Vector3)this.ExploreDest.position);
			}
			// A new point is drawn inside the graph's forced bounds and snapped to the nearest
			// node in the area when there is no destination, when within 5 units of it, or on a 1
			// in 1600 chance per tick.
			if (this.ExploreDest == null || UnityEngine.Random.Range(0, 1600) == 0 || destSqrDist < 25f)
			{
				if (pgeforPlayer != null)
				{
					Vector3 randomPoint = new Vector3(UnityEngine.Random.Range(pgeforPlayer.Graph.forcedBounds.min.x, pgeforPlayer.Graph.forcedBounds.max.x), UnityEngine.Random.Range(pgeforPlayer.Graph.forcedBounds.min.y, pgeforPlayer.Graph.forcedBounds.max.y), UnityEngine.Random.Range(pgeforPlayer.Graph.forcedBounds.min.z, pgeforPlayer.Graph.forcedBounds.max.z));
					this.myPGEConstraint.area = areaID;
					bool constrainArea = this.myPGEConstraint.constrainArea;
					// constrainArea is switched on only for this lookup and then restored on the
					// shared constraint.
					this.myPGEConstraint.constrainArea = true;
					NNInfoInternal nearest = pgeforPlayer.Graph.GetNearest(randomPoint, PLBot.GetContraintForPGE(ref this.myPGEConstraint, pgeforPlayer));
					this.myPGEConstraint.constrainArea = constrainArea;
					this.ExploreDest = nearest.node;
				}
			}
			if (this.ExploreDest != null)
			{
				this.AI_TargetPos = (Vector3)this.ExploreDest.position;
				this.AI_TargetPos_Raw = (Vector3)this.ExploreDest.position;
				this.EnablePathing = true;
				if (this.MyBotController != null)
				{
					this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
					this.MyBotController.AI_ShouldUseActiveItem = false;
					this.MyBotController.AI_Item_Target = null;
				}
			}
		}
	}

	public void TickHuntShipSystems()
	{
	}

	/// <summary>
	/// Nearest refill with supply in the same TLI, within 16 units (squared 256); null otherwise.
	/// </summary>
	public PLAmmoRefill GetNearestAmmoWithSupply()
	{
		float closestSqrDist = 256f;
		PLAmmoRefill result = null;
		if (this.MyBotController != null)
		{
			foreach (PLAmmoRefill plammoRefill in PLGameStatic.Instance.m_AmmoRefills)
			{
				if (plammoRefill != null)
				{
					if (plammoRefill.GetSupplyAmount() > 0f)
					{
						if (plammoRefill.MyTLI == this.PlayerOwner.MyCurrentTLI)
						{
							float sqrDist = Vector3.SqrMagnitude(this.MyBotController.transform.position - plammoRefill.transform.position);
							if (sqrDist < closestSqrDist)
							{
								closestSqrDist = sqrDist;
								result = plammoRefill;
							}
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the current game's own TLI if it has one; otherwise the boardable object with the most
	/// buyers not yet sold to by this bot, and at least 3 of them. With no such place the target
	/// TLI is null.
	/// </summary>
	public void TickSellBiscuits()
	{
		if (this.PlayerOwner.GetPawn() != null && PLNetworkManager.Instance.CurrentGame != null)
		{
			PLTeleportationLocationInstance plteleportationLocationInstance = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();
			if (plteleportationLocationInstance == null)
			{
				PLTeleportationLocationInstance bestTLI = null;
				int bestBuyerCount = 2;
				foreach (PLBoardableSpaceObject plboardableSpaceObject in PLNetworkManager.Instance.CurrentGame.ManualBoardableSpaceObjects)
				{
					if (plboardableSpaceObject != null && plboardableSpaceObject.MyTLI != null)
					{
						int buyerCount = 0;
						foreach (PLDialogueActorInstance pldialogueActorInstance in PLDialogueActorInstance.AllDialogueActorInstances)
						{
							if (pldialogueActorInstance != null)
							{
								if (pldialogueActorInstance.enabled)
								{
									if (pldialogueActorInstance.gameObject.activeInHierarchy)
									{
										if (!(pldialogueActorInstance.TLIInParent != plboardableSpaceObject.MyTLI))
										{
											if (pldialogueActorInstance.WillBuyBiscuits)
											{
												if (!pldialogueActorInstance.SellHistoryToBots.Contains(this))
												{
													buyerCount++;
												}
											}
										}
									}
								}
							}
						}
						if (buyerCount > bestBuyerCount)
						{
							bestBuyerCount = buyerCount;
							bestTLI = plboardableSpaceObject.MyTLI;
						}
					}
				}
				plteleportationLocationInstance = bestTLI;
			}
			this.AI_TargetTLI = plteleportationLocationInstance;
			// Customers are searched for only after arriving in the chosen TLI.
			if (this.PlayerOwner.GetPawn().MyCurrentTLI == plteleportationLocationInstance)
			{
				this.TickFindCustomers();
			}
		}
	}

	public void TickFindCustomers()
	{
		if (this.MyBotController == null)
		{
			return;
		}
		PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
		if (pgeforPlayer == null)
		{
			this.ExploreDest = null;
		}
		else if (this.ExploreDest != null && this.ExploreDest.GraphIndex != pgeforPlayer.Graph.graphIndex)
		{
			this.ExploreDest = null;
		}
		// The destination is dropped as stuck when the pawn is in another area, has sought for
		// over 5 seconds and moved under 2 units in the last 5.
		if (this.ExploreDest != null && this.MyBotController.MyPawn != null)
		{
			this.MyBotController.MyPawn.UpdateGraphAndAreaIndex(true);
			if (this.MyBotController.MyPawn.AreaIndex != this.ExploreDest.Area && this.MyBotController.timeSeekingTarget > 5f && this.MyBotController.DistMovedInLast5s < 2f)
			{
				this.ExploreDest = null;
			}
		}
		float destSqrDist = float.MaxValue;
		if (this.ExploreDest != null)
		{
			destSqrDist = Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - this.AI_TargetPos);
		}
		// A new customer is searched for when none is held, on a 1 in 20 chance per tick, or
		// within 5 units of the current goal.
		if (this.ExploreDest == null || this.TickFindCustomers_ClosestCustomer == null || UnityEngine.Random.Range(0, 20) == 0 || destSqrDist < 25f)
		{
			if (pgeforPlayer != null)
			{
				this.TickFindCustomers_ClosestCustomer = null;
				float bestScore = float.MaxValue;
				foreach (PLDialogueActorInstance pldialogueActorInstance in PLDialogueActorInstance.AllDialogueActorInstances)
				{
					// Each buyer is skipped with a 1 in 5 chance so bots spread across customers;
					// ship dialogue actors and those without an area index are excluded.
					if (UnityEngine.Random.Range(0, 5) != 0 && pldialogueActorInstance != null && pldialogueActorInstance.enabled && pldialogueActorInstance.gameObject.activeInHierarchy && pldialogueActorInstance.WillBuyBiscuits && !pldialogueActorInstance.ShipDialogue && pldialogueActorInstance.IsAreaIndex_Setup())
					{
						// Score is squared distance plus 100000 for another interior, and for
						// another area (distance + 10,000,000) × 5. A buyer 10 units away in
						// another area scores 50,000,500, so any same-area buyer wins.
						float score = Vector3.SqrMagnitude(pldialogueActorInstance.transform.position - this.PlayerOwner.GetPawn().transform.position);
						if (pldialogueActorInstance.MyInterior != this.PlayerOwner.GetPawn().MyInterior)
						{
							score += 100000f;
						}
						if (pldialogueActorInstance.AreaIndex != this.MyBotController.MyPawn.AreaIndex)
						{
							score += 10000000f;
							score *= 5f;
						}
						if (score < bestScore && !pldialogueActorInstance.SellHistoryToBots.Contains(this))
						{
							this.TickFindCustomers_ClosestCustomer = pldialogueActorInstance;
							bestScore = score;
						}
					}
				}
			}
		}
		this.EnablePathing = true;
		if (this.TickFindCustomers_ClosestCustomer != null)
		{
			NNInfoInternal nearest = pgeforPlayer.Graph.GetNearest(this.TickFindCustomers_ClosestCustomer.transform.position);
			this.ExploreDest = nearest.node;
			this.MyBotController.AI_Item_Target = this.TickFindCustomers_ClosestCustomer.transform;
			this.AI_TargetInterior = this.TickFindCustomers_ClosestCustomer.MyInterior;
			this.AI_TargetPos = nearest.clampedPosition;
			this.AI_TargetPos_Raw = nearest.clampedPosition;
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_SELLING;
			this.MyBotController.AI_ShouldUseActiveItem = false;
		}
	}

	/// <summary>
	/// Plays at the ship's active liar's dice game if there is one; otherwise it falls back to the
	/// station behaviour.
	/// </summary>
	public void TickAtEase()
	{
		PLLiarsDiceGame liarsDiceGame = null;
		this.AI_TargetTLI = PLEncounterManager.Instance.PlayerShip.MyTLI;
		if (this.MyBotController != null && this.MyBotController.MyPawn != null && this.MyBotController.MyPawn.CurrentShip != null)
		{
			liarsDiceGame = this.MyBotController.MyPawn.CurrentShip.GetLiarsDice();
			if (liarsDiceGame != null && liarsDiceGame.Game_IsActive)
			{
				this.AI_TargetPos = liarsDiceGame.transform.position;
				this.AI_TargetPos_Raw = this.AI_TargetPos;
				this.EnablePathing = true;
			}
			else
			{
				this.TickOptimizeStationAction(null);
			}
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			if (liarsDiceGame != null)
			{
				this.MyBotController.AI_Item_Target = liarsDiceGame.transform;
			}
			else
			{
				this.MyBotController.AI_Item_Target = null;
			}
			// The starting ship's TLI, when present, replaces the player-ship TLI set at the top.
			if (this.MyBotController.MyPawn.MyPlayer != null)
			{
				if (this.MyBotController.MyPawn.MyPlayer.StartingShip != null)
				{
					this.AI_TargetTLI = this.MyBotController.MyPawn.MyPlayer.StartingShip.MyTLI;
				}
			}
		}
	}

	/// <summary>
	/// With no refill in range, item use is still cleared but the goal stays unchanged.
	/// </summary>
	public void TickGoToNearestAmmoSupply()
	{
		PLAmmoRefill nearestAmmoWithSupply = this.GetNearestAmmoWithSupply();
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
		if (nearestAmmoWithSupply != null)
		{
			this.AI_TargetPos = nearestAmmoWithSupply.transform.position;
			this.AI_TargetPos_Raw = this.AI_TargetPos;
			this.EnablePathing = true;
		}
	}

	/// <summary>
	/// Sends the bot to the spawner indexed by its class ID and tunes suitable screens within 5
	/// units.
	/// </summary>
	public override BehaveResult TickOptimizeStationAction(Tree sender)
	{
		if (this.PlayerOwner != null && this.PlayerOwner.StartingShip != null)
		{
			this.AI_TargetInterior = null;
			this.AI_TargetTLI = this.PlayerOwner.StartingShip.MyTLI;
		}
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.StartingShip != null && this.PlayerOwner.GetClassID() >= 0 && this.PlayerOwner.GetClassID() < this.PlayerOwner.StartingShip.Spawners.Length)
		{
			GameObject gameObject = this.PlayerOwner.StartingShip.Spawners[this.PlayerOwner.GetClassID()] as GameObject;
			if (gameObject != null)
			{
				this.AI_TargetPos = gameObject.transform.position;
				this.AI_TargetPos_Raw = this.AI_TargetPos;
				this.EnablePathing = true;
				if (this.MyBotController != null)
				{
					this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
					this.MyBotController.AI_ShouldUseActiveItem = false;
					this.MyBotController.AI_Item_Target = null;
				}
			}
		}
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.StartingShip != null && this.PlayerOwner.StartingShip.MyScreenBase != null)
		{
			float range = 5f;
			range *= range;
			foreach (PLUIScreen pluiscreen in this.PlayerOwner.StartingShip.MyScreenBase.AllScreens)
			{
				if (pluiscreen != null)
				{
					bool controlled = false;
					// A screen counts as held when team 0 has 0.99 control or more, or team 1 has
					// pushed it to 0.
					controlled |= ((int)this.PlayerOwner.TeamID == 0 && pluiscreen.PlayerControlAlpha >= 0.99f);
					controlled |= ((int)this.PlayerOwner.TeamID == 1 && pluiscreen.PlayerControlAlpha <= 0f);
					if (controlled && (pluiscreen.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude < range && this.IsScreenSuitableForMe(pluiscreen))
					{
						pluiscreen.OptimizeForBot(this);
					}
				}
			}
			if (this.MyBotController != null)
			{
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
				this.MyBotController.AI_ShouldUseActiveItem = false;
				this.MyBotController.AI_Item_Target = null;
			}
			return BehaveResult.Success;
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
		// Failure is returned when there is no starting ship, pawn or screen base.
		return BehaveResult.Failure;
	}

	private bool IsScreenSuitableForMe(PLUIScreen inScreen)
	{
		return this.PlayerOwner.GetClassID() != -1 && inScreen.SuitableForClass(this.PlayerOwner.GetClassID());
	}

	/// <summary>
	/// Finds a free or own turret station, claims it within 4 units and, for class ID 3 on a
	/// tracking-missile turret, steers the missile launcher's target system.
	/// </summary>
	public override BehaveResult TickManTurretAction(Tree sender)
	{
		if (this.MyBotController == null)
		{
			return BehaveResult.Success;
		}
		if (this.PlayerOwner != null && this.PlayerOwner.StartingShip != null)
		{
			this.AI_TargetInterior = null;
			this.AI_TargetTLI = this.PlayerOwner.StartingShip.MyTLI;
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ShouldUseActiveItem = false;
		}
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null)
		{
			PLTurret availableTurret = null;
			Transform closestTurretTransform = null;
			Transform mannedTurretTransform = null;
			float closestSqrDist = float.MaxValue;
			// The main turret is considered only when the owner has talent 4; if it is free,
			// regular turrets are not checked.
			if (this.PlayerOwner.GetPawn().CurrentShip.WeaponsSystem.MainTurretStationTransform != null && (int)this.PlayerOwner.Talents[4] > 0)
			{
				PLTurret mainTurret = this.PlayerOwner.GetPawn().CurrentShip.MyStats.GetMainTurret();
				if (mainTurret != null)
				{
					this.CheckTurretTransform(this.PlayerOwner.GetPawn().CurrentShip.WeaponsSystem.MainTurretStationTransform, mainTurret, ref availableTurret, ref closestSqrDist, ref closestTurretTransform, ref mannedTurretTransform);
				}
			}
			if (availableTurret == null)
			{
				int turretIndex = 0;
				foreach (Transform tap in this.PlayerOwner.GetPawn().CurrentShip.WeaponsSystem.RegularTurretStationTransforms)
				{
					PLTurret regularTurretAtIndex = this.PlayerOwner.GetPawn().CurrentShip.MyStats.GetRegularTurretAtIndex(turretIndex);
					this.CheckTurretTransform(tap, regularTurretAtIndex, ref availableTurret, ref closestSqrDist, ref closestTurretTransform, ref mannedTurretTransform);
					turretIndex++;
				}
			}
			// The station of the turret already held is preferred as the goal over the closest
			// free one.
			if (mannedTurretTransform != null)
			{
				this.AI_TargetPos = mannedTurretTransform.position;
				this.AI_TargetPos_Raw = this.AI_TargetPos;
				this.EnablePathing = true;
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
				this.MyBotController.AI_ShouldUseActiveItem = false;
			}
			else if (closestTurretTransform != null)
			{
				this.AI_TargetPos = closestTurretTransform.position;
				this.AI_TargetPos_Raw = this.AI_TargetPos;
				this.EnablePathing = true;
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
				this.MyBotController.AI_ShouldUseActiveItem = false;
			}
			// Within 4 units the turret is claimed. Switching turrets releases the old one before
			// requesting the new one.
			if (closestSqrDist < 16f)
			{
				if (this.MannedTurret == null)
				{
					this.MannedTurret = availableTurret;
				}
				if (this.MannedTurret != null && this.MannedTurret != availableTurret)
				{
					this.MannedTurret.ShipStats.Ship.RequestTurretControl(this.MannedTurret.TurretID, -1);
					this.MannedTurret.ShipStats.Ship.RequestTurretControl(availableTurret.TurretID, this.PlayerOwner.GetPlayerID());
					this.MannedTurret = availableTurret;
				}
				// Farther than 1 unit, the bot turns toward the goal and this component's
				// transform is moved to one unit behind the station.
				if (this.MyBotController != null && closestSqrDist > 1f)
				{
					this.MyBotController.TargetRot = PLGlobal.SafeLookRotation(Vector3.ProjectOnPlane((this.AI_TargetPos - this.MyBotController.transform.position).normalized, Vector3.up), Vector3.up);
					base.transform.position = closestTurretTransform.position - closestTurretTransform.forward;
				}
			}
			if (this.PlayerOwner.GetClassID() == 3 && this.MannedTurret != null && this.MannedTurret.GetHasTrackingMissileCapability())
			{
				int targetSystemID = 0;
				if (this.PlayerOwner.ActiveSubPriority != null)
				{
					switch ((EAIPriorityListDisplayed)this.PlayerOwner.ActiveSubPriority.TypeData)
					{
					case EAIPriorityListDisplayed.WEAP_TARGET_WEAPONS:
						targetSystemID = 1;
						break;
					case EAIPriorityListDisplayed.WEAP_TARGET_LIFESUPPORT:
						targetSystemID = 2;
						break;
					case EAIPriorityListDisplayed.WEAP_TARGET_SCIENCE:
						targetSystemID = 3;
						break;
					// A random system 0 to 3 is drawn every 16 seconds, re-rolled up to 5 times
					// while the target is a drone and the roll is 2; between draws the value is −1
					// and nothing is sent.
					case EAIPriorityListDisplayed.WEAP_TARGET_RANDOM_SYS:
						if (Time.time - this.lastRandomSysTime > 16f && this.MannedTurret != null)
						{
							this.lastRandomSysTime = Time.time;
							if (this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.TargetShip != null)
							{
								targetSystemID = UnityEngine.Random.Range(0, 4);
								for (int i = 0; i < 5; i++)
								{
									if (!this.PlayerOwner.GetPawn().CurrentShip.TargetShip.IsDrone || targetSystemID != 2)
									{
										break;
									}
									targetSystemID = UnityEngine.Random.Range(0, 4);
								}
							}
							else
							{
								targetSystemID = UnityEngine.Random.Range(0, 4);
							}
						}
						else
						{
							targetSystemID = -1;
						}
						break;
					default:
						targetSystemID = 0;
						break;
					}
					// Updates at most every 2 seconds, and the RPC goes out only when the target
					// system actually changes.
					if (targetSystemID != -1 && this.PlayerOwner.GetPawn().CurrentShip.SelectedMissileLauncher != null && this.MannedTurret != null && Time.time - this.lastTargetSetTime > 2f)
					{
						this.lastTargetSetTime = Time.time;
						if (this.PlayerOwner.GetPawn().CurrentShip.SelectedMissileLauncher.TargetedSystemID != targetSystemID)
						{
							this.PlayerOwner.GetPawn().CurrentShip.SelectedMissileLauncher.TargetedSystemID = targetSystemID;
							PLServer.Instance.photonView.RPC("SetShipMissileLauncherTarget", PhotonTargets.Others, new object[]
							{
								this.PlayerOwner.GetPawn().CurrentShip.ShipID,
								this.PlayerOwner.GetPawn().CurrentShip.SelectedMissileLauncher.NetID,
								targetSystemID
							});
						}
					}
				}
			}
		}
		return BehaveResult.Success;
	}

	/// <summary>
	/// Marks the held turret's station whatever its distance, and keeps the closest turret that is
	/// unheld (−1) or held by this player.
	/// </summary>
	private void CheckTurretTransform(Transform tap, PLTurret inTurret, ref PLTurret ActivateableTurret, ref float ClosestTurretSqDist, ref Transform ClosestTurretTransform, ref Transform MannedTurretTransform)
	{
		if (inTurret != null && this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null)
		{
			if (inTurret == this.MannedTurret)
			{
				MannedTurretTransform = tap;
			}
			float sqrDist = Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - tap.position);
			if (sqrDist < ClosestTurretSqDist && (inTurret.ShipStats.Ship.GetCurrentTurretControllerPlayerID(inTurret.TurretID) == -1 || inTurret.ShipStats.Ship.GetCurrentTurretControllerPlayerID(inTurret.TurretID) == this.PlayerOwner.GetPlayerID()))
			{
				ClosestTurretSqDist = sqrDist;
				ActivateableTurret = inTurret;
				ClosestTurretTransform = tap;
			}
		}
	}

	/// <summary>
	/// Closest teleport target on the ship of the bot's current TLI, within 600 units (squared
	/// 360000).
	/// </summary>
	public PLTeleportationTargetInstance GetNearestTTIOnCurrentShip()
	{
		float closestSqrDist = 360000f;
		PLTeleportationTargetInstance result = null;
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.MyCurrentTLI != null && this.PlayerOwner.MyCurrentTLI.MyShipInfo != null)
		{
			foreach (PLTeleportationTargetInstance pLTeleportationTargetInstance in this.PlayerOwner.MyCurrentTLI.MyShipInfo.MyTLI.AllTTIs)
			{
				if (pLTeleportationTargetInstance != null)
				{
					float sqrMagnitude = (pLTeleportationTargetInstance.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude;
					if (sqrMagnitude < closestSqrDist)
					{
						closestSqrDist = sqrMagnitude;
						result = pLTeleportationTargetInstance;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same search within 600 units, over the current TLI itself.
	/// </summary>
	private PLTeleportationTargetInstance GetNearestTTI()
	{
		float closestSqrDist = 360000f;
		PLTeleportationTargetInstance result = null;
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.MyCurrentTLI != null)
		{
			foreach (PLTeleportationTargetInstance pLTeleportationTargetInstance in this.PlayerOwner.MyCurrentTLI.AllTTIs)
			{
				if (pLTeleportationTargetInstance != null)
				{
					float sqrMagnitude = (pLTeleportationTargetInstance.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude;
					if (sqrMagnitude < closestSqrDist)
					{
						closestSqrDist = sqrMagnitude;
						result = pLTeleportationTargetInstance;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Walks to the nearest screen not yet fully owned by its team (team 0: alpha below 1; others:
	/// above 0). Each closer candidate is taken with 85% chance, so the choice varies.
	/// </summary>
	public override BehaveResult TickFindAndCaptureScreensAction(Tree sender)
	{
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().CurrentShip != null && this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase != null)
		{
			PLUIScreen targetScreen = null;
			float closestSqrDist = float.MaxValue;
			float alphaSum = 0f;
			int screenCount = 0;
			foreach (PLUIScreen pluiscreen in this.PlayerOwner.GetPawn().CurrentShip.MyScreenBase.AllScreens)
			{
				if (pluiscreen != null)
				{
					if (!pluiscreen.AutoPlayerCaptureScreen)
					{
						float sqrMagnitude = (pluiscreen.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude;
						float alpha = pluiscreen.PlayerControlAlpha;
						// A cloned screen uses its target's control value and is skipped when it
						// has no target; only non-cloned screens count toward the average.
						if (pluiscreen.IsClonedScreen)
						{
							PLClonedScreen plclonedScreen = pluiscreen as PLClonedScreen;
							if (plclonedScreen != null)
							{
								if (plclonedScreen.MyTargetScreen == null)
								{
									continue;
								}
								alpha = plclonedScreen.MyTargetScreen.PlayerControlAlpha;
							}
						}
						if (sqrMagnitude < closestSqrDist && UnityEngine.Random.Range(0, 100) < 85)
						{
							if ((int)this.PlayerOwner.TeamID == 0 && alpha < 1f)
							{
								targetScreen = pluiscreen;
								closestSqrDist = sqrMagnitude;
							}
							else if ((int)this.PlayerOwner.TeamID != 0 && alpha > 0f)
							{
								targetScreen = pluiscreen;
								closestSqrDist = sqrMagnitude;
							}
						}
						if (!pluiscreen.IsClonedScreen)
						{
							alphaSum += alpha;
							screenCount++;
						}
					}
				}
			}
			if (targetScreen != null)
			{
				PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
				NNInfoInternal nearest = pgeforPlayer.Graph.GetNearest(targetScreen.transform.position, PLBot.GetContraintForPGE(ref this.myPGEConstraint, pgeforPlayer));
				if (nearest.node != null)
				{
					this.AI_TargetPos = (Vector3)nearest.node.position;
					this.AI_TargetPos_Raw = this.AI_TargetPos;
					this.EnablePathing = true;
				}
			}
			alphaSum /= (float)screenCount;
			// A team-1 bot on another team's ship claims it with 25% chance per tick once average
			// control is below 0.4 for class ID 0, or below 0.15 for others.
			if ((int)this.PlayerOwner.TeamID != this.PlayerOwner.GetPawn().CurrentShip.TeamID && (int)this.PlayerOwner.TeamID == 1 && alphaSum < 0.4f && (this.PlayerOwner.GetClassID() == 0 || alphaSum < 0.15f) && UnityEngine.Random.Range(0, 100) < 25)
			{
				PLServer.Instance.photonView.RPC("EnemyClaimShip", PhotonTargets.MasterClient, new object[]
				{
					this.PlayerOwner.GetPawn().CurrentShip.ShipID,
					(this.PlayerOwner.StartingShip != null) ? this.PlayerOwner.StartingShip.ShipID : -1
				});
			}
		}
		if (this.MyBotController != null)
		{
			this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_NONE;
			this.MyBotController.AI_ShouldUseActiveItem = false;
			this.MyBotController.AI_Item_Target = null;
		}
		// Running is returned on every call.
		return BehaveResult.Running;
	}

	/// <summary>
	/// Returns the nearest enemy within 140 × rangeMultiplier units and writes it to outTarget,
	/// which is left unchanged when nothing is found.
	/// </summary>
	public Transform GetNearestEnemyTargetTransform(ref PLCombatTarget outTarget, float rangeMultiplier = 1f)
	{
		float closestSqrDist = Mathf.Pow(140f * rangeMultiplier, 2f);
		Transform result = null;
		foreach (PLCombatTarget plcombatTarget in PLGameStatic.Instance.AllCombatTargets)
		{
			if (plcombatTarget != null && this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && !plcombatTarget.IsDead && plcombatTarget.ShouldShowInHUD() && plcombatTarget.gameObject.activeInHierarchy)
			{
				PLPawn plpawn = plcombatTarget as PLPawn;
				PLGroundTurret plgroundTurret = plcombatTarget as PLGroundTurret;
				bool isCandidate = false;
				if (plgroundTurret != null)
				{
					isCandidate = false;
				}
				else if (plpawn == null || (!plpawn.PreviewPawn && !plpawn.Cloaked))
				{
					isCandidate = true;
				}
				if (isCandidate && plcombatTarget.CurrentShip == this.PlayerOwner.GetPawn().CurrentShip && plcombatTarget.MyInterior == this.PlayerOwner.GetPawn().MyInterior && plcombatTarget.MyCurrentTLI == this.PlayerOwner.MyCurrentTLI)
				{
					bool isEnemy = false;
					// A target with no player counts as an enemy only for a team-0 bot with a
					// class; a player target counts when it is on another team.
					isEnemy |= (plcombatTarget.GetPlayer() == null && this.PlayerOwner.GetClassID() != -1 && (int)this.PlayerOwner.TeamID == 0);
					isEnemy |= (plcombatTarget.GetPlayer() != null && plcombatTarget.GetPlayer() != this.PlayerOwner && plcombatTarget.GetPlayer().TeamID != this.PlayerOwner.TeamID);
					if (isEnemy)
					{
						float sqrDist = (plcombatTarget.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude;
						// The high-priority target needs no recent line of sight and its squared
						// distance is scaled by 0.2: one at 20 units (400 → 80) beats another at
						// 10 (100).
						if (plcombatTarget == this.HighPriorityTarget)
						{
							sqrDist *= 0.2f;
						}
						if (sqrDist < closestSqrDist && (plcombatTarget == this.HighPriorityTarget || this.PlayerOwner.GetPawn().HadRecentLOSSuccessToTarget(plcombatTarget)))
						{
							closestSqrDist = sqrDist;
							result = plcombatTarget.transform;
							outTarget = plcombatTarget;
						}
					}
				}
			}
		}
		// Team 0 also considers ground turrets aimed at friendlies and vents, each more than 1
		// unit away with recent line of sight.
		if ((int)this.PlayerOwner.TeamID == 0)
		{
			foreach (PLGroundTurret plgroundTurret2 in PLGameStatic.Instance.AllGroundTurrets)
			{
				if (plgroundTurret2 != null && this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && !plgroundTurret2.IsDead && plgroundTurret2.ShouldShowInHUD() && plgroundTurret2.Target != null && plgroundTurret2.Target.GetIsFriendly() && ((plgroundTurret2.GetPlayer() == null && plgroundTurret2.CurrentShip == this.PlayerOwner.GetPawn().CurrentShip && plgroundTurret2.MyInterior == this.PlayerOwner.GetPawn().MyInterior) || (plgroundTurret2.GetPlayer() != null && plgroundTurret2.GetPlayer() != this.PlayerOwner && plgroundTurret2.GetPlayer().TeamID != this.PlayerOwner.TeamID && plgroundTurret2.GetPlayer().SubHubID == this.PlayerOwner.SubHubID)))
				{
					float sqrMagnitude = (plgroundTurret2.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude;
					if (sqrMagnitude < closestSqrDist && sqrMagnitude > 1f && this.PlayerOwner.GetPawn().HadRecentLOSSuccessToTarget(plgroundTurret2))
					{
						closestSqrDist = sqrMagnitude;
						result = plgroundTurret2.transform;
						outTarget = plgroundTurret2;
					}
				}
			}
			foreach (PLFBVent plfbvent in PLGameStatic.Instance.AllFBVents)
			{
				if (plfbvent != null && this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null && !plfbvent.IsDead && plfbvent.ShouldTakeDamage() && ((plfbvent.GetPlayer() == null && plfbvent.CurrentShip == this.PlayerOwner.GetPawn().CurrentShip && plfbvent.MyInterior == this.PlayerOwner.GetPawn().MyInterior) || (plfbvent.GetPlayer() != null && plfbvent.GetPlayer() != this.PlayerOwner && plfbvent.GetPlayer().TeamID != this.PlayerOwner.TeamID && plfbvent.GetPlayer().SubHubID == this.PlayerOwner.SubHubID)))
				{
					float sqrMagnitude2 = (plfbvent.transform.position - this.PlayerOwner.GetPawn().transform.position).sqrMagnitude;
					if (sqrMagnitude2 < closestSqrDist && sqrMagnitude2 > 1f && this.PlayerOwner.GetPawn().HadRecentLOSSuccessToTarget(plfbvent))
					{
						closestSqrDist = sqrMagnitude2;
						result = plfbvent.transform;
						outTarget = plfbvent;
					}
				}
			}
		}
		// With nothing found aboard another team's ship, the nearest system instance is returned
		// with outTarget set to null.
		if (result == null && this.MyBotController != null && this.MyBotController.MyPawn != null && this.PlayerOwner != null && this.MyBotController.MyPawn.CurrentShip != null && this.MyBotController.MyPawn.CurrentShip.TeamID != (int)this.PlayerOwner.TeamID)
		{
			foreach (PLSystemInstance plsystemInstance in this.MyBotController.MyPawn.CurrentShip.RepairableSystemInstances)
			{
				if (plsystemInstance != null)
				{
					float sqrMagnitude3 = (plsystemInstance.transform.position - this.MyBotController.MyPawn.transform.position).sqrMagnitude;
					if (sqrMagnitude3 < closestSqrDist)
					{
						closestSqrDist = sqrMagnitude3;
						result = plsystemInstance.transform;
						outTarget = null;
					}
				}
			}
		}
		// As a last resort the high-priority target is returned regardless of range or location.
		if (result == null && this.HighPriorityTarget != null)
		{
			result = this.HighPriorityTarget.transform;
			outTarget = this.HighPriorityTarget;
		}
		return result;
	}

	public override BehaveResult InitFindInvaderAction(Tree sender)
	{
		this.LastInitTime = Time.time;
		return BehaveResult.Success;
	}

	/// <summary>
	/// Approaches and fights the nearest combat target; without one it explores and reports
	/// Failure.
	/// </summary>
	public override BehaveResult TickFindInvaderAction(Tree sender)
	{
		if (this.MyBotController == null || this.PlayerOwner == null || this.PlayerOwner.GetPawn() == null)
		{
			return BehaveResult.Success;
		}
		PLCombatTarget plcombatTarget = null;
		Transform nearestEnemyTargetTransform = this.GetNearestEnemyTargetTransform(ref plcombatTarget, 1f);
		if (nearestEnemyTargetTransform != null && plcombatTarget != null && this.MyBotController != null)
		{
			PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerOwner, false);
			if (pgeforPlayer != null)
			{
				// Up to 8 tries on a flattened ring 3 to 8 units from the target, scaled by its
				// CombatRangeModifier; a spot must be more than 3 units away, clear of the target
				// by navmesh linecast, and closer to the bot than the target is, unless a 10%
				// chance passes.
				for (int i = 0; i < 8; i++)
				{
					Vector3 candidate = nearestEnemyTargetTransform.position + Vector3.Scale(UnityEngine.Random.onUnitSphere, new Vector3(1f, 0.05f, 1f)).normalized * UnityEngine.Random.Range(3f, 8f) * plcombatTarget.CombatRangeModifier;
					NNInfoInternal nearest = pgeforPlayer.Graph.GetNearest(candidate, PLBot.GetContraintForPGE(ref this.myPGEConstraint, pgeforPlayer));
					if (nearest.node != null && !pgeforPlayer.Graph.Linecast(nearestEnemyTargetTransform.position, nearest.clampedPosition))
					{
						float sqrMagnitude = Vector3.SqrMagnitude(nearest.clampedPosition - nearestEnemyTargetTransform.position);
						bool acceptable = UnityEngine.Random.value < 0.1f;
						acceptable |= (Vector3.SqrMagnitude(nearest.clampedPosition - this.PlayerOwner.GetPawn().transform.position) < Vector3.SqrMagnitude(this.PlayerOwner.GetPawn().transform.position - nearestEnemyTargetTransform.position));
						if (sqrMagnitude > 9f && acceptable)
						{
							this.AI_TargetPos = nearest.clampedPosition;
							this.AI_TargetPos_Raw = this.AI_TargetPos;
							this.EnablePathing = true;
							break;
						}
					}
				}
			}
			// Race ID 1 bots cloak below half health after taking combat damage in the last 2
			// seconds, at most once per 120 seconds.
			if (plcombatTarget != null && this.PlayerOwner != null && (int)this.PlayerOwner.RaceID == 1 && this.PlayerOwner.GetPawn() != null && !this.PlayerOwner.GetPawn().Cloaked && Time.time - this.MyBotController.LastCloakedActivatedTime > 120f && (float)this.PlayerOwner.GetPawn().Health / (float)this.PlayerOwner.GetPawn().MaxHealth < 0.5f && Time.time - this.PlayerOwner.GetPawn().LastCombatDamageTakenTime < 2f)
			{
				this.PlayerOwner.GetPawn().AttemptToCloak();
			}
			PLPriorityMetadata_FloatRange priorityMetadata = this.PlayerOwner.GetPriorityMetadata<PLPriorityMetadata_FloatRange>(EAIPriorityListDisplayed.REPEL_INVADERS, 0);
			// A random collision sphere is aimed at each tick, spreading hits over the target.
			int sphereIndex = UnityEngine.Random.Range(0, plcombatTarget.MyCollisionSpheres.Length);
			if (this.MyBotController != null && this.MyBotController.MyPawn != null)
			{
				if (nearestEnemyTargetTransform != null)
				{
					Vector3 normalized;
					if (this.MyBotController.MyPawn.PawnCamera != null && plcombatTarget.MyCollisionSpheres.Length > sphereIndex)
					{
						normalized = (plcombatTarget.MyCollisionSpheres[sphereIndex].transform.position - this.MyBotController.MyPawn.PawnCamera.position).normalized;
					}
					else
					{
						normalized = (plcombatTarget.transform.position - this.MyBotController.MyPawn.PawnCamera.position).normalized;
					}
					if (plcombatTarget != null && this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().HadRecentLOSSuccessToTarget(plcombatTarget))
					{
						float dot = Vector3.Dot(this.MyBotController.MyPawn.VerticalMouseLook.transform.forward, normalized);
						float targetSqrDist = Vector3.SqrMagnitude(nearestEnemyTargetTransform.position - this.MyBotController.transform.position);
						// REPEL_INVADERS metadata stretches the squared distance by up to ×2. With
						// Data 25 (×1.5), a target at 4 units (16) counts as 24, under 25, so
						// firing needs dot > 0.6; under 2 needs dot > 0.2, beyond needs dot > 0.8.
						if (priorityMetadata != null)
						{
							targetSqrDist *= 1f + Mathf.Clamp01(priorityMetadata.Data * 0.02f);
						}
						if (targetSqrDist < 2f)
						{
							this.MyBotController.AI_ShouldUseActiveItem = (dot > 0.2f);
						}
						else if (targetSqrDist < 25f)
						{
							this.MyBotController.AI_ShouldUseActiveItem = (dot > 0.6f);
						}
						else
						{
							this.MyBotController.AI_ShouldUseActiveItem = (dot > 0.8f);
						}
					}
					else if (plcombatTarget == null && Vector3.SqrMagnitude(nearestEnemyTargetTransform.position - this.MyBotController.transform.position) < 125f)
					{
						float dot2 = Vector3.Dot(this.MyBotController.MyPawn.VerticalMouseLook.transform.forward, normalized);
						if (priorityMetadata != null)
						{
							if (this.MyBotController.MyPawn.GetPlayer().MyInventory.ActiveItem != null)
							{
								this.MyBotController.AI_ShouldUseActiveItem = this.MyBotController.MyPawn.GetPlayer().MyInventory.ActiveItem.ShouldBeActive(dot2, priorityMetadata.Data);
							}
						}
						else
						{
							this.MyBotController.AI_ShouldUseActiveItem = false;
						}
					}
					else
					{
						this.MyBotController.AI_ShouldUseActiveItem = false;
					}
					// While cloaked, firing is allowed only 10 seconds after cloaking and then on
					// a 10% chance per tick.
					if (this.PlayerOwner.GetPawn() != null && this.PlayerOwner.GetPawn().Cloaked)
					{
						this.MyBotController.AI_ShouldUseActiveItem &= (Time.time - this.MyBotController.LastCloakedActivatedTime > 10f && UnityEngine.Random.value < 0.1f);
					}
					if (plcombatTarget.MyCollisionSpheres.Length > sphereIndex)
					{
						this.MyBotController.AI_Item_Target = plcombatTarget.MyCollisionSpheres[sphereIndex].transform;
					}
					else
					{
						this.MyBotController.AI_Item_Target = plcombatTarget.transform;
					}
				}
				else
				{
					this.EnablePathing = false;
					this.MyBotController.AI_ShouldUseActiveItem = false;
					this.MyBotController.AI_Item_Target = null;
					this.AI_TargetTLI = null;
				}
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_DAMAGE;
			}
			// Running for 2 seconds after init, then Success.
			if (Time.time - this.LastInitTime > 2f || nearestEnemyTargetTransform == null)
			{
				return BehaveResult.Success;
			}
			return BehaveResult.Running;
		}
		else
		{
			if (this.MyBotController != null)
			{
				// Simple combat bots that are off any ship stand still instead of exploring.
				if (!this.IsSimpleCombatBot || this.MyBotController.MyPawn.CurrentShip != null)
				{
					this.TickFastExplore((int)this.MyBotController.MyPawn.AreaIndex);
				}
				this.MyBotController.AI_ItemUtilityRequest = EItemUtilityType.E_DAMAGE;
				this.MyBotController.AI_ShouldUseActiveItem = false;
				this.MyBotController.AI_Item_Target = null;
				this.AI_TargetTLI = null;
			}
			return BehaveResult.Failure;
		}
	}

	public override BehaveResult InitFightInvaderAction(Tree sender)
	{
		this.LastInitTime = Time.time;
		return BehaveResult.Success;
	}

	/// <summary>
	/// Fighting reuses the find-invader logic unchanged.
	/// </summary>
	public override BehaveResult TickFightEnemyAction(Tree sender)
	{
		return this.TickFindInvaderAction(sender);
	}

	public override BehaveResult InitGoToEnemyShipAction(Tree sender)
	{
		this.LastInitTime = Time.time;
		return BehaveResult.Success;
	}

	/// <summary>
	/// Clears the path, points the controller at the current goal and cancels any jetpack action;
	/// stamping LastJetpackDisabledTime keeps the solvers from starting a new arc for 2 seconds.
	/// </summary>
	public void ResetTLI()
	{
		if (this.MyBotController != null)
		{
			this.MyBotController.Path = null;
			this.MyBotController.TargetPos = this.AI_TargetPos;
		}
		this.JetpackAction_IsActive = false;
		if (this.PlayerOwner != null && this.PlayerOwner.GetPawn() != null)
		{
			this.PlayerOwner.GetPawn().LastJetpackDisabledTime = Time.time;
		}
	}

	/// <summary>
	/// Sets only the target TLI (the boardable ship, or null); no position is written.
	/// </summary>
	public override BehaveResult TickGoToEnemyShipAction(Tree sender)
	{
		PLShipInfo shipToBoard = this.GetShipToBoard();
		if (shipToBoard != null)
		{
			this.AI_TargetTLI = shipToBoard.MyTLI;
			this.AI_TargetInterior = null;
		}
		else
		{
			this.AI_TargetTLI = null;
			this.AI_TargetInterior = null;
		}
		return BehaveResult.Success;
	}

	/// <summary>
	/// Per-slot arrays sized 83 to match the loop counts in SelectTopPriority,
	/// UpdateRequestPercents and UpdateResultImportances.
	/// </summary>
	private float[] PriorityRequestPercents = new float[83];

	private float[] PriorityResultImportances = new float[83];

	/// <summary>
	/// Starts at 0 for every slot and rises toward 1 in Update, which holds importances low at
	/// first.
	/// </summary>
	private float[] PriorityTimingModifiers = new float[83];

	public float LastExecutedProgramTime = float.MinValue;

	public float LastStartedReactorTempCooloffTime = float.MinValue;

	public float LastSetCoolantTime = float.MinValue;

	public float LastSetCrewControlStatusTime = float.MinValue;

	private float LastNetworkPawnUpdateTime = float.MinValue;

	public bool EnablePathing = true;

	/// <summary>
	/// float.MinValue makes the first 0.25 s check pass on the first frame.
	/// </summary>
	private float LastScreenCaptureTime = float.MinValue;

	private float LastAttemptBiscuitSellTime = float.MinValue;

	private List<PLRepairDepot> cachedRepairDepotList = new List<PLRepairDepot>();

	public bool Debug_JetpackCurve = true;

	public int Debug_JetpackCurve_DrawLevelMax = 10;

	/// <summary>
	/// Shared constraint mutated by GetContraintForPGE (graph mask), GetPositionOnGraphWithinRange
	/// (constrainArea off) and TickFastExplore (area), so its settings carry over between calls.
	/// </summary>
	public NNConstraint myPGEConstraint = new NNConstraint();

	/// <summary>
	/// Separate constraint for the chair mini-game, limited to the chair's area and walkable nodes.
	/// </summary>
	public NNConstraint myPGEConstraint_LCChair = new NNConstraint();

	public float AttackRange = 50f;
}
