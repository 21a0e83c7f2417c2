/*
 * Distress signal ship component: fixed price 500, with name and text chosen by signal type.
 */
using UnityEngine;

public class PLDistressSignal : PLShipComponent
{
	public PLDistressSignal(EDistressSignalType inType, int inLevel = 0) : base(ESlotType.E_COMP_DISTRESS_SIGNAL)
	{
		this.SubType = (int)inType;
		this.Level = inLevel;
		this.m_MarketPrice = 500;
		this.CargoVisualPrefabID = 20;
		// Types other than WD and CIVILIAN, including unknown values, become the Colonial Union
		// signal.
		switch (inType)
		{
		case EDistressSignalType.WD:
			this.Name = "W.D. Distress Signal";
			this.Desc = "Broadcasts a distress call on W.D. Corporation channels. It may attract W.D. vessels to your sector.";
			break;
		case EDistressSignalType.CIVILIAN:
			this.Name = "Civilian Distress Signal";
			this.Desc = "Broadcasts a distress call on civilian channels. It may attract civilian ships, such as fuel traders, to your sector.";
			break;
		default:
			this.Name = "Colonial Union Distress Signal";
			this.Desc = "Broadcasts a distress call on Colonial Union channels. It may attract Colonial Union vessels to your sector.";
			break;
		}
	}

	/// <summary>
	/// SubTypeData is not used; only type and level are kept.
	/// </summary>
	public static PLShipComponent CreateDistressSignalFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLDistressSignal((EDistressSignalType)inSubType, inLevel);
	}
}
