/*
 * Runs a chain of level objectives, each an axis-aligned trigger volume with a set of ship
 * spawners whose ships must usually die before the chain moves on. The static All list is
 * re-sorted by position, and each objective's index in it is the ID sent in RPCs; CurrentObjective
 * holds the objective in progress. On the master client, Update starts the starting objective once
 * its spawners are ready. It then waits for the player ship to enter the current volume and checks
 * the spawners, handing over to NextObjective when none are alive or kills are not required. The
 * Flag methods set the same flags locally without sending anything, and SendPlayerLateInfo
 * re-sends the flags that are already set.
 */
using UnityEngine;
using System.Collections.Generic;

// Class: PLSpaceLevelObjective
// Used for objective trigger volumes and such.
public class PLSpaceLevelObjective : PLAABB {
	// --------------------------------------- METHODS --------------------------------------- 
	protected override void Start()
	{
		base.Start();
	}
    
    /// <summary>
    /// True when any spawner currently reports this ship as its spawned ship; an empty spawner
    /// array gives false.
    /// </summary>
    public bool HaveISpawnedShip(PLShipInfoBase ship) {
        foreach( PLShipSpawner spawner in MySpawnersToKill ) {
            if ( spawner.GetMySpawnedShip() == ship ) {
                return true;
            }
        }
        return false;
    }

    public bool GetHasStarted() {
        return HasStarted;
    }
    
    /// <summary>
    /// Sets the flag without sending an RPC, unlike Update, which broadcasts it when the master
    /// sees the ship enter.
    /// </summary>
    public void FlagPSHasBeenInVolume() {
        PSHasBeenInVolume = true;
    }

    public void FlagPSHasStarted() {
        HasStarted = true;
    }
    
    /// <summary>
    /// Registering re-sorts the list so an objective's ID depends on its placement, not on enable
    /// order; objectives at x = 5 and x = -3 get IDs 1 and 0, and equal x values are ordered by y.
    /// </summary>
    void OnEnable() {
		All.Add( this );
		
		// Unity's overloaded == makes destroyed objects compare equal to null, so this drops them
		// before sorting.
		All.RemoveAll( item => item == null );
		All.Sort( delegate( PLSpaceLevelObjective a, PLSpaceLevelObjective b ) {
			if ( a.transform.position.x == b.transform.position.x ) {
				return a.transform.position.y.CompareTo( b.transform.position.y );
			}
			return a.transform.position.x.CompareTo( b.transform.position.x );
		} );
    }

    /// <summary>
    /// Removing an entry shifts the index of every later objective, so IDs hold only while the set
    /// of enabled objectives stays the same.
    /// </summary>
    void OnDisable() {
        All.Remove( this );
    }

    /// <summary>
    /// Gives -1 when there is no current objective, and also when it is not in All, because IndexOf
    /// returns -1.
    /// </summary>
    public static int GetCurrentLevelObjID() {
		if ( PLSpaceLevelObjective.CurrentObjective != null ) {
			return PLSpaceLevelObjective.All.IndexOf( PLSpaceLevelObjective.CurrentObjective );
		}
		return -1;
	}
    

	public int GetLevelObjID() {
		return PLSpaceLevelObjective.All.IndexOf( this );
	}

	/// <summary>
	/// The inverse of GetLevelObjID: a negative ID or one at or past Count gives null instead of
	/// throwing.
	/// </summary>
	public static PLSpaceLevelObjective GetObjectiveFromObjID( int id ) {
		if ( id < 0 || PLSpaceLevelObjective.All.Count <= id ) {
			return null;
		}
		return PLSpaceLevelObjective.All[id];
	}

    /// <summary>
    /// The HasStarted guard makes this run once per objective; it broadcasts the start by list
    /// index and grants each spawner one spawn.
    /// </summary>
    public void OnStartObjective() {
        if ( HasStarted == false ) {
            HasStarted = true;
            PLServer.Instance.photonView.RPC( "FlagObj_HasStarted", PhotonTargets.Others, new object[]{ this.GetLevelObjID() } );
            foreach( PLShipSpawner spawner in MySpawnersToKill ) {
                spawner.AllowOneSpawn = true;
            }
        }
    }

    public Transform GetObjectiveVisualLocation() {
        if ( ObjectiveVisualLocation != null ) {
            return ObjectiveVisualLocation;
        }
        return this.transform;
    }

    /// <summary>
    /// The marker shows until the player ship has entered the volume, and after that only while no
    /// spawned ship is alive.
    /// </summary>
    public bool ShowObjectiveLocation() {
        return ( PSHasBeenInVolume == false || HasActiveFighters() == false );
    }

    public bool HasActiveFighters() {
        foreach( PLShipSpawner spawner in MySpawnersToKill ) {
            if ( spawner.GetMySpawnedShip() != null ) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Completed means started and no longer current, so an objective that never started does not
    /// count as completed even after the chain passes it.
    /// </summary>
    public bool HasBeenCompleted() {
        return ( HasStarted == true && CurrentObjective != this );
    }
    
    /// <summary>
    /// A spawner counts as killed when it has no live ship and AllowOneSpawn is false; with 3
    /// spawners, one ship alive and one spawn not yet used, the text reads 1 / 3.
    /// </summary>
    public string GetObjectiveText() {
        if ( PSHasBeenInVolume == false || NeedToKillEnemiesToProgress == false || MySpawnersToKill == null || MySpawnersToKill.Length == 0 ) {
            return PLLocalize.Localize("Reach objective marker", false);
        }

        int numToKill = MySpawnersToKill.Length;
        int numKilled = 0;
        foreach( PLShipSpawner spawner in MySpawnersToKill ) {
            if ( spawner.GetMySpawnedShip() == null && spawner.AllowOneSpawn == false ) {
                ++numKilled;
            }
        }

        return numKilled.ToString() + " / " + numToKill.ToString() + PLLocalize.Localize(" fighters eliminated", false);

    }

    /// <summary>
    /// For each objective, re-sends the started and entered flags that are set.
    /// </summary>
    public static void SendPlayerLateInfo( PhotonPlayer player ) {
        foreach( PLSpaceLevelObjective obj in All ) {
            if ( obj.HasStarted == true ) {
                PLServer.Instance.photonView.RPC( "FlagObj_HasStarted", PhotonTargets.Others, new object[]{ obj.GetLevelObjID() } );
            }
            if ( obj.PSHasBeenInVolume == true ) {
                PLServer.Instance.photonView.RPC( "FlagObj_PSBeenInVolume", PhotonTargets.Others, new object[]{ obj.GetLevelObjID() } );
            }
        }
    }
    
    protected override void Update() {
        base.Update();

        // Nothing below runs without a player ship or during warp, including the toggling of the
        // completion objects.
        if ( PLEncounterManager.Instance.PlayerShip == null || PLEncounterManager.Instance.PlayerShip.InWarp == true ) {
            return;
        }
        
        // Runs on every client, because HasBeenCompleted reads only local flags.
        foreach ( GameObject go in GameobjectsToActivateOnCompleted ) {
            PLGlobal.SafeGameObjectSetActive( go, HasBeenCompleted() );
        }
        
        // Starting, entering and advancing are decided only on the master; other clients learn of
        // them through the RPCs.
        if (PhotonNetwork.isMasterClient == false) return;
        
        // Start objective if it's the first objective and it hasn't fired yet.
        if ( HasStarted == false && IsStartingObjective == true ) {
            // Waits until every spawner reports ReadyToSpawn; an empty spawner array starts at
            // once.
            bool isReady = true;
            foreach( PLShipSpawner spawner in MySpawnersToKill ) {
                if ( spawner.ReadyToSpawn() == false ) {
                    isReady = false;
                    break;
                }
            }
            
            if ( isReady == true ) {
                PLSpaceLevelObjective.CurrentObjective = this;
                OnStartObjective();
            }
        }
        
        // An unstarted objective with this flag takes over as current once the ship is inside it
        // more than 2 seconds after warp; the objective it replaces then counts as completed.
        if ( HasStarted == false && CanBeTriggeredOutOfOrder == true ) {
            if ( PLEncounterManager.Instance.PlayerShip.MyShipControl.TimeSinceWarp > 2.0f ) {
                if ( this.Contains( PLEncounterManager.Instance.PlayerShip.Exterior.transform.position, 1.0f ) == true ) {
                    PLSpaceLevelObjective.CurrentObjective = this;
                    OnStartObjective();
                }
            }
        }

        // Leashes surviving AI ships of a completed objective that did not need kills: past 200
        // units (40000 squared) they fly back with auto-targeting off, and within that range they
        // are released.
        if ( HasBeenCompleted() == true && NeedToKillEnemiesToProgress == false ) {
            foreach( PLShipSpawner spawner in MySpawnersToKill ) {
                if ( spawner.GetMySpawnedShip() != null && spawner.GetMySpawnedShip().MyFlightAI != null ) {
					if ( Vector3.SqrMagnitude( spawner.GetMySpawnedShip().Exterior.transform.position - spawner.gameObject.transform.position ) > 200.0f * 200.0f ) {
                        // The ship drops its targets on the first leashed frame, when it has no
                        // fly-to target yet, and after that at a 0.5% chance per frame.
                        if ( Random.value < 0.005f || spawner.GetMySpawnedShip().MyFlightAI.TargetObjectToFlyTo == null ) {
                            spawner.GetMySpawnedShip().TargetShip = null;
                            spawner.GetMySpawnedShip().ClearHostileShips(false);
                        }
                        spawner.GetMySpawnedShip().MyFlightAI.TargetObjectToFlyTo = spawner.gameObject;
                        spawner.GetMySpawnedShip().SetAutoShipTargetingEnabled(false);
                    } else {
                        spawner.GetMySpawnedShip().MyFlightAI.TargetObjectToFlyTo = null;
                        spawner.GetMySpawnedShip().SetAutoShipTargetingEnabled(true);
                    }
                }
            }

        }
        

        if ( HasStarted == true ) {
            if ( CurrentObjective == this ) {
                // The music plays once per objective, and an empty event name skips it.
                if ( PlayedMusicEvent == false ) {
                    PlayedMusicEvent = true;
                    if ( MusicEvent != "" ) {
                        PLMusic.Instance.PlayMusic( MusicEvent, true, false, true, false );
                    }
                }
                
                // First phase: the return ends the frame once the ship is inside, so the kill
                // check starts on the next frame.
                if ( PSHasBeenInVolume == false ) {
                    PSHasBeenInVolume = this.Contains( PLEncounterManager.Instance.PlayerShip.Exterior.transform.position, 1.0f );
                    
                    
                    if ( PSHasBeenInVolume == true ) {
                        PLServer.Instance.photonView.RPC( "FlagObj_PSBeenInVolume", PhotonTargets.Others, new object[]{ this.GetLevelObjID() } );
                    }
                    return;
                } else {


                    // A spawner with an unused spawn also counts as alive, so a spawner that has
                    // not spawned yet still blocks progress.
                    bool isAnyoneAlive = false;

                    foreach( PLShipSpawner spawner in MySpawnersToKill ) {
                        if ( spawner.GetMySpawnedShip() != null ) {
                            if ( spawner.TargetPlayer == true && spawner.GetMySpawnedShip().TargetShip == null ) {
                                spawner.GetMySpawnedShip().TargetShip = PLEncounterManager.Instance.PlayerShip;
                            }   
                            isAnyoneAlive = true;
                        }
                        if ( spawner.AllowOneSpawn == true ) {
                            isAnyoneAlive = true;
                        }
                    }

                    if ( NeedToKillEnemiesToProgress == true && isAnyoneAlive == true ) {
                        // Return, we won't advance the objective so long as someone is alive.
                    } else {
                        // We're the current objective, but everyone is dead, and we're in volume, so self complete!
                        PLSpaceLevelObjective.CurrentObjective = NextObjective;
                        if ( CurrentObjective != null ) {
                            CurrentObjective.OnStartObjective();
                        }
                    }
                }
            } else {
				// Started objectives that are no longer current flag each surviving ship for
				// self-destruction on every master frame.
				foreach( PLShipSpawner spawner in MySpawnersToKill ) {
					if ( spawner.GetMySpawnedShip() != null ) {
						spawner.FlagSelfDestructSpawnedShipOverTime();
					}
				}
			}
        }
	}
	
	// ------------------------------- PUBLIC VARS ------------------------------- 
    public PLShipSpawner[] MySpawnersToKill;
    
    /// <summary>
    /// When false, the objective advances as soon as the ship enters, and once completed it leashes
    /// its surviving ships.
    /// </summary>
    public bool NeedToKillEnemiesToProgress = true;

    public PLSpaceLevelObjective NextObjective;
    
    public bool IsStartingObjective = false;
    
    public bool IgnoreEnemiesToReachThisObjective = false;
    
    public string MusicEvent;
    /// <summary>
    /// Makes sure the music event is posted only once.
    /// </summary>
    bool PlayedMusicEvent;
    
    public GameObject[] GameobjectsToActivateOnCompleted;
    
    public Transform ObjectiveVisualLocation;
    public bool CanBeTriggeredOutOfOrder = false;

    // ------------------------------- PRIVATE/PROTECTED VARS ------------------------------- 
    bool HasStarted = false;
    bool PSHasBeenInVolume = false;
    
    float TimeCompleted = 0.0f;
    
    public static PLSpaceLevelObjective CurrentObjective;

    /// <summary>
    /// Shared by every instance; the index of an objective in this list is its network ID.
    /// </summary>
    public static List< PLSpaceLevelObjective > All = new List< PLSpaceLevelObjective >();

}
