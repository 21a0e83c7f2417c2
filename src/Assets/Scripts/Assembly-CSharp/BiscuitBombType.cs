/// <summary>
/// One bomb type; NORMAL is an alias with the same value, 0.
/// </summary>
public enum BiscuitBombType
{
	FluffyBiscuitCoDefault,
	NORMAL = FluffyBiscuitCoDefault
}
