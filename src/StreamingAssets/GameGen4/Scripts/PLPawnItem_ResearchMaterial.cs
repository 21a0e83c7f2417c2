/*
 * Represents a collectable research sample whose enum type sets its name, its description and how
 * many of six research categories it yields. The category ids 0–5 index ResearchResult, and two
 * static helpers turn them into display names. The right-hand stat line lists every category with
 * a positive count under the "Contains" label. The enum value is also stored as SubType and used
 * directly as the index into the research visual prefab array.
 */
using UnityEngine;

public class PLPawnItem_ResearchMaterial : PLPawnItem
{
  /// <summary>
  /// Holds a count per research category, indexed by the same ids 0–5 as GetResearchTypeString.
  /// Most samples put 1 in one or two slots, and the length of 6 must match the loop bound in
  /// GetStatLineRight.
  /// </summary>
  public int[] ResearchResult = new int[6];
  private bool HasBeenSold;

  public PLPawnItem_ResearchMaterial(EResearchMaterialType inType)
    : base(EPawnItemType.E_RESEARCH_MAT)
  {
    // The enum's integer value becomes SubType, which GetVisualPrefab uses as an array index. Enum
    // values and prefab order must therefore line up.
    this.SubType = (int) inType;
    this.CanBeEquipped = false;
    this.Weight = 0.4f;
    // Enum values without a case leave Name and Desc as the base constructor left them and every
    // count at 0, so the stat line comes out empty.
    switch (inType)
    {
      case EResearchMaterialType.SYLVASSI_STEMS:
        this.Name = "Sylvassi Stems";
        this.Desc = "Curling blue stems that look similar to motifs in Sylvassi art. Sylvassi stems are a highly adaptable species and can thrive in even the driest of climates.";
        this.ResearchResult[3] = 1;
        this.ResearchResult[0] = 1;
        break;
      case EResearchMaterialType.IU_03020:
        this.Name = "IU-03020";
        this.Desc = "A jagged blue crystal that appears to have red veins running through its core. IU-03020 is extremely rare to find and may have played a part in the sudden destruction of a warship in the past.";
        this.ResearchResult[5] = 1;
        break;
      case EResearchMaterialType.HG_77328:
        this.Name = "HG-77328";
        this.Desc = "A sharp, dark mineral that has glowing slivers in its surface. It feels hot to the touch.";
        this.ResearchResult[4] = 1;
        break;
      case EResearchMaterialType.BULBTOOTH:
        this.Name = "Bulbtooth";
        this.Desc = "A round bulb with a circling pattern of light blue spines. Its exterior is hard and almost rock-like, while its spines are sharp enough to cut through an exosuit if not careful.";
        this.ResearchResult[1] = 1;
        break;
      case EResearchMaterialType.SARGASTIA_TRIBULEN:
        this.Name = "Sargastia Tribulen";
        this.Desc = "Green, viscous substance that is believed to be the product of the complex decomposition of a certain plant. It is very nutrient-rich.";
        this.ResearchResult[0] = 1;
        break;
      case EResearchMaterialType.LL_09332:
        this.Name = "LL-09332";
        this.Desc = "A gritty, reddish substance with unknown origins. It has been banned from research at many laboratories due to its volatile properties.";
        this.ResearchResult[4] = 1;
        break;
      case EResearchMaterialType.GREYWRACK:
        this.Name = "Greywrack";
        this.Desc = "Pitch black sludge that is highly corrosive and can be difficult to remove. For centuries it has been widely considered the bane of ship hulls.";
        this.ResearchResult[1] = 1;
        break;
      case EResearchMaterialType.AC_88436:
        this.Name = "AC-88436";
        this.Desc = "A slippery goop that glows a bright purple color. Even in larger quantities, it seems to hardly weigh anything at all.";
        this.ResearchResult[2] = 1;
        break;
      case EResearchMaterialType.GRACILIA_FLORIS:
        this.Name = "Gracilia Floris";
        this.Desc = "Sharp seed-like grains suspended in a thick slime. Although difficult to find, it is highly valued by scientists in the study of biological resilience.";
        this.ResearchResult[1] = 1;
        break;
      case EResearchMaterialType.GAXIL_FILAMENTOSA:
        this.Name = "Gaxil Filamentosa";
        this.Desc = "A runny substance that seems to shimmer when held to a light. Upon closer examination, it contains hundreds of small, nearly transparent strands.";
        this.ResearchResult[0] = 1;
        this.ResearchResult[2] = 1;
        break;
      case EResearchMaterialType.BLUFF_STEM:
        this.Name = "Bluffstem";
        this.Desc = "Long tube-like plant cluster with wiry roots. It is sometimes difficult to collect as it has been known to periodically vanish from its location.";
        this.ResearchResult[2] = 1;
        break;
      case EResearchMaterialType.FENRASIL:
        this.Name = "Fenrasil";
        this.Desc = "A glowing red flower with a long stem. Researchers believe that in close proximities, fenrasil may communicate to adjacent plants through their hypersensitive tendrils.";
        this.ResearchResult[3] = 1;
        break;
      case EResearchMaterialType.CREEPING_LUNG:
        this.Name = "Creeping Lung";
        this.Desc = "A firm, almost lung-shaped plant material. It has a very long lifecycle that includes a bout of tremendous, rapid growth. Only in its early years is it considered to be manageable.";
        this.ResearchResult[2] = 1;
        break;
      case EResearchMaterialType.WAX_THORN:
        this.Name = "Waxthorn";
        this.Desc = "Pod with a thorn and strong suction at the bottom. It is suspected of excreting a poison when disturbed, but its reported effects have been inconsistent.";
        this.ResearchResult[4] = 1;
        break;
      case EResearchMaterialType.HOOKED_BRISTLEPOD:
        this.Name = "Hooked Bristlepod";
        this.Desc = "A rubbery pod surrounded by hearty leaves. The pod itself is covered in thin, sharp thorns and exudes a sweet fragrance.";
        this.ResearchResult[0] = 1;
        this.ResearchResult[1] = 1;
        break;
      case EResearchMaterialType.BH_00300:
        this.Name = "BH-00300";
        this.Desc = "A collection of transparent stems. They are barely visible to the naked eye and are somehow difficult to separate from the other stems in their cluster.";
        this.ResearchResult[4] = 1;
        break;
      case EResearchMaterialType.SD_10899:
        this.Name = "SD-10899";
        this.Desc = "A perfectly round sphere that flashes with light. It is presumed to encase some kind of energy, but very little else is known about it.";
        this.ResearchResult[5] = 1;
        break;
      case EResearchMaterialType.KILNSEED:
        this.Name = "Kilnseed";
        this.Desc = "A naturally forming pod that radiates intense heat. It has many unconventional applications.";
        this.ResearchResult[0] = 1;
        this.ResearchResult[1] = 1;
        break;
      case EResearchMaterialType.STRANGE_ORE:
        this.Name = "Strange Ore";
        this.Desc = "Piece of a strange ore. It emits a frequency that is inaudible to humans.";
        // This is the only count above 1. The stat line shows only which categories are present,
        // so the 2 does not appear there.
        this.ResearchResult[4] = 2;
        break;
    }
  }

  /// <summary>
  /// This label sits beside the category list built by GetStatLineRight.
  /// </summary>
  public override string GetStatLineLeft()
  {
    return PLLocalize.Localize("Contains", false);
  }

  /// <summary>
  /// Wraps each category name in a rich-text color tag. Ids outside 0–5 fall back to category 0
  /// instead of failing.
  /// </summary>
  public static string GetResearchTypeString(int inID)
  {
    switch (inID)
    {
      case 0:
        return "<color=#4493BD>Stamans</color>";
      case 1:
        return "<color=#977C4F>Aedificiates</color>";
      case 2:
        return "<color=#70A56E>Aevameres</color>";
      case 3:
        return "<color=#732968>Sensusites</color>";
      case 4:
        return "<color=#FFFFFF>Mutoumates</color>";
      case 5:
        // Category 5 pulses gray once per second: brightness = round(255 × (0.3 + frac(time) ×
        // 0.7)). At Time.time 10.5 this is 255 × 0.65 = 165.75, which rounds to 166, hex A6,
        // giving #A6A6A6. The value stays between about 76 and 255, so "X" always yields two hex
        // digits and the tripled string forms a six-digit color.
        int brightness = Mathf.RoundToInt(255f * (0.3f + Time.time % 1f * 0.7f));
        string hex = brightness.ToString("X");
        return "<color=#" + hex + hex + hex + ">Vortosites</color>";
      default:
        return "<color=#4493BD>Stamans</color>";
    }
  }

  /// <summary>
  /// Returns the same names without color tags and with the same fallback. Keep both switches in
  /// step whenever categories change.
  /// </summary>
  public static string GetResearchTypeString_NameOnly(int inID)
  {
    switch (inID)
    {
      case 0:
        return "Stamans";
      case 1:
        return "Aedificiates";
      case 2:
        return "Aevameres";
      case 3:
        return "Sensusites";
      case 4:
        return "Mutoumates";
      case 5:
        return "Vortosites";
      default:
        return "Stamans";
    }
  }

  /// <summary>
  /// Builds the list in id order, joining entries with a comma and a line break. For example,
  /// Kilnseed (slots 0 and 1) gives the Stamans tag, ",\n", then the Aedificiates tag. The result
  /// is an empty string if all counts are 0.
  /// </summary>
  public override string GetStatLineRight()
  {
    string result = "";
    for (int inID = 0; inID < 6; ++inID)
    {
      if (this.ResearchResult[inID] > 0)
      {
        if (result != "")
          result += ",\n";
        result += PLPawnItem_ResearchMaterial.GetResearchTypeString(inID);
      }
    }
    return result;
  }

  public override string GetItemName(bool skipLocalization = false)
  {
    // Name holds the English key set by the constructor, and it is localized on every call.
    return PLLocalize.Localize(this.Name, skipLocalization);
  }

  public override string GetTypeString()
  {
    return "Research Sample";
  }

  /// <summary>
  /// Indexes the array with SubType directly, with no default fallback, so SubType must be a valid
  /// index.
  /// </summary>
  public override GameObject GetVisualPrefab()
  {
    return PLGlobal.Instance.ResearchMaterialsVisualPrefabs[this.SubType];
  }

  public override bool OnAction(string inAction)
  {
    return base.OnAction(inAction);
  }
}
