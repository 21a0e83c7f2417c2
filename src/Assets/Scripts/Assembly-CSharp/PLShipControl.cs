/*
 * Moves one ship's rigidbody each physics step from one of three sources: the local pilot's input,
 * an AI flight routine run on the master client, or interpolation toward networked target state
 * when another client owns the ship. FixedUpdate sets UpdateOthers to decide which source applies,
 * broadcasts unreliable position updates while this client is authoritative, and regenerates or
 * drains Boost. Update smooths the network error terms, samples a short position history, rebuilds
 * the proximity mine list and runs path and collision-avoidance sampling, which AIUpdate later
 * turns into forces. The AI combines a node path from the sector path network, a decaying
 * avoidance vector fed by line casts and nearby hazards, and a set of boost actions chosen by
 * comparing danger scores. Start must run before the AI and avoidance code, because it builds the
 * ray and sphere direction tables they index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLShipControl : PLMonoBehaviour
{
	/// <summary>
	/// Base for one boost choice: GetDanger scores where the action would take the ship
	/// (float.MaxValue means blocked or not allowed), and UpdateAction steers while the action is
	/// current. An action stays current for 0.6 s after StartAction; for example, started at t =
	/// 10, it is active until t = 10.6.
	/// </summary>
	private abstract class BoostAIAction
	{
		private float StartTime;

		public abstract float GetDanger(PLShipControl shipControl);

		public abstract void UpdateAction(PLShipControl shipControl, float forceScale);

		public virtual bool CurrentlyActive()
		{
			return Time.time - StartTime < 0.6f;
		}

		public virtual void StartAction()
		{
			StartTime = Time.time;
		}
	}

	/// <summary>
	/// Baseline "stay put" choice. It scores the danger at the ship's own position and applies no
	/// steering, so ConsiderBoostAction can compare other actions against it and
	/// PickNewCurrentBoostAIAction can choose to hold still.
	/// </summary>
	private class BoostAIMaintain : BoostAIAction
	{
		public override float GetDanger(PLShipControl shipControl)
		{
			return shipControl.CalculateOverallDangerLevelOfPos(shipControl.transform.position);
		}

		public override void UpdateAction(PLShipControl shipControl, float forceScale)
		{
		}
	}

	private class BoostAIDirection : BoostAIAction
	{
		private Vector3 Dir;

		public BoostAIDirection(Vector3 dir)
		{
			Dir = dir;
		}

		/// <summary>
		/// Returns float.MaxValue during a race, so sideways boosts are never picked there.
		/// Otherwise it sphere-casts with radius 5 for 40 units along the ship-relative direction
		/// against layer mask 1 (layer 0 only). A hit rules the action out; with no hit, the score
		/// is the danger level at the end point.
		/// </summary>
		public override float GetDanger(PLShipControl shipControl)
		{
			if (shipControl.ShipInfo.CurrentRace != null)
			{
				return float.MaxValue;
			}
			float distance = 40f;
			Vector3 direction = shipControl.transform.TransformDirection(Dir).normalized;
			Vector3 targetPosition = shipControl.transform.position;
			targetPosition += direction * distance;
			RaycastHit hitInfo = default(RaycastHit);
			if (Physics.SphereCast(shipControl.transform.position, 5f, direction, out hitInfo, distance, 1))
			{
				return float.MaxValue;
			}
			return shipControl.CalculateOverallDangerLevelOfPos(targetPosition);
		}

		/// <summary>
		/// Adds to AI_Manuever on every call rather than setting it, so the world-space push of 4 ×
		/// forceScale stacks onto whatever AI_Manuever already holds. AIUpdate multiplies it by
		/// m_OtherTranslationForceScale and the maneuver thrust output.
		/// </summary>
		public override void UpdateAction(PLShipControl shipControl, float forceScale)
		{
			shipControl.IsBoosting = true;
			shipControl.AI_Manuever += shipControl.transform.TransformDirection(Dir) * 4f * forceScale;
		}
	}

	private class BoostAIStraight : BoostAIAction
	{
		private bool Reversed;

		public BoostAIStraight(bool reversed)
		{
			Reversed = reversed;
		}

		/// <summary>
		/// Only the reversed variant is banned during races. Forward boosting stays available
		/// there, and AIUpdate requests it through ConsiderBoostAction. The probe is 50 units long,
		/// against 40 for the sideways actions.
		/// </summary>
		public override float GetDanger(PLShipControl shipControl)
		{
			if (Reversed && shipControl.ShipInfo.CurrentRace != null)
			{
				return float.MaxValue;
			}
			float distance = 50f;
			Vector3 direction = shipControl.transform.TransformDirection(Reversed ? -Vector3.forward : Vector3.forward).normalized;
			Vector3 targetPosition = shipControl.transform.position;
			targetPosition += direction * distance;
			RaycastHit hitInfo = default(RaycastHit);
			if (Physics.SphereCast(shipControl.transform.position, 5f, direction, out hitInfo, distance, 1))
			{
				return float.MaxValue;
			}
			return shipControl.CalculateOverallDangerLevelOfPos(targetPosition);
		}

		public override void UpdateAction(PLShipControl shipControl, float forceScale)
		{
			shipControl.IsBoosting = true;
			// Sets AI_Throttle to ±1.8 × forceScale, for example 1.8 × 1.4 = 2.52 for a bot flying
			// the player ship. In AIUpdate's direct-steering branch the force is built before
			// throttleAI is clamped to [-1, 1], so this raises forward force above the normal
			// range.
			shipControl.AI_Throttle = (Reversed ? -1.8f : 1.8f) * forceScale;
		}
	}

	/// <summary>
	/// Newtons-per-unit-input scales for forward thrust and for all other translation (maneuver, AI
	/// pushes, reverse-as-maneuver).
	/// </summary>
	protected float m_ForwardTranslationForceScale = 55000f;

	protected float m_OtherTranslationForceScale = 55000f;

	public PLShipInfoBase ShipInfo;

	/// <summary>
	/// Authoritative state that NetworkedShipMovement steers toward when another client owns the
	/// ship. Start, ResetTargetValues and every broadcast in FixedUpdate overwrite it with this
	/// rigidbody's own state.
	/// </summary>
	public Vector3 targetPos;

	public Vector3 targetVel;

	public Vector3 targetAngVel;

	public Quaternion targetRot;

	/// <summary>
	/// Not read or written anywhere in this class.
	/// </summary>
	private float targetRoll;

	private float targetYaw;

	private float LastTransformUpdateTime;

	public bool ControlEnabled;

	public bool AIControlled;

	private bool firstUpdate = true;

	public bool ShowSectorsPilot;

	public float Throttle;

	public float InertiaThrottle;

	public float ManeuverThrottle;

	public bool EnableBoostAI = true;

	/// <summary>
	/// Starts at float.MinValue so the first AIUpdate runs the direction collision check at once;
	/// after that it runs at most every AI_LastAvoidanceRayRaycastDelayMin seconds.
	/// </summary>
	private float AI_LastAvoidanceRayRaycastFixedTime = float.MinValue;

	/// <summary>
	/// Also the unit for the override-factor increment: each predicted-path hit adds 0.02 × 6 =
	/// 0.12 to AI_CollisionAvoidance_OverrideFactor.
	/// </summary>
	private float AI_LastAvoidanceRayRaycastDelayMin = 0.02f;

	private Vector3 AI_CollisionAvoidance_NewVelocity = Vector3.zero;

	/// <summary>
	/// float.MinValue lets AIPathingUpdate build a path on its first frame; after that it rebuilds
	/// at most every 3 s.
	/// </summary>
	private float LastPathCreationTime = float.MinValue;

	/// <summary>
	/// World-space avoidance force. Line casts and nearby ships add to it, Update decays it toward
	/// zero, and AIUpdate applies it directly with AddForce.
	/// </summary>
	private Vector3 CollisionAvoidanceVectorSmoothed = Vector3.zero;

	public List<PLProximityMine> ProximityMines = new List<PLProximityMine>();

	public float TEMP_TurretRotMod = 1f;

	/// <summary>
	/// Rolling buffer of at most 25 samples of estimated server ms, position and rotation, kept in
	/// three parallel lists that must stay the same length.
	/// </summary>
	private PLNetworkManager.SyncLogEntry_Client ShortTermHistory = new PLNetworkManager.SyncLogEntry_Client();

	/// <summary>
	/// Rotation difference between the latest target and where this ship was at that server time.
	/// It is decayed toward identity and added as an angular correction in NetworkedShipMovement.
	/// </summary>
	private Quaternion RotationError = Quaternion.identity;

	private Quaternion RotationError_Smooth = Quaternion.identity;

	/// <summary>
	/// Server ms of the most recent LogPositionHistory call.
	/// </summary>
	private int lastMsFromServerUpdateTime = int.MinValue;

	/// <summary>
	/// Smoothed copy of errorCorrectionRate from NetworkedShipMovement; it starts at 1, the fastest
	/// setting.
	/// </summary>
	private float smoothErrorCorrectionRate = 1f;

	/// <summary>
	/// Fixed time at which the current boost began. It keeps a boost alive for at least 0.2 s, even
	/// if throttle drops to zero at once.
	/// </summary>
	private float LastBoostStartFixedTime;

	/// <summary>
	/// Boost energy, clamped to [0, 1] every FixedUpdate. Boosts need more than 0.2 of it for the
	/// pilot, and more than 0.25 to 0.75 for the AI.
	/// </summary>
	public float Boost;

	public bool IsBoosting;

	/// <summary>
	/// Double-tap detection for throttle: the time of the last crossing of |Throttle| = 0.5, in
	/// either direction, plus whether throttle is currently above it.
	/// </summary>
	private float LastThrottleFlippedTime;

	private bool ThrottleFlipped_CachedCurValue;

	/// <summary>
	/// Same double-tap state as above, but for ManeuverThrottle.
	/// </summary>
	private float LastManeuverThrottleFlippedTime;

	private bool ManeuverThrottleFlipped_CachedCurValue;

	public Vector3 randomVelocitySmooth;

	private float LerpedRollOffset;

	private float TargetRollOffset;

	public GameObject FlightRingRoll;

	public GameObject FlightRingYaw;

	public GameObject FlightRingPitch;

	/// <summary>
	/// Added to the base radius of 10 used when casting collision-avoidance lines around the ship.
	/// </summary>
	public float ExtraLargeCollisionSphereBaseRadius;

	/// <summary>
	/// Extra multiplier on line-cast avoidance pushes: a value of 1 doubles the 950 base force.
	/// </summary>
	public float BoostedForceAmtForCollisionAvoidance;

	/// <summary>
	/// Built lazily on the first UpdateBoostAI call, with maintain first, then straight forward and
	/// back, then up, down, left and right.
	/// </summary>
	private List<BoostAIAction> BoostAIActions = new List<BoostAIAction>();

	/// <summary>
	/// Toggled by the manual-mode button. When set, the horizontal axis drives torque about the
	/// right axis instead of camera-following torque, and that axis no longer acts as throttle.
	/// </summary>
	public bool m_ManualMode;

	private float rotationSpeed;

	/// <summary>
	/// Seconds since the ship last left warp. Torque is withheld until it exceeds 1.
	/// </summary>
	public float TimeSinceWarp;

	private float LerpedVelScale;

	private float LerpedAngVelScale;

	/// <summary>
	/// Seconds that the remote ship has stayed continuously too far from its networked target; it
	/// triggers a hard snap after 0.2 s.
	/// </summary>
	private float TimeOutOfBounds;

	public Vector3 AI_TargetVel;

	public Quaternion AI_TargetRot;

	public float AI_Throttle;

	public Vector3 AI_Manuever;

	/// <summary>
	/// Time the first path node has been visible within range; after 2 s the node is dropped.
	/// </summary>
	private float AI_TimeCanSeeTargetNode;

	/// <summary>
	/// Unit directions in ship space (one centre ray, four whiskers at ±0.05, four wider rays at
	/// 0.2), paired by index with the ray lengths in AI_AvoidanceRaysRelDist.
	/// </summary>
	public Vector3[] AI_AvoidanceRaysRelDir;

	public float[] AI_AvoidanceRaysRelDist;

	private const float AI_WhiskerFanAngleOffset = 0.05f;

	private const int AI_NumAvoidanceRays = 9;

	/// <summary>
	/// Cycles through 0 to 8 on each UpdateDirCollisionAvoidance call.
	/// </summary>
	private int AI_CurrentAvoidanceRayCalcIndex;

	/// <summary>
	/// Grows on predicted collisions and near hazards and decays over time. AIUpdate multiplies
	/// forward thrust by 1 − clamp01(this), so at 1 or above the AI's forward thrust is cut
	/// completely.
	/// </summary>
	public float AI_CollisionAvoidance_OverrideFactor;

	public Vector3 InputTorque;

	public Vector3 InputTranslation;

	public Vector3 InputManueverTranslation;

	/// <summary>
	/// True when this client owns the ship's physics for the current step: the local pilot, or the
	/// master client for an uncontrolled or bot-controlled ship. Otherwise the ship follows network
	/// state.
	/// </summary>
	private bool UpdateOthers;

	public float Debug_LastNetworkedShipPosTime;

	public float Debug_LastFixedUpdateTime;

	public float Debug_LastUpdateOthersTime;

	public List<PathNode> LatestSolution;

	private float MinDistToPath;

	private Transform AITarget;

	private PathNode CurrentNode;

	private Vector3[] CollisionSphereVectors;

	private int CollisionSphereVectorIndex;

	private BoostAIStraight straightFor;

	private BoostAIStraight straightBack;

	private BoostAIMaintain maintain;

	private float LastProxMineUpdateTime;

	private Rigidbody MyRigidbody;

	private Collider[] ExteriorColliders;

	private float LastShortTermHistoryUpdateTime;

	private Vector3 RelativePositionError;

	private Vector3 RelativePositionError_Smooth;

	private int lastMsFromServerDiffTime;

	private Vector3 LastCollisionSphereOffset;

	private BoostAIAction CurrentBoostAIAction;

	/// <summary>
	/// FixedUpdate recomputes the backing field from inertia thrust every step while ShipInfo is
	/// set, so a value set here lasts only until the next physics step.
	/// </summary>
	public float RotationSpeed
	{
		get
		{
			return rotationSpeed;
		}
		set
		{
			rotationSpeed = value;
		}
	}

	private void Start()
	{
		// A ship may lack a Rigidbody; then targets come from the transform and velocities are
		// zero, and the physics-driven methods return early.
		MyRigidbody = GetComponent<Rigidbody>();
		ExteriorColliders = GetComponentsInChildren<Collider>();
		if (MyRigidbody != null)
		{
			targetPos = MyRigidbody.position;
			targetRot = MyRigidbody.rotation;
			targetVel = MyRigidbody.velocity;
			targetAngVel = MyRigidbody.angularVelocity;
			// Speculative continuous detection keeps fast ships from passing through thin
			// colliders between steps.
			MyRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
		}
		else
		{
			targetPos = base.transform.position;
			targetRot = base.transform.rotation;
			targetVel = Vector3.zero;
			targetAngVel = Vector3.zero;
		}
		// Fills the avoidance-ray table. Index 0 reaches 1000 units straight ahead, indices 1–4
		// are narrow diagonal whiskers at 800, and 5–8 are wider side rays at 200. All directions
		// are normalized in the loop below.
		AI_AvoidanceRaysRelDir = new Vector3[9];
		AI_AvoidanceRaysRelDist = new float[9];
		AI_AvoidanceRaysRelDir[0] = new Vector3(0f, 0f, 1f);
		AI_AvoidanceRaysRelDist[0] = 1000f;
		AI_AvoidanceRaysRelDir[1] = new Vector3(0.05f, 0.05f, 1f);
		AI_AvoidanceRaysRelDist[1] = 800f;
		AI_AvoidanceRaysRelDir[2] = new Vector3(-0.05f, 0.05f, 1f);
		AI_AvoidanceRaysRelDist[2] = 800f;
		AI_AvoidanceRaysRelDir[3] = new Vector3(0.05f, -0.05f, 1f);
		AI_AvoidanceRaysRelDist[3] = 800f;
		AI_AvoidanceRaysRelDir[4] = new Vector3(-0.05f, -0.05f, 1f);
		AI_AvoidanceRaysRelDist[4] = 800f;
		AI_AvoidanceRaysRelDir[5] = new Vector3(0.2f, 0f, 1f);
		AI_AvoidanceRaysRelDist[5] = 200f;
		AI_AvoidanceRaysRelDir[6] = new Vector3(-0.2f, 0f, 1f);
		AI_AvoidanceRaysRelDist[6] = 200f;
		AI_AvoidanceRaysRelDir[7] = new Vector3(0f, -0.2f, 1f);
		AI_AvoidanceRaysRelDist[7] = 200f;
		AI_AvoidanceRaysRelDir[8] = new Vector3(0f, 0.2f, 1f);
		AI_AvoidanceRaysRelDist[8] = 200f;
		for (int i = 0; i < 9; i++)
		{
			AI_AvoidanceRaysRelDir[i].Normalize();
		}
		// Sixteen probe directions, made of the six axes and ten diagonals;
		// UpdateCollisionAvoidanceSphere takes one per call in turn. Normalizing turns (1, 1, 0)
		// into about (0.707, 0.707, 0), so every probe has the same reach.
		CollisionSphereVectors = new Vector3[16];
		CollisionSphereVectors[0] = new Vector3(1f, 0f, 0f);
		CollisionSphereVectors[1] = new Vector3(0f, 1f, 0f);
		CollisionSphereVectors[2] = new Vector3(0f, 0f, 1f);
		CollisionSphereVectors[3] = new Vector3(-1f, 0f, 0f);
		CollisionSphereVectors[4] = new Vector3(0f, -1f, 0f);
		CollisionSphereVectors[5] = new Vector3(0f, 0f, -1f);
		CollisionSphereVectors[6] = new Vector3(1f, 1f, 0f);
		CollisionSphereVectors[7] = new Vector3(0f, 1f, 1f);
		CollisionSphereVectors[8] = new Vector3(0f, 1f, 1f);
		CollisionSphereVectors[9] = new Vector3(-1f, -1f, 0f);
		CollisionSphereVectors[10] = new Vector3(0f, -1f, -1f);
		CollisionSphereVectors[11] = new Vector3(0f, -1f, -1f);
		CollisionSphereVectors[12] = new Vector3(-1f, 1f, 0f);
		CollisionSphereVectors[13] = new Vector3(0f, 1f, -1f);
		CollisionSphereVectors[14] = new Vector3(1f, -1f, 0f);
		CollisionSphereVectors[15] = new Vector3(0f, -1f, 1f);
		CollisionAvoidanceVectorSmoothed = Vector3.zero;
		for (int j = 0; j < CollisionSphereVectors.Length; j++)
		{
			CollisionSphereVectors[j].Normalize();
		}
	}

	/// <summary>
	/// Returns the authority decision from the most recent FixedUpdate.
	/// </summary>
	public bool ShouldUpdateOthers()
	{
		return UpdateOthers;
	}

	public void ResetCollisionAvoidanceVectorSmoothed()
	{
		CollisionAvoidanceVectorSmoothed = Vector3.zero;
	}

	/// <summary>
	/// Handled in strict order: a contact on a damageable sub-collider is forwarded there and
	/// nothing else happens; a projectile with lifetime left explodes on this ship; only other
	/// contacts faster than 3 units/s produce shield effects and damage.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		ContactPoint contactPoint = collision.contacts[0];
		if (contactPoint.thisCollider.GetComponent<PLDamageableSpaceObject_Collider>() != null)
		{
			contactPoint.thisCollider.GetComponent<PLDamageableSpaceObject_Collider>().OnCollisionEnter(collision);
			return;
		}
		if (collision.collider.transform.CompareTag("Projectile"))
		{
			PLProjectile projectile = collision.collider.gameObject.GetComponent<PLProjectile>();
			if (projectile != null && projectile.GetLifeTime() > 0f)
			{
				projectile.Explode(ShipInfo, collision.contacts[0].point, collision.contacts[0].normal);
			}
			return;
		}
		if (collision.relativeVelocity.magnitude > 3f)
		{
			if (collision.contacts.Length > 0)
			{
				// Places the shield light 2.5% of the way from the contact point toward the ship
				// centre, so it sits just inside the hull surface.
				Vector3 impactPoint = Vector3.Lerp(collision.contacts[0].point, base.transform.position, 0.025f);
				if (ShipInfo != null && ShipInfo.ShieldIsActive)
				{
					// Light intensity scales with impact speed: 50 gives 0.5, and 100 or more
					// gives 1.
					PLGlobal.Instance.CreateShieldEffectLight(impactPoint, base.transform, Mathf.Clamp01(collision.relativeVelocity.magnitude * 0.01f), ShipInfo);
				}
			}
			if (ShipInfo != null && ShipInfo.ShieldIsActive)
			{
				PLMusic.PostEvent("play_ship_generic_impact", base.gameObject);
			}
			// Only the master client applies collision damage, so a collision seen by several
			// clients is counted once.
			if (PhotonNetwork.isMasterClient && ShipInfo != null)
			{
				PLShipInfoBase otherShip = collision.collider.GetComponentInParent<PLShipInfoBase>();
				// Damage = (speed − 20) × 20, clamped to [1, 500]. For example, speed 30 gives 200
				// and speed 22 gives 40; any speed between 3 and 21 deals the minimum of 1, and 45
				// or more deals 500.
				float damage = Mathf.Clamp((collision.relativeVelocity.magnitude - 20f) * 20f, 1f, 500f);
				ShipInfo.TakeDamage(damage, true, EDamageType.E_COLLISION, UnityEngine.Random.Range(0f, 1f), -1, otherShip, -1);
				if (otherShip != null)
				{
					ShipInfo.OnCollisionWithAnotherShip(otherShip);
				}
				if (ShipInfo.GetIsPlayerShip() && (bool)PLNetworkManager.Instance.IsInternalBuild)
				{
					Debug.Log("Collision dmg: " + damage.ToString("0") + "   other gameobject: " + collision.gameObject.name);
				}
			}
		}
	}

	/// <summary>
	/// Milliseconds between the estimated server time and the server time passed to the last
	/// LogPositionHistory call; larger values mean a staler update.
	/// </summary>
	public int GetLastMsFromServerDiffTime()
	{
		return lastMsFromServerDiffTime;
	}

	/// <summary>
	/// Measures how far the new target state is from where this ship actually was at server time
	/// msFromServer, using the history buffer. It needs more than 4 samples, otherwise the error is
	/// zero. The position error is stored in targetRot's local frame so NetworkedShipMovement can
	/// rotate it back by the current rotation.
	/// </summary>
	public void LogPositionHistory(int msFromServer)
	{
		if ((bool)PLServer.Instance)
		{
			UpdateShortTermHistory();
			Vector3 positionError = Vector3.zero;
			Quaternion rotationError = Quaternion.identity;
			if (ShortTermHistory.ms.Count > 4)
			{
				positionError = targetPos - ShortTermHistory.GetTimeCorrectedPosAtMs(msFromServer);
				rotationError = targetRot * Quaternion.Inverse(ShortTermHistory.GetTimeCorrectedRotAtMs(msFromServer));
				positionError = Quaternion.Inverse(targetRot) * positionError;
			}
			lastMsFromServerUpdateTime = msFromServer;
			lastMsFromServerDiffTime = PLServer.Instance.GetEstimatedServerMs() - msFromServer;
			// Lerp(new, old, blend) puts weight blend on the old error. A 200 ms delay gives 0.3,
			// so 70% of the new measurement is used; 500 ms gives 0.75; at about 667 ms or more
			// the blend is 1 and the new measurement is ignored.
			float blend = Mathf.Clamp((float)lastMsFromServerDiffTime * 0.0015f, 0.3f, 1f);
			RelativePositionError = Vector3.Lerp(positionError, RelativePositionError, blend);
			RotationError = Quaternion.Lerp(rotationError, RotationError, blend);
		}
	}

	/// <summary>
	/// Blends facing with travel direction by speed: at speed 20 the weight is 0.5 × 0.9 = 0.45,
	/// and at 40 or more it is 0.9. The result is not renormalized.
	/// </summary>
	private Vector3 GetForwardVelNormalized()
	{
		return Vector3.Lerp(_transform.forward, _rigidbody.velocity.normalized, Mathf.Clamp01(_rigidbody.velocity.magnitude * 0.025f) * 0.9f);
	}

	/// <summary>
	/// Smallest value of ClosestSqDistBetweenSegmentAndPoint over consecutive path node pairs. A
	/// one-node path leaves float.MaxValue, and a null or empty path gives 0.
	/// </summary>
	private void UpdateMinDistToPath()
	{
		if (LatestSolution != null && LatestSolution.Count > 0)
		{
			MinDistToPath = float.MaxValue;
			PathNode previousNode = null;
			foreach (PathNode node in LatestSolution)
			{
				if (previousNode != null)
				{
					MinDistToPath = Mathf.Min(MinDistToPath, PLGlobal.ClosestSqDistBetweenSegmentAndPoint(previousNode.Position, node.Position, base.transform.position));
				}
				previousNode = node;
			}
		}
		else
		{
			MinDistToPath = 0f;
		}
	}

	/// <summary>
	/// Picks the AI target in this order: the current objective location on the player ship, then
	/// the AI target ship's exterior, then the flight AI's target transform. If none applies,
	/// AITarget keeps its previous value. It then rebuilds the node path when allowed and records
	/// the nearest node.
	/// </summary>
	private void AIPathingUpdate()
	{
		UpdateMinDistToPath();
		if ((bool)PLNetworkManager.Instance && PLNetworkManager.Instance.CurrentGame != null && ShipInfo != null && !ShipInfo.InWarp)
		{
			PLGameShip gameShip = PLNetworkManager.Instance.CurrentGame as PLGameShip;
			bool hasObjectiveTarget = false;
			if (ShipInfo.GetIsPlayerShip())
			{
				if (PLSpaceLevelObjective.CurrentObjective != null && PLSpaceLevelObjective.CurrentObjective.ShowObjectiveLocation())
				{
					AITarget = PLSpaceLevelObjective.CurrentObjective.GetObjectiveVisualLocation();
					ShipInfo.MyFlightAI.TargetObjectToFlyTo = PLSpaceLevelObjective.CurrentObjective.GetObjectiveVisualLocation().gameObject;
					hasObjectiveTarget = true;
				}
				else
				{
					ShipInfo.MyFlightAI.TargetObjectToFlyTo = null;
				}
			}
			if (!hasObjectiveTarget)
			{
				if (ShipInfo.TargetShip_ForAI != null)
				{
					AITarget = ShipInfo.TargetShip_ForAI.Exterior.transform;
				}
				else if (ShipInfo.MyFlightAI != null)
				{
					AITarget = ShipInfo.MyFlightAI.AITargetTransform;
				}
			}
			if (gameShip != null)
			{
				// Path work is throttled to once every 3 s and needs a target; a new path is built
				// only when none is left.
				if (Time.time - LastPathCreationTime > 3f && AITarget != null)
				{
					if (LatestSolution == null || LatestSolution.Count == 0)
					{
						Vector3 shipPos = base.transform.position;
						Vector3 targetPosition = AITarget.position;
						// The last argument of GetClosestNodeToPoint is true only for team 0 ships
						// not in a race, for both start and end lookups.
						PathNode startNode = gameShip.SectorSpacePathNetwork.GetClosestNodeToPoint(shipPos, float.MinValue, ShipInfo.TeamID == 0 && ShipInfo.CurrentRace == null);
						PathNode endNode;
						if (ShipInfo.TargetShip_ForAI != null && ShipInfo.TargetShip_ForAI.SpaceNodeInSight != null)
						{
							endNode = ShipInfo.TargetShip_ForAI.SpaceNodeInSight;
						}
						else
						{
							endNode = gameShip.SectorSpacePathNetwork.GetClosestNodeToPoint(targetPosition, float.MinValue, ShipInfo.TeamID == 0 && ShipInfo.CurrentRace == null);
						}
						if (startNode != null && endNode != null)
						{
							// The timer is set only when both nodes were found, so a failed lookup
							// is retried on the next frame.
							LastPathCreationTime = Time.time;
							LatestSolution = gameShip.SectorSpacePathNetwork.GetPathToNode(startNode, endNode);
						}
					}
					// Drops the path when its end lies more than 1500 units from the target
					// (squared distance 2,250,000), so the next allowed pass rebuilds it.
					if (LatestSolution != null && LatestSolution.Count > 0 && Vector3.SqrMagnitude(LatestSolution[LatestSolution.Count - 1].Position - AITarget.position) > 2250000f)
					{
						LatestSolution = null;
					}
				}
				PathNode nearestNode = gameShip.SectorSpacePathNetwork.GetClosestNodeToPoint(base.transform.position, float.MinValue, ShipInfo.TeamID == 0 && ShipInfo.CurrentRace == null);
				CurrentNode = nearestNode;
			}
		}
		PathNode previousNode = null;
		if (LatestSolution != null && ShipInfo != null && ShipInfo.GetIsPlayerShip())
		{
			foreach (PathNode node in LatestSolution)
			{
				if (previousNode != null)
				{
					Debug.DrawLine(previousNode.Position, node.Position);
				}
				previousNode = node;
			}
		}
		if (ShipInfo != null && Time.timeScale != 0f)
		{
			// Casts one avoidance sample per frame. A player ship adds one more for each of:
			// racing, close-range combat, and an abyss ship being present, up to four per frame.
			// Each call advances the probe index and casts two lines.
			UpdateCollisionAvoidanceSphere();
			if (ShipInfo.GetIsPlayerShip())
			{
				if (ShipInfo.CurrentRace != null)
				{
					UpdateCollisionAvoidanceSphere();
				}
				if (ShipInfo.IsFlaggedForCloseRangeCombat())
				{
					UpdateCollisionAvoidanceSphere();
				}
				if ((bool)PLAbyssShipInfo.Instance)
				{
					UpdateCollisionAvoidanceSphere();
				}
			}
		}
	}

	/// <summary>
	/// Appends one sample to the three parallel lists and trims the oldest once they pass 25. At
	/// Update's 0.1 s cadence that covers roughly 2.5 s, or less when LogPositionHistory adds
	/// samples too.
	/// </summary>
	private void UpdateShortTermHistory()
	{
		ShortTermHistory.ms.Insert(ShortTermHistory.ms.Count, PLServer.Instance.GetEstimatedServerMs());
		ShortTermHistory.pos.Insert(ShortTermHistory.pos.Count, base.transform.position);
		ShortTermHistory.rot.Insert(ShortTermHistory.rot.Count, base.transform.rotation);
		if (ShortTermHistory.ms.Count > 25)
		{
			ShortTermHistory.ms.RemoveAt(0);
			ShortTermHistory.pos.RemoveAt(0);
			ShortTermHistory.rot.RemoveAt(0);
		}
	}

	/// <summary>
	/// Reads MyRigidbody directly, so it requires a Rigidbody on this object. Clearing both raw and
	/// smoothed errors stops old corrections from pulling the ship after the reset.
	/// </summary>
	public void ResetTargetValues()
	{
		targetPos = MyRigidbody.position;
		targetRot = MyRigidbody.rotation;
		targetVel = MyRigidbody.velocity;
		targetAngVel = MyRigidbody.angularVelocity;
		RotationError = Quaternion.identity;
		RotationError_Smooth = Quaternion.identity;
		RelativePositionError = Vector3.zero;
		RelativePositionError_Smooth = Vector3.zero;
	}

	private void Update()
	{
		// Toggles on button release, not press, so holding the button switches the mode only once.
		if (((PLInputBase)PLInput.Instance).GetButtonUp(PLInputBase.EInputActionName.PILOT_TOGGLE_MANUAL_MODE))
		{
			m_ManualMode = !m_ManualMode;
			if (m_ManualMode)
			{
				PLMusic.PostEvent("play_sx_ship_changetransmission_manual", base.gameObject);
			}
			else
			{
				PLMusic.PostEvent("play_sx_ship_changetransmission_auto", base.gameObject);
			}
		}
		// Smooths the raw errors at about 2 × deltaTime per frame, roughly 3% of the gap at 60
		// fps.
		RelativePositionError_Smooth = Vector3.Lerp(RelativePositionError_Smooth, RelativePositionError, Time.deltaTime * 2f);
		RotationError_Smooth = Quaternion.Lerp(RotationError_Smooth, RotationError, Time.deltaTime * 2f);
		if (Time.time - LastShortTermHistoryUpdateTime > 0.1f)
		{
			LastShortTermHistoryUpdateTime = Time.time;
			UpdateShortTermHistory();
		}
		if (ShipInfo != null)
		{
			// Collisions are off during warp and TimeSinceWarp stays at 0, so no steering torque
			// is applied until 1 s after leaving warp.
			if (ShipInfo.InWarp)
			{
				TimeSinceWarp = 0f;
				if (ShipInfo.ExteriorRigidbody != null)
				{
					ShipInfo.ExteriorRigidbody.detectCollisions = false;
				}
			}
			else
			{
				TimeSinceWarp += Time.deltaTime;
				if (ShipInfo.ExteriorRigidbody != null)
				{
					ShipInfo.ExteriorRigidbody.detectCollisions = true;
				}
			}
			if (((PLInputBase)PLInput.Instance).GetButtonUp(PLInputBase.EInputActionName.START))
			{
				// START switches the thrust mode between 1 and 0; any other value becomes 1.
				if (ShipInfo.FlightThrustMode == 1)
				{
					ShipInfo.FlightThrustMode = 0;
				}
				else
				{
					ShipInfo.FlightThrustMode = 1;
				}
			}
		}
		// Rebuilds the mine list every 5 s from the special net objects. Clearing first drops
		// destroyed mines, and with no current encounter the list stays empty.
		if (Time.time - LastProxMineUpdateTime > 5f)
		{
			LastProxMineUpdateTime = Time.time;
			ProximityMines.Clear();
			if (PLEncounterManager.Instance.GetCPEI() != null)
			{
				int netObjectCount = PLSpecialEncounterNetObject.GetCountOfSpecialNetObjects();
				for (int i = 0; i < netObjectCount; i++)
				{
					PLSpecialEncounterNetObject netObject = PLSpecialEncounterNetObject.GetObjectAtID(i);
					if (netObject == null)
					{
						continue;
					}
					PLProximityMine mine = netObject as PLProximityMine;
					if (mine != null)
					{
						ProximityMines.Add(mine);
					}
				}
			}
		}
		// Decays the avoidance vector by deltaTime per frame: about 1.7% at 60 fps, and fully
		// cleared by any frame of 1 s or longer.
		CollisionAvoidanceVectorSmoothed = Vector3.Lerp(CollisionAvoidanceVectorSmoothed, Vector3.zero, Mathf.Clamp01(Time.deltaTime));
		AIPathingUpdate();
		if (Application.isEditor && MyRigidbody != null && ShipInfo != null && ShipInfo.CurrentRace != null)
		{
			Debug.DrawLine(base.transform.position, base.transform.position + AI_TargetVel * 20f);
			if (ShipInfo.MyFlightAI != null)
			{
				Debug.DrawLine(base.transform.position, ShipInfo.MyFlightAI.NearestPosOnLineToShip, Color.magenta);
			}
		}
	}

	private void FixedUpdate()
	{
		Debug_LastFixedUpdateTime = Time.time;
		if (ShipInfo == null)
		{
			return;
		}
		// Soft cap on rotation speed. For output 1.0: 10000 − 1000 = 9000, then 9000 − 2500 =
		// 6500. For output 0.5: 5000 is below 6000, so the first step does nothing, and the second
		// gives 4500.
		rotationSpeed = 10000f * ShipInfo.MyStats.InertiaThrustOutputCurrent;
		rotationSpeed -= Mathf.Clamp((rotationSpeed - 6000f) * 0.25f, 0f, float.MaxValue);
		rotationSpeed -= Mathf.Clamp((rotationSpeed - 4000f) * 0.5f, 0f, float.MaxValue);
		// Authority check: the local controlling player, or the master client when nobody controls
		// the ship (id −1) or a bot does, moves the ship here. Every other client runs
		// NetworkedShipMovement toward the received targets instead.
		UpdateOthers = false;
		PLPlayer controllerPlayer = null;
		if ((bool)PLServer.Instance)
		{
			controllerPlayer = PLServer.Instance.GetPlayerFromPlayerID(ShipInfo.GetCurrentShipControllerPlayerID());
		}
		if (controllerPlayer != null && controllerPlayer == PLNetworkManager.Instance.LocalPlayer)
		{
			UpdateOthers = true;
		}
		else if (PhotonNetwork.isMasterClient && (((bool)PLServer.Instance && ShipInfo.GetCurrentShipControllerPlayerID() == -1) || (controllerPlayer != null && controllerPlayer.IsBot)))
		{
			UpdateOthers = true;
		}
		else
		{
			NetworkedShipMovement();
		}
		// Boost drains 0.33/s while boosting and regains 0.1/s otherwise, plus 0.1/s ×
		// ReactorCoolingPumpState in both cases. The sitting-duck virus stops all regain but not
		// the drain. With the pump at 1, boosting costs a net 0.23/s.
		bool sittingDuck = ShipInfo.HasVirusOfType(EVirusType.SITTING_DUCK);
		if (IsBoosting)
		{
			Boost -= Time.fixedDeltaTime * 0.33f;
		}
		else if (!sittingDuck)
		{
			Boost += Time.fixedDeltaTime * 0.1f;
		}
		if (!sittingDuck)
		{
			Boost += Time.fixedDeltaTime * 0.1f * ShipInfo.ReactorCoolingPumpState;
		}
		Boost = Mathf.Clamp01(Boost);
		bool aiFlying = false;
		if (UpdateOthers)
		{
			Debug_LastUpdateOthersTime = Time.time;
			// During warp, the ship turns toward the target sector. The torque scale grows as
			// alignment falls: 0.3 when already facing the warp direction, up to 1.65 when facing
			// directly away.
			if (ShipInfo.InWarp)
			{
				PLShipInfo playerShipInfo = ShipInfo as PLShipInfo;
				if ((bool)PLGlobal.Instance.Galaxy && (bool)PLServer.Instance && PLServer.Instance.GetCurrentHubID() != -1 && ShipInfo.WarpTargetID != -1 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(ShipInfo.WarpTargetID) && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLServer.Instance.GetCurrentHubID()))
				{
					PLSectorInfo warpTargetSector = PLGlobal.Instance.Galaxy.AllSectorInfos[ShipInfo.WarpTargetID];
					PLSectorInfo currentSector = PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.GetCurrentHubID()];
					if (warpTargetSector != null && currentSector != null)
					{
						Vector3 warpDir = PLGlobal.GetRelPos_PlayerToPosition(warpTargetSector.Position, currentSector.Position);
						if (warpTargetSector.VisualIndication == ESectorVisualIndication.LCWBATTLE || warpTargetSector.VisualIndication == ESectorVisualIndication.TOPSEC)
						{
							// Sectors of these two indication types use plain world forward as the
							// warp direction, not the direction between sectors.
							warpDir = Vector3.forward;
						}
						Quaternion warpRot = PLGlobal.SafeLookRotation(warpDir.normalized);
						float facing = Vector3.Dot((warpRot * Vector3.forward).normalized, ShipInfo.MyShipControl._rigidbody.transform.forward);
						InputTorque = PLGlobal.RotateRigidbodyWithTorque(ShipInfo.MyShipControl._rigidbody, warpRot, 1.5f * (0.2f + 0.9f * Mathf.Clamp01(1f - facing)));
						if (playerShipInfo != null)
						{
							// Until the warp effect is fully visible (alpha 0.999), the ship is
							// nudged along the warp direction. After that it gets a velocity
							// change toward the encounter's player start location of half the
							// remaining distance per second, capped at 800.
							if (playerShipInfo.WarpObjectAlpha < 0.999f)
							{
								_rigidbody.AddForce(warpDir.normalized * 600f * Time.fixedDeltaTime);
							}
							else
							{
								Vector3 startLoc = Vector3.zero;
								if (PLEncounterManager.Instance.GetCPEI() != null)
								{
									startLoc = PLEncounterManager.Instance.GetCPEI().GetPlayerStartLoc();
								}
								Vector3 toStart = startLoc - _rigidbody.position;
								_rigidbody.AddForce(toStart.normalized * Mathf.Clamp(toStart.magnitude * 0.5f, 0f, 800f) * Time.fixedDeltaTime, ForceMode.VelocityChange);
							}
						}
					}
				}
				ShipInfo.HasShipTransformBeenSet = true;
			}
			// Broadcast cadence is every 0.2 s for AI ships and every 0.1 s otherwise. Copying the
			// sent state into the targets means that, if authority moves away, network following
			// starts from the last state sent.
			if ((AIControlled && Time.time > LastTransformUpdateTime + 0.2f) || (!AIControlled && Time.time > LastTransformUpdateTime + 0.1f))
			{
				if (MyRigidbody != null)
				{
					Quaternion rotation = MyRigidbody.rotation;
					Vector3 position = MyRigidbody.position;
					PLServer.Instance.SendUnreliableShipPositionUpdateToOthers(ShipInfo.ShipID, position, rotation, MyRigidbody.velocity, MyRigidbody.angularVelocity, Throttle, InertiaThrottle, ManeuverThrottle, IsBoosting);
					ShipInfo.HasShipTransformBeenSet = true;
					targetPos = position;
					targetRot = rotation;
					targetVel = MyRigidbody.velocity;
					targetAngVel = MyRigidbody.angularVelocity;
				}
				else
				{
					PLServer.Instance.SendUnreliableShipPositionUpdateToOthers(ShipInfo.ShipID, base.transform.position, base.transform.rotation, Vector3.zero, Vector3.zero, Throttle, InertiaThrottle, ManeuverThrottle, IsBoosting);
					targetPos = base.transform.position;
					targetRot = base.transform.rotation;
					targetVel = Vector3.zero;
					targetAngVel = Vector3.zero;
				}
				LastTransformUpdateTime = Time.time;
			}
			// With no controller and no AI, the throttles are zeroed so stale values are not
			// broadcast.
			if (controllerPlayer == null && !AIControlled)
			{
				Throttle = 0f;
				InertiaThrottle = 0f;
				ManeuverThrottle = 0f;
			}
			if (!ShipInfo.InWarp && (bool)PLServer.Instance)
			{
				if (controllerPlayer != null && controllerPlayer.IsBot)
				{
					// Bot pilots are flown by AIUpdate on the master client only; the input
					// vectors are cleared first so old pilot values do not show up in InputTorque.
					if (PhotonNetwork.isMasterClient)
					{
						InputTorque = Vector3.zero;
						InputTranslation = Vector3.zero;
						InputManueverTranslation = Vector3.zero;
						AIUpdate();
						aiFlying = true;
					}
				}
				else if (ControlEnabled && !PLNetworkManager.Instance.IsTyping && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive)
				{
					// Pilot input is read only when control is enabled, the player is not typing,
					// no main menus are open and the tab menu exists and is closed.
					float pitch = PLInput.GetVirtualAxis(PLInputBase.EInputActionName.PILOT_PITCH_RIGHT, PLInputBase.EInputActionName.PILOT_PITCH_LEFT, PLInputBase.EInputActionName.MOBILE_PILOT_PITCH);
					float maneuverHorizontal = PLInput.GetVirtualAxis(PLInputBase.EInputActionName.PILOT_MANEUVER_HORIZONTAL_RIGHT, PLInputBase.EInputActionName.PILOT_MANEUVER_HORIZONTAL_LEFT, PLInputBase.EInputActionName.MOBILE_PILOT_ROLL) + PLInput.GetAxis_Static("pilot_maneuver_horizontal");
					maneuverHorizontal = Mathf.Clamp(maneuverHorizontal, -1f, 1f);
					float yaw = PLInput.GetVirtualAxis(PLInputBase.EInputActionName.PILOT_YAW_RIGHT, PLInputBase.EInputActionName.PILOT_YAW_LEFT, PLInputBase.EInputActionName.MOBILE_PILOT_YAW);
					float maneuverX = PLInput.GetVirtualAxis(PLInputBase.EInputActionName.PILOT_MANEUVER_X_RIGHT, PLInputBase.EInputActionName.PILOT_MANEUVER_X_LEFT, PLInputBase.EInputActionName.MOBILE_PILOT_MANUEVER_X);
					float maneuverZ = PLInput.GetVirtualAxis(PLInputBase.EInputActionName.PILOT_MANEUVER_Z_RIGHT, PLInputBase.EInputActionName.PILOT_MANEUVER_Z_LEFT, PLInputBase.EInputActionName.MOBILE_PILOT_MANUEVER_Z);
					float maneuverY = PLInput.GetVirtualAxis(PLInputBase.EInputActionName.PILOT_MANEUVER_Y_UP, PLInputBase.EInputActionName.PILOT_MANEUVER_Y_DOWN, PLInputBase.EInputActionName.MOBILE_PILOT_MANUEVER_Y);
					// Translation terms below multiply by this factor three times, so boosting
					// scales maneuver force by 1.32³ ≈ 2.30, while torque scales by only 1.32.
					float boostScale = (IsBoosting ? 1.32f : 1f);
					// Under the reflection flip, pitch, lateral, yaw and vertical inputs are
					// inverted; the forward and horizontal maneuver axes are not.
					if ((bool)PLServer.Instance && (bool)PLServer.Instance.IsReflection_FlipIsActiveLocal)
					{
						pitch *= -1f;
						maneuverX *= -1f;
						yaw *= -1f;
						maneuverY *= -1f;
					}
					// Each component is a dot product between a ship axis and a camera axis.
					// Torque with the opposite sign drives these toward zero, which turns the ship
					// to match the camera in automatic mode.
					Vector3 cameraAlignment = new Vector3(Vector3.Dot(_transform.forward, PLCameraSystem.GetACamera().transform.right), Vector3.Dot(_transform.up, PLCameraSystem.GetACamera().transform.forward), Vector3.Dot(_transform.right, PLCameraSystem.GetACamera().transform.up));
					float throttleAxis = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.PILOT_THROTTLE, false);
					// A valid throttle axis sets Throttle directly. Otherwise, mode 0 clears
					// Throttle every step, so it only stays non-zero while a button holds it, and
					// the reported inertia and maneuver throttles are reset.
					if (PLInput.Instance.IsAxisEnabledAndValid(PLInputBase.EInputActionName.PILOT_THROTTLE))
					{
						Throttle = throttleAxis;
					}
					else
					{
						if (ShipInfo.FlightThrustMode == 0)
						{
							Throttle = 0f;
						}
						InertiaThrottle = 0f;
						ManeuverThrottle = 0f;
					}
					InputTorque = Vector3.zero;
					InputTranslation = Vector3.zero;
					InputManueverTranslation = Vector3.zero;
					InputManueverTranslation += _transform.forward * maneuverZ * m_OtherTranslationForceScale * ShipInfo.MyStats.ManeuverThrustOutputCurrent * boostScale * boostScale * boostScale * ShipInfo.EngineeringSystem.GetHealthRatio();
					InputManueverTranslation += _transform.right * maneuverX * m_OtherTranslationForceScale * ShipInfo.MyStats.ManeuverThrustOutputCurrent * boostScale * boostScale * boostScale * ShipInfo.EngineeringSystem.GetHealthRatio();
					InputManueverTranslation += _transform.up * maneuverY * m_OtherTranslationForceScale * ShipInfo.MyStats.ManeuverThrustOutputCurrent * boostScale * boostScale * boostScale * ShipInfo.EngineeringSystem.GetHealthRatio();
					ManeuverThrottle = Mathf.Clamp01(Mathf.Abs(maneuverZ) + Mathf.Abs(maneuverX) + Mathf.Abs(maneuverY));
					// In maneuver mode the rotation axes become translation. Subtracting maneuverZ
					// cancels what was already added along forward, so the net forward input
					// equals maneuverHorizontal. For example, maneuverZ 0.5 and horizontal 1 give
					// 0.5 + (1 − 0.5) = 1; the right axis works the same way with pitch.
					if (((PLInputBase)PLInput.Instance).GetButton(PLInputBase.EInputActionName.PILOT_MANEUVER_MODE))
					{
						InputManueverTranslation += _transform.forward * (maneuverHorizontal - maneuverZ) * m_OtherTranslationForceScale * ShipInfo.MyStats.ManeuverThrustOutputCurrent * boostScale * boostScale * boostScale * ShipInfo.EngineeringSystem.GetHealthRatio();
						InputManueverTranslation += _transform.right * (pitch - maneuverX) * m_OtherTranslationForceScale * ShipInfo.MyStats.ManeuverThrustOutputCurrent * boostScale * boostScale * boostScale * ShipInfo.EngineeringSystem.GetHealthRatio();
						float flipSign = 1f;
						if ((bool)PLServer.Instance && (bool)PLServer.Instance.IsReflection_FlipIsActiveLocal)
						{
							flipSign = -1f;
						}
						InputManueverTranslation += _transform.up * (yaw - maneuverY) * flipSign * boostScale * boostScale * boostScale * m_OtherTranslationForceScale * ShipInfo.MyStats.ManeuverThrustOutputCurrent * ShipInfo.EngineeringSystem.GetHealthRatio();
						ManeuverThrottle = Mathf.Clamp01(ManeuverThrottle + Mathf.Abs(maneuverHorizontal) + Mathf.Abs(pitch) + Mathf.Abs(yaw));
						// In automatic mode the ship still turns toward the camera while
						// translating, once 1 s has passed since warp.
						if (!m_ManualMode && TimeSinceWarp > 1f)
						{
							InputTorque += _transform.up * cameraAlignment.x * -1f * ShipInfo.EngineeringSystem.GetHealthRatio();
							InputTorque += _transform.right * cameraAlignment.y * -1f * ShipInfo.EngineeringSystem.GetHealthRatio();
							InputTorque += _transform.forward * cameraAlignment.z * -1f * ShipInfo.EngineeringSystem.GetHealthRatio();
							_rigidbody.AddTorque(InputTorque * rotationSpeed * boostScale);
						}
					}
					else
					{
						// The yaw axis drives torque about the ship's forward axis and the pitch
						// axis about its up axis; the right-axis term comes from the horizontal
						// axis in manual mode, or from camera alignment otherwise.
						InputTorque += _transform.forward * yaw * -1f * ShipInfo.EngineeringSystem.GetHealthRatio();
						InputTorque += _transform.up * pitch * ShipInfo.EngineeringSystem.GetHealthRatio();
						if (m_ManualMode)
						{
							InputTorque += _transform.right * maneuverHorizontal * ShipInfo.EngineeringSystem.GetHealthRatio();
						}
						else
						{
							InputTorque += _transform.right * cameraAlignment.y * -1f * ShipInfo.EngineeringSystem.GetHealthRatio();
						}
						if (TimeSinceWarp > 1f)
						{
							_rigidbody.AddTorque(InputTorque * rotationSpeed * boostScale);
						}
						_rigidbody.AddForce(InputTranslation * boostScale * boostScale);
					}
					// Mode 0 snaps Throttle to ±1 while a button is held; mode 1 ramps it by the
					// step time. In automatic mode the horizontal axis beyond ±0.1 acts as
					// throttle when neither button is held.
					if (((PLInputBase)PLInput.Instance).GetButton(PLInputBase.EInputActionName.PILOT_DECELERATE))
					{
						if (ShipInfo.FlightThrustMode == 0)
						{
							Throttle = -1f;
						}
						else
						{
							Throttle -= Time.deltaTime;
						}
					}
					else if (((PLInputBase)PLInput.Instance).GetButton(PLInputBase.EInputActionName.PILOT_ACCELERATE))
					{
						if (ShipInfo.FlightThrustMode == 0)
						{
							Throttle = 1f;
						}
						else
						{
							Throttle += Time.deltaTime;
						}
					}
					else if (!m_ManualMode && maneuverHorizontal < -0.1f)
					{
						if (ShipInfo.FlightThrustMode == 0)
						{
							Throttle = -1f;
						}
						else
						{
							Throttle -= Time.deltaTime;
						}
					}
					else if (!m_ManualMode && maneuverHorizontal > 0.1f)
					{
						if (ShipInfo.FlightThrustMode == 0)
						{
							Throttle = 1f;
						}
						else
						{
							Throttle += Time.deltaTime;
						}
					}
					// Mode 0 keeps the throttle at −1, 0 or 1: 0.3 becomes 1 and 0.15 becomes 0.
					if (ShipInfo.FlightThrustMode == 0)
					{
						if (Mathf.Abs(Throttle) > 0.2f)
						{
							Throttle = Mathf.Sign(Throttle);
						}
						else
						{
							Throttle = 0f;
						}
					}
					if (ShipInfo.ReverseThrustEnabled)
					{
						Throttle = Mathf.Clamp(Throttle, -1f, 1f);
					}
					else
					{
						// Without reverse thrust, negative throttle replaces all maneuver
						// translation with a backward push scaled by boostScale², reports it as
						// maneuver throttle, and clamps Throttle to 0.
						if (Throttle < 0f)
						{
							InputManueverTranslation = _transform.forward * Throttle * m_OtherTranslationForceScale * boostScale * boostScale * ShipInfo.MyStats.ManeuverThrustOutputCurrent * ShipInfo.EngineeringSystem.GetHealthRatio();
							ManeuverThrottle = -Throttle;
						}
						Throttle = Mathf.Clamp(Throttle, 0f, 1f);
					}
					// Boost starts with throttle above half when the fly-to-node button is held,
					// or, if the double-tap option is set, when throttle rises above half within
					// 0.2 s of last dropping below it. It also needs Boost above 0.2 and no LC
					// chair instance.
					if (Mathf.Abs(Throttle) > 0.5f)
					{
						bool startBoost = false;
						if (((PLInputBase)PLInput.Instance).GetButton(PLInputBase.EInputActionName.PILOT_FLY_TO_NODE))
						{
							startBoost = true;
						}
						if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("BoostDoubleTapEnabled") == bool.TrueString && !ThrottleFlipped_CachedCurValue)
						{
							ThrottleFlipped_CachedCurValue = true;
							if (Time.fixedTime - LastThrottleFlippedTime < 0.2f)
							{
								startBoost = true;
							}
							LastThrottleFlippedTime = Time.fixedTime;
						}
						if (startBoost && Boost > 0.2f && PLLCChair.Instance == null)
						{
							IsBoosting = true;
							LastBoostStartFixedTime = Time.fixedTime;
						}
					}
					else if (ThrottleFlipped_CachedCurValue)
					{
						ThrottleFlipped_CachedCurValue = false;
						LastThrottleFlippedTime = Time.fixedTime;
					}
					// Same boost start rule for maneuver throttle, except the double tap is not
					// gated by the option.
					if (Mathf.Abs(ManeuverThrottle) > 0.5f)
					{
						bool startManeuverBoost = false;
						if (((PLInputBase)PLInput.Instance).GetButton(PLInputBase.EInputActionName.PILOT_FLY_TO_NODE))
						{
							startManeuverBoost = true;
						}
						if (!ManeuverThrottleFlipped_CachedCurValue)
						{
							ManeuverThrottleFlipped_CachedCurValue = true;
							if (Time.fixedTime - LastManeuverThrottleFlippedTime < 0.2f && Boost > 0.2f && PLLCChair.Instance == null)
							{
								startManeuverBoost = true;
							}
							LastManeuverThrottleFlippedTime = Time.fixedTime;
						}
						if (startManeuverBoost && Boost > 0.2f && PLLCChair.Instance == null)
						{
							IsBoosting = true;
							LastBoostStartFixedTime = Time.fixedTime;
						}
					}
					else if (ManeuverThrottleFlipped_CachedCurValue)
					{
						ManeuverThrottleFlipped_CachedCurValue = false;
						LastManeuverThrottleFlippedTime = Time.fixedTime;
					}
					// Boost ends when energy runs out, or when both throttles are near zero after
					// the 0.2 s grace period.
					if (IsBoosting)
					{
						if (Boost <= 0f)
						{
							IsBoosting = false;
						}
						if (Mathf.Abs(Throttle) <= 0.01f && Mathf.Abs(ManeuverThrottle) <= 0.01f && Time.fixedTime - LastBoostStartFixedTime > 0.2f)
						{
							IsBoosting = false;
						}
					}
					InertiaThrottle = Mathf.Clamp01(InputTorque.magnitude);
					// Soft cap on forward thrust. Output 2 gives 2 − 0.25 = 1.75, then 1.75 −
					// 0.575 = 1.175; output 0.8 gives 0.8 − 0.1 = 0.7. Boosting then adds 0.5, or
					// only 0.15 on the abyss player ship.
					float forwardThrust = ShipInfo.MyStats.ThrustOutputCurrent;
					forwardThrust -= Mathf.Clamp((forwardThrust - 1f) * 0.25f, 0f, float.MaxValue);
					forwardThrust -= Mathf.Clamp((forwardThrust - 0.6f) * 0.5f, 0f, float.MaxValue);
					if (IsBoosting)
					{
						float boostBonus = 0.5f;
						if (ShipInfo.ShipTypeID == EShipType.E_ABYSS_PLAYERSHIP)
						{
							boostBonus = 0.15f;
						}
						forwardThrust += boostBonus;
					}
					InputTranslation += _transform.forward * m_ForwardTranslationForceScale * forwardThrust * Throttle;
					_rigidbody.AddForce(InputTranslation + InputManueverTranslation);
				}
				else if (ShipInfo.GetCurrentShipControllerPlayerID() == -1 && AIControlled && PhotonNetwork.isMasterClient)
				{
					// The master client flies uncontrolled AI ships the same way it flies bots.
					InputTorque = Vector3.zero;
					InputTranslation = Vector3.zero;
					InputManueverTranslation = Vector3.zero;
					AIUpdate();
					aiFlying = true;
				}
			}
		}
		if (ShipInfo != null && ShipInfo.MyFlightAI != null)
		{
			// The flight AI stays enabled only while AIUpdate actually ran this step on the master
			// client.
			ShipInfo.FlightAIEnabled = aiFlying && PhotonNetwork.isMasterClient;
		}
	}

	private void NetworkedShipMovement()
	{
		Debug_LastNetworkedShipPosTime = Time.time;
		if (MyRigidbody == null)
		{
			return;
		}
		Vector3 offset = targetPos - MyRigidbody.position;
		float distance = offset.magnitude;
		// Nothing is corrected until at least one networked update for this ship has arrived.
		if (!PLServer.Instance || !PLServer.Instance.LastShipUpdateRecieveTime.ContainsKey(ShipInfo.ShipID))
		{
			return;
		}
		// A hard snap happens when the ship is 100+ units away, more than 25° off, or on the first
		// update. Outside the first update, the error must last more than 0.2 s in a row.
		// Colliders act as triggers and the body is kinematic only while the pose is written.
		if (distance >= 100f || Quaternion.Angle(targetRot, _transform.rotation) > 25f || firstUpdate)
		{
			TimeOutOfBounds += Time.fixedDeltaTime;
			if (TimeOutOfBounds > 0.2f || firstUpdate)
			{
				TimeOutOfBounds = 0f;
				Collider[] exteriorColliders = ExteriorColliders;
				foreach (Collider collider in exteriorColliders)
				{
					if (collider != null)
					{
						collider.isTrigger = true;
					}
				}
				_rigidbody.isKinematic = true;
				_rigidbody.position = targetPos;
				_rigidbody.rotation = targetRot;
				_rigidbody.velocity = targetVel;
				_rigidbody.angularVelocity = targetAngVel;
				_rigidbody.isKinematic = false;
				Collider[] exteriorColliders2 = ExteriorColliders;
				foreach (Collider collider2 in exteriorColliders2)
				{
					if (collider2 != null)
					{
						collider2.isTrigger = false;
					}
				}
				if ((bool)PLNetworkManager.Instance.IsInternalBuild)
				{
					Debug.Log("ship repositioning");
				}
				firstUpdate = false;
			}
		}
		else
		{
			// Resetting here means only continuous time out of bounds counts toward a snap.
			TimeOutOfBounds = 0f;
		}
		// Extra pull speed toward the target grows with the square of distance up to 20 units: 2
		// units gives 0.8, 10 gives 20, and 20 or more gives 80. It is smoothed at 5/s so the pull
		// does not jump.
		float targetVelScale = 80f * Mathf.Pow(Mathf.Clamp01(distance * 0.05f), 2f);
		LerpedVelScale = Mathf.Lerp(LerpedVelScale, targetVelScale, Time.fixedDeltaTime * 5f);
		Vector3 positionCorrection = offset.normalized * LerpedVelScale;
		// Staler data decays the error faster: a 400 ms delay gives rate 2, and 1200 ms or more
		// gives the maximum of 4.
		float errorDecayRate = 1f + Mathf.Clamp((float)lastMsFromServerDiffTime * 0.0025f, 0f, 3f);
		RelativePositionError = Vector3.Lerp(RelativePositionError, Vector3.zero, Time.fixedDeltaTime * errorDecayRate);
		RotationError = Quaternion.Lerp(RotationError, Quaternion.identity, Time.fixedDeltaTime * errorDecayRate);
		// Staler data applies less error correction: 200 ms gives 0.8, and 800 ms or more gives
		// the minimum of 0.2.
		float errorCorrectionRate = 1f - Mathf.Clamp((float)lastMsFromServerDiffTime * 0.001f, 0f, 0.8f);
		// Converts the local-frame position error back to world space with the current rotation
		// and doubles it, then scales it by freshness.
		Vector3 positionErrorCorrection = _rigidbody.rotation * RelativePositionError * 2f * errorCorrectionRate;
		Quaternion rotationDelta = targetRot * Quaternion.Inverse(base.transform.rotation);
		// Overshoots the measured rotation error by 2 × rate, adds the remaining turn to
		// targetRot, and converts the result into an angular velocity in radians per second.
		Quaternion correctedRotation = Quaternion.LerpUnclamped(Quaternion.identity, RotationError, 2f * errorCorrectionRate) * rotationDelta;
		correctedRotation.Normalize();
		correctedRotation.ToAngleAxis(out var angle, out var axis);
		Vector3 angularCorrection = axis * angle * ((float)Math.PI / 180f);
		smoothErrorCorrectionRate = Mathf.Lerp(smoothErrorCorrectionRate, errorCorrectionRate, Time.fixedDeltaTime * 4f);
		float lerpRate = 1f;
		lerpRate += smoothErrorCorrectionRate * 3f;
		// Blend rate is step × (1 + 3 × smoothed rate): about 0.08 per step at 50 Hz with fresh
		// data, and 0.032 with very stale data.
		_rigidbody.velocity = Vector3.Lerp(_rigidbody.velocity, targetVel + positionCorrection + positionErrorCorrection, Time.fixedDeltaTime * lerpRate);
		_rigidbody.angularVelocity = Vector3.Lerp(_rigidbody.angularVelocity, targetAngVel + angularCorrection, Time.fixedDeltaTime * lerpRate);
	}

	/// <summary>
	/// Line cast on layer 0 only. A hit pushes opposite the offset, in proportion to how far the
	/// hit is short of the full length. For example, length 100 with a hit at 25 gives 0.75 × 950 =
	/// 712.5, times (1 + BoostedForceAmtForCollisionAvoidance).
	/// </summary>
	private void HandleLineCastForCollisionSpheres(Vector3 offset)
	{
		RaycastHit hitInfo = default(RaycastHit);
		float length = offset.magnitude;
		if (Physics.Linecast(base.transform.position, base.transform.position + offset, out hitInfo, 1))
		{
			// These NaN checks only log; the push is still added.
			if (float.IsNaN(hitInfo.normal.x) || float.IsNaN(hitInfo.normal.y) || float.IsNaN(hitInfo.normal.z))
			{
				Debug.Log("hitInfo.normal is NaN");
			}
			if (float.IsNaN(hitInfo.point.x) || float.IsNaN(hitInfo.point.y) || float.IsNaN(hitInfo.point.z))
			{
				Debug.Log("hitInfo.point is NaN");
			}
			float scale = 1f;
			Vector3 pushDir = -offset.normalized;
			CollisionAvoidanceVectorSmoothed += pushDir * 950f * (1f + BoostedForceAmtForCollisionAvoidance) * scale * ((length - Vector3.Magnitude(hitInfo.point - base.transform.position)) / length);
		}
	}

	private void UpdateCollisionAvoidanceSphere()
	{
		if (MyRigidbody == null)
		{
			return;
		}
		float baseRadius = 10f + ExtraLargeCollisionSphereBaseRadius;
		// The probe reaches further ahead with speed: at speed 20 with base radius 10, the probe
		// direction is scaled by 70, the velocity is added on top, and 2 units of random jitter
		// are added.
		LastCollisionSphereOffset = CollisionSphereVectors[CollisionSphereVectorIndex] * (baseRadius + MyRigidbody.velocity.magnitude * 3f) + MyRigidbody.velocity;
		LastCollisionSphereOffset += UnityEngine.Random.onUnitSphere * 2f;
		HandleLineCastForCollisionSpheres(LastCollisionSphereOffset);
		// The second cast in a random direction adds coverage between the fixed probes.
		HandleLineCastForCollisionSpheres(UnityEngine.Random.onUnitSphere * (baseRadius + MyRigidbody.velocity.magnitude * 3f) + MyRigidbody.velocity);
		CollisionSphereVectorIndex++;
		CollisionSphereVectorIndex %= CollisionSphereVectors.Length;
	}

	/// <summary>
	/// Applies roll torque only, using the dot of the body's right axis with the target up vector.
	/// It returns the unscaled torque, or zero for a null body.
	/// </summary>
	public static Vector3 RotateRigidbodyWithTorque_RollOnly(Rigidbody inRigidbody, Quaternion targetRot, float ForceScale)
	{
		if (inRigidbody != null)
		{
			Vector3 forward = targetRot * Vector3.forward;
			Vector3 up = targetRot * Vector3.up;
			forward.Normalize();
			up.Normalize();
			float yaw = 0f;
			float pitch = 0f;
			float roll = Vector3.Dot(inRigidbody.transform.right, up);
			Vector3 torque = inRigidbody.transform.up * yaw + inRigidbody.transform.right * -pitch + inRigidbody.transform.forward * -roll;
			inRigidbody.AddTorque(torque * ForceScale);
			return torque;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Yaw and pitch come from dots of the target forward with the body's right and up axes; these
	/// reach zero when the body faces the target. Roll is left at zero.
	/// </summary>
	public static Vector3 RotateRigidbodyWithTorque_WithoutRoll(Rigidbody inRigidbody, Quaternion targetRot, float ForceScale)
	{
		if (inRigidbody != null)
		{
			Vector3 forward = targetRot * Vector3.forward;
			Vector3 up = targetRot * Vector3.up;
			forward.Normalize();
			up.Normalize();
			float yaw = Vector3.Dot(forward, inRigidbody.transform.right);
			float pitch = Vector3.Dot(forward, inRigidbody.transform.up);
			float roll = 0f;
			Vector3 torque = inRigidbody.transform.up * yaw + inRigidbody.transform.right * -pitch + inRigidbody.transform.forward * -roll;
			inRigidbody.AddTorque(torque * ForceScale);
			return torque;
		}
		return Vector3.zero;
	}

	private void OnDrawGizmos()
	{
		// Gizmos are drawn only in play mode: rings around the nearest path node and a yellow line
		// along the latest avoidance probe.
		if (!Application.isPlaying)
		{
			return;
		}
		if (CurrentNode != null)
		{
			Gizmos.DrawWireSphere(CurrentNode.Position, 20f);
			Gizmos.DrawWireSphere(CurrentNode.Position, 40f);
		}
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(base.transform.position, base.transform.position + LastCollisionSphereOffset);
		Gizmos.color = Color.white;
	}

	private void UpdateDirCollisionAvoidance()
	{
		// Skipped while a race exists but has not started.
		if (ShipInfo.CurrentRace == null || ShipInfo.CurrentRace.InProgress)
		{
			float speed = MyRigidbody.velocity.magnitude;
			Vector3 dir = ShipInfo.Exterior.transform.forward;
			Vector3 point = ShipInfo.Exterior.transform.position + UnityEngine.Random.onUnitSphere * 4f;
			Vector3 from = point;
			RaycastHit hitInfo = default(RaycastHit);
			int layerMask = 1;
			// Predicts three 1 s steps: the heading is rotated by one second of angular velocity
			// (radians to degrees via 57.29578), then the point moves by velocity plus 0.6 × speed
			// along the heading. The first blocked segment adds 0.12 to the override factor and
			// ends the loop.
			for (int i = 0; i < 3; i++)
			{
				dir = Quaternion.Euler(ShipInfo.ExteriorRigidbody.angularVelocity * 57.29578f) * dir;
				dir.Normalize();
				point += ShipInfo.ExteriorRigidbody.velocity * 1f;
				point += dir * speed * 0.6f;
				Debug.DrawLine(from, point, Color.white);
				if (Physics.Linecast(from, point, out hitInfo, layerMask))
				{
					AI_CollisionAvoidance_OverrideFactor += AI_LastAvoidanceRayRaycastDelayMin * 6f;
					break;
				}
				from = point;
			}
			AI_CurrentAvoidanceRayCalcIndex++;
			if (AI_CurrentAvoidanceRayCalcIndex >= 9)
			{
				AI_CurrentAvoidanceRayCalcIndex = 0;
			}
		}
	}

	public float CalculateOverallDangerLevelOfPos(Vector3 pos)
	{
		float projectileDanger = 0f;
		float beamDanger = 0f;
		if (PLServer.Instance == null || ShipInfo == null)
		{
			return 0f;
		}
		float range = 400f;
		// AI ships look for threats within 200 units instead of 400.
		if (ShipInfo.AIControlled)
		{
			range = 200f;
		}
		// For non-player ships this scan runs on about half the calls at random; on the rest the
		// danger is 0.
		if (ShipInfo.GetIsPlayerShip() || UnityEngine.Random.value < 0.5f)
		{
			foreach (PLProjectile activeProjectile in PLServer.Instance.m_ActiveProjectiles)
			{
				if (!(activeProjectile != null) || activeProjectile.OwnerShipID == ShipInfo.ShipID || activeProjectile.MissileFlag)
				{
					continue;
				}
				float sqDist = Vector3.SqrMagnitude(activeProjectile.transform.position - pos);
				if (!(sqDist < range * range))
				{
					continue;
				}
				float dist = Mathf.Sqrt(sqDist);
				// Projectile danger falls off linearly and is weighted by how directly the
				// projectile heads at the point. For range 400, distance 100 and damage 50: 0.75 ×
				// 50 = 37.5 when heading straight in, 0 when moving sideways. A projectile moving
				// away scores below zero and is clamped to 0.
				float danger = (range - dist) / range;
				danger *= activeProjectile.Damage;
				if (dist > 5f && (bool)activeProjectile._rigidbody)
				{
					Vector3 toPos = (pos - activeProjectile.transform.position).normalized;
					danger *= Vector3.Dot(toPos, activeProjectile._rigidbody.velocity.normalized);
				}
				projectileDanger += Mathf.Clamp(danger, 0f, float.MaxValue);
			}
			foreach (PLDodgeableBeamInfo beam in PLDodgeableBeamInfo.All)
			{
				if (beam != null && beam.Active && beam.FireLoc != null && beam.Team != ShipInfo.TeamID)
				{
					// Enemy beams add full DPS inside their radius and 20% of it within twice the
					// radius (4 × radius² in squared terms).
					float beamSqDist = PLGlobal.ClosestSqDistBetweenSegmentAndPoint(beam.FireLoc.position, beam.FireLoc.position + beam.FireLoc.forward * beam.Distance, pos);
					if (beamSqDist < beam.Radius * beam.Radius)
					{
						beamDanger += beam.DPS;
					}
					else if (beamSqDist < beam.Radius * beam.Radius * 4f)
					{
						beamDanger += beam.DPS * 0.2f;
					}
				}
			}
		}
		return projectileDanger + beamDanger;
	}

	private void UpdateBoostAI()
	{
		if (BoostAIActions.Count == 0)
		{
			straightFor = new BoostAIStraight(reversed: false);
			straightBack = new BoostAIStraight(reversed: true);
			maintain = new BoostAIMaintain();
			BoostAIActions.Add(maintain);
			BoostAIActions.Add(straightFor);
			BoostAIActions.Add(straightBack);
			BoostAIActions.Add(new BoostAIDirection(Vector3.up));
			BoostAIActions.Add(new BoostAIDirection(Vector3.down));
			BoostAIActions.Add(new BoostAIDirection(Vector3.left));
			BoostAIActions.Add(new BoostAIDirection(Vector3.right));
		}
		// An empty tank or an expired 0.6 s window clears the current action. The tank-empty case
		// and IsBoosting = false come before picking, so a newly picked action only steers from
		// the next call.
		if (Boost <= 0f)
		{
			CurrentBoostAIAction = null;
		}
		if (CurrentBoostAIAction != null && !CurrentBoostAIAction.CurrentlyActive())
		{
			CurrentBoostAIAction = null;
		}
		if (CurrentBoostAIAction == null)
		{
			IsBoosting = false;
			PickNewCurrentBoostAIAction();
		}
		else
		{
			CurrentBoostAIAction.UpdateAction(this, GetBoostForceScaleBasedOnContext());
		}
	}

	private float GetBoostForceScaleBasedOnContext()
	{
		// Force scale is 1.4 for a bot on the player ship, 1.2 for a bot on any other PLShipInfo,
		// and 0.85 otherwise.
		if (ShipInfo != null)
		{
			PLShipInfo playerShipInfo = ShipInfo as PLShipInfo;
			if (playerShipInfo != null)
			{
				PLPlayer controllerPlayer = PLServer.Instance.GetPlayerFromPlayerID(playerShipInfo.GetCurrentShipControllerPlayerID());
				if (controllerPlayer != null && controllerPlayer.IsBot)
				{
					if (playerShipInfo.GetIsPlayerShip())
					{
						return 1.4f;
					}
					return 1.2f;
				}
			}
		}
		return 0.85f;
	}

	private void ConsiderBoostAction(BoostAIAction action, float minBoostToConsiderThisAction = 0.75f)
	{
		// Only considered with no current action and enough boost (0.75 by default). The action is
		// taken when its danger is under 5, or under 1.1 × the danger of staying put.
		if (action != null && Boost > minBoostToConsiderThisAction && CurrentBoostAIAction == null)
		{
			float maintainDanger = maintain.GetDanger(this);
			float actionDanger = action.GetDanger(this);
			if (actionDanger < 5f || actionDanger < maintainDanger * 1.1f)
			{
				CurrentBoostAIAction = action;
				CurrentBoostAIAction.StartAction();
			}
		}
	}

	private void PickNewCurrentBoostAIAction()
	{
		// The lowest-danger action wins; ties keep the earlier one, and maintain is first in the
		// list. The choice is dropped when every score is under 10, when scores differ by less
		// than 5% of the highest, or when all are above 500000, which includes all actions being
		// blocked.
		if (Boost < 0.25f || !ShipInfo.ConsiderBoostActions)
		{
			CurrentBoostAIAction = null;
			return;
		}
		BoostAIAction bestAction = null;
		float minDanger = float.MaxValue;
		float maxDanger = float.MinValue;
		foreach (BoostAIAction action in BoostAIActions)
		{
			float danger = action.GetDanger(this);
			if (danger < minDanger)
			{
				bestAction = action;
				minDanger = danger;
			}
			if (danger > maxDanger)
			{
				maxDanger = danger;
			}
		}
		if (maxDanger < 10f)
		{
			bestAction = null;
		}
		if (Mathf.Abs(minDanger - maxDanger) < maxDanger * 0.05f)
		{
			bestAction = null;
		}
		if (minDanger > 500000f)
		{
			bestAction = null;
		}
		// Picking maintain holds the ship for 0.6 s with IsBoosting off. For example, scores of
		// maintain 100, up 20 and the rest 100 have a spread of 80, well above 5% of 100, so the
		// up action is chosen.
		CurrentBoostAIAction = bestAction;
		if (CurrentBoostAIAction != null)
		{
			CurrentBoostAIAction.StartAction();
		}
	}

	private void AIUpdate()
	{
		// Does nothing while the game is paused (time scale 0).
		if (Time.timeScale == 0f)
		{
			return;
		}
		InertiaThrottle = 0f;
		if (_rigidbody == null)
		{
			AI_Throttle = 0f;
			return;
		}
		if (Time.time - AI_LastAvoidanceRayRaycastFixedTime > AI_LastAvoidanceRayRaycastDelayMin)
		{
			AI_LastAvoidanceRayRaycastFixedTime = Time.time;
			UpdateDirCollisionAvoidance();
		}
		foreach (PLProximityMine proximityMine in ProximityMines)
		{
			if (!(proximityMine != null) || proximityMine.Exploded)
			{
				continue;
			}
			float mineSqDist = (ShipInfo.Exterior.transform.position - proximityMine.transform.position).sqrMagnitude;
			Vector3 awayFromMine = (ShipInfo.Exterior.transform.position - proximityMine.transform.position).normalized;
			// Squared-distance ratio under 4 means within twice the mine range. Closer mines raise
			// the override factor faster, while the escape direction leans 40% toward
			// away-from-mine and AI_Throttle drifts toward it.
			float mineRatio = mineSqDist / (proximityMine.Range * proximityMine.Range);
			if (mineRatio < 4f)
			{
				AI_CollisionAvoidance_OverrideFactor += Time.fixedDeltaTime * (4f - mineRatio);
				AI_CollisionAvoidance_NewVelocity = Vector3.Lerp(AI_CollisionAvoidance_NewVelocity, awayFromMine, 0.4f);
				AI_Throttle = Mathf.Lerp(AI_Throttle, Vector3.Dot(AI_CollisionAvoidance_NewVelocity, ShipInfo.Exterior.transform.forward), Time.fixedDeltaTime);
			}
		}
		foreach (PLNullpoint nullpoint in PLNullpoint.All)
		{
			if (nullpoint != null)
			{
				float nullpointSqDist = (ShipInfo.Exterior.transform.position - nullpoint.transform.position).sqrMagnitude;
				Vector3 awayFromNullpoint = (ShipInfo.Exterior.transform.position - nullpoint.transform.position).normalized;
				// Same rule as for mines, with a fixed squared distance: a ratio under 4 means
				// within 660 units of the nullpoint.
				float nullpointRatio = nullpointSqDist / 108900f;
				if (nullpointRatio < 4f)
				{
					AI_CollisionAvoidance_OverrideFactor += Time.fixedDeltaTime * (4f - nullpointRatio);
					AI_CollisionAvoidance_NewVelocity = Vector3.Lerp(AI_CollisionAvoidance_NewVelocity, awayFromNullpoint, 0.4f);
					AI_Throttle = Mathf.Lerp(AI_Throttle, Vector3.Dot(AI_CollisionAvoidance_NewVelocity, ShipInfo.Exterior.transform.forward), Time.fixedDeltaTime);
				}
			}
		}
		foreach (PLSpaceHeatVolume heatVolume in PLSpaceHeatVolume.All)
		{
			// Heat volumes count only while hot (HeatScale above 0.5) and only if this ship is in
			// their nearby list.
			if (heatVolume != null && heatVolume.HeatScale > 0.5f)
			{
				foreach (PLShipInfoBase nearbyShip in heatVolume.NearbyShips)
				{
					if (nearbyShip == ShipInfo)
					{
						float heatSqDist = (ShipInfo.Exterior.transform.position - heatVolume.transform.position).sqrMagnitude;
						Vector3 awayFromHeat = (ShipInfo.Exterior.transform.position - heatVolume.transform.position).normalized;
						float radius = heatVolume.GetRadius();
						float heatRatio = heatSqDist / (radius * radius);
						if (heatRatio < 4f)
						{
							AI_CollisionAvoidance_OverrideFactor += Time.fixedDeltaTime * (4f - heatRatio);
							AI_CollisionAvoidance_NewVelocity = Vector3.Lerp(AI_CollisionAvoidance_NewVelocity, awayFromHeat, 0.4f);
							AI_Throttle = Mathf.Lerp(AI_Throttle, Vector3.Dot(AI_CollisionAvoidance_NewVelocity, ShipInfo.Exterior.transform.forward), Time.fixedDeltaTime);
						}
					}
				}
			}
		}
		// Discharge enlarges the personal space around the ship: 75 units plus 150 ×
		// DischargeAmount.
		float avoidRadius = 75f;
		avoidRadius += ShipInfo.DischargeAmount * 150f;
		foreach (PLShipInfoBase otherShip in PLEncounterManager.Instance.AllShips.Values)
		{
			if (otherShip != null && otherShip.Exterior != null && otherShip != ShipInfo)
			{
				float shipSqDist = (ShipInfo.Exterior.transform.position - otherShip.Exterior.transform.position).sqrMagnitude;
				if (shipSqDist < avoidRadius * avoidRadius)
				{
					Vector3 awayFromShip = (ShipInfo.Exterior.transform.position - otherShip.Exterior.transform.position).normalized;
					float distRatio = Mathf.Sqrt(shipSqDist) / avoidRadius;
					// Push grows as (1 − d/r)², plus 0.25 × discharge. For radius 75 and distance
					// 30: 0.6² = 0.36, so 108 is added along away-from-ship in each step.
					float push = Mathf.Pow(1f - Mathf.Clamp01(distRatio), 2f);
					push += ShipInfo.DischargeAmount * 0.25f;
					CollisionAvoidanceVectorSmoothed += 300f * awayFromShip * push;
				}
			}
		}
		// Pulls the override factor back toward zero by the step fraction each step.
		AI_CollisionAvoidance_OverrideFactor = Mathf.Lerp(AI_CollisionAvoidance_OverrideFactor, 0f, Time.fixedDeltaTime);
		if (EnableBoostAI)
		{
			UpdateBoostAI();
		}
		ManeuverThrottle = AI_Manuever.magnitude;
		Quaternion targetRotation = AI_TargetRot;
		float throttleAI;
		// A player ship with no target ship and a priority outside this list gets zero throttle.
		if (ShipInfo.TargetShip_ForAI == null && ShipInfo.GetIsPlayerShip() && ShipInfo.MyFlightAI.CurrentPriorityType != BLPilotAI.PriorityType.Field25 && ShipInfo.MyFlightAI.CurrentPriorityType != BLPilotAI.PriorityType.Field29 && ShipInfo.MyFlightAI.CurrentPriorityType != BLPilotAI.PriorityType.Field24 && ShipInfo.MyFlightAI.CurrentPriorityType != BLPilotAI.PriorityType.GatherTreasureThenEscape && ShipInfo.MyFlightAI.CurrentPriorityType != BLPilotAI.PriorityType.Field21)
		{
			throttleAI = 0f;
		}
		else
		{
			throttleAI = AI_Throttle;
		}
		// Outside races, a blocked line of sight to the target switches to path following; a clear
		// view or a race uses direct steering and discards the path.
		if (ShipInfo.CurrentRace == null && AITarget != null && Physics.Linecast(base.transform.position, AITarget.position, 1))
		{
			Debug.DrawLine(base.transform.position, AITarget.position, Color.red);
			if (LatestSolution != null && LatestSolution.Count > 0)
			{
				PathNode firstNode = LatestSolution[0];
				float sqDistToNode = Vector3.SqrMagnitude(base.transform.position - firstNode.Position);
				// The first node is dropped after being seen within 200 units for 2 s, or at once
				// within 40 units (squared 40000 and 1600).
				if (sqDistToNode < 40000f && !Physics.Linecast(base.transform.position, firstNode.Position, 1))
				{
					AI_TimeCanSeeTargetNode += Time.deltaTime;
					if (AI_TimeCanSeeTargetNode > 2f || sqDistToNode < 1600f)
					{
						AI_TimeCanSeeTargetNode = 0f;
						LatestSolution.RemoveAt(0);
					}
				}
				else
				{
					AI_TimeCanSeeTargetNode = 0f;
				}
			}
			PathNode targetNode = null;
			if (LatestSolution != null && LatestSolution.Count > 0)
			{
				targetNode = LatestSolution[0];
			}
			else if (CurrentNode != null)
			{
				targetNode = CurrentNode;
			}
			if (targetNode != null)
			{
				if (CurrentNode != null)
				{
					Debug.DrawLine(CurrentNode.Position, targetNode.Position, Color.magenta);
				}
				Debug.DrawLine(base.transform.position, targetNode.Position, Color.yellow);
				if (TimeSinceWarp > 1f)
				{
					Vector3 torque = Vector3.zero;
					// Points the nose at the node without roll, adds roll toward AI_TargetRot, and
					// uses double rotation speed.
					torque += RotateRigidbodyWithTorque_WithoutRoll(_rigidbody, PLGlobal.SafeLookRotation((targetNode.Position - base.transform.position).normalized), rotationSpeed * 2f * ShipInfo.EngineeringSystem.GetHealthRatio());
					torque += RotateRigidbodyWithTorque_RollOnly(_rigidbody, targetRotation, rotationSpeed * 2f * ShipInfo.EngineeringSystem.GetHealthRatio());
					InertiaThrottle = ((torque.sqrMagnitude > 0.1f) ? 1f : 0f);
				}
				// Maneuver throttle reads 0.5 at 25 units from the node and 1 at 50 units or more.
				float distScale = (targetNode.Position - base.transform.position).magnitude * 0.02f;
				ManeuverThrottle = Mathf.Clamp01(distScale);
				Vector3 toNode = (targetNode.Position - base.transform.position).normalized;
				_rigidbody.AddForce(toNode * m_OtherTranslationForceScale * ShipInfo.MyStats.ManeuverThrustOutputCurrent * ShipInfo.EngineeringSystem.GetHealthRatio());
				float nodeThrottle = Mathf.Clamp(Vector3.Magnitude(targetNode.Position - base.transform.position) * 0.1f, 0.2f, 1f);
				float facing = Vector3.Dot(base.transform.forward, toNode);
				// Node throttle is 0.2 at distances up to 2 units, 0.5 at 5 units and 1 at 10
				// units or more. It is multiplied by the squared facing with its sign kept: facing
				// 0.5 gives 0.25, facing −0.5 gives −0.25.
				throttleAI = nodeThrottle * (Mathf.Abs(Mathf.Pow(facing, 2f)) * Mathf.Sign(facing));
				// Only the sign of throttleAI is used here, so the node-following forward force is
				// full thrust forward or backward, reduced only by the override factor.
				_rigidbody.AddForce(CollisionAvoidanceVectorSmoothed + base.transform.forward * m_ForwardTranslationForceScale * ShipInfo.MyStats.ThrustOutputCurrent * Mathf.Sign(throttleAI) * Mathf.Clamp01(1f - AI_CollisionAvoidance_OverrideFactor) * ShipInfo.EngineeringSystem.GetHealthRatio());
			}
			else
			{
				_rigidbody.AddForce(CollisionAvoidanceVectorSmoothed);
			}
		}
		else
		{
			LatestSolution = null;
			if (AITarget != null)
			{
				Debug.DrawLine(base.transform.position, AITarget.position, Color.green);
			}
			float maneuverThrust = ShipInfo.MyStats.ManeuverThrustOutputCurrent;
			float forwardThrust = ShipInfo.MyStats.ThrustOutputCurrent;
			float torqueScale = 1f;
			if (IsBoosting)
			{
				// Boosting uses max thrust outputs and double torque; an abyss boss told to face
				// its target turns 1.5 times harder again.
				maneuverThrust = ShipInfo.MyStats.ManeuverThrustOutputMax;
				forwardThrust = ShipInfo.MyStats.ThrustOutputMax;
				torqueScale = 2f;
			}
			if (ShipInfo.ShipTypeID == EShipType.E_ABYSS_BOSS && ShipInfo.FlagFlightAIToFaceTarget)
			{
				torqueScale *= 1.5f;
			}
			Vector3 force = (CollisionAvoidanceVectorSmoothed + throttleAI * ShipInfo.Exterior.transform.forward * m_ForwardTranslationForceScale * forwardThrust * Mathf.Clamp01(1f - AI_CollisionAvoidance_OverrideFactor) + AI_Manuever * m_OtherTranslationForceScale * maneuverThrust) * ShipInfo.EngineeringSystem.GetHealthRatio();
			// An invalid force vector is logged term by term and not applied, so one bad term
			// cannot corrupt the rigidbody.
			if (PLGlobal.IsVector3Valid(force))
			{
				_rigidbody.AddForce(force);
			}
			else
			{
				Debug.Log("CollisionAvoidanceVectorSmoothed: " + CollisionAvoidanceVectorSmoothed);
				Debug.Log("throttleAi: " + throttleAI);
				Debug.Log("ShipInfo.Exterior.transform.forward: " + ShipInfo.Exterior.transform.forward);
				Debug.Log("m_ForwardTranslationForceScale: " + m_ForwardTranslationForceScale);
				Debug.Log("forwardThrust: " + forwardThrust);
				Debug.Log("AI_CollisionAvoidance_OverrideFactor: " + AI_CollisionAvoidance_OverrideFactor);
				Debug.Log("AI_Manuever: " + AI_Manuever);
				Debug.Log("m_OtherTranslationForceScale: " + m_OtherTranslationForceScale);
				Debug.Log("manueverThrust: " + maneuverThrust);
				Debug.Log("ShipInfo.EngineeringSystem.GetHealthRatio(): " + ShipInfo.EngineeringSystem.GetHealthRatio());
			}
			Vector3 targetForward = targetRotation * Vector3.forward;
			Vector3 targetUp = targetRotation * Vector3.up;
			targetForward.Normalize();
			targetUp.Normalize();
			// Steering gains are tripled and clamped: a dot of 0.2 gives 0.6, and anything above
			// about 0.33 gives full torque.
			float yaw = Mathf.Clamp(Vector3.Dot(targetForward, base.transform.right) * 3f, -1f, 1f);
			float pitch = Mathf.Clamp(Vector3.Dot(targetForward, base.transform.up) * 3f, -1f, 1f);
			float roll = Mathf.Clamp(Vector3.Dot(base.transform.right, targetUp) * 3f, -1f, 1f);
			Vector3 torque = _transform.up * yaw + _transform.right * -pitch + _transform.forward * -roll;
			if (TimeSinceWarp > 1f)
			{
				_rigidbody.AddTorque(torque * rotationSpeed * ShipInfo.EngineeringSystem.GetHealthRatio() * torqueScale);
			}
			InertiaThrottle = Mathf.Clamp01(torque.magnitude);
			InputTorque = torque;
			// In races, a nearly aligned AI ship at high throttle tries a straight forward boost,
			// with a lower boost threshold of 0.4.
			if (ShipInfo.ConsiderBoostActions && ShipInfo.CurrentRace != null && Mathf.Abs(InertiaThrottle) < 0.6f && Throttle >= 0.9f)
			{
				ConsiderBoostAction(straightFor, 0.4f);
			}
			throttleAI = Mathf.Clamp(throttleAI, -1f, 1f);
		}
		// The shown throttle follows the AI throttle at 4/s, so it ramps rather than jumps.
		Throttle = Mathf.Lerp(Throttle, throttleAI, Time.fixedDeltaTime * 4f);
	}
}
