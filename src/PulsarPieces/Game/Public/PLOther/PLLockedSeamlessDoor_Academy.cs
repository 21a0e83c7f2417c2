/*
 * Runs a networked door that the master client opens only when all of its conditions hold. The
 * conditions are a guarding object at full health, every listed object dead, and a given mission
 * completed. Other clients receive the open flag through Photon serialization. Every client then
 * disables the blocking collider and navmesh cut while the door is open, and plays the open or
 * close animation and sound only when the flag changes.
 */
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class PLLockedSeamlessDoor_Academy : PLMonoBehaviour
{
	/// <summary>
	/// Registry of the enabled doors, kept by OnEnable and OnDisable without duplicates.
	/// </summary>
	public static List<PLLockedSeamlessDoor_Academy> AllDoors = new List<PLLockedSeamlessDoor_Academy>();

	private NavmeshCut NavmeshCut;

	private BoxCollider BoxCollider;

	private Animation MyAnim;

	private bool IsDoorOpen;

	/// <summary>
	/// The state last animated, compared with IsDoorOpen so the animation and sound run only on
	/// transitions.
	/// </summary>
	private bool DoorAnimState_IsOpen;

	public PLDamageablePlanetObject LockedWhenDPOIsDamaged;

	public PLDamageablePlanetObject[] UnlockedWhenDPOSAreDead;
	public int MissionIDToCompleteBeforeUnlocking = -1;
	public string DoorOpenSFX = "play_sx_station_estate_door_open";
	public string DoorCloseSFX = "play_sx_station_estate_door_close";

	protected override void Start()
	{
		base.Start();
		this.NavmeshCut = base.GetComponent<NavmeshCut>();
		this.BoxCollider = base.GetComponent<BoxCollider>();
		this.MyAnim = base.GetComponent<Animation>();
	}

	public bool IsOpen()
	{
		return this.IsDoorOpen;
	}

	public void OnLocalPlayerEnter()
	{
		// The RPC sets the flag on every client. On the master client, though, Update recomputes
		// it from the conditions on the next frame.
		base.photonView.RPC("OpenDoor", PhotonTargets.All, new object[0]);
	}

	[PunRPC]
	public void OpenDoor()
	{
		this.IsDoorOpen = true;
	}

	private void OnEnable()
	{
		if (!PLLockedSeamlessDoor_Academy.AllDoors.Contains(this))
		{
			PLLockedSeamlessDoor_Academy.AllDoors.Add(this);
		}
	}

	private void OnDisable()
	{
		if (PLLockedSeamlessDoor_Academy.AllDoors.Contains(this))
		{
			PLLockedSeamlessDoor_Academy.AllDoors.Remove(this);
		}
	}

	protected override void Update()
	{
		base.Update();
		if (PhotonNetwork.isMasterClient)
		{
			this.IsDoorOpen = true;
			// The flag starts true and each condition is ANDed in. A null guard object counts as
			// satisfied, and only exactly full health keeps the door unlocked.
			this.IsDoorOpen = (this.IsDoorOpen && (this.LockedWhenDPOIsDamaged == null || (float)this.LockedWhenDPOIsDamaged.Health == (float)this.LockedWhenDPOIsDamaged.MaxHealth));
			foreach (PLDamageablePlanetObject plDamageablePlanetObject in this.UnlockedWhenDPOSAreDead)
			{
				// A null entry counts as dead, so it never holds the door shut.
				this.IsDoorOpen = (this.IsDoorOpen && (plDamageablePlanetObject == null || (bool)plDamageablePlanetObject.IsDead));
			}
			// -1 means there is no mission requirement.
			this.IsDoorOpen = (this.IsDoorOpen && (this.MissionIDToCompleteBeforeUnlocking == -1 || PLServer.Instance.HasCompletedMissionWithID(this.MissionIDToCompleteBeforeUnlocking)));
		}
		if (this.NavmeshCut != null)
		{
			this.NavmeshCut.enabled = !this.IsDoorOpen;
		}
		if (this.BoxCollider != null)
		{
			this.BoxCollider.enabled = !this.IsDoorOpen;
		}
		if (this.DoorAnimState_IsOpen != this.IsDoorOpen)
		{
			this.DoorAnimState_IsOpen = this.IsDoorOpen;
			// Opening plays the "Open" clip forward from time 0 at half speed. Closing plays the
			// same clip backward from its end, so the Animation must contain a clip named "Open".
			string name = "Open";
			float num = 0.5f;
			float num2 = 0.5f;
			if (this.IsDoorOpen)
			{
				this.MyAnim[name].speed = num;
				this.MyAnim[name].time = 0f;
				this.MyAnim.Play(name);
				PLMusic.PostEvent(this.DoorOpenSFX, base.gameObject);
				return;
			}
			this.MyAnim[name].speed = -num2;
			this.MyAnim[name].time = this.MyAnim[name].length;
			this.MyAnim.Play(name);
			PLMusic.PostEvent(this.DoorCloseSFX, base.gameObject);
		}
	}

	/// <summary>
	/// The writing side sends the open flag, and each receiver overwrites its own flag with it.
	/// </summary>
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo pmi)
	{
		if (stream.isWriting)
		{
			stream.SendNext(this.IsDoorOpen);
			return;
		}
		this.IsDoorOpen = (bool)stream.ReceiveNext();
	}
}
