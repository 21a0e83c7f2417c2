/*
 * Draws the floating world-space HUD for the local player and handles prompts for nearby
 * interactables. Each frame, while the local pawn camera is active, Update activates the menu;
 * when Visuals is active it calls UpdateTargetUIElements and then UpdateAmmoRefillUIElements.
 * These build or reuse labels over combat targets, dialogue actors and ammo refills, keep them
 * facing the camera, and send Photon RPCs to the master client when a prompt's button is pressed.
 * Each pass stamps LastProcessedFrame on the elements it touches; any element not stamped for more
 * than two frames is destroyed and dropped from its list. A separate FB sell panel is filled from
 * the chosen actor's BiscuitBuyerData, with hover callbacks feeding ButtonIDSelected and click
 * callbacks dispatching on the option labels that the update pass wrote.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Awake publishes this component through the static Instance field, so other code reaches
/// whichever instance woke last.
/// </summary>
public class PLUIInsideWorldUI : PLUIMenu
{
	public static PLUIInsideWorldUI Instance;

	private void Awake()
	{
		PLUIInsideWorldUI.Instance = this;
	}

	/// <summary>
	/// Builds one floating bar for an ammo refill and registers it, so GetElementForAmmoRefill
	/// finds it next frame and the stale-frame cleanup can later retire it. The prefab must have a
	/// direct child named Fill with an Image, because the update pass resizes AmmoValueBar without
	/// a null check.
	/// </summary>
	public PLUIInsideWorldUI.AmmoRefillUIElement CreateUIElementForAmmoRefill(PLAmmoRefill refill)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.AmmoRefillUIPrefab);
		// The copy is switched on explicitly, so it shows whatever the prefab's own active flag
		// is.
		gameObject.SetActive(true);
		// Parenting under Visuals with worldPositionStays false ties the element's visibility to
		// the menu's Visuals object; the local position, scale and rotation are then reset to
		// identity values.
		gameObject.transform.SetParent(this.Visuals.transform, false);
		gameObject.transform.localPosition = UnityEngine.Vector3.zero;
		gameObject.transform.localScale = UnityEngine.Vector3.one;
		gameObject.transform.localRotation = UnityEngine.Quaternion.identity;
		PLUIInsideWorldUI.AmmoRefillUIElement ammoRefillUIElement = new PLUIInsideWorldUI.AmmoRefillUIElement();
		ammoRefillUIElement.AmmoRefill = refill;
		ammoRefillUIElement.Root = gameObject;
		// Enumerating a Transform yields only its direct children, so Text and Fill are found only
		// one level below the root; a missing child leaves its field null.
		foreach (object obj in gameObject.transform)
		{
			Transform transform = (Transform)obj;
			if (transform.name == "Text")
			{
				ammoRefillUIElement.Label = transform.GetComponent<Text>();
			}
			if (transform.name == "Fill")
			{
				ammoRefillUIElement.AmmoValueBar = transform.GetComponent<Image>();
			}
		}
		this.DisplayedAmmoRefillUIElements.Add(ammoRefillUIElement);
		return ammoRefillUIElement;
	}

	/// <summary>
	/// Builds one floating label for a target transform by filling a TargetUIElement from the
	/// prefab's direct children, matched by name. HandleTargetUIElement later uses Label,
	/// LabelShadow, DamageLabel, VoiceChat, HP, HPBG and HPSlow without null checks, so the prefab
	/// needs all of those children. The RectTransforms are read only when the target has a nonzero
	/// MaxHealth.
	/// </summary>
	public PLUIInsideWorldUI.TargetUIElement CreateUIElementForTransform(Transform targetTransform, PLCombatTarget target)
	{
		// The same instantiate, activate, parent and reset steps as the ammo refill element, so
		// both kinds of element live under Visuals.
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.TargetUIPrefab);
		gameObject.SetActive(true);
		gameObject.transform.SetParent(this.Visuals.transform, false);
		gameObject.transform.localPosition = UnityEngine.Vector3.zero;
		gameObject.transform.localScale = UnityEngine.Vector3.one;
		gameObject.transform.localRotation = UnityEngine.Quaternion.identity;
		PLUIInsideWorldUI.TargetUIElement targetUIElement = new PLUIInsideWorldUI.TargetUIElement();
		targetUIElement.TargetTransform = targetTransform;
		targetUIElement.Target = target;
		targetUIElement.Root = gameObject;
		foreach (object obj in gameObject.transform)
		{
			Transform transform = (Transform)obj;
			if (transform.name == "Label")
			{
				targetUIElement.Label = transform.GetComponent<Text>();
				targetUIElement.LabelShadow = transform.GetComponent<Shadow>();
			}
			else if (transform.name == "LabelBG")
			{
				targetUIElement.LabelBG = transform.GetComponent<Image>();
			}
			else if (transform.name == "DamageLabel")
			{
				targetUIElement.DamageLabel = transform.GetComponent<Text>();
			}
			else if (transform.name == "HP")
			{
				targetUIElement.HP = transform.GetComponent<Image>();
				targetUIElement.HP_RT = transform.GetComponent<RectTransform>();
			}
			else if (transform.name == "HPBG")
			{
				targetUIElement.HPBG = transform.GetComponent<Image>();
				targetUIElement.HPBG_RT = transform.GetComponent<RectTransform>();
			}
			else if (transform.name == "HPSlow")
			{
				targetUIElement.HPSlow = transform.GetComponent<Image>();
				targetUIElement.HPSlow_RT = transform.GetComponent<RectTransform>();
			}
			else if (transform.name == "VoiceChat")
			{
				targetUIElement.VoiceChat = transform.GetComponent<Image>();
			}
		}
		// Registering the element here is what lets GetElementForTransform reuse it on later
		// frames instead of creating a duplicate.
		this.DisplayedTargetUIElements.Add(targetUIElement);
		return targetUIElement;
	}

	/// <summary>
	/// Linear search that returns the first element whose TargetTransform equals the given
	/// transform, or null. It runs once per shown target per frame, so the cost grows with the
	/// square of the number of displayed elements.
	/// </summary>
	public PLUIInsideWorldUI.TargetUIElement GetElementForTransform(Transform target)
	{
		using (IEnumerator<PLUIInsideWorldUI.TargetUIElement> enumerator = this.DisplayedTargetUIElements.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLUIInsideWorldUI.TargetUIElement targetUIElement = enumerator.Current;
				if (targetUIElement.TargetTransform == target)
				{
					return targetUIElement;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Linear search that returns the first element tracking this refill, or null, so that a refill
	/// gets at most one bar as long as callers check here before creating one.
	/// </summary>
	public PLUIInsideWorldUI.AmmoRefillUIElement GetElementForAmmoRefill(PLAmmoRefill refill)
	{
		using (IEnumerator<PLUIInsideWorldUI.AmmoRefillUIElement> enumerator = this.DisplayedAmmoRefillUIElements.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLUIInsideWorldUI.AmmoRefillUIElement ammoRefillUIElement = enumerator.Current;
				if (ammoRefillUIElement.AmmoRefill == refill)
				{
					return ammoRefillUIElement;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Places a supply bar one unit above every ammo refill within 6 units (36 squared) of the
	/// local pawn that is on the pawn's current TLI. It then destroys the bars that no pass has
	/// refreshed recently.
	/// </summary>
	private void UpdateAmmoRefillUIElements()
	{
		if (PLGameStatic.Instance.AllPawnBases != null && PLNetworkManager.Instance.MyLocalPawn != null)
		{
			foreach (PLAmmoRefill plammoRefill in PLGameStatic.Instance.m_AmmoRefills)
			{
				if (plammoRefill != null)
				{
					// Squared distances avoid a square root; 36 squared units is a 6-unit radius.
					float num = Vector3.SqrMagnitude(plammoRefill.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position);
					float num2 = 36f;
					if (num < num2 && plammoRefill.MyTLI == PLNetworkManager.Instance.MyLocalPawn.MyCurrentTLI)
					{
						PLUIInsideWorldUI.AmmoRefillUIElement ammoRefillUIElement = this.GetElementForAmmoRefill(plammoRefill);
						if (ammoRefillUIElement == null)
						{
							ammoRefillUIElement = this.CreateUIElementForAmmoRefill(plammoRefill);
						}
						ammoRefillUIElement.LastProcessedFrame = Time.frameCount;
						ammoRefillUIElement.Root.transform.position = plammoRefill.transform.position + Vector3.up;
						// The bar width scales linearly to 180 at full supply: a supply amount of
						// 0.5 gives 90 and 0 gives an empty bar.
						ammoRefillUIElement.AmmoValueBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 180f * plammoRefill.GetSupplyAmount());
						// Copying the camera anchor's rotation keeps the bar facing the viewer.
						ammoRefillUIElement.Root.transform.rotation = PLCameraSystem.GetCenterEyeAnchor().rotation;
					}
				}
			}
		}
		// This cleanup runs even when the guard above fails, so every bar ages out once its refill
		// stops qualifying or the local pawn is gone. For example, a bar last stamped on frame 100
		// survives frames 101 and 102 and is destroyed on frame 103.
		foreach (PLUIInsideWorldUI.AmmoRefillUIElement ammoRefillUIElement2 in this.DisplayedAmmoRefillUIElements)
		{
			int frameCount = Time.frameCount;
			if (frameCount - ammoRefillUIElement2.LastProcessedFrame > 2)
			{
				UnityEngine.Object.Destroy(ammoRefillUIElement2.Root);
			}
		}
		// The list cannot be changed inside the foreach, so entries are removed afterwards with
		// the same more-than-two-frames test; the roots were already destroyed in the loop.
		this.DisplayedAmmoRefillUIElements.RemoveAll((PLUIInsideWorldUI.AmmoRefillUIElement item) => Time.frameCount - item.LastProcessedFrame > 2);
	}

	/// <summary>
	/// Creates or refreshes the label for one transform. It sets the name text, the damage number,
	/// the voice-chat icon, the position above the target, a distance-based scale, the health bar
	/// widths and colours, and a camera-facing rotation. optionalCombatTarget is null for name-only
	/// labels such as dialogue actors, which then show optionalName in grey with no bars or damage
	/// number. distSq is the squared distance used for scaling.
	/// </summary>
	private void HandleTargetUIElement(int ShowDamageNumbers, float distSq, Transform targetTransform, PLCombatTarget optionalCombatTarget = null, float displayTextHeight = 1.7f, string optionalName = "")
	{
		bool flag = false;
		PLUIInsideWorldUI.TargetUIElement targetUIElement = this.GetElementForTransform(targetTransform);
		if (targetUIElement == null)
		{
			targetUIElement = this.CreateUIElementForTransform(targetTransform, optionalCombatTarget);
		}
		// The name is resolved again when the element now tracks a different target. It is also
		// resolved on about 1 in 100 calls, so a name that changes while the same target stays
		// tracked is picked up after a while.
		if (targetUIElement.LastDisplayedCombatTargetName != optionalCombatTarget || UnityEngine.Random.value < 0.01f)
		{
			targetUIElement.LastDisplayedCombatTargetName = optionalCombatTarget;
			if (optionalCombatTarget != null)
			{
				targetUIElement.Label.text = PLReadableStringManager.Instance.GetFormattedResultFromInputString(PLLocalize.Localize(optionalCombatTarget.GetName(), false));
			}
			else
			{
				targetUIElement.Label.text = optionalName;
			}
		}
		if (optionalCombatTarget != null)
		{
			// The damage shown is the gap between the unsmoothed slow health and the current
			// health, rounded and made positive: slow 120 and health 85 give 35.
			int num = Mathf.Abs(Mathf.RoundToInt((float)optionalCombatTarget.SlowHealth_NonSmoothed - (float)optionalCombatTarget.Health));
			// A ShowDamageNumbers option of 0, or a gap under 10, hides the number. The text
			// resets to "0" at base scale 0.4, so the next hit starts growing from there.
			if (ShowDamageNumbers == 0 || num < 10)
			{
				targetUIElement.DamageLabel.enabled = false;
				if (targetUIElement.DamageLabel.text != "0")
				{
					targetUIElement.DamageLabel.text = "0";
					targetUIElement.DamageLabel.transform.localScale = UnityEngine.Vector3.one * 0.4f;
				}
			}
			else
			{
				targetUIElement.DamageLabel.enabled = true;
				int num2;
				// The label text doubles as the last number shown. The number and scale change
				// only when the gap grows, so while the gap shrinks the larger figure stays on
				// screen.
				if (int.TryParse(targetUIElement.DamageLabel.text, out num2))
				{
					if (num2 < num)
					{
						int num3 = Mathf.Abs(num2 - num);
						// Each point of increase adds 0.01 to the scale, clamped to 0.4–1. For
						// example, going from "12" to 40 adds 0.28, taking 0.4 to 0.68.
						targetUIElement.DamageLabel.transform.localScale += UnityEngine.Vector3.one * (float)num3 * 0.01f;
						targetUIElement.DamageLabel.transform.localScale = UnityEngine.Vector3.one * Mathf.Clamp(targetUIElement.DamageLabel.transform.localScale.x, 0.4f, 1f);
						targetUIElement.DamageLabel.text = num.ToString();
					}
				}
				else
				{
					targetUIElement.DamageLabel.text = num.ToString();
				}
				// Every frame the scale eases back toward 0.4 at a rate of twice deltaTime, so
				// each jump from a new hit shrinks away over roughly half a second or more.
				targetUIElement.DamageLabel.transform.localScale = Mathf.Lerp(targetUIElement.DamageLabel.transform.localScale.x, 0.4f, Mathf.Clamp01(Time.deltaTime * 2f)) * UnityEngine.Vector3.one;
			}
		}
		else
		{
			targetUIElement.DamageLabel.enabled = false;
		}
		// The voice icon appears only for non-bot players with a valid client ID who are currently
		// talking; every other case hides it.
		if (optionalCombatTarget != null && optionalCombatTarget.GetPlayer() != null && !optionalCombatTarget.GetPlayer().IsBot && optionalCombatTarget.GetPlayer().TS_ValidClientID && optionalCombatTarget.GetPlayer().TS_IsTalking)
		{
			targetUIElement.VoiceChat.enabled = true;
		}
		else
		{
			targetUIElement.VoiceChat.enabled = false;
		}
		targetUIElement.LastProcessedFrame = Time.frameCount;
		// The label sits displayTextHeight along the target's own up axis, so it follows a tilted
		// target rather than world up.
		targetUIElement.Root.transform.position = targetTransform.position + targetTransform.up * displayTextHeight;
		// The scale grows with distance so the label stays readable: 0.4 plus a quarter of the
		// distance, capped at 3.5 extra. For example, a distSq of 100 gives distance 10 and scale
		// 2.9; the cap of 3.9 is reached at 14 units.
		Vector3 a = UnityEngine.Vector3.one * (0.4f + Mathf.Clamp(Mathf.Sqrt(distSq) * 0.25f, 0f, 3.5f));
		if (optionalCombatTarget != null)
		{
			a *= optionalCombatTarget.GetUIScaleModifier();
		}
		targetUIElement.Root.transform.localScale = a;
		// The MaxHealth check prevents division by zero. Both bars are sized as a fraction of the
		// background width, clamped to 0–1, so overheal or negative health cannot overflow the
		// frame.
		if (optionalCombatTarget != null && optionalCombatTarget.MaxHealth != 0f)
		{
			targetUIElement.HP_RT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, targetUIElement.HPBG_RT.rect.width * Mathf.Clamp01((float)optionalCombatTarget.Health / (float)optionalCombatTarget.MaxHealth));
			targetUIElement.HPSlow_RT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, targetUIElement.HPBG_RT.rect.width * Mathf.Clamp01((float)optionalCombatTarget.SlowHealth / (float)optionalCombatTarget.MaxHealth));
		}
		targetUIElement.HP.enabled = (optionalCombatTarget != null);
		targetUIElement.HPSlow.enabled = (optionalCombatTarget != null);
		targetUIElement.HPBG.enabled = (optionalCombatTarget != null);
		Vector3 vector = (targetUIElement.Root.transform.position - PLCameraSystem.GetCenterEyeAnchor().position).normalized;
		Vector3.Dot(PLCameraSystem.GetCenterEyeAnchor().forward, vector);
		bool enabled = false;
		if (optionalCombatTarget != null)
		{
			// This branch covers player-owned targets with a class ID other than -1 on team 0.
			// Their label takes the class colour and drops the shadow, and the voice icon matches
			// the label colour.
			if (optionalCombatTarget.GetPlayer() != null && optionalCombatTarget.GetPlayer().GetClassID() != -1 && optionalCombatTarget.GetPlayer().TeamID == 0)
			{
				targetUIElement.Label.color = PLGlobal.Instance.ClassColors[optionalCombatTarget.GetPlayer().GetClassID()];
				targetUIElement.LabelShadow.enabled = false;
				targetUIElement.VoiceChat.color = targetUIElement.Label.color;
				// The flash strength is 1 minus four times the seconds since the last damage,
				// clamped to 0–1. At 0.1 s it is 0.6, and by 0.25 s it reaches 0 and the bar
				// returns to the dimmed class colour.
				float num4 = Mathf.Clamp01(1f - 4f * Mathf.Abs(Time.time - optionalCombatTarget.LastDamageTakenTime));
				// A damage flash stronger than 0.1 takes priority; otherwise the same 0.25-second
				// ramp is applied toward green, starting from the last heal time.
				if (num4 > 0.1f)
				{
					targetUIElement.HP.color = Color.Lerp(PLInGameUI.FromAlpha(targetUIElement.Label.color * 0.4f, 1f), Color.red, num4);
				}
				else
				{
					float num5 = Mathf.Clamp01(1f - 4f * Mathf.Abs(Time.time - optionalCombatTarget.LastHealedTime));
					targetUIElement.HP.color = Color.Lerp(PLInGameUI.FromAlpha(targetUIElement.Label.color * 0.4f, 1f), Color.green, num5);
				}
				targetUIElement.HPBG.color = PLInGameUI.FromAlpha(targetUIElement.HP.color * 0.4f, 1f);
				// For these targets the bars show only while the local player's active item has
				// the healing alternate utility type.
				enabled = (PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem != null && PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem.MyAltUtilityType == EItemUtilityType.E_HEALING);
			}
			else
			{
				// A target counts as one to show health for if it can hit friendly targets,
				// belongs to a team-1 player, or reports itself as not friendly. Such a target
				// gets a white label and a red bar that brightens on recent damage. Any other
				// target is grey with bars hidden.
				bool flag2 = flag || optionalCombatTarget.CanHitFriendlyTargets || (optionalCombatTarget.GetPlayer() != null && optionalCombatTarget.GetPlayer().TeamID == 1) || !optionalCombatTarget.GetIsFriendly();
				targetUIElement.LabelShadow.enabled = true;
				if (flag2)
				{
					float num6 = Mathf.Clamp01(1f - 4f * Mathf.Abs(Time.time - optionalCombatTarget.LastDamageTakenTime));
					targetUIElement.Label.color = Color.white;
					targetUIElement.HP.color = Color.Lerp(PLInGameUI.FromAlpha(Color.red * 0.66f, 1f), Color.red, num6);
					targetUIElement.HPBG.color = PLInGameUI.FromAlpha(targetUIElement.HP.color * 0.4f, 1f);
					enabled = true;
				}
				else
				{
					targetUIElement.Label.color = Color.grey;
				}
			}
		}
		else
		{
			targetUIElement.Label.color = Color.grey;
		}
		// The final enabled value comes from the colour branches: bars show for the healing case
		// or the hostile case, and stay hidden for grey labels and name-only elements.
		targetUIElement.HP.enabled = enabled;
		targetUIElement.HPBG.enabled = targetUIElement.HP.enabled;
		targetUIElement.HPSlow.enabled = targetUIElement.HP.enabled;
		targetUIElement.Root.transform.rotation = PLCameraSystem.GetCenterEyeAnchor().rotation;
	}

	/// <summary>
	/// The main per-frame pass. It shows labels for visible combat targets and the best dialogue
	/// actor, and shows at most one prompt per kind of nearby interactable, firing the matching RPC
	/// on a button press. It then retires stale labels and drives the detailed-target and FB sell
	/// panels. Most range checks compare squared distances against 4, which is 2 units.
	/// </summary>
	private void UpdateTargetUIElements()
	{
		// The damage-number option is read once per pass and handed to every HandleTargetUIElement
		// call.
		int stringValueAsInt = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ShowDamageNumbers");
		if (PLGameStatic.Instance.AllPawnBases != null && PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.LocalPlayer != null)
		{
			foreach (PLCombatTarget plcombatTarget in PLGameStatic.Instance.AllCombatTargets)
			{
				if (!(plcombatTarget == null) && !plcombatTarget.IsDead && plcombatTarget.ShouldShowInHUD() && plcombatTarget.gameObject.activeInHierarchy)
				{
					// A target that asked to be force-shown within the last second bypasses both
					// the range check and the line-of-sight checks below.
					bool flag = Time.time - plcombatTarget.LastShouldForceShowInHUDTime < 1f;
					float num = Vector3.SqrMagnitude(plcombatTarget._transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position);
					// The range multiplier applies to the squared distance, so the radius grows
					// with its square root: a modifier of 4 turns the 25-unit radius into 50.
					float num2 = 625f * plcombatTarget.UIHudRangeModifier;
					// Besides range, the target must not be the local pawn and must share the
					// local player's SubHubID and current interior. A target with no TLI is
					// skipped.
					if ((num < num2 || flag) && plcombatTarget != PLNetworkManager.Instance.MyLocalPawn && plcombatTarget.MyCurrentTLI != null && PLNetworkManager.Instance.LocalPlayer != null && plcombatTarget.MyCurrentTLI.SubHubID == PLNetworkManager.Instance.LocalPlayer.SubHubID && plcombatTarget.MyInterior == PLNetworkManager.Instance.LocalPlayer.CurrentInterior)
					{
						PLPawn plpawn = plcombatTarget as PLPawn;
						// A recent line-of-sight hit from the local pawn is required. Preview
						// pawns, and cloaked pawns on team 1, never count as seen.
						bool flag2 = PLNetworkManager.Instance.MyLocalPawn.HadRecentLOSSuccessToTarget(plcombatTarget);
						if (plpawn != null)
						{
							if (plpawn.PreviewPawn)
							{
								flag2 = false;
							}
							if (plpawn.TeamID == 1 && plpawn.Cloaked)
							{
								flag2 = false;
							}
						}
						bool flag3 = true;
						// Labels are suppressed for pawns whose player sits in a Liar's Dice game.
						// While the local player sits in one, labels hide during rolling or
						// challenging, and otherwise show only for the target the camera points
						// almost straight at.
						if (plpawn != null && plpawn.MyPlayer != null && plpawn.MyPlayer.CurrentlyInLiarsDiceGame != null)
						{
							flag3 = false;
						}
						else if (flag2 && PLNetworkManager.Instance.LocalPlayer.CurrentlyInLiarsDiceGame != null)
						{
							if (PLNetworkManager.Instance.LocalPlayer.CurrentlyInLiarsDiceGame.IsCurrentlyRolling() || PLNetworkManager.Instance.LocalPlayer.CurrentlyInLiarsDiceGame.IsCurrentlyChallenging())
							{
								flag3 = false;
							}
							else
							{
								Vector3 normalized = (plcombatTarget.transform.position - PLCameraSystem.GetCenterEyeAnchor().position).normalized;
								float num3 = Vector3.Dot(PLCameraSystem.GetCenterEyeAnchor().forward, normalized);
								// The target's centre and, when it is in front, each collision
								// sphere are tested, taking the best dot product. A value above
								// 0.99 is a cone of about 8 degrees around the view direction.
								if (num3 > 0f)
								{
									foreach (PLPawnCollisionSphere plpawnCollisionSphere in plcombatTarget.MyCollisionSpheres)
									{
										if (plpawnCollisionSphere != null)
										{
											Vector3 normalized2 = (plpawnCollisionSphere.transform.position - PLCameraSystem.GetCenterEyeAnchor().position).normalized;
											num3 = Mathf.Max(num3, Vector3.Dot(PLCameraSystem.GetCenterEyeAnchor().forward, normalized2));
										}
									}
								}
								if (num3 < 0.99f)
								{
									flag3 = false;
								}
							}
						}
						// If the target is not in a dice game, it shows when seen (flag3 stays
						// true). Force-shown targets always show.
						if ((flag3 && flag2) || flag)
						{
							this.HandleTargetUIElement(stringValueAsInt, num, plcombatTarget.transform, plcombatTarget, plcombatTarget.DisplayTextHeight, "");
						}
					}
				}
			}
			float num4 = float.MaxValue;
			float num5 = float.MaxValue;
			PLDialogueActorInstance pldialogueActorInstance = null;
			// Picks one dialogue actor within 8 units on the same TLI and in the same interior.
			// The score is squared distance times one minus the facing dot product, so actors
			// ahead are preferred. For example, an actor 4 units straight ahead scores 0, beating
			// one 2 units away at 90 degrees, which scores 4.
			foreach (PLDialogueActorInstance pldialogueActorInstance2 in PLDialogueActorInstance.AllDialogueActorInstances)
			{
				if (!(pldialogueActorInstance2 == null) && pldialogueActorInstance2.enabled && pldialogueActorInstance2.gameObject.activeInHierarchy && pldialogueActorInstance2.TLIInParent == PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI && !(pldialogueActorInstance2.MyInterior != PLNetworkManager.Instance.LocalPlayer.CurrentInterior))
				{
					float num6 = Vector3.SqrMagnitude(pldialogueActorInstance2.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position);
					if (num6 < 64f)
					{
						Vector3 forward = PLNetworkManager.Instance.MyLocalPawn.HorizontalMouseLook.transform.forward;
						float d = Vector3.Dot(forward, (pldialogueActorInstance2.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position).normalized);
						// Actors behind the pawn have their dot clamped to 0, so their score is
						// simply their squared distance.
						float num7 = num6 * (1f - Mathf.Clamp01(d));
						if (num7 < num5)
						{
							num4 = num6;
							pldialogueActorInstance = pldialogueActorInstance2;
							num5 = num7;
						}
					}
				}
			}
			if (pldialogueActorInstance != null)
			{
				// Dialogue actors get a name-only label: a null combat target and the localized
				// display name.
				this.HandleTargetUIElement(stringValueAsInt, num4, pldialogueActorInstance.transform, null, pldialogueActorInstance.DisplayTextHeight, PLLocalize.Localize(pldialogueActorInstance.DisplayName, false));
				// The talk prompt needs the actor within its own MaxRange, actor type data
				// present, and no dialogue already open in the tab menu, so pressing again during
				// a conversation does not restart it.
				if (num4 < pldialogueActorInstance.MaxRange * pldialogueActorInstance.MaxRange && pldialogueActorInstance.ActorTypeData != null && PLTabMenu.Instance.DialogueMenu.CurrentActorInstance == null)
				{
					PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize(pldialogueActorInstance.InteractionText, false) + " <" + PLLocalize.Localize(pldialogueActorInstance.DisplayName, false) + ">", "", "talk_to_npc");
					if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.talk_to_npc) && !PLNetworkManager.Instance.IsTyping)
					{
						// The dialogue is opened locally before the master client is told which
						// actor type was talked to.
						PLTabMenu.Instance.DialogueMenu.CurrentActorInstance = pldialogueActorInstance;
						pldialogueActorInstance.BeginDialogue();
						PLServer.Instance.photonView.RPC("TalkToNPCOfActorType", PhotonTargets.MasterClient, new object[]
						{
							pldialogueActorInstance.ActorName
						});
					}
				}
			}
			// Finds the nearest joinable Liar's Dice game while the local player is not already in
			// one. Vertical offset is doubled before squaring, so a table 1 unit above counts as
			// 4, against a starting limit of 13.
			PLLiarsDiceGame plliarsDiceGame = null;
			float num13 = 13f;
			foreach (PLLiarsDiceGame plliarsDiceGame2 in PLLiarsDiceGame.AllGames)
			{
				if (plliarsDiceGame2 != null && PLNetworkManager.Instance.LocalPlayer.CurrentlyInLiarsDiceGame == null && plliarsDiceGame2.MyTLI == PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI && plliarsDiceGame2.LocalPlayerCanUse && plliarsDiceGame2.LocalPlayerCanJoinRightNow())
				{
					Vector3 vector3 = plliarsDiceGame2.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position;
					vector3.y *= 2f;
					if (Vector3.SqrMagnitude(vector3) < num13)
					{
						num13 = Vector3.SqrMagnitude(vector3);
						plliarsDiceGame = plliarsDiceGame2;
					}
				}
			}
			if (plliarsDiceGame != null)
			{
				PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("use <", false) + PLLocalize.Localize("Liar's Dice", false) + ">", "", "activate_station");
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate_station) && !PLNetworkManager.Instance.IsTyping)
				{
					PLNetworkManager.Instance.LocalPlayer.photonView.RPC("TellServerIAmPlayingLiarsDiceGame", PhotonTargets.MasterClient, new object[]
					{
						plliarsDiceGame.photonView.viewID
					});
					// The game is recorded locally right after the request, with its edit time, so
					// the prompt and label rules change at once without waiting for the server.
					PLNetworkManager.Instance.LocalPlayer.CurrentlyInLiarsDiceGame = plliarsDiceGame;
					PLNetworkManager.Instance.LocalPlayer.LocalEditTime_CurrentlyInLiarsDiceGame = Time.time;
				}
			}
			// The next four loops share one running nearest distance (num15, starting at 4). text,
			// text2 and num14 hold the winner's name, the RPC method to call and its ID, and an
			// empty text2 means nothing was found.
			string text = "";
			string text2 = "";
			int num14 = -1;
			float num15 = 4f;
			foreach (PLPickupComponent plpickupComponent in PLGameStatic.Instance.m_AllPickupComponents)
			{
				// For plain components the limit is scaled by the squared pickup range modifier.
				// Once a component wins, num15 holds its actual squared distance, so later sources
				// must be strictly closer to replace it.
				if (plpickupComponent != null && !plpickupComponent.PickedUp && plpickupComponent.MyInterior == PLNetworkManager.Instance.LocalPlayer.CurrentInterior && Vector3.SqrMagnitude(plpickupComponent.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < num15 * plpickupComponent.PickupRangeModifier * plpickupComponent.PickupRangeModifier)
				{
					num15 = Vector3.SqrMagnitude(plpickupComponent.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position);
					text = plpickupComponent.GetCompName();
					text2 = "AttemptToPickupComponentAtID";
					num14 = plpickupComponent.PickupID;
				}
			}
			foreach (PLPickupRandomComponent plpickupRandomComponent in PLGameStatic.Instance.m_AllPickupRandomComponents)
			{
				// Random components count only after RandCompSetup; they compete on the unscaled
				// running distance.
				if (plpickupRandomComponent != null && !plpickupRandomComponent.PickedUp && plpickupRandomComponent.RandCompSetup && plpickupRandomComponent.MyInterior == PLNetworkManager.Instance.LocalPlayer.CurrentInterior && Vector3.SqrMagnitude(plpickupRandomComponent.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < num15)
				{
					num15 = Vector3.SqrMagnitude(plpickupRandomComponent.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position);
					text = plpickupRandomComponent.GetCompName();
					text2 = "AttemptToPickupRandomComponentAtID";
					num14 = plpickupRandomComponent.PickupID;
				}
			}
			foreach (PLPickupObject plpickupObject in PLGameStatic.Instance.m_AllPickupObjects)
			{
				if (plpickupObject != null && !plpickupObject.PickedUp && plpickupObject.MyInterior == PLNetworkManager.Instance.LocalPlayer.CurrentInterior && Vector3.SqrMagnitude(plpickupObject.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < num15)
				{
					num15 = Vector3.SqrMagnitude(plpickupObject.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position);
					text = plpickupObject.GetItemName(false);
					text2 = "AttemptToPickupObjectAtID";
					num14 = plpickupObject.PickupID;
				}
			}
			// Dropped items come from the current ship when the local player's TLI has ship info,
			// and otherwise from the object returned by GetCPEI; when neither exists they are
			// skipped.
			IEnumerable<PLPlayerDroppedItem> enumerable = null;
			if (PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI != null && PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI.MyShipInfo != null)
			{
				enumerable = PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI.MyShipInfo.AllPlayerDroppedItems;
			}
			else if (PLEncounterManager.Instance.GetCPEI() != null)
			{
				enumerable = PLEncounterManager.Instance.GetCPEI().AllPlayerDroppedItems;
			}
			if (enumerable != null)
			{
				foreach (PLPlayerDroppedItem plplayerDroppedItem in enumerable)
				{
					if (plplayerDroppedItem != null && Vector3.SqrMagnitude(plplayerDroppedItem.Position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < num15)
					{
						num15 = Vector3.SqrMagnitude(plplayerDroppedItem.Position - PLNetworkManager.Instance.MyLocalPawn._transform.position);
						// The displayed name is rebuilt from the item's decrypted hash.
						text = PLPawnItem.CreatePawnItemFromHash((int)plplayerDroppedItem.ItemHash.GetDecrypted()).GetItemName(false);
						text2 = "AttemptToPickupDroppedPlayerPawnItem";
						num14 = plplayerDroppedItem.DroppedItemID;
					}
				}
			}
			PLShipInfo currentShip = PLNetworkManager.Instance.MyLocalPawn.CurrentShip;
			// The chair prompt needs the ship's captain's chair component to have a spawned
			// instance within 2 units and the chair to be free (-1) or taken by the local player.
			PLCaptainsChair plcaptainsChair = (currentShip != null) ? currentShip.MyStats.GetShipComponent<PLCaptainsChair>(ESlotType.E_COMP_CAPTAINS_CHAIR, false) : null;
			if (plcaptainsChair != null && plcaptainsChair.MyInstance != null && (currentShip.CaptainsChairPlayerID == -1 || PLNetworkManager.Instance.LocalPlayer.IsSittingInCaptainsChair()) && Vector3.SqrMagnitude(plcaptainsChair.MyInstance.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < 4f)
			{
				PLGlobal.Instance.SetBottomInfo("", PLNetworkManager.Instance.LocalPlayer.IsSittingInCaptainsChair() ? PLLocalize.Localize("stand up", false) : (PLLocalize.Localize("use <", false) + plcaptainsChair.GetItemName(false) + ">"), "", "activate_station");
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate_station) && !PLNetworkManager.Instance.IsTyping)
				{
					// The RPC argument -1 asks to stand up, and the local player's ID asks to sit.
					currentShip.photonView.RPC("AttemptToSitInCaptainsChair", PhotonTargets.MasterClient, new object[]
					{
						PLNetworkManager.Instance.LocalPlayer.IsSittingInCaptainsChair() ? -1 : PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
					});
				}
			}
			// The sensor station is the first PLScientistSensorScreen among the ship's screens,
			// looked up only when the ship has both a sensor dish and a screen base.
			PLUIScreen plscientistSensorScreen = (currentShip != null && currentShip.MySensorDish != null && currentShip.MyScreenBase != null) ? currentShip.MyScreenBase.AllScreens.Find((PLUIScreen screen) => screen is PLScientistSensorScreen) : null;
			if (plscientistSensorScreen != null && currentShip.SensorDishControllerPlayerID == -1 && Vector3.SqrMagnitude(plscientistSensorScreen.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < 4f)
			{
				PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("use <", false) + currentShip.MySensorDish.GetItemName(false) + ">", "", "activate_station");
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate_station) && !PLNetworkManager.Instance.IsTyping)
				{
					// The controller ID is set locally before the request and the change time is
					// stamped with unscaled time. The prompt's -1 check then fails at once, so
					// repeated presses in the same moment do not resend.
					currentShip.SensorDishControllerPlayerID = PLNetworkManager.Instance.LocalPlayer.GetPlayerID();
					currentShip.photonView.RPC("RequestSensorDishController", PhotonTargets.MasterClient, new object[]
					{
						PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
					});
					currentShip.SensorDish_ControllerLocalChangeTime = Time.unscaledTime;
					PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_SensorDish(currentShip));
				}
			}
			if (currentShip != null)
			{
				// Only the first scrap cargo display within 2 units gets a prompt; the break stops
				// the search there.
				foreach (CargoObjectDisplay cargoObjectDisplay in currentShip.GetCODs())
				{
					if (cargoObjectDisplay.DisplayedItem is PLScrapCargo && Vector3.SqrMagnitude(cargoObjectDisplay.RootObj.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < 4f)
					{
						PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("process <", false) + cargoObjectDisplay.DisplayedItem.GetItemName(false) + ">", "", "process_scrap");
						if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.process_scrap) && !PLNetworkManager.Instance.IsTyping)
						{
							PLNetworkManager.Instance.LocalPlayer.photonView.RPC("AttemptToProcessScrapCargo", PhotonTargets.MasterClient, new object[]
							{
								currentShip.ShipID,
								cargoObjectDisplay.DisplayedItem.NetID
							});
						}
						break;
					}
				}
			}
			if (currentShip != null && currentShip.WeapUpgradeUIWorldRoot != null && Vector3.SqrMagnitude(currentShip.WeapUpgradeUIWorldRoot.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < 4f)
			{
				// A nonzero item hash means the weapon-upgrade locker holds an item, so the prompt
				// offers to take it. Otherwise, any active item other than bare hands can be
				// placed.
				if (currentShip.WeapUpgrade_PawnItemInLockerHash > 0U)
				{
					PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("pick up <", false) + PLPawnItem.CreatePawnItemFromHash((int)currentShip.WeapUpgrade_PawnItemInLockerHash).GetItemName(false) + ">", "", "pickup_item");
					if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.pickup_item) && !PLNetworkManager.Instance.IsTyping)
					{
						currentShip.photonView.RPC("Request_WeapUpgrade_TakeItem", PhotonTargets.MasterClient, new object[]
						{
							PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
						});
					}
				}
				else if (PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem != null && PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem.PawnItemType != EPawnItemType.E_HANDS)
				{
					PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("place <", false) + PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem.GetItemName(false) + ">", "", "activate_station");
					if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate_station) && !PLNetworkManager.Instance.IsTyping)
					{
						currentShip.photonView.RPC("Request_WeapUpgrade_PlaceItem", PhotonTargets.MasterClient, new object[]
						{
							PLNetworkManager.Instance.LocalPlayer.GetPlayerID(),
							PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem.NetID
						});
					}
				}
			}
			if (currentShip != null && currentShip.HullHealSwitch != null && Vector3.SqrMagnitude(currentShip.HullHealSwitch.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < 4f)
			{
				PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("use <", false) + PLLocalize.Localize("Hull Heal Switch", false) + ">", "", "activate_station");
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate_station) && !PLNetworkManager.Instance.IsTyping)
				{
					currentShip.photonView.RPC("HullHealSwitchPulled", PhotonTargets.MasterClient, Array.Empty<object>());
					// The lever animation goes to the other clients only, alongside the switch
					// request to the master client.
					PLNetworkManager.Instance.MyLocalPawn.photonView.RPC("Anim_PullLever", PhotonTargets.Others, Array.Empty<object>());
				}
			}
			PLAbyssShipInfo plabyssShipInfo = currentShip as PLAbyssShipInfo;
			if (plabyssShipInfo != null && plabyssShipInfo.MissileRefillModule != null && Vector3.SqrMagnitude(plabyssShipInfo.MissileRefillModule.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < 4f)
			{
				PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("use <", false) + PLLocalize.Localize("Missile Refill", false) + ">", "", "activate_station");
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate_station) && !PLNetworkManager.Instance.IsTyping)
				{
					plabyssShipInfo.photonView.RPC("RefillTorpedoes", PhotonTargets.MasterClient, Array.Empty<object>());
				}
			}
			PLAmmoRefill plammoRefill = null;
			// The last qualifying refill in list order wins, with no distance comparison. A refill
			// qualifies when it has a clip, is on the local player's TLI and is within its own
			// Range.
			foreach (PLAmmoRefill plammoRefill2 in PLGameStatic.Instance.m_AmmoRefills)
			{
				if (plammoRefill2 != null && plammoRefill2.ClipAvailable && plammoRefill2.MyTLI == PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI && Vector3.SqrMagnitude(plammoRefill2.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < plammoRefill2.Range * plammoRefill2.Range)
				{
					plammoRefill = plammoRefill2;
				}
			}
			if (plammoRefill != null)
			{
				PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("pick up <", false) + PLLocalize.Localize("Ammo Clip", false) + ">", "", "pickup_item");
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.pickup_item) && !PLNetworkManager.Instance.IsTyping)
				{
					// The refill is identified by its index in its ship's MyAmmoRefills array.
					// Array.IndexOf gives -1 if it is not in that array.
					plammoRefill.MyTLI.MyShipInfo.photonView.RPC("PlayerRequestsAmmoClip", PhotonTargets.MasterClient, new object[]
					{
						Array.IndexOf<PLAmmoRefill>(plammoRefill.MyTLI.MyShipInfo.MyAmmoRefills, plammoRefill)
					});
				}
			}
			// Battery inputs are offered only while the inventory holds a battery item, and only
			// inputs whose status is false. The first match within 2 units wins.
			PLPawnItem_Battery pawnItemOfType = PLNetworkManager.Instance.LocalPlayer.MyInventory.GetPawnItemOfType<PLPawnItem_Battery>();
			foreach (PLBatteryInput plbatteryInput in PLBatteryInput.All)
			{
				if (pawnItemOfType != null && plbatteryInput != null && !plbatteryInput.CurrentStatus && Vector3.SqrMagnitude(plbatteryInput.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < 4f)
				{
					PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("use <", false) + pawnItemOfType.GetItemName(false) + ">", "", "activate_station");
					if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate_station) && !PLNetworkManager.Instance.IsTyping)
					{
						PLNetworkManager.Instance.LocalPlayer.photonView.RPC("Request_UseBatteryInput", PhotonTargets.MasterClient, new object[]
						{
							plbatteryInput.photonView.viewID
						});
					}
					break;
				}
			}
			// The first neural rewriter within 2 units offers a talent point reset for the local
			// player through the server object.
			foreach (PLNeuralRewriter plneuralRewriter in PLGameStatic.Instance.m_NeuralRewriters)
			{
				if (plneuralRewriter != null && Vector3.SqrMagnitude(plneuralRewriter.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < 4f)
				{
					PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("use <", false) + PLLocalize.Localize("Neural Rewriter", false) + ">", "", "activate_station");
					if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate_station) && !PLNetworkManager.Instance.IsTyping)
					{
						PLServer.Instance.photonView.RPC("ResetTalentPointsOfPlayer", PhotonTargets.MasterClient, new object[]
						{
							PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
						});
					}
					break;
				}
			}
			// The research locker is chosen when its collider is within 2 units. Any class locker
			// within range then replaces it, with the last such locker in list order winning.
			PLPawnInventoryBase plpawnInventoryBase = null;
			if (currentShip != null && currentShip.ResearchLockerCollider != null && Vector3.SqrMagnitude(currentShip.ResearchLockerCollider.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < 4f)
			{
				plpawnInventoryBase = PLServer.Instance.ResearchLockerInventory;
			}
			foreach (PLLocker pllocker in (currentShip != null) ? currentShip.GetLockers() : new PLLocker[0])
			{
				if (pllocker != null && Vector3.SqrMagnitude(pllocker.transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position) < 4f)
				{
					plpawnInventoryBase = PLServer.Instance.ClassInfos[pllocker.ClassID].ClassLockerInventory;
					// The locker is stamped with the current frame number, not a time in seconds.
					pllocker.LastIsCursorOverTime = Time.frameCount;
				}
			}
			if (plpawnInventoryBase != null)
			{
				PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("use <", false) + ((plpawnInventoryBase == PLServer.Instance.ResearchLockerInventory) ? PLLocalize.Localize("Research Locker", false) : plpawnInventoryBase.Name) + ">", "", "activate_station");
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate_station) && !PLNetworkManager.Instance.IsTyping)
				{
					// The button toggles the tab menu's container between the chosen inventory and
					// none.
					PLTabMenu.Instance.TargetContainer = ((PLTabMenu.Instance.TargetContainer == null) ? plpawnInventoryBase : null);
				}
			}
			else
			{
				// Walking out of range of every locker clears the open container.
				PLTabMenu.Instance.TargetContainer = null;
			}
			// The pickup prompt is sent last in this pass, after all station prompts.
			if (text2 != "")
			{
				PLGlobal.Instance.SetBottomInfo("", PLLocalize.Localize("pick up <", false) + text + ">", "", "pickup_item");
				if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.pickup_item) && !PLNetworkManager.Instance.IsTyping)
				{
					PLNetworkManager.Instance.LocalPlayer.photonView.RPC(text2, PhotonTargets.MasterClient, new object[]
					{
						num14
					});
					// The pickup animation is sent to the other clients only, next to the pickup
					// request.
					PLNetworkManager.Instance.MyLocalPawn.photonView.RPC("Anim_Pickup", PhotonTargets.Others, Array.Empty<object>());
				}
			}
		}
		// Same stale rule as the ammo bars: any label not refreshed in the last two frames is
		// destroyed and removed. This runs even when the guard above failed.
		foreach (PLUIInsideWorldUI.TargetUIElement targetUIElement in this.DisplayedTargetUIElements)
		{
			int frameCount = Time.frameCount;
			if (frameCount - targetUIElement.LastProcessedFrame > 2)
			{
				UnityEngine.Object.Destroy(targetUIElement.Root);
			}
		}
		this.DisplayedTargetUIElements.RemoveAll((PLUIInsideWorldUI.TargetUIElement item) => Time.frameCount - item.LastProcessedFrame > 2);
		// The detailed health and armor panel needs a scanner anywhere in the inventory and is
		// hidden while the abyss map is on screen.
		if (PLNetworkManager.Instance.MyLocalPawn != null && this.DoesLocalPlayerHaveDetailedUIAbility() && (PLAbyssShipInfo.Instance == null || !PLAbyssShipInfo.Instance.Map.ShowOnScreen))
		{
			float num8 = 3.4028235E+38f;
			PLUIInsideWorldUI.TargetUIElement targetUIElement2 = null;
			foreach (PLUIInsideWorldUI.TargetUIElement targetUIElement3 in this.DisplayedTargetUIElements)
			{
				// Candidates are combat-target labels refreshed this frame or the last, within 16
				// units. They use the same distance-times-facing score as the dialogue actors.
				if (targetUIElement3 != null && targetUIElement3.Target != null && Time.frameCount - targetUIElement3.LastProcessedFrame < 2)
				{
					float num9 = Vector3.SqrMagnitude(targetUIElement3.Target._transform.position - PLNetworkManager.Instance.MyLocalPawn.transform.position);
					if (num9 < 256f)
					{
						Vector3 forward = PLNetworkManager.Instance.MyLocalPawn.HorizontalMouseLook.transform.forward;
						float d2 = Vector3.Dot(forward, (targetUIElement3.Target._transform.position - PLNetworkManager.Instance.MyLocalPawn._transform.position).normalized);
						float num10 = num9 * (1f - Mathf.Clamp01(d2));
						if (num10 < num8)
						{
							targetUIElement2 = targetUIElement3;
							num8 = num10;
						}
					}
				}
			}
			PLGlobal.SafeGameObjectSetActive(this.DetailedTargetUIGameObject, targetUIElement2 != null);
			if (this.DetailedTargetUIGameObject.activeSelf)
			{
				// The panel copies the chosen label's position, rotation and scale so it overlays
				// that label exactly.
				this.DetailedTargetUIGameObject.transform.position = targetUIElement2.Root.transform.position;
				this.DetailedTargetUIGameObject.transform.rotation = targetUIElement2.Root.transform.rotation;
				this.DetailedTargetUIGameObject.transform.localScale = targetUIElement2.Root.transform.localScale;
				this.DetailedTargetUI_HealthValue.text = targetUIElement2.Target.Health.ToString("0") + "/" + targetUIElement2.Target.MaxHealth.ToString("0");
				this.DetailedTargetUI_ArmorValue.text = targetUIElement2.Target.Armor.ToString("0");
			}
		}
		else
		{
			PLGlobal.SafeGameObjectSetActive(this.DetailedTargetUIGameObject, false);
		}
		// The FB sell panel runs only with a local pawn, a player ship and the sell tool active.
		// The chosen buyer is recomputed from scratch every frame.
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLEncounterManager.Instance.PlayerShip != null && this.DoesLocalPlayerHaveFBSellAbility())
		{
			this.FBSellUI_CurrentTarget = null;
			float num11 = 16f;
			foreach (PLDialogueActorInstance pldialogueActorInstance3 in PLDialogueActorInstance.AllDialogueActorInstances)
			{
				if (pldialogueActorInstance3 != null && pldialogueActorInstance3.WillBuyBiscuits && pldialogueActorInstance3.enabled && pldialogueActorInstance3.gameObject.activeInHierarchy)
				{
					Vector3 vector = pldialogueActorInstance3.transform.position - PLNetworkManager.Instance.MyLocalPawn.transform.position;
					float num12 = Vector3.SqrMagnitude(vector);
					// Buyers must be within 4 units and in front of the camera: a dot product
					// above 0.3 is about 72 degrees off centre.
					if (num12 < num11 && Vector3.Dot(PLCameraSystem.GetCenterEyeAnchor().forward, vector.normalized) > 0.3f)
					{
						num11 = num12;
						this.FBSellUI_CurrentTarget = pldialogueActorInstance3;
					}
				}
			}
			// The last FBSellAttemptsLeft icons get the dimmed outline sprite and the rest the
			// filled sprite. For example, with 3 icons and 1 attempt left, icons 0 and 1 are
			// filled and icon 2 is outlined.
			for (int i = 0; i < this.AttemptIcons.Length; i++)
			{
				if (i >= this.AttemptIcons.Length - (int)PLNetworkManager.Instance.LocalPlayer.FBSellAttemptsLeft)
				{
					this.AttemptIcons[i].sprite = this.FBAttempt_Outline;
					this.AttemptIcons[i].color = Color.red * 0.8f;
				}
				else
				{
					this.AttemptIcons[i].sprite = this.FBAttempt_Fill;
					this.AttemptIcons[i].color = Color.red;
				}
			}
			PLGlobal.SafeGameObjectSetActive(this.FBSellUIGameObject, this.FBSellUI_CurrentTarget != null);
			if (this.FBSellUI_CurrentTarget != null)
			{
				this.FBSellUIGameObject.transform.position = this.FBSellUI_CurrentTarget.transform.position + Vector3.up;
				this.FBSellUIGameObject.transform.rotation = PLCameraSystem.GetCenterEyeAnchor().rotation;
				this.FBSellUIGameObject.transform.localScale = this.FBSellUI_CurrentTarget.transform.localScale;
				// Tooltip priority: no attempts left, then the low-interest notice, then the
				// step-specific text for the hovered button.
				if (PLNetworkManager.Instance.LocalPlayer.FBSellAttemptsLeft == 0)
				{
					this.FBSellUI_Tooltip.text = PLLocalize.Localize("Warp to a new sector to sell more biscuits.", false);
				}
				else if (Time.time * 0.1f % 1f < 0.5f && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().BiscuitsSoldCounter > 300)
				{
					this.FBSellUI_Tooltip.text = PLLocalize.Localize("This sector is not very interested in biscuits right now. Perhaps try again later.", false);
				}
				else
				{
					// StepID 0 offers Hard Sell and Soft Sell, and step 1 offers Sell Crate and
					// Soft Sell. Any other step has no tooltip.
					switch (this.FBSellUI_CurrentTarget.BiscuitBuyerData.StepID)
					{
					case 0:
						this.FBSellUI_Option1Text.text = PLLocalize.Localize("Hard Sell", false);
						this.FBSellUI_Option2Text.text = PLLocalize.Localize("Soft Sell", false);
						switch (this.ButtonIDSelected)
						{
						case 0:
							this.FBSellUI_Tooltip.text = PLLocalize.Localize("Attempt to make a sale of 25 biscuits. Concludes interaction. Less likely to succeed.", false);
							break;
						case 1:
							this.FBSellUI_Tooltip.text = PLLocalize.Localize("Attempt to make a sale based on their level of interest. More likely to succeed.", false);
							break;
						default:
							this.FBSellUI_Tooltip.text = "";
							break;
						}
						break;
					case 1:
						// The Option1 label is rewritten only when crates remain. Without crates,
						// button 1 is hidden further down, so the label is not seen.
						if (PLEncounterManager.Instance.PlayerShip.FBCrateSupply > 0)
						{
							this.FBSellUI_Option1Text.text = PLLocalize.Localize("Sell Crate", false);
						}
						this.FBSellUI_Option2Text.text = PLLocalize.Localize("Soft Sell", false);
						switch (this.ButtonIDSelected)
						{
						case 0:
							if (PLEncounterManager.Instance.PlayerShip.FBCrateSupply > 0)
							{
								this.FBSellUI_Tooltip.text = PLLocalize.Localize("Attempt to sell a crate (100) of biscuits. Concludes interaction.", false);
							}
							else
							{
								this.FBSellUI_Tooltip.text = "";
							}
							break;
						case 1:
							this.FBSellUI_Tooltip.text = PLLocalize.Localize("Attempt to make a sale based on their level of interest. Concludes interaction.", false);
							break;
						default:
							this.FBSellUI_Tooltip.text = "";
							break;
						}
						break;
					default:
						this.FBSellUI_Tooltip.text = "";
						break;
					}
				}
				// The amount bought shows at step 2, more than 3 seconds after the last refusal,
				// while attempts remain.
				if (this.FBSellUI_CurrentTarget.BiscuitBuyerData.StepID == 2 && Time.time - this.FBSellUI_CurrentTarget.BiscuitBuyerData.LastNoSaleTime > 3f && PLNetworkManager.Instance.LocalPlayer.FBSellAttemptsLeft > 0)
				{
					this.FBSellUI_AmtSold.enabled = true;
					this.FBSellUI_AmtSold.text = PLLocalize.Localize("Bought", false) + " " + this.FBSellUI_CurrentTarget.BiscuitBuyerData.BiscuitsBought.ToString() + " " + PLLocalize.Localize("biscuits", false);
				}
				else
				{
					this.FBSellUI_AmtSold.enabled = false;
				}
				if (PLNetworkManager.Instance.LocalPlayer.FBSellAttemptsLeft == 0 && Time.time - this.FBSellUI_CurrentTarget.BiscuitBuyerData.LastNoSaleTime > 3f)
				{
					this.FBSellUI_NotAllowedSale.enabled = true;
					this.FBSellUI_NotAllowedSale.text = PLLocalize.Localize("Too many rejections. Try again later.", false);
				}
				else
				{
					this.FBSellUI_NotAllowedSale.enabled = false;
				}
				// The refusal marker stays up for 2 seconds after LastNoSaleTime. The other
				// elements wait 3 seconds, leaving a short gap before they return.
				PLGlobal.SafeGameObjectSetActive(this.FBSellUI_NoSale.gameObject, Time.time - this.FBSellUI_CurrentTarget.BiscuitBuyerData.LastNoSaleTime < 2f);
				// Buttons show before step 2, once the refusal pause has passed, while attempts
				// remain. In step 1, button 1 also needs at least one crate.
				if (this.FBSellUI_CurrentTarget.BiscuitBuyerData.StepID != 2 && Time.time - this.FBSellUI_CurrentTarget.BiscuitBuyerData.LastNoSaleTime > 3f && PLNetworkManager.Instance.LocalPlayer.FBSellAttemptsLeft > 0)
				{
					PLGlobal.SafeGameObjectSetActive(this.FBSellUI_Option1Btn.gameObject, this.FBSellUI_CurrentTarget.BiscuitBuyerData.StepID != 1 || PLEncounterManager.Instance.PlayerShip.FBCrateSupply > 0);
					PLGlobal.SafeGameObjectSetActive(this.FBSellUI_Option2Btn.gameObject, true);
				}
				else
				{
					PLGlobal.SafeGameObjectSetActive(this.FBSellUI_Option1Btn.gameObject, false);
					PLGlobal.SafeGameObjectSetActive(this.FBSellUI_Option2Btn.gameObject, false);
					// Hiding the buttons also clears the hover selection, so a hover left over
					// from before does not choose the tooltip when they reappear.
					this.ButtonIDSelected = -1;
				}
				if (this.FBSellUI_CurrentTarget.BiscuitBuyerData.StepID == 1 && Time.time - this.FBSellUI_CurrentTarget.BiscuitBuyerData.LastNoSaleTime > 3f && PLNetworkManager.Instance.LocalPlayer.FBSellAttemptsLeft > 0 && this.FBSellUI_Option1Btn.gameObject.activeSelf)
				{
					this.FBSellUI_TopInfo_CratePercent.enabled = true;
					// In step 1 the crate chance is shown as a percentage, clamped to 0–90.
					this.FBSellUI_TopInfo_CratePercent.text = Mathf.Clamp(this.FBSellUI_CurrentTarget.BiscuitBuyerData.GetScaledBiscuitDesireCount(PLNetworkManager.Instance.LocalPlayer), 0, 90).ToString() + "%";
				}
				else
				{
					this.FBSellUI_TopInfo_CratePercent.enabled = false;
				}
				// The sale count floats upward at 90 units per second until it reaches a local y
				// of 90. OnFBSellSuccess drops it back to 0.
				if (this.FBSellUI_LatestSellCountElement.transform.localPosition.y < 90f)
				{
					this.FBSellUI_LatestSellCountElement.transform.localPosition += Vector3.up * 90f * Time.deltaTime;
				}
				if (Time.time - this.FBSellUI_CurrentTarget.BiscuitBuyerData.LastSaleTime < 1f)
				{
					this.FBSellUI_LatestSellCountElement.enabled = true;
					// The count shows for one second after a sale, fading linearly: 0.25 s after
					// the sale its alpha is 0.75.
					this.FBSellUI_LatestSellCountElement.color = PLInGameUI.FromAlpha(this.FBSellUI_LatestSellCountElement.color, 1f - (Time.time - this.FBSellUI_CurrentTarget.BiscuitBuyerData.LastSaleTime));
					return;
				}
				this.FBSellUI_LatestSellCountElement.enabled = false;
				return;
			}
		}
		else
		{
			// Without the sell ability the panel is hidden and the target cleared, which also
			// stops the chat notification in Update.
			PLGlobal.SafeGameObjectSetActive(this.FBSellUIGameObject, false);
			this.FBSellUI_CurrentTarget = null;
		}
	}

	/// <summary>
	/// Hover callbacks for the option buttons: 0 is option 1, 1 is option 2, and -1 is none. They
	/// drive which tooltip the update pass shows.
	/// </summary>
	public void OnButton1HoverOver()
	{
		this.ButtonIDSelected = 0;
	}

	/// <summary>
	/// Clears the selection only if it still points at button 1. If button 2's hover-over fires
	/// before this hover-out, the new selection is kept.
	/// </summary>
	public void OnButton1HoverOut()
	{
		if (this.ButtonIDSelected == 0)
		{
			this.ButtonIDSelected = -1;
		}
	}

	public void OnButton2HoverOver()
	{
		this.ButtonIDSelected = 1;
	}

	/// <summary>
	/// Same guarded reset for button 2.
	/// </summary>
	public void OnButton2HoverOut()
	{
		if (this.ButtonIDSelected == 1)
		{
			this.ButtonIDSelected = -1;
		}
	}

	/// <summary>
	/// Restarts the floating sale count at local y 0 and shows "+" with the buyer's latest sale
	/// count. FBSellUI_CurrentTarget must be set when this is called.
	/// </summary>
	public void OnFBSellSuccess()
	{
		this.FBSellUI_LatestSellCountElement.transform.localPosition = new UnityEngine.Vector3(this.FBSellUI_LatestSellCountElement.transform.localPosition.x, 0f, this.FBSellUI_LatestSellCountElement.transform.localPosition.z);
		this.FBSellUI_LatestSellCountElement.text = "+" + this.FBSellUI_CurrentTarget.BiscuitBuyerData.LatestSaleCount.ToString();
	}

	public void OnFBSellFailure()
	{
		PLMusic.PostEvent("play_sx_player_item_biscuit_sell_fail", base.gameObject);
	}

	/// <summary>
	/// Picks the action by comparing the button's label with the localized strings the update pass
	/// wrote, so the label is the state that decides Hard Sell or Sell Crate. Any other label does
	/// nothing.
	/// </summary>
	public void FBSellUI_Option1Clicked()
	{
		if (this.FBSellUI_CurrentTarget == null)
		{
			return;
		}
		if (this.FBSellUI_Option1Text.text == PLLocalize.Localize("Hard Sell", false))
		{
			this.FBSellUI_CurrentTarget.BiscuitBuyerData.HardSell(this, PLNetworkManager.Instance.LocalPlayer);
			PLMusic.PostEvent("play_sx_player_item_biscuit_sell_success", base.gameObject);
			return;
		}
		if (this.FBSellUI_Option1Text.text == PLLocalize.Localize("Sell Crate", false))
		{
			this.FBSellUI_CurrentTarget.BiscuitBuyerData.SellCrate(this, PLNetworkManager.Instance.LocalPlayer);
			PLMusic.PostEvent("play_sx_player_item_biscuit_crate_sell_success", base.gameObject);
		}
	}

	/// <summary>
	/// Runs Soft Sell only when option 2 shows the localized Soft Sell text. It uses the current
	/// target without checking for null.
	/// </summary>
	public void FBSellUI_Option2Clicked()
	{
		if (this.FBSellUI_Option2Text.text == PLLocalize.Localize("Soft Sell", false))
		{
			this.FBSellUI_CurrentTarget.BiscuitBuyerData.SoftSell(this, PLNetworkManager.Instance.LocalPlayer);
			PLMusic.PostEvent("play_sx_player_item_biscuit_sell_success", base.gameObject);
		}
	}

	/// <summary>
	/// True when any inventory item, active or not, is a scanner; false when there is no local
	/// player or inventory.
	/// </summary>
	private bool DoesLocalPlayerHaveDetailedUIAbility()
	{
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.MyInventory != null)
		{
			using (IEnumerator<PLPawnItem> enumerator = PLNetworkManager.Instance.LocalPlayer.MyInventory.AllItems.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLPawnItem plpawnItem = enumerator.Current;
					if (plpawnItem != null && plpawnItem.PawnItemType == EPawnItemType.E_SCANNER)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True only for a local player with FactionID 3 whose active item is the FB sell tool.
	/// </summary>
	private bool DoesLocalPlayerHaveFBSellAbility()
	{
		return PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.FactionID == 3 && PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem != null && PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem.PawnItemType == EPawnItemType.E_FB_SELL_TOOL;
	}

	/// <summary>
	/// base.Start runs first. The option label Texts are then cached from the buttons' children,
	/// since the update pass and click handlers read them directly. The canvas renders with the
	/// first local pawn camera.
	/// </summary>
	public override void Start()
	{
		base.Start();
		this.FBSellUI_Option1Text = this.FBSellUI_Option1Btn.GetComponentInChildren<Text>();
		this.FBSellUI_Option2Text = this.FBSellUI_Option2Btn.GetComponentInChildren<Text>();
		if (this.MyCanvas != null)
		{
			this.MyCanvas.worldCamera = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0];
		}
	}

	/// <summary>
	/// Each frame the canvas x scale sign follows the local reflection flip, and the menu is
	/// activated when the normal first-person view is up with no overlay open. Visuals then gates
	/// the HUD pass, followed by a throttled chat notice.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		// Only the sign changes; the size is kept. For example, an x scale of 0.01 becomes -0.01
		// while the flip is active, and stays -0.01 on later frames because the absolute value is
		// taken first.
		float num = Mathf.Abs(this.MyCanvas.transform.localScale.x) * Mathf.Sign((PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal) ? -1f : 1f);
		this.MyCanvas.transform.localScale = new UnityEngine.Vector3(num, this.MyCanvas.transform.localScale.y, this.MyCanvas.transform.localScale.z);
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLCameraSystem.Instance != null && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && PLServer.Instance != null && !PLServer.Instance.PlayerShipIsDestroyed && !PLTabMenu.Instance.TabMenuActive && !PLInGameUI.Instance.UIIsHidden && !PLStarmap.Instance.IsActive && (PLAbyssShipInfo.Instance == null || !PLAbyssShipInfo.Instance.Map.ShowOnScreen))
		{
			base.Activate();
		}
		if (this.Visuals.activeSelf)
		{
			this.UpdateTargetUIElements();
			this.UpdateAmmoRefillUIElements();
			// While a sell target is selected, the master client is told about the chat at most
			// once per second. This happens only for actors that have a PhotonView and either a
			// PLWanderer or a PLPatrolPawnBehavior.
			if (PLNetworkManager.Instance.MyLocalPawn != null && this.DoesLocalPlayerHaveFBSellAbility() && this.FBSellUI_CurrentTarget != null && Time.time - this.LastClientNotifiedMasterClientOfDialogue > 1f)
			{
				this.LastClientNotifiedMasterClientOfDialogue = Time.time;
				PhotonView component = this.FBSellUI_CurrentTarget.GetComponent<PhotonView>();
				if (component != null)
				{
					PLWanderer component2 = this.FBSellUI_CurrentTarget.GetComponent<PLWanderer>();
					PLPatrolPawnBehavior component3 = this.FBSellUI_CurrentTarget.GetComponent<PLPatrolPawnBehavior>();
					if (component2 != null || component3 != null)
					{
						component.RPC("InformMasterClientOfChat", PhotonTargets.MasterClient, Array.Empty<object>());
					}
				}
			}
		}
	}

	/// <summary>
	/// Template for combat and dialogue labels; its direct children are found by name in
	/// CreateUIElementForTransform.
	/// </summary>
	public GameObject TargetUIPrefab;

	/// <summary>
	/// Template for ammo refill bars; it needs direct children named Text and Fill.
	/// </summary>
	public GameObject AmmoRefillUIPrefab;

	/// <summary>
	/// Canvas whose x scale sign follows the reflection flip and whose world camera is set in
	/// Start.
	/// </summary>
	public Canvas MyCanvas;

	/// <summary>
	/// The sprites mark each attempt icon as filled or outlined.
	/// </summary>
	public Sprite FBAttempt_Fill;

	public Sprite FBAttempt_Outline;

	/// <summary>
	/// Single shared panel, moved onto whichever label is chosen each frame.
	/// </summary>
	public GameObject DetailedTargetUIGameObject;

	public Text DetailedTargetUI_ArmorValue;

	public Text DetailedTargetUI_HealthValue;

	public GameObject FBSellUIGameObject;

	public Button FBSellUI_Option1Btn;

	public Button FBSellUI_Option2Btn;

	public Text FBSellUI_TopInfo_CratePercent;

	public Text FBSellUI_AmtSold;

	public Text FBSellUI_NotAllowedSale;

	public Text FBSellUI_NoSale;

	public Text FBSellUI_Tooltip;

	/// <summary>
	/// Floating "+N" sale counter, reset by OnFBSellSuccess and raised and faded by the update
	/// pass.
	/// </summary>
	public Text FBSellUI_LatestSellCountElement;

	/// <summary>
	/// The count of icons sets how many attempts can be shown; the last FBSellAttemptsLeft icons
	/// are outlined.
	/// </summary>
	public Image[] AttemptIcons;

	/// <summary>
	/// Cached in Start from the option buttons; the click handlers dispatch on their text.
	/// </summary>
	private Text FBSellUI_Option1Text;

	private Text FBSellUI_Option2Text;

	/// <summary>
	/// The buyer shown in the sell panel. It is chosen each frame and is null when none qualifies
	/// or the ability is missing.
	/// </summary>
	public PLDialogueActorInstance FBSellUI_CurrentTarget;

	/// <summary>
	/// Time of the last chat notice, used to send at most one per second.
	/// </summary>
	private float LastClientNotifiedMasterClientOfDialogue;

	/// <summary>
	/// Live labels. Entries are added on creation and removed more than two frames after their last
	/// refresh.
	/// </summary>
	private List<PLUIInsideWorldUI.TargetUIElement> DisplayedTargetUIElements = new List<PLUIInsideWorldUI.TargetUIElement>();

	private List<PLUIInsideWorldUI.AmmoRefillUIElement> DisplayedAmmoRefillUIElements = new List<PLUIInsideWorldUI.AmmoRefillUIElement>();

	/// <summary>
	/// Hovered option: -1 none, 0 option 1, 1 option 2.
	/// </summary>
	public int ButtonIDSelected = -1;

	/// <summary>
	/// Per-label state. Target is null for name-only labels, TargetTransform is the lookup key, and
	/// LastDisplayedCombatTargetName holds the target whose name was last written into Label.
	/// </summary>
	public class TargetUIElement
	{
		public PLCombatTarget Target;

		public Transform TargetTransform;

		public GameObject Root;

		public Text Label;

		public Shadow LabelShadow;

		public Image LabelBG;

		public Text DamageLabel;

		public Image HP;

		public RectTransform HP_RT;

		public Image HPBG;

		public RectTransform HPBG_RT;

		public Image HPSlow;

		public RectTransform HPSlow_RT;

		public Image VoiceChat;

		/// <summary>
		/// Frame number of the last refresh, compared against Time.frameCount for stale cleanup.
		/// </summary>
		public int LastProcessedFrame;

		public PLCombatTarget LastDisplayedCombatTargetName;
	}

	/// <summary>
	/// Per-bar state for one ammo refill. AmmoRefill is the lookup key, and LastProcessedFrame
	/// drives the same two-frame cleanup.
	/// </summary>
	public class AmmoRefillUIElement
	{
		public PLAmmoRefill AmmoRefill;

		public GameObject Root;

		public Text Label;

		public Image AmmoValueBar;

		public int LastProcessedFrame;
	}
}
