/// <summary>
/// PAWN is an alias of PAWN_ITEM, both 0; SHIP_COMP is 1.
/// </summary>
public enum EWareType
{
	PAWN_ITEM = 0,
	SHIP_COMP = 1,
	PAWN = PAWN_ITEM
}
