/*
 * A door linking interiors; every enabled door is kept in a shared static list. When the local
 * player enters, a door sound plays and a load request is queued. When the loader calls
 * LoadingScreenExecute, the player's interior is set to MyInterior for an entrance or cleared
 * otherwise. Teleport RPCs to the target door's sub hub and position then go to all clients, and
 * the local look angles are aligned to the target door.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLInteriorDoor : MonoBehaviour
{
	public PLTeleportationLocationInstance OptionalTLI;
	public PLInteriorDoor TargetDoor;
	public PLInterior MyInterior;
	public bool IsEntrance;
	public string VisibleName;
	[Header("Leave blank for default")]
	public string DoorSFX = "";

	/// <summary>
	/// This list is shared by all doors; OnEnable and OnDisable keep it free of duplicates.
	/// </summary>
	public static List<PLInteriorDoor> AllInteriorDoors = new List<PLInteriorDoor>();
	public string RequiredItem = "";

	[HideInInspector]
	public PLInterior ParentInterior;

	private void Start()
	{
		this.ParentInterior = base.GetComponentInParent<PLInterior>();
	}

	private void OnEnable()
	{
		if (!PLInteriorDoor.AllInteriorDoors.Contains(this))
		{
			PLInteriorDoor.AllInteriorDoors.Add(this);
		}
	}

	private void OnDisable()
	{
		if (PLInteriorDoor.AllInteriorDoors.Contains(this))
		{
			PLInteriorDoor.AllInteriorDoors.Remove(this);
		}
	}

	public void LoadingScreenExecute(int data0, int data1)
	{
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.LocalPlayer != null)
		{
			if (this.IsEntrance)
			{
				PLNetworkManager.Instance.LocalPlayer.CurrentInterior = this.MyInterior;
			}
			else
			{
				PLNetworkManager.Instance.LocalPlayer.CurrentInterior = null;
			}
			// The sub-hub teleport RPC is sent before the position RPC, with 0 as its second
			// argument.
			if (this.TargetDoor != null && this.TargetDoor.OptionalTLI != null)
			{
				PLNetworkManager.Instance.LocalPlayer.photonView.RPC("NetworkTeleportToSubHub", PhotonTargets.All, new object[]
				{
					this.TargetDoor.OptionalTLI.SubHubID,
					0
				});
			}
			if (PLNetworkManager.Instance.LocalPlayer.GetPawn() != null && this.TargetDoor != null)
			{
				PLNetworkManager.Instance.LocalPlayer.photonView.RPC("NetworkTeleportToPos", PhotonTargets.All, new object[]
				{
					this.TargetDoor.transform.position
				});
				// Besides rotating the horizontal look transform, each mouse look's stored angle
				// is set: yaw comes from the door's Y euler angle, and pitch from the negated X
				// euler angle.
				PLNetworkManager.Instance.LocalPlayer.GetPawn().HorizontalMouseLook.transform.rotation = this.TargetDoor.transform.rotation;
				foreach (PLMouseLook plmouseLook in PLNetworkManager.Instance.LocalPlayer.GetPawn().MyMouseLooks)
				{
					if (plmouseLook != null)
					{
						if (!plmouseLook.IsVerticalMouseLook)
						{
							plmouseLook.RotationX = this.TargetDoor.transform.rotation.eulerAngles.y;
						}
						else
						{
							plmouseLook.RotationY = -this.TargetDoor.transform.rotation.eulerAngles.x;
						}
					}
				}
			}
		}
	}

	public void OnLocalPlayerEnter()
	{
		if (PLNetworkManager.Instance.LocalPlayer != null && PLLoader.Instance.IsLoaded)
		{
			// An empty DoorSFX uses the generic station door event.
			if (this.DoorSFX != "") PLMusic.PostEvent(this.DoorSFX, PLNetworkManager.Instance.MyLocalPawn.gameObject);
            else PLMusic.PostEvent("play_sx_planet_generic_station_door_enter", PLNetworkManager.Instance.MyLocalPawn.gameObject);

            // The interior change and teleport happen later, when the loader runs
            // LoadingScreenExecute.
            PLLoader.Instance.LoadThis(new PLLoadRequest(new CustomRequestExecuteFuntion(this.LoadingScreenExecute), 0, 0));
		}
	}
}
