/*
 * Shows one tutorial tip at a time in a text box, driven by requests that tip volumes make each
 * frame through the static RequestTipOfType. The request is kept in static fields shared by every
 * manager instance: the tip type, the frame it was made and an optional volume. LateUpdate reads
 * them, builds the tip text from the local player's current state and reveals it letter by letter.
 * When requests stop arriving, the box hides. Each tip builder walks a ladder of states, such as
 * holding the tool, having it equipped, or having the tab menu open, and returns the first prompt
 * that matches. An empty string hides the box.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PLTutorialTipsManager : MonoBehaviour
{
	/// <summary>
	/// Tip type from the latest request. The last caller in a frame wins.
	/// </summary>
	private static ETipType TipTypeToShow = ETipType.NONE;

	/// <summary>
	/// Frame of the latest request. It starts at int.MinValue so that no tip shows before the first
	/// request.
	/// </summary>
	private static int LastTipRequestFrame = int.MinValue;

	public GameObject TipVisual_Root;

	public Text TipVisual_TipText;

	/// <summary>
	/// Text currently being revealed. A change to it restarts the letter-by-letter reveal.
	/// </summary>
	private string CurrentlyDisplayedToolTipText = "";

	/// <summary>
	/// Unscaled time when the revealed text last changed. The reveal length counts up from this
	/// time.
	/// </summary>
	private float LastTimeDisplayedTipTypeTextChanged;

	/// <summary>
	/// Volume that made the latest request, or null. The repair and shooting-range tips read its
	/// Door and targets.
	/// </summary>
	private static PLTutorialTipsVolume LastTipRequested_OptionalVolume = null;

	private void Start()
	{
	}

	private void LateUpdate()
	{
		// Accepts a request from this frame (difference 0) or the previous one (difference 1), so
		// one frame without a request does not hide the tip. Before any request, subtracting
		// int.MinValue wraps to a negative value under C#'s default unchecked arithmetic, so the
		// test fails.
		bool flag = Time.frameCount - PLTutorialTipsManager.LastTipRequestFrame >= 0 && Time.frameCount - PLTutorialTipsManager.LastTipRequestFrame < 2;
		if (flag)
		{
			string tipTextForType = this.GetTipTextForType(PLTutorialTipsManager.TipTypeToShow);
			// The text is rebuilt every frame but only restarts the reveal when it differs.
			// Because this field is kept while the box is hidden, the same text coming back later
			// shows in full at once, with no sound.
			if (this.CurrentlyDisplayedToolTipText != tipTextForType)
			{
				this.CurrentlyDisplayedToolTipText = tipTextForType;
				this.LastTimeDisplayedTipTypeTextChanged = Time.unscaledTime;
				if (!string.IsNullOrEmpty(tipTextForType))
				{
					PLMusic.PostEvent("play_sx_ui_dialoguebox_open", base.gameObject);
				}
			}
			// Reveals about 20 characters per unscaled second, clamped to the text length. For
			// example, 0.5 s after a change gives RoundToInt(10) = 10 characters. Unscaled time
			// keeps the reveal running while the game's time scale is changed.
			this.TipVisual_TipText.text = tipTextForType.Substring(0, Mathf.Min(tipTextForType.Length, Mathf.RoundToInt((Time.unscaledTime - this.LastTimeDisplayedTipTypeTextChanged) * 20f)));
		}
		// The box is visible only while requests keep arriving and the revealed text is not empty.
		// Text that has not yet revealed its first character also keeps it hidden.
		PLGlobal.SafeGameObjectSetActive(this.TipVisual_Root, flag && !string.IsNullOrEmpty(this.TipVisual_TipText.text));
	}

	/// <summary>
	/// Maps a tip type to its builder. NONE and any type without a case give an empty string, which
	/// hides the box.
	/// </summary>
	private string GetTipTextForType(ETipType type)
	{
		switch (type)
		{
		case ETipType.REPAIR_PANEL:
			return this.GetTipString_RepairPanel();
		case ETipType.PUT_OUT_FIRES:
			return this.GetTipString_PutOutFires();
		case ETipType.USE_EXOSUIT:
			return this.GetTipString_UseExosuit();
		case ETipType.TAKE_OFF_EXOSUIT:
			return this.GetTipString_TakeOffExosuit();
		case ETipType.DESTROY_TARGETS_SHOOTING_RANGE:
			return this.GetTipString_ShootingRange();
		case ETipType.USE_JETPACK:
			return this.GetTipString_UseJetpack();
		case ETipType.START_BASIC_TRAINING:
			return this.GetTipString_StartBasicTraining();
		}
		return "";
	}

	private string GetTipString_StartBasicTraining()
	{
		// Shows the move-forward key only until the local pawn has moved once. With no pawn, it
		// shows nothing.
		if (PLNetworkManager.Instance.MyLocalPawn != null && !PLNetworkManager.Instance.MyLocalPawn.HasBeenMovedInThePast)
		{
			return PLLocalize.Localize("Move Forward", false) + ": " + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.vertical, false);
		}
		return string.Empty;
	}

	private string GetTipString_RepairPanel()
	{
		PLPawnItem_RepairGun pawnItemOfType = PLNetworkManager.Instance.LocalPlayer.MyInventory.GetPawnItemOfType<PLPawnItem_RepairGun>();
		// An open door on the requesting volume means the panel step is done, so the tip goes
		// blank.
		if (PLTutorialTipsManager.LastTipRequested_OptionalVolume != null && PLTutorialTipsManager.LastTipRequested_OptionalVolume.Door != null && PLTutorialTipsManager.LastTipRequested_OptionalVolume.Door.IsOpen())
		{
			return "";
		}
		if (PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem != null && PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem.PawnItemType == EPawnItemType.E_REPAIRGUN)
		{
			return "[" + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.FIRE1, false) + "] " + PLLocalize.Localize("Repair the panel by using the Repair Gun", false);
		}
		// EquipID -1 means the repair gun is not equipped. Any other value picks an item slot
		// action.
		if (pawnItemOfType != null && pawnItemOfType.EquipID != -1)
		{
			if (!PLInput.Instance.InGamepadMode)
			{
				// Builds the slot action name from the equip ID. For example, EquipID 0 gives
				// "item1". Enum.Parse throws if the enum has no member with that name.
				PLInputBase.EInputActionName inputActionName = (PLInputBase.EInputActionName)Enum.Parse(typeof(PLInputBase.EInputActionName), "item" + (pawnItemOfType.EquipID + 1).ToString());
				// If a key is bound to ItemWheelUp, that binding is shown instead of the slot key.
				if (PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.ItemWheelUp, false) != string.Empty)
				{
					inputActionName = PLInputBase.EInputActionName.ItemWheelUp;
				}
				return PLLocalize.Localize("Switch to the Repair Gun by using", false) + " [" + PLInput.Instance.GetPrimaryKeyStringForAction(inputActionName, false) + "] " + PLLocalize.Localize("or the scroll wheel", false);
			}
			// In gamepad mode, the prompt names the two item-cycling bindings instead of a slot
			// key.
			return PLLocalize.Localize("Switch to the Repair Gun by using", false) + " [" + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.ChangeItemLeft, false) + "]  [" + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.ChangeItemRight, false) + "] ";
		}
		else
		{
			// Tab index 2 is treated as the inventory tab here. While it is open, the prompt is to
			// equip the gun.
			if (PLTabMenu.Instance.TabMenuActive && PLTabMenu.Instance.CurrentTabIndex == 2)
			{
				return PLLocalize.Localize("Equip the Repair Gun", false);
			}
			if (PLTabMenu.Instance.TabMenuActive)
			{
				return PLLocalize.Localize("Switch to the Inventory Tab", false);
			}
			// The player owns the gun but has not equipped it and has no tab menu open.
			if (pawnItemOfType != null)
			{
				return PLLocalize.Localize("Open the Tab menu to equip the Repair Gun", false);
			}
		}
		// Reached only when the player does not own a repair gun.
		return PLLocalize.Localize("Pickup the Repair Gun", false);
	}

	/// <summary>
	/// Follows the same prompt ladder as the repair tip for the fire extinguisher, without the door
	/// check.
	/// </summary>
	private string GetTipString_PutOutFires()
	{
		PLPawnItem_FireGun pawnItemOfType = PLNetworkManager.Instance.LocalPlayer.MyInventory.GetPawnItemOfType<PLPawnItem_FireGun>();
		if (PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem != null && PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem.PawnItemType == EPawnItemType.E_FIREGUN)
		{
			return "[" + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.FIRE1, false) + "] " + PLLocalize.Localize("Put out the fires blocking the way", false);
		}
		if (pawnItemOfType != null && pawnItemOfType.EquipID != -1)
		{
			if (!PLInput.Instance.InGamepadMode)
			{
				PLInputBase.EInputActionName inputActionName = (PLInputBase.EInputActionName)Enum.Parse(typeof(PLInputBase.EInputActionName), "item" + (pawnItemOfType.EquipID + 1).ToString());
				if (PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.ItemWheelUp, false) != string.Empty)
				{
					inputActionName = PLInputBase.EInputActionName.ItemWheelUp;
				}
				return PLLocalize.Localize("Switch to the Fire Extinguisher by using", false) + " [" + PLInput.Instance.GetPrimaryKeyStringForAction(inputActionName, false) + "] " + PLLocalize.Localize("or the scroll wheel", false);
			}
			return PLLocalize.Localize("Switch to the Fire Extinguisher by using", false) + " [" + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.ChangeItemLeft, false) + "]  [" + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.ChangeItemRight, false) + "] ";
		}
		else
		{
			if (PLTabMenu.Instance.TabMenuActive && PLTabMenu.Instance.CurrentTabIndex == 2)
			{
				return PLLocalize.Localize("Equip the Fire Extinguisher", false);
			}
			if (PLTabMenu.Instance.TabMenuActive)
			{
				return PLLocalize.Localize("Switch to the Inventory Tab", false);
			}
			if (pawnItemOfType != null)
			{
				return PLLocalize.Localize("Open the Tab menu to equip the Fire Extinguisher", false);
			}
		}
		return PLLocalize.Localize("Pickup the Fire Extinguisher", false);
	}

	/// <summary>
	/// Prompts only while the exosuit is off. Once it is on, the empty text hides the box.
	/// </summary>
	private string GetTipString_UseExosuit()
	{
		if (!PLNetworkManager.Instance.MyLocalPawn.GetExosuitIsActive())
		{
			return PLLocalize.Localize("Put on the exosuit, extreme temperatures ahead!", false);
		}
		return "";
	}

	/// <summary>
	/// The opposite of the exosuit prompt: it shows only while the suit is active.
	/// </summary>
	private string GetTipString_TakeOffExosuit()
	{
		if (PLNetworkManager.Instance.MyLocalPawn.GetExosuitIsActive())
		{
			return PLLocalize.Localize("Take off the exosuit", false);
		}
		return "";
	}

	private string GetTipString_ShootingRange()
	{
		PLPawnItem_HeavyPistol pawnItemOfType = PLNetworkManager.Instance.LocalPlayer.MyInventory.GetPawnItemOfType<PLPawnItem_HeavyPistol>();
		// Uses the player's own pistol name when one is owned, otherwise a localized fallback.
		string text = (pawnItemOfType != null) ? pawnItemOfType.GetItemName(false) : PLLocalize.Localize("Heavy Pistol", false);
		if (PLTutorialTipsManager.LastTipRequested_OptionalVolume != null && PLTutorialTipsManager.LastTipRequested_OptionalVolume.Door != null && PLTutorialTipsManager.LastTipRequested_OptionalVolume.Door.IsOpen())
		{
			return "";
		}
		// Needs a requesting volume, an owned heavy pistol and an active item of that pistol's
		// type before it counts the remaining targets.
		if (PLTutorialTipsManager.LastTipRequested_OptionalVolume != null && pawnItemOfType != null && PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem != null && PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem.PawnItemType == pawnItemOfType.PawnItemType)
		{
			// Counts the target slots that are not null. For example, three targets with one
			// nulled gives "2 left".
			int num = 0;
			PLDamageablePlanetObject[] referencedObjects_DPOs = PLTutorialTipsManager.LastTipRequested_OptionalVolume.ReferencedObjects_DPOs;
			for (int i = 0; i < referencedObjects_DPOs.Length; i++)
			{
				if (referencedObjects_DPOs[i] != null)
				{
					num++;
				}
			}
			// Placeholders are replaced after localization, so a translation can move the number
			// within the sentence.
			return PLLocalize.Localize("Destroy the ground targets ([STR0] left)", false).Replace("[STR0]", num.ToString());
		}
		if (pawnItemOfType != null && pawnItemOfType.EquipID != -1)
		{
			if (!PLInput.Instance.InGamepadMode)
			{
				Type typeFromHandle = typeof(PLInputBase.EInputActionName);
				string name = "item";
				int num = pawnItemOfType.EquipID + 1;
				PLInputBase.EInputActionName inputActionName = (PLInputBase.EInputActionName)Enum.Parse(typeFromHandle, name + num.ToString());
				if (PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.ItemWheelUp, false) != string.Empty)
				{
					inputActionName = PLInputBase.EInputActionName.ItemWheelUp;
				}
				return PLLocalize.Localize("Switch to the [STR0] by using [[STR1]] or the scroll wheel", false).Replace("[STR0]", text).Replace("[STR1]", PLInput.Instance.GetPrimaryKeyStringForAction(inputActionName, false));
			}
			return PLLocalize.Localize("Switch to the [STR0] by using", false).Replace("[STR0]", text) + " [" + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.ChangeItemLeft, false) + "]  [" + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.ChangeItemRight, false) + "] ";
		}
		else
		{
			if (PLTabMenu.Instance.TabMenuActive && PLTabMenu.Instance.CurrentTabIndex == 2)
			{
				return PLLocalize.Localize("Equip the", false) + " " + text;
			}
			if (PLTabMenu.Instance.TabMenuActive)
			{
				return PLLocalize.Localize("Switch to the Inventory Tab", false);
			}
			if (pawnItemOfType != null)
			{
				return PLLocalize.Localize("Open the Tab menu to equip the", false) + " " + text;
			}
		}
		return PLLocalize.Localize("Pickup the", false) + " " + text;
	}

	private string GetTipString_UseJetpack()
	{
		// Prompts only while the jetpack visuals are off. Once the jetpack shows, the tip clears.
		if (!PLNetworkManager.Instance.MyLocalPawn.ShowJetpackVisuals)
		{
			string primaryKeyStringForAction = PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.JETPACK_START, false);
			// On keyboard, when JETPACK_START has a key bound, the prompt offers double-pressing
			// it as well as the JETPACK key.
			if (!PLInput.Instance.InGamepadMode && primaryKeyStringForAction != "")
			{
				return "[" + PLLocalize.Localize("Double-press", false) + " " + primaryKeyStringForAction + "] or [" + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.JETPACK, false) + "] " + PLLocalize.Localize("Use jetpack", false);
			}
			return "[" + PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.JETPACK, false) + "] " + PLLocalize.Localize("Use jetpack", false);
		}
		return "";
	}

	/// <summary>
	/// Volumes call this every frame the pawn is inside them. Each call overwrites all three
	/// statics, so with overlapping volumes the one called last in the frame decides the tip.
	/// </summary>
	public static void RequestTipOfType(ETipType type, PLTutorialTipsVolume optionalVolume = null)
	{
		PLTutorialTipsManager.TipTypeToShow = type;
		PLTutorialTipsManager.LastTipRequestFrame = Time.frameCount;
		PLTutorialTipsManager.LastTipRequested_OptionalVolume = optionalVolume;
	}
}
