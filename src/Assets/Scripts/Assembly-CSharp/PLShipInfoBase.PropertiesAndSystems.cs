/*
 * Holds a ship's simple properties and a group of subsystems: cloaking and priming toggles, probe
 * firing with talent-scaled cost and cooldown, rebuilding of the sensor object list, timed active
 * scans, virus broadcasting and removal, and byte-level save hooks. Scans and the virus queue keep
 * per-ship state that their update methods advance. The master client sends progress and virus
 * outcomes to the other clients through PLServer RPCs. Save data passes through a memory stream to
 * the virtual Internal read and write methods, so a subclass decides the layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class PLShipInfoBase : PLSpaceTarget
{
	public string ShipNameValue
	{
		get
		{
			return this.ShipName;
		}
		set
		{
			this.ShipName = value;
		}
	}

	public int TagID
	{
		get
		{
			return this.m_TagID;
		}
		set
		{
			this.m_TagID = value;
		}
	}

	public PLTrackerMissile SelectedMissileLauncher
	{
		get
		{
			return this.m_SelectedMissileLauncher;
		}
		set
		{
			this.m_SelectedMissileLauncher = value;
		}
	}

	public bool TargetChildDSOOnly
	{
		get
		{
			return this.m_TargetChildDSOOnly;
		}
		set
		{
			this.m_TargetChildDSOOnly = value;
		}
	}

	public float[] PowerPercent_SysIntConduits
	{
		get
		{
			return this.m_PowerPercent_SysIntConduits;
		}
		set
		{
			this.m_PowerPercent_SysIntConduits = value;
		}
	}

	public bool Reactor_OCActive
	{
		get
		{
			return this.m_Reactor_OCActive;
		}
		set
		{
			this.m_Reactor_OCActive = value;
		}
	}

	public bool IsTestShip
	{
		get
		{
			return this.m_IsTestShip;
		}
		set
		{
			this.m_IsTestShip = value;
		}
	}

	public bool IsRelicHunter
	{
		get
		{
			return this.m_IsRelicHunter;
		}
		set
		{
			this.m_IsRelicHunter = value;
		}
	}

	public bool IsBountyHunter
	{
		get
		{
			return this.m_IsBountyHunter;
		}
		set
		{
			this.m_IsBountyHunter = value;
		}
	}

	/// <summary>
	/// Read-only and derived from ShipTypeID through IsTypeSectorCmdr, so it changes only when the
	/// ship type does.
	/// </summary>
	public bool IsSectorCommander
	{
		get
		{
			return PLShipInfoBase.IsTypeSectorCmdr(this.ShipTypeID);
		}
	}

	public bool ConsiderBoostActions
	{
		get
		{
			return this.m_ConsiderBoostActions;
		}
	}

	public bool EnsureNoCrew
	{
		get
		{
			return this.ensureNoCrew;
		}
		set
		{
			this.ensureNoCrew = value;
		}
	}

	public int LastReachedRaceLocationIndex
	{
		get
		{
			return this.m_LastReachedRaceLocationIndex;
		}
		set
		{
			this.m_LastReachedRaceLocationIndex = value;
		}
	}

	public int GetChaosBoost()
	{
		return this.GetChaosBoost(0);
	}

	public void DestroySelf()
	{
		this.DestroySelf(null);
	}

	public static bool IsTypeSectorCmdr(EShipType inType)
	{
		return inType == EShipType.E_CORRUPTED_DRONE || inType == EShipType.E_SWARM_CMDR || inType == EShipType.E_INTREPID_SC || inType == EShipType.E_ALCHEMIST || inType == EShipType.E_DEATHSEEKER_DRONE_SC;
	}

	/// <summary>
	/// True while fewer than ReactorOverheatDownTime seconds have passed since ReactorOverheatTime;
	/// for example, an overheat at 100 s with a 5 s downtime reads true until 105 s.
	/// </summary>
	public bool IsReactorOverheated()
	{
		return Time.time - this.ReactorOverheatTime < this.ReactorOverheatDownTime;
	}

	public bool GetIsCloakingSystemActive()
	{
		return this.IsCloakingSystemActive;
	}

	/// <summary>
	/// Switching on from off goes through ActivateCloakingSystem and does not set the flag here;
	/// switching off, or setting the current value again, writes the flag directly.
	/// </summary>
	public void SetIsCloakingSystemActive(bool inActive)
	{
		if (inActive && !this.IsCloakingSystemActive)
		{
			this.ActivateCloakingSystem();
			return;
		}
		this.IsCloakingSystemActive = inActive;
	}

	public bool GetIsCloakingSystemBeingPrimed()
	{
		return this.IsCloakingSystemBeingPrimed;
	}

	/// <summary>
	/// Follows the same pattern as SetIsCloakingSystemActive: starting priming goes through
	/// PrimeCloakingSystem, and anything else writes the flag directly.
	/// </summary>
	public void SetIsCloakingSystemPriming(bool inPriming)
	{
		if (inPriming && !this.IsCloakingSystemBeingPrimed)
		{
			this.PrimeCloakingSystem();
			return;
		}
		this.IsCloakingSystemBeingPrimed = inPriming;
	}

	/// <summary>
	/// Returns the list that UpdateSensorObjectList clears and refills.
	/// </summary>
	public List<PLSensorObject> GetAllSensorObjects()
	{
		return this.AllSensorObjects;
	}

	public List<PLProbeInstance> GetLaunchedProbes()
	{
		return this.LaunchedProbes;
	}

	/// <summary>
	/// Each rank of the probe cooldown talent takes off 0.1; with no server or no matching player
	/// the factor is 1. For rank 3 the factor is 0.7, which gives a 2.1 s cooldown and a 0.175
	/// energy cost.
	/// </summary>
	private float GetProbeTalentFactor(int inPlayerID)
	{
		PLPlayer playerFromPlayerID = (PLServer.Instance != null) ? PLServer.Instance.GetPlayerFromPlayerID(inPlayerID) : null;
		if (playerFromPlayerID == null)
		{
			return 1f;
		}
		return 1f - (float)(int)playerFromPlayerID.Talents[(int)ETalents.SCI_PROBE_COOLDOWN] * 0.1f;
	}

	public float GetProbeCooldown(int inPlayerID)
	{
		return 3f * this.GetProbeTalentFactor(inPlayerID);
	}

	public float GetProbeEnergyCost(int inPlayerID)
	{
		return 0.25f * this.GetProbeTalentFactor(inPlayerID);
	}

	[PunRPC]
	public void SetReactorOCStatus(bool inOCActive)
	{
		this.Reactor_OCActive = inOCActive;
	}

	[PunRPC]
	public void FireProbe(Vector3 inStartPos, Quaternion inStartRot, int inStartMs, int inPlayerIDOwner, int inEndMs, Vector3 inEndPos)
	{
		// The energy cost uses the talents of the owning player, not those of the local player.
		this.LastFireProbeTime = Time.time;
		this.SensorDishCapacitorCharge -= this.GetProbeEnergyCost(inPlayerIDOwner);
		// The Probe prefab loaded from Resources must carry a PLProbeInstance, because Setup is
		// called on it without a null check.
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Probe", typeof(GameObject)), inStartPos, inStartRot);
		PLProbeInstance component = gameObject.GetComponent<PLProbeInstance>();
		component.Setup(inStartPos, inStartRot, inStartMs, inPlayerIDOwner, inEndMs, inEndPos);
		this.LaunchedProbes.Add(component);
	}

	private void UpdateSensorObjectList()
	{
		// The list is rebuilt from empty on every call: first the current persistent encounter's
		// sensor objects, then every other ship's own sensor object. Nulls and entries already
		// present are skipped.
		this.AllSensorObjects.Clear();
		PLPersistantEncounterInstance cpei = PLEncounterManager.Instance.GetCPEI();
		if (cpei != null)
		{
			foreach (PLSensorObject plsensorObject in cpei.MySensorObjects)
			{
				if (plsensorObject != null && !this.AllSensorObjects.Contains(plsensorObject))
				{
					this.AllSensorObjects.Add(plsensorObject);
				}
			}
		}
		foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
		{
			// This ship's own sensor object is left out, so it never lists itself.
			if (plshipInfoBase != null && plshipInfoBase != this && plshipInfoBase.MySensorObjectShip != null && !this.AllSensorObjects.Contains(plshipInfoBase.MySensorObjectShip))
			{
				this.AllSensorObjects.Add(plshipInfoBase.MySensorObjectShip);
			}
		}
	}

	/// <summary>
	/// A null status array counts as no scan.
	/// </summary>
	public bool IsActiveScanInProgress()
	{
		if (this.ActiveScanSensorCurrentStatus != null)
		{
			for (int i = 0; i < this.ActiveScanSensorCurrentStatus.Length; i++)
			{
				if (this.ActiveScanSensorCurrentStatus[i])
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Reports only the first active slot that has a positive total; for example, 3 s of progress
	/// out of 12 s gives 0.25.
	/// </summary>
	public float GetActiveScanPercent()
	{
		if (this.ActiveScanSensorCurrentStatus != null)
		{
			for (int i = 0; i < this.ActiveScanSensorCurrentStatus.Length; i++)
			{
				if (this.ActiveScanSensorCurrentStatus[i] && this.ActiveScanTotalProgress[i] > 0f)
				{
					return Mathf.Clamp01(this.ActiveScanSensorCurrentProgress[i] / this.ActiveScanTotalProgress[i]);
				}
			}
		}
		return 0f;
	}

	public float GetTotalSecondsForScanID(EActiveScanType inScanType)
	{
		// The progress arrays are indexed by EActiveScanType.
		return this.ActiveScanTotalProgress[(int)inScanType];
	}

	/// <summary>
	/// Each active slot gains frame time until it reaches its total.
	/// ActiveScanSensorCurrentProgress and ActiveScanTotalProgress must be at least as long as the
	/// status array.
	/// </summary>
	private void UpdateActiveScans()
	{
		if (this.ActiveScanSensorCurrentStatus == null)
		{
			return;
		}
		for (int i = 0; i < this.ActiveScanSensorCurrentStatus.Length; i++)
		{
			if (this.ActiveScanSensorCurrentStatus[i])
			{
				this.ActiveScanSensorCurrentProgress[i] += Time.deltaTime;
				if (this.ActiveScanSensorCurrentProgress[i] >= this.ActiveScanTotalProgress[i])
				{
					// On completion the slot is reset to idle with zero progress.
					this.ActiveScanSensorCurrentStatus[i] = false;
					this.ActiveScanSensorCurrentProgress[i] = 0f;
					// Only the lifeform and component scans mark the target object, and they then
					// release it; other scan types leave ActiveScanTargetObject set.
					if (this.ActiveScanTargetObject != null && i == (int)EActiveScanType.TARGETSHIP_LIFEFORMS)
					{
						this.ActiveScanTargetObject.HasBeenScannedForLifeforms = true;
						this.ActiveScanTargetObject = null;
					}
					else if (this.ActiveScanTargetObject != null && i == (int)EActiveScanType.TARGETSHIP_COMPONENTS)
					{
						this.ActiveScanTargetObject.HasBeenScannedForShipComponents = true;
						this.ActiveScanTargetObject = null;
					}
				}
				else if (PhotonNetwork.isMasterClient && PLServer.Instance != null && Time.time - this.LastTimeSentActiveScanUpdateToClients > 1f)
				{
					// One timer serves every slot, so at most one progress update per second goes
					// out from the master, carrying a 0-to-1 fraction.
					this.LastTimeSentActiveScanUpdateToClients = Time.time;
					PLServer.Instance.photonView.RPC("ShipActiveScanUpdate", PhotonTargets.Others, new object[]
					{
						this.ShipID,
						i,
						this.ActiveScanSensorCurrentProgress[i] / this.ActiveScanTotalProgress[i]
					});
				}
			}
		}
	}

	public void ClearSendQueue()
	{
		// The queue is cleared locally first; the master then asks the other clients to clear
		// their copies.
		this.VirusSendQueue.Clear();
		if (PhotonNetwork.isMasterClient && PLServer.Instance != null)
		{
			PLServer.Instance.photonView.RPC("ClearSendQueue", PhotonTargets.Others, new object[]
			{
				this.ShipID
			});
		}
	}

	/// <summary>
	/// A virus counts as hostile when this ship did not send it; a null MyStats gives an empty
	/// list.
	/// </summary>
	private List<PLVirus> GetHostileViruses()
	{
		List<PLVirus> list = new List<PLVirus>();
		if (this.MyStats != null)
		{
			foreach (PLShipComponent plshipComponent in this.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false))
			{
				PLVirus plvirus = plshipComponent as PLVirus;
				if (plvirus != null && plvirus.Sender != this)
				{
					list.Add(plvirus);
				}
			}
		}
		return list;
	}

	public void RemoveHostileViruses()
	{
		// Only the master sends the requests, one DecryptVirus RPC to every client per hostile
		// virus found.
		if (!PhotonNetwork.isMasterClient || PLServer.Instance == null)
		{
			return;
		}
		foreach (PLVirus plvirus in this.GetHostileViruses())
		{
			PLServer.Instance.photonView.RPC("DecryptVirus", PhotonTargets.All, new object[]
			{
				this.ShipID,
				plvirus.NetID
			});
		}
	}

	public void RemoveOneRandomHostileVirus()
	{
		// The list is gathered before the master check. Random.Range with int bounds excludes the
		// maximum, so the index stays within 0 to Count-1.
		List<PLVirus> hostileViruses = this.GetHostileViruses();
		if (!PhotonNetwork.isMasterClient || PLServer.Instance == null || hostileViruses.Count == 0)
		{
			return;
		}
		PLServer.Instance.photonView.RPC("DecryptVirus", PhotonTargets.All, new object[]
		{
			this.ShipID,
			hostileViruses[UnityEngine.Random.Range(0, hostileViruses.Count)].NetID
		});
	}

	private void UpdateVirusSendQueue()
	{
		// This runs only on the master and only when the queue holds entries.
		if (!PhotonNetwork.isMasterClient || PLServer.Instance == null || this.VirusSendQueue.ForwardDictionary.Count == 0)
		{
			return;
		}
		int estimatedServerMs = PLServer.Instance.GetEstimatedServerMs();
		// int.MinValue marks a queue that has never run. After that, the method returns early
		// while PLGlobal.WithinTimeLimit holds for the last run with a 10000 ms limit.
		if (this.LastVirusSendQueueTime != int.MinValue && PLGlobal.WithinTimeLimit(estimatedServerMs, this.LastVirusSendQueueTime, 10000))
		{
			return;
		}
		this.LastVirusSendQueueTime = estimatedServerMs;
		// Expired keys are collected and removed after the loop, because removing them from the
		// dictionary while enumerating it would throw.
		List<int> expired = new List<int>();
		foreach (KeyValuePair<int, PLVirus> keyValuePair in this.VirusSendQueue.ForwardDictionary)
		{
			PLVirus plvirus = keyValuePair.Value;
			// A virus expires when it is null or falls outside its own TimeLimitMs counted from
			// InitialTime.
			if (plvirus == null || !PLGlobal.WithinTimeLimit(estimatedServerMs, plvirus.InitialTime, plvirus.TimeLimitMs))
			{
				expired.Add(keyValuePair.Key);
			}
			else
			{
				foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
				{
					// A target must be another ship with stats and a sensor object, not yet
					// infected by this virus, without a virus of the same subtype, hostile to this
					// ship, and detected by it.
					if (plshipInfoBase != null && plshipInfoBase != this && plshipInfoBase.MyStats != null && plshipInfoBase.MySensorObjectShip != null && !plvirus.InfectionCompletedOnShips.Contains(plshipInfoBase.ShipID) && !plshipInfoBase.HasVirusOfType((EVirusType)plvirus.SubType) && this.ShouldBeHostileToShip(plshipInfoBase, true, false, true) && plshipInfoBase.MySensorObjectShip.IsDetectedBy(this))
					{
						int attemptCount = 0;
						// A missing entry leaves the count at 0, so the first attempt is sent as
						// 1.
						plvirus.AttemptCounterMap.TryGetValue(plshipInfoBase.ShipID, out attemptCount);
						PLServer.Instance.photonView.RPC("VirusBroadcastAttempt", PhotonTargets.All, new object[]
						{
							this.ShipID,
							plshipInfoBase.ShipID,
							keyValuePair.Key,
							attemptCount + 1,
							estimatedServerMs
						});
						if (plshipInfoBase.VirusAttemptSuccessful(plvirus))
						{
							// On success the current ComponentIDCounter value is sent and the
							// counter is then incremented, so each success gets a new id.
							PLServer.Instance.photonView.RPC("VirusSuccess", PhotonTargets.All, new object[]
							{
								this.ShipID,
								plshipInfoBase.ShipID,
								keyValuePair.Key,
								PLShipInfoBase.ComponentIDCounter++
							});
						}
					}
				}
			}
		}
		foreach (int key in expired)
		{
			this.VirusSendQueue.Remove(key);
		}
	}

	protected void AddRandomCPU(int inSeed, int inLevel)
	{
		// MyStats must already exist. The component goes in with slot -1 and E_COMP_NONE, the same
		// as in AddRandomProgram.
		PLShipComponent plshipComponent = PLCPU.CreateRandom(0f, inSeed);
		plshipComponent.Level = inLevel;
		this.MyStats.AddShipComponent(plshipComponent, -1, ESlotType.E_COMP_NONE);
	}

	protected void AddRandomProgram(int inSeed, int inLevel)
	{
		PLShipComponent plshipComponent = PLWarpDriveProgram.CreateRandom(0f, inSeed);
		plshipComponent.Level = inLevel;
		this.MyStats.AddShipComponent(plshipComponent, -1, ESlotType.E_COMP_NONE);
	}

	protected void FlipLocalScale(Transform targetTransform)
	{
		Vector3 localScale = targetTransform.localScale;
		// Negates only the x scale, so (2,1,1) becomes (-2,1,1); flipping twice restores the
		// original.
		localScale.Scale(new Vector3(-1f, 1f, 1f));
		targetTransform.localScale = localScale;
	}

	public bool LocalPlayerOnboard()
	{
		// When a viewed pawn exists it decides the answer, by sharing this ship's location
		// instance or by being aboard the ship. Only without one is the local player's location
		// checked.
		if (PLNetworkManager.Instance.ViewedPawn != null)
		{
			return PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI == this.MyTLI || PLNetworkManager.Instance.ViewedPawn.CurrentShip == this;
		}
		return PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI == this.MyTLI;
	}

	public virtual void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
	}

	public virtual string GetShipShortDesc()
	{
		return "";
	}

	public virtual string GetShipAttributes()
	{
		return "";
	}

	public virtual void OnWarp(int sectorID)
	{
	}

	public virtual void OnEndWarp()
	{
	}

	public virtual void OnProgramsCharged()
	{
	}

	public virtual void OnCollisionWithAnotherShip(PLShipInfoBase otherShip)
	{
	}

	public byte[] GetAdditionalDataForSaveIO()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				this.InternalAddDataForSaveIO(binaryWriter);
				// Flushing before ToArray moves any buffered bytes into the stream. With no
				// override the result is an empty array.
				binaryWriter.Flush();
				return memoryStream.ToArray();
			}
		}
	}

	public void ReadAdditionalDataFromSaveIO(byte[] inData)
	{
		// Null or empty data is ignored, which matches the empty array the base writer produces.
		if (inData == null || inData.Length == 0)
		{
			return;
		}
		using (MemoryStream memoryStream = new MemoryStream(inData))
		{
			using (BinaryReader binaryReader = new BinaryReader(memoryStream))
			{
				// An override must read fields in the same order and types that
				// InternalAddDataForSaveIO wrote them.
				this.InternalReadDataForSaveIO(binaryReader);
			}
		}
	}

	public virtual void InternalAddDataForSaveIO(BinaryWriter bw)
	{
	}

	public virtual void InternalReadDataForSaveIO(BinaryReader br)
	{
	}
}
