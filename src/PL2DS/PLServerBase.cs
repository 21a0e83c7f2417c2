/*
 * Keeps the server's crew state (hub ID, credits, level, XP and game flags) in ObscuredTypes
 * fields and exposes them as plain ints through properties. It also pools reusable Photon
 * Hashtables by capacity, sends late-join messages for special encounter objects in timed batches,
 * and releases the ship and turret controls a player holds. Start must run before the Hashtable
 * pool is used, because until then every request allocates a new table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using CodeStage.AntiCheat.ObscuredTypes;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PLServerBase : PLMonoBehaviour
{
    protected ObscuredInt CurrentHubID = -1;
    protected ObscuredInt m_StartingCrewCredits = 5000;
    protected ObscuredInt m_CurrentCrewCredits = 5000;
    protected ObscuredInt m_CurrentCrewCreditsAvailableToCrew = 2000;
    protected ObscuredInt m_CurrentCrewLevel = 1;
    private ObscuredInt m_CurrentCrewXP = 0;
    public ObscuredBool m_RecievedUpdate = false;
    public ObscuredVector3 LastPSPos;
    public ObscuredBool GameHasStarted = false;
    public ObscuredBool PlayerShipIsDestroyed = false;

    /// <summary>
    /// Pool of Hashtables keyed by capacity, with five tables per capacity once Start has run.
    /// </summary>
    private Dictionary<int, List<Hashtable>> m_AllHashTables = new Dictionary<int, List<Hashtable>>();
    /// <summary>
    /// Per capacity, the index of the pooled table handed out most recently.
    /// </summary>
    private Dictionary<int, int> m_HashTableSubCapacityIndex = new Dictionary<int, int>();

    public void AddOneCrewXP()
    {
        this.m_CurrentCrewXP += 1;
    }

    public void SetCurrentHubID(int inID)
    {
        this.CurrentHubID = inID;
    }

    public int GetCurrentHubID()
    {
        return this.CurrentHubID;
    }

    public int CurrentCrewCreditsAvailableToCrew { get { return this.m_CurrentCrewCreditsAvailableToCrew; } set { this.m_CurrentCrewCreditsAvailableToCrew = value; } }

    /// <summary>
    /// Hands out pooled tables in round-robin order, clearing each one before returning it, so a
    /// caller's table is handed out again on the fifth later request for the same capacity. For
    /// example, the index starts at 0, so the first call returns table 1 and the fifth call wraps
    /// around with 5 % 5 = 0 and returns table 0.
    /// </summary>
    public Hashtable GetEmptyHashtableOfCapacity(int capacity)
    {
        if (m_AllHashTables.ContainsKey(capacity))
        {
            int hashTableSubCapacityIndex = m_HashTableSubCapacityIndex[capacity];
            ++hashTableSubCapacityIndex;
            hashTableSubCapacityIndex %= m_AllHashTables[capacity].Count;
            m_HashTableSubCapacityIndex[capacity] = hashTableSubCapacityIndex;

            Hashtable hashTable;
            try
            {
                hashTable = m_AllHashTables[capacity][hashTableSubCapacityIndex];
                hashTable.Clear();
            }
            catch
            {
                // If reading or clearing the pooled table throws, this path returns null, so
                // callers can receive null.
                if (PLNetworkManager.Instance.IsInternalBuild)
                    Debug.Log("Possible hashtable mismatch");
                hashTable = null;
            }

            return hashTable;
        }
        else
        {
            // Capacities that are not pooled get a new table on every call, including negative
            // ones, 15 and above, and any capacity requested before Start.
            return new Hashtable(capacity);
        }
    }

    protected override void Start()
    {
        base.Start();
        // Builds the pool for capacities 0 to 14 with five tables each, which is 75 tables in all.
        for (int capacity = 0; capacity < 15; capacity++)
        {
            m_AllHashTables[capacity] = new List<Hashtable>();
            m_AllHashTables[capacity].Add(new Hashtable(capacity));
            m_AllHashTables[capacity].Add(new Hashtable(capacity));
            m_AllHashTables[capacity].Add(new Hashtable(capacity));
            m_AllHashTables[capacity].Add(new Hashtable(capacity));
            m_AllHashTables[capacity].Add(new Hashtable(capacity));
            m_HashTableSubCapacityIndex[capacity] = 0;
        }
    }

    /// <summary>
    /// Coroutine that sends SendLateMessage on special encounter objects by ID from 0 to count-1,
    /// ten per batch with a 0.5 s wait after each batch. For example, 25 objects go out as batches
    /// of 10, 10 and 5 over about 1.5 s. The count is read once, so objects added while it runs are
    /// not sent.
    /// </summary>
    protected IEnumerator SendClientLateEncounterInfo()
    {
        int loops = 0 ;
        int messagesPerBatch = 10;
        float timeBetweenBatches = 0.5f;

        int encounterNetIDCounter = 0;
        int totalEncounterNetIDs = PLSpecialEncounterNetObject.GetCountOfSpecialNetObjects();
        while (encounterNetIDCounter < totalEncounterNetIDs)
        {
            while (loops < messagesPerBatch && encounterNetIDCounter < totalEncounterNetIDs)
            {
                PLSpecialEncounterNetObject.GetObjectAtID(encounterNetIDCounter).SendLateMessage();
                encounterNetIDCounter++;
                loops++;
            }
            loops = 0;
            // The wait also follows the last batch, so the coroutine ends 0.5 s after its final
            // send.
            yield return new WaitForSeconds(timeBetweenBatches);
        }
    }

    public bool RecievedUpdate { get { return this.m_RecievedUpdate; } set { this.m_RecievedUpdate = value; } }

    /// <summary>
    /// Walks every ship in PLEncounterManager.Instance.AllShips and skips null entries. It sets the
    /// ship controller and any turret controller that matches this player's ID to -1.
    /// </summary>
    public void ClearPlayerData(PLPlayer inPlayer)
    {
        foreach (PLShipInfoBase inShip in PLEncounterManager.Instance.AllShips.Values)
        {
            if (inShip != null)
            {
                if (inShip.GetCurrentShipControllerPlayerID() == inPlayer.GetPlayerID())
                    inShip.SetShipControllerID(-1);
                for (int turretIndex = 0; turretIndex < inShip.GetCurrentTurretControllerMaxTurretIndex(); turretIndex++)
                {
                    if (inShip.GetCurrentTurretControllerPlayerID(turretIndex) == inPlayer.GetPlayerID())
                        inShip.SetTurretControllerID(turretIndex, -1);
                }
            }
        }
    }

    public int CurrentCrewCredits { get { return this.m_CurrentCrewCredits; } set { this.m_CurrentCrewCredits = value; } }

    public int StartingCrewCredits { get { return this.m_StartingCrewCredits; } set { this.m_StartingCrewCredits = value; } }

    public int CurrentCrewLevel { get { return this.m_CurrentCrewLevel; } set { this.m_CurrentCrewLevel = value; } }

    public int CurrentCrewXP { get { return this.m_CurrentCrewXP; } set { this.m_CurrentCrewXP = value; } }
}
