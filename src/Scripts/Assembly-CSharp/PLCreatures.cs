/*
 * Drives a flying swarm enemy. Each frame, the owning client picks the closest qualifying pawn and
 * drifts toward it under gravity, knockback and separation from other creatures, and now and then
 * broadcasts an arcing projectile attack. When it kills something, the owner sends one RPC, and
 * every client then animates an essence travelling from the victim to the swarm while healing it.
 * AddedVel is filled by damage knockback, fed into movement and decays every frame. Start must
 * cache the particle emission modules before Update toggles them on death.
 */
using System.Collections;
using UnityEngine;

public class PLInfectedSwarm : PLCreature
{
    public GameObject Proj;

    public GameObject PlayerEssense;

    public ParticleSystem[] AlivePSs;

    /// <summary>
    /// Emission module handles, one per AlivePSs entry, filled in Start so Update can toggle
    /// emission each frame.
    /// </summary>
    private ParticleSystem.EmissionModule[] AlivePSsEmm;

    public ParticleSystem DeathPSRoot;

    private bool PlayedDeathSequence;

    /// <summary>
    /// Cleared and rebuilt each owner frame in Update; stays null when no pawn beats the distance
    /// threshold.
    /// </summary>
    protected PLPawn target;

    /// <summary>
    /// Vertical speed: gravity subtracts 16 per second, and it is reset to -1 whenever the
    /// controller is grounded.
    /// </summary>
    private float yVel;

    protected Vector3 AddedVel = Vector3.zero;

    protected override void Start()
    {
        base.Start();
        UIScaleModifier = 1.7f;
        UIHudRangeModifier = 1.7f;
        CombatRangeModifier = 2f;
        DestroyWhenDead_Seconds = 15f;
        AlivePSsEmm = new ParticleSystem.EmissionModule[AlivePSs.Length];
        for (int i = 0; i < AlivePSsEmm.Length; i++)
        {
            AlivePSsEmm[i] = AlivePSs[i].emission;
        }
        PLMusic.PostEvent("play_sx_enemy_impossibility_loop", base.gameObject);
    }

    protected override void OnSuccessfulBoltDamage(float inDmg, int pawnBaseID)
    {
        base.OnSuccessfulBoltDamage(inDmg, pawnBaseID);
        PLPawnBase pawnBaseWithID = PLServer.GetPawnBaseWithID(pawnBaseID);
        if (pawnBaseWithID != null)
        {
            // Knockback directed away from the attacker and scaled by damage; a 20-damage hit adds
            // 2 units per second, which Update then decays.
            AddedVel += (base.transform.position - pawnBaseWithID.transform.position).normalized * inDmg * 0.1f;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        PLMusic.PostEvent("stop_sx_enemy_impossibility_loop", base.gameObject);
    }

    /// <summary>
    /// Keeps the pawn with the lowest score below the incoming targetDist and writes that score
    /// back. The score is squared distance, cut to a tenth with recent line of sight. If nothing
    /// qualifies, target is left untouched, so callers reset it first.
    /// </summary>
    protected virtual void UpdateTargetSelection(ref float targetDist)
    {
        var allPawns = PLGameStatic.Instance.AllPawns;
        foreach (PLPawn pawn in allPawns)
        {
            if (!(pawn == null) && !pawn.IsDead && !pawn.PreviewPawn && !pawn.Cloaked)
            {
                float pawnDist = Vector3.SqrMagnitude(base.transform.position - pawn.transform.position);
                if (HadRecentLOSSuccessToTarget(pawn))
                {
                    // For example, a pawn 10 units away in sight scores 10 and beats an unseen
                    // pawn 5 units away, which scores 25.
                    pawnDist *= 0.1f;
                }
                if (pawnDist < targetDist)
                {
                    targetDist = pawnDist;
                    target = pawn;
                }
            }
        }
    }

    public override string GetName()
    {
        return "Impossibility";
    }

    private IEnumerator HandleKilledTarget(Vector3 kt_Pos, float kt_MaxHealth)
    {
        GameObject essense = Object.Instantiate(PlayerEssense);
        essense.layer = base.gameObject.layer;
        foreach (Transform item in essense.transform)
        {
            Transform current = item;
            current.gameObject.layer = base.gameObject.layer;
        }
        essense.transform.position = kt_Pos;
        essense.transform.localRotation = Quaternion.identity;
        essense.transform.localScale = Vector3.one;
        essense.SetActive(true);
        Vector3 BegunTravel_CachedStartPos = kt_Pos;
        // The curve's control point is fixed at the halfway point from the start, while the end
        // point follows the swarm's current center each frame.
        Vector3 MidWorldPos = Vector3.Lerp(BegunTravel_CachedStartPos, GetCenterPosition(), 0.5f);
        int StartTravelTime = PLServer.Instance.GetEstimatedServerMs();
        // Uses estimated server time over 8000 ms so every client's essence arrives together.
        int EndTravelTime = StartTravelTime + 8000;
        float killedTargetMaxHealth = kt_MaxHealth;
        int loops = 0;
        while (loops < 100000)
        {
            float useT = Mathf.Clamp((float)(PLServer.Instance.GetEstimatedServerMs() - StartTravelTime) / (float)(EndTravelTime - StartTravelTime), 0f, 1f);
            // Squaring useT makes the essence start slowly and accelerate; at half the time it is
            // a quarter along the curve.
            essense.transform.position = PLBot.CalculatePositionOnQuadraticCurve(BegunTravel_CachedStartPos, GetCenterPosition(), MidWorldPos, Mathf.Pow(useT, 2f));
            int prevLoops = loops;
            loops = prevLoops + 1;
            // Heals only in the last quarter, at kt_MaxHealth × useT per second; a victim with 100
            // max health heals 80 per second at useT 0.8, capped at MaxHealth.
            if (useT > 0.75f)
            {
                Health += Time.deltaTime * killedTargetMaxHealth * useT;
                Health = Mathf.Clamp(Health, 0f, MaxHealth);
            }
            // Exits once useT reaches 0.999, so the essence is destroyed after arriving.
            if (!(useT < 0.999f))
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        Object.Destroy(essense.gameObject);
    }

    [PunRPC]
    public void HandleKilledTarget_Network(Vector3 kt_Pos, float kt_MaxHealth)
    {
        StartCoroutine(HandleKilledTarget(kt_Pos, kt_MaxHealth));
    }

    private Vector3 GetCenterPosition()
    {
        return base.transform.position + Vector3.up * 4f;
    }

    public override void OnSuccessfulDeathToEnemy(PLCombatTarget enemy)
    {
        base.OnSuccessfulDeathToEnemy(enemy);
        // Only the owner sends the RPC, so each kill produces one broadcast that all clients,
        // owner included, execute.
        if ((bool)photonView && photonView.isMine && (bool)enemy)
        {
            photonView.RPC("HandleKilledTarget_Network", PhotonTargets.All, enemy.transform.position, enemy.MaxHealth.GetDecrypted());
        }
    }

    protected override void Update()
    {
        base.Update();
        // Compared against squared distances. At Alertness 0, a pawn qualifies within about 21
        // units, or about 67 units with recent line of sight.
        float targetDist = 450f + Alertness * 1600f;
        if (IsDead && !PlayedDeathSequence)
        {
            PlayedDeathSequence = true;
            DeathPSRoot.Play(true);
            AkSoundEngine.PostEvent("play_sx_enemy_impossibility_death", base.gameObject);
        }
        for (int i = 0; i < AlivePSsEmm.Length; i++)
        {
            AlivePSsEmm[i].enabled = !IsDead;
        }
        if ((bool)photonView && photonView.isMine)
        {
            target = null;
            UpdateTargetSelection(ref targetDist);
            if (target != null && !IsDead)
            {
                Vector3 toTarget = (target.transform.position - base.transform.position).normalized;
                PLGlobal.SafeLookRotation(toTarget, Vector3.up);
                // This is the selection score, not a plain distance, so the 9 check stops
                // advancing within 3 units, or about 9.5 with line of sight.
                float distToTarget = targetDist;
                Vector3 moveVec = AddedVel;
                yVel -= 16f * Time.deltaTime;
                moveVec.y += yVel;
                if (distToTarget > 9f && !IsStunned())
                {
                    moveVec += Vector3.ProjectOnPlane(toTarget, Vector3.up) * 3f;
                }
                // Separation: other creatures within 2 units (squared 4) push horizontally, harder
                // when closer; at squared distance 1 the push adds 6.
                foreach (PLCreature creature in PLGameStatic.Instance.AllCreatures)
                {
                    if (!(creature == null) && creature != this)
                    {
                        float creatureDist = Vector3.SqrMagnitude(base.transform.position - creature.transform.position);
                        if (creatureDist < 4f)
                        {
                            Vector3 pushDir = Vector3.ProjectOnPlane(base.transform.position - creature.transform.position, Vector3.up).normalized;
                            if (PLGlobal.IsVector3Valid(pushDir))
                            {
                                moveVec += pushDir * 2f * Mathf.Clamp(4f - creatureDist, 0f, 4f);
                            }
                            else
                            {
                                Debug.Log("Invalid Vector: PLSpider.Update() - creature spread algo");
                            }
                        }
                    }
                }
                MyCharacterController.Move(moveVec * Time.deltaTime * GetSlowedMovementMultiplier());
                if (MyCharacterController.isGrounded)
                {
                    yVel = -1f;
                }
                // Random.value below deltaTime fires about once per second on average, whatever
                // the frame rate.
                if (Random.value < Time.deltaTime)
                {
                    Vector3 endPos;
                    Vector3 midPoint;
                    // 80% of shots aim near the target, leading it by up to three times its
                    // smoothed movement; the rest go to a random point above the swarm.
                    if (Random.value < 0.8f)
                    {
                        endPos = target.transform.position + Vector3.up * 0.66f + Random.onUnitSphere * 1f;
                        endPos += target.DeltaPositionSmoothFast * 3f * Random.value;
                        midPoint = Vector3.Lerp(base.transform.position, endPos, 0.5f) + Random.onUnitSphere * 5f;
                    }
                    else
                    {
                        endPos = base.transform.position + Vector3.up * 8f + Random.onUnitSphere * 15f;
                        midPoint = Vector3.Lerp(base.transform.position, endPos, 0.5f) + Random.onUnitSphere * 7f;
                    }
                    // Start and end times are in server milliseconds, so every client animates the
                    // same 2.8–3.1 second flight.
                    base.photonView.RPC("Client_DoAttack1", PhotonTargets.All, PLServer.Instance.GetEstimatedServerMs(), PLServer.Instance.GetEstimatedServerMs() + Random.Range(2800, 3100), endPos, midPoint);
                }
            }
        }
        // Runs on all clients and decays knockback at a rate of 4 per second.
        AddedVel = Vector3.Lerp(AddedVel, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 4f));
    }

    [PunRPC]
    private void Client_DoAttack1(int startTravelTime, int endTravelTime, Vector3 endPos, Vector3 midPointWorld)
    {
        // Spawned as a child at 4 units up, the same offset as GetCenterPosition.
        GameObject projectile = Object.Instantiate(Proj, Vector3.zero, Quaternion.identity, base.transform);
        projectile.transform.localPosition = Vector3.up * 4f;
        projectile.transform.localRotation = Quaternion.identity;
        projectile.transform.localScale = Vector3.one;
        projectile.SetActive(true);
        projectile.GetComponent<PLSimpleCreatureNetProjectile>().Setup(startTravelTime, endTravelTime, endPos, midPointWorld);
        projectile.GetComponent<PLSimpleCreatureNetProjectile>().Owner = this;
        projectile.GetComponent<PLDynamicDamageOverTimeVolume>().Owner = this;
    }
}
