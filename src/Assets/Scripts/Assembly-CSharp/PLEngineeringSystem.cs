/*
 * Manages warp charging and engine-room fire risk for the ship. Update adds 0.1 per second to
 * WarpChargeLevel while charging, so 0 to full takes 10 seconds. It clamps the level to 0..1 and
 * calls EndWarpCharging once the level reaches 1. FixedUpdate may start a fire on the master
 * client. Activate takes 0.5 off current shields.
 */
using UnityEngine;

public class PLEngineeringSystem : PLMainSystem
{
	protected override void Start()
	{
		base.Start();
		m_SystemID = 0;
	}

	public override void Activate(PLPawn inPawn, PLShipInfoBase inShip = null)
	{
		MyShipInfo.MyStats.ShieldsCurrent -= 0.5f;
	}

	protected override void Update()
	{
		base.Update();
		if (MyShipInfo != null)
		{
			if (MyShipInfo.MyStats.IsWarpCharging)
			{
				MyShipInfo.MyStats.WarpChargeLevel += Time.deltaTime * 0.1f;
			}
			MyShipInfo.MyStats.WarpChargeLevel = Mathf.Clamp01(MyShipInfo.MyStats.WarpChargeLevel);
			if (MyShipInfo.MyStats.WarpChargeLevel == 1f && MyShipInfo.MyStats.IsWarpCharging)
			{
				EndWarpCharging();
			}
		}
	}

	private void FixedUpdate()
	{
		// Random.Range on ints excludes its maximum, so this is a 1 in 120000 chance per fixed
		// step. It only passes when oxygen remains, the reactor is above 95% of its maximum
		// temperature, and no fire is present.
		if (Random.Range(0, 120000) == 12 && !(MyShipInfo == null) && MyShipInfo.MyStats != null && MyShipInfo.MyStats.OxygenLevel > 0f && MyShipInfo.MyStats.ReactorTempCurrent / MyShipInfo.MyStats.ReactorTempMax > 0.95f && MyFire == null && (bool)MyInstance && !OnFire && PhotonNetwork.isMasterClient)
		{
			PLServer.Instance.CreateFireAtSystem(this, false);
		}
	}

	public void StartWarpCharging()
	{
	}

	public void EndWarpCharging()
	{
	}
}
