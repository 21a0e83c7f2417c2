/*
 * Presents a shop contact with fixed text and two choices: one opens the item shop for MyShop, and
 * the other opens the tab menu for installing components.
 */
using UnityEngine;

public class PLHailTarget_CustomGeneralShop : PLHailTarget
{
	public override string GetCurrentDialogueText()
	{
		return PLDialogueActorInstance.AddNewLinesToText(PLLocalize.Localize(this.DisplayText, false), false, 70, true);
	}

	public override void Start()
	{
		base.Start();
		this.m_AllChoices.Add(new PLHailChoice_SimpleCustom(PLLocalize.Localize("Browse Goods", false), new PLHailChoiceDelegate(this.OnSelectBrowseGoods)));
		this.m_AllChoices.Add(new PLHailChoice_SimpleCustom(PLLocalize.Localize("Install Ship Components", false), new PLHailChoiceDelegate(this.OnSelectInstallComp)));
	}

	private void OnSelectInstallComp(bool authority, bool local)
	{
		// Only the local selector's UI reacts, and it needs a player ship; this switches the tab
		// menu to tab index 1.
		if (PLEncounterManager.Instance.PlayerShip != null && local)
		{
			PLTabMenu.Instance.TabMenuActive = true;
			PLTabMenu.Instance.CurrentTabIndex = 1;
		}
	}

	private void OnSelectBrowseGoods(bool authority, bool local)
	{
		// A missing tab menu or item shop menu makes this a no-op instead of throwing.
		if (PLTabMenu.Instance != null && PLTabMenu.Instance.ItemShopMenu != null && local)
		{
			PLTabMenu.Instance.ItemShopMenu.SetTraderInfo(this.MyShop);
		}
	}

	public PLShop MyShop;

	public string DisplayText = "GOODS FOR SALE. PURCHASE YES";
}
