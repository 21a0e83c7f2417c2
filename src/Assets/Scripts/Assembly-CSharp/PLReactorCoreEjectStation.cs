/*
 * Drives a lever that the local player pulls to eject the ship's reactor core. When the local pawn
 * is within 5 units, a ray from the VR pointer or the mouse is tested against the lever's box
 * collider, and releasing the confirm input flips the lever. Pulling it down during a meltdown
 * records the eject time and asks the master client to eject the core. The lever springs back up
 * one second after the last pull, and the animation plays forward or reversed whenever the wanted
 * and shown positions differ.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PLReactorCoreEjectStation : MonoBehaviour
{
	/// <summary>
	/// Sets only the wanted position; Update plays the matching animation on its next run.
	/// </summary>
	public void SetShouldBeUp(bool shouldBeUp)
	{
		this.ShouldBeUp = shouldBeUp;
	}

	public bool GetShouldBeUp()
	{
		return this.ShouldBeUp;
	}

	private void Update()
	{
		// A squared distance under 25 means the pawn is within 5 units.
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.PawnCamera != null && this.MyShipInfo != null && Vector3.SqrMagnitude(PLNetworkManager.Instance.MyLocalPawn.transform.position - base.transform.position) < 25f)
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
			// The ray counts only hits within 8 units.
			if (this.BoxCollider.Raycast(ray, out raycastHit, 8f))
			{
				if (PLSteamVR_AllPlatforms.XRSettingsenabled)
				{
					OVRGazePointer.instance.SetCursorStartDest(Vector3.zero, raycastHit.point, raycastHit.normal);
					OVRGazePointer.instance.RequestShow();
				}
				// Acting on button release, with at least 0.25 s between pulls, stops one press
				// from toggling the lever twice.
				if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.in_game_ui_ok) && Time.time - this.LastSwitchPulledTime > 0.25f)
				{
					this.LastSwitchPulledTime = Time.time;
					this.ShouldBeUp = !this.ShouldBeUp;
					// Only the downward pull during a meltdown triggers an eject; the time is
					// stored on the ship and also sent with the RPC.
					if (!this.ShouldBeUp && this.MyShipInfo.IsReactorInMeltdown())
					{
						this.MyShipInfo.ReactorLastCoreEjectServerTime = PLServer.Instance.GetEstimatedServerMs();
						this.MyShipInfo.ReactorLastCoreEjectServerTimeEditTime = Time.time;
						PLServer.Instance.photonView.RPC("ServerEjectReactorCore", PhotonTargets.MasterClient, new object[]
						{
							this.MyShipInfo.ShipID,
							this.MyShipInfo.ReactorLastCoreEjectServerTime
						});
					}
				}
			}
		}
		// One second after the last pull a lowered lever is raised again, so the lever returns to
		// up by itself.
		if (Time.time - this.LastSwitchPulledTime > 1f && !this.IsUp)
		{
			this.ShouldBeUp = true;
		}
		if (this.ShouldBeUp)
		{
			if (!this.IsUp)
			{
				this.IsUp = true;
				// Raising plays the clip backwards from its end, so one clip serves both
				// directions.
				base.GetComponent<Animation>()[this.AnimationName].speed = -1f;
				base.GetComponent<Animation>()[this.AnimationName].time = base.GetComponent<Animation>()[this.AnimationName].length;
				base.GetComponent<Animation>().Play(this.AnimationName);
				return;
			}
		}
		else if (this.IsUp)
		{
			this.IsUp = false;
			// Lowering plays the same clip forward from its start.
			base.GetComponent<Animation>()[this.AnimationName].speed = 1f;
			base.GetComponent<Animation>()[this.AnimationName].time = 0f;
			this.MyAnimation.Play(this.AnimationName);
		}
	}

	private bool ShouldBeUp = true;

	private bool IsUp = true;

	public PLShipInfo MyShipInfo;

	public Animation MyAnimation;

	public BoxCollider BoxCollider;

	private float LastSwitchPulledTime;

	public string AnimationName;
}
