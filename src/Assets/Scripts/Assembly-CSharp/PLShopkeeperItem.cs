/*
 * Serializable record naming a pawn item by type, subtype and level.
 */
using System;

[Serializable]
public class PLShopkeeperItem
{
	public EPawnItemType PawnItemType;

	public int SubType;

	public int Level;
}
