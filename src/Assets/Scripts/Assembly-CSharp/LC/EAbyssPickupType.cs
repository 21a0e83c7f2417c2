/// <summary>
/// Three pickup kinds, numbered 0 to 2 in declaration order.
/// </summary>
public enum EAbyssPickupType
{
	SCRAP,
	COOLANT,
	FUEL
}
