/*
 * Moves a pawn each frame and handles its landings, speed and seating. Update applies gravity to
 * yVel and builds PawnSpeed from sprint, exosuit, encumbrance, status effects and the captain's
 * speed talent. It then either pins the transform to a playing director or runs HandleMovement,
 * and for remote pawns it syncs the look angles. For the owned pawn, LateUpdate finds landing
 * transitions, applies fall damage using the previous frame's yVel, and then clamps yVel. For
 * non-player controllers, WalkToTargetPos steers toward TargetPos, snaps there when too far away,
 * and writes the root-motion parameters that GetRootMotionTarget exposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pathfinding;

/// <summary>
/// Animation direction and speed for one frame, plus the Time.frameCount at which they were
/// written.
/// </summary>
public class RootMotionTarget
{
	public float AnimDir;
	public float AnimSpeed;
	public int LastFrameSetTime;
}

public partial class PLController : Photon.MonoBehaviour
{
	public float PawnSpeed = 4.0f;
	public float DefaultPawnSpeed = 4.0f;
	public float SprintPawnSpeed = 6.0f;
	protected float PawnSpeed_LerpSpeed = 4.0f;
	public float PawnSpeedModifier = 1f;
	[HideInInspector]
	public float LastCloakedActivatedTime = float.MinValue;
	protected float FootstepAudioDelay = 0.58f;
	public string LandSFXEvent = "play_sx_player_foley_land";
	protected List<PLCommand> MyPrimaryCommands = new List<PLCommand>();
	protected List<PLCommand> MySecondaryCommands = new List<PLCommand>();
	protected List<PLCommand> CommandQueue = new List<PLCommand>();
	private List<PLPathNode> m_RecentlyVisitedNodes = new List<PLPathNode>();
	public bool IsControllingShip;
	public bool IsControllingTurret;
	public Vector3 TargetPos;
	public Quaternion TargetRot;
	protected float LerpedSpeed;
	protected float LerpedDir;
	protected Vector3 LerpedVel;

	private float m_Range;
	[HideInInspector]
	public float Bot_TargetXRot;
	[HideInInspector]
	public float Bot_TargetYRot;
	protected float LerpedPawnSpeed;
	private float LastResetVisitedNodesTime = float.MinValue;

	private bool cachedSittingInDiceChairForSFX = false;



	public Transform AI_Item_Target;

	public PLPawn MyPawn;

	/// <summary>
	/// Vertical velocity: gravity lowers it in Update, grounding resets it, and LateUpdate clamps
	/// it to [-70, 12].
	/// </summary>
	protected float yVel;

	protected float LastFootstepPlayTime;
	public float MyAnimSpeed;
	public float MyAnimDir;

	public float StoredYRot;
	public float StoredXRot;

	public PLGame MyGame;
	public int CurrentGoalNodeID;
	protected PLPathNode TargetNode;
	protected PLPathNode GoalNode;

	public Path Path;
	public Vector3 TargetRelativeLocation;
	[HideInInspector]
	public RootMotionTarget RootMotionTargetData = new RootMotionTarget();

	public bool IsPlayer;

	protected float LastNetworkPawnUpdateTime;

	private Vector3 ActualTargetPos;

	/// <summary>
	/// Builds up while the pawn lags behind TargetPos, faster at larger distances; WalkToTargetPos
	/// snaps the pawn once it passes 1.5.
	/// </summary>
	private float TimeOutOfGoodRange;
	private float GoodNodeTimer;

	protected float m_JetpackFuel;
	protected float JetpackEnabledTime = float.MinValue;
	private float stamina;
	public float LastSprintTime;

	[HideInInspector]
	public bool IsLocalController;

	public bool TEMP_EnablePositionChange = true;

	public float JetpackFuel
	{
		get { return m_JetpackFuel; }
		set { m_JetpackFuel = value; }
	}

	protected bool m_JetpackActive;

	public bool JetpackActive
	{
		get { return m_JetpackActive; }
		set { m_JetpackActive = value; }
	}
	protected bool JetpackEnabled;


	public void FlagNoMovementForShortTime()
	{
		LastNoMovementRequestTime = Time.time;
	}



	public float GetLastNoMovementRequestTime()
	{
		return LastNoMovementRequestTime;
	}

	[PunRPC]
	public virtual void SetFlashlightStatus(bool enabled)
	{
		if (MyPawn != null && enabled != MyPawn.Flashlight.enabled)
		{
			if (enabled)
			{
				PLMusic.PostEvent("play_player_item_flashlight_on", base.gameObject);
			}
			else
			{
				PLMusic.PostEvent("play_player_item_flashlight_off", base.gameObject);
			}
		}
		if (MyPawn != null)
		{
			MyPawn.Flashlight.enabled = enabled;
		}
	}

	public virtual void PreAIPriorityTick()
	{
	}

	public virtual RootMotionTarget GetRootMotionTarget()
	{
		return RootMotionTargetData;
	}

	public void AddCommand(PLCommand command)
	{
		// Queues the result of command.Clone() rather than the caller's instance.
		CommandQueue.Add(command.Clone());
	}

	public List<PLCommand> GetPrimaryCommands()
	{
		return MyPrimaryCommands;
	}

	public List<PLCommand> GetSecondaryCommands()
	{
		return MySecondaryCommands;
	}

	protected virtual void Start()
	{
		TargetRot = Quaternion.identity;
		// No real frame count equals int.MinValue, so the data counts as unset until
		// WalkToTargetPos stamps a frame.
		RootMotionTargetData.LastFrameSetTime = int.MinValue;
	}

	public bool IsEncumbered()
	{
		bool flag = false;
		// The check is strictly greater than, so weight equal to capacity is not encumbered.
		if (MyPawn.GetPlayer() != null && MyPawn.GetPlayer().MyInventory != null && MyPawn.GetPlayer().MyInventory.GetCurrentWeight() > MyPawn.GetPlayer().MyInventory.WeightCapacity)
		{
			flag = true;
		}
		return flag;
	}

	private Vector3 PawnPositionDelta = new Vector3();
	private Vector3 LastFramePawnPosition = new Vector3();
	protected float LastNoMovementRequestTime;
	private bool onGroundCached_LateUpdate = false;
	private float yVel_LateUpdate = 0;

	private float timeOffGroundCached = 0;

	protected virtual void LateUpdate()
	{
		if (MyPawn != null && MyPawn.photonView.isMine)
		{
			PawnPositionDelta = MyPawn.transform.position - LastFramePawnPosition;
			LastFramePawnPosition = MyPawn.transform.position;
			// Skipped when the pawn is remote or missing; yVel is still clamped below for every
			// controller.
			float rate = (PawnPositionDelta.y / Time.smoothDeltaTime);

			float timeOffGround = MyPawn.GetTimeOffGround();

			bool onGround = timeOffGround < 0.1f;
			// Acts only on the frame where the grounded state changes, and the damage and sound
			// run only on the change to grounded.
			if (onGroundCached_LateUpdate != onGround)
			{
				if (onGround)
				{
					if (IsPlayer)
					{
						// Fall damage is suppressed within 1 s of a teleport, within 2 s of a
						// no-movement request and during the pawn's first second.
						if (MyPawn.TimeSinceLastTeleport() > 1.0f && Time.time - LastNoMovementRequestTime > 2.0f && MyPawn.Lifetime > 1f)
						{
							// yVel_LateUpdate holds the previous frame's speed, because Update
							// sets yVel to -0.1 once grounded. Damage is twice the speed, so -40
							// deals 80 and the -32 threshold means at least 64.
							if (yVel_LateUpdate < -32.0f)
							{
								// Landings within 0.5 s of the bot's jetpack action take no
								// damage.
								if (MyPawn.GetPlayer() == null || MyPawn.MyPlayer.MyBot == null || Time.time - MyPawn.MyPlayer.MyBot.JetpackAction_LastActiveTime > 0.5f)
								{
									float damage = Mathf.Abs(yVel_LateUpdate * 2);
									MyPawn.TakeDamage(damage, false, -1);

									if (PLNetworkManager.Instance.IsInternalBuild)
									{
										if (MyPawn.GetPlayer() == null)
										{
											Debug.Log("Fall damage: " + damage.ToString("0") + "  " + MyPawn.name);
										}
										else
										{
											Debug.Log("Fall damage: " + damage.ToString("0") + "  " + MyPawn.GetPlayer().GetPlayerName(false));
										}
									}
								}
							}
						}

						// timeOffGroundCached is the previous frame's value, since timeOffGround
						// is already small on landing; the sound needs more than 0.3 s in the air.
						if (timeOffGroundCached > 0.3f)
						{
							PLMusic.PostEvent(LandSFXEvent, gameObject);
						}
					}
				}
				onGroundCached_LateUpdate = onGround;
			}
			timeOffGroundCached = timeOffGround;
		}
		yVel = Mathf.Clamp(yVel, -70f, 12f);
		yVel_LateUpdate = yVel;
	}


	protected virtual void Update()
	{
		if (MyPawn != null)
		{
			float floatTime = 0.5f;

			if (MyPawn.TimeSinceLastTeleport() > floatTime)
			{
				if (IsPlayer || MyPawn.LastHeight < 3 || MyPawn.Lifetime > 2)
				{
					// The step is capped at a 0.05 s frame and ramps in with min(time since
					// teleport, lifetime) * 0.5. For example, a 0.1 s frame one second after a
					// teleport subtracts 24 * 0.05 * 0.5 = 0.6.
					yVel -= (24 * Mathf.Clamp(Time.deltaTime, 0.0f, 0.05f)) * Mathf.Clamp01(Mathf.Min(MyPawn.TimeSinceLastTeleport(), MyPawn.Lifetime) * 0.5f);
				}
			}
			else
			{
				// Holds the pawn still for the first 0.5 s after a teleport.
				yVel = 0.0f;
			}
		}


		if (PLCameraSystem.Instance != null && PLCameraSystem.Instance.IsCameraControlledByCutscene())
		{
			FlagNoMovementForShortTime();
		}

		if (IsSprinting())
		{
			LastSprintTime = Time.time;
		}

		IsLocalController = (MyPawn != null && MyPawn == PLNetworkManager.Instance.MyLocalPawn);

		if (MyPawn != null)
		{
			// The Animator applies root motion only for pawns that are not local; the local pawn
			// moves through its CharacterController.
			MyPawn.MyAnim.applyRootMotion = !IsLocalController;

			if (MyPawn.MyCharacterController != null && MyPawn.MyCharacterController.isGrounded)
			{
				// A small negative value, not zero, keeps the next Move pressing into the ground,
				// which CharacterController.isGrounded relies on.
				yVel = -0.1f;
			}


			MyPawn.IsSprinting = IsSprinting();


			if (PLServer.Instance != null && MyPawn.MyPlayer != null)
			{
				PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(EPlayerClass.Captain, MyPawn.MyPlayer.StartingShip);
				if (MyPawn.GetPlayer() != null && cachedFriendlyPlayerOfClass != null)
				{
					// Each talent level adds 0.06, so level 3 gives 1.08; with no player or no
					// captain the modifier is 0.9.
					PawnSpeedModifier = 0.9f + (int)cachedFriendlyPlayerOfClass.Talents[(int)ESpaceCadetTalents.Speed] * 0.06f;
				}
				else
				{
					PawnSpeedModifier = 0.9f;
				}
			}
			else
			{
				PawnSpeedModifier = 0.9f;
			}

			// IsSprinting is false when encumbered, so an encumbered pawn gets 4 * 0.5 = 2, never
			// the sprint speed.
			if (!IsSprinting())
			{
				PawnSpeed = DefaultPawnSpeed;
			}
			else
			{
				PawnSpeed = SprintPawnSpeed;
			}



			if (MyPawn.GetExosuitIsActive())
			{
				PawnSpeed *= 0.66f;
			}

			if (IsEncumbered())
			{
				PawnSpeed *= 0.5f;
			}

			// Each SUPER_FULL effect multiplies again, so two effects give 0.66 squared.
			foreach (PawnStatusEffect effect in MyPawn.MyStatusEffects)
			{
				if (effect != null && effect.Type == EPawnStatusEffectType.SUPER_FULL)
				{
					PawnSpeed *= 0.66f;
				}
			}


			HandleFlashlight();

			if (MyPawn.CurrentControllingDirector != null && MyPawn.CurrentControllingDirector.state == UnityEngine.Playables.PlayState.Playing)
			{

				// While a director is playing, the controller follows its transform, raised 0.66,
				// and HandleMovement is skipped.
				transform.position = MyPawn.CurrentControllingDirector_Transform.position + Vector3.up * 0.66f;
				transform.rotation = MyPawn.CurrentControllingDirector_Transform.rotation;
			}
			else
			{
				HandleMovement();
			}

			if (MyPawn != PLNetworkManager.Instance.MyLocalPawn)
			{
				if (!IsPlayer)
				{
					MyPawn.VerticalMouseLook.RotationY = StoredYRot;
					MyPawn.HorizontalMouseLook.RotationX = StoredXRot;
				}
				else
				{
					// Remote players ease toward the networked rotation at 5 * deltaTime per
					// frame; bots copy the stored angles directly.
					MyPawn.VerticalMouseLook.RotationY = Mathf.LerpAngle(MyPawn.VerticalMouseLook.RotationY, -MyPawn.TargetRot.eulerAngles.x, Mathf.Clamp01(Time.deltaTime * 5f));
					MyPawn.HorizontalMouseLook.RotationX = Mathf.LerpAngle(MyPawn.HorizontalMouseLook.RotationX, MyPawn.TargetRot.eulerAngles.y, Mathf.Clamp01(Time.deltaTime * 5f));
				}

				// The vertical look is zeroed for 2 s after a VR network update.
				if (Time.time - MyPawn.LastVRNetUpdateTime < 2f)
				{
					MyPawn.VerticalMouseLook.RotationY = 0;
				}
			}
		}

        UpdateDiceGameSitting();
	}

    private void UpdateDiceGameSitting()
    {
		// The flag makes the sit sound and the saved return position happen once per sitting. It
		// clears when there is no seat or no game.
		if(MyPawn != null && MyPawn.GetPlayer() != null && MyPawn.MyPlayer.CurrentlyInLiarsDiceGame != null && MyPawn.MyPlayer.CurrentlyInLiarsDiceGame.MyShip != null)
		{
			Transform sitRefforPlayer = MyPawn.MyPlayer.CurrentlyInLiarsDiceGame.MyShip.GetSitRefForPlayer(MyPawn.MyPlayer, MyPawn.MyPlayer.CurrentlyInLiarsDiceGame);
            if(sitRefforPlayer != null)
			{
				if(!cachedSittingInDiceChairForSFX)
				{
					cachedSittingInDiceChairForSFX = true;

					PLMusic.PostEvent("play_sx_ship_generic_internal_chair_sit", MyPawn.gameObject);
					MyPawn.LastPositionOutOfLiarsDiceGame = MyPawn.transform.position;

				}

				// The pawn is re-pinned one unit above the seat on every call.
				// LateCameraChildTransformUpdate calls this again so the pin also follows later
				// movement.
				MyPawn.transform.position = sitRefforPlayer.position + Vector3.up;
				if(MyPawn.HorizontalMouseLook != null)
				{
					MyPawn.HorizontalMouseLook.transform.rotation = sitRefforPlayer.rotation;
				}
			}
			else
            {
				cachedSittingInDiceChairForSFX = false;
			}
		}
		else
        {
			cachedSittingInDiceChairForSFX = false;
		}
    }

    public virtual bool SpacebarShouldActivateJetpack()
	{
		// True only for the pawn whose player ID matches the local player's ID.
		return MyPawn != null && MyPawn.GetPlayer() != null && (int)MyPawn.GetPlayer().GetPlayerID() == (int)PLNetworkManager.Instance.LocalPlayerID;
	}

	protected virtual void HandleFlashlight()
	{
	}

	protected virtual bool IsSprinting()
	{
		return MyPawn != null && MyPawn.IsSprinting && !IsEncumbered();
	}

	public void ResetMovement()
	{
		GoalNode = null;
		// Makes the Rigidbody kinematic and zeroes the animator's Speed and Direction along with
		// the goal.
		GetComponent<Rigidbody>().isKinematic = true;
		MyPawn.MyAnim.SetFloat("Speed", 0f);
		MyPawn.MyAnim.SetFloat("Direction", 0f);
	}

	public void ResetRecentlyVisitedNodes()
	{
		// Throttled: calls within 2 s of the last clear do nothing.
		if (Time.time - LastResetVisitedNodesTime > 2.0f)
		{
			LastResetVisitedNodesTime = Time.time;
			m_RecentlyVisitedNodes.Clear();
		}
	}

	public virtual void OnTeleport()
	{
		Path = null;
		yVel = 0;
		yVel_LateUpdate = 0;

		// Resetting the last position keeps the next LateUpdate delta from spanning the teleport;
		// zeroing yVel_LateUpdate keeps a landing from using the old fall speed.
		LastFramePawnPosition = transform.position;
	}

	protected virtual void HandleMovement()
	{
		if (MyPawn != null && MyPawn.MyPlayer != null && MyPawn.MyPlayer.MyCurrentTLI != null)
		{
			WalkToTargetPos();
		}
	}

	protected void WalkToTargetPos(bool autoRotation = true)
	{
		if (!IsPlayer)
		{
			Vector3 DirectionVector = Vector3.zero;
			float DistanceFromGoal = 0;
			float DistanceAwayFromTarget = 0;

			DistanceAwayFromTarget = Vector3.Distance(TargetPos, MyPawn.transform.position);
			MyPawn.GetDistAndDirToTargetPos(TargetPos, out DirectionVector, out DistanceFromGoal);


			// 0.05 of slack lets the pawn count as arrived slightly before the exact spot.
			DistanceFromGoal -= 0.05f;


			float targetLerpSpeed = 0f;

			// A zero TargetPos becomes the current position, but this frame's distances were
			// already measured to the origin.
			if (TargetPos == Vector3.zero)
			{
				TargetPos = transform.position;
			}


			if (DistanceFromGoal > 1.5f)
			{
				if (DistanceFromGoal > 3.5f)
				{
					// At distance 4 the timer grows 4 per second and snaps after about 0.375 s;
					// between 1.5 and 3.5 it grows 0.5 per second and snaps after 3 s.
					TimeOutOfGoodRange += (Time.deltaTime * DistanceFromGoal);
				}
				else
				{
					TimeOutOfGoodRange += Time.deltaTime * 0.5f;
				}


				if (TimeOutOfGoodRange > 1.5f)
				{
					// IsPlayer is false inside this branch, so only clients other than the master
					// snap.
					if (IsPlayer || !PhotonNetwork.isMasterClient)
					{
						transform.position = TargetPos;
						TimeOutOfGoodRange = 0;
					}
				}
			}
			else
			{
				TimeOutOfGoodRange = 0;
			}




			// A hard snap when the path distance exceeds 4 or the straight-line distance exceeds
			// 5.5, gated by TEMP_EnablePositionChange.
			if ((DistanceFromGoal > 4f || DistanceAwayFromTarget > 5.5f) && (IsPlayer || !PhotonNetwork.isMasterClient))
			{
				if (TEMP_EnablePositionChange)
				{
					transform.position = TargetPos;
				}
			}
			else if (DistanceFromGoal > Range * 0.5f)
			{
				// The turn rate scales with distance. At distance 1 it is 8 * 0.5 = 4 per second;
				// below 0.6 it bottoms out at 0.3.
				LerpedVel = Vector3.Slerp(LerpedVel, DirectionVector, Time.deltaTime * 8f * Mathf.Clamp(DistanceFromGoal * 0.5f, 0.3f, 1.0f));

				targetLerpSpeed = PawnSpeed;

				// The speed cap falls with distance, so at 0.4 the target speed is at most 2.
				// Within Range * 0.5 the target stays 0 and the pawn eases to a stop.
				targetLerpSpeed = Mathf.Clamp(targetLerpSpeed, 0, DistanceFromGoal * 5);
			}


			{

				LerpedPawnSpeed = Mathf.Lerp(LerpedPawnSpeed, targetLerpSpeed, Mathf.Clamp01(Time.deltaTime * PawnSpeed_LerpSpeed));
				if (DistanceFromGoal > Range * 0.5f)
				{
					// The animation speed is cut once closer than about 0.67; the direction is the
					// sideways part of the heading.
					MyAnimSpeed = Mathf.Min(1, DistanceFromGoal * 1.5f) * LerpedPawnSpeed;
					MyAnimDir = Vector3.Dot(DirectionVector, transform.right) * LerpedPawnSpeed;
				}
				else
				{
					MyAnimSpeed = 0;
					MyAnimDir = 0;
				}
			}

			// Freezes the pawn after a recent no-movement request, when it is stunned, or when it
			// is younger than 15 s and higher than 5.
			if (Time.time - LastNoMovementRequestTime < 1.0f || ((MyPawn.Lifetime < 15f && MyPawn.LastHeight > 5f) || MyPawn.IsStunned()))
			{
				RootMotionTargetData.AnimDir = 0;
				RootMotionTargetData.AnimSpeed = 0;
				// The frame stamp marks the zeroed parameters as current, so readers do not reuse
				// stale motion.
				RootMotionTargetData.LastFrameSetTime = UnityEngine.Time.frameCount;
				if (MyPawn.MyCharacterController.enabled)
				{
					MyPawn.MyCharacterController.Move(Vector3.zero);
				}

				MyAnimSpeed = 0;
				MyAnimDir = 0;
			}
			else
			{
				Vector3 newPos = new Vector3(0, yVel, 0) * Time.deltaTime;

				// The master moves bots with HordeMulti and a factor of 1.0; every other case uses
				// a fixed 8 and 1.1.
				bool UnLerpedCalculation = PhotonNetwork.isMasterClient && !IsPlayer;

				float HordeMulti = 1f;

				// Ranges from 1 to 9. With LerpedSpeed 2 and MyAnimSpeed 1.5 it gives 1 + 2.5 =
				// 3.5, which pushes harder while the smoothed speed exceeds the target.
				HordeMulti *= 1f + Mathf.Clamp((LerpedSpeed - MyAnimSpeed) * 5f, 0f, 8f);

				PLPawn.CalculateRootMotion_AnimParameters(ref RootMotionTargetData, TargetPos, transform.position, MyPawn.HorizontalMouseLook.transform, UnLerpedCalculation ? HordeMulti : 8f, PawnSpeedModifier * MyPawn.GetSlowedMovementMultiplier(), UnLerpedCalculation ? 1.0f : 1.1f);
				RootMotionTargetData.LastFrameSetTime = UnityEngine.Time.frameCount;
				// When grounded only the vertical yVel step is moved. In the air, the horizontal
				// step is added from AnimSpeed and AnimDir along the look transform's axes.
				if (!MyPawn.MyCharacterController.isGrounded)
				{
					newPos += MyPawn.HorizontalMouseLook.transform.forward * RootMotionTargetData.AnimSpeed * Time.deltaTime;
					newPos += MyPawn.HorizontalMouseLook.transform.right * RootMotionTargetData.AnimDir * Time.deltaTime;
				}

				if (MyPawn.MyCharacterController.enabled)
				{
					MyPawn.MyCharacterController.Move(newPos);
				}
			}


			// This smoothed speed feeds the next frame's HordeMulti.
			LerpedSpeed = Mathf.Lerp(LerpedSpeed, MyAnimSpeed, Time.deltaTime * 4f);
			LerpedDir = Mathf.Lerp(LerpedDir, MyAnimDir, Time.deltaTime * 4f);
		}
	}

	public static float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 n)
	{
		// Maps the signed result into [0, 360), so -90 becomes 270.
		return (PLController.SignedAngleBetween180(a, b, n) + 360f) % 360f;
	}

	public static float SignedAngleBetween180(Vector3 a, Vector3 b, Vector3 n)
	{
		float value = Vector3.Angle(a, b);
		// Vector3.Angle is unsigned (0 to 180), and the sign comes from which side of n the cross
		// product falls on. Mathf.Sign(0) is 1, so parallel vectors give a positive result.
		float num = Mathf.Sign(Vector3.Dot(n, Vector3.Cross(a, b)));
		return value * num;
	}

	public void GetRelativeLocationAndRotationFromLoc(Vector3 inPos, out float relDist, out float relInitAngle, out float ourRelRotX, out float ourRelRotY, float inSpeed)
	{
		float LookAheadDist = 0.15f;

		if (MyPawn != null)
		{
			// The reference point looks ahead 0.15 * inSpeed along forward, so a speed of 4 looks
			// 0.6 ahead. Exclude then flattens the vectors onto the horizontal plane.
			Vector3 myPos = MyPawn._transform.position + (MyPawn._transform.forward * LookAheadDist * inSpeed);

			Vector3 UpDir = Vector3.up;

			Vector3 rTDir = Vector3.Exclude(UpDir, myPos - inPos);
			Vector3 fwDir = Vector3.Exclude(UpDir, MyPawn._transform.forward);

			relDist = Vector3.Exclude(UpDir, myPos - inPos).magnitude;
			// Both angles are measured against world forward about -up, in [0, 360).
			relInitAngle = SignedAngleBetween(rTDir, Vector3.forward, -UpDir);
			ourRelRotX = SignedAngleBetween(fwDir, Vector3.forward, -UpDir);
			ourRelRotY = MyPawn.VerticalMouseLook.RotationY;
		}
		else
		{
			relDist = 0f;
			relInitAngle = 0f;
			ourRelRotY = 0f;
			ourRelRotX = 0f;
		}
	}

	public void GetRelativeLocationAndRotationToTargetLoc(Vector3 inPos, Vector3 inTargetLoc, out float relDist, out float relInitAngle, out float ourRelRotX, out float ourRelRotY)
	{
		if (MyPawn != null)
		{
			Vector3 UpDir = Vector3.up;

			// When parented, the angles use the parent's up axis, so they are measured in the
			// parent's plane. A null pawn gives all zeros.
			if (transform.parent != null)
			{
				UpDir = transform.parent.up;
			}

			Vector3 rTDir = Vector3.Exclude(UpDir, inTargetLoc - inPos);
			Vector3 fwDir = Vector3.Exclude(UpDir, MyPawn._transform.forward);

			relDist = Vector3.Exclude(UpDir, inTargetLoc - inPos).magnitude;
			relInitAngle = SignedAngleBetween(rTDir, Vector3.forward, -UpDir);
			ourRelRotX = SignedAngleBetween(fwDir, Vector3.forward, -UpDir);
			ourRelRotY = MyPawn.VerticalMouseLook.RotationY;
		}
		else
		{
			relDist = 0f;
			relInitAngle = 0f;
			ourRelRotX = 0f;
			ourRelRotY = 0f;
		}
	}

	public virtual void LateCameraChildTransformUpdate()
	{
		UpdateDiceGameSitting();
	}

	public float Range
	{
		get
		{
			return m_Range;
		}
		set
		{
			m_Range = value;
		}
	}
	public float Stamina
	{
		get { return stamina; }
		set { stamina = value; }
	}
}
