/*
 * Owns one crew class's locker inventory and keeps it in step with the server. On the master
 * client, the first Update after a class ID and player ship exist fills the locker with starting
 * items picked by class ID, ship faction and ship type. Each item takes its own ID from
 * PLServer.Instance.PawnInvItemIDCounter. After that, on every client and every frame, the object
 * registers itself in PLServer.Instance.ClassInfos and refreshes the locker's name, color and
 * owner. The class ID and SurvivalBonusCounter travel through Photon serialization, and the object
 * is kept across scene loads.
 */
using System;
using UnityEngine;

public class PLServerClassInfo : PLMonoBehaviour
{
	private int m_ClassID = -1;
	public PLPawnInventoryBase ClassLockerInventory;
	public int SurvivalBonusCounter;

	/// <summary>
	/// Guards the starting-item block so it runs once; SetCreatedStartingItems(false) lets it run
	/// again.
	/// </summary>
	private bool CreatedStartingItems = false;

	public void SetCreatedStartingItems(bool inValue)
	{
		this.CreatedStartingItems = inValue;
	}

	protected override void Update()
	{
		base.Update();
		if (PhotonNetwork.isMasterClient && !this.CreatedStartingItems && this.m_ClassID != -1 && PLServer.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			// Set first, so the next frame does not stock the locker a second time.
			this.CreatedStartingItems = true;
			// Faction 1 gives 1 and any other faction gives 0. The value is passed as UpdateItem's
			// fourth argument, so Maintenance gets 1 or 2 there.
			int extraFactionItemsIndex = (PLEncounterManager.Instance.PlayerShip.FactionID == 1) ? 1 : 0;
			if (this.m_ClassID == 3)	// Maintenance
			{
				// Each call post-increments the shared counter, so every item gets a distinct ID.
				// For example, class 0 on a faction-0, non-Abyss ship uses six IDs: weapon,
				// crowbar, ID card and three medpacks.
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 2, 0, 1 + extraFactionItemsIndex, -1);	// 1x Shorty
			}
			else if (this.m_ClassID == 2)	// Medical
			{
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 26, 0, extraFactionItemsIndex, -1);
			}
			else
			{
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 2, 0, extraFactionItemsIndex, -1);	// 1x Debug Pistol
			}
			// Faction 3 replaces item type 3 with type 24, and class 4 again gets the variant with
			// fourth argument 1.
			if (PLEncounterManager.Instance.PlayerShip.FactionID == 3)	// Gelatinous Pudding People
			{
				if (this.m_ClassID == 4)	// Engineer
				{
					this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 24, 0, 1, -1);	// 1x Spawn Pudding
				}
				else
				{
					this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 24, 0, 0, -1);	// 1x Spawn Pudding 
				}
			}
            else // Default
            {
				if (this.m_ClassID == 4)	// Engineer
				{
					this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 3, 0, 1, -1);	// 1x Light Crowbar
				}
				else
				{
					this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 3, 0, 0, -1);	// 1x Standard Crowbar
				}
			}
			this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 4, 0, 0, -1);	// 1x Universal ID Card
			if (this.m_ClassID == 0)
			{
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 5, 5, 0, -1);	// 1x Prebuilt Medpack
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 5, 1, 0, -1);	// 1x Medpack
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 5, 0, 0, -1); // 1x Blue Medpack
			}
			if (this.m_ClassID == 2) // Medical
			{
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 16, 0, 0, -1);
            }
            // The Abyss player ship adds seven more items to every class's locker.
            if (PLEncounterManager.Instance.PlayerShip.ShipTypeID == EShipType.E_ABYSS_PLAYERSHIP)
            {
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 5, 5, 0, -1);	// 1x Prebuilt Medpack
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 5, 5, 0, -1);	// 1x Prebuilt Medpack
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 5, 31, 0, -1);
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 5, 34, 0, -1);	// 1x Prebuilt Energy Medpack
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 5, 0, 0, -1);	// 1x Regular Medpack
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 5, 0, 0, -1);	// 1x Regular Medpack
				this.ClassLockerInventory.UpdateItem((int)PLServer.Instance.PawnInvItemIDCounter++, 33, 0, 0, -1);	// 1x Defense Beacon
			}
			// Tells the tab menu to rebuild the local inventory view with the new items.
			PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
		}
		if (PLServer.Instance != null && this.m_ClassID >= 0)
		{
			// Insert only happens once the list holds at least ClassID entries, so the index is
			// never past the end. For example, class 2 waits until two classes are registered,
			// while class 0 can register into an empty list.
			if (!PLServer.Instance.ClassInfos.Contains(this) && PLServer.Instance.ClassInfos.Count >= this.ClassID)
			{
				PLServer.Instance.ClassInfos.Insert(this.m_ClassID, this);
			}
			// Name and color are only set when the global arrays reach this class ID.
			if (PLGlobal.Instance.ClassNames.Length > this.m_ClassID)
			{
				this.ClassLockerInventory.Name = PLGlobal.Instance.ClassNames[this.m_ClassID] + "'s Locker";
			}
			if (PLGlobal.Instance.ClassColors.Length > this.m_ClassID)
			{
				this.ClassLockerInventory.Color = PLGlobal.Instance.ClassColors[this.m_ClassID];
			}
			// Reassigned every frame, so the owner follows whichever cached friendly player
			// currently holds this class.
			this.ClassLockerInventory.PlayerOwner = PLServer.Instance.GetCachedFriendlyPlayerOfClass(this.m_ClassID);
		}
	}

	protected override void Start()
	{
		base.Start();
		DontDestroyOnLoad(this.gameObject);
	}

	private void OnPhotonInitialize()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	public int ClassID
	{
		get 
		{
			return this.m_ClassID; 
		}
		set 
		{
			this.m_ClassID = value; 
		}
	}

	/// <summary>
	/// Reads happen in the same order as writes, class ID then SurvivalBonusCounter. A failed cast
	/// is ignored: if the first value fails, both fields stay as they were, and if only the second
	/// fails, the class ID has already been updated.
	/// </summary>
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(m_ClassID);
			stream.SendNext(SurvivalBonusCounter);
		}
		else
		{
			try
			{
				this.m_ClassID = (int)stream.ReceiveNext();
				this.SurvivalBonusCounter = (int)stream.ReceiveNext();
			}
			catch (InvalidCastException)
			{
			}
		}
	}
}
