// Desc: What the trading menu runs when a component's buy/sell button is clicked, with the price shown on it.
public delegate void OnClickActionBtn(PLShipComponent inComp, int inPrice);
