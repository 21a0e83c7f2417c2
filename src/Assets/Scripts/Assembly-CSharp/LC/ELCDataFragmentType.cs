/// <summary>
/// Fourteen fragment kinds numbered 0 to 13, with MAX_ID equal to 14.
/// </summary>
public enum ELCDataFragmentType
{
	AOG,
	AUCTION,
	CU,
	DICE,
	FANCY1,
	FANCY2,
	FB,
	GEN1,
	GEN2,
	GEN3,
	RACING,
	SC,
	SYLVASSI,
	WD,
	MAX_ID
}
