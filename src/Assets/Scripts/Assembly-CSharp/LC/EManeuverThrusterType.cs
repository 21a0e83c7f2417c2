/// <summary>
/// Three thruster kinds numbered 0 to 2, with E_MAX equal to three.
/// </summary>
public enum EManeuverThrusterType
{
	E_NORMAL,
	E_HEAVY,
	E_RACING,
	E_MAX
}
