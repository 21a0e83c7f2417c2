/*
 * Defines a food or drink inventory item. The constructor turns a food type into a description,
 * heal amount, biscuit-madness amount, alcohol content and an Eat or Drink action, then derives a
 * market price from those numbers. The display overrides read the same fields to build the item's
 * name, stat columns, cooked-level line and visual prefab. When the owning pawn performs Eat or
 * Drink, OnAction applies healing, alcohol and madness, removes the item from its inventory, and
 * for special biscuits starts or extends a timed status effect scaled by the item's cooked level.
 * GetStatLineRight rewrites HealAmt for one subtype, so the amount OnAction later applies can
 * depend on an earlier display call.
 */
using System;
using UnityEngine;

public class PLPawnItem_Food : PLPawnItem
{
	/// <summary>
	/// Health added on consumption. Negative values, such as -80 for BAR_CUP_1 or -25 for
	/// MOLTEN_BISCUIT, subtract health instead. The value also feeds the constructor's price
	/// formula, and GetStatLineRight may rewrite its sign for one subtype.
	/// </summary>
	public float HealAmt = 20f;

	/// <summary>
	/// Fraction of alcohol. It shows as a whole percent in the stat columns (0.4 shows "40%") and
	/// is doubled into the player's BAC on Drink. Values of 0.01 or below hide the Alcohol row
	/// entirely.
	/// </summary>
	private float AlcoholContent;

	/// <summary>
	/// Added to the pawn's BiscuitMadnessAmt when the item is consumed. The constructor's price
	/// formula counts each 0.01 of it as one price unit.
	/// </summary>
	private float FBMadnessAmt;

	/// <summary>
	/// Selects the Drink action instead of Eat. It also suppresses the cooked-level line in
	/// GetExtraLineRight.
	/// </summary>
	private bool isDrink;

	public PLPawnItem_Food(EFoodType inType)
		: base(EPawnItemType.E_FOOD)
	{
		// SubType has to be assigned before the switch below, because the switch reads it back as
		// the food type.
		base.SubType = (int)inType;
		// Baseline heal amount. The cases below overwrite it only for types that differ, so types
		// like DEHY_SANDWICH and SPACE_APPLE heal 20.
		HealAmt = 20f;
		CanBeEquipped = false;
		Weight = 0.2f;
		PriceBasedOnLevel = false;
		// Each case sets the description plus any non-default heal, madness, drink flag, alcohol
		// or price. Fields a case leaves alone keep a heal of 20, zero madness, zero alcohol and
		// the Eat action.
		switch ((EFoodType)SubType)
		{
		case EFoodType.DEHY_SANDWICH:
			Desc = "Exactly as it sounds. A dehydrated sandwich.";
			break;
		case EFoodType.JERKY_STICK:
			Desc = "Chewy and substantial. It’s difficult to tell where the meat came from.";
			break;
		case EFoodType.JERKY_STICK_COLLECTION:
			Desc = "Someone took four zesty jerky sticks and lumped them together for even greater effect. Chewy and substantial. It’s difficult to tell where the meat came from.";
			HealAmt = 80f;
			break;
		case EFoodType.CU_RATIONS_CAN:
			Desc = "Standard ration package often used to supply the Colonial Union Fleet. Contains all the necessary nutrients for a crew on a long voyage across the galaxy.";
			HealAmt = 25f;
			break;
		case EFoodType.CU_RATIONS_EMERGENCY:
			Desc = "Ration package often used to supply the Colonial Union Fleet. Its condensed contents were designed specifically for use in emergency situations.";
			HealAmt = 30f;
			break;
		case EFoodType.WD_RATIONS:
			Desc = "Tasteless rations produced by the W.D. Corporation. Can last for centuries in storage without expiring.";
			HealAmt = 35f;
			break;
		case EFoodType.SAND_SHARK_FILET:
			Desc = "Fillet from the sandshark creature native to certain desert planets. It is heavily marinated to tenderize the meat and reduce its natural pungent flavor.";
			HealAmt = 30f;
			break;
		case EFoodType.NUTRIENT_PACKET:
			Desc = "Powdered supplement that contains high amounts of protein.";
			HealAmt = 30f;
			break;
		case EFoodType.SPACE_APPLE:
			Desc = "Grown to be a cubic shape for maximum storage efficiency.";
			break;
		case EFoodType.CLASSIC_BISC:
			Desc = "The Fluffy Biscuit Company’s signature biscuit. Fills you with a fluffy feeling when eaten.";
			FBMadnessAmt = 0.15f;
			break;
		case EFoodType.PERFECT_BISC:
			Desc = "Produced from the Fluffy Biscuit Company’s top-secret perfect biscuit formula. It has an ideal texture and a secret blend of flavor additives to please even the pickiest of palates.";
			FBMadnessAmt = 0.2f;
			HealAmt = 15f;
			break;
		case EFoodType.CANDY_PACK:
			Desc = "Contains no nutrients. Stick to your vegetable rations. ";
			HealAmt = 15f;
			break;
		case EFoodType.BAR_CUP_1:
			Desc = "A strong greasy drink. Large enough doses are said to be lethal. Many crewmen try to prove their grit by drinking an entire cup. Most fail.";
			// This is the only drink with a negative heal. The Mathf.Abs in the price formula
			// turns its -160 into a price of 160.
			HealAmt = -80f;
			isDrink = true;
			AlcoholContent = 0.4f;
			break;
		case EFoodType.BAR_CUP_2:
			Desc = "A common drink at space ports and planetary stations. A cheap solution for crews to forget about their troubles for a short time.";
			HealAmt = 15f;
			isDrink = true;
			AlcoholContent = 0.07f;
			break;
		case EFoodType.BAR_CUP_3:
			Desc = "Reproduction of a traditional Sylvassi beverage. It has a bitter flavor. In recent years, Sylvassi brew has become an unexpectedly popular drink among humans.";
			HealAmt = 30f;
			isDrink = true;
			AlcoholContent = 0.12f;
			break;
		case EFoodType.BALMY_GLOOM:
			Desc = "A rare and acidic fruit that grows only in specific environments. Often used to produce expensive wines.";
			HealAmt = 25f;
			// This fixed price survives because the check after the switch skips the derived price
			// for BALMY_GLOOM only.
			m_MarketPrice = 1500;
			break;
		case EFoodType.BOTTLED_SYLVASSI_BREW:
			Desc = "Bottled reproduction of a traditional Sylvassi beverage. It has a bitter flavor. In recent years, Sylvassi brew has become an unexpectedly popular drink among humans.";
			HealAmt = 40f;
			isDrink = true;
			AlcoholContent = 0.12f;
			break;
		case EFoodType.FUNGAL_SPORE_POD:
			Desc = "A glowing egg-shaped pod filled with spores. It feels solid enough.";
			HealAmt = 25f;
			break;
		case EFoodType.BAR_CUP_4:
			Desc = "A unique blend of spices and spirits created by Bram Hully. Often believed to be the biggest reason Gentlemen return to the Estate.";
			HealAmt = 10f;
			isDrink = true;
			AlcoholContent = 0.4f;
			break;
		case EFoodType.BAR_CUP_5:
			Desc = "A sour wine made from the balmy gloom fruit. It’s an acquired taste.";
			HealAmt = 12f;
			isDrink = true;
			AlcoholContent = 0.2f;
			break;
		case EFoodType.BAR_CUP_6:
			Desc = "A sweet drink originally made for children that is sometimes given to new crewmen as a joke. Served warm.";
			HealAmt = 25f;
			isDrink = true;
			AlcoholContent = 0f;
			break;
		case EFoodType.BAR_CUP_7:
			Desc = "An ice cold drink served in a temperature stabilizing container.";
			HealAmt = 5f;
			isDrink = true;
			AlcoholContent = 0.1f;
			break;
		case EFoodType.ANT_MEAT:
			Desc = "A hearty chunk of drone meat. Best served roasted. Just don't eat the exoskeleton.";
			HealAmt = 35f;
			break;
		case EFoodType.REVIVAL_BISCUIT:
			Desc = "A special biscuit that will prevent lethal damage once in the next 5 minutes. It is rumored that eating a long life biscuit every day could be the secret to immortality.";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.OXYGEN_BISCUIT:
			Desc = "Allows the player to hold their breath for longer";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.EMERGENCY_BISCUIT:
			Desc = "A special biscuit that increases fire resistance and decreases damage in no oxygen environments for 2 minutes. Its benefits outweigh its bland flavor.";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.STAMINA_BISCUIT:
			Desc = "A special biscuit that increases stamina regeneration for 2 minutes. It has an invigorating flavor.";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.HEARTY_BISCUIT:
			Desc = "A special biscuit that increases armor for 2 minutes. It’s very dense and crunchy.";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.HEALTH_REGEN_BISCUIT:
			Desc = "A special biscuit that increases maximum health and adds a small amount of health regeneration for 2 minutes. This biscuit is low sodium and packed with nutritious vegetables.";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.ACCURACY_BISCUIT:
			Desc = "A special biscuit that increases handheld weapon accuracy for 2 minutes. After years of debate, it’s now considered cheating to eat a carrot cake biscuit in combat-oriented competitions.";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.OVERSIZED_BISCUIT:
			Desc = "Increased armor at the cost of decreased movement speed for 5 minutes";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.HEALBERRY_CRUMBLE_BISCUIT:
			Desc = "A special biscuit that heals nearby crewmates over time for 5 minutes. It has a fruity flavor.";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.GARLIC_BISCUIT:
			Desc = "A special biscuit that causes damage dealt to enemies to slightly heal you for 2 minutes. The garlic packs quite a punch. Don’t stand too close to your crewmates when you talk to them.";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.FROZEN_BISCUIT:
			Desc = "A special biscuit that causes handheld weapons to cool down faster for 2 minutes. When eaten, it makes your hands feel quite cold.";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.GRENADE_DAMAGE_BISCUIT:
			Desc = "Increased grenade damage by 25% for 2 minutes";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.FUNKY_BISCUIT:
			Desc = "A special biscuit that has a random effect and a flavor that can be described only as funky.";
			FBMadnessAmt = 0.35f;
			HealAmt = 25f;
			break;
		case EFoodType.LUCKY_BISCUIT:
			Desc = "A special biscuit that increases the chance of selling biscuits to customers in person. A staple among Fluffy Biscuit Co. employees.";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.SPICY_BISCUIT:
			Desc = "A special biscuit that increases handheld weapon damage for 2 minutes. When eaten, it makes your mouth feel ablaze.";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.SPICY_CRUMBLE_BISCUIT:
			Desc = "A special biscuit that increases handheld weapon damage for nearby crewmates for 5 minutes. It ignites the fire of teamwork.";
			FBMadnessAmt = 0.2f;
			HealAmt = 25f;
			break;
		case EFoodType.MOLTEN_BISCUIT:
			Desc = "Damages nearby enemies over time for 2 minutes";
			FBMadnessAmt = 0.2f;
			// Eating this subtracts health. Its derived price is 2 * -25 + 0.2 * 100 = -30, which
			// Mathf.Abs turns into 30.
			HealAmt = -25f;
			break;
		case EFoodType.RACING_NOODLES:
			Desc = "Special noodles made for racing events. They go down fast.";
			HealAmt = 45f;
			break;
		case EFoodType.CHILLED_NOODLES:
			Desc = "Noodles served in a cold broth. A favorite among Sylvassi racers.";
			HealAmt = 43f;
			break;
		case EFoodType.CRISPY_NOODLES:
			Desc = "Despite being soaked in broth, these noodles are mysteriously crunchy.";
			HealAmt = 40f;
			break;
		case EFoodType.GRUBHAVEN_NOODLES:
			Desc = "Something still seems to be moving in the bowl.";
			HealAmt = 20f;
			break;
		case EFoodType.SWAMP_NOODLES:
			Desc = "Slimy noodles served in a thick broth with a medley of strange ingredients. It's very nutritious.";
			HealAmt = 50f;
			break;
		case EFoodType.PREMIUM_NOODLES:
			Desc = "The best quality noodles, made fresh daily.";
			HealAmt = 90f;
			break;
		case EFoodType.EARL_GREY_TEA:
			Desc = "Hot.";
			// The tea is flagged as a drink but leaves AlcoholContent at 0. Drinking it therefore
			// adds no BAC, and no Alcohol row is shown.
			HealAmt = 25f;
			isDrink = true;
			break;
		case EFoodType.JUMBO_BISC:
			Desc = "A bigger version of the Classic Biscuit";
			HealAmt = 40f;
			FBMadnessAmt = 0.15f;
			break;
		case EFoodType.SUGAR_BISCUIT:
			Desc = "A sweeter version of the Classic Biscuit";
			HealAmt = 30f;
			FBMadnessAmt = 0.15f;
			break;
		default:
			// Types with no case here, SYLVAASSI_BREW among them, get an empty description and
			// keep the default heal of 20.
			Desc = "";
			break;
		}
		if ((EFoodType)SubType != EFoodType.BALMY_GLOOM)
		{
			// Price is |round(HealAmt * 2) + round(FBMadnessAmt * 100)|. For PERFECT_BISC, 15 heal
			// gives 30 and 0.2 madness gives 20, so the price is 50. For JERKY_STICK_COLLECTION,
			// 80 heal and no madness give 160.
			m_MarketPrice = Mathf.Abs(Mathf.RoundToInt(HealAmt * 2f) + Mathf.RoundToInt(FBMadnessAmt * 100f));
		}
		// Registers exactly one consume action. OnAction checks for the same "Eat" or "Drink"
		// string, so these literals must stay in sync with it.
		if (isDrink)
		{
			AddAvailableAction("Drink");
		}
		else
		{
			AddAvailableAction("Eat");
		}
	}

	public override int GetScaledMarketPrice(bool inIsSellPrice)
	{
		return base.GetScaledMarketPrice(inIsSellPrice);
	}

	public override string GetStatLineLeft()
	{
		if (AlcoholContent > 0.01f)
		{
			// These labels line up row for row with the values from GetStatLineRight. Both methods
			// use the same 0.01 alcohol threshold, so the Alcohol label appears exactly when its
			// value does.
			return PLLocalize.Localize("Weight") + "\n" + PLLocalize.Localize("Heal Amount") + "\n" + PLLocalize.Localize("Alcohol") + "\n";
		}
		return PLLocalize.Localize("Weight") + "\n" + PLLocalize.Localize("Heal Amount") + "\n";
	}

	public override string GetStatLineRight()
	{
		// For subtype 15 this rewrites the stored HealAmt, not just the displayed text. When the
		// setup pawn's player has RaceID 2, the value is made positive. In every other case,
		// including a missing pawn or player, it is made negative. The new sign persists into
		// later calls, including the heal that OnAction applies for non-RaceID-2 players.
		if (MySetupPawn != null && MySetupPawn.GetPlayer() != null && MySetupPawn.GetPlayer().RaceID == 2)
		{
			if (SubType == 15)
			{
				HealAmt = Mathf.Abs(HealAmt);
			}
		}
		else if (SubType == 15)
		{
			HealAmt = 0f - Mathf.Abs(HealAmt);
		}
		if (AlcoholContent > 0.01f)
		{
			// Weight uses one decimal, heal uses no decimals, and alcohol is a rounded percent.
			// For example, BAR_CUP_2 shows "0.2", "15" and "7%".
			return Weight.ToString("0.0") + "\n" + HealAmt.ToString("0") + "\n" + Mathf.RoundToInt(AlcoholContent * 100f) + "%\n";
		}
		return Weight.ToString("0.0") + "\n" + HealAmt.ToString("0") + "\n";
	}

	public override string GetExtraLineRight()
	{
		// Appends the oven's cooked-level text for solid food. Drinks and subtypes 18, 11 and 20
		// get only the base line.
		if (!isDrink && SubType != 18 && SubType != 11 && SubType != 20)
		{
			return base.GetExtraLineRight() + "\n" + PLFluffyOven.GetBiscuitCookedLevel_String(Level);
		}
		return base.GetExtraLineRight();
	}

	/// <summary>
	/// Scales the strength of biscuit status effects created in OnAction. Level 2 gives 1.25,
	/// levels 1 and 3 give 0.75, and every other level, including 0, gives 1.
	/// </summary>
	private float GenericStatMultiplierBasedOnCookedLevel()
	{
		switch (Level)
		{
		case 3:
			return 0.75f;
		case 1:
			return 0.75f;
		case 2:
			return 1.25f;
		default:
			return 1f;
		}
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		// Each name is passed through PLLocalize, with skipLocalization forwarded unchanged.
		// Unlisted types return an empty string without any localization lookup.
		switch ((EFoodType)SubType)
		{
		case EFoodType.JUMBO_BISC:
			return PLLocalize.Localize("The \"Jumbo\" Biscuit", skipLocalization);
		case EFoodType.DEHY_SANDWICH:
			return PLLocalize.Localize("Dehydrated Sandwich", skipLocalization);
		case EFoodType.JERKY_STICK:
			return PLLocalize.Localize("Zesty Jerky Stick", skipLocalization);
		case EFoodType.JERKY_STICK_COLLECTION:
			return PLLocalize.Localize("Collection of Zesty Jerky Sticks", skipLocalization);
		case EFoodType.CU_RATIONS_CAN:
			return PLLocalize.Localize("CU Rations", skipLocalization);
		case EFoodType.SAND_SHARK_FILET:
			return PLLocalize.Localize("Marinated Sandshark Fillet", skipLocalization);
		case EFoodType.EARL_GREY_TEA:
			return PLLocalize.Localize("Earl Grey Tea", skipLocalization);
		// SYLVAASSI_BREW has a display name here but no constructor case. CreateRandom also never
		// produces it, because it swaps that type for the bottled version.
		case EFoodType.SYLVAASSI_BREW:
			return PLLocalize.Localize("Sylvaassi Brew", skipLocalization);
		case EFoodType.NUTRIENT_PACKET:
			return PLLocalize.Localize("Protein Packet", skipLocalization);
		case EFoodType.SPACE_APPLE:
			return PLLocalize.Localize("Space Apple", skipLocalization);
		case EFoodType.CLASSIC_BISC:
			return PLLocalize.Localize("Classic Biscuit", skipLocalization);
		case EFoodType.PERFECT_BISC:
			return PLLocalize.Localize("Perfect Biscuit", skipLocalization);
		case EFoodType.CANDY_PACK:
			return PLLocalize.Localize("Candy Pack", skipLocalization);
		case EFoodType.CU_RATIONS_EMERGENCY:
			return PLLocalize.Localize("CU Emergency Rations", skipLocalization);
		case EFoodType.WD_RATIONS:
			return PLLocalize.Localize("W.D. Rations", skipLocalization);
		case EFoodType.BAR_CUP_1:
			return PLLocalize.Localize("Engine Sludge", skipLocalization);
		case EFoodType.BAR_CUP_2:
			return PLLocalize.Localize("Port Ale", skipLocalization);
		case EFoodType.BAR_CUP_3:
			return PLLocalize.Localize("Sylvassi Brew", skipLocalization);
		case EFoodType.BALMY_GLOOM:
			return PLLocalize.Localize("Balmy Gloom", skipLocalization);
		case EFoodType.BOTTLED_SYLVASSI_BREW:
			return PLLocalize.Localize("Bottled Sylvassi Brew", skipLocalization);
		case EFoodType.FUNGAL_SPORE_POD:
			return PLLocalize.Localize("Fungal Spore Pod", skipLocalization);
		case EFoodType.BAR_CUP_4:
			return PLLocalize.Localize("Hully's Special", skipLocalization);
		case EFoodType.BAR_CUP_5:
			return PLLocalize.Localize("Gloom Wine", skipLocalization);
		case EFoodType.BAR_CUP_6:
			return PLLocalize.Localize("Rookie's Rum", skipLocalization);
		case EFoodType.BAR_CUP_7:
			return PLLocalize.Localize("Gentlemen's Cooler", skipLocalization);
		case EFoodType.ANT_MEAT:
			return PLLocalize.Localize("Drone Meat", skipLocalization);
		case EFoodType.REVIVAL_BISCUIT:
			return PLLocalize.Localize("Long Life Biscuit", skipLocalization);
		case EFoodType.OXYGEN_BISCUIT:
			return PLLocalize.Localize("Vacuum Biscuit", skipLocalization);
		case EFoodType.EMERGENCY_BISCUIT:
			return PLLocalize.Localize("Emergency Biscuit", skipLocalization);
		case EFoodType.STAMINA_BISCUIT:
			return PLLocalize.Localize("Energy Biscuit", skipLocalization);
		case EFoodType.HEARTY_BISCUIT:
			return PLLocalize.Localize("Hearty Biscuit", skipLocalization);
		case EFoodType.HEALTH_REGEN_BISCUIT:
			return PLLocalize.Localize("Healthy Biscuit", skipLocalization);
		case EFoodType.ACCURACY_BISCUIT:
			return PLLocalize.Localize("Carrot Cake Biscuit", skipLocalization);
		case EFoodType.OVERSIZED_BISCUIT:
			return PLLocalize.Localize("Whole Wheat Biscuit", skipLocalization);
		case EFoodType.HEALBERRY_CRUMBLE_BISCUIT:
			return PLLocalize.Localize("Healberry Crumbly Biscuit", skipLocalization);
		case EFoodType.SUGAR_BISCUIT:
			return PLLocalize.Localize("Sugar Biscuit", skipLocalization);
		case EFoodType.GARLIC_BISCUIT:
			return PLLocalize.Localize("Garlic Biscuit", skipLocalization);
		case EFoodType.FUNKY_BISCUIT:
			return PLLocalize.Localize("Funky Biscuit", skipLocalization);
		case EFoodType.SPICY_BISCUIT:
			return PLLocalize.Localize("Spicy Biscuit", skipLocalization);
		case EFoodType.SPICY_CRUMBLE_BISCUIT:
			return PLLocalize.Localize("Spicy Crumbly Biscuit", skipLocalization);
		case EFoodType.FROZEN_BISCUIT:
			return PLLocalize.Localize("Frozen Biscuit", skipLocalization);
		case EFoodType.MOLTEN_BISCUIT:
			return PLLocalize.Localize("Molten Biscuit", skipLocalization);
		case EFoodType.GRENADE_DAMAGE_BISCUIT:
			return PLLocalize.Localize("Grenade Dmg Biscuit", skipLocalization);
		case EFoodType.LUCKY_BISCUIT:
			return PLLocalize.Localize("Lucky Biscuit", skipLocalization);
		case EFoodType.RACING_NOODLES:
			return PLLocalize.Localize("Racing Noodles", skipLocalization);
		case EFoodType.CHILLED_NOODLES:
			return PLLocalize.Localize("Chilled Noodles", skipLocalization);
		case EFoodType.CRISPY_NOODLES:
			return PLLocalize.Localize("Crispy Noodles", skipLocalization);
		case EFoodType.GRUBHAVEN_NOODLES:
			return PLLocalize.Localize("Grubhaven Noodles", skipLocalization);
		case EFoodType.SWAMP_NOODLES:
			return PLLocalize.Localize("Swamp Noodles", skipLocalization);
		case EFoodType.PREMIUM_NOODLES:
			return PLLocalize.Localize("Premium Noodles", skipLocalization);
		default:
			return "";
		}
	}

	public override string GetTypeString()
	{
		return "Food";
	}

	public override UnityEngine.GameObject GetVisualPrefab()
	{
		// Maps each type to an index into the global FoodPrefabs array. Indices are not unique:
		// several types share one prefab. Any type without a case falls back to the base item
		// prefab.
		switch ((EFoodType)SubType)
		{
		case EFoodType.JERKY_STICK:
			return PLGlobal.Instance.FoodPrefabs[4];
		case EFoodType.JERKY_STICK_COLLECTION:
			return PLGlobal.Instance.FoodPrefabs[8];
		case EFoodType.DEHY_SANDWICH:
			return PLGlobal.Instance.FoodPrefabs[10];
		case EFoodType.SPACE_APPLE:
			return PLGlobal.Instance.FoodPrefabs[0];
		case EFoodType.SAND_SHARK_FILET:
			return PLGlobal.Instance.FoodPrefabs[1];
		case EFoodType.CU_RATIONS_CAN:
			return PLGlobal.Instance.FoodPrefabs[11];
		case EFoodType.CU_RATIONS_EMERGENCY:
			return PLGlobal.Instance.FoodPrefabs[7];
		case EFoodType.NUTRIENT_PACKET:
			return PLGlobal.Instance.FoodPrefabs[2];
		case EFoodType.CLASSIC_BISC:
			return PLGlobal.Instance.FoodPrefabs[27];
		case EFoodType.PERFECT_BISC:
			return PLGlobal.Instance.FoodPrefabs[37];
		case EFoodType.CANDY_PACK:
			return PLGlobal.Instance.FoodPrefabs[14];
		case EFoodType.WD_RATIONS:
			return PLGlobal.Instance.FoodPrefabs[9];
		case EFoodType.BAR_CUP_1:
			return PLGlobal.Instance.FoodPrefabs[15];
		case EFoodType.BAR_CUP_2:
			return PLGlobal.Instance.FoodPrefabs[16];
		case EFoodType.BAR_CUP_3:
			return PLGlobal.Instance.FoodPrefabs[17];
		case EFoodType.BALMY_GLOOM:
			return PLGlobal.Instance.FoodPrefabs[18];
		case EFoodType.BOTTLED_SYLVASSI_BREW:
			return PLGlobal.Instance.FoodPrefabs[19];
		case EFoodType.FUNGAL_SPORE_POD:
			return PLGlobal.Instance.FoodPrefabs[20];
		case EFoodType.BAR_CUP_4:
			return PLGlobal.Instance.FoodPrefabs[21];
		case EFoodType.BAR_CUP_5:
			return PLGlobal.Instance.FoodPrefabs[22];
		case EFoodType.BAR_CUP_6:
			return PLGlobal.Instance.FoodPrefabs[23];
		case EFoodType.BAR_CUP_7:
			return PLGlobal.Instance.FoodPrefabs[24];
		case EFoodType.ANT_MEAT:
			return PLGlobal.Instance.FoodPrefabs[25];
		case EFoodType.REVIVAL_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[34];
		case EFoodType.OXYGEN_BISCUIT:
			// OXYGEN_BISCUIT uses index 25, the same as ANT_MEAT and STAMINA_BISCUIT.
			return PLGlobal.Instance.FoodPrefabs[25];
		case EFoodType.EMERGENCY_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[28];
		case EFoodType.STAMINA_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[25];
		case EFoodType.HEARTY_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[33];
		case EFoodType.HEALTH_REGEN_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[32];
		case EFoodType.ACCURACY_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[26];
		case EFoodType.LUCKY_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[35];
		case EFoodType.MOLTEN_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[36];
		case EFoodType.SPICY_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[38];
		case EFoodType.SPICY_CRUMBLE_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[39];
		case EFoodType.SUGAR_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[40];
		case EFoodType.FUNKY_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[30];
		case EFoodType.HEALBERRY_CRUMBLE_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[31];
		case EFoodType.FROZEN_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[29];
		case EFoodType.RACING_NOODLES:
			return PLGlobal.Instance.FoodPrefabs[41];
		case EFoodType.CHILLED_NOODLES:
			return PLGlobal.Instance.FoodPrefabs[42];
		case EFoodType.CRISPY_NOODLES:
			return PLGlobal.Instance.FoodPrefabs[43];
		case EFoodType.GRUBHAVEN_NOODLES:
			return PLGlobal.Instance.FoodPrefabs[44];
		case EFoodType.SWAMP_NOODLES:
			return PLGlobal.Instance.FoodPrefabs[45];
		case EFoodType.PREMIUM_NOODLES:
			return PLGlobal.Instance.FoodPrefabs[46];
		case EFoodType.EARL_GREY_TEA:
			// EARL_GREY_TEA shares index 23 with BAR_CUP_6. Below, JUMBO_BISC shares 27 with
			// CLASSIC_BISC.
			return PLGlobal.Instance.FoodPrefabs[23];
		case EFoodType.GARLIC_BISCUIT:
			return PLGlobal.Instance.FoodPrefabs[47];
		case EFoodType.JUMBO_BISC:
			return PLGlobal.Instance.FoodPrefabs[27];
		default:
			return base.GetVisualPrefab();
		}
	}

	public static PLWare CreateRandom(float inRarity, int inSeed)
	{
		// Builds a generator from the given seed and picks among the first fourteen EFoodType
		// values by remainder. The rarity argument is not consulted.
		PLRand rand = new PLRand(inSeed);
		EFoodType eFoodType = (EFoodType)(rand.Next() % 14);
		// If the draw lands on SYLVAASSI_BREW, the bottled brew is used instead. That type has a
		// constructor case, so the item gets a description, a heal of 40 and alcohol.
		if (eFoodType == EFoodType.SYLVAASSI_BREW)
		{
			eFoodType = EFoodType.BOTTLED_SYLVASSI_BREW;
		}
		return new PLPawnItem_Food(eFoodType);
	}

	public override bool OnAction(string inAction)
	{
		// Without a setup pawn there is nobody to heal, so every action goes straight to the base
		// handler.
		if (MySetupPawn == null)
		{
			return base.OnAction(inAction);
		}
		if (inAction == "Eat" || inAction == "Drink")
		{
			// Eating or drinking changes the local inventory, so the tab menu is told to rebuild
			// its view.
			PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
			if (inAction == "Eat")
			{
				// The listed subtype numbers play the biscuit eating sound, and all other eaten
				// items play the generic one. Drinks play neither sound here.
				switch (SubType)
				{
				case 0:
				case 1:
				case 25:
				case 26:
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
				case 33:
				case 34:
				case 35:
				case 36:
				case 37:
				case 38:
				case 39:
				case 40:
				case 41:
				case 42:
					PLMusic.PostEvent("play_sx_player_item_biscuit_eat", MySetupPawn.gameObject);
					break;
				default:
					PLMusic.PostEvent("play_sx_player_item_eat", MySetupPawn.gameObject);
					break;
				}
			}
			// Drinking adds twice the alcohol content to BAC, so BAR_CUP_2's 0.07 adds 0.14.
			// Players with RaceID 2 are skipped here; they gain BAC only through the subtype 15
			// branch below.
			if (inAction == "Drink" && MySetupPawn.GetPlayer() != null && MySetupPawn.GetPlayer().RaceID != 2)
			{
				MySetupPawn.GetPlayer().BAC += AlcoholContent * 2f;
			}
			// RaceID 1 and every race other than 2 add HealAmt unchanged, so a negative HealAmt
			// subtracts health.
			if (MySetupPawn.GetPlayer() != null && MySetupPawn.GetPlayer().RaceID == 1)
			{
				MySetupPawn.Health = (float)MySetupPawn.Health + HealAmt;
			}
			else if (MySetupPawn.GetPlayer() != null && MySetupPawn.GetPlayer().RaceID == 2)
			{
				// For RaceID 2, only subtype 15 changes health, always by the absolute heal
				// amount, and it also adds alcohol to BAC whether the action was Eat or Drink.
				// Every other food leaves the health of a RaceID 2 player unchanged.
				if (SubType == 15)
				{
					MySetupPawn.Health = (float)MySetupPawn.Health + Mathf.Abs(HealAmt);
					MySetupPawn.GetPlayer().BAC += AlcoholContent * 2f;
				}
			}
			else
			{
				// This branch also covers a pawn whose GetPlayer returns null, so such a pawn
				// still gets the plain HealAmt.
				MySetupPawn.Health = (float)MySetupPawn.Health + HealAmt;
			}
			// Keeps health within 0 to MaxHealth. For example, a pawn at 10 health taking
			// BAR_CUP_1's -80 ends at 0, not -70.
			MySetupPawn.Health = Mathf.Clamp(MySetupPawn.Health, 0f, MySetupPawn.MaxHealth);
			// The item is removed before its effect is built. The rest of the method uses only
			// this object's own fields, SubType, NetID and Level, which are still readable after
			// removal.
			MyInventory.RemoveItem(this);
			// Madness accumulates on every consumption, including 0 for non-biscuits. The funky
			// biscuit adds 0.35 before its random effect is chosen.
			MySetupPawn.BiscuitMadnessAmt += FBMadnessAmt;
			EFoodType eFoodType = (EFoodType)SubType;
			// Only the local effect type is replaced. SubType stays FUNKY_BISCUIT, so names and
			// prefabs are unaffected.
			if (eFoodType == EFoodType.FUNKY_BISCUIT)
			{
				// The choice is deterministic for a given item and galaxy. For example, NetID 7
				// plus seed 15 gives 22 % 10 = 2, which selects HEALTH_REGEN_BISCUIT. If the sum
				// is negative, C#'s remainder is negative too, no case matches, and the type stays
				// FUNKY_BISCUIT, which produces no effect below.
				switch ((NetID + (int)PLServer.Instance.GalaxySeed) % 10)
				{
				case 0:
					eFoodType = EFoodType.ACCURACY_BISCUIT;
					break;
				case 1:
					eFoodType = EFoodType.EMERGENCY_BISCUIT;
					break;
				case 2:
					eFoodType = EFoodType.HEALTH_REGEN_BISCUIT;
					break;
				case 3:
					eFoodType = EFoodType.HEARTY_BISCUIT;
					break;
				case 4:
					eFoodType = EFoodType.OXYGEN_BISCUIT;
					break;
				case 5:
					eFoodType = EFoodType.REVIVAL_BISCUIT;
					break;
				case 6:
					eFoodType = EFoodType.SPICY_BISCUIT;
					break;
				case 7:
					eFoodType = EFoodType.MOLTEN_BISCUIT;
					break;
				case 8:
					eFoodType = EFoodType.HEALBERRY_CRUMBLE_BISCUIT;
					break;
				case 9:
					eFoodType = EFoodType.SPICY_CRUMBLE_BISCUIT;
					break;
				}
			}
			// Effects are timestamped with the estimated server time, so they are created only
			// when a server instance exists.
			if (PLServer.Instance != null)
			{
				PawnStatusEffect pawnStatusEffect = null;
				// Each listed biscuit maps to one effect type, with strength taken from the
				// cooked-level multiplier. Any other type, including STAMINA_BISCUIT and
				// OVERSIZED_BISCUIT, leaves the effect null, so the pawn's existing effects are
				// left untouched.
				switch (eFoodType)
				{
				case EFoodType.ACCURACY_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.ACCURACY, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.EMERGENCY_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.EMERGENCY, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.HEALTH_REGEN_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.HEALTH_REGEN, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.OXYGEN_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.OXYGEN, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.REVIVAL_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.REVIVAL, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.SPICY_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.SPICY, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.SPICY_CRUMBLE_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.SPICY_TEAM, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.GRENADE_DAMAGE_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.GRENADE_DMG_UP, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.HEALBERRY_CRUMBLE_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.HEAL_TEAM, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.LUCKY_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.LUCKY, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.MOLTEN_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.MOLTEN, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.HEARTY_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.HEARTY, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.FROZEN_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.GUN_COOLING, GenericStatMultiplierBasedOnCookedLevel());
					break;
				case EFoodType.GARLIC_BISCUIT:
					pawnStatusEffect = new PawnStatusEffect(PLServer.Instance.GetEstimatedServerMs(), EPawnStatusEffectType.LIFESTEAL, GenericStatMultiplierBasedOnCookedLevel());
					break;
				}
				// Only the first slot of the effect list is examined. An empty list receives the
				// new effect. A first effect of the same type is extended. Anything else is
				// cleared and replaced, so this path leaves a single effect.
				if (pawnStatusEffect != null)
				{
					if (MySetupPawn.MyStatusEffects.Count == 0)
					{
						MySetupPawn.MyStatusEffects.Add(pawnStatusEffect);
					}
					else if (MySetupPawn.MyStatusEffects[0] != null && MySetupPawn.MyStatusEffects[0].Type == pawnStatusEffect.Type)
					{
						// Adds the new effect's duration to the existing end time instead of
						// restarting it. For example, an effect ending at 50000 ms, extended by a
						// new 120000 ms window, now ends at 170000 ms.
						MySetupPawn.MyStatusEffects[0].EndTime += pawnStatusEffect.EndTime - pawnStatusEffect.StartTime;
					}
					else
					{
						// A different effect type replaces everything in the list, so eating a new
						// kind of biscuit cancels the previous effect.
						MySetupPawn.MyStatusEffects.Clear();
						MySetupPawn.MyStatusEffects.Add(pawnStatusEffect);
					}
				}
			}
		}
		// Every action, including Eat and Drink after their effects are applied, is also passed to
		// the base handler.
		return base.OnAction(inAction);
	}
}
