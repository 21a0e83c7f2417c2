/*
 * Runs a trader shop screen built from code-created UI rows. A coroutine started in Start rebuilds
 * the row list AllSIDs. It starts from the current trader's wares, then adds either sell rows for
 * ship cargo plus fuel, coolant and missile refill rows, or sell rows for the local player's
 * inventory, depending on the trader kind. Each frame, Update picks one of three states:
 * everything hidden when no trader is set, a compare panel while ItemBeingTraded is set, or the
 * buy/sell list laid out, filtered and sorted. Purchase handlers check class ID 0 or the crew
 * purchase limit flag, then request the purchase from the master client by Photon RPC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PLItemShopMenu : MonoBehaviour
{
	/// <summary>
	/// Click handler that Start wires to FuelSID through an OnClickBuy delegate. When
	/// PLServer.Instance is null it returns with no error message at all.
	/// </summary>
	public void OnBuyFuel(PLShopItemDisplay_Custom inSID)
	{
		if (PLServer.Instance != null)
		{
			// LocalPlayer is null-checked before GetClassID is called on it. A player with class
			// ID 0 may always buy; anyone else may buy only while CrewPurchaseLimitsEnabled is
			// false.
			if (PLNetworkManager.Instance.LocalPlayer != null && (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 || !PLServer.Instance.CrewPurchaseLimitsEnabled))
			{
				// Without a player ship there is no ShipID to send, so the click is dropped
				// without showing an error.
				if (PLEncounterManager.Instance.PlayerShip == null)
				{
					return;
				}
				// GetPrice(false) is the price shown in the buy view. The same value goes to the
				// progress tracker and into the RPC. The tracker is told before the request is
				// sent, and this code does not wait for any reply.
				PLGameProgressManager.Instance.OnCreditsSpent(inSID.GetPrice(false));
				// The request goes only to the master client, with the ship ID and the price as
				// its two arguments.
				PLServer.Instance.photonView.RPC("CaptainBuy_Fuel", PhotonTargets.MasterClient, new object[]
				{
					PLEncounterManager.Instance.PlayerShip.ShipID,
					inSID.GetPrice(false)
				});
				return;
			}
			PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("You don't have permission to buy fuel at this time!", false);
		}
	}

	/// <summary>
	/// Same flow as OnBuyFuel, differing only in the RPC name and the error text. Start wires it to
	/// CoolantSID.
	/// </summary>
	public void OnBuyCoolant(PLShopItemDisplay_Custom inSID)
	{
		if (PLServer.Instance != null)
		{
			if (PLNetworkManager.Instance.LocalPlayer != null && (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 || !PLServer.Instance.CrewPurchaseLimitsEnabled))
			{
				if (PLEncounterManager.Instance.PlayerShip == null)
				{
					return;
				}
				PLGameProgressManager.Instance.OnCreditsSpent(inSID.GetPrice(false));
				PLServer.Instance.photonView.RPC("CaptainBuy_Coolant", PhotonTargets.MasterClient, new object[]
				{
					PLEncounterManager.Instance.PlayerShip.ShipID,
					inSID.GetPrice(false)
				});
				return;
			}
			PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("You don't have permission to buy coolant at this time!", false);
		}
	}

	/// <summary>
	/// Wired to each missile refill row by UpdateMainItems. Unlike the fuel and coolant handlers,
	/// it starts with the permission check.
	/// </summary>
	public void OnBuyMissileRefill(PLShopItemDisplay_Custom inSID)
	{
		if (PLNetworkManager.Instance.LocalPlayer != null && (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 || !PLServer.Instance.CrewPurchaseLimitsEnabled))
		{
			if (PLEncounterManager.Instance.PlayerShip == null)
			{
				return;
			}
			PLGameProgressManager.Instance.OnCreditsSpent(inSID.GetPrice(false));
			// The arguments are the ship ID, the row's AdditionalID (set to the missile
			// component's NetID when the row was created), a fixed count of 1, and the row's buy
			// price.
			PLServer.Instance.photonView.RPC("CaptainBuy_MissileRefill", PhotonTargets.MasterClient, new object[]
			{
				PLEncounterManager.Instance.PlayerShip.ShipID,
				inSID.AdditionalID,
				1,
				inSID.GetPrice(false)
			});
			return;
		}
		PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("You don't have permission to buy missile refills at this time!", false);
	}

	/// <summary>
	/// Fuel and coolant rows are created once here and reused for every trader.
	/// </summary>
	private void Start()
	{
		// The coroutine runs on PLNetworkManager.Instance, not on this component. Deactivating
		// this menu's GameObject therefore does not stop the list maintenance.
		PLNetworkManager.Instance.StartCoroutine(this.UpdateMainItems());
		// The row starts parented to the main grid in buy view, without a compare button. The
		// Setup arguments are localized name, localized type text, a default price, a negative ID
		// and the click delegate.
		this.FuelSID = this.CreateSIDObject<PLShopItemDisplay_Custom>(this.MainScrollViewGrid.transform, false, false);
		this.FuelSID.Setup(PLLocalize.Localize("Fuel Capsule", false), PLLocalize.Localize("FUEL", false), 125, -1, new OnClickBuy(this.OnBuyFuel));
		this.CoolantSID = this.CreateSIDObject<PLShopItemDisplay_Custom>(this.MainScrollViewGrid.transform, false, false);
		this.CoolantSID.Setup(PLLocalize.Localize("Coolant", false), PLLocalize.Localize("COOLANT", false), 50, -2, new OnClickBuy(this.OnBuyCoolant));
		// The server base prices replace the defaults passed to Setup. UpdateMainItems later
		// overwrites them again with the price scaled by the trader's buy scalar.
		if (PLServer.Instance != null)
		{
			this.CoolantSID.SetPrice(PLServer.Instance.GetCoolantBasePrice());
			this.FuelSID.SetPrice(PLServer.Instance.GetFuelBasePrice());
		}
		// Both rows stay hidden until UpdateMainItems adds them to AllSIDs for a space trader.
		this.CoolantSID.RootWidget.SetActive(false);
		this.FuelSID.RootWidget.SetActive(false);
	}

	/// <summary>
	/// Entry point for opening and closing the shop; passing null closes it.
	/// </summary>
	public void SetTraderInfo(PLTraderInfo inTrader)
	{
		// Assigning the same trader again does nothing, so OnToggleTabMenu is not called twice.
		if (this.TraderInfo != inTrader)
		{
			this.InternalDisplayMode = -1;
			this.TraderInfo = inTrader;
			if (inTrader != null)
			{
				// The tab menu is toggled only when opening. Closing with null skips it, so the
				// pause and close paths do not toggle it.
				PLTabMenu.Instance.OnToggleTabMenu();
			}
		}
	}

	public PLTraderInfo GetTraderInfo()
	{
		return this.TraderInfo;
	}

	/// <summary>
	/// Linear search by reference. It keeps UpdateTradeMenu from creating a second card for a
	/// component that already has one.
	/// </summary>
	private bool IsDisplayedWareInRightSideTradeMenu(PLWare ware)
	{
		foreach (SmallShopItemDisplay display in this.RightTradeDisplays)
		{
			if (display.Ware == ware)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds one compare card from plain GameObjects. The card has a 280x50 sliced background
	/// holding an Image and a Button, plus child texts for name, description and two stat columns.
	/// All texts are children of the background, so destroying ssid.BG.gameObject removes the whole
	/// card. The caller owns the returned object.
	/// </summary>
	private SmallShopItemDisplay CreateSSIDFromWare(PLWare ware, Transform ssidParent)
	{
		SmallShopItemDisplay ssid = new SmallShopItemDisplay();
		// Passing component types to the GameObject constructor adds those components at creation.
		GameObject bgObject = new GameObject("BG", new Type[]
		{
			typeof(Image),
			typeof(Button)
		});
		// SetParent keeps world position by default. Local position, rotation and scale are
		// therefore reset right after each parenting.
		bgObject.transform.SetParent(ssidParent);
		bgObject.transform.localPosition = Vector3.zero;
		bgObject.transform.localRotation = Quaternion.identity;
		bgObject.transform.localScale = Vector3.one;
		ssid.BG = bgObject.GetComponent<Image>();
		ssid.BG.sprite = this.TabMenuFill;
		ssid.BG.type = Image.Type.Sliced;
		ssid.BG.color = Color.white;
		// The RectTransform anchored position is copied from the local position just set, so both
		// agree.
		ssid.BG.GetComponent<RectTransform>().anchoredPosition3D = ssid.BG.transform.localPosition;
		ssid.BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 280f);
		ssid.BG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
		// The Button makes the card selectable by the EventSystem. UpdateTradeMenu reads that
		// selection to change the chosen card.
		ssid.Button = ssid.BG.GetComponent<Button>();
		GameObject nameObject = new GameObject("Name", new Type[]
		{
			typeof(Text)
		});
		nameObject.transform.SetParent(bgObject.transform);
		nameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		nameObject.transform.localRotation = Quaternion.identity;
		nameObject.transform.localScale = Vector3.one;
		ssid.Name = nameObject.GetComponent<Text>();
		ssid.Name.alignment = TextAnchor.MiddleLeft;
		ssid.Name.resizeTextForBestFit = true;
		ssid.Name.resizeTextMinSize = 8;
		ssid.Name.resizeTextMaxSize = 35;
		ssid.Name.font = PLGlobal.Instance.MainFont;
		ssid.Name.GetComponent<RectTransform>().anchoredPosition3D = ssid.Name.transform.localPosition;
		ssid.Name.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 230f);
		ssid.Name.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
		ssid.Name.text = ware.Name;
		ssid.Name.color = Color.black;
		GameObject descObject = new GameObject("Desc", new Type[]
		{
			typeof(Text)
		});
		descObject.transform.SetParent(bgObject.transform);
		// The description and stat texts sit below the 50-unit background (y -85 and -240), so
		// they extend past the card's visible fill.
		descObject.transform.localPosition = new Vector3(0f, -85f, 0f);
		descObject.transform.localRotation = Quaternion.identity;
		descObject.transform.localScale = Vector3.one;
		ssid.Desc = descObject.GetComponent<Text>();
		ssid.Desc.alignment = TextAnchor.UpperLeft;
		ssid.Desc.resizeTextForBestFit = true;
		ssid.Desc.resizeTextMinSize = 8;
		ssid.Desc.resizeTextMaxSize = 16;
		ssid.Desc.font = PLGlobal.Instance.MainFont;
		ssid.Desc.GetComponent<RectTransform>().anchoredPosition3D = ssid.Desc.transform.localPosition;
		ssid.Desc.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 250f);
		ssid.Desc.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100f);
		ssid.Desc.text = ware.Desc;
		GameObject statLeftObject = new GameObject("StatLeft", new Type[]
		{
			typeof(Text)
		});
		statLeftObject.transform.SetParent(bgObject.transform);
		statLeftObject.transform.localPosition = new Vector3(-40f, -240f, 0f);
		statLeftObject.transform.localRotation = Quaternion.identity;
		statLeftObject.transform.localScale = Vector3.one;
		ssid.StatLeft = statLeftObject.GetComponent<Text>();
		ssid.StatLeft.alignment = TextAnchor.UpperLeft;
		ssid.StatLeft.fontSize = 17;
		ssid.StatLeft.font = PLGlobal.Instance.MainFont;
		ssid.StatLeft.GetComponent<RectTransform>().anchoredPosition3D = ssid.StatLeft.transform.localPosition;
		ssid.StatLeft.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 180f);
		ssid.StatLeft.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150f);
		// Stat names and extra lines are joined with a newline. CalculateTradeChanges splits the
		// same strings on newlines, so left and right lines pair up by index.
		ssid.StatLeft.text = ware.GetStatLineLeft() + "\n" + ware.GetExtraLineLeft();
		GameObject statRightObject = new GameObject("StatRight", new Type[]
		{
			typeof(Text)
		});
		statRightObject.transform.SetParent(bgObject.transform);
		statRightObject.transform.localPosition = new Vector3(60f, -240f, 0f);
		statRightObject.transform.localRotation = Quaternion.identity;
		statRightObject.transform.localScale = Vector3.one;
		ssid.StatRight = statRightObject.GetComponent<Text>();
		ssid.StatRight.alignment = TextAnchor.UpperRight;
		ssid.StatRight.fontSize = 17;
		ssid.StatRight.font = PLGlobal.Instance.MainFont;
		ssid.StatRight.GetComponent<RectTransform>().anchoredPosition3D = ssid.StatRight.transform.localPosition;
		ssid.StatRight.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 140f);
		ssid.StatRight.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150f);
		ssid.StatRight.text = ware.GetStatLineRight() + "\n" + ware.GetExtraLineRight();
		// The ware reference is what later comparisons match on, by identity.
		ssid.Ware = ware;
		return ssid;
	}

	/// <summary>
	/// Called from Update every frame while ItemBeingTraded is non-null. It keeps a left card for
	/// the traded item and one right card per installed component in the same slot type. It then
	/// tracks the selected right card and fills the four change columns.
	/// </summary>
	private void UpdateTradeMenu()
	{
		// ItemBeingTraded is non-null on entry because Update checks it before calling.
		this.TradeCompType.text = this.ItemBeingTraded.GetShortDesc();
		// Pause or an open tab menu cancels the trade mid-frame. The rest of this pass then runs
		// with null: the left card is destroyed, no candidates match, and every right card is
		// deleted.
		if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.pause) || PLTabMenu.Instance.TabMenuActive)
		{
			this.ItemBeingTraded = null;
		}
		// The left card is rebuilt whenever the traded ware changes, because cards are matched to
		// wares by reference.
		if (this.LeftTradeDisplay != null && this.LeftTradeDisplay.Ware != this.ItemBeingTraded)
		{
			UnityEngine.Object.Destroy(this.LeftTradeDisplay.BG.gameObject);
			this.LeftTradeDisplay = null;
		}
		if (this.LeftTradeDisplay == null && this.ItemBeingTraded != null)
		{
			this.LeftTradeDisplay = this.CreateSSIDFromWare(this.ItemBeingTraded, this.Trade_LeftRoot.transform);
		}
		// Only ship components get comparison candidates. For any other ware the right side
		// empties and the change columns are cleared.
		PLShipComponent tradedComponent = this.ItemBeingTraded as PLShipComponent;
		this.processedWares.Clear();
		this.ssidsToDelete.Clear();
		if (tradedComponent != null)
		{
			// Candidates come from all components on the player ship. A component qualifies when
			// its ActualSlotType equals the traded item's slot type.
			foreach (PLShipComponent component in PLEncounterManager.Instance.PlayerShip.MyStats.AllComponents)
			{
				if (component.ActualSlotType == tradedComponent.ActualSlotType)
				{
					if (!this.IsDisplayedWareInRightSideTradeMenu(component))
					{
						SmallShopItemDisplay item = this.CreateSSIDFromWare(component, this.Trade_RightRoot.transform);
						this.RightTradeDisplays.Add(item);
					}
					// Every matching component is recorded, including ones that already have a
					// card. The next pass uses this to decide which cards survive.
					this.processedWares.Add(component);
				}
			}
		}
		// Cards whose ware no longer matches are collected first and removed in a second loop.
		// Removing from RightTradeDisplays while iterating it would throw.
		foreach (SmallShopItemDisplay display in this.RightTradeDisplays)
		{
			if (!this.processedWares.Contains(display.Ware))
			{
				this.ssidsToDelete.Add(display);
			}
		}
		foreach (SmallShopItemDisplay displayToDelete in this.ssidsToDelete)
		{
			this.RightTradeDisplays.Remove(displayToDelete);
			UnityEngine.Object.Destroy(displayToDelete.BG.gameObject);
		}
		// A destroyed Unity object compares equal to null, so this catches a selection whose card
		// was just destroyed.
		if (this.SelectedRightDisplay != null && this.SelectedRightDisplay.BG == null)
		{
			this.SelectedRightDisplay = null;
		}
		// The first remaining card becomes the default selection.
		if (this.SelectedRightDisplay == null && this.RightTradeDisplays.Count > 0)
		{
			this.SelectedRightDisplay = this.RightTradeDisplays[0];
		}
		// Cards are laid out horizontally 300 units apart, so the third card sits at x 600. A card
		// focused in the EventSystem overrides the default selection, which is how clicking a card
		// selects it.
		float xOffset = 0f;
		foreach (SmallShopItemDisplay display in this.RightTradeDisplays)
		{
			display.BG.transform.localPosition = new Vector3(xOffset, 0f, 0f);
			xOffset += 300f;
			if (EventSystem.current.currentSelectedGameObject == display.BG.gameObject)
			{
				this.SelectedRightDisplay = display;
			}
		}
		// The two color blocks are rebuilt every frame. The selected card gets the all-white block
		// and the others the dimmed block.
		this.buttonColorBlock.normalColor = Color.grey * 0.2f;
		this.buttonColorBlock.highlightedColor = Color.grey;
		this.buttonColorBlock.pressedColor = Color.grey;
		this.buttonColorBlock.colorMultiplier = 1f;
		this.buttonColorBlockSelected.normalColor = Color.white;
		this.buttonColorBlockSelected.highlightedColor = Color.white;
		this.buttonColorBlockSelected.pressedColor = Color.white;
		this.buttonColorBlockSelected.colorMultiplier = 1f;
		foreach (SmallShopItemDisplay display in this.RightTradeDisplays)
		{
			if (display == this.SelectedRightDisplay)
			{
				display.Name.color = Color.black;
				display.Button.colors = this.buttonColorBlockSelected;
				display.Desc.color = Color.white;
				display.StatLeft.color = Color.white;
				display.StatRight.color = Color.white;
			}
			else
			{
				display.Name.color = Color.grey * 0.8f;
				display.Button.colors = this.buttonColorBlock;
				display.Desc.color = Color.grey * 0.5f;
				display.StatLeft.color = Color.grey * 0.5f;
				display.StatRight.color = Color.grey * 0.5f;
			}
		}
		if (this.SelectedRightDisplay != null && this.ItemBeingTraded != null)
		{
			// The right root is shifted by the negative x of the selected card, so that card lands
			// at x 0. A selection at 600 puts the root at -600.
			this.Trade_RightRoot.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-this.SelectedRightDisplay.BG.transform.localPosition.x, 100f, 0f);
			this.CalculateTradeChanges();
			return;
		}
		// With no selection or no traded item, the row is re-centred and all four change columns
		// are blanked.
		this.Trade_RightRoot.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 100f, 0f);
		PLGlobal.SafeLabelSetText(this.TradeChangesLeft, "");
		PLGlobal.SafeLabelSetText(this.TradeChangesRightA, "");
		PLGlobal.SafeLabelSetText(this.TradeChangesRightB, "");
		PLGlobal.SafeLabelSetText(this.TradeChangesRightChanges, "");
	}

	/// <summary>
	/// Confirms a trade using the same permission rule as the buy handlers. ItemBeingTraded is
	/// cleared at the end on every path, which closes the trade panel.
	/// </summary>
	public void OnConfirmTrade()
	{
		// Only ship components can be traded; any other ware falls through to the permission
		// error.
		PLShipComponent tradedComponent = this.ItemBeingTraded as PLShipComponent;
		if (tradedComponent != null && PLNetworkManager.Instance.LocalPlayer != null && (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 || !PLServer.Instance.CrewPurchaseLimitsEnabled))
		{
			if (this.SelectedRightDisplay != null)
			{
				// The installed component is looked up again by NetID on the ship's live stats. If
				// it is not found, nothing is sent and no message is shown.
				PLShipComponent componentFromNetID = PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentFromNetID(this.SelectedRightDisplay.Ware.NetID);
				if (componentFromNetID != null)
				{
					// The credits needed are the new item's buy price minus the old component's
					// true-flag price, which is the price sent with SellComponent. A new item at
					// 1000 and an old one at 400 needs 600 credits.
					int priceDifference = this.GetTraderInfo().GetWarePrice(false, this.ItemBeingTraded) - this.GetTraderInfo().GetWarePrice(true, componentFromNetID);
					// The check uses the crew's credits as known on this client. A negative
					// difference, where the old part is worth more, always passes.
					if (PLServer.Instance.CurrentCrewCredits >= priceDifference)
					{
						PLMusic.PostEvent("play_sx_ingamemenu_ui_buy", null);
						// SellComponent is sent before BuyAndEquipComponent, both to the master
						// client, carrying the prices computed here on the client.
						this.GetTraderInfo().photonView.RPC("SellComponent", PhotonTargets.MasterClient, new object[]
						{
							PLEncounterManager.Instance.PlayerShip.ShipID,
							componentFromNetID.NetID,
							this.GetTraderInfo().GetWarePrice(true, componentFromNetID),
							PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
						});
						// The new item is identified by its hash cast to int and by its NetID,
						// together with the local player's ID.
						this.GetTraderInfo().photonView.RPC("BuyAndEquipComponent", PhotonTargets.MasterClient, new object[]
						{
							PLEncounterManager.Instance.PlayerShip.ShipID,
							(int)tradedComponent.getHash(),
							this.GetTraderInfo().GetWarePrice(false, tradedComponent),
							tradedComponent.NetID,
							PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
						});
					}
					else
					{
						PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Not enough credits to complete transaction!", false);
					}
				}
			}
			else
			{
				// With no installed component to swap out, the item is simply bought and equipped
				// at full buy price.
				int warePrice = this.GetTraderInfo().GetWarePrice(false, tradedComponent);
				if (PLServer.Instance.CurrentCrewCredits >= warePrice)
				{
					PLMusic.PostEvent("play_sx_ingamemenu_ui_buy", null);
					this.GetTraderInfo().photonView.RPC("BuyAndEquipComponent", PhotonTargets.MasterClient, new object[]
					{
						PLEncounterManager.Instance.PlayerShip.ShipID,
						(int)tradedComponent.getHash(),
						this.GetTraderInfo().GetWarePrice(false, tradedComponent),
						tradedComponent.NetID,
						PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
					});
				}
				else
				{
					PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Not enough credits to complete transaction!", false);
				}
			}
		}
		else
		{
			PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("You don't have permission to trade components at this time!", false);
		}
		this.ItemBeingTraded = null;
	}

	/// <summary>
	/// Clearing ItemBeingTraded is all that is needed. Update returns to the shop list on the next
	/// frame, and the trade panel cleans up its cards on its final pass.
	/// </summary>
	public void OnCancelTrade()
	{
		this.ItemBeingTraded = null;
	}

	/// <summary>
	/// Names must be lowercase because CalculateTradeChanges lowercases stat lines before calling
	/// this. Any stat not in this list counts as higher-is-better.
	/// </summary>
	private bool Stat_LowerIsBetter(string inStat)
	{
		return inStat == "em signature" || inStat == "power usage" || inStat == "charge time" || inStat == "emer. cooldown" || inStat == "min integrity" || inStat == "min for qt shields" || inStat == "heat output";
	}

	/// <summary>
	/// Fills four text columns that must line up row by row: stat names, before values, after
	/// values and the colored change. Every branch appends exactly one line to each column. Callers
	/// must ensure SelectedRightDisplay and ItemBeingTraded are non-null.
	/// </summary>
	private void CalculateTradeChanges()
	{
		PLGlobal.SafeLabelSetText(this.TradeChangesLeft, "");
		PLGlobal.SafeLabelSetText(this.TradeChangesRightA, "");
		PLGlobal.SafeLabelSetText(this.TradeChangesRightB, "");
		PLGlobal.SafeLabelSetText(this.TradeChangesRightChanges, "");
		// The left lines hold stat names and the right lines hold their values. Splitting each
		// pair the same way keeps a name and its value at the same index.
		string[] newStatsLeft = (this.ItemBeingTraded.GetStatLineLeft().ToLower() + "\n" + this.ItemBeingTraded.GetExtraLineLeft().ToLower()).Split(new char[]
		{
			'\n'
		});
		string[] newStatsRight = (this.ItemBeingTraded.GetStatLineRight().ToLower() + "\n" + this.ItemBeingTraded.GetExtraLineRight().ToLower()).Split(new char[]
		{
			'\n'
		});
		string[] oldStatsLeft = (this.SelectedRightDisplay.Ware.GetStatLineLeft().ToLower() + "\n" + this.SelectedRightDisplay.Ware.GetExtraLineLeft().ToLower()).Split(new char[]
		{
			'\n'
		});
		string[] oldStatsRight = (this.SelectedRightDisplay.Ware.GetStatLineRight().ToLower() + "\n" + this.SelectedRightDisplay.Ware.GetExtraLineRight().ToLower()).Split(new char[]
		{
			'\n'
		});
		// oldIndex and newIndex follow each nested loop's position, so the value for a matched
		// name can be read from the right-hand arrays.
		int oldIndex = 0;
		// Each column starts with one header line, so the stat rows below stay aligned.
		this.TradeChangesLeft.text += "\n";
		this.TradeChangesRightA.text += "<color=#AAAAAA>" + PLLocalize.Localize("BEFORE", false) + "</color>\n";
		this.TradeChangesRightB.text += "<color=#FFFFFF>" + PLLocalize.Localize("AFTER", false) + "</color>\n";
		this.TradeChangesRightChanges.text += "\n";
		// Every old stat name is compared with every new stat name. A name that appears twice
		// among the new stats is emitted twice.
		foreach (string statName in oldStatsLeft)
		{
			int newIndex = 0;
			foreach (string newStatName in newStatsLeft)
			{
				// Lines equal to "-" are skipped. The length checks guard against a value list
				// shorter than its name list.
				if (statName == newStatName && statName != "-" && oldStatsRight.Length > oldIndex && newStatsRight.Length > newIndex)
				{
					// The old value text alone decides between decimal and integer parsing. A
					// value like "12.5" takes the float path even if the new value has no decimal
					// point.
					if (oldStatsRight[oldIndex].Contains("."))
					{
						float oldValue = 0f;
						float newValue = 0f;
						// The pattern takes the first optionally signed number with an optional
						// fractional part, so text such as "12.5 kw" yields 12.5.
						string oldValueText = Regex.Match(oldStatsRight[oldIndex], "[-+]?[0-9]*\\.?[0-9]+").Value;
						string newValueText = Regex.Match(newStatsRight[newIndex], "[-+]?[0-9]*\\.?[0-9]+").Value;
						// When either value fails to parse, even the name line is skipped, which
						// keeps the four columns aligned.
						if (oldValueText != "" && newValueText != "" && float.TryParse(oldValueText, out oldValue) && float.TryParse(newValueText, out newValue))
						{
							this.TradeChangesLeft.text += statName.ToUpper() + "\n";
							// Old 2.0 and new 3.5 give a difference of 1.5, shown as green (+1.5).
							// If the stat is lower-is-better it shows red instead.
							float difference = newValue - oldValue;
							if (difference == 0f)
							{
								this.TradeChangesRightA.text += "<color=#AAAAAA>" + oldValue.ToString("0.0") + "</color>\n";
								this.TradeChangesRightB.text += newValue.ToString("0.0") + "\n";
								this.TradeChangesRightChanges.text += "\n";
							}
							else if (this.Stat_LowerIsBetter(statName))
							{
								// For lower-is-better stats the colors are swapped: an increase is
								// red and a decrease is green.
								if (difference > 0f)
								{
									this.TradeChangesRightA.text += "<color=#AAAAAA>" + oldValue.ToString("0.0") + "</color>\n";
									this.TradeChangesRightB.text += newValue.ToString("0.0") + "\n";
									this.TradeChangesRightChanges.text += "<color=red>(+" + difference.ToString("0.0") + ")</color>\n";
								}
								else if (difference < 0f)
								{
									this.TradeChangesRightA.text += "<color=#AAAAAA>" + oldValue.ToString("0.0") + "</color>\n";
									this.TradeChangesRightB.text += newValue.ToString("0.0") + "\n";
									this.TradeChangesRightChanges.text += "<color=green>(" + difference.ToString("0.0") + ")</color>\n";
								}
							}
							else if (difference > 0f)
							{
								this.TradeChangesRightA.text += "<color=#AAAAAA>" + oldValue.ToString("0.0") + "</color>\n";
								this.TradeChangesRightB.text += newValue.ToString("0.0") + "\n";
								this.TradeChangesRightChanges.text += "<color=green>(+" + difference.ToString("0.0") + ")</color>\n";
							}
							else if (difference < 0f)
							{
								this.TradeChangesRightA.text += "<color=#AAAAAA>" + oldValue.ToString("0.0") + "</color>\n";
								this.TradeChangesRightB.text += newValue.ToString("0.0") + "\n";
								this.TradeChangesRightChanges.text += "<color=red>(" + difference.ToString("0.0") + ")</color>\n";
							}
						}
					}
					else
					{
						int oldValue = 0;
						int newValue = 0;
						// This pattern matches only the first run of digits. Text like "40%"
						// yields 40.
						string oldValueText = Regex.Match(oldStatsRight[oldIndex], "\\d+").Value;
						string newValueText = Regex.Match(newStatsRight[newIndex], "\\d+").Value;
						if (oldValueText != "" && newValueText != "" && int.TryParse(oldValueText, out oldValue) && int.TryParse(newValueText, out newValue))
						{
							this.TradeChangesLeft.text += statName.ToUpper() + "\n";
							// Old 40 and new 55 give a difference of 15, shown as (+15).
							int difference = newValue - oldValue;
							if (difference == 0)
							{
								this.TradeChangesRightA.text += "<color=#AAAAAA>" + oldValue.ToString() + "</color>\n";
								this.TradeChangesRightB.text += newValue.ToString() + "\n";
								this.TradeChangesRightChanges.text += "\n";
							}
							else if (this.Stat_LowerIsBetter(statName))
							{
								if (difference > 0)
								{
									this.TradeChangesRightA.text += "<color=#AAAAAA>" + oldValue.ToString() + "</color>\n";
									this.TradeChangesRightB.text += newValue.ToString() + "\n";
									this.TradeChangesRightChanges.text += "<color=red>(+" + difference.ToString() + ")</color>\n";
								}
								else if (difference < 0)
								{
									this.TradeChangesRightA.text += "<color=#AAAAAA>" + oldValue.ToString() + "</color>\n";
									this.TradeChangesRightB.text += newValue.ToString() + "\n";
									this.TradeChangesRightChanges.text += "<color=green>(" + difference.ToString() + ")</color>\n";
								}
							}
							else if (difference > 0)
							{
								this.TradeChangesRightA.text += "<color=#AAAAAA>" + oldValue.ToString() + "</color>\n";
								this.TradeChangesRightB.text += newValue.ToString() + "\n";
								this.TradeChangesRightChanges.text += "<color=green>(+" + difference.ToString() + ")</color>\n";
							}
							else if (difference < 0)
							{
								this.TradeChangesRightA.text += "<color=#AAAAAA>" + oldValue.ToString() + "</color>\n";
								this.TradeChangesRightB.text += newValue.ToString() + "\n";
								this.TradeChangesRightChanges.text += "<color=red>(" + difference.ToString() + ")</color>\n";
							}
						}
					}
				}
				newIndex++;
			}
			oldIndex++;
		}
		// The credits row is appended after one blank line in each column.
		this.TradeChangesLeft.text += "\n" + PLLocalize.Localize("AVAILABLE CREDITS", false);
		this.TradeChangesRightA.text += "\n";
		this.TradeChangesRightB.text += "\n";
		this.TradeChangesRightChanges.text += "\n";
		// The first value is the old component's sell price minus the new item's buy price.
		// Negating it gives the net cost of the trade.
		int creditCost = this.GetTraderInfo().GetWarePrice(true, this.SelectedRightDisplay.Ware) - this.GetTraderInfo().GetWarePrice(false, this.ItemBeingTraded);
		// With a buy price of 1000 and a sell value of 400, creditCost is 600. The after column
		// then shows credits minus 600, with a red (-600).
		creditCost *= -1;
		if (creditCost == 0)
		{
			this.TradeChangesRightA.text += "<color=#AAAAAA>" + PLServer.Instance.CurrentCrewCredits.ToString() + "</color>\n";
			this.TradeChangesRightB.text += (PLServer.Instance.CurrentCrewCredits - creditCost).ToString() + "\n";
			this.TradeChangesRightChanges.text += "\n";
			return;
		}
		// A negative cost means the trade earns credits. Subtracting it raises the after value,
		// and the change is shown in green as a positive amount.
		if (creditCost < 0)
		{
			this.TradeChangesRightA.text += "<color=#AAAAAA>" + PLServer.Instance.CurrentCrewCredits.ToString() + "</color>\n";
			this.TradeChangesRightB.text += (PLServer.Instance.CurrentCrewCredits - creditCost).ToString() + "\n";
			this.TradeChangesRightChanges.text += "<color=green>(+" + (-creditCost).ToString() + ")</color>\n";
			return;
		}
		if (creditCost > 0)
		{
			this.TradeChangesRightA.text += "<color=#AAAAAA>" + PLServer.Instance.CurrentCrewCredits.ToString() + "</color>\n";
			this.TradeChangesRightB.text += (PLServer.Instance.CurrentCrewCredits - creditCost).ToString() + "\n";
			this.TradeChangesRightChanges.text += "<color=red>(" + (-creditCost).ToString() + ")</color>\n";
		}
	}

	/// <summary>
	/// AdditionalID of a missile row holds the missile component's NetID, so this asks whether that
	/// missile already has a refill row.
	/// </summary>
	private bool IsDisplayingMissileSIDWithNetID(int inNetID)
	{
		foreach (PLShopItemDisplay_Custom missileSID in this.MissileSIDs)
		{
			if (missileSID.AdditionalID == inNetID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Chooses one of three states each frame: closed, trade panel or shop list. The hover tooltip
	/// and the sort and mode highlighting at the end run in every state.
	/// </summary>
	private void Update()
	{
		// Closed state. The activeSelf checks avoid calling SetActive on objects that are already
		// in the wanted state.
		if (this.TraderInfo == null)
		{
			this.HoverWare = null;
			this.ItemBeingTraded = null;
			if (this.RootWidget.gameObject.activeSelf)
			{
				this.RootWidget.gameObject.SetActive(false);
			}
			if (this.TradeMenu.gameObject.activeSelf)
			{
				this.TradeMenu.SetActive(false);
			}
		}
		else if (this.ItemBeingTraded != null)
		{
			// Trade state: the shop list is hidden and the trade panel is shown and refreshed.
			this.HoverWare = null;
			if (this.RootWidget.gameObject.activeSelf)
			{
				this.RootWidget.gameObject.SetActive(false);
			}
			if (!this.TradeMenu.gameObject.activeSelf)
			{
				this.TradeMenu.SetActive(true);
			}
			this.UpdateTradeMenu();
		}
		else
		{
			// Shop state: the title and description are refreshed every frame from the trader.
			PLGlobal.SafeLabelSetText(this.ShopTitle, PLLocalize.Localize(this.TraderInfo.Name, false));
			string desc = PLLocalize.Localize(this.TraderInfo.Desc, false);
			// A buy price scalar of 1.15 yields round(0.15 × 100) = 15, shown as "+15%". A scalar
			// of 0.9 yields "-10%". The positive and negative sections of the format string add
			// the sign.
			if (this.GetTraderInfo().GetWareBuyPriceScalar() != 1f && this.GetTraderInfo().ShowRepPriceDifference)
			{
				desc = string.Concat(new string[]
				{
					desc,
					"\n<color=yellow>",
					PLLocalize.Localize("REPUTATION PRICE CHANGE", false),
					": ",
					Mathf.RoundToInt((this.GetTraderInfo().GetWareBuyPriceScalar() - 1f) * 100f).ToString("+0.##;-#.##"),
					"%</color>"
				});
			}
			PLGlobal.SafeLabelSetText(this.ShopDescLabel, desc);
			// The menu position is recomputed from the camera FOV offset each frame.
			base.transform.localPosition = PLTabMenu.Instance.OffsetForCameraFOV();
			if (!this.RootWidget.gameObject.activeSelf)
			{
				this.RootWidget.gameObject.SetActive(true);
			}
			if (this.TradeMenu.gameObject.activeSelf)
			{
				this.TradeMenu.SetActive(false);
			}
			// DisplayMode 0 shows buy rows and 1 shows sell rows.
			if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.TabMenuBack))
			{
				this.DisplayMode = 0;
			}
			if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.TabMenuNext))
			{
				this.DisplayMode = 1;
			}
			// The sort key cycles through 0, 1, 2 and back to 0.
			if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.shipButton4))
			{
				this.SortMode++;
				this.SortMode %= 3;
			}
			// Matching rows stack downward from y -50 in steps of 85, so they land at -50, -135,
			// -220 and so on. All other rows are deactivated.
			float yPos = -50f;
			int visibleCount = 0;
			foreach (PLShopItemDisplay sid in this.AllSIDs)
			{
				// A row is shown only when its IsSellView flag matches whether DisplayMode is 1.
				if (sid.IsSellView == (this.DisplayMode == 1))
				{
					if (!sid.RootWidget.activeSelf)
					{
						sid.RootWidget.SetActive(true);
					}
					sid.transform.localPosition = new Vector3(575f, yPos, 0f);
					visibleCount++;
					yPos -= 85f;
				}
				else if (sid.RootWidget.activeSelf)
				{
					sid.RootWidget.SetActive(false);
				}
			}
			// The list is re-sorted when the sort mode changes, when the row count changes, or
			// after 30 seconds. cachedSortTime starts at -100, so the first frame always sorts.
			// Rows were placed above before sorting, so a new order shows up on screen one frame
			// later.
			if (this.SortMode != this.cachedSortID || this.AllSIDs.Count != this.cachedSortNumberOfItems || Time.time - this.cachedSortTime > 30f)
			{
				this.cachedSortID = this.SortMode;
				this.cachedSortNumberOfItems = this.AllSIDs.Count;
				this.cachedSortTime = Time.time;
				// Each mode chains name, type, price and NetID comparisons in its own order,
				// ending with instance ID. Distinct rows therefore never compare equal. A null row
				// compares equal to everything.
				this.AllSIDs.Sort(delegate(PLShopItemDisplay w1, PLShopItemDisplay w2)
				{
					if (w1 != null && w2 != null)
					{
						int nameCompare = w1.GetItemName(false).CompareTo(w2.GetItemName(false));
						int typeCompare = w1.GetShortDesc().CompareTo(w2.GetShortDesc());
						// Each row is priced in its own view, so buy and sell rows are compared by
						// the price they display.
						int priceCompare = w1.GetPrice(w1.IsSellView).CompareTo(w2.GetPrice(w2.IsSellView));
						int netIDCompare = w1.GetNetID().CompareTo(w2.GetNetID());
						int instanceCompare = w1.GetInstanceID().CompareTo(w2.GetInstanceID());
						if (this.SortMode == 0)
						{
							if (nameCompare != 0)
							{
								return nameCompare;
							}
							if (typeCompare != 0)
							{
								return typeCompare;
							}
							if (priceCompare != 0)
							{
								return priceCompare;
							}
							if (netIDCompare != 0)
							{
								return netIDCompare;
							}
							return instanceCompare;
						}
						else if (this.SortMode == 1)
						{
							if (typeCompare != 0)
							{
								return typeCompare;
							}
							if (nameCompare != 0)
							{
								return nameCompare;
							}
							if (priceCompare != 0)
							{
								return priceCompare;
							}
							if (netIDCompare != 0)
							{
								return netIDCompare;
							}
							return instanceCompare;
						}
						else
						{
							if (priceCompare != 0)
							{
								return priceCompare;
							}
							if (typeCompare != 0)
							{
								return typeCompare;
							}
							if (nameCompare != 0)
							{
								return nameCompare;
							}
							if (netIDCompare != 0)
							{
								return netIDCompare;
							}
							return instanceCompare;
						}
					}
					return 0;
				});
			}
			// The grid height follows the visible row count. Four rows give 4 × 85 + 20 = 360.
			this.MainScrollViewGrid.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)visibleCount * 85f + 20f);
			// Pause or an open tab menu closes the shop. SetTraderInfo(null) empties TraderInfo,
			// and the next frame takes the closed branch.
			if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.pause) || PLTabMenu.Instance.TabMenuActive)
			{
				this.SetTraderInfo(null);
				PLMusic.PostEvent("play_titlemenu_ui_exit", base.gameObject);
			}
		}
		// A tooltip request is added every frame while something is hovered. The y value is
		// flipped because Input.mousePosition counts from the bottom of the screen.
		if (this.HoverWare != null)
		{
			PLTooltip.AddRequest(new PLTooltipRequest(this.HoverWare, new Vector2(Input.mousePosition.x, (float)Screen.height - Input.mousePosition.y), -1));
		}
		// Button i is highlighted when SortMode equals i. A SortMode outside the array's range
		// highlights none.
		int sortIndex = 0;
		foreach (Button button in this.SortingLabels)
		{
			if (this.SortMode == sortIndex)
			{
				// ColorBlock is a struct, so it is copied, changed and assigned back for the
				// change to take effect.
				ColorBlock colors = button.colors;
				colors.normalColor = Color.white;
				button.colors = colors;
			}
			else
			{
				ColorBlock colors2 = button.colors;
				colors2.normalColor = Color.grey * 0.8f;
				button.colors = colors2;
			}
			sortIndex++;
		}
		int modeIndex = 0;
		// Image i is white when DisplayMode equals i; the rest are grey.
		foreach (Image image in this.DisplayModeBGs)
		{
			if (this.DisplayMode == modeIndex)
			{
				image.color = Color.white;
			}
			else
			{
				image.color = Color.grey;
			}
			modeIndex++;
		}
	}

	/// <summary>
	/// Set from the pointer-enter triggers added by AddWareHoverEventTrigger.
	/// </summary>
	public void OnHoverEnterWare(PLWare ware)
	{
		this.HoverWare = ware;
	}

	public void OnHoverExitWare(PLWare ware)
	{
		// HoverWare is cleared only if it still refers to this ware. An exit event from an old
		// item that arrives after entering a new one leaves the new tooltip in place.
		if (this.HoverWare == ware)
		{
			this.HoverWare = null;
		}
	}

	/// <summary>
	/// Each call adds a new EventTrigger component to obj. The closures capture ware, so every
	/// trigger reports the ware it was created for.
	/// </summary>
	private void AddWareHoverEventTrigger(GameObject obj, PLWare ware)
	{
		EventTrigger eventTrigger = obj.AddComponent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerEnter;
		entry.callback.AddListener(delegate(BaseEventData eventData)
		{
			this.OnHoverEnterWare(ware);
		});
		eventTrigger.triggers.Add(entry);
		EventTrigger.Entry entry2 = new EventTrigger.Entry();
		entry2.eventID = EventTriggerType.PointerExit;
		entry2.callback.AddListener(delegate(BaseEventData eventData)
		{
			this.OnHoverExitWare(ware);
		});
		eventTrigger.triggers.Add(entry2);
	}

	/// <summary>
	/// Builds one 1050x80 list row from code. It holds a background, name, price, icon, locked
	/// icon, icon outline, level badge, info text, an optional COMPARE button and a BUY or SELL
	/// button. The buttons call the row's own OnTradeWare and OnClickBuy. The row is parented under
	/// wareParent last, reset to its origin, and returned typed as T.
	/// </summary>
	private T CreateSIDObject<T>(Transform wareParent, bool isSellView, bool createSwapButton) where T : PLShopItemDisplay
	{
		GameObject rootObject = new GameObject("ShopItem", new Type[]
		{
			typeof(RectTransform)
		});
		// AddComponent<T> returns the derived type, kept here as the base type so the shared
		// fields can be filled in.
		PLShopItemDisplay sid = rootObject.AddComponent<T>();
		// Layer 5 is set on the root and several children, but not on the text objects.
		rootObject.layer = 5;
		rootObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1050f);
		rootObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 80f);
		GameObject bgObject = new GameObject("BG", new Type[]
		{
			typeof(Image)
		});
		bgObject.transform.SetParent(rootObject.transform);
		bgObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		bgObject.transform.localRotation = Quaternion.identity;
		bgObject.transform.localScale = Vector3.one;
		sid.BGTexture = bgObject.GetComponent<Image>();
		sid.BGTexture.GetComponent<RectTransform>().anchoredPosition3D = sid.BGTexture.transform.localPosition;
		sid.BGTexture.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1050f);
		sid.BGTexture.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 80f);
		sid.BGTexture.sprite = this.TabMenuFill;
		sid.BGTexture.type = Image.Type.Sliced;
		sid.BGTexture.color = Color.black;
		bgObject.layer = 5;
		GameObject nameObject = new GameObject("Name", new Type[]
		{
			typeof(Text)
		});
		nameObject.transform.SetParent(rootObject.transform);
		nameObject.transform.localPosition = new Vector3(-200f, 10f, 0f);
		nameObject.transform.localRotation = Quaternion.identity;
		nameObject.transform.localScale = Vector3.one;
		sid.NameLabel = nameObject.GetComponent<Text>();
		sid.NameLabel.alignment = TextAnchor.MiddleLeft;
		sid.NameLabel.resizeTextForBestFit = true;
		sid.NameLabel.resizeTextMinSize = 8;
		sid.NameLabel.resizeTextMaxSize = 35;
		sid.NameLabel.font = PLGlobal.Instance.MainFont;
		sid.NameLabel.GetComponent<RectTransform>().anchoredPosition3D = sid.NameLabel.transform.localPosition;
		sid.NameLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 450f);
		sid.NameLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
		GameObject priceObject = new GameObject("Price", new Type[]
		{
			typeof(Text)
		});
		priceObject.transform.SetParent(rootObject.transform);
		priceObject.transform.localPosition = new Vector3(325f, 0f, 0f);
		priceObject.transform.localRotation = Quaternion.identity;
		priceObject.transform.localScale = Vector3.one;
		sid.PriceLabel = priceObject.GetComponent<Text>();
		sid.PriceLabel.alignment = TextAnchor.MiddleRight;
		sid.PriceLabel.resizeTextForBestFit = true;
		sid.PriceLabel.resizeTextMinSize = 8;
		sid.PriceLabel.resizeTextMaxSize = 28;
		sid.PriceLabel.color = Color.yellow;
		sid.PriceLabel.lineSpacing = 0.65f;
		sid.PriceLabel.font = PLGlobal.Instance.MainFont;
		sid.PriceLabel.GetComponent<RectTransform>().anchoredPosition3D = sid.PriceLabel.transform.localPosition;
		sid.PriceLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 350f);
		sid.PriceLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
		GameObject iconObject = new GameObject("Icon", new Type[]
		{
			typeof(RawImage)
		});
		// The icon and its outline below share the name "Icon" and the same position. The outline
		// is added later, so it draws on top.
		iconObject.transform.SetParent(rootObject.transform);
		iconObject.transform.localPosition = new Vector3(-480f, 0f, 0f);
		iconObject.transform.localRotation = Quaternion.identity;
		iconObject.transform.localScale = Vector3.one;
		sid.IconTexture = iconObject.GetComponent<RawImage>();
		sid.IconTexture.GetComponent<RectTransform>().anchoredPosition3D = sid.IconTexture.transform.localPosition;
		sid.IconTexture.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 54f);
		sid.IconTexture.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 54f);
		sid.IconTexture.color = Color.white;
		iconObject.layer = 5;
		GameObject lockedIconObject = new GameObject("LockedIcon", new Type[]
		{
			typeof(Image)
		});
		lockedIconObject.transform.SetParent(rootObject.transform);
		lockedIconObject.transform.localPosition = new Vector3(545f, 0f, 0f);
		lockedIconObject.transform.localRotation = Quaternion.identity;
		lockedIconObject.transform.localScale = Vector3.one;
		sid.LockedIcon = lockedIconObject.GetComponent<Image>();
		sid.LockedIcon.GetComponent<RectTransform>().anchoredPosition3D = sid.LockedIcon.transform.localPosition;
		sid.LockedIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 32f);
		sid.LockedIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 32f);
		sid.LockedIcon.color = Color.white;
		sid.LockedIcon.sprite = PLGlobal.Instance.LockedIconSprite;
		lockedIconObject.layer = 5;
		// The lock icon ignores raycasts and starts disabled. UpdateMainItems enables it per row
		// from the crew purchase limit rules.
		sid.LockedIcon.raycastTarget = false;
		sid.LockedIcon.enabled = false;
		GameObject iconBGObject = new GameObject("Icon", new Type[]
		{
			typeof(Image)
		});
		iconBGObject.transform.SetParent(rootObject.transform);
		iconBGObject.transform.localPosition = new Vector3(-480f, 0f, 0f);
		iconBGObject.transform.localRotation = Quaternion.identity;
		iconBGObject.transform.localScale = Vector3.one;
		sid.IconTextureBG = iconBGObject.GetComponent<Image>();
		sid.IconTextureBG.GetComponent<RectTransform>().anchoredPosition3D = sid.IconTextureBG.transform.localPosition;
		sid.IconTextureBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 64f);
		sid.IconTextureBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 64f);
		sid.IconTextureBG.color = Color.white;
		sid.IconTextureBG.sprite = this.TabMenuOutline;
		sid.IconTextureBG.type = Image.Type.Sliced;
		iconBGObject.layer = 5;
		// The outline ignores raycasts, so pointer events reach the icon beneath, where the hover
		// triggers are attached.
		sid.IconTextureBG.raycastTarget = false;
		GameObject levelBGObject = new GameObject("LevelBG", new Type[]
		{
			typeof(Image)
		});
		levelBGObject.transform.SetParent(rootObject.transform);
		levelBGObject.transform.localPosition = new Vector3(-450f, 28f, 0f);
		levelBGObject.transform.localRotation = Quaternion.identity;
		levelBGObject.transform.localScale = Vector3.one;
		sid.LevelBG = levelBGObject.GetComponent<Image>();
		sid.LevelBG.GetComponent<RectTransform>().anchoredPosition3D = sid.LevelBG.transform.localPosition;
		sid.LevelBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 40f);
		sid.LevelBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
		sid.LevelBG.color = Color.white;
		sid.LevelBG.sprite = this.TabMenuCircle;
		levelBGObject.layer = 5;
		// The level text is a child of the badge, so it stays centred on it.
		GameObject levelObject = new GameObject("Level", new Type[]
		{
			typeof(Text)
		});
		levelObject.transform.SetParent(levelBGObject.transform);
		levelObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		levelObject.transform.localRotation = Quaternion.identity;
		levelObject.transform.localScale = Vector3.one;
		sid.Level = levelObject.GetComponent<Text>();
		sid.Level.alignment = TextAnchor.MiddleCenter;
		sid.Level.resizeTextForBestFit = true;
		sid.Level.resizeTextMinSize = 8;
		sid.Level.resizeTextMaxSize = 25;
		sid.Level.color = Color.black;
		sid.Level.font = PLGlobal.Instance.MainFont;
		sid.Level.GetComponent<RectTransform>().anchoredPosition3D = sid.Level.transform.localPosition;
		sid.Level.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 40f);
		sid.Level.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
		GameObject infoObject = new GameObject("Info", new Type[]
		{
			typeof(Text)
		});
		infoObject.transform.SetParent(rootObject.transform);
		infoObject.transform.localPosition = new Vector3(-250f, -20f, 0f);
		infoObject.transform.localRotation = Quaternion.identity;
		infoObject.transform.localScale = Vector3.one;
		sid.InfoLabel = infoObject.GetComponent<Text>();
		sid.InfoLabel.alignment = TextAnchor.MiddleLeft;
		sid.InfoLabel.resizeTextForBestFit = true;
		sid.InfoLabel.resizeTextMinSize = 8;
		sid.InfoLabel.resizeTextMaxSize = 18;
		sid.InfoLabel.color = Color.grey * 0.68f;
		sid.InfoLabel.font = PLGlobal.Instance.MainFont;
		sid.InfoLabel.GetComponent<RectTransform>().anchoredPosition3D = sid.InfoLabel.transform.localPosition;
		sid.InfoLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 350f);
		sid.InfoLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 30f);
		// One color block is built here and assigned to both buttons. Being a struct, each button
		// receives its own copy.
		ColorBlock colorBlock = default(ColorBlock);
		colorBlock.normalColor = Color.grey;
		colorBlock.highlightedColor = Color.white;
		colorBlock.pressedColor = Color.white;
		colorBlock.colorMultiplier = 1f;
		// UpdateMainItems asks for the COMPARE button only for ship components in the buy view. In
		// every other case TradeButton stays null, and callers check for that.
		if (createSwapButton)
		{
			GameObject tradeButtonObject = new GameObject("TradeButton", new Type[]
			{
				typeof(Image),
				typeof(Button)
			});
			tradeButtonObject.transform.SetParent(rootObject.transform);
			tradeButtonObject.transform.localPosition = new Vector3(150f, 0f, 0f);
			tradeButtonObject.transform.localRotation = Quaternion.identity;
			tradeButtonObject.transform.localScale = Vector3.one;
			sid.TradeButton = tradeButtonObject.GetComponent<Button>();
			sid.TradeButtonBG = tradeButtonObject.GetComponent<Image>();
			sid.TradeButton.colors = colorBlock;
			sid.TradeButtonBG.sprite = this.TabMenuFill;
			sid.TradeButtonBG.type = Image.Type.Sliced;
			// The delegate captures sid, so each button calls back into its own row.
			sid.TradeButton.onClick.AddListener(delegate()
			{
				sid.OnTradeWare();
			});
			sid.TradeButtonBG.GetComponent<RectTransform>().anchoredPosition3D = sid.TradeButtonBG.transform.localPosition;
			sid.TradeButtonBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f);
			sid.TradeButtonBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
			GameObject tradeButtonLabelObject = new GameObject("TradeButtonLabel", new Type[]
			{
				typeof(Text)
			});
			tradeButtonLabelObject.transform.SetParent(tradeButtonObject.transform);
			tradeButtonLabelObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			tradeButtonLabelObject.transform.localRotation = Quaternion.identity;
			tradeButtonLabelObject.transform.localScale = Vector3.one;
			sid.TradeButtonLabel = tradeButtonLabelObject.GetComponent<Text>();
			sid.TradeButtonLabel.alignment = TextAnchor.MiddleCenter;
			sid.TradeButtonLabel.resizeTextForBestFit = true;
			sid.TradeButtonLabel.resizeTextMinSize = 8;
			sid.TradeButtonLabel.resizeTextMaxSize = 18;
			sid.TradeButtonLabel.color = Color.black;
			sid.TradeButtonLabel.raycastTarget = false;
			sid.TradeButtonLabel.text = PLLocalize.Localize("COMPARE", false);
			sid.TradeButtonLabel.font = PLGlobal.Instance.MainFont;
			sid.TradeButtonLabel.GetComponent<RectTransform>().anchoredPosition3D = sid.TradeButtonLabel.transform.localPosition;
			sid.TradeButtonLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 80f);
			sid.TradeButtonLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
		}
		GameObject buySellButtonObject = new GameObject("BuySellButton", new Type[]
		{
			typeof(Image),
			typeof(Button)
		});
		buySellButtonObject.transform.SetParent(rootObject.transform);
		buySellButtonObject.transform.localPosition = new Vector3(270f, 0f, 0f);
		buySellButtonObject.transform.localRotation = Quaternion.identity;
		buySellButtonObject.transform.localScale = Vector3.one;
		sid.BuySellButton = buySellButtonObject.GetComponent<Button>();
		sid.BuySellButtonBG = buySellButtonObject.GetComponent<Image>();
		sid.BuySellButton.colors = colorBlock;
		sid.BuySellButtonBG.sprite = this.TabMenuFill;
		sid.BuySellButtonBG.type = Image.Type.Sliced;
		// Buying and selling both go through the row's OnClickBuy; the row's IsSellView flag is
		// set below.
		sid.BuySellButton.onClick.AddListener(delegate()
		{
			sid.OnClickBuy();
		});
		sid.BuySellButtonBG.GetComponent<RectTransform>().anchoredPosition3D = sid.BuySellButtonBG.transform.localPosition;
		sid.BuySellButtonBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f);
		sid.BuySellButtonBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
		GameObject buySellButtonLabelObject = new GameObject("BuySellButtonLabel", new Type[]
		{
			typeof(Text)
		});
		buySellButtonLabelObject.transform.SetParent(buySellButtonObject.transform);
		buySellButtonLabelObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		buySellButtonLabelObject.transform.localRotation = Quaternion.identity;
		buySellButtonLabelObject.transform.localScale = Vector3.one;
		sid.BuySellButtonLabel = buySellButtonLabelObject.GetComponent<Text>();
		sid.BuySellButtonLabel.alignment = TextAnchor.MiddleCenter;
		sid.BuySellButtonLabel.resizeTextForBestFit = true;
		sid.BuySellButtonLabel.resizeTextMinSize = 8;
		sid.BuySellButtonLabel.resizeTextMaxSize = 18;
		sid.BuySellButtonLabel.color = Color.black;
		sid.BuySellButtonLabel.raycastTarget = false;
		// The label is fixed at creation from isSellView, which is also stored on the row.
		if (isSellView)
		{
			sid.BuySellButtonLabel.text = PLLocalize.Localize("SELL", false);
		}
		else
		{
			sid.BuySellButtonLabel.text = PLLocalize.Localize("BUY", false);
		}
		sid.BuySellButtonLabel.font = PLGlobal.Instance.MainFont;
		sid.BuySellButtonLabel.GetComponent<RectTransform>().anchoredPosition3D = sid.BuySellButtonLabel.transform.localPosition;
		sid.BuySellButtonLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 80f);
		sid.BuySellButtonLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
		// RootWidget is what callers toggle and destroy to hide or remove the whole row.
		sid.RootWidget = rootObject;
		if (sid != null)
		{
			sid.MyMenu = this;
			sid.IsSellView = isSellView;
			// Parenting happens after the row is fully built, and the local transform is reset so
			// the row starts at the grid origin.
			rootObject.transform.SetParent(wareParent);
			rootObject.transform.localScale = Vector3.one;
			rootObject.transform.localPosition = Vector3.zero;
			rootObject.transform.localRotation = Quaternion.identity;
		}
		return sid as T;
	}

	/// <summary>
	/// Returns the first row whose ware is the same reference, or null. UpdateMainItems can
	/// therefore add null to ProcessedSIDs for a ware it filtered out, and that null matches no
	/// row.
	/// </summary>
	private PLShopItemDisplay GetSIDFromWare(PLWare ware)
	{
		foreach (PLShopItemDisplay sid in this.AllSIDs)
		{
			if (sid.GetWare() == ware)
			{
				return sid;
			}
		}
		return null;
	}

	/// <summary>
	/// Missile rows are matched by the missile's NetID stored in AdditionalID, not by ware
	/// reference.
	/// </summary>
	private PLShopItemDisplay_Custom GetSIDFromMissile(PLTrackerMissile missile)
	{
		foreach (PLShopItemDisplay_Custom missileSID in this.MissileSIDs)
		{
			if (missileSID.AdditionalID == missile.NetID)
			{
				return missileSID;
			}
		}
		return null;
	}

	/// <summary>
	/// No range check. Update treats 1 as sell and any other value as buy.
	/// </summary>
	public void SetDisplayMode(int inMode)
	{
		this.DisplayMode = inMode;
	}

	/// <summary>
	/// No range check. The sort comparator treats any value other than 0 or 1 as price order.
	/// </summary>
	public void SetSortMode(int inMode)
	{
		this.SortMode = inMode;
	}

	/// <summary>
	/// Endless loop that keeps AllSIDs in step with the current trader and the player's goods. Each
	/// pass collects in ProcessedSIDs every row that should exist, creating missing ones. It then
	/// removes rows that are invalid or were not collected. The coroutine yields after each row it
	/// creates or destroys, so such changes are spread over frames.
	/// </summary>
	private IEnumerator UpdateMainItems()
	{
		// The three lists are reused across passes and cleared at the start of each one.
		List<PLShopItemDisplay> dSIDsToRemove = new List<PLShopItemDisplay>();
		List<PLShopItemDisplay> ProcessedSIDs = new List<PLShopItemDisplay>();
		List<PLWare> cachedWares = new List<PLWare>();
		// Yielding the int 0 makes Unity resume the coroutine on the next frame.
		int endOfFrame = 0;
		while (Application.isPlaying)
		{
			yield return endOfFrame;
			// With no trader or no MyPDE, the else branch below schedules every row for removal.
			if (this.TraderInfo != null && this.TraderInfo.MyPDE != null)
			{
				dSIDsToRemove.Clear();
				ProcessedSIDs.Clear();
				cachedWares.Clear();
				// The trader's ware values are copied before iterating. The loop yields between
				// frames, and changing a Dictionary while it is being enumerated would make the
				// next step throw.
				cachedWares.AddRange(this.TraderInfo.MyPDE.Wares.Values);
				foreach (PLWare ware in cachedWares)
				{
					// TraderInfo is checked again because it can become null during an earlier
					// yield in this loop. Contraband is listed only by contraband dealers.
					if (ware != null && this.TraderInfo != null && (!ware.Contraband || this.TraderInfo.ContrabandDealer) && !this.IsDisplayingWare(ware))
					{
						// Ship components get a COMPARE button; other wares get only BUY.
						PLShopItemDisplay_Ware wareSID = this.CreateSIDObject<PLShopItemDisplay_Ware>(this.MainScrollViewGrid.transform, false, ware.WareType == EWareType.SHIP_COMP);
						// Hover triggers go on the icon and both buttons, so the tooltip shows
						// while the pointer is over any of them.
						this.AddWareHoverEventTrigger(wareSID.IconTexture.gameObject, ware);
						if (wareSID.TradeButton != null)
						{
							this.AddWareHoverEventTrigger(wareSID.TradeButton.gameObject, ware);
						}
						this.AddWareHoverEventTrigger(wareSID.BuySellButton.gameObject, ware);
						wareSID.MyWare = ware;
						this.AllSIDs.Add(wareSID);
						// IsSpecial is read from the trader once, when the row is created.
						wareSID.IsSpecial = this.TraderInfo.IsWareSpecial(wareSID.MyWare);
						yield return endOfFrame;
					}
					// Rows already shown are collected too, which protects them from removal at
					// the end of the pass.
					ProcessedSIDs.Add(this.GetSIDFromWare(ware));
				}
				if (this.TraderInfo != null)
				{
					// A space trader also lists ship cargo for sale plus fuel, coolant and missile
					// refills. Any other trader lists the local player's inventory for sale
					// instead.
					if (this.TraderInfo.SpaceTrader)
					{
						// Both cargo slot types are gathered into one sell list, with rows created
						// in sell view and no compare button.
						List<PLShipComponent> cargoComponents = new List<PLShipComponent>();
						if (PLEncounterManager.Instance.PlayerShip != null)
						{
							cargoComponents.AddRange(PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_CARGO, true));
							cargoComponents.AddRange(PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_HIDDENCARGO, true));
						}
						foreach (PLShipComponent cargoComponent in cargoComponents)
						{
							if (cargoComponent != null && this.TraderInfo != null && (!cargoComponent.Contraband || this.TraderInfo.ContrabandDealer) && !this.IsDisplayingWare(cargoComponent))
							{
								PLShopItemDisplay_Ware cargoSID = this.CreateSIDObject<PLShopItemDisplay_Ware>(this.MainScrollViewGrid.transform, true, false);
								this.AddWareHoverEventTrigger(cargoSID.IconTexture.gameObject, cargoComponent);
								this.AddWareHoverEventTrigger(cargoSID.BuySellButton.gameObject, cargoComponent);
								cargoSID.MyWare = cargoComponent;
								this.AllSIDs.Add(cargoSID);
								yield return endOfFrame;
							}
							ProcessedSIDs.Add(this.GetSIDFromWare(cargoComponent));
						}
						// The shared fuel row is added to AllSIDs only once and reactivated if a
						// previous removal hid it.
						if (!this.AllSIDs.Contains(this.FuelSID))
						{
							this.AllSIDs.Add(this.FuelSID);
							if (!this.FuelSID.RootWidget.activeSelf)
							{
								this.FuelSID.RootWidget.SetActive(true);
							}
						}
						// The fuel row is always counted as processed for a space trader, even
						// without a player ship.
						ProcessedSIDs.Add(this.FuelSID);
						if (PLEncounterManager.Instance.PlayerShip != null)
						{
							// The name shows the ship's current fuel capsule count out of 200.
							this.FuelSID.SetName(string.Concat(new string[]
							{
								"Fuel Capsules (",
								PLEncounterManager.Instance.PlayerShip.NumberOfFuelCapsules.ToString(),
								" / 200)"
							}));
						}
						if (PLServer.Instance != null && this.GetTraderInfo() != null)
						{
							// The base price is scaled by the trader's buy scalar. A base of 100
							// at 1.15 becomes 115.
							this.FuelSID.SetPrice(Mathf.RoundToInt((float)PLServer.Instance.GetFuelBasePrice() * this.GetTraderInfo().GetWareBuyPriceScalar()));
						}
						if (!this.AllSIDs.Contains(this.CoolantSID))
						{
							this.AllSIDs.Add(this.CoolantSID);
							if (!this.CoolantSID.RootWidget.activeSelf)
							{
								this.CoolantSID.RootWidget.SetActive(true);
							}
						}
						// Coolant counts as processed only when a player ship exists. Otherwise
						// the end of the pass hides it.
						if (PLEncounterManager.Instance.PlayerShip != null)
						{
							ProcessedSIDs.Add(this.CoolantSID);
							// The reactor coolant fraction is shown as a whole percent, so 0.456
							// displays as "46%".
							this.CoolantSID.SetName("Coolant (" + (PLEncounterManager.Instance.PlayerShip.ReactorCoolantLevelPercent * 100f).ToString("0") + "%)");
						}
						if (PLServer.Instance != null)
						{
							this.CoolantSID.SetPrice(Mathf.RoundToInt((float)PLServer.Instance.GetCoolantBasePrice() * this.GetTraderInfo().GetWareBuyPriceScalar()));
						}
						if (PLEncounterManager.Instance.PlayerShip != null)
						{
							// Each tracker missile on the ship gets its own refill row, keyed by
							// the missile's NetID.
							List<PLShipComponent> missileComponents = new List<PLShipComponent>();
							missileComponents.AddRange(PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_TRACKERMISSILE, false));
							foreach (PLShipComponent component in missileComponents)
							{
								PLTrackerMissile missile = component as PLTrackerMissile;
								if (missile != null)
								{
									// A new refill row is created only for a missile NetID not yet
									// in MissileSIDs. It is added to both AllSIDs and MissileSIDs.
									if (!this.IsDisplayingMissileSIDWithNetID(missile.NetID))
									{
										PLShopItemDisplay_Custom missileSID = this.CreateSIDObject<PLShopItemDisplay_Custom>(this.MainScrollViewGrid.transform, false, false);
										missileSID.Setup(missile.GetItemName(false) + " Refill", "MISSILE REFILL", missile.MissileRefillPrice, -3, new OnClickBuy(this.OnBuyMissileRefill));
										missileSID.AdditionalID = missile.NetID;
										this.AllSIDs.Add(missileSID);
										this.MissileSIDs.Add(missileSID);
										yield return endOfFrame;
									}
									// The row is fetched again so the refill price and name are
									// refreshed on every pass, for new and existing rows alike.
									PLShopItemDisplay_Custom refillSID = this.GetSIDFromMissile(missile);
									refillSID.SetPrice(Mathf.RoundToInt((float)missile.MissileRefillPrice * this.GetTraderInfo().GetWareBuyPriceScalar()));
									ProcessedSIDs.Add(refillSID);
									// The name shows the missile's SubTypeData over its
									// AmmoCapacity.
									refillSID.SetName(string.Concat(new string[]
									{
										missile.GetItemName(false),
										" Refill (",
										missile.SubTypeData.ToString(),
										"/",
										missile.AmmoCapacity.ToString(),
										")"
									}));
								}
							}
						}
					}
					else if (PLNetworkManager.Instance.LocalPlayer != null)
					{
						// The inventory is copied first because the loop may yield between frames
						// while items change.
						List<PLPawnItem> inventoryItems = new List<PLPawnItem>();
						inventoryItems.AddRange(PLNetworkManager.Instance.LocalPlayer.MyInventory.AllItems);
						foreach (PLPawnItem pawnItem in inventoryItems)
						{
							// Items of type invalid are skipped entirely and are not marked as
							// processed, so any row already shown for one is removed.
							if (pawnItem != null && pawnItem.PawnItemType != EPawnItemType.invalid)
							{
								if (this.TraderInfo != null && (!pawnItem.Contraband || this.TraderInfo.ContrabandDealer) && !this.IsDisplayingWare(pawnItem))
								{
									PLShopItemDisplay_Ware itemSID = this.CreateSIDObject<PLShopItemDisplay_Ware>(this.MainScrollViewGrid.transform, true, false);
									this.AddWareHoverEventTrigger(itemSID.IconTexture.gameObject, pawnItem);
									this.AddWareHoverEventTrigger(itemSID.BuySellButton.gameObject, pawnItem);
									itemSID.MyWare = pawnItem;
									this.AllSIDs.Add(itemSID);
									yield return endOfFrame;
								}
								ProcessedSIDs.Add(this.GetSIDFromWare(pawnItem));
							}
						}
					}
				}
				// Rows not collected this pass, or no longer valid, are scheduled for removal.
				// Surviving ware rows are recolored from their ware.
				foreach (PLShopItemDisplay sid in this.AllSIDs)
				{
					bool processed = ProcessedSIDs.Contains(sid);
					if (!sid.IsValid() || !processed)
					{
						dSIDsToRemove.Add(sid);
					}
					else if (sid.GetWare() != null)
					{
						// The icon color is copied to the level badge, name and outline, so the
						// whole row shares one tint.
						sid.IconTexture.color = PLGlobal.GetColorBGForWare(sid.GetWare());
						sid.LevelBG.color = sid.IconTexture.color;
						sid.NameLabel.color = sid.IconTexture.color;
						sid.IconTextureBG.color = sid.IconTexture.color;
					}
					if (sid.LockedIcon != null)
					{
						// The lock icon never shows for class ID 0. For other players it shows on
						// ship-component and non-ware rows while crew purchase limits are on, and
						// never on other wares.
						if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
						{
							sid.LockedIcon.enabled = false;
						}
						else if (sid.GetWare() == null || sid.GetWare().WareType == EWareType.SHIP_COMP)
						{
							sid.LockedIcon.enabled = PLServer.Instance.CrewPurchaseLimitsEnabled;
						}
						else
						{
							sid.LockedIcon.enabled = false;
						}
					}
				}
				// Fuel and coolant rows that were not processed are also hidden here, in addition
				// to being removed from AllSIDs below.
				if (!ProcessedSIDs.Contains(this.CoolantSID) && this.CoolantSID.RootWidget.activeSelf)
				{
					this.CoolantSID.RootWidget.SetActive(false);
				}
				if (!ProcessedSIDs.Contains(this.FuelSID) && this.FuelSID.RootWidget.activeSelf)
				{
					this.FuelSID.RootWidget.SetActive(false);
				}
			}
			else
			{
				// Every current row is scheduled for removal, which empties the list after the
				// shop closes.
				dSIDsToRemove.Clear();
				dSIDsToRemove.AddRange(this.AllSIDs);
			}
			// Each removed row leaves AllSIDs and, if it was a missile row, MissileSIDs as well.
			foreach (PLShopItemDisplay sidToRemove in dSIDsToRemove)
			{
				this.AllSIDs.Remove(sidToRemove);
				this.RemoveFromMissileSIDsIfMissile(sidToRemove);
				// Rows that report KeepWhenRemoved are only hidden so they can be reused. Others
				// are destroyed, one per frame.
				if (!sidToRemove.KeepWhenRemoved())
				{
					UnityEngine.Object.Destroy(sidToRemove.RootWidget.gameObject);
					yield return endOfFrame;
				}
				else
				{
					sidToRemove.RootWidget.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Taking the row out of MissileSIDs lets a refill row be created again if that missile NetID
	/// shows up later.
	/// </summary>
	private void RemoveFromMissileSIDsIfMissile(PLShopItemDisplay sid)
	{
		PLShopItemDisplay_Custom found = null;
		foreach (PLShopItemDisplay_Custom missileSID in this.MissileSIDs)
		{
			if (missileSID == sid)
			{
				found = missileSID;
			}
		}
		if (found != null)
		{
			this.MissileSIDs.Remove(found);
		}
	}

	/// <summary>
	/// Puts InternalDisplayMode back to -1, the same value SetTraderInfo sets when the trader
	/// changes.
	/// </summary>
	public void InvalidateInternalDisplayMode()
	{
		this.InternalDisplayMode = -1;
	}

	/// <summary>
	/// Closes the shop the same way as the pause input and plays the exit sound.
	/// </summary>
	public void OnClickCLOSE()
	{
		this.SetTraderInfo(null);
		PLMusic.PostEvent("play_titlemenu_ui_exit", base.gameObject);
	}

	/// <summary>
	/// Switches to buy rows; Update applies the change on its next layout pass.
	/// </summary>
	public void OnClickBUY()
	{
		this.DisplayMode = 0;
		PLMusic.PostEvent("play_sx_playermenu_click_minor", base.gameObject);
	}

	/// <summary>
	/// Switches to sell rows, which show cargo or inventory items.
	/// </summary>
	public void OnClickSELL()
	{
		this.DisplayMode = 1;
		PLMusic.PostEvent("play_sx_playermenu_click_minor", base.gameObject);
	}

	/// <summary>
	/// The three sort handlers set SortMode to 0, 1 or 2. These are the same values that
	/// shipButton4 cycles through.
	/// </summary>
	public void OnClickSORTBYNAME()
	{
		this.SortMode = 0;
		PLMusic.PostEvent("play_sx_playermenu_click_minor", base.gameObject);
	}

	public void OnClickSORTBYTYPE()
	{
		this.SortMode = 1;
		PLMusic.PostEvent("play_sx_playermenu_click_minor", base.gameObject);
	}

	public void OnClickSORTBYPRICE()
	{
		this.SortMode = 2;
		PLMusic.PostEvent("play_sx_playermenu_click_minor", base.gameObject);
	}

	/// <summary>
	/// Same match as GetSIDFromWare, reduced to whether any row shows this ware reference.
	/// </summary>
	private bool IsDisplayingWare(PLWare ware)
	{
		foreach (PLShopItemDisplay sid in this.AllSIDs)
		{
			if (sid.GetWare() == ware)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rows of the main list, owned and maintained by UpdateMainItems and sorted in Update. Their
	/// order decides their vertical position.
	/// </summary>
	public List<PLShopItemDisplay> AllSIDs = new List<PLShopItemDisplay>();

	public ScrollRect MainScrollView;

	public RectTransform MainScrollViewGrid;

	public Text ShopTitle;

	public Text ShopDescLabel;

	/// <summary>
	/// Null means the shop is closed. Update and UpdateMainItems both branch on it.
	/// </summary>
	protected PLTraderInfo TraderInfo;

	public RectTransform RootWidget;

	public Text CreditsAvailableLabel;

	public Text CreditsTotalLabel;

	/// <summary>
	/// 0 sorts by name, 1 by type, and any other value by price.
	/// </summary>
	public int SortMode;

	/// <summary>
	/// 0 shows buy rows and 1 shows sell rows.
	/// </summary>
	public int DisplayMode;

	/// <summary>
	/// Set to -1 by SetTraderInfo and InvalidateInternalDisplayMode.
	/// </summary>
	private int InternalDisplayMode = -1;

	public Button[] SortingLabels;

	public Image[] DisplayModeBGs;

	public Sprite TabMenuFill;

	public Sprite TabMenuOutline;

	public Sprite TabMenuCircle;

	public GameObject TradeMenu;

	public Text TradeCompType;

	public Text TradeChangesLeft;

	public Text TradeChangesRightA;

	public Text TradeChangesRightB;

	public Text TradeChangesRightChanges;

	public GameObject Trade_LeftRoot;

	public GameObject Trade_RightRoot;

	private SmallShopItemDisplay LeftTradeDisplay;

	/// <summary>
	/// While non-null, Update shows the trade panel instead of the list. Confirming, cancelling,
	/// pause, the tab menu and closing the shop all clear it.
	/// </summary>
	public PLWare ItemBeingTraded;

	/// <summary>
	/// One card per installed component in the traded item's slot type, in layout order.
	/// </summary>
	private List<SmallShopItemDisplay> RightTradeDisplays = new List<SmallShopItemDisplay>();

	/// <summary>
	/// The card compared against. It is chosen by default as the first card or by EventSystem
	/// selection, and cleared when its card is destroyed.
	/// </summary>
	public SmallShopItemDisplay SelectedRightDisplay;

	/// <summary>
	/// The missile refill rows, also present in AllSIDs, matched to missiles through AdditionalID.
	/// </summary>
	private List<PLShopItemDisplay_Custom> MissileSIDs = new List<PLShopItemDisplay_Custom>();

	/// <summary>
	/// Created in Start and reused. It is added to AllSIDs only while a space trader is open.
	/// </summary>
	private PLShopItemDisplay_Custom FuelSID;

	private PLShopItemDisplay_Custom CoolantSID;

	private List<PLShopItemDisplay_Custom> MissilesSID = new List<PLShopItemDisplay_Custom>();

	/// <summary>
	/// The ware whose tooltip is requested each frame. It is cleared whenever the list is hidden.
	/// </summary>
	private PLWare HoverWare;

	/// <summary>
	/// The cached sort key, row count and time let Update skip re-sorting until one of them changes
	/// or 30 seconds pass.
	/// </summary>
	private int cachedSortID = -1;

	private int cachedSortNumberOfItems = -1;

	private float cachedSortTime = -100f;

	/// <summary>
	/// Button colors for unselected and selected trade cards, rebuilt each frame in
	/// UpdateTradeMenu.
	/// </summary>
	private ColorBlock buttonColorBlock;

	private ColorBlock buttonColorBlockSelected;

	/// <summary>
	/// Scratch lists for UpdateTradeMenu, cleared and reused every frame instead of being
	/// reallocated.
	/// </summary>
	private List<PLWare> processedWares = new List<PLWare>();

	private List<SmallShopItemDisplay> ssidsToDelete = new List<SmallShopItemDisplay>();
}
