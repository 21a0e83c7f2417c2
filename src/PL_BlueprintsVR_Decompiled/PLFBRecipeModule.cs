/*
 * Holds one biscuit recipe as a ship component. The constructor switches on the recipe type and
 * fills in the name, description, icon path, price, the food type produced, the cook duration and
 * the cook-timing window values. Any value a case leaves unset keeps its field initializer. The
 * getters expose these values to callers. GetFoodSupplyCost can halve the stored cost.
 * CreateRecipeFromHash rebuilds a module from a stored subtype, level and subtype data, and remaps
 * one subtype number before the cast.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLFBRecipeModule : PLShipComponent
{
	/// <summary>
	/// Field initializers run before this body, so a case that skips a timing field or
	/// FoodSupplyCost keeps the defaults. Those defaults are a midpoint of 0.66, a perfect offset
	/// of 0.04, a cooked offset of 0.1 and a cost of 10. Every case returns at once, and any enum
	/// value not listed falls to the classic recipe in default.
	/// </summary>
	public PLFBRecipeModule(FBRecipe inType, int inLevel = 0, short inSubTypeData = 0) : base(ESlotType.E_COMP_FB_RECIPE)
	{
		base.SubType = (int)inType;
		this.SubTypeData = inSubTypeData;
		this.Level = inLevel;
		// This texture is the same for every recipe. The per-recipe icon is only stored as
		// IconResourcePath, and callers load it.
		this.m_IconTexture = (Resources.Load("Icons/BiscuitRecipe") as Texture2D);
		switch (inType)
		{
		case FBRecipe.E_EMERGENCY:
			this.Name = "Emergency Biscuit Recipe";
			this.Desc = "Module for producing emergency biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_Emergency";
			this.m_MarketPrice = 1200;
			this.BiscuitTypeToProduce = EFoodType.EMERGENCY_BISCUIT;
			this.CookDurationMs = 2500;
			this.CookedMaxTimingOffset = 0.12f;
			this.CookedTimingOffsetMidpoint = 0.5f;
			return;
		case FBRecipe.E_HEALTHY:
			this.Name = "Healthy Biscuit Recipe";
			this.Desc = "Module for producing healthy biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_Healthy";
			this.m_MarketPrice = 1200;
			this.BiscuitTypeToProduce = EFoodType.HEALTH_REGEN_BISCUIT;
			this.CookDurationMs = 3000;
			this.CookedMaxTimingOffset = 0.1f;
			this.CookedTimingOffsetMidpoint = 0.8f;
			this.FoodSupplyCost = 15;
			return;
		case FBRecipe.E_ACCURACY:
			this.Name = "Carrot Cake Biscuit Recipe";
			this.Desc = "Module for producing carrot cake biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_CarrotCake";
			this.m_MarketPrice = 1200;
			this.BiscuitTypeToProduce = EFoodType.ACCURACY_BISCUIT;
			this.CookDurationMs = 2000;
			this.CookedTimingOffsetMidpoint = 0.5f;
			// Carrot cake sets only the midpoint. The perfect offset stays 0.04, the cooked offset
			// stays 0.1 and the cost stays 10.
			return;
		case FBRecipe.E_HEARTY:
			this.Name = "Hearty Biscuit Recipe";
			this.Desc = "Module for producing hearty biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_Hearty";
			this.m_MarketPrice = 1200;
			this.BiscuitTypeToProduce = EFoodType.HEARTY_BISCUIT;
			this.CookDurationMs = 2400;
			// Hearty leaves CookedTimingOffsetMidpoint at its 0.66 default.
			this.PerfectlyCookedMaxTimingOffset = 0.05f;
			this.CookedMaxTimingOffset = 0.12f;
			this.FoodSupplyCost = 20;
			return;
		case FBRecipe.E_WHOLE_WHEAT:
			this.Name = "Whole Wheat Biscuit Recipe";
			this.Desc = "Module for producing whole wheat biscuits.";
			// No IconResourcePath is assigned here, so this recipe keeps the field's initial
			// value. The grenade damage case does the same.
			this.m_MarketPrice = 1200;
			this.BiscuitTypeToProduce = EFoodType.OVERSIZED_BISCUIT;
			this.CookDurationMs = 2000;
			this.CookedTimingOffsetMidpoint = 0.7f;
			return;
		case FBRecipe.E_HEALBERRY_CRUMBLE:
			this.Name = "Healberry Crumbly Biscuit Recipe";
			this.Desc = "Module for producing healberry crumbly biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_HealBerryCrumbly";
			this.m_MarketPrice = 1800;
			this.BiscuitTypeToProduce = EFoodType.HEALBERRY_CRUMBLE_BISCUIT;
			this.CookDurationMs = 3000;
			this.CookedTimingOffsetMidpoint = 0.8f;
			this.CookedMaxTimingOffset = 0.1f;
			this.FoodSupplyCost = 20;
			return;
		case FBRecipe.E_SUGAR:
			this.Name = "Sugar Biscuit Recipe";
			this.Desc = "Module for producing sugar biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_Sugar";
			this.m_MarketPrice = 1800;
			this.BiscuitTypeToProduce = EFoodType.SUGAR_BISCUIT;
			// Sugar sets no timing values, so it uses all three defaults: 0.66, 0.04 and 0.1.
			this.CookDurationMs = 6000;
			this.FoodSupplyCost = 15;
			return;
		case FBRecipe.E_GARLIC:
			this.Name = "Garlic Biscuit Recipe";
			this.Desc = "Module for producing garlic biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_Garlic";
			this.m_MarketPrice = 1800;
			this.BiscuitTypeToProduce = EFoodType.GARLIC_BISCUIT;
			this.CookDurationMs = 6000;
			this.CookedTimingOffsetMidpoint = 0.5f;
			this.CookedMaxTimingOffset = 0.1f;
			this.FoodSupplyCost = 15;
			return;
		case FBRecipe.E_FROZEN:
			this.Name = "Frozen Biscuit Recipe";
			this.Desc = "Module for producing frozen biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_Frozen";
			this.m_MarketPrice = 1800;
			this.BiscuitTypeToProduce = EFoodType.FROZEN_BISCUIT;
			this.CookDurationMs = 3000;
			this.CookedTimingOffsetMidpoint = 0.33f;
			this.CookedMaxTimingOffset = 0.1f;
			this.PerfectlyCookedMaxTimingOffset = 0.1f;
			this.FoodSupplyCost = 15;
			return;
		case FBRecipe.E_SPICY:
			this.Name = "Spicy Biscuit Recipe";
			this.Desc = "Module for producing spicy biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_Spicy";
			this.m_MarketPrice = 1800;
			this.BiscuitTypeToProduce = EFoodType.SPICY_BISCUIT;
			this.CookDurationMs = 2000;
			this.CookedTimingOffsetMidpoint = 0.33f;
			this.CookedMaxTimingOffset = 0.1f;
			this.PerfectlyCookedMaxTimingOffset = 0.02f;
			this.FoodSupplyCost = 15;
			return;
		case FBRecipe.E_SPICY_CRUMBLE:
			this.Name = "Spicy Crumbly Biscuit Recipe";
			this.Desc = "Module for producing spicy crumbly biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_SpicyCrumbly";
			this.m_MarketPrice = 1800;
			this.BiscuitTypeToProduce = EFoodType.SPICY_CRUMBLE_BISCUIT;
			this.CookDurationMs = 2000;
			this.CookedTimingOffsetMidpoint = 0.4f;
			this.CookedMaxTimingOffset = 0.1f;
			this.PerfectlyCookedMaxTimingOffset = 0.02f;
			this.FoodSupplyCost = 20;
			return;
		case FBRecipe.E_GRENADE_DMG:
			this.Name = "Grenade Damage Biscuit Recipe";
			this.Desc = "Module for producing grenade damage biscuits.";
			this.m_MarketPrice = 1800;
			this.BiscuitTypeToProduce = EFoodType.GRENADE_DAMAGE_BISCUIT;
			this.CookDurationMs = 2000;
			this.CookedTimingOffsetMidpoint = 0.4f;
			this.CookedMaxTimingOffset = 0.1f;
			this.PerfectlyCookedMaxTimingOffset = 0.02f;
			this.FoodSupplyCost = 20;
			return;
		case FBRecipe.E_MOLTEN:
			this.Name = "Molten Biscuit Recipe";
			this.Desc = "Module for producing molten biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_Molten";
			this.m_MarketPrice = 1800;
			this.BiscuitTypeToProduce = EFoodType.MOLTEN_BISCUIT;
			this.CookDurationMs = 4000;
			this.CookedTimingOffsetMidpoint = 0.9f;
			this.CookedMaxTimingOffset = 0.05f;
			this.PerfectlyCookedMaxTimingOffset = 0.02f;
			this.FoodSupplyCost = 20;
			return;
		case FBRecipe.E_REVIVE:
			this.Name = "Long Life Biscuit Recipe";
			this.Desc = "Module for producing long life biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_LongLife";
			this.m_MarketPrice = 1800;
			this.BiscuitTypeToProduce = EFoodType.REVIVAL_BISCUIT;
			this.CookDurationMs = 2600;
			this.CookedTimingOffsetMidpoint = 0.8f;
			this.CookedMaxTimingOffset = 0.09f;
			this.PerfectlyCookedMaxTimingOffset = 0.05f;
			return;
		case FBRecipe.E_FUNKY:
			this.Name = "Funky Biscuit Recipe";
			this.Desc = "Module for producing funky biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_Funky";
			this.m_MarketPrice = 1800;
			this.BiscuitTypeToProduce = EFoodType.FUNKY_BISCUIT;
			this.CookDurationMs = 2200;
			this.CookedTimingOffsetMidpoint = 0.65f;
			this.CookedMaxTimingOffset = 0.1f;
			this.PerfectlyCookedMaxTimingOffset = 0.05f;
			return;
		case FBRecipe.E_LUCKY:
			this.Name = "Lucky Biscuit Recipe";
			this.Desc = "Module for producing lucky biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_Lucky";
			this.m_MarketPrice = 1800;
			this.BiscuitTypeToProduce = EFoodType.LUCKY_BISCUIT;
			this.CookDurationMs = 2200;
			this.CookedTimingOffsetMidpoint = 0.5f;
			this.CookedMaxTimingOffset = 0.3f;
			this.PerfectlyCookedMaxTimingOffset = 0.1f;
			this.FoodSupplyCost = 20;
			return;
		default:
			this.Name = "Classic Biscuit Recipe";
			this.Desc = "Module for producing classic biscuits.";
			this.IconResourcePath = "BiscuitIcons/Icon_Classic";
			// Classic is the fallback for unmatched types, and it is the only recipe priced at
			// 600.
			this.m_MarketPrice = 600;
			this.BiscuitTypeToProduce = EFoodType.CLASSIC_BISC;
			this.CookDurationMs = 2000;
			return;
		}
	}

	public EFoodType GetBiscuitTypeToProduce()
	{
		return this.BiscuitTypeToProduce;
	}

	public int GetCookDurationMs()
	{
		return this.CookDurationMs;
	}

	/// <summary>
	/// The cost is halved only when all of these hold: the discount flag is true, the component's
	/// ShipStats and Ship exist, that ship is the player ship, and the server reports fragment 6
	/// collected. Pass false to always get the undiscounted cost. Mathf.RoundToInt rounds .5 to the
	/// even number, so a cost of 15 gives 7.5 and then 8, and 20 gives 10.
	/// </summary>
	public int GetFoodSupplyCost(bool allowFragmentDiscount = true)
	{
		if (allowFragmentDiscount && this.ShipStats != null && this.ShipStats.Ship != null && this.ShipStats.Ship.GetIsPlayerShip() && PLServer.Instance != null && PLServer.Instance.IsFragmentCollected(6))
		{
			return Mathf.RoundToInt((float)this.FoodSupplyCost * 0.5f);
		}
		return this.FoodSupplyCost;
	}

	public float GetCookedTimingOffsetMidpoint()
	{
		return this.CookedTimingOffsetMidpoint;
	}

	public float GetPerfectlyCookedMaxTimingOffset()
	{
		return this.PerfectlyCookedMaxTimingOffset;
	}

	public float GetCookedMaxTimingOffset()
	{
		return this.CookedMaxTimingOffset;
	}

	public override string GetExtraLineLeft()
	{
		return "";
	}

	public override string GetExtraLineRight()
	{
		return "";
	}

	/// <summary>
	/// Subtype 12 is read as 14 before the cast, and all other values are cast unchanged. A number
	/// with no matching case still yields a classic recipe through the constructor's default.
	/// </summary>
	public static PLShipComponent CreateRecipeFromHash(int inSubType, int inLevel, short inSubTypeData)
	{
		if (inSubType == 12)
		{
			inSubType = 14;
		}
		return new PLFBRecipeModule((FBRecipe)inSubType, inLevel, inSubTypeData);
	}

	/// <summary>
	/// This is set in every constructor branch and is never changed afterwards.
	/// </summary>
	private EFoodType BiscuitTypeToProduce;

	private int CookDurationMs;

	/// <summary>
	/// These four initializers are the fallbacks for recipes whose case does not assign the field.
	/// </summary>
	private float CookedTimingOffsetMidpoint = 0.66f;

	private float PerfectlyCookedMaxTimingOffset = 0.04f;

	private float CookedMaxTimingOffset = 0.1f;

	private int FoodSupplyCost = 10;

	/// <summary>
	/// This is public so callers can load the per-recipe icon. Two recipes never assign it.
	/// </summary>
	public string IconResourcePath = "";
}
