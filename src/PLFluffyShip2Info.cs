/// <summary>
/// Configures the Fluffy Two player ship on top of the inherited Fluffy setup: type, crate supply,
/// explosion, angular drag and a full set of slot limits. It runs the inherited setup with default
/// component creation switched off, then adds its own defaults on the master client or for a stats
/// preview. The full starting loadout is added only when building a starting player ship. It also
/// supplies a red, localized attribute line and a fixed type name.
/// </summary>
public class PLFluffyShipInfo2 : PLFluffyShipInfo
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// The flag is saved and cleared so that the inherited SetupShipStats runs with it off. It
		// is then restored, so only the block below decides whether default components are added.
		bool shouldCreateDefaultComponents = ShouldCreateDefaultComponents;
		ShouldCreateDefaultComponents = false;
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShouldCreateDefaultComponents = shouldCreateDefaultComponents;
		ShipTypeID = EShipType.E_FLUFFY_TWO;
		// Maximum and current supply are set to the same value, so the ship starts with a full
		// crate supply of 27.
		FBCrateSupplyMax = 27;
		FBCrateSupply = 27;
		ShipExplosionID = 16;
		AngDragMultiplier = 1.25f;
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		// A limit of 0 allows no nuclear device slot on this ship.
		MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 0);
		MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_FB_RECIPE, 4);
		MyStats.SetSlotLimit(ESlotType.E_COMP_BISCUIT_BOMB, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 15);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 6);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 1);
		// Defaults are added only when the restored flag is set and either this is the master
		// client or this is a stats preview. A preview on a non-master client therefore still
		// shows the loadout.
		if (ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient || previewStats))
		{
			// Chair, sensor dish, two recipe modules and the biscuit bomb are added for any
			// default build. The recipe modules use two of the four recipe slots.
			MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_MODERN, 0, 0));
			MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0));
			MyStats.AddShipComponent(new PLFBRecipeModule(FBRecipe.E_FROZEN, 0));
			MyStats.AddShipComponent(new PLFBRecipeModule(FBRecipe.E_SPICY_CRUMBLE, 0));
			MyStats.AddShipComponent(new PLBiscuitBombComponent(BiscuitBombType.NORMAL, 0));
			// The rest of the loadout is added only for a starting player ship, on top of the
			// parts above.
			if (startingPlayerShip)
			{
				MyStats.AddShipComponent(new PLSensor_EM(2));
				MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, 0));
				MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, 0));
				MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_TACTICAL_HOLOSCREEN, 1));
				MyStats.AddShipComponent(new PLLaserTurret(0));
				MyStats.AddShipComponent(new PLRailgunTurret(0));
				// Together with the three CPUs added below, this makes four CPUs against the CPU
				// limit of 6.
				MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 2));
				MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0));
				MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0));
				MyStats.AddShipComponent(new PLMegaTurret(0));
				MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0));
				MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0));
				MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 0));
				MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_CHARGER, 0));
				MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_LONGRANGE_JUMP_MODULE, 0, 0));
				MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_STARSALVAGE_E40, 0, 0));
				MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0));
				MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.FB_MISSILE, 0, 0));
				MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION, 0));
				MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0));
				MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0));
				MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0));
				MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0));
				MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 0, 0));
				MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.OVERCHARGE, 0, 0));
				MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.COOLDOWN_RESET, 0, 0));
				MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BURST_ANTIVIRUS, 0, 0));
			}
		}
	}

	public override string GetShipAttributes()
	{
		// Only the inner text is localized; the red color tag wraps it as rich text.
		return "<color=red>" + PLLocalize.Localize("Starts at Chaos level 2.0") + "</color>";
	}

	public override string GetShipTypeName()
	{
		// Returned as a literal, without going through PLLocalize.
		return "Fluffy Two";
	}
}
