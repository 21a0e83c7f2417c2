/*
 * Runs a lap race along an ordered list of location objects. An RPC marks the race ready and
 * starts a 30-second countdown, during which every ship in a race has its laps and
 * reached-location index reset. After the countdown the race is in progress until a racer from the
 * current race encounter completes the lap count. The master client then records a win or a loss
 * in the server's race bitfields, pays credits or unlocks an achievement on a win, and broadcasts
 * a crew warning. The progress flags and the countdown are sent through the photon view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLRace : PLMonoBehaviour
{
	public void AddCurrentLocationToLocations()
	{
		GameObject newLocation = new GameObject("RacePosition");
		newLocation.transform.parent = base.transform;
		// A new location copies the last location's local transform. The first one starts at the
		// parent's origin with identity rotation and unit scale.
		if (this.Locations.Count > 0)
		{
			GameObject gameObject = this.Locations[this.Locations.Count - 1];
			newLocation.transform.localPosition = gameObject.transform.localPosition;
			newLocation.transform.localRotation = gameObject.transform.localRotation;
			newLocation.transform.localScale = gameObject.transform.localScale;
		}
		else
		{
			newLocation.transform.localPosition = Vector3.zero;
			newLocation.transform.localRotation = Quaternion.identity;
			newLocation.transform.localScale = Vector3.one;
		}
		this.Locations.Add(newLocation);
	}

	public Vector3 GetLocation(int index)
	{
		// An out-of-range index returns the zero vector instead of throwing.
		if (index < 0 || index >= this.Locations.Count)
		{
			return Vector3.zero;
		}
		return this.Locations[index].transform.position;
	}

	private void Start()
	{
		this.StartInSeconds = 30f;
	}

	[PunRPC]
	public void SetAsReadyToStart()
	{
		if (PLServer.Instance == null)
		{
			return;
		}
		if (!this.ReadyToStart)
		{
			// The race ID is masked to 0–31 so the bit fits in a 32-bit field, which means IDs 0
			// and 32 share a bit.
			PLServer.Instance.RacesStartedBitfield |= 1 << (this.RaceID & 31);
			// The ReadyToStart guard stops repeated RPCs from restarting the countdown.
			this.StartInSeconds = 30f;
			this.ReadyToStart = true;
		}
	}

	private new void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(this.InProgress);
			stream.SendNext(this.RaceEnded);
			stream.SendNext(this.StartInSeconds);
			stream.SendNext(this.ReadyToStart);
			return;
		}
		// Values must be read back in the same order they were written above.
		this.InProgress = (bool)stream.ReceiveNext();
		this.RaceEnded = (bool)stream.ReceiveNext();
		this.StartInSeconds = (float)stream.ReceiveNext();
		this.ReadyToStart = (bool)stream.ReceiveNext();
	}

	private void CreateRings()
	{
		// For each location, num indexes the next location and num2 the previous one, both
		// wrapping around. For example, with 4 locations, location 0 pairs with 1 and 3. Each
		// location gets three rings: one 150 units ahead toward the next location, one 150 units
		// back along the incoming direction, and one at the location itself, facing halfway
		// between the two directions.
		int num = 1;
		int num2 = this.Locations.Count - 1;
		for (int i = 0; i < this.Locations.Count; i++)
		{
			Vector3 location = this.GetLocation(i);
			// With a single location the next index equals Count, so no rings are created.
			if (num < this.Locations.Count && num2 < this.Locations.Count)
			{
				Vector3 location2 = this.GetLocation(num);
				Vector3 location3 = this.GetLocation(num2);
				Quaternion quaternion = Quaternion.LookRotation((location2 - location).normalized);
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.RingVisualObject, location + quaternion * Vector3.forward * 150f, quaternion, base.transform);
				gameObject.SetActive(true);
				gameObject.transform.localScale *= 0.8f;
				Quaternion quaternion2 = Quaternion.LookRotation((location - location3).normalized);
				GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this.RingVisualObject, location + quaternion2 * Vector3.forward * -150f, quaternion2, base.transform);
				gameObject2.SetActive(true);
				gameObject2.transform.localScale *= 0.8f;
				Quaternion rotation = Quaternion.Lerp(quaternion2, quaternion, 0.5f);
				UnityEngine.Object.Instantiate<GameObject>(this.RingVisualObject, location, rotation, base.transform).SetActive(true);
			}
			num++;
			num2++;
			if (num >= this.Locations.Count)
			{
				num = 0;
			}
			if (num2 >= this.Locations.Count)
			{
				num2 = 0;
			}
		}
	}

	public void Update()
	{
		if (!this.InProgress)
		{
			if (this.ReadyToStart && !this.RaceEnded)
			{
				this.StartInSeconds -= Time.deltaTime;
				// Clamping at zero keeps the synced countdown from going negative.
				this.StartInSeconds = Mathf.Clamp(this.StartInSeconds, 0f, float.MaxValue);
				if (this.StartInSeconds <= 0.001f)
				{
					this.InProgress = true;
				}
				// The reset runs on every countdown frame, including the frame where the countdown
				// ends, so racers start from lap 0 and location 0.
				using (Dictionary<int, PLShipInfoBase>.ValueCollection.Enumerator enumerator = PLEncounterManager.Instance.AllShips.Values.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PLShipInfoBase plshipInfoBase = enumerator.Current;
						if (plshipInfoBase != null && plshipInfoBase.CurrentRace != null)
						{
							plshipInfoBase.CompletedLaps = 0;
							plshipInfoBase.LastReachedRaceLocationIndex = 0;
						}
					}
				}
			}
		}
		else
		{
			if (this.MyRacingEncounter == null)
			{
				// The current encounter is looked up once the race is running. If it is not a race
				// encounter the result is null and no finish is checked.
				this.MyRacingEncounter = (PLEncounterManager.Instance.GetCPEI() as PLRaceEncounterBase);
			}
			if (this.MyRacingEncounter != null && !this.RaceEnded)
			{
				foreach (PLShipInfoBase plshipInfoBase2 in this.MyRacingEncounter.GetRacers())
				{
					// The first racer to reach Laps ends the race for everyone. Whether that
					// counts as a win depends only on whether that racer is the player ship.
					if (plshipInfoBase2 != null && plshipInfoBase2.CompletedLaps >= this.Laps)
					{
						this.RaceEnded = true;
						this.InProgress = false;
						if (PhotonNetwork.isMasterClient && PLServer.Instance != null)
						{
							if (plshipInfoBase2 == PLEncounterManager.Instance.PlayerShip)
							{
								PLServer.Instance.photonView.RPC("FlagRaceOfIDAsCompleted", PhotonTargets.All, new object[]
								{
									this.RaceID
								});
								PLServer.Instance.RacesWonBitfield |= 1 << (this.RaceID & 31);
								PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
								{
									"First Place!",
									Color.blue,
									3,
									"[RACE]"
								});
								// Race 2 pays 50000 credits and unlocks an achievement; every
								// other race pays 5000.
								if (this.RaceID != 2)
								{
									PLServer.Instance.CurrentCrewCredits += 5000;
								}
								else
								{
									PLServer.Instance.photonView.RPC("ClientUnlockAchievement", PhotonTargets.All, new object[]
									{
										21
									});
									PLServer.Instance.CurrentCrewCredits += 50000;
								}
							}
							else
							{
								PLServer.Instance.RacesLostBitfield |= 1 << (this.RaceID & 31);
								PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
								{
									"You Lost!",
									Color.red,
									4,
									"[RACE]"
								});
							}
						}
						break;
					}
				}
			}
		}
		// The race music is restarted only when a music event is set and a different event is
		// currently playing.
		if (this.InProgress && this.MusicEventName != "" && PLMusic.Instance.CurrentPlayingMusicEventString != this.MusicEventName)
		{
			PLMusic.Instance.PlayMusic(this.MusicEventName, true, false, true, false);
		}
	}

	public void OnDrawGizmos()
	{
		if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.GetCPEI() != null)
		{
			PLRacingTestEncounter plracingTestEncounter = PLEncounterManager.Instance.GetCPEI() as PLRacingTestEncounter;
			if (plracingTestEncounter != null)
			{
				// Draws the 7 starting slots of a racing test encounter.
				for (int i = 0; i < 7; i++)
				{
					Gizmos.DrawWireSphere(plracingTestEncounter.GetStartingLocationForRacerNumber(i, 7), 5f);
				}
			}
		}
		if (this.Locations != null)
		{
			Gizmos.color = Color.white;
			int num = 0;
			using (List<GameObject>.Enumerator enumerator = this.Locations.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					GameObject gameObject = enumerator.Current;
					Gizmos.DrawIcon(gameObject.transform.position, num.ToString());
					Gizmos.DrawWireSphere(gameObject.transform.position, 50f);
					Gizmos.DrawWireSphere(gameObject.transform.position, 13f);
					num++;
				}
			}
			// Lines join each location to the next one. The closing segment back to location 0 is
			// drawn only when Loop is set.
			int num2 = 1;
			for (int i = 0; i < this.Locations.Count; i++)
			{
				Gizmos.DrawLine(this.GetLocation(i), this.GetLocation(num2));
				num2++;
				if (num2 >= this.Locations.Count)
				{
					if (!this.Loop)
					{
						return;
					}
					num2 = 0;
				}
			}
		}
	}

	public GameObject RingVisualObject;

	public List<GameObject> Locations = new List<GameObject>();

	public bool Loop;

	public int Laps = 3;

	public string MusicEventName = "";

	public int RaceID;

	public PLRaceDisplay MyDisplay;

	[HideInInspector]
	public bool InProgress;

	[HideInInspector]
	public bool RaceEnded;

	[HideInInspector]
	public bool ReadyToStart;

	[HideInInspector]
	public float StartInSeconds = 30f;

	private bool PlayRaceWinSFX = true;

	private bool PlayRaceLoseSFX = true;

	private PLRaceEncounterBase MyRacingEncounter;
}
