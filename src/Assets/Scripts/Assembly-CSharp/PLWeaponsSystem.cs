/*
 * Handles nuke arming and turret stations for the local player. Update arms the nuke at 0.2 per
 * second, so it is fully armed after 5 seconds. It also frees turret seats whose controller is no
 * longer among the server's players. It releases turrets the local player controls when asked or
 * when they become unusable. Otherwise it finds the nearest usable station, prompts for it, and
 * requests control on activate. CheckTurretTransform picks that station and writes the prompt
 * text. Control changes are applied locally and, on non-master clients, also sent to the master by
 * RPC.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLWeaponsSystem : PLMainSystem
{
	public float NukeArmingFactor;

	public bool IsArmingNuke;

	public Transform[] RegularTurretStationTransforms;

	public Transform MainTurretStationTransform;

	/// <summary>
	/// Holds the nearest free turret found this frame, or null.
	/// </summary>
	private PLTurret ActivatableTurret;

	/// <summary>
	/// A squared distance, reset to 3 each frame (about 1.73 units) and lowered as closer stations
	/// are found.
	/// </summary>
	private float ClosestTurretSqDist;

	public string TurretActivateStringToDraw;

	public string TurretActivateStringToDraw_InputAction;

	private int weaponIDCounter;

	protected override void Start()
	{
		base.Start();
		IsArmingNuke = false;
		NukeArmingFactor = 0f;
		m_SystemID = 1;
		MyType = ESystemType.E_WEAPONS_SYS;
	}

	protected override void Update()
	{
		base.Update();
		if (IsArmingNuke)
		{
			NukeArmingFactor += Time.deltaTime * 0.2f;
			if (NukeArmingFactor >= 1f)
			{
				NukeArmingFactor = 1f;
				IsArmingNuke = false;
			}
		}
		if ((bool)PLServer.Instance && (bool)MyShipInfo)
		{
			// A seat held by a player ID that matches no entry in AllPlayers is set back to -1,
			// which frees it.
			for (int i = 0; i < MyShipInfo.GetCurrentTurretControllerMaxTurretIndex(); i++)
			{
				int currentTurretControllerPlayerID = MyShipInfo.GetCurrentTurretControllerPlayerID(i);
				if (currentTurretControllerPlayerID == -1)
				{
					continue;
				}
				bool flag = false;
				foreach (PLPlayer allPlayer in PLServer.Instance.AllPlayers)
				{
					if ((bool)allPlayer && allPlayer.GetPlayerID() == currentTurretControllerPlayerID)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					MyShipInfo.SetTurretControllerID(i, -1);
				}
			}
		}
		// Draws the text left by the previous frame's search. The strings are cleared next and
		// filled again further down, so each prompt shows one frame later.
		if (TurretActivateStringToDraw != "" && PLCameraSystem.Instance.GetModeString() == "LocalPawn")
		{
			PLGlobal.Instance.SetBottomInfo("", TurretActivateStringToDraw, "", TurretActivateStringToDraw_InputAction);
		}
		PLShipInfo pLShipInfo = MyShipInfo as PLShipInfo;
		TurretActivateStringToDraw = "";
		TurretActivateStringToDraw_InputAction = "";
		if (!MyShipInfo || !pLShipInfo || !PLNetworkManager.Instance.MyLocalPawn)
		{
			return;
		}
		List<PLShipComponent> list = MyShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_TURRET, false);
		list.AddRange(MyShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_MAINTURRET, false));
		bool flag2 = false;
		bool flag3 = false;
		try
		{
			// Iterates over a copy of the list. Any exception is logged, and the flags keep
			// whatever values they had reached.
			foreach (PLShipComponent item in list.ToArray())
			{
				PLTurret pLTurret = item as PLTurret;
				if (pLTurret == null || MyShipInfo.GetCurrentTurretControllerPlayerID(pLTurret.TurretID) != (int)PLNetworkManager.Instance.LocalPlayerID)
				{
					continue;
				}
				// Releases a turret the local player controls when activate is pressed outside
				// chat. It also releases it when the startup switchboard is missing or switch 0 is
				// off, or when the turret is no longer equipped.
				if ((PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate) && !PLNetworkManager.Instance.IsTyping) || pLShipInfo.StartupSwitchBoard == null || !pLShipInfo.StartupSwitchBoard.GetLateStatus(0) || !pLTurret.IsEquipped)
				{
					if (MyShipInfo.GetTurretAtID(pLTurret.TurretID) != null)
					{
						if (!PhotonNetwork.isMasterClient)
						{
							MyShipInfo.photonView.RPC("RequestTurretControl", PhotonTargets.MasterClient, pLTurret.TurretID, -1);
						}
						// The request is also applied locally with a change time recorded, whether
						// or not the RPC was sent.
						MyShipInfo.SetLocalRequestedChangeTime_Turret(pLTurret.TurretID);
						MyShipInfo.RequestTurretControl(pLTurret.TurretID, -1);
						flag2 = true;
					}
				}
				// Set for every turret the local player controls, so a player holding any turret
				// is never offered another one.
				flag3 = true;
			}
		}
		catch
		{
			Debug.Log("PLWeaponsSystem exception!");
		}
		// Searches for a new station only when the local player neither controls nor has just
		// released a turret.
		if (!flag2 && !flag3)
		{
			ClosestTurretSqDist = 3f;
			ActivatableTurret = null;
			if ((bool)MainTurretStationTransform)
			{
				// The main turret is checked first. Regular stations are scanned only if the main
				// one was not selectable.
				CheckTurretTransform(MainTurretStationTransform, MyShipInfo.MyStats.GetMainTurret());
			}
			if (ActivatableTurret == null)
			{
				int num = 0;
				Transform[] regularTurretStationTransforms = RegularTurretStationTransforms;
				// Station transform i is paired with regular turret index i.
				foreach (Transform transform in regularTurretStationTransforms)
				{
					PLTurret regularTurretAtIndex = MyShipInfo.MyStats.GetRegularTurretAtIndex(num);
					CheckTurretTransform(transform, regularTurretAtIndex);
					num++;
				}
			}
			if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate) && ActivatableTurret != null)
			{
				if (!PhotonNetwork.isMasterClient)
				{
					MyShipInfo.photonView.RPC("RequestTurretControl", PhotonTargets.MasterClient, ActivatableTurret.TurretID, (int)PLNetworkManager.Instance.LocalPlayerID);
				}
				MyShipInfo.SetLocalRequestedChangeTime_Turret(ActivatableTurret.TurretID);
				MyShipInfo.RequestTurretControl(ActivatableTurret.TurretID, (int)PLNetworkManager.Instance.LocalPlayerID);
			}
		}
	}

	private void CheckTurretTransform(Transform tap, PLTurret inTurret)
	{
		// Returns without changing anything when the turret, local pawn or station transform is
		// missing.
		if (inTurret == null || !PLNetworkManager.Instance.MyLocalPawn || !tap)
		{
			return;
		}
		float num = Vector3.SqrMagnitude(PLNetworkManager.Instance.MyLocalPawn._transform.position - tap.position);
		// Only a station closer than the best found so far can change the prompt.
		if (!(num < ClosestTurretSqDist))
		{
			return;
		}
		PLPlayer pLPlayer = PLServer.Instance.GetPlayerFromPlayerID(MyShipInfo.GetCurrentTurretControllerPlayerID(inTurret.TurretID));
		// A turret held by a human shows who is using it and is not selected. ClosestTurretSqDist
		// is left unchanged, so a later station that is farther but still in range can replace
		// this message.
		if ((bool)pLPlayer && !pLPlayer.IsBot)
		{
			int currentTurretControllerPlayerID = MyShipInfo.GetCurrentTurretControllerPlayerID(inTurret.TurretID);
			foreach (PLPlayer allPlayer in PLServer.Instance.AllPlayers)
			{
				if ((bool)allPlayer && allPlayer.GetPlayerID() == currentTurretControllerPlayerID)
				{
					TurretActivateStringToDraw = PLLocalize.Localize("in use by <", false) + PLReadableStringManager.Instance.GetFormattedResultFromInputString(allPlayer.GetPlayerName(false)) + ">";
					TurretActivateStringToDraw_InputAction = "";
				}
			}
			return;
		}
		// Talent slot 4 must be above 0 to use the main turret. Without it, a message is shown
		// instead of selecting the turret.
		if (MyShipInfo.MyStats.GetMainTurret() == inTurret && (int)PLNetworkManager.Instance.LocalPlayer.Talents[4] <= 0)
		{
			TurretActivateStringToDraw = PLLocalize.Localize("You need the <Advanced Operator> talent to use this station", false);
			TurretActivateStringToDraw_InputAction = "";
			return;
		}
		// Narrows the search radius to this station, so only nearer stations can replace the
		// choice.
		ClosestTurretSqDist = num;
		ActivatableTurret = inTurret;
		TurretActivateStringToDraw = PLLocalize.Localize("use <", false) + inTurret.Name + ">";
		TurretActivateStringToDraw_InputAction = "activate_station";
	}

	public void LaunchNuke()
	{
		_ = PLNetworkManager.Instance.MyLocalPawn.CurrentShip;
	}

	public int GetNewWeaponID()
	{
		// Returns the counter and then increments it, giving 0, 1, 2 and so on.
		return weaponIDCounter++;
	}
}
