/*
 * A shop entry whose name, description, price and net ID come from Setup. Its buy action calls the
 * supplied delegate with the entry itself.
 */
using UnityEngine;

public class PLShopItemDisplay_Custom : PLShopItemDisplay
{
	/// <summary>
	/// The default -1 makes KeepWhenRemoved return true; any other value makes it false.
	/// </summary>
	public int AdditionalID = -1;

	private string Name;

	private string Desc;

	private int Price;

	private int NetID;

	private OnClickBuy Buy;

	public void Setup(string inName, string inDesc, int inPrice, int inNetID, OnClickBuy buyDelegate)
	{
		Name = inName;
		Desc = inDesc;
		Price = inPrice;
		NetID = inNetID;
		Buy = buyDelegate;
	}

	public void SetName(string inName)
	{
		Name = inName;
	}

	public override void OnClickBuy()
	{
		// Buy is assigned only in Setup, so calling this earlier throws a NullReferenceException.
		Buy(this);
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return Name;
	}

	public override int GetPrice(bool isSellView)
	{
		return Price;
	}

	public void SetPrice(int inPrice)
	{
		Price = inPrice;
	}

	public override string GetShortDesc()
	{
		return Desc;
	}

	public override int GetNetID()
	{
		return NetID;
	}

	public override bool IsValid()
	{
		return true;
	}

	public override bool KeepWhenRemoved()
	{
		return AdditionalID == -1;
	}

	/// <summary>
	/// Refreshes the labels each frame while the entry belongs to a menu and a player ship exists.
	/// The price gets group separators and " CR", and the level badge is kept hidden.
	/// </summary>
	protected override void Update()
	{
		if (MyMenu != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			NameLabel.text = GetItemName();
			InfoLabel.text = GetShortDesc();
			PriceLabel.text = GetPrice(IsSellView).ToString("N0") + " CR";
			if (LevelBG.gameObject.activeSelf)
			{
				LevelBG.gameObject.SetActive(false);
			}
		}
	}
}
