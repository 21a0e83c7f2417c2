/*
 * Extends the basic save header with the full state of a run: the player ship and its components,
 * sectors, ships, missions, factions, talents, research, inventories, and bounty-hunter and race
 * records. Most numbers use the CodeStage Anti-Cheat obscured types, which hold the value encoded
 * in memory and convert implicitly to and from the plain type. A few flags, strings and vectors
 * stay plain. The class holds no logic.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SaveGameData : SaveGameDataBasic
{
	public ObscuredFloat Playtime;

	public ObscuredBool FlaggedNonExpertAtAnyTime;

	public ObscuredInt EnemyKills;

	public ObscuredInt NumJumps;

	public ObscuredInt PS_BiscuitsSold;

	public ObscuredBool PS_BiscuitsSold_WonFBContest;

	public ObscuredInt PS_BiscuitsSold_WhenContestEnded;

	public ObscuredBool PS_BBAvailable;

	public ObscuredInt PS_CurrentUpgradeMats;

	public ObscuredInt PS_CurrentItemUpgradeHash;

	public ObscuredInt[] FactionRepInfo;

	public ObscuredBool BiscuitContestIsOver;

	public ObscuredInt ActiveBountyHunter_SectorID;

	public ObscuredFloat ActiveBountyHunter_SecondsSinceWarp;

	public ObscuredInt ActiveBountyHunter_TypeID;

	public ObscuredFloat ActiveBountyHunter_ProcessedChaosLevel;

	public ObscuredBool PacifistRun;

	public ObscuredInt CreditsSpent_InRun;

	public ObscuredInt PerfectBiscuitStreak;

	public ObscuredInt BlindJumpCount;

	public ObscuredBool PurchaseLimitsEnabled;

	public ObscuredInt DataFragmentsCollected;

	public ObscuredInt BountyHuntersSpawned;

	public ObscuredBool PTCountdownArmed;

	public ObscuredFloat PTCountdown;

	public ObscuredBool PTCountdownDisabledTimer;

	public ObscuredBool OfflineGame;

	/// <summary>
	/// A plain bool beside obscured BHI_ fields; BHL_Exists below follows the same pattern.
	/// </summary>
	public bool BHI_Exists;

	public ObscuredFloat BHI_HullPercent;

	public ObscuredString BHI_ShipName;

	public ObscuredInt BHI_ShipType;

	public bool BHL_Exists;

	public ObscuredString BHL_Data;

	public ObscuredString BHL_Crew;

	public Vector3 StormPosition;

	/// <summary>
	/// Held in a 32-bit int, so at most 32 bits fit. The same limit applies to the lost and started
	/// fields below.
	/// </summary>
	public ObscuredInt RacesWonBitfield;

	public ObscuredInt RacesLostBitfield;

	public ObscuredInt RacesStartedBitfield;

	public string GameName = "";

	public string PS_ShipName = "";

	public ObscuredInt PS_ShipType;

	public ObscuredInt PS_Fuel;

	public ObscuredFloat PS_Hull;

	public ObscuredInt PS_FBCrateSupply;

	public ObscuredFloat PS_CoolantLevel;

	public ObscuredBool PS_EndGameSequenceActive;

	public ObscuredBool PS_IsReflection;

	public ObscuredByte[] PS_AdditionalShipData;

	public ObscuredInt PS_NumComponents;

	/// <summary>
	/// Like most lists here, this one stays null until it is assigned. Code reading a save must
	/// therefore allow for null.
	/// </summary>
	public List<ObscuredUInt> PS_ComponentHash;

	public List<ObscuredInt> PS_ComponentSortID;

	public List<ObscuredShort> PS_SubTypeData;

	public List<PLPlayerDroppedItem> PS_DroppedItems;

	/// <summary>
	/// This is an array of lists: both the array and each list in it start out null.
	/// </summary>
	public List<PawnItemDataBlock>[] LockerInventories;

	public FactionDataBlock[] FactionData;

	public string GalaxyGenerationSettingsData;

	public Vector3 ShipPosition;

	public Vector3 ShipDirection;

	public ObscuredFloat ChaosLevel;

	/// <summary>
	/// Stored in a 64-bit long, as is TalentLockedStatus.
	/// </summary>
	public ObscuredLong ActiveChaosEvents;

	public ObscuredLong TalentLockedStatus;

	public ETalents TalentToResearch;

	public ObscuredInt JumpsNeededToResearchTalent;

	public ObscuredInt[] ResearchMaterials;

	public List<PawnItemDataBlock> AtomizerItems;

	public ClassDataBlock[] ClassData;

	public ObscuredInt CrewFactionID;

	public ObscuredBool PlayerShipIsFlagged;

	public ObscuredBool PlayerShipIsRevealed;

	public ObscuredBool LongRangeCommsDisabled;

	/// <summary>
	/// This is one of two lists created empty up front, PDAs being the other. On a new object these
	/// two are never null.
	/// </summary>
	public List<ObscuredInt> AlreadyAttemptedToStartPickupMissionID = new List<ObscuredInt>();

	public ObscuredInt SelectedShipTypeID;

	public ObscuredInt ServerShipIDCounter;

	public List<PDADataBlock> PDAs = new List<PDADataBlock>();

	public List<ShipDataBlock> ShipDataBlocks;

	public List<MissionDataBlock> MissionDataBlocks;

	public List<SectorDataBlock> SectorDataBlocks;

	public AIData AIData;
}
