/*
 * Moves a drone along a looping keyframe path driven by estimated server time, so every client
 * shows it at the same spot. Start turns each keyframe's pause into millisecond timings and
 * cumulative start times. Update wraps server time into that loop, finds the active keyframe with
 * GetCurrentKeyFrame and blends toward the next one, wrapping from last to first. Keyframe poses
 * are local to this object and are applied to VisualTransform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WorkerDrone_KeyFrame
{
	/// <summary>
	/// Seconds the drone holds at the next keyframe's pose after arriving there; zero or less means
	/// no hold.
	/// </summary>
	public int PauseSeconds;

	public Vector3 Pos;

	public Quaternion Rot;

	public bool ShowSpecialObject;

	/// <summary>
	/// Start sets these in milliseconds: the slot's start offset in the loop, its total length, its
	/// move part, and the frame's list position.
	/// </summary>
	public int Calculated_StartTime;

	public int Calcuated_Duration;

	public int Calculated_MovementDuration;

	public int Calculated_Index;
}

public class PLWorkerDrone : MonoBehaviour
{
	/// <summary>
	/// Captures VisualTransform's current pose relative to this object, so the stored keyframes
	/// follow the object when it moves.
	/// </summary>
	public void Editor_AddKeyFrame()
	{
		this.KeyFrames.Add(new WorkerDrone_KeyFrame
		{
			PauseSeconds = 1,
			Pos = base.transform.InverseTransformPoint(this.VisualTransform.position),
			Rot = Quaternion.Inverse(base.transform.rotation) * this.VisualTransform.rotation
		});
	}

	public void Start()
	{
		int num = 0;
		// Every move takes 5000 ms scaled by Cycle_Speed, so larger values slow the drone. With
		// speed 1, frames with pauses 0 and 2 get starts 0 and 5000 and durations 5000 and 7000,
		// looping every 12000 ms.
		int num2 = Mathf.RoundToInt(5000f * this.Cycle_Speed);
		int num3 = 0;
		foreach (WorkerDrone_KeyFrame workerDrone_KeyFrame in this.KeyFrames)
		{
			if (workerDrone_KeyFrame.PauseSeconds <= 0)
			{
				workerDrone_KeyFrame.Calculated_StartTime = num;
				workerDrone_KeyFrame.Calcuated_Duration = num2;
				workerDrone_KeyFrame.Calculated_MovementDuration = num2;
			}
			else
			{
				workerDrone_KeyFrame.Calculated_StartTime = num;
				workerDrone_KeyFrame.Calcuated_Duration = num2 + workerDrone_KeyFrame.PauseSeconds * 1000;
				workerDrone_KeyFrame.Calculated_MovementDuration = num2;
			}
			workerDrone_KeyFrame.Calculated_Index = num3;
			num += workerDrone_KeyFrame.Calcuated_Duration;
			num3++;
		}
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		int num = 0;
		// Marks the first keyframe blue and the last red, and links each to the next, closing the
		// loop back to the first.
		foreach (WorkerDrone_KeyFrame workerDrone_KeyFrame in this.KeyFrames)
		{
			if (num == 0)
			{
				Gizmos.color = Color.blue;
			}
			else if (num == this.KeyFrames.Count - 1)
			{
				Gizmos.color = Color.red;
			}
			else
			{
				Gizmos.color = Color.white;
			}
			Gizmos.DrawWireSphere(base.transform.TransformPoint(workerDrone_KeyFrame.Pos), 1f);
			Gizmos.matrix = Matrix4x4.TRS(base.transform.TransformPoint(workerDrone_KeyFrame.Pos), base.transform.rotation * workerDrone_KeyFrame.Rot, Vector3.one);
			Gizmos.DrawFrustum(base.transform.TransformPoint(workerDrone_KeyFrame.Pos), 70f, 4f, 1f, 1f);
			Gizmos.matrix = Matrix4x4.identity;
			Gizmos.color = Color.white;
			if (num < this.KeyFrames.Count - 1)
			{
				Gizmos.DrawLine(base.transform.TransformPoint(this.KeyFrames[num].Pos), base.transform.TransformPoint(this.KeyFrames[num + 1].Pos));
			}
			else
			{
				Gizmos.DrawLine(base.transform.TransformPoint(this.KeyFrames[num].Pos), base.transform.TransformPoint(this.KeyFrames[0].Pos));
			}
			num++;
		}
	}

	/// <summary>
	/// Starts from the first keyframe and switches to any later one whose start lies strictly below
	/// currentTimeMs and after the current pick, giving the latest started slot. At time 0 this is
	/// the first frame, and an empty list returns null.
	/// </summary>
	public WorkerDrone_KeyFrame GetCurrentKeyFrame(int currentTimeMs)
	{
		WorkerDrone_KeyFrame workerDrone_KeyFrame = null;
		foreach (WorkerDrone_KeyFrame workerDrone_KeyFrame2 in this.KeyFrames)
		{
			if (workerDrone_KeyFrame != null)
			{
				if (workerDrone_KeyFrame2.Calculated_StartTime < currentTimeMs && workerDrone_KeyFrame2.Calculated_StartTime > workerDrone_KeyFrame.Calculated_StartTime)
				{
					workerDrone_KeyFrame = workerDrone_KeyFrame2;
				}
			}
			else
			{
				workerDrone_KeyFrame = workerDrone_KeyFrame2;
			}
		}
		return workerDrone_KeyFrame;
	}

	private int GetTotalDurationMs()
	{
		int num = 0;
		foreach (WorkerDrone_KeyFrame workerDrone_KeyFrame in this.KeyFrames)
		{
			num += workerDrone_KeyFrame.Calcuated_Duration;
		}
		return num;
	}

	private void Update()
	{
		if (PLServer.Instance != null && this.KeyFrames.Count > 0 && (long)PLServer.Instance.GetEstimatedServerMs() > (long)this.renabledTimeMs)
		{
			int totalDurationMs = this.GetTotalDurationMs();
			// Computed in long so adding the offset cannot overflow, then wrapped into the loop;
			// the modulo needs a nonzero total. In the 12000 ms example, 8000 selects the second
			// frame heading back to the first, 3000 ms in, so the blend is 0.6. At 11000 the blend
			// clamps to 1 and the drone holds there.
			int num = (int)(((long)PLServer.Instance.GetEstimatedServerMs() + 2147483647L + (long)this.Cycle_MsOffset) % (long)totalDurationMs);
			WorkerDrone_KeyFrame currentKeyFrame = this.GetCurrentKeyFrame(num);
			WorkerDrone_KeyFrame workerDrone_KeyFrame;
			if (currentKeyFrame.Calculated_Index < this.KeyFrames.Count - 1)
			{
				workerDrone_KeyFrame = this.KeyFrames[currentKeyFrame.Calculated_Index + 1];
			}
			else
			{
				workerDrone_KeyFrame = this.KeyFrames[0];
			}
			int num2 = num - currentKeyFrame.Calculated_StartTime;
			float f2 = Mathf.Clamp01((float)num2 / (float)currentKeyFrame.Calculated_MovementDuration);
			if (this.SpecialPauseObject != null)
			{
				// The special object shows only during the hold at a target keyframe flagged
				// ShowSpecialObject.
				if (workerDrone_KeyFrame.ShowSpecialObject && num2 > currentKeyFrame.Calculated_MovementDuration)
				{
					PLGlobal.SafeGameObjectSetActive(this.SpecialPauseObject, true);
				}
				else
				{
					PLGlobal.SafeGameObjectSetActive(this.SpecialPauseObject, false);
				}
			}
			if (this.Cycle_UseSlerp)
			{
				// Vector3.Slerp treats both world positions as vectors from the world origin, so
				// the path bends around that origin instead of running straight.
				this.VisualTransform.position = Vector3.Slerp(base.transform.TransformPoint(currentKeyFrame.Pos), base.transform.TransformPoint(workerDrone_KeyFrame.Pos), f2);
				this.VisualTransform.rotation = Quaternion.Slerp(base.transform.rotation * currentKeyFrame.Rot, base.transform.rotation * workerDrone_KeyFrame.Rot, f2);
				return;
			}
			this.VisualTransform.position = Vector3.Lerp(base.transform.TransformPoint(currentKeyFrame.Pos), base.transform.TransformPoint(workerDrone_KeyFrame.Pos), f2);
			this.VisualTransform.rotation = Quaternion.Lerp(base.transform.rotation * currentKeyFrame.Rot, base.transform.rotation * workerDrone_KeyFrame.Rot, f2);
		}
	}

	public Transform VisualTransform;

	public GameObject SpecialPauseObject;

	[SerializeField]
	private List<WorkerDrone_KeyFrame> KeyFrames = new List<WorkerDrone_KeyFrame>();

	public float Cycle_Speed = 1f;

	public bool Cycle_UseSlerp;

	public int Cycle_MsOffset = 0;

	/// <summary>
	/// Update waits until estimated server time exceeds this value; at the default almost any time
	/// passes.
	/// </summary>
	private int renabledTimeMs = int.MinValue;

	private int lastFrame_currentKeyFrame;

	private int internalTimeOffset;
}
