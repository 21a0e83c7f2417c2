/*
 * Manages the comms hailing panel: which hail target is selected, the paged list of reply buttons
 * for it, and the networked choose and investigate actions, plus a few unrelated ship hooks for
 * warp layers, power use, ammo refills and sensor dish control. UpdateAllHailTargetsList
 * reconciles CurrentHailTargetSelection with the networked TargetHailTargetID, then
 * UpdateHailTargets rebuilds the list of candidate targets. UpdateHailTargetChoices builds,
 * relabels, lays out and destroys one button per visible choice. The buttons feed ClickDHTC and
 * ClickDHTCInvestigate, and the RPC handlers OnHailChoiceSelected and OnHailChoiceInvestigated
 * find the choice again by its position in GetAvailableChoices, so every client must enumerate the
 * same choices in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class PLShipInfo : PLShipInfoBase
{
	/// <summary>
	/// Syncs the on-screen choice buttons with the current target's available choices for the
	/// current page. It reuses an existing entry per choice or builds a new UI hierarchy, refreshes
	/// labels, destroys entries no longer shown, restacks the rest vertically, and tracks how long
	/// a selected target has had no choices.
	/// </summary>
	private void UpdateHailTargetChoices()
	{
		List<DisplayHailTargetChoice> shownChoices = new List<DisplayHailTargetChoice>();
		if (this.CurrentHailTargetSelection != null)
		{
			int choiceIndex = 0;
			// Pages hold five choices each: page 2 shows enumeration indices 10 through 14, and
			// choices outside the window are counted but not displayed.
			int pageStart = this.DialogueChoicePage * 5;
			int pageEnd = pageStart + 5;
			foreach (PLHailChoice hailChoice in this.CurrentHailTargetSelection.GetAvailableChoices())
			{
				if (choiceIndex >= pageStart && choiceIndex < pageEnd)
				{
					// Reuses the display entry already built for this choice, so buttons persist
					// across calls instead of being rebuilt each time.
					DisplayHailTargetChoice displayHailTargetChoice = this.GetDHTCFromHailChoice(hailChoice);
					PLHailChoice_LineData lineDataChoice = hailChoice as PLHailChoice_LineData;
					if (displayHailTargetChoice == null)
					{
						displayHailTargetChoice = new DisplayHailTargetChoice();
						GameObject choiceObj = new GameObject("DHTC", new Type[]
						{
							typeof(Image),
							typeof(Button)
						});
						// Parented under the dialogue background, with the local transform reset
						// so the new button sits at the parent's origin before the layout pass
						// below moves it.
						choiceObj.transform.SetParent(this.DialogueChoiceBGObj.transform);
						choiceObj.transform.localPosition = Vector3.zero;
						choiceObj.transform.localRotation = Quaternion.identity;
						choiceObj.transform.localScale = Vector3.one;
						choiceObj.layer = 3;
						displayHailTargetChoice.Button = choiceObj.GetComponent<Button>();
						displayHailTargetChoice.BG = choiceObj.GetComponent<Image>();
						ColorBlock colors = displayHailTargetChoice.Button.colors;
						colors.normalColor = Color.white * 0.05f;
						colors.highlightedColor = Color.gray;
						displayHailTargetChoice.Button.colors = colors;
						Navigation navigation = displayHailTargetChoice.Button.navigation;
						navigation.mode = Navigation.Mode.None;
						displayHailTargetChoice.Button.navigation = navigation;
						displayHailTargetChoice.BG.sprite = PLGlobal.Instance.TabFillSprite;
						displayHailTargetChoice.BG.type = Image.Type.Sliced;
						displayHailTargetChoice.BG.color = Color.gray;
						// displayHailTargetChoice is declared inside the loop, so each click
						// handler captures its own entry rather than the last one built.
						displayHailTargetChoice.Button.onClick.AddListener(delegate()
						{
							this.ClickDHTC(displayHailTargetChoice);
						});
						EventTrigger eventTrigger = displayHailTargetChoice.Button.gameObject.AddComponent<EventTrigger>();
						EventTrigger.Entry entry = new EventTrigger.Entry();
						entry.eventID = EventTriggerType.PointerEnter;
						entry.callback.AddListener(delegate(BaseEventData eventData)
						{
							this.PlayHoverSFX();
						});
						eventTrigger.triggers.Add(entry);
						// Copies the current local position into the RectTransform's anchored
						// position before sizing, so sizing starts from where the object was
						// placed.
						displayHailTargetChoice.BG.GetComponent<RectTransform>().anchoredPosition3D = displayHailTargetChoice.BG.transform.localPosition;
						displayHailTargetChoice.BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 500f);
						displayHailTargetChoice.BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
						// Only line-data choices can get an investigate button, and only when one
						// of their actions has type "12". The loop stops at the first match, so at
						// most one button is added.
						if (lineDataChoice != null)
						{
							using (IEnumerator<LineActionData> enumerator2 = lineDataChoice.LineData.Actions.GetEnumerator())
							{
								while (enumerator2.MoveNext())
								{
									if (enumerator2.Current.Type == "12")
									{
										GameObject investigateBtnObj = new GameObject("InvestigateBtnGO", new Type[]
										{
											typeof(Image),
											typeof(Button)
										});
										investigateBtnObj.transform.SetParent(choiceObj.transform);
										investigateBtnObj.transform.localPosition = new Vector3(275f, 0f, 0f);
										investigateBtnObj.transform.localRotation = Quaternion.identity;
										investigateBtnObj.transform.localScale = Vector3.one;
										investigateBtnObj.layer = 3;
										displayHailTargetChoice.InvestigateBtn = investigateBtnObj.GetComponent<Button>();
										displayHailTargetChoice.InvestigateBtnBG = investigateBtnObj.GetComponent<Image>();
										colors = displayHailTargetChoice.InvestigateBtn.colors;
										colors.normalColor = Color.white * 0.7f;
										colors.highlightedColor = Color.white;
										displayHailTargetChoice.InvestigateBtn.colors = colors;
										navigation = displayHailTargetChoice.InvestigateBtn.navigation;
										navigation.mode = Navigation.Mode.None;
										displayHailTargetChoice.InvestigateBtn.navigation = navigation;
										displayHailTargetChoice.InvestigateBtnBG.sprite = PLGlobal.Instance.InvestigateBtnSprite;
										displayHailTargetChoice.InvestigateBtnBG.type = Image.Type.Simple;
										displayHailTargetChoice.InvestigateBtnBG.color = Color.gray;
										displayHailTargetChoice.InvestigateBtn.onClick.AddListener(delegate()
										{
											this.ClickDHTCInvestigate(displayHailTargetChoice);
										});
										EventTrigger eventTrigger2 = displayHailTargetChoice.InvestigateBtn.gameObject.AddComponent<EventTrigger>();
										entry = new EventTrigger.Entry();
										entry.eventID = EventTriggerType.PointerEnter;
										entry.callback.AddListener(delegate(BaseEventData eventData)
										{
											this.PlayHoverSFX();
										});
										eventTrigger2.triggers.Add(entry);
										displayHailTargetChoice.InvestigateBtnBG.GetComponent<RectTransform>().anchoredPosition3D = displayHailTargetChoice.InvestigateBtnBG.transform.localPosition;
										displayHailTargetChoice.InvestigateBtnBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 32f);
										displayHailTargetChoice.InvestigateBtnBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 32f);
										break;
									}
								}
							}
						}
						GameObject leftLabelObj = new GameObject("DHTCText", new Type[]
						{
							typeof(Text)
						});
						leftLabelObj.transform.SetParent(choiceObj.transform);
						leftLabelObj.transform.localPosition = Vector3.zero;
						leftLabelObj.transform.localRotation = Quaternion.identity;
						leftLabelObj.transform.localScale = Vector3.one;
						leftLabelObj.layer = 3;
						displayHailTargetChoice.LeftLabel = leftLabelObj.GetComponent<Text>();
						displayHailTargetChoice.LeftLabel.font = PLGlobal.Instance.MainFont;
						// This unlocalized text is overwritten with the localized version in the
						// label pass below, which runs whenever Labels_Initialized is not yet set.
						displayHailTargetChoice.LeftLabel.text = hailChoice.GetText();
						displayHailTargetChoice.LeftLabel.resizeTextForBestFit = true;
						displayHailTargetChoice.LeftLabel.resizeTextMaxSize = 20;
						displayHailTargetChoice.LeftLabel.resizeTextMinSize = 10;
						displayHailTargetChoice.LeftLabel.alignment = TextAnchor.MiddleLeft;
						displayHailTargetChoice.LeftLabel.GetComponent<RectTransform>().anchoredPosition3D = displayHailTargetChoice.LeftLabel.transform.localPosition;
						displayHailTargetChoice.LeftLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 470f);
						displayHailTargetChoice.LeftLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
						GameObject rightLabelObj = new GameObject("DHTCTextRight", new Type[]
						{
							typeof(Text)
						});
						rightLabelObj.transform.SetParent(choiceObj.transform);
						rightLabelObj.transform.localPosition = Vector3.zero;
						rightLabelObj.transform.localRotation = Quaternion.identity;
						rightLabelObj.transform.localScale = Vector3.one;
						rightLabelObj.layer = 3;
						displayHailTargetChoice.RightLabel = rightLabelObj.GetComponent<Text>();
						displayHailTargetChoice.RightLabel.font = PLGlobal.Instance.MainFont;
						displayHailTargetChoice.RightLabel.resizeTextForBestFit = true;
						displayHailTargetChoice.RightLabel.resizeTextMaxSize = 30;
						displayHailTargetChoice.RightLabel.resizeTextMinSize = 10;
						displayHailTargetChoice.RightLabel.alignment = TextAnchor.MiddleRight;
						displayHailTargetChoice.RightLabel.GetComponent<RectTransform>().anchoredPosition3D = displayHailTargetChoice.RightLabel.transform.localPosition;
						displayHailTargetChoice.RightLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 470f);
						displayHailTargetChoice.RightLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
						displayHailTargetChoice.HailChoice = hailChoice;
						this.AllDisplayedHailTargetChoices.Add(displayHailTargetChoice);
					}
					// Label pass, run once per entry. It can also rerun at random on roughly one
					// call in a thousand, which recomputes percentages, colors and investigate
					// button state.
					if (!displayHailTargetChoice.Labels_Initialized || UnityEngine.Random.value < 0.001f)
					{
						displayHailTargetChoice.Labels_Initialized = true;
						displayHailTargetChoice.RightLabel.text = "";
						displayHailTargetChoice.LeftLabel.text = PLLocalize.Localize(hailChoice.GetText(), false);
						if (lineDataChoice != null)
						{
							string percentText = "";
							PLHailTarget currentHailTargetSelection = this.CurrentHailTargetSelection;
							PLHailTarget_Ship shipTarget = this.CurrentHailTargetSelection as PLHailTarget_Ship;
							if (currentHailTargetSelection != null)
							{
								// A percentage appears only once the target has made this line's
								// percent visible, which OnHailChoiceInvestigated does through
								// MakeLinePercentVisible.
								if (currentHailTargetSelection.IsLinePercentVisible(lineDataChoice.LineData))
								{
									using (IEnumerator<LineActionData> enumerator2 = lineDataChoice.LineData.Actions.GetEnumerator())
									{
										while (enumerator2.MoveNext())
										{
											LineActionData action = enumerator2.Current;
											if (action.Type == "11" || action.Type == "12" || action.Type == "15")
											{
												// Takes the first action of type "11", "12" or "15"
												// and parses its Parameter as a whole number;
												// int.Parse throws if the parameter is not numeric.
												// For example, "50" with a bonus of 0.15 becomes 50
												// + 15 = 65. The clamp then keeps the result between
												// 0 and 100, so "90" plus 0.2 shows 100%.
												int percent = int.Parse(action.Parameter);
												if (action.Type == "11")
												{
													percent += Mathf.RoundToInt(PLHailTarget_Ship.GetIntimidationBonus() * 100f);
												}
												else if (action.Type == "12")
												{
													percent += Mathf.RoundToInt(PLHailTarget_Ship.GetDiplomaticBonus() * 100f);
												}
												percent = Mathf.Clamp(percent, 0, 100);
												percentText = percent.ToString() + "%";
												break;
											}
										}
									}
								}
								// Tints the investigate button only for ship targets or when
								// PLAcademy.Instance exists. It is red once any line of this
								// target has been revealed, and ClassColors[0] while none has.
								if ((shipTarget != null || PLAcademy.Instance != null) && displayHailTargetChoice.InvestigateBtnBG != null)
								{
									if (currentHailTargetSelection.GetLinePercentVisibleCount() > 0)
									{
										displayHailTargetChoice.InvestigateBtnBG.color = Color.red;
									}
									else
									{
										displayHailTargetChoice.InvestigateBtnBG.color = PLGlobal.Instance.ClassColors[0];
									}
								}
							}
							displayHailTargetChoice.RightLabel.text = percentText;
							// The investigate button and the percentage are mutually exclusive:
							// the button shows only while no percentage is displayed and is hidden
							// once one is.
							if (displayHailTargetChoice.InvestigateBtnBG != null)
							{
								if (percentText == "")
								{
									if (!displayHailTargetChoice.InvestigateBtnBG.gameObject.activeSelf)
									{
										displayHailTargetChoice.InvestigateBtnBG.gameObject.SetActive(true);
									}
								}
								else if (displayHailTargetChoice.InvestigateBtnBG.gameObject.activeSelf)
								{
									displayHailTargetChoice.InvestigateBtnBG.gameObject.SetActive(false);
								}
							}
							// Two separate color passes run in order, "12" first and then "11", so
							// a line holding both action types ends up red.
							using (IEnumerator<LineActionData> enumerator2 = lineDataChoice.LineData.Actions.GetEnumerator())
							{
								while (enumerator2.MoveNext())
								{
									if (enumerator2.Current.Type == "12")
									{
										displayHailTargetChoice.RightLabel.color = PLGlobal.Instance.ClassColors[0];
										displayHailTargetChoice.LeftLabel.color = PLGlobal.Instance.ClassColors[0];
										displayHailTargetChoice.BG.color = PLGlobal.Instance.ClassColors[0];
										break;
									}
								}
							}
							using (IEnumerator<LineActionData> enumerator2 = lineDataChoice.LineData.Actions.GetEnumerator())
							{
								while (enumerator2.MoveNext())
								{
									if (enumerator2.Current.Type == "11")
									{
										displayHailTargetChoice.RightLabel.color = Color.red;
										displayHailTargetChoice.LeftLabel.color = Color.red;
										displayHailTargetChoice.BG.color = Color.red;
										break;
									}
								}
							}
						}
					}
					// Marks this entry as still in use so the cleanup below keeps it.
					shownChoices.Add(displayHailTargetChoice);
				}
				choiceIndex++;
			}
		}
		// Entries are collected first and removed afterwards because AllDisplayedHailTargetChoices
		// cannot be modified while it is being enumerated.
		List<DisplayHailTargetChoice> staleChoices = new List<DisplayHailTargetChoice>();
		foreach (DisplayHailTargetChoice displayHailTargetChoice2 in this.AllDisplayedHailTargetChoices)
		{
			if (!shownChoices.Contains(displayHailTargetChoice2))
			{
				staleChoices.Add(displayHailTargetChoice2);
			}
		}
		foreach (DisplayHailTargetChoice displayHailTargetChoice3 in staleChoices)
		{
			// Destroying the button's GameObject also destroys its child label and investigate
			// objects.
			UnityEngine.Object.Destroy(displayHailTargetChoice3.Button.gameObject);
			this.AllDisplayedHailTargetChoices.Remove(displayHailTargetChoice3);
		}
		// Centers the stack on y = -12 with a spacing of 42. With three entries, the start is 42 *
		// 2 * 0.5 - 12 = 30, giving positions 30, -12 and -54. The clamp keeps a single entry at
		// -12 instead of a negative offset.
		float yPos = 42f * (float)Mathf.Clamp(this.AllDisplayedHailTargetChoices.Count - 1, 0, 2147483647) * 0.5f;
		yPos -= 12f;
		foreach (DisplayHailTargetChoice displayHailTargetChoice4 in this.AllDisplayedHailTargetChoices)
		{
			displayHailTargetChoice4.Button.transform.localPosition = new Vector3(-25f, yPos, 0f);
			yPos -= 42f;
		}
		// The timer grows only while a target is selected and no choice is on screen. It resets to
		// zero in every other case, including when nothing is selected.
		if (this.AllDisplayedHailTargetChoices.Count == 0 && this.CurrentHailTargetSelection != null)
		{
			this.TimeWithoutDialogueChoices += Time.deltaTime;
		}
		else
		{
			this.TimeWithoutDialogueChoices = 0f;
		}
	}

	/// <summary>
	/// Default for the base ship: fires are not suppressed. Subclasses can override this.
	/// </summary>
	public virtual bool ShouldShipSuppressFires()
	{
		return false;
	}

	/// <summary>
	/// Default for the base ship: adds no camera smoke.
	/// </summary>
	public virtual float GetCameraSmokeAddition()
	{
		return 0f;
	}

	/// <summary>
	/// Stores only the requested id. UpdateAllHailTargetsList later turns it into
	/// CurrentHailTargetSelection and calls the change hooks.
	/// </summary>
	[PunRPC]
	public virtual void OnHailTargetSelected(int hailTargetID)
	{
		this.TargetHailTargetID = hailTargetID;
	}

	/// <summary>
	/// Finds the choice by its position in GetAvailableChoices, so the index must come from the
	/// same ordering the sender saw. If the matching slot is null, nothing is selected. The
	/// selection time is recorded whenever a target is selected, even when no choice matched.
	/// </summary>
	[PunRPC]
	public virtual void OnHailChoiceSelected(int choiceIndex, bool authority, bool localChoice)
	{
		int index = 0;
		if (this.CurrentHailTargetSelection != null)
		{
			foreach (PLHailChoice hailChoice in this.CurrentHailTargetSelection.GetAvailableChoices())
			{
				if (index == choiceIndex && hailChoice != null)
				{
					hailChoice.OnSelect(authority, localChoice);
					break;
				}
				index++;
			}
			this.LastOnHailChoiceSelectedTime = Time.time;
		}
	}

	/// <summary>
	/// Reveals the chosen line's percentage for the current target. When at least two lines are now
	/// revealed and a random roll falls below 0.4, it sets TargetHailTargetID to -1, which drops
	/// the hail target on the next UpdateAllHailTargetsList.
	/// </summary>
	[PunRPC]
	public virtual void OnHailChoiceInvestigated(int choiceIndex)
	{
		if (this.CurrentHailTargetSelection == null)
		{
			return;
		}
		int index = 0;
		foreach (PLHailChoice hailChoice in this.CurrentHailTargetSelection.GetAvailableChoices())
		{
			if (index == choiceIndex && hailChoice != null)
			{
				PLHailChoice_LineData lineDataChoice = hailChoice as PLHailChoice_LineData;
				if (lineDataChoice != null)
				{
					PLHailTarget currentHailTargetSelection = this.CurrentHailTargetSelection;
					if (currentHailTargetSelection != null)
					{
						currentHailTargetSelection.MakeLinePercentVisible(lineDataChoice.LineData);
						// The first investigation can never end the conversation, because the
						// visible count is then at most one and the loop simply breaks.
						if (UnityEngine.Random.Range(0f, 1f) >= 0.4f || currentHailTargetSelection.GetLinePercentVisibleCount() <= 1)
						{
							break;
						}
						this.TargetHailTargetID = -1;
						return;
					}
				}
			}
			index++;
		}
	}

	/// <summary>
	/// Runs before CurrentHailTargetSelection changes. On the master client, leaving a hostile ship
	/// target makes that ship add this ship to its hostile list, once, because of the Contains
	/// check. The dialogue timer resets on every client.
	/// </summary>
	private void HailTargetAboutToBeChanged()
	{
		if (this.CurrentHailTargetSelection != null && PhotonNetwork.isMasterClient)
		{
			Debug.Log("HailTargetAboutToBeChanged: " + this.CurrentHailTargetSelection.GetHailTargetID().ToString());
			PLHailTarget_Ship shipTarget = this.CurrentHailTargetSelection as PLHailTarget_Ship;
			if (shipTarget != null)
			{
				PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(shipTarget.ShipID);
				if (shipFromID != null && shipTarget.Hostile() && !shipFromID.HostileShips.Contains(this.ShipID))
				{
					shipFromID.AddHostileShip(this);
				}
			}
		}
		this.TimeWithoutDialogueChoices = 0f;
	}

	/// <summary>
	/// Linear search of the global target list that returns the first target with a matching id, or
	/// null when none matches.
	/// </summary>
	private PLHailTarget GetHailTargetWithID(int inID)
	{
		foreach (PLHailTarget hailTarget in PLHailTarget.AllHailTargets)
		{
			if (hailTarget != null && hailTarget.GetHailTargetID() == inID)
			{
				return hailTarget;
			}
		}
		return null;
	}

	/// <summary>
	/// Substitutes the [SHIP_NAME] and [PLAYERSHIP_NAME] placeholders in the cached dialogue text.
	/// The first applies only when the current target is a ship with a non-null GetDAI() whose ship
	/// can be found by id. Placeholders that cannot be resolved stay in the text.
	/// </summary>
	private void FormatNewCacheStrings()
	{
		PLHailTarget_Ship shipTarget = this.CurrentHailTargetSelection as PLHailTarget_Ship;
		if (shipTarget != null && shipTarget.GetDAI() != null)
		{
			PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(shipTarget.ShipID);
			if (shipFromID != null)
			{
				this.lastDisplayedDialogueLeftCache = this.lastDisplayedDialogueLeftCache.Replace("[SHIP_NAME]", PLReadableStringManager.Instance.GetFormattedResultFromInputString(shipFromID.ShipNameValue));
			}
		}
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			this.lastDisplayedDialogueLeftCache = this.lastDisplayedDialogueLeftCache.Replace("[PLAYERSHIP_NAME]", PLReadableStringManager.Instance.GetFormattedResultFromInputString(PLEncounterManager.Instance.PlayerShip.ShipNameValue));
		}
	}

	/// <summary>
	/// -1 means no target. In that case the change hook runs on every call, even when nothing was
	/// selected. For any other id, the hooks and OnSelectedFromCommsScreen run only when the
	/// resolved target differs from the current one.
	/// </summary>
	private void UpdateAllHailTargetsList()
	{
		if (this.TargetHailTargetID == -1)
		{
			this.HailTargetAboutToBeChanged();
			this.CurrentHailTargetSelection = null;
		}
		else
		{
			PLHailTarget hailTargetWithID = this.GetHailTargetWithID(this.TargetHailTargetID);
			if (hailTargetWithID != this.CurrentHailTargetSelection)
			{
				this.HailTargetAboutToBeChanged();
				if (hailTargetWithID != null)
				{
					hailTargetWithID.OnSelectedFromCommsScreen();
				}
				this.CurrentHailTargetSelection = hailTargetWithID;
			}
		}
		// The candidate list is rebuilt after selection, so it can still clear TargetHailTargetID
		// on the master client when the selection has vanished.
		this.UpdateHailTargets();
	}

	/// <summary>
	/// Rebuilds m_AllHailingTargets from the global list, skipping null entries and this ship's own
	/// HailTargetShip.
	/// </summary>
	public void UpdateHailTargets()
	{
		PLHailTarget prevSelectedHailTarget = this.CurrentHailTargetSelection;
		this.m_AllHailingTargets.Clear();
		using (List<PLHailTarget>.Enumerator enumerator = PLHailTarget.AllHailTargets.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLHailTarget hailTarget = enumerator.Current;
				if (hailTarget != null && hailTarget != this.HailTargetShip)
				{
					this.m_AllHailingTargets.Add(hailTarget);
				}
			}
		}
		// The master client clears a target id whose previous selection is no longer in the list.
		// Because nulls are never added, a null previous selection with a non -1 id is also
		// cleared.
		if (PhotonNetwork.isMasterClient && this.TargetHailTargetID != -1 && !this.m_AllHailingTargets.Contains(prevSelectedHailTarget))
		{
			Debug.Log("CLEAR UpdateHailTargets !m_AllHailingTargets.Contains(prevSelectedHailTarget): " + this.TargetHailTargetID.ToString());
			this.TargetHailTargetID = -1;
		}
	}

	/// <summary>
	/// Adds nothing to the base calculation. It exists as an override point.
	/// </summary>
	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
	}

	/// <summary>
	/// Ratio of input to maximum power over non-cargo components on the given conduit. For example,
	/// 300 W drawn against 600 W maximum gives 0.5. It returns 0 when the maximum is zero, which
	/// avoids dividing by zero.
	/// </summary>
	private float GetInternalUsageOfConduit(int inSysInstConduit)
	{
		float usedPower = 0f;
		float maxPower = 0f;
		foreach (PLPoweredShipComponent poweredComponent in PLReactor.GetAllPoweredComponents(this.MyStats))
		{
			if (poweredComponent.SysInstConduit == inSysInstConduit && !poweredComponent.InCargoSlot())
			{
				usedPower += poweredComponent.InputPower_Watts;
				maxPower += poweredComponent.CalculatedMaxPowerUsage_Watts;
			}
		}
		if (maxPower == 0f)
		{
			return 0f;
		}
		return usedPower / maxPower;
	}

	public bool Get_IsInWarpMode()
	{
		return this.warpMode;
	}

	/// <summary>
	/// Warp mode applies only to the player ship while InWarp is set. Layers are swapped only when
	/// the mode actually changes, so repeated calls do nothing.
	/// </summary>
	private void UpdateWarpMode()
	{
		bool shouldBeInWarpMode = base.GetIsPlayerShip() && this.InWarp;
		if (shouldBeInWarpMode != this.warpMode)
		{
			this.warpMode = shouldBeInWarpMode;
			if (this.warpMode)
			{
				// Entering warp moves exterior objects from layer 12 to 9 and from 19 to 27.
				// Leaving warp applies the exact reverse, so objects on other layers are never
				// touched.
				Transform[] componentsInChildren = this.Exterior.GetComponentsInChildren<Transform>();
				foreach (Transform part in componentsInChildren)
				{
					if (part.gameObject.layer == 12)
					{
						part.gameObject.layer = 9;
					}
					else if (part.gameObject.layer == 19)
					{
						part.gameObject.layer = 27;
					}
				}
				return;
			}
			Transform[] componentsInChildren2 = this.Exterior.GetComponentsInChildren<Transform>();
			foreach (Transform part2 in componentsInChildren2)
			{
				if (part2.gameObject.layer == 9)
				{
					part2.gameObject.layer = 12;
				}
				else if (part2.gameObject.layer == 27)
				{
					part2.gameObject.layer = 19;
				}
			}
		}
	}

	/// <summary>
	/// After the base handling, every non-null ammo refill gets a full supply and its clip made
	/// available again.
	/// </summary>
	public override void OnProgramsCharged()
	{
		base.OnProgramsCharged();
		foreach (PLAmmoRefill ammoRefill in this.MyAmmoRefills)
		{
			if (ammoRefill != null)
			{
				ammoRefill.SupplyAmount = 1f;
				ammoRefill.ClipAvailable = true;
			}
		}
	}

	/// <summary>
	/// A player can claim the dish only while it is free (-1). A request of -1 always releases it.
	/// The master client then broadcasts the resulting controller so all clients agree: if player 4
	/// holds the dish and player 7 asks, 4 stays and is rebroadcast.
	/// </summary>
	[PunRPC]
	public void RequestSensorDishController(int playerID)
	{
		if (this.SensorDishControllerPlayerID == -1 || playerID == -1)
		{
			this.SensorDishControllerPlayerID = playerID;
		}
		if (PhotonNetwork.isMasterClient)
		{
			this.photonView.RPC("NewSensorDishController", PhotonTargets.All, new object[]
			{
				this.SensorDishControllerPlayerID
			});
		}
	}

	[PunRPC]
	public void NewSensorDishController(int playerID)
	{
		this.SensorDishControllerPlayerID = playerID;
	}

	[PunRPC]
	public void SetSensorDishTargetShipID(int sensorDishTargetShipID)
	{
		this.SensorDishTargetShipID = sensorDishTargetShipID;
	}

	/// <summary>
	/// Resolves the id to a ship through the encounter manager and stores it in
	/// SensorDishCurrentTarget.
	/// </summary>
	[PunRPC]
	public void SetTractorBeamCurrentTargetID(int tractorBeamCurrentTargetID)
	{
		this.SensorDishCurrentTarget = PLEncounterManager.Instance.GetShipFromID(tractorBeamCurrentTargetID);
	}
}
