/*
 * Describes collectible artifact items whose EArtifactType, stored as the int SubType, selects
 * everything else. The constructor sets the description, market price and the ImportantItem or
 * Contraband flag. GetItemName picks a localized display name, and GetVisualPrefab picks a model
 * from a shared prefab array. The three switches are keyed separately, so a new type needs a case
 * in each, and a type missing from a switch gets that switch's fallback. No artifact can be
 * equipped.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLPawnItem_Artifact : PLPawnItem
{
	/// <summary>
	/// The base constructor runs first with the artifact item type. The subtype is then stored as
	/// an int so later lookups can cast it back, and CanBeEquipped is cleared before the switch for
	/// every subtype.
	/// </summary>
	public PLPawnItem_Artifact(EArtifactType inType) : base(EPawnItemType.E_ARTIFACT)
	{
		this.SubType = (int)inType;
		this.CanBeEquipped = false;
		// Subtypes with no case here, ANCIENT_SCULPTURE_6 among them, keep whatever description
		// and price the base constructor left and get neither flag.
		switch (inType)
		{
		// Intact sculptures are priced at 2000 and broken ones at 400. All five sculpture cases
		// set ImportantItem, while the crowns and the scrap set no flag.
		case EArtifactType.ANCIENT_SCULPTURE_1:
			this.Desc = "A sandstone statuette from an extinct civilization. It bears the likeness of a sacred creature.";
			this.m_MarketPrice = 2000;
			this.ImportantItem = true;
			break;
		case EArtifactType.ANCIENT_SCULPTURE_2:
			this.Desc = "A broken sandstone statuette from an extinct civilization. It bears the likeness of a sacred creature.";
			this.m_MarketPrice = 400;
			this.ImportantItem = true;
			break;
		case EArtifactType.ANCIENT_SCULPTURE_3:
			this.Desc = "An artifact from an extinct civilization. It has a strange symbol carved on its surface.";
			this.m_MarketPrice = 2000;
			this.ImportantItem = true;
			break;
		case EArtifactType.ANCIENT_SCULPTURE_4:
			this.Desc = "A broken artifact from an extinct civilization. It has a strange symbol carved on its surface.";
			this.m_MarketPrice = 400;
			this.ImportantItem = true;
			break;
		case EArtifactType.ANCIENT_SCULPTURE_5:
			this.Desc = "A strange object from a long forgotten culture. The markings seem to glow.";
			this.m_MarketPrice = 400;
			this.ImportantItem = true;
			break;
		// This is the only subtype marked Contraband, and it is not also marked ImportantItem.
		case EArtifactType.BORTHIX_CRYSTAL:
			this.Desc = "A crystal used in the production of the drug sundust. It is illegal to have this substance in your possession.";
			this.m_MarketPrice = 3000;
			this.Contraband = true;
			break;
		case EArtifactType.SMALL_CROWN:
			this.Desc = "An extremely old coronet from an extinct civilization. Simple in its design.";
			this.m_MarketPrice = 500;
			break;
		case EArtifactType.MEDIUM_CROWN:
			this.Desc = "An extremely old coronet from an extinct civilization.";
			this.m_MarketPrice = 1000;
			break;
		case EArtifactType.LARGE_CROWN:
			this.Desc = "An extremely old coronet from an extinct civilization. It must have belonged to an individual of great importance.";
			this.m_MarketPrice = 5000;
			break;
		// The four scrap entries and the old battery all share the floor price of 100.
		case EArtifactType.WEATHERED_OBJECT:
			this.Desc = "Unrecognizable fragment of a larger object. It has been worn down by harsh weather for a long time.";
			this.m_MarketPrice = 100;
			break;
		case EArtifactType.JUNK_METAL:
			this.Desc = "Useless debris that is beyond repurposing. It won’t fetch much of a price.";
			this.m_MarketPrice = 100;
			break;
		case EArtifactType.DISCARDED_SCRAP:
			this.Desc = "Thrown away long ago, this scrap remained undisturbed for many years until you picked it up.";
			this.m_MarketPrice = 100;
			break;
		case EArtifactType.DEFORMED_METAL_PIECE:
			this.Desc = "Metal scrap that has been badly bent out of shape.";
			this.m_MarketPrice = 100;
			break;
		case EArtifactType.OLD_BATTERY:
			this.Desc = "An old battery produced by the W.D. Corporation. Might still have some power in it, but it’s unlikely.";
			this.m_MarketPrice = 100;
			break;
		}
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		// The cast recovers the enum stored by the constructor. skipLocalization is passed
		// unchanged to every lookup.
		switch ((EArtifactType)this.SubType)
		{
		case EArtifactType.ANCIENT_SCULPTURE_1:
			return PLLocalize.Localize("Ancient Statuette", skipLocalization);
		case EArtifactType.ANCIENT_SCULPTURE_2:
			return PLLocalize.Localize("Broken Ancient Statuette", skipLocalization);
		case EArtifactType.ANCIENT_SCULPTURE_3:
			return PLLocalize.Localize("Ancient Sculpture", skipLocalization);
		case EArtifactType.ANCIENT_SCULPTURE_4:
			return PLLocalize.Localize("Broken Ancient Sculpture", skipLocalization);
		case EArtifactType.ANCIENT_SCULPTURE_5:
			return PLLocalize.Localize("Dark Artifact", skipLocalization);
		// This subtype has a name here although the constructor and GetVisualPrefab have no case
		// for it.
		case EArtifactType.ANCIENT_SCULPTURE_6:
			return PLLocalize.Localize("Ancient Sculpture 6", skipLocalization);
		case EArtifactType.BORTHIX_CRYSTAL:
			return PLLocalize.Localize("Borthix Crystal", skipLocalization);
		case EArtifactType.SMALL_CROWN:
			return PLLocalize.Localize("Simple Coronet", skipLocalization);
		case EArtifactType.MEDIUM_CROWN:
			return PLLocalize.Localize("Ancient Coronet", skipLocalization);
		case EArtifactType.LARGE_CROWN:
			return PLLocalize.Localize("Regal Coronet", skipLocalization);
		case EArtifactType.WEATHERED_OBJECT:
			return PLLocalize.Localize("Weathered Object", skipLocalization);
		case EArtifactType.JUNK_METAL:
			return PLLocalize.Localize("Junk Metal", skipLocalization);
		case EArtifactType.DISCARDED_SCRAP:
			return PLLocalize.Localize("Discarded Scrap", skipLocalization);
		case EArtifactType.DEFORMED_METAL_PIECE:
			return PLLocalize.Localize("Deformed Metal Piece", skipLocalization);
		case EArtifactType.OLD_BATTERY:
			return PLLocalize.Localize("Old Battery", skipLocalization);
		// Any value outside the listed cases yields an empty name rather than an exception.
		default:
			return "";
		}
	}

	public override string GetTypeString()
	{
		return "Artifact";
	}

	public override GameObject GetVisualPrefab()
	{
		// Prefab indices run from 0 to 13 in the order of the cases below. ArtifactPrefabs must
		// therefore hold at least 14 entries in that order, and reordering the array changes which
		// model each artifact shows.
		switch ((EArtifactType)this.SubType)
		{
		case EArtifactType.ANCIENT_SCULPTURE_1:
			return PLGlobal.Instance.ArtifactPrefabs[0];
		case EArtifactType.ANCIENT_SCULPTURE_2:
			return PLGlobal.Instance.ArtifactPrefabs[1];
		case EArtifactType.ANCIENT_SCULPTURE_3:
			return PLGlobal.Instance.ArtifactPrefabs[2];
		case EArtifactType.ANCIENT_SCULPTURE_4:
			return PLGlobal.Instance.ArtifactPrefabs[3];
		case EArtifactType.ANCIENT_SCULPTURE_5:
			return PLGlobal.Instance.ArtifactPrefabs[4];
		case EArtifactType.BORTHIX_CRYSTAL:
			return PLGlobal.Instance.ArtifactPrefabs[5];
		case EArtifactType.SMALL_CROWN:
			return PLGlobal.Instance.ArtifactPrefabs[6];
		case EArtifactType.MEDIUM_CROWN:
			return PLGlobal.Instance.ArtifactPrefabs[7];
		case EArtifactType.LARGE_CROWN:
			return PLGlobal.Instance.ArtifactPrefabs[8];
		case EArtifactType.WEATHERED_OBJECT:
			return PLGlobal.Instance.ArtifactPrefabs[9];
		case EArtifactType.JUNK_METAL:
			return PLGlobal.Instance.ArtifactPrefabs[10];
		case EArtifactType.DISCARDED_SCRAP:
			return PLGlobal.Instance.ArtifactPrefabs[11];
		case EArtifactType.DEFORMED_METAL_PIECE:
			return PLGlobal.Instance.ArtifactPrefabs[12];
		case EArtifactType.OLD_BATTERY:
			return PLGlobal.Instance.ArtifactPrefabs[13];
		// Unlisted subtypes, ANCIENT_SCULPTURE_6 included, use the base item's prefab instead of
		// indexing the array.
		default:
			return base.GetVisualPrefab();
		}
	}

	/// <summary>
	/// Artifacts add no actions of their own, so every action string goes to the base item.
	/// </summary>
	public override bool OnAction(string inAction)
	{
		return base.OnAction(inAction);
	}

	private bool HasBeenSold;
}
