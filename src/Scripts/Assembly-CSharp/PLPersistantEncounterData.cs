/*
 * Keeps the saved state of one encounter in keyed dictionaries. Destructible-object records are
 * keyed by unique name, pickup flags, special net objects and trader entries by integer ID, and
 * free-form text by string key. Every dictionary starts empty. The Set...Dictionary methods and
 * the property setters replace a whole dictionary with the caller's instance rather than merging
 * into it. Plain string, int and bool arguments convert implicitly to the anti-cheat obscured
 * types used as keys and values.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Wraps a single obscured flag for one special net object, stored by integer key in
/// PLPersistantEncounterData.
/// </summary>
public class PLSpecialEncounterNetObjectPersistantData
{
	public ObscuredBool PersistantState;
}

/// <summary>
/// Tracks whether the destroyed and repaired messages have been sent, plus the stored health.
/// </summary>
public class PLDPOPersistantData
{
	public ObscuredBool DestroyedMsgSent;
	public ObscuredBool RepairedMsgSent;
	public ObscuredFloat Health;
}

/// <summary>
/// Same as PLDPOPersistantData but without a repaired-message flag.
/// </summary>
public class PLDSOPersistantData
{
	public ObscuredBool DestroyedMsgSent;
	public ObscuredFloat Health;
}

public class PLPersistantEncounterData
{
	/// <summary>
	/// Returns the stored record when the name is present and null otherwise, so callers must
	/// null-check the result instead of catching an exception.
	/// </summary>
	public PLDPOPersistantData GetDPOPersistantData(string uniqueName)
	{
		if (m_DPOPersistantData.ContainsKey(uniqueName))
		{
			return m_DPOPersistantData[uniqueName];
		}
		return null;
	}
	/// <summary>
	/// Keeps the caller's dictionary by reference, so later edits made through either reference are
	/// seen by both.
	/// </summary>
	public void SetDPODictionary(Dictionary<ObscuredString, PLDPOPersistantData> inDictionary)
	{
		m_DPOPersistantData = inDictionary;
	}

	public void SetDSODictionary(Dictionary<ObscuredString, PLDSOPersistantData> inDictionary)
	{
		m_DSOPersistantData = inDictionary;
	}

	public PLDSOPersistantData GetDSOPersistantData(string uniqueName)
	{
		if (m_DSOPersistantData.ContainsKey(uniqueName))
		{
			return m_DSOPersistantData[uniqueName];
		}
		return null;
	}

	/// <summary>
	/// Call this before GetDataEntry, which throws when the ID is absent.
	/// </summary>
	public bool IsTraderDataEntrySet(int inTraderID)
	{
		return m_TraderInfoDictionary.ContainsKey(inTraderID);
	}

	public void SetMiscInfoDictionary(Dictionary<ObscuredString, ObscuredString> inDictionary)
	{
		m_MiscPersistantData = inDictionary;
	}
	
	public void SetTraderInfoDictionary(Dictionary<ObscuredInt, TraderPersistantDataEntry> inDictionary)
	{
		m_TraderInfoDictionary = inDictionary;
	}

	public void SetSpecialNetObjectPersistantData(Dictionary<ObscuredInt, PLSpecialEncounterNetObjectPersistantData> inDictionary)
	{
		m_SpecialNetObjectPersistantData = inDictionary;
	}
	
	public void SetPickupObjectPersistantData(Dictionary<ObscuredInt, ObscuredBool> inDictionary)
	{
		m_PickupObjectPersistantData = inDictionary;
	}
	
	public void SetPickupComponentPersistantData(Dictionary<ObscuredInt, ObscuredBool> inDictionary)
	{
		m_PickupComponentPersistantData = inDictionary;
	}
	
	public void SetProbePickupPersistantData(Dictionary<ObscuredInt, ObscuredBool> inDictionary)
	{
		m_ProbePickupPersistantData = inDictionary;
	}
	
	public void SetPickupRandomComponentPersistantData(Dictionary<ObscuredInt, ObscuredBool> inDictionary)
	{
		m_PickupRandomComponentPersistantData = inDictionary;
	}

	/// <summary>
	/// The indexer adds or overwrites: setting "a" to "1" and then "a" to "2" leaves one entry
	/// whose value is "2".
	/// </summary>
	public void SetMiscDataEntry(string key, string value)
	{
		m_MiscPersistantData[key] = value;
	}
	
	/// <summary>
	/// Overwrites any entry already stored under the same trader ID instead of throwing.
	/// </summary>
	public void SetTraderDataEntry(int inTraderID, TraderPersistantDataEntry inData)
	{
		m_TraderInfoDictionary[inTraderID] = inData;
	}

	/// <summary>
	/// Returns the live dictionary, not a copy, so changes the caller makes alter this object's
	/// state.
	/// </summary>
	public Dictionary<ObscuredInt, TraderPersistantDataEntry> GetTraderInfoDictionary()
	{
		return m_TraderInfoDictionary;
	}

	/// <summary>
	/// Unlike the DPO and DSO getters, this indexes directly and throws KeyNotFoundException for an
	/// unknown ID.
	/// </summary>
	public TraderPersistantDataEntry GetDataEntry(int inTraderID)
	{
		return m_TraderInfoDictionary[inTraderID];
	}

	/// <summary>
	/// Each property setter does the same thing as the matching Set method; a null value makes
	/// later lookups on that dictionary throw NullReferenceException.
	/// </summary>
	public Dictionary<ObscuredInt, PLSpecialEncounterNetObjectPersistantData> SpecialNetObjectPersistantData
	{
		get
		{
			return m_SpecialNetObjectPersistantData;
		}
		set
		{
			m_SpecialNetObjectPersistantData = value;
		}
	}
	
	public Dictionary<ObscuredInt, ObscuredBool> PickupObjectPersistantData
	{
		get
		{
			return m_PickupObjectPersistantData;
		}
		set
		{
			m_PickupObjectPersistantData = value;
		}
	}
	
	public Dictionary<ObscuredInt, ObscuredBool> PickupComponentPersistantData
	{
		get
		{
			return m_PickupComponentPersistantData;
		}
		set
		{
			m_PickupComponentPersistantData = value;
		}
	}
	
	public Dictionary<ObscuredInt, ObscuredBool> ProbePickupPersistantData
	{
		get
		{
			return m_ProbePickupPersistantData;
		}
		set
		{
			m_ProbePickupPersistantData = value;
		}
	}
	
	public Dictionary<ObscuredInt, ObscuredBool> PickupRandomComponentPersistantData
	{
		get
		{
			return m_PickupRandomComponentPersistantData;
		}
		set
		{
			m_PickupRandomComponentPersistantData = value;
		}
	}
	
	public Dictionary<ObscuredString, PLDPOPersistantData> DPOPersistantData
	{
		get
		{
			return m_DPOPersistantData;
		}
		set
		{
			m_DPOPersistantData = value;
		}
	}
	
	public Dictionary<ObscuredString, PLDSOPersistantData> DSOPersistantData
	{
		get
		{
			return m_DSOPersistantData;
		}
		set
		{
			m_DSOPersistantData = value;
		}
	}
	
	public Dictionary<ObscuredString, ObscuredString> MiscPersistantData
	{
		get
		{
			return m_MiscPersistantData;
		}
		set
		{
			m_MiscPersistantData = value;
		}
	}
	/// <summary>
	/// Initialised to empty dictionaries so lookups and entry setters work before any Set call.
	/// </summary>
	private Dictionary<ObscuredInt, TraderPersistantDataEntry> m_TraderInfoDictionary = new Dictionary<ObscuredInt, TraderPersistantDataEntry>();
	private Dictionary<ObscuredInt, PLSpecialEncounterNetObjectPersistantData> m_SpecialNetObjectPersistantData = new Dictionary<ObscuredInt, PLSpecialEncounterNetObjectPersistantData>();
	private Dictionary<ObscuredInt, ObscuredBool> m_PickupObjectPersistantData = new Dictionary<ObscuredInt, ObscuredBool>();
	private Dictionary<ObscuredInt, ObscuredBool> m_PickupComponentPersistantData = new Dictionary<ObscuredInt, ObscuredBool>();
	private Dictionary<ObscuredInt, ObscuredBool> m_PickupRandomComponentPersistantData = new Dictionary<ObscuredInt, ObscuredBool>();
	private Dictionary<ObscuredInt, ObscuredBool> m_ProbePickupPersistantData = new Dictionary<ObscuredInt, ObscuredBool>();
	private Dictionary<ObscuredString, PLDPOPersistantData> m_DPOPersistantData = new Dictionary<ObscuredString, PLDPOPersistantData>();
	private Dictionary<ObscuredString, PLDSOPersistantData> m_DSOPersistantData = new Dictionary<ObscuredString, PLDSOPersistantData>();
	private Dictionary<ObscuredString, ObscuredString> m_MiscPersistantData = new Dictionary<ObscuredString, ObscuredString>();
}
