/// <summary>
/// Stores a combat target with a success flag and the last successful LOS time, which starts at
/// float.MinValue.
/// </summary>
public class TargetLOSTimingInfoBlock
{
	public float LastSuccessfulLOSTime = float.MinValue;

	public bool Successful;

	public PLCombatTarget OtherTarget;
}
