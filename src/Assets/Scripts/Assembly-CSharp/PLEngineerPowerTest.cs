/*
 * Academy engineer power drill. During the combat-sim mode it drains the four system power levels
 * each frame, one faster than the rest, and counts time while all four stay above 25% until
 * TestDuration is reached.
 */
using UnityEngine;

public class PLEngineerPowerTest : MonoBehaviour
{
	public float TestDuration = 60f;

	public float ExtraDecayInterval = 10f;

	public int ConduitWithExtraDecay = -1;

	public bool TestPassed;

	private float TestTime;

	private float LastExtraDecayChangeTime = float.MinValue;

	private void Update()
	{
		PLAcademy academy = PLAcademy.Instance;
		if (academy == null || academy.Ship == null || TestPassed)
		{
			return;
		}
		if (academy.ShipMode != PLAcademy.AcademyShipMode.E_ENG_COMBAT_SIM)
		{
			ConduitWithExtraDecay = -1;
			return;
		}
		// Every ExtraDecayInterval seconds a new conduit from 0 to 3 takes the faster drain.
		if (Time.time - LastExtraDecayChangeTime > ExtraDecayInterval)
		{
			LastExtraDecayChangeTime = Time.time;
			ConduitWithExtraDecay = Random.Range(0, 4);
		}
		bool allPowered = true;
		for (int i = 0; i < 4; i++)
		{
			// Example: from full power, a 0.05 per second drain reaches the 0.25 threshold in 15
			// seconds, and the 0.01 drain takes 75 seconds.
			float decay = (i == ConduitWithExtraDecay) ? 0.05f : 0.01f;
			academy.Ship.SystemPowerLevels[i] = Mathf.Clamp01(academy.Ship.SystemPowerLevels[i] - decay * Time.deltaTime);
			allPowered &= academy.Ship.SystemPowerLevels[i] > 0.25f;
		}
		// Time only accumulates and is never reset, so the 60 seconds need not be continuous.
		if (allPowered)
		{
			TestTime += Time.deltaTime;
			TestPassed = TestTime >= TestDuration;
		}
	}
}
