/*
 * Item record with type, subtype and level; OptionalEquipID defaults to -1.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PawnItemDataBlock
{
	public EPawnItemType ItemType;

	public ObscuredInt SubType;

	public ObscuredInt Level;

	public ObscuredInt OptionalEquipID = -1;
}
