/*
 * Presents a shop contact showing OpeningLine, with one choice that opens MyShop in the item shop
 * for the local selector only.
 */
using UnityEngine;

public class PLHailTarget_ExoticShop : PLHailTarget
{
	public override string GetCurrentDialogueText()
	{
		return PLLocalize.Localize(this.OpeningLine, false);
	}

	public override void Start()
	{
		base.Start();
		this.m_AllChoices.Add(new PLHailChoice_SimpleCustom(PLLocalize.Localize("Browse Exotic Goods", false), new PLHailChoiceDelegate(this.OnSelectBrowseGoods)));
	}

	private void OnSelectBrowseGoods(bool authority, bool local)
	{
		if (local)
		{
			PLTabMenu.Instance.ItemShopMenu.SetTraderInfo(this.MyShop);
		}
	}

	public string OpeningLine;

	public PLShop MyShop;
}
