/*
 * Lets a player take and release control of the ship's helm. Update shows a prompt near
 * ActivationPoint and sends control requests to the master client: the local player ID to take
 * control, and -1 to release it. Activate and DeActivate switch the pawn, camera and ship control
 * in and out of piloting.
 */
using UnityEngine;

public class PLPilotingSystem : PLMainSystem
{
	public Transform ActivationPoint;

	protected override void Start()
	{
		base.Start();
		MyType = ESystemType.E_PILOTING_SYS;
	}

	public override void Activate(PLPawn inPawn, PLShipInfoBase inShip = null)
	{
		// The target ship defaults to the pawn's current ship, and a non-null inShip replaces it.
		PLShipInfoBase pLShipInfoBase = inPawn.CurrentShip;
		PLShipInfo pLShipInfo = inPawn.CurrentShip;
		if ((bool)inShip)
		{
			pLShipInfoBase = inShip;
			pLShipInfo = inShip as PLShipInfo;
		}
		// Piloting is refused when there is no ship, or when a full PLShipInfo has startup switch
		// 0 off.
		if (!pLShipInfoBase || ((bool)pLShipInfo && !pLShipInfo.StartupSwitchBoard.GetLateStatus(0)))
		{
			return;
		}
		if ((bool)pLShipInfoBase)
		{
			inPawn.MyController.IsControllingShip = true;
			if ((bool)PLAcademy.Instance && (bool)pLShipInfo)
			{
				// The exterior is shown only when a PLAcademy instance exists.
				pLShipInfo.ShowExterior();
			}
			if ((bool)PLCameraSystem.Instance)
			{
				PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_Pilot(pLShipInfoBase));
			}
			// Assumes the ship's Exterior carries a PLShipControl component, since its result is
			// used without a check.
			pLShipInfoBase.Exterior.GetComponent<PLShipControl>().ControlEnabled = true;
			PLMusic.PostEvent("play_player_action_pilot_enter", inPawn.gameObject);
		}
	}

	public override void DeActivate(PLPawn inPawn, PLShipInfoBase inShip = null)
	{
		PLShipInfoBase pLShipInfoBase = inPawn.CurrentShip;
		if ((bool)inShip)
		{
			pLShipInfoBase = inShip;
		}
		if ((bool)pLShipInfoBase)
		{
			inPawn.MyController.IsControllingShip = false;
			if ((bool)PLCameraSystem.Instance)
			{
				PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_LocalPawn());
			}
			pLShipInfoBase.Exterior.GetComponent<PLShipControl>().ControlEnabled = false;
			PLMusic.PostEvent("play_player_action_pilot_exit", inPawn.gameObject);
		}
	}

	private void Update()
	{
		if (!PLServer.Instance)
		{
			return;
		}
		PLShipInfo pLShipInfo = MyShipInfo as PLShipInfo;
		bool buttonDown = PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate);
		// The prompt needs the local pawn on this ship, or an academy ship while XR is disabled.
		if ((bool)PLNetworkManager.Instance.MyLocalPawn && (bool)MyShipInfo && (bool)pLShipInfo && (bool)ActivationPoint && ((MyShipInfo.ShipTypeID == EShipType.E_ACADEMY && !PLSteamVR_AllPlatforms.XRSettingsenabled) || PLNetworkManager.Instance.MyLocalPawn.CurrentShip == MyShipInfo))
		{
			PLPlayer pLPlayer = PLServer.Instance.GetPlayerFromPlayerID(MyShipInfo.GetCurrentShipControllerPlayerID());
			// The station is free when there is no controller or the controller is a bot. The
			// local pawn must also be within 2.2 units of ActivationPoint.
			if ((!pLPlayer || pLPlayer.IsBot) && Vector3.Magnitude(PLNetworkManager.Instance.MyLocalPawn._transform.position - ActivationPoint.position) < 2.2f)
			{
				PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("Pilot the ship", false), "", "activate_station");
				if (buttonDown && !PLNetworkManager.Instance.IsTyping)
				{
					// Consumes the press so the release check below cannot read it in the same
					// frame. On the master, control may already be granted inside this call.
					buttonDown = false;
					if (PhotonNetwork.isMasterClient)
					{
						// The master applies the request directly, while other clients send it to
						// the master as an RPC.
						MyShipInfo.RequestShipControl((int)PLNetworkManager.Instance.LocalPlayerID);
					}
					else
					{
						MyShipInfo.photonView.RPC("RequestShipControl", PhotonTargets.MasterClient, (int)PLNetworkManager.Instance.LocalPlayerID);
					}
				}
			}
		}
		// The current controller releases the helm by pressing activate, or automatically once
		// startup switch 0 is off.
		if ((bool)MyShipInfo && MyShipInfo.GetCurrentShipControllerPlayerID() == (int)PLNetworkManager.Instance.LocalPlayerID && ((buttonDown && !PLNetworkManager.Instance.IsTyping) || ((bool)pLShipInfo && (bool)pLShipInfo.StartupSwitchBoard && !pLShipInfo.StartupSwitchBoard.GetLateStatus(0))))
		{
			buttonDown = false;
			if (PhotonNetwork.isMasterClient)
			{
				MyShipInfo.RequestShipControl(-1);
			}
			else
			{
				MyShipInfo.photonView.RPC("RequestShipControl", PhotonTargets.MasterClient, -1);
			}
		}
	}
}
