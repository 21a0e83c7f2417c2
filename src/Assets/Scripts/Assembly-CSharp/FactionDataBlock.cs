/*
 * Faction save data: ID plus galaxy spread limit and factor, held in obscured types.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public struct FactionDataBlock
{
	public ObscuredInt ID;

	public ObscuredFloat Continuous_GalaxySpreadLimit;

	public ObscuredFloat Continuous_GalaxySpreadFactor;
}
