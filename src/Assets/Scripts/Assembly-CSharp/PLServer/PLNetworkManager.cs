/*
 * Adds to the local player's inventory the pawn item whose name is closest, case-insensitively by
 * Levenshtein distance, to the given text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PLNetworkManager : MonoBehaviour
{
	private void SpawnItemOfName(string id)
	{
		Array values = Enum.GetValues(typeof(EPawnItemType));
		int num = 0;
		PLPawnItem plpawnItem = null;
		int num2 = int.MaxValue;
		foreach (EPawnItemType epawnItemType in values)
		{
			num = 0;
			List<string> list = new List<string>();
			// Seeding an empty name makes nameless items count as repeats.
			list.Add("");
			for (int i = 0; ; i++)
			{
				PLPawnItem plpawnItem2 = PLPawnItem.CreateFromInfo(epawnItemType, i, 0);
				if (plpawnItem2 == null)
				{
					// Misses add up over the whole type and are not reset by a hit, so a fourth
					// miss ends that type.
					num++;
					if (num > 3)
					{
						break;
					}
				}
				else
				{
					if (list.Contains(plpawnItem2.GetItemName(false)))
					{
						num++;
						if (num > 3)
						{
							break;
						}
					}
					else
					{
						list.Add(plpawnItem2.GetItemName(false));
						int num3 = ComputeLevenshteinDistance(plpawnItem2.GetItemName(false).ToLowerInvariant(), id.ToLowerInvariant());
						// Strict less-than keeps the earliest item on ties.
						if (num3 < num2)
						{
							num2 = num3;
							plpawnItem = plpawnItem2;
						}
					}
				}
			}
		}
		if (plpawnItem != null)
		{
			// Post-increment gives each spawned item a fresh ID.
			this.LocalPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, (int)plpawnItem.PawnItemType, plpawnItem.SubType, 0, -1);
		}
	}
}
