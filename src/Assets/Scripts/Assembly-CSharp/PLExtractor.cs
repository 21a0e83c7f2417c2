using UnityEngine;

public class PLExtractor : PLShipComponent
{
	public PLExtractor(EExtractorType inType, int inLevel = 0, int inSubTypeData = 0) : base(ESlotType.E_COMP_SALVAGE_SYSTEM)
	{
	}
}
