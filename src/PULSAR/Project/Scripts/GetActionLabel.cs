// Desc: Gives the trading menu the label (the price) of a component's buy/sell button.
public delegate string GetActionLabel(PLShipComponent inComp);
