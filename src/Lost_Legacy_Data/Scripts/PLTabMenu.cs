/*
 * Runs the tab menu's per-frame selection handling and builds the crew-orders editing widgets at
 * runtime. LateUpdate reads the EventSystem's selected object to track the chosen ship component,
 * pawn item and mission entry, and picks a first entry when nothing is selected. It also shows
 * only the current crew page and copies the custom captain order fields to the options store and
 * server. The selected priority flows through GetSelectedPriority's cache into override creation,
 * where ClickNewPriorityOverride must set the target before CreateNewPriorityOverrideFromMenu can
 * add anything. It also feeds UpdateMetadataDisplays, which matches generated rows and program
 * tiles against current data, creating missing ones and destroying stale ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class PLTabMenu : MonoBehaviour
{
	/// <summary>
	/// Changing the tab enlarges the new tab's label, stamps the change time and plays a click;
	/// assigning the current index again does nothing, so no sound plays.
	/// </summary>
	public int CurrentTabIndex
	{
		get
		{
			return this.m_CurrentTabIndex;
		}
		set
		{
			if (this.m_CurrentTabIndex != value)
			{
				this.m_CurrentTabIndex = value;
				// An out-of-range index such as -1 is still stored and still plays the sound, but
				// no label is scaled.
				if (this.m_CurrentTabIndex >= 0 && this.m_CurrentTabIndex < this.NavButtonsText.Length)
				{
					this.NavButtonsText[this.m_CurrentTabIndex].transform.localScale = Vector3.one * 1.2f;
				}
				// Unscaled time keeps this stamp moving even when the game's time scale is zero.
				this.LastTabIndexChangeTime = Time.unscaledTime;
				PLMusic.PostEvent("play_sx_playermenu_click_minor", base.gameObject);
			}
		}
	}

	public string TimedErrorMsg
	{
		get
		{
			return this.m_TimedErrorMsg;
		}
		set
		{
			// The edit time is stamped half a second ahead, e.g. a message set at 10.0 s records
			// 10.5 s.
			this.m_LastTimedErrorMsgEditTime = Time.unscaledTime + 0.5f;
			this.m_TimedErrorMsg = value;
		}
	}

	private void LateUpdate()
	{
		// The selection is rebuilt from scratch each frame; if several displays somehow matched,
		// the last one in the list wins.
		this.selectedSCD = null;
		for (int i = 0; i < this.allSCDs.Count; i++)
		{
			PLTabMenu.ShipComponentDisplay shipComponentDisplay = this.allSCDs[i];
			if (shipComponentDisplay.Button.gameObject.activeInHierarchy && EventSystem.current.currentSelectedGameObject == shipComponentDisplay.Button.gameObject)
			{
				this.selectedSCD = shipComponentDisplay;
			}
		}
		// Remembering the last real selection and its frame number lets the fallback below wait a
		// few frames before forcing one.
		if (this.selectedSCD != null)
		{
			this.prevSelectedSCD = this.selectedSCD;
			this.LastSelectedSCDSetTime = Time.frameCount;
		}
		// On tab 1 the first entry is forced only after more than two frames with nothing
		// selected, e.g. last selection on frame 100 allows a forced pick from frame 103 onward;
		// this avoids fighting brief selection gaps.
		if (this.TabMenuActive && this.selectedSCD == null && Time.frameCount - this.LastSelectedSCDSetTime > 2 && this.CurrentTabIndex == 1)
		{
			for (int j = 0; j < this.allSCDs.Count; j++)
			{
				PLTabMenu.ShipComponentDisplay shipComponentDisplay2 = this.allSCDs[j];
				// This checks the parent's own active flag, not the button's hierarchy state, and
				// the loop stops at the first such entry.
				if (shipComponentDisplay2.Button.transform.parent.gameObject.activeSelf)
				{
					this.selectedSCD = shipComponentDisplay2;
					EventSystem.current.SetSelectedGameObject(shipComponentDisplay2.Button.gameObject);
					shipComponentDisplay2.Button.Select();
					break;
				}
			}
		}
		// On crew page 0 the starmap button is reselected whenever the selection is lost or has
		// been hidden, so controller navigation always has a target.
		if (this.TabMenuActive && this.CurrentTabIndex == 0 && (EventSystem.current.currentSelectedGameObject == null || !EventSystem.current.currentSelectedGameObject.activeInHierarchy) && this.CrewPageIndex == 0)
		{
			EventSystem.current.SetSelectedGameObject(this.Crew_StarmapButton.gameObject);
		}
		// Each frame on crew page 4, every input field is compared with its option key, e.g. field
		// 2 uses "CCU2"; only a changed field writes the option and calls the server, so idle
		// frames send nothing.
		if (this.TabMenuActive && this.CurrentTabIndex == 0 && this.CrewPageIndex == 4)
		{
			for (int k = 0; k < this.CustomCaptainOrderInputFields.Length; k++)
			{
				string text = "CCU" + k.ToString();
				if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue(text) != this.CustomCaptainOrderInputFields[k].text)
				{
					PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue(text, this.CustomCaptainOrderInputFields[k].text);
					PLServer.Instance.SetCustomCaptainOrderText(k, this.CustomCaptainOrderInputFields[k].text, true);
				}
			}
		}
		// Only the page at CrewPageIndex follows TabMenuActive and every other page is forced off;
		// SetActive runs only when the state actually differs.
		for (int l = 0; l < this.CrewPages.Length; l++)
		{
			if (l == this.CrewPageIndex)
			{
				if (this.CrewPages[l].activeSelf != this.TabMenuActive)
				{
					this.CrewPages[l].SetActive(this.TabMenuActive);
				}
			}
			else if (this.CrewPages[l].activeSelf)
			{
				this.CrewPages[l].SetActive(false);
			}
		}
		// While the mouse is over an item image the previous pawn item stays selected instead of
		// being recomputed, so hovering does not drop the selection.
		if (!this.Inv_MouseOverItemImage)
		{
			this.selectedPID = null;
			for (int m = 0; m < this.allPIDs.Count; m++)
			{
				PLTabMenu.PawnItemDisplay pawnItemDisplay = this.allPIDs[m];
				if (EventSystem.current.currentSelectedGameObject == pawnItemDisplay.Button.gameObject)
				{
					this.selectedPID = pawnItemDisplay;
				}
			}
		}
		else
		{
			this.selectedPID = this.prevSelectedPID;
		}
		if (this.selectedPID != null)
		{
			this.prevSelectedPID = this.selectedPID;
			this.LastSelectedPIDSetTime = Time.frameCount;
		}
		// On tab 2 the first item is selected when nothing is, but not while hovering an item
		// image, while input action 13 is held, or when the list is empty.
		if (this.TabMenuActive && this.CurrentTabIndex == 2 && this.selectedPID == null && !this.Inv_MouseOverItemImage && !PLInput.Instance.GetButton((PLInputBase.EInputActionName)13) && this.allPIDs.Count > 0)
		{
			EventSystem.current.SetSelectedGameObject(this.allPIDs[0].Button.gameObject);
		}
		this.selectedMD = null;
		for (int n = 0; n < this.allMDs.Count; n++)
		{
			PLTabMenu.MissionDisplay missionDisplay = this.allMDs[n];
			// Mission entries are matched through their BG object rather than a button.
			if (EventSystem.current.currentSelectedGameObject == missionDisplay.BG.gameObject)
			{
				this.selectedMD = missionDisplay;
			}
		}
		if (this.selectedMD != null)
		{
			this.prevSelectedMD = this.selectedMD;
			this.LastSelectedMDSetTime = Time.frameCount;
		}
		// Tab 3 falls back to the first mission entry whenever nothing is selected and the list is
		// non-empty.
		if (this.TabMenuActive && this.CurrentTabIndex == 3 && this.selectedMD == null && this.allMDs.Count > 0)
		{
			EventSystem.current.SetSelectedGameObject(this.allMDs[0].BG.gameObject);
		}
	}

	/// <summary>
	/// Goes through the CurrentTabIndex setter, so the same-index guard, label scaling and sound
	/// all apply.
	/// </summary>
	public void SelectTab(int index)
	{
		this.CurrentTabIndex = index;
	}

	/// <summary>
	/// Moves the orders selection to the next or previous player in AllPlayers that is a bot with a
	/// class ID of 0 or more, on team 0 unless showEnemyBots is set. Nothing changes when no player
	/// is selected (-1) or no other player qualifies, though the arrow sound always plays.
	/// </summary>
	public void Crew_PrioritiesArrowClick(bool right)
	{
		PLMusic.PostEvent("play_sx_playermenu_click_arrow", base.gameObject);
		if (this.OrdersListSelectedPlayerID != -1)
		{
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.OrdersListSelectedPlayerID);
			int count = PLServer.Instance.AllPlayers.Count;
			int num = -1;
			int num2;
			// If the selected player is not in the list, num stays -1 and the search below starts
			// from index 0 going right or count-2 going left.
			for (num2 = 0; num2 < count; num2++)
			{
				if (PLServer.Instance.AllPlayers[num2] == playerFromPlayerID)
				{
					num = num2;
					break;
				}
			}
			// Starting at 1 and stopping before count skips the current player and checks each
			// other player once.
			for (int i = 1; i < count; i++)
			{
				if (right)
				{
					num2 = (num + i) % count;
				}
				else
				{
					// C#'s % keeps the dividend's sign, so the wrap below is needed: with num 0, i
					// 1 and count 5, -1 % 5 is -1, which becomes 4.
					num2 = (num - i) % count;
				}
				if (num2 < 0)
				{
					num2 += count;
				}
				PLPlayer plplayer = PLServer.Instance.AllPlayers[num2];
				if (plplayer != null && plplayer.GetClassID() >= 0 && plplayer.IsBot)
				{
					if (plplayer.TeamID == 0 || this.showEnemyBots)
					{
						playerFromPlayerID = PLServer.Instance.AllPlayers[num2];
						this.OrdersListSelectedPlayerID = playerFromPlayerID.GetPlayerID();
						// Switching bots drops the cached priority, zeroes the info request
						// timestamp and destroys every priority row built for the previous bot.
						this.m_cachedSelectedPriority = -1;
						this.m_LastAIPriorityInfoRequestTime = 0f;
						this.selectedPD = null;
						for (int j = 0; j < this.allPDs.Count; j++)
						{
							UnityEngine.Object.Destroy(this.allPDs[j].BG.gameObject);
						}
						this.allPDs.Clear();
						// Returns on the first qualifying bot so only one step is taken per click.
						return;
					}
				}
			}
		}
	}

	public void OnCloseButtonPressed()
	{
		this.TabMenuActive = false;
		PLMusic.PostEvent("play_sx_playermenu_close", base.gameObject);
	}

	/// <summary>
	/// Reference match over allMDs; null entries are skipped.
	/// </summary>
	private bool IsDisplayingMission(PLMissionBase inMission)
	{
		for (int i = 0; i < this.allMDs.Count; i++)
		{
			PLTabMenu.MissionDisplay missionDisplay = this.allMDs[i];
			if (missionDisplay != null && missionDisplay.Mission == inMission)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Null missions and hidden pickup missions are never shown. Otherwise MissionTabIndex picks
	/// the list: 0 shows missions neither abandoned nor ended, 2 shows ended ones, and any other
	/// value shows abandoned ones.
	/// </summary>
	private bool ShouldDisplayMission(PLMissionBase inMission)
	{
		if (inMission != null)
		{
			if (inMission.MyMissionData != null)
			{
				PickupMissionData pickupMissionData = inMission.MyMissionData as PickupMissionData;
				if (pickupMissionData != null && pickupMissionData.Hidden)
				{
					return false;
				}
			}
			if (this.MissionTabIndex == 0)
			{
				return !inMission.Abandoned && !inMission.Ended;
			}
			if (this.MissionTabIndex == 2)
			{
				return inMission.Ended;
			}
			return inMission.Abandoned;
		}
		return false;
	}

	/// <summary>
	/// Only stores the filter index and plays a click; the filter is applied through
	/// ShouldDisplayMission.
	/// </summary>
	public void SetMissionTypeToDisplay(int inType)
	{
		this.MissionTabIndex = inType;
		PLMusic.PostEvent("play_ingamemenu_ui_click", base.gameObject);
	}

	/// <summary>
	/// While crew page 2 of tab 0 is open with a player chosen, the selected priority row refreshes
	/// the cache. With returnLastValidValue true, the cached pair is returned even when the menu is
	/// closed, and it is -1 after a bot switch. With false, both outputs are -1 although the cache
	/// may still be refreshed.
	/// </summary>
	public int GetSelectedPriority(out int PriorityType, bool returnLastValidValue = true)
	{
		if (this.TabMenuActive && this.CurrentTabIndex == 0 && this.CrewPageIndex == 2 && this.OrdersListSelectedPlayerID != -1)
		{
			foreach (PLTabMenu.PrioritiesDisplay prioritiesDisplay in this.allPDs)
			{
				if (prioritiesDisplay != null && this.selectedPD == prioritiesDisplay)
				{
					this.m_cachedSelectedPriority = prioritiesDisplay.AIPriority.PriID;
					this.m_cachedSelectedPriority_Type = prioritiesDisplay.PriorityType;
					if (returnLastValidValue)
					{
						PriorityType = this.m_cachedSelectedPriority_Type;
						return this.m_cachedSelectedPriority;
					}
					break;
				}
			}
		}
		if (returnLastValidValue)
		{
			PriorityType = this.m_cachedSelectedPriority_Type;
			return this.m_cachedSelectedPriority;
		}
		PriorityType = -1;
		return -1;
	}

	/// <summary>
	/// These wrappers fix the override type to 0, 1 or 2 for buttons that pass only a subtype.
	/// </summary>
	public void CreateNewAlertLevelPriorityOverrideFromMenu(int subtype)
	{
		this.CreateNewPriorityOverrideFromMenu(0, subtype);
	}

	public void CreateNewCaptainsOrderPriorityOverrideFromMenu(int subtype)
	{
		this.CreateNewPriorityOverrideFromMenu(1, subtype);
	}

	public void CreateNewCustomEventPriorityOverrideFromMenu(int subtype)
	{
		this.CreateNewPriorityOverrideFromMenu(2, subtype);
	}

	/// <summary>
	/// Acts only after ClickNewPriorityOverride has stored a target. A target of -1, a missing
	/// player or a missing priority does nothing and leaves the menu open. Otherwise one override
	/// is added, the menu is hidden and the targets are reset, so a repeated click cannot add a
	/// duplicate.
	/// </summary>
	public void CreateNewPriorityOverrideFromMenu(int type, int subtype)
	{
		if (this.NewOverride_TargetPriority != -1)
		{
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.NewOverride_TargetPlayerID);
			if (playerFromPlayerID != null)
			{
				AIPriority priorityWithPriID = playerFromPlayerID.GetAIData().GetPriorityWithPriID(this.NewOverride_TargetPriority);
				if (priorityWithPriID != null)
				{
					PLAIPriorityOverride item = new PLAIPriorityOverride((EPriorityOverrideType)type, subtype, 2, false, 50)
					{
						LocalEditTime = Time.unscaledTime
					};
					priorityWithPriID.Overrides.Add(item);
					this.NewOverrideMenu.SetActive(false);
					this.NewOverride_TargetPlayerID = -1;
					this.NewOverride_TargetPriority = -1;
				}
			}
		}
	}

	/// <summary>
	/// Captures the orders-list player and the cached selected priority as the target for a new
	/// override. The menu opens only when the priority has fewer than 15 overrides: 14 opens it,
	/// while 15 shows the timed error. Every failure path resets both targets to -1 so a later
	/// create call is ignored.
	/// </summary>
	public void ClickNewPriorityOverride()
	{
		this.NewOverride_TargetPlayerID = this.OrdersListSelectedPlayerID;
		this.NewOverride_TargetPriority = this.GetSelectedPriority(out this.NewOverride_TargetPriorityType, true);
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.NewOverride_TargetPlayerID);
		if (playerFromPlayerID != null)
		{
			AIPriority priorityWithPriID = playerFromPlayerID.GetAIData().GetPriorityWithPriID(this.NewOverride_TargetPriority);
			if (priorityWithPriID != null)
			{
				if (priorityWithPriID.Overrides.Count < 15)
				{
					this.NewOverrideMenu.SetActive(true);
					this.NewOverride_CustomEventCategory = 0;
				}
				else
				{
					// This goes through the static Instance rather than this object.
					PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Priority has the maximum number of overrides!", false);
					this.NewOverride_TargetPlayerID = -1;
					this.NewOverride_TargetPriority = -1;
				}
			}
			else
			{
				this.NewOverride_TargetPlayerID = -1;
				this.NewOverride_TargetPriority = -1;
			}
		}
		else
		{
			this.NewOverride_TargetPlayerID = -1;
			this.NewOverride_TargetPriority = -1;
		}
	}

	/// <summary>
	/// Finds the row built for this exact metadata object by reference; null means none has been
	/// built yet.
	/// </summary>
	public PLTabMenu.MetadataDisplay GetMetaDataDisplayFromMetaData(PLPriorityMetadata metaData)
	{
		using (List<PLTabMenu.MetadataDisplay>.Enumerator enumerator = this.allMetaDs.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLTabMenu.MetadataDisplay metadataDisplay = enumerator.Current;
				if (metadataDisplay.Data == metaData)
				{
					return metadataDisplay;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Reconciles generated rows with the selected priority's metadata: existing rows are reused,
	/// new metadata gets a row, and rows not reached this call are destroyed. Program tiles are
	/// handled the same way while the program priority menu is open.
	/// </summary>
	public void UpdateMetadataDisplays()
	{
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.OrdersListSelectedPlayerID);
		this.processedMetaDs.Clear();
		this.toDeleteMetaDs.Clear();
		if (playerFromPlayerID != null && playerFromPlayerID.GetAIData() != null)
		{
			int num;
			// This uses the cached selection, so rows can still reflect a priority chosen earlier.
			int num2 = this.GetSelectedPriority(out num, true);
			float num3 = 0f;
			AIPriority priorityWithPriID = playerFromPlayerID.GetAIData().GetPriorityWithPriID(num2);
			// Only priorities of type 0 show metadata rows; in any other case nothing is processed
			// and every existing row is destroyed below.
			if (priorityWithPriID != null && num == 0)
			{
				int num4 = 0;
				using (List<PLPriorityMetadata>.Enumerator enumerator = priorityWithPriID.Metadata.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PLPriorityMetadata plpriorityMetadata = enumerator.Current;
						if (plpriorityMetadata != null)
						{
							PLTabMenu.MetadataDisplay metadataDisplay = this.GetMetaDataDisplayFromMetaData(plpriorityMetadata);
							if (metadataDisplay == null)
							{
								metadataDisplay = new PLTabMenu.MetadataDisplay();
								metadataDisplay.Data = plpriorityMetadata;
								// Each row is a code-built root under MetadataRoot with a 160x24
								// name label at x -200 that shrinks its text between sizes 17 and
								// 8 to fit.
								GameObject gameObject = new GameObject("MetadataDisplay");
								gameObject.transform.parent = this.MetadataRoot.transform;
								metadataDisplay.Root = NGUITools.AddMissingComponent<RectTransform>(gameObject);
								gameObject.transform.localPosition = Vector3.zero;
								gameObject.transform.localRotation = Quaternion.identity;
								gameObject.transform.localScale = Vector3.one;
								Text component = new GameObject("MetadataName", new Type[]
								{
									typeof(Text)
								}).GetComponent<Text>();
								metadataDisplay.Name = component;
								component.transform.parent = gameObject.transform;
								component.transform.localPosition = new Vector3(-200f, 0f, 0f);
								component.transform.localRotation = Quaternion.identity;
								component.transform.localScale = Vector3.one;
								component.text = metadataDisplay.Data.Name;
								component.color = Color.white;
								component.alignment = TextAnchor.MiddleLeft;
								component.font = PLGlobal.Instance.MainFont;
								component.resizeTextForBestFit = true;
								component.fontSize = 17;
								component.resizeTextMinSize = 8;
								component.resizeTextMaxSize = 17;
								component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 160f);
								component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 24f);
								// Type 0 expects a Float and type 1 a FloatRange. Any other type,
								// or a failed cast, gets only the name label and no DataText. Both
								// handled types place the value at x -20, plus at 70 and minus at
								// 100, each button 24x24.
								int metadataType = metadataDisplay.Data.MetadataType;
								if (metadataType != 0)
								{
									if (metadataType == 1)
									{
										PLPriorityMetadata_FloatRange mdFloatRange = metadataDisplay.Data as PLPriorityMetadata_FloatRange;
										if (mdFloatRange != null)
										{
											Text component2 = new GameObject("MetadataData", new Type[]
											{
												typeof(Text)
											}).GetComponent<Text>();
											metadataDisplay.DataText = component2;
											component2.transform.parent = gameObject.transform;
											component2.transform.localPosition = new Vector3(-20f, 0f, 0f);
											component2.transform.localRotation = Quaternion.identity;
											component2.transform.localScale = Vector3.one;
											component2.text = mdFloatRange.Data.ToString("0.0");
											component2.color = Color.white;
											component2.alignment = TextAnchor.MiddleLeft;
											component2.font = PLGlobal.Instance.MainFont;
											component2.resizeTextForBestFit = false;
											component2.fontSize = 17;
											Image button = new GameObject("Plus", new Type[]
											{
												typeof(Image),
												typeof(Button)
											}).GetComponent<Image>();
											Button button2 = button.GetComponent<Button>();
											button.sprite = PLGlobal.Instance.TabMenu_SmallPlus;
											button.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 24f);
											button.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 24f);
											button.transform.parent = gameObject.transform;
											button.transform.localPosition = new Vector3(70f, 0f, 0f);
											button.transform.localRotation = Quaternion.identity;
											button.transform.localScale = Vector3.one;
											ColorBlock colors = default(ColorBlock);
											colors.normalColor = Color.white * 0.8f;
											colors.highlightedColor = Color.white;
											colors.pressedColor = Color.black;
											colors.selectedColor = Color.white;
											colors.colorMultiplier = 1f;
											button2.colors = colors;
											// The delegate captures this row's metadata and label,
											// so each button edits its own value and redraws its
											// own text.
											button2.onClick.AddListener(new UnityAction(delegate()
											{
												mdFloatRange.ModifyData(true);
												component2.text = mdFloatRange.Data.ToString("0.0");
											}));
											Image button3 = new GameObject("Minus", new Type[]
											{
												typeof(Image),
												typeof(Button)
											}).GetComponent<Image>();
											Button button4 = button3.GetComponent<Button>();
											button3.sprite = PLGlobal.Instance.TabMenu_SmallMinus;
											button3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 24f);
											button3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 24f);
											button3.transform.parent = gameObject.transform;
											button3.transform.localPosition = new Vector3(100f, 0f, 0f);
											button3.transform.localRotation = Quaternion.identity;
											button3.transform.localScale = Vector3.one;
											// The minus button passes false to ModifyData, unlike
											// the plus button's true.
											button4.onClick.AddListener(new UnityAction(delegate()
											{
												mdFloatRange.ModifyData(false);
												component2.text = mdFloatRange.Data.ToString("0.0");
											}));
											button4.colors = colors;
										}
									}
								}
								else
								{
									PLPriorityMetadata_Float mdFloat = metadataDisplay.Data as PLPriorityMetadata_Float;
									if (mdFloat != null)
									{
										Text component3 = new GameObject("MetadataData", new Type[]
										{
											typeof(Text)
										}).GetComponent<Text>();
										metadataDisplay.DataText = component3;
										component3.transform.parent = gameObject.transform;
										component3.transform.localPosition = new Vector3(-20f, 0f, 0f);
										component3.transform.localRotation = Quaternion.identity;
										component3.transform.localScale = Vector3.one;
										component3.text = mdFloat.Data.ToString("0.0");
										component3.color = Color.white;
										component3.alignment = TextAnchor.MiddleLeft;
										component3.font = PLGlobal.Instance.MainFont;
										component3.resizeTextForBestFit = false;
										component3.fontSize = 17;
										Image button5 = new GameObject("Plus", new Type[]
										{
											typeof(Image),
											typeof(Button)
										}).GetComponent<Image>();
										Button button6 = button5.GetComponent<Button>();
										button5.sprite = PLGlobal.Instance.TabMenu_SmallPlus;
										button5.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 24f);
										button5.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 24f);
										button5.transform.parent = gameObject.transform;
										button5.transform.localPosition = new Vector3(70f, 0f, 0f);
										button5.transform.localRotation = Quaternion.identity;
										button5.transform.localScale = Vector3.one;
										ColorBlock colors2 = default(ColorBlock);
										colors2.normalColor = Color.white * 0.8f;
										colors2.highlightedColor = Color.white;
										colors2.pressedColor = Color.black;
										colors2.selectedColor = Color.white;
										colors2.colorMultiplier = 1f;
										button6.colors = colors2;
										button6.onClick.AddListener(new UnityAction(delegate()
										{
											mdFloat.ModifyData(true);
											component3.text = mdFloat.Data.ToString("0.0");
										}));
										Image button7 = new GameObject("Minus", new Type[]
										{
											typeof(Image),
											typeof(Button)
										}).GetComponent<Image>();
										Button button8 = button7.GetComponent<Button>();
										button7.sprite = PLGlobal.Instance.TabMenu_SmallMinus;
										button7.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 24f);
										button7.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 24f);
										button7.transform.parent = gameObject.transform;
										button7.transform.localPosition = new Vector3(100f, 0f, 0f);
										button7.transform.localRotation = Quaternion.identity;
										button7.transform.localScale = Vector3.one;
										button8.onClick.AddListener(new UnityAction(delegate()
										{
											mdFloat.ModifyData(false);
											component3.text = mdFloat.Data.ToString("0.0");
										}));
										button8.colors = colors2;
									}
								}
								// Rows enter allMetaDs only when created, which keeps one row per
								// metadata object.
								this.allMetaDs.Add(metadataDisplay);
							}
							// Values are redrawn on every call, so changes made outside these
							// buttons still appear.
							int metadataType2 = metadataDisplay.Data.MetadataType;
							if (metadataType2 != 0)
							{
								if (metadataType2 == 1)
								{
									PLPriorityMetadata_FloatRange plpriorityMetadata_FloatRange = metadataDisplay.Data as PLPriorityMetadata_FloatRange;
									if (plpriorityMetadata_FloatRange != null)
									{
										metadataDisplay.DataText.text = plpriorityMetadata_FloatRange.Data.ToString("0.0");
									}
								}
							}
							else
							{
								PLPriorityMetadata_Float plpriorityMetadata_Float = metadataDisplay.Data as PLPriorityMetadata_Float;
								if (plpriorityMetadata_Float != null)
								{
									metadataDisplay.DataText.text = plpriorityMetadata_Float.Data.ToString("0.0");
								}
							}
							// Rows stack by 35 units in data order: the first at y 0, the third at
							// y 70. Null entries take no slot.
							metadataDisplay.Root.transform.localPosition = new Vector3(0f, num3);
							num3 += 35f;
							this.processedMetaDs.Add(metadataDisplay);
						}
						num4++;
					}
				}
			}
		}
		// Stale rows are gathered first and removed in a second pass, because removing from
		// allMetaDs while enumerating it would throw.
		using (List<PLTabMenu.MetadataDisplay>.Enumerator enumerator2 = this.allMetaDs.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				PLTabMenu.MetadataDisplay metadataDisplay2 = enumerator2.Current;
				if (!this.processedMetaDs.Contains(metadataDisplay2))
				{
					this.toDeleteMetaDs.Add(metadataDisplay2);
				}
			}
		}
		using (List<PLTabMenu.MetadataDisplay>.Enumerator enumerator2 = this.toDeleteMetaDs.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				PLTabMenu.MetadataDisplay metadataDisplay3 = enumerator2.Current;
				this.allMetaDs.Remove(metadataDisplay3);
				UnityEngine.Object.Destroy(metadataDisplay3.Root.gameObject);
			}
		}
		// Program tiles are updated only while the program priority menu is open; otherwise
		// existing tiles are left as they are.
		if (this.NewProgramPriorityMenu.activeSelf)
		{
			this.ProcessedMetaDataDisplays.Clear();
			this.ToDeleteMetaDataDisplays.Clear();
			// Each distinct program subtype on the player ship gets one tile, so two copies of the
			// same program show once.
			List<byte> list = new List<byte>();
			using (List<PLShipComponent>.Enumerator enumerator3 = PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, true).GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					PLShipComponent plshipComponent = enumerator3.Current;
					if (plshipComponent != null && !list.Contains((byte)plshipComponent.SubType))
					{
						list.Add((byte)plshipComponent.SubType);
					}
				}
			}
			int num5 = 0;
			int num6 = 0;
			using (List<byte>.Enumerator enumerator4 = list.GetEnumerator())
			{
				while (enumerator4.MoveNext())
				{
					byte program = enumerator4.Current;
					// An existing tile for this program is reused; a new one is built from the
					// prefab only on first sight.
					PLTabMenu.ProgramMetadataDisplay programMetadataDisplay = this.GetMetaDataDisplayFromProgram(program);
					if (programMetadataDisplay == null)
					{
						programMetadataDisplay = new PLTabMenu.ProgramMetadataDisplay();
						programMetadataDisplay.Program = program;
						GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this.ProgramPriDisplayPrefab);
						programMetadataDisplay.Root = gameObject2;
						programMetadataDisplay.Root.transform.parent = this.ProgramPriorityGridBG.transform;
						programMetadataDisplay.Root.transform.localPosition = new Vector3(-40f, 40f, 0f);
						programMetadataDisplay.Root.transform.localRotation = Quaternion.identity;
						programMetadataDisplay.Root.transform.localScale = Vector3.one;
						programMetadataDisplay.Name = gameObject2.GetComponentInChildren<Text>();
						programMetadataDisplay.PriorityBtns = new Button[5];
						programMetadataDisplay.PriorityImages = new Image[5];
						foreach (Button button9 in gameObject2.GetComponentsInChildren<Button>())
						{
							// The text after the first three characters of each button's name is
							// its slot index, so names must end in a number from 0 to 4 to fit the
							// five-slot arrays. A non-numeric suffix makes int.Parse throw.
							int buttonIndex = int.Parse(button9.name.Substring(3));
							programMetadataDisplay.PriorityBtns[buttonIndex] = button9;
							programMetadataDisplay.PriorityImages[buttonIndex] = button9.GetComponent<Image>();
							// program and buttonIndex are fresh per iteration, so each button
							// reports its own program and slot.
							button9.onClick.AddListener(delegate()
							{
								this.ClickEditProgramPriority(program, (byte)buttonIndex);
							});
						}
						ColorBlock colors3 = default(ColorBlock);
						colors3.normalColor = Color.white * 0.8f;
						colors3.highlightedColor = Color.white;
						colors3.selectedColor = Color.white;
						// The label is the program byte shown as its EWarpDriveProgramType name.
						programMetadataDisplay.Name.text = ((EWarpDriveProgramType)program).ToString();
						this.ProgramMetaDataDisplays.Add(programMetadataDisplay);
					}
					// Tiles fill two columns: num6 picks the column and num5 the row. For example,
					// the third program lands in row 1, column 0, at (-230, 200).
					if (num6 > 1)
					{
						num6 = 0;
						num5++;
					}
					programMetadataDisplay.Root.transform.localPosition = new Vector3((num6 == 0) ? -230f : 230f, 270f - 70f * num5, 0f);
					// Slots up to and including the stored level get the filled sprite and higher
					// slots the outline. For example, level 2 fills slots 0-2 and outlines 3-4.
					// With no player the sprites are left untouched.
					PLPriorityMetadata_ProgramPriorityArray priorityMetadata_ScientistPrograms = (playerFromPlayerID != null) ? playerFromPlayerID.priorityMetadata_ScientistPrograms : null;
					for (int k = 0; priorityMetadata_ScientistPrograms != null && k < programMetadataDisplay.PriorityBtns.Length; k++)
					{
						if (k > priorityMetadata_ScientistPrograms.SafeGetDataElement(program))
						{
							PLGlobal.SafeSetSprite(programMetadataDisplay.PriorityImages[k], this.OrderOutlineSprite);
						}
						else
						{
							PLGlobal.SafeSetSprite(programMetadataDisplay.PriorityImages[k], this.OrderFilledSprite);
						}
					}
					num6++;
					this.ProcessedMetaDataDisplays.Add(programMetadataDisplay);
				}
			}
			// Same two-pass removal as the metadata rows, here for program tiles no longer on the
			// ship.
			using (List<PLTabMenu.ProgramMetadataDisplay>.Enumerator enumerator5 = this.ProgramMetaDataDisplays.GetEnumerator())
			{
				while (enumerator5.MoveNext())
				{
					PLTabMenu.ProgramMetadataDisplay item = enumerator5.Current;
					if (item != null && !this.ProcessedMetaDataDisplays.Contains(item))
					{
						this.ToDeleteMetaDataDisplays.Add(item);
					}
				}
			}
			using (List<PLTabMenu.ProgramMetadataDisplay>.Enumerator enumerator5 = this.ToDeleteMetaDataDisplays.GetEnumerator())
			{
				while (enumerator5.MoveNext())
				{
					PLTabMenu.ProgramMetadataDisplay programMetadataDisplay2 = enumerator5.Current;
					this.ProgramMetaDataDisplays.Remove(programMetadataDisplay2);
					UnityEngine.Object.Destroy(programMetadataDisplay2.Root);
				}
			}
		}
	}

	/// <summary>
	/// Writes the level into the player captured by the int overload, not the current orders
	/// selection. With no such player nothing changes, and the tile sprites update on the next
	/// UpdateMetadataDisplays call.
	/// </summary>
	public void ClickEditProgramPriority(byte program, byte value)
	{
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.NewProgram_TargetPlayerID);
		if (playerFromPlayerID != null)
		{
			playerFromPlayerID.priorityMetadata_ScientistPrograms.Data[program] = value;
		}
	}

	/// <summary>
	/// Opens the program priority menu and records the target player, priority and metadata index;
	/// this must run before a tile click so the byte overload has a player to write to.
	/// </summary>
	public void ClickEditProgramPriority(int metaDataIndex)
	{
		this.NewProgramPriorityMenu.SetActive(true);
		this.NewProgram_TargetPlayerID = this.OrdersListSelectedPlayerID;
		this.NewProgram_TargetPriority = this.GetSelectedPriority(out this.NewProgram_TargetPriorityType, true);
		this.NewProgram_TargetMetadataIndex = metaDataIndex;
	}

	public bool IsDisplayingOrderMenu()
	{
		return this.cachedIsDisplayingOrderMenu;
	}

	public void ClickToggleFlashlight()
	{
		// The toggle runs only when a local pawn exists and its controller is a
		// PLPlayerController; otherwise the click is ignored.
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.MyController != null)
		{
			PLPlayerController plplayerController = PLNetworkManager.Instance.MyLocalPawn.MyController as PLPlayerController;
			if (plplayerController != null)
			{
				plplayerController.ToggleFlashlight();
			}
		}
	}

	public void ClickResetVROrientation()
	{
		PLCameraSystem.Instance.ResetVROrientation();
	}
}
