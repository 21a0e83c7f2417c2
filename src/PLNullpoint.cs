/*
 * Moves each null-point toward the player ship once the watching eye's objective is complete, and
 * burns the ship while it is close. A static list filled in OnEnable and emptied in OnDisable lets
 * every null-point push away from the others. The lock-on particle emission and the tether sound
 * follow the same in-range test, and fire damage is applied only on the master client.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLNullpoint : PLMonoBehaviour
{
    private void Start()
    {
        if (this.LockedOnLines != null)
        {
            this.LockedOnLines_Emm = this.LockedOnLines.emission;
            this.LockedOnLines_Emm.enabled = false;
        }
    }

    private void OnEnable()
    {
        All.Add(this);
    }

    private void OnDisable()
    {
        All.Remove(this);
    }

    /// <summary>
    /// Every 2 s, the master client deals 100 fire damage to the player ship. On half of those
    /// ticks it may also light a system and feed green fires.
    /// </summary>
    private void SpreadGreenFires()
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (PLEncounterManager.Instance.PlayerShip != null && PLServer.Instance != null)
            {
                if (Time.time - this.LastAttemptUpdateFiresTime > 2f)
                {
                    this.LastAttemptUpdateFiresTime = Time.time;
                    PLEncounterManager.Instance.PlayerShip.TakeDamage(100f, false, EDamageType.E_FIRE, UnityEngine.Random.value, 1, null, -1);
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        int fireCount = PLEncounterManager.Instance.PlayerShip.CountNonNullFires();
                        // A new fire is tried when none burn, or with 40% odds when fewer than 3
                        // burn; Range(0, 4) picks a system ID from 0 to 3, and a system already on
                        // fire is skipped.
                        if (fireCount == 0 || (fireCount < 3 && UnityEngine.Random.value < 0.4f))
                        {
                            PLMainSystem mainSystem = PLEncounterManager.Instance.PlayerShip.GetSystemFromID(UnityEngine.Random.Range(0, 4));
                            if (mainSystem != null && !mainSystem.OnFire)
                            {
                                PLServer.Instance.CreateFireAtSystem(mainSystem, true);
                            }
                        }
                        foreach (PLFire fire in PLEncounterManager.Instance.PlayerShip.AllFires.Values)
                        {
                            if (fire != null && fire.IsGreenFire)
                            {
                                // Every green fire on the ship grows by 1 on each such tick.
                                fire.Intensity += 1f;
                            }
                        }
                    }
                }
            }
        }
    }

    private void Update()
    {
        // The chase runs only outside warp and after the objective on PLUnseenEye is complete;
        // otherwise the lock-on lines are turned off.
        if ((PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp) && PLUnseenEye.Instance != null && PLUnseenEye.Instance.ObjectiveRequiredToActivate.HasBeenCompleted())
        {
            ParticleSystem_ForceField_Transform.position = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
            float nullPointDistance = (this.transform.position - PLEncounterManager.Instance.PlayerShip.Exterior.transform.position).sqrMagnitude;
            // Squared distances avoid a square root: 52900 is 230 squared for the lock-on and fire
            // range, and 22500 is 150 squared for the chase.
            if (nullPointDistance < 52900.0f)
            {
                this.LockedOnLines_Emm.enabled = true;
                SpreadGreenFires();
            }
            else
            {
                this.LockedOnLines_Emm.enabled = false;
            }

            if (nullPointDistance > 22500.0f)
            {
                bool isBot = false;
                PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(PLEncounterManager.Instance.PlayerShip.GetCurrentShipControllerPlayerID());
                if (playerFromPlayerID != null)
                {
                    isBot = playerFromPlayerID.IsBot;
                }

                // The null-point closes in at SpeedMultiplier units per second, which is 15 by
                // default, or 9 when a bot controls the ship.
                base.transform.position += (PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - base.transform.position).normalized * Time.deltaTime * this.SpeedMultiplier * (isBot ? 0.6f : 1f);
            }
        }
        else
        {
            this.LockedOnLines_Emm.enabled = false;
        }

        Vector3 seperation_vector = Vector3.zero;
        foreach (PLNullpoint other in PLNullpoint.All)
        {
            if (other != null && other != this)
            {
                float sqrDistance = (this.transform.position - other.transform.position).sqrMagnitude;
                float sqrRange = 90000f;
                // Other null-points within 300 units (90000 squared) push this one away by 0.1 *
                // (90000 - squared distance) per second: at 200 units that is 0.1 * 50000 = 5000,
                // scaled by deltaTime.
                if (sqrDistance < sqrRange)
                {
                    Vector3 awayDirection = (this.transform.position - other.transform.position).normalized;
                    seperation_vector += awayDirection * 0.1f * Mathf.Clamp(sqrRange - sqrDistance, 0.0f, sqrRange);
                }
            }
        }
        base.transform.position += seperation_vector * Time.deltaTime;

        if (TetherSFXControl != null)
        {
            // The tether sound plays exactly while the lock-on lines emit, and it is placed at the
            // ship's exterior.
            TetherSFXControl.SFXEnabled = this.LockedOnLines_Emm.enabled;
            if (TetherSFXControl.SFXEnabled && PLEncounterManager.Instance.PlayerShip != null)
            {
                TetherSFXControl.transform.position = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
            }
        }
    }

    public ParticleSystem LockedOnLines;

    private ParticleSystem.EmissionModule LockedOnLines_Emm;

    public float SpeedMultiplier = 15f;

    public Transform ParticleSystem_ForceField_Transform;

    /// <summary>
    /// Shared by every instance; it holds only enabled null-points.
    /// </summary>
    public static List<PLNullpoint> All = new List<PLNullpoint>();

    private float LastAttemptUpdateFiresTime;

    public PLSpaceSimpleFXControl TetherSFXControl;
}
