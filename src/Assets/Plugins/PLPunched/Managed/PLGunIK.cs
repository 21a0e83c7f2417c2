/*
 * Each frame, blends a pawn's right-hand and left-hand aim IK weights according to the handedness
 * option. For the active hand, it moves the pawn's aim target to the point hit by the camera's
 * centre ray.
 */
using RootMotion.FinalIK;
using UnityEngine;
public class PLGunIK : MonoBehaviour
{
	protected Animator animator;
	public PLPawn MyPawn;
	private float[] AimIKWeight;
	private void Start()
	{
		animator = GetComponent<Animator>();
		AimIKWeight = new float[2];
	}
	private void Update()
	{
		bool flag = true;
		// Right-handed only when the option reads exactly bool.FalseString; with no options
		// instance, or any other value, the left-handed branch runs. Lerping by deltaTime eases
		// each weight toward its goal instead of switching at once.
		if (PLXMLOptionsIO.Instance != null && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("LeftHanded") == bool.FalseString)
		{
			AimIKWeight[0] = Mathf.Lerp(AimIKWeight[0], 1f, Time.deltaTime);
			AimIKWeight[1] = Mathf.Lerp(AimIKWeight[1], 0f, Time.deltaTime);
			flag = false;
		}
		else
		{
			AimIKWeight[1] = Mathf.Lerp(AimIKWeight[1], 1f, Time.deltaTime);
			AimIKWeight[0] = Mathf.Lerp(AimIKWeight[0], 0f, Time.deltaTime);
		}
		if (!(MyPawn != null))
		{
			return;
		}
		if (MyPawn.RightAimIK != null)
		{
			((IK)MyPawn.RightAimIK).GetIKSolver().IKPositionWeight = AimIKWeight[0];
			if (!flag)
			{
				UpdateIKSolverAndTarget(((IK)MyPawn.RightAimIK).GetIKSolver());
			}
		}
		if (MyPawn.LeftAimIK != null)
		{
			((IK)MyPawn.LeftAimIK).GetIKSolver().IKPositionWeight = AimIKWeight[1];
			if (flag)
			{
				UpdateIKSolverAndTarget(((IK)MyPawn.RightAimIK).GetIKSolver());
			}
		}
	}
	private void UpdateIKSolverAndTarget(IKSolver ikSolver)
	{
		// Retargets only while the camera follows the local pawn. With no hit within 5000 units,
		// the target stays where it was.
		if (PLCameraSystem.Instance != null && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && MyPawn != null)
		{
			Ray ray = new Ray(PLCameraSystem.Instance.transform.position, PLCameraSystem.Instance.transform.forward);
			if (Physics.Raycast(ray, out var hitInfo, 5000f, MyPawn.GetCurrentRaycastCollisionMask()))
			{
				MyPawn.AimAtTarget.transform.position = hitInfo.point;
			}
		}
	}
}
