/*
 * Runs a two-switch cloaking panel. Switch one primes the ship's cloaking system, and switch two
 * cancels priming or activates cloaking. Start must run before Update, because it makes
 * per-renderer material copies and caches the colliders, clip names, particle emission modules and
 * the owning ship. In Update, a local click calls PullSwitchOne or PullSwitchTwo, which send RPCs
 * on the ship's photonView to all clients. The *All methods animate a switch, play the lever sound
 * and change the ship's cloaking state under their own timing and progress checks. Update also
 * tints the lights, coral, gate and particles to match the cloaking state, and pulses each
 * switch's glow while it is hovered.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PLCloakingSystemPanel : MonoBehaviour
{
	private void Start()
	{
		// Each collider comes from a child of its switch animation; if either is missing, Update
		// logs an error and does nothing every frame.
		this.Switch1Collider = this.Switch1Animation.GetComponentInChildren<BoxCollider>();
		this.Switch2Collider = this.Switch2Animation.GetComponentInChildren<BoxCollider>();
		Renderer component = this.Switch1Collider.GetComponent<Renderer>();
		Renderer component2 = this.Switch2Collider.GetComponent<Renderer>();
		if (component != null)
		{
			// Reading Renderer.material gives this renderer its own material instance, so later
			// emission changes affect only this switch.
			this.SwitchOneMaterial = component.material;
			component.material = this.SwitchOneMaterial;
			// The starting emission is kept as the base that the hover glow scales.
			this.SwitchOneMaterial_EmissionColorDefault = this.SwitchOneMaterial.GetColor("_EmissionColor");
			this.SwitchOneMaterial_EmissionColorTarget = this.SwitchOneMaterial_EmissionColorDefault;
		}
		if (component2 != null)
		{
			this.SwitchTwoMaterial = component2.material;
			component2.material = this.SwitchTwoMaterial;
			this.SwitchTwoMaterial_EmissionColorDefault = this.SwitchTwoMaterial.GetColor("_EmissionColor");
			this.SwitchTwoMaterial_EmissionColorTarget = this.SwitchTwoMaterial_EmissionColorDefault;
		}
		// Switches are played by clip name, so the clip assigned to each Animation decides what
		// plays.
		this.Switch1_AnimationName = this.Switch1Animation.clip.name;
		this.Switch2_AnimationName = this.Switch2Animation.clip.name;
		// Particle EmissionModule structs act on their system, so toggling enabled on these cached
		// copies turns the real emission on and off.
		this.GatePSEmm = this.GatePS.emission;
		this.CenterPSEmm = this.CenterPS.emission;
		// The ship comes from a parent PLShipInfo, or else from a parent PLShipConnection's
		// MyShip.
		this.MyShipInfo = base.GetComponentInParent<PLShipInfo>();
		if (this.MyShipInfo == null)
		{
			PLShipConnection componentInParent = base.GetComponentInParent<PLShipConnection>();
			if (componentInParent != null)
			{
				this.MyShipInfo = componentInParent.MyShip;
			}
		}
		if (this.CloakingLights != null)
		{
			this.CloakingLightsMat = this.CloakingLights.material;
			this.CloakingLights.material = this.CloakingLightsMat;
		}
		if (this.CoralRenderer != null)
		{
			this.CoralRendererMat = this.CoralRenderer.material;
			this.CoralRenderer.material = this.CoralRendererMat;
		}
	}

	public PLShipInfo GetMyShip()
	{
		return this.MyShipInfo;
	}

	public void PullSwitchOne(int playerID)
	{
		if (this.MyShipInfo != null)
		{
			this.MyShipInfo.photonView.RPC("CloakingSystemPanel_PullSwitchOne", PhotonTargets.All, new object[]
			{
				playerID
			});
		}
		// Only the pulling client records the priming time, which feeds the 2 s check in
		// PullSwitchOneAll.
		if (playerID == (int)PLNetworkManager.Instance.LocalPlayerID)
		{
			this.MyShipInfo.LastCloakingSystemPriming_LocalTime = Time.time;
		}
	}

	public void PullSwitchTwo(int playerID)
	{
		// Switch two cancels while priming is at 0.8 or less (for example 0.5). Above 0.8 it takes
		// the activate path, but PullSwitchTwoAll activates only at 0.98 or more, so 0.9 just
		// animates.
		if (this.MyShipInfo.GetIsCloakingSystemBeingPrimed() && this.MyShipInfo.CloakingSystemPrimeAmt <= 0.8f)
		{
			if (this.MyShipInfo != null)
			{
				this.MyShipInfo.photonView.RPC("CloakingSystemPanel_PullSwitchTwo_CancelPriming", PhotonTargets.All, new object[]
				{
					playerID
				});
			}
		}
		else if (this.MyShipInfo != null)
		{
			this.MyShipInfo.photonView.RPC("CloakingSystemPanel_PullSwitchTwo", PhotonTargets.All, new object[]
			{
				playerID
			});
		}
		// The local activation stamp feeds the 2 s check in PullSwitchTwoAll.
		if (playerID == (int)PLNetworkManager.Instance.LocalPlayerID)
		{
			this.MyShipInfo.LastCloakingSystemActivated_LocalTime = Time.time;
		}
	}

	public void PullSwitchOneAll()
	{
		this.Switch1Animation.Play(this.Switch1_AnimationName);
		PLMusic.PostEvent("play_ship_generic_internal_lever_pull", base.gameObject);
		// Priming starts only when the system is neither active nor priming, and the last local
		// prime is more than 2 s old.
		if (!this.MyShipInfo.GetIsCloakingSystemActive() && !this.MyShipInfo.GetIsCloakingSystemBeingPrimed() && Time.time - this.MyShipInfo.LastCloakingSystemPriming_LocalTime > 2f)
		{
			this.MyShipInfo.PrimeCloakingSystem();
		}
	}

	public void PullSwitchTwo_Cancel_All()
	{
		this.Switch2Animation.Play(this.Switch2_AnimationName);
		PLMusic.PostEvent("play_ship_generic_internal_lever_pull", base.gameObject);
		// Canceling resets progress to 0 as well as clearing the priming flag.
		if (this.MyShipInfo.GetIsCloakingSystemBeingPrimed())
		{
			this.MyShipInfo.CloakingSystemPrimeAmt = 0f;
			this.MyShipInfo.SetIsCloakingSystemPriming(false);
		}
	}

	public void PullSwitchTwoAll()
	{
		this.Switch2Animation.Play(this.Switch2_AnimationName);
		PLMusic.PostEvent("play_ship_generic_internal_lever_pull", base.gameObject);
		// Activation needs cloaking off, priming underway, progress of at least 0.98 and the last
		// local activation more than 2 s old.
		if (!this.MyShipInfo.GetIsCloakingSystemActive() && this.MyShipInfo.GetIsCloakingSystemBeingPrimed() && this.MyShipInfo.CloakingSystemPrimeAmt >= 0.98f && Time.time - this.MyShipInfo.LastCloakingSystemActivated_LocalTime > 2f)
		{
			this.MyShipInfo.ActivateCloakingSystem();
		}
	}

	private void Update()
	{
		if (this.Switch1Collider == null || this.Switch2Collider == null)
		{
			Debug.Log("Error: Switch1Collider or Switch2Collider is NULL");
			return;
		}
		// The light, coral, gate and particle visuals update only when both renderers are
		// assigned.
		if (this.CloakingLights != null && this.CoralRenderer != null)
		{
			// The coral's current emission is read back each frame, so its colour eases from
			// wherever it is now.
			Color color = this.CoralRendererMat.GetColor("_EmissionColor");
			if (this.MyShipInfo.GetIsCloakingSystemActive())
			{
				this.CloakingLightsMat.color = Color.blue;
				// The sine term keeps the factor between 0.6 and 1.0, so the blue emission pulses
				// between 4.8 and 8 times Color.blue.
				this.CloakingLightsMat.SetColor("_EmissionColor", Color.blue * 8f * (0.8f + Mathf.Sin(Time.time * 4f) * 0.2f));
				// With deltaTime as the lerp factor, the coral closes about 1/60 of the gap per
				// frame at 60 fps.
				this.CoralRendererMat.SetColor("_EmissionColor", Color.Lerp(color, Color.white, Mathf.Clamp01(Time.deltaTime)));
				// The gate eases toward -0.28 on local y at three times deltaTime per frame.
				this.Gate.transform.localPosition = Vector3.Lerp(this.Gate.transform.localPosition, Vector3.up * -0.28f, Mathf.Clamp01(Time.deltaTime * 3f));
				this.GatePSEmm.enabled = true;
				this.CenterPSEmm.enabled = true;
			}
			else if (this.MyShipInfo.GetIsCloakingSystemBeingPrimed())
			{
				// While priming, the lights go dark and the gate closes, but the center particles
				// stay on.
				this.CloakingLightsMat.color = Color.black;
				this.CloakingLightsMat.SetColor("_EmissionColor", Color.black);
				this.CoralRendererMat.SetColor("_EmissionColor", Color.Lerp(color, Color.black, Mathf.Clamp01(Time.deltaTime)));
				this.Gate.transform.localPosition = Vector3.Lerp(this.Gate.transform.localPosition, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 3f));
				this.GatePSEmm.enabled = false;
				this.CenterPSEmm.enabled = true;
			}
			else
			{
				// Idle state: lights dark, coral fading to black, gate closed and both particle
				// emitters off.
				this.CloakingLightsMat.color = Color.black;
				this.CloakingLightsMat.SetColor("_EmissionColor", Color.black);
				this.CoralRendererMat.SetColor("_EmissionColor", Color.Lerp(color, Color.black, Mathf.Clamp01(Time.deltaTime)));
				this.Gate.transform.localPosition = Vector3.Lerp(this.Gate.transform.localPosition, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 3f));
				this.GatePSEmm.enabled = false;
				this.CenterPSEmm.enabled = false;
			}
		}
		// Uses the same interaction gate as the lever: the local pawn must be within 5 units, with
		// no tab menu or starmap open.
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.PawnCamera != null && this.MyShipInfo != null && Vector3.SqrMagnitude(PLNetworkManager.Instance.MyLocalPawn.transform.position - base.transform.position) < 25f && !PLTabMenu.Instance.TabMenuActive && !PLStarmap.Instance.IsActive)
		{
			RaycastHit raycastHit = default(RaycastHit);
			Ray ray;
			if (PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				ray = new Ray(PLTabMenu.Instance.vrInputModule.rayTransform.position, PLTabMenu.Instance.vrInputModule.rayTransform.forward);
			}
			else
			{
				ray = PLCameraSystem.GetACamera().ScreenPointToRay(PLStandaloneInputModule.Instance.GetUpdatedMousePosition(true));
			}
			// Switch one is tested first, so a ray that hits both colliders counts only as switch
			// one.
			if (this.Switch1Collider.Raycast(ray, out raycastHit, 8f))
			{
				if (PLSteamVR_AllPlatforms.XRSettingsenabled)
				{
					OVRGazePointer.instance.SetCursorStartDest(Vector3.zero, raycastHit.point, raycastHit.normal);
					OVRGazePointer.instance.RequestShow();
				}
				// The hover stamp keeps the glow bright for 0.1 s after the ray last hit.
				this.LastSwitchOneHoverTime = Time.time;
				if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.UI_AButton) && Time.time - this.LastSwitch1PulledTime > 0.25f)
				{
					this.LastSwitch1PulledTime = Time.time;
					if (PLNetworkManager.Instance.MyLocalPawn != null)
					{
						// Only other clients get the pawn pull animation RPC.
						PLNetworkManager.Instance.MyLocalPawn.photonView.RPC("Anim_PullLever", PhotonTargets.Others, new object[0]);
					}
					this.PullSwitchOne((int)PLNetworkManager.Instance.LocalPlayerID);
				}
			}
			else if (this.Switch2Collider.Raycast(ray, out raycastHit, 8f))
			{
				if (PLSteamVR_AllPlatforms.XRSettingsenabled)
				{
					OVRGazePointer.instance.SetCursorStartDest(Vector3.zero, raycastHit.point, raycastHit.normal);
					OVRGazePointer.instance.RequestShow();
				}
				this.LastSwitchTwoHoverTime = Time.time;
				if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.UI_AButton) && Time.time - this.LastSwitch2PulledTime > 0.25f)
				{
					this.LastSwitch2PulledTime = Time.time;
					if (PLNetworkManager.Instance.MyLocalPawn != null)
					{
						PLNetworkManager.Instance.MyLocalPawn.photonView.RPC("Anim_PullLever", PhotonTargets.Others, new object[0]);
					}
					this.PullSwitchTwo((int)PLNetworkManager.Instance.LocalPlayerID);
				}
			}
		}
		// The hover target is the default emission times (1.7 + sin(9t)), which is 0.7 to 2.7
		// times the default; otherwise it is 0.7 times the default. The colour moves toward that
		// target by 3 × deltaTime per frame, about 0.05 at 60 fps.
		this.SwitchOneMaterial_EmissionColorTarget = Color.Lerp(this.SwitchOneMaterial_EmissionColorTarget, Color.Lerp(this.SwitchOneMaterial_EmissionColorDefault * 0.7f, this.SwitchOneMaterial_EmissionColorDefault * (1.7f + Mathf.Sin(Time.time * 9f)), (Time.time - this.LastSwitchOneHoverTime < 0.1f) ? 1f : 0f), Mathf.Clamp01(Time.deltaTime * 3f));
		this.SwitchTwoMaterial_EmissionColorTarget = Color.Lerp(this.SwitchTwoMaterial_EmissionColorTarget, Color.Lerp(this.SwitchTwoMaterial_EmissionColorDefault * 0.7f, this.SwitchTwoMaterial_EmissionColorDefault * (1.7f + Mathf.Sin(Time.time * 9f)), (Time.time - this.LastSwitchTwoHoverTime < 0.1f) ? 1f : 0f), Mathf.Clamp01(Time.deltaTime * 3f));
		this.SwitchOneMaterial.SetColor("_EmissionColor", this.SwitchOneMaterial_EmissionColorTarget);
		this.SwitchTwoMaterial.SetColor("_EmissionColor", this.SwitchTwoMaterial_EmissionColorTarget);
	}

	public Animation Switch1Animation;

	public Animation Switch2Animation;

	public Renderer CloakingLights;

	public Renderer CoralRenderer;

	public GameObject Gate;

	public ParticleSystem GatePS;

	/// <summary>
	/// Cached in Start so Update can toggle emission without fetching the module again.
	/// </summary>
	private ParticleSystem.EmissionModule GatePSEmm;

	public ParticleSystem CenterPS;

	private ParticleSystem.EmissionModule CenterPSEmm;

	private Material CloakingLightsMat;

	private Material CoralRendererMat;

	private PLShipInfo MyShipInfo;

	private BoxCollider Switch1Collider;

	private BoxCollider Switch2Collider;

	private string Switch1_AnimationName = "";

	private string Switch2_AnimationName = "";

	private Material SwitchOneMaterial;

	private Material SwitchTwoMaterial;

	private Color SwitchOneMaterial_EmissionColorDefault;

	private Color SwitchOneMaterial_EmissionColorTarget;

	private Color SwitchTwoMaterial_EmissionColorDefault;

	private Color SwitchTwoMaterial_EmissionColorTarget;

	private float LastSwitch1PulledTime;

	private float LastSwitch2PulledTime;

	/// <summary>
	/// Time the ray last hit switch one; used only for the glow.
	/// </summary>
	private float LastSwitchOneHoverTime;

	private float LastSwitchTwoHoverTime;
}
