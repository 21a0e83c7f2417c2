/// <summary>
/// Runs a drone that takes part in a race. Start gives it an ID from the server counter on the
/// master client. SetupShipStats adds three biohazard turrets unless RaceID is 1 or 2, then a
/// reactor and a sensor. ShipFinalCalculateStats halves turret cooling and multiplies EM detection
/// by 100. Update pins the alert level at 2 and the first four system power levels at 1. While the
/// race runs, it targets the leading ship from the race display; otherwise it clears the target and
/// all hostile ships.
/// </summary>
public class PLRacingLevelShipInfo : PLShipInfoBase
{
	public PLRace MyRace;

	protected override void Start()
	{
		base.Start();
		IsDrone = true;
		CanFireProbes = false;
		if ((bool)PhotonNetwork.isMasterClient)
		{
			SetShipID(PLServer.ServerSpaceTargetIDCounter++);
		}
	}

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 12);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		if ((bool)MyRace)
		{
			switch (MyRace.RaceID)
			{
			case 1:
			case 2:
				break;
			default:
				MyStats.AddShipComponent(new PLBioHazardTurret(GetChaosBoost()));
				MyStats.AddShipComponent(new PLBioHazardTurret(GetChaosBoost()));
				MyStats.AddShipComponent(new PLBioHazardTurret(GetChaosBoost()));
				break;
			}
		}
		MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_PF_ANTIMATTER_REACTOR, 8 + GetChaosBoost()));
		MyStats.AddShipComponent(new PLSensor_EM(5 + GetChaosBoost()));
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		PLShipStats pLShipStats = inStats;
		pLShipStats.TurretCoolingSpeedFactor = (float)pLShipStats.TurretCoolingSpeedFactor * 0.5f;
		inStats.EMDetection *= 100f;
	}

	public override void Update()
	{
		base.Update();
		AlertLevel = 2;
		SystemPowerLevels[0] = 1f;
		SystemPowerLevels[1] = 1f;
		SystemPowerLevels[2] = 1f;
		SystemPowerLevels[3] = 1f;
		if ((bool)MyRace && MyRace.InProgress)
		{
			if (MyRace.MyDisplay.OrderedShips.Count > 0)
			{
				TargetShip = MyRace.MyDisplay.OrderedShips[0];
				AddHostileShip(TargetShip);
			}
		}
		else
		{
			TargetShip = null;
			if (HostileShips.Count > 0)
			{
				HostileShips.Clear();
			}
		}
	}
}
