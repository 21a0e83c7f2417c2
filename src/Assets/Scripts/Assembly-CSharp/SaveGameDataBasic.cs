/*
 * Header of a save: file name, version IDs, galaxy seed, time, crew credits, level, XP, sector and
 * ironman flag. SaveGameData extends it.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class SaveGameDataBasic
{
	public ObscuredString FileName = "";

	public bool LocalSave;

	public ObscuredInt SaveVerID;

	public ObscuredInt GalaxySaveVerID;

	public bool HasGalaxyInfo;

	public DateTime SavedDateTime;

	public ObscuredInt GalaxySeed;

	public ObscuredFloat GameTime;

	public ObscuredInt CrewCredits;

	public ObscuredInt CrewLevel;

	public ObscuredInt CrewXP;

	public ObscuredInt CurrentSectorID;

	public ObscuredBool IronmanMode;
}
