/*
 * Serializable unlock rule for a cosmetic, with its method, required amount and progress data.
 */
using System;
using UnityEngine;

[Serializable]
public class UnlockInfo_Internal
{
	public int PawnType;

	public int CosmeticType;

	public int CosmeticID;

	public UnlockMethod UnlockMethod;

	public int UnlockMethodAmtRequired;

	public string Description;

	public bool DisableInExosuit;

	public UnlockDataForCosmetic Data = new UnlockDataForCosmetic();

	/// <summary>
	/// Not serialized, so this flag starts false on each load.
	/// </summary>
	[NonSerialized]
	public bool FirstProgressStringCalculated;
}
