/*
 * Per-class save data: talent points, survival bonus counter, talent values and pawn inventory,
 * stored as obscured ints.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ClassDataBlock
{
	public ObscuredInt TalentPointsAvailable;

	public ObscuredInt SurvivalBonusCounter;

	public ObscuredInt[] Talents;

	public List<PawnItemDataBlock> PawnInventory;
}
