/*
 * Runs a self-contained tutorial scene. Once the server and a teleport location with sub hub ID
 * 9001 exist, it registers a local player and pawn. After that, every frame it chooses a training
 * mode from the trigger volume the local pawn stands in, writes that mode's instructions to a text
 * panel, and forces ship state (power levels, turret charge and heat, shields, cargo, drones and
 * targets) to match the exercise. The mode chosen early in Update drives both the text switch and
 * the later ship switch in the same call. PrevShipMode carries the mode from the previous frame,
 * and two PLAcademyLever flags move the engineering and science drills along.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Token: 0x02000A4E RID: 2638
public partial class PLAcademy : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently awakened academy and not cleared in OnDestroy.
	/// </summary>
	public static PLAcademy Instance;

	public PLPawn Pawn;

	public PLPlayer Player;

	/// <summary>
	/// Training ship; Start gives it a fresh space target ID from the server counter.
	/// </summary>
	public PLShipInfo Ship;

	/// <summary>
	/// Rewritten every frame by the mode switch in Update.
	/// </summary>
	public Text AcademyTopScreenText;

	/// <summary>
	/// Read for TestPassed and for ConduitWithExtraDecay, whose values 0 to 3 each add a crew
	/// request line.
	/// </summary>
	public PLEngineerPowerTest EngTest;

	/// <summary>
	/// Index into RespawnTransforms used by RespawnPawn; it must be within the array bounds.
	/// </summary>
	public int RespawnTransformID;

	public Transform[] RespawnTransforms;

	/// <summary>
	/// Recomputed each frame from the volume checks, except in the engineering area, where the
	/// lever toggles between idle and combat sim.
	/// </summary>
	public AcademyShipMode ShipMode;

	/// <summary>
	/// Lever pulled down (ShouldBeUp false) turns engineering idle into combat sim; raised again,
	/// it turns it back.
	/// </summary>
	public PLAcademyLever EngReacSimulation;

	/// <summary>
	/// While this lever is up, Update lowers the server's jumps-needed counter once every two
	/// seconds.
	/// </summary>
	public PLAcademyLever SciWarpSimulation;

	/// <summary>
	/// The volumes are tested in the order enter, piloting, weapons, science, engineering, exit, so
	/// where two overlap the earlier one wins.
	/// </summary>
	public PLAABB EnterVolume;

	public PLAABB ExitVolume;

	public PLAABB PilotingAreaVolume;

	public PLAABB WeaponsAreaVolume;

	public PLAABB EngAreaVolume;

	public PLAABB SciAreaVolume;

	/// <summary>
	/// While this panel is active, Update keeps replaying a spark sound on it.
	/// </summary>
	public GameObject RepairableDoorPanel_Room1;

	private float LastSparkPlayedTime;

	/// <summary>
	/// Must be collected before the piloting test can pass.
	/// </summary>
	public PLSpaceScrap PilotingGoalScrap;

	/// <summary>
	/// Update measures the ship's distance to this point for the piloting countdown.
	/// </summary>
	public Transform PilotingGoalTransform;

	/// <summary>
	/// Latched to true once the piloting conditions hold; nothing in this class sets it back.
	/// </summary>
	private bool PilotingTestPassed;

	/// <summary>
	/// Compared against DronesKilledCountMax, which starts at 3, for the weapons message.
	/// </summary>
	public int DronesKilledCount;

	private Vector3 StartingPawnPos;

	/// <summary>
	/// Time of the last simulated warp tick, spacing the counter decrements at least two seconds
	/// apart.
	/// </summary>
	private float LastSimulatedWarpTime;

	/// <summary>
	/// Compared against TalentsResearchedMax, which starts at 3, for the science message.
	/// </summary>
	public int TalentsResearched;

	/// <summary>
	/// Null means no weapons drone is present; one is spawned again whenever this is null and the
	/// local player holds turret 0.
	/// </summary>
	public PLShipInfoBase WeapTestDroneSpawn;

	/// <summary>
	/// Used both to place the weapons drone at a random entry and to spawn one turret-1 target per
	/// non-null entry.
	/// </summary>
	public Transform[] DroneSpawnTransforms;

	/// <summary>
	/// Science-mode drone, spawned at a random ScienceDroneSpawnTransforms entry while the science
	/// mode is active.
	/// </summary>
	public PLShipInfoBase ScienceTestDroneSpawn;

	public Transform[] ScienceDroneSpawnTransforms;

	public GameObject SpaceTargetPrefab;

	/// <summary>
	/// Stays false, and setup is retried each frame, until the teleport location is found.
	/// </summary>
	private bool playerIsSetup;

	/// <summary>
	/// Holds the previous frame's mode, so engineering idle can reset power only on the frame it is
	/// entered.
	/// </summary>
	private AcademyShipMode PrevShipMode;

	// Token: 0x0600476F RID: 18287 RVA: 0x00025851 File Offset: 0x00023A51
	private void Awake()
	{
		PLAcademy.Instance = this;
	}

	// Token: 0x06004770 RID: 18288 RVA: 0x00025859 File Offset: 0x00023A59
	private void OnDestroy()
	{
		// Leaving the scene takes Photon back out of offline mode.
		PhotonNetwork.offlineMode = false;
	}

	// Token: 0x06004771 RID: 18289 RVA: 0x0027B8E0 File Offset: 0x00029AE0
	private void Start()
	{
		// Post-increment hands the ship the counter's current value and advances the counter. For
		// example, a counter of 7 gives the ship ID 7 and leaves the counter at 8.
		this.Ship.SetShipID(PLServer.ServerSpaceTargetIDCounter++);

		if (this.AcademyTopScreenText != null && this.AcademyTopScreenText.canvas != null)
		{
			// AddMissingComponent reuses an existing raycaster or adds one, with no blocking
			// objects set.
			NGUITools.AddMissingComponent<OVRRaycaster>(this.AcademyTopScreenText.canvas.gameObject).blockingObjects = OVRRaycaster.BlockingObjects.None;
			this.AcademyTopScreenText.canvas.gameObject.AddComponent<PLInputManagerSwitcher>();
			this.AcademyTopScreenText.canvas.gameObject.AddComponent<PLBasicUICanvasSwitcher>().WorldSpace_SpaceModifier = 0.33f;
			// Keeps the text itself from catching UI raycasts.
			this.AcademyTopScreenText.raycastTarget = false;
		}
	}

	// Token: 0x06004772 RID: 18290 RVA: 0x00025861 File Offset: 0x00023A61
	public void RespawnPawn(int data0, int data1)
	{
		// data0 and data1 are ignored; only RespawnTransformID picks the position.
		this.Pawn.transform.position = this.RespawnTransforms[this.RespawnTransformID].position;
	}

	// Token: 0x06004773 RID: 18291 RVA: 0x0027B9AC File Offset: 0x00029BAC
	private void Update()
	{
		// Runs each frame until setup succeeds. The mission start at the end of this block is
		// tried on every one of those frames, including the frame setup completes.
		if (!this.playerIsSetup && PLServer.Instance != null)
		{
			if (PLTeleportationLocationInstance.GetTLIWIthSubHubID(9001) != null)
			{
				// The player takes the lowest free ID, and the pawn below is tagged with that same
				// ID.
				this.Player.SetPlayerID(PLServer.Instance.GetLowestAvailablePlayerID());
				this.Player.SetSubHubAndTTIID(9001, 0);
				this.Player.RaceID = 0;
				this.Player.SetClassID(0);
				this.Player.SetHasStarted(true);
				this.Player.SpawnedStartPawn = true;
				this.Player.OnPlanet = true;
				this.Player.SpawnedPrefabName = "PLPawnHuman";
				// Added to the server's AllPlayers list so lookups by player ID can find it.
				PLServer.Instance.AllPlayers.Add(this.Player);
				this.Pawn.SetPlayerID(this.Player.GetPlayerID());
				this.Player.SetPawn(this.Pawn);
				this.playerIsSetup = true;
				this.StartingPawnPos = this.Pawn.transform.position;
			}
			PLServer.Instance.AttemptStartMissionOfTypeID(96745, false, default(PhotonMessageInfo));
		}
		if (this.playerIsSetup)
		{
			// Reasserted each frame so the network manager keeps treating this player and pawn as
			// local.
			PLNetworkManager.Instance.LocalPlayerID = this.Player.GetPlayerID();
			PLNetworkManager.Instance.LocalPlayer = this.Player;
			PLNetworkManager.Instance.ViewedPawn = this.Pawn;
			PLNetworkManager.Instance.MyLocalPawn = this.Pawn;
			// The pawn is put on the ship only while its player holds turret 0.
			if (this.Ship.GetCurrentTurretControllerPlayerID(0) == this.Player.GetPlayerID())
			{
				this.Pawn.CurrentShip = this.Ship;
			}
			else
			{
				this.Pawn.CurrentShip = null;
			}
			// Holding either the ship controls or turret 0 counts as being off the planet.
			if (this.Ship.GetCurrentShipControllerPlayerID() == this.Player.GetPlayerID() || this.Ship.GetCurrentTurretControllerPlayerID(0) == this.Player.GetPlayerID())
			{
				this.Player.OnPlanet = false;
			}
			else
			{
				this.Player.OnPlanet = true;
			}
		}
		if (this.RepairableDoorPanel_Room1 != null && this.RepairableDoorPanel_Room1.activeSelf && Time.time - this.LastSparkPlayedTime > 0.3f)
		{
			// Moving the timestamp back by up to 0.1 s makes sparks fire 0.2 to 0.3 s apart. For
			// example, a random value of 0.5 moves it back 0.05 s, so the next spark fires after
			// about 0.25 s.
			this.LastSparkPlayedTime = Time.time - UnityEngine.Random.value * 0.1f;
			PLMusic.PostEvent("play_sx_wastedwing_spark_explosion", this.RepairableDoorPanel_Room1);
		}
		if (this.SciWarpSimulation.ShouldBeUp && Time.time - this.LastSimulatedWarpTime > 2f)
		{
			this.LastSimulatedWarpTime = Time.time;
			// Stops at zero. For example, a counter of 3 reaches 0 after about six seconds with
			// the lever up.
			if (PLServer.Instance != null && (int)PLServer.Instance.JumpsNeededToResearchTalent > 0)
			{
				PLServer.Instance.JumpsNeededToResearchTalent -= 1;
			}
		}
		if (PLNetworkManager.Instance.MyLocalPawn != null)
		{
			if (this.EnterVolume.Contains(PLNetworkManager.Instance.MyLocalPawn.transform.position, 1f))
			{
				this.ShipMode = AcademyShipMode.E_INTRO;
			}
			else if (this.PilotingAreaVolume.Contains(PLNetworkManager.Instance.MyLocalPawn.transform.position, 1f))
			{
				this.ShipMode = AcademyShipMode.E_PILOTING;
			}
			else if (this.WeaponsAreaVolume.Contains(PLNetworkManager.Instance.MyLocalPawn.transform.position, 1f))
			{
				this.ShipMode = AcademyShipMode.E_WEAP_TURRETS;
			}
			else if (this.SciAreaVolume.Contains(PLNetworkManager.Instance.MyLocalPawn.transform.position, 1f))
			{
				this.ShipMode = AcademyShipMode.E_SCI_SENSORDISH_AND_PROBES;
			}
			else if (this.EngAreaVolume.Contains(PLNetworkManager.Instance.MyLocalPawn.transform.position, 1f))
			{
				// Inside the engineering area an active combat sim is kept; any other mode on
				// entry becomes idle.
				if (this.ShipMode != AcademyShipMode.E_ENG_IDLE && this.ShipMode != AcademyShipMode.E_ENG_COMBAT_SIM)
				{
					this.ShipMode = AcademyShipMode.E_ENG_IDLE;
				}
			}
			else if (this.ExitVolume.Contains(PLNetworkManager.Instance.MyLocalPawn.transform.position, 1f))
			{
				// The flag makes the leave coroutine start once. ShipMode keeps its last value
				// while the pawn is in the exit volume.
				if (!PLLoader.Instance.IsWaitingOnNetwork)
				{
					PLLoader.Instance.IsWaitingOnNetwork = true;
					PLNetworkManager.Instance.StartCoroutine("DelayedLeaveGame", 0.5f);
				}
			}
			else
			{
				// The default case of the text switch blanks the panel for E_NONE.
				this.ShipMode = AcademyShipMode.E_NONE;
			}
		}
		// Radius around the goal that counts as arrived. The shown distance is (d − 150) × 5
		// rounded, so d = 170 gives b = 20 and shows 100.
		float num = 150f;
		if (!this.PilotingTestPassed)
		{
			// The goal stays -1 until a sector is found. It is chosen once, as the first non-null
			// neighbour within warp range, and never while galaxy pathing is in progress; if none
			// qualifies, it retries next frame.
			if (this.PilotingGoalWarpID == -1 && PLServer.GetCurrentSector() != null && !PLServer.Instance.GalaxyPathing_InProgress)
			{
				foreach (PLSectorInfo plsectorInfo in PLServer.GetCurrentSector().Neighbors)
				{
					if (plsectorInfo != null && plsectorInfo.IsThisSectorWithinPlayerWarpRange())
					{
						this.PilotingGoalWarpID = plsectorInfo.ID;
						break;
					}
				}
			}
			// Passing needs a chosen goal, the collected scrap and the warp target on the goal;
			// distance is not checked here.
			if (this.PilotingGoalWarpID != -1 && this.PilotingGoalScrap.Collected && this.Ship.WarpTargetID == this.PilotingGoalWarpID)
			{
				this.PilotingTestPassed = true;
			}
		}

		switch (this.ShipMode)
		{
			default:
				this.AcademyTopScreenText.text = "";
				break;
			case AcademyShipMode.E_INTRO:
			{
				string str;
				string str2;
				if (!PLInput.Instance.InGamepadMode)
				{
					// The move hint line is left out when Move_Left has no key string, even though
					// it also shows the Forward key.
					if (PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.EInput_Move_Left) != "")
					{
						str = string.Concat(new string[]
						{
							"[",
							PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.EInput_Move_Forward),
							"] [",
							PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.EInput_Move_Left),
							"]\t\t",
							PLLocalize.Localize("move your character"),
							"\n"
						});
					}
					else
					{
						str = "";
					}
					str2 = PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.EInput_Cancel) + "\t\t" + PLLocalize.Localize("unlock mouse cursor") + "\n";
				}
				else
				{
					str = PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.Gamepad_Move_Horizontal) + "\t\t" + PLLocalize.Localize("move your character") + "\n";
					str2 = PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.Gamepad_Switch_Mode) + "\t\t" + PLLocalize.Localize("unlock cursor") + "\n";
				}
				this.AcademyTopScreenText.text = PLLocalize.Localize("Welcome to The Academy!") + "\n\n" + str + str2 + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.EInput_Pause) + "\t\t" + PLLocalize.Localize("open escape menu") + "\n" + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.EInput_ShowSectors) + "\t\t" + PLLocalize.Localize("use tab menu") + "";
				break;
			}
			case AcademyShipMode.E_PILOTING:
				// Checked in order: passed, then VR, then whether the local player is piloting.
				if (this.PilotingTestPassed)
				{
					this.AcademyTopScreenText.text = PLLocalize.Localize("Piloting test passed!");
				}
				else if (PLSteamVR_AllPlatforms.XRSettingsenabled)
				{
					this.AcademyTopScreenText.text = PLLocalize.Localize("Piloting test unavailable in VR mode, although VR piloting is possible outside of The Academy");
				}
				else if (this.Ship.GetCurrentShipControllerPlayerID() == (int)PLNetworkManager.Instance.LocalPlayerID)
				{
					float b = Vector3.Magnitude(this.Ship.Exterior.transform.position - this.PilotingGoalTransform.position) - num;
					if (b > 0f)
					{
						this.AcademyTopScreenText.text = string.Concat(new string[]
						{
							PLLocalize.Localize("Reach the destination without touching the walls"),
							" (",
							(b * 5.0).ToString("0"),
							PLLocalize.Localize("m"),
							")"
						});
					}
					else if (!this.PilotingGoalScrap.Collected)
					{
						this.AcademyTopScreenText.text = PLLocalize.Localize("Collect the scrap by flying near it");
					}
					else if (this.Ship.WarpTargetID != this.PilotingGoalWarpID)
					{
						// Once scrap is collected and the ship is aligned to the goal, the check
						// above has already set PilotingTestPassed this frame, so the passed
						// message takes over.
						if (!this.Ship.MyShipControl.ShowSectorsPilot)
						{
							this.AcademyTopScreenText.text = PLLocalize.Localize("Press") + " [" + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.EInput_Warp) + "] " + PLLocalize.Localize("to show sectors");
						}
						else
						{
							// Shows the sector's name when it is found, otherwise its raw ID.
							PLSectorInfo sectorWithID = PLServer.GetSectorWithID(this.PilotingGoalWarpID);
							if (sectorWithID != null)
							{
								this.AcademyTopScreenText.text = PLLocalize.Localize("Align the ship to sector") + ": " + sectorWithID.Name;
							}
							else
							{
								this.AcademyTopScreenText.text = PLLocalize.Localize("Align the ship to sector") + " " + this.PilotingGoalWarpID.ToString();
							}
						}
					}
				}
				else
				{
					this.AcademyTopScreenText.text = PLLocalize.Localize("Use the nearby piloting station to pilot the ship");
				}
				break;
			case AcademyShipMode.E_ENG_COMBAT_SIM:
				this.AcademyTopScreenText.text = PLLocalize.Localize("Engineer power test in progress");
				// Any other value leaves only the first line.
				switch (this.EngTest.ConduitWithExtraDecay)
				{
				case 0:
					this.AcademyTopScreenText.text = this.AcademyTopScreenText.text + "\n\n" + PLLocalize.Localize("Crew requesting extra power for Engineering!");
					break;
				case 1:
					this.AcademyTopScreenText.text = this.AcademyTopScreenText.text + "\n\n" + PLLocalize.Localize("Crew requesting extra power for Science Lab!");
					break;
				case 2:
					this.AcademyTopScreenText.text = this.AcademyTopScreenText.text + "\n\n" + PLLocalize.Localize("Crew requesting extra power for Shields!");
					break;
				case 3:
					this.AcademyTopScreenText.text = this.AcademyTopScreenText.text + "\n\n" + PLLocalize.Localize("Crew requesting extra power for Weapons!");
					break;
				}
				break;
			case AcademyShipMode.E_ENG_IDLE:
				if (this.EngTest.TestPassed)
				{
					this.AcademyTopScreenText.text = PLLocalize.Localize("Engineer power test passed!");
				}
				else
				{
					this.AcademyTopScreenText.text = PLLocalize.Localize("Click lever to start power test.");
				}
				break;
			case AcademyShipMode.E_WEAP_TURRETS:
				if (this.DronesKilledCount >= this.DronesKilledCountMax)
				{
					this.AcademyTopScreenText.text = PLLocalize.Localize("Weapons test passed!");
				}
				else
				{
					this.AcademyTopScreenText.text = PLLocalize.Localize("Use the main turret to destroy drones") + " (" + this.DronesKilledCount.ToString() + "/" + this.DronesKilledCountMax.ToString() + ")";
				}
				break;
			case AcademyShipMode.E_SCI_SENSORDISH_AND_PROBES:
				if (this.TalentsResearched >= this.TalentsResearchedMax)
				{
					this.AcademyTopScreenText.text = PLLocalize.Localize("Science test passed!");
				}
				else
				{
					this.AcademyTopScreenText.text = PLLocalize.Localize("Gather materials and research new talents") + " (" + this.TalentsResearched.ToString() + "/" + this.TalentsResearchedMax.ToString() + ")";
				}
				break;
		}
		if (this.Ship != null)
		{
			if (this.Ship.GetCurrentTurretControllerPlayerID(0) == (int)PLNetworkManager.Instance.LocalPlayerID)
			{
				if (this.WeapTestDroneSpawn == null)
				{
					// Random.Range with int bounds excludes the upper bound, so this picks an
					// index from 0 to Length − 1; an empty array fails on the index.
					GameObject gameObject = this.DroneSpawnTransforms[UnityEngine.Random.Range(0, this.DroneSpawnTransforms.Length)].gameObject;
					if (gameObject != null)
					{
						// Spawned with default position and rotation, then moved onto the chosen
						// spawn point.
						this.WeapTestDroneSpawn = PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_WDDRONE1, null, default(Vector3), default(Quaternion));
						this.WeapTestDroneSpawn.Exterior.transform.position = gameObject.transform.position;
						this.WeapTestDroneSpawn.Exterior.transform.rotation = gameObject.transform.rotation;
					}
				}
			}
			else if (this.WeapTestDroneSpawn != null)
			{
				PhotonNetwork.Destroy(this.WeapTestDroneSpawn.ShipRoot);
			}
			// Outside engineering, one scrap cargo is added per frame until there are four items,
			// and scrap processing attempts are refilled to the maximum.
			if (this.ShipMode != AcademyShipMode.E_ENG_IDLE && this.ShipMode != AcademyShipMode.E_ENG_COMBAT_SIM)
			{
				if (this.Ship.MyStats.GetCargo().Count < 4)
				{
					this.Ship.MyStats.AddShipComponent(new PLScrapCargo(0), -1, ESlotType.E_COMP_CARGO);
				}
				if (PLNetworkManager.Instance.LocalPlayer != null)
				{
					PLNetworkManager.Instance.LocalPlayer.ScrapProcessingAttemptsLeft = PLNetworkManager.Instance.LocalPlayer.GetMaxScrapProcessingAttempts();
				}
			}
			if (this.ShipMode == AcademyShipMode.E_SCI_SENSORDISH_AND_PROBES)
			{
				if (this.ScienceTestDroneSpawn == null)
				{
					// Same random pick as the weapons drone, with the same non-empty array
					// requirement.
					GameObject gameObject2 = this.ScienceDroneSpawnTransforms[UnityEngine.Random.Range(0, this.ScienceDroneSpawnTransforms.Length)].gameObject;
					if (gameObject2 != null)
					{
						this.ScienceTestDroneSpawn = PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_WDDRONE1, null, default(Vector3), default(Quaternion));
						this.ScienceTestDroneSpawn.Exterior.transform.position = gameObject2.transform.position;
						this.ScienceTestDroneSpawn.Exterior.transform.rotation = gameObject2.transform.rotation;
					}
				}
			}
			else if (this.ScienceTestDroneSpawn != null)
			{
				PhotonNetwork.Destroy(this.ScienceTestDroneSpawn.ShipRoot);
			}
			// While the local player holds turret 1, one target is spawned per non-null drone
			// transform whenever the list is empty. Otherwise all targets are destroyed and the
			// list is cleared.
			if (this.Ship.GetCurrentTurretControllerPlayerID(1) == (int)PLNetworkManager.Instance.LocalPlayerID)
			{
				if (this.DamageableSpaceObjectTargets.Count == 0)
				{
					foreach (Transform transform in this.DroneSpawnTransforms)
					{
						if (transform != null)
						{
							GameObject gameObject3 = UnityEngine.Object.Instantiate<GameObject>(this.SpaceTargetPrefab, transform.transform.position, transform.transform.rotation, null);
							gameObject3.SetActive(true);
							this.DamageableSpaceObjectTargets.Add(gameObject3.GetComponent<PLDamageableSpaceObject>());
						}
					}
				}
			}
			else if (this.DamageableSpaceObjectTargets.Count > 0)
			{
				foreach (PLDamageableSpaceObject plspaceObject in this.DamageableSpaceObjectTargets)
				{
					if (plspaceObject != null)
					{
						UnityEngine.Object.Destroy(plspaceObject.gameObject);
					}
				}
				this.DamageableSpaceObjectTargets.Clear();
			}

			switch (this.ShipMode)
			{
				case AcademyShipMode.E_PILOTING:
					// Piloting sets fixed levels on all four power entries every frame.
					this.Ship.SystemPowerLevels[0] = 1f;
					this.Ship.SystemPowerLevels[1] = 1f;
					this.Ship.SystemPowerLevels[2] = 0.5f;
					this.Ship.SystemPowerLevels[3] = 0.5f;
					break;
				case AcademyShipMode.E_ENG_IDLE:
					// Reset only on the frame idle is entered, including on return from combat
					// sim, so adjustments made after that persist.
					if (this.PrevShipMode != this.ShipMode)
					{
						this.Ship.SystemPowerLevels[0] = 0.5f;
						this.Ship.SystemPowerLevels[1] = 0.5f;
						this.Ship.SystemPowerLevels[2] = 0.5f;
						this.Ship.SystemPowerLevels[3] = 0.5f;
					}
					// Adds a full CurrentMax to the shields each frame; the turrets below are also
					// set to full charge and zero heat each frame.
					this.Ship.MyShieldGenerator.Current += this.Ship.MyShieldGenerator.CurrentMax;
					foreach (PLShipComponent plshipComponent in this.Ship.MyStats.GetComponentsOfType(ESlotType.E_COMP_TURRET, false))
					{
						// The as cast assumes every turret-slot component is a PLTurret.
						PLTurret plturret = plshipComponent as PLTurret;
						plturret.ChargeAmount = 1f;
						plturret.Heat = 0f;
					}
					foreach (PLShipComponent plshipComponent2 in this.Ship.MyStats.GetComponentsOfType(ESlotType.E_COMP_MAINTURRET, false))
					{
						PLMegaTurret plmegaTurret = plshipComponent2 as PLMegaTurret;
						plmegaTurret.ChargeAmount = 1f;
						plmegaTurret.Heat = 0f;
					}
					// The next Update keeps this mode because the engineering branch above leaves
					// combat sim untouched.
					if (!this.EngReacSimulation.ShouldBeUp)
					{
						this.ShipMode = AcademyShipMode.E_ENG_COMBAT_SIM;
					}
					break;
				case AcademyShipMode.E_ENG_COMBAT_SIM:
					// Every frame of the sim empties and overheats all turrets, maxes the three
					// throttles and zeroes the shields.
					foreach (PLShipComponent plshipComponent3 in this.Ship.MyStats.GetComponentsOfType(ESlotType.E_COMP_TURRET, false))
					{
						PLTurret plturret2 = plshipComponent3 as PLTurret;
						plturret2.ChargeAmount = 0f;
						plturret2.Heat = 1f;
					}
					foreach (PLShipComponent plshipComponent4 in this.Ship.MyStats.GetComponentsOfType(ESlotType.E_COMP_MAINTURRET, false))
					{
						PLMegaTurret plmegaTurret2 = plshipComponent4 as PLMegaTurret;
						plmegaTurret2.ChargeAmount = 0f;
						plmegaTurret2.Heat = 1f;
					}
					this.Ship.MyShipControl.Throttle = 1f;
					this.Ship.MyShipControl.ManeuverThrottle = 1f;
					this.Ship.MyShipControl.InertiaThrottle = 1f;
					this.Ship.MyShieldGenerator.Current = 0f;
					// Since PrevShipMode is then combat sim, the next idle frame resets all power
					// levels to 0.5.
					if (this.EngReacSimulation.ShouldBeUp)
					{
						this.ShipMode = AcademyShipMode.E_ENG_IDLE;
					}
					break;
				case AcademyShipMode.E_WEAP_TURRETS:
					this.Ship.SystemPowerLevels[0] = 0f;
					this.Ship.SystemPowerLevels[1] = 1f;
					this.Ship.SystemPowerLevels[2] = 1f;
					this.Ship.SystemPowerLevels[3] = 1f;
					break;
				case AcademyShipMode.E_SCI_SENSORDISH_AND_PROBES:
					this.Ship.SystemPowerLevels[0] = 0.3f;
					this.Ship.SystemPowerLevels[1] = 0.3f;
					this.Ship.SystemPowerLevels[2] = 0.3f;
					this.Ship.SystemPowerLevels[3] = 0.3f;
					break;
			}
		}
		// Saved after the lever-driven mode switches above, so those switches count as this
		// frame's mode.
		this.PrevShipMode = this.ShipMode;
	}
	// Token: 0x04004261 RID: 16993
	private int PilotingGoalWarpID = -1;

	// Token: 0x0400426F RID: 17007
	private int DronesKilledCountMax = 3;

	// Token: 0x04004270 RID: 17008
	private int TalentsResearchedMax = 3;

	// Token: 0x04004271 RID: 17009
	private List<PLDamageableSpaceObject> DamageableSpaceObjectTargets = new List<PLDamageableSpaceObject>();
}
