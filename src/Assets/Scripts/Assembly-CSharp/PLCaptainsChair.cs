/*
 * Captain's chair ship component. The constructor fixes name, text and price per chair type. Tick
 * spawns one visual prefab under the ship's chair pivot once the chair is equipped, and Unequip
 * destroys it. CreateRandom and CreateCaptainsChairFromHash are factories feeding the same
 * constructor.
 */
using UnityEngine;

public class PLCaptainsChair : PLShipComponent
{
	public PLCaptainsChairInstance MyInstance;

	public PLCaptainsChair(ECaptainsChairType inType, int inLevel = 0, int inSubTypeData = 0) : base(ESlotType.E_COMP_CAPTAINS_CHAIR)
	{
		this.SubType = (int)inType;
		this.Level = inLevel;
		this.SubTypeData = (short)inSubTypeData;
		this.CargoVisualPrefabID = 19;
		// Any type other than the two named cases, including out-of-range values, becomes the
		// classic colonial chair priced at 1000.
		switch (inType)
		{
		case ECaptainsChairType.E_COLONIAL_MODERN:
			this.Name = "Modern Colonial Captain's Chair";
			this.Desc = "A modern take on the Colonial Union captain's chair.";
			this.m_MarketPrice = 1500;
			break;
		case ECaptainsChairType.E_WD_CLASSIC:
			this.Name = "W.D. Captain's Chair";
			this.Desc = "The standard captain's chair of W.D. Corporation vessels.";
			this.m_MarketPrice = 1200;
			break;
		default:
			this.Name = "Classic Colonial Captain's Chair";
			this.Desc = "The classic captain's chair found on Colonial Union vessels.";
			this.m_MarketPrice = 1000;
			break;
		}
	}

	public override void Tick()
	{
		base.Tick();
		// The MyInstance check keeps the prefab from being spawned again on later ticks; preview
		// stats never spawn visuals.
		if (this.ShipStats == null || this.ShipStats.isPreview || this.MyInstance != null || !this.IsEquipped)
		{
			return;
		}
		PLShipInfo ship = this.ShipStats.Ship as PLShipInfo;
		if (ship != null && ship.CaptainsChairPivot != null)
		{
			// The prefab path ends in the numeric SubType, so each chair type needs a prefab named
			// CaptainsChair_ followed by its number.
			this.MyInstance = (Object.Instantiate((GameObject)Resources.Load("NetworkPrefabs/Component_Prefabs/CaptainsChair_" + this.SubType.ToString(), typeof(GameObject))) as GameObject).GetComponent<PLCaptainsChairInstance>();
			this.MyInstance.transform.SetParent(ship.CaptainsChairPivot, false);
			this.MyInstance.transform.localPosition = Vector3.zero;
			this.MyInstance.transform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Destroying the instance and clearing the reference lets Tick spawn a fresh one if the chair
	/// is equipped again.
	/// </summary>
	public override void Unequip()
	{
		base.Unequip();
		if (this.MyInstance != null)
		{
			Object.Destroy(this.MyInstance.gameObject);
			this.MyInstance = null;
		}
	}

	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		// For a draw of 0.5 and rarity 2, the level is round(0.25 * 2.7) = 1; draws near 1 reach
		// round(2.7) = 3.
		return new PLCaptainsChair((ECaptainsChairType)(plrand.Next() % (int)ECaptainsChairType.E_MAX), Mathf.RoundToInt(Mathf.Pow((float)plrand.NextDouble(), inRarity) * 2.7f), 0);
	}

	public static PLShipComponent CreateCaptainsChairFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLCaptainsChair((ECaptainsChairType)inSubType, inLevel, inSubTypeData);
	}
}
