/*
 * Runs a ship's flight AI on top of a behaviour tree. OnEnable creates the tree and starts two
 * coroutines. One ticks the tree on the master client every 0.1 s, or every 0.25 s when
 * SlowFlightAI is set. The other keeps rebuilding an attack flight path while the priority is
 * Attack: it predicts both ships' motion, places a "sister" path offset from the target's
 * predicted points, then simulates our own path pulled toward it and stores it in
 * Attack_FlightPath only if sphere casts find it clear. Helper methods write steering targets into
 * the ship control, keep named timestamps and build random patrol waypoint chains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Behave.Runtime;
using Behave.Runtime;

public class PLFlightAI_Base : BAPilotAI_PilotAI_Blueprint
{
	/// <summary>
	/// Created in OnEnable and ticked by BeginTreeUpdates, which resets it whenever Tick returns
	/// anything but Running so it starts over on the next tick.
	/// </summary>
	protected Tree m_Tree;
	public BLPilotAI.PriorityType CurrentPriorityType = BLPilotAI.PriorityType.Guard;
	public PLShipInfoBase MyShipInfo;
	public Transform AITargetTransform;
	/// <summary>
	/// Chain of waypoints filled by CreatePatrolPath, where each point was checked as reachable
	/// from the one before it.
	/// </summary>
	protected List<Vector3> ScriptedPatrolPath = new List<Vector3>();
	/// <summary>
	/// Maps a label to the Time.time at which it was last stamped; labels that were never stamped
	/// make TimeCheck return false.
	/// </summary>
	protected Dictionary<string, float> m_TimingDictionary = new Dictionary<string, float>();
	protected Vector3 ScriptedPatrolPathStartPos;
	protected float ScriptedPatrolPathStartTime;
	public Vector3 FlightAI_RandomOffsetSmoothed = Vector3.forward;
	protected bool DefensiveMode_TickAttack;
	/// <summary>
	/// Both waits are cached so the update loop allocates nothing per iteration.
	/// </summary>
	private WaitForSeconds cachedWFS = new WaitForSeconds(0.1f);
	private WaitForSeconds cachedWFL = new WaitForSeconds(0.25f);
	/// <summary>
	/// One sampled ship state along a predicted path; consecutive samples are 2 s apart
	/// (pathSpacing).
	/// </summary>
	protected struct FlightPathPredictionPoint
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 Velocity;
		public Vector3 AngVelocity;
	}
	private IEnumerator BeginTreeUpdates()
	{
		// A random start delay of up to 0.1 s staggers AIs that are enabled in the same frame.
		yield return new WaitForSeconds(UnityEngine.Random.value * 0.1f);
		while (Application.isPlaying)
		{
			// Only the master client ticks the tree; other clients keep looping without ticking.
			if ((PhotonNetwork.isMasterClient && MyShipInfo != null && m_Tree != null) && MyShipInfo.FlightAIEnabled)
			{
				// Cleared before every tick so a value from an earlier tick does not carry over.
				AITargetTransform = null;
				if (m_Tree.Tick() != BehaveResult.Running)
				{
					m_Tree.Reset();
				}
			}
			if (MyShipInfo != null && MyShipInfo.SlowFlightAI)
			{
				yield return cachedWFL;
			}
			else
			{
				yield return cachedWFS;
			}
		}
		yield break;
	}


	protected void TimeStamp(string inTime)
	{
		this.m_TimingDictionary[inTime] = Time.time;
	}
	/// <summary>
	/// True only if the label was stamped and more than inTimer seconds have passed, e.g. stamped
	/// at 10 s with inTimer 5 gives true after 15 s.
	/// </summary>
	protected bool TimeCheck(string inTime, float inTimer)
	{
		return (this.m_TimingDictionary.ContainsKey(inTime) && Time.time > this.m_TimingDictionary[inTime] + inTimer);
	}
	/// <summary>
	/// With 2 s spacing, point i lies i*2 s ahead, so 25 points reach 48 s into the future.
	/// </summary>
	protected const int numPredictionPoints_AttackFlightPath = 25;
	protected FlightPathPredictionPoint[] targetPredictionPoints = new FlightPathPredictionPoint[numPredictionPoints_AttackFlightPath];
	protected Vector3[] targetSisterPath = new Vector3[numPredictionPoints_AttackFlightPath];
	protected FlightPathPredictionPoint[] ourPath = new FlightPathPredictionPoint[numPredictionPoints_AttackFlightPath];
	IEnumerator GenerateAttackFlightPath()
	{
		Vector3 angVel_Adjustment = Vector3.zero;
		
		float throttle_Adjustment = 0f;

		int spherecast_Counter = 0;
		Ray sphereCastRay_Path = new Ray();
		Ray sphereCastRay_LOS = new Ray();

		// Every yield in the loop resumes after the end of a frame, so the search is spread over
		// many frames.
		WaitForEndOfFrame waitForFixed = new WaitForEndOfFrame();
		FlightPathPredictionPoint[] ourPredictionPoints = new FlightPathPredictionPoint[numPredictionPoints_AttackFlightPath];
		while (Application.isPlaying)
		{
			// When the AI is not attacking or a needed reference is missing, the loop only waits a
			// frame and Attack_FlightPath keeps its last contents.
			if (CurrentPriorityType == BLPilotAI.PriorityType.Attack && MyShipInfo != null && MyShipInfo.MyShipControl != null && MyShipInfo.TargetShip_ForAI != null && MyShipInfo.TargetShip_ForAI.ExteriorRigidbody != null)
			{
				Generate_PredictionPoints_BasedOnPhysics(ref targetPredictionPoints, MyShipInfo.TargetShip_ForAI.ExteriorRigidbody);
				Generate_PredictionPoints_BasedOnPhysics(ref ourPredictionPoints, MyShipInfo.ExteriorRigidbody);

				//Determine Sister Path
				bool sisterPathFound = false;
				// Example: EMSignatureSlow 2 and EMDetectionSlow 4 give (2+0.4)*500 = 1200, inside
				// 300..3000; the next line then caps it at 0.16*TurretRange_Min (800 for 5000),
				// which can go below 300.
				float attackTargetRange = Mathf.Clamp((MyShipInfo.TargetShip_ForAI.MyStats.EMSignatureSlow+MyShipInfo.MyStats.EMDetectionSlow*0.1f)*500.0f, 300f, 3000f);
				attackTargetRange = Mathf.Min(MyShipInfo.MyStats.TurretRange_Min * 0.2f * 0.8f, attackTargetRange);
				int sisterPathBuildIndex = 0;
				// The offset starts out pointing from the target toward us, so the sister path
				// begins on our side of the target.
				Vector3 offsetDir = (ourPredictionPoints[0].Position-targetPredictionPoints[0].Position).normalized;
				float failedAttemptBoost = 0f;
				// Each attempt tests one candidate, so all 25 points have to be placed within 125
				// candidates.
				for (int attempt = 0; attempt < 125; attempt++)
				{
					// The random weight is 0 to 0.2 plus 0.1 per unit of failure boost, so the
					// direction wanders more after repeated rejections.
					Vector3 randomness = Vector3.Lerp((ourPredictionPoints[sisterPathBuildIndex].Position-targetPredictionPoints[sisterPathBuildIndex].Position).normalized, UnityEngine.Random.onUnitSphere, UnityEngine.Random.value*0.2f+failedAttemptBoost*0.1f);
					offsetDir = Vector3.Lerp(offsetDir, randomness, 0.1f+failedAttemptBoost*0.1f);

					// The offset shrinks as failures build up: a boost of 0.5 halves the range,
					// and at 1 or more the candidate sits on the target's predicted point.
					Vector3 sisterOffset = offsetDir * attackTargetRange * Mathf.Clamp01(1f-failedAttemptBoost);
					Vector3 sisterPoint = targetPredictionPoints[sisterPathBuildIndex].Position + sisterOffset;

					// The radius-1 overlap test on layer 0 rejects candidates inside geometry; a
					// rejection here does not raise the boost.
					if (!Physics.CheckSphere(sisterPoint, 1f, 1))
					{
						if (sisterPathBuildIndex > 0)
						{
							sphereCastRay_Path.origin = targetSisterPath[sisterPathBuildIndex-1];
							sphereCastRay_Path.direction = (sisterPoint-targetSisterPath[sisterPathBuildIndex-1]).normalized;
							float sphereCastDist_Path = (sisterPoint-targetSisterPath[sisterPathBuildIndex-1]).magnitude;

							sphereCastRay_LOS.origin = targetPredictionPoints[sisterPathBuildIndex].Position;
							sphereCastRay_LOS.direction = (sisterPoint-targetPredictionPoints[sisterPathBuildIndex].Position).normalized;
							float sphereCastDist_LOS = (sisterPoint-targetPredictionPoints[sisterPathBuildIndex].Position).magnitude;

							// The candidate needs a clear 120-radius corridor from the previous
							// sister point and a clear 60-radius line of sight from the target's
							// predicted point.
							if (!Physics.SphereCast(sphereCastRay_Path, 120f, sphereCastDist_Path, 1) &&
								!Physics.SphereCast(sphereCastRay_LOS, 60f, sphereCastDist_LOS, 1))
							{
								targetSisterPath[sisterPathBuildIndex] = sisterPoint;
								sisterPathBuildIndex++;
								failedAttemptBoost *= 0.6f;
							}
							else
							{
								failedAttemptBoost += 0.1f;
							}

							// After roughly ten failures in a row starting from zero, the boost
							// passes 1 and the whole sister path is rebuilt from index 0.
							if (failedAttemptBoost > 1.0f)
							{
								sisterPathBuildIndex = 0;
								failedAttemptBoost = 0.0f;
							}

							spherecast_Counter++;
							// The threshold of 1 yields after every cast pair, so at most one pair
							// of sphere casts runs per frame.
							if (spherecast_Counter >= 1)
							{
								spherecast_Counter = 0;
								yield return waitForFixed;
							}
						}
						else
						{
							// The first point only has to pass the overlap test because there is
							// no previous point to cast from.
							targetSisterPath[sisterPathBuildIndex] = sisterPoint;
							sisterPathBuildIndex++;
						}
					}

					// If 125 attempts end with fewer than 25 points, the cycle is dropped and no
					// new path is stored.
					if (sisterPathBuildIndex >= numPredictionPoints_AttackFlightPath)
					{
						sisterPathFound = true;
						break;
					}
				}

				if (sisterPathFound)
				{
					bool pathFound = false;
					// The first 8 attempts simulate a throttle factor of 1.0 and the last 4 use
					// 0.5. angVel_Adjustment is declared outside the loop, so its random drift
					// carries over between attempts and cycles.
					for (int attempt = 0; attempt < 12; attempt++)
					{
						angVel_Adjustment = Vector3.Lerp(angVel_Adjustment, Random.onUnitSphere*MyShipInfo.MyShipControl.RotationSpeed*Time.fixedDeltaTime, 0.1f);
						if (attempt < 8)
						{
							throttle_Adjustment = 1.0f;
						}
						else
						{
							throttle_Adjustment = 0.5f;
						}

						Generate_OurPath_BasedOnInputs(ref targetSisterPath, ref targetPredictionPoints, ref ourPath, angVel_Adjustment, throttle_Adjustment);
						bool pathPassesSphereCastCheck = true;
						// Any hit by a 120-radius sphere cast between consecutive simulated points
						// rejects the whole candidate path.
						for (int i = 0; i < numPredictionPoints_AttackFlightPath-1; i++)
						{
							sphereCastRay_Path.origin = ourPath[i].Position;
							sphereCastRay_Path.direction = (ourPath[i+1].Position-ourPath[i].Position).normalized;
							float sphereCastDist_Path = (ourPath[i+1].Position-ourPath[i].Position).magnitude;
							if (Physics.SphereCast(sphereCastRay_Path, 120f, sphereCastDist_Path, 1))
							{
								pathPassesSphereCastCheck = false;
								break;
							}

							spherecast_Counter++;
							if (spherecast_Counter >= 1)
							{
								spherecast_Counter = 0;
								yield return waitForFixed;
							}
						}

						if (pathPassesSphereCastCheck)
						{
							pathFound = true;
							break;
						}
					}

					if (pathFound)
					{
						// The list is replaced only on success, so readers see the last path that
						// passed the checks.
						Attack_FlightPath.Clear();
						Attack_FlightPath.AddRange(ourPath);
					}
				}
			}
			yield return waitForFixed;
		}
	}
	protected List<FlightPathPredictionPoint> Attack_FlightPath = new List<FlightPathPredictionPoint>();
	/// <summary>
	/// Steps forward from our rigidbody's current state and pulls each point toward the matching
	/// sister point. Example: at 100 units away t = (400-100)/400 = 0.75; at 400 or more, t ≤ 0 and
	/// Vector3.Slerp clamps it, leaving the predicted point.
	/// </summary>
	void Generate_OurPath_BasedOnInputs(ref Vector3[] targetSisterPath, ref FlightPathPredictionPoint[] targetPredictionPoints, ref FlightPathPredictionPoint[] ourPath, Vector3 angVel_Adjustment, float throttle_Adjustment)
	{
		FlightPathPredictionPoint ourPathPoint;
		ourPathPoint.Position = MyShipInfo.ExteriorRigidbody.position;
		ourPathPoint.Rotation = MyShipInfo.ExteriorRigidbody.rotation;
		ourPathPoint.Velocity = MyShipInfo.ExteriorRigidbody.velocity;
		ourPathPoint.AngVelocity = MyShipInfo.ExteriorRigidbody.angularVelocity;

		float lerpToSisterPath_ReductionDist = 400f;
		float pathSpacing = 2f;

		for (int i = 0; i < numPredictionPoints_AttackFlightPath; i++)
		{
			float distToSisterTarget = Vector3.Distance(ourPathPoint.Position, targetSisterPath[i]);
			ourPath[i].Position = Vector3.Slerp(ourPathPoint.Position, targetSisterPath[i], (lerpToSisterPath_ReductionDist-distToSisterTarget)/lerpToSisterPath_ReductionDist);
			ourPath[i].Rotation = ourPathPoint.Rotation;
			ourPath[i].Velocity = ourPathPoint.Velocity;
			ourPath[i].AngVelocity = ourPathPoint.AngVelocity;

			// The angular velocity plus the adjustment, converted to degrees, turns the heading by
			// 0.6 s worth of rotation per step.
			Quaternion predictiveRotation = Quaternion.Euler((ourPathPoint.AngVelocity+angVel_Adjustment)*Mathf.Rad2Deg*0.3f*pathSpacing) * ourPathPoint.Rotation;
			Vector3 predictedVelocityDir = (predictiveRotation*Vector3.forward).normalized;
			// Speed is scaled by 0.8+0.3*throttle_Adjustment: 1.1 at full and 0.95 at half.
			Vector3 predictedVelocity = predictedVelocityDir*ourPathPoint.Velocity.magnitude*(0.8f+throttle_Adjustment*0.3f);

			// The next step starts from the pulled position, so each pull carries into the points
			// after it.
			Vector3 predictedPosition = ourPath[i].Position + predictedVelocity*pathSpacing;

			ourPathPoint.Position = predictedPosition;
			ourPathPoint.Rotation = predictiveRotation;
			ourPathPoint.Velocity = Vector3.Lerp(ourPathPoint.Velocity, predictedVelocity, 0.1f*pathSpacing);
		}
	}
	/// <summary>
	/// Uses the same integration with no adjustments and no pull; prediction[0] is the rigidbody's
	/// current state.
	/// </summary>
	void Generate_PredictionPoints_BasedOnPhysics(ref FlightPathPredictionPoint[] prediction, Rigidbody rigidbody)
	{
		FlightPathPredictionPoint pathPoint;
		pathPoint.Position = rigidbody.position;
		pathPoint.Rotation = rigidbody.rotation;
		pathPoint.Velocity = rigidbody.velocity;
		pathPoint.AngVelocity = rigidbody.angularVelocity;

		float pathSpacing = 2f;

		for (int i = 0; i < numPredictionPoints_AttackFlightPath; i++)
		{
			prediction[i].Position = pathPoint.Position;
			prediction[i].Rotation = pathPoint.Rotation;
			prediction[i].Velocity = pathPoint.Velocity;
			prediction[i].AngVelocity = pathPoint.AngVelocity;

			Quaternion predictiveRotation = Quaternion.Euler(pathPoint.AngVelocity*Mathf.Rad2Deg*0.3f*pathSpacing) * pathPoint.Rotation;
			Vector3 predictedVelocityDir = (predictiveRotation*Vector3.forward).normalized;
			Vector3 predictedVelocity = predictedVelocityDir*pathPoint.Velocity.magnitude;

			Vector3 predictedPosition = pathPoint.Position + predictedVelocity*pathSpacing;

			pathPoint.Position = predictedPosition;
			pathPoint.Rotation = predictiveRotation;
			// Velocity moves only 20% toward the new heading per step, which softens the turn of
			// the predicted path.
			pathPoint.Velocity = Vector3.Lerp(pathPoint.Velocity, predictedVelocity, 0.1f*pathSpacing);
		}
	}
	private void OnEnable()
	{
		// Each enable creates a new tree and starts both coroutines again.
		m_Tree = BLPilotAI.InstantiateTree(BLPilotAI.TreeType.PilotAI_Full, this);
		base.StartCoroutine(BeginTreeUpdates());
		base.StartCoroutine(GenerateAttackFlightPath());
	}
	private void Awake()
	{

	}
	/// <summary>
	/// Builds a chain where each accepted point lies exactly radiusCheck from the previous one. It
	/// tries at most 5*maxSize candidates, so it can end with fewer than maxSize points or none.
	/// </summary>
	protected void CreatePatrolPath(float radiusCheck, float sphereCheck, int maxSize)
	{
		this.m_TimingDictionary["CreatePatrolPath"] = Time.time;
		this.ScriptedPatrolPath.Clear();
		Vector3 vector = this.MyShipInfo.Exterior.transform.position;
		this.ScriptedPatrolPathStartPos = vector;
		this.ScriptedPatrolPathStartTime = Time.time;
		for (int i = 0; i < 5 * maxSize; i++)
		{
			Vector3 vector2 = this.RandomLocationWithingRangeOfPoint(vector, radiusCheck);
			int num = 1;
			float num2 = 10000f;
			if (PLAcademy.Instance != null)
			{
				num2 = 100000f;
			}
			// Squared test: points beyond 10000 units from the world origin are dropped, or beyond
			// 100000 when a PLAcademy instance exists; the overlap check here uses all layers.
			if (Vector3.SqrMagnitude(vector2) < num2 * num2 && !Physics.CheckSphere(vector2, 1f))
			{
				Vector3 normalized = (vector2 - vector).normalized;
				// The corridor tests use layer 0 only; a blocked candidate is skipped and the
				// chain keeps its last point.
				if (!Physics.SphereCast(new Ray(vector, normalized), sphereCheck, (vector2 - vector).magnitude, num) && !Physics.Linecast(vector, vector2, num))
				{
					this.ScriptedPatrolPath.Add(vector2);
					vector = vector2;
				}
				if (this.ScriptedPatrolPath.Count >= maxSize)
				{
					break;
				}
			}
		}
	}
	/// <summary>
	/// This setter and the two after it do nothing when the ship info or its control is missing.
	/// </summary>
	protected void SetTargetVel(Vector3 inTargetVel)
	{
		if (this.MyShipInfo != null && this.MyShipInfo.MyShipControl != null)
		{
			this.MyShipInfo.MyShipControl.AI_TargetVel = inTargetVel;
		}
	}
	protected void SetTargetRot(Quaternion inTargetRot)
	{
		if (this.MyShipInfo != null && this.MyShipInfo.MyShipControl != null)
		{
			this.MyShipInfo.MyShipControl.AI_TargetRot = inTargetRot;
		}
	}
	protected void SetTargetThrottle(float inThrottle)
	{
		if (this.MyShipInfo != null && this.MyShipInfo.MyShipControl != null)
		{
			this.MyShipInfo.MyShipControl.AI_Throttle = inThrottle;
		}
	}
	protected void SetTargetManueverVel(Vector3 inManuever)
	{
		if (this.MyShipInfo != null && this.MyShipInfo.MyShipControl != null)
		{
			// Rejected vectors are logged and the control keeps its previous maneuver value.
			if (PLGlobal.IsVector3Valid(inManuever))
			{
				this.MyShipInfo.MyShipControl.AI_Manuever = inManuever;
			}
			else
			{
				Debug.Log("SetTargetManueverVel invalid: " + inManuever);
			}
		}
	}
	protected Vector3 RandomLocationWithingRangeOfPoint(Vector3 inPoint, float inRange)
	{
		// The result lies on the surface of the sphere, exactly inRange from inPoint, never inside
		// it.
		return inPoint + UnityEngine.Random.onUnitSphere * inRange;
	}
}
