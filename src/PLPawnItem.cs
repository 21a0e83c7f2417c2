/*
 * Base class for pawn-held items such as weapons, tools, food, grenades and armor. It stores item
 * stats (level, subtype, weight, heat, ammo) in the imported library's Obscured types, builds
 * display and stat strings, and sets market prices. It packs type, subtype and level into a
 * compact integer hash, and CreateFromInfo rebuilds a concrete subclass from those three values.
 * CreateRandom rolls loot whose level depends on the server's ChaosLevel. Setup binds the item to
 * a pawn and inventory, OnWarp lowers the level of unstable items, and the virtual hooks give
 * subclasses behaviour and visuals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class PLPawnItem : PLWare
{
	/// <summary>
	/// Subclasses pass their own enum value through base(...), and every item is tagged as a
	/// PAWN_ITEM ware.
	/// </summary>
	public PLPawnItem(EPawnItemType inType)
	{
		this.PawnItemType = inType;
		this.m_WareType = EWareType.PAWN_ITEM;
	}

	public int AnimID
	{
		get
		{
			return this.m_AnimID;
		}
		set
		{
			this.m_AnimID = value;
		}
	}

	public List<string> AvailableActions
	{
		get
		{
			return this.m_AvailableActions;
		}
		set
		{
			this.m_AvailableActions = value;
		}
	}

	public bool Active
	{
		get
		{
			return this.m_Active;
		}
		set
		{
			this.m_Active = value;
		}
	}

	public override string GetLevel()
	{
		// Level is stored zero-based, so Level 0 is shown as "1".
		return (this.Level + 1).ToString();
	}

	public int NetID
	{
		get
		{
			return this.m_NetID;
		}
		set
		{
			this.m_NetID = value;
		}
	}

	public override string Desc
	{
		get
		{
			// The text is localized on every read, while the setter stores the raw source text;
			// subclasses therefore assign untranslated strings.
			return PLLocalize.Localize(base.Desc, false);
		}
		set
		{
			base.Desc = value;
		}
	}

	public int EquipID
	{
		get
		{
			return this.m_EquipID;
		}
		set
		{
			// The timestamp is stamped only when the equip ID actually changes, so assigning the
			// same value again leaves ServerUpdatedTime alone.
			if (this.m_EquipID != value)
			{
				this.m_EquipID = value;
				this.ServerUpdatedTime = Time.time;
			}
		}
	}

	public bool CanBeEquipped
	{
		get
		{
			return this.m_CanBeEquipped;
		}
		set
		{
			this.m_CanBeEquipped = value;
		}
	}

	public float ServerUpdatedTime
	{
		get
		{
			return this.m_ServerUpdatedTime;
		}
		set
		{
			this.m_ServerUpdatedTime = value;
		}
	}

	public float Weight
	{
		get
		{
			return this.m_Weight;
		}
		set
		{
			this.m_Weight = value;
		}
	}

	public bool UsesHeat
	{
		get
		{
			return this.m_UsesHeat;
		}
		set
		{
			this.m_UsesHeat = value;
		}
	}

	public float Heat
	{
		get
		{
			return this.m_Heat;
		}
		set
		{
			this.m_Heat = value;
		}
	}

	public float HeatMax
	{
		get
		{
			return this.m_HeatMax;
		}
		set
		{
			this.m_HeatMax = value;
		}
	}

	protected string GetItemEnd()
	{
		// This suffix uses the stored level, unlike GetLevel: Level 2 gives " +2", and Level 0
		// gives no suffix.
		if (this.Level > 0)
		{
			return " +" + this.Level.ToString();
		}
		return "";
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		// The base name is empty, and subclasses override it. GetStringForType falls back to this
		// for types it does not list.
		return "";
	}

	public override string GetShortDesc()
	{
		return this.GetStringForType(this.PawnItemType).ToUpper();
	}

	public string GetStringForType(EPawnItemType inType)
	{
		// Several pistol types share one label, and any unlisted type returns GetItemName, which
		// is empty unless a subclass overrides it.
		switch (inType)
		{
		case EPawnItemType.E_FOOD:
			return "Food";
		case EPawnItemType.E_ARTIFACT:
			return "Artifact";
		case EPawnItemType.E_FIREGUN:
			return "Fire Extinguisher";
		case EPawnItemType.E_SCANNER:
			return "Scanner";
		case EPawnItemType.E_REPAIRGUN:
			return "Repair Tool";
		case EPawnItemType.E_PHASEPISTOL:
		case EPawnItemType.E_SMUGGLERS_PISTOL:
		case EPawnItemType.E_HEAVY_PISTOL:
			return "Bolt Pistol";
		case EPawnItemType.E_PIERCING_BEAM_PISTOL:
		case EPawnItemType.E_RANGER:
			return "Beam Pistol";
		case EPawnItemType.E_ARMOR:
			return "Armor";
		case EPawnItemType.E_FB_SELL_TOOL:
			return "Sell Tool";
		default:
			return this.GetItemName(false);
		}
	}

	public virtual void VRPositionUpdate()
	{
	}

	public Transform GetTargetParentTransform()
	{
		// This needs Setup to have run first, because MySetupPawn is dereferenced without a null
		// check.
		return this.MySetupPawn.CurrentItemRootTransform;
	}

	public int SubType
	{
		get
		{
			return this.m_SubType;
		}
		set
		{
			this.m_SubType = value;
		}
	}

	public int Level
	{
		get
		{
			return this.m_Level;
		}
		set
		{
			this.m_Level = value;
		}
	}

	public int AmmoCurrent
	{
		get
		{
			return this.ammoCurrent;
		}
		set
		{
			this.ammoCurrent = value;
		}
	}

	public int AmmoMax
	{
		get
		{
			return this.ammoMax;
		}
		set
		{
			this.ammoMax = value;
		}
	}

	public bool UsesAmmo
	{
		get
		{
			return this.usesAmmo;
		}
		set
		{
			this.usesAmmo = value;
		}
	}

	public bool IsOverheated
	{
		get
		{
			return this.m_IsOverheated;
		}
		set
		{
			this.m_IsOverheated = value;
		}
	}

	public float InvCameraFOVMultipler
	{
		get
		{
			return this.invCameraFOVMultipler;
		}
		set
		{
			this.invCameraFOVMultipler = value;
		}
	}

	public bool LocalPlayerIsOwner()
	{
		// The result is false when the pawn, the network manager or the pawn's player is missing.
		// Bots count as owned by the Photon master client; human players are owned when their
		// player ID matches the local one.
		return !(this.MySetupPawn == null) && !(PLNetworkManager.Instance == null) && !(this.MySetupPawn.MyPlayer == null) && ((this.MySetupPawn.MyPlayer.IsBot && PhotonNetwork.isMasterClient) || (int)PLNetworkManager.Instance.LocalPlayerID == this.MySetupPawn.MyPlayer.GetPlayerID());
	}

	public virtual GameObject GetVisualPrefab()
	{
		return PLGlobal.Instance.LaserPistolPrefab;
	}

	public virtual bool ShouldAIConsiderUsingThisRightNow()
	{
		return true;
	}

	public override string GetStatLineLeft()
	{
		// These labels line up row by row with GetStatLineRight: Level, then Weight.
		return PLLocalize.Localize("Level", false) + "\n" + PLLocalize.Localize("Weight", false) + "\n";
	}

	public override string GetStatLineRight()
	{
		// The values match GetStatLineLeft's rows: for example, Level 1 and weight 1.5 give
		// "2\n1.5\n".
		return (this.m_Level + 1).ToString() + "\n" + this.m_Weight.ToString("0.0") + "\n";
	}

	public virtual string GetTypeString()
	{
		return "";
	}

	public override int GetScaledMarketPrice(bool inIsSellPrice)
	{
		if (this.PriceBasedOnLevel)
		{
			// The price grows by 50% per level and is then rounded: a base of 1000 at Level 2
			// gives 1000 × 2.0 = 2000.
			return Mathf.RoundToInt((float)base.GetScaledMarketPrice(inIsSellPrice) * (1f + (float)this.Level * 0.5f));
		}
		return Mathf.RoundToInt((float)base.GetScaledMarketPrice(inIsSellPrice));
	}

	public override uint getHash()
	{
		// The fields are packed into bits 0–5 (type), 6–11 (subtype) and 12–15 (level), and higher
		// bits are dropped. For example, type 5, subtype 3 and Level 2 give 5 | 192 | 8192 = 8389.
		// The default subtype of -1 is packed as 63.
		int typePart = (int)this.PawnItemType & 63;
		uint subTypePart = (uint)((this.SubType & 63) << 6);
		uint levelPart = (uint)((this.Level & 15) << 12);
		return (uint)typePart | subTypePart | levelPart;
	}

	public static void GetPawnInfoFromHash(int inHash, out uint actualSlotTypePart, out uint subTypePart, out uint levelPart)
	{
		// This reverses getHash, so 8389 unpacks to 5, 3 and 2.
		actualSlotTypePart = (uint)(inHash & 63);
		subTypePart = (uint)(inHash >> 6 & 63);
		levelPart = (uint)(inHash >> 12 & 15);
	}

	public static PLPawnItem CreatePawnItemFromHash(int inHash)
	{
		uint actualSlotTypePart;
		uint inSubType;
		uint levelPart;
		PLPawnItem.GetPawnInfoFromHash(inHash, out actualSlotTypePart, out inSubType, out levelPart);
		// A subtype that was hashed from -1 comes back as 63, not -1.
		return PLPawnItem.CreateFromInfo((EPawnItemType)(int)actualSlotTypePart, (int)inSubType, (int)levelPart);
	}

	public static PLPawnItem CreateFromInfo(EPawnItemType inType, int inSubType, int inLevel)
	{
		PLPawnItem pawnItem = null;
		// A type with no case here leaves the result null, and the caller receives null.
		switch (inType)
		{
		case EPawnItemType.E_HANDS:
			pawnItem = new PLPawnItem_Hands();
			break;
		case EPawnItemType.E_PHASEPISTOL:
			pawnItem = new PLPawnItem_PhasePistol();
			break;
		case EPawnItemType.E_FB_SELL_TOOL:
			pawnItem = new PLPawnItem_FBSellTool();
			break;
		case EPawnItemType.E_REPAIRGUN:
			pawnItem = new PLPawnItem_RepairGun();
			break;
		case EPawnItemType.E_SCANNER:
			pawnItem = new PLPawnItem_Scanner();
			break;
		case EPawnItemType.E_FIREGUN:
			pawnItem = new PLPawnItem_FireGun();
			break;
		case EPawnItemType.E_FOOD:
			// A food subtype of 38 is mapped to 43 before the enum cast, so hashes that carry 38
			// produce the 43 food.
			if (inSubType == 38)
			{
				inSubType = 43;
			}
			pawnItem = new PLPawnItem_Food((EFoodType)inSubType);
			break;
		case EPawnItemType.E_ARTIFACT:
			pawnItem = new PLPawnItem_Artifact((EArtifactType)inSubType);
			break;
		case EPawnItemType.E_PIERCING_BEAM_PISTOL:
			pawnItem = new PLPawnItem_PierceLaserPistol();
			break;
		case EPawnItemType.E_HEAVY_PISTOL:
			pawnItem = new PLPawnItem_HeavyPistol();
			break;
		case EPawnItemType.E_HELD_BEAM_PISTOL:
			pawnItem = new PLPawnItem_HeldBeamPistol();
			break;
		case EPawnItemType.E_HELD_BEAM_PISTOL_W_HEALING:
			pawnItem = new PLPawnItem_HeldBeamPistol_WithHealing();
			break;
		case EPawnItemType.E_STUN_GRENADE:
			pawnItem = new PLPawnItem_StunGrenade();
			break;
		case EPawnItemType.E_VORTEX_GRENADE:
			pawnItem = new PLPawnItem_VortexGrenade();
			break;
		case EPawnItemType.E_ICE_SPIKES:
			pawnItem = new PLPawnItem_IceSpikes(0);
			break;
		case EPawnItemType.E_WD_HEAVY:
			pawnItem = new PLPawnItem_WDHeavy();
			break;
		case EPawnItemType.E_AMMO_CLIP:
			pawnItem = new PLPawnItem_AmmoClip();
			break;
		case EPawnItemType.E_SYRINGE:
			pawnItem = new PLPawnItem_Syringe((ESyringeType)inSubType);
			break;
		case EPawnItemType.E_SMUGGLERS_PISTOL:
			pawnItem = new PLPawnItem_SmugglersPistol();
			break;
		case EPawnItemType.E_RANGER:
			pawnItem = new PLPawnItem_Ranger();
			break;
		case EPawnItemType.E_HAND_SHOTGUN:
			pawnItem = new PLPawnItem_HandShotgun();
			break;
		case EPawnItemType.E_BURST_PISTOL:
			pawnItem = new PLPawnItem_BurstPistol();
			break;
		case EPawnItemType.E_ARMOR:
			pawnItem = new PLPawnItem_Armor();
			break;
		case EPawnItemType.E_QUEST_ITEM:
			pawnItem = new PLPawnItem_QuestItem(inSubType);
			break;
		case EPawnItemType.E_RESEARCH_MAT:
			pawnItem = new PLPawnItem_ResearchMaterial((EResearchMaterialType)inSubType);
			break;
		case EPawnItemType.E_KEYCARD:
			pawnItem = new PLPawnItem_Keycard(inSubType);
			break;
		case EPawnItemType.E_PULSE_GRENADE:
			pawnItem = new PLPawnItem_PulseGrenade();
			break;
		case EPawnItemType.E_MINI_GRENADE:
			pawnItem = new PLPawnItem_MiniGrenade();
			break;
		case EPawnItemType.E_ANTIFIRE_GRENADE:
			pawnItem = new PLPawnItem_AntiFireGrenade();
			break;
		case EPawnItemType.E_REPAIR_GRENADE:
			pawnItem = new PLPawnItem_RepairGrenade();
			break;
		case EPawnItemType.E_HEAL_GRENADE:
			pawnItem = new PLPawnItem_HealGrenade();
			break;
		case EPawnItemType.E_BATTERY:
			pawnItem = new PLPawnItem_Battery();
			break;
		}
		if (pawnItem != null)
		{
			// These assignments overwrite whatever the subclass constructor set, so the requested
			// type, subtype and level always win.
			pawnItem.PawnItemType = inType;
			pawnItem.SubType = inSubType;
			pawnItem.Level = inLevel;
		}
		return pawnItem;
	}

	public static PLWare CreateRandom()
	{
		// The upper bound is exclusive, so the roll is 0–19. Cases 0–8 each have a 1/20 chance,
		// ammo clips and syringes 3/20 each, and food 5/20.
		int num = UnityEngine.Random.Range(0, 20);
		PLWare plware = null;
		// Higher chaos lowers the cap passed to the subclass generators: chaos 0 gives 7, and
		// chaos 6 or above gives 1.
		float maxLevel = 7f - Mathf.Clamp((float)PLServer.Instance.ChaosLevel, 0f, 6f);
		switch (num)
		{
		case 0:
			// Each generator gets the level cap and a random integer in the range 0–49999.
			plware = PLPawnItem_BurstPistol.CreateRandom(maxLevel, UnityEngine.Random.Range(0, 50000));
			break;
		case 1:
			plware = PLPawnItem_FireGun.CreateRandom(maxLevel, UnityEngine.Random.Range(0, 50000));
			break;
		case 2:
			plware = PLPawnItem_PhasePistol.CreateRandom(maxLevel, UnityEngine.Random.Range(0, 50000));
			break;
		case 3:
			plware = PLPawnItem_Ranger.CreateRandom(maxLevel, UnityEngine.Random.Range(0, 50000));
			break;
		case 4:
			plware = PLPawnItem_RepairGun.CreateRandom(maxLevel, UnityEngine.Random.Range(0, 50000));
			break;
		case 5:
			plware = PLPawnItem_PierceLaserPistol.CreateRandom(maxLevel, UnityEngine.Random.Range(0, 50000));
			break;
		case 6:
			plware = PLPawnItem_SmugglersPistol.CreateRandom(maxLevel, UnityEngine.Random.Range(0, 50000));
			break;
		case 7:
			plware = PLPawnItem_Scanner.CreateRandom(maxLevel, UnityEngine.Random.Range(0, 50000));
			break;
		case 8:
			plware = PLPawnItem_HandShotgun.CreateRandom(maxLevel, UnityEngine.Random.Range(0, 50000));
			break;
		case 9:
		case 10:
		case 11:
			plware = new PLPawnItem_AmmoClip();
			break;
		case 12:
		case 13:
		case 14:
			plware = new PLPawnItem_Syringe(ESyringeType.HEAL_HEALTH_BONUS);
			break;
		default:
			plware = PLPawnItem_Food.CreateRandom(maxLevel, UnityEngine.Random.Range(0, 50000));
			break;
		}
		PLPawnItem plpawnItem = plware as PLPawnItem;
		if (plpawnItem != null)
		{
			// Every pawn item then gains round(ChaosLevel × 0.2) levels: chaos 3 adds 1, and chaos
			// 2 adds 0. Without a server, nothing is added.
			plpawnItem.Level += Mathf.RoundToInt((PLServer.Instance != null) ? ((float)PLServer.Instance.ChaosLevel * 0.2f) : 0f);
		}
		return plware;
	}

	public virtual void Setup(PLPawn inPawn, PLPawnInventory inInventory)
	{
		// LocalPlayerIsOwner and GetTargetParentTransform depend on the pawn reference set here.
		this.MySetupPawn = inPawn;
		this.MyInventory = inInventory;
		this.m_IsSetup = true;
		this.ServerUpdatedTime = Time.time;
	}

	public virtual bool OnAction(string inAction)
	{
		return true;
	}

	public void AddAvailableAction(string inAction)
	{
		// Duplicates are skipped, so each action appears at most once unless the list is replaced
		// through AvailableActions.
		if (!this.m_AvailableActions.Contains(inAction))
		{
			this.m_AvailableActions.Add(inAction);
		}
	}

	public virtual void UnSetup()
	{
		// Only the flag is cleared; the pawn and inventory references stay assigned.
		this.IsSetup = false;
	}

	public virtual void OnWarp()
	{
		// Each warp adds one to the counter of an unstable item. A Level 0 item has its counter
		// reset every warp, so it never degrades.
		if (this.Unstable)
		{
			this.Unstable_JumpCounter++;
		}
		if (this.Level == 0)
		{
			this.Unstable_JumpCounter = 0;
		}
		// The counter must pass 6, so an unstable Level 2 item drops to Level 1 on its seventh
		// counted warp, and the count restarts at 0.
		if (this.Unstable_JumpCounter > 6)
		{
			this.Unstable_JumpCounter = 0;
			if (this.Level > 0)
			{
				this.Level--;
				if (this.MySetupPawn == PLNetworkManager.Instance.MyLocalPawn)
				{
					PLTabMenu instance = PLTabMenu.Instance;
					string str = PLLocalize.Localize("Your [", false);
					string itemName = this.GetItemName(false);
					string str2 = PLLocalize.Localize("] has degraded to Level ", false);
					int level = this.Level;
					// The message shows the new stored level, not the Level + 1 value that
					// GetLevel displays.
					instance.TimedErrorMsg = str + itemName + str2 + level.ToString();
				}
			}
		}
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void OnActive()
	{
	}

	public virtual void OnInActive()
	{
	}

	public virtual void DrawGUI()
	{
	}

	public virtual bool IsAiming()
	{
		return false;
	}

	public virtual float GetRightArmBendTargetWeight()
	{
		return 0f;
	}

	public virtual float GetItemLayerTargetWeight()
	{
		return 1f;
	}

	public bool IsSetup
	{
		get
		{
			return this.m_IsSetup;
		}
		set
		{
			this.m_IsSetup = value;
		}
	}

	public virtual bool ShouldBeActive(float dotToFire, float aimFactorData)
	{
		// A pawn on a nonzero team uses a fixed 0.5 dot threshold.
		if (this.MySetupPawn != null && this.MySetupPawn.MyPlayer != null && (int)this.MySetupPawn.MyPlayer.TeamID != 0)
		{
			return dotToFire > 0.5f;
		}
		// Otherwise the threshold is 0.4 plus 1% of aimFactorData, capped at 0.995: 30 gives 0.7,
		// and 60 or more gives 0.995.
		return dotToFire > Mathf.Clamp(0.4f + aimFactorData * 0.01f, 0f, 0.995f);
	}

	/// <summary>
	/// Accessors convert these Obscured fields implicitly to and from plain values.
	/// </summary>
	private ObscuredInt m_NetID = -1;

	private ObscuredInt m_Level = 0;

	/// <summary>
	/// The default of -1 is packed as 63 by getHash.
	/// </summary>
	private ObscuredInt m_SubType = -1;

	private ObscuredFloat m_Weight = 1f;

	private ObscuredBool m_Active = true;

	private ObscuredInt m_EquipID;

	private ObscuredBool m_CanBeEquipped = true;

	/// <summary>
	/// This starts at the lowest float, so it is earlier than any Time.time until Setup or an
	/// EquipID change stamps it.
	/// </summary>
	private ObscuredFloat m_ServerUpdatedTime = -3.40282347E+38f;

	public EPawnItemType PawnItemType;

	protected PLPawnInventory MyInventory;

	protected int m_AnimID;

	private ObscuredInt ammoCurrent;

	private ObscuredInt ammoMax;

	protected float invCameraFOVMultipler = 1f;

	public float AIEffectiveRange = 1f;

	private ObscuredBool m_UsesHeat = false;

	private ObscuredFloat m_Heat = 0f;

	private ObscuredFloat m_HeatMax = 1f;

	private ObscuredBool m_IsOverheated = false;

	/// <summary>
	/// Subclasses set this to false to keep their price from scaling with level.
	/// </summary>
	protected ObscuredBool PriceBasedOnLevel = true;

	private ObscuredBool usesAmmo = false;

	private bool m_IsSetup;

	protected PLPawn MySetupPawn;

	public EItemUtilityType MyUtilityType;

	public EItemUtilityType MyAltUtilityType;

	/// <summary>
	/// The list is created here, so AddAvailableAction works without the setter ever being called.
	/// </summary>
	private List<string> m_AvailableActions = new List<string>();

	/// <summary>
	/// The default walk speed is 4; armor lowers it to 3.5.
	/// </summary>
	public ObscuredFloat PawnWalkSpeed = 4f;
}
