/*
 * Struct describing one saved sector: its faction and strength, position, name, flags, optional
 * encounter data and dropped items. Because it is a value type, changing a copy taken from a list
 * leaves the stored element untouched. The byte array and the list inside it remain shared
 * references.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public struct SectorDataBlock
{
	public ObscuredInt ID;

	public ObscuredInt Type;

	public ObscuredFloat FactionStrength;

	public ObscuredInt Faction;

	public Vector3 SectorPosition;

	public string SectorName;

	public ObscuredInt MissionSpecificID;

	public bool LockedToFaction;

	public ObscuredFloat LastCalculatedSectorStrength;

	public bool IsPartOfLongRangeWarpNetwork;

	public bool Visited;

	public ObscuredInt BiscuitsSoldCounter;

	public bool HasPED;

	public PLPersistantEncounterData PED;

	public byte[] AdditionalSaveData;

	public List<PLPlayerDroppedItem_WithTLIData> DroppedItems;
}
