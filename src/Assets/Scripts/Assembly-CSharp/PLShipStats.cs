/*
 * Holds the computed stats of one ship and the components fitted to it, on top of the slot
 * inventory it inherits from PLShipInventory. Components enter through AddShipComponent and leave
 * through RemoveShipComponent. Both update AllComponents and the net-ID map and rerun
 * CalculateStats, which clears every stat, rebuilds it from the components sitting in their own
 * slots, and then applies ship-wide modifiers. Update removes queued components, recalculates when
 * dirty or after 0.2 s, and ticks every component. Damage enters through TakeShieldDamage and
 * TakeHullDamage, and the loadout and crew can be packed into and restored from Base64 strings.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class PLShipStats : PLShipInventory
{
	/// <summary>
	/// Owning ship. Update, TakeHullDamage and TakeShieldDamage dereference it without a null
	/// check, while CalculateStats and SafeFormatToCrewString tolerate null.
	/// </summary>
	private PLShipInfoBase m_Ship;

	/// <summary>
	/// Set by AddShipComponent and RemoveShipComponent. The next Update then recalculates stats at
	/// once instead of waiting for the 0.2 s interval, and clears the flag.
	/// </summary>
	private bool IsDirty;

	/// <summary>
	/// Stat values are stored as ObscuredFloat from CodeStage AntiCheat, which keeps them encoded
	/// in memory. The float properties below convert on each read and write.
	/// </summary>
	private ObscuredFloat m_HullCurrent, m_HullMax, m_HullArmor, m_HullDefense, m_HullSysProtection;

	private ObscuredFloat m_ShieldsCurrent, m_ShieldsMax, m_ShieldsChargeRate, m_ShieldsChargeRateMax, m_ShieldsDeflection, m_ShieldsRecoveryRate;

	private ObscuredFloat m_StartupSpeed;

	private ObscuredFloat m_ReactorTempCurrent, m_ReactorTempMax, m_ReactorTempVel, m_ReactorTotalOutput, m_ReactorTotalUsagePercent, m_ReactorOutputMax, m_ReactorBoostedOutputMax, m_ReactorHeatOutputFactor;

	private ObscuredFloat m_ReactorCoolantCapacity;

	private ObscuredFloat m_TurretCoolingSpeedFactor;

	private ObscuredFloat m_ThrustOutputCurrent, m_ThrustOutputMax, m_InertiaThrustOutputCurrent, m_InertiaThrustOutputMax, m_ManeuverThrustOutputCurrent, m_ManeuverThrustOutputMax;

	private ObscuredFloat m_WarpChargeRate, m_WarpChargeLevel, m_WarpRange;
	private ObscuredBool m_IsWarpCharging;

	/// <summary>
	/// Three entries, each reset to 0 by ClearStats. The array itself is replaced only through the
	/// ComputingPower setter.
	/// </summary>
	private ObscuredFloat[] m_ComputingPower = new ObscuredFloat[3];
	
	/// <summary>
	/// OxygenLevel starts full at 1 and is not reset by ClearStats, so it carries across
	/// recalculations. CalculateStats only clamps it to 0–1.
	/// </summary>
	private ObscuredFloat m_OxygenLevel = 1.0f, m_OxygenRefillRate;
	
	private ObscuredFloat m_EMSignature, m_QTSignature, m_LFSignature, m_RASignature;
	/// <summary>
	/// Smoothed copies of EMSignature and EMDetection that Update moves toward the live values.
	/// ClearStats leaves them alone, so a recalculation does not restart the smoothing.
	/// </summary>
	private ObscuredFloat m_EMSignatureSlow, m_EMDetectionSlow;
	private ObscuredFloat m_EMDetection, m_QTDetection, m_LFDetection, m_RADetection;
	
	private ObscuredFloat m_TurretChargeFactor, m_TurretDamageFactor;
	private ObscuredFloat m_TurretRange_Min;
	
	private ObscuredFloat m_DiplomacyBonus, m_IntimidationBonus, m_ReactorOutputFactor;
	
	private ObscuredFloat m_Mass;

	private ObscuredFloat m_SalvageStabilityPercent;

	/// <summary>
	/// Every fitted component, cargo included. GetComponentsOfType, CalculateStats and Update all
	/// walk this list, and AddShipComponent keeps it free of duplicates.
	/// </summary>
	private List<PLShipComponent> m_AllComponents = new List<PLShipComponent>();
	private List<PLPoweredShipComponent> m_AllPoweredComponents = new List<PLPoweredShipComponent>();

	/// <summary>
	/// Maps net ID to component. AddShipComponent only adds an ID not yet present, and
	/// RemoveShipComponent drops the entry before the component's NetID is reset.
	/// </summary>
	private Dictionary<int, PLShipComponent> m_ComponentIDMap = new Dictionary<int, PLShipComponent>();

	/// <summary>
	/// Queue of components to remove at the next Update. It is filled by Update's self-destruct
	/// scan, by SetupNewSortID for viruses with no free position, and by the duplicate check, then
	/// emptied after removal.
	/// </summary>
	public List<PLShipComponent> ShipCompsToSelfDestruct = new List<PLShipComponent>();

	private ObscuredFloat LastComponentUpdateTime = 0f;

	/// <summary>
	/// Starts at float.MinValue, earlier than any real time value.
	/// </summary>
	public ObscuredFloat LastPoweredComponentUpdateTime = float.MinValue;
	private ObscuredFloat m_LastReactorSetPowerLevelsTime = float.MinValue;

	private ObscuredBool m_HasUpdatedComponents = false;

	private ObscuredFloat m_CyberDefenseRating, m_CyberAttackRating;
	
	/// <summary>
	/// Per-slot-type result lists reused by GetComponentsOfType, one map for calls without cargo
	/// and one for calls with cargo.
	/// </summary>
	private PLMultiMap<PLShipComponent> CachedGetComponentResults_NoCargo = new PLMultiMap<PLShipComponent>();
	private PLMultiMap<PLShipComponent> CachedGetComponentResults_WithCargo = new PLMultiMap<PLShipComponent>();
	
	/// <summary>
	/// Preview mode lets a non-master instance assign net IDs and choose slots as the master does.
	/// It also makes CalculateStats count stats from components held outside their own slot.
	/// </summary>
	public ObscuredBool isPreview = false;
	
	public ObscuredBool CanBeDetected = true;
	
	// GentlemansWelcomeVirus
	private ObscuredBool m_QuantumShieldsCanBeEnabled;
	private ObscuredBool m_QuantumShieldDefensesActive;

	public PLShipStats(PLShipInfoBase inShip)
	{
		m_Ship = inShip;
	}

	/// <summary>
	/// Packs the fitted loadout: an int32 ship type, then the combat level, which
	/// GetShipCombatLevelFromDataString reads back as a float. After these comes an int32 hash for
	/// each non-null component outside cargo, in AllComponents order. FormatToDataString reads this
	/// layout back, and Base64 turns every 3 bytes into 4 characters.
	/// </summary>
	public string CreateDataString()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		
		binaryWriter.Write((int)Ship.ShipTypeID);
		binaryWriter.Write(Ship.GetCombatLevel());
		
		// Cargo components are left out, so a restored loadout contains only fitted components.
		foreach (PLShipComponent allComponent in AllComponents)
		{
			if (allComponent != null && !allComponent.InCargoSlot())
			{
				binaryWriter.Write((int)allComponent.getHash());
			}
		}
		
		// ToArray is allowed on a closed MemoryStream, so reading the bytes after closing the
		// writer still returns the full payload.
		binaryWriter.Close();
			
		memoryStream.Flush();
		
		string data = System.Convert.ToBase64String(memoryStream.ToArray());
		
		memoryStream.Close();
			
		return data;
	}
	
	/// <summary>
	/// Packs crew data for player classes 0–4 in two passes. Pass one writes, per class, a present
	/// flag and, if present, a byte count of talents above zero followed by one (index, value) byte
	/// pair each. Pass two writes a present flag and a byte count of equipped items (EquipID not
	/// -1), followed by an int32 hash each. Example: talents 3 at index 2 and 1 at index 7 write
	/// true, 2, 2, 3, 7, 1.
	/// </summary>
	public string CreateCrewString()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		
		for (int i = 0; i < 5; i++)
		{
			PLPlayer playerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(i);
			
			bool doesExist = playerOfClass != null;
			
			binaryWriter.Write(doesExist);
			
			if (doesExist)
			{
				//write talent points
				byte talentsUsed = 0;
				for (int j = 0; j < playerOfClass.Talents.Length; j++)
				{
					if ((int)playerOfClass.Talents[j] > 0)
						talentsUsed++;
				}
				
				// Counts, indices and values are single bytes, so each holds 0–255. The counting
				// loop and the writing loop use the same > 0 test, so the reader finds exactly
				// talentsUsed pairs.
				binaryWriter.Write(talentsUsed);
				for (int j = 0; j < playerOfClass.Talents.Length; j++)
				{
					if ((int)playerOfClass.Talents[j] > 0)
					{
						binaryWriter.Write((byte)j);
						binaryWriter.Write((byte)(int)playerOfClass.Talents[j]);
					}
				}
			}
		}

		// This pass must follow the talent pass for all classes, because the reader consumes every
		// talent block before any inventory block.
		for (int j = 0; j < 5; j++)
		{
			PLPlayer playerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(j);
			
			bool doesExist = playerOfClass != null;
			
			binaryWriter.Write(doesExist);
			
			if (doesExist)
			{
				byte length = 0;
				for (int i = 0; i < playerOfClass.MyInventory.AllItems.Count; i++)
				{
					if (playerOfClass.MyInventory.AllItems[i].EquipID != -1)
						length++;
				}
				binaryWriter.Write(length);

				for (int i = 0; i < playerOfClass.MyInventory.AllItems.Count; i++)
				{
					if (playerOfClass.MyInventory.AllItems[i].EquipID != -1)
					{
						uint hash = playerOfClass.MyInventory.AllItems[i].getHash();
						binaryWriter.Write((int)hash);
					}
				}
			}
		}
		
		binaryWriter.Close();
			
		memoryStream.Flush();
		
		string data = System.Convert.ToBase64String(memoryStream.ToArray());
		
		memoryStream.Close();
			
		return data;
	}

	/// <summary>
	/// Reads only the header: it skips the int32 ship type and returns the float that follows,
	/// without touching the component hashes.
	/// </summary>
	public static float GetShipCombatLevelFromDataString(string inDataString)
	{
		MemoryStream stream = new MemoryStream(System.Convert.FromBase64String(inDataString));
		BinaryReader binaryReader = new BinaryReader(stream);
		binaryReader.ReadInt32();
		float shipCombatLevel = binaryReader.ReadSingle();
		stream.Close();
		binaryReader.Close();
		return shipCombatLevel;
	}

	/// <summary>
	/// Reads the first int32 of a data string as the ship type. The rest of the string is not read.
	/// </summary>
	public static EShipType GetShipTypeFromDataString(string inDataString)
	{
		MemoryStream stream;
		stream = new MemoryStream(System.Convert.FromBase64String(inDataString));

		BinaryReader binaryReader = new BinaryReader(stream);
		EShipType shipTypeID = (EShipType)binaryReader.ReadInt32();
		stream.Close();
		binaryReader.Close();
		
		return shipTypeID;
	}

	/// <summary>
	/// Restores crew from a CreateCrewString payload after a 5 s wait. Crew members come from
	/// Ship.GetRelevantCrewMember, not the server's cached class list used when writing. Every
	/// present block is read in full even when there is no ship or no crew member, so the stream
	/// stays aligned for the classes after it; only the writes to the player are skipped.
	/// </summary>
	System.Collections.IEnumerator SafeFormatToCrewString(string inCrewString)
	{
		yield return new WaitForSeconds(5f);
		
		MemoryStream memoryStream = new MemoryStream(System.Convert.FromBase64String(inCrewString));
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		
		
		for (int i = 0; i < 5; i++)
		{
			PLPlayer playerOfClass = null;
			if ((UnityEngine.Object)Ship != (UnityEngine.Object)null)
			{
				playerOfClass = Ship.GetRelevantCrewMember(i, true);
			}
			
			if (binaryReader.ReadBoolean())
			{
				//read talent points
				if ((UnityEngine.Object)playerOfClass != (UnityEngine.Object)null)
					playerOfClass.ResetTalentPoints();
				
				byte talentsUsed = binaryReader.ReadByte();
				
				for (int j = 0; j < talentsUsed; j++)
				{
					byte talentIndex = binaryReader.ReadByte();
					byte talentValue = binaryReader.ReadByte();
					
					if ((UnityEngine.Object)playerOfClass != (UnityEngine.Object)null)
					{
						playerOfClass.Talents[talentIndex] = (int)talentValue;
						playerOfClass.TalentsLocalEditTime[talentIndex] = Time.time;
					}
				}
			}

		}
		
		for (int i = 0; i < 5; i++)
		{
			PLPlayer playerOfClass = null;
			if ((UnityEngine.Object)Ship != (UnityEngine.Object)null)
			{
				playerOfClass = Ship.GetRelevantCrewMember(i, true);
			}

			if (binaryReader.ReadBoolean())
			{
				// Positions for restored items start at 1 and advance only for hashes that produce
				// a PLPawnItem, so skipped hashes leave no gap. Example: hashes A, an invalid B,
				// and C give A position 1 and C position 2.
				int invCounter = 1;

				if ((UnityEngine.Object)playerOfClass != (UnityEngine.Object)null)
				{
					playerOfClass.MyInventory.Clear();
				}


				byte length = binaryReader.ReadByte();
				for (int j = 0; j < length; j++)
				{
					int itemHash = binaryReader.ReadInt32();
					if ((UnityEngine.Object)playerOfClass != (UnityEngine.Object)null)
					{
						// Hash source 0 is used for pawn items here, whereas FormatToDataString
						// passes 1 for ship components.
						PLPawnItem ware = PLWare.CreateFromHash(0, (int)itemHash) as PLPawnItem;
						if (ware != null)
						{
							// Each restored item takes a fresh ID from the server's shared
							// counter.
							playerOfClass.MyInventory.UpdateItem(
								PLServer.Instance.PawnInvItemIDCounter++,
								(int)ware.PawnItemType,
								ware.SubType,
								ware.Level,
								invCounter
							);
							invCounter++;
						}
					}
				}
			}
		}
		
		memoryStream.Close();
		binaryReader.Close();
		
	}
	
	/// <summary>
	/// Runs the restore as a coroutine on the ship, so Ship must be non-null here. The data is
	/// applied 5 s later, not when this returns.
	/// </summary>
	public void FormatToCrewString(string inCrewString)
	{
		Ship.StartCoroutine(SafeFormatToCrewString(inCrewString));
	}

	/// <summary>
	/// Replaces the whole loadout from a CreateDataString payload. Every component, cargo included,
	/// is removed first; each removal runs CalculateStats and, on the master, sends the removal
	/// RPC. The header's ship type and combat level are read only to skip past them. Hashes are
	/// then read until the stream ends, and any hash that does not produce a PLShipComponent is
	/// dropped. The final ClearStats leaves stats at their reset values, but each add set IsDirty,
	/// so the next Update rebuilds them.
	/// </summary>
	public void FormatToDataString(string inDataString)
	{
		// Removing index 0 repeatedly works because RemoveShipComponent takes the component out of
		// AllComponents, shrinking the list on each pass.
		while (AllComponents.Count > 0)
		{
			RemoveShipComponent(AllComponents[0]);
		}

		MemoryStream stream = new MemoryStream(System.Convert.FromBase64String(inDataString));

		BinaryReader binaryReader = new BinaryReader(stream);

		int shipID = binaryReader.ReadInt32();
		float shipCL = binaryReader.ReadSingle();


		// The loop checks only that the position is before the end, so a trailing fragment shorter
		// than 4 bytes makes ReadInt32 throw.
		while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
		{
			int hash = binaryReader.ReadInt32();

			PLShipComponent component = PLWare.CreateFromHash(1, (int)hash) as PLShipComponent;
			if (component != null)
			{
				AddShipComponent(component);
			}
		}

		ClearStats();
	}

	/// <summary>
	/// Returns the first non-null component of the slot type, cast with as. If that first component
	/// is not a T, the result is null even when a later one would be. Cargo is left out unless
	/// canBeCargo is true.
	/// </summary>
	public T GetShipComponent<T>(ESlotType inType, bool canBeCargo = false)
		where T: PLShipComponent
	{
		List<PLShipComponent> allOfType = GetComponentsOfType(inType, canBeCargo);
		
		for(int i = 0; i < allOfType.Count; i++)
		{
			PLShipComponent component = allOfType[i];
			
			if (component != null)
				return component as T;
		}
		
		return default(T);
	}
	
	/// <summary>
	/// Looks up the net-ID map; an unknown ID returns null.
	/// </summary>
	public PLShipComponent GetComponentFromNetID(int inNetID)
	{
		if (ComponentIDMap.ContainsKey(inNetID))
		{
			return ComponentIDMap[inNetID];
		}
		else
			return null;
	}

	/// <summary>
	/// Same lookup, cast with as, so a component of another type also gives null.
	/// </summary>
	public T GetComponentFromNetID<T>(int inNetID)
		where T: PLShipComponent
	{
		if (ComponentIDMap.ContainsKey(inNetID))
		{
			return ComponentIDMap[inNetID] as T;
		}
		else
			return default(T);
	}

	/// <summary>
	/// Gives the component the lowest SortID from 0 to the slot's MaxItems − 1 that no other
	/// component matched by GetComponentsOfType for its VisualSlotType, cargo included, already
	/// holds. The identity check stops the component's own old value from counting against it.
	/// Example: MaxItems 4, with others holding 0 and 2, gives 1.
	/// </summary>
	public void SetupNewSortID(PLShipComponent inComponent)
	{
		int minSortID = 0;
		int maxSortID = GetSlot(inComponent.VisualSlotType).MaxItems;
		inComponent.SortID = -1;
		List<PLShipComponent> allOfType = GetComponentsOfType(inComponent.VisualSlotType, true);
			
		
		for (int sortID = minSortID; sortID < maxSortID; ++sortID)
		{
			bool flag = true;

			for(int i = 0; i < allOfType.Count; i++)
			{
				PLShipComponent pLShipComponent = allOfType[i];
				if (pLShipComponent.SortID != sortID || (object)pLShipComponent == (object)inComponent)
					continue;
				flag = false;
			}
			
			if (flag)
			{
				inComponent.SortID = sortID;
				break;
			}
		}

		// SortID still -1 means every position is taken. A virus is queued for removal at the next
		// Update; any other component is flagged for self-destruction.
		if (inComponent.SortID == -1)
		{
			Debug.Log("SetupNewSortID: FlagForSelfDestruction" +
				"\nVisualSlotType:" + inComponent.VisualSlotType.ToString() + 
				"\nmaxSortID:" + maxSortID.ToString() +
				"   isMC: " + PhotonNetwork.isMasterClient.ToString()
			);

			if (inComponent.ActualSlotType == ESlotType.E_COMP_VIRUS)
			{
				ShipCompsToSelfDestruct.Add(inComponent);
			}
			else
			{
				inComponent.FlagForSelfDestruction();
			}
		}
	}
	/// <summary>
	/// Fits a component and returns it, or returns null when the component is null or is a virus
	/// with no room. On the master or in preview, a NetID of -1 draws the next value of
	/// PLShipInfoBase.ComponentIDCounter; a client keeps the ID it was given. The component is then
	/// placed, initialised, equipped if in its own slot, registered, given a SortID, and stats are
	/// recalculated.
	/// </summary>
	public PLShipComponent AddShipComponent(PLShipComponent inComponent, int inNetID = -1, ESlotType visualSlot = ESlotType.E_COMP_NONE)
	{
		if (inNetID == -1)
		{
			if (PhotonNetwork.isMasterClient || isPreview)
			{
				inNetID = PLShipInfoBase.ComponentIDCounter++;
			}
			else if (PLNetworkManager.Instance.IsInternalBuild)
			{
				Debug.Log("AddShipComponent on client without netid!");
			}
		}

		if (inComponent == null)
			return null;

		// Only the master or a preview chooses the slot. It keeps the requested visual slot if
		// that exists and has room, else uses the component's own slot if that has room, else
		// cargo; viruses are rejected instead of going to cargo. Example: a thruster requested
		// into a full thruster slot ends in E_COMP_CARGO. Clients use visualSlot as passed.
		if (PhotonNetwork.isMasterClient || isPreview)
		{
			PLSlot targetSlot = GetSlot(visualSlot);
			
			if (targetSlot == null || targetSlot.Count >= targetSlot.MaxItems)
			{
				PLSlot actualSlot = GetSlot(inComponent.ActualSlotType);
				if (actualSlot != null && actualSlot.Count < actualSlot.MaxItems)
				{
					visualSlot = inComponent.ActualSlotType;
				}
				else
				{
					if (inComponent.ActualSlotType == ESlotType.E_COMP_VIRUS)
						return null;
					
					visualSlot = ESlotType.E_COMP_CARGO;
				}
			}
		}

		IsDirty = true;
		
		PLSlot slot = GetSlot(inComponent.ActualSlotType);
		
		inComponent.VisualSlotType = visualSlot;

		bool added = true;
		AddItem(inComponent, inComponent.VisualSlotType);

		if (added)
		{
			// Init runs before Equip and before registration, so the component already holds this
			// stats object and its net ID when equipped.
			inComponent.Init(this, inNetID);
			// Equipping needs the ship's root to exist and the component to sit in its own slot,
			// so a component placed in cargo is held but not equipped. Viruses are applied through
			// EquipToShip_AsVirus instead of Equip.
			if (Ship != null && Ship.ShipRoot != null && visualSlot == inComponent.ActualSlotType)
			{
				if (visualSlot == ESlotType.E_COMP_VIRUS)
				{
					PLVirus virus = inComponent as PLVirus;
					
					if (virus != null)
						virus.EquipToShip_AsVirus(Ship);
				}
				else
				{
					inComponent.Equip();
				}
			}

			if (!AllComponents.Contains(inComponent))
			{
				AllComponents.Add(inComponent);
			}
			// When the ID is already mapped, the earlier component keeps the entry.
			if (!ComponentIDMap.ContainsKey(inNetID))
			{
				ComponentIDMap.Add(inNetID, inComponent);
			}

			// SortID is assigned after registration. If no position is free, the component is
			// queued or flagged for removal rather than refused here.
			SetupNewSortID(inComponent);
			CalculateStats();
		}

		if (inComponent != null && inComponent.ActualSlotType == ESlotType.E_COMP_VIRUS && Ship != null)
		{
			Debug.Log("AddShipComponent (virus)   " + inComponent.Name + "   ship: " + (string)Ship.ShipName);
		}

		return inComponent;
	}

	/// <summary>
	/// Removes the component registered under this ID; an unknown ID does nothing.
	/// </summary>
	public void RemoveShipComponentByNetID(int inNetID)
	{
		if (m_ComponentIDMap != null
			&& m_ComponentIDMap.ContainsKey(inNetID))
		{
			RemoveShipComponent(m_ComponentIDMap[inNetID]);
		}
	}

	/// <summary>
	/// Detaches a component and recalculates. On the master, the removal is first sent to the other
	/// clients as ship ID and net ID; this must happen before NetID is reset to -1 below. The map
	/// entry is likewise removed while NetID still holds the real ID. Viruses keep their NetID
	/// after removal; other components get -1.
	/// </summary>
	public void RemoveShipComponent(PLShipComponent inComponent)
	{
		IsDirty = true;
		if (PhotonNetwork.isMasterClient && Ship != null)
		{
			PLServer.Instance.photonView.RPC("RemoveShipComponentByNetID", PhotonTargets.Others, Ship.ShipID, inComponent.NetID);
		}

		AllComponents.Remove(inComponent);
		ComponentIDMap.Remove(inComponent.NetID);
		inComponent.Unequip();

		if (inComponent != null && inComponent.ActualSlotType == ESlotType.E_COMP_VIRUS)
		{
			Debug.Log("RemoveShipComponent (virus)   " + inComponent.Name + "   ship: " + (string)Ship.ShipName);
		}
		else
			inComponent.NetID = -1;

		RemoveItem(inComponent);

		CalculateStats();
	}

	/// <summary>
	/// Moves an inventory item to another slot type by removing and re-adding it, recalculates
	/// stats, then lets the item react through OnReSort.
	/// </summary>
	public PLSlotItem ReSortItem(PLSlotItem inItem, ESlotType inSlotType)
	{
		RemoveItem(inItem);

		AddItem(inItem, inSlotType);

		CalculateStats();

		inItem.OnReSort();

		return inItem;
	}

	public void OnComponentUpdated(PLShipComponent inComponent)
	{

	}

	/// <summary>
	/// Resets derived stats before components add theirs: totals go to 0 and factors to 1, so every
	/// AddStats pass starts from a neutral base. TurretRange_Min starts at float.MaxValue and
	/// ReactorTempMax at 0.001 rather than 0. HullCurrent and ShieldsCurrent are zeroed here too.
	/// OxygenLevel, ReactorTempCurrent, reactor output and usage, WarpChargeLevel, Mass and the
	/// smoothed EM values are not touched, so they persist across recalculations.
	/// </summary>
	private void ClearStats()
	{
		HullMax = 0f;
		HullCurrent = 0f;
		HullDefense = 0f;
		HullArmor = 0f;
		HullSysProtection = 0f;

		m_ShieldsMax = 0f;
		m_ShieldsCurrent = 0f;
		m_ShieldsChargeRate = 0f;
		ShieldsChargeRateMax = 0f;
		m_ShieldsDeflection = 0f;
		m_ShieldsRecoveryRate = 0f;

		m_ReactorTempMax = 0.001f;
		ReactorHeatOutputFactor = 1f;
		m_TurretCoolingSpeedFactor = 1f;
		m_StartupSpeed = 1f;

		m_ThrustOutputCurrent = 0f;
		m_ThrustOutputMax = 0f;
		m_ManeuverThrustOutputCurrent = 0f;
		m_ManeuverThrustOutputMax = 0f;
		m_InertiaThrustOutputCurrent = 0f;
		m_InertiaThrustOutputMax = 0f;

		m_ComputingPower[0] = 0f;
		m_ComputingPower[1] = 0f;
		m_ComputingPower[2] = 0f;

		m_OxygenRefillRate = 0f;
		m_WarpChargeRate = 0f;
		m_WarpRange = 0f;
		m_CyberDefenseRating = 0f;
		m_CyberAttackRating = 0f;

		m_EMSignature = 0f;
		m_QTSignature = 0f;
		m_LFSignature = 0f;
		m_RASignature = 0f;
		m_EMDetection = 0f;
		m_QTDetection = 0f;
		m_LFDetection = 0f;
		m_RADetection = 0f;

		TurretChargeFactor = 1f;
		TurretDamageFactor = 1f;
		TurretRange_Min = float.MaxValue;

		m_SalvageStabilityPercent = 0f;
		ReactorOutputFactor = 1f;
		m_DiplomacyBonus = 0f;
		m_IntimidationBonus = 0f;

		// Quantum shields default to allowed and inactive. CalculateStats then sets the allowed
		// flag from the ship's viruses and team.
		m_QuantumShieldsCanBeEnabled = true;
		m_QuantumShieldDefensesActive = false;
	}

	public Dictionary<int, PLShipComponent> ComponentIDMap
	{
		get
		{
			return m_ComponentIDMap;
		}
		set
		{
			m_ComponentIDMap = value;
		}
	}
	
	/// <summary>
	/// True only if an equipped polytech module in its own slot has this subtype. A ship without
	/// that slot returns false at once.
	/// </summary>
	public bool HasPTModuleOfType(EPolytechModuleType moduleType)
	{
		if (GetSlot(ESlotType.E_COMP_POLYTECH_MODULE) == null)
			return false;
		
		List<PLShipComponent> modules = GetComponentsOfType(ESlotType.E_COMP_POLYTECH_MODULE);
		
		for (int i = 0; i < modules.Count; i++)
		{
			if (modules[i].IsEquipped && modules[i].SubType == (int)moduleType)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the components whose SlotType equals inType, limited to those in their own slot
	/// unless includeCargo is true. The condition reads (Visual == Actual) | includeCargo, because
	/// | binds tighter than &amp;&amp;. The list comes from the per-type cache and is cleared and
	/// refilled on every call. If the cache hands back the same list object each time, a later call
	/// with the same type and flag rewrites a list a caller still holds, so finish with a result
	/// before calling again.
	/// </summary>
	public List<PLShipComponent> GetComponentsOfType(ESlotType inType, bool includeCargo = false)
	{
		List<PLShipComponent> allOfType = null;

		if (includeCargo)
		{
			if (!CachedGetComponentResults_WithCargo.ContainsKey((int)inType))
				CachedGetComponentResults_WithCargo.AddKey((int)inType);

			if (CachedGetComponentResults_WithCargo.ContainsKey((int)inType))
				allOfType = CachedGetComponentResults_WithCargo[(int)inType];
		}
		else
		{
			if (!CachedGetComponentResults_NoCargo.ContainsKey((int)inType))
				CachedGetComponentResults_NoCargo.AddKey((int)inType);

			if (CachedGetComponentResults_NoCargo.ContainsKey((int)inType))
				allOfType = CachedGetComponentResults_NoCargo[(int)inType];
		}

		// Null here means the cache gave no list even after AddKey. An empty fresh list is
		// returned so callers can still loop over it.
		if (allOfType == null)
		{
			Debug.Log("AllOfType is NULL");
			return new List<PLShipComponent>();
		}

		allOfType.Clear();

		for (int i = 0; i < m_AllComponents.Count; i++)
		{
			PLShipComponent pLShipComponent = m_AllComponents[i];
			if (pLShipComponent.SlotType == inType 
				&& pLShipComponent.VisualSlotType == pLShipComponent.ActualSlotType | includeCargo)
			{
				allOfType.Add(pLShipComponent);
			}
		}

		return allOfType;
	}

	public List<PLShipComponent> AllComponents
	{
		get
		{
			return m_AllComponents;
		}
		set
		{
			m_AllComponents = value;
		}
	}

	public PLShipInfoBase Ship
	{
		get
		{
			return m_Ship;
		}
		set
		{
			m_Ship = value;
		}
	}

	/// <summary>
	/// Runs in this order: queue components that report self-destruct, smooth the EM values,
	/// sometimes repair SortID clashes on the master, remove everything queued, recalculate stats
	/// if needed, run the shield and reactor updates, then tick each component. Removal comes
	/// before the timed recalculation, which then works on the reduced list.
	/// </summary>
	public void Update()
	{
		for (int i = 0; i < AllComponents.Count; ++i)
		{
			PLShipComponent component = AllComponents[i] as PLShipComponent;
			if (component.GetShouldSelfDestruct())
			{
				ShipCompsToSelfDestruct.Add(component);

				Debug.Log("Self-Destructing Comp: " + component.Name);
			}
		}
		// Lerp with factor deltaTime × 0.3 closes that share of the gap on each call. At 60 fps
		// that is 0.005 of the gap per frame, so the smoothed value takes several seconds to
		// settle.
		m_EMSignatureSlow = Mathf.Lerp(m_EMSignatureSlow, m_EMSignature, Time.deltaTime * 0.3f);
		m_EMDetectionSlow = Mathf.Lerp(m_EMDetectionSlow, m_EMDetection, Time.deltaTime * 0.3f);

		// On the master, about one call in a hundred checks each equipment slot for SortIDs that
		// are negative, past the scratch array, or used twice. Cargo, hidden cargo and virus slots
		// are skipped. Example: components holding 0, 1 and 1 mark 0 and 1, then list the second 1
		// as a duplicate.
		if (PhotonNetwork.isMasterClient && UnityEngine.Random.value < 0.01f)
		{
			CompDuplicates.Clear();
			foreach (PLSlot slot in GetAllSlots())
			{
				if (slot.Type == ESlotType.E_COMP_CARGO
					|| slot.Type == ESlotType.E_COMP_HIDDENCARGO
					|| slot.Type == ESlotType.E_COMP_VIRUS
				)
				{
					continue;
				}

				// The scratch array only grows, to the largest MaxItems seen, and is cleared for
				// each slot.
				if (itemAtIndexExists.Length < slot.MaxItems)
				{
					itemAtIndexExists = new bool[slot.MaxItems];
				}
				for (int i = 0; i < itemAtIndexExists.Length; i++)
				{
					itemAtIndexExists[i] = false;
				}

				foreach (PLShipComponent component in slot)
				{
					if (component != null)
					{
						if (component.SortID < 0 || component.SortID >= itemAtIndexExists.Length || itemAtIndexExists[component.SortID])
						{
							CompDuplicates.Add(component);
						}
						else
						{
							itemAtIndexExists[component.SortID] = true;
						}
					}
				}
			}
			// Each duplicate first tries a lower position whose slot entry is null and takes it as
			// its SortID. If none is found, a virus is queued for removal, and any other component
			// is moved to cargo, given a fresh SortID there and re-sorted.
			foreach (PLShipComponent component in CompDuplicates)
			{
				// Attempt to re-insert comp
				bool hasResolved = false;
				PLSlot slot = GetSlot(component.VisualSlotType);
				for (int i = 0; i < component.SortID; i++)
				{
					if (slot.Count > i && slot[i] == null)
					{
						// This slot is open
						component.SortID = i;
						hasResolved = true;
						break;
					}
				}
				if (!hasResolved)
				{
					// Couldn't resolve - just move to cargo
					if (component.ActualSlotType == ESlotType.E_COMP_VIRUS)
					{
						ShipCompsToSelfDestruct.Add(component);
					}
					else
					{
						component.VisualSlotType = ESlotType.E_COMP_CARGO;
						SetupNewSortID(component);
						ReSortItem(component, component.VisualSlotType);
					}
				}
			}
		}

		// The count is fixed before the loop and the queue is cleared after it, so each entry
		// present at this point is passed to RemoveShipComponent. Null entries are skipped.
		for (int i = 0, count = ShipCompsToSelfDestruct.Count; i < count; i++)
		{
			PLShipComponent component = ShipCompsToSelfDestruct[i];
			if (component != null)
			{
				RemoveShipComponent(component);
			}
		}
		ShipCompsToSelfDestruct.Clear();

		// Recalculates at once after a change, otherwise at most every 0.2 s of unscaled time, so
		// changes to the time scale do not stretch the interval.
		if (IsDirty || Time.unscaledTime - (float)LastComponentUpdateTime > 0.2f)
		{
			IsDirty = false;

			LastComponentUpdateTime = Time.unscaledTime;

			CalculateStats();
		}

		// Ship must be non-null here. The shield generator and reactor updates run on the freshly
		// calculated stats, before components tick.
		PLShieldGenerator.ShipUpdate(Ship.MyShieldGenerator, Ship);

		PLReactor.ShipUpdate(Ship, Ship.MyReactor);

		for (int i = 0; i < AllComponents.Count; ++i)
		{
			PLShipComponent pLShipComponent = AllComponents[i] as PLShipComponent;
			pLShipComponent.Tick();
		}
	}
	
	/// <summary>
	/// The master always reports true. Other instances report the stored flag, which CalculateStats
	/// sets only on the master or in preview.
	/// </summary>
	public bool HasUpdatedComponents
	{
		get
		{
			return m_HasUpdatedComponents || PhotonNetwork.isMasterClient;
		}
		set
		{
			m_HasUpdatedComponents = value;
		}
	}

	public ObscuredFloat[] ComputingPower {
		get {
			return m_ComputingPower;
		}
		set {
			m_ComputingPower = value;
		}
	}

	public float ReactorTempCurrent {
		get {
			return (float)m_ReactorTempCurrent;
		}
		set {
			m_ReactorTempCurrent = value;
		}
	}

	public float ReactorTempMax {
		get {
			return (float)m_ReactorTempMax;
		}
		set {
			m_ReactorTempMax = value;
		}
	}

	public float ReactorTotalOutput {
		get {
			return (float)m_ReactorTotalOutput;
		}
		set {
			m_ReactorTotalOutput = value;
		}
	}

	public float ReactorTotalUsagePercent {
		get {
			return (float)m_ReactorTotalUsagePercent;
		}
		set {
			m_ReactorTotalUsagePercent = value;
		}
	}

	public float ReactorOutputMax {
		get {
			return (float)m_ReactorOutputMax;
		}
		set {
			m_ReactorOutputMax = value;
		}
	}

	public float ReactorBoostedOutputMax {
		get {
			return (float)m_ReactorBoostedOutputMax;
		}
		set {
			m_ReactorBoostedOutputMax = value;
		}
	}

	public float HullArmor {
		get {
			return (float)m_HullArmor;
		}
		set {
			m_HullArmor = value;
		}
	}

	public float HullCurrent {
		get {
			return (float)m_HullCurrent;
		}
		set {
			m_HullCurrent = value;
		}
	}

	public float HullDefense {
		get {
			return (float)m_HullDefense;
		}
		set {
			m_HullDefense = value;
		}
	}
	public float HullSysProtection {
		get {
			return (float)m_HullSysProtection;
		}
		set {
			m_HullSysProtection = value;
		}
	}

	public float HullMax {
		get {
			return (float)m_HullMax;
		}
		set {
			m_HullMax = value;
		}
	}

	public float OxygenLevel {
		get {
			return (float)m_OxygenLevel;
		}
		set {
			m_OxygenLevel = value;
		}
	}

	public float OxygenRefillRate {
		get {
			return (float)m_OxygenRefillRate;
		}
		set {
			m_OxygenRefillRate = value;
		}
	}
	
	public float ShieldsChargeRate {
		get {
			return (float)m_ShieldsChargeRate;
		}
		set {
			m_ShieldsChargeRate = value;
		}
	}

	public float ShieldsDeflection {
		get {
			return (float)m_ShieldsDeflection;
		}
		set {
			m_ShieldsDeflection = value;
		}
	}

	public float ShieldsRecoveryRate {
		get {
			return (float)m_ShieldsRecoveryRate;
		}
		set {
			m_ShieldsRecoveryRate = value;
		}
	}

	public float ShieldsCurrent {
		get {
			return (float)m_ShieldsCurrent;
		}
		set {
			m_ShieldsCurrent = value;
		}
	}

	public float ShieldsMax {
		get {
			return (float)m_ShieldsMax;
		}
		set {
			m_ShieldsMax = value;
		}
	}

	public float ThrustOutputCurrent {
		get {
			return (float)m_ThrustOutputCurrent;
		}
		set {
			m_ThrustOutputCurrent = value;
		}
	}

	public float ThrustOutputMax {
		get {
			return (float)m_ThrustOutputMax;
		}
		set {
			m_ThrustOutputMax = value;
		}
	}

	public float WarpChargeRate {
		get {
			return (float)m_WarpChargeRate;
		}
		set {
			m_WarpChargeRate = value;
		}
	}

	public float WarpRange {
		get {
			return (float)m_WarpRange;
		}
		set {
			m_WarpRange = value;
		}
	}

	public float CyberDefenseRating {
		get {
			return (float)m_CyberDefenseRating;
		}
		set {
			m_CyberDefenseRating = value;
		}
	}

	public float CyberAttackRating {
		get {
			return (float)m_CyberAttackRating;
		}	
		set {
			m_CyberAttackRating = value;
		}
	}

	public float WarpChargeLevel {
		get {
			return (float)m_WarpChargeLevel;
		}
		set {
			m_WarpChargeLevel = value;
		}
	}

	public bool IsWarpCharging {
		get {
			return (bool)m_IsWarpCharging;
		}
		set {
			m_IsWarpCharging = value;
		}
	}
	
	public float EMSignature {
		get {
			return (float)m_EMSignature;
		}
		set {
			m_EMSignature = value;
		}
	}

	public float LFSignature {
		get {
			return (float)m_LFSignature;
		}
		set {
			m_LFSignature = value;
		}
	}

	public float RASignature {
		get {
			return (float)m_RASignature;
		}
		set {
			m_RASignature = value;
		}
	}

	public float EMDetection {
		get {
			return (float)m_EMDetection;
		}
		set {
			m_EMDetection = value;
		}
	}

	public float QTSignature {
		get {
			return (float)m_QTSignature;
		}
		set {
			m_QTSignature = value;
		}
	}
	
	public float QTDetection {
		get {
			return (float)m_QTDetection;
		}
		set {
			m_QTDetection = value;
		}
	}

	public float LFDetection {
		get {
			return (float)m_LFDetection;
		}
		set {
			m_LFDetection = value;
		}
	}

	public float RADetection {
		get {
			return (float)m_RADetection;
		}
		set {
			m_RADetection = value;
		}
	}

	public float ReactorCoolantCapacity {
		get {
			return (float)m_ReactorCoolantCapacity;
		}
		set {
			m_ReactorCoolantCapacity = value;
		}
	}
	
	public bool QuantumShieldsCanBeEnabled {
		get {
			return (bool)m_QuantumShieldsCanBeEnabled;
		}
		set {
			m_QuantumShieldsCanBeEnabled = value;
		}
	}

	/// <summary>
	/// Collects every component not in its own slot into a new list on each call. This covers cargo
	/// and any other mismatched slot.
	/// </summary>
	public List<PLShipComponent> GetCargo()
	{
		List<PLShipComponent> cargo = new List<PLShipComponent>();
		foreach (PLShipComponent component in AllComponents)
		{
			if (component.VisualSlotType != component.ActualSlotType)
				cargo.Add(component);
		}
		return cargo;
	}

	/// <summary>
	/// Concatenates the decimal hash of each component, cargo included, in AllComponents order and
	/// returns PLGlobal.GetMd5Hash of that text. The same loadout in a different order therefore
	/// gives a different result.
	/// </summary>
	public string GetInventoryHash()
	{
		string text = "";
		foreach (PLShipComponent component in AllComponents)
		{
			if (component != null)
			{
				text += component.getHash().ToString();
			}
		}
		return PLGlobal.GetMd5Hash(text);
	}

	/// <summary>
	/// Applies damage to the non-cargo hulls in list order and returns the total removed. For each
	/// hull, while more than 1 damage remains, it works out an effective armor and turns it into an
	/// amount removed. That amount is spent on the hull and on the ship total, and any excess past
	/// the hull's integrity carries to the next hull. Warp charge is drained and damage is reported
	/// along the way.
	/// </summary>
	public float TakeHullDamage(float inDmg, EDamageType inDmgType, PLShipInfoBase attackingShip, PLTurret turret)
	{
		float dmg = inDmg;

		List<PLShipComponent> hulls = GetComponentsOfType(ESlotType.E_COMP_HULL);
		float actualAmtTaken = 0;

		for (int i = 0; i < hulls.Count; ++i)
		{
			PLHull pL = hulls[i] as PLHull;

			if (pL != null && dmg > 1f)
			{
				float current = pL.Current;
				// Armor starts from the ship-wide HullArmor, not a per-hull value. Beam and
				// armor-piercing hits keep 80% of it for hull subtype 14, and otherwise half minus
				// 0.05. Infected hits keep 30% minus 0.2. Both results are floored at 0. Example:
				// armor 0.6 against a beam on another subtype gives 0.3 − 0.05 = 0.25.
				float armorVel = HullArmor;

				if (inDmgType == EDamageType.E_BEAM || inDmgType == EDamageType.E_ARMOR_PIERCE_PHYS)
				{
					if (pL.SubType == 14)
					{
						armorVel *= 0.8f;
					}
					else
					{
						armorVel *= 0.5f;
						armorVel -= 0.05f;
					}
					armorVel = Mathf.Clamp(armorVel, 0, float.MaxValue);
				}
				else if (inDmgType == EDamageType.E_INFECTED)
				{
					armorVel *= 0.3f; // Infected 70% bypass
					armorVel -= 0.2f; // Infected flat reduction
					armorVel = Mathf.Clamp(armorVel, 0, float.MaxValue);
				}

				// Player ships gain extra armor from 0.35 at full hull to 0.55 at empty, scaling
				// with the missing fraction. Example: 250 of 1000 hull is 0.75 missing, which adds
				// 0.50. A HullMax of 0 skips this step instead of dividing by zero.
				if (Ship.GetIsPlayerShip() && HullMax != 0)
				{
					float CurHealthPercent = 1f - Mathf.Clamp01(HullCurrent / HullMax);
					armorVel += 0.35f + CurHealthPercent * 0.20f;  // Between 35% and 55%
				}

				// The amount removed is damage minus 350 per armor point, but never less than a
				// floor share of the damage that falls from 0.7 to 0.1 as armor rises. Example:
				// 200 damage with armor 0.4 gives 200 − 140 = 60 against a floor of 200 × (0.7 −
				// 0.2) = 100, so 100 is removed. With armor 0.1 it is 165 against 130, so 165 is
				// removed.
				float amtToRemove = Mathf.Clamp(dmg - armorVel * 350, dmg * (0.7f - Mathf.Clamp(armorVel * 0.5f, 0f, 0.6f)), float.MaxValue);

				// When the hit would empty the hull, the first CPU component of subtype 18 not
				// already flagged is spent. The master announces it to everyone, it is flagged for
				// self-destruction, the hit is cancelled, and both this hull and the ship total
				// are set to 15% of HullMax. Only one such component is spent per hit on a hull.
				if (HullCurrent <= amtToRemove)
				{
					// Ooof. Time to call in the Bot CMT to prevent the inevitable...
					List<PLShipComponent> CMTs = GetComponentsOfType(ESlotType.E_COMP_CPU);

					if (CMTs != null)
					{
						foreach(PLShipComponent CMT in CMTs)
						{
							if (CMT != null && CMT.SubType == 18 && !CMT.IsFlaggedForSelfDestruction())
							{
								// BOT CMT powers on...
								if (PhotonNetwork.isMasterClient)
									PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", PhotonTargets.All, "[STR0] prevented lethal damage to ship and repaired the hull to 15%. It has been destroyed!", -1, PLServer.Instance.GetEstimatedServerMs() + 8000, true, CMT.Name_NoTranslation);

								CMT.FlagForSelfDestruction();
								amtToRemove = 0;
								pL.Current = HullMax * 0.15f;
								HullCurrent = HullMax * 0.15f;
								break;
							}
						}
					}
				}

				pL.Current -= amtToRemove;
				HullCurrent = HullCurrent - amtToRemove;
				
				Ship.VisibleDamage += amtToRemove;
				
				// Test ships tally damage per turret name, using "None" when no turret is given.
				if (Ship.IsTestShip)
				{
					string nm = "None";
					if (turret != null)
						nm = turret.GetItemName(false);
					
					if (!Ship.TestDPSDamageByTurretName.ContainsKey(nm))
						Ship.TestDPSDamageByTurretName[nm] = 0;
					
					Ship.TestDPSDamageByTurretName[nm] += amtToRemove;
				}
				
				actualAmtTaken += amtToRemove;
				
				// Progress receives the rounded running total for this call: as damage taken for
				// the player ship, or as damage dealt when a player ship is the attacker.
				if (Ship.GetIsPlayerShip())
					PLGameProgressManager.Instance.OnShipDamageTaken(Mathf.RoundToInt(actualAmtTaken));
				else if (attackingShip != null && attackingShip.GetIsPlayerShip())
					PLGameProgressManager.Instance.OnPlayerShipDamageDealt(Mathf.RoundToInt(actualAmtTaken));
				
				// Warp charge levels drop by 0.0009, 0.00035 and 0.00055 per point removed,
				// doubled for system damage, and a ready warp falls back to prepping. Example: 100
				// points of system damage lowers them by 0.18, 0.07 and 0.11.
				float percentScale = 1.0f;
				if (inDmgType == EDamageType.E_SYSTEM_DAMAGE)
					percentScale = 2;

				Ship.WarpChargeState_Levels[0] = Mathf.Clamp01(Ship.WarpChargeState_Levels[0] - amtToRemove * 0.0009f * percentScale);
				Ship.WarpChargeState_Levels[1] = Mathf.Clamp01(Ship.WarpChargeState_Levels[1] - amtToRemove * 0.00035f * percentScale);
				Ship.WarpChargeState_Levels[2] = Mathf.Clamp01(Ship.WarpChargeState_Levels[2] - amtToRemove * 0.00055f * percentScale);

				if (Ship.WarpChargeStage == EWarpChargeStage.E_WCS_READY)
					Ship.WarpChargeStage = EWarpChargeStage.E_WCS_PREPPING;

				HullCurrent = Mathf.Clamp(HullCurrent, 0f, float.MaxValue);

				// If this hull had more integrity than was removed, nothing carries on. Otherwise
				// the remaining damage shrinks by the hull's integrity before the hit. Example:
				// 200 damage against a hull at 50 passes 150 to the next hull. Damage of 1 or less
				// ends the loop.
				if (current > amtToRemove)
				{
					dmg = 0;
				}
				else
				{
					dmg -= current;
				}
			}
		}

		return actualAmtTaken;
	}

	public float LastReactorSetPowerLevelsTime
	{
		get
		{
			return (float)m_LastReactorSetPowerLevelsTime;
		}
		set
		{
			m_LastReactorSetPowerLevelsTime = value;
		}
	}

	/// <summary>
	/// Sums the maximum power draw of thrusters, warp, inertia thrusters and maneuver thrusters;
	/// conduit 0 uses this total.
	/// </summary>
	public float GetMaxUsageOfEngineering()
	{
		return GetMaxUsageOfComponentType(ESlotType.E_COMP_THRUSTER) +
		GetMaxUsageOfComponentType(ESlotType.E_COMP_WARP) +
		GetMaxUsageOfComponentType(ESlotType.E_COMP_INERTIA_THRUSTER) +
		GetMaxUsageOfComponentType(ESlotType.E_COMP_MANEUVER_THRUSTER);
	}
	

	public List<PLPoweredShipComponent> AllPoweredComponents {
		get {
			return m_AllPoweredComponents;
		}
		set {
			m_AllPoweredComponents = value;
		}
	}

	/// <summary>
	/// Cached power totals for conduits 0 to 4, and the frame in which each was computed.
	/// </summary>
	private float[] Cached_MaxUsageOfConduitID = new float[] { 0, 0, 0, 0, 0 };
	private int[] LastUpdatedFrame_Cached_MaxUsageOfConduitID = new int[] { 0, 0, 0, 0, 0 };
	/// <summary>
	/// Returns the maximum power draw on conduit 0–4, or -1 for any other ID. Each ID is recomputed
	/// at most once per frame and served from the cache otherwise. Conduit 0 sums the engineering
	/// types; 1 sums CPU, sensors, sensor dish, cloaking and polytech modules; 2 sums shields and
	/// powered armor; 3 sums the three turret types. Conduit 4 returns ReactorBoostedOutputMax
	/// instead of a sum.
	/// </summary>
	public float GetMaxUsageOfConduitID(int inID)
	{
		if (inID < 0 || inID > 4)
		{
			return -1;
		}

		if (Time.frameCount > LastUpdatedFrame_Cached_MaxUsageOfConduitID[inID])
		{
			LastUpdatedFrame_Cached_MaxUsageOfConduitID[inID] = Time.frameCount;
			switch (inID)
			{
				case 0:
					Cached_MaxUsageOfConduitID[inID] = GetMaxUsageOfEngineering();
					break;
				case 1:
					Cached_MaxUsageOfConduitID[inID] = 
						GetMaxUsageOfComponentType(ESlotType.E_COMP_CPU)
						+ GetMaxUsageOfComponentType(ESlotType.E_COMP_SENS)
						+ GetMaxUsageOfComponentType(ESlotType.E_COMP_SENSORDISH)
						+ GetMaxUsageOfComponentType(ESlotType.E_COMP_CLOAKING_SYS)
						+ GetMaxUsageOfComponentType(ESlotType.E_COMP_POLYTECH_MODULE);
					break;
				case 2:
					Cached_MaxUsageOfConduitID[inID] = 
						GetMaxUsageOfComponentType(ESlotType.E_COMP_SHLD)
						+ GetMaxUsageOfComponentType(ESlotType.E_POWERED_ARMOR);
					break;
				case 3:
					Cached_MaxUsageOfConduitID[inID] = GetMaxUsageOfComponentType(ESlotType.E_COMP_TURRET)
						+ GetMaxUsageOfComponentType(ESlotType.E_COMP_MAINTURRET)
						+ GetMaxUsageOfComponentType(ESlotType.E_COMP_AUTO_TURRET);
					break;
				case 4:
					Cached_MaxUsageOfConduitID[inID] = ReactorBoostedOutputMax;
					break;
			}
		}

		return Cached_MaxUsageOfConduitID[inID];
	}
	/// <summary>
	/// Sums GetCalculatedMaxPowerUsage_Watts over AllPoweredComponents, a list separate from
	/// AllComponents, for components whose actual slot type matches and that sit in their own slot.
	/// Powered components held in cargo therefore add nothing.
	/// </summary>
	public float GetMaxUsageOfComponentType(ESlotType inSlotType)
	{
		float amt = 0;
		for (int i = 0; i < AllPoweredComponents.Count; ++i)
		{
			PLShipComponent pLShipComponent = AllPoweredComponents[i] as PLShipComponent;

			if (inSlotType == pLShipComponent.ActualSlotType && pLShipComponent.VisualSlotType == pLShipComponent.ActualSlotType)
			{
				amt += pLShipComponent.GetCalculatedMaxPowerUsage_Watts();
			}
		}
		return amt;
	}

	/// <summary>
	/// Same sum across several slot types. List.Contains makes each check linear in the length of
	/// inSlotTypes.
	/// </summary>
	public float GetMaxUsageOfComponentTypes(List<ESlotType> inSlotTypes)
	{
		float amt = 0;
		for (int i = 0; i < AllPoweredComponents.Count; ++i)
		{
			PLShipComponent pLShipComponent = AllPoweredComponents[i] as PLShipComponent;

			if (inSlotTypes.Contains(pLShipComponent.ActualSlotType) && pLShipComponent.VisualSlotType == pLShipComponent.ActualSlotType)
			{
				amt += pLShipComponent.GetCalculatedMaxPowerUsage_Watts();
			}
		}
		return amt;
	}

	/// <summary>
	/// Reset to 1 on each recalculation; abandoned ships end with 0.
	/// </summary>
	public float TurretChargeFactor {
		get {
			return (float)m_TurretChargeFactor;
		}
		set {
			m_TurretChargeFactor = value;
		}
	}

	public float Mass {
		get {
			return (float)m_Mass;
		}
		set {
			m_Mass = value;
		}
	}

	public float TurretDamageFactor {
		get {
			return (float)m_TurretDamageFactor;
		}
		set {
			m_TurretDamageFactor = value;
		}
	}

	public float InertiaThrustOutputMax {
		get {
			return (float)m_InertiaThrustOutputMax;
		}
		set {
			m_InertiaThrustOutputMax = value;
		}
	}

	public float InertiaThrustOutputCurrent {
		get {
			return (float)m_InertiaThrustOutputCurrent;
		}
		set {
			m_InertiaThrustOutputCurrent = value;
		}
	}

	public float ManeuverThrustOutputCurrent {
		get {
			return (float)m_ManeuverThrustOutputCurrent;
		}
		set {
			m_ManeuverThrustOutputCurrent = value;
		}
	}

	public float ManeuverThrustOutputMax {
		get {
			return (float)m_ManeuverThrustOutputMax;
		}
		set {
			m_ManeuverThrustOutputMax = value;
		}
	}

	public float ReactorOutputFactor {
		get {
			return (float)m_ReactorOutputFactor;
		}
		set {
			m_ReactorOutputFactor = value;
		}
	}

	public float DiplomacyBonus {
		get {
			return (float)m_DiplomacyBonus;
		}
		set {
			m_DiplomacyBonus = value;
		}
	}

	public float IntimidationBonus {
		get {
			return (float)m_IntimidationBonus;
		}
		set {
			m_IntimidationBonus = value;
		}
	}

	public float SalvageStabilityPercent {
		get {
			return (float)m_SalvageStabilityPercent;
		}
		set {
			m_SalvageStabilityPercent = value;
		}
	}

	public float ReactorHeatOutputFactor {
		get {
			return (float)m_ReactorHeatOutputFactor;
		}
		set {
			m_ReactorHeatOutputFactor = value;
		}
	}

	/// <summary>
	/// Finds the non-cargo regular turret whose SortID equals index, so index is a slot position,
	/// not a position in the list. No match gives null.
	/// </summary>
	public PLTurret GetRegularTurretAtIndex(int index)
	{
		List<PLShipComponent> allOfType = GetComponentsOfType(ESlotType.E_COMP_TURRET);
		int num = 0;

		for(int i = 0; i < allOfType.Count; i++)
		{
			PLShipComponent current = allOfType[i];

			if (current.SortID == index)
			{
				return current as PLTurret;
			}
			num++;
		}
		return null;
	}

	/// <summary>
	/// Returns the first non-cargo main turret, or null.
	/// </summary>
	public PLTurret GetMainTurret()
	{
		return GetShipComponent<PLTurret>(ESlotType.E_COMP_MAINTURRET);
	}

	/// <summary>
	/// Runs damage through the first non-cargo shield generator and returns the part that passes
	/// through. With no generator, or with damage of 0 or less, it returns 0. A generator below
	/// MinIntegrityToCreateBubble absorbs nothing and returns the full damage. Otherwise integrity
	/// is spent against a defense multiplier, and each integrity point absorbs that many damage
	/// points.
	/// </summary>
	public float TakeShieldDamage(float inDmg, EDamageType dmgType, float DT_ShieldBoost, float shieldDamageMod, PLTurret turret)
	{
		List<PLShipComponent> allOfType = GetComponentsOfType(ESlotType.E_COMP_SHLD);

		float result = inDmg;

		PLShieldGenerator shieldGen = GetShipComponent<PLShieldGenerator>(ESlotType.E_COMP_SHLD);
		if (shieldGen != null && result > 0)
		{
			if (shieldGen.MinIntegrityToCreateBubble <= shieldGen.Current)
			{
				// Once the generator reaches its threshold, the threshold is cleared, so it keeps
				// absorbing until it is emptied again.
				shieldGen.MinIntegrityToCreateBubble = 0;

				float current = shieldGen.Current;
				float defensePercentVel = 1f;

				// Some subtypes resist one damage class with a multiplier above 1, so each of
				// their integrity points absorbs more than one damage point.
				if (dmgType == EDamageType.E_BEAM)
				{
					// Beam
					if (shieldGen.SubType == 9)
					{
						defensePercentVel = 1.1764705f;
					}
					if (shieldGen.SubType == 12)
					{
						defensePercentVel = 1.4285715f;
					}
				}
				else if (PLShipInfoBase.IsDamageTypePhysical(dmgType))
				{
					// Physical
					if (shieldGen.SubType == 7)
					{
						defensePercentVel = 1.0526316f;
					}
					if (shieldGen.SubType == 8)
					{
						defensePercentVel = 1.1111112f;
					}
					if (shieldGen.SubType == 15)
					{
						defensePercentVel = 1.25f;
					}
				}
				else
				{
					if (shieldGen.SubType == 16)
					{
						defensePercentVel = 1.1764705f;
					}
				}

				// DT_ShieldBoost and shieldDamageMod divide the multiplier, so values above 1 make
				// the shield lose integrity faster. Example: 1.25 with both at 1 stays 1.25; with
				// shieldDamageMod 2 it becomes 0.625.
				defensePercentVel *= 1f / DT_ShieldBoost
					* (1f / shieldDamageMod);

				// Absorbed damage is capped by what the remaining integrity can take, and
				// integrity lost equals absorbed damage divided by the multiplier. Example:
				// integrity 100, multiplier 1.25 and 200 damage: 125 is absorbed, integrity drops
				// by 100, and 75 is returned.
				float amtToRemove = Mathf.Min(result, shieldGen.Current * defensePercentVel);
				float actualAmtRemoved = amtToRemove / defensePercentVel;

				shieldGen.Current -= actualAmtRemoved;

				ShieldsCurrent = ShieldsCurrent - actualAmtRemoved;
				
				Ship.VisibleDamage += actualAmtRemoved;
				
				Ship.LerpedShieldBaseIllum += actualAmtRemoved * 0.02f;
				
				if (Ship.IsTestShip)
				{
					string nm = "None";
					if (turret != null)
						nm = turret.GetItemName(false);
					
					if (!Ship.TestDPSDamageByTurretName.ContainsKey(nm))
						Ship.TestDPSDamageByTurretName[nm] = 0;
					
					Ship.TestDPSDamageByTurretName[nm] += actualAmtRemoved;
				}

				result -= amtToRemove;

				// An emptied generator must regain MinIntegrityAfterDamageScaled before it absorbs
				// again.
				if (shieldGen.Current <= 0)
					shieldGen.MinIntegrityToCreateBubble = shieldGen.MinIntegrityAfterDamageScaled;
				
				return Mathf.Clamp(result, 0, float.MaxValue);
			}
			else
			{
				return inDmg;
			}
		}
		return 0;
	}

	/// <summary>
	/// Rebuilds all stats from scratch. After ClearStats, components in their own slot run Update,
	/// then AddStats, LateAddStats and FinalLateAddStats run as three full passes, each including
	/// every component in preview. Each phase therefore sees the totals left by every component in
	/// the phase before. Ship-wide effects follow in a fixed order, which matters where additions
	/// and multiplications mix. With no ship, stats stay cleared.
	/// </summary>
	private void CalculateStats()
	{
		ClearStats();

		if (PhotonNetwork.isMasterClient || isPreview)
		{
			m_HasUpdatedComponents = true;
		}

		if (Ship == null)
			return;

		for (int i = 0; i < AllComponents.Count; ++i)
		{
			PLShipComponent component = AllComponents[i];
			if (component.VisualSlotType == component.ActualSlotType)
				component.Update();
		}

		for (int i = 0; i < AllComponents.Count; ++i)
		{
			PLShipComponent component = AllComponents[i];
			if (component.VisualSlotType == component.ActualSlotType || isPreview)
				component.AddStats(this);
		}

		for (int i = 0; i < AllComponents.Count; ++i)
		{
			PLShipComponent component = AllComponents[i];
			if (component.VisualSlotType == component.ActualSlotType || isPreview)
				component.LateAddStats(this);
		}

		for (int i = 0; i < AllComponents.Count; ++i)
		{
			PLShipComponent component = AllComponents[i];
			if (component.VisualSlotType == component.ActualSlotType || isPreview)
				component.FinalLateAddStats(this);
		}

		// Without a reactor, EM signature rises by twice ReactorTotalUsagePercent, a value
		// ClearStats does not reset.
		if (Ship.MyReactor == null)
			m_EMSignature += 2f * ReactorTotalUsagePercent;

		if (Ship.GetIsPlayerShip() && PLServer.Instance != null && PLServer.Instance.IsFragmentCollected(2))
		{
			m_ShieldsMax *= 1.5f;
			m_WarpRange *= 1.15f;
		}

		for (int i = 0; i < AllComponents.Count; ++i)
		{
			PLShipComponent component = AllComponents[i];
			if (component.VisualSlotType == component.ActualSlotType)
				component.LateUpdate();
		}

		OxygenLevel = Mathf.Clamp01(OxygenLevel);

		Ship.OnCalculateStatsFinal(this);

		// Quantum shields are allowed unless the ship carries the GENTLEMENS_WELCOME virus or has
		// team ID -1.
		m_QuantumShieldsCanBeEnabled = !Ship.HasVirusOfType(EVirusType.GENTLEMENS_WELCOME) && Ship.TeamID != -1;

		if (PLServer.Instance != null && !isPreview && Ship != null)
		{
			// Crew talents scale stats by level. Each scientist level adds 10% EM detection or
			// removes 10% EM signature, depending on the talent. Each engineer level adds 20% warp
			// charge rate. Each weapons level adds 4% turret charge or turret damage, depending on
			// the talent. Example: level 3 in the scientist's detection talent gives ×1.3.
			PLPlayer scientist = PLServer.Instance.GetCachedFriendlyPlayerOfClass(2, Ship);
			if (scientist != null)
			{
				m_EMDetection *= 1f + (int)scientist.Talents[11] * 0.1f;
				m_EMSignature *= 1f - (int)scientist.Talents[12] * 0.1f;
			}

			PLPlayer engineer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(4, Ship);
			if (engineer != null)
			{
				m_WarpChargeRate *= 1f + (int)engineer.Talents[29] * 0.2f;
			}

			PLPlayer weapons = PLServer.Instance.GetCachedFriendlyPlayerOfClass(3, Ship);
			if (weapons != null)
			{
				m_TurretChargeFactor *= 1f + (int)weapons.Talents[38] * 0.04f;
				m_TurretDamageFactor *= 1f + (int)weapons.Talents[39] * 0.04f;
			}
		}

		// Shield frequency mode 0 lowers EM detection and mode 1 raises EM signature, by the
		// percentage from GetShieldFreqNegAmt.
		if (Ship.ShieldFreqMode == 0)
			m_EMDetection *= 1f - PLGlobal.GetShieldFreqNegAmt(Ship) * 0.01f;

		if (Ship.ShieldFreqMode == 1)
			m_EMSignature *= 1f + PLGlobal.GetShieldFreqNegAmt(Ship) * 0.01f;

		// Each pawn aboard adds 0.125 to LF signature, so four pawns give 0.5. This comes before
		// the SILENT multiplier, which then scales it.
		if (PLNetworkManager.Instance.CurrentGame != null)
		{
			foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
			{
				if (pawn != null && pawn.CurrentShip == Ship)
					m_LFSignature += 0.125f;
			}
		}

		// For 10 s after an EM sweep starts, EM signature and detection are multiplied by 10, or
		// by 2 when a PLAbyssShipInfo instance exists.
		if (Time.time - Ship.LastEMSweepStartTime < 10f)
		{
			if (PLAbyssShipInfo.Instance != null)
			{
				m_EMSignature *= 2f;
				m_EMDetection *= 2f;
			}
			else
			{
				m_EMSignature *= 10f;
				m_EMDetection *= 10f;
			}
		}

		// Acidic atmosphere lowers armor by 35 × the boost alpha, capped at 80% of current armor;
		// this runs before ARMORED and the other multipliers. Example: armor 1 and alpha 0.5 give
		// 17.5, capped to 0.8, leaving 0.2. E_ALCHEMIST ships are exempt.
		if (Ship.ShipTypeID != EShipType.E_ALCHEMIST)
			m_HullArmor -= Mathf.Clamp(Ship.AcidicAtmoBoostAlpha * 35f, 0f, m_HullArmor * 0.8f);

		if (Ship.IsAuxSystemActive(5))
			CyberDefenseRating += 0.5f;

		// Modifiers multiply in sequence and stack: ARMORED together with LEGENDARY doubles armor
		// twice, ×4 in all.
		if (Ship.HasModifier(EShipModifierType.ARMORED))
		{
			m_HullArmor *= 2f;
		}

		if (Ship.HasModifier(EShipModifierType.BRUTAL))
		{
			m_TurretDamageFactor *= 3f;
			m_TurretChargeFactor *= 0.5f;
		}

		if (Ship.HasModifier(EShipModifierType.SWIFT))
		{
			m_InertiaThrustOutputCurrent *= 2f;
			m_InertiaThrustOutputMax *= 2f;
			m_ManeuverThrustOutputCurrent *= 2f;
			m_ManeuverThrustOutputMax *= 2f;
			m_ThrustOutputCurrent *= 2f;
			m_ThrustOutputMax *= 2f;
		}

		if (Ship.HasModifier(EShipModifierType.ELITE))
		{
			m_HullArmor *= 1.3f;
			m_ShieldsChargeRate *= 1.8f;
			m_TurretChargeFactor *= 1.1f;
			m_TurretDamageFactor *= 1.1f;
			m_InertiaThrustOutputCurrent *= 1.3f;
			m_InertiaThrustOutputMax *= 1.3f;
			m_ManeuverThrustOutputCurrent *= 1.3f;
			m_ManeuverThrustOutputMax *= 1.3f;
			m_ThrustOutputCurrent *= 1.3f;
			m_ThrustOutputMax *= 1.3f;
			m_CyberDefenseRating *= 1.5f;
			EMDetection *= 3f;
			QTDetection *= 1.3f;
			RADetection *= 1.3f;
			LFDetection *= 1.3f;
		}

		if (Ship.HasModifier(EShipModifierType.LEGENDARY))
		{
			m_HullArmor *= 2f;
			m_ShieldsChargeRate *= 2f;
			m_TurretChargeFactor *= 1.15f;
			m_TurretDamageFactor *= 1.25f;
			m_InertiaThrustOutputCurrent *= 1.3f;
			m_InertiaThrustOutputMax *= 1.3f;
			m_ManeuverThrustOutputCurrent *= 1.3f;
			m_ManeuverThrustOutputMax *= 1.3f;
			m_ThrustOutputCurrent *= 1.5f;
			m_ThrustOutputMax *= 1.5f;
			m_CyberDefenseRating *= 3f;
			EMDetection *= 6f;
			QTDetection *= 1.3f;
			RADetection *= 1.3f;
			LFDetection *= 1.3f;
		}

		if (Ship.HasModifier(EShipModifierType.VULNERABLE))
		{
			m_HullArmor *= 0.5f;
			m_ShieldsChargeRate *= 0.5f;
		}

		if (Ship.HasModifier(EShipModifierType.NEGLECTED))
		{
			m_TurretChargeFactor *= 0.65f;
			m_TurretDamageFactor *= 0.65f;
		}

		if (Ship.HasModifier(EShipModifierType.SILENT))
		{
			EMSignature *= 0.3f;
			QTSignature *= 0.3f;
			RASignature *= 0.3f;
			LFSignature *= 0.3f;
		}

		if (Ship.HasModifier(EShipModifierType.SECURE))
			CyberDefenseRating *= 8f;

		if (Ship.IsSensorWeaknessActive(ESensorWeakness.CYBERDEF_WEAKNESS))
			CyberDefenseRating *= 0.6f;

		if (Ship.IsSensorWeaknessActive(ESensorWeakness.REACTOR_WEAKNESS))
			ReactorHeatOutputFactor *= 1.2f;

		// The race thrust factor scales every current and max thrust value.
		float raceThrustFactor = Ship.GetRaceThrustFactor();
		m_InertiaThrustOutputCurrent *= raceThrustFactor;
		m_InertiaThrustOutputMax *= raceThrustFactor;
		m_ManeuverThrustOutputCurrent *= raceThrustFactor;
		m_ManeuverThrustOutputMax *= raceThrustFactor;
		m_ThrustOutputCurrent *= raceThrustFactor;
		m_ThrustOutputMax *= raceThrustFactor;

		// Beacon values are additive amounts turned into multipliers. A shield boost of 0.25 gives
		// ×1.25 on both charge rates. The virus booster gives ×clamp01(1.1 − v): 0 leaves ×1 and
		// 0.5 gives ×0.6. An armor reduction of 1 gives ×0.7.
		float shieldBoost = PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_SHIELD_BOOST, Ship.GetIsPlayerShip());
		m_ShieldsChargeRate *= 1f + shieldBoost;
		m_ShieldsChargeRateMax *= 1f + shieldBoost;

		m_CyberDefenseRating *= Mathf.Clamp01(1.1f - PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_VIRUS_BOOSTER, Ship.GetIsPlayerShip()));
		m_HullArmor *= Mathf.Clamp01(1f - PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_ARMOR_REDUCTION, Ship.GetIsPlayerShip()) * 0.3f);

		if (Ship.GetIsPlayerShip())
		{
			m_WarpChargeRate *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_WarpChargeRate_PS;
			m_ShieldsChargeRate *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_ShieldChargeRate_PS;
			m_ShieldsChargeRateMax *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_ShieldChargeRate_PS;
		}
		else
		{
			m_WarpChargeRate *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_WarpChargeRate_Other;
			m_ShieldsChargeRate *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_ShieldChargeRate_Other;
			m_ShieldsChargeRateMax *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_ShieldChargeRate_Other;
		}

		// The thrust beacon and fragment 10 scale both current and max thrust, but the galaxy
		// thruster setting below scales only the current value.
		float thrustBoost = 1f + PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_THRUST_BOOSTER, Ship.GetIsPlayerShip());
		m_ThrustOutputCurrent *= thrustBoost;
		m_ThrustOutputMax *= thrustBoost;

		if (Ship.GetIsPlayerShip() && PLServer.Instance != null && PLServer.Instance.IsFragmentCollected(10))
		{
			m_ThrustOutputCurrent *= 1.3f;
			m_ThrustOutputMax *= 1.3f;
		}

		if (Ship.GetIsPlayerShip())
			m_ThrustOutputCurrent *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_ThrusterBoost_PS;
		else
			m_ThrustOutputCurrent *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_ThrusterBoost_Other;

		// The warp range beacon is always read with false as the player-ship flag. Half its value
		// is added, so 0.4 gives ×1.2.
		m_WarpRange *= 1f + PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_WARP_RANGE_BOOSTER, false) * 0.5f;

		float powerBoost = 1f + PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_POWER_BOOSTER, Ship.GetIsPlayerShip());
		m_ReactorOutputFactor *= powerBoost;

		if (Ship.GetIsPlayerShip())
			m_ReactorOutputFactor *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_ReactorBoost_PS;
		else
			m_ReactorOutputFactor *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_ReactorBoost_Other;

		// EM detection is scaled by 1.5 minus the clamped comms-block value: ×1.5 at 0, and ×0.5
		// at 1 or more.
		m_EMDetection *= 1.5f - Mathf.Clamp01(PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_BLOCK_COMMS, Ship.GetIsPlayerShip()));

		// Abandoned ships lose reactor output, current thrust and turret charge. They gain 3 EM
		// signature after every multiplier, so the +3 is not scaled.
		if (Ship.IsAbandoned())
		{
			m_EMSignature += 3f;
			m_ReactorOutputFactor = 0f;
			m_ThrustOutputCurrent = 0f;
			m_ManeuverThrustOutputCurrent = 0f;
			m_InertiaThrustOutputCurrent = 0f;
			m_TurretChargeFactor = 0f;
		}

		// The ship gets the last adjustment, receiving its MyStats field by reference.
		Ship.ShipFinalCalculateStats(ref Ship.MyStats);
	}

	public float StartupSpeed {
		get {
			return (float)m_StartupSpeed;
		}
		set {
			m_StartupSpeed = value;
		}
	}

	/// <summary>
	/// Unlike the other stats, this returns the ObscuredFloat itself. ClearStats resets it to 1.
	/// </summary>
	public ObscuredFloat TurretCoolingSpeedFactor
	{
		get
		{
			return m_TurretCoolingSpeedFactor;
		}
		set
		{
			m_TurretCoolingSpeedFactor = value;
		}
	}

	public float EMSignatureSlow {
		get {
			return (float)m_EMSignatureSlow;
		}
		set {
			m_EMSignatureSlow = value;
		}
	}

	public float TurretRange_Min {
		get {
			return (float)m_TurretRange_Min;
		}
		set {
			m_TurretRange_Min = value;
		}
	}
	
	public float EMDetectionSlow {
		get {
			return (float)m_EMDetectionSlow;
		}
		set {
			m_EMDetectionSlow = value;
		}
	}

	public float ReactorTempVel {
		get {
			return (float)m_ReactorTempVel;
		}
		set {
			m_ReactorTempVel = value;
		}
	}

	/// <summary>
	/// Scaled together with the charge rate by the shield beacon and the galaxy settings, but not
	/// by ELITE, LEGENDARY or VULNERABLE.
	/// </summary>
	public float ShieldsChargeRateMax {
		get {
			return (float)m_ShieldsChargeRateMax;
		}
		set {
			m_ShieldsChargeRateMax = value;
		}
	}
	
	/// <summary>
	/// Scratch data for Update's duplicate check, reused between calls.
	/// </summary>
	private bool[] itemAtIndexExists = new bool[20];
	private List<PLShipComponent> CompDuplicates = new List<PLShipComponent>();

	/// <summary>
	/// Reset to false by ClearStats on every recalculation.
	/// </summary>
	public bool QuantumShieldDefensesActive {
		get {
			return (bool)m_QuantumShieldDefensesActive;
		}
		set {
			m_QuantumShieldDefensesActive = value;
		}
	}
}
