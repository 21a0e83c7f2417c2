/// <summary>
/// Heavier main-turret version of the plasma turret. The constructor overrides the base stats,
/// scales the damage of both modes by 1.8 and then reapplies the current mode. Auto-aim tracking is
/// on only for bot-controlled turrets or drone ships, and each shot pushes the ship backwards.
/// </summary>
public class PLAbyssMegaTurret : PLAbyssTurret
{
	public PLAbyssMegaTurret(int inLevel = 0)
		: base(inLevel)
	{
		Name = "URV Heavy Turret";
		Desc = "Larger and more powerful version of the URV Turret";
		HeatGeneratedOnFire = 0.24f;
		m_MaxPowerUsage_Watts = 12000f;
		m_ProjSpeed = 100f;
		SubType = 7;
		m_MarketPrice = 11600;
		CargoVisualPrefabID = 5;
		m_SlotType = ESlotType.E_COMP_MAINTURRET;
		m_KickbackForceMultiplier = 0.2f;
		m_IconTexture = (UnityEngine.Texture2D)UnityEngine.Resources.Load("Icons/8_Weapons");
		OnFire_CameraShakeAmt = 0.2f;
		m_AutoAimMinDotPrd = 0.99f;
		AutoAimEnabled = true;
		IsMainTurret = true;
		HasTrackingMissileCapability = true;
		HasPulseLaser = false;
		// The base constructor has already run TickFiringMode, so the call below is needed to copy
		// the scaled values into m_Damage: Normal goes from 460 to 828 and Fast from 70 to 126.
		damage_Fast *= 1.8f;
		damage_Normal *= 1.8f;
		TickFiringMode();
	}

	protected override bool AutoAimTrackingIsEnabled()
	{
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID));
		bool flag = false;
		if (playerFromPlayerID != null && playerFromPlayerID.IsBot)
		{
			flag = true;
		}
		return flag || ShipStats.Ship.IsDrone;
	}

	public override void Fire(int inProjID, UnityEngine.Vector3 dir)
	{
		base.Fire(inProjID, dir);
		if (TurretInstance != null)
		{
			// The impulse points opposite the firing direction and acts at the turret's position:
			// 1200 × 0.2 gives 240 per unit of dir.
			ShipStats.Ship.Exterior.GetComponent<UnityEngine.Rigidbody>().AddForceAtPosition(-1200f * dir * m_KickbackForceMultiplier, TurretInstance.transform.position, UnityEngine.ForceMode.Impulse);
		}
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/AbyssMegaTurret";
	}
}
