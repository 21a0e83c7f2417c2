/*
 * Controls a networked door that opens only through the OpenDoor RPC, which a local player's entry
 * sends unless the door is script-controlled, or through Photon serialization. Every client
 * disables the blocking collider and navmesh cut while the door is open. It plays the open or
 * close animation and sound only when the flag changes. Separate helpers report whether PIN
 * unlocks still lock the door and show the locked message.
 */
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class PLLockedSeamlessDoor : PLMonoBehaviour
{
	/// <summary>
	/// Registry of the enabled doors, kept by OnEnable and OnDisable without duplicates.
	/// </summary>
	public static List<PLLockedSeamlessDoor> AllDoors = new List<PLLockedSeamlessDoor>();

	private NavmeshCut NavmeshCut;

	private BoxCollider BoxCollider;

	private Animation MyAnim;

	private bool IsDoorOpen;

	private bool DoorAnimState_IsOpen;
	public string RequiredItem = "";
	public string VisibleName = "";
	public string DoorOpenSFX = "play_sx_station_estate_door_open";
	public string DoorCloseSFX = "play_sx_station_estate_door_close";
	public PLPINUnlock[] RequiredPINUnlocks;

	public bool ControlledFromScriptOnly;

	public bool CondenserDoorText;

	protected override void Start()
	{
		base.Start();
		this.NavmeshCut = base.GetComponent<NavmeshCut>();
		this.BoxCollider = base.GetComponent<BoxCollider>();
		this.MyAnim = base.GetComponent<Animation>();
	}

	/// <summary>
	/// Locked while any listed PIN unlock that is not null remains locked. A null array or null
	/// entries never lock the door.
	/// </summary>
	public bool IsLockedDueToPIN()
	{
		if (this.RequiredPINUnlocks == null)
		{
			return false;
		}
		foreach (PLPINUnlock plpinunlock in this.RequiredPINUnlocks)
		{
			if (plpinunlock != null && !plpinunlock.IsUnlocked())
			{
				return true;
			}
		}
		return false;
	}

	public bool IsOpen()
	{
		return this.IsDoorOpen;
	}

	public void OnLocalPlayerEnter()
	{
		if (!this.ControlledFromScriptOnly)
		{
			// PhotonTargets.All includes the sender, so the local client opens the door too.
			base.photonView.RPC("OpenDoor", PhotonTargets.All, new object[0]);
		}
	}

	[PunRPC]
	public void OpenDoor()
	{
		this.IsDoorOpen = true;
	}

	public void SetBottomInfoStringsWhenLocked()
	{
		// CondenserDoorText chooses between the generic external-device message and the
		// error-clearing instructions.
		if (!this.CondenserDoorText)
		{
			PLGlobal.Instance.SetBottomInfo("", "Locked - External device is preventing this door from opening", "", "");
			return;
		}
		string text = "Repair broken screens and click on errors to clear them";
		string text2 = "";
		string text3 = "";
		PLGlobal.Instance.SetBottomInfo(text, "Locked - Errors are preventing this door from opening", text3, text2);
	}

	private void OnEnable()
	{
		if (!PLLockedSeamlessDoor.AllDoors.Contains(this))
		{
			PLLockedSeamlessDoor.AllDoors.Add(this);
		}
	}

	private void OnDisable()
	{
		if (PLLockedSeamlessDoor.AllDoors.Contains(this))
		{
			PLLockedSeamlessDoor.AllDoors.Remove(this);
		}
	}

	protected override void Update()
	{
		base.Update();
		// While the door is closed, the collider blocks players and the navmesh cut keeps
		// pathfinding agents from routing through it.
		if (this.NavmeshCut != null)
		{
			this.NavmeshCut.enabled = !this.IsDoorOpen;
		}
		if (this.BoxCollider != null)
		{
			this.BoxCollider.enabled = !this.IsDoorOpen;
		}
		// Only a change of state replays the "Open" clip: forward from 0 to open, or backward from
		// its end to close, both at half speed.
		if (this.DoorAnimState_IsOpen != this.IsDoorOpen)
		{
			this.DoorAnimState_IsOpen = this.IsDoorOpen;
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
