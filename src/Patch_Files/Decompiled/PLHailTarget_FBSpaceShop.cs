/*
 * Presents a shop contact with fixed localized text, offering a browse choice for MyShop and a
 * choice that opens the component install tab.
 */
using UnityEngine;

public class PLHailTarget_FBSpaceShop : PLHailTarget
{
	public override string GetCurrentDialogueText()
	{
		return PLLocalize.Localize("GOODS FOR SALE. PURCHASE YES", false);
	}

	public override void Start()
	{
		base.Start();
		this.m_AllChoices.Add(new PLHailChoice_SimpleCustom(PLLocalize.Localize("Browse Goods", false), new PLHailChoiceDelegate(this.OnSelectBrowseGoods)));
		this.m_AllChoices.Add(new PLHailChoice_SimpleCustom(PLLocalize.Localize("Install Ship Components", false), new PLHailChoiceDelegate(this.OnSelectInstallComp)));
	}

	private void OnSelectInstallComp(bool authority, bool local)
	{
		// Only the local selector's UI changes, and it needs a player ship first.
		if (PLEncounterManager.Instance.PlayerShip != null && local)
		{
			PLTabMenu.Instance.TabMenuActive = true;
			PLTabMenu.Instance.CurrentTabIndex = 1;
		}
	}

	private void OnSelectBrowseGoods(bool authority, bool local)
	{
		// The browse choice does nothing when the tab menu or the item shop menu is missing.
		if (PLTabMenu.Instance != null && PLTabMenu.Instance.ItemShopMenu != null && local)
		{
			PLTabMenu.Instance.ItemShopMenu.SetTraderInfo(this.MyShop);
		}
	}

	public PLShop MyShop;
}
