/*
 * Tracks whether a pickup has been collected. Each frame it copies that flag into the owning
 * encounter's persistent data under this pickup's ID, then shows or hides the visible object to
 * match.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLProbePickup : MonoBehaviour
{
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

	protected virtual void Update()
	{
		// The ID defaults to -1, so a pickup that was never given an ID never writes into the
		// persistent table.
		if (this.MyPEI != null && this.PickupID != -1)
		{
			this.MyPEI.MyPersistantData.ProbePickupPersistantData[this.PickupID] = this.PickedUp;
		}
		if (this.VisibleObject != null)
		{
			if (this.m_PickedUp)
			{
				// SetActive is called only when the active state differs from the wanted state,
				// not on every frame.
				if (this.VisibleObject.activeSelf)
				{
					this.VisibleObject.SetActive(false);
					return;
				}
			}
			else if (!this.VisibleObject.activeSelf)
			{
				this.VisibleObject.SetActive(true);
				return;
			}
		}
	}

	public bool PickedUpWithProbe = true;

	public bool Give_XP_OnCollect = true;

	public bool Give_ResearchMaterial_OnCollect = true;

	private int m_PickupID = -1;

	public PLPersistantEncounterInstance MyPEI;

	private bool m_PickedUp;

	public GameObject VisibleObject;
}
