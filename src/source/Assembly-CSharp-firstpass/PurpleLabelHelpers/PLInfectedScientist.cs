/*
 * Per-frame AI for a melee pawn. It picks the nearest live, uncloaked pawn in its teleport
 * location that it recently had line of sight to, turns toward it and drives the "Forward"
 * animator value. It triggers an attack when close and facing the target, and pushes itself away
 * from other pawns it overlaps. Death is read from Health and its sound plays once; the owning
 * client destroys the networked object after timeDead passes 10. OnMeleeAttack deals the hit, but
 * only to pawns owned by this client.
 */
using UnityEngine;

public class PLInfectedScientist : PLPawnBase
{
    private float LastAttackTime;
    private PLLookAtPlayer MyLookAt;

    private bool HasPlayedDeathSFX = false;

    protected override void Start()
    {
        base.Start();
        FootstepEventName = "play_sx_enemy_crystalmob_fs";
        PawnType = EPawnType.E_CRYSTAL_SCIENTIST;
        MyLookAt = GetComponent<PLLookAtPlayer>();
    }

    protected override void Update()
    {
        base.Update();

        // This is compared with squared distances, so 600 limits targets to about 24.5 units.
        float minLocalPlayerDist = 600f;
        PLPawn localTarget = null;

        foreach (PLPawn pLPawn in PLGameStatic.Instance.AllPawns)
        {
            if (pLPawn != null && !pLPawn.IsDead && !pLPawn.Cloaked && pLPawn.MyCurrentTLI == this.MyCurrentTLI)
            {
                float sqrMagnitude = (pLPawn.transform.position - base.transform.position).sqrMagnitude;
                // The line-of-sight check runs only for candidates closer than the current best.
                if (sqrMagnitude < minLocalPlayerDist && HadRecentLOSSuccessToTarget(pLPawn))
                {
                    minLocalPlayerDist = sqrMagnitude;
                    localTarget = pLPawn;
                }
            }
        }

        Vector3 targetPos = base.transform.position;

        if (localTarget != null) targetPos = localTarget.transform.position;

        float forwardWishRot = 0f;
        Vector3 directionToLocalPlayer = targetPos - base.transform.position;
        // Flattening keeps turning around the vertical axis.
        directionToLocalPlayer.y = 0f;
        directionToLocalPlayer.Normalize();

        Quaternion InterpRotation = base.transform.rotation;
        float angDot = 0f;
        float distToPlayer = 90f;

        if (directionToLocalPlayer != Vector3.zero)
        {
            InterpRotation = Quaternion.LookRotation(directionToLocalPlayer);
            angDot = Vector3.Dot(base.transform.forward, directionToLocalPlayer);
            distToPlayer = (targetPos - base.transform.position).magnitude;
            distToPlayer = Mathf.Clamp(distToPlayer - 1.2f, 0f, float.MaxValue);
            // Forward grows with distance beyond 1.2 units and with squared alignment, keeping its
            // sign. Example: 3.2 units away and fully facing gives 2 × 0.2 × 1 = 0.4, so the
            // Forward value is 0.8.
            forwardWishRot = distToPlayer * 0.2f * angDot * angDot * Mathf.Sign(angDot);

            // Within 0.5 units of the stop distance it keeps its current rotation instead of
            // turning toward the target.
            if (distToPlayer < 0.5f)
                InterpRotation = base.transform.rotation;
        }
        else
        {
            forwardWishRot = 0f;
        }

        if (Health <= 0.01f)
        {
            if (!HasPlayedDeathSFX)
            {
                AkSoundEngine.PostEvent("play_sx_enemy_crystalMob_death", gameObject);
                HasPlayedDeathSFX = true;
            }
            // This code only ever sets IsDead to true.
            IsDead = true;
        }

        if (MyLookAt != null) MyLookAt.ShouldBeActivelyLooking = !IsDead;

        MyAnim.SetBool("IsDead", IsDead);

        if (IsDead || IsStunned() || localTarget == null)
        {
            MyAnim.SetFloat("Forward", 0f);
        }
        else
        {
            MyAnim.SetFloat("Forward", Mathf.Clamp01(forwardWishRot * 2f));

            // Turning eases toward the target at a rate of deltaTime × 9, clamped to 1.
            base.transform.rotation = Quaternion.Lerp(base.transform.rotation, InterpRotation, Mathf.Clamp01(Time.deltaTime * 9f));

            // An attack needs the target within 60° of forward (dot > 0.5), within 2 units after
            // the 1.2 offset (about 3.2 units centre to centre), and 3 s since the last attack.
            if (localTarget != null && angDot > 0.5f && distToPlayer < 2f && Time.time - LastAttackTime > 3f)
            {
                MyAnim.SetTrigger("Attack");
                LastAttackTime = Time.time;
            }
        }

        Vector3 spreadMovementDelta = Vector3.zero;
        if (!IsDead)
        {
            foreach (PLPawnBase pLPawnBase in PLGameStatic.Instance.AllPawnBases)
            {
                if (pLPawnBase != null && pLPawnBase != this)
                {
                    float fDist = (base.transform.position - pLPawnBase.transform.position).sqrMagnitude;

                    // Squared distance below 1 means the other pawn is within 1 unit.
                    if (fDist < 1f)
                    {
                        Vector3 dPos = Vector3.ProjectOnPlane(base.transform.position - pLPawnBase.transform.position, Vector3.up).normalized;
                        if (PLGlobal.IsVector3Valid(dPos))
                        {
                            // The horizontal push is 3 at zero distance and falls linearly with
                            // squared distance to 0 at 1 unit.
                            spreadMovementDelta += dPos * 3f * Mathf.Clamp(1f - fDist, 0f, 1f);
                        }
                        else Debug.Log("Invalid Vector: PLInfectedScientist.Update() - spread algo");
                    }
                }
            }
        }

        if (MyCharacterController != null)
        {
            // SimpleMove takes a velocity and applies gravity, so it runs even when the push is
            // zero.
            MyCharacterController.SimpleMove(spreadMovementDelta);
        }

        // Only the owning client destroys the object, 10 s after death.
        if (timeDead > 10f && photonView != null && photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    public float MeleeDamage = 50f;

    public void OnMeleeAttack()
    {
        AkSoundEngine.PostEvent("play_sx_enemy_crystalMob_attack", gameObject);

        // The hit point is 1.4 units in front of the pawn.
        Vector3 MeleePos = base.transform.position + base.transform.forward * 1.4f;

        foreach (PLPawn pLPawn in PLGameStatic.Instance.AllPawns)
        {
            // Only locally owned pawns in the same location and interior are hit, so each client
            // damages only its own pawn.
            if (pLPawn != null && pLPawn.MyCurrentTLI == MyCurrentTLI && pLPawn.MyInterior == MyInterior && pLPawn.photonView != null && pLPawn.photonView.isMine)
            {
                foreach (PLPawnCollisionSphere sphere in pLPawn.MyCollisionSpheres)
                {
                    // A hit needs any collision sphere within about 0.87 units (√0.75); the break
                    // limits damage to one hit per pawn.
                    if (Vector3.SqrMagnitude(MeleePos - sphere.transform.position) < 0.75f)
                    {
                        // Damage rises by 4 per chaos level; for example, level 5 gives 70.
                        pLPawn.TakeDamage(this.MeleeDamage + PLServer.Instance.ChaosLevel * 4f, true, this.CombatTargetID);
                        break;
                    }
                }
            }
        }
    }

    public void PlayFootstepSFX()
    {
        AkSoundEngine.PostEvent("play_sx_enemy_crystalMob_fs", base.gameObject);
    }
}
