/*
 * Describes one condition that can raise or lower an AI priority, and can evaluate it, label it
 * and serialize it. Each override is a condition family (alert level, captain's order or custom
 * check), a sub ID within that family, a priority level, an integer threshold Data and an Inverted
 * flag. IsActive turns the family and sub ID into a yes/no answer from live ship, pawn and server
 * state, and caches that answer between calls. GetName and GetTooltipTextForOverride build the
 * short label and the longer description from the same family and sub ID, with wording chosen by
 * Inverted. Hash and FromHash pack the family and sub ID into one int, and Read and Write carry
 * five fields through a binary stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class PLAIPriorityOverride : PLBinarySerializable
{
	/// <summary>
	/// Chooses which condition family IsActive, GetName and GetTooltipTextForOverride switch on.
	/// Hash keeps only the low three bits of this value.
	/// </summary>
	private EPriorityOverrideType m_OverrideType;

	/// <summary>
	/// What this means depends on m_OverrideType: an alert index 0-2 for alert level, a captain
	/// order ID for captain's order, or a custom condition number from 0 to 102 for E_CUSTOM.
	/// </summary>
	private int m_OverrideSubID;

	/// <summary>
	/// Set by the constructor, exposed as Priority and carried by Read and Write. IsActive never
	/// reads it, so it affects only callers that rank overrides.
	/// </summary>
	private int m_PriorityLevel;

	/// <summary>
	/// Local bookkeeping exposed as LocalEditTime. Write does not serialize it, so it is not
	/// restored on the receiving side.
	/// </summary>
	private float m_LocalEditTime;

	/// <summary>
	/// Each instance gets its own empty list. Write does not serialize it, so any entries are lost
	/// in a Read/Write round trip.
	/// </summary>
	public List<PLPriorityMetadata> MetadataOverrides = new List<PLPriorityMetadata>();

	/// <summary>
	/// Exposed as Deleted and not written by Write, so a deserialized copy always starts with it
	/// false.
	/// </summary>
	private bool m_Deleted;

	/// <summary>
	/// Threshold used by every sub ID that HasDataField reports. Its unit depends on the sub ID:
	/// percent, seconds, a count or a distance factor. With the default of 50 and custom sub ID 0,
	/// the condition becomes hull below 50% of max.
	/// </summary>
	private int m_Data = 50;

	/// <summary>
	/// When true, IsActive negates the raw condition before combining it with availability, and
	/// InvString picks the alternate wording.
	/// </summary>
	private bool m_Inverted;

	/// <summary>
	/// Starts true, so a freshly built override reads as dirty until a caller clears it through
	/// NetDirty.
	/// </summary>
	private bool m_NetDirty = true;

	/// <summary>
	/// Defaults to -1 and is changed only through MasterClient_UniqueID. It is not part of Write.
	/// </summary>
	private int m_MasterClient_UniqueID = -1;

	/// <summary>
	/// Defaults to -1 and is changed only through MasterClient_SortID. It is not part of Write.
	/// </summary>
	private int m_MasterClient_SortID = -1;

	/// <summary>
	/// Leaves every field at its initializer (Data 50, NetDirty true, both master-client IDs -1),
	/// so Read can fill the serialized fields afterwards.
	/// </summary>
	public PLAIPriorityOverride()
	{
	}

	/// <summary>
	/// Only the type, sub ID, priority, inversion and Data are set. Priority defaults to 3 and Data
	/// to 50, while FromHash passes its own Data default of 0.
	/// </summary>
	public PLAIPriorityOverride(EPriorityOverrideType inType, int inSubType, int inPriorityLevel = 3, bool inInverted = false, int inData = 50)
	{
		this.m_OverrideType = inType;
		this.m_OverrideSubID = inSubType;
		this.m_PriorityLevel = inPriorityLevel;
		this.m_Inverted = inInverted;
		this.m_Data = inData;
	}

	/// <summary>
	/// Packs the type into bits 0-2 and the sub ID into the bits above. For type 2 and sub ID 5,
	/// the result is 2 | (5 &lt;&lt; 3) = 2 | 40 = 42. A type value above 7 loses its high bits, so
	/// the round trip through FromHash only holds for type values 0-7.
	/// </summary>
	public int Hash()
	{
		return (int)this.m_OverrideType & 7 | this.m_OverrideSubID << 3;
	}

	public string GetName()
	{
		// Passes this instance so the label uses the real Data value and this instance's Inverted
		// wording, instead of the "X" placeholder.
		return PLAIPriorityOverride.GetName(this.OverrideType, this.OverrideSubID, this);
	}

	/// <summary>
	/// Reverses the low part of Hash. For 42, 42 &amp; 7 = 2. The masked value is at most 7, so the
	/// checked cast can never overflow.
	/// </summary>
	public static uint GetTypeFromHash(int hash)
	{
		return checked((uint)(unchecked((ulong)hash) & 7uL));
	}

	/// <summary>
	/// The cast to uint before shifting keeps a negative hash from sign-extending. For 42, 42
	/// &gt;&gt; 3 = 5.
	/// </summary>
	public static uint GetSubTypeFromHash(int hash)
	{
		return (uint)hash >> 3;
	}

	/// <summary>
	/// Rebuilds an override from a Hash value plus the fields the hash does not hold. Data defaults
	/// to 0 here, unlike the constructor's 50.
	/// </summary>
	public static PLAIPriorityOverride FromHash(int hash, int priorityLevel, int data = 0, bool inverted = false)
	{
		uint typeFromHash = PLAIPriorityOverride.GetTypeFromHash(hash);
		uint subTypeFromHash = PLAIPriorityOverride.GetSubTypeFromHash(hash);
		// The sub ID came from an unsigned shift by 3, so it is below 2^29 and the checked int
		// cast cannot throw.
		return new PLAIPriorityOverride((EPriorityOverrideType)typeFromHash, checked((int)subTypeFromHash), priorityLevel, inverted, data);
	}

	/// <summary>
	/// Reports whether a condition reads the Data threshold. It is only ever true for E_CUSTOM. The
	/// listed sub IDs are exactly those whose GetName text formats instance.Data, so an editor can
	/// use this to decide whether to show a value field.
	/// </summary>
	public static bool HasDataField(EPriorityOverrideType OverrideType, int OverrideSubID)
	{
		bool flag = false;
		// Alert-level and captain's-order conditions never use Data, so they fall straight through
		// to false.
		if (OverrideType == EPriorityOverrideType.E_CUSTOM)
		{
			switch (OverrideSubID)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 7:
			case 8:
			case 9:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 23:
			case 24:
			case 25:
			case 27:
			case 28:
			case 32:
			case 33:
			case 34:
			case 36:
			case 37:
			case 40:
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 46:
			case 47:
			case 50:
			case 54:
			case 55:
			case 56:
			case 71:
			case 72:
			case 75:
			case 77:
			case 78:
			case 79:
			case 80:
			case 85:
			case 86:
			case 87:
			case 88:
			case 89:
			case 94:
			case 100:
			case 101:
			case 102:
				flag = true;
				break;
			}
		}
		return flag;
	}

	/// <summary>
	/// Builds a sentence-style description of the condition. The instance is used only to choose
	/// the inverted or normal wording, and a null instance gives the normal wording. Unlike
	/// GetName, these strings are not passed through string.Format with Data, so they say
	/// "designated" or "X" instead of a number.
	/// </summary>
	public static string GetTooltipTextForOverride(EPriorityOverrideType OverrideType, int OverrideSubID, PLAIPriorityOverride instance = null)
	{
		switch (OverrideType)
		{
		// Unknown alert sub IDs break out of the switch and reach the empty-string return at the
		// end.
		case EPriorityOverrideType.E_ALERT_LEVEL:
			switch (OverrideSubID)
			{
			case 0:
				return string.Format("Playership is {0}in Red Alert", PLAIPriorityOverride.InvString(instance, "", "NOT "));
			case 1:
				return string.Format("Playership is {0}in Yellow Alert", PLAIPriorityOverride.InvString(instance, "", "NOT "));
			case 2:
				return string.Format("Playership is {0}in Green Alert", PLAIPriorityOverride.InvString(instance, "", "NOT "));
			}
			break;
		case EPriorityOverrideType.E_CAPTAINS_ORDER:
			// IDs 0-7 show the order text as is. Higher IDs also get a numbered suffix.
			if (OverrideSubID < 8)
			{
				return string.Format("Current Captain Order is {0}{1}", PLAIPriorityOverride.InvString(instance, "", "NOT "), PLInGameUI.Instance.GetTextOfCaptainOrderID(OverrideSubID));
			}
			// The suffix number is OverrideSubID minus 7, so sub ID 9 is shown as "(C2)". The
			// checked subtraction could only overflow for int.MinValue, and that cannot reach this
			// branch.
			return string.Format("Current Captain Order is {0}{1}", PLAIPriorityOverride.InvString(instance, "", "NOT "), PLInGameUI.Instance.GetTextOfCaptainOrderID(OverrideSubID) + " (C" + checked(OverrideSubID - 7).ToString() + ")");
		// Custom sub IDs 0-74 have written descriptions here. Any other custom ID falls to the
		// default branch and reuses the short GetName label.
		case EPriorityOverrideType.E_CUSTOM:
			switch (OverrideSubID)
			{
			case 0:
				return PLAIPriorityOverride.InvString(instance, "Hull integrity is less than designated percent.", "Hull integrity is greater than or equal to designated percent.");
			case 1:
				return PLAIPriorityOverride.InvString(instance, "Shield integrity is less than designated percent.", "Shield integrity is greater than or equal to designated percent.");
			case 2:
				return PLAIPriorityOverride.InvString(instance, "Reactor temperature is greater than designated percent.", "Reactor temperature is less than or equal to designated percent.");
			case 3:
				return PLAIPriorityOverride.InvString(instance, "Reactor usage is greater than designated percent.", "Reactor usage is less than or equal to designated percent.");
			case 4:
				return PLAIPriorityOverride.InvString(instance, "Rate of oxygen generation is less than designated value.", "Rate of oxygen generation is greater than or equal to designated value.");
			case 5:
				return PLAIPriorityOverride.InvString(instance, "Warp drive is currently charging.", "Warp drive is not currently charging.");
			case 6:
				return PLAIPriorityOverride.InvString(instance, "There is no targeted ship.", "There is a targeted ship.");
			case 7:
				return PLAIPriorityOverride.InvString(instance, "Ship has taken hull damage within the last designated number of seconds.", "Ship has not taken hull damage within the last designated number of seconds.");
			case 8:
				return PLAIPriorityOverride.InvString(instance, "Ship has taken shield damage within the last designated number of seconds.", "Ship has not taken shield damage within the last designated number of seconds.");
			case 9:
				return PLAIPriorityOverride.InvString(instance, "Targeted ship’s hull is less than designated percent.", "Targeted ship’s hull is greater than or equal to designated percent.");
			case 10:
				return PLAIPriorityOverride.InvString(instance, "Warp drive has been fully charged and ship is ready to jump.", "Warp drive has not been fully charged.");
			case 11:
				return PLAIPriorityOverride.InvString(instance, "A new captain’s order was announced within the last designated number of seconds.", "A new captain’s order has not been announced within the last designated number of seconds.");
			case 12:
				return PLAIPriorityOverride.InvString(instance, "AI crewman took personal damage within the last designated number of seconds.", "AI crewman has not taken personal damage within the last designated number of seconds.");
			case 13:
				return PLAIPriorityOverride.InvString(instance, "AI crewman’s personal health is greater than designated percent.", "AI crewman’s personal health is less than or equal to designated percent.");
			case 14:
				return PLAIPriorityOverride.InvString(instance, "AI crewman has been alive for more than the designated number of seconds.", "AI crewman has not been alive for more than the designated number of seconds.");
			case 15:
				return PLAIPriorityOverride.InvString(instance, "Targeted ship’s shields are less than designated percent.", "Targeted ship’s shields are greater than or equal to designated percent.");
			case 16:
				return PLAIPriorityOverride.InvString(instance, "Coolant is less than designated percent.", "Coolant is greater than or equal to designated percent.");
			case 17:
				return PLAIPriorityOverride.InvString(instance, "Switch 1 of the ship’s startup switchboard is on.", "Switch 1 of the ship’s startup switchboard is off.");
			case 18:
				return PLAIPriorityOverride.InvString(instance, "Switch 2 of the ship’s startup switchboard is on.", "Switch 2 of the ship’s startup switchboard is off.");
			case 19:
				return PLAIPriorityOverride.InvString(instance, "Switch 3 of the ship’s startup switchboard is on.", "Switch 3 of the ship’s startup switchboard is off.");
			case 20:
				return PLAIPriorityOverride.InvString(instance, "AI crewman is aboard enemy ship.", "AI crewman is not aboard enemy ship.");
			case 21:
				return PLAIPriorityOverride.InvString(instance, "Captain is not at this location (different ship, planet, station, etc)", "Captain is at this location (same ship, planet, station, etc)");
			case 22:
				return PLAIPriorityOverride.InvString(instance, "Another crewmember is piloting the ship.", "Another crewmember is not piloting the ship.");
			case 23:
				return PLAIPriorityOverride.InvString(instance, "Number of fires on ship are greater than designated value.", "Number of fires on ship are less than or equal to designated value.");
			case 24:
				return PLAIPriorityOverride.InvString(instance, "Weighted average of ship system damage amounts is greater than designated percentage.", "Weighted average of ship system damage amounts is less than or equal to than designated percentage.");
			case 25:
				return PLAIPriorityOverride.InvString(instance, "Number of invaders aboard ship is greater than designated value.", "Number of invaders aboard ship is less than or equal to designated value.");
			case 26:
				return PLAIPriorityOverride.InvString(instance, "A ship is available to board. (Quantum shields of targeted ship are offline).", "A ship is not available to board. (Quantum shields of targeted ship are online).");
			case 27:
				return PLAIPriorityOverride.InvString(instance, "The number of currently hostile ships in sector is greater than designated value.", "The number of currently hostile ships in sector is less than or equal to than designated value.");
			case 28:
				return PLAIPriorityOverride.InvString(instance, "The number of currently neutral ships in sector is greater than designated value.", "The number of currently neutral ships in sector is less than or equal to than designated value.");
			case 29:
				return "Not yet implemented";
			case 30:
				return PLAIPriorityOverride.InvString(instance, "There is a black hole in the current sector.", "There is not a black hole in the current sector.");
			case 31:
				return PLAIPriorityOverride.InvString(instance, "There is a dangerous star in the current sector.", "There is not a dangerous star in the current sector.");
			case 32:
				return PLAIPriorityOverride.InvString(instance, "Number of viruses affecting the ship is greater than designated value.", "Number of viruses affecting the ship is less than or equal to designated value.");
			case 33:
				return PLAIPriorityOverride.InvString(instance, "Number of uncollected space scrap in sector is greater than designated value.", "Number of uncollected space scrap in sector is less than or equal to designated value.");
			case 34:
				return PLAIPriorityOverride.InvString(instance, "Number of mines in sector is greater than designated value.", "Number of mines in sector is less than or equal to designated value.");
			case 35:
				return PLAIPriorityOverride.InvString(instance, "A nuke has been armed on current ship.", "A nuke has not been armed on current ship.");
			case 36:
				return PLAIPriorityOverride.InvString(instance, "Number of missiles installed on current ship is greater than designated value.", "Number of missiles installed on current ship is less than or equal to designated value.");
			case 37:
				return PLAIPriorityOverride.InvString(instance, "Number of empty cargo slots on current ship is greater than designated value.", "Number of empty cargo slots on current ship is less than or equal to designated value.");
			case 38:
				return PLAIPriorityOverride.InvString(instance, "There is a repair depot in the current sector.", "There is not a repair depot in the current sector.");
			case 39:
				return PLAIPriorityOverride.InvString(instance, "Captain has set an active waypoint on the starmap.", "Captain has not set an active waypoint on the starmap.");
			case 40:
				return PLAIPriorityOverride.InvString(instance, "Target ship’s engineering systems are greater than designated percent.", "Target ship’s engineering systems are less than or equal to designated percent.");
			case 41:
				return PLAIPriorityOverride.InvString(instance, "Targeted ship’s science systems are greater than designated percent.", "Targeted ship’s science systems are less than or equal to designated percent.");
			case 42:
				return PLAIPriorityOverride.InvString(instance, "Targeted ship’s life support systems are greater than designated percent.", "Targeted ship’s life support systems are less than or equal to designated percent.");
			case 43:
				return PLAIPriorityOverride.InvString(instance, "Targeted ship’s’ weapons systems are greater than designated percent.", "Targeted ship’s’ weapons systems are less than or equal to designated percent.");
			case 44:
				return PLAIPriorityOverride.InvString(instance, "Engineering system health is greater than designated percent.", "Engineering system health is less than or equal to designated percent.");
			case 45:
				return PLAIPriorityOverride.InvString(instance, "Science system health is greater than designated percent.", "Science system health is less than or equal to designated percent.");
			case 46:
				return PLAIPriorityOverride.InvString(instance, "Life support system health is greater than designated percent.", "Life support system health is less than or equal to designated percent.");
			case 47:
				return PLAIPriorityOverride.InvString(instance, "Weapon system health is greater than designated percent.", "Weapon system health is less than or equal to designated percent.");
			case 48:
				return PLAIPriorityOverride.InvString(instance, "Targeted ship is an unmanned vessel.", "Targeted ship is a manned vessel.");
			case 49:
				return PLAIPriorityOverride.InvString(instance, "Targeted ship is an Infected creature.", "Targeted ship is not an Infected creature.");
			case 50:
				return PLAIPriorityOverride.InvString(instance, "Targeted ship is within designated number of kilometers.", "Targeted ship is not within designated number of kilometers.");
			case 51:
				return PLAIPriorityOverride.InvString(instance, "A hostile target is in sight of AI crewman.", "A hostile target is not in sight of AI crewman.");
			case 52:
				return PLAIPriorityOverride.InvString(instance, "AI crewman is on the surface of a planet.", "AI crewman is not on the surface of a planet.");
			case 53:
				return PLAIPriorityOverride.InvString(instance, "Ship has taken mostly energy damage within the last 10 seconds", "Ship has taken mostly physical damage within the last 10 seconds");
			case 54:
				return PLAIPriorityOverride.InvString(instance, "Distance from the nearest fire is less than designated number of meters.", "Distance from the nearest fire is greater than or equal to designated number of meters.");
			case 55:
				return PLAIPriorityOverride.InvString(instance, "Nearby ship system’s health is less than designated percent.", "Nearby ship system’s health is greater than or equal to designated percent.");
			case 56:
				return PLAIPriorityOverride.InvString(instance, "Overall ammo supply is less than designated percent.", "Overall ammo supply is greater than or equal to designated percent.");
			case 57:
				return PLAIPriorityOverride.InvString(instance, "Ammo is available nearby.", "Ammo is NOT available nearby.");
			case 58:
				return PLAIPriorityOverride.InvString(instance, "Current ship is in critical condition", "Current ship is NOT in critical condition");
			case 59:
				return PLAIPriorityOverride.InvString(instance, "Current ship is lined up to target sector", "Current ship is NOT lined up to target sector");
			case 60:
				return PLAIPriorityOverride.InvString(instance, "Potential biscuit customers are in the sector", "Potential biscuit customers are NOT in the sector");
			case 61:
				return PLAIPriorityOverride.InvString(instance, "Can Sell Biscuits", "Can NOT Sell Biscuits");
			case 62:
				return PLAIPriorityOverride.InvString(instance, "Current ship does have cloaking system", "Current ship does NOT have cloaking system");
			case 63:
				return PLAIPriorityOverride.InvString(instance, "Current ship is priming the cloaking system", "Current ship is NOT priming the cloaking system");
			case 64:
				return PLAIPriorityOverride.InvString(instance, "Current ship is cloaked", "Current ship is NOT cloaked");
			case 65:
				return PLAIPriorityOverride.InvString(instance, "Repairable crewmate is nearby", "Repairable crewmate is NOT nearby");
			case 66:
				return PLAIPriorityOverride.InvString(instance, "Repair gun is equipped", "Repair gun is NOT equipped");
			case 67:
				return PLAIPriorityOverride.InvString(instance, "Nearby crewmate can be revived", "Nearby crewmate can NOT be revived");
			case 68:
				return PLAIPriorityOverride.InvString(instance, "Crew is currently racing", "Crew is NOT currently racing");
			case 69:
				return PLAIPriorityOverride.InvString(instance, "Healing item is equipped", "Healing item is NOT equipped");
			case 70:
				return PLAIPriorityOverride.InvString(instance, "Healable crewmate is nearby", "Healable crewmate is NOT nearby");
			case 71:
				return PLAIPriorityOverride.InvString(instance, "Fuel capsules on current ship is greater than or equal to X", "Fuel capsules on current ship is less than X");
			case 72:
				return PLAIPriorityOverride.InvString(instance, "Unfilled program charges on current ship is greater than or equal to X", "Unfilled program charges on current ship is less than X");
			case 73:
				return PLAIPriorityOverride.InvString(instance, "Current ship has a nuclear device installed", "Current ship does NOT have a nuclear device installed");
			case 74:
				return PLAIPriorityOverride.InvString(instance, "Active Long Range Warp Station in sector", "No active Long Range Warp Station in sector");
			default:
				// This is where custom sub IDs 75-102 get their text. Sub IDs above 102 get an
				// empty string through GetName.
				return PLAIPriorityOverride.GetName(OverrideType, OverrideSubID, instance);
			}
		}
		// Reached for an unmatched alert sub ID or for a type outside the three families handled
		// above.
		return "";
	}

	/// <summary>
	/// Builds the short label. Each format string goes through PLLocalize before formatting. {0} is
	/// the Data value, or the literal "X" when no instance is given, and {1} is the comparison
	/// operator or negation chosen by InvString. For example, sub ID 0 with Data 30 and not
	/// inverted gives "Hull &lt; 30%", and inverted gives "Hull &gt;= 30%".
	/// </summary>
	public static string GetName(EPriorityOverrideType OverrideType, int OverrideSubID, PLAIPriorityOverride instance = null)
	{
		EPriorityOverrideType epriorityOverrideType = OverrideType;
		// The nested ifs work like a switch on the family: alert level goes to the final else,
		// captain's order to the inner else, and E_CUSTOM to the sub-ID switch.
		if (epriorityOverrideType != EPriorityOverrideType.E_ALERT_LEVEL)
		{
			if (epriorityOverrideType != EPriorityOverrideType.E_CAPTAINS_ORDER)
			{
				if (epriorityOverrideType == EPriorityOverrideType.E_CUSTOM)
				{
					switch (OverrideSubID)
					{
					case 0:
						// Data is rendered with int.ToString, so the label always shows the
						// whole-number threshold that IsActive compares against.
						return string.Format(PLLocalize.Localize("Hull {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "<", ">="));
					case 1:
						return string.Format(PLLocalize.Localize("Shields {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "<", ">="));
					case 2:
						return string.Format(PLLocalize.Localize("Reactor Temp {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 3:
						return string.Format(PLLocalize.Localize("Reactor Usage {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 4:
						return string.Format(PLLocalize.Localize("Oxygen Refill Rate {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "<", ">="));
					case 5:
						return string.Format(PLLocalize.Localize("Warp Drive Is{0} Charging", false), PLAIPriorityOverride.InvString(instance, "", " NOT"));
					case 6:
						return string.Format(PLLocalize.Localize("{0} Target Ship", false), PLAIPriorityOverride.InvString(instance, "No", "HAS"));
					case 7:
						// Two placeholders in a different order: {1} is a prefix ("" or "NO ") and
						// {0} is the number of seconds.
						return string.Format(PLLocalize.Localize("{1}Hull Damage (Last {0} Seconds)", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "", "NO "));
					case 8:
						return string.Format(PLLocalize.Localize("{1}Shield Damage (Last {0} Seconds)", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "", "NO "));
					case 9:
						return string.Format(PLLocalize.Localize("Targeted Ship Hull {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "<", ">="));
					case 10:
						return string.Format(PLLocalize.Localize("Warp Drive Is{0} Ready", false), PLAIPriorityOverride.InvString(instance, "", " NOT"));
					case 11:
						return string.Format(PLLocalize.Localize("{1}New Captain's Order (Last {0} Seconds)", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "", "NO "));
					case 12:
						// Unlike its neighbours, the normal wording here is a word ("Took") rather
						// than an empty prefix, so the label reads "Took Personal Damage" or "NO
						// Personal Damage".
						return string.Format(PLLocalize.Localize("{1} Personal Damage (Last {0} Seconds)", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "Took", "NO"));
					case 13:
						return string.Format(PLLocalize.Localize("Personal Health {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 14:
						return string.Format(PLLocalize.Localize("Time Alive {1} {0} Seconds", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 15:
						return string.Format(PLLocalize.Localize("Targeted Ship Shields {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "<", ">="));
					case 16:
						return string.Format(PLLocalize.Localize("Coolant {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "<", ">="));
					case 17:
						return string.Format(PLLocalize.Localize("Startup Switch 1 is {0}", false), PLAIPriorityOverride.InvString(instance, "ON", "OFF"));
					case 18:
						return string.Format(PLLocalize.Localize("Startup Switch 2 is {0}", false), PLAIPriorityOverride.InvString(instance, "ON", "OFF"));
					case 19:
						return string.Format(PLLocalize.Localize("Startup Switch 3 is {0}", false), PLAIPriorityOverride.InvString(instance, "ON", "OFF"));
					case 20:
						return string.Format(PLLocalize.Localize("{0}On Hostile Ship", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 21:
						return string.Format(PLLocalize.Localize("Captain {0}In Different Area", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 22:
						return string.Format(PLLocalize.Localize("{0} Else is Piloting", false), PLAIPriorityOverride.InvString(instance, "Someone", "No One"));
					case 23:
						return string.Format(PLLocalize.Localize("Fires On Current Ship {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 24:
						return string.Format(PLLocalize.Localize("Sys. Repair Importance {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 25:
						return string.Format(PLLocalize.Localize("Num Invaders Onboard {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 26:
						return string.Format(PLLocalize.Localize("Ship To Board {0}", false), PLAIPriorityOverride.InvString(instance, "Does Exist", "Does NOT Exist"));
					case 27:
						return string.Format(PLLocalize.Localize("Number Of Hostile Ships {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 28:
						return string.Format(PLLocalize.Localize("Number Of Neutral Ships {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 29:
						return string.Format(PLLocalize.Localize("EM Sweep Returned{0} Results", false), PLAIPriorityOverride.InvString(instance, "", " NO"));
					case 30:
						return string.Format(PLLocalize.Localize("Black Hole{0} In Sector", false), PLAIPriorityOverride.InvString(instance, "", " NOT"));
					case 31:
						return string.Format(PLLocalize.Localize("Dangerous Star{0} In Sector", false), PLAIPriorityOverride.InvString(instance, "", " NOT"));
					case 32:
						return string.Format(PLLocalize.Localize("Number Of Viruses On Ship {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 33:
						return string.Format(PLLocalize.Localize("Number Of Scrap in Sector {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 34:
						return string.Format(PLLocalize.Localize("Number Of Mines in Sector {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 35:
						return string.Format(PLLocalize.Localize("Nuke Is{0} Armed", false), PLAIPriorityOverride.InvString(instance, "", " NOT"));
					case 36:
						return string.Format(PLLocalize.Localize("Missiles Installed {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 37:
						return string.Format(PLLocalize.Localize("Number Of Empty Cargo Slots {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 38:
						return string.Format(PLLocalize.Localize("Repair Depot Is{0} Nearby", false), PLAIPriorityOverride.InvString(instance, "", " NOT"));
					case 39:
						return string.Format(PLLocalize.Localize("{0}Active Waypoint", false), PLAIPriorityOverride.InvString(instance, "", "NO "));
					case 40:
						return string.Format(PLLocalize.Localize("Targeted Ship Engineering {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 41:
						return string.Format(PLLocalize.Localize("Targeted Ship Science {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 42:
						return string.Format(PLLocalize.Localize("Targeted Ship Life Support {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 43:
						return string.Format(PLLocalize.Localize("Targeted Ship Weapons Sys {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 44:
						return string.Format(PLLocalize.Localize("Engineering {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 45:
						return string.Format(PLLocalize.Localize("Science {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 46:
						return string.Format(PLLocalize.Localize("Life Support {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 47:
						return string.Format(PLLocalize.Localize("Weapons Sys {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 48:
						return string.Format(PLLocalize.Localize("Targeted Ship Is {0}Drone", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 49:
						return string.Format(PLLocalize.Localize("Targeted Ship Is {0}Infected", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 50:
						return string.Format(PLLocalize.Localize("Targeted Ship Is {1}Within {0} km", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 51:
						return string.Format(PLLocalize.Localize("{0}Hostile Target In Sight", false), PLAIPriorityOverride.InvString(instance, "", "NO "));
					case 52:
						return string.Format(PLLocalize.Localize("{0}On Planet Surface", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 53:
						// No Data placeholder: the operator compares energy damage against
						// physical damage directly, matching the check IsActive uses for this sub
						// ID.
						return string.Format(PLLocalize.Localize("Energy Dmg Taken {0} Physical (Last 10 Sec)", false), PLAIPriorityOverride.InvString(instance, ">", "<="));
					case 54:
						return string.Format(PLLocalize.Localize("Nearest Fire Dist {1} {0}m", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "<", ">="));
					case 55:
						return string.Format(PLLocalize.Localize("Nearby Ship System Health {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "<", ">="));
					case 56:
						return string.Format(PLLocalize.Localize("Ammo Left {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, "<", ">="));
					case 57:
						return string.Format(PLLocalize.Localize("Ammo Is {0}Nearby", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 58:
						return string.Format(PLLocalize.Localize("Current Ship Is {0}Critical", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 59:
						return string.Format(PLLocalize.Localize("Ship Is {0}Lined Up", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 60:
						return string.Format(PLLocalize.Localize("Potential Customers {0}In Sector", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 61:
						return string.Format(PLLocalize.Localize("Can {0}Sell Biscuits", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 62:
						return string.Format(PLLocalize.Localize("Current ship does {0}have a cloaking system", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 63:
						return string.Format(PLLocalize.Localize("Current ship is {0}priming the cloaking system", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 64:
						return string.Format(PLLocalize.Localize("Current ship is {0}cloaked", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 65:
						return string.Format(PLLocalize.Localize("Repairable crewmate is {0}nearby", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 66:
						return string.Format(PLLocalize.Localize("Repair gun is {0}equipped", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 67:
						return string.Format(PLLocalize.Localize("Nearby crewmate can {0}be revived", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 68:
						return string.Format(PLLocalize.Localize("Crew is {0}currently racing", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 69:
						return string.Format(PLLocalize.Localize("Healing item is {0}equipped", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 70:
						return string.Format(PLLocalize.Localize("Hurt crewmate is {0}nearby", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 71:
						// From sub ID 71 on, most numeric labels show ">=" in the normal form and
						// "<" when inverted.
						return string.Format(PLLocalize.Localize("Current ship fuel capsules {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 72:
						return string.Format(PLLocalize.Localize("Current ship program charges unfilled {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 73:
						// These two return the localized text directly with no formatting, because
						// the whole phrase comes from InvString.
						return PLAIPriorityOverride.InvString(instance, "Current ship has a nuclear device", "Current ship does NOT have a nuclear device");
					case 74:
						return PLAIPriorityOverride.InvString(instance, "Active Long Range Warp Station in sector", "No active Long Range Warp Station in sector");
					case 75:
						return string.Format(PLLocalize.Localize("Target ship's combat level {1} {0}% of ours", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 76:
						return string.Format(PLLocalize.Localize("Captain is {0}sitting in the Captain's Chair", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 77:
						return string.Format(PLLocalize.Localize("Reactor stability is {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 78:
						return string.Format(PLLocalize.Localize("Ship has been out of warp {1} {0} seconds", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 79:
						return string.Format(PLLocalize.Localize("Ship has been in warp {1} {0} seconds", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 80:
						return string.Format(PLLocalize.Localize("Target ship's warp drive is {1} {0}% charged", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 81:
						return string.Format(PLLocalize.Localize("Target ship's distress signal is {0}active", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 82:
						return string.Format(PLLocalize.Localize("Nuke path is {0}clear", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 83:
						return string.Format(PLLocalize.Localize("Ship is {0}inside a repair depot", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 84:
						return string.Format(PLLocalize.Localize("Captain is {0}onboard a ship", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 85:
						return string.Format(PLLocalize.Localize("Target ship's hull {1} {0}% of ours", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 86:
						return string.Format(PLLocalize.Localize("Last time doing this priority {1} {0} sec ago", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 87:
						return string.Format(PLLocalize.Localize("Target ship's armor {1} {0}% of ours", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 88:
						return string.Format(PLLocalize.Localize("Target ship's shields {1} {0}% of ours", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 89:
						return string.Format(PLLocalize.Localize("Time since manual program recharge {1} {0} sec", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 90:
						return string.Format(PLLocalize.Localize("Reactor is currently {0}overclocked", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 91:
						return string.Format(PLLocalize.Localize("Reactor core safety is {0}enabled", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 92:
						return string.Format(PLLocalize.Localize("Target ship can {0}currently be detected", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 93:
						return string.Format(PLLocalize.Localize("Quantum shields are {0}online", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 94:
						return string.Format(PLLocalize.Localize("Overcharge {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 95:
						return string.Format(PLLocalize.Localize("Reactor core is {0}in meltdown", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 96:
						return string.Format(PLLocalize.Localize("Ship does {0}have a Reactor equipped", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 97:
						return string.Format(PLLocalize.Localize("Reactor core was {0}recently ejected", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 98:
						return string.Format(PLLocalize.Localize("Fire extinguishing item is {0}equipped", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 99:
						return string.Format(PLLocalize.Localize("Crew members are {0}all robots", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
					case 100:
						return string.Format(PLLocalize.Localize("Hull breaches {1} {0}", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 101:
						return string.Format(PLLocalize.Localize("Ship's flooding level {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					case 102:
						return string.Format(PLLocalize.Localize("Hull pressure {1} {0}%", false), (instance != null) ? instance.Data.ToString() : "X", PLAIPriorityOverride.InvString(instance, ">=", "<"));
					}
				}
			}
			else
			{
				// Captain's order labels are the order text with an optional "NOT " prefix. They
				// are built directly and not through PLLocalize.Localize with a format.
				if (OverrideSubID < 8)
				{
					return PLAIPriorityOverride.InvString(instance, "", "NOT ") + PLInGameUI.Instance.GetTextOfCaptainOrderID(OverrideSubID);
				}
				// Uses the same suffix rule as the tooltip: sub ID 8 gives "(C1)".
				return PLAIPriorityOverride.InvString(instance, "", "NOT ") + PLInGameUI.Instance.GetTextOfCaptainOrderID(OverrideSubID) + " (C" + checked(OverrideSubID - 7).ToString() + ")";
			}
		}
		else
		{
			// Sub ID 0 means red, 1 yellow and 2 green, the same order IsActive maps to AlertLevel
			// values 2, 1 and 0.
			switch (OverrideSubID)
			{
			case 0:
				return string.Format(PLLocalize.Localize("{0}Red Alert", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
			case 1:
				return string.Format(PLLocalize.Localize("{0}Yellow Alert", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
			case 2:
				return string.Format(PLLocalize.Localize("{0}Green Alert", false), PLAIPriorityOverride.InvString(instance, "", "NOT "));
			}
		}
		// Empty label for a custom sub ID above 102, an alert sub ID outside 0-2, or any other
		// family.
		return "";
	}

	/// <summary>
	/// Works out whether the condition holds for a player and, for sub ID 86 only, a priority. Two
	/// values are computed: flag2 says whether the needed context (ship, pawn, target, sector) was
	/// available, and flag is the raw condition. The result is flag after optional inversion, AND
	/// flag2. So a condition whose context is missing is always inactive, even when inverted. The
	/// answer is stored in m_LastCalculated_IsActive and reused on most later calls.
	/// </summary>
	public bool IsActive(PLPlayer playerContext, AIPriority priorityContext)
	{
		// Throttles evaluation. After the first call, a fresh evaluation happens only when
		// Random.value falls at or below 0.33, so on average about one call in three recomputes
		// and the rest return the previous answer. Results can therefore lag behind game state by
		// several calls.
		if (this.m_LastCalculated_IsActive_Init && UnityEngine.Random.value > 0.33f)
		{
			return this.m_LastCalculated_IsActive;
		}
		// Marked before evaluating, so even the first computed result, true or false, becomes the
		// cache for later calls.
		this.m_LastCalculated_IsActive_Init = true;
		bool flag = false;
		bool flag2 = false;
		PLPlayer plplayer = null;
		if (playerContext != null)
		{
			// Finds a captain on the same team as the player. If several players match, the last
			// one in AllPlayers wins. This is only used by custom sub ID 21, and without a player
			// context it stays null.
			foreach (PLPlayer plplayer2 in PLServer.Instance.AllPlayers)
			{
				if (plplayer2 != null && plplayer2.GetClassID() == EClassSelection.E_CAPTAIN && plplayer2.TeamID == playerContext.TeamID)
				{
					plplayer = plplayer2;
				}
			}
		}
		EPriorityOverrideType overrideType = this.OverrideType;
		if (overrideType != EPriorityOverrideType.E_ALERT_LEVEL)
		{
			if (overrideType != EPriorityOverrideType.E_CAPTAINS_ORDER)
			{
				if (overrideType == EPriorityOverrideType.E_CUSTOM)
				{
					switch (this.OverrideSubID)
					{
					case 0:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// Percent thresholds compare against a fraction of the maximum. With
						// HullMax 1000 and Data 25, the condition holds when HullCurrent is below
						// 250.
						flag = (flag2 && (float)playerContext.StartingShip.MyStats.HullCurrent < (float)playerContext.StartingShip.MyStats.HullMax * ((float)this.Data / 100f));
						break;
					case 1:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						flag = (flag2 && (float)playerContext.StartingShip.MyStats.ShieldsCurrent < (float)playerContext.StartingShip.MyStats.ShieldsMax * ((float)this.Data / 100f));
						break;
					case 2:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// The temperature limit scales the maximum by Data/100. With
						// ReactorTempMax 2000 and Data 80, the condition holds when
						// ReactorTempCurrent is above 1600.
						flag = (flag2 && playerContext.StartingShip.MyStats.ReactorTempCurrent > (float)playerContext.StartingShip.MyStats.ReactorTempMax * ((float)this.Data / 100f));
						break;
					case 3:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// ReactorTotalUsagePercent is compared as a fraction, so Data 75 becomes
						// 0.75 rather than 75.
						flag = (flag2 && playerContext.StartingShip.MyStats.ReactorTotalUsagePercent > (float)this.Data / 100f);
						break;
					case 4:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// A missing life support system counts as the condition holding, the same
						// as an oxygen change rate below Data.
						flag = (flag2 && (playerContext.StartingShip.LifeSupportSystem == null || playerContext.StartingShip.LifeSupportSystem.OxygenLevelDeltaSmooth < (float)this.Data));
						break;
					case 5:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						flag = (flag2 && playerContext.StartingShip.WarpChargeStage == EWarpChargeStage.E_WCS_PREPPING);
						break;
					case 6:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// "No target" is true when the AI target is this ship itself, null,
						// destroyed, or the captain's targeted space target ID is -1.
						flag = (flag2 && (playerContext.StartingShip.TargetShip_ForAI == playerContext.StartingShip || playerContext.StartingShip.TargetShip_ForAI == null || playerContext.StartingShip.CaptainTargetedSpaceTargetID == -1 || playerContext.StartingShip.TargetShip_ForAI.HasBeenDestroyed));
						break;
					case 7:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// Seconds since the last hull damage, compared with Data seconds. With
						// Data 5 and damage 3 seconds ago, the condition holds.
						flag = (flag2 && Time.time - playerContext.StartingShip.LastHullDamageRecievedTime < (float)this.Data);
						break;
					case 8:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						flag = (flag2 && Time.time - playerContext.StartingShip.LastShldDamageRecievedTime < (float)this.Data);
						break;
					case 9:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null);
						flag = (flag2 && (float)playerContext.StartingShip.TargetShip_ForAI.MyStats.HullCurrent < (float)playerContext.StartingShip.TargetShip_ForAI.MyStats.HullMax * ((float)this.Data / 100f));
						break;
					case 10:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						flag = (flag2 && playerContext.StartingShip.WarpChargeStage == EWarpChargeStage.E_WCS_READY);
						break;
					case 11:
						// Available only for players on team 0. Players on other teams always get
						// an inactive result.
						flag2 = (playerContext != null && playerContext.TeamID == 0);
						// Either timestamp counts, so an order set over the network or locally
						// within the last Data seconds makes the condition hold.
						flag = (flag2 && (Time.time - PLServer.Instance.LastCaptainOrderNetworkSetTime < (float)this.Data || Time.time - PLServer.Instance.LastCaptainOrderLocalSetTime < (float)this.Data));
						break;
					case 12:
						flag2 = (playerContext != null && playerContext.GetPawn() != null);
						// Repeats the flag2 null checks inline rather than reusing flag2, but the
						// outcome is the same.
						flag = (playerContext != null && playerContext.GetPawn() != null && Time.time - playerContext.GetPawn().LastCombatDamageTakenTime < (float)this.Data);
						break;
					case 13:
						flag2 = (playerContext != null && playerContext.GetPawn() != null);
						// With MaxHealth 100 and Data 40, health above 40 makes the condition
						// hold.
						flag = (playerContext != null && playerContext.GetPawn() != null && playerContext.GetPawn().Health > (float)playerContext.GetPawn().MaxHealth * ((float)this.Data / 100f));
						break;
					case 14:
						flag2 = (playerContext != null && playerContext.GetPawn() != null);
						flag = (flag2 && playerContext.GetPawn().Lifetime > (float)this.Data);
						break;
					case 15:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null);
						flag = (flag2 && (float)playerContext.StartingShip.TargetShip_ForAI.MyStats.ShieldsCurrent < (float)playerContext.StartingShip.TargetShip_ForAI.MyStats.ShieldsMax * ((float)this.Data / 100f));
						break;
					case 16:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						flag = (flag2 && playerContext.StartingShip.ReactorCoolantLevelPercent < (float)this.Data / 100f);
						break;
					case 17:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.StartupSwitchBoard != null);
						// GetLateStatus is passed switch index 0, 1 or 2 for sub IDs 17, 18 and
						// 19.
						flag = (flag2 && playerContext.StartingShip.StartupSwitchBoard.GetLateStatus(0));
						break;
					case 18:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.StartupSwitchBoard != null);
						flag = (flag2 && playerContext.StartingShip.StartupSwitchBoard.GetLateStatus(1));
						break;
					case 19:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.StartupSwitchBoard != null);
						flag = (flag2 && playerContext.StartingShip.StartupSwitchBoard.GetLateStatus(2));
						break;
					case 20:
						flag2 = (playerContext != null && playerContext.MyCurrentTLI != null && playerContext.MyCurrentTLI.MyShipInfo != null);
						// Being aboard a ship whose team differs from the player's counts, except
						// when the ship's team is -1.
						flag = (flag2 && playerContext.MyCurrentTLI.MyShipInfo.TeamID != (int)playerContext.TeamID && playerContext.MyCurrentTLI.MyShipInfo.TeamID != -1);
						break;
					case 21:
						flag2 = (plplayer != null && playerContext != null);
						// Compares the captain's current location object with the player's. If no
						// captain was found, flag2 is false and the result is inactive.
						flag = (flag2 && plplayer.MyCurrentTLI != playerContext.MyCurrentTLI);
						break;
					case 22:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// Holds only when someone is at the controls (ID not -1) and that someone
						// is not this player.
						flag = (flag2 && (playerContext.StartingShip.GetCurrentShipControllerPlayerID() != -1 && playerContext.StartingShip.GetCurrentShipControllerPlayerID() != playerContext.GetPlayerID()));
						break;
					case 23:
						if (playerContext != null && playerContext.MyCurrentTLI != null)
						{
							PLShipInfo myShipInfo = playerContext.MyCurrentTLI.MyShipInfo;
							if (myShipInfo != null)
							{
								flag2 = true;
								// Counts fires on the ship at the player's current location, not
								// necessarily the player's starting ship. With Data 2, three fires
								// make it hold.
								flag = (myShipInfo.AllFires.Count > this.Data);
							}
							else
							{
								flag2 = false;
							}
						}
						else
						{
							flag2 = false;
						}
						break;
					case 24:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// The importance value is compared as a fraction, so Data 60 means above
						// 0.6.
						flag = (flag2 && playerContext.GetRepairSystemImportance() > (float)this.Data / 100f);
						break;
					case 25:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						flag = (flag2 && playerContext.StartingShip.InvadersOnboard > this.Data);
						break;
					case 26:
						flag2 = (playerContext != null);
						flag = (flag2 && playerContext.GetShipToBoard() != null);
						break;
					case 27:
					{
						// Counts ships that the player's starting ship detects, that are not the
						// ship itself, and that ShouldBeHostileToShip marks hostile. Unavailable
						// context leaves the count at 0, so the comparison with Data still runs
						// but flag2 stays false.
						int num = 0;
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						if (flag2)
						{
							foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
							{
								if (plshipInfoBase != null && plshipInfoBase.MySensorObjectShip != null && plshipInfoBase.MySensorObjectShip.IsDetectedBy(playerContext.StartingShip) && plshipInfoBase != playerContext.StartingShip && plshipInfoBase.ShouldBeHostileToShip(playerContext.StartingShip, true, false, true))
								{
									num = checked(num + 1);
								}
							}
						}
						flag = (num > this.Data);
						break;
					}
					case 28:
					{
						// Same counting as the hostile case but with the hostility test negated.
						// flag2 is set true unconditionally here.
						int num2 = 0;
						foreach (PLShipInfoBase plshipInfoBase2 in PLEncounterManager.Instance.AllShips.Values)
						{
							if (plshipInfoBase2 != null && plshipInfoBase2.MySensorObjectShip != null && plshipInfoBase2.MySensorObjectShip.IsDetectedBy(playerContext.StartingShip) && plshipInfoBase2 != playerContext.StartingShip && !plshipInfoBase2.ShouldBeHostileToShip(playerContext.StartingShip, true, false, true))
							{
								num2 = checked(num2 + 1);
							}
						}
						flag2 = true;
						flag = (num2 > this.Data);
						break;
					}
					case 29:
						// Availability is true but the raw condition is always false, so the
						// result is active only when Inverted is set.
						flag2 = true;
						flag = false;
						break;
					case 30:
						// Both sector checks read PLServer.GetCurrentSector, so outside a known
						// sector the condition is unavailable.
						flag2 = (PLServer.GetCurrentSector() != null);
						flag = (flag2 && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.BLACKHOLE);
						break;
					case 31:
						flag2 = (PLServer.GetCurrentSector() != null);
						flag = (flag2 && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.TOO_CLOSE_TO_STAR);
						break;
					case 32:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						flag = (flag2 && playerContext.StartingShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false).Count > this.Data);
						break;
					case 33:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.MyShipControl != null);
						// Reads the count from the flight AI's cached scrap list after a null
						// check on MyShipControl.
						flag = (flag2 && playerContext.StartingShip.MyFlightAI.cachedSpaceScrapList.Count > this.Data);
						break;
					case 34:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.MyShipControl != null);
						flag = (flag2 && playerContext.StartingShip.MyShipControl.ProximityMines.Count > this.Data);
						break;
					case 35:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// Active only when NuclearLaunchStage equals exactly 2.
						flag = (flag2 && playerContext.StartingShip.NuclearLaunchStage == 2L);
						break;
					case 36:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.SelectedMissileLauncher != null);
						// Reads the selected launcher's SubTypeData as the missile count compared
						// against Data.
						flag = (flag2 && playerContext.StartingShip.SelectedMissileLauncher.SubTypeData > this.Data);
						break;
					case 37:
					{
						// Team 0 only. For other teams both values are forced false.
						bool flag7 = playerContext != null && playerContext.StartingShip != null && playerContext.TeamID == 0;
						if (flag7)
						{
							PLSlot slot = playerContext.StartingShip.MyStats.GetSlot(ESlotType.E_COMP_CARGO);
							// Free cargo space is MaxItems minus Count. With MaxItems 10, Count 7
							// and Data 2, 3 > 2 holds.
							flag = (unchecked(slot.MaxItems - slot.Count) > this.Data);
							flag2 = true;
						}
						else
						{
							flag2 = false;
							flag = false;
						}
						break;
					}
					case 38:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.MyShipControl != null);
						// The condition holds as soon as the cached repair depot list has one
						// non-null entry. The break after the loop leaves the switch case.
						if (flag2)
						{
							using (List<PLRepairDepot>.Enumerator enumerator3 = playerContext.StartingShip.MyFlightAI.cachedRepairDepotList.GetEnumerator())
							{
								while (enumerator3.MoveNext())
								{
									if (enumerator3.Current != null)
									{
										flag = true;
										break;
									}
								}
								break;
							}
						}
						break;
					case 39:
						flag2 = (PLServer.Instance != null && playerContext != null && playerContext.TeamID == 0);
						// Any entry in the server's course goal list counts as an active waypoint.
						// Team 0 only.
						flag = (flag2 && PLServer.Instance.m_ShipCourseGoals.Count > 0);
						break;
					case 40:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null && playerContext.StartingShip.TargetShip_ForAI.GetSystemFromID(ServerShipSystemManager.EShipSystemID.ENGINES) != null);
						// Target system health ratios are 0-1 values compared against Data/100. A
						// ratio of 0.5 with Data 40 holds.
						flag = (flag2 && playerContext.StartingShip.TargetShip_ForAI.GetSystemFromID(ServerShipSystemManager.EShipSystemID.ENGINES).GetHealthRatio() > (float)this.Data / 100f);
						break;
					case 41:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null && playerContext.StartingShip.TargetShip_ForAI.GetSystemFromID(ServerShipSystemManager.EShipSystemID.SCANNERS) != null);
						flag = (flag2 && playerContext.StartingShip.TargetShip_ForAI.GetSystemFromID(ServerShipSystemManager.EShipSystemID.SCANNERS).GetHealthRatio() > (float)this.Data / 100f);
						break;
					case 42:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null && playerContext.StartingShip.TargetShip_ForAI.GetSystemFromID(ServerShipSystemManager.EShipSystemID.LIFE_SUPPORT) != null);
						flag = (flag2 && playerContext.StartingShip.TargetShip_ForAI.GetSystemFromID(ServerShipSystemManager.EShipSystemID.LIFE_SUPPORT).GetHealthRatio() > (float)this.Data / 100f);
						break;
					case 43:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null && playerContext.StartingShip.TargetShip_ForAI.GetSystemFromID(ServerShipSystemManager.EShipSystemID.WEAPONS) != null);
						flag = (flag2 && playerContext.StartingShip.TargetShip_ForAI.GetSystemFromID(ServerShipSystemManager.EShipSystemID.WEAPONS).GetHealthRatio() > (float)this.Data / 100f);
						break;
					case 44:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.GetSystemFromID(ServerShipSystemManager.EShipSystemID.ENGINES) != null);
						// Same comparison as the target systems above, but applied to the player's
						// own starting ship.
						flag = (flag2 && playerContext.StartingShip.GetSystemFromID(ServerShipSystemManager.EShipSystemID.ENGINES).GetHealthRatio() > (float)this.Data / 100f);
						break;
					case 45:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.GetSystemFromID(ServerShipSystemManager.EShipSystemID.SCANNERS) != null);
						flag = (flag2 && playerContext.StartingShip.GetSystemFromID(ServerShipSystemManager.EShipSystemID.SCANNERS).GetHealthRatio() > (float)this.Data / 100f);
						break;
					case 46:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.GetSystemFromID(ServerShipSystemManager.EShipSystemID.LIFE_SUPPORT) != null);
						flag = (flag2 && playerContext.StartingShip.GetSystemFromID(ServerShipSystemManager.EShipSystemID.LIFE_SUPPORT).GetHealthRatio() > (float)this.Data / 100f);
						break;
					case 47:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.GetSystemFromID(ServerShipSystemManager.EShipSystemID.WEAPONS) != null);
						flag = (flag2 && playerContext.StartingShip.GetSystemFromID(ServerShipSystemManager.EShipSystemID.WEAPONS).GetHealthRatio() > (float)this.Data / 100f);
						break;
					case 48:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null);
						flag = (flag2 && playerContext.StartingShip.TargetShip_ForAI.IsDrone);
						break;
					case 49:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null);
						flag = (flag2 && playerContext.StartingShip.TargetShip_ForAI.IsInfected);
						break;
					case 50:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null);
						// The threshold is Data / 0.001 / 5, which works out to Data × 200 world
						// units. Data 3 therefore means a distance below 600 from the ship
						// exterior to the target's sensor position.
						flag = (flag2 && Vector3.Distance(playerContext.StartingShip.Exterior.transform.position, playerContext.StartingShip.TargetShip_ForAI.GetCurrentSensorPosition()) < (float)this.Data / 0.001f / 5f);
						break;
					case 51:
						flag2 = (playerContext != null && playerContext.MyBot != null);
						if (flag2)
						{
							PLCombatTarget plcombatTarget = null;
							// The nearest-enemy lookup also returns the combat target through the
							// ref argument. Both the target and its transform must be non-null for
							// the condition to hold.
							Transform plsphereCollidableBot = playerContext.MyBot.GetNearestEnemyTargetTransform(ref plcombatTarget, 1.6f);
							flag = (plcombatTarget != null && plsphereCollidableBot != null);
						}
						else
						{
							flag = false;
						}
						break;
					case 52:
						flag2 = (playerContext != null);
						flag = (flag2 && playerContext.OnPlanet);
						break;
					case 53:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// Compares the two 10-second damage averages directly. A tie counts as not
						// holding.
						flag = (flag2 && playerContext.StartingShip.AvgEnergyDamageTakenInLast10Seconds > playerContext.StartingShip.AvgPhysicalDamageTakenInLast10Seconds);
						break;
					case 54:
					{
						// Needs a pawn aboard a ship. Without one, flag2 is false and the case
						// breaks before scanning.
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.GetPawn().CurrentShip != null);
						if (!flag2)
						{
							break;
						}
						// Scans for the nearest fire by squared distance, starting from
						// float.MaxValue so the first fire found always becomes the candidate.
						float num3 = float.MaxValue;
						PLFire plfire = null;
						foreach (PLFire plfire2 in playerContext.GetPawn().CurrentShip.AllFires.Values)
						{
							if (plfire2 != null)
							{
								float num4 = Vector3.SqrMagnitude(plfire2.transform.position - playerContext.GetPawn().transform.position);
								if (num4 < num3)
								{
									num3 = num4;
									plfire = plfire2;
								}
							}
						}
						if (plfire != null)
						{
							// Squared distance is compared with Data squared, which avoids a
							// square root. With Data 4 and a fire at distance 3, 9 < 16 holds.
							// With no fire, flag stays false while flag2 is true, so an inverted
							// override becomes active.
							flag = (num3 < (float)this.Data * (float)this.Data);
						}
						break;
					}
					case 55:
					{
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.GetPawn().CurrentShip != null);
						if (!flag2)
						{
							break;
						}
						// The search radius starts as squared distance 25, so only systems and
						// breaches within 5 units are considered. Systems and hull breaches share
						// the same running minimum.
						float num5 = 25f;
						PLSystemInstance plsystemInstance = null;
						foreach (PLSystemInstance plsystemInstance2 in playerContext.GetPawn().CurrentShip.RepairableSystemInstances)
						{
							if (plsystemInstance2 != null && plsystemInstance2.MySystem != null)
							{
								float num6 = Vector3.SqrMagnitude(plsystemInstance2.transform.position - playerContext.GetPawn().transform.position);
								if (num6 < num5)
								{
									num5 = num6;
									plsystemInstance = plsystemInstance2;
								}
							}
						}
						PLHullBreach plhullBreach = null;
						foreach (PLHullBreach plhullBreach2 in PLHullBreach.AllBreaches)
						{
							if (plhullBreach2 != null)
							{
								float num7 = Vector3.SqrMagnitude(plhullBreach2.transform.position - playerContext.GetPawn().transform.position);
								if (num7 < num5)
								{
									num5 = num7;
									plhullBreach = plhullBreach2;
								}
							}
						}
						// When a hull breach is closer than every system, the breach's health
						// fraction decides, and the system result is cleared so it cannot
						// overwrite the answer.
						if (plhullBreach != null)
						{
							flag = ((float)plhullBreach.Health / (float)plhullBreach.MaxHealth < (float)this.Data * 0.01f);
							plsystemInstance = null;
						}
						if (plsystemInstance != null)
						{
							// Otherwise the nearest system's health ratio is compared with Data ×
							// 0.01. With Data 50, a ratio of 0.4 holds.
							flag = (plsystemInstance.MySystem.GetHealthRatio() < (float)this.Data * 0.01f);
						}
						break;
					}
					case 56:
						flag2 = (playerContext != null);
						if (flag2)
						{
							// Average ammo supply is treated as a fraction, so Data 20 means below
							// 0.2.
							flag = (playerContext.GetAverageAmmoSupply() < (float)this.Data * 0.01f);
						}
						break;
					case 57:
						flag2 = (playerContext != null && playerContext.MyBot != null);
						if (flag2)
						{
							// Holds when the bot finds any ammo source that still has supply.
							flag = (playerContext.MyBot.GetNearestAmmoWithSupply() != null);
						}
						break;
					case 58:
					{
						flag2 = (playerContext != null && playerContext.MyCurrentTLI != null && playerContext.MyCurrentTLI.MyShipInfo != null);
						if (!flag2)
						{
							break;
						}
						// The critical fraction is 0.15 for team 0. For other teams it is 0.33
						// when FactionID is 1 and 0.2 otherwise.
						float num8 = 0.15f;
						if (playerContext.TeamID != 0)
						{
							if (playerContext.FactionID == 1)
							{
								num8 = 0.33f;
							}
							else
							{
								num8 = 0.2f;
							}
						}
						bool flag8 = (float)playerContext.MyCurrentTLI.MyShipInfo.MyStats.HullCurrent < (float)playerContext.MyCurrentTLI.MyShipInfo.MyStats.HullMax * num8;
						bool flag9 = (float)playerContext.MyCurrentTLI.MyShipInfo.MyStats.ShieldsCurrent < (float)playerContext.MyCurrentTLI.MyShipInfo.MyStats.ShieldsMax * num8;
						bool flag10 = Time.time - playerContext.MyCurrentTLI.MyShipInfo.LastDamageRecievedTime < 20f;
						// All three must hold: hull below the fraction, shields below the
						// fraction, and damage received within the last 20 seconds. With the
						// fraction 0.15 and HullMax 1000, hull must be under 150.
						flag = (flag8 && flag9 && flag10);
						break;
					}
					case 59:
					{
						flag2 = (playerContext != null && playerContext.MyCurrentTLI != null && playerContext.MyCurrentTLI.MyShipInfo != null && playerContext.MyCurrentTLI.MyShipInfo.GetIsPlayerShip() && playerContext.TeamID == 0);
						if (!flag2)
						{
							break;
						}
						PLSectorInfo plsectorInfo = null;
						// Picks the next sector on the starmap path. If the first entry is the
						// current hub, the second is used when it exists.
						if (PLStarmap.Instance != null && PLStarmap.Instance.CurrentShipPath != null && PLStarmap.Instance.CurrentShipPath.Count > 0)
						{
							if (PLStarmap.Instance.CurrentShipPath[0].ID != (int)PLServer.Instance.GetCurrentHubID())
							{
								plsectorInfo = PLStarmap.Instance.CurrentShipPath[0];
							}
							else if (PLStarmap.Instance.CurrentShipPath.Count > 1)
							{
								plsectorInfo = PLStarmap.Instance.CurrentShipPath[1];
							}
						}
						PLSectorInfo plsectorInfo2 = null;
						if (playerContext.MyCurrentTLI.MyShipInfo.WarpTargetID >= 0L && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey((int)playerContext.MyCurrentTLI.MyShipInfo.WarpTargetID))
						{
							plsectorInfo2 = PLGlobal.Instance.Galaxy.AllSectorInfos[(int)playerContext.MyCurrentTLI.MyShipInfo.WarpTargetID];
						}
						// Holds only when the ship's warp target is that next path sector and the
						// ship has stayed lined up on a single warp target for more than 5
						// seconds.
						flag = (plsectorInfo2 != null && plsectorInfo2 == plsectorInfo && playerContext.MyCurrentTLI.MyShipInfo.TimeLinedUpToSingleWarpTarget > 5f);
						break;
					}
					case 60:
					{
						// flag2 is always true here, so unmet preconditions leave the raw result
						// false rather than unavailable, and an inverted override becomes active.
						flag2 = true;
						// Requires team 0, a bot, a known sector with fewer than 300 biscuits
						// sold, and a sector not marked as the general store.
						bool flag11 = playerContext != null && playerContext.MyBot != null && playerContext.TeamID == 0 && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().BiscuitsSoldCounter < 300 && PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.GENERAL_STORE;
						if (!flag11)
						{
							break;
						}
						foreach (PLDialogueActorInstance pldialogueActorInstance in PLDialogueActorInstance.AllDialogueActorInstances)
						{
							// A customer qualifies when it is enabled and active in the hierarchy,
							// will buy, is not ship dialogue, and has not already sold to this
							// bot.
							if (!(pldialogueActorInstance == null) && pldialogueActorInstance.enabled && pldialogueActorInstance.gameObject.activeInHierarchy && pldialogueActorInstance.WillBuyBiscuits && !pldialogueActorInstance.ShipDialogue && !pldialogueActorInstance.SellHistoryToBots.Contains(playerContext.MyBot))
							{
								flag = true;
								break;
							}
						}
						break;
					}
					case 61:
						flag2 = true;
						// Requires team 0, the crew faction to be FLUFFY_BISCUIT, and at least one
						// sell attempt left.
						flag = (playerContext != null && playerContext.TeamID == 0 && PLServer.Instance.CrewFactionID == ServerCrewManager.ECrewFactionID.FLUFFY_BISCUIT && playerContext.FBSellAttemptsLeft > 0L);
						break;
					case 62:
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.GetPawn().CurrentShip != null);
						if (flag2)
						{
							// Both the cloaking panel and the cloaking system must be present on
							// the ship the pawn is aboard.
							flag = (playerContext.GetPawn().CurrentShip.CloakingPanel != null && playerContext.GetPawn().CurrentShip.MyCloakingSystem != null);
						}
						break;
					case 63:
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.GetPawn().CurrentShip != null);
						if (flag2)
						{
							flag = playerContext.GetPawn().CurrentShip.GetIsCloakingSystemBeingPrimed();
						}
						break;
					case 64:
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.GetPawn().CurrentShip != null);
						if (flag2)
						{
							flag = playerContext.GetPawn().CurrentShip.GetIsCloakingSystemActive();
						}
						break;
					case 65:
					{
						flag2 = (playerContext != null && playerContext.GetPawn() != null);
						if (!flag2)
						{
							break;
						}
						foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
						{
							// Looks for another living pawn on the same team, at the same location
							// and interior, below max health, whose player is a Robot, within
							// squared distance 128 (about 11.3 units).
							if (plpawn != null && !plpawn.IsDead && plpawn.MyCurrentTLI == playerContext.GetPawn().MyCurrentTLI && plpawn.MyInterior == playerContext.GetPawn().MyInterior && plpawn != playerContext.GetPawn() && plpawn.Health < (float)plpawn.MaxHealth && plpawn.TeamID == playerContext.GetPawn().TeamID && plpawn.GetPlayer() != null && plpawn.GetPlayer().RaceID == ERace.Robot && Vector3.SqrMagnitude(plpawn.transform.position - playerContext.GetPawn().transform.position) < 128f)
							{
								flag = true;
								break;
							}
						}
						break;
					}
					case 66:
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.MyInventory != null);
						if (flag2)
						{
							using (List<PLPawnItem>.Enumerator enumerator3 = playerContext.MyInventory.AllItems.GetEnumerator())
							{
								while (enumerator3.MoveNext())
								{
									PLPawnItem plpawnItem = enumerator3.Current;
									// Holds on the first equipped item (EquipID not -1) whose main
									// or alternate utility is repair and that either needs no ammo
									// or has some.
									if (plpawnItem != null && plpawnItem.EquipID != -1 && (plpawnItem.MyUtilityType == EItemUtilityType.E_REPAIR || plpawnItem.MyAltUtilityType == EItemUtilityType.E_REPAIR) && (!plpawnItem.UsesAmmo || plpawnItem.AmmoCurrent > 0))
									{
										flag = true;
										break;
									}
								}
								break;
							}
						}
						break;
					case 67:
					{
						flag2 = (playerContext != null && playerContext.GetPawn() != null);
						if (!flag2)
						{
							break;
						}
						foreach (PLPawn plpawn2 in PLGameStatic.Instance.AllPawns)
						{
							// Looks for a dead pawn on the same team, at the same location and
							// interior, whose player can be revived and is Human, within squared
							// distance 256 (16 units).
							if (plpawn2 != null && plpawn2.MyCurrentTLI == playerContext.GetPawn().MyCurrentTLI && plpawn2.MyInterior == playerContext.GetPawn().MyInterior && plpawn2 != playerContext.GetPawn() && plpawn2.IsDead && plpawn2.GetPlayer() != null && plpawn2.GetPlayer().CanBeRevived && plpawn2.TeamID == playerContext.GetPawn().TeamID && plpawn2.GetPlayer().RaceID == ERace.Human && Vector3.SqrMagnitude(plpawn2.transform.position - playerContext.GetPawn().transform.position) < 256f)
							{
								flag = true;
								break;
							}
						}
						break;
					}
					case 68:
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.StartingShip != null);
						if (flag2)
						{
							// Racing is read from whether the starting ship has a current race
							// object.
							flag = (playerContext.StartingShip.CurrentRace != null);
						}
						break;
					case 69:
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.MyInventory != null);
						if (flag2)
						{
							using (List<PLPawnItem>.Enumerator enumerator3 = playerContext.MyInventory.AllItems.GetEnumerator())
							{
								while (enumerator3.MoveNext())
								{
									PLPawnItem plpawnItem2 = enumerator3.Current;
									// Same inventory scan as the repair case, but it also requires
									// CanBeEquipped and ShouldAIConsiderUsingThisRightNow, and
									// healing utility.
									if (plpawnItem2 != null && plpawnItem2.CanBeEquipped && plpawnItem2.ShouldAIConsiderUsingThisRightNow() && (!plpawnItem2.UsesAmmo || plpawnItem2.AmmoCurrent > 0) && plpawnItem2.EquipID != -1 && (plpawnItem2.MyUtilityType == EItemUtilityType.E_HEALING || plpawnItem2.MyAltUtilityType == EItemUtilityType.E_HEALING))
									{
										flag = true;
										break;
									}
								}
								break;
							}
						}
						break;
					case 70:
					{
						flag2 = (playerContext != null && playerContext.GetPawn() != null);
						if (!flag2)
						{
							break;
						}
						foreach (PLPawn plpawn3 in PLGameStatic.Instance.AllPawns)
						{
							// Like the robot case but for any pawn on the team, with no race
							// restriction.
							if (plpawn3 != null && !plpawn3.IsDead && plpawn3.MyCurrentTLI == playerContext.GetPawn().MyCurrentTLI && plpawn3.MyInterior == playerContext.GetPawn().MyInterior && plpawn3 != playerContext.GetPawn() && plpawn3.Health < (float)plpawn3.MaxHealth && plpawn3.TeamID == playerContext.GetPawn().TeamID && plpawn3.GetPlayer() != null && Vector3.SqrMagnitude(plpawn3.transform.position - playerContext.GetPawn().transform.position) < 128f)
							{
								flag = true;
								break;
							}
						}
						break;
					}
					case 71:
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.GetPawn().CurrentShip != null);
						// Inclusive threshold: with Data 3, exactly three fuel capsules makes the
						// condition hold.
						if (!flag2 || playerContext.GetPawn().CurrentShip.NumberOfFuelCapsules < this.Data)
						{
							break;
						}
						flag = true;
						break;
					case 72:
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.GetPawn().CurrentShip != null);
						// Inclusive threshold on unfilled program charges, using the same shape as
						// the fuel check.
						if (!flag2 || playerContext.GetPawn().CurrentShip.CountUnfilledProgramCharges() < this.Data)
						{
							break;
						}
						flag = true;
						break;
					case 73:
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.GetPawn().CurrentShip != null);
						if (flag2)
						{
							// A component in either the nuclear device slot or the biscuit bomb
							// slot counts.
							if (playerContext.GetPawn().CurrentShip.MyStats.GetShipComponent<PLNuclearDevice>(ESlotType.E_COMP_NUCLEARDEVICE, false) != null)
							{
								flag = true;
							}
							else if (playerContext.GetPawn().CurrentShip.MyStats.GetShipComponent<PLNuclearDevice>(ESlotType.E_COMP_BISCUIT_BOMB, false) != null)
							{
								flag = true;
							}
						}
						break;
					case 74:
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.GetPawn().CurrentShip != null && playerContext.GetPawn().CurrentShip.MyFlightAI != null);
						// Only the first cached warp station is checked. It must report IsAligned.
						if (!flag2 || playerContext.GetPawn().CurrentShip.MyFlightAI.cachedWarpStationList.Count <= 0 || !playerContext.GetPawn().CurrentShip.MyFlightAI.cachedWarpStationList[0].IsAligned)
						{
							break;
						}
						flag = true;
						break;
					case 75:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null && playerContext.StartingShip.MySensorObjectShip != null && playerContext.StartingShip.TargetShip_ForAI.MySensorObjectShip != null);
						if (!flag2)
						{
							break;
						}
						// Comparisons against the target require the target's detection history to
						// contain this ship's ID. Otherwise flag2 is set false and the result is
						// inactive.
						if (playerContext.StartingShip.TargetShip_ForAI.Ships_MinDetectCompHistory.Contains(playerContext.StartingShip.ShipID))
						{
							float num9 = (float)this.Data * 0.01f;
							float combatLevel = playerContext.StartingShip.TargetShip_ForAI.GetCombatLevel();
							float combatLevel2 = playerContext.StartingShip.GetCombatLevel();
							// Strictly greater: with our combat level 10 and Data 150, the target
							// must be above 15.
							if (combatLevel <= combatLevel2 * num9)
							{
								break;
							}
							flag = true;
							break;
						}
						else
						{
							flag2 = false;
							break;
						}
					case 76:
					{
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						if (!flag2)
						{
							break;
						}
						PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(EClassSelection.E_CAPTAIN);
						// Holds when the captain's chair is occupied by the cached friendly
						// captain. With no captain found, it stays false.
						if (cachedFriendlyPlayerOfClass != null && playerContext.StartingShip.CaptainsChairPlayerID == cachedFriendlyPlayerOfClass.GetPlayerID())
						{
							flag = true;
							break;
						}
						break;
					}
					case 77:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// Stability is taken as 1 minus CoreInstability. With instability 0.3 and
						// Data 60, 0.7 > 0.6 holds.
						if (!flag2 || (1f - playerContext.StartingShip.CoreInstability) <= (float)this.Data * 0.01f)
						{
							break;
						}
						flag = true;
						break;
					case 78:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// TimeSinceWarp must strictly exceed Data seconds.
						if (!flag2 || (float)playerContext.StartingShip.MyShipControl.TimeSinceWarp <= (float)this.Data)
						{
							break;
						}
						flag = true;
						break;
					case 79:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						if (!flag2 || (float)playerContext.StartingShip.TimeInWarp <= (float)this.Data)
						{
							break;
						}
						flag = true;
						break;
					case 80:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null);
						// The target's WarpCharge is a fraction compared with Data × 0.01, so Data
						// 80 means above 0.8.
						if (!flag2 || playerContext.StartingShip.TargetShip_ForAI.WarpCharge <= (float)this.Data * 0.01f)
						{
							break;
						}
						flag = true;
						break;
					case 81:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null);
						if (!flag2 || !playerContext.StartingShip.TargetShip_ForAI.DistressSignalActive)
						{
							break;
						}
						flag = true;
						break;
					case 82:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null);
						// Holds only when the target is more than 400 units away (squared distance
						// 160000) and a sphere of radius 140, centred 140 units ahead of the ship,
						// hits no collider on layer mask 1.
						if (!flag2 || (Vector3.SqrMagnitude(playerContext.StartingShip.Exterior.transform.position - playerContext.StartingShip.TargetShip_ForAI.Exterior.transform.position) <= 160000f || Physics.CheckSphere(playerContext.StartingShip.Exterior.transform.position + playerContext.StartingShip.Exterior.transform.forward * 140f, 140f, 1)))
						{
							break;
						}
						flag = true;
						break;
					case 83:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.MyShipControl != null);
						if (flag2)
						{
							using (List<PLRepairDepot>.Enumerator enumerator3 = playerContext.StartingShip.MyFlightAI.cachedRepairDepotList.GetEnumerator())
							{
								while (enumerator3.MoveNext())
								{
									PLRepairDepot plrepairDepot = enumerator3.Current;
									// Holds when a cached repair depot has this starting ship as
									// its TargetShip.
									if (plrepairDepot != null && plrepairDepot.TargetShip == playerContext.StartingShip)
									{
										flag = true;
										break;
									}
								}
								break;
							}
						}
						break;
					case 84:
					{
						// Team 0 only, and the starting ship must exist, before the captain lookup
						// is tried.
						flag2 = (playerContext != null && playerContext.TeamID == 0 && playerContext.StartingShip != null);
						if (!flag2)
						{
							break;
						}
						PLPlayer cachedFriendlyPlayerOfClass2 = PLServer.Instance.GetCachedFriendlyPlayerOfClass(EClassSelection.E_CAPTAIN);
						if (!(cachedFriendlyPlayerOfClass2 != null))
						{
							break;
						}
						if (!(cachedFriendlyPlayerOfClass2.GetPawn() != null))
						{
							break;
						}
						if (!(cachedFriendlyPlayerOfClass2.GetPawn().CurrentShip != null))
						{
							break;
						}
						// Reached only when a cached friendly captain exists, has a pawn, and that
						// pawn is aboard some ship.
						flag = true;
						break;
					}
					case 85:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null && playerContext.StartingShip.MySensorObjectShip != null && playerContext.StartingShip.TargetShip_ForAI.MySensorObjectShip != null);
						if (!flag2)
						{
							break;
						}
						// Same detection-history gate as the combat level comparison. With our
						// hull 800 and Data 50, the target's hull must be above 400.
						if (playerContext.StartingShip.TargetShip_ForAI.Ships_MinDetectCompHistory.Contains(playerContext.StartingShip.ShipID))
						{
							float num10 = (float)this.Data * 0.01f;
							float hullCurrent = playerContext.StartingShip.TargetShip_ForAI.MyStats.HullCurrent;
							float hullCurrent2 = playerContext.StartingShip.MyStats.HullCurrent;
							if (hullCurrent <= hullCurrent2 * num10)
							{
								break;
							}
							flag = true;
							break;
						}
						else
						{
							flag2 = false;
							break;
						}
					case 86:
						// The only case that reads priorityContext rather than the player.
						flag2 = (priorityContext != null);
						// The condition is inactive only when the last execution was between 10
						// and Data seconds ago, inclusive. With Data 60: 5 seconds ago holds, 30
						// does not, 90 holds. With Data below 10, the range is empty and the
						// condition always holds.
						if (!flag2 || (Time.time - priorityContext.LastExecuteTime >= 10f && Time.time - priorityContext.LastExecuteTime <= (float)this.Data))
						{
							break;
						}
						flag = true;
						break;
					case 87:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null && playerContext.StartingShip.MySensorObjectShip != null && playerContext.StartingShip.TargetShip_ForAI.MySensorObjectShip != null);
						if (!flag2)
						{
							break;
						}
						// Armor comparison with the same detection gate. With our HullArmor 20 and
						// Data 100, the target's armor must exceed 20.
						if (playerContext.StartingShip.TargetShip_ForAI.Ships_MinDetectCompHistory.Contains(playerContext.StartingShip.ShipID))
						{
							float num11 = (float)this.Data * 0.01f;
							float hullArmor = playerContext.StartingShip.TargetShip_ForAI.MyStats.HullArmor;
							float hullArmor2 = playerContext.StartingShip.MyStats.HullArmor;
							if (hullArmor <= hullArmor2 * num11)
							{
								break;
							}
							flag = true;
							break;
						}
						else
						{
							flag2 = false;
							break;
						}
					case 88:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null && playerContext.StartingShip.MySensorObjectShip != null && playerContext.StartingShip.TargetShip_ForAI.MySensorObjectShip != null);
						if (!flag2)
						{
							break;
						}
						// Shield comparison with the same detection gate, using current shields
						// rather than max.
						if (playerContext.StartingShip.TargetShip_ForAI.Ships_MinDetectCompHistory.Contains(playerContext.StartingShip.ShipID))
						{
							float num12 = (float)this.Data * 0.01f;
							float shieldsCurrent = playerContext.StartingShip.TargetShip_ForAI.MyStats.ShieldsCurrent;
							float shieldsCurrent2 = playerContext.StartingShip.MyStats.ShieldsCurrent;
							if (shieldsCurrent <= shieldsCurrent2 * num12)
							{
								break;
							}
							flag = true;
							break;
						}
						else
						{
							flag2 = false;
							break;
						}
					case 89:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						// Holds once more than Data seconds have passed since the last local
						// manual program recharge.
						if (!flag2 || Time.time - playerContext.StartingShip.LastLocalManualProgramRechargeTime <= (float)this.Data)
						{
							break;
						}
						flag = true;
						break;
					case 90:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						if (flag2)
						{
							flag = playerContext.StartingShip.Reactor_OCActive;
						}
						break;
					case 91:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						if (flag2)
						{
							flag = playerContext.StartingShip.ReactorCoolingEnabled;
						}
						break;
					case 92:
						flag2 = (playerContext != null && playerContext.StartingShip != null && playerContext.StartingShip.TargetShip_ForAI != null);
						if (flag2)
						{
							// The target must have a sensor object that this starting ship
							// currently detects.
							flag = (playerContext.StartingShip.TargetShip_ForAI.MySensorObjectShip != null && playerContext.StartingShip.TargetShip_ForAI.MySensorObjectShip.IsDetectedBy(playerContext.StartingShip));
						}
						break;
					case 93:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						if (flag2)
						{
							flag = playerContext.StartingShip.IsQuantumShieldActive;
						}
						break;
					case 94:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						if (flag2)
						{
							// DischargeAmount is compared as a fraction, so Data 25 means above
							// 0.25.
							flag = (playerContext.StartingShip.DischargeAmount > (float)this.Data * 0.01f);
						}
						break;
					case 95:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						if (flag2)
						{
							flag = playerContext.StartingShip.IsReactorInMeltdown();
						}
						break;
					case 96:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						if (flag2)
						{
							flag = (playerContext.StartingShip.MyReactor != null);
						}
						break;
					case 97:
						flag2 = (playerContext != null && playerContext.StartingShip != null);
						if (flag2)
						{
							// Reports whether the last core ejection time is within 30000 ms of
							// the estimated server time, as judged by PLGlobal.WithinTimeLimit.
							flag = PLGlobal.WithinTimeLimit(playerContext.StartingShip.ReactorLastCoreEjectServerTime, PLServer.Instance.GetEstimatedServerMs(), 30000);
						}
						break;
					case 98:
						flag2 = (playerContext != null && playerContext.GetPawn() != null && playerContext.MyInventory != null);
						if (flag2)
						{
							using (List<PLPawnItem>.Enumerator enumerator3 = playerContext.MyInventory.AllItems.GetEnumerator())
							{
								while (enumerator3.MoveNext())
								{
									PLPawnItem plpawnItem3 = enumerator3.Current;
									// Same inventory scan as the healing case, but looking for
									// anti-fire utility.
									if (plpawnItem3 != null && plpawnItem3.CanBeEquipped && plpawnItem3.ShouldAIConsiderUsingThisRightNow() && (!plpawnItem3.UsesAmmo || plpawnItem3.AmmoCurrent > 0) && plpawnItem3.EquipID != -1 && (plpawnItem3.MyUtilityType == EItemUtilityType.E_ANTIFIRE || plpawnItem3.MyAltUtilityType == EItemUtilityType.E_ANTIFIRE))
									{
										flag = true;
										break;
									}
								}
								break;
							}
						}
						break;
					case 99:
						flag2 = (PLServer.Instance != null && playerContext != null);
						if (flag2)
						{
							// Starts true and turns false on the first other player sharing the
							// same StartingShip reference who is not a Robot. With no other
							// players on the ship, the crew counts as all robots.
							flag = true;
							foreach (PLPlayer plplayer3 in PLServer.Instance.AllPlayers)
							{
								if (plplayer3 != null && plplayer3 != playerContext && plplayer3.StartingShip == playerContext.StartingShip && plplayer3.RaceID != ERace.Robot)
								{
									flag = false;
									break;
								}
							}
						}
						break;
					case 100:
						// The three cases from 100 to 102 depend on PLAbyssShipInfo.Instance.
						// Without it they are unavailable.
						flag2 = (playerContext != null && PLAbyssShipInfo.Instance != null);
						if (flag2)
						{
							// Counts every hull breach in PLHullBreach.AllBreaches, inclusive of
							// Data: with Data 2, two breaches hold.
							flag = (PLHullBreach.AllBreaches.Count >= this.Data);
						}
						break;
					case 101:
						flag2 = (playerContext != null && PLAbyssShipInfo.Instance != null);
						if (flag2)
						{
							// Flood level and pressure below are fractions compared inclusively
							// with Data × 0.01.
							flag = (PLAbyssShipInfo.Instance.FloodLevel >= (float)this.Data * 0.01f);
						}
						break;
					case 102:
						flag2 = (playerContext != null && PLAbyssShipInfo.Instance != null);
						if (flag2)
						{
							flag = (PLAbyssShipInfo.Instance.PressureBuildup >= (float)this.Data * 0.01f);
						}
						break;
					}
				}
			}
			else
			{
				flag2 = (PLServer.Instance != null && playerContext != null);
				// Holds when the server's current captain's order ID equals this sub ID and the
				// player is on team 0.
				flag = (flag2 && PLServer.Instance.CaptainsOrdersID == this.OverrideSubID && playerContext.TeamID == 0);
			}
		}
		else
		{
			switch (this.OverrideSubID)
			{
			case 0:
				flag2 = (playerContext != null && playerContext.StartingShip != null);
				// Sub ID 0 is AlertLevel 2, sub ID 1 is AlertLevel 1 and sub ID 2 is AlertLevel 0.
				flag = (flag2 && playerContext.StartingShip.AlertLevel == 2);
				break;
			case 1:
				flag2 = (playerContext != null && playerContext.StartingShip != null);
				flag = (flag2 && playerContext.StartingShip.AlertLevel == 1);
				break;
			case 2:
				flag2 = (playerContext != null && playerContext.StartingShip != null);
				flag = (flag2 && playerContext.StartingShip.AlertLevel == 0);
				break;
			}
		}
		// Inversion applies only to the raw condition. A sub ID with no matching case keeps both
		// flags false and stays inactive whether inverted or not.
		if (this.Inverted)
		{
			flag = !flag;
		}
		// Stored as the cache that the early return at the top of this method hands back on most
		// later calls.
		this.m_LastCalculated_IsActive = (flag && flag2);
		return this.m_LastCalculated_IsActive;
	}

	/// <summary>
	/// Chooses the inverted text only when an instance is given and its Inverted is true, then
	/// localizes it. A null instance always gets the normal text.
	/// </summary>
	private static string InvString(PLAIPriorityOverride instance, string nonInv, string Inv)
	{
		if (instance == null || !instance.Inverted)
		{
			return PLLocalize.Localize(nonInv, false);
		}
		return PLLocalize.Localize(Inv, false);
	}

	/// <summary>
	/// Reads fields in the exact order Write emits them: type, sub ID, priority, Data as Int32,
	/// then Inverted as a boolean. Any change to one side must be mirrored on the other. Fields not
	/// in this list keep whatever value they had before.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		this.m_OverrideType = (EPriorityOverrideType)reader.ReadInt32();
		this.m_OverrideSubID = reader.ReadInt32();
		this.m_PriorityLevel = reader.ReadInt32();
		this.m_Data = reader.ReadInt32();
		this.m_Inverted = reader.ReadBoolean();
	}

	/// <summary>
	/// Writes 4 × 4 bytes of Int32 plus one boolean. NetDirty, Deleted, LocalEditTime,
	/// MetadataOverrides and the master-client IDs are left out.
	/// </summary>
	public override void Write(BinaryWriter writer)
	{
		writer.Write((int)this.m_OverrideType);
		writer.Write(this.m_OverrideSubID);
		writer.Write(this.m_PriorityLevel);
		writer.Write(this.m_Data);
		writer.Write(this.m_Inverted);
	}

	public EPriorityOverrideType OverrideType
	{
		get
		{
			return this.m_OverrideType;
		}
		set
		{
			this.m_OverrideType = value;
		}
	}

	public int OverrideSubID
	{
		get
		{
			return this.m_OverrideSubID;
		}
		set
		{
			this.m_OverrideSubID = value;
		}
	}

	/// <summary>
	/// Exposes the priority level read and written by Read and Write.
	/// </summary>
	public int Priority
	{
		get
		{
			return this.m_PriorityLevel;
		}
		set
		{
			this.m_PriorityLevel = value;
		}
	}

	public float LocalEditTime
	{
		get
		{
			return this.m_LocalEditTime;
		}
		set
		{
			this.m_LocalEditTime = value;
		}
	}

	public bool Deleted
	{
		get
		{
			return this.m_Deleted;
		}
		set
		{
			this.m_Deleted = value;
		}
	}

	/// <summary>
	/// Setting this changes the number shown by GetName and the threshold used by the next fresh
	/// IsActive evaluation. Cached results are not cleared.
	/// </summary>
	public int Data
	{
		get
		{
			return this.m_Data;
		}
		set
		{
			this.m_Data = value;
		}
	}

	/// <summary>
	/// Changing this does not clear the IsActive cache, so the old answer can still be returned
	/// until a fresh evaluation happens.
	/// </summary>
	public bool Inverted
	{
		get
		{
			return this.m_Inverted;
		}
		set
		{
			this.m_Inverted = value;
		}
	}

	public bool NetDirty
	{
		get
		{
			return this.m_NetDirty;
		}
		set
		{
			this.m_NetDirty = value;
		}
	}

	public int MasterClient_UniqueID
	{
		get
		{
			return this.m_MasterClient_UniqueID;
		}
		set
		{
			this.m_MasterClient_UniqueID = value;
		}
	}

	public int MasterClient_SortID
	{
		get
		{
			return this.m_MasterClient_SortID;
		}
		set
		{
			this.m_MasterClient_SortID = value;
		}
	}

	/// <summary>
	/// Last combined result of IsActive, returned directly on most calls once
	/// m_LastCalculated_IsActive_Init is set.
	/// </summary>
	private bool m_LastCalculated_IsActive;

	/// <summary>
	/// False until the first IsActive evaluation. Until then, every call computes a fresh result.
	/// </summary>
	private bool m_LastCalculated_IsActive_Init;

	/// <summary>
	/// Static, so a single counter is shared by every instance of this class.
	/// </summary>
	public static int UniqueIDCounter;
}
