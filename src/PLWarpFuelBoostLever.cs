/*
 * A lever that uses the ship's loaded warp fuel capsule. Releasing fire while the pointer ray hits
 * the lever calls Pull. Pull flips the desired position and, when the lever goes down with a
 * capsule loaded, asks the master client to charge and clears the loaded flag locally. Update
 * plays the animation forward or backward to match, and a lever left down returns up after 1
 * second. Lights and the capsule mesh follow the loaded flag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class PLWarpFuelBoostLever : MonoBehaviour
{
	public float GetLastSwitchPulledTime()
	{
		return this.LastSwitchPulledTime;
	}

	private void Start()
	{
	}

	private void Update()
	{
		// A squared distance under 25 means the local pawn is within 5 units. The open tab menu
		// and the starmap also block interaction.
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
			if (this.BoxCollider.Raycast(ray, out raycastHit, 8f))
			{
				if (PLSteamVR_AllPlatforms.XRSettingsenabled)
				{
					OVRGazePointer.instance.SetCursorStartDest(Vector3.zero, raycastHit.point, raycastHit.normal);
					OVRGazePointer.instance.RequestShow();
				}
				// The press is acted on when the button is released, and presses within 0.25 s of
				// the last pull are ignored.
				if (PLInput.Instance.GetButtonUp(PLInput.EInputActionName.OnFire) && Time.time - this.LastSwitchPulledTime > 0.25f)
				{
					this.Pull();
				}
			}
		}
		if (this.LightModelRenderer != null && this.FuelIsLoadedLight != null)
		{
			if (this.MyShipInfo.WarpCapsuleIsLoaded)
			{
				// This flag plays the load sound once per loaded period. It is reset whenever no
				// capsule is loaded.
				if (!this.playedFuelLoadSFX)
				{
					this.playedFuelLoadSFX = true;
					PLMusic.PostEvent("play_ship_generic_internal_fuel_load", base.gameObject);
				}
				// The light pulses with |sin(4t)|, so it peaks about every 0.785 s.
				this.LightModelRenderer.materials[1].SetColor("_Color", Color.green * Mathf.Abs(Mathf.Sin(Time.time * 4f)));
				this.FuelIsLoadedLight.color = Color.green * Mathf.Abs(Mathf.Sin(Time.time * 4f));
			}
			else
			{
				this.playedFuelLoadSFX = false;
				this.LightModelRenderer.materials[1].SetColor("_Color", Color.black);
				this.FuelIsLoadedLight.color = Color.black;
			}
		}
		// A lever that is down and was pulled more than 1 second ago is marked to come back up.
		if (Time.time - this.LastSwitchPulledTime > 1f && !this.IsUp)
		{
			this.ShouldBeUp = true;
		}
		if (this.CapsuleMeshRenderer != null)
		{
			this.CapsuleMeshRenderer.enabled = this.MyShipInfo.WarpCapsuleIsLoaded;
		}
		if (this.FuelIsLoadedLight != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null)
		{
			this.FuelIsLoadedLight.enabled = (!PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && this.MyShipInfo.WarpCapsuleIsLoaded);
		}
		if (!this.ShouldBeUp)
		{
			if (this.IsUp)
			{
				PLMusic.PostEvent("play_ship_generic_internal_lever_pull", base.gameObject);
				PLMusic.PostEvent("play_ship_generic_internal_fuel_use", base.gameObject);
				this.IsUp = false;
				// Forward playback from time 0 animates the lever down.
				base.GetComponent<Animation>()[this.AnimationName].speed = 1f;
				base.GetComponent<Animation>()[this.AnimationName].time = 0f;
				this.MyAnimation.Play(this.AnimationName);
				return;
			}
		}
		else if (!this.IsUp)
		{
			PLMusic.PostEvent("play_ship_generic_internal_lever_pull", base.gameObject);
			this.IsUp = true;
			// A speed of −1 starting at the clip's length plays the same clip backward, returning
			// the lever up.
			base.GetComponent<Animation>()[this.AnimationName].speed = -1f;
			base.GetComponent<Animation>()[this.AnimationName].time = base.GetComponent<Animation>()[this.AnimationName].length;
			base.GetComponent<Animation>().Play(this.AnimationName);
		}
	}

	public void Pull()
	{
		this.LastSwitchPulledTime = Time.time;
		this.ShouldBeUp = !this.ShouldBeUp;
		if (PLNetworkManager.Instance.MyLocalPawn != null)
		{
			// The pawn's pull animation is sent only to other clients.
			PLNetworkManager.Instance.MyLocalPawn.photonView.RPC("Anim_PullLever", PhotonTargets.Others, Array.Empty<object>());
		}
		// The charge request is sent only when this pull leaves the lever down and a capsule is
		// loaded.
		if (!this.ShouldBeUp && this.MyShipInfo.WarpCapsuleIsLoaded)
		{
			PLServer.Instance.photonView.RPC("ServerManualProgramCharge", PhotonTargets.MasterClient, new object[]
			{
				this.MyShipInfo.ShipID
			});
			this.MyShipInfo.WarpCapsuleIsLoaded = false;
		}
	}

	public PLShipInfo MyShipInfo;

	public Animation MyAnimation;

	public BoxCollider BoxCollider;

	public MeshRenderer LightModelRenderer;

	public Light FuelIsLoadedLight;

	public MeshRenderer CapsuleMeshRenderer;

	private bool ShouldBeUp = true;

	private bool IsUp = true;

	private float LastSwitchPulledTime;

	public string AnimationName;

	private bool playedFuelLoadSFX;
}
