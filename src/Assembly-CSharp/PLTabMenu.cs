/*
 * Builds and updates the crew AI priorities page of the tab menu. On each call, UpdatePDs matches
 * the row displays in allPDs to the selected bot's AI priorities: it creates missing rows through
 * CreateButton, SetupOrderButtonBGMiddleCol and SetupOrderText, sorts the top-level rows, colors
 * them, slides them into a column and destroys any row no longer backed by a priority. Override
 * rows can be reordered, removed or collapsed, and each change is flagged NetDirty. When a
 * non-master client deletes an override, an RPC is sent once the master has assigned that override
 * an ID. SetAIPage clears every row and resets the cached state, so the next UpdatePDs rebuilds
 * the page from scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class PLTabMenu : MonoBehaviour
{
	/// <summary>
	/// ignoreList gathers every row still backed by a priority during this call, and the cleanup at
	/// the end destroys each row in allPDs that is not on it. If the tab menu is inactive or the
	/// crew page is not 2, nothing is added, so every row is destroyed.
	/// </summary>
	private void UpdatePDs()
	{
		List<PLTabMenu.PrioritiesDisplay> ignoreList = new List<PLTabMenu.PrioritiesDisplay>();
		List<PLTabMenu.PrioritiesDisplay> list;
		// Horizontal stepping is throttled to one step per 0.5 s of unscaled time, and only when
		// the axis deflection exceeds 0.15. A stick held at 0.8 steps at time t, then again only
		// after t+0.5.
		if (Time.unscaledTime - this.LastXAxisNavigationChangeTime > 0.5f)
		{
			float axis = PLInput.Instance.GetAxis(PLInput.EInputActionName.PLANET_NAV_STEP_2, false);
			if (Mathf.Abs(axis) > 0.15f)
			{
				this.LastXAxisNavigationChangeTime = Time.unscaledTime;
				this.Crew_PrioritiesArrowClick(axis > 0f);
			}
		}
		// Unity's overloaded null check treats a destroyed BG as null, so the selection is dropped
		// instead of pointing at a dead row.
		if (this.selectedPD != null && this.selectedPD.BG == null)
		{
			this.selectedPD = null;
		}
		// If the selected player no longer exists, the ID goes back to -1 so the next block can
		// pick a default.
		if (this.TabMenuActive && this.CrewPageIndex == 2 && PLServer.Instance.GetPlayerFromPlayerID(this.OrdersListSelectedPlayerID) == null)
		{
			this.OrdersListSelectedPlayerID = -1;
		}
		if (this.TabMenuActive && this.CrewPageIndex == 2 && this.OrdersListSelectedPlayerID == -1)
		{
			// Picks the first bot on team 0 in AllPlayers order and clears the cached priority. If
			// there is no such bot, the ID stays -1.
			int l = 0;
			while (l < PLServer.Instance.AllPlayers.Count)
			{
				PLPlayer plplayer = PLServer.Instance.AllPlayers[l];
				if (!(plplayer == null) && plplayer.IsBot && plplayer.TeamID == 0)
				{
					this.OrdersListSelectedPlayerID = plplayer.GetPlayerID();
					this.m_cachedSelectedPriority = -1;
					break;
				}
				l++;
			}
		}
		// The hovered object comes from the XR pointer in VR mode and otherwise from the
		// standalone module. The standalone module is read only while the tab menu is active.
		this.hoverGO = null;
		if (PLSteamVR_AllPlatforms.XRSettingsenabled)
		{
			OVRPointerEventData ovrpointerEventData;
			if (this.vrInputModule != null && this.vrInputModule.isActiveAndEnabled && this.vrInputModule.GetPointerData(0, out ovrpointerEventData, false))
			{
				this.hoverGO = ovrpointerEventData.pointerEnter;
			}
		}
		else
		{
			PointerEventData pointerEventData;
			if (this.TabMenuActive && PLStandaloneInputModule.Instance != null && PLStandaloneInputModule.Instance.isActiveAndEnabled && PLStandaloneInputModule.Instance.GetPointerData(0, out pointerEventData, false))
			{
				this.hoverGO = pointerEventData.pointerEnter;
			}
		}
		if (this.CrewPageIndex == 2 && this.TabMenuActive)
		{
			// The button for the current AI page is white and the others are grey. The same color
			// goes into every state, so hovering or pressing does not change it.
			for (int m = 0; m < this.AIPageButtons.Length; m++)
			{
				ColorBlock colors = this.AIPageButtons[m].colors;
				if (m == this.AIPageIndex)
				{
					colors.normalColor = Color.white;
				}
				else
				{
					colors.normalColor = Color.grey;
				}
				colors.highlightedColor = colors.normalColor;
				colors.pressedColor = colors.normalColor;
				colors.selectedColor = colors.normalColor;
				this.AIPageButtons[m].colors = colors;
			}
			// The first row or override label under the pointer sets the tooltip. Clearing hoverGO
			// after a row match stops the override loop from also matching.
			if (this.hoverGO != null)
			{
				foreach (PLTabMenu.PrioritiesDisplay prioritiesDisplay in this.allPDs)
				{
					if (this.hoverGO == prioritiesDisplay.BG.gameObject)
					{
						PLInGameUI.SetTooltipLargeText(prioritiesDisplay.Name.text, prioritiesDisplay.AIPriority.GetTooltipText());
						this.hoverGO = null;
						break;
					}
				}
				foreach (PLTabMenu.PriorityOverrideDisplay priorityOverrideDisplay in this.allPDOverrideDisplays)
				{
					if (this.hoverGO == priorityOverrideDisplay.OverrideName.gameObject)
					{
						PLInGameUI.SetTooltipLargeText(priorityOverrideDisplay.OverrideName.text, PLAIPriorityOverride.GetTooltipTextForOverride(priorityOverrideDisplay.Override.OverrideType, priorityOverrideDisplay.Override.OverrideSubID, priorityOverrideDisplay.Override));
						this.hoverGO = null;
						break;
					}
				}
			}
			this.UpdateAISaveLoadMenu();
			// The third column shows on pages 0, 1, 2 and 5, the appearance menu only on page 4,
			// and crew settings only on page 5.
			this.ThirdColumn.enabled = (this.AIPageIndex < 3 || this.AIPageIndex == 5);
			PLGlobal.SafeGameObjectSetActive(this.AIAppearanceMenu, this.AIPageIndex == 4);
			PLGlobal.SafeGameObjectSetActive(this.CrewSettingsMenu, this.AIPageIndex == 5);
			if (PLServer.Instance != null)
			{
				PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.OrdersListSelectedPlayerID);
				if (playerFromPlayerID != null && playerFromPlayerID.GetAIData() != null)
				{
					// When the page or the player has changed since the last fill, the name field
					// is reloaded from the AI data. Zeroing the sort timer forces a re-sort on
					// this call.
					if (this.AIPageIndex != this.inputFieldBotAIName_cachedAIPageIndex || this.OrdersListSelectedPlayerID != this.inputFieldBotAIName_cachedPlayerID)
					{
						this.inputFieldBotAIName_cachedAIPageIndex = this.AIPageIndex;
						this.inputFieldBotAIName_cachedPlayerID = this.OrdersListSelectedPlayerID;
						this.LastTime_AI_Priorities_Sorted = 0f;
						this.AIBotInputField.text = playerFromPlayerID.GetAIData().PlayerName;
					}
					// Text in the field that differs from the player's shown name is written back
					// into the AI data, and a re-sort is forced.
					if (this.AIBotInputField.text != playerFromPlayerID.GetPlayerName(false))
					{
						playerFromPlayerID.GetAIData().PlayerName = this.AIBotInputField.text;
						this.LastTime_AI_Priorities_Sorted = 0f;
					}
					// On page 1 for class ID 2, this collects the distinct warp-program subtypes
					// on the player ship. Each E_PROGRAM priority whose TypeData matches one of
					// them gets a row with PriorityType 1, named from that subtype. New and
					// existing rows both go on ignoreList, so they survive the cleanup.
					if (this.AIPageIndex == 1 && playerFromPlayerID.GetClassID() == 2)
					{
						List<PLShipComponent> componentsOfType = PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false);
						List<int> list2 = new List<int>();
						for (int n = 0; n < componentsOfType.Count; n++)
						{
							PLWarpDriveProgram plwarpDriveProgram = componentsOfType[n] as PLWarpDriveProgram;
							if (plwarpDriveProgram != null && !list2.Contains(plwarpDriveProgram.SubType))
							{
								list2.Add(plwarpDriveProgram.SubType);
							}
						}
						foreach (AIPriority aipriority in playerFromPlayerID.GetAIData().Priorities)
						{
							if (aipriority.Type == AIPriorityType.E_PROGRAM && list2.Contains(aipriority.TypeData))
							{
								PLTabMenu.PrioritiesDisplay prioritiesDisplay2 = this.GetPrioritiesDisplay(aipriority);
								if (prioritiesDisplay2 == null)
								{
									prioritiesDisplay2 = new PLTabMenu.PrioritiesDisplay();
									prioritiesDisplay2.AIPriority = aipriority;
									prioritiesDisplay2.PriorityType = 1;
									prioritiesDisplay2.Player = playerFromPlayerID;
									Button button = this.CreateButton(out prioritiesDisplay2.BG);
									this.SetupOrderButtonBGMiddleCol(prioritiesDisplay2.BG);
									// prioritiesDisplay2 is declared inside the loop body, so each
									// listener captures its own row rather than the last one
									// created.
									button.onClick.AddListener(delegate()
									{
										this.PressPD(prioritiesDisplay2);
									});
									prioritiesDisplay2.Name = this.SetupOrderText(prioritiesDisplay2.BG.transform, 0);
									prioritiesDisplay2.Name.text = PLLocalize.Localize(PLWarpDriveProgram.GetNameFromSubtype((EWarpDriveProgramType)prioritiesDisplay2.AIPriority.TypeData), false);
									this.allPDs.Add(prioritiesDisplay2);
									ignoreList.Add(prioritiesDisplay2);
								}
								else
								{
									ignoreList.Add(prioritiesDisplay2);
								}
							}
						}
					}
					// Works the same way as the program block above, but for class ID 3, using
					// tracker-missile subtypes and E_MISSILE priorities.
					if (this.AIPageIndex == 1 && playerFromPlayerID.GetClassID() == 3)
					{
						List<PLShipComponent> componentsOfType2 = PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_TRACKERMISSILE, false);
						List<int> list3 = new List<int>();
						for (int num = 0; num < componentsOfType2.Count; num++)
						{
							PLTrackerMissile pltrackerMissile = componentsOfType2[num] as PLTrackerMissile;
							if (pltrackerMissile != null && !list3.Contains(pltrackerMissile.SubType))
							{
								list3.Add(pltrackerMissile.SubType);
							}
						}
						foreach (AIPriority aipriority2 in playerFromPlayerID.GetAIData().Priorities)
						{
							if (aipriority2.Type == AIPriorityType.E_MISSILE && list3.Contains(aipriority2.TypeData))
							{
								PLTabMenu.PrioritiesDisplay prioritiesDisplay3 = this.GetPrioritiesDisplay(aipriority2);
								if (prioritiesDisplay3 == null)
								{
									prioritiesDisplay3 = new PLTabMenu.PrioritiesDisplay();
									prioritiesDisplay3.AIPriority = aipriority2;
									prioritiesDisplay3.PriorityType = 1;
									prioritiesDisplay3.Player = playerFromPlayerID;
									Button button2 = this.CreateButton(out prioritiesDisplay3.BG);
									this.SetupOrderButtonBGMiddleCol(prioritiesDisplay3.BG);
									button2.onClick.AddListener(delegate()
									{
										this.PressPD(prioritiesDisplay3);
									});
									prioritiesDisplay3.Name = this.SetupOrderText(prioritiesDisplay3.BG.transform, 0);
									prioritiesDisplay3.Name.text = PLLocalize.Localize(PLTrackerMissile.GetNameFromSubtype((ETrackerMissileType)prioritiesDisplay3.AIPriority.TypeData), false);
									this.allPDs.Add(prioritiesDisplay3);
									ignoreList.Add(prioritiesDisplay3);
								}
								else
								{
									ignoreList.Add(prioritiesDisplay3);
								}
							}
						}
					}
					// Page filter: page 0 shows weapons, page 1 tweaks, page 2 class-main
					// priorities, and page 5 both weapons and class-main. On page 5, num2 counts
					// matched top-level priorities. The break comes when num2 reaches 6, after
					// that sixth priority's rows exist, so at most six are shown.
					int num2 = 0;
					using (List<AIPriority>.Enumerator enumerator = playerFromPlayerID.GetAIData().Priorities.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							AIPriority aipriority3 = enumerator.Current;
							if ((aipriority3.Type == AIPriorityType.E_WEAPON && this.AIPageIndex == 0) || (aipriority3.Type == AIPriorityType.E_TWEAK && this.AIPageIndex == 1) || (aipriority3.Type == AIPriorityType.E_CLASS_MAIN && this.AIPageIndex == 2) || ((aipriority3.Type == AIPriorityType.E_WEAPON || aipriority3.Type == AIPriorityType.E_CLASS_MAIN) && this.AIPageIndex == 5))
							{
								this.CreatePriorityDisplayIfNecessary(aipriority3, ref ignoreList, playerFromPlayerID, 0);
								// Depth-1 rows for subpriorities are added for every matched
								// priority except a class-main one on page 0.
								if (this.AIPageIndex != 0 || aipriority3.Type != AIPriorityType.E_CLASS_MAIN)
								{
									foreach (AIPriority aipriority4 in aipriority3.Subpriorities)
									{
										this.CreatePriorityDisplayIfNecessary(aipriority4, ref ignoreList, playerFromPlayerID, 1);
									}
								}
								if (this.AIPageIndex == 5)
								{
									num2++;
									if (num2 > 5)
									{
										break;
									}
								}
							}
						}
					}
				}
				if (playerFromPlayerID != null)
				{
					// Re-sorting happens at most every 2 s unless the timer was zeroed. SortedPDs
					// keeps only depth-0 rows. On pages 0, 2 and 5 these rows are ordered by their
					// index in the Priorities list, and ties go to the higher TypeData first. On
					// other pages they keep their allPDs order.
					if (Time.unscaledTime - this.LastTime_AI_Priorities_Sorted > 2f)
					{
						this.LastTime_AI_Priorities_Sorted = Time.unscaledTime;
						this.SortedPDs.Clear();
						for (int k = 0; k < this.allPDs.Count; k++)
						{
							PLTabMenu.PrioritiesDisplay prioritiesDisplay4 = this.allPDs[k];
							if (prioritiesDisplay4.Depth == 0)
							{
								this.SortedPDs.Add(prioritiesDisplay4);
							}
						}
						if (this.AIPageIndex == 0 || this.AIPageIndex == 2 || this.AIPageIndex == 5)
						{
							this.SortedPDs.Sort(delegate(PLTabMenu.PrioritiesDisplay a, PLTabMenu.PrioritiesDisplay b)
							{
								// Rows at indices 3 and 1 sort as 1 then 3. A priority missing
								// from the list gets index -1 and sorts ahead of all others.
								int num3 = playerFromPlayerID.GetAIData().Priorities.IndexOf(a.AIPriority);
								int num4 = playerFromPlayerID.GetAIData().Priorities.IndexOf(b.AIPriority);
								int num5 = num3.CompareTo(num4);
								return (num5 != 0) ? num5 : b.AIPriority.TypeData.CompareTo(a.AIPriority.TypeData);
							});
						}
					}
					// list is the display order: each top-level row, followed by the rows of its
					// subpriorities that have displays.
					list = new List<PLTabMenu.PrioritiesDisplay>();
					foreach (PLTabMenu.PrioritiesDisplay prioritiesDisplay5 in this.SortedPDs)
					{
						list.Add(prioritiesDisplay5);
						foreach (AIPriority aipriority5 in prioritiesDisplay5.AIPriority.Subpriorities)
						{
							PLTabMenu.PrioritiesDisplay prioritiesDisplay6 = this.GetPrioritiesDisplay(aipriority5);
							if (prioritiesDisplay6 != null)
							{
								list.Add(prioritiesDisplay6);
							}
						}
					}
					// The value label shows only for weapon and class-main priorities, as a whole
					// number of LastCalculated_PriorityValue.
					for (int l = 0; l < this.allPDs.Count; l++)
					{
						PLTabMenu.PrioritiesDisplay prioritiesDisplay7 = this.allPDs[l];
						if (prioritiesDisplay7.Priority != null)
						{
							if (prioritiesDisplay7.AIPriority.Type == AIPriorityType.E_WEAPON || prioritiesDisplay7.AIPriority.Type == AIPriorityType.E_CLASS_MAIN)
							{
								PLGlobal.SafeLabelSetText(prioritiesDisplay7.Priority, prioritiesDisplay7.AIPriority.LastCalculated_PriorityValue.ToString("0"));
								PLGlobal.SafeGameObjectSetActive(prioritiesDisplay7.Priority.gameObject, true);
							}
							else
							{
								PLGlobal.SafeGameObjectSetActive(prioritiesDisplay7.Priority.gameObject, false);
							}
						}
						ColorBlock colors2 = prioritiesDisplay7.BG.GetComponent<Button>().colors;
						bool flag = false;
						// There are three states. The active main or sub priority pulses blue,
						// with its color scaled by 0.9 + 0.1·sin(12t), so between 0.8 and 1.0, and
						// white text. The selected row is black with white text. Any other row is
						// fully transparent, since white times 0 zeroes alpha too, with black
						// text. The blue state is reapplied on every call because it pulses.
						if (list.Count > 0 && (prioritiesDisplay7.AIPriority == playerFromPlayerID.ActiveMainPriority || prioritiesDisplay7.AIPriority == playerFromPlayerID.ActiveSubPriority))
						{
							colors2.normalColor = PLInGameUI.FromAlpha(Color.blue * (0.9f + 0.1f * Mathf.Sin(Time.unscaledTime * 12f)), 1f);
							flag = true;
							colors2.highlightedColor = colors2.normalColor;
							colors2.selectedColor = colors2.normalColor;
							colors2.pressedColor = Color.blue;
							colors2.colorMultiplier = 1f;
							prioritiesDisplay7.Name.color = Color.white;
							if (prioritiesDisplay7.Priority != null)
							{
								prioritiesDisplay7.Priority.color = Color.white;
							}
							if (prioritiesDisplay7.ClassSpecific != null)
							{
								prioritiesDisplay7.ClassSpecific.color = Color.white;
							}
						}
						else if (prioritiesDisplay7 == this.selectedPD)
						{
							colors2.normalColor = Color.black;
							// flag is set only when the state is entering, detected by
							// highlightedColor not yet matching. This avoids reassigning
							// Button.colors on every call.
							if (colors2.highlightedColor != Color.black)
							{
								flag = true;
							}
							colors2.highlightedColor = Color.black;
							colors2.pressedColor = Color.black;
							colors2.selectedColor = Color.black;
							colors2.colorMultiplier = 1f;
							prioritiesDisplay7.Name.color = Color.white;
							if (prioritiesDisplay7.Priority != null)
							{
								prioritiesDisplay7.Priority.color = Color.white;
							}
							if (prioritiesDisplay7.ClassSpecific != null)
							{
								prioritiesDisplay7.ClassSpecific.color = Color.white;
							}
						}
						else
						{
							colors2.normalColor = Color.white * 0f;
							if (colors2.highlightedColor != Color.white * 0f)
							{
								flag = true;
							}
							colors2.highlightedColor = Color.white * 0f;
							colors2.selectedColor = Color.white * 0f;
							colors2.pressedColor = Color.white * 0f;
							colors2.colorMultiplier = 1f;
							prioritiesDisplay7.Name.color = Color.black;
							if (prioritiesDisplay7.Priority != null)
							{
								prioritiesDisplay7.Priority.color = Color.black;
							}
							if (prioritiesDisplay7.ClassSpecific != null)
							{
								prioritiesDisplay7.ClassSpecific.color = Color.black;
							}
						}
						if (flag)
						{
							prioritiesDisplay7.BG.GetComponent<Button>().colors = colors2;
						}
					}
					// num6 is a running y offset starting at 0: each top-level row takes 40 and
					// each subrow 30. Rows top, sub, top land at 0, -40 and -70.
					float num6 = 0f;
					foreach (PLTabMenu.PrioritiesDisplay prioritiesDisplay8 in list)
					{
						if (prioritiesDisplay8 != null && !(prioritiesDisplay8.BG == null))
						{
							// The first two placements snap a row into position, since
							// RenderedBeforeCount goes 0, 1, 2. After that it eases with factor
							// clamp(dt·10), about 0.17 per frame at 60 fps.
							if (prioritiesDisplay8.RenderedBeforeCount > 1)
							{
								prioritiesDisplay8.BG.GetComponent<RectTransform>().anchoredPosition3D = Vector3.Lerp(prioritiesDisplay8.BG.GetComponent<RectTransform>().anchoredPosition3D, new Vector3(0f, num6, 0f), Mathf.Clamp01(Time.unscaledDeltaTime * 10f));
							}
							else
							{
								prioritiesDisplay8.RenderedBeforeCount++;
								prioritiesDisplay8.BG.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, num6, 0f);
							}
							if (prioritiesDisplay8.Depth == 0)
							{
								num6 -= 40f;
							}
							else
							{
								num6 -= 30f;
							}
						}
					}
					// The player name is passed through the readable-string formatter. Its color
					// comes from ClassColors indexed by class ID, except when the class ID is -1.
					this.OrderAIPlayerName.text = PLReadableStringManager.Instance.GetFormattedResultFromInputString(playerFromPlayerID.GetPlayerName(false));
					if (playerFromPlayerID.GetClassID() != -1)
					{
						this.OrderAIPlayerName.color = PLGlobal.Instance.ClassColors[playerFromPlayerID.GetClassID()];
					}
				}
				else
				{
					this.OrderAIPlayerName.text = "N/A";
					this.OrderAIPlayerName.color = Color.white;
				}
				// The map-back input returns to crew page 0.
				if (PLInput.Instance.GetButtonDown(PLInput.EInputActionName.MAP_BACK))
				{
					this.SetCrewPage(0);
				}
			}
			this.UpdatePDOverrides();
			this.UpdateMetadataDisplays();
		}
		// Stale rows are collected first, so removing them does not disturb the scan of allPDs.
		List<PLTabMenu.PrioritiesDisplay> list4 = new List<PLTabMenu.PrioritiesDisplay>();
		for (int n2 = 0; n2 < this.allPDs.Count; n2++)
		{
			PLTabMenu.PrioritiesDisplay prioritiesDisplay9 = this.allPDs[n2];
			if (!ignoreList.Contains(prioritiesDisplay9))
			{
				list4.Add(prioritiesDisplay9);
			}
		}
		for (int num7 = 0; num7 < list4.Count; num7++)
		{
			PLTabMenu.PrioritiesDisplay prioritiesDisplay10 = list4[num7];
			UnityEngine.Object.Destroy(prioritiesDisplay10.BG.gameObject);
			this.allPDs.Remove(prioritiesDisplay10);
		}
	}

	/// <summary>
	/// Creates a label child for a row. Text best-fits between 14 and 24 at depth 0 and between 12
	/// and 20 deeper. Its x is -150 + 40·Depth, so -150 at depth 0 and -110 at depth 1. It is
	/// anchored top-center at 400 by 45.
	/// </summary>
	private Text SetupOrderText(Transform parentTransform, int Depth = 0)
	{
		GameObject gameObject = new GameObject();
		Text text = gameObject.AddComponent<Text>();
		gameObject.transform.SetParent(parentTransform);
		text.alignment = TextAnchor.MiddleLeft;
		text.font = PLGlobal.Instance.MainFont;
		text.resizeTextMaxSize = ((Depth == 0) ? 24 : 20);
		text.resizeTextMinSize = ((Depth == 0) ? 14 : 12);
		text.resizeTextForBestFit = true;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = new Vector3(-150f + (float)Depth * 40f, 0f);
		gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
		gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
		gameObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
		gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400f);
		gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 45f);
		gameObject.transform.localPosition = new Vector3(-150f + (float)Depth * 40f, 0f);
		return text;
	}

	/// <summary>
	/// Linear search by reference that skips null entries. It returns null when no display wraps
	/// inOverride.
	/// </summary>
	private PLTabMenu.PriorityOverrideDisplay GetPriorityOverrideDisplay(PLAIPriorityOverride inOverride)
	{
		foreach (PLTabMenu.PriorityOverrideDisplay priorityOverrideDisplay in this.allPDOverrideDisplays)
		{
			if (priorityOverrideDisplay != null && priorityOverrideDisplay.Override == inOverride)
			{
				return priorityOverrideDisplay;
			}
		}
		return null;
	}

	/// <summary>
	/// The override is removed from its priority locally and marked Deleted. A non-master client
	/// must also tell the master. The coroutine runs on the network manager, so it is tied to that
	/// object's lifetime rather than this menu's.
	/// </summary>
	public void RemovePOD(PLTabMenu.PriorityOverrideDisplay pod)
	{
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.OrdersListSelectedPlayerID);
		if (playerFromPlayerID != null)
		{
			AIPriority priorityWithPriID = playerFromPlayerID.GetAIData().GetPriorityWithPriID(pod.PriorityIndex);
			priorityWithPriID.Overrides.Remove(pod.Override);
			pod.Override.Deleted = true;
			if (!PhotonNetwork.isMasterClient)
			{
				PLNetworkManager.Instance.StartCoroutine(this.SafeCauseDeletePriorityOverride(pod));
			}
		}
	}

	/// <summary>
	/// Waits up to 10 × 0.5 s of real time, 5 s in all, for the master to assign
	/// MasterClient_UniqueID. If it is still -1 after that, nothing is sent. Otherwise the RPC
	/// names the priority and the override ID, and all overrides of that priority are marked dirty
	/// so they resync.
	/// </summary>
	private IEnumerator SafeCauseDeletePriorityOverride(PLTabMenu.PriorityOverrideDisplay pod)
	{
		int loops = 0;
		while (loops < 10 && pod.Override.MasterClient_UniqueID == -1)
		{
			yield return new WaitForSecondsRealtime(0.5f);
			loops++;
		}
		if (pod.Override.MasterClient_UniqueID != -1)
		{
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.OrdersListSelectedPlayerID);
			if (playerFromPlayerID != null)
			{
				playerFromPlayerID.photonView.RPC("DeletePriorityOverride", PhotonTargets.MasterClient, new object[]
				{
					pod.PriorityIndex,
					pod.Override.MasterClient_UniqueID
				});
				playerFromPlayerID.SetAllOverridesForPriorityToNetDirty(pod.PriorityIndex);
			}
		}
		yield break;
	}

	/// <summary>
	/// Swaps the override with the one before it. For example, raising C in [A, B, C] gives [A, C,
	/// B]. Index 0 and not-found (-1) do nothing. Both swapped entries are marked NetDirty so the
	/// new order is sent.
	/// </summary>
	public void RaisePriority(PLTabMenu.PriorityOverrideDisplay pod)
	{
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.OrdersListSelectedPlayerID);
		if (playerFromPlayerID != null)
		{
			AIPriority priorityWithPriID = playerFromPlayerID.GetAIData().GetPriorityWithPriID(pod.PriorityIndex);
			if (priorityWithPriID != null)
			{
				int num = priorityWithPriID.Overrides.IndexOf(pod.Override);
				if (num > 0)
				{
					PLAIPriorityOverride value = priorityWithPriID.Overrides[num - 1];
					priorityWithPriID.Overrides[num - 1] = pod.Override;
					priorityWithPriID.Overrides[num] = value;
					pod.Override.NetDirty = true;
					value.NetDirty = true;
				}
			}
		}
	}

	/// <summary>
	/// Mirrors RaisePriority: swaps with the next entry. The last entry and not-found do nothing.
	/// </summary>
	public void LowerPriority(PLTabMenu.PriorityOverrideDisplay pod)
	{
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.OrdersListSelectedPlayerID);
		if (playerFromPlayerID != null)
		{
			AIPriority priorityWithPriID = playerFromPlayerID.GetAIData().GetPriorityWithPriID(pod.PriorityIndex);
			if (priorityWithPriID != null)
			{
				int num = priorityWithPriID.Overrides.IndexOf(pod.Override);
				if (num >= 0 && num < priorityWithPriID.Overrides.Count - 1)
				{
					PLAIPriorityOverride value = priorityWithPriID.Overrides[num + 1];
					priorityWithPriID.Overrides[num + 1] = pod.Override;
					priorityWithPriID.Overrides[num] = value;
					pod.Override.NetDirty = true;
					value.NetDirty = true;
				}
			}
		}
	}

	/// <summary>
	/// Applies the chosen level to the selected row. It does nothing when no row is selected.
	/// </summary>
	public void BaseOverride_SetPriority(int level)
	{
		if (this.selectedPD != null)
		{
			this.SetPriorityDisplay_Level(this.selectedPD, level);
		}
	}

	/// <summary>
	/// Resets the target IDs to the -1 sentinel so no stale target outlives the window.
	/// </summary>
	public void CloseNewOverrideWindow()
	{
		this.NewOverrideMenu.SetActive(false);
		this.NewOverride_TargetPlayerID = -1;
		this.NewOverride_TargetPriority = -1;
	}

	public void CloseNewProgramPriorityWindow()
	{
		this.NewProgramPriorityMenu.SetActive(false);
		this.NewProgram_TargetPlayerID = -1;
		this.NewProgram_TargetPriority = -1;
		this.NewProgram_TargetMetadataIndex = -1;
	}

	/// <summary>
	/// Destroys every row and clears the selection. Zeroing the sort timer lets the next UpdatePDs
	/// rebuild and re-sort for the new page without waiting out the 2 s interval.
	/// </summary>
	public void SetAIPage(int aiPage)
	{
		this.AIPageIndex = aiPage;
		this.m_cachedSelectedPriority = -1;
		this.LastTime_AI_Priorities_Sorted = 0f;
		this.selectedPD = null;
		for (int i = 0; i < this.allPDs.Count; i++)
		{
			UnityEngine.Object.Destroy(this.allPDs[i].BG.gameObject);
		}
		this.allPDs.Clear();
	}

	/// <summary>
	/// Opens the pawn customization menu for the selected player and hides the tab menu while it is
	/// open.
	/// </summary>
	public void ClickCustomizeAppearance()
	{
		PLCustomPawnMenu menu = new PLCustomPawnMenu(PLServer.Instance.GetPlayerFromPlayerID(this.OrdersListSelectedPlayerID));
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(menu);
		this.TabMenuActive = false;
	}

	/// <summary>
	/// Collapses every override display, skipping null entries.
	/// </summary>
	public void ResetAllExtendedPriorityOverrides()
	{
		foreach (PLTabMenu.PriorityOverrideDisplay priorityOverrideDisplay in this.allPDOverrideDisplays)
		{
			if (priorityOverrideDisplay != null)
			{
				priorityOverrideDisplay.Extended = false;
			}
		}
	}

	/// <summary>
	/// Parents a row background into OrderGrid and anchors it top-center at 730 by 50, with a
	/// sliced sprite. The top anchor and pivot make the zero-and-downward y offsets set in
	/// UpdatePDs stack rows from the top of the grid.
	/// </summary>
	private void SetupOrderButtonBGMiddleCol(Image BG)
	{
		BG.transform.SetParent(this.OrderGrid);
		BG.transform.localRotation = Quaternion.identity;
		BG.transform.localScale = Vector3.one;
		BG.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
		BG.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
		BG.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
		BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 730f);
		BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
		BG.sprite = this.TalentBGSprite;
		BG.type = Image.Type.Sliced;
		BG.color = Color.white;
	}
}
