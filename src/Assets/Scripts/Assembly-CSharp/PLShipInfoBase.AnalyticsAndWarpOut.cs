/*
 * Gathers gameplay telemetry about a ship and handles a ship warping out of its sector. The timed
 * coroutine waits four minutes, then makes independent random rolls over components, data
 * fragments, chaos and crew level, and player counts. Each roll that passes sends a custom Unity
 * Analytics event, with a one-second pause after most sends; SendLayout is one of these steps.
 * Ship_WarpOutNow broadcasts a warp effect, moves the ship's persistent record to a chosen
 * neighbouring sector, raises the warp event with that sector's ID, and then destroys the
 * networked ship root. The remaining members set slot capacity over Photon, spawn hull damage
 * sparks and give a default boss UI flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;

public partial class PLShipInfoBase : PLSpaceTarget
{
    /// <summary>
    /// Photon RPC entry point. The slot type travels as an int and is cast back to ESlotType; if
    /// the ship has no such slot, the call does nothing.
    /// </summary>
    [PunRPC]
    public void SetSlotMaxItems(int slotType, int slotMaxItems)
    {
        PLSlot slot = MyStats.GetSlot((ESlotType) slotType);
        if (slot != null)
        {
            slot.MaxItems = slotMaxItems;
        }
    }

    public void SendLayout()
    {
        // A random 32-bit int is Base64-encoded from its four bytes. Both events below carry this
        // same id, so the layout and crew records from one call can be paired later.
        string s = Convert.ToBase64String(BitConverter.GetBytes(UnityEngine.Random.Range(int.MinValue, int.MaxValue)));
        string shipStatsData = MyStats.CreateDataString();
        string text = MyStats.CreateCrewString();
        // Both strings must be non-empty and shorter than 500 characters. Otherwise neither event
        // is sent, so a pair is always sent complete or not at all.
        if (!string.IsNullOrEmpty(shipStatsData) && !string.IsNullOrEmpty(text) && shipStatsData.Length < 500 && text.Length < 500)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("id", s);
            dictionary.Add("data", shipStatsData);
            AnalyticsEvent.Custom("ps_timed_stats_layout", dictionary);
            Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
            dictionary2.Add("id", s);
            dictionary2.Add("data", text);
            AnalyticsEvent.Custom("ps_timed_stats_crew", dictionary2);
        }
    }

    private IEnumerator SendPSTimedAnalytics()
    {
        // The first report comes 240 seconds after the coroutine starts. Every block below then
        // makes its own roll, so any mix of events may be sent.
        yield return new WaitForSeconds(240f);
        // With a 0.1 chance, the reactor's name is reported, provided a reactor is fitted.
        if (UnityEngine.Random.value < 0.1f && MyReactor != null)
        {
            var d = new Dictionary<string, object>();
            d.Add("name", MyReactor.GetItemName(false));
            AnalyticsEvent.Custom("ps_timed_stats_ship_comp_reactor", d);
            // delay between each event
            yield return new WaitForSeconds(1f);
        }
        // The layout is only considered at chaos level 4 or higher, and then with a 0.4 chance.
        if (UnityEngine.Random.value < 0.4f && PLServer.Instance != null && PLServer.Instance.ChaosLevel >= 4)
        {
            SendLayout();
            yield return new WaitForSeconds(1f);
        }
        if (UnityEngine.Random.value < 0.5f && MyShieldGenerator != null)
        {
            var d = new Dictionary<string, object>();
            d.Add("name", MyShieldGenerator.GetItemName(false));
            AnalyticsEvent.Custom("ps_timed_stats_ship_comp_shield_gen", d);
            yield return new WaitForSeconds(1f);
        }
        if (UnityEngine.Random.value < 0.5f && MyHull != null)
        {
            var d = new Dictionary<string, object>();
            d.Add("name", MyHull.GetItemName(false));
            AnalyticsEvent.Custom("ps_timed_stats_ship_comp_hull", d);
            yield return new WaitForSeconds(1f);
        }
        if (UnityEngine.Random.value < 0.5f && MyWarpDrive != null)
        {
            var d = new Dictionary<string, object>();
            d.Add("name", MyWarpDrive.GetItemName(false));
            AnalyticsEvent.Custom("ps_timed_stats_ship_comp_warp_dr", d);
            yield return new WaitForSeconds(1f);
        }
        // send turret and main turret
        if (UnityEngine.Random.value < 0.5f)
        {
            // When the 0.5 roll passes, every turret is reported, one event per turret. The
            // one-second wait inside the loop spaces them out, so three turrets take about three
            // seconds.
            List<PLShipComponent> components = new List<PLShipComponent>(MyStats.GetComponentsOfType(ESlotType.E_COMP_TURRET, false));
            if (components != null && components.Count > 0)
            {
                foreach (PLShipComponent item in components)
                {
                    var d = new Dictionary<string, object>();
                    d.Add("name", item.GetItemName(false));
                    AnalyticsEvent.Custom("ps_timed_stats_ship_comp_turret", d);
                    yield return new WaitForSeconds(1f);
                }
            }
        }
        if (UnityEngine.Random.value < 0.5f)
        {
            List<PLShipComponent> components = new List<PLShipComponent>(MyStats.GetComponentsOfType(ESlotType.E_COMP_MAINTURRET, false));
            if (components != null && components.Count > 0)
            {
                foreach (PLShipComponent item in components)
                {
                    var d = new Dictionary<string, object>();
                    d.Add("name", item.GetItemName(false));
                    AnalyticsEvent.Custom("ps_timed_stats_ship_comp_main_turret", d);
                    yield return new WaitForSeconds(1f);
                }
            }
        }
        // Walks slot types 0 through 35 by index. Each component gets its own 1% roll, and the
        // enum name is appended to the event name, so a component can be reported here even if it
        // was already sent above.
        for (int i = 0; i < 36; i++)
        {
            ESlotType slotType = (ESlotType)i;
            List<PLShipComponent> components = new List<PLShipComponent>(MyStats.GetComponentsOfType(slotType, false));
            if (components.Count > 0)
            {
                foreach (PLShipComponent item in components)
                {
                    var roll = UnityEngine.Random.value;
                    // uniform probability for each
                    if (roll < 0.01f) 
                    {
                        var d = new Dictionary<string, object>();
                        d.Add("name", item.GetItemName(false));
                        AnalyticsEvent.Custom("ps_timed_stats_ship_comp_" + slotType.ToString(), d);
                        // The extra console log appears only in internal builds.
                        if (PLNetworkManager.Instance.IsInternalBuild)
                        {
                            Debug.Log("ps_timed_stats_ship_comp: " + d["name"]);
                        }
                        yield return new WaitForSeconds(1f);
                    }
                }
            }
        }
        // Fragment indices 0 to 13 are checked. A fragment is reported only if it has been
        // collected and its 0.15 roll passes.
        for (int i = 0; i < 14; i++)
        {
            ELCDataFragmentType type = (ELCDataFragmentType)i;
            if (UnityEngine.Random.value < 0.15f && PLServer.Instance.IsFragmentCollected(i))
            {
                var d = new Dictionary<string, object>();
                d.Add("name", type.ToString());
                AnalyticsEvent.Custom("ps_timed_stats_fragment", d);
                yield return new WaitForSeconds(1f);
            }
        }
        // Only the master client sends the chaos level, crew level and player counts, so these
        // session-wide values come from a single client.
        if (PLServer.Instance != null && PhotonNetwork.isMasterClient)
        {
            var d = new Dictionary<string, object>();
            // The chaos level is rounded to the nearest int, so 4.6 is reported as 5.
            d.Add("lvl", Mathf.RoundToInt(PLServer.Instance.ChaosLevel));
            AnalyticsEvent.Custom("ps_timed_stats_chaos_lvl", d);
        }
        if (PLServer.Instance != null && PhotonNetwork.isMasterClient)
        {
            var d = new Dictionary<string, object>();
            d.Add("lvl", PLServer.Instance.CurrentCrewLevel);
            AnalyticsEvent.Custom("ps_timed_stats_crew_lvl", d);
        }
        if (PLServer.Instance != null && PhotonNetwork.isMasterClient)
        {
            // Only non-null players on team 0 are counted. They are split into bots and humans,
            // and each total goes out as its own event.
            int human = 0;
            int bot = 0;
            foreach (PLPlayer allPlayer in PLServer.Instance.AllPlayers)
            {
                if (allPlayer != null && allPlayer.TeamID == 0)
                {
                    if (allPlayer.IsBot)
                    {
                        bot++;
                    }
                    else
                    {
                        human++;
                    }
                }
            }
            var d = new Dictionary<string, object>();
            d.Add("count", human);
            AnalyticsEvent.Custom("ps_timed_stats_num_human_players", d);
            var d1 = new Dictionary<string, object>();
            d1.Add("count", bot);
            AnalyticsEvent.Custom("ps_timed_stats_num_bot_players", d1);
        }
    }

    public void Ship_WarpOutNow()
    {
        // The warp effect is broadcast to all clients at the exterior's current pose. This happens
        // before the ship is destroyed at the end of the method.
        PLServer.Instance.photonView.RPC("WarpOutEffect", PhotonTargets.All, Exterior.transform.position, Exterior.transform.rotation);
        PLSectorInfo currentSector = PLServer.GetCurrentSector();
        if (currentSector != null && currentSector.Neighbors.Count > 0)
        {
            List<PLSectorInfo> list = new List<PLSectorInfo>();
            foreach (PLSectorInfo neighbor in currentSector.Neighbors)
            {
                // A neighbour is skipped if it is null, has a non-zero VisualIndication, or has a
                // mission-specific ID other than -1.
                if (neighbor == null || neighbor.VisualIndication != 0 || neighbor.MissionSpecificID != -1)
                {
                    continue;
                }
                // When IsShipInfoBase is true, a neighbour that passed the checks above is
                // accepted without looking at who is already there.
                if (IsShipInfoBase)
                {
                    list.Add(neighbor);
                    continue;
                }
                // Otherwise, the neighbour is accepted only if no crewed, undestroyed persistent
                // ship is already in it.
                int num = 0;
                foreach (PLPersistantShipInfo aLLPSI in PLServer.Instance.AllPSIs)
                {
                    if (aLLPSI != null && aLLPSI.MyCurrentSector == neighbor && !aLLPSI.IsShipDestroyed && aLLPSI.IsCrewedShip())
                    {
                        num++;
                    }
                }
                if (num == 0)
                {
                    list.Add(neighbor);
                }
            }
            // If every neighbour was rejected, the pick falls back to all neighbours, including
            // those filtered out above.
            if (list.Count == 0)
            {
                list.AddRange(currentSector.Neighbors);
            }
            if (list.Count > 0)
            {
                // The int overload of Random.Range excludes its upper bound, so each candidate
                // index from 0 to Count-1 is equally likely.
                PLSectorInfo item = list[UnityEngine.Random.Range(0, list.Count)];
                if (PersistantShipInfo != null)
                {
                    PersistantShipInfo.MyCurrentSector = item;
                }
                // The event fires only if a listener exists and the chosen sector is not null.
                if (OnEnemyShipWarp != null && item != null)
                {
                    OnEnemyShipWarp.Invoke(item.ID);
                }
            }
        }
        // The ship root is destroyed even when there is no current sector or no neighbour to move
        // to.
        PhotonNetwork.Destroy(ShipRoot);
    }

    protected virtual bool ShouldShowBossUI()
    {
        // Returns false by default. Overrides can enable the boss UI.
        return false;
    }

    public void CreateShipExteriorDmgSpark()
    {
        // sends out a ray towards the ship and checks for a collision in just 1 line of sight.
        Vector3 vector = UnityEngine.Random.onUnitSphere;
        // The ray starts 200 units from the exterior centre and points inward. With a length of
        // 200, it can hit anything up to the centre.
        Vector3 origin = Exterior.transform.position + vector * 200f;
        if (Hull_Virtual_MeshCollider.Raycast(new Ray(origin, -vector), out var hitInfo, 200f))
        {
            // The spark is parented to the exterior without keeping its world pose, so it moves
            // with the ship. Its world position is then set explicitly.
            GameObject gameObject = UnityEngine.Object.Instantiate(PLGlobal.Instance.HullDamageEffectPrefab, Exterior.transform, worldPositionStays: false);
            gameObject.transform.localScale = UnityEngine.Vector3.one * UnityEngine.Random.Range(0.45f, 0.65f);
            // The hit normal is unit length, so the spark sits one unit inside the hull surface
            // and faces outward along the normal.
            gameObject.transform.position = hitInfo.point - hitInfo.normal;
            gameObject.transform.rotation = Quaternion.LookRotation(hitInfo.normal);
            gameObject.SetActive(value: true);
            // Each spark is recorded in ActiveFlames, so the spark can be found there after it is
            // created.
            ActiveFlames.Add(gameObject);
        }
    }
}
