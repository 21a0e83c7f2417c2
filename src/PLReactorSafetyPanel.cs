/*
 * A lever panel that toggles reactor cooling for its ship. Each frame it copies the ship's
 * ReactorCoolingEnabled into its own state and colors its light. A local pawn within 5 units can
 * click the panel's box collider, using the VR pointer ray or the mouse ray within 8 units, to
 * broadcast the opposite cooling state to all clients. The open or close animation then plays
 * forward or in reverse whenever the state flips.
 */
using System;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;

public class PLReactorSafetyPanel : MonoBehaviour
{
	private void Update()
	{
		// The light shows the state from before this frame's SetShouldBeActive, so it lags the
		// ship by one frame.
		if (this.MyLight != null)
		{
			if (this.GetShouldBeActive())
			{
				this.MyLight.color = Color.green;
				this.MyLight.range = 0.7f;
			}
			else
			{
				this.MyLight.color = Color.red;
				this.MyLight.range = 2f;
			}
		}
		if (this.MyShipInfo != null)
		{
			this.SetShouldBeActive(this.MyShipInfo.ReactorCoolingEnabled);
		}
		// Interaction needs a local pawn with a camera within 5 units, and neither the tab menu
		// nor the starmap open.
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.PawnCamera != null && this.MyShipInfo != null && Vector3.SqrMagnitude(PLNetworkManager.Instance.MyLocalPawn.transform.position - base.transform.position) < 25f && !PLTabMenu.Instance.TabMenuActive && !PLStarmap.Instance.IsActive)
		{
			RaycastHit raycastHit;
			raycastHit = default(RaycastHit);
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
				// The ship's toggle time imposes a 1 second cooldown, and the action fires on
				// button release.
				if (Time.time - this.MyShipInfo.LastReactorCoolingToggleTime > 1f && PLInput.Instance.GetButtonUp(PLInput.EInputActionName.PLIA_Interact))
				{
                    // The opposite of the current state is sent to every client, this one
                    // included, so the local state only changes once the RPC runs.
                    PLServer.Instance.photonView.RPC("SetReactorCoolingStatus", PhotonTargets.All, new object[]{MyShipInfo.ShipID, !MyShipInfo.ReactorCoolingEnabled });

					this.MyShipInfo.LastReactorCoolingToggleTime = Time.time;
					// The lever-pull animation is sent only to other clients.
					PLNetworkManager.Instance.MyLocalPawn.photonView.RPC("Anim_PullLever", PhotonTargets.Others, Array.Empty<object>());
				}
			}
		}
		// Open and Close check IsOpen, so the animation restarts only when the state actually
		// changes.
		if (this.ShouldBeActive)
		{
			this.Open();
			return;
		}
		this.Close();
	}

	private void Open()
	{
		if (!this.IsOpen)
		{
			base.GetComponent<Animation>()[this.AnimationName].speed = 1f;
			base.GetComponent<Animation>()[this.AnimationName].time = 0f;
			base.GetComponent<Animation>().Play(this.AnimationName);
			this.IsOpen = true;
		}
	}

	private void Close()
	{
		if (this.IsOpen)
		{
			// Closing plays the same clip backward from its end.
			base.GetComponent<Animation>()[this.AnimationName].speed = -1f;
			base.GetComponent<Animation>()[this.AnimationName].time = base.GetComponent<Animation>()[this.AnimationName].length;
			base.GetComponent<Animation>().Play(this.AnimationName);
			this.IsOpen = false;
		}
	}

	public void SetShouldBeActive(bool inShouldBeActive)
	{
		this.ShouldBeActive = inShouldBeActive;
	}

	public bool GetShouldBeActive()
	{
		return this.ShouldBeActive;
	}

	public PLShipInfo MyShipInfo;

	public Animation MyAnimation;

	public Renderer SkinnedMeshRenderer;

	public Light MyLight;

	public BoxCollider BoxCollider;

	private bool ShouldBeActive;

	private bool IsOpen;

	public string AnimationName;
}
