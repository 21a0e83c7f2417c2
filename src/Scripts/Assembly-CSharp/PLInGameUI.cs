/*
 * Refreshes the in-game HUD each frame by polling game singletons. It covers the scanner and
 * crew-health panels, objective and countdown banners, boss bars, overcharge, tooltips, crew
 * warnings and orders, the item list, credit counters, vitals, control hints, VR canvas setup, the
 * piloting readout, gauges and the game-over timer. Smoothed values (SlowO2Level, SlowCredits,
 * SlowBiscuits), cached texts and time stamps persist between frames, so bars ease toward their
 * targets and labels are rewritten only on change. ReturnMode values 0 to 6 end the pass at
 * successive checkpoints. UIIsHidden is set near the end but read near the start, so toggling the
 * HUD option takes effect one frame later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class PLInGameUI : MonoBehaviour
{
	private void Update()
	{
		// Reassigned at the start of every pass, and again before the right-side ship update, so
		// the static Instance refers to this component while the pass runs. The tooltip logic
		// further down reads its frame stamps through Instance rather than this.
		PLInGameUI.Instance = this;
		this.HandleChat();
		this.UpdateNotifications();
		this.UpdateSubtitles();
		// The debug readout is enabled only in internal builds. It names the GameObject most
		// recently hit by the VR input module's graphic raycaster, and it keeps the previous name
		// on frames where nothing is hit.
		this.DebugText.enabled = PLNetworkManager.Instance.IsInternalBuild;
		if (this.DebugText.enabled && PLTabMenu.Instance.vrInputModule.activeGraphicRaycaster != null && PLTabMenu.Instance.vrInputModule.activeGraphicRaycaster.lastHitGO != null)
		{
			this.DebugText.text = PLTabMenu.Instance.vrInputModule.activeGraphicRaycaster.lastHitGO.name;
		}
		// Scanner UI
		bool flag = PLScanner.Instance != null && PLScanner.Instance.ActiveScanner != null;
		// The scanner panel starts visible only when a scanner is active, and each check below can
		// only clear the flag. Holding the scanner item, a camera mode other than LocalPawn, or an
		// open starmap, tab menu, dialogue, trader shop or main menu each hide it. Because no
		// check sets the flag back, their order does not change the result.
		if (flag && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyInventory != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyInventory.ActiveItem != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyInventory.ActiveItem.PawnItemType == EPawnItemType.E_SCANNER)
		{
			flag = false;
		}
		if (flag && PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "LocalPawn")
		{
			flag = false;
		}
		if (flag && PLStarmap.Instance.IsActive)
		{
			flag = false;
		}
		if (flag && PLTabMenu.Instance.TabMenuActive)
		{
			flag = false;
		}
		if (flag && PLTabMenu.Instance.DialogueMenu.CurrentActorInstance != null)
		{
			flag = false;
		}
		if (flag && PLTabMenu.Instance.ItemShopMenu.GetTraderInfo() != null)
		{
			flag = false;
		}
		if (flag && PLNetworkManager.Instance.MainMenu.IsActive())
		{
			flag = false;
		}
		// The object toggled is the parent of ScannerImage, so the image and its siblings appear
		// and disappear together.
		PLGlobal.SafeGameObjectSetActive(this.ScannerImage.transform.parent.gameObject, flag);
		// The RectTransform is fetched on the first pass and reused on every later one.
		if (this.CrewStatusRoot_RectTransform == null)
		{
			this.CrewStatusRoot_RectTransform = this.CrewStatusRoot.GetComponent<RectTransform>();
		}
		// The crew status panel's vertical anchor depends on the scanner panel: y = -311 while the
		// scanner panel is shown, -122 otherwise. Only y is replaced; x and z keep their current
		// values.
		if (flag)
		{
			Vector3 anchoredPosition3D = this.CrewStatusRoot_RectTransform.anchoredPosition3D;
			anchoredPosition3D.y = -311f;
			this.CrewStatusRoot_RectTransform.anchoredPosition3D = anchoredPosition3D;
		}
		else
		{
			Vector3 anchoredPosition3D2 = this.CrewStatusRoot_RectTransform.anchoredPosition3D;
			anchoredPosition3D2.y = -122f;
			this.CrewStatusRoot_RectTransform.anchoredPosition3D = anchoredPosition3D2;
		}
		if (PLServer.Instance != null)
		{
			// Random.Range with int arguments excludes the upper bound, so 5 of the 100 outcomes
			// pass and the crew list is rebuilt on about 5% of frames. In between, the previous
			// list is drawn as it stands. Kept players are non-null, are not the local player,
			// have a class ID other than -1, are on team 0 and have started. They are sorted by
			// class ID ascending, so slot order follows class.
			if (UnityEngine.Random.Range(0, 100) < 5)
			{
				this.relevantPlayersForCrewStatus.Clear();
				foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
				{
					if (plplayer != null && plplayer != PLNetworkManager.Instance.LocalPlayer && plplayer.GetClassID() != -1 && (int)plplayer.TeamID == 0 && plplayer.GetHasStarted())
					{
						this.relevantPlayersForCrewStatus.Add(plplayer);
					}
				}
				this.relevantPlayersForCrewStatus.Sort((PLPlayer a, PLPlayer b) => a.GetClassID().CompareTo(b.GetClassID()));
			}
		}
		else if (this.relevantPlayersForCrewStatus.Count > 0)
		{
			this.relevantPlayersForCrewStatus.Clear();
		}
		// The crew panel needs every condition at once. The HUD must not be hidden, the tab menu
		// must be closed and no expanded component view open. There must be a server whose player
		// ship is not destroyed and an existing player ship, and the ShowCrewHealth option must
		// equal the string "1".
		PLGlobal.SafeGameObjectSetActive(this.CrewStatusRoot, !this.UIIsHidden && !PLTabMenu.Instance.TabMenuActive && !PLTabMenu.Instance.ExpandedComponentView && PLServer.Instance != null && !PLServer.Instance.PlayerShipIsDestroyed && PLEncounterManager.Instance.PlayerShip != null && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("ShowCrewHealth") == "1");
		if (this.CrewStatusRoot.activeSelf)
		{
			int num = 0;
			// Slots are filled in list order, and num indexes the parallel arrays (HPs, Names,
			// BGs, Fills, SlowFills, TalkingImages), which must be at least as long as
			// CrewStatusSlots. Slots past the list length, or whose player has class ID -1, are
			// deactivated and skipped, and num still advances for them.
			foreach (GameObject gameObject in this.CrewStatusSlots)
			{
				PLPlayer plplayer2 = null;
				if (this.relevantPlayersForCrewStatus.Count > num)
				{
					plplayer2 = this.relevantPlayersForCrewStatus[num];
				}
				PLGlobal.SafeGameObjectSetActive(gameObject, plplayer2 != null && plplayer2.GetClassID() != -1);
				if (gameObject.activeSelf)
				{
					// A player with no pawn or a dead pawn shows the localized "Dead" text, and
					// both of its fills collapse to zero width further down.
					if (plplayer2.GetPawn() == null || plplayer2.GetPawn().IsDead)
					{
						this.CrewStatusSlots_HPs[num].text = PLLocalize.Localize("Dead", false);
					}
					else
					{
						// Health and maximum are printed with no decimals; e.g. 74.6 of 100 gives
						// "75/100".
						this.CrewStatusSlots_HPs[num].text = plplayer2.GetPawn().Health.ToString("0") + "/" + plplayer2.GetPawn().MaxHealth.ToString("0");
					}
					this.CrewStatusSlots_Names[num].text = PLReadableStringManager.Instance.GetFormattedResultFromInputString(plplayer2.GetPlayerName(false));
					// Damage flash: for 0.33 s after the pawn last took damage, Time.time * 18 % 1
					// < 0.5 holds for half of each 1/18 s cycle. The slot therefore blinks red
					// about 18 times a second, and outside that window the class colours in the
					// else branch are used.
					if (plplayer2.GetPawn() != null && Time.time - plplayer2.GetPawn().LastDamageTakenTime < 0.33f && Time.time * 18f % 1f < 0.5f)
					{
						this.CrewStatusSlots_BGs[num].color = Color.red * 0.8f;
						this.CrewStatusSlots_Fills[num].color = Color.red;
						this.CrewStatusSlots_Names[num].color = Color.red;
						this.CrewStatusSlots_TalkingImages[num].color = Color.red;
					}
					else
					{
						// The background and fill take the class colour scaled to 35% and 70%
						// brightness, with alpha forced back to 1. The name and talking icon copy
						// the fill colour. Class ID 1 gets black HP text and every other class
						// white. ClassColors needs an entry for every class ID that reaches here.
						this.CrewStatusSlots_BGs[num].color = PLInGameUI.FromAlpha(PLGlobal.Instance.ClassColors[plplayer2.GetClassID()] * 0.35f, 1f);
						this.CrewStatusSlots_Fills[num].color = PLInGameUI.FromAlpha(PLGlobal.Instance.ClassColors[plplayer2.GetClassID()] * 0.7f, 1f);
						this.CrewStatusSlots_Names[num].color = this.CrewStatusSlots_Fills[num].color;
						this.CrewStatusSlots_TalkingImages[num].color = this.CrewStatusSlots_Fills[num].color;
						if (plplayer2.GetClassID() == 1)
						{
							this.CrewStatusSlots_HPs[num].color = Color.black;
						}
						else
						{
							this.CrewStatusSlots_HPs[num].color = Color.white;
						}
					}
					// The talking icon shows only when the player has a valid TS client ID and is
					// currently talking.
					this.CrewStatusSlots_TalkingImages[num].enabled = (plplayer2.TS_ValidClientID && plplayer2.TS_IsTalking);
					if (plplayer2.GetPawn() == null || plplayer2.GetPawn().IsDead)
					{
						this.CrewStatusSlots_Fills[num].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
						this.CrewStatusSlots_SlowFills[num].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
					}
					else
					{
						// The fill is 100 units wide at full health and the slow fill 99; e.g.
						// Health 30 of MaxHealth 120 gives a fill of 25. Clamp01 keeps health
						// above the maximum from drawing past the slot.
						this.CrewStatusSlots_Fills[num].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Clamp01((float)plplayer2.GetPawn().Health / (float)plplayer2.GetPawn().MaxHealth) * 100f);
						this.CrewStatusSlots_SlowFills[num].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Clamp01((float)plplayer2.GetPawn().SlowHealth / (float)plplayer2.GetPawn().MaxHealth) * 99f);
					}
				}
				num++;
			}
		}
		// The objective banner gives way to any queued crew warning and needs a current objective.
		// LastFrame_OutOfMissionArea is stamped outside this method; a stamp from this frame or
		// the previous one switches the banner to the red return warning.
		if (this.CrewWarning_TimingInfos.Count == 0 && PLSpaceLevelObjective.CurrentObjective != null)
		{
			this.CurrentLevelObjectiveLabel.enabled = true;
			this.CurrentLevelObjectiveOutline.enabled = true;
			if (this.LastFrame_OutOfMissionArea >= Time.frameCount - 1)
			{
				this.CurrentLevelObjectiveLabel.text = PLLocalize.Localize("Danger: Return to mission area!", false);
				// The outline width allows 20 units per character, so a 31-character message gives
				// 620. The red alpha climbs from 0 to 1 each second through Time.time % 1 and then
				// snaps back to 0, which makes the banner pulse.
				this.CurrentLevelObjectiveOutline.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)this.CurrentLevelObjectiveLabel.text.Length * 20f);
				this.CurrentLevelObjectiveOutline.color = new Color(1f, 0f, 0f, Mathf.Clamp01(Time.time % 1f));
				this.CurrentLevelObjectiveLabel.color = this.CurrentLevelObjectiveOutline.color;
			}
			else
			{
				this.CurrentLevelObjectiveLabel.text = PLSpaceLevelObjective.CurrentObjective.GetObjectiveText();
				this.CurrentLevelObjectiveOutline.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)this.CurrentLevelObjectiveLabel.text.Length * 20f);
				// The normal objective pulses yellow, with alpha rising from 0.5 to 1 once per
				// second.
				this.CurrentLevelObjectiveOutline.color = PLInGameUI.FromAlpha(Color.yellow, 0.5f + Mathf.Clamp01(Time.time % 1f) * 0.5f);
				this.CurrentLevelObjectiveLabel.color = this.CurrentLevelObjectiveOutline.color;
			}
		}
		else
		{
			this.CurrentLevelObjectiveLabel.enabled = false;
			this.CurrentLevelObjectiveOutline.enabled = false;
		}
		// The countdown appears only when no crew warning is queued and the objective block
		// earlier in this pass left its label disabled, so that block must keep running first. In
		// time mode the decrypted seconds are added to DateTime.MinValue and formatted as hours,
		// minutes, seconds and hundredths; e.g. 3725.5 s gives "01:02:05:50". Days are not
		// printed, so values of 24 hours or more wrap around.
		if (this.CrewWarning_TimingInfos.Count == 0 && !this.CurrentLevelObjectiveLabel.enabled && PLServer.Instance != null && PLServer.Instance.PTCountdownArmed)
		{
			this.CountdownLabel.enabled = true;
			this.CountdownBG.enabled = true;
			if (this.CountdownIcon != null)
			{
				this.CountdownIcon.enabled = true;
			}
			if (!PLServer.Instance.PTCountdown_JumpCountMode)
			{
				this.PTCountdownDateTime = DateTime.MinValue;
				this.PTCountdownDateTime = this.PTCountdownDateTime.AddSeconds((double)PLServer.Instance.PTCountdownTime.GetDecrypted());
				this.CountdownLabel.text = this.PTCountdownDateTime.ToString("HH:mm:ss:ff");
			}
			else
			{
				// Jump-count mode divides the remaining time by the per-jump penalty and rounds to
				// whole jumps; e.g. a time of 300 with a penalty of 60 shows "5 JUMPS".
				this.CountdownLabel.text = Mathf.RoundToInt((float)PLServer.Instance.PTCountdownTime / PLServer.PTCountdownPerJumpTimePenalty).ToString() + " " + PLLocalize.Localize("JUMPS", false);
			}
		}
		else
		{
			this.CountdownLabel.enabled = false;
			this.CountdownBG.enabled = false;
			if (this.CountdownIcon != null)
			{
				this.CountdownIcon.enabled = false;
			}
		}
		// The starmap legend is updated only while the HUD is visible; while hidden it keeps
		// whatever state it last had.
		if (!this.UIIsHidden)
		{
			PLGlobal.SafeGameObjectSetActive(this.StarmapLegend, PLStarmap.Instance != null && PLStarmap.Instance.IsActive);
		}
		// The boss display takes the first match in order. A ground target (BossUI_Target) wins
		// over a space target (BossUI_SpaceTarget), and the space target must also be detectable
		// by the viewed pawn's current ship sensors. With neither, the boss UI is hidden and its
		// display timer is reset. Both branches need a server with a surviving player ship and a
		// closed tab menu.
		if (this.BossUI_Target != null && PLServer.Instance != null && !PLServer.Instance.PlayerShipIsDestroyed && !PLTabMenu.Instance.TabMenuActive)
		{
			PLGlobal.SafeGameObjectSetActive(this.BossUIRoot, true);
			PLGlobal.SafeGameObjectSetActive(this.Boss_HealthbarRoot, true);
			PLGlobal.SafeGameObjectSetActive(this.Boss_TitleRoot, false);
			this.BossUI_Name.text = PLLocalize.Localize(this.BossUI_Target.GetName(), false);
			this.BossUI_Title.text = string.Empty;
			if (this.BossUI_Target.IsDead)
			{
				this.BossUI_HP.text = PLLocalize.Localize("Defeated!", false);
			}
			else
			{
				this.BossUI_HP.text = this.BossUI_Target.Health.ToString("0") + " / " + this.BossUI_Target.MaxHealth.ToString("0");
			}
			// The fill is 1000 units wide at full health and the slow fill 999; e.g. 250 of 1000
			// health gives 250. For 0.15 s after damage the outline alternates red and black every
			// 0.05 s. The name uses the opposite phase, red while the outline is black.
			this.BossUI_Fill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1000f * Mathf.Clamp01((float)this.BossUI_Target.Health / (float)this.BossUI_Target.MaxHealth));
			this.BossUI_SlowFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 999f * Mathf.Clamp01((float)this.BossUI_Target.SlowHealth / (float)this.BossUI_Target.MaxHealth));
			if (Time.time - this.BossUI_Target.LastDamageTakenTime < 0.15f)
			{
				this.BossUI_Outline.color = ((Time.time % 0.1f < 0.05f) ? Color.red : Color.black);
			}
			else
			{
				this.BossUI_Outline.color = Color.black;
			}
			if (Time.time - this.BossUI_Target.LastDamageTakenTime < 0.15f)
			{
				this.BossUI_Name.color = ((Time.time % 0.1f > 0.05f) ? Color.red : Color.white);
			}
			else
			{
				this.BossUI_Name.color = Color.white;
			}
		}
		else if (this.BossUI_SpaceTarget != null && PLServer.Instance != null && !PLServer.Instance.PlayerShipIsDestroyed && !PLTabMenu.Instance.TabMenuActive && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip.MySensorObjectShip.MasterClientCanDetect(this.BossUI_SpaceTarget))
		{
			PLGlobal.SafeGameObjectSetActive(this.BossUIRoot, true);
			// A LastDisplayedBossUITime of 0 marks the first frame the space boss is shown: the
			// time is stamped and the alert sound plays once. The field returns to 0 whenever the
			// boss UI is hidden, so a boss that reappears plays the sound again.
			if (this.LastDisplayedBossUITime == 0f)
			{
				this.LastDisplayedBossUITime = Time.time;
				PLMusic.PostEvent("play_sx_playermenu_creworder", base.gameObject);
			}
			// A title card replaces the health bar while PLAbyssShipInfo.Instance exists and this
			// ship ID has not been recorded yet. Once the UI has been shown for more than 4 s, the
			// ship is recorded, but flag2 stays true for that frame, so the health bar takes over
			// on the next frame. If the UI hides before 4 s, the timer resets and the card starts
			// again. The ContainsKey test means Add never receives a key that is already present.
			bool flag2 = false;
			flag2 = (this.BossUI_SpaceTarget != null && PLAbyssShipInfo.Instance != null);
			if (flag2 && this.BossTitle_AlreadyShownShips.ContainsKey(this.BossUI_SpaceTarget.ShipID))
			{
				flag2 = false;
			}
			if (flag2 && Time.time - this.LastDisplayedBossUITime > 4f)
			{
				this.BossTitle_AlreadyShownShips.Add(this.BossUI_SpaceTarget.ShipID, this.BossUI_SpaceTarget);
			}
			if (flag2)
			{
				PLGlobal.SafeGameObjectSetActive(this.Boss_HealthbarRoot, false);
				PLGlobal.SafeGameObjectSetActive(this.Boss_TitleRoot, true);
				this.BossUI_TitleTop.text = PLLocalize.Localize(this.BossUI_SpaceTarget.GetNameForUI(), false).ToUpper();
				this.BossUI_TitleBottom.text = PLLocalize.Localize(this.BossUI_SpaceTarget.GetShipShortDesc(), false).ToUpper();
			}
			else
			{
				PLGlobal.SafeGameObjectSetActive(this.Boss_HealthbarRoot, true);
				PLGlobal.SafeGameObjectSetActive(this.Boss_TitleRoot, false);
				this.BossUI_Name.text = PLLocalize.Localize(this.BossUI_SpaceTarget.GetNameForUI(), false);
				// Only one tag is shown, in priority order relic hunter, bounty hunter, then
				// sector commander. Each tag uses a fixed ClassColors entry (4, 3 and 1), and a
				// ship with none of these gets an empty title.
				if (this.BossUI_SpaceTarget.IsRelicHunter)
				{
					this.BossUI_Title.text = PLLocalize.Localize("RELIC HUNTER", false);
					this.BossUI_Title.color = PLGlobal.Instance.ClassColors[4];
				}
				else if (this.BossUI_SpaceTarget.IsBountyHunter)
				{
					this.BossUI_Title.text = PLLocalize.Localize("BOUNTY HUNTER", false);
					this.BossUI_Title.color = PLGlobal.Instance.ClassColors[3];
				}
				else if (this.BossUI_SpaceTarget.IsSectorCommander)
				{
					this.BossUI_Title.text = PLLocalize.Localize("SECTOR COMMANDER", false);
					this.BossUI_Title.color = PLGlobal.Instance.ClassColors[1];
				}
				else
				{
					this.BossUI_Title.text = string.Empty;
				}
				// An HP fraction at or below 0.001 counts as defeated. Otherwise hull values are
				// rounded up and printed with group separators; e.g. 1234.2 of 5000 gives "1,235 /
				// 5,000". Ships without stats fall back to a whole percentage such as "42%".
				if (this.BossUI_SpaceTarget.GetHPAlphaCurrent() <= 0.001f)
				{
					this.BossUI_HP.text = PLLocalize.Localize("Defeated!", false);
				}
				else if (this.BossUI_SpaceTarget.MyStats != null)
				{
					this.BossUI_HP.text = Mathf.CeilToInt(this.BossUI_SpaceTarget.MyStats.HullCurrent).ToString("N0") + " / " + Mathf.CeilToInt(this.BossUI_SpaceTarget.MyStats.HullMax).ToString("N0");
				}
				else
				{
					this.BossUI_HP.text = (this.BossUI_SpaceTarget.GetHPAlphaCurrent() * 100f).ToString("0") + "%";
				}
				// The bars use the same 1000- and 999-unit scale as the ground boss, driven by the
				// ship's current and slow HP fractions rather than raw health.
				this.BossUI_Fill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1000f * Mathf.Clamp01(this.BossUI_SpaceTarget.GetHPAlphaCurrent()));
				this.BossUI_SlowFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 999f * Mathf.Clamp01(this.BossUI_SpaceTarget.GetSlowHPAlphaCurrent()));
				if (Time.time - this.BossUI_SpaceTarget.LastTookDamageTime() < 0.15f)
				{
					this.BossUI_Outline.color = ((Time.time % 0.1f < 0.05f) ? Color.red : Color.black);
				}
				else
				{
					this.BossUI_Outline.color = Color.black;
				}
				if (Time.time - this.BossUI_SpaceTarget.LastTookDamageTime() < 0.15f)
				{
					this.BossUI_Name.color = ((Time.time % 0.1f > 0.05f) ? Color.red : Color.white);
				}
				else
				{
					this.BossUI_Name.color = Color.white;
				}
			}
		}
		else
		{
			PLGlobal.SafeGameObjectSetActive(this.BossUIRoot, false);
			PLGlobal.SafeGameObjectSetActive(this.Boss_TitleRoot, false);
			this.LastDisplayedBossUITime = 0f;
		}
		if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip != null)
		{
			float num4;
			// SlowO2Level trails the real oxygen level. It eases at rate 0.07 while above the real
			// level (oxygen falling) and at 0.3 otherwise (oxygen rising). At 60 fps a drop closes
			// only about 0.12% of the gap per frame, so the slow bar lags well behind a loss but
			// catches up faster on a refill.
			if ((double)this.SlowO2Level > (double)PLNetworkManager.Instance.ViewedPawn.CurrentShip.MyStats.OxygenLevel)
			{
				num4 = 0.07f;
			}
			else
			{
				num4 = 0.3f;
			}
			this.SlowO2Level = Mathf.Lerp(this.SlowO2Level, PLNetworkManager.Instance.ViewedPawn.CurrentShip.MyStats.OxygenLevel, Mathf.Clamp01(Time.deltaTime * num4));
			// The overcharge panel shows above a discharge of 0.05. Its fill tops out at 300
			// units, which it reaches at a discharge of about 0.935 because of the 1.07 factor.
			// Each frame the colours brighten by a random amount with a probability of about
			// discharge + 0.05. Brightening multiplies the stored original colours, so repeated
			// flickers do not compound. The scale jitters around 0.6 + 0.3 * discharge, the text
			// shakes by up to 2 * discharge units, and the glow alpha reaches 1 at a discharge of
			// about 0.71.
			PLGlobal.SafeGameObjectSetActive(this.OverchargeRoot, PLNetworkManager.Instance.ViewedPawn.CurrentShip.DischargeAmount > 0.05f);
			this.OverchargeFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300f * Mathf.Clamp01(PLNetworkManager.Instance.ViewedPawn.CurrentShip.DischargeAmount * 1.07f));
			if (UnityEngine.Random.value - 0.05f < PLNetworkManager.Instance.ViewedPawn.CurrentShip.DischargeAmount)
			{
				this.OverchargeBG.color = this.OverchargeBG_OriginalColor * (1f + PLNetworkManager.Instance.ViewedPawn.CurrentShip.DischargeAmount * 0.5f * UnityEngine.Random.value);
				this.OverchargeFG.color = this.OverchargeFG_OriginalColor * (1f + PLNetworkManager.Instance.ViewedPawn.CurrentShip.DischargeAmount * 0.5f * UnityEngine.Random.value);
				this.OverchargeFill.color = this.OverchargeFill_OriginalColor * (1f + PLNetworkManager.Instance.ViewedPawn.CurrentShip.DischargeAmount * 0.5f * UnityEngine.Random.value);
				this.OverchargeText.color = this.OverchargeText_OriginalColor * (1f + PLNetworkManager.Instance.ViewedPawn.CurrentShip.DischargeAmount * 0.5f * UnityEngine.Random.value);
			}
			this.OverchargeRoot.transform.localScale = Vector3.one * (0.6f + PLNetworkManager.Instance.ViewedPawn.CurrentShip.DischargeAmount * 0.3f * UnityEngine.Random.Range(0.9f, 1.1f));
			this.OverchargeText.transform.localPosition = UnityEngine.Random.onUnitSphere * PLNetworkManager.Instance.ViewedPawn.CurrentShip.DischargeAmount * 2f;
			this.OverchargeGlow.color = PLInGameUI.FromAlpha(this.OverchargeGlow.color, Mathf.Clamp01(PLNetworkManager.Instance.ViewedPawn.CurrentShip.DischargeAmount * 1.4f));
		}
		else
		{
			PLGlobal.SafeGameObjectSetActive(this.OverchargeRoot, false);
		}
		// Checkpoint 0: the rest of the pass is skipped, and every later HUD element keeps its
		// last state.
		if (this.ReturnMode == 0)
		{
			return;
		}
		// The bottom info labels mirror the text and input action names published in PLGlobal.
		PLGlobal.SafeLabelSetText(this.BottomInfoLabel, PLGlobal.Instance.BottomInfoLabelString);
		this.BottomInfoLabel_VIL.InputActionName = PLGlobal.Instance.BottomInfoLabelString_InputAction;
		PLGlobal.SafeLabelSetText(this.BottomInfoLabelTop, PLGlobal.Instance.BottomInfoLabelStringTop);
		this.BottomInfoLabelTop_VIL.InputActionName = PLGlobal.Instance.BottomInfoLabelStringTop_InputAction;
		// Checkpoint 1 stops the pass right after the bottom info labels.
		if (this.ReturnMode == 1)
		{
			return;
		}
		// num2 turns the HUDScale option into a reference-resolution multiplier, 0.5 + (1 - scale)
		// * 1.75, so a scale of 1 gives 0.5 and 0.8 gives 0.85. It is applied further down unless
		// HUDScale is -1. Under CanvasScaler's scale-with-screen-size mode, a larger reference
		// resolution draws the UI smaller.
		float num2 = 0.5f + (1f - PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("HUDScale")) * 1.75f;
		int framesSinceLargeTip = Time.frameCount - PLInGameUI.Instance.LastSetFrame_TooltipLargeText;
		int framesSinceMiniTip = Time.frameCount - PLInGameUI.Instance.LastSetFrame_TooltipMiniText;
		// Persistent tooltips expire after about eight seconds: the limit is eight times the
		// current framerate, counted in frames, e.g. 480 frames at 60 fps.
		int num3 = PLTabMenu.Instance.CurrentFramerate() * 8;
		if (framesSinceLargeTip > num3)
		{
			this.PersistantTipLarge = false;
		}
		if (framesSinceMiniTip > num3)
		{
			this.PersistantTipMini = false;
		}
		// A help tip hides both tooltips unless input action 35 is held. Otherwise a tooltip
		// counts as live if it is persistent or was stamped within the last two frames, and the
		// one evaluated first claims the slot. That is the large one when its stamp is older than
		// the mini one's, and the mini one otherwise, including equal stamps. The second is shown
		// only if the first is not, so the two are never active together.
		if (this.IsHelpTip && !PLInput.Instance.GetButton((PLInputBase.EInputActionName)35))
		{
			PLGlobal.SafeGameObjectSetActive(this.TooltipLarge.gameObject, false);
			PLGlobal.SafeGameObjectSetActive(this.TooltipMini.gameObject, false);
		}
		else if (PLInGameUI.Instance.LastSetFrame_TooltipLargeText < PLInGameUI.Instance.LastSetFrame_TooltipMiniText)
		{
			PLGlobal.SafeGameObjectSetActive(this.TooltipLarge.gameObject, this.PersistantTipLarge || Time.frameCount - PLInGameUI.Instance.LastSetFrame_TooltipLargeText < 2);
			PLGlobal.SafeGameObjectSetActive(this.TooltipMini.gameObject, !this.TooltipLarge.gameObject.activeSelf && (this.PersistantTipMini || Time.frameCount - PLInGameUI.Instance.LastSetFrame_TooltipMiniText < 2));
		}
		else
		{
			PLGlobal.SafeGameObjectSetActive(this.TooltipMini.gameObject, this.PersistantTipMini || Time.frameCount - PLInGameUI.Instance.LastSetFrame_TooltipMiniText < 2);
			PLGlobal.SafeGameObjectSetActive(this.TooltipLarge.gameObject, !this.TooltipMini.gameObject.activeSelf && (this.PersistantTipLarge || Time.frameCount - PLInGameUI.Instance.LastSetFrame_TooltipLargeText < 2));
		}
		if (this.TooltipLarge.gameObject.activeSelf)
		{
			if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				Vector3 mousePosition = PLStandaloneInputModule.Instance.GetUpdatedMousePosition(false);
				// The tooltip follows the mouse in canvas coordinates whose origin is the screen
				// centre. Within 350 px of the right edge the offset flips to the left: on a
				// 1920-wide screen a mouse at x = 1700 leaves 220 px and uses (-185, -85). The
				// offset is scaled by the HUD scalar and a further 1.15. In VR the tooltip sits at
				// a fixed local position instead.
				Vector3 tooltipOffset = (Screen.width - mousePosition.x < 350f) ? new Vector3(-185f, -85f) : new Vector3(185f, -85f);
				this.TooltipLarge.gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(mousePosition.x - Screen.width * 0.5f, mousePosition.y - Screen.height * 0.5f, 0f) + tooltipOffset * PLTooltip.GetHudScalar() * 1.15f;
			}
			else
			{
				this.TooltipLarge.transform.localPosition = new Vector3(185f, -85f);
			}
			this.TooltipLarge.transform.localScale = Vector3.one * PLTooltip.GetHudScalar();
		}
		else if (this.TooltipMini.gameObject.activeSelf)
		{
			if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				Vector3 mousePosition2 = PLStandaloneInputModule.Instance.GetUpdatedMousePosition(false);
				Vector3 tooltipOffset2 = (Screen.width - mousePosition2.x < 350f) ? new Vector3(-185f, -85f) : new Vector3(185f, -85f);
				this.TooltipMini.gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(mousePosition2.x - Screen.width * 0.5f, mousePosition2.y - Screen.height * 0.5f, 0f) + tooltipOffset2 * PLTooltip.GetHudScalar() * 1.15f;
			}
			else
			{
				this.TooltipMini.transform.localPosition = new Vector3(185f, -85f);
			}
			this.TooltipMini.transform.localScale = Vector3.one * PLTooltip.GetHudScalar();
		}
		if (PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("HUDScale") != -1f)
		{
			this.NonScaledUIRootScaler.referenceResolution = this.originalRefResolution * num2;
		}
		Vector3 marginScale;
		// The margin shrinks the UI toward the centre with scale = 1 - margin fraction, the
		// fraction clamped to 0..0.7. Desktop reads the UIMargin option as a percentage, so 10
		// gives 0.9. VR uses a fixed fraction of about 0.4, giving 0.6. The clamp keeps the scale
		// between 0.3 and 1.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled)
		{
			marginScale = Vector3.one * (1f - Mathf.Clamp(0.39999998f, 0f, 0.7f));
		}
		else
		{
			marginScale = Vector3.one * (1f - Mathf.Clamp(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("UIMargin") * 0.01f, 0f, 0.7f));
		}
		// With a tracked left controller in VR, the three margin panels get a fixed 975 x 750 box
		// centred in the reference resolution. A 1920 x 1080 reference, for example, gives insets
		// of 165 from the top and 472.5 from the left. Otherwise each panel is stretched to fill
		// its parent with zero offsets.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled && PLInput.Instance.GetLeftHandPositionVRMotion() != Vector3.zero)
		{
			float marginHeight = 1000f * 0.75f;
			float marginWidth = 1300f * 0.75f;
			float insetTop = (this.NonScaledUIRootScaler.referenceResolution.y - marginHeight) * 0.5f;
			float insetLeft = (this.NonScaledUIRootScaler.referenceResolution.x - marginWidth) * 0.5f;
			this.UIMarginScaler_VRCenter_RectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, insetTop, marginHeight);
			this.UIMarginScaler_VRCenter_RectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, insetLeft, marginWidth);
			this.UIMarginScaler_VRLeft_RectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, insetTop, marginHeight);
			this.UIMarginScaler_VRLeft_RectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, insetLeft, marginWidth);
			this.UIMarginScaler_VRRight_RectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, insetTop, marginHeight);
			this.UIMarginScaler_VRRight_RectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, insetLeft, marginWidth);
		}
		else
		{
			this.UIMarginScaler_VRCenter_RectTransform.anchorMin = new Vector2(0f, 0f);
			this.UIMarginScaler_VRCenter_RectTransform.anchorMax = new Vector2(1f, 1f);
			this.UIMarginScaler_VRCenter_RectTransform.offsetMin = new Vector2(0f, 0f);
			this.UIMarginScaler_VRCenter_RectTransform.offsetMax = new Vector2(0f, 0f);
			this.UIMarginScaler_VRLeft_RectTransform.anchorMin = new Vector2(0f, 0f);
			this.UIMarginScaler_VRLeft_RectTransform.anchorMax = new Vector2(1f, 1f);
			this.UIMarginScaler_VRLeft_RectTransform.offsetMin = new Vector2(0f, 0f);
			this.UIMarginScaler_VRLeft_RectTransform.offsetMax = new Vector2(0f, 0f);
			this.UIMarginScaler_VRRight_RectTransform.anchorMin = new Vector2(0f, 0f);
			this.UIMarginScaler_VRRight_RectTransform.anchorMax = new Vector2(1f, 1f);
			this.UIMarginScaler_VRRight_RectTransform.offsetMin = new Vector2(0f, 0f);
			this.UIMarginScaler_VRRight_RectTransform.offsetMax = new Vector2(0f, 0f);
		}
		// The scale is written only when it differs from the centre panel's current scale, and all
		// three panels receive the same value.
		if (marginScale.x != 0f && !Mathf.Approximately(marginScale.x, this.UIMarginScaler_VRCenter.transform.localScale.x))
		{
			this.UIMarginScaler_VRCenter.transform.localScale = marginScale;
			this.UIMarginScaler_VRLeft.transform.localScale = marginScale;
			this.UIMarginScaler_VRRight.transform.localScale = marginScale;
		}
		// Input action 36 calls WarpSkipButtonClicked; the same action is named in the skip-warp
		// hint further down.
		if (PLInput.Instance.GetButtonDown((PLInputBase.EInputActionName)36))
		{
			this.WarpSkipButtonClicked();
		}
		// alphaMult holds the seconds since the last successful scrap processing. While that stamp
		// is positive (0 means never), the popup drifts upward 40 units per second. For 1.5 s it
		// eases alpha and scale toward 1, and afterwards it eases alpha to 0 and scale to 0.75.
		// Each step closes a fraction of the gap per frame: 4 * dt for alpha and 3 * dt for scale.
		float alphaMult = Time.time - this.LastSuccessfulProcessedScrapTime;
		if (this.LastSuccessfulProcessedScrapTime > 0f)
		{
			this.ProcessedScrapSuccess_BG.transform.localPosition = new Vector3(0f, alphaMult * 40f, 0f);
		}
		if (Time.time - this.LastSuccessfulProcessedScrapTime < 1.5f)
		{
			this.ProcessedScrapSuccess_BG.color = PLInGameUI.FromAlpha(this.ProcessedScrapSuccess_BG.color, Mathf.Lerp(this.ProcessedScrapSuccess_BG.color.a, 1f, Mathf.Clamp01(Time.deltaTime * 4f)));
			this.ProcessedScrapSuccess_Icon.color = PLInGameUI.FromAlpha(this.ProcessedScrapSuccess_Icon.color, Mathf.Lerp(this.ProcessedScrapSuccess_Icon.color.a, 1f, Mathf.Clamp01(Time.deltaTime * 4f)));
			this.ProcessedScrapSuccess_Label.color = PLInGameUI.FromAlpha(this.ProcessedScrapSuccess_Label.color, Mathf.Lerp(this.ProcessedScrapSuccess_Label.color.a, 1f, Mathf.Clamp01(Time.deltaTime * 4f)));
			this.ProcessedScrapSuccess_BG.transform.localScale = Vector3.one * Mathf.Lerp(this.ProcessedScrapSuccess_BG.transform.localScale.x, 1f, Mathf.Clamp01(Time.deltaTime * 3f));
		}
		else
		{
			this.ProcessedScrapSuccess_BG.color = PLInGameUI.FromAlpha(this.ProcessedScrapSuccess_BG.color, Mathf.Lerp(this.ProcessedScrapSuccess_BG.color.a, 0f, Mathf.Clamp01(Time.deltaTime * 4f)));
			this.ProcessedScrapSuccess_Icon.color = PLInGameUI.FromAlpha(this.ProcessedScrapSuccess_Icon.color, Mathf.Lerp(this.ProcessedScrapSuccess_Icon.color.a, 0f, Mathf.Clamp01(Time.deltaTime * 4f)));
			this.ProcessedScrapSuccess_Label.color = PLInGameUI.FromAlpha(this.ProcessedScrapSuccess_Label.color, Mathf.Lerp(this.ProcessedScrapSuccess_Label.color.a, 0f, Mathf.Clamp01(Time.deltaTime * 4f)));
			this.ProcessedScrapSuccess_BG.transform.localScale = Vector3.one * Mathf.Lerp(this.ProcessedScrapSuccess_BG.transform.localScale.x, 0.75f, Mathf.Clamp01(Time.deltaTime * 3f));
		}
		// The skip-warp hint is shown only to the master client, and only once several conditions
		// hold. All players must have loaded and the player ship must exist. The estimated server
		// clock must be more than 8000 ms from the ship's last warp start, in either direction.
		// The target sector must be neither TOPSEC nor LCWBATTLE. The control hints repeat this
		// test, so both places must change together.
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null && PhotonNetwork.isMasterClient)
		{
			if (PLServer.Instance != null && PLServer.Instance.AllPlayersLoaded() && PLEncounterManager.Instance.PlayerShip != null && Mathf.Abs((float)((long)PLServer.Instance.GetEstimatedServerMs() - (long)PLEncounterManager.Instance.PlayerShip.LastBeginWarpServerTime)) > 8000f && PLServer.GetTargetWarpSector().VisualIndication != ESectorVisualIndication.TOPSEC && PLServer.GetTargetWarpSector().VisualIndication != ESectorVisualIndication.LCWBATTLE)
			{
				PLGlobal.SafeLabelSetText(this.SkipWarpLabel, this.cSkipWarpLabel.ToString(PLInput.Instance.GetPrimaryKeyStringForAction((PLInputBase.EInputActionName)36, true)));
				this.SkipWarpLabel.enabled = true;
			}
			else
			{
				this.SkipWarpLabel.enabled = false;
			}
		}
		else
		{
			this.SkipWarpLabel.enabled = false;
		}
		PLInGameUI.Instance = this;
		this.UpdateAllRightShips(PLEncounterManager.Instance.PlayerShip);
		this.UpdatePawnStatusEffects();
		// Crew warnings form a queue in CrewWarning_TimingInfos, and only the head is displayed. A
		// TimeStartDisplay of float.MinValue marks it as not yet shown; on its first frame the
		// time is stamped and the sound for its type plays. The head is removed only once the
		// label has faded below alpha 0.001 and more than its delay + 1 s has passed, never on the
		// frame it starts. In the ACADEMY sector, or with no current sector, the label fades out
		// and the queue does not advance.
		CrewWarningTimingInfo crewWarningTimingInfo = null;
		Color currentCrewOrdersColor = Color.white;
		if (this.CrewWarning_TimingInfos.Count > 0)
		{
			crewWarningTimingInfo = this.CrewWarning_TimingInfos[0];
		}
		if (crewWarningTimingInfo != null && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.ACADEMY)
		{
			currentCrewOrdersColor = crewWarningTimingInfo.Color;
			// The label text is reassigned only when the displayed warning object changes.
			if (this.lastDisplayedCWTI != crewWarningTimingInfo)
			{
				this.lastDisplayedCWTI = crewWarningTimingInfo;
				PLGlobal.SafeLabelSetText(this.CrewWarningsLabel, crewWarningTimingInfo.Text);
			}
			float num5 = 0f;
			// Fragment warnings wait 4.5 s before their fade timing begins; every other type
			// starts at once.
			if (crewWarningTimingInfo.WarningType == EWarningType.E_FRAGMENT)
			{
				num5 = 4.5f;
			}
			if (crewWarningTimingInfo.TimeStartDisplay == float.MinValue)
			{
				crewWarningTimingInfo.TimeStartDisplay = Time.time;
				switch (crewWarningTimingInfo.WarningType)
				{
				case EWarningType.E_CHAOS:
					PLMusic.PostEvent("play_sx_ui_alert_chaosup", base.gameObject);
					break;
				case EWarningType.E_MISSIONCOMPLETED:
					PLMusic.PostEvent("play_sx_ui_alert_missioncomplete", base.gameObject);
					break;
				case EWarningType.E_RACE_WIN:
					PLMusic.PostEvent("play_sx_ui_race_win", base.gameObject);
					PLMusic.Instance.PlayMusic("mx_ambient_3_full", false, false, true, false);
					break;
				case EWarningType.E_RACE_LOSS:
					PLMusic.PostEvent("play_sx_ui_race_loss", base.gameObject);
					break;
				case EWarningType.E_MISSIONFAIL:
					PLMusic.PostEvent("play_sx_ui_missionfail", base.gameObject);
					break;
				case EWarningType.E_FRAGMENT:
					PLMusic.PostEvent("play_mx_lostcolony_fragment_sting", base.gameObject);
					break;
				case EWarningType.E_NORMAL:
				default:
					PLMusic.PostEvent("play_sx_playermenu_creworder", base.gameObject);
					break;
				}
			}
			else if (this.CrewWarningsLabel.color.a < 0.001f && Time.time - crewWarningTimingInfo.TimeStartDisplay > num5 + 1f)
			{
				this.CrewWarning_TimingInfos.RemoveAt(0);
			}
			// The target alpha uses t = elapsed time minus the delay, floored at 0. It is (1 - 0.2
			// * t * MsgTimeFactor) clamped to 0..1, raised to 0.55, then capped at 6 * t. The cap
			// gives a fade-in over about 1/6 s, and a factor of 1 fades out over 5 s; at t = 2.5
			// the target is 0.5^0.55, about 0.68. For fragments t stays 0 during the delay, so the
			// label stays invisible. The current alpha eases toward the target at 12 * dt.
			float num6 = Time.time - crewWarningTimingInfo.TimeStartDisplay;
			num6 = Mathf.Clamp(num6 - num5, 0f, float.MaxValue);
			float num7 = Mathf.Pow(Mathf.Clamp01(1f - num6 * 0.2f * crewWarningTimingInfo.MsgTimeFactor), 0.55f);
			num7 = Mathf.Min(num7, num6 * 6f);
			this.CrewWarningsLabel.color = PLInGameUI.FromAlpha(this.CrewWarningsLabel.color, Mathf.Lerp(this.CrewWarningsLabel.color.a, num7, Mathf.Clamp01(Time.deltaTime * 12f)));
		}
		else
		{
			// With no displayable warning the label fades out, and its text is cleared once when
			// the displayed object changes, including to null.
			this.CrewWarningsLabel.color = PLInGameUI.FromAlpha(this.CrewWarningsLabel.color, Mathf.Lerp(this.CrewWarningsLabel.color.a, 0f, Mathf.Clamp01(Time.deltaTime * 12f)));
			if (this.lastDisplayedCWTI != crewWarningTimingInfo)
			{
				this.lastDisplayedCWTI = crewWarningTimingInfo;
				PLGlobal.SafeLabelSetText(this.CrewWarningsLabel, "");
			}
		}
		// Checkpoint 2 stops the pass before the warning styling and the orders.
		if (this.ReturnMode == 2)
		{
			return;
		}
		// The label colour is rebuilt from its alpha. Near full alpha it is white, and as alpha
		// falls it shifts to the warning colour, blended by 12 * (1 - alpha). Alpha 0.95 gives a
		// 60% blend, and anything below about 0.92 is pure warning colour. The saved alpha is
		// restored afterwards, because the blend overwrites it.
		float warningAlpha = this.CrewWarningsLabel.color.a;
		PLInGameUI.SafeSetImageColor(this.CrewWarningsLabel, Color.Lerp(Color.white, currentCrewOrdersColor, Mathf.Clamp01(12f * (1f - this.CrewWarningsLabel.color.a))));
		PLInGameUI.SafeSetImageColor(this.CrewWarningsLabel, PLInGameUI.FromAlpha(this.CrewWarningsLabel.color, warningAlpha));
		// AltBG uses the label colour premultiplied by alpha. It and the label both scale as 0.6 +
		// 0.4 * sqrt(alpha), e.g. 0.8 at alpha 0.25, and each scale is written only when it
		// changes.
		PLInGameUI.SafeSetImageColor(this.CrewWarningsAltBG, this.CrewWarningsLabel.color * warningAlpha);
		Vector3 vector = new Vector3(1f, 1f, 1f) * (0.6f + Mathf.Pow(this.CrewWarningsLabel.color.a, 0.5f) * 0.4f);
		if (this.CrewWarningsAltBG.transform.localScale != vector)
		{
			this.CrewWarningsAltBG.transform.localScale = vector;
		}
		// AltBG1 is the warning colour at half brightness with alpha 0.3 * label alpha. The main
		// background then takes that colour with alpha equal to the label alpha squared.
		PLInGameUI.SafeSetImageColor(this.CrewWarningsAltBG1, currentCrewOrdersColor * 0.5f);
		PLInGameUI.SafeSetImageColor(this.CrewWarningsAltBG1, PLInGameUI.FromAlpha(this.CrewWarningsAltBG1.color, 0.3f * this.CrewWarningsLabel.color.a));
		Vector3 vector2 = new Vector3(1f, 1f, 1f) * (0.6f + Mathf.Pow(this.CrewWarningsLabel.color.a, 0.5f) * 0.4f);
		if (this.CrewWarningsLabel.transform.localScale != vector2)
		{
			this.CrewWarningsLabel.transform.localScale = vector2;
		}
		PLInGameUI.SafeSetImageColor(this.CrewWarningsBG, PLInGameUI.FromAlpha(this.CrewWarningsAltBG1.color, this.CrewWarningsLabel.color.a * this.CrewWarningsLabel.color.a));
		// num8 holds the seconds since the captain's order was last set over the network. It stays
		// at float.MaxValue without a server or local player, which makes the orders background
		// fully transparent further down.
		float num8 = float.MaxValue;
		if (PLServer.Instance != null && PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null)
		{
			// The orders text is re-read when the order ID changes, and also on roughly 1% of
			// frames regardless of changes.
			if (this.LastDisplayedCaptainsOrdersID != (int)PLServer.Instance.CaptainsOrdersID || UnityEngine.Random.value < 0.01f)
			{
				this.LastDisplayedCaptainsOrdersID = (int)PLServer.Instance.CaptainsOrdersID;
				this.CurrentOrdersLabel.text = this.GetTextOfCaptainOrderID((int)PLServer.Instance.CaptainsOrdersID);
			}
			num8 = Time.time - PLServer.Instance.LastCaptainOrderNetworkSetTime;
			float num9 = 0f;
			if (PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive)
			{
				num9 = 0.3f;
			}
			// The order label's target alpha is (1 - 0.065 * t) clamped to 0..1 and cubed, with a
			// floor of 0.3 while the tab menu is closed and 0 while it is open. A new order starts
			// at 1 and decays to the floor; at t = 5 the curve gives about 0.31. Mathf.Lerp clamps
			// its 9 * dt factor to 0..1.
			PLInGameUI.SafeSetImageColor(this.CurrentOrdersLabel, PLInGameUI.FromAlpha(this.CurrentOrdersLabel.color, Mathf.Lerp(this.CurrentOrdersLabel.color.a, Mathf.Max(num9, Mathf.Pow(Mathf.Clamp01(1f - num8 * 0.065f), 3f)), Time.deltaTime * 9f)));
		}
		else
		{
			// -1 marks that no order text is displayed, so the clear happens only once.
			if (this.LastDisplayedCaptainsOrdersID != -1)
			{
				this.LastDisplayedCaptainsOrdersID = -1;
				this.CurrentOrdersLabel.text = "";
			}
			PLInGameUI.SafeSetImageColor(this.CurrentOrdersLabel, PLInGameUI.FromAlpha(this.CurrentOrdersLabel.color, Mathf.Lerp(this.CurrentOrdersLabel.color.a, 0f, Time.deltaTime * 9f)));
		}
		// Checkpoint 3 stops the pass before the orders label animation and everything after it.
		if (this.ReturnMode == 3)
		{
			return;
		}
		// Any rotation applied to the orders label outside this method is eased back to identity
		// at 9 * dt. Its scale is 0.7 + 0.6 * alpha², reaching 1.3 at full alpha. The orders
		// background fades from 1 to 0 over the first 0.5 s after an order is set.
		this.CurrentOrdersLabel.transform.localRotation = Quaternion.Lerp(this.CurrentOrdersLabel.transform.localRotation, Quaternion.identity, Time.deltaTime * 9f);
		this.CurrentOrdersLabel.transform.localScale = new Vector3(1f, 1f, 1f) * (0.7f + Mathf.Pow(this.CurrentOrdersLabel.color.a, 2f) * 0.6f);
		this.CurrentOrdersBG.color = PLInGameUI.FromAlpha(this.CurrentOrdersBG.color, Mathf.Clamp01(1f - num8 * 2f));
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.GetPlayer() != null && PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem != null)
		{
			this.ActiveItemLabel.color = PLInGameUI.FromAlpha(this.ActiveItemLabel.color, 1f);
			// The ammo text is rebuilt only when uses-ammo, current ammo or max ammo differs from
			// the cached copies, which are then updated. Items that use no ammo show an empty
			// string.
			if (this.activeItemAmmo_DisplayingAmmo != PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.UsesAmmo || this.activeItemAmmo_DisplayedCurrentAmmo != PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.AmmoCurrent || this.activeItemAmmo_DisplayedMaxAmmo != PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.AmmoMax)
			{
				this.activeItemAmmo_DisplayingAmmo = PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.UsesAmmo;
				this.activeItemAmmo_DisplayedCurrentAmmo = PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.AmmoCurrent;
				this.activeItemAmmo_DisplayedMaxAmmo = PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.AmmoMax;
				if (this.activeItemAmmo_DisplayingAmmo)
				{
					this.ActiveItemAmmo.text = this.ActiveItemAmmo_CachedString.ToString(this.activeItemAmmo_DisplayedCurrentAmmo, this.activeItemAmmo_DisplayedMaxAmmo);
				}
				else
				{
					this.ActiveItemAmmo.text = string.Empty;
				}
			}
			// The equipped-item list is rebuilt on about 1 in 60 frames, or on every frame within
			// 1 s of switching items. It walks equip slots 0 to 5 in order and lists each item
			// whose EquipID matches. Items sharing a slot all appear, and items outside 0..5 never
			// do. The active item is drawn brighter and larger, and the number shown is EquipID +
			// 1, so slot 0 reads 1. The label is assigned only when the text changes.
			if (UnityEngine.Random.Range(0, 60) == 0 || Time.time - PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.LastActiveItemChangeTime < 1f)
			{
				string text = "";
				for (int i = 0; i < 6; i++)
				{
					for (int j = 0; j < PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.AllItems.Count; j++)
					{
						PLPawnItem plpawnItem = PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.AllItems[j];
						if (plpawnItem.EquipID == i)
						{
							if (plpawnItem == PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem)
							{
								text = string.Concat(new object[]
								{
									text,
									"<color=#FFFFFFAA><size=20> ",
									plpawnItem.GetItemName(false),
									"  ",
									plpawnItem.EquipID + 1,
									"</size></color>\n"
								});
							}
							else
							{
								text = string.Concat(new object[]
								{
									text,
									"<color=#77777777> ",
									plpawnItem.GetItemName(false),
									"  ",
									plpawnItem.EquipID + 1,
									"</color>\n"
								});
							}
						}
					}
				}
				if (this.ActiveItemLabel.text != text)
				{
					this.ActiveItemLabel.text = text;
				}
			}
		}
		else
		{
			this.ActiveItemLabel.color = PLInGameUI.FromAlpha(this.ActiveItemLabel.color, 0f);
			if (this.ActiveItemLabel.text != "")
			{
				this.ActiveItemLabel.text = "";
			}
		}
		// HealthLabel is toggled here by whether a local pawn exists. The vitals block further
		// down toggles it again by the viewed pawn, and when that block runs its write decides the
		// state for the frame.
		if (PLServer.Instance == null || PLNetworkManager.Instance == null || PLNetworkManager.Instance.MyLocalPawn == null)
		{
			if (this.HealthLabel.gameObject.activeSelf)
			{
				this.HealthLabel.gameObject.SetActive(false);
			}
		}
		else if (!this.HealthLabel.gameObject.activeSelf)
		{
			this.HealthLabel.gameObject.SetActive(true);
		}
		// Checkpoint 4 stops the pass before the credit and biscuit counters.
		if (this.ReturnMode == 4)
		{
			return;
		}
		// Credits appear once the server's lifetime exceeds 6 s. While the viewed pawn is aboard
		// the PLAbyssShipInfo.Instance ship, the counter shows scrap instead, with no scrolling
		// delta. It also raises CreditsValueForceUpdate, so the credit text is redrawn after
		// leaving that ship.
		PLGlobal.SafeGameObjectSetActive(this.CreditsValue.gameObject, PLServer.Instance != null && PLServer.Instance.lifetime > 6f);
		if (this.CreditsValue.gameObject.activeSelf)
		{
			if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == PLAbyssShipInfo.Instance)
			{
				if (this.CachedCredits != (int)PLServer.Instance.CurrentUpgradeMats)
				{
					this.CachedCredits = (int)PLServer.Instance.CurrentUpgradeMats;
					this.CreditsValue.text = Mathf.RoundToInt((float)((int)PLServer.Instance.CurrentUpgradeMats)).ToString("N0") + PLLocalize.Localize(" Scrap", false);
					this.CreditsValueForceUpdate = true;
					this.CreditsScrolling.enabled = false;
				}
			}
			else
			{
				// Credit changes are picked up at most once per second. The difference is shown as
				// a scrolling "+N Cr" or "-N Cr" line and reported to PLGameProgressManager, and
				// the scroll animation restarts from 0.
				if (Time.time - this.LastCachedCreditsUpdateTime > 1f && this.CachedCredits != PLServer.Instance.CurrentCrewCredits)
				{
					int num10 = Mathf.RoundToInt((float)(PLServer.Instance.CurrentCrewCredits - this.CachedCredits));
					if (num10 > 0)
					{
						this.CreditsScrolling.text = "+" + num10.ToString("N0") + " " + PLLocalize.Localize("Cr", false);
					}
					else
					{
						this.CreditsScrolling.text = num10.ToString("N0") + " " + PLLocalize.Localize("Cr", false);
					}
					this.CachedCredits = PLServer.Instance.CurrentCrewCredits;
					this.CreditsScrollTime = 0f;
					this.LastCachedCreditsUpdateTime = Time.time;
					PLGameProgressManager.Instance.OnCreditsEarned(num10);
				}
				// SlowCredits counts toward CachedCredits. A gap over 1000 first closes by a dt
				// fraction, then a speed tier is applied. Rising speeds are 40000/s above a 5000
				// gap, 2000/s above 1000, 800/s above 80 and 120/s below that. Falling speeds are
				// 50000, 2500, 650 and 110/s. The clamp stops it at the target; a gain of 500 at
				// 60 fps climbs about 13 per frame until within 80, then 2 per frame. The block
				// also runs when the purchase-limit flag or the crew allowance changed.
				if (Mathf.RoundToInt(this.SlowCredits) != this.CachedCredits || this.CreditsValueForceUpdate || this.Cached_PurchaseLimitsEnabled != (bool)PLServer.Instance.CrewPurchaseLimitsEnabled || this.Cached_AllowanceCredits != PLServer.Instance.CurrentCrewCreditsAvailableToCrew)
				{
					this.Cached_PurchaseLimitsEnabled = (bool)PLServer.Instance.CrewPurchaseLimitsEnabled;
					this.Cached_AllowanceCredits = PLServer.Instance.CurrentCrewCreditsAvailableToCrew;
					float slowCredits = this.SlowCredits;
					if (Mathf.Abs(this.SlowCredits - (float)this.CachedCredits) > 1000f)
					{
						this.SlowCredits = Mathf.Lerp(this.SlowCredits, (float)this.CachedCredits, Mathf.Clamp01(Time.deltaTime));
					}
					if (this.SlowCredits < (float)this.CachedCredits)
					{
						if ((float)this.CachedCredits - this.SlowCredits > 5000f)
						{
							this.SlowCredits += Time.deltaTime * 40000f;
						}
						else if ((float)this.CachedCredits - this.SlowCredits > 1000f)
						{
							this.SlowCredits += Time.deltaTime * 2000f;
						}
						else if ((float)this.CachedCredits - this.SlowCredits > 80f)
						{
							this.SlowCredits += Time.deltaTime * 800f;
						}
						else
						{
							this.SlowCredits += Time.deltaTime * 120f;
						}
						this.SlowCredits = Mathf.Clamp(this.SlowCredits, 0f, (float)this.CachedCredits);
					}
					else
					{
						if (this.SlowCredits - (float)this.CachedCredits > 5000f)
						{
							this.SlowCredits -= Time.deltaTime * 50000f;
						}
						else if (this.SlowCredits - (float)this.CachedCredits > 1000f)
						{
							this.SlowCredits -= Time.deltaTime * 2500f;
						}
						else if (this.SlowCredits - (float)this.CachedCredits > 80f)
						{
							this.SlowCredits -= Time.deltaTime * 650f;
						}
						else
						{
							this.SlowCredits -= Time.deltaTime * 110f;
						}
						this.SlowCredits = Mathf.Clamp(this.SlowCredits, (float)this.CachedCredits, float.MaxValue);
					}
					// CreditDiffBuffer totals the displayed change. A click plays once the total
					// exceeds 1 and the time since the last click exceeds 0.2 * (1 - clamp(gap *
					// 0.01, 0, 0.65)). Clicks therefore speed up from every 0.2 s to every 0.07 s
					// once the remaining gap reaches 65.
					this.CreditDiffBuffer += Mathf.Abs(slowCredits - this.SlowCredits);
					if (this.CreditDiffBuffer > 1f && Time.time - this.LastCreditSFXPlayedTime > 0.2f * (1f - Mathf.Clamp(Mathf.Abs(this.SlowCredits - (float)this.CachedCredits) * 0.01f, 0f, 0.65f)))
					{
						this.CreditDiffBuffer = 0f;
						this.LastCreditSFXPlayedTime = Time.time;
						PLMusic.PostEvent("play_titlemenu_ui_click", PLMusic.Instance.gameObject);
					}
					// With purchase limits on, the large line shows the credits available to the
					// crew and a smaller second line shows the animated total; otherwise only the
					// total is shown.
					if ((bool)PLServer.Instance.CrewPurchaseLimitsEnabled)
					{
						this.CreditsValue.text = string.Concat(new string[]
						{
							Mathf.RoundToInt((float)PLServer.Instance.CurrentCrewCreditsAvailableToCrew).ToString("N0"),
							" ",
							PLLocalize.Localize("Cr", false),
							"\n<size=11>",
							Mathf.RoundToInt(this.SlowCredits).ToString("N0"),
							" ",
							PLLocalize.Localize("total", false),
							"</size>"
						});
					}
					else
					{
						this.CreditsValue.text = Mathf.RoundToInt(this.SlowCredits).ToString("N0") + " Cr";
					}
					this.CreditsValueForceUpdate = false;
				}
				// The scrolling delta runs for 2 s, advancing 0.5 per second. It rises from y =
				// -10 to +10, stays opaque for the first half and fades to 0 over the second half.
				if (this.CreditsScrollTime < 1f)
				{
					this.CreditsScrolling.enabled = true;
					this.CreditsScrollTime += Time.deltaTime * 0.5f;
					this.CreditsScrolling.transform.localPosition = new Vector3(-130f, (this.CreditsScrollTime - 0.5f) * 20f);
					float a3 = 1f - Mathf.Clamp01((this.CreditsScrollTime - 0.5f) * 2f);
					this.CreditsScrolling.color = PLInGameUI.FromAlpha(this.CreditsScrolling.color, a3);
				}
				else
				{
					this.CreditsScrolling.enabled = false;
				}
			}
		}
		else
		{
			// While the counter is hidden, it is reset to the server value, with the scroll
			// finished and a redraw pending. Reappearing therefore shows the current total at
			// once, with no counting animation.
			this.CreditsValueForceUpdate = true;
			this.CreditsScrollTime = 1f;
			if (PLServer.Instance != null)
			{
				this.CachedCredits = PLServer.Instance.CurrentCrewCredits;
				this.SlowCredits = (float)this.CachedCredits;
			}
		}
		// Biscuits are shown only for crew faction 3, after the same 6 s server lifetime, and
		// follow the credit logic with their own speed tiers. Rising speeds are 4000/s above a
		// 2000 gap, 100/s above 100 and 30/s below that. Falling speeds are 5000, 100 and 60/s.
		// Ticks play at most once per 0.1 s.
		PLGlobal.SafeGameObjectSetActive(this.BiscuitsValue.gameObject, PLServer.Instance != null && PLServer.Instance.lifetime > 6f && (int)PLServer.Instance.CrewFactionID == 3);
		if (this.BiscuitsValue.gameObject.activeSelf)
		{
			// Sold-count changes are detected at most once per second. A positive delta gets a "+"
			// prefix, while a negative one already carries its minus sign from ToString.
			if (Time.time - this.LastCachedBiscuitsUpdateTime > 1f && this.CachedBiscuits != (int)PLServer.Instance.PlayerCrew_BiscuitsSold)
			{
				int num11 = Mathf.RoundToInt((float)((int)PLServer.Instance.PlayerCrew_BiscuitsSold - this.CachedBiscuits));
				if (num11 > 0)
				{
					this.BiscuitsScrolling.text = "+" + num11.ToString();
				}
				else
				{
					this.BiscuitsScrolling.text = num11.ToString();
				}
				this.CachedBiscuits = (int)PLServer.Instance.PlayerCrew_BiscuitsSold;
				this.BiscuitsScrollTime = 0f;
				this.LastCachedBiscuitsUpdateTime = Time.time;
			}
			if (Mathf.RoundToInt(this.SlowBiscuits) != this.CachedBiscuits || this.BiscuitsValueForceUpdate)
			{
				float slowBiscuits = this.SlowBiscuits;
				if (Mathf.Abs(this.SlowBiscuits - (float)this.CachedBiscuits) > 1000f)
				{
					this.SlowBiscuits = Mathf.Lerp(this.SlowBiscuits, (float)this.CachedBiscuits, Mathf.Clamp01(Time.deltaTime));
				}
				if (this.SlowBiscuits < (float)this.CachedBiscuits)
				{
					if ((float)this.CachedBiscuits - this.SlowBiscuits > 2000f)
					{
						this.SlowBiscuits += Time.deltaTime * 4000f;
					}
					else if ((float)this.CachedBiscuits - this.SlowBiscuits > 100f)
					{
						this.SlowBiscuits += Time.deltaTime * 100f;
					}
					else
					{
						this.SlowBiscuits += Time.deltaTime * 30f;
					}
					this.SlowBiscuits = Mathf.Clamp(this.SlowBiscuits, 0f, (float)this.CachedBiscuits);
				}
				else
				{
					if (this.SlowBiscuits - (float)this.CachedBiscuits > 2000f)
					{
						this.SlowBiscuits -= Time.deltaTime * 5000f;
					}
					else if (this.SlowBiscuits - (float)this.CachedBiscuits > 100f)
					{
						this.SlowBiscuits -= Time.deltaTime * 100f;
					}
					else
					{
						this.SlowBiscuits -= Time.deltaTime * 60f;
					}
					this.SlowBiscuits = Mathf.Clamp(this.SlowBiscuits, (float)this.CachedBiscuits, float.MaxValue);
				}
				this.BiscuitDiffBuffer += Mathf.Abs(slowBiscuits - this.SlowBiscuits);
				if (this.BiscuitDiffBuffer > 1f && Time.time - this.LastBiscuitSFXPlayedTime > 0.1f)
				{
					this.BiscuitDiffBuffer = 0f;
					this.LastBiscuitSFXPlayedTime = Time.time;
					PLMusic.PostEvent("play_sx_ui_biscuit_credits_tick", PLMusic.Instance.gameObject);
				}
				this.BiscuitsValue.text = Mathf.RoundToInt(this.SlowBiscuits).ToString("N0") + " " + PLLocalize.Localize("Sold", false);
				this.BiscuitsValueForceUpdate = false;
			}
			if (this.BiscuitsScrollTime < 1f)
			{
				this.BiscuitsScrolling.enabled = true;
				this.BiscuitsScrollTime += Time.deltaTime * 0.5f;
				this.BiscuitsScrolling.transform.localPosition = new Vector3(-130f, (this.BiscuitsScrollTime - 0.5f) * 20f);
				float a4 = 1f - Mathf.Clamp01((this.BiscuitsScrollTime - 0.5f) * 2f);
				this.BiscuitsScrolling.color = PLInGameUI.FromAlpha(this.BiscuitsScrolling.color, a4);
			}
			else
			{
				this.BiscuitsScrolling.enabled = false;
			}
		}
		else
		{
			this.BiscuitsValueForceUpdate = true;
			this.BiscuitsScrollTime = 1f;
			if (PLServer.Instance != null)
			{
				this.CachedBiscuits = (int)PLServer.Instance.PlayerCrew_BiscuitsSold;
				this.SlowBiscuits = (float)this.CachedBiscuits;
			}
		}
		if (PLServer.Instance != null)
		{
			// Internal online builds show network traffic. Once per second the cumulative BytesIn
			// and BytesOut counters are differenced against the previous sample, which gives bytes
			// per second. Other builds rewrite the label only when the crew level or offline mode
			// changes.
			if (!PhotonNetwork.offlineMode && PhotonNetwork.networkingPeer != null && PLNetworkManager.Instance.IsInternalBuild)
			{
				if (Time.time - this.LastBytesCheckTime > 1f)
				{
					this.LastBytesCheckTime = Time.time;
					this.AvgBytesIn = PhotonNetwork.networkingPeer.BytesIn - this.LastBytesIn;
					this.AvgBytesOut = PhotonNetwork.networkingPeer.BytesOut - this.LastBytesOut;
					this.LastBytesIn = PhotonNetwork.networkingPeer.BytesIn;
					this.LastBytesOut = PhotonNetwork.networkingPeer.BytesOut;
				}
				PLGlobal.SafeLabelSetText(this.CurrentVersionLabel, this.cCurrentVersionLabel.ToString(PLServer.Instance.CurrentCrewLevel, this.AvgBytesIn.ToString() + " / " + this.AvgBytesOut.ToString(), (string)PLNetworkManager.Instance.VersionString));
			}
			else if (this.CurrentVersionLabel_LastDisplayedCrewLevel != PLServer.Instance.CurrentCrewLevel || this.CurrentVersionLabel_LastDisplayedOfflineMode != PhotonNetwork.offlineMode)
			{
				this.CurrentVersionLabel_LastDisplayedCrewLevel = PLServer.Instance.CurrentCrewLevel;
				this.CurrentVersionLabel_LastDisplayedOfflineMode = PhotonNetwork.offlineMode;
				PLGlobal.SafeLabelSetText(this.CurrentVersionLabel, this.cCurrentVersionLabel.ToString(PLServer.Instance.CurrentCrewLevel, (!PhotonNetwork.offlineMode) ? string.Empty : PLLocalize.Localize("(Offline mode)", false), (string)PLNetworkManager.Instance.VersionString));
			}
			if (PLGlobal.Instance != null && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null)
			{
				if (!this.HealthLabel.gameObject.activeSelf)
				{
					this.HealthLabel.gameObject.SetActive(true);
				}
				this.HealthValueLabel_CachedIsEmpty = false;
				// The health text is reassigned only when SetObjs_CheckForDifference reports that
				// the rounded health or maximum changed.
				if (this.cHealthValueLabel.SetObjs_CheckForDifference(Mathf.RoundToInt((float)PLNetworkManager.Instance.ViewedPawn.Health), Mathf.RoundToInt((float)PLNetworkManager.Instance.ViewedPawn.MaxHealth)))
				{
					this.HealthValueLabel.text = this.cHealthValueLabel.ToString();
				}
				// The health bar uses MaxHealth_Normal as its base. The main bar is 2 units per
				// base point and fills to Health / MaxHealth_Normal, clamped, so health above the
				// base fills it completely. num14 is the bonus capacity (MaxHealth -
				// MaxHealth_Normal), and num12 and num13 are the current and slow health above the
				// base. With base 100, max 140 and health 120, the main bar is 200 wide and full,
				// the bonus background 80 and the bonus fill 40.
				float num12 = (float)PLNetworkManager.Instance.ViewedPawn.Health - (float)PLNetworkManager.Instance.ViewedPawn.MaxHealth_Normal;
				float num13 = (float)PLNetworkManager.Instance.ViewedPawn.SlowHealth - (float)PLNetworkManager.Instance.ViewedPawn.MaxHealth_Normal;
				float num14 = (float)PLNetworkManager.Instance.ViewedPawn.MaxHealth - (float)PLNetworkManager.Instance.ViewedPawn.MaxHealth_Normal;
				float num15 = (float)PLNetworkManager.Instance.ViewedPawn.MaxHealth_Normal;
				float num16 = num14;
				float num17 = 2f;
				num15 *= num17;
				num16 *= num17;
				float num18 = (float)PLNetworkManager.Instance.ViewedPawn.MaxHealth_Normal;
				float num19 = (float)PLNetworkManager.Instance.ViewedPawn.Health;
				float num20 = (float)PLNetworkManager.Instance.ViewedPawn.SlowHealth;
				this.HealthFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, num15 * Mathf.Clamp01(num19 / num18));
				// The slow fill is drawn 3 units shorter than its proportional width.
				this.SlowHealthFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, num15 * Mathf.Clamp01(num20 / num18) - 3f);
				this.HealthBarBG.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, num15);
				// A bonus capacity over 2 shows the bonus bar grown from the positive pivot, with
				// the fill and slow fill shown only when their excess is over 2. A capacity more
				// than 2 below the base shows a dark red segment of lost capacity instead, 2 units
				// per missing point, using the negative pivot; max 80 on base 100 gives 40. Within
				// ±2 all bonus parts are hidden. Pivots are assigned only when they differ.
				if (num14 > 2f)
				{
					this.HealthFill_Bonus.enabled = (num12 > 2f);
					if (this.HealthFill_Bonus.rectTransform.pivot != this.bonusHPMax_Pivot_Positive)
					{
						this.HealthFill_Bonus.rectTransform.pivot = this.bonusHPMax_Pivot_Positive;
					}
					this.HealthFill_Bonus.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, num16 * (num12 / num14));
					this.HealthFill_Bonus.color = this.HealthFill.color;
					this.HealthFill_BonusBG.enabled = true;
					this.HealthFill_BonusBG.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, num16);
					this.HealthFill_BonusSlow.enabled = (num13 > 2f);
					this.HealthFill_BonusSlow.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, num16 * (num13 / num14) - 3f);
				}
				else if (num14 < -2f)
				{
					this.HealthFill_Bonus.enabled = true;
					if (this.HealthFill_Bonus.rectTransform.pivot != this.bonusHPMax_Pivot_Negative)
					{
						this.HealthFill_Bonus.rectTransform.pivot = this.bonusHPMax_Pivot_Negative;
					}
					this.HealthFill_Bonus.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, -num14 * num17);
					this.HealthFill_Bonus.color = Color.red * 0.5f;
					this.HealthFill_BonusBG.enabled = false;
					this.HealthFill_BonusSlow.enabled = false;
				}
				else
				{
					this.HealthFill_Bonus.enabled = false;
					this.HealthFill_BonusBG.enabled = false;
					this.HealthFill_BonusSlow.enabled = false;
				}
				// Players with RaceID 1 and a controller get the ability bar. While cloaked it
				// drains from 260 to 0 over 15 s after activation; otherwise it refills over 120
				// s, so 60 s after activation while uncloaked it is 130.
				if (PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.MyController != null && (int)PLNetworkManager.Instance.ViewedPawn.GetPlayer().RaceID == 1)
				{
					PLGlobal.SafeGameObjectSetActive(this.ABLabel.gameObject, true);
					if (PLNetworkManager.Instance.ViewedPawn.Cloaked)
					{
						float f = 1f - Mathf.Clamp01((Time.time - PLNetworkManager.Instance.ViewedPawn.MyController.LastCloakedActivatedTime) / 15f);
						this.ABFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 260f * f);
					}
					else
					{
						float f2 = Mathf.Clamp01((Time.time - PLNetworkManager.Instance.ViewedPawn.MyController.LastCloakedActivatedTime) / 120f);
						this.ABFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 260f * f2);
					}
				}
				else
				{
					PLGlobal.SafeGameObjectSetActive(this.ABLabel.gameObject, false);
				}
				if (PLNetworkManager.Instance.ViewedPawn.CurrentShip != null)
				{
					if (!this.O2Label.gameObject.activeSelf)
					{
						this.O2Label.gameObject.SetActive(true);
					}
					this.O2ValueLabel_CachedIsEmpty = false;
					// Oxygen is shown as a whole percentage, and the text is rewritten only when
					// that number changes. The real fill is 260 wide, while the slow fill uses the
					// SlowO2Level eased earlier, at 258 wide minus 1.
					if (this.cO2ValueLabel.SetObjs_CheckForDifference(Mathf.RoundToInt(PLNetworkManager.Instance.ViewedPawn.CurrentShip.MyStats.OxygenLevel * 100f)))
					{
						this.O2ValueLabel.text = this.cO2ValueLabel.ToString();
					}
					this.O2Fill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 260f * Mathf.Clamp01(PLNetworkManager.Instance.ViewedPawn.CurrentShip.MyStats.OxygenLevel));
					this.SlowO2Fill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 258f * Mathf.Clamp01(this.SlowO2Level) - 1f);
				}
				else
				{
					this.O2ValueLabel_CachedIsEmpty = false;
					if (this.O2Label.gameObject.activeSelf)
					{
						this.O2Label.gameObject.SetActive(false);
					}
				}
				if (!this.TempLabel.gameObject.activeSelf)
				{
					this.TempLabel.gameObject.SetActive(true);
				}
				// The temperature text and bar refresh only every 0.5 s, and the 70-unit bar is
				// full at a Temperature of 2 or more.
				if (Time.time - this.LastTempTextUpdateTime > 0.5f)
				{
					float temperature = PLNetworkManager.Instance.ViewedPawn.GetAtmoSettings(false).Temperature;
					this.LastTempTextUpdateTime = Time.time;
					this.TempValueLabel_CachedIsEmpty = false;
					PLGlobal.SafeLabelSetText(this.TempValueLabel, PLGlobal.GetTempStringFromTemp(temperature));
					this.TempFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 70f * Mathf.Clamp01(temperature / 2f));
				}
			}
			else
			{
				if (this.HealthLabel.gameObject.activeSelf)
				{
					this.HealthLabel.gameObject.SetActive(false);
				}
				if (this.O2Label.gameObject.activeSelf)
				{
					this.O2Label.gameObject.SetActive(false);
				}
				if (this.TempLabel.gameObject.activeSelf)
				{
					this.TempLabel.gameObject.SetActive(false);
				}
				if (this.ABLabel.gameObject.activeSelf)
				{
					this.ABLabel.gameObject.SetActive(false);
				}
				// The _CachedIsEmpty flags make each value label clear only once after the viewed
				// pawn disappears, not on every frame.
				if (!this.HealthValueLabel_CachedIsEmpty)
				{
					this.HealthValueLabel_CachedIsEmpty = true;
					PLGlobal.SafeLabelSetText(this.HealthValueLabel, "");
				}
				if (!this.O2ValueLabel_CachedIsEmpty)
				{
					this.O2ValueLabel_CachedIsEmpty = true;
					PLGlobal.SafeLabelSetText(this.O2ValueLabel, "");
				}
				if (!this.TempValueLabel_CachedIsEmpty)
				{
					this.TempValueLabel_CachedIsEmpty = true;
					PLGlobal.SafeLabelSetText(this.TempValueLabel, "");
				}
			}
		}
		else
		{
			if (this.HealthLabel.gameObject.activeSelf)
			{
				this.HealthLabel.gameObject.SetActive(false);
			}
			if (this.O2Label.gameObject.activeSelf)
			{
				this.O2Label.gameObject.SetActive(false);
			}
			if (this.TempLabel.gameObject.activeSelf)
			{
				this.TempLabel.gameObject.SetActive(false);
			}
			if (this.ABLabel.gameObject.activeSelf)
			{
				this.ABLabel.gameObject.SetActive(false);
			}
			if (!this.HealthValueLabel_CachedIsEmpty)
			{
				this.HealthValueLabel_CachedIsEmpty = true;
				PLGlobal.SafeLabelSetText(this.HealthValueLabel, "");
			}
			if (!this.O2ValueLabel_CachedIsEmpty)
			{
				this.O2ValueLabel_CachedIsEmpty = true;
				PLGlobal.SafeLabelSetText(this.O2ValueLabel, "");
			}
			// With no server the version label shows only the version string.
			PLGlobal.SafeLabelSetText(this.CurrentVersionLabel, (string)PLNetworkManager.Instance.VersionString);
		}
		// Control hints need the tab menu closed and ShowInGameControls set to 1. The lines are
		// rebuilt on about a quarter of frames, or on every frame without a server. The camera
		// mode string picks the hint set, the starmap takes precedence over every camera mode, and
		// the captain's-chair hint is added on top of any set.
		this.ControlsText.enabled = (!PLTabMenu.Instance.TabMenuActive && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ShowInGameControls") == 1);
		if (UnityEngine.Random.Range(0, 4) == 0 || PLServer.Instance == null)
		{
			string text2 = "";
			if (PLCameraSystem.Instance != null)
			{
				text2 = PLCameraSystem.Instance.GetModeString();
			}
			if (this.ControlsText.enabled)
			{
				if (PLStarmap.Instance.IsActive)
				{
					if (!PLInput.Instance.InGamepadMode)
					{
						this.CreateLineForInput((PLInputBase.EInputActionName)78, PLLocalize.Localize("zoom in", false));
						this.CreateLineForInput((PLInputBase.EInputActionName)79, PLLocalize.Localize("zoom out", false));
					}
					this.CreateLineForInput((PLInputBase.EInputActionName)20, PLLocalize.Localize("center on crew", false));
					this.CreateLineForInput((PLInputBase.EInputActionName)14, PLLocalize.Localize("assign waypoint", false));
					this.CreateLineForInput((PLInputBase.EInputActionName)14, PLLocalize.Localize("clear route (on crew)", false));
				}
				else if (text2 == "Pilot")
				{
					this.CreateLineForInput((PLInputBase.EInputActionName)64, PLLocalize.Localize("camera mode", false));
					// Flight controls are listed only for the player currently controlling the
					// ship.
					if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.CurrentShip != null && PLNetworkManager.Instance.MyLocalPawn.CurrentShip.GetCurrentShipControllerPlayerID() == (int)PLNetworkManager.Instance.LocalPlayerID)
					{
						this.CreateLineForInput((PLInputBase.EInputActionName)61, PLLocalize.Localize("flight mode", false));
						this.CreateLineForInput((PLInputBase.EInputActionName)65, PLLocalize.Localize("manuever mode", false));
						this.CreateLineForInput((PLInputBase.EInputActionName)62, PLLocalize.Localize("full throttle", false));
						this.CreateLineForInput((PLInputBase.EInputActionName)63, PLLocalize.Localize("reverse throttle", false));
						this.CreateLineForInput((PLInputBase.EInputActionName)59, PLLocalize.Localize("roll (left)", false));
						this.CreateLineForInput((PLInputBase.EInputActionName)60, PLLocalize.Localize("roll (right)", false));
					}
					this.CreateLineForInput((PLInputBase.EInputActionName)21, PLLocalize.Localize("toggles sectors", false));
				}
				else if (text2 == "LocalPawn")
				{
					this.CreateLineForInput((PLInputBase.EInputActionName)34, PLLocalize.Localize("open tab menu", false));
					if (!PLInput.Instance.InGamepadMode)
					{
						this.CreateLineForInput((PLInputBase.EInputActionName)19, PLLocalize.Localize("unlock cursor", false));
					}
					else
					{
						this.CreateLineForInput((PLInputBase.EInputActionName)118, PLLocalize.Localize("unlock cursor", false));
					}
					this.CreateLineForInput((PLInputBase.EInputActionName)49, PLLocalize.Localize("order menu", false));
					this.CreateLineForInput((PLInputBase.EInputActionName)32, PLLocalize.Localize("flashlight", false));
					this.CreateLineForInput((PLInputBase.EInputActionName)18, PLLocalize.Localize("sprint", false));
					// The jetpack hint returns once more than 1 s has passed since the jetpack was
					// last disabled.
					if (PLNetworkManager.Instance.MyLocalPawn != null && Time.time - PLNetworkManager.Instance.MyLocalPawn.LastJetpackDisabledTime > 1f)
					{
						this.CreateLineForInput((PLInputBase.EInputActionName)17, PLLocalize.Localize("use jetpack", false));
					}
					// This is the same skip-warp test used for the hint label earlier in the pass.
					if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null && PhotonNetwork.isMasterClient && PLServer.Instance != null && PLServer.Instance.AllPlayersLoaded() && PLEncounterManager.Instance.PlayerShip != null && Mathf.Abs((float)((long)PLServer.Instance.GetEstimatedServerMs() - (long)PLEncounterManager.Instance.PlayerShip.LastBeginWarpServerTime)) > 8000f && PLServer.GetTargetWarpSector().VisualIndication != ESectorVisualIndication.TOPSEC && PLServer.GetTargetWarpSector().VisualIndication != ESectorVisualIndication.LCWBATTLE)
					{
						this.CreateLineForInput((PLInputBase.EInputActionName)36, PLLocalize.Localize("skip warp", false));
					}
				}
				else if (text2 == "Turret")
				{
					this.CreateLineForInput((PLInputBase.EInputActionName)37, PLLocalize.Localize("zoom turret", false));
					PLCameraMode_Turret plcameraMode_Turret = PLCameraSystem.Instance.CurrentCameraMode as PLCameraMode_Turret;
					// Turret hints need a turret on the player's own ship with stats. Each
					// capability adds its own line, and several lines share action 14 with
					// different descriptions.
					if (plcameraMode_Turret != null && plcameraMode_Turret.ShipInfo != null && plcameraMode_Turret.ShipInfo.MyStats != null && plcameraMode_Turret.ShipInfo.GetIsPlayerShip() && plcameraMode_Turret.GetTurret() != null)
					{
						if (plcameraMode_Turret.GetTurret().GetHasPulseLaser())
						{
							this.CreateLineForInput((PLInputBase.EInputActionName)14, PLLocalize.Localize("fire pulse laser (click)", false));
						}
						if (plcameraMode_Turret.GetTurret() != null && plcameraMode_Turret.GetTurret().AbyssProjDisplay)
						{
							this.CreateLineForInput((PLInputBase.EInputActionName)14, PLLocalize.Localize("toggle firing mode", false));
						}
						if (plcameraMode_Turret.GetTurret().GetHasTrackingMissileCapability())
						{
							this.CreateLineForInput((PLInputBase.EInputActionName)14, PLLocalize.Localize("fire missile (hold)", false));
							if (!PLInput.Instance.InGamepadMode)
							{
								// On keyboard only, each tracking missile component is listed
								// under action 4 + its index, followed by the four subsystem
								// targeting keys.
								List<PLShipComponent> componentsOfType = plcameraMode_Turret.ShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_TRACKERMISSILE, false);
								for (int k = 0; k < componentsOfType.Count; k++)
								{
									this.CreateLineForInput((PLInputBase.EInputActionName)(4 + k), componentsOfType[k].GetItemName(false));
								}
								this.CreateLineForInput((PLInputBase.EInputActionName)8, PLLocalize.Localize("target engineering", false));
								this.CreateLineForInput((PLInputBase.EInputActionName)9, PLLocalize.Localize("target weapons", false));
								this.CreateLineForInput((PLInputBase.EInputActionName)10, PLLocalize.Localize("target life support", false));
								this.CreateLineForInput((PLInputBase.EInputActionName)11, PLLocalize.Localize("target science lab", false));
							}
						}
					}
				}
				else if (text2 == "SensorDish")
				{
					this.CreateLineForInput((PLInputBase.EInputActionName)13, PLLocalize.Localize("fire probe", false));
					this.CreateLineForInput((PLInputBase.EInputActionName)14, PLLocalize.Localize("sensor lock (hold)", false));
					this.CreateLineForInput((PLInputBase.EInputActionName)14, PLLocalize.Localize("collect scrap (hold)", false));
				}
				else if (PLEncounterManager.Instance.IsInPreGame && PLInput.Instance.InGamepadMode)
				{
					this.CreateLineForInput((PLInputBase.EInputActionName)112, PLLocalize.Localize("move cursor", false));
					this.CreateLineForInput((PLInputBase.EInputActionName)13, PLLocalize.Localize("click", false));
					this.CreateLineForInput((PLInputBase.EInputActionName)23, PLLocalize.Localize("previous menu", false));
				}
				if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.IsSittingInCaptainsChair())
				{
					this.CreateLineForInput((PLInputBase.EInputActionName)117, PLLocalize.Localize("toggle camera", false));
				}
			}
			// A line whose LastProcessedFrame is not the current frame was not requested this pass
			// and is destroyed. Removal from AllControlLines waits for a second loop, because a
			// Dictionary cannot be modified while it is being enumerated; lines are keyed by their
			// description. With hints disabled no line is requested, so all of them go on the next
			// rebuild.
			if (this.AllControlLines.Count > 0)
			{
				foreach (PLInGameUI.ControlsLine controlsLine in this.AllControlLines.Values)
				{
					if (controlsLine.LastProcessedFrame != Time.frameCount)
					{
						UnityEngine.Object.Destroy(controlsLine.Root);
						controlsLine.Root = null;
						this.DeletedLines.Add(controlsLine);
					}
				}
				if (this.DeletedLines.Count > 0)
				{
					foreach (PLInGameUI.ControlsLine controlsLine2 in this.DeletedLines)
					{
						this.AllControlLines.Remove(controlsLine2.Desc);
					}
					this.DeletedLines.Clear();
				}
				// The remaining lines are stacked 21 units apart around y = 100. The first sits at
				// 100 + 10.5 * count, so 6 lines run from 163 down to 58.
				float num21 = 100f + 21f * (float)this.AllControlLines.Count * 0.5f;
				foreach (PLInGameUI.ControlsLine controlsLine3 in this.AllControlLines.Values)
				{
					controlsLine3.Label.rectTransform.anchoredPosition3D = new Vector3(-70f, num21, 0f);
					num21 -= 21f;
				}
			}
		}
		// A hidden HUD disables the whole non-scaled canvas. Otherwise each VR wrist panel shows
		// when XR is off, when its controller is untracked (position zero), or when that hand's
		// outward axis is within about 45 degrees of the head's up direction (dot product above
		// 0.7). An active reflection flip inverts both axes first.
		if (this.NonScaledUIRoot != null)
		{
			if (this.UIIsHidden)
			{
				this.NonScaledUIRoot.enabled = false;
			}
			else
			{
				this.NonScaledUIRoot.enabled = true;
				Vector3 vector3 = -PLCameraSystem.Instance.LeftHandBaseTransform.transform.right;
				Vector3 vector4 = PLCameraSystem.Instance.RightHandBaseTransform.transform.right;
				if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
				{
					vector3 = -vector3;
					vector4 = -vector4;
				}
				bool includeInactive = Vector3.Dot(vector3, PLCameraSystem.GetCenterEyeAnchor().up) > 0.7f;
				bool includeInactive2 = Vector3.Dot(vector4, PLCameraSystem.GetCenterEyeAnchor().up) > 0.7f;
				PLGlobal.SafeGameObjectSetActive(this.VRRoot_Left.gameObject, (!PLSteamVR_AllPlatforms.XRSettingsenabled || PLInput.Instance.GetLeftHandPositionVRMotion() == Vector3.zero) || includeInactive);
				PLGlobal.SafeGameObjectSetActive(this.VRRoot_Right.gameObject, (!PLSteamVR_AllPlatforms.XRSettingsenabled || PLInput.Instance.GetRightHandPositionVRMotion() == Vector3.zero) || includeInactive2);
			}
		}
		bool xrsettingsenabled = PLSteamVR_AllPlatforms.XRSettingsenabled;
		// The canvas render mode is switched only when the XR state disagrees with it. XR gets
		// world space with the CanvasScalers off; otherwise it is screen-space overlay with the
		// scalers on. Leaving XR also resets the three VR roots to zero position and identity
		// rotation.
		if (xrsettingsenabled != (this.NonScaledUIRoot.renderMode == RenderMode.WorldSpace))
		{
			if (xrsettingsenabled)
			{
				this.NonScaledUIRoot.renderMode = RenderMode.WorldSpace;
				this.NonScaledUIRootScaler.enabled = false;
				this.TooltipCanvas.renderMode = RenderMode.WorldSpace;
				this.TooltipCanvasScaler.enabled = false;
			}
			else
			{
				this.NonScaledUIRoot.renderMode = RenderMode.ScreenSpaceOverlay;
				this.NonScaledUIRootScaler.enabled = true;
				this.TooltipCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
				this.TooltipCanvasScaler.enabled = true;
				this.VRRoot_Center.localPosition = Vector3.zero;
				this.VRRoot_Left.localPosition = Vector3.zero;
				this.VRRoot_Right.localPosition = Vector3.zero;
				this.VRRoot_Center.localRotation = Quaternion.identity;
				this.VRRoot_Left.localRotation = Quaternion.identity;
				this.VRRoot_Right.localRotation = Quaternion.identity;
			}
		}
		// The chat label receives raycasts only in XR.
		this.ChatLabel.raycastTarget = xrsettingsenabled;
		if (xrsettingsenabled)
		{
			// In XR the canvas scale is 0.0007 with a tracked left controller, with tooltips at
			// twice that, and 0.0014 for both otherwise.
			if (PLSteamVR_AllPlatforms.XRSettingsenabled && PLInput.Instance.GetLeftHandPositionVRMotion() != Vector3.zero)
			{
				this.NonScaledUIRoot.transform.localScale = Vector3.one * 0.0007f;
				this.TooltipCanvasScaler.transform.localScale = this.NonScaledUIRoot.transform.localScale * 2f;
			}
			else
			{
				this.NonScaledUIRoot.transform.localScale = Vector3.one * 0.0014f;
				this.TooltipCanvasScaler.transform.localScale = this.NonScaledUIRoot.transform.localScale;
			}
		}
		// The HUD counts as hidden when ShowInGameHUD is "0", "False" (bool.FalseString) or
		// "false"; any other value shows it. The checks that read this flag come earlier in the
		// pass, so they see the new value on the next frame.
		this.UIIsHidden = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("ShowInGameHUD") == "0" || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("ShowInGameHUD") == bool.FalseString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("ShowInGameHUD") == "false");
		this.UpdateShipIndicators();
		// The piloting HUD shows in the Pilot camera for a local pawn with a controller whose
		// player is not in the captain's chair.
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.MyController != null && PLCameraSystem.Instance.CurrentCameraMode != null && PLCameraSystem.Instance.CurrentCameraMode.GetModeString() == "Pilot" && PLNetworkManager.Instance.LocalPlayer != null && !PLNetworkManager.Instance.LocalPlayer.IsSittingInCaptainsChair())
		{
			if (!this.PilotingUIRoot.activeSelf)
			{
				this.PilotingUIRoot.SetActive(true);
			}
			float num22 = 0f;
			PLCameraMode_Pilot plcameraMode_Pilot = PLCameraSystem.Instance.CurrentCameraMode as PLCameraMode_Pilot;
			if (plcameraMode_Pilot.MyShipInfo != null && plcameraMode_Pilot.MyShipInfo.MyShipControl != null)
			{
				// Without reverse thrust, the 0..1 throttle is remapped to -1..1 (0.5 gives 0), so
				// the speed marker moves up to 30 units either side of the bar centre. With
				// reverse thrust the raw throttle is used. Speed is the exterior rigidbody's
				// velocity magnitude times 5, rounded.
				num22 = plcameraMode_Pilot.MyShipInfo.MyShipControl.Throttle;
				if (!plcameraMode_Pilot.MyShipInfo.ReverseThrustEnabled)
				{
					num22 = num22 * 2f - 1f;
				}
			}
			this.PilotingSpeedIndicator.transform.localPosition = new Vector3(this.PilotingSpeedBGCenter.transform.localPosition.x + 30f * num22, this.PilotingSpeedIndicator.transform.localPosition.y, this.PilotingSpeedIndicator.transform.localPosition.z);
			if (plcameraMode_Pilot.MyShipInfo != null && plcameraMode_Pilot.MyShipInfo.ExteriorRigidbody != null)
			{
				PLGlobal.SafeLabelSetText(this.PilotingSpeed, this.cPilotingSpeed.ToString(Mathf.RoundToInt(plcameraMode_Pilot.MyShipInfo.ExteriorRigidbody.velocity.magnitude * 5f)));
			}
			// The boost bar is 130 units at full boost, with an outline 4 units wider. While
			// boosting, the fill pulses between class colour 0 and white on sin(14 t), a period of
			// about 0.45 s.
			float num23 = 130f * Mathf.Clamp01(plcameraMode_Pilot.MyShipInfo.MyShipControl.Boost);
			this.BoostFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, num23);
			this.BoostFillOutline.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, num23 + 4f);
			if (plcameraMode_Pilot.MyShipInfo.MyShipControl.IsBoosting)
			{
				this.BoostFill.color = Color.Lerp(PLGlobal.Instance.ClassColors[0], Color.white, 0.5f + Mathf.Sin(Time.time * 14f) * 0.5f);
				this.BoostLabel.color = Color.black;
			}
			else
			{
				this.BoostFill.color = Color.Lerp(PLGlobal.Instance.ClassColors[0], Color.black, 0.2f);
				this.BoostLabel.color = Color.white;
			}
			if (plcameraMode_Pilot.MyShipInfo != null)
			{
				// Reactor temperature is printed as a percentage of its maximum, so 450 of 600
				// gives "TEMP 75%"; thrust output is multiplied by 100.
				float num24 = plcameraMode_Pilot.MyShipInfo.MyStats.ReactorTempCurrent / plcameraMode_Pilot.MyShipInfo.MyStats.ReactorTempMax;
				PLGlobal.SafeLabelSetText(this.Piloting_ReactorTemp, PLLocalize.Localize("TEMP", false) + " " + (num24 * 100f).ToString("0") + "%");
				PLGlobal.SafeLabelSetText(this.Piloting_ReactorPower, PLLocalize.Localize("THRUST", false) + " " + (plcameraMode_Pilot.MyShipInfo.MyStats.ThrustOutputCurrent * 100f).ToString("0"));
			}
			// The speed readout hides while the ship is in warp.
			if (PLNetworkManager.Instance.MyLocalPawn.CurrentShip != null && PLNetworkManager.Instance.MyLocalPawn.CurrentShip.InWarp)
			{
				if (this.PilotingSpeed.gameObject.activeSelf)
				{
					this.PilotingSpeed.gameObject.SetActive(false);
				}
			}
			else if (!this.PilotingSpeed.gameObject.activeSelf)
			{
				this.PilotingSpeed.gameObject.SetActive(true);
			}
			if (plcameraMode_Pilot != null)
			{
				// Camera modes 0 to 3 map to named labels, and any other value leaves the previous
				// text.
				switch (plcameraMode_Pilot.CameraMode)
				{
				case 0:
					PLGlobal.SafeLabelSetText(this.PilotingCameraMode, PLLocalize.Localize("Orbit", false));
					break;
				case 1:
					PLGlobal.SafeLabelSetText(this.PilotingCameraMode, PLLocalize.Localize("Hybrid", false));
					break;
				case 2:
					PLGlobal.SafeLabelSetText(this.PilotingCameraMode, PLLocalize.Localize("Fixed", false));
					break;
				case 3:
					PLGlobal.SafeLabelSetText(this.PilotingCameraMode, PLLocalize.Localize("First Person", false));
					break;
				}
			}
			if (plcameraMode_Pilot.MyShipInfo.MyShipControl.m_ManualMode)
			{
				PLGlobal.SafeLabelSetText(this.PilotingControlMode, PLLocalize.Localize("Manual", false));
			}
			else
			{
				PLGlobal.SafeLabelSetText(this.PilotingControlMode, PLLocalize.Localize("Auto", false));
			}
			PLGlobal.SafeGameObjectSetActive(this.PilotAbilityRoot, plcameraMode_Pilot.MyShipInfo.HasPilotAbilityToDisplay());
			if (this.PilotAbilityRoot.activeSelf)
			{
				PLGlobal.SafeLabelSetText(this.PilotAbility_Action, plcameraMode_Pilot.MyShipInfo.GetPilotAbilityText());
				PLGlobal.SafeLabelSetText(this.PilotAbility_Key, PLInput.Instance.GetPrimaryKeyStringForAction((PLInputBase.EInputActionName)115, false));
			}
		}
		else if (this.PilotingUIRoot.activeSelf)
		{
			this.PilotingUIRoot.SetActive(false);
		}
		if (this.ReturnMode == 5)
		{
			return;
		}
		// Jetpack fuel fills a quarter of the image at a full tank of 1 (fuel * 0.25). The gauge
		// fades in at 2 * dt while fuel is below 0.99 and fades out when full. The label,
		// background and markers copy the fill alpha, and the outer fill takes 30% of it.
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.MyController != null && !PLTabMenu.Instance.TabMenuActive)
		{
			if (!this.FuelLabel.gameObject.activeSelf)
			{
				this.FuelLabel.gameObject.SetActive(true);
			}
			PLInGameUI.SafeSetImageFillAmount(this.FuelFill, PLNetworkManager.Instance.MyLocalPawn.MyController.JetpackFuel * 0.25f);
			PLInGameUI.SafeSetImageFillAmount(this.FuelFillOut, this.FuelFill.fillAmount);
			if (PLNetworkManager.Instance.MyLocalPawn.MyController.JetpackFuel < 0.99f)
			{
				PLInGameUI.SafeSetImageColor(this.FuelFill, PLInGameUI.FromAlpha(this.FuelFill.color, Mathf.Lerp(this.FuelFill.color.a, 1f, Time.deltaTime * 2f)));
			}
			else
			{
				PLInGameUI.SafeSetImageColor(this.FuelFill, PLInGameUI.FromAlpha(this.FuelFill.color, Mathf.Lerp(this.FuelFill.color.a, 0f, Time.deltaTime * 2f)));
			}
			PLInGameUI.SafeSetImageColor(this.FuelLabel, PLInGameUI.FromAlpha(this.FuelLabel.color, this.FuelFill.color.a));
			PLInGameUI.SafeSetImageColor(this.FuelBG, PLInGameUI.FromAlpha(this.FuelBG.color, this.FuelFill.color.a));
			PLInGameUI.SafeSetImageColor(this.FuelMarkers, PLInGameUI.FromAlpha(this.FuelMarkers.color, this.FuelFill.color.a));
			PLInGameUI.SafeSetImageColor(this.FuelFillOut, PLInGameUI.FromAlpha(this.FuelFillOut.color, this.FuelFill.color.a * 0.3f));
		}
		else if (this.FuelLabel.gameObject.activeSelf)
		{
			this.FuelLabel.gameObject.SetActive(false);
		}
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.MyController != null && !PLTabMenu.Instance.TabMenuActive)
		{
			if (!this.RadLabel.gameObject.activeSelf)
			{
				this.RadLabel.gameObject.SetActive(true);
			}
			// Radiation fills an eighth of each side image per unit (Radiation * 0.125) and fades
			// in above 0.05. The right-side parts copy the left side's colour.
			PLInGameUI.SafeSetImageFillAmount(this.RadFillLeft, PLNetworkManager.Instance.MyLocalPawn.Radiation * 0.125f);
			PLInGameUI.SafeSetImageFillAmount(this.RadFillRight, this.RadFillLeft.fillAmount);
			PLInGameUI.SafeSetImageFillAmount(this.RadFillOutLeft, this.RadFillLeft.fillAmount);
			PLInGameUI.SafeSetImageFillAmount(this.RadFillOutRight, this.RadFillLeft.fillAmount);
			if (PLNetworkManager.Instance.MyLocalPawn.Radiation > 0.05f)
			{
				PLInGameUI.SafeSetImageColor(this.RadFillLeft, PLInGameUI.FromAlpha(this.RadFillLeft.color, Mathf.Lerp(this.RadFillLeft.color.a, 1f, Time.deltaTime * 2f)));
			}
			else
			{
				PLInGameUI.SafeSetImageColor(this.RadFillLeft, PLInGameUI.FromAlpha(this.RadFillLeft.color, Mathf.Lerp(this.RadFillLeft.color.a, 0f, Time.deltaTime * 2f)));
			}
			PLInGameUI.SafeSetImageColor(this.RadFillRight, this.RadFillLeft.color);
			PLInGameUI.SafeSetImageColor(this.RadLabel, PLInGameUI.FromAlpha(this.RadLabel.color, this.RadFillLeft.color.a));
			PLInGameUI.SafeSetImageColor(this.RadBG, PLInGameUI.FromAlpha(this.RadBG.color, this.RadFillLeft.color.a));
			PLInGameUI.SafeSetImageColor(this.RadMarkers, PLInGameUI.FromAlpha(this.RadMarkers.color, this.RadFillLeft.color.a));
			PLInGameUI.SafeSetImageColor(this.RadFillOutLeft, PLInGameUI.FromAlpha(this.RadFillOutLeft.color, this.RadFillLeft.color.a * 0.3f));
			PLInGameUI.SafeSetImageColor(this.RadFillOutRight, this.RadFillOutLeft.color);
		}
		else if (this.RadLabel.gameObject.activeSelf)
		{
			this.RadLabel.gameObject.SetActive(false);
		}
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.MyController != null && !PLTabMenu.Instance.TabMenuActive)
		{
			if (!this.StaminaLabel.gameObject.activeSelf)
			{
				this.StaminaLabel.gameObject.SetActive(true);
			}
			// Stamina uses the same eighth-per-unit layout, but it is visible only within 1 s of
			// sprinting while in the LocalPawn camera.
			PLInGameUI.SafeSetImageFillAmount(this.StaminaFillLeft, PLNetworkManager.Instance.MyLocalPawn.MyController.Stamina * 0.125f);
			PLInGameUI.SafeSetImageFillAmount(this.StaminaFillRight, this.StaminaFillLeft.fillAmount);
			PLInGameUI.SafeSetImageFillAmount(this.StaminaFillOutLeft, this.StaminaFillLeft.fillAmount);
			PLInGameUI.SafeSetImageFillAmount(this.StaminaFillOutRight, this.StaminaFillLeft.fillAmount);
			if (Time.time - PLNetworkManager.Instance.MyLocalPawn.MyController.LastSprintTime < 1f && PLCameraSystem.Instance.GetModeString() == "LocalPawn")
			{
				PLInGameUI.SafeSetImageColor(this.StaminaFillLeft, PLInGameUI.FromAlpha(this.StaminaFillLeft.color, Mathf.Lerp(this.StaminaFillLeft.color.a, 1f, Time.deltaTime * 2f)));
			}
			else
			{
				PLInGameUI.SafeSetImageColor(this.StaminaFillLeft, PLInGameUI.FromAlpha(this.StaminaFillLeft.color, Mathf.Lerp(this.StaminaFillLeft.color.a, 0f, Time.deltaTime * 2f)));
			}
			PLInGameUI.SafeSetImageColor(this.StaminaFillRight, this.StaminaFillLeft.color);
			PLInGameUI.SafeSetImageColor(this.StaminaLabel, PLInGameUI.FromAlpha(this.StaminaLabel.color, this.StaminaFillLeft.color.a));
			PLInGameUI.SafeSetImageColor(this.StaminaBG, PLInGameUI.FromAlpha(this.StaminaBG.color, this.StaminaFillLeft.color.a));
			PLInGameUI.SafeSetImageColor(this.StaminaMarkers, PLInGameUI.FromAlpha(this.StaminaMarkers.color, this.StaminaFillLeft.color.a));
			PLInGameUI.SafeSetImageColor(this.StaminaFillOutLeft, PLInGameUI.FromAlpha(this.StaminaFillOutLeft.color, this.StaminaFillLeft.color.a * 0.3f));
			PLInGameUI.SafeSetImageColor(this.StaminaFillOutRight, this.StaminaFillOutLeft.color);
		}
		else if (this.StaminaLabel.gameObject.activeSelf)
		{
			this.StaminaLabel.gameObject.SetActive(false);
		}
		// Checkpoint 6 stops the pass before the heat gauge and the game-over timer.
		if (this.ReturnMode == 6)
		{
			return;
		}
		// The heat gauge needs a local pawn with a controller and an active item. The ratio is
		// Heat / HeatMax, or 0 when the item uses no heat, and the fill is a quarter of the image
		// at ratio 1.
		if (PLNetworkManager.Instance == null || PLNetworkManager.Instance.MyLocalPawn == null || PLNetworkManager.Instance.MyLocalPawn.MyController == null || PLNetworkManager.Instance.MyLocalPawn.GetPlayer() == null || PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory == null || PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem == null)
		{
			if (this.HeatLabel.gameObject.activeSelf)
			{
				this.HeatLabel.gameObject.SetActive(false);
			}
		}
		else
		{
			if (!this.HeatLabel.gameObject.activeSelf)
			{
				this.HeatLabel.gameObject.SetActive(true);
			}
			float num25 = 0f;
			if (PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.UsesHeat)
			{
				num25 = PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.Heat / PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.HeatMax;
			}
			this.HeatFill.fillAmount = Mathf.Clamp01(num25) * 0.25f;
			this.HeatFillOut.fillAmount = this.HeatFill.fillAmount;
			// num26 is the ratio above 1, clamped to 0..1. While it is 0 the gauge alpha is 1.
			// Above that, alpha follows a sawtooth of 0.5 + (time mod period), with the period
			// shrinking from 3 s to 1 s as num26 reaches 0.67.
			float num26 = Mathf.Clamp01(num25 - 1f);
			float num27 = 0.5f + Time.time % (3f - Mathf.Clamp01(num26 * 1.5f) * 2f);
			if (num26 == 0f)
			{
				num27 = 1f;
			}
			// Overheated items cycle from red to class colour 4 twice a second, and the overheated
			// text takes the same colour. Ratios above 0.1 use class colour 4 at the computed
			// alpha, and lower ratios fade out.
			if (PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.UsesHeat && PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.IsOverheated)
			{
				this.HeatFill.color = PLInGameUI.FromAlpha(Color.Lerp(Color.red, PLGlobal.Instance.ClassColors[4], Time.time * 2f % 1f), num27);
				this.OverheatedText.color = this.HeatFill.color;
			}
			else if (num25 > 0.1f)
			{
				this.HeatFill.color = PLInGameUI.FromAlpha(PLGlobal.Instance.ClassColors[4], num27);
			}
			else
			{
				this.HeatFill.color = PLInGameUI.FromAlpha(PLGlobal.Instance.ClassColors[4], Mathf.Lerp(this.HeatFill.color.a, 0f, Time.deltaTime * 2f));
			}
			PLGlobal.SafeGameObjectSetActive(this.OverheatedText.gameObject, PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.UsesHeat && PLNetworkManager.Instance.MyLocalPawn.GetPlayer().MyInventory.ActiveItem.IsOverheated);
			this.HeatLabel.color = PLInGameUI.FromAlpha(this.HeatLabel.color, this.HeatFill.color.a);
			this.HeatBG.color = PLInGameUI.FromAlpha(this.HeatBG.color, this.HeatFill.color.a);
			this.HeatMarkers.color = PLInGameUI.FromAlpha(this.HeatMarkers.color, this.HeatFill.color.a);
			this.HeatFillOut.color = PLInGameUI.FromAlpha(this.HeatFill.color, this.HeatFill.color.a * 0.42f);
		}
		if (PLNetworkManager.Instance.LocalPlayer != null && PLServer.Instance != null && !PLServer.Instance.PlayerShipIsDestroyed && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.ACADEMY)
		{
			// Game-over timer: num28 is the server milliseconds since the local player's game-over
			// check last succeeded, and the display counts down from 2 minutes; num28 = 45000
			// leaves 75000 ms, shown as "01:15". After 3 s without success, frame time accumulates
			// in m_GameOverSucceedTime, capped at 0.1 s per frame, and the label appears once that
			// passes 1 s. A success within 3 s resets the accumulator and hides the label.
			int num28 = PLServer.Instance.GetEstimatedServerMs() - PLNetworkManager.Instance.LocalPlayer.LastGameOverCondCheckTimeSucceed;
			int num29 = 120000 - num28;
			int num30 = num29 / 60000;
			int num31 = (num29 - num30 * 60000) / 1000;
			if (num28 > 3000)
			{
				this.m_GameOverSucceedTime += Mathf.Clamp(Time.deltaTime, 0f, 0.1f);
				if (this.m_GameOverSucceedTime > 1f)
				{
					if (!this.GameOverLabel.gameObject.activeSelf)
					{
						this.GameOverLabel.gameObject.SetActive(true);
					}
					this.GameOverTimerLabel.text = num30.ToString("D2") + ":" + num31.ToString("D2");
					// The returns in this block end the pass, and nothing follows it.
					return;
				}
				if (this.GameOverLabel.gameObject.activeSelf)
				{
					this.GameOverLabel.gameObject.SetActive(false);
					return;
				}
			}
			else
			{
				this.m_GameOverSucceedTime = 0f;
				if (this.GameOverLabel.gameObject.activeSelf)
				{
					this.GameOverLabel.gameObject.SetActive(false);
					return;
				}
			}
		}
		else if (this.GameOverLabel.gameObject.activeSelf)
		{
			// Without a local player or a live player ship, or in the ACADEMY sector, the
			// game-over label is hidden.
			this.GameOverLabel.gameObject.SetActive(false);
		}
	}
}
