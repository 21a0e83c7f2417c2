/// <summary>
/// Three signal sources at 0 to 2, then MAX at 3 and NONE after it at 4.
/// </summary>
public enum EDistressSignalType
{
	UNION = 0,
	WD,
	CIVILIAN,
	MAX,
	NONE
}
