/// <summary>
/// Three sphere states, E_ESS_PREP, E_ESS_FLYING and E_ESS_EXPLODED, numbered 0 to 2 in that order.
/// </summary>
public enum EEnergySphereState
{
	E_ESS_PREP,
	E_ESS_FLYING,
	E_ESS_EXPLODED
}
