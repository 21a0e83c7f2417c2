/*
 * Provides the shared base for ship components: localized names, change-tracked state, equip and
 * unequip handling, level-based pricing and salvage odds, and a random factory. It also packs a
 * component's slot type, subtype, level, subtype data and visual slot into a single integer and
 * rebuilds components from that integer. The integer comes from getHash, and
 * CreateShipComponentFromHash reverses it by dispatching to each component type's own FromHash
 * factory. The SubType, SubTypeData, Level, SortID and slot-type setters stamp
 * ServerComponentUpdateTime with Time.time, but only when the value actually changes. The
 * subclasses fill in stats through the AddStats, LateAddStats and FinalLateAddStats hooks.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLShipComponent : PLSlotItem, IDisposable
{
	/// <summary>
	/// The NoTranslation getters return the raw stored text. The overridden Name and Desc getters
	/// run that same text through PLLocalize, and their setters store the value without translating
	/// it.
	/// </summary>
	public string Name_NoTranslation{
		get{
			return base.Name;
		}
	}
	public override string Name{
		get{
			return PLLocalize.Localize(base.Name);
		}
		set{
			base.Name = value;
		}
	}
	public string Desc_NoTranslation{
		get{
			return base.Desc;
		}
	}
	public override string Desc{
		get{
			return PLLocalize.Localize(base.Desc);
		}
		set{
			base.Desc = value;
		}
	}

	protected ESlotType m_VisualSlotType;
	/// <summary>
	/// The Obscured types come from the CodeStage anti-cheat library, which keeps these values
	/// encoded in memory while still letting them be read and compared like plain numbers and
	/// bools.
	/// </summary>
	protected ObscuredInt m_SortID;
	private PLShipStats m_ShipStats;
	private ObscuredBool m_IsPowered = false;
	private ObscuredInt m_SubType;
	public int TickCount;
	/// <summary>
	/// The default of -1 is masked to 6 bits when hashed, so an untouched component writes 63 into
	/// the subtype-data field.
	/// </summary>
	private ObscuredShort m_SubTypeData0 = -1;
	private ObscuredInt m_Level = 0;
	private int m_CargoVisualPrefabID = 1;
	private ObscuredBool m_IsEquipped = false;
	private bool m_CanBeDroppedOnShipDeath = true;
	/// <summary>
	/// Seeded with Time.time by both constructors and by Init, and refreshed by the property
	/// setters whenever a tracked value changes.
	/// </summary>
	public float ServerComponentUpdateTime = float.MinValue;
	public PLShipComponent(string inName, string inDesc, ESlotType inType) : base(inName, inDesc, inType)
	{
		this.ServerComponentUpdateTime = Time.time;
		this.m_WareType = EWareType.SHIP_COMP;
	}
	protected ObscuredBool ShouldSelfDestruct = false;

	/// <summary>
	/// GetScaledMarketPrice passes this value as the per-level percent argument of LevelMultiplier,
	/// not as the exponent.
	/// </summary>
	protected float Price_LevelMultiplierExponent = 1.4f;


	protected ObscuredFloat m_SalvagePercentMultiplier = 1f;

	public virtual float GetCalculatedMaxPowerUsage_Watts()
	{
		return 0;
	}

	public bool InCargoSlot(){
		return IsCargoSlot(VisualSlotType);
	}
	public static bool IsCargoSlot(ESlotType slotType){
		return slotType == ESlotType.E_COMP_CARGO || slotType == ESlotType.E_COMP_HIDDENCARGO;
	}

	public PLShipComponent(ESlotType inType) : base(inType)
	{
		this.ServerComponentUpdateTime = Time.time;
		this.m_WareType = EWareType.SHIP_COMP;
	}
	public virtual bool GetShouldSelfDestruct()
	{
		return this.ShouldSelfDestruct;
	}
	public void FlagForSelfDestruction()
	{
		this.ShouldSelfDestruct = true;
		Debug.Log ("FlagForSelfDestruction: " + this.Name);
	}
	public bool IsFlaggedForSelfDestruction()
	{
		return this.ShouldSelfDestruct;
	}
	public override string GetLevel(){
		return (Level + 1).ToString ();
	}
	/// <summary>
	/// A component counts as equipped only when it belongs to a ShipStats that has a Ship and its
	/// base m_SlotType matches the visual slot. Equip or Unequip is called only when that state
	/// flips, so calling this repeatedly does no extra work.
	/// </summary>
	public override void OnReSort ()
	{
		bool shouldBeEquipped = ShipStats != null && this.ShipStats.Ship != null && m_SlotType == this.m_VisualSlotType;
		if(shouldBeEquipped && !this.IsEquipped){
			Equip();
		}
		if(!shouldBeEquipped && this.IsEquipped){
			Unequip();
		}
	}
	/// <summary>
	/// The inventory passed in is cast and kept as the owning PLShipStats, and the network id is
	/// stored alongside it.
	/// </summary>
	public virtual void Init(PLInventory inInventory, int inNetID)
	{
		base.Init(inInventory);
		this.m_ShipStats = (PLShipStats)((PLInventory)inInventory);
		this.NetID = inNetID;
		ServerComponentUpdateTime = Time.time;
	}


	/// <summary>
	/// Worked example at Level 3 in a hull slot, with an extractor rate of 1 and a multiplier of 1:
	/// the base 0.5 drops by 0.18 to 0.32, the hull factor halves it to 0.16, and that value is
	/// passed on before any talent bonus.
	/// </summary>
	public virtual float GetSalvageSuccessRate(float successRateFromExtractor){
		ESlotType slotType = this.SlotType; //use slot type;
		float num = 0.50f;
		// The level penalty is capped at 0.4, so from Level 7 upward the base rate stays at 0.1.
		num -= Mathf.Clamp(Level * 0.06f, 0f, 0.4f);
		switch (slotType) {
		case ESlotType.E_COMP_HULL:
			num *= 0.5f;
			break;
		case ESlotType.E_COMP_REACTOR:
		case ESlotType.E_COMP_SALVAGE_SYSTEM:
			num *= 0.4f;
			break;
		case ESlotType.E_COMP_SHLD:
			num *= 0.7f;
			break;
		case ESlotType.E_COMP_TURRET:
			num *= 0.8f;
			break;
		case ESlotType.E_COMP_MAINTURRET:
			num *= 0.5f;
			break;
		}
		num = num*successRateFromExtractor * this.m_SalvagePercentMultiplier;
		// The talent bonus is added after the extractor and multiplier scaling, so those factors
		// do not scale it. It is a flat 0.02 per talent point.
		PLPlayer opsOfficer = PLServer.Instance.GetCachedFriendlyPlayerOfClass (4);
		if(opsOfficer != null){
			num+=0.02f * opsOfficer.Talents[44];
		}
		
		// The final clamp caps the rate at 0.7 however large the talent bonus or extractor rate
		// is, and it never lets the rate go negative.
		num = Mathf.Clamp(num, 0f, 0.7f);
		return num;
	}
	public override string GetExtraLineLeft ()
	{
		return "-\n";
	}
	public override string GetExtraLineRight ()
	{
		return "Level " + (Level + 1).ToString () + "\n";
	}
	public override string GetShortDesc ()
	{
		return GetStringForType (ActualSlotType).ToUpper ();
	}

	/// <summary>
	/// Slot types without a case here fall back to the generic "Ship Component" label. Every
	/// returned label goes through PLLocalize.
	/// </summary>
	public static String GetStringForType(ESlotType inSlotType){
		switch(inSlotType){
		case ESlotType.E_COMP_HULL:
			return PLLocalize.Localize ("Hull");
		case ESlotType.E_COMP_REACTOR:
			return PLLocalize.Localize ("Reactor");
		case ESlotType.E_COMP_WARP:
			return PLLocalize.Localize ("Warp Drive");
		case ESlotType.E_COMP_SHLD:
			return PLLocalize.Localize ("Shield Generator");
		case ESlotType.E_COMP_THRUSTER:
			return PLLocalize.Localize ("Main Thruster");
		case ESlotType.E_COMP_CPU:
			return PLLocalize.Localize ("Processor");
		case ESlotType.E_COMP_PROGRAM:
			return PLLocalize.Localize ("Warp Drive Program");
		case ESlotType.E_COMP_HULLPLATING:
			return PLLocalize.Localize ("Hull Plating");
		case ESlotType.E_COMP_TURRET:
			return PLLocalize.Localize ("Turret");
		case ESlotType.E_COMP_O2:
			return PLLocalize.Localize ("O2 Generator");
		case ESlotType.E_COMP_CARGO:
			return PLLocalize.Localize ("Cargo");
		case ESlotType.E_COMP_HIDDENCARGO:
			return PLLocalize.Localize ("Hidden Cargo");
		case ESlotType.E_COMP_SENS:
			return PLLocalize.Localize ("Sensor Array");
		case ESlotType.E_COMP_SCRAP:
			return PLLocalize.Localize ("Scrap");
		case ESlotType.E_COMP_NUCLEARDEVICE:
			return PLLocalize.Localize ("Nuclear Device");
		case ESlotType.E_COMP_MAINTURRET:
			return PLLocalize.Localize ("Main Turret");
		case ESlotType.E_COMP_TRACKERMISSILE:
			return PLLocalize.Localize ("Missile Silo");
		case ESlotType.E_COMP_VIRUS:
			return PLLocalize.Localize ("Virus");
		case ESlotType.E_COMP_TELE:
			return PLLocalize.Localize ("Teleporter");
		case ESlotType.E_COMP_MISSION_COMPONENT:
			return PLLocalize.Localize ("Special Component");	
		case ESlotType.E_COMP_AUTO_TURRET:
			return PLLocalize.Localize ("Auto Turret");
		case ESlotType.E_COMP_INERTIA_THRUSTER:
			return PLLocalize.Localize ("Inertia Thruster");
		case ESlotType.E_COMP_MANEUVER_THRUSTER:
			return PLLocalize.Localize ("Maneuvering Thruster");
		case ESlotType.E_COMP_CAPTAINS_CHAIR:
			return PLLocalize.Localize ("Captain's Chair");
		case ESlotType.E_COMP_SALVAGE_SYSTEM:
			return PLLocalize.Localize ("Extractor");
		case ESlotType.E_COMP_FB_RECIPE:
			return PLLocalize.Localize ("Recipe Module");
		case ESlotType.E_COMP_BISCUIT_BOMB:
			return PLLocalize.Localize("Biscuit Bomb");
		case ESlotType.E_COMP_SENSORDISH:
			return PLLocalize.Localize("Sensor Dish");
		case ESlotType.E_COMP_CLOAKING_SYS:
			return PLLocalize.Localize("Cloaking System");
		case ESlotType.E_COMP_POLYTECH_MODULE:
			return PLLocalize.Localize("Polytech Module");
		case ESlotType.E_COMP_AIRLOCK:
			return PLLocalize.Localize("Airlock");
		case ESlotType.E_POWERED_ARMOR:
			return PLLocalize.Localize("Powered Armor");
		default:
			return PLLocalize.Localize("Ship Component");
		}
	}

	/// <summary>
	/// Picks a component family from a roll of 0 to 24, so each case number carries a weight of
	/// 1/25. Reactors cover three cases (12%), most families cover two, and the rest cover one.
	/// Every family is created at a fixed chaos level of 4 with its own fresh random seed.
	/// </summary>
	public static PLShipComponent CreateRandom(){
		int itemSeed = UnityEngine.Random.Range (0,5000000);
		int randCount;
		// randCount is assigned inside the expression, giving the modulus 25. That matches the
		// number of cases below, so retComponent is always set.
		int randNum = itemSeed % (randCount = 25);

		PLShipComponent retComponent = null;
		float chaosLevel = 4;
		switch(randNum)
		{
		case 0:
		case 1:
		case 2:
			retComponent = PLReactor.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 3:
		case 4:
			retComponent = PLShieldGenerator.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 5:
		case 6:
			retComponent = PLWarpDrive.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 7:
		case 8:
			retComponent = PLHull.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 9:
		case 10:
			retComponent = PLCPU.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 11:
		case 12:
			retComponent = PLWarpDriveProgram.CreateRandom (chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 13:
			retComponent = PLHullPlating.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 14:
		case 15:
			retComponent = PLThruster.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 16:
		case 17:
			retComponent = PLTurret.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 18:
			retComponent = PLTrackerMissile.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 19:
			retComponent = PLManeuverThruster.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 20:
			retComponent = PLInertiaThruster.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 21:
			retComponent = PLAutoTurret.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 22:
			retComponent = PLCaptainsChair.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 23:
			retComponent = PLExtractor.CreateRandom(chaosLevel, UnityEngine.Random.Range(0, 50000000));
			break;
		case 24:
			// Unlike the other cases, the nuclear device is built directly and ignores both
			// chaosLevel and the random seed.
			retComponent = new PLNuclearDevice(ENuclearDeviceType.WD_TACTICAL,0);
			break;
		}

		// Adds a fifth of the server's ChaosLevel, rounded, on top of the level the factory chose.
		// For example, ChaosLevel 7 gives 1.4, which rounds to 1 extra level. Without a server
		// instance nothing is added.
		retComponent.Level += Mathf.RoundToInt(((PLServer.Instance != null) ? (PLServer.Instance.ChaosLevel * 0.2f) : 0f));
		return retComponent;
	}


	/// <summary>
	/// Returns 1 + (Level × percent) raised to pow. At Level 0 it always returns 1, and with the
	/// default pow the growth is linear in Level.
	/// </summary>
	public float LevelMultiplier(float percent, float pow = 1f){
		return 1 + Mathf.Pow (Level * percent, pow);
	}


	public virtual void AddStats(PLShipStats inStats)
	{
	}

	public virtual void LateAddStats(PLShipStats inStats)
	{
	}

	public virtual void FinalLateAddStats(PLShipStats inStats)
	{
	}

	public virtual void Update()
	{
	}

	public virtual void LateUpdate()
	{
	}

	public virtual void Tick()
	{
		TickCount++;
	}
	public PLShipStats ShipStats
	{
		get
		{
			return this.m_ShipStats;
		}
		set
		{
			this.m_ShipStats = value;
		}
	}

	public bool IsEquipped{
		get{
			return this.m_IsEquipped;
		}
	}

	public int CargoVisualPrefabID{
		get{
			return this.m_CargoVisualPrefabID;
		}
		set{
			this.m_CargoVisualPrefabID = value;
		}
	}

	public bool IsPowered{
		get{
			return m_IsPowered;
		}
		set{
			m_IsPowered = value;
		}
	}
	/// <summary>
	/// With percent set to 1.4 and pow left at 1, the price is multiplied by 1 + 1.4 × Level. Level
	/// 2, for example, gives a factor of 3.8 before rounding.
	/// </summary>
	public override int GetScaledMarketPrice (bool inIsSellPrice)
	{
		return Mathf.RoundToInt(base.GetScaledMarketPrice (inIsSellPrice) * LevelMultiplier(Price_LevelMultiplierExponent));
	}

	public virtual void Equip ()
	{
		this.m_IsEquipped = true;
		return;
	}

	public virtual void Unequip ()
	{
		this.m_IsEquipped = false;
		return;
	}

	/// <summary>
	/// Disposing a component only unequips it, so any subclass Unequip override also runs on
	/// dispose.
	/// </summary>
	public void Dispose ()
	{
		this.Unequip();
	}
	#region HashCreation
	/// <summary>
	/// Packs the fields into 29 bits: 6 bits of actual slot type at 0, 6 bits of subtype at 6, 5
	/// bits of level at 12, 6 bits of subtype data at 17 and 6 bits of visual slot at 23. For
	/// example, the inputs 6, 2, 3, 1, 6 pack to 6 + 128 + 12288 + 131072 + 50331648 = 50475142.
	/// </summary>
	public static uint createHashFromInfo(int inAST, int inSubType, int inLevel, int inSubTypeData0, int inVisualSlot){
		int astPart = ((inAST) & 0b00111111);//6 Bits Actual Slot Type
		int subTypePart = ((inSubType & 0b00111111) << 6);//6 Bits SubType
		// Values outside a field's width are cut by the mask, so Level 33 is stored as 1 and a
		// subtype of 64 is stored as 0.
		int levelPart = ((inLevel & 0b00011111) << 12);//5 Bits Level
		int subTypeData0Part = ((inSubTypeData0 & 0b00111111) << 17);//6 Bits Sub Type Data 0
		int visualSlotPart = ((inVisualSlot & 0b00111111) << 23);//6 Bits Visual Slot type
		return (uint)(astPart | subTypePart | levelPart | subTypeData0Part | visualSlotPart);
	}
	/// <summary>
	/// Uses the same layout as createHashFromInfo but reads the live properties, so any component
	/// that reports the same five values produces the same hash.
	/// </summary>
	public override UInt32 getHash ()
	{
		int astPart = ((int)ActualSlotType & 0b00111111);//6 Bits Actual Slot Type
		int subTypePart = ((SubType & 0b00111111) << 6);//6 Bits SubType
		int levelPart = ((Level & 0b00011111) << 12);//5 Bits Level
		int subTypeData0Part = ((SubTypeData & 0b00111111) << 17);//6 Bits Sub Type Data 0
		int visualSlotPart = (((int)VisualSlotType & 0b00111111) << 23);//6 Bits Visual Slot type
		return (UInt32)(astPart | subTypePart | levelPart | subTypeData0Part | visualSlotPart);
	}
	public string getUniqueStringHash(){
		return getHash().ToString();
	}

	/// <summary>
	/// Unpacks the layout written by getHash and hands the subtype, level and subtype data to the
	/// factory of the matching slot-type number.
	/// </summary>
	public static PLShipComponent CreateShipComponentFromHash(int inHash, SaveGameData inData = null){
		UInt32 astPart = (UInt32)(inHash & 0b00111111);//6 Bits Actual Slot Type
		UInt32 subtypePart = (UInt32)((inHash >> 6) & 0b00111111);//6 Bits SubType
		UInt32 levelPart = (UInt32)((inHash >> 12) & 0b00011111);//5 Bits Level
		UInt32 subtypeData0Part = (UInt32)((inHash >> 17) & 0b00111111);//6 Bits Sub Type Data 0
		UInt32 visualSlotPart = (UInt32)((inHash >> 23) & 0b00111111);//6 Bits Visual Slot Type

		// When a save reports SaveVerID below 49, the hash is read with a 4-bit level at bit 12,
		// subtype data at bit 16 and visual slot at bit 22.
		if(inData != null && inData.SaveVerID < 49){
			levelPart = (UInt32)((inHash >> 12) & 0b00001111);//4 Bits Level
			subtypeData0Part = (UInt32)((inHash >> 16) & 0b00111111);//6 Bits Sub Type Data 0
			visualSlotPart = (UInt32)((inHash >> 22) & 0b00111111);//6 Bits Visual Slot Type
		}

		PLShipComponent comp = null;
		// Slot-type values with no case, including 0, leave comp null, and the method then returns
		// null.
		switch (astPart) {
		case 0:
			break;
		case 1:
			comp = PLShieldGenerator.CreateShieldGeneratorFromHash((int)subtypePart, (int)levelPart, (int)subtypeData0Part);
			break;
		case 2:
			comp = PLWarpDrive.CreateWarpDriveFromHash((int)subtypePart, (int)levelPart, (int)subtypeData0Part);
			break;
		case 3:
			comp = PLReactor.CreateReactorFromHash ((int)subtypePart, (int)levelPart, (int)subtypeData0Part);
			break;
		case 5:
			comp = PLSensor.CreateSensorFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 6:
			comp = PLHull.CreateHullFromHash ((int)subtypePart, (int)levelPart, (int)subtypeData0Part);
			break;
		case 7:
			comp = PLCPU.CreateCPUFromHash((int)subtypePart, (int)levelPart, (int)subtypeData0Part);
			break;
		case 8:
			comp = PLOxygenGenerator.CreateO2GeneratorFromHash ((int)subtypePart, (int)levelPart, (int)subtypeData0Part);
			break;
		case 9:
			comp = PLThruster.CreateThrusterFromHash((int)subtypePart, (int)levelPart, (int)subtypeData0Part);
			break;
		case 10:
			comp = PLTurret.CreateTurretFromHash ((int)subtypePart, (int)levelPart, (int)subtypeData0Part);
			break;
		case 11:
			comp = PLMegaTurret.CreateMainTurretFromHash ((int)subtypePart, (int)levelPart, (int)subtypeData0Part);
			break;
		case 16:
			comp = PLHullPlating.CreateHullPlatingFromHash((int)subtypePart, (int)levelPart, (int)subtypeData0Part);
			break;
		case 17:
			comp = PLWarpDriveProgram.CreateWarpDriveProgramFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 18:
			comp = PLVirus.CreateVirusFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 19:
			comp = PLNuclearDevice.CreateNuclearDeviceFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 20:
			comp = PLTrackerMissile.CreateTrackerMissileFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 21:
			comp = PLScrapCargo.CreateScrap((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 22:
			comp = PLDistressSignal.CreateDistressSignalFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 23:
			comp = PLMissionShipComponent.CreateMissionComponentFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 24:
			comp = PLAutoTurret.CreateAutoTurretFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 25:
			comp = PLInertiaThruster.CreateInertiaThrusterFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 26:
			comp = PLManeuverThruster.CreateManeuverThrusterFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 27:
			comp = PLCaptainsChair.CreateCaptainsChairFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 28:
			comp = PLExtractor.CreateExtractorFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 30:
			comp = PLFBRecipeModule.CreateRecipeFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 31:
			comp = PLBiscuitBombComponent.CreateBiscuitBombFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 32:
			comp = PLSensorDish.CreateSensorDishFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 33:
			comp = PLCloakingSystem.CreateCloakingSystemFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 34:
			comp = PLPolytechModule.CreatePolytechModuleFromHash((int)subtypePart, (int)levelPart, (short)subtypeData0Part);
			break;
		case 35:
			comp = new PLPoweredArmor((int)levelPart);
			break;
		}

		//set visual slot to the marker found in this hash
		if (comp != null) {
			// The visual slot is restored from the hash. If that field decodes to E_NONE, the
			// component falls back to its actual slot type.
			comp.VisualSlotType = (ESlotType)(int)visualSlotPart;
			
			if (comp.VisualSlotType == ESlotType.E_NONE) {
				comp.VisualSlotType = comp.ActualSlotType;
			}
		}
		return comp;
	}
	#endregion
	/// <summary>
	/// Assigning an unchanged value leaves ServerComponentUpdateTime untouched, so only real
	/// changes refresh the timestamp.
	/// </summary>
	public int SubType {
		get {
			return m_SubType;
		}
		set {
			if(m_SubType != value){
				ServerComponentUpdateTime = Time.time;
			}
			m_SubType = value;
		}
	}

	public short SubTypeData {
		get {
			return m_SubTypeData0;
		}
		set {
			if(m_SubTypeData0 != value){
				ServerComponentUpdateTime = Time.time;
			}
			m_SubTypeData0 = value;
		}
	}
	public int Level {
		get {
			return m_Level;
		}
		set {
			if(m_Level != value){
				ServerComponentUpdateTime = Time.time;
			}
			m_Level = value;
		}
	}
	public int SortID {
		get {
			return m_SortID;
		}
		set {
			if(m_SortID != value){
				ServerComponentUpdateTime = Time.time;
			}
			m_SortID = value;
		}
	}
	/// <summary>
	/// SlotType and VisualSlotType read and write the same m_VisualSlotType field, so setting
	/// either one changes both.
	/// </summary>
	public ESlotType SlotType {
		get {
			return this.m_VisualSlotType;
		}
		set {
			if(m_VisualSlotType != value){
				ServerComponentUpdateTime = Time.time;
			}
			this.m_VisualSlotType = value;
		}
	}
	public ESlotType VisualSlotType{
		get{
			return this.m_VisualSlotType;
		}
		set{
			if(m_VisualSlotType != value){
				ServerComponentUpdateTime = Time.time;
			}
			this.m_VisualSlotType = value;
		}
	}
	public bool CanBeDroppedOnShipDeath {
		get {
			return m_CanBeDroppedOnShipDeath;
		}
		set {
			m_CanBeDroppedOnShipDeath = value;
		}
	}
	/// <summary>
	/// Each warp while Unstable raises the jump counter. At Level 0 the counter is reset on every
	/// warp, so level-0 components never get downgraded.
	/// </summary>
	public virtual void OnWarp(){
		if (Unstable) {
			this.Unstable_JumpCounter++;
		}
		if (Level == 0)
			Unstable_JumpCounter = 0; //don't max out at 0

		//once unstable jump is maxed, downgrade by 1 and set counter back to 0
		if (Unstable_JumpCounter > 6) {
			// The counter must pass 6, so the seventh counted unstable warp lowers the level by
			// one and starts the count over. Level never goes below 0.
			Unstable_JumpCounter = 0;
			if (Level > 0) {
				Level--;
			}
		}
	}
	/// <summary>
	/// Warping to a sector currently does the same as a plain warp. Subclasses can override this to
	/// use the sector info.
	/// </summary>
	public virtual void OnWarpToSector(PLSectorInfo sectorInfo){
		OnWarp();
	}
}
