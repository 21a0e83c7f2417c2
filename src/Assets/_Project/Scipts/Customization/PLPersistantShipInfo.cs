/*
 * Keeps one ship's identity and state so that a live ship can be spawned from it on demand and
 * reconfigured after spawning. CreateShipInstance spawns the ship through the encounter and
 * applies the stored modifiers. It then starts coroutines on PLServer.Instance that wait some
 * frames before pushing onto the spawned object the stored hull and shield fractions, a
 * modifier-based name prefix and, for relic hunters, extra stats. The spawned ship is held in
 * m_ShipInstance, which both blocks a second spawn and is the object every late-setup coroutine
 * writes to. OnWarp is an empty hook that subclasses override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLPersistantShipInfo
{
	private float m_AutoCombatStrength = 0.1f;

	private EShipType m_Type;

	private int m_FactionID;

	private bool m_Destroyed;

	private bool m_ShipStatsHaveBeenSetup;

	public PLSectorInfo MyCurrentSector;

	/// <summary>
	/// Null until CreateShipInstance spawns a ship or ShipInstance is assigned; while it is
	/// non-null, CreateShipInstance will not spawn another.
	/// </summary>
	private PLShipInfoBase m_ShipInstance;

	/// <summary>
	/// When true, CreateShipInstance does not spawn, and the rival subclass's OnWarp adds no sales.
	/// </summary>
	private bool m_IsShipDestroyed;

	private bool m_IsFlagged;

	private bool m_ForcedHostile;

	private bool m_ForcedHostileAll;

	private int m_ForcedHostileToFactionID = -1;

	private int m_ForcedHostileToShipID = -1;

	private string m_ForcedHostileName = "";

	private bool m_EnsureNoCrew;

	private string m_ShipName;

	private string m_SelectedActorID;

	private int m_BiscuitsSold;

	private TraderPersistantDataEntry m_OptionalTPDE;

	private List<ComponentOverrideData> m_CompOverrides = new List<ComponentOverrideData>();

	/// <summary>
	/// Fraction of HullMax to apply after spawn; exactly 1 means the spawned hull is left as it is.
	/// </summary>
	private float m_HullPercent = 1f;

	private float m_ShldPercent = 1f;

	private int m_BeaconIDInSector = -1;

	private bool m_IsRelicHunter;

	private string m_RelicHunter_DataString;

	private string m_RelicHunter_CrewString;

	/// <summary>
	/// Handed to the spawned ship through SetModifiers; the name coroutine reads the modifiers back
	/// from the ship, not from this field.
	/// </summary>
	private int m_Modifiers;

	public PLPersistantShipInfo(EShipType inType, int inFactionID, PLSectorInfo inSector, int inModifiers = 0, bool isDestroyed = false, bool isFlagged = false, bool ensureNoCrew = false, int forcedHostileToFaction = -1, int forcedHostileToShip = -1)
	{
		this.m_Type = inType;
		this.FactionID = inFactionID;
		this.MyCurrentSector = inSector;
		this.m_IsShipDestroyed = isDestroyed;
		this.m_IsFlagged = isFlagged;
		this.m_ForcedHostile = false;
		this.m_ForcedHostileAll = false;
		this.m_ForcedHostileToFactionID = forcedHostileToFaction;
		this.m_ForcedHostileToShipID = forcedHostileToShip;
		this.ForcedHostileName = "";
		this.ShipName = "";
		this.SelectedActorID = "";
		this.m_Modifiers = inModifiers;
		this.EnsureNoCrew = ensureNoCrew;
		// Sector commanders keep the full hull. Every other type rolls: below 0.35 stays at 1,
		// 0.35 to 0.7 gets 0.9 to 1, and the rest gets 0.7 to 0.95. For example, a roll of 0.8
		// lands in the last band. ShldPercent is not rolled and stays at 1.
		if (!PLShipInfoBase.IsTypeSectorCmdr(inType))
		{
			float value = UnityEngine.Random.value;
			if (value < 0.35f)
			{
				this.m_HullPercent = 1f;
			}
			else if (value < 0.7f)
			{
				this.m_HullPercent = UnityEngine.Random.Range(0.9f, 1f);
			}
			else
			{
				this.m_HullPercent = UnityEngine.Random.Range(0.7f, 0.95f);
			}
		}
	}

	/// <summary>
	/// Membership test over a fixed list of types; any type not listed, including E_NONE, returns
	/// false.
	/// </summary>
	public bool IsCrewedShip()
	{
		switch (this.Type)
		{
		case EShipType.E_ALCHEMIST:
		case EShipType.E_ANNIHILATOR:
		case EShipType.E_CARRIER:
		case EShipType.E_DESTROYER:
		case EShipType.E_FLUFFY_DELIVERY:
		case EShipType.E_FLUFFY_TWO:
		case EShipType.E_INTREPID:
		case EShipType.E_INTREPID_SC:
		case EShipType.E_ABYSS_PLAYERSHIP:
		case EShipType.E_OUTRIDER:
		case EShipType.E_ROLAND:
		case EShipType.E_STARGAZER:
		case EShipType.E_WDCRUISER:
		case EShipType.E_CIVILIAN_STARTING_SHIP:
		{
			return true;
		}
		}
		return false;
	}

	private IEnumerator LateSetupRelicHunterInfo()
	{
		// Each yield return 0 waits one frame, so this body runs two frames after
		// CreateShipInstance starts it.
		yield return 0;
		yield return 0;
		if (this.m_ShipInstance != null)
		{
			this.m_ShipInstance.IsRelicHunter = true;
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				// Retargets the stored forced hostility at the current player ship; if there is no
				// player ship, the earlier value stays.
				this.m_ForcedHostileToShipID = PLEncounterManager.Instance.PlayerShip.ShipID;
			}
			this.m_ShipInstance.MyStats.FormatToDataString(this.m_RelicHunter_DataString);
			this.m_ShipInstance.MyStats.FormatToCrewString(this.m_RelicHunter_CrewString);
			this.m_ShipInstance.NumberOfFuelCapsules *= 5;
			// Credits scale with combat level: a level of 12.3 gives 5000 + round(1230) = 6230.
			this.m_ShipInstance.CreditsLeftBehind = 5000 + Mathf.RoundToInt(this.m_ShipInstance.GetCombatLevel() * 100f);
		}
		yield break;
	}

	private IEnumerator LateSetupHullAndShieldsPercent()
	{
		// Waits six frames, so it runs after the relic hunter setup that starts in the same
		// CreateShipInstance call.
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		if (this.m_ShipInstance != null)
		{
			// A fraction of exactly 1 skips the write and keeps whatever current value the spawned
			// component already has.
			if (this.m_HullPercent != 1f)
			{
				PLHull shipComponent = this.m_ShipInstance.MyStats.GetShipComponent<PLHull>(ESlotType.E_COMP_HULL, false);
				if (shipComponent != null)
				{
					// Example: HullMax 800 with m_HullPercent 0.85 sets Current to 680. A ship
					// without a hull component is left unchanged.
					shipComponent.Current = this.m_ShipInstance.MyStats.HullMax * this.m_HullPercent;
				}
			}
			if (this.m_ShldPercent != 1f)
			{
				PLShieldGenerator shipComponent2 = this.m_ShipInstance.MyStats.GetShipComponent<PLShieldGenerator>(ESlotType.E_COMP_SHLD, false);
				if (shipComponent2 != null)
				{
					shipComponent2.Current = this.m_ShipInstance.MyStats.ShieldsMax * this.m_ShldPercent;
				}
			}
		}
		yield break;
	}

	private IEnumerator LateSetupFullShipNameFromModifiers()
	{
		yield return 0;
		yield return 0;
		yield return 0;
		// After three frames, non-master clients keep waiting frame by frame until the ship has a
		// non-empty name and a serialized view, so that they prefix the name they received. The
		// master client skips this wait.
		while ((this.m_ShipInstance.ShipNameValue == string.Empty || this.m_ShipInstance.GetHasSerializedView != true) && !PhotonNetwork.isMasterClient)
		{
			yield return 0;
		}
		if (this.m_ShipInstance.GetModifiers() != 0)
		{
			// Scans modifier indices 0 to 15 in order. The first modifier present decides the
			// single prefix and ends the coroutine. That includes an unlisted modifier hitting
			// default, which adds nothing, so at most one adjective is ever applied.
			for (int num = 0; num < 16; num++)
			{
				EShipModifierType eShipModifierType = (EShipModifierType)num;
				if (this.m_ShipInstance.HasModifier(eShipModifierType))
				{
					switch (eShipModifierType)
					{
					case EShipModifierType.ARMORED:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Armored ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.SWIFT:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Swift ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.BRUTAL:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Brutal ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.ELITE:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Elite ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.SILENT:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Silent ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.IRRADIATED:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Irradiated ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.NEGLECTED:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Neglected ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.SECURE:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Secure ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.VULNERABLE:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Vulnerable ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.CORRUPTED:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Corrupted ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.LEGENDARY:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Legendary ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.REPUTABLE:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Reputable ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.MISSILE_DEFENSE_SYSTEM:
					{
						// This modifier's prefix word is "Evasive", not its enum name.
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Evasive ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					case EShipModifierType.FROZEN:
					{
						this.m_ShipInstance.ShipNameValue = PLLocalize.Localize("Frozen ", false) + PLLocalize.Localize(this.m_ShipInstance.ShipNameValue, false);
						yield break;
					}
					default:
					{
						yield break;
					}
					}
				}
			}
		}
		yield break;
	}

	public virtual void OnWarp()
	{
	}

	/// <summary>
	/// Does nothing if a ship already exists or the ship is recorded as destroyed. SetModifiers
	/// runs before the coroutines start because the name coroutine reads the modifiers back through
	/// GetModifiers and HasModifier. The coroutines run on PLServer.Instance because StartCoroutine
	/// belongs to MonoBehaviour, which this class does not derive from.
	/// </summary>
	public void CreateShipInstance(PLPersistantEncounterInstance cpei)
	{
		if (this.m_ShipInstance == null && !this.m_IsShipDestroyed)
		{
			// Spawned at the zero vector with a default rotation, and this record is passed to the
			// spawn call.
			this.m_ShipInstance = cpei.SpawnEnemyShip(this.m_Type, this, default(Vector3), default(Quaternion));
			this.m_ShipInstance.SetModifiers(this.m_Modifiers);
			PLServer.Instance.StartCoroutine(this.LateSetupHullAndShieldsPercent());
			PLServer.Instance.StartCoroutine(this.LateSetupFullShipNameFromModifiers());
			if (this.m_IsRelicHunter)
			{
				PLServer.Instance.StartCoroutine(this.LateSetupRelicHunterInfo());
			}
		}
	}

	public float AutoCombatStrength
	{
		get
		{
			return this.m_AutoCombatStrength;
		}
		set
		{
			this.m_AutoCombatStrength = value;
		}
	}

	public bool ShipStatsHaveBeenSetup
	{
		get
		{
			return this.m_ShipStatsHaveBeenSetup;
		}
		set
		{
			this.m_ShipStatsHaveBeenSetup = value;
		}
	}

	public void ChaosTick()
	{
	}

	public PLShipInfoBase ShipInstance
	{
		get
		{
			return this.m_ShipInstance;
		}
		// Assigning a ship here also stops CreateShipInstance from spawning another.
		set
		{
			this.m_ShipInstance = value;
		}
	}

	public bool IsShipDestroyed
	{
		get
		{
			return this.m_IsShipDestroyed;
		}
		set
		{
			this.m_IsShipDestroyed = value;
		}
	}

	public EShipType Type
	{
		get
		{
			return this.m_Type;
		}
		set
		{
			this.m_Type = value;
		}
	}

	public int FactionID
	{
		get
		{
			return this.m_FactionID;
		}
		set
		{
			this.m_FactionID = value;
		}
	}

	public string ShipName
	{
		get
		{
			return this.m_ShipName;
		}
		set
		{
			this.m_ShipName = value;
		}
	}

	public List<ComponentOverrideData> CompOverrides
	{
		get
		{
			return this.m_CompOverrides;
		}
		set
		{
			this.m_CompOverrides = value;
		}
	}

	public float HullPercent
	{
		get
		{
			return this.m_HullPercent;
		}
		set
		{
			this.m_HullPercent = value;
		}
	}

	public float ShldPercent
	{
		get
		{
			return this.m_ShldPercent;
		}
		set
		{
			this.m_ShldPercent = value;
		}
	}

	public bool IsFlagged
	{
		get
		{
			return this.m_IsFlagged;
		}
		set
		{
			this.m_IsFlagged = value;
		}
	}

	public bool ForcedHostile
	{
		get
		{
			return this.m_ForcedHostile;
		}
		set
		{
			this.m_ForcedHostile = value;
		}
	}

	public bool ForcedHostileAll
	{
		get
		{
			return this.m_ForcedHostileAll;
		}
		set
		{
			this.m_ForcedHostileAll = value;
		}
	}

	public string ForcedHostileName
	{
		get
		{
			return this.m_ForcedHostileName;
		}
		set
		{
			this.m_ForcedHostileName = value;
		}
	}

	public string SelectedActorID
	{
		get
		{
			return this.m_SelectedActorID;
		}
		set
		{
			this.m_SelectedActorID = value;
		}
	}

	public int Modifiers
	{
		get
		{
			return this.m_Modifiers;
		}
		set
		{
			this.m_Modifiers = value;
		}
	}

	public int BiscuitsSold
	{
		get
		{
			return this.m_BiscuitsSold;
		}
		set
		{
			this.m_BiscuitsSold = value;
		}
	}

	public TraderPersistantDataEntry OptionalTPDE
	{
		get
		{
			return this.m_OptionalTPDE;
		}
		set
		{
			this.m_OptionalTPDE = value;
		}
	}

	public bool EnsureNoCrew
	{
		get
		{
			return this.m_EnsureNoCrew;
		}
		set
		{
			this.m_EnsureNoCrew = value;
		}
	}

	public int BeaconIDInSector
	{
		get
		{
			return this.m_BeaconIDInSector;
		}
		set
		{
			this.m_BeaconIDInSector = value;
		}
	}

	public int ForcedHostileToFactionID
	{
		get
		{
			return this.m_ForcedHostileToFactionID;
		}
		set
		{
			this.m_ForcedHostileToFactionID = value;
		}
	}

	public int ForcedHostileToShipID
	{
		get
		{
			return this.m_ForcedHostileToShipID;
		}
		set
		{
			this.m_ForcedHostileToShipID = value;
		}
	}

	public string RelicHunter_DataString
	{
		get
		{
			return this.m_RelicHunter_DataString;
		}
		set
		{
			this.m_RelicHunter_DataString = value;
		}
	}

	public string RelicHunter_CrewString
	{
		get
		{
			return this.m_RelicHunter_CrewString;
		}
		set
		{
			this.m_RelicHunter_CrewString = value;
		}
	}

	public bool IsRelicHunter
	{
		get
		{
			return this.m_IsRelicHunter;
		}
		// Read only at spawn time: setting it after CreateShipInstance has run does not start the
		// relic hunter setup.
		set
		{
			this.m_IsRelicHunter = value;
		}
	}
}
