/*
 * Shows a chosen ship's stats as two row-aligned text columns and lays out one icon button for
 * every slot position on that ship, split across five grid panels. Update runs each frame while
 * Visuals is active. It rebuilds the stat text only when the TargetShipInfo reference changes, and
 * it calls UpdateSCDs every frame. UpdateSCDs compares the cached buttons (allSCDs) and slot
 * titles (allSSTDs) with the ship's current slots: it creates what is missing, destroys whatever
 * was not seen in this pass, then sorts and positions the rest. Pointer events set HoverSCD, which
 * drives the tooltip, and the drag state in PLDraggedShipCompUI changes how buttons and titles are
 * tinted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Awake publishes the instance through the static Instance field, so the most recently awakened
/// menu is the one that field reaches.
/// </summary>
public class PLUIViewShipPropertiesMenu : PLUIMenu
{
	/// <summary>
	/// Closing goes through the main menu's active-menu handling instead of this object
	/// deactivating itself.
	/// </summary>
	public void Close()
	{
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	}

	/// <summary>
	/// Places the grids in two rows: Basics, Computer and Cargo at y 610, then Weapons and
	/// Thrusters at y 140, with Weapons under Basics (x -850) and Thrusters under Computer (x
	/// -315). The *_TargetLocalPosition fields are overwritten here, so values assigned to them
	/// beforehand do not survive Awake.
	/// </summary>
	private void Awake()
	{
		PLUIViewShipPropertiesMenu.Instance = this;
		this.ShipComponentsGrid_Basics_TargetLocalPosition = new Vector3(-850f, 610f, 0f);
		this.ShipComponentsGrid_Computer_TargetLocalPosition = new Vector3(-315f, 610f, 0f);
		this.ShipComponentsGrid_Cargo_TargetLocalPosition = new Vector3(220f, 610f, 0f);
		this.ShipComponentsGrid_Weapons_TargetLocalPosition = new Vector3(-850f, 140f, 0f);
		this.ShipComponentsGrid_Thrusters_TargetLocalPosition = new Vector3(-315f, 140f, 0f);
		this.ShipComponentsGrid_Basics.localPosition = this.ShipComponentsGrid_Basics_TargetLocalPosition;
		this.ShipComponentsGrid_Weapons.localPosition = this.ShipComponentsGrid_Weapons_TargetLocalPosition;
		this.ShipComponentsGrid_Computer.localPosition = this.ShipComponentsGrid_Computer_TargetLocalPosition;
		this.ShipComponentsGrid_Thrusters.localPosition = this.ShipComponentsGrid_Thrusters_TargetLocalPosition;
		this.ShipComponentsGrid_Cargo.localPosition = this.ShipComponentsGrid_Cargo_TargetLocalPosition;
	}

	/// <summary>
	/// Builds two StringBuilders in lockstep: labels goes to StatList and values to StatList2. Each
	/// AppendLine on one is paired with an AppendLine on the other, which keeps every value on the
	/// same row as its label. Breaking that pairing shifts every value below it. With no target
	/// ship or no stats, the texts are reset to "N/A" and blanks.
	/// </summary>
	private void UpdateUI()
	{
		if (this.TargetShipInfo == null || this.TargetShipInfo.MyStats == null)
		{
			this.ShipTypeName.text = "N/A";
			this.ShipTypeShortDesc.text = "";
			this.StatList.text = "";
			this.StatList2.text = "";
			return;
		}
		this.ShipTypeName.text = this.TargetShipInfo.GetShipTypeName();
		this.ShipTypeShortDesc.text = this.TargetShipInfo.GetShipShortDesc().ToUpper();
		StringBuilder labels = new StringBuilder();
		StringBuilder values = new StringBuilder();
		string attributes = PLLocalize.Localize(this.TargetShipInfo.GetShipAttributes(), false);
		// The attribute block can span several lines, so values gets one blank line per split
		// element. For example, "A\nB" splits into 2 and gives 2 blank value lines.
		int attributeLines = attributes.Split(new char[]
		{
			'\n'
		}).Length;
		labels.AppendLine(attributes.ToUpper());
		for (int i = 0; i < attributeLines; i++)
		{
			values.AppendLine("");
		}
		labels.AppendLine("");
		values.AppendLine("");
		labels.AppendLine(PLLocalize.Localize("HULL", false));
		values.AppendLine(this.TargetShipInfo.MyStats.HullMax.ToString("0"));
		labels.AppendLine("\t" + PLLocalize.Localize("ARMOR", false));
		// Armor is shown as HullArmor times 250, rounded to a whole number, so 0.2 displays as 50.
		values.AppendLine((this.TargetShipInfo.MyStats.HullArmor * 250f).ToString("0"));
		labels.AppendLine("");
		values.AppendLine("");
		labels.AppendLine(PLLocalize.Localize("SHIELDS", false));
		values.AppendLine(this.TargetShipInfo.MyStats.ShieldsMax.ToString("0"));
		labels.AppendLine("\t" + PLLocalize.Localize("CHARGE RATE", false));
		values.AppendLine(this.TargetShipInfo.MyStats.ShieldsChargeRateMax.ToString("0"));
		// The reactor block is added only when a reactor component is found. Otherwise both
		// columns skip its four lines together, and the alignment holds.
		PLReactor reactor = this.TargetShipInfo.MyStats.GetShipComponent<PLReactor>(ESlotType.E_COMP_REACTOR, false);
		if (reactor != null)
		{
			labels.AppendLine("");
			values.AppendLine("");
			labels.AppendLine(PLLocalize.Localize("REACTOR", false));
			values.AppendLine("");
			labels.AppendLine("\t" + PLLocalize.Localize("OUTPUT", false));
			// "N0" adds culture-dependent group separators, so 12000 may display as "12,000".
			values.AppendLine(reactor.EnergyOutputMax.ToString("N0"));
			labels.AppendLine("\t" + PLLocalize.Localize("MAX TEMP", false));
			values.AppendLine(this.TargetShipInfo.MyStats.ReactorTempMax.ToString("N0"));
		}
		labels.AppendLine("");
		values.AppendLine("");
		labels.AppendLine(PLLocalize.Localize("WARP", false));
		values.AppendLine("");
		labels.AppendLine("\t" + PLLocalize.Localize("CHARGE RATE", false));
		values.AppendLine(this.TargetShipInfo.MyStats.WarpChargeRate.ToString("0.0"));
		labels.AppendLine("\t" + PLLocalize.Localize("RANGE", false));
		// Warp range is scaled by 100 and shown with one decimal, so 0.25 displays as 25.0.
		values.AppendLine((this.TargetShipInfo.MyStats.WarpRange * 100f).ToString("0.0"));
		labels.AppendLine("");
		values.AppendLine("");
		labels.AppendLine(PLLocalize.Localize("OTHER", false));
		values.AppendLine("");
		labels.AppendLine("\t" + PLLocalize.Localize("DETECTION", false));
		values.AppendLine(this.TargetShipInfo.MyStats.EMDetection.ToString("0"));
		labels.AppendLine("\t" + PLLocalize.Localize("MASS", false));
		values.AppendLine(this.TargetShipInfo.MyStats.Mass.ToString("0"));
		labels.AppendLine("\t" + PLLocalize.Localize("REVERSIBLE THRUSTERS", false));
		values.AppendLine(this.TargetShipInfo.ReverseThrustEnabled ? PLLocalize.Localize("YES", false) : PLLocalize.Localize("NO", false));
		PLSlot slot = this.TargetShipInfo.MyStats.GetSlot(ESlotType.E_COMP_SALVAGE_SYSTEM);
		labels.AppendLine("\t" + PLLocalize.Localize("EXTRACTOR SUPPORT", false));
		// YES requires the salvage slot to exist and to hold at least one item.
		values.AppendLine((slot == null || slot.MaxItems == 0) ? PLLocalize.Localize("NO", false) : PLLocalize.Localize("YES", false));
		labels.AppendLine("\t" + PLLocalize.Localize("CARGO SLOTS", false));
		// The cargo slot returned by GetSlot is dereferenced without a check, so the ship's stats
		// must provide a cargo slot when this runs.
		values.AppendLine(this.TargetShipInfo.MyStats.GetSlot(ESlotType.E_COMP_CARGO).MaxItems.ToString("0"));
		labels.AppendLine("\t" + PLLocalize.Localize("CYBER DEFENSE", false));
		values.AppendLine(this.TargetShipInfo.MyStats.CyberDefenseRating.ToString("0.0"));
		labels.AppendLine("\t" + PLLocalize.Localize("CYBER ATTACK", false));
		// Cyber attack is shown as a percentage of 1 plus the rating, so a rating of 0.25 displays
		// as 125%.
		values.AppendLine(((1f + this.TargetShipInfo.MyStats.CyberAttackRating) * 100f).ToString("0") + "%");
		labels.AppendLine("");
		values.AppendLine("");
		labels.AppendLine(PLLocalize.Localize("THRUST", false));
		values.AppendLine("");
		labels.AppendLine("\t" + PLLocalize.Localize("MAIN", false));
		// The three thrust values are scaled by 100 and rounded, so 1.5 displays as 150.
		values.AppendLine((this.TargetShipInfo.MyStats.ThrustOutputMax * 100f).ToString("0"));
		labels.AppendLine("\t" + PLLocalize.Localize("INERTIA", false));
		values.AppendLine((this.TargetShipInfo.MyStats.InertiaThrustOutputMax * 100f).ToString("0"));
		labels.AppendLine("\t" + PLLocalize.Localize("MANEUVER", false));
		values.AppendLine((this.TargetShipInfo.MyStats.ManeuverThrustOutputMax * 100f).ToString("0"));
		this.StatList.text = labels.ToString();
		this.StatList2.text = values.ToString();
	}

	/// <summary>
	/// The reference comparison means UpdateUI runs only when a different ship is assigned. Stat
	/// changes on the same ship are not redrawn until the target changes. The buttons are refreshed
	/// every visible frame.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (this.Visuals.activeSelf)
		{
			if (this.TargetShipInfo != this.Cached_TargetShipInfo)
			{
				this.Cached_TargetShipInfo = this.TargetShipInfo;
				this.UpdateUI();
			}
			this.UpdateSCDs();
		}
	}

	/// <summary>
	/// Slot, index and component reference together form the key. If a different component now sits
	/// at the same index, this returns null, a new display is built, and the old one is destroyed
	/// later as stale.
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
	/// Returns the first component in the slot whose SortID equals the position index, or null when
	/// that position is empty.
	/// </summary>
	private PLShipComponent GetComponentAtSlotID(PLSlot slot, int slotIndex)
	{
		foreach (PLShipComponent pLShipComponent in slot)
		{
			if (pLShipComponent.SortID == slotIndex)
			{
				return pLShipComponent;
			}
		}
		return null;
	}

	/// <summary>
	/// The component being dragged is skipped so it never becomes the hover target.
	/// LastHoverSCDSetTime stores a frame count, not seconds.
	/// </summary>
	private void PointerEnter_SCD(PLTabMenu.ShipComponentDisplay scd)
	{
		if (scd.Component != PLDraggedShipCompUI.Instance.DraggedComponent)
		{
			this.HoverSCD = scd;
			this.LastHoverSCDSetTime = Time.frameCount;
			scd.Image.color = Color.white;
		}
	}

	/// <summary>
	/// Clears the hover only when the pointer leaves the current hover button. An exit event from a
	/// previous button that arrives after the enter on a new one therefore leaves the new hover in
	/// place.
	/// </summary>
	private void PointerExit_SCD(PLTabMenu.ShipComponentDisplay scd)
	{
		if (scd == this.HoverSCD)
		{
			this.HoverSCD = null;
		}
	}

	/// <summary>
	/// Every button's onClick is wired to this handler, which currently has no body.
	/// </summary>
	public void PressSCD(PLTabMenu.ShipComponentDisplay inSCD)
	{
	}

	/// <summary>
	/// Maps a slot type to its grid and to an index from 0 to 4, in the same order as the grids
	/// array in UpdateSCDs. Types not listed return null and -1, and UpdateSCDs builds no button
	/// for them.
	/// </summary>
	private Transform GetComponentParent(ESlotType inSlotType, out int transformIndex)
	{
		switch (inSlotType)
		{
		case ESlotType.E_COMP_SHLD:
		case ESlotType.E_COMP_WARP:
		case ESlotType.E_COMP_REACTOR:
		case ESlotType.E_COMP_HULL:
		case ESlotType.E_COMP_O2:
		case ESlotType.E_COMP_HULLPLATING:
		case ESlotType.E_COMP_CAPTAINS_CHAIR:
		case ESlotType.E_COMP_SALVAGE_SYSTEM:
		case ESlotType.E_POWERED_ARMOR:
			transformIndex = 0;
			return this.ShipComponentsGrid_Basics;
		case ESlotType.E_COMP_SENS:
		case ESlotType.E_COMP_CPU:
		case ESlotType.E_COMP_PROGRAM:
		case ESlotType.E_COMP_SENSORDISH:
		case ESlotType.E_COMP_CLOAKING_SYS:
		case ESlotType.E_COMP_POLYTECH_MODULE:
			transformIndex = 1;
			return this.ShipComponentsGrid_Computer;
		case ESlotType.E_COMP_TURRET:
		case ESlotType.E_COMP_MAINTURRET:
		case ESlotType.E_COMP_NUCLEARDEVICE:
		case ESlotType.E_COMP_TRACKERMISSILE:
		case ESlotType.E_COMP_AUTO_TURRET:
			transformIndex = 2;
			return this.ShipComponentsGrid_Weapons;
		case ESlotType.E_COMP_CARGO:
		case ESlotType.E_COMP_HIDDENCARGO:
		case ESlotType.E_COMP_FB_RECIPE:
		case ESlotType.E_COMP_BISCUIT_BOMB:
			transformIndex = 3;
			return this.ShipComponentsGrid_Cargo;
		case ESlotType.E_COMP_THRUSTER:
		case ESlotType.E_COMP_INERTIA_THRUSTER:
		case ESlotType.E_COMP_MANEUVER_THRUSTER:
			transformIndex = 4;
			return this.ShipComponentsGrid_Thrusters;
		}
		transformIndex = -1;
		return null;
	}

	/// <summary>
	/// Orders by numeric slot type, then by position index. This keeps buttons of one type next to
	/// each other, which the title and group layout in UpdateSCDs depends on.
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
	/// Matches by slot reference and returns null when no title exists for that slot.
	/// </summary>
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
	/// Matches by slot type and returns the first hit. For E_COMP_NONE it finds nothing unless a
	/// title for that type exists.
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
	/// Runs every visible frame in three phases. First it reconciles buttons against the ship's
	/// slots, then it sorts and lays out each grid while creating or reusing titles, and finally it
	/// destroys titles that were not used in this pass.
	/// </summary>
	private void UpdateSCDs()
	{
		// Buttons are 64 units wide and placed 70 apart, which leaves a 6-unit gap, with up to 9
		// per row.
		float spacing = 70f;
		float size = 64f;
		int maxPerRow = 9;
		this.processedSCDs.Clear();
		if (this.TargetShipInfo != null)
		{
			IEnumerator<PLSlot> enumerator = this.TargetShipInfo.MyStats.GetAllSlots().GetEnumerator();
			while (enumerator.MoveNext())
			{
				PLSlot slot = enumerator.Current;
				// Virus, airlock and distress-signal slots never get buttons.
				if (slot != null && slot.Type != ESlotType.E_COMP_VIRUS && slot.Type != ESlotType.E_COMP_AIRLOCK && slot.Type != ESlotType.E_COMP_DISTRESS_SIGNAL)
				{
					// One button is made per capacity position, including empty ones, which show
					// the generic slot sprite.
					for (int i = 0; i < slot.MaxItems; i++)
					{
						PLTabMenu.ShipComponentDisplay shipComponentDisplay = null;
						PLShipComponent component = null;
						component = this.GetComponentAtSlotID(slot, i);
						shipComponentDisplay = this.GetShipCompDisplay(slot, i, component);
						int transformIndex = -1;
						Transform componentParent = this.GetComponentParent(slot.Type, out transformIndex);
						// A button is created only when none matches and the slot type has a grid.
						// Matched buttons are just marked as seen for this frame.
						if (shipComponentDisplay == null && componentParent != null)
						{
							shipComponentDisplay = new PLTabMenu.ShipComponentDisplay();
							shipComponentDisplay.Slot = slot;
							shipComponentDisplay.SlotIndex = i;
							shipComponentDisplay.Component = component;
							GameObject buttonObject = new GameObject();
							buttonObject.transform.SetParent(componentParent);
							Button button = buttonObject.AddComponent<Button>();
							Image image = buttonObject.AddComponent<Image>();
							button.transform.localScale = Vector3.one;
							button.transform.localRotation = Quaternion.identity;
							button.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
							button.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
							button.colors = new ColorBlock
							{
								normalColor = Color.white * 0.9f,
								highlightedColor = Color.white,
								selectedColor = Color.white,
								pressedColor = Color.white,
								colorMultiplier = 1f
							};
							shipComponentDisplay.Button = button;
							shipComponentDisplay.Image = image;
							button.targetGraphic = image;
							// Each lambda captures the shipComponentDisplay variable declared
							// inside this iteration, so each button's handlers refer to that
							// button's own display.
							button.onClick.AddListener(delegate()
							{
								this.PressSCD(shipComponentDisplay);
							});
							EventTrigger eventTrigger = button.gameObject.AddComponent<EventTrigger>();
							EventTrigger.Entry enterEntry = new EventTrigger.Entry();
							enterEntry.eventID = EventTriggerType.PointerEnter;
							enterEntry.callback.AddListener(delegate(BaseEventData eventData)
							{
								this.PointerEnter_SCD(shipComponentDisplay);
							});
							eventTrigger.triggers.Add(enterEntry);
							EventTrigger.Entry exitEntry = new EventTrigger.Entry();
							exitEntry.eventID = EventTriggerType.PointerExit;
							exitEntry.callback.AddListener(delegate(BaseEventData eventData)
							{
								this.PointerExit_SCD(shipComponentDisplay);
							});
							eventTrigger.triggers.Add(exitEntry);
							if (component != null)
							{
								// The sprite covers the whole icon texture, with its pivot at the
								// bottom-left corner.
								image.sprite = Sprite.Create(component.IconTexture(), new Rect(0f, 0f, (float)component.IconTexture().width, (float)component.IconTexture().height), new Vector2(0f, 0f));
							}
							else
							{
								image.sprite = PLTabMenu.Instance.SHIP_SlotSprite;
							}
							this.allSCDs.Add(shipComponentDisplay);
							this.processedSCDs.Add(shipComponentDisplay);
						}
						else
						{
							this.processedSCDs.Add(shipComponentDisplay);
						}
						// When nothing is selected, or the selection is inactive, the first button
						// processed becomes the selected object. This gives keyboard or controller
						// navigation a starting focus.
						if (shipComponentDisplay != null && shipComponentDisplay.Button != null && (EventSystem.current.currentSelectedGameObject == null || !EventSystem.current.currentSelectedGameObject.activeInHierarchy))
						{
							EventSystem.current.SetSelectedGameObject(shipComponentDisplay.Button.gameObject);
						}
					}
				}
			}
			if (this.HoverSCD != null && this.HoverSCD.Component != null)
			{
				Vector3 updatedMousePosition = PLStandaloneInputModule.Instance.GetUpdatedMousePosition(true);
				// The mouse y value is flipped against Screen.height before it is passed to the
				// tooltip request.
				PLTooltip.AddRequest(new PLTooltipRequest(this.HoverSCD.Component, new Vector3(updatedMousePosition.x, (float)Screen.height - updatedMousePosition.y), -1));
			}
		}
		// Any button not marked in this pass is destroyed. That covers removed slots, replaced
		// components and a null target, which leaves processedSCDs empty and so clears every
		// button.
		List<PLTabMenu.ShipComponentDisplay> staleSCDs = new List<PLTabMenu.ShipComponentDisplay>();
		for (int j = 0; j < this.allSCDs.Count; j++)
		{
			PLTabMenu.ShipComponentDisplay candidate = this.allSCDs[j];
			if (!this.processedSCDs.Contains(candidate))
			{
				staleSCDs.Add(candidate);
			}
		}
		for (int k = 0; k < staleSCDs.Count; k++)
		{
			PLTabMenu.ShipComponentDisplay stale = staleSCDs[k];
			UnityEngine.Object.Destroy(stale.Button.gameObject);
			this.allSCDs.Remove(stale);
		}
		// The sort must come before layout, because layout walks allSCDs in order and starts a new
		// group whenever the slot type changes.
		this.allSCDs.Sort(new Comparison<PLTabMenu.ShipComponentDisplay>(this.SCDSort));
		Transform[] grids = new Transform[]
		{
			this.ShipComponentsGrid_Basics,
			this.ShipComponentsGrid_Computer,
			this.ShipComponentsGrid_Weapons,
			this.ShipComponentsGrid_Cargo,
			this.ShipComponentsGrid_Thrusters
		};
		// Title flags are cleared here and set again during layout for each title still in use.
		// Any title left unflagged is destroyed at the end.
		for (int l = 0; l < this.allSSTDs.Count; l++)
		{
			this.allSSTDs[l].Processed = false;
		}
		int gridIndex = 0;
		foreach (Transform grid in grids)
		{
			// Each grid starts its own cursor at x 0, y -30, and its counters begin at zero.
			float x = 0f;
			float y = -30f;
			int rowCount = 0;
			int placedCount = 0;
			ESlotType lastSlotType = ESlotType.E_COMP_NONE;
			bool compactGroup = false;
			for (int n = 0; n < this.allSCDs.Count; n++)
			{
				PLTabMenu.ShipComponentDisplay scd = this.allSCDs[n];
				// Buttons in an inactive grid are skipped, so their titles stay unflagged and are
				// destroyed at the end.
				if (scd.Button.transform.parent == grid && scd.Button.transform.parent.gameObject.activeSelf)
				{
					if (EventSystem.current.currentSelectedGameObject == scd.Button.gameObject)
					{
						// The selected button eases toward scale 1.25 and the others toward 1. The
						// lerp factor is 4 times deltaTime, clamped to 1, which is about 0.067 per
						// frame at 60 fps.
						scd.Button.transform.localScale = Vector3.one * Mathf.Lerp(scd.Button.transform.localScale.x, 1.25f, Mathf.Clamp01(4f * Time.deltaTime));
					}
					else
					{
						scd.Button.transform.localScale = Vector3.one * Mathf.Lerp(scd.Button.transform.localScale.x, 1f, Mathf.Clamp01(4f * Time.deltaTime));
					}
					float alpha = 1f;
					Color colorBGForWare = PLGlobal.GetColorBGForWare(scd.Component);
					// During a drag, the hovered button is shown at full color, and compatible
					// slots (same type as the dragged item, or either cargo type) are shown
					// brighter. Incompatible slots are dimmed to 0.3.
					if (PLDraggedShipCompUI.Instance.DraggedComponent != null)
					{
						if (this.HoverSCD == scd)
						{
							scd.Image.color = colorBGForWare * alpha;
						}
						else if (scd.Slot.Type == PLDraggedShipCompUI.Instance.DraggedComponent.ActualSlotType || scd.Slot.Type == ESlotType.E_COMP_CARGO || scd.Slot.Type == ESlotType.E_COMP_HIDDENCARGO)
						{
							if (scd.Component != null)
							{
								scd.Image.color = colorBGForWare * 0.9f * alpha;
							}
							else
							{
								// An empty compatible slot pulses between 0.57 and 0.63 of its
								// base color.
								scd.Image.color = colorBGForWare * (0.6f + Mathf.Sin(Time.time * 5f) * 0.03f) * alpha;
							}
						}
						else
						{
							scd.Image.color = colorBGForWare * 0.3f * alpha;
						}
					}
					else if (scd.Component == null)
					{
						// With no drag in progress, empty positions are shown at 0.4 brightness.
						scd.Image.color = colorBGForWare * 0.4f * alpha;
					}
					else
					{
						scd.Image.color = colorBGForWare * alpha;
					}
					PLTabMenu.ShipSlotTitleDisplay shipSlotTitleDisplay = null;
					// The first button of each new slot type in the grid places that type's title
					// and may move the cursor to start a new group.
					if (lastSlotType != scd.Slot.Type)
					{
						shipSlotTitleDisplay = this.GetShipSlotTitleDisplay(scd.Slot);
						if (shipSlotTitleDisplay == null)
						{
							shipSlotTitleDisplay = new PLTabMenu.ShipSlotTitleDisplay();
							shipSlotTitleDisplay.Slot = scd.Slot;
							GameObject titleObject = new GameObject();
							// Layer 5 is Unity's built-in UI layer.
							titleObject.layer = 5;
							titleObject.transform.SetParent(scd.Button.transform.parent);
							titleObject.transform.localScale = Vector3.one;
							titleObject.transform.localRotation = Quaternion.identity;
							shipSlotTitleDisplay.Title = titleObject.AddComponent<Text>();
							shipSlotTitleDisplay.Title.text = PLShipComponent.GetStringForType(shipSlotTitleDisplay.Slot.Type);
							shipSlotTitleDisplay.Title.color = Color.white;
							shipSlotTitleDisplay.Title.alignment = TextAnchor.MiddleLeft;
							shipSlotTitleDisplay.Title.font = PLGlobal.Instance.MainFont;
							shipSlotTitleDisplay.Title.fontSize = 40;
							shipSlotTitleDisplay.Title.verticalOverflow = VerticalWrapMode.Overflow;
							shipSlotTitleDisplay.Title.horizontalOverflow = HorizontalWrapMode.Overflow;
							shipSlotTitleDisplay.Title.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
							titleObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 240f);
							titleObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 30f);
							if (shipSlotTitleDisplay.Slot.Locked)
							{
								shipSlotTitleDisplay.LockedIcon = new GameObject("LockedIcon", new Type[]
								{
									typeof(Image)
								}).GetComponent<Image>();
								shipSlotTitleDisplay.LockedIcon.gameObject.layer = 5;
								shipSlotTitleDisplay.LockedIcon.gameObject.transform.SetParent(shipSlotTitleDisplay.Title.transform);
								shipSlotTitleDisplay.LockedIcon.transform.localPosition = new Vector3(-20f, 0f, 0f);
								shipSlotTitleDisplay.LockedIcon.transform.localRotation = Quaternion.identity;
								shipSlotTitleDisplay.LockedIcon.transform.localScale = Vector3.one;
								shipSlotTitleDisplay.LockedIcon.sprite = PLTabMenu.Instance.LockedIconSprite;
								shipSlotTitleDisplay.LockedIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 12f);
								shipSlotTitleDisplay.LockedIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 12f);
							}
							this.allSSTDs.Add(shipSlotTitleDisplay);
							shipSlotTitleDisplay.Processed = true;
						}
						else
						{
							shipSlotTitleDisplay.Processed = true;
						}
						if (PLDraggedShipCompUI.Instance.DraggedComponent != null)
						{
							if (shipSlotTitleDisplay.Slot.Type == PLDraggedShipCompUI.Instance.DraggedComponent.ActualSlotType || shipSlotTitleDisplay.Slot.Type == ESlotType.E_COMP_CARGO || shipSlotTitleDisplay.Slot.Type == ESlotType.E_COMP_HIDDENCARGO)
							{
								shipSlotTitleDisplay.Title.color = Color.white * 0.8f * alpha;
							}
							else
							{
								shipSlotTitleDisplay.Title.color = Color.white * 0.3f * alpha;
							}
						}
						else
						{
							shipSlotTitleDisplay.Title.color = Color.white * 0.8f * alpha;
						}
						if (shipSlotTitleDisplay.LockedIcon != null)
						{
							shipSlotTitleDisplay.LockedIcon.color = shipSlotTitleDisplay.Title.color;
						}
						// previousTitle belongs to the group just finished in this grid. A slot
						// with fewer than 4 positions marks the new group as compact.
						PLTabMenu.ShipSlotTitleDisplay previousTitle = this.GetShipSlotTitleDisplay(lastSlotType);
						compactGroup = false;
						if (previousTitle != null && previousTitle.Slot.MaxItems < 4)
						{
							compactGroup = true;
						}
						// When the row in use holds fewer than 2 buttons and the group is compact,
						// the new group stays on the same row. Otherwise it moves down 140 to a
						// new row, leaving room for its title. Example: after a 1-button group,
						// rowCount becomes 4 and x becomes 280, and the increment below then
						// places the first button at x 350.
						if (placedCount != 0)
						{
							if (rowCount < 2 && compactGroup)
							{
								rowCount = 4;
								x = spacing * 4f;
							}
							else
							{
								rowCount = 0;
								y -= spacing * 2f;
								x = 0f;
							}
						}
						lastSlotType = scd.Slot.Type;
					}
					// A full row of 9 wraps one row down. Compact groups restart at column 5 (x
					// 350) and so fill columns 5 to 8, while other groups restart at column 0.
					if (rowCount >= maxPerRow)
					{
						if (compactGroup)
						{
							rowCount = 5;
							x = spacing * 5f;
							y -= spacing;
						}
						else
						{
							rowCount = 0;
							y -= spacing;
							x = 0f;
						}
					}
					else if (rowCount != 0 && placedCount != 0)
					{
						x += spacing;
					}
					scd.Button.transform.localPosition = new Vector3(x, y, 0f);
					if (shipSlotTitleDisplay != null)
					{
						// Each title sits 35 units left of its group's first button and 60 units
						// above it.
						shipSlotTitleDisplay.Title.transform.localPosition = scd.Button.transform.localPosition + new Vector3(-35f, 60f, 0f);
					}
					placedCount++;
					rowCount++;
				}
			}
			gridIndex++;
		}
		// Titles still unflagged after layout are destroyed. This covers slots that no longer have
		// buttons and grids that are inactive.
		List<PLTabMenu.ShipSlotTitleDisplay> staleSSTDs = new List<PLTabMenu.ShipSlotTitleDisplay>();
		for (int m = 0; m < this.allSSTDs.Count; m++)
		{
			PLTabMenu.ShipSlotTitleDisplay titleDisplay = this.allSSTDs[m];
			if (!titleDisplay.Processed)
			{
				staleSSTDs.Add(titleDisplay);
			}
		}
		for (int o = 0; o < staleSSTDs.Count; o++)
		{
			PLTabMenu.ShipSlotTitleDisplay staleTitle = staleSSTDs[o];
			UnityEngine.Object.Destroy(staleTitle.Title.gameObject);
			this.allSSTDs.Remove(staleTitle);
		}
	}

	/// <summary>
	/// Set in Awake, and replaced by whichever instance awakens last.
	/// </summary>
	public static PLUIViewShipPropertiesMenu Instance;

	/// <summary>
	/// Assigning a different ship here triggers a stat text rebuild on the next visible Update.
	/// </summary>
	public PLShipInfo TargetShipInfo;

	/// <summary>
	/// Holds the last ship UpdateUI ran for, which lets Update detect a new target.
	/// </summary>
	private PLShipInfo Cached_TargetShipInfo;

	public Text ShipTypeName;

	public Text ShipTypeShortDesc;

	/// <summary>
	/// Label column, kept row-aligned with StatList2.
	/// </summary>
	public Text StatList;

	/// <summary>
	/// Value column, one line per line of StatList.
	/// </summary>
	public Text StatList2;

	public Transform ShipComponentsGrid_Basics;

	public Transform ShipComponentsGrid_Computer;

	public Transform ShipComponentsGrid_Weapons;

	public Transform ShipComponentsGrid_Cargo;

	public Transform ShipComponentsGrid_Thrusters;

	/// <summary>
	/// These five fields are overwritten in Awake with fixed positions.
	/// </summary>
	public Vector3 ShipComponentsGrid_Basics_TargetLocalPosition;

	public Vector3 ShipComponentsGrid_Computer_TargetLocalPosition;

	public Vector3 ShipComponentsGrid_Weapons_TargetLocalPosition;

	public Vector3 ShipComponentsGrid_Cargo_TargetLocalPosition;

	public Vector3 ShipComponentsGrid_Thrusters_TargetLocalPosition;

	/// <summary>
	/// Persistent button cache that survives between frames and is trimmed each frame to what the
	/// ship still has.
	/// </summary>
	private List<PLTabMenu.ShipComponentDisplay> allSCDs = new List<PLTabMenu.ShipComponentDisplay>();

	/// <summary>
	/// Persistent title cache, one entry per slot given a title during layout.
	/// </summary>
	private List<PLTabMenu.ShipSlotTitleDisplay> allSSTDs = new List<PLTabMenu.ShipSlotTitleDisplay>();

	/// <summary>
	/// Cleared at the start of each UpdateSCDs run and filled with every display matched or created
	/// in that pass.
	/// </summary>
	private List<PLTabMenu.ShipComponentDisplay> processedSCDs = new List<PLTabMenu.ShipComponentDisplay>();

	/// <summary>
	/// The button under the pointer. It drives the tooltip and full-color tinting during a drag.
	/// </summary>
	public PLTabMenu.ShipComponentDisplay HoverSCD;

	/// <summary>
	/// Holds Time.frameCount from the most recent hover enter.
	/// </summary>
	public int LastHoverSCDSetTime;
}
