/*
 * Turret variants set their stats in constructors on top of inherited turret classes and override
 * hooks for prefab path, auto-aim, kickback and post-charge effects. A mini grenade scores nearby
 * hostiles to decide when to detonate, then damages them and nearby ship systems by the same
 * distance bands. A homing missile resolves its ships from IDs, steers by torque toward a heading
 * that is smoothed over time, syncs over Photon and spreads distance-scaled damage when it
 * explodes. A mission-driven toggle shows or hides child components, and a base behaviour caches
 * the transform, rigidbody and photon view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

	public class PLMegaTurret_Proj : PLRailgunTurret
	{
		/// <summary>
		/// Inherited stats are overwritten with fixed values after the base constructor runs, so
		/// these values win over anything the railgun base sets.
		/// </summary>
		public PLMegaTurret_Proj(int inLevel = 0, int inSubTypeData = 1) : base(inLevel, inSubTypeData)
		{
			this.Name = "Retrofitted Coil Gun";
			this.Desc = "Projectile-based main turret. Originally manufactured during the Old Wars, it has since been refurbished and improved.";
			this.m_Damage = 100f;
			this.MinFireDelay = 0.75f;
			this.FireDelay = 0.75f;
			this.HeatGeneratedOnFire = 0.24f;
			this.m_MaxPowerUsage_Watts = 12000f;
			this.m_ProjSpeed = 3000f;
			this.SubType = 6;
			this.m_MarketPrice = 11600;
			this.CargoVisualPrefabID = 5;
			this.m_SlotType = ESlotType.E_COMP_MAINTURRET;
			this.m_KickbackForceMultiplier = 0.2f;
			this.m_IconTexture = (Texture2D)Resources.Load("Icons/8_Weapons");
			this.OnFire_CameraShakeAmt = 0.2f;
			this.m_AutoAimMinDotPrd = 0.99f;
			this.AutoAimEnabled = true;
			this.IsMainTurret = true;
			this.HasTrackingMissileCapability = true;
			this.HasPulseLaser = true;
		}

		/// <summary>
		/// Auto-aim tracking is on only when the ship is a drone or the controlling player is a
		/// bot. If no player is found for the controller ID, the bot flag stays false.
		/// </summary>
		protected override bool AutoAimTrackingIsEnabled()
		{
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.ShipStats.Ship.GetCurrentTurretControllerPlayerID(this.TurretID));
			bool isBotControlled = false;
			if (playerFromPlayerID != null && playerFromPlayerID.IsBot)
			{
				isBotControlled = true;
			}
			return isBotControlled || this.ShipStats.Ship.IsDrone;
		}

		public override void Fire(int inProjID, Vector3 dir)
		{
			base.Fire(inProjID, dir);
			if (this.TurretInstance != null)
			{
				// The impulse points opposite the firing direction and acts at the turret's
				// position, so an off-centre turret also twists the ship. With a multiplier of 0.2
				// the impulse is 240 times the length of dir. No kickback is applied when no
				// turret instance exists.
				this.ShipStats.Ship.Exterior.GetComponent<Rigidbody>().AddForceAtPosition(-1200f * dir * this.m_KickbackForceMultiplier, this.TurretInstance.transform.position, ForceMode.Impulse);
			}
		}

		protected override string GetTurretPrefabPath()
		{
			return "NetworkPrefabs/Component_Prefabs/MegaTurret_Proj";
		}
	}

	public class PLMegaTurret_RapidFire : PLMegaTurret
	{
		public PLMegaTurret_RapidFire(int inLevel = 0, int inSubTypeData = 1) : base(0)
		{
			this.Name = "RapidFire";
			this.Desc = "Overclocked main turret designed to fire quick and devastating blasts. It has an integrated stabilizing platform that reduces kickback. It has a max range of 10 km.";
			this.m_Damage = 300f;
			this.SubType = 3;
			this.m_MarketPrice = 39200;
			this.FireDelay = 7f;
			this.m_MaxPowerUsage_Watts = 14000f;
			this.CargoVisualPrefabID = 5;
			this.TurretRange = 10000f;
			this.BeamColor = new Color(0.1f, 0.1f, 1.5f);
			this.MegaTurretExplosionID = 0;
			this.m_KickbackForceMultiplier = 0.5f;
			this.m_AutoAimMinDotPrd = 0.98f;
			// This scales the heat value left by the base constructor rather than setting it
			// outright, so each shot makes 70% of the base turret's heat.
			this.HeatGeneratedOnFire *= 0.7f;
			this.AutoAimEnabled = true;
			this.IsMainTurret = true;
			this.HasTrackingMissileCapability = true;
			this.TrackerMissileReloadTime = 8f;
		}

		protected override string GetTurretPrefabPath()
		{
			return "NetworkPrefabs/Component_Prefabs/MegaTurret_RF";
		}
	}

	public class PLMegaTurret_WDExperiment : PLMegaTurret
	{
		public PLMegaTurret_WDExperiment(int inLevel = 0, int inSubTypeData = 1) : base(0)
		{
			this.Name = "W.D. Prototype \"FlashFire\"";
			this.Desc = "W.D. Corporation's Space Weapons Prototype 55. It is a main turret designed to cause fires and overheat the reactor of a target ship. Testing has shown that the prototype can overheat its own reactor.";
			this.m_Damage = 450f;
			this.SubType = 4;
			this.m_MarketPrice = 19200;
			this.FireDelay = 12f;
			this.m_MaxPowerUsage_Watts = 14000f;
			this.CargoVisualPrefabID = 5;
			this.TurretRange = 10000f;
			this.BeamColor = new Color(1.5f, 0.8f, 0.1f);
			this.MegaTurretExplosionID = 0;
			this.m_KickbackForceMultiplier = 2f;
			this.m_AutoAimMinDotPrd = 0.98f;
			this.AutoAimEnabled = true;
			this.IsMainTurret = true;
			this.HasTrackingMissileCapability = true;
			this.TrackerMissileReloadTime = 9f;
			this.DamageType = EDamageType.E_FIRE;
			this.Experimental = true;
		}

		protected override string GetDamageTypeString()
		{
			return "FIRE (BEAM)";
		}

		/// <summary>
		/// After the base charge completes, the firing ship's own reactor heats by 1.5 times the
		/// damage. With m_Damage at 450, that adds 675 to ReactorTempCurrent on each completed
		/// charge.
		/// </summary>
		protected override void ChargeComplete(int inProjID, Vector3 dir)
		{
			base.ChargeComplete(inProjID, dir);
			this.ShipStats.ReactorTempCurrent += this.m_Damage * 1.5f;
		}

		protected override string GetTurretPrefabPath()
		{
			return "NetworkPrefabs/Component_Prefabs/MegaTurret_WDExperiment";
		}
	}

	public class PLMiniGrenadeInstance : PLGrenadeInstance
	{
		public Light MainLight;

		private float LightAlpha;

		/// <summary>
		/// Uses the same hostility, location and distance bands as Explode, so the score predicts
		/// how many targets would be hit. Trace with DamageRadius 7: a target 1 away has closeness
		/// 0.857 and adds 1. One 4 away has 0.43 and adds 0.5. One 6 away has 0.14 and adds
		/// nothing. Without an owner the score is 0.
		/// </summary>
		public override float CalculateDetonationScore()
		{
			float score = 0f;
			PLPlayer playerOwner = this.PlayerOwner;
			if (playerOwner != null)
			{
				foreach (PLCombatTarget combatTarget in PLGameStatic.Instance.AllCombatTargets)
				{
					// A target counts when its friendly flag differs from "owner is on team 0", is
					// alive, and shares the grenade's current location.
					if (combatTarget != null && !combatTarget.IsDead && combatTarget.GetIsFriendly() != ((int)playerOwner.TeamID == 0) && combatTarget.MyCurrentTLI == this.MyTLI)
					{
						float sqrDist = Vector3.SqrMagnitude(combatTarget.transform.position - base.transform.position);
						// Comparing squared distances skips the square root for targets out of
						// range.
						if (sqrDist < this.DamageRadius * this.DamageRadius)
						{
							float dist = Mathf.Sqrt(sqrDist);
							float closeness = 1f - Mathf.Clamp01(dist / this.DamageRadius);
							if (closeness > 0.75f)
							{
								score += 1f;
							}
							else if (closeness > 0.25f)
							{
								score += 0.5f;
							}
						}
					}
				}
			}
			return score;
		}

		protected override void Start()
		{
			base.Start();
			PLMusic.PostEvent("play_sx_player_item_minigrenade_ambient", base.gameObject);
			this.m_UpdateTimingFactor = 1.5f;
		}

		/// <summary>
		/// The sound plays on every client that runs this, but only the master client applies
		/// damage; base.Explode runs in both cases.
		/// </summary>
		[PunRPC]
		public override void Explode()
		{
			PLMusic.PostEvent("play_sx_player_item_minigrenade_explode", base.gameObject);
			if (PhotonNetwork.isMasterClient)
			{
				PLPlayer playerOwner = this.PlayerOwner;
				if (playerOwner != null)
				{
					foreach (PLCombatTarget combatTarget in PLGameStatic.Instance.AllCombatTargets)
					{
						if (combatTarget != null && !combatTarget.IsDead && combatTarget.GetIsFriendly() != ((int)playerOwner.TeamID == 0) && combatTarget.MyCurrentTLI == this.MyTLI)
						{
							float sqrDist = Vector3.SqrMagnitude(combatTarget.transform.position - base.transform.position);
							if (sqrDist < this.DamageRadius * this.DamageRadius)
							{
								float dist = Mathf.Sqrt(sqrDist);
								float closeness = 1f - Mathf.Clamp01(dist / this.DamageRadius);
								// Damage is credited to the owner's pawn, or to -1 when the owner
								// has no pawn.
								int inDamageSourceTargetID = -1;
								if (playerOwner.GetPawn() != null)
								{
									inDamageSourceTargetID = playerOwner.GetPawn().CombatTargetID;
								}
								// Targets in the inner quarter of the radius take full DamageMax.
								// The middle band takes damage scaled by closeness, so with
								// DamageMax 40 a closeness of 0.5 gives 20. The outer quarter
								// takes nothing.
								if (closeness > 0.75f)
								{
									combatTarget.TakeDamage(this.DamageMax, true, inDamageSourceTargetID);
								}
								else if (closeness > 0.25f)
								{
									combatTarget.TakeDamage(closeness * this.DamageMax, true, inDamageSourceTargetID);
								}
							}
						}
					}
					// Systems on the ship at the grenade's location take 5% of scaled damage, and
					// only when closeness exceeds 0.4. With closeness 0.6 and DamageMax 40, a
					// system takes 1.2.
					if (this.MyTLI != null && this.MyTLI.MyShipInfo != null)
					{
						foreach (PLSystemInstance systemInstance in this.MyTLI.MyShipInfo.RepairableSystemInstances)
						{
							if (systemInstance != null && systemInstance.MySystem != null)
							{
								float sqrDist = Vector3.SqrMagnitude(systemInstance.transform.position - base.transform.position);
								if (sqrDist < this.DamageRadius * this.DamageRadius)
								{
									float dist = Mathf.Sqrt(sqrDist);
									float closeness = 1f - Mathf.Clamp01(dist / this.DamageRadius);
									if (closeness > 0.4f)
									{
										systemInstance.MySystem.TakeDamage(closeness * this.DamageMax * 0.05f);
										// Notifications go only to human players on team 0.
										if ((int)playerOwner.TeamID == 0 && !playerOwner.IsBot)
										{
											PLServer.Instance.SendSystemDmgNotification(playerOwner, systemInstance.MySystem.SystemID, this.MyTLI.MyShipInfo);
										}
									}
								}
							}
						}
					}
				}
			}
			base.Explode();
		}

		protected override void Update()
		{
			base.Update();
			this.ApplyLightAlpha();
		}

		/// <summary>
		/// The light pulses between off and full. The pulse rate grows with the fraction of
		/// lifetime used: at half lifetime alpha moves 6 per second, so a full rise takes about a
		/// sixth of a second. At spawn t is 0 and the light stays still. Intensity ranges from 0 to
		/// 8.
		/// </summary>
		private void ApplyLightAlpha()
		{
			float t = Mathf.Clamp01(this.Lifetime / this.MaxLifetime);
			if (this.LightAlpha >= 1f)
			{
				this.LightGoingUp = false;
			}
			else if (this.LightAlpha <= 0f)
			{
				this.LightGoingUp = true;
			}
			if (this.MyLauncher != null)
			{
				// DamageMax is refreshed every frame from the launcher, so the field default of 40
				// only holds when there is no launcher.
				this.DamageMax = (float)this.MyLauncher.CalcGrenadePower();
			}
			if (this.LightGoingUp)
			{
				this.LightAlpha += Time.deltaTime * 12f * Mathf.Clamp01(t);
			}
			else
			{
				this.LightAlpha -= Time.deltaTime * 12f * Mathf.Clamp01(t);
			}
			this.MainLight.intensity = Mathf.Clamp01(this.LightAlpha) * 8f;
		}

		private bool LightGoingUp = true;

		/// <summary>
		/// The radius is shared by the detonation score and by both damage passes in Explode.
		/// </summary>
		public float DamageRadius = 7f;

		public float DamageMax = 40f;
	}

	public class PLMissileTurret : PLLaserTurret
	{
		/// <summary>
		/// The base is built at level 0, then Level and SubTypeData are set directly. Power is
		/// recalculated last because UpdateMaxPowerUsageWatts depends on the level now set.
		/// </summary>
		public PLMissileTurret(int inLevel = 0, int inSubTypeData = 0) : base(0, 0)
		{
			this.Name = "Missile Turret";
			this.Desc = "Long range missile weapon with low-damage laser. Uses the active tracker missiles. It is also capable of shooting down some missles.";
			this.m_Damage = 40f;
			this.FireDelay = 4f;
			this.SubType = 10;
			this.m_MarketPrice = 12500;
			this.Level = inLevel;
			this.SubTypeData = (short)inSubTypeData;
			this.TurretRange = 8000f;
			this.CargoVisualPrefabID = 3;
			this.HasTrackingMissileCapability = true;
			this.TrackerMissileReloadTime = 15f;
			this.PlayShootSFX = "play_ship_generic_external_weapon_laser_shoot";
			this.StopShootSFX = "";
			this.PlayProjSFX = "play_ship_generic_external_weapon_laser_projectile";
			this.StopProjSFX = "stop_ship_generic_external_weapon_laser_projectile";
			this.UpdateMaxPowerUsageWatts();
		}

		public override void UpdateMaxPowerUsageWatts()
		{
			// Power is 3200 W scaled by LevelMultiplier for the current level.
			this.CalculatedMaxPowerUsage_Watts = 3200f * this.LevelMultiplier(0.2f, 1f);
		}

		protected override string GetTurretPrefabPath()
		{
			return "NetworkPrefabs/Component_Prefabs/MissileTurret";
		}
	}

	public class PLMissionStatus_ToggleGameObject : MonoBehaviour
	{
		/// <summary>
		/// Components are gathered once at Start, so children added later are not toggled.
		/// </summary>
		private void Start()
		{
			this.MyRenderers = base.GetComponentsInChildren<Renderer>();
			this.MyColliders = base.GetComponentsInChildren<Collider>();
			this.MyLights = base.GetComponentsInChildren<Light>();
			this.MyDAIs = base.GetComponentsInChildren<PLDialogueActorInstance>();
		}

		private void Update()
		{
			this.DeterminePreferedVisibility();
			this.ApplyPreferedVisibility();
		}

		/// <summary>
		/// Visibility resets to hidden every frame and stays hidden until the server exists and has
		/// run for more than 5 seconds. The checks run in order and the first enabled flag whose
		/// mission state matches shows the object.
		/// </summary>
		private void DeterminePreferedVisibility()
		{
			this.PreferVisible = false;
			if (PLServer.Instance != null && PLServer.Instance.lifetime > 5f)
			{
				if (this.Show_When_Mission_InProgress && PLServer.Instance.HasActiveMissionWithID(this.MissionID))
				{
					this.PreferVisible = true;
				}
				else if (this.Show_When_Mission_NotYetStarted && PLServer.Instance.HasYetToStartMissionWithID(this.MissionID))
				{
					this.PreferVisible = true;
				}
				else if (this.Show_When_Mission_Failed && PLServer.Instance.HasFailedMissionWithID(this.MissionID))
				{
					this.PreferVisible = true;
				}
				else if (this.Show_When_Mission_Completed && PLServer.Instance.HasCompletedMissionWithID(this.MissionID))
				{
					this.PreferVisible = true;
				}
			}
		}

		/// <summary>
		/// This runs every frame, so it overrides any other code that enables or disables these
		/// components.
		/// </summary>
		private void ApplyPreferedVisibility()
		{
			foreach (Renderer renderer in this.MyRenderers)
			{
				renderer.enabled = this.PreferVisible;
			}
			foreach (Collider collider in this.MyColliders)
			{
				collider.enabled = this.PreferVisible;
			}
			foreach (Light light in this.MyLights)
			{
				light.enabled = this.PreferVisible;
			}
			foreach (PLDialogueActorInstance dialogueActorInstance in this.MyDAIs)
			{
				dialogueActorInstance.enabled = this.PreferVisible;
			}
		}

		public int MissionID = -1;

		public bool Show_When_Mission_NotYetStarted = false;

		public bool Show_When_Mission_InProgress = false;

		public bool Show_When_Mission_Completed = false;

		public bool Show_When_Mission_Failed = false;

		private Renderer[] MyRenderers;

		private Collider[] MyColliders;

		private Light[] MyLights;

		private PLDialogueActorInstance[] MyDAIs;

		private bool PreferVisible = false;
	}

	public class PLMissle : PLProjectile
	{
		public PLShipInfoBase TargetShip;

		public PLShipInfoBase OwnerShip;

		public ParticleSystem SmokeSys;

		/// <summary>
		/// Cached only when a smoke system is assigned.
		/// </summary>
		protected ParticleSystem.EmissionModule SmokeSys_Emm;

		/// <summary>
		/// The owner writes its rigidbody position here each physics step, and remote copies
		/// receive it from the stream. Vector3.zero means no sync yet, so remote correction is
		/// skipped.
		/// </summary>
		protected Vector3 m_SyncedWorldPosition;

		private float LastWorldPosSyncTime;

		/// <summary>
		/// When false, collisions with the owner ship's exterior mesh collider are ignored once the
		/// owner is resolved.
		/// </summary>
		protected bool CanHitOwner;

		protected bool ShouldLeadTargetShip;

		public bool ExplodeWhenWithinExplodeRanage;

		public void SetLerpedHeading(Vector3 inHeading)
		{
			this.LerpedHeading = inHeading;
		}

		public void SetLerpedSpeed(float inSpeed)
		{
			this.LerpedSpeed = inSpeed;
		}

		public void SetShouldLeadTargetShip(bool inShouldLead)
		{
			this.ShouldLeadTargetShip = inShouldLead;
		}

		/// <summary>
		/// The smoothed heading starts at the current facing, so the missile begins flying
		/// straight.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			this.LerpedHeading = base.transform.forward;
			this.MyRenderer = base.GetComponent<Renderer>();
			this.MyCollider = base.GetComponent<Collider>();
			this.MyRigidbody.drag = 0.6f;
			this.MyRigidbody.angularDrag = 9f;
			this.MyRigidbody.mass = 20f;
			this.m_MissileFlag = true;
			this.LaserCanCauseExplosion = true;
			if (this.SmokeSys != null)
			{
				this.SmokeSys_Emm = this.SmokeSys.emission;
			}
		}

		public override float GetDamagePotential()
		{
			return this.MaxDamage;
		}

		/// <summary>
		/// Argument order must match ManualFullSync's parameters exactly; DmgRadius comes before
		/// MaxDamage there too. Without a rigidbody, zero velocity is sent.
		/// </summary>
		public void SendFullSyncToOthers()
		{
			if (this.MyRigidbody == null)
			{
				this.MyRigidbody = base.GetComponent<Rigidbody>();
			}
			if (this.MyRigidbody != null)
			{
				this.photonView.RPC("ManualFullSync", PhotonTargets.Others, new object[]
				{
					this.TurnFactor,
					this.TrackingPower,
					this.Speed,
					this.TrackingDelay,
					this.LockOnRange,
					this.DmgRadius,
					this.MaxDamage,
					this.LerpedSpeed,
					this.LerpedHeading,
					this.AccelerationFactor,
					this.ShouldLeadTargetShip,
					this.MyRigidbody.velocity
				});
			}
			else
			{
				if (PLNetworkManager.Instance.IsInternalBuild)
				{
					Debug.Log("no rb on missile:" + base.gameObject.name, base.gameObject);
				}
				this.photonView.RPC("ManualFullSync", PhotonTargets.Others, new object[]
				{
					this.TurnFactor,
					this.TrackingPower,
					this.Speed,
					this.TrackingDelay,
					this.LockOnRange,
					this.DmgRadius,
					this.MaxDamage,
					this.LerpedSpeed,
					this.LerpedHeading,
					this.AccelerationFactor,
					this.ShouldLeadTargetShip,
					Vector3.zero
				});
			}
		}

		/// <summary>
		/// Overwrites the local flight settings with the sender's. The velocity is applied only if
		/// a rigidbody can be found.
		/// </summary>
		[PunRPC]
		public void ManualFullSync(float inTurnFactor, float inTrackingPower, float inSpeed, float inTrackingDelay, float inLockOnRange, float inDmgRadius, float inMaxDamage, float inLerpedSpeed, Vector3 inLerpedHeading, float inAccelFactor, bool inShouldLeadTargetShip, Vector3 curVel)
		{
			this.TurnFactor = inTurnFactor;
			this.TrackingPower = inTrackingPower;
			this.Speed = inSpeed;
			this.TrackingDelay = inTrackingDelay;
			this.LockOnRange = inLockOnRange;
			this.MaxDamage = inMaxDamage;
			this.DmgRadius = inDmgRadius;
			this.LerpedSpeed = inLerpedSpeed;
			this.LerpedHeading = inLerpedHeading;
			this.AccelerationFactor = inAccelFactor;
			this.ShouldLeadTargetShip = inShouldLeadTargetShip;
			if (this.MyRigidbody == null)
			{
				this.MyRigidbody = base.GetComponent<Rigidbody>();
			}
			if (this.MyRigidbody != null)
			{
				this.MyRigidbody.velocity = curVel;
			}
		}

		/// <summary>
		/// Ships are looked up from their IDs on each call until found. On the call that first
		/// resolves the owner, the collider is enabled, the owner's hull collision is ignored
		/// unless CanHitOwner, and OnOwnerShipValid runs.
		/// </summary>
		protected void UpdateOwnerAndTargetShips()
		{
			if (this.TargetShipID != -1 && this.TargetShip == null)
			{
				this.TargetShip = PLEncounterManager.Instance.GetShipFromID(this.TargetShipID);
			}
			if (this.OwnerShipID != -1 && this.OwnerShip == null)
			{
				this.OwnerShip = PLEncounterManager.Instance.GetShipFromID(this.OwnerShipID);
				if (this.OwnerShip != null)
				{
					base.GetComponent<Collider>().enabled = true;
					if (!this.CanHitOwner && this.OwnerShip.GetExteriorMeshCollider() != null)
					{
						Physics.IgnoreCollision(this.OwnerShip.GetExteriorMeshCollider(), this.MyCollider);
					}
					this.OnOwnerShipValid();
				}
			}
		}

		public override void Update()
		{
			base.Update();
			this.UpdateOwnerAndTargetShips();
			// The missile re-registers itself whenever it is missing from the server's active
			// projectile list.
			if (!PLServer.Instance.m_ActiveProjectiles.Contains(this))
			{
				PLServer.Instance.m_ActiveProjectiles.Add(this);
			}
			// Proximity fuse: it arms once the missile is within about 0.87 of ExplodeRange, since
			// the squared range is scaled by 0.75. It then fires when the distance grows past
			// ExplodeRange, after the closest pass. With ExplodeRange 100, it arms under about
			// 86.6 and detonates beyond 100. With the default float.MinValue, the square overflows
			// to positive infinity, so it arms on the first check and never fires.
			if (this.TargetShip != null && this.ExplodeWhenWithinExplodeRanage)
			{
				if (!this.GotWithinExplodeRange)
				{
					if ((this.TargetShip.GetCurrentSensorPosition() - base.transform.position).sqrMagnitude < this.ExplodeRange * this.ExplodeRange * 0.75f)
					{
						this.GotWithinExplodeRange = true;
					}
				}
				else if ((this.TargetShip.GetCurrentSensorPosition() - base.transform.position).sqrMagnitude > this.ExplodeRange * this.ExplodeRange)
				{
					this.Explode(null, base.transform.position, base.transform.forward);
				}
			}
		}

		public override void FixedUpdate()
		{
			base.FixedUpdate();
			Vector3 desiredHeading = base.transform.forward;
			Vector3 toTarget = Vector3.zero;
			float distToTarget = 1000f;
			if (this.TargetShip != null)
			{
				// Lead time is distance divided by the sum of both speeds, clamped to 5 seconds.
				// For example, 2000 divided by (300 + 100) gives 5 s. The missile's predicted
				// position uses a direction blended one third from its velocity toward its facing.
				if (this.ShouldLeadTargetShip && this.TargetShip.ExteriorRigidbody != null)
				{
					distToTarget = (this.TargetShip.GetCurrentSensorPosition() - base.transform.position).magnitude;
					float timeToTarget = distToTarget / (this.MyRigidbody.velocity.magnitude + this.TargetShip.ExteriorRigidbody.velocity.magnitude);
					timeToTarget = Mathf.Clamp(timeToTarget, 0f, 5f);
					Vector3 predictedTargetPos = this.TargetShip.GetCurrentSensorPosition() + this.TargetShip.ExteriorRigidbody.velocity * timeToTarget;
					Vector3 travelDir = Vector3.Lerp(this.MyRigidbody.velocity.normalized, base.transform.forward, 0.33f);
					Vector3 predictedOwnPos = base.transform.position + travelDir * this.MyRigidbody.velocity.magnitude * timeToTarget;
					toTarget = (predictedTargetPos - predictedOwnPos).normalized;
				}
				else
				{
					// Without leading, it aims at the exterior transform position, not the sensor
					// position used when leading.
					toTarget = this.TargetShip.Exterior.transform.position - base.transform.position;
					distToTarget = toTarget.magnitude;
					toTarget = toTarget.normalized;
				}
			}
			// The owner steers straight at the target. A remote copy pushes toward the synced
			// position and adds the target direction to its current facing, so its turn is
			// softened.
			if (this.photonView != null)
			{
				if (this.photonView.isMine)
				{
					this.m_SyncedWorldPosition = this.MyRigidbody.position;
					if (toTarget != Vector3.zero && this.TrackingEnabled())
					{
						desiredHeading = toTarget;
					}
				}
				else if (this.m_SyncedWorldPosition != Vector3.zero)
				{
					// syncAge is seconds since the last sync, clamped to 1. The correction applies
					// only while the sync is younger than 0.99 s, and it weakens as the sync ages.
					float syncAge = Mathf.Clamp01(Time.fixedTime - this.LastWorldPosSyncTime);
					if (syncAge < 0.99f)
					{
						Vector3 projectedPos = base.transform.position + this.MyRigidbody.velocity * (1f - syncAge);
						Vector3 interpedPos = Vector3.Lerp(this.m_SyncedWorldPosition, base.transform.position, syncAge) - projectedPos;
						this.MyRigidbody.AddForce(interpedPos * 0.5f, ForceMode.Force);
					}
					if (toTarget != Vector3.zero && this.TrackingEnabled())
					{
						desiredHeading += toTarget;
					}
				}
			}
			else if (toTarget != Vector3.zero && this.TrackingEnabled())
			{
				desiredHeading = toTarget;
			}
			// Turning starts only after TrackingDelay. Once armed, the missile turns a fifth as
			// fast. With TurnFactor 0.1 and a 0.02 s step, the heading slerps 0.04 per step before
			// arming and 0.008 after.
			if (this.Lifetime > this.TrackingDelay)
			{
				if (this.GotWithinExplodeRange)
				{
					this.LerpedHeading = Vector3.SlerpUnclamped(this.LerpedHeading, desiredHeading, Mathf.Clamp01(Time.fixedDeltaTime * this.TurnFactor * 4f));
				}
				else
				{
					this.LerpedHeading = Vector3.SlerpUnclamped(this.LerpedHeading, desiredHeading, Mathf.Clamp01(Time.fixedDeltaTime * this.TurnFactor * 20f));
				}
			}
			if (this.ShouldLerpSpeed)
			{
				this.LerpedSpeed = Mathf.Lerp(this.LerpedSpeed, this.Speed, Mathf.Clamp01(Time.fixedDeltaTime * this.AccelerationFactor));
			}
			PLGlobal.RotateRigidbodyWithTorque(this.MyRigidbody, Quaternion.LookRotation(this.LerpedHeading), 450f * this.TurnFactor);
			// Closing speed is the drop in distance per second. Thrust halves as the missile
			// closes faster: at 0 or when receding the factor is 2, at 100 it is 1, and from 180
			// it is floored at 0.2. With no target, the distance stays 1000, so after the first
			// step the factor is 2.
			float closingSpeed = this.Last_DistToTarget - distToTarget;
			closingSpeed /= Time.fixedDeltaTime;
			float thrustFactor = 2f - Mathf.Clamp(closingSpeed * 0.01f, 0f, 2f);
			thrustFactor = Mathf.Clamp(thrustFactor, 0.2f, 2f);
			// Thrust drops near the target: 15 under 40 units, 20 under 80, and 25 otherwise.
			if (distToTarget < 40f)
			{
				this.MyRigidbody.AddRelativeForce(Vector3.forward * this.LerpedSpeed * 15f * thrustFactor, ForceMode.Force);
			}
			else if (distToTarget < 80f)
			{
				this.MyRigidbody.AddRelativeForce(Vector3.forward * this.LerpedSpeed * 20f * thrustFactor, ForceMode.Force);
			}
			else
			{
				this.MyRigidbody.AddRelativeForce(Vector3.forward * this.LerpedSpeed * 25f * thrustFactor, ForceMode.Force);
			}
			this.Last_DistToTarget = distToTarget;
		}

		protected virtual bool TrackingEnabled()
		{
			return true;
		}

		protected virtual void OnOwnerShipValid()
		{
		}

		/// <summary>
		/// The IsDestroyed guard makes repeat calls, including the OnDestroyed echoes each client
		/// sends, do nothing. A direct hit sends full MaxDamage to the master client by RPC; splash
		/// damage follows.
		/// </summary>
		public override void Explode(PLSpaceTarget target, Vector3 pos, Vector3 norm)
		{
			if (!this.IsDestroyed)
			{
				this.IsDestroyed = true;
				if (this.SFXName != "")
				{
					PLMusic.PostEvent("stop_" + this.SFXName, base.gameObject);
					this.SFXName = "";
				}
				if (target != null)
				{
					PLServer.Instance.photonView.RPC("ServerTakeDamageProjectile", PhotonTargets.MasterClient, new object[]
					{
						target.SpaceTargetID,
						this.MaxDamage,
						false,
						this.ProjID,
						(int)this.MyDamageType,
						this.TargetShipSystemID,
						this.OwnerShipID,
						this.TurretID
					});
					PLShipInfoBase targetShipInfo = target as PLShipInfoBase;
					if (targetShipInfo != null)
					{
						PLGlobal.Instance.CreateShieldEffectLight(pos, targetShipInfo.ExteriorTransformCached, 0.5f, targetShipInfo);
					}
				}
				List<PLSpaceTarget> spaceTargets = new List<PLSpaceTarget>();
				spaceTargets.AddRange(PLEncounterManager.Instance.AllSpaceTargets.Values);
				// A copy of the target dictionary is iterated, so changes to it while damage is
				// dealt don't disturb the loop.
				foreach (PLSpaceTarget spaceTarget in spaceTargets)
				{
					PLShipInfoBase shipInfo = spaceTarget as PLShipInfoBase;
					if (shipInfo != null && shipInfo.Exterior != null)
					{
						if (shipInfo.ExteriorRigidbody != null)
						{
							// Every ship with a rigidbody, including the direct target, is pushed
							// on every client. With MaxDamage 3500, the force is 140000 over a
							// radius of 7000.
							shipInfo.ExteriorRigidbody.AddExplosionForce(this.MaxDamage * 40f, pos, this.DmgRadius * 2f);
						}
						// The direct target is skipped here so it isn't damaged twice. With
						// DmgRadius 3500, a ship 1750 away has closeness 0.5 and takes 1750
						// damage; hits of 1 or less are dropped.
						if (shipInfo != target)
						{
							float dist = (shipInfo.ExteriorTransformCached.position - pos).magnitude;
							float closeness = 1f - Mathf.Clamp01(dist / this.DmgRadius);
							if (PhotonNetwork.isMasterClient && this.MaxDamage * closeness > 1f)
							{
								shipInfo.TakeDamage(this.MaxDamage * closeness, false, this.MyDamageType, UnityEngine.Random.Range(0f, 1f), this.TargetShipSystemID, this.OwnerShip, this.TurretID);
							}
							if (closeness > 0.6f)
							{
								PLGlobal.Instance.CreateShieldEffectLight(pos, shipInfo.ExteriorTransformCached, 1f, shipInfo);
							}
						}
						if (PhotonNetwork.isMasterClient && shipInfo.ShipTypeID == EShipType.E_MATRIX_DRONE)
						{
							PLMatrixDroneInfo matrixDroneInfo = shipInfo as PLMatrixDroneInfo;
							if (matrixDroneInfo != null)
							{
								foreach (PLMatrixPoint matrixPoint in matrixDroneInfo.MatrixPoints)
								{
									if (matrixPoint.IsActiveAndBlocking())
									{
										float pointDist = (matrixPoint.transform.position - pos).magnitude;
										// Matrix points are hit only within the inner half of the
										// damage radius.
										if (1f - Mathf.Clamp01(pointDist / this.DmgRadius) > 0.5f)
										{
											matrixPoint.OnHit(this.OwnerShip);
										}
									}
								}
							}
						}
					}
					else if (spaceTarget != null)
					{
						float targetDist = (spaceTarget.transform.position - pos).magnitude;
						float targetCloseness = 1f - Mathf.Clamp01(targetDist / this.DmgRadius);
						if (PhotonNetwork.isMasterClient && this.MaxDamage * targetCloseness > 1f)
						{
							spaceTarget.TakeDamage(this.MaxDamage * targetCloseness);
						}
					}
				}
				// Visuals are hidden at once while the object lives on. The owner network-destroys
				// it after 3 s, and other clients are told to explode at this position. An object
				// without a photon view is destroyed at once.
				this.EmitExplostionParticleSystem(pos, null);
				if (this.MyRenderer != null)
				{
					this.MyRenderer.enabled = false;
				}
				if (this.MyCollider != null)
				{
					this.MyCollider.enabled = false;
				}
				foreach (GameObject visibleObject in this.VisibleObjects)
				{
					if (visibleObject != null && visibleObject.activeSelf)
					{
						visibleObject.SetActive(false);
					}
				}
				if (this.photonView != null)
				{
					if (this.photonView.isMine)
					{
						base.StartCoroutine(this.DestroyInTime(3f));
					}
					this.photonView.RPC("OnDestroyed", PhotonTargets.Others, new object[]
					{
						base.transform.position
					});
				}
				else if (this.photonView == null)
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
		}

		/// <summary>
		/// A remote explosion has a null target, so no direct-hit RPC is repeated. Splash damage
		/// still runs if this client is master, so damage happens on the master whether or not it
		/// owns the missile.
		/// </summary>
		[PunRPC]
		public virtual void OnDestroyed(Vector3 inLoc)
		{
			this.Explode(null, inLoc, Vector3.up);
		}

		private IEnumerator DestroyInTime(float inSec)
		{
			yield return new WaitForSeconds(inSec);
			PhotonNetwork.Destroy(base.gameObject);
			yield break;
		}

		/// <summary>
		/// Fields are read in the order they are written. The position sent is the synced position
		/// plus one second of velocity. If a cast fails, the remaining fields keep their old values
		/// and the sync time is not updated.
		/// </summary>
		protected virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			if (stream.isWriting)
			{
				stream.SendNext(this.ProjID);
				stream.SendNext(this.TargetShipID);
				stream.SendNext(this.OwnerShipID);
				stream.SendNext(this.TargetShipSystemID);
				stream.SendNext(this.m_SyncedWorldPosition + base.GetComponent<Rigidbody>().velocity);
			}
			else
			{
				try
				{
					this.ProjID = (int)stream.ReceiveNext();
					this.TargetShipID = (int)stream.ReceiveNext();
					this.OwnerShipID = (int)stream.ReceiveNext();
					this.TargetShipSystemID = (int)stream.ReceiveNext();
					this.m_SyncedWorldPosition = (Vector3)stream.ReceiveNext();
					this.LastWorldPosSyncTime = Time.time;
				}
				catch (InvalidCastException)
				{
				}
			}
		}

		/// <summary>
		/// MaxDamage is both the direct-hit damage and the peak splash damage, and splash falls to
		/// zero at DmgRadius.
		/// </summary>
		public float DmgRadius = 3500f;

		public float MaxDamage = 3500f;

		public float TurnFactor = 0.1f;

		public int TargetShipID = -1;

		/// <summary>
		/// This is the smoothed heading the torque rotates toward, and it is also sent in full
		/// syncs.
		/// </summary>
		private Vector3 LerpedHeading = Vector3.zero;

		protected float LerpedSpeed = 200f;

		public float AccelerationFactor = 0.025f;

		protected bool ShouldLerpSpeed = true;

		public float ExplodeRange = float.MinValue;

		private bool GotWithinExplodeRange = false;

		public GameObject[] VisibleObjects;

		public float TrackingDelay;

		/// <summary>
		/// Last_DistToTarget holds the previous step's distance to the target, used to compute
		/// closing speed; it starts at 0, so the first step sees a receding target.
		/// </summary>
		private float Last_DistToTarget;

		private Renderer MyRenderer;

		private Collider MyCollider;
	}

	/// <summary>
	/// Caches the transform, rigidbody and photon view for subclasses, refreshing them in Awake,
	/// Start and the editor Reset.
	/// </summary>
	public class PLMonoBehaviour : Photon.MonoBehaviour
	{
		protected virtual void Start()
		{
			this.ResetCachedValues();
		}

		protected virtual void Awake()
		{
			this.ResetCachedValues();
		}

		protected virtual void Update()
		{
		}

		protected virtual void Reset()
		{
			this.ResetCachedValues();
		}

		protected void ResetCachedValues()
		{
			this._transform = base.transform;
			// The cached rigidbody is null when the object has none.
			this._rigidbody = base.GetComponent<Rigidbody>();
			this._photonView = base.photonView;
		}

		[HideInInspector]
		public Transform _transform;

		[HideInInspector]
		public Rigidbody _rigidbody;

		[HideInInspector]
		public PhotonView _photonView;
	}
