/*
 * A turret prop in an encounter that idly aims at scripted targets and fires for show while the
 * player ship is inside the battlefield volume or the encounter's ambience is playing. When the
 * ship strays outside and is not warping, it flags the UI, warns the crew, turns toward the ship,
 * and after enough time destroys it. Fire only plays sound and particles; destruction goes through
 * PSDestroySelfInSecs.
 */
using System;
using Pathfinding;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;

public class PLUnseenMSTurret : PLMonoBehaviour
{
    protected override void Start()
    {
        base.Start();
        PLMusic.RegisterAkGameObjForExternalSpaceListener(gameObject);
    }

    protected override void Update()
    {
        base.Update();
        // Looked up again each frame until the current encounter is a PLUnseenMSEncounter, since
        // the cast yields null otherwise.
        if (this.MyEncounter == null)
        {
            this.MyEncounter = (PLEncounterManager.Instance.GetCPEI() as PLUnseenMSEncounter);
        }
        if (this.MyEncounter != null && this.MyEncounter.SpaceAmb != null)
        {
            // Being inside the volume (with a margin of 1) or the ambience playing both count as
            // within the mission area.
            if (PLEncounterManager.Instance.PlayerShip != null && (this.BattlefieldVolume.Contains(PLEncounterManager.Instance.PlayerShip.Exterior.transform.position, 1f) || this.MyEncounter.SpaceAmb.IsPlaying))
            {
                // Picks a random target every 50–55 s, or at once when none is set.
                if (Time.time - this.LastPotentialTargetSwitchTime > 50f || this.CurrentTarget == null)
                {
                    this.LastPotentialTargetSwitchTime = Time.time + UnityEngine.Random.value * 5f;
                    this.CurrentTarget = this.PotentialTargets[UnityEngine.Random.Range(0, this.PotentialTargets.Length)];
                }
                if (this.CurrentTarget != null)
                {
                    base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(this.CurrentTarget.position - base.transform.position), Time.deltaTime * 0.2f);
                }
                else
                {
                    base.transform.localRotation = Quaternion.Lerp(base.transform.localRotation, Quaternion.Euler(0f, -90f, 0f), Time.deltaTime * 0.2f);
                }
                // Shows a scripted shot every 15–21 s, but not while the ambience plays.
                if (Time.time - this.LastScriptedFireTime > 15f && !this.MyEncounter.SpaceAmb.IsPlaying)
                {
                    this.LastScriptedFireTime = Time.time + UnityEngine.Random.value * 6f;
                    this.photonView.RPC("Fire", PhotonTargets.All, new object[0]);
                    return;
                }
            }
            else if (PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
            {
                PLInGameUI.Instance.FlagOutOfMissionArea();
                // A crew warning goes out at most once every 60 s.
                if (Time.time - this.LastWarningTime > 60f)
                {
                    this.LastWarningTime = Time.time;
                    PLServer.Instance.AddCrewWarning("You are leaving the mission zone!", Color.red, 0, "WRN");
                }
                Vector3 normalized = (PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - base.transform.position).normalized;
                // Line of sight from the muzzle to the ship is rechecked once per second against
                // layer mask 1; it counts as clear when the linecast hits nothing.
                if (Time.time - this.LastLOSAttemptTime > 1f)
                {
                    this.LastLOSAttemptTime = Time.time;
                    this.LastLOSToPSWasSuccessful = !Physics.Linecast(this.FirePS.transform.position, PLEncounterManager.Instance.PlayerShip.Exterior.transform.position, 1);
                }
                if (this.LastLOSToPSWasSuccessful)
                {
                    base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(normalized), Time.deltaTime * 0.2f);
                    // Shooting needs 5 s since the last shot and 20 s since the last warning.
                    // Facing within about 46° (dot > 0.7) fires; within about 11° (dot > 0.98) it
                    // also destroys the ship.
                    if (Time.time - this.LastFireTime > 5f && Time.time - this.LastWarningTime > 20f)
                    {
                        float num = Vector3.Dot(base.transform.forward, normalized);
                        if (num > 0.7f)
                        {
                            this.LastFireTime = Time.time;
                            this.photonView.RPC("Fire", PhotonTargets.All, new object[0]);
                            if (num > 0.98f)
                            {
                                base.StartCoroutine(this.PSDestroySelfInSecs());
                                return;
                            }
                        }
                    }
                }
                else if (Time.time - this.LastFireTime > 5f && Time.time - this.LastWarningTime > 20f)
                {
                    this.LastFireTime = Time.time;
                    base.StartCoroutine(this.PSDestroySelfInSecs());
                }
            }
        }
    }

    /// <summary>
    /// Destroys whatever the current player ship is 0.5 s after being started.
    /// </summary>
    private IEnumerator PSDestroySelfInSecs()
    {
        yield return new WaitForSeconds(0.5f);
        PLEncounterManager.Instance.PlayerShip.DestroySelf(null);
        yield break;
    }

    protected void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    [PunRPC]
    public void Fire()
    {
        PLMusic.PostEvent("play_ship_generic_external_weapon_maingun_shoot", base.gameObject);
        this.FirePS.Play();
    }

    public PLAABB BattlefieldVolume;

    public ParticleSystem FirePS;

    public Transform[] PotentialTargets;

    public Transform CurrentTarget;

    private float LastFireTime;

    private float LastScriptedFireTime;

    private float LastPotentialTargetSwitchTime;

    private float LastLOSAttemptTime;

    private bool LastLOSToPSWasSuccessful;

    private float LastWarningTime;

    private PLUnseenMSEncounter MyEncounter;
}
