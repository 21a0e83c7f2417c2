/*
 * Runs a ship's own per-ship logic. Start builds the per-system arrays, cached materials, shield
 * particle effects and a convex trigger copy of the hull that other methods read. Start also
 * launches a coroutine in which the master client keeps SpaceNodeInSight set to the nearest path
 * node with a clear line to the hull. On the master client, UpdateSensorDish uses launched probes
 * to break nearby enemy cloaks and to collect probe pickups, sending rewards and notices by Photon
 * RPC. UpdateRaceInfo tracks checkpoints, laps and lap progress, and GetRaceThrustFactor eases AI
 * ships relative to the player ship. The remaining helpers cover bit-flag modifiers and aux
 * systems, cloaking state and sounds, overcharge damage and shield-disable timing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Pathfinding;
using UnityEngine;

public partial class PLShipInfoBase : PLSpaceTarget
{
	/// <summary>
	/// Seeds a PLRand from the galaxy seed plus the current sector ID plus offset, so the same ship
	/// data and offset give the same sequence on every machine in that galaxy. Example: GalaxySeed
	/// 1000, sector ID 7, offset 2 gives seed 1009. C# integer addition is unchecked by default, so
	/// a very large sum wraps around instead of throwing.
	/// </summary>
	public static PLRand GetShipDeterministicRand(PLPersistantShipInfo inPersistantShipInfo, int offset = 0)
	{
		PLRand result;
		if (PLServer.Instance != null)
		{
			if (inPersistantShipInfo != null && inPersistantShipInfo.MyCurrentSector != null)
			{
				result = new PLRand(PLServer.Instance.GalaxySeed + inPersistantShipInfo.MyCurrentSector.ID + offset);
			}
			else
			{
				// Without a sector, only galaxy seed plus offset is used, so every such ship
				// shares one sequence per offset; the log names which input was missing.
				result = new PLRand(PLServer.Instance.GalaxySeed + offset);
				if (inPersistantShipInfo == null)
				{
					Debug.Log("Error setting up shipDeterministicRand: PersistantShipInfo == null");
				}
				else if (inPersistantShipInfo.MyCurrentSector == null)
				{
					Debug.Log("Error setting up shipDeterministicRand: PersistantShipInfo.MyCurrentSector == null");
				}
			}
		}
		else
		{
			// With no server the seed is the frame count, so results are not reproducible between
			// runs, though two calls in one frame with the same offset match.
			result = new PLRand(Time.frameCount + offset);
		}
		return result;
	}

	/// <summary>
	/// Runs for the whole play session, but only the master client does work, and only in a ship
	/// game. One pass spans many frames: one frame to gather nodes in range, one frame per
	/// line-of-sight test, then a pick of the nearest visible node.
	/// </summary>
	private IEnumerator UpdateSpaceNodesInSight()
	{
		List<PathNode> closeNodes = new List<PathNode>();
		List<PathNode> closeNodesLOS = new List<PathNode>();
		// Squared distance, used against SqrMagnitude to avoid square roots: 4,000,000 is a radius
		// of 2000 units.
		float closeNodeDist = 4000000f;
		WaitForEndOfFrame eof = new WaitForEndOfFrame();
		while (Application.isPlaying)
		{
			if (PhotonNetwork.isMasterClient)
			{
				PLGameShip plgameShip = PLNetworkManager.Instance.CurrentGame as PLGameShip;
				if (plgameShip != null)
				{
					closeNodes.Clear();
					closeNodesLOS.Clear();
					foreach (PathNode pathNode in plgameShip.SectorSpacePathNetwork.AllStaticPathNodes)
					{
						if (pathNode != null && Exterior != null && Vector3.SqrMagnitude(pathNode.Position - Exterior.transform.position) < closeNodeDist)
						{
							closeNodes.Add(pathNode);
						}
					}
					// Nodes or the hull can disappear while the coroutine waits, which is why each
					// later loop checks for null again.
					yield return eof;
					foreach (PathNode pathNode2 in closeNodes)
					{
						// Layer mask 1 tests only layer 0, so a node counts as visible when
						// nothing on that layer lies between it and the hull.
						if (pathNode2 != null && Exterior != null && !Physics.Linecast(pathNode2.Position, Exterior.transform.position, 1))
						{
							closeNodesLOS.Add(pathNode2);
						}
						// One yield per candidate means a pass over N close nodes takes at least N
						// + 2 frames.
						yield return eof;
					}
					// Cleared right before the search, so SpaceNodeInSight stays null when no node
					// passed the line-of-sight test.
					SpaceNodeInSight = null;
					float num = float.MaxValue;
					foreach (PathNode nd in closeNodesLOS)
					{
						if (nd != null && Exterior != null)
						{
							float num2 = Vector3.SqrMagnitude(nd.Position - Exterior.transform.position);
							if (num2 < num)
							{
								num = num2;
								SpaceNodeInSight = nd;
							}
						}
					}
				}
			}
			// Also keeps non-master clients yielding each frame, so the loop never spins within a
			// single frame.
			yield return eof;
		}
	}

	/// <summary>
	/// Order matters here: the coroutine and every array that other methods index (conduits, scan
	/// sensors, system power and health) are set up in this method.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		this.playThrustFW = false;
		this.playThrustRV = false;
		base.StartCoroutine(this.UpdateSpaceNodesInSight());
		this.PowerPercent_SysIntConduits = new float[16];
		this.m_SysIntConduit_LocalChangeTime = new float[16];
		this.m_SysIntConduit_LocalChangeValue = new float[16];
		// Each of the 16 conduits starts at full power, 1.
		for (int i = 0; i < this.PowerPercent_SysIntConduits.Length; i++)
		{
			this.PowerPercent_SysIntConduits[i] = 1f;
		}
		if (this.ThrusterRenderers != null)
		{
			for (int j = 0; j < this.ThrusterRenderers.Length; j++)
			{
				Renderer component = this.ThrusterRenderers[j].GetComponent<Renderer>();
				if (component)
				{
					ThrusterMatInfo thrusterMatInfo = new ThrusterMatInfo();
					// Renderer.material gives this renderer its own material instance, so later
					// color changes touch only this ship; OrigColor keeps the starting color.
					thrusterMatInfo.Mat = component.material;
					thrusterMatInfo.OrigColor = component.material.color;
					this.ThrusterRendererMaterials.Add(thrusterMatInfo);
				}
			}
		}
		if (this.ReverseThrusterRenderers != null)
		{
			for (int k = 0; k < this.ReverseThrusterRenderers.Length; k++)
			{
				Renderer component2 = this.ReverseThrusterRenderers[k].GetComponent<Renderer>();
				if (component2)
				{
					ThrusterMatInfo thrusterMatInfo2 = new ThrusterMatInfo();
					thrusterMatInfo2.Mat = component2.material;
					thrusterMatInfo2.OrigColor = component2.material.color;
					this.ReverseThrusterRendererMaterials.Add(thrusterMatInfo2);
				}
			}
		}
		// A minimum timestamp makes any "time since last sweep" check treat the sweep as long
		// past.
		this.LastEMSweepStartTime = float.MinValue;
		if (this.Shield != null)
		{
			// Both effects are parented to the shield with identity local transforms, so they sit
			// at its center and follow its movement and scale.
			this.Supershield_ChargePS = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.Supershield_ChargePS);
			this.Supershield_ChargePS.transform.parent = this.Shield.transform;
			this.Supershield_ChargePS.transform.localPosition = Vector3.zero;
			this.Supershield_ChargePS.transform.localRotation = Quaternion.identity;
			this.Supershield_ChargePS.transform.localScale = Vector3.one;
			this.Supershield_ChargeParticleSystem = this.Supershield_ChargePS.GetComponent<ParticleSystem>();
			this.SpacebrakePS = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.SpacebrakePS);
			this.SpacebrakePS.transform.parent = this.Shield.transform;
			this.SpacebrakePS.transform.localPosition = Vector3.zero;
			this.SpacebrakePS.transform.localRotation = Quaternion.identity;
			this.SpacebrakePS.transform.localScale = Vector3.one;
			this.SpacebrakeParticleSystem = this.SpacebrakePS.GetComponent<ParticleSystem>();
		}
		// Stats are built only when nothing set them up before Start.
		if (this.MyStats == null)
		{
			this.SetupShipStats(false, false);
		}
		// Minimum values stand for "never happened" in later elapsed-time checks.
		this.ReactorLastCoreEjectServerTime = int.MinValue;
		this.LastReactorMeltdownBeginTime = int.MinValue;
		this.ActiveScanSensorCurrentStatus = new bool[4];
		this.ActiveScanSensorCurrentProgress = new float[4];
		this.ActiveScanTotalProgress = new float[4];
		for (int l = 0; l < 4; l++)
		{
			this.ActiveScanSensorCurrentStatus[l] = false;
			this.ActiveScanSensorCurrentProgress[l] = 0f;
		}
		// Required progress per sensor index: 0 needs 8, indices 1 and 3 need 5, and index 2 needs
		// 3.
		this.ActiveScanTotalProgress[0] = 8f;
		this.ActiveScanTotalProgress[1] = 5f;
		this.ActiveScanTotalProgress[3] = 5f;
		this.ActiveScanTotalProgress[2] = 3f;
		if (this.Shield != null)
		{
			// Renderer.materials returns instances, so the stored shield material belongs to this
			// ship only.
			this.ShieldMaterial = this.Shield.GetComponent<Renderer>().materials[0];
		}
		if (this.Exterior != null)
		{
			this.ExteriorMeshCollider = this.Exterior.GetComponent<MeshCollider>();
			this.ExteriorCollider = this.Exterior.GetComponent<Collider>();
			MeshFilter meshFilter = this.Exterior.GetComponent<MeshFilter>();
			// Fallback: the first child MeshFilter whose GameObject name contains "exterior", in
			// any letter case.
			if (meshFilter == null)
			{
				foreach (MeshFilter meshFilter2 in this.Exterior.GetComponentsInChildren<MeshFilter>())
				{
					if (meshFilter2.gameObject.name.ToLower().Contains("exterior"))
					{
						meshFilter = meshFilter2;
						break;
					}
				}
			}
			if (meshFilter != null)
			{
				// Builds a child trigger collider with the hull mesh. SetParent with false plus
				// identity local values makes it overlap the exterior exactly. Unity requires a
				// mesh collider to be convex before it can act as a trigger.
				GameObject gameObject = new GameObject("Hull_Collider_Virtual", new Type[]
				{
					typeof(MeshCollider)
				});
				gameObject.transform.SetParent(this.Exterior.transform, false);
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localRotation = Quaternion.identity;
				gameObject.transform.localScale = Vector3.one;
				this.Hull_Virtual_MeshCollider = gameObject.GetComponent<MeshCollider>();
				this.Hull_Virtual_MeshCollider.gameObject.layer = 21;
				this.Hull_Virtual_MeshCollider.sharedMesh = meshFilter.sharedMesh;
				this.Hull_Virtual_MeshCollider.convex = true;
				this.Hull_Virtual_MeshCollider.isTrigger = true;
				this.Hull_Virtual_MeshCollider.enabled = true;
			}
			// Passing true also finds lights on inactive children. Only enabled lights get the
			// culling mask, and only spot lights go into the spot list.
			this.ExteriorShipLights = this.Exterior.GetComponentsInChildren<Light>(true);
			foreach (Light light in this.ExteriorShipLights)
			{
				if (light != null && light.enabled)
				{
					if (light.type == LightType.Spot)
					{
						this.ExteriorShipSpotLights.Add(light);
					}
					light.cullingMask = -4204801;
				}
			}
			this.ExteriorTransformCached = this.Exterior.transform;
			this.ExteriorRigidbody = this.Exterior.GetComponent<Rigidbody>();
		}
		this.IsChargingWarp = false;
		// Four systems start at half power; the name array below maps index 0 to engineering, 1 to
		// science lab, 2 to weapons and 3 to shields.
		this.SystemPowerLevels = new float[4];
		this.SystemPowerLevels[0] = 0.5f;
		this.SystemPowerLevels[1] = 0.5f;
		this.SystemPowerLevels[2] = 0.5f;
		this.SystemPowerLevels[3] = 0.5f;
		this.SystemPowerLevelEditTime = new float[4];
		this.SystemPowerLevelEditTime[0] = float.MinValue;
		this.SystemPowerLevelEditTime[1] = float.MinValue;
		this.SystemPowerLevelEditTime[2] = float.MinValue;
		this.SystemPowerLevelEditTime[3] = float.MinValue;
		this.ReactorTotalPowerLimitEditTime = float.MinValue;
		this.SystemHealthLevels = new float[4];
		this.SystemHealthLevels[0] = 1f;
		this.SystemHealthLevels[1] = 0.5f;
		this.SystemHealthLevels[2] = 0.25f;
		this.SystemHealthLevels[3] = 0f;
		this.SystemPowerNames = new string[4];
		this.SystemPowerNames[0] = "ENGINEERING";
		this.SystemPowerNames[1] = "SCIENCE LAB";
		this.SystemPowerNames[2] = "WEAPONS";
		this.SystemPowerNames[3] = "SHIELDS";
		this.ComputerPowerLevels = new float[2];
		this.ComputerPowerLevels[0] = 0.5f;
		this.ComputerPowerLevels[1] = 0.5f;
		this.ComputerPowerNames = new string[2];
		this.ComputerPowerNames[0] = "CYBER ATTACK";
		this.ComputerPowerNames[1] = "FIREWALL";
		this.WeaponPowerLevels = new float[2];
		this.WeaponPowerLevels[0] = 0.5f;
		this.WeaponPowerLevels[1] = 0.5f;
		// -1 marks that no distress signal is selected.
		this.SelectedDistressSignalNetID = -1;
	}

	/// <summary>
	/// Returns false for 5 seconds after RequestShieldsBeDisabledForShortTime. After that it needs
	/// a generator and shields above MinIntegrityToCreateBubble, plus either shields above
	/// MinIntegrityForBubble or an active supershield. Example: thresholds 100 and 50 with 80
	/// shields means the bubble is up only with supershield.
	/// </summary>
	public virtual bool CollisionShieldShouldBeActive()
	{
		if (Time.time - this.LastShieldsDisableRequestTime < 5f)
		{
			return false;
		}
		PLShieldGenerator myShieldGenerator = this.MyShieldGenerator;
		return myShieldGenerator != null && (this.MyStats.ShieldsCurrent > myShieldGenerator.MinIntegrityForBubble || this.IsSupershieldActive()) && (this.MyStats.ShieldsCurrent > myShieldGenerator.MinIntegrityToCreateBubble);
	}

	/// <summary>
	/// AuxConfig is a bit mask indexed by system: sysID 3 tests the mask 8. C# masks an int shift
	/// count to its low five bits, so sysID 32 tests the same bit as 0.
	/// </summary>
	public bool IsAuxSystemActive(int sysID)
	{
		int num = 1 << sysID;
		return (this.AuxConfig & num) != 0;
	}

	protected virtual bool InertiaRotationDampingDisabled()
	{
		return false;
	}

	/// <summary>
	/// Applies only to the player ship: 1 plus 0.1 per level of talent 41 on the cached friendly
	/// class-4 player, so level 3 gives 1.3; otherwise 1.
	/// </summary>
	public float GetAuxPowerFactor()
	{
		float result = 1f;
		if (this.GetIsPlayerShip() && PLServer.Instance != null)
		{
			PLPlayer plplayer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(4);
			if (plplayer != null)
			{
				result = 1f + 0.1f * (int)plplayer.Talents[41];
			}
		}
		return result;
	}

	/// <summary>
	/// Master client only. Creates a networked hail target for a non-player ship that has a
	/// selected actor ID. It destroys that target once the ship becomes the player ship, loses its
	/// actor ID or is destroyed.
	/// </summary>
	private void UpdateHailTargetShip()
	{
		if (PhotonNetwork.isMasterClient)
		{
			if (this.ShipID != -1)
			{
				if (this.HailTargetShip == null)
				{
					if (this.SelectedActorID != "" && !this.GetIsPlayerShip())
					{
						GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/HailTargetShip", Vector3.zero, Quaternion.identity, 0, null);
						this.HailTargetShip = gameObject.GetComponent<PLHailTarget_Ship>();
						this.HailTargetShip.ShipID = this.ShipID;
					}
				}
				else if (this.GetIsPlayerShip() || this.SelectedActorID == "" || this.HasBeenDestroyed)
				{
					PhotonNetwork.Destroy(this.HailTargetShip.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// A 0.5 lerp is the midpoint of the current counter and the 10-second average: 20 and 10 give
	/// 15.
	/// </summary>
	public float GetEnergyDamageCounterSmooth()
	{
		return Mathf.Lerp(this.EnergyDamageCounter, this.AvgEnergyDamageTakenInLast10Seconds, 0.5f);
	}

	public float GetPhysicalDamageCounterSmooth()
	{
		return Mathf.Lerp(this.PhysicalDamageCounter, this.AvgPhysicalDamageTakenInLast10Seconds, 0.5f);
	}

	/// <summary>
	/// Each modifier enum value is a bit index in ModifierBitField. SetModifier ORs in one bit,
	/// SetModifiers replaces the whole field, and ClearModifiers zeroes it.
	/// </summary>
	public bool HasModifier(EShipModifierType modType)
	{
		int num = (int)modType;
		return (this.ModifierBitField & 1 << num) != 0;
	}

	public void SetModifier(EShipModifierType modType)
	{
		int num = (int)modType;
		this.ModifierBitField |= 1 << num;
	}

	public void SetModifiers(int field)
	{
		this.ModifierBitField = field;
	}

	public override Collider GetRelevantCollider()
	{
		return this.ExteriorMeshCollider;
	}

	public int GetModifiers()
	{
		return this.ModifierBitField;
	}

	public void ClearModifiers()
	{
		this.ModifierBitField = 0;
	}

	public virtual bool ShouldShowExteriorComponents()
	{
		return true;
	}

	/// <summary>
	/// CloakedVisualAmt rises from 0 to 1 over one second while cloaked and falls back at the same
	/// rate. The two flags make the start and end sounds post once per change of cloak state, not
	/// every frame.
	/// </summary>
	protected virtual void HandleCloakedVisualAmt()
	{
		if (this.GetIsCloakingSystemActive())
		{
			this.CloakedVisualAmt += Time.deltaTime;
		}
		else
		{
			this.CloakedVisualAmt -= Time.deltaTime;
		}
		this.CloakedVisualAmt = Mathf.Clamp01(this.CloakedVisualAmt);
		if (this.Exterior != null)
		{
			if (this.GetIsCloakingSystemActive() && this.canPlayCloakStartSFX)
			{
				PLMusic.PostEvent("play_sx_ship_stargazer_cloaking_start", this.Exterior.gameObject);
				this.canPlayCloakStartSFX = false;
			}
			if (!this.GetIsCloakingSystemActive() && !this.canPlayCloakStartSFX)
			{
				this.canPlayCloakStartSFX = true;
			}
			if (!this.GetIsCloakingSystemActive() && this.canPlayCloakEndSFX)
			{
				PLMusic.PostEvent("play_sx_ship_stargazer_cloaking_end", this.Exterior.gameObject);
				this.canPlayCloakEndSFX = false;
			}
			if (this.GetIsCloakingSystemActive() && !this.canPlayCloakEndSFX)
			{
				this.canPlayCloakEndSFX = true;
			}
		}
	}

	/// <summary>
	/// The activation time starts a 6-second window in UpdateSensorDish during which probes cannot
	/// break this cloak.
	/// </summary>
	public virtual void ActivateCloakingSystem()
	{
		this.IsCloakingSystemActive = true;
		this.IsCloakingSystemBeingPrimed = false;
		this.CloakingSystemPrimeAmt = 0f;
		this.LastCloakingSystemActivatedTime = Time.time;
	}

	/// <summary>
	/// The begin time is stamped only on the first call of a priming run, so repeated calls keep
	/// the original start, though each call resets the prime amount to 0.
	/// </summary>
	public virtual void PrimeCloakingSystem()
	{
		if (!this.IsCloakingSystemBeingPrimed)
		{
			this.LastCloakingSystemBeginPrimedTime = Time.time;
		}
		this.CloakingSystemPrimeAmt = 0f;
		this.IsCloakingSystemBeingPrimed = true;
	}

	/// <summary>
	/// Adds up MaxLevelCharges minus Level over warp-drive programs, skipping other program types.
	/// Example: max 3 at level 1, and max 2 at level 2, gives 2 + 0 = 2.
	/// </summary>
	public int CountUnfilledProgramCharges()
	{
		int num = 0;
		foreach (PLShipComponent plshipComponent in this.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false))
		{
			PLWarpDriveProgram plwarpDriveProgram = plshipComponent as PLWarpDriveProgram;
			if (plwarpDriveProgram != null)
			{
				num += plwarpDriveProgram.MaxLevelCharges - plwarpDriveProgram.Level;
			}
		}
		return num;
	}

	protected virtual void UpdateSensorDish()
	{
		// About one call in 100 prunes destroyed probes from the list.
		if (UnityEngine.Random.Range(0, 100) == 0)
		{
			this.LaunchedProbes.RemoveAll((PLProbeInstance item) => item == null);
		}
		if (PhotonNetwork.isMasterClient)
		{
			foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
			{
				if (plshipInfoBase != null && plshipInfoBase != this && plshipInfoBase.GetIsCloakingSystemActive())
				{
					// Stays float.MaxValue when there are no live probes, so the distance test
					// below cannot pass.
					float num = float.MaxValue;
					foreach (PLProbeInstance plprobeInstance in this.LaunchedProbes)
					{
						if (plprobeInstance != null)
						{
							float num2 = Vector3.SqrMagnitude(plprobeInstance.transform.position - plshipInfoBase.Exterior.transform.position);
							if (num2 < num)
							{
								num = num2;
							}
						}
					}
					// 25600 is 160 squared: a probe within 160 units breaks the cloak, but only
					// after 6 seconds have passed since it was activated.
					if (num < 25600f && Time.time - plshipInfoBase.LastCloakingSystemActivatedTime > 6f)
					{
						plshipInfoBase.SetIsCloakingSystemActive(false);
					}
				}
			}
			// Only the player ship and the academy ship collect probe pickups; 14400 below is 120
			// squared, a 120-unit pickup radius.
			if (this.GetIsPlayerShip() || this.ShipTypeID == EShipType.E_ACADEMY)
			{
				if (PLServer.Instance != null)
				{
					foreach (PLProbePickup plprobePickup in PLGameStatic.Instance.m_AllProbePickups)
					{
						// A pickup qualifies only when it is live, has a MyPEI, is flagged for
						// probe collection and is not already picked up.
						if (!(plprobePickup == null) && plprobePickup.MyPEI != null && !plprobePickup.PickedUp && plprobePickup.PickedUpWithProbe)
						{
							foreach (PLProbeInstance plprobeInstance2 in this.LaunchedProbes)
							{
								if (plprobeInstance2 != null && Vector3.SqrMagnitude(plprobeInstance2.transform.position - plprobePickup.transform.position) < 14400f)
								{
									if (plprobePickup.Give_XP_OnCollect)
									{
										string str = "+1 XP (from probe research)";
										PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(plprobeInstance2.GetPlayerIDOwner());
										if (playerFromPlayerID != null && playerFromPlayerID.GetPhotonPlayer() != null)
										{
											// Each notice goes to the probe's owner and, if that
											// is a different player, also to the cached friendly
											// class-0 player; it expires 6000 ms after the
											// estimated server time.
											PLServer.Instance.photonView.RPC("AddNotificationLocalize", playerFromPlayerID.GetPhotonPlayer(), new object[]
											{
												str,
												-1,
												PLServer.Instance.GetEstimatedServerMs() + 6000,
												false
											});
											PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
											if (cachedFriendlyPlayerOfClass != null && playerFromPlayerID != cachedFriendlyPlayerOfClass && cachedFriendlyPlayerOfClass.GetPhotonPlayer() != null)
											{
												PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
												{
													str,
													-1,
													PLServer.Instance.GetEstimatedServerMs() + 6000,
													false
												});
											}
										}
										PLServer.Instance.AddToShipLog("XP", str, Color.white, false, null, null, -1, 0);
										PLServer.Instance.AddOneCrewXP();
										// Bonus roll is seeded by galaxy seed, hub ID and pickup
										// ID, so a given pickup always rolls the same value; the
										// chance is 0.1 per level of talent 52, so level 3 gives
										// 30%.
										if (playerFromPlayerID != null && (int)playerFromPlayerID.Talents[52] > 0 && new PLRand(PLServer.Instance.GalaxySeed + PLServer.Instance.GetCurrentHubID() + plprobePickup.PickupID).NextFloat() < (int)playerFromPlayerID.Talents[52] * 0.1f)
										{
											str = "+1 XP (from <Probe Specialty: XP Gain> talent)";
											if (playerFromPlayerID != null && playerFromPlayerID.GetPhotonPlayer() != null)
											{
												PLServer.Instance.photonView.RPC("AddNotificationLocalize", playerFromPlayerID.GetPhotonPlayer(), new object[]
												{
													str,
													-1,
													PLServer.Instance.GetEstimatedServerMs() + 6000,
													false
												});
												PLPlayer cachedFriendlyPlayerOfClass2 = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
												if (cachedFriendlyPlayerOfClass2 != null && playerFromPlayerID != cachedFriendlyPlayerOfClass2 && cachedFriendlyPlayerOfClass2.GetPhotonPlayer() != null)
												{
													PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass2.GetPhotonPlayer(), new object[]
													{
														str,
														-1,
														PLServer.Instance.GetEstimatedServerMs() + 6000,
														false
													});
												}
											}
											PLServer.Instance.AddToShipLog("XP", str, Color.white, false, null, null, -1, 0);
											PLServer.Instance.AddOneCrewXP();
										}
									}
									if (plprobePickup.Give_ResearchMaterial_OnCollect)
									{
										// Uses the same seed as the XP bonus roll, so the research
										// type is fixed per pickup; that same index picks the name
										// shown and the ResearchMaterials slot that is
										// incremented.
										PLRand plrand = new PLRand(PLServer.Instance.GalaxySeed + PLServer.Instance.GetCurrentHubID() + plprobePickup.PickupID);
										int num3 = plrand.Next(0, 6);
										string str2 = "+1 [STR0] to supply (from probe research)";
										PLPlayer playerFromPlayerID2 = PLServer.Instance.GetPlayerFromPlayerID(plprobeInstance2.GetPlayerIDOwner());
										if (playerFromPlayerID2 != null && playerFromPlayerID2.GetPhotonPlayer() != null)
										{
											PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", playerFromPlayerID2.GetPhotonPlayer(), new object[]
											{
												str2,
												-1,
												PLServer.Instance.GetEstimatedServerMs() + 6000,
												false,
												PLPawnItem_ResearchMaterial.GetResearchTypeString(num3)
											});
											PLPlayer cachedFriendlyPlayerOfClass3 = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
											if (cachedFriendlyPlayerOfClass3 != null && playerFromPlayerID2 != cachedFriendlyPlayerOfClass3 && cachedFriendlyPlayerOfClass3.GetPhotonPlayer() != null)
											{
												PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass3.GetPhotonPlayer(), new object[]
												{
													str2,
													-1,
													PLServer.Instance.GetEstimatedServerMs() + 6000,
													false,
													PLPawnItem_ResearchMaterial.GetResearchTypeString(num3)
												});
											}
										}
										PLServer.Instance.AddToShipLog("CRW", str2, Color.white, false, null, null, -1, 0);
										PLServer.Instance.ResearchMaterials[num3]++;
									}
									// Every client is told to mark the pickup, and the break stops
									// a second probe from claiming the same pickup in this call.
									this.photonView.RPC("FlagProbePickupAsPickedUp", PhotonTargets.All, new object[]
									{
										plprobePickup.PickupID
									});
									break;
								}
							}
						}
					}
				}
			}
		}
	}

	[PunRPC]
	public void FlagProbePickupAsPickedUp(int inID)
	{
		foreach (PLProbePickup plprobePickup in PLGameStatic.Instance.m_AllProbePickups)
		{
			if (!(plprobePickup == null) && plprobePickup.MyPEI != null && plprobePickup.PickupID == inID)
			{
				plprobePickup.PickedUp = true;
			}
		}
	}

	/// <summary>
	/// Takes the location's position in the list as the index. A location not in the list yields
	/// Count, which gives 1.0: with 4 locations, the third gives 2 / 4 = 0.5.
	/// </summary>
	private float GetPercentCompletedOfLocation(GameObject location)
	{
		int i = 0;
		foreach (GameObject gameObject in this.CurrentRace.Locations)
		{
			if (gameObject == location)
			{
				break;
			}
			i++;
		}
		return this.GetPercentCompletedOfLocationIndex(i);
	}

	private float GetPercentCompletedOfLocationIndex(int locationIndex)
	{
		return (float)locationIndex / (float)this.CurrentRace.Locations.Count;
	}

	/// <summary>
	/// Wraps to 0 after the last location; starting from -1 the next index is 0.
	/// </summary>
	public int GetNextRaceLocationIndex()
	{
		int num = this.m_LastReachedRaceLocationIndex + 1;
		if (num >= this.CurrentRace.Locations.Count)
		{
			num = 0;
		}
		return num;
	}

	/// <summary>
	/// Only the next checkpoint is tested. It counts as reached when the hull is within 500 units,
	/// or 1000 in race 2, and lies past the checkpoint toward the following one. Reaching index 0
	/// right after the last index adds a lap.
	/// </summary>
	private void UpdateRaceInfo()
	{
		int num = 0;
		int num2 = this.m_LastReachedRaceLocationIndex + 1;
		if (num2 >= this.CurrentRace.Locations.Count)
		{
			num2 = 0;
		}
		foreach (GameObject gameObject in this.CurrentRace.Locations)
		{
			if (gameObject != null && num == num2)
			{
				float num3 = Vector3.SqrMagnitude(gameObject.transform.position - this.Exterior.transform.position);
				float num4 = 500f;
				if (this.CurrentRace.RaceID == 2)
				{
					num4 += 500f;
				}
				// Squared distance against a squared radius avoids a square root.
				if (num3 < num4 * num4)
				{
					GameObject gameObject2;
					if (this.CurrentRace.Locations.Count > num + 1)
					{
						gameObject2 = this.CurrentRace.Locations[num + 1];
					}
					else
					{
						gameObject2 = this.CurrentRace.Locations[0];
					}
					Vector3 b = Vector3.Normalize(gameObject2.transform.position - gameObject.transform.position);
					Vector3 a = Vector3.Normalize(this.Exterior.transform.position - gameObject.transform.position);
					// A positive dot means the ship lies on the far side of the checkpoint along
					// the route.
					if (Vector3.Dot(b, a) > 0f)
					{
						if (this.m_LastReachedRaceLocationIndex == this.CurrentRace.Locations.Count - 1 && num == 0)
						{
							this.CompletedLaps++;
						}
						this.m_LastReachedRaceLocationIndex = num;
					}
				}
			}
			num++;
		}
		if (this.m_LastReachedRaceLocationIndex != -1 && this.CurrentRace.Locations.Count > this.m_LastReachedRaceLocationIndex)
		{
			int lastReachedRaceLocationIndex = this.m_LastReachedRaceLocationIndex;
			float percentCompletedOfLocationIndex = this.GetPercentCompletedOfLocationIndex(this.m_LastReachedRaceLocationIndex);
			GameObject location = this.CurrentRace.Locations[this.m_LastReachedRaceLocationIndex];
			GameObject location2;
			if (lastReachedRaceLocationIndex + 1 < this.CurrentRace.Locations.Count)
			{
				location2 = this.CurrentRace.Locations[lastReachedRaceLocationIndex + 1];
			}
			else
			{
				location2 = this.CurrentRace.Locations[0];
			}
			float percentCompletedOfLocation = this.GetPercentCompletedOfLocationIndex(lastReachedRaceLocationIndex + 1);
			float num5 = Vector3.Magnitude(location.transform.position - this.Exterior.transform.position);
			float num6 = Vector3.Magnitude(location2.transform.position - this.Exterior.transform.position);
			// t is the share of distance already covered between the two checkpoints. With 4
			// checkpoints, last reached index 1, and distances 30 and 90, t is 0.25 and the lap
			// percent is lerp(0.25, 0.5, 0.25) = 0.3125. From the last index the target percent is
			// 1 while location2 wraps to index 0.
			float t = num5 / (num5 + num6);
			this.RaceLapPercent = Mathf.Lerp(percentCompletedOfLocationIndex, percentCompletedOfLocation, t);
			this.DistanceToNextRaceLocation = num6;
		}
		if (this.CurrentRace.InProgress && !this.CurrentRace.RaceEnded)
		{
			// Adds this frame's time to the current lap's entry, creating it on the first frame of
			// a lap.
			if (this.LapTimes.Forward.ContainsKey(this.CompletedLaps))
			{
				this.LapTimes.Forward[this.CompletedLaps] = this.LapTimes.Forward[this.CompletedLaps] + Time.deltaTime;
			}
			else
			{
				this.LapTimes.Add(this.CompletedLaps, Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// For AI ships in a displayed race, num2 is the player's place index minus this ship's.
	/// Distance scales the effect between 0.33 and 1, reaching 1 at 200 units. Example: num2 2 at
	/// 100 units gives 1 - 2 × 0.15 × 0.5 = 0.85; the clamp keeps results from 0.6 to 1.4.
	/// </summary>
	public float GetRaceThrustFactor()
	{
		if (!this.GetIsPlayerShip() && this.CurrentRace != null && this.CurrentRace.InProgress && this.CurrentRace.MyDisplay != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			float num = Vector3.Distance(PLEncounterManager.Instance.PlayerShip.Exterior.transform.position, this.Exterior.transform.position);
			int num2 = this.CurrentRace.MyDisplay.OrderedShips.IndexOf(PLEncounterManager.Instance.PlayerShip) - this.CurrentRace.MyDisplay.OrderedShips.IndexOf(this);
			float num3 = Mathf.Clamp(num * 0.005f, 0.33f, 1f);
			return 1f - Mathf.Clamp((float)num2 * 0.15f * num3, -0.4f, 0.4f);
		}
		return 1f;
	}

	/// <summary>
	/// RPC: resets discharge, stamps the time and notifies the server. It takes 8 health from each
	/// present system, clamped to 0 through MaxHealth, and plays the overload sound.
	/// </summary>
	[PunRPC]
	public virtual void Overcharged()
	{
		this.DischargeAmount = 0f;
		this.LastOverchargedTime = Time.time;
		if (PLServer.Instance != null)
		{
			PLServer.Instance.ClientShipOverheat(this.ShipID);
		}
		if (this.WeaponsSystem != null)
		{
			this.WeaponsSystem.Health -= 8f;
			this.WeaponsSystem.Health = Mathf.Clamp(this.WeaponsSystem.Health, 0f, (float)this.WeaponsSystem.MaxHealth);
		}
		if (this.EngineeringSystem != null)
		{
			this.EngineeringSystem.Health -= 8f;
			this.EngineeringSystem.Health = Mathf.Clamp(this.EngineeringSystem.Health, 0f, (float)this.EngineeringSystem.MaxHealth);
		}
		if (this.ComputerSystem != null)
		{
			this.ComputerSystem.Health -= 8f;
			this.ComputerSystem.Health = Mathf.Clamp(this.ComputerSystem.Health, 0f, (float)this.ComputerSystem.MaxHealth);
		}
		if (this.LifeSupportSystem != null)
		{
			this.LifeSupportSystem.Health -= 8f;
			this.LifeSupportSystem.Health = Mathf.Clamp(this.LifeSupportSystem.Health, 0f, (float)this.LifeSupportSystem.MaxHealth);
		}
		PLMusic.PostEvent("play_sx_env_ship_overload", this.Exterior);
	}

	private void ManageModifierBehaviors()
	{
		// Master client only: a corrupted ship at alert level above 1 with a target queues a virus
		// of subtype 13 with about a 0.1% chance per call, unless a CORRUPTION virus is already
		// queued. The post-increment gives each entry a new counter value.
		if (this.HasModifier(EShipModifierType.CORRUPTED) && PhotonNetwork.isMasterClient && this.AlertLevel > 1 && this.TargetShip != null && UnityEngine.Random.value < 0.001f && !this.SendQueueContainsVirusOfType(EVirusType.CORRUPTION))
		{
			PLServer.Instance.photonView.RPC("AddToSendQueue", PhotonTargets.All, new object[]
			{
				this.ShipID,
				this.VirusSendQueueCounter++,
				13,
				PLServer.Instance.GetEstimatedServerMs()
			});
		}
	}

	/// <summary>
	/// Nearest ship in the same faction whose ShipID is not in HostileShips, by squared distance;
	/// returns null when none qualify.
	/// </summary>
	public PLShipInfoBase GetClosestAlliedShip()
	{
		float num = float.MaxValue;
		PLShipInfoBase result = null;
		foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
		{
			if (plshipInfoBase != null && plshipInfoBase != this && plshipInfoBase.FactionID == this.FactionID && !this.HostileShips.Contains(plshipInfoBase.ShipID))
			{
				float num2 = Vector3.SqrMagnitude(plshipInfoBase.Exterior.transform.position - this.Exterior.transform.position);
				if (num2 < num)
				{
					result = plshipInfoBase;
					num = num2;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first match in AllPlayers order whose starting ship is this one. With botsOnly
	/// true, human players of the class are skipped.
	/// </summary>
	public PLPlayer GetRelevantCrewMember(int classID, bool botsOnly = true)
	{
		foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
		{
			if (plplayer != null && plplayer.StartingShip == this && plplayer.GetClassID() == classID)
			{
				if (plplayer.IsBot || !botsOnly)
				{
					return plplayer;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Hidden for the player ship and during the cold-start stage.
	/// </summary>
	public virtual bool ShouldShowWarpChargeUI()
	{
		return !this.GetIsPlayerShip() && this.WarpChargeStage != EWarpChargeStage.E_WCS_COLD_START;
	}

	/// <summary>
	/// Mean of the first three warp charge levels, since 0.333333 is about 1/3: levels 1, 1 and 0.5
	/// give about 0.8333.
	/// </summary>
	public float GetWarpChargePercentTotal()
	{
		return (this.WarpChargeState_Levels[0] + this.WarpChargeState_Levels[1] + this.WarpChargeState_Levels[2]) * 0.333333f;
	}

	public bool SendQueueContainsVirusOfType(EVirusType virusType)
	{
		// Matches queued viruses whose SubType equals the enum's integer value.
		foreach (PLVirus plvirus in this.VirusSendQueue.ForwardDictionary.Values)
		{
			if (plvirus != null && plvirus.SubType == (int)virusType)
			{
				return true;
			}
		}
		return false;
	}

	public void RequestShieldsBeDisabledForShortTime()
	{
		// Each call restarts the 5-second window checked in CollisionShieldShouldBeActive.
		this.LastShieldsDisableRequestTime = Time.time;
	}
}
