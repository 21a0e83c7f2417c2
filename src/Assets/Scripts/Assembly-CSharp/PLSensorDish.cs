/*
 * Sensor dish ship component; every type gets the same name, text and price.
 */
using UnityEngine;

public class PLSensorDish : PLShipComponent
{
	public PLSensorDish(ESensorDishType inType, int inLevel = 0) : base(ESlotType.E_COMP_SENSORDISH)
	{
		this.SubType = (int)inType;
		this.Level = inLevel;
		this.Name = "Sensor Dish";
		this.Desc = "A steerable long range sensor dish. The science officer can use it to scan distant objects.";
		this.m_MarketPrice = 1200;
		this.CargoVisualPrefabID = 21;
	}

	/// <summary>
	/// Only type and level are kept from the hash data.
	/// </summary>
	public static PLShipComponent CreateSensorDishFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLSensorDish((ESensorDishType)inSubType, inLevel);
	}
}
