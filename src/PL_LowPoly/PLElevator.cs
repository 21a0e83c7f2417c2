/*
 * Moves an elevator platform between stop points that are stored in its parent's local space. The
 * owning Photon client decides which floor is current and whether the platform is moving, and it
 * streams target floor, current floor and the moving flag to the other clients. Each Update
 * resolves the floor, plays or stops the looping sound, boards or releases nearby pawns through
 * their AltBase, and moves the platform after a delay, carrying grounded riders with it. It then
 * opens only the door whose index equals CurrentFloor, and only while the platform is stopped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x020007E5 RID: 2021
public class PLElevator : PLMonoBehaviour
{
	// Token: 0x06003A82 RID: 14978 RVA: 0x00178950 File Offset: 0x00176B50
	protected override void Start()
	{
		base.Start();
		// Doors go to manual control so that Update alone decides which one is open; null entries
		// are skipped here.
		foreach (PLDoor pldoor in this.Doors)
		{
			if (pldoor != null)
			{
				pldoor.Automatic = false;
				pldoor.Manual_IsOpen = false;
			}
		}

		if (this.photonView != null)
		{
			// Each write sends all three values, so a dropped unreliable update is superseded by
			// the next one.
			this.photonView.synchronization = ViewSynchronization.Unreliable;
		}
	}

	// Token: 0x06003A83 RID: 14979 RVA: 0x001789D4 File Offset: 0x00176BD4
	public void OnDrawGizmosSelected()
	{
		if (this.FloorList != null)
		{
			Gizmos.color = Color.white;
			int floorIndex = 0;
			foreach (Vector3 point in this.FloorList)
			{
				// Floor points are parent-local, so they are converted to world space before
				// drawing; the icon label is the floor index.
				Gizmos.DrawIcon(base.transform.parent.TransformPoint(point), floorIndex.ToString());
				Gizmos.DrawWireSphere(base.transform.parent.TransformPoint(point), 1f);
				floorIndex++;
			}
		}
	}

	// Token: 0x06003A84 RID: 14980 RVA: 0x00178A60 File Offset: 0x00176C60
	protected override void Update()
	{
		base.Update();
		// An out-of-range target falls back to floor 0. For example, with 3 floors, a TargetFloor
		// of 5 or -1 becomes 0.
		if (this.TargetFloor < 0 || this.TargetFloor >= this.FloorList.Length)
		{
			this.TargetFloor = 0;
		}

		if (this.FloorList == null || this.FloorList.Length == 0)
		{
			return;
		}

		if (this.photonView != null && this.photonView.isMine)
		{
			// Only the owner picks the nearest floor by squared distance. Because the comparison
			// is strict, a tie keeps the lower index. Other clients take CurrentFloor and isMoving
			// from the stream.
			float closestDistance = float.MaxValue;
			int currentFloor = 0;
			int floorIndex = 0;
			foreach (Vector3 point in this.FloorList)
			{
				float distance = Vector3.SqrMagnitude(base.transform.parent.TransformPoint(point) - base.transform.position);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					currentFloor = floorIndex;
				}
				floorIndex++;
			}

			this.CurrentFloor = currentFloor;
			// The 0.01 threshold is a squared distance, so the platform counts as moving while it
			// is more than 0.1 units from the target.
			if (Vector3.SqrMagnitude(base.transform.position - base.transform.parent.TransformPoint(this.FloorList[this.TargetFloor])) > 0.01f)
			{
				this.isMoving = true;
			}
			else
			{
				this.isMoving = false;
			}
		}

		// The sound changes state at most once per second. Because the timer starts at
		// float.MinValue, the first change happens immediately.
		if (Time.time - this.LastChangedMovingSoundTime > 1f)
		{
			if (this.isMoving)
			{
				if (!this.MovingSoundPlaying)
				{
					this.LastChangedMovingSoundTime = Time.time;
					this.MovingSoundPlaying = true;
					PLMusic.PostEvent("play_sx_planet_generic_elevator_large", base.gameObject);
				}
			}
			else if (this.MovingSoundPlaying)
			{
				this.LastChangedMovingSoundTime = Time.time;
				this.MovingSoundPlaying = false;
				PLMusic.PostEvent("stop_sx_planet_generic_elevator_large", base.gameObject);
			}
		}

		// The boarding radius is compared squared (9). A pawn at exactly 3 units is neither
		// boarded nor released, so it keeps its current state.
		float boardingRange = 3f;
		if (PLNetworkManager.Instance.CurrentGame != null)
		{
			foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
			{
				if (plpawn != null)
				{
					if (!this.PawnsOnboard.Contains(plpawn))
					{
						if (Vector3.SqrMagnitude(plpawn.transform.position - base.transform.position) < boardingRange * boardingRange)
						{
							plpawn.AltBase = base.transform;
							this.PawnsOnboard.Add(plpawn);
						}
					}
					else if (Vector3.SqrMagnitude(plpawn.transform.position - base.transform.position) > boardingRange * boardingRange)
					{
						plpawn.AltBase = null;
						this.PawnsOnboard.Remove(plpawn);
					}
				}
			}
		}

		if (this.isMoving)
		{
			// The counter grows only while moving, so a new move waits ElevatorFloorDelay seconds
			// (1 by default) before the platform starts travelling.
			this.FloorDelayCounter += Time.deltaTime;
		}
		else
		{
			this.FloorDelayCounter = 0f;
		}

		// The block also runs while firstTransformUpdateCompleted is false: before any network
		// update has arrived, or right after a received floor value changed.
		if (this.FloorDelayCounter > this.ElevatorFloorDelay || !this.firstTransformUpdateCompleted)
		{
			if (this.isMoving)
			{
				Vector3 position = base.transform.position;
				// Speed is capped before SmoothDamp, which uses a 1.5 s smoothing time. For
				// example, a velocity of magnitude 2 with ElevatorSpeed 1.5 is rescaled to 1.5 in
				// the same direction.
				this.CurrentVelocity = this.CurrentVelocity.normalized * Mathf.Clamp(this.CurrentVelocity.magnitude, 0f, this.ElevatorSpeed);
				base.transform.position = Vector3.SmoothDamp(base.transform.position, base.transform.parent.TransformPoint(this.FloorList[this.TargetFloor]), ref this.CurrentVelocity, 1.5f);
				// This frame's displacement is applied to riders so they travel with the platform.
				Vector3 delta = base.transform.position - position;
				foreach (PLPawn plpawn2 in this.PawnsOnboard)
				{
					if (plpawn2 != null && plpawn2.AltBase == base.transform)
					{
						Vector3 offset = plpawn2.transform.position - base.transform.position;
						// A rider is killed when speed exceeds about 0.71 (0.5 squared), the rider
						// lies within 60° of the motion direction (dot > 0.5), and the rider is
						// below the platform centre (up component under -0.2).
						if (this.CurrentVelocity.sqrMagnitude > 0.5f && Vector3.Dot(offset.normalized, delta.normalized) > 0.5f && Vector3.Dot(offset.normalized, Vector3.up) < -0.2f)
						{
							plpawn2.Health = 0f;
						}
						else if (plpawn2.MyCharacterController != null && plpawn2.MyCharacterController.isGrounded)
						{
							// Only grounded riders are carried; airborne pawns keep their own
							// position.
							plpawn2.transform.position += delta;
						}
					}
				}

				// Physics colliders are updated to the moved transforms so that later physics
				// queries in this frame see the new positions.
				Physics.SyncTransforms();
			}
			else
			{
				// When stopped, the platform snaps to the target if it is more than about 0.32
				// units away (0.1 squared), for example after a received floor change.
				Vector3 targetPosition = base.transform.parent.TransformPoint(this.FloorList[this.TargetFloor]);
				if ((base.transform.position - targetPosition).sqrMagnitude > 0.1f)
				{
					base.transform.position = targetPosition;
					Physics.SyncTransforms();
				}
			}

			// This stays false until a network update has been received, so the movement block
			// keeps running every frame until then.
			this.firstTransformUpdateCompleted = this.recievedFirstNetUpdate;
		}

		for (int j = 0; j < this.Doors.Length; j++)
		{
			if (j == this.CurrentFloor)
			{
				// Door indices are matched to floor indices, so door j opens only at floor j and
				// only while stopped.
				this.Doors[j].Manual_IsOpen = !this.isMoving;
			}
			else
			{
				this.Doors[j].Manual_IsOpen = false;
			}
		}
	}

	// Token: 0x06003A85 RID: 14981 RVA: 0x00002050 File Offset: 0x00000250
	private void StaticUpdate()
	{
	}

	// Token: 0x06003A86 RID: 14982 RVA: 0x00179054 File Offset: 0x00177254
	public void AddCurrentLocationToFloorList()
	{
		// The platform's current position is stored parent-local so that saved floors follow the
		// parent transform.
		if (this.FloorList == null)
		{
			this.FloorList = new Vector3[1];
			this.FloorList[0] = base.transform.parent.InverseTransformPoint(base.transform.position);
			return;
		}

		// Arrays have a fixed size, so the floors are copied into one a slot longer and the new
		// point goes in the last slot.
		Vector3[] floorList = new Vector3[this.FloorList.Length + 1];
		int index = 0;
		foreach (Vector3 floor in this.FloorList)
		{
			floorList[index] = this.FloorList[index];
			index++;
		}

		floorList[this.FloorList.Length] = base.transform.parent.InverseTransformPoint(base.transform.position);
		this.FloorList = floorList;
	}

	// Token: 0x06003A87 RID: 14983 RVA: 0x0017910E File Offset: 0x0017730E
	[PunRPC]
	private void MasterClient_RequestFloor(int inFloor)
	{
		// Only the master client accepts a request, and only while stopped. Requests made during
		// motion are dropped, not queued, and out-of-range values are reset later by Update.
		if (PhotonNetwork.isMasterClient && !this.isMoving)
		{
			this.TargetFloor = inFloor;
		}
	}

	// Token: 0x06003A88 RID: 14984 RVA: 0x00179128 File Offset: 0x00177328
	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// This is set on both the sending and receiving sides, and it gates
		// firstTransformUpdateCompleted in Update.
		this.recievedFirstNetUpdate = true;
		if (stream.isWriting)
		{
			// The write order here must match the read order below.
			stream.SendNext(this.TargetFloor);
			stream.SendNext(this.CurrentFloor);
			stream.SendNext(this.isMoving);
			return;
		}

		try
		{
			int targetFloor = (int)stream.ReceiveNext();
			if (this.TargetFloor != targetFloor)
			{
				// A changed floor lets the next Update move the platform immediately, skipping the
				// floor delay.
				this.firstTransformUpdateCompleted = false;
				this.TargetFloor = targetFloor;
			}

			int currentFloor = (int)stream.ReceiveNext();
			if (this.CurrentFloor != currentFloor)
			{
				this.firstTransformUpdateCompleted = false;
				this.CurrentFloor = currentFloor;
			}

			this.isMoving = (bool)stream.ReceiveNext();
		}
		catch (InvalidCastException ex)
		{
			// If a cast fails, values already assigned before the failure are kept and the rest
			// are skipped for this update.
			Debug.Log("InvalidCastException: " + ex.Message);
		}
	}

	// Token: 0x04005499 RID: 21657
	public Vector3[] FloorList;

	// Token: 0x0400549A RID: 21658
	public PLDoor[] Doors;

	// Token: 0x0400549B RID: 21659
	public float ElevatorSpeed = 1.5f;

	// Token: 0x0400549C RID: 21660
	public float ElevatorFloorDelay = 1f;

	// Token: 0x0400549D RID: 21661
	public int TargetFloor;

	// Token: 0x0400549E RID: 21662
	public int CurrentFloor;

	// Token: 0x0400549F RID: 21663
	public bool isMoving;

	// Token: 0x040054A0 RID: 21664
	private List<PLPawn> PawnsOnboard = new List<PLPawn>();

	// Token: 0x040054A1 RID: 21665
	private float LastChangedMovingSoundTime = float.MinValue;

	// Token: 0x040054A2 RID: 21666
	private float FloorDelayCounter;

	// Token: 0x040054A3 RID: 21667
	private bool firstTransformUpdateCompleted;

	// Token: 0x040054A4 RID: 21668
	private bool recievedFirstNetUpdate;

	// Token: 0x040054A5 RID: 21669
	private Vector3 CurrentVelocity;

	// Token: 0x040054A6 RID: 21670
	private bool MovingSoundPlaying;
}
