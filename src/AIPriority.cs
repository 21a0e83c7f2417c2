/*
 * Models one AI priority as a tree node: a type, a type-specific int (read as an
 * EAIPriorityListDisplayed value by the tooltip lookup), a base priority, and lists of
 * subpriorities, overrides and metadata. Every new instance, including each one built by Read,
 * takes the next number from a static counter as its ID. Write and Read serialize the node and its
 * subtree recursively in one fixed field order, so a change to one must be made to the other as
 * well. Tooltip text is looked up and localized on first request and then cached.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AIPriority
{
    /// <summary>
    /// Shared by all instances and advanced once per construction, so IDs reflect creation order
    /// within the running process rather than anything stored in files.
    /// </summary>
    public static int PriIDCounter = 0;

    /// <summary>
    /// Assigned by the field initializer before the constructor body runs; Write never stores it,
    /// so a priority loaded from disk gets a fresh ID and IDs from save time cannot be relied on.
    /// </summary>
    public int PriID = AIPriority.PriIDCounter++;
    public AIPriorityType Type;
    /// <summary>
    /// Meaning depends on Type; for the types GetTootipTextForPriority handles, and in
    /// GetMainPriority, it is treated as an EAIPriorityListDisplayed value.
    /// </summary>
    public int TypeData;
    public int BasePriority;
    public List<AIPriority> Subpriorities = new List<AIPriority>();
    public List <PLAIPriorityOverride> Overrides = new List<PLAIPriorityOverride>();
    public List<PLPriorityMetadata> Metadata = new List<PLPriorityMetadata>();

    /// <summary>
    /// This field and the two below are runtime state that Write omits, so a priority returned by
    /// Read starts with these defaults.
    /// </summary>
    public int LastCalculated_PriorityValue = 0;
    public float LastExecuteTime = 0;
    public bool NetDirty = true;
    /// <summary>
    /// A single space marks the tooltip as not yet computed; GetTooltipText replaces it on first
    /// use.
    /// </summary>
    private string cachedTooltip = " ";

    /// <summary>
    /// Only sets the three given values; the child lists start empty and the ID comes from the
    /// counter.
    /// </summary>
    public AIPriority(AIPriorityType inType, int inTypeData, int inBasePriority)
    {
        Type = inType;
        TypeData = inTypeData;
        BasePriority = inBasePriority;
    }

    /// <summary>
    /// Computes the localized text once and returns the cached string afterward; later changes to
    /// Type or TypeData do not refresh it.
    /// </summary>
    public string GetTooltipText()
    {
        if(cachedTooltip == " ")
        {
            cachedTooltip = PLLocalize.Localize(AIPriority.GetTootipTextForPriority(Type, TypeData), false);
        }
        return cachedTooltip;
    }

    /// <summary>
    /// Only SINGLE, E_DEFAULT_SUB0 and E_DEFAULT_SUB1 priorities get text; other types, and values
    /// not listed below, return an empty string.
    /// </summary>
    static private string GetTootipTextForPriority(AIPriorityType priType, int priData)
    {
        if (priType == AIPriorityType.SINGLE || priType == AIPriorityType.E_DEFAULT_SUB0 || priType == AIPriorityType.E_DEFAULT_SUB1)
        {
            // The default case only breaks out of the switch, so unlisted values reach the
            // empty-string return after it.
            switch ((EAIPriorityListDisplayed)priData)
            {
                default:
                    break;
                case EAIPriorityListDisplayed.BOARD_ENEMY_SHIP:
                    return "Board the targeted enemy ship and behave according to active subpriority";
                case EAIPriorityListDisplayed.SELL_BISCUITS:
                    return "Attempt to sell biscuits to potential customers on the planet's surface";
                case EAIPriorityListDisplayed.MANAGE_CLOAKING_SYS:
                    return "Enables the cloaking system";
                case EAIPriorityListDisplayed.CAPTURE_SCREENS:
                    return "Seek and capture enemy ship screens (not yet implemented)";
                case EAIPriorityListDisplayed.CLOSE_TO_CAPTAIN:
                    return "Stay close to the Captain (within specified range)";
                case EAIPriorityListDisplayed.DEFEND_SELF:
                // DEFEND_SELF has no body of its own, so it shares this text with REPEL_INVADERS.
                case EAIPriorityListDisplayed.REPEL_INVADERS:
                    return "Shoot nearby enemies and attempt to avoid damage";
                case EAIPriorityListDisplayed.DESTROY_SHIP_SYSTEMS:
                    return "Seek and destroy enemy ship systems (not yet implemented)";
                case EAIPriorityListDisplayed.ENG_CHARGE_WARP_DRIVE:
                    return "Begin jump preparations for warp";
                case EAIPriorityListDisplayed.ENG_ENGINEERING_FACTOR:
                    return "The relative power level of Engineering";
                case EAIPriorityListDisplayed.ENG_JUMP_SHIP:
                    return "Jump the ship";
                case EAIPriorityListDisplayed.ENG_KEEP_COOLANT_RESERVES:
                    return "Higher importance will cause the AI to use LESS coolant";
                case EAIPriorityListDisplayed.ENG_MANAGE_REACTOR:
                    return "Normal reactor management behavior";
                case EAIPriorityListDisplayed.ENG_MIN_POWER_USAGE:
                    return "Higher importance will cause the AI to use LESS power overall";
                case EAIPriorityListDisplayed.ENG_REACTOR_SAFETY:
                    return "Higher importance will cause the AI to take less risk with power management";
                case EAIPriorityListDisplayed.ENG_SCIENCE_FACTOR:
                    return "The relative power level of Science";
                case EAIPriorityListDisplayed.ENG_SHIELDS_FACTOR:
                    return "The relative power level of Shields";
                case EAIPriorityListDisplayed.ENG_WEAPONS_FACTOR:
                    return "The relative power level of Weapons";
                case EAIPriorityListDisplayed.FIRE_PATROL:
                    return "Put out fires on the ship.";
                case EAIPriorityListDisplayed.REPAIR_SYSTEM:
                    return "Repair damaged systems on the ship.";
                case EAIPriorityListDisplayed.SCI_CYBERWARFARE:
                    return "Higher importance will increase chance of virus use";
                case EAIPriorityListDisplayed.SCI_AVOID_DETECTION:
                    return "Switch shield frequency to lower signature";
                case EAIPriorityListDisplayed.SCI_COMBAT_ASSIST:
                    return "Run programs and switch shield frequency based on situation";
                case EAIPriorityListDisplayed.SCI_SEARCH_FOR_SHIPS:
                    return "Fire probes and search sector for undetected ships";
                case EAIPriorityListDisplayed.SCI_SHIELD_FREQ_0:
                    return "Importance of shield frequency set to Modulate";
                case EAIPriorityListDisplayed.SCI_SHIELD_FREQ_1:
                    return "Importance of shield frequency set to Static";
                case EAIPriorityListDisplayed.SCI_USE_PROGRAMS:
                    return "Higher importance will increase chance of program use";
                case EAIPriorityListDisplayed.STARTUP_SHIP:
                    return "Use startup switchboard to get ship systems back online.";
                case EAIPriorityListDisplayed.STAY_TOGETHER:
                    return "Try to stay with group (not yet implemented)";
                case EAIPriorityListDisplayed.VOCAL_SLASH_COMMS:
                    return "Higher importance will increase chance of announcing actions";
                case EAIPriorityListDisplayed.WEAP_TARGET_ENG:
                    return "Relative importance of missile targeting set to Engineering";
                case EAIPriorityListDisplayed.WEAP_TARGET_LIFESUPPORT:
                    return "Relative importance of missile targeting set to Life Support";
                case EAIPriorityListDisplayed.WEAP_TARGET_RANDOM_SYS:
                    return "Relative importance of missile targeting set to a random system";
                case EAIPriorityListDisplayed.WEAP_TARGET_SCIENCE:
                    return "Relative importance of missile targeting set to Science";
                case EAIPriorityListDisplayed.WEAP_TARGET_WEAPONS:
                    return "Relative importance of missile targeting set to Weapons";
                case EAIPriorityListDisplayed.WEAPONS_USE:
                    return "Higher importance will increase chance of weapons use";
                case EAIPriorityListDisplayed.PIL_AGGRESSIVE_ATTACK:
                    return "Fly close to targeted ship and keep turrets within line of sight.";
                case EAIPriorityListDisplayed.PIL_AVOID_BLACK_HOLE:
                    return "Fly ship away from black hole.";
                case EAIPriorityListDisplayed.PIL_AVOID_DETECTION:
                    return "Use minimal thrust to avoid EM detection and fly away from targeted ship.";
                case EAIPriorityListDisplayed.PIL_COLLECT_SCRAP:
                    return "Collect scrap in sector.";
                case EAIPriorityListDisplayed.PIL_DEFENSIVE:
                    return "Maintain distance from targeted ship.";
                case EAIPriorityListDisplayed.PIL_PATROL:
                    return "Patrol the area";
                case EAIPriorityListDisplayed.ENG_OVERCLOCK:
                    return "Reactor Overclock";
                case EAIPriorityListDisplayed.AUX_POWER_0:
                    // The eight AUX_POWER cases read names from PLGlobal's AuxSystemNames at
                    // indices 0 through 7, so that array needs at least eight entries and the
                    // global instance must exist.
                    return PLGlobal.Instance.AuxSystemNames[0];
                case EAIPriorityListDisplayed.AUX_POWER_1:
                    return PLGlobal.Instance.AuxSystemNames[1];
                case EAIPriorityListDisplayed.AUX_POWER_2:
                    return PLGlobal.Instance.AuxSystemNames[2];
                case EAIPriorityListDisplayed.AUX_POWER_3:
                    return PLGlobal.Instance.AuxSystemNames[3];
                case EAIPriorityListDisplayed.AUX_POWER_4:
                    return PLGlobal.Instance.AuxSystemNames[4];
                case EAIPriorityListDisplayed.AUX_POWER_5:
                    return PLGlobal.Instance.AuxSystemNames[5];
                case EAIPriorityListDisplayed.AUX_POWER_6:
                    return PLGlobal.Instance.AuxSystemNames[6];
                case EAIPriorityListDisplayed.AUX_POWER_7:
                    return PLGlobal.Instance.AuxSystemNames[7];
                case EAIPriorityListDisplayed.PIL_FLY_SHIP:
                    return "Fly the ship. Behavior is heavily based on active subpriority.";
                case EAIPriorityListDisplayed.PIL_LINE_UP:
                    return "Line up to next sector on captain's waypoint route";
                case EAIPriorityListDisplayed.PIL_USE_WARP_STATION:
                    return "Use Long Range Warp Stations";
                case EAIPriorityListDisplayed.PIL_REPAIR_HULL:
                    return "Fly ship into repair depot.";
                case EAIPriorityListDisplayed.WPNS_NUKE_USAGE:
                    return "Frequency of nuke deployment. (not yet implemented)";
                case EAIPriorityListDisplayed.MISSILE_USAGE:
                    return "Frequency of missile deployment.";
                case EAIPriorityListDisplayed.MAN_TURRET:
                    return "Use a ship turret";
                case EAIPriorityListDisplayed.HEAL_SELF:
                    return "Seek an atrium";
                case EAIPriorityListDisplayed.NEUTRALIZE_CREW:
                    return "Explore ship and kill enemy crew";
                case EAIPriorityListDisplayed.AT_EASE:
                    return "At ease";
            }
        }
        return "";
    }

    /// <summary>
    /// Emits type, type data and base priority as ints, then the subpriority count and each slot,
    /// the override count and records, and the metadata count with a type tag ahead of each entry;
    /// Read consumes this exact order.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
        writer.Write((int)Type);
        writer.Write(TypeData);
        writer.Write(BasePriority);

        // The count includes null slots, which are written as markers so the reader can still walk
        // every slot.
        writer.Write(Subpriorities.Count);
        foreach (AIPriority pri in Subpriorities)
        {
            if(pri != null)
            {
                // A 0 marker precedes each present subpriority and -1 stands for a null one; for
                // example subpriorities [A, null] write 2, 0, A's record, -1.
                writer.Write(0);
                pri.Write(writer);
            }
            else
            {
                writer.Write(-1);
            }
        }

        // Overrides carry no presence marker, so every entry must be non-null when writing.
        writer.Write(Overrides.Count);
        foreach(PLAIPriorityOverride oride in Overrides)
        {
            oride.Write(writer);
        }

        // Metadata
        writer.Write(Metadata.Count);
        foreach(PLPriorityMetadata md in Metadata)
        {
            // The tag goes first so Read can create the matching concrete metadata object through
            // CreateFromType before reading its data.
            writer.Write(md.MetadataType);
            md.Write(writer);
        }
    }

    /// <summary>
    /// Rebuilds a priority tree written by Write, recursing into subpriorities; the result is a new
    /// object graph with new IDs and default runtime fields.
    /// </summary>
    public static AIPriority Read(BinaryReader reader)
    {
        // C# evaluates arguments left to right, so the type, type data and base priority are read
        // in the order Write emitted them.
        AIPriority newPri = new AIPriority((AIPriorityType)reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());

        int subCount = reader.ReadInt32();
        for(int i = 0; i < subCount; i++)
        {
            // Any marker other than -1 means a record follows; null slots are dropped rather than
            // kept, so a saved [A, null] reloads as [A].
            if (reader.ReadInt32() != -1)
            {
                AIPriority newSubPri = AIPriority.Read(reader);
                newPri.Subpriorities.Add(newSubPri);
            }
        }

        int ovrCount = reader.ReadInt32();
        for (int i = 0; i < ovrCount; i++)
        {
            // Each override is built with its parameterless constructor and then filled from the
            // stream.
            PLAIPriorityOverride oride = new PLAIPriorityOverride();
            oride.Read(reader);
            newPri.Overrides.Add(oride);
        }

        int mdCount = reader.ReadInt32();
        for (int i = 0; i < mdCount; i++)
        {
            // The leading tag chooses the concrete metadata type, which then reads its own fields.
            PLPriorityMetadata md = PLPriorityMetadata.CreateFromType(reader.ReadInt32());
            md.Read(reader);
            newPri.Metadata.Add(md);
        }

        return newPri;
    }
}
