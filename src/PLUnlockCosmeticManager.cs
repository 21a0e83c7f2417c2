/*
 * Tracks which cosmetics are unlocked and builds each one's progress text from the player's stats
 * in PLGameProgressManager. Unlock definitions live in the serialized UnlockInfo list, and lookups
 * fall back to generated defaults for cosmetics with no definition.
 * CalculateProgressStringFromUnlockInfo picks a stat or completion check for each UnlockMethod,
 * updates the info's IsAvailable and ProgressPercent, and posts an in-game message when an item
 * newly unlocks. Update refreshes every definition once, after progress has loaded from file, and
 * also at random moments, one item per frame through a coroutine. The list can be written to a
 * binary file and read back, with reads limited by a type binder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class PLUnlockCosmeticManager : MonoBehaviour
{
	/// <summary>
	/// Restricts which types BinaryFormatter may create while reading cosmetic data, so that
	/// LoadFromFile fails instead of building an unexpected object graph.
	/// </summary>
	private sealed class CosmeticDataBinder : SerializationBinder
	{
		/// <summary>
		/// Resolves the assembly-qualified name; an unresolvable name (null) and a type IsAllowed
		/// rejects both throw SerializationException, which aborts the whole Deserialize call.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsAllowed(type))
			{
				throw new SerializationException("Unexpected type in cosmetic data: " + typeName);
			}
			return type;
		}

		/// <summary>
		/// Recursively checks a type: arrays by their element type, generics by their definition
		/// and every type argument, and anything else as a leaf. For example,
		/// List&lt;UnlockInfo_Internal&gt; passes because its definition is List&lt;&gt; and its
		/// argument is in the same assembly as UnlockInfo_Internal, while
		/// Dictionary&lt;string,int&gt; fails because its definition is neither.
		/// </summary>
		private static bool IsAllowed(Type type)
		{
			if (type.IsArray)
			{
				return IsAllowed(type.GetElementType());
			}
			if (type.IsGenericType)
			{
				Type definition = type.GetGenericTypeDefinition();
				if (definition != typeof(List<>) && definition.Assembly != typeof(UnlockInfo_Internal).Assembly)
				{
					return false;
				}
				foreach (Type argument in type.GetGenericArguments())
				{
					if (!IsAllowed(argument))
					{
						return false;
					}
				}
				return true;
			}
			// Leaf types allowed: primitives, enums, string, decimal, DateTime, and any type
			// declared in UnlockInfo_Internal's assembly.
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type.Assembly == typeof(UnlockInfo_Internal).Assembly;
		}
	}

	/// <summary>
	/// Authored unlock definitions, serialized by Unity with the component but hidden in the
	/// Inspector; searched first by every lookup and replaced wholesale by LoadFromFile.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	public List<UnlockInfo_Internal> UnlockInfo = new List<UnlockInfo_Internal>();

	/// <summary>
	/// Cache of generated defaults for cosmetics that have no authored entry, so that repeated
	/// lookups return the same object instead of allocating each time.
	/// </summary>
	private List<UnlockInfo_Internal> InternalDefaultInfosForUndefined = new List<UnlockInfo_Internal>();

	/// <summary>
	/// Becomes true once ForceClearUnlockInfo has run after progress loaded; it makes that full
	/// refresh happen only once.
	/// </summary>
	private bool initCompleted;

	/// <summary>
	/// Time.time of the latest unlock message; starting at float.MinValue places it before any real
	/// frame time.
	/// </summary>
	private float LastUnlockedItemMessageTime = float.MinValue;

	public UnlockDataForCosmetic GetUnlockDataForCosmetic(int pawnType, int cosmeticType, int cosmeticID)
	{
		return GetUnlockInfoForCosmetic(pawnType, cosmeticType, cosmeticID).Data;
	}

	/// <summary>
	/// Linear search through the authored list and then the fallback cache, matching all three keys
	/// and skipping null entries. On a miss it builds a default whose UnlockMethod is NONE, so the
	/// default branch of CalculateProgressStringFromUnlockInfo marks it available and "Unlocked",
	/// and it uses the ID as the name. The default is cached, so the next call finds it in the
	/// second loop.
	/// </summary>
	public UnlockInfo_Internal GetUnlockInfoForCosmetic(int pawnType, int cosmeticType, int cosmeticID)
	{
		foreach (UnlockInfo_Internal item in UnlockInfo)
		{
			if (item != null && item.PawnType == pawnType && item.CosmeticType == cosmeticType && item.CosmeticID == cosmeticID)
			{
				return item;
			}
		}
		foreach (UnlockInfo_Internal item2 in InternalDefaultInfosForUndefined)
		{
			if (item2 != null && item2.PawnType == pawnType && item2.CosmeticType == cosmeticType && item2.CosmeticID == cosmeticID)
			{
				return item2;
			}
		}
		UnlockInfo_Internal unlockInfo_Internal = new UnlockInfo_Internal();
		unlockInfo_Internal.PawnType = pawnType;
		unlockInfo_Internal.CosmeticType = cosmeticType;
		unlockInfo_Internal.CosmeticID = cosmeticID;
		unlockInfo_Internal.UnlockMethod = UnlockMethod.NONE;
		unlockInfo_Internal.Data.CosmeticName = cosmeticID.ToString();
		unlockInfo_Internal.Data.ProgressString = CalculateProgressStringFromUnlockInfo(unlockInfo_Internal, true);
		InternalDefaultInfosForUndefined.Add(unlockInfo_Internal);
		return unlockInfo_Internal;
	}

	/// <summary>
	/// When setIsAvailableAutomatically is false, IsAvailable is left untouched and only the
	/// returned text and ProgressPercent change.
	/// </summary>
	public string CalculateProgressStringFromUnlockInfo(UnlockInfo_Internal info, bool setIsAvailableAutomatically)
	{
		string text = "";
		// The availability from before this call, kept so that a flip to available can be detected
		// after the switch.
		bool isAvailable = info.Data.IsAvailable;
		// Seeds ProgressPercent from the current availability; BasicUnlockSetupString overwrites
		// it, while the yes/no cases and the default branch keep this seed.
		if (info.Data.IsAvailable)
		{
			info.Data.ProgressPercent = 1f;
		}
		else
		{
			info.Data.ProgressPercent = 0f;
		}
		switch (info.UnlockMethod)
		{
		case UnlockMethod.SECTORS_VISITED_UNIQUE:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.TotalSectorVistedCount, info, setIsAvailableAutomatically, PLLocalize.Localize("unique sectors visited"));
			break;
		case UnlockMethod.JUMPS_COMPLETED:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.JumpsCompleted, info, setIsAvailableAutomatically, PLLocalize.Localize("jumps completed"));
			break;
		case UnlockMethod.JUMPS_COMPLETED_AS_CAP:
			// JumpsCompletedPerClass and LevelsEarnedPerClass are indexed 0 to 4 in the class
			// order shown in these labels: Captain, Pilot, Scientist, Weapons, Engineer.
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.JumpsCompletedPerClass[0], info, setIsAvailableAutomatically, PLLocalize.Localize("jumps completed as Captain"));
			break;
		case UnlockMethod.JUMPS_COMPLETED_AS_PILOT:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.JumpsCompletedPerClass[1], info, setIsAvailableAutomatically, PLLocalize.Localize("jumps completed as Pilot"));
			break;
		case UnlockMethod.JUMPS_COMPLETED_AS_SCI:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.JumpsCompletedPerClass[2], info, setIsAvailableAutomatically, PLLocalize.Localize("jumps completed as Scientist"));
			break;
		case UnlockMethod.JUMPS_COMPLETED_AS_WPNS:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.JumpsCompletedPerClass[3], info, setIsAvailableAutomatically, PLLocalize.Localize("jumps completed as Weapons Spec."));
			break;
		case UnlockMethod.JUMPS_COMPLETED_AS_ENG:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.JumpsCompletedPerClass[4], info, setIsAvailableAutomatically, PLLocalize.Localize("jumps completed as Engineer"));
			break;
		case UnlockMethod.BLIND_JUMPS_COMPLETED:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.BlindJumpsCompleted, info, setIsAvailableAutomatically, PLLocalize.Localize("blind jumps completed"));
			break;
		case UnlockMethod.LEVELS_EARNED:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.LevelsEarned, info, setIsAvailableAutomatically, PLLocalize.Localize("levels earned"));
			break;
		case UnlockMethod.LEVELS_EARNED_AS_CAP:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.LevelsEarnedPerClass[0], info, setIsAvailableAutomatically, PLLocalize.Localize("levels earned as Captain"));
			break;
		case UnlockMethod.LEVELS_EARNED_AS_PILOT:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.LevelsEarnedPerClass[1], info, setIsAvailableAutomatically, PLLocalize.Localize("levels earned as Pilot"));
			break;
		case UnlockMethod.LEVELS_EARNED_AS_SCI:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.LevelsEarnedPerClass[2], info, setIsAvailableAutomatically, PLLocalize.Localize("levels earned as Scientist"));
			break;
		case UnlockMethod.LEVELS_EARNED_AS_WPNS:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.LevelsEarnedPerClass[3], info, setIsAvailableAutomatically, PLLocalize.Localize("levels earned as Weapons Spec."));
			break;
		case UnlockMethod.LEVELS_EARNED_AS_ENG:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.LevelsEarnedPerClass[4], info, setIsAvailableAutomatically, PLLocalize.Localize("levels earned as Engineer"));
			break;
		case UnlockMethod.CREW_DEATHS:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.CrewDeathsTotal, info, setIsAvailableAutomatically, PLLocalize.Localize("crew deaths"));
			break;
		// Yes/no unlock with no count: the text shows only the Locked or Unlocked state and the
		// description.
		case UnlockMethod.FB_CAMPAIGN_COMPLETED:
			if (PLGameProgressManager.Instance.IsFBCampaignCompleted())
			{
				if (setIsAvailableAutomatically)
				{
					info.Data.IsAvailable = true;
				}
				text = "<color=#" + "ffff00" + "ff>" + PLLocalize.Localize("Unlocked") + "</color>" + "\n" + PLLocalize.Localize(info.Description);
			}
			else
			{
				if (setIsAvailableAutomatically)
				{
					info.Data.IsAvailable = false;
				}
				text = "<color=#" + "ff0000" + "ff>" + PLLocalize.Localize("Locked") + "</color>" + "\n" + PLLocalize.Localize(info.Description);
			}
			break;
		case UnlockMethod.BISCUITS_SOLD_INDIVIDUAL:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.BiscuitsSoldIndividualTotal, info, setIsAvailableAutomatically, PLLocalize.Localize("biscuits sold"));
			break;
		case UnlockMethod.MISSIONS_COMPLETED:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.MissionsCompleted, info, setIsAvailableAutomatically, PLLocalize.Localize("missions completed"));
			break;
		case UnlockMethod.MISSION_OF_ID_COMPLETED:
			// Here UnlockMethodAmtRequired holds a mission ID, cast to int, instead of an amount.
			if (PLGameProgressManager.Instance.IsMissionOfIDCompleted((int)info.UnlockMethodAmtRequired))
			{
				if (setIsAvailableAutomatically)
				{
					info.Data.IsAvailable = true;
				}
				text = "<color=#" + "ffff00" + "ff>" + PLLocalize.Localize("Unlocked") + "</color>" + "\n" + PLLocalize.Localize(info.Description);
			}
			else
			{
				if (setIsAvailableAutomatically)
				{
					info.Data.IsAvailable = false;
				}
				text = "<color=#" + "ff0000" + "ff>" + PLLocalize.Localize("Locked") + "</color>" + "\n" + PLLocalize.Localize(info.Description);
			}
			break;
		case UnlockMethod.RACE_OF_ID_WON:
			// UnlockMethodAmtRequired is a bit index into RacesWonBitfield; for example, a value
			// of 3 tests mask 1 << 3 = 8, so the race counts as won only when that bit is set.
			if ((PLGameProgressManager.Instance.RacesWonBitfield & (1 << (int)info.UnlockMethodAmtRequired)) != 0)
			{
				if (setIsAvailableAutomatically)
				{
					info.Data.IsAvailable = true;
				}
				text = "<color=#" + "ffff00" + "ff>" + PLLocalize.Localize("Unlocked") + "</color>" + "\n" + PLLocalize.Localize(info.Description);
			}
			else
			{
				if (setIsAvailableAutomatically)
				{
					info.Data.IsAvailable = false;
				}
				text = "<color=#" + "ff0000" + "ff>" + PLLocalize.Localize("Locked") + "</color>" + "\n" + PLLocalize.Localize(info.Description);
			}
			break;
		// LevelsEarnedPerFaction indices do not follow case order: CU is 0, AOG is 1, WD is 2, FB
		// is 3 and PT is 4.
		case UnlockMethod.LEVELS_EARNED_AS_CU:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.LevelsEarnedPerFaction[0], info, setIsAvailableAutomatically, PLLocalize.Localize("levels earned with Colonial Union"));
			break;
		case UnlockMethod.LEVELS_EARNED_AS_WD:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.LevelsEarnedPerFaction[2], info, setIsAvailableAutomatically, PLLocalize.Localize("levels earned with WD Corp"));
			break;
		case UnlockMethod.LEVELS_EARNED_AS_AOG:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.LevelsEarnedPerFaction[1], info, setIsAvailableAutomatically, PLLocalize.Localize("levels earned with A.O.G."));
			break;
		case UnlockMethod.LEVELS_EARNED_AS_FB:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.LevelsEarnedPerFaction[3], info, setIsAvailableAutomatically, PLLocalize.Localize("levels earned with Fluffy Biscuit"));
			break;
		case UnlockMethod.LEVELS_EARNED_AS_PT:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.LevelsEarnedPerFaction[4], info, setIsAvailableAutomatically, PLLocalize.Localize("levels earned with Polytechnic"));
			break;
		case UnlockMethod.ENEMY_SHIPS_DESTROYED:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.EnemyShipsDestroyed, info, setIsAvailableAutomatically, PLLocalize.Localize("enemy ships destroyed"));
			break;
		case UnlockMethod.TALENTS_UNLOCKED:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.TalentsUnlocked, info, setIsAvailableAutomatically, PLLocalize.Localize("talents unlocked"));
			break;
		case UnlockMethod.CREDITS_EARNED:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.CreditsEarned, info, setIsAvailableAutomatically, PLLocalize.Localize("credits earned"));
			break;
		case UnlockMethod.CREDITS_SPENT:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.CreditsSpent, info, setIsAvailableAutomatically, PLLocalize.Localize("credits spent"));
			break;
		case UnlockMethod.DAMAGE_DEALT_PAWN:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.DamageDealt_Pawn, info, setIsAvailableAutomatically, PLLocalize.Localize("pawn damage dealt"));
			break;
		case UnlockMethod.DAMAGE_TAKEN_PAWN:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.DamageTaken_Pawn, info, setIsAvailableAutomatically, PLLocalize.Localize("pawn damage taken"));
			break;
		case UnlockMethod.DAMAGE_DEALT_SHIP:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.DamageDealt_Ship, info, setIsAvailableAutomatically, PLLocalize.Localize("ship damage dealt"));
			break;
		case UnlockMethod.DAMAGE_TAKEN_SHIP:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.DamageTaken_Ship, info, setIsAvailableAutomatically, PLLocalize.Localize("ship damage taken"));
			break;
		case UnlockMethod.SHOTS_FIRED:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.ShotsFired, info, setIsAvailableAutomatically, PLLocalize.Localize("shots fired"));
			break;
		case UnlockMethod.SYSTEM_HEALTH_HEALED_AMT:
			// The float heal total is rounded to the nearest int, because BasicUnlockSetupString
			// takes an int count.
			text = BasicUnlockSetupString(Mathf.RoundToInt(PLGameProgressManager.Instance.SystemHealthHealed), info, setIsAvailableAutomatically, PLLocalize.Localize("system health healed"));
			break;
		case UnlockMethod.FOOTSTEPS_TAKEN:
			text = BasicUnlockSetupString(PLGameProgressManager.Instance.FootstepsTaken, info, setIsAvailableAutomatically, PLLocalize.Localize("footsteps taken"));
			break;
		case UnlockMethod.MAX_CHAOS_LEVEL_REACHED_IN_SINGLE_PAST_GAME:
			// The chaos level is cast to int, which truncates (for example, 4.9 counts as 4).
			text = BasicUnlockSetupString((int)PLGameProgressManager.Instance.MaxChaosLevelReached, info, setIsAvailableAutomatically, PLLocalize.Localize("max Chaos level reached"));
			break;
		// Any method not listed, including NONE, counts as unlocked outright and shows no
		// description.
		default:
			if (setIsAvailableAutomatically)
			{
				info.Data.IsAvailable = true;
			}
			text = "<color=#" + "ffff00" + "ff>" + PLLocalize.Localize("Unlocked") + "</color>";
			break;
		}
		// Posts a message only when this call turned the item from unavailable to available, not
		// on its first calculation (so a load does not flood the screen), and only while fewer
		// than three crew warnings are queued; when the queue is full, that unlock's message is
		// dropped.
		if (isAvailable != info.Data.IsAvailable && info.FirstProgressStringCalculated && info.Data.IsAvailable && PLInGameUI.Instance.CrewWarning_TimingInfos.Count < 3)
		{
			LastUnlockedItemMessageTime = Time.time;
			PLInGameUI.Instance.CrewWarning_TimingInfos.Add(new CrewWarningTimingInfo(info.Data.CosmeticName + " Unlocked!", Color.white));
			Debug.Log("Unlocked Message:    pt:" + info.PawnType + "  ct:" + info.CosmeticType + "  cid:" + info.CosmeticID);
		}
		// Marks the item so that later transitions can trigger the unlock message.
		info.FirstProgressStringCalculated = true;
		return text;
	}

	/// <summary>
	/// Compares a stat against UnlockMethodAmtRequired and builds the Locked or Unlocked text with
	/// a "current / required" line, using N0 grouping from the current culture. Example: 250 of
	/// 1000 jumps gives ProgressPercent 0.25 and "250 / 1,000 jumps completed" (with a comma
	/// separator in an English culture); 1200 of 1000 unlocks and displays "1,000 / 1,000", so an
	/// overshoot is never shown.
	/// </summary>
	private static string BasicUnlockSetupString(int currentAmt, UnlockInfo_Internal info, bool setIsAvailableAutomatically, string postString = "")
	{
		if (currentAmt >= info.UnlockMethodAmtRequired)
		{
			if (setIsAvailableAutomatically)
			{
				info.Data.IsAvailable = true;
			}
			info.Data.ProgressPercent = 1f;
			return "<color=#" + "ffff00" + "ff>" + PLLocalize.Localize("Unlocked") + "</color>" + "\n" + PLLocalize.Localize(info.Description) + "\n\n" + info.UnlockMethodAmtRequired.ToString("N0") + " / " + info.UnlockMethodAmtRequired.ToString("N0") + " " + postString;
		}
		if (setIsAvailableAutomatically)
		{
			info.Data.IsAvailable = false;
		}
		info.Data.ProgressPercent = (float)currentAmt / (float)info.UnlockMethodAmtRequired;
		return "<color=#" + "ff0000" + "ff>" + PLLocalize.Localize("Locked") + "</color>" + "\n" + PLLocalize.Localize(info.Description) + "\n\n" + currentAmt.ToString("N0") + " / " + info.UnlockMethodAmtRequired.ToString("N0") + " " + postString;
	}

	/// <summary>
	/// Returns the live list, not a copy; a later LoadFromFile swaps in a new list, so references
	/// taken earlier stop tracking the component.
	/// </summary>
	public List<UnlockInfo_Internal> GetUnlockInfo()
	{
		return UnlockInfo;
	}

	/// <summary>
	/// Scans only the authored list, not the fallback defaults, and returns a new list holding the
	/// same item objects. A criterion applies only when its match flag is true, so with both flags
	/// false every non-null entry is returned.
	/// </summary>
	public List<UnlockInfo_Internal> SLOW_GetCachedUnlockInfoWithProperties(int pawnType, int cosmeticType, bool matchPawnType, bool matchCosmeticType)
	{
		List<UnlockInfo_Internal> list = new List<UnlockInfo_Internal>();
		foreach (UnlockInfo_Internal item in UnlockInfo)
		{
			if (item != null)
			{
				bool flag = true;
				if (!(item.PawnType == pawnType) && matchPawnType)
				{
					flag = false;
				}
				if (!(item.CosmeticType == cosmeticType) && matchCosmeticType)
				{
					flag = false;
				}
				if (flag)
				{
					list.Add(item);
				}
			}
		}
		return list;
	}

	private void Start()
	{
		// Passes each authored name and description to PLLocalize, using the same English string
		// for both arguments; the returned ID is discarded.
		foreach (UnlockInfo_Internal item in UnlockInfo)
		{
			PLLocalize.Instance.GetMappedStringID_FromEnglish(item.Data.CosmeticName, item.Data.CosmeticName);
			PLLocalize.Instance.GetMappedStringID_FromEnglish(item.Description, item.Description);
		}
	}

	/// <summary>
	/// Recomputes one non-null item per frame, spreading the cost of a full refresh over as many
	/// frames as there are items.
	/// </summary>
	private IEnumerator SmoothForceClearUnlockInfo()
	{
		foreach (UnlockInfo_Internal unlockInfo in UnlockInfo)
		{
			if (unlockInfo != null)
			{
				unlockInfo.Data.ProgressString = CalculateProgressStringFromUnlockInfo(unlockInfo, true);
				yield return 0;
			}
		}
	}

	private void Update()
	{
		// About a 0.5% chance per frame; at 60 frames per second that starts a background refresh
		// roughly every 3.3 seconds on average.
		if (UnityEngine.Random.value < 0.005f)
		{
			StartCoroutine(SmoothForceClearUnlockInfo());
		}
		// Waits until progress has loaded from file, so the first full refresh uses real stats,
		// then runs it once synchronously.
		if (!initCompleted && PLGameProgressManager.Instance.LoadedFromFile)
		{
			initCompleted = true;
			ForceClearUnlockInfo();
		}
	}

	/// <summary>
	/// Writes the authored list to cosmeticData.bin, a relative path resolved against the process's
	/// current directory; FileMode.Create truncates any existing file, and the fallback defaults
	/// are not saved.
	/// </summary>
	public void SaveToFile()
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		Stream serializationStream = new FileStream("cosmeticData.bin", FileMode.Create, FileAccess.Write, FileShare.None);
		binaryFormatter.Serialize(serializationStream, UnlockInfo);
		serializationStream.Close();
	}

	/// <summary>
	/// Replaces UnlockInfo with the file's contents through CosmeticDataBinder. It does not
	/// recompute progress strings; ForceClearUnlockInfo or the periodic coroutine does that. A
	/// missing file or a rejected type throws before UnlockInfo is assigned, leaving the old list
	/// in place.
	/// </summary>
	public void LoadFromFile()
	{
		IFormatter formatter = new BinaryFormatter();
		formatter.Binder = new CosmeticDataBinder();
		Stream serializationStream = new FileStream("cosmeticData.bin", FileMode.Open, FileAccess.Read, FileShare.Read);
		UnlockInfo = (List<UnlockInfo_Internal>)formatter.Deserialize(serializationStream);
		serializationStream.Close();
	}

	/// <summary>
	/// Recomputes every non-null authored item's progress string in a single frame; the fallback
	/// defaults are not refreshed here.
	/// </summary>
	public void ForceClearUnlockInfo()
	{
		foreach (UnlockInfo_Internal item in UnlockInfo)
		{
			if (item != null)
			{
				item.Data.ProgressString = CalculateProgressStringFromUnlockInfo(item, true);
			}
		}
	}
}
