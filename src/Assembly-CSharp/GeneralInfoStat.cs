/*
 * Serializable pair of Left and Right strings, stored in GeneralInfo.MyStats.
 */
using System;

[Serializable]
public class GeneralInfoStat
{
	public string Left;

	public string Right;
}
