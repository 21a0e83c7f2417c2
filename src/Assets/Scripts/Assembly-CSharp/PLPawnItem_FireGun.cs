/*
 * Implements the fire extinguisher. Each frame, OnUpdate decides whether the spray is on and
 * shares any change over the network. While the spray is on, it lowers the intensity of nearby
 * fires of three kinds. Only the owning client writes IsPuttingOutFire here, and it sends the new
 * value to the others by RPC only when it changes. The effect part runs on any client with a gun
 * instance and only reads the flag. Level scales both the extinguish strength and the particle
 * rate through GetFirePutOutSpeed.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLPawnItem_FireGun : PLPawnItem_Gun
{
	public PLPawnItem_FireGun() : base(EPawnItemType.E_FIREGUN)
	{
		this.Desc = "Used to put out fires. Designed for ease of use.";
		this.m_MarketPrice = 500;
		this.UsesHeat = false;
		this.MyUtilityType = EItemUtilityType.E_ANTIFIRE;
		this.AIEffectiveRange = 9f;
	}

	public override string GetTypeString()
	{
		return PLLocalize.Localize("Anti-Fire Gun", false);
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.FireGunPrefab;
	}

	/// <summary>
	/// The speed is 1 plus 1 per level, so level 0 gives 1 and level 3 gives 4. It multiplies every
	/// extinguish rate and the spray particle rate.
	/// </summary>
	private float GetFirePutOutSpeed()
	{
		return 1f + 1f * (float)this.Level;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		// The input and network part runs only when the pawn, network manager and player exist.
		// The effect block below is gated on its own, separately.
		if (this.MySetupPawn != null && PLNetworkManager.Instance != null && this.MySetupPawn.MyPlayer != null)
		{
			// For a human, the spray is on only while the PALI_ULTIMATE input is held. The player
			// must also be the living local owner with this item active, no menu, tab menu or
			// virtual keyboard open, and the camera in LocalPawn mode.
			bool flag = ((PLInputBase)PLInput.Instance).GetButton(PLInputBase.EInputActionName.PALI_ULTIMATE) && !this.MySetupPawn.IsDead && this.MyInventory.ActiveItem == this && this.LocalPlayerIsOwner() && !PLNetworkManager.Instance.MainMenu.IsActive() && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLCameraSystem.Instance != null && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive && (int)PLNetworkManager.Instance.LocalPlayerID == this.MySetupPawn.MyPlayer.GetPlayerID() && !PLVirtualKeyboard.Instance.Visuals.activeSelf;
			// On the master client, a living bot's spray follows its controller's AI decision
			// instead of input. Otherwise the input-based value stands.
			if (this.MySetupPawn.MyPlayer.IsBot && PhotonNetwork.isMasterClient)
			{
				PLBotController plbotController = this.MySetupPawn.MyController as PLBotController;
				if (plbotController != null && !this.MySetupPawn.IsDead)
				{
					flag = (plbotController.AI_ShouldUseActiveItem && this.MyInventory.ActiveItem == this);
				}
			}
			if (this.MySetupPawn.MyAnim.runtimeAnimatorController == this.MySetupPawn.DefaultAnimatorController)
			{
				// This runs before the state update below, so the animation shows the previous
				// frame's state. It is skipped when the pawn uses a non-default animator
				// controller.
				this.MySetupPawn.MyAnim.SetBool("FireSprayShot", this.IsPuttingOutFire);
			}
			// The RPC is sent only on a change, so holding the button produces one message rather
			// than one per frame.
			if (this.LocalPlayerIsOwner() && this.IsPuttingOutFire != flag)
			{
				this.IsPuttingOutFire = flag;
				PLServer.Instance.photonView.RPC("FireGun_ChangeStatus", PhotonTargets.Others, new object[]
				{
					this.MySetupPawn.GetPlayer().GetPlayerID(),
					this.NetID,
					this.IsPuttingOutFire
				});
			}
		}
		if (this.MySetupPawn != null && this.MyGunInstance != null)
		{
			if (this.IsPuttingOutFire)
			{
				// At level 2 the speed is 3, giving 20 + 3 × 8 = 44 particles per second.
				this.MyGunInstance.AltPS.emissionRate = 20f + this.GetFirePutOutSpeed() * 8f;
				this.MyGunInstance.MyAudioSource.volume = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VolumeSoundEffects");
				this.MyGunInstance.MyAudioSource.enabled = true;
				foreach (PLSimpleFire plsimpleFire in PLSimpleFire.AllSimpleFires)
				{
					if (plsimpleFire != null)
					{
						float num = Vector3.Dot((this.MyGunInstance != null) ? this.MyGunInstance.transform.forward : this.MySetupPawn.HorizontalMouseLook.transform.forward, (plsimpleFire.transform.position - this.MySetupPawn.transform.position).normalized);
						float sqrMagnitude = (plsimpleFire.transform.position - this.MySetupPawn.transform.position).sqrMagnitude;
						// Three zones are checked, and the first match wins. A narrow cone (dot
						// above 0.7) within about 5.3 units removes intensity at 1.5 × speed per
						// second. Anything within about 2.2 units, in any direction, uses 1.15. A
						// wider cone (dot above 0.5) within about 6.5 units uses 0.5. Distances
						// are compared squared. At level 2, a fire straight ahead at 3 units loses
						// 4.5 intensity per second.
						if (num > 0.7f && sqrMagnitude < 28f)
						{
							plsimpleFire.Intensity -= Time.deltaTime * this.GetFirePutOutSpeed() * 1.5f;
						}
						else if (sqrMagnitude < 5f)
						{
							plsimpleFire.Intensity -= Time.deltaTime * this.GetFirePutOutSpeed() * 1.15f;
						}
						else if (num > 0.5f && sqrMagnitude < 42f)
						{
							plsimpleFire.Intensity -= Time.deltaTime * this.GetFirePutOutSpeed() * 0.5f;
						}
					}
				}
				// Planet fires use the same zones and rates as the fires above.
				foreach (PLPlanetFire plplanetFire in PLPlanetFire.All)
				{
					if (plplanetFire != null)
					{
						float num2 = Vector3.Dot((this.MyGunInstance != null) ? this.MyGunInstance.transform.forward : this.MySetupPawn.HorizontalMouseLook.transform.forward, (plplanetFire.transform.position - this.MySetupPawn.transform.position).normalized);
						float sqrMagnitude2 = (plplanetFire.transform.position - this.MySetupPawn.transform.position).sqrMagnitude;
						if (num2 > 0.7f && sqrMagnitude2 < 28f)
						{
							plplanetFire.Intensity -= Time.deltaTime * this.GetFirePutOutSpeed() * 1.5f;
						}
						else if (sqrMagnitude2 < 5f)
						{
							plplanetFire.Intensity -= Time.deltaTime * this.GetFirePutOutSpeed() * 1.15f;
						}
						else if (num2 > 0.5f && sqrMagnitude2 < 42f)
						{
							plplanetFire.Intensity -= Time.deltaTime * this.GetFirePutOutSpeed() * 0.5f;
						}
					}
				}
				if (this.MySetupPawn.CurrentShip != null)
				{
					// Only fires on the ship the pawn is aboard are checked, using the same zones.
					foreach (PLFire plfire in this.MySetupPawn.CurrentShip.AllFires.Values)
					{
						float num3 = Vector3.Dot((this.MyGunInstance != null) ? this.MyGunInstance.transform.forward : this.MySetupPawn.HorizontalMouseLook.transform.forward, (plfire.transform.position - this.MySetupPawn.transform.position).normalized);
						float sqrMagnitude3 = (plfire.transform.position - this.MySetupPawn.transform.position).sqrMagnitude;
						if (num3 > 0.7f && sqrMagnitude3 < 28f)
						{
							plfire.Intensity -= Time.deltaTime * this.GetFirePutOutSpeed() * 1.5f;
						}
						else if (sqrMagnitude3 < 5f)
						{
							plfire.Intensity -= Time.deltaTime * this.GetFirePutOutSpeed() * 1.15f;
						}
						else if (num3 > 0.5f && sqrMagnitude3 < 42f)
						{
							plfire.Intensity -= Time.deltaTime * this.GetFirePutOutSpeed() * 0.5f;
						}
					}
				}
				// Adds a small random IK shake, scaled by level and frame time, while spraying.
				this.MySetupPawn.MyIK.ShotFeedbackAmt += 0.07f * UnityEngine.Random.Range(0.5f, 1.5f) * Time.deltaTime * this.GetFirePutOutSpeed();
				// Returning here skips the shutdown lines below, so those run only when the spray
				// is off.
				return;
			}
			this.MyGunInstance.AltPS.emissionRate = 0f;
			this.MyGunInstance.MyAudioSource.enabled = false;
		}
	}

	public static PLWare CreateRandom(float inRarity, int inSeed)
	{
		return new PLPawnItem_FireGun
		{
			Level = Mathf.RoundToInt(Mathf.Pow((float)new PLRand(inSeed).NextDouble(), inRarity) * 3f)
		};
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("Fire Extinguisher", skipLocalization) + this.GetItemEnd();
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + PLLocalize.Localize("Speed", false) + "\n";
	}

	public override string GetExtraLineRight()
	{
		return base.GetExtraLineRight() + this.GetFirePutOutSpeed().ToString("0") + "\n";
	}

	public bool IsPuttingOutFire;
}
