/*
 * Keeps the tab menu's mission list in step with the server and handles several other tab-menu
 * actions. UpdateMDs adds a button row for each mission that passes ShouldDisplayMission and is
 * not already shown, removes rows whose mission is gone or no longer displayable, stacks the rows,
 * and fills the info panel for prevSelectedMD. The difficulty helpers compare the crew level with
 * a mission's recommended level; the effect helpers turn chaos and reputation modifiers into short
 * strings. The remaining methods handle crew page switching, VR menu placement and the item lists,
 * where CreatePID builds rows whose clicks reach OnClickPID and send a swap RPC.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class PLTabMenu : MonoBehaviour
{
	/// <summary>
	/// Comparison for sorting ship component displays: by the slot type's integer value first, then
	/// by SlotIndex within the same type, so two components of one type with indices 3 and 1 sort
	/// as 1 then 3.
	/// </summary>
	private int SCDSort(PLTabMenu.ShipComponentDisplay p1, PLTabMenu.ShipComponentDisplay p2)
	{
		if (p1.Slot.Type != p2.Slot.Type)
		{
			return ((int)p1.Slot.Type).CompareTo((int)p2.Slot.Type);
		}
		return p1.SlotIndex.CompareTo(p2.SlotIndex);
	}
	/// <summary>
	/// Linear scan of every sector info; returns the ID of the first one whose MissionSpecificID
	/// equals the argument, or -1 when none matches. If several sectors match, the result follows
	/// the dictionary's enumeration order.
	/// </summary>
	private int GetMissionSectorID(int missionID)
	{
		IEnumerator<PLSectorInfo> enumerator = PLGlobal.Instance.Galaxy.AllSectorInfos.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PLSectorInfo plsectorInfo = enumerator.Current;
			if (plsectorInfo.MissionSpecificID == missionID)
			{
				return plsectorInfo.ID;
			}
		}
		return -1;
	}
	/// <summary>
	/// Grid IDs 0 to 4 select the Basics, Computer, Weapons, Cargo and Thrusters grids; any other
	/// ID does nothing. Without immediate, only the target field is stored and the transform is
	/// left where it is.
	/// </summary>
	public void SetTargetGridLoc(int gridID, Vector3 inTargetPos, bool immediate = false)
	{
		switch (gridID)
		{
		case 0:
			this.ShipComponentsGrid_Basics_TargetLocalPosition = inTargetPos;
			if (immediate)
			{
				this.ShipComponentsGrid_Basics.transform.localPosition = inTargetPos;
				return;
			}
			break;
		case 1:
			this.ShipComponentsGrid_Computer_TargetLocalPosition = inTargetPos;
			if (immediate)
			{
				this.ShipComponentsGrid_Computer.transform.localPosition = inTargetPos;
				return;
			}
			break;
		case 2:
			this.ShipComponentsGrid_Weapons_TargetLocalPosition = inTargetPos;
			if (immediate)
			{
				this.ShipComponentsGrid_Weapons.transform.localPosition = inTargetPos;
				return;
			}
			break;
		case 3:
			this.ShipComponentsGrid_Cargo_TargetLocalPosition = inTargetPos;
			if (immediate)
			{
				this.ShipComponentsGrid_Cargo.transform.localPosition = inTargetPos;
				return;
			}
			break;
		case 4:
			this.ShipComponentsGrid_Thrusters_TargetLocalPosition = inTargetPos;
			if (immediate)
			{
				this.ShipComponentsGrid_Thrusters.transform.localPosition = inTargetPos;
			}
			break;
		default:
			return;
		}
	}
	/// <summary>
	/// Opens the starmap at the sector tied to the selected mission's type; a -1 lookup result
	/// fails the ContainsKey check unless a sector actually has that ID.
	/// </summary>
	public void FindMissionSector()
	{
		if (this.prevSelectedMD != null)
		{
			int missionSectorID = this.GetMissionSectorID(this.prevSelectedMD.Mission.MissionTypeID);
			if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(missionSectorID))
			{
				PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[missionSectorID];
				if (plsectorInfo != null)
				{
					PLStarmap.Instance.OpenStarmapToSector(plsectorInfo);
				}
			}
		}
	}
	/// <summary>
	/// Indexes DifficultyColors by tier; a negative or too-large tier falls back to white instead
	/// of throwing.
	/// </summary>
	private Color GetColorForDifficulty(int difficulty)
	{
		if (difficulty >= 0 && difficulty < this.DifficultyColors.Length)
		{
			return this.DifficultyColors[difficulty];
		}
		return Color.white;
	}
	/// <summary>
	/// Tiers a mission from 0 to 3 by how far its recommended crew level exceeds the current one.
	/// With crew level 10: rec 10 gives 0; rec 12 fits 10*1.2=12, giving 1; rec 14 fits 10*1.5=15,
	/// giving 2; rec 16 gives 3. Returns 0 when the server or mission is missing.
	/// </summary>
	private int GetDifficultyForMission(PLTabMenu.MissionDisplay md)
	{
		if (PLServer.Instance != null && md.Mission != null)
		{
			int recCrewLevel = md.Mission.MyMissionData.RecCrewLevel;
			int num = Mathf.RoundToInt((float)PLServer.Instance.CurrentCrewLevel * 1.2f);
			int num2 = Mathf.RoundToInt((float)PLServer.Instance.CurrentCrewLevel * 1.5f);
			if (PLServer.Instance.CurrentCrewLevel >= recCrewLevel)
			{
				return 0;
			}
			if (num >= recCrewLevel)
			{
				return 1;
			}
			if (num2 >= recCrewLevel)
			{
				return 2;
			}
			return 3;
		}
		return 0;
	}
	/// <summary>
	/// Same tiering as GetDifficultyForMission but with a 1.25 first threshold, so results can
	/// differ: at crew level 20, rec 25 is tier 2 there (24 &lt; 25) yet yellow here (25 &gt;= 25).
	/// </summary>
	private Color GetDifficultlyColorForMission(PLTabMenu.MissionDisplay md)
	{
		if (PLServer.Instance != null && md.Mission != null)
		{
			int recCrewLevel = md.Mission.MyMissionData.RecCrewLevel;
			int num = Mathf.RoundToInt((float)PLServer.Instance.CurrentCrewLevel * 1.25f);
			int num2 = Mathf.RoundToInt((float)PLServer.Instance.CurrentCrewLevel * 1.5f);
			if (PLServer.Instance.CurrentCrewLevel >= recCrewLevel)
			{
				return Color.white;
			}
			if (num >= recCrewLevel)
			{
				return Color.yellow;
			}
			if (num2 >= recCrewLevel)
			{
				return Color.Lerp(Color.yellow, Color.red, 0.5f);
			}
			return Color.red;
		}
		return Color.white;
	}
	private void UpdateMDs()
	{
		// Restyles the mission category buttons; the active tab gets a white background with black
		// label, the others black with white label.
		for (int i = 0; i < this.MissionButtonTypes.Length; i++)
		{
			Color b = Color.black;
			if (i == this.MissionTabIndex)
			{
				b = Color.white;
			}
			// The ColorBlock is only reassigned when the wanted normal colour differs or on the
			// first frame, so unchanged buttons are not touched every frame.
			if (b != this.MissionButtonTypes[i].colors.normalColor || this.firstFrameMissions)
			{
				ColorBlock colors = this.MissionButtonTypes[i].colors;
				if (i == this.MissionTabIndex)
				{
					colors.normalColor = b;
					colors.highlightedColor = Color.gray;
					colors.pressedColor = Color.white;
					colors.selectedColor = Color.gray;
					this.MissionButtonLabels[i].color = Color.black;
				}
				else
				{
					colors.normalColor = b;
					colors.highlightedColor = Color.black;
					colors.pressedColor = Color.black;
					colors.selectedColor = Color.black;
					this.MissionButtonLabels[i].color = Color.white;
				}
				this.MissionButtonTypes[i].colors = colors;
			}
		}
		this.firstFrameMissions = false;
		// Adding and removing rows needs the server and an active menu; the layout and info panel
		// code after this block runs either way.
		if (PLServer.Instance != null && this.TabMenuActive)
		{
			for (int j = 0; j < PLServer.Instance.AllMissions.Count; j++)
			{
				PLMissionBase plmissionBase = PLServer.Instance.AllMissions[j];
				// The explicit == null comparison uses Unity's check, so destroyed mission objects
				// are skipped as well as null entries.
				if (!(plmissionBase == null) && plmissionBase.MyMissionData != null && this.ShouldDisplayMission(plmissionBase) && !this.IsDisplayingMission(plmissionBase))
				{
					PLTabMenu.MissionDisplay missionDisplay = new PLTabMenu.MissionDisplay();
					missionDisplay.Mission = plmissionBase;
					// Each row is a root object with Image and Button parented to MissionGrid,
					// plus a name Text child and, when a recommended level exists, a difficulty
					// Text child.
					GameObject gameObject = new GameObject();
					missionDisplay.BG = gameObject.AddComponent<Image>();
					Button button = gameObject.AddComponent<Button>();
					missionDisplay.BG.sprite = this.TalentBGSprite;
					button.colors = new ColorBlock
					{
						normalColor = Color.grey * 0.5f,
						highlightedColor = Color.grey,
						pressedColor = Color.white,
						selectedColor = Color.grey,
						colorMultiplier = 1f
					};
					gameObject.transform.SetParent(this.MissionGrid.transform);
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.transform.localScale = Vector3.one;
					gameObject.transform.localRotation = Quaternion.identity;
					missionDisplay.BG.type = Image.Type.Sliced;
					// Rows are 673 by 80 units; the name label sits 80 units left of centre and
					// the difficulty label 280 units right.
					missionDisplay.BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 673f);
					missionDisplay.BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 80f);
					GameObject gameObject2 = new GameObject();
					missionDisplay.Name = gameObject2.AddComponent<Text>();
					missionDisplay.Name.text = PLLocalize.Localize(plmissionBase.MyMissionData.Name, false);
					missionDisplay.Name.color = Color.white;
					missionDisplay.Name.alignment = TextAnchor.MiddleLeft;
					missionDisplay.Name.font = PLGlobal.Instance.MainFont;
					missionDisplay.Name.fontSize = 28;
					gameObject2.transform.SetParent(gameObject.transform);
					gameObject2.transform.localPosition = new Vector3(-80f, 0f);
					gameObject2.transform.localScale = Vector3.one;
					gameObject2.transform.localRotation = Quaternion.identity;
					missionDisplay.Name.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 450f);
					missionDisplay.Name.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 80f);
					// A RecCrewLevel of -1 creates no difficulty label, and such rows are later
					// never tinted or given warning marks.
					if (plmissionBase.MyMissionData.RecCrewLevel != -1)
					{
						GameObject gameObject3 = new GameObject();
						missionDisplay.Difficulty = gameObject3.AddComponent<Text>();
						missionDisplay.Difficulty.text = "";
						missionDisplay.Difficulty.color = Color.white;
						missionDisplay.Difficulty.alignment = TextAnchor.MiddleLeft;
						missionDisplay.Difficulty.font = PLGlobal.Instance.MainFont;
						missionDisplay.Difficulty.fontSize = 28;
						gameObject3.transform.SetParent(gameObject.transform);
						gameObject3.transform.localPosition = new Vector3(280f, 0f);
						gameObject3.transform.localScale = Vector3.one;
						gameObject3.transform.localRotation = Quaternion.identity;
						missionDisplay.Difficulty.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 120f);
						missionDisplay.Difficulty.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 80f);
					}
					this.allMDs.Add(missionDisplay);
				}
			}
			// Rows to delete are collected first and removed after the scan, so allMDs is not
			// modified while it is being indexed.
			List<PLTabMenu.MissionDisplay> list = new List<PLTabMenu.MissionDisplay>();
			for (int k = 0; k < this.allMDs.Count; k++)
			{
				PLTabMenu.MissionDisplay missionDisplay2 = this.allMDs[k];
				if (missionDisplay2 != null)
				{
					bool flag = false;
					using (List<PLMissionBase>.Enumerator enumerator = PLServer.Instance.AllMissions.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							PLMissionBase plmissionBase2 = enumerator.Current;
							// A row is kept only while its mission is still in AllMissions and
							// still passes ShouldDisplayMission.
							if (!(plmissionBase2 == null) && missionDisplay2.Mission == plmissionBase2 && this.ShouldDisplayMission(plmissionBase2))
							{
								flag = true;
								break;
							}
						}
					}
					if (flag)
					{
						if (missionDisplay2.Difficulty != null)
						{
							int difficultyForMission = this.GetDifficultyForMission(missionDisplay2);
							Color colorForDifficulty = this.GetColorForDifficulty(difficultyForMission);
							// Tier 0 shows no mark; tiers 1 to 3 show that many exclamation marks.
							switch (difficultyForMission)
							{
							case 1:
								missionDisplay2.Difficulty.text = "!";
								break;
							case 2:
								missionDisplay2.Difficulty.text = "!!";
								break;
							case 3:
								missionDisplay2.Difficulty.text = "!!!";
								break;
							default:
								missionDisplay2.Difficulty.text = "";
								break;
							}
							missionDisplay2.BG.color = colorForDifficulty;
						}
					}
					else
					{
						list.Add(missionDisplay2);
					}
				}
			}
			for (int l = 0; l < list.Count; l++)
			{
				PLTabMenu.MissionDisplay missionDisplay3 = list[l];
				if (missionDisplay3.BG != null)
				{
					// Destroying the root object also destroys the name and difficulty labels
					// parented under it.
					UnityEngine.Object.Destroy(missionDisplay3.BG.gameObject);
				}
				this.allMDs.Remove(missionDisplay3);
			}
		}
		// Rows are stacked 90 units apart from y=0 downward; with three rows num3 ends at -270 and
		// the scroll content is sized to 270.
		float num3 = 0f;
		for (int m = 0; m < this.allMDs.Count; m++)
		{
			PLTabMenu.MissionDisplay missionDisplay4 = this.allMDs[m];
			// On the mission tab with nothing active selected, a row is given focus; the check is
			// repeated per row, so focus normally lands on the first one.
			if (this.TabMenuActive && this.CurrentTabIndex == 3 && (EventSystem.current.currentSelectedGameObject == null || !EventSystem.current.currentSelectedGameObject.activeInHierarchy))
			{
				EventSystem.current.SetSelectedGameObject(missionDisplay4.BG.gameObject);
				missionDisplay4.BG.GetComponent<Button>().Select();
			}
			missionDisplay4.BG.transform.localPosition = new Vector3(0f, num3, 0f);
			num3 -= 90f;
		}
		this.MissionScrollContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -num3);
		// Mission == null also catches a destroyed mission, so a stale selection is dropped here.
		if (this.prevSelectedMD != null && this.prevSelectedMD.Mission == null)
		{
			this.prevSelectedMD = null;
		}
		// LastSelectedMDSetTime holds a frame number; if it is two or more frames old, or the menu
		// is not on the mission tab, control falls through and the info panel is hidden.
		if (this.prevSelectedMD != null && this.prevSelectedMD.Mission != null && Time.frameCount - this.LastSelectedMDSetTime < 2 && this.m_TabMenuActive && this.CurrentTabIndex == 3)
		{
			this.MissionInfo.gameObject.SetActive(true);
			// The abandon button shows only for a local player of class 0, for a mission that has
			// not been abandoned or ended and whose data allows abandoning.
			this.AbandonMissionBtn.gameObject.SetActive(!this.prevSelectedMD.Mission.Abandoned && !this.prevSelectedMD.Mission.Ended && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 && this.prevSelectedMD.Mission != null && this.prevSelectedMD.Mission.MyMissionData != null && this.prevSelectedMD.Mission.MyMissionData.CanBeAbandonedByPlayers);
			this.MissionName.text = PLLocalize.Localize(this.prevSelectedMD.Mission.MyMissionData.Name, false);
			int missionSectorID = this.GetMissionSectorID(this.prevSelectedMD.Mission.MissionTypeID);
			// A found sector is shown as "SE" plus its ID with the jump button enabled; otherwise
			// the label is blank and the button disabled.
			if (missionSectorID != -1)
			{
				this.MissionSectorID.text = "SE " + missionSectorID.ToString();
				this.MissionSectorIDButton.enabled = true;
			}
			else
			{
				this.MissionSectorID.text = "";
				this.MissionSectorIDButton.enabled = false;
			}
			// Objectives are built as rich-text lines, grey with a tick when completed and white
			// with an empty box otherwise; a non-empty RawCustomText switches to the localized
			// CustomText.
			string str = "\n";
			for (int n = 0; n < this.prevSelectedMD.Mission.Objectives.Count; n++)
			{
				PLMissionObjective plmissionObjective = this.prevSelectedMD.Mission.Objectives[n];
				if (plmissionObjective.IsCompleted)
				{
					str += "<color=#AAAAAA>(√) ";
				}
				else
				{
					str += "<color=#FFFFFF>( ) ";
				}
				if (plmissionObjective.RawCustomText == "")
				{
					str += plmissionObjective.ObjectiveText;
				}
				else
				{
					str += PLLocalize.Localize(plmissionObjective.CustomText, false);
				}
				str += "</color>\n";
			}
			// The description follows the objectives after a blank gap; the ship-name placeholder
			// is only replaced when a player ship exists.
			str = str + "\n\n" + PLLocalize.Localize(this.prevSelectedMD.Mission.MyMissionData.Desc, false);
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				str = str.Replace("[PLAYERSHIP_NAME]", PLReadableStringManager.Instance.GetFormattedResultFromInputString(PLEncounterManager.Instance.PlayerShip.ShipNameValue));
			}
			this.MissionDesc.text = str;
			this.MissionRewards.text = "";
			// Only positive rewards are listed, with thousands separators from the N0 format, for
			// example "+12,500 Cr".
			if (this.prevSelectedMD.Mission.MyMissionData.Reward_Credits > 0)
			{
				this.MissionRewards.text = this.MissionRewards.text + "+" + this.prevSelectedMD.Mission.MyMissionData.Reward_Credits.ToString("N0") + " Cr\n";
			}
			if (this.prevSelectedMD.Mission.MyMissionData.Reward_XP > 0)
			{
				this.MissionRewards.text = this.MissionRewards.text + "+" + this.prevSelectedMD.Mission.MyMissionData.Reward_XP.ToString("N0") + " XP\n";
			}
			this.MissionEffects.text = "";
			if (this.prevSelectedMD.Mission.MyMissionData.ChaosModifier != 0)
			{
				// GetEffectsLeftForInt returns an empty string for zero, so no line is added for a
				// modifier that has no effect.
				string effectsLeftForInt = this.GetEffectsLeftForInt(this.prevSelectedMD.Mission.MyMissionData.ChaosModifier);
				if (effectsLeftForInt != "")
				{
					this.MissionEffects.text = this.MissionEffects.text + effectsLeftForInt + " Chaos\n";
				}
			}
			// One line per faction reputation modifier; an index above 4 gets an empty faction
			// label from GetEffectsRepRightForIndex.
			for (int num4 = 0; num4 < this.prevSelectedMD.Mission.MyMissionData.FactionRepModifier.Length; num4++)
			{
				string effectsLeftForInt2 = this.GetEffectsLeftForInt(this.prevSelectedMD.Mission.MyMissionData.FactionRepModifier[num4]);
				if (effectsLeftForInt2 != "")
				{
					this.MissionEffects.text = this.MissionEffects.text + effectsLeftForInt2 + " " + this.GetEffectsRepRightForIndex(num4) + "\n";
				}
			}
			// Returning here skips the hiding step below while the panel is in use.
			return;
		}
		// SetActive(false) is only called when the panel is active, avoiding a redundant call each
		// frame.
		if (this.MissionInfo.gameObject.activeSelf)
		{
			this.MissionInfo.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Maps faction modifier indices 0 to 4 to their reputation labels; any other index yields an
	/// empty string.
	/// </summary>
	private string GetEffectsRepRightForIndex(int inNum)
	{
		switch (inNum)
		{
		case 0:
			return "CU Rep";
		case 1:
			return "AOG Rep";
		case 2:
			return "FB Rep";
		case 3:
			return "WD Rep";
		case 4:
			return "PT Rep";
		default:
			return "";
		}
	}
	/// <summary>
	/// Turns a modifier into a sign string: magnitudes below 4 repeat the sign, larger ones show
	/// sign and number. Examples: 2 gives "++", -3 gives "---", 5 gives "+5", -7 gives "-7", 0
	/// gives "".
	/// </summary>
	private string GetEffectsLeftForInt(int inNum)
	{
		string text = "";
		int num = Mathf.Abs(inNum);
		if (num < 4)
		{
			for (int i = 0; i < num; i++)
			{
				text += "+";
			}
		}
		else
		{
			text = "+" + num.ToString();
		}
		if (inNum > 0)
		{
			return text;
		}
		if (inNum < 0)
		{
			return text.Replace("+", "-");
		}
		return "";
	}
	public void ClickSkipWarp()
	{
		PLInGameUI.Instance.WarpSkipButtonClicked();
	}
	public void ClickPersonalCloak()
	{
		// Only attempts the cloak when a local pawn exists; otherwise the click does nothing.
		if (PLNetworkManager.Instance.MyLocalPawn != null)
		{
			PLNetworkManager.Instance.MyLocalPawn.AttemptToCloak();
		}
	}
	/// <summary>
	/// Page 2 is refused unless the local player has class ID 0. The priority reset, AI page change
	/// and click sound below run even when the index is unchanged.
	/// </summary>
	public void SetCrewPage(int index)
	{
		bool flag = PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0;
		if (index == 2 && !flag)
		{
			return;
		}
		if (this.CrewPageIndex != index)
		{
			this.CrewPageIndex = index;
			if (this.CrewPageIndex == 4)
			{
				// Entering page 4 reloads each custom order field from the options keys CCU0, CCU1
				// and so on, matching the field's position.
				for (int i = 0; i < this.CustomCaptainOrderInputFields.Length; i++)
				{
					this.CustomCaptainOrderInputFields[i].text = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("CCU" + i.ToString());
				}
			}
			// Entering page 1 points the talents list at the local player.
			if (this.CrewPageIndex == 1 && PLNetworkManager.Instance.LocalPlayer != null)
			{
				this.TalentsListSelectedPlayerID = PLNetworkManager.Instance.LocalPlayer.GetPlayerID();
			}
		}
		this.m_cachedSelectedPriority = -1;
		this.SetAIPage(5);
		PLMusic.PostEvent("play_ingamemenu_ui_click", base.gameObject);
	}
	public void ClickForceRespawn()
	{
		// Records a "Forced Respawn" cause with no combat target or player, then sets health to
		// zero; no death routine is called here.
		if (PLNetworkManager.Instance.MyLocalPawn != null)
		{
			PLNetworkManager.Instance.MyLocalPawn.LastHit_String = "Forced Respawn";
			PLNetworkManager.Instance.MyLocalPawn.LastHit_CombatTargetID = -1;
			PLNetworkManager.Instance.MyLocalPawn.LastHit_PlayerID = -1;
			PLNetworkManager.Instance.MyLocalPawn.Health = 0f;
		}
	}
	/// <summary>
	/// In VR, while the left hand reports a non-zero position, the menu is attached to the hand
	/// each call. When tracking is lost after being attached, OnToggleTabMenu is called once;
	/// outside VR it is called every time.
	/// </summary>
	public void LastMinutePositioning()
	{
		if (PLSteamVR_AllPlatforms.XRSettingsenabled)
		{
			if (PLInput.Instance.GetLeftHandPositionVRMotion() != Vector3.zero)
			{
				// The menu sits at a fixed 0.2 offset on each axis in hand space plus the user's
				// configured offsets, and is tilted 30 degrees on X before the configured
				// rotation.
				base.transform.position = PLCameraSystem.Instance.LeftHandBaseTransform.TransformPoint(new Vector3(0.2f, 0.2f, 0.2f) + new Vector3(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Left_PosX"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Left_PosY"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Left_PosZ")));
				base.transform.rotation = PLCameraSystem.Instance.LeftHandBaseTransform.rotation * Quaternion.Euler(30f, 0f, 0f) * Quaternion.Euler(new Vector3(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Left_RotX"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Left_RotY"), PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Left_RotZ")));
				base.transform.localScale = Vector3.one * 0.00035f;
				// Mathf.Sign of ±1 is just ±1, so this keeps the canvas X scale magnitude and
				// makes it negative while the reflection flip is active locally.
				float x = Mathf.Abs(this.MyCanvas.transform.localScale.x) * Mathf.Sign((PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal) ? -1f : 1f);
				this.MyCanvas.transform.localScale = new Vector3(x, this.MyCanvas.transform.localScale.y, this.MyCanvas.transform.localScale.z);
				this.lastMinutePositing_attachedLastFrame = true;
				return;
			}
			if (this.lastMinutePositing_attachedLastFrame)
			{
				this.lastMinutePositing_attachedLastFrame = false;
				this.OnToggleTabMenu();
				return;
			}
		}
		else
		{
			this.OnToggleTabMenu();
		}
	}
	/// <summary>
	/// Linear search by reference over the given display list; true as soon as one row shows this
	/// exact item.
	/// </summary>
	private bool IsDisplayingPawnItemInList(PLPawnItem pi, List<PLTabMenu.PawnItemDisplay> pidList)
	{
		for (int i = 0; i < pidList.Count; i++)
		{
			if (pidList[i].Item == pi)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Clicking an own inventory row that is not of the Items type asks to swap it into the target
	/// container. Clicking a container row swaps it into the player's inventory only if the player
	/// owns the container, has class ID 0, or it is the research locker; otherwise a permission
	/// error message is set.
	/// </summary>
	public void OnClickPID(PLTabMenu.PawnItemDisplay inPid)
	{
		if (this.TargetContainer != null && PLNetworkManager.Instance.LocalPlayer != null && inPid != null && PLServer.Instance != null)
		{
			for (int i = 0; i < this.DisplayedPIDS_MyInventory.Count; i++)
			{
				PLTabMenu.PawnItemDisplay pawnItemDisplay = this.DisplayedPIDS_MyInventory[i];
				if (pawnItemDisplay == inPid && pawnItemDisplay.Item.PawnItemType != PLPawnItem.PawnItemTypes.Items)
				{
					PLNetworkManager.Instance.LocalPlayer.MyInventory.photonView.RPC("ServerItemSwap", PhotonTargets.All, new object[]
					{
						this.TargetContainer.InventoryID,
						inPid.Item.NetID
					});
				}
			}
			for (int j = 0; j < this.DisplayedPIDS_Container.Count; j++)
			{
				PLTabMenu.PawnItemDisplay pawnItemDisplay2 = this.DisplayedPIDS_Container[j];
				if (pawnItemDisplay2 == inPid)
				{
					if (this.TargetContainer.PlayerOwner == PLNetworkManager.Instance.LocalPlayer || PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 || PLServer.Instance.ResearchLockerInventory == this.TargetContainer)
					{
						this.TargetContainer.photonView.RPC("ServerItemSwap", PhotonTargets.All, new object[]
						{
							PLNetworkManager.Instance.LocalPlayer.MyInventory.InventoryID,
							inPid.Item.NetID
						});
					}
					else
					{
						this.TimedErrorMsg = PLLocalize.Localize("You don't have permission to take that item!", false);
					}
				}
			}
		}
	}
	/// <summary>
	/// Builds one clickable 382 by 50 item row under gridParent: a root with Button and Image, and
	/// a child Text showing the item name.
	/// </summary>
	private PLTabMenu.PawnItemDisplay CreatePID(PLPawnItem pi, Transform gridParent)
	{
		PLTabMenu.PawnItemDisplay pid = new PLTabMenu.PawnItemDisplay();
		pid.Item = pi;
		GameObject gameObject = new GameObject();
		GameObject gameObject2 = new GameObject();
		gameObject.transform.SetParent(gridParent);
		Button button = gameObject.AddComponent<Button>();
		Image image = gameObject.AddComponent<Image>();
		Text text = gameObject2.AddComponent<Text>();
		gameObject2.transform.SetParent(gameObject.transform);
		text.text = pi.GetItemName(false);
		text.color = Color.white;
		text.alignment = TextAnchor.MiddleLeft;
		text.font = PLGlobal.Instance.MainFont;
		text.fontSize = 32;
		button.transform.localScale = Vector3.one;
		button.transform.localRotation = Quaternion.identity;
		button.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 382f);
		button.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
		// The listener captures this pid, so a click passes back exactly the display created here
		// to OnClickPID.
		button.onClick.AddListener(delegate()
		{
			this.OnClickPID(pid);
		});
		text.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 382f);
		text.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
		ColorBlock colors = new ColorBlock
		{
			normalColor = Color.black,
			highlightedColor = Color.grey,
			pressedColor = Color.black,
			selectedColor = Color.grey,
			colorMultiplier = 1f
		};
		button.colors = colors;
		// Setting the Image as the target graphic makes the button's colour tints apply to the row
		// background.
		button.targetGraphic = image;
		pid.Button = button;
		pid.Image = image;
		pid.Name = text;
		return pid;
	}
}
