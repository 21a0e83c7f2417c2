/*
 * Shows a death screen that the player cannot close: a respawn countdown, who or what made the
 * last hit, and a gameplay tip, all built as commands for the shared dynamic basic menu. OnEnter
 * rebuilds that command list and keeps references to the text and image elements. Update fills in
 * the killer line from the viewed pawn's last-hit fields, and recomputes it only when those fields
 * change. Draw shows the panel after a delay or while the tab-menu button is held. It derives the
 * countdown from the local player's entry in the ship atrium's processing queue. It closes the
 * menu when class selection is visible, when the server is gone or the ship is destroyed, or when
 * the local pawn is alive again.
 */
using System;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class PLPlayerDiedMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		borderWidth = 0.6f;
		borderHeight = 0.4f;
		borderMinWidth = 580f;
		borderMinHeight = 340f;
		userCanClose = false;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		// This background sits behind the timer text. The "30 sec" text is only a placeholder
		// until Draw first writes the real countdown.
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(800f, 180f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		RespawnTime_TimerValue = new DBM_Text(new Rect(new Vector2(0f, 0f), new Vector2(800f, 150f)), Color.red, "30 sec", 36, TextAnchor.MiddleCenter, true);
		PLUIDynamicBasicMenu.Instance.AddCommand(RespawnTime_TimerValue);

		Killer_Value_BG = new DBM_Image(new Rect(new Vector2(0f, -180f), new Vector2(600f, 100f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced);
		// The "Killed by " text is a placeholder. Update replaces it once the label element exists
		// and a viewed pawn is present.
		Killer_Value = new DBM_Text(new Rect(new Vector2(0f, -180f), new Vector2(600f, 80f)), Color.red, PLLocalize.Localize("Killed by ", false), 36, TextAnchor.MiddleCenter, true);
		PLUIDynamicBasicMenu.Instance.AddCommand(Killer_Value_BG);
		PLUIDynamicBasicMenu.Instance.AddCommand(Killer_Value);

		Tip_Value_BG = new DBM_Image(new Rect(new Vector2(0f, -320f), new Vector2(600f, 100f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced);
		// The tip is picked only once on entry and stays the same for as long as the screen is
		// shown.
		Tip_Value = new DBM_Text(new Rect(new Vector2(0f, -320f), new Vector2(560f, 80f)), Color.grey, PLNetworkManager.Instance.GetNextTipString(), 18, TextAnchor.MiddleCenter, true);
		PLUIDynamicBasicMenu.Instance.AddCommand(Tip_Value_BG);
		PLUIDynamicBasicMenu.Instance.AddCommand(Tip_Value);
	}

	public override void Update()
	{
		base.Update();

		// TimeActive uses scaled frame time. Draw compares it against the 2 s and 7 s thresholds.
		TimeActive += Time.deltaTime;

		// The label and image elements stay null until the dynamic menu has built them, so all
		// killer-line work waits until then.
		if (Killer_Value.Element_Label != null && Killer_Value_BG.Element_Image != null)
		{
			if (PLNetworkManager.Instance.ViewedPawn != null)
			{
				Killer_Value.Element_Label.enabled = true;
				Killer_Value_BG.Element_Image.enabled = true;
				// The text is rebuilt only when either ID changes, or on the first pass. A change
				// in LastHit_String alone does not trigger a rebuild.
				if (lastHit_CombatTargetID_cached != PLNetworkManager.Instance.ViewedPawn.LastHit_CombatTargetID || lastHit_PlayerID_cached != PLNetworkManager.Instance.ViewedPawn.LastHit_PlayerID || firstCacheCheck == true)
				{
					firstCacheCheck = false;
					lastHit_CombatTargetID_cached = PLNetworkManager.Instance.ViewedPawn.LastHit_CombatTargetID;
					lastHit_PlayerID_cached = PLNetworkManager.Instance.ViewedPawn.LastHit_PlayerID;
					lastHit_String_cached = PLNetworkManager.Instance.ViewedPawn.LastHit_String;

					bool setYet = false;

					// The killer is chosen in priority order: a known player, then a known combat
					// target, then the raw last-hit string, then "environment". For example, with
					// PlayerID -1 and CombatTargetID 7 resolving to a target, the label becomes
					// "Killed by: " plus the target's localized name.
					if (lastHit_PlayerID_cached != -1)
					{
						PLPlayer player = PLServer.Instance.GetPlayerFromPlayerID(lastHit_PlayerID_cached);
						if (player != null)
						{
							setYet = true;
							Killer_Value.Element_Label.text = PLLocalize.Localize("Killed by: ", false) + PLReadableStringManager.Instance.GetFormattedResultFromInputString(player.GetPlayerName(false));
						}
					}
					if (!setYet && lastHit_CombatTargetID_cached != -1)
					{
						PLCombatTarget target = PLServer.GetCombatTargetWithID(lastHit_CombatTargetID_cached);
						if (target != null)
						{
							setYet = true;
							Killer_Value.Element_Label.text = PLLocalize.Localize("Killed by: ", false) + PLLocalize.Localize(target.GetName(), false);
						}
					}
					if (!setYet && lastHit_String_cached != string.Empty)
					{
						setYet = true;
						Killer_Value.Element_Label.text = PLLocalize.Localize("Killed by: ", false) + lastHit_String_cached;
					}
					if (!setYet)
					{
						Killer_Value.Element_Label.text = PLLocalize.Localize("Killed by environment", false);
					}
				}
			}
			else if (firstCacheCheck == true)
			{
				Killer_Value.Element_Label.enabled = false;
				Killer_Value_BG.Element_Image.enabled = false;
			}
		}
		if (PLServer.Instance == null)
		{
			PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
		}
	}

    /// <summary>
    /// The int.MinValue starting values cannot match any real ID, including -1.
    /// </summary>
    int lastHit_CombatTargetID_cached = int.MinValue;
    int lastHit_PlayerID_cached = int.MinValue;
    string lastHit_String_cached = string.Empty;
	bool firstCacheCheck = true;

	public override void Draw(bool inputEnabled = true)
	{
		// ShouldDraw latches: once it is set by the 7 s timer or by the tab button, nothing in
		// this method clears it.
		if (TimeActive > 7f || PLInput.Instance.GetButton(PLInputBase.EInputActionName.toggle_tabmenu))
		{
			ShouldDraw = true;
		}
		PLAtrium.RespawningPlayerInfo playerRespawningInfo = null;
		// This finds the local player's entry in the atrium queue. A null result means the
		// "waiting" text is shown instead of a countdown.
		if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.MyAtrium != null)
		{
			foreach (PLAtrium.RespawningPlayerInfo respawningPlayerInfo in PLEncounterManager.Instance.PlayerShip.MyAtrium.GetPlayerProcessingQueue())
			{
				if (respawningPlayerInfo.player == PLNetworkManager.Instance.LocalPlayer)
				{
					playerRespawningInfo = respawningPlayerInfo;
					break;
				}
			}
		}
		// Even with ShouldDraw latched early by the tab button, nothing is shown before 2 s have
		// passed.
		if (ShouldDraw && TimeActive > 2f)
		{
			if (playerRespawningInfo != null)
			{
				float num = 1f;
				if (playerRespawningInfo.player != null)
				{
					// Each point of Talents[3] cuts the respawn time by 12%. For example, 2 points
					// give num = 1 - 0.24 = 0.76, so the limit is PlayerProcessingTimeLimit *
					// 0.76.
					num -= (float)playerRespawningInfo.player.Talents[3] * 0.12f;
				}
				float num2 = PLAtrium.PlayerProcessingTimeLimit * num;
				// A respawning polytech module on a ship with hull above zero overrides the limit
				// to a flat 2 s.
				if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.MyStats.HullCurrent > 0f && PLEncounterManager.Instance.PlayerShip.MyStats.HasPTModuleOfType(EPolytechModuleType.E_RESPAWNING))
				{
					num2 = 2f;
				}
				if (RespawnTime_TimerValue.Element_Label != null)
				{
					RespawnTime_TimerValue.Element_Label.text = PLLocalize.Localize("Respawning in ", false) + (num2 - playerRespawningInfo.TimeProcessed).ToString("0 s");
				}
				// The five-second countdown sound plays once, when the remaining time drops to 5 s
				// or less. The limit must be at least 5 s, so the 2 s module path never plays it.
				if (num2 >= 5f && num2 - playerRespawningInfo.TimeProcessed <= 5f && !RespawnCountDownSFX)
				{
					PLMusic.PostEvent("play_sx_player_respawn_countdown_five", playerRespawningInfo.player.gameObject);
					RespawnCountDownSFX = true;
				}
			}
			else if (RespawnTime_TimerValue.Element_Label != null)
			{
				RespawnTime_TimerValue.Element_Label.text = PLLocalize.Localize("Waiting for available atrium", false);
			}
			// Activate is called on every Draw while the screen is shown.
			PLUIDynamicBasicMenu.Instance.Activate();
		}
		// These three close checks run on every Draw, whether or not the panel is drawn yet.
		if (PLUIClassSelectionMenu.Instance.Visuals.activeSelf)
		{
			MainMenu.CloseActiveMenu();
		}
		if (PLServer.Instance == null || PLServer.Instance.PlayerShipIsDestroyed)
		{
			MainMenu.CloseActiveMenu();
		}
		if (PLNetworkManager.Instance.MyLocalPawn != null && !PLNetworkManager.Instance.MyLocalPawn.IsDead)
		{
			MainMenu.CloseActiveMenu();
		}
	}

	private DBM_Text RespawnTime_TimerValue;

	private DBM_Text Killer_Value;
	private DBM_Image Killer_Value_BG;

	private DBM_Text Tip_Value;
	private DBM_Image Tip_Value_BG;

	private float TimeActive;

	private bool ShouldDraw;

	private bool RespawnCountDownSFX;
}
