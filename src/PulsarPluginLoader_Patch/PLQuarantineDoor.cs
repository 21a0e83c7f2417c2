/*
 * Door that the master client keeps open only while no living combat target outside team 0 is
 * inside its volume, and that decision is sent to other clients. On every client, each change in
 * the decision is timestamped, and the open or close animation plays once the matching delay has
 * passed. The navmesh cut and collider follow the animated state. On the first frame the current
 * state is applied at once, without waiting for any delay.
 */
using System;
using Pathfinding;
using UnityEngine;

public class PLQuarantineDoor : PLMonoBehaviour
{
	protected override void Start()
	{
		base.Start();
		this.NavmeshCut = base.GetComponent<NavmeshCut>();
		this.BoxCollider = base.GetComponent<BoxCollider>();
		this.MyAnim = base.GetComponent<Animation>();
	}

	protected override void Update()
	{
		base.Update();
		// The check runs at most once per second. It starts by assuming the door is open and
		// closes it if any target matches.
		if (PhotonNetwork.isMasterClient && Time.time - this.lastServerCheckForQuarentineTime > 1f)
		{
			this.lastServerCheckForQuarentineTime = Time.time;
			this.IsDoorOpen = true;
			foreach (PLCombatTarget plcombatTarget in PLGameStatic.Instance.AllCombatTargets)
			{
				// A target with no player closes the door, and so does a player whose team is not
				// 0.
				if (!(plcombatTarget == null) && !plcombatTarget.IsDead && (plcombatTarget.GetPlayer() == null || (int)plcombatTarget.GetPlayer().TeamID != 0) && this.Volume.Contains(plcombatTarget.transform.position, 1f))
				{
					this.IsDoorOpen = false;
				}
			}
		}
		if (this.NavmeshCut != null)
		{
			// Blocking follows the animated state, not the decision, so paths stay cut until the
			// open animation actually starts.
			this.NavmeshCut.enabled = !this.DoorAnimState_IsActuallyOpen;
		}
		if (this.BoxCollider != null)
		{
			this.BoxCollider.enabled = !this.DoorAnimState_IsActuallyOpen;
		}
		// DoorAnimState_IsOpen only records when the decision last changed, and that time is what
		// the open and close delays are measured from.
		if (this.DoorAnimState_IsOpen != this.IsDoorOpen || this.FirstTimeCheck)
		{
			this.DoorAnimState_IsOpen = this.IsDoorOpen;
			this.LastDoorStateChangeTime = Time.time;
		}
		if (this.DoorAnimState_IsActuallyOpen != this.IsDoorOpen || this.FirstTimeCheck)
		{
			if (this.IsDoorOpen && (Time.time - this.LastDoorStateChangeTime > this.OpenDelay || this.FirstTimeCheck))
			{
				this.MyAnim[this.DoorOpenAnimationName].speed = this.AnimOpenSpeed;
				this.MyAnim[this.DoorOpenAnimationName].time = 0f;
				this.MyAnim.Play(this.DoorOpenAnimationName);
				this.DoorAnimState_IsActuallyOpen = true;
				PLMusic.PostEvent("play_sx_station_estate_door_open", base.gameObject);
			}
			else if (!this.IsDoorOpen && (Time.time - this.LastDoorStateChangeTime > this.CloseDelay || this.FirstTimeCheck))
			{
				// Closing plays the open clip backwards, starting from its end.
				this.MyAnim[this.DoorOpenAnimationName].speed = -this.AnimCloseSpeed;
				this.MyAnim[this.DoorOpenAnimationName].time = this.MyAnim[this.DoorOpenAnimationName].length;
				this.MyAnim.Play(this.DoorOpenAnimationName);
				this.DoorAnimState_IsActuallyOpen = false;
				PLMusic.PostEvent("play_sx_station_estate_door_close", base.gameObject);
			}
		}
		this.FirstTimeCheck = false;
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo pmi)
	{
		if (stream.isWriting)
		{
			stream.SendNext(this.IsDoorOpen);
			return;
		}
		// Non-master clients take the door decision from the stream instead of computing it
		// themselves.
		this.IsDoorOpen = (bool)stream.ReceiveNext();
	}

	public PLAABB Volume;

	public float OpenDelay;

	public float CloseDelay;

	public string DoorOpenAnimationName = "Open";

	public float AnimOpenSpeed = 0.5f;

	public float AnimCloseSpeed = 0.5f;

	private NavmeshCut NavmeshCut;

	private BoxCollider BoxCollider;

	private Animation MyAnim;

	private bool IsDoorOpen;

	private bool DoorAnimState_IsOpen;

	private bool DoorAnimState_IsActuallyOpen;

	/// <summary>
	/// float.MinValue makes the elapsed time huge, so the delay checks pass before any state change
	/// has been recorded.
	/// </summary>
	private float LastDoorStateChangeTime = float.MinValue;

	private bool FirstTimeCheck = true;

	private float lastServerCheckForQuarentineTime;
}
