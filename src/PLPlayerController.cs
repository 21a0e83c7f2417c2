/*
 * Drives the local player's pawn each frame. HandleMovement refills jetpack fuel, handles the
 * cloak, regenerates or drains stamina, reads movement and jet-boot input, and moves the
 * CharacterController; it also sets animation values. Pawns that aren't local fall back to the
 * base movement with Range set to 0.7. IsSprinting is checked both when stamina regenerates and
 * when it drains. The captain's-chair update runs at the end of HandleMovement and again in
 * LateCameraChildTransformUpdate. Flashlight toggles are applied locally and sent to the other
 * clients by Photon RPC.
 */
using System;
using UnityEngine;

public class PLPlayerController : PLController
{
	protected override void Start()
	{
		base.Start();
		IsPlayer = true;
	}

	/// <summary>
	/// Runs on the receiving clients for ToggleFlashlight's RPC: it plays the matching sound, then
	/// hands over to the base handler.
	/// </summary>
	[PunRPC]
	public override void SetFlashlightStatus(bool enabled)
	{
		if (enabled)
		{
			PLMusic.PostEvent("play_player_item_flashlight_on", base.gameObject);
		}
		else
		{
			PLMusic.PostEvent("play_player_item_flashlight_off", base.gameObject);
		}
		base.SetFlashlightStatus(enabled);
	}

	/// <summary>
	/// Starting at float.MinValue makes the 1.5-second sprint cooldown pass from the first frame.
	/// </summary>
	private float LastStaminaUnavailableTime = float.MinValue;

	private float LastActiveMovementTime = 0;

	private float SmoothJetbootAlpha = 0;

	private float LastJetpackActivateTime = 0;

	private bool cachedSittingInCaptainsChairForSFX;

	private bool sprint_ToggleState;
	/// <summary>
	/// Records the frame in which the toggle button was last read. IsSprinting can run twice in one
	/// frame, and reading the button twice could flip the toggle back.
	/// </summary>
	private long sprint_ToggleStateInputQueriedFrame;

	/// <summary>
	/// Only the local, non-typing pawn reads input here; every other case uses the base rule.
	/// </summary>
	protected override bool IsSprinting()
	{
		if (PLNetworkManager.Instance != null && !PLNetworkManager.Instance.IsTyping && MyPawn == PLNetworkManager.Instance.MyLocalPawn) {
			bool hasSprintUpgrade = false;
			if (MyPawn.GetPlayer() != null)
				hasSprintUpgrade = MyPawn.GetPlayer().Talents[37] > 0;
				
			bool test;
			// The option is stored as a string and compared with bool.TrueString.
			if (PLXMLOptionsIO.Instance.CurrentOptions != null && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("Sprint_UseToggle") == bool.TrueString) {
				if (Time.frameCount - sprint_ToggleStateInputQueriedFrame > 0L) {
					sprint_ToggleStateInputQueriedFrame = Time.frameCount;
					if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.SprintButton))
						sprint_ToggleState = !sprint_ToggleState;
				}
				test = sprint_ToggleState;
			}
			else
				test = PLInput.Instance.GetButton(PLInputBase.EInputActionName.SprintButton);
			// Sprinting needs a living pawn, the input, more than 1.5 s since stamina last ran
			// out, and either no encumbrance or the Talents[37] upgrade.
			bool returnValue = !MyPawn.IsDead
				&& test
				&& Time.time - LastStaminaUnavailableTime > 1.5f
				&& (hasSprintUpgrade || !IsEncumbered());
			// A failed check clears the toggle, so the player must press again.
			if (!returnValue)
				sprint_ToggleState = false;

			return returnValue;
		}
		else
			return base.IsSprinting();
	}

	protected override void HandleFlashlight()
	{
		// Only the local pawn reacts, and only when the player isn't typing.
		if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.Flashlight) && MyPawn == PLNetworkManager.Instance.MyLocalPawn && !PLNetworkManager.Instance.IsTyping)
		{
			ToggleFlashlight();
		}
	}

	public void ToggleFlashlight()
	{
		MyPawn.Flashlight.enabled = !MyPawn.Flashlight.enabled;
		if (MyPawn.Flashlight.enabled)
		{
			PLMusic.PostEvent("play_player_item_flashlight_on", base.gameObject);
		}
		else
		{
			PLMusic.PostEvent("play_player_item_flashlight_off", base.gameObject);
		}
		// The state is applied and the sound played locally above, so the RPC is sent only to
		// others.
		photonView.RPC("SetFlashlightStatus", PhotonTargets.Others, MyPawn.Flashlight.enabled);
	}

	/// <summary>
	/// Gives the angle from a to b about axis n, mapped into [0,360). Example: -90 becomes 270.
	/// </summary>
	private float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 n)
	{
		float angle = Vector3.Angle(a, b);
		float sign = Mathf.Sign(Vector3.Dot(n, Vector3.Cross(a, b)));
		float signed_angle = angle * sign;
		return (signed_angle + 360) % 360;
	}

	protected override void HandleMovement()
	{
		MyPawn.ShowJetpackVisuals = false;
		// Fuel refills only when more than 0.5 s has passed since a teleport and since the last
		// jetpack activation.
		if (MyPawn != null && MyPawn.GetPlayer() != null && MyPawn.TimeSinceLastTeleport() > 0.5f && Time.time - LastJetpackActivateTime > 0.5f)
		{
			if (MyPawn.LastHeight < 0.5f || MyPawn.MyCharacterController.isGrounded)
			{
				// Example: with Talents[24] = 2 the rate is 0.25 × 1.5 = 0.375 per second. It is
				// clamped to [0,1] further down the local path.
				JetpackFuel += Time.deltaTime * 0.25f * (1f + ((int)MyPawn.GetPlayer().Talents[24] * 0.25f));
				SmoothJetbootAlpha = 0;
			}
		}
		if (MyPawn != null && MyPawn.GetPlayer() != null && MyPawn.GetPlayer().GetPlayerID() == PLNetworkManager.Instance.LocalPlayerID)
		{
			// Cloaking has a 120-second cooldown from LastCloakedActivatedTime.
			if ((int)MyPawn.GetPlayer().RaceID == 1 && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && !PLTabMenu.Instance.TabMenuActive && PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.ReflectionCloak) && !MyPawn.Cloaked && Time.time - LastCloakedActivatedTime > 120f && PLServer.Instance != null)
			{
				MyPawn.AttemptToCloak();
			}
			if (Time.time - LastSprintTime > 0.1f)
			{
				if (!IsSprinting() || PLCameraSystem.Instance.GetModeString() != "LocalPawn")
				{
					// Each STAMINA status effect adds its own share. Example: one effect of
					// strength 0.5 raises regeneration from 0.22 to 0.33 per second.
					Stamina += Time.deltaTime * 0.22f;
					foreach (PawnStatusEffect effect in MyPawn.MyStatusEffects)
					{
						if (effect != null)
						{
							if (effect.Type == EPawnStatusEffectType.STAMINA)
							{
								Stamina += Time.deltaTime * 0.22f * effect.Strength;
							}
						}
					}
					Stamina = Mathf.Clamp(Stamina, 0f, 1f);
					if (MyPawn.SprintSPXEventName_CurrentlyPlaying != "")
					{
						// Stopping the sprint sound here uses the event name saved when it
						// started.
						PLMusic.PostEvent("stop_" + MyPawn.SprintSPXEventName_CurrentlyPlaying, MyPawn.gameObject);
						MyPawn.SprintSPXEventName_CurrentlyPlaying = "";
					}
				}
			}
			if (Stamina <= 0.01f)
			{
				// This is refreshed every frame while stamina is at or below 0.01. Sprinting stays
				// blocked until 1.5 s after stamina rises above that level.
				LastStaminaUnavailableTime = Time.time;
			}
			if (!MyPawn.GetPlayer().IsSittingInCaptainsChair() && MyPawn.MyPlayer.CurrentlyInLiarsDiceGame == null)
			{
				bool MovementInput = false;
				Vector3 velocity = Vector3.zero;
				float modifiedSpeed = 0;
				if (!PLTabMenu.Instance.Starmap.IsActive)
				{
					if (PLCameraSystem.Instance != null && PLCameraSystem.Instance.GetModeString() == "LocalPawn")
					{
						if (PLAbyssShipInfo.Instance == null || PLAbyssShipInfo.Instance.Map == null || !PLAbyssShipInfo.Instance.Map.ShowOnScreen)
						{
							// Input is read only when the starmap and abyss map are closed and the
							// camera is in LocalPawn mode.
							velocity = new Vector3(PLInput.GetVirtualAxis(PLInputBase.EInputActionName.RightMove, PLInputBase.EInputActionName.LeftMove, PLInputBase.EInputActionName.STRAFE_AXIS), 0f, PLInput.GetVirtualAxis(PLInputBase.EInputActionName.UpMove, PLInputBase.EInputActionName.DownMove, PLInputBase.EInputActionName.FORWARD_AXIS));
						}
					}
				}
				bool jetbootTap = PLInput.Instance.GetButton(PLInputBase.EInputActionName.JetTap);
				bool jetbootHold = PLInput.Instance.GetButton(PLInputBase.EInputActionName.JetHold);
				jetbootTap = jetbootTap && !PLNetworkManager.Instance.IsTyping && PLCameraSystem.Instance.GetModeString() == "LocalPawn";
				jetbootHold = jetbootHold && !PLNetworkManager.Instance.IsTyping && PLCameraSystem.Instance.GetModeString() == "LocalPawn";
				if ((!MyPawn.IsDead && (jetbootHold || jetbootTap)))
				{
					// This block runs once per press, because JetpackEnabled stays true while a
					// button is held.
					if (!JetpackEnabled && (Time.time - MyPawn.LastJetpackDisabledTime) > 0.5f)
					{
						// A tap fires at once. A hold fires only if it comes within 0.5 s of the
						// previous press, which is a double press.
						if ((Time.time - JetpackEnabledTime) < 0.5f || jetbootTap)
						{
							if (JetpackFuel > 0.02f)
							{
								JetpackActive = true;
								LastJetpackActivateTime = Time.time;
								JetpackFuel -= 0.02f;
								yVel += 8f;
								// The clamp wipes out any fall faster than 8. Example: a yVel of
								// -20 becomes -12, then 0.
								yVel = Mathf.Clamp(yVel, 0f, float.MaxValue);
							}
						}
						JetpackEnabledTime = Time.time;
						JetpackEnabled = true;
					}
				}
				else
				{
					JetpackActive = false;
					JetpackEnabled = false;
					SmoothJetbootAlpha = 0;
				}
				Quaternion camRot = MyPawn.PawnCamera.rotation;
				if (PLSteamVR_AllPlatforms.XRSettingsenabled)
				{
					camRot = PLCameraSystem.GetCenterEyeAnchor().rotation;
				}
				// Keeping only the yaw stops the camera's pitch from tilting the movement
				// direction.
				camRot = Quaternion.Euler(0f, camRot.eulerAngles.y, 0f);
				JetpackFuel = Mathf.Clamp(JetpackFuel, 0f, 1f);
				
				Vector3 pawnPositionDelta = Vector3.zero;
				Vector3 movementDelta = Vector3.zero;
				
				Vector3 movementVector = velocity;
				
				// With no input, the up vector is used. Rotated by yaw and projected onto the
				// ground plane it becomes zero, so the jet-boot drift adds nothing.
				if (movementVector == Vector3.zero)
					movementVector = Vector3.up;
					
				movementVector.Normalize();
				
				Vector3 fwd = camRot * movementVector;
				movementDelta = Vector3.ProjectOnPlane(fwd.normalized, Vector3.up) * LerpedPawnSpeed * PawnSpeedModifier;

				// LerpedPawnSpeed and SmoothJetbootAlpha still hold last frame's values here; both
				// are set later in the method.
				pawnPositionDelta += movementDelta * SmoothJetbootAlpha;
				
				// Input below 0.25 magnitude is treated as none.
				if (velocity.magnitude > 0.25f && !PLNetworkManager.Instance.IsTyping && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && !PLInput.Instance.GetButton(PLInputBase.EInputActionName.HoldPosition) && !MyPawn.IsDead)
				{
					float velMagnitude = velocity.magnitude;
					velocity /= velMagnitude;
					velMagnitude = Mathf.Min(1f, velMagnitude);
					// Squaring softens partial input. Example: 0.5 becomes 0.25. Velocity and the
					// wobble both scale by this factor and are normalized later, so it changes
					// animation values, not travel speed.
					velMagnitude *= velMagnitude;
					velocity *= velMagnitude;
					modifiedSpeed = PawnSpeed;

					Vector3 bac = MyPawn.GetPlayer().BAC * new Vector3(Mathf.Sin(Time.time * 0.2f), 0f, Mathf.Cos(Time.time * 0.04f)) * velMagnitude * 0.25f;
					
					float pawnSpeedForward = LerpedPawnSpeed;
					{
						if (velocity.z < 0.0f)
							pawnSpeedForward = Mathf.Clamp(DefaultPawnSpeed, 0f, PawnSpeed);
					}

					if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
						velocity.x = -velocity.x;
					
					Quaternion dir = camRot;
					Vector3 speedVector = new Vector3(PawnSpeed, 0, pawnSpeedForward);
					
					fwd = velocity + bac;
					// Strafe runs at PawnSpeed and forward at pawnSpeedForward. Right after an
					// idle frame, forward speed is still 0.1 for one frame.
					Vector3 finalDelta = dir * Vector3.Scale(speedVector, fwd.normalized);

					MyPawn.HasBeenMovedInThePast = true;
					
					fwd = velocity + bac;
					fwd.normalized.Scale(new Vector3(DefaultPawnSpeed, DefaultPawnSpeed, LerpedPawnSpeed));
					pawnPositionDelta += finalDelta * PawnSpeedModifier;
					LastActiveMovementTime = Time.time;
					MovementInput = true;
				}
				else
				{
					modifiedSpeed = 0.1f;
				}
				
				if (MovementInput)
				{
					if (IsSprinting())
					{
						float staminaModifier = 1f;
						if ((int)MyPawn.GetPlayer().RaceID == 0)
						{
							staminaModifier = 0.5f;
						}
						// Example: Talents[22] = 1 with RaceID 0 gives 0.125 × 0.8 × 0.5 = 0.05
						// per second.
						Stamina -= Time.deltaTime * 0.125f * (1f - ((int)MyPawn.GetPlayer().Talents[22] * 0.2f)) * staminaModifier;
						Stamina = Mathf.Clamp(Stamina, 0f, 1f);
            
						// The sprint sound starts only once and is skipped for RaceID 2; the
						// stored name lets regeneration stop it later.
						if (MyPawn.SprintSPXEventName_CurrentlyPlaying == "" && (int)MyPawn.GetPlayer().RaceID != 2)
						{
							if (MyPawn.GetPlayer().Gender_IsMale)
							{
								MyPawn.SprintSPXEventName_CurrentlyPlaying = "sx_player_emote_run";
								PLMusic.PostEvent("play_sx_player_emote_run", MyPawn.gameObject);
							}
							else
							{
								MyPawn.SprintSPXEventName_CurrentlyPlaying = "sx_player_emote_run_f";
								PLMusic.PostEvent("play_sx_player_emote_run_f", MyPawn.gameObject);
							}
						}
					}
				}
				else
				{
					sprint_ToggleState = false;
				}

				pawnPositionDelta += new Vector3(0f, yVel, 0f);
            
				if (MyPawn.MyCharacterController.enabled)
				{
					// Within 1 s of a no-movement request, or while stunned, SimpleMove(zero)
					// applies only gravity.
					if (Time.time - LastNoMovementRequestTime < 1f || MyPawn.IsStunned())
					{
						MyPawn.MyCharacterController.SimpleMove(Vector3.zero);
					}
					else
					{
						MyPawn.MyCharacterController.Move(pawnPositionDelta * Time.deltaTime * MyPawn.GetSlowedMovementMultiplier());
					}
				}
				
				// Assigned directly, not blended: PawnSpeed while moving and 0.1 while idle.
				LerpedPawnSpeed = modifiedSpeed;
				if (!PLNetworkManager.Instance.IsTyping)
				{
					// The blend rate is 5 per second. Typing fades the animation speed toward
					// zero.
					LerpedSpeed = Mathf.Lerp(LerpedSpeed, velocity.z * LerpedPawnSpeed, Time.deltaTime * 5f);
					MyAnimDir = velocity.x * LerpedPawnSpeed;
				}
				else
				{
					LerpedSpeed = Mathf.Lerp(LerpedSpeed, 0f, Time.deltaTime * 5f);
					MyAnimDir = 0f;
				}
				MyAnimSpeed = LerpedSpeed;
			}
		}
		else
		{
			Range = 0.7f;
			base.HandleMovement();
		}
		
		if (JetpackActive)
		{
			// Thrust per frame is limited by the remaining fuel. Example: at dt 0.02 the factor is
			// 0.012, adding 0.66 yVel for 0.012 fuel, or with an exosuit 0.42 yVel for 0.0144
			// fuel.
			float speedFactor = Mathf.Min(JetpackFuel, Time.deltaTime * 0.6f);
			if (speedFactor > 0 && Time.time - MyPawn.LastJetpackDisabledTime > 0.5f)
			{
				if (MyPawn.GetExosuitIsActive())
				{
					yVel += speedFactor * 35f;
					JetpackFuel -= speedFactor * 1.2f;
					SmoothJetbootAlpha = 1;
				}
				else
				{
					yVel += speedFactor * 55f;
					JetpackFuel -= speedFactor * 1f;
					SmoothJetbootAlpha = 1;
				}
				// The visuals stay on only in frames with thrust, because the flag is reset at the
				// start of the method.
				MyPawn.ShowJetpackVisuals = true;
			}
			else
			{
				SmoothJetbootAlpha = 0;
			}
		}
		
		UpdateCaptainsChair();
	}

	private void UpdateCaptainsChair()
	{
		PLShipInfo sinfo = MyPawn.CurrentShip;
		// The academy ship, when present, replaces the pawn's current ship.
		if (PLAcademy.Instance != null)
		{
			sinfo = PLAcademy.Instance.Ship;
		}
		if (MyPawn != null && MyPawn.GetPlayer() != null && MyPawn.GetPlayer().IsSittingInCaptainsChair() && sinfo != null)
		{
			PLCaptainsChair chair = (PLCaptainsChair)sinfo.MyStats.GetShipComponent<PLCaptainsChair>(ESlotType.E_COMP_CAPTAINS_CHAIR, false);
			if (chair != null && chair.MyInstance != null && chair.MyInstance.MalePawnPivot != null)
			{
				// The flag makes the sit sound play once per sitting. The stand-up sound plays
				// only from the last branch.
				if (!cachedSittingInCaptainsChairForSFX)
				{
					cachedSittingInCaptainsChairForSFX = true;
					PLMusic.PostEvent("play_sx_ship_generic_internal_chair_sit", MyPawn.gameObject);
				}
				MyPawn.transform.position = chair.MyInstance.MalePawnPivot.position;
				// The chair's rotating part follows the pawn's horizontal look.
				chair.MyInstance.Rot.transform.rotation = MyPawn.HorizontalMouseLook.transform.rotation;
			}
			else
			{
				cachedSittingInCaptainsChairForSFX = false;
			}
		}
		else if (MyPawn != null && MyPawn.GetPlayer() != null && PLLCChair.Instance != null && PLLCChair.Instance.PlayerIDInChair == MyPawn.GetPlayer().GetPlayerID())
		{
			MyPawn.transform.position = PLLCChair.Instance.transform.TransformPoint(PLLCChair.Instance.Offset_RootAnimPos);
			// In this seat, pitch is fixed at 35 and yaw matches the chair's own yaw.
			MyPawn.VerticalMouseLook.RotationY = 35f;
			MyPawn.HorizontalMouseLook.RotationX = PLLCChair.Instance.transform.rotation.eulerAngles.y;
		}
		else if (cachedSittingInCaptainsChairForSFX)
		{
			PLMusic.PostEvent("play_sx_ship_generic_internal_chair_standup", MyPawn.gameObject);
			cachedSittingInCaptainsChairForSFX = false;
		}
		if (sinfo != null && sinfo.ShipTypeID == EShipType.E_ACADEMY)
		{
			PLCaptainsChair chair = (PLCaptainsChair)sinfo.MyStats.GetShipComponent<PLCaptainsChair>(ESlotType.E_COMP_CAPTAINS_CHAIR, false);
			if (chair != null && chair.MyInstance != null)
			{
				// The root's layer is checked, so the children are re-layered only once.
				if (chair.MyInstance.gameObject.layer != 10)
				{
					chair.MyInstance.gameObject.layer = 10;
					foreach (Renderer renderer in chair.MyInstance.GetComponentsInChildren<Renderer>())
					{
						renderer.gameObject.layer = 10;
					}
				}
			}
		}
	}

	public override void LateCameraChildTransformUpdate()
	{
		base.LateCameraChildTransformUpdate();
		// The seat placement is applied again after the base camera-child update.
		UpdateCaptainsChair();
	}
}
