/// <summary>
/// E_MAX sits second at 1, and E_INFECTED through E_GIMBAL follow it at 2 to 5.
/// </summary>
public enum EInertiaThrusterType
{
	E_NORMAL,
	E_MAX,
	E_INFECTED,
	E_SUPER,
	E_MINI,
	E_GIMBAL
}
