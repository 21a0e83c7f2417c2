/*
 * Struct describing one saved ship: type, faction, sector, name, component overrides, hull and
 * shield percents, and hostility and crew flags. Because it is a value type, copies taken from a
 * list must be written back for changes to stick. The override list is shared between copies.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public struct ShipDataBlock
{
	public ObscuredInt ShipType;

	public ObscuredInt FactionID;

	public bool IsDestroyed;

	public ObscuredInt SectorID;

	public string ShipName;

	public List<ComponentOverrideData> CompOverrides;

	public ObscuredFloat HullPercent;

	public ObscuredFloat ShldPercent;

	public ObscuredInt Modifiers;

	public bool IsFlagged;

	public bool ForceHostile;

	public bool ForceHostileAll;

	public string ForceHostileName;

	public string SelectedActorID;

	public ObscuredInt BiscuitsSold;

	public bool WonFBContest;

	public bool EnsureNoCrew;

	public bool IsRelicHunter;

	public string RH_Data;

	public string RH_Crew;
}
