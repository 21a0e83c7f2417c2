/*
 * Plain data containers describe campaign content: actor types with dialogue trees, missions and
 * pickup missions with their requirements, rewards, sectors and ships, and actor-to-ship links.
 * RequirementData and ObjectiveData keep free-form string key/value maps, which are written with
 * an add-or-overwrite and read back with an empty-string fallback. LineData nodes form a dialogue
 * tree through ChildLines and ParentLineData. PassesRequirements runs each
 * LineRequirementData.Passes check in turn and then the one-time-line check, and GetRandomLine
 * picks a text option and runs it through ProcessDialogueString. Passes reads live state from
 * PLServer.Instance and PLEncounterManager.Instance, so its result depends on when it is called.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Root container; all four lists start empty rather than null.
/// </summary>
public class CampaignData
{
	public List<ActorTypeData> ActorTypes = new List<ActorTypeData>();
	public List<MissionData> MissionTypes = new List<MissionData>();
	public List<PickupMissionData> PickupMissionTypes = new List<PickupMissionData>();
	public List<ShipActorIDRel> ShipActorIDRelationships = new List<ShipActorIDRel>();
}
public class ShipActorIDRel
{
	public string ActorID;
	public EShipActorIDRelationshipType RelType;
	public EShipType ShipType;
	public string Param;
}
/// <summary>
/// Adds to MissionData requirement and reward lists for three phases (starting, success, failure)
/// and the sectors to spawn; every list starts empty.
/// </summary>
public class PickupMissionData : MissionData
{
	public float Rarity;
	public string LongRangeDialogueActorID;
	public string LongRangeDialogueDisplayName;
	public string LongRangeDialogueDisplayNameOriginal;
	public bool Hidden;
	public bool BlocksOtherPickupMissionStarts;
	public bool CanBeBlockedByOtherPickupMissions;
	public bool StartingRequirements_ALLMUSTMATCH;
	public bool SuccessRequirements_ALLMUSTMATCH;
	public bool FailureRequirements_ALLMUSTMATCH;
	public bool IsRepeatable;
	public bool CallOnStart;
	public bool CallOnFailure;
	public bool CallOnSuccess;
	
	public List<RequirementData> StartingRequirements = new List<RequirementData>();
	public List<RequirementData> SuccessRequirements = new List<RequirementData>();
	public List<RequirementData> FailureRequirements = new List<RequirementData>();

	public List<RewardData> StartingRewards = new List<RewardData>();
	public List<RewardData> SuccessRewards = new List<RewardData>();
	public List<RewardData> FailureRewards = new List<RewardData>();
	
	public List<PickupSectorData> Sectors = new List<PickupSectorData>();
}
public class MissionData
{
	public string Name;
	public string OriginalName;
	public string Desc;
	public string OriginalDesc;
	public int MissionID;
	public int RecMinLevel;
	public int RecMaxLevel;
	public int ChaosModifier;
	public int Reward_Credits;
	public int Reward_XP;
	
	/// <summary>
	/// Starts at -1, unlike the other ints here, which start at 0.
	/// </summary>
	public int RecCrewLevel = -1;
	
	/// <summary>
	/// Both arrays have exactly five entries, all zero at first; any index outside 0..4 throws.
	/// </summary>
	public int[] FactionRepModifier = new int[5];
	public int[] FactionStrModifier = new int[5];
	public List<ObjectiveData> Objectives = new List<ObjectiveData>();
	
	public bool CanBeAbandonedByPlayers;
}
public class RequirementData
{
	public int ReqType;

	/// <summary>
	/// The Data setter swaps in the caller's dictionary by reference, so later upserts change that
	/// same object.
	/// </summary>
	private Dictionary<string, string> m_Data = new Dictionary<string, string>();

	public Dictionary<string, string> Data
	{
		get { return m_Data; }
		set { m_Data = value; }
	}
	/// <summary>
	/// Checks for the key first because Dictionary.Add throws on a duplicate key; with the check, a
	/// repeated key simply overwrites its old value.
	/// </summary>
	public void UpdateDataMapEntry(string key, string value)
	{
		if (m_Data.ContainsKey(key))
		{
			m_Data[key] = value;
		}
		else
		{
			m_Data.Add(key, value);
		}
	}
	/// <summary>
	/// A missing key and a stored empty string both come back as "", so callers can't tell them
	/// apart here.
	/// </summary>
	public string GetValueFromKey(string key)
	{
		if (m_Data.ContainsKey(key))
		{
			return m_Data[key];
		}
		else
		{
			return "";
		}
	}
}
public class RewardData
{
	public int RwdType;
	public int RewardAmount;
	public int RewardDataA;
	public int RewardDataB;
	public string RewardDataC;
	public float RewardDataD;
}
public class PickupSectorData
{
	public int SectorType;
	public float Distance;
	public bool SpawnRegularShipsToo;
	public int FactionID;
	public string Name;
	public bool UniqueType;
	
	public List<PickupShipData> Ships = new List<PickupShipData>();
}
public class PickupShipData
{
	public string Name;
	public int ShipType;
	public int FactionID;
	public int CreditsToDrop;
	public bool DropDefaultCredits;
	public string DialogueActorID;
	public bool ImmediatelyStartDialogue;
	public bool RandomizeName;
	public bool ForceHostileAgainstPlayerShip;
	public bool ForceHostileAgainstAll;
	public string ForceHostileAgainstName;
	public bool Flagged;
	
	public float StartingHullPercent = 1.0f;
	public float StartingShldPercent = 1.0f;
	
	public List<ComponentOverrideData> AllComponentOverrides = new List<ComponentOverrideData>();
	
	/// <summary>
	/// Five slots that start as null; readers must allow for empty entries.
	/// </summary>
	public CrewMemberInfoData[] AllCMIDs = new CrewMemberInfoData[5];
}
public class ComponentOverrideData
{
	public bool ReplaceExistingComp;
	public int CompTypeToReplace;
	public int CompSubTypeToReplace;
	public int SlotNumberToReplace;

	public int CompType;
	public int CompSubType;
	public int CompLevel;
	public bool IsCargo;
}
public class CrewMemberInfoData
{
	public string Name;
	public float Difficulty;
	public int SpecialItemType;
	public int SpecialItemSubtype;
	public int SpecialItemLevel;
}
public class ObjectiveData
{
	public int ObjType;
	
	private Dictionary<string, string> m_Data = new Dictionary<string, string>();
	
	public Dictionary<string, string> Data
	{
		get { return m_Data; }
		set { m_Data = value; }
	}
	public void UpdateDataMapEntry(string key, string value)
	{
		if (m_Data.ContainsKey(key))
		{
			m_Data[key] = value;
		}
		else
		{
			m_Data.Add(key, value);
		}
	}
	/// <summary>
	/// Unlike GetValueFromKey, this tells a missing key apart from one stored with an empty value.
	/// </summary>
	public bool HasValueForKey(string key)
	{
		return m_Data.ContainsKey(key);
	}
	public string GetValueFromKey(string key)
	{
		if (m_Data.ContainsKey(key))
		{
			return m_Data[key];
		}
		else
		{
			return "";
		}
	}
}
public class ActorTypeData
{
	public string Name;
	public bool HostileByDefault;
	public bool CloseCommsIfWarpDriveCharging;
	public bool HailOnStart;
	public bool ShipIsFlagged;
	public List<LineData> OpeningLines = new List<LineData>();
}
public class LineActionData
{
	public string Type;
	public string Parameter;
}
/// <summary>
/// Type holds a numeric code as a string ("0" to "37"); Parameter is usually parsed as an int, but
/// some codes use it raw or ignore it.
/// </summary>
public class LineRequirementData
{
	public string Type;
	public string Parameter;

	/// <summary>
	/// Returns true when no server instance exists. Otherwise it returns the result of the matching
	/// case, and false for an unknown Type or any case whose guard fails and breaks out.
	/// </summary>
	public bool Passes(
		PLDialogueActorInstance dai,
		PLPersistantShipInfo optionalPSIContext,  
		PLFluffyRankingUI optionalFluffyRankingUI)
	{
		int intParam;
		bool bGoodParam = true;

		// A non-numeric Parameter such as "" or "abc" clears bGoodParam, so every case that
		// requires it fails. Codes 21 and 22 read the raw string, and 31 treats "" specially.
		if (!int.TryParse(Parameter, out intParam))
		{
			intParam = -1;
			bGoodParam = false;
		}
		if(PLServer.Instance != null)
		{
			switch(Type)
			{
			case "0": // crew level at least
				return bGoodParam && 
							PLServer.Instance.CurrentCrewLevel >= intParam;
			case "1": // crew level at most
				return bGoodParam && 
							PLServer.Instance.CurrentCrewLevel <= intParam;
			// Faction index used by these cases: crew 0, milo 1, gti 2, merc 3, xeno 4, so cases
			// 6/7 read index 3 and cases 8/9 read index 2.
			case "2": // crew rep at least
				return bGoodParam && 
							PLServer.Instance.RepLevels[0] >= intParam;
			case "3": // crew rep at most
				return bGoodParam && 
							PLServer.Instance.RepLevels[0] <= intParam;
			case "4": // milo rep at least
				return bGoodParam && 
							PLServer.Instance.RepLevels[1] >= intParam;
			case "5": // milo rep at most
				return bGoodParam && 
							PLServer.Instance.RepLevels[1] <= intParam;
			case "6": // merc rep at least
				return bGoodParam && 
							PLServer.Instance.RepLevels[3] >= intParam;
			case "7": // merc rep at most
				return bGoodParam && 
							PLServer.Instance.RepLevels[3] <= intParam;
			case "8": // gti rep at least
				return bGoodParam && 
							PLServer.Instance.RepLevels[2] >= intParam;
			case "9": // gti rep at most
				return bGoodParam && 
							PLServer.Instance.RepLevels[2] <= intParam;
			case "10": // xeno rep at least
				return bGoodParam && 
							PLServer.Instance.RepLevels[4] >= intParam;
			case "11": // xeno rep at most
				return bGoodParam && 
							PLServer.Instance.RepLevels[4] <= intParam;
			case "12": // mission not started
				return bGoodParam && 
							PLServer.Instance.HasYetToStartMissionWithID(intParam);
			case "13": // mission complete
				return bGoodParam && 
							PLServer.Instance.HasCompletedMissionWithID(intParam);
			case "14": // mission active
				return bGoodParam && 
							PLServer.Instance.HasActiveMissionWithID(intParam);
			case "15": // mission ready to turn in
				return bGoodParam && 
							PLServer.Instance.IsMissionWithIDReadyToTurnIn(intParam);
			case "16": // chaos at least
				// ChaosLevel is cast to float before it is compared with the int parameter.
				return bGoodParam &&
							(float)PLServer.Instance.ChaosLevel >= intParam;
			case "17": // chaos at most
				return bGoodParam &&
							(float)PLServer.Instance.ChaosLevel <= intParam;
			case "18": // mission failed
				return bGoodParam &&
							PLServer.Instance.HasFailedMissionWithID(intParam);
			case "19": // in faction that matches param
				return bGoodParam && 
							(int)PLServer.Instance.CrewFactionID == intParam;
			case "20": // not in faction that matches param
				return bGoodParam && 
							(int)PLServer.Instance.CrewFactionID != intParam;
			case "21": // objective ID is completed
				// Uses the raw Parameter string, so bGoodParam does not matter here; code 22
				// passes for any ID that is not reported complete.
				return PLMissionObjective.IDIsCompleted(Parameter);
			case "22": // objective ID is not completed
				return !PLMissionObjective.IDIsCompleted(Parameter);
			// With no actor instance or no PDA, the case falls to break, so both 23 and 24 fail.
			case "23": // the other ship is hostile to player
				if(dai != null &&
				   dai.GetPDA() != null)
				{
					return dai.GetPDA().Hostile;
				}
				break;
			case "24": // the other ship is NOT hostile to player
				if(dai != null &&
				   dai.GetPDA() != null)
				{
					return !dai.GetPDA().Hostile;
				}
				break;
			case "25": // is in faction param
				// Since bGoodParam is required, -1 here can only come from a literal "-1". For
				// example, Parameter "-1" passes for a flagged player ship even when its FactionID
				// differs.
				if(PLEncounterManager.Instance.PlayerShip != null && bGoodParam)
				{
					if(PLEncounterManager.Instance.PlayerShip.FactionID == intParam)
					{
						return true;
					}
					else if(PLEncounterManager.Instance.PlayerShip.IsFlagged && intParam == -1)
					{
						return true;
					}
				}
				break;
			// With Parameter "-1", an unflagged ship passes. In every other case the ship passes
			// when its FactionID differs from the parameter.
			case "26": // is not in faction param
				if(PLEncounterManager.Instance.PlayerShip != null && bGoodParam)
				{
					if(!PLEncounterManager.Instance.PlayerShip.IsFlagged && intParam == -1)
					{
						return true;
					}
					else if(PLEncounterManager.Instance.PlayerShip.FactionID != intParam)
					{
						return true;
					}
				}
				break;
			case "27": // credits greater than
				// 27 is strictly greater and 28 is less-or-equal, so they split cleanly. For
				// example, with 500 credits and parameter 500, 27 fails and 28 passes.
				if(PLServer.Instance != null && bGoodParam &&
				   PLServer.Instance.CurrentCrewCredits > intParam)
				{
					return true;
				}
				break;
			case "28": // credits less than or equal to
				if(PLServer.Instance != null && bGoodParam &&
				   PLServer.Instance.CurrentCrewCredits <= intParam)
				{
					return true;
				}
				break;
			case "29": // is flagged
				if(PLEncounterManager.Instance.PlayerShip != null)
				{
					return PLEncounterManager.Instance.PlayerShip.IsFlagged;
				}
				break;
			case "30": // is NOT flagged
				if(PLEncounterManager.Instance.PlayerShip != null)
				{
					return !PLEncounterManager.Instance.PlayerShip.IsFlagged;
				}
				break;
			case "31": // fb crate supply greater than
				if(PLEncounterManager.Instance.PlayerShip != null)
				{
					// An empty Parameter means "any crates" (> 0). A number means supply >= that
					// number, inclusive. Any other text fails.
					if(Parameter == "")
					{
						return PLEncounterManager.Instance.PlayerShip.FBCrateSupply > 0;
					}
					else if(bGoodParam)
					{
						return PLEncounterManager.Instance.PlayerShip.FBCrateSupply >= intParam;
					}
				}
				break;
			case "32": // fb crate supply zero
				if(PLEncounterManager.Instance.PlayerShip != null)
				{
					return PLEncounterManager.Instance.PlayerShip.FBCrateSupply == 0;
				}
				break;
			// Needs the context to be an FB rival and a ranking UI to be supplied. The position is
			// zero-based, so with 10 rivals, index 1 gives 0.1, which is less than parameter 20
			// (0.2), so it passes.
			case "33": // fb rival in first X% of list
				if(optionalPSIContext != null && bGoodParam)
				{
					PLPersistantShipInfo_FBRival fbRival = optionalPSIContext as PLPersistantShipInfo_FBRival;
					if(fbRival != null && optionalFluffyRankingUI != null)
					{
						List<PLPersistantShipInfo_FBRival> aPSIs = optionalFluffyRankingUI.GetSortedFBRivalList();
						int temp = aPSIs.IndexOf(fbRival);
						if(temp != -1)
						{
							float fPercentAsZeroToOne = (float)temp / (float)aPSIs.Count;
							float curVal = (float)intParam * 0.01f;
							return fPercentAsZeroToOne < curVal;
						}
					}
				}
				break;
			case "34": // fb rival in last X% of list
				if(optionalPSIContext != null && bGoodParam)
				{
					PLPersistantShipInfo_FBRival fbRival = optionalPSIContext as PLPersistantShipInfo_FBRival;
					if(fbRival != null && optionalFluffyRankingUI != null)
					{
						List<PLPersistantShipInfo_FBRival> aPSIs = optionalFluffyRankingUI.GetSortedFBRivalList();
						int temp = aPSIs.IndexOf(fbRival);
						if(temp != -1)
						{
							// Counts from the end: with 10 rivals, index 9 gives 0.1 and passes
							// for parameter 20, while index 8 gives exactly 0.2 and fails because
							// the test is strict.
							float fPercentAsZeroToOne = (float)(aPSIs.Count - temp) / (float)aPSIs.Count;
							float curVal = (float)intParam * 0.01f;
							return fPercentAsZeroToOne < curVal;
						}
					}
				}
				break;
			case "35": // race won
				if(bGoodParam && PLServer.Instance != null)
				{
					// Tests bit intParam; for example, parameter 3 tests mask 8. For an int, C#
					// masks the shift count to its low five bits, so parameter 35 also tests bit
					// 3.
					if((PLServer.Instance.RacesWonBitfield & (1 << intParam)) != 0)
					{
						return true;
					}
				}
				break;
			case "36": // race lost
				if(bGoodParam && PLServer.Instance != null)
				{
					// A race counts as lost only when its lost bit is set and its won bit is
					// clear; a race that is both won and lost fails here.
					if((PLServer.Instance.RacesLostBitfield & (1 << intParam)) != 0)
					{
						if((PLServer.Instance.RacesWonBitfield & (1 << intParam)) == 0)
						{
							return true;
						}
						else
						{
							return false;
						}
					}
				}
				break;
			case "37": // race started
				if(bGoodParam && PLServer.Instance != null)
				{
					if((PLServer.Instance.RacesStartedBitfield & (1 << intParam)) != 0)
					{
						return true;
					}
				}
				break;
			}
			// Reached by unknown type codes and by every guarded case whose guard did not return.
			return false;
		}
		return true;
	}
}
public class LineData
{
	public List<string> TextOptions = new List<string>();
	public List<LineData> ChildLines = new List<LineData>();
	public List<LineActionData> Actions = new List<LineActionData>();
	public List<LineRequirementData> Requirements = new List<LineRequirementData>();
	public string ScriptID;
	public ELineTag LineTag;
	public bool OneTimeLine;
	/// <summary>
	/// Back-reference to the parent node; ChildLines holds the forward links.
	/// </summary>
	public LineData ParentLineData;
	public bool IsPlayerLine;
	public int LineTimer;
	public int ID;

	/// <summary>
	/// Returns "LINE_UNAVAILABLE" when there are no options. The PLRand seed string is built only
	/// from this line's ID (repeated) and the actor's ActorName and DisplayName. dai is
	/// dereferenced without a null check.
	/// </summary>
	public string GetRandomLine(PLDialogueActorInstance dai)
	{
		if(TextOptions.Count > 0)
		{
			string strID = dai.GetIDOfLine(this).ToString();
			PLRand myRand = new PLRand(strID + strID +
				dai.ActorName + strID + strID +
				dai.DisplayName + strID + strID);
			// Maps the generated value onto the options by remainder; for example, 3 options and a
			// value of 10 pick index 1.
			int idx = myRand.Next() % TextOptions.Count;
			return ProcessDialogueString(dai, TextOptions[idx].ToString());
		}
		return "LINE_UNAVAILABLE";
	}
	public string ProcessDialogueString(PLDialogueActorInstance dai, string inText)
	{
		// Localizes first, so placeholders are replaced in the translated text.
		inText = PLLocalize.Localize(inText, false);

		if(dai != null &&
				dai.RelevantPINUnlock != null)
		{
			// The PIN is zero-padded to eight digits; for example, 1234 becomes "00001234".
			inText = inText.Replace("[[PIN_CODE]]", dai.RelevantPINUnlock.GetPIN().ToString("00000000"));
		}
		
		//get parameter
		string startFind = "[___[";
		string endFind = "]___]";
		
		int startIndex = inText.IndexOf(startFind);
		while(startIndex != -1)
		{
			int endIndex = inText.IndexOf(endFind, startIndex);
			if(endIndex != -1)
			{
				string inputActionName = inText.Substring(startIndex + startFind.Length, endIndex - (startIndex + startFind.Length));
				// Enum.Parse throws on a name that is not a member, so an unknown name between the
				// markers raises an exception. It also accepts numeric strings, which IsDefined
				// then filters out.
				object enumVal = Enum.Parse(typeof(PLInputBase.EInputActionName), inputActionName);
				if(Enum.IsDefined(typeof(PLInputBase.EInputActionName), enumVal))
				{
					string fullVariable = startFind + inputActionName + endFind;
					// Replace swaps every copy of this token in one step.
					inText = inText.Replace(fullVariable, "[" + PLInput.Instance.GetPrimaryKeyStringForAction((PLInputBase.EInputActionName)enumVal, true) + "]");
				}
			}
			// Resumes one past the last match. A token with no end marker is left as it is, and
			// the search continues after it.
			startIndex = inText.IndexOf(startFind, startIndex + 1); // do again, in case multiple exist
		}
		return inText;
	}
	/// <summary>
	/// All requirements must pass, null entries are skipped, and an empty list passes. A one-time
	/// line then fails once the PDA reports it has already been shown.
	/// </summary>
	public bool PassesRequirements(PLDialogueActorInstance dai,
		PLPersistantShipInfo optionalPSIContext = null,
		PLFluffyRankingUI optionalFluffyRankingUI = null)
	{
		foreach(LineRequirementData lrd in Requirements)
		{
			if(lrd != null && !lrd.Passes(dai, optionalPSIContext, optionalFluffyRankingUI))
			{
				return false;
			}
		}
		if(OneTimeLine && dai != null && dai.GetPDA() != null && dai.GetPDA().HasDisplayedLineOfID(dai.GetIDOfLine(this)))
		{
			return false;
		}
		return true;
	}
}
