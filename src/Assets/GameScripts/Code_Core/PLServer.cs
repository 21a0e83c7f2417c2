/*
 * Applies incoming network traffic for a Photon session to the local scene: methods marked PunRPC
 * are called remotely, and the Handle* methods unpack Hashtables whose values sit under byte keys
 * 0, 1, 2 and so on. Most movement and turret handlers share a rule: each message carries a stamp,
 * and per-ID dictionaries keep the last stamp accepted, so stale or repeated updates are dropped.
 * LastPawnUpdateRecieveTime is keyed by CombatTargetID and shared by the ground turret, pawn, pawn
 * base, investigator and combat target handlers, so their stamps compete for the same key. Objects
 * are found by ID through the PLEncounterManager and PLGameStatic singletons, and a message whose
 * target isn't found is dropped. Several virus RPCs start coroutines that poll until the ship or
 * virus they name exists locally, then copy timing values onto it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public partial class PLServer : PLServerBase
{
	/// <summary>
	/// Spawns the explosion prefab chosen by ShipExplosionID, plays a sound chosen from the same
	/// ID, scatters hull-hit debris scaled by the quality setting, and counts the kill if the ship
	/// wasn't the player's.
	/// </summary>
	[PunRPC]
	public void ClientCreateShipExplosion(Vector3 pos, Quaternion rot, int ShipExplosionID, bool isPlayerShip)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.ShipExplosions[ShipExplosionID], pos, rot);
		// The prefab's x scale alone sets a uniform scale. An x of 5 gives 5 * 0.2 = 1 on every
		// axis, whatever the prefab's y and z were.
		gameObject.transform.localScale = Vector3.one * gameObject.transform.localScale.x * 0.2f;
		// Sound ranges: 0 has its own event, 17 to 19 share one, 20 has another, and every other
		// ID uses the generic explosion event.
		if (ShipExplosionID == 0)
		{
			PLMusic.PostEvent("play_ship_intrepid_external_destroyed", gameObject);
		}
		else if (ShipExplosionID >= 17 && ShipExplosionID <= 19)
		{
			PLMusic.PostEvent("play_abyss_ship_explosion", gameObject);
		}
		else if (ShipExplosionID == 20)
		{
			PLMusic.PostEvent("play_abyss_boss_ship_explosion", gameObject);
		}
		else
		{
			PLMusic.PostEvent("play_ship_enemy_smallsecuritydrone_explode", gameObject);
		}
		// The QualityLevel option is read as an integer and sets the debris count to ten per
		// level. Level 3 spawns 30 pieces, and level 0 spawns none.
		int stringValueAsInt = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel");
		string text = "HullHit";
		// When a PLAbyssShipInfo instance exists, a different debris resource is loaded.
		if (PLAbyssShipInfo.Instance != null)
		{
			text = "AbyssHullHit";
		}
		for (int i = 0; i < stringValueAsInt * 10; i++)
		{
			Quaternion quaternion = Quaternion.LookRotation(UnityEngine.Random.onUnitSphere);
			// Each piece faces a random direction from Random.onUnitSphere and is scaled to 12 on
			// every axis.
			UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>(text), pos, quaternion).transform.localScale = Vector3.one * 12f;
		}
		if (!isPlayerShip)
		{
			PLNetworkManager.Instance.NumEnemiesDestroyed++;
		}
	}

	/// <summary>
	/// Byte keys 0 to 7 hold the player ID, then head, left-hand and right-hand positions, then the
	/// same three rotations, then an int passed through to VRNetUpdate. A missing key or a wrong
	/// type throws when it is unboxed. An unknown player ID is ignored.
	/// </summary>
	public void HandleVRHandPositionUpdate(Hashtable inData)
	{
		int inPlayerID = (int)inData[(byte)0];
		Vector3 inLocalHeadPos = (Vector3)inData[(byte)1];
		Vector3 inLocalLeftHandPos = (Vector3)inData[(byte)2];
		Vector3 inLocalRightHandPos = (Vector3)inData[(byte)3];
		Quaternion inLocalHeadRot = (Quaternion)inData[(byte)4];
		Quaternion inLocalLeftHandRot = (Quaternion)inData[(byte)5];
		Quaternion inLocalRightHandRot = (Quaternion)inData[(byte)6];
		int num = (int)inData[(byte)7];
		PLPawn pawnOfID = PLGameStatic.Instance.GetPawnOfID(inPlayerID);
		if (pawnOfID != null)
		{
			pawnOfID.VRNetUpdate(inLocalHeadPos, inLocalLeftHandPos, inLocalRightHandPos, inLocalHeadRot, inLocalLeftHandRot, inLocalRightHandRot, num);
		}
	}

	/// <summary>
	/// Sets the matching screen's PlayerControlAlpha to the received value.
	/// HandleScreenCaptureUpdate adds its value instead.
	/// </summary>
	public void HandleScreenCaptureUpdateAbsolute(Hashtable inData)
	{
		int inShipID = (int)inData[(byte)0];
		int num = (int)inData[(byte)1];
		float num2 = (float)inData[(byte)2];
		int num3 = (int)inData[(byte)3];
		PLShipInfo plshipInfo = null;
		// The "as" cast makes any ship that isn't a PLShipInfo come out null, so the message is
		// ignored.
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
		if (plshipInfo != null && plshipInfo.MyScreenBase != null)
		{
			foreach (PLUIScreen plscreenBase in plshipInfo.MyScreenBase.AllScreens)
			{
				// Cloned screens are skipped. Only the first original screen with this ScreenID
				// gets the value, and then the method returns.
				if (plscreenBase != null && !plscreenBase.IsClonedScreen && plscreenBase.ScreenID == num)
				{
					plscreenBase.PlayerControlAlpha = num2;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Key 0 is an int and key 1 a float. Both go to the chair singleton's unreliable update, and
	/// they are dropped when no chair exists.
	/// </summary>
	public void HandleWSDeltaUpdate(Hashtable inData)
	{
		int num = (int)inData[(byte)0];
		float num2 = (float)inData[(byte)1];
		if (PLLCChair.Instance != null)
		{
			PLLCChair.Instance.ClearErrorProgress_UnreliableUpdate(num, num2);
		}
	}

	/// <summary>
	/// Keys: 0 is the ship, 1 the turret ID, 2 the firing-mode flag, 3 the stamp. A nested
	/// dictionary maps ship to turret to last stamp. Stamps 5 then 4 for the same turret apply 5
	/// and drop 4.
	/// </summary>
	public void HandleAbyssTurretUpdate(Hashtable inData)
	{
		if (inData == null || PhotonNetwork.networkingPeer == null)
		{
			return;
		}
		if (PLEncounterManager.Instance != null && this.LastAbyssTurretUpdateRecieveTime != null)
		{
			PLShipInfoBase plshipInfoBase = null;
			int num = (int)inData[(byte)0];
			int num2 = (int)inData[(byte)1];
			int num3 = (int)inData[(byte)3];
			plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(num);
			Dictionary<int, int> dictionary = null;
			// The inner map is created lazily, and a new turret entry starts at int.MinValue so
			// its first real stamp is accepted.
			if (!this.LastAbyssTurretUpdateRecieveTime.ContainsKey(num))
			{
				this.LastAbyssTurretUpdateRecieveTime[num] = new Dictionary<int, int>();
			}
			dictionary = this.LastAbyssTurretUpdateRecieveTime[num];
			if (dictionary != null)
			{
				if (!dictionary.ContainsKey(num2))
				{
					dictionary[num2] = int.MinValue;
				}
				if (num3 > dictionary[num2])
				{
					// The stamp is stored before the ship and turret lookups. An accepted message
					// still advances the stamp when the ship or turret isn't found, so older
					// messages are refused afterwards.
					dictionary[num2] = num3;
					if (plshipInfoBase != null)
					{
						PLAbyssTurret plabyssTurret = plshipInfoBase.GetTurretAtID(num2) as PLAbyssTurret;
						if (plabyssTurret != null)
						{
							// Key 2 is unboxed only once the message is accepted and the target is
							// an abyss turret.
							plabyssTurret.SetFiringMode((bool)inData[(byte)2]);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Key 0 is a PhotonView ID. The whole Hashtable goes to that view's worm component, which
	/// reads the rest of the fields itself.
	/// </summary>
	public void HandleSandsharkDeltaUpdate(Hashtable inData)
	{
		if (inData == null || PhotonNetwork.networkingPeer == null)
		{
			return;
		}
		PhotonView photonView = null;
		// A failed unbox of key 0 or a failed lookup is logged here. photonView then stays null
		// and the message is dropped.
		try
		{
			photonView = PhotonView.Find((int)inData[(byte)0]);
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
		}
		if (photonView != null)
		{
			PLPerimieterWorm component = photonView.GetComponent<PLPerimieterWorm>();
			if (component != null)
			{
				component.HandleNewNetworkData(inData);
			}
		}
	}

	/// <summary>
	/// Adds the received delta to PlayerControlAlpha. This path has no stamp check, so every
	/// delivery of the same message is added again.
	/// </summary>
	public void HandleScreenCaptureUpdate(Hashtable inData)
	{
		int num = (int)inData[(byte)0];
		int num2 = (int)inData[(byte)1];
		float num3 = (float)inData[(byte)2];
		int num4 = (int)inData[(byte)3];
		PLShipInfo plshipInfo = null;
		plshipInfo = (PLEncounterManager.Instance.GetShipFromID(num) as PLShipInfo);
		if (plshipInfo != null && plshipInfo.MyScreenBase != null)
		{
			foreach (PLUIScreen plscreenBase in plshipInfo.MyScreenBase.AllScreens)
			{
				if (plscreenBase != null && !plscreenBase.IsClonedScreen && plscreenBase.ScreenID == num2)
				{
					plscreenBase.PlayerControlAlpha += num3;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Key 0 is the turret's CombatTargetID, 1 the projectile ID, 2 the world-space aim point. Only
	/// the first matching turret fires. This path has no stamp dedupe.
	/// </summary>
	public void HandleNewGroundTurretFire(Hashtable inData)
	{
		int inCombatTargetID = (int)inData[(byte)0];
		int inProjectileID = (int)inData[(byte)1];
		Vector3 toWorldPos = (Vector3)inData[(byte)2];
		foreach (PLGroundTurret plgroundTurret in PLGameStatic.Instance.AllGroundTurrets)
		{
			if (plgroundTurret != null && plgroundTurret.CombatTargetID == inCombatTargetID)
			{
				plgroundTurret.FireShot(inProjectileID, toWorldPos);
				return;
			}
		}
	}

	/// <summary>
	/// Keys: 0 is the SpaceTargetID, 1 the rotation, 2 the command ID, 3 the stamp. An ID of -1 is
	/// ignored. This handler has its own stamp dictionary, separate from the pawn one.
	/// </summary>
	public void HandleNewSpaceTurretUpdate(Hashtable inData)
	{
		int num = (int)inData[(byte)3];
		int num2 = (int)inData[(byte)0];
		int inCommandID = (int)inData[(byte)2];
		if (num2 == -1)
		{
			return;
		}
		if (!this.LastSpaceTurretUpdateRecieveTime.ContainsKey(num2))
		{
			this.LastSpaceTurretUpdateRecieveTime[num2] = int.MinValue;
		}
		// "<=" treats an equal stamp as a duplicate. The stamp is stored before the game and
		// target checks, so it advances even when nothing is updated.
		if (num <= this.LastSpaceTurretUpdateRecieveTime[num2])
		{
			return;
		}
		this.LastSpaceTurretUpdateRecieveTime[num2] = num;
		Quaternion inServerRot = (Quaternion)inData[(byte)1];
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.CurrentGame != null)
		{
			using (IEnumerator<PLSpaceTarget> enumerator = PLEncounterManager.Instance.AllSpaceTargets.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLSpaceTarget plspaceTarget = enumerator.Current;
					if (plspaceTarget != null && plspaceTarget.SpaceTargetID == num2)
					{
						PLSpaceTurret plspaceTurret = plspaceTarget as PLSpaceTurret;
						// The search ends at the first target with this ID, even when that target
						// isn't a space turret.
						if (plspaceTurret == null)
						{
							break;
						}
						plspaceTurret.NetworkUpdate(inServerRot, inCommandID);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Keys: 0 is the CombatTargetID, 1 the rotation, 2 the command ID, 3 the stamp. It uses
	/// LastPawnUpdateRecieveTime, so a ground turret and a pawn that share a CombatTargetID also
	/// share one stamp sequence.
	/// </summary>
	public void HandleNewGroundTurretUpdate(Hashtable inData)
	{
		int num = (int)inData[(byte)3];
		int num2 = (int)inData[(byte)0];
		int inCommandID = (int)inData[(byte)2];
		if (num2 == -1)
		{
			return;
		}
		if (!this.LastPawnUpdateRecieveTime.ContainsKey(num2))
		{
			this.LastPawnUpdateRecieveTime[num2] = int.MinValue;
		}
		if (num <= this.LastPawnUpdateRecieveTime[num2])
		{
			return;
		}
		this.LastPawnUpdateRecieveTime[num2] = num;
		Quaternion inServerRot = (Quaternion)inData[(byte)1];
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.CurrentGame != null)
		{
			foreach (PLGroundTurret plgroundTurret in PLGameStatic.Instance.AllGroundTurrets)
			{
				if (plgroundTurret != null && plgroundTurret.CombatTargetID == num2)
				{
					plgroundTurret.NetworkUpdate(inServerRot, inCommandID);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Keys: 0 is the CombatTargetID, 1 the position, 2 the rotation, 3 the jetpack flag, 4 the
	/// stamp. Unlike the combat target handlers, it doesn't check for a current game before
	/// searching AllPawns.
	/// </summary>
	public void HandleNewPawnPositionUpdateInfo(Hashtable inData)
	{
		int num = (int)inData[(byte)4];
		int num2 = (int)inData[(byte)0];
		if (num2 == -1)
		{
			return;
		}
		if (!this.LastPawnUpdateRecieveTime.ContainsKey(num2))
		{
			this.LastPawnUpdateRecieveTime[num2] = int.MinValue;
		}
		if (num <= this.LastPawnUpdateRecieveTime[num2])
		{
			return;
		}
		this.LastPawnUpdateRecieveTime[num2] = num;
		Vector3 inServerPos = (Vector3)inData[(byte)1];
		Quaternion inServerRot = (Quaternion)inData[(byte)2];
		using (IEnumerator<PLPawn> enumerator = PLGameStatic.Instance.AllPawns.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPawn plpawn = enumerator.Current;
				if (plpawn != null && plpawn.CombatTargetID == num2)
				{
					plpawn.NetworkUpdate(inServerPos, inServerRot);
					// A pawn without a controller gets only the position and rotation. The jetpack
					// flag is applied only when a controller exists.
					if (!(plpawn.MyController != null))
					{
						break;
					}
					plpawn.MyController.JetpackActive = (bool)inData[(byte)3];
					return;
				}
			}
		}
	}

	/// <summary>
	/// Same stamp rule as pawn updates, with the stamp under key 3. Only the first PLPawnBase with
	/// the ID is moved.
	/// </summary>
	public void HandleNewPawnBasePosition(Hashtable inData)
	{
		int num = (int)inData[(byte)3];
		int num2 = (int)inData[(byte)0];
		if (num2 == -1)
		{
			return;
		}
		if (!this.LastPawnUpdateRecieveTime.ContainsKey(num2))
		{
			this.LastPawnUpdateRecieveTime[num2] = int.MinValue;
		}
		if (num <= this.LastPawnUpdateRecieveTime[num2])
		{
			return;
		}
		this.LastPawnUpdateRecieveTime[num2] = num;
		Vector3 inServerPos = (Vector3)inData[(byte)1];
		Quaternion inServerRot = (Quaternion)inData[(byte)2];
		using (IEnumerator<PLPawnBase> enumerator = PLGameStatic.Instance.AllPawnBases.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPawnBase plpawnBase = enumerator.Current;
				if (plpawnBase != null && plpawnBase.CombatTargetID == num2)
				{
					plpawnBase.NetworkUpdate(inServerPos, inServerRot);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Keys: 0 is the ID, 1 the position, 2 the rotation, 3 the last scan position, 4 the stamp.
	/// Every matching combat target is moved, but only a PLCUInvestigatorDrone also stores the scan
	/// position.
	/// </summary>
	public void HandleNewInvestigatorUpdate(Hashtable inData)
	{
		int num = (int)inData[(byte)4];
		int num2 = (int)inData[(byte)0];
		if (num2 == -1)
		{
			return;
		}
		if (!this.LastPawnUpdateRecieveTime.ContainsKey(num2))
		{
			this.LastPawnUpdateRecieveTime[num2] = int.MinValue;
		}
		if (num <= this.LastPawnUpdateRecieveTime[num2])
		{
			return;
		}
		this.LastPawnUpdateRecieveTime[num2] = num;
		Vector3 inServerPos = (Vector3)inData[(byte)1];
		Quaternion inServerRot = (Quaternion)inData[(byte)2];
		Vector3 lastNetScanPos = (Vector3)inData[(byte)3];
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.CurrentGame != null)
		{
			using (IEnumerator<PLCombatTarget> enumerator = PLGameStatic.Instance.AllCombatTargets.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLCombatTarget plcombatTarget = enumerator.Current;
					if (plcombatTarget != null && plcombatTarget.CombatTargetID == num2)
					{
						plcombatTarget.NetworkUpdate(inServerPos, inServerRot);
						PLCUInvestigatorDrone plcuinvestigatorDrone = plcombatTarget as PLCUInvestigatorDrone;
						if (plcuinvestigatorDrone == null)
						{
							break;
						}
						plcuinvestigatorDrone.LastNetScanPos = lastNetScanPos;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Six fields go straight to the warp guardian for the piece at index key 0. There is no stamp
	/// check, and the message is dropped when no guardian exists.
	/// </summary>
	public void HandleNewWarpPieceUpdate(Hashtable inData)
	{
		if (PLWarpGuardian.Instance != null)
		{
			int index = (int)inData[(byte)0];
			Vector3 pos = (Vector3)inData[(byte)1];
			Quaternion rot = (Quaternion)inData[(byte)2];
			Vector3 localPos = (Vector3)inData[(byte)3];
			Vector3 localTargetPos = (Vector3)inData[(byte)4];
			int delay = (int)inData[(byte)5];
			PLWarpGuardian.Instance.SyncWarpBubblePiece(index, pos, rot, localPos, localTargetPos, delay);
		}
	}

	/// <summary>
	/// Plain position and rotation sync for the first combat target with the ID, with the stamp
	/// under key 3 in the shared pawn dictionary.
	/// </summary>
	public void HandleNewCombatTargetUpdate(Hashtable inData)
	{
		int num = (int)inData[(byte)3];
		int num2 = (int)inData[(byte)0];
		if (num2 == -1)
		{
			return;
		}
		if (!this.LastPawnUpdateRecieveTime.ContainsKey(num2))
		{
			this.LastPawnUpdateRecieveTime[num2] = int.MinValue;
		}
		if (num <= this.LastPawnUpdateRecieveTime[num2])
		{
			return;
		}
		this.LastPawnUpdateRecieveTime[num2] = num;
		Vector3 inServerPos = (Vector3)inData[(byte)1];
		Quaternion inServerRot = (Quaternion)inData[(byte)2];
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.CurrentGame != null)
		{
			using (IEnumerator<PLCombatTarget> enumerator = PLGameStatic.Instance.AllCombatTargets.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLCombatTarget plcombatTarget = enumerator.Current;
					if (plcombatTarget != null && plcombatTarget.CombatTargetID == num2)
					{
						plcombatTarget.NetworkUpdate(inServerPos, inServerRot);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Records the request time, the target player and the sender in single fields. A newer request
	/// overwrites an older one, and this method sends no reply itself.
	/// </summary>
	[PunRPC]
	public void ClientRequestAIPriorityInfo(int playerID, PhotonMessageInfo pmi)
	{
		this.m_AIPriorityInfo_TimeRequested = Time.time;
		this.m_AIPriorityInfo_TargetPlayerID = playerID;
		this.m_AIPriorityInfo_RequestingPlayer = pmi.sender;
	}

	/// <summary>
	/// Stores the activation time on the ship and resets the first main-turret component to an
	/// uncharged, charging state. The direct cast throws if that component isn't a PLMegaTurret.
	/// </summary>
	[PunRPC]
	public void ClientMainTurretChargeBegin(int shipID, int endTimeServerMilliseconds)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (shipFromID != null && shipFromID.MyStats != null)
		{
			shipFromID.MainTurretActivationTimeServerMilliseconds = endTimeServerMilliseconds;
			List<PLShipComponent> componentsOfType = shipFromID.MyStats.GetComponentsOfType(ESlotType.E_COMP_MAINTURRET, false);
			if (componentsOfType.Count > 0)
			{
				PLMegaTurret plmegaTurret = (PLMegaTurret)componentsOfType[0];
				if (plmegaTurret != null)
				{
					plmegaTurret.ChargeLevel = 0f;
					plmegaTurret.IsCharging = true;
					plmegaTurret.VisibleChargeLevel = 0f;
					plmegaTurret.IsVisiblyCharging = true;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when there is no network manager.
	/// </summary>
	[PunRPC]
	public void WarpToCorneliaStation()
	{
		if (PLNetworkManager.Instance != null)
		{
			PLNetworkManager.Instance.WarpToRandomofSectorType(ESectorVisualIndication.CORNELIA_HUB);
		}
	}

	/// <summary>
	/// ShouldProcessProj filters repeated deliveries of one projectile. The hit point arrives in
	/// the target exterior's local space and is turned into world space before the side test.
	/// </summary>
	[PunRPC]
	public void MegaTurretDamage(int shipID, float damage, float randomNum, Vector3 localPosition, int attackingShipID, int turretID, int projID)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(shipID);
		PLShipInfoBase shipFromID2 = PLEncounterManager.Instance.GetShipFromID(attackingShipID);
		if (shipFromID != null && shipFromID2 != null)
		{
			PLMegaTurret plmegaTurret = shipFromID2.GetTurretAtID(turretID) as PLMegaTurret;
			if (plmegaTurret != null && plmegaTurret.ShouldProcessProj(projID))
			{
				Vector3 worldPos = shipFromID.Exterior.transform.TransformPoint(localPosition);
				bool excludePlayersWithEngaged = false;
				// Compares the direction from the ship centre to the hit with the ship's down
				// vector. A hit straight below gives 1 and one at the side gives 0, so both set
				// the flag. Only hits within about 84 degrees of straight up, such as a dot of -1
				// at the top, leave it false.
				if (Vector3.Dot((worldPos - shipFromID.Exterior.transform.position).normalized, -shipFromID.Exterior.transform.up) > -0.1f)
				{
					excludePlayersWithEngaged = true;
				}
				shipFromID.TakeDamage(damage, excludePlayersWithEngaged, plmegaTurret.DamageType, randomNum, -1, shipFromID2, turretID);
			}
		}
	}

	/// <summary>
	/// ID 0 spawns an unparented turret explosion. ID 1 spawns lightning parented to the ship's
	/// exterior, so it moves with the ship, and it needs the ship to exist. Any other ID spawns no
	/// prefab but still adds the light when the ship is known.
	/// </summary>
	[PunRPC]
	public void LaserTurretExplosion(Vector3 inWorldLoc, int shipID, int explosionID)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (explosionID == 0)
		{
			UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.TurretExplosionPrefab, inWorldLoc, Quaternion.identity);
		}
		else if (explosionID == 1 && shipFromID != null)
		{
			UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.LightningExplosionPrefab, inWorldLoc, Quaternion.identity).transform.parent = shipFromID.ExteriorTransformCached;
		}
		if (shipFromID != null)
		{
			PLGlobal.Instance.CreateShieldEffectLight(inWorldLoc, shipFromID.ExteriorTransformCached, 0.5f, shipFromID);
		}
	}

	/// <summary>
	/// inTurretID picks the attacker's laser turret for dedupe and the explosion type, while the
	/// separate turretID argument goes to TakeDamage. Each projectile's beam ticks are deduped, so
	/// each tick hurts once.
	/// </summary>
	[PunRPC]
	public void LaserTurretDamage(int shipID, int inAttackingShipID, float damage, float randomNum, Vector3 localPosition, int inTurretID, int inProjID, int inBeamTickCount, int turretID)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(shipID);
		PLShipInfoBase shipFromID2 = PLEncounterManager.Instance.GetShipFromID(inAttackingShipID);
		PLSpaceTarget spaceTargetFromID = PLEncounterManager.Instance.GetSpaceTargetFromID(shipID);
		if (shipFromID != null && shipFromID2 != null)
		{
			PLLaserTurret plLaserTurret = shipFromID2.GetTurretAtID(inTurretID) as PLLaserTurret;
			if (plLaserTurret != null && !plLaserTurret.GetCounterForProjID(inProjID).HasProcessedBeamTickCounter(inBeamTickCount))
			{
				Vector3 worldPos = shipFromID.Exterior.transform.TransformPoint(localPosition);
				bool excludePlayersWithEngaged = false;
				if (Vector3.Dot((worldPos - shipFromID.Exterior.transform.position).normalized, -shipFromID.Exterior.transform.up) > -0.1f)
				{
					excludePlayersWithEngaged = true;
				}
				// Called directly rather than through an RPC, so the explosion is shown only on
				// the machine that processes this damage.
				this.LaserTurretExplosion(worldPos, shipFromID.ShipID, plLaserTurret.laserTurretExplosionID);
				shipFromID.TakeDamage(damage, excludePlayersWithEngaged, plLaserTurret.LaserDamageType, randomNum, -1, shipFromID2, turretID);
			}
		}
		else if (spaceTargetFromID != null && shipFromID2 != null)
		{
			PLLaserTurret plLaserTurret2 = shipFromID2.GetTurretAtID(inTurretID) as PLLaserTurret;
			if (plLaserTurret2 != null && !plLaserTurret2.GetCounterForProjID(inProjID).HasProcessedBeamTickCounter(inBeamTickCount))
			{
				spaceTargetFromID.TakeDamage(damage);
			}
		}
	}

	public void HandleStarmapSectorUpdate(Hashtable inData)
	{
	}

	/// <summary>
	/// Spawns the prefab at index megaTurretExplosionID before the ship check, so the blast shows
	/// even for an unknown ship, and an out-of-range index throws. Its light gets 2f where the
	/// laser explosion gets 0.5f.
	/// </summary>
	[PunRPC]
	public void MegaTurretExplosion(Vector3 inWorldLoc, int shipID, int megaTurretExplosionID)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(shipID);
		UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.MegaTurretExplosionPrefabs[megaTurretExplosionID], inWorldLoc, Quaternion.identity);
		if (shipFromID != null)
		{
			PLGlobal.Instance.CreateShieldEffectLight(inWorldLoc, shipFromID.ExteriorTransformCached, 2f, shipFromID);
		}
	}

	/// <summary>
	/// Stores the latest attempt count per target ship on the queued virus, replacing any earlier
	/// count. LastVirusSendQueueTime is updated whenever both ships exist and the queue ID is
	/// known, even if the queued entry is null.
	/// </summary>
	[PunRPC]
	public void VirusBroadcastAttempt(int shipID, int targetShipID, int virusSendQueueID, int attemptCount, int lastSendQueueTime)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(shipID);
		PLShipInfoBase shipFromID2 = PLEncounterManager.Instance.GetShipFromID(targetShipID);
		if (shipFromID != null && shipFromID2 != null && shipFromID.VirusSendQueue.Forward.ContainsKey(virusSendQueueID))
		{
			PLVirus plvirus = shipFromID.VirusSendQueue.Forward[virusSendQueueID];
			if (plvirus != null)
			{
				if (!plvirus.AttemptCounterMap.ContainsKey(shipFromID2.ShipID))
				{
					plvirus.AttemptCounterMap.Add(shipFromID2.ShipID, attemptCount);
				}
				else
				{
					plvirus.AttemptCounterMap[shipFromID2.ShipID] = attemptCount;
				}
			}
			shipFromID.LastVirusSendQueueTime = lastSendQueueTime;
		}
	}

	/// <summary>
	/// Work is deferred to a coroutine because the ship may not exist locally yet when this RPC
	/// arrives.
	/// </summary>
	[PunRPC]
	public void AddToSendQueue(int shipID, int sendQueueID, int virusType, int serverTime)
	{
		Debug.Log("AddToSendQueue: shipID-" + shipID.ToString() + "   sendQueueID-" + sendQueueID.ToString());
		base.StartCoroutine(this.LateAddToSendQueue(shipID, sendQueueID, virusType, serverTime));
	}

	/// <summary>
	/// Polls every 0.05 seconds until the ship exists, with no loop limit. It then adds the virus
	/// only if the queue ID is new, so a repeated RPC doesn't add a second entry.
	/// </summary>
	private IEnumerator LateAddToSendQueue(int shipID, int sendQueueID, int virusType, int serverTime)
	{
		PLShipInfoBase ship = null;
		while (ship == null)
		{
			ship = PLEncounterManager.Instance.GetShipFromID(shipID);
			if (ship == null)
			{
				yield return new WaitForSeconds(0.05f);
			}
		}
		if (!ship.VirusSendQueue.ForwardDictionary.ContainsKey(sendQueueID))
		{
			PLVirus plvirus = new PLVirus((EVirusType)virusType, 0, 0);
			plvirus.NetID = -1;
			plvirus.InitialTime = serverTime;
			ship.VirusSendQueue.Add(sendQueueID, plvirus);
			plvirus.Sender = ship;
			Debug.Log(string.Concat(new string[]
			{
				"adding virus from send queue: id-",
				sendQueueID.ToString(),
				"   name-",
				plvirus.Name
			}));
		}
		yield break;
	}

	/// <summary>
	/// Replies only to the caller, with the virus's two time values through RecieveVirusSetupInfo.
	/// Nothing is sent if the ship or virus isn't found.
	/// </summary>
	[PunRPC]
	public void AskServerForVirusSetupInfo(int shipID, int virusNetID, PhotonMessageInfo pmi)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (shipFromID != null)
		{
			PLVirus componentFromNetID = shipFromID.MyStats.GetComponentFromNetID<PLVirus>(virusNetID);
			if (componentFromNetID != null)
			{
				base.photonView.RPC("RecieveVirusSetupInfo", pmi.sender, new object[]
				{
					shipID,
					virusNetID,
					componentFromNetID.InitialTime,
					componentFromNetID.InitialInfectionTime
				});
			}
		}
	}

	[PunRPC]
	public void CreateTSRoom()
	{
		PLVoiceChatManager.Instance.CreateTSRoom();
	}

	/// <summary>
	/// Receiving side of the setup-info request. The values are applied once the ship and virus
	/// exist locally.
	/// </summary>
	[PunRPC]
	public void RecieveVirusSetupInfo(int shipID, int virusNetID, int virusInitialTime, int virusInitialInfectionTime)
	{
		base.StartCoroutine(this.LateRecieveVirusSetupInfo(shipID, virusNetID, virusInitialTime, virusInitialInfectionTime));
	}

	/// <summary>
	/// Waits one end-of-frame per check, first for the ship, then for the virus, with no loop
	/// limit. Each wait loop yields once more after its object is found.
	/// </summary>
	private IEnumerator LateRecieveVirusSetupInfo(int shipID, int virusNetID, int virusInitialTime, int virusInitialInfectionTime)
	{
		PLShipInfoBase ship = null;
		while (ship == null)
		{
			ship = PLEncounterManager.Instance.GetShipFromID(shipID);
			yield return new WaitForEndOfFrame();
		}
		PLVirus virus = null;
		while (virus == null)
		{
			virus = ship.MyStats.GetComponentFromNetID<PLVirus>(virusNetID);
			yield return new WaitForEndOfFrame();
		}
		Debug.Log("LateRecieveVirusSetupInfo: " + virusInitialInfectionTime.ToString());
		virus.InitialInfectionTime = virusInitialInfectionTime;
		virus.InitialTime = virusInitialTime;
		yield break;
	}

	/// <summary>
	/// Empties the ship's whole virus send queue.
	/// </summary>
	[PunRPC]
	public void ClearSendQueue(int shipID)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (shipFromID != null)
		{
			shipFromID.VirusSendQueue.Clear();
		}
	}

	[PunRPC]
	public void SetupSelfInfectedVirus(int shipID, int virusNetID, int inInitialTime)
	{
		base.StartCoroutine(this.LateSetupSelfInfectedVirus(shipID, virusNetID, inInitialTime));
	}

	/// <summary>
	/// Both wait loops share totalLoops, capped at 500 checks of 0.05 seconds, about 25 seconds
	/// overall. If the ship takes 100 checks, 400 are left for the virus.
	/// </summary>
	private IEnumerator LateSetupSelfInfectedVirus(int shipID, int virusNetID, int inInitialTime)
	{
		PLShipInfoBase ship = null;
		int totalLoops = 0;
		while (ship == null)
		{
			ship = PLEncounterManager.Instance.GetShipFromID(shipID);
			// The yield runs even after the ship is found, so the virus lookup starts at least
			// 0.05 seconds later.
			yield return new WaitForSeconds(0.05f);
			int num = totalLoops;
			totalLoops = num + 1;
			if (totalLoops > 500)
			{
				yield break;
			}
		}
		PLVirus virus = null;
		while (virus == null)
		{
			if (ship != null && ship.MyStats != null)
			{
				virus = ship.MyStats.GetComponentFromNetID<PLVirus>(virusNetID);
			}
			yield return new WaitForSeconds(0.05f);
			int num = totalLoops;
			totalLoops = num + 1;
			if (totalLoops > 500)
			{
				yield break;
			}
		}
		virus.Sender = ship;
		virus.InitialTime = inInitialTime;
		// The ship's own ID is added to InfectionCompletedOnShips at most once.
		if (!virus.InfectionCompletedOnShips.Contains(ship.ShipID))
		{
			virus.InfectionCompletedOnShips.Add(ship.ShipID);
		}
		yield break;
	}

	[PunRPC]
	public void VirusLateSuccess(int shipID, int enemyShipID, int virusType, int inNetID, int inInitialTime, int inInitialInfectionTime, int sendQueueID)
	{
		base.StartCoroutine(this.LateVirusLateSuccess(shipID, enemyShipID, virusType, inNetID, inInitialTime, inInitialInfectionTime, sendQueueID));
	}

	/// <summary>
	/// Waits for the sending ship, then the enemy ship, then the queued virus, all counted against
	/// one shared totalLoops. A sendQueueID of -1 skips the queue and builds a fresh virus of the
	/// given type.
	/// </summary>
	private IEnumerator LateVirusLateSuccess(int shipID, int enemyShipID, int virusType, int inNetID, int inInitialTime, int inInitialInfectionTime, int sendQueueID)
	{
		PLShipInfoBase ship = null;
		int totalLoops = 0;
		while (ship == null)
		{
			ship = PLEncounterManager.Instance.GetShipFromID(shipID);
			yield return new WaitForSeconds(0.05f);
			int num = totalLoops;
			totalLoops = num + 1;
			if (totalLoops > 500)
			{
				yield break;
			}
		}
		PLShipInfoBase enemyShip = null;
		while (enemyShip == null)
		{
			enemyShip = PLEncounterManager.Instance.GetShipFromID(enemyShipID);
			yield return new WaitForSeconds(0.05f);
			int num = totalLoops;
			totalLoops = num + 1;
			if (totalLoops > 500)
			{
				yield break;
			}
		}
		PLVirus virus = null;
		if (sendQueueID == -1)
		{
			virus = new PLVirus((EVirusType)virusType, 0, 0);
		}
		else
		{
			while (virus == null)
			{
				if (ship.VirusSendQueue.ForwardDictionary.ContainsKey(sendQueueID))
				{
					virus = ship.VirusSendQueue.ForwardDictionary[sendQueueID];
				}
				yield return new WaitForSeconds(0.05f);
				int num = totalLoops;
				totalLoops = num + 1;
				// The queue wait has a higher cap of 1000 total checks. After that it falls back
				// to a fresh virus. If the ships took 10 checks, the queue gets about 990 more,
				// near 49.5 seconds.
				if (totalLoops > 1000)
				{
					virus = new PLVirus((EVirusType)virusType, 0, 0);
					break;
				}
			}
		}
		virus.Sender = ship;
		virus.InitialTime = inInitialTime;
		virus.InitialInfectionTime = inInitialInfectionTime;
		// Added without a Contains check, so a repeated success can list the same enemy ship
		// twice.
		virus.InfectionCompletedOnShips.Add(enemyShip.ShipID);
		PLSlot slot = enemyShip.MyStats.GetSlot(ESlotType.E_COMP_VIRUS);
		// With a free virus slot, the virus is installed under the sender's net ID. Otherwise it
		// is discarded and the overload path runs.
		if (slot != null && slot.Count < slot.MaxItems)
		{
			enemyShip.MyStats.AddShipComponent(virus, inNetID, virus.ActualSlotType);
		}
		else
		{
			if (enemyShip != null && enemyShip.GetIsPlayerShip() && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
			{
				// Shown only on a player ship, and only when the local player's class ID is 0. The
				// notice expires 6000 ms after the estimated server time.
				AddNotification("Ship has automatically shutdown due to active virus overload", -1, Instance.GetEstimatedServerMs() + 6000, false);
			}
			PLShipInfo plshipInfo = enemyShip as PLShipInfo;
			if (plshipInfo != null && plshipInfo.StartupSwitchBoard != null)
			{
				// Switch 0 on the startup switchboard is turned off. Ships that aren't PLShipInfo
				// or that have no switchboard skip this.
				plshipInfo.StartupSwitchBoard.SetStatus(0, false);
			}
		}
		yield break;
	}

	/// <summary>
	/// Hands its arguments to the LateVirusSuccess coroutine, so the work runs over later frames
	/// rather than inside the RPC call.
	/// </summary>
	[PunRPC]
	public void VirusSuccess(int shipID, int enemyShipID, int sendQueueID, int inNetID)
	{
		base.StartCoroutine(this.LateVirusSuccess(shipID, enemyShipID, sendQueueID, inNetID));
	}
}
