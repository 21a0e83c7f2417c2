/*
 * Opens a door when the player ship comes within TriggerRange on the side opposite
 * transform.right, once the required objective, if any, is completed. Being open is a timestamp:
 * the door counts as open for 2 seconds after the last trigger. The animator's IsOpen bool and the
 * collider follow that each frame, so the collider blocks only while the door is closed. The
 * optional light pulses while the door is unlocked.
 */
using UnityEngine;

//SPACE SHIP DOOR CODE
public class PLSpaceShipDoor : MonoBehaviour {
	// ------------------- ATTRIBUTES -------------------
    public PLSpaceLevelObjective ObjectiveRequiredToOpen;
    Collider MyCollider;
    Animator MyAnim;
    /// <summary>
    /// Counts only frames that have a player ship and are not in warp.
    /// </summary>
    float lifetime = 0.0f;

    public float TriggerRange = 250.0f;
    
    bool playedSFX = false;
    
    public Light OptionalUnlockedLight;
    
    public string OpenSFXEvent = "";

    public bool StayOpen = false;

    float LastOpenTriggeredTime = float.MinValue;
    
    bool HasBeenTriggered;
    // ------------------- METHODS -------------------
    void Start() {
        MyAnim = GetComponent<Animator>();
        MyCollider = GetComponentInChildren<Collider>();
        // Stays off until Update first gets past its early returns; after that it is on whenever
        // the door is closed.
        MyCollider.enabled = false;
    }
    
    public bool IsCurrentlyOpen() {
        // Time.time minus float.MinValue is huge, so the door is never open before its first
        // trigger.
        return ( Time.time - LastOpenTriggeredTime ) < 2.0f;
    }
    
    void Update() {

        if ( PLEncounterManager.Instance.PlayerShip == null || PLEncounterManager.Instance.PlayerShip.InWarp == true ) {
            return;
        }

        lifetime += Time.deltaTime;
        
        // Waits 30 seconds of that lifetime unless an abyss ship instance exists.
        if ( PLAbyssShipInfo.Instance == null && lifetime < 30.0f ) {
            // Wait for someone to load up and for level logic to load in!
            return;
        }
       
        // A negative dot means the ship is on the -right side; from the other side the door never
        // triggers.
        if ( Vector3.Dot( transform.right, ( PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - transform.position ).normalized ) < 0.0f ) {
            int PlayerID = PLEncounterManager.Instance.PlayerShip.GetCurrentShipControllerPlayerID();
            PLPlayer PlayerForRange = PLServer.Instance.GetPlayerFromPlayerID(PlayerID);
            bool isBot = false;
            if ( PlayerForRange != null ) {
                isBot = PlayerForRange.IsBot;
            }
            float TriggerRangeSq = TriggerRange * TriggerRange;
            if ( isBot ) {
                // For a bot pilot the squared range doubles, so the real range grows by about
                // 1.41: 250 becomes about 354.
                TriggerRangeSq *= 2.0f;
            }
            if ( ObjectiveRequiredToOpen == null || ObjectiveRequiredToOpen.HasBeenCompleted() ) {
                // The door re-triggers at most once a second; since it stays open for 2 seconds, a
                // ship that stays in range keeps it open without a gap.
                if ( Time.time - LastOpenTriggeredTime > 1.0f && Vector3.SqrMagnitude( PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - transform.position ) < TriggerRangeSq ) {
                    LastOpenTriggeredTime = Time.time;
                    HasBeenTriggered = true;
                }
                // Posted the first time the side and unlock checks pass, whether or not the ship
                // is in range yet.
                if( playedSFX == false ) {
                    playedSFX = true;
                    PLMusic.PostEvent(OpenSFXEvent,gameObject);
                }
            }
        }
        
        // After the first trigger, StayOpen refreshes the timestamp every frame.
        if ( StayOpen && HasBeenTriggered == true ) {
            LastOpenTriggeredTime = Time.time;
        }
        
        if ( OptionalUnlockedLight != null ) {
            OptionalUnlockedLight.enabled = ( ObjectiveRequiredToOpen == null || ObjectiveRequiredToOpen.HasBeenCompleted() );
            if ( OptionalUnlockedLight.enabled ) {
                // Pulses between 0 and 8 with a period of π seconds.
                OptionalUnlockedLight.intensity = ( 0.5f + 0.5f*Mathf.Sin( Time.time * 2.0f ) )*8.0f;
            }
        }

        MyAnim.SetBool("IsOpen", IsCurrentlyOpen() );
        MyCollider.enabled = !IsCurrentlyOpen();
    }

    void OnDrawGizmosSelected() {
        Gizmos.DrawWireSphere( transform.position, TriggerRange );
    }

}
