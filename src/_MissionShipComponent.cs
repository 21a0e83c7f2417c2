/*
 * Describes cargo items tied to missions. Each integer subtype picks a name, description, market
 * price and cargo visual, and several subtypes are flagged as contraband. Every instance is marked
 * as an important item before the subtype is read. The short description shown for the item
 * depends only on the contraband flag.
 */
using System;
using System.Linq;
using UnityEngine;

public class PLMissionShipComponent : PLShipComponent
{
	public PLMissionShipComponent(int inSubType, int inLevel = 0) : base(ESlotType.E_COMP_MISSION_COMPONENT)
	{
		this.SubType = inSubType;
		this.Level = inLevel;
		this.ImportantItem = true;
		// Each case returns at once. A subtype outside 0 to 12 leaves name, description, price and
		// visual at whatever the base class set.
		switch (this.SubType)
		{
		case 0:
			this.Name = "Stolen Medical Supplies";
			this.Desc = "Colonial Union medical supplies that were likely stolen from a transport ship.";
			this.m_MarketPrice = 10000;
			this.CargoVisualPrefabID = 7;
			return;
		case 1:
			this.Name = "W.D. Weapon Parts";
			this.Desc = "Boxes of unassembled W.D. weapons.";
			this.CargoVisualPrefabID = 49;
			this.m_MarketPrice = 10000;
			return;
		case 2:
			this.Name = "Smuggled Medical Supplies";
			this.Desc = "Colonial Union medical supplies. The registration numbers have been removed so they can’t be traced back to their site of origin.";
			this.CargoVisualPrefabID = 7;
			this.m_MarketPrice = 15000;
			// Contraband is set only in the cases that need it; the other cases leave it at the
			// base class value.
			this.Contraband = true;
			return;
		case 3:
			this.Name = "Borthix Crate";
			this.Desc = "Borthix crystals packed into a shipping crate. Since it is an ingredient in the drug sundust, borthix is both highly valuable and illegal to transport.";
			this.CargoVisualPrefabID = 54;
			this.m_MarketPrice = 20000;
			this.Contraband = true;
			return;
		case 4:
			this.Name = "Live Creature";
			this.Desc = "A wooden crate that contains a living creature. It often slams against its enclosure.";
			this.CargoVisualPrefabID = 51;
			this.m_MarketPrice = 20000;
			this.Contraband = true;
			return;
		case 5:
			this.Name = "Cryo Chamber";
			this.Desc = "A cryogenic pod that contains a human male of unknown identity. Though it is old, it is impeccably sealed.";
			this.CargoVisualPrefabID = 52;
			this.m_MarketPrice = 5000;
			this.Contraband = true;
			return;
		case 6:
			this.Name = "Failed Cryo Chamber";
			this.Desc = "A cryogenic pod that suffered a system failure. The individual preserved inside did not survive.";
			this.CargoVisualPrefabID = 53;
			this.m_MarketPrice = 1000;
			this.Contraband = true;
			return;
		case 7:
			this.Name = "Refined Sundust";
			this.Desc = "Large quantities of the illegal drug sundust are contained in this crate. Sundust is extremely valuable but illegal to have in your possession.";
			this.CargoVisualPrefabID = 55;
			this.m_MarketPrice = 25000;
			this.Contraband = true;
			return;
		case 8:
			this.Name = "Junk Cube";
			this.Desc = "A compacted cube of scrap metal and garbage. It seems a metal bandit got caught in it somehow.";
			this.CargoVisualPrefabID = 56;
			this.m_MarketPrice = 2000;
			return;
		case 9:
			this.Name = "Irradiated Cargo";
			this.Desc = "A crate that is emitting dangerous levels of radiation.";
			this.CargoVisualPrefabID = 50;
			this.m_MarketPrice = 12000;
			this.Contraband = true;
			return;
		case 10:
			this.Name = "W.D. Rations Cache";
			this.Desc = "A large package of W.D. rations.";
			this.CargoVisualPrefabID = 58;
			this.m_MarketPrice = 12000;
			return;
		case 11:
			this.Name = "W.D. Secret Technology Prototype";
			this.Desc = "The Corporation's first step into cloaking technology. Still a long way to go before it is usable.";
			this.CargoVisualPrefabID = 59;
			this.m_MarketPrice = 40000;
			return;
		case 12:
			this.Name = "Protector Head";
			this.Desc = "Head of a large robot. Its eye can emit a powerful laser.";
			this.CargoVisualPrefabID = 42;
			this.m_MarketPrice = 20000;
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// The level is passed through, but the item's details come only from the subtype table in the
	/// constructor.
	/// </summary>
	public static PLShipComponent CreateMissionComponentFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLMissionShipComponent(inSubType, inLevel);
	}

	public override string GetShortDesc()
	{
		// Contraband takes precedence, and every other item, including unknown subtypes, reads as
		// a mission item. Both labels are uppercased at runtime and are not passed through
		// PLLocalize.
		if (this.Contraband)
		{
			return "Contraband".ToUpper();
		}
		return "Mission Item".ToUpper();
	}
}
