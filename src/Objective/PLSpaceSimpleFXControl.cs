/*
 * Turns a sound on this object on and off. It plays while the local player is off a planet,
 * SFXEnabled is true and, when OptionalVolumeLimit is set, the player ship is inside it. Events
 * are posted only when that state changes: "play_" or "stop_" plus Event, and the custom start or
 * end event. IsPlaying holds the last state posted, and disabling or destroying the object sends
 * the stop events unless the network manager is shutting down.
 */
using UnityEngine;

// Class: PLSpaceSimpleFXControl
// Simple class that turns fx on and off when in space (for space stations,
// as the planetary fx would stay on while I'm in space).
public class PLSpaceSimpleFXControl : MonoBehaviour
{
	public string Event;
    
    public string CustomEventStart;
    public string CustomEventEnd;

    private bool m_SFXEnabled = true;
    public bool SFXEnabled
    {
        get { return m_SFXEnabled; }
        set { m_SFXEnabled = value; }
    }

    public PLAABB OptionalVolumeLimit;
    
    private bool m_IsPlaying;
    public bool IsPlaying
    {
        get { return m_IsPlaying; }
        set { m_IsPlaying = value; }
    }

	void Start ()
	{
		// Clearing IsPlaying makes the first Update post the start events if the sound should
		// play; Unity also calls a method named Reset when the component is reset in the editor.
		Reset();
		PLMusic.RegisterAkGameObjForExternalSpaceListener( this.gameObject );
	}

    public void Reset()
    {
        IsPlaying = false;
    }

	void Update ()
	{
        // State is left alone while there is no local player.
        if ( PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null )
        {
            bool shouldBePlaying = !PLNetworkManager.Instance.LocalPlayer.OnPlanet;
            shouldBePlaying &= m_SFXEnabled;

            // The volume limit is ignored while there is no player ship or exterior.
            if( OptionalVolumeLimit != null && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.Exterior != null ) {
                if ( OptionalVolumeLimit.Contains(PLEncounterManager.Instance.PlayerShip.Exterior.transform.position, 1.0f) == false ) {
                    shouldBePlaying = false;
                }
            }


            if (shouldBePlaying != IsPlaying)
            {
                if (shouldBePlaying)
                {
		            // An empty Event skips the play and stop pair; each custom event is skipped
		            // the same way.
		            if( Event != "" ) {
			            PLMusic.PostEvent ( "play_"+Event, this.gameObject );
		            }

                    if ( CustomEventStart != "" ) {
                        PLMusic.PostEvent ( CustomEventStart, this.gameObject );
                    }
                }
                else
                {
		            if( Event != "" ) {
			            PLMusic.PostEvent ( "stop_"+Event, this.gameObject );
		            }
                    if ( CustomEventEnd != "" ) {
                        PLMusic.PostEvent ( CustomEventEnd, this.gameObject );
                    }
                }

                IsPlaying = shouldBePlaying;
            }
		}
	}

	void OnDisable()
	{
		StopPlaying();
	}

	void OnDestroy()
	{
		StopPlaying();
	}

	void StopPlaying()
	{
		// During shutdown no stop event is posted and IsPlaying is left as it was.
		if(!PLNetworkManager.Instance.IsShuttingDown)
		{
			if(IsPlaying)
			{
				if( Event != "" ) {
					PLMusic.PostEvent ( "stop_"+Event, this.gameObject );
				}
				if ( CustomEventEnd != "" ) {
					PLMusic.PostEvent ( CustomEventEnd, this.gameObject );
				}
				IsPlaying = false;
			}
		}
	}
}
