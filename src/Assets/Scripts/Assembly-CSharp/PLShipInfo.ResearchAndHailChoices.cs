/*
 * Drives the ship's research terminal each frame and handles clicks on hail-target choices.
 * UpdateResearchTalentChoices syncs research-material counts into cached arrays, which drive a
 * fading highlight. It also opens and closes the atomizer locker animation and builds one page of
 * talent buttons. Then it shows either the in-progress research readout or the selected talent's
 * cost panel, and finishes research on the master client. Buttons and the selection live in
 * AllDisplayedResearchTalentChoices and selectedDRTC, which are pruned at the end of each pass.
 * The hail helpers turn a displayed choice into its position in the current target's available
 * choices and pass that index on locally or by RPC.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class PLShipInfo : PLShipInfoBase
{
	private void UpdateResearchTalentChoices()
	{
		// Without the research screen root there is nothing to update, so the whole pass is
		// skipped.
		if (ResearchWorldRootBG == null)
		{
			return;
		}
		if (PLServer.Instance != null)
		{
			for (int i = 0; i < 6; i++)
			{
				// A change in any of the six material counts restarts that slot's edit timer,
				// which drives the highlight fade further down.
				if (PLServer.Instance.ResearchMaterials[i] != CachedResearchMaterials[i])
				{
					CachedResearchMaterials_LastEditTime[i] = Time.time;
					CachedResearchMaterials[i] = PLServer.Instance.ResearchMaterials[i];
				}
			}
		}
		List<DisplayResearchTalentChoice> visibleChoices = new List<DisplayResearchTalentChoice>();
		if (ResearchLockerAnimator != null)
		{
			// The locker is held open while the cursor was over the atomizer within the last two
			// frames.
			if (Time.frameCount - LastIsCursorOverAtomizerTime < 2)
			{
				ResearchLockerAnimator_ShouldBeOpen = true;
			}
			else
			{
				ResearchLockerAnimator_ShouldBeOpen = false;
			}
		}
		// Open and close calls are throttled to one per second, so the animation and its sound
		// cannot flip every frame.
		if (ResearchLockerAnimator_ShouldBeOpen != ResearchLockerAnimator_IsOpen && Time.time - LastLockerAnimTime > 1f && ResearchLockerAnimator != null)
		{
			if (ResearchLockerAnimator_ShouldBeOpen)
			{
				if (!ResearchLockerAnimator_IsOpen)
				{
					LastLockerAnimTime = Time.time;
					ResearchLockerAnimator_IsOpen = true;
					ResearchLockerAnimator.Play("Open");
					PLMusic.PostEvent("play_sx_ship_generic_internal_research_atomizer_open", ResearchLockerAnimator.gameObject);
				}
			}
			else if (ResearchLockerAnimator_IsOpen)
			{
				LastLockerAnimTime = Time.time;
				ResearchLockerAnimator_IsOpen = false;
				ResearchLockerAnimator.Play("Close");
				PLMusic.PostEvent("play_sx_ship_generic_internal_research_atomizer_close", ResearchLockerAnimator.gameObject);
			}
		}
		int visibleIndex = 0;
		// Pages hold five entries counted among research-visible talents only; for example, page 1
		// covers visible indices 5 through 9.
		int pageStart = ResearchChoicePage * 5;
		int pageEnd = pageStart + 5;
		// Walks talent values 0 through 62, skipping those not visible for research without
		// advancing visibleIndex.
		for (int j = 0; j < 63; j++)
		{
			ETalents talent = (ETalents)j;
			if (!PLGlobal.IsTalentVisibleForResearch(talent))
			{
				continue;
			}
			if (visibleIndex >= pageStart && visibleIndex < pageEnd)
			{
				// Existing buttons are reused, so a button is only built the first time its talent
				// lands on the shown page.
				DisplayResearchTalentChoice drtc = GetDRTCFromTalent(talent);
				if (drtc == null)
				{
					drtc = new DisplayResearchTalentChoice();
					TalentInfo talentInfo = PLGlobal.GetTalentInfoForTalentType(talent);
					GameObject buttonObject = new GameObject("drtc", typeof(Image), typeof(Button));
					buttonObject.transform.SetParent(ResearchWorldRootBG.transform);
					buttonObject.transform.localPosition = Vector3.zero;
					buttonObject.transform.localRotation = Quaternion.identity;
					buttonObject.transform.localScale = Vector3.one;
					buttonObject.layer = 3;
					drtc.Button = buttonObject.GetComponent<Button>();
					drtc.BG = buttonObject.GetComponent<Image>();
					drtc.BG_Rect = buttonObject.GetComponent<RectTransform>();
					Navigation navigation = drtc.Button.navigation;
					navigation.mode = Navigation.Mode.None;
					drtc.Button.navigation = navigation;
					drtc.BG.sprite = PLGlobal.Instance.TabFillSprite;
					drtc.BG.type = Image.Type.Sliced;
					drtc.BG.color = Color.white;
					// The delegate captures this iteration's drtc, so each button reports its own
					// entry when clicked.
					drtc.Button.onClick.AddListener(delegate
					{
						ClickDRTC(drtc);
					});
					drtc.BG.GetComponent<RectTransform>().anchoredPosition3D = buttonObject.transform.localPosition;
					drtc.BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 240f);
					drtc.BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
					drtc.BG.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
					GameObject labelObject = new GameObject("DRTCText", typeof(Text));
					labelObject.transform.SetParent(buttonObject.transform);
					labelObject.transform.localPosition = new Vector3(20f, 0f, 0f);
					labelObject.transform.localRotation = Quaternion.identity;
					labelObject.transform.localScale = Vector3.one;
					labelObject.layer = 3;
					drtc.LeftLabel = labelObject.GetComponent<Text>();
					drtc.LeftLabel.font = PLGlobal.Instance.MainFont;
					drtc.LeftLabel.text = PLLocalize.Localize(talentInfo.Name);
					drtc.LeftLabel.alignment = TextAnchor.MiddleLeft;
					drtc.LeftLabel.resizeTextForBestFit = true;
					drtc.LeftLabel.resizeTextMinSize = 8;
					drtc.LeftLabel.resizeTextMaxSize = 15;
					drtc.LeftLabel.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
					drtc.LeftLabel.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0.5f);
					drtc.LeftLabel.GetComponent<RectTransform>().anchorMax = new Vector2(0f, 0.5f);
					drtc.LeftLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200f);
					drtc.LeftLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 30f);
					drtc.LeftLabel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(20f, 0f, 0f);
					drtc.Talent = talent;
					AllDisplayedResearchTalentChoices.Add(drtc);
				}
				visibleChoices.Add(drtc);
			}
			visibleIndex++;
		}
		if (PLServer.Instance != null)
		{
			for (int k = 0; k < 6; k++)
			{
				ResearchMaterialTypeCounters[k].text = PLServer.Instance.ResearchMaterials[k].ToString();
				float timeSinceEdit = Time.time - CachedResearchMaterials_LastEditTime[k];
				// The highlight fades linearly over four seconds after an edit. For example, 2
				// seconds later it is 1 - 0.5 = 0.5, giving a scale of 1.225.
				float highlight = 1f - Mathf.Clamp01(timeSinceEdit * 0.25f);
				ResearchMaterialTypeCounters[k].color = Color.Lerp(Color.white * 0.8f, Color.white, highlight);
				ResearchMaterialTypeBGs[k].transform.localScale = Vector3.one * (1f + highlight * 0.45f);
				ResearchMaterialTypeBGs[k].color = Color.Lerp(Color.white * 0.8f, Color.white * 3f, highlight);
			}
		}
		// A selection whose talent is no longer research-visible is cleared before the panels
		// below read it.
		if (selectedDRTC != null && !PLGlobal.IsTalentVisibleForResearch(selectedDRTC.Talent))
		{
			selectedDRTC = null;
		}
		bool isResearching = false;
		// ETalents.MAX marks that nothing is being researched. It is written back once research
		// completes.
		if (PLServer.Instance.TalentToResearch != ETalents.MAX)
		{
			PLGlobal.SafeGameObjectSetActive(ResearchRightBG.gameObject, false);
			if (ProcessLockerButton != null)
			{
				PLGlobal.SafeGameObjectSetActive(ProcessLockerButton.gameObject, false);
			}
			PLGlobal.SafeGameObjectSetActive(ResearchInProgressRoot.gameObject, true);
			PLGlobal.SafeGameObjectSetActive(ResearchNoOptionsText.gameObject, false);
			TalentInfo researchingTalentInfo = PLGlobal.GetTalentInfoForTalentType(PLServer.Instance.TalentToResearch);
			if (researchingTalentInfo != null)
			{
				// Progress is the fraction of jumps already done. For example, 3 needed of 4 total
				// gives 1 - 0.75 = 0.25, shown as 25% with a 145-unit bar.
				float progress = 1f - Mathf.Clamp01((float)(int)PLServer.Instance.JumpsNeededToResearchTalent / (float)GetJumpsToResearchTalent_WithCurrentContext(researchingTalentInfo, this));
				ResearchInProgressText.text = PLLocalize.Localize("Researching ") + researchingTalentInfo.Name + ": " + (progress * 100f).ToString("0") + "%";
				ResearchInProgressTextBelow.text = PLServer.Instance.JumpsNeededToResearchTalent + PLLocalize.Localize(" more warp drive activations needed to complete research.");
				// Alpha follows Time.time mod 2, clamped to 0.5–1, so the line dims and ramps back
				// every two seconds.
				ResearchInProgressTextBelow.color = PLInGameUI.FromAlpha(ResearchInProgressTextBelow.color, Mathf.Clamp(Time.time % 2f, 0.5f, 1f));
				PLGlobal.SafeGameObjectSetActive(TalentResearchProgressBar.gameObject, progress > 0.01f);
				PLGlobal.SafeGameObjectSetActive(TalentResearchProgressBarMotion.gameObject, progress > 0.01f);
				TalentResearchProgressBar_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 580f * progress);
				// The motion overlay sweeps from zero to the filled width once per second. Its
				// alpha min(1 - t, t) peaks at 0.5 mid-sweep.
				TalentResearchProgressBarMotion_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 580f * progress * (Time.time % 1f));
				TalentResearchProgressBarMotion.color = PLInGameUI.FromAlpha(TalentResearchProgressBarMotion.color, Mathf.Min(1f - Time.time % 1f, Time.time % 1f));
				isResearching = true;
			}
			// Completion runs only on the master client once the jump count reaches zero.
			// Resetting TalentToResearch to MAX keeps the block from running again.
			if ((int)PLServer.Instance.JumpsNeededToResearchTalent == 0 && PhotonNetwork.isMasterClient)
			{
				PLMusic.PostEvent("play_sx_ui_talent_unlocked", ResearchWorldRoot.gameObject);
				PLServer.Instance.SetTalentAsUnlocked((int)PLServer.Instance.TalentToResearch);
				if (PLAcademy.Instance != null)
				{
					PLAcademy.Instance.TalentsResearched++;
				}
				PLServer.Instance.TalentToResearch = ETalents.MAX;
				List<PLShipComponent> cpuComponents = MyStats.GetComponentsOfType(ESlotType.E_COMP_CPU);
				foreach (PLShipComponent cpuComponent in cpuComponents)
				{
					// Each CPU component whose SubType is 13 adds two fuel capsules, clamped to
					// 0–200. On the player ship it also sends a notification to the friendly
					// class-0 player.
					if (cpuComponent != null && cpuComponent.SubType == 13)
					{
						if (GetIsPlayerShip())
						{
							PLPlayer captain = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
							if (captain != null)
							{
								// The notification carries the local player's ID, a time 8000 ms
								// past the estimated server time, and the component's untranslated
								// name.
								PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", captain.GetPhotonPlayer(), "[STR0] added one more fuel capsule!", PLNetworkManager.Instance.LocalPlayer.GetPlayerID(), PLServer.Instance.GetEstimatedServerMs() + 8000, true, cpuComponent.Name_NoTranslation);
							}
						}
						NumberOfFuelCapsules += 2;
						NumberOfFuelCapsules = Mathf.Clamp(NumberOfFuelCapsules, 0, 200);
					}
				}
			}
		}
		else
		{
			PLGlobal.SafeGameObjectSetActive(ResearchInProgressRoot.gameObject, false);
			if (AllDisplayedResearchTalentChoices.Count == 0)
			{
				selectedDRTC = null;
				// With no buttons built, the no-options text is shown exactly when
				// TalentLockedStatus is nonzero. SetActive is called only when the state differs.
				if (ResearchNoOptionsText.gameObject.activeSelf != (PLServer.Instance.TalentLockedStatus != 0L))
				{
					ResearchNoOptionsText.gameObject.SetActive(PLServer.Instance.TalentLockedStatus != 0L);
				}
			}
			else if (ResearchNoOptionsText.gameObject.activeSelf)
			{
				ResearchNoOptionsText.gameObject.SetActive(false);
			}
			if (selectedDRTC != null)
			{
				PLGlobal.SafeGameObjectSetActive(ResearchRightBG.gameObject, true);
				TalentInfo selectedTalentInfo = PLGlobal.GetTalentInfoForTalentType(selectedDRTC.Talent);
				// The description and cost panel are rebuilt at most once per second. The red
				// flash below therefore picks its phase from whichever half-second the refresh
				// falls in.
				if (Time.time - LastResearchTextUpdateTime > 1f)
				{
					LastResearchTextUpdateTime = Time.time;
					string desc = PLLocalize.Localize(selectedTalentInfo.Desc);
					desc += "\n\n<size=9>";
					string rankText = "(" + selectedTalentInfo.MaxRank + " ";
					// A MaxRank of 1 or less takes the singular label.
					rankText = ((selectedTalentInfo.MaxRank <= 1) ? (rankText + PLLocalize.Localize("RANK") + ")") : (rankText + PLLocalize.Localize("RANKS") + ")"));
					// Class IDs from -1 to 4 add a class line; any other value adds none.
					switch (selectedTalentInfo.ClassID)
					{
					case -1:
						desc = desc + PLLocalize.Localize("ALL CLASS TALENT ") + rankText + "\n";
						break;
					case 0:
						desc = desc + PLLocalize.Localize("CAPTAIN TALENT ") + rankText + "\n";
						break;
					case 1:
						desc = desc + PLLocalize.Localize("PILOT TALENT ") + rankText + "\n";
						break;
					case 2:
						desc = desc + PLLocalize.Localize("SCIENTIST TALENT ") + rankText + "\n";
						break;
					case 3:
						desc = desc + PLLocalize.Localize("WEAPONS SPECIALIST TALENT ") + rankText + "\n";
						break;
					case 4:
						desc = desc + PLLocalize.Localize("ENGINEER TALENT ") + rankText + "\n";
						break;
					}
					bool canAfford = true;
					int costSlot = 0;
					// Only materials with a positive cost are shown. They pack left to right at
					// 65-unit steps from -150, so slots land at -150, -85, -20 and so on.
					for (int m = 0; m < 6; m++)
					{
						if (selectedTalentInfo.ResearchCost[m] > 0)
						{
							PLGlobal.SafeGameObjectSetActive(SelectedTalent_ResearchMaterialTypeBGs[m].gameObject, true);
							PLGlobal.SafeGameObjectSetActive(SelectedTalent_ResearchMaterialTypeText[m].gameObject, true);
							SelectedTalent_ResearchMaterialTypeText[m].text = selectedTalentInfo.ResearchCost[m].ToString();
							if (PLServer.Instance.ResearchMaterials[m] < selectedTalentInfo.ResearchCost[m])
							{
								if (Time.time % 1f < 0.5f)
								{
									SelectedTalent_ResearchMaterialTypeBGs[m].color = Color.white;
									SelectedTalent_ResearchMaterialTypeText[m].color = Color.red * 0.8f;
								}
								else
								{
									SelectedTalent_ResearchMaterialTypeBGs[m].color = Color.red * 0.8f;
									SelectedTalent_ResearchMaterialTypeText[m].color = Color.red;
								}
								canAfford = false;
							}
							else
							{
								SelectedTalent_ResearchMaterialTypeBGs[m].color = Color.white;
								SelectedTalent_ResearchMaterialTypeText[m].color = Color.white;
							}
							SelectedTalent_ResearchMaterialTypeBGs[m].transform.localPosition = new Vector3(-150f + (float)costSlot * 65f, -75f, 0f);
							costSlot++;
						}
						else
						{
							PLGlobal.SafeGameObjectSetActive(SelectedTalent_ResearchMaterialTypeBGs[m].gameObject, false);
							PLGlobal.SafeGameObjectSetActive(SelectedTalent_ResearchMaterialTypeText[m].gameObject, false);
						}
					}
					string descBody = desc;
					desc = descBody + "\n" + PLLocalize.Localize("Warp Charges To Research:") + " " + GetJumpsToResearchTalent_WithCurrentContext(selectedTalentInfo, this) + "</size>";
					// The text is reassigned only when it changed, so an unchanged description
					// does not rebuild the label.
					if (ResearchDesc.text != desc)
					{
						ResearchDesc.text = desc;
					}
					// The research button is shown only when every listed material is covered by
					// current stock.
					PLGlobal.SafeGameObjectSetActive(ResearchButton.gameObject, canAfford);
				}
			}
			else
			{
				PLGlobal.SafeGameObjectSetActive(ResearchRightBG.gameObject, false);
			}
		}
		if (ProcessLockerButton != null)
		{
			// The process button shows only while the research locker inventory holds at least one
			// item.
			if (PLServer.Instance != null && PLServer.Instance.ResearchLockerInventory != null && PLServer.Instance.ResearchLockerInventory.AllItems.Count > 0)
			{
				if (!ProcessLockerButton.gameObject.activeSelf)
				{
					ProcessLockerButton.gameObject.SetActive(true);
				}
			}
			else if (ProcessLockerButton.gameObject.activeSelf)
			{
				ProcessLockerButton.gameObject.SetActive(false);
			}
		}
		// Stale buttons are gathered first and removed in a second loop, because the list cannot
		// be changed while it is being enumerated. Removing the selected one also clears the
		// selection.
		List<DisplayResearchTalentChoice> staleChoices = new List<DisplayResearchTalentChoice>();
		foreach (DisplayResearchTalentChoice choice in AllDisplayedResearchTalentChoices)
		{
			if (!visibleChoices.Contains(choice))
			{
				staleChoices.Add(choice);
			}
		}
		foreach (DisplayResearchTalentChoice stale in staleChoices)
		{
			if (stale == selectedDRTC)
			{
				selectedDRTC = null;
			}
			UnityEngine.Object.Destroy(stale.Button.gameObject);
			AllDisplayedResearchTalentChoices.Remove(stale);
		}
		// Surviving buttons stack downward 42 units apart from y = 90, giving 90, 48, 6, -36 and
		// -78 for a full page.
		float yPos = 90f;
		foreach (DisplayResearchTalentChoice choice in AllDisplayedResearchTalentChoices)
		{
			choice.Button.transform.localPosition = new Vector3(-310f, yPos, 0f);
			yPos -= 42f;
			if (choice == selectedDRTC)
			{
				choice.LeftLabel.color = Color.white;
				ColorBlock colors = choice.Button.colors;
				// The selected button takes the right panel's color for both normal and
				// highlighted states, so it appears joined to the detail panel.
				colors.normalColor = ResearchRightBG.color;
				colors.highlightedColor = ResearchRightBG.color;
				choice.Button.colors = colors;
				choice.BG_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 240f);
			}
			else
			{
				choice.LeftLabel.color = Color.white * 0.7f;
				ColorBlock colors2 = choice.Button.colors;
				colors2.normalColor = Color.black * 0.3f;
				colors2.highlightedColor = Color.gray * 0.3f;
				choice.Button.colors = colors2;
				choice.BG_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 240f);
			}
		}
		// The progress loop sound is started or stopped only when the researching state changes,
		// not every frame.
		if (isResearching != IsPlayingResearchProgressSFX)
		{
			IsPlayingResearchProgressSFX = isResearching;
			if (IsPlayingResearchProgressSFX)
			{
				PLMusic.PostEvent("play_sx_ship_generic_research_progress", ResearchWorldRoot.gameObject);
			}
			else
			{
				PLMusic.PostEvent("stop_sx_ship_generic_research_progress", ResearchWorldRoot.gameObject);
			}
		}
	}

	/// <summary>
	/// Linear search by reference over the displayed hail choices; returns null when none matches.
	/// </summary>
	private DisplayHailTargetChoice GetDHTCFromHailChoice(PLHailChoice hailChoice)
	{
		foreach (DisplayHailTargetChoice choice in AllDisplayedHailTargetChoices)
		{
			if (choice.HailChoice == hailChoice)
			{
				return choice;
			}
		}
		return null;
	}

	private void ClickDHTC(DisplayHailTargetChoice dhtc)
	{
		if (CurrentHailTargetSelection != null)
		{
			// The index is the choice's position in GetAvailableChoices. If the choice is absent,
			// it ends equal to the number of available choices.
			int choiceIndex = 0;
			foreach (PLHailChoice availableChoice in CurrentHailTargetSelection.GetAvailableChoices())
			{
				if (availableChoice == dhtc.HailChoice)
				{
					break;
				}
				choiceIndex++;
			}
			// Applied locally first. A local player with class ID 0 also sends the same index to
			// the master client, with the two flags reversed.
			OnHailChoiceSelected(choiceIndex, false, true);
			if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
			{
				photonView.RPC("OnHailChoiceSelected", PhotonTargets.MasterClient, choiceIndex, true, false);
			}
		}
	}

	private void ClickDHTCInvestigate(DisplayHailTargetChoice dhtc)
	{
		// Proceeds only when a local player exists and either has class ID 0 or a PLAcademy
		// instance is present.
		if (!(PLNetworkManager.Instance.LocalPlayer != null) || (PLNetworkManager.Instance.LocalPlayer.GetClassID() != 0 && !(PLAcademy.Instance != null)))
		{
			return;
		}
		if (CurrentHailTargetSelection != null)
		{
			int choiceIndex = 0;
			foreach (PLHailChoice availableChoice in CurrentHailTargetSelection.GetAvailableChoices())
			{
				if (availableChoice == dhtc.HailChoice)
				{
					break;
				}
				choiceIndex++;
			}
			// Investigation runs only through an RPC to the master client, carrying the index
			// found by the same search used for selection.
			photonView.RPC("OnHailChoiceInvestigated", PhotonTargets.MasterClient, choiceIndex);
		}
	}

	private void PlayHoverSFX()
	{
		// The hover sound is posted on DialogueChoiceBGObj.
		PLMusic.PostEvent("play_sx_playermenu_click_minor", DialogueChoiceBGObj);
	}
}
