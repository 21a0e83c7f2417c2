/*
 * Refills ship oxygen and tracks how fast the oxygen level changes. While auxiliary system 1 is
 * active, oxygen rises at the refill rate times 0.01, scaled by this system's health ratio. Each
 * frame's change is added to an accumulator. Every updateInterval seconds, the accumulator is
 * turned into OxygenLevelDeltaSmooth and reset.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLLifeSupportSystem : PLMainSystem
{
	public float OxygenLevelDelta;

	public float OxygenLevelDeltaSmooth;

	private float LastOxygenLevel;

	private bool firstAssignment = true;

	private float oxygen;

	private float timeleft;

	public float updateInterval = 0.5f;

	protected override void Start()
	{
		base.Start();
		timeleft = updateInterval;
		m_SystemID = 2;
	}

	protected override void Update()
	{
		base.Update();
		if (MyShipInfo != null)
		{
			if (MyShipInfo.IsAuxSystemActive(1))
			{
				MyShipInfo.MyStats.OxygenLevel += GetHealthRatio() * Time.deltaTime * MyShipInfo.MyStats.OxygenRefillRate * 0.01f;
			}
			// The delta is measured before the clamp below, so a frame that overshoots 1 counts
			// its unclamped gain.
			OxygenLevelDelta = MyShipInfo.MyStats.OxygenLevel - LastOxygenLevel;
			timeleft -= Time.deltaTime;
			oxygen += OxygenLevelDelta;
			if (timeleft <= 0f)
			{
				// For example, a total rise of 0.001 over one interval gives 0.0005 × 10000 = 5.
				float num = oxygen * 0.5f;
				OxygenLevelDeltaSmooth = num * 10000f;
				timeleft = updateInterval;
				oxygen = 0f;
			}
			MyShipInfo.MyStats.OxygenLevel = Mathf.Clamp01(MyShipInfo.MyStats.OxygenLevel);
			// Stored after clamping, so the next frame's delta starts from the clamped level.
			LastOxygenLevel = MyShipInfo.MyStats.OxygenLevel;
		}
	}
}
