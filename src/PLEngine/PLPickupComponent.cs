/*
 * Pickup for a ship component: each frame it copies PickedUp into the encounter's persistent data
 * under PickupID and shows or hides VisibleObject to match.
 */
using UnityEngine;
public class PLPickupComponent : MonoBehaviour
{
	private void Update()
	{
		// A PickupID of -1, the default, means the pickup is unregistered, and nothing is written.
		if (this.MyPEI != null && this.PickupID != -1)
		{
			this.MyPEI.MyPersistantData.PickupComponentPersistantData[this.PickupID] = this.PickedUp;
		}
		if (this.m_PickedUp)
		{
			if (this.VisibleObject.activeSelf)
			{
				this.VisibleObject.SetActive(false);
				return;
			}
		}
		else if (!this.VisibleObject.activeSelf)
		{
			this.VisibleObject.SetActive(true);
		}
	}
	public bool PickedUp
	{
		get
		{
			return this.m_PickedUp;
		}
		set
		{
			this.m_PickedUp = value;
		}
	}
	public int PickupID
	{
		get
		{
			return this.m_PickupID;
		}
		set
		{
			this.m_PickupID = value;
		}
	}
	public PLShipComponent GetInternalComp()
	{
		return this.m_InternalComp;
	}
	/// <summary>
	/// Builds the component from ItemType, SubItemType and ItemLevel the first time a name is asked
	/// for, then caches it; GetInternalComp returns null before that call.
	/// </summary>
	public string GetCompName()
	{
		if (this.m_InternalComp == null)
		{
			this.m_InternalComp = (PLWare.CreateFromHash(1, (int)PLShipComponent.createHashFromInfo((int)this.ItemType, this.SubItemType, this.ItemLevel, 0, 12)) as PLShipComponent);
		}
		return this.m_InternalComp.GetItemName(false);
	}
	public PLPersistantEncounterInstance MyPEI;
	public ESlotType ItemType;
	public int SubItemType;
	public int ItemLevel;
	public GameObject VisibleObject;
	public Collider Collider;
	public PLRace OptionalRace_IfPrize;
	private bool m_PickedUp;
	public PLInterior MyInterior;
	private PLShipComponent m_InternalComp;
	public float PickupRangeModifier = 1f;
	private int m_PickupID = -1;
}
