/*
 * Ammo clip pickup sold at a fixed price that cannot be equipped. Its stored English name is
 * localized for display, and it uses the ammo clip prefab as its visual.
 */
using UnityEngine;

public class PLPawnItem_AmmoClip : PLPawnItem
{
	public PLPawnItem_AmmoClip() : base(EPawnItemType.E_AMMO_CLIP)
	{
		this.Name = "Ammo Clip";
		this.Desc = "Refills your currently equipped handheld item to full ammo.";
		this.m_MarketPrice = 80;
		this.CanBeEquipped = false;
	}

	public override string GetItemName(bool skipLocalization)
	{
		return PLLocalize.Localize(this.Name, skipLocalization);
	}

	public override GameObject GetVisualPrefab()
	{
		return PLGlobal.Instance.AmmoClipPrefab;
	}
}
