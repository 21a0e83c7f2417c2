/*
 * Turns a submitted chat line into either a debug command or a team chat message.
 * ProcessCurrentChatText reads the shared CurrentChatText field and reduces it to one lowercase
 * line. It then walks one long if-else chain that tests the line against command prefixes; only
 * the first matching branch runs. All branches but one also require IsInternalBuild, and that one
 * also accepts IsUnlockedBuild, so in other builds nearly every line, command-like or not, reaches
 * the final branch that broadcasts it as team chat. Branches act directly on singletons such as
 * PLServer.Instance and PLEncounterManager.Instance, many are limited to the host through
 * PhotonNetwork.isMasterClient, and several hand longer work to coroutines or helper methods of
 * this class.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Pathfinding;
using RestSharp;
using Steamworks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class PLNetworkManager : MonoBehaviour
{
    /// <summary>
    /// Takes no parameter: it works on the CurrentChatText field, so the caller must fill that
    /// field before calling. IsTyping is cleared and the chat display is marked dirty before any
    /// parsing, so the input state resets even for an empty line or a command, and the field is
    /// emptied again at the very end.
    /// </summary>
    public void ProcessCurrentChatText()
    {
        this.IsTyping = false;
        PLInGameUI.Instance.ForceChatTextAsDirty = true;
        // An empty line is neither parsed nor sent; control drops straight to the reset at the
        // bottom of the method.
        if (this.CurrentChatText != "")
        {
            // A line that is exactly one newline sequence is treated like an empty one and is
            // neither parsed nor sent.
            if (this.CurrentChatText != Environment.NewLine)
            {
                // Removes every newline sequence and any stray carriage return, then lowercases,
                // so "/Warp Comet\r\n" becomes "/warp comet". Every branch below compares against
                // this lowercased copy, so a command field holding uppercase letters could never
                // match, while the team-chat branch still sends the untouched CurrentChatText.
                string text = this.CurrentChatText.Replace(Environment.NewLine, "").Replace("\r", "").ToLower();
                // Each branch matches by prefix and the first true condition wins, so order
                // matters: if one command's text is a prefix of a later command's text, the
                // earlier branch captures both, and text with extra characters after a command
                // still runs that command.
                if (IsInternalBuild && text.StartsWith(unflagCmdText))
                {
                    // Clears IsFlagged on the player's ship and reads no argument; any text after
                    // the command is ignored.
                    PLEncounterManager.Instance.PlayerShip.IsFlagged = false;
                }
                else if (IsInternalBuild && text.StartsWith(skipArenaWaveCmdText))
                {
                    // FindObjectOfType returns the first loaded object of that type or null, so
                    // when no burrow arena is present the command quietly does nothing.
                    PLBurrowArena waveArena = UnityEngine.Object.FindObjectOfType<PLBurrowArena>();
                    if (waveArena != null)
                    {
                        // Advances only the one arena found; if several arenas were loaded, the
                        // others keep their current wave.
                        waveArena.NextWave();
                    }
                }
                else if (IsInternalBuild && text.StartsWith(cycleAllShipDialogue))
                {
                    // Runs as a coroutine on this component, so the dialogue cycling spreads over
                    // frames and the chat line is cleared before it finishes.
                    StartCoroutine(CycleAllShipDialogue());
                }
                else if (IsInternalBuild && text.StartsWith(skipArenaCmdText))
                {
                    // Same lookup as the wave command, but this one completes the arena outright
                    // instead of advancing it a single wave.
                    PLBurrowArena completedArena = UnityEngine.Object.FindObjectOfType<PLBurrowArena>();
                    if (completedArena != null)
                    {
                        completedArena.CompleteArena();
                    }
                }
                else if (IsInternalBuild && text.StartsWith(spawnMatrix))
                {
                    // Builds persistent ship info for the current sector with the constructor
                    // arguments shown, registers it in AllPSIs, and only then creates the ship
                    // instance through the encounter instance that GetCPEI returns, so the
                    // instance appears after its info is listed.
                    PLPersistantShipInfo matrixShipInfo = new PLPersistantShipInfo(EShipType.E_MATRIX_DRONE, 6, PLServer.GetCurrentSector(), 0, false, false, false, -1, -1);
                    PLServer.Instance.AllPSIs.Add(matrixShipInfo);
                    matrixShipInfo.CreateShipInstance(PLEncounterManager.Instance.GetCPEI());
                }
                else if (IsInternalBuild && text.StartsWith(killKeeper))
                {
                    // Scans AllPSIs in list order for a swarm keeper whose info is not yet marked
                    // destroyed.
                    foreach (PLPersistantShipInfo keeperShipInfo in PLServer.Instance.AllPSIs)
                    {
                        if (keeperShipInfo.Type == EShipType.E_SWARM_KEEPER && !keeperShipInfo.IsShipDestroyed)
                        {
                            // Marks the info destroyed and stops at once, so each use of the
                            // command affects only one keeper; a second use finds the next one
                            // still alive.
                            keeperShipInfo.IsShipDestroyed = true;
                            break;
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(giveRepCmdText))
                {
                    // Skips the command text plus one more character, the separator after it. For
                    // a command of N characters followed by " 3", Substring(N + 1) yields "3".
                    // Parsing failure leaves the faction ID at -1, which the checks below reject.
                    string repArg = text.Substring(giveRepCmdText.Length + 1);
                    int repFactionID = -1;
                    // Runs only on the host with a live server, and only when the ID parses and
                    // indexes RepLevels. If RepLevels had 5 entries, "3" adds 5 to entry 3, while
                    // "7" or "-1" change nothing.
                    if (PhotonNetwork.isMasterClient && PLServer.Instance != null && int.TryParse(repArg, out repFactionID) && repFactionID >= 0 && repFactionID < PLServer.Instance.RepLevels.Length)
                    {
                        PLServer.Instance.RepLevels[repFactionID] += 5;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(giveFrag))
                {
                    // Argument follows the same skip-one-separator rule as the other numeric
                    // commands.
                    string fragArg = text.Substring(giveFrag.Length + 1);
                    int fragmentID = -1;
                    // Host only; any integer that parses is handed to CollectFragment, and
                    // non-numeric text leaves the fragments unchanged.
                    if (PhotonNetwork.isMasterClient && PLServer.Instance != null && int.TryParse(fragArg, out fragmentID))
                    {
                        PLServer.Instance.CollectFragment(fragmentID);
                    }
                }
                else if (IsInternalBuild && text.StartsWith(reflectCmd))
                {
                    // Two stages: while the warp guardian exists and the reflection flag is off,
                    // four of its parts are set to zero health and the flag is left alone. With no
                    // guardian, or with the flag already on, the next use flips IsReflection
                    // instead.
                    if (PLWarpGuardian.Instance != null && !PLServer.Instance.IsReflection)
                    {
                        PLWarpGuardian.Instance.BoardingSystem.Health = 0f;
                        PLWarpGuardian.Instance.BottomArmor.Health = 0f;
                        PLWarpGuardian.Instance.SideEnergyProjWeapon.Health = 0f;
                        PLWarpGuardian.Instance.HeadBeamWeapon.Health = 0f;
                    }
                    else
                    {
                        // A plain toggle, so using the command twice without a guardian present
                        // returns the flag to its earlier value.
                        PLServer.Instance.IsReflection = !PLServer.Instance.IsReflection;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(testWG))
                {
                    // Zeroes five guardian parts, a different set from the reflect command; it
                    // reads PLWarpGuardian.Instance directly with no presence check.
                    PLWarpGuardian.Instance.BottomArmor.Health = 0f;
                    PLWarpGuardian.Instance.BoardingSystem.Health = 0f;
                    PLWarpGuardian.Instance.SideCannonModule.Health = 0f;
                    PLWarpGuardian.Instance.BoostModule.Health = 0f;
                    PLWarpGuardian.Instance.SideEnergyProjWeapon.Health = 0f;
                }
                else if (IsInternalBuild && text.StartsWith(slowCmd))
                {
                    // Toggles on a threshold rather than an exact value: a time scale of 0.7 or 1
                    // drops to 0.1, while 0.3 or 0.1 returns to 1.
                    if (Time.timeScale > 0.5f)
                    {
                        Time.timeScale = 0.1f;
                    }
                    else
                    {
                        Time.timeScale = 1f;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(shipDeath))
                {
                    // Flips the end-game sequence flag and clears its interior light list on every
                    // use, whichever way the flag moved.
                    PLEncounterManager.Instance.PlayerShip.EndGameSequenceActive = !PLEncounterManager.Instance.PlayerShip.EndGameSequenceActive;
                    PLEncounterManager.Instance.PlayerShip.EndGameSequence_InteriorShipLights.Clear();
                }
                else if (IsInternalBuild && text.StartsWith(spawnLayout))
                {
                    // Argument is read as a hunter layout index using the same skip-one-separator
                    // rule.
                    string layoutArg = text.Substring(spawnLayout.Length + 1);
                    int layoutIndex = -1;
                    // The spawn happens only for the host with a live server; other clients get
                    // nothing from this command.
                    if (PhotonNetwork.isMasterClient && PLServer.Instance != null)
                    {
                        // The ship is created before the argument is parsed, so a missing or
                        // non-numeric index still spawns a ship with its default loadout.
                        PLPersistantShipInfo layoutShipInfo = new PLPersistantShipInfo(EShipType.E_INTREPID, 6, PLServer.GetCurrentSector(), 0, false, true, false, -1, -1);
                        layoutShipInfo.CreateShipInstance(PLEncounterManager.Instance.GetCPEI());
                        if (int.TryParse(layoutArg, out layoutIndex))
                        {
                            // GetHunterLayoutOfIndex can return null, and then the spawned ship
                            // keeps its default data and crew.
                            PLEncounterManager.ShipLayout hunterLayoutOfIndex = PLEncounterManager.Instance.GetHunterLayoutOfIndex(layoutIndex);
                            if (hunterLayoutOfIndex != null)
                            {
                                // Applies the layout's data string first and its crew string
                                // second to the newly created instance's stats.
                                layoutShipInfo.ShipInstance.MyStats.FormatToDataString(hunterLayoutOfIndex.Data);
                                layoutShipInfo.ShipInstance.MyStats.FormatToCrewString(hunterLayoutOfIndex.Crew);
                            }
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(unlockAllLogs))
                {
                    // Does nothing unless an abyss ship info instance exists.
                    if (PLAbyssShipInfo.Instance != null)
                    {
                        // Captures the log index of every PLAbyssLog in the All collection, so all
                        // of them are recorded in one pass.
                        foreach (PLAbyssLog abyssLog in PLAbyssLog.All)
                        {
                            PLAbyssShipInfo.Instance.CaptureLogIndex(abyssLog.LogIndex);
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(unseenBoss))
                {
                    // Moves the player ship's exterior transform straight to the fixed world
                    // coordinates shown, with no warp or network call made here.
                    PLEncounterManager.Instance.PlayerShip.Exterior.transform.position = new Vector3(7957f, 723f, 3569f);
                }
                else if (IsInternalBuild && text.StartsWith(solvelc))
                {
                    // Works on the first containment system found; with none loaded the command
                    // does nothing, including the item grants below.
                    PLContainmentSystem containmentSystem = UnityEngine.Object.FindObjectOfType<PLContainmentSystem>();
                    if (containmentSystem != null)
                    {
                        // Marks the system as started before solving its parameters and flags it
                        // completed only after every parameter is solved, keeping the system's own
                        // sequence of started, solved, completed.
                        containmentSystem.SetHasStarted();
                        foreach (ContainmentSystemParameter containmentSystemParameter in containmentSystem.Parameters)
                        {
                            containmentSystemParameter.Solve();
                        }
                        containmentSystem.FlagAsCompletedNow();
                        // Each grant takes the current PawnInvItemIDCounter and then increments
                        // it, so every item gets its own ID: a counter at 40 gives IDs 40, 41 and
                        // 42 and leaves 43 for the next grant. The same pattern is used by every
                        // item grant below.
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 18, 12, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 18, 13, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 18, 14, 0, -1);
                    }
                }
                else if (IsInternalBuild && text.StartsWith(loadHunterCmd))
                {
                    // Same skip-one-separator rule; here the index picks a hunter layout for the
                    // player's own ship.
                    string hunterArg = text.Substring(loadHunterCmd.Length + 1);
                    int layoutIndex2 = -1;
                    // Host only, and only when the index parses.
                    if (PhotonNetwork.isMasterClient && PLServer.Instance != null && int.TryParse(hunterArg, out layoutIndex2))
                    {
                        PLEncounterManager.ShipLayout hunterLayoutOfIndex2 = PLEncounterManager.Instance.GetHunterLayoutOfIndex(layoutIndex2);
                        if (hunterLayoutOfIndex2 != null)
                        {
                            // Overwrites the player ship's stats with the layout's data string and
                            // then its crew string; an unknown index returns null and changes
                            // nothing.
                            PLEncounterManager.Instance.PlayerShip.MyStats.FormatToDataString(hunterLayoutOfIndex2.Data);
                            PLEncounterManager.Instance.PlayerShip.MyStats.FormatToCrewString(hunterLayoutOfIndex2.Crew);
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(testlagCmd))
                {
                    // Finds the Photon lag simulation GUI, if present, and flips its enabled
                    // state, so repeated use turns it on and off.
                    PhotonLagSimulationGui photonLagSimulationGui = UnityEngine.Object.FindObjectOfType<PhotonLagSimulationGui>();
                    if (photonLagSimulationGui != null)
                    {
                        photonLagSimulationGui.enabled = !photonLagSimulationGui.enabled;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(winDice))
                {
                    // Sets the local player's dice wins to exactly 5 rather than adding to them,
                    // so repeated use gives the same result.
                    LocalPlayer.DiceGameWins = 5;
                }
                else if (IsInternalBuild && text.StartsWith(removeRepCmdText))
                {
                    // Mirror of the reputation grant, using the same argument parsing and the same
                    // host, server and range checks.
                    string removeRepArg = text.Substring(removeRepCmdText.Length + 1);
                    int removeRepFactionID = -1;
                    if (PhotonNetwork.isMasterClient && PLServer.Instance != null && int.TryParse(removeRepArg, out removeRepFactionID) && removeRepFactionID >= 0 && removeRepFactionID < PLServer.Instance.RepLevels.Length)
                    {
                        // Subtracts 5 from the chosen faction's entry; with 5 entries, "2" lowers
                        // entry 2 and "9" is ignored.
                        PLServer.Instance.RepLevels[removeRepFactionID] -= 5;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(investigator))
                {
                    // Requires a player ship, since the drone is placed at that ship's first
                    // teleport target, AllTTIs[0].
                    if (PLEncounterManager.Instance.PlayerShip != null)
                    {
                        // PhotonNetwork.Instantiate creates the prefab as a networked object
                        // visible to all clients, using the position and rotation of that first
                        // target and group 0.
                        PLCUInvestigatorDrone investigatorDrone = PhotonNetwork.Instantiate("NetworkPrefabs/Investigator", PLEncounterManager.Instance.PlayerShip.MyTLI.AllTTIs[0].transform.position, PLEncounterManager.Instance.PlayerShip.MyTLI.AllTTIs[0].transform.rotation, 0).GetComponent<PLCUInvestigatorDrone>();
                        if (investigatorDrone != null)
                        {
                            // Binds the drone to the player ship's teleport location and to the
                            // ship itself; if the prefab lacks the drone component, the object
                            // still exists but is left unbound.
                            investigatorDrone.MyCurrentTLI = PLEncounterManager.Instance.PlayerShip.MyTLI;
                            investigatorDrone.CurrentShip = PLEncounterManager.Instance.PlayerShip;
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(contrabandtest))
                {
                    if (PLEncounterManager.Instance.PlayerShip != null)
                    {
                        // Adds five mission components with IDs 3 through 7, each passed the cargo
                        // slot type.
                        PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLMissionShipComponent(3, 0), -1, ESlotType.E_COMP_CARGO);
                        PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLMissionShipComponent(4, 0), -1, ESlotType.E_COMP_CARGO);
                        PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLMissionShipComponent(5, 0), -1, ESlotType.E_COMP_CARGO);
                        PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLMissionShipComponent(6, 0), -1, ESlotType.E_COMP_CARGO);
                        PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLMissionShipComponent(7, 0), -1, ESlotType.E_COMP_CARGO);
                    }
                }
                else if (IsInternalBuild && text.StartsWith(tsUnitTest))
                {
                    // Starts the unit test as a coroutine; it runs over later frames after this
                    // method returns.
                    StartCoroutine(RunTeamSpeakUnitTest());
                }
                else if (IsInternalBuild && text.StartsWith(allBotsCmdText))
                {
                    // Toggles a display flag on the tab menu; nothing else is changed.
                    PLTabMenu.Instance.showEnemyBots = !PLTabMenu.Instance.showEnemyBots;
                }
                else if (IsInternalBuild && text.StartsWith(loadLevelCmdText))
                {
                    // Argument is a level ID, read with the skip-one-separator rule.
                    string levelArg = text.Substring(loadLevelCmdText.Length + 1);
                    int levelID = -1;
                    // Host only, and the level ID must parse and be zero or more.
                    if (PhotonNetwork.isMasterClient && PLServer.Instance != null && int.TryParse(levelArg, out levelID) && levelID >= 0)
                    {
                        // Picks a sector ID with Random.Range, whose integer form excludes the
                        // upper bound, so IDs fall from 20000 to 4999999.
                        int newSectorID = Random.Range(20000, 5000000);
                        PLSectorInfo sectorInfo = new PLSectorInfo();
                        // The new sector is placed at a random point on the unit sphere, and its
                        // procedural info is created from the galaxy with the sector passed by
                        // reference.
                        sectorInfo.Position = Random.onUnitSphere;
                        sectorInfo.ID = newSectorID;
                        sectorInfo.MySPI = SectorProceduralInfo.Create(PLGlobal.Instance.Galaxy, ref sectorInfo, 0);
                        // Dictionary.Add throws when the key already exists, so a random ID that
                        // collides with a known sector stops the command before the warp below is
                        // sent.
                        PLGlobal.Instance.Galaxy.AllSectorInfos.Add(newSectorID, sectorInfo);
                        // A planet encounter instance is created for the new sector with the
                        // requested level ID and registered under the same sector ID.
                        PLPersistantEncounterInstance encounterInstance = new PLPersistantPlanetEncounterInstance(null, newSectorID);
                        encounterInstance.LevelID = levelID;
                        PLEncounterManager.Instance.AllPersistantEncounterInstances.Add(newSectorID, encounterInstance);
                        // Setup runs only after both registrations, so the sector and its
                        // encounter are in place before the warp RPC names that sector.
                        encounterInstance.Setup(newSectorID);
                        // Sends NetworkBeginWarp to every client with the player ship ID, the new
                        // sector ID, the estimated server time in milliseconds and a final -1, the
                        // same argument shape used by the numeric warp command.
                        PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, new object[]
                        {
                            PLEncounterManager.Instance.PlayerShip.ShipID,
                            newSectorID,
                            PLServer.Instance.GetEstimatedServerMs(),
                            -1
                        });
                    }
                }
                else if (IsInternalBuild && text.StartsWith(repeatWarpToRandomCmdText))
                {
                    // Starts the endless random-warp coroutine, which keeps running after this
                    // call returns.
                    StartCoroutine(EndlessRandomWarp());
                }
                else if (IsInternalBuild && text.StartsWith(repeatWarpToAllCmdText))
                {
                    // Starts the coroutine that warps through all sectors, which likewise outlives
                    // this call.
                    StartCoroutine(EndlessAllWarp());
                }
                else if (IsInternalBuild && text.StartsWith(atapmEventText))
                {
                    // Only the host asks the server to try adding a pickup mission.
                    if (PhotonNetwork.isMasterClient)
                    {
                        PLServer.Instance.AttemptToAddPickupMission();
                    }
                }
                else if (IsInternalBuild && text.StartsWith(toggleUICmdText))
                {
                    if (PLInGameUI.Instance != null)
                    {
                        // Flips the ShowInGameHUD option string: "0" becomes "1", and any other
                        // stored value, including "1" or an unset one, becomes "0". It runs only
                        // while PLInGameUI.Instance exists.
                        PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ShowInGameHUD", (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("ShowInGameHUD") == "0") ? "1" : "0");
                    }
                }
                else if ((IsInternalBuild || IsUnlockedBuild) && text.StartsWith(cameraModeCmdText))
                {
                    // Compares the exact runtime type, so a camera mode derived from
                    // PLCameraMode_Scripted does not count as scripted. A null current mode also
                    // takes the else path.
                    if (PLCameraSystem.Instance.CurrentCameraMode != null && PLCameraSystem.Instance.CurrentCameraMode.GetType() == typeof(PLCameraMode_Scripted))
                    {
                        // Leaving scripted mode always returns to the local pawn camera, not to
                        // whatever mode was active before.
                        PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_LocalPawn());
                    }
                    else
                    {
                        PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_Scripted());
                    }
                }
                else if (IsInternalBuild && text.StartsWith(corneliaStnCheat))
                {
                    // Runs only when the local player exists with class ID 0 and a server is
                    // present.
                    if (Instance.LocalPlayer != null && Instance.LocalPlayer.GetClassID() == 0 && PLServer.Instance != null)
                    {
                        // The request goes to the master client as an RPC, so the host performs
                        // the warp even when another player types the command.
                        PLServer.Instance.photonView.RPC("WarpToCorneliaStation", PhotonTargets.MasterClient, new object[0]);
                    }
                }
                else if (IsInternalBuild && text.StartsWith(givedrinksCmdText))
                {
                    if (LocalPlayer != null)
                    {
                        // Grants three items of one subtype followed by three of another, each
                        // with its own ID taken from the shared counter.
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, 17, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, 17, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, 17, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, 15, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, 15, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, 15, 0, -1);
                    }
                }
                else if (IsInternalBuild && text.StartsWith(resetSalesCmdText))
                {
                    // Sets FBSellAttemptsLeft to 5 for each non-null player on the server list;
                    // there is no host check, so this runs on whichever client types it.
                    foreach (PLPlayer salesPlayer in PLServer.Instance.AllPlayers)
                    {
                        if (salesPlayer != null)
                        {
                            salesPlayer.FBSellAttemptsLeft = 5;
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(winRace1))
                {
                    if (PLServer.Instance != null)
                    {
                        // Each race command ORs in its own bit, so they combine: a bitfield of 0
                        // becomes 1 after this command, and 5 after the third race command also
                        // runs. Repeating a command leaves the bitfield unchanged.
                        PLServer.Instance.RacesWonBitfield |= 1;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(winRace2))
                {
                    if (PLServer.Instance != null)
                    {
                        // Sets bit value 2 without touching the other race bits.
                        PLServer.Instance.RacesWonBitfield |= 2;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(winRace3))
                {
                    if (PLServer.Instance != null)
                    {
                        // Sets bit value 4 without touching the other race bits.
                        PLServer.Instance.RacesWonBitfield |= 4;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(sellBiscuitsCmdText))
                {
                    // Adds 2500 to the crew's sold biscuit count on each use, with no host check.
                    PLServer.Instance.PlayerCrew_BiscuitsSold += 2500;
                }
                else if (IsInternalBuild && text.StartsWith(debugFBContest))
                {
                    // Duration defaults to 100. The length check means a bare command keeps 100
                    // without reading an argument; "<command> 30" gives 30, and an argument that
                    // fails to parse also leaves 100.
                    int contestDuration = 100;
                    int parsedDuration;
                    if (text.Length > debugFBContest.Length && int.TryParse(text.Substring(debugFBContest.Length + 1), out parsedDuration))
                    {
                        contestDuration = parsedDuration;
                    }
                    // The timed contest runs as a coroutine with the chosen duration.
                    StartCoroutine(TimedDebugFBContest(contestDuration));
                }
                else if (IsInternalBuild && text.StartsWith(givebiscuitsCmdText))
                {
                    if (LocalPlayer != null)
                    {
                        // Grants six items of type 5 with different subtypes, each with a fresh ID
                        // from the counter.
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, 32, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, 28, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, 31, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, 27, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, 33, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, 26, 0, -1);
                    }
                }
                else if (IsInternalBuild && text.StartsWith(givegunsCmdText))
                {
                    if (LocalPlayer != null)
                    {
                        // Grants eleven items: eight types passed 3 as the fourth argument and
                        // three copies of type 31 passed 0.
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 9, 0, 3, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 19, 0, 3, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 28, 0, 3, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 20, 0, 3, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 23, 0, 3, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 27, 0, 3, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 12, 0, 3, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 26, 0, 3, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 31, 0, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 31, 0, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 31, 0, 0, -1);
                    }
                }
                else if (IsInternalBuild && text.StartsWith(unlockAllTalentsCmdText))
                {
                    // Sets the whole 64-bit talent lock status to zero in one assignment.
                    PLServer.Instance.TalentLockedStatus = 0L;
                }
                else if (IsInternalBuild && text.StartsWith(givematsCmdText))
                {
                    // Adds 2 to each of the first six research material entries, indices 0 through
                    // 5.
                    PLServer.Instance.ResearchMaterials[0] += 2;
                    PLServer.Instance.ResearchMaterials[1] += 2;
                    PLServer.Instance.ResearchMaterials[2] += 2;
                    PLServer.Instance.ResearchMaterials[3] += 2;
                    PLServer.Instance.ResearchMaterials[4] += 2;
                    PLServer.Instance.ResearchMaterials[5] += 2;
                    // Then grants 19 items of type 17, one for each subtype from 0 to 18, each
                    // with its own counter ID.
                    for (int j = 0; j < 19; j++)
                    {
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 17, j, 0, -1);
                    }
                }
                else if (IsInternalBuild && text.StartsWith(infecteCrawlerCmdText))
                {
                    if (PLEncounterManager.Instance.PlayerShip != null)
                    {
                        // Starts a ray at a random node of the ship's path network and points it
                        // straight up.
                        Ray ray = new Ray(PLEncounterManager.Instance.PlayerShip.ShipPathNetwork.GetRandomNode().transform.position, Vector3.up);
                        RaycastHit raycastHit = default(RaycastHit);
                        // The ray reaches 15 units; if it hits nothing, no crawler is spawned.
                        if (Physics.Raycast(ray, out raycastHit, 15f))
                        {
                            // Spawns the networked crawler 0.1 units above the hit point with
                            // identity rotation, so every client sees it.
                            PLInfectedSpider infectedSpider = PhotonNetwork.Instantiate("NetworkPrefabs/Infected_Spider_01", raycastHit.point + Vector3.up * 0.1f, Quaternion.identity, 0, null).GetComponent<PLInfectedSpider>();
                            if (infectedSpider != null)
                            {
                                // Binds the crawler to the player ship's teleport location; if the
                                // component is missing, the object exists but is left unbound.
                                infectedSpider.MyCurrentTLI = PLEncounterManager.Instance.PlayerShip.MyTLI;
                            }
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(randCheckCmdText))
                {
                    string randArg = text.Substring(randCheckCmdText.Length + 1);
                    int randCount = -1;
                    // The count must parse and be zero or more before the RandCheck coroutine
                    // starts.
                    if (int.TryParse(randArg, out randCount) && randCount >= 0)
                    {
                        StartCoroutine(RandCheck(randCount));
                    }
                }
                else if (IsInternalBuild && text.StartsWith(upgradeShipCmdText))
                {
                    if (PLEncounterManager.Instance.PlayerShip != null)
                    {
                        // Adds 4 to the level of every non-null component on the player ship;
                        // repeated use keeps stacking, so two uses add 8.
                        foreach (PLShipComponent shipComponent in PLEncounterManager.Instance.PlayerShip.MyStats.AllComponents)
                        {
                            if (shipComponent != null)
                            {
                                shipComponent.Level += 4;
                            }
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(startMissionCmdText))
                {
                    // The argument is either a numeric mission type ID or a mission name.
                    string missionArg = text.Substring(startMissionCmdText.Length + 1);
                    int missionID = -1;
                    if (int.TryParse(missionArg, out missionID))
                    {
                        // Negative numbers are parsed but dropped, so "-2" sends nothing; zero or
                        // more is sent to the master client.
                        if (missionID >= 0)
                        {
                            PLServer.Instance.photonView.RPC("AttemptStartMissionOfTypeID", PhotonTargets.MasterClient, new object[]
                            {
                                missionID,
                                false
                            });
                        }
                    }
                    else
                    {
                        // Text that does not parse is looked up by name. Because the line was
                        // lowercased, the lookup receives lowercase text, and whatever ID comes
                        // back is sent without further checks.
                        int missionIDFromName = PLCampaignIO.Instance.GetMissionIDFromName(missionArg);
                        PLServer.Instance.photonView.RPC("AttemptStartMissionOfTypeID", PhotonTargets.MasterClient, new object[]
                        {
                            missionIDFromName,
                            false
                        });
                    }
                }
                else if (IsInternalBuild && text.StartsWith(endMissionCmdText))
                {
                    string endMissionArg = text.Substring(endMissionCmdText.Length + 1);
                    int endMissionID = -1;
                    // Unlike starting, ending accepts only a numeric ID of zero or more; names are
                    // ignored.
                    if (int.TryParse(endMissionArg, out endMissionID) && endMissionID >= 0)
                    {
                        PLServer.Instance.photonView.RPC("AttemptForceEndMissionOfTypeID", PhotonTargets.MasterClient, new object[]
                        {
                            endMissionID
                        });
                    }
                }
                else if (IsInternalBuild && text.StartsWith(boostfactionCmdText))
                {
                    string boostArg = text.Substring(boostfactionCmdText.Length + 1);
                    int boostFactionID = -1;
                    // The faction index is checked against the galaxy's AllFactions count, not
                    // against FactionStrengthLevels itself.
                    if (int.TryParse(boostArg, out boostFactionID) && boostFactionID >= 0 && boostFactionID < PLGlobal.Instance.Galaxy.AllFactions.Count)
                    {
                        // Adds 3500 to the chosen faction's strength on each use.
                        PLServer.Instance.FactionStrengthLevels[boostFactionID] += 3500f;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(givenukeCmdText))
                {
                    if (PLEncounterManager.Instance.PlayerShip != null)
                    {
                        // Both slot lookups can return null when the ship has no such slot.
                        PLSlot nukeSlot = PLEncounterManager.Instance.PlayerShip.MyStats.GetSlot(ESlotType.E_COMP_NUCLEARDEVICE);
                        PLSlot biscuitBombSlot = PLEncounterManager.Instance.PlayerShip.MyStats.GetSlot(ESlotType.E_COMP_BISCUIT_BOMB);
                        // A nuclear device slot that can hold at least one item takes priority;
                        // only when it is missing or has zero capacity is the biscuit bomb slot
                        // tried.
                        if (nukeSlot != null && nukeSlot.MaxItems > 0)
                        {
                            PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLNuclearDevice(ENuclearDeviceType.CU_ENFORCER, 0), -1, ESlotType.E_COMP_NONE);
                        }
                        else if (biscuitBombSlot != null && biscuitBombSlot.MaxItems > 0)
                        {
                            // If neither slot can hold an item, nothing is added.
                            PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLBiscuitBombComponent(BiscuitBombType.NORMAL, 0), -1, ESlotType.E_COMP_NONE);
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(givescrapCmdText))
                {
                    if (PLEncounterManager.Instance.PlayerShip != null)
                    {
                        // Adds four scrap cargo components, then raises the shared upgrade
                        // materials by 50.
                        PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLScrapCargo(0), -1, ESlotType.E_COMP_NONE);
                        PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLScrapCargo(0), -1, ESlotType.E_COMP_NONE);
                        PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLScrapCargo(0), -1, ESlotType.E_COMP_NONE);
                        PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLScrapCargo(0), -1, ESlotType.E_COMP_NONE);
                        PLServer.Instance.CurrentUpgradeMats += 50;
                        // Refills the local player's scrap processing attempts to the maximum that
                        // GetMaxScrapProcessingAttempts reports.
                        Instance.LocalPlayer.ScrapProcessingAttemptsLeft = Instance.LocalPlayer.GetMaxScrapProcessingAttempts();
                    }
                }
                else if (IsInternalBuild && text.StartsWith(respawnCmdText))
                {
                    if (MyLocalPawn != null)
                    {
                        // Setting the local pawn's health to zero triggers whatever death and
                        // respawn handling the pawn has; it does nothing when no local pawn
                        // exists.
                        MyLocalPawn.Health = 0f;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(killAllCmdText))
                {
                    foreach (PLPersistantShipInfo targetShipInfo in PLServer.Instance.AllPSIs)
                    {
                        // Targets only ship infos with a live instance in the current sector;
                        // ships elsewhere are skipped.
                        if (targetShipInfo != null && targetShipInfo.ShipInstance != null && targetShipInfo.MyCurrentSector == PLServer.GetCurrentSector())
                        {
                            // Deals a very large energy hit, passing the target ship itself as the
                            // damage source along with the other arguments shown.
                            targetShipInfo.ShipInstance.TakeDamage(9.999999E+06f, false, EDamageType.E_ENERGY, 1f, 0, targetShipInfo.ShipInstance, -1);
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(creditsUpCmdText))
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        // Host only; adds 500000 credits per use.
                        PLServer.Instance.CurrentCrewCredits += 500000;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(chaosupCmdText))
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        // Host only; raises the chaos level by 2 per use, while the small variant
                        // below adds 0.1.
                        PLServer.Instance.ChaosLevel += 2f;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(smallchaosupCmdText))
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        // Host only; repeated use adds in steps of 0.1, so ten uses raise chaos by
                        // about 1.
                        PLServer.Instance.ChaosLevel += 0.1f;
                    }
                }
                else if (IsInternalBuild && text.StartsWith(levelupCmdText))
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        // Three loops of AddOneCrewXP. Each loop re-reads CurrentCrewLevel on
                        // every pass, so a level gained mid-loop extends it. If the level stayed
                        // at 2 throughout, the loops would make 3, 4 and 5 calls, 12 in all.
                        for (int k = 0; k < PLServer.Instance.CurrentCrewLevel + 1; k++)
                        {
                            PLServer.Instance.AddOneCrewXP();
                        }
                        for (int l = 0; l < PLServer.Instance.CurrentCrewLevel + 2; l++)
                        {
                            PLServer.Instance.AddOneCrewXP();
                        }
                        for (int m = 0; m < PLServer.Instance.CurrentCrewLevel + 3; m++)
                        {
                            PLServer.Instance.AddOneCrewXP();
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(dogModeCmdText))
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        if (PLEncounterManager.Instance.PlayerShip != null)
                        {
                            // Flips the ship's god mode. Each team-0 player below is flipped on
                            // its own, so a player out of step with the ship stays out of step.
                            PLEncounterManager.Instance.PlayerShip.IsGodModeActive = !PLEncounterManager.Instance.PlayerShip.IsGodModeActive;
                        }
                        if (PLServer.Instance != null)
                        {
                            foreach (PLPlayer crewPlayer in PLServer.Instance.AllPlayers)
                            {
                                if (crewPlayer != null && crewPlayer.TeamID == 0)
                                {
                                    // Only non-null players on team 0 are toggled; players on
                                    // other teams keep their state.
                                    crewPlayer.IsGodModeActive = !crewPlayer.IsGodModeActive;
                                }
                            }
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(reseedCmdText))
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        // The seed starts at -1, which means no seed was chosen.
                        int seed = -1;
                        // An argument is read only when text follows the command; if it does not
                        // parse, a notice goes to the console and the seed is reset to -1.
                        if (text.Length > reseedCmdText.Length && !int.TryParse(text.Substring(reseedCmdText.Length + 1), out seed))
                        {
                            this.ConsoleText.Insert(0, "Invalid Seed! Generating random seed...");
                            seed = -1;
                        }
                        // Any -1 becomes a random seed from 0 to 49999999, including an explicit
                        // "-1" argument.
                        if (seed == -1)
                        {
                            seed = Random.Range(0, 50000000);
                        }
                        // Console messages are inserted at index 0, so the newest line sits at the
                        // top.
                        this.ConsoleText.Insert(0, "Galaxy has been reseeded: " + seed.ToString());
                        // SetGalaxySeed goes to all clients, so every client receives the same
                        // seed.
                        PLServer.Instance.photonView.RPC("SetGalaxySeed", PhotonTargets.All, new object[]
                        {
                            seed
                        });
                    }
                    else
                    {
                        // Non-host clients only get this console message; no RPC is sent.
                        this.ConsoleText.Insert(0, "Could not run command! You are not the host!");
                    }
                }
                else if (IsInternalBuild && text.StartsWith(upgradeItemsCmdText))
                {
                    if (LocalPlayer != null)
                    {
                        // Walks every item list that GetAllItems(false) returns for the local
                        // player.
                        foreach (List<PLPawnItem> itemList in LocalPlayer.MyInventory.GetAllItems(false))
                        {
                            foreach (PLPawnItem pawnItem in itemList)
                            {
                                if (pawnItem != null)
                                {
                                    // Sets each item's level to 5, an absolute value rather than
                                    // an increase, and fills its ammo to its maximum.
                                    pawnItem.Level = 5;
                                    pawnItem.AmmoCurrent = pawnItem.AmmoMax;
                                }
                            }
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(getAmmoCmdText))
                {
                    if (LocalPlayer != null)
                    {
                        foreach (List<PLPawnItem> ammoItemList in LocalPlayer.MyInventory.GetAllItems(false))
                        {
                            foreach (PLPawnItem ammoItem in ammoItemList)
                            {
                                if (ammoItem != null)
                                {
                                    // Only refills ammo and leaves item levels alone.
                                    ammoItem.AmmoCurrent = ammoItem.AmmoMax;
                                }
                            }
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(ffCmdText))
                {
                    if (CurrentGame != null)
                    {
                        // Both this command and the two below it read the teleport location
                        // component from the current game object; no component means no effect.
                        PLTeleportationLocationInstance ffLocation = CurrentGame.GetComponent<PLTeleportationLocationInstance>();
                        if (ffLocation != null)
                        {
                            // PhotonNetwork.Destroy removes the disabling object across the
                            // network through its photon view before the targets are unlocked.
                            PhotonNetwork.Destroy(ffLocation.DisablingDSOObject.photonView);
                            foreach (PLTeleportationTargetInstance ffTarget in ffLocation.AllTTIs)
                            {
                                if (ffTarget != null)
                                {
                                    // Every non-null teleport target of that location is unlocked.
                                    ffTarget.Unlocked = true;
                                }
                            }
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(wwCmdText))
                {
                    if (LocalPlayer != null)
                    {
                        // Grants five items of type 18 with subtypes 1, 2, 3, 4 and 6, each with
                        // its own counter ID.
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 18, 1, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 18, 2, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 18, 3, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 18, 4, 0, -1);
                        LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 18, 6, 0, -1);
                    }
                    // The unlock step is separate from the item grant and runs even when no local
                    // player exists.
                    if (CurrentGame != null)
                    {
                        PLTeleportationLocationInstance wwLocation = CurrentGame.GetComponent<PLTeleportationLocationInstance>();
                        if (wwLocation != null)
                        {
                            foreach (PLTeleportationTargetInstance wwTarget in wwLocation.AllTTIs)
                            {
                                if (wwTarget != null)
                                {
                                    wwTarget.Unlocked = true;
                                }
                            }
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(mmCmdText))
                {
                    if (CurrentGame != null)
                    {
                        // Unlocks the current location's teleport targets only, with no item grant
                        // and no object destroyed.
                        PLTeleportationLocationInstance mmLocation = CurrentGame.GetComponent<PLTeleportationLocationInstance>();
                        if (mmLocation != null)
                        {
                            foreach (PLTeleportationTargetInstance mmTarget in mmLocation.AllTTIs)
                            {
                                if (mmTarget != null)
                                {
                                    mmTarget.Unlocked = true;
                                }
                            }
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(refillHPBonus))
                {
                    // Sets SurvivalBonusCounter to 20 on each non-null class info, replacing any
                    // current value.
                    foreach (PLServerClassInfo classInfo in PLServer.Instance.ClassInfos)
                    {
                        if (classInfo != null)
                        {
                            classInfo.SurvivalBonusCounter = 20;
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(pinUnlock))
                {
                    if (CurrentGame != null)
                    {
                        // Unlocks every PLPINUnlock object in the loaded scenes; the CurrentGame
                        // check gates the command but the lookup itself is scene-wide.
                        foreach (PLPINUnlock pLPINUnlock in UnityEngine.Object.FindObjectsOfType<PLPINUnlock>())
                        {
                            pLPINUnlock.Unlock();
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(shuffleRings))
                {
                    if (CurrentGame != null)
                    {
                        foreach (PLSylvassiCypher shuffledCypher in UnityEngine.Object.FindObjectsOfType<PLSylvassiCypher>())
                        {
                            // Calls Shuffle with true on every loaded cypher.
                            shuffledCypher.Shuffle(true);
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(solveCypher))
                {
                    if (CurrentGame != null)
                    {
                        foreach (PLSylvassiCypher solvedCypher in UnityEngine.Object.FindObjectsOfType<PLSylvassiCypher>())
                        {
                            // Solves every loaded cypher in one pass.
                            solvedCypher.Solve();
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(resetStats))
                {
                    // Runs only when the Steam login and Steamworks setup check passes; otherwise
                    // nothing is reset.
                    if (IsLoggedIntoSteam_And_SteamworksIsSetup())
                    {
                        // ResetAllStats with true also clears achievements; the game's own
                        // progress stats are then reset.
                        SteamUserStats.ResetAllStats(true);
                        PLGameProgressManager.Instance.ResetStats();
                        // Each achievement in m_Achievements is cleared by name as well.
                        foreach (PLNetworkManager.Achievement_t achievement_t in this.m_Achievements)
                        {
                            SteamUserStats.ClearAchievement(achievement_t.m_strName);
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(cyphertest))
                {
                    // Sets every loaded cypher up for five players; unlike the other cypher
                    // commands, there is no CurrentGame check.
                    foreach (PLSylvassiCypher testCypher in UnityEngine.Object.FindObjectsOfType<PLSylvassiCypher>())
                    {
                        testCypher.SetupForPlayerCount(5);
                    }
                }
                else if (IsInternalBuild && text.StartsWith(teleporterUnlock))
                {
                    if (CurrentGame != null)
                    {
                        PLTeleportationLocationInstance unlockLocation = CurrentGame.GetComponent<PLTeleportationLocationInstance>();
                        if (unlockLocation != null)
                        {
                            // Only nulls the disabling object and activating volume references;
                            // unlike the earlier destroy command, the objects themselves are left
                            // in place.
                            unlockLocation.DisablingDSOObject = null;
                            unlockLocation.ActivatingAABBVolume = null;
                            foreach (PLTeleportationTargetInstance unlockTarget in unlockLocation.AllTTIs)
                            {
                                if (unlockTarget != null)
                                {
                                    unlockTarget.Unlocked = true;
                                }
                            }
                        }
                        // The same clearing and unlocking are applied to the teleport location of
                        // every manually boardable space object in the current game.
                        PLBoardableSpaceObject[] manualBoardableSpaceObjects = CurrentGame.ManualBoardableSpaceObjects;
                        for (int i = 0; i < manualBoardableSpaceObjects.Length; i++)
                        {
                            PLBoardableSpaceObject boardableSpaceObject = manualBoardableSpaceObjects[i];
                            boardableSpaceObject.MyTLI.DisablingDSOObject = null;
                            boardableSpaceObject.MyTLI.ActivatingAABBVolume = null;
                            foreach (PLTeleportationTargetInstance boardableTarget in boardableSpaceObject.MyTLI.AllTTIs)
                            {
                                if (boardableTarget != null)
                                {
                                    boardableTarget.Unlocked = true;
                                }
                            }
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(chaosEventText))
                {
                    // The argument must parse as an integer; anything else does nothing.
                    string chaosArg = text.Substring(chaosEventText.Length + 1);
                    int chaosEventID = -1;
                    if (int.TryParse(chaosArg, out chaosEventID))
                    {
                        if (chaosEventID >= 0)
                        {
                            // Only IDs 0 to 10 inclusive are accepted, so "4" activates event 4
                            // while "11" or "-1" is ignored.
                            if (chaosEventID <= 10)
                            {
                                PLServer.Instance.SetChaosEventAsActive(chaosEventID);
                                // The event is marked active first and its activation handler then
                                // runs with the ID cast to EChaosEvent.
                                PLServer.Instance.OnChaosEventActivate((EChaosEvent)chaosEventID);
                            }
                        }
                    }
                }
                else if (IsInternalBuild && text.StartsWith(spawnShipCmdText))
                {
                    string shipArg = text.Substring(spawnShipCmdText.Length + 1);
                    // The rest of the line is passed as a string, and SpawnTestShipOfID decides
                    // how to read it.
                    this.SpawnTestShipOfID(shipArg);
                }
                else if (IsInternalBuild && text.StartsWith(spawnHunterCmdText))
                {
                    // Asks the server to spawn a hunter with no argument and no host check.
                    PLServer.Instance.SpawnHunter();
                }
                else if (IsInternalBuild && text.StartsWith(spawnComp))
                {
                    string compArg = text.Substring(spawnComp.Length + 1);
                    // The component name after the separator is passed through to SpawnCompOfName.
                    this.SpawnCompOfName(compArg);
                }
                else if (IsInternalBuild && text.StartsWith(spawnItem))
                {
                    string itemArg = text.Substring(spawnItem.Length + 1);
                    // The item name after the separator is passed through to SpawnItemOfName.
                    this.SpawnItemOfName(itemArg);
                }
                else if (IsInternalBuild && text.StartsWith(setupTurretDPSTest))
                {
                    // Spawns the "dpstest" ship, then builds 20 fresh turret anchor points on the
                    // player ship.
                    this.SpawnTestShipOfID("dpstest");
                    Transform[] turretPoints = new Transform[20];
                    int pointIndex = 0;
                    for (int leftIndex = 0; leftIndex < 10; leftIndex++)
                    {
                        turretPoints[pointIndex] = new GameObject().transform;
                        turretPoints[pointIndex].SetParent(PLEncounterManager.Instance.PlayerShip.Exterior.transform, false);
                        // The left ten anchors step along RegularTurretPoints[0]'s local right
                        // axis by -2: offsets 0, -2 and so on to -18. SetParent with false is
                        // followed by setting the world position, so each anchor lands exactly
                        // there.
                        turretPoints[pointIndex].position = PLEncounterManager.Instance.PlayerShip.RegularTurretPoints[0].TransformPoint(Vector3.right * (float)leftIndex * -2f);
                        pointIndex++;
                    }
                    for (int rightIndex = 0; rightIndex < 10; rightIndex++)
                    {
                        turretPoints[pointIndex] = new GameObject().transform;
                        turretPoints[pointIndex].SetParent(PLEncounterManager.Instance.PlayerShip.Exterior.transform, false);
                        // The right ten anchors step from RegularTurretPoints[1] by +2, out to 18.
                        // Both original points must be read before the array is replaced below.
                        turretPoints[pointIndex].position = PLEncounterManager.Instance.PlayerShip.RegularTurretPoints[1].TransformPoint(Vector3.right * (float)rightIndex * 2f);
                        pointIndex++;
                    }
                    // The new 20-point array replaces the ship's turret points, so later turret
                    // placement uses these anchors.
                    PLEncounterManager.Instance.PlayerShip.RegularTurretPoints = turretPoints;
                    // Removes every turret the ship currently carries before the slot limits are
                    // changed.
                    foreach (PLShipComponent turretComponent in PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_TURRET, false))
                    {
                        PLEncounterManager.Instance.PlayerShip.MyStats.RemoveShipComponent(turretComponent);
                    }
                    // Raises both the ship's turret slot limit and the global limit to 20, enough
                    // for the thirteen turrets added next.
                    PLEncounterManager.Instance.PlayerShip.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 20);
                    PLEncounterManager.Instance.PlayerShip.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_TURRET, 20);
                    // Adds thirteen different turret types, one of each, passed E_COMP_NONE as the
                    // slot type.
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLBasicTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLRailgunTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLSpreadshotTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLDefenderTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLBurstTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLFocusLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLLightningTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLPhaseTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLFlamelanceTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLBioHazardTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLScrapperTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLMissileTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                }
                else if (IsInternalBuild && text.StartsWith(spawnTurrets))
                {
                    // Adds thirteen turrets, four of them mega turrets passed 1 as the second
                    // argument. The slot limits are not changed first, unlike the DPS setup above.
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLRailgunTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLBasicTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLBurstTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLScrapperTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLFlamelanceTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLBioHazardTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLMegaTurretCU(0, 1), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLMegaTurretCU_2(0, 1), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLMegaTurret_RapidFire(0, 1), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLMegaTurret_WDExperiment(0, 1), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLDefenderTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(new PLMissileTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                }
                else if (IsInternalBuild && text.StartsWith(spawnBeaconCmdText))
                {
                    PLPersistantShipInfo beaconShipInfo = new PLPersistantShipInfo(EShipType.E_BEACON, 6, PLServer.GetCurrentSector(), 0, false, false, false, -1, -1);
                    // Gives the beacon a random ID from 0 to 99999 and registers its info in
                    // AllPSIs before spawning.
                    beaconShipInfo.BeaconIDInSector = Random.Range(0, 100000);
                    PLServer.Instance.AllPSIs.Add(beaconShipInfo);
                    // The beacon is spawned through the encounter instance from GetCPEI with
                    // default position and rotation values.
                    PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_BEACON, beaconShipInfo, default(Vector3), default(Quaternion));
                }
                else if (IsInternalBuild && text.StartsWith(spawnCmdText))
                {
                    // The remaining text is passed unparsed to PLSpawner as the spawn command.
                    string cmd = text.Substring(spawnCmdText.Length + 1);
                    // The spawn uses the local pawn's transform together with the local player's
                    // teleport location and interior.
                    PLSpawner.DoSpawnStatic(PLEncounterManager.Instance.GetCPEI(), cmd, Instance.MyLocalPawn.transform, null, LocalPlayer.MyCurrentTLI, LocalPlayer.CurrentInterior, null);
                }
                else if (IsInternalBuild && text.StartsWith("/turretcam"))
                {
                    // Matched against a literal string rather than a field, and simply flips the
                    // flag.
                    UseOldSmoothTurretRotation_TEMP = !UseOldSmoothTurretRotation_TEMP;
                }
                else if (IsInternalBuild && text.StartsWith(warpToCmdText))
                {
                    // The target is lowercased again; it is either a numeric sector ID or one of
                    // the keywords below.
                    string warpTarget = text.Substring(warpToCmdText.Length + 1).ToLower();
                    int targetSectorID = -1;
                    // Non-host clients, or clients with no server, get only a console message and
                    // no warp.
                    if (!PhotonNetwork.isMasterClient || !(PLServer.Instance != null))
                    {
                        this.ConsoleText.Insert(0, "Could not run command! You are not the host!");
                    }
                    else if (int.TryParse(warpTarget, out targetSectorID) && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(targetSectorID) && targetSectorID >= 0)
                    {
                        // A numeric target warps straight to that sector when the galaxy knows the
                        // ID and it is zero or more. A number that fails these checks is then
                        // compared with the keywords and ends at "Invalid Warp ID!".
                        PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, new object[]
                        {
                            PLEncounterManager.Instance.PlayerShip.ShipID,
                            targetSectorID,
                            PLServer.Instance.GetEstimatedServerMs(),
                            -1
                        });
                    }
                    else if (warpTarget == "desertplanet")
                    {
                        // Keywords are matched by exact equality, unlike the outer prefix
                        // matching, so "comet2" does not count as "comet". Each keyword picks a
                        // random sector of one visual type through WarpToRandomofSectorType.
                        this.WarpToRandomofSectorType(ESectorVisualIndication.DESERT_PLANET);
                    }
                    else if (warpTarget == "frontlines")
                    {
                        // The frontline keywords pass a faction index: -1 here for any frontline,
                        // then 1, 0 and 2 for the three named ones.
                        this.WarpToFrontlines(-1);
                    }
                    else if (warpTarget == "comet")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.COMET);
                    }
                    else if (warpTarget == "aogfrontlines")
                    {
                        this.WarpToFrontlines(1);
                    }
                    else if (warpTarget == "cufrontlines")
                    {
                        this.WarpToFrontlines(0);
                    }
                    else if (warpTarget == "wdfrontlines")
                    {
                        this.WarpToFrontlines(2);
                    }
                    else if (warpTarget == "canyon")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CANYON);
                    }
                    else if (warpTarget == "alchemist")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ALCHEMIST);
                    }
                    else if (warpTarget == "abyss")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ABYSS);
                    }
                    else if (warpTarget == "cypherlab")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CYPHER_LAB);
                    }
                    else if (warpTarget == "lcwb")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.LCWBATTLE);
                    }
                    else if (warpTarget == "testcypher")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.TEST_CYPHER);
                    }
                    else if (warpTarget == "deathseekersc")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.DEATHSEEKER_COMMANDER);
                    }
                    else if (warpTarget == "burrow" || warpTarget == "deserthub")
                    {
                        // Two keywords map to the same sector type here, and the same aliasing is
                        // used for several later targets.
                        this.WarpToRandomofSectorType(ESectorVisualIndication.DESERT_HUB);
                    }
                    else if (warpTarget == "terraplanet")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.TERRAFORMING_PLANET);
                    }
                    else if (warpTarget == "findinfectedfighter")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.WD_MISSION_CHAIN_FIND_INFECTED_FIGHTER);
                    }
                    else if (warpTarget == "caveplanet")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CAVE_PLANET);
                    }
                    else if (warpTarget == "reddunes")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SANDY_RUINS);
                    }
                    else if (warpTarget == "snowplanet")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SNOWY_MOUNTAIN);
                    }
                    else if (warpTarget == "keeper")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SWARM_KEEPER);
                    }
                    else if (warpTarget == "swarm")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SWARM_CMDR);
                    }
                    else if (warpTarget == "star")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.STAR_SPECIAL);
                    }
                    else if (warpTarget == "aogmission1")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.AOG_MISSIONCHAIN_STEAL_WD_TECH);
                    }
                    else if (warpTarget == "aogmission2")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.AOG_MISSIONCHAIN_PRISONBREAK);
                    }
                    else if (warpTarget == "aogmission3")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.AOG_MISSIONCHAIN_BANDITFACTORY);
                    }
                    else if (warpTarget == "aogmission4")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.AOG_MISSIONCHAIN_MADMANS_MANSION);
                    }
                    else if (warpTarget == "snowterra")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SNOWY_MOUNTAIN_TERRA);
                    }
                    else if (warpTarget == "medicalmission")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.MS_MEDICAL_SUPPLY_MISSION_CU);
                    }
                    else if (warpTarget == "banditcaves")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.BANDIT_MISSION_1);
                    }
                    else if (warpTarget == "banditbase1")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.BANDIT_BASE_1);
                    }
                    else if (warpTarget == "wasteplanet")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.WASTE1);
                    }
                    else if (warpTarget == "estate")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.AOG_HUB);
                    }
                    else if (warpTarget == "wasteplanet2")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.WASTE2);
                    }
                    else if (warpTarget == "artifactplanet")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ARTIFACT_PLANET);
                    }
                    else if (warpTarget == "ancientsentry")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ANCIENT_SENTRY);
                    }
                    else if (warpTarget == "colony1")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.UNION_COLONY_01);
                    }
                    else if (warpTarget == "grimcutlass")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.INTREPID_SECTOR_CMDR);
                    }
                    else if (warpTarget == "artifactplanet2")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ARTIFACT_PLANET_2);
                    }
                    else if (warpTarget == "antcolony")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ANT_COLONY_1);
                    }
                    else if (warpTarget == "crashedship")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CRASHED_SHIP);
                    }
                    else if (warpTarget == "banditship")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.BANDIT_SHIP);
                    }
                    else if (warpTarget == "toxic1")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.TOXIC1);
                    }
                    else if (warpTarget == "toxic2")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.TOXIC2);
                    }
                    else if (warpTarget == "toxic3")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.TOXIC3);
                    }
                    else if (warpTarget == "cufarm")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CU_FARM);
                    }
                    else if (warpTarget == "stormplanet")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.STORMPLANET);
                    }
                    else if (warpTarget == "purplestorm")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.PURPLE_STORM_01);
                    }
                    else if (warpTarget == "cliffside")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CLIFFSIDE);
                    }
                    else if (warpTarget == "wdbase1")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.WD_BASE_1);
                    }
                    else if (warpTarget == "snowytundra2")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SNOWY_TUNDRA_2);
                    }
                    else if (warpTarget == "sandsharkstation")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SANDSHARK_STATION);
                    }
                    else if (warpTarget == "crashedroland")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CRASHED_ROLAND);
                    }
                    else if (warpTarget == "iceplanes")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ICE_PLANES);
                    }
                    else if (warpTarget == "wdweaponsdemo")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.WD_MISSIONCHAIN_WEAPONS_DEMO);
                    }
                    else if (warpTarget == "spacejellies")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SPACE_JELLIES);
                    }
                    else if (warpTarget == "spacealienpuzzle")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SPACE_ALIENPUZZLE);
                    }
                    else if (warpTarget == "abandonedship1")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ABANDONEDSHIP1);
                    }
                    else if (warpTarget == "tallrock")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.TALLROCK);
                    }
                    else if (warpTarget == "wasteplanet3")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.WASTE3);
                    }
                    else if (warpTarget == "crash2" || warpTarget == "planetcrash2")
                    {
                        // "crash2" and "planetcrash2" both pick the same crash sector type.
                        this.WarpToRandomofSectorType(ESectorVisualIndication.PLANETCRASH2);
                    }
                    else if (warpTarget == "crash3")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CRASH_03);
                    }
                    else if (warpTarget == "crash4")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CRASH_04);
                    }
                    else if (warpTarget == "greyhuntsman")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.GREY_HUNTSMAN_HQ);
                    }
                    else if (warpTarget == "scrapyard")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SPACE_SCRAPYARD);
                    }
                    else if (warpTarget == "dimensionstation")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.DIMENSION_STATION);
                    }
                    else if (warpTarget == "alienspacecave")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ALIEN_SPACE_CAVE);
                    }
                    else if (warpTarget == "refinery")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ASTEROID_REFINERY);
                    }
                    else if (warpTarget == "theharbor")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.THE_HARBOR);
                    }
                    else if (warpTarget == "snowytundra")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SNOWY_TUNDRA_RUINS);
                    }
                    else if (warpTarget == "aoghideout")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.AOG_HIDEOUT_PLANET);
                    }
                    else if (warpTarget == "cubecaves")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CUBECAVES);
                    }
                    else if (warpTarget == "lava1")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.LAVA1);
                    }
                    else if (warpTarget == "contrabandstation")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CONTRABAND_STATION);
                    }
                    else if (warpTarget == "cornelia")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CORNELIA_HUB);
                    }
                    else if (warpTarget == "missionfrozen1")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.MISSION_FROZEN1);
                    }
                    else if (warpTarget == "barren1")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.BARREN1);
                    }
                    else if (warpTarget == "blackhole")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.BLACKHOLE);
                    }
                    else if (warpTarget == "asteroidfield")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ASTEROID_FIELD);
                    }
                    else if (warpTarget == "minefield")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.MINE_FIELD);
                    }
                    else if (warpTarget == "whiteout")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.WHITEOUT);
                    }
                    else if (warpTarget == "nebula")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.NEBULA);
                    }
                    else if (warpTarget == "graveyard")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.GRAVEYARD);
                    }
                    else if (warpTarget == "spacecave")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SPACE_CAVE);
                    }
                    else if (warpTarget == "spacecave2")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SPACE_CAVE_2);
                    }
                    else if (warpTarget == "elderorecave")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ELDER_ORE_CAVE);
                    }
                    else if (warpTarget == "moltenasteroid")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.MOLTEN_ASTEROID);
                    }
                    else if (warpTarget == "lava2")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.LAVA2);
                    }
                    else if (warpTarget == "poisonstation")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.POISON_STATION_01);
                    }
                    else if (warpTarget == "poisonstation2")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.POISON_STATION_02);
                    }
                    else if (warpTarget == "lavaplanet3")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.LAVA_PLANET_03);
                    }
                    else if (warpTarget == "cryostation")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CRYO_STATION_01);
                    }
                    else if (warpTarget == "infectedcave")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.INFECTED_SPACE_CAVE);
                    }
                    else if (warpTarget == "alienplains")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ALIEN_PLAINS);
                    }
                    else if (warpTarget == "snowtrain")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.SNOW_TRAIN);
                    }
                    else if (warpTarget == "topsec")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.TOPSEC);
                    }
                    else if (warpTarget == "gwg")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.GWG);
                    }
                    else if (warpTarget == "unseen")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.UNSEEN_MS);
                    }
                    else if (warpTarget == "ptwarpgate")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.PT_WARP_GATE);
                    }
                    else if (warpTarget == "grassyplains")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.GRASSY_PLAINS);
                    }
                    else if (warpTarget == "greyplains")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.GREY_PLAINS);
                    }
                    else if (warpTarget == "toxiccraters")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.TOXIC_CRATERS_1);
                    }
                    else if (warpTarget == "cavebase")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.CAVE_BASE);
                    }
                    else if (warpTarget == "rockyplains")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ROCKY_PLAINS);
                    }
                    else if (warpTarget == "desertalienruins")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.DESERT_ALIEN_RUINS_01);
                    }
                    else if (warpTarget == "caves2")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.PLANET_CAVES_02);
                    }
                    else if (warpTarget == "caves3")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.PLANET_CAVES_03);
                    }
                    else if (warpTarget == "artifactplanet4")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ARTIFACT_PLANET_4);
                    }
                    else if (warpTarget == "wdstart")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.WD_START);
                    }
                    else if (warpTarget == "aogstart")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.GENTLEMEN_START);
                    }
                    else if (warpTarget == "exotic1")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.EXOTIC1);
                    }
                    else if (warpTarget == "exotic2")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.EXOTIC2);
                    }
                    else if (warpTarget == "exotic3")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.EXOTIC3);
                    }
                    else if (warpTarget == "exotic4" || warpTarget == "sylvassishop")
                    {
                        // Each of the numbered exotic keywords also has a shop alias that picks
                        // the same sector type.
                        this.WarpToRandomofSectorType(ESectorVisualIndication.EXOTIC4);
                    }
                    else if (warpTarget == "exotic5" || warpTarget == "processorshop")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.EXOTIC5);
                    }
                    else if (warpTarget == "exotic6" || warpTarget == "virusshop")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.EXOTIC6);
                    }
                    else if (warpTarget == "exotic7" || warpTarget == "programshop")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.EXOTIC7);
                    }
                    else if (warpTarget == "shop")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.GENERAL_STORE);
                    }
                    else if (warpTarget == "racing" || warpTarget == "racing1")
                    {
                        // "racing" and "racing1" both go to the first racing sector type.
                        this.WarpToRandomofSectorType(ESectorVisualIndication.RACING_SECTOR);
                    }
                    else if (warpTarget == "racing2")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.RACING_SECTOR_2);
                    }
                    else if (warpTarget == "racing3")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.RACING_SECTOR_3);
                    }
                    else if (warpTarget == "stopasteroid")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.STOP_ASTEROID_ENCOUNTER);
                    }
                    else if (warpTarget == "wastedwing")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.WASTEDWING);
                    }
                    else if (warpTarget == "infectedflagship")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.WD_INFECTEDFLAGSHIP);
                    }
                    else if (warpTarget == "fbfactory")
                    {
                        // Random.value falls in 0 to 1, so each factory is picked about a third of
                        // the time: 0.2 picks factory 1, 0.5 factory 2 and 0.8 factory 3.
                        float factoryRoll = Random.value;
                        if (factoryRoll < 0.33f)
                        {
                            this.WarpToRandomofSectorType(ESectorVisualIndication.FLUFFY_FACTORY_01);
                        }
                        else if (factoryRoll < 0.66f)
                        {
                            this.WarpToRandomofSectorType(ESectorVisualIndication.FLUFFY_FACTORY_02);
                        }
                        else
                        {
                            this.WarpToRandomofSectorType(ESectorVisualIndication.FLUFFY_FACTORY_03);
                        }
                    }
                    else if (warpTarget == "fbfactory1")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.FLUFFY_FACTORY_01);
                    }
                    else if (warpTarget == "fbfactory2")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.FLUFFY_FACTORY_02);
                    }
                    else if (warpTarget == "fbfactory3")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.FLUFFY_FACTORY_03);
                    }
                    else if (warpTarget == "manorstation")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.MANOR_STATION);
                    }
                    else if (warpTarget == "fbfactory4")
                    {
                        // "fbfactory4" maps to the abandoned factory type rather than a fourth
                        // numbered one.
                        this.WarpToRandomofSectorType(ESectorVisualIndication.FLUFFY_FACTORY_ABANDONED);
                    }
                    else if (warpTarget == "iceballcrater")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.ICEBALL_CRATER);
                    }
                    else if (warpTarget == "delivery02")
                    {
                        this.WarpToRandomofSectorType(ESectorVisualIndication.FB_DELIVERY_02);
                    }
                    else if (warpTarget == "cu")
                    {
                        // The faction keywords pass indices 0 to 4 in the order cu, aog, wd, fb,
                        // infected.
                        this.WarpToRandomofFaction(0);
                    }
                    else if (warpTarget == "aog")
                    {
                        this.WarpToRandomofFaction(1);
                    }
                    else if (warpTarget == "wd")
                    {
                        this.WarpToRandomofFaction(2);
                    }
                    else if (warpTarget == "fb")
                    {
                        this.WarpToRandomofFaction(3);
                    }
                    else if (warpTarget == "infected")
                    {
                        this.WarpToRandomofFaction(4);
                    }
                    else if (warpTarget == "randomall")
                    {
                        // Picks any sector, with no type or faction filter.
                        this.WarpToRandomSector();
                    }
                    else if (warpTarget == "planet")
                    {
                        // Picks a random sector that holds a planet.
                        this.WarpToRandomPlanetSector();
                    }
                    else if (warpTarget == "crew")
                    {
                        // The crew keywords pick a sector with a boardable ship: -1 for any
                        // faction, then 0 to 3 in the same order as the faction keywords.
                        this.WarpToRandomSectorWithBoardableShip(-1);
                    }
                    else if (warpTarget == "cucrew")
                    {
                        this.WarpToRandomSectorWithBoardableShip(0);
                    }
                    else if (warpTarget == "aogcrew")
                    {
                        this.WarpToRandomSectorWithBoardableShip(1);
                    }
                    else if (warpTarget == "wdcrew")
                    {
                        this.WarpToRandomSectorWithBoardableShip(2);
                    }
                    else if (warpTarget == "fbcrew")
                    {
                        this.WarpToRandomSectorWithBoardableShip(3);
                    }
                    else if (warpTarget == "random")
                    {
                        // "random" passes the NONE visual type to the same helper used by the
                        // typed keywords.
                        this.WarpToRandomofSectorType(ESectorVisualIndication.NONE);
                    }
                    else
                    {
                        // Any keyword not listed, including a sector ID the galaxy does not know,
                        // only adds this console message.
                        this.ConsoleText.Insert(0, "Invalid Warp ID!");
                    }
                }
                else
                {
                    // Reached whenever no branch above matched, which outside internal builds
                    // covers almost every line. The original CurrentChatText, not the lowercased
                    // copy, goes to all clients with the local player's ID cast to int.
                    PLServer.Instance.photonView.RPC("TeamMessage", PhotonTargets.All, new object[]
                    {
                        this.CurrentChatText,
                        (int)this.LocalPlayerID
                    });
                }
            }
        }
        // Cleared after every call that completes, whether the line was empty, a command or chat,
        // so the next line starts empty.
        this.CurrentChatText = "";
    }
}
