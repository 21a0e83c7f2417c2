/*
 * A trader marked as a space trader whose stock is the base wares plus a list of configured items.
 * Each item is a slot type, subtype and level turned into a component hash when wares are created.
 */
using UnityEngine;
using System.Collections.Generic;

// ---------------------- CLASSES ----------------------
[System.Serializable]
public class PLSpaceShopkeeperItem {
    public ESlotType SlotType;
    public int SubType;
    public int Level;
}

// ---------------------- CODE ----------------------

// Class: PLSpaceShopkeeper
// Hardcoded space trader.
public class PLSpaceShopkeeper : PLTraderInfo {
	// ------------------- ATTRIBUTES -------------------
	public List< PLSpaceShopkeeperItem > ItemsForSale = new List< PLSpaceShopkeeperItem >();
	public PLDialogueActorInstance ActorInstance;

    public PLSpaceShopkeeper() {
        m_SpaceTrader = true;
    }

    // ------------------- METHODS -------------------
    
    protected override void Start ()
    {
        base.Start();
        // Takes its name from a dialogue actor on the same object, when there is one.
        ActorInstance = GetComponent<PLDialogueActorInstance>();

        if ( ActorInstance != null ) {
            Name = ActorInstance.DisplayName;
        }
    }

    public override void CreateInitialWares( TraderPersistantDataEntry inPDE ) {
		base.CreateInitialWares( inPDE );

		// With no persistent entry, nothing is added; an item whose hash gives no component is
		// skipped.
		if ( inPDE != null ) {
			foreach (PLSpaceShopkeeperItem item in ItemsForSale) {
				PLWare newItem = PLShipComponent.CreateShipComponentFromHash( (int)PLShipComponent.createHashFromInfo( (int)item.SlotType, item.SubType, item.Level, 0, 0 ), null );

				if ( newItem != null ) {
					inPDE.ServerAddWare( newItem );
				}
			}
		}

	}
	


}
