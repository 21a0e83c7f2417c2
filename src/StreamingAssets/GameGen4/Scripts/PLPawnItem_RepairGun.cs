/*
 * Implements a hand-held repair tool that, on every frame it is active, heals the single best
 * target within 5 units of its holder. That target can be a ship system, a wounded allied pawn or
 * a damaged repairable planet object. OnUpdate decides whether the holder is repairing, from local
 * input or, for bots on the master client, from the AI controller, and broadcasts changes of
 * IsRepairingSystem by RPC. OnActive reads that flag, scores candidates by aim and distance, and
 * adds health scaled by frame time. The heal rate grows with Level and is shown in the tooltip.
 */
using System;
using UnityEngine;

public class PLPawnItem_RepairGun : PLPawnItem_Gun
{
  /// <summary>
  /// This repair-on flag links the two update paths. OnUpdate writes it on the owning client and
  /// sends changes to others. OnActive heals only while it is true, and it also drives the spray
  /// animation.
  /// </summary>
  public bool IsRepairingSystem;
  /// <summary>
  /// Holds the best-scoring ship system in range from the last OnActive call. It is cleared at the
  /// start of each call, and it can stay set even when a pawn or planet object received the
  /// healing.
  /// </summary>
  public PLSystemInstance TargetedSysInst;

  public PLPawnItem_RepairGun()
    : base(EPawnItemType.E_REPAIRGUN)
  {
    this.Desc = "Fixes damage caused to the main ship systems.";
    m_MarketPrice = 800;
    this.UsesHeat = false;
    this.MyAltUtilityType = EItemUtilityType.E_REPAIR;
    this.AIEffectiveRange = 4f;
  }

  public override string GetTypeString()
  {
    return "Repair Tool";
  }

  /// <summary>
  /// Returns health restored per second, which OnActive multiplies by Time.deltaTime. Level 0 gives
  /// 1.0 and Level 2 gives 2.0. Because it is virtual, a subclass that changes the rate also
  /// changes the tooltip value.
  /// </summary>
  protected virtual float GetHealAmount()
  {
    return 1f + 0.5f * (float) this.Level;
  }

  /// <summary>
  /// Level = round(r^inRarity × 3) for the first draw r of a PLRand seeded with inSeed. For
  /// example, r = 0.5 and inRarity = 2 give 0.25 × 3 = 0.75, which rounds to Level 1.
  /// </summary>
  public static PLWare CreateRandom(float inRarity, int inSeed)
  {
    return new PLPawnItem_RepairGun()
    {
      Level = Mathf.RoundToInt(Mathf.Pow((float) new PLRand(inSeed).NextDouble(), inRarity) * 3f)
    };
  }

  public override void OnUpdate()
  {
    base.OnUpdate();
    // All four references are used below; if any is missing, the flag is left unchanged this
    // frame.
    if ((UnityEngine.Object) this.MySetupPawn != (UnityEngine.Object) null && (UnityEngine.Object) PLNetworkManager.Instance != (UnityEngine.Object) null && ((UnityEngine.Object) this.MySetupPawn.MyPlayer != (UnityEngine.Object) null && (UnityEngine.Object) this.MyInventory != (UnityEngine.Object) null))
    {
      // A human holder wants to repair only while primary fire is held and the pawn is alive and
      // owned by this client. This item must also be the active item, no main or tab menu may be
      // open, the camera must be in local-pawn mode, and the pawn must belong to the local player
      // ID.
      bool wantsToRepair = (((PLInputBase) PLInput.Instance).GetButton(PLInputBase.EInputActionName.IA_FIRE_PRIMARY) && !(bool) this.MySetupPawn.IsDead && (this.LocalPlayerIsOwner() && this.MyInventory.ActiveItem == this && (!PLNetworkManager.Instance.MainMenu.IsActive() && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0)) && ((UnityEngine.Object) PLCameraSystem.Instance != (UnityEngine.Object) null && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && ((UnityEngine.Object) PLTabMenu.Instance != (UnityEngine.Object) null && !PLTabMenu.Instance.TabMenuActive) && (int) PLNetworkManager.Instance.LocalPlayerID == this.MySetupPawn.MyPlayer.GetPlayerID()));
      // On the master client, a bot's AI_ShouldUseActiveItem replaces the input-based result. This
      // only happens if the controller exists and the bot is alive; otherwise the input-based
      // value stands.
      if (this.MySetupPawn.MyPlayer.IsBot && PhotonNetwork.isMasterClient)
      {
        PLBotController myController = this.MySetupPawn.MyController as PLBotController;
        if ((UnityEngine.Object) myController != (UnityEngine.Object) null && !(bool) this.MySetupPawn.IsDead)
          wantsToRepair = myController.AI_ShouldUseActiveItem && this.MyInventory.ActiveItem == this;
      }
      // The animation follows the flag's value before the update below, so it lags a flip by one
      // frame. It is skipped entirely when the pawn uses a non-default animator controller.
      if ((UnityEngine.Object) this.MySetupPawn.MyAnim.runtimeAnimatorController == (UnityEngine.Object) this.MySetupPawn.DefaultAnimatorController)
        this.MySetupPawn.MyAnim.SetBool("FireSprayShot", this.IsRepairingSystem);
      // An RPC is sent only when the flag changes, not every frame. PhotonTargets.Others skips
      // this client, which has already set the flag locally, and the player ID plus NetID identify
      // this exact item.
      if (this.LocalPlayerIsOwner() && (UnityEngine.Object) PLServer.Instance != (UnityEngine.Object) null && this.IsRepairingSystem != wantsToRepair)
      {
        this.IsRepairingSystem = wantsToRepair;
        PLServer.Instance.photonView.RPC("RepairGun_ChangeStatus", PhotonTargets.Others, (object) this.MySetupPawn.GetPlayer().GetPlayerID(), (object) this.NetID, (object) this.IsRepairingSystem);
      }
    }
  }

  public override void OnActive()
  {
    base.OnActive();
    // The target is cleared before the flag check, so an idle gun never keeps a stale system
    // target.
    this.TargetedSysInst = (PLSystemInstance) null;
    PLPawn targetPawn = (PLPawn) null;
    PLDamageablePlanetObject targetObject = (PLDamageablePlanetObject) null;
    if (!this.IsRepairingSystem)
      return;
    // Each category tracks a best score and a best dot. The score picks the winner within a
    // category, while the dots decide between categories further down.
    float bestSystemScore = float.MinValue;
    float bestSystemDot = float.MinValue;
    float bestPawnScore = float.MinValue;
    float bestPawnDot = float.MinValue;
    float bestObjectScore = float.MinValue;
    float bestObjectDot = float.MinValue;
    if ((UnityEngine.Object) this.MySetupPawn != (UnityEngine.Object) null && (UnityEngine.Object) this.MySetupPawn.CurrentShip != (UnityEngine.Object) null)
    {
      foreach (PLSystemInstance repairableSystemInstance in this.MySetupPawn.CurrentShip.RepairableSystemInstances)
      {
        if ((UnityEngine.Object) repairableSystemInstance != (UnityEngine.Object) null)
        {
          // Range is squared distance below 25, which is 5 units. Unlike pawns and planet objects,
          // ship systems need neither line of sight nor missing health to qualify.
          float sqrMagnitude = (repairableSystemInstance._transform.position - this.MySetupPawn.transform.position).sqrMagnitude;
          if (sqrMagnitude < 25f)
          {
            // Aim comes from the gun model's forward direction, or from the pawn's horizontal look
            // if no gun instance exists.
            float dot = Vector3.Dot((UnityEngine.Object) this.MyGunInstance != (UnityEngine.Object) null ? this.MyGunInstance.transform.forward : this.MySetupPawn.HorizontalMouseLook.transform.forward, Vector3.Normalize(repairableSystemInstance._transform.position - this.MySetupPawn.transform.position));
            // Score = dot × (5 − distance). Aiming straight at a target 2 units away (dot 1)
            // scores 3, while dot 0.5 at 1 unit scores 2. Targets behind the holder have a
            // negative dot and score below zero.
            float score = dot * (5f - Mathf.Sqrt(sqrMagnitude));
            if (score > bestSystemScore)
            {
              this.TargetedSysInst = repairableSystemInstance;
              bestSystemDot = dot;
              bestSystemScore = score;
            }
          }
        }
      }
    }
    if ((UnityEngine.Object) this.MySetupPawn != (UnityEngine.Object) null)
    {
      foreach (PLPawn allPawn in PLGameStatic.Instance.AllPawns)
      {
        // Pawn candidates must be alive and not preview pawns, on the holder's team and in the
        // same MyCurrentTLI. They also need a player with RaceID 2, recent line of sight, and
        // health below maximum.
        if ((UnityEngine.Object) allPawn != (UnityEngine.Object) null && allPawn.TeamID == this.MySetupPawn.TeamID && ((UnityEngine.Object) allPawn.MyCurrentTLI == (UnityEngine.Object) this.MySetupPawn.MyCurrentTLI && !(bool) allPawn.IsDead) && (!allPawn.PreviewPawn && (UnityEngine.Object) allPawn.GetPlayer() != (UnityEngine.Object) null && (int) allPawn.GetPlayer().RaceID == 2 && (this.MySetupPawn.HadRecentLOSSuccessToTarget(allPawn) && (float) allPawn.Health < (float) allPawn.MaxHealth)))
        {
          float sqrMagnitude = (allPawn._transform.position - this.MySetupPawn.transform.position).sqrMagnitude;
          if (sqrMagnitude < 25f)
          {
            float dot = Vector3.Dot((UnityEngine.Object) this.MyGunInstance != (UnityEngine.Object) null ? this.MyGunInstance.transform.forward : this.MySetupPawn.HorizontalMouseLook.transform.forward, Vector3.Normalize(allPawn._transform.position - this.MySetupPawn.transform.position));
            float score = dot * (5f - Mathf.Sqrt(sqrMagnitude));
            if (score > bestPawnScore)
            {
              targetPawn = allPawn;
              bestPawnDot = dot;
              bestPawnScore = score;
            }
          }
        }
      }
      foreach (PLDamageablePlanetObject planetObject in PLDamageablePlanetObject.All)
      {
        // Planet objects must be flagged Repairable, not dead, in recent line of sight and below
        // maximum health.
        if ((UnityEngine.Object) planetObject != (UnityEngine.Object) null && planetObject.Repairable && (!(bool) planetObject.IsDead && this.MySetupPawn.HadRecentLOSSuccessToTarget(planetObject)) && (float) planetObject.Health < (float) planetObject.MaxHealth)
        {
          float sqrMagnitude = (planetObject._transform.position - this.MySetupPawn.transform.position).sqrMagnitude;
          if (sqrMagnitude < 25f)
          {
            float dot = Vector3.Dot((UnityEngine.Object) this.MyGunInstance != (UnityEngine.Object) null ? this.MyGunInstance.transform.forward : this.MySetupPawn.HorizontalMouseLook.transform.forward, Vector3.Normalize(planetObject._transform.position - this.MySetupPawn.transform.position));
            float score = dot * (5f - Mathf.Sqrt(sqrMagnitude));
            if (score > bestObjectScore)
            {
              targetObject = planetObject;
              bestObjectDot = dot;
              bestObjectScore = score;
            }
          }
        }
      }
      // A system wins only if its dot beats both the best pawn and best object dots; an empty
      // category keeps float.MinValue and never blocks it. Player holders also need a dot above
      // 0.5 (within about 60° of aim), while AI holders have no aim threshold. If the system fails
      // these checks, the pawn branch is tried, then the object.
      if ((UnityEngine.Object) this.TargetedSysInst != (UnityEngine.Object) null && (UnityEngine.Object) this.TargetedSysInst.MySystem != (UnityEngine.Object) null && (bestSystemDot > bestPawnDot && bestSystemDot > bestObjectDot) && (UnityEngine.Object) this.MySetupPawn.MyController != (UnityEngine.Object) null && (!this.MySetupPawn.MyController.IsPlayer || bestSystemDot > 0.5f))
      {
        // The heal is per frame: at 60 fps and Level 0, about 0.0167 health each frame.
        float healed = Time.deltaTime * this.GetHealAmount();
        this.TargetedSysInst.MySystem.Health = (float) this.TargetedSysInst.MySystem.Health + healed;
        // Clamping to [0, MaxHealth] stops repair from ever exceeding maximum health.
        this.TargetedSysInst.MySystem.Health = Mathf.Clamp((float) this.TargetedSysInst.MySystem.Health, 0.0f, (float) this.TargetedSysInst.MySystem.MaxHealth);
        // Healing progress is credited only when the holder is this client's local player.
        if ((UnityEngine.Object) this.MySetupPawn.GetPlayer() == (UnityEngine.Object) PLNetworkManager.Instance.LocalPlayer)
          PLGameProgressManager.Instance.OnSystemHealed(healed);
        this.TargetedSysInst.LastRepairActiveTime = Time.time;
      }
      else if ((UnityEngine.Object) targetPawn != (UnityEngine.Object) null && (UnityEngine.Object) this.MySetupPawn.MyController != (UnityEngine.Object) null && (!this.MySetupPawn.MyController.IsPlayer || bestPawnDot > 0.5f))
      {
        targetPawn.Health = (float) targetPawn.Health + Time.deltaTime * this.GetHealAmount();
        targetPawn.Health = Mathf.Clamp((float) targetPawn.Health, 0.0f, (float) targetPawn.MaxHealth);
        targetPawn.LastRepairActiveTime = Time.time;
      }
      else
      {
        // Returns without healing if there is no object or no controller, or if a player holder's
        // aim dot is 0.5 or less.
        if (!((UnityEngine.Object) targetObject != (UnityEngine.Object) null) || !((UnityEngine.Object) this.MySetupPawn.MyController != (UnityEngine.Object) null) || this.MySetupPawn.MyController.IsPlayer && bestObjectDot <= 0.5f)
          return;
        targetObject.Health = (float) targetObject.Health + Time.deltaTime * this.GetHealAmount();
        targetObject.Health = Mathf.Clamp((float) targetObject.Health, 0.0f, (float) targetObject.MaxHealth);
        targetObject.LastRepairActiveTime = Time.time;
      }
    }
  }

  protected override GameObject GetGunPrefab()
  {
    return PLGlobal.Instance.RepairGunPrefab;
  }

  public override string GetItemName(bool skipLocalization = false)
  {
    return PLLocalize.Localize("Repair Gun", skipLocalization) + this.GetItemEnd();
  }

  public override string GetExtraLineLeft()
  {
    return base.GetExtraLineLeft() + PLLocalize.Localize("Repair Speed", false) + "\n";
  }

  /// <summary>
  /// Shows GetHealAmount to one decimal place, matching the "Repair Speed" label added on the left;
  /// for example, Level 3 shows 2.5.
  /// </summary>
  public override string GetExtraLineRight()
  {
    return base.GetExtraLineRight() + this.GetHealAmount().ToString("0.0") + "\n";
  }
}
