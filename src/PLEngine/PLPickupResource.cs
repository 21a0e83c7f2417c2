/*
 * Pickup for a pawn item: Update writes PickedUp into the encounter's persistent data under
 * PickupID, skipping ID -1, and toggles VisibleObject when it is set.
 */
using UnityEngine;
public class PLPickupResource : MonoBehaviour
{
	private void Update()
	{
		if (this.MyPEI != null && this.PickupID != -1)
		{
			this.MyPEI.MyPersistantData.PickupObjectPersistantData[this.PickupID] = this.PickedUp;
		}
		if (this.VisibleObject != null)
		{
			if (this.m_PickedUp)
			{
				if (this.VisibleObject.activeSelf)
				{
					this.VisibleObject.SetActive(false);
				}
			}
			else if (!this.VisibleObject.activeSelf)
			{
				this.VisibleObject.SetActive(true);
			}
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
	public void ResetInternalItem()
	{
		this.m_InternalPawnItem = null;
	}
	/// <summary>
	/// Builds the pawn item from ItemType, SubItemType and ItemLevel on the first call and caches
	/// it, and ResetInternalItem clears the cache so changed fields take effect. Returns an empty
	/// string if creation gives null.
	/// </summary>
	public string GetItemName(bool skipLocalization)
	{
		if (this.m_InternalPawnItem == null)
		{
			this.m_InternalPawnItem = PLPawnItem.CreateFromInfo(this.ItemType, this.SubItemType, this.ItemLevel);
		}
		if (this.m_InternalPawnItem != null)
		{
			return this.m_InternalPawnItem.GetItemName(skipLocalization);
		}
		return "";
	}
	public PLPersistantEncounterInstance MyPEI;
	public EPawnItemType ItemType;
	public int SubItemType;
	public int ItemLevel;
	public GameObject VisibleObject;
	public Collider Collider;
	public PLInterior MyInterior;
	private bool m_PickedUp;
	private PLPawnItem m_InternalPawnItem;
	public float PercentChanceToAppear = 1f;
	private int m_PickupID = -1;
}
