/*
 * Animates a door open while a pawn is in range, or while Manual_IsOpen is set, and closes it
 * after detection stops. Each frame Update first acts on how long ago LastDetectTime was set and
 * only then refreshes it, so a new detection takes effect the next frame. Open and Close play the
 * same clip forward or backward and post a sound picked by ship type or station flag. Doors
 * register in the static AllDoors list in Start and leave it in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLDoor : MonoBehaviour
{
	public bool ShouldBlockBolts()
	{
		// Reads the open clip's playhead, so MyAnim must be set by Start first; under 0.3 seconds
		// means the door is closed or nearly closed.
		return this.MyAnim[this.DoorOpenAnimationName].time < 0.3f;
	}

	private void Start()
	{
		this.IsOpen = false;
		// Puts the playhead at the clip's end, then stops playback.
		base.GetComponent<Animation>()[this.DoorOpenAnimationName].time = base.GetComponent<Animation>()[this.DoorOpenAnimationName].length;
		this.boxCollider = base.GetComponentInChildren<BoxCollider>();
		this.MyInterior = base.GetComponentInParent<PLInterior>();
		this.MyAnim = base.GetComponent<Animation>();
		this.MyAnim.Stop();
		PLDoor.AllDoors.Add(this);
	}

	private void OnDestroy()
	{
		PLDoor.AllDoors.Remove(this);
	}

	private void Update()
	{
		if (this.MyAnim == null)
		{
			return;
		}
		// Under 0.5 s since detection it opens. Past 2 s the playhead is pinned at 0 with reverse
		// speed. Otherwise Close runs, which acts only once because it clears IsOpen.
		if (Time.time - this.LastDetectTime < 0.5f)
		{
			this.Open();
		}
		else if (Time.time - this.LastDetectTime > 2f && this.MyAnim[this.DoorOpenAnimationName].time != 0f)
		{
			this.MyAnim[this.DoorOpenAnimationName].time = 0f;
			this.MyAnim[this.DoorOpenAnimationName].speed = -this.AnimCloseSpeed;
		}
		else
		{
			this.Close();
		}
		// The 1% chance per frame spreads this setup over roughly a hundred frames. setupLayers is
		// set before the checks, so only one attempt is made even when there is no ship or skinned
		// mesh.
		if (!this.setupLayers && this.boxCollider != null && UnityEngine.Random.value < 0.01f)
		{
			this.setupLayers = true;
			SkinnedMeshRenderer componentInChildren = base.GetComponentInChildren<SkinnedMeshRenderer>();
			if (this.MyShipInfo != null && componentInChildren != null)
			{
				componentInChildren.gameObject.layer = 13;
				GameObject gameObject = new GameObject("DoorCollider");
				gameObject.transform.SetParent(base.gameObject.transform, false);
				gameObject.transform.position = this.boxCollider.transform.position;
				gameObject.transform.rotation = this.boxCollider.transform.rotation;
				Vector3 localScale = this.boxCollider.transform.localScale;
				// Divides by the door's own scale per axis, e.g. a collider scale of (2,2,2) under
				// a door scaled (2,1,1) gives (1,2,2).
				localScale.x /= base.gameObject.transform.localScale.x;
				localScale.y /= base.gameObject.transform.localScale.y;
				localScale.z /= base.gameObject.transform.localScale.z;
				gameObject.transform.localScale = localScale;
				BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
				boxCollider.size = this.boxCollider.size;
				boxCollider.center = this.boxCollider.center;
				UnityEngine.Object.Destroy(this.boxCollider);
				this.boxCollider = boxCollider;
				this.boxCollider.gameObject.layer = 11;
			}
		}
		if (this.boxCollider != null)
		{
			// While closed the collider is solid; while open it stays disabled and is marked as a
			// trigger.
			this.boxCollider.enabled = !this.IsOpen;
			this.boxCollider.isTrigger = this.IsOpen;
		}
		if (this.Automatic && PLNetworkManager.Instance.CurrentGame != null)
		{
			foreach (PLPawnBase plpawnBase in PLGameStatic.Instance.AllPawnBases)
			{
				// Squared distances skip a square root; the default OpenRange of 2.5 compares
				// against 6.25. Any one pawn in range is enough.
				if (plpawnBase != null && Vector3.SqrMagnitude(plpawnBase.transform.position - base.transform.position) < this.OpenRange * this.OpenRange)
				{
					this.LastDetectTime = Time.time;
					break;
				}
			}
		}
		// Manual doors stay open only while Manual_IsOpen keeps refreshing the timestamp.
		if (!this.Automatic && this.Manual_IsOpen)
		{
			this.LastDetectTime = Time.time;
		}
	}

	private void Open()
	{
		// Plays from the start at AnimOpenSpeed and does nothing if already open, so the repeated
		// calls from Update do not restart it.
		if (!this.IsOpen)
		{
			this.MyAnim[this.DoorOpenAnimationName].speed = this.AnimOpenSpeed;
			this.MyAnim[this.DoorOpenAnimationName].time = 0f;
			this.MyAnim.Play(this.DoorOpenAnimationName);
			this.IsOpen = true;
			// Sound plays only for the viewed pawn's ship; when MyShipInfo and CurrentShip are
			// both null it also matches, and the station flags pick the event.
			if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this.MyShipInfo)
			{
				if (this.MyShipInfo != null)
				{
					switch (this.MyShipInfo.ShipTypeID)
					{
					case EShipType.E_WDCRUISER:
					case EShipType.E_DESTROYER:
					case EShipType.E_ANNIHILATOR:
						PLMusic.PostEvent("play_ship_cruiser_internal_door_vertical_open", base.gameObject);
						break;
					case EShipType.E_CARRIER:
						PLMusic.PostEvent("play_ship_cruiser_internal_door_horizontal_open", base.gameObject);
						break;
					case EShipType.E_STARGAZER:
						PLMusic.PostEvent("play_ship_stargazer_interior_door_open", base.gameObject);
						break;
					default:
						PLMusic.PostEvent("play_ship_intrepid_internal_door_open", base.gameObject);
						break;
					}
				}
				else if (this.CryoStationDoorSFX)
				{
					PLMusic.PostEvent("play_sx_station_cryostation_door_open", base.gameObject);
				}
				else if (this.TheEstateDoorSFX)
				{
					PLMusic.PostEvent("play_sx_station_estate_door_open", base.gameObject);
				}
				else
				{
					PLMusic.PostEvent("play_ship_intrepid_internal_door_open", base.gameObject);
				}
			}
		}
	}

	private void Close()
	{
		if (this.IsOpen)
		{
			// Plays backward from the clip's end, so the negative speed runs toward time 0.
			this.MyAnim[this.DoorOpenAnimationName].speed = -this.AnimCloseSpeed;
			this.MyAnim[this.DoorOpenAnimationName].time = this.MyAnim[this.DoorOpenAnimationName].length;
			this.MyAnim.Play(this.DoorOpenAnimationName);
			this.IsOpen = false;
			if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this.MyShipInfo)
			{
				if (this.MyShipInfo != null)
				{
					switch (this.MyShipInfo.ShipTypeID)
					{
					case EShipType.E_WDCRUISER:
						PLMusic.PostEvent("play_ship_cruiser_internal_door_vertical_close", base.gameObject);
						break;
					case EShipType.E_CARRIER:
						PLMusic.PostEvent("play_ship_cruiser_internal_door_horizontal_close", base.gameObject);
						break;
					case EShipType.E_STARGAZER:
						PLMusic.PostEvent("play_ship_stargazer_interior_door_close", base.gameObject);
						break;
					default:
						PLMusic.PostEvent("play_ship_intrepid_internal_door_close", base.gameObject);
						break;
					}
				}
				else if (this.CryoStationDoorSFX)
				{
					PLMusic.PostEvent("play_sx_station_cryostation_door_close", base.gameObject);
				}
				else if (this.TheEstateDoorSFX)
				{
					PLMusic.PostEvent("play_sx_station_estate_door_close", base.gameObject);
				}
				else
				{
					PLMusic.PostEvent("play_ship_intrepid_internal_door_close", base.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Static registry of live doors, filled in Start and emptied in OnDestroy.
	/// </summary>
	public static List<PLDoor> AllDoors = new List<PLDoor>();

	public bool Manual_IsOpen;

	public bool Automatic = true;

	public string DoorOpenAnimationName = "open";

	public float AnimOpenSpeed = 1f;

	public float AnimCloseSpeed = 1f;

	public float OpenRange = 2.5f;

	private bool IsOpen;

	private float LastDetectTime;

	public AudioClip DoorOpen;

	public AudioClip DoorClose;

	[HideInInspector]
	public BoxCollider boxCollider;

	public PLShipInfo MyShipInfo;

	public PLInterior MyInterior;

	[Header("Door SFX Type")]
	[Tooltip("Metallic in sound, used in Cryostation")]
	public bool CryoStationDoorSFX;

	[Tooltip("Heavy mechanical door found in the Estate")]
	public bool TheEstateDoorSFX;

	public Animation MyAnim;

	private bool setupLayers;
}
