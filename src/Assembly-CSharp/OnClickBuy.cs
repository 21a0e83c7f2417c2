// Desc: What a PLShopItemDisplay_Custom runs when its buy button is clicked (e.g. the shop's fuel, coolant, missile refill).
public delegate void OnClickBuy(PLShopItemDisplay_Custom inSID);
