/*
 * Counts components on the player ship that match a slot type and subtype, and completes while
 * that count is at least AmountNeeded. When the mission completes and RemoveComponents is set, the
 * master client takes up to AmountNeeded matching components off the ship. The count is recomputed
 * on every check, so losing a component lowers progress again.
 */
using System.Collections.Generic;

public class PLMissionObjective_PickupComponent : PLMissionObjective
{
	private ESlotType CompType;

	private int SubType;

	private bool RemoveComponents;

	public PLMissionObjective_PickupComponent(ESlotType inCompType, int inSubType, string inCustomName, int inAmountNeeded = 1, bool inRemoveComponents = true)
	{
		this.CompType = inCompType;
		this.SubType = inSubType;
		this.AmountNeeded = inAmountNeeded;
		this.RemoveComponents = inRemoveComponents;
		this.m_ObjectiveText = PLLocalize.Localize("Find and retrieve", false) + " " + inCustomName;
	}

	public override void OnMissionCompleted()
	{
		base.OnMissionCompleted();
		if (PhotonNetwork.isMasterClient && this.RemoveComponents)
		{
			// Matching NetIDs are collected first and removed in a second loop, so AllComponents
			// is not changed while it is being walked.
			int foundCount = 0;
			List<int> componentIDs = new List<int>();
			if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
			{
				foreach (PLShipComponent component in PLEncounterManager.Instance.PlayerShip.MyStats.AllComponents)
				{
					if (component != null && component.ActualSlotType == this.CompType && component.SubType == this.SubType)
					{
						componentIDs.Add(component.NetID);
						foundCount++;
						// The scan stops at AmountNeeded. With 5 matching components and 2 needed,
						// only the first 2 found are removed.
						if (foundCount >= this.AmountNeeded)
						{
							break;
						}
					}
				}
			}
			if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
			{
				foreach (int inNetID in componentIDs)
				{
					PLEncounterManager.Instance.PlayerShip.MyStats.RemoveShipComponentByNetID(inNetID);
				}
			}
		}
	}

	private int GetNumItemsCurrent()
	{
		int count = 0;
		if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			foreach (PLShipComponent component in PLEncounterManager.Instance.PlayerShip.MyStats.AllComponents)
			{
				if (component != null && component.ActualSlotType == this.CompType && component.SubType == this.SubType)
				{
					count++;
				}
			}
		}
		return count;
	}

	public override void CheckIfCompleted()
	{
		base.CheckIfCompleted();
		// The count is taken live on each call, so IsCompleted can turn false again if matching
		// components leave the ship.
		this.AmountCompleted = this.GetNumItemsCurrent();
		this.IsCompleted = (this.AmountCompleted >= this.AmountNeeded);
	}
}
