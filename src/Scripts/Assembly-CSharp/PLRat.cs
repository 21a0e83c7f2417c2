/*
 * A smaller PLSpider variant with its own speed, melee range and sounds, which plays a throttled
 * footstep sound while moving.
 */
using UnityEngine;

public class PLRat : PLSpider
{
    public float CombatRangeMultiplier = 1f;

    private float LastPlayedForwardTime;

    protected override void Start()
    {
        base.Start();
        moveSpeed = 3f * MoveSpeedMuliplier;
        MeleeRange = 3f;
        // Scales the inherited modifier, so it must come after base.Start.
        CombatRangeModifier *= CombatRangeMultiplier;
        PawnType = EPawnType.E_RAT;
        DeathSFX = "play_sx_creature_largerat_death";
        AttackSFX = "play_sx_creature_largerat_attack1";
    }

    protected override void Update()
    {
        base.Update();
        if (Time.time - LastPlayedForwardTime > 0.3f && DeltaForwardSmooth.magnitude > 0.1f)
        {
            // The jitter makes footsteps play about every 0.2–0.4 seconds.
            LastPlayedForwardTime = Time.time + Random.Range(-0.1f, 0.1f);
            PLMusic.PostEvent("play_sx_creature_largerat_walk_idle", base.gameObject);
        }
    }

    public override string GetName()
    {
        return "Large Rat";
    }
}
