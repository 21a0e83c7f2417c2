/*
 * Base for tradable wares: it holds name, description, type, flags, base market price and network
 * ID, and exposes virtual display hooks that return empty strings unless a subclass overrides
 * them. Flags and numbers live in ObscuredBool and ObscuredInt fields and are converted by casts
 * at the property boundary. CreateFromHash rebuilds a ware from a type code and hash by delegating
 * to the pawn-item or ship-component factory. GetScaledMarketPrice derives buy and sell prices
 * from the base price, adjusted while the shop-strike chaos event is active.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLWare
{
	public int Unstable_JumpCounter
	{
		get
		{
			return (int)m_Unstable_JumpCounter;
		}
		set
		{
			m_Unstable_JumpCounter = value;
		}
	}

	public bool Unstable
	{
		get
		{
			return m_Unstable;
		}
		set
		{
			m_Unstable = value;
		}
	}

	public int NetID
	{
		get
		{
			return (int)m_NetID;
		}
		set
		{
			m_NetID = value;
		}
	}

	protected EWareType m_WareType;

	protected string m_Name = "";

	protected string m_Desc = "";

	protected Texture2D m_IconTexture;

	private ObscuredBool m_Experimental = false;

	private ObscuredBool m_Contraband = false;

	private ObscuredBool m_ImportantItem = false;

	protected ObscuredInt m_MarketPrice;

	protected ObscuredInt m_NetID;

	private ObscuredInt m_Unstable_JumpCounter;

	private ObscuredBool m_Unstable = false;

	public virtual string GetAdditionalLineLeft()
	{
		return "";
	}

	public virtual string GetAdditionalLineRight()
	{
		return "";
	}

	public virtual string GetExtraLineLeft()
	{
		return "";
	}

	public virtual string GetExtraLineRight()
	{
		return "";
	}

	public virtual string GetStatLineLeft()
	{
		return "";
	}

	public virtual string GetStatLineRight()
	{
		return "";
	}

	public EWareType WareType
	{
		get
		{
			return m_WareType;
		}
		set
		{
			m_WareType = value;
		}
	}

	public virtual string Desc
	{
		get
		{
			return m_Desc;
		}
		set
		{
			m_Desc = value;
		}
	}

	public virtual string GetLevel()
	{
		return "";
	}

	/// <summary>
	/// Falls back to GetLevel unless a subclass formats the level differently.
	/// </summary>
	public virtual string GetLevelForDisplay()
	{
		return GetLevel();
	}

	public virtual string Name
	{
		get
		{
			return m_Name;
		}
		set
		{
			m_Name = value;
		}
	}

	public bool Experimental
	{
		get
		{
			return m_Experimental;
		}
		set
		{
			m_Experimental = value;
		}
	}

	public bool Contraband
	{
		get
		{
			return m_Contraband;
		}
		set
		{
			m_Contraband = value;
		}
	}

	public bool ImportantItem
	{
		get
		{
			return m_ImportantItem;
		}
		set
		{
			m_ImportantItem = value;
		}
	}

	public virtual string GetItemName(bool skipLocalization = false)
	{
		// skipLocalization is passed straight to PLLocalize.Localize.
		return PLLocalize.Localize(m_Name, skipLocalization);
	}

	public virtual uint getHash()
	{
		return 0u;
	}

	public virtual string GetShortDesc()
	{
		return Desc;
	}

	public Texture2D IconTexture()
	{
		// The icon is loaded lazily once and cached; if the load yields null, the load is retried
		// on the next call.
		if (m_IconTexture == null)
		{
			m_IconTexture = (Texture2D)Resources.Load("defaultShipCompIcon");
		}
		return m_IconTexture;
	}

	public static PLWare CreateFromHash(int inWareType, int inHash)
	{
		// Type codes other than the two handled return null, so callers must check the result.
		switch ((EWareType)inWareType)
		{
		case EWareType.PAWN_ITEM:
			return PLPawnItem.CreatePawnItemFromHash(inHash);
		case EWareType.SHIP_COMP:
			return PLShipComponent.CreateShipComponentFromHash(inHash, null);
		default:
			return null;
		}
	}

	/// <summary>
	/// Sell prices are 0.5× base (0.3× during a shop strike) and buy prices 1.2× (1.4×), rounded
	/// with Mathf.RoundToInt. Base 100 gives sell 50/30 and buy 120/140; base 5 sells for 2, since
	/// 2.5 rounds to even. With no PLServer instance, no strike applies.
	/// </summary>
	public virtual int GetScaledMarketPrice(bool inIsSellPrice)
	{
		bool shopStrike = false;
		if (PLServer.Instance != null)
		{
			shopStrike = PLServer.Instance.IsChaosEventActive(EChaosEvent.E_SHOP_STRIKE);
		}
		if (inIsSellPrice)
		{
			if (shopStrike)
			{
				return Mathf.RoundToInt((int)m_MarketPrice * 0.3f);
			}
			return Mathf.RoundToInt((int)m_MarketPrice * 0.5f);
		}
		if (shopStrike)
		{
			return Mathf.RoundToInt((int)m_MarketPrice * 1.4f);
		}
		return Mathf.RoundToInt((int)m_MarketPrice * 1.2f);
	}
}
