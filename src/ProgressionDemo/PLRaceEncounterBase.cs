/*
 * Runs the shared logic of race encounters. On the master client it builds a field of six AI
 * opponents from racing-type ships already in the sector and pads the field with new ships
 * carrying preset component overrides. It spawns them on a staggered grid behind the race's first
 * location and names them by race ID. Update drives the cycle each frame: it spawns opponents once
 * the race is ready or running and removes finished ones after it ends. While the race runs on the
 * master client, it also scatters recharge pickups, gathers every ship tied to the race into
 * Racers, makes them mutually hostile and sometimes damages AI systems or sends boarding bots to
 * the player ship. The player starts in grid slot 6, behind the opponents' slots 0 to 5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLRaceEncounterBase : PLPersistantEncounterInstance
{
	/// <summary>
	/// Guards SpawnOpponents so it runs once per race. Update sets it before spawning and clears it
	/// when the race ends, which lets a later start spawn again.
	/// </summary>
	protected bool SpawnedOpponents;

	/// <summary>
	/// Stays false unless a subclass sets it; while false, racers suffer no system damage and no
	/// boarding bots appear.
	/// </summary>
	protected bool ShouldSpawnBoardingBots;

	/// <summary>
	/// Every ship seen with CurrentRace equal to this race while it runs on the master client.
	/// Entries are only added here, and only InitGame clears the list.
	/// </summary>
	protected List<PLShipInfoBase> Racers = new List<PLShipInfoBase>();

	/// <summary>
	/// Opponent records for this race, both those found in the sector and those created to fill the
	/// field to six.
	/// </summary>
	protected List<PLPersistantShipInfo> OpponentPSIs = new List<PLPersistantShipInfo>();

	/// <summary>
	/// Recharge pickups this encounter created. Destroyed entries are pruned each frame, and the
	/// count is capped at 5.
	/// </summary>
	protected List<PLProgramRechargePickup> MySpawnedPickups = new List<PLProgramRechargePickup>();

	/// <summary>
	/// Boarding bots sent to the player ship. Destroyed entries are pruned before each spawn, and
	/// at most 3 may exist at once.
	/// </summary>
	protected List<PLBoardingBot> MyBoardingBots = new List<PLBoardingBot>();

	/// <summary>
	/// The constructor below replaces both initial values (with 1 and 2), and a subclass
	/// constructor, which runs after it, may replace them again.
	/// </summary>
	protected int BaseRacerCompLevel = 5;

	/// <summary>
	/// Exclusive upper bound of the random bonus added to each opponent component level.
	/// Random.Range(0, 2) yields 0 or 1.
	/// </summary>
	protected int AdditionalRandomRacerCompLevelAdditionMax = 3;

	public PLRaceEncounterBase(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		ShouldEndWarpWithVelocity = false;
		BaseRacerCompLevel = 1;
		AdditionalRandomRacerCompLevelAdditionMax = 2;
	}

	/// <summary>
	/// Unsigned range check: after subtracting 38, values below 38 wrap to large uint values, so
	/// only enum values 38 through 43 return true.
	/// </summary>
	private bool IsRacingShipType(EShipType type)
	{
		if ((uint)(type - 38) <= 5u)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the live list rather than a copy, so callers see later additions.
	/// </summary>
	public List<PLShipInfoBase> GetRacers()
	{
		return Racers;
	}

	public override void InitGameCustomLoadFunction(int data0, int data1)
	{
		base.InitGameCustomLoadFunction(data0, data1);
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		// Clearing both lists on each InitGame means SpawnOpponents starts from an empty field.
		OpponentPSIs.Clear();
		Racers.Clear();
	}

	private void SpawnOpponents()
	{
		PLSectorInfo sectorID = PLServer.GetSectorWithID(GetSectorID());
		// Size of the opponent field. It is also the number of grid slots spawned and the count
		// passed to DelayedShipPositioning.
		int num = 6;
		if (PhotonNetwork.isMasterClient)
		{
			// Adds racing-type ships in this sector on top of whatever OpponentPSIs already holds.
			foreach (PLPersistantShipInfo aLLPSI in PLServer.Instance.AllPSIs)
			{
				if (aLLPSI != null && IsRacingShipType(aLLPSI.Type) && aLLPSI.MyCurrentSector.ID == GetSectorID())
				{
					OpponentPSIs.Add(aLLPSI);
				}
			}
			if (OpponentPSIs.Count < num)
			{
				// Works out how many ships are missing from the field of six. Example: with 2
				// found, num2 is 4, so E_RACER_01, 05, 04 and 03 are created for i = 0 to 3; the
				// type follows the pad index i, not the final slot.
				int num2 = num - OpponentPSIs.Count;
				for (int i = 0; i < num2; i++)
				{
					PLPersistantShipInfo pLPersistantShipInfo = null;
					pLPersistantShipInfo = ((i == 0) ? new PLPersistantShipInfo(EShipType.E_RACER_01, 0, sectorID) : ((i != 1) ? ((i != 2) ? ((i != 3) ? ((i != 4) ? ((i != 5) ? null : new PLPersistantShipInfo(EShipType.E_RACER_06, 0, sectorID)) : new PLPersistantShipInfo(EShipType.E_RACER_02, 0, sectorID)) : new PLPersistantShipInfo(EShipType.E_RACER_03, 0, sectorID)) : new PLPersistantShipInfo(EShipType.E_RACER_04, 0, sectorID)) : new PLPersistantShipInfo(EShipType.E_RACER_05, 0, sectorID)));
					OpponentPSIs.Add(pLPersistantShipInfo);
					// Each override replaces the component in the given slot with a fixed type and
					// subtype. Its level is an offset plus BaseRacerCompLevel plus a bonus drawn
					// separately per component. Example with PLRace3Encounter's values of 3 and 3:
					// 3 + 3 + Random.Range(0, 3) gives level 6, 7 or 8.
					ComponentOverrideData componentOverrideData = new ComponentOverrideData();
					componentOverrideData.CompTypeToReplace = 6;
					componentOverrideData.CompType = 6;
					componentOverrideData.CompSubType = 2;
					componentOverrideData.ReplaceExistingComp = true;
					componentOverrideData.SlotNumberToReplace = 0;
					componentOverrideData.CompLevel = 3 + BaseRacerCompLevel + UnityEngine.Random.Range(0, AdditionalRandomRacerCompLevelAdditionMax);
					pLPersistantShipInfo.CompOverrides.Add(componentOverrideData);
					componentOverrideData = new ComponentOverrideData();
					componentOverrideData.CompTypeToReplace = 1;
					componentOverrideData.CompType = 1;
					componentOverrideData.CompSubType = 9;
					componentOverrideData.ReplaceExistingComp = true;
					componentOverrideData.SlotNumberToReplace = 0;
					componentOverrideData.CompLevel = 2 + BaseRacerCompLevel + UnityEngine.Random.Range(0, AdditionalRandomRacerCompLevelAdditionMax);
					pLPersistantShipInfo.CompOverrides.Add(componentOverrideData);
					componentOverrideData = new ComponentOverrideData();
					componentOverrideData.CompTypeToReplace = 25;
					componentOverrideData.CompType = 25;
					componentOverrideData.CompSubType = 3;
					componentOverrideData.ReplaceExistingComp = true;
					componentOverrideData.SlotNumberToReplace = 0;
					componentOverrideData.CompLevel = 2 + BaseRacerCompLevel + UnityEngine.Random.Range(0, AdditionalRandomRacerCompLevelAdditionMax);
					pLPersistantShipInfo.CompOverrides.Add(componentOverrideData);
					componentOverrideData = new ComponentOverrideData();
					componentOverrideData.CompTypeToReplace = 25;
					componentOverrideData.CompType = 25;
					componentOverrideData.CompSubType = 3;
					componentOverrideData.ReplaceExistingComp = true;
					componentOverrideData.SlotNumberToReplace = 1;
					componentOverrideData.CompLevel = 2 + BaseRacerCompLevel + UnityEngine.Random.Range(0, AdditionalRandomRacerCompLevelAdditionMax);
					pLPersistantShipInfo.CompOverrides.Add(componentOverrideData);
					componentOverrideData = new ComponentOverrideData();
					componentOverrideData.CompTypeToReplace = 26;
					componentOverrideData.CompType = 26;
					componentOverrideData.ReplaceExistingComp = true;
					componentOverrideData.SlotNumberToReplace = 0;
					componentOverrideData.CompLevel = BaseRacerCompLevel + UnityEngine.Random.Range(0, AdditionalRandomRacerCompLevelAdditionMax);
					pLPersistantShipInfo.CompOverrides.Add(componentOverrideData);
					componentOverrideData = new ComponentOverrideData();
					componentOverrideData.CompTypeToReplace = 26;
					componentOverrideData.CompType = 26;
					componentOverrideData.ReplaceExistingComp = true;
					componentOverrideData.SlotNumberToReplace = 1;
					componentOverrideData.CompLevel = BaseRacerCompLevel + UnityEngine.Random.Range(0, AdditionalRandomRacerCompLevelAdditionMax);
					componentOverrideData = new ComponentOverrideData();
					componentOverrideData.CompTypeToReplace = 9;
					componentOverrideData.CompType = 9;
					componentOverrideData.CompSubType = 3;
					componentOverrideData.ReplaceExistingComp = true;
					componentOverrideData.SlotNumberToReplace = 0;
					componentOverrideData.CompLevel = BaseRacerCompLevel + 1 + UnityEngine.Random.Range(0, AdditionalRandomRacerCompLevelAdditionMax);
					pLPersistantShipInfo.CompOverrides.Add(componentOverrideData);
					componentOverrideData = new ComponentOverrideData();
					componentOverrideData.CompTypeToReplace = 9;
					componentOverrideData.CompType = 9;
					componentOverrideData.CompSubType = 3;
					componentOverrideData.ReplaceExistingComp = true;
					componentOverrideData.SlotNumberToReplace = 1;
					componentOverrideData.CompLevel = BaseRacerCompLevel + 1 + UnityEngine.Random.Range(0, AdditionalRandomRacerCompLevelAdditionMax);
					pLPersistantShipInfo.CompOverrides.Add(componentOverrideData);
					componentOverrideData = new ComponentOverrideData();
					componentOverrideData.CompTypeToReplace = 3;
					componentOverrideData.CompType = 3;
					componentOverrideData.ReplaceExistingComp = true;
					componentOverrideData.SlotNumberToReplace = 0;
					componentOverrideData.CompSubType = 8;
					componentOverrideData.CompLevel = 1 + BaseRacerCompLevel + UnityEngine.Random.Range(0, AdditionalRandomRacerCompLevelAdditionMax);
					pLPersistantShipInfo.CompOverrides.Add(componentOverrideData);
					componentOverrideData = new ComponentOverrideData();
					componentOverrideData.CompTypeToReplace = 7;
					componentOverrideData.CompType = 7;
					componentOverrideData.ReplaceExistingComp = true;
					componentOverrideData.SlotNumberToReplace = 0;
					componentOverrideData.CompSubType = 2;
					componentOverrideData.CompLevel = 4 + BaseRacerCompLevel + UnityEngine.Random.Range(0, AdditionalRandomRacerCompLevelAdditionMax);
					pLPersistantShipInfo.CompOverrides.Add(componentOverrideData);
					componentOverrideData = new ComponentOverrideData();
					componentOverrideData.CompTypeToReplace = 7;
					componentOverrideData.CompType = 7;
					componentOverrideData.ReplaceExistingComp = true;
					componentOverrideData.SlotNumberToReplace = 1;
					componentOverrideData.CompSubType = 2;
					componentOverrideData.CompLevel = 4 + BaseRacerCompLevel + UnityEngine.Random.Range(0, AdditionalRandomRacerCompLevelAdditionMax);
					pLPersistantShipInfo.CompOverrides.Add(componentOverrideData);
				}
			}
			// Resets every opponent, found or new, to unflagged and intact, with full hull and
			// shields and faction 1.
			foreach (PLPersistantShipInfo oPSI in OpponentPSIs)
			{
				oPSI.IsFlagged = false;
				oPSI.IsShipDestroyed = false;
				oPSI.HullPercent = 1f;
				oPSI.ShldPercent = 1f;
				oPSI.FactionID = 1;
			}
		}
		// Records that already have a ship instance are left in place; only the others get a ship.
		for (int j = 0; j < num; j++)
		{
			if (OpponentPSIs.Count > j && OpponentPSIs[j] != null && OpponentPSIs[j].ShipInstance == null)
			{
				// The ship is created at the origin; the coroutine moves it to its grid slot
				// later.
				OpponentPSIs[j].ShipInstance = SpawnEnemyShip(OpponentPSIs[j].Type, OpponentPSIs[j], Vector3.zero, default(Quaternion));
				// Passing num as numOpponents makes the coroutine place the ship among num + 1
				// slots, the extra slot being the player's.
				OpponentPSIs[j].ShipInstance.StartCoroutine(DelayedShipPositioning(OpponentPSIs[j], j, num));
				OpponentPSIs[j].ShipInstance.CurrentRace = m_race;
				OpponentPSIs[j].ShipInstance.NoRepLossOnKilled = true;
			}
		}
		// num3 is the opponent's index in OpponentPSIs and picks its name from the set for the
		// current RaceID. Race IDs other than 1 and 2 use the same set as 0, and indices past 5
		// get the first name of their set.
		int num3 = 0;
		foreach (PLPersistantShipInfo current in OpponentPSIs)
		{
			switch (m_race.RaceID)
			{
			case 1:
				switch (num3)
				{
				case 0:
				default:
					current.ShipInstance.ShipNameValue = "Critical System Failure!";
					break;
				case 1:
					current.ShipInstance.ShipNameValue = "The Breakneck Bunch";
					break;
				case 2:
					current.ShipInstance.ShipNameValue = "Dominator";
					break;
				case 3:
					current.ShipInstance.ShipNameValue = "Right of Way";
					break;
				case 4:
					current.ShipInstance.ShipNameValue = "Solar Flare";
					break;
				case 5:
					current.ShipInstance.ShipNameValue = "After-Image";
					break;
				}
				break;
			case 0:
			default:
				switch (num3)
				{
				case 0:
				default:
					current.ShipInstance.ShipNameValue = "Yellow Bolt";
					break;
				case 1:
					current.ShipInstance.ShipNameValue = "Upshot";
					break;
				case 2:
					current.ShipInstance.ShipNameValue = "Clean Getaway";
					break;
				case 3:
					current.ShipInstance.ShipNameValue = "Misdirection";
					break;
				case 4:
					current.ShipInstance.ShipNameValue = "Driftmaster";
					break;
				case 5:
					current.ShipInstance.ShipNameValue = "Slipstream";
					break;
				}
				break;
			case 2:
				switch (num3)
				{
				case 0:
				default:
					current.ShipInstance.ShipNameValue = "Warp Driver";
					break;
				case 1:
					current.ShipInstance.ShipNameValue = "Flying Dutchman";
					break;
				case 2:
					current.ShipInstance.ShipNameValue = "Time Slicer";
					break;
				case 3:
					current.ShipInstance.ShipNameValue = "The Ghost";
					break;
				case 4:
					current.ShipInstance.ShipNameValue = "Shock Absorber";
					break;
				case 5:
					current.ShipInstance.ShipNameValue = "Triple Time";
					break;
				}
				break;
			}
			num3++;
		}
	}

	/// <summary>
	/// Waits two end-of-frames after the spawn. Then, for five frames in a row, it sets the ship's
	/// transform and rigidbody to its grid slot facing the race direction and zeroes its velocity,
	/// so motion gained in between does not carry it off the slot.
	/// </summary>
	private IEnumerator DelayedShipPositioning(PLPersistantShipInfo psi, int i, int numOpponents)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		int loops = 0;
		while (loops < 5)
		{
			psi.ShipInstance.Exterior.transform.position = GetStartingLocationForRacerNumber(i, numOpponents + 1);
			psi.ShipInstance.Exterior.transform.rotation = Quaternion.LookRotation(GetRaceStartingDir());
			psi.ShipInstance.Exterior.GetComponent<Rigidbody>().MovePosition(psi.ShipInstance.Exterior.transform.position);
			psi.ShipInstance.Exterior.GetComponent<Rigidbody>().MoveRotation(psi.ShipInstance.Exterior.transform.rotation);
			psi.ShipInstance.Exterior.GetComponent<Rigidbody>().velocity = Vector3.zero;
			yield return new WaitForEndOfFrame();
			int num = loops;
			loops = num + 1;
		}
	}

	/// <summary>
	/// Empty override: the base class's asteroid creation never runs for race encounters.
	/// </summary>
	protected override void CreateAsteroids(int inHubID)
	{
	}

	/// <summary>
	/// After warp, turns the player ship to face the race direction; this is skipped when there is
	/// no player ship or exterior rigidbody.
	/// </summary>
	public override void OnEndWarp()
	{
		base.OnEndWarp();
		if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody != null)
		{
			PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.MoveRotation(Quaternion.LookRotation(GetRaceStartingDir()));
		}
	}

	/// <summary>
	/// Direction of the first leg, from race location 0 to location 1; falls back to
	/// Vector3.forward when no race is set.
	/// </summary>
	private Vector3 GetRaceStartingDir()
	{
		if (m_race == null)
		{
			return Vector3.forward;
		}
		return (m_race.GetLocation(1) - m_race.GetLocation(0)).normalized;
	}

	/// <summary>
	/// Grid slot num lies num × 80 units behind location 0 along the race direction and 25 units to
	/// one side: one side for even slots, the other for odd. Example: slot 1 is 80 back and +25
	/// across; slot 6, the player's, is 480 back and −25 across.
	/// </summary>
	public Vector3 GetStartingLocationForRacerNumber(int num, int numTotal)
	{
		Vector3 raceStartingDir = GetRaceStartingDir();
		// The sideways axis is perpendicular to both the race direction and world up. If the race
		// direction were vertical, the cross product would be zero and every slot would lie on the
		// race axis.
		Vector3 normalized = Vector3.Cross(raceStartingDir, Vector3.up).normalized;
		Vector3 vector;
		if (m_race != null)
		{
			vector = m_race.GetLocation(0);
		}
		else
		{
			vector = Vector3.zero;
		}
		Vector3 vector2 = vector - raceStartingDir * (float)num * 80f;
		Vector3 vector3 = normalized * ((num % 2 == 0) ? (-25) : 25);
		return vector2 + vector3;
	}

	public override void PlayerEnter(int inHubID)
	{
		base.PlayerEnter(inHubID);
	}

	public override void Update()
	{
		base.Update();
		// Nothing below runs until there is a race and the local player is in the encounter.
		if (!(m_race != null) || !PlayerInEncounter)
		{
			return;
		}
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			// Reassigned every frame so the player ship always carries this race.
			PLEncounterManager.Instance.PlayerShip.CurrentRace = m_race;
		}
		if (m_race.RaceEnded)
		{
			if (SpawnedOpponents)
			{
				SpawnedOpponents = false;
			}
			foreach (PLPersistantShipInfo oPSI in OpponentPSIs)
			{
				if (oPSI != null && oPSI.ShipInstance != null && oPSI.ShipInstance.CompletedLaps >= m_race.Laps)
				{
					oPSI.ShipInstance.AboutToBeDestroyed();
					PhotonNetwork.Destroy(oPSI.ShipInstance.ShipRoot);
				}
			}
			// Drops records whose ship instance is null or destroyed, since Unity's equality check
			// reports destroyed objects as null.
			OpponentPSIs.RemoveAll((PLPersistantShipInfo item) => item == null || item.ShipInstance == null);
		}
		else if (m_race.ReadyToStart || m_race.InProgress)
		{
			// Only the master client spawns, and only once while SpawnedOpponents stays set.
			if (!SpawnedOpponents && PhotonNetwork.isMasterClient)
			{
				SpawnedOpponents = true;
				SpawnOpponents();
				// Broadcasts the player start point (grid slot 6) and the race direction to all
				// clients.
				PLServer.Instance.photonView.RPC("ResetPlayerShipPosition", PhotonTargets.All, GetPlayerStartLoc(), GetRaceStartingDir());
			}
		}
		// The pickup, racer and hazard logic below runs only on the master client while the race
		// is in progress.
		if (PLServer.Instance == null || !PhotonNetwork.isMasterClient || !m_race.InProgress)
		{
			return;
		}
		MySpawnedPickups.RemoveAll((PLProgramRechargePickup item) => item == null);
		// Range(0, 800) < 2 passes for 0 or 1, a 1-in-400 chance per frame, and only while fewer
		// than five pickups exist.
		if (UnityEngine.Random.Range(0, 800) < 2 && MySpawnedPickups.Count < 5)
		{
			// Up to 30 tries. The first candidate that passes every check is spawned and the loop
			// stops; if none passes, no pickup appears this frame.
			for (int i = 0; i < 30; i++)
			{
				Vector3 vector = m_race.GetLocation(UnityEngine.Random.Range(0, m_race.Locations.Count));
				// The candidate point lies within 70 units of a randomly chosen race location.
				Vector3 vector2 = vector + UnityEngine.Random.insideUnitSphere * 70f;
				// Rejects a point that is within 500 units of a pickup, within 900 units of any
				// ship or within 2 units of a collider. It also rejects a point whose line to the
				// race location is blocked on layer mask 1.
				if (!AnyPickupsNearPosition(vector2) && !AnyShipsNearPosition(vector2) && !AnyCollidersIntersectingPosition(vector2) && !Physics.Linecast(vector2, vector, 1))
				{
					GameObject gameObject = PhotonNetwork.InstantiateSceneObject("NetworkPrefabs/ProgramRecharge", vector2, Quaternion.identity, 0, null);
					MySpawnedPickups.Add(gameObject.GetComponent<PLProgramRechargePickup>());
					break;
				}
			}
		}
		// Any ship whose CurrentRace is this race joins Racers, the player ship included.
		foreach (PLShipInfoBase value in PLEncounterManager.Instance.AllShips.Values)
		{
			if (value != null && value.CurrentRace == m_race && !Racers.Contains(value))
			{
				Racers.Add(value);
			}
		}
		foreach (PLShipInfoBase racer in Racers)
		{
			if (!(racer != null))
			{
				continue;
			}
			// Range(0, 3500) < 2 is a 1-in-1750 chance per racer per frame. It is skipped for
			// ships with an active quantum shield.
			if (ShouldSpawnBoardingBots && !racer.IsQuantumShieldActive && UnityEngine.Random.Range(0, 3500) < 2)
			{
				if (!racer.GetIsPlayerShip())
				{
					// An AI racer loses 5 to 18 health on one of systems 0 to 3, clamped between 0
					// and that system's maximum; if the system is missing, nothing happens.
					PLMainSystem systemFromID = racer.GetSystemFromID(UnityEngine.Random.Range(0, 4));
					if (systemFromID != null)
					{
						systemFromID.Health -= UnityEngine.Random.Range(5f, 18f);
						systemFromID.Health = Mathf.Clamp(systemFromID.Health, 0f, systemFromID.MaxHealth);
					}
				}
				else
				{
					MyBoardingBots.RemoveAll((PLBoardingBot item) => item == null);
					if (MyBoardingBots.Count < 3)
					{
						// The bot is network-instantiated at the first entry of the player ship's
						// MyTLI.AllTTIs and assigned to the player ship.
						PLBoardingBot component = PhotonNetwork.Instantiate("NetworkPrefabs/BoardingBot", PLEncounterManager.Instance.PlayerShip.MyTLI.AllTTIs[0].transform.position, PLEncounterManager.Instance.PlayerShip.MyTLI.AllTTIs[0].transform.rotation, 0).GetComponent<PLBoardingBot>();
						if (component != null)
						{
							component.MyCurrentTLI = PLEncounterManager.Instance.PlayerShip.MyTLI;
							component.CurrentShip = PLEncounterManager.Instance.PlayerShip;
						}
						MyBoardingBots.Add(component);
					}
				}
			}
			// Each racer marks every other racer as hostile. This repeats every frame, so ships
			// that join Racers later are covered too.
			foreach (PLShipInfoBase racer2 in Racers)
			{
				if (racer2 != null && racer != racer2)
				{
					racer.AddHostileShip(racer2);
				}
			}
		}
	}

	/// <summary>
	/// Counts other ships in this race whose exteriors lie within range of inShip. Comparing
	/// squared distances avoids a square root.
	/// </summary>
	private int GetNumberOfShipsInRangeOfShip(PLShipInfoBase inShip, float range)
	{
		int num = 0;
		foreach (PLShipInfoBase value in PLEncounterManager.Instance.AllShips.Values)
		{
			if (value != null && value != inShip && value.CurrentRace == m_race && Vector3.SqrMagnitude(value.Exterior.transform.position - inShip.Exterior.transform.position) < range * range)
			{
				num++;
			}
		}
		return num;
	}

	private bool AnyPickupsNearPosition(Vector3 pos)
	{
		foreach (PLProgramRechargePickup mySpawnedPickup in MySpawnedPickups)
		{
			// 250000 is 500 squared, so this checks a 500-unit radius.
			if (mySpawnedPickup != null && Vector3.SqrMagnitude(mySpawnedPickup.transform.position - pos) < 250000f)
			{
				return true;
			}
		}
		return false;
	}

	private bool AnyShipsNearPosition(Vector3 pos)
	{
		foreach (PLShipInfoBase value in PLEncounterManager.Instance.AllShips.Values)
		{
			// 810000 is 900 squared, a 900-unit radius; ships without an exterior are ignored.
			if (value != null && value.Exterior != null && Vector3.SqrMagnitude(value.Exterior.transform.position - pos) < 810000f)
			{
				return true;
			}
		}
		return false;
	}

	private bool AnyCollidersIntersectingPosition(Vector3 pos)
	{
		// True when any collider overlaps a 2-unit sphere at pos.
		Collider[] array = Physics.OverlapSphere(pos, 2f);
		if (array.Length != 0)
		{
			return true;
		}
		return false;
	}

	public override Vector3 GetPlayerStartLoc()
	{
		// Slot 6 puts the player one row behind the last opponent slot, slot 5.
		return GetStartingLocationForRacerNumber(6, 6);
	}
}
