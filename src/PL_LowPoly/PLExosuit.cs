/*
 * Drives a pawn's exosuit visuals and helmet HUD each frame from the pawn's atmosphere settings
 * and camera view. Start caches the glass materials and helmet lights, then hides both helmets.
 * Update refreshes the temperature readout and shows one hazard warning by priority. It switches
 * the exterior helmet, interior helmet, HUD and helmet lights between first-person and other
 * views, copies the body mesh's layer onto the suit parts, and offsets and sways the interior
 * helmet. Nothing runs while MyPawn or its player is null.
 */
using UnityEngine;
using UnityEngine.Rendering;

// Token: 0x0200051F RID: 1311
public class PLExosuit : MonoBehaviour
{
	// Token: 0x060027D8 RID: 10200 RVA: 0x00139020 File Offset: 0x00137220
	private void Start()
	{
		if (this.InteriorHelmet != null)
		{
			// The rest position is recorded before the helmet is hidden, because Update adds the
			// field-of-view offset to it every frame.
			this.InitialInteriorHelmetLocalPos = this.InteriorHelmet.transform.localPosition;
			this.InteriorHelmetGlassMat = this.InteriorHelmetGlass.material;
			this.InteriorHelmet.gameObject.SetActive(false);
		}

		if (this.ExteriorHelmet != null)
		{
			this.ExteriorHelmet_Lights = this.ExteriorHelmet.GetComponentsInChildren<Light>();
			// The second material slot is treated as the exterior glass and is tinted together
			// with the interior glass.
			this.ExteriorHelmetGlassMat = this.ExteriorHelmet.materials[1];
			this.ExteriorHelmet.gameObject.SetActive(false);
		}
	}

	// Token: 0x060027D9 RID: 10201 RVA: 0x001390E0 File Offset: 0x001372E0
	private void Update()
	{
		if (this.MyPawn != null && this.MyPawn.GetPlayer() != null)
		{
			AtmoSettings atmoSettings = this.MyPawn.GetAtmoSettings(false);
			float temperature = atmoSettings.Temperature;
			bool acidic = atmoSettings.Acidic;

			// The readout refreshes at most every 0.5 s. Color.Lerp clamps its factor, so a
			// temperature of 0 or less shows red, 1 or more shows black, and 0.5 shows a dark red.
			if (Time.time - this.LastUpdateUITime > 0.5f && this.TemperatureText != null)
			{
				this.LastUpdateUITime = Time.time;
				this.TemperatureText.text = PLLocalize.Localize("TEMP  ", false) + PLGlobal.GetTempStringFromTemp(temperature);
				this.TempBG.color = Color.Lerp(Color.red, Color.black, temperature);
			}
			
			// Only the first true condition is shown, in the order acidic, no oxygen, high, low.
			// OtherText_DisplayedTextMode records which text is showing (0–3, with -1 initially)
			// so that localization runs only when the warning changes.
			if (this.OtherText != null)
			{
				if (acidic)
				{
					if (!this.OtherBG.gameObject.activeSelf)
					{
						this.OtherBG.gameObject.SetActive(true);
					}

					if (this.OtherText_DisplayedTextMode != 0)
					{
						this.OtherText_DisplayedTextMode = 0;
						this.OtherText.text = PLLocalize.Localize("ACIDIC", false);
					}

					// Time.time % 1 ramps from 0 to 1 each second, so the banner fades from red to
					// black and then jumps back.
					this.OtherBG.color = Color.Lerp(Color.red, Color.black, Time.time % 1f);
				}
				else if (!atmoSettings.Oxygen || (this.MyPawn.CurrentShip != null && this.MyPawn.CurrentShip.MyStats.OxygenLevel <= 0f))
				{
					// This is reached when the atmosphere lacks oxygen, or when the pawn's current
					// ship has an oxygen level of 0 or less.
					if (!this.OtherBG.gameObject.activeSelf)
					{
						this.OtherBG.gameObject.SetActive(true);
					}

					if (this.OtherText_DisplayedTextMode != 1)
					{
						this.OtherText_DisplayedTextMode = 1;
						this.OtherText.text = PLLocalize.Localize("NO OXYGEN", false);
					}

					this.OtherBG.color = Color.Lerp(Color.red, Color.black, Time.time % 1f);
				}
				else if (temperature > 2f)
				{
					// High temperature means above 2 and low means below 0; values from 0 to 2
					// show no warning.
					if (!this.OtherBG.gameObject.activeSelf)
					{
						this.OtherBG.gameObject.SetActive(true);
					}

					if (this.OtherText_DisplayedTextMode != 2)
					{
						this.OtherText_DisplayedTextMode = 2;
						this.OtherText.text = PLLocalize.Localize("HIGH TEMP", false);
					}

					this.OtherBG.color = Color.Lerp(Color.red, Color.black, Time.time % 1f);
				}
				else if (temperature < 0f)
				{
					if (!this.OtherBG.gameObject.activeSelf)
					{
						this.OtherBG.gameObject.SetActive(true);
					}

					if (this.OtherText_DisplayedTextMode != 3)
					{
						this.OtherText_DisplayedTextMode = 3;
						this.OtherText.text = PLLocalize.Localize("LOW TEMP", false);
					}

					this.OtherBG.color = Color.Lerp(Color.red, Color.black, Time.time % 1f);
				}
				else if (this.OtherBG.gameObject.activeSelf)
				{
					// With no hazard the banner hides, but the mode is kept, so a returning
					// warning of the same kind skips re-localizing.
					this.OtherBG.gameObject.SetActive(false);
				}
			}

			// First-person view means this pawn is the viewed pawn and its exterior view is off.
			// This flag drives helmet shadows, HUD, interior helmet and helmet lights.
			bool firstPersonView = this.MyPawn == PLNetworkManager.Instance.ViewedPawn && !PLNetworkManager.Instance.ViewedPawn.ExteriorViewActive();
			if (this.MyPawn.GetExosuitIsActive() && this.InteriorHelmetTransform != null)
			{
				// While the suit is active, this transform is reset to the identity local pose
				// every frame.
				InteriorHelmetTransform.localPosition = Vector3.zero;
				InteriorHelmetTransform.localRotation = Quaternion.identity;
				InteriorHelmetTransform.localScale = Vector3.one;
				if (this.ExteriorHelmet != null)
				{
					if (!firstPersonView)
					{
						this.ExteriorHelmet.shadowCastingMode = ShadowCastingMode.On;
					}
					else
					{
						// In first person the exterior helmet casts only shadows, so its mesh is
						// not drawn but its shadow remains.
						this.ExteriorHelmet.shadowCastingMode = ShadowCastingMode.ShadowsOnly;
					}

					this.ExteriorHelmet.receiveShadows = false;
					if (!this.ExteriorHelmet.gameObject.activeSelf)
					{
						this.ExteriorHelmet.gameObject.SetActive(true);
					}
				}
			}
			else if (this.ExteriorHelmet != null && this.ExteriorHelmet.gameObject.activeSelf)
			{
				this.ExteriorHelmet.gameObject.SetActive(false);
			}
			
			// The HUD canvas follows first-person view alone, whether or not the suit is active.
			if (this.HelmetUI != null && this.HelmetUI.gameObject.activeSelf != firstPersonView)
			{
				this.HelmetUI.gameObject.SetActive(firstPersonView);
			}

			if (this.ExteriorPack != null)
			{
				this.ExteriorPack.receiveShadows = false;
				this.ExteriorPack.enabled = this.MyPawn.GetExosuitIsActive();
			}
			if (this.InteriorHelmet != null)
			{
				// The interior helmet shows only when both first-person view and the active suit
				// hold.
				bool showInteriorHelmet = firstPersonView && this.MyPawn.GetExosuitIsActive();
				if (this.InteriorHelmet.gameObject.activeSelf != showInteriorHelmet)
				{
					this.InteriorHelmet.gameObject.SetActive(showInteriorHelmet);
				}

				this.InteriorHelmet.shadowCastingMode = ShadowCastingMode.Off;
				// The glass alpha falls as temperature rises. A temperature of -0.5 or below gives
				// 1, 0 gives 0.5, and 0.5 or above gives 0. Both glasses get the same grey tint.
				float glassAlpha = 1f - Mathf.Clamp01((temperature + 0.5f));
					
				this.InteriorHelmetGlassMat.SetColor("_Color", PLInGameUI.FromAlpha(UnityEngine.Color.grey, glassAlpha));
				if (this.ExteriorHelmetGlassMat != null)
				{
					this.ExteriorHelmetGlassMat.SetColor("_Color", PLInGameUI.FromAlpha(UnityEngine.Color.grey, glassAlpha));
				}
			}
			if (this.MyPawn.MySkinnedMeshRenderer != null)
			{
				if (this.SkinnedMeshRenderer != null)
				{
					// Suit parts copy the body mesh's layer so that layer-based rendering treats
					// them the same as the body.
					this.SkinnedMeshRenderer.gameObject.layer = this.MyPawn.MySkinnedMeshRenderer.gameObject.layer;
				}

				if (this.ExteriorHelmet != null)
				{
					this.ExteriorHelmet.gameObject.layer = this.MyPawn.MySkinnedMeshRenderer.gameObject.layer;
					if (this.InteriorHelmet != null)
					{
						this.InteriorHelmet.gameObject.layer = this.MyPawn.MySkinnedMeshRenderer.gameObject.layer;
						this.InteriorHelmetGlass.gameObject.layer = this.MyPawn.MySkinnedMeshRenderer.gameObject.layer;
						if (this.HelmetUI != null)
						{
							this.HelmetUI.gameObject.layer = this.MyPawn.MySkinnedMeshRenderer.gameObject.layer;
						}
					}

					foreach (Light light in this.ExteriorHelmet_Lights)
					{
						if (light != null)
						{
							// Helmet lights are off in first person. They are toggled only when
							// the exterior helmet and body mesh are both present.
							light.enabled = !firstPersonView;
						}
					}
				}

				if (this.ExteriorPack != null)
				{
					this.ExteriorPack.gameObject.layer = this.MyPawn.MySkinnedMeshRenderer.gameObject.layer;
				}
			}

			// The offset is 0.02 × (fov − 60), clamped to 0–1. For example, 60° gives 0, 85° gives
			// 0.5, and 110° or more gives 1, which pulls the helmet back up to 0.05 along local
			// −z. It is forced to 0 when XR is enabled.
			float fovOffset = Mathf.Clamp01(0.02f * (PLCameraSystem.GetACamera().fieldOfView - 60f));
			if (PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				fovOffset = 0f;
			}

			if (this.InteriorHelmet != null)
			{
				this.InteriorHelmet.transform.localPosition = this.InitialInteriorHelmetLocalPos + Vector3.Lerp(Vector3.zero, new Vector3(0f, 0f, -0.05f), fovOffset);
				// Smoothed look deltas are scaled by -0.03 to tilt the helmet against the turn.
				// The slerp factor is Time.deltaTime × 4, about 0.067 per frame at 60 fps.
				Vector3 swayEuler = new Vector3(this.MyPawn.DeltaEulerAngleSmooth.x, this.MyPawn.DeltaEulerAngleSmooth.y, 0f) * -0.03f;
				Quaternion swayRotation = Quaternion.Slerp(this.InteriorHelmet.transform.localRotation, Quaternion.Euler(swayEuler), Mathf.Clamp01(Time.deltaTime * 4f));
				// The slerp starts from the current rotation, so a NaN result written to the
				// transform would carry into every later frame; identity is used instead.
				if (float.IsNaN(swayRotation.x))
				{
					swayRotation = Quaternion.identity;
				}

				this.InteriorHelmet.transform.localRotation = swayRotation;
			}
		}
	}

	// Token: 0x04002C90 RID: 11408
	public SkinnedMeshRenderer SkinnedMeshRenderer;

	// Token: 0x04002C91 RID: 11409
	public MeshRenderer ExteriorHelmet;

	// Token: 0x04002C92 RID: 11410
	public MeshRenderer InteriorHelmet;

	// Token: 0x04002C93 RID: 11411
	public MeshRenderer InteriorHelmetGlass;

	// Token: 0x04002C94 RID: 11412
	public MeshRenderer ExteriorPack;

	// Token: 0x04002C95 RID: 11413
	public Light[] ExteriorHelmet_Lights;

	// Token: 0x04002C96 RID: 11414
	public Transform InteriorHelmetTransform;

	// Token: 0x04002C97 RID: 11415
	public PLPawn MyPawn;

	// Token: 0x04002C98 RID: 11416
	private Vector3 InitialInteriorHelmetLocalPos;

	// Token: 0x04002C99 RID: 11417
	private Material InteriorHelmetGlassMat;

	// Token: 0x04002C9A RID: 11418
	private Material ExteriorHelmetGlassMat;

	// Token: 0x04002C9B RID: 11419
	public Canvas HelmetUI;

	// Token: 0x04002C9C RID: 11420
	public UnityEngine.UI.Image TempBG;

	// Token: 0x04002C9D RID: 11421
	public UnityEngine.UI.Text TemperatureText;

	// Token: 0x04002C9E RID: 11422
	public UnityEngine.UI.Image OtherBG;

	// Token: 0x04002C9F RID: 11423
	public UnityEngine.UI.Text OtherText;

	// Token: 0x04002CA0 RID: 11424
	private bool PlayedSFX;

	// Token: 0x04002CA1 RID: 11425
	private float LastUpdateUITime;

	// Token: 0x04002CA3 RID: 11427
	private int OtherText_DisplayedTextMode = -1;
}
