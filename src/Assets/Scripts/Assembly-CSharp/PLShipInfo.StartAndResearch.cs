/*
 * Handles ship startup, on-screen control sync and research selection. Start resets boot flags,
 * collects interior components, creates the warp effects under the exterior, and fills light
 * arrays that share indices with InteriorShipLights before ShowInterior runs.
 * NetworkSyncUpdateScreen sends screen control changes to other clients over the unreliable
 * channel. Research runs in three steps: a client stores a choice with ClickDRTC, ClickResearch
 * sends it to the master client, and ServerClickResearch checks it, deducts materials, sets the
 * talent and jump count, and may notify another player.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class PLShipInfo : PLShipInfoBase
{
	protected override void Start()
	{
		base.Start();
		this.WarpObjectChildRenderers = null;
		this.ShipOSIsBooted = true;
		this.WarpDriveIsPrimed = true;
		this.CrewControlEnabled = true;
		this.SensorDishRotation = Quaternion.identity;
		this.WarpObjectCurColor = Color.black * 0f;
		// Abandoned ships restart at step 0 with all three switches off, and
		// CollisionShieldShouldBeActive stays false until switch 2 is back on.
		if (this.Abandoned)
		{
			this.StartupStepIndex = 0;
			if (this.StartupSwitchBoard != null)
			{
				this.StartupSwitchBoard.SetStatus(0, false);
				this.StartupSwitchBoard.SetStatus(1, false);
				this.StartupSwitchBoard.SetStatus(2, false);
			}
		}
		if (this.InteriorStatic != null)
		{
			this.m_FakeWalls.AddRange(this.InteriorStatic.GetComponentsInChildren<PLFakeWall>());
		}
		if (this.InteriorDynamic != null)
		{
			this.m_FakeWalls.AddRange(this.InteriorDynamic.GetComponentsInChildren<PLFakeWall>());
		}
		if (this.StartupSwitchBoard != null)
		{
			this.StartupSwitchBoard.MyShipInfo = this;
		}
		// Each Start allocates a new eight-slot array with fixed per-slot amounts, so consumers
		// rely on this index order.
		this.AuxSystemPowerAmounts = new float[8];
		this.AuxSystemPowerAmounts[0] = 800f;
		this.AuxSystemPowerAmounts[1] = 1200f;
		this.AuxSystemPowerAmounts[2] = 800f;
		this.AuxSystemPowerAmounts[3] = 400f;
		this.AuxSystemPowerAmounts[4] = 800f;
		this.AuxSystemPowerAmounts[5] = 1200f;
		this.AuxSystemPowerAmounts[6] = 1200f;
		this.AuxSystemPowerAmounts[7] = 800f;
		this.LastIsCursorOverAtomizerTime = 0;
		if (this.Exterior != null)
		{
			this.m_WarpObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.ShipWarpEffectGO);
			this.m_WarpBlocker = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.ShipWarpBlockerEffectGO);
			// Assigning transform.parent keeps the world transform, which changes localScale under
			// a scaled exterior, so the prefab's local scale is saved here and restored after
			// reparenting.
			Vector3 localScale = this.m_WarpObject.transform.localScale;
			this.m_WarpObject.transform.parent = this.Exterior.transform;
			this.m_WarpObject.transform.localPosition = Vector3.zero;
			this.m_WarpObject.transform.localRotation = Quaternion.identity;
			this.m_WarpObject.transform.localScale = localScale;
			Vector3 localScale2 = this.m_WarpBlocker.transform.localScale;
			this.m_WarpBlocker.transform.parent = this.Exterior.transform;
			this.m_WarpBlocker.transform.localPosition = Vector3.zero;
			this.m_WarpBlocker.transform.localRotation = Quaternion.identity;
			this.m_WarpBlocker.transform.localScale = localScale2;
			// Inactive systems are included, and both default arrays share indices with WarpPSs,
			// recording each system's constant emission rate and start colour.
			this.WarpPSs = this.m_WarpObject.GetComponentsInChildren<ParticleSystem>(true);
			this.WarpPSEmissionRateDefault = new float[this.WarpPSs.Length];
			this.WarpPSColorDefault = new ParticleSystem.MinMaxGradient[this.WarpPSs.Length];
			int num = 0;
			foreach (ParticleSystem particleSystem in this.WarpPSs)
			{
				this.WarpPSEmissionRateDefault[num] = particleSystem.emission.rateOverTime.constant;
				this.WarpPSColorDefault[num] = particleSystem.main.startColor;
				num++;
			}
			// Both effects are built once here but start hidden.
			this.m_WarpObject.SetActive(false);
			this.m_WarpBlocker.SetActive(false);
		}
		if (this.InteriorStatic != null)
		{
			this.InteriorStatic.SetActive(true);
			this.Exterior.SetActive(true);
			this.InteriorDynamic.SetActive(true);
			// The reactor, eject station and cloaking panel are searched in the static interior
			// first and then in the dynamic one. HullHealSwitch is searched only in the static
			// interior.
			this.ReactorInstance = this.InteriorStatic.GetComponentInChildren<PLReactorInstance>();
			if (this.ReactorInstance == null)
			{
				this.ReactorInstance = this.InteriorDynamic.GetComponentInChildren<PLReactorInstance>();
			}
			this.CoreEjectStation = this.InteriorStatic.GetComponentInChildren<PLReactorCoreEjectStation>();
			if (this.CoreEjectStation == null)
			{
				this.CoreEjectStation = this.InteriorDynamic.GetComponentInChildren<PLReactorCoreEjectStation>();
			}
			this.CloakingPanel = this.InteriorStatic.GetComponentInChildren<PLCloakingSystemPanel>();
			if (this.CloakingPanel == null)
			{
				this.CloakingPanel = this.InteriorDynamic.GetComponentInChildren<PLCloakingSystemPanel>();
			}
			this.HullHealSwitch = this.InteriorStatic.GetComponentInChildren<PLHullHealSwitch>();
			if (this.ResearchLockerAnimator != null)
			{
				this.ResearchLockerFrame = this.ResearchLockerAnimator.GetComponentInParent<MeshRenderer>();
			}
			this.CreateShipWorldUICanvas();
			this.Lockers = this.InteriorStatic.GetComponentsInChildren<PLLocker>();
			this.InteriorShipLights.Clear();
			// Lights tagged StatusLight or AlarmLight never enter the list, so they get no
			// baseline entry and no DisableLightInfo registration.
			foreach (Light light in this.InteriorStatic.GetComponentsInChildren<Light>())
			{
				if (!light.CompareTag("StatusLight") && !light.CompareTag("AlarmLight"))
				{
					this.InteriorShipLights.Add(light);
				}
			}
			if (this.InteriorDynamic != null)
			{
				foreach (Light light2 in this.InteriorDynamic.GetComponentsInChildren<Light>())
				{
					if (!light2.CompareTag("StatusLight") && !light2.CompareTag("AlarmLight"))
					{
						this.InteriorShipLights.Add(light2);
					}
				}
			}
			// These arrays are sized only after both collection loops, so index i matches
			// InteriorShipLights[i].
			this.AllInteriorShipLightIntensities = new float[this.InteriorShipLights.Count];
			this.AllInteriorShipLightColors = new Color[this.InteriorShipLights.Count];
			this.AllInteriorShipLightModIntensities = new float[this.InteriorShipLights.Count];
			foreach (MeshRenderer item in this.InteriorStatic.GetComponentsInChildren<MeshRenderer>())
			{
				this.InteriorRenderers.Add(item);
			}
			this.MyAudioSources = this.InteriorStatic.GetComponentsInChildren<AudioSource>();
			int num2 = 0;
			// num2 moves in step with the foreach, so baselines are read by the same index as the
			// arrays.
			foreach (Light light3 in this.InteriorShipLights)
			{
				light3.cullingMask = -4722690;
				this.AllInteriorShipLightIntensities[num2] = this.InteriorShipLights[num2].intensity;
				this.AllInteriorShipLightColors[num2] = this.InteriorShipLights[num2].color;
				num2++;
				// Only lights whose own GameObject is active and which lack PLDisableLight are
				// registered, with minQualityLevel -1.
				if (light3.gameObject.activeSelf && light3.gameObject.GetComponent<PLDisableLight>() == null)
				{
					PLGameStatic.Instance.AddDLI(new DisableLightInfo
					{
						light = light3,
						minQualityLevel = -1,
						isOnShip = true
					});
				}
			}
			// A freshly allocated float array is already zero, so this loop only makes the
			// starting state explicit.
			for (int k = 0; k < this.InteriorShipLights.Count; k++)
			{
				this.AllInteriorShipLightModIntensities[k] = 0f;
			}
			// Null turret transforms are skipped. AddMissingComponent reuses an existing
			// PLAmbientSFXControl, so repeated calls do not stack components.
			foreach (Transform transform in this.WeaponsSystem.RegularTurretStationTransforms)
			{
				if (transform != null)
				{
					PLAmbientSFXControl plambientSFXControl = NGUITools.AddMissingComponent<PLAmbientSFXControl>(transform.gameObject);
					plambientSFXControl.Event = "ship_generic_internal_ambience_weapons_turret";
				}
			}
			foreach (Transform transform2 in this.WeaponsSystem.MainTurretStationTransform)
			{
				if (transform2 != null)
				{
					PLAmbientSFXControl plambientSFXControl2 = NGUITools.AddMissingComponent<PLAmbientSFXControl>(transform2.gameObject);
					plambientSFXControl2.Event = "ship_generic_internal_ambience_weapons_turret";
				}
			}
			if (this.ShipPathNetwork != null)
			{
				// The back-reference is set before BuildIfNecessary, so the build can see this
				// ship.
				this.ShipPathNetwork.OptionalShipInfo = this;
				this.ShipPathNetwork.BuildIfNecessary();
			}
		}
		if (this.Exterior != null)
		{
			foreach (MeshRenderer meshRenderer in this.Exterior.GetComponentsInChildren<MeshRenderer>(true))
			{
				// Renderers are searched including inactive ones but kept only if active
				// themselves. An object named Warp is skipped, as is any renderer whose parent is
				// named Targeting.
				if (meshRenderer.gameObject.activeSelf && meshRenderer.gameObject.name != "Warp" && meshRenderer.gameObject.transform.parent.gameObject.name != "Targeting")
				{
					this.ExteriorRenderers.Add(meshRenderer);
				}
			}
		}
		if (this.InteriorStatic != null)
		{
			// ShowInterior runs last, after the renderer and light lists are filled.
			this.ShowInterior();
		}
	}

	public override bool CollisionShieldShouldBeActive()
	{
		// With no switchboard only the base check applies. Otherwise the late status of switch 2
		// must also be on.
		return base.CollisionShieldShouldBeActive() && (this.StartupSwitchBoard == null || this.StartupSwitchBoard.GetLateStatus(2));
	}

	/// <summary>
	/// Sends screen control changes: an occasional absolute value from the master client and a
	/// delta whenever a screen changed locally.
	/// </summary>
	private void NetworkSyncUpdateScreen()
	{
		if (PLNetworkManager.Instance.LocalPlayer == null || this.MyScreenBase == null)
		{
			return;
		}
		// Non-master clients send nothing during their player's first 5 seconds of life.
		if (PLNetworkManager.Instance.LocalPlayer.PlayerLifeTime < 5f && !PhotonNetwork.isMasterClient)
		{
			return;
		}
		foreach (PLUIScreen pluiscreen in this.MyScreenBase.AllScreens)
		{
			// Null and cloned screens are skipped, as are screens whose LastCaptureLocalTime holds
			// the sentinel value.
			if (!(pluiscreen == null) && !pluiscreen.IsClonedScreen && pluiscreen.LastCaptureLocalTime != -2.1474836E+09f)
			{
				bool flag = pluiscreen.RecentlyChangedLocally();
				// Range(0, 50) returns 0 to 49, so the master client sends an absolute update on
				// about 1 call in 50.
				if (PhotonNetwork.isMasterClient && UnityEngine.Random.Range(0, 50) == 17)
				{
					PLServer.Instance.SendUnreliableScreenUpdateToOthers_Absolute(this.ShipID, pluiscreen.ScreenID, pluiscreen.PlayerControlAlpha, (int)PLNetworkManager.Instance.LocalPlayer.TeamID);
				}
				if (flag)
				{
					PLServer.Instance.SendUnreliableScreenUpdateToOthers(this.ShipID, pluiscreen.ScreenID, pluiscreen.LocalPlayerControlAlphaDelta, (int)PLNetworkManager.Instance.LocalPlayer.TeamID);
					// The delta is reset after sending, so the same change is not sent twice.
					pluiscreen.LocalPlayerControlAlphaDelta = 0f;
				}
			}
		}
	}

	/// <summary>
	/// Linear search that returns the first choice with a matching talent, or null if none match.
	/// </summary>
	private DisplayResearchTalentChoice GetDRTCFromTalent(ETalents inTalent)
	{
		foreach (DisplayResearchTalentChoice displayResearchTalentChoice in this.AllDisplayedResearchTalentChoices)
		{
			if (displayResearchTalentChoice.Talent == inTalent)
			{
				return displayResearchTalentChoice;
			}
		}
		return null;
	}

	private void ClickDRTC(DisplayResearchTalentChoice drtc)
	{
		this.selectedDRTC = drtc;
	}

	/// <summary>
	/// ETalents.MAX in TalentToResearch means no research is running. OnTalentUnlocked fires
	/// locally before the master client has checked the request.
	/// </summary>
	public void ClickResearch()
	{
		if (this.selectedDRTC != null && PLServer.Instance.TalentToResearch == ETalents.MAX)
		{
			PLGameProgressManager.Instance.OnTalentUnlocked();
			this.photonView.RPC("ServerClickResearch", PhotonTargets.MasterClient, new object[]
			{
				(int)this.selectedDRTC.Talent
			});
		}
	}

	/// <summary>
	/// Example: WarpsToResearch 5 and a class-2 friendly player with SCI_RESEARCH_SPECIALTY 2 give
	/// 3. No lower bound is applied.
	/// </summary>
	private int GetJumpsToResearchTalent_WithCurrentContext(TalentInfo talentInfo, PLShipInfoBase ship)
	{
		int num = talentInfo.WarpsToResearch;
		PLPlayer plplayer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(2, ship);
		if (plplayer != null)
		{
			num -= plplayer.Talents[(int)ETalents.SCI_RESEARCH_SPECIALTY];
		}
		return num;
	}

	[PunRPC]
	public void ServerClickResearch(int inTalentID, PhotonMessageInfo pmi)
	{
		// IDs outside 0 to MAX-1 are dropped silently.
		if (inTalentID < 0 || inTalentID >= (int)ETalents.MAX)
		{
			return;
		}
		if (PLServer.Instance.TalentToResearch == ETalents.MAX)
		{
			TalentInfo talentInfoForTalentType = PLGlobal.GetTalentInfoForTalentType((ETalents)inTalentID);
			if (talentInfoForTalentType == null)
			{
				return;
			}
			// All six costs are checked before any are deducted, so a failing request changes
			// nothing. For example, a cost of 2 against 1 stored material returns here.
			for (int j = 0; j < 6; j++)
			{
				if (PLServer.Instance.ResearchMaterials[j] < talentInfoForTalentType.ResearchCost[j])
				{
					return;
				}
			}
			PLServer.Instance.TalentToResearch = (ETalents)inTalentID;
			// Jumps are computed for this ship, so its class-2 friendly player's specialty lowers
			// the count.
			PLServer.Instance.JumpsNeededToResearchTalent = (ObscuredInt)this.GetJumpsToResearchTalent_WithCurrentContext(talentInfoForTalentType, this);
			for (int i = 0; i < 6; i++)
			{
				PLServer.Instance.ResearchMaterials[i] -= talentInfoForTalentType.ResearchCost[i];
			}
			// Only a non-bot team-0 sender triggers a notification, sent to the class-0 friendly
			// player if that player exists and is someone else. The display time is the estimated
			// server time plus 6000 ms.
			PLPlayer playerForPhotonPlayer = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
			if (playerForPhotonPlayer != null && (int)playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot)
			{
				PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
				if (cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass)
				{
					PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
					{
						"[PL] has started new research: [STR0]",
						playerForPhotonPlayer.GetPlayerID(),
						PLServer.Instance.GetEstimatedServerMs() + Mathf.RoundToInt(6000f),
						true,
						talentInfoForTalentType.Name
					});
				}
			}
		}
	}
}
