/*
 * A scrap pickup whose Collected flag hides its renderer, collider and lights and is saved in the
 * encounter's persistent data. On the master client, the player ship (or the academy ship when one
 * exists) coming within 80 units calls OnCollect. If the cargo slot has room, OnCollect plays an
 * effect on all clients and adds either a set component or a scrap cargo item, with a seeded
 * chance that the item is the set component. Other clients get the collection through the
 * ScrapLateCollected RPC, which SendLateMessage sends again for scrap already collected.
 */
using UnityEngine;

/// <summary>
/// Class: PLSpaceScrap
/// Super simple class for the scrap
/// </summary>
public class PLSpaceScrap : PLSpecialEncounterNetObject {
	// ------------------------- ATTRIBUTES ------------------------- 
	public bool Collected = false;
    
    private bool m_CanGiveComponent = false;
    public bool CanGiveComponent {
        get {
            return m_CanGiveComponent;
        }
        set {
            m_CanGiveComponent = value;
        }
    }
    
    
    Renderer MyRenderer = null;
    Collider MyCollider = null;

    public bool IsSpecificComponentScrap = false;
    /// <summary>
    /// The component hash for scrap that always gives a set component; -1 turns off the random
    /// chance of giving it.
    /// </summary>
    public int SpecificComponent_CompHash;

    public GameObject[] LightObjs = null;
    // ------------------------- METHODS ------------------------- 
    public override void OnPersistantDataInit() {
        base.OnPersistantDataInit();

        // The cast throws unless the saved state holds a bool.
        Collected = (bool)m_MySpecialEncounterNetObjectPersistantData.PersistantState;
    }
    
    public override void SendLateMessage() {
        if ( Collected ) {
            PLServer.Instance.photonView.RPC( "ScrapLateCollected", PhotonTargets.Others, EncounterNetID );
        }
    }
    public void OnCollect() {

        if ( !Collected ) {

            PLShipInfo info = PLEncounterManager.Instance.PlayerShip;
            // The academy ship, when present, replaces the player ship as the collector.
            if ( PLAcademyShipInfo.Instance != null ) {
                info = PLAcademyShipInfo.Instance;
            }

            if ( PhotonNetwork.isMasterClient && info != null && PLServer.Instance != null ) {
                PLSlot c_Slot = info.MyStats.GetSlot( ESlotType.E_COMP_CARGO );
                if ( c_Slot != null ) {
                    // Needs a free cargo slot, except on academy ships, which collect anyway but
                    // get no item because of the return below.
                    if ( c_Slot.Count < c_Slot.MaxItems || info.ShipTypeID == EShipType.E_ACADEMY ) {
						// Set before any RPC, so another call in the same frame does nothing.
						Collected = true;
                        PLServer.Instance.photonView.RPC( "ScrapCollectedEffect", PhotonTargets.All, new object[]{ this.transform.position } );

                        if( info.ShipTypeID == EShipType.E_ACADEMY ) {
                            // No need to do anything else, no-one cares.
                            // I know I could just have the effect obj not appear and simply test for this client side, but for the sake of player connection efficiency, I'll be sending less info to each player.
							return;
						}

						PLServer.Instance.photonView.RPC( "ScrapLateCollected", PhotonTargets.All, EncounterNetID );
                        if ( IsSpecificComponentScrap == true ) {
                            info.MyStats.AddShipComponent( PLWare.CreateFromHash( 1, SpecificComponent_CompHash ) as PLShipComponent, -1, ESlotType.E_COMP_CARGO );
                        } else {
                            // The seed combines the galaxy seed, hub ID and this object's net ID,
                            // so the same scrap rolls the same way for a given galaxy and hub.
                            PLRand rand = new PLRand( PLServer.Instance.GalaxySeed + PLServer.Instance.GetCurrentHubID() + m_EncounterNetID );
                            int MaxLevel = 0;
                            if ( CanGiveComponent ) {
                                // The component is given on a roll below 50, drawn from 0–200
                                // normally (about 1 in 4) or from 0–75 when the player ship is a
                                // carrier (about 2 in 3).
                                int chance = rand.Next(0, 200);
                                if ( PLEncounterManager.Instance.PlayerShip.ShipTypeID == EShipType.E_CARRIER ) {
                                    chance = rand.Next(0, 75);
                                }
                                int levelRange = Mathf.RoundToInt(Mathf.Pow( rand.Next( 0f, 1f ),4.0f) * 1.0f*(float)PLServer.Instance.ChaosLevel );
                                PLShipComponent scrapComp = null;
                                if ( chance < 50 && SpecificComponent_CompHash != -1 ) {
                                    scrapComp = PLShipComponent.CreateShipComponentFromHash( SpecificComponent_CompHash, null );
                                }
                                
                                // Falls back to plain scrap when the hash roll fails, the hash is
                                // -1 or creation returns null.
                                if ( scrapComp == null ) {
                                    scrapComp = new PLScrapCargo( MaxLevel );
                                }
                                info.MyStats.AddShipComponent( scrapComp, -1, ESlotType.E_COMP_CARGO );
                            } else {
                                info.MyStats.AddShipComponent( new PLScrapCargo( MaxLevel ), -1, ESlotType.E_COMP_CARGO );
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Components are looked up lazily and re-synced every frame, so a Collected change from an RPC
    /// or from loading shows on the next frame.
    /// </summary>
    void Update() {
        if ( MyRenderer == null ) {
            MyRenderer = this.GetComponent<Renderer>();
        }
        if ( MyRenderer != null ) {
            MyRenderer.enabled = !Collected;
        }
        if ( MyCollider == null ) {
            MyCollider = this.GetComponent<Collider>();
        }
        if ( MyCollider != null ) {
            MyCollider.enabled = !Collected;
        }
        foreach ( GameObject go in LightObjs ) {
            if ( go != null ) {
                // Toggles a light only when its active state disagrees with Collected.
                if ( go.activeSelf == Collected ) {
                    go.SetActive( !Collected );
                }
            }
        }
        
        if ( m_MySpecialEncounterNetObjectPersistantData != null ) {
            // Writes the flag back every frame so the saved state follows it.
            m_MySpecialEncounterNetObjectPersistantData.PersistantState = Collected;
        }
        
        PLShipInfo info = PLEncounterManager.Instance.PlayerShip;
        if ( PLAcademyShipInfo.Instance != null ) {
            info = PLAcademyShipInfo.Instance;
        }

        if ( info != null && info.ExteriorTransformCached != null ) {
            Vector3 displacement = info.ExteriorTransformCached.position - transform.position;
            float distSq = displacement.sqrMagnitude;
            // Squared distance compared with 6400, which is 80 units.
            if ( PhotonNetwork.isMasterClient && distSq < 80.0f*80.0f && Collected == false ) {
                OnCollect();
            }
        }
    }
}
