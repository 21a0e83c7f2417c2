/*
 * Serializable unlock progress for one cosmetic: its name, progress text and percent, and
 * availability.
 */
using System;
using UnityEngine;

[Serializable]
public class UnlockDataForCosmetic
{
	public string CosmeticName;

	public string ProgressString;

	public float ProgressPercent;

	public bool IsAvailable;
}
