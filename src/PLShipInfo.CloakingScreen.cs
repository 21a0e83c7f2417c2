/*
 * Each call drives a world-space cloaking status panel. It advances the priming amount, shows or
 * hides the panel, and builds the panel under worldUiCanvas the first time roots and a canvas
 * exist. It then maps the cloaking state to a label, fill rings, pulsing colors and sound events,
 * and every so often moves the panel to the root nearest the viewer. The label is rewritten only
 * when cachedCloakingScreenStatusLabelMode changes, and play/stop sound events are posted only
 * when the isPlaying flags flip, so the method must run every frame to keep them in step.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class PLShipInfo : PLShipInfoBase
{
	private void UpdateCloakingShipScreen()
	{
		if (GetIsCloakingSystemBeingPrimed())
		{
			// Priming grows by 0.05 per second, so filling from 0 takes 20 seconds; the clamp
			// holds it in 0..1.
			CloakingSystemPrimeAmt += Time.deltaTime * 0.05f;
			CloakingSystemPrimeAmt = Mathf.Clamp01(CloakingSystemPrimeAmt);
		}
		if (CloakingScreenBG != null)
		{
			// The panel is shown only in the "LocalPawn" camera mode with switchboard status 0 on.
			// A panel built later in this call keeps its default visibility until the next call
			// applies this check.
			if (PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "LocalPawn" || StartupSwitchBoard == null || !StartupSwitchBoard.GetLateStatus(0))
			{
				PLGlobal.SafeGameObjectSetActive(CloakingScreenBG.gameObject, false);
			}
			else
			{
				PLGlobal.SafeGameObjectSetActive(CloakingScreenBG.gameObject, true);
				if (PLServer.Instance != null && (bool)PLServer.Instance.IsReflection_FlipIsActiveLocal)
				{
					// The sign test makes the mirror idempotent: x is negated once when the
					// reflection flip turns on and restored once when it turns off, instead of
					// toggling every frame.
					if (CloakingScreenBG.transform.localScale.x > 0f)
					{
						Vector3 localScale = CloakingScreenBG.transform.localScale;
						localScale.x *= -1f;
						CloakingScreenBG.transform.localScale = localScale;
					}
				}
				else if (CloakingScreenBG.transform.localScale.x < 0f)
				{
					Vector3 localScale2 = CloakingScreenBG.transform.localScale;
					localScale2.x *= -1f;
					CloakingScreenBG.transform.localScale = localScale2;
				}
			}
		}
		// Without roots there is nowhere to place the panel, so building and updating stop here;
		// only the visibility step above has run.
		if (CloakingScreenUIWorldRoots == null || CloakingScreenUIWorldRoots.Length == 0)
		{
			return;
		}
		// The background, main fill circle, five rings and label are all parented under the
		// background, so later moves and scale changes of the background carry them all.
		if (CloakingScreenBG == null && worldUiCanvas != null)
		{
			GameObject gameObject = new GameObject("CloakingScreenBG", typeof(Image));
			gameObject.transform.SetParent(worldUiCanvas.transform);
			gameObject.transform.position = CloakingScreenUIWorldRoots[0].position;
			gameObject.transform.localRotation = CloakingScreenUIWorldRoots[0].localRotation;
			gameObject.transform.localScale = Vector3.one * 0.1f;
			gameObject.layer = 3;
			CloakingScreenBG = gameObject.GetComponent<Image>();
			CloakingScreenBG.sprite = PLGlobal.Instance.TabFillSprite;
			CloakingScreenBG.type = Image.Type.Sliced;
			CloakingScreenBG.color = new Color(0f, 0f, 0f, 0.8f);
			CloakingScreenBG.GetComponent<RectTransform>().anchoredPosition3D = CloakingScreenBG.transform.localPosition;
			CloakingScreenBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200f);
			CloakingScreenBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 200f);
			GameObject gameObject2 = new GameObject("CloakingScreenStatusFillCircle", typeof(Image));
			gameObject2.transform.SetParent(gameObject.transform);
			gameObject2.transform.localPosition = Vector3.zero;
			gameObject2.transform.localRotation = Quaternion.identity;
			gameObject2.transform.localScale = Vector3.one;
			gameObject2.layer = 3;
			CloakingScreenStatusFillCircle = gameObject2.GetComponent<Image>();
			CloakingScreenStatusFillCircle.sprite = PLGlobal.Instance.CloakingStatusFillCircle;
			CloakingScreenStatusFillCircle.type = Image.Type.Filled;
			CloakingScreenStatusFillCircle.color = new Color(1f, 1f, 1f, 1f);
			CloakingScreenStatusFillCircle.GetComponent<RectTransform>().anchoredPosition3D = CloakingScreenStatusFillCircle.transform.localPosition;
			CloakingScreenStatusFillCircle.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300f);
			CloakingScreenStatusFillCircle.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 300f);
			// Ring i sits 8 + 8i units forward and is scaled 0.9 - 0.1i. For example, i = 0 gives
			// 8 and 0.9, and i = 4 gives 40 and 0.5.
			int num = 5;
			CloakingScreenStatusFillCircle_BGCircles = new Image[num];
			for (int i = 0; i < num; i++)
			{
				GameObject gameObject3 = new GameObject("CloakingScreenStatusFillCircle", typeof(Image));
				gameObject3.transform.SetParent(gameObject.transform);
				gameObject3.transform.localPosition = Vector3.forward * (8f + 8f * (float)i);
				gameObject3.transform.localRotation = Quaternion.identity;
				gameObject3.transform.localScale = Vector3.one * (0.9f - 0.1f * (float)i);
				gameObject3.layer = 3;
				CloakingScreenStatusFillCircle_BGCircles[i] = gameObject3.GetComponent<Image>();
				CloakingScreenStatusFillCircle_BGCircles[i].sprite = PLGlobal.Instance.CloakingStatusFillCircle;
				CloakingScreenStatusFillCircle_BGCircles[i].type = Image.Type.Filled;
				CloakingScreenStatusFillCircle_BGCircles[i].color = new Color(1f, 1f, 1f, 1f);
				CloakingScreenStatusFillCircle_BGCircles[i].GetComponent<RectTransform>().anchoredPosition3D = CloakingScreenStatusFillCircle_BGCircles[i].transform.localPosition;
				CloakingScreenStatusFillCircle_BGCircles[i].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300f);
				CloakingScreenStatusFillCircle_BGCircles[i].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 300f);
			}
			GameObject gameObject4 = new GameObject("CloakingScreenStatusLabel", typeof(Text));
			gameObject4.transform.SetParent(gameObject.transform);
			gameObject4.transform.localPosition = Vector3.zero;
			gameObject4.transform.localRotation = Quaternion.identity;
			gameObject4.transform.localScale = Vector3.one;
			gameObject4.layer = 3;
			CloakingScreenStatusLabel = gameObject4.GetComponent<Text>();
			CloakingScreenStatusLabel.font = PLGlobal.Instance.SmallFont;
			CloakingScreenStatusLabel.color = new Color(1f, 1f, 1f, 1f);
			CloakingScreenStatusLabel.alignment = TextAnchor.MiddleCenter;
			CloakingScreenStatusLabel.GetComponent<RectTransform>().anchoredPosition3D = CloakingScreenStatusLabel.transform.localPosition;
			CloakingScreenStatusLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200f);
			CloakingScreenStatusLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 200f);
		}
		// This is still null when no canvas existed to build under, which skips the rest of the
		// update.
		if (!(CloakingScreenBG == null))
		{
			PLCloakingSystem myCloakingSystem = MyCloakingSystem;
			// flag marks a warning state (low power or low shields) and flag2 the ready state;
			// together they pick the pulse colors and the failing sound below.
			bool flag = false;
			bool flag2 = false;
			if (GetIsCloakingSystemActive())
			{
				if (myCloakingSystem != null)
				{
					// The fill shows how far low-power time is below its maximum. If
					// GetLowerPowerTime returns half of LowPowerTime_Max, the fill is 0.5.
					CloakingScreenStatusFillCircle.fillAmount = Mathf.Clamp01((PLCloakingSystem.LowPowerTime_Max - myCloakingSystem.GetLowerPowerTime()) / PLCloakingSystem.LowPowerTime_Max);
					// Power below 75% is tested before shields, so a ship with both problems shows
					// NEEDS POWER.
					if (myCloakingSystem.GetPowerPercentInput() < 0.75f)
					{
						flag = true;
						if (cachedCloakingScreenStatusLabelMode != CloakingScreenStatusLabelMode.NEEDS_POWER)
						{
							cachedCloakingScreenStatusLabelMode = CloakingScreenStatusLabelMode.NEEDS_POWER;
							CloakingScreenStatusLabel.text = PLLocalize.Localize("Cloak\nNEEDS POWER");
						}
						if (!hasPlayedCloakPower)
						{
							// These flags are set once per stretch in this state, and each first
							// entry re-arms the ready chime.
							hasPlayedCloakPower = true;
							hasPlayedReady = false;
						}
					}
					else if (Mathf.Clamp01(MyStats.ShieldsCurrent / MyStats.ShieldsMax) < 0.5f)
					{
						flag = true;
						if (cachedCloakingScreenStatusLabelMode != CloakingScreenStatusLabelMode.SHIELDS_LESS_50)
						{
							cachedCloakingScreenStatusLabelMode = CloakingScreenStatusLabelMode.SHIELDS_LESS_50;
							CloakingScreenStatusLabel.text = PLLocalize.Localize("Cloak\nSHIELDS < 50%");
						}
					}
					else
					{
						if (cachedCloakingScreenStatusLabelMode != CloakingScreenStatusLabelMode.ACTIVE)
						{
							cachedCloakingScreenStatusLabelMode = CloakingScreenStatusLabelMode.ACTIVE;
							CloakingScreenStatusLabel.text = PLLocalize.Localize("Cloak\nACTIVE");
						}
						if (!hasPlayedCloakOn)
						{
							hasPlayedCloakOn = true;
							hasPlayedReady = false;
						}
					}
				}
				else
				{
					CloakingScreenStatusFillCircle.fillAmount = 0f;
					if (cachedCloakingScreenStatusLabelMode != CloakingScreenStatusLabelMode.INACTIVE)
					{
						cachedCloakingScreenStatusLabelMode = CloakingScreenStatusLabelMode.INACTIVE;
						CloakingScreenStatusLabel.text = PLLocalize.Localize("Cloak\nINACTIVE");
					}
					hasPlayedCloakPower = false;
					hasPlayedReady = false;
				}
			}
			else if (GetIsCloakingSystemBeingPrimed())
			{
				// The circle snaps full from 0.994, but the label turns READY from 0.99. Between
				// the two values the label reads READY while the circle still shows the raw amount
				// and the failing sound keeps playing.
				if (CloakingSystemPrimeAmt >= 0.994f)
				{
					CloakingScreenStatusFillCircle.fillAmount = 1f;
				}
				else
				{
					CloakingScreenStatusFillCircle.fillAmount = CloakingSystemPrimeAmt;
				}
				if (CloakingSystemPrimeAmt < 0.99f)
				{
					if (cachedCloakingScreenStatusLabelMode != CloakingScreenStatusLabelMode.PRIMING)
					{
						cachedCloakingScreenStatusLabelMode = CloakingScreenStatusLabelMode.PRIMING;
						CloakingScreenStatusLabel.text = PLLocalize.Localize("Cloak\nPRIMING");
					}
					hasPlayedReady = false;
				}
				else if (Mathf.Clamp01(MyStats.ShieldsCurrent / MyStats.ShieldsMax) < 0.5f)
				{
					flag = true;
					if (cachedCloakingScreenStatusLabelMode != CloakingScreenStatusLabelMode.SHIELDS_LESS_50)
					{
						cachedCloakingScreenStatusLabelMode = CloakingScreenStatusLabelMode.SHIELDS_LESS_50;
						CloakingScreenStatusLabel.text = PLLocalize.Localize("Cloak\nSHIELDS < 50%");
					}
				}
				else
				{
					if (cachedCloakingScreenStatusLabelMode != CloakingScreenStatusLabelMode.READY)
					{
						cachedCloakingScreenStatusLabelMode = CloakingScreenStatusLabelMode.READY;
						CloakingScreenStatusLabel.text = PLLocalize.Localize("Cloak\nREADY");
					}
					flag2 = true;
					if (!hasPlayedReady)
					{
						// The chime plays once per arrival at READY. It is re-armed when priming
						// drops below 0.99, when the system goes inactive, or when the cloak comes
						// on.
						PLMusic.PostEvent("play_ship_generic_internal_computer_ui_complete", CloakingScreenBG.gameObject);
						hasPlayedReady = true;
					}
				}
			}
			else
			{
				CloakingScreenStatusFillCircle.fillAmount = 0f;
				if (cachedCloakingScreenStatusLabelMode != CloakingScreenStatusLabelMode.INACTIVE)
				{
					cachedCloakingScreenStatusLabelMode = CloakingScreenStatusLabelMode.INACTIVE;
					CloakingScreenStatusLabel.text = PLLocalize.Localize("Cloak\nINACTIVE");
				}
				hasPlayedCloakPower = false;
				hasPlayedReady = false;
			}
			Color result;
			Color color;
			if (flag2)
			{
				// Time.time * 2 % 1 repeats every 0.5 s, so each color holds for 0.25 s. The
				// warning branch uses * 3 for a faster cycle of about 0.33 s.
				color = ((Time.time * 2f % 1f < 0.5f) ? Color.white : Color.grey);
				result = ((Time.time * 2f % 1f < 0.5f) ? Color.blue : Color.white);
			}
			else if (flag)
			{
				color = ((Time.time * 3f % 1f < 0.5f) ? Color.white : Color.grey);
				result = ((Time.time * 3f % 1f < 0.5f) ? Color.red : Color.white);
			}
			else if (GetIsCloakingSystemActive())
			{
				// In the active state the label and the circle pulse in opposite phase.
				color = ((Time.time * 2f % 1f > 0.5f) ? Color.blue : Color.white);
				result = ((Time.time * 2f % 1f < 0.5f) ? Color.blue : Color.white);
			}
			else
			{
				color = Color.white;
				result = Color.white;
			}
			// The failing sound runs during any warning and during priming below 0.994.
			bool flag3 = flag || (GetIsCloakingSystemBeingPrimed() && CloakingSystemPrimeAmt < 0.994f);
			bool isCloakingSystemActive = GetIsCloakingSystemActive();
			// Events are posted only on a change of state, so a looping sound is started or
			// stopped once rather than every frame.
			if (isPlayingCloakingFailingSFX != flag3)
			{
				isPlayingCloakingFailingSFX = flag3;
				if (isPlayingCloakingFailingSFX)
				{
					PLMusic.PostEvent("play_sx_ship_stargazer_cloaking_fail", CloakingScreenBG.gameObject);
				}
				else
				{
					PLMusic.PostEvent("stop_sx_ship_stargazer_cloaking_fail", CloakingScreenBG.gameObject);
				}
			}
			if (isPlayingCloakingPowerSFX != isCloakingSystemActive)
			{
				isPlayingCloakingPowerSFX = isCloakingSystemActive;
				if (isPlayingCloakingPowerSFX)
				{
					PLMusic.PostEvent("play_sx_ship_stargazer_cloaking_power", CloakingScreenBG.gameObject);
				}
				else
				{
					PLMusic.PostEvent("stop_sx_ship_stargazer_cloaking_power", CloakingScreenBG.gameObject);
				}
			}
			// The lerp factor is deltaTime * 4, about 0.067 per frame at 60 fps, so colors ease
			// toward their targets instead of snapping.
			CloakingScreenStatusLabel.color = Color.Lerp(CloakingScreenStatusLabel.color, color, Mathf.Clamp01(Time.deltaTime * 4f));
			CloakingScreenStatusFillCircle.color = Color.Lerp(CloakingScreenStatusFillCircle.color, result, Mathf.Clamp01(Time.deltaTime * 4f));
			// Target roll is fill² × 90°, so a fill of 0.5 aims for 22.5° and a full circle for
			// 90°.
			CloakingScreenStatusFillCircle.transform.localRotation = Quaternion.Lerp(CloakingScreenStatusFillCircle.transform.localRotation, Quaternion.Euler(0f, 0f, CloakingScreenStatusFillCircle.fillAmount * CloakingScreenStatusFillCircle.fillAmount * 90f), Mathf.Clamp01(Time.deltaTime * 3f));
			// This wave swings between 0 and 1 at 3 rad/s and is used only by the active-state
			// ring colors.
			float num = Mathf.Sin(Time.time * 3f) * 0.5f + 0.5f;
			for (int j = 0; j < CloakingScreenStatusFillCircle_BGCircles.Length; j++)
			{
				// The single | binds tighter than ||, so this reads (!active | flag) || fill <
				// 0.994. The spinning branch runs only when the cloak is active, has no warning
				// and has its circle at least 0.994 full.
				if (!GetIsCloakingSystemActive() | flag || CloakingScreenStatusFillCircle.fillAmount < 0.994f)
				{
					if (CloakingScreenStatusFillCircle.fillAmount >= 0.996f)
					{
						CloakingScreenStatusFillCircle_BGCircles[j].fillAmount = 1f;
					}
					else
					{
						// Ring j targets fill^(1.2 + 0.3j), so inner rings lag outer ones. At a
						// fill of 0.5, ring 0 aims near 0.44 and ring 4 near 0.19.
						CloakingScreenStatusFillCircle_BGCircles[j].fillAmount = Mathf.Lerp(CloakingScreenStatusFillCircle_BGCircles[j].fillAmount, Mathf.Pow(CloakingScreenStatusFillCircle.fillAmount, 1.2f + 0.3f * (float)j), Mathf.Clamp01(Time.deltaTime * 3f));
						CloakingScreenStatusFillCircle_BGCircles[j].transform.localRotation = Quaternion.Lerp(CloakingScreenStatusFillCircle_BGCircles[j].transform.localRotation, Quaternion.Euler(0f, 0f, CloakingScreenStatusFillCircle_BGCircles[j].fillAmount * CloakingScreenStatusFillCircle.fillAmount * (115f + 25f * (float)j)), Mathf.Clamp01(Time.deltaTime * 2f));
					}
					CloakingScreenStatusFillCircle_BGCircles[j].color = Color.Lerp(CloakingScreenStatusFillCircle_BGCircles[j].color, CloakingScreenStatusFillCircle.color * (0.9f - 0.05f * (float)j), Mathf.Clamp01(Time.deltaTime * 2f));
				}
				else
				{
					// The idle ring fill eases toward 0.6 + 0.05j while the ring spins clockwise
					// at 135 + 45j degrees per second, so each ring turns faster than the one
					// before.
					CloakingScreenStatusFillCircle_BGCircles[j].fillAmount = Mathf.Lerp(CloakingScreenStatusFillCircle_BGCircles[j].fillAmount, 0.6f + 0.05f * (float)j, Mathf.Clamp01(Time.deltaTime * 2f));
					CloakingScreenStatusFillCircle_BGCircles[j].transform.Rotate(Vector3.forward, (0f - Time.deltaTime) * (135f + 45f * (float)j), Space.Self);
					// A ring shifts from blue toward class color 4 as its fill moves away from the
					// wave value. It is brightened by 2.5 - 0.4j, from 2.5 for ring 0 down to 0.9
					// for ring 4.
					CloakingScreenStatusFillCircle_BGCircles[j].color = Color.Lerp(CloakingScreenStatusFillCircle_BGCircles[j].color, Color.Lerp(Color.blue, PLGlobal.Instance.ClassColors[4], Mathf.Clamp01(Mathf.Abs(CloakingScreenStatusFillCircle_BGCircles[j].fillAmount - num))) * (2.5f - 0.4f * (float)j), Mathf.Clamp01(Time.deltaTime * 2f));
				}
				// Scale is reapplied each frame with the same formula used at creation.
				CloakingScreenStatusFillCircle_BGCircles[j].transform.localScale = Vector3.one * (0.9f - 0.1f * (float)j);
			}
			// The integer overload excludes the upper bound, so the nearest root is looked up on
			// about one frame in nine.
			if (Random.Range(0, 9) == 0)
			{
				Transform transform = null;
				float num2 = float.MaxValue;
				Transform[] cloakingScreenUIWorldRoots = CloakingScreenUIWorldRoots;
				foreach (Transform transform2 in cloakingScreenUIWorldRoots)
				{
					Vector3 a = transform2.transform.position - PLCameraSystem.GetCenterEyeAnchor().position;
					// Height differences count ten times as much before squaring (×100 in the
					// squared distance), so a root on the viewer's level is preferred over a
					// closer one above or below.
					a.Scale(new Vector3(1f, 10f, 1f));
					float num3 = Vector3.SqrMagnitude(a);
					if (num3 < num2)
					{
						num2 = num3;
						transform = transform2;
					}
				}
				// The panel moves only when it is more than √0.05 ≈ 0.22 units from the chosen
				// root, which keeps it from jittering between nearby roots.
				if (transform != null && Vector3.SqrMagnitude(CloakingScreenBG.transform.position - transform.position) > 0.05f)
				{
					CloakingScreenBG.transform.position = transform.position;
					CloakingScreenBG.transform.localRotation = transform.localRotation;
					// The same 0.1 factor used at creation keeps the panel's size consistent after
					// it moves.
					CloakingScreenBG.transform.localScale = transform.localScale * 0.1f;
				}
			}
		}
	}

	/// <summary>
	/// The base version returns the exterior's world position; since the method is virtual,
	/// subclasses can report a different point.
	/// </summary>
	public virtual Vector3 GetSensorDishPosition()
	{
		return Exterior.transform.position;
	}
}
