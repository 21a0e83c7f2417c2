/*
 * Trading menu bound to one shop: it keeps the shop it was built with and passes start, update and
 * draw straight to the base trading menu.
 */
using UnityEngine;

public class PLShopMenu : PLTradingMenu
{
	public PLShopMenu(PLShop inShop) : base(inShop)
	{
		this.MyShop = inShop;
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
	}

	public override void Update()
	{
		base.Update();
	}

	public override void Draw(bool inputEnabled = true)
	{
		base.Draw(inputEnabled);
	}

	private PLShop MyShop;
}
