/*
 * Keeps the player's lifetime progress and statistics, saves them to a local binary file
 * "progress.data", and syncs that file with Steam Cloud. Event methods raise counters or flags and
 * set FlagDataAsDirty. Update runs a pass every five seconds that pushes stats and achievements to
 * Steam, records the highest crew and chaos levels, saves when the data is dirty, and recounts the
 * visited sector types. Save goes through WriteToBinary and Load through ReadFromBinary, which
 * reads both a headerless layout and versioned layouts 1 to 9. Cloud reads compare the
 * jumps-completed count to choose between replacing the local file and showing a conflict menu.
 * Awake sets Instance, and Start loads the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using Steamworks;
using UnityEngine;

public partial class PLGameProgressManager : MonoBehaviour
{
	/// <summary>
	/// Set to true only when ReadFromBinary finishes in Load without throwing.
	/// </summary>
	[HideInInspector]
	public bool LoadedFromFile;

	/// <summary>
	/// Indexed by the local player's class ID. WriteToBinary and ReadFromBinary handle exactly five
	/// entries, so changing the length changes the file layout.
	/// </summary>
	private ObscuredInt[] m_JumpsCompletedPerClass = new ObscuredInt[5];

	private ObscuredInt[] m_LevelsEarnedPerClass = new ObscuredInt[5];

	private ObscuredBool m_VulrogDiscovered = false;

	/// <summary>
	/// Indexed by the crew faction ID. Exactly six entries are serialized, starting with version 3.
	/// </summary>
	private ObscuredInt[] m_LevelsEarnedPerFaction = new ObscuredInt[6];

	/// <summary>
	/// Marker written as the first int of the file. A file whose first int differs is read as the
	/// headerless layout, in which that int is the max entry ID. The read and write code uses the
	/// literal -9854, not this constant, so both must change together.
	/// </summary>
	private const int FileHeader = -9854;

	public static PLGameProgressManager Instance = null;

	/// <summary>
	/// One int per 32 sector type IDs. Bit (id % 32) of entry (id / 32) is set once that type has
	/// been visited. For example, ID 42 maps to entry 1, bit 10, mask 1024.
	/// </summary>
	private List<ObscuredInt> VisitedSectorType_Bitfield_Datasets = new List<ObscuredInt>();

	/// <summary>
	/// Highest sector type ID seen so far. The counting loop in Update checks IDs from 0 up to this
	/// value minus one.
	/// </summary>
	private ObscuredInt VisitedSectorType_maxEntryID = 0;

	/// <summary>
	/// Ratio FoundSectorCount / TotalSectorVistedCount, recomputed on each five-second pass.
	/// </summary>
	public ObscuredFloat PercentSectorTypeVisted = 0f;

	/// <summary>
	/// Starts at -10 so that the first Update pass runs at once, because Time.time - (-10) is
	/// already more than 5.
	/// </summary>
	private ObscuredFloat LastTime_VistedSectorTypeUpdateTime = -10f;

	private ObscuredBool HasSetup_HasVisitedSectorTypeOfID = false;

	/// <summary>
	/// Gates the debug logging in ReadInOriginalFile.
	/// </summary>
	private bool DebugLogEnabled;

	private ObscuredBool CompletedFBCampaign = false;

	private ObscuredInt m_JumpsCompleted = 0;

	private ObscuredInt m_BlindJumpsCompleted = 0;

	private ObscuredInt m_LevelsEarned = 0;

	private ObscuredInt m_PawnDeathsTotal = 0;

	private ObscuredInt m_CrewDeathsTotal = 0;

	private ObscuredInt m_BiscuitsSoldIndividualTotal = 0;

	private ObscuredInt m_MaxCrewLevelReached = 0;

	private ObscuredInt m_MissionsCompleted = 0;

	private ObscuredInt m_EnemyShipsDestroyed = 0;

	private ObscuredInt m_TalentsUnlocked = 0;

	private ObscuredInt m_CreditsEarned = 0;

	private ObscuredInt m_CreditsSpent = 0;

	private ObscuredInt m_DamageDealt_Pawn = 0;

	private ObscuredInt m_DamageTaken_Pawn = 0;

	private ObscuredInt m_DamageDealt_Ship = 0;

	private ObscuredInt m_DamageTaken_Ship = 0;

	private ObscuredInt m_ShotsFired = 0;

	private ObscuredFloat m_SystemHealthHealed = 0f;

	private ObscuredInt m_FootstepsTaken = 0;

	private ObscuredFloat m_MaxChaosLevelReached = 0f;

	private List<ObscuredInt> m_MissionIDsCompleted = new List<ObscuredInt>();

	private List<UnlockID> m_UnlocksOpened = new List<UnlockID>();

	private ObscuredInt m_TurretShotsFired = 0;

	/// <summary>
	/// Exposed as RacesWonBitfield and stored from version 5 onward.
	/// </summary>
	private ObscuredInt m_RacesCompletedBitfield = 0;

	private ObscuredInt m_ExtortsAttempted = 0;

	private ObscuredInt m_DiplomacyAttempted = 0;

	private ObscuredFloat m_PawnHPHealed = 0f;

	private ObscuredBool m_AnyEndingCompleted = false;

	private ObscuredBool m_CUEndingCompleted = false;

	private ObscuredBool m_AOGEndingCompleted = false;

	private ObscuredBool m_WDEndingCompleted = false;

	private ObscuredBool m_FBEndingCompleted = false;

	private ObscuredBool m_KeepItEndingCompleted = false;

	private ObscuredBool m_FreeItEndingCompleted = false;

	private ObscuredBool m_DestroyItEndingCompleted = false;

	private ObscuredBool m_AbyssEndingCompleted = false;

	private List<ShipUnlockID> m_OpenedShipUnlocks = new List<ShipUnlockID>();

	/// <summary>
	/// Written right after the sector data. Each new field must be appended at the end of
	/// WriteToBinary and read under a new version check in ReadFromBinary, so older files still
	/// parse.
	/// </summary>
	private int CurrentVersion = 9;

	/// <summary>
	/// After a pass this equals VisitedSectorType_maxEntryID, because the loop counts every ID it
	/// examines.
	/// </summary>
	public ObscuredInt TotalSectorVistedCount = 0;

	/// <summary>
	/// Starts at -100 so that the 60-second spacing check in Update does not hold back the first
	/// save.
	/// </summary>
	private float LastSaveTime = -100f;

	/// <summary>
	/// Set by each mutating event and cleared at the start of Save. Update saves only while it is
	/// true.
	/// </summary>
	private bool FlagDataAsDirty = false;

	/// <summary>
	/// Update keeps calling SteamCloud_SyncFileName_KeepLatest each frame until that call returns
	/// true.
	/// </summary>
	private bool InitialSteamCloudSyncComplete = false;

	/// <summary>
	/// Number of sector type IDs below VisitedSectorType_maxEntryID whose bit is set, recounted on
	/// each pass.
	/// </summary>
	public int FoundSectorCount = 0;

	/// <summary>
	/// These properties convert between the obscured fields and plain int, float or bool through
	/// implicit conversions. Their setters do not set FlagDataAsDirty, so a value written only
	/// through a setter is saved only when another event dirties the data.
	/// </summary>
	public int JumpsCompleted
	{
		get
		{
			return m_JumpsCompleted;
		}
		set
		{
			m_JumpsCompleted = value;
		}
	}

	/// <summary>
	/// Returns the field array itself, so a caller that changes its elements changes the data that
	/// gets saved.
	/// </summary>
	public ObscuredInt[] JumpsCompletedPerClass
	{
		get
		{
			return m_JumpsCompletedPerClass;
		}
		set
		{
			m_JumpsCompletedPerClass = value;
		}
	}

	public int BlindJumpsCompleted
	{
		get
		{
			return m_BlindJumpsCompleted;
		}
		set
		{
			m_BlindJumpsCompleted = value;
		}
	}

	public int LevelsEarned
	{
		get
		{
			return m_LevelsEarned;
		}
		set
		{
			m_LevelsEarned = value;
		}
	}

	public ObscuredInt[] LevelsEarnedPerClass
	{
		get
		{
			return m_LevelsEarnedPerClass;
		}
		set
		{
			m_LevelsEarnedPerClass = value;
		}
	}

	public int PawnDeathsTotal
	{
		get
		{
			return m_PawnDeathsTotal;
		}
		set
		{
			m_PawnDeathsTotal = value;
		}
	}

	public int CrewDeathsTotal
	{
		get
		{
			return m_CrewDeathsTotal;
		}
		set
		{
			m_CrewDeathsTotal = value;
		}
	}

	public int BiscuitsSoldIndividualTotal
	{
		get
		{
			return m_BiscuitsSoldIndividualTotal;
		}
		set
		{
			m_BiscuitsSoldIndividualTotal = value;
		}
	}

	public int MaxCrewLevelReached
	{
		get
		{
			return m_MaxCrewLevelReached;
		}
		set
		{
			m_MaxCrewLevelReached = value;
		}
	}

	public int MissionsCompleted
	{
		get
		{
			return m_MissionsCompleted;
		}
		set
		{
			m_MissionsCompleted = value;
		}
	}

	public bool VulrogDiscovered
	{
		get
		{
			return m_VulrogDiscovered;
		}
		set
		{
			m_VulrogDiscovered = value;
		}
	}

	public ObscuredInt[] LevelsEarnedPerFaction
	{
		get
		{
			return m_LevelsEarnedPerFaction;
		}
		set
		{
			m_LevelsEarnedPerFaction = value;
		}
	}

	public int EnemyShipsDestroyed
	{
		get
		{
			return m_EnemyShipsDestroyed;
		}
		set
		{
			m_EnemyShipsDestroyed = value;
		}
	}

	public int TalentsUnlocked
	{
		get
		{
			return m_TalentsUnlocked;
		}
		set
		{
			m_TalentsUnlocked = value;
		}
	}

	public int CreditsEarned
	{
		get
		{
			return m_CreditsEarned;
		}
		set
		{
			m_CreditsEarned = value;
		}
	}

	public int CreditsSpent
	{
		get
		{
			return m_CreditsSpent;
		}
		set
		{
			m_CreditsSpent = value;
		}
	}

	public int DamageDealt_Pawn
	{
		get
		{
			return m_DamageDealt_Pawn;
		}
		set
		{
			m_DamageDealt_Pawn = value;
		}
	}

	public int DamageTaken_Pawn
	{
		get
		{
			return m_DamageTaken_Pawn;
		}
		set
		{
			m_DamageTaken_Pawn = value;
		}
	}

	public int DamageDealt_Ship
	{
		get
		{
			return m_DamageDealt_Ship;
		}
		set
		{
			m_DamageDealt_Ship = value;
		}
	}

	public int DamageTaken_Ship
	{
		get
		{
			return m_DamageTaken_Ship;
		}
		set
		{
			m_DamageTaken_Ship = value;
		}
	}

	public int ShotsFired
	{
		get
		{
			return m_ShotsFired;
		}
		set
		{
			m_ShotsFired = value;
		}
	}

	public float SystemHealthHealed
	{
		get
		{
			return m_SystemHealthHealed;
		}
		set
		{
			m_SystemHealthHealed = value;
		}
	}

	public int FootstepsTaken
	{
		get
		{
			return m_FootstepsTaken;
		}
		set
		{
			m_FootstepsTaken = value;
		}
	}

	public float MaxChaosLevelReached
	{
		get
		{
			return m_MaxChaosLevelReached;
		}
		set
		{
			m_MaxChaosLevelReached = value;
		}
	}

	public List<ObscuredInt> MissionIDsCompleted
	{
		get
		{
			return m_MissionIDsCompleted;
		}
		set
		{
			m_MissionIDsCompleted = value;
		}
	}

	public List<UnlockID> UnlocksOpened
	{
		get
		{
			return m_UnlocksOpened;
		}
		set
		{
			m_UnlocksOpened = value;
		}
	}

	public int TurretShotsFired
	{
		get
		{
			return m_TurretShotsFired;
		}
		set
		{
			m_TurretShotsFired = value;
		}
	}

	/// <summary>
	/// Backed by m_RacesCompletedBitfield.
	/// </summary>
	public int RacesWonBitfield
	{
		get
		{
			return m_RacesCompletedBitfield;
		}
		set
		{
			m_RacesCompletedBitfield = value;
		}
	}

	public bool AnyEndingCompleted
	{
		get
		{
			return m_AnyEndingCompleted;
		}
		set
		{
			m_AnyEndingCompleted = value;
		}
	}

	/// <summary>
	/// Instance is set from whichever component wakes last. Load runs later, in Start.
	/// </summary>
	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Writes the layout that ReadFromBinary and GetNumberOfJumpsCompletedInData parse: header, max
	/// entry ID, the count-prefixed sector bitfields, the version, and then each version's block in
	/// order. The obscured values are cast so that BinaryWriter uses its primitive overloads. Each
	/// int takes 4 bytes, each float 4 bytes and each bool 1 byte. The order here must match
	/// ReadFromBinary exactly.
	/// </summary>
	private void WriteToBinary(BinaryWriter writer)
	{
		writer.Write(-9854);
		writer.Write((int)VisitedSectorType_maxEntryID);
		// A count prefix tells readers how many bitfield ints follow.
		writer.Write(VisitedSectorType_Bitfield_Datasets.Count);
		foreach (ObscuredInt visitedSectorType_Bitfield_Dataset in VisitedSectorType_Bitfield_Datasets)
		{
			int value = visitedSectorType_Bitfield_Dataset;
			writer.Write(value);
		}
		// The version comes after the variable-length sector list, so a reader can reach it only
		// by consuming that list first.
		writer.Write(CurrentVersion);
		// Version 1 block.
		writer.Write((bool)CompletedFBCampaign);
		// Version 2 block starts here. GetNumberOfJumpsCompletedInData reads this int on its own.
		writer.Write((int)m_JumpsCompleted);
		writer.Write((int)m_JumpsCompletedPerClass[0]);
		writer.Write((int)m_JumpsCompletedPerClass[1]);
		writer.Write((int)m_JumpsCompletedPerClass[2]);
		writer.Write((int)m_JumpsCompletedPerClass[3]);
		writer.Write((int)m_JumpsCompletedPerClass[4]);
		writer.Write((int)m_BlindJumpsCompleted);
		writer.Write((int)m_LevelsEarned);
		writer.Write((int)m_LevelsEarnedPerClass[0]);
		writer.Write((int)m_LevelsEarnedPerClass[1]);
		writer.Write((int)m_LevelsEarnedPerClass[2]);
		writer.Write((int)m_LevelsEarnedPerClass[3]);
		writer.Write((int)m_LevelsEarnedPerClass[4]);
		writer.Write((int)m_PawnDeathsTotal);
		writer.Write((int)m_CrewDeathsTotal);
		writer.Write((int)m_BiscuitsSoldIndividualTotal);
		writer.Write((int)m_MaxCrewLevelReached);
		writer.Write((int)m_MissionsCompleted);
		writer.Write((bool)m_VulrogDiscovered);
		// Version 3 block.
		writer.Write((int)m_LevelsEarnedPerFaction[0]);
		writer.Write((int)m_LevelsEarnedPerFaction[1]);
		writer.Write((int)m_LevelsEarnedPerFaction[2]);
		writer.Write((int)m_LevelsEarnedPerFaction[3]);
		writer.Write((int)m_LevelsEarnedPerFaction[4]);
		writer.Write((int)m_LevelsEarnedPerFaction[5]);
		writer.Write((int)m_EnemyShipsDestroyed);
		writer.Write((int)m_TalentsUnlocked);
		writer.Write((int)m_CreditsEarned);
		writer.Write((int)m_CreditsSpent);
		writer.Write((int)m_DamageDealt_Pawn);
		writer.Write((int)m_DamageTaken_Pawn);
		writer.Write((int)m_DamageDealt_Ship);
		writer.Write((int)m_DamageTaken_Ship);
		writer.Write((int)m_ShotsFired);
		writer.Write((float)m_SystemHealthHealed);
		writer.Write((int)m_FootstepsTaken);
		writer.Write((float)m_MaxChaosLevelReached);
		// Version 4 block: a count-prefixed list of mission IDs.
		writer.Write(m_MissionIDsCompleted.Count);
		for (int i = 0; i < m_MissionIDsCompleted.Count; i++)
		{
			writer.Write((int)m_MissionIDsCompleted[i]);
		}
		writer.Write(m_UnlocksOpened.Count);
		for (int j = 0; j < m_UnlocksOpened.Count; j++)
		{
			// Each cosmetic unlock is stored as three ints in the order pawnType, cosmeticType,
			// cosmeticID.
			writer.Write((int)m_UnlocksOpened[j].pawnType);
			writer.Write((int)m_UnlocksOpened[j].cosmeticType);
			writer.Write((int)m_UnlocksOpened[j].cosmeticID);
		}
		// Still part of the version 4 block.
		writer.Write((int)m_TurretShotsFired);
		// Version 5 adds this field. The extortion and diplomacy counts and healing belong to
		// version 6, and the ending flags to version 7.
		writer.Write((int)m_RacesCompletedBitfield);
		writer.Write((int)m_ExtortsAttempted);
		writer.Write((int)m_DiplomacyAttempted);
		writer.Write((float)m_PawnHPHealed);
		writer.Write((bool)m_AnyEndingCompleted);
		writer.Write((bool)m_CUEndingCompleted);
		writer.Write((bool)m_AOGEndingCompleted);
		writer.Write((bool)m_WDEndingCompleted);
		writer.Write((bool)m_FBEndingCompleted);
		writer.Write((bool)m_KeepItEndingCompleted);
		writer.Write((bool)m_FreeItEndingCompleted);
		writer.Write((bool)m_DestroyItEndingCompleted);
		// Version 8 adds a count-prefixed list of (shipType, variant) pairs.
		writer.Write(m_OpenedShipUnlocks.Count);
		for (int k = 0; k < m_OpenedShipUnlocks.Count; k++)
		{
			writer.Write((int)m_OpenedShipUnlocks[k].shipType);
			writer.Write((int)m_OpenedShipUnlocks[k].variant);
		}
		// Version 9 adds this flag as the last field.
		writer.Write((bool)m_AbyssEndingCompleted);
	}

	/// <summary>
	/// Reads the sector type block that both layouts share. In the headerless layout, firstInt
	/// already holds the max entry ID. In the header layout (postB16File), the max ID is the next
	/// int. When skipActuallySettingTheData is true, it consumes the same bytes but leaves every
	/// field alone, so a caller can move the stream past this block.
	/// </summary>
	private void ReadInOriginalFile(BinaryReader reader, int firstInt, bool postB16File, bool skipActuallySettingTheData = false)
	{
		if (skipActuallySettingTheData)
		{
			if (postB16File)
			{
				// Consumed only so the stream stays aligned with the following count.
				reader.ReadInt32();
			}
		}
		else if (!postB16File)
		{
			VisitedSectorType_maxEntryID = firstInt;
		}
		else
		{
			VisitedSectorType_maxEntryID = reader.ReadInt32();
		}
		// When skipping, this logs the current field value, not the one read from the stream.
		if (DebugLogEnabled)
		{
			Debug.Log((object)("ReadFromBinary() VisitedSectorType_maxEntryID: " + VisitedSectorType_maxEntryID));
		}
		if (!skipActuallySettingTheData)
		{
			// Cleared first so the loaded entries replace the current list and are not appended to
			// it.
			VisitedSectorType_Bitfield_Datasets.Clear();
		}
		int num = reader.ReadInt32();
		if (DebugLogEnabled)
		{
			Debug.Log((object)("ReadFromBinary() VisitedSectorType_Bitfield_Datasets_Count: " + num));
		}
		for (int i = 0; i < num; i++)
		{
			// Read even when skipping, because the stream must advance past each entry.
			int num2 = reader.ReadInt32();
			if (!skipActuallySettingTheData)
			{
				if (DebugLogEnabled)
				{
					Debug.Log((object)("ReadFromBinary() index:" + i + "   value:" + num2));
				}
				VisitedSectorType_Bitfield_Datasets.Add(num2);
			}
		}
	}

	/// <summary>
	/// Reads blocks in tiers by version. Fields in blocks that an older file lacks keep their
	/// current values. For example, a version 4 file stops after m_TurretShotsFired, so the race,
	/// ending and ship-unlock data stay as they were. A truncated file makes BinaryReader throw,
	/// and the exception reaches Load with the fields read so far already assigned.
	/// </summary>
	private void ReadFromBinary(BinaryReader reader)
	{
		int firstInt = reader.ReadInt32();
		ReadInOriginalFile(reader, firstInt, firstInt == -9854);
		// A headerless file holds only the sector data.
		if (firstInt != -9854)
		{
			return;
		}
		int num = reader.ReadInt32();
		if (num >= 1)
		{
			CompletedFBCampaign = reader.ReadBoolean();
		}
		// Version 1 ends here. Each later check returns once the file's blocks run out.
		if (num < 2)
		{
			return;
		}
		m_JumpsCompleted = reader.ReadInt32();
		m_JumpsCompletedPerClass[0] = reader.ReadInt32();
		m_JumpsCompletedPerClass[1] = reader.ReadInt32();
		m_JumpsCompletedPerClass[2] = reader.ReadInt32();
		m_JumpsCompletedPerClass[3] = reader.ReadInt32();
		m_JumpsCompletedPerClass[4] = reader.ReadInt32();
		m_BlindJumpsCompleted = reader.ReadInt32();
		m_LevelsEarned = reader.ReadInt32();
		m_LevelsEarnedPerClass[0] = reader.ReadInt32();
		m_LevelsEarnedPerClass[1] = reader.ReadInt32();
		m_LevelsEarnedPerClass[2] = reader.ReadInt32();
		m_LevelsEarnedPerClass[3] = reader.ReadInt32();
		m_LevelsEarnedPerClass[4] = reader.ReadInt32();
		m_PawnDeathsTotal = reader.ReadInt32();
		m_CrewDeathsTotal = reader.ReadInt32();
		m_BiscuitsSoldIndividualTotal = reader.ReadInt32();
		m_MaxCrewLevelReached = reader.ReadInt32();
		m_MissionsCompleted = reader.ReadInt32();
		m_VulrogDiscovered = reader.ReadBoolean();
		if (num < 3)
		{
			return;
		}
		m_LevelsEarnedPerFaction[0] = reader.ReadInt32();
		m_LevelsEarnedPerFaction[1] = reader.ReadInt32();
		m_LevelsEarnedPerFaction[2] = reader.ReadInt32();
		m_LevelsEarnedPerFaction[3] = reader.ReadInt32();
		m_LevelsEarnedPerFaction[4] = reader.ReadInt32();
		m_LevelsEarnedPerFaction[5] = reader.ReadInt32();
		m_EnemyShipsDestroyed = reader.ReadInt32();
		m_TalentsUnlocked = reader.ReadInt32();
		m_CreditsEarned = reader.ReadInt32();
		m_CreditsSpent = reader.ReadInt32();
		m_DamageDealt_Pawn = reader.ReadInt32();
		m_DamageTaken_Pawn = reader.ReadInt32();
		m_DamageDealt_Ship = reader.ReadInt32();
		m_DamageTaken_Ship = reader.ReadInt32();
		m_ShotsFired = reader.ReadInt32();
		m_SystemHealthHealed = reader.ReadSingle();
		m_FootstepsTaken = reader.ReadInt32();
		m_MaxChaosLevelReached = reader.ReadSingle();
		if (num < 4)
		{
			return;
		}
		// Cleared before filling, as with the other lists, so that loading replaces the lists and
		// does not merge into them.
		m_MissionIDsCompleted.Clear();
		int num2 = reader.ReadInt32();
		for (int i = 0; i < num2; i++)
		{
			m_MissionIDsCompleted.Add(reader.ReadInt32());
		}
		m_UnlocksOpened.Clear();
		int num3 = reader.ReadInt32();
		for (int j = 0; j < num3; j++)
		{
			UnlockID item = default(UnlockID);
			item.pawnType = reader.ReadInt32();
			item.cosmeticType = reader.ReadInt32();
			item.cosmeticID = reader.ReadInt32();
			m_UnlocksOpened.Add(item);
		}
		// This read belongs to version 4, so it is not gated.
		m_TurretShotsFired = reader.ReadInt32();
		if (num >= 5)
		{
			m_RacesCompletedBitfield = reader.ReadInt32();
			if (num >= 6)
			{
				m_ExtortsAttempted = reader.ReadInt32();
				m_DiplomacyAttempted = reader.ReadInt32();
				m_PawnHPHealed = reader.ReadSingle();
				if (num >= 7)
				{
					m_AnyEndingCompleted = reader.ReadBoolean();
					m_CUEndingCompleted = reader.ReadBoolean();
					m_AOGEndingCompleted = reader.ReadBoolean();
					m_WDEndingCompleted = reader.ReadBoolean();
					m_FBEndingCompleted = reader.ReadBoolean();
					m_KeepItEndingCompleted = reader.ReadBoolean();
					m_FreeItEndingCompleted = reader.ReadBoolean();
					m_DestroyItEndingCompleted = reader.ReadBoolean();
					if (num >= 8)
					{
						m_OpenedShipUnlocks.Clear();
						int num4 = reader.ReadInt32();
						for (int k = 0; k < num4; k++)
						{
							ShipUnlockID item2 = default(ShipUnlockID);
							item2.shipType = reader.ReadInt32();
							item2.variant = reader.ReadInt32();
							m_OpenedShipUnlocks.Add(item2);
						}
						if (num >= 9)
						{
							m_AbyssEndingCompleted = reader.ReadBoolean();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the dirty flag only on the first change, so repeated calls do not cause extra saves.
	/// </summary>
	public void FlagFBCampaignAsCompleted()
	{
		if (!CompletedFBCampaign)
		{
			CompletedFBCampaign = true;
			FlagDataAsDirty = true;
		}
	}

	/// <summary>
	/// The per-class count goes up only when a local player exists and its class ID is within 0 to
	/// 4. Progress toward the EXPLORER achievement is shown on every 50th jump (50, 100, 150),
	/// measured against 150. Update unlocks the achievement itself once the count reaches 150.
	/// </summary>
	public void OnWarpCompleted()
	{
		JumpsCompleted++;
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() >= 0 && PLNetworkManager.Instance.LocalPlayer.GetClassID() < m_JumpsCompletedPerClass.Length)
		{
			m_JumpsCompletedPerClass[PLNetworkManager.Instance.LocalPlayer.GetClassID()]++;
		}
		if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup() && JumpsCompleted % 50 == 0 && !PLNetworkManager.Instance.HasAchievement(PLNetworkManager.ESteamAchievements.EXPLORER))
		{
			SteamUserStats.IndicateAchievementProgress(PLNetworkManager.ESteamAchievements.EXPLORER.ToString(), (uint)JumpsCompleted, 150u);
		}
		FlagDataAsDirty = true;
	}

	public void OnEnemyShipDestroyed()
	{
		m_EnemyShipsDestroyed++;
		FlagDataAsDirty = true;
	}

	/// <summary>
	/// Once the count reaches 10, UnlockAchievement is called on this and every later call.
	/// </summary>
	public void OnTalentUnlocked()
	{
		m_TalentsUnlocked++;
		FlagDataAsDirty = true;
		if (m_TalentsUnlocked >= 10)
		{
			PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.RESEARCH_TALENTS);
		}
	}

	/// <summary>
	/// Only positive amounts are added, but the data is flagged dirty even for zero or negative
	/// amounts.
	/// </summary>
	public void OnCreditsEarned(int amt)
	{
		if (amt > 0)
		{
			m_CreditsEarned += amt;
		}
		FlagDataAsDirty = true;
	}

	/// <summary>
	/// Unlike OnCreditsEarned, this has no sign check, so a negative amount lowers the total.
	/// </summary>
	public void OnCreditsSpent(int amt)
	{
		m_CreditsSpent += amt;
		FlagDataAsDirty = true;
	}

	/// <summary>
	/// Dealing pawn damage marks the current run as non-pacifist when a server exists. Taking
	/// damage does not.
	/// </summary>
	public void OnPawnDamageDealt(int amt)
	{
		if ((bool)PLServer.Instance)
		{
			PLServer.Instance.FlagAsNonPacifistRun();
		}
		m_DamageDealt_Pawn += amt;
		FlagDataAsDirty = true;
	}

	public void OnPawnDamageTaken(int amt)
	{
		m_DamageTaken_Pawn += amt;
		FlagDataAsDirty = true;
	}

	/// <summary>
	/// Marks the run as non-pacifist in the same way as OnPawnDamageDealt.
	/// </summary>
	public void OnPlayerShipDamageDealt(int amt)
	{
		if ((bool)PLServer.Instance)
		{
			PLServer.Instance.FlagAsNonPacifistRun();
		}
		m_DamageDealt_Ship += amt;
		FlagDataAsDirty = true;
	}

	public void OnShipDamageTaken(int amt)
	{
		m_DamageTaken_Ship += amt;
		FlagDataAsDirty = true;
	}

	public void OnFiredShot()
	{
		m_ShotsFired++;
		FlagDataAsDirty = true;
	}

	public void OnFiredTurretShot()
	{
		m_TurretShotsFired++;
		FlagDataAsDirty = true;
	}

	public void OnSystemHealed(float amt)
	{
		m_SystemHealthHealed += amt;
		FlagDataAsDirty = true;
	}

	/// <summary>
	/// Also tells the server, which keeps its own per-run blind-jump count. Update later reads that
	/// count for a Steam stat.
	/// </summary>
	public void OnBlindJumpCompleted()
	{
		m_BlindJumpsCompleted++;
		FlagDataAsDirty = true;
		if ((bool)PLServer.Instance)
		{
			PLServer.Instance.BlindJumpCompleted();
		}
	}

	public void OnFootstep()
	{
		m_FootstepsTaken++;
		FlagDataAsDirty = true;
	}

	/// <summary>
	/// The total always goes up. The per-class and per-faction counts go up only when a local
	/// player exists and the ID is within the array bounds. For example, a faction ID of 6 or -1 is
	/// skipped.
	/// </summary>
	public void OnCrewLevelUp()
	{
		m_LevelsEarned++;
		if ((bool)PLServer.Instance)
		{
			PLServer.Instance.OnCrewLeveledUp();
		}
		if ((bool)PLNetworkManager.Instance && (bool)PLNetworkManager.Instance.LocalPlayer)
		{
			if (PLNetworkManager.Instance.LocalPlayer.GetClassID() >= 0 && PLNetworkManager.Instance.LocalPlayer.GetClassID() < m_LevelsEarnedPerClass.Length)
			{
				m_LevelsEarnedPerClass[PLNetworkManager.Instance.LocalPlayer.GetClassID()]++;
			}
			if ((bool)PLServer.Instance && (int)PLServer.Instance.CrewFactionID >= 0 && (int)PLServer.Instance.CrewFactionID < m_LevelsEarnedPerFaction.Length)
			{
				m_LevelsEarnedPerFaction[(int)PLServer.Instance.CrewFactionID]++;
			}
		}
		FlagDataAsDirty = true;
	}

	public void OnPawnDeath()
	{
		m_PawnDeathsTotal++;
		FlagDataAsDirty = true;
	}

	public void OnCrewDeath()
	{
		m_CrewDeathsTotal++;
		FlagDataAsDirty = true;
	}

	public void OnBiscuitsSold(int numSold)
	{
		m_BiscuitsSoldIndividualTotal += numSold;
		FlagDataAsDirty = true;
	}

	/// <summary>
	/// MissionsCompleted goes up on every call, repeats included. MissionIDsCompleted holds each ID
	/// only once. The listed IDs unlock the achievement named in each case.
	/// </summary>
	public void OnMissionCompleted(int id)
	{
		m_MissionsCompleted++;
		if (!m_MissionIDsCompleted.Contains(id))
		{
			m_MissionIDsCompleted.Add(id);
		}
		switch (id)
		{
		case 65521:
			PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.MADMANS_MANSION);
			break;
		case 62116:
			PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.FORSAKEN_FLAGSHIP);
			break;
		case 48141:
			PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.WASTED_WING);
			break;
		case 104851:
			PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.ARTIFACT_MISSIONS);
			break;
		case 80132:
			PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.CYPHER_MASTER);
			break;
		}
		FlagDataAsDirty = true;
	}

	/// <summary>
	/// Does not set FlagDataAsDirty, so the new count is written only when a later event dirties
	/// the data.
	/// </summary>
	public void OnDiplomacyAttempt()
	{
		m_DiplomacyAttempted++;
		if (m_DiplomacyAttempted >= 25)
		{
			PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.DIPLOMAT);
		}
	}

	public void OnPawnHealed(float amt)
	{
		m_PawnHPHealed += amt;
		FlagDataAsDirty = true;
	}

	/// <summary>
	/// Like OnDiplomacyAttempt, this leaves the dirty flag alone and calls UnlockAchievement on
	/// each call once the count reaches 25.
	/// </summary>
	public void OnExtortionAttempt()
	{
		m_ExtortsAttempted++;
		if (m_ExtortsAttempted >= 25)
		{
			PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.EXTORTIONIST);
		}
	}

	public void OnVulrogDiscovered()
	{
		if (!m_VulrogDiscovered)
		{
			m_VulrogDiscovered = true;
			FlagDataAsDirty = true;
		}
	}

	public bool IsFBCampaignCompleted()
	{
		return CompletedFBCampaign;
	}

	/// <summary>
	/// A linear search through the completed-mission list.
	/// </summary>
	public bool IsMissionOfIDCompleted(int id)
	{
		return m_MissionIDsCompleted.Contains(id);
	}

	/// <summary>
	/// Has a side effect: it grows the bitfield list if needed and raises
	/// VisitedSectorType_maxEntryID. For ID 42, it reads entry 1 and tests mask 1 &lt;&lt; 10.
	/// </summary>
	private bool GetHasVisitedSectorTypeOfID(int inID)
	{
		int num = inID / 32;
		int num2 = inID % 32;
		int orCreate_VisitedSectorType_BitField_AtIndex = GetOrCreate_VisitedSectorType_BitField_AtIndex(num);
		VisitedSectorType_maxEntryID = Mathf.Max((int)VisitedSectorType_maxEntryID, inID);
		return (orCreate_VisitedSectorType_BitField_AtIndex & (1 << num2)) != 0;
	}

	/// <summary>
	/// Only ensures storage exists for the ID and raises VisitedSectorType_maxEntryID. It neither
	/// reads nor sets a bit. Update calls it for every sector in the galaxy so the counting loop
	/// covers those types.
	/// </summary>
	private void Setup_HasVisitedSectorTypeOfID(int inID)
	{
		int datasetIndex = inID / 32;
		_ = inID % 32;
		GetOrCreate_VisitedSectorType_BitField_AtIndex(datasetIndex);
		VisitedSectorType_maxEntryID = Mathf.Max((int)VisitedSectorType_maxEntryID, inID);
	}

	public void Flag_AnyEndingCompleted()
	{
		if (!m_AnyEndingCompleted)
		{
			m_AnyEndingCompleted = true;
			FlagDataAsDirty = true;
		}
	}

	public void Flag_CUEndingCompleted()
	{
		if (!m_CUEndingCompleted)
		{
			m_CUEndingCompleted = true;
			FlagDataAsDirty = true;
		}
	}

	public void Flag_WDEndingCompleted()
	{
		if (!m_WDEndingCompleted)
		{
			m_WDEndingCompleted = true;
			FlagDataAsDirty = true;
		}
	}

	public void Flag_AbyssEndingCompleted()
	{
		if (!m_AbyssEndingCompleted)
		{
			m_AbyssEndingCompleted = true;
			FlagDataAsDirty = true;
		}
	}

	public void Flag_AOGEndingCompleted()
	{
		if (!m_AOGEndingCompleted)
		{
			m_AOGEndingCompleted = true;
			FlagDataAsDirty = true;
		}
	}

	public void Flag_FBEndingCompleted()
	{
		if (!m_FBEndingCompleted)
		{
			m_FBEndingCompleted = true;
			FlagDataAsDirty = true;
		}
	}

	public void Flag_FreeItEndingCompleted()
	{
		if (!m_FreeItEndingCompleted)
		{
			m_FreeItEndingCompleted = true;
			FlagDataAsDirty = true;
		}
	}

	public void Flag_DestroyItEndingCompleted()
	{
		if (!m_DestroyItEndingCompleted)
		{
			m_DestroyItEndingCompleted = true;
			FlagDataAsDirty = true;
		}
	}

	public void Flag_KeepItEndingCompleted()
	{
		if (!m_KeepItEndingCompleted)
		{
			m_KeepItEndingCompleted = true;
			FlagDataAsDirty = true;
		}
	}

	/// <summary>
	/// Sets the bit with OR. For ID 35, entry 1 gets OR 8 (bit 3). GetOrCreate runs first, so the
	/// list index is always present.
	/// </summary>
	private void SetHasVisitedSectorTypeOfID(int inID)
	{
		int num = inID / 32;
		int num2 = inID % 32;
		GetOrCreate_VisitedSectorType_BitField_AtIndex(num);
		VisitedSectorType_maxEntryID = Mathf.Max((int)VisitedSectorType_maxEntryID, inID);
		List<ObscuredInt> visitedSectorType_Bitfield_Datasets = VisitedSectorType_Bitfield_Datasets;
		int index = num;
		visitedSectorType_Bitfield_Datasets[index] = (int)visitedSectorType_Bitfield_Datasets[index] | (1 << num2);
	}

	/// <summary>
	/// Clears the bit by ANDing with the complement of its mask. The other 31 IDs in the same entry
	/// stay unchanged.
	/// </summary>
	private void SetHasNOTVisitedSectorTypeOfID(int inID)
	{
		int num = inID / 32;
		int num2 = inID % 32;
		GetOrCreate_VisitedSectorType_BitField_AtIndex(num);
		VisitedSectorType_maxEntryID = Mathf.Max((int)VisitedSectorType_maxEntryID, inID);
		List<ObscuredInt> visitedSectorType_Bitfield_Datasets = VisitedSectorType_Bitfield_Datasets;
		int index = num;
		visitedSectorType_Bitfield_Datasets[index] = (int)visitedSectorType_Bitfield_Datasets[index] & ~(1 << num2);
	}

	/// <summary>
	/// Pads the list with zero entries up to and including datasetIndex. For example, with Count 1
	/// and index 3, it adds entries 1, 2 and 3. It returns the int value, so changes must be
	/// written back through the list.
	/// </summary>
	private int GetOrCreate_VisitedSectorType_BitField_AtIndex(int datasetIndex)
	{
		if (VisitedSectorType_Bitfield_Datasets.Count <= datasetIndex)
		{
			for (int i = VisitedSectorType_Bitfield_Datasets.Count; i <= datasetIndex; i++)
			{
				VisitedSectorType_Bitfield_Datasets.Add(0);
			}
		}
		return VisitedSectorType_Bitfield_Datasets[datasetIndex];
	}

	/// <summary>
	/// Runs after every Awake, so Instance is already set when loading starts.
	/// </summary>
	private void Start()
	{
		Load();
	}

	/// <summary>
	/// Writes to a temporary file, deletes the old "progress.data", then moves the temporary file
	/// into place. The old file therefore survives until the new one is fully written. Paths are
	/// relative, so they resolve against the process working directory. The dirty flag and
	/// LastSaveTime are updated before writing starts. After the move, the file is uploaded when
	/// Steam is available, and the upload callback aligns timestamps.
	/// </summary>
	private void Save()
	{
		string text = "progress_temp.data";
		string inFileName = "progress.data";
		LastSaveTime = Time.time;
		FlagDataAsDirty = false;
		if (File.Exists(text))
		{
			File.Delete(text);
		}
		FileStream fileStream = File.Create(text);
		BinaryWriter binaryWriter = new BinaryWriter(fileStream);
		if (fileStream != null && fileStream.CanWrite && binaryWriter != null)
		{
			WriteToBinary(binaryWriter);
		}
		// BinaryWriter.Close flushes the buffered bytes and closes the stream it wraps, so the
		// data is on disk before File.Move.
		binaryWriter.Close();
		fileStream.Close();
		if (File.Exists(inFileName))
		{
			File.Delete(inFileName);
		}
		File.Move(text, inFileName);
		if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
		{
			PLNetworkManager.Instance.SteamCloud_WriteFileName(inFileName, delegate(RemoteStorageFileWriteAsyncComplete_t pCallback, bool bIOFailure)
			{
				OnWriteFileNameCompleted(pCallback, bIOFailure, inFileName);
			});
		}
	}

	/// <summary>
	/// Handles the cloud copy that the initial sync downloaded. If it records fewer jumps than the
	/// data in memory, a conflict menu is shown with those bytes instead of overwriting the local
	/// data. For example, with 120 local jumps and 80 in the cloud, the menu opens; with 120 or
	/// more in the cloud, the cloud copy is written to disk and loaded.
	/// </summary>
	private void OnReadFileNameCompleted(RemoteStorageFileReadAsyncComplete_t pCallback, bool bIOFailure, string inFileName)
	{
		Debug.Log((object)("OnReadFileNameCompleted: " + pCallback.m_eResult.ToString() + "      m_cubRead: " + pCallback.m_cubRead));
		if (bIOFailure)
		{
			Debug.Log((object)("OnReadFileNameCompleted:        bIOFailure: " + bIOFailure));
			return;
		}
		if (pCallback.m_eResult == EResult.k_EResultOK)
		{
			byte[] array = new byte[pCallback.m_cubRead];
			bool flag = SteamRemoteStorage.FileReadAsyncComplete(pCallback.m_hFileReadAsync, array, pCallback.m_cubRead);
			if (flag)
			{
				int numberOfJumpsCompletedInData = GetNumberOfJumpsCompletedInData(array);
				Debug.Log((object)("jumpsInNewData: " + numberOfJumpsCompletedInData + "   JumpsCompleted: " + JumpsCompleted));
				if (numberOfJumpsCompletedInData < JumpsCompleted)
				{
					PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLProgressDataCloudConflictMenu(array, numberOfJumpsCompletedInData, inFileName));
				}
				else
				{
					WriteAndLoadFromFile(array, inFileName);
				}
			}
			Debug.Log((object)("OnReadFileNameCompleted called:    result:" + flag));
		}
	}

	/// <summary>
	/// Overwrites the local file, matches its timestamp to the remote one, then reloads. Load
	/// leaves fields that the file's version lacks at their current values.
	/// </summary>
	public void WriteAndLoadFromFile(byte[] data, string inFileName)
	{
		File.WriteAllBytes(inFileName, data);
		PLNetworkManager.SyncTimestampOnLocalFileToRemote(inFileName);
		Load();
	}

	/// <summary>
	/// Ignores the result and the failure flag, and always syncs the local timestamp.
	/// </summary>
	private void OnWriteFileNameCompleted(RemoteStorageFileWriteAsyncComplete_t pCallback, bool bIOFailure, string inFileName)
	{
		PLNetworkManager.SyncTimestampOnLocalFileToRemote(inFileName);
	}

	/// <summary>
	/// Runs before an upload. If the cloud copy records more jumps than the data in memory, the
	/// conflict menu is shown instead of uploading. Otherwise the local file is uploaded with
	/// writeCallback. This is the reverse of the comparison in OnReadFileNameCompleted. On an I/O
	/// failure or a non-OK result, nothing is uploaded.
	/// </summary>
	private void OnReadFileNameCompleted_ForConfictReference(RemoteStorageFileReadAsyncComplete_t pCallback, bool bIOFailure, string inFileName, CallResult<RemoteStorageFileWriteAsyncComplete_t>.APIDispatchDelegate writeCallback)
	{
		Debug.Log((object)("OnReadFileNameCompleted_ForConfictReference  " + inFileName));
		if (bIOFailure)
		{
			Debug.Log((object)("OnReadFileNameCompleted_ForConfictReference:        bIOFailure: " + bIOFailure));
		}
		else if (pCallback.m_eResult == EResult.k_EResultOK)
		{
			byte[] array = new byte[pCallback.m_cubRead];
			if (SteamRemoteStorage.FileReadAsyncComplete(pCallback.m_hFileReadAsync, array, pCallback.m_cubRead))
			{
				int numberOfJumpsCompletedInData = GetNumberOfJumpsCompletedInData(array);
				Debug.Log((object)("jumpsInRemoteData: " + numberOfJumpsCompletedInData + "   JumpsCompleted: " + JumpsCompleted));
				if (numberOfJumpsCompletedInData > JumpsCompleted)
				{
					PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLProgressDataCloudConflictMenu(array, numberOfJumpsCompletedInData, inFileName));
				}
				else
				{
					PLNetworkManager.Instance.SteamCloud_WriteFileName(inFileName, writeCallback);
				}
			}
		}
	}

	/// <summary>
	/// Parses only as far as m_JumpsCompleted, using the skip mode of ReadInOriginalFile. For a
	/// version 2 or later file, it reads the header, max ID, count N, N ints, version and the
	/// version-1 bool, and then returns the next int. It returns 0 for headerless files and for
	/// version 0 or 1. A truncated array makes BinaryReader throw.
	/// </summary>
	private int GetNumberOfJumpsCompletedInData(byte[] data)
	{
		BinaryReader binaryReader = new BinaryReader(new MemoryStream(data));
		int num = binaryReader.ReadInt32();
		ReadInOriginalFile(binaryReader, num, num == -9854, skipActuallySettingTheData: true);
		if (num == -9854)
		{
			int num2 = binaryReader.ReadInt32();
			if (num2 >= 1)
			{
				binaryReader.ReadBoolean();
			}
			if (num2 >= 2)
			{
				return binaryReader.ReadInt32();
			}
		}
		return 0;
	}

	/// <summary>
	/// Read exceptions are caught and logged, so LoadedFromFile keeps its previous value. The
	/// reader and stream are closed whether or not reading succeeded.
	/// </summary>
	private void Load()
	{
		if (File.Exists("progress.data"))
		{
			FileStream fileStream = File.OpenRead("progress.data");
			BinaryReader binaryReader = new BinaryReader(fileStream);
			if (fileStream != null && fileStream.CanRead && binaryReader != null)
			{
				try
				{
					ReadFromBinary(binaryReader);
					LoadedFromFile = true;
				}
				catch (Exception ex)
				{
					Debug.Log((object)("GameProgressManager.Load() EXCEPTION" + ex.Message));
				}
			}
			binaryReader.Close();
			fileStream.Close();
		}
		else
		{
			Debug.Log((object)"Attempted to load 'progress.data' which does not exist!");
		}
	}

	/// <summary>
	/// A linear scan over the opened pairs. Variant 0 is the default.
	/// </summary>
	public bool IsShipUnlockOpened(int shipType, int variant = 0)
	{
		foreach (ShipUnlockID openedShipUnlock in m_OpenedShipUnlocks)
		{
			if (openedShipUnlock.shipType == shipType && openedShipUnlock.variant == variant)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds the pair only once, and flags dirty only when it is added.
	/// </summary>
	public void SetShipUnlockAsOpened(int shipType, int variant = 0)
	{
		if (!IsShipUnlockOpened(shipType, variant))
		{
			ShipUnlockID item = default(ShipUnlockID);
			item.shipType = shipType;
			item.variant = variant;
			m_OpenedShipUnlocks.Add(item);
			FlagDataAsDirty = true;
		}
	}

	/// <summary>
	/// An item whose unlock method is NONE also counts as opened without being in the list. This
	/// depends on PLUIPawnAppearanceMenu.Instance existing.
	/// </summary>
	public bool IsCosmeticItemOpened(int pawnType, int cosmeticType, int cosmeticID)
	{
		foreach (UnlockID item in m_UnlocksOpened)
		{
			if (item.pawnType == pawnType && item.cosmeticType == cosmeticType && item.cosmeticID == cosmeticID)
			{
				return true;
			}
		}
		if (PLUIPawnAppearanceMenu.Instance.UnlockCosmeticManager.GetUnlockInfoForCosmetic(pawnType, cosmeticType, cosmeticID).UnlockMethod == UnlockMethod.NONE)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Because of the NONE rule in IsCosmeticItemOpened, items that need no unlock are never added
	/// to the list.
	/// </summary>
	public void SetCosmeticItemAsOpened(int pawnType, int cosmeticType, int cosmeticID)
	{
		if (!IsCosmeticItemOpened(pawnType, cosmeticType, cosmeticID))
		{
			UnlockID item = default(UnlockID);
			item.pawnType = pawnType;
			item.cosmeticType = cosmeticType;
			item.cosmeticID = cosmeticID;
			m_UnlocksOpened.Add(item);
			FlagDataAsDirty = true;
		}
	}

	/// <summary>
	/// Resets only these seven values. It does not set FlagDataAsDirty, so the reset reaches the
	/// file only with a later save.
	/// </summary>
	public void ResetStats()
	{
		m_TalentsUnlocked = 0;
		m_PawnHPHealed = 0f;
		m_ExtortsAttempted = 0;
		m_DiplomacyAttempted = 0;
		m_MaxChaosLevelReached = 0f;
		m_MaxCrewLevelReached = 0;
		JumpsCompleted = 0;
	}

	/// <summary>
	/// Passed to the initial sync as the write override. When the cloud already holds the file, it
	/// reads that copy first so OnReadFileNameCompleted_ForConfictReference can compare jump
	/// counts. Otherwise it uploads directly. It returns the bool from whichever call it makes.
	/// </summary>
	private bool SteamCloud_WriteToCloud_Override(string inFileName, CallResult<RemoteStorageFileWriteAsyncComplete_t>.APIDispatchDelegate writeCallback)
	{
		Debug.Log((object)("SteamCloud_WriteToCloud_Override " + inFileName));
		if (SteamRemoteStorage.FileExists(inFileName))
		{
			return PLNetworkManager.Instance.SteamCloud_ReadFileName(inFileName, delegate(RemoteStorageFileReadAsyncComplete_t pCallbackInner, bool bIOFailureInner)
			{
				OnReadFileNameCompleted_ForConfictReference(pCallbackInner, bIOFailureInner, inFileName, writeCallback);
			});
		}
		return PLNetworkManager.Instance.SteamCloud_WriteFileName(inFileName, writeCallback);
	}

	/// <summary>
	/// Each frame, it retries the initial cloud sync until that sync reports success. All other
	/// work runs once per five-second pass.
	/// </summary>
	private void Update()
	{
		if (!InitialSteamCloudSyncComplete)
		{
			string inFileName = "progress.data";
			InitialSteamCloudSyncComplete = PLNetworkManager.Instance.SteamCloud_SyncFileName_KeepLatest(inFileName, delegate(RemoteStorageFileReadAsyncComplete_t pCallback, bool bIOFailure)
			{
				OnReadFileNameCompleted(pCallback, bIOFailure, inFileName);
			}, delegate(RemoteStorageFileWriteAsyncComplete_t pCallback, bool bIOFailure)
			{
				OnWriteFileNameCompleted(pCallback, bIOFailure, inFileName);
			}, SteamCloud_WriteToCloud_Override);
		}
		if (Time.time - (float)LastTime_VistedSectorTypeUpdateTime > 5f)
		{
			LastTime_VistedSectorTypeUpdateTime = Time.time;
			if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
			{
				SteamUserStats.SetStat("ExtortionsAttempted", (int)m_ExtortsAttempted);
				SteamUserStats.SetStat("DiplomacyAttempts", (int)m_DiplomacyAttempted);
				SteamUserStats.SetStat("PawnHPHealed", (float)m_PawnHPHealed);
				SteamUserStats.SetStat("MaxCrewLevelReached", (int)m_MaxCrewLevelReached);
				SteamUserStats.SetStat("MaxChaosLevelReached", (float)m_MaxChaosLevelReached);
				SteamUserStats.SetStat("TalentsUnlocked", (int)m_TalentsUnlocked);
				// Per-run stats are pushed only while a server exists.
				if ((bool)PLServer.Instance)
				{
					SteamUserStats.SetStat("JumpsCompleted", JumpsCompleted);
					SteamUserStats.SetStat("CreditsSpentInSingleGame", (int)PLServer.Instance.CreditsSpent_InRun);
					SteamUserStats.SetStat("BlindJumpCountInSingleGame", (int)PLServer.Instance.BlindJumpCount);
				}
				// These thresholds are checked on every pass, so achievements are unlocked again
				// from loaded totals as well.
				if ((float)m_PawnHPHealed >= 5000f)
				{
					PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.HEAL_ALLIES);
				}
				if (JumpsCompleted >= 150)
				{
					PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.EXPLORER);
				}
			}
			// Records the highest crew and chaos levels only after the server has been alive for
			// more than 60 seconds.
			if ((bool)PLServer.Instance && PLServer.Instance.lifetime > 60f)
			{
				MaxCrewLevelReached = Mathf.Max(MaxCrewLevelReached, PLServer.Instance.CurrentCrewLevel);
				MaxChaosLevelReached = Mathf.Max(MaxChaosLevelReached, (float)PLServer.Instance.ChaosLevel);
			}
			// Saves only after 20 seconds of play, never while a cloud conflict menu is on top,
			// only when dirty, and at least 60 seconds after the last save. Because the check sits
			// in the five-second pass, a save can start up to five seconds after the data becomes
			// due.
			if (Time.time > 20f && (PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 || !(PLNetworkManager.Instance.MainMenu.GetTopActiveMenu() is PLProgressDataCloudConflictMenu)) && FlagDataAsDirty && Time.time - LastSaveTime > 60f)
			{
				Save();
			}
			// Registers every galaxy sector's type, so maxEntryID covers them and they count in
			// the total even if they are unvisited.
			if ((bool)PLGlobal.Instance.Galaxy)
			{
				foreach (PLSectorInfo value in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
				{
					if (value != null)
					{
						Setup_HasVisitedSectorTypeOfID((int)value.VisualIndication);
					}
				}
			}
			// Counts set bits for IDs 0 to maxEntryID - 1. The ID equal to maxEntryID is not
			// counted. For example, with maxEntryID 100 and 40 of those bits set, the result is 40
			// / 100 = 0.4. Calls inside the loop use i < maxEntryID, so they do not raise it.
			FoundSectorCount = 0;
			TotalSectorVistedCount = 0;
			for (int i = 0; i < VisitedSectorType_maxEntryID; i++)
			{
				if (GetHasVisitedSectorTypeOfID(i))
				{
					FoundSectorCount++;
				}
				TotalSectorVistedCount++;
			}
			// Marks the current sector's type as visited the first time it is seen.
			if (PLServer.GetCurrentSector() != null && !GetHasVisitedSectorTypeOfID((int)PLServer.GetCurrentSector().VisualIndication))
			{
				SetHasVisitedSectorTypeOfID((int)PLServer.GetCurrentSector().VisualIndication);
				FlagDataAsDirty = true;
			}
			// On roughly one pass in a thousand (about every 5000 seconds of play on average),
			// this clears the visited bit for IDs 88, 16, 42 and 60 if they are set, so those
			// types stop counting as found.
			if (UnityEngine.Random.value < 0.001f)
			{
				if (GetHasVisitedSectorTypeOfID(88))
				{
					SetHasNOTVisitedSectorTypeOfID(88);
					FlagDataAsDirty = true;
				}
				if (GetHasVisitedSectorTypeOfID(16))
				{
					SetHasNOTVisitedSectorTypeOfID(16);
					FlagDataAsDirty = true;
				}
				if (GetHasVisitedSectorTypeOfID(42))
				{
					SetHasNOTVisitedSectorTypeOfID(42);
					FlagDataAsDirty = true;
				}
				if (GetHasVisitedSectorTypeOfID(60))
				{
					SetHasNOTVisitedSectorTypeOfID(60);
					FlagDataAsDirty = true;
				}
			}
			// Guards the division when no IDs were counted.
			if ((int)TotalSectorVistedCount == 0)
			{
				PercentSectorTypeVisted = 0f;
			}
			else
			{
				PercentSectorTypeVisted = (float)FoundSectorCount / (float)(int)TotalSectorVistedCount;
			}
		}
	}
}
