/*
 * Implements a plasma pistol that aims along a ray and fires bolts. While the item is active,
 * OnActive sorts the aim line into NEUTRAL, ENEMY or FRIENDLY, reads fire input from the local
 * player or from bot AI, runs the heat and overheat latch, and calls InternalFireShot when every
 * gate passes. InternalFireSingleShot casts a ray with random spread and calls FireShot locally.
 * It then sends the hit point, normal and bolt ID to other clients through an RPC. FireShot builds
 * the bolt, adds talent and status-effect damage bonuses, and applies heat, recoil and accuracy
 * penalty. Subclasses replace the virtual prefab, damage and FireShot hooks.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class PLPawnItem_PhasePistol : PLPawnItem_Gun
{
	/// <summary>
	/// A MinAutoFireDelay of 0.27 s shows as 1/0.27 ≈ 3.7 shots per second in GetExtraLineRight,
	/// and it replaces the 0.4 field initializer.
	/// </summary>
	public PLPawnItem_PhasePistol() : base(EPawnItemType.E_PHASEPISTOL)
	{
		this.Desc = "A simple yet effective weapon that has been in circulation for many years. Fires blasts of plasma.";
		this.m_MarketPrice = 500;
		this.MinAutoFireDelay = 0.27f;
		this.PawnWalkSpeed = 3.5f;
		this.MyUtilityType = EItemUtilityType.E_DAMAGE;
		this.AIEffectiveRange = 30f;
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.PhasePistolPrefab;
	}

	public override string GetTypeString()
	{
		return "Phase Pistol";
	}

	public override void OnActive()
	{
		base.OnActive();
		if (this.MySetupPawn != null && this.MySetupPawn.GetPlayer() != null)
		{
			bool fireButtonDown;
			bool wantsToFire;
			// AimFireState is reset every call. Any pawn in the aim line can set ENEMY, and
			// nothing later in the loop sets it back.
			this.AimFireState = EAimFireState.NEUTRAL;
			foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
			{
				if (!(pawn == null))
				{
					float sqDist = 0f;
					// Outside VR, for remote pawns, or when no gun model exists, the aim line is a
					// 500-unit segment from the pawn camera. For the local pawn in VR it starts at
					// the muzzle. Each target is a 1.2-unit segment from the pawn's position along
					// its up axis.
					if (!PLSteamVR_AllPlatforms.XRSettingsenabled || this.MySetupPawn != PLNetworkManager.Instance.MyLocalPawn || this.MyGunInstance == null)
					{
						sqDist = PLGlobal.ClosestSqDistBetweenTwoSegments(this.MySetupPawn.PawnCamera.position, this.MySetupPawn.PawnCamera.position + this.MySetupPawn.PawnCamera.forward * 500f, pawn.transform.position, pawn.transform.position + pawn.transform.up * 1.2f);
					}
					else
					{
						sqDist = PLGlobal.ClosestSqDistBetweenTwoSegments(this.MyGunInstance.ProjSpawn.position, this.MyGunInstance.ProjSpawn.position + this.MyGunInstance.ProjSpawn.forward * 500f, pawn.transform.position, pawn.transform.position + pawn.transform.up * 1.2f);
					}
					// A squared distance under 0.3 means within about 0.55 units. The pawn must
					// also be alive, not a preview, have recent line of sight to this pawn, and be
					// on another team.
					if (pawn != this.MySetupPawn && pawn != null && sqDist < 0.3f && !pawn.IsDead && !pawn.PreviewPawn && pawn.HadRecentLOSSuccessToTarget(this.MySetupPawn) && pawn.MyPlayer != null && pawn.MyPlayer.TeamID != this.MySetupPawn.MyPlayer.TeamID)
					{
						this.AimFireState = EAimFireState.ENEMY;
					}
				}
			}
			// An open screen gives FRIENDLY unless an enemy is in the line. FRIENDLY then blocks
			// player fire through canFireInput and turns the crosshair green.
			if (this.MySetupPawn.MyActiveScreen != null && this.AimFireState != EAimFireState.ENEMY)
			{
				this.AimFireState = EAimFireState.FRIENDLY;
			}
			// Player input counts only for the local pawn when it is alive, not sprinting, not
			// aiming FRIENDLY, and in LocalPawn camera mode. No menu, tab menu, dialogue,
			// container, order menu, virtual keyboard or starmap may be open. A free mouse cursor
			// is allowed only while jetpack visuals show.
			bool canFireInput = (!PLStandaloneInputModule.MouseCursorInFreeMode || this.MySetupPawn.ShowJetpackVisuals) && (!this.MySetupPawn.IsDead && this.MySetupPawn == PLNetworkManager.Instance.MyLocalPawn && !this.MySetupPawn.IsSprinting && this.AimFireState != EAimFireState.FRIENDLY && !PLNetworkManager.Instance.MainMenu.IsActive() && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLCameraSystem.Instance != null && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive && PLTabMenu.Instance.DialogueMenu != null && PLTabMenu.Instance.DialogueMenu.CurrentActorInstance == null && PLTabMenu.Instance.TargetContainer == null && !PLTabMenu.Instance.IsDisplayingOrderMenu() && !PLVirtualKeyboard.Instance.Visuals.activeSelf) && !PLStarmap.Instance.IsActive;
			// fireButtonDown is true only on the press frame and lets a shot skip the auto-fire
			// delay. wantsToFire stays true while the button is held.
			if (((PLInputBase)PLInput.Instance).GetButtonDown(PLInputBase.EInputActionName.item2) && canFireInput)
			{
				fireButtonDown = true;
			}
			else
			{
				fireButtonDown = false;
			}
			if (((PLInputBase)PLInput.Instance).GetButton(PLInputBase.EInputActionName.item2) && canFireInput)
			{
				wantsToFire = true;
			}
			else
			{
				wantsToFire = false;
			}
			// Bots ignore input and fire only on the master client. The AI must request damage,
			// the pawn must not be stunned, and 0.75 of the delay must have passed (0.2025 s
			// here). A random roll then cancels 95% of attempts for nonzero teams and 88% for team
			// 0. Heat above 0.9 also blocks, which keeps bots under the 1.15 overheat point.
			if (this.MySetupPawn.MyPlayer.IsBot)
			{
				wantsToFire = false;
				PLBotController botController = this.MySetupPawn.MyController as PLBotController;
				if (botController != null)
				{
					wantsToFire = (!this.MySetupPawn.IsDead && botController.AI_ItemUtilityRequest == EItemUtilityType.E_DAMAGE && botController.AI_ShouldUseActiveItem && PhotonNetwork.isMasterClient && !this.MySetupPawn.IsWeaponStunned() && Time.time - this.LastFireTime > this.MinAutoFireDelay * 0.75f);
					if (this.MySetupPawn.MyPlayer.TeamID != 0 && UnityEngine.Random.value < 0.95f)
					{
						wantsToFire = false;
					}
					else if (this.MySetupPawn.MyPlayer.TeamID == 0 && UnityEngine.Random.value < 0.88f)
					{
						wantsToFire = false;
					}
					if (this.UsesHeat && this.Heat > 0.9f)
					{
						wantsToFire = false;
					}
				}
			}
			// Overheat is a latch. It sets once Heat passes 1.15 and clears only when Heat reaches
			// 0, and the sound plays once per cycle. At 0.14 heat per shot with no cooling, the
			// ninth shot (1.26) trips it.
			if (this.IsOverheated)
			{
				if (!this.hasPlayedOverheat)
				{
					PLMusic.PostEvent("play_sx_player_item_phasepistol_overheat", this.MySetupPawn.gameObject);
					this.hasPlayedOverheat = true;
				}
				if (this.Heat <= 0f)
				{
					this.IsOverheated = false;
					this.hasPlayedOverheat = false;
				}
			}
			else if (this.Heat > 1.15f)
			{
				this.IsOverheated = true;
			}
			this.UpdateOverheatPS();
			// Holding the button repeats fire at MinAutoFireDelay, while a fresh press fires at
			// once. Ammo is checked only when UsesAmmo is set.
			if (wantsToFire && !this.IsOverheated && (!this.UsesAmmo || this.AmmoCurrent > 0) && (fireButtonDown || Time.time - this.LastFireTime > this.MinAutoFireDelay))
			{
				this.LastFireTime = Time.time;
				this.InternalFireShot();
			}
		}
	}

	/// <summary>
	/// Creates the overheat particle effect under the muzzle once per gun instance and keeps it on
	/// the pawn mesh's layer. It emits only while overheated and uncloaked. After cooling, emission
	/// is turned off but the object is kept.
	/// </summary>
	private void UpdateOverheatPS()
	{
		if (this.MyGunInstance != null)
		{
			if (this.IsOverheated)
			{
				if (!this.MyGunInstance.HasSetupOverheatPS)
				{
					this.MyGunInstance.HasSetupOverheatPS = true;
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.OverheatPSPrefab, Vector3.zero, Quaternion.identity, this.MyGunInstance.ProjSpawn);
					gameObject.transform.localRotation = Quaternion.identity;
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.transform.localScale = Vector3.one;
					this.MyGunInstance.OverheatPS = gameObject.GetComponent<ParticleSystem>();
					this.MyGunInstance.OverheatPSEmmModule = this.MyGunInstance.OverheatPS.emission;
				}
				if (this.MyGunInstance.OverheatPS.gameObject.layer != this.MySetupPawn.MySkinnedMeshRenderer.gameObject.layer)
				{
					this.MyGunInstance.OverheatPS.gameObject.layer = this.MySetupPawn.MySkinnedMeshRenderer.gameObject.layer;
				}
				this.MyGunInstance.OverheatPSEmmModule.enabled = !this.MySetupPawn.Cloaked;
				return;
			}
			if (this.MyGunInstance.HasSetupOverheatPS)
			{
				this.MyGunInstance.OverheatPSEmmModule.enabled = false;
			}
		}
	}

	/// <summary>
	/// Ammo is spent after the bolt is fired, so FireShot's ammo check still counts the round being
	/// shot. Firing always removes cloak.
	/// </summary>
	protected virtual void InternalFireShot()
	{
		this.InternalFireSingleShot();
		if (this.UsesAmmo)
		{
			this.AmmoCurrent--;
		}
		this.OnFire_ChanceForAmmo();
		if (this.MySetupPawn != null)
		{
			this.MySetupPawn.Cloaked = false;
		}
	}

	protected virtual void InternalFireSingleShot()
	{
		// Spread grows with the pawn's accuracy rating and shrinks as Accuracy rises. At Accuracy
		// 1 and rating 0 it is 0.005. At rating 2 it adds 2×0.015/1.01 ≈ 0.0297, for about 0.035
		// in total. An Accuracy of 2 or more drops the base term.
		float spread = Mathf.Clamp01(2f - this.Accuracy) * 0.005f + this.MySetupPawn.CurrentAccuracyRating * 0.015f / (this.Accuracy + 0.01f);
		Vector3 randomDir = UnityEngine.Random.onUnitSphere;
		Ray ray;
		if (PLSteamVR_AllPlatforms.XRSettingsenabled && this.MySetupPawn == PLNetworkManager.Instance.MyLocalPawn)
		{
			// A nonzero tracked right-hand position means the shot leaves from the muzzle;
			// otherwise it leaves from the center eye anchor.
			if (PLInput.Instance.GetRightHandPositionVRMotion() != Vector3.zero)
			{
				ray = new Ray(this.MyGunInstance.ProjSpawn.position, (this.MyGunInstance.ProjSpawn.forward + randomDir * spread).normalized);
			}
			else
			{
				ray = new Ray(PLCameraSystem.GetCenterEyeAnchor().position, (PLCameraSystem.GetCenterEyeAnchor().forward + randomDir * spread).normalized);
			}
		}
		else if (this.MySetupPawn.GetPlayer() != null && this.MySetupPawn.GetPlayer().IsBot && this.MySetupPawn.MyController.AI_Item_Target != null)
		{
			ray = new Ray(this.MySetupPawn.PawnCamera.position, (this.MySetupPawn.PawnCamera.forward + randomDir * spread).normalized);
		}
		else
		{
			ray = new Ray(this.MySetupPawn.PawnCamera.position, (this.MySetupPawn.PawnCamera.forward + randomDir * spread).normalized);
			// If the direction came out zero, it falls back step by step to the plain camera
			// forward and then to the vertical mouse-look forward.
			if (ray.direction == Vector3.zero)
			{
				ray.direction = (this.MySetupPawn.PawnCamera.forward + randomDir * spread).normalized;
			}
			if (ray.direction == Vector3.zero)
			{
				ray.direction = this.MySetupPawn.PawnCamera.forward;
			}
			if (ray.direction == Vector3.zero)
			{
				ray.direction = this.MySetupPawn.VerticalMouseLook.transform.forward;
			}
		}
		RaycastHit raycastHit = default(RaycastHit);
		Vector3 hitPoint = default(Vector3);
		Vector3 destNormal = default(Vector3);
		Collider hitCollider = null;
		// The ray reaches 5000 units against fixed mask bits combined with the pawn's current
		// collision mask.
		if (Physics.Raycast(ray, out raycastHit, 5000f, 2 | this.MySetupPawn.GetCurrentRaycastCollisionMask() | 32768))
		{
			hitPoint = raycastHit.point;
			destNormal = raycastHit.normal;
			hitCollider = raycastHit.collider;
			if (PLNetworkManager.Instance.IsInternalBuild)
			{
				Debug.Log("phase pistol hit: " + hitCollider.name);
			}
		}
		else
		{
			// On a miss, the target is 2000 units along the ray, the normal faces back at the
			// shooter, and hitCollider stays null.
			hitPoint = ray.origin + ray.direction * 2000f;
			destNormal = -ray.direction;
		}
		// The current counter becomes this bolt's ID and the counter moves up by 10 in total. For
		// example, a counter of 0 gives ID 0 and leaves the counter at 10.
		int boltID = this.MySetupPawn.BoltIDCounter++;
		this.MySetupPawn.BoltIDCounter += 9;
		// The local bolt is spawned before the RPC. Other clients get the player ID, item NetID,
		// hit point, normal and bolt ID, but not the collider.
		this.FireShot(hitPoint, destNormal, boltID, hitCollider);
		PLServer.Instance.photonView.RPC("PhasePistol_FireShot", PhotonTargets.Others, new object[]
		{
			this.MySetupPawn.GetPlayer().GetPlayerID(),
			this.NetID,
			hitPoint,
			destNormal,
			boltID
		});
	}

	protected virtual float CalcDamageDone()
	{
		// Level 0 deals 15 damage and level 3 deals 33.
		return 15f + 6f * (float)this.Level;
	}

	/// <summary>
	/// Returns Vector3.zero when no gun model is spawned.
	/// </summary>
	protected Vector3 GetBoltSpawnPos()
	{
		if (!(this.MyGunInstance != null))
		{
			return Vector3.zero;
		}
		return this.MyGunInstance.ProjSpawn.position;
	}

	protected virtual GameObject CreateBoltGO()
	{
		return UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.LaserPistolBoltPrefab, this.GetBoltSpawnPos(), Quaternion.identity);
	}

	/// <summary>
	/// Damage multiplier bonuses stack by adding: 0.1 per point of Talents[2], 0.1×strength for the
	/// pawn's own SPICY, and 0.04×strength for each SPICY_TEAM, whether the pawn holds it or a
	/// teammate supplied it. For example, talent 2 plus SPICY strength 1 adds 0.3.
	/// </summary>
	protected void SetupNewBoltDamage(PLBolt newBolt)
	{
		newBolt.DamageDoneMultiplier += 0.1f * (float)this.MySetupPawn.GetPlayer().Talents[2];
		foreach (PawnStatusEffect pawnStatusEffect in this.MySetupPawn.MyStatusEffects)
		{
			if (pawnStatusEffect != null)
			{
				if (pawnStatusEffect.Type == EPawnStatusEffectType.SPICY)
				{
					newBolt.DamageDoneMultiplier += 0.1f * pawnStatusEffect.Strength;
				}
				else if (pawnStatusEffect.Type == EPawnStatusEffectType.SPICY_TEAM)
				{
					newBolt.DamageDoneMultiplier += 0.04f * pawnStatusEffect.Strength;
				}
			}
		}
		foreach (PawnStatusEffect teammateStatusEffect in this.MySetupPawn.MyStatusEffects_FromTeammates)
		{
			if (teammateStatusEffect != null && teammateStatusEffect.Type == EPawnStatusEffectType.SPICY_TEAM)
			{
				newBolt.DamageDoneMultiplier += 0.04f * teammateStatusEffect.Strength;
			}
		}
	}

	/// <summary>
	/// Spawns one bolt aimed at aimAtPoint and applies the firing effects: recoil feedback, +2
	/// accuracy rating (wider spread and crosshair), 0.14 heat, an upward camera kick, sound and
	/// muzzle flash. It requires ammo to be available but does not spend it.
	/// </summary>
	public virtual void FireShot(Vector3 aimAtPoint, Vector3 destNormal, int newBoltID, Collider hitCollider)
	{
		if (this.MySetupPawn != null && (!this.UsesAmmo || this.AmmoCurrent > 0))
		{
			GameObject gameObject = this.CreateBoltGO();
			PLBolt component = gameObject.GetComponent<PLBolt>();
			component.DamageDone = this.CalcDamageDone();
			component.Setup(this.MyGunInstance.ProjSpawn.position, aimAtPoint, destNormal, Vector3.zero, null, this.MySetupPawn, newBoltID, hitCollider);
			if (this.MySetupPawn.GetPlayer() != null)
			{
				this.SetupNewBoltDamage(component);
			}
			this.MySetupPawn.MyIK.ShotFeedbackAmt += 0.05f;
			this.MySetupPawn.CurrentAccuracyRating += 2f;
			// An empty animation name skips the fire trigger.
			if (this.AnimName_Fire != "")
			{
				this.MySetupPawn.MyAnim.SetTrigger(this.AnimName_Fire);
			}
			this.Heat += 0.14f;
			this.MySetupPawn.VerticalMouseLook.RotationY_AddOverTime += 0.3f;
			// Every transform in the bolt is moved to the layer the bolt picks for this shooter.
			foreach (Transform transform in gameObject.GetComponentsInChildren<Transform>())
			{
				transform.gameObject.layer = component.GetLayerFromCombatTarget(this.MySetupPawn);
			}
			this.LastFireTime = Time.time;
			PLMusic.PostEvent(this.GunFireEvent, this.MySetupPawn.gameObject);
			if (this.MyGunInstance.MuzzleFlash != null)
			{
				this.MyGunInstance.MuzzleFlash.Emit(5);
			}
		}
	}

	public override void DrawGUI()
	{
		base.DrawGUI();
		// The crosshair is drawn only in LocalPawn camera mode, with the tab menu closed, outside
		// VR and without a free cursor.
		if (PLCameraSystem.Instance != null && PLCameraSystem.Instance.CurrentCameraMode.GetModeString() == "LocalPawn" && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive && !PLSteamVR_AllPlatforms.XRSettingsenabled && !PLStandaloneInputModule.MouseCursorInFreeMode)
		{
			float tickLength = 8f;
			float tickWidth = 2f;
			// Ticks sit at least 10 px from the center and move out by rating×15, divided by
			// Accuracy. Rating 2 at Accuracy 1 gives 30 px; at Accuracy 1.2 it gives 25 px.
			float tickOffset = Mathf.Max(10f, this.MySetupPawn.CurrentAccuracyRating * 15f) / this.Accuracy;
			Color color = Color.white;
			if (this.AimFireState == EAimFireState.ENEMY)
			{
				color = Color.red;
			}
			else if (this.AimFireState == EAimFireState.FRIENDLY)
			{
				color = Color.green;
			}
			GUI.color = color;
			// Draws four 8×2 px ticks to the left, right, below and above the screen center, with
			// y increasing downward.
			GUI.DrawTexture(new Rect((float)Screen.width * 0.5f - tickLength - tickOffset, (float)Screen.height * 0.5f - tickWidth * 0.5f, tickLength, tickWidth), PLGlobal.Instance.WhitePixel);
			GUI.DrawTexture(new Rect((float)Screen.width * 0.5f + tickOffset, (float)Screen.height * 0.5f - tickWidth * 0.5f, tickLength, tickWidth), PLGlobal.Instance.WhitePixel);
			GUI.DrawTexture(new Rect((float)Screen.width * 0.5f - tickWidth * 0.5f, (float)Screen.height * 0.5f + tickOffset, tickWidth, tickLength), PLGlobal.Instance.WhitePixel);
			GUI.DrawTexture(new Rect((float)Screen.width * 0.5f - tickWidth * 0.5f, (float)Screen.height * 0.5f - tickOffset - tickLength, tickWidth, tickLength), PLGlobal.Instance.WhitePixel);
			GUI.color = Color.white;
		}
	}

	public override bool IsAiming()
	{
		// The pistol counts as aiming while item1 is held by the local pawn outside VR.
		return !PLSteamVR_AllPlatforms.XRSettingsenabled && (((PLInputBase)PLInput.Instance).GetButton(PLInputBase.EInputActionName.item1) && PLNetworkManager.Instance != null && this.MySetupPawn == PLNetworkManager.Instance.MyLocalPawn);
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("Phase Pistol", skipLocalization) + this.GetItemEnd();
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + PLLocalize.Localize("Damage", false) + "\n" + PLLocalize.Localize("Fire Rate", false) + "\n" + PLLocalize.Localize("Accuracy", false) + "\n";
	}

	/// <summary>
	/// Level is round(r^inRarity × 3) for r in [0,1), giving 0 to 3, and a larger inRarity pulls it
	/// toward 0. For example, r 0.5 with rarity 2 gives 0.75, which rounds to 1.
	/// </summary>
	public static PLWare CreateRandom(float inRarity, int inSeed)
	{
		PLRand rand = new PLRand(inSeed);
		return new PLPawnItem_PhasePistol
		{
			Level = Mathf.RoundToInt(Mathf.Pow((float)rand.NextDouble(), inRarity) * 3f)
		};
	}

	/// <summary>
	/// The Ammo label is added only for ammo-using weapons, matching the extra row in
	/// GetStatLineRight.
	/// </summary>
	public override string GetStatLineLeft()
	{
		if (!this.UsesAmmo)
		{
			return base.GetStatLineLeft();
		}
		return base.GetStatLineLeft() + PLLocalize.Localize("Ammo", false) + "\n";
	}

	public override string GetStatLineRight()
	{
		if (!this.UsesAmmo)
		{
			return base.GetStatLineRight();
		}
		return base.GetStatLineRight() + this.AmmoMax.ToString() + "\n";
	}

	/// <summary>
	/// The rows line up with GetExtraLineLeft's Damage, Fire Rate and Accuracy labels. Fire rate is
	/// 1/MinAutoFireDelay (0.27 gives 3.7) and accuracy is shown ×10 (1 gives 10).
	/// </summary>
	public override string GetExtraLineRight()
	{
		return string.Concat(new string[]
		{
			base.GetExtraLineRight(),
			this.CalcDamageDone().ToString("0"),
			"\n",
			(1f / this.MinAutoFireDelay).ToString("0.0"),
			"\n",
			(this.Accuracy * 10f).ToString("0"),
			"\n"
		});
	}

	/// <summary>
	/// Makes the overheat sound play once per overheat cycle.
	/// </summary>
	private bool hasPlayedOverheat;

	protected float MinAutoFireDelay = 0.4f;

	/// <summary>
	/// Divides both the spread and the crosshair offset, so values near 0 make both very large.
	/// </summary>
	protected float Accuracy = 1f;

	protected string GunFireEvent = "play_sx_player_item_phasepistol_shoot";

	protected string AnimName_Fire = "FireSmallShot";
}
