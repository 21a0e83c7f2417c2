/*
 * Decides which custom event IDs each override category lists, turns movement input into
 * crew-priority arrow clicks, and keeps the talent list UI in sync with the selected player.
 * UpdateTDs does most of the work on each call. It finds or creates one row per talent of the
 * selected player's class and works out whether each talent can be taken. It then sorts, lays out
 * and colours every row in allTDs and destroys any row not touched on this pass. State is shared
 * with the rest of the class through fields such as allTDs, TalentsListSelectedPlayerID,
 * CrewPageIndex and CurrentTabIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class PLTabMenu : MonoBehaviour
{
	/// <summary>
	/// Membership test for each category's fixed ID set. Any category value other than 0 to 3 lists
	/// no IDs. An ID may appear in more than one set: 22 returns true for both category 0 and
	/// category 1.
	/// </summary>
	public bool ShouldShowCustomEventOfID(int id)
	{
		switch (this.NewOverride_CustomEventCategory)
		{
		case 0:
			return (id >= 0 && id <= 10) || (id >= 15 && id <= 19) || (id >= 22 && id <= 26) || id == 32 || (id >= 35 && id <= 37) || (id >= 40 && id <= 50) || id == 53 || id == 55 || id == 58 || id == 59 || (id >= 62 && id <= 64) || (id >= 71 && id <= 73) || id == 75 || (id >= 77 && id <= 83) || id == 85 || (id >= 87 && id <= 97) || (id >= 100 && id <= 102);
		case 1:
			return id == 11 || id == 21 || id == 22 || id == 39 || id == 68 || id == 76 || id == 84 || id == 99;
		case 2:
			return id == 12 || id == 13 || id == 14 || id == 20 || id == 51 || id == 52 || id == 54 || id == 56 || id == 57 || id == 61 || id == 65 || id == 66 || id == 67 || id == 69 || id == 70 || id == 86 || id == 98;
		case 3:
			return id == 27 || id == 28 || id == 30 || id == 31 || id == 33 || id == 34 || id == 38 || id == 60 || id == 74;
		default:
			return false;
		}
	}

	public void StandaloneInputProcessed(Vector2 moveVector)
	{
		// Acts only on crew page 2 of tab 0 with a priority entry selected, and only when the
		// horizontal push is stronger than 0.5. There is no repeat delay here, so each qualifying
		// call produces one click.
		if (this.CrewPageIndex == 2 && this.CurrentTabIndex == 0 && this.selectedPD != null && Mathf.Abs(moveVector.x) > 0.5f)
		{
			if (moveVector.x > 0f)
			{
				this.Crew_PrioritiesArrowClick(true);
			}
			else
			{
				this.Crew_PrioritiesArrowClick(false);
			}
		}
	}

	/// <summary>
	/// Rebuilds or refreshes the talent rows for TalentsListSelectedPlayerID. Rows reused or
	/// created on this pass are gathered in list. Rows left out of list are destroyed at the end,
	/// so an invalid player or an inactive menu clears the whole grid.
	/// </summary>
	private void UpdateTDs()
	{
		List<PLTabMenu.TalentDisplay> list = new List<PLTabMenu.TalentDisplay>();
		// The ID -1 means no selection, and it falls back to the local player once one exists.
		if (this.TalentsListSelectedPlayerID == -1 && PLNetworkManager.Instance.LocalPlayer != null)
		{
			this.TalentsListSelectedPlayerID = PLNetworkManager.Instance.LocalPlayer.GetPlayerID();
		}
		// Horizontal input changes the class at most once per 0.5 s of unscaled time, and only
		// past a 0.15 dead zone. Because the delay uses unscaled time, it still works while game
		// time is paused or slowed.
		if (Time.unscaledTime - this.LastXAxisNavigationChangeTime > 0.5f)
		{
			float axis = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.Move_X, false);
			if (Mathf.Abs(axis) > 0.15f)
			{
				this.LastXAxisNavigationChangeTime = Time.unscaledTime;
				this.Talents_ClassSelectArrowRelease(axis > 0f);
			}
		}
		// Tracks whether the reset-bot-talents button may show: the player must be a bot whose
		// talents the local player may edit.
		bool flag = false;
		if (this.TalentsListSelectedPlayerID != -1 && PLServer.Instance != null && this.TabMenuActive)
		{
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.TalentsListSelectedPlayerID);
			// Only players on team 0 that have a class get rows. Anyone else clears the selection,
			// so the next call falls back to the local player.
			if (playerFromPlayerID != null && playerFromPlayerID.TeamID == 0 && playerFromPlayerID.GetClassID() != -1)
			{
				if (playerFromPlayerID.IsBot && this.LocalPlayerCanEditTalentsOfPlayer(playerFromPlayerID))
				{
					flag = true;
				}
				List<ETalents> list2 = PLGlobal.TalentsForClass(playerFromPlayerID.GetClassID());
				for (int i = 0; i < list2.Count; i++)
				{
					ETalents treeType = list2[i];
					TalentInfo talentInfoForTalentType = PLGlobal.GetTalentInfoForTalentType(treeType);
					PLTabMenu.TalentDisplay talentDisplay = this.GetTalentDisplay(treeType, playerFromPlayerID);
					// A row is built only when GetTalentDisplay returns none for this talent and
					// player. The row is a 730 by 50 button background holding a name label, a
					// description label and one pip image per rank.
					if (talentDisplay == null)
					{
						talentDisplay = new PLTabMenu.TalentDisplay();
						talentDisplay.MyType = treeType;
						talentDisplay.Player = playerFromPlayerID;
						GameObject gameObject = new GameObject();
						talentDisplay.BG = gameObject.AddComponent<Image>();
						Button button = gameObject.AddComponent<Button>();
						ColorBlock colors = default(ColorBlock);
						colors.normalColor = Color.black;
						colors.highlightedColor = PLPlayer.GetClassColorFromID(talentInfoForTalentType.ClassID) * 0.5f;
						colors.selectedColor = colors.highlightedColor;
						colors.pressedColor = Color.black;
						colors.colorMultiplier = 1f;
						button.colors = colors;
						// talentDisplay is declared inside the loop, so each listener captures its
						// own row.
						button.onClick.AddListener(delegate()
						{
							this.PressTD(talentDisplay);
						});
						gameObject.transform.SetParent(this.TalentGrid);
						gameObject.transform.localRotation = Quaternion.identity;
						gameObject.transform.localScale = Vector3.one;
						talentDisplay.BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 730f);
						talentDisplay.BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
						talentDisplay.BG.sprite = this.TalentBGSprite;
						talentDisplay.BG.type = Image.Type.Sliced;
						talentDisplay.BG.color = new Color(0.1f, 0.1f, 0.1f, 1f);
						GameObject gameObject2 = new GameObject();
						talentDisplay.Name = gameObject2.AddComponent<Text>();
						gameObject2.transform.SetParent(gameObject.transform);
						gameObject2.transform.localRotation = Quaternion.identity;
						gameObject2.transform.localScale = Vector3.one;
						gameObject2.transform.localPosition = new Vector3(-220f, 0f);
						gameObject2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 250f);
						gameObject2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 45f);
						gameObject2.transform.localPosition = new Vector3(-220f, 0f);
						talentDisplay.Name.text = PLLocalize.Localize(talentInfoForTalentType.Name, false);
						talentDisplay.Name.color = Color.white;
						talentDisplay.Name.alignment = TextAnchor.MiddleLeft;
						talentDisplay.Name.font = PLGlobal.Instance.MainFont;
						talentDisplay.Name.resizeTextForBestFit = true;
						talentDisplay.Name.resizeTextMinSize = 8;
						talentDisplay.Name.resizeTextMaxSize = 24;
						GameObject gameObject3 = new GameObject();
						talentDisplay.Desc = gameObject3.AddComponent<Text>();
						gameObject3.transform.SetParent(gameObject.transform);
						gameObject3.transform.localRotation = Quaternion.identity;
						gameObject3.transform.localScale = Vector3.one;
						gameObject3.transform.localPosition = new Vector3(40f, 0f);
						gameObject3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 250f);
						gameObject3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 45f);
						gameObject3.transform.localPosition = new Vector3(40f, 0f);
						talentDisplay.Desc.text = PLLocalize.Localize(talentInfoForTalentType.Desc, false);
						talentDisplay.Desc.color = Color.white * 0.8f;
						talentDisplay.Desc.alignment = TextAnchor.MiddleLeft;
						talentDisplay.Desc.font = PLGlobal.Instance.MainFont;
						talentDisplay.Desc.resizeTextForBestFit = true;
						talentDisplay.Desc.resizeTextMinSize = 8;
						talentDisplay.Desc.resizeTextMaxSize = 14;
						talentDisplay.Ranks = new Image[talentInfoForTalentType.MaxRank];
						for (int j = 0; j < talentInfoForTalentType.MaxRank; j++)
						{
							GameObject gameObject4 = new GameObject();
							gameObject4.transform.SetParent(gameObject.transform);
							gameObject4.transform.localRotation = Quaternion.identity;
							gameObject4.transform.localScale = Vector3.one;
							// Pips start 200 units right of the row centre and sit 30 apart; a
							// three-rank talent puts them at 200, 230 and 260.
							gameObject4.transform.localPosition = new Vector3(200f + (float)j * 30f, 0f);
							talentDisplay.Ranks[j] = gameObject4.AddComponent<Image>();
							talentDisplay.Ranks[j].sprite = this.TalentRankSprite;
							gameObject4.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 24f);
							gameObject4.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 24f);
							gameObject4.transform.localPosition = new Vector3(200f + (float)j * 30f, 0f);
						}
						// Layer 5 is Unity's built-in UI layer. Both the background and its direct
						// children are moved onto it.
						talentDisplay.BG.gameObject.layer = 5;
						foreach (object obj in talentDisplay.BG.transform)
						{
							((Transform)obj).gameObject.layer = 5;
						}
						this.allTDs.Add(talentDisplay);
						list.Add(talentDisplay);
					}
					else
					{
						list.Add(talentDisplay);
					}
					// A talent is available only if it passes every check. The server must report
					// it unlocked. The crew level must be at least its MinLevel. If it extends
					// another talent, the player must hold that other talent at full rank.
					talentDisplay.Available = true;
					if (!PLServer.Instance.IsTalentUnlocked(treeType))
					{
						talentDisplay.Available = false;
					}
					if (talentInfoForTalentType.MinLevel > PLServer.Instance.CurrentCrewLevel)
					{
						talentDisplay.Available = false;
					}
					// ETalents.MAX is the marker for extending no other talent.
					if (talentInfoForTalentType.ExtendsTalent != ETalents.MAX)
					{
						TalentInfo talentInfoForTalentType2 = PLGlobal.GetTalentInfoForTalentType(talentInfoForTalentType.ExtendsTalent);
						if ((int)playerFromPlayerID.Talents[(int)talentInfoForTalentType.ExtendsTalent] < talentInfoForTalentType2.MaxRank)
						{
							talentDisplay.Available = false;
						}
					}
				}
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.TabMenu_Left))
				{
					this.SetCrewPage(0);
				}
				// Available rows come first, then rows sorted by class ID in descending order,
				// then rows by displayed name. The sort covers all rows in allTDs, including any
				// that are about to be destroyed.
				this.allTDs.Sort(delegate(PLTabMenu.TalentDisplay a, PLTabMenu.TalentDisplay b)
				{
					TalentInfo talentInfoForTalentType3 = PLGlobal.GetTalentInfoForTalentType(a.MyType);
					TalentInfo talentInfoForTalentType4 = PLGlobal.GetTalentInfoForTalentType(b.MyType);
					if (a.Available != b.Available)
					{
						return b.Available.CompareTo(a.Available);
					}
					if (talentInfoForTalentType3 != null && talentInfoForTalentType4 != null && talentInfoForTalentType3.ClassID != talentInfoForTalentType4.ClassID)
					{
						return talentInfoForTalentType4.ClassID.CompareTo(talentInfoForTalentType3.ClassID);
					}
					return a.Name.text.CompareTo(b.Name.text);
				});
				float num = 0f;
				for (int k = 0; k < this.allTDs.Count; k++)
				{
					PLTabMenu.TalentDisplay talentDisplay2 = this.allTDs[k];
					// When nothing is selected or the selection is hidden, a row is selected so
					// that navigation has a starting point. Once a row holds the selection, later
					// rows fail this check.
					if (this.TabMenuActive && this.CurrentTabIndex == 0 && this.CrewPageIndex == 1 && (EventSystem.current.currentSelectedGameObject == null || !EventSystem.current.currentSelectedGameObject.activeInHierarchy))
					{
						EventSystem.current.SetSelectedGameObject(talentDisplay2.BG.gameObject);
						talentDisplay2.BG.GetComponent<Button>().Select();
					}
					// Rows stack downward 55 units apart, starting at 0. With four rows, their
					// positions are 0, -55, -110 and -165, num ends at -220, and the scroll
					// content gets a height of 220.
					talentDisplay2.BG.transform.localPosition = new Vector3(0f, num, 0f);
					TalentInfo talentInfoForTalentType5 = PLGlobal.GetTalentInfoForTalentType(talentDisplay2.MyType);
					Color color = new Color(0.66f, 0.66f, 0.66f, 1f);
					// Talents with no class (ClassID -1) use a fixed grey; all others use their
					// class colour.
					if (talentInfoForTalentType5.ClassID != -1)
					{
						color = PLGlobal.Instance.ClassColors[talentInfoForTalentType5.ClassID];
					}
					for (int l = 0; l < talentDisplay2.Ranks.Length; l++)
					{
						if (talentDisplay2.Available)
						{
							// Filled pips, those below the player's current rank in this talent,
							// use the full colour. Unfilled pips use half the colour, and every
							// pip of an unavailable talent uses 0.2 of it.
							if (l < (int)playerFromPlayerID.Talents[(int)talentDisplay2.MyType])
							{
								talentDisplay2.Ranks[l].color = color;
							}
							else
							{
								talentDisplay2.Ranks[l].color = color * 0.5f;
							}
						}
						else
						{
							talentDisplay2.Ranks[l].color = color * 0.2f;
						}
					}
					if (talentDisplay2.Available)
					{
						talentDisplay2.BG.color = color;
						talentDisplay2.Name.color = color;
						talentDisplay2.Desc.color = color;
					}
					else
					{
						talentDisplay2.BG.color = color * 0.5f;
						talentDisplay2.Name.color = color * 0.5f;
						talentDisplay2.Desc.color = color * 0.5f;
					}
					num -= 55f;
				}
				this.TalentScrollContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -num);
				this.TalentPlayerName.text = playerFromPlayerID.GetClassName().ToUpper();
				this.TalentPlayerName.color = PLPlayer.GetClassColorFromID(playerFromPlayerID.GetClassID());
				string text = "points";
				// Uses the singular only for exactly one point, for example "1 talent point
				// available" but "0 talent points available".
				if (playerFromPlayerID.TalentPointsAvailable == 1)
				{
					text = "point";
				}
				this.TalentPointsAvailable.text = string.Concat(new object[]
				{
					playerFromPlayerID.TalentPointsAvailable,
					" talent ",
					text,
					" available"
				});
			}
			else
			{
				this.TalentsListSelectedPlayerID = -1;
			}
		}
		// The reset button also stays hidden for 4 s after the last reset click.
		flag &= (Time.unscaledTime - this.LastResetBotTalentsClickTime > 4f);
		PLGlobal.SafeGameObjectSetActive(this.ResetBotTalentsBtn, flag);
		// Cleanup is split into two loops so that no rows are removed from allTDs while it is
		// being scanned.
		List<PLTabMenu.TalentDisplay> list3 = new List<PLTabMenu.TalentDisplay>();
		for (int m = 0; m < this.allTDs.Count; m++)
		{
			PLTabMenu.TalentDisplay talentDisplay3 = this.allTDs[m];
			if (!list.Contains(talentDisplay3))
			{
				list3.Add(talentDisplay3);
			}
		}
		for (int n = 0; n < list3.Count; n++)
		{
			PLTabMenu.TalentDisplay talentDisplay4 = list3[n];
			UnityEngine.Object.Destroy(talentDisplay4.BG.gameObject);
			this.allTDs.Remove(talentDisplay4);
		}
	}
}
