/*
 * Writes the running game to a versioned binary save file and reads such files back into a
 * SaveGameData block for the loading code. It also keeps a list of save summaries and rotates
 * autosaves. It syncs saves with Steam Cloud. SaveToFile and LoadFromFile must stay mirror images:
 * every field, count and optional block written is read back in the same order, and newer fields
 * are read only when the file's version number is high enough. Awake sets the directory paths
 * before Start scans them and starts the cloud sync coroutine. Update drives autosaves, and Steam
 * callbacks refresh the scanned list after downloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using Steamworks;
using UnityEngine;

/// <summary>
/// Singleton MonoBehaviour that owns the save directories, the scanned save list and the autosave
/// timer.
/// </summary>
public class PLSaveGameIO : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the last instance that woke, so other code can reach the save system without
	/// a scene lookup.
	/// </summary>
	public static PLSaveGameIO Instance;
	/// <summary>
	/// Autosave slot cursor: Update points it at the first missing autosave slot, or leaves it
	/// unchanged when all ten exist and then steps it past the slot it overwrites, so full slots
	/// are reused in rotation.
	/// </summary>
	private int autoSaveID_Highest;
	private bool InitialLoadFromSteamCloud_Complete;

	/// <summary>
	/// Builds the three save paths from the process working directory. Start, UpdateFromSaveDir and
	/// autosaving all rely on these being set first.
	/// </summary>
	private void Awake()
	{
		PLSaveGameIO.Instance = this;
		// A relative working directory of "Game" gives "Game/Saves", "Game/Saves/Autosaves" and
		// "Game/Saves/Local".
		this.SaveDir = Environment.CurrentDirectory + "/Saves";
		this.AutoSaveDir = this.SaveDir + "/Autosaves";
		this.LocalSaveDir = this.SaveDir + "/Local";
	}

	/// <summary>
	/// Clears the remembered save path, so a later DeleteSaveGame has no file to delete and does
	/// nothing.
	/// </summary>
	public void ResetSaveGameFileName()
	{
		this.LatestSaveGameFileName = "";
	}

	/// <summary>
	/// Restarts the autosave timer so that a new game waits the full autosave delay before its
	/// first autosave.
	/// </summary>
	public void OnNewGameStarted()
	{
		this.LastAutoSaveTime = Time.time;
	}

	/// <summary>
	/// Null-tolerant version gate: a summary is loadable only if it exists and its format version
	/// is at least 28. ClearOutdatedSaves deletes every save that fails this check.
	/// </summary>
	public bool CanLoadSaveFile(SaveGameDataBasic inData)
	{
		return inData != null && inData.SaveVerID >= 28;
	}

	/// <summary>
	/// Same threshold as CanLoadSaveFile but without the null check, so the caller must pass a
	/// non-null block. LoadFromFile uses it after reading only the first integer.
	/// </summary>
	public bool CheckVersionOfSaveData(SaveGameDataBasic inData)
	{
		return inData.SaveVerID >= 28;
	}

	/// <summary>
	/// True when the file's galaxy format is at least the current galaxy version. The result is
	/// stored as HasGalaxyInfo and does not stop the rest of the file from being read.
	/// </summary>
	public bool CheckVersionOfGalaxySaveData(SaveGameDataBasic inData)
	{
		return inData.GalaxySaveVerID >= this.CurrentVersionGalaxySaveID;
	}

	/// <summary>
	/// Deletes the file most recently written by SaveToFile or read by LoadFromFile. The path is
	/// cleared only on success, so a failed delete leaves it set for a later retry.
	/// </summary>
	public void DeleteSaveGame()
	{
		// The empty path is the "nothing remembered" state set by the field initialiser and by
		// ResetSaveGameFileName.
		if (this.LatestSaveGameFileName != "")
		{
			try
			{
				Debug.Log("DeleteSaveGame  " + this.LatestSaveGameFileName);
				// An I/O or permission error lands in the catch below and is only logged, so
				// callers never see the exception.
				File.Delete(this.LatestSaveGameFileName);
				this.LatestSaveGameFileName = "";
			}
			catch (Exception ex)
			{
				Debug.Log("DeleteSaveGame EXCEPTION: " + ex.Message + ": Could not delete save file!");
			}
		}
	}

	/// <summary>
	/// The directory scan runs before the cloud coroutine starts, so the coroutine's second phase
	/// has a filled SaveGamesBasic to walk.
	/// </summary>
	private void Start()
	{
		// Creates missing directories and fills SaveGamesBasic newest first.
		this.UpdateFromSaveDir();
		// Runs over many frames, first downloading cloud saves that are missing locally and then
		// syncing local saves.
		base.StartCoroutine(this.ManageSteamCloud_Init());
	}

	/// <summary>
	/// Serialises the whole crew, ship and galaxy state field by field. The stream is written in
	/// this order: header, crew statistics, player ship, class inventories, factions, research,
	/// class talents, dialogue actors, persistent ships, missions, sectors, then AI data. Each
	/// variable-length section is a count followed by that many entries. LoadFromFile reads the
	/// same order, so any change here needs the matching read with a version gate there and a
	/// higher CurrentVersionSaveID.
	/// </summary>
	public void SaveToFile(string inFileName)
	{
		// Without a server or a player ship there is nothing to save, and the call silently writes
		// no file.
		if (PLServer.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			// Writing to a side file first keeps the existing save intact if anything below
			// throws. For "a.plsave", up to two zeros are appended when "a.plsave_temp" and then
			// "a.plsave_temp0" already exist.
			string tempFileName = inFileName + "_temp";
			if (File.Exists(tempFileName))
			{
				tempFileName += "0";
			}
			if (File.Exists(tempFileName))
			{
				tempFileName += "0";
			}
			// File.Create truncates any leftover file at the chosen temp path.
			FileStream fileStream = File.Create(tempFileName);
			BinaryWriter binaryWriter = new BinaryWriter(fileStream);
			// Header: save format version, galaxy format version, then the save time as a DateTime
			// binary long. AddSaveGameDataBasicFromDir reads just this header plus the next seven
			// crew fields.
			int currentVersionSaveID = this.CurrentVersionSaveID;
			binaryWriter.Write(currentVersionSaveID);
			int currentVersionGalaxySaveID = this.CurrentVersionGalaxySaveID;
			binaryWriter.Write(currentVersionGalaxySaveID);
			// Local time via ToBinary. SortSaveGamesByTime orders the save list by this value.
			binaryWriter.Write(DateTime.Now.ToBinary());
			// Copies the network manager's live counters into the server before they are written,
			// so the saved values and the in-memory server agree.
			PLServer.Instance.EnemyKills = PLNetworkManager.Instance.NumEnemiesDestroyed;
			PLServer.Instance.NumJumps = PLNetworkManager.Instance.NumJumps;
			binaryWriter.Write(PLServer.Instance.GalaxySeed);
			binaryWriter.Write(PLNetworkManager.Instance.Stats_GameEndTime);
			binaryWriter.Write(PLServer.Instance.CurrentCrewCredits);
			binaryWriter.Write(PLServer.Instance.CurrentCrewLevel);
			binaryWriter.Write(PLServer.Instance.CurrentCrewXP);
			// Saved as the current sector ID; LoadFromFile reads it into CurrentSectorID.
			binaryWriter.Write(PLServer.Instance.GetCurrentHubID());
			binaryWriter.Write(PLServer.Instance.IronmanModeIsActive);
			binaryWriter.Write(PLServer.Instance.Playtime);
			binaryWriter.Write(PLServer.Instance.NonExpertAtAnyTimeFlag);
			binaryWriter.Write(PLServer.Instance.EnemyKills);
			binaryWriter.Write(PLServer.Instance.NumJumps);
			binaryWriter.Write(PLServer.Instance.PlayerCrew_BiscuitsSold);
			binaryWriter.Write(PLServer.Instance.PlayerCrew_WonFBContest);
			binaryWriter.Write(PLServer.Instance.PlayerCrew_BiscuitsSold_WhenContestEnded);
			binaryWriter.Write(PLServer.Instance.BiscuitBombAvailable);
			binaryWriter.Write(PLServer.Instance.CurrentUpgradeMats);
			binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.WeapUpgrade_PawnItemInLockerHash);
			// Reputation levels 0 to 4 sit here in the stream. Level 5 is written further down
			// (after the countdown time) because it belongs to a later format step, and
			// LoadFromFile reads it only for version 57 and later.
			binaryWriter.Write(PLServer.Instance.RepLevels[0]);
			binaryWriter.Write(PLServer.Instance.RepLevels[1]);
			binaryWriter.Write(PLServer.Instance.RepLevels[2]);
			binaryWriter.Write(PLServer.Instance.RepLevels[3]);
			binaryWriter.Write(PLServer.Instance.RepLevels[4]);
			binaryWriter.Write(PLServer.Instance.BiscuitContestIsOver);
			binaryWriter.Write(PLServer.Instance.ActiveBountyHunter_SectorID);
			binaryWriter.Write(PLServer.Instance.ActiveBountyHunter_SecondsSinceWarp);
			binaryWriter.Write(PLServer.Instance.ActiveBountyHunter_TypeID);
			binaryWriter.Write(PLServer.Instance.ActiveBountyHunter_ProcessedChaosLevel);
			binaryWriter.Write(PLServer.Instance.PacifistRun);
			binaryWriter.Write(PLServer.Instance.CreditsSpent_InRun);
			binaryWriter.Write(PLServer.Instance.PerfectBiscuitStreak);
			binaryWriter.Write(PLServer.Instance.BlindJumpCount);
			binaryWriter.Write(PLServer.Instance.CrewPurchaseLimitsEnabled);
			binaryWriter.Write(PLServer.Instance.FragmentsCollected);
			binaryWriter.Write(PLServer.Instance.BountyHuntersSpawned);
			binaryWriter.Write(PLServer.Instance.PTCountdownArmed);
			binaryWriter.Write(PLServer.Instance.PTCountdownTime);
			// Read back under the version 57 gate together with the two countdown fields before
			// it.
			binaryWriter.Write(PLServer.Instance.RepLevels[5]);
			binaryWriter.Write(PLServer.Instance.PTCountdown_JumpCountMode);
			// Recorded so the loader knows whether the run was an offline session. LoadFromFile
			// reads it only for version 59 and later.
			binaryWriter.Write(PhotonNetwork.offlineMode);
			// Optional block: a presence flag followed by the fields only when the flag is true,
			// so the reader must check the flag before reading them.
			if (PLServer.Instance.BountyHunterInfo != null)
			{
				binaryWriter.Write(true);
				binaryWriter.Write(PLServer.Instance.BountyHunterInfo.HullPercent);
				binaryWriter.Write(PLServer.Instance.BountyHunterInfo.ShipName);
				binaryWriter.Write((int)PLServer.Instance.BountyHunterInfo.Type);
			}
			else
			{
				binaryWriter.Write(false);
			}
			// Same flag-then-fields pattern as the bounty hunter info above. Both blocks are read
			// only from version 51.
			if (PLServer.Instance.BountyHunterLayout != null)
			{
				binaryWriter.Write(true);
				binaryWriter.Write(PLServer.Instance.BountyHunterLayout.Data);
				binaryWriter.Write(PLServer.Instance.BountyHunterLayout.Crew);
			}
			else
			{
				binaryWriter.Write(false);
			}
			// Storm centre as three floats. Files older than version 42 lack these, and the loader
			// then computes a position from racing sectors.
			binaryWriter.Write(PLGlobal.Instance.Galaxy.StormPosition.x);
			binaryWriter.Write(PLGlobal.Instance.Galaxy.StormPosition.y);
			binaryWriter.Write(PLGlobal.Instance.Galaxy.StormPosition.z);
			binaryWriter.Write(PLServer.Instance.RacesWonBitfield);
			binaryWriter.Write(PLServer.Instance.RacesLostBitfield);
			binaryWriter.Write(PLServer.Instance.RacesStartedBitfield);
			// Outside a Photon room, the name of the last created game from the options file is
			// stored instead, so the save always carries a game name.
			if (PhotonNetwork.room != null)
			{
				binaryWriter.Write(PhotonNetwork.room.name);
			}
			else
			{
				binaryWriter.Write(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("LastCreatedGameName"));
			}
			binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.ShipNameValue);
			binaryWriter.Write((int)PLEncounterManager.Instance.PlayerShip.ShipTypeID);
			binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.NumberOfFuelCapsules);
			binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.MyStats.HullCurrent);
			binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.FBCrateSupply);
			binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.ReactorCoolantLevelPercent);
			binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.EndGameSequenceActive);
			binaryWriter.Write(PLServer.Instance.IsReflection);
			// Length-prefixed byte block, so LoadFromFile can read exactly that many bytes
			// whatever the ship type puts in it.
			byte[] additionalShipData = PLEncounterManager.Instance.PlayerShip.GetAdditionalDataForSaveIO();
			binaryWriter.Write(additionalShipData.Length);
			binaryWriter.Write(additionalShipData);
			// The count includes null slots. A null slot is written as hash 0, sort ID -1 and
			// subtype 0, and LoadFromFile drops entries with that hash and sort ID. The reader can
			// therefore trust the count while the loaded list holds only real components.
			binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.MyStats.AllComponents.Count);
			for (int i = 0; i < PLEncounterManager.Instance.PlayerShip.MyStats.AllComponents.Count; i++)
			{
				PLShipComponent shipComponent = PLEncounterManager.Instance.PlayerShip.MyStats.AllComponents[i];
				if (shipComponent != null)
				{
					binaryWriter.Write(shipComponent.getHash());
					binaryWriter.Write(shipComponent.SortID);
					binaryWriter.Write(shipComponent.SubTypeData);
				}
				else
				{
					// Typed literals keep the record widths equal to a real entry: uint, int and
					// short.
					binaryWriter.Write(0U);
					binaryWriter.Write(-1);
					binaryWriter.Write((short)0);
				}
			}
			// Items dropped inside the player ship: hash plus position. Unlike sector drops, these
			// carry no sub-hub or interior IDs.
			binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.AllPlayerDroppedItems.Count);
			for (int j = 0; j < PLEncounterManager.Instance.PlayerShip.AllPlayerDroppedItems.Count; j++)
			{
				binaryWriter.Write((uint)PLEncounterManager.Instance.PlayerShip.AllPlayerDroppedItems[j].ItemHash);
				binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.AllPlayerDroppedItems[j].Position.x);
				binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.AllPlayerDroppedItems[j].Position.y);
				binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.AllPlayerDroppedItems[j].Position.z);
			}
			// One record per class index 0 to 4, holding the items of the class's current player
			// (if any) followed by the class locker. LoadFromFile reads each record into
			// LockerInventories[k].
			for (int k = 0; k < 5; k++)
			{
				// Either source may be missing. The count then covers only the side that exists,
				// and it is 0 when both are missing.
				PLPlayer player = PLServer.Instance.GetCachedFriendlyPlayerOfClass(k);
				PLPawnInventoryBase playerInventory = null;
				PLPawnInventoryBase lockerInventory = null;
				if (player != null)
				{
					playerInventory = player.MyInventory;
				}
				// The class locker is looked up even when no player holds the class, so locker
				// contents survive with an empty crew slot.
				PLServerClassInfo classInfo = PLServer.Instance.ClassInfos[k];
				if (classInfo != null)
				{
					lockerInventory = classInfo.ClassLockerInventory;
				}
				// A first pass counts non-null items so the count can precede the items. The
				// second pass must skip exactly the same nulls, or the reader falls out of step.
				int itemCount = 0;
				if (playerInventory != null)
				{
					foreach (List<PLPawnItem> itemList in playerInventory.GetAllItems(true))
					{
						foreach (PLPawnItem pawnItem in itemList)
						{
							if (pawnItem != null)
							{
								itemCount++;
							}
						}
					}
				}
				if (lockerInventory != null)
				{
					foreach (List<PLPawnItem> itemList in lockerInventory.GetAllItems(false))
					{
						foreach (PLPawnItem pawnItem in itemList)
						{
							if (pawnItem != null)
							{
								itemCount++;
							}
						}
					}
				}
				// For example, three player items and two locker items give a count of 5 followed
				// by five type, subtype and level triples.
				binaryWriter.Write(itemCount);
				if (playerInventory != null)
				{
					foreach (List<PLPawnItem> itemList in playerInventory.GetAllItems(true))
					{
						foreach (PLPawnItem pawnItem in itemList)
						{
							if (pawnItem != null)
							{
								binaryWriter.Write((int)pawnItem.PawnItemType);
								binaryWriter.Write(pawnItem.SubType);
								binaryWriter.Write(pawnItem.Level);
							}
						}
					}
				}
				if (lockerInventory != null)
				{
					foreach (List<PLPawnItem> itemList in lockerInventory.GetAllItems(false))
					{
						foreach (PLPawnItem pawnItem in itemList)
						{
							if (pawnItem != null)
							{
								binaryWriter.Write((int)pawnItem.PawnItemType);
								binaryWriter.Write(pawnItem.SubType);
								binaryWriter.Write(pawnItem.Level);
							}
						}
					}
				}
			}
			// Factions use the same count-then-entries pattern, skipping null entries in both
			// passes.
			int factionCount = 0;
			foreach (PLFactionInfo factionInfo in PLGlobal.Instance.Galaxy.AllFactions)
			{
				if (factionInfo != null)
				{
					factionCount++;
				}
			}
			// LoadFromFile sizes its FactionDataBlock array from this count.
			binaryWriter.Write(factionCount);
			foreach (PLFactionInfo factionInfo in PLGlobal.Instance.Galaxy.AllFactions)
			{
				if (factionInfo != null)
				{
					binaryWriter.Write(factionInfo.FactionID);
					binaryWriter.Write(factionInfo.FactionAI_Continuous_GalaxySpreadLimit);
					binaryWriter.Write(factionInfo.FactionAI_Continuous_GalaxySpreadFactor);
				}
			}
			// Generation settings as one string. LoadFromFile reads it from version 48 and falls
			// back to the default settings when it is absent or empty.
			binaryWriter.Write(PLGlobal.Instance.Galaxy.GenerationSettings.CreateDataString());
			// Ship position and forward vector are the newest fields, read only for version 60 and
			// later.
			binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.Exterior.transform.position);
			binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.Exterior.transform.forward);
			binaryWriter.Write(PLServer.Instance.ChaosLevel);
			binaryWriter.Write(PLServer.Instance.ActiveChaosEvents);
			binaryWriter.Write(PLServer.Instance.TalentLockedStatus);
			binaryWriter.Write((int)PLServer.Instance.TalentToResearch);
			binaryWriter.Write(PLServer.Instance.JumpsNeededToResearchTalent);
			// Six research material counters in fixed order; LoadFromFile always reads all six.
			binaryWriter.Write(PLServer.Instance.ResearchMaterials[0]);
			binaryWriter.Write(PLServer.Instance.ResearchMaterials[1]);
			binaryWriter.Write(PLServer.Instance.ResearchMaterials[2]);
			binaryWriter.Write(PLServer.Instance.ResearchMaterials[3]);
			binaryWriter.Write(PLServer.Instance.ResearchMaterials[4]);
			binaryWriter.Write(PLServer.Instance.ResearchMaterials[5]);
			// Atomizer or research locker items. LoadFromFile reads back count triples of type,
			// subtype and level.
			int researchItemCount = PLServer.Instance.ResearchLockerInventory.AllItems.Count;
			binaryWriter.Write(researchItemCount);
			foreach (PLPawnItem researchItem in PLServer.Instance.ResearchLockerInventory.AllItems)
			{
				if (researchItem != null)
				{
					binaryWriter.Write((int)researchItem.PawnItemType);
					binaryWriter.Write(researchItem.SubType);
					binaryWriter.Write(researchItem.Level);
				}
			}
			// Talent and equipped-inventory record per class. A leading flag tells whether a
			// player held the class, and with no player only false is written.
			for (int l = 0; l < 5; l++)
			{
				PLPlayer classPlayer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(l);
				if (classPlayer != null)
				{
					binaryWriter.Write(true);
					binaryWriter.Write(classPlayer.TalentPointsAvailable);
					PLServerClassInfo playerClassInfo = PLServer.Instance.ClassInfos[l];
					if (playerClassInfo != null)
					{
						binaryWriter.Write(playerClassInfo.SurvivalBonusCounter);
					}
					else
					{
						// Zero keeps the record width fixed when the class has a player but no
						// class info.
						binaryWriter.Write(0);
					}
					// Each talent is written as an int, prefixed by the array length.
					int talentCount = classPlayer.Talents.Length;
					binaryWriter.Write(talentCount);
					for (int m = 0; m < talentCount; m++)
					{
						binaryWriter.Write((int)classPlayer.Talents[m]);
					}
					// Unlike the locker section, each item here also carries its equip ID, and
					// nulls are not skipped.
					int inventoryCount = classPlayer.MyInventory.AllItems.Count;
					binaryWriter.Write(inventoryCount);
					for (int n = 0; n < inventoryCount; n++)
					{
						binaryWriter.Write((int)classPlayer.MyInventory.AllItems[n].PawnItemType);
						binaryWriter.Write(classPlayer.MyInventory.AllItems[n].SubType);
						binaryWriter.Write(classPlayer.MyInventory.AllItems[n].Level);
						binaryWriter.Write(classPlayer.MyInventory.AllItems[n].EquipID);
					}
				}
				else
				{
					binaryWriter.Write(false);
				}
			}
			// Crew faction, flag state, reputation reveal and comms state come next, always
			// present for every supported version.
			binaryWriter.Write((int)PLServer.Instance.CrewFactionID);
			binaryWriter.Write(PLEncounterManager.Instance.PlayerShip.IsFlagged);
			binaryWriter.Write(PLServer.Instance.IsCrewRepRevealed);
			binaryWriter.Write(PLServer.Instance.LongRangeCommsDisabled);
			// Pickup mission IDs already tried, written as plain ints.
			int attemptedMissionCount = PLServer.Instance.AlreadyAttemptedToStartPickupMissionID.Count;
			binaryWriter.Write(attemptedMissionCount);
			foreach (ObscuredInt attemptedMissionID in PLServer.Instance.AlreadyAttemptedToStartPickupMissionID)
			{
				binaryWriter.Write((int)attemptedMissionID);
			}
			binaryWriter.Write(PLNetworkManager.Instance.SelectedShipTypeID);
			binaryWriter.Write(PLServer.ServerSpaceTargetIDCounter);
			// Persistent dialogue actors: non-null count, then per actor a type tag (0 NPC, 1
			// ship, 2 any other kind), type-specific fields, and last the list of lines already
			// displayed.
			int dialogueActorCount = 0;
			foreach (PLPersistantDialogueActor dialogueActor in PLServer.Instance.AllPDAs)
			{
				if (dialogueActor != null)
				{
					dialogueActorCount++;
				}
			}
			binaryWriter.Write(dialogueActorCount);
			foreach (PLPersistantDialogueActor dialogueActor in PLServer.Instance.AllPDAs)
			{
				if (dialogueActor != null)
				{
					// Each actor is tested against both subclasses. The NPC test runs first, so an
					// actor that matches it gets tag 0.
					PLPersistantDialogueActorNPC npcActor = dialogueActor as PLPersistantDialogueActorNPC;
					PLPersistantDialogueActorShip shipActor = dialogueActor as PLPersistantDialogueActorShip;
					if (npcActor != null)
					{
						// Tag 0: hostile flag, actor ID, NPC name.
						binaryWriter.Write(0);
						binaryWriter.Write(npcActor.Hostile);
						binaryWriter.Write(npcActor.DialogueActorID);
						// BinaryWriter.Write(string) throws ArgumentNullException for a null name.
						// The catch writes an empty string in its place so the stream stays
						// aligned, and triggers a debugger break.
						try
						{
							binaryWriter.Write(npcActor.NPCName);
						}
						catch (ArgumentNullException)
						{
							// Keeps the NPC record complete, so the reader still finds a string
							// where the name belongs.
							binaryWriter.Write(string.Empty);
							Debug.DebugBreak();
						}
					}
					else if (shipActor != null)
					{
						// Tag 1: hostile flag, actor ID, ship name, special action flag, then the
						// count and values of line percentages.
						binaryWriter.Write(1);
						binaryWriter.Write(shipActor.Hostile);
						binaryWriter.Write(shipActor.DialogueActorID);
						binaryWriter.Write(shipActor.ShipName);
						binaryWriter.Write(shipActor.SpecialActionCompleted);
						binaryWriter.Write(shipActor.LinesToShowPercent.Count);
						foreach (ObscuredInt lineToShowPercent in shipActor.LinesToShowPercent)
						{
							binaryWriter.Write((int)lineToShowPercent);
						}
					}
					else
					{
						// Tag 2 carries no extra fields. The reader reads nothing more for any tag
						// other than 0 or 1.
						binaryWriter.Write(2);
					}
					// Written for every tag, so the reader reads it after the type-specific part
					// whatever the tag.
					int linesDisplayedCount = dialogueActor.LinesAleradyDisplayed.Count;
					binaryWriter.Write(linesDisplayedCount);
					foreach (ObscuredInt lineDisplayed in dialogueActor.LinesAleradyDisplayed)
					{
						binaryWriter.Write((int)lineDisplayed);
					}
				}
			}
			// Persistent ship infos: non-null count, then a fixed block per ship followed by
			// fields added in later formats.
			int shipInfoCount = 0;
			foreach (PLPersistantShipInfo shipInfo in PLServer.Instance.AllPSIs)
			{
				if (shipInfo != null)
				{
					shipInfoCount++;
				}
			}
			binaryWriter.Write(shipInfoCount);
			foreach (PLPersistantShipInfo shipInfo in PLServer.Instance.AllPSIs)
			{
				if (shipInfo != null)
				{
					// Type, faction, destroyed flag and sector come first, as the reader expects.
					binaryWriter.Write((int)shipInfo.Type);
					binaryWriter.Write(shipInfo.FactionID);
					binaryWriter.Write(shipInfo.IsShipDestroyed);
					// -1 stands for a ship with no current sector.
					if (shipInfo.MyCurrentSector != null)
					{
						binaryWriter.Write(shipInfo.MyCurrentSector.ID);
					}
					else
					{
						binaryWriter.Write(-1);
					}
					binaryWriter.Write(shipInfo.ShipName);
					binaryWriter.Write(shipInfo.CompOverrides.Count);
					foreach (ComponentOverrideData componentOverrideData in shipInfo.CompOverrides)
					{
						binaryWriter.Write(componentOverrideData.CompLevel);
						binaryWriter.Write(componentOverrideData.CompTypeToReplace);
						binaryWriter.Write(componentOverrideData.CompSubType);
						binaryWriter.Write(componentOverrideData.CompType);
						binaryWriter.Write(componentOverrideData.ReplaceExistingComp);
						binaryWriter.Write(componentOverrideData.CompSubTypeToReplace);
						binaryWriter.Write(componentOverrideData.SlotNumberToReplace);
						binaryWriter.Write(componentOverrideData.IsCargo);
					}
					binaryWriter.Write(shipInfo.HullPercent);
					binaryWriter.Write(shipInfo.ShldPercent);
					binaryWriter.Write(shipInfo.Modifiers);
					binaryWriter.Write(shipInfo.IsFlagged);
					binaryWriter.Write(shipInfo.ForcedHostile);
					binaryWriter.Write(shipInfo.ForcedHostileAll);
					binaryWriter.Write(shipInfo.ForcedHostileName);
					binaryWriter.Write(shipInfo.SelectedActorID);
					// These gates compare against the writer's own version, 60, so every optional
					// field below is always written. The reader applies the same thresholds to the
					// file's version.
					if (this.CurrentVersionSaveID >= 29)
					{
						binaryWriter.Write(shipInfo.BiscuitsSold);
					}
					// A boolean is written for every ship, with false for ships that are not
					// rivals, so the record layout does not depend on the subclass.
					if (this.CurrentVersionSaveID >= 34)
					{
						PLPersistantShipInfo_FBRival rivalShipInfo = shipInfo as PLPersistantShipInfo_FBRival;
						if (rivalShipInfo != null)
						{
							binaryWriter.Write(rivalShipInfo.WonFBContest);
						}
						else
						{
							binaryWriter.Write(false);
						}
					}
					if (this.CurrentVersionSaveID >= 36)
					{
						binaryWriter.Write(shipInfo.EnsureNoCrew);
					}
					// The relic hunter strings follow only when the flag is true, matching the
					// reader's conditional read.
					if (this.CurrentVersionSaveID >= 52)
					{
						binaryWriter.Write(shipInfo.IsRelicHunter);
						if (shipInfo.IsRelicHunter)
						{
							binaryWriter.Write(shipInfo.RelicHunter_DataString);
							binaryWriter.Write(shipInfo.RelicHunter_CrewString);
						}
					}
				}
			}
			// Missions: non-null count, then ID, state flags, objective records and pickup data.
			int missionCount = 0;
			foreach (PLMissionBase mission in PLServer.Instance.AllMissions)
			{
				if (mission != null)
				{
					missionCount++;
				}
			}
			binaryWriter.Write(missionCount);
			foreach (PLMissionBase mission in PLServer.Instance.AllMissions)
			{
				if (mission != null)
				{
					// The mission type ID is read back as MissionID.
					binaryWriter.Write(mission.MissionTypeID);
					binaryWriter.Write(mission.Abandoned);
					binaryWriter.Write(mission.Ended);
					int objectiveCount = 0;
					foreach (PLMissionObjective objective in mission.Objectives)
					{
						if (objective != null)
						{
							objectiveCount++;
						}
					}
					// Objectives are counted and written with the same null skip, giving four
					// fields each.
					binaryWriter.Write(objectiveCount);
					foreach (PLMissionObjective objective in mission.Objectives)
					{
						if (objective != null)
						{
							binaryWriter.Write(objective.IsCompleted);
							binaryWriter.Write(objective.AmountCompleted);
							binaryWriter.Write(objective.AmountNeeded);
							binaryWriter.Write(objective.HasShownCompletedMessage);
						}
					}
					// The start-rewards flag is written for every mission, false for non-pickup
					// types, so each record ends with two booleans.
					binaryWriter.Write(mission.IsPickupMission);
					PLPickupMissionBase pickupMission = mission as PLPickupMissionBase;
					if (pickupMission != null)
					{
						binaryWriter.Write(pickupMission.RanStartRewards);
					}
					else
					{
						binaryWriter.Write(false);
					}
				}
			}
			// Sectors: non-null count, then fixed sector fields and an encounter block.
			int sectorCount = 0;
			foreach (PLSectorInfo sectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
			{
				if (sectorInfo != null)
				{
					sectorCount++;
				}
			}
			binaryWriter.Write(sectorCount);
			foreach (PLSectorInfo sectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
			{
				if (sectorInfo != null)
				{
					binaryWriter.Write(sectorInfo.ID);
					binaryWriter.Write((int)sectorInfo.VisualIndication);
					binaryWriter.Write(sectorInfo.FactionStrength);
					binaryWriter.Write(sectorInfo.MySPI.Faction);
					binaryWriter.Write(sectorInfo.Position.x);
					binaryWriter.Write(sectorInfo.Position.y);
					binaryWriter.Write(sectorInfo.Position.z);
					binaryWriter.Write(sectorInfo.Name);
					binaryWriter.Write(sectorInfo.MissionSpecificID);
					binaryWriter.Write(sectorInfo.LockedToFaction);
					binaryWriter.Write(sectorInfo.LastCalculatedSectorStength);
					binaryWriter.Write(sectorInfo.IsPartOfLongRangeWarpNetwork);
					binaryWriter.Write(sectorInfo.Visited);
					binaryWriter.Write(sectorInfo.BiscuitsSoldCounter);
					// The encounter block always opens with a presence flag.
					PLPersistantEncounterInstance persistantEncounterInstanceAtID = PLEncounterManager.Instance.GetPersistantEncounterInstanceAtID(sectorInfo.ID);
					if (persistantEncounterInstanceAtID != null)
					{
						binaryWriter.Write(true);
						// Written in the exact order LoadFromFile reads: trader, special object,
						// four int-to-bool maps, misc strings, DPO, DSO. Each map is a count
						// followed by its entries.
						this.WriteDictionaryIntTPDE(persistantEncounterInstanceAtID.MyPersistantData.GetTraderInfoDictionary(), binaryWriter);
						this.WriteDictionaryIntSENE(persistantEncounterInstanceAtID.MyPersistantData.SpecialNetObjectPersistantData, binaryWriter);
						this.WriteDictionaryIntBool(persistantEncounterInstanceAtID.MyPersistantData.PickupObjectPersistantData, binaryWriter);
						this.WriteDictionaryIntBool(persistantEncounterInstanceAtID.MyPersistantData.PickupComponentPersistantData, binaryWriter);
						this.WriteDictionaryIntBool(persistantEncounterInstanceAtID.MyPersistantData.PickupRandomComponentPersistantData, binaryWriter);
						this.WriteDictionaryIntBool(persistantEncounterInstanceAtID.MyPersistantData.ProbePickupPersistantData, binaryWriter);
						this.WriteDictionaryStringString(persistantEncounterInstanceAtID.MyPersistantData.MiscPersistantData, binaryWriter);
						this.WriteDictionaryStringDPO(persistantEncounterInstanceAtID.MyPersistantData.DPOPersistantData, binaryWriter);
						this.WriteDictionaryStringDSO(persistantEncounterInstanceAtID.MyPersistantData.DSOPersistantData, binaryWriter);
						// A null extra-data array is written as length 0, which the reader treats
						// as "no data".
						byte[] additionalSaveData = persistantEncounterInstanceAtID.GetAdditionalSaveData();
						if (additionalSaveData != null)
						{
							binaryWriter.Write(additionalSaveData.Length);
							binaryWriter.Write(additionalSaveData);
						}
						else
						{
							binaryWriter.Write(0);
						}
						// Dropped items in a sector carry the hash, position, sub-hub ID and
						// interior ID, six values each.
						binaryWriter.Write(persistantEncounterInstanceAtID.AllPlayerDroppedItems.Count);
						for (int i = 0; i < persistantEncounterInstanceAtID.AllPlayerDroppedItems.Count; i++)
						{
							binaryWriter.Write((uint)persistantEncounterInstanceAtID.AllPlayerDroppedItems[i].ItemHash);
							binaryWriter.Write(persistantEncounterInstanceAtID.AllPlayerDroppedItems[i].Position.x);
							binaryWriter.Write(persistantEncounterInstanceAtID.AllPlayerDroppedItems[i].Position.y);
							binaryWriter.Write(persistantEncounterInstanceAtID.AllPlayerDroppedItems[i].Position.z);
							binaryWriter.Write((int)persistantEncounterInstanceAtID.AllPlayerDroppedItems[i].SubHubID);
							binaryWriter.Write((int)persistantEncounterInstanceAtID.AllPlayerDroppedItems[i].InteriorID);
						}
					}
					else
					{
						// With no encounter instance, eleven zero ints follow the false flag. Each
						// one is an empty count for the nine maps, the extra data length and the
						// dropped item list. The reader then walks the same layout, reading empty
						// maps and no items.
						binaryWriter.Write(false);
						binaryWriter.Write(0);
						binaryWriter.Write(0);
						binaryWriter.Write(0);
						binaryWriter.Write(0);
						binaryWriter.Write(0);
						binaryWriter.Write(0);
						binaryWriter.Write(0);
						binaryWriter.Write(0);
						binaryWriter.Write(0);
						binaryWriter.Write(0);
						binaryWriter.Write(0);
					}
				}
			}
			// AI data always ends the stream, and LoadFromFile reads it last.
			PLAIIO.WriteToBinary(PLGlobal.Instance.LoadedAIData, binaryWriter);
			// The writer and stream are closed before the move, because the file must be closed
			// before it can be renamed.
			binaryWriter.Close();
			fileStream.Close();
			// The old save is removed only after the new one is fully written. A crash between
			// these steps leaves the complete temp file on disk.
			if (File.Exists(inFileName))
			{
				File.Delete(inFileName);
			}
			// The temp file takes the final name, so readers never see a half-written save under
			// that name.
			File.Move(tempFileName, inFileName);
			// Remembered for DeleteSaveGame.
			this.LatestSaveGameFileName = inFileName;
			string relativeSaveFileName = PLNetworkManager.Instance.FileNameToRelative(inFileName);
			string savedMessage = "Game has been saved to file: " + relativeSaveFileName;
			PLNetworkManager.Instance.ConsoleText.Insert(0, savedMessage);
			// A save whose relative name begins with the local save path counts as local and is
			// kept off Steam Cloud.
			bool isLocalSave = false;
			if (relativeSaveFileName.StartsWith(this.LocalSaveDir))
			{
				isLocalSave = true;
			}
			// Ironman and local saves are never uploaded. Every other save is queued for an
			// asynchronous cloud write whose callback syncs the local file's timestamp.
			if (!PLServer.Instance.IronmanModeIsActive && !isLocalSave)
			{
				// The lambda captures the relative name, so the callback updates the same file
				// that was uploaded.
				PLNetworkManager.Instance.SteamCloud_WriteFileName(relativeSaveFileName, delegate(RemoteStorageFileWriteAsyncComplete_t pCallback, bool bIOFailure)
				{
					this.OnRemoteFileWriteAsyncComplete(pCallback, bIOFailure, relativeSaveFileName);
				});
			}
		}
	}

	/// <summary>
	/// Writes trader entries as a key count, then per key the ware ID counter, a count of non-null
	/// wares and each ware's type and hash. ReadDictionaryIntTPDE rebuilds this layout.
	/// </summary>
	private void WriteDictionaryIntTPDE(Dictionary<ObscuredInt, TraderPersistantDataEntry> inDictionary, BinaryWriter inWriter)
	{
		// Counting by walking Keys gives the same number as the dictionary's size.
		int count = 0;
		foreach (ObscuredInt key in inDictionary.Keys)
		{
			count++;
		}
		inWriter.Write(count);
		foreach (ObscuredInt key in inDictionary.Keys)
		{
			inWriter.Write((int)key);
			TraderPersistantDataEntry traderPersistantDataEntry = inDictionary[key];
			inWriter.Write(traderPersistantDataEntry.ServerWareIDCounter);
			// Null wares are left out of both the count and the output, so the reader's ware count
			// matches the records that follow.
			int wareCount = 0;
			foreach (int wareKey in traderPersistantDataEntry.Wares.Keys)
			{
				if (traderPersistantDataEntry.Wares[wareKey] != null)
				{
					wareCount++;
				}
			}
			inWriter.Write(wareCount);
			foreach (int wareKey in traderPersistantDataEntry.Wares.Keys)
			{
				PLWare ware = traderPersistantDataEntry.Wares[wareKey];
				if (ware != null)
				{
					inWriter.Write((int)ware.WareType);
					inWriter.Write(ware.getHash());
				}
			}
		}
	}

	/// <summary>
	/// Key count, then key and persistent state boolean per entry, matching ReadDictionaryIntSENE.
	/// </summary>
	private void WriteDictionaryIntSENE(Dictionary<ObscuredInt, PLSpecialEncounterNetObjectPersistantData> inDictionary, BinaryWriter inWriter)
	{
		int count = 0;
		foreach (ObscuredInt key in inDictionary.Keys)
		{
			count++;
		}
		inWriter.Write(count);
		foreach (ObscuredInt key in inDictionary.Keys)
		{
			inWriter.Write((int)key);
			inWriter.Write(inDictionary[key].PersistantState);
		}
	}

	/// <summary>
	/// Used for the four pickup and probe maps: key count, then an int key and a bool value per
	/// entry.
	/// </summary>
	private void WriteDictionaryIntBool(Dictionary<ObscuredInt, ObscuredBool> inDictionary, BinaryWriter inWriter)
	{
		int count = 0;
		foreach (ObscuredInt key in inDictionary.Keys)
		{
			count++;
		}
		inWriter.Write(count);
		foreach (ObscuredInt key in inDictionary.Keys)
		{
			inWriter.Write((int)key);
			// The cast unwraps the masked boolean to a plain bool for the writer.
			inWriter.Write((bool)inDictionary[key]);
		}
	}

	/// <summary>
	/// Key count, then key string and value string per entry. This is the misc data map.
	/// </summary>
	private void WriteDictionaryStringString(Dictionary<ObscuredString, ObscuredString> inDictionary, BinaryWriter inWriter)
	{
		int count = 0;
		foreach (ObscuredString key in inDictionary.Keys)
		{
			count++;
		}
		inWriter.Write(count);
		foreach (ObscuredString key in inDictionary.Keys)
		{
			inWriter.Write((string)key);
			inWriter.Write((string)inDictionary[key]);
		}
	}

	/// <summary>
	/// DPO entries: key, health, destroyed flag and repaired flag. This is one boolean more than
	/// DSO, and the readers must not be swapped.
	/// </summary>
	private void WriteDictionaryStringDPO(Dictionary<ObscuredString, PLDPOPersistantData> inDictionary, BinaryWriter inWriter)
	{
		int count = 0;
		foreach (ObscuredString key in inDictionary.Keys)
		{
			count++;
		}
		inWriter.Write(count);
		foreach (ObscuredString key in inDictionary.Keys)
		{
			inWriter.Write((string)key);
			inWriter.Write(inDictionary[key].Health);
			inWriter.Write(inDictionary[key].DestroyedMsgSent);
			inWriter.Write(inDictionary[key].RepairedMsgSent);
		}
	}

	/// <summary>
	/// DSO entries: key, health and destroyed flag only.
	/// </summary>
	private void WriteDictionaryStringDSO(Dictionary<ObscuredString, PLDSOPersistantData> inDictionary, BinaryWriter inWriter)
	{
		int count = 0;
		foreach (ObscuredString key in inDictionary.Keys)
		{
			count++;
		}
		inWriter.Write(count);
		foreach (ObscuredString key in inDictionary.Keys)
		{
			inWriter.Write((string)key);
			inWriter.Write(inDictionary[key].Health);
			inWriter.Write(inDictionary[key].DestroyedMsgSent);
		}
	}

	/// <summary>
	/// Mirror of WriteDictionaryIntTPDE. Each ware is rebuilt from its type and hash and added
	/// through the entry's ServerAddWare.
	/// </summary>
	private Dictionary<ObscuredInt, TraderPersistantDataEntry> ReadDictionaryIntTPDE(BinaryReader inReader)
	{
		Dictionary<ObscuredInt, TraderPersistantDataEntry> dictionary = new Dictionary<ObscuredInt, TraderPersistantDataEntry>();
		int count = inReader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			TraderPersistantDataEntry traderPersistantDataEntry = new TraderPersistantDataEntry();
			// The plain int key converts implicitly to ObscuredInt when added below.
			int key = inReader.ReadInt32();
			traderPersistantDataEntry.ServerWareIDCounter = inReader.ReadInt32();
			int wareCount = inReader.ReadInt32();
			for (int j = 0; j < wareCount; j++)
			{
				int inWareType = inReader.ReadInt32();
				uint inHash = inReader.ReadUInt32();
				// The hash was written as a uint and is passed on as an int. The cast keeps its
				// bits.
				PLWare inWare = PLWare.CreateFromHash(inWareType, (int)inHash);
				traderPersistantDataEntry.ServerAddWare(inWare);
			}
			dictionary.Add(key, traderPersistantDataEntry);
		}
		return dictionary;
	}

	/// <summary>
	/// Mirror of WriteDictionaryIntSENE. A fresh data object is created for each entry holding only
	/// the persistent state.
	/// </summary>
	private Dictionary<ObscuredInt, PLSpecialEncounterNetObjectPersistantData> ReadDictionaryIntSENE(BinaryReader inReader)
	{
		Dictionary<ObscuredInt, PLSpecialEncounterNetObjectPersistantData> dictionary = new Dictionary<ObscuredInt, PLSpecialEncounterNetObjectPersistantData>();
		int count = inReader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			int key = inReader.ReadInt32();
			bool persistantState = inReader.ReadBoolean();
			PLSpecialEncounterNetObjectPersistantData persistantData = new PLSpecialEncounterNetObjectPersistantData();
			persistantData.PersistantState = persistantState;
			dictionary.Add(key, persistantData);
		}
		return dictionary;
	}

	/// <summary>
	/// Mirror of WriteDictionaryIntBool. Dictionary.Add throws on a repeated key, so a file with
	/// duplicate keys aborts the load.
	/// </summary>
	private Dictionary<ObscuredInt, ObscuredBool> ReadDictionaryIntBool(BinaryReader inReader)
	{
		Dictionary<ObscuredInt, ObscuredBool> dictionary = new Dictionary<ObscuredInt, ObscuredBool>();
		int count = inReader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			int key = inReader.ReadInt32();
			bool value = inReader.ReadBoolean();
			dictionary.Add(key, value);
		}
		return dictionary;
	}

	/// <summary>
	/// Mirror of WriteDictionaryStringString. A zero count yields an empty dictionary, which is
	/// what the padding zeros in SaveToFile produce.
	/// </summary>
	private Dictionary<ObscuredString, ObscuredString> ReadDictionaryStringString(BinaryReader inReader)
	{
		Dictionary<ObscuredString, ObscuredString> dictionary = new Dictionary<ObscuredString, ObscuredString>();
		int count = inReader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			string key = inReader.ReadString();
			string value = inReader.ReadString();
			dictionary.Add(key, value);
		}
		return dictionary;
	}

	/// <summary>
	/// Mirror of WriteDictionaryStringDSO: health float and destroyed flag.
	/// </summary>
	private Dictionary<ObscuredString, PLDSOPersistantData> ReadDictionaryStringDSO(BinaryReader inReader)
	{
		Dictionary<ObscuredString, PLDSOPersistantData> dictionary = new Dictionary<ObscuredString, PLDSOPersistantData>();
		int count = inReader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			string key = inReader.ReadString();
			PLDSOPersistantData dsoPersistantData = new PLDSOPersistantData();
			dsoPersistantData.Health = inReader.ReadSingle();
			dsoPersistantData.DestroyedMsgSent = inReader.ReadBoolean();
			dictionary.Add(key, dsoPersistantData);
		}
		return dictionary;
	}

	/// <summary>
	/// Mirror of WriteDictionaryStringDPO: health float, destroyed flag and repaired flag.
	/// </summary>
	private Dictionary<ObscuredString, PLDPOPersistantData> ReadDictionaryStringDPO(BinaryReader inReader)
	{
		Dictionary<ObscuredString, PLDPOPersistantData> dictionary = new Dictionary<ObscuredString, PLDPOPersistantData>();
		int count = inReader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			string key = inReader.ReadString();
			PLDPOPersistantData dpoPersistantData = new PLDPOPersistantData();
			dpoPersistantData.Health = inReader.ReadSingle();
			dpoPersistantData.DestroyedMsgSent = inReader.ReadBoolean();
			dpoPersistantData.RepairedMsgSent = inReader.ReadBoolean();
			dictionary.Add(key, dpoPersistantData);
		}
		return dictionary;
	}

	/// <summary>
	/// Fallback for saves older than version 42, which have no storm position. After a delay, it
	/// places the storm at the average position of all racing sectors and retries until at least
	/// one exists.
	/// </summary>
	private IEnumerator SetupStormPosition_Late_WithoutSaveData()
	{
		// The galaxy's sector list may not be filled right after loading starts, so the first scan
		// waits 10 seconds.
		yield return new WaitForSeconds(10f);
		Vector3 avgRaceSectorPos = Vector3.zero;
		int raceSectorsFound = 0;
		// Loops until a scan finds a racing sector. If none ever appears, it keeps polling every 5
		// seconds for as long as the object lives.
		while (raceSectorsFound == 0)
		{
			avgRaceSectorPos = Vector3.zero;
			foreach (PLSectorInfo sectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
			{
				if (sectorInfo != null)
				{
					ESectorVisualIndication visualIndication = sectorInfo.VisualIndication;
					if (visualIndication == ESectorVisualIndication.RACING_SECTOR || visualIndication == ESectorVisualIndication.RACING_SECTOR_2 || visualIndication == ESectorVisualIndication.RACING_SECTOR_3)
					{
						avgRaceSectorPos += sectorInfo.Position;
						raceSectorsFound++;
					}
				}
			}
			// The sum is reset at the top of each pass, so a retry does not add to a previous
			// pass.
			if (raceSectorsFound == 0)
			{
				yield return new WaitForSeconds(5f);
			}
			else
			{
				// For example, racing sectors at (0,0,0) and (10,0,4) sum to (10,0,4), and
				// dividing by 2 gives a storm at (5,0,2).
				avgRaceSectorPos /= (float)raceSectorsFound;
				break;
			}
		}
		// This overwrites the galaxy value directly instead of going through the save block.
		PLGlobal.Instance.Galaxy.StormPosition = avgRaceSectorPos;
		yield break;
	}

	/// <summary>
	/// Reads a save into sgd. Fields missing from older formats get defaults, chosen by comparing
	/// the file's SaveVerID with the version where each field was added. The method returns true
	/// once the stream is readable, even when the version check fails. In that case only SaveVerID
	/// and FileName are filled, so callers must check the version themselves. With loadGalaxy
	/// false, reading stops before the ship, mission and sector sections and the AI data.
	/// </summary>
	public bool LoadFromFile(string inFileName, ref SaveGameData sgd, bool loadGalaxy = true)
	{
		// File.Open throws if the file is missing, and the exception reaches the caller. Only the
		// AI data read below catches errors.
		FileStream fileStream = File.Open(inFileName, FileMode.Open);
		BinaryReader binaryReader = new BinaryReader(fileStream);
		bool result = false;
		// The stream and reader were just constructed, so this check mainly confirms that the
		// stream can be read.
		if (fileStream != null && fileStream.CanRead && binaryReader != null)
		{
			// The first int is the format version. It decides every optional read below.
			sgd.SaveVerID = binaryReader.ReadInt32();
			sgd.FileName = inFileName;
			// Files below version 28 stop here with only the version and file name set.
			if (this.CheckVersionOfSaveData(sgd))
			{
				this.LatestSaveGameFileName = inFileName;
				// A low galaxy version only clears HasGalaxyInfo; the reader still reads the rest
				// of the stream.
				sgd.GalaxySaveVerID = binaryReader.ReadInt32();
				sgd.HasGalaxyInfo = this.CheckVersionOfGalaxySaveData(sgd);
				sgd.SavedDateTime = DateTime.FromBinary(binaryReader.ReadInt64());
				sgd.GalaxySeed = binaryReader.ReadInt32();
				sgd.GameTime = binaryReader.ReadSingle();
				sgd.CrewCredits = binaryReader.ReadInt32();
				sgd.CrewLevel = binaryReader.ReadInt32();
				sgd.CrewXP = binaryReader.ReadInt32();
				sgd.CurrentSectorID = binaryReader.ReadInt32();
				sgd.IronmanMode = binaryReader.ReadBoolean();
				// Playtime, the non-expert flag, kills and jumps arrived together in version 53.
				// Older files default the flag to true and the counters to 0.
				if (sgd.SaveVerID >= 53)
				{
					sgd.Playtime = binaryReader.ReadSingle();
					sgd.FlaggedNonExpertAtAnyTime = binaryReader.ReadBoolean();
					sgd.EnemyKills = binaryReader.ReadInt32();
					sgd.NumJumps = binaryReader.ReadInt32();
				}
				else
				{
					sgd.Playtime = 0f;
					sgd.FlaggedNonExpertAtAnyTime = true;
					sgd.EnemyKills = 0;
					sgd.NumJumps = 0;
				}
				if (sgd.SaveVerID >= 30)
				{
					sgd.PS_BiscuitsSold = binaryReader.ReadInt32();
				}
				else
				{
					sgd.PS_BiscuitsSold = 0;
				}
				if (sgd.SaveVerID >= 33)
				{
					sgd.PS_BiscuitsSold_WonFBContest = binaryReader.ReadBoolean();
				}
				else
				{
					sgd.PS_BiscuitsSold_WonFBContest = false;
				}
				if (sgd.SaveVerID >= 33)
				{
					sgd.PS_BiscuitsSold_WhenContestEnded = binaryReader.ReadInt32();
				}
				else
				{
					sgd.PS_BiscuitsSold_WhenContestEnded = 0;
				}
				if (sgd.SaveVerID >= 31)
				{
					sgd.PS_BBAvailable = binaryReader.ReadBoolean();
				}
				else
				{
					sgd.PS_BBAvailable = false;
				}
				if (sgd.SaveVerID >= 38)
				{
					sgd.PS_CurrentUpgradeMats = binaryReader.ReadInt32();
				}
				else
				{
					sgd.PS_CurrentUpgradeMats = 0;
				}
				if (sgd.SaveVerID >= 39)
				{
					sgd.PS_CurrentItemUpgradeHash = binaryReader.ReadInt32();
				}
				else
				{
					sgd.PS_CurrentItemUpgradeHash = 0;
				}
				// Sized for six reputation levels. The sixth is read only for version 57 and
				// later.
				sgd.FactionRepInfo = new ObscuredInt[6];
				sgd.FactionRepInfo[0] = binaryReader.ReadInt32();
				sgd.FactionRepInfo[1] = binaryReader.ReadInt32();
				sgd.FactionRepInfo[2] = binaryReader.ReadInt32();
				sgd.FactionRepInfo[3] = binaryReader.ReadInt32();
				sgd.FactionRepInfo[4] = binaryReader.ReadInt32();
				if (sgd.SaveVerID >= 32)
				{
					sgd.BiscuitContestIsOver = binaryReader.ReadBoolean();
				}
				else
				{
					sgd.BiscuitContestIsOver = false;
				}
				if (sgd.SaveVerID >= 46)
				{
					sgd.ActiveBountyHunter_SectorID = binaryReader.ReadInt32();
					sgd.ActiveBountyHunter_SecondsSinceWarp = binaryReader.ReadSingle();
					sgd.ActiveBountyHunter_TypeID = binaryReader.ReadInt32();
					sgd.ActiveBountyHunter_ProcessedChaosLevel = binaryReader.ReadSingle();
				}
				else
				{
					// -1 marks "no active bounty hunter" for both sector and type in pre-46 files.
					sgd.ActiveBountyHunter_SectorID = -1;
					sgd.ActiveBountyHunter_SecondsSinceWarp = 0f;
					sgd.ActiveBountyHunter_TypeID = -1;
					sgd.ActiveBountyHunter_ProcessedChaosLevel = 0f;
				}
				if (sgd.SaveVerID >= 44)
				{
					sgd.PacifistRun = binaryReader.ReadBoolean();
					sgd.CreditsSpent_InRun = binaryReader.ReadInt32();
					sgd.PerfectBiscuitStreak = binaryReader.ReadInt32();
					sgd.BlindJumpCount = binaryReader.ReadInt32();
				}
				else
				{
					sgd.PacifistRun = false;
					sgd.CreditsSpent_InRun = 0;
					sgd.PerfectBiscuitStreak = 0;
					sgd.BlindJumpCount = 0;
				}
				if (sgd.SaveVerID >= 45)
				{
					sgd.PurchaseLimitsEnabled = binaryReader.ReadBoolean();
				}
				else
				{
					// Files before version 45 default to purchase limits enabled.
					sgd.PurchaseLimitsEnabled = true;
				}
				if (sgd.SaveVerID >= 47)
				{
					sgd.DataFragmentsCollected = binaryReader.ReadInt32();
				}
				else
				{
					sgd.DataFragmentsCollected = 0;
				}
				if (sgd.SaveVerID >= 50)
				{
					sgd.BountyHuntersSpawned = binaryReader.ReadInt32();
				}
				else
				{
					sgd.BountyHuntersSpawned = 0;
				}
				// Version 57 added the countdown state and the sixth reputation value together.
				// Older files get a disarmed countdown of 7200 seconds.
				if (sgd.SaveVerID >= 57)
				{
					sgd.PTCountdownArmed = binaryReader.ReadBoolean();
					sgd.PTCountdown = binaryReader.ReadSingle();
					sgd.FactionRepInfo[5] = binaryReader.ReadInt32();
				}
				else
				{
					sgd.PTCountdownArmed = false;
					sgd.PTCountdown = 7200f;
					sgd.FactionRepInfo[5] = 0;
				}
				// The boolean SaveToFile writes after reputation level 5 is read here into
				// PTCountdownDisabledTimer.
				if (sgd.SaveVerID >= 58)
				{
					sgd.PTCountdownDisabledTimer = binaryReader.ReadBoolean();
				}
				else
				{
					sgd.PTCountdownDisabledTimer = false;
				}
				if (sgd.SaveVerID >= 59)
				{
					sgd.OfflineGame = binaryReader.ReadBoolean();
				}
				else
				{
					sgd.OfflineGame = false;
				}
				// From version 51 both bounty hunter blocks follow the flag-then-fields layout.
				// Older files leave these sgd fields untouched.
				if (sgd.SaveVerID >= 51)
				{
					bool bountyHunterInfoExists = binaryReader.ReadBoolean();
					sgd.BHI_Exists = bountyHunterInfoExists;
					if (bountyHunterInfoExists)
					{
						sgd.BHI_HullPercent = binaryReader.ReadSingle();
						sgd.BHI_ShipName = binaryReader.ReadString();
						sgd.BHI_ShipType = binaryReader.ReadInt32();
					}
					bool bountyHunterLayoutExists = binaryReader.ReadBoolean();
					sgd.BHL_Exists = bountyHunterLayoutExists;
					if (bountyHunterLayoutExists)
					{
						sgd.BHL_Data = binaryReader.ReadString();
						sgd.BHL_Crew = binaryReader.ReadString();
					}
				}
				// Older files start the coroutine that places the storm from racing sectors once
				// they appear.
				if (sgd.SaveVerID >= 42)
				{
					Vector3 stormPosition = Vector3.zero;
					stormPosition.x = binaryReader.ReadSingle();
					stormPosition.y = binaryReader.ReadSingle();
					stormPosition.z = binaryReader.ReadSingle();
					sgd.StormPosition = stormPosition;
				}
				else
				{
					base.StartCoroutine(this.SetupStormPosition_Late_WithoutSaveData());
				}
				if (sgd.SaveVerID >= 37)
				{
					sgd.RacesWonBitfield = binaryReader.ReadInt32();
					sgd.RacesLostBitfield = binaryReader.ReadInt32();
					sgd.RacesStartedBitfield = binaryReader.ReadInt32();
				}
				else
				{
					sgd.RacesWonBitfield = 0;
					sgd.RacesLostBitfield = 0;
					sgd.RacesStartedBitfield = 0;
				}
				sgd.GameName = binaryReader.ReadString();
				sgd.PS_ShipName = binaryReader.ReadString();
				sgd.PS_ShipType = binaryReader.ReadInt32();
				sgd.PS_Fuel = binaryReader.ReadInt32();
				sgd.PS_Hull = binaryReader.ReadSingle();
				if (sgd.SaveVerID >= 30)
				{
					sgd.PS_FBCrateSupply = binaryReader.ReadInt32();
				}
				else
				{
					sgd.PS_FBCrateSupply = 0;
				}
				sgd.PS_CoolantLevel = binaryReader.ReadSingle();
				if (sgd.SaveVerID >= 55)
				{
					sgd.PS_EndGameSequenceActive = binaryReader.ReadBoolean();
					sgd.PS_IsReflection = binaryReader.ReadBoolean();
				}
				else
				{
					sgd.PS_EndGameSequenceActive = false;
					sgd.PS_IsReflection = false;
				}
				// The additional ship data is length-prefixed from version 32, so ReadBytes takes
				// exactly that many bytes.
				if (sgd.SaveVerID >= 32)
				{
					int additionalDataLength = binaryReader.ReadInt32();
					// The raw bytes are converted into masked bytes for storage in the data block.
					sgd.PS_AdditionalShipData = PLServer.ByteArrayToObscuredByteArray(binaryReader.ReadBytes(additionalDataLength));
				}
				else
				{
					sgd.PS_AdditionalShipData = new ObscuredByte[0];
				}
				// The component lists are pre-sized from the stored count, which includes null
				// placeholders.
				sgd.PS_NumComponents = binaryReader.ReadInt32();
				sgd.PS_ComponentHash = new List<ObscuredUInt>((int)sgd.PS_NumComponents);
				sgd.PS_ComponentSortID = new List<ObscuredInt>((int)sgd.PS_NumComponents);
				sgd.PS_SubTypeData = new List<ObscuredShort>((int)sgd.PS_NumComponents);
				sgd.LockerInventories = new List<PawnItemDataBlock>[5];
				for (int i = 0; i < (int)sgd.PS_NumComponents; i++)
				{
					uint componentHash = binaryReader.ReadUInt32();
					int componentSortID = binaryReader.ReadInt32();
					short subTypeData = binaryReader.ReadInt16();
					// Drops the null placeholders SaveToFile writes for empty slots (hash 0 and
					// sort ID -1). A real component with a zero hash still loads if its sort ID
					// differs.
					if (componentHash != 0U || componentSortID != -1)
					{
						sgd.PS_ComponentHash.Add(componentHash);
						sgd.PS_ComponentSortID.Add(componentSortID);
						sgd.PS_SubTypeData.Add(subTypeData);
					}
				}
				sgd.PS_DroppedItems = new List<PLPlayerDroppedItem>();
				// The dropped item count is read only when the version is above 29. These items
				// get -1 for the third constructor argument.
				if (sgd.SaveVerID > 29)
				{
					for (int j = binaryReader.ReadInt32(); j > 0; j--)
					{
						uint inItemHash = binaryReader.ReadUInt32();
						float x = binaryReader.ReadSingle();
						float y = binaryReader.ReadSingle();
						float z = binaryReader.ReadSingle();
						sgd.PS_DroppedItems.Add(new PLPlayerDroppedItem(inItemHash, new Vector3(x, y, z), -1));
					}
				}
				// Five class records, each a count followed by item triples. Items of type NONE
				// are read but not kept, so the stream stays aligned.
				for (int k = 0; k < 5; k++)
				{
					sgd.LockerInventories[k] = new List<PawnItemDataBlock>();
					for (int l = binaryReader.ReadInt32(); l > 0; l--)
					{
						PawnItemDataBlock pawnItemDataBlock = new PawnItemDataBlock();
						pawnItemDataBlock.ItemType = (EPawnItemType)binaryReader.ReadInt32();
						pawnItemDataBlock.SubType = binaryReader.ReadInt32();
						pawnItemDataBlock.Level = binaryReader.ReadInt32();
						if (pawnItemDataBlock.ItemType != EPawnItemType.NONE)
						{
							sgd.LockerInventories[k].Add(pawnItemDataBlock);
						}
					}
				}
				// Faction records go into a struct array, and each element's fields are assigned
				// in place.
				int factionCount = binaryReader.ReadInt32();
				sgd.FactionData = new FactionDataBlock[factionCount];
				for (int m = 0; m < factionCount; m++)
				{
					sgd.FactionData[m].ID = binaryReader.ReadInt32();
					sgd.FactionData[m].Continuous_GalaxySpreadLimit = binaryReader.ReadSingle();
					sgd.FactionData[m].Continuous_GalaxySpreadFactor = binaryReader.ReadSingle();
				}
				if (sgd.SaveVerID >= 48)
				{
					sgd.GalaxyGenerationSettingsData = binaryReader.ReadString();
				}
				else
				{
					sgd.GalaxyGenerationSettingsData = PLGlobal.Instance.Galaxy.DefaultGenSettings.CreateDataString();
				}
				// This also covers a version 48+ file that stored an empty settings string.
				if (string.IsNullOrEmpty(sgd.GalaxyGenerationSettingsData))
				{
					sgd.GalaxyGenerationSettingsData = PLGlobal.Instance.Galaxy.DefaultGenSettings.CreateDataString();
				}
				// Only version 60 files carry ship position and direction. Older files leave those
				// sgd fields as they were.
				if (sgd.SaveVerID >= 60)
				{
					sgd.ShipPosition = binaryReader.ReadVector3();
					sgd.ShipDirection = binaryReader.ReadVector3();
				}
				sgd.ChaosLevel = binaryReader.ReadSingle();
				sgd.ActiveChaosEvents = binaryReader.ReadInt64();
				sgd.TalentLockedStatus = binaryReader.ReadInt64();
				sgd.TalentToResearch = (ETalents)binaryReader.ReadInt32();
				sgd.JumpsNeededToResearchTalent = binaryReader.ReadInt32();
				// Six research materials, always read, matching the fixed six written by
				// SaveToFile.
				sgd.ResearchMaterials = new ObscuredInt[6];
				sgd.ResearchMaterials[0] = binaryReader.ReadInt32();
				sgd.ResearchMaterials[1] = binaryReader.ReadInt32();
				sgd.ResearchMaterials[2] = binaryReader.ReadInt32();
				sgd.ResearchMaterials[3] = binaryReader.ReadInt32();
				sgd.ResearchMaterials[4] = binaryReader.ReadInt32();
				sgd.ResearchMaterials[5] = binaryReader.ReadInt32();
				sgd.AtomizerItems = new List<PawnItemDataBlock>();
				int atomizerItemCount = binaryReader.ReadInt32();
				for (int n = 0; n < atomizerItemCount; n++)
				{
					PawnItemDataBlock atomizerItem = new PawnItemDataBlock();
					atomizerItem.ItemType = (EPawnItemType)binaryReader.ReadInt32();
					atomizerItem.SubType = binaryReader.ReadInt32();
					atomizerItem.Level = binaryReader.ReadInt32();
					sgd.AtomizerItems.Add(atomizerItem);
				}
				// Class slots with a false flag stay null in this array. Files up to version 30
				// leave all five null.
				sgd.ClassData = new ClassDataBlock[5];
				if (sgd.SaveVerID > 30)
				{
					for (int classIndex = 0; classIndex < 5; classIndex++)
					{
						// The flag is true when a player held the class at save time.
						if (binaryReader.ReadBoolean())
						{
							sgd.ClassData[classIndex] = new ClassDataBlock();
							sgd.ClassData[classIndex].TalentPointsAvailable = binaryReader.ReadInt32();
							if (sgd.SaveVerID >= 43)
							{
								sgd.ClassData[classIndex].SurvivalBonusCounter = binaryReader.ReadInt32();
							}
							else
							{
								sgd.ClassData[classIndex].SurvivalBonusCounter = 0;
							}
							int talentCount = binaryReader.ReadInt32();
							sgd.ClassData[classIndex].Talents = new ObscuredInt[talentCount];
							for (int talentIndex = 0; talentIndex < talentCount; talentIndex++)
							{
								sgd.ClassData[classIndex].Talents[talentIndex] = binaryReader.ReadInt32();
							}
							int inventoryCount = binaryReader.ReadInt32();
							sgd.ClassData[classIndex].PawnInventory = new List<PawnItemDataBlock>(inventoryCount);
							for (int itemIndex = 0; itemIndex < inventoryCount; itemIndex++)
							{
								PawnItemDataBlock inventoryItem = new PawnItemDataBlock
								{
									ItemType = (EPawnItemType)binaryReader.ReadInt32(),
									SubType = binaryReader.ReadInt32(),
									Level = binaryReader.ReadInt32(),
									OptionalEquipID = binaryReader.ReadInt32()
								};
								sgd.ClassData[classIndex].PawnInventory.Add(inventoryItem);
							}
						}
					}
				}
				sgd.CrewFactionID = binaryReader.ReadInt32();
				sgd.PlayerShipIsFlagged = binaryReader.ReadBoolean();
				sgd.PlayerShipIsRevealed = binaryReader.ReadBoolean();
				sgd.LongRangeCommsDisabled = binaryReader.ReadBoolean();
				int attemptedMissionCount = binaryReader.ReadInt32();
				for (int missionIndex = 0; missionIndex < attemptedMissionCount; missionIndex++)
				{
					sgd.AlreadyAttemptedToStartPickupMissionID.Add(binaryReader.ReadInt32());
				}
				sgd.SelectedShipTypeID = binaryReader.ReadInt32();
				sgd.ServerShipIDCounter = binaryReader.ReadInt32();
				// Reads dialogue actor records by type tag: 0 has name fields, 1 has ship fields,
				// any other tag has none. Every tag ends with the displayed lines list.
				int dialogueActorCount = binaryReader.ReadInt32();
				for (int actorIndex = 0; actorIndex < dialogueActorCount; actorIndex++)
				{
					PDADataBlock pdaDataBlock = new PDADataBlock();
					pdaDataBlock.Type = binaryReader.ReadInt32();
					int type = pdaDataBlock.Type;
					// The nested checks leave unknown tags with nothing extra to read, matching
					// tag 2 in SaveToFile.
					if (type != 0)
					{
						if (type == 1)
						{
							pdaDataBlock.Hostile = binaryReader.ReadBoolean();
							pdaDataBlock.ActorID = binaryReader.ReadString();
							pdaDataBlock.ShipName = binaryReader.ReadString();
							pdaDataBlock.SpecialActionCompleted = binaryReader.ReadBoolean();
							int linesToShowCount = binaryReader.ReadInt32();
							for (int lineIndex = 0; lineIndex < linesToShowCount; lineIndex++)
							{
								pdaDataBlock.LinesToShowPercent.Add(binaryReader.ReadInt32());
							}
						}
					}
					else
					{
						pdaDataBlock.Hostile = binaryReader.ReadBoolean();
						pdaDataBlock.ActorID = binaryReader.ReadString();
						pdaDataBlock.NPCName = binaryReader.ReadString();
					}
					// Read for every tag, after any type-specific fields.
					int linesDisplayedCount = binaryReader.ReadInt32();
					for (int displayedIndex = 0; displayedIndex < linesDisplayedCount; displayedIndex++)
					{
						pdaDataBlock.LinesAlreadyDisplayed.Add(binaryReader.ReadInt32());
					}
					sgd.PDAs.Add(pdaDataBlock);
				}
				sgd.ShipDataBlocks = new List<ShipDataBlock>();
				sgd.MissionDataBlocks = new List<MissionDataBlock>();
				sgd.SectorDataBlocks = new List<SectorDataBlock>();
				// Skipping this section leaves the three lists empty. The bytes for ships,
				// missions, sectors and AI data are then left unread before the stream is closed.
				if (loadGalaxy)
				{
					int shipCount = binaryReader.ReadInt32();
					for (int shipIndex = 0; shipIndex < shipCount; shipIndex++)
					{
						ShipDataBlock shipDataBlock = default(ShipDataBlock);
						shipDataBlock.ShipType = binaryReader.ReadInt32();
						shipDataBlock.FactionID = binaryReader.ReadInt32();
						shipDataBlock.IsDestroyed = binaryReader.ReadBoolean();
						shipDataBlock.SectorID = binaryReader.ReadInt32();
						shipDataBlock.CompOverrides = new List<ComponentOverrideData>();
						shipDataBlock.ShipName = binaryReader.ReadString();
						int compOverrideCount = binaryReader.ReadInt32();
						for (int overrideIndex = 0; overrideIndex < compOverrideCount; overrideIndex++)
						{
							ComponentOverrideData componentOverrideData = new ComponentOverrideData();
							componentOverrideData.CompLevel = binaryReader.ReadInt32();
							componentOverrideData.CompTypeToReplace = binaryReader.ReadInt32();
							componentOverrideData.CompSubType = binaryReader.ReadInt32();
							componentOverrideData.CompType = binaryReader.ReadInt32();
							componentOverrideData.ReplaceExistingComp = binaryReader.ReadBoolean();
							componentOverrideData.CompSubTypeToReplace = binaryReader.ReadInt32();
							componentOverrideData.SlotNumberToReplace = binaryReader.ReadInt32();
							componentOverrideData.IsCargo = binaryReader.ReadBoolean();
							shipDataBlock.CompOverrides.Add(componentOverrideData);
						}
						shipDataBlock.HullPercent = binaryReader.ReadSingle();
						shipDataBlock.ShldPercent = binaryReader.ReadSingle();
						// Always true given the version 28 floor above, so Modifiers is always
						// read.
						if ((int)sgd.SaveVerID > 27)
						{
							shipDataBlock.Modifiers = binaryReader.ReadInt32();
						}
						else
						{
							shipDataBlock.Modifiers = 0;
						}
						shipDataBlock.IsFlagged = binaryReader.ReadBoolean();
						shipDataBlock.ForceHostile = binaryReader.ReadBoolean();
						shipDataBlock.ForceHostileAll = binaryReader.ReadBoolean();
						shipDataBlock.ForceHostileName = binaryReader.ReadString();
						shipDataBlock.SelectedActorID = binaryReader.ReadString();
						if (sgd.SaveVerID >= 29)
						{
							shipDataBlock.BiscuitsSold = binaryReader.ReadInt32();
						}
						else
						{
							shipDataBlock.BiscuitsSold = 0;
						}
						if (sgd.SaveVerID >= 34)
						{
							shipDataBlock.WonFBContest = binaryReader.ReadBoolean();
						}
						else
						{
							shipDataBlock.WonFBContest = false;
						}
						if (sgd.SaveVerID >= 36)
						{
							shipDataBlock.EnsureNoCrew = binaryReader.ReadBoolean();
						}
						else
						{
							shipDataBlock.EnsureNoCrew = false;
						}
						// Files before version 52 leave the relic hunter fields at their default
						// values.
						if (sgd.SaveVerID >= 52)
						{
							shipDataBlock.IsRelicHunter = binaryReader.ReadBoolean();
							if (shipDataBlock.IsRelicHunter)
							{
								shipDataBlock.RH_Data = binaryReader.ReadString();
								shipDataBlock.RH_Crew = binaryReader.ReadString();
							}
						}
						sgd.ShipDataBlocks.Add(shipDataBlock);
					}
					int missionCount = binaryReader.ReadInt32();
					for (int missionBlockIndex = 0; missionBlockIndex < missionCount; missionBlockIndex++)
					{
						MissionDataBlock missionDataBlock = new MissionDataBlock();
						missionDataBlock.MissionID = binaryReader.ReadInt32();
						missionDataBlock.Abandoned = binaryReader.ReadBoolean();
						missionDataBlock.Ended = binaryReader.ReadBoolean();
						int objectiveCount = binaryReader.ReadInt32();
						missionDataBlock.ObjectivesCompleted = new bool[objectiveCount];
						missionDataBlock.ObjectivesAmountCompleted = new ObscuredInt[objectiveCount];
						missionDataBlock.ObjectivesAmountNeeded = new ObscuredInt[objectiveCount];
						missionDataBlock.ObjectivesShownCompletedMessage = new bool[objectiveCount];
						for (int objectiveIndex = 0; objectiveIndex < objectiveCount; objectiveIndex++)
						{
							missionDataBlock.ObjectivesCompleted[objectiveIndex] = binaryReader.ReadBoolean();
							missionDataBlock.ObjectivesAmountCompleted[objectiveIndex] = binaryReader.ReadInt32();
							missionDataBlock.ObjectivesAmountNeeded[objectiveIndex] = binaryReader.ReadInt32();
							// For a file of version 25 or lower, "shown completed message" would
							// copy the completed flag. With the version 28 floor, the flag is
							// always read.
							if ((int)sgd.SaveVerID > 25)
							{
								missionDataBlock.ObjectivesShownCompletedMessage[objectiveIndex] = binaryReader.ReadBoolean();
							}
							else
							{
								missionDataBlock.ObjectivesShownCompletedMessage[objectiveIndex] = missionDataBlock.ObjectivesCompleted[objectiveIndex];
							}
						}
						missionDataBlock.IsPickupMission = binaryReader.ReadBoolean();
						missionDataBlock.RanStartRewards = binaryReader.ReadBoolean();
						sgd.MissionDataBlocks.Add(missionDataBlock);
					}
					int sectorCount = binaryReader.ReadInt32();
					for (int sectorIndex = 0; sectorIndex < sectorCount; sectorIndex++)
					{
						SectorDataBlock sectorDataBlock = default(SectorDataBlock);
						sectorDataBlock.ID = binaryReader.ReadInt32();
						sectorDataBlock.Type = binaryReader.ReadInt32();
						sectorDataBlock.FactionStrength = binaryReader.ReadSingle();
						sectorDataBlock.Faction = binaryReader.ReadInt32();
						sectorDataBlock.SectorPosition = new Vector3(binaryReader.ReadSingle(), binaryReader.ReadSingle(), binaryReader.ReadSingle());
						sectorDataBlock.SectorName = binaryReader.ReadString();
						sectorDataBlock.MissionSpecificID = binaryReader.ReadInt32();
						sectorDataBlock.LockedToFaction = binaryReader.ReadBoolean();
						sectorDataBlock.LastCalculatedSectorStrength = binaryReader.ReadSingle();
						sectorDataBlock.IsPartOfLongRangeWarpNetwork = binaryReader.ReadBoolean();
						if ((int)sgd.SaveVerID > 26)
						{
							sectorDataBlock.Visited = binaryReader.ReadBoolean();
						}
						else
						{
							sectorDataBlock.Visited = false;
						}
						if (sgd.SaveVerID >= 30)
						{
							sectorDataBlock.BiscuitsSoldCounter = binaryReader.ReadInt32();
						}
						else
						{
							sectorDataBlock.BiscuitsSoldCounter = 0;
						}
						// The flag is read first. All maps are read whatever it says, because
						// SaveToFile writes empty maps in the padded case.
						sectorDataBlock.HasPED = binaryReader.ReadBoolean();
						sectorDataBlock.PED = new PLPersistantEncounterData();
						sectorDataBlock.PED.SetTraderInfoDictionary(this.ReadDictionaryIntTPDE(binaryReader));
						sectorDataBlock.PED.SetSpecialNetObjectPersistantData(this.ReadDictionaryIntSENE(binaryReader));
						sectorDataBlock.PED.SetPickupObjectPersistantData(this.ReadDictionaryIntBool(binaryReader));
						sectorDataBlock.PED.SetPickupComponentPersistantData(this.ReadDictionaryIntBool(binaryReader));
						sectorDataBlock.PED.SetPickupRandomComponentPersistantData(this.ReadDictionaryIntBool(binaryReader));
						if (sgd.SaveVerID >= 35)
						{
							sectorDataBlock.PED.SetProbePickupPersistantData(this.ReadDictionaryIntBool(binaryReader));
						}
						sectorDataBlock.PED.SetMiscInfoDictionary(this.ReadDictionaryStringString(binaryReader));
						// Version 40 files contain the DPO and DSO maps only for sectors with
						// encounter data, and version 41 and later have them for every sector.
						// Files before 40 have neither.
						if (sgd.SaveVerID == 40)
						{
							if (sectorDataBlock.HasPED)
							{
								sectorDataBlock.PED.SetDPODictionary(this.ReadDictionaryStringDPO(binaryReader));
								sectorDataBlock.PED.SetDSODictionary(this.ReadDictionaryStringDSO(binaryReader));
							}
						}
						else if (sgd.SaveVerID >= 41)
						{
							sectorDataBlock.PED.SetDPODictionary(this.ReadDictionaryStringDPO(binaryReader));
							sectorDataBlock.PED.SetDSODictionary(this.ReadDictionaryStringDSO(binaryReader));
						}
						// From version 56 the length is always present. A zero length leaves
						// AdditionalSaveData unset.
						if (sgd.SaveVerID >= 56)
						{
							int additionalSaveDataLength = binaryReader.ReadInt32();
							if (additionalSaveDataLength > 0)
							{
								sectorDataBlock.AdditionalSaveData = binaryReader.ReadBytes(additionalSaveDataLength);
							}
						}
						sectorDataBlock.DroppedItems = new List<PLPlayerDroppedItem_WithTLIData>();
						int droppedItemCount = binaryReader.ReadInt32();
						for (int droppedIndex = 0; droppedIndex < droppedItemCount; droppedIndex++)
						{
							uint droppedItemHash = binaryReader.ReadUInt32();
							float droppedX = binaryReader.ReadSingle();
							float droppedY = binaryReader.ReadSingle();
							float droppedZ = binaryReader.ReadSingle();
							int inSubHubID = binaryReader.ReadInt32();
							int inInteriorID = binaryReader.ReadInt32();
							sectorDataBlock.DroppedItems.Add(new PLPlayerDroppedItem_WithTLIData(droppedItemHash, new Vector3(droppedX, droppedY, droppedZ), -1, inSubHubID, inInteriorID));
						}
						sgd.SectorDataBlocks.Add(sectorDataBlock);
					}
					// The AI data comes last. A failure here is logged and the rest of the loaded
					// data still counts as a successful load.
					try
					{
						sgd.AIData = PLAIIO.ReadBinary(binaryReader);
					}
					catch (Exception ex)
					{
						Debug.Log("PLSaveGameIO.LoadFromFile EXCEPTION: " + ex.Message);
					}
				}
			}
			// Reached for any readable stream, whether the version was accepted or not.
			result = true;
		}
		binaryReader.Close();
		fileStream.Close();
		return result;
	}

	/// <summary>
	/// Turns a display name into a file path in the main save directory. Spaces, dots and path or
	/// wildcard characters become underscores, so "My Game.1" becomes SaveDir +
	/// "/My_Game_1.plsave".
	/// </summary>
	public string GenerateNewSaveFileName(string inName)
	{
		return this.SaveDir + "/" + inName.Replace(" ", "_").Replace(".", "_").Replace("\"", "_").Replace("\\", "_").Replace("/", "_").Replace("?", "_").Replace("%", "_").Replace("*", "_").Replace(":", "_").Replace("|", "_").Replace("<", "_").Replace(">", "_") + ".plsave";
	}

	/// <summary>
	/// Deletes files of unloadable saves (below version 28) and removes them from the list. Entries
	/// are collected first because the list cannot change while it is enumerated.
	/// </summary>
	public void ClearOutdatedSaves()
	{
		List<SaveGameDataBasic> list = new List<SaveGameDataBasic>();
		foreach (SaveGameDataBasic saveGameDataBasic in this.SaveGamesBasic)
		{
			if (!this.CanLoadSaveFile(saveGameDataBasic))
			{
				try
				{
					File.Delete(saveGameDataBasic.FileName);
				}
				catch (Exception ex)
				{
					Debug.Log("ClearOutdatedSaves EXCEPTION: " + ex.Message + ": Could not delete save file!");
				}
				list.Add(saveGameDataBasic);
			}
		}
		// Entries are removed even when the file delete failed, so the list drops them either way.
		foreach (SaveGameDataBasic outdatedSave in list)
		{
			this.SaveGamesBasic.Remove(outdatedSave);
		}
	}

	/// <summary>
	/// Autosave is allowed only with a player ship that is not warping and is not in a race in
	/// progress.
	/// </summary>
	private bool ShouldAutoSaveNow()
	{
		bool result = PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp && (PLEncounterManager.Instance.PlayerShip.CurrentRace == null || !PLEncounterManager.Instance.PlayerShip.CurrentRace.InProgress);
		// While the abyss ship instance exists, autosaving is also blocked if it has a target or
		// if any ship targets it.
		if (PLAbyssShipInfo.Instance != null)
		{
			result = (result && PLAbyssShipInfo.Instance.TargetShip == null);
			foreach (KeyValuePair<int, PLShipInfoBase> keyValuePair in PLEncounterManager.Instance.AllShips)
			{
				if (keyValuePair.Value != null && keyValuePair.Value.TargetShip == PLAbyssShipInfo.Instance)
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Runs every frame and autosaves only on the master client. The server must have existed more
	/// than 30 seconds, a local player and a non-warping player ship must exist, ironman must be
	/// off and the "Autosave" option must be "true".
	/// </summary>
	public void Update()
	{
		if (PLServer.Instance != null && PLServer.Instance.lifetime > 30f && PLNetworkManager.Instance.LocalPlayer != null && !PLServer.Instance.IronmanModeIsActive && PhotonNetwork.isMasterClient && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("Autosave") == "true")
		{
			// The delay scales the option value across 120 to 1200 seconds. An option of 0 gives
			// 120 s, 0.5 gives 660 s and 1 gives 1200 s. The Max below keeps it at least 30 s.
			float autoSaveDelay = 120f + PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AutosaveDelay") * 1080f;
			// The timer is reset before saving, so a failed save still waits a full delay before
			// the next try.
			if (Time.time - this.LastAutoSaveTime > Mathf.Max(30f, autoSaveDelay) && this.ShouldAutoSaveNow())
			{
				this.LastAutoSaveTime = Time.time;
				string autoSaveBaseName = this.AutoSaveDir + "/autosave";
				// Finds the first free slot from 0 to 9. When all ten exist, the cursor keeps its
				// value from the last autosave.
				for (int i = 0; i < 10; i++)
				{
					if (!File.Exists(autoSaveBaseName + i.ToString() + ".plsave"))
					{
						this.autoSaveID_Highest = i;
						break;
					}
				}
				// The modulo wraps the cursor into the ten slots. If autosave0 to autosave9 all
				// exist and the cursor is 10, slot 0 is overwritten next.
				string autoSaveFileName = autoSaveBaseName + (this.autoSaveID_Highest % 10).ToString() + ".plsave";
				// In an occupied slot, the old file is deleted and rewritten and the cursor moves
				// on, so the next full-slot autosave uses the following slot. Saving into a free
				// slot leaves the cursor alone, because the next scan finds the next free slot
				// itself.
				if (File.Exists(autoSaveFileName))
				{
					File.Delete(autoSaveFileName);
					this.SaveToFile(autoSaveFileName);
					this.autoSaveID_Highest++;
					return;
				}
				this.SaveToFile(autoSaveFileName);
			}
		}
	}

	/// <summary>
	/// After a cloud upload finishes, the local file's timestamp is aligned with the remote copy
	/// and the result code is logged.
	/// </summary>
	private void OnRemoteFileWriteAsyncComplete(RemoteStorageFileWriteAsyncComplete_t pCallback, bool bIOFailure, string inFileName)
	{
		PLNetworkManager.SyncTimestampOnLocalFileToRemote(inFileName);
		Debug.Log("OnRemoteFileWriteAsyncComplete: " + pCallback.m_eResult.ToString());
	}

	/// <summary>
	/// Handles a finished cloud download: on success, it writes the bytes to the local path, aligns
	/// the timestamp and rescans the save directories so the new save appears.
	/// </summary>
	private void OnRemoteFileReadAsyncComplete(RemoteStorageFileReadAsyncComplete_t pCallback, bool bIOFailure, string inFileName)
	{
		Debug.Log(string.Concat(new string[]
		{
			"OnRemoteFileReadAsyncComplete: ",
			pCallback.m_eResult.ToString(),
			"      m_cubRead: ",
			pCallback.m_cubRead.ToString()
		}));
		if (bIOFailure)
		{
			Debug.Log("OnRemoteFileReadAsyncComplete:        bIOFailure: " + bIOFailure.ToString());
			return;
		}
		if (pCallback.m_eResult == EResult.k_EResultOK)
		{
			// The buffer holds exactly the number of bytes Steam reports as read.
			byte[] fileData = new byte[(int)pCallback.m_cubRead];
			bool readSucceeded = SteamRemoteStorage.FileReadAsyncComplete(pCallback.m_hFileReadAsync, fileData, pCallback.m_cubRead);
			if (readSucceeded)
			{
				// WriteAllBytes overwrites any existing local file of the same name.
				File.WriteAllBytes(inFileName, fileData);
				PLNetworkManager.SyncTimestampOnLocalFileToRemote(inFileName);
				this.UpdateFromSaveDir();
			}
			Debug.Log("FileReadAsyncComplete called:    result:" + readSucceeded.ToString());
		}
	}

	/// <summary>
	/// Runs once per session: it waits until Steam is ready, downloads every cloud .plsave that has
	/// no local file, then syncs local non-local-directory, non-ironman saves oldest first.
	/// Two-second pauses follow each started request to space out Steam calls.
	/// </summary>
	private IEnumerator ManageSteamCloud_Init()
	{
		int endOfFrame = 0;
		// The two-second wait is reused for every spacing pause. Yielding the int above waits one
		// frame.
		WaitForSeconds endForShortDelay = new WaitForSeconds(2f);
		List<string> SaveGamesAlreadySynced = new List<string>();
		while (Application.isPlaying)
		{
			// Until Steam is logged in and set up, the loop just waits two seconds and checks
			// again.
			if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
			{
				int numCloudSaves = SteamRemoteStorage.GetFileCount();
				List<string> steamCloudFiles = new List<string>();
				for (int i = 0; i < numCloudSaves; i++)
				{
					int nFileSize = 0;
					steamCloudFiles.Add(SteamRemoteStorage.GetFileNameAndSize(i, out nFileSize));
				}
				for (int j = 0; j < steamCloudFiles.Count; j++)
				{
					string name = steamCloudFiles[j];
					// Only persisted .plsave files with no local file of that name are downloaded,
					// so existing local saves are never replaced here.
					if (SteamRemoteStorage.FilePersisted(name) && name.EndsWith(".plsave") && !File.Exists(name))
					{
						if (PLNetworkManager.Instance.SteamCloud_ReadFileName(name, delegate(RemoteStorageFileReadAsyncComplete_t pCallback, bool bIOFailure)
						{
							this.OnRemoteFileReadAsyncComplete(pCallback, bIOFailure, name);
						}))
						{
							// The cloud name is recorded, so the sync phase below skips a save
							// that was just downloaded under the same relative name.
							SaveGamesAlreadySynced.Add(name);
							yield return endForShortDelay;
						}
						else
						{
							// A request that could not start costs only one frame before the next
							// file.
							yield return endOfFrame;
						}
					}
				}
				yield return endForShortDelay;
				// A copy is reversed because SaveGamesBasic is newest first, so this pass walks
				// saves oldest first. The copy also guards against the callbacks' rescans
				// replacing the list while it is walked.
				List<SaveGameDataBasic> reversedSaveGames = new List<SaveGameDataBasic>(this.SaveGamesBasic);
				reversedSaveGames.Reverse();
				int saveGamesProcessed = 0;
				foreach (SaveGameDataBasic saveGame in reversedSaveGames)
				{
					if (saveGame != null && !saveGame.LocalSave && !saveGame.IronmanMode)
					{
						// Stops after more than 200 sync requests have started. Requests that fail
						// to start do not count.
						if (saveGamesProcessed > 200)
						{
							break;
						}
						if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
						{
							string fileName = PLNetworkManager.Instance.FileNameToRelative(saveGame.FileName);
							// Compared by relative name, so each save is synced at most once per
							// run.
							if (!SaveGamesAlreadySynced.Contains(fileName))
							{
								SaveGamesAlreadySynced.Add(fileName);
								if (PLNetworkManager.Instance.SteamCloud_SyncFileName_KeepLatest(saveGame.FileName, delegate(RemoteStorageFileReadAsyncComplete_t pCallback, bool bIOFailure)
								{
									this.OnRemoteFileReadAsyncComplete(pCallback, bIOFailure, saveGame.FileName);
								}, delegate(RemoteStorageFileWriteAsyncComplete_t pCallback, bool bIOFailure)
								{
									this.OnRemoteFileWriteAsyncComplete(pCallback, bIOFailure, saveGame.FileName);
								}, null))
								{
									saveGamesProcessed++;
									yield return endForShortDelay;
								}
								else
								{
									yield return endOfFrame;
								}
							}
						}
					}
				}
				// One full pass ends the coroutine. Later saves are uploaded directly by
				// SaveToFile.
				break;
			}
			yield return endForShortDelay;
		}
		yield break;
	}

	/// <summary>
	/// Makes sure all three directories exist, then rebuilds SaveGamesBasic from them. Saves in the
	/// local directory are marked local, and the list is sorted newest first.
	/// </summary>
	public void UpdateFromSaveDir()
	{
		if (!Directory.Exists(this.SaveDir))
		{
			Directory.CreateDirectory(this.SaveDir);
		}
		if (!Directory.Exists(this.AutoSaveDir))
		{
			Directory.CreateDirectory(this.AutoSaveDir);
		}
		if (!Directory.Exists(this.LocalSaveDir))
		{
			Directory.CreateDirectory(this.LocalSaveDir);
		}
		// A full rebuild, so files deleted outside the game drop out of the list.
		this.SaveGamesBasic.Clear();
		this.AddSaveGameDataBasicFromDir(this.SaveDir, false);
		this.AddSaveGameDataBasicFromDir(this.AutoSaveDir, false);
		this.AddSaveGameDataBasicFromDir(this.LocalSaveDir, true);
		// SortSaveGamesByTime puts the newest first.
		this.SaveGamesBasic.Sort(new Comparison<SaveGameDataBasic>(this.SortSaveGamesByTime));
	}

	/// <summary>
	/// Reads only the header of each .plsave file in one directory and adds a summary per file.
	/// Read errors are swallowed, so a truncated file is still listed with whatever fields were
	/// read.
	/// </summary>
	private void AddSaveGameDataBasicFromDir(string inSaveDir, bool inLocalSaveDir = false)
	{
		foreach (string filePath in Directory.GetFiles(inSaveDir))
		{
			string[] fileNameParts = filePath.Split(new char[]
			{
				'.'
			});
			// The text after the last dot must be "plsave". A name with no dot is compared whole
			// and does not match.
			if (fileNameParts[fileNameParts.Length - 1] == "plsave")
			{
				FileStream fileStream = File.OpenRead(filePath);
				BinaryReader binaryReader = new BinaryReader(fileStream);
				SaveGameDataBasic saveGameDataBasic = new SaveGameDataBasic();
				saveGameDataBasic.LocalSave = inLocalSaveDir;
				if (fileStream != null && fileStream.CanRead && binaryReader != null)
				{
					saveGameDataBasic.FileName = filePath;
					try
					{
						// Reads the same header SaveToFile writes first: format version, galaxy
						// version and save time.
						saveGameDataBasic.SaveVerID = binaryReader.ReadInt32();
						saveGameDataBasic.GalaxySaveVerID = binaryReader.ReadInt32();
						saveGameDataBasic.HasGalaxyInfo = this.CheckVersionOfGalaxySaveData(saveGameDataBasic);
						saveGameDataBasic.SavedDateTime = DateTime.FromBinary(binaryReader.ReadInt64());
						// Summary fields are read only for versions above 30. Older files list
						// with just the header values.
						if (saveGameDataBasic.SaveVerID > 30)
						{
							saveGameDataBasic.GalaxySeed = binaryReader.ReadInt32();
							saveGameDataBasic.GameTime = binaryReader.ReadSingle();
							saveGameDataBasic.CrewCredits = binaryReader.ReadInt32();
							saveGameDataBasic.CrewLevel = binaryReader.ReadInt32();
							saveGameDataBasic.CrewXP = binaryReader.ReadInt32();
							saveGameDataBasic.CurrentSectorID = binaryReader.ReadInt32();
							saveGameDataBasic.IronmanMode = binaryReader.ReadBoolean();
						}
					}
					catch (Exception)
					{
					}
					// Added even if reading failed partway, so unreadable files still appear and
					// ClearOutdatedSaves can remove them.
					this.SaveGamesBasic.Add(saveGameDataBasic);
				}
				binaryReader.Close();
				fileStream.Close();
			}
		}
	}

	/// <summary>
	/// Comparison for List.Sort: a later save time sorts first, and equal times fall back to
	/// descending file name.
	/// </summary>
	public int SortSaveGamesByTime(SaveGameDataBasic a, SaveGameDataBasic b)
	{
		if (b.SavedDateTime != a.SavedDateTime)
		{
			return b.SavedDateTime.CompareTo(a.SavedDateTime);
		}
		return string.Compare(b.FileName, a.FileName);
	}

	/// <summary>
	/// Summaries of every save found on disk, kept newest first by UpdateFromSaveDir.
	/// ClearOutdatedSaves and the cloud sync read it.
	/// </summary>
	public List<SaveGameDataBasic> SaveGamesBasic = new List<SaveGameDataBasic>();

	/// <summary>
	/// Path of the save last written or loaded. An empty value means none, and DeleteSaveGame then
	/// does nothing.
	/// </summary>
	public ObscuredString LatestSaveGameFileName = "";

	/// <summary>
	/// Main save directory, set in Awake. Manual saves from GenerateNewSaveFileName go here.
	/// </summary>
	private ObscuredString SaveDir = "";

	private ObscuredString AutoSaveDir = "";

	private ObscuredString LocalSaveDir = "";

	/// <summary>
	/// Time.time of the last autosave or new game start. Update measures the autosave delay from
	/// it.
	/// </summary>
	private ObscuredFloat LastAutoSaveTime = 0f;

	/// <summary>
	/// Written as the first int of every save. Raising it requires matching version-gated reads in
	/// LoadFromFile, and it also controls the optional ship fields in SaveToFile.
	/// </summary>
	private ObscuredInt CurrentVersionSaveID = 60;

	/// <summary>
	/// Written second in every save. Files with a lower galaxy version load with HasGalaxyInfo
	/// false.
	/// </summary>
	private ObscuredInt CurrentVersionGalaxySaveID = 12;
}
