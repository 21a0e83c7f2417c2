/*
 * Mirrors another PLUIScreen (MyTargetScreen) as a separate screen. On Start it registers itself
 * in a static list and marks itself as cloned. It forwards screen ID, class suitability and bot
 * optimisation to the target. Each Update raises the target's control level while the living local
 * pawn stands nearby, copies the target's appearance, and decides from the hub's ship or location
 * whether to render. It also hands mouse input to the target with a splitscreen offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PLClonedScreen : PLUIScreen
{
	/// <summary>
	/// Every instance adds itself here in Start.
	/// </summary>
	public static List<PLClonedScreen> AllClonedScreens = new List<PLClonedScreen>();

	/// <summary>
	/// Defaults to -1 and is passed through to UpdateScreenMaterial.
	/// </summary>
	public int Optional_Splitscreen_ScreenID = -1;

	public PLUIScreen MyTargetScreen;

	/// <summary>
	/// Applied to the target's FinalMouseOffset only for the duration of a forwarded DoInput call.
	/// </summary>
	public Vector2 Splitscreen_InputOffset;

	private void Start()
	{
		// The cloned flag is what makes GetClaimValues skip this screen. The screen clears its own
		// texture, because each Update builds the material from the target screen.
		this.m_IsClonedScreen = true;
		PLClonedScreen.AllClonedScreens.Add(this);
		this.MyRenderer.material.mainTexture = null;
		if (base.GetComponent<Collider>() != null)
		{
			base.GetComponent<Collider>().isTrigger = false;
		}
	}

	public override int GetTargetScreenID()
	{
		// Without a target, this falls back to the base screen ID.
		if (this.MyTargetScreen == null)
		{
			return base.GetTargetScreenID();
		}
		return this.MyTargetScreen.ScreenID;
	}

	public override bool SuitableForClass(int inClassID)
	{
		// Without a target, no class is suitable.
		return !(this.MyTargetScreen == null) && this.MyTargetScreen.SuitableForClass(inClassID);
	}

	public override void OptimizeForBot(PLBot inBot)
	{
		if (this.MyTargetScreen != null)
		{
			this.MyTargetScreen.OptimizeForBot(inBot);
		}
	}

	private void Update()
	{
		this.UpdateScreenVisibility(this.GetTargetScreenID());
		this.UpdateGlitch();
		// The room area is resolved lazily. Among rooms that contain the screen (margin 1), it
		// picks the one whose closest AABB transform is nearest by squared distance. If none
		// matches, it stays null and the search runs again next frame.
		if (this.MyScreenHubBase != null && this.MyScreenHubBase.OptionalShipInfo != null && this.MyRoomArea == null)
		{
			PLRoomArea myRoomArea = null;
			float num = float.MaxValue;
			foreach (PLRoomArea plroomArea in this.MyScreenHubBase.OptionalShipInfo.AllRoomAreas)
			{
				if (plroomArea.Contains(this._transform.position, 1f))
				{
					float num2 = Vector3.SqrMagnitude(plroomArea.GetClosestAABB(this._transform.position).transform.position - base.transform.position);
					if (num2 < num)
					{
						myRoomArea = plroomArea;
						num = num2;
					}
				}
			}
			this.MyRoomArea = myRoomArea;
		}
		if (this.MyTargetScreen != null)
		{
			// At most every 0.25 s, while the living local pawn is within 4 units (a squared
			// distance of 16) and the target's control is below 1, control rises by 0.025 × (1 +
			// 0.05 × talent 48 rank). Rank 2, for example, gives 0.0275.
			if (Time.time - this.m_LastCaptureLocalTime > 0.25f && PLNetworkManager.Instance.MyLocalPawn != null && !PLNetworkManager.Instance.MyLocalPawn.IsDead && (double)this.MyTargetScreen.PlayerControlAlpha < 1.0 && Vector3.SqrMagnitude(base.transform.position - PLNetworkManager.Instance.MyLocalPawn.transform.position) < 16f)
			{
				this.MyTargetScreen.PlayerControlAlpha += 0.025f * (1f + (float)PLNetworkManager.Instance.LocalPlayer.Talents[48] * 0.05f);
				this.MyTargetScreen.LocalPlayerControlAlphaDelta += 0.025f * (1f + (float)PLNetworkManager.Instance.LocalPlayer.Talents[48] * 0.05f);
				this.MyTargetScreen.MarkAsRecentlyChangedLocally();
				this.m_LastCaptureLocalTime = Time.time;
			}
			// The clone's own control level mirrors the target's, clamped to 0..1.
			this.PlayerControlAlpha = Mathf.Clamp01((float)this.MyTargetScreen.PlayerControlAlpha);
			base.UpdateScreenMaterial(this.MyTargetScreen, this.Optional_Splitscreen_ScreenID);
			if (this.MyScreenHubBase != null)
			{
				// Registers itself in the hub's screen list so the hub treats it like its own
				// screens; claim counting still skips it as cloned.
				if (!this.MyScreenHubBase.AllScreens.Contains(this))
				{
					this.MyScreenHubBase.AllScreens.Add(this);
				}
				if (this.MyScreenHubBase.OptionalShipInfo != null)
				{
					// On a ship hub, the screen renders when the viewed player is off-planet, or
					// when nobody is viewed and the ship is a player ship. It is hidden if either
					// of the first two startup switches is off and rendering may be disabled.
					// Otherwise it shows when its room area is unknown or visible.
					if ((PLNetworkManager.Instance.ViewedPawn == null && this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip()) || (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && !PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet))
					{
						if (this.MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard != null && (!this.MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(0) || !this.MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(1)) && this.RenderingCanBeDisabled)
						{
							this.MyRenderer.enabled = false;
						}
						else
						{
							this.MyRenderer.enabled = (this.MyRoomArea == null || this.MyRoomArea.IsVisible());
						}
					}
					else
					{
						this.MyRenderer.enabled = false;
					}
				}
				else if (this.MyScreenHubBase.OptionalBSO != null)
				{
					// On a hub with OptionalBSO, the screen renders only when the viewed player's
					// current TLI matches the hub's.
					if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && this.MyScreenHubBase.OptionalBSO.MyTLI == PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyCurrentTLI)
					{
						this.MyRenderer.enabled = true;
					}
					else
					{
						this.MyRenderer.enabled = false;
					}
				}
				else if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet)
				{
					this.MyRenderer.enabled = true;
				}
				else
				{
					this.MyRenderer.enabled = false;
				}
			}
			this.Alpha = this.TargetAlpha;
			this.Scale = this.OriginalScale;
			// The transform is rescaled only on the first pass, or when any axis drifts more than
			// 0.01 from Scale.
			if (!this.scaleSetForTransform || !PLGlobal.FloatEquality(this.Scale, this._transform.localScale.x, 0.01f) || !PLGlobal.FloatEquality(this.Scale, this._transform.localScale.y, 0.01f) || !PLGlobal.FloatEquality(this.Scale, this._transform.localScale.z, 0.01f))
			{
				this.scaleSetForTransform = true;
				this._transform.localScale = new Vector3(this.Scale, this.Scale, this.Scale);
			}
			if (!this.LockScreenTilt)
			{
				Vector3 eulerAngles = this._transform.localRotation.eulerAngles;
				// Only the X tilt comes from the ScreenTilt option; the Y and Z angles are kept.
				eulerAngles = new Vector3(PLGlobal.ScreenTiltAlphaToValue(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("ScreenTilt")), eulerAngles.y, eulerAngles.z);
				if (base.transform != null)
				{
					base.transform.localRotation = Quaternion.Euler(eulerAngles);
				}
			}
			if (this.MyScreenHubBase != null && this.MyScreenHubBase.HorizontalMouseLine != null && !this.MyScreenHubBase.HorizontalMouseLine.gameObject.activeSelf)
			{
				this.MyScreenHubBase.HorizontalMouseLine.gameObject.SetActive(true);
			}
			if (this.MyScreenHubBase != null && this.MyScreenHubBase.VerticalMouseLine != null && !this.MyScreenHubBase.VerticalMouseLine.gameObject.activeSelf)
			{
				this.MyScreenHubBase.VerticalMouseLine.gameObject.SetActive(true);
			}
			// Random.Range with integers excludes the upper bound, so the atlas resync runs on
			// roughly 1 frame in 100.
			if (this.MyScreenHubBase != null && UnityEngine.Random.Range(0, 100) == 0)
			{
				foreach (UISprite uisprite in this.AllStylizedElements)
				{
					if (uisprite.atlas != this.MyScreenHubBase.ScreenThemeAtlas)
					{
						uisprite.atlas = this.MyScreenHubBase.ScreenThemeAtlas;
					}
				}
			}
			// The offset is set only around this call and then reset to zero, so other input paths
			// on the target see no offset.
			if (this.IsCapturingMouse)
			{
				this.MyTargetScreen.FinalMouseOffset = this.Splitscreen_InputOffset;
				this.MyTargetScreen.DoInput(this.MouseLoc, this.IsCapturingMouse, this.MyTargetScreen);
				this.MyTargetScreen.FinalMouseOffset = Vector2.zero;
			}
		}
	}
}
