/*
 * Drives one procedural leg of a CCDIK rig from the smoothed velocity of its parent
 * PLInfectedIKLegsManager. Each frame it predicts a foot position from the leg's rest position,
 * stored in manager space at Start, plus that velocity times a lookahead time. When no step is
 * running and the throttles allow, it raycasts down near the prediction and, on a hit, runs the
 * Step coroutine to move the IK target there. The movingFoot and stepProgress fields coordinate
 * Update with that coroutine. A static frame stamp shared by all legs keeps ground searches at
 * least two frames apart across the whole set.
 */
using RootMotion.FinalIK;
using System.Collections;
using UnityEngine;

public class PLInfectedIKLeg : MonoBehaviour
{

    /// <summary>
    /// The rest foot position in manager space, so the prediction follows the manager's movement
    /// and rotation.
    /// </summary>
    private Vector3 initialPos_LocalToManager;

    /// <summary>
    /// A value of 1 means no step is running; Step resets it to 0 and advances it toward 1.
    /// </summary>
    private float stepProgress = 1f;
    public float stepSpeed = 1f;

    private PLInfectedIKLegsManager Manager;
    private CCDIK Ik;

    private Vector3 Current_TargetWorldPos;

    private bool movingFoot = false;

    /// <summary>
    /// A random value in 0..1 that varies each leg's distance threshold; it is rerolled after each
    /// step so the legs stay out of sync.
    /// </summary>
    private float legRandOffset;

    private int LastCalculatedWorldPosFrame;
    private float LastCalculatedWorldPosTime;
    private static int ALL_LastCalculatedWorldPosFrame;

    public float LockedToPosDist_Scalar = 1f;
    public float t_EstimationTime_Scalar = 1f;

    void Start()
    {
        Manager = base.GetComponentInParent<PLInfectedIKLegsManager>();
        Ik = GetComponent<CCDIK>();

        legRandOffset = Random.value;

        if (Manager != null)
        {
            // The last bone of the solver chain is treated as the foot.
            Current_TargetWorldPos = Ik.solver.bones[Ik.solver.bones.Length - 1].transform.position;
            initialPos_LocalToManager = Manager.transform.InverseTransformPoint(Current_TargetWorldPos);
        }
        else Debug.LogError("No IK Legs Manager Found!", gameObject);
    }

    float lastStepTime = 0f;
    public AnimationCurve yOffset;
    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(currentFootPos, 0.25f);

        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(potentialFutureFootPos_InT, 0.25f);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(Current_TargetWorldPos, 0.25f);

        Gizmos.color = Color.white;
    }

    Vector3 currentFootPos;
    Vector3 potentialFutureFootPos_InT;

    RaycastHit rayHit;
    Ray ray;
    void Update()
    {
        if (Manager == null) return;

        // The threshold is 0.34..0.94 before scaling; for example, an offset of 0.5 gives 0.64.
        float maxDist = 0.34f + 0.6f * legRandOffset;
        maxDist *= LockedToPosDist_Scalar;

        // The lookahead shrinks as the manager grows: scale 2 gives t = 2, scale 4 gives t = 1.
        float t = 4f / Manager.transform.lossyScale.x;
        t *= t_EstimationTime_Scalar;

        currentFootPos = Ik.solver.bones[Ik.solver.bones.Length - 1].transform.position;

        potentialFutureFootPos_InT = Manager.transform.TransformPoint(initialPos_LocalToManager)
            + (Vector3.up * 0.2f) //Optional Raise the height of the foot so CalculateNewTargetWorldPos has a bigger chance of finding a floor when it pathways down.
            + (Vector3.ClampMagnitude(Manager.GetSmoothVelocity(), 60f) * t); //Calculate where foot may land using velocity

        // During a step the threshold drops to a fifth, so the step counts as done only when the
        // target is very close to the prediction.
        if (movingFoot) maxDist *= 0.2f;

        // Forcing stepProgress to 1 also ends a running Step loop on its next tick, which then
        // snaps the foot to its target.
        if (Vector3.SqrMagnitude(Current_TargetWorldPos - potentialFutureFootPos_InT) < maxDist * maxDist)
        {
            movingFoot = false;
            stepProgress = 1f;
        }

        if (stepProgress >= 1f)
        {
            // Each leg needs at least 5 frames and 0.2 s since its own last search, and at least 2
            // frames since any leg searched; a frame stamp of 0 means never searched.
            if ((LastCalculatedWorldPosFrame == 0 || Time.frameCount - LastCalculatedWorldPosFrame > 4) &&
                (ALL_LastCalculatedWorldPosFrame == 0 || Time.frameCount - ALL_LastCalculatedWorldPosFrame > 1) &&
                Time.time - LastCalculatedWorldPosTime > 0.2f)
            {
                Current_TargetWorldPos = CalculateNewTargetWorldPos(potentialFutureFootPos_InT, t, out movingFoot);

                if (movingFoot)
                {
                    // Stopping all coroutines first keeps a single Step running per leg.
                    StopAllCoroutines();
                    StartCoroutine(Step(currentFootPos, Current_TargetWorldPos));
                    legRandOffset = Random.value;
                }
            }
        }
    }

    private IEnumerator Step(Vector3 stepStartPosition, Vector3 targetPosition)
    {
        stepProgress = 0f;
        Debug.Log("Step 1");
        while (stepProgress < 1f)
        {
            // With stepSpeed 1 a step takes one second, and with stepSpeed 2 it takes half a
            // second; yOffset lifts the foot along the way.
            stepProgress += Time.deltaTime * stepSpeed;
            Debug.Log("Step 2");
            Ik.GetIKSolver().IKPosition = Vector3.Lerp(stepStartPosition, targetPosition, stepProgress) + Vector3.up * yOffset.Evaluate(stepProgress);
            yield return null;
        }
        Debug.Log("Step 3");
        // Progress can overshoot 1, so the final assignment lands exactly on the target without
        // any curve lift.
        Ik.GetIKSolver().IKPosition = targetPosition;
        lastStepTime = Time.time;
        movingFoot = false;
    }

    private Vector3 CalculateNewTargetWorldPos(Vector3 potentialFutureFootPos_InT, float t, out bool foundPos)
    {
        Debug.Log("CalculateNewTargetWorldPos");
        // These stamps feed the throttle checks in Update.
        LastCalculatedWorldPosFrame = Time.frameCount;
        ALL_LastCalculatedWorldPosFrame = Time.frameCount;
        LastCalculatedWorldPosTime = Time.time;

        // The ray starts 1 unit above the prediction, jittered by up to 0.2, and is cast 3 units
        // down, so ground from 1 above to about 2 below the prediction can be hit.
        ray.origin = (potentialFutureFootPos_InT + Vector3.up) + Random.onUnitSphere * 0.2f;
        ray.direction = -Vector3.up;

        if (Physics.Raycast(ray, out rayHit, 3f))
        {
            foundPos = true;
            return rayHit.point;
        }

        // Without a hit foundPos is false, and Update starts no step.
        foundPos = false;
        return Vector3.zero;
    }
}
