/*
 * Drives the create-game menu, where the host picks a campaign, a starting ship and galaxy
 * settings, then starts a game through Photon. Enter builds one ship info object per selectable
 * ship, plus a lock icon and a border under the matching button, in three lists that share one
 * index. ChooseShip and the campaign setters change the selection and campaign mode. Every visible
 * frame, Update makes the two agree and redraws colours, tooltips and highlights. ClickEngage
 * reads the form and either creates a new room or, when already hosting a running server, resets
 * the game after a delay in DelayedResetGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ExitGames.Client.Photon;
using Steamworks;

public class PLUICreateGameMenu : PLUIMenu
{
	/// <summary>
	/// Registers the singleton and caches two colour blocks for the galaxy-setting buttons.
	/// ColorBlock is a struct, so both start as copies of the standard button's colours, and only
	/// the copy used for the selected state is brightened with a 1.8 multiplier.
	/// </summary>
	private void Awake()
	{
		PLUICreateGameMenu.Instance = this;
		this.GameNameField.characterLimit = 18;
		this.GalaxyBtn_Orig = this.StandardGalaxyButton.colors;
		this.GalaxyBtn_Sel = this.StandardGalaxyButton.colors;
		this.GalaxyBtn_Sel.colorMultiplier = 1.8f;
	}

	/// <summary>
	/// Destroys the ship info GameObjects that Enter created so they do not outlive the menu. The
	/// list itself is cleared on the next Enter before it is rebuilt.
	/// </summary>
	public override void Exit()
	{
		base.Exit();
		foreach (PLShipInfo plshipInfo in this.AllCreatedShipInfos)
		{
			if (plshipInfo != null && plshipInfo.gameObject != null)
			{
				UnityEngine.Object.Destroy(plshipInfo.gameObject);
			}
		}
	}

	/// <summary>
	/// This and the next two setters only change CampaignMode. On the next visible Update, the ship
	/// selection is forced to match the new mode.
	/// </summary>
	public void SetToLCCampaign()
	{
		this.CampaignMode = ECampaignMode.LOST_COLONY;
	}

	public void SetToPTCampaign()
	{
		this.CampaignMode = ECampaignMode.PT;
	}

	public void SetToAbyssCampaign()
	{
		this.CampaignMode = ECampaignMode.ABYSS;
	}

	public void OpenEditGalaxyMenu()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLEditGalaxyMenu(null));
	}

	/// <summary>
	/// Overwrites the stored galaxy options with the standard preset. Update notices the changed
	/// stored string and moves the highlight to the matching galaxy button.
	/// </summary>
	public void SetToStandardSettings()
	{
		PLXMLOptionsIO.Instance.CurrentOptions.SetGalaxySettingsData(PLGlobal.Instance.Galaxy.DefaultGenSettings);
	}

	public void SetToHardSettings()
	{
		PLXMLOptionsIO.Instance.CurrentOptions.SetGalaxySettingsData(PLGlobal.Instance.Galaxy.VeteranGenSettings);
	}

	/// <summary>
	/// Opens the properties view for the ship at CurrentSelectedShipIndex. That index must be
	/// within AllCreatedShipInfos, which Enter fills.
	/// </summary>
	public void Click_ViewShipFullInfo()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLViewShipPropertiesMenu(this.AllCreatedShipInfos[this.CurrentSelectedShipIndex]));
	}

	/// <summary>
	/// Refills the form from saved options and rebuilds the per-ship objects. If no game name has
	/// been saved, the default is the player name followed by the localized suffix.
	/// </summary>
	public override void Enter()
	{
		base.Enter();
		this.ShipNameField.text = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("LastCreatedShipName");
		if (PLXMLOptionsIO.Instance.CurrentOptions.HasStringValue("LastCreatedGameName"))
		{
			this.GameNameField.text = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("LastCreatedGameName");
		}
		else
		{
			this.GameNameField.text = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName") + PLLocalize.Localize("'s Game", false);
		}
		// The old ship infos are not destroyed here, because Exit has already destroyed them. Lock
		// icons and borders are destroyed below before new ones are made, so entering the menu
		// again does not stack duplicate icons on the buttons.
		this.AllCreatedShipInfos.Clear();
		this.LCCampaignBG = this.LCCampaignImageRoot.GetComponent<Image>();
		this.LCCampaignText = this.LCCampaignImageRoot.GetComponentInChildren<Text>();
		this.PTCampaignBG = this.PTCampaignImageRoot.GetComponent<Image>();
		this.PTCampaignText = this.PTCampaignImageRoot.GetComponentInChildren<Text>();
		this.AbyssCampaignBG = this.AbyssCampaignImageRoot.GetComponent<Image>();
		this.AbyssCampaignText = this.AbyssCampaignImageRoot.GetComponentInChildren<Text>();
		foreach (Image image in this.AllCreatedShipInfos_LockIcons)
		{
			UnityEngine.Object.Destroy(image.gameObject);
		}
		this.AllCreatedShipInfos_LockIcons.Clear();
		foreach (Image image2 in this.AllCreatedShipInfos_Borders)
		{
			UnityEngine.Object.Destroy(image2.gameObject);
		}
		this.AllCreatedShipInfos_Borders.Clear();
		// The order of this array sets which button each ship uses: position 12 is the Polytech
		// ship and 14 is the Abyss ship, which Update and ChooseShip refer to by number. Every
		// entry has a case in CreateShipInfoFromType, so the ship list ends up index-aligned with
		// this array.
		EShipType[] array = new EShipType[]
		{
			EShipType.E_INTREPID,
			EShipType.E_WDCRUISER,
			EShipType.E_STARGAZER,
			EShipType.E_ROLAND,
			EShipType.E_DESTROYER,
			EShipType.E_CARRIER,
			EShipType.E_OUTRIDER,
			EShipType.E_FLUFFY_DELIVERY,
			EShipType.E_ANNIHILATOR,
			EShipType.E_CIVILIAN_STARTING_SHIP,
			EShipType.OLDWARS_HUMAN,
			EShipType.OLDWARS_SYLVASSI,
			EShipType.E_POLYTECH_SHIP,
			EShipType.E_FLUFFY_TWO,
			EShipType.E_ABYSS_PLAYERSHIP
		};
		if (PLNetworkManager.Instance.IsInternalBuild)
		{
			foreach (Button button in this.InternalBuildButtons)
			{
				button.gameObject.SetActive(true);
			}
		}
		// The counter advances even when no info is created, so it always matches the position in
		// the array and picks the button under ShipSelectionButtons at that position.
		int num = 0;
		foreach (EShipType inType in array)
		{
			PLShipInfo plshipInfo = this.CreateShipInfoFromType(inType);
			if (plshipInfo != null)
			{
				plshipInfo.SetupShipStats(true, true);
				this.AllCreatedShipInfos.Add(plshipInfo);
				// An 18 by 18 red lock icon is anchored 45 units left and down inside the ship's
				// button. Update enables or recolours it each frame.
				global::UnityEngine.UI.Image component = new GameObject("LockIcon", new Type[]
				{
					typeof(Image)
				}).GetComponent<Image>();
				component.sprite = PLGlobal.Instance.LockedIconSprite;
				component.transform.SetParent(this.ShipSelectionButtons[num].transform, false);
				component.color = Color.red;
				component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 18f);
				component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 18f);
				component.rectTransform.anchoredPosition3D = new Vector3(-45f, -45f, 0f);
				this.AllCreatedShipInfos_LockIcons.Add(component);
				// The border is a clone of the selection highlight image, parented to the button
				// at its centre. Its colour is set per frame in Update.
				global::UnityEngine.UI.Image component2 = UnityEngine.Object.Instantiate<GameObject>(this.ShipSelectionPS_Image.gameObject).GetComponent<Image>();
				component2.transform.SetParent(this.ShipSelectionButtons[num].transform, false);
				component2.transform.localScale = Vector3.one;
				component2.rectTransform.anchoredPosition3D = new Vector3(0f, 0f, 0f);
				this.AllCreatedShipInfos_Borders.Add(component2);
			}
			num++;
		}
		this.IronManMode.isOn = false;
		this.IsPrivateGame.isOn = false;
		this.PTTimerDisabled.isOn = false;
		// A master client already in a room starts with Secured ticked only if that room carries a
		// SteamServerID property. Any other client starts with it ticked whenever Steam is logged
		// in and set up.
		if (PhotonNetwork.isMasterClient)
		{
			this.SecuredGame.isOn = (PhotonNetwork.room != null && PhotonNetwork.room.CustomProperties.ContainsKey("SteamServerID"));
		}
		else
		{
			this.SecuredGame.isOn = PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup();
		}
		this.PasswordField.text = "";
	}

	/// <summary>
	/// Maps a ship enum value to its info component type and creates a new GameObject, named after
	/// the enum, with that component. Unlisted values return null and create nothing.
	/// </summary>
	private PLShipInfo CreateShipInfoFromType(EShipType inType)
	{
		Type type;
		switch (inType)
		{
		case EShipType.E_INTREPID:
			type = typeof(PLIntrepidInfo);
			break;
		case EShipType.E_WDCRUISER:
			type = typeof(PLCruiserInfo);
			break;
		case EShipType.E_CARRIER:
			type = typeof(PLCarrierInfo);
			break;
		case EShipType.E_STARGAZER:
			type = typeof(PLStarGazerInfo);
			break;
		case EShipType.E_ROLAND:
			type = typeof(PLRolandInfo);
			break;
		case EShipType.E_DESTROYER:
			type = typeof(PLWDDestroyerInfo);
			break;
		case EShipType.E_OUTRIDER:
			type = typeof(PLOutriderInfo);
			break;
		case EShipType.E_FLUFFY_DELIVERY:
			type = typeof(PLFluffyShipInfo);
			break;
		case EShipType.E_ANNIHILATOR:
			type = typeof(PLWDAnnihilatorInfo);
			break;
		case EShipType.E_CIVILIAN_STARTING_SHIP:
			type = typeof(PLCivilianStartingShipInfo);
			break;
		case EShipType.OLDWARS_HUMAN:
			type = typeof(PLOldWarsShip_Human);
			break;
		case EShipType.OLDWARS_SYLVASSI:
			type = typeof(PLOldWarsShip_Sylvassi);
			break;
		case EShipType.E_POLYTECH_SHIP:
			type = typeof(PLPolytechShipInfo);
			break;
		case EShipType.E_FLUFFY_TWO:
			type = typeof(PLFluffyShipInfo2);
			break;
		case EShipType.E_ABYSS_PLAYERSHIP:
			type = typeof(PLAbyssShipInfo);
			break;
		default:
			return null;
		}
		GameObject gameObject = new GameObject(inType.ToString(), new Type[]
		{
			type
		});
		return gameObject.GetComponent<PLShipInfo>();
	}

	/// <summary>
	/// Selects the ship at the given button index and sets the campaign mode from it. A ship
	/// showing its lock icon can be picked only if it is currently available. The first pick
	/// records the unlock as opened and plays the opening effect. A ship that is not available
	/// leaves selection and mode unchanged and shows an error. Indices with no lock icon skip the
	/// lock checks.
	/// </summary>
	public void ChooseShip(int type)
	{
		if (type >= 0 && this.AllCreatedShipInfos_LockIcons.Count > type && this.AllCreatedShipInfos_LockIcons[type].enabled)
		{
			if (this.AllCreatedShipInfos[type].IsCurrentlyAvailableToCreateGameWith())
			{
				if (!PLGameProgressManager.Instance.IsShipUnlockOpened((int)this.AllCreatedShipInfos[type].ShipTypeID, 0))
				{
					PLGameProgressManager.Instance.SetShipUnlockAsOpened((int)this.AllCreatedShipInfos[type].ShipTypeID, 0);
					// The effect is spawned at the button's world position and then reparented to
					// the button's parent with world position kept, so it stays in place on
					// screen.
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.OpeningPS, this.ShipSelectionButtons[type].transform.position, Quaternion.identity);
					gameObject.transform.SetParent(this.ShipSelectionButtons[type].transform.parent, true);
					gameObject.SetActive(true);
				}
			}
			else
			{
				PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Ship is locked!", false);
				return;
			}
		}
		this.CurrentSelectedShipIndex = type;
		// Ship 14 forces the Abyss campaign and ship 12 forces the PT campaign; any other ship
		// means Lost Colony. This is the inverse of the campaign-to-ship rule in Update.
		if (this.CurrentSelectedShipIndex == 14)
		{
			this.CampaignMode = ECampaignMode.ABYSS;
		}
		else if (this.CurrentSelectedShipIndex == 12)
		{
			this.CampaignMode = ECampaignMode.PT;
		}
		else
		{
			this.CampaignMode = ECampaignMode.LOST_COLONY;
		}
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
	}

	/// <summary>
	/// Runs every frame, but all work is skipped while the menu visuals are hidden.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (!this.Visuals.activeSelf)
		{
			return;
		}
		if (PLNetworkManager.Instance.IsInternalBuild && Input.GetKeyDown(KeyCode.End))
		{
			PLGameProgressManager.Instance.Flag_AnyEndingCompleted();
		}
		// Unless AllowInGame is set, the menu closes itself as soon as the client is in a room.
		if (!this.AllowInGame && PhotonNetwork.inRoom)
		{
			PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
		}
		if (PhotonNetwork.offlineMode)
		{
			this.GameOnlineStatus.text = PLLocalize.Localize("OFFLINE MODE", false);
		}
		else
		{
			this.GameOnlineStatus.text = PLLocalize.Localize("ONLINE MODE", false);
		}
		if (!PLInput.Instance.ValidSelectedGameObject(this.Visuals.transform))
		{
			PLInput.Instance.SetSelectedGameObject(this.DefaultSelectedGO, 5f);
		}
		// Keeps ship and campaign consistent: Lost Colony may not use ship 12 or 14 and falls back
		// to ship 0, Abyss needs ship 14 and PT needs ship 12. If the required ship is locked,
		// ChooseShip returns before changing the index, so the same call is tried again next
		// frame.
		if (this.CampaignMode == ECampaignMode.LOST_COLONY)
		{
			if (this.CurrentSelectedShipIndex == 12 || this.CurrentSelectedShipIndex == 14)
			{
				this.ChooseShip(0);
			}
		}
		else if (this.CampaignMode == ECampaignMode.ABYSS)
		{
			if (this.CurrentSelectedShipIndex != 14)
			{
				this.ChooseShip(14);
			}
		}
		else if (this.CampaignMode == ECampaignMode.PT && this.CurrentSelectedShipIndex != 12)
		{
			this.ChooseShip(12);
		}
		if (PLNetworkManager.Instance.IsInternalBuild)
		{
			this.ShipSelectionButtons[14].gameObject.SetActive(true);
		}
		// While this client is master, the room already exists, and ClickEngage's reset path does
		// not use the game name, privacy, password or secured setting. That is why these fields
		// are locked.
		this.GameNameField.interactable = !PhotonNetwork.isMasterClient;
		this.IsPrivateGame.interactable = !PhotonNetwork.isMasterClient;
		this.PasswordField.interactable = !PhotonNetwork.isMasterClient;
		this.SecuredGame.interactable = !PhotonNetwork.isMasterClient;
		PLGlobal.SafeGameObjectSetActive(this.ReflectedGalaxyRoot, PLGameProgressManager.Instance.AnyEndingCompleted);
		PLGlobal.SafeGameObjectSetActive(this.PTTimerRoot, this.CampaignMode == ECampaignMode.PT);
		if (!PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
		{
			this.SecuredGame.isOn = false;
		}
		// The galaxy button colours are recomputed only when the stored settings string differs
		// from the cached one. The string is compared with the standard and veteran presets, and
		// anything else highlights Custom.
		string stringValue = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("GalaxySettings");
		if (stringValue != this.curGSString)
		{
			this.curGSString = stringValue;
			string text = PLGlobal.Instance.Galaxy.DefaultGenSettings.CreateDataString();
			string text2 = PLGlobal.Instance.Galaxy.VeteranGenSettings.CreateDataString();
			if (stringValue == text)
			{
				this.StandardGalaxyButton.colors = this.GalaxyBtn_Sel;
				this.VeteranGalaxyButton.colors = this.GalaxyBtn_Orig;
				this.CustomGalaxyButton.colors = this.GalaxyBtn_Orig;
			}
			else if (stringValue == text2)
			{
				this.VeteranGalaxyButton.colors = this.GalaxyBtn_Sel;
				this.StandardGalaxyButton.colors = this.GalaxyBtn_Orig;
				this.CustomGalaxyButton.colors = this.GalaxyBtn_Orig;
			}
			else
			{
				this.CustomGalaxyButton.colors = this.GalaxyBtn_Sel;
				this.StandardGalaxyButton.colors = this.GalaxyBtn_Orig;
				this.VeteranGalaxyButton.colors = this.GalaxyBtn_Orig;
			}
		}
		PLGlobal.SafeGameObjectSetActive(this.PassDrawer, this.IsPrivateGame.isOn);
		// Pulse value that ramps from 0.5 up to 1 once per second and then snaps back. For
		// example, at time 3.25 it is 0.5 + 0.25 * 0.5 = 0.625.
		float num = 0.5f + Mathf.Clamp01(Time.time * 1f % 1f) * 0.5f;
		if (this.CampaignMode == ECampaignMode.LOST_COLONY)
		{
			// The campaign highlight eases toward the chosen campaign image by a factor of
			// deltaTime times 9, which is about 0.15 of the remaining distance per frame at 60
			// fps. The Lost Colony image uses a uniform 0.9 scale, while the other two use a
			// narrower x scale of 0.49.
			this.CampaignSelectionPS.transform.position = Vector3.Lerp(this.CampaignSelectionPS.transform.position, this.LCCampaignImageRoot.transform.position, Time.deltaTime * 9f);
			this.LCCampaignBG.color = Color.white;
			this.PTCampaignBG.color = Color.grey;
			this.AbyssCampaignBG.color = Color.grey;
			this.CampaignSelectionPS.transform.localScale = Vector3.Lerp(this.CampaignSelectionPS.transform.localScale, Vector3.one * 0.9f, Time.deltaTime * 9f);
		}
		else if (this.CampaignMode == ECampaignMode.ABYSS)
		{
			this.CampaignSelectionPS.transform.position = Vector3.Lerp(this.CampaignSelectionPS.transform.position, this.AbyssCampaignImageRoot.transform.position, Time.deltaTime * 9f);
			this.LCCampaignBG.color = Color.grey;
			this.PTCampaignBG.color = Color.grey;
			this.AbyssCampaignBG.color = Color.white;
			this.CampaignSelectionPS.transform.localScale = Vector3.Lerp(this.CampaignSelectionPS.transform.localScale, new Vector3(0.49f, 0.9f, 0.9f), Time.deltaTime * 9f);
		}
		else
		{
			this.CampaignSelectionPS.transform.position = Vector3.Lerp(this.CampaignSelectionPS.transform.position, this.PTCampaignImageRoot.transform.position, Time.deltaTime * 9f);
			this.LCCampaignBG.color = Color.grey;
			this.PTCampaignBG.color = Color.white;
			this.AbyssCampaignBG.color = Color.grey;
			this.CampaignSelectionPS.transform.localScale = Vector3.Lerp(this.CampaignSelectionPS.transform.localScale, new Vector3(0.49f, 0.9f, 0.9f), Time.deltaTime * 9f);
		}
		this.LCCampaignText.color = this.LCCampaignBG.color;
		this.PTCampaignText.color = this.PTCampaignBG.color;
		this.AbyssCampaignText.color = this.AbyssCampaignBG.color;
		this.CampaignSelectionPS_Image.color = PLInGameUI.FromAlpha(Color.white * num, 1f);
		// With the pulse running from 0.5 to 1, the highlight scale shrinks from 1.075 to 1.0 each
		// second.
		this.CampaignSelectionPS_Image.transform.localScale = Vector3.one * (1.15f - num * 0.15f);
		// Buttons without a matching ship info are left untouched. Each ship's lock icon, border
		// and button colours are then set from its lock state and whether it fits the current
		// campaign.
		for (int i = 0; i < this.ShipSelectionButtons.Length; i++)
		{
			if (this.AllCreatedShipInfos.Count > i)
			{
				// True when the ship cannot be used in the current campaign; such buttons are
				// drawn muted with a black border.
				bool flag = false;
				if (this.CampaignMode == ECampaignMode.LOST_COLONY)
				{
					if (i == 12 || i == 14)
					{
						flag = true;
					}
				}
				else if (this.CampaignMode == ECampaignMode.ABYSS)
				{
					if (i != 14)
					{
						flag = true;
					}
				}
				else if (this.CampaignMode == ECampaignMode.PT && i != 12)
				{
					flag = true;
				}
				// The lock icon shows when the ship reports a non-empty locked reason and its
				// unlock has not yet been opened.
				this.AllCreatedShipInfos_LockIcons[i].enabled = (this.AllCreatedShipInfos[i].GetLockedReasonString() != string.Empty && !PLGameProgressManager.Instance.IsShipUnlockOpened((int)this.AllCreatedShipInfos[i].ShipTypeID, 0));
				if (!flag)
				{
					ColorBlock colors = this.ShipSelectionButtons[i].colors;
					if (i == this.CurrentSelectedShipIndex)
					{
						this.AllCreatedShipInfos_Borders[i].color = PLInGameUI.FromAlpha(PLGlobal.Instance.Galaxy.GetFactionColorForID(this.AllCreatedShipInfos[i].FactionID), 1f);
						colors.normalColor = Color.white;
						colors.colorMultiplier = 1f;
						// A faction ID of -1 gets a plain grey highlight. Otherwise the faction
						// colour is dimmed by the pulse.
						if (this.AllCreatedShipInfos[i].FactionID == -1)
						{
							this.ShipSelectionPS_Image.color = Color.grey;
						}
						else
						{
							this.ShipSelectionPS_Image.color = PLInGameUI.FromAlpha(PLGlobal.Instance.Galaxy.GetFactionColorForID(this.AllCreatedShipInfos[i].FactionID) * num, 1f);
						}
						this.ShipSelectionPS.transform.localPosition = this.ShipSelectionButtons[i].transform.localPosition;
						// The selected ship's highlight pulses from a scale of 1.165 down to 1.0.
						this.ShipSelectionPS.transform.localScale = Vector3.one * (1.33f - num * 0.33f);
					}
					else
					{
						this.AllCreatedShipInfos_Borders[i].color = new Color(0.3f, 0.3f, 0.3f, 1f);
						colors.normalColor = Color.white * 0.8f;
						// An available but unopened ship throbs between multipliers 0.5 and 1.0,
						// three times the angle rate of one radian per second, with a white lock.
						// An unavailable locked ship is drawn red with a dark red border.
						if (!this.AllCreatedShipInfos_LockIcons[i].enabled)
						{
							colors.colorMultiplier = 1f;
						}
						else if (this.AllCreatedShipInfos[i].IsCurrentlyAvailableToCreateGameWith())
						{
							colors.colorMultiplier = 0.75f + Mathf.Sin(Time.time * 6f) * 0.25f;
							this.AllCreatedShipInfos_LockIcons[i].color = Color.white;
						}
						else
						{
							colors.normalColor = Color.red * 0.8f;
							colors.colorMultiplier = 1f;
							this.AllCreatedShipInfos_Borders[i].color = new Color(0.5f, 0f, 0f, 1f);
							this.AllCreatedShipInfos_LockIcons[i].color = Color.red;
						}
					}
					colors.highlightedColor = Color.Lerp(colors.normalColor, Color.white, 0.5f);
					colors.selectedColor = colors.highlightedColor;
					// The hover tooltip depends on state: an available locked ship shows an unlock
					// prompt, an unavailable one shows its locked reason in red, and an unlocked
					// one shows its faction in faction colour followed by its attributes.
					if (PLStandaloneInputModule.Instance.GameObjectUnderPointer() == this.ShipSelectionButtons[i].gameObject)
					{
						if (this.AllCreatedShipInfos_LockIcons[i].enabled)
						{
							if (this.AllCreatedShipInfos[i].IsCurrentlyAvailableToCreateGameWith())
							{
								PLInGameUI.SetTooltipLargeText(PLLocalize.Localize(this.AllCreatedShipInfos[i].GetShipTypeName(), false), PLLocalize.Localize("AVAILABLE: Click to unlock", false) + "\n\n" + PLLocalize.Localize(this.AllCreatedShipInfos[i].GetLockedReasonString(), false));
							}
							else
							{
								PLInGameUI.SetTooltipLargeText(PLLocalize.Localize(this.AllCreatedShipInfos[i].GetShipTypeName(), false), "<color=red>" + PLLocalize.Localize("LOCKED: ", false) + PLLocalize.Localize(this.AllCreatedShipInfos[i].GetLockedReasonString(), false) + "</color>");
							}
						}
						else
						{
							string str = PLPlayer.ColorToHex(PLGlobal.Instance.Galaxy.GetFactionColorForID(this.AllCreatedShipInfos[i].FactionID));
							string str2 = "<color='#" + str + "'>" + PLGlobal.GetFactionTextForFactionID(this.AllCreatedShipInfos[i].FactionID) + "</color>\n";
							PLInGameUI.SetTooltipLargeText(this.AllCreatedShipInfos[i].GetShipTypeName(), str2 + PLLocalize.Localize(this.AllCreatedShipInfos[i].GetShipAttributes(), false));
						}
					}
					// ColorBlock is a struct, so the edited copy has to be assigned back for the
					// button to change.
					this.ShipSelectionButtons[i].colors = colors;
				}
				else
				{
					this.AllCreatedShipInfos_Borders[i].color = new Color(0f, 0f, 0f, 1f);
					this.ShipSelectionButtons[i].colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock_Muted;
				}
			}
		}
		if (PLStandaloneInputModule.Instance.GameObjectUnderPointer() == this.LCCampaignBG.gameObject)
		{
			PLInGameUI.SetTooltipLargeText(PLLocalize.Localize("The Lost Colony", false), PLLocalize.Localize("<i>Main Campaign</i>\n\nExplore the galaxy in search of data fragments in order to reach the mysterious Lost Colony", false));
		}
		else if (PLStandaloneInputModule.Instance.GameObjectUnderPointer() == this.PTCampaignBG.gameObject)
		{
			PLInGameUI.SetTooltipLargeText(PLLocalize.Localize("The Unseen Threat", false), PLLocalize.Localize("<i>Challenge Campaign</i>\n\nJoin the Polytechic Federation and defend the galaxy from the Unseen", false));
		}
		else if (PLStandaloneInputModule.Instance.GameObjectUnderPointer() == this.AbyssCampaignBG.gameObject)
		{
			PLInGameUI.SetTooltipLargeText(PLLocalize.Localize("Depths of Umbra-K54", false), PLLocalize.Localize("<i>Challenge Campaign</i>\n\nInvestigate the warp-field disturbance at the rogue planet Umbra", false));
		}
		// The name and description panel always follows CurrentSelectedShipIndex, which must index
		// AllCreatedShipInfos.
		this.ShipTypeName.text = PLLocalize.Localize(this.AllCreatedShipInfos[this.CurrentSelectedShipIndex].GetShipTypeName(), false);
		this.ShipDesc.text = (PLLocalize.Localize(this.AllCreatedShipInfos[this.CurrentSelectedShipIndex].GetShipShortDesc(), false) as string).ToUpper();
	}

	/// <summary>
	/// Reads the form and starts a game. Clicks within one second of the last accepted click are
	/// ignored. If the client is not connected, the reconnect menu opens and no room is made.
	/// </summary>
	public void ClickEngage()
	{
		string text = this.GameNameField.text;
		string text2 = this.ShipNameField.text;
		bool isOn = this.IsPrivateGame.isOn;
		string text3 = this.PasswordField.text;
		bool isOn2 = this.IronManMode.isOn;
		if (Time.time - this.LastStartGameTime <= 1f)
		{
			return;
		}
		PLMusic.PostEvent("play_sx_playermenu_click_major", PLGlobal.Instance.gameObject);
		this.LastStartGameTime = Time.time;
		if (!PhotonNetwork.connectedAndReady)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLPhotonReconnectMenu());
			return;
		}
		// An empty game name or ship name is also rejected here, with the same name-in-use
		// message.
		if (PLGlobal.CheckIfRoomExists(text) || !(text != "") || !(text2 != ""))
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLErrorMessageMenu(PLLocalize.Localize("The game name ", false) + "<color=blue>" + text + "</color> " + PLLocalize.Localize("is currently in use!", false)));
			return;
		}
		int currentSelectedShipIndex = this.CurrentSelectedShipIndex;
		// Turns the button index into the network ship type ID: indices 0 to 2 pass through
		// unchanged, 3 to 14 are shifted up by one, so index 3 gives 4 and index 14 gives 15.
		if (currentSelectedShipIndex < 3 || currentSelectedShipIndex > 14)
		{
			PLNetworkManager.Instance.SelectedShipTypeID = this.CurrentSelectedShipIndex;
		}
		else
		{
			PLNetworkManager.Instance.SelectedShipTypeID = this.CurrentSelectedShipIndex + 1;
		}
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("LastCreatedShipName", text2);
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("LastCreatedGameName", text);
		// Room properties sent with the room. The names in customRoomPropertiesForLobby are the
		// ones exposed to the lobby listing.
		ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
		hashtable.Add("Ship_Name", text2);
		hashtable.Add("Ship_Type", PLNetworkManager.Instance.SelectedShipTypeID.ToString());
		hashtable.Add("CurrentPlayersPlusBots", 1);
		hashtable.Add("Private", isOn);
		PLNetworkManager.Instance.IsPrivateGame = isOn;
		// The password is lowercased before hashing, so it matches regardless of case. The hash is
		// stored even when the game is not private.
		PLNetworkManager.Instance.PrivateGameHash = PLGlobal.GetMd5Hash(text3.ToLower());
		PLNetworkManager.Instance.PTTimerDisabled = this.PTTimerDisabled.isOn;
		string[] customRoomPropertiesForLobby = new string[]
		{
			"Ship_Name",
			"Private",
			"Ship_Type",
			"CurrentPlayersPlusBots",
			"GenSettings"
		};
		RoomOptions roomOptions = new RoomOptions();
		roomOptions.isOpen = true;
		roomOptions.isVisible = true;
		roomOptions.maxPlayers = 5;
		// A secured game is set up only if Steam is still logged in at click time. It adds the
		// host's Steam account ID, as a long in SteamServerID and as text in PlayerSteamIDs, to
		// both the properties and the lobby-visible names.
		if (this.SecuredGame.isOn && PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
		{
			customRoomPropertiesForLobby = new string[]
			{
				"Ship_Name",
				"Private",
				"Ship_Type",
				"CurrentPlayersPlusBots",
				"SteamServerID",
				"PlayerSteamIDs",
				"GenSettings"
			};
			hashtable.Add("SteamServerID", (long)SteamUser.GetSteamID().GetAccountID().m_AccountID);
			hashtable.Add("PlayerSteamIDs", SteamUser.GetSteamID().GetAccountID().m_AccountID.ToString());
		}
		roomOptions.customRoomPropertiesForLobby = customRoomPropertiesForLobby;
		roomOptions.customRoomProperties = hashtable;
		// A master client with a live server resets the current game in place through
		// DelayedResetGame instead of creating a new room. In that case the entered game name is
		// not used.
		if (PhotonNetwork.isMasterClient && PLServer.Instance != null)
		{
			PLLoader.Instance.IsWaitingOnNetwork = true;
			PLNetworkManager.Instance.MainMenu.CloseAllActiveMenus();
			base.StartCoroutine(this.DelayedResetGame(roomOptions, isOn2, this.ReflectedGalaxy.isOn));
		}
		else
		{
			PhotonNetwork.CreateRoom(text, roomOptions, new TypedLobby());
			PLNetworkManager.Instance.StartCoroutine("ServerWaitForNetwork");
			PLNetworkManager.Instance.OnServerCreatedRoom(isOn2, this.ReflectedGalaxy.isOn);
		}
		PLLoader.Instance.IsWaitingOnNetwork = true;
	}

	/// <summary>
	/// Waits one second, broadcasts a game-over to everyone, pushes the new room properties onto
	/// the current room, and starts the level load for the new game. Finally it tells the other
	/// clients to finish their part of the restart. Each RPC is wrapped so that a failure is only
	/// logged and the reset continues.
	/// </summary>
	private IEnumerator DelayedResetGame(RoomOptions roomOptions, bool m_IsIronmanModeActive, bool reflect)
	{
		yield return new WaitForSeconds(1f);
		try
		{
			PLServer.Instance.photonView.RPC("SendGameOver", PhotonTargets.All, new object[]
			{
				false
			});
		}
		catch (Exception ex)
		{
			Debug.Log("DelayedResetGame exception: " + ex.ToString());
		}
		// The new ship name, type and privacy reach the existing room only through these
		// properties, because no room is created on this path.
		if (PhotonNetwork.room != null)
		{
			PhotonNetwork.room.SetCustomProperties(roomOptions.CustomRoomProperties, null, false);
		}
		PLNetworkManager.Instance.StartCoroutine(PLNetworkManager.Instance.ServerWaitForHubIDAndLoadLevel(true, true, null, m_IsIronmanModeActive, reflect, false, false, null));
		PLNetworkManager.Instance.StartCoroutine("ServerWaitForNetwork");
		PLEncounterManager.Instance.IsInPreGame = false;
		Debug.Log("OnCreatedRoom");
		Debug.Log("Server initialized");
		PLNetworkManager.Instance.Stats_GameStartTime = Time.realtimeSinceStartup;
		try
		{
			PLServer.Instance.photonView.RPC("ClientRetryGame_EndGame_PartTwo", PhotonTargets.Others, new object[0]);
		}
		catch (Exception ex2)
		{
			Debug.Log("DelayedResetGame exception: " + ex2.ToString());
		}
		yield break;
	}

	public static PLUICreateGameMenu Instance;

	public InputField GameNameField;

	public InputField ShipNameField;

	public InputField PasswordField;

	public GameObject DefaultSelectedGO;

	public GameObject OpeningPS;

	public GameObject PTTimerRoot;

	public Toggle PTTimerDisabled;

	public Toggle IsPrivateGame;

	public Toggle IronManMode;

	public Toggle SecuredGame;

	public Toggle ReflectedGalaxy;

	public GameObject PassDrawer;

	/// <summary>
	/// Time of the last accepted Engage click, used for the one-second debounce.
	/// </summary>
	private float LastStartGameTime;

	/// <summary>
	/// These three lists share one index with ShipSelectionButtons. Enter fills them, and all ship
	/// logic reads them by button index.
	/// </summary>
	private List<PLShipInfo> AllCreatedShipInfos = new List<PLShipInfo>();

	private List<Image> AllCreatedShipInfos_LockIcons = new List<Image>();

	private List<Image> AllCreatedShipInfos_Borders = new List<Image>();

	/// <summary>
	/// Button index of the selected ship; 12 and 14 are tied to the PT and Abyss campaigns.
	/// </summary>
	private int CurrentSelectedShipIndex;

	private ECampaignMode CampaignMode;

	public Button[] ShipSelectionButtons;

	public Button[] InternalBuildButtons;

	public Transform ShipSelectionPS;

	public Image ShipSelectionPS_Image;

	public Transform CampaignSelectionPS;

	public Image CampaignSelectionPS_Image;

	public Transform LCCampaignImageRoot;

	private Image LCCampaignBG;

	private Text LCCampaignText;

	public Transform PTCampaignImageRoot;

	private Image PTCampaignBG;

	private Text PTCampaignText;

	public Transform AbyssCampaignImageRoot;

	private Image AbyssCampaignBG;

	private Text AbyssCampaignText;

	public Button StandardGalaxyButton;

	public Button VeteranGalaxyButton;

	public Button CustomGalaxyButton;

	/// <summary>
	/// Normal and brightened colour blocks swapped onto the galaxy preset buttons to show which
	/// preset matches the stored settings.
	/// </summary>
	public ColorBlock GalaxyBtn_Orig;

	public ColorBlock GalaxyBtn_Sel;

	public Text ShipTypeName;

	public Text ShipDesc;

	public Text ShipStats1;

	public Text ShipStats2;

	public Text ShipStats3;

	public Text ShipStats4;

	public Text ShipStats5;

	public Text ShipStats6;

	public Text GameOnlineStatus;

	public GameObject ReflectedGalaxyRoot;

	/// <summary>
	/// When false, the menu closes itself while the client is in a Photon room.
	/// </summary>
	public bool AllowInGame;

	/// <summary>
	/// Last stored galaxy settings string seen by Update, so button colours are recomputed only
	/// when it changes.
	/// </summary>
	private string curGSString = "";
}
