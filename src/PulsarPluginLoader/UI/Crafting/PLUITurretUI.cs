/*
 * Drives the turret HUD each frame. Update first finds the turret the local player controls, on
 * the pawn's current ship or else on the ship the turret camera shows. It then writes that
 * turret's charge, secondary gauge, heat, overheat state, abyss display and mega-turret charge
 * rings into the serialized UI references. With no controlled turret, the left panels, the mega
 * rings and the overheat label are hidden, while the right panel stays active. Awake publishes the
 * component through the static Instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PLUITurretUI : PLUIMenu
{
	public override void Enter()
	{
		base.Enter();
	}

	private void Awake()
	{
		PLUITurretUI.Instance = this;
	}

	protected override void Update()
	{
		base.Update();
		PLTurret turret = null;
		PLShipInfoBase ship = null;
		if (PLNetworkManager.Instance.MyLocalPawn != null)
		{
			ship = PLNetworkManager.Instance.MyLocalPawn.CurrentShip;
		}
		// The turret camera's ship is used only when the pawn has no current ship and the camera
		// mode string is exactly "Turret"; the cast can still fail and leave ship null.
		if (ship == null && PLCameraSystem.Instance.GetModeString() == "Turret")
		{
			PLCameraMode_Turret turretCamera = PLCameraSystem.Instance.CurrentCameraMode as PLCameraMode_Turret;
			if (turretCamera != null)
			{
				ship = turretCamera.ShipInfo;
			}
		}
		// The local pawn must exist even when the ship came from the camera. Indices run from 0 up
		// to but not including the max index, and the first slot whose controller ID matches the
		// local player wins.
		if (PLNetworkManager.Instance.MyLocalPawn != null && ship != null)
		{
			for (int i = 0; i < ship.GetCurrentTurretControllerMaxTurretIndex(); i++)
			{
				if (ship.GetCurrentTurretControllerPlayerID(i) == (int)PLNetworkManager.Instance.LocalPlayerID)
				{
					turret = ship.GetTurretAtID(i);
					break;
				}
			}
		}
		bool showLeftUI2 = false;
		bool isMegaCharging = false;
		if (turret != null)
		{
			this.LeftUI_Label.text = turret.Name.ToUpper();
			float charge = Mathf.Clamp01(turret.ChargeAmount);
			// fillAmount is scaled by 0.25, so a full charge of 1 fills a quarter of the image; a
			// charge of 0.6 gives 0.15.
			this.LeftUI_Fill.fillAmount = charge * 0.25f;
			this.LeftUI_FillOut.fillAmount = charge * 0.25f;
			float secondaryFill;
			float secondaryFillOut;
			string secondaryLabel;
			// The turret decides whether the secondary gauge shows and supplies both of its fills
			// and its label; unlike charge and heat, these fills are not clamped here.
			turret.GetLeftUI2Info(out showLeftUI2, out secondaryFill, out secondaryFillOut, out secondaryLabel);
			this.LeftUI2_Fill.fillAmount = secondaryFill * 0.25f;
			this.LeftUI2_FillOut.fillAmount = secondaryFillOut * 0.25f;
			this.LeftUI2_Label.text = secondaryLabel;
			float heat = Mathf.Clamp01(turret.Heat);
			this.RightUI_Fill.fillAmount = heat * 0.25f;
			this.RightUI_FillOut.fillAmount = heat * 0.25f;
			if (turret.IsOverheated)
			{
				// Time.time * 2 % 1 is a sawtooth that repeats every half second. An overheated
				// bar therefore fades from red to class color 4 twice a second and then snaps back
				// to red.
				this.RightUI_Fill.color = Color.Lerp(Color.red, PLGlobal.Instance.ClassColors[4], Time.time * 2f % 1f);
			}
			else
			{
				this.RightUI_Fill.color = PLGlobal.Instance.ClassColors[4];
			}
			bool showAbyss = this.AbyssUI_Root != null && turret.AbyssProjDisplay;
			PLGlobal.SafeGameObjectSetActive(this.AbyssUI_Root, showAbyss);
			if (showAbyss)
			{
				// Setting the world rotation to the inverse of the center-eye rotation counters
				// the head's orientation.
				this.AbyssUI_Root.transform.rotation = Quaternion.Inverse(PLCameraSystem.GetCenterEyeAnchor().rotation);
			}
			PLMegaTurret megaTurret = turret as PLMegaTurret;
			if (megaTurret != null)
			{
				isMegaCharging = megaTurret.IsCharging;
			}
			// isMegaCharging can only be true when the PLMegaTurret cast succeeded, so megaTurret
			// is non-null inside this block.
			if (isMegaCharging)
			{
				// Charge is normalized against 3 and square-rooted. For ChargeLevel 0.75 the ratio
				// is 0.25 and its root 0.5, so the large ring is (1-0.5)*800+5 = 405 and the small
				// ring 0.5*350+150 = 325. At full charge they reach 5 and 500.
				float chargeScale = Mathf.Pow(Mathf.Clamp01(megaTurret.ChargeLevel / 3f), 0.5f);
				float visibleChargeScale = Mathf.Pow(Mathf.Clamp01(megaTurret.VisibleChargeLevel / 3f), 0.5f);
				this.MegaTurretUI_Large.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (1f - chargeScale) * 800f + 5f);
				this.MegaTurretUI_Large.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (1f - chargeScale) * 800f + 5f);
				this.MegaTurretUI_Large.color = Color.white;
				this.MegaTurretUI_Large.color = Color.white;
				this.MegaTurretUI_Small.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, chargeScale * 350f + 150f);
				this.MegaTurretUI_Small.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, chargeScale * 350f + 150f);
				this.MegaTurretUI_Small.color = Color.white;
				this.MegaTurretUI_Small.color = Color.white;
				// While the charge isn't visible, both white rings dim to 40% and red rings track
				// VisibleChargeLevel by the same formula. The damage value is read as a fraction,
				// so 0.8 shows "80%".
				if (!megaTurret.IsVisiblyCharging)
				{
					Image megaTurretUI_Large = this.MegaTurretUI_Large;
					megaTurretUI_Large.color *= 0.4f;
					Image megaTurretUI_Small = this.MegaTurretUI_Small;
					megaTurretUI_Small.color *= 0.4f;
					this.MegaTurretUI_VisibleAlpha_Large.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (1f - visibleChargeScale) * 800f + 5f);
					this.MegaTurretUI_VisibleAlpha_Large.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (1f - visibleChargeScale) * 800f + 5f);
					this.MegaTurretUI_VisibleAlpha_Large.color = Color.red;
					this.MegaTurretUI_VisibleAlpha_Large.color = Color.red;
					this.MegaTurretUI_VisibleAlpha_Small.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, visibleChargeScale * 350f + 150f);
					this.MegaTurretUI_VisibleAlpha_Small.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, visibleChargeScale * 350f + 150f);
					this.MegaTurretUI_VisibleAlpha_Small.color = Color.red;
					this.MegaTurretUI_VisibleAlpha_Small.color = Color.red;
					this.MegaturretDmgPercent.text = Mathf.RoundToInt(megaTurret.GetDmgPercentBasedOnTiming(megaTurret.GetBaseTimeDiff()) * 100f).ToString() + "%";
					// The Lerp factor 1 + sin*0.5 ranges from 0.5 to 1.5, and Color.Lerp clamps it
					// at 1, so the text swings between a white-red mix and solid red.
					this.MegaturretDmgPercent.color = Color.Lerp(Color.white, Color.red, 1f + Mathf.Sin(Time.time * 8f) * 0.5f);
				}
				PLGlobal.SafeGameObjectSetActive(this.MegaturretDmgPercent.gameObject, !megaTurret.IsVisiblyCharging);
				PLGlobal.SafeGameObjectSetActive(this.MegaTurretUI_VisibleAlpha_Small.gameObject, !megaTurret.IsVisiblyCharging);
				PLGlobal.SafeGameObjectSetActive(this.MegaTurretUI_VisibleAlpha_Large.gameObject, !megaTurret.IsVisiblyCharging);
			}
		}
		// These lines run whether or not a turret was found, so losing the turret hides the left
		// panels, the mega rings and the overheat label in the same frame; RightUI_Root is forced
		// active regardless.
		this.OverheatLabel.enabled = (turret != null && turret.IsOverheated);
		PLGlobal.SafeGameObjectSetActive(this.LeftUI_Root, turret != null);
		PLGlobal.SafeGameObjectSetActive(this.LeftUI2_Root, showLeftUI2);
		PLGlobal.SafeGameObjectSetActive(this.RightUI_Root, true);
		PLGlobal.SafeGameObjectSetActive(this.MegaTurretUI_Root, isMegaCharging);
	}

	/// <summary>
	/// Assigned in Awake, so it holds the most recently awakened instance.
	/// </summary>
	public static PLUITurretUI Instance;

	/// <summary>
	/// Charge panel, filled from ChargeAmount.
	/// </summary>
	public GameObject LeftUI_Root;

	public Text LeftUI_Label;

	public Image LeftUI_Fill;

	public Image LeftUI_FillOut;

	/// <summary>
	/// Secondary panel whose visibility and contents come from GetLeftUI2Info.
	/// </summary>
	public GameObject LeftUI2_Root;

	public Text LeftUI2_Label;

	public Image LeftUI2_Fill;

	public Image LeftUI2_FillOut;

	/// <summary>
	/// Heat panel; with a turret, RightUI_Fill's color is rewritten every frame.
	/// </summary>
	public GameObject RightUI_Root;

	public Text RightUI_Label;

	public Image RightUI_Fill;

	public Image RightUI_FillOut;

	public Text OverheatLabel;

	/// <summary>
	/// Shown only while a mega turret is charging. Small and Large are the white rings; the
	/// VisibleAlpha pair are red rings, shown only while the charge isn't visible.
	/// </summary>
	public GameObject MegaTurretUI_Root;

	public Image MegaTurretUI_Small;

	public Image MegaTurretUI_Large;

	public Image MegaTurretUI_VisibleAlpha_Small;

	public Image MegaTurretUI_VisibleAlpha_Large;

	public Text MegaturretDmgPercent;

	/// <summary>
	/// May be left unassigned; Update checks it for null before using it.
	/// </summary>
	public GameObject AbyssUI_Root;
}
