/*
 * Holds a serializable entry: name, lowercase name, description, ID and a list of Left/Right stat
 * pairs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GeneralInfo
{
	public string Name;

	public string Name_lower;

	public string Desc;

	public int ID;

	public List<GeneralInfoStat> MyStats = new List<GeneralInfoStat>();
}
