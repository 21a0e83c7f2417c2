/*
 * Runs the ship's engineering-upgrade and salvage-extraction RPCs and builds the system-instrument
 * power-bar UI. Upgrade and salvage targets are chosen by the indices UpgradeComp_ID and
 * SalvageComp_ID. The Next/Prev RPCs move these indices, and an attempt resolves them against a
 * list built at that moment. CreateShipInstUIs builds one panel for each instrument root that is
 * present, using CreatePowerBar for each bar. Each slider writes its value into
 * PowerPercent_SysIntConduits at the bar's ID through OnSysInstValueChanged, and
 * ServerOnSysInstValueChanged writes the same array from an RPC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class PLShipInfo : PLShipInfoBase
{
	[PunRPC]
	public virtual void AttemptEngCompUpgrade(PhotonMessageInfo pmi)
	{
		// Allows at most one upgrade per second on this ship. The timestamp is set only after a
		// successful upgrade, so if the last one was at t=10.0, a call at 10.6 is ignored and a
		// call at 11.0 proceeds.
		bool flag = Time.time - LastTime_EngCompUpgrade_Performed < 1f;
		if (!flag)
		{
			bool flag2 = PLServer.Instance == null;
			if (!flag2)
			{
				// Finds the requesting player by matching the RPC sender's Photon player. If no
				// player matches, the request is dropped.
				PLPlayer plplayer = null;
				foreach (PLPlayer plplayer2 in PLServer.Instance.AllPlayers)
				{
					bool flag3 = plplayer2 != null && plplayer2.GetPhotonPlayer() == pmi.sender;
					if (flag3)
					{
						plplayer = plplayer2;
						break;
					}
				}
				bool flag4 = plplayer == null;
				if (!flag4)
				{
					List<PLShipComponent> upgradableComponents = this.GetUpgradableComponents();
					PLShipComponent plshipComponent = null;
					// UpgradeComp_ID is moved by the Next/Prev RPCs without clamping, so it may
					// point outside the list. With 5 components, ID 5 fails the Count > ID test
					// and nothing is upgraded.
					bool flag5 = upgradableComponents != null && this.UpgradeComp_ID >= 0 && upgradableComponents.Count > this.UpgradeComp_ID;
					bool flag6 = flag5;
					if (flag6)
					{
						plshipComponent = upgradableComponents[this.UpgradeComp_ID];
					}
					bool flag7 = this.UpgradeComp_ID == -1 || plshipComponent == null;
					if (!flag7)
					{
						// The cost is paid from the server-wide CurrentUpgradeMats pool, not from
						// the requesting player.
						int matCostForComp = this.GetMatCostForComp(plshipComponent);
						bool flag8 = (int)PLServer.Instance.CurrentUpgradeMats >= matCostForComp;
						if (flag8)
						{
							// The log entry is written before Level is incremented, so it prints
							// Level + 2. A component at Level 0 is reported as "Level 2", while
							// its field becomes 1.
							PLServer.Instance.AddToShipLog_ThreeString_LocalizeStringOne("UPG", "[[STR0]] upgraded by [STR1] to Level [STR2]", Color.white, false, plshipComponent.Name_NoTranslation, plplayer.GetPlayerName(false), (plshipComponent.Level + 2).ToString(), null, null, -1, 0);
							// Only the master client sends this notification, and only for the
							// player ship. The sender must be a non-bot on team 0, and the cached
							// friendly player of class 0 is told only when that player is someone
							// other than the sender.
							bool flag9 = PLServer.Instance != null && PhotonNetwork.isMasterClient && this.GetIsPlayerShip();
							if (flag9)
							{
								PLPlayer playerForPhotonPlayer = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
								bool flag10 = playerForPhotonPlayer != null && (int)playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot;
								if (flag10)
								{
									PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
									bool flag11 = cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass;
									if (flag11)
									{
										// The timestamp argument is the estimated server time plus
										// 6000 ms.
										PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
										{
											"[PL] has upgraded a component: [STR0]",
											playerForPhotonPlayer.GetPlayerID(),
											PLServer.Instance.GetEstimatedServerMs() + 6000,
											true,
											plshipComponent.Name_NoTranslation
										});
									}
								}
							}
							bool isMasterClient = PhotonNetwork.isMasterClient;
							if (isMasterClient)
							{
								// The master broadcasts the crew warning to every client, so it is
								// raised once rather than once per client that runs this RPC.
								PLServer.Instance.photonView.RPC("AddCrewWarning_OneString_Localized", PhotonTargets.All, new object[]
								{
									"[STR0] UPGRADED!",
									Color.blue,
									0,
									"SHIP",
									plshipComponent.Name_NoTranslation
								});
							}
							PLServer instance = PLServer.Instance;
							// Deducts the cost through an int round trip on the ObscuredInt. For
							// example, 10 mats and a cost of 3 leave 7.
							instance.CurrentUpgradeMats = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)((int)instance.CurrentUpgradeMats - matCostForComp);
							PLShipComponent plshipComponent2 = plshipComponent;
							int num = plshipComponent2.Level;
							plshipComponent2.Level = num + 1;
							// The timestamp is set only here, so an attempt that failed for lack
							// of mats does not start the one-second cooldown.
							this.LastTime_EngCompUpgrade_Performed = Time.time;
						}
					}
				}
			}
		}
	}

	[PunRPC]
	public virtual void AttemptExtraction(PhotonMessageInfo pmi)
	{
		PLPlayer plplayer = null;
		foreach (PLPlayer plplayer2 in PLServer.Instance.AllPlayers)
		{
			bool flag = plplayer2 != null && plplayer2.GetPhotonPlayer() == pmi.sender;
			if (flag)
			{
				plplayer = plplayer2;
				break;
			}
		}
		bool flag2 = plplayer == null;
		if (!flag2)
		{
			PLShipInfoBase targetSalvageShip = this.GetTargetSalvageShip();
			// A salvage target must exist and must be a different ship from this one.
			bool flag3 = targetSalvageShip != null && targetSalvageShip != this;
			if (flag3)
			{
				List<PLShipComponent> salvageableComponents = this.GetSalvageableComponents();
				PLShipComponent plshipComponent = null;
				// Uses the same bounds check as the upgrade path, because SalvageComp_ID is also
				// changed without clamping.
				bool flag4 = salvageableComponents != null && this.SalvageComp_ID >= 0 && salvageableComponents.Count > this.SalvageComp_ID;
				bool flag5 = flag4;
				if (flag5)
				{
					plshipComponent = salvageableComponents[this.SalvageComp_ID];
				}
				bool flag6 = this.SalvageComp_ID == -1 || plshipComponent == null;
				if (!flag6)
				{
					// The attempt is logged and announced before the cargo check, so it is
					// recorded even when a full cargo slot stops the extraction.
					PLServer.Instance.AddToShipLog_ThreeString_LocalizeStringOne("EXT", "Extraction of [[STR0]] attempted by [STR1]", Color.white, false, plshipComponent.Name_NoTranslation, plplayer.GetPlayerName(false), "", null, null, -1, 0);
					bool flag7 = PLServer.Instance != null && PhotonNetwork.isMasterClient && this.GetIsPlayerShip();
					if (flag7)
					{
						PLPlayer playerForPhotonPlayer = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
						bool flag8 = playerForPhotonPlayer != null && (int)playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot;
						if (flag8)
						{
							PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
							bool flag9 = cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass;
							if (flag9)
							{
								PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
								{
									"[PL] has attempted to extract: [STR0]",
									playerForPhotonPlayer.GetPlayerID(),
									PLServer.Instance.GetEstimatedServerMs() + 6000,
									true,
									plshipComponent.Name_NoTranslation
								});
							}
						}
					}
					PLSlot slot = this.MyStats.GetSlot(ESlotType.E_COMP_CARGO);
					// Extraction proceeds only if the cargo slot has room for the extracted
					// component.
					bool flag10 = slot != null && slot.Count < slot.MaxItems;
					if (flag10)
					{
						// Resets the selection to -1, so a repeated attempt does nothing until
						// Next or Prev moves the index back into range.
						this.SalvageComp_ID = -1;
						// Random.value is in [0,1], so a success rate of 0.7 gives about a 70%
						// chance of success. The rate depends on this ship's
						// SalvageStabilityPercent.
						bool flag11 = UnityEngine.Random.value < plshipComponent.GetSalvageSuccessRate(this.MyStats.SalvageStabilityPercent);
						if (flag11)
						{
							// A new component is built from the original's hash and placed in
							// cargo. The original is then removed from the target by NetID, and
							// DropScrap is cleared on the target.
							this.MyStats.AddShipComponent(PLShipComponent.CreateShipComponentFromHash((int)plshipComponent.getHash(), null), -1, ESlotType.E_COMP_CARGO);
							targetSalvageShip.MyStats.RemoveShipComponentByNetID(plshipComponent.NetID);
							targetSalvageShip.DropScrap = false;
						}
						else
						{
							// A failed roll zeroes the target's hull and destroys it, passing this
							// ship to DestroySelf.
							targetSalvageShip.MyStats.HullCurrent = 0f;
							targetSalvageShip.DestroySelf(this);
						}
					}
				}
			}
		}
	}

	[PunRPC]
	public virtual void SalvageNext()
	{
		// Only moves the index and plays a click. Range checks happen when the index is used.
		this.SalvageComp_ID++;
		PLMusic.PostEvent("play_ingamemenu_ui_click", base.gameObject);
	}

	[PunRPC]
	public virtual void SalvagePrev()
	{
		this.SalvageComp_ID--;
		PLMusic.PostEvent("play_ingamemenu_ui_click", base.gameObject);
	}

	[PunRPC]
	public virtual void EngUpgradeCompNext()
	{
		this.UpgradeComp_ID++;
		PLMusic.PostEvent("play_ingamemenu_ui_click", base.gameObject);
	}

	[PunRPC]
	public virtual void EngUpgradeCompPrev()
	{
		this.UpgradeComp_ID--;
		PLMusic.PostEvent("play_ingamemenu_ui_click", base.gameObject);
	}

	private List<PLShipComponent> GetSalvageableComponents()
	{
		PLShipInfoBase targetSalvageShip = this.GetTargetSalvageShip();
		bool flag = targetSalvageShip == null || targetSalvageShip.MyStats == null;
		List<PLShipComponent> result;
		if (flag)
		{
			result = null;
		}
		else
		{
			// Rebuilds the list at most once per second; otherwise it returns the same cached
			// instance. Because the list can be rebuilt with a different order or count, the item
			// at a given SalvageComp_ID may change between calls.
			bool flag2 = Time.time - this.m_lastCachedSalvageableComponentsTime > 1f;
			if (flag2)
			{
				this.m_lastCachedSalvageableComponentsTime = Time.time;
				this.m_CachedSalvageableComponents.Clear();
				// The reactor, shield generator and extractor are each added as a single entry,
				// which may be null. The RemoveAll below drops those nulls.
				this.m_CachedSalvageableComponents.Add(targetSalvageShip.MyStats.GetShipComponent<PLReactor>(ESlotType.E_COMP_REACTOR, false));
				this.m_CachedSalvageableComponents.Add(targetSalvageShip.MyStats.GetShipComponent<PLShieldGenerator>(ESlotType.E_COMP_SHLD, false));
				this.m_CachedSalvageableComponents.AddRange(targetSalvageShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_WARP, false));
				this.m_CachedSalvageableComponents.AddRange(targetSalvageShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_CPU, false));
				this.m_CachedSalvageableComponents.AddRange(targetSalvageShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_TURRET, false));
				this.m_CachedSalvageableComponents.AddRange(targetSalvageShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_MAINTURRET, false));
				this.m_CachedSalvageableComponents.AddRange(targetSalvageShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_THRUSTER, false));
				this.m_CachedSalvageableComponents.AddRange(targetSalvageShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_INERTIA_THRUSTER, false));
				this.m_CachedSalvageableComponents.AddRange(targetSalvageShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_MANEUVER_THRUSTER, false));
				this.m_CachedSalvageableComponents.AddRange(targetSalvageShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false));
				this.m_CachedSalvageableComponents.Add(targetSalvageShip.MyStats.GetShipComponent<PLExtractor>(ESlotType.E_COMP_SALVAGE_SYSTEM, false));
				// Drops null entries, components whose salvage rate at this ship's stability is
				// below 0.1, and components in locked slots.
				this.m_CachedSalvageableComponents.RemoveAll((PLShipComponent item) => item == null || item.GetSalvageSuccessRate(this.MyStats.SalvageStabilityPercent) < 0.1f || item.Slot.Locked);
			}
			// Returns the cached field itself rather than a copy, so callers share one list.
			result = this.m_CachedSalvageableComponents;
		}
		return result;
	}

	private void CreateShipInstUIs()
	{
		this.SysInstUIRoots.Clear();
		bool flag = this.ScienceLabInstUIRoot != null;
		if (flag)
		{
			Color green = Color.green;
			GameObject gameObject = this.CreateSysIntUI(this.ScienceLabInstUIRoot.transform, green, PLLocalize.Localize("SCIENCE LAB", false));
			this.SysInstUIRoots.Add(gameObject);
			// Each panel puts its health bar at y=48. Its power bars start at y=-60 and step 22
			// lower each time.
			this.SysHealthBar_Science = this.CreateSystemHealthBar(gameObject.transform, new Vector3(0f, 48f, 0f), green);
			this.SysHealthBar_Science_Rect = this.SysHealthBar_Science.GetComponent<RectTransform>();
			float num = -60f;
			// Science bars use conduit IDs 0–4, engineering bars 5–8, the main turret 10, turrets
			// 11 + i, and auto turrets 15. These IDs are the indices written into
			// PowerPercent_SysIntConduits.
			this.CreatePowerBar(gameObject.transform, new Vector3(0f, num, 0f), PLLocalize.Localize("Sensors", false), 0, green);
			num -= 22f;
			this.CreatePowerBar(gameObject.transform, new Vector3(0f, num, 0f), PLLocalize.Localize("Sensor Dish", false), 1, green);
			num -= 22f;
			this.CreatePowerBar(gameObject.transform, new Vector3(0f, num, 0f), PLLocalize.Localize("Shield Processors", false), 2, green);
			num -= 22f;
			this.CreatePowerBar(gameObject.transform, new Vector3(0f, num, 0f), PLLocalize.Localize("Other Processors", false), 3, green);
			num -= 22f;
			this.CreatePowerBar(gameObject.transform, new Vector3(0f, num, 0f), PLLocalize.Localize("Cloaking System", false), 4, green);
			num -= 22f;
		}
		bool flag2 = this.WeaponsInstUIRoot != null;
		if (flag2)
		{
			Color red = Color.red;
			GameObject tabTransform = this.CreateSysIntUI(this.WeaponsInstUIRoot.transform, red, PLLocalize.Localize("WEAPONS", false));
			this.SysInstUIRoots.Add(tabTransform);
			this.SysHealthBar_Weapons = this.CreateSystemHealthBar(tabTransform.transform, new Vector3(0f, 48f, 0f), red);
			this.SysHealthBar_Weapons_Rect = this.SysHealthBar_Weapons.GetComponent<RectTransform>();
			float num2 = -60f;
			this.CreatePowerBar(tabTransform.transform, new Vector3(0f, num2, 0f), PLLocalize.Localize("Main Turret", false), 10, red);
			num2 -= 22f;
			PLSlot slot = this.MyStats.GetSlot(ESlotType.E_COMP_TURRET);
			// Adds one bar per turret slot. A MaxItems of 3 gives IDs 11, 12 and 13 at y = -82,
			// -104 and -126.
			for (int i = 0; i < slot.MaxItems; i++)
			{
				this.CreatePowerBar(tabTransform.transform, new Vector3(0f, num2, 0f), PLLocalize.Localize("Turret", false), 11 + i, red);
				num2 -= 22f;
			}
			// The auto-turret bar is added only when the ship has at least one auto-turret slot.
			bool flag3 = this.MyStats.GetSlot(ESlotType.E_COMP_AUTO_TURRET).MaxItems > 0;
			if (flag3)
			{
				this.CreatePowerBar(tabTransform.transform, new Vector3(0f, num2, 0f), PLLocalize.Localize("Auto Turrets", false), 15, red);
				num2 -= 22f;
			}
		}
		bool flag4 = this.EngInstUIRoot != null;
		if (flag4)
		{
			Color color = new Color(1f, 0.6f, 0f);
			GameObject gameObject2 = this.CreateSysIntUI(this.EngInstUIRoot.transform, color, PLLocalize.Localize("ENGINEERING", false));
			this.SysInstUIRoots.Add(gameObject2);
			this.SysHealthBar_Eng = this.CreateSystemHealthBar(gameObject2.transform, new Vector3(0f, 48f, 0f), color);
			this.SysHealthBar_Eng_Rect = this.SysHealthBar_Eng.GetComponent<RectTransform>();
			float num3 = -60f;
			this.CreatePowerBar(gameObject2.transform, new Vector3(0f, num3, 0f), PLLocalize.Localize("Main Thrusters", false), 5, color);
			num3 -= 22f;
			this.CreatePowerBar(gameObject2.transform, new Vector3(0f, num3, 0f), PLLocalize.Localize("Rotational Thrusters", false), 6, color);
			num3 -= 22f;
			this.CreatePowerBar(gameObject2.transform, new Vector3(0f, num3, 0f), PLLocalize.Localize("Maneuver Thrusters", false), 7, color);
			num3 -= 22f;
			this.CreatePowerBar(gameObject2.transform, new Vector3(0f, num3, 0f), PLLocalize.Localize("Warp Drive", false), 8, color);
			num3 -= 22f;
		}
		bool flag5 = this.LifeSupportInstUIRoot != null;
		if (flag5)
		{
			Color magenta = Color.magenta;
			GameObject gameObject3 = this.CreateSysIntUI(this.LifeSupportInstUIRoot.transform, magenta, PLLocalize.Localize("LIFE SUPPORT", false));
			this.SysInstUIRoots.Add(gameObject3);
			this.SysHealthBar_LifeSupport = this.CreateSystemHealthBar(gameObject3.transform, new Vector3(0f, 48f, 0f), magenta);
			this.SysHealthBar_LifeSupport_Rect = this.SysHealthBar_LifeSupport.GetComponent<RectTransform>();
		}
	}

	public void OnSysInstValueChanged(int inID, PLSysIntUISlider slider, float value)
	{
		// A slider change is applied only when the local player is on this ship's team. The change
		// time and value are recorded per ID, and the percent is written immediately.
		bool flag = PLNetworkManager.Instance.LocalPlayer != null && (int)PLNetworkManager.Instance.LocalPlayer.TeamID == this.TeamID;
		if (flag)
		{
			this.m_SysIntConduit_LocalChangeTime[inID] = Time.time;
			this.m_SysIntConduit_LocalChangeValue[inID] = value;
			this.PowerPercent_SysIntConduits[inID] = value;
		}
	}

	[PunRPC]
	public virtual void ServerOnSysInstValueChanged(int inID, float value, PhotonMessageInfo pmi)
	{
		// Every receiver writes the value. The master also sends a notification, limited per
		// player.
		this.PowerPercent_SysIntConduits[inID] = value;
		bool isMasterClient = PhotonNetwork.isMasterClient;
		if (isMasterClient)
		{
			PLPlayer playerForPhotonPlayer = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
			bool flag = playerForPhotonPlayer != null && (int)playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot;
			if (flag)
			{
				PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
				// Notifications from one player are throttled to one every 1.5 s. Changes at t =
				// 0, 1.0 and 2.0 notify at 0 and at 2.0.
				bool flag2 = cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass && Time.time - playerForPhotonPlayer.lastServerOnSysInstValueChanged_NotificationSentTime > 1.5f;
				if (flag2)
				{
					playerForPhotonPlayer.lastServerOnSysInstValueChanged_NotificationSentTime = Time.time;
					PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
					{
						"[PL] has changed component power settings",
						playerForPhotonPlayer.GetPlayerID(),
						PLServer.Instance.GetEstimatedServerMs() + 6000,
						true
					});
				}
			}
		}
	}

	/// <summary>
	/// Builds a hierarchy of root → slider → Fill Area (holding the Usage and Fill images) plus a
	/// Handle Area (holding the triangle), with a label under the root. Each bar is registered in
	/// AllSysIntPowerBars and bound to its conduit ID.
	/// </summary>
	private PLSysInstPowerBarUI CreatePowerBar(Transform parent, Vector3 pos, string inName, int inID, Color powerColor)
	{
		GameObject gameObject = new GameObject("PowerBarRoot", new Type[]
		{
			typeof(RectTransform),
			typeof(PLSysInstPowerBarUI)
		});
		PLSysInstPowerBarUI component = gameObject.GetComponent<PLSysInstPowerBarUI>();
		this.AllSysIntPowerBars.Add(component);
		component.Ship = this;
		component.ID = inID;
		gameObject.transform.SetParent(parent);
		(gameObject.GetComponent<RectTransform>() as RectTransform).anchorMax = new Vector2(0.5f, 1f);
		(gameObject.GetComponent<RectTransform>() as RectTransform).anchorMin = new Vector2(0.5f, 1f);
		(gameObject.GetComponent<RectTransform>() as RectTransform).anchoredPosition3D = pos;
		gameObject.transform.localRotation = Quaternion.identity;
		// The root is scaled to 0.2, so the 350-wide slider spans 70 units in the panel.
		gameObject.transform.localScale = Vector3.one * 0.2f;
		GameObject gameObject2 = new GameObject("PowerBarSlider", new Type[]
		{
			typeof(PLSysIntUISlider)
		});
		gameObject2.transform.SetParent(gameObject.transform);
		gameObject2.transform.localPosition = Vector3.zero;
		gameObject2.transform.localRotation = Quaternion.identity;
		gameObject2.transform.localScale = Vector3.one;
		PLSysIntUISlider component2 = gameObject2.GetComponent<PLSysIntUISlider>();
		component.Slider = component2;
		component.Slider.UI = component;
		// The lambda captures inID and component2, so each slider reports its own conduit index.
		component.Slider.onValueChanged.AddListener(delegate(float value)
		{
			this.OnSysInstValueChanged(inID, component2, value);
		});
		component2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 350f);
		component2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 80f);
		gameObject2.transform.localPosition = Vector3.zero;
		GameObject gameObject3 = new GameObject("Fill Area", new Type[]
		{
			typeof(RectTransform)
		});
		gameObject3.transform.SetParent(gameObject2.transform);
		gameObject3.transform.localPosition = Vector3.zero;
		gameObject3.transform.localRotation = Quaternion.identity;
		gameObject3.transform.localScale = Vector3.one;
		gameObject3.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, 0f);
		gameObject3.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0f, 0f);
		gameObject3.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, 0f);
		gameObject3.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0f, 0f);
		gameObject3.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);
		gameObject3.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 1f);
		gameObject3.transform.localPosition = Vector3.zero;
		// Unity's Slider sizes fillRect from its value. The Usage and Fill images are stretched to
		// Fill Area, so they take that size.
		component2.fillRect = (gameObject3.GetComponent<RectTransform>() as RectTransform);
		GameObject gameObject4 = new GameObject("Usage", new Type[]
		{
			typeof(Image)
		});
		gameObject4.transform.SetParent(gameObject3.transform);
		gameObject4.transform.localPosition = Vector3.zero;
		gameObject4.transform.localRotation = Quaternion.identity;
		gameObject4.transform.localScale = Vector3.one;
		gameObject4.layer = 3;
		component.Usage = gameObject4.GetComponent<Image>();
		component.Usage.sprite = null;
		component.Usage.type = Image.Type.Sliced;
		component.Usage.color = new Color(powerColor.r, powerColor.g, powerColor.b, 0.5f);
		RectTransform component3 = component.Usage.GetComponent<RectTransform>();
		component3.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, 0f);
		component3.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0f, 0f);
		component3.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, 0f);
		component3.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0f, 0f);
		component3.anchorMin = new Vector2(0f, 0f);
		component3.anchorMax = new Vector2(1f, 1f);
		component3.anchoredPosition3D = Vector3.zero;
		GameObject gameObject5 = new GameObject("Fill", new Type[]
		{
			typeof(Image)
		});
		gameObject5.transform.SetParent(gameObject3.transform);
		gameObject5.transform.localPosition = Vector3.zero;
		gameObject5.transform.localRotation = Quaternion.identity;
		gameObject5.transform.localScale = Vector3.one;
		gameObject5.layer = 3;
		Image component4 = gameObject5.GetComponent<Image>();
		component4.sprite = null;
		component4.type = Image.Type.Sliced;
		component4.color = new Color(1f, 1f, 1f, 0.1f);
		RectTransform component5 = component4.GetComponent<RectTransform>();
		component5.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, 0f);
		component5.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0f, 0f);
		component5.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, 0f);
		component5.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0f, 0f);
		component5.anchorMin = new Vector2(0f, 0f);
		component5.anchorMax = new Vector2(1f, 1f);
		component5.anchoredPosition3D = Vector3.zero;
		GameObject gameObject6 = new GameObject("Handle Area", new Type[]
		{
			typeof(RectTransform)
		});
		gameObject6.transform.SetParent(gameObject2.transform);
		gameObject6.transform.localPosition = Vector3.zero;
		gameObject6.transform.localRotation = Quaternion.identity;
		gameObject6.transform.localScale = Vector3.one;
		component2.handleRect = (gameObject6.GetComponent<RectTransform>() as RectTransform);
		component2.handleRect.anchoredPosition3D = Vector3.zero;
		GameObject gameObject7 = new GameObject("PowerBarTriangle", new Type[]
		{
			typeof(Image)
		});
		gameObject7.transform.SetParent(gameObject6.transform);
		gameObject7.transform.localPosition = new Vector3(0f, 48f, 0f);
		gameObject7.transform.localRotation = Quaternion.identity;
		gameObject7.transform.localScale = Vector3.one;
		component.Triangle = gameObject7.GetComponent<Image>();
		component.Triangle.sprite = PLGlobal.Instance.TriangleSprite;
		component.Triangle.type = Image.Type.Simple;
		component.Triangle.color = new Color(1f, 1f, 1f, 1f);
		gameObject7.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 20f);
		gameObject7.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 20f);
		gameObject7.transform.localPosition = new Vector3(0f, 48f, 0f);
		// The triangle is the slider's targetGraphic, so the slider's color transitions act on it.
		component2.targetGraphic = component.Triangle;
		GameObject gameObject8 = new GameObject("PowerBarLabel", new Type[]
		{
			typeof(Text)
		});
		gameObject8.transform.SetParent(gameObject.transform);
		gameObject8.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject8.transform.localRotation = Quaternion.identity;
		gameObject8.transform.localScale = Vector3.one;
		component.Name = gameObject8.GetComponent<Text>();
		component.Name.font = PLGlobal.Instance.MainFont;
		component.Name.resizeTextMaxSize = 32;
		component.Name.resizeTextMinSize = 20;
		component.Name.resizeTextForBestFit = true;
		component.Name.alignment = TextAnchor.MiddleCenter;
		// raycastTarget is off so the label does not take pointer events meant for the slider
		// beneath it.
		component.Name.raycastTarget = false;
		component.Name.text = inName;
		component.Name.color = new Color(1f, 1f, 1f, 1f);
		component.Name.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 280f);
		component.Name.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);
		gameObject8.transform.localPosition = new Vector3(0f, 0f, 0f);
		return component;
	}

	private IEnumerator LateSetupFill(RectTransform inTransform)
	{
		for (;;)
		{
			yield return new WaitForSeconds(3f);
			yield return new WaitForEndOfFrame();
		}
	}
}
