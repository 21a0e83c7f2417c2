/*
 * Supplies helper logic for the tab menu: permission checks for talent editing, starmap sector
 * selection and visibility tests, faction percentage formatting, display names for AI order types,
 * and the click and drag handlers for talents, priorities and ship components. Display rows are
 * cached in lists such as allSCDs, allPIDs, allSSTDs, allTDs, allPDs and displayedAIFileDisplays,
 * and the Get* helpers look rows up in them so one row is reused rather than rebuilt. Talent and
 * priority changes are applied through Photon RPCs to the master client, and the priority setter
 * also applies the change locally first. The AI save/load menu is refreshed by rebuilding its rows
 * from the files found in Saves/AI, and each load, delete or reset goes through a confirmation
 * menu that only opens when no other menu is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public partial class PLTabMenu : MonoBehaviour
{
    /// <summary>
    /// Returns true when the local player may spend talent points for inPlayer: always for
    /// themselves, and also for bots on team 0 when the local player's class ID is 0. Returns false
    /// if the network manager, the target or the local player is missing.
    /// </summary>
    private bool LocalPlayerCanEditTalentsOfPlayer(PLPlayer inPlayer)
	{
		if (PLNetworkManager.Instance != null && inPlayer != null && PLNetworkManager.Instance.LocalPlayer != null)
		{
			if (inPlayer == PLNetworkManager.Instance.LocalPlayer)
			{
				return true;
			}
			if (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 && inPlayer.IsBot && inPlayer.TeamID == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picks a sector using a PLRand seeded with inSeed, so the same seed and the same m_DSPsInView
	/// give the same choice. Returns null only when there is no galaxy.
	/// </summary>
	private PLSectorInfo GetRandomSectorInfoInView(int inSeed)
	{
		PLGalaxy galaxy = PLGlobal.Instance.Galaxy;
		PLRand plrand = new PLRand(inSeed);
		if (galaxy != null)
		{
			if (this.m_DSPsInView.Count > 0)
			{
				// Only one random index is tried; if that entry is null, has no sector, or its
				// sector is already held by some entry in AllDSPs, there is no retry and the
				// galaxy-wide pick below is used.
				int num = plrand.Next() % this.m_DSPsInView.Count;
				if (this.m_DSPsInView[num] != null && this.m_DSPsInView[num].MySectorInfo != null && !this.SectorInfoIsBeingShownByDSP(this.m_DSPsInView[num].MySectorInfo))
				{
					return this.m_DSPsInView[num].MySectorInfo;
				}
			}
			return galaxy.GetRandomSectorInfo(inSeed);
		}
		return null;
	}
	/// <summary>
	/// Tests a sector against a rectangle centred on the starmap scroll offset, converted to galaxy
	/// units. Its size shrinks as zoom grows: at Starmap_ZoomLevel 2 it is 0.6 wide and 0.33 high,
	/// centred on clipOffset / galaxyUIScalar.
	/// </summary>
	private bool IsSectorInView(PLSectorInfo inSectorInfo)
	{
		Vector2 a = this.StarmapView.clipOffset / this.galaxyUIScalar;
		float num = 1.2f / this.Starmap_ZoomLevel;
		float num2 = 0.66f / this.Starmap_ZoomLevel;
		Rect rect = new Rect(a.x - num * 0.5f, a.y - num2 * 0.5f, num, num2);
		// Only the x and y of the sector position are used; z is ignored.
		return rect.Contains(new Vector2(inSectorInfo.Position.x, inSectorInfo.Position.y));
	}
	/// <summary>
	/// Linear scan of every display point; true if any of them is bound to this exact sector object
	/// (reference equality).
	/// </summary>
	private bool SectorInfoIsBeingShownByDSP(PLSectorInfo inSectorInfo)
	{
		for (int i = 0; i < this.AllDSPs.Count; i++)
		{
			DisplayStarmapPoint displayStarmapPoint = this.AllDSPs[i];
			if (displayStarmapPoint != null && displayStarmapPoint.MySectorInfo == inSectorInfo)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// A display point counts as free when it has no sector bound. Returns the first free one in
	/// list order, or null when all are in use.
	/// </summary>
	private DisplayStarmapPoint GetFreeDSP()
	{
		for (int i = 0; i < this.AllDSPs.Count; i++)
		{
			DisplayStarmapPoint displayStarmapPoint = this.AllDSPs[i];
			if (displayStarmapPoint != null && displayStarmapPoint.MySectorInfo == null)
			{
				return displayStarmapPoint;
			}
		}
		return null;
	}
	/// <summary>
	/// Formats a faction's current share as a whole percent, e.g. CurrentPercent 0.456 gives "46%".
	/// Returns an empty string when no faction has the ID.
	/// </summary>
	private string GetFactionPercentString(int inFactionID)
	{
		for (int i = 0; i < PLGlobal.Instance.Galaxy.AllFactions.Count; i++)
		{
			PLFactionInfo plfactionInfo = PLGlobal.Instance.Galaxy.AllFactions[i];
			if (plfactionInfo.FactionID == inFactionID)
			{
				return (plfactionInfo.CurrentPercent * 100f).ToString("0") + "%";
			}
		}
		return "";
	}
	/// <summary>
	/// Formats the share change to one decimal with an explicit sign when positive: 0.0123 gives
	/// "+1.2%", -0.005 gives "-0.5%", and exactly zero gives "0.0%" with no plus sign. Empty string
	/// if the faction is not found.
	/// </summary>
	private string GetFactionPercentDeltaString(int inFactionID)
	{
		for (int i = 0; i < PLGlobal.Instance.Galaxy.AllFactions.Count; i++)
		{
			PLFactionInfo plfactionInfo = PLGlobal.Instance.Galaxy.AllFactions[i];
			if (plfactionInfo.FactionID == inFactionID)
			{
				if (plfactionInfo.PercentDelta > 0f)
				{
					return "+" + (plfactionInfo.PercentDelta * 100f).ToString("0.0") + "%";
				}
				return (plfactionInfo.PercentDelta * 100f).ToString("0.0") + "%";
			}
		}
		return "";
	}
	/// <summary>
	/// Red only when the matching faction's delta is negative; a zero or positive delta, or an
	/// unknown faction ID, gives green.
	/// </summary>
	private Color GetFactionDeltaColor(int inFactionID)
	{
		for (int i = 0; i < PLGlobal.Instance.Galaxy.AllFactions.Count; i++)
		{
			PLFactionInfo plfactionInfo = PLGlobal.Instance.Galaxy.AllFactions[i];
			if (plfactionInfo.FactionID == inFactionID && plfactionInfo.PercentDelta < 0f)
			{
				return Color.red;
			}
		}
		return Color.green;
	}
	/// <summary>
	/// Maps an order type to its English label; callers pass the result through PLLocalize. Any
	/// value without a case falls through to an empty string.
	/// </summary>
	private string GetTextFromOrderType(EAIPriorityListDisplayed inType)
	{
		switch (inType)
		{
		case EAIPriorityListDisplayed.DEFEND_SELF:
			return "Defend Self (Planet)";
		case EAIPriorityListDisplayed.WPNS_SHIP_SECURITY:
			return "Ship Security";
		case EAIPriorityListDisplayed.WPNS_NUKE_USAGE:
			return "Nuke Usage";
		case EAIPriorityListDisplayed.WPNS_LEAD_BOARDINGPARTY:
			return "Lead Boarding Party";
		case EAIPriorityListDisplayed.PIL_REPAIR_HULL:
			return "Repair Hull";
		case EAIPriorityListDisplayed.PIL_COLLECT_SCRAP:
			return "Collect Scrap";
		case EAIPriorityListDisplayed.PIL_LINE_UP:
			return "Line Up Ship For Warp";
		case EAIPriorityListDisplayed.PIL_USE_WARP_STATION:
			return "Use Warp Station";
		case EAIPriorityListDisplayed.PIL_FLY_SHIP:
			return "Fly Ship";
		case EAIPriorityListDisplayed.PIL_AVOID_DETECTION:
			return "Avoid Detection";
		case EAIPriorityListDisplayed.PIL_AVOID_BLACK_HOLE:
			return "Avoid Black Hole";
		case EAIPriorityListDisplayed.PIL_DEFENSIVE:
			return "Defensive";
		case EAIPriorityListDisplayed.PIL_PATROL:
			return "Patrol";
		case EAIPriorityListDisplayed.ENG_OVERCLOCK:
			return "Reactor Overclock";
		// The eight aux power entries take their labels from PLGlobal.Instance.AuxSystemNames at
		// indices 0 to 7 rather than from fixed text.
		case EAIPriorityListDisplayed.AUX_POWER_0:
			return PLGlobal.Instance.AuxSystemNames[0];
		case EAIPriorityListDisplayed.AUX_POWER_1:
			return PLGlobal.Instance.AuxSystemNames[1];
		case EAIPriorityListDisplayed.AUX_POWER_2:
			return PLGlobal.Instance.AuxSystemNames[2];
		case EAIPriorityListDisplayed.AUX_POWER_3:
			return PLGlobal.Instance.AuxSystemNames[3];
		case EAIPriorityListDisplayed.AUX_POWER_4:
			return PLGlobal.Instance.AuxSystemNames[4];
		case EAIPriorityListDisplayed.AUX_POWER_5:
			return PLGlobal.Instance.AuxSystemNames[5];
		case EAIPriorityListDisplayed.AUX_POWER_6:
			return PLGlobal.Instance.AuxSystemNames[6];
		case EAIPriorityListDisplayed.AUX_POWER_7:
			return PLGlobal.Instance.AuxSystemNames[7];
		case EAIPriorityListDisplayed.SCI_SHUTDOWN_SHIP:
			return "Shutdown Ship";
		case EAIPriorityListDisplayed.ENG_EJECT_CORE:
			return "Eject Reactor Core";
		case EAIPriorityListDisplayed.SHOOT_DOWN_MISSILES:
			return "Shoot Down Missiles";
		case EAIPriorityListDisplayed.ENG_LOWER_SHIELDS_IN_DEPOT:
			return "Lower Shields For Repairs";
		case EAIPriorityListDisplayed.PIL_AGGRESSIVE_ATTACK:
			return "Aggressive";
		case EAIPriorityListDisplayed.WEAPONS_USE:
			return "Weapons Use";
		case EAIPriorityListDisplayed.VOCAL_SLASH_COMMS:
			return "Vocal / Comms";
		case EAIPriorityListDisplayed.SCI_SENSOR_SWEEP:
			return "Sensor Sweep";
		case EAIPriorityListDisplayed.SCI_RELAY_INFO:
			return "Relay Info";
		case EAIPriorityListDisplayed.SCI_USE_PROGRAMS:
			return "Use Programs";
		case EAIPriorityListDisplayed.SCI_CYBERWARFARE:
			return "Cyberwarfare";
		case EAIPriorityListDisplayed.PIL_PROTECT_SYSTEMS:
			return "Protect Systems";
		case EAIPriorityListDisplayed.PIL_EVADE_ENEMY_SHIPS:
			return "Evade Enemy Ships";
		case EAIPriorityListDisplayed.ENG_KEEP_COOLANT_RESERVES:
			return "Keep Coolant Reserves";
		case EAIPriorityListDisplayed.ENG_KEEP_FUEL_RESERVES:
			return "Keep Fuel Reserves";
		case EAIPriorityListDisplayed.ENG_MANUAL_PROGRAM_CHARGE:
			return "Manual Program Charge";
		case EAIPriorityListDisplayed.ENG_MIN_POWER_USAGE:
			return "Minimize Power Usage";
		case EAIPriorityListDisplayed.ENG_REACTOR_SAFETY:
			return "Reactor Safety";
		case EAIPriorityListDisplayed.ENG_CHARGE_WARP_DRIVE:
			return "Charge Warp Drive";
		case EAIPriorityListDisplayed.ENG_JUMP_SHIP:
			return "Jump Ship";
		case EAIPriorityListDisplayed.BOARD_ENEMY_SHIP:
			return "Board Enemy Ship";
		case EAIPriorityListDisplayed.SELL_BISCUITS:
			return "Sell Biscuits";
		case EAIPriorityListDisplayed.MANAGE_CLOAKING_SYS:
			return "Cloaking Sys";
		case EAIPriorityListDisplayed.REPAIR_CREWMATES:
			return "Repair Crewmate";
		case EAIPriorityListDisplayed.HEAL_CREW:
			return "Heal Crewmate";
		case EAIPriorityListDisplayed.REVIVE_CREWMATE:
			return "Revive Crewmate";
		case EAIPriorityListDisplayed.AT_EASE:
			return "At Ease";
		case EAIPriorityListDisplayed.CLOSE_TO_CAPTAIN:
			return "Close To Captain";
		case EAIPriorityListDisplayed.MAN_TURRET:
			return "Man Turret";
		case EAIPriorityListDisplayed.MAN_STATION:
			return "Man Station";
		case EAIPriorityListDisplayed.REPEL_INVADERS:
			return "Defend Self (Ship)";
		case EAIPriorityListDisplayed.FIRE_PATROL:
			return "Fire Patrol";
		case EAIPriorityListDisplayed.REPAIR_SYSTEM:
			return "Repair System";
		case EAIPriorityListDisplayed.MISSILE_USAGE:
			return "Missile Usage";
		case EAIPriorityListDisplayed.SCI_COMBAT_ASSIST:
			return "Combat Assist";
		case EAIPriorityListDisplayed.SCI_SEARCH_FOR_SHIPS:
			return "Search For Ships";
		case EAIPriorityListDisplayed.SCI_AVOID_DETECTION:
			return "Avoid Detection";
		case EAIPriorityListDisplayed.HEAL_SELF:
			return "Heal Myself";
		case EAIPriorityListDisplayed.STARTUP_SHIP:
			return "Startup Ship";
		case EAIPriorityListDisplayed.WEAP_TARGET_LIFESUPPORT:
			return "Target Life Support";
		case EAIPriorityListDisplayed.WEAP_TARGET_SCIENCE:
			return "Target Science Lab";
		case EAIPriorityListDisplayed.WEAP_TARGET_WEAPONS:
			return "Target Weapon Sys";
		case EAIPriorityListDisplayed.WEAP_TARGET_ENG:
			return "Target Engineering";
		case EAIPriorityListDisplayed.WEAP_TARGET_RANDOM_SYS:
			return "Target Random System";
		case EAIPriorityListDisplayed.ENG_SCIENCE_FACTOR:
			return "Power Level: Science Lab";
		case EAIPriorityListDisplayed.ENG_WEAPONS_FACTOR:
			return "Power Level: Weapons";
		case EAIPriorityListDisplayed.ENG_ENGINEERING_FACTOR:
			return "Power Level: Engineering";
		case EAIPriorityListDisplayed.ENG_SHIELDS_FACTOR:
			return "Power Level: Shields";
		case EAIPriorityListDisplayed.GOTO_ENEMY_SHIP:
			return "Go To Enemy Ship";
		case EAIPriorityListDisplayed.GETAMMO:
			return "Get Ammo";
		case EAIPriorityListDisplayed.MANUAL_PRG_CRG:
			return "Manual Program Charge";
		case EAIPriorityListDisplayed.LAUNCH_NUKE:
			return "Launch Nuclear Device";
		case EAIPriorityListDisplayed.ENG_MANAGE_REACTOR:
			return "Manage Reactor";
		case EAIPriorityListDisplayed.SCI_SHIELD_FREQ_0:
			return "Modulate Shields";
		case EAIPriorityListDisplayed.SCI_SHIELD_FREQ_1:
			return "Static Shields";
		case EAIPriorityListDisplayed.STAY_TOGETHER:
			return "Stay Together";
		case EAIPriorityListDisplayed.NEUTRALIZE_CREW:
			return "Neutralize Crew";
		case EAIPriorityListDisplayed.CAPTURE_SCREENS:
			return "Capture Screens";
		case EAIPriorityListDisplayed.DESTROY_SHIP_SYSTEMS:
			return "Destroy Ship Systems";
		}
		return "";
	}
	/// <summary>
	/// Paired with Inv_ItemImageOut to track whether the pointer is over the inventory item image
	/// through the Inv_MouseOverItemImage flag.
	/// </summary>
	public void Inv_ItemImageOver()
	{
		this.Inv_MouseOverItemImage = true;
	}
	public void Inv_ItemImageOut()
	{
		this.Inv_MouseOverItemImage = false;
	}
	/// <summary>
	/// Coroutine, so it must be started with StartCoroutine. The grid is repositioned once now and
	/// again after waiting for the end of the frame, so the second layout pass sees children added
	/// or resized during this frame; the scroll view, if given, is reset only after that second
	/// pass.
	/// </summary>
	public IEnumerator DelayedGridReposition(UIGrid inGrid, UIScrollView inScrollView = null)
	{
		if (inGrid != null)
		{
			inGrid.Reposition();
			yield return new WaitForEndOfFrame();
			inGrid.Reposition();
			if (inScrollView != null)
			{
				inScrollView.ResetPosition();
			}
		}
		yield break;
	}
	/// <summary>
	/// Finds the cached component row matching all three keys: the same slot, slot index and
	/// component object. Returns the first match or null, so callers can create the row when it is
	/// missing.
	/// </summary>
	private PLTabMenu.ShipComponentDisplay GetShipCompDisplay(PLSlot inSlot, int index, PLSlotItem inComp)
	{
		for (int i = 0; i < this.allSCDs.Count; i++)
		{
			PLTabMenu.ShipComponentDisplay shipComponentDisplay = this.allSCDs[i];
			if (shipComponentDisplay.Slot == inSlot && shipComponentDisplay.SlotIndex == index && shipComponentDisplay.Component == inComp)
			{
				return shipComponentDisplay;
			}
		}
		return null;
	}
	/// <summary>
	/// Returns the cached row for this pawn item by reference, or null if none exists yet.
	/// </summary>
	private PLTabMenu.PawnItemDisplay GetPawnItemDisplay(PLPawnItem inItem)
	{
		for (int i = 0; i < this.allPIDs.Count; i++)
		{
			PLTabMenu.PawnItemDisplay pawnItemDisplay = this.allPIDs[i];
			if (pawnItemDisplay.Item == inItem)
			{
				return pawnItemDisplay;
			}
		}
		return null;
	}
	private PLTabMenu.ShipSlotTitleDisplay GetShipSlotTitleDisplay(PLSlot inSlot)
	{
		for (int i = 0; i < this.allSSTDs.Count; i++)
		{
			PLTabMenu.ShipSlotTitleDisplay shipSlotTitleDisplay = this.allSSTDs[i];
			if (shipSlotTitleDisplay.Slot == inSlot)
			{
				return shipSlotTitleDisplay;
			}
		}
		return null;
	}
	/// <summary>
	/// Matches by slot type rather than slot object, so when several cached rows share a type only
	/// the first one in allSSTDs is returned.
	/// </summary>
	private PLTabMenu.ShipSlotTitleDisplay GetShipSlotTitleDisplay(ESlotType slotType)
	{
		for (int i = 0; i < this.allSSTDs.Count; i++)
		{
			PLTabMenu.ShipSlotTitleDisplay shipSlotTitleDisplay = this.allSSTDs[i];
			if (shipSlotTitleDisplay.Slot.Type == slotType)
			{
				return shipSlotTitleDisplay;
			}
		}
		return null;
	}
	/// <summary>
	/// Talent rows are keyed by both talent and player, since the same talent appears once for each
	/// player whose talents are shown.
	/// </summary>
	private PLTabMenu.TalentDisplay GetTalentDisplay(ETalents inTalent, PLPlayer inPlayer)
	{
		for (int i = 0; i < this.allTDs.Count; i++)
		{
			PLTabMenu.TalentDisplay talentDisplay = this.allTDs[i];
			if (talentDisplay.MyType == inTalent && talentDisplay.Player == inPlayer)
			{
				return talentDisplay;
			}
		}
		return null;
	}
	private PLTabMenu.PrioritiesDisplay GetPrioritiesDisplay(AIPriority inAIPriority)
	{
		for (int i = 0; i < this.allPDs.Count; i++)
		{
			PLTabMenu.PrioritiesDisplay prioritiesDisplay = this.allPDs[i];
			if (prioritiesDisplay.AIPriority == inAIPriority)
			{
				return prioritiesDisplay;
			}
		}
		return null;
	}
	/// <summary>
	/// Empty handler; pressing a component row does nothing, and dragging is handled by
	/// BeginDrag_SCD.
	/// </summary>
	public void PressSCD(PLTabMenu.ShipComponentDisplay inSCD)
	{
	}
	/// <summary>
	/// Starts a drag of the row's component only when the local player has class ID 0 and the
	/// component's slot is not locked; otherwise the call has no effect. Rows without a component
	/// are ignored.
	/// </summary>
	public void BeginDrag_SCD(PLTabMenu.ShipComponentDisplay inSCD)
	{
		if (inSCD == null || inSCD.Component == null)
		{
			return;
		}
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 && inSCD.Component.Slot.Locked == false)
		{
			PLDraggedShipCompUI.Instance.DraggedComponent = inSCD.Component;
		}
	}
	/// <summary>
	/// Records the pressed priority row as the current selection; the log line prints on every
	/// press.
	/// </summary>
	public void PressPD(PLTabMenu.PrioritiesDisplay inPD)
	{
		this.selectedPD = inPD;
		Debug.Log("PressPD");
	}
    /// <summary>
    /// Handles a talent click for the player selected in the talents list. An unavailable talent
    /// only sets TimedErrorMsg with the reason; an available one asks the master client to add a
    /// rank.
    /// </summary>
    public void PressTD(PLTabMenu.TalentDisplay inTD)
	{
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.TalentsListSelectedPlayerID);
		if (playerFromPlayerID != null)
		{
			if (!inTD.Available)
			{
				// Reasons are checked in order and the first applicable one is shown: not
				// researched, then the extended talent not yet at its max rank, then crew level
				// too low.
				if (!PLServer.Instance.IsTalentUnlocked(inTD.MyType))
				{
					PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't upgrade Talent. It needs to be researched!", false);
				}
				else
				{
					TalentInfo talentInfoForTalentType = PLGlobal.GetTalentInfoForTalentType(inTD.MyType);
					if (talentInfoForTalentType != null)
					{
						if (talentInfoForTalentType.ExtendsTalent != ETalents.MAX)
						{
							TalentInfo talentInfoForTalentType2 = PLGlobal.GetTalentInfoForTalentType(talentInfoForTalentType.ExtendsTalent);
							// A talent that extends another can only be ranked once the base
							// talent is at its MaxRank; ETalents.MAX marks a talent that extends
							// nothing.
							if ((int)playerFromPlayerID.Talents[(int)talentInfoForTalentType.ExtendsTalent] < talentInfoForTalentType2.MaxRank)
							{
								PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't upgrade Talent. It requires ", false) + talentInfoForTalentType2.Name + PLLocalize.Localize(" to be fully upgraded!", false);
								return;
							}
						}
						if (talentInfoForTalentType.MinLevel > PLServer.Instance.CurrentCrewLevel)
						{
							PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't upgrade Talent. Crew level is below ", false) + talentInfoForTalentType.MinLevel.ToString() + "!";
						}
					}
				}
			}
			else if (PLNetworkManager.Instance.LocalPlayer != null && PLServer.Instance != null)
			{
				if (inTD != null && PLServer.Instance.IsTalentUnlocked(inTD.MyType))
				{
					// An ID of -1 means no player is selected in the talents list.
					if (this.TalentsListSelectedPlayerID != -1 && this.LocalPlayerCanEditTalentsOfPlayer(playerFromPlayerID))
					{
						if ((int)playerFromPlayerID.TalentPointsAvailable > 0)
						{
							if (inTD != null)
							{
								TalentInfo talentInfoForTalentType = PLGlobal.GetTalentInfoForTalentType(inTD.MyType);
								// The rank is not raised here; the client plays the sound and
								// sends ServerRankTalent to the master client, which applies the
								// change. Nothing is sent once the talent is at MaxRank or the
								// player has no points left.
								if ((int)playerFromPlayerID.Talents[(int)inTD.MyType] < talentInfoForTalentType.MaxRank)
								{
									PLMusic.PostEvent("play_sx_ui_talent_added", base.gameObject);
									playerFromPlayerID.photonView.RPC("ServerRankTalent", PhotonTargets.MasterClient, new object[]
									{
										talentInfoForTalentType.TalentID
									});
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Sets an override's priority, with a toggle for levels 0 and 1: clicking 1 when it is already
	/// 1 turns it to 0, and clicking 0 when it is already 0 turns it to 1. Any other level is
	/// stored as given.
	/// </summary>
	public void SetPriorityOverrideDisplay_Level(PLTabMenu.PriorityOverrideDisplay pod, int level)
	{
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.OrdersListSelectedPlayerID);
		if (playerFromPlayerID != null)
		{
			// Trace: Priority 1, level 1 becomes 0, and the next check is skipped because Priority
			// is still 1, so the stored value becomes 0. Priority 0, level 0 becomes 1.
			if (level == 1 && pod.Override.Priority == 1)
			{
				level = 0;
			}
			if (level == 0 && pod.Override.Priority == 0)
			{
				level = 1;
			}
			if (pod.Override.Priority != level)
			{
				pod.Override.Priority = level;
				// NetDirty is only set when the value actually changes, so a repeated click at the
				// same level sends nothing.
				pod.Override.NetDirty = true;
			}
		}
	}
	/// <summary>
	/// Same 0/1 toggle rule as the override setter, compared against the priority's BasePriority.
	/// The change is applied to the selected player right away, and a non-master client also sends
	/// the same arguments to the master client by RPC.
	/// </summary>
	public void SetPriorityDisplay_Level(PLTabMenu.PrioritiesDisplay pd, int level)
	{
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.OrdersListSelectedPlayerID);
		if (playerFromPlayerID != null)
		{
			if (level == 1 && pd.AIPriority.BasePriority == 1)
			{
				level = 0;
			}
			if (level == 0 && pd.AIPriority.BasePriority == 0)
			{
				level = 1;
			}
			playerFromPlayerID.GetUpdatedPriority(pd.AIPriority.PriID, level, (int)pd.AIPriority.Type, pd.AIPriority.TypeData);
			if (!PhotonNetwork.isMasterClient)
			{
				playerFromPlayerID.photonView.RPC("GetUpdatedPriority", PhotonTargets.MasterClient, new object[]
				{
					pd.AIPriority.PriID,
					level,
					(int)pd.AIPriority.Type,
					pd.AIPriority.TypeData
				});
			}
		}
	}
	/// <summary>
	/// Builds a bare UI button whose Image is handed back through BG for callers to style and size.
	/// Layer 5 is Unity's built-in UI layer. Normal, pressed and selected tints are black and the
	/// highlight is white; with a multiplier of 1 these tint the Image colour directly.
	/// </summary>
	public UnityEngine.UI.Button CreateButton(out UnityEngine.UI.Image BG)
	{
		GameObject gameObject = new GameObject();
		BG = gameObject.AddComponent<Image>();
		Button button = gameObject.AddComponent<Button>();
		gameObject.layer = 5;
		button.colors = new ColorBlock
		{
			normalColor = Color.black,
			highlightedColor = Color.white,
			pressedColor = Color.black,
			selectedColor = Color.black,
			colorMultiplier = 1f
		};
		return button;
	}
	/// <summary>
	/// Linear lookup of an existing file row by its full path as returned by Directory.GetFiles.
	/// Returns null when there is no row for that path.
	/// </summary>
	private PLTabMenu.AIFileDisplay GetFileDisplayForFileName(string inFileName)
	{
		foreach (PLTabMenu.AIFileDisplay aifileDisplay in this.displayedAIFileDisplays)
		{
			if (aifileDisplay.FileName == inFileName)
			{
				return aifileDisplay;
			}
		}
		return null;
	}
	/// <summary>
	/// The guard requires the main menu to have been closed for more than half a second with no
	/// menu open, which stops a click that closes one menu from also opening this one.
	/// </summary>
	public void OnClickLoadAIFile(PLTabMenu.AIFileDisplay fd)
	{
		if (PLNetworkManager.Instance.MainMenu.TimeWithoutMenuOpen > 0.5f && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLConfirmActionMenu("LOAD AI FILE\n\nAre you sure you want to LOAD AI file: <" + fd.FileName + ">? This will overwrite any loaded AI settings.", delegate()
			{
				// Inside the confirmation callback, existing AI data is cleared on the master
				// client first, and then the file is read into PLGlobal.Instance.LoadedAIData.
				PLServer.Instance.photonView.RPC("ClearAllAIData", PhotonTargets.MasterClient, Array.Empty<object>());
				PLGlobal.Instance.LoadedAIData = PLAIIO.ReadFromAIFile(fd.FileName);
			}));
		}
	}
	public void OnClickDeleteAIFile(PLTabMenu.AIFileDisplay fd)
	{
		if (PLNetworkManager.Instance.MainMenu.TimeWithoutMenuOpen > 0.5f && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLConfirmActionMenu("DELETE AI FILE\n\nAre you sure you want to PERMANENTLY DELETE AI file: <" + fd.FileName + ">?", delegate()
			{
				try
				{
					// A failed delete is only logged. The row for the file disappears on the next
					// menu refresh, once the file is no longer listed.
					File.Delete(fd.FileName);
				}
				catch (Exception ex)
				{
					Debug.Log("OnClickDeleteAIFile EXCEPTION: " + ex.Message + ": Could not delete save file!");
				}
			}));
		}
	}
	/// <summary>
	/// Unlike the load, delete and reset actions, this checks only the half-second delay and not
	/// the active menu count.
	/// </summary>
	public void SaveAIFile()
	{
		if (PLNetworkManager.Instance.MainMenu.TimeWithoutMenuOpen > 0.5f)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLSaveAIDataMenu());
		}
	}
	public void ResetAIPriorities()
	{
		if (PLNetworkManager.Instance.MainMenu.TimeWithoutMenuOpen > 0.5f && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLConfirmActionMenu("RESET AI SETTINGS\n\nAre you sure you want to reset AI bots to default settings? This will overwrite any loaded AI settings.", delegate()
			{
				PLGlobal.Instance.ResetLoadedAIDataToDefaults();
			}));
		}
	}
	/// <summary>
	/// Runs only while the tab menu is open on tab 0 with AI page 3; in any other state the
	/// save/load panel is hidden. Each call reconciles the cached rows with the current contents of
	/// Saves/AI.
	/// </summary>
	private void UpdateAISaveLoadMenu()
	{
		if (this.AIPageIndex == 3 && this.TabMenuActive && this.CurrentTabIndex == 0)
		{
			this.processedAIFileDisplays.Clear();
			this.toDeleteAIFileDisplays.Clear();
			this.AISaveLoadMenu.SetActive(true);
			try
			{
				// Creates Saves and then Saves/AI. A failure here is only logged, and the listing
				// below still runs.
				if (!Directory.Exists("Saves"))
				{
					Directory.CreateDirectory("Saves");
				}
				if (!Directory.Exists("Saves/AI"))
				{
					Directory.CreateDirectory("Saves/AI");
				}
			}
			catch (Exception ex)
			{
				Debug.Log("UpdateAISaveLoadMenu EXCEPTION: " + ex.Message + ": Could not create Saves/AI directory!");
			}
			string[] files = Directory.GetFiles("Saves/AI/");
			// num is the y offset of the next row: the first file sits at 0, the second at -60,
			// the third at -120, in the order Directory.GetFiles returns them.
			float num = 0f;
			for (int i = 0; i < files.Length; i++)
			{
				// fd is declared inside the loop, so each button's delegate captures its own row
				// and not the last one built.
				PLTabMenu.AIFileDisplay fd = this.GetFileDisplayForFileName(files[i]);
                if (fd == null)
                {
                    fd = new PLTabMenu.AIFileDisplay();
                    fd.FileName = files[i];
                    GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.FileDisplayPrefab);
                    gameObject.transform.parent = this.AIDataSaveLoadRoot;
                    gameObject.transform.localRotation = Quaternion.identity;
                    gameObject.transform.localScale = Vector3.one;
                    fd.Root = gameObject.transform;
                    // Takes references to the "FileName" text and the "Delete" button from the
                    // prefab's direct children; deeper descendants are not searched.
                    foreach (Transform child in gameObject.transform)
                    {
                        if (child.name == "FileName")
                        {
                            fd.NameLabel = child.GetComponent<Text>();
                        }
                        else if (child.name == "Delete")
                        {
                            fd.DeleteBtn = child.GetComponent<Button>();
                        }
                    }
                    // Clicking the row itself loads the file, and the child Delete button deletes
                    // it.
                    gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        this.OnClickLoadAIFile(fd);
                    });
                    fd.DeleteBtn.onClick.AddListener(delegate ()
                    {
                        this.OnClickDeleteAIFile(fd);
                    });
                    this.displayedAIFileDisplays.Add(fd);
                }
                // Position and label are refreshed for every file, including reused rows, so rows
                // move up when earlier files are removed.
                fd.Root.transform.localPosition = new Vector3(0f, num, 0f);
				fd.NameLabel.text = fd.FileName;
				num -= 60f;
				this.processedAIFileDisplays.Add(fd);
			}
			// Rows whose file no longer exists are gathered into a separate list first, because
			// removing them from displayedAIFileDisplays inside this foreach would invalidate the
			// enumerator.
			foreach (PLTabMenu.AIFileDisplay aifileDisplay in this.displayedAIFileDisplays)
			{
				if (!this.processedAIFileDisplays.Contains(aifileDisplay))
				{
					this.toDeleteAIFileDisplays.Add(aifileDisplay);
				}
			}
			foreach (PLTabMenu.AIFileDisplay toDelete in this.toDeleteAIFileDisplays)
			{
				// Destroys the row's GameObject and drops it from the cache, so a file that
				// reappears later gets a new row.
				UnityEngine.Object.Destroy(toDelete.Root.gameObject);
				this.displayedAIFileDisplays.Remove(toDelete);
			}
		}
		else
		{
			this.AISaveLoadMenu.SetActive(false);
		}
	}
	/// <summary>
	/// Reuses the cached row for this priority or builds a new one, and in both cases adds it to
	/// processedPDS. A new row is also added to allPDs so later calls reuse it. Depth 0 rows are 45
	/// units tall with size 28 text; deeper rows are 35 tall with size 22.
	/// </summary>
	private void CreatePriorityDisplayIfNecessary(AIPriority pri, ref List<PLTabMenu.PrioritiesDisplay> processedPDS, PLPlayer player, int Depth = 0)
	{
		PLTabMenu.PrioritiesDisplay prioritiesDisplay = this.GetPrioritiesDisplay(pri);
		if (prioritiesDisplay == null)
		{
			prioritiesDisplay = new PLTabMenu.PrioritiesDisplay();
			prioritiesDisplay.AIPriority = pri;
			prioritiesDisplay.PriorityType = 0;
			prioritiesDisplay.Player = player;
			prioritiesDisplay.Depth = Depth;
			Image bg;
			Button button = this.CreateButton(out bg);
			prioritiesDisplay.BG = bg;
			this.SetupOrderButtonBGMiddleCol(prioritiesDisplay.BG);
			prioritiesDisplay.BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)((Depth == 0) ? 45 : 35));
			button.onClick.AddListener(delegate()
			{
				// The delegate captures this prioritiesDisplay, so each button selects its own
				// row.
				this.PressPD(prioritiesDisplay);
			});
			prioritiesDisplay.Name = this.SetupOrderText(prioritiesDisplay.BG.transform, Depth);
			// The label is looked up from the priority's TypeData, cast to the displayed-order
			// enum, and then localized.
			prioritiesDisplay.Name.text = PLLocalize.Localize(this.GetTextFromOrderType((EAIPriorityListDisplayed)prioritiesDisplay.AIPriority.TypeData), false);
			// The label and value texts do not take raycasts, so clicks on them reach the button
			// underneath.
			prioritiesDisplay.Name.raycastTarget = false;
			prioritiesDisplay.Name.GetComponent<RectTransform>().anchoredPosition3D = prioritiesDisplay.Name.transform.localPosition;
			prioritiesDisplay.Name.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)((Depth == 0) ? 45 : 35));
			GameObject gameObject = new GameObject();
			prioritiesDisplay.Priority = gameObject.AddComponent<Text>();
			gameObject.transform.SetParent(prioritiesDisplay.BG.transform);
			// The value text starts at "0.0". It is anchored and pivoted at top centre, 150 units
			// wide and as tall as the row, and right-aligned inside that box.
			prioritiesDisplay.Priority.text = "0.0";
			prioritiesDisplay.Priority.alignment = TextAnchor.MiddleRight;
			prioritiesDisplay.Priority.font = PLGlobal.Instance.MainFontBold;
			prioritiesDisplay.Priority.fontSize = ((Depth == 0) ? 28 : 22);
			prioritiesDisplay.Priority.raycastTarget = false;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = new Vector3(0f, 0f);
			gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
			gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
			gameObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
			gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150f);
			gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)((Depth == 0) ? 45 : 35));
			gameObject.transform.localPosition = new Vector3(0f, 0f);
			this.allPDs.Add(prioritiesDisplay);
			processedPDS.Add(prioritiesDisplay);
			return;
		}
		// An existing row is only marked as processed; its position, text and size are left as
		// they are.
		processedPDS.Add(prioritiesDisplay);
	}
}
