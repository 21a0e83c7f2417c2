/*
 * Defines a weightless keycard item whose integer sub-type, set once in the constructor, picks its
 * description, its localized display name and its entry in the shared keycard visual prefab array.
 * Sub-types 0 through 14 each have their own text. Any other value gets an empty description, the
 * generic name "Keycard" and the base item's prefab. The type string is always "Keycard" and both
 * extra info lines are empty, so no stat rows are added for keycards.
 */
using UnityEngine;

public class PLPawnItem_Keycard : PLPawnItem
{
	public PLPawnItem_Keycard(int inSubType)
		: base(EPawnItemType.E_KEYCARD)
	{
		// SubType must be assigned before the switch below, because the switch reads it.
		base.SubType = inSubType;
		// Weight is 0 for every sub-type, so no keycard adds weight.
		base.Weight = 0f;
		switch (SubType)
		{
		// Any sub-type outside 0-14, including negative values, lands here and keeps an empty
		// description.
		default:
			Desc = "";
			break;
		case 0:
			Desc = "Keycard that opens the doors of a train car.";
			break;
		case 1:
			Desc = "Keycard that permits entrance to the Outpost 448 research wing.";
			break;
		case 2:
			Desc = "Keycard that grants level 1 access to some administration areas of the Outpost 448 research wing.";
			break;
		case 3:
			Desc = "Keycard that grants level 2 access to some administration areas of the Outpost 448 research wing.";
			break;
		case 4:
			Desc = "Keycard that grants level 3 access to some administration areas of the Outpost 448 research wing.";
			break;
		case 5:
			Desc = "Keycard that grants access to the Colonial Union Command Center in Outpost 448.";
			break;
		case 6:
			Desc = "Keycard that grants access to the Aberrant Organisms Main Lab in the Outpost 448 research wing.";
			break;
		case 7:
			Desc = "Strange key found in an ancient Sylvassi tomb. It hums with energy and emits and blue glow.";
			break;
		case 8:
			Desc = "Strange key found in an ancient Sylvassi tomb. It hums with energy and emits and orange glow.";
			break;
		case 9:
			Desc = "Keycard that grants security clearance to use the short range transporters leading to the W.D. Control Room.";
			break;
		case 10:
			Desc = "Badge that grants access to the weapons section of the W.D. Flagship.";
			break;
		case 11:
			Desc = "Keycard that grants access to the captain's quarters on the Estate.";
			break;
		case 12:
			Desc = "Keycard that grants access to main facilities of the Lost Colony";
			break;
		case 13:
			Desc = "Keycard that grants access to a secure storage locker.";
			break;
		case 14:
			Desc = "Keycard that grants access to the lower labratories of the Lost Colony.";
			break;
		}
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		// Names use the same sub-type numbering as the constructor's descriptions, and
		// skipLocalization is passed straight through to PLLocalize.Localize.
		switch (SubType)
		{
		case 0:
			return PLLocalize.Localize("Train Keycard", skipLocalization);
		case 1:
			return PLLocalize.Localize("Entrance Security Keycard", skipLocalization);
		case 2:
			return PLLocalize.Localize("Level 1 Admin Access Card", skipLocalization);
		case 3:
			return PLLocalize.Localize("Level 2 Admin Access Card", skipLocalization);
		case 4:
			return PLLocalize.Localize("Level 3 Admin Access Card", skipLocalization);
		case 5:
			return PLLocalize.Localize("Command Center Keycard", skipLocalization);
		case 6:
			return PLLocalize.Localize("Aberrant Organisms Lab Access Card", skipLocalization);
		case 7:
			return PLLocalize.Localize("Blue Tomb Key", skipLocalization);
		case 8:
			return PLLocalize.Localize("Orange Tomb Key", skipLocalization);
		case 9:
			return PLLocalize.Localize("W.D. Control Room Access Card", skipLocalization);
		case 10:
			return PLLocalize.Localize("W.D. Flagship Weapons Badge", skipLocalization);
		case 11:
			return PLLocalize.Localize("Estate Access Card", skipLocalization);
		case 12:
			return PLLocalize.Localize("Facility Keycard", skipLocalization);
		case 13:
			return PLLocalize.Localize("Storage Keycard", skipLocalization);
		case 14:
			return PLLocalize.Localize("Lower Facilities Keycard", skipLocalization);
		// Unknown sub-types still get a readable generic name, so a bad sub-type never produces an
		// empty label.
		default:
			return PLLocalize.Localize("Keycard", skipLocalization);
		}
	}

	public override GameObject GetVisualPrefab()
	{
		// Sub-types 0 and 1 share prefab index 0. From sub-type 1 onward the index is the sub-type
		// minus one; for example, sub-type 5 returns KeycardVisualPrefabs[4]. Sub-type 14 reads
		// index 13, so the array needs at least 14 entries.
		switch (SubType)
		{
		case 0:
			return PLGlobal.Instance.KeycardVisualPrefabs[0];
		case 1:
			return PLGlobal.Instance.KeycardVisualPrefabs[0];
		case 2:
			return PLGlobal.Instance.KeycardVisualPrefabs[1];
		case 3:
			return PLGlobal.Instance.KeycardVisualPrefabs[2];
		case 4:
			return PLGlobal.Instance.KeycardVisualPrefabs[3];
		case 5:
			return PLGlobal.Instance.KeycardVisualPrefabs[4];
		case 6:
			return PLGlobal.Instance.KeycardVisualPrefabs[5];
		case 7:
			return PLGlobal.Instance.KeycardVisualPrefabs[6];
		case 8:
			return PLGlobal.Instance.KeycardVisualPrefabs[7];
		case 9:
			return PLGlobal.Instance.KeycardVisualPrefabs[8];
		case 10:
			return PLGlobal.Instance.KeycardVisualPrefabs[9];
		case 11:
			return PLGlobal.Instance.KeycardVisualPrefabs[10];
		case 12:
			return PLGlobal.Instance.KeycardVisualPrefabs[11];
		case 13:
			return PLGlobal.Instance.KeycardVisualPrefabs[12];
		case 14:
			return PLGlobal.Instance.KeycardVisualPrefabs[13];
		// Falling back to the base prefab keeps unknown sub-types from indexing the keycard array.
		default:
			return base.GetVisualPrefab();
		}
	}

	public override string GetTypeString()
	{
		return "Keycard";
	}

	/// <summary>
	/// Returning empty strings here and on the right side leaves keycards without the extra stat
	/// lines that guns fill in.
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
