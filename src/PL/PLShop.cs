/*
 * Runs trading stations that show a bottom-right trade menu while the player's ship is nearby, and
 * fills each station's stock when a persistent data entry is supplied. PLShop.Start builds the
 * menu through the overridable CreateBRMenu, registers it hidden and prepares two sensor strings.
 * Each frame Update re-registers the station's sensor object with the current encounter, decides
 * by squared distance whether the player ship is the target, and shows or hides the menu to match.
 * Subclasses call base.Start and then set Name and Desc, so values copied from Name in Start are
 * stale until the next Update copies them again. Subclass Update overrides run base.Update first
 * and then write their own paragraph text, and every CreateInitialWares override adds wares only
 * when the entry is not null.
 */
using System;
using UnityEngine;

/// <summary>
/// Bottom-right menu item that keeps a reference to the shop that created it and gets a fixed
/// SortRank of 300.
/// </summary>
public class PLShop_BRMenu : PLBottomRightMenuItemTransmission
{
	public PLShop_BRMenu(PLShop inShop) : base("Trade Menu")
	{
		MyShop = inShop;
		SortRank = 300;
	}

	public override void Update()
	{
		base.Update();
	}

	private PLShop MyShop;
}

/// <summary>
/// Trader base that owns the trade menu and the sensor entry, and decides each frame whether the
/// player ship counts as its target.
/// </summary>
public class PLShop : PLTraderInfo
{
	/// <summary>
	/// base.Start runs first, so members set by PLTraderInfo are in place before the menu is built.
	/// The menu is registered hidden and only becomes visible once Update finds the player ship
	/// within Range. The ManualName copied here holds Name as it was before a subclass's Start
	/// assigns its own Name. Update copies Name again every frame, which corrects it.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		MyBRMenu = this.CreateBRMenu();
		MyBRMenu.Visible = false;
		PLBottomRightMenu.AddMenuItem(MyBRMenu);
		if (MySensorObject != null)
		{
			MySensorObject.ManualName = Name;
		}
		// Update hands this same array to the sensor object every frame through
		// ManualSensorStrings. The second constructor arguments, 1f and 0f, are passed on
		// unchanged.
		this.SensorStrings = new PLSensorObjectString[2];
		this.SensorStrings[0] = new PLSensorObjectString("is broadcasting on a trading/commerce channel.", 1f);
		this.SensorStrings[1] = new PLSensorObjectString("does not appear to be hostile.", 0f);
	}

	/// <summary>
	/// Besides returning the menu, this assigns MyTextParagraph and both buttons. An override that
	/// does not call it leaves those fields null, which is why subclass Updates test
	/// MyTextParagraph before writing to it.
	/// </summary>
	protected virtual PLShop_BRMenu CreateBRMenu()
	{
		PLShop_BRMenu plshop_BRMenu = new PLShop_BRMenu(this);
		this.MyTextParagraph = new PLBottomRightMenuSubItemParagraphTransmission("Text");
		this.OpenTradingWindowButton = new PLBottomRightMenuSubItemChoiceButton("Open Trading Window", new BRMenu_ButtonActivateDelegate(this.OpenTradingWindowClick));
		this.InstallShipComponentsButton = new PLBottomRightMenuSubItemChoiceButton("Install Ship Components", new BRMenu_ButtonActivateDelegate(this.InstallShipComponentsClick));
		// The trading window button is open to any player, while the component install button is
		// flagged CaptainOnly.
		this.OpenTradingWindowButton.CaptainOnly = false;
		this.InstallShipComponentsButton.CaptainOnly = true;
		// Items are added in display list order: the paragraph first, then the trade button, then
		// the install button.
		plshop_BRMenu.AllSubMenuItems.Add(this.MyTextParagraph);
		plshop_BRMenu.AllSubMenuItems.Add(this.OpenTradingWindowButton);
		plshop_BRMenu.AllSubMenuItems.Add(this.InstallShipComponentsButton);
		return plshop_BRMenu;
	}

	private void OpenTradingWindowClick(PLBottomRightMenuSubItemChoiceButton inBtn)
	{
	}

	/// <summary>
	/// The click does something only when the local player's class ID is 0 and a player ship
	/// exists. In that case it opens the tab menu on tab index 1. In any other case the click has
	/// no effect.
	/// </summary>
	private void InstallShipComponentsClick(PLBottomRightMenuSubItemChoiceButton inBtn)
	{
		if (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 && PLEncounterManager.Instance.PlayerShip != null)
		{
			PLTabMenu.Instance.TabMenuActive = true;
			PLTabMenu.Instance.CurrentTabIndex = 1;
		}
	}

	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
	}

	/// <summary>
	/// TargetShip is cleared at the start of every frame, so it holds the player ship only when
	/// this frame's range test passes.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		this.TargetShip = null;
		// The Contains check stops the sensor object from being added to the encounter's list
		// twice. Because it runs every frame, the object is added again whenever GetCPEI returns
		// an encounter whose list lacks it.
		if (PLEncounterManager.Instance.GetCPEI() != null && MySensorObject != null)
		{
			if (!PLEncounterManager.Instance.GetCPEI().MySensorObjects.Contains(MySensorObject))
			{
				PLEncounterManager.Instance.GetCPEI().MySensorObjects.Add(MySensorObject);
			}
			// Name, the EM signature of 1 and the sensor strings are rewritten every frame, so a
			// Name set in a subclass's Start shows up here one frame later.
			MySensorObject.ManualName = Name;
			MySensorObject.ManualEMSignature = 1f;
			MySensorObject.ManualSensorStrings = SensorStrings;
		}
		PLShipInfoBase playerShip = PLEncounterManager.Instance.PlayerShip;
		if (playerShip != null)
		{
			Vector3 position = playerShip.Exterior.transform.position;
			// Squared distance is compared with Range squared, which avoids a square root. With
			// Range 9000 the threshold is 81,000,000. A ship 8000 units away gives 64,000,000 and
			// becomes the target. A ship exactly 9000 units away fails the strict less-than test.
			float num = (position - base.transform.position).sqrMagnitude;
			if (num < this.Range * this.Range)
			{
				this.TargetShip = playerShip;
			}
		}
		// Menu visibility follows TargetShip directly: it is shown while the player ship is in
		// range and hidden otherwise.
		if (this.TargetShip != null)
		{
			this.MyBRMenu.Visible = true;
		}
		else
		{
			this.MyBRMenu.Visible = false;
		}
		// The title is refreshed every frame from Name, so subclass names replace whatever was set
		// when the menu was created.
		this.MyBRMenu.Title = Name;
	}

	/// <summary>
	/// Sensor entry for this station. It may be null, and both Start and Update check for that
	/// before using it.
	/// </summary>
	public PLSensorObject MySensorObject;

	/// <summary>
	/// Assigned in Start by CreateBRMenu. Update uses it without a null check, so it relies on
	/// Start having run first.
	/// </summary>
	protected PLShop_BRMenu MyBRMenu;

	/// <summary>
	/// Set only by CreateBRMenu. Subclasses write their greeting into it every frame.
	/// </summary>
	protected PLBottomRightMenuSubItemParagraphTransmission MyTextParagraph;

	private PLBottomRightMenuSubItemChoiceButton OpenTradingWindowButton;

	private PLBottomRightMenuSubItemChoiceButton InstallShipComponentsButton;

	private PLSensorObjectString[] SensorStrings;

	/// <summary>
	/// Holds the player ship while it is within Range this frame, and null otherwise.
	/// </summary>
	public PLShipInfoBase TargetShip;

	/// <summary>
	/// Trade radius in world units. Update squares it before comparing it with the squared
	/// distance.
	/// </summary>
	private float Range = 9000f;
}

/// <summary>
/// Contraband-dealing shop with a fixed, hand-picked stock of drives, reactors, turrets, shields
/// and programs.
/// </summary>
public class PLShop_Exotic1 : PLShop
{
	protected override void Start()
	{
		base.Start();
		Name = "Gruff’s Stuff";
		Desc = "Fine goods and services";
		ContrabandDealer = true;
	}

	/// <summary>
	/// Each line adds its own ware, so repeated lines such as the two identical defender turrets
	/// produce two separate items. If inPDE is null, nothing is added beyond what the base class
	/// adds.
	/// </summary>
	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
		if (inPDE != null)
		{
			inPDE.ServerAddWare(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_EXTREMERANGE_JUMP_MODULE, 2, 0));
			inPDE.ServerAddWare(new PLReactor(EReactorType.E_REAC_PF_ANTIMATTER_REACTOR, 3));
			inPDE.ServerAddWare(new PLNuclearDevice(ENuclearDeviceType.WD_SMALL, 0));
			inPDE.ServerAddWare(new PLHull(EHullType.E_LAYERED_HULL, 0));
			inPDE.ServerAddWare(new PLBurstTurret(0, 0));
			inPDE.ServerAddWare(new PLLightningTurret(2, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.BLOCK_LONG_RANGE_COMMS, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.OVERCHARGE, 0, 0));
			inPDE.ServerAddWare(new PLReactor(EReactorType.THERMOCORE_REACTOR, 0));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_SG_SECOND_HULL, 0));
			inPDE.ServerAddWare(new PLFlamelanceTurret(0, 0));
			inPDE.ServerAddWare(new PLFlamelanceTurret(1, 0));
			inPDE.ServerAddWare(new PLDefenderTurret(2, 0));
			inPDE.ServerAddWare(new PLDefenderTurret(2, 0));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_TETRAGONAL_SURFACE, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SHUTDOWN_DEFENSES, 0, 0));
			inPDE.ServerAddWare(new PLPhaseTurret(0, 0));
			inPDE.ServerAddWare(new PLPhaseTurret(3, 0));
			inPDE.ServerAddWare(new PLPhaseTurret(3, 0));
			inPDE.ServerAddWare(new PLWarpDrive(EWarpDriveType.E_WARPDR_EXPLORERS, 0, 0));
			inPDE.ServerAddWare(new PLWarpDrive(EWarpDriveType.E_WARPDR_SNAPDRIVE, 0, 0));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_FORTIFIED_HOLOSCREEN, 0));
		}
	}

	/// <summary>
	/// The greeting is written after base.Update every frame, so it overwrites any text set
	/// elsewhere. The null check covers a CreateBRMenu override that never assigned the paragraph.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (MyTextParagraph != null)
		{
			MyTextParagraph.Text = "You look like a fine bunch of people! My shop is open to you any time!";
		}
	}
}

/// <summary>
/// Contraband-dealing shop with its own fixed stock list and a terse greeting.
/// </summary>
public class PLShop_Exotic2 : PLShop
{
	protected override void Start()
	{
		base.Start();
		Name = "???";
		Desc = "This is a store. Buy something";
		ContrabandDealer = true;
	}

	/// <summary>
	/// Fixed list of 20 wares, including three lightning turrets and two superior beam shield
	/// generators with different second arguments.
	/// </summary>
	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
		if (inPDE != null)
		{
			inPDE.ServerAddWare(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_WORKHORSE, 0, 0));
			inPDE.ServerAddWare(new PLNuclearDevice(ENuclearDeviceType.CU_PEACEKEEPER, 0));
			inPDE.ServerAddWare(new PLLightningTurret(1, 0));
			inPDE.ServerAddWare(new PLLightningTurret(3, 0));
			inPDE.ServerAddWare(new PLLightningTurret(3, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.CAPACITOR, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SYBER_SHEILD, 0, 0));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_SG_SECOND_HULL, 0));
			inPDE.ServerAddWare(new PLExtractor(EExtractorType.E_STARSALVAGE_E900, 0, 0));
			inPDE.ServerAddWare(new PLBioHazardTurret(0, 0));
			inPDE.ServerAddWare(new PLBioHazardTurret(2, 0));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_DENSE_PARTICLE_SHIELD, 1));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_TETRAGONAL_SURFACE, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.HULL_POWERED_ARMOR_FLAW, 0, 0));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_SG_SUPERIOR_BEAM_SHIELDS, 0));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_SG_SUPERIOR_BEAM_SHIELDS, 1));
			inPDE.ServerAddWare(new PLWarpDrive(EWarpDriveType.E_WARPDR_DARKDRIVE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDrive(EWarpDriveType.E_WARPDR_EXPLORERS, 0, 0));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_FORTIFIED_HOLOSCREEN, 2));
			inPDE.ServerAddWare(new PLReactor(EReactorType.E_REAC_PF_ANTIMATTER_REACTOR, 2));
		}
	}

	protected override void Update()
	{
		base.Update();
		if (MyTextParagraph != null)
		{
			MyTextParagraph.Text = "... Buy or leave.";
		}
	}
}

/// <summary>
/// Contraband-dealing shop whose fixed stock includes paired thrusters, burst turrets and defender
/// turrets.
/// </summary>
public class PLShop_Exotic3 : PLShop
{
	protected override void Start()
	{
		base.Start();
		Name = "Corbin's Emporium";
		Desc = "The BEST COMPONENTS on this side of the GALAXY! No refunds.";
		ContrabandDealer = true;
	}

	/// <summary>
	/// Fixed list of 23 wares, added in the order written, only when inPDE is not null.
	/// </summary>
	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
		if (inPDE != null)
		{
			inPDE.ServerAddWare(new PLHull(EHullType.E_CCG_MILITARYGRADE, 3));
			inPDE.ServerAddWare(new PLThruster(EThrusterType.E_THRUSTER_PERF, 2));
			inPDE.ServerAddWare(new PLThruster(EThrusterType.E_THRUSTER_PERF, 2));
			inPDE.ServerAddWare(new PLNuclearDevice(ENuclearDeviceType.WD_LARGE, 0));
			inPDE.ServerAddWare(new PLBurstTurret(3, 0));
			inPDE.ServerAddWare(new PLBurstTurret(3, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.BLOCK_LONG_RANGE_COMMS, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.CAPACITOR, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.OVERCHARGE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SYBER_SHEILD, 0, 0));
			inPDE.ServerAddWare(new PLReactor(EReactorType.THERMOCORE_REACTOR, 1));
			inPDE.ServerAddWare(new PLHull(EHullType.E_LAYERED_HULL, 1));
			inPDE.ServerAddWare(new PLPhaseTurret(0, 0));
			inPDE.ServerAddWare(new PLPhaseTurret(2, 0));
			inPDE.ServerAddWare(new PLDefenderTurret(1, 0));
			inPDE.ServerAddWare(new PLDefenderTurret(1, 0));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_DENSE_PARTICLE_SHIELD, 0));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_DENSE_PARTICLE_SHIELD, 2));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SHUTDOWN_DEFENSES, 0, 0));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_CORBINS_WALL, 0));
			inPDE.ServerAddWare(new PLWarpDrive(EWarpDriveType.E_WARPDR_SNAPDRIVE, 0, 0));
			inPDE.ServerAddWare(new PLReactor(EReactorType.E_REAC_PF_ANTIMATTER_REACTOR, 2));
		}
	}

	protected override void Update()
	{
		base.Update();
		if (MyTextParagraph != null)
		{
			MyTextParagraph.Text = "Greetings. Are you having pleasant travels? Yes? No? It doesn’t matter. I’ve got what you’ve need, GUARANTEED!";
		}
	}
}

/// <summary>
/// Recipe shop flagged as a space trader. Its stock of recipe modules is rolled at random.
/// </summary>
public class PLShop_FBFactory : PLShop
{
	protected override void Start()
	{
		base.Start();
		Name = "Fluffy Biscuit Company Goods";
		Desc = "Recipe vender";
		this.SpaceTrader = true;
	}

	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
		if (inPDE != null)
		{
			// Makes eight random draws. Unity's integer Random.Range excludes its maximum, so each
			// raw value lies in 0..4,999,999, and taking it modulo 24 gives 0..23. For example,
			// 4,000,021 % 24 = 13, which selects the healberry crumble recipe. Accuracy covers
			// three values, most recipes cover two, and the single-value cases are each 1 in 24.
			// Because 5,000,000 is not a multiple of 24, values 0 to 7 each get one extra chance
			// in five million.
			for (int i = 0; i < 8; i++)
			{
				int num = UnityEngine.Random.Range(0, 5000000) % 24;
				PLFBRecipeModule plfbrecipeModule = null;
				switch (num)
				{
				case 0:
				case 1:
				case 2:
					plfbrecipeModule = new PLFBRecipeModule(FBRecipe.E_ACCURACY, 0, 0);
					break;
				case 3:
				case 4:
					plfbrecipeModule = new PLFBRecipeModule(FBRecipe.E_EMERGENCY, 0, 0);
					break;
				case 5:
				case 6:
					plfbrecipeModule = new PLFBRecipeModule(FBRecipe.E_FROZEN, 0, 0);
					break;
				case 7:
				case 8:
					plfbrecipeModule = new PLFBRecipeModule(FBRecipe.E_FUNKY, 0, 0);
					break;
				case 9:
				case 10:
					plfbrecipeModule = new PLFBRecipeModule(FBRecipe.E_GARLIC, 0, 0);
					break;
				case 11:
				case 12:
					plfbrecipeModule = new PLFBRecipeModule(FBRecipe.E_MOLTEN, 0, 0);
					break;
				case 13:
					plfbrecipeModule = new PLFBRecipeModule(FBRecipe.E_HEALBERRY_CRUMBLE, 0, 0);
					break;
				case 14:
				case 15:
					plfbrecipeModule = new PLFBRecipeModule(FBRecipe.E_HEALTHY, 0, 0);
					break;
				case 16:
				case 17:
					plfbrecipeModule = new PLFBRecipeModule(FBRecipe.E_HEARTY, 0, 0);
					break;
				case 20:
					plfbrecipeModule = new PLFBRecipeModule(FBRecipe.E_SPICY_CRUMBLE, 0, 0);
					break;
				case 22:
					plfbrecipeModule = new PLFBRecipeModule(FBRecipe.E_LUCKY, 0, 0);
					break;
				case 23:
					plfbrecipeModule = new PLFBRecipeModule(FBRecipe.E_REVIVE, 0, 0);
					break;
				}
				// Values 18, 19 and 21 match no case and leave the module null, so they add
				// nothing. The shop therefore gets at most eight modules and about seven on
				// average.
				if (plfbrecipeModule != null)
				{
					inPDE.ServerAddWare(plfbrecipeModule);
				}
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		if (MyTextParagraph != null)
		{
			MyTextParagraph.Text = "Swap out your recipes here! Sell more biscuits!";
		}
	}
}

/// <summary>
/// Biscuit shop with SpaceTrader set to false. Its stock of food items is rolled at random.
/// </summary>
public class PLShop_FBSpace : PLShop
{
	protected override void Start()
	{
		base.Start();
		Name = "Fluffy Biscuit General Shop";
		Desc = "Biscuit vender";
		this.SpaceTrader = false;
	}

	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
		if (inPDE != null)
		{
			// Makes twenty draws using the same modulo-24 roll as the recipe shop, but with a
			// different table. Values 11, 12, 18, 21 and 22 have no case, so 5 in 24 draws add
			// nothing. That gives about 15.8 biscuits on average, and never more than 20.
			for (int i = 0; i < 20; i++)
			{
				int num = UnityEngine.Random.Range(0, 5000000) % 24;
				PLPawnItem_Food plpawnItem_Food = null;
				switch (num)
				{
				case 0:
				case 1:
				case 2:
					plpawnItem_Food = new PLPawnItem_Food(EFoodType.ACCURACY_BISCUIT);
					break;
				case 3:
				case 4:
					plpawnItem_Food = new PLPawnItem_Food(EFoodType.EMERGENCY_BISCUIT);
					break;
				case 5:
				case 6:
					plpawnItem_Food = new PLPawnItem_Food(EFoodType.FROZEN_BISCUIT);
					break;
				case 7:
				case 8:
					plpawnItem_Food = new PLPawnItem_Food(EFoodType.FUNKY_BISCUIT);
					break;
				case 9:
				case 10:
					plpawnItem_Food = new PLPawnItem_Food(EFoodType.GARLIC_BISCUIT);
					break;
				case 13:
					plpawnItem_Food = new PLPawnItem_Food(EFoodType.HEALBERRY_CRUMBLE_BISCUIT);
					break;
				case 14:
				case 15:
					plpawnItem_Food = new PLPawnItem_Food(EFoodType.HEALTH_REGEN_BISCUIT);
					break;
				case 16:
				case 17:
					plpawnItem_Food = new PLPawnItem_Food(EFoodType.HEARTY_BISCUIT);
					break;
				case 19:
					plpawnItem_Food = new PLPawnItem_Food(EFoodType.PERFECT_BISC);
					break;
				case 20:
					plpawnItem_Food = new PLPawnItem_Food(EFoodType.SPICY_CRUMBLE_BISCUIT);
					break;
				case 23:
					plpawnItem_Food = new PLPawnItem_Food(EFoodType.REVIVAL_BISCUIT);
					break;
				}
				if (plpawnItem_Food != null)
				{
					inPDE.ServerAddWare(plpawnItem_Food);
				}
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		if (MyTextParagraph != null)
		{
			MyTextParagraph.Text = "Thanks for choosing the Fluffy Biscuit Company!";
		}
	}
}

/// <summary>
/// Automated station with specials enabled. Its stock is built entirely from random ship
/// components.
/// </summary>
public class PLShop_General : PLShop
{
	protected override void Start()
	{
		base.Start();
		Name = "Automated Trading Station";
		Desc = "General goods vendor";
		base.EnableSpecials = true;
	}

	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
		if (inPDE != null)
		{
			// The shop starts with 40 draws, doubled to 80 when the current sector is one of the
			// four listed hub or start types. A null sector leaves the count at 40. CreateRandom
			// may return null, and those draws are skipped, so the count is an upper bound rather
			// than an exact stock size.
			int num = 40;
			if (PLServer.GetCurrentSector() != null)
			{
				switch (PLServer.GetCurrentSector().VisualIndication)
				{
				case ESectorVisualIndication.COLONIAL_HUB:
				case ESectorVisualIndication.WD_START:
				case ESectorVisualIndication.AOG_HUB:
				case ESectorVisualIndication.DESERT_HUB:
					num *= 2;
					break;
				}
			}
			for (int i = 0; i < num; i++)
			{
				PLShipComponent plshipComponent = PLShipComponent.CreateRandom();
				if (plshipComponent != null)
				{
					inPDE.ServerAddWare(plshipComponent);
				}
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		if (MyTextParagraph != null)
		{
			MyTextParagraph.Text = "GOODS FOR SALE. PURCHASE YES";
		}
	}
}

/// <summary>
/// CPU shop with an empty description and a fixed stock.
/// </summary>
public class PLShop_Processors : PLShop
{
	protected override void Start()
	{
		base.Start();
		Name = "CPU Shop";
		Desc = "";
	}

	/// <summary>
	/// Adds two of each of 15 CPU classes, 30 items in all, when inPDE is present.
	/// </summary>
	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
		if (inPDE != null)
		{
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_HEAT_BACKUP, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_HEAT_BACKUP, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_CHARGER, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_CHARGER, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_ENG, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_ENG, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_LIFE, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_LIFE, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_SCI, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_SCI, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_WPN, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_WPN, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_TARGETING, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_TARGETING, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_THRUST_BACKUP, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_THRUST_BACKUP, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_TURRETCHARGE_BACKUP, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_TURRETCHARGE_BACKUP, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_WARPCHARGE_BACKUP, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CPUTYPE_WARPCHARGE_BACKUP, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_WARP_RANGE_EXTENTION, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_WARP_RANGE_EXTENTION, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_OVERCHARGER, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_OVERCHARGER, 0));
		}
	}

	protected override void Update()
	{
		base.Update();
		if (MyTextParagraph != null)
		{
			MyTextParagraph.Text = "GOODS FOR SALE. PURCHASE YES";
		}
	}
}

/// <summary>
/// Program shop with an empty description and a fixed stock.
/// </summary>
public class PLShop_Programs : PLShop
{
	protected override void Start()
	{
		base.Start();
		Name = "Programs Shop";
		Desc = "";
	}

	/// <summary>
	/// Adds two of each of 14 warp drive program types, 28 items in all, when inPDE is present.
	/// </summary>
	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
		if (inPDE != null)
		{
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.BLOCK_LONG_RANGE_COMMS, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.BLOCK_LONG_RANGE_COMMS, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.CAPACITOR, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.CAPACITOR, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.DETECTOR, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.DETECTOR, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.DIG_COOLANT, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.DIG_COOLANT, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.DISCHARGE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.DISCHARGE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.INSTANT_WARP_CHARGE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.INSTANT_WARP_CHARGE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.OVERCHARGE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.OVERCHARGE, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.QUANTUM_DEFENSES, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.QUANTUM_DEFENSES, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SUPER_SHIELD_BOOSTER, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SUPER_SHIELD_BOOSTER, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SYBER_THREAT, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SYBER_THREAT, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 0, 0));
		}
	}

	protected override void Update()
	{
		base.Update();
		if (MyTextParagraph != null)
		{
			MyTextParagraph.Text = "GOODS FOR SALE. PURCHASE YES";
		}
	}
}

/// <summary>
/// Contraband-dealing scrapyard with ShowRepPriceDifference turned off and a stock made only of
/// scrap cargo.
/// </summary>
public class PLShop_Scrapyard : PLShop
{
	protected override void Start()
	{
		base.Start();
		Name = "Scrapyard";
		Desc = "Quality scrap for affordable prices.";
		ContrabandDealer = true;
		ShowRepPriceDifference = false;
	}

	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
		if (inPDE != null)
		{
			// Adds 30 scrap cargo items: ten each constructed with arguments 0, 2 and 4.
			inPDE.ServerAddWare(new PLScrapCargo(0));
			inPDE.ServerAddWare(new PLScrapCargo(0));
			inPDE.ServerAddWare(new PLScrapCargo(0));
			inPDE.ServerAddWare(new PLScrapCargo(0));
			inPDE.ServerAddWare(new PLScrapCargo(0));
			inPDE.ServerAddWare(new PLScrapCargo(0));
			inPDE.ServerAddWare(new PLScrapCargo(0));
			inPDE.ServerAddWare(new PLScrapCargo(0));
			inPDE.ServerAddWare(new PLScrapCargo(0));
			inPDE.ServerAddWare(new PLScrapCargo(0));
			inPDE.ServerAddWare(new PLScrapCargo(2));
			inPDE.ServerAddWare(new PLScrapCargo(2));
			inPDE.ServerAddWare(new PLScrapCargo(2));
			inPDE.ServerAddWare(new PLScrapCargo(2));
			inPDE.ServerAddWare(new PLScrapCargo(2));
			inPDE.ServerAddWare(new PLScrapCargo(2));
			inPDE.ServerAddWare(new PLScrapCargo(2));
			inPDE.ServerAddWare(new PLScrapCargo(2));
			inPDE.ServerAddWare(new PLScrapCargo(2));
			inPDE.ServerAddWare(new PLScrapCargo(2));
			inPDE.ServerAddWare(new PLScrapCargo(4));
			inPDE.ServerAddWare(new PLScrapCargo(4));
			inPDE.ServerAddWare(new PLScrapCargo(4));
			inPDE.ServerAddWare(new PLScrapCargo(4));
			inPDE.ServerAddWare(new PLScrapCargo(4));
			inPDE.ServerAddWare(new PLScrapCargo(4));
			inPDE.ServerAddWare(new PLScrapCargo(4));
			inPDE.ServerAddWare(new PLScrapCargo(4));
			inPDE.ServerAddWare(new PLScrapCargo(4));
			inPDE.ServerAddWare(new PLScrapCargo(4));
		}
	}

	/// <summary>
	/// Scales whatever the base class returns by 1.5. For example, a base scalar of 0.8 becomes
	/// 1.2, and a base scalar of 1 becomes 1.5.
	/// </summary>
	public override float GetWareBuyPriceScalar()
	{
		return base.GetWareBuyPriceScalar() * 1.5f;
	}

	protected override void Update()
	{
		base.Update();
		if (MyTextParagraph != null)
		{
			MyTextParagraph.Text = "This scrap will get you where you're going! You gotta process it yourself though.";
		}
	}
}
