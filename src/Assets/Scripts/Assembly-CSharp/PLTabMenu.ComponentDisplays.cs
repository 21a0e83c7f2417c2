/*
 * Refreshes the tab menu's ship-component and crew pages on every call. Each slot item of the
 * player's ship gets a runtime-built button: existing displays are reused, new ones are created,
 * and any no longer matched are destroyed. The buttons are then laid out in rows inside their
 * category grids, with one title per run of the same slot type. The same pass moves grids while a
 * component is dragged, fades grids when switching between expanded and collapsed views, recolours
 * and cycles the category tabs, and fills the crew-page texts, the ship log, the expanded stats
 * panels and the selected component's info panel. Shared state: allSCDs, processedSCDs and
 * allSSTDs hold the display objects across calls, and two timers track how long each view mode has
 * been active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class PLTabMenu : MonoBehaviour
{
	/// <summary>
	/// Timers and scale lerps advance by Time.unscaledDeltaTime on each call, so the fades and
	/// animations assume one call per frame; calling it more often would speed them up.
	/// </summary>
	private void UpdateSCDs()
	{
		// All slot-display work needs a player ship and an open menu; otherwise only the view
		// timers move, in the else branch at the end of this block.
		if (PLEncounterManager.Instance.PlayerShip != null && TabMenuActive)
		{
			if (CurrentTabIndex == 1)
			{
				// Title scales ease toward their target by a fraction of the gap each call; at 50
				// fps, for example, 4 × 0.02 = 0.08 closes 8% of the gap per frame.
				for (int k = 0; k < allSSTDs.Count; k++)
				{
					PLTabMenu.ShipSlotTitleDisplay sstd = allSSTDs[k];
					if (ExpandedComponentView)
					{
						sstd.Title.transform.localScale = Vector3.one * Mathf.Lerp(sstd.Title.transform.localScale.x, 1f, Mathf.Clamp01(4f * Time.unscaledDeltaTime));
					}
					else
					{
						// Shrinking to the collapsed scale uses a factor of 6 instead of 4, so
						// titles shrink faster than they grow.
						sstd.Title.transform.localScale = Vector3.one * Mathf.Lerp(sstd.Title.transform.localScale.x, NonExpandedSSTDScale, Mathf.Clamp01(6f * Time.unscaledDeltaTime));
					}
				}
				if (ExpandedComponentView)
				{
					// SHIP_Stats3's parent is tilted 10 degrees about Y only while the expanded
					// stats are shown; the else branch near the end of the method also resets it.
					SHIP_Stats3.transform.parent.localRotation = Quaternion.Euler(0f, -10f, 0f);
				}
				else
				{
					SHIP_Stats3.transform.parent.localRotation = Quaternion.identity;
				}
			}
			// draggedGrid stays null unless a cargo component is being dragged while the cargo
			// category is shown; titleID receives the grid's index from GetComponentParent.
			Transform draggedGrid = null;
			int titleID = -1;
			// Dragging only rearranges grids after 0.5 s in collapsed view, so grids are not
			// reparented while the collapse fade is still running.
			if (!ExpandedComponentView && TimeSinceExpandedComponentView > 0.5f)
			{
				// Outside the cargo category, the cargo grid (index 3) is lifted over BGRight at
				// the ship-component position while anything is dragged, giving a drop target, and
				// returns under BGTexture at its cargo root position otherwise.
				if (SHIP_ComponentCategoryIndex != 3)
				{
					if (PLDraggedShipCompUI.Instance.DraggedComponent != null)
					{
						ShipComponentsGrid_Cargo.gameObject.transform.SetParent(BGRight.transform);
						SetTargetGridLoc(3, DefaultShipCompGridLocalPosition, true);
					}
					else
					{
						ShipComponentsGrid_Cargo.gameObject.transform.SetParent(BGTexture.transform);
						SetTargetGridLoc(3, DefaultCargoRootLocalPosition, true);
					}
				}
				else if (PLDraggedShipCompUI.Instance.DraggedComponent != null && PLDraggedShipCompUI.Instance.DraggedComponent.InCargoSlot())
				{
					// Viewing cargo and dragging an item out of a cargo slot: the grid matching
					// the item's real slot type is brought forward instead, so it can be dropped
					// into equipment.
					draggedGrid = GetComponentParent(PLDraggedShipCompUI.Instance.DraggedComponent.ActualSlotType, out titleID);
				}
				// Reparenting happens only when the chosen grid changes. The previous grid goes
				// back under BGTexture first, then the new one moves over BGRight at (-275, 300).
				if (draggedGrid != GridToMoveDueToDragging)
				{
					if (GridToMoveDueToDragging != null)
					{
						GridToMoveDueToDragging.gameObject.transform.SetParent(BGTexture.transform);
						SetTargetGridLoc(GridToMoveDueToDraggingID, DefaultCargoRootLocalPosition, true);
					}
					GridToMoveDueToDragging = draggedGrid;
					GridToMoveDueToDraggingID = titleID;
					if (GridToMoveDueToDragging != null)
					{
						GridToMoveDueToDragging.gameObject.transform.SetParent(BGRight.transform);
						SetTargetGridLoc(GridToMoveDueToDraggingID, new Vector3(-275f, 300f, 0f), true);
					}
				}
			}
			// Each of the five grids is visible on the ship tab when its category is selected or
			// it is the grid brought forward for dragging. Cargo (3) shows instead whenever the
			// dragged item is not in a cargo slot.
			subTabActiveStates[0] = (CurrentTabIndex == 1 && (SHIP_ComponentCategoryIndex == 0 || GridToMoveDueToDragging == ShipComponentsGrid_Basics));
			subTabActiveStates[1] = (CurrentTabIndex == 1 && (SHIP_ComponentCategoryIndex == 1 || GridToMoveDueToDragging == ShipComponentsGrid_Computer));
			subTabActiveStates[2] = (CurrentTabIndex == 1 && (SHIP_ComponentCategoryIndex == 2 || GridToMoveDueToDragging == ShipComponentsGrid_Weapons));
			subTabActiveStates[3] = (CurrentTabIndex == 1 && (SHIP_ComponentCategoryIndex == 3 || (PLDraggedShipCompUI.Instance.DraggedComponent != null && !PLDraggedShipCompUI.Instance.DraggedComponent.InCargoSlot())));
			subTabActiveStates[4] = (CurrentTabIndex == 1 && (SHIP_ComponentCategoryIndex == 4 || GridToMoveDueToDragging == ShipComponentsGrid_Thrusters));
			// In expanded view every grid is switched on (never off here) and given a fixed
			// target. Basics, Computer and Cargo form a top row at y 600; Weapons and Thrusters
			// form a lower row at y -70.
			if (ExpandedComponentView)
			{
				if (!ShipComponentsGrid_Basics.gameObject.activeSelf)
				{
					ShipComponentsGrid_Basics.gameObject.SetActive(CurrentTabIndex == 1);
				}
				if (!ShipComponentsGrid_Computer.gameObject.activeSelf)
				{
					ShipComponentsGrid_Computer.gameObject.SetActive(CurrentTabIndex == 1);
				}
				if (!ShipComponentsGrid_Weapons.gameObject.activeSelf)
				{
					ShipComponentsGrid_Weapons.gameObject.SetActive(CurrentTabIndex == 1);
				}
				if (!ShipComponentsGrid_Cargo.gameObject.activeSelf)
				{
					ShipComponentsGrid_Cargo.gameObject.SetActive(CurrentTabIndex == 1);
				}
				if (!ShipComponentsGrid_Thrusters.gameObject.activeSelf)
				{
					ShipComponentsGrid_Thrusters.gameObject.SetActive(CurrentTabIndex == 1);
				}
				ShipComponentsGrid_Basics_TargetLocalPosition = new Vector3(-800f, 600f, 0f);
				ShipComponentsGrid_Computer_TargetLocalPosition = new Vector3(0f, 600f, 0f);
				ShipComponentsGrid_Weapons_TargetLocalPosition = new Vector3(-800f, -70f, 0f);
				ShipComponentsGrid_Cargo_TargetLocalPosition = new Vector3(800f, 600f, 0f);
				ShipComponentsGrid_Thrusters_TargetLocalPosition = new Vector3(0f, -70f, 0f);
				// The expanded background only catches pointer raycasts while expanded; the else
				// branch turns this off.
				ExpandedComponentsViewBG.raycastTarget = true;
			}
			else
			{
				// After collapsing, grids keep their active state for 0.5 s. Non-selected grids
				// fade out within the first 0.2 s (see the fade below), so they vanish visually
				// before being deactivated.
				if (TimeSinceExpandedComponentView > 0.5f)
				{
					if (ShipComponentsGrid_Basics.gameObject.activeSelf != subTabActiveStates[0])
					{
						ShipComponentsGrid_Basics.gameObject.SetActive(subTabActiveStates[0]);
					}
					if (ShipComponentsGrid_Computer.gameObject.activeSelf != subTabActiveStates[1])
					{
						ShipComponentsGrid_Computer.gameObject.SetActive(subTabActiveStates[1]);
					}
					if (ShipComponentsGrid_Weapons.gameObject.activeSelf != subTabActiveStates[2])
					{
						ShipComponentsGrid_Weapons.gameObject.SetActive(subTabActiveStates[2]);
					}
					if (ShipComponentsGrid_Cargo.gameObject.activeSelf != subTabActiveStates[3])
					{
						ShipComponentsGrid_Cargo.gameObject.SetActive(subTabActiveStates[3]);
					}
					if (ShipComponentsGrid_Thrusters.gameObject.activeSelf != subTabActiveStates[4])
					{
						ShipComponentsGrid_Thrusters.gameObject.SetActive(subTabActiveStates[4]);
					}
				}
				ExpandedComponentsViewBG.raycastTarget = false;
			}
			// TimeSinceExpandedComponentView counts time spent collapsed and
			// TimeSinceNONExpandedComponentView counts time spent expanded; each resets to 0 while
			// the other mode is active.
			if (ExpandedComponentView)
			{
				TimeSinceExpandedComponentView = 0f;
				TimeSinceNONExpandedComponentView += Time.unscaledDeltaTime;
			}
			else
			{
				TimeSinceExpandedComponentView += Time.unscaledDeltaTime;
				TimeSinceNONExpandedComponentView = 0f;
			}
			// Buttons are 64 px on a 70 px stride, leaving a 6 px gap, with at most 9 per row.
			float slotSpacing = 70f;
			float slotSize = 64f;
			int maxColumns = 9;
			// processedSCDs collects every display matched to a slot item this call; displays in
			// allSCDs missing from it are destroyed below.
			processedSCDs.Clear();
			using (IEnumerator<PLSlot> enumerator = PLEncounterManager.Instance.PlayerShip.MyStats.GetAllSlots().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLSlot slot = enumerator.Current;
					// Virus, airlock and distress-signal slots get no buttons.
					if (slot != null && slot.Type != ESlotType.E_COMP_VIRUS && slot.Type != ESlotType.E_COMP_AIRLOCK && slot.Type != ESlotType.E_COMP_DISTRESS_SIGNAL)
					{
						// One display per item position up to MaxItems, including empty positions,
						// where component is null.
						for (int n = 0; n < slot.MaxItems; n++)
						{
							PLTabMenu.ShipComponentDisplay shipComponentDisplay = null;
							PLShipComponent component = null;
							component = this.GetComponentAtSlotID(slot, n);
							// An existing display is reused when GetShipCompDisplay finds one; a
							// new one is built only if the slot type also has a parent grid.
							shipComponentDisplay = this.GetShipCompDisplay(slot, n, component);
							int parentID = -1;
							Transform componentParent = this.GetComponentParent(slot.Type, out parentID);
							if (shipComponentDisplay == null && componentParent != null)
							{
								shipComponentDisplay = new PLTabMenu.ShipComponentDisplay();
								shipComponentDisplay.Slot = slot;
								shipComponentDisplay.SlotIndex = n;
								shipComponentDisplay.Component = component;
								// The button is built at runtime as a GameObject with Button and
								// Image, 64×64, unrotated and unscaled under its grid.
								GameObject buttonObject = new GameObject();
								buttonObject.transform.SetParent(componentParent);
								Button button = buttonObject.AddComponent<Button>();
								Image image = buttonObject.AddComponent<Image>();
								button.transform.localScale = Vector3.one;
								button.transform.localRotation = Quaternion.identity;
								button.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, slotSize);
								button.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, slotSize);
								// Starting from default(ColorBlock) leaves fadeDuration at 0 and
								// disabledColor fully transparent, so tint changes apply
								// instantly.
								ColorBlock colors = default(ColorBlock);
								colors.normalColor = Color.white * 0.9f;
								colors.highlightedColor = Color.white;
								colors.selectedColor = Color.white;
								colors.pressedColor = Color.white;
								colors.colorMultiplier = 1f;
								button.colors = colors;
								shipComponentDisplay.Button = button;
								shipComponentDisplay.Image = image;
								button.targetGraphic = image;
								// shipComponentDisplay is declared inside the loop body, so each
								// lambda captures its own display, not the last one built.
								button.onClick.AddListener(delegate()
								{
									this.PressSCD(shipComponentDisplay);
								});
								// Drag start, pointer enter and pointer exit are routed through an
								// EventTrigger because Button itself only exposes onClick.
								EventTrigger eventTrigger = button.gameObject.AddComponent<EventTrigger>();
								EventTrigger.Entry entry = new EventTrigger.Entry();
								entry.eventID = EventTriggerType.BeginDrag;
								entry.callback.AddListener(delegate(BaseEventData eventData)
								{
									this.BeginDrag_SCD(shipComponentDisplay);
								});
								eventTrigger.triggers.Add(entry);
								EventTrigger.Entry entry2 = new EventTrigger.Entry();
								entry2.eventID = EventTriggerType.PointerEnter;
								entry2.callback.AddListener(delegate(BaseEventData eventData)
								{
									this.PointerEnter_SCD(shipComponentDisplay);
								});
								eventTrigger.triggers.Add(entry2);
								EventTrigger.Entry entry3 = new EventTrigger.Entry();
								entry3.eventID = EventTriggerType.PointerExit;
								entry3.callback.AddListener(delegate(BaseEventData eventData)
								{
									this.PointerExit_SCD(shipComponentDisplay);
								});
								eventTrigger.triggers.Add(entry3);
								// The sprite covers the full icon texture with a bottom-left pivot
								// and is set only when the display is created; empty positions
								// show SHIP_SlotSprite.
								if (component != null)
								{
									image.sprite = Sprite.Create(component.IconTexture(), new Rect(0f, 0f, (float)component.IconTexture().width, (float)component.IconTexture().height), new Vector2(0f, 0f));
								}
								else
								{
									image.sprite = this.SHIP_SlotSprite;
								}
								// New displays go into both lists so the cleanup below does not
								// destroy them on the same call.
								this.allSCDs.Add(shipComponentDisplay);
								this.processedSCDs.Add(shipComponentDisplay);
							}
							else
							{
								this.processedSCDs.Add(shipComponentDisplay);
							}
							// When nothing is selected, or the selection is inactive in the
							// hierarchy, this button becomes selected. The first display whose
							// button is active in the hierarchy therefore keeps the selection for
							// controller navigation.
							if (shipComponentDisplay != null && shipComponentDisplay.Button != null && (EventSystem.current.currentSelectedGameObject == null || !EventSystem.current.currentSelectedGameObject.activeInHierarchy))
							{
								EventSystem.current.SetSelectedGameObject(shipComponentDisplay.Button.gameObject);
							}
						}
					}
				}
			}
			// Unmatched displays are gathered first and removed afterwards, so allSCDs is not
			// modified while it is walked by index.
			List<PLTabMenu.ShipComponentDisplay> unusedSCDs = new List<PLTabMenu.ShipComponentDisplay>();
			for (int i = 0; i < this.allSCDs.Count; i++)
			{
				PLTabMenu.ShipComponentDisplay scd = this.allSCDs[i];
				if (!this.processedSCDs.Contains(scd))
				{
					unusedSCDs.Add(scd);
				}
			}
			for (int j = 0; j < unusedSCDs.Count; j++)
			{
				PLTabMenu.ShipComponentDisplay unusedSCD = unusedSCDs[j];
				UnityEngine.Object.Destroy(unusedSCD.Button.gameObject);
				this.allSCDs.Remove(unusedSCD);
			}
			// Sorting puts displays of the same slot type next to each other. The layout relies on
			// this, because a new title and row start whenever the slot type changes.
			this.allSCDs.Sort(new Comparison<PLTabMenu.ShipComponentDisplay>(this.SCDSort));
			// Indices 0–4 match SHIP_ComponentCategoryIndex, subTabActiveStates and the category
			// buttons, which the fade check relies on. BGRight at index 5 places buttons parented
			// there directly; its index never equals a category, so those buttons fade like
			// unselected grids.
			Transform[] grids = new Transform[]
			{
				this.ShipComponentsGrid_Basics,
				this.ShipComponentsGrid_Computer,
				this.ShipComponentsGrid_Weapons,
				this.ShipComponentsGrid_Cargo,
				this.ShipComponentsGrid_Thrusters,
				this.BGRight
			};
			// Titles used in this layout pass are marked Processed. The rest are destroyed
			// afterwards, including the titles of grids that are inactive this call; these are
			// rebuilt when the grid shows again.
			for (int k = 0; k < this.allSSTDs.Count; k++)
			{
				this.allSSTDs[k].Processed = false;
			}
			int gridIndex = 0;
			foreach (Transform grid in grids)
			{
				// Each grid has its own layout cursor starting at (0, -30). column counts buttons
				// in the current row, and placedCount counts buttons in the grid.
				float posX = 0f;
				float posY = -30f;
				int column = 0;
				int placedCount = 0;
				ESlotType lastSlotType = ESlotType.E_COMP_NONE;
				bool lastSlotIsSmall = false;
				for (int l = 0; l < this.allSCDs.Count; l++)
				{
					PLTabMenu.ShipComponentDisplay display = this.allSCDs[l];
					// Only buttons inside this grid, while the grid is active, are positioned;
					// buttons of inactive grids keep their last positions.
					if (display.Button.transform.parent == grid && display.Button.transform.parent.gameObject.activeSelf)
					{
						// The selected button eases toward 1.25× scale and all others back to 1×,
						// at the same 4×dt rate as the titles.
						if (EventSystem.current.currentSelectedGameObject == display.Button.gameObject)
						{
							display.Button.transform.localScale = Vector3.one * Mathf.Lerp(display.Button.transform.localScale.x, 1.25f, Mathf.Clamp01(4f * Time.unscaledDeltaTime));
						}
						else
						{
							display.Button.transform.localScale = Vector3.one * Mathf.Lerp(display.Button.transform.localScale.x, 1f, Mathf.Clamp01(4f * Time.unscaledDeltaTime));
						}
						// fade applies only to grids other than the selected category. After
						// collapsing it falls as 1 − 5t, e.g. 0.5 at t = 0.1 s and 0 from 0.2 s.
						// After expanding it rises as 2t, reaching 1 at 0.5 s; both windows end at
						// 0.8 s.
						float fade = 1f;
						if (this.TimeSinceExpandedComponentView < 0.8f && !this.ExpandedComponentView)
						{
							if (gridIndex != this.SHIP_ComponentCategoryIndex)
							{
								fade = 1f - Mathf.Clamp01(this.TimeSinceExpandedComponentView * 5f);
							}
						}
						else if (this.TimeSinceNONExpandedComponentView < 0.8f && this.ExpandedComponentView && gridIndex != this.SHIP_ComponentCategoryIndex)
						{
							fade = Mathf.Clamp01(this.TimeSinceNONExpandedComponentView * 2f);
						}
						// Unity's Color × float scales alpha too, so every multiplier here dims
						// and fades at once. While dragging, the hovered display is full strength.
						// Compatible positions (same type, cargo or hidden cargo) are 0.9 if
						// filled, or pulse around 0.6 ± 0.03 if empty; the rest drop to 0.3.
						// Without a drag, empty positions are 0.4.
						Color wareColor = PLGlobal.GetColorBGForWare(display.Component);
						if (PLDraggedShipCompUI.Instance.DraggedComponent != null)
						{
							if (this.HoverSCD == display)
							{
								display.Image.color = wareColor * fade;
							}
							else if (display.Slot.Type == PLDraggedShipCompUI.Instance.DraggedComponent.ActualSlotType || display.Slot.Type == ESlotType.E_COMP_CARGO || display.Slot.Type == ESlotType.E_COMP_HIDDENCARGO)
							{
								if (display.Component != null)
								{
									display.Image.color = wareColor * 0.9f * fade;
								}
								else
								{
									display.Image.color = wareColor * (0.6f + Mathf.Sin(Time.unscaledTime * 5f) * 0.03f) * fade;
								}
							}
							else
							{
								display.Image.color = wareColor * 0.3f * fade;
							}
						}
						else if (display.Component == null)
						{
							display.Image.color = wareColor * 0.4f * fade;
						}
						else
						{
							display.Image.color = wareColor * fade;
						}
						// titleDisplay is set only for the first button of each run of one slot
						// type in this grid, and that button positions the title.
						PLTabMenu.ShipSlotTitleDisplay titleDisplay = null;
						if (lastSlotType != display.Slot.Type)
						{
							// Titles are looked up by slot and reused, or created under the same
							// grid on layer 5, Unity's UI layer.
							titleDisplay = this.GetShipSlotTitleDisplay(display.Slot);
							if (titleDisplay == null)
							{
								titleDisplay = new PLTabMenu.ShipSlotTitleDisplay();
								titleDisplay.Slot = display.Slot;
								GameObject titleObject = new GameObject();
								titleObject.layer = 5;
								titleObject.transform.SetParent(display.Button.transform.parent);
								if (this.ExpandedComponentView)
								{
									titleObject.transform.localScale = Vector3.one * 1f;
								}
								else
								{
									titleObject.transform.localScale = Vector3.one * NonExpandedSSTDScale;
								}
								titleObject.transform.localRotation = Quaternion.identity;
								titleDisplay.Title = titleObject.AddComponent<Text>();
								titleDisplay.Title.text = PLShipComponent.GetStringForType(titleDisplay.Slot.Type);
								titleDisplay.Title.color = Color.white;
								titleDisplay.Title.alignment = TextAnchor.MiddleLeft;
								titleDisplay.Title.font = PLGlobal.Instance.MainFont;
								titleDisplay.Title.fontSize = 27;
								// Overflow on both axes keeps long type names from being clipped
								// by the 240×30 rect; the left-middle pivot anchors the text at
								// its start.
								titleDisplay.Title.verticalOverflow = VerticalWrapMode.Overflow;
								titleDisplay.Title.horizontalOverflow = HorizontalWrapMode.Overflow;
								titleDisplay.Title.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
								titleObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 240f);
								titleObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 30f);
								// Locked slots get a 12×12 lock icon placed 20 px left of the
								// title text.
								if (titleDisplay.Slot.Locked)
								{
									titleDisplay.LockedIcon = new GameObject("LockedIcon", new Type[]
									{
										typeof(Image)
									}).GetComponent<Image>();
									titleDisplay.LockedIcon.gameObject.layer = 5;
									titleDisplay.LockedIcon.gameObject.transform.SetParent(titleDisplay.Title.transform);
									titleDisplay.LockedIcon.transform.localPosition = new Vector3(-20f, 0f, 0f);
									titleDisplay.LockedIcon.transform.localRotation = Quaternion.identity;
									titleDisplay.LockedIcon.transform.localScale = Vector3.one;
									titleDisplay.LockedIcon.sprite = this.LockedIconSprite;
									titleDisplay.LockedIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 12f);
									titleDisplay.LockedIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 12f);
								}
								this.allSSTDs.Add(titleDisplay);
								titleDisplay.Processed = true;
							}
							else
							{
								titleDisplay.Processed = true;
							}
							// Title brightness follows the same compatibility rule as the buttons:
							// 0.8 for matching or cargo types during a drag and without a drag,
							// 0.3 for the rest, times fade.
							if (PLDraggedShipCompUI.Instance.DraggedComponent != null)
							{
								if (titleDisplay.Slot.Type == PLDraggedShipCompUI.Instance.DraggedComponent.ActualSlotType || titleDisplay.Slot.Type == ESlotType.E_COMP_CARGO || titleDisplay.Slot.Type == ESlotType.E_COMP_HIDDENCARGO)
								{
									titleDisplay.Title.color = Color.white * 0.8f * fade;
								}
								else
								{
									titleDisplay.Title.color = Color.white * 0.3f * fade;
								}
							}
							else
							{
								titleDisplay.Title.color = Color.white * 0.8f * fade;
							}
							if (titleDisplay.LockedIcon != null)
							{
								// The lock icon copies the title colour so it dims and fades with
								// it.
								titleDisplay.LockedIcon.color = titleDisplay.Title.color;
							}
							// The previous run counts as small when its slot holds fewer than 4
							// items. On the first run lastSlotType is E_COMP_NONE, so no previous
							// title is found.
							PLTabMenu.ShipSlotTitleDisplay lastTitleDisplay = this.GetShipSlotTitleDisplay(lastSlotType);
							lastSlotIsSmall = false;
							if (lastTitleDisplay != null && lastTitleDisplay.Slot.MaxItems < 4)
							{
								lastSlotIsSmall = true;
							}
							// A new run usually starts a fresh row two strides (140 px) lower,
							// leaving room for its title. If the previous run was small and used
							// fewer than 2 columns, the new run shares that row: column becomes 4,
							// and the advance below then places its first button at x 350. The &
							// on two bools gives the same result as &&.
							if (placedCount != 0)
							{
								if (column < 2 & lastSlotIsSmall)
								{
									column = 4;
									posX = slotSpacing * 4f;
								}
								else
								{
									column = 0;
									posY -= slotSpacing * 2f;
									posX = 0f;
								}
							}
							lastSlotType = display.Slot.Type;
						}
						// A full row of 9 wraps one stride down. Beside a small run it wraps back
						// to x 350 (column 5) so the left columns stay free; otherwise it wraps to
						// x 0. With the side run, buttons fill columns 5–8, at x 350–560, on each
						// row.
						if (column >= maxColumns)
						{
							if (lastSlotIsSmall)
							{
								column = 5;
								posX = slotSpacing * 5f;
								posY -= slotSpacing;
							}
							else
							{
								column = 0;
								posY -= slotSpacing;
								posX = 0f;
							}
						}
						else if (column != 0 && placedCount != 0)
						{
							posX += slotSpacing;
						}
						display.Button.transform.localPosition = new Vector3(posX, posY, 0f);
						if (titleDisplay != null)
						{
							// Titles sit 35 px left of and 60 px above the first button of their
							// run, inside the 140 px gap left above new rows.
							titleDisplay.Title.transform.localPosition = display.Button.transform.localPosition + new Vector3(-35f, 60f, 0f);
						}
						placedCount++;
						column++;
					}
				}
				gridIndex++;
			}
			// Titles not marked during layout are destroyed, collected first so allSSTDs is not
			// modified while iterating.
			List<PLTabMenu.ShipSlotTitleDisplay> unusedSSTDs = new List<PLTabMenu.ShipSlotTitleDisplay>();
			for (int i = 0; i < this.allSSTDs.Count; i++)
			{
				PLTabMenu.ShipSlotTitleDisplay sstd = this.allSSTDs[i];
				if (!sstd.Processed)
				{
					unusedSSTDs.Add(sstd);
				}
			}
			for (int j = 0; j < unusedSSTDs.Count; j++)
			{
				PLTabMenu.ShipSlotTitleDisplay unusedSSTD = unusedSSTDs[j];
				UnityEngine.Object.Destroy(unusedSSTD.Title.gameObject);
				this.allSSTDs.Remove(unusedSSTD);
			}
		}
		else
		{
			// With no ship or a closed menu, the timers are held as if the view had just
			// collapsed. Reopening in collapsed view then starts the fade-out and the 0.5 s
			// activation delay from zero.
			TimeSinceNONExpandedComponentView += Time.unscaledDeltaTime;
			TimeSinceExpandedComponentView = 0f;
		}
		// The selected category button is white with a black label and the others are black with
		// white labels. ColorBlocks are rebuilt only when the normal colour changes or on the
		// first frame.
		for (int i = 0; i < 5; i++)
		{
			Color categoryColor = Color.black;
			if (i == SHIP_ComponentCategoryIndex)
			{
				categoryColor = Color.white;
			}
			if (categoryColor != ComponentCategoryButtons[i].colors.normalColor || firstFrameCategory)
			{
				ColorBlock colors = default(ColorBlock);
				colors.highlightedColor = Color.grey;
				colors.pressedColor = Color.white;
				colors.colorMultiplier = 1f;
				colors.normalColor = categoryColor;
				colors.selectedColor = colors.highlightedColor;
				if (i == SHIP_ComponentCategoryIndex)
				{
					ComponentCategoryLabels[i].color = Color.black;
				}
				else
				{
					ComponentCategoryLabels[i].color = Color.white;
				}
				ComponentCategoryButtons[i].colors = colors;
			}
		}
		firstFrameCategory = false;
		// On the ship tab these two actions step the category back and forward, wrapping within
		// 0–4; pressing back at 0 gives 4.
		if (m_TabMenuActive)
		{
			if (CurrentTabIndex == 1)
			{
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.action_physical_alwaysrun))
				{
					SHIP_ComponentCategoryIndex--;
					if (SHIP_ComponentCategoryIndex < 0)
					{
						SHIP_ComponentCategoryIndex = 4;
					}
				}
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.action_physical_follow10))
				{
					SHIP_ComponentCategoryIndex++;
					if (SHIP_ComponentCategoryIndex >= 5)
					{
						SHIP_ComponentCategoryIndex = 0;
					}
				}
			}
			// On crew pages 1 and 2 the same two actions step the talent class or the crew
			// priorities instead.
			if (CurrentTabIndex == 0 && CrewPageIndex == 1)
			{
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.action_physical_follow10))
				{
					this.Talents_ClassSelectArrowRelease(true);
				}
				else if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.action_physical_alwaysrun))
				{
					this.Talents_ClassSelectArrowRelease(false);
				}
			}
			if (CurrentTabIndex == 0 && CrewPageIndex == 2)
			{
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.action_physical_follow10))
				{
					this.Crew_PrioritiesArrowClick(true);
				}
				else if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.action_physical_alwaysrun))
				{
					this.Crew_PrioritiesArrowClick(false);
				}
			}
		}
		// Closing the menu while on crew page 3 resets the page to 0, so the log is not shown on
		// reopen.
		if (!m_TabMenuActive && CrewPageIndex == 3)
		{
			CrewPageIndex = 0;
		}
		if (m_TabMenuActive && CurrentTabIndex == 0)
		{
			// A flagged ship shows "Flagged" instead of its faction name, but the text colour
			// always comes from the ship's faction ID.
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				if (PLEncounterManager.Instance.PlayerShip.IsFlagged)
				{
					this.ShipRegistrationText.text = "Flagged";
				}
				else
				{
					this.ShipRegistrationText.text = PLGlobal.GetFactionTextForFactionID(PLEncounterManager.Instance.PlayerShip.FactionID);
				}
				this.ShipRegistrationText.color = PLGlobal.Instance.Galaxy.GetFactionColorForID(PLEncounterManager.Instance.PlayerShip.FactionID);
			}
			// A crew faction ID of -1 shows as unaligned in white; any other ID indexes
			// FactionColors directly.
			if (PLServer.Instance.CrewFactionID != -1)
			{
				this.CrewFactionText.text = PLGlobal.GetCrewFactionTextForFactionID(PLServer.Instance.CrewFactionID);
				this.CrewFactionText.color = PLGlobal.Instance.Galaxy.FactionColors[PLServer.Instance.CrewFactionID];
			}
			else
			{
				this.CrewFactionText.text = "Unaligned";
				this.CrewFactionText.color = Color.white;
			}
			if (CrewPageIndex == 3)
			{
				// The scroll axis is negated and accumulated while the log page is shown, and
				// reset to 0 otherwise, so the log reopens at its top.
				ShipLogLineOffset += PLInput.Instance.GetAxis(PLInputBase.EInputActionName.action_physical_specialdown, false) * -1f;
			}
			else
			{
				ShipLogLineOffset = 0f;
			}
			if (CrewPageIndex == 3)
			{
				// Both columns are split on newlines and read at the same indices, so the right
				// column needs at least as many lines as the left for the visible window.
				string[] logLines = PLServer.Instance.ShipLog.Split(new char[]
				{
					'\n'
				});
				string[] logLinesRight = PLServer.Instance.ShipLogRight.Split(new char[]
				{
					'\n'
				});
				int visibleLines = 36;
				// With fewer than 36 lines maxOffset is negative. For 20 lines it is -16: the
				// inner clamp returns -16 and the outer clamp raises it to 0. For 50 lines the
				// offset is kept within 0–14.
				float maxOffset = (float)logLines.Length - (float)visibleLines;
				ShipLogLineOffset = Mathf.Clamp(Mathf.Clamp(ShipLogLineOffset, 0f, maxOffset), 0f, float.MaxValue);
				float scrollFraction = 0f;
				// The check avoids dividing by zero at exactly 36 lines; a negative maxOffset with
				// offset 0 gives a fraction of 0.
				if (maxOffset != 0f)
				{
					scrollFraction = ShipLogLineOffset / maxOffset;
				}
				// The scrollbar background shows only when the log has more lines than fit.
				if (logLines.Length <= visibleLines)
				{
					if (ShipLogBG.gameObject.activeSelf)
					{
						ShipLogBG.gameObject.SetActive(false);
					}
				}
				else if (!ShipLogBG.gameObject.activeSelf)
				{
					ShipLogBG.gameObject.SetActive(true);
				}
				// The knob moves from 0 to -750 px as the fraction goes from 0 to 1; offset 7 of
				// 14 puts it at -375.
				ShipLogKnob.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 750f * -scrollFraction, 0f);
				// The rounded offset picks the first line, and up to 36 lines are copied from
				// there, fewer near the end.
				int firstLine = Mathf.RoundToInt(ShipLogLineOffset);
				string logText = "";
				string logTextRight = "";
				for (int i = firstLine; i < Mathf.Min(logLines.Length, firstLine + visibleLines); i++)
				{
					logText = logText + logLines[i] + "\n";
					logTextRight = logTextRight + logLinesRight[i] + "\n";
				}
				this.ShipLog.text = logText;
				this.ShipLogRight.text = logTextRight;
				// Both columns get the left column's preferred height, at least 300 px, so their
				// lines stay aligned.
				float logHeight = Mathf.Clamp(LayoutUtility.GetPreferredHeight(this.ShipLog.GetComponent<RectTransform>()), 300f, float.MaxValue);
				this.ShipLog.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, logHeight);
				this.ShipLogRight.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, logHeight);
			}
			if (PLServer.Instance != null)
			{
				string repNames = "";
				string repValues = "";
				string repDescs = "";
				// Factions 0–5 are listed except 4 and any with zero reputation. Names use a
				// colour darkened to 0.83, and values use the full faction colour.
				for (int j = 0; j < 6; j++)
				{
					if (j != 4 && PLServer.Instance.RepLevels[j] != 0)
					{
						repNames = repNames + "<color='#" + PLPlayer.ColorToHex(PLGlobal.Instance.Galaxy.FactionColors[j] * 0.83f) + "'>" + PLGlobal.GetShortFactionTextForFactionID(j) + "</color>\n";
						repValues = repValues + "<color='#" + PLPlayer.ColorToHex(PLGlobal.Instance.Galaxy.FactionColors[j]) + "'>" + PLServer.Instance.RepLevels[j].ToString() + "</color>\n";
						// One blank description line per listed faction keeps the three text
						// columns the same height.
						repDescs += "\n";
					}
				}
				this.CrewRepLeft.text = repNames;
				this.CrewRepValue.text = repValues;
				this.CrewRepDesc.text = repDescs;
				if (PLServer.Instance.LongRangeCommsDisabled)
				{
					// Alpha rises from 0 to 1 each second and then jumps back, so the notice
					// blinks on a one-second cycle.
					LongRangeCommsDisabled.color = PLInGameUI.FromAlpha(Color.white, Time.unscaledTime % 1f);
				}
				else
				{
					LongRangeCommsDisabled.color = PLInGameUI.FromAlpha(Color.white, 0f);
				}
			}
			// The crew info block is hidden on crew page 2 and whenever the crew tab is not shown.
			PLGlobal.SafeGameObjectSetActive(this.Crew_Info.gameObject, CrewPageIndex != 2);
		}
		else
		{
			PLGlobal.SafeGameObjectSetActive(this.Crew_Info.gameObject, false);
		}
		// Stats texts are built only in expanded view on the ship tab, with a ship and stats
		// present.
		if (m_TabMenuActive && ExpandedComponentView && CurrentTabIndex == 1 && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.MyStats != null)
		{
			string attributesText = PLEncounterManager.Instance.PlayerShip.GetShipTypeName() + " Attributes\n" + PLEncounterManager.Instance.PlayerShip.GetShipAttributes();
			string defenseText = PLEncounterManager.Instance.PlayerShip.MyStats.HullCurrent.ToString("0") + "/" + PLEncounterManager.Instance.PlayerShip.MyStats.HullMax.ToString("0") + " Hull";
			// Armor is shown as HullArmor × 250.
			defenseText = defenseText + "\n" + (PLEncounterManager.Instance.PlayerShip.MyStats.HullArmor * 250f).ToString("0") + " Hull Armor";
			if (PLEncounterManager.Instance.PlayerShip.MyHull != null)
			{
				// Bonus = 100 × (actual − base) / base, where base is the hull's armor times its
				// level multiplier. For base 2.0 and actual 2.5 this gives 25, shown as "(+ 25%)".
				// Only a positive rounded bonus over a smaller base is shown.
				float baseArmor = PLEncounterManager.Instance.PlayerShip.MyHull.Armor * PLEncounterManager.Instance.PlayerShip.MyHull.LevelMultiplier(0.15f, 1f);
				if (baseArmor < PLEncounterManager.Instance.PlayerShip.MyStats.HullArmor)
				{
					int armorBonus = Mathf.RoundToInt(100f * ((PLEncounterManager.Instance.PlayerShip.MyStats.HullArmor - baseArmor) / baseArmor));
					if (armorBonus > 0)
					{
						defenseText = defenseText + " <color=#00FF00>(+ " + armorBonus.ToString() + "%)</color>";
					}
				}
			}
			defenseText = defenseText + "\n" + PLEncounterManager.Instance.PlayerShip.MyStats.ShieldsCurrent.ToString("0") + "/" + PLEncounterManager.Instance.PlayerShip.MyStats.ShieldsMax.ToString("0") + " Shields";
			// The shield bonus compares against the generator's CurrentMax as is, with no level
			// multiplier.
			if (PLEncounterManager.Instance.PlayerShip.MyShieldGenerator != null && PLEncounterManager.Instance.PlayerShip.MyShieldGenerator.CurrentMax < PLEncounterManager.Instance.PlayerShip.MyStats.ShieldsMax)
			{
				int shieldBonus = Mathf.RoundToInt(100f * ((PLEncounterManager.Instance.PlayerShip.MyStats.ShieldsMax - PLEncounterManager.Instance.PlayerShip.MyShieldGenerator.CurrentMax) / PLEncounterManager.Instance.PlayerShip.MyShieldGenerator.CurrentMax));
				if (shieldBonus > 0)
				{
					defenseText = defenseText + " <color=#00FF00>(+ " + shieldBonus.ToString() + "%)</color>";
				}
			}
			defenseText = defenseText + "\n" + PLEncounterManager.Instance.PlayerShip.MyStats.ShieldsChargeRate.ToString("0") + "/" + PLEncounterManager.Instance.PlayerShip.MyStats.ShieldsChargeRateMax.ToString("0") + " Shield Charge Rate";
			if (PLEncounterManager.Instance.PlayerShip.MyShieldGenerator != null)
			{
				// The charge-rate base uses the generator's ChargeRateMax times
				// LevelMultiplier(0.5, 1), with the same percentage formula as armor.
				float baseChargeRate = PLEncounterManager.Instance.PlayerShip.MyShieldGenerator.ChargeRateMax * PLEncounterManager.Instance.PlayerShip.MyShieldGenerator.LevelMultiplier(0.5f, 1f);
				if (baseChargeRate < PLEncounterManager.Instance.PlayerShip.MyStats.ShieldsChargeRateMax)
				{
					int chargeRateBonus = Mathf.RoundToInt(100f * ((PLEncounterManager.Instance.PlayerShip.MyStats.ShieldsChargeRateMax - baseChargeRate) / baseChargeRate));
					if (chargeRateBonus > 0)
					{
						defenseText = defenseText + " <color=#00FF00>(+ " + chargeRateBonus.ToString() + "%)</color>";
					}
				}
			}
			// "N0" formats the reactor output with group separators and no decimals; its base is
			// EnergyOutputMax times LevelMultiplier(0.1, 1).
			string systemsText = PLEncounterManager.Instance.PlayerShip.MyStats.ReactorBoostedOutputMax.ToString("N0") + " Reactor Output";
			if (PLEncounterManager.Instance.PlayerShip.MyReactor != null)
			{
				float baseOutput = PLEncounterManager.Instance.PlayerShip.MyReactor.EnergyOutputMax * PLEncounterManager.Instance.PlayerShip.MyReactor.LevelMultiplier(0.1f, 1f);
				if (baseOutput < PLEncounterManager.Instance.PlayerShip.MyStats.ReactorBoostedOutputMax)
				{
					int outputBonus = Mathf.RoundToInt(100f * ((PLEncounterManager.Instance.PlayerShip.MyStats.ReactorBoostedOutputMax - baseOutput) / baseOutput));
					if (outputBonus > 0)
					{
						systemsText = systemsText + " <color=#00FF00>(+ " + outputBonus.ToString() + "%)</color>";
					}
				}
			}
			systemsText = systemsText + "\n" + PLEncounterManager.Instance.PlayerShip.MyStats.ReactorTempCurrent.ToString("0") + "/" + PLEncounterManager.Instance.PlayerShip.MyStats.ReactorTempMax.ToString("0") + " Reactor Temp";
			// Changes within ±2% after rounding are hidden. A factor of 1.15 shows +15% in green;
			// 0.98 rounds to -2 and is not shown.
			if (PLEncounterManager.Instance.PlayerShip.MyStats.TurretChargeFactor != 1f)
			{
				int chargeSpeedChange = Mathf.RoundToInt(100f * (PLEncounterManager.Instance.PlayerShip.MyStats.TurretChargeFactor - 1f));
				if (chargeSpeedChange > 2)
				{
					systemsText = systemsText + "\n<color=#00FF00>Turret Charge Speed (+" + chargeSpeedChange.ToString() + "%)</color>";
				}
				else if (chargeSpeedChange < -2)
				{
					systemsText = systemsText + "\n<color=#FF0000>Turret Charge Speed (-" + Mathf.Abs(chargeSpeedChange).ToString() + "%)</color>";
				}
			}
			// Warp range is shown as WarpRange × 100 with one decimal; its base uses
			// LevelMultiplier(0.2, 1).
			systemsText = systemsText + "\n" + (PLEncounterManager.Instance.PlayerShip.MyStats.WarpRange * 100f).ToString("0.0") + " Warp Range";
			if (PLEncounterManager.Instance.PlayerShip.MyWarpDrive != null)
			{
				float baseWarpRange = PLEncounterManager.Instance.PlayerShip.MyWarpDrive.WarpRange * PLEncounterManager.Instance.PlayerShip.MyWarpDrive.LevelMultiplier(0.2f, 1f);
				if (baseWarpRange < PLEncounterManager.Instance.PlayerShip.MyStats.WarpRange)
				{
					int warpBonus = Mathf.RoundToInt(100f * ((PLEncounterManager.Instance.PlayerShip.MyStats.WarpRange - baseWarpRange) / baseWarpRange));
					if (warpBonus > 0)
					{
						systemsText = systemsText + " <color=#00FF00>(+ " + warpBonus.ToString() + "%)</color>";
					}
				}
			}
			// Turret damage uses the same ±2% threshold and colours as turret charge speed.
			if (PLEncounterManager.Instance.PlayerShip.MyStats.TurretDamageFactor != 1f)
			{
				int damageChange = Mathf.RoundToInt(100f * (PLEncounterManager.Instance.PlayerShip.MyStats.TurretDamageFactor - 1f));
				if (damageChange > 2)
				{
					systemsText = systemsText + "\n<color=#00FF00>Turret Damage (+" + damageChange.ToString() + "%)</color>";
				}
				else if (damageChange < -2)
				{
					systemsText = systemsText + "\n<color=#FF0000>Turret Damage (-" + Mathf.Abs(damageChange).ToString() + "%)</color>";
				}
			}
			this.SHIP_Stats1.text = attributesText;
			this.SHIP_Stats2.text = defenseText;
			this.SHIP_Stats3.text = systemsText;
			this.SHIP_Stats1.enabled = true;
			this.SHIP_Stats2.enabled = true;
			this.SHIP_Stats3.enabled = true;
		}
		else
		{
			this.SHIP_Stats1.enabled = false;
			this.SHIP_Stats2.enabled = false;
			this.SHIP_Stats3.enabled = false;
			// Hiding the stats also clears the parent tilt set for expanded view.
			this.SHIP_Stats3.transform.parent.localRotation = Quaternion.Euler(0f, 0f, 0f);
		}
		// The info panel needs a previously selected display, the ship tab, no drag in progress
		// and collapsed view; otherwise it is hidden.
		if (this.prevSelectedSCD != null && m_TabMenuActive && CurrentTabIndex == 1 && PLDraggedShipCompUI.Instance.DraggedComponent == null && !ExpandedComponentView)
		{
			if (!this.CompInfo.gameObject.activeSelf)
			{
				this.CompInfo.gameObject.SetActive(true);
			}
			if (this.prevSelectedSCD.Component != null)
			{
				this.SHIP_CompName.text = this.prevSelectedSCD.Component.Name;
				this.SHIP_CompType.text = PLShipComponent.GetStringForType(this.prevSelectedSCD.Component.ActualSlotType).ToUpper();
				this.SHIP_CompDesc.text = this.prevSelectedSCD.Component.Desc;
				this.SHIP_CompStatLeft.text = this.prevSelectedSCD.Component.GetStatLineLeft();
				this.SHIP_CompStatRight.text = this.prevSelectedSCD.Component.GetStatLineRight();
				this.SHIP_CompInfoLeft.text = this.prevSelectedSCD.Component.GetExtraLineLeft();
				this.SHIP_CompInfoRight.text = this.prevSelectedSCD.Component.GetExtraLineRight();
				// Important items and items in locked slots cannot be discarded, unless they are
				// contraband, which can always be discarded.
				bool canDiscard = !this.prevSelectedSCD.Component.ImportantItem && !this.prevSelectedSCD.Component.Slot.Locked;
				canDiscard |= this.prevSelectedSCD.Component.Contraband;
				if (this.SHIP_DiscardButton.gameObject.activeSelf != canDiscard)
				{
					this.SHIP_DiscardButton.gameObject.SetActive(canDiscard);
				}
				// Locked slots hide the equip button. Equipped items offer moving to cargo. Cargo
				// items offer equipping only when the ship has a slot of their type; otherwise the
				// button is hidden.
				if (this.prevSelectedSCD.Component.Slot.Locked)
				{
					PLGlobal.SafeGameObjectSetActive(this.SHIP_EquipButton.gameObject, false);
				}
				else if (!this.prevSelectedSCD.Component.InCargoSlot())
				{
					this.SHIP_EquipButtonLabel.text = "Move to Cargo";
					PLGlobal.SafeGameObjectSetActive(this.SHIP_EquipButton.gameObject, true);
				}
				else if (this.prevSelectedSCD.Component.InCargoSlot() && this.prevSelectedSCD.Component.ShipStats.GetSlot(this.prevSelectedSCD.Component.ActualSlotType) != null)
				{
					this.SHIP_EquipButtonLabel.text = "Equip Component";
					PLGlobal.SafeGameObjectSetActive(this.SHIP_EquipButton.gameObject, true);
				}
				else
				{
					PLGlobal.SafeGameObjectSetActive(this.SHIP_EquipButton.gameObject, false);
				}
				// The confirm and delete shortcuts work only while their buttons are visible,
				// using the visibility just set above.
				if (this.SHIP_EquipButton.gameObject.activeSelf && PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.action_physical_menuconfirm))
				{
					this.EquipUnEquipComponent();
				}
				if (this.SHIP_DiscardButton.gameObject.activeSelf && PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.action_physical_delete))
				{
					this.DiscardComponent();
				}
			}
			else
			{
				// An empty position shows only its slot type as the name; all other fields are
				// cleared and both buttons hidden.
				this.SHIP_CompName.text = "Empty " + PLShipComponent.GetStringForType(this.prevSelectedSCD.Slot.Type).ToUpper() + " Slot";
				this.SHIP_CompType.text = "";
				this.SHIP_CompDesc.text = "";
				this.SHIP_CompStatLeft.text = "";
				this.SHIP_CompStatRight.text = "";
				this.SHIP_CompInfoLeft.text = "";
				this.SHIP_CompInfoRight.text = "";
				if (this.SHIP_EquipButton.gameObject.activeSelf)
				{
					this.SHIP_EquipButton.gameObject.SetActive(false);
				}
				if (this.SHIP_DiscardButton.gameObject.activeSelf)
				{
					this.SHIP_DiscardButton.gameObject.SetActive(false);
				}
			}
		}
		else if (this.CompInfo.gameObject.activeSelf)
		{
			// The panel is deactivated only when it is active, so SetActive is not called every
			// frame.
			this.CompInfo.gameObject.SetActive(false);
		}
	}
}
