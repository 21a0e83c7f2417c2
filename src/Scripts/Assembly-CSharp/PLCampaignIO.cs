/*
 * Loads campaign content from an XML file into a CampaignData object and answers lookups against
 * it. A MonoBehaviour singleton publishes itself in Awake, then runs ReadCampaign two frames after
 * Start. ReadCampaign prefers default_campaign.xml in the working directory and falls back to a
 * bundled Resources text asset. It walks the root's children and turns actorType, rel,
 * pickupmission and mission elements into data objects through a family of Import helpers, which
 * recurse into sectors, ships, components, rewards, requirements, objectives and nested dialogue
 * lines. Query methods such as GetActorTypeData, GetMissionOfTypeID and
 * GetRandomActorIDForShipType then scan the lists built by the last ReadCampaign call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

public class PLCampaignIO : MonoBehaviour
{
	/// <summary>
	/// Instance is overwritten by whichever component wakes last, so other code reaches the loaded
	/// data through this static field and expects one PLCampaignIO per scene.
	/// </summary>
	private void Awake()
	{
		PLCampaignIO.Instance = this;
	}

	private void Start()
	{
		base.StartCoroutine(this.LateReadCampaign());
	}

	/// <summary>
	/// The two yielded frames place the read after the first Start calls of other components. That
	/// gives singletons such as PLLocalize.Instance time to set themselves up, since the parser
	/// checks it before registering strings. Until the read runs, queries see the CampaignData
	/// created by the field initializer.
	/// </summary>
	private IEnumerator LateReadCampaign()
	{
		yield return 0;
		yield return 0;
		this.ReadCampaign();
		yield break;
	}

	/// <summary>
	/// Fuzzy lookup that lowercases both strings and keeps the mission whose Name has the smallest
	/// Levenshtein distance to id. Because the comparison is strict, ties keep the earliest
	/// candidate. For example, with names "Escort" and "Escorts" and id "escort", the distances are
	/// 0 and 1, so "Escort" is picked. Returns 0 when both lists are empty.
	/// </summary>
	public int GetMissionIDFromName(string id)
	{
		int result = 0;
		int bestDistance = int.MaxValue;
		foreach (MissionData missionData in this.m_CampaignData.MissionTypes)
		{
			int distance = PLNetworkManager.ComputeLevenshteinDistance(missionData.Name.ToLowerInvariant(), id.ToLowerInvariant());
			if (distance < bestDistance)
			{
				bestDistance = distance;
				result = missionData.MissionID;
			}
		}
		foreach (PickupMissionData pickupMissionData in this.m_CampaignData.PickupMissionTypes)
		{
			int distance = PLNetworkManager.ComputeLevenshteinDistance(pickupMissionData.Name.ToLowerInvariant(), id.ToLowerInvariant());
			if (distance < bestDistance)
			{
				bestDistance = distance;
				result = pickupMissionData.MissionID;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the live list rather than a copy. It holds plain and pickup missions in document
	/// order. A later ReadCampaign replaces the whole CampaignData, so callers keep holding the old
	/// list.
	/// </summary>
	public List<MissionData> GetAllMissionData()
	{
		return this.m_CampaignData.MissionTypes;
	}

	/// <summary>
	/// Live list of pickup missions only, already sorted by SortPickupMissionByRarity at the end of
	/// ReadCampaign.
	/// </summary>
	public List<PickupMissionData> GetAllPickupMissionData()
	{
		return this.m_CampaignData.PickupMissionTypes;
	}

	public void ReadCampaign()
	{
		// A fresh CampaignData on each call means a re-read replaces earlier content instead of
		// adding to it. lineCounter is reset so the logged count covers this read alone.
		this.m_CampaignData = new CampaignData();
		this.lineCounter = 0;
		this.xmlDoc = new XmlDocument();
		string name = "default_campaign.xml";
		this.xmlDoc = new XmlDocument();
		// A null resolver stops the XmlDocument from fetching external entities or DTDs that the
		// file references.
		this.xmlDoc.XmlResolver = null;
		// A loose file on disk wins over the bundled asset whenever it exists. The relative name
		// resolves against the process working directory.
		if (File.Exists(name))
		{
			try
			{
				// Only FileNotFoundException is caught, which covers the file disappearing after
				// the Exists check. On that path the document stays empty and the asset fallback
				// is not tried.
				this.xmlDoc.Load(name);
			}
			catch (FileNotFoundException)
			{
			}
		}
		else
		{
			// Resources.Load takes the asset path without an extension. A missing asset leaves the
			// document empty, so nothing is parsed.
			TextAsset textAsset = Resources.Load("default_campaign") as TextAsset;
			if (textAsset != null)
			{
				if (textAsset.text != "")
				{
					this.xmlDoc.LoadXml(textAsset.text);
				}
				else
				{
					// When the asset's text is empty, its raw bytes are decoded with the platform
					// default encoding instead.
					string xml = Encoding.Default.GetString(textAsset.bytes);
					this.xmlDoc.LoadXml(xml);
				}
			}
		}
		// A document that never loaded has no DocumentElement, so nothing is added and only the
		// sort and the log below run.
		if (this.xmlDoc.DocumentElement != null)
		{
			// Only direct children of the root are examined. Unknown element names and unknown
			// attributes are skipped silently throughout the parser.
			foreach (XmlNode node in this.xmlDoc.DocumentElement.ChildNodes)
			{
				if (node.Name == "actorType")
				{
					ActorTypeData actorTypeData = new ActorTypeData();
					foreach (XmlAttribute attribute in node.Attributes)
					{
						if (attribute.Name == "name")
						{
							actorTypeData.Name = attribute.Value;
						}
						else if (attribute.Name == "hostilebydefault")
						{
							// Boolean attributes are true only for the exact lowercase string
							// "true"; values such as "True" or "1" read as false.
							actorTypeData.HostileByDefault = (attribute.Value == "true");
						}
						else if (attribute.Name == "hailonstart")
						{
							actorTypeData.HailOnStart = (attribute.Value == "true");
						}
						else if (attribute.Name == "shipisflagged")
						{
							actorTypeData.ShipIsFlagged = (attribute.Value == "true");
						}
						else if (attribute.Name == "closecommsifwarpdrivecharging")
						{
							actorTypeData.CloseCommsIfWarpDriveCharging = (attribute.Value == "true");
						}
					}
					foreach (XmlNode lineNode in node.ChildNodes)
					{
						if (lineNode.Name == "line")
						{
							// The actor is passed both as owner and as parentActor. This makes
							// each top-level line an opening line of this actor and lets nested
							// lines build localization keys from the actor's name.
							this.ImportLineXmlNode(null, lineNode, actorTypeData, actorTypeData);
						}
					}
					this.m_CampaignData.ActorTypes.Add(actorTypeData);
				}
				else if (node.Name == "rel")
				{
					ShipActorIDRel shipActorIDRel = new ShipActorIDRel();
					foreach (XmlAttribute attribute in node.Attributes)
					{
						if (attribute.Name == "ActorID")
						{
							shipActorIDRel.ActorID = attribute.Value;
						}
						else if (attribute.Name == "RelType")
						{
							// Enum values are stored as integers. int.Parse throws on a
							// non-numeric value, and the exception propagates out of ReadCampaign,
							// leaving m_CampaignData partly filled and the pickup list unsorted.
							shipActorIDRel.RelType = (EShipActorIDRelationshipType)int.Parse(attribute.Value, CultureInfo.InvariantCulture);
						}
						else if (attribute.Name == "ShipType")
						{
							shipActorIDRel.ShipType = (EShipType)int.Parse(attribute.Value, CultureInfo.InvariantCulture);
						}
						else if (attribute.Name == "Param")
						{
							shipActorIDRel.Param = attribute.Value;
						}
					}
					this.m_CampaignData.ShipActorIDRelationships.Add(shipActorIDRel);
				}
				else if (node.Name == "pickupmission")
				{
					PickupMissionData pickupMissionData = new PickupMissionData();
					foreach (XmlAttribute attribute in node.Attributes)
					{
						if (attribute.Name == "name")
						{
							pickupMissionData.Name = attribute.Value;
						}
						else if (attribute.Name == "OriginalName")
						{
							pickupMissionData.OriginalName = attribute.Value;
						}
						else if (attribute.Name == "id")
						{
							pickupMissionData.MissionID = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
						}
						else if (attribute.Name == "rarity")
						{
							// Rarity is the only pickup attribute with a guarded parse. A bad
							// value is logged, Rarity keeps its default, and the mission is still
							// imported.
							try
							{
								pickupMissionData.Rarity = float.Parse(attribute.Value, CultureInfo.InvariantCulture);
							}
							catch (Exception ex)
							{
								Debug.LogError("Exception parsing float: " + attribute.Name + "  " + ex.Message);
							}
						}
						else if (attribute.Name == "hidden")
						{
							pickupMissionData.Hidden = (attribute.Value == "true");
						}
						else if (attribute.Name == "blocksotherpickupmissionstarts")
						{
							pickupMissionData.BlocksOtherPickupMissionStarts = (attribute.Value == "true");
						}
						else if (attribute.Name == "CanBeBlockedByOtherPickupMissions")
						{
							pickupMissionData.CanBeBlockedByOtherPickupMissions = (attribute.Value == "true");
						}
						else if (attribute.Name == "longrangedialogueactorid")
						{
							pickupMissionData.LongRangeDialogueActorID = attribute.Value;
						}
						else if (attribute.Name == "longrangedialoguedisplayname")
						{
							pickupMissionData.LongRangeDialogueDisplayName = attribute.Value;
						}
						else if (attribute.Name == "original_longrangedialoguedisplayname")
						{
							pickupMissionData.LongRangeDialogueDisplayNameOriginal = attribute.Value;
						}
						else if (attribute.Name == "StartingRequirements_ALLMUSTMATCH")
						{
							pickupMissionData.StartingRequirements_ALLMUSTMATCH = (attribute.Value == "true");
						}
						else if (attribute.Name == "SuccessRequirements_ALLMUSTMATCH")
						{
							pickupMissionData.SuccessRequirements_ALLMUSTMATCH = (attribute.Value == "true");
						}
						else if (attribute.Name == "FailureRequirements_ALLMUSTMATCH")
						{
							pickupMissionData.FailureRequirements_ALLMUSTMATCH = (attribute.Value == "true");
						}
						else if (attribute.Name == "IsRepeatable")
						{
							pickupMissionData.IsRepeatable = (attribute.Value == "true");
						}
						else if (attribute.Name == "CallOnStart")
						{
							pickupMissionData.CallOnStart = (attribute.Value == "true");
						}
						else if (attribute.Name == "CallOnFailure")
						{
							pickupMissionData.CallOnFailure = (attribute.Value == "true");
						}
						else if (attribute.Name == "CallOnSuccess")
						{
							pickupMissionData.CallOnSuccess = (attribute.Value == "true");
						}
						else if (attribute.Name == "Desc")
						{
							pickupMissionData.Desc = attribute.Value;
						}
						else if (attribute.Name == "OriginalDesc")
						{
							pickupMissionData.OriginalDesc = attribute.Value;
						}
						else if (attribute.Name == "RecCrewLevel")
						{
							pickupMissionData.RecCrewLevel = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
						}
						else if (attribute.Name == "CanBeAbandonedByPlayers")
						{
							pickupMissionData.CanBeAbandonedByPlayers = (attribute.Value == "true");
						}
					}
					if (PLLocalize.Instance != null)
					{
						// Each of the three calls hands PLLocalize an English string and its
						// original form with an empty key. Any return value is dropped, so only
						// the call's effect inside PLLocalize matters. The calls are skipped while
						// PLLocalize.Instance is unset.
						PLLocalize.Instance.GetMappedStringID_FromEnglish(pickupMissionData.Name, pickupMissionData.OriginalName, "", LocalizationStringType.E_DIALOGUE);
					}
					if (PLLocalize.Instance != null)
					{
						PLLocalize.Instance.GetMappedStringID_FromEnglish(pickupMissionData.Desc, pickupMissionData.OriginalDesc, "", LocalizationStringType.E_DIALOGUE);
					}
					if (PLLocalize.Instance != null)
					{
						PLLocalize.Instance.GetMappedStringID_FromEnglish(pickupMissionData.LongRangeDialogueDisplayName, pickupMissionData.LongRangeDialogueDisplayNameOriginal, "", LocalizationStringType.E_DIALOGUE);
					}
					// Child elements fill the mission's collections. Repeated group elements
					// append to the same list, so two successrewards blocks are merged into one
					// list.
					foreach (XmlNode childNode in node.ChildNodes)
					{
						if (childNode.Name == "sectors")
						{
							foreach (XmlNode sectorNode in childNode.ChildNodes)
							{
								if (sectorNode.Name == "sector")
								{
									this.ImportSectorXmlNode(sectorNode, pickupMissionData);
								}
							}
						}
						else if (childNode.Name == "startingrewards")
						{
							foreach (XmlNode rewardNode in childNode.ChildNodes)
							{
								if (rewardNode.Name == "reward")
								{
									// The lists are passed by ref, but the helpers only add to
									// them, so the mission keeps the same list objects.
									this.ImportRewardXmlNode(rewardNode, ref pickupMissionData.StartingRewards);
								}
							}
						}
						else if (childNode.Name == "successrewards")
						{
							foreach (XmlNode rewardNode in childNode.ChildNodes)
							{
								if (rewardNode.Name == "reward")
								{
									this.ImportRewardXmlNode(rewardNode, ref pickupMissionData.SuccessRewards);
								}
							}
						}
						else if (childNode.Name == "failurerewards")
						{
							foreach (XmlNode rewardNode in childNode.ChildNodes)
							{
								if (rewardNode.Name == "reward")
								{
									this.ImportRewardXmlNode(rewardNode, ref pickupMissionData.FailureRewards);
								}
							}
						}
						else if (childNode.Name == "successrequirements")
						{
							foreach (XmlNode requirementNode in childNode.ChildNodes)
							{
								if (requirementNode.Name == "requirement")
								{
									this.ImportRequirementXmlNode(requirementNode, ref pickupMissionData.SuccessRequirements);
								}
							}
						}
						else if (childNode.Name == "failurerequirements")
						{
							foreach (XmlNode requirementNode in childNode.ChildNodes)
							{
								if (requirementNode.Name == "requirement")
								{
									this.ImportRequirementXmlNode(requirementNode, ref pickupMissionData.FailureRequirements);
								}
							}
						}
						else if (childNode.Name == "startingrequirements")
						{
							foreach (XmlNode requirementNode in childNode.ChildNodes)
							{
								if (requirementNode.Name == "requirement")
								{
									this.ImportRequirementXmlNode(requirementNode, ref pickupMissionData.StartingRequirements);
								}
							}
						}
						else if (childNode.Name == "objective")
						{
							// Objectives are direct children of pickupmission rather than being
							// grouped in a wrapper element.
							this.ImportObjectiveXmlNode(childNode, ref pickupMissionData.Objectives);
						}
					}
					// Each pickup mission goes into both lists as one shared object. Lookups by ID
					// or name over MissionTypes therefore also find it, and changes made through
					// either list show in the other.
					this.m_CampaignData.MissionTypes.Add(pickupMissionData);
					this.m_CampaignData.PickupMissionTypes.Add(pickupMissionData);
				}
				else if (node.Name == "mission")
				{
					MissionData missionData = new MissionData();
					foreach (XmlAttribute attribute in node.Attributes)
					{
						if (attribute.Name == "name")
						{
							missionData.Name = attribute.Value;
						}
						else if (attribute.Name == "OriginalName")
						{
							missionData.OriginalName = attribute.Value;
						}
						else if (attribute.Name == "id")
						{
							// Unlike the pickup parser, the int.Parse calls for plain missions use
							// the current culture rather than InvariantCulture.
							missionData.MissionID = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "Desc")
						{
							missionData.Desc = attribute.Value;
						}
						else if (attribute.Name == "OriginalDesc")
						{
							missionData.OriginalDesc = attribute.Value;
						}
						else if (attribute.Name == "ChaosModifier")
						{
							missionData.ChaosModifier = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "Reward_Credits")
						{
							missionData.Reward_Credits = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "Reward_XP")
						{
							missionData.Reward_XP = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "FactionRepModifier0")
						{
							// FactionRepModifier and FactionStrModifier are indexed 0 through 4
							// directly, so MissionData must supply arrays of at least five
							// entries.
							missionData.FactionRepModifier[0] = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "FactionRepModifier1")
						{
							missionData.FactionRepModifier[1] = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "FactionRepModifier2")
						{
							missionData.FactionRepModifier[2] = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "FactionRepModifier3")
						{
							missionData.FactionRepModifier[3] = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "FactionRepModifier4")
						{
							missionData.FactionRepModifier[4] = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "FactionStrModifier0")
						{
							missionData.FactionStrModifier[0] = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "FactionStrModifier1")
						{
							missionData.FactionStrModifier[1] = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "FactionStrModifier2")
						{
							missionData.FactionStrModifier[2] = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "FactionStrModifier3")
						{
							missionData.FactionStrModifier[3] = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "FactionStrModifier4")
						{
							missionData.FactionStrModifier[4] = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "RecCrewLevel")
						{
							missionData.RecCrewLevel = int.Parse(attribute.Value);
						}
						else if (attribute.Name == "CanBeAbandonedByPlayers")
						{
							missionData.CanBeAbandonedByPlayers = (attribute.Value == "true");
						}
					}
					if (PLLocalize.Instance != null)
					{
						PLLocalize.Instance.GetMappedStringID_FromEnglish(missionData.Name, missionData.OriginalName, "", LocalizationStringType.E_DIALOGUE);
					}
					if (PLLocalize.Instance != null)
					{
						PLLocalize.Instance.GetMappedStringID_FromEnglish(missionData.Desc, missionData.OriginalDesc, "", LocalizationStringType.E_DIALOGUE);
					}
					foreach (XmlNode childNode in node.ChildNodes)
					{
						if (childNode.Name == "objective")
						{
							this.ImportObjectiveXmlNode(childNode, ref missionData.Objectives);
						}
					}
					this.m_CampaignData.MissionTypes.Add(missionData);
				}
			}
		}
		// Only the pickup list is sorted; MissionTypes keeps document order. List.Sort is not
		// stable, but the comparer breaks ties all the way down to Name.
		this.m_CampaignData.PickupMissionTypes.Sort(new Comparison<PickupMissionData>(this.SortPickupMissionByRarity));
		// lineCounter now holds the number of non-blank dialogue option texts imported during this
		// read.
		Debug.Log("lineCounter: " + this.lineCounter.ToString());
	}

	/// <summary>
	/// Every key sorts descending because b is compared to a: higher Rarity first, then higher
	/// RecMinLevel, then higher Reward_Credits, then Name in reverse order. For example, rarities
	/// 0.5, 2.0 and 1.0 sort as 2.0, 1.0, 0.5. Equal rarities fall through to the next key.
	/// </summary>
	private int SortPickupMissionByRarity(PickupMissionData a, PickupMissionData b)
	{
		if (a.Rarity != b.Rarity)
		{
			return b.Rarity.CompareTo(a.Rarity);
		}
		if (a.RecMinLevel != b.RecMinLevel)
		{
			return b.RecMinLevel.CompareTo(a.RecMinLevel);
		}
		if (a.Reward_Credits != b.Reward_Credits)
		{
			return b.Reward_Credits.CompareTo(a.Reward_Credits);
		}
		return b.Name.CompareTo(a.Name);
	}

	/// <summary>
	/// Linear scan that returns the first actor whose Name matches exactly and case-sensitively, or
	/// null if none does. Null entries are skipped.
	/// </summary>
	public ActorTypeData GetActorTypeData(string inActorName)
	{
		foreach (ActorTypeData actorTypeData in this.m_CampaignData.ActorTypes)
		{
			if (actorTypeData != null && actorTypeData.Name == inActorName)
			{
				return actorTypeData;
			}
		}
		return null;
	}

	public List<ActorTypeData> GetAllActorTypes()
	{
		return this.m_CampaignData.ActorTypes;
	}

	/// <summary>
	/// Returns the first match by MissionID across plain and pickup missions. With duplicate IDs,
	/// the element earlier in the file wins; an unknown ID returns null.
	/// </summary>
	public MissionData GetMissionOfTypeID(int inID)
	{
		foreach (MissionData missionData in this.m_CampaignData.MissionTypes)
		{
			if (missionData != null && missionData.MissionID == inID)
			{
				return missionData;
			}
		}
		return null;
	}

	/// <summary>
	/// Decides whether a ship-to-actor relation applies to the current game state. NONE always
	/// passes. The four handled types parse Param as an integer, and an unparseable Param or any
	/// other type falls through to false.
	/// </summary>
	public bool ShipActorIDRelPassesRequirements(ShipActorIDRel rel)
	{
		if (rel.RelType == EShipActorIDRelationshipType.NONE)
		{
			return true;
		}
		EShipActorIDRelationshipType relType = rel.RelType;
		if (relType != EShipActorIDRelationshipType.PLAYERSHIP_FACTION)
		{
			if (relType != EShipActorIDRelationshipType.CREW_FACTION)
			{
				if (relType != EShipActorIDRelationshipType.SECTOR_FACTION)
				{
					// SECTOR_TYPE compares Param with the sector's VisualIndication cast to int.
					if (relType == EShipActorIDRelationshipType.SECTOR_TYPE)
					{
						int sectorType;
						if (int.TryParse(rel.Param, out sectorType))
						{
							PLSectorInfo sectorInfo = PLServer.GetCurrentSector();
							// While the ship is warping, the destination sector stands in for the
							// current one, so the relation is checked against where the ship is
							// headed. An unknown WarpTargetID keeps the current sector.
							if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp)
							{
								int warpTargetID = PLEncounterManager.Instance.PlayerShip.WarpTargetID;
								if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(warpTargetID))
								{
									sectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[warpTargetID];
								}
							}
							if (sectorInfo != null && (int)sectorInfo.VisualIndication == sectorType)
							{
								return true;
							}
						}
					}
				}
				else
				{
					int sectorFaction;
					if (int.TryParse(rel.Param, out sectorFaction))
					{
						PLSectorInfo sectorInfo = PLServer.GetCurrentSector();
						if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp)
						{
							int warpTargetID = PLEncounterManager.Instance.PlayerShip.WarpTargetID;
							if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(warpTargetID))
							{
								sectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[warpTargetID];
							}
						}
						// SECTOR_FACTION compares Param with the faction stored on the sector's
						// MySPI.
						if (sectorInfo != null && sectorInfo.MySPI.Faction == sectorFaction)
						{
							return true;
						}
					}
				}
			}
			else
			{
				int crewFaction;
				// CREW_FACTION needs no player ship; it matches the crew faction held by
				// PLServer.Instance.
				if (int.TryParse(rel.Param, out crewFaction) && (int)PLServer.Instance.CrewFactionID == crewFaction)
				{
					return true;
				}
			}
		}
		else
		{
			// PLAYERSHIP_FACTION fails when there is no player ship. A Param of -1 passes for a
			// flagged ship as well as for a ship whose FactionID is -1. For example, Param "-1"
			// with IsFlagged true returns true whatever the ship's faction.
			int shipFaction;
			if (PLEncounterManager.Instance.PlayerShip != null && int.TryParse(rel.Param, out shipFaction))
			{
				if (PLEncounterManager.Instance.PlayerShip.FactionID == shipFaction)
				{
					return true;
				}
				if (shipFaction == -1 && PLEncounterManager.Instance.PlayerShip.IsFlagged)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Collects every relation for this ship type whose actor exists and whose requirements pass,
	/// then picks one entry uniformly. An actor listed by two passing relations appears twice, so
	/// it is twice as likely to be chosen. The int overload of Random.Range excludes its upper
	/// bound, so the index stays within the list. Returns "" when nothing qualifies.
	/// </summary>
	public string GetRandomActorIDForShipType(EShipType inShipType)
	{
		List<string> list = new List<string>();
		foreach (ShipActorIDRel shipActorIDRel in this.m_CampaignData.ShipActorIDRelationships)
		{
			if (shipActorIDRel.ShipType == inShipType && this.GetActorTypeData(shipActorIDRel.ActorID) != null && this.ShipActorIDRelPassesRequirements(shipActorIDRel))
			{
				list.Add(shipActorIDRel.ActorID);
			}
		}
		if (list.Count > 0)
		{
			return list[UnityEngine.Random.Range(0, list.Count)];
		}
		return "";
	}

	/// <summary>
	/// Builds one sector from a sector element and its ship children, then appends it to the
	/// mission's Sectors. Integer fields throw on bad input, while Distance logs the error and
	/// keeps its default.
	/// </summary>
	private void ImportSectorXmlNode(XmlNode inNode, PickupMissionData inPickupMissionData)
	{
		PickupSectorData pickupSectorData = new PickupSectorData();
		foreach (XmlAttribute xmlAttribute in inNode.Attributes)
		{
			if (xmlAttribute.Name == "type")
			{
				pickupSectorData.SectorType = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "distance")
			{
				try
				{
					pickupSectorData.Distance = float.Parse(xmlAttribute.Value, CultureInfo.InvariantCulture);
				}
				catch (Exception ex)
				{
					Debug.LogError("Exception parsing float: " + xmlAttribute.Name + "  " + ex.Message);
				}
			}
			else if (xmlAttribute.Name == "factionID")
			{
				pickupSectorData.FactionID = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "name")
			{
				pickupSectorData.Name = xmlAttribute.Value;
			}
			else if (xmlAttribute.Name == "spawnregularshipstoo")
			{
				pickupSectorData.SpawnRegularShipsToo = (xmlAttribute.Value == "true");
			}
			else if (xmlAttribute.Name == "uniquetype")
			{
				pickupSectorData.UniqueType = (xmlAttribute.Value == "true");
			}
		}
		foreach (XmlNode xmlNode in inNode.ChildNodes)
		{
			if (xmlNode.Name == "ship")
			{
				this.ImportShipXmlNode(xmlNode, pickupSectorData);
			}
		}
		inPickupMissionData.Sectors.Add(pickupSectorData);
	}

	/// <summary>
	/// Reads one reward. dataC stays a string, dataD is a float parsed with InvariantCulture, and
	/// the other values are ints parsed with the current culture.
	/// </summary>
	private void ImportRewardXmlNode(XmlNode inNode, ref List<RewardData> inRwdList)
	{
		RewardData rewardData = new RewardData();
		foreach (XmlAttribute xmlAttribute in inNode.Attributes)
		{
			if (xmlAttribute.Name == "type")
			{
				rewardData.RwdType = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "amount")
			{
				rewardData.RewardAmount = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "dataA")
			{
				rewardData.RewardDataA = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "dataB")
			{
				rewardData.RewardDataB = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "dataC")
			{
				rewardData.RewardDataC = xmlAttribute.Value;
			}
			else if (xmlAttribute.Name == "dataD")
			{
				try
				{
					rewardData.RewardDataD = float.Parse(xmlAttribute.Value, CultureInfo.InvariantCulture);
				}
				catch (Exception ex)
				{
					Debug.LogError("Exception parsing float: " + xmlAttribute.Name + "  " + ex.Message);
				}
			}
		}
		inRwdList.Add(rewardData);
	}

	/// <summary>
	/// A requirement is a type number plus a key-value bag filled from its data children.
	/// </summary>
	private void ImportRequirementXmlNode(XmlNode inNode, ref List<RequirementData> reqList)
	{
		RequirementData requirementData = new RequirementData();
		foreach (XmlAttribute xmlAttribute in inNode.Attributes)
		{
			if (xmlAttribute.Name == "type")
			{
				requirementData.ReqType = int.Parse(xmlAttribute.Value);
			}
		}
		foreach (XmlNode xmlNode in inNode.ChildNodes)
		{
			if (xmlNode.Name == "data")
			{
				this.ImportDataXmlNode(xmlNode, requirementData.Data);
			}
		}
		reqList.Add(requirementData);
	}

	private void ImportShipXmlNode(XmlNode inNode, PickupSectorData inSectorData)
	{
		PickupShipData pickupShipData = new PickupShipData();
		foreach (XmlAttribute xmlAttribute in inNode.Attributes)
		{
			if (xmlAttribute.Name == "name")
			{
				pickupShipData.Name = xmlAttribute.Value;
			}
			else if (xmlAttribute.Name == "type")
			{
				pickupShipData.ShipType = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "faction")
			{
				pickupShipData.FactionID = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "forcehostile")
			{
				pickupShipData.ForceHostileAgainstPlayerShip = (xmlAttribute.Value == "true");
			}
			else if (xmlAttribute.Name == "forcehostileall")
			{
				pickupShipData.ForceHostileAgainstAll = (xmlAttribute.Value == "true");
			}
			else if (xmlAttribute.Name == "forcehostilename")
			{
				pickupShipData.ForceHostileAgainstName = xmlAttribute.Value;
			}
			else if (xmlAttribute.Name == "flagged")
			{
				pickupShipData.Flagged = (xmlAttribute.Value == "true");
			}
			else if (xmlAttribute.Name == "creditstodrop")
			{
				pickupShipData.CreditsToDrop = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "dropdefaultcredits")
			{
				pickupShipData.DropDefaultCredits = (xmlAttribute.Value == "true");
			}
			else if (xmlAttribute.Name == "immediatelystartdialogue")
			{
				pickupShipData.ImmediatelyStartDialogue = (xmlAttribute.Value == "true");
			}
			else if (xmlAttribute.Name == "randomizename")
			{
				pickupShipData.RandomizeName = (xmlAttribute.Value == "true");
			}
			else if (xmlAttribute.Name == "startinghullpercent")
			{
				try
				{
					// Percent values are scaled to fractions, so "75" becomes 0.75 and "150"
					// becomes 1.5; no clamping is applied.
					pickupShipData.StartingHullPercent = float.Parse(xmlAttribute.Value, CultureInfo.InvariantCulture) * 0.01f;
				}
				catch (Exception ex)
				{
					Debug.LogError("Exception parsing float: " + xmlAttribute.Name + "  " + ex.Message);
				}
			}
			else if (xmlAttribute.Name == "startingshieldspercent")
			{
				try
				{
					pickupShipData.StartingShldPercent = float.Parse(xmlAttribute.Value, CultureInfo.InvariantCulture) * 0.01f;
				}
				catch (Exception ex)
				{
					Debug.LogError("Exception parsing float: " + xmlAttribute.Name + "  " + ex.Message);
				}
			}
			else if (xmlAttribute.Name == "dialogueactorid")
			{
				pickupShipData.DialogueActorID = xmlAttribute.Value;
			}
		}
		foreach (XmlNode xmlNode in inNode.ChildNodes)
		{
			if (xmlNode.Name == "component")
			{
				this.ImportComponentXmlNode(xmlNode, pickupShipData);
			}
		}
		inSectorData.Ships.Add(pickupShipData);
	}

	/// <summary>
	/// Each component element becomes one override, appended to the ship's AllComponentOverrides in
	/// document order.
	/// </summary>
	private void ImportComponentXmlNode(XmlNode inNode, PickupShipData inShipData)
	{
		ComponentOverrideData componentOverrideData = new ComponentOverrideData();
		foreach (XmlAttribute xmlAttribute in inNode.Attributes)
		{
			if (xmlAttribute.Name == "ReplaceExistingComp")
			{
				componentOverrideData.ReplaceExistingComp = (xmlAttribute.Value == "true");
			}
			else if (xmlAttribute.Name == "CompTypeToReplace")
			{
				componentOverrideData.CompTypeToReplace = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "CompSubTypeToReplace")
			{
				componentOverrideData.CompSubTypeToReplace = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "SlotNumberToReplace")
			{
				componentOverrideData.SlotNumberToReplace = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "CompType")
			{
				componentOverrideData.CompType = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "CompSubType")
			{
				componentOverrideData.CompSubType = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "CompLevel")
			{
				componentOverrideData.CompLevel = int.Parse(xmlAttribute.Value);
			}
			else if (xmlAttribute.Name == "IsCargo")
			{
				componentOverrideData.IsCargo = (xmlAttribute.Value == "true");
			}
		}
		inShipData.AllComponentOverrides.Add(componentOverrideData);
	}

	/// <summary>
	/// A data element with a missing or empty key is dropped, and a missing value stores an empty
	/// string. When a key repeats, the later element overwrites the earlier value: key "count" with
	/// values "1" then "3" leaves "3".
	/// </summary>
	private void ImportDataXmlNode(XmlNode inNode, Dictionary<string, string> inData)
	{
		string key = "";
		string value = "";
		foreach (XmlAttribute xmlAttribute in inNode.Attributes)
		{
			if (xmlAttribute.Name == "key")
			{
				key = xmlAttribute.Value;
			}
			else if (xmlAttribute.Name == "value")
			{
				value = xmlAttribute.Value;
			}
		}
		if (key != "")
		{
			if (inData.ContainsKey(key))
			{
				inData[key] = value;
				return;
			}
			inData.Add(key, value);
		}
	}

	/// <summary>
	/// Same shape as a requirement: an integer type plus the key-value pairs from its data
	/// children.
	/// </summary>
	private void ImportObjectiveXmlNode(XmlNode inNode, ref List<ObjectiveData> inObjList)
	{
		ObjectiveData objectiveData = new ObjectiveData();
		foreach (XmlAttribute xmlAttribute in inNode.Attributes)
		{
			if (xmlAttribute.Name == "type")
			{
				objectiveData.ObjType = int.Parse(xmlAttribute.Value);
			}
		}
		foreach (XmlNode xmlNode in inNode.ChildNodes)
		{
			if (xmlNode.Name == "data")
			{
				this.ImportDataXmlNode(xmlNode, objectiveData.Data);
			}
		}
		inObjList.Add(objectiveData);
	}

	/// <summary>
	/// Type and param are kept as raw strings; no parsing of either happens here.
	/// </summary>
	private void ImportLineActionXmlNode(LineData inParentLineData, XmlNode inNode)
	{
		LineActionData lineActionData = new LineActionData();
		foreach (XmlAttribute xmlAttribute in inNode.Attributes)
		{
			if (xmlAttribute.Name == "type")
			{
				lineActionData.Type = xmlAttribute.Value;
			}
			else if (xmlAttribute.Name == "param")
			{
				lineActionData.Parameter = xmlAttribute.Value;
			}
		}
		inParentLineData.Actions.Add(lineActionData);
	}

	private void ImportLineRequirementXmlNode(LineData inParentLineData, XmlNode inNode)
	{
		LineRequirementData lineRequirementData = new LineRequirementData();
		foreach (XmlAttribute xmlAttribute in inNode.Attributes)
		{
			if (xmlAttribute.Name == "type")
			{
				lineRequirementData.Type = xmlAttribute.Value;
			}
			else if (xmlAttribute.Name == "param")
			{
				lineRequirementData.Parameter = xmlAttribute.Value;
			}
		}
		inParentLineData.Requirements.Add(lineRequirementData);
	}

	/// <summary>
	/// Builds one dialogue line and recurses into nested line elements, forming a tree whose
	/// speaker alternates by depth. inActorTypeData is non-null only at the top level, while
	/// parentActor is passed down unchanged so every depth can build localization keys.
	/// </summary>
	private void ImportLineXmlNode(LineData inParentLineData, XmlNode inNode, ActorTypeData inActorTypeData, ActorTypeData parentActor)
	{
		LineData lineData = new LineData();
		bool importLine = true;
		foreach (XmlNode childNode in inNode.ChildNodes)
		{
			// A line with any option whose trimmed text is TRADE is dropped together with all of
			// its nested lines, actions and requirements.
			if (childNode.Name == "option" && childNode.InnerText != null && childNode.InnerText.Trim() == "TRADE")
			{
				importLine = false;
				break;
			}
		}
		if (importLine)
		{
			// A nested line takes the opposite IsPlayerLine of its parent. An actor's opening line
			// (false) therefore has player replies (true), whose children are actor lines again. A
			// line with neither a parent line nor an actor is built but attached nowhere.
			if (inParentLineData != null)
			{
				lineData.ParentLineData = inParentLineData;
				inParentLineData.ChildLines.Add(lineData);
				lineData.IsPlayerLine = !inParentLineData.IsPlayerLine;
			}
			else if (inActorTypeData != null)
			{
				inActorTypeData.OpeningLines.Add(lineData);
				lineData.IsPlayerLine = false;
			}
			foreach (XmlNode childNode in inNode.ChildNodes)
			{
				if (childNode.Name == "line")
				{
					this.ImportLineXmlNode(lineData, childNode, null, parentActor);
				}
				else if (childNode.Name == "action")
				{
					this.ImportLineActionXmlNode(lineData, childNode);
				}
				else if (childNode.Name == "requirement")
				{
					this.ImportLineRequirementXmlNode(lineData, childNode);
				}
				else if (childNode.Name == "option")
				{
					// Only these exact blank forms are skipped. Other whitespace, such as a tab or
					// "\r\n", is kept as an option and counted.
					if (childNode.InnerText != null && childNode.InnerText != "" && childNode.InnerText != "\n" && childNode.InnerText != " ")
					{
						this.lineCounter++;
						lineData.TextOptions.Add(childNode.InnerText);
					}
				}
				else if (childNode.Name == "ScriptID")
				{
					lineData.ScriptID = childNode.InnerText;
				}
				else if (childNode.Name == "LineTag")
				{
					// LineTag, LineTimer and ID use int.Parse, which throws on empty or
					// non-numeric inner text.
					lineData.LineTag = (ELineTag)int.Parse(childNode.InnerText);
				}
				else if (childNode.Name == "OneTimeLine")
				{
					lineData.OneTimeLine = (childNode.InnerText == "1");
				}
				else if (childNode.Name == "LineTimer")
				{
					lineData.LineTimer = int.Parse(childNode.InnerText);
				}
				else if (childNode.Name == "ID")
				{
					lineData.ID = int.Parse(childNode.InnerText);
				}
			}
			// Keys are registered only after all children are read, so an ID element placed after
			// the options still applies. The key joins the actor name, line ID and option index
			// with double underscores: actor "Trader", ID 12, second option gives "Trader__12__1".
			// A line without an ID element uses LineData's default ID.
			int optionIndex = 0;
			foreach (string option in lineData.TextOptions)
			{
				if (PLLocalize.Instance != null && parentActor != null)
				{
					PLLocalize.Instance.GetMappedStringID_FromEnglish(option, option, parentActor.Name + "__" + lineData.ID.ToString() + "__" + optionIndex.ToString(), LocalizationStringType.E_DIALOGUE);
				}
				optionIndex++;
			}
		}
	}

	public static PLCampaignIO Instance;

	/// <summary>
	/// Each ReadCampaign call assigns a new document here before loading.
	/// </summary>
	private XmlDocument xmlDoc;

	private CampaignData m_CampaignData = new CampaignData();

	/// <summary>
	/// Counts the dialogue option texts added by ImportLineXmlNode. It is reset at the start of
	/// each ReadCampaign and logged at its end.
	/// </summary>
	private int lineCounter;
}
