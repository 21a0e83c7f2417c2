/*
 * Defines an inventory item whose identity is one integer subtype that selects its description,
 * displayed name and 3D visual. The constructor sets the traits every quest item shares and fills
 * in the description from the subtype. GetItemName and GetVisualPrefab later switch on the same
 * subtype, so all three switches must agree on the numbering. Subtypes outside 0–27 get an empty
 * description, a generic localized name with the base item suffix, and the base class visual. The
 * tooltip shows a fixed type label and no extra stat rows.
 */
using UnityEngine;

public class PLPawnItem_QuestItem : PLPawnItem
{
  /// <summary>
  /// inSubType is stored without any range check, so any integer is accepted. The description is
  /// chosen once, here, but the name and visual getters read SubType on every call. Changing
  /// SubType after construction therefore changes the name and visual but leaves the old
  /// description in place.
  /// </summary>
  public PLPawnItem_QuestItem(int inSubType) : base(EPawnItemType.E_QUEST_ITEM)
  {
    // Every subtype gets this price of 20 except subtype 25, whose case below overwrites it with
    // 1500. This line must run before the switch, or it would undo that override.
    m_MarketPrice = 20;
    this.PawnWalkSpeed = 3.5f;
    // CanBeEquipped and ImportantItem are the same for every subtype, including unknown ones. Only
    // the description, name, price and visual vary with SubType.
    this.CanBeEquipped = false;
    this.SubType = inSubType;
    this.ImportantItem = true;
    // The descriptions are plain English strings stored as-is. Unlike the names returned by
    // GetItemName, they are not passed through PLLocalize here.
    switch (this.SubType)
    {
      case 0:
        this.Desc = "Shipping logs that contain information about an organized group of outlaws.";
        break;
      case 1:
        this.Desc = "Highly encrypted data logs. It's impossible to tell what information is stored without a lot of computing power and time.";
        break;
      case 2:
        this.Desc = "A priceless medal that identifies a deceased member of a missing research team.";
        break;
      case 3:
        this.Desc = "An essential component commonly found in the heating systems of planetary bases.";
        break;
      case 4:
        this.Desc = "A strange object from a long forgotten culture. The markings seem to glow.";
        break;
      case 5:
        this.Desc = "An odd relic that emits a warm, reddish glow. It may never have been intended to be removed from its pedestal. ";
        break;
      case 6:
        this.Desc = "A battery for a short range sensor station.";
        break;
      case 7:
        this.Desc = "A crucial part for creating a warp drive. Raw warp coils are notoriously difficult to manufacture.";
        break;
      case 8:
        this.Desc = "A container specifically built to be invisible from most sensors. It’s impossible to open without the appropriate key.";
        break;
      case 9:
        this.Desc = "An egg laid by a sandshark. Sandshark eggs are often closely guarded by the creature that laid them.";
        break;
      case 10:
        this.Desc = "Classified research logs from a Colonial Union lab.";
        break;
      case 11:
        this.Desc = "A metal sphere with no visible openings. Its purpose is utterly foreign.";
        break;
      case 12:
        this.Desc = "Carved stone tablet from a deceased civilization.";
        break;
      case 13:
        this.Desc = "An egg from an alien creature.";
        break;
      case 14:
        this.Desc = "A unusual looking key found on Lotharus 9.";
        break;
      case 15:
        this.Desc = "Log from a sensor that contains data about an unknown dimension.";
        break;
      case 16:
        this.Desc = "A personal message from Bakul Faros to his grandson.";
        break;
      case 17:
        this.Desc = "A piece of Fluffy Biscuit technology that concentrates flavor components.";
        break;
      case 18:
        this.Desc = "Filter for a Fluffy Biscuit Company waste disposal system.";
        break;
      case 19:
        this.Desc = "Grants access to a raider hideout found in Cornelia Station.";
        break;
      case 20:
        this.Desc = "A data pad that contains information on various prototypes and experiments from the Outpost 448 research wing.";
        break;
      case 21:
        this.Desc = "An emergency package of medicine mainly used when regeneration atriums are unavailable.";
        break;
      case 22:
        this.Desc = "Detailed instructions for building a highly advanced intergalactic warp jump processor. Unrivaled in its complexity.";
        break;
      case 23:
        this.Desc = "These logs contain findings about the Infected.";
        break;
      case 24:
        this.Desc = "A chip that provides coodinates for Conrad's 'Personal Universal Null-Point Teleporter' System.";
        break;
      case 25:
        this.Desc = "Ancient tablet given as a reward for completing a Sylvassi Cypher. Only someone with extensive knowledge of ancient Sylvassi language can decipher it.";
        // This is the only price change in the switch; every other subtype keeps the 20 set above.
        m_MarketPrice = 1500;
        break;
      case 26:
        this.Desc = "An old artifact that glows. It's hot to the touch.";
        break;
      case 27:
        this.Desc = "A old object that seems to contain a glowing red liquid.";
        break;
      // Unlisted subtypes, including negative ones, get an empty description rather than an error.
      default:
        this.Desc = "";
        break;
    }
  }

  /// <summary>
  /// Each known subtype maps to a fixed English key passed to PLLocalize, and skipLocalization is
  /// forwarded so callers can get the raw key back. Only the default branch appends GetItemEnd;
  /// named subtypes omit whatever that suffix adds.
  /// </summary>
  public override string GetItemName(bool skipLocalization = false)
  {
    switch (this.SubType)
    {
      case 0:
        return PLLocalize.Localize("Shipping Logs", skipLocalization);
      case 1:
        return PLLocalize.Localize("Encrypted Logs", skipLocalization);
      case 2:
        return PLLocalize.Localize("Research Medal", skipLocalization);
      case 3:
        return PLLocalize.Localize("Thermal Regulator", skipLocalization);
      case 4:
        return PLLocalize.Localize("Ancient Green Artifact", skipLocalization);
      case 5:
        return PLLocalize.Localize("Ancient Red Artifact", skipLocalization);
      case 6:
        return PLLocalize.Localize("Sensor Station Battery", skipLocalization);
      case 7:
        return PLLocalize.Localize("Raw Warp Coil", skipLocalization);
      case 8:
        return PLLocalize.Localize("Sealed Box", skipLocalization);
      case 9:
        return PLLocalize.Localize("Sandshark Egg", skipLocalization);
      case 10:
        return PLLocalize.Localize("Research Logs", skipLocalization);
      case 11:
        return PLLocalize.Localize("Metal Sphere", skipLocalization);
      case 12:
        return PLLocalize.Localize("Alien Tablet", skipLocalization);
      case 13:
        return PLLocalize.Localize("Large Egg", skipLocalization);
      case 14:
        return PLLocalize.Localize("Strange Key", skipLocalization);
      case 15:
        return PLLocalize.Localize("Sensor Logs", skipLocalization);
      case 16:
        return PLLocalize.Localize("Faros's Audio Log", skipLocalization);
      case 17:
        return PLLocalize.Localize("Fluffy Biscuit Flavor Coil", skipLocalization);
      case 18:
        return PLLocalize.Localize("Fluffy Biscuit Waste Filter", skipLocalization);
      case 19:
        return PLLocalize.Localize("Unnamed Keycard", skipLocalization);
      case 20:
        return PLLocalize.Localize("Data Pad", skipLocalization);
      case 21:
        return PLLocalize.Localize("Medicine Pack", skipLocalization);
      case 22:
        return PLLocalize.Localize("Flagship Intergalactic Warp Schematics", skipLocalization);
      case 23:
        return PLLocalize.Localize("Doctor Petru's Logs", skipLocalization);
      case 24:
        return PLLocalize.Localize("The P.U.N.T. Chip", skipLocalization);
      case 25:
        return PLLocalize.Localize("Ancient Sylvassi Tablet", skipLocalization);
      case 26:
        return PLLocalize.Localize("Ancient Spherical Artifact", skipLocalization);
      case 27:
        return PLLocalize.Localize("Poison Capsule", skipLocalization);
      // This fallback is the only branch that appends GetItemEnd, so unknown subtypes still get a
      // distinguishable name.
      default:
        return PLLocalize.Localize("Quest Item", skipLocalization) + this.GetItemEnd();
    }
  }

  /// <summary>
  /// Picks a visual from the shared PLGlobal prefab array. Subtypes 0–22 use the index equal to
  /// their subtype, and subtype 23 reuses index 20, the same visual as subtype 20. Subtypes 24–27
  /// are shifted down by one to indices 23–26, so the array needs at least 27 entries. Adding a
  /// subtype means appending a prefab and a matching case here.
  /// </summary>
  public override GameObject GetVisualPrefab()
  {
    switch (this.SubType)
    {
      case 0:
        return PLGlobal.Instance.QuestItemVisualPrefabs[0];
      case 1:
        return PLGlobal.Instance.QuestItemVisualPrefabs[1];
      case 2:
        return PLGlobal.Instance.QuestItemVisualPrefabs[2];
      case 3:
        return PLGlobal.Instance.QuestItemVisualPrefabs[3];
      case 4:
        return PLGlobal.Instance.QuestItemVisualPrefabs[4];
      case 5:
        return PLGlobal.Instance.QuestItemVisualPrefabs[5];
      case 6:
        return PLGlobal.Instance.QuestItemVisualPrefabs[6];
      case 7:
        return PLGlobal.Instance.QuestItemVisualPrefabs[7];
      case 8:
        return PLGlobal.Instance.QuestItemVisualPrefabs[8];
      case 9:
        return PLGlobal.Instance.QuestItemVisualPrefabs[9];
      case 10:
        return PLGlobal.Instance.QuestItemVisualPrefabs[10];
      case 11:
        return PLGlobal.Instance.QuestItemVisualPrefabs[11];
      case 12:
        return PLGlobal.Instance.QuestItemVisualPrefabs[12];
      case 13:
        return PLGlobal.Instance.QuestItemVisualPrefabs[13];
      case 14:
        return PLGlobal.Instance.QuestItemVisualPrefabs[14];
      case 15:
        return PLGlobal.Instance.QuestItemVisualPrefabs[15];
      case 16:
        return PLGlobal.Instance.QuestItemVisualPrefabs[16];
      case 17:
        return PLGlobal.Instance.QuestItemVisualPrefabs[17];
      case 18:
        return PLGlobal.Instance.QuestItemVisualPrefabs[18];
      case 19:
        return PLGlobal.Instance.QuestItemVisualPrefabs[19];
      case 20:
        return PLGlobal.Instance.QuestItemVisualPrefabs[20];
      case 21:
        return PLGlobal.Instance.QuestItemVisualPrefabs[21];
      case 22:
        return PLGlobal.Instance.QuestItemVisualPrefabs[22];
      case 23:
        return PLGlobal.Instance.QuestItemVisualPrefabs[20];
      case 24:
        return PLGlobal.Instance.QuestItemVisualPrefabs[23];
      case 25:
        return PLGlobal.Instance.QuestItemVisualPrefabs[24];
      case 26:
        return PLGlobal.Instance.QuestItemVisualPrefabs[25];
      case 27:
        return PLGlobal.Instance.QuestItemVisualPrefabs[26];
      // Out-of-range subtypes fall back to the base item visual instead of indexing the array.
      default:
        return base.GetVisualPrefab();
    }
  }

  /// <summary>
  /// A fixed, unlocalized label, identical for every subtype.
  /// </summary>
  public override string GetTypeString()
  {
    return "Quest Item";
  }

  /// <summary>
  /// Both extra-line overrides return empty strings, so quest items add no tooltip rows. Keep the
  /// left and right overrides paired so labels and values stay aligned.
  /// </summary>
  public override string GetExtraLineLeft()
  {
    return "";
  }

  public override string GetExtraLineRight()
  {
    return "";
  }
}
