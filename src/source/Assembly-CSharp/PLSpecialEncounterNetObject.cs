/*
 * Assigns each special network object of an encounter a sequential ID and keeps a static
 * ID-to-object registry. It also binds each object to persistent data stored on the encounter
 * instance under that same ID. OnNewEncounter must run before a new encounter's objects are
 * initialised: it resets the counter to 0 and clears the registry, so IDs restart and line up with
 * the keys of earlier saved data. InitNewObject creates a persistent entry only when none exists
 * for the ID, so data from an earlier visit is reused. It then calls the OnPersistantDataInit hook
 * so subclasses can read that data.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLSpecialEncounterNetObject : MonoBehaviour
{
	public static void OnNewEncounter()
	{
		PLSpecialEncounterNetObject.m_IDCounter = 0;
		PLSpecialEncounterNetObject.m_SpecialNetObjects.Clear();
	}

	public static void InitNewObject(PLSpecialEncounterNetObject inObject, PLPersistantEncounterInstance inPersistantEncounterInstance)
	{
		// Post-increment: the first object gets 0, the next 1, and so on, so an object's ID
		// depends only on the order of initialisation.
		inObject.EncounterNetID = PLSpecialEncounterNetObject.m_IDCounter++;
		PLSpecialEncounterNetObject.m_SpecialNetObjects.Add(inObject.EncounterNetID, inObject);
		if (!inPersistantEncounterInstance.MyPersistantData.SpecialNetObjectPersistantData.ContainsKey(inObject.EncounterNetID))
		{
			inPersistantEncounterInstance.MyPersistantData.SpecialNetObjectPersistantData.Add(inObject.EncounterNetID, inObject.CreatePersistantData());
		}
		if (inPersistantEncounterInstance.MyPersistantData.SpecialNetObjectPersistantData.ContainsKey(inObject.EncounterNetID))
		{
			inObject.m_MySpecialEncounterNetObjectPersistantData = inPersistantEncounterInstance.MyPersistantData.SpecialNetObjectPersistantData[inObject.EncounterNetID];
		}
		inObject.OnPersistantDataInit();
	}

	public static PLSpecialEncounterNetObject GetObjectAtID(int ID)
	{
		if (PLSpecialEncounterNetObject.m_SpecialNetObjects.ContainsKey(ID))
		{
			return PLSpecialEncounterNetObject.m_SpecialNetObjects[ID];
		}
		return null;
	}

	public static int GetCountOfSpecialNetObjects()
	{
		return PLSpecialEncounterNetObject.m_SpecialNetObjects.Count;
	}

	public int EncounterNetID
	{
		get
		{
			return this.m_EncounterNetID;
		}
		set
		{
			this.m_EncounterNetID = value;
		}
	}

	public virtual PLSpecialEncounterNetObjectPersistantData CreatePersistantData()
	{
		return new PLSpecialEncounterNetObjectPersistantData();
	}

	public virtual void OnPersistantDataInit()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void SendLateMessage()
	{
	}

	private static int m_IDCounter = 0;

	private static Dictionary<int, PLSpecialEncounterNetObject> m_SpecialNetObjects = new Dictionary<int, PLSpecialEncounterNetObject>();

	protected int m_EncounterNetID;

	protected PLSpecialEncounterNetObjectPersistantData m_MySpecialEncounterNetObjectPersistantData;
}
