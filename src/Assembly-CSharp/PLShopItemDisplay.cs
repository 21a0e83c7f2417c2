/*
 * Base for one entry in an item shop list. It holds UI references and hover flags and defines
 * virtual hooks for name, description, price, net ID, ware, validity, keep-on-removal, buy and
 * trade, which return empty or default values here. The hover handlers keep IsOverBG set while the
 * pointer is over the buy button or the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLShopItemDisplay : MonoBehaviour
{
	public PLItemShopMenu MyMenu;

	public Text NameLabel;

	public Text InfoLabel;

	public Text PriceLabel;

	public Image BGTexture;

	public GameObject RootWidget;

	public RawImage IconTexture;

	public Button BuySellButton;

	public Image IconTextureBG;

	public Image BuySellButtonBG;

	public Text BuySellButtonLabel;

	public Button TradeButton;

	public Image TradeButtonBG;

	public Text TradeButtonLabel;

	public Image LevelBG;

	public Text Level;

	public Image LockedIcon;

	protected bool IsOverBG;

	protected bool IsOverIcon;

	protected bool IsOverBuy;

	public bool IsSellView;

	public virtual void OnClickBuy()
	{
	}

	public virtual void OnTradeWare()
	{
	}

	public void OnHoverOverBuy()
	{
		IsOverBuy = true;
		IsOverBG = true;
	}

	/// <summary>
	/// Clears only if this handler set the flag, so a stray hover-out does not clear a background
	/// highlight set by another element.
	/// </summary>
	public void OnHoverOutBuy()
	{
		if (IsOverBuy)
		{
			IsOverBuy = false;
			IsOverBG = false;
		}
	}

	public void OnHoverOverSwap()
	{
	}

	public void OnHoverOutSwap()
	{
	}

	public void OnHoverOverIcon()
	{
		IsOverIcon = true;
		IsOverBG = true;
	}

	public void OnHoverOutIcon()
	{
		if (IsOverIcon)
		{
			IsOverIcon = false;
			IsOverBG = false;
		}
	}

	public void OnHoverOverBG()
	{
		IsOverBG = true;
	}

	/// <summary>
	/// Leaving the background does not clear the highlight while the buy flag is still set.
	/// </summary>
	public void OnHoverOutBG()
	{
		if (!IsOverBuy)
		{
			IsOverBG = false;
		}
	}

	private void Start()
	{
	}

	/// <summary>
	/// The net ID is ignored; this only calls OnClickBuy.
	/// </summary>
	public void AttemptSellOrBuy(int inNetID)
	{
		OnClickBuy();
	}

	protected virtual void Update()
	{
	}

	public virtual string GetItemName(bool skipLocalization = false)
	{
		return "";
	}

	public virtual string GetShortDesc()
	{
		return "";
	}

	public virtual int GetPrice(bool isSellView)
	{
		return 0;
	}

	public virtual int GetNetID()
	{
		return 0;
	}

	public virtual PLWare GetWare()
	{
		return null;
	}

	/// <summary>
	/// The base entry reports itself invalid until a subclass overrides this.
	/// </summary>
	public virtual bool IsValid()
	{
		return false;
	}

	public virtual bool KeepWhenRemoved()
	{
		return false;
	}
}
